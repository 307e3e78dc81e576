/*
 * Wraps one row of the Project table as a data-bindable project model built on ProjectTaskModel.
 * Columns are read and written through the GetValue_/SetValue_ helpers, and several base-class
 * values (schedule item key, target dates, priority, description, note) are copied into Project
 * columns as well. Static helpers prepare the DataSet: FillSchema builds its tables,
 * RetrieveProjectDataQueries builds the queries that load it, and BuildProjectModelList wraps
 * every Project row. Tasks is a lazily built cache of TaskModel wrappers over this project's Task
 * rows, kept current by Task table events and released by ClearTasksCache. Budgets, remaining
 * hours and percent complete can be derived from those tasks, and the date methods recompute
 * target dates, task dates and Project_Extension rows from the template and the parent
 * Schedule_Item_Series row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules.Models
{
	/// <summary>
	/// Project model over a DataRow whose DataSet must also hold the related Task,
	/// Project_Extension, Schedule_Item and Schedule_Item_Assignment tables. It also exposes the
	/// edit-multiple-projects and custom-field model interfaces.
	/// </summary>
	public class ProjectModel : ProjectTaskModel, IEditMultipleProjectsModel, IModelBaseWithCustomFields
	{
		#region Cache
		/// <summary>
		/// Lazily built wrappers for this project's Task rows. Null means the cache has not been
		/// built; the Tasks getter fills it and ClearTasksCache disposes the wrappers and sets it
		/// back to null.
		/// </summary>
		private ModelList<TaskModel> _tasks;
		#endregion

		#region Properties (and property name constants)
		/// <summary>
		/// Public property names. PropertyToColumn matches incoming names against these constants
		/// to find the Project column that carries a field error.
		/// </summary>
		public const string ProjectKeyPropertyName = "ProjectKey";
		public const string ProjectNumberPropertyName = "ProjectNumber";
		public const string LongDescriptionPropertyName = "LongDescription";
		public const string EngagementClientClientIdPropertyName = "EngagementClientClientId";
		public const string EngagementTemplateEngagementTemplateIdPropertyName = "EngagementTemplateEngagementTemplateId";
		public const string EngagementClientGalsaVelscriptionPropertyName = "EngagementClientGalsaVelscription";
		public const string PriorityDescriptionPropertyName = "PriorityDescription";
		public const string TrackingDescriptionDescriptionPropertyName = "TrackingDescriptionDescription";
		public const string ResponsibleStaffKeyPropertyName = "ResponsibleStaffKey";
		public const string ResponsibleStaffDescriptionPropertyName = "ResponsibleStaffDescription";
		public const string ResponsibleStaffStaffIdPropertyName = "ResponsibleStaffStaffId";
		public const string DepartmentKeyPropertyName = "DepartmentKey";
		public const string BudgetedHoursPropertyName = "BudgetedHours";
		public const string BudgetedAmountPropertyName = "BudgetedAmount";
		public const string BudgetedAmountIsCalculatedPropertyName = "BudgetedAmountIsCalculated";
		public const string PercentCompletePropertyName = "PercentComplete";
		public const string ReceivedDatePropertyName = "ReceivedDate";
		public const string ActualStartDatePropertyName = "ActualStartDate";
		public const string ActualCompleteDatePropertyName = "ActualCompleteDate";
		public const string ProjectTemplateKeyPropertyName = "ProjectTemplateKey";
		public const string ProjectTemplateProjectTemplateIdPropertyName = "ProjectTemplateProjectTemplateId";
		public const string OriginalDueDatePropertyName = "OriginalDueDate";
		public const string CurrentDueDatePropertyName = "CurrentDueDate";
		public const string ExtensionNumberPropertyName = "ExtensionNumber";
		public const string ExtensionNumberDescriptionPropertyName = "ExtensionNumberDescription";
		public const string IsExtendedPropertyName = "IsExtended";
		public const string TargetPropertyName = "Target";
		public const string CompletionEventPropertyName = "CompletionEvent";
		public const string ExtensionEventPropertyName = "ExtensionEvent";
		public const string BudgetedBasedOnTasksPropertyName = "BudgetedBasedOnTasks";
		public const string EngagementClientKeyPropertyName = "EngagementClientKey";
		public const string SolutionTypeNamePropertyName = "SolutionTypeName";
		public const string RecurringPropertyName = "Recurring";
		public const string PostedActualHoursPropertyName = "PostedActualHours";
		public const string PostedActualAmountPropertyName = "PostedActualAmount";
		public const string TargetStartLocalPropertyName = "TargetStartDateLocal";
		public const string GofileroomWorkflowKeyPropertyName = "GofileroomWorkflowKey";
		#endregion

		#region Constructors
		/// <summary>
		/// Keeps the data service for later use: glossary lookups, the current language, and the
		/// construction of TaskModel wrappers.
		/// </summary>
		public ProjectModel(ICommonDataService dataService)
		{
			DataService = dataService;
		}
		#endregion
		
		#region Methods

		/// <summary>
		/// Prepares a DataSet for project data. ScheduleItemGroupModel.FillMissingSchema runs
		/// first, then each entity adds its tables, then the link and custom-field entities add
		/// theirs. After that, extra columns are added for joined values that have no entity
		/// column, and relations are added last. Call it once per DataSet: DataColumnCollection.Add
		/// throws DuplicateNameException if a column of the same name already exists.
		/// </summary>
		public static void FillSchema(DataSet dataSet, ICommonDataService dataService)
		{
            ScheduleItemGroupModel.FillMissingSchema(dataSet);
			ProjectEntity.Instance.FillSchema(dataSet, false);
            ProjectExtensionEntity.Instance.FillSchema(dataSet, false);
			TaskEntity.Instance.FillSchema(dataSet, false);
			ScheduleItemBudgetRemainingEntryEntity.Instance.FillSchema(dataSet, false);
            ScheduleItemSeriesEntity.Instance.FillSchema(dataSet, false);
			EntityBase.BuildSchema(dataSet, LinksControlData.RequiredEntities);
			CustomValueEntity.Instance.FillSchema(dataSet, false);
			CustomFieldEntity.Instance.FillSchema(dataSet, false);

			// The principal__ client columns hold values from the second, prefixed Client join in
			// DefaultProjectExpression. The department id column is the one read by the
			// DepartmentId property.
			var dataTable = dataSet.Tables["Project"];
			if (dataTable != null)
			{
				dataTable.Columns.Add("principal__client_KEY", typeof (int));
				dataTable.Columns.Add("principal__client_id", typeof (string));
				dataTable.Columns.Add("department__department_id", typeof (string));
			}

			dataTable = dataSet.Tables["Schedule_Item"];
			if (dataTable != null)
			{
				dataTable.Columns.Add("staff_assignment_method__description", typeof (string));
			}

			// Tasks get the same principal__ client columns, which are filled by the prefixed join
			// in DefaultTaskExpression.
			dataTable = dataSet.Tables["Task"];
			if (dataTable != null)
			{
				dataTable.Columns.Add("principal__client_KEY", typeof (int));
				dataTable.Columns.Add("principal__client_id", typeof (string));
			}

			// Relations are added only after every table and extra column exists, so that each
			// relation can find both ends.
			EntityTools.AddRelations(dataService, dataSet);
		}

		/// <summary>
		/// Builds the list of projects based on the supplied data set.
		/// </summary>
		/// <param name="projectData">The data store of the projects.</param>
		/// <returns>Returns a list of project models</returns>
		/// <exception cref="InvalidOperationException">Thrown when there is a required data table missing.</exception>
		public static ModelList<ProjectModel> BuildProjectModelList(DataSet projectData, ICommonDataService dataService)
		{
			// A null DataSet throws. Every required table is checked before any model is created,
			// so a missing table fails the whole call rather than leaving a partial list.
			if (projectData == null) throw new ArgumentNullException("projectData");
			var requiredTables = new [] {"Project", "Project_Extension", "Task", "Project_Extension", "Schedule_Item", "Schedule_Item_Assignment"};
			var tables = projectData.Tables;
			foreach (var requiredTable in requiredTables)
			{
				if (!tables.Contains(requiredTable))
				{
					throw new InvalidOperationException(StringFormatter.Format("This model requires the {0} table to be present in the DataSourceRow's DataSet.", requiredTable));
				}
			}
			var dataTable = projectData.Tables["Project"];
			// Builds one model per Project row, in row order; an empty Project table gives an
			// empty list. In the initializer, DataSourceRow is assigned first, and its setter
			// repeats the table check before MapFromAttributes and RegisterForFieldChanges are
			// set.
			var list = new ModelList<ProjectModel>();
			foreach (DataRow row in dataTable.Rows)
			{
				list.Add(new ProjectModel(dataService) { DataSourceRow = row, MapFromAttributes = true, RegisterForFieldChanges = true });
			}
			return list;
		}

		#endregion

		#region Overrides
		/// <summary>
		/// Only the setter is overridden; the getter is inherited. The row's table must belong to a
		/// DataSet, because its Tables collection is read to confirm that each related table is
		/// present.
		/// </summary>
		public override DataRow DataSourceRow
		{
			set
			{
				if (value == null) throw new ArgumentNullException("value");
				var requiredTables = new[] { "Project", "Project_Extension", "Task", "Project_Extension", "Schedule_Item", "Schedule_Item_Assignment" };
				var tables = value.Table.DataSet.Tables;
				foreach (var requiredTable in requiredTables)
				{
					if (!tables.Contains(requiredTable))
					{
						throw new InvalidOperationException(StringFormatter.Format("This model requires the {0} table to be present in the DataSourceRow's DataSet.", requiredTable));
					}
				}
				
				// The task cache is cleared while base.DataSourceRow still holds the old row. This
				// lets ClearTasksCache detach its handlers from the old DataSet's Task table
				// before the new row replaces it.
				ClearTasksCache();

				base.DataSourceRow = value;
			}
		}
		/// <summary>
		/// Does nothing until Tasks has built the cache. Once it has, this detaches the Task table
		/// handlers, disposes every cached TaskModel, and sets the cache to null, so the next Tasks
		/// read rebuilds it from the current row.
		/// </summary>
		public void ClearTasksCache()
		{
			if (_tasks != null)
			{
				if(base.DataSourceRow != null)
				{
					var dataTable = base.DataSourceRow.Table.DataSet.Tables["Task"];
					if (dataTable != null)
					{
						// The same handler is attached to both events and tells them apart by
						// e.Action, so both must be removed here.
						dataTable.RowDeleted -= _taskTable_RowChanged;
						dataTable.RowChanged -= _taskTable_RowChanged;
					}
				}
				foreach (TaskModel task in _tasks)
					task.Dispose();
				_tasks = null;
			}
		}

		/// <summary>
		/// The base clean-up runs first. The row is then removed from its table through
		/// Rows.Remove, which takes the row out of the table at once instead of marking it Deleted.
		/// </summary>
		public override void RemoveModelData()
		{
			base.RemoveModelData();
			this.DataSourceRow.Table.Rows.Remove(this.DataSourceRow);
		}

		/// <summary>
		/// On explicit disposal, the task cache is released so that the Task table no longer holds
		/// handlers pointing at this model. The base disposal runs last.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				ClearTasksCache();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region Data-Bindable Properties
		/// <summary>
		/// The setter updates the base schedule item key and then this Project row's column. The
		/// getter reads only the Project column.
		/// </summary>
		[FieldPropertyMapping("schedule_item_KEY")]
		public override int ScheduleItemKey
		{
			get { return GetValue_Int(ProjectEntity.ScheduleItemKey); }
			set
			{
				base.ScheduleItemKey = value;
				SetValue_Int(ProjectEntity.ScheduleItemKey, value);
			}
		}

		[FieldPropertyMapping("project_KEY")]
		public int ProjectKey
		{
			get { return GetValue_Int(ProjectEntity.ProjectKey); }
			set { SetValue_Int(ProjectEntity.ProjectKey, value); }
		}

		[FieldPropertyMapping("project_number")]
		public int ProjectNumber
		{
			get { return GetValue_Int(ProjectEntity.ProjectNumber); }
			set { SetValue_Int(ProjectEntity.ProjectNumber, value); }
		}

		[FieldPropertyMapping("long_description")]
		public string LongDescription
		{
			get { return GetValue_String(ProjectEntity.LongDescription); }
			set { SetValue_String(ProjectEntity.LongDescription, value); }
		}

		[FieldPropertyMapping("engagement__client__client_id")]
		public string EngagementClientClientId
		{
			get { return GetValue_String(ProjectEntity.EngagementClientClientId); }
			set { SetValue_String(ProjectEntity.EngagementClientClientId, value); }
		}

		[FieldPropertyMapping("engagement_template__engagement_template_id")]
		public string EngagementTemplateEngagementTemplateId
		{
			get { return GetValue_String(ProjectEntity.EngagementTemplateEngagementTemplateId); }
			set { SetValue_String(ProjectEntity.EngagementTemplateEngagementTemplateId, value); }
		}

		[FieldPropertyMapping("engagement__client__galsavelscription")]
		public string EngagementClientGalsaVelscription
		{
			get { return GetValue_String(ProjectEntity.EngagementClientGalsaVelscription); }
			set { SetValue_String(ProjectEntity.EngagementClientGalsaVelscription, value); }
		}

		[FieldPropertyMapping("priority__description")]
		public string PriorityDescription
		{
			get { return GetValue_String(ProjectEntity.PriorityDescription); }
			set { SetValue_String(ProjectEntity.PriorityDescription, value); }
		}

		[FieldPropertyMapping("tracking_description__description")]
		public override string TrackingDescriptionDescription
		{
			get { return GetValue_String(ProjectEntity.TrackingDescriptionDescription); }
			set { SetValue_String(ProjectEntity.TrackingDescriptionDescription, value); }
		}

		[FieldPropertyMapping("responsible__staff_KEY")]
		public int? ResponsibleStaffKey
		{
			get { return GetValue_NullableInt(ProjectEntity.ResponsibleStaffKey); }
			set { SetValue_NullableInt(ProjectEntity.ResponsibleStaffKey, value); }
		}

		/// <summary>
		/// Has no FieldPropertyMapping attribute and reads an empty string when the column holds no
		/// value. The two primary assigned staff properties below behave the same way.
		/// </summary>
		public string AssignedStaffList
		{
			get
			{
				return GetValue_String(ProjectEntity.AssignedStaffList, String.Empty);
			}
			set
			{
				SetValue_String(ProjectEntity.AssignedStaffList, value);
			}
		}
		[FieldPropertyMapping("assigned__staff__staff_id")]
		public string PrimaryAssignedStaffId
		{
			get
			{
				return GetValue_String(ProjectEntity.AssignedStaffStaffId, String.Empty);
			}
			set
			{
				SetValue_String(ProjectEntity.AssignedStaffStaffId, value);
			}
		}
		[FieldPropertyMapping("assigned__staff__description")]
		public string PrimaryAssignedStaff
		{
			get
			{
				return GetValue_String(ProjectEntity.AssignedStaffDescription, String.Empty);
			}
			set
			{
				SetValue_String(ProjectEntity.AssignedStaffDescription, value);
			}
		}

		[FieldPropertyMapping("responsible__staff__description")]
		public string ResponsibleStaffDescription
		{
			get { return GetValue_String(ProjectEntity.ResponsibleStaffDescription); }
			set { SetValue_String(ProjectEntity.ResponsibleStaffDescription, value); }
		}

		[FieldPropertyMapping("responsible__staff__staff_id")]
		public string ResponsibleStaffStaffId
		{
			get { return GetValue_String(ProjectEntity.ResponsibleStaffStaffId); }
			set { SetValue_String(ProjectEntity.ResponsibleStaffStaffId, value); }
		}

		[FieldPropertyMapping("department_KEY")]
		public int? DepartmentKey
		{
			get { return GetValue_NullableInt(ProjectEntity.DepartmentKey); }
			set { SetValue_NullableInt(ProjectEntity.DepartmentKey, value); }
		}

		/// <summary>
		/// Uses the department__department_id column that FillSchema adds by name; ProjectEntity
		/// has no constant for it.
		/// </summary>
		public string DepartmentId
		{
			get { return GetValue_String("department__department_id", String.Empty); }
			set { SetValue_String("department__department_id", value); }
		}

		/// <summary>
		/// When BudgetedBasedOnTasks is set, the getter ignores the stored column and sums the
		/// tasks' budgeted amounts; for tasks of 100 and 250.5 it returns 350.5, and with no tasks
		/// it returns 0. The setter always writes the column, whichever mode is active.
		/// </summary>
		[FieldPropertyMapping("budgeted_amount")]
		public override decimal BudgetedAmount
		{
			get
			{
				return BudgetedBasedOnTasks
				           ? Tasks.Sum(taskModel => taskModel.BudgetedAmount)
				           : GetValue_Decimal(ProjectEntity.BudgetedAmount);
			}
			set { SetValue_Decimal(ProjectEntity.BudgetedAmount, value); }
		}

		[FieldPropertyMapping("budgeted_amount_variance")]
		public override decimal BudgetedAmountVariance
		{
			get { return GetValue_Decimal(ProjectEntity.BudgetedAmountVariance); }
			set { SetValue_Decimal(ProjectEntity.BudgetedAmountVariance, value); }
		}

		[FieldPropertyMapping("budgeted_hours_variance")]
		public override decimal BudgetedHoursVariance
		{
			get { return GetValue_Decimal(ProjectEntity.BudgetedHoursVariance); }
			set { SetValue_Decimal(ProjectEntity.BudgetedHoursVariance, value); }
		}

		[FieldPropertyMapping("budgeted_amount_is_calculated")]
		public override bool BudgetedAmountIsCalculated
		{
			get { return GetValue_Bool(ProjectEntity.BudgetedAmountIsCalculated); }
			set { SetValue_Bool(ProjectEntity.BudgetedAmountIsCalculated, value); }
		}

		/// <summary>
		/// Holds a fraction, as produced by CalculatedPercentComplete, and is stored rounded to the
		/// column's scale.
		/// </summary>
		[FieldPropertyMapping("percent_complete")]
		public decimal PercentComplete
		{
			get { return GetValue_Decimal(ProjectEntity.PercentComplete); }
			// Re-setting the current value returns at once. Otherwise the value is stored rounded.
			// The override flag is raised only when the rounded value differs from the rounded
			// calculated value: with scale 2 and a calculated 0.3333, setting 0.33 leaves the flag
			// alone, while setting 0.5 sets it. This setter never clears the flag.
			set
			{
				if (value == PercentComplete)
					return;

				int scale = ProjectEntity.PercentComplete.Scale;

				SetValue_Decimal(ProjectEntity.PercentComplete, value, true, scale);

				if (TelveTro.Common.MathTools.Round(value, scale) != TelveTro.Common.MathTools.Round(CalculatedPercentComplete, scale))
					PercentCompleteIsOverridden = true;
			}
		}

		[FieldPropertyMapping("percent_complete_is_overridden")]
		public bool PercentCompleteIsOverridden
		{
			get { return GetValue_Bool(ProjectEntity.PercentCompleteIsOverridden); }
			// Clearing the flag writes the calculated fraction back into PercentComplete. That
			// value equals the calculation after rounding, so the PercentComplete setter does not
			// raise the flag again. Setting the flag to true leaves the stored percentage as it
			// is.
			set
			{
				if (value == PercentCompleteIsOverridden)
					return;

				SetValue_Bool(ProjectEntity.PercentCompleteIsOverridden, value);

				if (value == false)
					PercentComplete = CalculatedPercentComplete;
			}
		}

		/// <summary>
		/// Computes actual / (actual + remaining) from live actual hours and remaining hours. For
		/// 30 actual and 10 remaining hours it gives 0.75. No actual hours gives 0, and positive
		/// actual hours with no remaining hours gives 1, so the division only runs when both values
		/// are positive.
		/// </summary>
		public decimal CalculatedPercentComplete
		{
			get
			{
				decimal actual = LiveActualHours;

				if (actual <= decimal.Zero)
					return decimal.Zero;

				decimal remaining = RemainingHours;

				if (remaining <= decimal.Zero)
					return decimal.One;

				return actual / (actual + remaining);
			}
		}

		[FieldPropertyMapping("received_date")]
		public DateTime? ReceivedDate
		{
			get { return GetValue_NullableDateTime(ProjectEntity.ReceivedDate); }
			set
			{
				// Writes only on a real change, so assigning the same date does not mark the row
				// as changed.
				if (ReceivedDate != value)
				{
					SetValue_NullableDateTime(ProjectEntity.ReceivedDate, value);
				}
			}
		}

		[FieldPropertyMapping("actual_start_date")]
		public override DateTime? ActualStartDate
		{
			get { return GetValue_NullableDateTime(ProjectEntity.ActualStartDate); }
			set
			{
				// On a real change, the column is written first and TrackingDependency is notified
				// afterwards, so the dependency sees the new start date. The complete-date setter
				// below follows the same order.
				if (ActualStartDate != value)
				{
					SetValue_NullableDateTime(ProjectEntity.ActualStartDate, value);
					TrackingDependency.OnActualStartDateChanged(this);
				}
			}
		}

		[FieldPropertyMapping("actual_complete_date")]
		public override DateTime? ActualCompleteDate
		{
			get { return GetValue_NullableDateTime(ProjectEntity.ActualCompleteDate); }
			set
			{
				if (ActualCompleteDate != value)
				{
					SetValue_NullableDateTime(ProjectEntity.ActualCompleteDate, value);
					TrackingDependency.OnActualCompleteDateChanged(this);
				}
			}
		}

		[FieldPropertyMapping("project_template_KEY")]
		public int? ProjectTemplateKey
		{
			get { return GetValue_NullableInt(ProjectEntity.ProjectTemplateKey); }
			set { SetValue_NullableInt(ProjectEntity.ProjectTemplateKey, value); }
		}

		[FieldPropertyMapping("project_template__project_template_id")]
		public string ProjectTemplateProjectTemplateId
		{
			get { return GetValue_String(ProjectEntity.ProjectTemplateProjectTemplateId); }
			set { SetValue_String(ProjectEntity.ProjectTemplateProjectTemplateId, value); }
		}

		[FieldPropertyMapping("original_due_date")]
		public DateTime? OriginalDueDate
		{
			get { return GetValue_NullableDateTime(ProjectEntity.OriginalDueDate); }
			set { SetValue_NullableDateTime(ProjectEntity.OriginalDueDate, value); }
		}

		/// <summary>
		/// The getter does not read the Project column. It converts the schedule item's exclusive
		/// UTC due date to an inclusive date, taking the all-day flag into account.
		/// </summary>
		[FieldPropertyMapping("current_due_date")]
		public override DateTime? CurrentDueDate
		{
			get { return ScheduleItemDateInfo.ToInclusive(ScheduleItemModel.CurrentDueDateExclusiveUtc, ScheduleItemModel.IsAllDayEvent); }
			set
			{
				// The incoming value is passed through ChangeKind to UTC before the comparison.
				// Equals is used for the comparison, so null on either side is handled.
				value = value.ChangeKind(DateTimeKind.Utc);

				if (!Equals(CurrentDueDate, value))
				{
					// When ToExclusive yields null, the schedule item's due date is left as it
					// was, but the Project column is still written below.
					var exclusive = ScheduleItemDateInfo.ToExclusive(value, ScheduleItemModel.IsAllDayEvent);

					if (exclusive != null)
					{
						// Always update the schedule item value.
						ScheduleItemModel.CurrentDueDateExclusiveUtc = exclusive.Value;
					}

					SetValue_NullableDateTime(ProjectEntity.CurrentDueDate, value);

					// Only a non-null due date is pushed to every task. Reading Tasks here builds
					// the task cache if it has not been built yet.
					if (value != null)
					{
						// Update task due dates
						foreach (var task in Tasks)
							task.CurrentDueDate = value;
					}
				}
			}
		}

		[FieldPropertyMapping("extension_number")]
		public int ExtensionNumber
		{
			get { return GetValue_Int(ProjectEntity.ExtensionNumber); }
			// Keeps IsExtended in step with the number: 0 clears the flag and any other value sets
			// it. UpdateCachedData instead sets the flag only when the number is greater than 0.
			set
			{
				SetValue_Int(ProjectEntity.ExtensionNumber, value);
				IsExtended = value != 0;
			}
		}

		[FieldPropertyMapping("is_extended")]
		public bool IsExtended
		{
			get { return GetValue_Bool(ProjectEntity.IsExtended); }
			set { SetValue_Bool(ProjectEntity.IsExtended, value); }
		}

		[FieldPropertyMapping("is_over_budgeted_hours")]
		public override bool IsOverBudgetedHours
		{
			get { return GetValue_Bool(ProjectEntity.IsOverBudgetedHours); }
			set { SetValue_Bool(ProjectEntity.IsOverBudgetedHours, value); }
		}

		[FieldPropertyMapping("is_over_budgeted_amount")]
		public override bool IsOverBudgetedAmount
		{
			get { return GetValue_Bool(ProjectEntity.IsOverBudgetedAmount); }
			set { SetValue_Bool(ProjectEntity.IsOverBudgetedAmount, value); }
		}

		/// <summary>
		/// The getter returns the inherited ClientKey. The setter updates ClientKey and the Project
		/// column together, so the two stay the same.
		/// </summary>
		[FieldPropertyMapping("engagement__client_KEY")]
		public int? EngagementClientKey
		{
			get { return ClientKey; }
			set
			{
				ClientKey = value;
				SetValue_NullableInt(ProjectEntity.EngagementClientKey, value);
			}
		}

		[FieldPropertyMapping("target")]
		public string Target
		{
			get { return GetValue_String(ProjectEntity.Target); }
			set { SetValue_String(ProjectEntity.Target, value); }
		}

		[FieldPropertyMapping("completion_event")]
		public string CompletionEvent
		{
			get { return GetValue_String(ProjectEntity.CompletionEvent); }
			set { SetValue_String(ProjectEntity.CompletionEvent, value); }
		}

		[FieldPropertyMapping("completion_event_recorded_date_utc")]
		public DateTime? CompletionEventRecordedDateUtc
		{
			get { return GetValue_NullableDateTime(ProjectEntity.CompletionEventRecordedDateUtc); }
			set { SetValue_NullableDateTime(ProjectEntity.CompletionEventRecordedDateUtc, value); }
		}

		[FieldPropertyMapping("extension_event")]
		public string ExtensionEvent
		{
			get { return GetValue_String(ProjectEntity.ExtensionEvent); }
			set { SetValue_String(ProjectEntity.ExtensionEvent, value); }
		}

		[FieldPropertyMapping("budgeted_based_on_tasks")]
		public bool BudgetedBasedOnTasks
		{
			get { return GetValue_Bool(ProjectEntity.BudgetedBasedOnTasks); }
			set { SetValue_Bool(ProjectEntity.BudgetedBasedOnTasks, value); }
		}

		[FieldPropertyMapping("solution_type_name")]
		public string SolutionTypeName
		{
			get { return GetValue_String(ProjectEntity.SolutionTypeName); }
			set { SetValue_String(ProjectEntity.SolutionTypeName, value); }
		}

		[FieldPropertyMapping("posted_actual_hours")]
		public override decimal PostedActualHours
		{
			get { return GetValue_Decimal(ProjectEntity.PostedActualHours); }
			set { SetValue_Decimal(ProjectEntity.PostedActualHours, value); }
		}

		[FieldPropertyMapping("posted_actual_amount")]
		public override decimal PostedActualAmount
		{
			get { return GetValue_Decimal(ProjectEntity.PostedActualAmount); }
			set { SetValue_Decimal(ProjectEntity.PostedActualAmount, value); }
		}


		[FieldPropertyMapping("live_actual_hours")]
		public override decimal LiveActualHours
		{
			get { return GetValue_Decimal(ProjectEntity.LiveActualHours); }
			set { SetValue_Decimal(ProjectEntity.LiveActualHours, value); }
		}

		[FieldPropertyMapping("live_actual_amount")]
		public override decimal LiveActualAmount
		{
			get { return GetValue_Decimal(ProjectEntity.LiveActualAmount); }
			set { SetValue_Decimal(ProjectEntity.LiveActualAmount, value); }
		}

		public override bool HasRemainingHoursEntries
		{
			get
			{
				return GetValue_Bool(ProjectEntity.HasRemainingHoursEntries);
			}
			set
			{
				SetValue_Bool(ProjectEntity.HasRemainingHoursEntries, value);
			}
		}
		
		#endregion

		#region Non-Data-Bindable Properties
		/// <summary>
		/// Hidden from data binding and property grids. The first read builds the cache; later
		/// reads return the same list until ClearTasksCache resets it.
		/// </summary>
		[Bindable(false), Browsable(false)]
		public ModelList<TaskModel> Tasks
		{
			get
			{
				if (_tasks == null)
				{
					DataTable dataTable;
					// When there is no row, or no Task table, the cache becomes an empty list with
					// no event handlers, so it will not pick up Task rows added later.
					if (DataSourceRow == null || (dataTable = DataSourceRow.Table.DataSet.Tables["Task"]) == null)
					{
						_tasks = new ModelList<TaskModel>();
					}
					else
					{
						// Selects the Task rows whose project key column equals this project's
						// key. The filter string is built with DataSetExpressionFormatter.
						DataRow[] taskDataRows = dataTable.Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TaskEntity.ProjectKey, ProjectKey));
						_tasks = new ModelList<TaskModel>();
						foreach (DataRow taskDataRow in taskDataRows)
						{
							TaskModel task = new TaskModel(base.DataService);
							task.DataSourceRow = taskDataRow;
							_tasks.Add(task);
						}
						// The handlers are attached only after the initial fill, so the rows
						// wrapped above are not added a second time. From then on, added and
						// deleted Task rows keep the cache current.
						dataTable.RowDeleted += _taskTable_RowChanged;
						dataTable.RowChanged += _taskTable_RowChanged;
					}
				}
				return _tasks;
			}
		}

		[Bindable(false), Browsable(false)]
		public static Expression DefaultProjectExpression
		{
			get
			{
				// Project joined to Client on EngagementClientKey, with Client cut down to four
				// fields and ClientKey renamed to match the join field. A second Client join, cut
				// to key and id and given the principal__ prefix, is made on PrincipalClientKey.
				// That field only exists after the first join, so the joins must stay in this
				// order.
				return Entities.Project
					.Join(Entities.Client
							                      .DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.PrincipalClientKey, Fields.Complexity)
							                      .Rename(Fields.ClientKey, Fields.EngagementClientKey), Fields.EngagementClientKey)
					.Join(Entities.Client
							      .DropAllBut(Fields.ClientKey, Fields.ClientId)
							      .Prefix(String.Empty, "principal__"), Fields.PrincipalClientKey);
			}
		}

		[Bindable(false), Browsable(false)]
		public static Expression DefaultTaskExpression
		{
			get
			{	
				// Task extended with ClientKey from EngagementClientKey, joined to Client on that
				// key to bring in PrincipalClientKey, then joined again to a principal__-prefixed
				// Client. Unlike the project expression, this one does not keep Complexity.
				return Entities.Task
					.Extend(Fields.ClientKey, Fields.EngagementClientKey)
					.Join(Entities.Client
							      .DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.PrincipalClientKey), Fields.ClientKey)
					.Join(Entities.Client
							      .DropAllBut(Fields.ClientKey, Fields.ClientId)
							      .Prefix(String.Empty, "principal__"), Fields.PrincipalClientKey);
			}
		}
		#endregion

		/// <summary>
		/// Custom field values for a project are keyed by its schedule item key.
		/// </summary>
		public override int? CustomValueRowKey
		{
			get { return ScheduleItemKey; }
		}

		public override DateTime? TargetStartDateUtc
		{
			get { return base.TargetStartDateUtc; }
			// Each target-date setter assigns the base property first and then writes the Project
			// column. The Local setters below copy the base's UTC value into the column after the
			// base has stored it, so the column always holds the UTC form.
			set
			{
				base.TargetStartDateUtc = value;
				SetValue_NullableDateTime(ProjectEntity.TargetStartDate, value);
			}
		}

		public override DateTime? TargetCompleteDateUtc
		{
			get { return base.TargetCompleteDateUtc; }
			set
			{
				base.TargetCompleteDateUtc = value;
				SetValue_NullableDateTime(ProjectEntity.TargetCompleteDate, base.TargetCompleteDateUtc);
			}
		}

		public override DateTime? TargetStartDateLocal
		{
			get { return base.TargetStartDateLocal; }
			set
			{
				base.TargetStartDateLocal = value;
				SetValue_NullableDateTime(ProjectEntity.TargetStartDate, base.TargetStartDateUtc);
			}
		}
		public int? GofileroomWorkflowKey
		{
			get { return GetValue_NullableInt(GofileroomWorkflowEntity.GofileroomWorkflowKey); }
			set
			{
				SetValue_NullableInt(GofileroomWorkflowEntity.GofileroomWorkflowKey, value);
			}
		}

		public override DateTime? TargetCompleteDateExclusiveLocal
		{
			get { return base.TargetCompleteDateExclusiveLocal; }
			set
			{
				base.TargetCompleteDateExclusiveLocal = value;
				SetValue_NullableDateTime(ProjectEntity.TargetCompleteDate, base.TargetCompleteDateUtc);
			}
		}

		public override decimal BudgetedHours
		{
			get
			{
				// Like BudgetedAmount, the getter sums the task values when BudgetedBasedOnTasks
				// is set and otherwise returns the base value. The setter writes the Project
				// column and then the base.
				return BudgetedBasedOnTasks
						   ? Tasks.Sum(taskModel => taskModel.BudgetedHours)
					       : base.BudgetedHours;
			}
			set
			{
				SetValue_Decimal(ProjectEntity.BudgetedHours, value);
				base.BudgetedHours = value;
			}
		}

		[FieldPropertyMapping("description")]
		public override string Description
		{
			get { return base.Description; }
			set
			{
				SetValue_String(ProjectEntity.Description, value);
				base.Description = value;
			}
		}

		/// <summary>
		/// Follows the schedule item row's FK_Schedule_Item__Schedule_Item_Series relation. With no
		/// series row the result is empty. Otherwise the stored recurrence method key is cast to
		/// RecurrenceMethod, described in the current language, and passed through the glossary
		/// translation.
		/// </summary>
		public string RecurrenceMethodDescription
		{
			get
			{
				DataRow scheduleItemSeriesRow = ScheduleItemModel.DataSourceRow.GetParentRow("FK_Schedule_Item__Schedule_Item_Series");
				if (scheduleItemSeriesRow != null)
				{
					return base.DataService.GetGlossaryTerms().Translate(EnumerationExtensions.GetDescription(base.DataService.LanguageProvider.Language, (RecurrenceMethod)(int)scheduleItemSeriesRow[ScheduleItemSeriesEntity.RecurrenceMethodKey]));
				}
				else
				{
					return String.Empty;
				}
			}
		}

		public override int PriorityKey
		{
			get { return base.PriorityKey; }
			set
			{
				SetValue_Int(ProjectEntity.PriorityKey, value);
				base.PriorityKey = value;
			}
		}

		public override int? EngagementKey
		{
			get { return base.EngagementKey; }
			set
			{
				SetValue_NullableInt(ProjectEntity.EngagementKey, value);
				base.EngagementKey = value;
			}
		}

		/// <summary>
		/// Only the setter is overridden; the getter is inherited. On a real change it writes the
		/// column and the base, notifies TrackingDependency, and then closes this project's tasks.
		/// NoCharge closes them with no date and WrittenOff closes them with ActualCompleteDate;
		/// any other value leaves the tasks alone.
		/// </summary>
		public override int? TrackingDescriptionKey
		{
			set
			{
				if (TrackingDescriptionKey != value)
				{
					SetValue_NullableInt(ProjectEntity.TrackingDescriptionKey, value);
					base.TrackingDescriptionKey = value;
					
					TrackingDependency.OnTrackingDescriptionKeyChanged(base.DataService, this);

					if(value != null)
					{
						Enumerations.TrackingDescription trackingDescription = (Enumerations.TrackingDescription)value.Value;
						
						if (trackingDescription == Enumerations.TrackingDescription.NoCharge)
						{
							Task.CloseTasks(base.DataService, DataSourceRow.Table.DataSet, ProjectKey, trackingDescription, null);
						}
						else if (trackingDescription == Enumerations.TrackingDescription.WrittenOff)
						{
							Task.CloseTasks(base.DataService, DataSourceRow.Table.DataSet, ProjectKey, trackingDescription, ActualCompleteDate);
						}
					}
				}
			}
		}

		/// <summary>
		/// The schedule item note is stored in the Project row's Comments column as well as in the
		/// base.
		/// </summary>
		public override string ScheduleItemNote
		{
			get { return base.ScheduleItemNote; }
			set
			{
				SetValue_String(ProjectEntity.Comments, value);
				base.ScheduleItemNote = value;
			}
		}

		/// <summary>
		/// Reads and writes the RemainingHours column. After each write, PercentComplete is
		/// recalculated unless the user has overridden it.
		/// </summary>
		public override decimal RemainingHoursResolved
		{
			get { return GetValue_Decimal(ProjectEntity.RemainingHours); }
			protected set
			{
				SetValue_Decimal(ProjectEntity.RemainingHours, value);
				if(!PercentCompleteIsOverridden)
					PercentComplete = CalculatedPercentComplete;
			}
		}

		#region Errors
		/// <summary>
		/// Maps the property name to a Project column and returns that column's error, which may be
		/// an empty string. Names with no mapping, or whose column is not in the table, fall back
		/// to the base indexer.
		/// </summary>
		public override string this[string propertyName]
		{
			get
			{
				var row = DataSourceRow;
				if (row != null)
				{
					var column = PropertyToColumn(propertyName);
					if (column.Length > 0 && row.Table.Columns.Contains(column))
					{
						return row.GetColumnError(column);
					}
				}
				return base[propertyName];
			}
		}

		/// <summary>
		/// Returns the first error found, checking the row error, then the base error, then the
		/// first task with an error. The row must be set, and reading Tasks here builds the task
		/// cache.
		/// </summary>
		public override string Error
		{
			get
			{
				var error = DataSourceRow.RowError;
				if (error.Length <= 0)
				{
					error = base.Error;
				}
				
				if(String.IsNullOrEmpty(error))
				{
					foreach(TaskModel task in Tasks)
					{
						if(!String.IsNullOrEmpty(task.Error))
						{
							error = task.Error;
							break;
						}
					}
				}
				
				return error;
			}
		}

		/// <summary>
		/// Covers this class's constants and two inherited ones, the tracking description key and
		/// the schedule item key. An empty string means the name has no column.
		/// </summary>
		private static string PropertyToColumn(string property)
		{
			switch (property)
			{
				case ProjectKeyPropertyName:
					return ProjectEntity.ProjectKey;
				case ProjectNumberPropertyName:
					return ProjectEntity.ProjectNumber;
				case LongDescriptionPropertyName:
					return ProjectEntity.LongDescription;
				case EngagementTemplateEngagementTemplateIdPropertyName:
					return ProjectEntity.EngagementTemplateEngagementTemplateId;
				case EngagementClientClientIdPropertyName:
					return ProjectEntity.EngagementClientClientId;
				case EngagementClientGalsaVelscriptionPropertyName:
					return ProjectEntity.EngagementClientGalsaVelscription;
				case PriorityDescriptionPropertyName:
					return ProjectEntity.PriorityDescription;
				case TrackingDescriptionKeyPropertyName:
					return ProjectEntity.TrackingDescriptionKey;
				case TrackingDescriptionDescriptionPropertyName:
					return ProjectEntity.TrackingDescriptionDescription;
				case ResponsibleStaffKeyPropertyName:
					return ProjectEntity.ResponsibleStaffKey;
				case ResponsibleStaffDescriptionPropertyName:
					return ProjectEntity.ResponsibleStaffDescription;
				case ResponsibleStaffStaffIdPropertyName:
					return ProjectEntity.ResponsibleStaffStaffId;
				case DepartmentKeyPropertyName:
					return ProjectEntity.DepartmentKey;
				case BudgetedHoursPropertyName:
					return ProjectEntity.BudgetedHours;
				case BudgetedAmountPropertyName:
					return ProjectEntity.BudgetedAmount;
				case BudgetedAmountIsCalculatedPropertyName:
					return ProjectEntity.BudgetedAmountIsCalculated;
				case PercentCompletePropertyName:
					return ProjectEntity.PercentComplete;
				case ReceivedDatePropertyName:
					return ProjectEntity.ReceivedDate;
				case ActualStartDatePropertyName:
					return ProjectEntity.ActualStartDate;
				case ActualCompleteDatePropertyName:
					return ProjectEntity.ActualCompleteDate;
				case ProjectTemplateKeyPropertyName:
					return ProjectEntity.ProjectTemplateKey;
				case ProjectTemplateProjectTemplateIdPropertyName:
					return ProjectEntity.ProjectTemplateProjectTemplateId;
				case OriginalDueDatePropertyName:
					return ProjectEntity.OriginalDueDate;
				case CurrentDueDatePropertyName:
					return ProjectEntity.CurrentDueDate;
				case ExtensionNumberPropertyName:
					return ProjectEntity.ExtensionNumber;
				case IsExtendedPropertyName:
					return ProjectEntity.IsExtended;
				case TargetPropertyName:
					return ProjectEntity.Target;
				case CompletionEventPropertyName:
					return ProjectEntity.CompletionEvent;
				case ExtensionEventPropertyName:
					return ProjectEntity.ExtensionEvent;
				case BudgetedBasedOnTasksPropertyName:
					return ProjectEntity.BudgetedBasedOnTasks;
				case EngagementClientKeyPropertyName:
					return ProjectEntity.EngagementClientKey;
				case SolutionTypeNamePropertyName:
					return ProjectEntity.SolutionTypeName;
				case PostedActualHoursPropertyName:
					return ProjectEntity.PostedActualHours;
				case PostedActualAmountPropertyName:
					return ProjectEntity.PostedActualAmount;
				case ScheduleItemKeyPropertyName:
					return ProjectEntity.ScheduleItemKey;
				case GofileroomWorkflowKeyPropertyName:
					return ProjectEntity.GofileroomWorkflowKey;
				default:
					return String.Empty;
			}
		}

		/// <summary>
		/// Runs the date checks and returns false at the first one that fails.
		/// </summary>
		public bool Validate()
		{
			if (!ValidateDates())
				return false;

			return true;
		}

		/// <summary>
		/// The target dates are checked through the schedule item model only when one of the
		/// schedule item's target UTC columns has been modified.
		/// </summary>
		private bool ValidateDates()
		{
			var targetStartDateUtcChanged = ScheduleItemModel.DataSourceRow.IsModified(ScheduleItemEntity.TargetStartDateUtc);
			var targetCompleteDateUtcChanged = ScheduleItemModel.DataSourceRow.IsModified(ScheduleItemEntity.TargetCompleteDateUtc);
			if((targetStartDateUtcChanged || targetCompleteDateUtcChanged))
			{
				if(!ScheduleItemModel.ValidateTargetDates())
					return false;
			}

			// The actual dates are checked only when one of them has been edited and both are set.
			// A start date later than the complete date writes a row-level error, with no property
			// name, built from the two column captions; equal dates pass.
			if (DataSourceRow.IsModified(ProjectEntity.ActualStartDate) || DataSourceRow.IsModified(ProjectEntity.ActualCompleteDate))
			{
				if (ActualStartDate != null)
				{
					if (ActualCompleteDate != null)
					{
						if (ActualStartDate.Value.CompareTo(ActualCompleteDate.Value) > 0)
						{
							ScheduleItemGroupModel.WriteError(DataSourceRow, String.Empty,
								StringFormatter.Format(PracticeSchemaStrings.ErrorMessage_ValidateLessOrEqualError(DataService.LanguageProvider.Language),
								DataSourceRow.Table.Columns[ProjectEntity.ActualStartDate].Caption, DataSourceRow.Table.Columns[ProjectEntity.ActualCompleteDate].Caption)
							);
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Stops at the first task whose target dates fail when checked against this project.
		/// </summary>
		public bool ValidateTaskTargetDates()
		{
			foreach (TaskModel task in Tasks)
			{
				if (!task.ValidateTargetDates(this, true))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Runs only when the schedule item's tracking description key has been modified. A
		/// mismatch is written as an error on the tracking description key column.
		/// </summary>
		public bool ValidateTrackingDescriptions()
		{
			if (ScheduleItemModel.DataSourceRow.IsModified(ScheduleItemEntity.TrackingDescriptionKey))
			{
				string error = CheckTrackingDescriptionsMismatchError();

				if (!String.IsNullOrEmpty(error))
				{
					WriteError(ProjectEntity.TrackingDescriptionKey, error);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Reports an error when the project is open and every task is closed. The Count check is
		/// needed because All returns true for an empty list, and a project with no tasks must not
		/// be flagged. The message uses the glossary's singular terms for project and task.
		/// </summary>
		public string CheckTrackingDescriptionsMismatchError()
		{
			if(TrackingDescriptionKey.IsOpen() && Tasks.Count > 0 && Tasks.All(t => !t.TrackingDescriptionKey.IsOpen()))
			{
				GlossaryTerms glossaryTerms = DataService.GetGlossaryTerms();
		        return StringFormatter.Format(PracticeSchemaStrings.ProjectModel_ProjectOpenTrackingDescriptionMismatchErrorMessage(DataService.LanguageProvider.Language), glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Singular, glossaryTerms.GetGlossaryTerm(CustomTerm.Task).Singular);
			}
			return String.Empty;
		}

		public void WriteError(string propertyName, string errorMessage)
		{
			ScheduleItemGroupModel.WriteError(DataSourceRow, propertyName, errorMessage);
		}
		#endregion

		/// <summary>
		/// A template key that has a value loads that template's extension rows, sorted by
		/// extension number; with no template key, no rows are used.
		/// Project.GenerateProjectExtensions then writes the generated rows into the supplied
		/// table.
		/// </summary>
		public void CreateProjectExtensions(IDataService dataService, DateTime? nextDueDate, DateTime? nextOriginalDueDate, bool mustOccurOnWeekdays, DataTable projectExtensionTable)
		{
			var projectKey = ProjectKey;
			var projectTemplateKey = ProjectTemplateKey;

			DataRow[] projectTemplateExtensionsRows;

			if (projectTemplateKey is int)
			{
				const string ProjectTemplateExtensionTableName = "Project_Template_Extension";

				var results = dataService.GetByKey(ProjectTemplateExtensionTableName, ProjectTemplateExtensionEntity.ProjectTemplateKey, (int)projectTemplateKey)
				                         .Tables[ProjectTemplateExtensionTableName];
				projectTemplateExtensionsRows = results.Select(String.Empty, ProjectTemplateExtensionEntity.ExtensionNumber);
			}
			else
			{
				projectTemplateExtensionsRows = new DataRow[0];
			}

			Project.GenerateProjectExtensions(projectExtensionTable, projectTemplateExtensionsRows, projectKey, mustOccurOnWeekdays, nextDueDate, nextOriginalDueDate);
		}

		/// <summary>
		/// Marks every existing extension row of this project as deleted and then regenerates the
		/// rows from the template with the new dates.
		/// </summary>
		public void UpdateProjectExtensions(IDataService dataService, DateTime? nextDueDate, DateTime? nextOriginalDueDate, bool mustOccurOnWeekdays)
		{
			string filter = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectExtensionEntity.ProjectKey, ProjectKey);
			var projectExtensionTable = this.DataSourceRow.Table.DataSet.Tables["Project_Extension"];

			foreach (var projectExtensionRow in projectExtensionTable.Select(filter))
			{
				projectExtensionRow.Delete();
				projectExtensionRow.EndEdit();
			}

			CreateProjectExtensions(dataService, nextDueDate, nextOriginalDueDate, mustOccurOnWeekdays, projectExtensionTable);
		}


		/// <summary>
		/// Each of the two target dates changes only when its method in the series row matches the
		/// requested one, and only when overwriteExisting is true or the date is still empty. The
		/// new date comes from the current due date or received date plus the series month and day
		/// values. EndEdit then commits the row.
		/// </summary>
		private void UpdateProjectDates(TargetDateMethod targetDateMethod, DataRow scheduleItemSeriesRow, bool overwriteExisting, bool mustOccurOnWeekdays)
		{
			TargetDateMethod targetStartDateMethod = (TargetDateMethod)(int)scheduleItemSeriesRow[ScheduleItemSeriesEntity.StartTargetDateMethodKey];
			if (targetDateMethod == targetStartDateMethod && (overwriteExisting || TargetStartDateUtc == null))
			{
				TargetStartDateUtc = Project.GetTargetDate(targetStartDateMethod, CurrentDueDate, ReceivedDate, (int)scheduleItemSeriesRow[ScheduleItemSeriesEntity.TargetStartMonth], (int)scheduleItemSeriesRow[ScheduleItemSeriesEntity.TargetStartDay], mustOccurOnWeekdays, null, null);
			}

			TargetDateMethod targetCompleteDateMethod = (TargetDateMethod)(int)scheduleItemSeriesRow[ScheduleItemSeriesEntity.CompleteTargetDateMethodKey];
			if (targetDateMethod == targetCompleteDateMethod && (overwriteExisting || TargetCompleteDateUtc == null))
			{
				TargetCompleteDateUtc = Project.GetTargetDate(targetCompleteDateMethod, CurrentDueDate, ReceivedDate, (int)scheduleItemSeriesRow[ScheduleItemSeriesEntity.TargetCompleteMonth], (int)scheduleItemSeriesRow[ScheduleItemSeriesEntity.TargetCompleteDay], mustOccurOnWeekdays, null, null);
			}

			EndEdit();
		}

		/// <summary>
		/// Template tasks are read in completion order. For each one, the matching Task rows of
		/// this project are wrapped in temporary TaskModels, separate from the Tasks cache and
		/// disposed by the using block. The due date and received date are read once, before the
		/// loop.
		/// </summary>
		private void UpdateTaskDates(IDataService dataService, TargetDateMethod targetDateMethod, bool mustOccurOnWeekdays, bool overwriteExisting)
		{
			var projectTemplateKey = ProjectTemplateKey;

			DataRow[] taskTemplateRows;

			if (projectTemplateKey is int)
			{
				const string TaskTemplateTableName = "Task_Template";

				var results = dataService.GetByKey(TaskTemplateTableName, "project_template_KEY", (int)projectTemplateKey).Tables[TaskTemplateTableName];
				taskTemplateRows = results.Select(String.Empty, "completion_order");
			}
			else
			{
				taskTemplateRows = new DataRow[0];
			}
			
			var currentDueDate = CurrentDueDate;
			var receivedDate = ReceivedDate;

			foreach (DataRow taskTemplateRow in taskTemplateRows)
			{
				var filter = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
					TaskEntity.ProjectKey, ProjectKey,
					TaskEntity.TaskTemplateKey, taskTemplateRow["task_template_KEY"]);

				var tasksrows = DataSourceRow.Table.DataSet.Tables["Task"].Select(filter);
				foreach (DataRow row in tasksrows)
				{
					TaskModel task = new TaskModel(base.DataService);
					task.DataSourceRow = row;

					using (task)
					{
						// The tracking description key must have a value. Tasks marked NoCharge or
						// WrittenOff are skipped and keep their dates.
						Enumerations.TrackingDescription td = (Enumerations.TrackingDescription)task.TrackingDescriptionKey.Value;
				
						if(td == Enumerations.TrackingDescription.NoCharge || td == Enumerations.TrackingDescription.WrittenOff)
							continue;

						TargetDateMethod taskStartTargetDateMethod = (TargetDateMethod)(int)taskTemplateRow["start__target_date_method_KEY"];
						if (targetDateMethod == taskStartTargetDateMethod && (overwriteExisting || task.TargetStartDateUtc == null))
						{
							task.TargetStartDateUtc = Project.GetTargetDate(taskStartTargetDateMethod, currentDueDate, receivedDate, (int)taskTemplateRow["target_start_month"], (int)taskTemplateRow["target_start_day"], mustOccurOnWeekdays, null, null);
						}

						TargetDateMethod taskCompleteTargetDateMethod = (TargetDateMethod)(int)taskTemplateRow["complete__target_date_method_KEY"];
						if (targetDateMethod == taskCompleteTargetDateMethod && (overwriteExisting || task.TargetCompleteDateUtc == null))
						{
							task.TargetCompleteDateUtc = Project.GetTargetDate(taskCompleteTargetDateMethod, currentDueDate, receivedDate, (int)taskTemplateRow["target_complete_month"], (int)taskTemplateRow["target_complete_day"], mustOccurOnWeekdays, null, null);
						}

						// Every task that is not skipped takes the project's due date, even when
						// neither of its target-date methods matches.
						task.CurrentDueDate = currentDueDate;
						task.EndEdit();
					}
				}
			}
		}

		/// <summary>
		/// Handler shared by the Task table's RowChanged and RowDeleted events. An added row joins
		/// the cache only when its project key equals this project's key. A deleted row removes the
		/// wrapper that holds that exact row. Every other action only raises the notification.
		/// </summary>
		private void _taskTable_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			if (e.Action == DataRowAction.Add)
			{
				if (ProjectKey.Equals(e.Row[TaskEntity.ProjectKey]))
				{
					_tasks.Add(new TaskModel(base.DataService) { DataSourceRow = e.Row });
				}
			}

			if (e.Action == DataRowAction.Delete)
			{
				foreach (TaskModel task in _tasks)
				{
					if (ReferenceEquals(task.DataSourceRow, e.Row))
					{
						// The loop stops right after removing the wrapper, so the list is not
						// enumerated after it has been changed.
						_tasks.Remove(task);
						break;
					}
				}
			}
			// raise the event to notify that the tasks have been changed.
			OnPropertyChanged("Tasks");
		}

		/// <summary>
		/// Acts only when exactly one Project_Extension row matches this project and its current
		/// extension number, and only when that row's due date differs from the model's
		/// CurrentDueDate. A DBNull due date is read as null.
		/// </summary>
		public void CurrentDueDateChanged(IDataService dataService, bool recalculateAllDates)
		{
			var table = DataSourceRow.Table.DataSet.Tables["Project_Extension"];
			var filter = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
				ProjectExtensionEntity.ProjectKey, ProjectKey,
				ProjectExtensionEntity.ExtensionNumber, ExtensionNumber);
			var rows = table.Select(filter);
			if (rows.Length == 1)
			{
				//we want to compare the value in the table with the value in the model
				var projectExtensionRow = rows[0];
				var rowValue = projectExtensionRow[ProjectExtensionEntity.DueDate] as DateTime?;
				var modelValue = CurrentDueDate;
				if (!rowValue.Equals(modelValue))
				{
					// Extension 0 is the original due date. Its change also updates
					// OriginalDueDate, and then either recalculates every date or stores the new
					// date and validates the extension table.
					if (projectExtensionRow[ProjectExtensionEntity.ExtensionNumber].Equals(0))
					{
						OriginalDueDate = modelValue;
						EndEdit();
						if (recalculateAllDates)
						{
							UpdateDateByCurrentDueDate(dataService, modelValue);
						}
						else
						{
							var originalValue = projectExtensionRow[ProjectExtensionEntity.DueDate];
							projectExtensionRow[ProjectExtensionEntity.DueDate] = (object)modelValue ?? DBNull.Value;
							projectExtensionRow.EndEdit();
							table.DataSet.ClearErrors();
							// If validation fails, the first column error is kept. The previous
							// row value is then restored to CurrentDueDate, OriginalDueDate and
							// the extension row, and the error is placed on the Project row.
							// Restoring CurrentDueDate also pushes the old date back to the tasks.
							if (ProjectExtension.ValidateDates(table, table, dataService.LanguageProvider.Language, dataService.GetFormatProvider()) == false)
							{
								var error = table.DataSet.GetFirstColumnError();
								table.DataSet.ClearErrors();
								//restore the original values that resulted in an error
								CurrentDueDate = originalValue as DateTime?;
								OriginalDueDate = CurrentDueDate;
								EndEdit();
								DataSourceRow.RowError = error;
								projectExtensionRow[ProjectExtensionEntity.DueDate] = originalValue;
								projectExtensionRow.EndEdit();
							}							
						}
					}
					else
					{
						// For a later extension, only that extension row's due date is updated.
						projectExtensionRow[ProjectExtensionEntity.DueDate] = (object)modelValue ?? DBNull.Value;
						projectExtensionRow.EndEdit();
					}
				}
			}
		}

		/// <summary>
		/// Target dates are recalculated with overwriting on. Only when a series row exists are the
		/// extensions regenerated and the due date applied; CurrentDueDate is set after the
		/// extensions are rebuilt.
		/// </summary>
		public void UpdateDateByCurrentDueDate(IDataService dataService, DateTime? currentDueDate)
		{
			var scheduleItemSeriesRow = RecalculateDatesBasedOnDueDate(dataService, true);
			if (scheduleItemSeriesRow != null)
			{
				var mustOccurOnWeekdays = scheduleItemSeriesRow[ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays].Equals(true);
				UpdateProjectExtensions(dataService, currentDueDate, OriginalDueDate, mustOccurOnWeekdays);
				CurrentDueDate = currentDueDate;
			}
		}

		/// <summary>
		/// Needs a template key, a matching template row and a parent series row, and returns null
		/// if any one is missing. The weekday flag is tested with Equals(true), so a DBNull flag
		/// counts as false. The project's dates are updated before the tasks', and the series row
		/// is returned to the caller.
		/// </summary>
		public DataRow RecalculateDatesBasedOnDueDate(IDataService dataService, bool overwriteExisting)
		{
			if (ProjectTemplateKey != null)
			{
				var expression = Entities.ProjectTemplate.Restrict(Fields.ProjectTemplateKey == ProjectTemplateKey.Value);
				var projectTemplate = dataService.QueryRow(expression);
				var scheduleItemSeriesRow = ScheduleItemModel.DataSourceRow.GetParentRow("FK_Schedule_Item__Schedule_Item_Series");

				if (projectTemplate != null && scheduleItemSeriesRow != null)
				{
					var mustOccurOnWeekdays = scheduleItemSeriesRow[ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays].Equals(true);

					UpdateProjectDates(TargetDateMethod.BeforeDueDate, scheduleItemSeriesRow, overwriteExisting, mustOccurOnWeekdays);
					UpdateTaskDates(dataService, TargetDateMethod.BeforeDueDate, mustOccurOnWeekdays, overwriteExisting);
					return scheduleItemSeriesRow;
				}
			}
			return null;
		}

		/// <summary>
		/// Same flow as the due-date version but for AfterReceivedDate. The weekday flag goes
		/// through the series recurrence rule, and both the RecurrenceRule and the flag columns are
		/// cast directly, so they must hold values.
		/// </summary>
		public void RecalculateDatesBasedOnReceivedDate(IDataService dataService, bool overwriteExisting)
		{
			if (ProjectTemplateKey != null)
			{
				var expression = Entities.ProjectTemplate.Restrict(Fields.ProjectTemplateKey == ProjectTemplateKey.Value);
				var projectTemplate = dataService.QueryRow(expression);
				var scheduleItemSeriesRow = ScheduleItemModel.DataSourceRow.GetParentRow("FK_Schedule_Item__Schedule_Item_Series");

				if (projectTemplate != null && scheduleItemSeriesRow != null)
				{
					var recurrenceRule = new ProjectRecurrence {Value = (string) scheduleItemSeriesRow[ScheduleItemSeriesEntity.RecurrenceRule]};
					var mustOccurOnWeekdays = recurrenceRule.ResolveMustOccurOnWeekdays((bool) scheduleItemSeriesRow[ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays]);

					UpdateProjectDates(TargetDateMethod.AfterReceivedDate, scheduleItemSeriesRow, overwriteExisting, mustOccurOnWeekdays);
					UpdateTaskDates(dataService, TargetDateMethod.AfterReceivedDate, mustOccurOnWeekdays, overwriteExisting);
				}
			}
		}

		/// <summary>
		/// When the budget is based on tasks, remaining hours are each task's remaining plus live
		/// actual hours, summed, minus the project's live actual hours. Tasks (5 remaining, 3
		/// actual) and (2, 4) give 14, and with 7 project actual hours the result is 7.
		/// Remaining-hour entries are then marked absent.
		/// </summary>
		public override void RecalculateAndSetRemainingHours()
		{
			if (BudgetedBasedOnTasks)
			{
				var remainingHours = Tasks.Sum(taskModel => taskModel.CalculateRemainingHours()+ taskModel.LiveActualHours);
				RemainingHoursResolved = remainingHours - LiveActualHours;
				HasRemainingHoursEntries = false;
			}
			else
			{
				base.RecalculateAndSetRemainingHours();
			}
		}
		/// <summary>
		/// Refreshes the base cached data first, then derives IsExtended from the extension number,
		/// then refreshes each task and copies the project's template id and project number into
		/// it.
		/// </summary>
		public override void UpdateCachedData()
		{
			base.UpdateCachedData();
			IsExtended = ExtensionNumber > 0;

			foreach(var task in Tasks)
			{
				task.UpdateCachedData();
				task.ProjectTemplateProjectTemplateId = ProjectTemplateProjectTemplateId;
				task.ProjectProjectNumber = ProjectNumber;
			}
		}

		/// <summary>
		/// Returns one TableQuery per table to load, keyed by table name. The Project table must
		/// already exist in the DataSet, because the project query keeps only that table's columns.
		/// The project and task restrictions replace the schedule item key filter when they are
		/// given.
		/// </summary>
		public static ICollection<TableQuery> RetrieveProjectDataQueries(DataSet dataSet, Expression scheduleItemRestrictionExpression, Expression projectRestriction = null, Expression taskRestriction = null)
		{
			var scheduleItemKeys = Fields.ScheduleItemKey.In(scheduleItemRestrictionExpression.DropAllBut(Fields.ScheduleItemKey));

			var listOfTableQueries = new List<TableQuery>();

			Expression projectQuery = DefaultProjectExpression.DropAllBut(FieldReference.FromDataTable(dataSet.Tables["Project"])).Restrict(projectRestriction ?? scheduleItemKeys);
			listOfTableQueries.Add(new TableQuery("Project", projectQuery));

			Expression taskQuery = DefaultTaskExpression.Restrict(taskRestriction ?? scheduleItemKeys);
			listOfTableQueries.Add(new TableQuery("Task", taskQuery));

			// Extensions are limited to the project keys of the project query. Series rows are
			// limited to the series keys of the schedule items that have one. Workflows are
			// limited to the distinct workflow keys of the restricted projects and trimmed to that
			// entity's columns.
			Expression projectExtensionQuery = Entities.ProjectExtension.Restrict(Fields.ProjectKey.In(projectQuery.DropAllBut(Fields.ProjectKey)));
			listOfTableQueries.Add(new TableQuery("Project_Extension", projectExtensionQuery));

			Expression scheduleItemQuery = Entities.ScheduleItem.Restrict(scheduleItemKeys);
			listOfTableQueries.Add(new TableQuery("Schedule_Item", scheduleItemQuery));

			Expression scheduleItemAssignmentQuery = Entities.ScheduleItemAssignment.Restrict(scheduleItemKeys);
			listOfTableQueries.Add(new TableQuery("Schedule_Item_Assignment", scheduleItemAssignmentQuery));

			Expression gofileroomWorkflowQuery = Entities.GofileroomWorkflow.Join(Entities.Project.Restrict(projectRestriction ?? scheduleItemKeys).Distinct(Fields.GofileroomWorkflowKey), Fields.GofileroomWorkflowKey)
					.DropAllBut(FieldReference.FromDataTable(GofileroomWorkflowEntity.Instance.GetEmpty().Tables[0]));
			listOfTableQueries.Add(new TableQuery("Gofileroom_Workflow", gofileroomWorkflowQuery));

			Expression scheduleItemSeriesQuery = Entities.ScheduleItemSeries.Restrict(Fields.ScheduleItemSeriesKey.In(scheduleItemQuery.Restrict(Fields.ScheduleItemSeriesKey.IsNotNull()).DropAllBut(Fields.ScheduleItemSeriesKey)));
			listOfTableQueries.Add(new TableQuery("Schedule_Item_Series", scheduleItemSeriesQuery));

			// The Schedule_Entry query is added only when the DataSet already has that table.
			if (dataSet.Tables.Contains("Schedule_Entry"))
			{
				const string ScheduleEntry = "Schedule_Entry";
					
				Expression scheduleEntryQuery = Entities.ScheduleEntry.Restrict(scheduleItemKeys);
				listOfTableQueries.Add(new TableQuery(ScheduleEntry, scheduleEntryQuery));

			}
			return listOfTableQueries;
		}
	}
}
