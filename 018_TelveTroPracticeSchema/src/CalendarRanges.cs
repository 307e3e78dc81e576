/*
 * Defines shared calendar-based range calculators. Each is built from a CalendarRangeKind, an
 * offset and a to-date flag, and is handed to the CalendarRangeCalculator base.
 * NamedDateRangeExtensions maps most of these fields to NamedDateRange values; Today, Tomorrow and
 * CustomDate are not in that map.
 */
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    public sealed class CalendarRanges : CalendarRangeCalculator
    {
        /// <summary>
        /// The name is passed as both of the base constructor's name arguments; kind, offset and
        /// the to-date flag go through unchanged.
        /// </summary>
        public CalendarRanges(CalendarRangeKind kind, int baseOffset, string name, bool yearToDate)
            : base(kind, baseOffset, name, name, yearToDate)
        {
        }
        /// <summary>
        /// Each field is created once when the class is initialized and is shared by every caller.
        /// The offsets used are -1 for the Previous entries, 0 for the current ones and 1 for the
        /// Next ones.
        /// </summary>
        public static readonly DateRangeCalculator Today = new CalendarRanges(CalendarRangeKind.Day, 0, "Today", false);
        public static readonly DateRangeCalculator Tomorrow = new CalendarRanges(CalendarRangeKind.Day, 1, "Tomorrow", false);
        /// <summary>
        /// Today, CustomDate and CustomDateRange have identical kind, offset and flag, so only
        /// their names tell them apart.
        /// </summary>
        public static readonly DateRangeCalculator CustomDate = new CalendarRanges(CalendarRangeKind.Day, 0, "CustomDate", false);
        public static readonly DateRangeCalculator CalendarWeek = new CalendarRanges(CalendarRangeKind.Week, 0, "CalendarWeek", false);
        public static readonly DateRangeCalculator PreviousCalendarWeek = new CalendarRanges(CalendarRangeKind.Week, -1, "PreviousCalendarWeek", false);
        public static readonly DateRangeCalculator NextCalendarWeek = new CalendarRanges(CalendarRangeKind.Week, 1, "NextCalendarWeek", false);
        public static readonly DateRangeCalculator CalendarMonth = new CalendarRanges(CalendarRangeKind.Month, 0, "CalendarMonth", false);
        public static readonly DateRangeCalculator PreviousCalendarMonth = new CalendarRanges(CalendarRangeKind.Month, -1, "PreviousCalendarMonth", false);
        public static readonly DateRangeCalculator NextCalendarMonth = new CalendarRanges(CalendarRangeKind.Month, 1, "NextCalendarMonth", false);
        public static readonly DateRangeCalculator CalendarQuarter = new CalendarRanges(CalendarRangeKind.Quarter, 0, "CalendarQuarter", false);
        public static readonly DateRangeCalculator PreviousCalendarQuarter = new CalendarRanges(CalendarRangeKind.Quarter, -1, "PreviousCalendarQuarter", false);
        public static readonly DateRangeCalculator NextCalendarQuarter = new CalendarRanges(CalendarRangeKind.Quarter, 1, "NextCalendarQuarter", false);
        public static readonly DateRangeCalculator CalendarYear = new CalendarRanges(CalendarRangeKind.Year, 0, "CalendarYear", false);
        public static readonly DateRangeCalculator PreviousCalendarYear = new CalendarRanges(CalendarRangeKind.Year, -1, "PreviousCalendarYear", false);
        /// <summary>
        /// This is the only field not built as a CalendarRanges; it takes an offset and two names,
        /// but no kind or to-date flag.
        /// </summary>
        public static readonly DateRangeCalculator PreviousTwoYears = new PreviousTwoYearsDateRangeCalculator(0, "PreviousTwoYears", "PreviousTwoYears");
        public static readonly DateRangeCalculator NextCalendarYear = new CalendarRanges(CalendarRangeKind.Year, 1, "NextCalendarYear", false);
        /// <summary>
        /// The four ToDate fields repeat their full-period counterparts with the to-date flag set
        /// to true.
        /// </summary>
        public static readonly DateRangeCalculator CalendarWeekToDate = new CalendarRanges(CalendarRangeKind.Week, 0, "CalendarWeekToDate", true);
        public static readonly DateRangeCalculator CalendarMonthToDate = new CalendarRanges(CalendarRangeKind.Month, 0, "CalendarMonthToDate", true);
        public static readonly DateRangeCalculator CalendarQuarterToDate = new CalendarRanges(CalendarRangeKind.Quarter, 0, "CalendarQuarterToDate", true);
        public static readonly DateRangeCalculator CalendarYearToDate = new CalendarRanges(CalendarRangeKind.Year, 0, "CalendarYearToDate", true);
        public static readonly DateRangeCalculator CustomDateRange = new CalendarRanges(CalendarRangeKind.Day, 0, "CustomDateRange", false);
    }
}
