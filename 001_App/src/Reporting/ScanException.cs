/*
 * Exception type whose constructors hand a message, inner exception or serialized state to
 * Exception, one first formatting its message under invariant culture.
 */
using System;
using System.Runtime.Serialization;
using System.Globalization;

namespace Reporting
{
	[Serializable]
	public class ScanException : Exception
	{
		public ScanException() : base() {}

		public ScanException( String id) : base( id) {}

		public ScanException( String id, Exception innerException) : base( id, innerException) {}

		/// <summary>
		/// The id serves as the format string, so "{0} failed" with argument 5 gives "5 failed"
		/// whatever the current culture.
		/// </summary>
		public ScanException( String id, params Object[] args) : this( String.Format( CultureInfo.InvariantCulture, id, args)) {}

		protected ScanException( SerializationInfo si, StreamingContext sc) : base( si, sc) {}
	}
}
