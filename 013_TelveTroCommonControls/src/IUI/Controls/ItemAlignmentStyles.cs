using System.ComponentModel.Design;
using System.Windows.Forms;

using Infragistics.Win;

namespace TelveTro.Common.Controls.IUI.Controls {
    /// <summary>
    /// There is no Default member, so a list always has a concrete alignment to pass to items set
    /// to ItemAlignmentStyle.Default. Left is 0 here but 1 in ItemAlignmentStyle, so casting
    /// between the two shifts the meaning.
    /// </summary>
    public enum DefaultItemAlignmentStyle {
        Left,
        Center,
        Right
    }

    /// <summary>
    /// The Alignment of an item within an ItemList
    /// </summary>
    public enum ItemAlignmentStyle {
        /// <summary>
        /// Attempts to inherit the alignment of the ItemList the item resides in
        /// </summary>
        Default,
        /// <summary>
        /// Shows the item on the first line by itself. The next
        /// item will be shown on the next line.
        /// </summary>
        Left,
        /// <summary>
        /// The item will be centered on a line. The next item
        /// will be shown on another line.
        /// </summary>
        Center,
        /// <summary>
        /// The item will be on the right of the current line. The
        /// next item will end up on the same line if the current
        /// item isn't the final item in the list.
        /// </summary>
        Right
    }
}
