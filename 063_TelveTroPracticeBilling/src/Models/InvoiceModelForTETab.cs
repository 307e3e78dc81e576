/*
 * Presents the billing decisions of an InvoiceModel for one activity class (time and expense by
 * default) as grouped summary rows, and exposes live totals for hours, units, WIP, billed,
 * adjusted and carryover. The summary rows are rebuilt from the invoice's billing decisions under
 * a grouping key built from the Summarizing* flags; those flags are stored in the current staff's
 * screen settings under ScreenSettingsKey and read back when that key is set. Setting TotalBilled
 * or TotalAdjusted hands a total to InvoiceAmountProcessor, which spreads it over the entries in
 * the summaries. While that happens, _ingoreUpdateTotalAmtRequests keeps UpdateAmountTotals quiet.
 * InitializeAllowedActions reads the current selection and sets the Allow* flags. Invoice must be
 * set before loading, distributing or raising any notification, because those paths dereference
 * it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;

using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using ServiceManager = TelveTro.PracticeSchema.ServiceManager;

namespace TelveTro.Practice.Billing.Models
{
    public class InvoiceModelForTETab : IInvoiceDistributionModel, INotifyPropertyChanged
    {
        #region SelectedType enum

        /// <summary>
        /// Each member is a distinct bit, so InitializeAllowedActions can OR together every kind of
        /// selected entry; None means no selected entry was classified.
        /// </summary>
        [Flags]
        public enum SelectedType
        {
            None        = 0x0,
            Standard    = 0x1,
            OldProgress = 0x2,
            NewProgress = 0x4,
            Adjustment  = 0x8
        }

        #endregion

        /// <summary>
        /// Maps a grouping key to its summary row. It must stay in step with _summaries, so every
        /// place that clears or removes rows updates both.
        /// </summary>
        private readonly Dictionary<string, DetailBillingSheetEntrySummary> _summaryCache =
            new Dictionary<string, DetailBillingSheetEntrySummary>();

        /// <summary>
        /// The bound list of summary rows, in the order each grouping key was first met.
        /// </summary>
        private readonly BindingList<DetailBillingSheetEntrySummary> _summaries =
            new BindingList<DetailBillingSheetEntrySummary>();

        private InvoiceModel _invoice;

        /// <summary>
        /// Only sheet entries whose ActivityClass equals this value are summarized or counted in
        /// any total.
        /// </summary>
        private ActivityClass _activityClass = ActivityClass.TimeAndExpense;
        private string _screenSettingsKey;

        /// <summary>
        /// True while amounts are being distributed; UpdateAmountTotals returns early then, so
        /// per-entry changes do not fire total notifications midway.
        /// </summary>
        private bool _ingoreUpdateTotalAmtRequests;
        private bool _summarizingByClient;
        private bool _summarizingByEngagement;
        private bool _summarizingByProject;
        private bool _summarizingByStaff;
        private bool _summarizingByActivity;
        private bool _summarizingByType;
        private bool _summarizingByDate;
        private bool _allowSmartBill;
        private bool _allowStandardBill;
        private bool _allowUnbillSelected;
        private bool _allowEditEntry;
        private bool _allowDeleteAdjustment;
        private bool _allowAllocateAdjustmentToDifferentStaff;

        /// <summary>
        /// Column keys in the "Band 0" grid settings under which each grouping flag is stored.
        /// </summary>
        private const string GroupByClientKey = "_clientCbx";
        private const string GroupByEngagementKey = "_engagementCbx";
        private const string GroupByProjectKey = "_projectCbx";
        private const string GroupByStaffKey = "_staffCbx";
        private const string GroupByActivityKey = "_activityCbx";
        private const string GroupByTypeKey = "_typeCbx";
        private const string GroupByDateKey = "_dateCbx";

        public bool HaveEditableBillingDecisions
        {
            get { return Invoice.HaveEditableBillingDecisions; }
        }

        public bool NotHaveEditableBillingDecisions
        {
            get { return Invoice.NotHaveEditableBillingDecisions; }
        }

        public ActivityClass ActivityClass
        {
            get { return _activityClass; }
            set { _activityClass = value; }
        }

        public decimal? TotalAdjusted
        {
            get { return _invoice == null ? null : _invoice.TotalAdjusted; }
            set
            {
                // The try/finally resets the ignore flag even if distribution throws, and the
                // notifications below run only after it is cleared.
                try
                {
                    _ingoreUpdateTotalAmtRequests = true;
                    if (_invoice != null)
                    {
                        // The requested adjustment is turned into a carryover total: WIP - billed
                        // + adjusted. For example, WIP 1000, billed 800 and a value of -50 give
                        // Amount 150. A null WIP makes Amount null through lifted arithmetic.
                        var processor = new InvoiceAmountProcessor(GetBillingDecisions)
                                            {
                                                MethodType = InvoiceMethodType.Total,
                                                AmountType = InvoiceAmountType.Carryover,
                                                Amount = (TotalWipAmt - (TotalBilled ?? 0M)) + (value ?? 0M)
                                            };

                        processor.DistributeAmount(this);
                    }
                }
                finally
                {
                    _ingoreUpdateTotalAmtRequests = false;
                }
                // Carryover changes with the adjustment, so both are raised; OnPropertyChanged
                // drops them while the invoice has notification suspended.
                OnPropertyChanged(new PropertyChangedEventArgs("TotalAdjusted"));
                OnPropertyChanged(new PropertyChangedEventArgs("TotalCarryover"));
            }
        }

        public decimal? TotalBilled
        {
            get { return _invoice == null ? null : _invoice.TotalBilled; }
            set
            {
                try
                {
                    _ingoreUpdateTotalAmtRequests = true;
                    if (_invoice != null)
                    {
                        // A null value is passed to the processor as is. Adjusted and carryover
                        // are also raised below, because both depend on the billed total.
                        var processor = new InvoiceAmountProcessor(GetBillingDecisions)
                                            {
                                                MethodType = InvoiceMethodType.Total,
                                                AmountType = InvoiceAmountType.Billed,
                                                Amount = value
                                            };

                        processor.DistributeAmount(this);
                    }
                }
                finally
                {
                    _ingoreUpdateTotalAmtRequests = false;
                }
                OnPropertyChanged(new PropertyChangedEventArgs("TotalBilled"));
                OnPropertyChanged(new PropertyChangedEventArgs("TotalAdjusted"));
                OnPropertyChanged(new PropertyChangedEventArgs("TotalCarryover"));
            }
        }

        /// <summary>
        /// Sums LiveOpenUnits of time-method entries only; null, not zero, when there is no invoice
        /// or no matching entry.
        /// </summary>
        public decimal? TotalHours
        {
            get { return CalculateLiveOpenUnits(ActivityMethod.Time); }
        }

        public decimal? TotalUnits
        {
            get { return CalculateLiveOpenUnits(ActivityMethod.Expense); }
        }

        public decimal? TotalWipAmt
        {
            get { return CalculateTotalWipAmount(); }
        }

        /// <summary>
        /// Computed as WIP - billed + adjusted. The result is null only when WIP is null; a missing
        /// billed or adjusted amount counts as zero. Example: WIP 500, billed null, adjusted 20
        /// gives 520.
        /// </summary>
        public decimal? TotalCarryover
        {
            get
            {
                decimal? value = TotalWipAmt;
                if (!value.HasValue)
                {
                    return null;
                }

                decimal total = value.Value;

                value = TotalBilled;
                if (value.HasValue)
                {
                    total -= value.Value;
                }

                value = TotalAdjusted;
                if (value.HasValue)
                {
                    total += value.Value;
                }

                return total;
            }
        }

        /// <summary>
        /// Like every Summarizing* setter, this acts only on a real change. It stores the flag in
        /// the staff's screen settings, then rebuilds every summary row, which reads _invoice, so
        /// Invoice must already be set.
        /// </summary>
        public bool SummarizingByClient
        {
            get { return _summarizingByClient; }
            set
            {
                if (_summarizingByClient != value)
                {
                    _summarizingByClient = value;
                    SaveGroupByColumnSetting(GroupByClientKey, value);
                    LoadSheetEntries();
                }
            }
        }

        public bool SummarizingByEngagement
        {
            get { return _summarizingByEngagement; }
            set
            {
                if (_summarizingByEngagement != value)
                {
                    _summarizingByEngagement = value;
                    SaveGroupByColumnSetting(GroupByEngagementKey, value);
                    LoadSheetEntries();
                }
            }
        }

        public bool SummarizingByProject
        {
            get { return _summarizingByProject; }
            set
            {
                if (_summarizingByProject != value)
                {
                    _summarizingByProject = value;
                    SaveGroupByColumnSetting(GroupByProjectKey, value);
                    LoadSheetEntries();
                }
            }
        }

        public bool SummarizingByStaff
        {
            get { return _summarizingByStaff; }
            set
            {
                if (_summarizingByStaff != value)
                {
                    _summarizingByStaff = value;
                    SaveGroupByColumnSetting(GroupByStaffKey, value);
                    LoadSheetEntries();
                }
            }
        }

        public bool SummarizingByActivity
        {
            get { return _summarizingByActivity; }
            set
            {
                if (_summarizingByActivity != value)
                {
                    _summarizingByActivity = value;
                    SaveGroupByColumnSetting(GroupByActivityKey, value);
                    LoadSheetEntries();
                }
            }
        }

        public bool SummarizingByType
        {
            get { return _summarizingByType; }
            set
            {
                if (_summarizingByType != value)
                {
                    _summarizingByType = value;
                    SaveGroupByColumnSetting(GroupByTypeKey, value);
                    LoadSheetEntries();
                }
            }
        }

        public bool SummarizingByDate
        {
            get { return _summarizingByDate; }
            set
            {
                if (_summarizingByDate != value)
                {
                    _summarizingByDate = value;
                    SaveGroupByColumnSetting(GroupByDateKey, value);
                    LoadSheetEntries();
                }
            }
        }

        public BindingList<DetailBillingSheetEntrySummary> SummarizedSheets
        {
            get { return _summaries; }
        }

        /// <summary>
        /// True only when no grouping flag is set. In that mode each entry's own SheetEntryKEY
        /// forms the key, so every entry gets its own row. It is hidden from property grids and
        /// binding.
        /// </summary>
        [Browsable(false)]
        [Bindable(false)]
        public bool GroupBySheetEntry
        {
            get
            {
                return !SummarizingByClient &&
                        !SummarizingByEngagement &&
                        !SummarizingByProject &&
                        !SummarizingByStaff &&
                        !SummarizingByActivity &&
                        !SummarizingByType &&
                        !SummarizingByDate;
            }
        }

        [Browsable(false)]
        [Bindable(false)]
        public InvoiceModel Invoice
        {
            get { return _invoice; }
            set { _invoice = value; }
        }

        /// <summary>
        /// The Allow* values change only inside InitializeAllowedActions. Until it runs they are
        /// false, and afterwards they keep its last result.
        /// </summary>
        public bool AllowSmartBill
        {
            get { return _allowSmartBill; }
        }

        public bool AllowStandardBill
        {
            get { return _allowStandardBill; }
        }

        public bool AllowUnbillSelected
        {
            get { return _allowUnbillSelected; }
        }

        public bool AllowEditEntry
        {
            get { return _allowEditEntry; }
        }

        public bool AllowDeleteAdjustment
        {
            get { return _allowDeleteAdjustment; }
        }

        public bool AllowAllocateAdjustmentToDifferentStaff
        {
            get { return _allowAllocateAdjustmentToDifferentStaff; }
        }

        /// <summary>
        /// Rebuilds every row from scratch. GroupBySheetEntry is read once so the whole pass uses
        /// one grouping mode; entries of another activity class are dropped inside
        /// AddSheetEntryToSummary.
        /// </summary>
        public void LoadSheetEntries()
        {
            _summaries.Clear();
            _summaryCache.Clear();

            var groupSheets = GroupBySheetEntry;

            foreach (var decision in _invoice.BillingDecisions)
            {
                AddSheetEntryToSummary(decision.SheetEntry.DataSourceRow, groupSheets);
            }

            OnPropertyChanged(new PropertyChangedEventArgs("SummarizedSheets"));
        }

        /// <summary>
        /// Adds one row under the current grouping and notifies listeners. It returns null when the
        /// row's activity class differs from ActivityClass, because the private overload skips such
        /// rows.
        /// </summary>
        public DetailBillingSheetEntry AddSheetEntryToSummary(DataRow sheetEntryRow)
        {
            DetailBillingSheetEntry billingSheetEntry = AddSheetEntryToSummary(sheetEntryRow, GroupBySheetEntry);
            OnPropertyChanged(new PropertyChangedEventArgs("SummarizedSheets"));
            return billingSheetEntry;
        }

        /// <summary>
        /// Walks every summary whose check state is not Unchecked, so checked and indeterminate
        /// rows both count. Inside each summary it looks only at entries that are themselves
        /// selected, and classifies each one by the first match among old progress, new progress
        /// and adjustment, with standard as the fallback. It returns the OR of the kinds found.
        /// </summary>
        public SelectedType InitializeAllowedActions()
        {
            var selectedType = SelectedType.None;
            decimal totalAdjustment = 0;

            var anyEntriesSelected = false;
            var haveValidAmounts = false;

            var haveAdjustments = false;
            var otherSelectedEntries = false;
            var haveOldProgressBills = false;
            var haveNewProgressBills = false;

            foreach (var sum in SummarizedSheets)
            {
                if (sum.Selected == System.Windows.Forms.CheckState.Unchecked)
                {
                    continue;
                }

                anyEntriesSelected = true;

                // Adjustment and BillAmount are taken from the whole summary, even when only some
                // of its entries are selected.
                if (sum.Adjustment != null)
                {
                    totalAdjustment += sum.Adjustment.Value;
                }

                if (sum.BillAmount != null)
                {
                    haveValidAmounts = true;
                }

                foreach (var entry in sum.Sheets)
                {
                    if (!entry.Selected)
                    {
                        continue;
                    }

                    if (entry.IsOldProgressBill)
                    {
                        haveOldProgressBills = true;
                        selectedType |= SelectedType.OldProgress;
                    }
                    else if (entry.IsNewProgressBill)
                    {
                        haveNewProgressBills = true;
                        selectedType |= SelectedType.NewProgress;
                    }
                    else if (entry.IsAdjustment)
                    {
                        haveAdjustments = true;
                        selectedType |= SelectedType.Adjustment;
                    }
                    else
                    {
                        otherSelectedEntries = true;
                        selectedType |= SelectedType.Standard;
                    }
                }
            }

            // Smart bill needs an old progress bill or a standard entry. Standard bill needs some
            // selection and no progress bill of either kind. For example, one standard entry plus
            // one new progress bill allows smart bill but not standard bill.
            _allowSmartBill = haveOldProgressBills || otherSelectedEntries;
            _allowStandardBill = anyEntriesSelected && !haveOldProgressBills && !haveNewProgressBills;
            _allowUnbillSelected = haveValidAmounts;

            //Don't allow editing if these privilege aren't met.

            PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;


            // Both roles are required; they gate editing of standard entries only.
            bool allowedToEdit = (privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Actions_TEEntry_EnterTE) 
                && privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_TEEntry_EnterTE));

            // && binds tighter than ||, so standard entries need both roles, while any selected
            // adjustment or new progress bill allows editing whatever the roles.
            _allowEditEntry = otherSelectedEntries && allowedToEdit || haveAdjustments || haveNewProgressBills;

            _allowDeleteAdjustment = haveAdjustments || haveNewProgressBills;

            // Needs a bill amount and a non-zero summed adjustment; adjustments of +10 and -10 sum
            // to zero and turn this off.
            _allowAllocateAdjustmentToDifferentStaff = haveValidAmounts && totalAdjustment != Decimal.Zero;

            return selectedType;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Dereferences Invoice, so raising any notification before Invoice is set throws. All
        /// notifications are dropped while the invoice suspends them.
        /// </summary>
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (Invoice.NotificationSuspended)
            {
                return;
            }
            
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        #region Implementation of IInvoiceDistributionModel

        /// <summary>
        /// Mirrors the invoice's flag into the local ignore flag. Clearing it resets the ignore
        /// flag first, so the UpdateAmountTotals call below actually raises the three total
        /// notifications once.
        /// </summary>
        public bool DistributingAmountsToBillingDecisions
        {
            get { return _invoice.DistributingAmountsToBillingDecisions; }
            set
            {
                _invoice.DistributingAmountsToBillingDecisions = value;
                _ingoreUpdateTotalAmtRequests = value;
                if (!value)
                {
                    UpdateAmountTotals();
                }
            }
        }

        public Dictionary<string, decimal?> CachedValues
        {
            get { return _invoice.CachedValues; }
        }

        public bool UseMessageBoxesForValidationMethods
        {
            get { return _invoice.UseMessageBoxesForValidationMethods; }
            set { _invoice.UseMessageBoxesForValidationMethods = value; }
        }

        #endregion

        public bool HaveStandardBillingDecisions
        {
            get { return _invoice.HaveStandardBillingDecisions; }
        }

        public bool IsDirty
        {
            get { return _invoice.IsDirty; }
            set { _invoice.IsDirty = value; }
        }

        public List<ProgressAdjustmentEntryModel> BillingAdjustmentsToCreate
        {
            get { return _invoice.BillingAdjustmentsToCreate; }
        }

        /// <summary>
        /// The invoice creates the adjustments; its bds argument is passed as null here. Every
        /// pending entry in BillingAdjustmentsToCreate then becomes a summary row.
        /// </summary>
        public void CreateBillingAdjustments(ICollection<IBillingDecision> billingDecisions, List<IBillingDecision> bds, ref decimal total)
        {
            _invoice.CreateBillingAdjustments(billingDecisions, null, ref total);

            // Collect the new entries into bds and add to total only when a list was supplied,
            // there are no standard decisions, and more than one decision was passed.
            var groupSheets = bds != null && !HaveStandardBillingDecisions && billingDecisions.Count != 1;
            foreach (var adjustment in _invoice.BillingAdjustmentsToCreate)
            {
                var summary = AddSheetEntryToSummary(adjustment.SheetEntryModel.DataSourceRow);
                if (groupSheets)
                {
                    bds.Add(summary);
                    total += summary.BillAmount ?? 0;
                }
            }
        }

        #region Internal Properties

        /// <summary>
        /// Setting the key writes the stored flags straight into the fields, bypassing the setters.
        /// Nothing is saved and no rows are rebuilt, so existing summaries keep their old grouping
        /// until LoadSheetEntries runs.
        /// </summary>
        internal string ScreenSettingsKey
        {
            get { return _screenSettingsKey; }
            set
            {
                _screenSettingsKey = value;
                RestoreGroupByColumnSettings();
            }
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Empties both collections; this class raises no PropertyChanged here, though the
        /// BindingList signals its own reset.
        /// </summary>
        internal virtual void ClearData()
        {
            SummarizedSheets.Clear();
            _summaryCache.Clear();
        }

        /// <summary>
        /// Finds the cache key by scanning for this exact summary object. If none matches,
        /// FirstOrDefault yields a null key and nothing is removed from the cache. Totals are
        /// refreshed unless distribution is in progress.
        /// </summary>
        internal void RemoveSummary(DetailBillingSheetEntrySummary summary)
        {
            SummarizedSheets.Remove(summary);
            string removedKey = _summaryCache.FirstOrDefault(pair => pair.Value == summary).Key;
            if (removedKey != null)
                _summaryCache.Remove(removedKey);
            UpdateAmountTotals();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Leaves the flag unchanged when no column setting exists for the key.
        /// </summary>
        private static void LoadGroupByColumnSetting(GridSettings gridSettings, string key, ref bool groupBy)
        {
            ColumnSettings setting = gridSettings.ColumnSettingsCollection[key];
            if (setting != null)
            {
                groupBy = setting.IsGroupByColumn;
            }
        }

        /// <summary>
        /// Walks down through screen settings, the "Band 0" grid settings and the column setting,
        /// creating and adding any level that is missing, then stores the flag. Only the in-memory
        /// settings object is changed here.
        /// </summary>
        private void SaveGroupByColumnSetting(string key, bool value)
        {
            string screenKey = ScreenSettingsKey;

            ScreenSettings settings =
                ClientSettings.Instance.CurrentStaffSettings.ScreenSettingsCollection[screenKey];
            if (settings == null)
            {
                settings = new ScreenSettings();
                settings.Key = screenKey;
                ClientSettings.Instance.CurrentStaffSettings.ScreenSettingsCollection.Add(settings);
            }

            GridSettings gridSettings = settings.GridSettingsCollection["Band 0"];
            if (gridSettings == null)
            {
                gridSettings = new GridSettings();
                gridSettings.Key = "Band 0";
                settings.GridSettingsCollection.Add(gridSettings);
            }

            ColumnSettings setting = gridSettings.ColumnSettingsCollection[key];
            if (setting == null)
            {
                setting = new ColumnSettings();
                setting.Key = key;
                gridSettings.ColumnSettingsCollection.Add(setting);
            }
            setting.IsGroupByColumn = value;
        }

        /// <summary>
        /// Returns without touching any flag when the screen or grid settings are missing, so the
        /// current flags stay in effect.
        /// </summary>
        private void RestoreGroupByColumnSettings()
        {
            string key = ScreenSettingsKey;

            ScreenSettings settings = ClientSettings.Instance.CurrentStaffSettings.ScreenSettingsCollection[key];
            if (settings == null)
            {
                return;
            }

            GridSettings gridSettings = settings.GridSettingsCollection["Band 0"];
            if (gridSettings == null)
            {
                return;
            }

            LoadGroupByColumnSetting(gridSettings, GroupByClientKey, ref _summarizingByClient);
            LoadGroupByColumnSetting(gridSettings, GroupByEngagementKey, ref _summarizingByEngagement);
            LoadGroupByColumnSetting(gridSettings, GroupByProjectKey, ref _summarizingByProject);
            LoadGroupByColumnSetting(gridSettings, GroupByStaffKey, ref _summarizingByStaff);
            LoadGroupByColumnSetting(gridSettings, GroupByActivityKey, ref _summarizingByActivity);
            LoadGroupByColumnSetting(gridSettings, GroupByTypeKey, ref _summarizingByType);
            LoadGroupByColumnSetting(gridSettings, GroupByDateKey, ref _summarizingByDate);
        }

        /// <summary>
        /// Builds the grouping key for one row, finds or creates its summary, and attaches the
        /// entry.
        /// </summary>
        private DetailBillingSheetEntry AddSheetEntryToSummary(DataRow sheetEntryRow, bool groupBySheetEntry)
        {
            var entry = new DetailBillingSheetEntry(sheetEntryRow, _invoice);

            // The entry is built before this check, but a row of another activity class is then
            // discarded and null returned.
            if (entry.SheetEntry.ActivityClass != _activityClass)
            {
                return null;
            }

            // In sheet-entry mode the key holds only the invariant-culture SheetEntryKEY.
            // Otherwise each enabled field is appended with the "{{{0}}}, " pattern, always in the
            // same order, so entries that match in every enabled field share one summary.
            var key = string.Empty;
            if (groupBySheetEntry)
            {
                key += entry.SheetEntryKEY.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            if (_summarizingByClient)
            {
                key += TelveTro.Common.StringFormatter.Format("{{{0}}}, ", entry.ClientId);
            }
            if (_summarizingByEngagement)
            {
                key += TelveTro.Common.StringFormatter.Format("{{{0}}}, ", entry.EngagementKey);
            }
            if (_summarizingByProject)
            {
                key += TelveTro.Common.StringFormatter.Format("{{{0}}}, ", entry.ProjectNumber);
            }
            if (_summarizingByStaff)
            {
                key += TelveTro.Common.StringFormatter.Format("{{{0}}}, ", entry.StaffId);
            }
            if (_summarizingByActivity)
            {
                key += TelveTro.Common.StringFormatter.Format("{{{0}}}, ", entry.Activity);
            }
            if (_summarizingByType)
            {
                key += TelveTro.Common.StringFormatter.Format("{{{0}}}, ", entry.Type);
            }
            if (_summarizingByDate)
            {
                // Dates use the invariant "g" format, so entries are compared only down to that
                // format's precision. Entries with no date format to an empty value and group
                // together.
                key += TelveTro.Common.StringFormatter.Format("{{{0}}}, ",
                    entry.Date != null
                        ? entry.Date.Value.ToString("g", System.Globalization.CultureInfo.InvariantCulture)
                        : string.Empty);
            }

            DetailBillingSheetEntrySummary sum;
            // Leaves sum null when the key is not yet cached.
            _summaryCache.TryGetValue(key, out sum);

            var newSummary = sum == null;
            if (newSummary)
            {
                sum = new DetailBillingSheetEntrySummary();
                sum.Parent = this;
                _summaryCache[key] = sum;
            }
            sum.AddSheetEntry(entry);
            
            // A new summary enters the bound list only after its first entry is attached, so the
            // list never receives an empty new row.
            if (newSummary)
            {
                _summaries.Add(sum);
            }

            return entry;
        }

        /// <summary>
        /// Flattens every entry of every summary in list order. It is passed as a method group, so
        /// the result reflects the rows at the moment the processor calls it.
        /// </summary>
        private ICollection<IBillingDecision> GetBillingDecisions()
        {
            var decisions = new Collection<IBillingDecision>();
            foreach (var sum in _summaries)
            {
                foreach (var entry in sum.Sheets)
                {
                    decisions.Add(entry);
                }
            }
            return decisions;
        }

        /// <summary>
        /// Returns null rather than zero when there is no invoice or no entry matches both the
        /// activity class and the method.
        /// </summary>
        private decimal? CalculateLiveOpenUnits(ActivityMethod activityMethod)
        {
            decimal? total = null;
            if (_invoice == null)
            {
                return total;
            }

            foreach (var decision in _invoice.BillingDecisions)
            {
                SheetEntryModel sheetEntry = decision.SheetEntry;
                if (sheetEntry.ActivityClass == _activityClass && sheetEntry.ActivityMethod == activityMethod)
                {
                    total = (total ?? 0M) + sheetEntry.SheetsInvoiceDetailBillingView.LiveOpenUnits;
                }
            }
            return total;
        }

        /// <summary>
        /// Covers every method within the activity class and returns null under the same conditions
        /// as the unit totals.
        /// </summary>
        private decimal? CalculateTotalWipAmount()
        {
            decimal? total = null;
            if (_invoice == null)
            {
                return total;
            }

            foreach (var decision in _invoice.BillingDecisions)
            {
                SheetEntryModel sheetEntry = decision.SheetEntry;
                if (sheetEntry.ActivityClass == _activityClass)
                {
                    total = (total ?? 0M) + sheetEntry.LiveOpenAmount;
                }
            }
            return total;
        }

        /// <summary>
        /// Skipped while a distribution is in progress; the caller that clears the flag raises the
        /// totals afterwards.
        /// </summary>
        internal void UpdateAmountTotals()
        {
            if (_ingoreUpdateTotalAmtRequests)
            {
                return;
            }
            OnPropertyChanged(new PropertyChangedEventArgs("TotalBilled"));
            OnPropertyChanged(new PropertyChangedEventArgs("TotalAdjusted"));
            OnPropertyChanged(new PropertyChangedEventArgs("TotalCarryover"));
        }

        #endregion

    }
}
