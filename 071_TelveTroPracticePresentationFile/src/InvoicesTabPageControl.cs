// Written for the missing InvoicesTabPageControl (PrintInvoiceStatementScreen holds it), after StatementsTabPageControl.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.File
{
	/// <summary>
	/// The invoices tab of the print screen: posted invoices to pick for printing, optionally only the unprinted
	/// ones. After printing, the selected invoices are marked printed.
	/// </summary>
	internal class InvoicesTabPageControl : PrintInvoiceStatementTabPageControl, ITranslator
	{
		private readonly PrintInvoiceGridExtended _printSelectionGrid = new PrintInvoiceGridExtended();
		private readonly CheckBox _unprintedOnlyCheckBox = new CheckBox();

		public InvoicesTabPageControl()
		{
			_unprintedOnlyCheckBox.AutoSize = true;
			_unprintedOnlyCheckBox.Dock = DockStyle.Right;
			// The handler refreshes only once the grid is ready, so this subscription does nothing
			// before OnLoad has set the grid up.
			_unprintedOnlyCheckBox.CheckedChanged += UnprintedOnlyCheckBox_CheckedChanged;
			_printSelectionGrid.AddControlToFilterPanel(_unprintedOnlyCheckBox);
			_printSelectionGrid.Dock = DockStyle.Fill;
			_printSelectionGrid.Name = "_printSelectionGrid";
			Controls.Add(_printSelectionGrid);
			Name = "InvoicesTabPageControl";
			Initialize(_printSelectionGrid);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (DesignMode)
			{
				return;
			}
			// The dictionary gives each column key an int: 100 for client__description and 50 for
			// every other listed column.
			_printSelectionGrid.InitializeForMultiSelection(AdjustSelectedRowsCount, PrintInvoiceStatementPresenter, "PrintInvoicesGrid",
				new Dictionary<string, int>
				{
					["invoice_number"] = 50,
					["invoice_date"] = 50,
					["client__client_id"] = 50,
					["client__description"] = 100,
					["amount"] = 50,
					[PrintInvoiceGridExtended.PrintedStatusColumnName] = 50,
					[PrintInvoiceGridExtended.InvoiceTypeColumnName] = 50
				});
			// This subscription comes after InitializeForMultiSelection. From then on, every row
			// the grid initializes passes through the unprinted-only filter in
			// SelectionGrid_InitializeRow.
			_printSelectionGrid.SelectionGrid.InitializeRow += SelectionGrid_InitializeRow;
		}

		public void PerformTranslation()
		{
			_unprintedOnlyCheckBox.Text = Strings.InvoicesTabPageControl_Unprinted_only;
		}

		internal void AddReportRequest(DataSet reportInformation, UltraGridRow gridRow)
		{
			ReportRequestBuilder.BuildInvoiceRequest(reportInformation, ReportRequestBuilder.GetInvoiceStatementDataRow(gridRow));
		}

		internal void GetLinkInfo(InvoicesTabPageLinkInfo invoicesTabPageLinkInfo)
		{
			base.GetLinkInfo(invoicesTabPageLinkInfo, "invoice_number");
		}

		internal void SetLinkInfo(InvoicesTabPageLinkInfo invoicesTabPageLinkInfo)
		{
			base.SetLinkInfo(invoicesTabPageLinkInfo);
		}

		/// <summary>Saves printed = true for every selected invoice; a failed save is shown and the rows revert.</summary>
		internal void MarkSelectedAsPrinted()
		{
			if (!_printSelectionGrid.IsGridReadyForUse)
			{
				return;
			}
			// This ends up holding the table of the last selected row. If no row is selected it
			// stays null, changes becomes null, and the method returns without saving.
			DataTable table = null;
			foreach (UltraGridRow gridRow in _printSelectionGrid.SelectionGrid.Rows)
			{
				if (TelveTro.Practice.Reports.PrintScreen.MultiSelectionManager.IsSelected(gridRow))
				{
					DataRow row = ReportRequestBuilder.GetInvoiceStatementDataRow(gridRow);
					row["printed"] = true;
					table = row.Table;
				}
			}
			DataSet changes = table?.DataSet?.GetChanges(DataRowState.Modified);
			if (changes == null)
			{
				return;
			}
			try
			{
				// Only the modified rows of the whole DataSet are sent. A result that carries
				// errors is turned into an exception, so a rejected save and a thrown one both end
				// in the same catch.
				DataSet results = ServiceManager.CurrentDataService.Update(changes);
				if (results != null && results.HasErrors)
				{
					throw new InvalidOperationException(results.GetFirstError());
				}
				// Accepting marks the saved rows Unchanged, so a later call does not send them
				// again.
				table.AcceptChanges();
			}
			catch (Exception ex)
			{
				// Rejecting restores the table's rows to their last accepted values, so the grid
				// stops showing them as printed.
				table.RejectChanges();
				// An exception with an empty message still gets a readable text, taken from the
				// default update error string.
				MessageBox.Show(FindForm(), StringFormatter.Format(Strings.InvoicesTabPageControl_UpdateError,
					string.IsNullOrEmpty(ex.Message) ? Strings.InvoicesTabPageControl_DefaultUpdateErrorMessage : ex.Message),
					BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
			// The refresh runs after both success and failure. It re-initializes the rows, so the
			// unprinted-only filter hides or keeps rows by their new printed values.
			_printSelectionGrid.RefreshDataForEvent();
		}

		private void SelectionGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			// The |= never unhides a row that something else hid. A row is hidden only when the
			// box is checked, a printed cell exists and its value is boolean true. False or DBNull
			// leave the row visible.
			e.Row.Hidden |= _unprintedOnlyCheckBox.Checked && e.Row.Cells.Exists("printed") && true.Equals(e.Row.Cells["printed"].Value);
		}

		private void UnprintedOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Before the grid is ready, toggling only changes the box. Its state is read again as
			// rows are initialized.
			if (_printSelectionGrid.IsGridReadyForUse)
			{
				_printSelectionGrid.RefreshDataForEvent();
			}
		}
	}
}
