/*
 * Named date ranges, covering current, previous and next weeks, months, periods, firm, benefit and
 * calendar quarters and years, plus a Custom choice.
 */
namespace TelveTro.PracticeSchema {
    /// <summary>
    /// Values come implicitly from declaration order, so Custom is 4; inserting or reordering
    /// members shifts every later value.
    /// </summary>
    public enum NamedDateRange {
        CurrentWeek,
        PreviousWeek,
        CurrentPeriod,
        CurrentMonth,
        Custom,
        CurrentYear,
        YearToDate,
        CurrentWeekToDate,
        CurrentMonthToDate,
        CurrentPeriodToDate,
        CurrentFirmYearToDate,
        CurrentBenefitYearToDate,
        CurrentFirmQuarterToDate,
        CurrentBenefitQuarterToDate,
        CurrentCalendarQuarterToDate,
        CurrentFirmYear,
        CurrentBenefitYear,
        CurrentFirmQuarter,
        CurrentBenefitQuarter,
        CurrentCalendarQuarter,
        NextWeek,
        NextMonth,
        NextCalendarQuarter,
        NextCalendarYear,
        PreviousMonth,
        PreviousCalendarQuarter,
        PreviousCalendarYear,
        PreviousTwoYears
    }
}
