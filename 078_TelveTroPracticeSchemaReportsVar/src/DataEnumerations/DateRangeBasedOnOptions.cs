/*
 * Maps a detail-line basis string to a default date-range basis and exposes the basis values
 * grouped by kind. Each list property wraps a newly built List in AsReadOnly on every get, so
 * callers cannot alter the groups and every read allocates a fresh collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace TelveTro.PracticeSchema.Reports.Variables.DataEnumerations
   {
   public static class DateRangeBasedOnOptions
      {
      public static DateRangeBasedOn GetDefault( string detailLineBasedOn)
         {
         // Matching is by exact, case-sensitive text. "Task" falls through to the project due
         // date, not a task date. A null or unmatched string reaches no case and ends at None.
         switch ( detailLineBasedOn)
            {
            case "Project":
            case "Task":
               return DateRangeBasedOn.ProjectCurrentDueDate;
            case "Schedule_Item":
               return DateRangeBasedOn.ScheduleItemTargetStartDate;
            case "Schedule_Item_Static":
               return DateRangeBasedOn.ScheduleItemTargetCompleteDate;
            case "Report_Columns":
               return DateRangeBasedOn.ReportColumnsByWeek;
            }

         return DateRangeBasedOn.None;
         }

      /// <summary>
      /// Six project dates in enum declaration order; ProjectCurrentDueDate, the default GetDefault
      /// returns for "Project" and "Task", comes last.
      /// </summary>
      public static ReadOnlyCollection<DateRangeBasedOn> ProjectList
         {
         get
            {
            return new List<DateRangeBasedOn>() {
               DateRangeBasedOn.ProjectTargetStartDate,
               DateRangeBasedOn.ProjectTargetCompleteDate,
               DateRangeBasedOn.ProjectActualReceivedDate,
               DateRangeBasedOn.ProjectActualStartDate,
               DateRangeBasedOn.ProjectActualCompleteDate,
               DateRangeBasedOn.ProjectCurrentDueDate
               }.AsReadOnly();
            }
         }

      public static ReadOnlyCollection<DateRangeBasedOn> TaskList
         {
         get
            {
            return new List<DateRangeBasedOn>() {
               DateRangeBasedOn.TaskStartDate,
               DateRangeBasedOn.TaskCompleteDate,
               DateRangeBasedOn.TaskTargetStartDate,
               DateRangeBasedOn.TaskTargetCompleteDate
               }.AsReadOnly();
            }
         }

      public static ReadOnlyCollection<DateRangeBasedOn> ScheduleItemList
         {
         get
            {
            // Built on ScheduleItemListNoPriorOpen so the two lists stay in step. The result is
            // ScheduleItemTargetStartPriorOpen first, then the target start and target complete
            // dates.
            List<DateRangeBasedOn> dateRangeBasedOns = new List<DateRangeBasedOn>() {
               DateRangeBasedOn.ScheduleItemTargetStartPriorOpen
               };
            dateRangeBasedOns.AddRange( ScheduleItemListNoPriorOpen);
            return dateRangeBasedOns.AsReadOnly();
            }
         }

      public static ReadOnlyCollection<DateRangeBasedOn> ScheduleItemListNoPriorOpen
         {
         get
            {
            return new List<DateRangeBasedOn>() {
               DateRangeBasedOn.ScheduleItemTargetStartDate,
               DateRangeBasedOn.ScheduleItemTargetCompleteDate,
               }.AsReadOnly();
            }
         }

      /// <summary>
      /// Day, week, month and period columns. GetDefault picks ReportColumnsByWeek from this set
      /// for "Report_Columns".
      /// </summary>
      public static ReadOnlyCollection<DateRangeBasedOn> ReportColumnsList
         {
         get
            {
            return new List<DateRangeBasedOn>() {
               DateRangeBasedOn.ReportColumnsByDay,
               DateRangeBasedOn.ReportColumnsByWeek,
               DateRangeBasedOn.ReportColumnsByMonth,
               DateRangeBasedOn.ReportColumnsByPeriod
               }.AsReadOnly();
            }
         }
      }
   }
