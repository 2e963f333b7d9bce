/*
 * An exception whose message can be built from a format string and arguments, formatted with the
 * invariant culture; the other constructors pass straight to Exception.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace DataAccess
{
	[Serializable]
	public class FormattedException : Exception
	{
		public FormattedException() { }
		public FormattedException(string message) : base(message) { }
		public FormattedException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// A string followed by one Exception binds to the inner-exception constructor instead, so
		/// that exception is never formatted into the message.
		/// </summary>
		public FormattedException(string format, params object[] args) :
			this(String.Format(CultureInfo.InvariantCulture, format, args)) { }
		protected FormattedException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
