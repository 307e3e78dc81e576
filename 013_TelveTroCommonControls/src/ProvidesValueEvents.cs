using System.Windows.Forms;

using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls {
    /// <summary>
    /// Event handler for clicks on a toast target.
    /// </summary>
    public delegate void ToastTargetClickHandler(object sender, ToastSelectEventArgs args);
}
