/*
 * Shows the dashboard client's prior invoices in a summary grid and, for the active invoice,
 * either its work entries or its composed invoice text in a lower tabbed pane. Applying the filter
 * control, or calling RefreshData, goes through RefreshSummaryGrid, which hands the client key,
 * the family flag and the filter args to _operation and starts it through _limiter;
 * _limiter_Completed then binds the output and restores the saved selection. Activating a summary
 * row, switching tabs or ticking Show Details all go through BeginRefreshDetails, which queues
 * RefreshDetails or RefreshComposeTabDetails, whichever tab is selected. The State setter only
 * stores XML, and OnInitialized applies it after it creates _operation and _limiter; before then
 * refreshes return early. The context menu works on the selected invoices or on the grid under the
 * cursor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Settings;
using TelveTro.Practice.Billing;
using TelveTro.Practice.Billing.DetailBilling;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.Review;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.ClientManagement;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
    /// <summary>
    /// PriorInvoicesPortlet displays a summary grid of invoices for the selected client along with a detail grid for the 
    /// selected invoice which displays all of the work entries for the selected invoice.
    /// </summary>
    [Portlet]
    public partial class PriorInvoicesPortlet : ClientPortletBase, IReportOutputSender
    {
        /// <summary>
        /// Kept as a field so ContextMenu_Popup can show this separator only when the copy item is
        /// visible; the second separator is built inline in OnInitialized and is never hidden.
        /// </summary>
        private readonly MenuItem _seperator = new MenuItem("-");
        /// <summary>
        /// Null until OnInitialized. RefreshSummaryGrid treats null as not ready and returns; its
        /// Input is set on every refresh and its Output is read in _limiter_Completed.
        /// </summary>
        private PriorInvoicesPortletAsyncOperation _operation;
        /// <summary>
        /// Starts _operation and reports the result through its Cancelled, Completed and Failed
        /// events, handled below; disposed in Dispose.
        /// </summary>
        private AsyncOperationLimiter _limiter;

        private readonly MenuItem _copyMenuItem;
        private readonly MenuItem _previewMenuItem;
        private readonly MenuItem _printMenuItem;
        private readonly MenuItem _editMenuItem;
        private readonly MenuItem _openMenuItem;
        /// <summary>
        /// Saves and restores the summary grid selection by the invoice_KEY column across
        /// rebinding.
        /// </summary>
        private readonly PriorSelectionData _summaryGridSelection;
        /// <summary>
        /// Restores the detail grid selection by billing_decision_KEY after each detail fetch in
        /// RefreshDetails.
        /// </summary>
        private readonly PriorSelectionData _detailGridSelection;

        /// <summary>
        /// Last arguments from the filter control; null until a filter is applied. RefreshData
        /// reuses them, so a plain refresh keeps the current filter.
        /// </summary>
        private ApplyFilterEventArgs _filterArgs;
        /// <summary>
        /// Makes repeated Dispose calls return at once.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Raw XML handed to the State setter, held until OnInitialized passes it to
        /// DeserializeState; null if State was never set.
        /// </summary>
        private string _state;
        private readonly MenuItem _printGridMenuItem;
        private readonly MenuItem _showOptionsMenuItem;
        /// <summary>
        /// Number of the active invoice, shown only in the two description labels; null when no
        /// data row is active.
        /// </summary>
        private int? _invoiceNumber;

        public PriorInvoicesPortlet()
        {
            SettingsKeyBase = "PriorInvoicesPortlet";
            
            InitializeComponent();
            
            // Presenter and view reference each other. RefreshComposeTabDetails casts Presenter
            // back to ComposeInvoicePresenter, so it must stay that type.
            var composeInvoicePresenter = new ComposeInvoicePresenter();
            _composeInvoiceView.Presenter = composeInvoicePresenter;
            composeInvoicePresenter.View = _composeInvoiceView;

            _printGridMenuItem = new MenuItem(PortletStrings.PriorInvoicesPortlet_Print_Grid_Menu_Item, _printGridMenuItem_Clicked);
            _showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);

            // we will manage our own triple dot feature
            UseCustomPortletTitle = true;

            // Each options control gets the grid it acts on; the detail one also gets the split
            // container that holds both grids.
            _summaryGridOptionsControl.Grid = _summaryGrid;
            _detailGridOptionsControl.Grid = _detailGrid;
            _detailGridOptionsControl.GridContainer = _gridContainer;

            // Ctrl+C is bound to this item; ContextMenu_Popup decides its visibility and enabled
            // state each time the menu opens.
            _copyMenuItem = new MenuItem(PortletStrings.PriorInvoicesPortlet_Copy_Selected_Text_Menu_Item, _copyMenuItem_Clicked, Shortcut.CtrlC);
            _previewMenuItem = new MenuItem(PortletStrings.PriorInvoicesPortlet_Preview_Selected_Menu_Item, _previewMenuItem_Clicked);
            _printMenuItem = new MenuItem(PortletStrings.PriorInvoicesPortlet_Print_Selected_Menu_Item, _printMenuItem_Clicked);
            _editMenuItem = new MenuItem(PortletStrings.PriorInvoicesPortlet_Edit_Selected_Menu_Item, _editMenuItem_Clicked);
            _openMenuItem = new MenuItem(PortletStrings.PriorInvoicesPortlet_Open_Selected_Menu_Item, _openMenuItem_Clicked);

            // The summary grid allows multiple selected rows because preview, print, edit and open
            // each act on every selected invoice.
            GridEffects.ApplyStandardEffect(_summaryGrid);
            GridEffects.ApplyMultipleRowSelectEffect(_summaryGrid);
            GridEffects.ApplyReadOnlyEffect(_summaryGrid);
            GridEffects.ApplyColumnChooserEffect(_summaryGrid.DisplayLayout);
            GridEffects.ApplyHashTotalEffect(_summaryGrid);

            _summaryGrid.DrawFilter = new NoFocusRect();

            // The detail grid allows a single selected row; its totals come from the hash total
            // effect, the same as on the summary grid.
            GridEffects.ApplyStandardEffect(_detailGrid);
            GridEffects.ApplySingleRowSelectEffect(_detailGrid);
            GridEffects.ApplyReadOnlyEffect(_detailGrid);
            GridEffects.ApplyColumnChooserEffect(_detailGrid.DisplayLayout);
            GridEffects.ApplyHashTotalEffect(_detailGrid);

            // Column keys must match the bound data, or Save and Restore cannot match rows.
            _summaryGridSelection = new PriorSelectionData(_summaryGrid, "invoice_KEY");
            _detailGridSelection = new PriorSelectionData(_detailGrid, "billing_decision_KEY");

            // Setting true then false ends with the options panel hidden, and the value changes at
            // least once whatever it was before; OnOptionsVisibleChanged copies the value to
            // _optionsPanel.Visible.
            OptionsVisible = true;
            OptionsVisible = false;
        }

        /// <summary>
        /// Also used as the pane caption by UpdatePaneText.
        /// </summary>
        public static string PortletName
        {
            get { return Strings.PriorInvoicesPortlet_PortletName; }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // Created here, not in the constructor, so both exist only after base initialization;
            // RefreshSummaryGrid returns early until then.
            _operation = new PriorInvoicesPortletAsyncOperation(this);
            _limiter = new AsyncOperationLimiter(_operation, this);
            _limiter.Cancelled += _limiter_Cancelled;
            _limiter.Completed += _limiter_Completed;
            _limiter.Failed += _limiter_Failed;

            // Menu order is copy, separator, the four invoice actions, separator, options toggle,
            // print grid; MergeMenu then appends the dashboard's own items.
            ContextMenu = new ContextMenu(new[] { _copyMenuItem, _seperator, _previewMenuItem, _printMenuItem, _openMenuItem, _editMenuItem, new MenuItem("-"), _showOptionsMenuItem, _printGridMenuItem });
            ContextMenu.MergeMenu(DashboardContextMenu);
            ContextMenu.Popup += ContextMenu_Popup;

            // Apply filter network to filtering control
            _filterOptionsControl.ShowSearch = true;
            // The handler stores the args before refreshing, so RefreshData and UpdatePaneText
            // later see the same filter. The five additional fields make the invoice reference,
            // date, amount, number and notes searchable.
            _filterOptionsControl.LoadFilter(new LoadFilterArgs
            {
                FilterListName = "Invoice",
                ApplyFilterEventHandler = (sender, args) => { _filterArgs = args; RefreshSummaryGrid(args); },
                FilterSettings = CreateFilterSettings("PriorInvoicesPortletFilter"),
                AdditionalSearchFields = new[]
                                                  {
                                                      GridColumnDescriptor.Create("reference", PortletStrings.PriorInvoicesPortlet_Reference, InvoiceEntity.ReferenceColumnDescriptor),
                                                      GridColumnDescriptor.Create("invoice_date", PortletStrings.PriorInvoicesPortlet_Date, InvoiceEntity.InvoiceDateColumnDescriptor),
                                                      GridColumnDescriptor.Create("amount", PortletStrings.PriorInvoicesPortlet_Invoice_Amount, InvoiceEntity.AmountColumnDescriptor),
                                                      GridColumnDescriptor.Create("invoice_number", PortletStrings.PriorInvoicesPortlet_Number, InvoiceEntity.InvoiceNumberColumnDescriptor),
                                                      GridColumnDescriptor.Create("comments", Billing.BillingStrings.DetailBilling_InvoiceNotesLabel, InvoiceEntity.CommentsColumnDescriptor)
                                                  }
            });

            // Runs last, when the option controls and grids are wired; a State value set after
            // this is stored but not applied by this code.
            DeserializeState(_state);
        }

        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            // Only data rows count; group-by rows can be selected but map to no invoice.
            var hasAnyGridRowsSelected = _summaryGrid.Selected.Rows.Cast<UltraGridRow>().Where(gridRow => gridRow.IsDataRow).Any();

            // Preview, print, edit and open all need at least one selected invoice.
            _previewMenuItem.Enabled = hasAnyGridRowsSelected;
            _printMenuItem.Enabled = hasAnyGridRowsSelected;
            _editMenuItem.Enabled = hasAnyGridRowsSelected;
            _openMenuItem.Enabled = hasAnyGridRowsSelected;

            // Print grid is enabled only when the cursor is over one of the two grids;
            // _printGridMenuItem_Clicked looks the grid up again at click time.
            var gridWithMouseOver = GridEffects.GetGridAtCursor(this, _gridContainer, _summaryGrid, _detailGrid);
            _printGridMenuItem.Enabled = gridWithMouseOver != null;

            // Copy applies to the compose viewer, so it shows only when the helper reports the
            // detail pane while the Composed Text tab is selected; there, printing the grid is
            // hidden instead.
            if (gridWithMouseOver == _detailGrid && _detailsTabControl.SelectedTab.Equals(_composeTabPage))
            {
                // If detail grid and on the compose tab disable
                _printGridMenuItem.Visible = false;
                _copyMenuItem.Visible = true;
                // The first separator follows the copy item, so the menu never opens with a
                // leading separator.
                _seperator.Visible = _copyMenuItem.Visible;

                // _copyMenuItem should only be enabled if the user has selected text in the compose window.
                _copyMenuItem.Enabled = !string.IsNullOrEmpty(_composeInvoiceView.ViewerSelectedText);
            }
            else
            {
                // Else if any other grid then copy item should not be visible.
                _copyMenuItem.Enabled = false;
                _copyMenuItem.Visible = false;

                _printGridMenuItem.Visible = true;
                // Copy is hidden here, so the separator is hidden too.
                _seperator.Visible = _copyMenuItem.Visible;
            }
        }

        public override void RefreshData()
        {
            base.RefreshData();
            // Passes the stored filter args, which may be null before any filter has been applied.
            RefreshSummaryGrid(_filterArgs);
        }

        private void RefreshSummaryGrid([CanBeNull] ApplyFilterEventArgs filterArgs)
        {
            // Saved before the readiness check, so the Restore in _limiter_Completed gets the
            // selection as it was when this refresh began.
            _summaryGridSelection.Save();
            var clientDashboard = ClientDashboard;

            if (clientDashboard == null || _operation == null)
            {
                return;
            }

			// If the dashboard has no client, office or engagement key, 0 is sent in place of
			// ClientKey; otherwise ClientKey is used.
			var clientKey = clientDashboard.ClientKeyByClientOfficeOrEngagement.HasValue ? ClientKey : 0;
            // The tuple carries client key, family flag and filter args, and is read by the
            // operation when the limiter starts it.
            _operation.Input = Tuple.Create(clientKey, IncludeClientFamilyData, filterArgs);
            // The throbber is cleared by whichever of the Completed, Failed or Cancelled handlers
            // runs.
            ThrobberVisible = true;

            // turn off grid while refreshing to avoid flicker caused by change of grid layout
            _summaryGrid.Visible = false;
            // Returns at once; the result arrives through the limiter events.
            _limiter.Start();
            // The pane text uses _filterArgs, which the filter handler has already updated when
            // this refresh came from the filter.
            UpdatePaneText();
        }

        private void _limiter_Failed(object sender, ThreadExceptionEventArgs e)
        {
            // Failures are only logged as warnings; no message is shown to the user.
            Logger.Warning(e.Exception);
            ThrobberVisible = false;
        }

        private void _limiter_Completed(object sender, EventArgs e)
        {
            // Clears any data bindings on the portlet before the grid takes the new source.
            DataBindings.Clear();
            // Cleared before binding so the layout pass on the new data source starts without
            // stored settings; _summaryGrid_InitializeLayout creates them again after configuring
            // columns.
            _summaryGrid.GridSettings = null;
            _summaryGrid.DataSource = _operation.Output;

            // With no active row, AfterRowActivate does not fire, so details are refreshed here to
            // clear them and blank the labels.
            if (_detailGridOptionsControl.ShowDetails &&  _summaryGrid.ActiveRow == null)
            {
                BeginRefreshDetails();
            }
            
            // Reselects the invoices saved in RefreshSummaryGrid by invoice_KEY, once the new rows
            // exist.
            _summaryGridSelection.Restore();
            ThrobberVisible = false;

            // done refreshing so turn on the grid
            _summaryGrid.Visible = true;
        }

        private void _limiter_Cancelled(object sender, EventArgs e)
        {
            ThrobberVisible = false;
        }

        private void _copyMenuItem_Clicked(object sender, EventArgs e)
        {
            // Text comes from the compose viewer only; the grids are never copied by this item.
            var selectedText = _composeInvoiceView.ViewerSelectedText;

            if (!string.IsNullOrEmpty(selectedText))
            {
                // Copy the selected text from the viewer to the clipboard.
                Clipboard.SetText(selectedText);
            }
        }

        /// <summary>
        /// Gets the datatable row representation of the selected invoices
        /// </summary>
        private IEnumerable<DataRow> SelectedInvoices
        {
            // Lazy: each enumeration reads the selection as it is then. The DataRowView cast needs
            // the grid bound to a DataView-based source such as a DataTable.
            get { return _summaryGrid.Selected.Rows.Cast<UltraGridRow>().Where(gridRow => gridRow.IsDataRow).Select(gridRow => ((DataRowView)gridRow.ListObject).Row); }
        }

        private void _previewMenuItem_Clicked(object sender, EventArgs args)
        {
            // Nothing happens with no selection. When DoLink returns false, the selection is
            // cleared and an error is shown titled with the product name.
            if (SelectedInvoices.Any() && !InvoiceReportViewerLinkInfo.DoLink(SelectedInvoices, this))
            {
                _summaryGrid.Selected.Rows.Clear();
                MessageBox.Show(FindForm(), PortletStrings.PriorInvoicesPortlet_Preview_Error, BrandManager.GetProductName(Formatter.CurrentUICulture));
            }
        }

        private void _printMenuItem_Clicked(object sender, EventArgs args)
        {
            // The portlet is passed as the IReportOutputSender, and its BuildReportRequests builds
            // requests from SelectedInvoices.
            ReportOutputManager.ShowOptionsAndOutputReports(this, ReportType.Invoice);
        }

        private void _editMenuItem_Clicked(object sender, EventArgs args)
        {
            // Each selected row's invoice_KEY is cast to int and passed to the multi-invoice edit
            // form.
            EditMultipleInvoicePresenter.ShowEditMultipleForm(
                FindForm(),
                SelectedInvoices.Cast<DataRow>().Select(row => (int)row["invoice_KEY"]));

            // Reloads the summary grid once ShowEditMultipleForm returns, with the current filter.
            RefreshData();
        }

        /// <summary>
        /// Opens detail billing for the invoice_KEY of every selected invoice.
        /// </summary>
        private void _openMenuItem_Clicked(object sender, EventArgs args)
        {
            // Open Selected invoices
            DetailBillingLinkInfo.DoLink(
                this,
                SelectedInvoices.Cast<DataRow>().Select(row => (int)row["invoice_KEY"]),
                FindForm());
        }

        private void _printGridMenuItem_Clicked(object sender, EventArgs args)
        {
            // Resolved again at click time; if the cursor is over neither grid, the result is null
            // and nothing is printed.
            var grid = GridEffects.GetGridAtCursor(this, _gridContainer, _summaryGrid, _detailGrid);

            if (grid != null)
            {
                grid.PrintPreviewSafely(RowPropertyCategories.All);
            }
        }

        /// <summary>
        /// Provides an action that wants to be taken when the header of a portlet is clicked.  Only applicable when
        /// HeaderVisible is set to True.
        /// </summary>
        /// <seealso cref="PortletBase.HeaderClickAction">HeaderClickAction</seealso>
        public override void HeaderClickAction()
        {
            base.HeaderClickAction();

            // Opens the invoice journal report previewer, with AddReportRequest filling in each
            // request.
            ReportRequestBuilder.DisplayReportPreviewerForPortlet(this, ReportDefinition.InvoiceJournalGuid, AddReportRequest);
        }

        public static Hashtable ContextPrivileges
        {
            get
            {
                // A single entry maps the Client context to the privilege for viewing prior
                // invoices on the client dashboard.
                var ht = new Hashtable();
                {
                    ht["Client"] = Privileges.CSP_View_ClientDash_PriorInv;
                }
                return ht;
            }
        }


        protected override void Dispose(bool disposing)
        {
            // After the first call, later calls, including the base disposal, are skipped.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // _limiter is null if OnInitialized never ran, hence the check.
                if (_limiter != null)
                {
                    _limiter.Dispose();
                }
            }

            // Base disposal runs after the portlet's own members; the flag is set last.
            base.Dispose(disposing);
            _disposed = true;
        }

        public static bool IsAvailable
        {
            get { return true; }
        }

        public override bool OptionsAvailable
        {
            get { return true; }
        }

        protected override void OnOptionsVisibleChanged()
        {
            base.OnOptionsVisibleChanged();

            // The only link between the OptionsVisible property and the panel holding the filter
            // and both grid option controls.
            _optionsPanel.Visible = OptionsVisible;
        }

        private void AddReportRequest(DataRow reportFormat, DataTable reportRequests)
        {
            // Each report format row carries its own custom layout, which both the options and the
            // request reuse.
            var customLayout = CustomReportLayout.Deserialize(reportFormat);

            var reportSource = new ReportSourceData();

            // The full DateTime range means the journal is not limited by date.
            var reportOptions = ReportRequestBuilder.CreateUserReportOptions(customLayout, DateTime.MinValue, DateTime.MaxValue);
            reportOptions.SetInvoiceJournalOptions();
            // Asks for invoice detail lines in the journal.
            reportOptions.AddCustomOption("IncludeInvoiceDetail", true);

            // If it is not firm wide.
            if (ClientKey != -1)
            {
                // Client group
                reportOptions.ReportGroups[2].GroupBy = "Invoice Client(Invoice)";
                // ReportGroups[2] is the third group; it groups by invoice client and sorts on the
                // client ID.
                reportOptions.ReportGroups[2].SortOn = "[ID(Invoice Client(Invoice))]";
                // Example: ClientKey 42 limits the report to invoices of client 42; with -1 none
                // of these three lines run and the report covers every client.
                reportSource.AddFilterForKey("Key(Invoice Client(Invoice))", ClientKey);
            }

            // Adds one request per report format into the reportRequests table supplied by the
            // caller.
            ReportRequestBuilder.AddRequestForPortletOrScreen(reportRequests, reportFormat, reportSource, reportOptions, customLayout);
        }

        private void _detailGridOptionsControl_ShowDetailsCheckedChanged(object sender, EventArgs e)
        {
            // Unchecking collapses the lower pane so the summary grid fills the container.
            _gridContainer.Panel2Collapsed = !_detailGridOptionsControl.ShowDetails;   
         
            if (_detailGridOptionsControl.ShowDetails)
            {
                // Checking reloads whichever detail tab is selected for the active row.
                BeginRefreshDetails();
            }
            else
            {
                // When hidden, both detail views drop their data; the next check reloads them
                // through BeginRefreshDetails.
                _detailGrid.DataSource = null;
                _composeInvoiceView.Invoice = null;
            }
        }

        public DataSet GetUpdateDataForReportRequest(DataRow reportRequest)
        {
            // This sender produces no update data, so null is returned and the two handlers below
            // do nothing.
            return null;
        }

        public void HandleUpdateDataWithErrors(DataSet updateDataWithErrors, IWin32Window owner)
        {
        }

        public void DoPostPrintProcessing(DataSet updateDataWithErrors)
        {
        }

        public DataSet BuildReportRequests()
        {
            // Builds report requests from the selected invoice rows; used when printing through
            // ReportOutputManager.
            return InvoiceReportViewerLinkInfo.BuildReportRequests(SelectedInvoices);
        }

        private void _summaryGrid_AfterRowActivate(object sender, EventArgs e)
        {
            // Details are fetched only while they are shown; otherwise activating a row costs
            // nothing.
            if (_detailGridOptionsControl.ShowDetails)
            {
                BeginRefreshDetails();
            }
        }

        private void _summaryGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            // Group-by and other non-data rows are ignored.
            if (e.Row == null || !e.Row.IsDataRow)
                return;
            // Opens the detail billing screen for one ledger entry; e.g. ledger_entry_KEY 812
            // opens it with the array {812}.
            PortletBase.ShowScreen(this, "DetailBillingScreen", "TelveTro.Practice.Billing", new DetailBillingLinkInfo(new[] { (int)e.Row.Cells["ledger_entry_KEY"].Value }, this));
        }

        private void BeginRefreshDetails()
        {
            object[] args;
            // Read now, while the row activation or tab change is current; the refresh itself runs
            // later.
            var row = _summaryGrid.ActiveRow;

            if (row == null || !row.IsDataRow)
            {
                // A one-element array holding null passes a null int? to the queued method, which
                // then clears or blanks its view.
                _invoiceNumber = null;
                args = new object[1];
            }
            else
            {
                // Example: a row with invoice_number 1042 and ledger_entry_KEY 55 sets the label
                // number to 1042 and queues a refresh with 55, which the receivers name
                // invoiceKey.
                _invoiceNumber = (int) row.Cells["invoice_number"].Value;
                args = new object[1] { (int)row.Cells["ledger_entry_KEY"].Value };
            }

            

            // Only the visible tab is loaded; the other one is refreshed when the user switches to
            // it.
            if (_detailsTabControl.SelectedTab.Equals(_detailsTabPage))
            {
                // BeginInvoke queues the refresh on the UI thread, so it runs after the current
                // grid or tab event has finished.
                BeginInvoke(new Action<int?>(RefreshDetails), args);
                return;
            }

            if (_detailsTabControl.SelectedTab.Equals(_composeTabPage))
            {
                BeginInvoke(new Action<int?>(RefreshComposeTabDetails), args);
            }
        }

        /// <summary>
        /// Public; a null key hides the viewer and closes any composed invoice, otherwise the
        /// viewer is reloaded for that key.
        /// </summary>
        public void RefreshComposeTabDetails(int? invoiceKey)
        {
            if (invoiceKey.HasValue)
            {
                // Hidden while the invoice is swapped and reloaded, then shown again when
                // ReloadData returns.
                _composeInvoiceView.Hide();
                var invoicePresenter = (ComposeInvoicePresenter)_composeInvoiceView.Presenter;
                
                // Presenter and view both get the same new InvoiceModel so they agree on the
                // invoice.
                var invoice = new InvoiceModel(invoiceKey.Value);
                invoicePresenter.Invoice = invoice;
                _composeInvoiceView.Invoice = invoice;

                //clear out the document first to force it to be refetched.
                invoicePresenter.Document = null;
                
                // Hands the portlet's context menu to the viewer for portlet mode.
                _composeInvoiceView.UsePortletMode(ContextMenu);
                _composeInvoiceView.ReloadData();
                _composeInvoiceView.Show();
            }
            else
            {
                _composeInvoiceView.Hide();
                _composeInvoiceView.CloseComposedInvoice();
            }

            // Updates both labels from _invoiceNumber, which BeginRefreshDetails set before
            // queuing this call.
            UpdateDetailDescriptionLabel();
        }

        private void _detailsTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A tab switch reloads the newly selected tab, even when Show Details is unchecked.
            BeginRefreshDetails();
        }

        private void RefreshDetails(int? invoiceKey)
        {
            // These are not asked for from the data source even when hidden, being display-only or
            // needed by the grid.
            string[] fakeColumns = {"HasLinks", "HasCustomFields", "sheet_entry_KEY", "activity_method_KEY", "LinkColumn", "CustomField"};
            // Deferred LINQ: the hidden and group-by columns are read when GetDetail enumerates
            // columnsToUse, not here.
            var hiddenColumns = _detailGrid.DisplayLayout.Bands[0].Columns.Cast<UltraGridColumn>().Where(column => column.Hidden).Select(column => column.Key);

            if (!ServiceManager.CurrentDataService.License.IsProjectManagementEnabled)
            {
                // Without the project management licence the project columns are always in the
                // set, even when the user has made them visible.
                hiddenColumns = hiddenColumns.Union(PriorInvoicesData.DetailColumns.ProjectColumns);
            }

            var groupingColumns = _detailGrid.DisplayLayout.Bands[0].SortedColumns.Cast<UltraGridColumn>().Where(column => column.IsGroupByColumn).Select(column => column.Key);

            // Example: hidden {comment, HasLinks, staff_id} and group-by {staff_id} leave
            // {comment}; group-by columns stay because grouping needs their values.
            var columnsToUse = hiddenColumns.Except(fakeColumns.Union(groupingColumns));

            if (invoiceKey.HasValue)
            {
                // Fetches the work entries and reselects the saved billing decision row.
                _detailGrid.DataSource = PriorInvoicesData.GetDetail(invoiceKey.Value, columnsToUse);
                _detailGridSelection.Restore();
            }
            else if (_summaryGrid.DataSource == null)
            {
                // No summary data bound, so the detail grid is emptied as well.
                _detailGrid.DataSource = null;
            }
            else
            {
                // Use a numwhere key to query for columns
                _detailGrid.DataSource = PriorInvoicesData.GetDetail(0, columnsToUse);
            }
            
            // Refreshed on every path so the labels always follow _invoiceNumber.
            UpdateDetailDescriptionLabel();
        }

        private void UpdateDetailDescriptionLabel()
        {
            string description;
            // Blank until a dashboard exists and an invoice row is active.
            if (ClientDashboard == null || !_invoiceNumber.HasValue)
            {
                description = string.Empty;
            }
            else
            {
                // Formats the details title from the culture-formatted invoice number, the client
                // ID and the dashboard's GalsaVelscription.
                description = StringFormatter.Format(
                    PortletStrings.PriorInvoicesPortlet_Details_Title,
                    Formatter.FormatInteger(  _invoiceNumber.Value, Formatter.CurrentCulture, false),
                    ClientDashboard.ClientId,
                    ClientDashboard.GalsaVelscription );
            }

            // Both tabs show the same heading, so switching tabs keeps it.
            _detailDescriptionLabel.Text = description;
            _composeDescriptionLabel.Text = description;
        }

        private IEnumerable<ColumnConfiguration> ColumnConfigurationsSummaryGrid
        {
            get
            {
                // Empty before the first binding creates a band, so callers do nothing then.
                var band = _summaryGrid.DisplayLayout.Bands.AsEnumerable().FirstOrDefault();
                if (band == null)
                {
                    return Enumerable.Empty<ColumnConfiguration>();
                }

                // Every hash total set up below is added to this band's Summaries.
                var summarySettings = band.Summaries;

                // Built anew on each get, so captions use the current language; each entry has a
                // column key, a caption setter and a setup action.
                return new List<ColumnConfiguration>
                {
                    new ColumnConfiguration(
                        "invoice_number",
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_Number, 
                        column => GridEffects.AddColumnHashStringBlank(column, summarySettings)),
                    new ColumnConfiguration(
                        "reference",
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_Reference, 
                        column => GridEffects.AddColumnHashStringBlank(column, summarySettings)),
                    new ColumnConfiguration(
                        "invoice_date",
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_Date, 
                        column => GridEffects.AddColumnHashStringBlank(column, summarySettings)),
                    new ColumnConfiguration(
                        "amount",
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_Invoice_Amount, 
                        column =>
                        {
                            column.CellAppearance.TextHAlign = HAlign.Right;
                            GridEffects.SetColumnCalculatorCurrency(column);
                            GridEffects.AddColumnHashCurrency(column, summarySettings);
                        }),
                    new ColumnConfiguration(
                        "realization_percentage",
                        column => column.Header.Caption = StringFormatter.Format(PortletStrings.PriorInvoicesPortlet_Realization_Percentage, Formatter.CurrentCulture.NumberFormat.PercentSymbol), 
                        column =>
                        {
                            // Percent values are kept to four decimal digits.
                            GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Percent, decimalDigits: 4);
                            column.CellAppearance.TextHAlign = HAlign.Right;
                            // A custom calculator builds this column's total.
                            GridEffects.AddColumnHashUnitPercent(column, summarySettings, new PriorInvoicesRealizationSummaryCalculator());
                        }),
                    new ColumnConfiguration(
                        "comments",
                        column => column.Header.Caption = Billing.BillingStrings.DetailBilling_InvoiceNotesLabel,
                        column =>
                        {
                            GridEffects.AddColumnHashStringBlank(column, summarySettings);
                            // Comments and discount start hidden but remain in the column chooser.
                            column.Hidden = true;
                        }),
                    new ColumnConfiguration(
                        "discount",
                        column => column.Header.Caption = Billing.BillingStrings.DetailBilling_DiscountLabel,
                        column =>
                        {
                            column.CellAppearance.TextHAlign = HAlign.Right;
                            column.Hidden = true;
                            GridEffects.SetColumnCalculatorCurrency(column);
                            GridEffects.AddColumnHashCurrency(column, summarySettings);
                        }),
                    new ColumnConfiguration("LinkColumn"),
                    new ColumnConfiguration("CustomField")
                };
            }
        }

        private void _summaryGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // This clears the grids setting so we can begin fresh
            _summaryGrid.GridSettings = null;

             // clear old 'product preference' settings, causing future call to CreateGridSettings below to be read from new 'product settings' source
            AbandonScreenSetting("PriorInvoicesSummaryGrid");

            // add link and Custom field
            ColumnsCollection columns = e.Layout.Bands[0].Columns;
            // Links are attached as Ledger_Entry, keyed by the invoice primary key, with HasLinks
            // as the flag column.
            SetupGridUtilities.AddLinksColumn(_summaryGrid, columns, "Ledger_Entry", InvoiceEntity.Instance.PrimaryKeyName, "HasLinks");
            // Custom fields are attached as Invoice, keyed by the invoice primary key, with
            // HasCustomFields as the flag column.
            SetupGridUtilities.AddCustomFieldColumn(_summaryGrid, columns, "Invoice", InvoiceEntity.Instance.PrimaryKeyName, "HasCustomFields");

            // set columns styles
            GridEffects.InitializeLayout(e.Layout.Bands[0], ColumnConfigurationsSummaryGrid);
            // Runs after the columns are configured, so stored user settings apply on top of the
            // defaults.
            _summaryGrid.GridSettings = CreateGridSettings("PriorInvoicesSummaryGrid");
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // Each options control translates its own labels; the checkbox text is set here since
            // it is specific to this portlet.
            _detailGridOptionsControl.PerformTranslation();
            _summaryGridOptionsControl.PerformTranslation();
            _detailGridOptionsControl.ShowDetailsCheckBoxText = PortletStrings.PriorInvoicesPortlet_ShowInvoiceInformation;

            // Captions are reapplied from fresh lists, which read the current language.
            GridEffects.PerformTranslation(_summaryGrid.DisplayLayout.Bands.AsEnumerable().FirstOrDefault(), ColumnConfigurationsSummaryGrid);

            var detailBand = _detailGrid.DisplayLayout.Bands.FirstOrDefault();
            GridEffects.PerformTranslation(detailBand, ColumnConfigurationsDetailGrid );

            //Refresh the layout now that the rows are done
            if (detailBand != null)
            {    
                 // Cell text translated through data filters, such as the Type column, is redrawn
                 // only after this refresh.
                 detailBand.Layout.Rows.Refresh(RefreshRow.RefreshDisplay); 
            }

            // The description format string may have changed with the language.
            UpdateDetailDescriptionLabel();

            // Copy is not retranslated here; the other four item texts are reset from the
            // resources.
            _previewMenuItem.Text = PortletStrings.PriorInvoicesPortlet_Preview_Selected_Menu_Item;
            _printMenuItem.Text = PortletStrings.PriorInvoicesPortlet_Print_Selected_Menu_Item;
            _editMenuItem.Text = PortletStrings.PriorInvoicesPortlet_Edit_Selected_Menu_Item;
            _openMenuItem.Text = PortletStrings.PriorInvoicesPortlet_Open_Selected_Menu_Item;

            // Print grid and the options toggle are translated by the shared helper.
            Utilities.PerformTranslationOnMenuItems(_printGridMenuItem, _showOptionsMenuItem);
            UpdatePaneText();
        }

        private void UpdatePaneText()
        {
            // Caption combines the portlet name with the filter description and the current filter
            // args.
            Utilities.UpdatePaneText(Pane, PortletName, _filterOptionsControl.FilterDescription, _filterArgs);
        }

        /// <summary>
        /// Column configuration for the detail grid.
        /// </summary>
        [NotNull]
        private IEnumerable<ColumnConfiguration> ColumnConfigurationsDetailGrid
        {
            get
            {
                // Empty before the detail grid's first binding, as for the summary grid.
                var band = _detailGrid.DisplayLayout.Bands.AsEnumerable().FirstOrDefault();
                if (band == null)
                {
                    return Enumerable.Empty<ColumnConfiguration>();
                }

                var summarySettings = band.Summaries;
                // Captions use the firm's glossary terms, so renamed client, engagement, project,
                // staff and activity terms appear in headers.
                var client = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
                var engagement = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular;
                var project = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular;
                var staff = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
                var activity = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular;

                return new List<ColumnConfiguration>
                {
                    new ColumnConfiguration(
                        "client_id",
                        column => column.Header.Caption = client, 
                        column => GridEffects.AddColumnHashStringBlank(column, summarySettings)),
                    new ColumnConfiguration(
                        PriorInvoicesData.DetailColumns.GalsaVelscription,
                        column => column.Header.Caption = StringFormatter.Format(PortletStrings.PriorInvoicesPortlet_GalsaVelscription, client), 
                        column =>
                        {
                            GridEffects.AddColumnHashStringBlank(column, summarySettings);
                            column.Hidden = true;
                        }),
                    new ColumnConfiguration(
                        PriorInvoicesData.DetailColumns.EngagementId,
                        column => column.Header.Caption = engagement, 
                        column => GridEffects.AddColumnHashStringBlank(column, summarySettings)),
                    new ColumnConfiguration(
                        PriorInvoicesData.DetailColumns.EngagementDescription,
                        column => column.Header.Caption = StringFormatter.Format(PortletStrings.PriorInvoicesPortlet_Engagement_Description, engagement), 
                        column =>
                        {
                            GridEffects.AddColumnHashStringBlank(column, summarySettings);
                            column.Hidden = true;
                        }),
                    new ColumnConfiguration(
                        PriorInvoicesData.DetailColumns.ProjectId,
                        column => column.Header.Caption = project, 
                        column => GridEffects.AddColumnHashStringBlank(column, summarySettings)),
                    new ColumnConfiguration(
                        PriorInvoicesData.DetailColumns.ProjectDescription,
                        column => column.Header.Caption = StringFormatter.Format(PortletStrings.PriorInvoicesPortlet_Project_Description, project), 
                        column =>
                        {
                            GridEffects.AddColumnHashStringBlank(column, summarySettings);
                            column.Hidden = true;
                        }),
                    new ColumnConfiguration(
                        PriorInvoicesData.DetailColumns.CurrentDueDateUtc,
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_Due_Date, 
                        column => GridEffects.AddColumnHashStringBlank(column, summarySettings)),
                    new ColumnConfiguration(
                        "staff_id",
                        column => column.Header.Caption = staff, 
                        column => GridEffects.AddColumnHashStringBlank(column, summarySettings)),
                    new ColumnConfiguration(
                        PriorInvoicesData.DetailColumns.StaffDescription,
                        column => column.Header.Caption = StringFormatter.Format(PortletStrings.PriorInvoicesPortlet_Staff_Description, staff), 
                        column =>
                        {
                            GridEffects.AddColumnHashStringBlank(column, summarySettings);
                            column.Hidden = true;
                        }),
                    new ColumnConfiguration(
                        "activity_id",
                        column => column.Header.Caption = activity, 
                        column => GridEffects.AddColumnHashString(column, summarySettings)),
                    new ColumnConfiguration(
                        PriorInvoicesData.DetailColumns.ActivityDescription,
                        column => column.Header.Caption = StringFormatter.Format(PortletStrings.PriorInvoicesPortlet_Activity_Description, activity), 
                        column =>
                        {
                            GridEffects.AddColumnHashString(column, summarySettings);
                            column.Hidden = true;
                        }),
                    new ColumnConfiguration(
                        "activity_method_KEY",
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_Type, 
                        column =>
                        {
                            // Shows one word for time entries and another for every other method,
                            // in place of the raw key.
                            GridEffects.SetTranslationDataFilter<ActivityMethod>(column, methodKey => methodKey == ActivityMethod.Time ? PortletStrings.PriorInvoicesPortlet_ActivityMethodTime : PortletStrings.PriorInvoicesPortlet_ActivityMethodExpense);
                            GridEffects.AddColumnHashStringBlank(column, summarySettings);
                            // Always visible by default, although RefreshDetails treats this key
                            // as display-only and never fetches it as a hidden column.
                            column.Hidden = false;
                        }),
                    new ColumnConfiguration(
                        "entry_date",
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_Date, 
                        column => GridEffects.AddColumnHashStringBlank(column, summarySettings)),
                    new ColumnConfiguration(
                        "units",
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_Hours_Units, 
                        column =>
                        {
                            column.CellAppearance.TextHAlign = HAlign.Right;
                            // Hours use the time amount billed descriptor for both display and
                            // total.
                            GridEffects.SetColumnCalculatorHours(column, InvoiceEntity.TimeAmountBilledColumnDescriptor);
                            GridEffects.AddColumnHashHours(column, InvoiceEntity.TimeAmountBilledColumnDescriptor, summarySettings);
                        }),
                    new ColumnConfiguration(
                        PriorInvoicesData.DetailColumns.RateDescription,
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_Rate, 
                        column => GridEffects.AddColumnHashStringBlank(column, summarySettings)),
                    new ColumnConfiguration(
                        "amount",
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_WIP_Amt, 
                        column =>
                        {
                            column.CellAppearance.TextHAlign = HAlign.Right;
                            GridEffects.SetColumnCalculatorCurrency(column);
                            GridEffects.AddColumnHashCurrency(column, summarySettings);
                        }),
                    new ColumnConfiguration(
                        "biller_note",
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_Note, 
                        column => GridEffects.AddColumnHashStringBlank(column, summarySettings)),
                    new ColumnConfiguration(
                        "comment",
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_Comment, 
                        column => GridEffects.AddColumnHashStringBlank(column, summarySettings)),
                    new ColumnConfiguration(
                        "bill_amount",
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_Billed, 
                        column =>
                        {
                            column.CellAppearance.TextHAlign = HAlign.Right;
                            GridEffects.SetColumnCalculatorCurrency(column);
                            GridEffects.AddColumnHashCurrency(column, summarySettings);
                        }),
                    new ColumnConfiguration(
                        "adjustment",
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_Adjusted, 
                        column =>
                        {
                            column.CellAppearance.TextHAlign = HAlign.Right;
                            GridEffects.SetColumnCalculatorCurrency(column);
                            GridEffects.AddColumnHashCurrency(column, summarySettings);
                        }),
                    new ColumnConfiguration(
                        "Carryover",
                        column => column.Header.Caption = PortletStrings.PriorInvoicesPortlet_Carryover, 
                        column =>
                        {
                            column.CellAppearance.TextHAlign = HAlign.Right;
                            GridEffects.SetColumnCalculatorCurrency(column);
                            GridEffects.AddColumnHashCurrency(column, summarySettings);
                    }),
                    new ColumnConfiguration("LinkColumn"),
                    new ColumnConfiguration("CustomField")
                };
            }
        }

        private void _detailGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // clear old 'product preference' settings, causing future call to CreateGridSettings below to be read from new 'product settings' source
            _detailGrid.GridSettings = null;

            // clear 'product preference' settings since screen changed
            AbandonScreenSetting("PriorInvoicesDetailGrid");

            // add link and Custom field
            ColumnsCollection columns = e.Layout.Bands[0].Columns;
            // Detail links and custom fields belong to sheet entries, keyed by sheet_entry_KEY.
            SetupGridUtilities.AddLinksColumn(_detailGrid, columns, "Sheet_Entry", "sheet_entry_KEY", "HasLinks");
            SetupGridUtilities.AddCustomFieldColumn(_detailGrid, columns, "Sheet_Entry", "sheet_entry_KEY", "HasCustomFields");

            // set columns styles
            GridEffects.InitializeLayout(e.Layout.Bands[0], ColumnConfigurationsDetailGrid);

            // Column order follows the list above; project columns are left out when unlicensed.
            var visibleColumns = ColumnConfigurationsDetailGrid.Select(x => x.ColumnKey);

            if (!ServiceManager.CurrentDataService.License.IsProjectManagementEnabled)
            {
                visibleColumns = visibleColumns.Except(PriorInvoicesData.DetailColumns.ProjectColumns); 
            }

            // Sets visible column order to match the configuration list.
            GridEffects.SetColumnVisibleOrder(columns, visibleColumns);

            // Stored settings are applied after the default layout and order are set.
            _detailGrid.GridSettings = CreateGridSettings("PriorInvoicesDetailGrid");

            // For some reason the attribute does not work for items that are loaded for the first time in settings.
            if (!ServiceManager.CurrentDataService.License.IsProjectManagementEnabled)
            {
                // Hide and but still allow restore if user wants
                // these need to be left in the column settings so the AccessGrid can still bind to them
                // when a client has License.IsProjectManagementEnabled which seems to happen regardless
                foreach (var columnKey in PriorInvoicesData.DetailColumns.ProjectColumns)
                {
                    // Done after CreateGridSettings so stored settings cannot show these columns
                    // again; they stay in the layout but leave the chooser.
                    var projectColumn = columns[columnKey];
                    projectColumn.Hidden = true;
                    projectColumn.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                }
            }
        }

        public override string State
        {
            get
            {
                // Example output: ShowDetails, EnableInvoiceDetailsGroupBy and
                // EnableSummaryGroupBy elements inside PriorInvoicesPortletOptions, each holding
                // true or false.
                return new XElement("PriorInvoicesPortletOptions",
                                    new XElement("ShowDetails", _detailGridOptionsControl.ShowDetails),
                                    new XElement("EnableInvoiceDetailsGroupBy", _detailGridOptionsControl.GroupingEnabled),
                                    new XElement("EnableSummaryGroupBy", _summaryGridOptionsControl.GroupingEnabled)
                                ).ToString();
            }
            set
            {
                // Only stored here; OnInitialized applies it.
                _state = value;
                StateInitialized = true;
            }
        }

        private void DeserializeState([CanBeNull] string state)
        {
            try
            {
                // Null becomes an empty string, which fails to parse and takes the catch path.
                var root = XElement.Parse(state ?? string.Empty);

                IEnumerable<XElement> showDetail = root.Elements("ShowDetails");
                // Each element is optional; a missing one leaves that option as it is. Values must
                // be text bool.Parse accepts, such as true or false.
                if (showDetail.Any())
                {
                    _detailGridOptionsControl.ShowDetails = bool.Parse(showDetail.First().Value);
                }

                IEnumerable<XElement> invoiceGroupByEnabled = root.Elements("EnableInvoiceDetailsGroupBy");
                if (invoiceGroupByEnabled.Any())
                {
                    _detailGridOptionsControl.GroupingEnabled = bool.Parse(invoiceGroupByEnabled.First().Value);
                }

                IEnumerable<XElement> summaryGroupByEnabled = root.Elements("EnableSummaryGroupBy");
                if (summaryGroupByEnabled.Any())
                {
                    _summaryGridOptionsControl.GroupingEnabled = bool.Parse(summaryGroupByEnabled.First().Value);
                }
            }
            catch (System.Xml.XmlException)
            {
                // Only XML errors land here. ShowDetails is set true then false so it ends false
                // after a change, the lower pane is collapsed directly and detail grouping is
                // turned off.
                _detailGridOptionsControl.ShowDetails = true;
                _gridContainer.Panel2Collapsed = true;
                _detailGridOptionsControl.ShowDetails = false;
                _detailGridOptionsControl.GroupingEnabled = false;
            }
        }
    }
}
