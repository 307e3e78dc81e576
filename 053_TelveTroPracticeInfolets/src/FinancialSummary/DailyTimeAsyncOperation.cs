/*
 * Builds two tables for the current staff member: timers that are still running, and today's
 * standard time entries. DoWork drops any tables left from an earlier run and then calls
 * GetActiveTimers and GetTodaysTime. Each of those queries the data service and merges its table
 * into the one data set that Results exposes. Both queries read the staff key from
 * ServiceManager.CurrentAuthorization when they run. Today's entries leave out entries whose timer
 * is still running, so the two tables don't overlap.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.DataService;
using TelveTro.Common.ProgressDialog;
using TelveTro.PracticeSchema;
using static TelveTro.PracticeSchema.Entities;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
    internal class DailyTimeAsyncOperation : AsyncOperation
    {
        #region Class Member Declarations

        /// <summary>
        /// One data set lives for the whole object and is refilled on each run; Results returns
        /// this same instance, not a copy. The invariant locale keeps culture-sensitive data set
        /// behaviour, such as string comparison, independent of the user's culture.
        /// </summary>
        [NotNull]
        private readonly DataSet _resultSet = new DataSet{Locale = System.Globalization.CultureInfo.InvariantCulture};

        #endregion

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="DailyTimeAsyncOperation" /> class.
        /// </summary>
        /// <param name="target">The target.</param>
        public DailyTimeAsyncOperation(ISynchronizeInvoke target)
            : base(target)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the results.
        /// </summary>
        /// <value>The results.</value>
        public DataSet Results
        {
            get { return _resultSet; }
        }

        #endregion

        #region AsyncOperation Members

        /// <summary>
        /// Takes timers with ElapsedSeconds of 0, joins them to their sheet entries by
        /// SheetEntryKey and keeps only the given staff key. It then renames and narrows the
        /// columns to the six that the ActiveTimers table uses: StaffKey, Client, SheetDate,
        /// SheetEntryKey, Start and Units.
        /// </summary>
        internal static Expression GetActiveTimersExpression(int staffKey)
        {
            FieldReference client__client_id = new FieldReference("client__client_id");
            FieldReference client = new FieldReference("Client");
            FieldReference activeTimerDate = new FieldReference("SheetDate");
            FieldReference activeTimerSheetEntryKey = new FieldReference("SheetEntryKey");
            FieldReference start = new FieldReference("Start");
            FieldReference units = new FieldReference("Units");
            FieldReference activeTimerStaffKey = new FieldReference("StaffKey");
            // Rename takes its fields in pairs, each old name followed by its new one; the first
            // pair maps client__client_id to Client.
            return Timer.DropAllBut(
                Fields.SheetEntryKey,
                Fields.ElapsedSeconds)
                .Join(
                    SheetEntry,
                    Fields.SheetEntryKey)
                .Restrict(Fields.ElapsedSeconds == 0)
                .Restrict(Fields.StaffKey == staffKey)
                .Rename(
                    client__client_id,
                    client,
                    Fields.SheetDate, activeTimerDate,
                    Fields.SheetEntryKey, activeTimerSheetEntryKey,
                    Fields.TimerStartUtc, start,
                    Fields.Units, units,
                    Fields.StaffKey, activeTimerStaffKey)
                .DropAllBut(activeTimerStaffKey, client, activeTimerDate, activeTimerSheetEntryKey, start, units);
        }

        private void GetActiveTimers()
        {
            // Clears old rows so that a rerun doesn't mix them with new ones; when called from
            // DoWork the table has already been removed, so this branch doesn't run.
            if (Results.Tables.Contains("ActiveTimers"))
            {
                // We are recycling this operation, so we must clear the table first:
                Results.Tables["ActiveTimers"].Rows.Clear();
            }

            Expression e = GetActiveTimersExpression(ServiceManager.CurrentAuthorization.StaffKey);
            Results.Merge(ServiceManager.CurrentDataService.QueryTable("ActiveTimers", e));

            // The four computed columns are added to the new table without values; DoWork removes
            // the table first because adding a column name that is already present throws
            // DuplicateNameException.
            if (Results.Tables.Contains("ActiveTimers"))
            {
                // Add in some computed columns
                Results.Tables["ActiveTimers"].Columns.Add("TotalTimeSpan", typeof (TimeSpan));
                Results.Tables["ActiveTimers"].Columns.Add("ElapsedTimeSpan", typeof (TimeSpan));
                Results.Tables["ActiveTimers"].Columns.Add("ElapsedString", typeof (string));
                Results.Tables["ActiveTimers"].Columns.Add("TotalString", typeof (string));
            }
        }


        private void GetTodaysTime()
        {
            // Selects today's Standard entries for the current staff member whose SheetEntryKey
            // has no running timer (ElapsedSeconds 0). It joins client, engagement, engagement
            // template and activity to turn keys into ids, and only activities with
            // ActivityMethodKey 1 take part in the activity join. The ids become Client,
            // Engagement and Activity, and Units becomes Hours.
            Expression se = new TableReference("Sheet_Entry")
                .Restrict(
                    Expression.And(
                        Fields.EntryDate == DateTime.Today,
                        Fields.StaffKey == ServiceManager.CurrentAuthorization.StaffKey,
                        Fields.SheetEntryTypeKey == Enumerations.SheetEntryType.Standard,
                        Fields.SheetEntryKey.NotIn((Timer.Restrict(
                            Fields.ElapsedSeconds == 0).DropAllBut(Fields.SheetEntryKey)))))
                .DropAllBut(Fields.ClientKey, Fields.EngagementKey, Fields.ActivityKey, Fields.SheetEntryKey, Fields.Units, Fields.SheetDate)
                .Join(Client.DropAllBut(Fields.ClientKey, Fields.ClientId),
                        Fields.ClientKey)
                .Join(Engagement.DropAllBut(Fields.EngagementKey, new FieldReference("engagement_template_KEY")),
                        Fields.EngagementKey)
                .Join(EngagementTemplate.DropAllBut(new FieldReference("engagement_template_KEY"), new FieldReference("engagement_template_id")),
                        new FieldReference("engagement_template_KEY"))
                .Join(Activity.Restrict(Fields.ActivityMethodKey == 1).DropAllBut(Fields.ActivityKey, Fields.ActivityId),
                        Fields.ActivityKey)
                .DropAllBut(Fields.ClientId, new FieldReference("engagement_template_id"),Fields.ActivityId, Fields.Units, Fields.SheetEntryKey, Fields.SheetDate)
                .Rename(Fields.ClientId,
                        new FieldReference("Client"),
                        new FieldReference("engagement_template_id"),
                        new FieldReference("Engagement"),
                        Fields.ActivityId,
                        new FieldReference("Activity"),
                        Fields.Units,
                        new FieldReference("Hours"));
            Results.Merge(ServiceManager.CurrentDataService.QueryTable("TodaysTime", se));

            // When the user enters time in minutes, Hours is scaled in place and then holds
            // minutes despite its name: 1.5 becomes 90. Null values are left unchanged.
            if (UserPreferences.Instance.TimeEntryMethod == Enumerations.TimeStyle.Minutes)
            {
                var table = Results.Tables["TodaysTime"];
                foreach (DataRow row in table.Rows)
                {
                    if (row["Hours"] != DBNull.Value)
                        row["Hours"] = (decimal) row["Hours"]*60;
                }
            }
        }


        /// <summary>
        /// Performs the actual work of this object on the background thread, if
        /// one is available.
        /// </summary>
        protected override void DoWork()
        {
            // Both tables are removed rather than emptied, so each run rebuilds them with a fresh
            // schema and GetActiveTimers can add its computed columns.
            if (Results.Tables.Contains("TodaysTime"))
            {
                // We are recycling this operation, so we must remove the table first:
                Results.Tables.Remove("TodaysTime");
            }

            if (Results.Tables.Contains("ActiveTimers"))
            {
                Results.Tables.Remove("ActiveTimers");
            }

            GetActiveTimers();
            GetTodaysTime();
        }
        #endregion
    }
}
