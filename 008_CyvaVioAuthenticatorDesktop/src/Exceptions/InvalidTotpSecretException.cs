using System;

namespace CyvaVio.Authenticator.Desktop.Exceptions
{
    /// <summary>
    /// The stored TOTP secret is missing or cannot be read.
    /// </summary>
    public class InvalidTotpSecretException : Exception
    {
        public InvalidTotpSecretException(string message) : base(message)
        {
        }

        public InvalidTotpSecretException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
