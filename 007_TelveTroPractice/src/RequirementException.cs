using System;

namespace TelveTro.Practice
{
    /// <summary>
    /// A component the program needs is missing; the start reports the message and closes.
    /// </summary>
    [Serializable]
    public class RequirementException : Exception
    {
        public RequirementException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
