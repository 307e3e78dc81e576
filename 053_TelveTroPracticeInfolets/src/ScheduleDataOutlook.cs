/*
 * Turns raw Outlook appointment and task tables into schedule items for one staff member and date
 * range, using the item table and result set held by the ScheduleData base class. GetData adds
 * appointments first, then tasks, and only then fills in hours, because the hours pass reads items
 * already in the item table. All-day appointments are dated at the first day they overlap the
 * range and given 24 hours. Tasks are placed on a start or due date, or on the first day of the
 * range. For items of source 3 with no time-of-day data, the hours are then replaced with the
 * staff member's target hours for that date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common.Office.Outlook;
using JetBrains.Annotations;
using TelveTro.Practice.Presentation.View.CalendarView;

namespace TelveTro.Practice.Infolets
{
    internal class ScheduleDataOutlook : ScheduleData
    {
        public ScheduleDataOutlook([NotNull] ICommonDataService dataService, Int32 staffKey, DateRange dateRange)
            : base(dataService, staffKey, dateRange)
        {
        }

        [NotNull]
        public DataSet GetData([NotNull] DataSet rawData)
        {
            // A missing table is skipped rather than treated as an error, so an empty DataSet
            // yields an empty result.
            if (rawData.Tables.Contains("Appointment"))
            {
                AddAppointments(rawData.Tables["Appointment"]);
            }

            if (rawData.Tables.Contains("Tasks"))
            {
                AddTasks(rawData.Tables["Tasks"]);
            }

            // This must run after both add passes; items added later would keep their original
            // hours.
            GetTargetHours();

            // Done
            return ResultSet;
        }

        private void GetTargetHours()
        {
            // Only items of source 3 that have no time-of-day data are picked up here; all other
            // items keep the hours they were added with.
            DataRow[] unknownHourItemRows =
                this.ItemTable.Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = False AND {1:@} = {2}",
                    "HasTimeOfDayData",
                    "ItemSource",
                    3));

            if (unknownHourItemRows.Length == 0)
            {
                return;
            }

            // Dates may repeat when several items share a day; the list is passed on as built.
            var unknownHourDates = new List<DateTime>(unknownHourItemRows.Length);
            foreach (DataRow itemRow in unknownHourItemRows)
            {
                DateTime date = GetItemDate(itemRow);
                unknownHourDates.Add(date);
            }

            // All dates are fetched in one query rather than one query per item.
            Dictionary<DateTime, decimal> targetHoursByDate = GetTargetHours(unknownHourDates);

            foreach (DataRow itemRow in unknownHourItemRows)
            {
                // An item keeps its hours when the staff member has no target row for its
                // date.
                decimal targetHours;
                if (targetHoursByDate.TryGetValue(GetItemDate(itemRow), out targetHours))
                {
                    itemRow["Hours"] = targetHours;
                }
            }
        }

        [NotNull]
        private Dictionary<DateTime, decimal> GetTargetHours([NotNull] List<DateTime> targetDatesNeeded)
        {
            DateTime[] targetDates = targetDatesNeeded.ToArray();
            // Each date is wrapped as an Expression so the list can feed the IN clause below.
            Expression[] targetDateExpressions = Array.ConvertAll(targetDates, dateTime => new Expression(dateTime));

            // Limits StaffTarget to this staff member and the requested dates, e.g. staff 12 with
            // dates Jan 10 and Jan 11 gives at most the rows for those two days.
            Expression selectExpression =
                    Entities.StaffTarget
                    .Restrict(Fields.StaffKey == (Expression)this.StaffKey)
                    .Restrict(Fields.TargetDate.In(targetDateExpressions));

            DataTable results = DataService.QueryTable(selectExpression);

            var targetHoursByDate = new Dictionary<DateTime, decimal>(results.Rows.Count);

            string targetDateDataField = Fields.TargetDate.Name;
            string targetHoursDataField = Fields.TargetHours.Name;
            foreach (DataRow row in results.Rows)
            {
                // Keys the result by TargetDate so items can look up their hours by their day's
                // date.
                targetHoursByDate.Add((DateTime)row[targetDateDataField], (decimal)row[targetHoursDataField]);
            }

            return targetHoursByDate;
        }

        private static DateTime GetItemDate([NotNull] DataRow itemRow)
        {
            // The date comes from the parent day row through the Day__Item__DayKey relation, not
            // from the item row itself.
            DataRow dayRow = itemRow.GetParentRow("Day__Item__DayKey");
            return (DateTime)dayRow["Date"];
        }

        /// <summary>
        /// Picks StartDate first, then DueDate, and falls back to defaultDate. A null value or one
        /// equal to StartDateNotSet counts as absent, so a task with no start date but a due date
        /// of Jan 12 is dated Jan 12.
        /// </summary>
        private static DateTime GetTaskDate([NotNull] DataRow taskRow, DateTime defaultDate)
        {
            var StartDateNotSet = new DateTime(4501, 1, 1);
            if (!taskRow.IsNull(Tasks.StartDateColumn))
            {
                var taskDate = (DateTime)taskRow[Tasks.StartDateColumn];
                if (taskDate != StartDateNotSet)
                {
                    return taskDate;
                }
            }

            if (!taskRow.IsNull(Tasks.DueDateColumn))
            {
                var taskDate = (DateTime)taskRow[Tasks.DueDateColumn];
                if (taskDate != StartDateNotSet)
                {
                    return taskDate;
                }
            }

            return defaultDate;
        }

        private void AddTasks([NotNull] DataTable rawTaskTable)
        {
            foreach (DataRow taskRow in rawTaskTable.Rows)
            {
                // A task with neither date falls on the first day of the range and is not marked
                // overdue.
                DateTime taskDate = GetTaskDate(taskRow, this.DateRange.LowerInclusive);
                // Tasks dated on or after the exclusive upper bound are dropped.
                if (taskDate >= this.DateRange.UpperExclusive)
                {
                    continue;
                }

                // Earlier tasks are kept but moved to the first day of the range and flagged
                // overdue; with a range of Jan 10 to Jan 17, a task starting Jan 5 shows on Jan 10
                // as overdue.
                bool overdue = taskDate < this.DateRange.LowerInclusive;
                taskDate = overdue ? this.DateRange.LowerInclusive : taskDate;

                string subject = taskRow[Tasks.SubjectColumn] as string ?? String.Empty;
                string entryId = taskRow[Tasks.EntryIdColumn] as string;
                string storeId = taskRow[Tasks.StoreIdColumn] as string;
                this.AddTask(taskDate, subject,
                    entryId, storeId, overdue, false);
            }
        }

        private void AddTask(DateTime date, [NotNull] string description,
            [CanBeNull] string entryId, [CanBeNull] string storeId,
            bool overdue, bool completed)
        {
            // Tasks carry zero hours and use their date as both start and end.
            this.AddItem(date, (int)ScheduleItemType.Task, description, true, date, date, decimal.Zero,
                ScheduleItemSource.OutlookTask, entryId, storeId, null, null, overdue, completed);
        }

        private void AddAppointments([NotNull] DataTable rawAppointmentTable)
        {
            foreach (DataRow appointmentRow in rawAppointmentTable.Rows)
            {
                var appDate = (DateTime)appointmentRow[Appointments.StartColumn];
                var appDescription = (String)appointmentRow[Appointments.SubjectColumn];
                // Duration is in minutes, so 90 becomes 1.5 hours.
                var appHours = appointmentRow.Field<int>(Appointments.DurationColumn) / 60m;
                // SpecifyKind only relabels the value as local time; it does not convert it.
                DateTime appStart = DateTime.SpecifyKind((DateTime)appointmentRow[Appointments.StartColumn], DateTimeKind.Local);
                DateTime appEnd = DateTime.SpecifyKind((DateTime)appointmentRow[Appointments.EndColumn], DateTimeKind.Local);
                var appAllDayEvent = (bool)appointmentRow[Appointments.AllDayEventColumn];
                var appEntryId = appointmentRow[Appointments.EntryIdColumn] as string;
                var appStoreId = appointmentRow[Appointments.StoreIdColumn] as string;

                this.AddAppointmentItem(appDate, (int)ScheduleItemType.Appointment,
                    appDescription, appAllDayEvent, appStart, appEnd, appHours, ScheduleItemSource.OutlookAppointment,
                    appEntryId, appStoreId);
            }
        }

        protected void AddAppointmentItem(DateTime date, int type, [NotNull] String description, bool allDayEvent,
            DateTime start, DateTime end, decimal hours, ScheduleItemSource source,
            [CanBeNull] string outlookEntryId, [CanBeNull] string outlookStoreId)
        {
            // Items from the database need a schedule item key, so they cannot come through this
            // path.
            if (source == ScheduleItemSource.Database)
            {
                throw new InvalidOperationException("Database items must be added with a schedule item key.");
            }

            if (allDayEvent)
            {
                AddAllDayAppointment(start, end, description, hours, outlookEntryId, outlookStoreId);
                return;
            }

            AddItem(date, type, description, allDayEvent, start, end, hours, source, outlookEntryId, outlookStoreId, null, null, false, null);
        }

        private void AddAllDayAppointment(DateTime start, DateTime end, [NotNull] String description,
            decimal hours, [CanBeNull] string outlookEntryId, [CanBeNull] string outlookStoreId)
        {
            // The span uses the appointment's start and end, which may reach outside the displayed
            // range.
            var spanDateRange = new DateRange(start, end);
            if (!this.DateRange.IntersectsWith(spanDateRange))
            {
                return;
            }

            // Only the overlap's lower bound is used: an event from Jan 8 to Jan 12 shown for Jan
            // 10 to Jan 17 is dated Jan 10.
            DateRange clippingRange = spanDateRange.Intersect(this.DateRange);

            const bool allDayEvent = true;
            DateTime date = clippingRange.LowerInclusive;
            string itemDescription = description;
            // Hours are fixed at 24 whatever hours were passed in, and start and end are passed
            // unclipped.
            this.AddItem(date, (int)ScheduleItemType.Appointment, itemDescription, allDayEvent,
                start, end, 24m, ScheduleItemSource.OutlookAppointment, outlookEntryId, outlookStoreId, null, null, false, null);
        }
    }
}
