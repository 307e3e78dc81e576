using System;

namespace TelveTro.Common
{
    /// <summary>
    /// To be used as the value of a using statement. It will automatically call its onExit lambda expression
    /// when the using statement is exited, regardless of what causes the using statement to execute.
    /// </summary>
    public sealed class ScopeSentry : IDisposable
    {
        private bool _isDisposed;
        private readonly Action _onDispose;

        public ScopeSentry(Action onExit)
        {
            if (onExit == null)
                throw new ArgumentNullException("onExit");
            _onDispose = onExit;
        }

        public void Dispose()
        {
            // The flag makes Dispose idempotent, so onExit runs at most once.
            if (_isDisposed)
                return;
            // The flag is set only after the callback returns, so if onExit throws, a later
            // Dispose runs it again.
            _onDispose();
            _isDisposed = true;
        }
    }
}
