/*
 * Builds data-service queries for one staff member's per-day hours over a date range: billable,
 * nonbillable, administrative and total hours, plus target hours. Two shapes exist. The
 * staff-management shape starts from staff target rows, so only days that have targets appear. The
 * default shape starts from valid dates, giving every valid day with targets fixed at zero. Time
 * recap rows are left-joined on a shared "day" column and coalesced so days with no entries read
 * zero. Summary variants collapse the per-day rows into one row of sums. A comp-time variant adds
 * hours earned on accruable benefits as a negative adjustment.
 */
using System;
using System.Data;
using System.Linq;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using ExpressionEx = TelveTro.Common.DataService.Expression;

namespace TelveTro.PracticeSchema.Portlets
{
    public static class TimeRecapData
    {
        #region Fields
        /// <summary>
        /// Common column name that every source is renamed to, so the joins line up by day.
        /// </summary>
        private static readonly FieldReference _day = new FieldReference("day");
        private static readonly FieldReference _compTime = new FieldReference("comp_time");
        #endregion

        #region Methods
        /// <summary>
        /// Gets the time recap table.
        /// </summary>
        [NotNull]
        public static DataTable GetTimeRecap([NotNull] ICommonDataService dataService,
            NamedDateRange namedDateRange, DayOfWeek weekEndsOn,
            DateTime customLowerDate, DateTime customUpperDate, int staffKey, bool includeStaffManagement)
        {
            if (dataService == null)
                throw new ArgumentNullException("dataService");

            // Turns the named range into concrete dates before delegating to the range-based
            // overload.
            DateRange dateRange = namedDateRange.GetDateRange(weekEndsOn, customLowerDate, customUpperDate, dataService);

            return GetTimeRecap(dataService, dateRange, staffKey, includeStaffManagement);
        }

        /// <summary>
        /// Gets the time recap table with comp time as a column
        /// </summary>
        [NotNull]
        public static DataTable GetTimeRecapWithCompTime([NotNull] ICommonDataService dataService,
            DateRange dateRange, int staffKey, bool includeStaffManagement)
        {
            if (dataService == null)
                throw new ArgumentNullException("dataService");

            var dateBetween = _day.Between(dateRange);

            // Staff-management branch: comp time per day is minus the summed hours of Earned
            // entries on Accruable benefits. It is added into total hours after nulls become zero.
            // Example: 8 hours recorded and 2 earned gives comp_time -2.00 and total 6.00. The
            // default branch keeps its totals and adds comp_time as 0.00.
            var expression =
                includeStaffManagement
                    ? Entities.StaffTarget
                          .Rename(Fields.TargetDate, _day)
                          .Restrict(Fields.StaffKey == staffKey)
                          .Restrict(dateBetween)
                          .DropAllBut(_day, Fields.TargetBillableHours, Fields.TargetHours)
                          .LeftJoin(Entities.StaffTimeRecap
                                                .Restrict(Fields.StaffKey == staffKey)
                                                .Drop(Fields.StaffKey)
                                                .Rename(Fields.EntryDate, _day), _day)
                          .LeftJoin(Entities.StaffBenefit
                                            .Restrict(Fields.StaffKey == staffKey)
                                            .Join(
                                                Entities
                                                    .Benefit
                                                    .Restrict(Fields.BenefitTypeKey == BenefitType.Accruable)
                                                    .DropAllBut(Fields.BenefitKey),
                                                Fields.BenefitKey)
                                            .Join(
                                                Entities
                                                    .StaffBenefitEntry
                                                    .Restrict(Fields.BenefitEntryTypeKey == BenefitEntryType.Earned)
                                                    .Rename(Fields.EntryDate, _day)
                                                    .DropAllBut(Fields.HoursEntered, _day, Fields.StaffBenefitKey), Fields.StaffBenefitKey)
                                            .SummarizeBy(new[] { _day },
                                                         _compTime.DefinedAs(-ExpressionEx.Sum(Fields.HoursEntered))), _day)
                          .CoalesceField(Fields.TargetBillableHours, 0.00m)
                          .CoalesceField(Fields.TargetHours, 0.00m)
                          .CoalesceField(Fields.NonbillableTotal, 0.00m)
                          .CoalesceField(Fields.BillableTotal, 0.00m)
                          .CoalesceField(Fields.AdministrativeTotal, 0.00m)
                          .CoalesceField(_compTime, 0.00m)
                          .Redefine(Fields.TotalHours, ExpressionEx.Coalesce(Fields.TotalHours, 0.00m) + _compTime)
                    : GenerateDefaultExpression(staffKey, dateRange)
                          .Extend(_compTime, 0.00m);

            return dataService.QueryTable(ColumnNames._TableName, expression);
        }

        /// <summary>
        /// Time recap entries on days without a target row drop out, because the left join starts
        /// from the targets.
        /// </summary>
        private static Expression GenerateStaffManagementExpression(int staffKey, DateRange range)
        {
            var dateBetween = _day.Between(range);

            return
                Entities
                    .StaffTarget
                    .Rename(Fields.TargetDate, _day)
                    .Restrict(Fields.StaffKey == staffKey)
                    .Restrict(dateBetween)
                    .DropAllBut(_day, Fields.TargetBillableHours, Fields.TargetHours)
                    .LeftJoin(Entities.StaffTimeRecap
                                      .Restrict(Fields.StaffKey == staffKey)
                                      .Drop(Fields.StaffKey)
                                      .Rename(Fields.EntryDate, _day), _day)
                    .CoalesceField(Fields.TargetBillableHours, 0.00m)
                    .CoalesceField(Fields.TargetHours, 0.00m)
                    .CoalesceField(Fields.NonbillableTotal, 0.00m)
                    .CoalesceField(Fields.BillableTotal, 0.00m)
                    .CoalesceField(Fields.AdministrativeTotal, 0.00m)
                    .CoalesceField(Fields.TotalHours, 0.00m);
        }

