/*
 * Applies a client's open credits to an invoice by creating ledger entry application rows in a
 * receipt entry facade and saving them. LoadPayments fills a private DataSet with the client's
 * open credits and the amounts already applied to the invoice. The totals read that DataSet, so
 * LoadPayments must run before the apply methods, which otherwise find no open amount and return.
 * ApplyPayments and ApplyMatchingPayment reload the facade and create rows automatically, by exact
 * amount or through a dialog raised via EditApplications. They then validate, save, and clear the
 * facade even on failure. Credit notes use their own dialog with ref values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Billing.DetailBilling.Payment
{
    using InvoiceModel = Models.InvoiceModel;

    public class PaymentApplier
    {
        /// <summary>
        /// Owner window for the dialog shown from the EditApplications handler; it is set only
        /// while the two-argument ApplyPayments runs and is null otherwise.
        /// </summary>
        private IWin32Window _parentWindow;
        /// <summary>
        /// When true, payments can be applied even if the firm setting requires billing approval;
        /// see CanApplyPayments.
        /// </summary>
        private readonly bool _allowBillingApproval;
        /// <summary>
        /// Working copy of the client's open ledger entries and the invoice's existing
        /// applications, including an applied_amount column that holds locally chosen amounts.
        /// </summary>
        private readonly DataSet _data = new DataSet { Locale = CultureInfo.InvariantCulture };
        /// <summary>
        /// Holds the application rows that are actually saved; the apply methods reload it at the
        /// start of each call and clear it when the call ends.
        /// </summary>
        private readonly ReceiptEntryFacade _receiptEntryFacade = new ReceiptEntryFacade();

        /// <summary>
        /// Carries the invoice, the working DataSet and the facade to EditApplications handlers;
        /// setting Cancel makes ApplyPayments return before anything is saved.
        /// </summary>
        public class EditApplicationsEventArgs : CancelEventArgs
        {
            private readonly InvoiceModel _invoice;
            private readonly ReceiptEntryFacade _receptEntryFacade;
            private readonly DataSet _ledgerEntryDataSet;

            public EditApplicationsEventArgs(InvoiceModel invoice,
                                             DataSet ledgerEntryDataSet,
                                             ReceiptEntryFacade receiptEntryFacade)
            {
                _invoice = invoice;
                _ledgerEntryDataSet = ledgerEntryDataSet;
                _receptEntryFacade = receiptEntryFacade;
            }

            public InvoiceModel Invoice
            {
                get { return _invoice; }
            }

            public DataSet LedgerEntryDataSet
            {
                get { return _ledgerEntryDataSet; }
            }

            public ReceiptEntryFacade ReceiptEntryFacade
            {
                get { return _receptEntryFacade; }
            }
        }

        /// <summary>
        /// Raised by ApplyPayments when the user preference asks to prompt for applying open
        /// credits; handlers may change the applications in the facade and the DataSet before the
        /// save.
        /// </summary>
        public event EventHandler<EditApplicationsEventArgs> EditApplications;

        /// <summary>
        /// Defaults to not allowing payment application when the firm requires billing approval.
        /// </summary>
        public PaymentApplier() : this(false)
        {
        }

        public PaymentApplier(bool allowBillingApproval)
        {
            _allowBillingApproval = allowBillingApproval;
            // Initialized once for the lifetime of this instance; later calls only clear and
            // reload it.
            _receiptEntryFacade.Initialize();
        }

        public bool CanApplyPayments
        {
            // Example: with approval not allowed and the firm setting requiring approval this is
            // false, so LoadPayments loads nothing and the apply methods throw.
            get { return _allowBillingApproval || !FirmSettings.Instance.RequireBillingApproval; }
        }

        /// <summary>
        /// Resets both the working DataSet and the facade; DataSet.Clear removes rows only, so the
        /// lazily created table schemas remain.
        /// </summary>
        public void Clear()
        {
            _data.Clear();
            _receiptEntryFacade.Clear();
        }

        /// <summary>
        /// Must run before ApplyPayments or ApplyMatchingPayment, because it fills the working
        /// DataSet that TotalOpenAmount and TotalAppliedAmount read.
        /// </summary>
        public void LoadPayments(InvoiceModel invoice)
        {
            if (invoice == null)
            {
                throw new ArgumentNullException("invoice");
            }
            if (!invoice.ClientKEY.HasValue)
            {
                throw new ArgumentException("The invoice's client key has not been assigned.", "invoice");
            }
            // Returns silently and leaves any previously loaded data in place, whereas the apply
            // methods throw in this case.
            if (!CanApplyPayments)
            {
                return;
            }

            // Cleared before reloading so that credits and applied amounts from an earlier load do
            // not mix with this invoice's data.
            Clear();

            IDataService service = ServiceManager.CurrentDataService;
            LoadClientLedgerEntries(invoice.ClientKEY.Value, service);
            // Applications are loaded after the credits so SetAppliedAmount can mark rows that
            // already exist, fetching only entries that are not yet loaded.
            LoadInvoiceLedgerEntryApplications(invoice.InvoiceKEY, service);
        }

        /// <summary>
        /// Saves applications of open credits to the invoice, chosen automatically or by the user
        /// depending on user preferences. It throws PaymentApplicationException when application is
        /// not allowed, when validation fails or when the save fails.
        /// </summary>
        public void ApplyPayments(InvoiceModel invoice)
        {
            if (invoice == null)
            {
                throw new ArgumentNullException("invoice");
            }
            if (!invoice.ClientKEY.HasValue)
            {
                throw new ArgumentException("The invoice's client key has not been assigned.", "invoice");
            }

            // Cash and credit card invoices are skipped without error, before the approval check.
            if (invoice.LedgerEntrySubtype == LedgerEntrySubtype.Cash ||
                invoice.LedgerEntrySubtype == LedgerEntrySubtype.CreditCard)
            {
                return;
            }

            if (!CanApplyPayments)
            {
                throw new PaymentApplicationException(BillingStrings.PaymentApplier_InvoicePaymentApplicationNotAllowedPrompt);
            }

            // With nothing to pay, or no open credit loaded, it returns without touching the
            // facade.
            if (invoice.InvoiceTotal == 0)
            {
                return;
            }

            if (TotalOpenAmount == decimal.Zero)
            {
                return;
            }

            ////synch the state of working objects

            _receiptEntryFacade.Clear();

            // The finally block clears the facade whether the method returns normally, is
            // cancelled or throws.
            try
            {
                // reload the Facade during post-invoice cycle, ensure latest data is captured.
                LoadReceiptEntryFacade(invoice.ClientKEY.Value, invoice.InvoiceKEY);

                // if the facade doesn't have any apply amounts, it could have been an edit of the invoice 
                // which results in the facade being clean with ledgerentryapplications not existing.
                if (TotalAppliedAmount == decimal.Zero)
                {                    
                    // Auto-apply writes application rows into the facade and applied amounts into
                    // the working DataSet, so a prompt that follows starts from those values.
                    if (UserPreferences.Instance.BillingAutoApplyOpenCredits)
                    {
                        AutoApplyPaymentAmounts(invoice);
                    }

                    if (UserPreferences.Instance.BillingPromptToApplyOpenCredits)
                    {
                        // Prepares the invoice's values without changing its dirty state, so the
                        // dialog works with current data.
                        if (invoice.IsEditableInvoice)
                        {
                            PrepareValuesForSave(invoice);
                        }

                        EditApplicationsEventArgs e = new EditApplicationsEventArgs(invoice, _data, _receiptEntryFacade);
                        OnEditApplications(e);
                        // A cancelled prompt leaves without saving; finally still clears the
                        // facade.
                        if (e.Cancel)
                        {
                            return;
                        }
                    }                                            
                }

                // If nothing is applied after auto-apply or the prompt, there is nothing to save.
                if (TotalAppliedAmount == decimal.Zero)
                {
                    return;
                }
                
                // Applied amounts that exist only in the working DataSet, for example ones marked
                // by LoadPayments, are copied into the facade as application rows.
                if (_receiptEntryFacade.LedgerEntryApplicationTable.Rows.Count == 0)
                {
                    SynchReceiptEntryFacade(invoice);
                }

                // Rejects the save when an applied entry no longer belongs to the client or no
                // longer has a negative live open amount in the database.
                if (!ValidateAppliedLedgerEntries(invoice.ClientKEY.Value))
                {
                    throw new PaymentApplicationException(
                        StringFormatter.Format(BillingStrings.PaymentApplier_ApplyPaymentsInvalidPrompt,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Credit).Singular.ToLower(Formatter.CurrentCulture)));
                }

                // The message combines a fixed prompt with the facade's first error, translated
                // through the glossary.
                if (!_receiptEntryFacade.Save())
                {
                    string errorMessage = BillingStrings.PaymentApplier_PaymentsApplicationsCouldNotBeSavedPrompt +
                                          Environment.NewLine + GlossaryTerms.Instance.Translate(_receiptEntryFacade.GetFirstError());

                    throw new PaymentApplicationException(errorMessage);
                }
            }
            finally
            {
                _receiptEntryFacade.Clear();
            }
        }

        /// <summary>
        /// Applies payments, showing the application view over the given parent window when prompting.
        /// </summary>
        public void ApplyPayments(InvoiceModel invoice, IWin32Window parentWindow)
        {
            // Add our event handler to show the applications screen.
            EditApplications -= HandleEditPaymentApplications;
            // Removing the handler first keeps it from being attached twice, which would show the
            // dialog twice in one call.
            EditApplications += HandleEditPaymentApplications;
            _parentWindow = parentWindow;
            try
            {
                ApplyPayments(invoice);
            }
            finally
            {
                // Detached and the window reset even when ApplyPayments throws, so the
                // one-argument overload does not reuse this window or handler.
                EditApplications -= HandleEditPaymentApplications;
                _parentWindow = null;
            }
        }

        /// <summary>
        /// Applies one open credit whose open amount equals the given amount exactly. It returns
        /// true only when such an application was created and saved.
        /// </summary>
        public bool ApplyMatchingPayment(InvoiceModel invoice, decimal amount)
        {
            if (invoice == null)
            {
                throw new ArgumentNullException("invoice");
            }
            if (!invoice.ClientKEY.HasValue)
            {
                throw new ArgumentException("The invoice's client key has not been assigned.", "invoice");
            }
            if (!CanApplyPayments)
            {
                throw new PaymentApplicationException(BillingStrings.PaymentApplier_InvoicePaymentApplicationNotAllowedPrompt);
            }

            // Returns false rather than throwing for a zero invoice total or when no open credit
            // is loaded.
            if (invoice.InvoiceTotal == 0)
            {
                return false;
            }

            if (TotalOpenAmount == decimal.Zero)
            {
                return false;
            }

            ////synch the state of working objects
            _receiptEntryFacade.Clear();

            try
            {
                // reload the Facade during post-invoice cycle, ensure latest data is captured.
                LoadReceiptEntryFacade(invoice.ClientKEY.Value, invoice.InvoiceKEY);
                
                // ApplyMatchingPaymentAmount reloads the facade again before searching and returns
                // false for a zero amount.
                if (ApplyMatchingPaymentAmount(invoice, amount))
                {
                    if (!_receiptEntryFacade.Save())
                    {
                        string errorMessage = BillingStrings.PaymentApplier_PaymentsApplicationsCouldNotBeSavedPrompt + Environment.NewLine
                                              + GlossaryTerms.Instance.Translate(_receiptEntryFacade.GetFirstError());

                        throw new PaymentApplicationException(errorMessage);
                    }
                    return true;
                }
                return false;
            }
            finally
            {
                _receiptEntryFacade.Clear();
            }
        }  

        /// <summary>
        /// Sum of the open credit amounts as a positive number: loaded entries have a negative
        /// live_open_amount, so subtracting them adds. Example: rows of -60 and -70 give 130. Null
        /// values are skipped, and with no rows loaded the total is 0.
        /// </summary>
        public decimal TotalOpenAmount
        {
            get
            {
                decimal totalOpenAmount = 0;
                foreach (DataRow ledgerEntry in LedgerEntryTable.Rows)
                {
                    if (!ledgerEntry.IsNull("live_open_amount"))
                    {
                        totalOpenAmount -= (decimal)ledgerEntry["live_open_amount"];
                    }
                }
                    return totalOpenAmount;
            }
        }

        /// <summary>
        /// Reads the local applied_amount column of the working DataSet, not the facade. It returns
        /// 0 if the column is missing, and null cells count as 0.
        /// </summary>
        public decimal TotalAppliedAmount
        {
            get
            {
                DataColumn appliedColumn = LedgerEntryTable.Columns["applied_amount"];
                if(appliedColumn==null)
                {
                    return 0;
                }

                decimal amount = 0;
                foreach (DataRow ledgerEntry in LedgerEntryTable.Rows)
                {
                    if (!ledgerEntry.IsNull(appliedColumn))
                    {
                        amount += ledgerEntry.Field<decimal>(appliedColumn);
                    }
                }
                return amount;
            }
        }

        #region Prompts

        /// <summary>
        /// Shows the application dialog over the working data and the facade, read-only for a
        /// non-editable invoice. It returns true only when the invoice is editable and the user
        /// pressed OK.
        /// </summary>
        public bool ShowApplicationView(InvoiceModel invoice, IWin32Window window)
        {
            // With no open credits loaded, it informs the user and returns false, which cancels
            // ApplyPayments through the event handler.
            if (LedgerEntryTable.Rows.Count == 0)
            {
                MessageBox.Show(BillingStrings.PaymentApplier_ThereAreNoOpenCreditsToApplyPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            bool editable = invoice.IsEditableInvoice;
            if (editable)
            {
                PrepareValuesForSave(invoice);
            }
            using (PaymentApplicationForm applicationForm = new PaymentApplicationForm(invoice.DataSourceRow, _receiptEntryFacade, _data, invoice.InvoiceNumberAsString, !editable))
            {
                DialogResult rslt = applicationForm.ShowDialog(window);
                return editable && rslt == DialogResult.OK;
            }
        }
        #endregion

        #region CreditNote Payment Support

        /// <summary>
        /// The three ref values are passed into the dialog and written back from it whatever the
        /// dialog result. The return value reports only whether the user pressed OK.
        /// </summary>
        public bool ShowCreditNoteApplicationView(InvoiceModel invoice, IWin32Window window, ref decimal creditNoteAmount, ref bool creditNoteRecoverWIP, ref DateTime creditNoteDate)
        {
            // A zero credit note amount shows a message and returns false without opening the
            // dialog.
            if (creditNoteAmount == 0.0M)
            {
                MessageBox.Show(BillingStrings.PaymentApplier_CreditNoteThereAreNoOpenCreditsToApplyPrompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }

            if (invoice.IsEditableInvoice)
            {
                PrepareValuesForSave(invoice);
            }

            using (CreditNoteApplicationForm applicationForm = new CreditNoteApplicationForm(invoice.DataSourceRow, _receiptEntryFacade, _data, invoice.InvoiceNumberAsString, false))
            {
                applicationForm.CreditNoteAmount = creditNoteAmount;
                applicationForm.CreditNoteRecoverWIP = creditNoteRecoverWIP;
                applicationForm.CreditNoteDate = creditNoteDate;

                DialogResult rslt = applicationForm.ShowDialog(window);

                creditNoteAmount = applicationForm.CreditNoteAmount;
                creditNoteRecoverWIP = applicationForm.CreditNoteRecoverWIP;
                creditNoteDate = applicationForm.CreditNoteDate;

                return (rslt == DialogResult.OK);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed in between
        /// cannot cause a call on null.
        /// </summary>
        protected virtual void OnEditApplications(EditApplicationsEventArgs e)
        {
            var handler = EditApplications;
            if (handler != null) handler(this, e);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the Ledger_Entry schema on first use with the seven listed columns. This
        /// includes applied_amount, which the load queries leave out, so it holds only locally set
        /// amounts.
        /// </summary>
        private DataTable LedgerEntryTable
        {
            get
            {
                DataTable table = _data.Tables["Ledger_Entry"];
                if (table == null)
                {
                    LedgerEntryEntity.Instance.FillSchema(
                        _data,
                        new DataColumnDescriptor[]
                            {
                                LedgerEntryEntity.LedgerEntryKeyColumnDescriptor,
                                LedgerEntryEntity.EntryDateColumnDescriptor,
                                LedgerEntryEntity.LedgerEntryTypeKeyColumnDescriptor,
                                LedgerEntryEntity.ReferenceColumnDescriptor,
                                LedgerEntryEntity.AmountColumnDescriptor,
                                LedgerEntryEntity.LiveOpenAmountColumnDescriptor,                                
                                LedgerEntryEntity.AppliedAmountColumnDescriptor
                            });
                }
                return _data.Tables["Ledger_Entry"];
            }
        }

        /// <summary>
        /// Creates the Ledger_Entry_Application schema on first use through AddTableSchema.
        /// </summary>
        private DataTable LedgerEntryApplicationTable
        {
            get
            {
                DataTable table = _data.Tables["Ledger_Entry_Application"];
                if(table==null)
                {
                    AddTableSchema(_data, "Ledger_Entry_Application", LedgerEntryApplicationEntity.Instance);
                }
                return _data.Tables["Ledger_Entry_Application"];
            }
        }

        /// <summary>
        /// Runs the invoice's own save preparation with notifications suspended and then restores
        /// the previous dirty flag, so preparing for a dialog does not mark the invoice as changed.
        /// </summary>
        private static void PrepareValuesForSave(InvoiceModel invoice)
        {
            invoice.SuspendNotfication();
            bool isOldDirty = invoice.IsDirty;
            try
            {
                invoice.PrepareValuesForSave();
            }
            finally
            {
                invoice.IsDirty = isOldDirty;
                invoice.ResumeNotfication();
            }
        }

        /// <summary>
        /// Checks each entry with a nonzero applied amount against the database. Example: three
        /// applied entries pass only when the count query returns 3 entries with those keys that
        /// belong to the client and have a negative live open amount. With no applied entries it
        /// returns true.
        /// </summary>
        private bool ValidateAppliedLedgerEntries(int clientKey)
        {
            Dictionary<int, bool> applications = new Dictionary<int, bool>();
            foreach (DataRow ledgerEntry in LedgerEntryTable.Rows)
            {
                decimal appliedAmount = 0;
                if(!ledgerEntry.IsNull("applied_amount"))
                {
                    appliedAmount = (decimal) ledgerEntry["applied_amount"];
                }
            
                if(appliedAmount!=decimal.Zero)
                {
                    applications[(int)ledgerEntry["ledger_entry_KEY"]] = false;
                }
            }

            if(applications.Count==0)
            {
                return true;
            }

            List<Expression> ledgerEntryFilterKeys = new List<Expression>(applications.Keys.Count);
            foreach (int ledgerEntryKey in applications.Keys)
            {
                ledgerEntryFilterKeys.Add(new Expression(ledgerEntryKey));
            }

            Expression expression = Entities.LedgerEntry.DropAllBut(
                                                     Fields.LedgerEntryKey,
                                                     Fields.ClientKey,
                                                     Fields.LiveOpenAmount)
                .Restrict(Fields.LedgerEntryKey.In(ledgerEntryFilterKeys.ToArray()))
                .Restrict(Fields.ClientKey == clientKey)
                .Restrict(Fields.LiveOpenAmount < 0)
                .SummarizeBy(new Expression.ColumnDefinition[]
                                 {new FieldReference("count").DefinedAs(Expression.Count())});
            IDataService dataService = ServiceManager.CurrentDataService;
            object scalarValue = dataService.QueryScalar(expression);
            // Also fails when the scalar result is not an int.
            return scalarValue is int && ledgerEntryFilterKeys.Count == (int) scalarValue;
        }

        /// <summary>
        /// Loads the client's non-charge entries with a negative open amount, ordered by entry date
        /// ascending. This order decides which credits AutoApplyPaymentAmounts uses first. The
        /// applied_amount column is left out of the query.
        /// </summary>
        private void LoadClientLedgerEntries(int clientKey, IDataService dataService)
        {
            Expression expression = Entities.LedgerEntry
                                            .Restrict(Fields.LedgerEntryTypeKey != LedgerEntryType.Charge
                                                       & Fields.ClientKey == clientKey
                                                       & Fields.LiveOpenAmount < 0)
                                            .DropAllBut(FieldReference.FromDataTable(LedgerEntryTable).Where(field => !field.Equals(Fields.AppliedAmount)));

            DataSet loadedData = dataService.
                QueryTables(new[] { new TableQuery("Ledger_Entry", expression, Expression.Ascending(Fields.EntryDate)) });
            _data.Merge(loadedData);
        }

        private void LoadInvoiceLedgerEntryApplications(int invoiceKey, ICommonDataService dataService)
        {
            // A key below 1 means the invoice has no saved ledger entry yet, so there are no
            // existing applications to load.
            if (invoiceKey < 1)
            {
                return;
            }

            var param = NameValuePair.Build("ledger_entry_KEY", invoiceKey);
            _data.Merge(dataService.Get("Ledger_Entry_Application", null, param));

            // Each loaded application marks its amount on both its from entry and its to entry.
            foreach (DataRow ledgerEntryApplication in LedgerEntryApplicationTable.Rows)
            {
                int fromKey = (int) ledgerEntryApplication[LedgerEntryApplicationEntity.FromLedgerEntryKey];
                int toKey = (int) ledgerEntryApplication[LedgerEntryApplicationEntity.ToLedgerEntryKey];
                decimal amountApplied = (decimal) ledgerEntryApplication[LedgerEntryApplicationEntity.AppliedAmount];
                SetAppliedAmount(invoiceKey, fromKey, amountApplied, dataService);
                SetAppliedAmount(invoiceKey, toKey, amountApplied, dataService);                
            }
        }
        
        /// <summary>
        /// Allocates greedily in table order. Example: for an invoice total of 100 with open
        /// credits of -60 and -70, the first gets 60 and the second gets min(70, 40) = 40, then the
        /// loop stops at 0. Credits missing from the facade, or whose row cannot be added, are
        /// skipped.
        /// </summary>
        private void AutoApplyPaymentAmounts(InvoiceModel invoice)
        {
            decimal invoiceTotal = invoice.InvoiceTotal;
            decimal amountToApply = 0;
            foreach (DataRow ledgerEntry in LedgerEntryTable.Rows)
            {
                decimal amountAvailable = invoiceTotal - amountToApply;
                if (amountAvailable == 0)
                {
                    // Invoice fully paid. No need to look for more open credits.
                    break;
                }

                decimal liveOpenAmount = 0;
                if(!ledgerEntry.IsNull("live_open_amount"))
                {
                    // Open credits are stored negative, so the value is negated here to compare it
                    // with the amount still to be covered.
                    liveOpenAmount = decimal.MinusOne * (decimal) ledgerEntry["live_open_amount"];
                }
                if (liveOpenAmount < amountAvailable)
                {
                    amountAvailable = liveOpenAmount;
                }

                int fromKey = (int)ledgerEntry["ledger_entry_KEY"];

                if (FromLedgerEntryKeyExists(fromKey))
                {
                    if (CreateApplicationRow(amountAvailable, fromKey, invoice.InvoiceKEY))
                    {
                        ledgerEntry["applied_amount"] = amountAvailable;
                        amountToApply += amountAvailable;
                    }
                }
            }
        }

        /// <summary>
        /// Takes the first credit in table order whose open amount equals the amount exactly; for
        /// example, an amount of 250 matches a live_open_amount of -250. Unlike auto-apply, it does
        /// not update the working DataSet's applied_amount.
        /// </summary>
        private bool ApplyMatchingPaymentAmount(InvoiceModel invoice, decimal amount)
        {
            if (amount == decimal.Zero)
            {
                return false;
            }

            LoadReceiptEntryFacade(invoice.ClientKEY.Value, invoice.InvoiceKEY);

            bool isFinalMatch = false;
            
            foreach (DataRow ledgerEntry in LedgerEntryTable.Rows)
            {
                int fromKey = (int)ledgerEntry["ledger_entry_KEY"];
                // Skips the invoice's own ledger entry.
                if (fromKey == invoice.InvoiceKEY)
                {
                    continue;
                }

                decimal liveOpenAmount = 0;

                if (!ledgerEntry.IsNull("live_open_amount"))
                {
                    liveOpenAmount = decimal.MinusOne * (decimal)ledgerEntry["live_open_amount"];
                }
                if (liveOpenAmount != amount)
                {
                    continue;
                }

                if (FromLedgerEntryKeyExists(fromKey))
                {
                    if (CreateApplicationRow(amount, fromKey, invoice.InvoiceKEY))
                    {
                        isFinalMatch = true;
                        break;
                    }
                }

            }

            return isFinalMatch;
        }

        /// <summary>
        /// Looks the key up through the primary key of the facade's ledger entries, which
        /// LoadReceiptEntryFacade reloaded.
        /// </summary>
        private bool FromLedgerEntryKeyExists(int fromKey)
        {
            // The user may have applied a refund to this credit.
            // Check if the credit is still available.
            return _receiptEntryFacade.LedgerEntryTable.Rows.Contains(fromKey);
        }

        /// <summary>
        /// Copies nonzero applied amounts from the working DataSet into the facade. An existing
        /// application from that credit to the invoice gets its amount updated; otherwise a new row
        /// is created, and a row that fails to add is dropped without error.
        /// </summary>
        private void SynchReceiptEntryFacade(InvoiceModel invoice)
        {
            if (invoice == null)
                throw new ArgumentNullException("invoice");

            LoadReceiptEntryFacade(invoice.ClientKEY.Value, invoice.InvoiceKEY);

            foreach (DataRow invoiceLedgerEntryApplied in LedgerEntryTable.Rows)
            {
                decimal amountToApply = 0;
                if (!invoiceLedgerEntryApplied.IsNull("applied_amount"))
                {
                    amountToApply = (decimal)invoiceLedgerEntryApplied["applied_amount"];
                }

                if (amountToApply==decimal.Zero)
                {
                    // no amount to apply
                    continue;
                }

                int fromKey = (int)invoiceLedgerEntryApplied["ledger_entry_KEY"];

                bool applicationAlreadySynched = false;
                foreach (DataRow facadeRow in _receiptEntryFacade.LedgerEntryApplicationTable.Rows)
                {
                    int fromEntryId = (int)facadeRow[LedgerEntryApplicationEntity.FromLedgerEntryKey];
                    int toEntryId = (int)facadeRow[LedgerEntryApplicationEntity.ToLedgerEntryKey];
                    decimal appliedInFacade = (decimal)facadeRow[LedgerEntryApplicationEntity.AppliedAmount];

                    if (fromEntryId == fromKey && toEntryId == invoice.InvoiceKEY)
                    {
                        if (appliedInFacade != amountToApply)
                        {
                            facadeRow[LedgerEntryApplicationEntity.AppliedAmount] = amountToApply;
                        }
                        applicationAlreadySynched = true;
                        break;
                    }
                }

                if (!applicationAlreadySynched)
                {
                    CreateApplicationRow(amountToApply, fromKey, invoice.InvoiceKEY);
                }
            }
        }

        /// <summary>
        /// Order matters: the client's ledger entries are loaded first, then the existing
        /// application rows are cleared, and the invoice's own ledger entry is merged last so it is
        /// present in the facade as the target of applications.
        /// </summary>
        private void LoadReceiptEntryFacade(int clientKey, int invoiceKey)
        {
            // load all ledger entries into the receipt entry facade. This allow non-ledger entrt tables to be accessible when loaded.
            _receiptEntryFacade.LoadLedgerEntries(clientKey);
            // clear the LedegerEntryApplication table for existing rows
            _receiptEntryFacade.LedgerEntryApplicationTable.Clear();

            // load specific invoice from the DB.
            _receiptEntryFacade.Merge(ServiceManager.CurrentDataService.GetByKey("Ledger_Entry", "ledger_entry_KEY", invoiceKey));
        }

        /// <summary>
        /// Adds a facade application row with a negative temporary key and returns false if the
        /// table rejects it. Example: with no rows for this invoice the key is -1. With existing
        /// keys -1 and -2 the minimum is -2, so the new key is -3. If the smallest key is positive,
        /// the new row still gets -1.
        /// </summary>
        private bool CreateApplicationRow(decimal amountToApply, int fromKey, int toKey)
        {
            DataTable table = _receiptEntryFacade.LedgerEntryApplicationTable;
            DataRow newRow = table.NewRow();

            int newRowKey = -1;
            if (table.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                                   LedgerEntryApplicationEntity.ToLedgerEntryKey, toKey)).Length > 0)
            {
                int rowKey = (int)_receiptEntryFacade.LedgerEntryApplicationTable.Compute(
                    StringFormatter.Format("Min({0})", LedgerEntryApplicationEntity.LedgerEntryApplicationKey),
                    string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                                   LedgerEntryApplicationEntity.ToLedgerEntryKey, toKey));

                // Least value is lower than 0 so that it can assume the next lesser row itll save.
                if (rowKey <= newRowKey)
                {
                    newRowKey = rowKey - 1;
                }
            }

            newRow[LedgerEntryApplicationEntity.LedgerEntryApplicationKey] = newRowKey;
            // Least value is lower than 0 so that it can give way to newer rows.

            newRow["Sign"] = -1;
            newRow[LedgerEntryApplicationEntity.FromLedgerEntryKey] = fromKey;
            newRow[LedgerEntryApplicationEntity.ToLedgerEntryKey] = toKey;
            newRow[LedgerEntryApplicationEntity.AppliedAmount] = amountToApply;

            // A DataException, such as a constraint violation on add, is reported as false instead
            // of being thrown.
            try
            {
                table.Rows.Add(newRow);
            }
            catch (DataException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing when the table already exists; otherwise it adds an empty table with that
        /// name and lets the entity fill its schema into the DataSet.
        /// </summary>
        private static void AddTableSchema(DataSet data, string tableName, IEntity entity)
        {
            DataTable table = data.Tables[tableName];
            if (table != null)
            {
                return;
            }

            table = new DataTable(tableName) { Locale = CultureInfo.InvariantCulture };
            data.Tables.Add(table);
            entity.FillSchema(data, false);
        }

        /// <summary>
        /// Fetches the entry when it is neither the invoice nor already loaded, then sets
        /// applied_amount on the first row with that key. A key that still matches no row is
        /// ignored.
        /// </summary>
        private void SetAppliedAmount(int invoiceKey, int leKey, decimal amount, ICommonDataService dataService)
        {
            Expression expression;
            if (leKey != invoiceKey && LedgerEntryTable.Rows.Find(leKey) == null)
            {
                expression = Entities.LedgerEntry
                    .Restrict(Fields.LedgerEntryKey == leKey)
                    .DropAllBut(FieldReference.FromDataTable(LedgerEntryTable).Where(field => !field.Equals(Fields.AppliedAmount)));

                _data.Merge(dataService.QueryTables(new[] { new TableQuery("Ledger_Entry", expression) }));
            }

            if (LedgerEntryTable.Rows.Count != 0)
            {
                DataRow[] rows = LedgerEntryTable.Select(
                    string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "ledger_entry_KEY", leKey));
                if (rows.Length != 0)
                {
                    rows[0]["applied_amount"] = amount;                    
                }
            }
        }

        private void HandleEditPaymentApplications(object sender, EditApplicationsEventArgs e)
        {
            // Cancels ApplyPayments unless the dialog returned true, which happens only for an
            // editable invoice confirmed with OK.
            e.Cancel = !ShowApplicationView(e.Invoice, _parentWindow);
        }

        #endregion
    }
}
