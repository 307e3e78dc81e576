/*
 * Exception type for licensing failures; its constructors pass any message and inner exception
 * straight to the base Exception.
 */
using System;

namespace TelveTro.Common.License
{
    public class LicensingException : Exception
    {
        public LicensingException()
        {
        }

        public LicensingException(string message)
            : base(message)
        {
        }

        public LicensingException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
