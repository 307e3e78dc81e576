using System;
using System.Runtime.Serialization;
using TelveTro.Common;

namespace TelveTro.PracticeSchema.Online
{
	/// <summary>
	/// 	<para>Thrown by the <see cref="DatabaseUpdater"/> class when it determines that repairing the database
	/// 		cannot be completed using the automatic repair routines built into the updating code.</para>
	/// 	<para>When this exception is thrown, the database administrator should perform a repair or a manual
	/// 		recovery of the database using one of the tools available at an administrator's disposal.</para>
	/// 	<para>Note that automatically repairing a database does have the possibility of data loss and the
	/// 		tools are designed to favor saving the database at the loss of any corrupted data.</para>
	/// </summary>
	[Serializable]
	public class DatabaseCheckFailedException : Exception
	{
		/// <summary>
		/// 	Initializes a new instance of the <see cref="DatabaseCheckFailedException"/> class.
		/// </summary>
		public DatabaseCheckFailedException() { }

		/// <summary>
		/// 	Initializes a new instance of the <see cref="DatabaseCheckFailedException"/> class with a specified error message and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name = "message">The message that describes the error.</param>
		/// <param name = "innerException">The exception that is the cause of the current exception. If the innerException parameter is not a null reference, the current exception is raised in a catch block that handles the inner exception.</param>
		public DatabaseCheckFailedException(string message, Exception innerException) : base(message, innerException) { }

		/// <summary>
		/// 	Initializes a new instance of the <see cref="DatabaseCheckFailedException"/> class with serialized data.
		/// </summary>
		/// <param name = "info">The <see cref="SerializationInfo"/> that holds the serialized object data about the exception being thrown.</param>
		/// <param name = "context">The <see cref="StreamingContext"/> that contains contextual information about the source or destination.</param>
		protected DatabaseCheckFailedException(SerializationInfo info, StreamingContext context) : base(info, context) { }

		/// <summary>
		/// 	Initializes a new instance of the <see cref="DatabaseCheckFailedException"/> class with a specified error message.
		/// </summary>
		/// <param name = "message">The message that describes the error.</param>
		public DatabaseCheckFailedException(string message) : base(message) { }
	}
}
