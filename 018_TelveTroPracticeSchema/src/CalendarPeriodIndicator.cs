using System;
using System.ComponentModel;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Current Calendar Month.
	/// </summary>
	public class CurrentCalendarMonthCalculator : CalendarRangeCalculator
	{
		/// <summary>
		/// Creates a new instance of the CurrentCalendarMonthCalculator class.
		/// </summary>
		/// <param name="baseOffset">Offset from base "month".</param>
		/// <param name="name">Name of the month.</param>
		public CurrentCalendarMonthCalculator(int baseOffset, string name)
			: base(CalendarRangeKind.Month, baseOffset, name, name, false)
		{
		}

		/// <summary>
		/// Retrieves a start and end date representing the range for the date role.
		/// </summary>
		public override DateRange? Calculate(
			DateTime asOfDate,
			DayOfWeek weekEndsOn,
			ICommonDataService dataService)
		{
			// asOfDate is ignored, so the range is always the month containing today plus
			// baseOffset months.
			return base.Calculate(DateTime.Today, weekEndsOn, dataService);
		}
	}

	/// <summary>
	/// Current Calendar Week.
	/// </summary>
	public class CurrentCalendarWeekCalculator : CalendarRangeCalculator
	{
		/// <summary>
		/// Creates a new instance of the CurrentCalendarWeek class.
		/// </summary>
		/// <param name="baseOffset">Offset from base "week".</param>
		/// <param name="name">Name of the week.</param>
		public CurrentCalendarWeekCalculator(int baseOffset, string name)
			: base(CalendarRangeKind.Week, baseOffset, name, name, false)
		{
		}

		/// <summary>
		/// Retrieves a start and end date representing the range for the date role.
		/// </summary>
		public override DateRange? Calculate(
			DateTime asOfDate,
			DayOfWeek weekEndsOn,
			ICommonDataService dataService)
		{
			// asOfDate is ignored, so the range is always the week containing today, shifted by
			// baseOffset weeks.
			return base.Calculate(DateTime.Today, weekEndsOn, dataService);
		}
	}

	/// <summary>
	/// The relative week to use during a patients-by-week query.
	/// Note that RelativeWeekCalculator.DisplayName must match
	/// the first column name in the query.
	/// </summary>
	public class RelativeWeekCalculator : CalendarRangeCalculator
	{
		/// <summary>
		/// Creates a new instance of the RelativeWeekCalculator class.
		/// </summary>
		public RelativeWeekCalculator(int baseOffset, string name, string displayName)
			: base(CalendarRangeKind.Week, baseOffset, name, displayName, false)
		{
		}
	}

	/// <summary>
	/// Covers the week containing today, shifted by BaseOffset weeks, together with the week before
	/// it.
	/// </summary>
	public class PreviousTwoCalendarWeeksCalculator : DateRangeCalculator
	{
		public PreviousTwoCalendarWeeksCalculator(int baseOffset, string name)
			: base(baseOffset, name, name)
		{
		}

		public override DateRange? Calculate(DateTime asOfDate, DayOfWeek weekEndsOn, ICommonDataService dataService)
		{
			// The multiplication is checked, so an extreme BaseOffset throws OverflowException
			// instead of wrapping. asOfDate is ignored, and today's date is used.
			var range = DateRange.FromWeekContaining(DateTime.Today.AddDays(checked(7 * this.BaseOffset)), weekEndsOn);

			// Only the lower bound moves back 7 days, so the range spans 14 days and ends where
			// the shifted week ends.
			return new DateRange(range.LowerInclusive.AddDays(-7), range.UpperExclusive);
		}
	}
}
