/*
 * Cancellable arguments for a pending screen change, holding an optional screen that is fixed at
 * construction.
 */
using System.ComponentModel;

namespace TelveTro.Common.Controls.IUI
{
    public class ScreenChangingEventArgs : CancelEventArgs
    {
        private readonly ScreenBase screen = null;
        public ScreenBase Screen
        {
            get
            {
                return screen;
            }
        }
        
        public ScreenChangingEventArgs()
        {
            this.screen = null;
            // Cancel starts false; ScreenChanging handlers receive this object and may set it to
            // true.
            base.Cancel = false;
        }

        public ScreenChangingEventArgs(ScreenBase screen)
        {
            this.screen = screen;
            base.Cancel = false;
        }
    }
}
