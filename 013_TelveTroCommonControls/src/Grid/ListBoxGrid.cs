/*
 * Restyles a natural-order grid so its first band behaves like a list box. Clicking anywhere in a
 * row selects it, at most one row can be selected, there is no add-new row and no row selectors,
 * and window and highlight system colors are used.
 */
using Infragistics.Win.UltraWinGrid;
using System.Windows.Forms;
using System.Drawing ;
using Infragistics.Win;

namespace TelveTro.Common.Controls.Grid  {
    public class ListBoxGrid : NaturalOrderGrid {
        protected override void OnInitializeLayout(InitializeLayoutEventArgs e) {
            base.OnInitializeLayout(e);
            // With a visual theme active, the grid gets a solid border in the theme's tree view
            // border color.
            if ( Infragistics.Win.XPThemes.IsAppThemeActive ) {
                e.Layout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
                e.Layout.Appearance.BorderColor = Infragistics.Win.XPThemes.TreeView.BorderColor;
            }

            e.Layout.Appearance.BackColor = SystemColors.Window;

            e.Layout.Bands[0].Override.MaxSelectedRows = 1;
            e.Layout.Bands[0].Override.CellClickAction = CellClickAction.RowSelect;
            // Transparent cell borders, combined with row borders in the window color, hide the
            // grid lines.
            e.Layout.Bands[0].Override.CellAppearance.BorderAlpha = Alpha.Transparent;
            e.Layout.Bands[0].Override.RowAppearance.BorderColor = SystemColors.Window;
            e.Layout.Bands[0].Override.ActiveRowAppearance.BackColor = SystemColors.Highlight;
            e.Layout.Bands[0].Override.ActiveRowAppearance.ForeColor = SystemColors.HighlightText;

            e.Layout.Bands[0].Override.AllowAddNew = AllowAddNew.No;
            e.Layout.Bands[0].Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
        }
    }
}
