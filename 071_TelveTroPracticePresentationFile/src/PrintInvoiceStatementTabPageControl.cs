namespace TelveTro.Practice.Presentation.File
{
	using TelveTro.Common.Controls.Grid;
	using TelveTro.Practice.Billing;
	using TelveTro.Practice.Reports;
	using TelveTro.Practice.Reports.PrintScreen;
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Windows Form that serves as the base for the print invoices and print statements tab pages.
	/// </summary>
	internal class PrintInvoiceStatementTabPageControl : UserControl
	{
		/// <summary>
		/// Gets a method to adjust the number of selected rows for multiple rows.
		/// </summary>
		/// <value>
		/// The adjust selected rows count method.
		/// </value>
		protected Action<int> AdjustSelectedRowsCount { get; private set; }

		/// <summary>
		/// Gets print invoice/statement presenter.
		/// </summary>
		/// <value>
		/// The print invoice/statement presenter.
		/// </value>
		protected PrintInvoiceStatementPresenter PrintInvoiceStatementPresenter { get; private set; }

		/// <summary>
		/// Gets the print selection grid.
		/// </summary>
		/// <value>
		/// The print selection grid.
		/// </value>
		internal PrintInvoiceGrid PrintSelectionGrid { get; private set; }

		/// <summary>
		/// Gets the multi selection manager.
		/// </summary>
		/// <value>The multi selection manager.</value>
		internal MultiSelectionManager MultiSelectionManager
		{
			// Throws until Initialize(PrintInvoiceGrid) has set the grid.
			get { return this.PrintSelectionGrid.MultiSelectionManager; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PrintInvoiceStatementTabPageControl"/> class.
		/// </summary>
		protected PrintInvoiceStatementTabPageControl() : base()
		{
		}

		/// <summary>
		/// Initialize the print invoice grid.
		/// </summary>
		/// <param name="printSelectionGrid">The print selection grid.</param>
		protected void Initialize(PrintInvoiceGrid printSelectionGrid)
		{
			this.PrintSelectionGrid = printSelectionGrid;
		}

		/// <summary>
		/// Initialize the print invoice/ statement screen and the statement presenter.
		/// </summary>
		/// <param name="printInvoiceStatementScreen">The print invoice/statement screen.</param>
		/// <param name="printInvoiceStatementPresenter">The print invoice/statement presenter.</param>
		internal void Initialize(PrintInvoiceStatementScreen printInvoiceStatementScreen, PrintInvoiceStatementPresenter printInvoiceStatementPresenter)
		{
			// Both Initialize overloads must run before the derived tab page uses these members.
			this.AdjustSelectedRowsCount = printInvoiceStatementScreen.AdjustSelectedRowsCount;
			this.PrintInvoiceStatementPresenter = printInvoiceStatementPresenter;
		}

		/// <summary>
		/// This method creates and returns a GridSelectionItemCollection object
		/// which contains all column information needed to find rows and row items in a GridSelectionItemGrid.
		/// One GridSelectionItemCollection object contains the unique column name of a grid.
		/// </summary>
		/// <param name="primaryColumnName">The name of the column that serves as the unique identifier for rows stored in a GridSelectionItemCollection.</param>
		/// <returns>
		/// A populated GridSelectionItemCollection object
		/// </returns>        
		internal static GridSelectionItemCollection GetGridSelections(string primaryColumnName)
		{
			GridSelectionItemCollection selectedItems = new GridSelectionItemCollection(primaryColumnName, string.Empty, "X");

			return selectedItems;
		}

		/// <summary>
		/// This method gets a BillingSelectionLinkInfo object.
		/// </summary>
		/// <param name="linkInfo">The BillingSelectionLinkInfo object that is to be populated.</param>
		/// <param name="primaryColumnName">Primary Col Name.</param>
		protected void GetLinkInfo(BillingSelectionLinkInfo linkInfo, string primaryColumnName)
		{
			// When the grid is not ready, linkInfo is left as it was, keeping any earlier saved
			// selection.
			if (PrintSelectionGrid.IsGridReadyForUse)
			{
				CommonAccessGrid grid = this.PrintSelectionGrid.SelectionGrid;

				// Force the values the user typed in the selection grid to be updated in the data table.
				grid.UpdateData();

				// Each save replaces the previous collection rather than merging into it.
				linkInfo.GridSelectionItemCollection = GetGridSelections(primaryColumnName);

				// Save the grid in memory.
				linkInfo.GridSelectionItemCollection.SaveRowItems(grid.Rows);
			}
		}

		/// <summary>
		/// This method sets a BillingSelectionLinkInfo object
		/// </summary>
		/// <param name="linkInfo">The BillingSelectionLinkInfo object that is to be used to set the tab page's grid.</param>
		protected void SetLinkInfo(BillingSelectionLinkInfo linkInfo)
		{
			// A null collection means nothing was saved, so the grid is not refreshed either.
			if (null != linkInfo.GridSelectionItemCollection)
			{
				// The data is refreshed first so the rows exist when saved items are matched back
				// onto them.
				this.PrintSelectionGrid.RefreshData();

				// Restore data in the grid.
				linkInfo.GridSelectionItemCollection.RestoreRowItems(this.PrintSelectionGrid.SelectionGrid.Rows);

				// The selected count and menu state are recalculated so they reflect the restored
				// rows.
				this.MultiSelectionManager.RecalculateSelectedRowsCountAndEnableOpenEditMenuItems();
			}
		}
	}
}
