using System;
using System.Runtime.Serialization;

namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// Exception thrown when multiple threads are detected operating on a single
	/// data service object.
	/// </summary>
	[Serializable]
	public class MultipleThreadException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MultipleThreadException"/> class.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		protected MultipleThreadException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultipleThreadException"/> class.
		/// </summary>
		public MultipleThreadException()
			: base("Received simultaneous requests from multiple threads on a single data service object.")
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultipleThreadException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		public MultipleThreadException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MultipleThreadException"/> class.
		/// </summary>
		/// <param name="message">The message.</param>
		/// <param name="innerException">The inner exception.</param>
		public MultipleThreadException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
