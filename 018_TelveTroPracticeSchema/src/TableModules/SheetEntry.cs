/*
 * Handles rows of the Sheet_Entry table in a DataSet. It describes the table's columns, checks the
 * approval and posting fields, fills default unit cost and unit price from activity, engagement
 * and staff rate data, and computes the calculated amount. The rate and amount code shares three
 * kinds of lookup: activity rows are found in the DataSet or merged in from the data service,
 * engagement rows come through a helper that searches the DataSet or database, and staff rate rows
 * are queried directly. FillDefaultRateAndCalculateAmount fills rates before it calculates, so the
 * amount uses the unit price it has just written. The approve and post checks compare a column's
 * original and current values and test the caller's privileges.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules
{
    /// <summary>
    /// Table module for the Sheet_Entry table. Instance methods reach the DataSet through Table and
    /// the data service through DataService, both supplied through the base class, while the static
    /// members work only on the row and service they are given.
    /// </summary>
    public class SheetEntry : TableModuleBase
    {
        /// <summary>
        /// Key in the table's ExtendedProperties. IsUnapprovingAndApprovingInSameUpdate only checks
        /// that the key is present and never reads its value.
        /// </summary>
        public const string IsModifyingPostedTimeTag = "IsModifyingPostedTime";
        /// <summary>
        /// Key in the table's ExtendedProperties whose value IsComplete reads as int? and compares
        /// with the row's sheet_entry_KEY. A missing property reads as null, and in the lifted
        /// comparison null equals null, so a row with a null key also matches when the property is
        /// absent.
        /// </summary>
        public const string IsStoppingTimerForKeyTag = "IsStoppingTimerForKey";
        /// <summary>
        /// Backing fields for the descriptor properties below. Each stays null until its property
        /// is first read and then holds one instance shared by every SheetEntry.
        /// </summary>
        private static KeyColumnDescriptor _StaffKeyColumnDescriptor;
        private static DateTimeColumnDescriptor _SheetDateColumnDescriptor;
        private static KeyColumnDescriptor _ClientKeyColumnDescriptor;
        private static KeyColumnDescriptor _EngagementKeyColumnDescriptor;
        private static KeyColumnDescriptor _ProjectKeyColumnDescriptor;
        private static KeyColumnDescriptor _ActivityKeyColumnDescriptor;
        private static DateTimeColumnDescriptor _EntryDateColumnDescriptor;
        private static KeyColumnDescriptor _StaffBillingRateKeyColumnDescriptor;
        private static DecimalColumnDescriptor _UnitsColumnDescriptor;
        private static DecimalColumnDescriptor _UnitCostColumnDescriptor;
        private static DecimalColumnDescriptor _UnitPriceColumnDescriptor;
        private static DecimalColumnDescriptor _AmountColumnDescriptor;
        private static DecimalColumnDescriptor _CalculatedAmountColumnDescriptor;
        private static BooleanColumnDescriptor _AmountIsOverriddenColumnDescriptor;
        private static StringColumnDescriptor _CommentColumnDescriptor;
        private static StringColumnDescriptor _BillerNoteColumnDescriptor;
        private static KeyColumnDescriptor _SheetEntryTypeKeyColumnDescriptor;
        private static KeyColumnDescriptor _ActivityActivityClassKeyColumnDescriptor;
        private static KeyColumnDescriptor _ActivityActivityMethodKeyColumnDescriptor;
        private static BooleanColumnDescriptor _BilledColumnDescriptor;
        private static BooleanColumnDescriptor _CompleteColumnDescriptor;
        private static DecimalColumnDescriptor _LiveOpenAmountColumnDescriptor;
        private static DecimalColumnDescriptor _LiveOpenUnitsColumnDescriptor;
        private static KeyColumnDescriptor _TimerKeyColumnDescriptor;
        private static DateTimeColumnDescriptor _ApprovedDateColumnDescriptor;
        private static KeyColumnDescriptor _ApprovedStaffKeyColumnDescriptor;
        private static DateTimeColumnDescriptor _PostedDateColumnDescriptor;
        private static KeyColumnDescriptor _PostedStaffKeyColumnDescriptor;
        /// <summary>
        /// Cached result of ColumnDescriptors, built on first access from the static descriptor
        /// properties.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Binds the module to the table named Sheet_Entry in the given DataSet. No data is loaded
        /// here.
        /// </summary>
        public SheetEntry(DataSet data, IDataService dataService)
            : base(data, @"Sheet_Entry", dataService)
        {
        }

        /// <summary>
        /// Each descriptor property uses the ?? pattern. The first read builds the descriptor from
        /// the matching SheetEntryEntity definition and stores it in its static field, and later
        /// reads return that same object.
        /// </summary>
        public static KeyColumnDescriptor StaffKeyColumnDescriptor =>
            _StaffKeyColumnDescriptor ?? (_StaffKeyColumnDescriptor =
                new KeyColumnDescriptor(SheetEntryEntity.StaffKeyColumnDescriptor, true, false, false, @"Staff"));

        public static DateTimeColumnDescriptor SheetDateColumnDescriptor => _SheetDateColumnDescriptor ??
                                                                            (_SheetDateColumnDescriptor =
                                                                                new DateTimeColumnDescriptor(
                                                                                    SheetEntryEntity
                                                                                        .SheetDateColumnDescriptor
                                                                                    , true, false));

        public static KeyColumnDescriptor ClientKeyColumnDescriptor => _ClientKeyColumnDescriptor ??
                                                                       (_ClientKeyColumnDescriptor =
                                                                           new KeyColumnDescriptor(
                                                                               SheetEntryEntity
                                                                                   .ClientKeyColumnDescriptor, false,
                                                                               false, false, @"Client"));

        public static KeyColumnDescriptor EngagementKeyColumnDescriptor => _EngagementKeyColumnDescriptor ??
                                                                           (_EngagementKeyColumnDescriptor =
                                                                               new KeyColumnDescriptor(
                                                                                   SheetEntryEntity
                                                                                       .EngagementKeyColumnDescriptor,
                                                                                   false, false, false, @"Engagement"));

        public static KeyColumnDescriptor ProjectKeyColumnDescriptor => _ProjectKeyColumnDescriptor ??
                                                                        (_ProjectKeyColumnDescriptor =
                                                                            new KeyColumnDescriptor(
                                                                                SheetEntryEntity
                                                                                    .ProjectKeyColumnDescriptor, false,
                                                                                false, false, @"Project"));

        public static KeyColumnDescriptor ActivityKeyColumnDescriptor => _ActivityKeyColumnDescriptor ??
                                                                         (_ActivityKeyColumnDescriptor =
                                                                             new KeyColumnDescriptor(
                                                                                 SheetEntryEntity
                                                                                     .ActivityKeyColumnDescriptor,
                                                                                 false, false, false, @"Activity"));

        public static DateTimeColumnDescriptor EntryDateColumnDescriptor => _EntryDateColumnDescriptor ??
                                                                            (_EntryDateColumnDescriptor =
                                                                                new DateTimeColumnDescriptor(
                                                                                    SheetEntryEntity
                                                                                        .EntryDateColumnDescriptor,
                                                                                    false, false));

        /// <summary>
        /// Only this descriptor and the approved and posted staff descriptors pass true as the
        /// fourth constructor argument. Every other key descriptor here passes false.
        /// </summary>
        public static KeyColumnDescriptor StaffBillingRateKeyColumnDescriptor => _StaffBillingRateKeyColumnDescriptor ??
            (_StaffBillingRateKeyColumnDescriptor =
                new KeyColumnDescriptor(SheetEntryEntity.StaffBillingRateKeyColumnDescriptor, false, false, true,
                    @"Staff_Billing_Rate"));

        /// <summary>
        /// Units, Amount, CalculatedAmount and LiveOpenUnits all pass -9999999.99 and 9999999.99.
        /// UnitCost and UnitPrice pass 0 and 99999.9999.
        /// </summary>
        public static DecimalColumnDescriptor UnitsColumnDescriptor => _UnitsColumnDescriptor ??
                                                                       (_UnitsColumnDescriptor =
                                                                           new DecimalColumnDescriptor(
                                                                               SheetEntryEntity.UnitsColumnDescriptor,
                                                                               false, false, -9999999.99M, 9999999.99M,
                                                                               false));

        public static DecimalColumnDescriptor UnitCostColumnDescriptor => _UnitCostColumnDescriptor ??
                                                                          (_UnitCostColumnDescriptor =
                                                                              new DecimalColumnDescriptor(
                                                                                  SheetEntryEntity
                                                                                      .UnitCostColumnDescriptor, false,
                                                                                  false, 0.0000M, 99999.9999M, false));

        public static DecimalColumnDescriptor UnitPriceColumnDescriptor => _UnitPriceColumnDescriptor ??
                                                                           (_UnitPriceColumnDescriptor =
                                                                               new DecimalColumnDescriptor(
                                                                                   SheetEntryEntity
                                                                                       .UnitPriceColumnDescriptor,
                                                                                   false, false, 0.0000M, 99999.9999M,
                                                                                   false));

        public static DecimalColumnDescriptor AmountColumnDescriptor => _AmountColumnDescriptor ??
                                                                        (_AmountColumnDescriptor =
                                                                            new DecimalColumnDescriptor(
                                                                                SheetEntryEntity.AmountColumnDescriptor,
                                                                                false, false, -9999999.99M,
                                                                                9999999.99M, false));

        public static DecimalColumnDescriptor CalculatedAmountColumnDescriptor => _CalculatedAmountColumnDescriptor ??
            (_CalculatedAmountColumnDescriptor = new DecimalColumnDescriptor(
                SheetEntryEntity.CalculatedAmountColumnDescriptor, false, false, -9999999.99M, 9999999.99M, false));

        public static BooleanColumnDescriptor AmountIsOverriddenColumnDescriptor => _AmountIsOverriddenColumnDescriptor ??
            (_AmountIsOverriddenColumnDescriptor = new BooleanColumnDescriptor(SheetEntryEntity.AmountIsOverriddenColumnDescriptor, false, false));

        public static StringColumnDescriptor CommentColumnDescriptor => _CommentColumnDescriptor ??
            (_CommentColumnDescriptor = new StringColumnDescriptor(SheetEntryEntity.CommentColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal));

        public static StringColumnDescriptor BillerNoteColumnDescriptor => _BillerNoteColumnDescriptor ??
            (_BillerNoteColumnDescriptor = new StringColumnDescriptor(SheetEntryEntity.BillerNoteColumnDescriptor, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal));

        public static KeyColumnDescriptor SheetEntryTypeKeyColumnDescriptor => _SheetEntryTypeKeyColumnDescriptor ??
            (_SheetEntryTypeKeyColumnDescriptor = new KeyColumnDescriptor(SheetEntryEntity.SheetEntryTypeKeyColumnDescriptor, false, false, false, @"Sheet_Entry_Type"));

        public static KeyColumnDescriptor ActivityActivityClassKeyColumnDescriptor => _ActivityActivityClassKeyColumnDescriptor ??
            (_ActivityActivityClassKeyColumnDescriptor = new KeyColumnDescriptor(SheetEntryEntity.ActivityActivityClassKeyColumnDescriptor, false, false, false, @"Activity_Class"));

        public static KeyColumnDescriptor ActivityActivityMethodKeyColumnDescriptor => _ActivityActivityMethodKeyColumnDescriptor ??
            (_ActivityActivityMethodKeyColumnDescriptor = new KeyColumnDescriptor(SheetEntryEntity.ActivityActivityMethodKeyColumnDescriptor, false, false, false, @"Activity_Method"));

        public static BooleanColumnDescriptor BilledColumnDescriptor => _BilledColumnDescriptor ??
            (_BilledColumnDescriptor = new BooleanColumnDescriptor(SheetEntryEntity.BilledColumnDescriptor, false, false));

        public static BooleanColumnDescriptor CompleteColumnDescriptor => _CompleteColumnDescriptor ??
            (_CompleteColumnDescriptor = new BooleanColumnDescriptor(SheetEntryEntity.CompleteColumnDescriptor, false, false));

        /// <summary>
        /// This is the only decimal descriptor here that passes decimal.MinValue and
        /// decimal.MaxValue where the others pass narrower values.
        /// </summary>
        public static DecimalColumnDescriptor LiveOpenAmountColumnDescriptor => _LiveOpenAmountColumnDescriptor ??
            (_LiveOpenAmountColumnDescriptor = new DecimalColumnDescriptor(SheetEntryEntity.LiveOpenAmountColumnDescriptor, false, false, decimal.MinValue, decimal.MaxValue, false));

        public static DecimalColumnDescriptor LiveOpenUnitsColumnDescriptor => _LiveOpenUnitsColumnDescriptor ??
            (_LiveOpenUnitsColumnDescriptor = new DecimalColumnDescriptor(
                SheetEntryEntity.LiveOpenUnitsColumnDescriptor, false, false, -9999999.99M, 9999999.99M, false));

        public static KeyColumnDescriptor TimerKeyColumnDescriptor => _TimerKeyColumnDescriptor ?? (_TimerKeyColumnDescriptor =
            new KeyColumnDescriptor(SheetEntryEntity.TimerKeyColumnDescriptor, false, false, false, @"Timer"));

        public static DateTimeColumnDescriptor ApprovedDateColumnDescriptor => _ApprovedDateColumnDescriptor ??
                                                                               (_ApprovedDateColumnDescriptor =
                                                                                   new DateTimeColumnDescriptor(
                                                                                       SheetEntryEntity
                                                                                           .ApprovedDateColumnDescriptor,
                                                                                       false, false));

        public static KeyColumnDescriptor ApprovedStaffKeyColumnDescriptor => _ApprovedStaffKeyColumnDescriptor ?? (
            _ApprovedStaffKeyColumnDescriptor = new KeyColumnDescriptor(
                SheetEntryEntity.ApprovedStaffKeyColumnDescriptor, false, false, true, @"Staff"));

        public static DateTimeColumnDescriptor PostedDateColumnDescriptor => _PostedDateColumnDescriptor ??
                                                                             (_PostedDateColumnDescriptor =
                                                                                 new DateTimeColumnDescriptor(
                                                                                     SheetEntryEntity
                                                                                         .PostedDateColumnDescriptor,
                                                                                     false, false));

        public static KeyColumnDescriptor PostedStaffKeyColumnDescriptor => _PostedStaffKeyColumnDescriptor ??
            (_PostedStaffKeyColumnDescriptor = new KeyColumnDescriptor(SheetEntryEntity.PostedStaffKeyColumnDescriptor,
                false, false, true, @"Staff"));

        /// <summary>
        /// Reading this property also forces every descriptor property listed in the array to be
        /// created. The collection is built once and reused afterwards.
        /// </summary>
        public override ColumnDescriptorCollection ColumnDescriptors => _columnDescriptors ??
                                                                        (_columnDescriptors =
                                                                            new ColumnDescriptorCollection(
                                                                                new IColumnDescriptor[]
                                                                                {
                                                                                    StaffKeyColumnDescriptor,
                                                                                    ClientKeyColumnDescriptor,
                                                                                    EngagementKeyColumnDescriptor,
                                                                                    ProjectKeyColumnDescriptor,
                                                                                    ActivityKeyColumnDescriptor,
                                                                                    EntryDateColumnDescriptor,
                                                                                    StaffBillingRateKeyColumnDescriptor,
                                                                                    UnitsColumnDescriptor,
                                                                                    UnitCostColumnDescriptor,
                                                                                    UnitPriceColumnDescriptor,
                                                                                    AmountColumnDescriptor,
                                                                                    CalculatedAmountColumnDescriptor,
                                                                                    AmountIsOverriddenColumnDescriptor,
                                                                                    CommentColumnDescriptor,
                                                                                    BillerNoteColumnDescriptor,
                                                                                    SheetEntryTypeKeyColumnDescriptor,
                                                                                    ActivityActivityClassKeyColumnDescriptor,
                                                                                    ActivityActivityMethodKeyColumnDescriptor,
                                                                                    BilledColumnDescriptor,
                                                                                    CompleteColumnDescriptor,
                                                                                    LiveOpenAmountColumnDescriptor,
                                                                                    LiveOpenUnitsColumnDescriptor,
                                                                                    StaffKeyColumnDescriptor,
                                                                                    TimerKeyColumnDescriptor,
                                                                                    SheetDateColumnDescriptor,
                                                                                    ApprovedDateColumnDescriptor,
                                                                                    ApprovedStaffKeyColumnDescriptor,
                                                                                    PostedDateColumnDescriptor,
                                                                                    PostedStaffKeyColumnDescriptor
                                                                                }));

        /// <summary>
        /// The &amp;= operator evaluates both sides, so ValidateDateFields still runs and sets its
        /// column errors even after the base validation has failed. The caller gets every error in
        /// one pass.
        /// </summary>
        public override bool DataValidation(System.Data.DataRow row)
        {
            var valid = true;
            valid &= base.DataValidation(row);
            valid &= ValidateDateFields(row);
            return valid;
        }

        /// <summary>
        /// Stamps the caller's staff key and today's date into the approval columns and the posting
        /// columns when they were empty. changedRow reports whether anything was written and starts
        /// false, so a row that is already approved and posted comes back unchanged.
        /// </summary>
        public static void ApproveAndPostAdjustmentEntry(DataRow row, out bool changedRow, ICommonDataService dataService)
        {
            changedRow = false;
            // An added row has no original version and falls back to Default. For other rows,
            // emptiness is judged on the stored values, so a key that the current edit cleared
            // still counts as set and is not stamped again.
            var version = DataRowVersion.Default;
            if (row.HasVersion(DataRowVersion.Original))
            {
                version = DataRowVersion.Original;
            }
            // Today's date is read once, so approval and posting get the same date even if the
            // call runs across midnight.
            DateTime dateToUse = DateTime.Today;
            // The two blocks are independent. A row whose original is approved but not yet posted
            // gets only the posting stamp, and the writes go to the current version.
            if (row["approved__staff_KEY", version].Equals(DBNull.Value))
            {
                row["approved__staff_KEY"] = dataService.Authorization.StaffKey;
                row["approved_date"] = dateToUse;
                changedRow = true;
            }
            if (row["posted__staff_KEY", version].Equals(DBNull.Value))
            {
                row["posted__staff_KEY"] = dataService.Authorization.StaffKey;
                row["posted_date"] = dateToUse;
                changedRow = true;
            }
        }

        /// <summary>
        /// nKey is the activity key and nKey2 the engagement key. When either is null, the row is
        /// left untouched. The activity lookup may merge a fetched row into the DataSet as a side
        /// effect before the static overload does the arithmetic.
        /// </summary>
        public void CalculateAmount(System.Data.DataRow row)
        {
            int? nKey = row.Field<int?>("activity_KEY");
            int? nKey2 = row.Field<int?>("engagement_KEY");
            if (nKey2.HasValue && nKey.HasValue)
            {
                var engagementRow = GetEngagementRow(nKey2.Value);
                var activityRow = GetRowByKey(ActivityEntity.Instance, nKey.Value);

                CalculateAmount(row, activityRow, engagementRow);
            }
        }

        /// <summary>
        /// Writes calculated_amount as unit_price × units × markup, rounded, then copies it into
        /// amount unless an override applies. Example: units 2.5, price 5 and markup 1 give 12.5.
        /// This becomes 13 when RoundExtension is true, because rounding is to 0 decimals and away
        /// from zero, and 12.50 when it is false. A missing engagement or activity row makes the
        /// method do nothing.
        /// </summary>
        private static void CalculateAmount(DataRow sheetEntryRow, DataRow activityRow, DataRow engagementRow)
        {
            if (engagementRow != null && activityRow != null)
            {
                decimal? dUnits = sheetEntryRow.Field<decimal?>("units");
                decimal? dUnitPrice = sheetEntryRow.Field<decimal?>("unit_price");
                // Field<bool> throws on DBNull, so amount_is_overridden must hold a value before
                // this runs.
                bool amountIsOverridden = sheetEntryRow.Field<bool>("amount_is_overridden");
                // Field<ActivityMethod> on a non-nullable enum throws if the activity's method
                // column is DBNull.
                var eActivityMethod = activityRow.Field<ActivityMethod>(ActivityEntity.ActivityMethodKey);
                // Only a stored true gives 0 decimals. False, null or DBNull all give 2.
                int iDecimals = activityRow[ActivityEntity.RoundExtension].Equals(true) ? 0 : 2;
                // A null markup counts as 1. A zero or negative markup is also forced to 1, and so
                // is any markup on an expense activity, so this method never marks up expense
                // amounts. Example: markup 1.1 on a time activity with units 1.5 and price 120
                // gives 198.00.
                decimal markupFactor = engagementRow.Field<decimal?>(EngagementEntity.MarkupFactor) ?? 1m;
                if (markupFactor <= 0 || eActivityMethod == ActivityMethod.Expense)
                {
                    markupFactor = 1;
                }

                // If units or unit_price is null, calculated_amount keeps its previous value, and
                // the next step may still copy that older value into amount.
                if (dUnitPrice.HasValue && dUnits.HasValue)
                {
                    sheetEntryRow["calculated_amount"] = Math.Round(dUnitPrice.Value*dUnits.Value * markupFactor,
                        iDecimals, MidpointRounding.AwayFromZero);
                }

                // An override is honoured only while amount holds a value. A null amount is always
                // refilled from calculated_amount, which may itself be DBNull.
                if (!amountIsOverridden || sheetEntryRow.IsNull("amount"))
                {
                    sheetEntryRow["amount"] = sheetEntryRow["calculated_amount"];
                }
            }
        }

        /// <summary>
        /// Runs the same rate fill but leaves calculated_amount and amount alone.
        /// </summary>
        public void FillDefaultRate(System.Data.DataRow row)
        {
            FillDefaultRateAndCalculateAmount(row, false);
        }

        /// <summary>
        /// Expense activities take their prices straight from the activity row and need no
        /// engagement. Time activities need the engagement and the staff's rate data. The method
        /// returns early, keeping whatever it has already written, when the activity or engagement
        /// key is null or its row cannot be found.
        /// </summary>
        public void FillDefaultRateAndCalculateAmount(System.Data.DataRow row, bool calculateAmount = true)
        {
            int? activityKey = row.Field<int?>("activity_KEY");
            if (!activityKey.HasValue)
            {
                return;
            }
            DataRow activityRow = GetRowByKey(ActivityEntity.Instance, activityKey.Value);
            if (activityRow == null)
            {
                return;
            }
            // Field<ActivityMethod> throws if the activity's method column is DBNull.
            var activityMethod = activityRow.Field<ActivityMethod>(ActivityEntity.ActivityMethodKey);
            // The expense fill runs before the engagement check. An expense row without an
            // engagement still gets its activity prices but skips the amount calculation below.
            if (activityMethod == ActivityMethod.Expense)
            {

                FillDefaultRateForExpenseActivity(row, activityRow);
            }

            int? engagementKey = row.Field<int?>("engagement_KEY");
            if (!engagementKey.HasValue)
            {
                return;
            }
            DataRow engagementRow = GetEngagementRow(engagementKey.Value);
            if (engagementRow == null)
            {
                return;
            }
            if (activityMethod != ActivityMethod.Expense)
            {
                FillDefaultRateForTimeActivity(row, activityRow, engagementRow);
            }

            // The amount is computed after the rate fill, so it uses the unit price written just
            // above. The activity and engagement rows already fetched are reused instead of being
            // looked up again.
            if (calculateAmount)
            {
                CalculateAmount(row, activityRow, engagementRow);
            }
        }

        /// <summary>
        /// Copies activity prices only into empty columns, so a price the user already entered is
        /// kept. A null activity price leaves the column null.
        /// </summary>
        private static void FillDefaultRateForExpenseActivity(DataRow row, DataRow activityRow)
        {
            if (row.IsNull("unit_price") && !activityRow.IsNull(ActivityEntity.UnitPrice))
            {
                row["unit_price"] = activityRow[ActivityEntity.UnitPrice];
            }
            if (row.IsNull("unit_cost") && !activityRow.IsNull(ActivityEntity.UnitCost))
            {
                row["unit_cost"] = activityRow[ActivityEntity.UnitCost];
            }
        }

        /// <summary>
        /// Sets unit_cost from the staff's rate table and unit_price from the engagement or
        /// activity rate rules. The null-row guard protects callers other than
        /// FillDefaultRateAndCalculateAmount, which already returns on a missing row.
        /// </summary>
        private void FillDefaultRateForTimeActivity(DataRow row, DataRow activityRow, DataRow engagementRow)
        {
            if ((activityRow == null) || (engagementRow == null))
            {
                return;
            }

            int? staffKey = row.Field<int?>("staff_KEY");
            DateTime? entryDate = row.Field<DateTime?>("entry_date");
            // All of client, staff and entry date must be present. Once a staff_billing_rate_KEY
            // is stored, cost and price are left as they are on later calls. Fixed-rate paths
            // never store that key, so those prices are rewritten each time this runs.
            if (!row.IsNull("client_KEY") && staffKey.HasValue && entryDate.HasValue &&
                row.IsNull("staff_billing_rate_KEY"))
            {
                // The staff's rate table effective on or before the entry date supplies the hourly
                // cost.
                DataRow staffRateTableRow = GetStaffRateTableRow(staffKey.Value, entryDate.Value);
                if (staffRateTableRow != null)
                {
                    row["unit_cost"] = staffRateTableRow[StaffRateTableEntity.HourlyCost];
                }
                else
                {
                    // With no rate table, cost is written as 0 rather than left null. Every
                    // billing-rate lookup below then returns null, because GetStaffBillingRateRow
                    // short-circuits on a null table.
                    row["unit_cost"] = 0;
                }

                // Field<RateType> throws if the engagement's rate type is DBNull.
                RateType engagementRateType = engagementRow.Field<RateType>(EngagementEntity.RateTypeKey);
                // A fixed-rate engagement decides the price on its own: its FixedRate is written
                // and the activity is not consulted.
                if (engagementRateType == RateType.FixedRate)
                {
                    row["unit_price"] = engagementRow[EngagementEntity.FixedRate];
                }
                else
                {
                    // For an hourly engagement with a billing rate type, the price comes from the
                    // staff rate table's row for that type. Example: an hourly engagement with
                    // billing type 3 and a rate table holding a type 3 row gets that row's key and
                    // billable rate written.
                    int? engagementBillingType = engagementRow.Field<int?>(EngagementEntity.BillingRateTypeKey);
                    DataRow billingRateRow = null;
                    if ((engagementRateType == RateType.Hourly) && engagementBillingType.HasValue)
                    {
                        billingRateRow = GetStaffBillingRateRow(staffRateTableRow, engagementBillingType.Value);
                        if (billingRateRow != null)
                        {
                            row["staff_billing_rate_KEY"] =
                                billingRateRow[StaffBillingRateEntity.StaffBillingRateKey];
                            row["unit_price"] = billingRateRow[StaffBillingRateEntity.BillableRate];
                        }
                    }
                    // This fallback runs when the engagement produced no rate row. That happens
                    // when the engagement is neither fixed nor hourly, when it has no billing
                    // type, or when no rate table or matching rate row exists.
                    if (billingRateRow == null)
                    {
                        //there are no rates available for the engagement's billing rate type
                        //so use the rate type from the activity
                        RateType activityRateType = activityRow.Field<RateType>(ActivityEntity.RateTypeKey);
                        int? activityBillingType = activityRow.Field<int?>(ActivityEntity.BillingRateTypeKey);
                        // The activity's hourly type is queried only when it differs from the
                        // lookup already tried: the engagement is not hourly, or the activity's
                        // billing type differs from the engagement's. An identical query that just
                        // failed is not repeated.
                        if ((activityRateType == RateType.Hourly) && activityBillingType.HasValue &&
                            ((engagementRateType != RateType.Hourly) || (activityBillingType != engagementBillingType)))
                        {
                            billingRateRow = GetStaffBillingRateRow(staffRateTableRow, activityBillingType.Value);
                            if (billingRateRow != null)
                            {
                                row["staff_billing_rate_KEY"] =
                                    billingRateRow[StaffBillingRateEntity.StaffBillingRateKey];
                                row["unit_price"] = billingRateRow[StaffBillingRateEntity.BillableRate];
                            }
                        }
                        else if (activityRateType == RateType.FixedRate)
                        {
                            row["unit_price"] = activityRow[ActivityEntity.UnitPrice];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether a sheet entry can count as finished. It must have no running timer and
        /// have every required key, date and amount set, and the project rule below must not block
        /// it.
        /// </summary>
        public bool IsComplete(DataRow sheetEntryRow, FirmSettings firmSettings)
        {
            // The guard tests the module's table state, not the row passed in; the row parameter
            // is only named in the exception.
            if ((EntityTableCompareState & EntityTableCompareStates.HasRequiredColumns) !=
                EntityTableCompareStates.HasRequiredColumns)
            {
                throw new ArgumentException(
                    @"DataRow must be a SheetEntry row with all required fields", nameof(sheetEntryRow));
            }
            // A row still linked to a timer is never complete.
            if (!sheetEntryRow["timer_KEY"].Equals(DBNull.Value))
            {
                return false;
            }
            // Any one of these columns holding DBNull makes the entry incomplete.
            if (sheetEntryRow["staff_KEY"].Equals(DBNull.Value) ||
                sheetEntryRow["activity_KEY"].Equals(DBNull.Value) ||
                sheetEntryRow["client_KEY"].Equals(DBNull.Value) ||
                sheetEntryRow["engagement_KEY"].Equals(DBNull.Value) ||
                sheetEntryRow["entry_date"].Equals(DBNull.Value) ||
                sheetEntryRow["staff_KEY"].Equals(DBNull.Value) ||
                sheetEntryRow["sheet_date"].Equals(DBNull.Value) ||
                sheetEntryRow["units"].Equals(DBNull.Value) ||
                sheetEntryRow["unit_cost"].Equals(DBNull.Value) ||
                sheetEntryRow["unit_price"].Equals(DBNull.Value) ||
                sheetEntryRow["amount"].Equals(DBNull.Value))
            {
                return false;
            }

            // The project rule applies only to the entry whose timer is being stopped, as named by
            // the table's extended property. It returns false when sheet approval is off, projects
            // are required, the entry has no project, and its engagement has a project schedule
            // item whose tracking description is neither None nor MultiProject. Because of &&, the
            // database query runs last, only after the cheaper tests pass.
            var isEditingTimerSheetEntry = sheetEntryRow.Table.ExtendedProperties[IsStoppingTimerForKeyTag] as int?;
            var sheetEntryKey = sheetEntryRow.Field<int?>("sheet_entry_KEY");
            if (isEditingTimerSheetEntry == sheetEntryKey &&
                (!firmSettings.RequireSheetApproval && firmSettings.RequireEntryProject &&
                 sheetEntryRow.IsNull("project_KEY") &&
                 DataService.Exists(Entities.ScheduleItem.Restrict(
                        Fields.EngagementKey ==
                        sheetEntryRow.Field<int>("engagement_KEY") &
                        Fields.ScheduleItemTypeKey == ScheduleItemType.Project &
                        Fields.TrackingDescriptionKey.NotIn(Enumerations.TrackingDescription.None,
                            Enumerations.TrackingDescription.MultiProject)))))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true if either the engagement or the activity uses a fixed rate. The engagement
        /// is checked first and can answer without the activity lookup, and either lookup may load
        /// rows into the DataSet.
        /// </summary>
        public bool HasFixedRate(DataRow row)
        {
            int? engagementKey = row.Field<int?>("engagement_KEY");
            if (engagementKey.HasValue)
            {
                DataRow engagementRow = GetEngagementRow(engagementKey.Value);
                if ((engagementRow != null) &&
                    engagementRow.Field<RateType>(EngagementEntity.RateTypeKey) == RateType.FixedRate)
                {
                    return true;
                }
            }

            int? activityKey = row.Field<int?>("activity_KEY");
            if (activityKey.HasValue)
            {
                DataRow activityRow = GetRowByKey(ActivityEntity.Instance, activityKey.Value);
                if ((activityRow != null) &&
                    activityRow.Field<RateType>(ActivityEntity.RateTypeKey) == RateType.FixedRate)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Flags an approval or posting date that has no staff key, but only when the stored row
        /// had no staff key either. Added rows pass, and so do rows whose key is being cleared in
        /// this edit. Deleted rows are skipped because their current version cannot be read.
        /// </summary>
        public bool ValidateDateFields(DataRow row)
        {
            var valid = true;

            if (row.RowState != DataRowState.Deleted)
            {
                // Error messages are produced in the data service's current language.
                var cultureInfo = DataService.LanguageProvider.Language;

                // Check approved date
                if (!row["approved_date", DataRowVersion.Current].Equals(DBNull.Value) &&
                    row["approved__staff_KEY", DataRowVersion.Current].Equals(DBNull.Value))
                {
                    // Example: an existing row with approved_date set, an original
                    // approved__staff_KEY of null and a current null gets the error. The same row
                    // with an original key of 12 and a current null does not.
                    if ((row.RowState != DataRowState.Added) &&
                        (row["approved__staff_KEY", DataRowVersion.Original].Equals(DBNull.Value)))
                    {
                        row.SetColumnError("approved__staff_KEY",
                            PracticeSchemaStrings.SheetEntry_ApprovedDateApprovedStaffKeyError(cultureInfo));
                        valid = false;
                    }
                }

                // Check posted date
                if (!row["posted_date", DataRowVersion.Current].Equals(DBNull.Value) &&
                    row["posted__staff_KEY", DataRowVersion.Current].Equals(DBNull.Value))
                {
                    if ((row.RowState != DataRowState.Added) &&
                        (row["posted__staff_KEY", DataRowVersion.Original].Equals(DBNull.Value)))
                    {
                        row.SetColumnError("posted__staff_KEY",
                            PracticeSchemaStrings.SheetEntry_PostedDatePostedStaffKeyError(cultureInfo));
                        valid = false;
                    }
                }
            }

            return valid;
        }

        /// <summary>
        /// Fails with a column error when posted__staff_KEY changed, sheet approval is required and
        /// the user lacks the posting right for this entry type. Otherwise it returns whether the
        /// row carries no column errors at all, including errors set earlier by other checks.
        /// </summary>
        public bool ValidatePostedBy(DataRow row, bool requireSheetApproval)
        {
            const string columnName = "posted__staff_KEY";
            int? original = null;
            int? current = null;
            var column = row.Table.Columns[columnName];
            // An added row has no original version, so original stays null and any posted key on a
            // new row counts as a change.
            if (row.HasVersion(DataRowVersion.Original))
            {
                original = row.Field<int?>(column, DataRowVersion.Original);
            }
            if (row.HasVersion(DataRowVersion.Current))
            {
                current = row.Field<int?>(column, DataRowVersion.Current);
            }

            if (original != current)
            {
                // With sheet approval off, any change passes this check. The cast throws if
                // sheet_entry_type_KEY is DBNull.
                if (requireSheetApproval &&
                    !CanModifyPostedBy(DataService.Authorization, (SheetEntryType)row["sheet_entry_type_KEY"]))
                {
                    row.SetColumnError(column,
                        PracticeSchemaStrings.SheetEntry_TimeEntryPostingSecurityNotGranted(DataService
                            .LanguageProvider.Language));
                    return false;
                }
            }
            return !row.HasErrors;
        }

        /// <summary>
        /// Same flow as ValidatePostedBy, applied to approved__staff_KEY and checked against the
        /// approval right.
        /// </summary>
        public bool ValidateApprovedBy(DataRow row, bool requireSheetApproval)
        {
            const string columnName = "approved__staff_KEY";
            int? original = null;
            int? current = null;
            var column = row.Table.Columns[columnName];
            if (row.HasVersion(DataRowVersion.Original))
            {
                original = row.Field<int?>(column, DataRowVersion.Original);
            }
            if (row.HasVersion(DataRowVersion.Current))
            {
                current = row.Field<int?>(column, DataRowVersion.Current);
            }

            if (original != current)
            {
                if (requireSheetApproval &&
                    !CanModifyApprovedBy(DataService.Authorization, (SheetEntryType)row["sheet_entry_type_KEY"]))
                {
                    row.SetColumnError(column,
                        PracticeSchemaStrings.SheetEntry_TimeEntryApprovalSecurityNotGranted(DataService
                            .LanguageProvider.Language));
                    return false;
                }
            }
            return !row.HasErrors;
        }

        /// <summary>
        /// Fetches the engagement through FindRowInDataSetOrDatabase with a fixed field list: key,
        /// rate type, fixed rate, billing rate type and markup. These are the engagement fields
        /// that the rate and amount code reads, so a new engagement field used there must be added
        /// here.
        /// </summary>
        private DataRow GetEngagementRow(int engagementKey)
        {
            return DataSetToolsInPractice.FindRowInDataSetOrDatabase(DataService, EngagementEntity.Instance,
                new object[] { engagementKey }, Table.DataSet,
                new[]
                {
                    Fields.EngagementKey, Fields.RateTypeKey, Fields.FixedRate, Fields.BillingRateTypeKey,
                    Fields.MarkupFactor
                });
        }

        /// <summary>
        /// A null rate table returns null without a query. Otherwise it queries the single billing
        /// rate row for that table and billing rate type, keeping only its key and billable rate.
        /// </summary>
        private DataRow GetStaffBillingRateRow(DataRow billingRateTableRow, int rateTypeKey)
        {
            if (billingRateTableRow == null)
            {
                return null;
            }
            int staffRateTableKey = billingRateTableRow.Field<int>(StaffRateTableEntity.StaffRateTableKey);
            DataRow staffBillingRateRow = DataService.QueryRow(
                Entities.StaffBillingRate.Restrict(
                        Fields.StaffRateTableKey == staffRateTableKey &
                        Fields.BillingRateTypeKey == rateTypeKey)
                    .DropAllBut(Fields.StaffBillingRateKey, Fields.BillableRate));
            return staffBillingRateRow;
        }

        /// <summary>
        /// Picks the staff's rate table with the latest effective date not after validDate by
        /// sorting descending and taking one row. Example: for tables effective on the first of two
        /// consecutive months, an entry dated between them gets the earlier table. With none on or
        /// before that date, the result is null.
        /// </summary>
        private DataRow GetStaffRateTableRow(int staffKey, DateTime validDate)
        {
            DataRow staffRateTableRow = DataService.QueryRow(
                Entities.StaffRateTable.Restrict(Fields.StaffKey == staffKey & Fields.EffectiveDate <= validDate)
                    .Limit(1, Expression.Descending(Fields.EffectiveDate)).DropAllBut(Fields.StaffRateTableKey,
                        Fields.HourlyCost));
            return staffRateTableRow;
        }

        /// <summary>
        /// Flat and IncomeOnly entries need the billing right to change approval. Every other entry
        /// type needs the time-entry approve right.
        /// </summary>
        private static bool CanModifyApprovedBy(AuthorizationToken authorization, SheetEntryType sheetEntryType)
        {
            if (sheetEntryType == SheetEntryType.Flat || sheetEntryType == SheetEntryType.IncomeOnly)
            {
                return authorization.Privileges.HasRole(Privileges.CSP_Actions_Billing_Bill);
            }
            else
            {
                return authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_ApprovPost_ApproveTE);
            }
        }

        /// <summary>
        /// Mirrors CanModifyApprovedBy for posting: billing for Flat and IncomeOnly, and the
        /// time-entry post right for every other type.
        /// </summary>
        private static bool CanModifyPostedBy(AuthorizationToken authorization, SheetEntryType sheetEntryType)
        {
            if (sheetEntryType == SheetEntryType.Flat || sheetEntryType == SheetEntryType.IncomeOnly)
            {
                return authorization.Privileges.HasRole(Privileges.CSP_Actions_Billing_Bill);
            }
            else
            {
                return authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_ApprovPost_PostTE);
            }
        }

        /// <summary>
        /// Returns true only when SecurityTools finds nothing changed beyond approval, posting and
        /// row_version, and the DataSet holds no Custom_Value or Link_Group table. The mere
        /// presence of either table gives false, whatever rows it holds.
        /// </summary>
        public static bool OnlyHasApprovalOrPostingChanges(DataRow row)
        {
            var columnsToIgnore = new[]
            {
                "approved__staff_KEY", "approved_date", "posted__staff_KEY",
                "posted_date", "row_version"
            };
            if (!SecurityTools.OnlyHasApprovalOrPostingChanges(row, columnsToIgnore,
                SheetEntryEntity.Instance.ColumnDescriptors))
            {
                return false;
            }
            if (row.Table.DataSet.Tables["Custom_Value"] != null)
            {
                return false;
            }
            if (row.Table.DataSet.Tables["Link_Group"] != null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        ///     Code to find the date of a staff's most recent standard sheet.
        /// </summary>
        /// <param name="dataService">
        ///     <see cref="ICommonDataService" />
        /// </param>
        /// <param name="staffKey">The key for the staff record</param>
        /// <returns>
        ///     The most recent date found in the sheet_entry table, or null if the staff
        ///     has no standard sheets.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="dataService" /> cannot be <see langword="null" />
        /// </exception>
        public static DateTime? GetLatestStandardSheetDate([NotNull] ICommonDataService dataService, int staffKey)
        {
            if (dataService == null)
            {
                throw new ArgumentNullException(nameof(dataService));
            }
            // Applies a max over sheet_date to the staff's standard entries. The as cast turns an
            // empty result, or a scalar that is not a DateTime, into null.
            return
                dataService.QueryScalar(
                    ExpressionExtensions.SummarizeBy(
                        Entities.SheetEntry.Restrict(Fields.StaffKey == staffKey &
                                                     Fields.SheetEntryTypeKey == SheetEntryType.Standard),
                        Fields.SheetDate.DefinedAs(Expression.Max(Fields.SheetDate)))) as
                    DateTime?;
        }

        /// <summary>
        ///     Is the row being approved and unapproved at the same time - edit older version of something
        /// </summary>
        /// <param name="dataService"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public static bool IsUnapprovingAndApprovingInSameUpdate(ICommonDataService dataService, DataRow row)
        {
            // True only for a modified row in a table flagged with IsModifyingPostedTimeTag whose
            // most recent approver is the current user and whose most recent approval date is
            // today. The date must equal DateTime.Today exactly, so a value with a time part does
            // not match.
            return row.RowState == DataRowState.Modified && row.Table.ExtendedProperties.ContainsKey(IsModifyingPostedTimeTag) &&
                   Equals(DataSetTools.GetMostRecentValue(row, "approved__staff_KEY"),
                       dataService.Authorization.StaffKey) &&
                   Equals(DataSetTools.GetMostRecentValue(row, "approved_date"), DateTime.Today);
        }

        /// <summary>
        ///     Is the row becoming 'approved'.
        ///     a) row's being added with an approved by key and sheet approval required
        ///        ie - adding a time entry with the approved by key filled in and sheet approval required in firm settings
        ///     b) old row had 'approved by' null, and new row has it filled in
        ///        ie - editing a time entry with approved by key null
        ///     If sheet approval is NOT required, the approved by key should not be filled in.
        ///     But just in case, the logic is that if sheet approval is not being required, it doesn't matter if the approved
        ///     by key is filled in.
        /// </summary>
        /// <param name="dataService"></param>
        /// <param name="firmSettings"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        public static bool IsRowBecomingApproved(ICommonDataService dataService, FirmSettings firmSettings,
            DataRow row)
        {
            //either the row is just being added in/saved with an approved by key and sheet approval required
            //or the old row does not have an approved by key and the new row has one
            return IsUnapprovingAndApprovingInSameUpdate(dataService, row) ||
                   (row.RowState == DataRowState.Added && firmSettings.RequireSheetApproval &&
                    DataSetTools.GetMostRecentValue<int?>(row, "approved__staff_KEY") != null) ||
                   (row.RowState == DataRowState.Modified &&
                    DataSetTools.GetMostRecentValue<int?>(row, "approved__staff_KEY") != null &&
                    DataSetTools.GetLeastRecentValue<int?>(row, "approved__staff_KEY") == null) ||
                   ((row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified) &&
                    !firmSettings.RequireSheetApproval &&
                    DataSetTools.GetMostRecentValue<int?>(row, "approved__staff_KEY") != null);
        }

        /// <summary>
        ///     Error message displayed if Multiple Office Security is enabled and we encounter
        ///     a SheetEntry that fails the checks
        /// </summary>
        /// <param name="cultureInfo">
        ///     <see cref="System.Globalization.CultureInfo" />
        /// </param>
        /// <param name="action">
        ///     <see cref="System.Data.DataRowState" />
        /// </param>
        /// <returns>The language specific error string</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <paramref name="action" /> is not one of:
        ///     <list type="bullet">
        ///         <item>
        ///             <description><see langword="DataRowState.Added" /></description>
        ///         </item>
        ///         <item>
        ///             <description><see langword="DataRowState.Deleted" /></description>
        ///         </item>
        ///         <item>
        ///             <description><see langword="DataRowState.Detached" /></description>
        ///         </item>
        ///         <item>
        ///             <description><see langword="DataRowState.Unchanged" /></description>
        ///         </item>
        ///         <item>
        ///             <description><see langword="DataRowState.Modified" /></description>
        ///         </item>
        ///     </list>
        /// </exception>
        public static string GetMultipleOfficeSecurityErrorMessage([NotNull] System.Globalization.CultureInfo cultureInfo,
                                                                      System.Data.DataRowState action)
        {
            // Detached is grouped with Deleted and Unchanged with Modified, so every named
            // DataRowState gets a message, and only an undefined value reaches the throw. The two
            // placeholder tokens are passed to StringFormatter.Format with each message.
            switch (action)
            {
                case System.Data.DataRowState.Added:
                    return StringFormatter.Format(PracticeSchemaStrings.SheetEntrySecurity_Error_Add(cultureInfo),
                        new[] {@"<Staffs>", @"<Offices>"});
                case System.Data.DataRowState.Deleted:
                case System.Data.DataRowState.Detached:
                    return StringFormatter.Format(PracticeSchemaStrings.SheetEntrySecurity_Error_Delete(cultureInfo),
                        new[] {@"<Staffs>", @"<Offices>"});
                case System.Data.DataRowState.Unchanged:
                case System.Data.DataRowState.Modified:
                    return StringFormatter.Format(PracticeSchemaStrings.SheetEntrySecurity_Error_Edit(cultureInfo),
                        new[] {@"<Staffs>", @"<Offices>"});
                default:
                    throw new ArgumentOutOfRangeException(nameof(action));
            }
        }

        /// <summary>
        /// Searches the DataSet's table for the entity by primary key. On a miss it merges the data
        /// service's result for that key into the DataSet, then looks the table up again and
        /// searches once more. Fetched rows stay in the DataSet, so later calls for the same key
        /// are answered without the service.
        /// </summary>
        private DataRow GetRowByKey(IEntity entity, int keyValue)
        {
            var t = Table.DataSet.Tables[entity.TableName];
            var dataRow = t?.Rows.Find(keyValue);
            if (dataRow == null)
            {
                Table.DataSet.Merge(DataService.GetByKey(entity.TableName, entity.PrimaryKeyName, keyValue));
                t = Table.DataSet.Tables[entity.TableName];
                dataRow = t.Rows.Find(keyValue);
            }
            return dataRow;
        }
    }
}