        /// <summary>
        /// Summarizing with no grouping fields yields a single row holding the sums of the
        /// coalesced per-day values.
        /// </summary>
        private static Expression GenerateStaffManagementSummaryExpression(int staffKey, DateRange range)
        {
            return
                GenerateStaffManagementExpression(staffKey, range)
                    .SummarizeBy(Enumerable.Empty<FieldReference>(),
                                 Fields.BillableTotal.DefinedAs(ExpressionEx.Sum(Fields.BillableTotal)),
                                 Fields.NonbillableTotal.DefinedAs(ExpressionEx.Sum(Fields.NonbillableTotal)),
                                 Fields.AdministrativeTotal.DefinedAs(ExpressionEx.Sum(Fields.AdministrativeTotal)),
                                 Fields.TotalHours.DefinedAs(ExpressionEx.Sum(Fields.TotalHours)),
                                 Fields.TargetBillableHours.DefinedAs(ExpressionEx.Sum(Fields.TargetBillableHours)),
                                 Fields.TargetHours.DefinedAs(ExpressionEx.Sum(Fields.TargetHours)));
        }

        /// <summary>
        /// Target columns are added as constant zeros so the result has the same columns as the
        /// staff-management shape.
        /// </summary>
        private static Expression GenerateDefaultExpression(int staffKey, DateRange range)
        {
            var dateBetween = _day.Between(range);

            return
                Entities
                    .ValidDate
                    .Rename(Fields.ValidDate, _day)
                    .Restrict(dateBetween)
                    .DropAllBut(_day)
                    .LeftJoin(Entities.StaffTimeRecap
                                      .Restrict(Fields.StaffKey == staffKey)
                                      .Drop(Fields.StaffKey)
                                      .Rename(Fields.EntryDate, _day), _day)
                    .CoalesceField(Fields.BillableTotal, 0.00m)
                    .CoalesceField(Fields.NonbillableTotal, 0.00m)
                    .CoalesceField(Fields.AdministrativeTotal, 0.00m)
                    .CoalesceField(Fields.TotalHours, 0.00m)
                    .Extend(Fields.TargetBillableHours, 0.00m)
                    .Extend(Fields.TargetHours, 0.00m);
        }

        /// <summary>
        /// Generates the default summary expression.
        /// </summary>
        [NotNull]
        private static Expression GenerateDefaultSummaryExpression(int staffKey, DateRange range)
        {
            return
                GenerateDefaultExpression(staffKey, range)
                    .SummarizeBy(Enumerable.Empty<FieldReference>(),
                                 Fields.BillableTotal.DefinedAs(ExpressionEx.Sum(Fields.BillableTotal)),
                                 Fields.NonbillableTotal.DefinedAs(ExpressionEx.Sum(Fields.NonbillableTotal)),
                                 Fields.AdministrativeTotal.DefinedAs(ExpressionEx.Sum(Fields.AdministrativeTotal)),
                                 Fields.TotalHours.DefinedAs(ExpressionEx.Sum(Fields.TotalHours)),
                                 Fields.TargetBillableHours.DefinedAs(ExpressionEx.Sum(Fields.TargetBillableHours)),
                                 Fields.TargetHours.DefinedAs(ExpressionEx.Sum(Fields.TargetHours)));
        }

        /// <summary>
        /// Gets the time recap table.
        /// </summary>
        [NotNull]
        public static DataTable GetTimeRecap([NotNull] ICommonDataService dataService, DateRange range, int staffKey,
            bool includeStaffManagement)
        {
            if (dataService == null)
                throw new ArgumentNullException("dataService");

            // Both branches produce the same column set, so callers can read either result through
            // ColumnNames.
            Expression timeRecap = includeStaffManagement
                                       ? GenerateStaffManagementExpression(staffKey, range)
                                       : GenerateDefaultExpression(staffKey, range);

            return dataService.QueryTable(ColumnNames._TableName, timeRecap);
        }

        /// <summary>
        /// Gets the time recap summary.
        /// </summary>
        [NotNull]
        public static DataTable GetTimeRecapSummary([NotNull] ICommonDataService dataService,
                                                    DateRange range, int staffKey, bool includeStaffManagement)
        {
            if (dataService == null)
                throw new ArgumentNullException("dataService");

            // Returns one summed row instead of one row per day.
            Expression timeRecap = includeStaffManagement
                                       ? GenerateStaffManagementSummaryExpression(staffKey, range)
                                       : GenerateDefaultSummaryExpression(staffKey, range);

            return dataService.QueryTable(ColumnNames._TableName, timeRecap);
        }
        #endregion

        #region Nested Types
        /// <summary>
        /// Column names of the returned tables. Day and CompTime match the FieldReference names
        /// used above, and _TableName is the table name passed to QueryTable.
        /// </summary>
        public static class ColumnNames
        {
            /// <summary>
            /// Marked non-CLS-compliant because the identifier begins with an underscore.
            /// </summary>
            [CLSCompliant(false)]
            public const string _TableName = "TimeRecapData";
            public const string Day            = "day";
            public static readonly string Billable        = Fields.BillableTotal.Name;
            public static readonly string NonBillable     = Fields.NonbillableTotal.Name;
            public static readonly string Administrative  = Fields.AdministrativeTotal.Name;
            public const string TargetBillableHours = "target_billable_hours";
            public const string TargetHours         = "target_hours";
            public const string CompTime            = "comp_time";
            public static readonly string TotalHours      = Fields.TotalHours.Name;
        }
        #endregion
    }
}
