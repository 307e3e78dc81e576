/*
 * Maps each supported NamedDateRange to the calculator that produces it and offers lookups in both
 * directions. GetCalculator, IsWeekBased and GetDateRange go from an enum value to a calculator.
 * GetNamedDateRange goes from a calculator name back to an enum value, and PreferredOrder lists
 * the mapped values. GetDateRange is the one that computes an actual range, using
 * TrainingDateOverride.Instance.Today as the as-of date.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    public static class NamedDateRangeExtensions
    {
        /// <summary>
        /// Only NamedDateRange values with an entry in CalculatorMap appear here.
        /// </summary>
        public static IEnumerable<NamedDateRange> PreferredOrder()
        {
            return CalculatorMap.Keys;
        }

        /// <summary>
        /// Built once at type initialization. The FirmDateRangeCalculator properties are read here,
        /// so each entry keeps the single instance created at that moment, even though those
        /// properties return a new one on every access.
        /// </summary>
        private static readonly IDictionary<NamedDateRange, DateRangeCalculator> CalculatorMap = new Dictionary<NamedDateRange, DateRangeCalculator>
        {
            // Week
            { NamedDateRange.CurrentWeek, CalendarRanges.CalendarWeek },

            // Period
            { NamedDateRange.CurrentPeriod, FirmDateRangeCalculator.CurrentPeriod },

            // Month
            { NamedDateRange.CurrentMonth, CalendarRanges.CalendarMonth },

            // Quarter
            { NamedDateRange.CurrentFirmQuarter, FirmDateRangeCalculator.CurrentFirmQuarter },
            { NamedDateRange.CurrentBenefitQuarter, FirmDateRangeCalculator.CurrentBenefitQuarter },
            { NamedDateRange.CurrentCalendarQuarter, CalendarRanges.CalendarQuarter },

            // Year
            { NamedDateRange.CurrentFirmYear, FirmDateRangeCalculator.CurrentFirmYear },
            { NamedDateRange.CurrentBenefitYear, FirmDateRangeCalculator.CurrentBenefitYear },
            { NamedDateRange.CurrentYear, CalendarRanges.CalendarYear },

            // Week to date
            { NamedDateRange.CurrentWeekToDate, CalendarRanges.CalendarWeekToDate },

            // Period to date
            { NamedDateRange.CurrentPeriodToDate, FirmDateRangeCalculator.CurrentPeriodToDate },

            // Month to date
            { NamedDateRange.CurrentMonthToDate, CalendarRanges.CalendarMonthToDate },

            // Quarter to date
            { NamedDateRange.CurrentFirmQuarterToDate, FirmDateRangeCalculator.CurrentFirmQuarterToDate },
            { NamedDateRange.CurrentBenefitQuarterToDate, FirmDateRangeCalculator.CurrentBenefitQuarterToDate },
            { NamedDateRange.CurrentCalendarQuarterToDate, CalendarRanges.CalendarQuarterToDate },

            // Year to date
            { NamedDateRange.CurrentFirmYearToDate, FirmDateRangeCalculator.CurrentFirmYearToDate },
            { NamedDateRange.CurrentBenefitYearToDate, FirmDateRangeCalculator.CurrentBenefitYearToDate },
            { NamedDateRange.YearToDate, CalendarRanges.CalendarYearToDate },

            // Next week
            { NamedDateRange.NextWeek, CalendarRanges.NextCalendarWeek },

            // Next month
            { NamedDateRange.NextMonth, CalendarRanges.NextCalendarMonth },

            // Next quarter
            { NamedDateRange.NextCalendarQuarter, CalendarRanges.NextCalendarQuarter },

            // Next year
            { NamedDateRange.NextCalendarYear, CalendarRanges.NextCalendarYear },

            // Previous week
            { NamedDateRange.PreviousWeek, CalendarRanges.PreviousCalendarWeek },

            // Previous month
            { NamedDateRange.PreviousMonth, CalendarRanges.PreviousCalendarMonth },

            // Previous quarter
            { NamedDateRange.PreviousCalendarQuarter, CalendarRanges.PreviousCalendarQuarter },

            // Previous year
            { NamedDateRange.PreviousCalendarYear, CalendarRanges.PreviousCalendarYear },
            { NamedDateRange.PreviousTwoYears, CalendarRanges.PreviousTwoYears },

            // Custom ranges
            { NamedDateRange.Custom, CalendarRanges.CustomDateRange }
        };

        [NotNull]
        public static DateRangeCalculator GetCalculator(this NamedDateRange namedDateRange)
        {
            // Undefined values, such as a cast integer outside the enum, are rejected here. A
            // defined value with no map entry would still make the indexer throw
            // KeyNotFoundException.
            if (!Enum.IsDefined(typeof (NamedDateRange), namedDateRange))
            {
                throw new ArgumentException("The specified enum value is not defined.", "namedDateRange");
            }
            return CalculatorMap[namedDateRange];
        }

        public static NamedDateRange GetNamedDateRange([NotNull] string calculatorName)
        {
            // Scans every entry and returns the first whose calculator name equals the argument;
            // the null-conditional keeps a null value from throwing.
            var results = CalculatorMap.Where(mapEntry => mapEntry.Value?.Name == calculatorName);
            if (!results.Any())
            {
                // Any name matching no mapped calculator, including the names of calculators left
                // out of the map, falls back to Custom.
                return NamedDateRange.Custom;
            }
            return results.First().Key;
        }

        public static bool IsWeekBased(this NamedDateRange namedDateRange)
        {
            // Only CalendarRangeCalculator instances of kind Week count, so firm-based calculators
            // always report false.
            var calendarCalculator = GetCalculator(namedDateRange) as CalendarRangeCalculator;
            return calendarCalculator != null && calendarCalculator.Kind == CalendarRangeKind.Week;
        }
    
        public static DateRange GetDateRange(this NamedDateRange rangeOption, DayOfWeek weekEndsOn,
            DateTime customBeginDate, DateTime customEndDate, [NotNull] ICommonDataService dataService)
        {
            // Custom skips the map and the data service, building the range straight from the
            // given inclusive dates without relabeling their kind.
            if (rangeOption == NamedDateRange.Custom)
            {
                return DateRange.FromInclusive(customBeginDate, customEndDate);
            }
            // Unlike GetCalculator, no IsDefined check runs first, so an unmapped value surfaces
            // as KeyNotFoundException from the indexer.
            var range = CalculatorMap[rangeOption].Calculate(TrainingDateOverride.Instance.Today, weekEndsOn, dataService);
            if (range == null)
            {
                // A null result, as firm calculators give when no provider is resolved, becomes an
                // exception, so callers always get a value.
                throw new InvalidOperationException("Failed to calculate date range.");
            }
            return range.Value;
        }
    }
}
