/*
 * Declares three exception types whose params constructors run string.Format on the message before
 * passing it to the base Exception; the first two are also marked serializable.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;

namespace App.Bootstrap {
	[Serializable]
	public class InvariantFormatException : Exception {
		/// <summary>Default constructor.</summary>
		public InvariantFormatException() { }/// <summary>Constructor.</summary>
		public InvariantFormatException(string message) : base(message) { }
		/// <summary>Constructor.</summary>
		public InvariantFormatException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// Formats with the invariant culture, so numbers in args print the same on every machine;
		/// a call with only a string binds to the plain message constructor instead.
		/// </summary>
		public InvariantFormatException(string message, params object[] args)
			: this(string.Format(CultureInfo.InvariantCulture, message, args)) { }
		/// <summary>
		/// Rebuilds the exception from serialized data.
		/// </summary>
		protected InvariantFormatException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	[Serializable]
	public class SerializableException : Exception {
		/// <summary>Default constructor.</summary>
		public SerializableException() { }
		/// <summary>Constructor.</summary>
		public SerializableException(string message) : base(message) { }
		/// <summary>Constructor.</summary>
		public SerializableException(string message, Exception innerException) : base(message, innerException) { }
		public SerializableException(string message, params object[] args)
			: this(string.Format(CultureInfo.InvariantCulture, message, args)) { }
		protected SerializableException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	public class DataNodeException : Exception {
		/// <summary>Constructor.</summary>
		public DataNodeException(string message) : base(message) { }
		/// <summary>
		/// Formats with the current culture, so numeric output can vary by locale; unmatched braces
		/// make string.Format throw FormatException.
		/// </summary>
		public DataNodeException(string message, params object[] args)
			: this(string.Format(message, args)) { }
	}
}
