/*
 * Scoped wait cursor for use in a using block: construction shows the wait cursor, and the first
 * Dispose restores the earlier cursor, while later Dispose calls do nothing.
 */
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Controls
{
    public sealed class TemporaryWaitCursor : IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so the cursor is captured before
        /// it is replaced.
        /// </summary>
        readonly Cursor _previousCursor = Cursor.Current;
        bool _isDisposed;

        public TemporaryWaitCursor()
        {
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            if(!_isDisposed)
            {
                Cursor.Current = _previousCursor;

                GC.SuppressFinalize(this);

                _isDisposed = true;
            }
        }
    }
}
