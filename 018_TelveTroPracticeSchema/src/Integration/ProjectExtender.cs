/*
 * Runs project extension under an exclusive application lock. It pulls batches of up to 100
 * unprocessed client status events of the "User" event type, oldest first. For each event it
 * queries the projects that qualify for extension and marks the event processed. It then writes
 * each project's new extension number and moves the due date of the project's schedule item and
 * its tasks' schedule items. Results are nested per event, then per project. A set of attempted
 * event keys, shared across batches, stops events whose processed flag could not be saved from
 * being fetched and retried without end.
 */
#region Using Directives
using System;
using TelveTro.Common.Log;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;
#endregion

namespace TelveTro.PracticeSchema.Integration
{
    /// <summary>
    /// Outcome for one client status event. Result stays null when no project met the extension
    /// criteria for that event.
    /// </summary>
    public class ProjectExtenderEventResult
    {
        public int ClientStatusEventKey { get; set; }
        /// <summary>
        /// One entry per project row returned for the event, in the same order.
        /// </summary>
        public IEnumerable<ProjectExtenderProjectResult> Result { get; set; }
    }
    
    /// <summary>
    /// Outcome for one project. ResultSet stays null when the project or its schedule item could
    /// not be found when the update was built.
    /// </summary>
    public class ProjectExtenderProjectResult
    {
        public int ProjectKey { get; set; }
        /// <summary>
        /// DataSet returned by the data service update; check HasErrors to see whether the write
        /// failed.
        /// </summary>
        public DataSet ResultSet { get; set; }
    }

    /// <summary>
    /// Role: Aggregate domain logic related to the extension of projects.
    /// </summary>
    public static class ProjectExtender
    {
        /// <summary>
        /// Collect (up to a certain amount) of events that have not yet been checked for project extension use,
        /// then process said events for project extension use.
        /// </summary>
        [NotNull]
        public static IEnumerable<ProjectExtenderEventResult> ExtendProjects(ICommonDataService dataService)
        {
            // Filled across every batch and returned even when the lock could not be taken, in
            // which case it stays empty.
            var resultList = new List<ProjectExtenderEventResult>();
            
            try {
                using (dataService.ObtainAppLock(
                    "ProjectExtensionClientStatusEventSink",
                    AppLockMode.Exclusive,
                    PracticeAppConfigFile.AppLockTimeoutMilliseconds
                )) {
                    DataTable table;
                    // Keys already handed to processing during this run. HashSet.Add returns false
                    // for a repeat, which the filter below relies on.
                    var attemptedEventKeys = new HashSet<int>();

                    // While true:
                    // Collect events.
                    // Break out if there are no events left.
                    // Process events for project extension use.
                    do {
                        // Selects the key and event date of unprocessed events whose status event
                        // type description is "User", limited to the 100 oldest by event date.
                        // Marking events processed is what lets the next pass reach later events.
                        table = dataService.QueryTable(
                            "Client_Status_Event",
                            Entities.ClientStatusEvent
                                .Join(
                                    Entities.StatusEvent
                                        .Join(
                                            Entities.StatusEventType
                                                .Restrict(Fields.Description == Expression.Constant("User"))
                                                .DropAllBut(Fields.StatusEventTypeKey),
                                            Fields.StatusEventTypeKey
                                        )
                                        .DropAllBut(Fields.StatusEventKey),
                                    Fields.StatusEventKey
                                )
                                .Restrict(Fields.ProcessedForProjectExtension == Expression.Constant(false))
                                .DropAllBut(Fields.ClientStatusEventKey, Fields.EventDateUtc)
                                .Limit(100, Expression.Ascending(Fields.EventDateUtc)),
                            new[] { Expression.Ascending(Fields.EventDateUtc) }
                        );

                        if (table.Rows.Count == 0) {
                            Logger.Info("Could not extend projects: No User Type client status events require processing.");
                            // In a do-while, continue jumps to the loop condition, which is false
                            // on an empty table, so this ends the loop.
                            continue;
                        }

                        // Keeps only keys never attempted before. If marking an event failed, it
                        // comes back in the next batch and is filtered out here.
                        var newEventKeys = (from row in table.AsEnumerable()
                            select row.Field<int>(ClientStatusEventEntity.ClientStatusEventKey))
                            .Where(attemptedEventKeys.Add).ToList();
                        // Every returned event was already attempted, so another query would
                        // return the same rows forever.
                        if (newEventKeys.Count == 0) {
                            Logger.Warning("Could not extend projects: Remaining events could not be marked as processed.");
                            break;
                        }

                        resultList.AddRange(ProcessEventsForProjectExtension(
                            dataService,
                            newEventKeys
                        ));
                    } while (table.Rows.Count > 0);
                }
            }
            catch (AppLockException ex) {
                Logger.Info(ex);
            }

            return resultList;
        }

