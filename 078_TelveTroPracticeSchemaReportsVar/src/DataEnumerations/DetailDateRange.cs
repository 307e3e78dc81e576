/*
 * Enumerates the spans a report detail can cover. These run from None and All through relative
 * weeks and months, to-date spans for the current and prior year, VAT periods, run-date forms and
 * a custom range.
 */
namespace TelveTro.PracticeSchema.Reports.Variables.DataEnumerations
   {
   public enum DetailDateRange
      {
      None,
      NoBalanceForward,
      PreviousWeek,
      CurrentWeek,
      CurrentMonth,
      CurrentYear,
      Week,
      TwoWeeks,
      Period,
      Month,
      ThreeMonths,
      SixMonths,
      NineMonths,
      TwelveMonths,
      PeriodToDate,
      MonthToDate,
      QuarterToDate,
      YearToDate,
      PreviousYearPeriodToDate,
      PreviousYearMonthToDate,
      PreviousYearQuarterToDate,
      PreviousYearYearToDate,
      Custom,
      CurrentVATPeriod,
      PreviousVATPeriod,
      All,
      WeekToDate,
      MonthToWeekEnd,
      DebtorPeriodList,
      RunDate,
      RunDateAndPrevious,
      NextSevenDays,
      LastCalendarPeriod,
      LastAccountingPeriod
      }
   }
