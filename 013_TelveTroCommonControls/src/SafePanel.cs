/*
 * Panel whose Dispose runs once; when disposing, it performs layout, disposes the base, then
 * disposes its event-handler list.
 */
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    public class SafePanel : Panel
    {
        private bool _disposed;

        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                PerformLayout();
            }

            _disposed = true;
            base.Dispose(disposing);

            if (disposing)
            {
                // Runs after base disposal and releases every handler still attached.
                Events.Dispose();
            }
        }
    }
}