        /// <summary>
        /// Process events that are to be checked for project extension use.
        /// </summary>
        [NotNull]
        private static IEnumerable<ProjectExtenderEventResult> ProcessEventsForProjectExtension(
            [NotNull] ICommonDataService dataService,
            [NotNull] IEnumerable<int> clientStatusEventKeys
        ) {
            // Each key gets an entry added before any work, so events with no matching project
            // still appear with a null Result.
            var resultList = new List<ProjectExtenderEventResult>();

            foreach (var clientStatusEventKey in clientStatusEventKeys) {
                var result = new ProjectExtenderEventResult {
                    ClientStatusEventKey = clientStatusEventKey
                };

                resultList.Add(result);

                var projectsToExtendTable = dataService.QueryTable(
                    Entities.ProjectsToExtend(clientStatusEventKey)
                );
                // Marks the event before the extension is attempted, and whether or not projects
                // are found. A failed extension is therefore not retried through this event.
                MarkEventAsProcessed(dataService, clientStatusEventKey);

                if (projectsToExtendTable.Rows.Count == 0) {
                    Logger.Info("Could not extend projects: No projects meeting extension criteria found.");
                    continue;
                }

                result.Result = ExtendProjects(dataService, projectsToExtendTable);
            }

            return resultList;
        }

        /// <summary>
        /// Mark the event as processed for project extension
        /// </summary>
        private static void MarkEventAsProcessed([NotNull] ICommonDataService dataService, int clientStatusEventKey)
        {
            // Builds a one-row DataSet holding only the key and flag columns, so the update
            // touches just that field.
            var events = new DataSet {
                Locale = CultureInfo.InvariantCulture
            };
            ClientStatusEventEntity.Instance.FillSchema(events,
                ClientStatusEventEntity.ClientStatusEventKey,
                ClientStatusEventEntity.ProcessedForProjectExtension
            );
            var clientStatusEventTable = events.Tables[0];

            var row = clientStatusEventTable.NewRow();
            row.SetField(ClientStatusEventEntity.ClientStatusEventKey, clientStatusEventKey);
            // The row is added with false and accepted, which makes it Unchanged with false as its
            // original value. Setting true afterwards leaves it Modified, so Update issues an
            // update for the existing key rather than an insert.
            row.SetField(ClientStatusEventEntity.ProcessedForProjectExtension, false);
            clientStatusEventTable.Rows.Add(row);
            clientStatusEventTable.AcceptChanges();

            row.SetField(ClientStatusEventEntity.ProcessedForProjectExtension, true);

            var resultSet = dataService.Update(events);
            // A failed update is only logged. The event stays unprocessed, and the attempted-key
            // set prevents it from being picked up again in the same run.
            if (resultSet.HasErrors) {
                Logger.Warning("Could not process event. " + resultSet.GetFirstError());
            }
        }

