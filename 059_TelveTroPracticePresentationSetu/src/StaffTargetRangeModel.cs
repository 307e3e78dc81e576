/*
 * Holds one staff target range row: target hours for each weekday across an inclusive date range,
 * a billable percent and a billing rate type, and derives billable hours and a billable amount
 * from them. The static methods load a DataSet holding target ranges and the staff's rate tables,
 * then wrap each target range row in a model. Setting DataSourceRow caches the staff billing rate
 * and staff rate tables from the row's DataSet; every later amount calculation reads those two
 * tables. Setters for the dates, weekday hours, percent and rate type each recompute the cached
 * hours and amount. Errors go either to the DataRow or to a private dictionary, and the
 * IDataErrorInfo members read from both.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Common;
using System.Data;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using TelveTro.Common.Dates;
using System.Collections.ObjectModel;

namespace TelveTro.Practice.Presentation.Setup {
    public class StaffTargetRangeModel : ModelBase, IValidateModel, IDataErrorInfo {
        /// <summary>
        /// Inclusive bounds for one weekday's target hours in ValidateSetHourValue, so 0 and 24
        /// both pass and 24.01 fails.
        /// </summary>
        private const decimal MinHours = 0.00m;
        private const decimal MaxHours = 24.00m;

        /// <summary>
        /// Assigned only in the DataSourceRow setter, from the row's own DataSet, so
        /// GetPossibleBillingRates and CalculateBillableAmount need a row set first.
        /// </summary>
        private DataTable _staffBillingRateTable;
        private DataTable _staffRateTable;
        /// <summary>
        /// Computed amount before rounding; BillableAmount returns it only while the row's override
        /// flag is not true.
        /// </summary>
        private decimal? _billableAmount;
        private string _billingRateTypeDescription;
        /// <summary>
        /// Errors for the weekday hours, BillableAmount and BillingRateTypeKey, keyed by property
        /// name. It is created on first write, and ClearErrors sets it back to null.
        /// </summary>
        private Dictionary<string, string> _errorList;
        /// <summary>
        /// Lazy cache for PossibleBillingRateTypeKeys. Null means it must be rebuilt, which is why
        /// the StaffKey setter resets it.
        /// </summary>
        private Collection<int> _possibleBillingRateTypeKeys;
        /// <summary>
        /// Total target hours over RangeLocal before the billable percent is applied; BillableHours
        /// scales it.
        /// </summary>
        private decimal _billableHours;

        /// <summary>
        /// DataService must be set before DataSourceRow, because the row setter looks up the rate
        /// description through it, and that lookup throws when the service is null and a rate type
        /// key is present.
        /// </summary>
        public StaffTargetRangeModel(ICommonDataService dataService) : this() {
            this.DataService = dataService;
        }

        public StaffTargetRangeModel() {}

        #region Data Retrieval Methods
        /// <summary>
        /// Builds an empty DataSet with the target range, billing rate and staff rate table schemas
        /// and invariant culture. Relations are added only when a data service is given, so a null
        /// service still yields the three tables.
        /// </summary>
        public static DataSet FillSchema([CanBeNull] ICommonDataService dataService) {
            var schemaData = new DataSet {Locale = System.Globalization.CultureInfo.InvariantCulture};
            StaffTargetRangeEntity.Instance.FillSchema(schemaData, false);
            StaffBillingRateEntity.Instance.FillSchema(schemaData, false);
            StaffRateTableEntity.Instance.FillSchema(schemaData, false);

            if (dataService != null) {
                EntityTools.AddRelations(dataService, schemaData);
            }

            return schemaData;
        }

        /// <summary>
        /// Fills target ranges for the staff into the schema set and the staff's rate tables into a
        /// second set, then merges the second into the first. The result holds the tables the
        /// DataSourceRow setter demands.
        /// </summary>
        public static DataSet LoadStaffTargetRangeData(int staffKey,
                                                       ICommonDataService dataService) {
            var schemaData = FillSchema(dataService);
            var staffTargetRangeData = new DataSet {Locale = System.Globalization.CultureInfo.InvariantCulture};
            StaffRateTableEntity.Instance.FillSchema(staffTargetRangeData, false);
            StaffBillingRateEntity.Instance.FillSchema(staffTargetRangeData, false);
            EntityTools.AddRelations(dataService, staffTargetRangeData);

            var adapter = dataService.CreateDataAdapter(schemaData, StaffTargetRangeEntity._TableName, null);
            var staffRateTableAdapter = dataService.CreateDataAdapter(staffTargetRangeData, StaffRateTableEntity._TableName, default(bool?));
            adapter.Fill(schemaData, Fields.StaffKey == staffKey);
            staffRateTableAdapter.Fill(staffTargetRangeData, Fields.StaffKey == staffKey);
            // The rate table already exists in schemaData from FillSchema, so Merge adds rows to
            // it rather than creating a new table.
            schemaData.Merge(staffTargetRangeData);

            return schemaData;
        }

        /// <summary>
        /// A null staffKey takes every target range row; otherwise rows are filtered by a select
        /// expression on the staff key column. The DataSet must also hold the billing rate and rate
        /// tables, or each model's DataSourceRow setter throws.
        /// </summary>
        public static ModelList<StaffTargetRangeModel> BuildStaffTargetRangeModels(int? staffKey,
                                                                                   DataSet staffTargetRangeData,
                                                                                   ICommonDataService dataService) {
            var staffTargetRangeModels = new ModelList<StaffTargetRangeModel>();
            DataRow[] staffTargetRangeRows;

            if (staffKey == null) {
                staffTargetRangeRows = staffTargetRangeData.Tables[StaffTargetRangeEntity._TableName].Select();
            }
            else {
                staffTargetRangeRows =
                    staffTargetRangeData.Tables[StaffTargetRangeEntity._TableName].Select(
                        string.Format(
                            new DataSetExpressionFormatter(), "{0:@} = {1}",
                            StaffTargetRangeEntity.StaffKey, staffKey));
            }

            // The loop variable is a DataRow. The constructor runs before the initializer, so
            // DataService is set before DataSourceRow runs its lookups.
            foreach (var staffTargetRangeModel in staffTargetRangeRows) {
                staffTargetRangeModels.Add(new StaffTargetRangeModel(dataService) {
                    DataSourceRow = staffTargetRangeModel
                });
            }

            return staffTargetRangeModels;
        }

        /// <summary>
        /// Adds, for each model whose StaffKey matches, that model's weekday hours times the number
        /// of each weekday in the overlap of range and the model's inclusive LowerDate..UpperDate.
        /// Example: an overlap of 10 days starting on a Monday has two Mondays and one Friday, so 8
        /// Monday hours and 6 Friday hours give 8*2 + 6*1 = 22. A model with no overlap adds
        /// nothing.
        /// </summary>
        public static decimal CalculateStaffWorkHours(DateRange range, int staffKey,
                                                      [NotNull]
                                                      ModelList<StaffTargetRangeModel> staffTargetRangeModels) {
            // A new decimal is 0, the result when no model matches.
            var returnValue = new decimal();

            // Iterates through the list of Staff Target Ranges
            foreach (var staffTargetRangeModel in staffTargetRangeModels) {
                // Only process those staff target ranges that match the current staff key
                if (staffTargetRangeModel.StaffKey == staffKey) {
                    DateRange actualRange = range;

                    // Check target date and range of target date to see if either end of range overlap.
                    var lowerDateInclusive = actualRange.LowerInclusive;
                    // The range's upper end is exclusive, so one day is taken off to get the last
                    // day it covers.
                    var upperDateInclusive = actualRange.UpperExclusive.AddDays(-1);
                    // Two inclusive intervals overlap when each starts no later than the other
                    // ends; only overlapping models contribute.
                    if (lowerDateInclusive <= staffTargetRangeModel.UpperDate &&
                        upperDateInclusive >= staffTargetRangeModel.LowerDate)

                    {
                        // Only bounds clamped to the model's dates are converted to Local kind;
                        // unclamped bounds keep the kind of the passed range.
                        var changeKindTo = DateTimeKind.Local;
                        // If the range starts before the model's first day, counting starts at
                        // LowerDate instead.
                        if (range.LowerInclusive < staffTargetRangeModel.LowerDate) {
                            lowerDateInclusive =
                                DateTimeTools.ChangeKind(staffTargetRangeModel.LowerDate, changeKindTo);
                        }

                        // If the range ends after the model's last day, counting stops at
                        // UpperDate instead.
                        if (range.UpperExclusive > staffTargetRangeModel.UpperDate) {
                            upperDateInclusive =
                                DateTimeTools.ChangeKind(staffTargetRangeModel.UpperDate, changeKindTo);
                        }

                        var actualDates = DateRange.FromInclusive(lowerDateInclusive, upperDateInclusive);

                        // The result has all seven weekdays as keys, so the lookups below never
                        // miss.
                        var actualDays = NumberOfWeekDayInARange(actualDates);

                        returnValue = returnValue +
                                      staffTargetRangeModel.SundayTargetHours *
                                      actualDays[System.DayOfWeek.Sunday];
                        returnValue = returnValue +
                                      staffTargetRangeModel.MondayTargetHours *
                                      actualDays[System.DayOfWeek.Monday];
                        returnValue = returnValue +
                                      staffTargetRangeModel.TuesdayTargetHours *
                                      actualDays[System.DayOfWeek.Tuesday];
                        returnValue = returnValue +
                                      staffTargetRangeModel.WednesdayTargetHours *
                                      actualDays[System.DayOfWeek.Wednesday];
                        returnValue = returnValue +
                                      staffTargetRangeModel.ThursdayTargetHours *
                                      actualDays[System.DayOfWeek.Thursday];
                        returnValue = returnValue +
                                      staffTargetRangeModel.FridayTargetHours * actualDays[System.DayOfWeek.Friday];
                        returnValue = returnValue +
                                      staffTargetRangeModel.SaturdayTargetHours *
                                      actualDays[System.DayOfWeek.Saturday];
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Counts how often each weekday occurs by stepping one day at a time from the lower bound
        /// for range.Days days. All seven keys start at 0, so an empty range returns all zeros and
        /// callers can index any day.
        /// </summary>
        private static Dictionary<System.DayOfWeek, int> NumberOfWeekDayInARange(DateRange range) {
            var returnValue = new Dictionary<System.DayOfWeek, int>() {
                {
                    System.DayOfWeek.Sunday, 0
                }, {
                    System.DayOfWeek.Monday, 0
                }, {
                    System.DayOfWeek.Tuesday, 0
                }, {
                    System.DayOfWeek.Wednesday, 0
                }, {
                    System.DayOfWeek.Thursday, 0
                }, {
                    System.DayOfWeek.Friday, 0
                }, {
                    System.DayOfWeek.Saturday, 0
                }
            };
            for (var current = 0; current < range.Days; current++) {
                returnValue[range.LowerInclusive.AddDays(current).DayOfWeek] += 1;
            }

            return returnValue;
        }

        #endregion

        #region properties

        /// <summary>
        /// The row must come from a DataSet that also holds the billing rate and rate tables, or an
        /// InvalidOperationException is thrown. The tables are cached before the base row is set,
        /// and the base row is set before BillingRateTypeKey is read, because that getter and the
        /// later calculations read from the row and tables.
        /// </summary>
        public override DataRow DataSourceRow {
            get => base.DataSourceRow;
            set {
                var actualSchemaData = value.Table.DataSet;
                //ensure we have the right schema information
                if (!actualSchemaData.Tables.Contains(StaffBillingRateEntity._TableName) ||
                    !actualSchemaData.Tables.Contains(StaffRateTableEntity._TableName)) {
                    throw new InvalidOperationException(
                        "This model needs additional data table related to the data row passed into DataSourceRow");
                }

                _staffBillingRateTable = actualSchemaData.Tables[StaffBillingRateEntity._TableName];
                _staffRateTable = actualSchemaData.Tables[StaffRateTableEntity._TableName];

                base.DataSourceRow = value;

                if (BillingRateTypeKey != null) {
                    _billingRateTypeDescription = GetBillingRateDescription((int) BillingRateTypeKey, DataService);
                }
                else {
                    _billingRateTypeDescription = string.Empty;
                }

                // Hours are computed before the amount, and only when the date range is valid.
                InitializeStaffTargetRangeDays();

                CalculateBillableAmount();
            }
        }

        public int StaffTargetRangeKey {
            get => GetValue_Int(StaffTargetRangeEntity.StaffTargetRangeKey);
            set => SetValue_Int(StaffTargetRangeEntity.StaffTargetRangeKey, value);
        }

        public int StaffKey {
            get => GetValue_Int(StaffTargetRangeEntity.StaffKey);
            set {
                // Changing the staff makes the cached billing rate keys stale, so they are rebuilt
                // on the next read. Hours and amount are not recomputed here.
                SetValue_Int(StaffTargetRangeEntity.StaffKey, value);
                _possibleBillingRateTypeKeys = null;
            }
        }

        /// <summary>
        /// Built on first read from the current dates and cached until StaffKey changes. The date
        /// setters rebuild it directly.
        /// </summary>
        public Collection<int> PossibleBillingRateTypeKeys {
            get {
                if (_possibleBillingRateTypeKeys == null) {
                    GetPossibleBillingRates(LowerDate, UpperDate);
                }

                return _possibleBillingRateTypeKeys;
            }
        }

        /// <summary>
        /// Collects the distinct billing rate type keys offered by the staff's rate tables that
        /// were in effect by both dates. A rate table qualifies when its EffectiveDate is not after
        /// either date; TimeSpan.Days drops partial days, so a gap under one whole day counts as 0
        /// and passes. Example: effective 10 days before lowerDate qualifies, and 5 days after it
        /// does not.
        /// </summary>
        private void GetPossibleBillingRates(DateTime lowerDate, DateTime upperDate) {
            _possibleBillingRateTypeKeys = new Collection<int>();

            var rateKeys = from staffRateKeys in _staffRateTable.AsEnumerable()
                where lowerDate.Subtract((DateTime) staffRateKeys[StaffRateTableEntity.EffectiveDate]).Days >= 0 &&
                      upperDate.Subtract((DateTime) staffRateKeys[StaffRateTableEntity.EffectiveDate]).Days >= 0
                select staffRateKeys[StaffRateTableEntity.StaffRateTableKey];

            // The staff rate key query is re-run for each billing rate row, and matching uses
            // object Equals on the boxed key values.
            var distinctBillingRateKeys = (from staffBillingRateRow in _staffBillingRateTable.AsEnumerable()
                where rateKeys.Contains(staffBillingRateRow[StaffBillingRateEntity.StaffRateTableKey])
                select (int) staffBillingRateRow[StaffBillingRateEntity.BillingRateTypeKey]).Distinct();
            foreach (var billingRateKeys in distinctBillingRateKeys) {
                _possibleBillingRateTypeKeys.Add(billingRateKeys);
            }
        }

        /// <summary>
        /// Marks both ends Local without shifting the clock time. The exclusive upper end is
        /// UpperDate plus one day, so the last day itself is included.
        /// </summary>
        public DateRange RangeLocal => new DateRange(
            DateTime.SpecifyKind(LowerDate, DateTimeKind.Local), DateTime.SpecifyKind(UpperDate.AddDays(1),
                DateTimeKind.Local));

        public DateTime LowerDate {
            get => GetValue_DateTime(StaffTargetRangeEntity.LowerDateInclusive);
            set {
                SetValue_DateTime(StaffTargetRangeEntity.LowerDateInclusive, value);
                // Rate keys, hours and amount are refreshed in this order from the new value;
                // RangeLocal reads the value just written.
                GetPossibleBillingRates(value, UpperDate);

                //calculate the billable hours
                _billableHours = CalculateStaffWorkHours(RangeLocal, StaffKey, new ModelList<StaffTargetRangeModel> {
                    this
                });
                CalculateBillableAmount();
            }
        }

        public DateTime UpperDate {
            get => GetValue_DateTime(StaffTargetRangeEntity.EndingDate);
            set {
                SetValue_DateTime(StaffTargetRangeEntity.EndingDate, value);
                // The inclusive ending date and the exclusive upper column are written together
                // and kept one day apart. The getter reads only the inclusive one.
                SetValue_DateTime(StaffTargetRangeEntity.UpperDateExclusive, value.AddDays(1));
                GetPossibleBillingRates(LowerDate, value);

                //calculate the billable hours
                _billableHours = CalculateStaffWorkHours(RangeLocal, StaffKey, new ModelList<StaffTargetRangeModel> {
                    this
                });
                CalculateBillableAmount();
            }
        }

        /// <summary>
        /// A null column reads as 0 hours. Like the other six weekday properties, the setter stores
        /// the value even when it is out of range, then SetWeekDayValue recomputes and validates.
        /// The property name string must match the keys used in WriteError and the indexer.
        /// </summary>
        public decimal SundayTargetHours {
            get =>
                GetValue_Decimal(StaffTargetRangeEntity.TargetHoursSunday, 0m);
            set {
                SetValue_Decimal(StaffTargetRangeEntity.TargetHoursSunday, value);
                SetWeekDayValue("SundayTargetHours", value);
            }
        }

        public decimal MondayTargetHours {
            get =>
                GetValue_Decimal(StaffTargetRangeEntity.TargetHoursMonday, 0m);
            set {
                SetValue_Decimal(StaffTargetRangeEntity.TargetHoursMonday, value);
                SetWeekDayValue("MondayTargetHours", value);
            }
        }

        public decimal TuesdayTargetHours {
            get =>
                GetValue_Decimal(StaffTargetRangeEntity.TargetHoursTuesday, 0m);
            set {
                SetValue_Decimal(StaffTargetRangeEntity.TargetHoursTuesday, value);
                SetWeekDayValue("TuesdayTargetHours", value);
            }
        }

        public decimal WednesdayTargetHours {
            get =>
                GetValue_Decimal(StaffTargetRangeEntity.TargetHoursWednesday, 0m);
            set {
                SetValue_Decimal(StaffTargetRangeEntity.TargetHoursWednesday, value);
                SetWeekDayValue("WednesdayTargetHours", value);
            }
        }

        public decimal ThursdayTargetHours {
            get =>
                GetValue_Decimal(StaffTargetRangeEntity.TargetHoursThursday, 0m);
            set {
                SetValue_Decimal(StaffTargetRangeEntity.TargetHoursThursday, value);
                SetWeekDayValue("ThursdayTargetHours", value);
            }
        }

        public decimal FridayTargetHours {
            get =>
                GetValue_Decimal(StaffTargetRangeEntity.TargetHoursFriday, 0m);
            set {
                SetValue_Decimal(StaffTargetRangeEntity.TargetHoursFriday, value);
                SetWeekDayValue("FridayTargetHours", value);
            }
        }

        public decimal SaturdayTargetHours {
            get =>
                GetValue_Decimal(StaffTargetRangeEntity.TargetHoursSaturday, 0m);
            set {
                SetValue_Decimal(StaffTargetRangeEntity.TargetHoursSaturday, value);
                SetWeekDayValue("SaturdayTargetHours", value);
            }
        }

        /// <summary>
        /// Target hours for one full week; it does not depend on the date range.
        /// </summary>
        public decimal WeeklyWorkHours => SundayTargetHours + MondayTargetHours + TuesdayTargetHours +
                                          WednesdayTargetHours + ThursdayTargetHours + FridayTargetHours +
                                          SaturdayTargetHours;

        /// <summary>
        /// Stored as a fraction and exposed as a percent: a stored 0.25 reads as 25, and a null
        /// column reads as 0.
        /// </summary>
        public decimal? BillablePercent {
            get =>
                GetValue_NullableDecimal(StaffTargetRangeEntity.BillablePercent, (decimal?)0) * 100;
            set {
                if (value != null) {
                    // Values below 0 or above 100 are still stored. The error goes to the row's
                    // BillablePercent column, because that name is not routed to the dictionary in
                    // WriteError.
                    SetValue_NullableDecimal(StaffTargetRangeEntity.BillablePercent, value / 100);
                    if (value.Value < 0) {
                        WriteError(StaffTargetRangeEntity.BillablePercent,
                            PracticeSchemaStrings.ErrorMessage_ValidateLowerBoundError(Formatter.CurrentUICulture)
                                .Format(Formatter.FormatNumber(0, Formatter.CurrentCulture, 0)));
                    }
                    else if (value.Value > 100) {
                        WriteError(StaffTargetRangeEntity.BillablePercent,
                            PracticeSchemaStrings
                                .StaffTargetRangeModel_BillablePercentageError(Formatter.CurrentUICulture)
                                .Format(Formatter.FormatPercent(1, Formatter.CurrentCulture, 0)));
                    }
                }
                else {
                    // Clearing the percent stores 0 rather than null.
                    SetValue_Decimal(StaffTargetRangeEntity.BillablePercent, 0);
                }

                CalculateBillableAmount();
            }
        }

        /// <summary>
        /// Scales total target hours by the percent and rounds to 4 places. Example: 160 hours at
        /// 75 gives 160 * 0.75 = 120.0000.
        /// </summary>
        public decimal BillableHours => BillablePercent == null || BillablePercent == 0 ? 0 : decimal.Round(
            _billableHours * ((decimal) BillablePercent / 100),
            4);

        public bool BillableAmountOverridden =>
            GetValue_Bool(StaffTargetRangeEntity.BillableAmountIsOverridden, false);

        /// <summary>
        /// Writes the amount and clears the override flag, so later reads of BillableAmount return
        /// the computed value again. Nothing is written when Validate reports errors.
        /// </summary>
        public decimal BillableAmountReset {
            get => BillableAmount;
            set {
                if (!Validate()) {
                    SetValue_Decimal(StaffTargetRangeEntity.BillableAmount, value);
                    SetValue_Bool(StaffTargetRangeEntity.BillableAmountIsOverridden, false);
                }
            }
        }

        /// <summary>
        /// When the override flag is true the stored amount is returned; a false or DBNull flag
        /// falls back to the computed amount, or 0 if none was computed.
        /// </summary>
        public decimal BillableAmount {
            get => DataSourceRow[StaffTargetRangeEntity.BillableAmountIsOverridden].Equals(true)
                ? GetValue_Decimal(StaffTargetRangeEntity.BillableAmount, 0m)
                : _billableAmount ?? 0;
            set {
                // Validate returns true when errors exist, so the manual amount is written and
                // flagged as overridden only when validation passes.
                if (!Validate()) {
                    SetValue_Decimal(StaffTargetRangeEntity.BillableAmount, value);
                    SetValue_Bool(StaffTargetRangeEntity.BillableAmountIsOverridden, true);
                }
            }
        }

        /// <summary>
        /// Splits time into periods at each staff rate table's effective date and sums, per period,
        /// rate * percent * this model's target hours inside that period. Example: rate 100,
        /// percent 50 and 40 target hours give 100 * 0.5 * 40 = 2000. The stored amount is left
        /// unrounded, and the returned value is rounded to 2 places away from zero. Without a rate
        /// type key the amount stays 0.
        /// </summary>
        public decimal CalculateBillableAmount() {
            _billableAmount = 0;
            if (BillingRateTypeKey != null) {
                var count = 1;

                //getting the effective period ranges
                var rows = _staffRateTable.AsEnumerable().Where(r =>
                    r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached);

                var billingRows = _staffBillingRateTable.AsEnumerable().Where(r =>
                    r.RowState != DataRowState.Deleted && r.RowState != DataRowState.Detached);
                var rateTypeKey = BillingRateTypeKey.Value;
                var percentage = (BillablePercent == null ? 0 : BillablePercent.Value) / 100;

                if (rows.Any()) {
                    // Sorting by effective date lets each row's period end where the next row's
                    // begins.
                    var orderedByDates = rows.OrderBy(r => r.Field<DateTime>(StaffRateTableEntity.EffectiveDate));
                    // The counter is captured by the lambda and advanced as each period is built.
                    // The query is enumerated once, by Sum, so with effective dates on days 0, 30
                    // and 60 and the range ending on day 90 the periods are [0,30), [30,60) and
                    // [60,90). The last period ends at RangeLocal's end, or one day after its
                    // start if the range ends first.
                    _billableAmount =
                        orderedByDates.Select(dates => new {
                                dates, effectiveDate = DateTimeTools.ChangeKind(
                                    (DateTime) dates[StaffRateTableEntity.EffectiveDate], DateTimeKind.Local)
                            })
                            .Select(a => new {
                                a, period =
                                    new DateRange(
                                        a.effectiveDate,
                                        count != orderedByDates.Count()
                                            ? DateTimeTools.ChangeKind(
                                                (DateTime) orderedByDates.ElementAt(count++)[
                                                    StaffRateTableEntity.EffectiveDate], DateTimeKind.Local)
                                            : RangeLocal.UpperExclusive >
                                              a.effectiveDate
                                                ? RangeLocal.UpperExclusive
                                                : a.effectiveDate.AddDays(1)
                                    )
                            })
                            .Select(a => new {
                                a,
                                rate = billingRows.Where(billingRates => RangeLocal.IntersectsWith(a.period) &&
                                                                         billingRates[
                                                                             StaffBillingRateEntity.BillingRateTypeKey]
                                                                             .Equals(rateTypeKey) &&
                                                                         a.a.dates[
                                                                             StaffRateTableEntity.StaffRateTableKey]
                                                                             .Equals(billingRates[
                                                                                 StaffBillingRateEntity
                                                                                     .StaffRateTableKey]))
                                    .Select(billingRates => (decimal) billingRates[
                                        StaffBillingRateEntity.BillableRate])
                                    .LastOrDefault()
                            })
                            .Select(a => {
                                // A period outside RangeLocal, or with no billing row for this
                                // rate type and rate table, gets rate 0; LastOrDefault takes the
                                // last match when several exist. Hours for each period come from
                                // CalculateStaffWorkHours, which clamps to this model's own dates.
                                var billableRate = a.rate * percentage;
                                return billableRate * CalculateStaffWorkHours(a.a.period, StaffKey,
                                           new ModelList<StaffTargetRangeModel> {this});
                            }).Sum();
                }
            }

            return Math.Round((decimal) _billableAmount, 2, MidpointRounding.AwayFromZero);
        }

        public int? BillingRateTypeKey {
            get => GetValue_NullableInt(StaffTargetRangeEntity.BillingRateTypeKey);
            set {
                // Updates the shown description and the amount; the description needs DataService
                // when the key is non-null.
                SetValue_NullableInt(StaffTargetRangeEntity.BillingRateTypeKey, value);
                if (value != null) {
                    _billingRateTypeDescription = GetBillingRateDescription(value.Value, DataService);
                }
                else {
                    _billingRateTypeDescription = string.Empty;
                }

                CalculateBillableAmount();
            }
        }

        /// <summary>
        /// Held only in memory and not written to the row; the DataSourceRow and BillingRateTypeKey
        /// setters overwrite it.
        /// </summary>
        public string BillingRateTypeDescription {
            get => _billingRateTypeDescription;
            set => _billingRateTypeDescription = value;
        }
        #endregion

        /// <summary>
        /// Does nothing without a row. When UpperDate is before LowerDate, the date error is
        /// written and _billableHours keeps its previous value.
        /// </summary>
        private void InitializeStaffTargetRangeDays() {
            if (this.DataSourceRow == null) {
                //when data row source is null, do nothing
                return;
            }

            if (ValidateDateRange()) {

                //calculate the billable hours
                _billableHours = CalculateStaffWorkHours(RangeLocal, StaffKey, new ModelList<StaffTargetRangeModel> {
                    this
                });
            }
        }

        /// <summary>
        /// Removing the row through the base DeleteRecord undoes an unsaved new record.
        /// </summary>
        public bool CancelAddNewRecord() {
            return DeleteRecord();
        }

        /// <summary>
        /// Returns true when errors are present, so callers treat false as valid. Errors are
        /// written but not cleared first: column and row errors from earlier runs stay until
        /// ClearErrors, while weekday entries are removed again when their hours come back in
        /// range.
        /// </summary>
        public bool Validate() {
            if (BillingRateTypeKey == null) {
                WriteError("BillingRateTypeKey",
                    PracticeSchemaStrings.StaffTargetRangeModel_BillableRateRequiredError(Formatter
                        .CurrentUICulture).Format());
            }

            if (((decimal) BillablePercent) < 0) {
                WriteError(StaffTargetRangeEntity.BillablePercent,
                    PracticeSchemaStrings.ErrorMessage_ValidateLowerBoundError(Formatter.CurrentUICulture)
                        .Format(Formatter.FormatNumber(0, Formatter.CurrentCulture, 0)));
            }
            else if (BillablePercent > 100) {
                WriteError(StaffTargetRangeEntity.BillablePercent,
                    PracticeSchemaStrings.StaffTargetRangeModel_BillablePercentageError(Formatter.CurrentUICulture)
                        .Format(Formatter.FormatPercent(1, Formatter.CurrentCulture, 0)));
            }

            // The result is ignored here because any date error is already recorded as the row
            // error.
            this.ValidateDateRange();
            this.ValidateSetHourValue(SundayTargetHours, "SundayTargetHours");
            this.ValidateSetHourValue(MondayTargetHours, "MondayTargetHours");
            this.ValidateSetHourValue(TuesdayTargetHours, "TuesdayTargetHours");
            this.ValidateSetHourValue(WednesdayTargetHours, "WednesdayTargetHours");
            this.ValidateSetHourValue(ThursdayTargetHours, "ThursdayTargetHours");
            this.ValidateSetHourValue(FridayTargetHours, "FridayTargetHours");
            this.ValidateSetHourValue(SaturdayTargetHours, "SaturdayTargetHours");

            return HasErrors();
        }

        /// <summary>
        /// Equal dates pass and form a one-day range. The error goes to RowError through the empty
        /// property name.
        /// </summary>
        private bool ValidateDateRange() {
            if (UpperDate < LowerDate) {
                WriteError(string.Empty, PracticeSchemaStrings.StaffTargetRangeModel_UpperAndLowerDateRangeError(Formatter.CurrentUICulture));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Routes an error by name. An empty name sets RowError; weekday, BillableAmount and
        /// BillingRateTypeKey names go to the dictionary, replacing any earlier message; any other
        /// name must be a column of the row. Nothing happens without a row.
        /// </summary>
        public void WriteError(string propertyName, string errorMessage) {
            if (this.DataSourceRow != null) {
                if (string.IsNullOrEmpty(propertyName)) {
                    this.DataSourceRow.RowError = errorMessage;
                }
                else if (propertyName == "SundayTargetHours" ||
                         propertyName == "MondayTargetHours" ||
                         propertyName == "TuesdayTargetHours" ||
                         propertyName == "WednesdayTargetHours" ||
                         propertyName == "ThursdayTargetHours" ||
                         propertyName == "FridayTargetHours" ||
                         propertyName == "SaturdayTargetHours" ||
                         propertyName == "BillableAmount" ||
                         propertyName == "BillingRateTypeKey") {
                    if (_errorList == null) {
                        _errorList = new Dictionary<string, string>();
                    }

                    if (_errorList.ContainsKey(propertyName)) {
                        _errorList[propertyName] = errorMessage;
                    }
                    else {
                        _errorList.Add(propertyName, errorMessage);
                    }
                }
                else {
                    this.DataSourceRow.SetColumnError(propertyName, errorMessage);
                }

                var columns = this.DataSourceRow.GetColumnsInError();
                // When only column errors exist, the first one is copied to RowError so Error and
                // HasErrors see it.
                if (this.DataSourceRow.RowError.Length == 0 && columns.Length > 0) {
                    this.DataSourceRow.RowError = this.DataSourceRow.GetColumnError(columns[0]);
                }
            }
        }

        public void ClearErrors() {
            // Clears both stores, since HasErrors looks at the row and the dictionary.
            DataSourceRow.ClearErrors();
            _errorList = null;
        }

        /// <summary>
        /// Returns the first error found, in this order: RowError, then the first column error,
        /// then a dictionary entry. A dictionary that exists but is empty yields an empty string.
        /// </summary>
        public string Error {
            get {
                var returnValue = string.Empty;

                if (this.DataSourceRow != null) {
                    if (this.DataSourceRow.HasErrors || _errorList != null) {
                        if (this.DataSourceRow.RowError.Length > 0) {
                            return this.DataSourceRow.RowError;
                        }
                        var columns = this.DataSourceRow.GetColumnsInError();

                        if (columns.Length > 0) {
                            returnValue = this.DataSourceRow.GetColumnError(columns[0].ColumnName);
                        }

                        if (string.IsNullOrEmpty(returnValue) && _errorList != null) {
                            foreach (var error in _errorList.Values) {
                                returnValue = error;
                                break;
                            }
                        }
                    }
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Depends only on Error, so an empty but non-null dictionary does not count as an error.
        /// </summary>
        public override bool HasErrors() {
            return Error.Length > 0;
        }

        /// <summary>
        /// Per-property error lookup for bindings. Key, staff and date names read column errors
        /// from the row, and the dictionary-backed names read the dictionary. Names not listed,
        /// including BillablePercent, return an empty string.
        /// </summary>
        public string this[string columnName] {
            get {
                var returnValue = string.Empty;

                switch (columnName) {
                    case "StaffTargetRangeKey": {
                        returnValue = GetStaffTargetRangeKeyErrorMessage(returnValue);
                        break;
                    }

                    case "StaffKey": {
                        returnValue = GetStaffKeyErrorMessage(returnValue);
                        break;
                    }

                    case "LowerDate": {
                        returnValue = GetLowerDateErrorMessage(returnValue);
                        break;
                    }

                    case "UpperDate": {
                        returnValue = GetUpperDateErrorMessage(returnValue);
                        break;
                    }

                    case "SundayTargetHours":
                    case "MondayTargetHours":
                    case "TuesdayTargetHours":
                    case "WednesdayTargetHours":
                    case "ThursdayTargetHours":
                    case "FridayTargetHours":
                    case "SaturdayTargetHours":
                    case "BillableAmount": {
                        if (_errorList != null && _errorList.ContainsKey(columnName)) {
                            returnValue = _errorList[columnName];
                        }
                        break;
                    }

                    case "BillingRateTypeKey":
                    // The description shares the rate type key's error so a field bound to either
                    // one shows it.
                    case "BillingRateTypeDescription": {
                        if (_errorList != null && _errorList.ContainsKey("BillingRateTypeKey")) {
                            returnValue = _errorList["BillingRateTypeKey"];
                        }
                        break;
                    }
                }

                return returnValue;
            }
        }

        /// <summary>
        /// Returns the ending date column's error, or the passed default when there is no row. The
        /// three helpers below follow the same pattern for their own columns.
        /// </summary>
        private string GetUpperDateErrorMessage(string errorMessage) {
            if (this.DataSourceRow != null) {
                errorMessage =
                    this.DataSourceRow.GetColumnError(StaffTargetRangeEntity.EndingDate);
            }

            return errorMessage;
        }

        private string GetLowerDateErrorMessage(string errorMessage) {
            if (this.DataSourceRow != null) {
                errorMessage =
                    this.DataSourceRow.GetColumnError(StaffTargetRangeEntity.LowerDateInclusive);
            }

            return errorMessage;
        }

        private string GetStaffKeyErrorMessage(string errorMessage) {
            if (this.DataSourceRow != null) {
                errorMessage =
                    this.DataSourceRow.GetColumnError(StaffTargetRangeEntity.StaffKey);
            }

            return errorMessage;
        }

        private string GetStaffTargetRangeKeyErrorMessage(string errorMessage) {
            if (this.DataSourceRow != null) {
                errorMessage =
                    this.DataSourceRow.GetColumnError(StaffTargetRangeEntity.StaffTargetRangeKey);
            }

            return errorMessage;
        }

        /// <summary>
        /// Edits are rolled back only when validation finds no errors.
        /// </summary>
        public override void CancelEdit() {
            if (!Validate()) {
                base.CancelEdit();
            }
        }

        /// <summary>
        /// Hours and amount are recomputed before validation, so an out-of-range value still takes
        /// part in both.
        /// </summary>
        private void SetWeekDayValue(string propertyName, decimal value) {
            _billableHours = CalculateStaffWorkHours(RangeLocal, StaffKey, new ModelList<StaffTargetRangeModel> {
                this
            });
            CalculateBillableAmount();
            ValidateSetHourValue(value, propertyName);
        }

        /// <summary>
        /// Out-of-range hours add or replace the dictionary entry. In-range hours remove it, which
        /// does nothing when no entry exists.
        /// </summary>
        private void ValidateSetHourValue(decimal hours, string propertyName) {
            if (hours < MinHours || hours > MaxHours) {
                var errorMessage = PracticeSchemaStrings.ErrorMessage_ValidateRangeError(Formatter.CurrentUICulture)
                    .Format(
                        Formatter.FormatNumber(MinHours, Formatter.CurrentCulture, 2),
                        Formatter.FormatNumber(MaxHours, Formatter.CurrentCulture, 2));
                this.WriteError(propertyName, errorMessage);
            }
            else {
                if (_errorList != null) {
                    _errorList.Remove(propertyName);
                }
            }
        }

        /// <summary>
        /// Queries the Description of the billing rate type by key. A null or non-string result
        /// becomes an empty string, and a null service throws an ArgumentException.
        /// </summary>
        private static string GetBillingRateDescription(int billingRateTypeKey, [NotNull] ICommonDataService dataService) {
            if (dataService == null) {
                throw new ArgumentException("The DataService must not be null", nameof(dataService));
            }

            var returnString = dataService.QueryScalar(Entities.BillingRateType.Restrict(
                Fields.BillingRateTypeKey == billingRateTypeKey).DropAllBut(Fields.Description)) as string;
            return returnString ?? string.Empty;
        }
    }
}
