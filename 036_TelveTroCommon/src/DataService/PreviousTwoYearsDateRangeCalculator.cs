/*
 * Returns the range from two years before the as-of date's midnight up to the start of the next
 * day; weekEndsOn and dataService are not used.
 */
using System;
using TelveTro.Common.Dates;

namespace TelveTro.Common.DataService
{
    public class PreviousTwoYearsDateRangeCalculator : DateRangeCalculator
    {
        public PreviousTwoYearsDateRangeCalculator(int baseOffset, string name, string displayName) : base(baseOffset, name, displayName)
        {
        }

        public override DateRange? Calculate(DateTime asOfDate, DayOfWeek weekEndsOn, ICommonDataService dataService)
        {
            DateTime date = asOfDate.Date;
            return new DateRange(date.AddYears(-2), date.AddDays(1));
        }
    }
}
