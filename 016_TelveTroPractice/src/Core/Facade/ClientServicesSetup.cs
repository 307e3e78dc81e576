/*
 * Holds the editing state for one project template and its related rows in a single dataset. The
 * constructor fills schemas for the template, its entity, extension and assignment rows, task
 * templates and their assignments, schedule item series, custom fields, custom values and the link
 * tables. A separate list table in its own dataset holds every template for browsing and is
 * refreshed by LoadList. Load fetches one template's rows with one batched query and merges them
 * in while IsDirtySuspended is set. Within this class DataService is assigned only in
 * OnInitialize, so both loads depend on it having run. The helpers at the end number new
 * extensions and task templates from the rows already loaded.
 */
using System;
using System.Data;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Core.Facade
{
    /// <summary>
    /// Facade over project template tables; this instance is itself the DataSet that FillSchema,
    /// Tables, Relations and Merge act on.
    /// </summary>
    public class ProjectTemplateSetupFacade : SetupFacade, ISupportsIsDirtySuspended
    {
        /// <summary>
        /// Lives in a separate DataSet from the edit tables, so list refreshes and the edit table
        /// with the same name never share rows.
        /// </summary>
        private readonly DataTable _projectTemplateListTable;
        /// <summary>
        /// The edit table for the template being loaded, taken from this dataset's own Tables.
        /// </summary>
        private readonly DataTable _projectTemplateTable;
        private readonly ProjectTemplateEntity _projectTemplateEntity;
        /// <summary>
        /// Guards Dispose so repeated calls do nothing.
        /// </summary>
        private bool _isDisposed;

        public ProjectTemplateSetupFacade()
        {
            // A throwaway dataset that only hosts the list table; its schema is filled from the
            // same entity as the edit table.
            DataSet templateDataSet = InvariantCulture.NewDataSet();

            _projectTemplateEntity = ProjectTemplateEntity.Instance;
            _projectTemplateEntity.FillSchema(templateDataSet, false);

            // Each FillSchema call adds one table schema to this dataset, and BuildSchema adds the
            // tables that LinksControlData requires, so every table name used later resolves.
            _projectTemplateEntity.FillSchema(this, false);
            ProjectTemplateEntityEntity.Instance.FillSchema(this, false);
            ProjectTemplateExtensionEntity.Instance.FillSchema(this, false);
            ProjectTemplateAssignmentEntity.Instance.FillSchema(this, false);
            TaskTemplateEntity.Instance.FillSchema(this, false);
            TaskTemplateAssignmentEntity.Instance.FillSchema(this, false);
            ScheduleItemSeriesEntity.Instance.FillSchema(this, false);
            CustomFieldEntity.Instance.FillSchema(this, false);
            CustomValueEntity.Instance.FillSchema(this, false);
            EntityBase.BuildSchema(this, TelveTro.PracticeSchema.TableModules.Models.LinksControlData.RequiredEntities);

            // Both lookups must follow the FillSchema calls, because the tables don't exist until
            // the schemas are filled.
            _projectTemplateListTable = templateDataSet.Tables[_projectTemplateEntity.TableName];
            _projectTemplateTable = Tables[_projectTemplateEntity.TableName];
        }

        protected override void OnInitialize()
        {
            // DataService is set first because EntityTools.AddRelations below receives it.
            DataService = ServiceManager.CurrentDataService;

            // The handlers are attached after construction, so building the schema raises no dirty
            // events. Project_Template gets column and row-changed handlers but no RowDeleted
            // handler.
            _projectTemplateTable.ColumnChanged += ColumnChangedDirty;
            Tables["Project_Template_Entity"].ColumnChanged += ColumnChangedDirty;
            Tables["Project_Template_Extension"].ColumnChanged += ColumnChangedDirty;
            Tables["Project_Template_Assignment"].ColumnChanged += ColumnChangedDirty;
            Tables["Task_Template"].ColumnChanged += ColumnChangedDirty;
            Tables["Task_Template_Assignment"].ColumnChanged += ColumnChangedDirty;
            Tables["Project_Template"].ColumnChanged += ColumnChangedDirty;
            Tables["Schedule_Item_Series"].ColumnChanged += ColumnChangedDirty;
            Tables["Project_Template_Entity"].RowChanged += RowChangedDirty;
            Tables["Project_Template_Extension"].RowChanged += RowChangedDirty;
            Tables["Project_Template_Assignment"].RowChanged += RowChangedDirty;
            Tables["Task_Template"].RowChanged += RowChangedDirty;
            Tables["Task_Template_Assignment"].RowChanged += RowChangedDirty;
            Tables["Project_Template"].RowChanged += RowChangedDirty;
            Tables["Schedule_Item_Series"].RowChanged += RowChangedDirty;
            Tables["Project_Template_Entity"].RowDeleted += RowChangedDirty;
            Tables["Project_Template_Extension"].RowDeleted += RowChangedDirty;
            Tables["Project_Template_Assignment"].RowDeleted += RowChangedDirty;
            Tables["Task_Template"].RowDeleted += RowChangedDirty;
            Tables["Task_Template_Assignment"].RowDeleted += RowChangedDirty;
            Tables["Schedule_Item_Series"].RowDeleted += RowChangedDirty;

            // The link and custom value tables are wired through RegisterChangedDirty with the
            // same two handlers instead of direct subscriptions.
            RegisterChangedDirty(Tables["Link"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Link_Group"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Interaction_Link"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Custom_Value"], ColumnChangedDirty, RowChangedDirty);
            // Existing relations are dropped before EntityTools.AddRelations rebuilds them from
            // DataService, and only then does base initialization run.
            Relations.Clear();
            EntityTools.AddRelations(DataService, this);
            base.OnInitialize();
        }
        public override bool Save()
        {
            // Orphaned added custom values and links are handled on this dataset before base.Save
            // persists anything.
            TaskSetupFacade.DeleteOrphanedAddedCustomValuesAndLinks(this);

            return base.Save();
        }

        /// <summary>
        /// Runs the DataValidation of four table modules over the given dataset. Because &amp;=
        /// does not short-circuit, every module validates even after an earlier one fails. For
        /// example, with results true, false and true, all three still run and the method returns
        /// false.
        /// </summary>
        public override bool Validate(DataSet dataSet)
        {
            TelveTro.PracticeSchema.TableModules.ProjectTemplate tableModule = new TelveTro.PracticeSchema.TableModules.ProjectTemplate(dataSet, DataService);
            bool valid = tableModule.DataValidation();

            TelveTro.PracticeSchema.TableModules.ProjectTemplateEntity templateEntityTableModule = new TelveTro.PracticeSchema.TableModules.ProjectTemplateEntity(dataSet, DataService);
            valid &= templateEntityTableModule.DataValidation();

            TelveTro.PracticeSchema.TableModules.ProjectTemplateExtension templateExtensionTableModule = new TelveTro.PracticeSchema.TableModules.ProjectTemplateExtension(dataSet, DataService);
            valid &= templateExtensionTableModule.DataValidation();

            TelveTro.PracticeSchema.TableModules.TaskTemplate taskTemplateTableModule = new TelveTro.PracticeSchema.TableModules.TaskTemplate(dataSet, DataService);
            valid &= taskTemplateTableModule.DataValidation();

            return valid;
        }
        /// <summary>
        /// Filters column changes before the base handler sees them. On detached rows, it ignores
        /// the engagement template key on a template, the project template key on an extension, and
        /// any change to a task template. It also ignores changes to task template rows that still
        /// report Unchanged. Every other change goes to base.ColumnChangedDirty.
        /// </summary>
        protected override void ColumnChangedDirty(object sender, DataColumnChangeEventArgs e)
        {
            if (e.Row.RowState == DataRowState.Detached)
            {
                if (e.Row.Table.TableName == "Project_Template" && e.Column.ColumnName == ProjectTemplateEntity.EngagementTemplateKey)
                    return;

                if (e.Row.Table.TableName == "Project_Template_Extension" && e.Column.ColumnName == ProjectTemplateExtensionEntity.ProjectTemplateKey)
                    return;

                if (e.Row.Table.TableName == "Task_Template") //since we get task templates as children, they will be detached when making changes to the project template
                    return;
            }
            else if (e.Row.RowState == DataRowState.Unchanged && e.Row.Table.TableName == "Task_Template")
            {
                return;
            }
            base.ColumnChangedDirty(sender, e);
        }
        protected override void Dispose(bool disposing)
        {
            // The flag is set only after base.Dispose returns, so a base call that throws is
            // attempted again on the next Dispose.
            if (_isDisposed)
            {
                return;
            }
            base.Dispose(disposing);
            _isDisposed = true;
        }

        //ProjectTemplate tables
        public DataTable ProjectTemplateListTable { get { return _projectTemplateListTable; } }
        /// <summary>
        /// The edit table for the loaded template, the same instance that receives the column and
        /// row handlers.
        /// </summary>
        public DataTable ProjectTemplateTable { get { return _projectTemplateTable; } }

        public void LoadList(bool preserveChanges)
        {
            // Fetches the entire project template table and not one row, so the list reflects
            // every template.
            DataSet templateDataSet = DataService.Get(ProjectTemplateEntity._TableName);
            DataTable templateTable = templateDataSet.Tables[ProjectTemplateEntity._TableName];
            // RemoveDeletedRows is given the key column and an empty filter before the merge.
            // DataTable.Merge then keeps the list table's own pending changes when preserveChanges
            // is true.
            RemoveDeletedRows(_projectTemplateListTable, templateTable, ProjectTemplateEntity.ProjectTemplateKey, string.Empty);
            _projectTemplateListTable.Merge(templateTable, preserveChanges);
        }
        public void Load(int primaryKey)
        {
            // The previous IsDirtySuspended value is captured and restored in finally. An outer
            // caller that already suspended it keeps its setting, even if a query throws.
            bool oldIsDirtySuspended = IsDirtySuspended;
            IsDirtySuspended = true;
            try
            {
                // Every query below is built from this one key restriction, so all rows come from
                // the same template.
                Expression kf = Fields.ProjectTemplateKey == primaryKey;

                Expression templateExpression = Entities.ProjectTemplate
                    .Restrict(kf)
                    .DropAllBut(FieldReference.FromDataTable(Tables[ProjectTemplateEntity._TableName]));

                Expression templateEntityExpression = Entities.ProjectTemplateEntity
                    .Restrict(kf)
                    .DropAllBut(FieldReference.FromDataTable(Tables[ProjectTemplateEntityEntity._TableName]));

                Expression templateExtensionExpression = Entities.ProjectTemplateExtension
                    .Restrict(kf)
                    .DropAllBut(FieldReference.FromDataTable(Tables[ProjectTemplateExtensionEntity._TableName]));

                Expression templateAssignExpression = Entities.ProjectTemplateAssignment
                    .Restrict(kf)
                    .DropAllBut(FieldReference.FromDataTable(Tables[ProjectTemplateAssignmentEntity._TableName]));

                Expression taskTemplateExpression = Entities.TaskTemplate
                    .Restrict(kf)
                    .DropAllBut(FieldReference.FromDataTable(Tables[TaskTemplateEntity._TableName]));

                // Assignments have no template key of their own here, so they are selected through
                // a subquery. For example, template 7 with task templates 30 and 31 yields the
                // assignments whose task template key is 30 or 31.
                Expression taskTemplateAssignExpression = Entities.TaskTemplateAssignment
                    .Restrict(PracticeSchema.Fields.TaskTemplateKey.In(
                        Entities.TaskTemplate
                        .Restrict(kf)
                        .DropAllBut(Fields.TaskTemplateKey)))
                    .DropAllBut(FieldReference.FromDataTable(Tables[TaskTemplateAssignmentEntity._TableName]));

                // Only the series referenced by the template row's ScheduleItemSeriesKey are
                // fetched.
                Expression templateScheduleItemSeriesExpression = Entities.ScheduleItemSeries
                    .Restrict(PracticeSchema.Fields.ScheduleItemSeriesKey.In(
                        Entities.ProjectTemplate
                        .Restrict(kf)
                        .DropAllBut(Fields.ScheduleItemSeriesKey)));

                // Custom fields are not tied to the template. Every field defined for the Project
                // or Task table information key is loaded.
                Expression templateCustomFieldExpression = Entities.CustomField
                    .Restrict(Fields.TableInformationKey.In(
                        TableInfo.Project.TableInformationKey,
                        TableInfo.Task.TableInformationKey))
                    .DropAllBut(FieldReference.FromDataTable(Tables[CustomFieldEntity._TableName]));

                // Takes custom values either from this template's own row or from rows of its task
                // templates. The task template keys are again found with a subquery.
                Expression templateCustomValueExpression = Entities.CustomValue
                    .Restrict(
                        (Fields.TableInformationKey == TableInfo.ProjectTemplate.TableInformationKey & Fields.RowKey == primaryKey) |
                        (Fields.TableInformationKey == TableInfo.TaskTemplate.TableInformationKey & Fields.RowKey.In(
                                Entities.TaskTemplate
                                    .Restrict(Fields.ProjectTemplateKey == primaryKey)
                                    .DropAllBut(Fields.TaskTemplateKey)
                            ))
                    )
                    .DropAllBut(FieldReference.FromDataTable(Tables[CustomValueEntity._TableName]));

                // All nine queries go to the service in one QueryTables call.
                DataSet templateDataSet = DataService.QueryTables(new[] {
                    new TableQuery(ProjectTemplateEntity._TableName, templateExpression),
                    new TableQuery(ProjectTemplateEntityEntity._TableName, templateEntityExpression),
                    new TableQuery(ProjectTemplateExtensionEntity._TableName, templateExtensionExpression),
                    new TableQuery(ProjectTemplateAssignmentEntity._TableName, templateAssignExpression),
                    new TableQuery(TaskTemplateEntity._TableName, taskTemplateExpression),
                    new TableQuery(TaskTemplateAssignmentEntity._TableName, taskTemplateAssignExpression),
                    new TableQuery(ScheduleItemSeriesEntity._TableName, templateScheduleItemSeriesExpression),
                    new TableQuery(CustomFieldEntity._TableName, templateCustomFieldExpression),
                    new TableQuery(CustomValueEntity._TableName, templateCustomValueExpression) });

                DataTable ptTable = templateDataSet.Tables[ProjectTemplateEntity._TableName];
                // If no template row comes back for the key, nothing is merged and the dataset
                // keeps its current contents.
                if (ptTable.Rows.Count > 0)
                {
                    // The filter text, for example "project_template_KEY = 7" shaped by
                    // DataSetExpressionFormatter, is passed to each RemoveDeletedRows call along
                    // with the fetched table and key column.
                    string fs = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectTemplateEntityEntity.ProjectTemplateKey, primaryKey); ;
                    RemoveDeletedRows(Tables[ProjectTemplateEntityEntity._TableName], templateDataSet.Tables[ProjectTemplateEntityEntity._TableName], ProjectTemplateEntityEntity.ProjectTemplateKey, fs);
                    RemoveDeletedRows(Tables[ProjectTemplateExtensionEntity._TableName], templateDataSet.Tables[ProjectTemplateExtensionEntity._TableName], ProjectTemplateExtensionEntity.ProjectTemplateKey, fs);
                    RemoveDeletedRows(Tables[ProjectTemplateAssignmentEntity._TableName], templateDataSet.Tables[ProjectTemplateAssignmentEntity._TableName], ProjectTemplateAssignmentEntity.ProjectTemplateKey, fs);
                    RemoveDeletedRows(Tables["Task_Template"], templateDataSet.Tables[TaskTemplateEntity._TableName], "project_template_KEY", fs);
                    // Assignment rows are cleared outright rather than filtered, because they
                    // carry no template key to filter on.
                    DataSetTools.Clear(Tables[TaskTemplateAssignmentEntity._TableName]);

                    // MissingSchemaAction.Ignore drops any fetched column or table that this
                    // dataset's schema does not define.
                    Merge(templateDataSet, false, MissingSchemaAction.Ignore);
                    TelveTro.PracticeSchema.TableModules.Models.LinksControlData.Get(DataService, this, ProjectTemplateEntity._TableName, primaryKey);
                    // Links are loaded once for the template and once for each row in
                    // Task_Template, using each row's task_template_KEY.
                    foreach (DataRow row in Tables["Task_Template"].Rows)
                    {
                        TelveTro.PracticeSchema.TableModules.Models.LinksControlData.Get(DataService, this, TaskTemplateEntity._TableName, (int)row["task_template_KEY"]);
                    }
                    #region Custom Values
                    DataTable ctTable = this.Tables[CustomValueEntity._TableName];
                    // The null check skips this step if the schema has no custom value table; here
                    // the filter argument is null instead of a string.
                    if (ctTable != null)
                    {
                        DataTable templateCtTable = templateDataSet.Tables[CustomValueEntity._TableName];
                        RemoveDeletedRows(ctTable, templateCtTable, CustomValueEntity.CustomValueKey, null);
                        ctTable.Merge(templateCtTable);
                    }
                    #endregion
                    #region Custom Fields
                    DataTable cfTable = this.Tables[CustomFieldEntity._TableName];
                    if (cfTable != null)
                    {
                        // The filter is built from the Client table information key and passed to
                        // RemoveDeletedRows before the fetched custom fields are merged.
                        string cfFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", CustomFieldEntity.TableInformationKey, TableInfo.Client.TableInformationKey);
                        DataTable templateCfTable = templateDataSet.Tables[CustomFieldEntity._TableName];
                        RemoveDeletedRows(cfTable, templateCfTable, CustomFieldEntity.CustomFieldKey, cfFilter);
                        cfTable.Merge(templateCfTable);
                    }
                    #endregion
                }
            }
            finally
            {
                IsDirtySuspended = oldIsDirtySuspended;
            }
        }
        public bool Delete(int primaryKey)
        {
            // Delegates to the base Delete with the template entity held since construction.
            return Delete(_projectTemplateEntity, primaryKey);
        }

        /// <summary>
        /// Finds the highest extension number among loaded extension rows for the given template
        /// and adds one. For example, existing numbers 1, 2 and 5 give 6, and no rows give 1.
        /// DataTable.Select skips deleted rows by default, and rows not loaded into this dataset
        /// are not counted.
        /// </summary>
        public int GetNextExtensionNumber(object projectTemplateKey)
        {
            int extensionNumber = 0;

            string rowFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                             ProjectTemplateExtensionEntity.ProjectTemplateKey, projectTemplateKey);

            DataTable projectExtensionTable = Tables[ProjectTemplateExtensionEntity._TableName];
            DataRow[] projectExtensionRows = projectExtensionTable.Select(rowFilter,
                      ProjectTemplateExtensionEntity.ExtensionNumber + " DESC");

            if (projectExtensionRows.Length > 0)
                extensionNumber =
                    (int)projectExtensionRows[0][ProjectTemplateExtensionEntity.ExtensionNumber];

            return extensionNumber + 1;
        }
        /// <summary>
        /// Uses the same scheme for task templates, ordered by completion_order. For example,
        /// orders 1, 2 and 3 give 4, and a template with no task templates gives 1.
        /// </summary>
        public int GetNextTaskTemplateCompletionOrder(object projectTemplateKey)
        {
            int order = 0;
            string rowFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                             "project_template_KEY", projectTemplateKey);

            DataTable projectexpenseTable = Tables[TaskTemplateEntity._TableName];
            DataRow[] projectexpenseRows = projectexpenseTable.Select(rowFilter,
                      "completion_order DESC");

            if (projectexpenseRows.Length > 0)
                order = (int)projectexpenseRows[0]["completion_order"];

            return order + 1;
        }
    }
    /// <summary>
    /// Event data that carries a single DataRow; the private setter means only the constructor
    /// assigns it.
    /// </summary>
    public class CSPaymentReceiptEventArgs : EventArgs
    {
        public DataRow Row { get; private set; }

        public CSPaymentReceiptEventArgs(DataRow row)
        {
            Row = row;
        }
    }
}
