/*
 * An exception type whose message can be built from a format string and arguments, formatted with
 * the invariant culture so output does not depend on the machine's locale.
 */
using System;
using System.Data.Odbc;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace App.Import {
    [Serializable]
    public class FormattedException : Exception
    {
        public FormattedException()
        { }
        public FormattedException(string message)
            : base(message)
        { }
        public FormattedException(string message, Exception inner)
            : base(message, inner)
        { }
        /// <summary>
        /// Formats first, then chains to the single-string constructor; an Exception argument alone
        /// binds to the inner-exception overload instead.
        /// </summary>
        public FormattedException(string message, params object[] args) : this(string.Format(System.Globalization.CultureInfo.InvariantCulture, message, args)) { }
        /// <summary>
        /// Serialization constructor that restores the exception's state.
        /// </summary>
        protected FormattedException(SerializationInfo info,
            StreamingContext context) : base(info, context)
        { }
    }
}
