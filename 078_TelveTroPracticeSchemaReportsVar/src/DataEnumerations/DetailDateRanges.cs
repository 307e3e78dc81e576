/*
 * Groups DetailDateRange values into four read-only lists, each rebuilt on every property get. A
 * value can appear in more than one list: MonthToDate, QuarterToDate and YearToDate are in both
 * StandardList and VATPeriodList.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TelveTro.PracticeSchema.Reports.Variables.DataEnumerations
   {
   public static class DetailDateRanges
      {
      /// <summary>
      /// Mixes week values with CurrentMonth and CurrentYear; four entries, in the order shown.
      /// </summary>
      public static ReadOnlyCollection<DetailDateRange> WeekEndsOnList
         {
         get
            {
            return new List<DetailDateRange>() {
               DetailDateRange.PreviousWeek,
               DetailDateRange.CurrentWeek,
               DetailDateRange.CurrentMonth,
               DetailDateRange.CurrentYear,
               }.AsReadOnly();
            }
         }

      /// <summary>
      /// Eight spans listed from Week up to TwelveMonths, none of them a to-date value.
      /// </summary>
      public static ReadOnlyCollection<DetailDateRange> SchedulingList
         {
         get
            {
            return new List<DetailDateRange>() {
               DetailDateRange.Week,
               DetailDateRange.TwoWeeks,
               DetailDateRange.Period,
               DetailDateRange.Month,
               DetailDateRange.ThreeMonths,
               DetailDateRange.SixMonths,
               DetailDateRange.NineMonths,
               DetailDateRange.TwelveMonths
               }.AsReadOnly();
            }
         }

      /// <summary>
      /// The four current-year to-date ranges come first and the same four for the previous year
      /// follow in matching order. Index i pairs with i + 4, e.g. MonthToDate at 1 and
      /// PreviousYearMonthToDate at 5.
      /// </summary>
      public static ReadOnlyCollection<DetailDateRange> StandardList
         {
         get
            {
            return new List<DetailDateRange>() {
               DetailDateRange.PeriodToDate,
               DetailDateRange.MonthToDate,
               DetailDateRange.QuarterToDate,
               DetailDateRange.YearToDate,
               DetailDateRange.PreviousYearPeriodToDate,
               DetailDateRange.PreviousYearMonthToDate,
               DetailDateRange.PreviousYearQuarterToDate,
               DetailDateRange.PreviousYearYearToDate
               }.AsReadOnly();
            }
         }

      /// <summary>
      /// Starts with the two VAT-period ranges, then reuses three to-date values also found in
      /// StandardList.
      /// </summary>
      public static ReadOnlyCollection<DetailDateRange> VATPeriodList
         {
         get
            {
            return new List<DetailDateRange>() {
               DetailDateRange.CurrentVATPeriod,
               DetailDateRange.PreviousVATPeriod,
               DetailDateRange.MonthToDate,
               DetailDateRange.QuarterToDate,
               DetailDateRange.YearToDate
               }.AsReadOnly();
            }
         }
      }
   }
