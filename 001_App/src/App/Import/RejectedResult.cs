/*
 * Declares a second message-only FieldException subtype, built the same way as FailedResult, that
 * can be serialized.
 */
using System;
using System.Runtime.Serialization;

namespace App.Import
{
    [Serializable]
    public class RejectedResult : FieldException
    {
        public RejectedResult(String message) : base(message) { }
        /// <summary>
        /// Used when deserializing: it passes the saved state on to FieldException.
        /// </summary>
        protected RejectedResult(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
