/*
 * Defines the exception raised for query failures. The formatting overloads build the message with
 * the invariant culture, and some overloads wrap an inner exception.
 */
using System;
using System.Globalization;

namespace Reporting {
	[Serializable]
	public class QueryException : Exception {
		public QueryException() {
		}

		public QueryException( string message ) : base( message ) {
		}

		public QueryException( string message, Exception e ) : base( message, e ) {

		}

		public QueryException( string message, params object[] args ) : this( string.Format( CultureInfo.InvariantCulture, message, args ) ) {
		}

		/// <summary>
		/// The inner exception comes first so the params array cannot absorb it as a format
		/// argument.
		/// </summary>
		public QueryException( Exception e, string message, params object[] args ) : this( string.Format( CultureInfo.InvariantCulture, message, args ), e ) {
		}
	}
}
