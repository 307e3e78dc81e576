using System;

namespace TelveTro.Practice.Integration
{
	/// <summary>
	/// Represents an exception that occurred during an Integration data loading session.
	/// </summary>
	internal class IntegrationLoadException : ApplicationException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IntegrationLoadException"/> class.
		/// </summary>
		public IntegrationLoadException()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IntegrationLoadException"/> class
		/// with a customized description of the exception.
		/// </summary>
		/// <param name="message">A string describing the exception the loader encountered.</param>
		public IntegrationLoadException(string message) : base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="IntegrationLoadException"/> class
		/// with a customized description of the exception created by another exception.
		/// </summary>
		/// <param name="message">A string describing the exception the loader encountered.</param>
		/// <param name="innerException">The exception that caused the current exception.</param>
		public IntegrationLoadException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
