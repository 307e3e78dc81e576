/*
 * Builds query expressions over the staff target table and wraps one result row as a model for
 * display. The static methods narrow target rows by date and sometimes by active staff status. The
 * bucketed summaries then move each target date to the start of its week, month, year or firm
 * period and hand the result to SummarizeExpression, which sums every measure per bucket and staff
 * member. The two GetSummaryExpression overloads instead total per staff member and attach staff,
 * supervisor, department and office columns. FillSchema adds the joined column names that the
 * instance properties read, and TargetSummaryDate needs DetailSummarySetting set before its first
 * read.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.Dates;
using TelveTro.Common.Models;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

using JetBrains.Annotations;
using static TelveTro.PracticeSchema.Entities;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.Models
{
    public class StaffTargetModel : ModelBase
    {
        /// <summary>
        /// Target rows inner-joined to Staff on the staff key and kept only where the staff status
        /// is Active; both GetSummaryExpression overloads start from this when inactive staff are
        /// excluded.
        /// </summary>
        private static readonly Expression _targetsOfActiveStaff = StaffTarget
            .Join(Staff, Fields.StaffKey)
            .Restrict(Fields.StaffStatusKey == Enumerations.StaffStatus.Active);

        public static DataSet FillSchema()
        {

            // An invariant-culture locale makes the DataSet's string comparison and sorting
            // independent of the user's culture.
            var ds = new DataSet { Locale = CultureInfo.InvariantCulture };
            StaffTargetEntity.Instance.FillSchema(ds, false);

            // The table name must match what the entity's FillSchema creates; if it does not,
            // staffTarget is null and the Columns.Add calls below throw.
            var staffTarget = ds.Tables["Staff_Target"];

            // These extra columns carry the names produced by the staff, office, department and
            // supervisor joins, and the instance properties read them by the same names, so a
            // rename must change all three places.
            staffTarget.Columns.Add("staff_id", typeof(string));
            staffTarget.Columns.Add("description", typeof(string));
            staffTarget.Columns.Add("office_id", typeof(string));
            staffTarget.Columns.Add("department_id", typeof(string));
            staffTarget.Columns.Add("supervisor__description", typeof(string));
            return ds;
        }

        public static Expression GetDefaultExpression()
        {
            // Inner joining on the staff key drops targets with no staff row, while the left joins
            // keep a target whose supervisor, office or department is missing and leave those
            // columns null. The supervisor comes from a second copy of Staff joined on
            // SupervisorStaffKey, with its description renamed to supervisor__description.
            var expression = StaffTarget
                .Join(Staff.DropAllBut(Fields.StaffKey, Fields.Description, Fields.OfficeKey, Fields.SupervisorStaffKey, Fields.DepartmentKey)
                    .LeftJoin(Staff.DropAllBut(Fields.StaffKey, Fields.Description).Prefix("", "supervisor__"), Fields.SupervisorStaffKey)
                    .LeftJoin(Office.DropAllBut(Fields.OfficeKey, Fields.OfficeId), Fields.OfficeKey)
                    .LeftJoin(Department.DropAllBut(Fields.DepartmentKey, Fields.DepartmentId), Fields.DepartmentKey), Fields.StaffKey);

            return expression;
        }

        public static Expression GetWeeklySummaryExpression(DateTime lowerDate, DateTime upperDate, DayOfWeek lastDayOfWeek)
        {
            // The date filter uses the range's inclusive lower and upper bounds, so targets on
            // both end dates are included.
            var dateRange = DateRange.FromInclusive(lowerDate, upperDate);

            // The week starts the day after lastDayOfWeek, and the modulo wraps Saturday (6) to
            // Sunday (0). For example, a lastDayOfWeek of Friday (5) gives a Saturday start day,
            // and FirstDateOfWeek moves each target date onto that week's start before summing.
            var expression = StaffTarget.Restrict(Fields.TargetDate.Between(dateRange.LowerInclusive, dateRange.InclusiveUpper)).Redefine(Fields.TargetDate, Fields.TargetDate.FirstDateOfWeek((DayOfWeek)(((int)lastDayOfWeek + 1) % 7)));

            return SummarizeExpression(expression);
        }

        //[TargetDate]-DAYOFYEAR([TargetDate])+1
        public static Expression GetAnnualSummaryExpression(DateTime lowerDate, DateTime upperDate)
        {
            // Subtracting DayOfYear minus one days gives January 1: March 15 in a non-leap year
            // has DayOfYear 74, and going back 73 days lands on January 1.
            var firstDayOfYear = Fields.TargetDate.AddDays(-Fields.TargetDate.DayOfYear + 1);

            // Rows are filtered before the dates are moved, so a lowerDate in mid-year sums only
            // part of that year, even though the bucket is still dated January 1.
            var expression = StaffTarget
                .Restrict((Fields.TargetDate >= lowerDate) & (Fields.TargetDate <= upperDate))
                .Redefine(Fields.TargetDate, firstDayOfYear);

            expression = SummarizeExpression(expression);

            return expression;
        }

        public static Expression GetMonthlySummaryExpression(DateTime lowerDate, DateTime upperDate)
        {
            // Going back Day minus one days gives the first of the month; for the 15th that is 14
            // days back.
            var firstDayOfMonth = Fields.TargetDate.AddDays(-(Fields.TargetDate.Day) + 1);

            var expression = StaffTarget
                .Restrict((Fields.TargetDate >= lowerDate) & (Fields.TargetDate <= upperDate))
                .Redefine(Fields.TargetDate, firstDayOfMonth);

            expression = SummarizeExpression(expression);

            return expression;
        }

        public static Expression GetPeriodSummaryExpression(DateTime lowerDate, DateTime upperDate)
        {


            // The start of the matching firm period, which becomes the bucket date once the join
            // below supplies it.
            var lowerDateInclusive = Fields.LowerDateInclusive;
            // Targets are paired with period-type firm dates. The second Restrict keeps a pairing
            // only when the target date lies in the half-open span [LowerDateInclusive,
            // UpperDateExclusive), so a target date covered by no period drops out of the summary.
            var expression  = StaffTarget
                .Restrict(Fields.TargetDate >= lowerDate & Fields.TargetDate <= upperDate)
                .Join(FirmDate.Restrict(Fields.FirmDateTypeKey==Expression.Constant(Enumerations.FirmDateType.Period)))
                .Restrict(Fields.TargetDate >= Fields.LowerDateInclusive & Fields.TargetDate < Fields.UpperDateExclusive)
                .Redefine(Fields.TargetDate, lowerDateInclusive);

            expression = SummarizeExpression(expression);

            return expression;
        }

        /// <summary>
        /// Grouping on TargetDate and StaffKey after the date was moved collapses all rows in one
        /// bucket for a staff member into one row. Each sum keeps its source field's name, so the
        /// result has the StaffTarget measure columns the model properties read. No staff or office
        /// columns are joined here.
        /// </summary>
        private static Expression SummarizeExpression(Expression expressionToSummarize)
        {
            return expressionToSummarize
                .SummarizeBy(new List<FieldReference> { Fields.TargetDate, Fields.StaffKey },
                    Fields.ActualAdministrativeAmount.DefinedAs(Expression.Sum(Fields.ActualAdministrativeAmount)),
                    Fields.ActualAdministrativeHours.DefinedAs(Expression.Sum(Fields.ActualAdministrativeHours)),
                    Fields.ActualAmount.DefinedAs(Expression.Sum(Fields.ActualAmount)),
                    Fields.ActualBillableAmount.DefinedAs(Expression.Sum(Fields.ActualBillableAmount)),
                    Fields.TargetBillableHours.DefinedAs(Expression.Sum(Fields.TargetBillableHours)),
                    Fields.ActualBillableHours.DefinedAs(Expression.Sum(Fields.ActualBillableHours)),
                    Fields.ActualNonbillableAmount.DefinedAs(Expression.Sum(Fields.ActualNonbillableAmount)),
                    Fields.ActualNonbillableHours.DefinedAs(Expression.Sum(Fields.ActualNonbillableHours)),
                    Fields.TargetBillableAmount.DefinedAs(Expression.Sum(Fields.TargetBillableAmount)),
                    Fields.TargetHours.DefinedAs(Expression.Sum(Fields.TargetHours)),
                    Fields.ActualHours.DefinedAs(Expression.Sum(Fields.ActualHours)));
        }

        /// <summary>
        /// The result has one row per active staff member with targets in the range. The measures
        /// are summed under sum_of__ names, the staff, supervisor, department and office columns
        /// are joined in, and the final Prefix removes sum_of__ again so the columns carry the
        /// plain measure names.
        /// </summary>
        public static Expression GetSummaryExpression(DateRange dateRange)
        {

            // The remaining-hours sum treats targets dated before today as zero. With today on the
            // 10th and 8-hour targets on the 9th and 11th, it gives 8. Today's date is taken when
            // the expression is built, so an expression kept past midnight still uses the earlier
            // date. The office is joined after the staff subexpression, on the OfficeKey that
            // Staff supplies.
            var expression = _targetsOfActiveStaff.Restrict(Fields.TargetDate.Between(dateRange)).SummarizeBy(new List<FieldReference> { Fields.StaffKey },
                new FieldReference("sum_of__"+Fields.ActualAdministrativeAmount.Name).DefinedAs(Expression.Sum(Fields.ActualAdministrativeAmount)),
                new FieldReference("sum_of__" + Fields.ActualAdministrativeHours.Name).DefinedAs(Expression.Sum(Fields.ActualAdministrativeHours)),
                new FieldReference("sum_of__" + Fields.ActualAmount.Name).DefinedAs(Expression.Sum(Fields.ActualAmount)),
                new FieldReference("sum_of__" + Fields.ActualBillableAmount.Name).DefinedAs(Expression.Sum(Fields.ActualBillableAmount)),
                new FieldReference("sum_of__" + Fields.TargetBillableHours.Name).DefinedAs(Expression.Sum(Fields.TargetBillableHours)),
                new FieldReference("sum_of__" + Fields.ActualBillableHours.Name).DefinedAs(Expression.Sum(Fields.ActualBillableHours)),
                new FieldReference("sum_of__" + Fields.ActualNonbillableAmount.Name).DefinedAs(Expression.Sum(Fields.ActualNonbillableAmount)),
                new FieldReference("sum_of__" + Fields.ActualNonbillableHours.Name).DefinedAs(Expression.Sum(Fields.ActualNonbillableHours)),
                new FieldReference("sum_of__" + Fields.TargetBillableAmount.Name).DefinedAs(Expression.Sum(Fields.TargetBillableAmount)),
                new FieldReference("sum_of__" + Fields.TargetHours.Name).DefinedAs(Expression.Sum(Fields.TargetHours)),
                new FieldReference("sum_of__Remaining" + Fields.TargetHours.Name).DefinedAs(Expression.Sum(Expression.IfThenElse((Fields.TargetDate 
                < TrainingDateOverride.Instance.Now.Date), Expression.Constant(0), Fields.TargetHours))),
                new FieldReference("sum_of__" + Fields.ActualHours.Name).DefinedAs(Expression.Sum(Fields.ActualHours)))
                .Join(Staff.DropAllBut(Fields.StaffKey, Fields.StaffId, Fields.Description, Fields.OfficeKey, Fields.SupervisorStaffKey, Fields.DepartmentKey)
                    .LeftJoin(Staff.DropAllBut(Fields.StaffKey, Fields.Description).Prefix("", "supervisor__"), Fields.SupervisorStaffKey)
                    .LeftJoin(Department.DropAllBut(Fields.DepartmentKey, Fields.DepartmentId), Fields.DepartmentKey), Fields.StaffKey)
                .LeftJoin(Office.DropAllBut(Fields.OfficeKey, Fields.OfficeId), Fields.OfficeKey)
                .Prefix("sum_of__", "");

            return expression;
        }

        /// <summary>
        /// Works like the date-range overload, with no remaining-hours column. The caller decides
        /// whether inactive staff count and may pass any restriction, or null for none.
        /// </summary>
        public static Expression GetSummaryExpression([CanBeNull] Expression staffTargetRestriction, bool includeInactiveStaff)
        {
            // First, pick the set of rows we want to summarize.
            Expression expression = (
                includeInactiveStaff
                ? // Should we include staff who aren't active? If so, then all rows in the target table can be summarized
                StaffTarget
                : // Otherwise, we will just operate on targets for active staff
                _targetsOfActiveStaff);

            // Further restrict the table if any additional restriction was supplied.
            if (!ReferenceEquals(staffTargetRestriction, null))
                expression = expression.Restrict(staffTargetRestriction);

            // Then perform the summary and attach staff information we want to display.
            expression =
                expression
                    .SummarizeBy(
                        new List<FieldReference> {Fields.StaffKey},
                        new FieldReference("sum_of__" + Fields.ActualAdministrativeAmount.Name)
                            .DefinedAs(Expression.Sum(Fields.ActualAdministrativeAmount)),
                        new FieldReference("sum_of__" + Fields.ActualAdministrativeHours.Name)
                            .DefinedAs(Expression.Sum(Fields.ActualAdministrativeHours)),
                        new FieldReference("sum_of__" + Fields.ActualAmount.Name)
                            .DefinedAs(Expression.Sum(Fields.ActualAmount)),
                        new FieldReference("sum_of__" + Fields.ActualBillableAmount.Name)
                            .DefinedAs(Expression.Sum(Fields.ActualBillableAmount)),
                        new FieldReference("sum_of__" + Fields.TargetBillableHours.Name)
                            .DefinedAs(Expression.Sum(Fields.TargetBillableHours)),
                        new FieldReference("sum_of__" + Fields.ActualBillableHours.Name)
                            .DefinedAs(Expression.Sum(Fields.ActualBillableHours)),
                        new FieldReference("sum_of__" + Fields.ActualNonbillableAmount.Name)
                            .DefinedAs(Expression.Sum(Fields.ActualNonbillableAmount)),
                        new FieldReference("sum_of__" + Fields.ActualNonbillableHours.Name)
                            .DefinedAs(Expression.Sum(Fields.ActualNonbillableHours)),
                        new FieldReference("sum_of__" + Fields.TargetBillableAmount.Name)
                            .DefinedAs(Expression.Sum(Fields.TargetBillableAmount)),
                        new FieldReference("sum_of__" + Fields.TargetHours.Name)
                            .DefinedAs(Expression.Sum(Fields.TargetHours)),
                        new FieldReference("sum_of__" + Fields.ActualHours.Name)
                            .DefinedAs(Expression.Sum(Fields.ActualHours)))
                    .Join(Staff
                        .DropAllBut(Fields.StaffKey, Fields.StaffId, Fields.Description, Fields.OfficeKey,
                            Fields.SupervisorStaffKey, Fields.DepartmentKey)
                        .LeftJoin(Staff.DropAllBut(Fields.StaffKey, Fields.Description).Prefix("", "supervisor__"),
                            Fields.SupervisorStaffKey)
                        .LeftJoin(Department.DropAllBut(Fields.DepartmentKey, Fields.DepartmentId),
                            Fields.DepartmentKey), Fields.StaffKey)
                    .LeftJoin(Office.DropAllBut(Fields.OfficeKey, Fields.OfficeId), Fields.OfficeKey)
                    .Prefix("sum_of__", "");

            return expression;
        }

        /// <summary>
        /// The column name differs in case from the lower-case joined columns, so it must match the
        /// schema exactly.
        /// </summary>
        public int StaffKey
        {
            get { return GetValue_Int("staff_KEY"); }
            set { SetValue_Int("staff_KEY", value); }
        }

        public string StaffId
        {
            get { return GetValue_String("staff_id"); }
            set { SetValue_String("staff_id", value); }
        }

        public string StaffDescription
        {
            get { return GetValue_String("description"); }
            set { SetValue_String("description", value); }
        }

        public string OfficeId
        {
            get { return GetValue_String("office_id"); }
            set { SetValue_String("office_id", value); }
        }

        public string DepartmentId
        {
            get { return GetValue_String("department_id"); }
            set { SetValue_String("department_id", value); }
        }

        /// <summary>
        /// Returns the supervisor's description column, not an identifier.
        /// </summary>
        public string SupervisorId
        {
            get { return GetValue_String("supervisor__description"); }
            set { SetValue_String("supervisor__description", value); }
        }

        public DateTime TargetDate
        {
            get { return GetValue_DateTime("target_date"); }
            set { SetValue_DateTime("target_date", value); }
        }

        /// <summary>
        /// An empty value means "not yet built"; the getter fills it on first read and caches it.
        /// </summary>
        private string _targetSummaryDate = string.Empty;

        /// <summary>
        /// Because the label is cached, changing TargetDate or DetailSummarySetting after the first
        /// read does not refresh it unless the setter first resets it to empty. A setting other
        /// than the four handled below leaves it empty, so it is rebuilt on every read. Each format
        /// treats TargetDate as the start of its bucket, which is what the summary expressions
        /// produce.
        /// </summary>
        public string TargetSummaryDate
        {
            get
            {
                if (string.IsNullOrEmpty(_targetSummaryDate))
                {
                    // A daily label shows the date and its localized day name.
                    if (DetailSummarySetting == DetailSummaryView.Daily)
                        _targetSummaryDate = StringFormatter.Format(SetupStrings.StaffTargetModel_TargetSummaryDateDaily,
                            TargetDate.ToString("d", Formatter.CurrentCulture),
                            Formatter.CurrentCulture.DateTimeFormat.GetDayName(TargetDate.DayOfWeek));

                    // A week ends six days after its start date, so a start on the 1st ends on the
                    // 7th.
                    if (DetailSummarySetting == DetailSummaryView.Weekly)
                        _targetSummaryDate = StringFormatter.Format(SetupStrings.StaffTargetModel_TargetSummaryDateWeekly,
                            TargetDate.ToString("d", Formatter.CurrentCulture),
                            TargetDate.AddDays(6).ToString("d", Formatter.CurrentCulture));

                    // A month ends one day before the same day of the next month, so January 1
                    // gives January 31.
                    if (DetailSummarySetting == DetailSummaryView.Monthly)
                        _targetSummaryDate = StringFormatter.Format(SetupStrings.StaffTargetModel_TargetSummaryDateMonthly,
                            TargetDate.ToString("d", Formatter.CurrentCulture),
                            TargetDate.AddMonths(1).AddDays(-1).ToString("d", Formatter.CurrentCulture));

                    // A year ends one day before the start date plus one year, which gives
                    // December 31 for a January 1 start.
                    if (DetailSummarySetting == DetailSummaryView.Annually)
                        _targetSummaryDate = StringFormatter.Format(SetupStrings.StaffTargetModel_TargetSummaryDateAnnually,
                            TargetDate.ToString("d", Formatter.CurrentCulture),
                            TargetDate.AddYears(1).AddDays(-1).ToString("d", Formatter.CurrentCulture));
                }

                return _targetSummaryDate;
            }
            set { _targetSummaryDate = value; }
        }

        /// <summary>
        /// Chooses which label format TargetSummaryDate builds, so it must be set before that
        /// property's first read.
        /// </summary>
        public DetailSummaryView DetailSummarySetting { get; set; }

        public decimal TargetWorkHours
        {
            // Uses the entity's field constants, not literal names, so these columns follow the
            // StaffTarget schema.
            get { return GetValue_Decimal(StaffTargetEntity.TargetHours); }
            set { SetValue_Decimal(StaffTargetEntity.TargetHours, value); }
        }

        public decimal TargetBillableHours
        {
            get { return GetValue_Decimal(StaffTargetEntity.TargetBillableHours); }
            set { SetValue_Decimal(StaffTargetEntity.TargetBillableHours, value); }
        }

        public decimal TargetBillableAmount
        {
            get { return GetValue_Decimal(StaffTargetEntity.TargetBillableAmount); }
            set { SetValue_Decimal(StaffTargetEntity.TargetBillableAmount, value); }
        }

        public decimal ActualBillableUnits
        {
            get { return GetValue_Decimal(StaffTargetEntity.ActualBillableHours); }
            set { SetValue_Decimal(StaffTargetEntity.ActualBillableHours, value); }
        }

        public decimal ActualNonBillableUnits
        {
            get { return GetValue_Decimal(StaffTargetEntity.ActualNonbillableHours); }
            set { SetValue_Decimal(StaffTargetEntity.ActualNonbillableHours, value); }
        }

        /// <summary>
        /// Adds the billable, non-billable and administrative hour columns instead of reading the
        /// summed actual-hours column.
        /// </summary>
        public decimal ActualWorkUnits { get { return ActualBillableUnits + ActualNonBillableUnits + ActualAdminUnits; } }

        public decimal ActualAdminUnits
        {
            get { return GetValue_Decimal(StaffTargetEntity.ActualAdministrativeHours); }
            set { SetValue_Decimal(StaffTargetEntity.ActualAdministrativeHours, value); }
        }

        public decimal ActualBillableAmount
        {
            get { return GetValue_Decimal(StaffTargetEntity.ActualBillableAmount); }
            set { SetValue_Decimal(StaffTargetEntity.ActualBillableAmount, value); }
        }

        /// <summary>
        /// Positive means billable hours above target. With 30 actual and 32 target hours the
        /// variance is −2.
        /// </summary>
        public decimal VarianceHours { get { return ActualBillableUnits - TargetBillableHours; } }

        /// <summary>
        /// Positive means billed more than the target amount.
        /// </summary>
        public decimal VarianceAmount { get { return ActualBillableAmount - TargetBillableAmount; } }
    }
}
