/*
 * Drives the billing invoice review screen: a two-band grid of invoices with their detail lines, a
 * filter line, approve/post/print/preview actions and credit note creation for selected invoices.
 * ReviewInvoicesPresenter loads the data and listens to this view's events, and it calls
 * UpdateState to enable or show controls from the selection, license, firm settings and
 * privileges. UpdateState also caches the flags that SetupGridColumns and Grid_InitializeRow read
 * later. The nested SelectedInvoiceData holds the invoices loaded for printing, preview or credit
 * notes in the order they were selected. Report output calls back into it through
 * BuildReportRequests, GetUpdateDataForReportRequest and DoPostPrintProcessing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Billing.DetailBilling.Payment;
using TelveTro.Practice.Billing.Grid;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.Properties;
using TelveTro.Practice.Billing.Review;
using TelveTro.Practice.Billing.TypedDataSets;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.Design;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.Practice.Reports.ReportViewer;
using TelveTro.Practice.Resources;
using TelveTro.Practice.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.Review
{
    using ControlStrings = TelveTro.Practice.Controls.ControlStrings;

    /// <summary>
    /// Implements IReportOutputSender, so ReportOutputManager, given this view in
    /// PrintSelectedButton_Click, calls back here to build report requests, supply approve/post
    /// update data and handle post-print marking.
    /// </summary>
    public class ReviewInvoicesView : BillingViewBase, IReviewInvoicesView, IBillingView, IReportOutputSender
    {
        /// <summary>
        /// One key is shared by the filter settings in InitializeFilter and the grid settings at
        /// the end of Grid_InitializeLayout, so both persist under the same name.
        /// </summary>
        private const string SettingsKey = "Billing.Review";
        /// <summary>
        /// Search fields offered to the filter line. Order matters: AddGarrirelColumns and
        /// AddCreditNoteColumns insert by the position of a neighbouring descriptor.
        /// </summary>
        private readonly List<GridColumnDescriptor> _additionalSearchColumns;

        /// <summary>
        /// Invoices loaded for print, preview or credit notes by LoadInvoicesToPrint. It is cleared
        /// after printing, when a preview has missing report requests, and in CleanUp unless a
        /// preview is in progress.
        /// </summary>
        private readonly SelectedInvoiceData _selectedInvoiceData;
        /// <summary>
        /// Images for the note, links, custom values and online invoice cells.
        /// Grid_InitializeLayout and Grid_InitializeRow read them.
        /// </summary>
        private readonly Image _linksImage;
        private readonly Image _customValuesImage;
        private readonly Image _onlineInvoiceImage;
        private readonly Image _noteImage;

        /// <summary>
        /// Set just before linking to the preview screen so that CleanUp keeps
        /// _selectedInvoiceData, which the preview's update data still refers to. LoadView resets
        /// it.
        /// </summary>
        private bool _isPreviewingInvoice;
        /// <summary>
        /// The visibility flags below are written only by UpdateState. SetupGridColumns and
        /// Grid_InitializeRow read them, so UpdateState must have run with current values before
        /// the grid lays out or translates.
        /// </summary>
        private bool _showProject;
        private bool _showApprovePost;
        private bool _canViewLinks;
        private bool _canViewCustomValues;
        private bool _showOnlineInvoice;

        /// <summary>
        /// Guards Dispose so the presenter and images are released only once, even if Dispose is
        /// called repeatedly.
        /// </summary>
        private bool _disposed;

        private System.ComponentModel.IContainer components;
        private CommonAccessGrid _grid;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel _buttonPanel;
        private System.Windows.Forms.Button _printSelectedButton;
        private System.Windows.Forms.Button _previewSelectedButton;
        private System.Windows.Forms.Button _approveSelectedButton;
        private System.Windows.Forms.Button _postSelectedButton;
        private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel;
        private FilterSingleLine _filterSingleLine;
        private CaptionUltraCheckEditor _unpostedUltraCheckEditor;
        private PrintJournalButton _printJournalButton;
        private CaptionUltraCheckEditor _unapprovedUltraCheckEditor;
        private System.Windows.Forms.ContextMenu _contextMenu;
        private System.Windows.Forms.MenuItem _selectAllMenuItem;
        private System.Windows.Forms.MenuItem _deselectAllMenuItem;
        private System.Windows.Forms.MenuItem _separatorAfterDeselectAll;
        private System.Windows.Forms.MenuItem _printGridMenuItem;
        private System.Windows.Forms.MenuItem _approveSelectedMenuItem;
        private System.Windows.Forms.MenuItem _postSelectedMenuItem;
        private System.Windows.Forms.MenuItem _separatorAfterPost;
        private System.Windows.Forms.MenuItem _unapproveSelectedMenuItem;
        private System.Windows.Forms.MenuItem _unpostSelectedMenuItem;
        private System.Windows.Forms.MenuItem _separatorAfterUnpost;
        private System.Windows.Forms.MenuItem _markInvoicesPaidOnNetClientMenuItem;
        private System.Windows.Forms.MenuItem _markInvoicesUnpaidOnNetClientMenuItem;
        private System.Windows.Forms.MenuItem _removeFromOnlineBillPayMenuItem;
        private System.Windows.Forms.MenuItem _separatorAfterRemoveFromOnlineBillPay;
        private System.Windows.Forms.MenuItem _editSelectedMenuItem;
        private System.Windows.Forms.MenuItem _openSelectedMenuItem;
        private System.Windows.Forms.MenuItem _deleteSelectedMenuItem;
        private System.Windows.Forms.MenuItem _separatorAfterDelete;
        private System.Windows.Forms.MenuItem _createCreditNoteSelectedMenuItem;
        private System.Windows.Forms.MenuItem _separatorAfterCreditNotes;
        /// <summary>
        /// Shows when results were capped. It owns the ResultLimit value and raises
        /// ResultLimitIncreased.
        /// </summary>
        private ResultLimitIndicatorPanel _resultLimitIndicatorPanel;

        #region Constructors

        /// <summary>
        /// Builds the search column list first and applies the conditional inserts. The designer
        /// controls must exist before the resize hook and the SelectionGridController are attached,
        /// because both reference those controls.
        /// </summary>
        public ReviewInvoicesView()
        {
            // Base search columns in display order: invoice number 0, client id 1, client
            // description 2, invoice date 3, due date 4, then the rest. The inserts that follow
            // shift these positions.
            _additionalSearchColumns = new List<GridColumnDescriptor>
            {
                new GridColumnDescriptor(InvoiceEntity.InvoiceNumberColumnDescriptor)
                {
                    // Labels are lambdas, so captions are looked up each time they are shown and
                    // follow the current UI culture rather than the culture at construction.
                    LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Invoice", "invoice_number")
                },

                GridColumnDescriptor.ForString("client__client_id", () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Invoice", "client__client_id")),
                GridColumnDescriptor.ForString("client__description", () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Invoice", "client__description")),

                new GridColumnDescriptor(InvoiceEntity.InvoiceDateColumnDescriptor)
                {
                    LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Invoice", "invoice_date")
                },

                new GridColumnDescriptor(InvoiceEntity.DueDateColumnDescriptor)
                {
                    LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Invoice", "due_date")
                },

                new GridColumnDescriptor(InvoiceEntity.AmountColumnDescriptor)
                {
                    LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Invoice", "amount")
                },

                GridColumnDescriptor.ForString("comments", () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Invoice", "comments")),

                GridColumnDescriptor.ForString("billed_staff_id", () => SetupStrings.HistoricalLedgerEntryQuery_BilledByGroup),

                GridColumnDescriptor.ForString((string)OfficeEntity.OfficeId, () => StringFormatter.Format(Strings.InvoiceReferenceNumberCountTypeControl_InvoiceOffice, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular)),

                GridColumnDescriptor.ForString("approved_staff_id", () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Ledger_Entry", "approved__staff__staff_id")),
                GridColumnDescriptor.ForString("posted_staff_id", () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Ledger_Entry", "posted__staff__staff_id")),
            };

            // The facade subclass calls Initialize in its own constructor, so it is ready to load
            // invoices at once.
            _selectedInvoiceData = new SelectedInvoiceData();
            _linksImage = LinksSetupForm.LinksImage;
            _customValuesImage = Loader.LoadImage("SetupInvoiceCustomFields");
            _onlineInvoiceImage = Loader.LoadImage("NetClient_16x16");
            _noteImage = Properties.Resources.CommentIcon.ToBitmap();

            InitializeComponent();

            // The tax point column is added only when ServiceManager.IsDigita is true. The grid
            // column of the same data is hidden otherwise in SetupGridColumns.
            if (ServiceManager.IsDigita)
            {
                AddGarrirelColumns();
            }

            // Runs after the Garrirel insert. Example with IsDigita: the tax point column goes in
            // at 4 after the invoice date at 3. The subtype column then goes in at 3 after the
            // client description at 2, so the date moves to 4 and the tax point to 5.
            AddCreditNoteColumns();

            smartPanelControl.HandleGlossaryChanges = false;
            // Moves the checkbox/journal panel between table rows as the width changes. See
            // _topPanel_Resize.
            _tableLayoutPanel.Resize += _topPanel_Resize;
            // Hands the grid and its select-all, deselect-all and print-grid menu items to a
            // SelectionGridController. The presenter reaches the selection through the Grid
            // property.
            Grid = new SelectionGridController(_grid, _selectAllMenuItem, _deselectAllMenuItem, _printGridMenuItem, null, null);
        }

        /// <summary>
        /// This also rechecks the Garrirel flag. The tax point column goes right after the invoice
        /// date, or first if the date column is not found (-1 + 1 = 0).
        /// </summary>
        private void AddGarrirelColumns()
        {
            if (ServiceManager.IsDigita)
            {
                int invoiceDateIndex = _additionalSearchColumns.FindIndex(columnDescriptor => columnDescriptor.DataColumnDescriptor == InvoiceEntity.InvoiceDateColumnDescriptor);
                _additionalSearchColumns.Insert(invoiceDateIndex + 1, new GridColumnDescriptor(InvoiceEntity.DigitaTaxPointDateOverrideColumnDescriptor)
                {
                    LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Invoice", "garrirel_tax_point_date_override")
                });
            }
        }

        /// <summary>
        /// Puts the credit note subtype column right after the client description entry. If that
        /// entry is not found, FindIndex gives -1, so the column lands at index 0.
        /// </summary>
        private void AddCreditNoteColumns()
        {
            int invoiceDateIndex = _additionalSearchColumns.FindIndex(columnDescriptor => (string)columnDescriptor.DataColumnDescriptor == "client__description");
            _additionalSearchColumns.Insert(
                invoiceDateIndex + 1,
                new GridColumnDescriptor(InvoiceEntity.LedgerEntrySubtypeKeyColumnDescriptor)
                {
                    LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Invoice", "ledger_entry_subtype_KEY")
                });
        }

        #endregion

        #region Events

        /// <summary>
        /// The event accessors forward straight to the control's Click event, so this view stores
        /// no handlers of its own and subscribers receive the button or menu item as sender.
        /// </summary>
        public event EventHandler PrintJournal
        {
            add { _printJournalButton.Click += value; }
            remove { _printJournalButton.Click -= value; }
        }

        /// <summary>
        /// Raised by OnApproveSelected. The args carry true from the approve button and menu item
        /// and false from the unapprove menu item.
        /// </summary>
        public event EventHandler<ApprovePostEventArgs> ApproveSelected;

        /// <summary>
        /// Raised by OnPostSelected. The args carry true for post and false for unpost.
        /// </summary>
        public event EventHandler<ApprovePostEventArgs> PostSelected;

        /// <summary>
        /// Forwarded to the menu item, which UpdateState enables only with a selection and the bill
        /// privilege.
        /// </summary>
        public event EventHandler EditSelected
        {
            add { _editSelectedMenuItem.Click += value; }
            remove { _editSelectedMenuItem.Click -= value; }
        }

        public event EventHandler OpenSelected
        {
            add { _openSelectedMenuItem.Click += value; }
            remove { _openSelectedMenuItem.Click -= value; }
        }

        /// <summary>
        /// The presenter decides what to delete. UpdateState controls whether the menu item is
        /// enabled, and AddressDeleteErrors is the view's confirmation step.
        /// </summary>
        public event EventHandler DeleteSelected
        {
            add { _deleteSelectedMenuItem.Click += value; }
            remove { _deleteSelectedMenuItem.Click -= value; }
        }

        /// <summary>
        /// The three online bill pay menu items are enabled together whenever the presenter reports
        /// selected online invoices.
        /// </summary>
        public event EventHandler RemoveSelectedFromOnlineBillPay
        {
            add { _removeFromOnlineBillPayMenuItem.Click += value; }
            remove { _removeFromOnlineBillPayMenuItem.Click -= value; }
        }

        public event EventHandler MarkInvoicesPaidOnNetClient
        {
            add { _markInvoicesPaidOnNetClientMenuItem.Click += value; }
            remove { _markInvoicesPaidOnNetClientMenuItem.Click -= value; }
        }

        public event EventHandler MarkInvoicesUnpaidOnNetClient
        {
            add { _markInvoicesUnpaidOnNetClientMenuItem.Click += value; }
            remove { _markInvoicesUnpaidOnNetClientMenuItem.Click -= value; }
        }

        /// <summary>
        /// Forwarded from the result limit panel when the user asks for more results.
        /// </summary>
        public event EventHandler ResultLimitIncreased
        {
            add { _resultLimitIndicatorPanel.ResultLimitIncreased += value; }
            remove { _resultLimitIndicatorPanel.ResultLimitIncreased -= value; }
        }

        #endregion

        #region IReviewInvoicesView Implementation

        /// <summary>
        /// Reads the limit from the indicator panel. The setter goes through RestoreResultLimit
        /// instead of assigning directly.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ResultLimit
        {
            get { return _resultLimitIndicatorPanel.ResultLimit; }
            set { _resultLimitIndicatorPanel.RestoreResultLimit(value); }
        }

        /// <summary>
        /// Maps to the grid's loading indicator so the presenter can show progress without touching
        /// the grid.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Loading
        {
            get { return _grid.LoadingIndicatorVisible; }
            set { _grid.LoadingIndicatorVisible = value; }
        }

        public void SetResultLimitVisible(bool value)
        {
            _resultLimitIndicatorPanel.Visible = value;
        }

        /// <summary>
        /// Recomputes every action's visibility and enabled state. Inputs are the presenter's
        /// selection flags, the license, FirmSettings and the user's privileges. It also refreshes
        /// the cached project, approve/post, online invoice, links and custom value flags for grid
        /// setup. ResetState calls it with all false to disable everything.
        /// </summary>
        public void UpdateState(bool hasSelections, bool approvedExist, bool unapprovedExist, bool postedExist, bool unpostedExist, bool onlineInvoicesExist, bool onlyInvoicesSelected, bool onlyCreditNotesSelected)
        {
            var appState = ServiceManager.CurrentDataService;
            _showProject = appState.License.IsProjectManagementEnabled;
            FirmSettings settings = FirmSettings.Instance;
            _showOnlineInvoice = appState.License.IsPracticePortal && settings.OnlineBillPayEnabled;
            _showApprovePost = settings.RequireBillingApproval;

            // Delete rule: with billing approval required, delete needs some unapproved invoice
            // selected, or only credit notes selected by a user who can both post and approve.
            // Without approval required, any selection allows delete. This uses the flags as
            // passed in, before the privilege masking below.
            var deleteExists = false;
            var privileges = appState.Authorization.Privileges;
            bool billPrivilege = privileges.HasRole(Privileges.CSP_Actions_Billing_Bill);
            bool postPrivilege = privileges.HasRole(Privileges.CSP_Data_Billing_ApprovPost_Post);
            bool approvePrivilege = privileges.HasRole(Privileges.CSP_Data_Billing_ApprovPost_Approve);
            bool printPrivilege = privileges.HasRole(Privileges.CSP_Data_Billing_Print);
            bool negInvoicePrivilege = privileges.HasRole(Privileges.CSP_Data_Billing_NegInvoice);
            bool receiptPrivilege = privileges.HasRole(Privileges.CSP_Actions_Receipts_Entry);
            if (hasSelections)
            {
                if (_showApprovePost)
                {
                    if (unapprovedExist || (onlyCreditNotesSelected && postPrivilege && approvePrivilege))
                    {
                        deleteExists = true;
                    }
                }
                else
                {
                    deleteExists = true;
                }
            }

            // Without the approve privilege, both approval flags are cleared so the approve and
            // unapprove controls stay disabled. The credit note rule at the end sees these masked
            // values.
            if (!approvePrivilege)
            {
                approvedExist = false;
                unapprovedExist = false;
            }

            // Same masking for the post privilege, which disables post and unpost regardless of
            // what is selected.
            if (!postPrivilege)
            {
                postedExist = false;
                unpostedExist = false;
            }

            // The approval checkboxes and approve/post buttons exist only when
            // RequireBillingApproval is set. Otherwise they are hidden and their enabled state
            // does not matter.
            _unapprovedUltraCheckEditor.Visible = _showApprovePost;
            _unpostedUltraCheckEditor.Visible = _showApprovePost;
            _approveSelectedButton.Visible = _showApprovePost;
            _postSelectedButton.Visible = _showApprovePost;
            _approveSelectedButton.Enabled = unapprovedExist;
            _postSelectedButton.Enabled = unpostedExist;
            _previewSelectedButton.Enabled = printPrivilege && hasSelections;
            _printSelectedButton.Enabled = printPrivilege && hasSelections;
            // The journal depends on visible grid rows, not on the selection, so it can print with
            // nothing checked.
            _printJournalButton.SetEnabled(_grid.Rows.VisibleRowCount > 0);
            _approveSelectedMenuItem.Enabled = unapprovedExist && _showApprovePost;
            _postSelectedMenuItem.Enabled = unpostedExist && _showApprovePost;
            _unapproveSelectedMenuItem.Enabled = approvedExist && _showApprovePost;
            _unpostSelectedMenuItem.Enabled = postedExist && _showApprovePost;
            _markInvoicesPaidOnNetClientMenuItem.Enabled = onlineInvoicesExist;
            _markInvoicesUnpaidOnNetClientMenuItem.Enabled = onlineInvoicesExist;
            _removeFromOnlineBillPayMenuItem.Enabled = onlineInvoicesExist;
            _editSelectedMenuItem.Enabled = hasSelections && billPrivilege;
            _openSelectedMenuItem.Enabled = hasSelections && billPrivilege;
            // Delete needs at least one of the bill, approve or post privileges in addition to the
            // deleteExists rule.
            _deleteSelectedMenuItem.Enabled = deleteExists && (billPrivilege || approvePrivilege || postPrivilege);
            _canViewLinks = privileges.HasRole(Privileges.CSP_Data_Billing_Links_View);
            _canViewCustomValues = privileges.HasRole(Privileges.CSP_Data_Billing_CustFields_View);
            // A credit note needs a selection of invoices only, nothing unapproved or unposted
            // (after masking), and all four privileges: bill, post, negative invoice and receipt
            // entry.
            _createCreditNoteSelectedMenuItem.Enabled = hasSelections && !unapprovedExist && !unpostedExist && billPrivilege && postPrivilege && negInvoicePrivilege && receiptPrivilege && onlyInvoicesSelected;
        }

        /// <summary>
        /// An empty error list returns true without any dialog. Otherwise the validation form is
        /// shown for edit, and any result other than Cancel lets the edit proceed.
        /// </summary>
        public bool AddressEditErrors(List<InvoiceValidationInfo> errors)
        {
            if (errors.Count == 0)
            {
                return true;
            }

            using (var validationForm = new InvoiceValidationForm())
            {
                validationForm.InitializeForEdit();
                validationForm.LoadValidationInfos(errors);
                var result = validationForm.ShowDialog(this);
                return result != DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Same flow as AddressEditErrors, but the form is set up for delete.
        /// </summary>
        public bool AddressDeleteErrors(List<InvoiceValidationInfo> errors)
        {
            if (errors.Count == 0)
            {
                return true;
            }

            using (var validationForm = new InvoiceValidationForm())
            {
                validationForm.InitializeForDelete();
                validationForm.LoadValidationInfos(errors);
                var result = validationForm.ShowDialog(this);
                return result != DialogResult.Cancel;
            }
        }

        public PrintJournalManager PrintJournalManager
        {
            get { return _printJournalButton.PrintJournalManager; }
        }

        /// <summary>
        /// Assigned once in the constructor. It is the presenter's access to checked rows and the
        /// select/print menu items.
        /// </summary>
        public SelectionGridController Grid { get; private set; }

        /// <summary>
        /// Backs the unapproved-only checkbox. Toggling the box reloads data through its
        /// CheckedChanged handler.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UnapprovedOnly
        {
            get { return _unapprovedUltraCheckEditor.Checked; }
            set { _unapprovedUltraCheckEditor.Checked = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool UnpostedOnly
        {
            get { return _unpostedUltraCheckEditor.Checked; }
            set { _unpostedUltraCheckEditor.Checked = value; }
        }

        /// <summary>
        /// Order matters. ResetState disables all actions before the presenter loads anything. The
        /// Presenter getter creates a presenter on first use, and the null check wires one that was
        /// assigned without a view. Initialize runs before the base LoadView, and the journal
        /// button loads last.
        /// </summary>
        public override void LoadView()
        {
            ResetState();

            // A fresh load is never a preview in progress, so CleanUp is again free to clear the
            // selected invoices.
            _isPreviewingInvoice = false;

            var presenter = Presenter as ReviewInvoicesPresenter;
            if (presenter != null)
            {
                if (presenter.View == null)
                {
                    presenter.View = this;
                }

                presenter.Initialize();
            }

            base.LoadView();

            _printJournalButton.Load();
        }

        /// <summary>
        /// While a preview is open, the preview's report requests and update data still come from
        /// _selectedInvoiceData, so it is kept. Otherwise the loaded invoices are dropped.
        /// </summary>
        public override void CleanUp()
        {
            if (!_isPreviewingInvoice)
            {
                _selectedInvoiceData.ClearAll();
            }

            base.CleanUp();
        }

        /// <summary>
        /// Releases designer components, a disposable presenter and the note, links and online
        /// invoice images only on an explicit dispose. The base class is always called.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }

                    var disposablePresenter = Presenter as IDisposable;
                    if (disposablePresenter != null)
                    {
                        disposablePresenter.Dispose();
                    }

                    _linksImage.Dispose();
                    _onlineInvoiceImage.Dispose();
                    _noteImage.Dispose();
                }

                _disposed = true;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Explicit interface member so the presenter can get the hosting form through
        /// IReviewInvoicesView.
        /// </summary>
        Form IReviewInvoicesView.FindForm()
        {
            return FindForm();
        }

        #endregion

        #region IReportOutputSender Implementation

        /// <summary>
        /// Starts from the invoice-type report definitions and adds the ReportRequest schema, then
        /// builds one request per loaded invoice. SortedInvoices yields them in the order they were
        /// selected, so output follows that order.
        /// </summary>
        public DataSet BuildReportRequests()
        {
            DataSet reportRequests = ServiceManager.CurrentDataService.Get("Report_Definition", null, NameValuePair.Build("report_type_KEY", ReportType.Invoice));
            ReportRequestEntity.Instance.FillSchema(reportRequests);

            foreach (DataRow invoiceRow in _selectedInvoiceData.SortedInvoices)
            {
                ReportRequestBuilder.BuildInvoiceRequest(reportRequests, invoiceRow, false, false);
            }

            return reportRequests;
        }

        /// <summary>
        /// Builds a fresh dataset per request holding that invoice's approve/post changes. If the
        /// invoice is already posted or not loaded, the dataset stays empty.
        /// </summary>
        public DataSet GetUpdateDataForReportRequest(DataRow reportRequest)
        {
            DataSet updateData = InvariantCulture.NewDataSet(null);
            ApprovePostReportData(_selectedInvoiceData, reportRequest, updateData);
            return updateData;
        }

        public void HandleUpdateDataWithErrors(DataSet updateDataWithErrors, [CanBeNull] IWin32Window owner)
        {
            HandleFailedSave(updateDataWithErrors, owner);
        }

        /// <summary>
        /// After output, marks as printed each loaded invoice that had no error row and was not
        /// already printed. Example: keys 10, 11 and 12; 11 has an error and 12 is already printed,
        /// so only 10 is marked. A null updateDataWithErrors means no invoice is treated as failed.
        /// </summary>
        public void DoPostPrintProcessing(DataSet updateDataWithErrors)
        {
            DataTable invoiceTableWithErrors = updateDataWithErrors?.Tables["Invoice"];

            var invoiceKeys = new List<int>();
            foreach (DataRow sourceInvoiceRow in _selectedInvoiceData.Tables["Invoice"].Rows)
            {
                var invoiceKey = (int)sourceInvoiceRow["invoice_KEY"];
                // The filter is "invoice_KEY = key", built with DataSetExpressionFormatter. The
                // null-conditional leaves the array null when there is no error table.
                DataRow[] invoiceRowsWithErrors = invoiceTableWithErrors?.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "invoice_KEY", invoiceKey));
                if (invoiceRowsWithErrors == null || invoiceRowsWithErrors.Length == 0)
                {
                    // Equals(true) == false also catches DBNull, so an unset printed flag counts
                    // as not printed.
                    if (sourceInvoiceRow["printed"].Equals(true) == false)
                    {
                        invoiceKeys.Add(invoiceKey);
                    }
                }
            }

            // The selection is cleared whatever happens next. The invoices to mark are reloaded
            // into a separate facade, so only their printed flag changes are saved.
            _selectedInvoiceData.ClearAll();
            if (invoiceKeys.Count > 0)
            {
                var invoices = new SelectedInvoiceData();
                invoices.LoadInvoices(invoiceKeys);
                // mark them as printed
                foreach (DataRow row in invoices.Tables["Invoice"].Rows)
                {
                    row["printed"] = true;
                }
                
                // A failed save goes to HandleFailedSave, which reports the row errors and rejects
                // the changes.
                if (!invoices.Save())
                {
                    HandleFailedSave(invoices, FindForm());
                }
            }
        }

        #endregion

        #region Presenter

        /// <summary>
        /// Creates a ReviewInvoicesPresenter bound to this view on first read. The setter only
        /// takes effect while none exists, so later assignments are ignored once LoadView or any
        /// other read has created one.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override PresenterBase Presenter
        {
            get
            {
                if (base.Presenter == null)
                {
                    base.Presenter = new ReviewInvoicesPresenter { View = this };
                }

                return base.Presenter;
            }
            set
            {
                if (base.Presenter == null)
                {
                    base.Presenter = value;
                }
            }
        }

        #endregion

        #region User Preferences Logic

        /// <summary>
        /// Runs only once the detail band exists (more than one band). It applies the user's hide
        /// preferences to the same detail columns that SetupGridColumns configures, so a preference
        /// change shows without a reload.
        /// </summary>
        public override void HandleUserPreferencesChanged(object sender, EventArgs e)
        {
            if (_grid.DisplayLayout != null && _grid.DisplayLayout.Bands.Count > 1)
            {
                var settings = UserPreferences.Instance;
                var detailBand = _grid.DisplayLayout.Bands[1];
                detailBand.Columns["GalsaVelscription"].Hidden = settings.BillingGalsaVelscriptionHide;
                detailBand.Columns["EngagementDescription"].Hidden = settings.BillingEngagementDescriptionHide;
                detailBand.Columns["ProjectDescription"].Hidden = settings.BillingProjectDescriptionHide;
                detailBand.Columns["StaffDescription"].Hidden = settings.BillingStaffDescriptionHide;
                detailBand.Columns["ActivityDescription"].Hidden = settings.BillingActivityDescriptionHide;
                detailBand.Columns["Comment"].Hidden = settings.BillingCommentHide;
                detailBand.Columns["BillerNote"].Hidden = settings.BillingBillerNoteHide;
            }
        }

        #endregion

        #region View Logic

        /// <summary>
        /// Configures the single-line filter: the extra search columns built in the constructor,
        /// the "Invoice" filter list, HandleApplyFilter as the apply callback, a current-period
        /// date range default, and settings stored under SettingsKey.
        /// </summary>
        protected override void InitializeFilter()
        {
            var args = new LoadFilterArgs
            {
                AdditionalSearchFields = _additionalSearchColumns,
                FilterListName = "Invoice",
                ApplyFilterEventHandler = HandleApplyFilter,
                DefaultFilterArgs = new CurrentPeriodDateRangeDefaultFilterArgs
                {
                    FilterBaseTypeId = 50,
                    FilterRangeTypeId = 28
                },
                FilterSettings = new CommonFilterSettings(SettingsKey)
            };
            _filterSingleLine.LoadFilter(args);
        }

        public override void ResetFocus()
        {
            _filterSingleLine.SetFocusToSearchTextBox(true);
        }

        /// <summary>
        /// State is owned by the presenter. RestoreState passes null to it when the state is not a
        /// ReviewInvoicesViewState, and always calls the base afterwards.
        /// </summary>
        public override object SaveState()
        {
            return ((ReviewInvoicesPresenter)Presenter).SaveState();
        }

        public override void RestoreState(object state)
        {
            ((ReviewInvoicesPresenter)Presenter).RestoreState(state as ReviewInvoicesViewState);
            base.RestoreState(state);
        }

        /// <summary>
        /// The journal button is initialized with the invoice journal report definition before base
        /// OnLoad. Focus moves to the search box after loading completes.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            _printJournalButton.Initialize(PracticeSchema.TableModules.ReportDefinition.InvoiceJournalGuid);

            base.OnLoad(e);

            ResetFocus();
        }

        /// <summary>
        /// Raises ApproveSelected. The null-conditional lets the click work with no subscriber.
        /// </summary>
        protected virtual void OnApproveSelected(ApprovePostEventArgs e)
        {
            ApproveSelected?.Invoke(this, e);
        }

        protected virtual void OnPostSelected(ApprovePostEventArgs e)
        {
            PostSelected?.Invoke(this, e);
        }

        /// <summary>
        /// All-false flags disable every selection-dependent action and clear the cached grid flags
        /// until the presenter reports real state.
        /// </summary>
        private void ResetState()
        {
            UpdateState(false, false, false, false, false, false, false, false);
        }

        /// <summary>
        /// Reapplies grid captions through SetupGridColumns, then menu, checkbox and button texts.
        /// Online bill pay texts are formatted with the branded NetClient_CS string. It ends by
        /// rerunning the resize logic, because new texts can change the flow panel's width and so
        /// its row.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            SetupGridColumns();

            _approveSelectedMenuItem.Text = BillingStrings.ReviewInvoicesView_ApproveSelectedText;
            _postSelectedMenuItem.Text = BillingStrings.ReviewInvoicesView_PostSelectedText;
            _unapproveSelectedMenuItem.Text = BillingStrings.ReviewInvoicesView_UnApproveSelectedContextMenuText;
            _unpostSelectedMenuItem.Text = BillingStrings.ReviewInvoicesView_UnPostSelectedContextMenuText;
            _markInvoicesPaidOnNetClientMenuItem.Text = StringFormatter.Format(FacadeStrings.NetClient_markInvoicesPaidOnNetClientContextMenuText, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));
            _markInvoicesUnpaidOnNetClientMenuItem.Text = StringFormatter.Format(FacadeStrings.NetClient_markInvoicesUnPaidOnNetClientContextMenuText, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));
            _removeFromOnlineBillPayMenuItem.Text = StringFormatter.Format(FacadeStrings.NetClient_removeFromOnlineBillPayContextMenuText, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));
            _openSelectedMenuItem.Text = BillingStrings.ReviewInvoicesView_OpenSelectedContextMenuText;
            _editSelectedMenuItem.Text = BillingStrings.ReviewInvoicesView_EditSelectedContextMenuText;
            _deleteSelectedMenuItem.Text = BillingStrings.ReviewInvoicesView_DeleteSelectedContextMenuText;
            _selectAllMenuItem.Text = BillingStrings.ReviewInvoicesView_SelectAllMenuItemText;
            _deselectAllMenuItem.Text = BillingStrings.ReviewInvoicesView_DeSelectAllMenuItemText;
            _printGridMenuItem.Text = BillingStrings.ReviewInvoicesView_PrintGridContextMenuText;
            _createCreditNoteSelectedMenuItem.Text = BillingStrings.ReviewInvoicesView_CreateCreditNoteSelectedContextMenuText;

            _printJournalButton.Text = BillingStrings.BillingScreen_ReviewTab_PrintJournalButtonText;
            _unpostedUltraCheckEditor.Text = BillingStrings.BillingScreen_ReviewTab_UnpostedUltraCheckEditorText;
            _unapprovedUltraCheckEditor.Text = BillingStrings.BillingScreen_ReviewTab_UnapprovedUltraCheckEditorText;

            _previewSelectedButton.Text = BillingStrings.ReviewInvoicesView_PreviewSelectedButtonText;
            _printSelectedButton.Text = BillingStrings.ReviewInvoicesView_PrintSelectedButtonText;
            _approveSelectedButton.Text = BillingStrings.ReviewInvoicesView_ApproveSelectedText;
            _postSelectedButton.Text = BillingStrings.ReviewInvoicesView_PostSelectedText;

            _topPanel_Resize(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shared by preview and report output. It finds the request's invoice among the loaded
        /// rows that are not yet posted. If none is found, updateData is left untouched. Otherwise
        /// it approves the invoice if unapproved, posts it, and merges the changed row into
        /// updateData.
        /// </summary>
        public static void ApprovePostReportData(BillingReviewInvoicesFacade reviewFacade, DataRow reportRequest, DataSet updateData)
        {
            var invoiceKey = (int)reportRequest["invoice_KEY"];
            DataTable invoices = reviewFacade.Tables["Invoice"];
            DataRow[] rows = invoices.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} IS NULL", "invoice_KEY", invoiceKey, "posted__staff_KEY"));
            
            if (rows.Length == 0)
            {
                return;
            }

            // The select filtered on posted__staff_KEY IS NULL, so the row found here is always
            // unposted. Approval is applied first, then posting, for that invoice.
            DataRow invoiceRow = rows[0];
            if (invoiceRow.IsNull("approved__staff_KEY"))
            {
                reviewFacade.ApproveUnapproveInvoice(invoiceKey, ServiceManager.CurrentAuthorization.StaffKey);
            }

            if (invoiceRow.IsNull("posted__staff_KEY"))
            {
                reviewFacade.PostUnpostInvoice(invoiceKey, ServiceManager.CurrentAuthorization.StaffKey);
            }

            // Merging carries the row's pending approve/post changes into updateData. The extended
            // property tells whoever saves it that this update came from an invoice preview.
            updateData.Merge(new [] { invoiceRow });
            updateData.Tables["Invoice"].ExtendedProperties["previewing_invoice"] = true;
        }

        /// <summary>
        /// Given to the invoice report viewer so a failed update during preview is reported the
        /// same way as other saves.
        /// </summary>
        internal static void ReportUpdateDataExceptionHandler(object sender, ReportUpdateDataExceptionEventArgs e)
        {
            HandleFailedSave(e.ReportUpdateDataException.UpdateDataWithErrors, e.Owner);
        }

        /// <summary>
        /// Does nothing unless the dataset has errors and they produce text. It shows the message
        /// with glossary-translated errors, then clears the errors and rejects all changes so the
        /// dataset returns to its original values.
        /// </summary>
        public static void HandleFailedSave(DataSet ds, [CanBeNull] IWin32Window owner)
        {
            if (ds.HasErrors)
            {
                string errs = GetErrors(ds);
                if (errs.Length > 0)
                {
                    var message = BillingStrings.BillingReview_InvoicesCouldNotBeModifiedPrompt + Environment.NewLine + Environment.NewLine + GlossaryTerms.Instance.Translate(errs);
                    MessageBox.Show(owner, message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    DataSetTools.ClearErrors(ds);
                    ds.RejectChanges();
                }
            }
        }

        /// <summary>
        /// Writes one entry per error row: a prefix formatted with invoice_number, then the row
        /// error, or each column error on its own line when the row error is empty. Each table in
        /// error must therefore have an invoice_number column.
        /// </summary>
        private static string GetErrors(DataSet ds)
        {
            var sb = new StringBuilder();
            foreach (DataTable t in ds.Tables)
            {
                if (t.HasErrors)
                {
                    DataRow[] rows = t.GetErrors();
                    foreach (DataRow r in rows)
                    {
                        sb = sb.AppendFormat(Formatter.CurrentCulture, FacadeStrings.BillingReview_InvoiceNumberInfoPrepend, r["invoice_number"]);
                        if (r.RowError.Length > 0)
                        {
                            sb.AppendLine(r.RowError);
                        }
                        else
                        {
                            foreach (DataColumn c in r.GetColumnsInError())
                            {
                                sb.AppendLine(r.GetColumnError(c.ColumnName));
                            }
                        }
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns false when nothing is checked, or when none of the checked keys loads, for
        /// example because those invoices no longer exist. Callers show their own message in either
        /// case.
        /// </summary>
        private bool LoadInvoicesToPrint()
        {
            IEnumerable<int> invoiceKeysToPrint = ((ReviewInvoicesPresenter)Presenter).SelectedInvoiceKeys;
            if (!invoiceKeysToPrint.Any())
            {
                return false;
            }

            // Loading also records each key's position so that SortedInvoices keeps the
            // presenter's selection order.
            _selectedInvoiceData.LoadInvoices(invoiceKeysToPrint);

            if (_selectedInvoiceData.InvoiceCount == 0)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds an empty custom field dataset with the value schema, fills it for this invoice
        /// under the "Invoice" list, and shows the custom fields form over the hosting form.
        /// </summary>
        private void ShowCustomFields(int invoiceKey)
        {
            DataSet customFieldsDataSet = CustomFieldEntity.Instance.GetEmpty();
            CustomValueEntity.Instance.FillSchema(customFieldsDataSet);
            CustomFieldSetupFacade.PopulateCustomFieldData(ServiceManager.CurrentDataService, customFieldsDataSet, "Invoice", string.Empty, invoiceKey, true);
            CustomFieldsForm.Show(FindForm(), customFieldsDataSet, "Invoice", string.Empty, invoiceKey, true, true, false);
        }

        /// <summary>
        /// Returns early when the grid has no data yet, since PerformTranslation can run first. In
        /// band 0 only the Selected checkbox is editable and focusable. Known columns get captions
        /// and visibility from the flags cached by UpdateState, and any unlisted column is hidden.
        /// </summary>
        private void SetupGridColumns()
        {
            if (_grid.DataSource == null)
            {
                return;
            }

            var uiCulture = Formatter.CurrentUICulture;
            TelveTro.Common.Glossary.GlossaryTerms glossaryTerms = TelveTro.Common.Glossary.GlossaryTerms.Instance;
            foreach (UltraGridColumn column in _grid.DisplayLayout.Bands[0].Columns)
            {
                // The selection checkbox is the only tabbable, editable cell, so keyboard users
                // move between checkboxes and nothing else.
                if (column.Key == "Selected")
                {
                    column.TabStop = true;
                    column.CellActivation = Activation.AllowEdit;
                    column.Header.Caption = SetupStrings.ContactExportScreen_Selected;
                }
                else
                {
                    column.TabStop = false;
                    column.CellActivation = Activation.NoEdit;

                    switch (column.Key)
                    {
                        case "InvoiceNumber":
                            column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Invoice", "invoice_number");
                            break;

                        case "ClientId":
                            column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Invoice", "client__client_id");
                            break;

                        case "GalsaVelscription":
                            column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Invoice", "client__description");
                            break;

                        case "LedgerSubtype":
                            column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Invoice", "ledger_entry_subtype_KEY");
                            break;

                        case "InvoiceDate":
                            column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Invoice", "invoice_date");
                            break;

                        case "GarrirelTaxPointDateOverride":
                            column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Invoice", "garrirel_tax_point_date_override");
                            // Hidden unless ServiceManager.IsDigita, matching the conditional
                            // search column added in the constructor.
                            column.Hidden = !ServiceManager.IsDigita;
                            break;

                        case "DueDate":
                            column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Invoice", "due_date");
                            break;

                        case "TotalAmount":
                            column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Invoice", "amount");
                            break;

                        case "HasNote":
                            column.Header.Caption = string.Empty;
                            break;

                        case "HasLinks":
                            column.Header.Caption = string.Empty;
                            // The links and custom value button columns appear only with their
                            // view privileges. Grid_InitializeRow applies the same checks when
                            // filling cells.
                            column.Hidden = !_canViewLinks;
                            break;
                        case "HasCustomValues":
                            column.Header.Caption = string.Empty;
                            column.Hidden = !_canViewCustomValues;
                            break;

                        case "BilledStaffId":
                            column.Header.Caption = SetupStrings.HistoricalLedgerEntryQuery_BilledByGroup;
                            break;

                        case "OfficeId":
                            column.Header.Caption = StringFormatter.Format(Strings.InvoiceReferenceNumberCountTypeControl_InvoiceOffice, glossaryTerms.GetGlossaryTerm(CustomTerm.Office).Singular);
                            break;

                        case "ApprovedStaffId":
                            column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Ledger_Entry", "approved__staff__staff_id");
                            // The approver and poster columns are meaningful only when billing
                            // approval is required, so they follow _showApprovePost.
                            column.Hidden = !_showApprovePost;
                            break;

                        case "PostedStaffId":
                            column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Ledger_Entry", "posted__staff__staff_id");
                            column.Hidden = !_showApprovePost;
                            break;

                        case "HasOnlineInvoice":
                            column.Header.Caption = BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture);
                            column.Hidden = !_showOnlineInvoice;
                            break;

                        // Any data column not listed here stays hidden. A new column in the data
                        // source must get a case to appear.
                        default:
                            column.Hidden = true;
                            break;
                    }
                }
            }

            var settings = UserPreferences.Instance;
            TelveTro.Common.Glossary.GlossaryTerm engagementTerms = glossaryTerms.GetGlossaryTerm(CustomTerm.EngagementTemplate);
            TelveTro.Common.Glossary.GlossaryTerm projectTerms = glossaryTerms.GetGlossaryTerm(CustomTerm.ProjectTemplate);
            TelveTro.Common.Glossary.GlossaryTerm staffTerms = glossaryTerms.GetGlossaryTerm(CustomTerm.Staff);
            TelveTro.Common.Glossary.GlossaryTerm activityTerms = glossaryTerms.GetGlossaryTerm(CustomTerm.Activity);
            // Detail band: every cell is read-only. Captions come from the current glossary terms,
            // and the description, comment and biller note columns follow the user's hide
            // preferences.
            foreach (UltraGridColumn column in _grid.DisplayLayout.Bands[1].Columns)
            {
                column.TabStop = false;
                column.CellActivation = Activation.NoEdit;

                switch (column.Key)
                {
                    case "ClientId":
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Invoice", "client__client_id");
                        break;

                    case "GalsaVelscription":
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Invoice", "client__description");
                        column.Hidden = settings.BillingGalsaVelscriptionHide;
                        break;

                    case "EngagementTemplateId":
                        column.Header.Caption = engagementTerms.Singular;
                        break;

                    case "EngagementDescription":
                        column.Header.Caption = StringFormatter.Format(TimeAndExpenseEntryStrings.ReviewView_EngagementDescriptionColumnHeader, engagementTerms.Singular);
                        column.Hidden = settings.BillingEngagementDescriptionHide;
                        break;

                    case "ProjectTemplateId":
                        column.Header.Caption = projectTerms.Singular;
                        column.Hidden = !_showProject;
                        break;

                    case "ProjectDescription":
                        column.Header.Caption = StringFormatter.Format(TimeAndExpenseEntryStrings.ReviewView_ProjectDescriptionColumnHeader, projectTerms.Singular);
                        // Hidden when project management is off or the user chose to hide it.
                        // Either condition alone hides it.
                        column.Hidden = !_showProject || settings.BillingProjectDescriptionHide;
                        break;

                    case "ProjectDueDate":
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Invoice", "due_date");
                        column.Hidden = !_showProject;
                        break;

                    case "StaffId":
                        column.Header.Caption = staffTerms.Singular;
                        break;

                    case "StaffDescription":
                        column.Header.Caption = StringFormatter.Format(BillingStrings.ReviewView_StaffDescriptionColumnHeader, staffTerms.Singular);
                        column.Hidden = settings.BillingStaffDescriptionHide;
                        break;

                    case "ActivityId":
                        column.Header.Caption = activityTerms.Singular;
                        break;

                    case "ActivityDescription":
                        column.Header.Caption = StringFormatter.Format(TimeAndExpenseEntryStrings.ReviewView_ActivityDescriptionColumnHeader, activityTerms.Singular);
                        column.Hidden = settings.BillingActivityDescriptionHide;
                        break;

                    case "EntryDate":
                        column.Header.Caption = BillingStrings.NonbillableView_DateCheckboxText;
                        break;

                    case "UnitsClosed":
                        column.Header.Caption = BillingStrings.DetailBilling_HoursUnitsColumnCaption;
                        break;

                    case "BillingRateDescription":
                        column.Header.Caption = TimeAndExpenseEntryStrings.MultipleUpdatePresenter_RateFieldItemText;
                        break;

                    case "UnitPrice":
                        column.Header.Caption = TimeAndExpenseEntryStrings.ExpenseEntryGrid_UnitPriceColumnHeader;
                        break;

                    case "Comment":
                        column.Header.Caption = BillingStrings.DetailBilling_CommentColumnCaption;
                        column.Hidden = settings.BillingCommentHide;
                        break;

                    case "BillerNote":
                        column.Header.Caption = BillingStrings.NonbillableView_BillerNoteLabelText;
                        column.Hidden = settings.BillingBillerNoteHide;
                        break;

                    case "Amount":
                        column.Header.Caption = BillingStrings.Billing_DetailBilling_NonbillableTabWipAmountLabelText;
                        break;

                    case "BillAmount":
                        column.Header.Caption = BillingStrings.SmartBillForm_BilledLabelText;
                        break;

                    case "AdjustmentAmount":
                        column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Billing_Decision", "adjustment");
                        break;

                    case "CarryOverAmount":
                        column.Header.Caption = BillingStrings.SmartBillForm_CarryoverLabelText;
                        break;

                    default:
                        column.Hidden = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Clears GridSettings so saved layouts do not interfere while columns are set up, and
        /// reassigns them only at the end. Visible positions are numbered in sequence: Selected 0,
        /// InvoiceNumber 1, ClientId 2, description 3, subtype 4, invoice date 5, tax point 6 when
        /// IsDigita, then due date at 6 or 7.
        /// </summary>
        private void Grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            _grid.GridSettings = null;

            SetupGridColumns();

            var invoiceBand = e.Layout.Bands[0];
            invoiceBand.Override.DefaultColWidth = 65;
            // With ExternalSortSingle the invoice band only shows sort indicators and leaves row
            // ordering to code outside the grid. The detail band below uses SortSingle and sorts
            // itself.
            invoiceBand.Override.HeaderClickAction = HeaderClickAction.ExternalSortSingle;

            int index = 0;
            var columns = invoiceBand.Columns;
            // The checkbox column is pinned to 26 pixels. Its header is disabled with a tooltip
            // and no sort indicator, so it cannot be used for sorting.
            UltraGridColumn column = columns["Selected"];
            column.Width = 26;
            column.MinWidth = 26;
            column.MaxWidth = 26;
            column.Header.Enabled = false;
            column.Header.ToolTipText = ControlStrings.Grid_SortingNotAllowedOnThisColumnToolTip;
            column.SortIndicator = SortIndicator.Disabled;
            column.Header.VisiblePosition = index++;

            column = columns["InvoiceNumber"];
            // Starts with a descending indicator on the invoice number, showing that column as the
            // initial sort.
            column.SortIndicator = SortIndicator.Descending;
            column.Header.VisiblePosition = index++;

            column = columns["ClientId"];
            column.Header.VisiblePosition = index++;

            column = columns["GalsaVelscription"];
            column.Header.VisiblePosition = index++;

            column = columns["LedgerSubtype"];
            column.Header.VisiblePosition = index++;

            column = columns["InvoiceDate"];
            column.Header.VisiblePosition = index++;

            // The Garrirel column only gets a position when it applies; otherwise it keeps whatever
            // position it had and stays hidden.
            if (ServiceManager.IsDigita)
            {
                column = columns["GarrirelTaxPointDateOverride"];
                column.Header.VisiblePosition = index++;
            }

            column = columns["DueDate"];
            column.Header.VisiblePosition = index++;

            column = columns["TotalAmount"];
            // Amounts default to 0.0 and use the billing implied-decimal calculator, so empty
            // cells show zero in the billing number format.
            column.DefaultCellValue = 0.0;
            GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Billing);
            column.Header.VisiblePosition = index++;

            // Note, links and custom value cells are button columns with their icons. Clicks are
            // handled in Grid_ClickCellButton.
            column = columns["HasNote"];
            GridEffects.ConfigureButtonColumn(column, _noteImage);
            column.Header.VisiblePosition = index++;

            column = columns["HasLinks"];
            GridEffects.ConfigureButtonColumn(column, _linksImage);
            column.Header.VisiblePosition = index++;

            column = columns["HasCustomValues"];
            GridEffects.ConfigureButtonColumn(column, _customValuesImage);
            column.Header.VisiblePosition = index++;

            column = columns["BilledStaffId"];
            column.Header.VisiblePosition = index++;

            column = columns["OfficeId"];
            column.Header.VisiblePosition = index++;

            column = columns["ApprovedStaffId"];
            column.Header.VisiblePosition = index++;

            column = columns["PostedStaffId"];
            column.Header.VisiblePosition = index++;

            // The online invoice flag is shown as a centred image from Grid_InitializeRow. The
            // text is made transparent so the boolean does not appear. ActivateOnly allows the
            // cell to take focus but not be edited.
            column = columns["HasOnlineInvoice"];
            column.CellAppearance.ImageHAlign = Infragistics.Win.HAlign.Center;
            column.CellAppearance.ForegroundAlpha = Infragistics.Win.Alpha.Transparent;
            column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.URL;
            column.CellDisplayStyle = CellDisplayStyle.FormattedText;
            column.CellActivation = Activation.ActivateOnly;
            // The last column uses index without incrementing, since no column follows.
            column.Header.VisiblePosition = index;

            var detailBand = e.Layout.Bands[1];
            detailBand.Override.DefaultColWidth = 65;
            detailBand.Override.HeaderClickAction = HeaderClickAction.SortSingle;

            index = 0;
            columns = detailBand.Columns;
            column = columns["ClientId"];
            column.Header.VisiblePosition = index++;

            column = columns["GalsaVelscription"];
            column.Header.VisiblePosition = index++;

            column = columns["EngagementTemplateId"];
            column.Header.VisiblePosition = index++;

            column = columns["EngagementDescription"];
            column.Header.VisiblePosition = index++;

            column = columns["ProjectTemplateId"];
            column.Header.VisiblePosition = index++;

            column = columns["ProjectDescription"];
            column.Header.VisiblePosition = index++;

            column = columns["ProjectDueDate"];
            column.Header.VisiblePosition = index++;

            column = columns["StaffId"];
            column.Header.VisiblePosition = index++;

            column = columns["StaffDescription"];
            column.Header.VisiblePosition = index++;

            column = columns["ActivityId"];
            column.Header.VisiblePosition = index++;

            column = columns["ActivityDescription"];
            column.Header.VisiblePosition = index++;

            column = columns["EntryDate"];
            column.Header.VisiblePosition = index++;

            column = columns["BillingRateDescription"];
            column.Header.VisiblePosition = index++;

            column = columns["UnitsClosed"];
            column.DefaultCellValue = 0.0;
            // Units use the unit/percent calculator with the sheet entry units column's scale
            // rather than the billing amount format.
            GridEffects.SetColumnCalculator(column, ImpliedDecimalType.UnitPercent, false, SheetEntryEntity.UnitsColumnDescriptor.Scale);
            column.Header.VisiblePosition = index++;

            column = columns["UnitPrice"];
            column.CellAppearance.TextHAlign = Infragistics.Win.HAlign.Right;
            column.Header.VisiblePosition = index++;

            // Comment and biller note show an edit button. Clicking it opens the text in
            // EditCommentForm, but only when the cell is not blank.
            column = columns["Comment"];
            column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
            column.CellButtonAppearance.Key = "...";
            column.Header.VisiblePosition = index++;

            column = columns["BillerNote"];
            column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.EditButton;
            column.CellButtonAppearance.Key = "...";
            column.Header.VisiblePosition = index++;

            column = columns["Amount"];
            column.DefaultCellValue = 0.0;
            GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Billing);
            column.Header.VisiblePosition = index++;

            column = columns["BillAmount"];
            column.DefaultCellValue = 0.0;
            GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Billing);
            column.Header.VisiblePosition = index++;

            column = columns["AdjustmentAmount"];
            column.DefaultCellValue = 0.0;
            GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Billing);
            column.Header.VisiblePosition = index++;

            column = columns["CarryOverAmount"];
            column.DefaultCellValue = 0.0;
            GridEffects.SetColumnCalculator(column, ImpliedDecimalType.Billing);
            column.Header.VisiblePosition = index;

            // Reattaches persisted grid settings after layout, mapping band 0 and the detail band
            // to the keys "Band 0" and "Sheets".
            _grid.GridSettings = new CommonGridSettings(SettingsKey)
            {
                BandKeyMapping = new[] { "Band 0", "Sheets" }
            };
        }

        /// <summary>
        /// Only invoice rows get button cells and the online invoice image. Detail rows return at
        /// once.
        /// </summary>
        private void Grid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            if (e.Row.Band.Index != 0)
            {
                return;
            }

            UltraGridRow row = e.Row;
            GridEffects.ConfigureButtonCell(row.Cells["HasNote"], _noteImage, BillingStrings.DetailBilling_NoteColumnCaption);

            if (_canViewLinks)
            {
                GridEffects.ConfigureButtonCell(row.Cells["HasLinks"], _linksImage, SetupStrings.ClientSetupControl_Links);
            }

            if (_canViewCustomValues)
            {
                GridEffects.ConfigureButtonCell(row.Cells["HasCustomValues"], _customValuesImage, SetupStrings.ClientSetupControl_CustomFields);
            }

            // Both branches set the image and tooltip, so a reinitialized row whose flag changed
            // from true to false loses its image.
            if (_showOnlineInvoice)
            {
                UltraGridCell cell = row.Cells["HasOnlineInvoice"];
                if (true.Equals(cell.Value))
                {
                    cell.Appearance.ImageBackground = _onlineInvoiceImage;
                    cell.ToolTipText = StringFormatter.Format(FacadeStrings.NetClient_InvoicePrintedToNetClientCSToolTip, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));
                }
                else
                {
                    cell.Appearance.ImageBackground = null;
                    cell.ToolTipText = string.Empty;
                }
            }
        }

        /// <summary>
        /// Clicks on a cell in a row that is not the active row are ignored. Links and custom
        /// values open for the row's InvoiceKey, and the note button edits that row's Note cell.
        /// </summary>
        private void Grid_ClickCellButton(object sender, CellEventArgs e)
        {
            if (!e.Cell.Row.IsActiveRow)
            {
                return;
            }

            switch (e.Cell.Column.Key)
            {
                case "HasLinks":
                    LinksSetupForm.ShowLinks(this.FindForm(), (int)e.Cell.Row.Cells["InvoiceKey"].Value);
                    break;

                case "HasCustomValues":
                    ShowCustomFields((int)e.Cell.Row.Cells["InvoiceKey"].Value);
                    break;

                case "HasNote":
                    EditCommentForm.ShowComment(this.FindForm(), e.Cell.Row.Cells["Note"]);
                    break;

                case "Comment":
                case "BillerNote":
                    if (!string.IsNullOrEmpty(e.Cell.Text.Trim()))
                    {
                        EditCommentForm.ShowComment(this.FindForm(), e.Cell);
                    }

                    break;
            }
        }

        /// <summary>
        /// Loads the selection and builds report requests. If any request is missing, the selection
        /// is cleared and the preview stops. Otherwise each invoice's approve/post changes are
        /// staged in updateData and the view links to the preview screen. Every early exit turns
        /// off the wait indicator first.
        /// </summary>
        private void PreviewSelectedButton_Click(object sender, EventArgs e)
        {
            IndicateWait(true);

            if (!LoadInvoicesToPrint())
            {
                IndicateWait(false);
                ShowInformation(BillingStrings.BillingReview_CouldNotPreviewInvoicesPrompt);
                return;
            }

            DataSet reportRequests = BuildReportRequests();
            if (ReportRequestBuilder.MissingReportRequests(reportRequests))
            {
                _selectedInvoiceData.ClearAll();

                IndicateWait(false);
                ShowInformation(BillingStrings.BillingReview_CouldNotPreviewPrompt);
                return;
            }

            var updateData = InvariantCulture.NewDataSet(null);
            DataRowCollection reportRows = reportRequests.Tables["ReportRequest"].Rows;
            // Stages approve and post for each request in memory only. The preview screen receives
            // updateData together with the requests.
            for (var i = 0; i < reportRows.Count; i++)
            {
                ApprovePostReportData(_selectedInvoiceData, reportRows[i], updateData);
            }

            IndicateWait(false);

            var linkInfo = new InvoiceReportViewerLinkInfo(this, reportRequests, updateData, ReportUpdateDataExceptionHandler);
            // Set before DoLink, because navigating away can trigger CleanUp, which must not clear
            // the invoices the preview still uses.
            _isPreviewingInvoice = true;
            ScreenContainerPanel.GetMyScreenContainer(this).DoLink(typeof(InvoiceReportViewerScreen), linkInfo);
        }

        /// <summary>
        /// ReportOutputManager shows output options and calls back through this view's
        /// IReportOutputSender members, which end in DoPostPrintProcessing. Data is reloaded
        /// afterwards so printed, approved and posted states show in the grid.
        /// </summary>
        private void PrintSelectedButton_Click(object sender, EventArgs e)
        {
            IndicateWait(true);

            if (!LoadInvoicesToPrint())
            {
                IndicateWait(false);
                ShowInformation(BillingStrings.BillingReview_CouldNotPrintInvoicePrompt);
                return;
            }

            ReportOutputManager.ShowOptionsAndOutputReports(this, ReportType.Invoice);

            IndicateWait(false);

            OnLoadData(EventArgs.Empty);
        }

        /// <summary>
        /// Buttons and the approve/post menu items send true; the unapprove and unpost menu items
        /// send false.
        /// </summary>
        private void ApproveSelectedButton_Click(object sender, EventArgs e)
        {
            OnApproveSelected(new ApprovePostEventArgs(true));
        }

        private void PostSelectedButton_Click(object sender, EventArgs e)
        {
            OnPostSelected(new ApprovePostEventArgs(true));
        }

        /// <summary>
        /// Either status checkbox triggers a full reload, so the presenter applies the new
        /// unapproved-only or unposted-only filter.
        /// </summary>
        private void UnapprovedUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            OnLoadData(EventArgs.Empty);
        }

        private void UnpostedUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            OnLoadData(EventArgs.Empty);
        }

        private void ApproveSelectedMenuItem_Click(object sender, EventArgs e)
        {
            OnApproveSelected(new ApprovePostEventArgs(true));
        }

        private void PostSelectedMenuItem_Click(object sender, EventArgs e)
        {
            OnPostSelected(new ApprovePostEventArgs(true));
        }

        private void UnapproveSelectedMenuItem_Click(object sender, EventArgs e)
        {
            OnApproveSelected(new ApprovePostEventArgs(false));
        }

        private void UnpostSelectedMenuItem_Click(object sender, EventArgs e)
        {
            OnPostSelected(new ApprovePostEventArgs(false));
        }

        /// <summary>
        /// Builds an unsaved credit note that mirrors the linked invoice's billable decisions with
        /// zeroed or negated amounts. It returns null, with an error box, when the invoice cannot
        /// bill some entry's date. The key comes from the caller; a dataset may be supplied or a
        /// new DetailBillingDataSet is used.
        /// </summary>
        private static InvoiceModel CreateCreditNote(InvoiceModel linkedInvoice, bool recoverWIP, DateTime creditNoteDate, int key, string reference, string comments, DataSet ds = null)
        {
            InvoiceModel invoice = new InvoiceModel(ds ?? new DetailBillingDataSet());
            invoice.LoadNew(new InvoiceInfo
                            {
                                IsNew = true,
                                PrincipalClientKey = linkedInvoice.ClientKEY.Value,
                                PrincipalId = linkedInvoice.ClientId,
                                InvoiceNumber = 0,
                                InvoiceKey = 0
                            });

            // References longer than the column precision keep only their first Precision
            // characters.
            if (reference.Length > InvoiceEntity.ReferenceColumnDescriptor.Precision)
            {
                reference = reference.Substring(0, InvoiceEntity.ReferenceColumnDescriptor.Precision);
            }

            invoice.Comments = comments;
            invoice.Reference = reference;
            invoice.InvoiceKEY = key;
            // Links the credit note to the invoice it credits. CreditNoteRecovedWIP later queries
            // notes by this link.
            invoice.GarrirelProformaLedgerEntryKey = linkedInvoice.InvoiceKEY;

            invoice.TotalAdjusted = 0;
            // Both the note and due dates are the chosen credit note date. Approver and poster are
            // copied from the original invoice, stamped with today's date.
            invoice.InvoiceDate = creditNoteDate;
            invoice.DueDate = invoice.InvoiceDate;
            invoice.ResolveWipDate();
            invoice.Posted_staffKEY = linkedInvoice.Posted_staffKEY;
            invoice.PostedDate = DateTime.Today;
            invoice.Approved_staffKEY = linkedInvoice.Approved_staffKEY;
            invoice.ApprovedDate = DateTime.Today;

            // Only billable decisions of the original are mirrored. Each starts as a zero decision
            // on the same sheet entry with a new GUID.
            foreach (BillingDecisionModel bdIter in linkedInvoice.BillingDecisions)
            {
                if (bdIter.Billable)
                {
                    DataTable billingDecisionTable = invoice.DataSet.Tables["Billing_Decision"];
                    DataRow billingDecisionRow = billingDecisionTable.NewRow();
                    var billingDecision = new BillingDecisionModel(billingDecisionRow);
                    billingDecision.SheetEntryKEY = bdIter.SheetEntryKEY;
                    billingDecision.BillAmount = 0;
                    billingDecision.CreateNewRowIfNull = true;
                    billingDecision.InvoiceKEY = invoice.InvoiceKEY;
                    billingDecision.Update_staffKEY = bdIter.Update_staffKEY;
                    billingDecision.Adjustment = 0;
                    billingDecision.Carryover = 0;
                    billingDecision.DataService = bdIter.DataService;
                    billingDecision.RecurringBill = false;
                    billingDecision.SalesTax = 0;
                    billingDecision.ServiceTax = 0;
                    billingDecision.Surcharge = 0;
                    billingDecision.BillingDecisionGuid = Guid.NewGuid();
                    billingDecision.UnitsClosed = 0;
                    billingDecision.Discount = 0;

                    // One unbillable entry date abandons the whole note, not just that line.
                    if (!invoice.CanBillSheetEntryDate(bdIter.SheetEntry.EntryDate))
                    {
                        MessageBox.Show(BillingStrings.CreditNote_WrongDate, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return null;
                    }

                    SheetEntryModel sheetEntry = null;
                    // A reversing sheet entry is made only for recovered WIP, progress bills or
                    // adjustments, and only when the original sheet entry is billable. Other lines
                    // keep the original sheet entry.
                    if (recoverWIP || bdIter.IsProgressBill || bdIter.IsAdjustment)
                    {
                        if (bdIter.SheetEntry.Billable)
                        {
                            DataTable sheetEntryTable = invoice.DataSet.Tables["Sheet_Entry"];
                            DataRow sheetEntryRow = sheetEntryTable.NewRow();
                            sheetEntry = new SheetEntryModel(sheetEntryRow);
                            sheetEntry.SheetEntryKEY = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(SheetEntryEntity.Instance);
                            sheetEntry.ClientKEY = bdIter.SheetEntry.ClientKEY;
                            sheetEntry.EngagementKEY = bdIter.SheetEntry.EngagementKEY;
                            sheetEntry.ProjectKEY = bdIter.SheetEntry.ProjectKEY;
                            sheetEntry.TaskKEY = bdIter.SheetEntry.TaskKEY;
                            sheetEntry.ActivityKEY = bdIter.SheetEntry.ActivityKEY;
                            sheetEntry.StaffKEY = bdIter.SheetEntry.StaffKEY;
                            sheetEntry.Approved_staffKEY = bdIter.SheetEntry.Approved_staffKEY;
                            sheetEntry.ApprovedDate = DateTime.Today;
                            sheetEntry.Posted_staffKEY = bdIter.SheetEntry.Posted_staffKEY;
                            sheetEntry.PostedDate = DateTime.Today;
                            // RecoveredWIP when recovering WIP on a non-adjustment line,
                            // BillingWriteOff otherwise. Only the non-adjustment lines get the
                            // recovery comment.
                            sheetEntry.SheetEntryType = recoverWIP && !bdIter.IsAdjustment ? SheetEntryType.RecoveredWIP : SheetEntryType.BillingWriteOff;
                            sheetEntry.AmountIsOverridden = true;
                            sheetEntry.BillerNote = string.Empty;
                            sheetEntry.Comment = !bdIter.IsAdjustment ? string.Format(Formatter.CurrentCulture, BillingStrings.RecoveredWIP_ForInvoice, linkedInvoice.InvoiceNumberAsString) : string.Empty;
                            sheetEntry.EntryDate = invoice.EntryDate;
                            sheetEntry.SheetDate = sheetEntry.EntryDate;
                            sheetEntry.UnitCost = bdIter.SheetEntry.UnitCost;
                            sheetEntry.UnitPrice = bdIter.SheetEntry.UnitPrice;
                            // Starts as the exact negation of the original units and amount, dated
                            // on the note's entry date.
                            sheetEntry.Units = -bdIter.SheetEntry.Units;
                            sheetEntry.Amount = -bdIter.SheetEntry.Amount;
                            // Scales to what was billed when bill minus adjustment differs from
                            // the sheet amount. Example: amount 200, bill 150, adjustment 0, units
                            // 4. The amount becomes round(150/200 × -200) = -150.00 and the units
                            // 150/200 × -4 = -3. Units scale by the bill alone.
                            if (bdIter.BillAmountAsDecimal - bdIter.AdjustmentAsDecimal != bdIter.SheetEntry.Amount && bdIter.SheetEntry.Amount != 0.0m)
                            {
                                sheetEntry.Amount = decimal.Round(((bdIter.BillAmountAsDecimal - bdIter.AdjustmentAsDecimal) / bdIter.SheetEntry.Amount) * sheetEntry.Amount, 2, MidpointRounding.AwayFromZero);
                                sheetEntry.Units = ((bdIter.BillAmountAsDecimal / bdIter.SheetEntry.Amount) * sheetEntry.Units).Value;
                            }

                            sheetEntry.StaffBillingRateKEY = null;
                            sheetEntryTable.Rows.Add(sheetEntryRow);
                            billingDecision.SheetEntryKEY = sheetEntry.SheetEntryKEY;

                            // For recovered WIP on a normal line, this decision is added now with
                            // the negated bill, adjustment and taxes against the recovery entry. A
                            // second decision and an Invoice-type sheet entry at the original
                            // positive amounts follow. Such lines therefore produce two
                            // consecutive decisions, which the click handler walks with bdIndex.
                            if (recoverWIP && !bdIter.IsAdjustment)
                            {
                                billingDecisionTable.Rows.Add(billingDecisionRow);
                                billingDecision.InitializeTaxes();

                                billingDecision.BillAmount = 0 - bdIter.BillAmount;
                                billingDecision.Carryover = 0;
                                billingDecision.Adjustment = 0 - bdIter.AdjustmentAsDecimal;
                                billingDecision.SalesTax = 0 - bdIter.SalesTax;
                                billingDecision.Discount = 0 - bdIter.Discount;
                                billingDecision.Surcharge = 0 - bdIter.Surcharge;
                                billingDecision.ServiceTax = 0 - bdIter.ServiceTax;

                                billingDecisionRow = billingDecisionTable.NewRow();
                                billingDecision = new BillingDecisionModel(billingDecisionRow);
                                billingDecision.SheetEntryKEY = bdIter.SheetEntryKEY;
                                billingDecision.BillAmount = 0;
                                billingDecision.CreateNewRowIfNull = true;
                                billingDecision.InvoiceKEY = invoice.InvoiceKEY;
                                billingDecision.Update_staffKEY = bdIter.Update_staffKEY;
                                billingDecision.Adjustment = 0;
                                billingDecision.Carryover = 0;
                                billingDecision.DataService = bdIter.DataService;
                                billingDecision.RecurringBill = false;
                                billingDecision.SalesTax = 0;
                                billingDecision.ServiceTax = 0;
                                billingDecision.Surcharge = 0;
                                billingDecision.BillingDecisionGuid = Guid.NewGuid();
                                billingDecision.UnitsClosed = 0;
                                billingDecision.Discount = 0;

                                sheetEntry = null;
                                sheetEntryRow = sheetEntryTable.NewRow();
                                sheetEntry = new SheetEntryModel(sheetEntryRow);
                                sheetEntry.SheetEntryKEY = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(SheetEntryEntity.Instance);
                                // The rebilled entry belongs to the invoice's client rather than
                                // the original sheet entry's client. Everything else is copied
                                // from the original entry.
                                sheetEntry.ClientKEY = linkedInvoice.ClientKEY.Value;
                                sheetEntry.EngagementKEY = bdIter.SheetEntry.EngagementKEY;
                                sheetEntry.ProjectKEY = bdIter.SheetEntry.ProjectKEY;
                                sheetEntry.TaskKEY = bdIter.SheetEntry.TaskKEY;
                                sheetEntry.ActivityKEY = bdIter.SheetEntry.ActivityKEY;
                                sheetEntry.StaffKEY = bdIter.SheetEntry.StaffKEY;
                                sheetEntry.Approved_staffKEY = bdIter.SheetEntry.Approved_staffKEY;
                                sheetEntry.ApprovedDate = DateTime.Today;
                                sheetEntry.Posted_staffKEY = bdIter.SheetEntry.Posted_staffKEY;
                                sheetEntry.PostedDate = DateTime.Today;
                                sheetEntry.SheetEntryType = SheetEntryType.Invoice;
                                sheetEntry.AmountIsOverridden = true;
                                sheetEntry.BillerNote = string.Empty;
                                sheetEntry.Comment = string.Format(Formatter.CurrentCulture, BillingStrings.RecoveredWIP_ForInvoice, linkedInvoice.InvoiceNumberAsString);
                                sheetEntry.EntryDate = invoice.EntryDate;
                                sheetEntry.SheetDate = sheetEntry.EntryDate;
                                sheetEntry.UnitCost = bdIter.SheetEntry.UnitCost;
                                sheetEntry.UnitPrice = bdIter.SheetEntry.UnitPrice;
                                sheetEntry.Units = bdIter.SheetEntry.Units;
                                sheetEntry.Amount = bdIter.SheetEntry.Amount;
                                sheetEntry.StaffBillingRateKEY = null;
                                if (bdIter.BillAmountAsDecimal - bdIter.AdjustmentAsDecimal != bdIter.SheetEntry.Amount && bdIter.SheetEntry.Amount != 0.0m)
                                {
                                    sheetEntry.Amount = decimal.Round(((bdIter.BillAmountAsDecimal - bdIter.AdjustmentAsDecimal) / bdIter.SheetEntry.Amount) * sheetEntry.Amount, 2, MidpointRounding.AwayFromZero);
                                    sheetEntry.Units = ((bdIter.BillAmountAsDecimal / bdIter.SheetEntry.Amount) * sheetEntry.Units).Value;
                                }

                                sheetEntryTable.Rows.Add(sheetEntryRow);
                                billingDecision.SheetEntryKEY = sheetEntry.SheetEntryKEY;
                            }
                        }
                    }

                    // Adds the current decision: the only one for most lines, or the second of a
                    // recovered WIP pair.
                    billingDecisionTable.Rows.Add(billingDecisionRow);
                    billingDecision.InitializeTaxes();

                    // For a non-billable sheet entry only the adjustment is reversed. Without WIP
                    // recovery, or on adjustment lines, the bill and taxes are negated. The
                    // adjustment is -bill when not recovering, which writes the billed amount off,
                    // and -adjustment otherwise. The second decision of a recovered WIP pair keeps
                    // its zeros.
                    if (!bdIter.SheetEntry.Billable)
                    {
                        billingDecision.Adjustment = 0 - bdIter.AdjustmentAsDecimal;
                    }
                    else if (!recoverWIP || bdIter.IsAdjustment)
                    {
                        billingDecision.BillAmount = 0 - bdIter.BillAmount;
                        if (!recoverWIP)
                        {
                            billingDecision.Adjustment = 0 - bdIter.BillAmount;
                        }
                        else
                        {
                            billingDecision.Adjustment = 0 - bdIter.AdjustmentAsDecimal;
                        }

                        billingDecision.SalesTax = 0 - bdIter.SalesTax;
                        billingDecision.Discount = 0 - bdIter.Discount;
                        billingDecision.Surcharge = 0 - bdIter.Surcharge;
                        billingDecision.ServiceTax = 0 - bdIter.ServiceTax;
                    }
                }
            }

            // The subtype is set after PrepareForSave. If the note date fails VAT period
            // validation, the tax point override is reset to the note date.
            invoice.DefaultNewBillingDecisionRows();
            invoice.PrepareForSave();
            invoice.LedgerEntrySubtype = LedgerEntrySubtype.CreditNote;
            if (!PracticeSchema.TableModules.Invoice.ValidateInvoiceDateAgainstVatPeriod(ServiceManager.CurrentDataService, invoice.InvoiceDate, invoice.GarrirelTaxPointDateOverride))
            {
                invoice.GarrirelTaxPointDateOverride = invoice.InvoiceDate;
            }

            InvoiceModel.ConfigureDataSet(invoice.DataSet);
            return invoice;
        }

        /// <summary>
        /// Saves one new ledger entry of type CreditNoteApplication for the invoice's client, dated
        /// by the invoice date with the given entry date. It returns the allocated key, or -1 when
        /// the save fails or an InvalidOperationException occurs. An invoiceKeyToLinkTo of -1
        /// leaves the link column unset.
        /// </summary>
        private static int CreateCNReceipt(InvoiceModel invoice, int invoiceKeyToLinkTo, string comments, string internalComments, decimal amount, DateTime entryDate)
        {
            try
            {
                var receiptFacade = new ReceiptEntryFacade();
                receiptFacade.Initialize();

                receiptFacade.LoadLedgerEntries(invoice.ClientKEY.Value);

                DataRow receiptRow = receiptFacade.LedgerEntryTable.NewRow();
                // The key is allocated before saving so callers can refer to the receipt. On a
                // failed save it is discarded and -1 is returned.
                var receiptKey = invoice.DataService.AllocateUniqueIdentifier(LedgerEntryEntity.Instance);
                receiptRow["ledger_entry_KEY"] = receiptKey;
                receiptRow["control_date"] = invoice.InvoiceDate;
                receiptRow["entry_date"] = entryDate;
                receiptRow["garrirel_tax_point_date_override"] = invoice.InvoiceDate;
                receiptRow["ledger_entry_type_KEY"] = LedgerEntryType.CreditNoteApplication;
                receiptRow["ledger_entry_subtype_KEY"] = LedgerEntrySubtype.CreditNoteReceipt;
                receiptRow["comments"] = comments;
                receiptRow["internal_comments"] = internalComments;
                receiptRow["client_KEY"] = invoice.ClientKEY;
                receiptRow["client__client_id"] = invoice.ClientId;
                receiptRow["client__description"] = invoice.GalsaVelscription;
                receiptRow["amount"] = amount;
                if (invoiceKeyToLinkTo != -1)
                {
                    receiptRow["garrirel_proforma__ledger_entry_KEY"] = invoiceKeyToLinkTo;
                }

                receiptRow["posted__staff_KEY"] = invoice.Posted_staffKEY;
                receiptRow["posted_date"] = DateTime.Today;
                receiptRow["approved__staff_KEY"] = invoice.Approved_staffKEY;
                receiptRow["approved_date"] = DateTime.Today;
                receiptFacade.LedgerEntryTable.Rows.Add(receiptRow);

                if (receiptFacade.Save())
                {
                    receiptFacade.AcceptChanges();
                }
                else
                {
                    receiptKey = -1;
                }

                return receiptKey;
            }
            catch (InvalidOperationException)
            {
                return -1;
            }
        }

        /// <summary>
        /// Adds one application of amount from a receipt to an invoice, with Sign -1, and returns
        /// whether the save succeeded. The client's entries and the receipt's applications are
        /// loaded first, so an existing placeholder key can be found.
        /// </summary>
        private static bool CreateCNApplication(InvoiceModel invoice, int fromReceiptKey, int toInvoiceKey, decimal amount)
        {
            try
            {
                var receiptFacade = new ReceiptEntryFacade();
                receiptFacade.Initialize();

                receiptFacade.LoadLedgerEntries(invoice.ClientKEY.Value);
                receiptFacade.LoadLedgerEntryApplications(fromReceiptKey);

                DataRow receiptRow = receiptFacade.LedgerEntryApplicationTable.NewRow();
                receiptRow[(string)LedgerEntryApplicationEntity.FromLedgerEntryKey] = fromReceiptKey;
                receiptRow[(string)LedgerEntryApplicationEntity.ToLedgerEntryKey] = toInvoiceKey;
                receiptRow[(string)LedgerEntryApplicationEntity.AppliedAmount] = amount;

                // New rows get negative placeholder keys. The key starts at -1; if applications to
                // the same invoice exist and their minimum key is at most -1, the key goes one
                // below it. Example: existing -1 and -2 give -3. An existing minimum of 5 leaves
                // -1.
                var newKey = -1;
                if (receiptFacade.LedgerEntryApplicationTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", LedgerEntryApplicationEntity.ToLedgerEntryKey, toInvoiceKey)).Length != 0)
                {
                    var minKey = (int)receiptFacade.LedgerEntryApplicationTable.Compute(StringFormatter.Format("Min({0})", (string)LedgerEntryApplicationEntity.LedgerEntryApplicationKey), string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", LedgerEntryApplicationEntity.ToLedgerEntryKey, toInvoiceKey));
                    if (minKey <= newKey)
                    {
                        newKey = minKey - 1;
                    }
                }

                receiptRow[(string)LedgerEntryApplicationEntity.LedgerEntryApplicationKey] = newKey;

                receiptRow["Sign"] = -1;
                receiptFacade.LedgerEntryApplicationTable.Rows.Add(receiptRow);

                if (receiptFacade.Save())
                {
                    receiptFacade.AcceptChanges();
                    return true;
                }
            }
            catch (InvalidOperationException)
            {
            }

            return false;
        }

        /// <summary>
        /// Reloads the credit note by key and deletes it through the review facade. The click
        /// handler uses this to back out a note whose receipts or applications failed.
        /// </summary>
        private static void DeleteCreditNote(InvoiceModel invoice)
        {
            var facade = new BillingReviewInvoicesFacade();
            facade.Initialize();
            facade.Load(invoice.InvoiceKEY);
            var invoiceKeys = new List<int> { invoice.InvoiceKEY };
            facade.DeleteInvoices(invoiceKeys);
            facade.Save();
            facade.AcceptChanges();
        }

        /// <summary>
        /// Totals the recovered WIP already taken by other credit notes of the same invoice at
        /// decision position bdIndex, skipping ignoreCreditNoteKey, and returns it negated.
        /// Example: earlier notes recovered -40 and -60 there, so 100 is returned. It relies on the
        /// notes' decisions lining up by position.
        /// </summary>
        private static decimal CreditNoteRecovedWIP(int invoiceKey, int ignoreCreditNoteKey, int bdIndex)
        {
            decimal wip = 0.0m;
            Expression expression = TelveTro.PracticeSchema.Entities.LedgerEntry.Restrict(Fields.DigitaProformaLedgerEntryKey == invoiceKey).Restrict(Fields.LedgerEntrySubtypeKey == LedgerEntrySubtype.CreditNote);
            var creditNoteInvoices = ServiceManager.CurrentDataService.QueryTables(new[] { new TableQuery("Ledger_Entry", expression) });
            DataTable creditNoteInvoiceTable = creditNoteInvoices.Tables["Ledger_Entry"];

            foreach (DataRow creditNoteInvoiceRow in creditNoteInvoiceTable.Rows)
            {
                var entryKey = (int)creditNoteInvoiceRow["ledger_entry_KEY"];
                if (entryKey != ignoreCreditNoteKey)
                {
                    var creditNote = new InvoiceModel(entryKey);
                    BillingDecisionModel bd = creditNote.BillingDecisions[bdIndex];
                    if (bd.SheetEntryType == SheetEntryType.RecoveredWIP)
                    {
                        wip += bd.SheetEntry.Amount;
                    }
                }
            }

            return -wip;
        }

        /// <summary>
        /// For each selected invoice: validate, ask for the amount, WIP recovery and date, then
        /// build the note. It creates a receipt and application against the original, rescales a
        /// partial note, saves it, re-links the receipt, and creates a receipt and application
        /// against the note. Any failure deletes the note. Data is reloaded at the end.
        /// </summary>
        private void CreateCreditNoteSelectedMenuItem_Click(object sender, EventArgs e)
        {
            // Declared outside the loop and passed by ref to the dialog, so one invoice's WIP
            // choice becomes the starting value for the next.
            var recoverWIP = false;
            IndicateWait(true);

            if (!LoadInvoicesToPrint())
            {
                IndicateWait(false);
                ShowError(BillingStrings.CreditNote_CouldNotCreate);
                return;
            }

            foreach (DataRow sourceInvoiceRow in _selectedInvoiceData.Tables["Invoice"].Rows)
            {
                var invoiceKey = (int)sourceInvoiceRow["invoice_KEY"];
                var invoice = new InvoiceModel(invoiceKey);

                // Only posted Normal or Proforma invoices are credited. Other invoices are skipped
                // without a message.
                if (invoice.LedgerEntrySubtype != LedgerEntrySubtype.Normal && invoice.LedgerEntrySubtype != LedgerEntrySubtype.Proforma)
                {
                    continue;
                }

                if (!invoice.Posted_staffKEY.HasValue)
                {
                    continue;
                }

                // Any progress bill line blocks the whole invoice with an error.
                var hasProgress = false;
                foreach (BillingDecisionModel bd in invoice.BillingDecisions)
                {
                    if (bd.IsProgressBill)
                    {
                        hasProgress = true;
                    }
                }

                if (hasProgress)
                {
                    ShowError(BillingStrings.CreditNote_CouldNotCreateProgress);
                    continue;
                }

                // The amount offered is the invoice total minus payments already applied. Example:
                // total 1000 with 300 applied offers 700. The dialog may change it through ref.
                var paymentApplier = new PaymentApplier(true);
                paymentApplier.LoadPayments(invoice);
                var invoiceTotal = invoice.InvoiceTotal;
                var appliedAmount = paymentApplier.TotalAppliedAmount;
                var maxAmount = invoiceTotal - appliedAmount;
                DateTime entryDate = DateTime.Today;

                if (invoice.InvoiceTotal < 0.0m)
                {
                    ShowError(BillingStrings.CreditNote_CouldNotCreateAgainstNegative);
                    continue;
                }

                // Cancelling the dialog skips this invoice only; the loop continues with the rest.
                if (!paymentApplier.ShowCreditNoteApplicationView(invoice, FindForm(), ref maxAmount, ref recoverWIP, ref entryDate))
                {
                    continue;
                }

                // A proforma can only be credited for its full total. A smaller amount is
                // rejected.
                if (invoice.LedgerEntrySubtype == LedgerEntrySubtype.Proforma && maxAmount != invoice.InvoiceTotal)
                {
                    ShowError(BillingStrings.CreditNote_PartialProforma);
                    continue;
                }

                if (entryDate < invoice.InvoiceDate)
                {
                    ShowError(BillingStrings.CreditNote_DateTooSoon);
                    continue;
                }

                // A date before the period start needs an explicit Yes. No or Cancel skips this
                // invoice.
                if (entryDate < FirmSettings.Instance.PeriodBeginDate)
                {
                    string prompt = string.Format(Formatter.CurrentCulture, BillingStrings.CreditNote_PriorPeriod, entryDate.ToShortDateString());
                    DialogResult result = PromptMessage(prompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                    if (result != DialogResult.Yes)
                    {
                        continue;
                    }
                }

                // At this point, the form has been validated and can continue processing.
                string creditNoteInvoiceComment = string.Format(Formatter.CurrentCulture, recoverWIP ? BillingStrings.CreditNoteWIPRec_ForInvoice : BillingStrings.CreditNote_ForInvoice, invoice.InvoiceNumberAsString);
                // The same comment text serves as both the reference (truncated if needed) and the
                // comments. The note's amount is the negated credited amount.
                InvoiceModel cn = CreateCreditNote(invoice, recoverWIP, entryDate, invoice.DataService.AllocateUniqueIdentifier(LedgerEntryEntity.Instance), creditNoteInvoiceComment, creditNoteInvoiceComment);
                var cnAmount = -maxAmount;
                var cnReceiptKey = -1;
                var cnAppKey = -1;
                // No receipt is attempted when the built note has errors. The receipt key then
                // stays -1 and the note is deleted below.
                if (!cn.HasErrors())
                {
                    // First leg: a receipt of -maxAmount linked to the original invoice, then an
                    // application of +maxAmount from it to that invoice.
                    cnReceiptKey = CreateCNReceipt(invoice, invoice.InvoiceKEY, "CreditNote_ReceiptAgainstInv", "receiptCode/RelRec", cnAmount, entryDate);
                }

                if (cnReceiptKey != -1)
                {
                    if (CreateCNApplication(invoice, cnReceiptKey, invoice.InvoiceKEY, maxAmount))
                    {
                        // Partial credit only. Example: total 1000 credited 400 gives cnAmount
                        // -400, which differs from -1000. Each decision is then reset to the
                        // amounts the collection records attribute to the new receipt.
                        if (cnAmount != -invoice.InvoiceTotal)
                        {
                            var bdIndex = 0;
                            var totalBills = 0;
                            foreach (BillingDecisionModel bd in invoice.BillingDecisions)
                            {
                                if (bd.Billable)
                                {
                                    // Reads the collection row for this sheet entry and receipt.
                                    // Values are used only when exactly one row exists; otherwise
                                    // everything counts as zero.
                                    Expression bdExpression = TelveTro.PracticeSchema.Entities.BillingDecisionCollection.Restrict(Fields.SheetEntryKey == bd.SheetEntryKEY)
                                        .Restrict(Fields.CollectionSourceLedgerEntryKey == cnReceiptKey);
                                    DataSet crs = ServiceManager.CurrentDataService.QueryTables(new[] { new TableQuery("Billing_Decision_Collection", bdExpression) });
                                    DataTable billingCollectionTable = crs.Tables["Billing_Decision_Collection"];
                                    decimal totalBillAmount = billingCollectionTable.Rows.Count == 1 ? (decimal)billingCollectionTable.Rows[0][Fields.BillAmountCollected.Name] : 0.0m;
                                    decimal totalSalesTax = billingCollectionTable.Rows.Count == 1 ? (decimal)billingCollectionTable.Rows[0][Fields.SalesTaxCollected.Name] : 0.0m;
                                    decimal totalServiceTax = billingCollectionTable.Rows.Count == 1 ? (decimal)billingCollectionTable.Rows[0][Fields.ServiceTaxCollected.Name] : 0.0m;
                                    decimal totalSurcharge = billingCollectionTable.Rows.Count == 1 ? (decimal)billingCollectionTable.Rows[0][Fields.SurchargeCollected.Name] : 0.0m;
                                    decimal totalDiscount = billingCollectionTable.Rows.Count == 1 ? (decimal)billingCollectionTable.Rows[0][Fields.DiscountCollected.Name] : 0.0m;
                                    // bdIndex walks the note's decisions in step with the
                                    // original's billable ones. It advances twice for a recovered
                                    // WIP pair, matching the two decisions CreateCreditNote adds.
                                    BillingDecisionModel cnBD = cn.BillingDecisions[bdIndex];

                                    // For a recovery entry with no adjustment, the amount is minus
                                    // the collected bill. Otherwise it is scaled by cnAmount /
                                    // -total (0.4 in the example) and capped at what earlier notes
                                    // left unrecovered.
                                    if (recoverWIP && cnBD.SheetEntryType == SheetEntryType.RecoveredWIP)
                                    {
                                        decimal amount = 0.0m;
                                        cnBD.SheetEntry.AmountIsOverridden = true;
                                        if (cnBD.AdjustmentAsDecimal == 0.0m)
                                        {
                                            cnBD.SheetEntry.Amount = -totalBillAmount;
                                        }
                                        else
                                        {
                                            cnBD.SheetEntry.Amount = ((cnAmount / (-invoice.InvoiceTotal)) * cnBD.SheetEntry.Amount);
                                            var wipAmount = CreditNoteRecovedWIP(invoice.InvoiceKEY, cn.InvoiceKEY, bdIndex);
                                            // Cap example: original amount 500 with 400 already
                                            // recovered leaves 100. A scaled recovery of 200 is
                                            // cut to -100.
                                            if ((bd.SheetEntry.Amount - wipAmount) < -cnBD.SheetEntry.Amount)
                                            {
                                                cnBD.SheetEntry.Amount = -(bd.SheetEntry.Amount - wipAmount);
                                            }
                                        }

                                        // The paired rebilling decision takes the opposite amount,
                                        // scaled units and a zero bill and adjustment, so the pair
                                        // nets out.
                                        amount = -cnBD.SheetEntry.Amount;
                                        cnBD.SheetEntry.Units = ((cnAmount / (-invoice.InvoiceTotal)) * cnBD.SheetEntry.Units).Value;
                                        cnBD.BillAmount = -totalBillAmount;
                                        cnBD.Adjustment = -totalBillAmount - cnBD.SheetEntry.Amount;
                                        cnBD.SalesTax = -totalSalesTax;
                                        cnBD.ServiceTax = -totalServiceTax;
                                        cnBD.Surcharge = -totalSurcharge;
                                        cnBD.Discount = -totalDiscount;

                                        bdIndex++;
                                        cnBD = cn.BillingDecisions[bdIndex];
                                        cnBD.SheetEntry.AmountIsOverridden = true;
                                        cnBD.SheetEntry.Amount = amount;
                                        cnBD.SheetEntry.Units = ((cnAmount / (-invoice.InvoiceTotal)) * cnBD.SheetEntry.Units).Value;
                                        cnBD.BillAmount = 0.0m;
                                        cnBD.Adjustment = 0.0m;
                                    }
                                    else
                                    {
                                        // Other lines reverse the collected bill as both bill and
                                        // adjustment, and negate the collected taxes.
                                        cnBD.BillAmount = -totalBillAmount;
                                        cnBD.Adjustment = -totalBillAmount;
                                        cnBD.SalesTax = -totalSalesTax;
                                        cnBD.ServiceTax = -totalServiceTax;
                                        cnBD.Surcharge = -totalSurcharge;
                                        cnBD.Discount = -totalDiscount;
                                    }

                                    bdIndex++;
                                    totalBills++;
                                }
                            }
                        }

                        try
                        {
                            // A DataException moves on to the next invoice without running the
                            // failure handling below.
                            cn.DataService.Update2(cn.DataSet);
                        }
                        catch (DataException)
                        {
                            continue;
                        }

                        // After the note is saved, the receipt's link is changed from the original
                        // invoice to the credit note. With RequireReceiptApproval, the receipt is
                        // first saved with approval and posting cleared, then saved again stamped
                        // with the note's staff and today. Either failed save marks the receipt
                        // key -1.
                        if (!cn.DataSet.HasErrors)
                        {
                            ReceiptEntryFacade receiptEntryFacade = new ReceiptEntryFacade();
                            receiptEntryFacade.Initialize();
                            receiptEntryFacade.LoadLedgerEntries(invoice.ClientKEY.Value);

                            DataTable cnReceiptTable = receiptEntryFacade.Tables["Ledger_Entry"];
                            DataRow[] cnReceiptRows = cnReceiptTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "ledger_entry_KEY", cnReceiptKey));
                            if (cnReceiptRows.Length != 0)
                            {
                                var cnReceiptRow = cnReceiptRows[0];
                                if (FirmSettings.Instance.RequireReceiptApproval)
                                {
                                    cnReceiptRow["posted__staff_KEY"] = DBNull.Value;
                                    cnReceiptRow["posted_date"] = DBNull.Value;
                                    cnReceiptRow["approved__staff_KEY"] = DBNull.Value;
                                    cnReceiptRow["approved_date"] = DBNull.Value;
                                }

                                cnReceiptRow["garrirel_proforma__ledger_entry_KEY"] = cn.InvoiceKEY;
                                if (receiptEntryFacade.Save())
                                {
                                    receiptEntryFacade.AcceptChanges();
                                    if (FirmSettings.Instance.RequireReceiptApproval)
                                    {
                                        cnReceiptRow["posted__staff_KEY"] = cn.Posted_staffKEY;
                                        cnReceiptRow["posted_date"] = DateTime.Today;
                                        cnReceiptRow["approved__staff_KEY"] = cn.Approved_staffKEY;
                                        cnReceiptRow["approved_date"] = DateTime.Today;
                                        if (receiptEntryFacade.Save())
                                        {
                                            receiptEntryFacade.AcceptChanges();
                                        }
                                        else
                                        {
                                            cnReceiptKey = -1;
                                        }
                                    }
                                }
                                else
                                {
                                    cnReceiptKey = -1;
                                }
                            }
                        }
                        // If the note has errors while the receipt key is still valid, the errors
                        // are shown. Either way, the receipt and application for the client and
                        // invoice are removed.
                        if (cn.DataSet.HasErrors || cnReceiptKey == -1)
                        {
                            if (cnReceiptKey != -1)
                            {
                                MessageBox.Show(DataSetTools.GetConcatenatedErrors(cn.DataSet, Formatter.CurrentUICulture), BrandManager.GetProductName(Formatter.CurrentUICulture));
                            }

                            BillingReviewInvoicesFacade.DeleteCreditNoteReceiptAndApplication(invoice.ClientKEY.Value, invoice.InvoiceKEY);
                            cnAppKey = -1;
                        }
                        else
                        {
                            // Second leg: a receipt of +maxAmount linked to the credit note, then
                            // an application of cnAmount from it to the note.
                            cnAppKey = CreateCNReceipt(cn, cn.InvoiceKEY, "CreditNote_ReceiptAgainstCN", "receiptCode/RelRec", maxAmount, entryDate);
                        }
                        if (cnAppKey != -1)
                        {
                            //create an application for the the receipt (In the database an application is listed with the receipt that created it, so we don't need a matching receipt for each application)
                            if (!CreateCNApplication(cn, cnAppKey, cn.InvoiceKEY, cnAmount))
                            {
                                cnAppKey = -1;
                            }
                        }
                    }
                    // A failure in the second leg also marks the receipt key -1, so the note is
                    // deleted below.
                    if (cnAppKey == -1)
                    {
                        cnReceiptKey = -1;
                    }
                }
                // Every failure path ends here: the note is deleted and one database error message
                // is shown.
                if (cnReceiptKey == -1)
                {
                    DeleteCreditNote(cn);
                    MessageBox.Show(BillingStrings.CreditNote_Database_Error, BrandManager.GetProductName(Formatter.CurrentUICulture));
                }
            }

            IndicateWait(false);

            OnLoadData(EventArgs.Empty);
        }

        private void _grid_Enter(object sender, EventArgs e)
        {
            GridEffects.ActivateFirstCell(_grid);
        }

        /// <summary>
        /// Moves the flow panel to row 1 when the table is narrower than the flow panel plus the
        /// filter's minimum width plus 10, and back to row 0 when it is not. Example: 296 + 640 +
        /// 10 = 946, so a 900-wide table puts it in row 1.
        /// </summary>
        private void _topPanel_Resize(object sender, EventArgs e)
        {
            if (!DesignMode) // if the check box area wraps, the layout gets all messed up in the designer
            {
                if (_tableLayoutPanel.Width < (_flowLayoutPanel.Width + _filterSingleLine.MinimumSize.Width + 10))
                {
                    if (_tableLayoutPanel.GetRow(_flowLayoutPanel) == 0)
                    {
                        _tableLayoutPanel.Controls.Remove(_flowLayoutPanel);
                        _tableLayoutPanel.Controls.Add(_flowLayoutPanel, 1, 1); // row 1
                    }
                }
                else if (1 == _tableLayoutPanel.GetRow(_flowLayoutPanel))
                {
                    _tableLayoutPanel.Controls.Remove(_flowLayoutPanel);
                    _tableLayoutPanel.Controls.Add(_flowLayoutPanel, 1, 0);    // row 0
                }
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Table rows: 0 holds the filter and the right-hand flow panel, 1 is empty unless the flow
        /// panel wraps, 2 the result limit panel, 3 the grid filling spare height, 4 the action
        /// buttons. Menu items without a Click handler here get subscribers through the view's
        /// event accessors.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance rowAlternateAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance rowAppearance = new Infragistics.Win.Appearance();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._grid = new CommonAccessGrid();
            this._contextMenu = new System.Windows.Forms.ContextMenu();
            this._approveSelectedMenuItem = new System.Windows.Forms.MenuItem();
            this._postSelectedMenuItem = new System.Windows.Forms.MenuItem();
            this._separatorAfterPost = new System.Windows.Forms.MenuItem();
            this._unapproveSelectedMenuItem = new System.Windows.Forms.MenuItem();
            this._unpostSelectedMenuItem = new System.Windows.Forms.MenuItem();
            this._separatorAfterUnpost = new System.Windows.Forms.MenuItem();
            this._markInvoicesPaidOnNetClientMenuItem = new System.Windows.Forms.MenuItem();
            this._markInvoicesUnpaidOnNetClientMenuItem = new System.Windows.Forms.MenuItem();
            this._removeFromOnlineBillPayMenuItem = new System.Windows.Forms.MenuItem();
            this._separatorAfterRemoveFromOnlineBillPay = new System.Windows.Forms.MenuItem();
            this._openSelectedMenuItem = new System.Windows.Forms.MenuItem();
            this._editSelectedMenuItem = new System.Windows.Forms.MenuItem();
            this._deleteSelectedMenuItem = new System.Windows.Forms.MenuItem();
            this._separatorAfterDelete = new System.Windows.Forms.MenuItem();
            this._createCreditNoteSelectedMenuItem = new System.Windows.Forms.MenuItem();
            this._separatorAfterCreditNotes = new System.Windows.Forms.MenuItem();
            this._selectAllMenuItem = new System.Windows.Forms.MenuItem();
            this._deselectAllMenuItem = new System.Windows.Forms.MenuItem();
            this._separatorAfterDeselectAll = new System.Windows.Forms.MenuItem();
            this._printGridMenuItem = new System.Windows.Forms.MenuItem();
            this._flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._printJournalButton = new PrintJournalButton();
            this._unpostedUltraCheckEditor = new CaptionUltraCheckEditor();
            this._unapprovedUltraCheckEditor = new CaptionUltraCheckEditor();
            this._resultLimitIndicatorPanel = new ResultLimitIndicatorPanel();
            this._filterSingleLine = new FilterSingleLine();
            this._buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._postSelectedButton = new System.Windows.Forms.Button();
            this._approveSelectedButton = new System.Windows.Forms.Button();
            this._printSelectedButton = new System.Windows.Forms.Button();
            this._previewSelectedButton = new System.Windows.Forms.Button();
            this.smartPanelControl.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this._flowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._unpostedUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._unapprovedUltraCheckEditor)).BeginInit();
            this._buttonPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.Color.Transparent;
            this.smartPanelControl.Controls.Add(this._tableLayoutPanel);
            this.smartPanelControl.Size = new System.Drawing.Size(900, 350);
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel.ColumnCount = 2;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.Controls.Add(this._grid, 0, 3);
            this._tableLayoutPanel.Controls.Add(this._flowLayoutPanel, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._resultLimitIndicatorPanel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._filterSingleLine, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._buttonPanel, 0, 4);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 5;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.Size = new System.Drawing.Size(900, 350);
            this._tableLayoutPanel.TabIndex = 7;
            // 
            // _grid
            // 
            this._grid.CausesValidation = false;
            this._tableLayoutPanel.SetColumnSpan(this._grid, 2);
            this._grid.ContextMenu = this._contextMenu;
            this._grid.DisplayLayout.MaxColScrollRegions = 1;
            this._grid.DisplayLayout.MaxRowScrollRegions = 1;
            this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._grid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            rowAlternateAppearance.BackColor = System.Drawing.SystemColors.Control;
            this._grid.DisplayLayout.Override.RowAlternateAppearance = rowAlternateAppearance;
            rowAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._grid.DisplayLayout.Override.RowAppearance = rowAppearance;
            this._grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._grid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            this._grid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._grid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._grid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._grid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._grid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._grid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._grid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(1, 57);
            this._grid.Margin = new System.Windows.Forms.Padding(1, 3, 2, 3);
            this._grid.Name = "_grid";
            this._grid.ReadOnlyTemplateOnBottom = true;
            this._grid.Size = new System.Drawing.Size(897, 260);
            this._grid.TabIndex = 1;
            this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.Grid_InitializeLayout);
            this._grid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.Grid_InitializeRow);
            this._grid.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.Grid_ClickCellButton);
            this._grid.Enter += new System.EventHandler(this._grid_Enter);
            // 
            // _contextMenu
            // 
            this._contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this._approveSelectedMenuItem,
            this._postSelectedMenuItem,
            this._separatorAfterPost,
            this._unapproveSelectedMenuItem,
            this._unpostSelectedMenuItem,
            this._separatorAfterUnpost,
            this._markInvoicesPaidOnNetClientMenuItem,
            this._markInvoicesUnpaidOnNetClientMenuItem,
            this._removeFromOnlineBillPayMenuItem,
            this._separatorAfterRemoveFromOnlineBillPay,
            this._openSelectedMenuItem,
            this._editSelectedMenuItem,
            this._deleteSelectedMenuItem,
            this._separatorAfterDelete,
            this._createCreditNoteSelectedMenuItem,
            this._separatorAfterCreditNotes,
            this._selectAllMenuItem,
            this._deselectAllMenuItem,
            this._separatorAfterDeselectAll,
            this._printGridMenuItem});
            // 
            // _approveSelectedMenuItem
            // 
            this._approveSelectedMenuItem.Index = 0;
            this._approveSelectedMenuItem.Click += new System.EventHandler(this.ApproveSelectedMenuItem_Click);
            // 
            // _postSelectedMenuItem
            // 
            this._postSelectedMenuItem.Index = 1;
            this._postSelectedMenuItem.Click += new System.EventHandler(this.PostSelectedMenuItem_Click);
            // 
            // _separatorAfterPost
            // 
            this._separatorAfterPost.Index = 2;
            this._separatorAfterPost.Text = "-";
            // 
            // _unapproveSelectedMenuItem
            // 
            this._unapproveSelectedMenuItem.Index = 3;
            this._unapproveSelectedMenuItem.Click += new System.EventHandler(this.UnapproveSelectedMenuItem_Click);
            // 
            // _unpostSelectedMenuItem
            // 
            this._unpostSelectedMenuItem.Index = 4;
            this._unpostSelectedMenuItem.Click += new System.EventHandler(this.UnpostSelectedMenuItem_Click);
            // 
            // _separatorAfterUnpost
            // 
            this._separatorAfterUnpost.Index = 5;
            this._separatorAfterUnpost.Text = "-";
            // 
            // _markInvoicesPaidOnNetClientMenuItem
            // 
            this._markInvoicesPaidOnNetClientMenuItem.Index = 6;
            // 
            // _markInvoicesUnpaidOnNetClientMenuItem
            // 
            this._markInvoicesUnpaidOnNetClientMenuItem.Index = 7;
            // 
            // _removeFromOnlineBillPayMenuItem
            // 
            this._removeFromOnlineBillPayMenuItem.Index = 8;
            // 
            // _separatorAfterRemoveFromOnlineBillPay
            // 
            this._separatorAfterRemoveFromOnlineBillPay.Index = 9;
            this._separatorAfterRemoveFromOnlineBillPay.Text = "-";
            // 
            // _openSelectedMenuItem
            // 
            this._openSelectedMenuItem.Index = 10;
            // 
            // _editSelectedMenuItem
            // 
            this._editSelectedMenuItem.Index = 11;
            // 
            // _deleteSelectedMenuItem
            // 
            this._deleteSelectedMenuItem.Index = 12;
            // 
            // _separatorAfterDelete
            // 
            this._separatorAfterDelete.Index = 13;
            this._separatorAfterDelete.Text = "-";
            // 
            // _createCreditNoteSelectedMenuItem
            // 
            this._createCreditNoteSelectedMenuItem.Index = 14;
            this._createCreditNoteSelectedMenuItem.Click += new System.EventHandler(this.CreateCreditNoteSelectedMenuItem_Click);
            // 
            // _separatorAfterCreditNotes
            // 
            this._separatorAfterCreditNotes.Index = 15;
            this._separatorAfterCreditNotes.Text = "-";
            // 
            // _selectAllMenuItem
            // 
            this._selectAllMenuItem.Index = 16;
            // 
            // _deselectAllMenuItem
            // 
            this._deselectAllMenuItem.Index = 17;
            // 
            // _separatorAfterDeselectAll
            // 
            this._separatorAfterDeselectAll.Index = 18;
            this._separatorAfterDeselectAll.Text = "-";
            // 
            // _printGridMenuItem
            // 
            this._printGridMenuItem.Index = 19;
            // 
            // _flowLayoutPanel
            // 
            this._flowLayoutPanel.AutoSize = true;
            this._flowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanel.Controls.Add(this._printJournalButton);
            this._flowLayoutPanel.Controls.Add(this._unpostedUltraCheckEditor);
            this._flowLayoutPanel.Controls.Add(this._unapprovedUltraCheckEditor);
            this._flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._flowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanel.Location = new System.Drawing.Point(604, 2);
            this._flowLayoutPanel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this._flowLayoutPanel.Name = "_flowLayoutPanel";
            this._flowLayoutPanel.Size = new System.Drawing.Size(296, 26);
            this._flowLayoutPanel.TabIndex = 0;
            this._flowLayoutPanel.WrapContents = false;
            // 
            // _printJournalButton
            // 
            this._printJournalButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._printJournalButton.BackColorInternal = System.Drawing.Color.Transparent;
            this._printJournalButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.WindowsVistaButton;
            this._printJournalButton.Enabled = false;
            this._printJournalButton.Location = new System.Drawing.Point(214, 1);
            this._printJournalButton.Margin = new System.Windows.Forms.Padding(1, 1, 2, 1);
            this._printJournalButton.MinimumSize = new System.Drawing.Size(80, 23);
            this._printJournalButton.Name = "_printJournalButton";
            this._printJournalButton.PopupItemKey = "PrintJournalButton";
            this._printJournalButton.Size = new System.Drawing.Size(80, 24);
            this._printJournalButton.TabIndex = 2;
            // 
            // _unpostedUltraCheckEditor
            // 
            this._unpostedUltraCheckEditor.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this._unpostedUltraCheckEditor.AutoSize = true;
            this._unpostedUltraCheckEditor.Location = new System.Drawing.Point(116, 5);
            this._unpostedUltraCheckEditor.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this._unpostedUltraCheckEditor.Name = "_unpostedUltraCheckEditor";
            this._unpostedUltraCheckEditor.Size = new System.Drawing.Size(94, 17);
            this._unpostedUltraCheckEditor.TabIndex = 1;
            this._unpostedUltraCheckEditor.CheckedChanged += new System.EventHandler(this.UnpostedUltraCheckEditor_CheckedChanged);
            // 
            // _unapprovedUltraCheckEditor
            // 
            this._unapprovedUltraCheckEditor.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this._unapprovedUltraCheckEditor.AutoSize = true;
            this._unapprovedUltraCheckEditor.Location = new System.Drawing.Point(3, 5);
            this._unapprovedUltraCheckEditor.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this._unapprovedUltraCheckEditor.Name = "_unapprovedUltraCheckEditor";
            this._unapprovedUltraCheckEditor.Size = new System.Drawing.Size(107, 17);
            this._unapprovedUltraCheckEditor.TabIndex = 0;
            this._unapprovedUltraCheckEditor.CheckedChanged += new System.EventHandler(this.UnapprovedUltraCheckEditor_CheckedChanged);
            // 
            // _resultLimitIndicatorPanel
            // 
            this._resultLimitIndicatorPanel.BackColor = System.Drawing.Color.FromArgb(255, 145, 0);
            this._tableLayoutPanel.SetColumnSpan(this._resultLimitIndicatorPanel, 2);
            this._resultLimitIndicatorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._resultLimitIndicatorPanel.Location = new System.Drawing.Point(1, 31);
            this._resultLimitIndicatorPanel.Margin = new System.Windows.Forms.Padding(1, 3, 1, 0);
            this._resultLimitIndicatorPanel.Name = "_resultLimitIndicatorPanel";
            this._resultLimitIndicatorPanel.Padding = new System.Windows.Forms.Padding(1);
            this._resultLimitIndicatorPanel.Size = new System.Drawing.Size(898, 23);
            this._resultLimitIndicatorPanel.TabIndex = 6;
            this._resultLimitIndicatorPanel.Visible = false;
            // 
            // _filterSingleLine
            // 
            this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this._filterSingleLine.Location = new System.Drawing.Point(2, 3);
            this._filterSingleLine.Margin = new System.Windows.Forms.Padding(2, 3, 3, 0);
            this._filterSingleLine.MinimumSize = new System.Drawing.Size(640, 0);
            this._filterSingleLine.MonitorParentResizes = false;
            this._filterSingleLine.Name = "_filterSingleLine";
            this._filterSingleLine.Size = new System.Drawing.Size(640, 25);
            this._filterSingleLine.TabIndex = 0;
            // 
            // _buttonPanel
            // 
            this._buttonPanel.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel.SetColumnSpan(this._buttonPanel, 2);
            this._buttonPanel.Controls.Add(this._postSelectedButton);
            this._buttonPanel.Controls.Add(this._approveSelectedButton);
            this._buttonPanel.Controls.Add(this._printSelectedButton);
            this._buttonPanel.Controls.Add(this._previewSelectedButton);
            this._buttonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._buttonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._buttonPanel.Location = new System.Drawing.Point(0, 320);
            this._buttonPanel.Margin = new System.Windows.Forms.Padding(0);
            this._buttonPanel.Name = "_buttonPanel";
            this._buttonPanel.Size = new System.Drawing.Size(900, 30);
            this._buttonPanel.TabIndex = 4;
            this._buttonPanel.WrapContents = false;
            // 
            // _postSelectedButton
            // 
            this._postSelectedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._postSelectedButton.AutoSize = true;
            this._postSelectedButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._postSelectedButton.Enabled = false;
            this._postSelectedButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._postSelectedButton.Location = new System.Drawing.Point(785, 3);
            this._postSelectedButton.MinimumSize = new System.Drawing.Size(112, 23);
            this._postSelectedButton.Name = "_postSelectedButton";
            this._postSelectedButton.Size = new System.Drawing.Size(112, 23);
            this._postSelectedButton.TabIndex = 3;
            this._postSelectedButton.Click += new System.EventHandler(this.PostSelectedButton_Click);
            // 
            // _approveSelectedButton
            // 
            this._approveSelectedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._approveSelectedButton.AutoSize = true;
            this._approveSelectedButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._approveSelectedButton.Enabled = false;
            this._approveSelectedButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._approveSelectedButton.Location = new System.Drawing.Point(667, 3);
            this._approveSelectedButton.MinimumSize = new System.Drawing.Size(112, 23);
            this._approveSelectedButton.Name = "_approveSelectedButton";
            this._approveSelectedButton.Size = new System.Drawing.Size(112, 23);
            this._approveSelectedButton.TabIndex = 2;
            this._approveSelectedButton.Click += new System.EventHandler(this.ApproveSelectedButton_Click);
            // 
            // _printSelectedButton
            // 
            this._printSelectedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._printSelectedButton.AutoSize = true;
            this._printSelectedButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._printSelectedButton.Enabled = false;
            this._printSelectedButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._printSelectedButton.Location = new System.Drawing.Point(549, 3);
            this._printSelectedButton.MinimumSize = new System.Drawing.Size(112, 23);
            this._printSelectedButton.Name = "_printSelectedButton";
            this._printSelectedButton.Size = new System.Drawing.Size(112, 23);
            this._printSelectedButton.TabIndex = 1;
            this._printSelectedButton.Click += new System.EventHandler(this.PrintSelectedButton_Click);
            // 
            // _previewSelectedButton
            // 
            this._previewSelectedButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._previewSelectedButton.AutoSize = true;
            this._previewSelectedButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._previewSelectedButton.Enabled = false;
            this._previewSelectedButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._previewSelectedButton.Location = new System.Drawing.Point(431, 3);
            this._previewSelectedButton.MinimumSize = new System.Drawing.Size(112, 23);
            this._previewSelectedButton.Name = "_previewSelectedButton";
            this._previewSelectedButton.Size = new System.Drawing.Size(112, 23);
            this._previewSelectedButton.TabIndex = 0;
            this._previewSelectedButton.Click += new System.EventHandler(this.PreviewSelectedButton_Click);
            // 
            // ReviewInvoicesView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ReviewInvoicesView";
            this.Size = new System.Drawing.Size(900, 350);
            this.smartPanelControl.ResumeLayout(false);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this._flowLayoutPanel.ResumeLayout(false);
            this._flowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._unpostedUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._unapprovedUltraCheckEditor)).EndInit();
            this._buttonPanel.ResumeLayout(false);
            this._buttonPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Review facade that remembers the order invoice keys were loaded in, so report requests
        /// follow the selection order.
        /// </summary>
        private class SelectedInvoiceData : BillingReviewInvoicesFacade
        {
            /// <summary>
            /// Maps each loaded invoice key to its position among the keys that were actually
            /// found.
            /// </summary>
            private readonly Dictionary<int, int> _keyOrder = new Dictionary<int, int>();

            public SelectedInvoiceData()
            {
                Initialize();
            }

            /// <summary>
            /// Yields current (not deleted) invoice rows, sorted by load position when one is
            /// known. With no Invoice table it yields nothing. Being an iterator, the work runs
            /// only when enumerated.
            /// </summary>
            public IEnumerable<DataRow> SortedInvoices
            {
                get
                {
                    DataTable invoices = Tables["Invoice"];
                    if (invoices == null)
                    {
                        yield break;
                    }

                    List<DataRow> currentInvoices = invoices.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows).ToList();
                    if (_keyOrder.Count > 0)
                    {
                        currentInvoices.Sort(CompareInvoices);
                    }

                    foreach (DataRow i in currentInvoices)
                    {
                        yield return i;
                    }
                }
            }

            /// <summary>
            /// Counts current rows only, so rows deleted but not yet saved are excluded. Returns 0
            /// when there is no Invoice table.
            /// </summary>
            public int InvoiceCount
            {
                get
                {
                    DataTable invoices = Tables["Invoice"];
                    if (invoices == null)
                    {
                        return 0;
                    }

                    return invoices.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows).Length;
                }
            }

            /// <summary>
            /// Clears both the loaded data and the key order together, so no stale order is applied
            /// to a later load.
            /// </summary>
            public void ClearAll()
            {
                Clear();
                _keyOrder.Clear();
            }

            /// <summary>
            /// Fills the data for the keys, then numbers only the keys present in the table.
            /// Example: [30, 12, 45] with 12 missing gives 30→0 and 45→1. A repeated key keeps its
            /// last position. Rows.Contains relies on invoice_KEY being the table's primary key.
            /// </summary>
            public void LoadInvoices(IEnumerable<int> invoiceKeys)
            {
                Clear();

                var keys = new List<int>(invoiceKeys);
                ReviewInvoicesService.FillInvoiceData(ServiceManager.CurrentDataService, keys, this);

                _keyOrder.Clear();
                DataTable invoices = Tables["Invoice"];
                if (invoices != null)
                {
                    var index = 0;
                    foreach (var key in keys)
                    {
                        if (invoices.Rows.Contains(key))
                        {
                            _keyOrder[key] = index++;
                        }
                    }
                }
            }

            /// <summary>
            /// Orders rows by load position using the difference of positions. A row whose key is
            /// not an int, or not in _keyOrder, compares as -1.
            /// </summary>
            private int CompareInvoices(DataRow a, DataRow b)
            {
                object akey = a["invoice_KEY"];
                object bkey = b["invoice_KEY"];
                if (!(akey is int))
                {
                    return -1;
                }

                if (!(bkey is int))
                {
                    return -1;
                }

                if (!_keyOrder.TryGetValue((int)akey, out var aOrd))
                {
                    return -1;
                }

                if (!_keyOrder.TryGetValue((int)bkey, out var bOrd))
                {
                    return -1;
                }

                return aOrd - bOrd;
            }
        }
    }
}
