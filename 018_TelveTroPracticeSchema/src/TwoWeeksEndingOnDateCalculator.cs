/*
 * Builds a 14-day range that ends at asOfDate and starts 13 days before its date; as of the 20th,
 * it starts on the 7th. A nonzero BaseOffset offsets the range by BaseOffset × 14 days.
 */
using System;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
	{
	public class TwoWeeksEndingOnDateCalculator : DateRangeCalculator
		{
		public TwoWeeksEndingOnDateCalculator(int baseOffset, string name)
			: base(baseOffset, name, name)
			{
			}

		public override DateRange? Calculate(DateTime asOfDate, DayOfWeek weekEndsOn, ICommonDataService dataService)
			{
			DateTime tomorrow = asOfDate.Date.AddDays(1);

			var twoWeeksEndingOn = DateRange.FromInclusive(tomorrow.AddDays(-14), asOfDate);

			return BaseOffset == 0 ? twoWeeksEndingOn : twoWeeksEndingOn.Offset(TimeSpan.FromDays(BaseOffset * 14));
			}
		}
	}
