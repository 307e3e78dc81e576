/*
 * Server-side rules for task rows covering deletion, error wording and completion timestamps. When
 * a task is deleted, its original project key is captured. A deferred integrity test then reloads
 * that project if its tracking description and the task's sit on opposite sides of the
 * 998/999/1000 groups. It runs the project setup rules and, if they changed the data, queues a
 * triggered action with a localized error message. Before base validation, the shared ready
 * notifier, when present, snapshots the ready tasks. PerformPreUpdateModifications stamps the
 * completion-event time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class TaskModule : ServerTableModuleBase, IEventRecorder
	{
		public TaskModule(DataSet data, ServerTableModuleContext context) :
			base(new Task(data, context.DataService), context) { }

		public override bool ValidateDataRow(DataRow row)
		{
			// The base result is returned unchanged; the deletion check below is only queued and
			// cannot affect this return value.
			var result = base.ValidateDataRow(row);
			if (row.RowState == DataRowState.Deleted)
			{
				// A deleted row exposes only its Original version in ADO.NET, so reading the
				// current value here would throw.
				var projectKey = row[TaskEntity.ProjectKey, DataRowVersion.Original];
				// The check is deferred to the context's integrity tests, and the module's whole
				// data set is passed along as the merged data set.
				Context.AddIntegrityConstraintTest(() =>
					CheckParentProjectTrackingByProjectKeyOfDeleteTask(Context, projectKey, Table.DataSet));
			}
			return result;
		}

		public override void ValidateData(DataSet dataSet)
		{
			// Null when there is not exactly one Ready/Complete monitored event; then no
			// ready-state snapshot is taken.
			TaskReadyNotifier taskReadyNotifier = TaskReadyNotifier.GetOrAddSharedItem(this.Context);
			if (taskReadyNotifier != null)
				taskReadyNotifier.GetOriginalStateFromTask(dataSet);

			base.ValidateData(dataSet);
		}

		public override void ClarifyErrorMessages(DataRow row)
		{
			// Only added rows whose error text contains this constraint name get the localized
			// no-longer-exist message; the match uses the invariant culture with default,
			// case-sensitive options.
			if (row.RowState == DataRowState.Added &&
			    CultureInfo.InvariantCulture.CompareInfo.IndexOf(row.RowError, "FK_Task__Project__project_KEY__project_template_KEY") >= 0)
				row.RowError = StringFormatter.Format(ServerStrings.ErrorMessage_NoLongerExist(DataService.LanguageProvider.Language),
																							"<Project>");
			base.ClarifyErrorMessages(row);
		}

		/// <summary>
		/// A new one-element list is built on every read.
		/// </summary>
		public IEnumerable<EventClassType> EventClasses { get { return new List<EventClassType> { EventClassType.Complete }; } }

		public void PerformPreUpdateModifications()
		{
			// Empty filter and sort return every added row and the current version of every
			// modified row; one shared timestamp stamps them all.
			var rows = Table.Select(string.Empty, string.Empty, DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
			DateTime now = DateTime.UtcNow;
			foreach (DataRow row in rows)
			{
				if (row.HasErrors) continue;

				if (row.RowState == DataRowState.Modified)
				{
					var currentTrackingDescriptionKey = row[TaskEntity.TrackingDescriptionKey];
					var originalTrackingDescriptionKey = row[TaskEntity.TrackingDescriptionKey, DataRowVersion.Original];
					// Example: original 999 and current 1000 stamps the row; original 1000 and
					// current 999 does not.
					if (!currentTrackingDescriptionKey.Equals(originalTrackingDescriptionKey) &&
						originalTrackingDescriptionKey.Equals(999))
					{
						row[TaskEntity.CompletionEventRecordedDateUtc] = now;
					}
				}
				if (row.RowState == DataRowState.Added)
					row[TaskEntity.CompletionEventRecordedDateUtc] = now;
			}
		}

		private static void CheckParentProjectTrackingByProjectKeyOfDeleteTask(ServerTableModuleContext context, object projectKey,
			DataSet mergedDataSet)
		{
			// A null table means no row matched the criteria, so nothing needs updating.
			DataTable projectTable = GetProjectTable(context, (int)projectKey);
			if (projectTable != null)
			{
				DataSet projectDataSet = projectTable.DataSet;
				using (var setupRules = new ProjectSetupRules(projectDataSet))
					setupRules.UpdateParentProjectByProjectKeyOfDeleteTask(context.DataService, projectKey);

				// A triggered action is queued only if the setup rules actually changed the
				// project data.
				if (projectDataSet.HasChanges())
					AddTriggeredAction(context, projectDataSet, mergedDataSet,
					                   StringFormatter.Format(ServerStrings.TaskModule_UpdateTrackingDescriptionError(context.DataService.LanguageProvider.Language), "<Project>", "<ProjectTask>"));
			}
		}

		private static DataTable GetProjectTable(ServerTableModuleContext context, int projectKey)
		{
			// Matches the project when its own key and the task's, renamed to Status, fall on
			// opposite sides. Either the project is in 998/999/1000 and the task is not in
			// 998/999, or the project is not in 998/999 and the task is. Example: project 1000
			// with task 500 matches, and project 999 with task 999 does not.
			var starts = new Expression[] { 998, 999 };
			var ends = new Expression[] { 998, 999, 1000 };
			var Status = new FieldReference("task__tracking_description_KEY");
			var criteria = Fields.ProjectKey.In(
				Entities.Task.Restrict(Fields.ProjectKey == projectKey).
					DropAllBut(Fields.ProjectKey, Fields.TrackingDescriptionKey).
				Rename(Fields.TrackingDescriptionKey, Status).
				Join(Entities.Project.DropAllBut(Fields.ProjectKey, Fields.TrackingDescriptionKey, Fields.ScheduleItemKey),
					 Fields.ProjectKey)
					.Restrict(Fields.TrackingDescriptionKey.In(ends) & Status.NotIn(starts) |
						Fields.TrackingDescriptionKey.NotIn(starts) & Status.In(starts))
					.DropAllBut(Fields.ProjectKey));

			var projectDataSet = ProjectEntity.Instance.GetEmpty();
			TaskEntity.Instance.FillSchema(projectDataSet, false);
			ScheduleItemEntity.Instance.FillSchema(projectDataSet, false);
			// create relations to schedule_item so that tracking_description can be updated: affects project and task
			EntityTools.AddRelations(context.DataService, projectDataSet);
			DataSetTools.ReverseRelation(projectDataSet.Relations["FK_Project__Schedule_Item"]);
			DataSetTools.ReverseRelation(projectDataSet.Relations["FK_Task__Schedule_Item"]);

			// The adapter is built on the set carrying the reversed relations, but it fills a
			// separate result set; the returned table belongs to result.
			var projectAdapter = context.DataService.CreateDataAdapter(projectDataSet, "Project");
			var result = ProjectEntity.Instance.GetEmpty();
			TaskEntity.Instance.FillSchema(result, false);
			ScheduleItemGroupModel.FillMissingSchema(result);
			projectAdapter.Fill(result, criteria);
			DataTable projectTable = result.Tables["Project"];
			if (projectTable == null || projectTable.Rows.Count <= 0)
				return null;

			// The extension schema is added only after a non-empty fill.
			ProjectExtensionEntity.Instance.FillSchema(result, false);
			return projectTable;
		}

		private static void AddTriggeredAction(CommonRequestContext context, DataSet updateDataSet, DataSet mergedDataSet,
			string errorMessage)
		{
			// The lambda ignores its argument and uses the captured data sets and message.
			Action<DataSet> action = changesDataSet => StaffBenefitModule.TriggeredProcessErrorsAction(updateDataSet, errorMessage, mergedDataSet);
			context.AddTriggeredAction(updateDataSet, action);
		}
	}
}
