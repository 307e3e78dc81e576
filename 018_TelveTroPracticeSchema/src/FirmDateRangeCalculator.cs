/*
 * Builds firm-specific date ranges from the period, firm year and benefit year dates of an
 * IFirmDateProvider resolved from the data service. Each public property wraps a lambda in a new
 * FirmDateRangeCalculator, and Calculate just invokes it. Quarters are cut from a year around the
 * firm's period end date, and to-date ranges are clipped at the end of the current period to date.
 * Without a provider, every calculator returns null.
 */
using System;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.PracticeSchema
{
    public sealed class FirmDateRangeCalculator : DateRangeCalculator
    {
        private readonly Func<DateTime, DayOfWeek, ICommonDataService, DateRange?> _calculate;

        /// <summary>
        /// This is an expression-bodied property, so each access constructs a new calculator. The
        /// range comes only from the provider's stored period dates, whatever asOfDate is.
        /// </summary>
        public static DateRangeCalculator CurrentPeriod => new FirmDateRangeCalculator("CurrentPeriod", (asOfDate, weekEndsOn, dataService) =>
        {
            var settings = GetFirmSettings(dataService);
            return settings == null ? (DateRange?)null : FromInclusiveLocal(settings.PeriodBeginDate, settings.PeriodEndDate);
        });

        public static DateRangeCalculator CurrentPeriodToDate => new FirmDateRangeCalculator(
            "CurrentPeriodToDate", (asOfDate, weekEndsOn, dataService) =>
        {
            // For example, a period of Mar 1 to Mar 31 with asOfDate Mar 15 at 10:30 gives Mar 1
            // to Mar 15; with asOfDate Apr 10 the whole period comes back.
            return LimitToDateIfInRange(CurrentPeriod.Calculate(asOfDate, weekEndsOn, dataService), asOfDate);
        });

        public static DateRangeCalculator CurrentFirmYear => new FirmDateRangeCalculator("CurrentFirmYear", (asOfDate, weekEndsOn, dataService) =>
        {
            var settings = GetFirmSettings(dataService);
            return settings == null ? (DateRange?)null : FromInclusiveLocal(settings.YearBeginDate, settings.YearEndDate);
        });

        public static DateRangeCalculator CurrentFirmYearToDate => new FirmDateRangeCalculator(
            "CurrentFirmYearToDate", (asOfDate, weekEndsOn, dataService) =>
        {
            return LimitToCurrentPeriodToDateEnd(asOfDate, weekEndsOn, dataService, CurrentFirmYear);
        });

        public static DateRangeCalculator CurrentFirmQuarter => new FirmDateRangeCalculator("CurrentFirmQuarter", (asOfDate, weekEndsOn, dataService) =>
        {
            var settings = GetFirmSettings(dataService);
            // The quarter is picked using the firm's PeriodEndDate rather than asOfDate; a null
            // year from CurrentFirmYear also yields null.
            return settings == null ? null : CalculateQuarter(CurrentFirmYear.Calculate(asOfDate, weekEndsOn, dataService), settings.PeriodEndDate);
        });

        public static DateRangeCalculator CurrentFirmQuarterToDate => new FirmDateRangeCalculator("CurrentFirmQuarterToDate", (asOfDate, weekEndsOn, dataService) =>
        {
            return LimitToCurrentPeriodToDateEnd(asOfDate, weekEndsOn, dataService, CurrentFirmQuarter);
        });

        public static DateRangeCalculator CurrentBenefitYear => new FirmDateRangeCalculator("CurrentBenefitYear", (asOfDate, weekEndsOn, dataService) =>
        {
            var settings = GetFirmSettings(dataService);
            return settings == null ? (DateRange?)null : FromInclusiveLocal(settings.BenefitYearBeginDate, settings.BenefitYearEndDate);
        });

        public static DateRangeCalculator CurrentBenefitYearToDate => new FirmDateRangeCalculator(
            "CurrentBenefitYearToDate", (asOfDate, weekEndsOn, dataService) =>
        {
            return LimitToCurrentPeriodToDateEnd(asOfDate, weekEndsOn, dataService, CurrentBenefitYear);
        });

        public static DateRangeCalculator CurrentBenefitQuarter => new FirmDateRangeCalculator(
            "CurrentBenefitQuarter", (asOfDate, weekEndsOn, dataService) =>
        {
            var settings = GetFirmSettings(dataService);
            return settings == null ? null : CalculateQuarter(CurrentBenefitYear.Calculate(asOfDate, weekEndsOn, dataService), settings.PeriodEndDate);
        });

        public static DateRangeCalculator CurrentBenefitQuarterToDate => new FirmDateRangeCalculator(
            "CurrentBenefitQuarterToDate", (asOfDate, weekEndsOn, dataService) =>
        {
            return LimitToCurrentPeriodToDateEnd(asOfDate, weekEndsOn, dataService, CurrentBenefitQuarter);
        });

        private FirmDateRangeCalculator(string name, Func<DateTime, DayOfWeek, ICommonDataService, DateRange?> calculate)
            : base(0, name, name)
        {
            _calculate = calculate;
        }

        /// <summary>
        /// Resolved afresh on every call; callers treat a null provider as having no range.
        /// </summary>
        private static IFirmDateProvider GetFirmSettings(ICommonDataService dataService)
        {
            return dataService.Services.GetInstance<IFirmDateProvider>();
        }

        public override DateRange? Calculate(DateTime asOfDate, DayOfWeek weekEndsOn, ICommonDataService dataService)
        {
            return _calculate(asOfDate, weekEndsOn, dataService);
        }

        /// <summary>
        /// SpecifyKind only relabels the stored dates as local time without shifting them; both
        /// ends are inclusive.
        /// </summary>
        private static DateRange FromInclusiveLocal(DateTime lowerInclusive, DateTime upperInclusive)
        {
            return DateRange.FromInclusive(DateTime.SpecifyKind(lowerInclusive, DateTimeKind.Local),
                DateTime.SpecifyKind(upperInclusive, DateTimeKind.Local));
        }

        /// <summary>
        /// If the year contains the reference date, that date picks the quarter. Otherwise the date
        /// is clamped to the year: the first day is used when the year ends after it, and the last
        /// inclusive day when not. For a 2023 year and a date of Dec 31 2022, Jan 1 2023 is used.
        /// </summary>
        private static DateRange? CalculateQuarter(DateRange? year, DateTime asOfDate)
        {
            if (year == null)
            {
                return null;
            }
            if (year.Value.Contains(asOfDate))
            {
                return DateRange.CalculateQuarter(year.Value, asOfDate);
            }
            return year.Value.UpperExclusive > asOfDate
                ? DateRange.CalculateQuarter(year.Value, year.Value.LowerInclusive)
                : DateRange.CalculateQuarter(year.Value, year.Value.InclusiveUpper);
        }

        /// <summary>
        /// A null range passes through as null. A date outside the range leaves the range whole
        /// rather than emptying it.
        /// </summary>
        private static DateRange? LimitToDateIfInRange(DateRange? range, DateTime date)
        {
            if (range == null)
            {
                return null;
            }

            var asUpper = date.Date;
            return range.Value.Contains(asUpper)
                ? FromInclusiveLocal(range.Value.LowerInclusive, asUpper)
                : range;
        }

        /// <summary>
        /// Clips at the last day of the current period to date, not at asOfDate. With a period of
        /// Mar 1 to Mar 31 and asOfDate Apr 10 that day is Mar 31, so a Jan 1 to Dec 31 year
        /// becomes Jan 1 to Mar 31.
        /// </summary>
        private static DateRange? LimitToCurrentPeriodToDateEnd(DateTime asOfDate, DayOfWeek weekEndsOn,
            ICommonDataService dataService, DateRangeCalculator source)
        {
            var range = source.Calculate(asOfDate, weekEndsOn, dataService);
            if (range == null)
            {
                return null;
            }
            var currentPeriodToDate = CurrentPeriodToDate.Calculate(asOfDate, weekEndsOn, dataService);
            // Without a current period to date, the source range is returned unclipped.
            return currentPeriodToDate == null ? range : LimitToDateIfInRange(range, currentPeriodToDate.Value.InclusiveUpper);
        }
    }
}
