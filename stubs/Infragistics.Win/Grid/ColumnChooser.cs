// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinGrid column chooser; not served by any registry): written from this program's calls.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public enum ColumnChooserStyle { Default, AllColumnsWithCheckBoxes, AllColumnsAndChildBandsWithCheckBoxes, HiddenColumnsOnly, HorizontalDualSelect }
    public enum MultipleBandSupport { Default, ShowBandSelectionUI, SingleBandOnly, SeparateColumnChooser }
    public delegate void BeforeColumnChooserDisplayedEventHandler(object sender, BeforeColumnChooserDisplayedEventArgs e);
    public class BeforeColumnChooserDisplayedEventArgs : CancelEventArgs
    {
        public BeforeColumnChooserDisplayedEventArgs(ColumnChooserDialog dialog) { Dialog = dialog; }
        public ColumnChooserDialog Dialog { get; }
    }
    /// <summary>Lists a grid's columns with check boxes that show or hide them.</summary>
    public class UltraGridColumnChooser : CheckedListBox
    {
        public UltraGridBase SourceGrid { get; set; }
        public ColumnChooserStyle Style { get; set; }
        public MultipleBandSupport MultipleBandSupport { get; set; }
        /// <summary>
        /// Only the first band's columns are listed, and Style and MultipleBandSupport are stored
        /// but have no effect in this stub, whereas the library's column chooser honours them when
        /// choosing which columns and bands to show.
        /// </summary>
        internal void Fill()
        {
            Items.Clear();
            if (SourceGrid == null || SourceGrid.DisplayLayout.Bands.Count == 0) return;
            foreach (UltraGridColumn c in SourceGrid.DisplayLayout.Bands[0].Columns)
                if (c.ExcludeFromColumnChooser != ExcludeFromColumnChooser.True && !c.IsChaptered) Items.Add(new Item(c), !c.Hidden);
        }
        protected override void OnItemCheck(ItemCheckEventArgs ice) { base.OnItemCheck(ice); ((Item)Items[ice.Index]).Column.Hidden = ice.NewValue != CheckState.Checked; }
        private class Item { public Item(UltraGridColumn c) { Column = c; } public UltraGridColumn Column { get; } public override string ToString() => Column.ColumnChooserCaption ?? Column.Header.Caption; }
    }
    public class ColumnChooserDialog : Form
    {
        public ColumnChooserDialog(UltraGridBase grid)
        {
            Text = "Field Chooser"; FormBorderStyle = FormBorderStyle.SizableToolWindow; ShowInTaskbar = false; Width = 220; Height = 300;
            ColumnChooserControl = new UltraGridColumnChooser { SourceGrid = grid, Dock = DockStyle.Fill, CheckOnClick = true };
            Controls.Add(ColumnChooserControl);
            ColumnChooserControl.Fill();
        }
        public UltraGridColumnChooser ColumnChooserControl { get; }
        public DefaultableBoolean DisposeOnClose { get; set; }
    }
}
