namespace TelveTro.Practice.Core.Facade.CreditCardProcessing
{
    using System;
    /// <summary>Exceptions from the credit card processing module</summary>
    [Serializable]
    public class CreditCardException : ApplicationException
    {
        /// <summary>
        /// Thrown for failures in card and bank processing; the inner exception keeps the service
        /// error.
        /// </summary>
        public CreditCardException( string message ) : base( message )
        {
            // No additional work
        }

        public CreditCardException(string message, Exception innerException)
            : base(message, innerException)
        {
            // No additional work
        }
    }
}
