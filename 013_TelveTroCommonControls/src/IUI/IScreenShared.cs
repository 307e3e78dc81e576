using System.Windows.Forms;

namespace TelveTro.Common.Controls.IUI {
    public delegate void ScreenContainerPanelEventHandler(object sender, ScreenContainerPanelEventArgs e);

    /// <summary>
    /// This event occurs when the screen is done installing.  It is typically
    /// used to start the auto refresh.
    /// </summary>
    public delegate void ScreenEventHandler(object sender, ScreenEventArgs e);

    /// <summary>
    /// Change and Changing handlers take separate argument types, so a handler for one cannot be
    /// attached to the other.
    /// </summary>
    public delegate void ScreenChangeEventHandler(object sender, ScreenChangeEventArgs e);

    public delegate void ScreenChangingEventHandler(object sender, ScreenChangingEventArgs e);
}
