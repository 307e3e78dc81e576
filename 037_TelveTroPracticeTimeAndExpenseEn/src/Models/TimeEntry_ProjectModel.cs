/*
 * Wraps one project DataRow as a model whose properties read and write named columns through the
 * base class's typed GetValue and SetValue helpers, and exposes that project's tasks as a task
 * model list built on first read. TaskView finds the tasks by filtering the "Task" table of the
 * same DataSet on this project's key. It hooks the list's AddingNew event so that an item created
 * through the list gets a fresh Task row already linked to this project. Setting DataSourceRow or
 * ProjectKEY drops the cached list, so the next TaskView read rebuilds it from the current row and
 * key. GetDataPropertyName translates property names into column names for the names it lists.
 */
using System;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.TimeAndExpenseEntry.Models
{
	public class TimeEntry_ProjectModel : ModelBase
	{
		/// <summary>
		/// Rejects a null row with an ArgumentException rather than ArgumentNullException, and
		/// stores the row through the overridden DataSourceRow setter, which also clears any cached
		/// task list.
		/// </summary>
		public TimeEntry_ProjectModel(DataRow dr, ICommonDataService dataService)
			: base(dataService)
		{
			if (dr == null)
			{
				throw new ArgumentException("Parameter: dr cannot be null!");
			}

			this.DataSourceRow = dr;
		}

		/// <summary>
		/// Leaves DataSourceRow unset, so until a row is assigned the simple properties have no row
		/// to read, and TaskView returns an empty list with no AddingNew handler.
		/// </summary>
		public TimeEntry_ProjectModel()
		{

		}

		/// <summary>
		/// Cache behind TaskView; null means the next read rebuilds it, which is how DataSourceRow
		/// and ProjectKEY changes invalidate it.
		/// </summary>
		private ModelList<TimeEntry_TaskModel> _timeEntry_TaskModels;
		public ModelList<TimeEntry_TaskModel> TaskView
		{
			get
			{
				if (_timeEntry_TaskModels == null)
				{
					_timeEntry_TaskModels = new ModelList<TimeEntry_TaskModel>();
					// Only a row whose DataSet holds a "Task" table yields tasks; otherwise the
					// cached list stays empty and unhooked, so items added to it get no Task row
					// from this class. The row's table is assumed to belong to a DataSet, since
					// DataSet is dereferenced here.
					if (this.DataSourceRow != null && this.DataSourceRow.Table.DataSet.Tables.Contains("Task"))
					{
						//find the tasks
						foreach (DataRow dr in this.DataSourceRow.Table.DataSet.Tables["Task"].Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TaskEntity.ProjectKey, this.ProjectKEY)))
						{
							// Each task model shares this model's data service and wraps the
							// matching Task row directly, so edits through it change that
							// DataTable.
							TimeEntry_TaskModel taskModel = new TimeEntry_TaskModel(dr, base.DataService);
							_timeEntry_TaskModels.Add(taskModel);
						}
						
						// Subscribed once per rebuilt list, after the existing rows are loaded; a
						// reset replaces the list, so the new list gets its own subscription.
						_timeEntry_TaskModels.AddingNew += TimeEntry_TaskModels_AddingNew;
					}
				}
				return _timeEntry_TaskModels;
			}
		}

		/// <summary>
		/// Supplies or completes the object the task list is adding: it keeps a TimeEntry_TaskModel
		/// already placed in e.NewObject, or creates one when none was given. A non-null NewObject
		/// of another type makes the cast throw InvalidCastException.
		/// </summary>
		void TimeEntry_TaskModels_AddingNew(object sender, System.ComponentModel.AddingNewEventArgs e)
		{
			TimeEntry_TaskModel timeEntry_TaskModel = (TimeEntry_TaskModel)e.NewObject;
			if (timeEntry_TaskModel == null)
			{
				timeEntry_TaskModel = new TimeEntry_TaskModel();
				e.NewObject = timeEntry_TaskModel;
			}

            // Without a Task table the new model keeps whatever row it had, or none, and nothing
            // is added to the DataSet.
            if (this.DataSourceRow != null && this.DataSourceRow.Table.DataSet.Tables.Contains("Task"))
			{
					// The new row is given to the model first because the project key on the next
					// line is written into that row, and only then is the row added to the table,
					// so it enters the Task table already linked to this project.
					timeEntry_TaskModel.DataSourceRow = this.DataSourceRow.Table.DataSet.Tables["Task"].NewRow();
                    timeEntry_TaskModel.ProjectKEY = this.ProjectKEY;
                    timeEntry_TaskModel.DataSourceRow.Table.Rows.Add(timeEntry_TaskModel.DataSourceRow);
			}
		}

		/// <summary>
		/// Overridden only so that assigning a different row clears the task cache before the base
		/// stores it; the next TaskView read then filters the new row's DataSet.
		/// </summary>
		public override DataRow DataSourceRow
		{
			get
			{
				return base.DataSourceRow;
			}
            set
            {
                this._timeEntry_TaskModels = null;
                base.DataSourceRow = value;
            }
		}

        #region simple properties

        /// <summary>
        /// Changing the key clears the task cache because TaskView selects tasks by this value;
        /// without the reset the list would keep the tasks of the old key.
        /// </summary>
        public int ProjectKEY
        {
            get { return GetValue_Int("project_KEY"); }
            set
            {
                SetValue_Int("project_KEY", value);
                this._timeEntry_TaskModels = null;
            }
        }

        public int ProjectNumber
        {
            get { return GetValue_Int("project_number"); }
            set { SetValue_Int("project_number", value); }
        }

        public string Description
        {
            get { return GetValue_String("description"); }
            set { SetValue_String("description", value); }
        }

        public string LongDescription
        {
            get { return GetValue_String("long_description"); }
            set { SetValue_String("long_description", value); }
        }

        public int EngagementKEY
        {
            get { return GetValue_Int("engagement_KEY"); }
            set { SetValue_Int("engagement_KEY", value); }
        }

		public int? Engagement_clientKEY
		{
			get { return GetValue_NullableInt("engagement__client_KEY"); }
			set { SetValue_NullableInt("engagement__client_KEY", value); }
		}

		public int PriorityKEY
		{
			get { return GetValue_Int("priority_KEY"); }
			set { SetValue_Int("priority_KEY", value); }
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


		public int? Responsible_staffKEY
		{
			get { return GetValue_NullableInt("responsible__staff_KEY"); }
			set { SetValue_NullableInt("responsible__staff_KEY", value); }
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

        public bool BudgetedBasedOnTasks
        {
            get { return GetValue_Bool("budgeted_based_on_tasks"); }
            set { SetValue_Bool("budgeted_based_on_tasks", value); }
        }

        public DateTime? ReceivedDate
        {
            get { return GetValue_NullableDateTime("received_date"); }
            set { SetValue_NullableDateTime("received_date", value); }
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

        public string Comments
        {
            get { return GetValue_String("comments"); }
            set { SetValue_String("comments", value); }
        }

        public int ProjectTemplateKEY
        {
            get { return GetValue_Int("project_template_KEY"); }
            set { SetValue_Int("project_template_KEY", value); }
        }

        /// <summary>
        /// The column name comes from the ProjectEntity constant rather than a literal, so it
        /// tracks that schema definition.
        /// </summary>
        public string ProjectTemplateID
        {
            get { return GetValue_String(ProjectEntity.ProjectTemplateProjectTemplateId); }
            set { SetValue_String(ProjectEntity.ProjectTemplateProjectTemplateId, value); }
        }

		public DateTime OriginalDueDate
		{
            get { return GetValue_DateTime("original_due_date"); }
            set { SetValue_DateTime("original_due_date", value); }
		}

		public DateTime CurrentDueDate
		{
            get { return GetValue_DateTime("current_due_date"); }
            set { SetValue_DateTime("current_due_date", value); }
		}

		public int ExtensionNumber
		{
			get { return GetValue_Int("extension_number"); }
			set { SetValue_Int("extension_number", value); }
		}

		public bool Recurring
		{
			get { return GetValue_Bool("recurring"); }
			set { SetValue_Bool("recurring", value); }
		}

		public string SolutionTypeName
		{
			get { return GetValue_String("solution_type_name"); }
			set { SetValue_String("solution_type_name", value); }
		}

		public DateTime CompletionEventRecordedDateUtc
		{
			get { return GetValue_DateTime("completion_event_recorded_date_utc"); }
			set { SetValue_DateTime("completion_event_recorded_date_utc", value); }
		}
        #endregion simple properties


        /// <summary>
        /// Maps a model property name to the DataRow column behind it, using the same literal
        /// column names the property accessors use, except ProjectKEY, which returns the
        /// ProjectEntity.ProjectKey constant.
        /// </summary>
        public override string GetDataPropertyName(string propertyName)
        {
            switch (propertyName)
            {
                case "ProjectKEY":
                    return ProjectEntity.ProjectKey;
                case "ProjectNumber":
                    return "project_number";
                case "Description":
                    return "description";
                case "LongDescription":
                    return "long_description";
                case "EngagementKEY":
                    return "engagement_KEY";
                case "Engagement_clientKEY":
                    return "engagement__client_KEY";
                case "PriorityKEY":
                    return "priority_KEY";
                case "TrackingDescriptionKEY":
                    return "tracking_description_KEY";
                case "TrackingDescription_description":
                    return "tracking_description__description";
                case "Responsible_staffKEY":
                    return "responsible__staff_KEY";
                case "Target":
                    return "target";
                case "CompletionEvent":
                    return "completion_event";
                case "BudgetBasedTasks":
                    return "budgeted_based_on_tasks";
                case "TargetStartDate":
                    return "target_start_date";
                case "TargetCompleteDate":
                    return "target_complete_date";
                case "ActualStartDate":
                    return "actual_start_date";
                case "ActualCompleteDate":
                    return "actual_complete_date";
                case "Comments":
                    return "comments";
                case "ProjectTemplateKEY":
                    return "project_template_KEY";
                case "OriginalDueDate":
                    return "original_due_date";
                case "CurrentDueDate":
                    return "current_due_date";
                case "ExtensionNumber":
                    return "extension_number";
                case "Recurring":
                    return "recurring";
                case "SolutionTypeName":
                    return "solution_type_name";
                case "CompletionEventRecordedDateUtc":
                    return "completion_event_recorded_date_utc";
                // Any name not listed above yields an empty string rather than null or an
                // exception, so callers must treat an empty result as no column.
                default:
                    return string.Empty;
            }
        }
	}

}
