/*
 * Declares a FieldException subtype that carries only a message and can be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace App.Import
{
    [Serializable]
    public class FailedResult : FieldException
    {
        public FailedResult(String message) : base(message) { }
        /// <summary>
        /// Used when deserializing: it hands the stored state to the base constructor.
        /// </summary>
        protected FailedResult(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
