namespace TelveTro.Common.DataService
{
    using System;

    /// <summary>
    /// Indicates that an internal data service provider exception has occurred.
    /// </summary>
    public class DataContextException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataContextException"/> class.
        /// </summary>
        public DataContextException(string msg, Exception inner)
            : base(msg, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataContextException"/> class.
        /// </summary>
        public DataContextException(string msg)
            : base(msg)
        {
        }
    }
}
