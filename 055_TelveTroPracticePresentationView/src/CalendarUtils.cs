/*
 * Helpers for the calendar screens that load practice schedule items and Outlook appointments and
 * tasks, then add, update, find, highlight and remove them in an Infragistics UltraCalendarInfo.
 * They also drive date selection and double-click routing. LoadStaffCalendarData runs on a
 * BackgroundWorker. It reports each database row as its own progress message and sends all Outlook
 * results together in one final message. The UI side builds calendar appointments from those
 * results with MakeScheduleItemAppointment. The update and add helpers query one schedule entry
 * again and swap a new appointment into the shared Appointments collection. The selection helpers
 * rewrite either SelectedDateRanges or AlternateSelectedDateRanges, chosen by an "alternate" flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinSchedule;
using Day = Infragistics.Win.UltraWinSchedule.Day;
using JetBrains.Annotations;
using Formatter = TelveTro.Common.Formatter;
using DateRange = Infragistics.Win.UltraWinSchedule.DateRange;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// Stateless static class. Every method works only on the calendar objects, data service and
    /// settings passed to it, except for the reads of ServiceManager.CurrentDataService,
    /// OutlookManager and TrainingDateOverride.
    /// </summary>
    public static class CalendarUtils
    {

        /// <summary>
        /// Removes every appointment whose owner has the given key. If the key is not a registered
        /// owner, the calendar is left untouched.
        /// </summary>
        public static void RemoveAppointmentsForOwner(string ownerKey, UltraCalendarInfo calendarInfo)
        {
            // Checking Exists first avoids indexing Owners with an unknown key.
            if (!calendarInfo.Owners.Exists(ownerKey))
            {
                return;
            }

            Owner owner = calendarInfo.Owners[ownerKey];

            calendarInfo.Appointments.RemoveAllAppointmentsForOwner(owner);
        }

        /// <summary>
        /// Empties the whole Appointments collection, including practice, Outlook and every owner's
        /// items.
        /// </summary>
        public static void RemoveAllAppointments(UltraCalendarInfo calendarUltraCalendarInfo)
        {
            calendarUltraCalendarInfo.Appointments.Clear();
        }

        /// <summary>
        /// Treats both the earliest DateTime and the far-future sentinel as "no date". Task due
        /// dates are tested with this before an OutlookData is built, so a task with no due date is
        /// left off the calendar.
        /// </summary>
        internal static bool OutlookDateIsNull(DateTime date)
        {
            //The ole automation wrapper can erase datetime values in many times.
            //It replaces the new datetime structure time values with 0’s, 
            //and this makes the comparison of the datetime value with some sentinel like 1/1/4501 corrupt.
            //This does not occur for every Outlook session, so it is confusing as to when it happens.
            //However, most of the time, changing the date value to 1/1/0001 or 1/1/4501 will not correct this.
            //What will then happen is the value will actually be 12/31/0001 or 12/31/4500.
            //For this reason, use the method below to verify whether a datetime value is a null sentinel.
            return date == new DateTime(1, 1, 1) || date == new DateTime(4501, 1, 1);
        }

        /// <summary>
        /// Worker body for the staff calendar. Pass one queries practice schedule rows for each
        /// selected staff member and reports each row as its own progress message. Pass two reads
        /// Outlook appointments and tasks for staff that qualify. Those results are collected and
        /// reported once at the end. On cancellation it sets e.Cancel and returns at once, so
        /// Outlook results gathered so far are never reported. Appointment-folder COM failures go
        /// to exceptionList for the caller, while task-folder failures are only logged.
        /// </summary>
        public static void LoadStaffCalendarData(StaffCalendarViewSelections staffCalendarData, DoWorkEventArgs e, BackgroundWorker worker, Collection<Exception> exceptionList, Dictionary<int, bool> mapOfStaffAndIsExchangeUser,
                                                 ScheduleItemDescriptionFormatType descriptionFormatType)
        {
            // The current time comes from TrainingDateOverride rather than DateTime.Now. The UTC
            // copy is what the schedule-entry query compares against.
            var now = TrainingDateOverride.Instance.Now;
            DateTime utcNow = now.ToUniversalTime();
            //Get appointments
            ScheduleItemDateType currentDateType;
            // StaffModelList rows must carry an int "staff_KEY" column. The hard cast throws if it
            // is missing or not an int.
            foreach (DataRow staffModel in staffCalendarData.StaffModelList)
            {
                var staffKey = (int)staffModel["staff_KEY"];
                List<Expression> targetAppointmentTypes = new List<Expression>();
                List<Expression> scheduledAppointmentTypes = new List<Expression>();

                // Only ScheduleItemAppointmentTypeOption items feed the database query. Outlook
                // options are handled in the second pass.
                foreach (var type in staffCalendarData.Items)
                {
                    ScheduleItemAppointmentTypeOption scheduleItemType = type as ScheduleItemAppointmentTypeOption;
                    if (scheduleItemType != null)
                    {
                        // DateType is the same for every option, so all practice types land in
                        // exactly one of the two lists. Per staff member at most one of the two
                        // table queries below is built.
                        if (staffCalendarData.DateType == ScheduleItemDateType.Schedule)
                        {
                            scheduledAppointmentTypes.Add(scheduleItemType.Type);
                        }
                        else
                        {
                            targetAppointmentTypes.Add(scheduleItemType.Type);
                        }
                    }
                }
                // Each TableQuery names its result table. The table name is later the only clue to
                // whether rows are target-date or scheduled rows.
                List<TableQuery> itemQuery = new List<TableQuery>();
                // The expression builders below receive local start and end dates and the optional
                // ScheduleItemKey filter from the selections.
                if (targetAppointmentTypes.Any())
                {
                    var startExpression = CalendarScheduleItem.StaffExpressionByTargetDates(staffCalendarData.StartDateLocalTime, staffCalendarData.EndDateLocalTime, staffKey, targetAppointmentTypes, staffCalendarData.ScheduleItemKey);
                    itemQuery.Add(new TableQuery("Schedule_ItemTargetDates", startExpression));
                }
                if (scheduledAppointmentTypes.Any())
                {

                    var scheduleExpression = CalendarScheduleItem.StaffExpressionByScheduleEntryDates(utcNow, staffCalendarData.StartDateLocalTime, staffCalendarData.EndDateLocalTime, staffKey, scheduledAppointmentTypes, staffCalendarData.ScheduleItemKey);
                    itemQuery.Add(new TableQuery("Schedule_ItemScheduledDates", scheduleExpression));
                }

                // With no practice options selected, no database round trip is made for this staff
                // member.
                if (itemQuery.Any())
                {
                    var queryTables = staffCalendarData.DataService.QueryTables(itemQuery);
                    // Reset for each staff member. It holds the key of the last target-date row
                    // reported, so consecutive target rows for the same schedule item are reported
                    // only once.
                    int currentScheduleItemKey = -1;                    
                    foreach (DataTable dataTable in queryTables.Tables)
                    {
                        // Every table other than the target-dates table is treated as
                        // scheduled-entry data.
                        if (dataTable.TableName == "Schedule_ItemTargetDates")
                            currentDateType = ScheduleItemDateType.Target;
                        else
                            currentDateType = ScheduleItemDateType.Schedule;
                        foreach (DataRow row in dataTable.Rows)
                        {
                            // Scheduled rows are always reported. A target row is reported only
                            // when its ScheduleItemKey differs from the previous row's. For
                            // example, target rows with keys 5, 5, 8, 5 report the first 5, then
                            // 8, then 5 again, because only adjacent repeats are collapsed.
                            if (currentDateType != ScheduleItemDateType.Target || currentScheduleItemKey != (int)row[ScheduleItemEntity.ScheduleItemKey])
                            {
                                currentScheduleItemKey = (int)row[ScheduleItemEntity.ScheduleItemKey];
                                // Each row goes out as a one-element FetchOperationResult array.
                                // Scheduled rows take the entry description in the requested
                                // format, and target rows take the staff schedule item
                                // description.
                                worker.ReportProgress(0, new[]
                                {

                                    new FetchOperationResult
                                    {
                                            Data = row,
                                            OwnerKey = staffKey,
                                            Description = currentDateType == ScheduleItemDateType.Schedule ? CalendarScheduleItem.GetScheduleEntryAppointmentDescription(row, descriptionFormatType) : CalendarScheduleItem.GetStaffScheduleItemDescription(row),
                                            DateType = currentDateType
                                    }
                                });
                                // Cancellation is checked only after a row has been reported, so
                                // skipped duplicate rows never hit this check.
                                if (worker.CancellationPending)
                                {
                                    e.Cancel = true;
                                    return;
                                }
                            }
                        }
                    }
                }
            }

            // Get Outlook Appointments & Tasks
            List<FetchOperationResult> outlookFetchOperationResults = new List<FetchOperationResult>();
            // Second pass over the same staff list. It decides for each staff member whether
            // Outlook appointments, tasks or both are wanted.
            foreach (DataRow staffModel in staffCalendarData.StaffModelList)
            {
                var staffKey = (int)staffModel["staff_KEY"];
                bool isGettingAppointments = false;
                bool isGettingTasks = false;

                // Determine if we need to get any Outlook items
                foreach (var type in staffCalendarData.Items)
                {
                    OutlookAppointmentTypeOption outlookType = type as OutlookAppointmentTypeOption;
                    if (outlookType != null)
                    {
                        if (outlookType.IsAppointment)
                        {
                            isGettingAppointments = true;
                        }
                        else
                        {
                            isGettingTasks = true;
                        }
                    }
                }

                // Staff members with no Outlook option selected are skipped without touching
                // Outlook.
                if (isGettingAppointments || isGettingTasks)
                {
                    // For the logged-in staff member the email stays empty and that empty string
                    // is passed to the folder lookups. Other staff members use their ContactEmail
                    // column.
                    var isLoggedInStaff = staffKey == staffCalendarData.DataService.Authorization.StaffKey;
                    var email = isLoggedInStaff ? string.Empty : staffModel[ContactEmailEntity.Email].ToString();

                    // Staff missing from the map count as non-Exchange users, which makes
                    // GetSkipOutlookDataGet skip them unless they are the logged-in staff member.
                    var isExchangeUser = mapOfStaffAndIsExchangeUser.ContainsKey(staffKey) ? mapOfStaffAndIsExchangeUser[staffKey] : false;
                    // Only the logged-in staff member, or another staff member with an email who
                    // is flagged as an Exchange user, gets Outlook data.
                    if (!GetSkipOutlookDataGet(isLoggedInStaff, email, isExchangeUser))
                    {

                        if (isGettingAppointments)
                        {
                            try
                            {
                                // GenerateAppointmentFilter builds a Restrict filter from dates
                                // only, with an implied 12:00 AM. It keeps appointments with Start
                                // before the exclusive upper date and End on or after the lower
                                // date, formatted with the invariant "d" pattern (MM/dd/yyyy). For
                                // a one-week range this keeps any appointment that overlaps the
                                // week, including ones that start earlier or end later.
                                string appointmentFilter = GenerateAppointmentFilter(new TelveTro.Common.Dates.DateRange(staffCalendarData.StartDateLocalTime, staffCalendarData.EndDateLocalTime));

                                // The calendar folder is disposed on every path out of this block,
                                // including the early return on cancellation.
                                using (MAPIFolder folder = Appointments.GetMapiCalendarFolder(email))
                                {
                                    if (folder != null)
                                    {
                                        // Each enumerated COM item is disposed right after its
                                        // data is copied into OutlookData, so nothing later holds
                                        // a live COM object.
                                        foreach (AppointmentItem appointment in Appointments.Enumerate(appointmentFilter, folder))
                                        {
                                            using (appointment)
                                            {
                                                // The staff key becomes the owner key as a formatted
                                                // string, and the folder's StoreID is saved with the
                                                // EntryId so OpenOutlookAppointment can find the
                                                // item again later.
                                                OutlookData outlookData = MakeOutlookDataFromOutlookItem(appointment, Formatter.FormatInteger(staffKey), folder.StoreID);
                                                if (outlookData != null)
                                                {
                                                    outlookFetchOperationResults.Add(new FetchOperationResult
                                                    {
                                                        Data = outlookData
                                                    });
                                                }
                                            }

                                            // Cancellation is checked after each Outlook item
                                            // whether or not it produced data.
                                            if (worker.CancellationPending)
                                            {
                                                e.Cancel = true;
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (OutlookComWrapperException exception)
                            {
                                // Appointment-folder failures are collected rather than thrown, so
                                // the remaining staff members are still processed.
                                exceptionList.Add(exception);
                            }
                        }

                        if (isGettingTasks)
                        {
                            try
                            {
                                //Tasks only.
                                string taskFilter = StringFormatter.Format("[{0}] >= \"{1}\" AND [{2}] <= \"{3}\"",
                                                                           "DueDate", staffCalendarData.StartDateLocalTime.ToString("d", CultureInfo.InvariantCulture),
                                                                           "DueDate", staffCalendarData.EndDateLocalTime.ToString("d", CultureInfo.InvariantCulture));

                                // The task folder is disposed only when an email address was
                                // given, that is for staff other than the logged-in user. For the
                                // logged-in user's folder, the using statement gets null and
                                // disposes nothing.
                                bool isEmailAddressSet = !string.IsNullOrEmpty(email);
                                var taskFolder = Tasks.GetMapiTaskFolder(email);
                                // The task filter uses the DueDate field with invariant short
                                // dates, so both ends of the range are inclusive by date.
                                using (isEmailAddressSet ? taskFolder : null)
                                {
                                    if (taskFolder != null)
                                    {
                                        foreach (TaskItem task in Tasks.Enumerate(taskFilter, taskFolder))
                                        {
                                            using (task)
                                            {
                                                OutlookData outlookData = MakeOutlookDataFromOutlookItem(task, Formatter.FormatInteger(staffKey), taskFolder.StoreID);
                                                if (outlookData != null)
                                                {
                                                    outlookFetchOperationResults.Add(new FetchOperationResult
                                                    {
                                                        Data = outlookData
                                                    });
                                                }
                                            }

                                            if (worker.CancellationPending)
                                            {
                                                e.Cancel = true;
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                            catch (OutlookComWrapperException exception)
                            {
                                // Note, it is common for this Tasks get to fail due to folder permissions.                  
                                Logger.Verbose("Outlook tasks failed to load for staff with email address: " + email + " Exception Message: " + exception.Message);
                            }
                        }
                    }
                }
            }

            // All Outlook results are sent in one progress message, and only when there is at
            // least one.
            if (outlookFetchOperationResults.Count > 0)
            {
                worker.ReportProgress(0, outlookFetchOperationResults);
            }
        }

        /// <summary>
        /// Turns an Outlook appointment or task into plain OutlookData, or returns null for other
        /// item types and for tasks without a real due date.
        /// </summary>
        [CanBeNull]
        internal static OutlookData MakeOutlookDataFromOutlookItem(Item outlookItem, string staffKey,
                                                                  string storeId)
        {
            // An appointment keeps its own start, end, subject and all-day flag.
            AppointmentItem appt = outlookItem as AppointmentItem;
            if (appt != null)
            {
                return new OutlookData
                {
                    OutlookDataType = OutlookDataType.Appointment,
                    Start = appt.Start,
                    End = appt.End,
                    Subject = appt.Subject,
                    AllDayEvent = appt.AllDayEvent,
                    OwnerKey = staffKey,
                    StoreId = storeId,
                    EntryId = appt.EntryID
                };
            }

            // A task has no span of its own, so its due date is used as both Start and End and
            // AllDayEvent is left at its default.
            TaskItem task = outlookItem as TaskItem;
            if (task != null)
            {
                DateTime dueDate = task.DueDate;
                string subject = null;
                if (task.Subject != null)
                {
                    subject = task.Subject;
                }

                // Due dates equal to either sentinel in OutlookDateIsNull mean "no due date". Such
                // tasks fall through to the null return and are never added.
                if (!OutlookDateIsNull(dueDate))
                {
                    return new OutlookData
                    {
                        OutlookDataType = OutlookDataType.Task,
                        Start = dueDate,
                        End = dueDate,
                        Subject = subject,
                        OwnerKey = staffKey,
                        StoreId = storeId,
                        EntryId = task.EntryID
                    };
                }
            }
            // Reached for items that are neither appointments nor tasks, and for tasks with no due
            // date.
            return null;
        }

        // We know that Outlook data can be problematic for third parties.  Typically they may have a datafile that is not accessible.
        // Pressing "Cancel" for that "Connect to Exchange" dialog will cause Outlook features to be inaccessible.
        // Note that this disables access to this third party's calendar & task, but does not prevent us from getting all other staff member's Outlook data.
        private static bool GetSkipOutlookDataGet(bool isLoggedInStaff, string email, bool isExchangeUser)
        {
            // Starts from "skip" and clears it only in two cases: the logged-in staff member, or
            // another staff member with a non-empty email who is flagged as an Exchange user. The
            // & operator evaluates both sides, and with bools it gives the same result as &&.
            bool skipOutlookDataGet = true;
            if (isLoggedInStaff)
            {
                skipOutlookDataGet = false;
            }
            else if (!string.IsNullOrEmpty(email) & isExchangeUser)
            {
                skipOutlookDataGet = false;
            }
            
            return skipOutlookDataGet;
        }

        /// <summary>
        /// Generates a filter for retrieving appointments from Outlook for a specific date range
        /// </summary>
        /// <param name="dateRange"></param>
        /// <returns></returns>
        [NotNull]
        public static string GenerateAppointmentFilter(TelveTro.Common.Dates.DateRange dateRange)
        {
            //Note we use the raw date (i.e ignore time part of date)
            //there is an implied 12 AM on each date. 
            //this allows easier formatting because we have < and >= relationship with date.
            //Note lowerlimit can be omitted from results as End dates are not inclusive (ie increment of last day is missing below)
            //while Start dates in Outlook are inclusive.
            //Useful tip found here: 
            //Outlook filter dates/times:
            //http://stackoverflow.com/questions/1617582/filter-across-time-range-in-outlook
            return StringFormatter.Format("([{0}] < \"{1} 12:00 AM\") AND ([{2}] >= \"{3} 12:00 AM\")",
                                          "Start", dateRange.UpperExclusive.ToString("d", CultureInfo.InvariantCulture), "End", dateRange.LowerInclusive.ToString("d", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Wraps the pane's padded visible range, named as two weeks either side of what is
        /// visible, together with the chosen categories and the pane's date type into a
        /// CalendarPaneSelections.
        /// </summary>
        public static CalendarPaneSelections GetCalendarPaneSelections(IDataService dataService, OutlookCalendarPane calendarPane, IEnumerable<AppointmentTypeOption> categoryTypes)
        {
            return new CalendarPaneSelections(dataService,
                                              calendarPane.VisibleStartMinusTwoWeeksLocalTime,
                                              calendarPane.VisibleEndDatePlusTwoWeeksLocalTime,
                                              categoryTypes, calendarPane.DateType);
        }

        /// <summary>
        /// Thin factory that passes every argument straight to the StaffCalendarViewSelections
        /// constructor, which LoadStaffCalendarData later reads.
        /// </summary>
        public static StaffCalendarViewSelections GetStaffCalendarViewSelections(IDataService dataService, DateTime startLocal, DateTime endLocal, IEnumerable<AppointmentTypeOption> items, List<DataRow> StaffSelectedModels, ScheduleItemDateType dateType)
        {
            return new StaffCalendarViewSelections(dataService, startLocal, endLocal, items, StaffSelectedModels, dateType);
        }


        /// <summary>
        /// Builds a calendar appointment from one reported row. Target-date rows use the schedule
        /// item's resolved target dates. Scheduled rows go to the entry-based overload below. A
        /// null ownerKey becomes an empty owner string.
        /// </summary>
        public static object MakeScheduleItemAppointment(DataRow row, ScheduleItemDateType dateType, int? ownerKey, string scheduleItemDescription)
        {
            ScheduleItemType scheduleItemType = row.Field<ScheduleItemType>(ScheduleItemEntity.ScheduleItemTypeKey);

            // The ScheduleItemTypeKey column is read as a ScheduleItemType with the typed Field
            // accessor before the branch, so both paths use the same type.
            if (dateType == ScheduleItemDateType.Target)
            {
                var scheduleItemKey = (int)row[ScheduleItemEntity.ScheduleItemKey];
                var scheduleModel = new ScheduleItemModel(ServiceManager.CurrentDataService);
                scheduleModel.DataSourceRow = row;
                var resolvedDates = scheduleModel.ResolveDates(TrainingDateOverride.Instance.Now);
                var realStartDate = resolvedDates.TargetStartDateLocal;
                var allDayEvent = resolvedDates.IsAllDayEvent;
                // When the dates were not pushed and the row has no stored UTC target start (for
                // example DBNull), the resolved start is passed through ToInclusive, using the
                // all-day flag, before it is shown.
                if (!resolvedDates.IsPushed && !(row[ScheduleItemEntity.TargetStartDateUtc] is DateTime))
                {
                    realStartDate = ScheduleItemDateInfo.ToInclusive(realStartDate, allDayEvent).Value;
                }

                DateTime realEndDate;
                if (scheduleItemType == ScheduleItemType.CalendarInvite || scheduleItemType == ScheduleItemType.ProjectToDo || scheduleItemType == ScheduleItemType.ToDo)
                {
                    realEndDate = realStartDate.AddDays(1);
                }
                else
                {
                    realEndDate = ScheduleItemDateInfo.ToInclusive(resolvedDates.TargetCompleteDateExclusiveLocal, allDayEvent).Value;
                }

                // Both dates are converted with ToLocalTime before creation. The entry key,
                // category and colour arguments are null because a target-date appointment has no
                // schedule entry.
                return AppointmentFactory.Create(realStartDate.ToLocalTime(), realEndDate.ToLocalTime(), scheduleItemType, scheduleItemKey, null, scheduleItemDescription, ownerKey.HasValue ? Formatter.FormatInteger(ownerKey) : string.Empty, ScheduleItemDateType.Target, allDayEvent, null, null, null);
            }
            else
            {
                // Scheduled rows ignore dateType-specific date resolving and take their dates
                // straight from the schedule entry row.
                return MakeScheduleItemAppointment(row, scheduleItemType, scheduleItemDescription, ownerKey.HasValue ? Formatter.FormatInteger(ownerKey) : string.Empty);
            }
        }

        /// <summary>
        /// Wraps the entry row in a ScheduleEntryModel and passes its local start and end, keys,
        /// all-day flag, Scheduled value, category key and the row's nullable category colour to
        /// AppointmentFactory as a Schedule-type appointment.
        /// </summary>
        public static object MakeScheduleItemAppointment(DataRow scheduleEntryRow, ScheduleItemType sType, string scheduleItemDescription, string ownerKey)
        {
            var scheduleEntry = new ScheduleEntryModel();
            scheduleEntry.DataSourceRow = scheduleEntryRow;

            ScheduleEntryModel m = scheduleEntry;
            return AppointmentFactory.Create(m.StartLocal, m.EndLocal, sType, m.ScheduleItemKey, m.ScheduleEntryKey, scheduleItemDescription, ownerKey, ScheduleItemDateType.Schedule, m.AllDayEvent, m.Scheduled, m.CalendarCategoryKey, scheduleEntryRow.Field<int?>(CalendarCategoryEntity.Color));
        }

        /// <summary>
        /// Saves the alternate selected ranges into the settings as invariant short-date strings.
        /// When there are no alternate ranges, the saved collection is left as it was rather than
        /// cleared.
        /// </summary>
        public static void SaveDateRanges(UltraCalendarInfo calendarUltraCalendarInfo, CalendarSettings CalendarSettings)
        {
            // Both the null and empty cases keep the earlier settings value.
            if (calendarUltraCalendarInfo.AlternateSelectedDateRanges != null && calendarUltraCalendarInfo.AlternateSelectedDateRanges.Count > 0)
            {
                var dateRangeSettings = new DateRangeSettingsCollection();
                foreach (var dateRange in calendarUltraCalendarInfo.AlternateSelectedDateRanges)
                {
                    dateRangeSettings.Add(dateRange.StartDate.ToString("d", CultureInfo.InvariantCulture), dateRange.EndDate.ToString("d", CultureInfo.InvariantCulture));
                }

                CalendarSettings.DateRangeSettingsCollection = dateRangeSettings;
            }
        }

        /// <summary>
        /// Moves every selected date range by the given number of days. For example, days = 7 moves
        /// each range one week later and days = -1 moves it one day earlier. A null collection or
        /// zero days does nothing.
        /// </summary>
        public static void OffsetSelection(SelectedDateRanges selectedDateRanges, int days)
        {
            if (selectedDateRanges == null || days == 0)
            {
                return;
            }

            // The ranges are copied out first because the collection is cleared before the shifted
            // ranges are added back.
            DateRange[] ranges = new DateRange[selectedDateRanges.Count];
            selectedDateRanges.CopyTo(ranges, 0);

            // must clear selection
            // otherwise we get an exception when adding to the selectedDateRanges collection
            selectedDateRanges.Clear();

            for (int i = 0; i < ranges.GetLength(0); i++)
            {
                var range = ranges[i];
                // Each range keeps its length. Only its start and end move, by the same amount.
                selectedDateRanges.Add(range.StartDate.AddDays(days), range.EndDate.AddDays(days));
            }
        }

        /// <summary>
        /// Walks back from the given date to the Monday of its week and selects Monday to Friday,
        /// ignoring the calendar's configured first day of week. For example, a Thursday selects
        /// the Monday three days earlier through the Friday after it.
        /// </summary>
        public static void SelectWorkWeek(UltraCalendarInfo calendarUltraCalendarInfo, DateTime date, bool alternate)
        {
            // At most six steps back are ever needed to reach a Monday, so the seven-pass limit
            // always reaches one.
            for (int x = 0; x <= 6; x++)
            {
                if (date.DayOfWeek == DayOfWeek.Monday)
                    break;

                date = date.AddDays(-1);
            }

            var dateRanges = alternate ? calendarUltraCalendarInfo.AlternateSelectedDateRanges : calendarUltraCalendarInfo.SelectedDateRanges;
            dateRanges.Clear();
            // The range ends four days after the Monday, on the Friday.
            dateRanges.Add(date, date.AddDays(4));
        }

        /// <summary>
        /// Replaces the selection with a single day: the calendar's ActiveDay when there is one,
        /// otherwise the given date.
        /// </summary>
        public static void SelectActiveDay(UltraCalendarInfo calendarUltraCalendarInfo, DateTime today, bool alternate)
        {
            var dateRanges = alternate ? calendarUltraCalendarInfo.AlternateSelectedDateRanges : calendarUltraCalendarInfo.SelectedDateRanges;
            dateRanges.Clear();
            DateTime dayToAdd = (calendarUltraCalendarInfo.ActiveDay != null) ? calendarUltraCalendarInfo.ActiveDay.Date : today;
            // The 0 day count selects just that one day.
            dateRanges.Add(dayToAdd, 0);
        }

        /// <summary>
        /// Sends a double-click on any of the three calendar views to one of three callbacks. These
        /// are opening the appointment under the mouse, reporting a holiday click, or reporting a
        /// click on an empty schedule area. An empty-area click is reported only when staffKey
        /// matches the active owner's key. Each view type has its own priority order, and a sender
        /// of any other type is ignored.
        /// </summary>
        public static void CalendarViewDoubleClickHandler(object sender, 
                                                          int staffKey, 
                                                          [CanBeNull] Owner activeOwner, 
                                                          UltraCalendarInfo calendarInfo,
                                                          Action<Appointment> openAppointmentHelper,
                                                          Action<DateTime?> scheduleAreaClicked,
                                                          Action onHolidayClicked)
        {
            // Control.MousePosition is in screen coordinates. Each branch converts it to the
            // view's client coordinates before hit-testing.
            Point mouse = new Point(Control.MousePosition.X, Control.MousePosition.Y);

            UltraMonthViewSingleBase monthView = sender as UltraMonthViewSingleBase;
            // Month view order: an appointment under the mouse wins, then a holiday, then the day
            // cell. Empty-area clicks are ignored unless this calendar belongs to the active
            // owner.
            if (monthView != null)
            {
                Point point = monthView.PointToClient(mouse);
                Appointment ap = monthView.GetAppointmentFromPoint(point.X, point.Y);
                if (ap != null)
                {
                    openAppointmentHelper(ap);
                    return;
                }

                // A holiday hit stops before the owner check, so holidays respond on any staff
                // member's calendar.
                if (monthView.GetHolidayFromPoint(point.X, point.Y) != null)
                {
                    onHolidayClicked();
                    return;
                }

                // The owner key is a string, so the int staffKey is formatted before comparing. A
                // null activeOwner means no empty-area callback.
                if (activeOwner != null && Formatter.FormatInteger(staffKey).Equals(activeOwner.Key))
                {
                    Day day = monthView.GetDayFromPoint(point.X, point.Y);
                    if (day == null)
                    {
                        return;
                    }

                    scheduleAreaClicked(day.Date);
                }

                return;
            }

            // Day view order: appointment, then a selected holiday on the visible day under the
            // mouse, then the exact time slot, falling back to the whole day.
            UltraDayView dayView = sender as UltraDayView;
            if (dayView != null)
            {
                Point point = dayView.PointToClient(mouse);

                bool holidayIsSelected = false;
                Appointment appointment = dayView.GetAppointmentFromPoint(point);
                if (appointment != null)
                {
                    openAppointmentHelper(appointment);
                    return;
                }

                VisibleDay day = dayView.GetVisibleDayFromPoint(point);
                if (day != null)
                {
                    // Only a holiday already marked selected counts. An unselected holiday on that
                    // day does not stop the empty-area path.
                    foreach (Holiday holiday in day.Day.Holidays)
                    {
                        if (holiday.IsSelected)
                        {
                            holidayIsSelected = true;
                            break;
                        }
                    }
                }

                // With no selected holiday, the empty-area callback gets the time under the mouse.
                // If there is none, it gets the visible day's date. If neither is found, nothing
                // happens.
                if (!holidayIsSelected)
                {
                    if (activeOwner != null && Formatter.FormatInteger(staffKey).Equals(activeOwner.Key))
                    {
                        DateTime? dateTime = dayView.DateTimeFromPoint(point);
                        if (dateTime != null)
                        {
                            scheduleAreaClicked(dateTime);
                            return;
                        }

                        // Reached when the point is on a day but not on a time slot.
                        if (day != null)
                        {
                            scheduleAreaClicked(day.Date);
                        }
                    }

                    return;
                }

                onHolidayClicked();
                return;
            }

            // Timeline view does no hit-test for appointments or holidays. It goes by the
            // calendar's current holiday and appointment selection.
            UltraTimelineView timelineView = sender as UltraTimelineView;
            if (timelineView == null)
            {
                return;
            }

            bool isHoliday = false;
            // Any selected holiday anywhere in the calendar counts, not only one under the mouse.
            foreach (Holiday holiday in calendarInfo.Holidays)
            {
                if (holiday.Selected)
                {
                    isHoliday = true;
                }
            }
            
            if (isHoliday)
            {
                onHolidayClicked();
                return;
            }

            // An appointment opens only when exactly one is selected. With none or several
            // selected, the click falls through to the time lookup.
            if (calendarInfo.SelectedAppointments.Count == 1 )
            {
                openAppointmentHelper(calendarInfo.SelectedAppointments[0]);
                return;
            }

            // Unlike the other views, the timeline path calls scheduleAreaClicked without checking
            // activeOwner or staffKey.
            DateTime? timelineViewClickedDate = timelineView.DateTimeFromPoint(timelineView.PointToClient(mouse));
            if (timelineViewClickedDate == null)
            {
                return;
            }

            scheduleAreaClicked(timelineViewClickedDate);
        }

        /// <summary>
        /// Opens an Outlook-backed calendar item in Outlook using the EntryId and StoreId saved
        /// when it was loaded. It returns true only when the item was found and displayed. Any
        /// other appointment type returns false without touching Outlook.
        /// </summary>
        public static bool OpenOutlookAppointment(IWin32Window parent, Appointment appointment)
        {
            string storeId;
            string entryId;

            // Appointments and tasks are separate classes with the same two ids, so each cast is
            // tried in turn.
            OutlookCalendarAppointment oca = appointment as OutlookCalendarAppointment;
            if (oca != null)
            {
                storeId = oca.StoreId;
                entryId = oca.EntryId;
            }
            else
            {
                OutlookCalendarTask oct = appointment as OutlookCalendarTask;
                if (oct != null)
                {
                    storeId = oct.StoreId;
                    entryId = oct.EntryId;
                }
                else
                {
                    return false;
                }
            }

            try
            {
                // The looked-up COM item is disposed after being displayed. The appointment's
                // start is passed so the display can be placed at that date.
                using (var outlookStyleObject = (Item)OutlookManager.Instance.MapiNamespace.GetItemFromID(entryId, storeId))
                {
                    // _IMAPIFolder, AppointmentItem, MailItem, ContactItem, TaskItem
                    if (outlookStyleObject != null)
                    {
                        OutlookManager.DisplayItem(parent, outlookStyleObject, appointment.StartDateTime);
                        return true;
                    }
                }
            }
            catch (OutlookComWrapperException exception)
            {
                // COM wrapper errors are shown to the user in an error form and the method returns
                // false. Other exception types are not caught here.
                OutlookErrorForm.Show(parent, exception);
            }

            return false;
        }

        /// <summary>
        /// Opens Outlook's new-appointment form, pre-dated when a date is given. Does nothing when
        /// Outlook is not installed.
        /// </summary>
        public static void CreateOutlookItemInOutlookForm(DateTime? date)
        {
            if (!OutlookManager.IsOutlookInstalled)
            {
                return;
            }

            if (date != null)
            {
                Appointments.CreateNewItem(date.Value);
            }
            else
            {
                Appointments.CreateNewItem();
            }
        }

        /// <summary>
        /// Needs an appointment that already has a ScheduleEntryKey, which target-date appointments
        /// do not, and throws InvalidOperationException when it is missing.
        /// </summary>
        public static void UpdateScheduleEntryAppointment(ScheduleItemAppointment sia, IDataService dataService, UltraCalendarInfo calendarInfo, ScheduleItemDescriptionFormatType scheduleItemDescriptionFormatType)
        {
            if (sia.ScheduleEntryKey == null)
            {
                throw new InvalidOperationException("Missing Schedule Entry Key");
            }

            UpdateScheduleEntryAppointment((int)sia.ScheduleEntryKey, sia, dataService, calendarInfo, scheduleItemDescriptionFormatType);
        }

        /// <summary>
        /// Loads the schedule entry fresh from the database and swaps in a new appointment with the
        /// old one's item type and owner. If the entry no longer exists, the old appointment stays
        /// on the calendar unchanged.
        /// </summary>
        public static void UpdateScheduleEntryAppointment(int scheduleEntryKey, ScheduleItemAppointment sia, IDataService dataService, UltraCalendarInfo calendarInfo, ScheduleItemDescriptionFormatType scheduleItemDescriptionFormatType)
        {
            // get the updated data from db and update the schedule entry appointment.
            var specificScheduleEntry = CalendarScheduleItem.BuildScheduleEntryExpression(
                Entities.ScheduleEntry,
                (Fields.ScheduleEntryKey == scheduleEntryKey));

            // The expression restricts the schedule entry query to this one key, so QueryRow
            // expects at most one row.
            var newRow = dataService.QueryRow(specificScheduleEntry);
            // The description is rebuilt from the new row, so text changes in the database show up
            // as well as date changes.
            if (newRow != null)
            {
                string description = CalendarScheduleItem.GetScheduleEntryAppointmentDescription(newRow, scheduleItemDescriptionFormatType);

                // existing object becomes the replacement 
                var appt = (Appointment)MakeScheduleItemAppointment(
                    newRow,
                    sia.ScheduleItemType,
                    description,
                    sia.OwnerKey);

                // The old object is removed and a new one added, rather than edited in place.
                calendarInfo.Appointments.Remove(sia);
                calendarInfo.Appointments.Add(appt);
            }
        }

        /// <summary>
        /// Replaces every holiday in the calendar with one entry for each row, using the row's
        /// HolidayDate, which must be a DateTime, and its Description as text.
        /// </summary>
        public static void ClearAndAddHolidays(UltraCalendarInfo calendarUltraCalendarInfo, DataTable holidaysTable)
        {
            calendarUltraCalendarInfo.Holidays.Clear();
            foreach (DataRow holidayRow in holidaysTable.Rows)
            {
                // A DBNull HolidayDate makes this cast throw partway through, after the old
                // holidays have already been cleared.
                calendarUltraCalendarInfo.Holidays.Add((DateTime)holidayRow[ObservedHolidayEntity.HolidayDate],
                                                       1,
                                                       holidayRow[ObservedHolidayEntity.Description].ToString());
            }
        }

        /// <summary>
        /// Gets a calendar schedule item appointment from calendarInfo
        /// </summary>
        /// <param name="calendarUltraCalendarInfo">calendar info to search</param>
        /// <param name="scheduleItemKey">The key to the schedule item to find</param>
        /// <param name="scheduleEntryKey">The key entry for the schedule item</param>
        /// <returns>The schedule item appointment found, or null</returns>
        public static ScheduleItemAppointment GetScheduleItemAppointment(UltraCalendarInfo calendarUltraCalendarInfo, int scheduleItemKey, int? scheduleEntryKey)
        {
            // Starts as null so the caller gets null when nothing matches.
            ScheduleItemAppointment foundAppointment = null;
            var appts = calendarUltraCalendarInfo.Appointments;
            // Searches from the end, so with duplicates the last matching appointment is returned.
            // A null scheduleEntryKey matches only appointments whose entry key is also null,
            // since lifted equality treats two nulls as equal.
            for (int i = appts.Count - 1; i >= 0; i--)
            {
                var appointment = appts[i] as ScheduleItemAppointment;
                if (appointment != null)
                {
                    if (appointment.ScheduleItemKey == scheduleItemKey && appointment.ScheduleEntryKey == scheduleEntryKey)
                    {
                        foundAppointment = appointment;
                        break;
                    }
                }
            }

            return foundAppointment;
        }

        /// <summary>
        /// Gets a calendar schedule item appointments from calendarInfo
        /// </summary>
        /// <param name="calendarUltraCalendarInfo">calendar info to search</param>
        /// <param name="scheduleItemKey">The key to the schedule item to find</param>
        /// <returns>The schedule item appointments found</returns>
        public static IEnumerable<ScheduleItemAppointment> GetScheduleItemAppointments(UltraCalendarInfo calendarUltraCalendarInfo,
                                                                                       int scheduleItemKey)
        {
            // Lazy iterator: it walks the collection only while the caller enumerates it, newest
            // first. Every appointment of the item is yielded whatever its entry key, including
            // the target-date one.
            var appts = calendarUltraCalendarInfo.Appointments;
            // Index-based reverse walk over the live collection, from the last appointment to the
            // first.
            for (int i = appts.Count - 1; i >= 0; i--)
            {
                var appointment = appts[i] as ScheduleItemAppointment;
                if (appointment != null)
                {
                    if (appointment.ScheduleItemKey == scheduleItemKey)
                    {
                        yield return appointment;
                    }
                }
            }
        }

        /// <summary>
        /// If the alternate selection lies wholly outside the months the pane shows, it scrolls the
        /// pane to the month of the last day checked. The inner break leaves only the current
        /// range's loop, so the last range processed decides the result.
        /// </summary>
        public static void EnsureMonthIsVisible(OutlookCalendarPane outlookCalendarPane, UltraCalendarInfo calendarInfo)
        {
            Day alternateDay = null;
            // For each range, alternateDay ends as that range's last day only when none of its
            // days are in a visible month. Otherwise it is reset to null.
            foreach (DateRange range in calendarInfo.AlternateSelectedDateRanges)
            {
                foreach (Day day in range.Days)
                {
                    // For example, with months 3 to 5 shown, a range entirely in month 6 leaves
                    // alternateDay on its last day, while a range touching month 5 resets it.
                    if (!IsTrailingOrLeadingDay(day, outlookCalendarPane.FirstVisibleMonthNumber, outlookCalendarPane.LastVisibleMonthNumber))
                    {
                        alternateDay = null;
                        break;
                    }

                    alternateDay = day;
                }
            }

            // Null here means the selection already has a visible day or there were no ranges, so
            // no scrolling is needed.
            if (alternateDay != null)
            {
                outlookCalendarPane.EnsureMonthVisible(alternateDay.Month);
            }
        }

        /// <summary>
        /// Compares only month numbers, not years. With firstMonth 3 and lastMonth 5, a day in
        /// month 6 returns true and a day in month 4 returns false.
        /// </summary>
        public static bool IsTrailingOrLeadingDay(Day day, int firstMonth, int lastMonth)
        {
            return day.Month.MonthNumber < firstMonth || day.Month.MonthNumber > lastMonth;
        }

        /// <summary>
        /// Selects the seven days of the week containing the date, starting from the calendar's
        /// resolved first day of week. For example, with weeks starting on Sunday, a Wednesday
        /// selects from the Sunday three days earlier through the following Saturday.
        /// </summary>
        public static void SelectFullWeek(UltraCalendarInfo calendarUltraCalendarInfo, DateTime date, bool alternate)
        {
            var firstDayOfWeek = calendarUltraCalendarInfo.FirstDayOfWeekResolved;

            // First quickly find the beginning of the week
            for (int i = 0; i <= 6; i++)
            {
                // Within at most six steps back the date reaches the configured first weekday.
                if (date.DayOfWeek == firstDayOfWeek)
                {
                    break;
                }

                date = date.AddDays(-1);
            }

            // Now add a week worth of range in to highlight the week
            var dateRanges = alternate ? calendarUltraCalendarInfo.AlternateSelectedDateRanges : calendarUltraCalendarInfo.SelectedDateRanges;
            dateRanges.Clear();
            // Six days are added to the start, giving a full seven-day range.
            dateRanges.Add(date, date.AddDays(6));
        }

        /// <summary>
        /// Selects the month and returns the number of rows (calculated number of weeks) it locks in for a month.
        /// </summary>
        /// <param name="calendarUltraCalendarInfo">The calendar info whose selection is updated.</param>
        /// <param name="date">The date that we are needing to process. This is the first date the control has displayed.</param>
        /// <param name="alternate">Whether the alternate selected date ranges are used.</param>
        /// <returns>Returns the number of rows (calculated number of weeks) it locks in for a month.</returns>
        public static int SelectFullMonth(UltraCalendarInfo calendarUltraCalendarInfo, DateTime date, bool alternate)
        {
            // Only the year and month of the date are used, so any day in the month gives the same
            // selection.
            var firstDayOfMonth = new DateTime(date.Year, date.Month, 1);

            var firstDayOfSelection = firstDayOfMonth;
            var firstDayOfWeek = calendarUltraCalendarInfo.FirstDayOfWeekResolved;

            // First quickly find the beginning of the week so we can be viewing a full month
            for (int i = 0; i <= 6; i++)
            {
                // Backs up to the first weekday on or before the 1st, so the grid starts with a
                // full week.
                if (firstDayOfSelection.DayOfWeek == firstDayOfWeek)
                {
                    break;
                }

                firstDayOfSelection = firstDayOfSelection.AddDays(-1);
            }

            // calculate rows needed to view a month
            var calculatedRowsForMonth = (int)Math.Ceiling(((firstDayOfMonth - firstDayOfSelection).Days + Formatter.CurrentCulture.Calendar.GetDaysInMonth(date.Year, date.Month)) / 7.0);

            // Now add the weeks of the month to highlight the month
            var dateRanges = alternate ? calendarUltraCalendarInfo.AlternateSelectedDateRanges : calendarUltraCalendarInfo.SelectedDateRanges;
            dateRanges.Clear();
            // The row count is the leading days plus the days in the month, divided by 7 and
            // rounded up. For example, for a 31-day month whose 1st is a Friday with Sunday-first
            // weeks: leading days 5, so (5 + 31) / 7 = 5.14, which gives 6 rows. The day count
            // argument is 6 * 7 - 1 = 41, the same convention as the 0 used for a single day in
            // SelectActiveDay, so 42 days are selected.
            dateRanges.Add(firstDayOfSelection, (calculatedRowsForMonth * 7) - 1);
            // ActiveDay is set to the 1st of the month rather than the grid's first shown day,
            // which may be in the previous month.
            calendarUltraCalendarInfo.ActiveDay = calendarUltraCalendarInfo.GetDay(firstDayOfMonth, true);
            return calculatedRowsForMonth;
        }

        /// <summary>
        /// Adds the appointment for one newly created schedule entry, owned by the given staff
        /// member. If the entry cannot be found, nothing is added.
        /// </summary>
        public static void AddScheduleEntryAppointment(IDataService dataService, UltraCalendarInfo calendarInfo, int scheduleEntryKey, int staffKey, ScheduleItemDescriptionFormatType scheduleItemDescriptionFormatType)
        {
            // The key is wrapped in a one-element array because the expression builder accepts a
            // set of entry keys.
            var expression = CalendarScheduleItem.StaffExpressionByScheduleEntryDatesByScheduleEntryKeys(new[] { scheduleEntryKey });
            var newRow = dataService.QueryRow(expression);
            if (newRow != null)
            {
                string description = CalendarScheduleItem.GetScheduleEntryAppointmentDescription(newRow, scheduleItemDescriptionFormatType);
                var scheduleItemType = (ScheduleItemType)newRow[ScheduleItemEntity.ScheduleItemTypeKey];

                var appt = (Appointment)MakeScheduleItemAppointment(
                    newRow,
                    scheduleItemType, description, Formatter.FormatInteger(staffKey));

                calendarInfo.Appointments.Add(appt);
            }
        }

        /// <summary>
        /// Adds one appointment for each row the query returns. Each one is owned by that row's own
        /// staff_KEY rather than a single staff member. The key argument is passed to the builder
        /// named for a schedule item key.
        /// </summary>
        public static void AddScheduleEntryAppointments(IDataService dataService, UltraCalendarInfo calendarInfo, int scheduleEntryKey, IEnumerable<int> staffKeys, ScheduleItemDescriptionFormatType scheduleItemDescriptionFormatType)
        {
            // staffKeys limits the rows to the staff members whose calendars are being shown.
            var expression = CalendarScheduleItem.StaffExpressionByScheduleEntryDatesByScheduleItemKey(scheduleEntryKey, staffKeys);
            var queryResults = dataService.QueryTable(expression);

            foreach (DataRow newRow in queryResults.Rows)
            {
                string description = CalendarScheduleItem.GetScheduleEntryAppointmentDescription(newRow, scheduleItemDescriptionFormatType);
                var scheduleItemType = (ScheduleItemType)newRow[ScheduleItemEntity.ScheduleItemTypeKey];

                var appt = (Appointment)MakeScheduleItemAppointment(
                    newRow, scheduleItemType, description, Formatter.FormatInteger(newRow.Field<int>("staff_KEY")));

                // No check for an existing appointment is made, so calling this twice for the same
                // rows adds duplicates.
                calendarInfo.Appointments.Add(appt);
            }
        }

        /// <summary>
        /// After a schedule entry has changed, replaces the matching appointment with a fresh copy
        /// built from the saved data. When addOrigBack is set, it also adds an appointment back for
        /// the original staff member.
        /// </summary>
        public static void RefreshScheduleEntryAppointments(ScheduleEntryAppointmentChangingArgs e, IDataService dataService, DataSet result, UltraCalendarInfo calendarInfo, bool addOrigBack, ScheduleItemDescriptionFormatType scheduleItemDescriptionFormatType)
        {
            // The appointment is found by the event's item and entry keys, which may differ from
            // the entry key in the saved result.
            var sia = GetScheduleItemAppointment(calendarInfo, e.ScheduleItemKey, e.ScheduleEntryKey);

            if (sia != null)
            {
                // The key used for the update is the first Schedule_Entry row of the result
                // DataSet. The update uses ServiceManager.CurrentDataService rather than the
                // dataService argument.
                UpdateScheduleEntryAppointment((int)result.Tables["Schedule_Entry"].Rows[0][ScheduleEntryEntity.ScheduleEntryKey], sia, ServiceManager.CurrentDataService, calendarInfo, scheduleItemDescriptionFormatType);
            }

            // When addOrigBack is true the event must carry a ScheduleEntryKey, because .Value on
            // a null key throws.
            if (addOrigBack)
            {
                // NOTE: this possibility is NOT supported in the UI, but is exercised by one Unit Test.
                if (e.OrignalStaffKey != null)
                {
                    // This add goes through the dataService argument, unlike the update above.
                    AddScheduleEntryAppointment(dataService, calendarInfo, e.ScheduleEntryKey.Value, e.OrignalStaffKey.Value, scheduleItemDescriptionFormatType);
                }
            }
        }

        /// <summary>
        /// Builds the context menu entries for creating an Outlook appointment or task, with a
        /// separator at the end. A new set of items is created on each call.
        /// </summary>
        public static ToolStripItem[] GetOutlookMenuItems(EventHandler outlookAppointmentHandler, EventHandler outlookTaskHandler)
        {
            var createOutlookAppointment = new ToolStripMenuItem(Strings.CalendarScreens_NewOutlookAppointmentContextMenuItem);
            createOutlookAppointment.Click += outlookAppointmentHandler;

            var createOutlookTask = new ToolStripMenuItem(Strings.CalendarScreens_NewOutlookTaskContextMenuItem);
            createOutlookTask.Click += outlookTaskHandler;

            var separatorItem = new ToolStripSeparator();

            // Order is fixed: appointment, task, separator.
            return new ToolStripItem[] { createOutlookAppointment, createOutlookTask, separatorItem };
        }

        /// <summary>
        /// Removes one scheduled appointment matching both the entry key and the owner key string,
        /// the last such one in the collection. The break stops after that single removal.
        /// </summary>
        public static void RemoveScheduleItemScheduledAppointment(UltraCalendarInfo calendarInfo, int scheduleEntryKey, string ownerKey)
        {
            AppointmentsCollection appointmentsCollection = calendarInfo.Appointments;
            // Iterates backwards so RemoveAt does not shift the positions still to be visited.
            for (int i = appointmentsCollection.Count - 1; i >= 0; i--)
            {
                ScheduleItemAppointment sia = appointmentsCollection[i] as ScheduleItemAppointment;
                if (sia != null)
                {
                    if (sia.ScheduleEntryKey == scheduleEntryKey
                        && sia.OwnerKey == ownerKey)
                    {
                        appointmentsCollection.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes every appointment of the schedule item, target and scheduled alike. Going
        /// backwards keeps indices valid after each RemoveAt.
        /// </summary>
        public static void RemoveScheduleItemAppointments(UltraCalendarInfo calendarInfo, int scheduleItemKey)
        {
            AppointmentsCollection appointmentsCollection = calendarInfo.Appointments;
            for (int i = appointmentsCollection.Count - 1; i >= 0; i--)
            {
                ScheduleItemAppointment sia = appointmentsCollection[i] as ScheduleItemAppointment;
                if (sia != null )
                {
                    if (sia.ScheduleItemKey == scheduleItemKey)
                    {
                        appointmentsCollection.RemoveAt(i);
                    }
                }
            }
        }

        public static void UpdateScheduleEntryAppointment(UltraCalendarInfo calendarInfo, int scheduleItemKey, int? scheduleEntryKey, ScheduleItemDescriptionFormatType scheduleItemDescriptionFormatType)
        {
            ScheduleItemAppointment sia = GetScheduleItemAppointment(calendarInfo, scheduleItemKey, scheduleEntryKey);

            if (sia != null)
            {
                UpdateScheduleEntryAppointment(sia, ServiceManager.CurrentDataService, calendarInfo, scheduleItemDescriptionFormatType);
            }
        }

        /// <summary>
        /// Deletes the selected appointments in one update. It returns a formatted error message
        /// from the first row error, or null when the update succeeds. Benefits remove their whole
        /// schedule item. Scheduled items of types without all-day support remove the staff
        /// assignment. Scheduled all-day-capable items remove only their entry. Target-date
        /// appointments of other types are not deleted.
        /// </summary>
        public static string ScheduleAppointmentDeleteMultipleClickHandler(ICommonDataService commonDataService, IEnumerable<ScheduleItemAppointmentContainer> container)
        {
            var scheduleEntries = new List<Expression>();
            var scheduleItems = new List<Expression>();
            var staffs = new List<Expression>();
            var parentScheduleItems = new List<Expression>();

            // Each appointment adds keys to exactly one of the lists, or to none.
            foreach (var schedule in container)
            {
                // The Benefit check comes first, so a benefit is deleted as a whole item whatever
                // its date type.
                if (schedule.ScheduleItemType == ScheduleItemType.Benefit)
                {
                    parentScheduleItems.Add(schedule.ScheduleItemKey);
                }
                else if(schedule.DateType == ScheduleItemDateType.Schedule)
                {
                    // OwnerKey is parsed with int.Parse, so an empty or non-numeric owner string
                    // throws here.
                    if (!ScheduleItemTypes.SupportsIsAllDayEvent(schedule.ScheduleItemType))
                    {
                        scheduleItems.Add(schedule.ScheduleItemKey);
                        staffs.Add(int.Parse(schedule.OwnerKey));
                    }
                    else if(schedule.ScheduleEntryKey != null)
                    {
                        // A scheduled, all-day-capable appointment without an entry key adds
                        // nothing.
                        scheduleEntries.Add(schedule.ScheduleEntryKey.Value);
                    }
                }
            }

            // Three tables are fetched. The benefit items themselves, entries belonging to
            // benefits or listed directly, and assignments belonging to benefits or matching both
            // the item key list and the staff key list.
            var tableQuery = new List<TableQuery>
            {
                new TableQuery("Schedule_Item", Entities.ScheduleItem.Restrict(Fields.ScheduleItemKey.In(parentScheduleItems))), 
                new TableQuery("Schedule_Entry", Entities.ScheduleEntry.Restrict(Fields.ScheduleItemKey.In(parentScheduleItems) | Fields.ScheduleEntryKey.In(scheduleEntries))), 
                new TableQuery("Schedule_Item_Assignment", Entities.ScheduleItemAssignment.Restrict(Fields.ScheduleItemKey.In(parentScheduleItems) | (Fields.ScheduleItemKey.In(scheduleItems) & Fields.StaffKey.In(staffs)))), 
            };

            // An empty set with schema for all three tables is built first, so the merged query
            // rows land in typed tables that the update can delete from.
            var emptySet = ScheduleEntryEntity.Instance.GetEmpty();
            ScheduleItemEntity.Instance.FillSchema(emptySet, false);
            ScheduleItemAssignmentEntity.Instance.FillSchema(emptySet, false);
            emptySet.Merge(commonDataService.QueryTables(tableQuery));

            // Every fetched row is marked Deleted, so the update below sends only deletes.
            foreach (DataTable dataTable in emptySet.Tables)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    row.Delete();
                }
            }

            // The update result is checked for row errors rather than catching exceptions.
            var updateResult = commonDataService.Update(emptySet);

            if (updateResult.HasErrors)
            {
                return StringFormatter.Format(CalendarControlsStrings.DeleteScheduleEntry_ErrorMessage, DataSetTools.GetFirstRowError(updateResult));
            }

            return null;
        }

        /// <summary>
        /// Highlights appointments whose schedule item key is in the given set and resets
        /// appearance on all other schedule item appointments. It returns the highlighted ones in
        /// collection order. Outlook appointments are left alone.
        /// </summary>
        public static IEnumerable<ScheduleItemAppointment> UpdateMatchingAppointmentAppearances(IEnumerable<int> scheduleItemKeys, AppointmentsCollection appointmentsCollection)
        {
            var appts = new List<ScheduleItemAppointment>();
            foreach (Appointment appointment in appointmentsCollection)
            {
                ScheduleItemAppointment sia = appointment as ScheduleItemAppointment;
                if (sia != null)
                {
                    // scheduleItemKeys is searched once for each appointment. A lazy sequence
                    // passed in is therefore enumerated again each time.
                    if (scheduleItemKeys.Contains(sia.ScheduleItemKey))
                    {
                        appts.Add(sia);
                        sia.Appearance.BackGradientStyle = Infragistics.Win.GradientStyle.None;
                        sia.Appearance.BackColor = SystemColors.Highlight;
                        sia.Appearance.ForeColor = SystemColors.HighlightText;
                        sia.Appearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.True;

                    }
                    else
                    {
                        // The Reset calls put back the default look, so an earlier highlight does
                        // not stay after the selection changes.
                        sia.Appearance.ResetBackGradientStyle();
                        sia.Appearance.ResetBackColor();
                        sia.Appearance.ResetForeColor();
                        sia.Appearance.FontData.ResetBold();
                    }
                }
            }

            return appts;
        }

        /// <summary>
        /// Outlook options always start unchecked. Each practice option starts checked only if its
        /// license is held.
        /// </summary>
        public static void SetCalendarSettingsCheckBoxDefaults(CalendarSettings calendarSettings, bool isLicensedForProjectManagement, bool isLicensedForStaffManagement)
        {
            // Outlook
            calendarSettings.OutlookAppointmentsChecked = false;
            calendarSettings.OutlookTasksChecked = false;

            // Project Management
            calendarSettings.PracticeAppointmentsChecked = isLicensedForProjectManagement;
            calendarSettings.PracticeTasksChecked = isLicensedForProjectManagement;

            // Staff Management
            calendarSettings.ToDoChecked = isLicensedForStaffManagement;
            calendarSettings.MeetingsChecked = isLicensedForStaffManagement;
            calendarSettings.ScheduledBenefitChecked = isLicensedForStaffManagement;
            calendarSettings.ScheduledPhoneCallChecked = isLicensedForStaffManagement;
            calendarSettings.CPECourseChecked = isLicensedForStaffManagement;
        }

        public static void ResetLogicalOffsetAndDurationCalendarProperties(this UltraCalendarInfo ultraCalendarInfo)
        {
            // When we reset this value it will re-calc this value based upon working times
            ultraCalendarInfo.ResetLogicalDayOffset();
            ultraCalendarInfo.ResetLogicalDayDuration();
        }

        /// <summary>
        /// Reads the day start hour and day length in hours from the app config, with defaults 7
        /// and 13. The defaults give a logical day from 07:00 lasting until 20:00.
        /// </summary>
        public static void SetLogicalOffsetAndDurationCalendarProperties(this UltraCalendarInfo ultraCalendarInfo)
        {
            // Both values are whole hours. They go into the hours position of the TimeSpan.
            var startHour = AppConfigFile.GetKeyData("CalendarDayStartHour", 7);
            ultraCalendarInfo.LogicalDayOffset = new TimeSpan(0, startHour, 0, 0);

            var dayDuration = AppConfigFile.GetKeyData("CalendarDayDuration", 13);
            ultraCalendarInfo.LogicalDayDuration = new TimeSpan(0, dayDuration, 0, 0);
        }

        /// <summary>
        /// Builds the nine calendar filter options in display order, given by TopVerticalPosition 1
        /// to 9. Each option is selected only when its saved setting is on and its feature is
        /// available, meaning Outlook installed or the matching license enabled.
        /// </summary>
        public static AppointmentTypeOption[] CalenderAppointmentTypes(CalendarSettings calendarSettings, bool includeOutlook)
        {
            AppointmentTypeOption[] options =
                {
                    new OutlookAppointmentTypeOption(true)
                        {
                            // The Outlook constructor flag is true for appointments and false for
                            // tasks. LoadStaffCalendarData reads it as IsAppointment. GetText is a
                            // delegate, so the label is read when shown, not when built.
                            Selected = (calendarSettings.OutlookAppointmentsChecked) && OutlookManager.IsOutlookInstalled,
                            GetText = () => Strings.Calendar_OptionsPane_OutlookAppointments,
                            TopVerticalPosition = 1,
                        },
                    new OutlookAppointmentTypeOption(false)
                        {
                            Selected = (calendarSettings.OutlookTasksChecked) && OutlookManager.IsOutlookInstalled,
                            GetText = () => Strings.Calendar_OptionsPane_OutlookTasks,
                            TopVerticalPosition = 2,
                        },
                    new ProjectManagementAppointmentTypeOption()
                        {
                            Selected = (calendarSettings.PracticeAppointmentsChecked) &&
                                       ServiceManager.CurrentDataService.License.IsProjectManagementEnabled,
                            GetText =
                                () => GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Appointment).Plural,
                            TopVerticalPosition = 3,
                            Type = ScheduleItemType.CalendarInvite

                        },
                    new ProjectManagementAppointmentTypeOption()
                        {
                            Selected = (calendarSettings.PracticeTasksChecked) &&
                                       ServiceManager.CurrentDataService.License.IsProjectManagementEnabled,
                            GetText = () => GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectToDo).Plural,
                            TopVerticalPosition = 4,
                            Type = ScheduleItemType.ProjectToDo,
                        },
                    new StaffManagementAppointmentTypeOption()
                        {
                            Selected = (calendarSettings.MeetingsChecked) &&
                                    ServiceManager.CurrentDataService.License.IsStaffManagementEnabled,
                            GetText = () => GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Meeting).Plural,
                            TopVerticalPosition = 5,
                            Type = ScheduleItemType.Meeting,
                        },
                    new StaffManagementAppointmentTypeOption()
                        {
                            Selected = (calendarSettings.ToDoChecked) &&
                                    ServiceManager.CurrentDataService.License.IsStaffManagementEnabled,
                            GetText = () => GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ToDo).Plural,
                            TopVerticalPosition = 6,
                            Type = ScheduleItemType.ToDo,
                        },
                    new StaffManagementAppointmentTypeOption()
                        {
                            Selected = (calendarSettings.ScheduledPhoneCallChecked) &&
                                    ServiceManager.CurrentDataService.License.IsStaffManagementEnabled,
                            GetText = () => GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PhoneCall).Plural,
                            TopVerticalPosition = 7,
                            Type = ScheduleItemType.PhoneCall,
                        },
                    new StaffManagementAppointmentTypeOption()
                        {
                            Selected = (calendarSettings.ScheduledBenefitChecked) &&
                                    ServiceManager.CurrentDataService.License.IsStaffManagementEnabled,
                            GetText = () => GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Benefit).Plural,
                            TopVerticalPosition = 8,
                            Type = ScheduleItemType.Benefit,
                        },
                    new StaffManagementAppointmentTypeOption()
                        {
                            Selected = (calendarSettings.CPECourseChecked) &&
                                    ServiceManager.CurrentDataService.License.IsStaffManagementEnabled,
                            GetText = () => GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.CpeCourse).Plural,
                            TopVerticalPosition = 9,
                            Type = ScheduleItemType.CpeCourse,
                        },
                };

            // Removing the Outlook options leaves positions 3 to 9, so TopVerticalPosition values
            // are not renumbered.
            if (!includeOutlook)
            {
                // Strip off the Outlook options
                return options.Where(option => !(option is OutlookAppointmentTypeOption)).ToArray();
            }

            return options;
        }

        /*NOTE: MeetingCalendarAndContainerControl does a full refresh, and ApptLinkCalendarControl does NOT.
                This function is used to make sure fields on the ApptLinkCalendarControl are current before saving.
         */
        public static bool SetScheduleItemGroupModelData(object data,
            CalendarWithMultipleViewsControl calendarWithMultipleViewsControl, int? clientKey = null, string galsaVelscription = null, bool useLoggedinStaff = false)
        {
            var dateTimeRangeOrNull = calendarWithMultipleViewsControl.SelectedDateTimeRange;
            int? ownerKey = calendarWithMultipleViewsControl.OwnerKey;
            var work = data as ScheduleItemGroupModel;
            var todo = data as ToDoModel;
            if (todo != null && clientKey.HasValue && !string.IsNullOrEmpty(galsaVelscription))
            {
                todo.ClientKey = clientKey;
                todo.GalsaVelscription = galsaVelscription;
            }

            if (work != null)
            {

                if (dateTimeRangeOrNull != null)
                {
                    // For all-day items, a selection shorter than one day has one day added to its
                    // end. For example, 09:00 to 10:00 becomes 09:00 to 10:00 the next day. A
                    // selection of a day or more is kept as it is.
                    if (work.IsAllDayEvent)
                    {
                        if (dateTimeRangeOrNull.Value.Duration < TimeSpan.FromDays(1))
                        {
                            dateTimeRangeOrNull = new DateTimeRange(dateTimeRangeOrNull.Value.LowerInclusive, dateTimeRangeOrNull.Value.UpperExclusive.AddDays(1));
                        }
                    }

                    // The kind is forced to Local without converting the value, because the
                    // selected range is already in local time.
                    work.TargetStartDateLocal = DateTime.SpecifyKind(dateTimeRangeOrNull.Value.LowerInclusive, DateTimeKind.Local);
                    work.TargetCompleteDateExclusiveLocal = DateTime.SpecifyKind(dateTimeRangeOrNull.Value.UpperExclusive, DateTimeKind.Local);

                    // Budgeted hours are recalculated from the new dates right after they are set.
                    work.ScheduleItemModel.CalculateBudgetedHours();
                }

                // Walking the assignments backwards, every row except the owner's is deleted. With
                // a null ownerKey, all of them are deleted and none is added.
                if (!useLoggedinStaff)
                {
                    bool ownerAssignmentFound = false;
                    DataTable parentAssignments =
                        work.ScheduleItemModel.DataSourceRow.Table.DataSet.Tables["Schedule_Item_Assignment"];
                    // Rows are only marked Deleted, not removed, so the indices stay valid.
                    for (int rowIndex = parentAssignments.Rows.Count - 1; rowIndex >= 0; rowIndex--)
                    {
                        DataRow assignmentRow = parentAssignments.Rows[rowIndex];
                        if (ownerKey != null && ownerKey == (int) assignmentRow["staff_KEY"])
                        {
                            ownerAssignmentFound = true;
                        }
                        else
                        {
                            assignmentRow.Delete();
                        }
                    }

                    // If the owner had no assignment row, one is added so the saved item belongs
                    // to the calendar's owner.
                    if (!ownerAssignmentFound && ownerKey != null)
                    {
                        work.ScheduleItemModel.AddStaffAssignment(ownerKey.Value);
                    }
                }

                // True means the dates and assignments were applied. The caller still has to save
                // the model.
                return true;
            }

            return false;
        }

        /// <summary>
        /// Trims characters from both ends of a date format string until it starts and ends with d,
        /// M, y or a quote. For example, "d/M/yyyy." becomes "d/M/yyyy" and "(MMM yyyy)" becomes
        /// "MMM yyyy". Null or empty input is returned as it is.
        /// </summary>
        public static void StripLiteralsOffEndsOfDateFormatString(ref string val)
        {
            if (string.IsNullOrEmpty(val))
            {
                return;
            }

            // Drops one trailing character, then recurses. The recursive call trims both ends
            // further before returning here.
            if (!val.EndsWith("d") && !val.EndsWith("M") && !val.EndsWith("y") && !val.EndsWith("'"))
            {
                val = val.Substring(0, val.Length - 1);
                StripLiteralsOffEndsOfDateFormatString(ref val);
            }
                
            // After the end is trimmed, one leading character is dropped when the start is not a
            // date letter or quote, and the recursion repeats.
            if (!val.StartsWith("d") && !val.StartsWith("M") && !val.StartsWith("y") && !val.StartsWith("'"))
            {
                val = val.Substring(1, val.Length - 1);
                StripLiteralsOffEndsOfDateFormatString(ref val);
            }
        }
    }
}
