/*
 * Holds one editable DataSet of projects, tasks, schedule items, custom values and links, and
 * loads and saves it through the data service. The constructor builds the table schema.
 * OnInitialize must run before loading or saving, because it supplies DataService, attaches the
 * dirty-tracking handlers and rebuilds the relations that the column-change logic uses. Each
 * loader sets IsDirtySuspended while it runs and calls AcceptChanges, so fetched rows never count
 * as edits. Save first aligns parent projects and removes orphaned added rows, then hands off to
 * the base save.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.DataSharing;
using TelveTro.Practice.Datasharing;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;
using TrackingDescription = TelveTro.PracticeSchema.Enumerations.TrackingDescription;
using ICommonDataService = TelveTro.Common.DataService.ICommonDataService;

namespace TelveTro.Practice.Core.Facade
{
    public class ProjectSetupFacade : SetupFacade, ISupportsIsDirtySuspended
    {
        /// <summary>
        /// A project counts as open when its tracking description is neither Invoiced nor
        /// TimeEntry. EngagementHasOpenProjects repeats this condition inline, and
        /// HasOpenProjectsByClientKey rebuilds it as a DataTable filter string, so all three must
        /// change together.
        /// </summary>
        internal static readonly Expression ProjectOpenRestriction = Fields.TrackingDescriptionKey.NotIn(
            TrackingDescription.Invoiced,
            TrackingDescription.TimeEntry);

        /// <summary>
        /// Looked up once in the constructor after the schema exists; looking them up before the
        /// FillSchema calls would yield null.
        /// </summary>
        private readonly DataTable _projectTable;
        private readonly DataTable _taskTable;
        private readonly ProjectSetupRules _projectSetupRules;
        /// <summary>
        /// Serializes the delete checks and the instance LoadTasksForProject, which read and merge
        /// into the shared tables.
        /// </summary>
        private readonly object _lockObj = new object();
        /// <summary>
        /// Makes Dispose idempotent, so the child facade and the rules object are disposed at most
        /// once.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        /// Receives this facade's own dirty handlers, so edits to project custom fields mark this
        /// facade dirty.
        /// </summary>
        private CustomFieldSetupFacade _customFieldSetupFacade;

        public ProjectSetupFacade()
        {
            // Schedule, reminder and series schema is filled before the project and task entities.
            // All of it must exist before the relations are built in OnInitialize.
            ScheduleItemGroupModel.FillMissingSchema(this);

            // For app usages, we need to ensure the schedule entry related schema for the client facade
            ScheduleEntryEntity.Instance.FillSchema(this);

            // For app usages of the project setup facade we need to be able to handle the schema for reminders.
            ScheduleItemReminderRecordedEventEntity.Instance.FillSchema(this);
            ScheduleItemSeriesEntity.Instance.FillSchema(this);

            //These are the tables that should be loaded by tables modules
            ProjectEntity.Instance.FillSchema(this);
            ProjectExtensionEntity.Instance.FillSchema(this);
            TaskEntity.Instance.FillSchema(this);
            ScheduleItemBudgetRemainingEntryEntity.Instance.FillSchema(this);
            GofileroomWorkflowEntity.Instance.FillSchema(this);

            // Linked documents, etc.
            EntityBase.BuildSchema(this, LinksControlData.RequiredEntities);

            //Add extra columns
            AddExtraColumns(this);

            _projectTable = Tables[ProjectEntity.Instance.TableName];
            _taskTable = Tables[TaskEntity.Instance.TableName];
            _customFieldSetupFacade = new CustomFieldSetupFacade(
                this,
                "Project",
                ColumnChangedDirty,
                RowChangedDirty);
            // Created last, because it receives this facade with the complete schema and
            // custom-field setup already in place.
            _projectSetupRules = new ProjectSetupRules(this);
        }

        /// <summary>
        /// Adds the "principal__" columns that the joins in GetExpressionForTable produce, so
        /// merged query results have somewhere to land. The 0 and empty-string defaults give newly
        /// added rows values instead of DBNull.
        /// </summary>
        private static void AddExtraColumns(DataSet dataSet)
        {
            DataTable projectTable = dataSet.Tables["Project"];
            if (projectTable != null)
            {
                projectTable.Columns.Add("principal__client_KEY", typeof(int)).DefaultValue = 0;
                projectTable.Columns.Add("principal__client_id", typeof(string)).DefaultValue = string.Empty;
                projectTable.Columns.Add("department__department_id", typeof(string)).DefaultValue = string.Empty;
            }

            DataTable taskTable = dataSet.Tables["Task"];
            if (taskTable != null)
            {
                taskTable.Columns.Add("principal__client_KEY", typeof(int)).DefaultValue = 0;
                taskTable.Columns.Add("principal__client_id", typeof(string)).DefaultValue = string.Empty;
            }
        }

        /// <summary>
        /// Builds a fresh Project table module over this DataSet on every call and asks it under
        /// the lock; nothing is cached between calls.
        /// </summary>
        public bool CanDelete(int projectKey)
        {
            lock (_lockObj)
            {
                return new Project(this, DataService).CanDelete(projectKey);
            }
        }

        public bool CanDeleteTask(int taskKey)
        {
            lock (_lockObj)
            {
                return new Task(this, DataService).CanDelete(taskKey);
            }
        }

        /// <summary>
        /// This is the only place DataService is set, so Validate, Save and every load method
        /// depend on initialization having run first. Project and Schedule_Item register only
        /// column changes, with a null row handler. The other tables also report row changes.
        /// </summary>
        protected override void OnInitialize()
        {
            DataService = ServiceManager.CurrentDataService;

            RegisterChangedDirty(_projectTable, ColumnChangedDirty, null);
            // Deleting a project or task row also deletes its schedule item; see the RowDeleted
            // handlers at the end.
            _projectTable.RowDeleted += ProjectTable_RowDeleted;
            RegisterChangedDirty(Tables["Project_Extension"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(_taskTable, ColumnChangedDirty, RowChangedDirty);
            _taskTable.RowDeleted += TaskTable_RowDeleted;
            RegisterChangedDirty(Tables["Schedule_Item"], ColumnChangedDirty, null);
            RegisterChangedDirty(Tables["Schedule_Item_Assignment"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Schedule_Entry"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Link"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Link_Group"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Interaction_Link"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Schedule_Item_Budget_Remaining_Entry"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Schedule_Item_Series"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Gofileroom_Workflow"], ColumnChangedDirty, RowChangedDirty);

            // Drops any relations left from the schema fills and rebuilds the set from the data
            // service. ColumnChangedDirty relies on "FK_Task__Project" from this set, and the
            // delete handlers rely on the schedule item relations.
            Relations.Clear();
            EntityTools.AddRelations(DataService, this);

            _customFieldSetupFacade.Initialize();

            // Runs after the handlers and relations are in place.
            base.OnInitialize();
        }

        /// <summary>
        /// Each validator is called before the "&amp;&amp; isValid", so every validator still runs
        /// after an earlier one fails. For example, if Project returns false, isValid becomes
        /// false, but Task and the custom fields are still validated and can report their own
        /// errors.
        /// </summary>
        public override bool Validate(DataSet dataSet)
        {
            bool isValid = new Project(dataSet, DataService).DataValidation();
            isValid = new ProjectExtension(dataSet, DataService).DataValidation() && isValid;
            isValid = new Task(dataSet, DataService).DataValidation() && isValid;
            isValid = _customFieldSetupFacade.Validate(dataSet) && isValid;
            return isValid;
        }

        protected override void ColumnChangedDirty(object sender, DataColumnChangeEventArgs e)
        {
            // Set while loading, so the changes a fill or merge makes neither mark the facade
            // dirty nor propagate to tasks.
            if (IsDirtySuspended)
            {
                return;
            }

            // ignore our newly added tasks
            if (e.Row.RowState == DataRowState.Detached)
            {
                // A detached row is still being built before it is added. Setting the engagement
                // key of a new project, the project key of a new extension, or any column of a new
                // task is setup, not a user edit.
                if ((e.Row.Table.TableName == "Project"
                     && e.Column.ColumnName == ProjectEntity.EngagementKey)
                    || (e.Row.Table.TableName == "Project_Extension"
                        && e.Column.ColumnName == ProjectExtensionEntity.ProjectKey)
                    || e.Row.Table.TableName == "Task")
                {
                    return;
                }
            }
            else if (e.Row.RowState == DataRowState.Unchanged)
            {
                // Column events on Task rows still reported as Unchanged return here. They neither
                // mark the facade dirty nor reach the propagation below.
                if (e.Row.Table.TableName == "Task")
                {
                    return;
                }
            }

            // Propagation walks the "FK_Task__Project" relation, which exists only after
            // OnInitialize rebuilds the relations. Detached and deleted rows are skipped because
            // they have no usable child rows.
            if (e.Row.RowState != DataRowState.Detached && e.Row.RowState != DataRowState.Deleted)
            {
                // Tasks keep a copy of their project's description. Each child task row is updated
                // at once, so the task data shows the new description without a reload.
                if (e.Column.ColumnName == ProjectEntity.Description)
                {
                    object projectDescription = e.Row[ProjectEntity.Description];
                    foreach (DataRow taskRow in e.Row.GetChildRows("FK_Task__Project"))
                    {
                        taskRow[TaskEntity.ProjectDescription] = projectDescription;
                    }
                }
                else if (e.Column.ColumnName == ProjectEntity.EngagementClientGalsaVelscription)
                {
                    // Same copy for the engagement client value, written into each child task's
                    // GalsaVelscription column.
                    object galsaVelscription = e.Row[ProjectEntity.EngagementClientGalsaVelscription];
                    foreach (DataRow taskRow in e.Row.GetChildRows("FK_Task__Project"))
                    {
                        taskRow[TaskEntity.GalsaVelscription] = galsaVelscription;
                    }
                }
            }

            // Reached by every change not returned above, including the project edits that were
            // just propagated.
            base.ColumnChangedDirty(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            // A second call returns before anything is disposed again.
            if (_isDisposed)
            {
                return;
            }

            if (disposing)
            {
                // Owned objects are released only on an explicit dispose, not when called with
                // disposing set to false.
                _customFieldSetupFacade.Dispose();
                _projectSetupRules.Dispose();
            }

            base.Dispose(disposing);
            _isDisposed = true;
        }

        public override bool Save()
        {
            // Runs before the base save so the parent-project changes are written in the same
            // save. Orphaned added schedule items, then custom values and links, are removed next,
            // so the base save does not insert rows whose owner is gone.
            _projectSetupRules.UpdateParentProject(DataService);
            TaskSetupFacade.DeleteOrphanedAddedScheduleItems(Tables["Schedule_Item"]);
            TaskSetupFacade.DeleteOrphanedAddedCustomValuesAndLinks(this);
            return base.Save();
        }

        public DataTable ProjectTable
        {
            get { return _projectTable; }
        }

        public DataTable TaskTable
        {
            get { return _taskTable; }
        }

        /// <summary>
        /// Matches projects whose start date or due date falls inside the inclusive range, or that
        /// span the whole range. For a range of 10 to 20: start 15 matches; start 5 with due 25
        /// matches the third branch; start 5 with a null due date matches nothing. The third branch
        /// uses strict comparisons because exact boundary dates are already covered by Between.
        /// </summary>
        public static Expression ProjectDateRangeRestriction(DateTime lowerInclusive, DateTime upperInclusive)
        {
            var startDateRestriction = Fields.TargetStartDate;
            var dueDateRestriction = Fields.CurrentDueDate;
            return (startDateRestriction.IsNotNull() &
                    startDateRestriction.Between(lowerInclusive, upperInclusive)) |
                   (dueDateRestriction.IsNotNull() &
                    dueDateRestriction.Between(lowerInclusive, upperInclusive)) |
                   (startDateRestriction.IsNotNull() &
                    startDateRestriction < lowerInclusive &
                    (dueDateRestriction.IsNotNull() &
                     dueDateRestriction > upperInclusive));
        }

        /// <summary>
        /// A project matches if the staff member is either responsible for it or assigned to it.
        /// </summary>
        public static Expression ProjectStaffRestriction(int staffKey)
        {
            return Fields.ResponsibleStaffKey == staffKey |
                   Fields.AssignedStaffKey == staffKey;
        }

        /// <summary>
        /// Runs the same parent-project update that Save runs first, without saving.
        /// </summary>
        public void UpdateParentProject()
        {
            _projectSetupRules.UpdateParentProject(DataService);
        }

        public void LoadOpenProjectsForClient(int clientKey)
        {
            // Uses the temporary key table, so the project restriction is evaluated once on the
            // server instead of being inlined in every query.
            LoadProjects(ProjectOpenRestriction &
                         Fields.EngagementClientKey == clientKey,
                true);
        }

        public void LoadOpenProjectsForStaff(int staffKey)
        {
            LoadProjects(ProjectOpenRestriction & ProjectStaffRestriction(staffKey), true);
        }

        /// <summary>
        /// Clears every table first, so loading replaces whatever was shown before rather than
        /// adding to it. AcceptChanges marks the fetched rows unchanged, so a later Save does not
        /// insert them again.
        /// </summary>
        public void LoadProjects([CanBeNull] Expression projectRestriction, bool useTemporaryTable)
        {
            IsDirtySuspended = true;

            // clear out the dataset when opening multiple engagements
            DataSetTools.Clear(this);

            LoadProjectData(DataService, projectRestriction, useTemporaryTable, this, true);
            AcceptChanges();

            IsDirtySuspended = false;
        }

        /// <summary>
        /// Fills a detached clone of Project_Extension, then merges into this DataSet only when
        /// rows came back. Unlike LoadProjects, existing data is not cleared.
        /// </summary>
        public void LoadExtensionsForProjects(int[] projectKeys)
        {
            IsDirtySuspended = true;

            DataSet temporaryDataSet = InvariantCulture.NewDataSet();
            temporaryDataSet.Tables.Add(Tables["Project_Extension"].Clone());

            TelveTro.Common.DataService.ICommonDataAdapter adapter = DataService.CreateDataAdapter(temporaryDataSet, "Project_Extension", null);
            adapter.Fill(temporaryDataSet, Fields.ProjectKey.In(Expression.ToArray(projectKeys)));

            DataTable extensionTable = temporaryDataSet.Tables["Project_Extension"];
            if (extensionTable.Rows.Count > 0)
            {
                Merge(temporaryDataSet);
                AcceptChanges();
            }

            IsDirtySuspended = false;
        }

        /// <summary>
        /// Loads one project by key with the restriction inlined, without the temporary key table.
        /// </summary>
        public void Load(int primaryKey)
        {
            LoadProjects(Fields.ProjectKey == primaryKey, false);
        }

        /// <summary>
        /// For Project, the first Client join renames ClientKey to EngagementClientKey to get the
        /// engagement client's id and principal key. The second join brings the principal client's
        /// key and id under the "principal__" prefix, matching AddExtraColumns. Task first extends
        /// ClientKey from EngagementClientKey and then uses the same two joins. Both results are
        /// trimmed to the target table's columns; any other table yields null.
        /// </summary>
        [CanBeNull]
        private static Expression GetExpressionForTable(DataTable table, [CanBeNull] Expression projectRestriction)
        {
            if (table.TableName == "Project")
            {
                return Entities.Project
                    .Join(Entities.Client.DropAllBut(
                              Fields.ClientKey,
                              Fields.ClientId,
                              Fields.PrincipalClientKey).Rename(
                              Fields.ClientKey,
                              Fields.EngagementClientKey),
                          Fields.EngagementClientKey)
                    .Join(Entities.Client.DropAllBut(Fields.ClientKey, Fields.ClientId).Prefix(
                              "", "principal__"),
                          Fields.PrincipalClientKey)
                    .Restrict(projectRestriction)
                    .DropAllBut(FieldReference.FromDataTable(table));
            }
            else if (table.TableName == "Task")
            {
                return Entities.Task
                    .Extend(Fields.ClientKey, Fields.EngagementClientKey)
                    .Join(
                        Entities.Client.DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.PrincipalClientKey),
                        Fields.ClientKey)
                    .Join(Entities.Client.DropAllBut(Fields.ClientKey, Fields.ClientId).Prefix(
                              "", "principal__"),
                          Fields.PrincipalClientKey)
                    .Restrict(projectRestriction)
                    .DropAllBut(FieldReference.FromDataTable(table));
            }
            else
            {
                return null;
            }
        }

        public void LoadTasksForProject(int projectKey)
        {
            IsDirtySuspended = true;

            lock (_lockObj)
            {
                Expression expression = GetExpressionForTable(_taskTable, Fields.ProjectKey == projectKey);
                // Casting to object makes this a plain null reference check, since == on these
                // expression types is used elsewhere to build query expressions.
                if ((object)expression != null)
                {
                    // Schedule items and task templates are limited to the keys the selected tasks
                    // reference, and all three tables come back from one QueryTables call.
                    Expression dropAllButExpression =
                        Entities.ScheduleItem.Restrict(
                            Fields.ScheduleItemKey.In(expression.DropAllBut(Fields.ScheduleItemKey)));
                    Expression taskTemplateDropAllButExpression =
                        Entities.TaskTemplate.Restrict(
                            Fields.TaskTemplateKey.In(expression.DropAllBut(Fields.TaskTemplateKey)));
                    DataSet dataSet = DataService.QueryTables(
                        new[]
                        {
                            "Task", "Schedule_Item",
                            "Task_Template"
                        },
                        new[] { expression, dropAllButExpression, taskTemplateDropAllButExpression });
                    // Limits RemoveDeletedRows to tasks of this project, leaving task rows of
                    // other loaded projects alone.
                    string restrictingFilterExpression =
                        string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                            TaskEntity.ProjectKey, projectKey);
                    RemoveDeletedRows(_taskTable, dataSet.Tables["Task"],
                        TaskEntity.TaskKey, restrictingFilterExpression);
                    // preserveChanges is false, so fetched values overwrite local ones. Columns
                    // this DataSet lacks are ignored.
                    _taskTable.DataSet.Merge(dataSet, false, MissingSchemaAction.Ignore);
                    AcceptChanges();
                }
            }

            IsDirtySuspended = false;
        }

        /// <summary>
        /// Static variant that loads only the Task table into the given table. It sets no dirty
        /// suspension, takes no lock and does not call AcceptChanges, so the caller decides how the
        /// merged rows are treated.
        /// </summary>
        public static void LoadTasksForProject(int projectKey, DataTable taskTable, ICommonDataService dataService)
        {
            Expression expression = GetExpressionForTable(taskTable, Fields.ProjectKey == projectKey);
            DataTable loadTable = dataService.QueryTable("Task", expression, null);
            taskTable.Merge(loadTable, false, MissingSchemaAction.Ignore);
        }

        public bool Delete(int primaryKey)
        {
            return Delete(ProjectEntity.Instance, primaryKey);
        }

        public bool DeleteTask(int taskKey)
        {
            return Delete(TaskEntity.Instance, taskKey);
        }

        /// <summary>
        /// Asks the server directly and ignores what is loaded locally. The open condition is the
        /// same as ProjectOpenRestriction, limited to one engagement.
        /// </summary>
        public static bool EngagementHasOpenProjects(IDataService dataService, int engagementKey)
        {
            return dataService.Exists(
                Entities.Project
                    .Restrict(Fields.EngagementKey == engagementKey
                              & Fields.TrackingDescriptionKey.NotIn(TrackingDescription.Invoiced,
                                  TrackingDescription.TimeEntry))
                    .DropAllBut(Fields.ProjectKey));
        }

        /// <summary>
        /// Determines whether the client has open projects.
        /// </summary>
        /// <param name="dataSet">The data set.</param>
        /// <param name="clientKey">The client key.</param>
        /// <returns><c>true</c> if the client has open projects, otherwise <c>false</c>.</returns>
        public static bool HasOpenProjectsByClientKey(DataSet dataSet, object clientKey)
        {
            // Inspects only rows already loaded into the given DataSet, and Select skips deleted
            // rows. When clientKey is not a boxed int, for example null, the client condition is
            // left off and any open project counts. With key 7 the filter reads NOT (key IN
            // (Invoiced, TimeEntry)) AND engagement client key = 7.
            bool hasOpen = false;
            DataTable table = dataSet.Tables["Project"];

            if (table != null && table.Rows.Count > 0)
            {
                string filter = string.Format(new DataSetExpressionFormatter(), "NOT ({0:@} IN ({1}, {2}))",
                    ProjectEntity.TrackingDescriptionKey, (int)TrackingDescription.Invoiced,
                    (int)TrackingDescription.TimeEntry);

                if (clientKey is int)
                {
                    filter += string.Format(new DataSetExpressionFormatter(),
                        " AND {0:@} = {1}", ProjectEntity.EngagementClientKey, clientKey);
                }

                DataRow[] rows = table.Select(filter);

                hasOpen = rows.Length != 0;
            }

            return hasOpen;
        }

        public static DataSet LoadProjectData(
            ICommonDataService dataService,
            [CanBeNull] Expression projectRestriction,
            bool useTemporaryTable)
        {
            // Builds the full project schema in a new DataSet and always loads custom values into
            // it.
            DataSet dataSet = InvariantCulture.NewDataSet();
            ProjectModel.FillSchema(dataSet, dataService);

            LoadProjectData(dataService, projectRestriction, useTemporaryTable, dataSet, true);

            return dataSet;
        }

        public static void LoadProjectData(
            ICommonDataService dataService,
            Expression projectRestriction,
            bool useTemporaryTable,
            DataSet dataSet,
            bool loadCustomValues)
        {
            // Schedule item keys come from two sources: the restricted projects' own schedule
            // items, and those of tasks under the same projects. Their union drives every
            // dependent query.
            Expression projectExpression = Entities.Project.Restrict(projectRestriction)
                .DropAllBut(Fields.ScheduleItemKey);

            Expression scheduleItemProjectExpression = Fields.ProjectKey.In(
                Entities.Project
                    .Restrict(projectRestriction)
                    .DropAllBut(Fields.ProjectKey));

            Expression taskExpression =
                new PhysicalTableReference(Entities.Task.Name)
                    .Restrict(scheduleItemProjectExpression)
                    .DropAllBut(Fields.ScheduleItemKey);

            List<TableQuery> queries = new List<TableQuery>();

            Expression expression = projectExpression.Union(taskExpression);
            // With the temporary table, the key union runs once as "schedule_item_keys" and later
            // queries refer to it by PriorResult. Without it, the expressions are passed in and
            // repeated inside each query.
            if (useTemporaryTable)
            {
                queries.Add(new TableQuery("schedule_item_keys", expression));
                expression = Expression.PriorResult("schedule_item_keys", Fields.ScheduleItemKey);
                queries.AddRange(ProjectModel.RetrieveProjectDataQueries(dataSet, expression));
            }
            else
            {
                queries.AddRange(
                    ProjectModel.RetrieveProjectDataQueries(dataSet, expression, projectRestriction,
                        scheduleItemProjectExpression));
            }

            DataTable customFieldTable = dataSet.Tables["Custom_Field"];
            // Custom fields are fetched only for the Project and Task table information keys.
            // Custom values are matched by RowKey against the schedule item keys of the selected
            // projects and tasks.
            if (loadCustomValues && customFieldTable != null)
            {
                var customFieldRestriction =
                    Entities.CustomField.Restrict(
                            Fields.TableInformationKey.In(TableInfo.Project.TableInformationKey,
                                TableInfo.Task.TableInformationKey))
                        .DropAllBut(FieldReference.FromDataTable(customFieldTable));

                queries.Add(new TableQuery("Custom_Field", customFieldRestriction));

                Expression customValueExpression =
                    (Fields.TableInformationKey == Expression.Constant(TableInfo.Project.TableInformationKey) &
                     Fields.RowKey.In(projectExpression)) |
                    (Fields.TableInformationKey == Expression.Constant(TableInfo.Task.TableInformationKey) &
                     Fields.RowKey.In(taskExpression));

                Expression customValueProjection =
                    Entities.CustomValue
                        .Restrict(customValueExpression)
                        .DropAllBut(
                            FieldReference.FromDataTable(dataSet
                                .Tables["Custom_Value"]));
                queries.Add(new TableQuery("Custom_Value", customValueProjection));
            }

            DataSet queryResult =
                dataService.QueryTables(queries);
            // The helper key table exists only to feed the other queries; it is removed so the
            // merge does not try to add it.
            if (useTemporaryTable)
            {
                queryResult.Tables.Remove("schedule_item_keys");
            }

            // preserveChanges is true here, so pending local edits win over fetched values.
            // Columns this DataSet lacks are ignored.
            dataSet.Merge(queryResult, true, MissingSchemaAction.Ignore);
        }

        private static void ProjectTable_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            // Reacts only to real deletions, deleting the project's schedule item through the
            // "FK_Project__Schedule_Item" relation.
            if (e.Action == DataRowAction.Delete)
            {
                TaskSetupFacade.DeleteParentScheduleItem("FK_Project__Schedule_Item", e.Row);
            }
        }

        private static void TaskTable_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            // Same cleanup for tasks, through the "FK_Task__Schedule_Item" relation.
            if (e.Action == DataRowAction.Delete)
            {
                TaskSetupFacade.DeleteParentScheduleItem("FK_Task__Schedule_Item", e.Row);
            }
        }
    }
}
