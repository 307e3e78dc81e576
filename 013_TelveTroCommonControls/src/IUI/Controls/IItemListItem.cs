/*
 * Item in an item list whose alignment can be read, set and watched.
 */
using System;
using System.Windows.Forms;

namespace TelveTro.Common.Controls.IUI.Controls {
    public interface IItemListItem {
        event EventHandler AlignmentChanged;
        ItemAlignmentStyle Alignment {
            get;
            set;
        }
    }
}
