using System;
using System.Runtime.Serialization;

using TelveTro.Common;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Exception thrown when a data source is not found.
    /// </summary>
    [Serializable]
    public class DataSourceNotFoundException : ApplicationException
    {
        /// <summary>
        /// Initializes the serializable fields of an instance of the <see cref="DataSourceNotFoundException"/> class.
        /// </summary>
        public DataSourceNotFoundException()
            : this("Data source not found.") {}

        /// <summary>
        /// Initializes the serializable fields of an instance of the <see cref="DataSourceNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        public DataSourceNotFoundException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes the serializable fields of an instance of the <see cref="DataSourceNotFoundException"/> class.
        /// </summary>
        /// <param name="message">The message that describes the error.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public DataSourceNotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes the serializable fields of an instance of the <see cref="DataSourceNotFoundException"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> object that is the deserialization target.</param>
        /// <param name="context">The <see cref="StreamingContext"/> for which the object is being deserialized.</param>
        protected DataSourceNotFoundException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
