using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;
using Microsoft.VisualBasic;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    /// <summary>
    /// Provides data used by the UI to display a list of active timers for staff.
    /// </summary>
    public static class StaffActiveTimersData
    {
        /// <summary>
        /// Returns one row per timer whose ElapsedSeconds is zero, limited to staff the current
        /// user may view and to the optional search filter; a null filterArgs is passed on to
        /// FilterTools unchanged.
        /// </summary>
        [NotNull]
        public static DataTable GetActiveTimers([NotNull] ICommonDataService dataService, [CanBeNull] ApplyFilterEventArgs filterArgs)
        {
            // These references name the result columns; they must match the column names declared
            // in CreateSchema, which the client uses as the table shape.
            FieldReference staffDescriptionReference = new FieldReference("StaffDescription");

            FieldReference sheetDateReference = new FieldReference("SheetDate");
            FieldReference galsaVelscriptionReference = new FieldReference("GalsaVelscription");
            FieldReference engagementDescriptionReference = new FieldReference("EngagementDescription");
            FieldReference activityDescriptionReference = new FieldReference("ActivityDescription");
            FieldReference projectDescriptionReference = new FieldReference("ProjectDescription");

            // The sheet entry join is an inner join, so a timer without a sheet entry is dropped,
            // while staff, client, engagement, project and activity use left joins so a missing
            // lookup row only leaves its description empty.
            Expression query =
                       // get fields we need from timer table
                       // rename start column so it does not clash with the start column in the sheet entry table
                       // join to sheet entry so we can get the sheet entry key which is used by the GUID handler to signal the client
                       // that sheet entry has timer info
                       (Entities.Timer.DropAllBut(Fields.SheetEntryKey, Fields.ElapsedSeconds, Fields.TimerStartUtc, Fields.TimerKey)
                         .Rename(Fields.TimerStartUtc, new FieldReference("StartTime")))
                       .Join((Entities.SheetEntry.DropAllBut(Fields.SheetEntryKey, Fields.SheetDate, Fields.StaffKey, Fields.ClientKey, Fields.EngagementKey,
                                                             Fields.ProjectKey, Fields.ActivityKey, Fields.Units, Fields.SheetEntryTypeKey)
                             .Rename(Fields.SheetDate, sheetDateReference)
                             .Rename(Fields.Units, new FieldReference("Units"))),
                             Fields.SheetEntryKey)
                       .Rename(Fields.SheetEntryKey, new FieldReference("SheetEntryKey")) // also used by GUID handler to signal the client
                       // join with staff and client information; need these even when we being asked aout totalTime and elapsedTime
                       .LeftJoin(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.Description, Fields.OfficeKey).Rename(Fields.Description, staffDescriptionReference), Fields.StaffKey)
                       .LeftJoin(Entities.Client.DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.Description).Rename(Fields.Description, galsaVelscriptionReference), Fields.ClientKey)
                       .LeftJoin(Entities.Engagement.DropAllBut(Fields.EngagementKey, Fields.Description).Rename(Fields.Description, engagementDescriptionReference),
                           Fields.EngagementKey)
                       .LeftJoin(Entities.Project.DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey, Fields.Description).Rename(Fields.Description, projectDescriptionReference),
                           Fields.ProjectKey)
                       .LeftJoin(Entities.Activity.DropAllBut(Fields.ActivityKey, Fields.Description).Rename(Fields.Description, activityDescriptionReference), Fields.ActivityKey)
                       // this restriction is needed to see only active timers and not timers on disk
                       .Restrict(Fields.ElapsedSeconds == 0)
                       // this restriction enforces security privileges we give users to view
                       .Restrict(Staff.OfficeSecurityForSelfAndOthersRestriction(dataService, Privileges.CSP_Data_TEEntry_View_ForSelf, Fields.StaffKey,
                           Privileges.CSP_Data_TEEntry_View_ForOthers_MOSS, Privileges.CSP_Data_TEEntry_View_ForOthers_MOSO, Fields.OfficeKey))
                       .Restrict(FilterTools.BuildSearchFilterRestriction(dataService, Fields.StaffKey, filterArgs))
                       .Rename(Fields.StaffKey, new FieldReference("StaffKey"))
                       .Rename(Fields.TimerKey, new FieldReference("TimerKey"));

            // The table name must stay "ActiveTimersTable" to match the table CreateSchema builds.
            DataTable timersTable = dataService.QueryTable("ActiveTimersTable", query);

            // Elapsed and total time are computed here, after the query, from StartTime and Units,
            // so both are measured against one clock reading taken on this machine.
            AddTimeColumns(timersTable, "ElapsedTime", "TotalTime", "StartTime", "Units");

            return timersTable;
        }

        /// <summary>
        /// Adds ElapsedTime column and TotalTime column.
        /// </summary>
        /// <remarks>
        /// Added Reason: EquiSys 187499 let's the user edit the units field .. Views can be created to let us use units to calculate elapsedtime and totaltime, but then
        /// we will be stuck with what can be done in the DBMS. If done in code, we can also load claculated times into the database.
        /// </remarks>
        public static void AddTimeColumns([NotNull]DataTable dataTable, [NotNull]string elapsedTimeColumnName, [NotNull]string totalTimeColumnName, [NotNull]string startTimeColumnName, [NotNull]string unitsColumnName)
        {
            // Adding these columns throws if the table already has columns with these names, so
            // the method must run only once per table.
            dataTable.Columns.Add(elapsedTimeColumnName, typeof(TimeSpan));
            dataTable.Columns.Add(totalTimeColumnName, typeof(TimeSpan));

            // Read once so every row in one call is measured against the same instant.
            var systemNowUtc = DateTime.UtcNow;

            // added reason: We now need these times to be TimeSpan because TE Timer Dialog binds to these timespans. Previously exposed as DateTime.
            //               I calculated the differencee between 1/1/1 and the value so that whatever time is calculate, the bound to timespan
            //               value will be above minimum for timespan. We changed to timespan because csp_app uses this to calculate the elapsed time
            //               for timers created by geo stamping where start time may be in the past (when creating sheetentry from the ticket) and
            //               strip resets that time starts End time and total time, are VBAdjusted timespans.
            foreach (DataRow dataRow in dataTable.Rows)
            {
                // Rows without a start time keep both time columns as DBNull.
                if (!dataRow.IsNull(startTimeColumnName))
                {
                    var startTimeDotNetValueUtc = (DateTime)dataRow[startTimeColumnName];

                    // The stored value is treated as UTC whatever its Kind; a start time later
                    // than now gives a negative span.
                    var elapsedTimeSpan = systemNowUtc - DateTime.SpecifyKind(startTimeDotNetValueUtc, DateTimeKind.Utc);
                    // Days, hours, minutes and seconds are kept, so only fractions of a second are
                    // dropped: 1 day 2:03:04.5 elapsed shows as 1.02:03:04.
                    dataRow[elapsedTimeColumnName] = new TimeSpan(elapsedTimeSpan.Days, elapsedTimeSpan.Hours, elapsedTimeSpan.Minutes, elapsedTimeSpan.Seconds);

                    // Units are hours; null units count as zero, so total time then equals elapsed
                    // time.
                    var units = dataRow.IsNull(unitsColumnName) ? 0m : (decimal)dataRow[unitsColumnName];
                    // Example: 0:30:00 elapsed plus 1.25 units gives 1:45:00 total; as above, any
                    // fractions of a second in the sum are dropped.
                    var totalTimeSpan = elapsedTimeSpan + TimeSpan.FromHours(Convert.ToDouble(units));
                    dataRow[totalTimeColumnName] = new TimeSpan(totalTimeSpan.Days, totalTimeSpan.Hours, totalTimeSpan.Minutes, totalTimeSpan.Seconds);
                }
            }
        }

        /// <summary>
        /// Builds an empty DataSet with the same table name and columns the query returns, using
        /// fixed strings rather than entity types.
        /// </summary>
        [NotNull]
        public static DataSet CreateSchema()
        {
            // NOTE: cannot reference TelveTro.PracticeSchema.Entities.Whatever because that would take this type's reference 
            // change when the module version changes and break the client.

            var dataSet = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };

            // Column names here must stay in step with the renames in GetActiveTimers and the
            // names passed to AddTimeColumns.
            DataTable timersTable = dataSet.Tables.Add("ActiveTimersTable");
            timersTable.Columns.Add("StaffDescription", typeof(string));
            timersTable.Columns.Add("SheetDate", typeof(DateTime));
            timersTable.Columns.Add("GalsaVelscription", typeof(string));
            timersTable.Columns.Add("EngagementDescription", typeof(string));
            timersTable.Columns.Add("ProjectDescription", typeof(string));
            timersTable.Columns.Add("ActivityDescription", typeof(string));
            timersTable.Columns.Add("sheet_entry_type_KEY", typeof(int));
            timersTable.Columns.Add("StartTime", typeof(DateTime));
            timersTable.Columns.Add("ElapsedTime", typeof(TimeSpan));
            timersTable.Columns.Add("TotalTime", typeof(TimeSpan));
            timersTable.Columns.Add("StaffKey", typeof(int));
            timersTable.Columns.Add("SheetEntryKey", typeof(int));
            timersTable.Columns.Add("Units", typeof(decimal));
            timersTable.Columns.Add("TimerKey", typeof(int));

            return dataSet;
        }
    }
}
