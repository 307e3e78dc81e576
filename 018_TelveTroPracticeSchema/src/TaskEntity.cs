/*
 * Describes the Task table to the EntityBase data layer through one shared instance, and gathers
 * its change history together with the history of related rows. Static descriptors list the stored
 * columns alongside others marked Virtual or NotPersisted, and ColumnDescriptors bundles them once
 * for reuse. Reads name the Task_View view while TableName stays Task. The first read of Instance
 * checks that two relation-name constants match the names DataSetTools builds, and AddRelations
 * adds four parent relations to a DataSet. GetHistory collects the task's own history first, then
 * that of the linked schedule items, the project's link groups and its custom field values.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema
{
	[System.CLSCompliant(false)]
	public class TaskEntity : EntityBase
	{
		// Private to ensure singleton-only instances are used.

		readonly private static TaskEntity _instance = new TaskEntity();
		/// <summary>
		/// Set on the first read of Instance; every later read skips the relation-name comparisons.
		/// </summary>
		private static bool _performedSanityCheck;

		/// <summary>
		/// Reported by TableName and passed to DataSetTools when building and adding relation
		/// names. Reads use Task_View instead.
		/// </summary>
		public const string _TableName = "Task";

		static public readonly DataColumnDescriptor TaskKey = new DataColumnDescriptor("task_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.PersistOnInsert);
		static public readonly DataColumnDescriptor ProjectKey = new DataColumnDescriptor("project_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor ProjectProjectNumber = new DataColumnDescriptor("project__project_number", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor ProjectDescription = new DataColumnDescriptor("project__description", SqlDbType.NVarChar, 250, 0, System.String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Virtual);
		/// <summary>Lookup columns that setup screens add beside the stored ones (joined, not persisted).</summary>
		static public readonly DataColumnDescriptor PrincipalClientClientKey = new DataColumnDescriptor("principal_client__client_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.NotPersisted);
		/// <summary>
		/// Unlike its neighbours, passes the collation name without String.Intern. This descriptor
		/// and PrincipalClientClientKey are left out of ColumnDescriptors.
		/// </summary>
		static public readonly DataColumnDescriptor PrincipalClientClientId = new DataColumnDescriptor("principal_client__client_id", SqlDbType.NVarChar, 11, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.NotPersisted);
		static public readonly DataColumnDescriptor ProjectTemplateProjectTemplateId = new DataColumnDescriptor("project_template__project_template_id", SqlDbType.NVarChar, 11, 0, System.String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor ClientClientId = new DataColumnDescriptor("client__client_id", SqlDbType.NVarChar, 11, 0, System.String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Virtual);
		/// <summary>
		/// The field name does not follow its column: the column it describes is
		/// client__description.
		/// </summary>
		static public readonly DataColumnDescriptor GalsaVelscription = new DataColumnDescriptor("client__description", SqlDbType.NVarChar, 250, 0, System.String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor CompletionOrder = new DataColumnDescriptor("completion_order", SqlDbType.Int, 10, 0, null, 1, DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor ActivityKey = new DataColumnDescriptor("activity_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor ActivityActivityId = new DataColumnDescriptor("activity__activity_id", SqlDbType.NVarChar, 11, 0, System.String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor ActivityDescription = new DataColumnDescriptor("activity__description", SqlDbType.NVarChar, 250, 0, System.String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, System.String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Persisted);
		static public readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor StaffStaffId = new DataColumnDescriptor("staff__staff_id", SqlDbType.NVarChar, 11, 0, System.String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor TrackingDescriptionKey = new DataColumnDescriptor("tracking_description_KEY", SqlDbType.Int, 10, 0, null, 1000, DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor TrackingDescriptionDescription = new DataColumnDescriptor("tracking_description__description", SqlDbType.NVarChar, 250, 0, System.String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor BudgetedHours = new DataColumnDescriptor("budgeted_hours", SqlDbType.Decimal, 9, 2, null, 0.0, DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor BudgetedHoursVariance = new DataColumnDescriptor("budgeted_hours_variance", SqlDbType.Decimal, 19, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor IsOverBudgetedHours = new DataColumnDescriptor("is_over_budgeted_hours", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Persisted);
		static public readonly DataColumnDescriptor BudgetedAmount = new DataColumnDescriptor("budgeted_amount", SqlDbType.Decimal, 9, 2, null, 0.0, DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor BudgetedAmountVariance = new DataColumnDescriptor("budgeted_amount_variance", SqlDbType.Decimal, 19, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor IsOverBudgetedAmount = new DataColumnDescriptor("is_over_budgeted_amount", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Persisted);
		static public readonly DataColumnDescriptor RemainingHours = new DataColumnDescriptor("remaining_hours", SqlDbType.Decimal, 38, 2, null, 0.0, DataColumnDescriptorOptions.Persisted);
		static public readonly DataColumnDescriptor HasRemainingHoursEntries = new DataColumnDescriptor("has_remaining_hours_entries", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Persisted);
		static public readonly DataColumnDescriptor TargetStartDate = new DataColumnDescriptor("target_start_date", SqlDbType.SmallDateTime, 16, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor TargetCompleteDate = new DataColumnDescriptor("target_complete_date", SqlDbType.SmallDateTime, 16, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor ActualStartDate = new DataColumnDescriptor("actual_start_date", SqlDbType.SmallDateTime, 16, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.PersistOnInsert);
		static public readonly DataColumnDescriptor ActualCompleteDate = new DataColumnDescriptor("actual_complete_date", SqlDbType.SmallDateTime, 16, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.PersistOnInsert);
		static public readonly DataColumnDescriptor Target = new DataColumnDescriptor("target", SqlDbType.NVarChar, 1000, 0, System.String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor CompletionEvent = new DataColumnDescriptor("completion_event", SqlDbType.NVarChar, 50, 0, System.String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		/// <summary>
		/// Width 1073741823 is 2^30 − 1, the same width as the two assigned-staff list columns.
		/// </summary>
		static public readonly DataColumnDescriptor Comments = new DataColumnDescriptor("comments", SqlDbType.NVarChar, 1073741823, 0, System.String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Persisted);
		/// <summary>
		/// SqlDbType.Timestamp is SQL Server's rowversion type, whose value the server generates
		/// each time the row changes.
		/// </summary>
		static public readonly DataColumnDescriptor RowVersion = new DataColumnDescriptor("row_version", SqlDbType.Timestamp, 0, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.PersistOnInsert);
		static public readonly DataColumnDescriptor TaskTemplateKey = new DataColumnDescriptor("task_template_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.PersistOnInsert);
		static public readonly DataColumnDescriptor EngagementClientKey = new DataColumnDescriptor("engagement__client_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor SolutionTypeName = new DataColumnDescriptor("solution_type_name", SqlDbType.NVarChar, 50, 0, System.String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		static public readonly DataColumnDescriptor CompletionEventRecordedDateUtc = new DataColumnDescriptor("completion_event_recorded_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.PersistOnInsert);
		static public readonly DataColumnDescriptor TaskNumber = new DataColumnDescriptor("task_number", SqlDbType.Int, 10, 0, null, -1, DataColumnDescriptorOptions.PersistOnInsert);
		static public readonly DataColumnDescriptor PostedActualHours = new DataColumnDescriptor("posted_actual_hours", SqlDbType.Decimal, 38, 2, null, 0.0, DataColumnDescriptorOptions.Persisted);
		static public readonly DataColumnDescriptor PostedActualAmount = new DataColumnDescriptor("posted_actual_amount", SqlDbType.Decimal, 38, 2, null, 0.0, DataColumnDescriptorOptions.Persisted);
		static public readonly DataColumnDescriptor LiveActualHours = new DataColumnDescriptor("live_actual_hours", SqlDbType.Decimal, 38, 2, null, 0, DataColumnDescriptorOptions.Persisted);
		static public readonly DataColumnDescriptor LiveActualAmount = new DataColumnDescriptor("live_actual_amount", SqlDbType.Decimal, 38, 2, null, 0, DataColumnDescriptorOptions.Persisted);
		static public readonly DataColumnDescriptor Ready = new DataColumnDescriptor("ready", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Persisted);
		static public readonly DataColumnDescriptor ScheduleItemKey = new DataColumnDescriptor("schedule_item_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.PersistOnInsert);
		static public readonly DataColumnDescriptor AssignedStaffList = new DataColumnDescriptor("assigned_staff_list", SqlDbType.NVarChar, 1073741823, 0, System.String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor AssignedStaffIdList = new DataColumnDescriptor("assigned_staff_id_list", SqlDbType.NVarChar, 1073741823, 0, System.String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Virtual);
		static public readonly DataColumnDescriptor BudgetedAmountIsCalculated = new DataColumnDescriptor("budgeted_amount_is_calculated", SqlDbType.Bit, 1, 0, null, true, DataColumnDescriptorOptions.PersistOnInsertOrUpdate);
		/// <summary>
		/// Only the first two constants are compared with DataSetTools.BuildRelationName when
		/// Instance is first read. The spelling of RelationToActivity and RelationToProject is
		/// never checked at run time.
		/// </summary>
		public const string RelationToScheduleItem = "FK_Task__Schedule_Item";
		public const string RelationToTrackingDescription = "FK_Task__Tracking_Description";
		public const string RelationToActivity = "FK_Task__Activity";
		public const string RelationToProject = "FK_Task__Project";

		/// <summary>
		/// Filled once by ColumnDescriptors and shared by all callers, since the field is static.
		/// </summary>
		static private DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// The task's own history comes first, with each row's identity supplied by
		/// GetHistoryIdentity. The three later queries each start from the History_Of_Task rows
		/// that match the same restriction, so related history is limited to the schedule items and
		/// projects those rows point to. The parent argument is not passed on; each nested call
		/// receives null.
		/// </summary>
		public override void GetHistory(HistoryContext context,Expression restriction,History parent)
		{
			GetStandardHistory(context, restriction, row => this.GetHistoryIdentity(context, row));

			// Selects schedule items whose key is among the schedule_item_KEY values of matching
			// task history rows. DropAllBut reduces the subquery to that one column, so In
			// compares against a single-column set.
			var scheduleItemExpression = Fields.ScheduleItemKey.In(new TableReference("History_Of_Task").Restrict(restriction).DropAllBut(Fields.ScheduleItemKey));

			ScheduleItemEntity.Instance.GetHistory(context, scheduleItemExpression, null);

			// Link groups are tied to a table by TableInformationKey and a row by RowKey. Two
			// conditions joined with & keep only Project rows whose key is a project_KEY found in
			// the matching task history.
			var projectExpression = Fields.TableInformationKey == TableInfo.Project.TableInformationKey & Fields.RowKey.In(new TableReference("History_Of_Task").Restrict(restriction).DropAllBut(Fields.ProjectKey));

			LinkGroupEntity.Instance.GetHistory(context, projectExpression, null);

			// A custom value qualifies when its field key appears in History_Of_Custom_Field rows
			// for the Project table, and its row key is one of the projects that the matching
			// tasks belonged to.
			var customFieldExpression = Fields.CustomFieldKey.In(new TableReference("History_Of_Custom_Field").Restrict(Fields.TableInformationKey == TableInfo.Project.TableInformationKey).DropAllBut(Fields.CustomFieldKey)) & Fields.RowKey.In(new TableReference("History_Of_Task").Restrict(restriction).DropAllBut(Fields.ProjectKey));

			CustomValueEntity.Instance.GetHistory(context, customFieldExpression, null);
		}

		/// <summary>
		/// Each history row must carry a non-null schedule_item_KEY, because Field&lt;int&gt;
		/// throws InvalidCastException on DBNull. The identity itself comes from ScheduleItemEntity
		/// with ScheduleItemType.Task, so a task is identified through its schedule item.
		/// </summary>
		private HistoryIdentity GetHistoryIdentity(HistoryContext context, DataRow historyRow)
		{
			int scheduleItemKey = historyRow.Field<int>(ScheduleItemKey);

			return ScheduleItemEntity.GetHistoryIdentity(this, context, scheduleItemKey, null, ScheduleItemType.Task);
		}

		public static TaskEntity Instance
		{
			get
			{
				// The flag is set before the comparisons. If one throws, only that first caller
				// sees the exception, and every later read returns the instance unchecked.
				if (!_performedSanityCheck)
				{
					_performedSanityCheck = true;

					// String.Compare here is culture-sensitive and case-sensitive, and any
					// difference throws InvalidOperationException with the constant's name as the
					// message. To pass, BuildRelationName must return exactly
					// FK_Task__Schedule_Item for Task, schedule_item_KEY, Schedule_Item and the
					// schedule item key.
					if (String.Compare(RelationToScheduleItem, DataSetTools.BuildRelationName(_TableName, ScheduleItemKey, "Schedule_Item", ScheduleItemEntity.ScheduleItemKey)) != 0) { throw new InvalidOperationException("RelationToScheduleItem"); }
					if (String.Compare(RelationToTrackingDescription, DataSetTools.BuildRelationName(_TableName, TrackingDescriptionKey, "Tracking_Description", TrackingDescriptionEntity.TrackingDescriptionKey)) != 0) { throw new InvalidOperationException("RelationToTrackingDescription"); }
				}
				return _instance;
			}
		}
		/// <summary>
		/// Keep this free of reads of the static descriptors. _instance is created by the first
		/// static initializer, before the descriptor fields below it are assigned, so they would
		/// still be null here.
		/// </summary>
		TaskEntity()
		{
		}

		#region Implemented abstract methods

		/// <summary>
		/// Each call names the parent table and its key first, then Task and its referencing
		/// column. The result is that schedule item, tracking description, activity and project
		/// rows each become parents of task rows in the DataSet.
		/// </summary>
		public override void AddRelations(DataSet ds)
		{
			DataSetTools.AddRelation(ds, "Schedule_Item", ScheduleItemEntity.ScheduleItemKey, _TableName, ScheduleItemKey);
			DataSetTools.AddRelation(ds, "Tracking_Description", TrackingDescriptionEntity.TrackingDescriptionKey, _TableName, TrackingDescriptionKey);
			DataSetTools.AddRelation(ds, "Activity", ActivityEntity.ActivityKey, _TableName, ActivityKey);
			DataSetTools.AddRelation(ds, "Project", ProjectEntity.ProjectKey, _TableName, ProjectKey);
		}
		public override string TableName
		{
			get
			{
				return _TableName;
			}
		}

		public override string PrimaryKeyName
		{
			get
			{
				return TaskKey;
			}
		}

		public override string ReadSource
		{
			get
			{
				// Reads name the Task_View view while TableName returns Task, so the two
				// properties are not interchangeable.
				return @"Task_View";
			}
		}

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Argument order becomes collection order. PrincipalClientClientKey and
				// PrincipalClientClientId are the only static descriptors not listed, so they
				// never appear in this collection.
				if (_columnDescriptors == null) { _columnDescriptors = new DataColumnDescriptorCollection(TaskKey, UpdateStaffKey, ProjectKey, ProjectProjectNumber, ProjectDescription, ProjectTemplateProjectTemplateId, ClientClientId, GalsaVelscription, CompletionOrder, ActivityKey, ActivityActivityId, ActivityDescription, Description, StaffKey, StaffStaffId, TrackingDescriptionKey, TrackingDescriptionDescription, BudgetedHours, BudgetedHoursVariance, IsOverBudgetedHours, BudgetedAmount, BudgetedAmountVariance, IsOverBudgetedAmount, RemainingHours, HasRemainingHoursEntries, TargetStartDate, TargetCompleteDate, ActualStartDate, ActualCompleteDate, Target, CompletionEvent, Comments, RowVersion, TaskTemplateKey, EngagementClientKey, SolutionTypeName, CompletionEventRecordedDateUtc, TaskNumber, PostedActualHours, PostedActualAmount, LiveActualHours, LiveActualAmount, Ready, ScheduleItemKey, AssignedStaffList, AssignedStaffIdList, BudgetedAmountIsCalculated); }
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges
		{
			get
			{
				return true;
			}
		}

		#endregion
	}
}
