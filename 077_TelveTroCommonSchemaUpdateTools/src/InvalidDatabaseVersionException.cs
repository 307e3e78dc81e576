using System;
using System.Runtime.Serialization;

namespace TelveTro.Common.SchemaUpdateTools {
	/// <summary>
	/// Represents the error that occurs when an invalid database version was found.
	/// </summary>
	[Serializable]
	public class InvalidDatabaseVersionException : Exception {
		/// <summary>
		/// Used by the constructors that take no message, so every instance carries some text.
		/// </summary>
		private const string DefaultMessage = "The database version is not valid.";

		/// <summary>
		/// Initializes a new instance of the InvalidDatabaseVersionException class.
		/// </summary>
		public InvalidDatabaseVersionException() : base(DefaultMessage) { }

		/// <summary>
		/// Initializes a new instance of the InvalidDatabaseVersionException class with a specified inner exception.
		/// </summary>
		/// <param name="innerException">The exception that is the cause of the current exception.</param>
		public InvalidDatabaseVersionException(Exception innerException) : base(DefaultMessage, innerException) { }

		/// <summary>
		/// Initializes a new instance of the InvalidDatabaseVersionException class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public InvalidDatabaseVersionException(string message) : base(message) { }

		/// <summary>
		/// Initializes a new instance of the InvalidDatabaseVersionException class with a specified error message
		/// and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception,
		/// or a null reference (Nothing in Visual Basic) if no inner exception is specified.</param>
		public InvalidDatabaseVersionException(string message, Exception innerException) : base(message, innerException) { }

		/// <summary>
		/// Initializes a new instance of the InvalidDatabaseVersionException class with serialized data.
		/// </summary>
		/// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized
		/// object data about the exception being thrown.</param>
		/// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual
		/// information about the source or destination.</param>
		protected InvalidDatabaseVersionException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
