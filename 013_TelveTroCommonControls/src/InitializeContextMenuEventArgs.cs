/*
 * Hands a ContextMenu to event handlers read-only, so they can change its items but not replace
 * the menu.
 */
using System;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    public class InitializeContextMenuEventArgs : EventArgs
    {
        private ContextMenu _contextMenu;

        public InitializeContextMenuEventArgs(ContextMenu contextMenu)
        {
            _contextMenu = contextMenu;
        }

        public ContextMenu ContextMenu { get { return _contextMenu; } }
    }
}