        /// <summary>
        /// Update associated schedule items and associated rows' system date, system notes and project extension field
        /// </summary>
        [NotNull]
        private static IEnumerable<ProjectExtenderProjectResult> ExtendProjects(
            [NotNull] ICommonDataService dataService,
            [NotNull] DataTable projectsToExtendTable
        ) {
            // A deferred query over the rows. It is enumerated twice, once for the key list and
            // once for the loop below.
            var projectExtensionInfo = from row in projectsToExtendTable.AsEnumerable()
                select new {
                    ProjectKey = row.Field<int>(ProjectEntity.ProjectKey),
                    ScheduleItemKey = row.Field<int>(ScheduleItemEntity.ScheduleItemKey),
                    ExtensionNumber = row.Field<int>(ProjectExtensionEntity.ExtensionNumber),
                    DueDate = row.Field<DateTime>(ProjectExtensionEntity.DueDate)
                };
            // Builds a ProjectKey IN (...) condition from all the project keys. It is reused in
            // every restriction below.
            var projectsToExtendAndCorrelatedParameters = Fields.ProjectKey.In(
                from projectInfoForExtension in projectExtensionInfo
                    select (Expression)projectInfoForExtension.ProjectKey);

            // Fetches the project rows and the schedule items that belong to those projects or to
            // their tasks. A left join with Task adds the task key and project key, so task
            // schedule items can be picked per project later.
            var taskRelatedProjectModificationInfoSet = dataService.QueryTables(new[] {
                new TableQuery("Project",
                    Entities.Project
                        .Restrict(projectsToExtendAndCorrelatedParameters)
                ),

                new TableQuery("Schedule_Item",
                    Entities.ScheduleItem
                        .LeftJoin(
                            Entities.Task
                           .DropAllBut(Fields.TaskKey, Fields.ScheduleItemKey, Fields.ProjectKey),
                           Fields.ScheduleItemKey
                        )
                        .Restrict(
                            Fields.ScheduleItemKey.In(
                                Expression.Union(
                                    Entities.Task
                                        .Restrict(projectsToExtendAndCorrelatedParameters)
                                    .DropAllBut(Fields.ScheduleItemKey),
                                    Entities.Project
                                        .Restrict(projectsToExtendAndCorrelatedParameters)
                                    .DropAllBut(Fields.ScheduleItemKey)
                                )
                            )
                        )
                )
            });

            if (taskRelatedProjectModificationInfoSet.Tables["Project"].Rows.Count == 0) {
                Logger.Info("Could not extend projects: Projects to be extended no longer exist.");
                // None of the requested projects exist, so no per-project results are produced.
                return Enumerable.Empty<ProjectExtenderProjectResult>();
            }

            // Builds an empty DataSet from the Project and Schedule_Item entity schemas and merges
            // the queried rows into it. MissingSchemaAction.Ignore drops columns outside those
            // schemas. Rows.Find below relies on the primary keys these schemas carry.
            var taskRelatedChanges = ProjectEntity.Instance.GetEmpty();
            ScheduleItemEntity.Instance.FillSchema(taskRelatedChanges, false);
            taskRelatedChanges.Merge(taskRelatedProjectModificationInfoSet, true, MissingSchemaAction.Ignore);

            var taskRelatedProjectTable = taskRelatedChanges.Tables["Project"];
            var taskScheduleItemTable = taskRelatedChanges.Tables["Schedule_Item"];

            var resultList = new List<ProjectExtenderProjectResult>();
            foreach (var extensionInfo in projectExtensionInfo) {
                var taskRelatedProjectRow = taskRelatedProjectTable.Rows.Find(extensionInfo.ProjectKey);
                // A missing project produces a result with no ResultSet.
                if (taskRelatedProjectRow == null) {
                    Logger.Info("Could not extend projects: Project no longer exists.");
                    resultList.Add(new ProjectExtenderProjectResult {
                        ProjectKey = extensionInfo.ProjectKey
                    });
                    continue;
                }

                var taskScheduleItemRow = taskScheduleItemTable.Rows.Find(extensionInfo.ScheduleItemKey);
                if (taskScheduleItemRow == null) {
                    Logger.Info("Could not extend projects: Project no longer exists.");
                    resultList.Add(new ProjectExtenderProjectResult {
                        ProjectKey = extensionInfo.ProjectKey
                    });
                    continue;
                }

                // Marks the stored due date as UTC without shifting its clock value, then converts
                // it with ToExclusive. Because .Value is read, that call must return a value here.
                var extendedTargetDateUtc
                    = ScheduleItemDateInfo.ToExclusive(
                        DateTime.SpecifyKind(extensionInfo.DueDate, DateTimeKind.Utc),
                        true
                    ).Value;
                taskScheduleItemRow.SetField(
                    ScheduleItemEntity.CurrentDueDateExclusiveUtc,
                    extendedTargetDateUtc
                );
                taskRelatedProjectRow.SetField(ProjectEntity.ExtensionNumber, extensionInfo.ExtensionNumber);

                // Reads the original query result instead of the merged copy, because the filter
                // needs the task key and project key columns. Rows with a non-null task key for
                // this project give the schedule items of the project's tasks, and each one gets
                // the same new due date.
                var taskScheduleItemsToUpdate = from existingTaskRow in
                        taskRelatedProjectModificationInfoSet.Tables["Schedule_Item"].Select(
                        string.Format(
                            new DataSetExpressionFormatter(),
                            "{0:@} IS NOT NULL AND {1:@} = {2}",
                            TaskEntity.TaskKey,
                            TaskEntity.ProjectKey,
                            extensionInfo.ProjectKey
                        )
                    ).AsEnumerable() select existingTaskRow.Field<int>(TaskEntity.ScheduleItemKey);
                foreach (var taskScheduleItemRowKey in taskScheduleItemsToUpdate) {
                    taskScheduleItemTable.Rows.Find(
                        taskScheduleItemRowKey
                    ).SetField(
                        ScheduleItemEntity.CurrentDueDateExclusiveUtc,
                        extendedTargetDateUtc
                    );
                }

                // Submits the whole shared DataSet, so it also carries any rows changed for
                // earlier projects in this same call.
                var resultSet = dataService.Update(taskRelatedChanges);
                resultList.Add(new ProjectExtenderProjectResult {
                    ProjectKey = extensionInfo.ProjectKey,
                    ResultSet = resultSet
                });

                // Update errors are logged and returned in the result rather than thrown.
                if (resultSet.HasErrors) {
                    Logger.Warning("Could not extend projects: Could not update project-related rows. "
                        + resultSet.GetFirstError());
                }
            }

            return resultList;
        }
    }
}
