/*
 * A serializable exception whose constructors pass a message, inner exception or serialized state
 * straight to Exception; one overload builds the message with string.Format first.
 */
using System;
using System.Runtime.Serialization;

namespace Expressions
{
    [Serializable]
    public class MappingException : Exception
    {
        public MappingException()
            : base()
        { }

        public MappingException(string message)
            : base(message)
        { }

        public MappingException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Formats with invariant culture, so ("Column {0} missing", "Id") gives "Column Id
        /// missing"; a single Exception argument binds to the inner-exception overload instead.
        /// </summary>
        public MappingException(string message, params object[] args)
            : this(string.Format(System.Globalization.CultureInfo.InvariantCulture, message, args))
        { }

        protected MappingException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
