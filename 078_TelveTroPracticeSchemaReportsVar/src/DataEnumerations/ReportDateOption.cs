/*
 * Choices for a report date: today, period ends, VAT period ends, last day of month, key, bill or
 * custom date.
 */
namespace TelveTro.PracticeSchema.Reports.Variables.DataEnumerations
   {
   public enum ReportDateOption
      {
      Today,
      PeriodEnd,
      PriorPeriodEnd,
      Custom,
      VATPeriodEnd,
      PriorVATPeriodEnd,
      LastDayOfMonth,
      KeyDate,
      BillDate
      }
   }
