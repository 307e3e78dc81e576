/*
 * Lets the user spread an invoice amount over the ledger entries listed in a grid or, in credit
 * note mode, edit one credit note's amount, recover-WIP flag and date. The host passes the invoice
 * row, facade, ledger dataset and flags to the constructor and can set the credit note and force
 * properties before the control loads. OnLoad fills the read-only fields, binds the grid to the
 * "Ledger_Entry" table and computes the open amount, which grid edits and auto-apply keep current.
 * OK, or a Yes answer while the form closes, runs ValidateAppliedAmount and then
 * UpdateApplications, which writes results into fields or the facade's application table.
 * _dialogResultSet records that a result was chosen, so the closing handler does nothing more
 * afterwards.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.DataFilters;
using TelveTro.Practice.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Billing.DetailBilling.Payment
{
    using ControlStrings = TelveTro.Practice.Controls.ControlStrings;

    public partial class PaymentApplicationScreen : ApplicationScreenBase
    {
        /// <summary>
        /// When true, closing goes straight to the save path without a prompt, and OnLoad disables
        /// the Cancel button.
        /// </summary>
        private bool _forceApplicationFix;
        /// <summary>
        /// A negative value means grid mode; any value of zero or more set before load switches
        /// OnLoad into credit note mode. For example, the default -1 gives grid mode and 0 gives
        /// credit note mode. After a successful save in that mode it holds the edited amount.
        /// </summary>
        private decimal _creditNoteAmount = -1.0M;
        /// <summary>
        /// Seeds the check box in OnLoad and receives its state back in UpdateApplications.
        /// </summary>
        private bool _creditNoteRecoverWIP;
        /// <summary>
        /// Seeds the calendar in OnLoad and receives the edited date back in UpdateApplications.
        /// </summary>
        private DateTime _creditNoteDate = DateTime.Today;
        /// <summary>
        /// True only while OnLoad assigns the grid's DataSource; Applications_GridSettingsSaving
        /// cancels any settings save raised in that window.
        /// </summary>
        private bool _settingGridDataSource;
        /// <summary>
        /// Set just before the form's DialogResult is assigned, so a closing event that follows
        /// returns early instead of prompting or validating a second time.
        /// </summary>
        private bool _dialogResultSet;
        /// <summary>
        /// Derived in OnLoad from _creditNoteAmount; picks the closing, validation and update
        /// branches.
        /// </summary>
        private bool _editCreditNote;

        /// <summary>
        /// Must hold a boxed decimal in "amount", since OnLoad casts it; "client_KEY" is looked up
        /// for the client description.
        /// </summary>
        private readonly DataRow _invoice;
        /// <summary>
        /// Bound to the grid, so it must contain a "Ledger_Entry" table whose rows become the grid
        /// rows.
        /// </summary>
        private readonly DataSet _dsLedgerEntry;
        /// <summary>
        /// Supplies LedgerEntryApplicationTable, the table UpdateApplications edits in grid mode.
        /// </summary>
        private readonly ReceiptEntryFacade _ReceiptEntryFacade;
        private readonly string _invoiceNumber;
        /// <summary>
        /// When true, the grid and Auto Apply button are disabled and closing always discards
        /// without a prompt.
        /// </summary>
        private readonly bool _disableAllControls;

        internal TableLayoutPanel TableLayoutPanelPaymentApplication
        {
            get { return _tableLayoutPanelPaymentApplication; }
        }

        /// <summary>
        /// Only stores its arguments before building the controls; nothing is read until OnLoad, so
        /// the credit note and force properties can still be set between construction and load.
        /// </summary>
        public PaymentApplicationScreen(DataRow invoice, ReceiptEntryFacade receiptEntryFacade, DataSet dsLedgerEntry, string invoiceNumber, bool disableAllControls)
        {
            _invoice = invoice;
            _ReceiptEntryFacade = receiptEntryFacade;
            _dsLedgerEntry = dsLedgerEntry;
            _invoiceNumber = invoiceNumber;
            _disableAllControls = disableAllControls;

            InitializeComponent();
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool ForceApplicationFix
        {
            get { return _forceApplicationFix; }
            set { _forceApplicationFix = value; }
        }

        /// <summary>
        /// Setting zero or more before the control loads turns on credit note mode; after OK it
        /// returns the amount the user entered.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public decimal CreditNoteAmount
        {
            get { return _creditNoteAmount; }
            set { _creditNoteAmount = value; }
        }

        /// <summary>
        /// Read after OK to get the check box state; set before load to preset it.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CreditNoteRecoverWIP
        {
            get { return _creditNoteRecoverWIP; }
            set { _creditNoteRecoverWIP = value; }
        }

        /// <summary>
        /// Defaults to today; set before load to preset the calendar, read after OK for the chosen
        /// date.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime CreditNoteDate
        {
            get { return _creditNoteDate; }
            set { _creditNoteDate = value; }
        }

        public CommonAccessGrid ApplicationsGrid
        {
            get { return _applicationsPracticeAccessGrid; }
        }

        /// <summary>
        /// Fills control captions from resource strings; the client label uses the glossary's
        /// singular term for Client, so it follows any custom naming.
        /// </summary>
        internal void Translate()
        {
            _cancelButton.Text = BillingStrings.BillingApplyOpenCredits_CancelButtonText;
            _okButton.Text = BillingStrings.BillingApplyOpenCredits_OKButtonLabel;
            _invoiceNumberLabel.Text = BillingStrings.BillingApplyOpenCredits_InvoiceNumberLabelText;
            _autoApplyButton.Text = BillingStrings.BillingApplyOpenCredits_AutoApplyLabelText;
            _clientLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
            _entryInformationHeaderLabel.Text = BillingStrings.BillingApplyOpenCredits_EntryInformationHeaderLabelText;
            _openAmountLabel.Text = BillingStrings.BillingApplyOpenCredits_OpenAmountLabelText;
            _invoiceAmountLabel.Text = BillingStrings.BillingApplyOpenCredits_InvoiceAmountLabelText;
            _creditNoteAmountLabel.Text = BillingStrings.BillingApplyOpenCredits_CreditNoteAmountLabelText;
            _creditNoteRecoverWIPCheckBox.Text = BillingStrings.BillingApplyOpenCredits_CreditNoteRecoverWIPText;
            _creditNoteDateLabel.Text = BillingStrings.BillingApplyOpenCredits_CreditNoteDateLabelText;
        }

        /// <summary>
        /// Decides what closing means: credit note mode and force mode always try to save, disabled
        /// mode always discards, and otherwise the user is asked only when some grid row has
        /// DataChanged set. A Yes that fails validation keeps the form open; Cancel from the prompt
        /// also keeps it open.
        /// </summary>
        public void ParentForm_Closing(object sender, CancelEventArgs e)
        {
            // Another handler has already stopped the close, so nothing is decided here.
            if (e.Cancel) return;

            // OK or Cancel already set the result, so a second decision would prompt or save
            // twice.
            if (_dialogResultSet) return;

            DialogResult messageResult;

            if (_editCreditNote)
            {
                messageResult = DialogResult.Yes;
            }
            else if (_disableAllControls)
            {
                messageResult = DialogResult.No;
            }
            else if (_forceApplicationFix)
            {
                messageResult = DialogResult.Yes;
            }
            else
            {
                messageResult = DialogResult.No;

                foreach (UltraGridRow gridRow in _applicationsPracticeAccessGrid.Rows)
                {
                    if (!gridRow.DataChanged) continue;

                    messageResult = MessageBox.Show(this, BillingStrings.PaymentApplicationScreen_SaveChangesPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    break;
                }
            }

            switch (messageResult)
            {
                case DialogResult.Yes:

                    // Commits a cell still being edited so its value is in the row before
                    // validation reads the totals.
                    _applicationsPracticeAccessGrid.PerformAction(UltraGridAction.ExitEditMode);

                    if (AttemptToSaveApplications())
                    {
                        _dialogResultSet = true;
                        SetFormDialogResult(DialogResult.OK);
                    }
                    else
                    {
                        // Validation failed: drop the pending cell edit and keep the form open so
                        // the user can correct the amounts.
                        _applicationsPracticeAccessGrid.PerformAction(UltraGridAction.CancelCellEditMode);
                        e.Cancel = true;
                    }

                    break;
                case DialogResult.No:

                    _dialogResultSet = true;
                    SetFormDialogResult(DialogResult.Cancel);

                    break;
                default:
                    // Reached when the user picks Cancel in the prompt; the form stays open.
                    e.Cancel = true;
                    break;
            }
        }

        /// <summary>
        /// Refreshes the grid column captions after the base translation so headers follow the
        /// current UI language.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            SetGridCaptions();
        }

        /// <summary>
        /// Runs after the host has had the chance to set properties, which is why mode decisions
        /// are made here and not in the constructor.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        { 
            base.OnLoad(e);

            if (DesignMode) return;

            _editCreditNote = _creditNoteAmount >= 0;
            _autoApplyButton.Visible = !_editCreditNote;
            ApplicationsGrid.Visible = !_editCreditNote;
            if (_editCreditNote)
            {
                // With the grid hidden, the layout panel is shrunk so only the entry rows take
                // space.
                _tableLayoutPanelPaymentApplication.Size = new System.Drawing.Size(560, 84);
            }
            _creditNoteAmountLabel.Visible = _editCreditNote;
            _creditNoteAmountSmartCalculatorDropDown.Visible = _editCreditNote;
            _creditNoteRecoverWIPCheckBox.Visible = _editCreditNote;
            _creditNoteDateCalendar.Visible = _editCreditNote;
            _creditNoteDateLabel.Visible = _editCreditNote;

            // preload list to improve grid load time below
            ListFacade.Instance.LoadList("Ledger_Entry_Type");

            if (_disableAllControls)
            {
                _autoApplyButton.Enabled = false;
            }

            if (_forceApplicationFix)
            {
                _cancelButton.Enabled = false;
            }

            // Blank when the key is not an int or no client row is found.
            _clientUltraTextEditor.Text = FindGalsaVelscription(_invoice["client_KEY"]);
            _invoiceNumberUltraTextEditor.Text = _invoiceNumber;

            // The open amount starts as the full invoice amount and is corrected below once the
            // grid rows exist.
            decimal invoiceAmount = (decimal) _invoice["amount"];
            _invoiceAmountSmartCalculatorDropDown.Value = invoiceAmount;
            _openAmountSmartCalculatorDropDown.Value = invoiceAmount;
            _creditNoteAmountSmartCalculatorDropDown.Value = _creditNoteAmount;
            _creditNoteRecoverWIPCheckBox.Checked = _creditNoteRecoverWIP;
            _creditNoteDateCalendar.Value = _creditNoteDate;

            // DataMember is set before DataSource so binding goes straight to the Ledger_Entry
            // table.
            _applicationsPracticeAccessGrid.DataMember = "Ledger_Entry";

            // The flag is raised only around the assignment; binding can raise layout and settings
            // events, and saves raised meanwhile are cancelled.
            _settingGridDataSource = true;
            _applicationsPracticeAccessGrid.DataSource = _dsLedgerEntry;
            _settingGridDataSource = false;

            // Open amount is invoice amount minus applied amounts. For example, an invoice of 500
            // with 200 and 100 already applied shows 200 open.
            decimal sumAmounts = SumAmountsInGrid(true);

            _openAmountSmartCalculatorDropDown.Value = invoiceAmount - sumAmounts;

            //
            // The following code is necessary to start edit mode on a grid. Without this the user can't 
            // tab from their current control to the applications grid.  
            //
            BeginInvoke(new MethodInvoker(delegate
            {
                // Deferred with BeginInvoke so it runs after load processing finishes and the grid
                // has its rows; it acts only when a row is active but no cell is.
                if (_applicationsPracticeAccessGrid.ActiveRow != null &&
                    _applicationsPracticeAccessGrid.ActiveCell == null)
                {
                    // Both actions must succeed before the edit is cancelled again; the cancel
                    // leaves no value changed but leaves the first cell active.
                    if (_applicationsPracticeAccessGrid.PerformAction(UltraGridAction.FirstCellInRow) &&
                        _applicationsPracticeAccessGrid.PerformAction(UltraGridAction.EnterEditMode))
                    {
                        _applicationsPracticeAccessGrid.PerformAction(UltraGridAction.FirstCellInRow);
                        _applicationsPracticeAccessGrid.PerformAction(UltraGridAction.CancelCellEditMode);
                    }
                }
            })); 
        }

        /// <summary>
        /// Returns the description of the client with the given key, querying only the key and
        /// description columns; a non-int key or a missing row gives an empty string.
        /// </summary>
        private static string FindGalsaVelscription(object clientKey)
        {
            if (!(clientKey is int))
            {
                return string.Empty;
            }

            TableReference tableReference = new TableReference("Client");
            Expression expression = tableReference.DropAllBut(Fields.ClientKey, Fields.Description).Restrict(Fields.ClientKey == (int)clientKey);

            DataRow dataRow = ServiceManager.CurrentDataService.QueryRow(expression);
            if (dataRow == null)
            {
                return string.Empty;
            }
            return dataRow["description"].ToString();
        }
        
        /// <summary>
        /// Validation runs first; on failure nothing is written and the caller keeps the form open.
        /// </summary>
        private bool AttemptToSaveApplications()
        {
            if (!ValidateAppliedAmount())
            {
                return false;
            }

            // This doesn't really update anything in the database... it just updates
            // _dsLedgerEntry.Tables["Ledger_Entry_Application"] and leaves the actual
            // save to the caller
            UpdateApplications();

            return true;
        }

        /// <summary>
        /// Checks the displayed totals and shows one message for the first rule broken. Comparisons
        /// with an empty (null) decimal are false under C# lifted operators, while null != 0 is
        /// true.
        /// </summary>
        private bool ValidateAppliedAmount()
        {
            decimal? invoiceAmount = _invoiceAmountSmartCalculatorDropDown.DecimalValue;
            decimal? availableBalance = _openAmountSmartCalculatorDropDown.DecimalValue;
            decimal? newCreditNoteAmount = _creditNoteAmountSmartCalculatorDropDown.DecimalValue;

            string message = null;

            if (_editCreditNote)
            {
                // Credit note amount must be present and between zero and the open amount. For
                // example, with 300 open, 350 or -1 is rejected and 300 is accepted.
                if (!newCreditNoteAmount.HasValue || newCreditNoteAmount < 0.00M || newCreditNoteAmount > availableBalance)
                {
                    message = StringFormatter.Format(BillingStrings.PaymentApplicationScreen_CreditNoteBetweenZeroAndInvoiceAmountPrompt,
                                                        Formatter.FormatCurrency(newCreditNoteAmount));
                }
                else if (string.IsNullOrEmpty(_creditNoteDateCalendar.Text))
                {
                    message = BillingStrings.PaymentApplicationScreen_CreditNoteMustHaveDate;
                }
            }
            else
            {
                // A negative invoice needs the open amount between the invoice amount and zero; a
                // positive one needs it between zero and the invoice amount. Even within range,
                // the last check requires an open amount of exactly zero. For example, invoice 500
                // with 450 applied leaves 50 open and fails the zero check, and 600 applied leaves
                // -100 and fails the range check.
                if (invoiceAmount < 0.00M && (availableBalance > 0.00M || availableBalance < invoiceAmount))
                {
                    message = StringFormatter.Format(BillingStrings.PaymentApplicationScreen_SumAppliedBetweenInvoiceAmountAndZeroPrompt, Formatter.FormatCurrency(invoiceAmount));
                }
                else if (invoiceAmount > 0.00M && (availableBalance > invoiceAmount || availableBalance < 0))
                {
                    message = StringFormatter.Format(BillingStrings.PaymentApplicationScreen_SumAppliedBetweenZeroAndInvoiceAmountPrompt, Formatter.FormatCurrency(invoiceAmount));
                }
                else if (availableBalance != 0.00M)
                {
                    message = BillingStrings.PaymentApplicationScreen_SumAppliedAmountsMustBeZeroPrompt;
                }
            }

            // Any message means failure; it is shown over this control with the product name as
            // caption.
            if (!string.IsNullOrEmpty(message))
            {
                MessageBox.Show(this, message, BrandManager.GetProductName(Formatter.CurrentUICulture));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the accepted values back. In credit note mode it only copies the three entry
        /// fields, relying on validation having ensured the amount has a value; in grid mode it
        /// edits the facade's application table.
        /// </summary>
        private void UpdateApplications()
        {
            if (_editCreditNote)
            {
                _creditNoteAmount = _creditNoteAmountSmartCalculatorDropDown.DecimalValue.Value;
                _creditNoteRecoverWIP = _creditNoteRecoverWIPCheckBox.Checked;
                _creditNoteDate = (DateTime)_creditNoteDateCalendar.Value;
                return;
            }

            // With no application table there is nothing to update, yet the save still counts as
            // successful.
            DataTable dtLedgerEntryApp = _ReceiptEntryFacade.LedgerEntryApplicationTable;
            if (dtLedgerEntryApp == null)
            {
                return;
            }

            // Hidden rows are skipped. Each visible row's applied amount goes to the first
            // application row whose from or to ledger entry key matches; zero deletes that row,
            // any other amount overwrites it. A grid row with no matching application row changes
            // nothing.
            foreach (UltraGridRow gridRow in _applicationsPracticeAccessGrid.Rows)
            {
                if (gridRow.HiddenResolved)
                {
                    continue;
                }

                int ledgerEntryKey = (int) gridRow.Cells["ledger_entry_KEY"].Value;

                decimal appliedAmount = 0.00M;

                object ampliedAmount = gridRow.Cells["applied_amount"].Value;
                if (ampliedAmount != null && ampliedAmount != DBNull.Value)
                {
                    appliedAmount = (decimal) ampliedAmount;
                }

                // Select() returns a separate array of current rows, so deleting inside the loop
                // does not disturb enumeration and rows already deleted are not revisited.
                foreach (DataRow dataRow in dtLedgerEntryApp.Select())
                {
                    if ((int) dataRow[LedgerEntryApplicationEntity.FromLedgerEntryKey] == ledgerEntryKey ||
                        (int) dataRow[LedgerEntryApplicationEntity.ToLedgerEntryKey] == ledgerEntryKey)
                    {
                        if (appliedAmount == 0.00M)
                        {
                            dataRow.Delete();
                        }
                        else
                        {
                            dataRow[LedgerEntryApplicationEntity.AppliedAmount] = appliedAmount;
                        }

                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Setting DialogResult on the containing form ends a modal dialog; when the control is not
        /// on a form nothing happens.
        /// </summary>
        private void SetFormDialogResult(DialogResult dialogResult)
        {
            Form form = FindForm();
            if (form != null)
            {
                form.DialogResult = dialogResult;
            }
        }

        /// <summary>
        /// Configures the bound band: new rows allowed, grid enabled unless all controls are
        /// disabled, six known columns set up and every other column hidden. GridSettings is
        /// cleared while columns change and set to the "BillingApplicationGrid" settings at the
        /// end.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "IDisposable being called twice - needed, byt code's correct")]
        private void Applications_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            _applicationsPracticeAccessGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.Yes;

            _applicationsPracticeAccessGrid.Enabled = (!_disableAllControls);

            _applicationsPracticeAccessGrid.GridSettings = null;

            UltraGridBand gridBandLedgerEntry = e.Layout.Bands["Ledger_Entry"];

            foreach (UltraGridColumn gridColumn in gridBandLedgerEntry.Columns)
            {
                switch (gridColumn.Key)
                {
                    case "reference":
                        {
                            gridColumn.CellActivation = Activation.NoEdit;
                            gridColumn.TabStop = false;
                            gridColumn.Width = 92;

                            // Visible positions order the columns as date, type, reference,
                            // original amount, amount available, applied amount.
                            gridColumn.Header.VisiblePosition = 20;
                        }
                        break;
                    case "ledger_entry_type_KEY":
                        {
                            // A hidden list configured from "Ledger_Entry_Type" serves as the
                            // column's editor so type keys display as names; it is added to the
                            // form only when one is found.
                            CommonDropDownList list = new CommonDropDownList();
                            list.Visible = false;
                            DropDownListManagerBase.Instance.Configure(list, "Ledger_Entry_Type");

                            Form form = FindForm();
                            if (form != null)
                            {
                                form.Controls.Add(list);
                            }

                            gridColumn.CellActivation = Activation.NoEdit;
                            gridColumn.EditorComponent = list;
                            gridColumn.TabStop = false;
                            gridColumn.Width = 47;

                            gridColumn.Header.VisiblePosition = 10;
                        }
                        break;
                    case "entry_date":
                        {
                            gridColumn.CellActivation = Activation.NoEdit;
                            gridColumn.TabStop = false;
                            gridColumn.Width = 77;

                            gridColumn.Header.VisiblePosition = 0;
                        }
                        break;
                    case "amount":
                    case "live_open_amount":
                        {
                            SmartCalculatorDropDown calculatorDropDown = GridEffects.SetColumnCalculator(gridColumn, ImpliedDecimalType.Billing, false);

                            // Sign display for these amounts follows the ledger entry type column.
                            calculatorDropDown.ShouldToggleSign = AmountDataFilter.ShouldToggleSign("ledger_entry_type_KEY");

                            gridColumn.CellActivation = Activation.NoEdit;
                            gridColumn.CellAppearance.TextHAlign = HAlign.Right;
                            gridColumn.TabStop = false;
                            gridColumn.Width = 97;

                            gridColumn.Header.VisiblePosition = gridColumn.Key == "amount" ? 30 : 40;
                        }
                        break;
                    case "applied_amount":
                        {
                            SmartCalculatorDropDown calculatorDropDown = GridEffects.SetColumnCalculator(gridColumn, ImpliedDecimalType.Billing, false);

                            // Applied amount is the only editable column; its calculator accepts
                            // typed numbers.
                            calculatorDropDown.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.EditableDropDownNumeric;
                            calculatorDropDown.CalculatorShowMemoryButtons = false;

                            gridColumn.CellAppearance.TextHAlign = HAlign.Right;
                            gridColumn.Width = 118;

                            gridColumn.Header.VisiblePosition = 50;
                        }
                        break;
                    default:
                        {
                            gridColumn.Hidden = true;
                        }
                        break;
                }
            }

            SetGridCaptions();

            _applicationsPracticeAccessGrid.GridSettings = new CommonGridSettings("BillingApplicationGrid");
        }

        /// <summary>
        /// Sets headers for the six shown columns from resource strings; other columns keep their
        /// captions.
        /// </summary>
        private void SetGridCaptions()
        {
            UltraGridBand gridBandLedgerEntry = _applicationsPracticeAccessGrid.DisplayLayout.Bands["Ledger_Entry"];

            foreach (UltraGridColumn gridColumn in gridBandLedgerEntry.Columns)
            {
                switch (gridColumn.Key)
                {
                    case "reference":
                        gridColumn.Header.Caption = ControlStrings.InvoiceSearchTextBox_ReferenceColumnHeader;
                        break;
                    case "ledger_entry_type_KEY":
                        gridColumn.Header.Caption = Formatter.CurrentUICulture.GetCaption("Ledger_Entry", "ledger_entry_type_KEY");
                        break;
                    case "entry_date":
                        gridColumn.Header.Caption = TimeAndExpenseEntryStrings.TimeEntryInfoPanel_DateColumnHeader;
                        break;
                    case "amount":
                        gridColumn.Header.Caption = BillingStrings.PaymentApplicationScreen_OriginalAmountColumnCaption;
                        break;
                    case "live_open_amount":
                        gridColumn.Header.Caption = BillingStrings.PaymentApplicationScreen_AmountAvailableColumnCaption;
                        break;
                    case "applied_amount":
                        gridColumn.Header.Caption = BillingStrings.PaymentApplicationScreen_AppliedToThisInvoiceColumnCaption;
                        break;
                }
            }
        }

        /// <summary>
        /// With true, adds each visible row's applied_amount; with false, subtracts each
        /// live_open_amount, turning the negative open amounts of credits into a positive total.
        /// Hidden rows and DBNull cells are skipped. For example, open amounts -100 and -50 give
        /// 150 with false.
        /// </summary>
        private decimal SumAmountsInGrid(bool bSumApplyCreditsFromBilling)
        {
            decimal amountInGrid = 0.00M;

            foreach (UltraGridRow gridRow in _applicationsPracticeAccessGrid.Rows)
            {
                if (gridRow.HiddenResolved)
                {
                    continue;
                }

                if (bSumApplyCreditsFromBilling && gridRow.Cells["applied_amount"].Value != DBNull.Value)
                {
                    amountInGrid += (decimal) gridRow.Cells["applied_amount"].Value;
                }
                else if (!bSumApplyCreditsFromBilling && gridRow.Cells["live_open_amount"].Value != DBNull.Value)
                {
                    amountInGrid -= (decimal) gridRow.Cells["live_open_amount"].Value;
                }
            }
            return amountInGrid;
        }

        /// <summary>
        /// Only applied amount edits change the total, so the open amount is recomputed just for
        /// that column; an empty invoice amount counts as zero.
        /// </summary>
        private void Applications_AfterCellUpdate(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key == "applied_amount")
            {
                decimal sumAmounts = SumAmountsInGrid(true);
                decimal invoiceAmount = _invoiceAmountSmartCalculatorDropDown.DecimalValue.HasValue ? _invoiceAmountSmartCalculatorDropDown.DecimalValue.Value : 0.00M;

                _openAmountSmartCalculatorDropDown.Value = invoiceAmount - sumAmounts;
            }
        }

        /// <summary>
        /// Cancels any change that would select rows, so users work with cells rather than row
        /// selections.
        /// </summary>
        private void Applications_BeforeSelectChange(object sender, BeforeSelectChangeEventArgs e)
        {
            if (e.NewSelections.Rows.Count > 0)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Checks an applied amount as the user leaves the cell: empty becomes zero, and text that
        /// does not parse or exceeds the row's available balance keeps the cell in edit mode with a
        /// message.
        /// </summary>
        private void Applications_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
            if (e.CancellingEditOperation)
            {
                return;
            }

            if (_applicationsPracticeAccessGrid.ActiveCell.Column.Key != "applied_amount")
            {
                return; // This event only applies to the applied amount field.
            }

            // Allow for null value to be a zero value
            if (_applicationsPracticeAccessGrid.ActiveCell.Text.Length == 0)
            {
                // Blank input is stored as zero and the exit is allowed.
                _applicationsPracticeAccessGrid.ActiveCell.Value = 0.00M;
                return;
            }

            // Live open amounts of credits are stored negative, so negating gives the positive
            // balance. For example, -120 gives 120, so typing 150 is rejected and the message
            // shows 120.
            decimal availableBalance = -((decimal)_applicationsPracticeAccessGrid.ActiveRow.Cells["live_open_amount"].Value);
            
            object value = AmountDataFilter.ConvertWithImpliedDecimal(_applicationsPracticeAccessGrid.ActiveCell.Text, false);

            // Parsing is done without an implied decimal; anything that is not a decimal blocks
            // the exit.
            e.Cancel = (!(value is decimal));

            if (!e.Cancel)
            {
                decimal appliedAmount = (decimal)value;

                e.Cancel = (appliedAmount > availableBalance);
            }

            if (e.Cancel)
            {
                string message = StringFormatter.Format(BillingStrings.PaymentApplicationScreen_AppliedAmountLessThanAvailableBalancePrompt, 
                    Formatter.FormatCurrency(availableBalance));

                MessageBox.Show(this, message, BrandManager.GetProductName(Formatter.CurrentUICulture));
            }
        }

        /// <summary>
        /// Sets the result only when validation and the update succeed; otherwise the validation
        /// message has been shown and the form stays open.
        /// </summary>
        private void Ok_Click(object sender, EventArgs e)
        {
            if (AttemptToSaveApplications())
            {
                _dialogResultSet = true;
                SetFormDialogResult(DialogResult.OK);
            }
        }

        /// <summary>
        /// Sets the flag first so the closing event that follows does not prompt.
        /// </summary>
        private void Cancel_Click(object sender, EventArgs e)
        {
            _dialogResultSet = true;
            SetFormDialogResult(DialogResult.Cancel);
        }

        /// <summary>
        /// Fills applied amounts from the oldest entries first until the invoice is covered or the
        /// credits run out. For example, invoice 500, entry A (older) open -200 applied 100, entry
        /// B open -200 applied 0: amountToAssign is 400 and availableForAssignment 300; A is topped
        /// up by 100 to 200, B gets 200, leaving 100 to assign and 0 available, so the loop stops.
        /// </summary>
        private void AutoApply_Click(object sender, EventArgs e)
        {
            decimal assignedAmounts = SumAmountsInGrid(true);
            decimal availableAmounts = SumAmountsInGrid(false);
            decimal invoiceAmounts = _invoiceAmountSmartCalculatorDropDown.DecimalValue ?? 0.00M;

            decimal amountToAssign = invoiceAmounts - assignedAmounts;
            decimal availableForAssignment = availableAmounts - assignedAmounts;

            // Nothing to do when the invoice is already covered or no credit remains.
            if (amountToAssign <= 0.00M || availableForAssignment == 0.00M)
            {
                // Already fully assigned
                return;
            }

            //
            // Assign credits oldest to newest
            //
            ArrayList rows = new ArrayList();

            foreach (UltraGridRow gridRow in _applicationsPracticeAccessGrid.Rows)
            {
                // Could check HiddenResolved but it's faster without at the cost of zombie columns
                if (gridRow.Cells["ledger_entry_KEY"].Value != DBNull.Value &&
                    gridRow.Cells["entry_date"].Value != DBNull.Value)
                {
                    GridRowData data = new GridRowData();

                    data.key = (int)gridRow.Cells["ledger_entry_KEY"].Value;
                    data.date = (DateTime)gridRow.Cells["entry_date"].Value;
                    data.row = gridRow;

                    rows.Add(data);
                }
            }

            // Oldest date first; ties go to the lower ledger entry key, giving a fixed order.
            rows.Sort(new GridRowDataSorter());

            foreach (GridRowData data in rows)
            {
                // Rows without a decimal open amount cannot receive an application and are passed
                // over.
                if (!(data.row.Cells["live_open_amount"].Value is decimal)) continue;

                decimal amountAvailable = -((decimal)data.row.Cells["live_open_amount"].Value);

                decimal originalCurrentAmountAssigned = (data.row.Cells["applied_amount"].Value as decimal?) ?? 0.00M;

                // Only rows not yet fully applied are topped up; the top-up is capped by what the
                // invoice still needs.
                if (originalCurrentAmountAssigned < amountAvailable)
                {
                    decimal amountToAssignToThisCredit = amountAvailable - originalCurrentAmountAssigned;

                    if (amountToAssignToThisCredit > amountToAssign)
                    {
                        amountToAssignToThisCredit = amountToAssign;
                    }

                    availableForAssignment -= amountToAssignToThisCredit;
                    amountToAssign -= amountToAssignToThisCredit;

                    data.row.Cells["applied_amount"].Value = originalCurrentAmountAssigned + amountToAssignToThisCredit;
                }

                if (amountToAssign == 0.00M || availableForAssignment == 0.00M)
                {
                    // done
                    break;
                }
            }
        }

        /// <summary>
        /// Pairs a grid row with the date and key used to sort it for auto-apply.
        /// </summary>
        private class GridRowData
        {
            public UltraGridRow row;
            public DateTime date;
            public int key;
        }

        /// <summary>
        /// Orders by entry date ascending, then ledger entry key ascending; returns zero only when
        /// both match.
        /// </summary>
        private class GridRowDataSorter : IComparer
        {
            int IComparer.Compare(object x, object y)
            {
                GridRowData one = (GridRowData) x;
                GridRowData two = (GridRowData) y;

                if (one.date < two.date)
                {
                    return -1;
                }
                if (one.date > two.date)
                {
                    return 1;
                }
                if (one.key < two.key)
                {
                    return -1;
                }
                if (one.key > two.key)
                {
                    return 1;
                }
                return 0;
            }
        }

        /// <summary>
        /// Blocks saving grid settings while the data source is being assigned in OnLoad.
        /// </summary>
        private void Applications_GridSettingsSaving(object sender, GridSettingsSavingEventArgs e)
        {
            e.Cancel = _settingGridDataSource;
        }
    }
}
