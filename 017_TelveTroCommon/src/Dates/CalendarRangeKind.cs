/*
 * Calendar range kinds, from a day up to a year.
 */
namespace TelveTro.Common.Dates
{
    public enum CalendarRangeKind
    {
        Day,
        Week,
        Month,
        Quarter,
        Year,
        BehindRangeThroughCurrent
    }
}
