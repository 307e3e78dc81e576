/*
 * Supplies the practice's dynamic filter values, turning named tokens in a filter line into
 * concrete values. InitializeCalendarRanges installs an instance as the shared
 * DynamicValues.Instance. Evaluate resolves the logged-in staff token and named date ranges, and
 * returns any other input unchanged. The Default properties hand out cached lists of single-date
 * and date-range choices, each ending with its custom entry.
 */
using System;
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Common.TypedDataSets;
using TelveTro.Practice.Controls.Filters;
using TelveTro.PracticeSchema;
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Controls
{
	public class PracticeDynamicValues : DynamicValues
	{
		private List<DateRangeCalculator> _defaultSingleDates;
		private List<DateRangeCalculator> _defaultRangeDates;

		/// <summary>
		/// Replaces any earlier instance, so calling this again also discards the default lists
		/// that instance had cached.
		/// </summary>
		public static void InitializeCalendarRanges()
		{
			//Dynamic values
			DynamicValues.Instance = new PracticeDynamicValues();
		}

		public override void Evaluate(FilterConfigurationDataSet.FilterLineRow line, string inputValue, string optionValue, ICommonDataService dataService, out object output1, out object output2)
		{
			// The staff id comes from the current data service's authorization, not from the
			// dataService argument; output2 is null because this token has only one value.
			if (inputValue == "Logged In Staff")
			{
				var svc = (ICommonDataService)ServiceManager.CurrentDataService;
				output1 = svc.Authorization.StaffId;
				output2 = null;
				return;
			}

			// This list is rebuilt on every call, and names must equal a calculator's Name
			// exactly. CustomDate and CustomDateRange are not in it, so those names fall through
			// to the raw values below.
			var _dateRanges = new List<DateRangeCalculator>
									{
										CalendarRanges.Today,
										CalendarRanges.Tomorrow,
										CalendarRanges.CalendarWeek,
										FirmDateRangeCalculator.CurrentPeriod,
										CalendarRanges.CalendarMonth,
										FirmDateRangeCalculator.CurrentFirmQuarter,
										FirmDateRangeCalculator.CurrentBenefitQuarter,
										CalendarRanges.CalendarQuarter,
										FirmDateRangeCalculator.CurrentFirmYear,
										FirmDateRangeCalculator.CurrentBenefitYear,
										CalendarRanges.CalendarYear,
										CalendarRanges.CalendarWeekToDate,
										FirmDateRangeCalculator.CurrentPeriodToDate,
										CalendarRanges.CalendarMonthToDate,
										FirmDateRangeCalculator.CurrentFirmQuarterToDate,
										FirmDateRangeCalculator.CurrentBenefitQuarterToDate,
										CalendarRanges.CalendarQuarterToDate,
										FirmDateRangeCalculator.CurrentFirmYearToDate,
										FirmDateRangeCalculator.CurrentBenefitYearToDate,
										CalendarRanges.CalendarYearToDate,
										CalendarRanges.NextCalendarWeek,
										CalendarRanges.NextCalendarMonth,
										CalendarRanges.NextCalendarQuarter,
										CalendarRanges.NextCalendarYear,
										CalendarRanges.PreviousCalendarWeek,
										CalendarRanges.PreviousCalendarMonth,
										CalendarRanges.PreviousCalendarQuarter,
										CalendarRanges.PreviousCalendarYear,
										CalendarRanges.PreviousTwoYears
									};
			var _calendarRange = _dateRanges.Find(v => v.Name == inputValue);
			if (_calendarRange != null)
			{
				var _firmTermStartDay = FilterDynamicDateValueToControl.DefaultEndOfWeek;
				// A one-character option is parsed as a DayOfWeek, so "1" gives Monday; a
				// non-digit character makes Enum.Parse throw. Longer or empty options keep the
				// default, and a null option throws when Length is read.
				if (optionValue.Length == 1)
				{
					_firmTermStartDay = (DayOfWeek)Enum.Parse(typeof(DayOfWeek), optionValue);
				}

				// The range is computed from today's date with the chosen week day; a calculator
				// that returns null falls through to the raw values.
				var _dateRange = _calendarRange.Calculate(DateTime.Today, _firmTermStartDay, dataService);
				if (_dateRange != null)
				{
					output1 = _dateRange.Value.LowerInclusive;
					var _calendarRangeCalculator = _calendarRange as CalendarRangeCalculator;
					// Day-kind calendar ranges give only a start date and leave output2 null.
					// Every other range, including firm ranges that are not a
					// CalendarRangeCalculator, also gives its inclusive upper date.
					if (_calendarRangeCalculator == null || _calendarRangeCalculator.Kind != CalendarRangeKind.Day)
					{
						output2 = _dateRange.Value.InclusiveUpper;
					}
					else
					{
						output2 = null;
					}
					return;
				}
			}

			// Unmatched input, such as a literal value or an unknown name, is returned unchanged,
			// with its option in output2.
			output1 = inputValue;
			output2 = optionValue;
		}

		public override IEnumerable<DateRangeCalculator> DefaultSingleDates
		{
			get
			{
				// Built once per instance and reused on later reads.
				if (this._defaultSingleDates == null)
				{
					// Today and Tomorrow are also in Evaluate's list, so they resolve to dates;
					// CustomDate is not, so its value passes through Evaluate unchanged.
					this._defaultSingleDates = new List<DateRangeCalculator>
				                            	{
				                            		CalendarRanges.Today, 
													CalendarRanges.Tomorrow, CalendarRanges.CustomDate
				                            	};
				}
				return this._defaultSingleDates;
			}
		}

		public override DateRangeCalculator CustomSingleDate
		{
			// Returns the same calculator as the last entry of DefaultSingleDates.
			get { return CalendarRanges.CustomDate; }
		}

		public override IEnumerable<DateRangeCalculator> DefaultRangeDates
		{
			get
			{
				if (this._defaultRangeDates == null)
				{
					// Matches Evaluate's list in the same order, without Today and Tomorrow and
					// with the custom range added last. A new range added here resolves only if it
					// is also added to Evaluate.
					this._defaultRangeDates = new List<DateRangeCalculator>
												{
													CalendarRanges.CalendarWeek, FirmDateRangeCalculator.CurrentPeriod, 
													CalendarRanges.CalendarMonth, 
													FirmDateRangeCalculator.CurrentFirmQuarter, FirmDateRangeCalculator.CurrentBenefitQuarter, 
													CalendarRanges.CalendarQuarter, FirmDateRangeCalculator.CurrentFirmYear, FirmDateRangeCalculator.CurrentBenefitYear, 
													CalendarRanges.CalendarYear, CalendarRanges.CalendarWeekToDate, FirmDateRangeCalculator.CurrentPeriodToDate,
													CalendarRanges.CalendarMonthToDate, FirmDateRangeCalculator.CurrentFirmQuarterToDate, FirmDateRangeCalculator.CurrentBenefitQuarterToDate, 
													CalendarRanges.CalendarQuarterToDate, FirmDateRangeCalculator.CurrentFirmYearToDate, FirmDateRangeCalculator.CurrentBenefitYearToDate, 
													CalendarRanges.CalendarYearToDate, CalendarRanges.NextCalendarWeek, CalendarRanges.NextCalendarMonth, 
													CalendarRanges.NextCalendarQuarter, CalendarRanges.NextCalendarYear, CalendarRanges.PreviousCalendarWeek, 
													CalendarRanges.PreviousCalendarMonth, CalendarRanges.PreviousCalendarQuarter, 
													CalendarRanges.PreviousCalendarYear, CalendarRanges.PreviousTwoYears, CalendarRanges.CustomDateRange
												};
				}
				return this._defaultRangeDates;
			}
		}

		public override DateRangeCalculator CustomRangeDate
		{
			// Returns the same calculator as the last entry of DefaultRangeDates.
			get { return CalendarRanges.CustomDateRange; }
		}
	}
}
