/*
 * An exception type with only the standard message, inner-exception and serialization
 * constructors, so it differs from Exception only by its type.
 */
using System;
using System.Runtime.Serialization;

namespace TelveTro.Common.DataService {
    [Serializable]
    public class EntityNotFoundException : Exception {

        public EntityNotFoundException() {}

        public EntityNotFoundException(string message) : base(message) {}

        public EntityNotFoundException(string message, Exception innerException) : base(message, innerException) {}

        protected EntityNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
