/*
 * Records a notification event for each task that becomes ready during a save. One instance is
 * shared per request context and exists only when exactly one Ready/Complete monitored event is
 * configured. Before the save, the GetOriginalState methods query the database for the ready tasks
 * of the affected projects. They merge the results into a map from project key to ready task keys
 * and remember added project rows. The integrity test registered in the constructor later
 * requeries these projects. It raises an event for every ready task missing from that original
 * map.
 */
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	internal class TaskReadyNotifier
	{
		private readonly ServerTableModuleContext _context;
		private readonly int _monitoredEventKey;

		/// <summary>
		/// Projects with no ready task still get an empty list, so they are included in the later
		/// requery.
		/// </summary>
		private readonly Dictionary<int, List<int>> _originalProjectToReadyTaskMap = new Dictionary<int, List<int>>();
		/// <summary>
		/// Rows are kept rather than keys; their key is read with GetMostRecentValue only when the
		/// check runs.
		/// </summary>
		private readonly List<DataRow> _addedProjects = new List<DataRow>();

		public TaskReadyNotifier(ServerTableModuleContext context, int monitoredEventKey)
		{
			_context = context;
			_monitoredEventKey = monitoredEventKey;

			// Registered once per context, because GetOrAddSharedItem creates at most one instance
			// per context.
			_context.AddIntegrityConstraintTest(taskIsReadyCheck);
		}

		internal static int? IsListening(ServerTableModuleContext context)
		{
			// Zero or several matching events both give null.
			var monitoredEvents = MonitoredEvent.GetMonitoredEventRows(context.MonitoredEvents, EventType.Ready, EventClassType.Complete);
			if (monitoredEvents != null && monitoredEvents.Length == 1)
				return (int)monitoredEvents[0][MonitoredEventEntity.MonitoredEventKey];

			return null;
		}

		internal static TaskReadyNotifier GetOrAddSharedItem(ServerTableModuleContext context)
		{
			var key = IsListening(context);
			if (key == null) return null;

			// The private object key means only this class can set or find the shared instance.
			var taskReadyNotifier = context.SharedItems[_taskIsReadyKey] as TaskReadyNotifier;
			if (taskReadyNotifier == null)
			{
				taskReadyNotifier = new TaskReadyNotifier(context, key.Value);
				context.SharedItems[_taskIsReadyKey] = taskReadyNotifier;
			}
			return taskReadyNotifier;
		}

		public void GetOriginalStateFromScheduleItem(DataSet dataSet)
		{
			DataTable scheduleItemTable = dataSet.Tables["Schedule_Item"];
			// A temporary key table lets the schedule item keys be passed as one in-list
			// expression.
			var tempTable = new DataTable { Locale = CultureInfo.InvariantCulture };
			var scheduleItemKeyColumnName = ScheduleItemEntity.ScheduleItemKey;
			tempTable.Columns.Add(scheduleItemKeyColumnName, typeof(int));

			foreach (DataRow scheduleItemRow in scheduleItemTable.Rows)
			{
				tempTable.Rows.Add(scheduleItemRow.GetMostRecentValue(scheduleItemKeyColumnName));
			}
			var projectKeyRestriction =
				Fields.ProjectKey.In(
					Entities.Task.Restrict(Fields.ScheduleItemKey.In(new Expression(tempTable))).DropAllBut(Fields.ProjectKey));

			buildMap(projectKeyRestriction);
		}

		private void buildMap(Expression projectKeyRestrction)
		{
			// The left join keeps projects without ready tasks; their task key is null, which the
			// as int? cast turns into null.
			var dataSet =
				Entities.Project.Restrict(projectKeyRestrction).
					DropAllBut(Fields.ProjectKey).
					LeftJoin(Entities.Task.Restrict(Fields.Ready == true).DropAllBut(Fields.ProjectKey, Fields.TaskKey),
							 Fields.ProjectKey);
			DataTable originalDataTable = _context.DataService.QueryTable(dataSet);
			foreach (DataRow row in originalDataTable.Rows)
			{
				int projectKey = (int)row[Fields.ProjectKey.Name];
				int? taskKey = row[Fields.TaskKey.Name] as int?;

				List<int> _notifiedTaskKeys;
				// Repeated calls merge into the same map, so a project queried twice gets its task
				// keys appended again; the Contains check later is unaffected.
				if (!_originalProjectToReadyTaskMap.TryGetValue(projectKey, out _notifiedTaskKeys))
				{
					_notifiedTaskKeys = new List<int>();
					_originalProjectToReadyTaskMap[projectKey] = _notifiedTaskKeys;
				}

				if (taskKey.HasValue)
					_notifiedTaskKeys.Add(taskKey.Value);
			}
		}

		// new projects will check every task for the "Ready" flag
		// for projects whose received date has changed
		// or projects for which a task is updated
		public void GetOriginalStateFromProject(DataSet dataSet)
		{
			DataTable projectTable = dataSet.Tables["Project"];
			var projectKeysToCheck = new Dictionary<int, bool>();
			if (projectTable != null)
			{
				foreach (DataRow projectRow in projectTable.Rows)
				{
					// Added projects have no original state to query, so every ready task on them
					// later counts as new.
					if (projectRow.RowState == DataRowState.Added)
						_addedProjects.Add(projectRow);
					else if (projectRow.IsModified(ProjectEntity.ReceivedDate))
					{
						string propertyName = ProjectEntity.ProjectKey;
						// The dictionary only serves to drop duplicate project keys.
						projectKeysToCheck[(int)projectRow.GetMostRecentValue(propertyName)] = false;
					}
				}

				var projectKeyRestriction = Fields.ProjectKey.In(Expression.ToArray(projectKeysToCheck.Keys));
				buildMap(projectKeyRestriction);
			}
		}

		public void GetOriginalStateFromTask(DataSet dataSet)
		{
			DataTable taskTable = dataSet.Tables["Task"];
			// find out which projects have changes to their tasks
			var projectKeysToCheck = new Dictionary<int, bool>();

			if (taskTable != null)
			{
				foreach (DataRow taskRow in taskTable.Rows)
				{
					// Only a change to the completion order marks the task's project for checking.
					if (taskRow.IsModified(TaskEntity.CompletionOrder))
					{
						string propertyName = TaskEntity.ProjectKey;
						projectKeysToCheck[(int)taskRow.GetMostRecentValue(propertyName)] = false;
					}
				}
				var projectKeyRestriction = Fields.ProjectKey.In(Expression.ToArray(projectKeysToCheck.Keys));
				buildMap(projectKeyRestriction);
			}
		}

		private void taskIsReadyCheck()
		{
			var tempTable = new DataTable { Locale = CultureInfo.InvariantCulture };
			var projectKeyColumnName = ProjectEntity.ProjectKey;
			tempTable.Columns.Add(projectKeyColumnName, typeof(int));

			foreach (var kvp in _originalProjectToReadyTaskMap)
			{
				tempTable.Rows.Add(kvp.Key);
			}

			foreach (var projectRow in _addedProjects)
			{
				tempTable.Rows.Add(projectRow.GetMostRecentValue(projectKeyColumnName));
			}

			var projectKeyRestriction =
				 Fields.ProjectKey.In(new Expression(tempTable));

			// An inner join, so only projects that now have at least one ready task produce rows.
			var dataSet =
				Entities.Project.Restrict(projectKeyRestriction).
					DropAllBut(Fields.ProjectKey).
					Join(Entities.Task.Restrict(Fields.Ready == true).DropAllBut(Fields.ProjectKey, Fields.TaskKey, Fields.ProjectDescription, Fields.ProjectProjectNumber, Fields.ActivityDescription, Fields.ClientClientId, Fields.GalsaVelscription, Fields.ScheduleItemKey, Fields.EngagementClientKey),
							 Fields.ProjectKey);
			DataTable currentDataTable = _context.DataService.QueryTable(dataSet);
			foreach (DataRow row in currentDataTable.Rows)
			{
				int projectKey = (int)row[Fields.ProjectKey.Name];
				int taskKey = (int)row[Fields.TaskKey.Name];

				List<int> taskKeys;
				// Example: original map {5: [10]} and current rows (5,10) and (5,11) raise an
				// event for task 11 only. An added project with no map entry raises one for each
				// ready task.
				if (!_originalProjectToReadyTaskMap.TryGetValue(projectKey, out taskKeys) || !taskKeys.Contains(taskKey))
				{
					object engagementColumnObject = row[Fields.EngagementClientKey.Name];
					// The engagement client key is passed as the tenant, or 0 when it is null or
					// not an int.
					int trainingCenterTenant = 0;
					if (engagementColumnObject is int)
						trainingCenterTenant = (int)engagementColumnObject;

					string propertyName = "Notification_TaskIsReady";
					// The first four values come from the row, followed by three placeholder
					// tokens.
					object[] values =
						{
							row.Field<string>(TaskEntity.ActivityDescription), row.Field<int>(TaskEntity.ProjectProjectNumber), row.Field<string>(TaskEntity.ProjectDescription),
							row.Field<string>(TaskEntity.GalsaVelscription), "<ProjectTask>", "<Project>", "<Client>"
						};

					FieldReference scheduleItemField = Fields.ScheduleItemKey;
					// A null schedule item key gives null rather than throwing.
					int? scheduleItemKey = row[scheduleItemField.Name] as int?;
					RecordedEvent.CreateRecordedEventData2(_context.MonitoredEvents, _monitoredEventKey, _context.RecordedEvents, trainingCenterTenant, (int)EventClassType.Complete,
									   row, scheduleItemKey, _context.DataService, null, new RecordedEventDetailsInfo { ResourceString = propertyName, Values = values });
				}
			}
		}

		private static readonly object _taskIsReadyKey = new object();
	}
}
