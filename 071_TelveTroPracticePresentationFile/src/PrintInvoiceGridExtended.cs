/*
 * Extends the invoice print grid with two read-only text columns (printed status and invoice type)
 * and a links button column that appears only for users with the billing links view privilege.
 * InitializedColumn decides link visibility and stores it in _canViewLinks and _linksImage, which
 * InitializeRow then reads for each row, so link buttons are drawn only when the has_links column
 * was set up first. The open and edit menu items act on the rows marked in the multi-selection
 * manager, and editing reloads the grid while keeping those selections.
 */
using TelveTro.Common;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.PrintScreen;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Shared;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.File
{
	class PrintInvoiceGridExtended : PrintInvoiceGrid
	{
		private bool _canViewLinks;
		private System.Drawing.Image _linksImage;
		internal const string HasLinksColumnName = "has_links";
		internal const string PrintedStatusColumnName = "printed_status";
		internal const string InvoiceTypeColumnName = "invoice_type";
		protected override void AddColumn(ColumnsCollection gridColumns, string columnKey, int averageWidth)
		{
			// Only these two virtual columns are created here; any other key passed in is ignored.
			// Both are plain strings that cannot be edited and are skipped when tabbing.
			if (columnKey == PrintedStatusColumnName || columnKey == InvoiceTypeColumnName)
			{
				var column = gridColumns.Add(columnKey);
				column.CellActivation = Activation.NoEdit;
				column.DataType = typeof(string);
				column.MinWidth = 50;
				column.TabStop = false;
				column.Width = averageWidth;
			}
		}
		protected override bool InitializedColumn(UltraGridColumn column)
		{
            if (column.Key == HasLinksColumnName)
            {
                // Without this privilege the column stays hidden, no button image is loaded and no
                // click handler is attached.
                if (ServiceManager.CurrentDataService.Authorization.Privileges.HasRole(PracticeSchema.Privileges.CSP_Data_Billing_Links_View))
                {
                    _canViewLinks = true;
                    _linksImage = TelveTro.Practice.Images.Loader.LoadImage("SetupLinks", ResourceLoader.ImageTypes.Small);
                    GridEffects.ConfigureButtonColumn(column, _linksImage);
                    SelectionGrid.ClickCellButton += Grid_ClickCellButton;
                }
                column.Hidden = !_canViewLinks;
                return true;
            }
			return false;
		}
		protected override void InitializeRow(CellsCollection cells)
		{
			// Turns the boolean printed flag into the localized Yes or No text shown in the
			// virtual column.
			cells[PrintedStatusColumnName].Value = (bool)cells["printed"].Value ? Strings.DisplayYes : Strings.DisplayNo;
			if (_canViewLinks)
                {
                GridEffects.ConfigureButtonCell(cells[HasLinksColumnName], _linksImage, Strings.InvoicesTabPageControl_LinksVirtualColumnCaption);
			}

			var ledgerEntrySubtype = (LedgerEntrySubtype)cells["ledger_entry_subtype_KEY"].Value;
			cells[InvoiceTypeColumnName].Value = Formatter.CurrentUICulture.GetEnumDescription(ledgerEntrySubtype);
			// In Digita Practice Management mode, rows whose subtype is EXT are hidden rather than
			// removed, so they stay in SelectionGrid.Rows.
			if (ReportUtility.IsDigitaPracticeManagement && ledgerEntrySubtype == LedgerEntrySubtype.EXT)
			{
				cells[InvoiceTypeColumnName].Row.Hidden = true;
			}
		}
		protected override Tuple<EventHandler, EventHandler> ClickOpenEditMenuItems
		{
			get { return Tuple.Create<EventHandler, EventHandler>(MenuItemOpen_Click, MenuItemEdit_Click); }
		}
        void Grid_ClickCellButton(object sender, CellEventArgs e)
        {
            var row = e.Cell.Row;
            // A button click on any other column, or on a row that is not active, is ignored.
            if (row.IsActiveRow && e.Cell.Column.Key == HasLinksColumnName)
            {
                LinksControl.ShowDialog("Ledger_Entry", (int)row.Cells["invoice_KEY"].Value, this.FindForm());
            }
        }

		private void MenuItemOpen_Click(object sender, EventArgs e)
		{
			TelveTro.Practice.Billing.DetailBilling.DetailBillingLinkInfo.DoLink(this, SelectedInvoiceKeys, FindForm());
		}

		private void MenuItemEdit_Click(object sender, EventArgs e)
		{
			TelveTro.Practice.Billing.Review.EditMultipleInvoicePresenter.ShowEditMultipleForm(FindForm(), SelectedInvoiceKeys);
			// Selections are saved by invoice number before the reload and restored afterwards, so
			// the marks stay on the same invoices after RefreshDataForEvent rebuilds the rows.
			var invoiceKeys = PrintInvoiceStatementTabPageControl.GetGridSelections("invoice_number");
			invoiceKeys.SaveRowItems(SelectionGrid.Rows);
			RefreshDataForEvent();
			invoiceKeys.RestoreRowItems(SelectionGrid.Rows);
			MultiSelectionManager.RecalculateSelectedRowsCountAndEnableOpenEditMenuItems();
			SelectionGrid.ActiveRow = null;
		}
		private IEnumerable<int> SelectedInvoiceKeys
		{
			get
			{
				// UpdateData commits pending grid edits first. The LINQ query is lazy, so the
				// selection state is read when the caller enumerates it, not when the property is
				// read.
				SelectionGrid.UpdateData();
				return SelectionGrid.Rows.Cast<UltraGridRow>().Where(row => MultiSelectionManager.IsSelected(row)).Select(row => (int)row.Cells["invoice_KEY"].Value);
			}
		}
	}
}
