/*
 * Shows a client's ledger entries on the client dashboard in a summary grid, with an optional
 * detail grid below for the entry picked in it. Each filter apply stores its arguments and calls
 * RefreshData, which gives the client key, family flag and filter to an asynchronous operation run
 * through a limiter. The limiter's Completed handler binds the operation output to the summary
 * grid and restores the selection saved before the run. Activating a summary row records that
 * row's description, control date and amount, then loads the detail rows for its ledger entry key.
 * Double-clicking a row in either grid opens the screen that matches the entry's type. Saved
 * options are an XML string that the State setter only stores and OnInitialized parses.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Settings;
using TelveTro.Practice.Billing.DetailBilling;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.AssessServiceCharges;
using TelveTro.Practice.Presentation.ReceiptEntry;
using TelveTro.Practice.Presentation.View;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using Glossary = TelveTro.Common.Glossary.GlossaryTerms;

namespace TelveTro.Practice.Infolets
{
	/// <summary>
	/// The Accounts Receivable detail portlet is a client dashboard portlet that displays the invoice and receipt
	/// detail records for a specific client.  This portlet will show the client or all client records depending on
	/// the state of the show family members checkbox on the client dashboard.
	/// </summary>
	[Portlet]
	public class AccountsReceivableDetailPortlet : ClientPortletBase
	{
		#region Fields...

		/// <summary>
		/// Created in OnInitialized. RefreshData sets its Input to a tuple of client key, family
		/// flag and filter arguments, and its Output becomes the summary grid's data source when
		/// the limiter completes.
		/// </summary>
		private AccountsReceivableDetailAsyncOperation _operation;
		/// <summary>
		/// Runs _operation and raises Completed, Failed or Cancelled, each of which puts the grid
		/// back in view. It is disposed together with the portlet.
		/// </summary>
		private AsyncOperationLimiter _limiter;
		/// <summary>
		/// Tracks summary rows by ledger_entry_KEY. RefreshData saves the selection before a run
		/// and the Completed handler restores it after the new output is bound.
		/// </summary>
		private readonly PriorSelectionData _summaryGridSelection;
		/// <summary>
		/// Restored after each detail load in RefreshDetails, matching rows by ledger_entry_KEY.
		/// </summary>
		private readonly PriorSelectionData _detailGridSelection;
		/// <summary>
		/// Extra search fields given to the filter control. Each one pairs a data column name with
		/// a caption and an entity column descriptor. The captions are evaluated once, when the
		/// portlet is constructed.
		/// </summary>
		private readonly GridColumnDescriptor[] _searchFields = new[]
		{
			GridColumnDescriptor.Create("control_date", Strings.AccountsReceivableDetailPortlet_Control_Date, LedgerEntryEntity.ControlDateColumnDescriptor),
			GridColumnDescriptor.Create(AccountsReceivableDetailData.Columns.BankAccountId, Glossary.Instance.GetGlossaryTerm(CustomTerm.Bank_Account).Singular, BankAccountEntity.BankAccountId),
			GridColumnDescriptor.Create(AccountsReceivableDetailData.Columns.BankAccountDescription, StringFormatter.Format(Strings.AccountsReceivableDetailPortlet__BankAccount__Description,
			                                                                                                               Glossary.Instance.GetGlossaryTerm(CustomTerm.Bank_Account).Singular), BankAccountEntity.Description),
			GridColumnDescriptor.Create("entry_date", Strings.AccountsReceivableDetailPortlet_Date, LedgerEntryEntity.EntryDateColumnDescriptor),
			GridColumnDescriptor.Create(AccountsReceivableDetailData.Columns.ClientId, Glossary.Instance.GetGlossaryTerm(CustomTerm.Client).Singular, ClientEntity.ClientIdColumnDescriptor),
			GridColumnDescriptor.Create(AccountsReceivableDetailData.Columns.GalsaVelscription, StringFormatter.Format(Strings.AccountsReceivableDetailPortlet__Client__Description,
			                                                                                               Glossary.Instance.GetGlossaryTerm(CustomTerm.Client).Singular), ClientEntity.DescriptionColumnDescriptor),
			GridColumnDescriptor.ForString("ledger_entry_type__ledger_entry_type_id", Strings.AccountsReceivableDetailPortlet_Type),
			GridColumnDescriptor.ForString("ledger_entry_type_detailed_description", Strings.AccountsReceivableDetailPortlet_Description),
			GridColumnDescriptor.Create("reference", Strings.AccountsReceivableDetailPortlet_Reference, LedgerEntryEntity.ReferenceColumnDescriptor),
			GridColumnDescriptor.Create("amount", Strings.AccountsReceivableDetailPortlet_Amount, InvoiceEntity.AmountColumnDescriptor),
			GridColumnDescriptor.Create("open_amount", Strings.AccountsReceivableDetailPortlet_Open_Amount, InvoiceEntity.AmountColumnDescriptor),
			GridColumnDescriptor.Create("comments", Strings.AccountsReceivableDetailPortlet_Comment, InvoiceEntity.CommentsColumnDescriptor)
		};
		/// <summary>
		/// Arguments from the most recent filter apply. This is null until the first apply, and it
		/// is passed as it is into the operation input and the pane text.
		/// </summary>
		private TelveTro.Common.Controls.Filters.ApplyFilterEventArgs _filterArgs;
		/// <summary>
		/// Guards Dispose, so a second call returns without disposing anything again.
		/// </summary>
		private bool _disposed;
		/// <summary>
		/// Raw state string kept by the State setter until OnInitialized deserializes it. It may be
		/// null if no state was ever set.
		/// </summary>
		private string _state;
		private readonly MenuItem _printGridMenuItem;
		private readonly MenuItem _showOptionsMenuItem;
		/// <summary>
		/// These three hold values from the active summary row, captured in BeginRefreshDetails.
		/// UpdateDetailGridDescriptionLabel can then rebuild the label, for example after
		/// translation, without reading the grid again.
		/// </summary>
		private string _selectedDescription;
		private DateTime _selectedControlDate;
		private decimal _selectedAmount;

		#endregion

		/// <summary>
		/// Initializes a new instance of the AccountsReceivableDetailPortlet class.
		/// </summary>
		public AccountsReceivableDetailPortlet()
		{
			SettingsKeyBase = "AccountsReceivableDetailPortlet";

			// Must run first, because every statement below uses controls that it creates.
			InitializeComponent();

			// Binds each options control to the grid it manages. The detail options control also
			// gets the split container.
			_summaryGridOptionsControl.Grid = _summaryGrid;
			_detailGridOptionsControl.Grid = _detailGrid;
			_detailGridOptionsControl.GridContainer = _gridContainer;

			// Set grid properties.
			_summaryGrid.ApplyStandardEffect();
			// The summary grid allows several selected rows and the detail grid allows one. Both
			// grids are read-only and get a column chooser and hash totals.
			_summaryGrid.ApplyMultipleRowSelectEffect();
			_summaryGrid.ApplyReadOnlyEffect();
			_summaryGrid.DisplayLayout.ApplyColumnChooserEffect();
			_summaryGrid.ApplyHashTotalEffect();
			_summaryGrid.DrawFilter = new NoFocusRect();

			_detailGrid.ApplyStandardEffect();
			_detailGrid.ApplySingleRowSelectEffect();
			_detailGrid.ApplyReadOnlyEffect();
			_detailGrid.DisplayLayout.ApplyColumnChooserEffect();
			_detailGrid.ApplyHashTotalEffect();

			// Initialize the grids.
			_summaryGridSelection = new PriorSelectionData(_summaryGrid, "ledger_entry_KEY");
			_detailGridSelection = new PriorSelectionData(_detailGrid, "ledger_entry_KEY");

			// Initialize the context menus.  The menus need to be accessible before the portlet is initialized.
			_printGridMenuItem = new MenuItem(Strings.AccountsReceivableDetailPortlet_ContextMenu_Print_Grid, _printGridMenuItem_Clicked);
			_showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);

			// Force OptionsVisibleChanged to update the options panel (it is hidden initially).
			OptionsVisible = true;
			OptionsVisible = false;
			UseCustomPortletTitle = true;
		}

		/// <summary>
		/// Re-applies translated text: the filter, pane title and detail label, the options
		/// controls, the column captions of both grids, and the menu items. It then reloads the
		/// rows so that cell translation filters, such as the one on the description column, run
		/// again.
		/// </summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();

			_filterOptionsControl.PerformTranslation();

			UpdatePaneText();
			UpdateDetailGridDescriptionLabel();

			_detailGridOptionsControl.PerformTranslation();
			_summaryGridOptionsControl.PerformTranslation();

			// GetColumnConfigurations receives true only for the detail grid, so the detail grid
			// gets applied_amount where the summary grid gets open_amount.
			CommonAccessGrid[] grids = { _summaryGrid, _detailGrid };
			// Update all the grid columns' text
			foreach (CommonAccessGrid grid in grids)
			{
				GridEffects.PerformTranslation(
					GridEffects.FirstOrDefault(grid.DisplayLayout.Bands), GetColumnConfigurations(grid, grid == _detailGrid));
			}

			Utilities.PerformTranslationOnMenuItems(_printGridMenuItem, _showOptionsMenuItem);

			_summaryGrid.Rows.Refresh(RefreshRow.ReloadData);
			_detailGrid.Rows.Refresh(RefreshRow.ReloadData);
		}

		/// <summary>
		/// Updates the pane text with the portlet name and the current filter.
		/// </summary>
		private void UpdatePaneText()
		{
			// The filter arguments may still be null here if no filter has been applied yet.
			Utilities.UpdatePaneText(Pane, PortletName, _filterOptionsControl.FilterDescription, _filterArgs, null);
		}

		public static string PortletName
		{
			[NotNull]
			get { return Strings.AccountsReceivableDetailPortlet_PortletName; }
		}

		/// <summary>
		/// Performs OnInitialized functions for the AccountsReceivableDetailPortlet.
		/// </summary>
		protected override void OnInitialized()
		{
			base.OnInitialized();

			// Create an operation and limiter.
			_operation = new AccountsReceivableDetailAsyncOperation(this);
			_limiter = new AsyncOperationLimiter(_operation, this);
			_limiter.Cancelled += _limiter_Cancelled;
			_limiter.Completed += _limiter_Completed;
			_limiter.Failed += _limiter_Failed;

			// Create the context menu used by the portlet and merge the portlet menu created by the portlet base.
			ContextMenu = new ContextMenu(new MenuItem[] { _showOptionsMenuItem, _printGridMenuItem });
			ContextMenu.MergeMenu(DashboardContextMenu);

			_filterOptionsControl.ShowSearch = true;
			// Loads the Ledger_Entry filter list with search enabled and _searchFields as extra
			// columns. The default is a current-period range. Every apply stores the arguments,
			// refreshes the data and updates the pane title, in that order.
			_filterOptionsControl.LoadFilter(new LoadFilterArgs
			                                 {
			                                 	FilterListName = "Ledger_Entry",
												ApplyFilterEventHandler = (sender, args) =>
												                          {
												                          	_filterArgs = args;
																	  RefreshData();
																	  UpdatePaneText();
												                          },
			                                 	FilterSettings = CreateFilterSettings("AccountsReceivableDetailPortletFilter"),
			                                 	DefaultFilterArgs = new CurrentPeriodDateRangeDefaultFilterArgs
			                                 	                    {
			                                 	                    	FilterBaseTypeId = (int)Practice.Controls.Filters.FilterBaseTypes.PeriodRange,
																		FilterRangeTypeId = (int)Practice.Controls.Filters.FilterRangeTypes.CurrentPeriod
			                                 	                    },
																AdditionalSearchFields = _searchFields
			                                 });

			// If no filters are loaded then apply the filter manually.
			BeginInvoke((Action<bool>)_filterOptionsControl.FireRaiseApplyFilterEvent, false);

			// Applies the saved options now that the option controls exist, because the State
			// setter only stored the string.
			DeserializeState(_state);
		}

		#region Portlet

		/// <summary>
		/// Raised when the grid is double clicked.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The DoubleClickRowEventArgs that contains the event data.</param>
		private void _grid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
		{
			// Shared by both grids. Rows that are not data rows, such as group-by rows, are
			// ignored.
			UltraGridRow row = e.Row;
			if (null == row || !row.IsDataRow)
				return;

			LedgerEntryType ledgerEntryType = (LedgerEntryType)row.Cells["ledger_entry_type_KEY"].Value;
			int ledgerEntryId = (int)row.Cells["ledger_entry_KEY"].Value;
			// The casts need ledger_entry_type_KEY, ledger_entry_KEY and control_date in both data
			// sources. Receipts open receipt entry on tab 0 and adjustments open it on tab 1.
			// Invoices open detail billing only when InvoiceIsViewable allows it. Service charges
			// open the assess screen with the control date as the through date. Any other type
			// does nothing.
			DateTime controlDate = (DateTime)row.Cells["control_date"].Value;

			// Receipts.
			if (ledgerEntryType.IsReceipt())
				this.GetMyScreenContainer().DoLink(
					typeof(ReceiptEntryScreen),
					new ReceiptEntryLinkInfo { ReceiptAdjustmentEntryLinkInfo = new ReceiptAdjustmentEntryControlLinkInfo { ControlDate = controlDate, LedgerEntryKey = ledgerEntryId, SelectedTabIndex = 0 } }
				);
			// Adjustments.
			else if (ledgerEntryType.IsAdjustment())
				this.GetMyScreenContainer().DoLink(
					typeof(ReceiptEntryScreen),
					new ReceiptEntryLinkInfo { ReceiptAdjustmentEntryLinkInfo = new ReceiptAdjustmentEntryControlLinkInfo { ControlDate = controlDate, LedgerEntryKey = ledgerEntryId, SelectedTabIndex = 1 } }
				);
			// Invoices.
			else if (ledgerEntryType == LedgerEntryType.Invoice && AccountsReceivableDetailData.InvoiceIsViewable(ServiceManager.CurrentDataService, ledgerEntryId))
				this.GetMyScreenContainer().DoLink(
					typeof(DetailBillingScreen),
					new DetailBillingLinkInfo(
						new[] { ledgerEntryId },
						this
					)
				);
			// Service charges.
			else if (ledgerEntryType == LedgerEntryType.ServiceCharge)
				this.GetMyScreenContainer().DoLink(
					typeof(AssessServiceChargesScreen),
					new AssessServiceChargesLinkInfo()
					{
						LedgerEntryKey = ledgerEntryId,
						ThroughDate = controlDate
					}
				);
		}

		/// <summary>
		/// Performs the refresh of the portlet data.
		/// </summary>
		public override void RefreshData()
		{
			// Saves the summary selection first so that Completed can restore it. With no
			// dashboard the method stops there. With no client it unbinds both grids and shows the
			// empty grids without starting a run.
			base.RefreshData();

			_summaryGridSelection.Save();

			ClientDashboardScreen screen = ClientDashboard;
			if (screen == null)
				return;

			// If there is no client set, then we have no data!
			if (!screen.ClientKeyByClientOffice.HasValue)
			{
				_summaryGrid.DataSource = null;
				_detailGrid.DataSource = null;

				GridVisible(true);
				return;
			}

			// Retrieve values from the client dashboard that we need to generate the data.
			_operation.Input = Tuple.Create(ClientKey, IncludeClientFamilyData, _filterArgs);

			// Swaps the grids for the throbber until the limiter reports completion, failure or
			// cancellation. Each of those handlers calls GridVisible(true).
			GridVisible(false);
			_limiter.Start();
		}

		/// <summary>
		/// Raised when the asynchronous action fails.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The ThreadExceptionEventArgs that contains the event data.</param>
		private void _limiter_Failed(object sender, ThreadExceptionEventArgs e)
		{
			// Logs the exception and shows the grids again. The summary grid keeps whatever data
			// source it had before the run.
			Logger.Warning(e.Exception);
			GridVisible(true);
		}

		/// <summary>
		/// Raised when the asynchronous action completes.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The EventArgs that contains the event data.</param>
		private void _limiter_Completed(object sender, EventArgs e)
		{
			// GridSettings is cleared before the new output is bound. Binding raises
			// InitializeLayout, which abandons and recreates the settings for this grid. The
			// selection saved in RefreshData is restored after binding.
			DataBindings.Clear();

			_summaryGrid.GridSettings = null;
			_summaryGrid.DataSource = _operation.Output;

			_summaryGridSelection.Restore();

			GridVisible(true);
		}

		/// <summary>
		/// Sets the throbber visibility and controls the grid visibility.
		/// </summary>
		/// <param name="visible">True to enable the data grid; otherwise, false.</param>
		private void GridVisible(bool visible)
		{
			// The throbber is shown exactly when the grid container is hidden, and hidden exactly
			// when it is shown.
			ThrobberVisible = !visible;
			_gridContainer.Visible = visible;
		}

		/// <summary>
		/// Raised when the asynchronous action is cancelled.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The EventArgs that contains the event data.</param>
		private void _limiter_Cancelled(object sender, EventArgs e)
		{
			Logger.Warning("AR Detail portlet cancelled.");
			GridVisible(true);
		}

		/// <summary>
		/// Executes on the click event of the print grid menu item.
		/// </summary>
		/// <param name="sender">The _printGridMenuItem menu item.</param>
		/// <param name="args">The Event Arguments.</param>
		private void _printGridMenuItem_Clicked(object sender, EventArgs args)
		{
			// Prints whichever of the two grids is under the cursor, and does nothing if neither
			// is.
			UltraGrid grid = GridEffects.GetGridAtCursor(this, _gridContainer, _summaryGrid, _detailGrid);
			if (null != grid)
				grid.PrintPreviewSafely();
		}

		/// <summary>
		/// Gets a collection of privileges to match a particular context.
		/// </summary>
		public static Hashtable ContextPrivileges
		{
			get
			{
				// Maps the Client context to the privilege needed to view this portlet. A new
				// table is built on each read.
				Hashtable availablePrivileges = new Hashtable();
				availablePrivileges["Client"] = Privileges.CSP_View_ClientDash_ARDetails;
				return availablePrivileges;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// A second call returns here, so components and the limiter are disposed only once.
			if (_disposed)
				return;

			if (disposing)
			{
				if (components != null)
					components.Dispose();

				// The limiter is null if OnInitialized never ran, hence the check.
				if (_limiter != null)
					_limiter.Dispose();
			}

			base.Dispose(disposing);
			// Set only after base disposal has finished.
			_disposed = true;
		}

		/// <summary>
		/// Gets a value that indicates the portlet's visibility. The portlet can run within VE, if required. This flag is checkd
		/// during the portlet load logic.
		/// </summary>
		/// <remarks>Default will return true always. Override as needed.</remarks>
		public static bool IsAvailable
		{
			get { return true; }
		}

		public override bool OptionsAvailable
		{
			get
			{
				return true;
			}
		}

		protected override void OnOptionsVisibleChanged()
		{
			base.OnOptionsVisibleChanged();
			// Keeps the options panel in step with OptionsVisible. The true-then-false toggle in
			// the constructor makes this run once at construction.
			_optionsPanel.Visible = OptionsVisible;
		}

		#endregion

		#region Detail Grid

		/// <summary>
		/// Raised when the checked state for the show details check box changes.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The EventArgs that contains the event data.</param>
		private void _detailGridOptionsControl_ShowDetailsCheckedChanged(object sender, EventArgs e)
		{
			// Unchecking collapses the lower pane and unbinds the detail grid. Checking expands
			// the pane and loads details for the summary grid's active row.
			_gridContainer.Panel2Collapsed = !_detailGridOptionsControl.ShowDetails;
			if (_detailGridOptionsControl.ShowDetails)
				BeginRefreshDetails();
			else
				_detailGrid.DataSource = null;
		}

		/// <summary>
		/// Raised after a row in the summary grid has been activated.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The EventArgs that contains the event data.</param>
		private void _summaryGrid_AfterRowActivate(object sender, EventArgs e)
		{
			// Every activation starts a new detail load for the newly active row.
			BeginRefreshDetails();
		}

		/// <summary>
		/// Starts the populating the details grid if it is currently visible.
		/// </summary>
		private void BeginRefreshDetails()
		{
			// With no active data row, such as after a rebind or on a group-by row, both the
			// detail grid and its label are cleared.
			UltraGridRow summaryRow = _summaryGrid.ActiveRow;
			if (null == summaryRow || !summaryRow.IsDataRow)
			{
				_detailGrid.DataSource = null;
				_detailDescriptionLabel.Text = string.Empty;
				return;
			}

			// These casts need non-null values in the row's ledger_entry_KEY, control_date and
			// amount cells.
			int ledgerEntryKey = (int)summaryRow.Cells["ledger_entry_KEY"].Value;
			_selectedDescription = summaryRow.Cells["ledger_entry_type_detailed_description"].Text;
			_selectedControlDate = (DateTime)summaryRow.Cells["control_date"].Value;
			_selectedAmount = (decimal)summaryRow.Cells["amount"].Value;

			BeginInvoke(RefreshDetails, ledgerEntryKey);
		}

		/// <summary>
		/// Gets the details for the specified ledger entry and populates the details grid.
		/// </summary>
		/// <param name="ledgerEntryKey">The ledger entryKey for the ledger entry to get the details for.</param>
		private void RefreshDetails(int ledgerEntryKey)
		{
			// Fetches the detail rows for one ledger entry using the same client key and family
			// flag as the summary, and replaces the detail grid's source.
			_detailGrid.DataSource = AccountsReceivableDetailData.GetDetail(ServiceManager.CurrentDataService, ClientKey, IncludeClientFamilyData, ledgerEntryKey);

			UpdateDetailGridDescriptionLabel();
			// Matches the new rows against the tracked ledger_entry_KEY selection.
			_detailGridSelection.Restore();
		}

		private void UpdateDetailGridDescriptionLabel()
		{
			// Returns without changes when no detail rows are bound or the dashboard is gone, so
			// the label keeps its previous text.
			if (null == _detailGrid.DataSource || null == ClientDashboard)
				return;

			// Fills the format string with the description, the control date as a short date in
			// the current culture, and the amount as currency. For example, an amount of 1250.5 is
			// passed through FormatCurrency for the current culture.
			_detailDescriptionLabel.Text = StringFormatter.Format(Strings.AccountsReceivableDetailPortlet_Details,
																  _selectedDescription,
																  _selectedControlDate.ToString("d", Formatter.CurrentCulture),
																  Formatter.FormatCurrency(_selectedAmount, Formatter.CurrentCulture));
		}

		/// <summary>
		/// An iterator that yields one configuration per column: a caption setter and a setup
		/// action that may hide the column, align it, and add a hash summary to band 0.
		/// InitializeLayout and PerformTranslation both use it. Bands[0] is read only when
		/// enumeration starts, so the grid must have at least one band by then.
		/// </summary>
		[NotNull]
		public IEnumerable<ColumnConfiguration> GetColumnConfigurations([NotNull] CommonAccessGrid grid, bool isDetailGrid)
		{
			SummarySettingsCollection summarySettings = grid.DisplayLayout.Bands[0].Summaries;
			// A null heading is passed to every hash summary added below.
			const string hashHeading = null;

			// Glossary terms are read once per enumeration, so a later translation pass picks up
			// new terms.
			string clientSingular = TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(TelveTro.Common.Glossary.CustomTerm.Client).Singular;
			string bankAccount = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Bank_Account).Singular;

			// Columns
			yield return new ColumnConfiguration(
				"control_date"
				, column => column.Header.Caption = Strings.AccountsReceivableDetailPortlet_Control_Date
				, column => GridEffects.AddColumnHashStringBlank(column, summarySettings, hashHeading));

			yield return new ColumnConfiguration(
				AccountsReceivableDetailData.Columns.BankAccountId
				, column => column.Header.Caption = bankAccount
				, column => GridEffects.AddColumnHashStringBlank(column, summarySettings, hashHeading));

			yield return new ColumnConfiguration(
				AccountsReceivableDetailData.Columns.BankAccountDescription
				, column => column.Header.Caption = StringFormatter.Format(Strings.AccountsReceivableDetailPortlet__BankAccount__Description, bankAccount)
				, column => GridEffects.AddColumnHashStringBlank(column, summarySettings, hashHeading));

			yield return new ColumnConfiguration(
				"entry_date"
				, column => column.Header.Caption = Strings.AccountsReceivableDetailPortlet_Date
				, column => GridEffects.AddColumnHashStringBlank(column, summarySettings, hashHeading));

			yield return new ColumnConfiguration(
				AccountsReceivableDetailData.Columns.ClientId
				, column => column.Header.Caption = clientSingular
				, column => GridEffects.AddColumnHashString(column, summarySettings, hashHeading));

			yield return new ColumnConfiguration(
				AccountsReceivableDetailData.Columns.GalsaVelscription
				, column => column.Header.Caption = StringFormatter.Format(Strings.AccountsReceivableDetailPortlet__Client__Description, clientSingular)
				, column =>
				  {
					  // The GalsaVelscription column starts hidden but still gets a hash summary.
					  column.Hidden = true;
					  GridEffects.AddColumnHashString(column, summarySettings, hashHeading);
				  });

			yield return new ColumnConfiguration(
				"ledger_entry_type_detailed_description"
				, column => column.Header.Caption = Strings.AccountsReceivableDetailPortlet_Description
				, column =>
				  {
					  // Each cell's displayed text is rebuilt from ledger_entry_type_KEY rather
					  // than the stored text. An invoice or receipt with an entry_number gets that
					  // number added through the format string. For example, an invoice with
					  // entry_number 42 shows its translated type description together with 42
					  // formatted as an integer. An adjustment shows only the description.
					  column.SetTranslationDataFilter<object>((cell, val) =>
					                                  {
					                                  	var entryType = ((LedgerEntryType)cell.Row.Cells["ledger_entry_type_KEY"].Value);

														var description = EnumCache.GetTranslatedEnumDescription(entryType);

														// The as int? conversion yields null for an empty or
														// non-integer cell, which skips the number.
														int? entryNumber = cell.Row.Cells["entry_number"].Value as int?;
														// If it is an invoice or a receipt and an entry number is available
														if (entryNumber.HasValue && (entryType == LedgerEntryType.Invoice || entryType == LedgerEntryType.Receipt))
														{
															description = StringFormatter.Format(PortletStrings.AccountsReceivableDetailPortlet_DetailedDescription,
															                                     description,
															                                     Formatter.FormatInteger(entryNumber.Value));
														}
														return description;
					                                  });
					  GridEffects.AddColumnHashStringBlank(column, summarySettings, hashHeading);
				  });
			yield return new ColumnConfiguration(
				"ledger_entry_type__ledger_entry_type_id"
				, column => column.Header.Caption = Strings.AccountsReceivableDetailPortlet_Type
				, column => GridEffects.AddColumnHashStringBlank(column, summarySettings, hashHeading));

			yield return new ColumnConfiguration(
				"reference"
				, column => column.Header.Caption = Strings.AccountsReceivableDetailPortlet_Reference
				, column =>
				  {
					  // Right-aligned text that is still summarized as a string, not as currency.
					  column.CellAppearance.TextHAlign = HAlign.Right;
					  GridEffects.AddColumnHashString(column, summarySettings, hashHeading);
				  });

			yield return new ColumnConfiguration(
				"amount"
				, column => column.Header.Caption = Strings.AccountsReceivableDetailPortlet_Amount
				, column =>
				  {
					  column.CellAppearance.TextHAlign = HAlign.Right;
					  column.SetColumnCalculatorCurrency();
					  GridEffects.AddColumnHashCurrency(column, summarySettings, hashHeading);
				  });

			// The detail grid shows applied_amount and the summary grid shows open_amount. All
			// other columns are shared.
			if (isDetailGrid)
			{
				yield return new ColumnConfiguration(
					"applied_amount"
					, column => column.Header.Caption = Strings.AccountsReceivableDetailPortlet_Applied_Amount
					, column =>
					  {
						  column.CellAppearance.TextHAlign = HAlign.Right;
						  column.SetColumnCalculatorCurrency();
						  GridEffects.AddColumnHashCurrency(column, summarySettings, hashHeading);
					  });
			}
			else
			{
				yield return new ColumnConfiguration(
					"open_amount"
					, column => column.Header.Caption = Strings.AccountsReceivableDetailPortlet_Open_Amount
					, column =>
					  {
						  column.CellAppearance.TextHAlign = HAlign.Right;
						  column.SetColumnCalculatorCurrency();
						  GridEffects.AddColumnHashCurrency(column, summarySettings, hashHeading);
					  });

			}

			yield return new ColumnConfiguration(
				"comments"
				, column => column.Header.Caption = Strings.AccountsReceivableDetailPortlet_Comment
				, column =>
				  {
					  // Comments start hidden and can be shown through the column chooser.
					  column.Hidden = true;
					  GridEffects.AddColumnHashStringBlank(column, summarySettings, hashHeading);
				  });
		}

		/// <summary>
		/// Raised when the grid is being initialized.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The InitializeLayoutEventArgs that contains the event data.</param>
		private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Handles layout for both grids and uses the sender to choose the settings name and
			// the column set.
			CommonAccessGrid grid = sender as CommonAccessGrid;
			if (null == grid)
				return;

			// Get a unique screen setting name.
			bool isDetailGrid = grid == _detailGrid;
			string screenSettingsName;
			if (isDetailGrid)
			{
				screenSettingsName = "AccountsReceivableDetailDetailGrid";
				// The grid's settings are detached before its stored setting is abandoned and the
				// layout is rebuilt.
				_detailGrid.GridSettings = null;
			}
			else
			{
				screenSettingsName = "AccountsReceivableSummaryGrid";
				_summaryGrid.GridSettings = null;
			}

			// The existing screen setting under this name is dropped, the columns are configured,
			// and then fresh settings are created under the same name and attached to the grid.
			AbandonScreenSetting(screenSettingsName);
			GridEffects.InitializeLayout(GridEffects.FirstOrDefault(e.Layout.Bands), GetColumnConfigurations(grid, isDetailGrid));
			grid.GridSettings = CreateGridSettings(screenSettingsName);
		}

		#endregion

		#region State

		/// <summary>
		/// Saves portlet state.
		/// </summary>
		public override string State
		{
			get
			{
				// Builds the XML from the current control values, not from _state. XElement writes
				// each boolean as true or false, which bool.Parse in DeserializeState reads back.
				XElement element = new XElement("AccountsReceivableDetailPortletOptions"
					, new XElement("ShowDetails", _detailGridOptionsControl.ShowDetails)
					, new XElement("EnableDetailsGroupBy", _detailGridOptionsControl.GroupingEnabled)
					, new XElement("EnableSummaryGroupBy", _summaryGridOptionsControl.GroupingEnabled)
					);

				return element.ToString();
			}
			set
			{
				// Only stores the string and marks the state as initialized. OnInitialized parses
				// it once the controls exist.
				_state = value;
				StateInitialized = true;
			}
		}

		/// <summary>
		/// Restores the state of the portlet.
		/// </summary>
		private void DeserializeState([CanBeNull] string state)
		{
			try
			{
				// A null or empty state becomes an empty string, whose parse throws XmlException
				// and falls into the catch below. Each element is optional, and a missing one
				// leaves that control's current value unchanged.
				XElement portletState = XElement.Parse(state ?? string.Empty);

				var showDetails = portletState.Elements("ShowDetails");
				if (showDetails.Any())
					_detailGridOptionsControl.ShowDetails = bool.Parse(showDetails.First().Value);

				var detailsEnableGroupBy = portletState.Elements("EnableDetailsGroupBy");
				if (detailsEnableGroupBy.Any())
					_detailGridOptionsControl.GroupingEnabled = bool.Parse(detailsEnableGroupBy.First().Value);

				var summaryenableGroupBy = portletState.Elements("EnableSummaryGroupBy");
				if (summaryenableGroupBy.Any())
					_summaryGridOptionsControl.GroupingEnabled = bool.Parse(summaryenableGroupBy.First().Value);
			}
			catch (XmlException)
			{
				// Defaults when the state cannot be parsed: details off, lower pane collapsed,
				// detail grouping off. ShowDetails is set to true and then to false, so it ends
				// false coming from a changed value whatever it was before.
				_detailGridOptionsControl.ShowDetails = true;
				_gridContainer.Panel2Collapsed = true;
				_detailGridOptionsControl.ShowDetails = false;
				_detailGridOptionsControl.GroupingEnabled = false;
			}
		}
		#endregion

		private TelveTro.Common.Controls.Grid.CommonAccessGrid _summaryGrid;
		private System.Windows.Forms.SplitContainer _gridContainer;
		private System.Windows.Forms.Panel _optionsPanel;
		private DetailGridOptionsControl _detailGridOptionsControl;
		private TelveTro.Common.Controls.Filters.FilterSingleLine _filterOptionsControl;
		private GridOptionsControl _summaryGridOptionsControl;
		private Common.Controls.Grid.CommonAccessGrid _detailGrid;
		private System.Windows.Forms.Panel _detailPanel;
		private System.Windows.Forms.Label _detailDescriptionLabel;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Builds the layout. An options panel docked at the top holds the summary options, the
		/// filter and the detail options. Below it, a horizontal split puts the summary grid on top
		/// and the detail label above the detail grid underneath. Both grids share the double-click
		/// and layout handlers, and only the summary grid raises row activation.
		/// </summary>
		private void InitializeComponent()
		{
			this._summaryGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this._gridContainer = new System.Windows.Forms.SplitContainer();
			this._detailGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this._detailPanel = new System.Windows.Forms.Panel();
			this._detailDescriptionLabel = new System.Windows.Forms.Label();
			this._optionsPanel = new System.Windows.Forms.Panel();
			this._detailGridOptionsControl = new TelveTro.Practice.Infolets.DetailGridOptionsControl();
			this._filterOptionsControl = new TelveTro.Common.Controls.Filters.FilterSingleLine();
			this._summaryGridOptionsControl = new TelveTro.Practice.Infolets.GridOptionsControl();
			((System.ComponentModel.ISupportInitialize)(this._summaryGrid)).BeginInit();
			this._gridContainer.Panel1.SuspendLayout();
			this._gridContainer.Panel2.SuspendLayout();
			this._gridContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._detailGrid)).BeginInit();
			this._detailPanel.SuspendLayout();
			this._optionsPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _summaryGrid
			// 
			this._summaryGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._summaryGrid.Location = new System.Drawing.Point(0, 0);
			this._summaryGrid.Name = "_summaryGrid";
			this._summaryGrid.Size = new System.Drawing.Size(712, 441);
			this._summaryGrid.TabIndex = 1;
			this._summaryGrid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this._grid_DoubleClickRow);
			this._summaryGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._grid_InitializeLayout);
			this._summaryGrid.AfterRowActivate += new System.EventHandler(this._summaryGrid_AfterRowActivate);
			// 
			// _gridContainer
			// 
			this._gridContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this._gridContainer.Location = new System.Drawing.Point(0, 0);
			this._gridContainer.Name = "_gridContainer";
			this._gridContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// _gridContainer.Panel1
			// 
			this._gridContainer.Panel1.Controls.Add(this._summaryGrid);
			// 
			// _gridContainer.Panel2
			// 
			this._gridContainer.Panel2.Controls.Add(this._detailGrid);
			this._gridContainer.Panel2.Controls.Add(this._detailPanel);
			this._gridContainer.Size = new System.Drawing.Size(712, 894);
			this._gridContainer.SplitterDistance = 441;
			this._gridContainer.TabIndex = 2;
			// 
			// _detailGrid
			// 
			this._detailGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._detailGrid.Location = new System.Drawing.Point(0, 33);
			this._detailGrid.Name = "_detailGrid";
			this._detailGrid.Size = new System.Drawing.Size(712, 416);
			this._detailGrid.TabIndex = 0;
			this._detailGrid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this._grid_DoubleClickRow);
			this._detailGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._grid_InitializeLayout);
			// 
			// _detailPanel
			// 
			this._detailPanel.Controls.Add(this._detailDescriptionLabel);
			this._detailPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._detailPanel.Location = new System.Drawing.Point(0, 0);
			this._detailPanel.Name = "_detailPanel";
			this._detailPanel.Size = new System.Drawing.Size(712, 33);
			this._detailPanel.TabIndex = 1;
			// 
			// _detailDescriptionLabel
			// 
			this._detailDescriptionLabel.AutoSize = true;
			this._detailDescriptionLabel.Location = new System.Drawing.Point(3, 9);
			this._detailDescriptionLabel.Name = "_detailDescriptionLabel";
			this._detailDescriptionLabel.Size = new System.Drawing.Size(0, 13);
			this._detailDescriptionLabel.TabIndex = 0;
			// 
			// _optionsPanel
			// 
			this._optionsPanel.AutoSize = true;
			this._optionsPanel.Controls.Add(this._detailGridOptionsControl);
			this._optionsPanel.Controls.Add(this._filterOptionsControl);
			this._optionsPanel.Controls.Add(this._summaryGridOptionsControl);
			this._optionsPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._optionsPanel.Location = new System.Drawing.Point(0, 0);
			this._optionsPanel.Name = "_optionsPanel";
			this._optionsPanel.Size = new System.Drawing.Size(712, 137);
			this._optionsPanel.TabIndex = 2;
			// 
			// _detailGridOptionsControl
			// 
			this._detailGridOptionsControl.Dock = System.Windows.Forms.DockStyle.Top;
			this._detailGridOptionsControl.Location = new System.Drawing.Point(0, 49);
			this._detailGridOptionsControl.Name = "_detailGridOptionsControl";
			this._detailGridOptionsControl.ShowDetails = false;
			this._detailGridOptionsControl.Size = new System.Drawing.Size(712, 49);
			this._detailGridOptionsControl.TabIndex = 2;
			this._detailGridOptionsControl.ShowDetailsCheckedChanged += new System.EventHandler(this._detailGridOptionsControl_ShowDetailsCheckedChanged);
			// 
			// _filterOptionsControl
			// 
			this._filterOptionsControl.Dock = System.Windows.Forms.DockStyle.Top;
			this._filterOptionsControl.Location = new System.Drawing.Point(0, 23);
			this._filterOptionsControl.Name = "_filterOptionsControl";
			this._filterOptionsControl.Size = new System.Drawing.Size(712, 26);
			this._filterOptionsControl.TabIndex = 1;
			// 
			// _summaryGridOptionsControl
			// 
			this._summaryGridOptionsControl.AutoSize = true;
			this._summaryGridOptionsControl.Dock = System.Windows.Forms.DockStyle.Top;
			this._summaryGridOptionsControl.Location = new System.Drawing.Point(0, 0);
			this._summaryGridOptionsControl.Name = "_summaryGridOptionsControl";
			this._summaryGridOptionsControl.Size = new System.Drawing.Size(712, 23);
			this._summaryGridOptionsControl.TabIndex = 0;
			// 
			// AccountsReceivableDetailPortlet
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._gridContainer);
			this.Controls.Add(this._optionsPanel);
			this.Name = "AccountsReceivableDetailPortlet";
			this.Size = new System.Drawing.Size(712, 894);
			this.Controls.SetChildIndex(this._optionsPanel, 0);
			this.Controls.SetChildIndex(this._gridContainer, 0);
			((System.ComponentModel.ISupportInitialize)(this._summaryGrid)).EndInit();
			this._gridContainer.Panel1.ResumeLayout(false);
			this._gridContainer.Panel2.ResumeLayout(false);
			this._gridContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._detailGrid)).EndInit();
			this._detailPanel.ResumeLayout(false);
			this._optionsPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
