/*
 * Wraps data rows as typed models. Most properties read and write one named column of the shared
 * DataSourceRow through the ModelBase GetValue_ and SetValue_ helpers. The task model refuses a
 * null row when it is built from one. The timer model can also be built from a DataSet, taking the
 * first row of its Timer table when there is one. The timer adds two computed readings: a start
 * time labelled as UTC, and an elapsed-seconds value that falls back to a clock calculation from
 * that start time.
 */
using System;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.TimeAndExpenseEntry.Models
{
    /// <summary>
    /// Each property passes its column name as a string to the base helpers, so renaming a column
    /// in the source data means changing the matching string here.
    /// </summary>
    public class TimeEntry_TaskModel : ModelBase
    {
        public TimeEntry_TaskModel(DataRow dr, ICommonDataService dataService) : base(dataService)
        {
            // A null row is refused with ArgumentException before anything is stored, so a model
            // built through this constructor starts out with a source row.
            if (dr == null) throw new ArgumentException("Parameter: dr cannot be null!");
            DataSourceRow = dr;
        }

        /// <summary>
        /// Assigns no source row and passes no data service to the base.
        /// </summary>
        public TimeEntry_TaskModel()
        {
        }

        public int TaskKEY
        {
            get { return GetValue_Int("task_KEY"); }
            set { SetValue_Int("task_KEY", value); }
        }

        public int ProjectKEY
        {
            get { return GetValue_Int("project_KEY"); }
            set { SetValue_Int("project_KEY", value); }
        }

        public int? Engagement_clientKEY
        {
            get { return GetValue_NullableInt("engagement__client_KEY"); }
            set { SetValue_NullableInt("engagement__client_KEY", value); }
        }

        public int CompletionOrder
        {
            get { return GetValue_Int("completion_order"); }
            set { SetValue_Int("completion_order", value); }
        }

        public string Description
        {
            get { return GetValue_String("description"); }
            set { SetValue_String("description", value); }
        }

        public int? ActivityKEY
        {
            get { return GetValue_NullableInt("activity_KEY"); }
            set { SetValue_NullableInt("activity_KEY", value); }
        }

        public int? StaffKEY
        {
            get { return GetValue_NullableInt("staff_KEY"); }
            set { SetValue_NullableInt("staff_KEY", value); }
        }

        public int TrackingDescriptionKEY
        {
            get { return GetValue_Int("tracking_description_KEY"); }
            set { SetValue_Int("tracking_description_KEY", value); }
        }

        public string TrackingDescription_description
        {
            get { return GetValue_String("tracking_description__description"); }
            set { SetValue_String("tracking_description__description", value); }
        }

        public DateTime? TargetStartDate
        {
            get { return GetValue_NullableDateTime("target_start_date"); }
            set { SetValue_NullableDateTime("target_start_date", value); }
        }

        public DateTime? TargetCompleteDate
        {
            get { return GetValue_NullableDateTime("target_complete_date"); }
            set { SetValue_NullableDateTime("target_complete_date", value); }
        }

        public DateTime? ActualStartDate
        {
            get { return GetValue_NullableDateTime("actual_start_date"); }
            set { SetValue_NullableDateTime("actual_start_date", value); }
        }

        public DateTime? ActualCompleteDate
        {
            get { return GetValue_NullableDateTime("actual_complete_date"); }
            set { SetValue_NullableDateTime("actual_complete_date", value); }
        }

        public string Target
        {
            get { return GetValue_String("target"); }
            set { SetValue_String("target", value); }
        }

        public string CompletionEvent
        {
            get { return GetValue_String("completion_event"); }
            set { SetValue_String("completion_event", value); }
        }

        public string Comments
        {
            get { return GetValue_String("comments"); }
            set { SetValue_String("comments", value); }
        }

        public int? TaskTemplateKEY
        {
            get { return GetValue_NullableInt("task_template_KEY"); }
            set { SetValue_NullableInt("task_template_KEY", value); }
        }

        public string SolutionTypeName
        {
            get { return GetValue_String("solution_type_name"); }
            set { SetValue_String("solution_type_name", value); }
        }

        /// <summary>
        /// Reads through the non-nullable DateTime helper, unlike the four target and actual dates
        /// above. Unlike TimerStartUtc in the timer model, it does not mark the result as UTC.
        /// </summary>
        public DateTime CompletionEventRecordedDateUtc
        {
            get { return GetValue_DateTime("completion_event_recorded_date_utc"); }
            set { SetValue_DateTime("completion_event_recorded_date_utc", value); }
        }

        public int TaskNumber
        {
            get { return GetValue_Int("task_number"); }
            set { SetValue_Int("task_number", value); }
        }
    }

    /// <summary>
    /// Unlike the task model, it can be built from a whole DataSet and computes ElapsedSeconds from
    /// the row and the clock.
    /// </summary>
    public class TimeEntry_TimerModel : ModelBase
    {
        public TimeEntry_TimerModel(DataRow dr, ICommonDataService dataService) : base(dataService)
        {
            if (dr == null) throw new ArgumentException("Parameter: dr cannot be null!");
            DataSourceRow = dr;
        }

        /// <summary>
        /// Only the first row of a table named Timer is used. A DataSet without that table, or with
        /// it empty, is accepted without error and leaves DataSourceRow unassigned here.
        /// </summary>
        public TimeEntry_TimerModel(DataSet ds, ICommonDataService dataService) : base(dataService)
        {
            if (ds == null) throw new ArgumentException("Parameter: ds cannot be null!");
            // Contains is checked first because the DataTableCollection name indexer returns null
            // for a missing table, and reading Rows on that null would throw.
            if (ds.Tables.Contains("Timer") && ds.Tables["Timer"].Rows.Count > 0)
                DataSourceRow = ds.Tables["Timer"].Rows[0];
        }

        public TimeEntry_TimerModel()
        {
        }

        public int TimerKEY
        {
            get { return GetValue_Int("timer_KEY"); }
            set { SetValue_Int("timer_KEY", value); }
        }

        public int SheetEntryKEY
        {
            get { return GetValue_Int("sheet_entry_KEY"); }
            set { SetValue_Int("sheet_entry_KEY", value); }
        }

        public DateTime TimerStartUtc
        {
            // SpecifyKind relabels the stored value as UTC without moving its clock time, so a
            // stored 09:00 comes back as 09:00 UTC. The setter writes the value as passed, so a
            // local time set here is read back labelled as UTC.
            get { return DateTime.SpecifyKind(GetValue_DateTime("timer_start_utc"), DateTimeKind.Utc); }
            set { SetValue_DateTime("timer_start_utc", value); }
        }

        public string UserName
        {
            get { return GetValue_String("user_name"); }
            set { SetValue_String("user_name", value); }
        }

        public string IntegrationApplicationName
        {
            get { return GetValue_String("integration_application_name"); }
            set { SetValue_String("integration_application_name", value); }
        }

        /// <summary>
        /// To be used to access the ElapsedSeconds of a Timer
        /// ElapsedSeconds is a dynamic value that is calculated the Database. If, for some reason,
        /// we grab the Timer before the value is calculated we will recalculate the ElapsedSeconds and return that value instead.
        /// </summary>
        public long ElapsedSeconds
        {
            // Returns 0 when there is no row or the column is null, and the column value widened
            // to long when it is nonzero. For 0 it returns the seconds since TimerStartUtc.
            // Example: a start of 10:00:00 UTC and a current time of 10:05:30.6 UTC give 330.6
            // seconds, which Convert.ToInt64 rounds to 331.
            get
            {
                if (DataSourceRow == null) return 0;
                // Field<int?> turns a DBNull column into null, so the next check catches a
                // database NULL as well.
                var es = DataSourceRow.Field<int?>(TimerEntity.ElapsedSeconds);
                if (es == null) return 0;

                // We are treating the value 0 the same as a NULL value. 0 can only be returned
                // if something went wrong with calculating ElapsedSeconds on the database. If somehow we get 0,
                // We can still tell how long it's been since the timer was started by just doing a simple
                // calculation.
                return es == 0 ? Convert.ToInt64((DateTime.UtcNow - TimerStartUtc).TotalSeconds) : Convert.ToInt64(es);
            }
        }
    }
}
