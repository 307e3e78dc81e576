/*
 * An exception type with only the standard message, inner-exception and serialization
 * constructors, so callers can catch it separately from other exceptions.
 */
using System;
using System.Runtime.Serialization;

namespace TelveTro.Common.DataService {
    [Serializable]
    public class FilterStructureException : Exception {
        public FilterStructureException() {}
        public FilterStructureException(string message) : base(message) {}
        public FilterStructureException(string message, Exception innerException) : base(message, innerException) {}
        protected FilterStructureException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
