using System;

namespace CyvaVio.Authenticator.Desktop.Exceptions
{
    /// <summary>
    /// The browser used for sign-in (embedded or external) could not be started or failed.
    /// </summary>
    public class BrowserException : Exception
    {
        public BrowserException(string message) : base(message)
        {
        }

        public BrowserException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
