using System;

namespace TelveTro.Common.DataService
{
    /// <summary>
    /// Exceptions that are DbExceptions or wraps DbExceptions that indicate that no actual error has occured in the 
    /// executing statement or that the statement will probably succeed if attempted again.
    /// </summary>
    public class RetryableDbServerException : Exception
    {
        /// <summary>
        /// Callers can use this type to decide whether to retry the statement.
        /// </summary>
        public RetryableDbServerException(string msg, Exception inner) : base(msg, inner){}
        public RetryableDbServerException(string msg) : base(msg) { }
    }
}
