/*
 * Axes a control may auto-size along, or None.
 */
using System.Windows.Forms;

namespace TelveTro.Common.Controls.IUI.Controls {
    public enum AutoSizeStyle {
        None,
        Horizontal,
        Vertical
    }
}
