/*
 * Defines a serializable exception with the usual constructors: none, a message, a message with an
 * inner exception, and a protected one that rebuilds an instance from serialization data.
 */
using System;
using System.Runtime.Serialization;

namespace TelveTro.Common.DataAccess.Server {
	[Serializable]
	public class ConnectionFailedException : Exception {
		protected ConnectionFailedException( SerializationInfo info, StreamingContext context )
			: base( info, context ) {
		}

		public ConnectionFailedException( ) { }
		public ConnectionFailedException( string message ) : base( message ) { }

		public ConnectionFailedException( string message, Exception innerException ) : base( message, innerException ) {
		}
	}
}
