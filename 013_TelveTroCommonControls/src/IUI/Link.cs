using System.Windows.Forms;

using Infragistics.Win;

namespace TelveTro.Common.Controls.IUI {
    /// <summary>
    /// Event handler delegate for the Link class.
    /// </summary>
    public delegate void LinkEventHandler(object sender, LinkEventArgs e);
}
