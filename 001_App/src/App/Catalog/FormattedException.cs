/*
 * Defines a serializable exception whose message can be built from a format string and arguments.
 */
using System;
using System.Xml.Xsl;
using System.Globalization;

namespace App.Catalog
{
    [Serializable]
    public class FormattedException : Exception
    {
		public FormattedException() {}
        public FormattedException(string message) : base(message) {}
        public FormattedException(string message, Exception innerException) : base(message, innerException) {}
        /// <summary>
        /// Formats with the invariant culture, so the message doesn't vary by machine locale; a
        /// string plus one Exception binds to the inner-exception constructor instead.
        /// </summary>
        public FormattedException(string format, params object[] args) : this(string.Format(CultureInfo.InvariantCulture, format, args)) {}
        protected FormattedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }
}
