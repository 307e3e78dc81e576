// Stand-in (continued) for the missing InvoiceModel: loading a new or saved invoice with its billing decisions,
// the totals worked out over them (through InvoiceAmountProcessor), surcharge and taxes, and the save preparation.
// Written from this program's calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Billing.Models
{
    public partial class InvoiceModel : IInvoiceDistributionModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Key of the recalc flag in the DataSet's ExtendedProperties. The flag lives with the data
        /// rather than with one model, so it outlasts any single InvoiceModel over these rows.
        /// </summary>
        private const string NeedToRecalcProperty = "InvoiceModel.NeedToRecalcSurchargesAndTaxes";

        /// <summary>
        /// Totals cache. It is emptied whenever the totals must be worked out again: by
        /// ClearCachedValues, after a distribution, on load and before PrepareValuesForSave.
        /// CalculateTotalAmount over an explicit decision list saves and restores it around its own
        /// work.
        /// </summary>
        private readonly Dictionary<string, decimal?> _cachedValues = new Dictionary<string, decimal?>();
        /// <summary>
        /// Queue read by CreateBillingAdjustments, which saves each entry to this invoice in list
        /// order.
        /// </summary>
        private readonly List<ProgressAdjustmentEntryModel> _billingAdjustmentsToCreate = new List<ProgressAdjustmentEntryModel>();
        private bool _isDirty;
        /// <summary>
        /// Depth of nested SuspendNotfication calls. Each suspend needs a matching
        /// ResumeNotfication before OnPropertyChanged raises events again.
        /// </summary>
        private int _notificationSuspendCount;
        /// <summary>
        /// Null until ResolveWipDate first runs. Until then, WipDate falls back to the preference
        /// for the current invoice date.
        /// </summary>
        private DateTime? _wipDate;

        /// <summary>Loads the saved invoice with the given key (and its billing decisions) from the current data service.</summary>
        public InvoiceModel(int invoiceKey)
            : base(ServiceManager.CurrentDataService)
        {
            var ds = new TypedDataSets.DetailBillingDataSet();
            ConfigureDataSet(ds);
            // With a null info, InvoiceEditability and the other open WIP are left alone. Only the
            // saved invoice, its decisions, their sheet entries and tax rows are filled.
            LoadInvoice(invoiceKey, null, new InvoiceDataAdapterSet(), ds);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raised before a report format change clears the composed invoice; cancelling keeps the old format.</summary>
        public event CancelEventHandler ReportDefinitionKEYClearComposeValidating;

        #region state

        /// <summary>
        /// Set by the loaders and null when loaded by key alone. PrepareForSave and
        /// CreateNonStandardRecurringBills hand it to DefaultNewBillingDecisionRows.
        /// </summary>
        public InvoiceInfo Info { get; set; }

        public InvoiceEditability InvoiceEditability { get; set; }

        /// <summary>Lets an approved or posted invoice be changed (payments applied after posting).</summary>
        public bool AllowBillingApproval { get; set; }

        public bool UseMessageBoxesForValidationMethods { get; set; } = true;

        public bool DistributingAmountsToBillingDecisions { get; set; }

        /// <summary>
        /// Returns the live dictionary, so writes through it land in the same cache that
        /// ClearCachedValues empties.
        /// </summary>
        public Dictionary<string, decimal?> CachedValues => _cachedValues;

        public List<ProgressAdjustmentEntryModel> BillingAdjustmentsToCreate => _billingAdjustmentsToCreate;

        public bool IsDirty
        {
            get { return _isDirty; }
            set
            {
                // An unchanged value raises no IsDirty notification.
                if (_isDirty == value)
                    return;
                _isDirty = value;
                NotifyIsDirtyChanged();
            }
        }

        public bool NotificationSuspended => _notificationSuspendCount > 0;

        /// <summary>Kept on the invoice's DataSet, so every model over the same rows (e.g. a billing decision's Invoice) shares it.</summary>
        public bool NeedToRecalcSurchargesAndTaxes
        {
            // The `as bool? == true` makes a missing or non-bool entry read as false. With no
            // DataSet, the getter gives false and the setter does nothing.
            get { return DataSet != null && DataSet.ExtendedProperties[NeedToRecalcProperty] as bool? == true; }
            set
            {
                if (DataSet != null)
                    DataSet.ExtendedProperties[NeedToRecalcProperty] = value;
            }
        }

        public void SuspendNotfication() => _notificationSuspendCount++;

        public void ResumeNotfication()
        {
            // A Resume without a matching Suspend is ignored, so the count never goes below zero.
            if (_notificationSuspendCount > 0)
                _notificationSuspendCount--;
        }

        public void NotifyIsDirtyChanged() => OnPropertyChanged("IsDirty");

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Notifications raised while suspended are dropped, not queued. Nothing is replayed on
            // resume.
            if (NotificationSuspended)
                return;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Forgets the cached totals; they are worked out again from the billing decisions on the next read.</summary>
        public void ClearCachedValues()
        {
            _cachedValues.Clear();
            // Bound views reading these two names again get totals recomputed from the billing
            // decisions, because the cache is now empty.
            OnPropertyChanged("TotalBilled");
            OnPropertyChanged("TotalAdjusted");
        }

        #endregion

        #region editability

        private InvoiceEditability BlockingEditability
        {
            get
            {
                // Removes the Editable bit so only blocking bits remain. A value of Editable alone
                // yields None.
                var flags = InvoiceEditability & ~InvoiceEditability.Editable;
                // With approval allowed, the approval and posted bits stop blocking. For example,
                // Editable|ApprovedPosted gives None, so IsEditableInvoice is true.
                if (AllowBillingApproval)
                    flags &= ~(InvoiceEditability.ReadOnlyDueToBillingApproval | InvoiceEditability.ApprovedPosted);
                return flags;
            }
        }

        public bool IsEditableInvoice => BlockingEditability == InvoiceEditability.None;

        /// <summary>Editable, or held back only by the receipts and adjustments applied to it.</summary>
        public bool IsEditableInvoiceWithApplications =>
            (BlockingEditability & ~(InvoiceEditability.ReadOnlyDueToReceipts | InvoiceEditability.ApprovableOpenApplication | InvoiceEditability.UnapprovableOpenApplication)) == InvoiceEditability.None;

        /// <summary>
        /// Reading BillingDecisions scans the whole Billing_Decision table on each call.
        /// </summary>
        public bool HaveEditableBillingDecisions => IsEditableInvoice && BillingDecisions.Count > 0;

        public bool NotHaveEditableBillingDecisions => !HaveEditableBillingDecisions;

        /// <summary>True when any billing decision is for time or expense work (not a progress bill or an adjustment).</summary>
        public bool HaveStandardBillingDecisions => BillingDecisions.Any(bd => !bd.IsProgressBill && !bd.IsAdjustment);

        public static bool HideProjectColumns => !ServiceManager.CurrentDataService.License.IsProjectManagementEnabled;

        #endregion

        #region related models

        public ClientModel Client => CreateNewModel<ClientModel>(InvoiceEntity.RelationToClient, true);

        /// <summary>The billing decisions of this invoice (rows of Billing_Decision that are not deleted).</summary>
        public ModelCollection<BillingDecisionModel> BillingDecisions
        {
            // Each read builds a new collection over the rows present at that moment. Rows added
            // later need a fresh read.
            get
            {
                var list = new ModelCollection<BillingDecisionModel>(DataService);
                DataTable table = DataSet?.Tables[BillingDecisionEntity._TableName];
                if (table == null)
                    return list;
                var rows = new List<DataRow>();
                foreach (DataRow row in table.Rows)
                {
                    // Deleted and detached rows are skipped; the current values of a deleted row
                    // cannot be read.
                    if (row.RowState == DataRowState.Deleted || row.RowState == DataRowState.Detached)
                        continue;
                    var key = row[BillingDecisionEntity.InvoiceKey];
                    // A row is kept if its invoice key matches this invoice's key, or is DBNull,
                    // or the model has no row yet. For example, with invoice key 12, a row with
                    // key 12 is kept, one with 7 is skipped, and one with DBNull is kept as a
                    // not-yet-assigned new decision.
                    if (key is DBNull || DataSourceRow == null || Equals(key, DataSourceRow[InvoiceEntity.InvoiceKey]))
                        rows.Add(row);
                }
                list.SetDataSource(rows.ToArray());
                return list;
            }
        }

        /// <summary>
        /// Passed to InvoiceAmountProcessor as a delegate, not as a list. The decisions are
        /// gathered whenever the processor calls it, over the shared rows, so edits made through
        /// these models reach the DataSet.
        /// </summary>
        private ICollection<IBillingDecision> GetBillingDecisions()
        {
            // The collection moves one model over its rows, so each decision gets a model of its own.
            return new Collection<IBillingDecision>(BillingDecisions.Select(bd => (IBillingDecision)new BillingDecisionModel(bd.DataSourceRow, bd.DataService)).ToList());
        }

        #endregion

        #region amounts

        public decimal? CalculateTotalAmount(InvoiceMethodType methodType, InvoiceAmountType amountType)
        {
            // The processor gets this invoice as well, together with its cache.
            return new InvoiceAmountProcessor(GetBillingDecisions).CalculateAmount(methodType, amountType, this);
        }

        /// <summary>The total over the given billing decisions only (not cached on the invoice).</summary>
        public decimal? CalculateTotalAmount(InvoiceMethodType methodType, InvoiceAmountType amountType, ICollection<IBillingDecision> billingDecisions)
        {
            var processor = new InvoiceAmountProcessor(() => billingDecisions);
            // The cache is copied first. The invoice's own cached totals are then neither read for
            // nor overwritten by a total over a subset of decisions.
            var saved = new Dictionary<string, decimal?>(_cachedValues);
            try
            {
                _cachedValues.Clear();
                return processor.CalculateAmount(methodType, amountType, this);
            }
            finally
            {
                // Restored in finally, so the invoice's totals survive even when the calculation
                // throws. For example, a cached TotalBilled of 500 is back after computing a
                // subset total of 120.
                _cachedValues.Clear();
                foreach (var pair in saved)
                    _cachedValues[pair.Key] = pair.Value;
            }
        }

        public void DistributeAmountToBillingDecisions(InvoiceMethodType methodType, InvoiceAmountType amountType, decimal? amount)
        {
            DistributeAmountToBillingDecisions(methodType, amountType, amount, GetBillingDecisions());
        }

        public void DistributeAmountToBillingDecisions(InvoiceMethodType methodType, InvoiceAmountType amountType, decimal? amount, ICollection<IBillingDecision> billingDecisions)
        {
            // The processor also takes the invoice's ledger entry subtype along with the method,
            // amount type and amount.
            var processor = new InvoiceAmountProcessor(() => billingDecisions)
            {
                MethodType = methodType,
                AmountType = amountType,
                Amount = amount,
                LedgerEntrySubtype = LedgerEntrySubtype
            };
            processor.DistributeAmount(this);
            // The decisions' amounts have changed, so every cached total is stale. This also
            // raises TotalBilled and TotalAdjusted.
            ClearCachedValues();
        }

        private void Distribute(InvoiceMethodType methodType, InvoiceAmountType amountType, decimal? amount, string propertyName)
        {
            DistributeAmountToBillingDecisions(methodType, amountType, amount);
            // Only the given property is raised here; ClearCachedValues has already raised the two
            // totals.
            OnPropertyChanged(propertyName);
        }

        public decimal? TotalBilled
        {
            get { return CalculateTotalAmount(InvoiceMethodType.Total, InvoiceAmountType.Billed); }
            set { Distribute(InvoiceMethodType.Total, InvoiceAmountType.Billed, value, "TotalBilled"); }
        }

        /// <summary>Adjusted is set through the carry-over: carry-over = WIP - billed + adjusted.</summary>
        public decimal? TotalAdjusted
        {
            get { return CalculateTotalAmount(InvoiceMethodType.Total, InvoiceAmountType.Adjusted); }
            // The adjusted total is reached by spreading a carry-over of WIP − billed + adjusted.
            // For example, WIP 1000, billed 800 and adjusted −200 spread a carry-over of 0. A null
            // adjusted counts as 0, giving a carry-over of 200.
            set { Distribute(InvoiceMethodType.Total, InvoiceAmountType.Carryover, TotalWipAmt - TotalBilled.GetValueOrDefault() + value.GetValueOrDefault(), "TotalAdjusted"); }
        }

        public decimal? TimeBilled
        {
            get { return CalculateTotalAmount(InvoiceMethodType.Time, InvoiceAmountType.Billed); }
            set { Distribute(InvoiceMethodType.Time, InvoiceAmountType.Billed, value, "TimeBilled"); }
        }

        public decimal? TimeAdjusted
        {
            get { return CalculateTotalAmount(InvoiceMethodType.Time, InvoiceAmountType.Adjusted); }
            set { Distribute(InvoiceMethodType.Time, InvoiceAmountType.Adjusted, value, "TimeAdjusted"); }
        }

        public decimal? ExpenseBilled
        {
            get { return CalculateTotalAmount(InvoiceMethodType.Expense, InvoiceAmountType.Billed); }
            set { Distribute(InvoiceMethodType.Expense, InvoiceAmountType.Billed, value, "ExpenseBilled"); }
        }

        public decimal? ExpenseAdjusted
        {
            get { return CalculateTotalAmount(InvoiceMethodType.Expense, InvoiceAmountType.Adjusted); }
            set { Distribute(InvoiceMethodType.Expense, InvoiceAmountType.Adjusted, value, "ExpenseAdjusted"); }
        }

        /// <summary>
        /// A null total reads as 0 through GetAsDecimal.
        /// </summary>
        public decimal TotalWipAmt => GetAsDecimal(CalculateTotalAmount(InvoiceMethodType.Total, InvoiceAmountType.Wip));

        /// <summary>Billed plus surcharge and taxes, less the discount.</summary>
        public static decimal CalculateTotalInvoiceAmount(decimal totalBilled, decimal surcharge, decimal discount, decimal salesTax, decimal serviceTax)
        {
            // For example, 1000 billed + 50 surcharge − 20 discount + 80 sales tax + 10 service
            // tax = 1120.
            return totalBilled + surcharge - discount + salesTax + serviceTax;
        }

        /// <summary>
        /// A null TotalBilled counts as 0. The other four values are the stored invoice columns, as
        /// last set by CalculateSurchargeAndTaxes.
        /// </summary>
        public decimal InvoiceTotal => CalculateTotalInvoiceAmount(TotalBilled.GetValueOrDefault(), Surcharge, Discount, SalesTax, ServiceTax);

        /// <summary>An empty string when the billed total may be saved; otherwise why not.</summary>
        public string TotalBilledError
        {
            get
            {
                decimal totalBilled = TotalBilled.GetValueOrDefault();
                // No error when the billed total is zero or more, or when the WIP total itself is
                // negative, or when every decision is an old progress bill. All() is true on an
                // empty list, so an invoice with no decisions also passes.
                if (totalBilled >= 0 || TotalWipAmt < 0 || BillingDecisions.All(bd => bd.IsOldProgressBill))
                    return string.Empty;
                // A user with the negative-invoice privilege may save a negative total.
                if (DataService != null && DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Billing_NegInvoice))
                    return string.Empty;
                // For example, billed −50 on WIP of 100 with standard decisions and no privilege
                // returns this prompt.
                return BillingStrings.Billing_TotalBillMustBeZeroOrGreaterPrompt;
            }
        }

        public bool IsTotalBilledInvalid => !string.IsNullOrEmpty(TotalBilledError);

        public void SetTotalBilledError()
        {
            // Needs both the provider and the control. The empty message for a valid total clears
            // the icon.
            if (ErrorProvider != null && TotalBilledControl != null)
                ErrorProvider.SetError(TotalBilledControl, TotalBilledError);
        }

        /// <summary>No number yet (one is given on save) or a positive one.</summary>
        public bool IsValidInvoiceNumber => !InvoiceNumber.HasValue || InvoiceNumber.Value > 0;

        /// <summary>Works out each billing decision's surcharge and taxes and puts their sums on the invoice.</summary>
        public void CalculateSurchargeAndTaxes()
        {
            // Each decision's surcharge is worked out from the invoice row first, then its taxes.
            // Only after both are the totals summed onto the invoice columns.
            new InvoiceSurchargeCalculator { InvoiceRow = DataSourceRow }.CalculateSurcharge();
            new InvoiceTaxCalculator().CalculateTaxes(this);
            Surcharge = GetAsDecimal(CalculateTotalAmount(InvoiceMethodType.Total, InvoiceAmountType.Surcharge));
            SalesTax = GetAsDecimal(CalculateTotalAmount(InvoiceMethodType.Total, InvoiceAmountType.SalesTax));
            ServiceTax = GetAsDecimal(CalculateTotalAmount(InvoiceMethodType.Total, InvoiceAmountType.ServiceTax));
            Discount = GetAsDecimal(CalculateTotalAmount(InvoiceMethodType.Total, InvoiceAmountType.Discount));
            // Cleared on the DataSet, so every model over these rows sees the recalc as done.
            NeedToRecalcSurchargesAndTaxes = false;
            // InvoiceTotal reads the four columns just written.
            OnPropertyChanged("InvoiceTotal");
        }

        /// <summary>Creates the queued progress-relief adjustment entries on this invoice and adds their bills to the total.</summary>
        public void CreateBillingAdjustments(ICollection<IBillingDecision> billingDecisions, List<IBillingDecision> bds, ref decimal total)
        {
            foreach (var adjustment in _billingAdjustmentsToCreate)
            {
                adjustment.SaveToInvoice(this);
                var sheetEntry = adjustment.SheetEntryModel;
                // Only when the caller passes a list and the entry has a sheet entry is its
                // billing decision appended and counted. A null bill amount adds 0.
                if (bds != null && sheetEntry != null)
                {
                    var bd = sheetEntry.Billing_Decision;
                    bds.Add(bd);
                    total += bd.BillAmount.GetValueOrDefault();
                }
            }
        }

        #endregion

        #region dates

        /// <summary>The invoice date; entries dated after the WIP date it gives cannot be billed.</summary>
        public DateTime? EntryDate
        {
            get { return InvoiceDate; }
            set
            {
                // A missing date is refused with the prompt, and the invoice date is left as it
                // was.
                if (!value.HasValue)
                    throw new FormatException(BillingStrings.BillingEditMultiple_SpecifyInvoiceDatePrompt);
                InvoiceDate = RemoveTimeFromDate(value).Value;
                // The WIP date is resolved again before the notification, so listeners see the new
                // WipDate with the new date.
                ResolveWipDate();
                OnPropertyChanged("InvoiceDate");
            }
        }

        public DateTime WipDate => _wipDate ?? UserPreferences.Instance.GetBillingWipDate(InvoiceDate);

        /// <summary>Works out the WIP date again from the user's preference; true when it changed.</summary>
        public bool ResolveWipDate()
        {
            // The first call always returns true, because a null _wipDate never equals a date.
            DateTime wipDate = UserPreferences.Instance.GetBillingWipDate(InvoiceDate);
            if (_wipDate == wipDate)
                return false;
            _wipDate = wipDate;
            return true;
        }

        public bool CanBillSheetEntryDate(DateTime? entryDate)
        {
            // Only the dates are compared, so an entry on the WIP day itself passes at any time of
            // day. An entry with no date is always billable.
            return !entryDate.HasValue || entryDate.Value.Date <= WipDate.Date;
        }

        /// <summary>Throws when an entry already billed on this invoice would fall after the WIP date of the new date.</summary>
        public void VerifyNewEntryDate(DateTime newEntryDate)
        {
            // Uses the WIP date of the proposed date, not the current one, and changes nothing on
            // the invoice.
            DateTime wipDate = UserPreferences.Instance.GetBillingWipDate(RemoveTimeFromDate(newEntryDate).Value);
            foreach (var bd in BillingDecisions)
            {
                // A decision with neither a bill nor an adjustment is unbilled WIP and cannot
                // block the date.
                if (!bd.BillAmount.HasValue && !bd.Adjustment.HasValue)
                    continue;
                DateTime? entryDate = bd.SheetEntry.EntryDate;
                // New progress bills and adjustments are exempt; they take the invoice date.
                if (entryDate.HasValue && entryDate.Value.Date > wipDate.Date && !bd.IsNewProgressBill && !bd.IsAdjustment)
                    throw new ApplicationException(StringFormatter.Format("An entry dated {0} is billed on this invoice, after the WIP date {1} of the new invoice date.", entryDate.Value.ToShortDateString(), wipDate.ToShortDateString()));
            }
        }

        public static DateTime? RemoveTimeFromDate(DateTime? date) => date?.Date;

        #endregion

        #region ledger entry

        public LedgerEntrySubtype LedgerEntrySubtype
        {
            // A missing value reads as Normal.
            get { return (LedgerEntrySubtype)GetValue_Int(InvoiceEntity.LedgerEntrySubtypeKey, (int)LedgerEntrySubtype.Normal); }
            set
            {
                SetValue_Int(InvoiceEntity.LedgerEntrySubtypeKey, (int)value);
                OnPropertyChanged("LedgerEntrySubtype");
            }
        }

        /// <summary>The office of the invoice (its Invoice_Office row); null removes it.</summary>
        public int? InvoiceOfficeKey
        {
            get
            {
                DataRow row = FindInvoiceOfficeRow();
                // No office row, or a null office in it, both give null.
                return row == null ? null : row[InvoiceOfficeEntity.OfficeKey] as int?;
            }
            set
            {
                DataRow row = FindInvoiceOfficeRow();
                if (!value.HasValue)
                {
                    // Null removes the existing office row, if there is one; with none, nothing
                    // happens.
                    row?.Delete();
                    return;
                }
                if (row == null)
                {
                    // FillSchema gives the set its Invoice_Office table if it lacks one. The row
                    // is tied to the current InvoiceKEY, and the InvoiceKEY setter moves it along
                    // if the key later changes.
                    DataTable table = InvoiceOfficeEntity.Instance.FillSchema(DataSet);
                    row = table.NewRow();
                    row[InvoiceOfficeEntity.LedgerEntryKey] = InvoiceKEY;
                    row[InvoiceOfficeEntity.OfficeKey] = value.Value;
                    table.Rows.Add(row);
                }
                else
                {
                    row[InvoiceOfficeEntity.OfficeKey] = value.Value;
                }
            }
        }

        private DataRow FindInvoiceOfficeRow()
        {
            DataTable table = DataSet?.Tables[InvoiceOfficeEntity._TableName];
            if (table == null)
                return null;
            // Deleted rows are skipped because their current values cannot be read.
            return table.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && Equals(r[InvoiceOfficeEntity.LedgerEntryKey], InvoiceKEY));
        }

        #endregion

        #region controls of the summary tab (for error icons)

        /// <summary>
        /// SetTotalBilledError needs ErrorProvider and TotalBilledControl both set before it shows
        /// anything.
        /// </summary>
        public ErrorProvider ErrorProvider { get; set; }
        public Control DateControl { get; set; }
        public Control DueDateControl { get; set; }
        public Control GarrirelTaxPointDateOverrideControl { get; set; }
        public Control TotalBilledControl { get; set; }
        public Control InvoiceNumberControl { get; set; }
        public Control ExpenseAdjustedControl { get; set; }
        public Control TimeAdjustedControl { get; set; }
        public Control TotalAdjustedControl { get; set; }

        #endregion

        #region reference

        /// <summary>
        /// Builds the reference from the firm's reference layout. A property name limits the rebuild to layouts that use
        /// it; null rebuilds it always. With no layout the reference is left alone.
        /// </summary>
        public void UpdateReference(string propertyName)
        {
            // Without an invoice row there is nothing to write the reference to.
            if (DataSourceRow == null)
                return;
            InvoiceReferenceNumberLayout layout = FirmSettings.Instance.InvoiceReferenceNumberLayout;
            var fields = layout?.LayoutFields?.ToList();
            if (fields == null || fields.Count == 0)
                return;
            // The property name is compared with the enum names of the layout's keys. For example,
            // "InvoiceDate" matches a field of type InvoiceDate, while a name used by no field
            // leaves the reference as it is.
            if (propertyName != null && !fields.Any(f => f.Key.ToString() == propertyName))
                return;

            var parts = new List<string>();
            foreach (var field in fields)
            {
                string part = ReferencePart(field.Key, field.Value);
                // Empty parts, such as a missing due date, are left out, so no doubled separators
                // appear. For example, "INV", "123" and an empty part with "-" give "INV-123".
                if (!string.IsNullOrEmpty(part))
                    parts.Add(part);
            }
            // A null separator joins the parts directly.
            string reference = string.Join(layout.Separator ?? string.Empty, parts);
            int precision = InvoiceEntity.ReferenceColumnDescriptor.Precision;
            // Cut to the column's precision. For example, 25 characters into a precision of 20
            // keeps the first 20.
            Reference = reference.Length > precision ? reference.Substring(0, precision) : reference;
        }

        private string ReferencePart(InvoiceReferenceNumberType type, string text)
        {
            switch (type)
            {
                case InvoiceReferenceNumberType.Text: return text;
                case InvoiceReferenceNumberType.InvoiceNumber: return InvoiceNumberAsString;
                // Dates are written in the current culture's short date format.
                case InvoiceReferenceNumberType.InvoiceDate: return InvoiceDate.ToShortDateString();
                case InvoiceReferenceNumberType.DueDate: return DueDate?.ToShortDateString();
                case InvoiceReferenceNumberType.Today: return DateTime.Today.ToShortDateString();
                case InvoiceReferenceNumberType.OfficeId: return GetValue_String(InvoiceEntity.ClientOfficeOfficeId);
                case InvoiceReferenceNumberType.PartnerId: return GetValue_String(InvoiceEntity.ClientPartnerStaffStaffId);
                case InvoiceReferenceNumberType.AssociateId: return GetValue_String(InvoiceEntity.ClientManagerStaffStaffId);
                case InvoiceReferenceNumberType.PeriodEndDate: return FirmSettings.Instance.PeriodEndDate.ToShortDateString();
                case InvoiceReferenceNumberType.FirmYearEndDate: return FirmSettings.Instance.YearEndDate.ToShortDateString();
                // Unknown field types add nothing.
                default: return null;
            }
        }

        #endregion
    }
}
