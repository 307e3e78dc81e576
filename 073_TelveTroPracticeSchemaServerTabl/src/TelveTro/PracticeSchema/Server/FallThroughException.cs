/*
 * Exception that carries an optional ExtendedRowError alongside the usual message and inner
 * exception. The row-error constructor takes its message from the error and uses an empty string
 * when that message is null. Binary serialization writes and reads the error under its property
 * name, so the error survives a round trip through GetObjectData and the serialization
 * constructor.
 */
using JetBrains.Annotations;
using System;
using System.Runtime.Serialization;
using TelveTro.Common;

namespace TelveTro.PracticeSchema.Server
{
    [Serializable]
    public class FallThroughException : Exception
    {
        [CanBeNull]
        public ExtendedRowError ExtendedRowError { get; set; } = null;

        public FallThroughException([NotNull] ExtendedRowError extendedRowError) : base(extendedRowError.Message ?? string.Empty)
        {
            ExtendedRowError = extendedRowError;
        }

        public FallThroughException()
        {
        }

        public FallThroughException(string message) : base(message)
        {
        }

        public FallThroughException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected FallThroughException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            ExtendedRowError = info.GetValue(nameof(ExtendedRowError), typeof(ExtendedRowError)) as ExtendedRowError;
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(ExtendedRowError), ExtendedRowError);
        }
    }
}
