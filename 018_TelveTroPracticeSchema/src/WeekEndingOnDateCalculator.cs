/*
 * Builds a 7-day range that ends at asOfDate and starts 6 days before its date; as of the 20th, it
 * starts on the 14th. A nonzero BaseOffset offsets the range by BaseOffset × 7 days.
 */
using System;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
	{
	public class WeekEndingOnDateCalculator : DateRangeCalculator
		{
		public WeekEndingOnDateCalculator(int baseOffset, string name)
			: base(baseOffset, name, name)
			{
			}

		public override DateRange? Calculate(DateTime asOfDate, DayOfWeek weekEndsOn, ICommonDataService dataService)
			{
			DateTime tomorrow = asOfDate.Date.AddDays(1);

			var weekEndingOn = DateRange.FromInclusive(tomorrow.AddDays(-7), asOfDate);

			return BaseOffset == 0 ? weekEndingOn : weekEndingOn.Offset(TimeSpan.FromDays(BaseOffset * 7));
			}
		}
	}
