/*
 * Keeps tasks in one data set together with their schedule items, assignments, links, link groups,
 * interaction links, budget-remaining entries and custom fields. The constructor builds that
 * schema, and OnInitialize wires dirty tracking and rebuilds the relations. Load queries tasks by
 * a restriction with dirty tracking suspended, clears the set and merges the result. Save first
 * removes newly added schedule items, custom values and link groups whose owning rows are absent,
 * then calls the base save. Deleting a task row also deletes its parent schedule item, and static
 * helpers build a date-range restriction and copy chosen tasks with their related rows into
 * another data set.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Core.Facade
{
	public class TaskSetupFacade : SetupFacade, ISupportsIsDirtySuspended
	{
		/// <summary>
		/// Schema has to exist before OnInitialize, which looks the tables up by name. The reminder
		/// event table is filled only when the earlier steps did not already create it. The two
		/// principal client columns are added to the task table here, with defaults of 0 and an
		/// empty string.
		/// </summary>
		public TaskSetupFacade()
		{
			ScheduleItemGroupModel.FillMissingSchema(this);
			TaskEntity.Instance.FillSchema(this, false);
			ScheduleItemBudgetRemainingEntryEntity.Instance.FillSchema(this, false);
			EntityBase.BuildSchema(this,
			                       LinksControlData.RequiredEntities);
			if (!Tables.Contains(ScheduleItemReminderRecordedEventEntity._TableName))
			{
				ScheduleItemReminderRecordedEventEntity.Instance.FillSchema(this, false);
			}
			Tables[TaskEntity._TableName].Columns.Add("principal__client_KEY", typeof(int)).DefaultValue =
					0;
			Tables[TaskEntity._TableName].Columns.Add("principal__client_id", typeof(string)).DefaultValue =
					string.Empty;
			// This custom field helper works over this set until Load replaces it with one built
			// over the query result.
			_customFieldSetupFacade = new CustomFieldSetupFacade(this, TaskEntity._TableName,
					ColumnChangedDirty, RowChangedDirty);
			_projectSetupRules = new ProjectSetupRules(this);
		}

		/// <summary>
		/// The task and schedule item tables get only a column handler, because the row handler
		/// passed is null. All existing relations are cleared and rebuilt by
		/// EntityTools.AddRelations, so relation names used later in this class, such as
		/// FK_Task__Schedule_Item, must come from that call. Custom fields are initialized after
		/// the relations exist.
		/// </summary>
		protected override void OnInitialize()
		{
			DataService = ServiceManager.CurrentDataService;
			DataTable task = Tables[TaskEntity._TableName];
			RegisterChangedDirty(task, ColumnChangedDirty, null);
			task.RowDeleted += TaskTable_RowDeleted;
			RegisterChangedDirty(Tables[ScheduleItemEntity._TableName], ColumnChangedDirty, null);
			RegisterChangedDirty(Tables[ScheduleItemAssignmentEntity._TableName],
			                     ColumnChangedDirty, RowChangedDirty);
			RegisterChangedDirty(Tables[LinkEntity._TableName],
			                     ColumnChangedDirty, RowChangedDirty);
			RegisterChangedDirty(Tables[LinkGroupEntity._TableName],
			                     ColumnChangedDirty, RowChangedDirty);
			RegisterChangedDirty(Tables[InteractionLinkEntity._TableName],
			                     ColumnChangedDirty, RowChangedDirty);
			RegisterChangedDirty(Tables[ScheduleItemBudgetRemainingEntryEntity._TableName],
			                     ColumnChangedDirty, RowChangedDirty);
			Relations.Clear();
			EntityTools.AddRelations(DataService, this);
			_customFieldSetupFacade.Initialize();
			base.OnInitialize();
		}

		/// <summary>
		/// Orphans are removed before the base save, so rows that were added and then left without
		/// an owner are dropped instead of saved. Calling Delete on an Added row removes it from
		/// its table.
		/// </summary>
		public override bool Save()
		{
			DataSet dataSet = this;
			DataTable scheduleItemTable = dataSet.Tables[ScheduleItemEntity._TableName];
			DeleteOrphanedAddedScheduleItems(scheduleItemTable);
			DeleteOrphanedAddedCustomValuesAndLinks(dataSet);
			return base.Save();
		}

		/// <summary>
		/// The custom field check sits to the left of &amp;&amp;, so it runs even when task
		/// validation has already failed, and any custom field errors are still produced; the
		/// result is true only if both checks pass.
		/// </summary>
		public override bool Validate(DataSet dataSet)
		{
			bool valid = new Task(dataSet, DataService).DataValidation();
			valid = _customFieldSetupFacade.Validate(dataSet) && valid;
			return valid;
		}

		/// <summary>
		/// The _isDisposed flag makes repeat calls do nothing. The owned helpers are disposed only
		/// when called from Dispose, not from a finalizer.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(_isDisposed) return;
			if (disposing)
			{
				_customFieldSetupFacade.Dispose();
				_projectSetupRules.Dispose();
			}
			base.Dispose(disposing);
			_isDisposed = true;
		}

		/// <summary>
		/// Fires after a task row is deleted. A plain Delete leaves the row in Deleted state, which
		/// is the state DeleteParentScheduleItem requires.
		/// </summary>
		private static void TaskTable_RowDeleted(object sender,
		                                         DataRowChangeEventArgs e)
		{
			if (e.Action == DataRowAction.Delete)
			{
				DeleteParentScheduleItem("FK_Task__Schedule_Item", e.Row);
			}
		}

		/// <summary>
		/// Checks only rows in Added state. An added project or task schedule item with no child
		/// row in its matching relation is deleted. For example, an added task schedule item whose
		/// task row was removed has zero children and goes. Rows of any other type, or with a null
		/// type, leave children null and are kept. A null table is ignored.
		/// </summary>
		public static void DeleteOrphanedAddedScheduleItems(DataTable scheduleItemTable)
		{
			if (scheduleItemTable != null)
			{
				DataRow[] scheduleItemRows =
						scheduleItemTable.Select(string.Empty, string.Empty,
						                         DataViewRowState.Added);
				foreach (DataRow scheduleItemRow in scheduleItemRows)
				{
					DataRow[] children = null;
					int? scheduleItemType =
							scheduleItemRow[ScheduleItemEntity.ScheduleItemTypeKey] as int?;
					if (scheduleItemType != null)
					{
						switch ((ScheduleItemType)scheduleItemType)
						{
							case ScheduleItemType.Project:
								children =
										scheduleItemRow.GetChildRows("FK_Project__Schedule_Item");
								break;
							case ScheduleItemType.Task:
								children =
										scheduleItemRow.GetChildRows("FK_Task__Schedule_Item");
								break;
						}
					}
					if (children is { Length: 0 })
					{
						scheduleItemRow.Delete();
					}
				}
			}
		}

		/// <summary>
		/// For each added custom value, this finds the table that owns it and deletes the value
		/// when its row key is not found there. It then does the same for each added link group.
		/// </summary>
		public static void DeleteOrphanedAddedCustomValuesAndLinks(DataSet dataSet)
		{
			DataTable customValueTable = dataSet.Tables[CustomValueEntity._TableName];
			DataTable customFieldTable = dataSet.Tables[CustomFieldEntity._TableName];
			foreach (DataRow row in customValueTable.Select(string.Empty,
			                                                string.Empty, DataViewRowState.Added))
			{
				int tableInformationKey =
						row.Field<int>(CustomValueEntity.TableInformationKey);
				int customFieldKey = row.Field<int>(CustomValueEntity.CustomFieldKey);
				// A key of 0 means the value carries no table information of its own, so the key
				// is taken from its custom field row. If that field row is not in the set, Find
				// returns null and the chained Field call throws.
				if (tableInformationKey == default)
				{
					tableInformationKey = customFieldTable.Rows.Find(customFieldKey)
							.Field<int>(CustomFieldEntity.TableInformationKey);
				}
				string tableName = TableInfo.ForKey(tableInformationKey).Name;
				bool rowNotFound;
				// Project and task custom values are keyed by schedule item, so their owner is
				// looked up in the schedule item table and not in the project or task table.
				if (tableName is ProjectEntity._TableName or TaskEntity._TableName)
				{
					rowNotFound =
							dataSet.Tables[ScheduleItemEntity._TableName].Rows.Find(row.Field<int>(CustomValueEntity
									.RowKey)) == null;
				}
				else
				{
					rowNotFound =
						dataSet.Tables[tableName].Rows.Find(row.Field<int>(CustomValueEntity.RowKey)) == null;
				}

				if (rowNotFound)
				{
					row.Delete();
				}
			}

			foreach (DataRow row in dataSet.Tables[LinkGroupEntity._TableName].Select(string.Empty, string.Empty,
			                                                                          DataViewRowState.Added))
			{
				int tableInformationKey = row.Field<int>(LinkGroupEntity.TableInformationKey);
				string tableName = TableInfo.ForKey(tableInformationKey).Name;
				if (dataSet.Tables[tableName].Rows.Find(row.Field<int>(CustomValueEntity.RowKey)) == null)
				{
					row.Delete();
				}
			}
		}

		/// <summary>
		/// Acts only on a row that is already Deleted. It reads the parents through the Original
		/// version, since a deleted row has no current values, and deletes every parent row found.
		/// </summary>
		public static void DeleteParentScheduleItem(string relationName,
		                                            DataRow row)
		{
			if (row.RowState == DataRowState.Deleted)
			{
				DataRow[] parentRows = row.GetParentRows(relationName,
				                                         DataRowVersion.Original);
				foreach (DataRow parentRow in parentRows)
				{
					parentRow.Delete();
				}
			}
		}

		/// <summary>
		/// Matches a task if its target start falls in the range, or its target completion falls in
		/// the range, or it starts before the range and completes after it. Because &amp; binds
		/// tighter than |, each clause groups as written. Example: for a range from day 10 to day
		/// 20, a task from day 5 to day 25 matches only through the third clause. A task with both
		/// dates null never matches.
		/// </summary>
		public static Expression
				TaskDateRangeRestriction(DateTime lowerInclusive,
				                         DateTime upperInclusive)
		{
			FieldReference targetStartDate = Fields.TargetStartDate;
			FieldReference targetCompleteDate = Fields.TargetCompleteDate;
			return
					targetStartDate.IsNotNull() &
					targetStartDate.Between(lowerInclusive, upperInclusive)
					| targetCompleteDate.IsNotNull() &
					targetCompleteDate.Between(lowerInclusive, upperInclusive)
					|
					(targetStartDate.IsNotNull() &
					 targetStartDate < lowerInclusive &
					 targetCompleteDate.IsNotNull() &
					 targetCompleteDate > upperInclusive);
		}

		/// <summary>
		/// The query is built from this set's schema before Clear empties it. When any tasks come
		/// back, a new custom field helper is built over the result and loads the custom values
		/// whose row key is one of the restricted tasks' schedule item keys. With no tasks, the
		/// earlier helper stays. The merge uses MissingSchemaAction.Ignore, so columns not in this
		/// schema are dropped.
		/// </summary>
		public void Load(Expression taskRestriction)
		{
			IsDirtySuspended = true;
			DataSet dataSet = DataService.QueryTables(
					TaskModel.RetrieveTaskDataQueries(this,
					                                  taskRestriction));
			DataSetTools.Clear(this);
			if (dataSet.Tables[TaskEntity._TableName].Rows.Count > 0)
			{
				_customFieldSetupFacade =
						new CustomFieldSetupFacade(dataSet, TaskEntity._TableName,
						                           ColumnChangedDirty,
						                           RowChangedDirty);
				_customFieldSetupFacade.Initialize();
				_customFieldSetupFacade.Load(Fields.RowKey.In(
						                             Entities.Task.Restrict(taskRestriction).
								                             DropAllBut(Fields.
										                                        ScheduleItemKey)));
			}
			Merge(dataSet, false, MissingSchemaAction.Ignore);
			IsDirtySuspended = false;
		}

		/// <summary>
		/// For each source task matching the filter, this copies into the destination the task's
		/// schedule items, the task row, its budget-remaining entries, its custom values and its
		/// links. The budget entries are taken in unchanged, added, deleted or modified state, so
		/// pending deletions carry over too.
		/// </summary>
		public static void MergeTaskItems(DataSet sourceDataSet, string filter,
		                                  DataSet destinationDataSet)
		{
			DataRow[] taskRows = sourceDataSet.Tables[TaskEntity._TableName].
					Select(filter);
			foreach (DataRow taskRow in taskRows)
			{
				object key =
						taskRow[TaskEntity.ScheduleItemKey];
				ScheduleItemGroupModel.MergeScheduleItems(sourceDataSet, key,
				                                          destinationDataSet);
				destinationDataSet.Merge(new[] { taskRow });
				destinationDataSet.Merge(
						sourceDataSet.Tables[ScheduleItemBudgetRemainingEntryEntity._TableName].
								Select(
										string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
										              ScheduleItemBudgetRemainingEntryEntity.ScheduleItemKey, key),
										string.Empty,
										DataViewRowState.Unchanged | DataViewRowState.Added |
										DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent));
				CustomValue.MergeCustomValues(sourceDataSet, destinationDataSet,
				                              TaskEntity._TableName, key);
				LinksControlData.MergeLinks(sourceDataSet,
				                            destinationDataSet,
				                            ScheduleItemEntity._TableName,
				                            (int) taskRow[TaskEntity.ScheduleItemKey]);
			}
		}

		public bool CanDelete(int taskKey)
		{
			return new Task(this, DataService).CanDelete(taskKey);
		}

		public bool Delete(int taskKey)
		{
			return Delete(TaskEntity.Instance, taskKey);
		}

		/// <summary>
		/// Combines the staff restriction with ProjectSetupFacade's open-project restriction using
		/// &amp;.
		/// </summary>
		public void LoadOpenTasksForStaff(int staffKey)
		{
			Load(Fields.StaffKey == staffKey &
			     ProjectSetupFacade.ProjectOpenRestriction);
		}

		/// <summary>
		/// Adds the project, project extension and schedule item schema only where it is missing.
		/// It then queries the single project row, and the schedule items joined to it through the
		/// project's schedule item key. Each query is cut to the columns of the local table. This
		/// uses the data service passed in, not DataService. It returns the project row, or null
		/// when no project has that key.
		/// </summary>
		public DataRow LoadPartialProject(IDataService dataService, int projectKey)
		{
			if (!Tables.Contains(ProjectEntity._TableName))
			{
				ProjectEntity.Instance.FillSchema(this, false);
			}
			if (!Tables.Contains(ProjectExtensionEntity._TableName))
			{
				ProjectExtensionEntity.Instance.FillSchema(this, false);
			}
			ScheduleItemGroupModel.FillMissingSchema(this);
			Expression projectQuery = Entities.Project.Restrict(
					Fields.ProjectKey == projectKey).
					DropAllBut(FieldReference.FromDataTable(Tables[ProjectEntity._TableName]));
			Expression scheduleItemQuery =
					Entities.ScheduleItem.Join(
							Entities.Project.DropAllBut(Fields.ProjectKey,
							                            Fields.ScheduleItemKey),
							Fields.ScheduleItemKey).Restrict(
							Fields.ProjectKey ==
							projectKey).DropAllBut(FieldReference.FromDataTable(
							                       Tables[ScheduleItemEntity._TableName]));
			Merge(dataService.QueryTables(
					      new[]
					      {
					      		new TableQuery(ProjectEntity._TableName,
					      		               projectQuery),
					      		new TableQuery(ScheduleItemEntity._TableName,
					      		               scheduleItemQuery)
					      }));
			return Tables[ProjectEntity._TableName].Rows.Find(projectKey);
		}

		private readonly ProjectSetupRules _projectSetupRules;
		/// <summary>
		/// Not readonly because Load replaces it.
		/// </summary>
		private CustomFieldSetupFacade _customFieldSetupFacade;
		private bool _isDisposed;
	}
}
