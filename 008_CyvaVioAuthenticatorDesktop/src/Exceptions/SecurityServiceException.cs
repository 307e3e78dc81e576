using System;
using System.Net;

namespace CyvaVio.Authenticator.Desktop.Exceptions
{
    /// <summary>
    /// A failed call to the security service or the identity provider. ToString is the text shown
    /// to the user as the error details, so it is already formatted.
    /// </summary>
    public class SecurityServiceException : Exception
    {
        public SecurityServiceException(SecurityServiceErrorCode errorCode, string message, Exception innerException = null)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
        }

        public SecurityServiceException(HttpStatusCode statusCode, string message)
            : this(SecurityServiceErrorCode.UNSUCCESS_STATUS_CODE, message)
        {
            StatusCode = statusCode;
        }

        public SecurityServiceErrorCode ErrorCode { get; }

        public HttpStatusCode? StatusCode { get; }

        public override string ToString()
        {
            var text = "Error: " + ErrorCode + (StatusCode.HasValue ? " (" + (int)StatusCode.Value + ")" : string.Empty) + ": " + Message + "\n";
            return InnerException == null ? text : text + "Error: " + InnerException.Message + "\n";
        }
    }
}
