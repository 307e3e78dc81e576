/*
 * Builds the mobile user list and the staff active-timer report as named MobileCsTableQuery
 * objects. GetUsers inner joins practice users through staff and contact to mobile-enabled
 * NetStaff portal users and keeps only active staff. GetActiveTimers joins timers to their sheet
 * entries, left joins descriptive names, keeps only timers with zero elapsed seconds, and adds
 * placeholder columns. A post processor rebuilds those columns once the query has run. The data
 * service supplies the language for the timer type strings and is also handed to the post
 * processor for local time conversion.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;

namespace TelveTro.PracticeMobileCs.Support
{
    public static class UserQueries
    {
        /// <summary>
        /// The name under which the active-timer query is registered. It is public, so callers can
        /// match that query by name.
        /// </summary>
        public const string StaffActiveTimersQueryName = "StaffActiveTimers";

        /// <summary>
        /// Return the mobilecs users with logins, staff ids, and password hashes.
        /// All returned columns except the salt may be exposed to the mobilecs client credentials page.
        /// Salts MUST remain server-side only, or attackers can perform offline dictionary attacks against hashes.
        /// Exposing the salt is substantively no different than exposing an unhashed password.
        /// </summary>
        public static MobileCsTableQuery GetUsers()
        {
            // The portal login is renamed to this field, so the output column is netstaff_login
            // rather than the portal user's own login field.
            var netstaffLogin = new FieldReference("netstaff_login");

            // Every join here is an inner join, so a practice user drops out if it lacks a staff
            // row, a contact row or a qualifying portal user. A qualifying portal user must be
            // NetStaff type with mobile access enabled, and the staff must be active.
            var expression = Entities.PracticeUser
                .DropAllBut(Fields.StaffKey, Fields.PasswordHash, Fields.Salt)
                .Join(Entities.Staff
                    .DropAllBut(Fields.StaffKey, Fields.StaffId, Fields.StaffStatusKey, Fields.ContactKey), Fields.StaffKey)
                .Join(Entities.Contact.DropAllBut(Fields.ContactKey, Fields.PortalUserKey), Fields.ContactKey)
                .Join(Entities.PortalUser
                    .Restrict(Fields.PortalUserTypeKey == PortalUserType.NetStaff &
                              Fields.MobilecsEnabled == true)
                    .DropAllBut(Fields.PortalUserKey, Fields.Login)
                    .Rename(Fields.Login, netstaffLogin), Fields.PortalUserKey)
                .Restrict(Fields.StaffStatusKey == StaffStatus.Active)
                .DropAllBut(Fields.StaffId, Fields.PasswordHash, Fields.Salt, netstaffLogin);
            return new MobileCsTableQuery("Users", expression);
        }

        public static MobileCsTableQuery GetActiveTimers([NotNull] IDataService dataService)
        {
            // Each joined table has a Description field, so these renamed columns keep the
            // descriptions apart. Despite its variable name, netStaffLogin holds the staff
            // description.
            var netStaffLogin = new FieldReference("staff__description");
            var sheetDate = new FieldReference("sheet_entry__entry_date");
            var clientName = new FieldReference("client__description");
            var engagementName = new FieldReference("engagement__description");
            var taskName = new FieldReference("activity__description");
            var projectName = new FieldReference("project__description");
            // Timers inner join their sheet entries, so a timer with no entry is lost. The staff,
            // client, engagement, project and activity joins are left joins, so a missing
            // reference gives null names instead of losing the row. Only rows with zero elapsed
            // seconds are kept. timer_type takes the Desktop resource string for Manual sheet
            // entries and the TimeEntry string otherwise. The trailing Extend calls add
            // placeholder columns set to false for the post processor.
            var expression = Entities.Timer.DropAllBut(Fields.SheetEntryKey, Fields.ElapsedSeconds,
                    Fields.TimerStartUtc, Fields.TimerKey)
                .Join(Entities.SheetEntry
                        .DropAllBut(Fields.SheetEntryKey, Fields.SheetDate, Fields.StaffKey, Fields.ClientKey, Fields.EngagementKey,
                            Fields.ProjectKey, Fields.ActivityKey, Fields.Units, Fields.SheetEntryTypeKey)
                        .Rename(Fields.SheetDate, sheetDate), Fields.SheetEntryKey)
                .Rename(Fields.SheetEntryKey, new FieldReference("sheet_entry__sheet_entry_KEY")) 
                .LeftJoin(Entities.Staff
                        .DropAllBut(Fields.StaffKey, Fields.Description, Fields.OfficeKey)
                        .Rename(Fields.Description, netStaffLogin), Fields.StaffKey)
                .LeftJoin(Entities.Client
                        .DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.Description)
                        .Rename(Fields.Description, clientName), Fields.ClientKey)
                .LeftJoin(Entities.Engagement.DropAllBut(Fields.EngagementKey, Fields.Description)
                        .Rename(Fields.Description, engagementName), Fields.EngagementKey)
                .LeftJoin(Entities.Project.DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey, Fields.Description)
                        .Rename(Fields.Description, projectName), Fields.ProjectKey)
                .LeftJoin(Entities.Activity.DropAllBut(Fields.ActivityKey, Fields.Description)
                        .Rename(Fields.Description, taskName), Fields.ActivityKey)
                .Restrict(Fields.ElapsedSeconds == 0)
                .Extend(new FieldReference("timer_type"), Expression.IfThenElse(
                        Fields.SheetEntryTypeKey == SheetEntryType.Manual, 
                    MobileCsStrings.ResourceManager.GetString("UserQueries_TimerType_Desktop", dataService.LanguageProvider.Language),
                        MobileCsStrings.ResourceManager.GetString("UserQueries_TimerType_TimeEntry", dataService.LanguageProvider.Language)))
                .DropAllBut(netStaffLogin, clientName, engagementName, taskName, projectName,
                        Fields.TimerStartUtc, Fields.Units, new FieldReference("timer_type"))
                    .Extend(new FieldReference("timer_start"), Fields.TimerStartUtc)
                    .Extend(Fields.ElapsedSeconds, false)
                    .Extend(new FieldReference("total_time"), false);
            // Rows are ordered by the staff description column, and the post processor runs on the
            // returned table.
            return new MobileCsTableQuery(StaffActiveTimersQueryName, expression, new OrderingListElement[] { netStaffLogin }, GetActiveTimersPostProcessor(dataService));
        }

        [NotNull]
        private static PostProcessor GetActiveTimersPostProcessor([NotNull] IDataService dataService)
        {
            // Fills timer_start by converting the UTC start column. Its required columns are
            // concatenated into this processor's list, so the combined step declares both sets.
            var convertTimeProcessor = MobileCsDataSource.GetConvertColumnToLocalTimeProcessor(dataService, "timer_start", Fields.TimerStartUtc.Name);
            // These are the columns the post step reads. The two placeholders come from the
            // false-valued Extend calls at the end of the query.
            var requiredColumns = new[]
            {
                Fields.ElapsedSeconds.Name, "total_time", Fields.TimerStartUtc.Name, Fields.Units.Name
            };
            var postProcessingMethod = new PostProcessor(requiredColumns.Concat(convertTimeProcessor.RequiredColumns), dataTable =>
            {
                //remove elapsed seconds and add the displayable time column
                dataTable.Columns.Remove(Fields.ElapsedSeconds.Name);
                // Both placeholder columns are removed before AddTimeColumns receives their names
                // along with the start and units columns. The local time conversion then runs last
                // on the same table.
                dataTable.Columns.Remove("total_time");
                StaffActiveTimersData.AddTimeColumns(dataTable, Fields.ElapsedSeconds.Name, "total_time", Fields.TimerStartUtc.Name, Fields.Units.Name);
                convertTimeProcessor.PostProcessingMethod(dataTable);
            });
            return postProcessingMethod;
        }
    }
}
