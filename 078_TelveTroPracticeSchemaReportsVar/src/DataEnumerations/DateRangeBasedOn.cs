/*
 * Lists the dates a report's date range can be keyed to: None, project and task dates, schedule
 * item dates, report columns by day through period, the service line date and the billing cycle.
 */
namespace TelveTro.PracticeSchema.Reports.Variables.DataEnumerations
   {
   public enum DateRangeBasedOn
      {
      None,
      ProjectTargetStartDate,
      ProjectTargetCompleteDate,
      ProjectActualReceivedDate,
      ProjectActualStartDate,
      ProjectActualCompleteDate,
      ProjectCurrentDueDate,
      TaskStartDate,
      TaskCompleteDate,
      TaskTargetStartDate,
      TaskTargetCompleteDate,
      ScheduleItemTargetStartPriorOpen,
      ScheduleItemTargetStartDate,
      ScheduleItemTargetCompleteDate,
      ReportColumnsByDay,
      ReportColumnsByWeek,
      ReportColumnsByMonth,
      ReportColumnsByPeriod,
      DateOfServiceLine,
      BillingCycle
      }
   }
