using System;

namespace TelveTro.Common.DataService {
	/// <summary>
	/// Exception raised if the user no longer exists.
	/// </summary>
	public class InvalidUserException : Exception {
		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidUserException"/> class.
		/// </summary>
		public InvalidUserException() : base(DefaultMessage) {
		}

		/// <summary>
        /// Initializes a new instance of the <see cref="InvalidUserException"/> class
		/// with a reference to the inner exception that is the 
		/// cause of this exception.
		/// </summary>
		/// <param name="innerException">The exception that is the cause of the current
		/// exception.</param>
		public InvalidUserException(Exception innerException) : base(DefaultMessage, innerException) {
		}

		#region constructors

		/// <summary>
        /// Initializes a new instance of the <see cref="InvalidUserException"/> class
		/// with a specified error message.
		/// </summary>
		/// <param name="message">The error message that explains
		/// the exception.</param>
		public InvalidUserException(string message) : base(message) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="InvalidUserException"/> class
		/// with a specified error message and a reference to the inner exception that is the 
		/// cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains
		/// the exception.</param>
		/// <param name="innerException">The exception that is the cause of the current
		/// exception.</param>
		public InvalidUserException(string message, Exception innerException) : base(message, innerException) {
		}

		#endregion


		#region fields
		/// <summary>
		/// Shared by the two constructors that take no message, so callers matching on text see one
		/// fixed string.
		/// </summary>
		private const string DefaultMessage = "User is no longer valid.";
		#endregion
	}
}
