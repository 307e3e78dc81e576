using System;

namespace CyvaVio.Authenticator.Desktop.Exceptions
{
    /// <summary>
    /// The user may not use the authenticator's data folder (no permission).
    /// </summary>
    public class AuthDeniedException : Exception
    {
        public AuthDeniedException(string message) : base(message)
        {
        }

        public AuthDeniedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
