/*
 * Works out the date range to use for one staff member's sheet. It finds the earliest and latest
 * EntryDate among that staff member's time entries on the given sheet date. It returns null when
 * no staff member is set or no usable minimum and maximum come back.
 */
using System;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    internal class DateRangeEnteredOnSheetDateCalculator : DateRangeCalculator
    {
        #region Constructors

        public DateRangeEnteredOnSheetDateCalculator()
            : base(1, "DateRangeEnteredOnSheetDate", "DateRangeEnteredOnSheetDate")
        {
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// This must be set before Calculate is called; while it is null, Calculate returns null.
        /// </summary>
        public int? StaffKey
        {
            get;
            set;
        }

        #endregion

        #region DateRange Members

        public override TelveTro.Common.Dates.DateRange? Calculate(DateTime asOfDate, DayOfWeek weekEndsOn, TelveTro.Common.DataService.ICommonDataService dataService)
        {
            if(StaffKey.HasValue)
            {
                // Rows are limited to this staff member, a sheet date equal to asOfDate, the
                // time-entry type, and either no activity or a time-method activity. They are
                // reduced to one row holding the minimum and maximum EntryDate.
                var exp = Entities.SheetEntry
                    .Restrict(Fields.StaffKey == StaffKey.Value)
                    .Restrict(Fields.SheetDate == asOfDate)
                    .Restrict(Fields.SheetEntryTypeKey == SheetEntryType.TimeEntry)
                    .Restrict(Fields.ActivityKey.IsNull() | Fields.ActivityActivityMethodKey == ActivityMethod.Time)
                    .SummarizeBy(new FieldReference("min").DefinedAs(Expression.Min(Fields.EntryDate)),
                                 new FieldReference("max").DefinedAs(Expression.Max(Fields.EntryDate)));

                var row = dataService.QueryRow(exp);

                if (row != null)
                {
                    DateTime? Start = row["min"] as DateTime?;
                    DateTime? End = row["max"] as DateTime?;

                    // Both aggregates must be DateTime values, or no range is produced.
                    if (Start.HasValue && End.HasValue)
                    {
                        // Both ends are inclusive, so a single matching entry gives a range whose
                        // start and end are the same date.
                        return TelveTro.Common.Dates.DateRange.FromInclusive(Start.Value, End.Value);
                    }
                }
            }

            return null;
        }

        #endregion
    }
}
