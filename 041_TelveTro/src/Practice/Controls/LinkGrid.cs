/*
 * Turns a read-only grid into a list of clickable links. Layout setup paints every area in the
 * window color, removes borders and row selectors, and turns off editing, moving, grouping,
 * filtering and selection, so rows look like plain text. Hovering over any cell underlines its
 * whole row in blue with a hand cursor. A left click on a cell raises LinkClicked with the mouse
 * arguments and that cell. Hover styling is written into each cell's Appearance and reset when the
 * pointer leaves.
 */
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Appearance = Infragistics.Win.Appearance;

namespace TelveTro.Practice.Controls
{
    public class LinkGrid : CommonAccessGrid
    {
        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            // In design mode, for this grid or any parent, the method returns at once, so neither
            // the styling below nor base.OnInitializeLayout runs.
            if (ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
                return;

            const string bandkey = "";

            // Each Appearance set below paints its background and border in the system window
            // color. This makes the layout, band header, caption, card area, headers and cells
            // blend into the surrounding window.
            Appearance appearance1 = new Appearance();

            UltraGridBand band = new UltraGridBand(bandkey, -1);
            Appearance appearance2 = new Appearance();
            Appearance appearance3 = new Appearance();
            Appearance appearance4 = new Appearance();
            Appearance appearance5 = new Appearance();
            Appearance appearance6 = new Appearance();
            Appearance appearance7 = new Appearance();
            Appearance appearance8 = new Appearance();
            this.Cursor = Cursors.Default;
            appearance1.BackColor = SystemColors.Window;
            appearance1.BorderColor = SystemColors.Window;
            DisplayLayout.Appearance = appearance1;

            appearance2.BackColor = SystemColors.Window;
            appearance2.BorderColor = SystemColors.Window;
            band.Header.Appearance = appearance2;

            DisplayLayout.BandsSerializer.Add(band);

            appearance3.BackColor = SystemColors.Window;
            appearance3.BorderColor = SystemColors.Window;
            DisplayLayout.CaptionAppearance = appearance3;
            // Every Allow switch is turned off, so users cannot add, delete, edit, move, swap,
            // group, filter, size or summarize anything. The grid only displays rows.
            DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            DisplayLayout.Override.AllowColMoving = AllowColMoving.NotAllowed;
            DisplayLayout.Override.AllowColSwapping = AllowColSwapping.NotAllowed;
            DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            DisplayLayout.Override.AllowGroupBy = DefaultableBoolean.False;
            DisplayLayout.Override.AllowGroupMoving = AllowGroupMoving.NotAllowed;
            DisplayLayout.Override.AllowGroupSwapping = AllowGroupSwapping.NotAllowed;
            DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.False;
            DisplayLayout.Override.AllowRowLayoutCellSizing = RowLayoutSizing.None;
            DisplayLayout.Override.AllowRowSummaries = AllowRowSummaries.False;
            DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            // Border style None on every element type removes all grid lines.
            DisplayLayout.Override.BorderStyleCardArea = UIElementBorderStyle.None;
            DisplayLayout.Override.BorderStyleCell = UIElementBorderStyle.None;
            DisplayLayout.Override.BorderStyleHeader = UIElementBorderStyle.None;
            DisplayLayout.Override.BorderStyleRow = UIElementBorderStyle.None;
            DisplayLayout.Override.BorderStyleRowSelector = UIElementBorderStyle.None;
            DisplayLayout.Override.BorderStyleSummaryFooter = UIElementBorderStyle.None;
            DisplayLayout.Override.BorderStyleSummaryFooterCaption = UIElementBorderStyle.None;
            DisplayLayout.Override.BorderStyleSummaryValue = UIElementBorderStyle.None;
            DisplayLayout.Override.BorderStyleTemplateAddRow = UIElementBorderStyle.None;
            appearance4.BackColor = SystemColors.Window;
            appearance4.BorderColor = SystemColors.Window;
            DisplayLayout.Override.CardAreaAppearance = appearance4;
            appearance5.BackColor = SystemColors.Window;
            appearance5.BorderColor = SystemColors.Window;
            DisplayLayout.Override.CardCaptionAppearance = appearance5;
            appearance6.BackColor = SystemColors.Window;
            appearance6.BorderColor = SystemColors.Window;
            DisplayLayout.Override.CellAppearance = appearance6;
            // A click acts on the row instead of putting a cell into edit mode. With every
            // SelectType set to None below, nothing stays selected.
            DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            appearance7.BackColor = SystemColors.Window;
            appearance7.BorderColor = SystemColors.Window;
            DisplayLayout.Override.HeaderAppearance = appearance7;
            appearance8.BackColor = SystemColors.Window;
            // The row selector text matches its background, and row selectors are then switched
            // off entirely.
            appearance8.ForeColor = SystemColors.Window;
            DisplayLayout.Override.RowSelectorAppearance = appearance8;
            DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            DisplayLayout.Override.SelectTypeCell = SelectType.None;
            DisplayLayout.Override.SelectTypeCol = SelectType.None;
            DisplayLayout.Override.SelectTypeGroupByRow = SelectType.None;
            DisplayLayout.Override.SelectTypeRow = SelectType.None;

            // Base layout handling runs last, after all these settings are in place.
            base.OnInitializeLayout(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Base handling runs first, so the grid's own mouse processing happens before
            // LinkClicked is raised.
            base.OnMouseDown(e);

            // Right and middle clicks never count as link clicks.
            if (e.Button != MouseButtons.Left)
                return;

            // Hit-testing uses the current cursor position converted to client coordinates, not
            // e.Location. A click on empty space or on any element that has no cell context raises
            // nothing.
            UIElement elem = DisplayLayout.UIElement.ElementFromPoint(PointToClient(Cursor.Position));
            if (elem == null)
                return;

            // GetContext returns null when the element is not part of a cell, such as a header or
            // a scrollbar.
            UltraGridCell cell = (UltraGridCell)elem.GetContext(typeof (UltraGridCell));
            if (cell == null)
                return;

            OnLinkClicked(new LinkClickedEventArgs(e, cell));
        }

        protected override void OnMouseEnterElement(UIElementEventArgs e)
        {
            base.OnMouseEnterElement(e);

            // Entering any cell restyles every cell in that row, so the whole row reads as one
            // link.
            UltraGridCell cell = (UltraGridCell)e.Element.GetContext(typeof (UltraGridCell));
            if (cell == null)
                return;

            foreach (UltraGridCell c in cell.Row.Cells) {
                c.Appearance.FontData.Underline = DefaultableBoolean.True;
                c.Appearance.ForeColor = Color.Blue;
                c.Appearance.Cursor = Cursors.Hand;
            }
        }

        protected override void OnMouseLeaveElement(UIElementEventArgs e)
        {
            base.OnMouseLeaveElement(e);

            // Leaving sets underline off, black text and the default cursor for the whole row,
            // whatever the cells showed before the hover.
            UltraGridCell cell = (UltraGridCell)e.Element.GetContext(typeof (UltraGridCell));
            if (cell == null)
                return;

            foreach (UltraGridCell c in cell.Row.Cells) {
                c.Appearance.FontData.Underline = DefaultableBoolean.False;
                c.Appearance.ForeColor = Color.Black;
                c.Appearance.Cursor = Cursors.Default;
            }
        }

        #region Events (1)

        /// <summary>
        /// Raised by OnMouseDown for each left click that lands on a cell.
        /// </summary>
        public event LinkClickedEventHandler LinkClicked;

        private void OnLinkClicked(LinkClickedEventArgs e)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot lead to invoking null.
            LinkClickedEventHandler handler = LinkClicked;
            if (handler != null)
                handler(this, e);
        }

        #endregion Events

        #region Nested Classes (2)

        /// <summary>
        /// Carries the original mouse arguments together with the clicked cell. Handlers can reach
        /// the row and its values through the cell.
        /// </summary>
        public class LinkClickedEventArgs
        {
            private readonly MouseEventArgs _args;
            private readonly UltraGridCell _cell;

            public LinkClickedEventArgs(MouseEventArgs args, UltraGridCell cell)
            {
                _args = args;
                _cell = cell;
            }

            public MouseEventArgs MouseEventArgs
            {
                get { return _args; }
            }

            public UltraGridCell Cell
            {
                get { return _cell; }
            }
        }

        public delegate void LinkClickedEventHandler(object sender, LinkClickedEventArgs args);

        #endregion Nested Classes
    }
}
