/*
 * Computes a date range for one calendar period of a given kind, shifted by whole periods from an
 * as-of date. Calculate first takes the whole period from CalculateWholeRange. When the to-date
 * flag is set, it then trims that period so it ends on the as-of date.
 */
using System;
using TelveTro.Common.Dates;

namespace TelveTro.Common.DataService
{
	public class CalendarRangeCalculator : DateRangeCalculator
	{
		private readonly CalendarRangeKind _kind;
		private readonly bool _yearToDate;

		protected CalendarRangeCalculator(CalendarRangeKind kind, int baseOffset, string name, string displayName,
			bool yearToDate)
			: base(baseOffset, name, displayName)
		{
			_kind = kind;
			_yearToDate = yearToDate;
		}

		public CalendarRangeKind Kind
		{
			get { return _kind; }
		}

		private bool YearToDate
		{
			get { return _yearToDate; }
		}

		public override DateRange? Calculate(DateTime asOfDate, DayOfWeek weekEndsOn,
			ICommonDataService dataService)
		{
			DateRange? result = CalculateWholeRange(Kind, BaseOffset, asOfDate, weekEndsOn);

			// The trim applies to any kind, and only when the period holds the as-of date. For
			// Month with offset 0 and as-of March 15, March 1–31 becomes March 1–15. With offset
			// -1, February does not contain March 15 and stays whole.
			if (YearToDate && result != null)
			{
				if (result.Value.Contains(asOfDate.Date))
				{
					result = DateRange.FromInclusive(result.Value.LowerInclusive, asOfDate.Date);
				}
			}

			return result;
		}

		public static DateRange? CalculateWholeRange(CalendarRangeKind kind, int baseOffset, DateTime asOfDate,
			DayOfWeek weekEndsOn)
		{
			switch (kind)
			{
				case CalendarRangeKind.Day:
				{
					DateTime lowerInclusive = asOfDate.Date.AddDays(baseOffset);

					return new DateRange(lowerInclusive);
				}
				case CalendarRangeKind.Week:
				{
					// One week offset is seven days, and checked makes an overflowing product
					// throw instead of wrapping. For example, offset -2 moves back 14 days before
					// finding the week that ends on weekEndsOn.
					DateTime dateInWeek = asOfDate.AddDays(checked(7*baseOffset));
					return DateRange.FromWeekContaining(dateInWeek, weekEndsOn);
				}
				case CalendarRangeKind.Month:
				{
					// AddMonths clamps the day, so March 31 minus one month gives a date in late
					// February, still in the intended month.
					DateTime dateInMonth = asOfDate.AddMonths(baseOffset);
					return DateRange.FromMonthContaining(dateInMonth);
				}
				case CalendarRangeKind.Quarter:
				{
					DateTime dateInQuarter = asOfDate.AddMonths(checked(3*baseOffset));
					return DateRange.FromQuarterContaining(dateInQuarter);
				}
				case CalendarRangeKind.Year:
				{
					DateTime dateInYear = asOfDate.AddYears(baseOffset);
					return DateRange.FromYearContaining(dateInYear);
				}
				default:
					// Any kind not handled above throws here.
					throw new NotSupportedException();
			}
		}
	}
}
