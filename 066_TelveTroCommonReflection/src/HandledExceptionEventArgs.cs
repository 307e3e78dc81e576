using System;

namespace TelveTro.Common.Reflection
{
    /// <summary>
    /// Raised once per failing file; a handler may set DontEatException to rethrow instead of
    /// skipping.
    /// </summary>
    public delegate void HandledExceptionEventHandler(object sender, HandledExceptionEventArgs e);
    public class HandledExceptionEventArgs : EventArgs
    {
        private readonly Exception exception;
        private bool dontEatException;

        /// <summary>
        /// Gets the exception that was thrown that is being handled.
        /// </summary>
        public Exception Exception
        {
            get { return exception; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether or not to stop handling
        /// the given exception, and not to handle any more exceptions of this type.
        /// </summary>
        public bool DontEatException
        {
            // Read by TypeLoader right after each raise; true makes it rethrow the current
            // exception, which stops LoadTypes. It does not change how later exceptions are
            // handled.
            get { return dontEatException; }
            set { dontEatException = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HandledExceptionEventArgs"/> class.
        /// </summary>
        /// <param name="exception">The exception.</param>
        public HandledExceptionEventArgs(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            this.exception = exception;
            // Defaults to false, so an exception is swallowed unless a handler asks otherwise.
            dontEatException = false;
        }
    }
}
