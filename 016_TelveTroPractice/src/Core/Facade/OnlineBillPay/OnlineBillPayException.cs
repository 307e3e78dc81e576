/*
 * Exception type for online bill pay errors, offering the three standard constructors that pass
 * the message and inner exception to ApplicationException.
 */
using System;

namespace TelveTro.Practice.Core.Facade.OnlineBillPay
{
    [Serializable]
    public class OnlineBillPayException : ApplicationException
    {
        public OnlineBillPayException()
        { }
        public OnlineBillPayException(string message)
            : base(message)
        { }
        public OnlineBillPayException(string message, Exception innerException)
            : base(message, innerException)
        { }
    }
}
