using System;

namespace CyvaVio.Authenticator.Desktop.Exceptions
{
    /// <summary>
    /// A failure reading or writing the VO token files; Content names the file or data concerned.
    /// </summary>
    public class VODataAccessorException : Exception
    {
        public VODataAccessorException(VODataAccessorErrorCode errorCode, string content = null, Exception innerException = null)
            : base(content == null ? $"VO data access error: {errorCode}" : $"VO data access error: {errorCode} ({content})", innerException)
        {
            ErrorCode = errorCode;
            Content = content;
        }

        public VODataAccessorErrorCode ErrorCode { get; }

        public string Content { get; }
    }
}
