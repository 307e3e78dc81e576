/*
 * Exception type carrying no data of its own, so callers can catch this case by type. The three
 * usual constructors pass through to ApplicationException, and the protected one supports
 * serialization alongside [Serializable].
 */
using System;
using System.Runtime.Serialization;

namespace TelveTro.PracticeSchema
{
    [Serializable]
    public class NoRemoteEntryDatabaseException : ApplicationException
    {
        public NoRemoteEntryDatabaseException()
        {
        }

        public NoRemoteEntryDatabaseException(string message)
            : base(message)
        {
        }

        public NoRemoteEntryDatabaseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        protected NoRemoteEntryDatabaseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
