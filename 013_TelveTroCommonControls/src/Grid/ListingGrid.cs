/*
 * Configures a natural-order grid as a read-only, single-band listing. Adding, deleting and
 * editing are off, a click selects one whole row, and header clicks sort on multiple columns.
 * Alternate rows use the control color.
 */
using System.ComponentModel;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Grid
{
	/// <summary>
	/// Read-only grid for listings.
	/// </summary>
	public class ListingGrid : NaturalOrderGrid
	{
		private System.ComponentModel.Container components;

		public ListingGrid(IContainer container)
		{
			container.Add(this);
			InitializeComponent();

		}

		public ListingGrid()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);

		}

		private void InitializeComponent()
		{
            var override1 = new Infragistics.Win.Appearance();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.DisplayLayout.MaxColScrollRegions = 1;
            this.DisplayLayout.MaxRowScrollRegions = 1;
            this.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            this.DisplayLayout.Override.AllowColSizing = AllowColSizing.Free;
            this.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            this.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            this.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            this.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            override1.BackColor = System.Drawing.SystemColors.Control;
            this.DisplayLayout.Override.RowAlternateAppearance = override1;
            this.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            this.DisplayLayout.Override.RowSizingArea = RowSizingArea.RowSelectorsOnly;
            this.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            this.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            this.DisplayLayout.Override.SelectTypeGroupByRow = SelectType.None;
            this.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
            this.DisplayLayout.TabNavigation = TabNavigation.NextControl;
            this.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
	}
}
