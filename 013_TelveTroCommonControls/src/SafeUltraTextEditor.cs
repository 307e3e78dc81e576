/*
 * Text editor whose Dispose runs once. The flag is set before base disposal, and both
 * event-handler lists are disposed afterwards.
 */
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Common.Controls
{
    public class SafeUltraTextEditor : UltraTextEditor
    {
        private bool _disposed;

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            base.Dispose(disposing);

            if (disposing)
            {
                EventsOptimized.Dispose();
                Events.Dispose();
            }
        }
    }
}
