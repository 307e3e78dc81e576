/*
 * Hosts the grid for entering receipts and adjustments. It binds to a ReceiptEntryFacade through
 * DataFacade and lays out the "Ledger_Entry" band from user preferences, translated captions,
 * privileges and optional hash-total summaries. Card submittal responses arrive from the shared
 * SubmittalManager. A swipe request is posted to launch a browser process; any other response
 * refreshes the status of the matching ledger entry and, when the response says so,
 * re-authenticates and posts a new submittal. Incomplete rows are handled by finding an empty
 * cell, prompting the user and then re-activating the cell through a posted delegate, so focus
 * moves only after the current event has finished.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Core.Facade.CreditCardProcessing;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.DataFilters;
using TelveTro.Practice.Presentation.OpenFirm;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.ReceiptEntry {
    public partial class ReceiptAdjustmentEntryGridBase :
        CommonAccessGrid, ITranslator {
        /// <summary>
        /// Data source of the grid and owner of the ledger entry table. It is assigned only through
        /// DataFacade, which also attaches and detaches the CSPaymentReceiptAdded handler.
        /// </summary>
        private ReceiptEntryFacade _facade;
        private ClientSearchTextBox _clientSearchTextBox;
        private InvoiceSearchTextBox _invoiceSearchTextBox;
        private CommonDropDownList _bankDropDownList;
        private CommonDropDownList _ledgerEntryTypeDropDownList;
        /// <summary>
        /// Passed to FillDefaultValues when GetDefaultValues builds the default values for a new
        /// row.
        /// </summary>
        private DateTime _controlDate;
        private DynamicallyBindable<bool>
            _ignoreCellChange =
                new DynamicallyBindable<bool>();

        private bool _userChangedData;
        private bool _dataChanged;
        /// <summary>
        /// Set by CheckForCompleteRow after its first check. While it stays true, later calls skip
        /// the search for an empty visible cell and only report whether the row can be left.
        /// </summary>
        private bool _checkedCompleteness;
        /// <summary>
        /// Raised only while CheckForCompleteRow or SetFocusToActiveCellHandler activates a cell
        /// and opens its editor, and lowered right after that.
        /// </summary>
        private bool _settingInvalidCell;
        private bool _validationCancelled;
        private bool _inActiveRowChange;
        private decimal _priorAmount;
        private bool _autoApplying;
        private ContextMenu _contextMenu;
        private MenuItem _printCreditCardReceiptMenuItem;
        private MenuItem _separatorMenuItem;
        private MenuItem _applyAllOpenCreditsMenuItem;
        private MenuItem _printGridMenuItem;
        private MenuItem _spellCheckMenuItem;
        private MenuItem _separateDeleteMenuItem;
        private MenuItem _deleteEntryMenuItem;
        private MenuItem _separateSubmittalOptionsMenuItem;
        private MenuItem _resubmitCreditCardMenuItem;
        private MenuItem _viewResultsMenuItem;
        private MenuItem _resolveCreditCardErrorMenuItem;
        private MenuItem _getTransactionResultsMenuItem;
        /// <summary>
        /// Cleared whenever the facade changes, so no row from the previous data source is held.
        /// </summary>
        private UltraGridRow _rowToBeUpdated;
        /// <summary>
        /// Stand-alone editors. Outside the designer the constructor gives each a data filter: the
        /// bank editor gets a BankAccountDataFilter, and the ledger entry type and application type
        /// editors each get a LedgerEntryTypeDataFilter.
        /// </summary>
        private UltraTextEditor _bankAccountIdEditor =
            new UltraTextEditor();

        private UltraTextEditor _ledgerEntryTypeIdEditor =
            new UltraTextEditor();

        private UltraTextEditor _applicationTypeIdEditor =
            new UltraTextEditor();

        /// <summary>
        /// Starts as false.
        /// </summary>
        private readonly DynamicallyBindable<bool>
            _isPrintPreviewingGrid =
                new DynamicallyBindable<bool>(false);

        private string _priorCellKey = String.Empty;
        
        private int _priorCellRowIndex = -1;
        /// <summary>
        /// The four images are loaded only outside Visual Studio. Because they are readonly and
        /// assigned nowhere else, they stay null when the grid is hosted in the designer.
        /// </summary>
        private readonly Image _postInvoiceImage;
        private readonly Image _approveInvoiceImage;
        private readonly Image _customFieldsActiveImage;
        private readonly Image _linksActiveImage;
        private DataRow _matchedInvoiceRow;
        private bool _clientKeyChangedByUser;
        private bool _isShowingCustomFieldsPrompt;
        private bool _isShowingLinksPrompt;
        private string _cellTextBeforeEnterEditMode;
        /// <summary>
        /// Tracks whether painting is suspended by the BeginUpdate and EndUpdate overrides;
        /// InBeginUpdateEndUpdateBlock exposes it.
        /// </summary>
        private bool _inBeginUpdateEndUpdateBlock;
        private bool _initializingRow;
        private bool _toggleActiveEvents;
        /// <summary>
        /// Key of the ledger entry whose swipe browser process was launched. A swipe response
        /// clears it, and HandleSwipe sets it again only after the launch returns no error, so it
        /// is null until a launch succeeds.
        /// </summary>
        private int? _swipeLedgerEntryKey;
        private UltraGridRow _creditCardRow;

        public ReceiptAdjustmentEntryGridBase() {
            // Designer-time construction stops after InitializeComponent. Everything below runs
            // only in the live application.
            _autoApplying = false;

            //This call is required by the Windows Form Designer.
            InitializeComponent();

            // suppress designer
            //
            if (!ZenlelixEnvironment.InVisualStudio) {
                // Client lookup filtered by the multi-office receipt entry privilege. The key, id
                // and description members name the ledger entry columns client_KEY,
                // client__client_id and client__description. The box is hidden but added to
                // Controls, so it exists as a child of the grid.
                _clientSearchTextBox = new ClientSearchTextBox {
                    FilterByOtherOfficeSecurityPrivilege =
                        Privileges.CSP_Data_Receipt_Enter_MOSO
                };
                _clientSearchTextBox.KeyMember = "client_KEY";
                _clientSearchTextBox.IdMember = "client__client_id";
                _clientSearchTextBox.DescriptionMember =
                    "client__description";
                // Turns off the active-only filter, so inactive clients can match as well.
                _clientSearchTextBox.FilterActiveOnly = false;
                _clientSearchTextBox.Visible = false;
                Controls.Add(_clientSearchTextBox);

                _invoiceSearchTextBox = new InvoiceSearchTextBox();
                // Typed text that matches no invoice is kept in the box rather than rejected.
                _invoiceSearchTextBox.AllowUnmatchedText = true;
                _invoiceSearchTextBox.Visible = false;
                Controls.Add(_invoiceSearchTextBox);

                _postInvoiceImage =
                    Loader.LoadImage("ReportViewerPostInvoice");
                _approveInvoiceImage =
                    Loader.LoadImage("ReportViewerApproveInvoice");
                _customFieldsActiveImage =
                    Loader.LoadImage(
                        "SetupReceiptAdjustmentCustomFields");
                _linksActiveImage =
                    Loader.LoadImage("SetupLinks");

                // Bank account and ledger entry type editors get their own filters. The
                // application type editor reuses the ledger entry type filter.
                _bankAccountIdEditor.DataFilter =
                    new BankAccountDataFilter();
                _ledgerEntryTypeIdEditor.DataFilter =
                    new LedgerEntryTypeDataFilter();
                _applicationTypeIdEditor.DataFilter =
                    new LedgerEntryTypeDataFilter();
                
                // The singleton raises responses for every subscriber.
                // SubmittalManager_ResponseReceived compares the caller with this grid, so
                // responses meant for other grids are ignored.
                SubmittalManager.Instance.ResponseReceived +=
                    SubmittalManager_ResponseReceived;
            }
        }

        public void UpdateSubmittalStatusIndicator(
            int ledgerEntryKey,
            SubmittalStatus status) {

            // Nothing to do until a data source has built the Ledger_Entry band.
            if (DisplayLayout == null ||
                !DisplayLayout.Bands.Exists(
                    "Ledger_Entry")) {

                return;
            }

            // Painting is suspended while a temporary filter narrows the rows. The EndUpdate at
            // the end resumes painting and clears the update-block flag.
            BeginUpdate();
            
            // The filter conditions on the key column are the band's live column filter, so the
            // temporary condition added below really hides other rows until it is removed.
            var conditions =
                DisplayLayout.Bands["Ledger_Entry"]
                    .ColumnFilters[
                        "ledger_entry_KEY"].
                    FilterConditions;

            // An Equals condition on ledger_entry_KEY makes GetFilteredInNonGroupByRows return
            // only this entry's rows. Keeping the returned condition lets exactly this one be
            // removed later, so any other conditions on that column stay in place.
            var tempCondition =
                conditions.Add(
                    FilterComparisionOperator.Equals,
                    ledgerEntryKey);

            // need to find row with row.ActiveRow.ListObject.Row.RowState == DataRowState.Unchanged
            // otherwise an exception will be thrown in UpdateCreditCardColumns when calling _facade.LoadLedgerEntry
            var rows =
                Rows.GetFilteredInNonGroupByRows();

            if (rows.Length > 0) {
                int index = 0;
                var foundUnchanged = false;
                // The loop never stops early, so index ends on the last row that is not the
                // template add row. For rows [add row, entry row], index ends at 1 and
                // foundUnchanged is true. If the only filtered row is the add row, index stays 0
                // and foundUnchanged stays false. Despite its name, foundUnchanged records only
                // that such a row exists, not its RowState.
                for (int j = 0; j < rows.Length; ++j) {
                    if (rows[j].IsAddRow == false) {
                        index = j;
                        foundUnchanged = true;
                    }
                }

                // The row's list object is expected to be a DataRowView. Any other list object
                // gives null, and both branches below are skipped.
                DataRow ledgerEntryRow =
                    (rows[index].ListObject as DataRowView)?.Row;

                // An unchanged row is reloaded from the facade by key. A row with pending edits
                // gets only its submittal_status_KEY written, which leaves the user's other edits
                // untouched.
                if (ledgerEntryRow?.RowState == DataRowState.Unchanged) {
                    _facade.LoadLedgerEntry(ledgerEntryKey);
                }
                else if (ledgerEntryRow != null) {
                    ledgerEntryRow[
                        "submittal_status_KEY"] =
                        status;
                }

                // The credit card columns' enabled state and the row selector icon are refreshed
                // only for a real entry row, never for the template add row.
                if (foundUnchanged) {
                    SetCreditCardColumnsEnableState(
                        rows[index]);
                    SetRowSelectorIcon(rows[index]);
                }
            }

            // Removing the temporary condition restores the previous filtering before painting
            // resumes.
            conditions.Remove(tempCondition);

            EndUpdate();
        } // UpdateSubmittalStatusIndicator()

        private void HandleSwipe(SubmittalEventArgs e) {
            // The grid takes focus before the external swipe process is started.
            Focus();

            // Starts the swipe browser process with the firm id from the license service plus the
            // client, GalsaVelscription, amount and order number carried by the event. A non-empty
            // returned string is an error message.
            var errorMessage =
                SecurePayBrowser.Instance.OpenSwipeCreditCardBrowserProcess(
                    PracticeLicenseService.LicenseServiceInstance
                        .FirmId,
                    e.ClientGuid,
                    e.ClientId,
                    e.GalsaVelscription,
                    e.Amount,
                    e.OrderNumber);

            // The null-conditional makes a null result compare as false, so a null and an empty
            // result both count as a successful launch.
            if (errorMessage?.Length > 0) {
                // The failure text is formatted with the branded payment name and the returned
                // error message.
                MessageBox.Show(
                    this,
                    StringFormatter.Format(
                        ReceiptEntryStrings
                            .ReceiptGrid_CreditCardService_FailedToLaunchWebBrowserForCreditCardSwipeMessage,
                        BrandManager.GetString(
                            "CS_Payment",
                            Formatter.CurrentUICulture),
                        errorMessage));

                return;
            }

            // Only a successful launch records the entry key. After a failure the key stays null,
            // as cleared by the response handler.
            _swipeLedgerEntryKey = e.LedgerEntryKey;
        }

        private void SubmittalManager_ResponseReceived(
            SubmittalEventArgs e,
            object caller) {

            // Only responses whose caller is this grid instance are handled.
            if (this == caller) {
                var creditCardSwipeLabel =
                    e.Label as
                    SwipeLabel;

                // A SwipeLabel means the response asks for a card swipe. The pending key is
                // cleared, and the launch is posted with BeginInvoke so it runs on the grid's UI
                // thread after this handler returns. No status update happens in that case.
                if (creditCardSwipeLabel != null) {
                    _swipeLedgerEntryKey = null;
                    BeginInvoke(
                        new Action<SubmittalEventArgs>(
                            HandleSwipe),
                        e);

                    return;
                }

                // Every non-swipe response updates the row's status first, including one that also
                // reports NotAuthenticated.
                UpdateSubmittalStatusIndicator(
                    e.LedgerEntryKey,
                    e.Status);

                // When the service reports that the session is not authenticated, the handler
                // re-authenticates with the stored access token and the last authorized user's
                // e-mail and name. On success it posts a new submittal for the same entry.
                if (e.NotAuthenticated) {
                    var pai =
                        new PracticeApplicationInformation();
                    var accessToken =
                        pai.AccessToken;

                    // Without a stored access token there is nothing to authenticate with, so the
                    // response is dropped without a message.
                    if (String.IsNullOrEmpty(accessToken)) {
                        return;
                    }

                    string message;

                    if (CreditCardService.Instance.Authenticate(
                            PracticeLicenseService
                                .LicenseServiceInstance
                                .FirmId,
                            accessToken,
                            OpenFirmForm.LastUserEmailAuthorized,
                            OpenFirmForm.AuthorizedUserFirstName,
                            OpenFirmForm.AuthorizedUserLastName,
                            out message)) {

                        // Rows.Find looks the entry up by the table's primary key. If the entry is
                        // no longer in the table, no new submittal is posted.
                        DataRow selectedLedgerEntryRow =
                            DataFacade
                                .LedgerEntryTable.Rows.Find(
                                    e.LedgerEntryKey);

                        if (selectedLedgerEntryRow != null) {
                            // Posted rather than called, so the submittal starts after this
                            // handler has finished. The original label is passed along with the
                            // row.
                            BeginInvoke(
                                new RunCsPaymentSubmittalDelegate
                                    (RunCreditCardSubmittal),
                                    selectedLedgerEntryRow,
                                    e.Label);
                        }
                    }
                    else {
                        // On failure the service's message is shown as an error, titled with the
                        // product name.
                        MessageBox.Show(
                            this,
                            message,
                            BrandManager.GetProductName(
                                Formatter.CurrentUICulture),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    }
                }
            }
        } // SubmittalManager_ResponseReceived()

        public override void BeginUpdate() {
            // Raised before the base call and lowered after the base EndUpdate, so the flag is
            // true for the whole time painting is suspended. It is a plain bool, so the first
            // EndUpdate clears it whatever the nesting depth.
            _inBeginUpdateEndUpdateBlock = true;
            base.BeginUpdate();
        }

        public override void EndUpdate(bool invalidate) {
            base.EndUpdate(invalidate);
            _inBeginUpdateEndUpdateBlock = false;
        }

        public bool InBeginUpdateEndUpdateBlock {
            get { return _inBeginUpdateEndUpdateBlock; }
        }

        public void InvokeBeginUpdate() {
            // Goes through the BeginUpdate override, so InBeginUpdateEndUpdateBlock becomes true.
            BeginUpdate();
        }

        public void InvokeEndUpdate() {
            EndUpdate();
        }

        /// <summary>
        /// Browsable so the list can be assigned from the designer's property grid. The grid only
        /// stores the reference.
        /// </summary>
        [Browsable(true)]
        public CommonDropDownList BankAccountList {
            get { return _bankDropDownList; }
            set { _bankDropDownList = value; }
        }

        [Browsable(true)]
        public CommonDropDownList LedgerEntryTypeList {
            get { return _ledgerEntryTypeDropDownList; }
            set { _ledgerEntryTypeDropDownList = value; }
        }

        public DateTime ControlDate {
            get { return _controlDate; }
            set { _controlDate = value; }
        }

        public ReceiptEntryFacade DataFacade {
            get { return _facade; }
            set {
                // Assigning the facade that is already set does nothing, so the handler is never
                // attached twice.
                if (_facade != value) {
                    // dereference the old DataFacade holder
                    if (value == null && _facade != null) {
                        // Clearing the facade to null detaches the receipt-added handler from the
                        // facade being dropped.
                        _facade.CSPaymentReceiptAdded -=
                            CSPaymentReceiptAdded;
                    }

                    _facade = value;
                    // The facade itself becomes the grid's DataSource, so the grid's binding
                    // follows the facade.
                    DataSource = _facade;

                    // A row reference kept for a later update belongs to the previous data source,
                    // so it is dropped.
                    _rowToBeUpdated = null;

                    if (_facade != null) {
                        // The handler is attached to every non-null facade assigned here.
                        _facade.CSPaymentReceiptAdded +=
                            CSPaymentReceiptAdded;
                    }
                }
            }
        }

        public void PerformTranslation() {
            _applyAllOpenCreditsMenuItem.Text =
                ReceiptEntryStrings
                    .Grid_ContextMenu_ApplyAllOpenCreditsMenuItemText;
            _printGridMenuItem.Text =
                ReceiptEntryStrings
                    .Grid_ContextMenu_PrintGridMenuItemText;
            _printCreditCardReceiptMenuItem.Text =
                ReceiptEntryStrings
                    .Grid_ContextMenu_PrintCreditCardReceiptMenuItemText;
            _spellCheckMenuItem.Text =
                ReceiptEntryStrings
                    .Grid_ContextMenu_SpellCheckMenuItemText;
            _viewResultsMenuItem.Text =
                ReceiptEntryStrings
                    .Grid_ContextMenu_ViewResultsMenuItemText;
            _resolveCreditCardErrorMenuItem.Text =
                ReceiptEntryStrings
                    .Grid_ContextMenu_ResolveCommunicationIssueMenuItemText;
            _deleteEntryMenuItem.Text =
                ReceiptEntryStrings
                    .Grid_ContextMenu_DeleteEntryMenuItemText;
            _getTransactionResultsMenuItem.Text =
                ReceiptEntryStrings
                    .Grid_ContextMenu_GetTransactionResultsMenuItemText;

            // The base captions go on first, so the glossary captions set below are kept.
            TranslateGridColumns();

            // Band and data-column captions are set only once the grid is bound. Unbound, only the
            // row refresh at the end runs.
            if (DataSource != null) {
                var ledgerEntryBand =
                    DisplayLayout.Bands[
                        "Ledger_Entry"];

                // Bank and client id column headers take the firm's glossary terms in singular
                // form.
                ledgerEntryBand.Columns[
                        "bank_account_KEY"]
                    .Header
                    .Caption =
                        GlossaryTerms.Instance.GetGlossaryTerm(
                            CustomTerm.Bank)
                            .Singular;

                ledgerEntryBand.Columns[
                        "client__client_id"]
                    .Header
                    .Caption =
                        GlossaryTerms.Instance.GetGlossaryTerm(
                            CustomTerm.Client)
                            .Singular;

                var currentUiCulture =
                    Formatter.CurrentUICulture;

                // The DataTable's column captions are first set from the entity for the UI
                // culture. The loop below then overwrites each one with the base grid caption
                // looked up by table and column name, so the base value is the one left on the
                // data columns.
                DesktopEntityExtensions.SetCaptions(
                    currentUiCulture,
                    _facade.LedgerEntryTable,
                    LedgerEntryEntity.Instance);

                foreach (DataColumn dataColumn
                    in _facade.LedgerEntryTable.Columns) {
                    dataColumn.Caption =
                        GridUtilities.GetBaseGridCaptionValue(
                            dataColumn.Table.TableName,
                            dataColumn.ColumnName);
                }
            }

            // Refires InitializeRow for all rows and their descendants, so row-level text and
            // settings are rebuilt in the new language.
            Rows.Refresh(RefreshRow.FireInitializeRow, true);
        }

        public virtual void HandleUserPreferences() {
            if (DataSource != null) {
                // New entries are typed into a fixed add row at the top of the band.
                DisplayLayout.Override.AllowAddNew =
                    AllowAddNew.FixedAddRowOnTop;
                
                // Each summary added below is placed under its own column, which is passed as its
                // position column.
                SummaryPosition summaryPosition =
                    SummaryPosition.UseSummaryPositionColumn;
                
                UltraGridBand gridBand =
                    DisplayLayout.Bands[
                        "Ledger_Entry"];
                
                SummarySettingsCollection summaries =
                    gridBand.Summaries;
                
                SummarySettings bankHashCalc;

                // Privileges of the current user decide whether the Links and CustomField columns
                // can be shown.
                PrivilegesBase p =
                    ((ICommonDataService)ServiceManager
                            .CurrentDataService)
                        .Authorization
                        .Privileges;

                // Each known column key is configured from the user's preferences. Columns with
                // other keys keep their layout.
                foreach (UltraGridColumn column in
                    DisplayLayout.Bands[
                        "Ledger_Entry"].Columns) {
                    
                    switch (column.Key) {
                        // The three description columns are display-only: never a tab stop and
                        // never editable. Only their visibility follows the preferences.
                        case "bank_account__description":
                            column.TabStop = false;
                            column.Hidden =
                                UserPreferences
                                    .Instance.ReceiptEntryBankDescriptionHide;
                            column.CellActivation =
                                Activation.NoEdit;
                            break;

                        case "client__description":
                            column.TabStop = false;
                            column.Hidden =
                                UserPreferences
                                    .Instance.ReceiptEntryGalsaVelscriptionHide;
                            column.CellActivation =
                                Activation.NoEdit;
                            break;

                        case "ledger_entry_type__description":
                            column.TabStop = false;
                            column.Hidden =
                                UserPreferences
                                    .Instance.ReceiptEntryTypeDescriptionHide;
                            column.CellActivation =
                                Activation.NoEdit;
                            break;

                        case "bank_account_KEY":
                            column.TabStop =
                                !UserPreferences
                                    .Instance.ReceiptEntryBankSkip;
                            column.Hidden =
                                UserPreferences
                                    .Instance.ReceiptEntryBankHide;
                            
                            // Hash total pattern: when the preference is on, a custom summary is
                            // added once under a fixed key, and Exists stops a second copy on
                            // repeated calls. When it is off, any summary with that key is
                            // removed. Calling this method again after a preference change
                            // therefore switches the totals on or off.
                            if (UserPreferences
                                .Instance
                                .ReceiptEntryDisplayHashTotals) {

                                if (!summaries
                                    .Exists("BankHash")) {
                                    // The bank, client and type hash totals use
                                    // StringSummaryCalculator with a plain {0} format. Only the
                                    // client total is right-aligned.
                                    bankHashCalc =
                                        summaries.Add(
                                            "BankHash",
                                            SummaryType.Custom,
                                            new StringSummaryCalculator(
                                                0),
                                            column,
                                            summaryPosition,
                                            column);
                                    bankHashCalc.DisplayFormat =
                                        @"{0}";
                                }
                            }
                            else {
                                if (summaries.Exists(
                                    "BankHash")) {
                                    summaries.Remove(
                                        summaries[
                                            "BankHash"]);
                                }
                            }
                            break;

                        case "entry_date":
                            column.TabStop =
                                !UserPreferences
                                    .Instance.ReceiptEntryEntryDateSkip;
                            column.Hidden =
                                UserPreferences
                                    .Instance.ReceiptEntryEntryDateHide;
                            break;

                        case "client__client_id":
                            // Only the summary is handled for the client id column. Its tab stop
                            // and visibility are not changed here.
                            if (UserPreferences
                                .Instance
                                .ReceiptEntryDisplayHashTotals) {

                                if (!summaries
                                    .Exists("ClientHash")) {
                                    bankHashCalc =
                                        summaries.Add(
                                            "ClientHash",
                                            SummaryType.Custom,
                                            new StringSummaryCalculator(
                                                0),
                                            column,
                                            summaryPosition,
                                            column);
                                    bankHashCalc.DisplayFormat =
                                        @"{0}";
                                    bankHashCalc
                                        .Appearance.TextHAlign =
                                        HAlign.Right;
                                }
                            }
                            else {
                                if (summaries.Exists(
                                    "ClientHash")) {
                                    summaries.Remove(
                                        summaries[
                                            "ClientHash"]);
                                }
                            }
                            break;

                        case "ledger_entry_type_KEY":
                            // The type column's tab stop follows the preferences, but its
                            // visibility is not changed here.
                            column.TabStop =
                                !UserPreferences
                                    .Instance.ReceiptEntryLedgerEntryTypeSkip;

                            if (UserPreferences
                                .Instance
                                .ReceiptEntryDisplayHashTotals) {

                                if (!summaries.Exists(
                                    "TypeHash")) {
                                    bankHashCalc =
                                        summaries.Add(
                                            "TypeHash",
                                            SummaryType.Custom,
                                            new StringSummaryCalculator(
                                                0),
                                            column,
                                            summaryPosition,
                                            column);
                                    bankHashCalc.DisplayFormat =
                                        @"{0}";
                                }
                            }
                            else {
                                if (summaries.Exists(
                                    "TypeHash")) {
                                    summaries.Remove(
                                        summaries[
                                            "TypeHash"]);
                                }
                            }
                            break;

                        case "amount":
                            if (UserPreferences
                                .Instance
                                .ReceiptEntryDisplayHashTotals) {

                                // Currency columns get their totals from
                                // GridEffects.AddColumnHashCurrency, under the same keys that the
                                // else branch removes.
                                GridEffects
                                    .AddColumnHashCurrency(
                                        column,
                                        summaries,
                                        "AmountHash");
                            }
                            else {
                                if (summaries.Exists(
                                    "AmountHash")) {
                                    summaries.Remove(
                                        summaries[
                                            "AmountHash"]);
                                }
                            }
                            break;

                        case "live_closed_amount":
                            if (UserPreferences
                                .Instance
                                .ReceiptEntryDisplayHashTotals) {

                                GridEffects
                                    .AddColumnHashCurrency(
                                        column,
                                        summaries,
                                        "AppliedHash");
                            }
                            else {
                                if (summaries.Exists(
                                    "AppliedHash")) {
                                    summaries.Remove(
                                        summaries[
                                            "AppliedHash"]);
                                }
                            }
                            break;

                        case "reference":
                            column.TabStop =
                                !UserPreferences
                                    .Instance.ReceiptEntryReferenceSkip;
                            column.Hidden =
                                UserPreferences
                                    .Instance.ReceiptEntryReferenceHide;
                            break;

                        case "comments":
                            column.TabStop =
                                !UserPreferences
                                    .Instance.ReceiptEntryCommentSkip;
                            column.Hidden =
                                UserPreferences
                                    .Instance.ReceiptEntryCommentHide;
                            break;

                        case "InvoiceSearch":
                            column.TabStop =
                                !UserPreferences
                                    .Instance.ReceiptEntryInvoiceSearchSkip;
                            column.Hidden =
                                UserPreferences
                                    .Instance
                                    .ReceiptEntryInvoiceSearchHide;
                            break;

                        case "LinkColumn":
                            column.TabStop =
                                !UserPreferences
                                    .Instance.ReceiptEntryLinksSkip;
                            // Hidden either by preference or by a missing view role. With the
                            // preference off but no CSP_Data_Receipt_Links_View role, LinkColumn
                            // is still hidden.
                            column.Hidden =
                                UserPreferences
                                    .Instance.ReceiptEntryLinksHide ||
                                !
                                    p.HasRole(
                                        Privileges
                                            .CSP_Data_Receipt_Links_View);
                            break;

                        case "CustomField":
                            column.TabStop =
                                !UserPreferences
                                    .Instance.ReceiptEntryCustomFieldsSkip;
                            // Same rule as the links column, using the custom fields view role.
                            column.Hidden =
                                UserPreferences
                                    .Instance.ReceiptEntryCustomFieldsHide ||
                                !
                                    p.HasRole(
                                        Privileges
                                            .CSP_Data_Receipt_CustFields_View);
                            break;
                    }
                }

                // Refires InitializeRow, so existing rows pick up the changed column settings.
                Rows.Refresh(RefreshRow.FireInitializeRow);
            }
        }

        public bool CheckForCompleteRow() {
            // A row that can be left counts as complete, and further checks are marked as done.
            if (CanLeaveActiveRow()) {
                _checkedCompleteness = true;
                return true;
            }

            // Only the first failing check activates the first visible empty cell and opens its
            // editor and drop-down. Later failing calls just return false while the flag stays
            // set.
            if (!_checkedCompleteness) {
                foreach (UltraGridCell cell in
                    ActiveRow.Cells) {

                    // Empty means DBNull; a cell holding an empty string counts as filled. The
                    // break stops the search at the first such cell.
                    if (!cell.Column.Hidden &&
                        cell.Value == DBNull.Value) {
                        _settingInvalidCell = true;
                        cell.Activate();

                        // Edit mode and the drop-down are tried only when the cell can be edited.
                        // Otherwise the cell is just activated.
                        if (cell.CanEnterEditMode) {
                            PerformAction(UltraGridAction
                                .EnterEditMode);
                            PerformAction(UltraGridAction.DropDown);
                        }

                        _settingInvalidCell = false;
                        break;
                    }
                }
            }

            _checkedCompleteness = true;
            return false;
        }

        public void SetFocusToActiveCellHandler() {
            // Runs through the BeginInvoke posted by SetFocusToActiveCell. It re-activates the
            // current cell and, if the cell is editable, enters edit mode and opens its drop-down.
            if (ActiveRow != null && ActiveCell != null) {
                _settingInvalidCell = true;
                ActiveCell.Activate();

                if (ActiveCell.CanEnterEditMode) {
                    PerformAction(UltraGridAction.EnterEditMode);
                    PerformAction(UltraGridAction.DropDown);
                }

                _settingInvalidCell = false;
            }
        }

        public void SetFocusToEntry(Control parentControl) {
            if (DataSource != null) {
                Focus();

                // Adding is off when the band says No, or when the band says Default and the
                // layout says No. Then focus goes to the first existing row, if there is one.
                // Otherwise it goes to the first visible column of the template add row.
                if (Rows.Band.Override.AllowAddNew ==
                    AllowAddNew.No ||
                    (Rows.Band.Override.AllowAddNew ==
                     AllowAddNew.Default &&
                     DisplayLayout.Override.AllowAddNew ==
                     AllowAddNew.No)) {

                    if (Rows.Count > 0) {
                        Rows[0].Activate();
                    }
                }
                else {
                    // With column groups present, the first-visible-column lookup is skipped and
                    // focus stays on the grid only.
                    if (!HasColumnGroups()) {
                        Rows.TemplateAddRow.Cells[
                                DisplayLayout.Bands[
                                        "Ledger_Entry"]
                                    .GetFirstVisibleCol(
                                        ActiveColScrollRegion,
                                        false)]
                            .Activate();
                        PerformAction(UltraGridAction.DropDown);
                    }
                }
            }
        }

        public void SetFocusToActiveCell(Control parentControl) {
            var setFocusToActiveCellDelegate =
                new SetFocusToActiveCell(SetFocusToActiveCellHandler);

            // Posting through the parent's message queue delays the activation until the caller's
            // current work, such as a modal message box, has returned.
            parentControl.BeginInvoke(
                setFocusToActiveCellDelegate);
        }

        public void HandleIncompleteEntry(
            Control parentControl,
            bool setFocusToActiveCell = true) {

            // The active cell names the field in the prompt. Without one, the first empty required
            // cell of the active row is used.
            var activeCellCopy = ActiveCell;

            if (activeCellCopy == null) {
                activeCellCopy = GetFirstRequiredEmptyCell();
            }

            string prompt;
            // Falls back to the generic prompt when no cell is found or its column header has no
            // caption.
            if (activeCellCopy == null ||
                String.IsNullOrEmpty(
                    activeCellCopy.Column.Header.Caption)) {

                prompt =
                    ReceiptEntryStrings
                        .ReceiptAdjustmentEntryGridBase_IncompleteEntryGenericPrompt;
            }
            else {
                prompt =
                    StringFormatter.Format(
                        ReceiptEntryStrings
                            .ReceiptAdjustmentEntryGridBase_IncompleteEntryFieldPrompt,
                        activeCellCopy.Column.Header.Caption);
            }

            // The prompt is owned by the parent's form and titled with the product name.
            MessageBox.Show(
                parentControl.FindForm(),
                prompt,
                BrandManager.GetProductName(
                    Formatter.CurrentUICulture));

            // With setFocusToActiveCell false, the prompt is shown and focus is left where it is.
            if (setFocusToActiveCell) {
                SetFocusToActiveCell(parentControl);
            }
        }

        [CanBeNull]
        private UltraGridCell GetFirstRequiredEmptyCell() {
            // Returns null when there is no active row or it has no cells.
            var row = ActiveRow;

            if (row == null) {
                return null;
            }

            var rowCells = row.Cells;

            if (rowCells == null) {
                return null;
            }

            foreach (UltraGridCell gridCell in rowCells) {
                var columnKey = gridCell.Column.Key;

                // Six column keys count as required. Cells are checked in the row's cell order,
                // and the first DBNull one is returned, hidden columns included.
                // CheckForCompleteRow, by contrast, looks only at visible cells and at any column.
                if (columnKey == "control_date" ||
                    columnKey ==
                    "entry_date" ||
                    columnKey ==
                    "client_KEY" ||
                    columnKey ==
                    "ledger_entry_type_KEY" ||
                    columnKey ==
                    "amount" ||
                    columnKey ==
                    "bank_account_KEY") {

                    if (gridCell.Value == DBNull.Value) {
                        return gridCell;
                    }
                }
            }

            return null;
        }

        public static void AddBankAccountListControl(
            ControlCollection controls,
            CommonDropDownList bankList) {
            // Configures the list for the Bank_Account table through the shared drop-down manager,
            // shows the bank account id as display text and adds the list to the given collection.
            DropDownListManagerBase.Instance.Configure(
                bankList,
                "Bank_Account",
                true);
            bankList.DisplayMember =
                BankAccountEntity.BankAccountId;
            controls.Add(bankList);
        }

        protected virtual string PreviousEntryFilter {
            // Empty in this class; derived grids can override it.
            get { return ""; }
        }

        protected virtual DataRow GetDefaultValues() {
            // Default values for a new row come from the facade, based on the current ControlDate.
            return _facade.FillDefaultValues(_controlDate);
        }
    }
}
