/*
 * Keeps a project row's start date, completion date and closed status in step with the task rows
 * of the same data set. The constructor hooks the Task table's RowDeleting event and also gathers
 * project keys from task rows already marked deleted. Deletions made before and after construction
 * are therefore both remembered until UpdateParentProject runs. UpdateParentProject pushes added
 * or modified tasks into their parent project through TaskRowModified, then rechecks each
 * remembered project and empties the set. UpdateParentProjectAfterUpdate walks projects instead
 * and marks the first open task it finds under a closed project with a column error. Dispose
 * removes the event hook.
 */
using System;
using System.Collections;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.PracticeSchema.TableModules
{
    /// <summary>
    /// Dispose detaches the handler from the Task table; while the handler stays attached, the
    /// table keeps this instance alive and every deletion is still recorded.
    /// </summary>
    public sealed class ProjectSetupRules : IDisposable
    {
        /// <summary>
        /// Used as a set: each project key is stored as both key and value, so several deleted
        /// tasks of one project leave a single entry.
        /// </summary>
        private readonly Hashtable _deletingTaskProjectKeys = new Hashtable();
        private readonly System.Data.DataSet _dataSet;

        public ProjectSetupRules(System.Data.DataSet dataSet)
        {
            _dataSet = dataSet;

            // Without a Task table nothing is hooked or gathered; Dispose repeats the same check
            // before unsubscribing.
            if (_dataSet.Tables.Contains("Task"))
            {
                _dataSet.Tables["Task"].RowDeleting +=
                    TaskTable_RowDeleting;

                foreach (System.Data.DataRow taskRow in
                    _dataSet.Tables["Task"].Rows)
                {
                    // A row in Deleted state has no Current version, so its project key must be
                    // read from the Original version; reading the default version of a deleted row
                    // throws.
                    if (taskRow.RowState == System.Data.DataRowState.Deleted)
                    {
                        object projectKey = taskRow[TaskEntity.ProjectKey,
                            System.Data.DataRowVersion.Original];

                        _deletingTaskProjectKeys[projectKey] = projectKey;
                    }
                }
            }
        }

        public void Dispose()
        {
            if (_dataSet.Tables.Contains("Task"))
                _dataSet.Tables["Task"].RowDeleting -=
                    TaskTable_RowDeleting;
        }

        /// <summary>
        /// Assumes the data set has a Task table, which is indexed here without a check. Rows in
        /// Deleted state fall through the switch; their projects are handled from the remembered
        /// keys in the second loop.
        /// </summary>
        public void UpdateParentProject(
            ICommonDataService dataService)
        {
            // New tasks and old tasks with edits
            foreach (System.Data.DataRow taskRow in
                _dataSet.Tables["Task"].Rows)
            {
                switch (taskRow.RowState)
                {
                    case System.Data.DataRowState.Added:
                    case System.Data.DataRowState.Modified:
                        TaskRowModified(dataService, taskRow);
                        break;
                }
            }

            // Deleted tasks
            foreach (DictionaryEntry de in _deletingTaskProjectKeys)
            {
                // Each remembered project can become FullyClosed here when all of its remaining
                // tasks are closed.
                this.UpdateParentProjectByProjectKeyOfDeleteTask(
                    dataService, de.Value);
            }

            // Without clearing, every later call would recheck the same projects again.
            _deletingTaskProjectKeys.Clear();
        }

        /// <summary>
        /// Matches tasks to each project with a filter of the form "&lt;task project-key column&gt;
        /// = &lt;formatted key&gt;". Under a project in either closed state, the first task in
        /// neither closed state gets a column error and the whole method returns, so later tasks
        /// and projects are left unprocessed. Every other task goes through TaskRowModified.
        /// </summary>
        public void UpdateParentProjectAfterUpdate(
            ICommonDataService dataService)
        {
            foreach (System.Data.DataRow projectRow in
                _dataSet.Tables["Project"].Select())
            {
                using (var projectModel = new ProjectModel(dataService)
                {
                    DataSourceRow = projectRow,
                })
                {
                    string selectExpression = new StringBuilder(
                        TaskEntity.ProjectKey).Append(" = ").Append(
                        DataSetExpressionFormatter.FormatItem(
                        projectModel.ProjectKey)).ToString();

                    foreach (System.Data.DataRow taskRow in
                        _dataSet.Tables["Task"].Select(selectExpression))
                    {
                        using (var taskModel = new TaskModel(dataService)
                        {
                            DataSourceRow = taskRow,
                        })
                        {
                            // Value throws when the project's tracking key is null, so each
                            // project row reached here must carry one.
                            switch ((TelveTro.PracticeSchema.Enumerations.
                                TrackingDescription)projectModel.TrackingDescriptionKey.Value)
                            {
                                case TelveTro.PracticeSchema.Enumerations.
                                    TrackingDescription.FullyClosed:
                                case TelveTro.PracticeSchema.Enumerations.
                                    TrackingDescription.IncompletelyClosed:
                                    if (taskModel.TrackingDescriptionKey.Value !=
                                        (int)TelveTro.PracticeSchema.Enumerations.
                                        TrackingDescription.FullyClosed &&
                                        taskModel.TrackingDescriptionKey.Value !=
                                        (int)TelveTro.PracticeSchema.Enumerations.
                                        TrackingDescription.IncompletelyClosed)
                                    {
                                        // The message is formatted in the data service's language;
                                        // the error sits on the task's tracking column.
                                        taskRow.SetColumnError(
                                            ScheduleItemEntity.TrackingDescriptionKey,
                                            StringFormatter.Format(
                                            PracticeSchemaStrings.ProjectSetupRules_TrackingDescriptionError(
                                                dataService.LanguageProvider.Language),
                                                "<ProjectTask>",
                                                "<Project>"));

                                        return;
                                    }
                                    else
                                        TaskRowModified(dataService, taskRow);

                                    break;
                                default:
                                    TaskRowModified(dataService, taskRow);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks the project up by primary key; a missing project does nothing. The project becomes
        /// FullyClosed only if it is not FullyClosed already and AllTasksClosed holds. Example:
        /// with tasks A (FullyClosed) and B (IncompletelyClosed) left, it is closed. If the deleted
        /// task was the last one, AllTasksClosed returns false and the project is left as it was.
        /// </summary>
        public void UpdateParentProjectByProjectKeyOfDeleteTask(
            ICommonDataService dataService, object projectKey)
        {
            using (ProjectModel parentProjectModel = GetProjectModel(dataService,
                _dataSet.Tables["Project"], projectKey))
            {
                if (parentProjectModel != null)
                {
                    if (!parentProjectModel.TrackingDescriptionKey.Equals(
                        (int)TelveTro.PracticeSchema.Enumerations.
                        TrackingDescription.FullyClosed) &&
                        AllTasksClosed(_dataSet.Tables["Task"], projectKey))
                    {
                        parentProjectModel.TrackingDescriptionKey =
                            (int)TelveTro.PracticeSchema.Enumerations.
                            TrackingDescription.FullyClosed;
                    }
                }
            }
        }

        /// <summary>
        /// Applies rules by the task's tracking state. An IncompletelyClosed task, under a project
        /// not itself IncompletelyClosed, sets the project's completion date to today once all
        /// tasks are closed, even over an existing date. A FullyClosed task copies its own
        /// completion date only when the project has none and all tasks are closed. Cancelled
        /// changes nothing. Any other state fills a missing project start date from the task's
        /// start date, or today if the task has none. Value throws on a null task tracking key.
        /// </summary>
        private static void UpdateParentProjectTracking(
            TaskModel taskModel, ProjectModel projectModel)
        {
            switch ((TelveTro.PracticeSchema.Enumerations.
                TrackingDescription)taskModel.TrackingDescriptionKey.Value)
            {
                case TelveTro.PracticeSchema.Enumerations.
                        TrackingDescription.IncompletelyClosed:
                    if (!projectModel.TrackingDescriptionKey.Equals(
                        (int)TelveTro.PracticeSchema.Enumerations.
                        TrackingDescription.IncompletelyClosed))
                    {
                        if (AllTasksClosed(taskModel.DataSourceRow.Table,
                            taskModel.ProjectKey))
                        {
                            projectModel.ActualCompleteDate = DateTime.Today;
                        }
                    }
                    break;
                case TelveTro.PracticeSchema.Enumerations.
                        TrackingDescription.FullyClosed:
                    if (projectModel.ActualCompleteDate == null)
                        if (AllTasksClosed(taskModel.DataSourceRow.Table,
                            taskModel.ProjectKey))
                        {
                            projectModel.ActualCompleteDate =
                                taskModel.ActualCompleteDate;
                        }
                    break;
                case TelveTro.PracticeSchema.Enumerations.
                        TrackingDescription.Cancelled:
                    break;
                default:
                    // TrackingDescriptionKey.Current is other than
                    // FullyClosed, IncompletelyClosed or Cancelled.
                    if (projectModel.ActualStartDate == null)
                    {
                        projectModel.ActualStartDate =
                            taskModel.ActualStartDate ??
                            DateTime.Today;
                    }
                    break;
            }
        }

        /// <summary>
        /// Skips rows without a Current version, so deleted tasks do not count. Returns true only
        /// when at least one task of the project remains and every such task is FullyClosed or
        /// IncompletelyClosed; a project with no tasks gives false. Equals on boxed values is
        /// type-strict, so the stored key and tracking values must have the same types as the key
        /// passed in and the int codes.
        /// </summary>
        private static bool AllTasksClosed(System.Data.DataTable taskTable,
            object projectKey)
        {
            bool matchFound = false;

            foreach (System.Data.DataRow taskRow in taskTable.Rows)
            {
                if (taskRow.HasVersion(System.Data.DataRowVersion.Current) &&
                    taskRow[TaskEntity.ProjectKey].Equals(projectKey))
                {
                    matchFound = true;

                    if (!taskRow[TaskEntity.TrackingDescriptionKey].Equals(
                        (int)TelveTro.PracticeSchema.Enumerations.
                        TrackingDescription.FullyClosed) &&
                        !taskRow[TaskEntity.TrackingDescriptionKey].Equals(
                        (int)TelveTro.PracticeSchema.Enumerations.
                        TrackingDescription.IncompletelyClosed))
                    {
                        return false;
                    }
                }
            }

            return matchFound;
        }

        /// <summary>
        /// Uses the Project table of the task row's own data set; if that data set has no such
        /// table, the result is null.
        /// </summary>
        private static ProjectModel GetParentProjectModel(
            ICommonDataService dataService,
            TaskModel taskModel)
        {
            return GetProjectModel(dataService,
                taskModel.DataSourceRow.Table.DataSet.Tables["Project"],
                taskModel.ProjectKey);
        }

        /// <summary>
        /// Rows.Find searches by primary key, so the Project table must define one. Returns null
        /// when the table or the row is absent. Otherwise it returns a new model over a clone of
        /// the data service, which the callers in this class dispose through using.
        /// </summary>
        private static ProjectModel GetProjectModel(
            ICommonDataService dataService,
            System.Data.DataTable projectTable,
            object projectKey)
        {
            if (projectTable != null)
            {
                System.Data.DataRow parentProjectRow =
                    projectTable.Rows.Find(projectKey);

                if (parentProjectRow != null)
                {
                    return new ProjectModel(dataService.Clone())
                    {
                        DataSourceRow = parentProjectRow,
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// When this task has a completion date and all of the project's tasks are closed, a
        /// missing project completion date is filled with the latest task completion date.
        /// Otherwise, if this task has a start date, a missing project start date is filled with
        /// the earliest task start date. UpdateParentProjectTracking then applies its state rules,
        /// which can overwrite these dates.
        /// </summary>
        private static void TaskRowModified(ICommonDataService dataService,
            System.Data.DataRow taskRow)
        {
            using (var taskModel = new TaskModel(dataService)
            {
                DataSourceRow = taskRow,
            })
            {
                using (ProjectModel projectModel = GetParentProjectModel(
                    dataService, taskModel))
                {
                    if (projectModel != null)
                    {
                        if (taskModel.ActualCompleteDate.HasValue &&
                            AllTasksClosed(taskRow.Table,
                            taskModel.ProjectKey))
                        {
                            if (!projectModel.ActualCompleteDate.HasValue)
                                projectModel.ActualCompleteDate =
                                    GetLatestTaskCompleteDate(taskRow.Table,
                                    taskModel.ProjectKey);
                        }
                        else if (taskModel.ActualStartDate.HasValue &&
                            !projectModel.ActualStartDate.HasValue)
                        {
                            projectModel.ActualStartDate =
                                GetEarliestTaskStartDate(taskRow.Table,
                                taskModel.ProjectKey);
                        }

                        UpdateParentProjectTracking(taskModel, projectModel);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the smallest start date among the project's live tasks, or null if none has one;
        /// DBNull becomes null through the as cast and is skipped. For the 5th, 3rd, no date and
        /// 3rd, the first 3rd is kept, because a tie is not strictly earlier. The variable
        /// lastestStartDate holds the earliest date seen so far.
        /// </summary>
        private static DateTime? GetEarliestTaskStartDate(
            System.Data.DataTable taskTable,
            int projectKey)
        {
            DateTime? lastestStartDate = null;

            foreach (System.Data.DataRow taskRow in taskTable.Rows)
            {
                // The int key is boxed for Equals, so only an Int32 column value can match it.
                if (taskRow.HasVersion(System.Data.DataRowVersion.Current) &&
                    taskRow[TaskEntity.ProjectKey].Equals(projectKey))
                {
                    var taskActualStartDate =
                        taskRow[TaskEntity.ActualStartDate] as DateTime?;

                    if (taskActualStartDate.HasValue)
                    {
                        if (lastestStartDate.HasValue)
                        {
                            if (!(taskActualStartDate.Value <
                                lastestStartDate.Value))
                            {
                                continue;
                            }
                        }
                        lastestStartDate = taskActualStartDate;
                    }
                }
            }

            return lastestStartDate;
        }

        /// <summary>
        /// Works like GetEarliestTaskStartDate but keeps the largest completion date: for the 2nd,
        /// 9th and 9th, the first 9th is kept, because later ties are not strictly greater.
        /// </summary>
        private static DateTime? GetLatestTaskCompleteDate(
            System.Data.DataTable taskTable,
            int projectKey)
        {
            DateTime? lastestCompleteDate = null;

            foreach (System.Data.DataRow taskRow in taskTable.Rows)
            {
                if (taskRow.HasVersion(System.Data.DataRowVersion.Current) &&
                    taskRow[TaskEntity.ProjectKey].Equals(projectKey))
                {
                    var taskActualCompleteDate =
                        taskRow[TaskEntity.ActualCompleteDate] as DateTime?;

                    if (taskActualCompleteDate.HasValue)
                    {
                        if (lastestCompleteDate.HasValue)
                        {
                            if (!(taskActualCompleteDate.Value >
                                lastestCompleteDate.Value))
                            {
                                continue;
                            }
                        }
                        lastestCompleteDate = taskActualCompleteDate;
                    }
                }
            }

            return lastestCompleteDate;
        }

        /// <summary>
        /// Raised before the row is deleted, so its current project key is still readable. It also
        /// fires for newly added rows, which become Detached rather than Deleted and so would not
        /// show up in a later scan for deleted rows.
        /// </summary>
        private void TaskTable_RowDeleting(
            object sender, System.Data.DataRowChangeEventArgs e)
        {
            object projectKey = e.Row[TaskEntity.ProjectKey];
            _deletingTaskProjectKeys[projectKey] = projectKey;
        }
    }
}
