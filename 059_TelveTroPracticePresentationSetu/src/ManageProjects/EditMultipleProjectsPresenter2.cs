/*
 * Drives a wizard that applies one action to a set of selected projects: changing project fields,
 * adding an extension, or adding tasks. The form's button and control events route here; Next
 * picks a tab from the chosen radio button, and Finish runs the matching save path. Each path
 * works in one of two modes: with no parent data set it queries and saves through the data
 * service, and with a parent data set it reads and merges into those in-memory tables instead.
 * Task saving runs on a worker behind a modal busy indicator and collects per-project errors for
 * one report, while extension saving collects capped error lines for a message box.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.OptionalPromptDialog;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using JetBrains.Annotations;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    /// <summary>
    /// Owns the lifetime of the local task data source created when the tasks tab loads, and
    /// releases it in Dispose.
    /// </summary>
    public class EditMultipleProjectsPresenter2 : IDisposable
    {
        #region Constants

        /// <summary>
        /// Cap on per-project error lines shown after saving extensions; once it is reached, a
        /// single too-many-errors line is appended instead.
        /// </summary>
        private const int MaxProjectNumsToDisplay = 30;

        #endregion Constants

        #region Fields

        private EditMultipleProjectsForm _editMultipleProjectsForm;
        private readonly IDataService _dataService;
        /// <summary>
        /// Created lazily the first time the change-project-info tab is entered, then reused on
        /// later visits.
        /// </summary>
        private EditMultipleProjectsPresenter _multipleUpdatePresenter;
        /// <summary>
        /// Stays null until the tasks control raises Loading; the task grid binds to it and its
        /// task rows serve as the template copied into every selected project.
        /// </summary>
        private ProjectSetupFacade _localDataSource;
        private readonly ICollection<int> _selectedProjectKeys;
        /// <summary>
        /// Keys in table form, so they can be wrapped in an Expression for the In() restrictions
        /// used by the database queries.
        /// </summary>
        private readonly DataTable _selectedProjectTable;
        /// <summary>
        /// Null means every read and save goes through the data service; otherwise reads come from
        /// these tables and results are merged back into them.
        /// </summary>
        private readonly DataSet _parentDataSet;
        /// <summary>
        /// Guards Dispose so a second call does nothing.
        /// </summary>
        private bool _isDisposed;

        #endregion Fields

        #region Public API

        /// <summary>
        /// Only captures state; no queries run until the form's controls raise their Loading
        /// events.
        /// </summary>
        public EditMultipleProjectsPresenter2(ICollection<int> selectedProjectKeys, [CanBeNull] DataSet parentDataSet)
        {
            _dataService = ServiceManager.CurrentDataService;
            _selectedProjectKeys = selectedProjectKeys;
            _selectedProjectTable = selectedProjectKeys.ToDataTable();
            _parentDataSet = parentDataSet;
        }

        /// <summary>
        /// Assigning a new form detaches every handler from the previous one first, so handlers are
        /// never doubled, and assigning null just detaches.
        /// </summary>
        public EditMultipleProjectsForm EditMultipleProjectsForm
        {
            get { return _editMultipleProjectsForm; }
            set
            {
                if (_editMultipleProjectsForm != null)
                {
                    _editMultipleProjectsForm.BackButtonClicked -= editMultipleProjectsForm_BackButtonClicked;
                    _editMultipleProjectsForm.NextButtonClicked -= editMultipleProjectsForm_NextButtonClicked;
                    _editMultipleProjectsForm.FinishButtonClicked -= editMultipleProjectsForm_FinishButtonClicked;
                    _editMultipleProjectsForm.CancelButtonClicked -= editMultipleProjectsForm_CancelButtonClicked;
                    _editMultipleProjectsForm.EditMultipleProjectsExtensionControl.ExtensionNumberValueChanged -= EditMultipleProjectsExtensionControl_ExtensionNumberValueChanged;
                    _editMultipleProjectsForm.EditMultipleProjectsExtensionControl.DueDateDropDownCalendarValueChanged -= EditMultipleProjectsExtensionControl_DueDateDropDownCalendarValueChanged;
                    _editMultipleProjectsForm.EditMultipleProjectsTasksControl.TaskGridRowCountChanged -= EditMultipleProjectsTasksControl_AfterTaskGridRowCountChanged;
                    _editMultipleProjectsForm.EditMultipleProjectsTasksControl.Loading -= EditMultipleProjectsTasksControl_Loading;
                    _editMultipleProjectsForm.EditMultipleProjectsExtensionControl.Loading -= EditMultipleProjectsExtensionControl_Loading;
                    _editMultipleProjectsForm.FormClosing -= editMultipleProjectsForm_FormClosing;
                }

                _editMultipleProjectsForm = value;

                if (_editMultipleProjectsForm != null)
                {
                    _editMultipleProjectsForm.BackButtonClicked += editMultipleProjectsForm_BackButtonClicked;
                    _editMultipleProjectsForm.NextButtonClicked += editMultipleProjectsForm_NextButtonClicked;
                    _editMultipleProjectsForm.FinishButtonClicked += editMultipleProjectsForm_FinishButtonClicked;
                    _editMultipleProjectsForm.CancelButtonClicked += editMultipleProjectsForm_CancelButtonClicked;
                    _editMultipleProjectsForm.EditMultipleProjectsExtensionControl.ExtensionNumberValueChanged += EditMultipleProjectsExtensionControl_ExtensionNumberValueChanged;
                    _editMultipleProjectsForm.EditMultipleProjectsExtensionControl.DueDateDropDownCalendarValueChanged += EditMultipleProjectsExtensionControl_DueDateDropDownCalendarValueChanged;
                    _editMultipleProjectsForm.EditMultipleProjectsTasksControl.TaskGridRowCountChanged += EditMultipleProjectsTasksControl_AfterTaskGridRowCountChanged;
                    _editMultipleProjectsForm.EditMultipleProjectsTasksControl.Loading += EditMultipleProjectsTasksControl_Loading;
                    _editMultipleProjectsForm.EditMultipleProjectsExtensionControl.Loading += EditMultipleProjectsExtensionControl_Loading;
                    _editMultipleProjectsForm.FormClosing += editMultipleProjectsForm_FormClosing;

                    // The add-tasks choice appears only if the user has the add-task privilege,
                    // the project management license has not expired, and the multiple-office role
                    // check passes for every selected key; otherwise the radio stays hidden.
                    var priv = _dataService.Authorization.Privileges;
                    bool CSLicenseExpired = ServiceManager.CurrentDataService.License.IsProjectManagementExpired;
                    bool addTasksEnabled = false;
                    if (priv.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Add) && !CSLicenseExpired)
                        addTasksEnabled = TableModules.Project.CheckProjectHasMultipleOfficeRole(_dataService, _selectedProjectKeys,
                           Privileges.CSP_Data_SchItem_Project_Tasks_Add_MOSS, Privileges.CSP_Data_SchItem_Project_Tasks_Add_MOSO);
                    _editMultipleProjectsForm.AddTasksRadioVisible = addTasksEnabled;
                }
            }
        }

        /// <summary>
        /// Proposes the next extension number, one above the highest number already used by any
        /// selected project.
        /// </summary>
        private void EditMultipleProjectsExtensionControl_Loading(object sender, EventArgs e)
        {
            int nextExtensionNum = 0;
            // With no parent data set, a single Max aggregate is queried; a DBNull result, meaning
            // no extensions exist, leaves the base at 0.
            if (_parentDataSet == null)
            {
                // Find extension number of all foreign keys
                var extensionsExpr = Entities.ProjectExtension
                    .Restrict(Fields.ProjectKey.In(new Expression(_selectedProjectTable)))
                    .SummarizeBy(Fields.ExtensionNumber.DefinedAs(Expression.Max(Fields.ExtensionNumber)));
                var extensionsRow = _dataService.QueryRow(extensionsExpr);
                if (extensionsRow != null && !extensionsRow.IsNull(ProjectExtensionEntity.ExtensionNumber))
                    nextExtensionNum = (int)extensionsRow[ProjectExtensionEntity.ExtensionNumber];
            }
            else
            {
                // The in-memory scan skips deleted rows so a removed extension's number is not
                // counted.
                foreach (DataRow extensionsRow in _parentDataSet.Tables["Project_Extension"].Rows)
                {
                    if (extensionsRow.RowState != DataRowState.Deleted
                        && _selectedProjectKeys.Contains(extensionsRow.Field<int>(ProjectExtensionEntity.ProjectKey)))
                    {
                        nextExtensionNum = Math.Max(nextExtensionNum, extensionsRow.Field<int>(ProjectEntity.ExtensionNumber));
                    }
                }
            }

            var extensionControl = _editMultipleProjectsForm.EditMultipleProjectsExtensionControl;
            // Worked example: existing extensions 1 and 3 give 4, and no extensions give 1. The
            // checked context throws OverflowException instead of wrapping if the maximum is
            // int.MaxValue.
            extensionControl.ExtensionNumberValue = checked(nextExtensionNum + 1);
        }

        /// <summary>
        /// Builds a standalone data source holding one placeholder project for the task grid; the
        /// placeholder is never saved itself.
        /// </summary>
        private void EditMultipleProjectsTasksControl_Loading(object sender, EventArgs e)
        {
            _localDataSource = new ProjectSetupFacade();
            _localDataSource.Initialize();

            DataTable scheduleItemSeriesTable = _localDataSource.Tables["Schedule_Item_Series"];
            DataRow newScheduleItemSeriesRow = scheduleItemSeriesTable.NewRow();
            // The -1 keys chain the placeholders together: the schedule item points at series -1,
            // and the project points at schedule item -1, so related rows resolve inside the local
            // data source.
            newScheduleItemSeriesRow[ScheduleItemSeriesEntity.ScheduleItemSeriesKey] = -1;
            scheduleItemSeriesTable.Rows.Add(newScheduleItemSeriesRow);

            DataTable scheduleItemTable = _localDataSource.Tables["Schedule_Item"];
            DataRow newScheduleItemRow = scheduleItemTable.NewRow();
            newScheduleItemRow[ScheduleItemEntity.ScheduleItemKey] = -1;
            newScheduleItemRow[ScheduleItemEntity.ScheduleItemSeriesKey] = -1;
            newScheduleItemRow[ScheduleItemEntity.ScheduleItemTypeKey] = ScheduleItemType.Project;
            scheduleItemTable.Rows.Add(newScheduleItemRow);

            DataRow newProjectRow = _localDataSource.ProjectTable.NewRow();
            newProjectRow[ProjectEntity.EngagementClientKey] = -1;
            newProjectRow[ProjectEntity.EngagementKey] = -1;
            newProjectRow[ProjectEntity.ScheduleItemKey] = -1;
            _localDataSource.ProjectTable.Rows.Add(newProjectRow);

            // Setup default values
            using (var projectModel = new ProjectModel(_dataService) { DataSourceRow = newProjectRow })
            {
                // Must run after the placeholder row is added to the table, because the model
                // writes its defaults into that row.
                PopulateDefaultValues(projectModel);
            }

            // Binding happens last, so the grid sees the placeholder project and its defaults.
            var tasksControl = _editMultipleProjectsForm.EditMultipleProjectsTasksControl.ProjectSetupTasksControl;
            tasksControl.BindData(_localDataSource);
            tasksControl.EnableTaskGrid(true);
        }

        /// <summary>
        /// Computes the earliest start, latest target completion and latest due date over the
        /// selected projects, plus the highest task completion order, and writes them as defaults.
        /// </summary>
        private void PopulateDefaultValues(ProjectModel projectModel)
        {
            // Default Start Date should be the earliest start date passed to this window
            // Default Complete Date should be the latest complete date passed to this window
            // Default Current Due Date should be the latest due date passed to this window
            // Default Completion Order should be the greatest completion order chosen
            DateTime? startDate = null;
            DateTime? endDate = null;
            DateTime? dueDate = null;
            int maxCompletionOrder = 0;

            // Database mode fetches both summaries in one QueryTables call; each result table
            // holds a single aggregated row.
            if (_parentDataSet == null)
            {
                Expression projectExpr = Entities.Project.Restrict(Fields.ProjectKey.In(new Expression(_selectedProjectTable)))
                    .SummarizeBy(
                        Fields.TargetStartDate.DefinedAs(Expression.Min(Fields.TargetStartDate)),
                        Fields.TargetCompleteDate.DefinedAs(Expression.Max(Fields.TargetCompleteDate)),
                        Fields.CurrentDueDate.DefinedAs(Expression.Max(Fields.CurrentDueDate)));
                Expression taskExpr = Entities.Task.Restrict(Fields.ProjectKey.In(new Expression(_selectedProjectTable)))
                    .SummarizeBy(Fields.CompletionOrder.DefinedAs(Expression.Max(Fields.CompletionOrder)));
                DataSet result = _dataService.QueryTables(new[]
                    {
                        new TableQuery("Project", projectExpr),
                        new TableQuery("Task", taskExpr)
                    });

                if (result != null)
                {
                    DataTable projectTable = result.Tables["Project"];
                    if (projectTable != null && projectTable.Rows.Count > 0)
                    {
                        DataRow projectRow = projectTable.Rows[0];
                        // The as-cast turns a DBNull aggregate into null, so a project with no
                        // date leaves that default unset.
                        startDate = projectRow[ProjectEntity.TargetStartDate] as DateTime?;
                        endDate = projectRow[ProjectEntity.TargetCompleteDate] as DateTime?;
                        dueDate = projectRow[ProjectEntity.CurrentDueDate] as DateTime?;
                    }

                    DataTable taskTable = result.Tables["Task"];
                    if (taskTable != null && taskTable.Rows.Count > 0)
                    {
                        DataRow taskRow = taskTable.Rows[0];
                        // A summarized value of DBNull leaves the order at 0.
                        if (!taskRow.IsNull(TaskEntity.CompletionOrder))
                            maxCompletionOrder = (int)taskRow[TaskEntity.CompletionOrder];
                    }
                }
            }
            else
            {
                // In-memory mode folds each non-deleted selected project's dates into the running
                // values through DateTimeTools.Min and Max.
                foreach (DataRow projectRow in _parentDataSet.Tables["Project"].Rows)
                {
                    if (projectRow.RowState != DataRowState.Deleted
                        && _selectedProjectKeys.Contains(projectRow.Field<int>(ProjectEntity.ProjectKey)))
                    {
                        var tempProjectModel = new ProjectModel(ServiceManager.CurrentDataService) { DataSourceRow = projectRow };
                        using (var project = tempProjectModel)
                        {
                            startDate = DateTimeTools.Min(new[] { startDate, project.TargetStartDateUtc });
                            endDate = DateTimeTools.Max(new[] { endDate, project.TargetCompleteDateUtc });
                            dueDate = DateTimeTools.Max(new[] { dueDate, project.CurrentDueDate });
                        }
                    }
                }

                // Get max completion order from selected child tasks
                foreach (DataRow taskRow in _parentDataSet.Tables["Task"].Rows)
                {
                    if (taskRow.RowState != DataRowState.Deleted
                        && _selectedProjectKeys.Contains(taskRow.Field<int>(TaskEntity.ProjectKey)))
                    {
                        maxCompletionOrder = Math.Max(maxCompletionOrder, taskRow.Field<int>(TaskEntity.CompletionOrder));
                    }
                }
            }

            // Date range is still in the project's time zone, but they need to be converted to UTC.
            if (startDate.HasValue)
            {
                // SpecifyKind only relabels the value as UTC; the clock time itself is not
                // shifted.
                startDate = DateTime.SpecifyKind(startDate.Value, DateTimeKind.Utc);
            }

            if (endDate.HasValue)
            {
                endDate = DateTime.SpecifyKind(endDate.Value, DateTimeKind.Utc);
            }

            if (dueDate.HasValue)
            {
                dueDate = DateTime.SpecifyKind(dueDate.Value, DateTimeKind.Utc);
            }

            projectModel.TargetStartDateUtc = startDate;
            projectModel.TargetCompleteDateUtc = endDate;
            // With no due date on any selected project, the default becomes today's local date.
            projectModel.CurrentDueDate = dueDate.HasValue ? dueDate.GetValueOrDefault() : DateTime.Today;
            // New task rows default to one past the highest completion order, so added tasks sort
            // after the existing ones. For example, a maximum of 4 gives 5, and no tasks give 1.
            _localDataSource.TaskTable.Columns[TaskEntity.CompletionOrder].DefaultValue = checked(maxCompletionOrder + 1);
        }

        /// <summary>
        /// The null check covers a click that arrives after the form has been detached.
        /// </summary>
        private void editMultipleProjectsForm_CancelButtonClicked(object sender, EventArgs e)
        {
            if (_editMultipleProjectsForm != null)
                _editMultipleProjectsForm.Close();
        }

        /// <summary>
        /// Errors are cleared only when the close is not cancelled, so a vetoed close keeps the row
        /// errors visible.
        /// </summary>
        private void editMultipleProjectsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Clear errors in data set if form is being closed
            if (!e.Cancel && _parentDataSet != null)
                _parentDataSet.ClearErrors();
        }

        /// <summary>
        /// The outcome depends on the active tab rather than the radio buttons, since Next has
        /// already switched tabs.
        /// </summary>
        private void editMultipleProjectsForm_FinishButtonClicked(object sender, EventArgs e)
        {
            switch (_editMultipleProjectsForm.ActiveTabKey)
            {
                // Applies the field changes and refreshes the preview, leaving the form open for
                // further edits.
                case "changeProjectInfo":
                    _multipleUpdatePresenter.ProcessUpdates();
                    _editMultipleProjectsForm.MultipleUpdateWithPreview.PreviewGrid.Refresh();
                    break;
                // The form closes after saving extensions even when some projects failed; those
                // failures have already been shown in a message box.
                case "addExtension":
                    SaveExtensions();
                    _editMultipleProjectsForm.Close();
                    break;
                // The form stays open when any project failed or the run was cancelled, so the
                // user can adjust the tasks and try again.
                case "addTasks":
                    if (SaveTasksWithProgress())
                    {
                        _editMultipleProjectsForm.Close();
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true only when SaveTasks reports no error rows.
        /// </summary>
        private bool SaveTasksWithProgress()
        {
            ErrorData errorData = null;

            // Fields are copied into locals so the worker delegate captures fixed references; the
            // data service is cloned for the worker's use.
            EditMultipleProjectsForm parentForm = _editMultipleProjectsForm;
            ICollection<int> selectedProjectKeys = _selectedProjectKeys;
            ProjectSetupFacade localDataSource = _localDataSource;
            IDataService dataService = _dataService.Clone();

            using (ManualResetEvent cancelRequested = new ManualResetEvent(false))
            {
                // The first delegate performs the save and reports progress. The second signals
                // cancelRequested, which SaveTasks polls once for each project. The event is
                // disposed when the using block ends, after this call returns.
                ThreadTools.CallWithModalBusyIndicator(
                    reportProgress =>
                    {
                        errorData = SaveTasks(parentForm,
                            reportProgress, cancelRequested, dataService, selectedProjectKeys, localDataSource, _parentDataSet);
                    },
                    () => cancelRequested.Set(),
                    parentForm);
            }

            // display generation error if there is one, otherwise fall through and close
            ErrorData.HandleError(parentForm, errorData);

            return errorData == null;
        }

        /// <summary>
        /// Static so that it works only with the values passed in. It copies the template tasks
        /// into each selected project, saving each project's changes or merging them into the
        /// parent data set, and returns the collected errors, or null if there are none.
        /// </summary>
        private static ErrorData SaveTasks(
            ThreadSafeControl parentForm,
            ReportProgress reportProgress,
            ManualResetEvent cancelRequested,
            IDataService dataService,
            ICollection<int> selectedProjectKeys,
            ProjectSetupFacade localDataSource,
            DataSet parentDataSet)
        {
            // One scratch data source is reused for every project and cleared between them.
            TaskSetupFacade dataSource = new TaskSetupFacade();
            dataSource.Initialize();
            // The Project and Project_Extension schemas are added only if the facade lacks them,
            // so that project and extension rows can be merged or loaded into it.
            if (!dataSource.Tables.Contains("Project"))
            {
                ProjectEntity.Instance.FillSchema(dataSource, false);
            }
            if (!dataSource.Tables.Contains("Project_Extension"))
            {
                ProjectExtensionEntity.Instance.FillSchema(dataSource, false);
            }
            ScheduleItemGroupModel.FillMissingSchema(dataSource);

            Task task = new Task(dataSource, dataService);
            ScheduleItem scheduleItem = new ScheduleItem(dataSource, dataService);
            ScheduleItemAssignment scheduleItemAssignment = new ScheduleItemAssignment(dataSource, dataService);
            // The same dictionary is passed to the target-date check for every project, so the
            // answers given while processing one project are available when the next is checked.
            var projectTargetDatesActions = new Dictionary<string, VistaStyleTaskDialog.TaskDialogResult>();

            GlossaryTerms terms = GlossaryTerms.Instance;
            GlossaryTerm projectTerm = terms.GetGlossaryTerm(CustomTerm.Project);
            // Five columns, in the same order as the five values passed to AddError below.
            var errorData = new ErrorData(projectTerm.Plural, new ErrorDataColumn[]
                {
                    new ErrorDataColumn(StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter2_SaveTasks_ErrorProjectNumberColumn, projectTerm.Singular)),
                    new ErrorDataColumn(terms.GetGlossaryTerm(CustomTerm.Client).Singular),
                    new ErrorDataColumn(terms.GetGlossaryTerm(CustomTerm.Engagement).Singular),
                    new ErrorDataColumn(
                        StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter2_SaveTasks_ErrorProjectTemplateIdColumn, projectTerm.Singular)),
                    new ErrorDataColumn(SetupStrings.EditMultipleProjectsPresenter2_SaveTasks_ErrorExceptionColumn)
                });
            // The expected count lets progress be reported against the full selection.
            errorData.ExpectedCount = selectedProjectKeys.Count;
            errorData.ProcessedCount = 0;

            bool cancel = false;

            foreach (int projectKey in selectedProjectKeys)
            {
                string errorMessage = null;

                DataRow projectRow;
                // In database mode, a partial project row is loaded into the scratch data source;
                // otherwise the row is found by primary key in the parent data set.
                if (parentDataSet == null)
                {
                    projectRow = dataSource.LoadPartialProject(dataService, projectKey);
                }
                else
                {
                    projectRow = parentDataSet.Tables["Project"].Rows.Find(projectKey);

                    // Pull any related rows from the selected rows into the temporary data set.
                    if (projectRow != null)
                    {
                        // The project and its schedule item are merged together so that the copied
                        // tasks can link to both within the scratch data source.
                        DataRow scheduleItemRow = parentDataSet.Tables["Schedule_Item"].Rows.Find(projectRow[ProjectEntity.ScheduleItemKey]);
                        dataSource.Merge(new[] { projectRow, scheduleItemRow });
                    }
                }

                // A key with no matching project row is skipped without being counted or reported
                // as an error.
                if (projectRow != null)
                {
                    var tempProjectModel = new ProjectModel(dataService) { DataSourceRow = projectRow };
                    using (var project = tempProjectModel)
                    {
                        string projectNumber = project.ProjectNumber.ToString(Formatter.CurrentCulture);
                        string engagementClientClientId = project.EngagementClientClientId;
                        string engagementTemplateEngagementTemplateId = project.EngagementTemplateEngagementTemplateId;
                        string projectTemplateProjectTemplateId = project.ProjectTemplateProjectTemplateId;

                        // Builds the label from the project number, client id, engagement template
                        // id and project template id. FirstId is set once and LastId is
                        // overwritten each time, so together they span the processed range.
                        string id = projectNumber + " " + engagementClientClientId + " " + engagementTemplateEngagementTemplateId + " " + projectTemplateProjectTemplateId;
                        if (string.IsNullOrEmpty(errorData.FirstId))
                        {
                            errorData.FirstId = id;
                        }
                        errorData.LastId = id;

                        // Progress is reported before the copy, so the indicator shows the project
                        // currently being worked on.
                        errorData.ProcessedCount++;
                        errorData.ReportProgress(reportProgress);

                        // Copies the grid's task rows from the local data source into the scratch
                        // data source under this project.
                        TableModules.Project.FullCopyTasks(dataService, localDataSource.TaskTable.Rows, dataSource, projectKey, projectRow);

                        // Need to check here for Project Target Dates which may have
                        // come in automatically from the Project Template
                        if (cancelRequested.WaitOne(0, false)
                            || !ProjectTargetDatesDialogs.CheckForConflictingTargetDates(parentForm, new[] { project }, projectTargetDatesActions))
                        {
                            // Don't save the entire set of projects if the user cancels.
                            errorMessage = SetupStrings.EditMultipleProjectsPresenter_UserCanceledGenerationErrorMessage;
                            // Setting cancel makes the loop stop after this project's error has
                            // been recorded; projects saved or merged earlier stay saved.
                            cancel = true;
                        }

                        // Saving happens only when there is no cancel message and all three table
                        // modules validate; a validation failure records the data source's first
                        // error instead.
                        if (errorMessage == null
                            && task.DataValidation()
                            && scheduleItem.DataValidation()
                            && scheduleItemAssignment.DataValidation())
                        {
                            if (parentDataSet == null)
                            {
                                if (dataSource.Save() == false)
                                {
                                    errorMessage = dataSource.GetFirstError();
                                }
                            }
                            else
                            {
                                // Before merging, each task row is passed with both data sets to
                                // RemoveDeleteTaskData.
                                foreach (DataRow row in dataSource.Tables["Task"].Rows)
                                {
                                    ProjectSetupScreen.RemoveDeleteTaskData(row, parentDataSet, dataSource);
                                }
                                // The parent data set receives the whole scratch data source,
                                // including the project and schedule item rows merged earlier.
                                parentDataSet.Merge(dataSource);
                            }
                        }
                        else if (errorMessage == null)
                        {
                            errorMessage = dataSource.GetFirstError();
                        }

                        // Each failure adds one row to the report and refreshes progress, so the
                        // error count updates while the loop runs.
                        if (!string.IsNullOrEmpty(errorMessage))
                        {
                            errorData.AddError(projectNumber,
                                               engagementClientClientId,
                                               engagementTemplateEngagementTemplateId,
                                               projectTemplateProjectTemplateId,
                                               terms.Translate(errorMessage));
                            errorData.ReportProgress(reportProgress);
                        }
                    }

                    if (cancel)
                    {
                        break;
                    }

                    // Clearing empties the scratch data source so the next project starts without
                    // this project's rows; a cancelled run breaks out before reaching this.
                    dataSource.Clear();
                }
            }

            // A run with no error rows returns null, which the caller treats as success.
            if (errorData.ErrorTable.Rows.Count <= 0)
            {
                errorData = null;
            }

            return errorData;
        }

        /// <summary>
        /// Adds one extension with the chosen number and due date to each selected project, saving
        /// or merging one project at a time, then reports the failures.
        /// </summary>
        private void SaveExtensions()
        {
            List<string> generationErrors = new List<string>();
            DateTime? dueDate = _editMultipleProjectsForm.EditMultipleProjectsExtensionControl.DueDateDropDownCalendarValue;
            int? extensionNumber = _editMultipleProjectsForm.EditMultipleProjectsExtensionControl.ExtensionNumberValue;

            // A scratch data set holding only the extension schema is reused for each project and
            // cleared at the end of each pass.
            DataSet projectExtensionDataSet = ProjectExtensionEntity.Instance.GetEmpty();
            foreach (int projectKey in _selectedProjectKeys)
            {
                if (_parentDataSet != null)
                {
                    // In in-memory mode, the project's existing extension rows are copied in
                    // first, so the date validation below can check the new row against them.
                    DataRow[] projectExtensionRow = _parentDataSet.Tables["Project_Extension"]
                        .Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                        ProjectExtensionEntity.ProjectKey, projectKey));
                    projectExtensionDataSet.Merge(projectExtensionRow);
                }
                DataTable projectExtensionTable = projectExtensionDataSet.Tables["Project_Extension"];
                DataRow newProjectExtensionRow = projectExtensionTable.NewRow();
                newProjectExtensionRow[ProjectExtensionEntity.ProjectKey] = projectKey;
                // Null control values are stored as DBNull; in practice Finish is enabled only
                // when both values exist.
                newProjectExtensionRow[ProjectExtensionEntity.ExtensionNumber] = extensionNumber ?? (object)DBNull.Value;
                newProjectExtensionRow[ProjectExtensionEntity.DueDate] = dueDate ?? (object)DBNull.Value;
                // The original due date starts out equal to the due date.
                newProjectExtensionRow[ProjectExtensionEntity.OriginalDueDate] = dueDate ?? (object)DBNull.Value;
                projectExtensionTable.Rows.Add(newProjectExtensionRow);
                if (_parentDataSet == null)
                {
                    // Update returns a data set, and the local reference is replaced with it, so
                    // the HasErrors check below reads the result of the save.
                    projectExtensionDataSet = _dataService.Update(projectExtensionDataSet);
                }
                else
                {
                    // The merge into the parent happens only when ValidateDates passes; otherwise
                    // the scratch data set keeps the errors for the check below.
                    if (TableModules.ProjectExtension.ValidateDates(projectExtensionTable, projectExtensionTable, 
                        _dataService.LanguageProvider.Language, _dataService.GetFormatProvider()))
                        _parentDataSet.Merge(projectExtensionDataSet);
                }
                // A failing project is reported by its project number, which is queried from the
                // database or looked up in the parent data set; if no row is found, nothing is
                // reported.
                if (projectExtensionDataSet.HasErrors)
                {
                    DataRow projectRow;
                    if (_parentDataSet == null)
                    {
                        // Query the project number
                        var projectNumExpr = Entities.Project.Restrict(Fields.ProjectKey == projectKey).DropAllBut(Fields.ProjectNumber);
                        projectRow = _dataService.QueryRow(projectNumExpr);
                    }
                    else
                    {
                        projectRow = _parentDataSet.Tables["Project"].Rows.Find(projectKey);
                    }
                    if (projectRow != null)
                    {
                        AddGenerationError(generationErrors, StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter2_SaveExtensionsErrorLine,
                                projectRow.Field<int>(ProjectEntity.ProjectNumber).ToString(Formatter.CurrentCulture),
                                projectExtensionDataSet.GetFirstError()));
                    }
                }
                // Clearing removes this project's rows before the next pass, so each save covers
                // one project.
                projectExtensionDataSet.Clear();
            }

            // The string is passed as the optional prompt's message identifier when no errors
            // occurred.
            ShowResultsMessage(generationErrors, "ProjectExtensionSuccess");
        }

        /// <summary>
        /// Worked example: messages 1 to 30 are each added with a newline, the 31st call appends
        /// the too-many-errors line, and every later call adds nothing because the count is then
        /// 31.
        /// </summary>
        private static void AddGenerationError(ICollection<string> generationErrors, string errorMessage)
        {
            if (generationErrors.Count < MaxProjectNumsToDisplay)
            {
                generationErrors.Add(errorMessage + Environment.NewLine);
            }
            else if (generationErrors.Count == MaxProjectNumsToDisplay)
            {
                generationErrors.Add(SetupStrings.EditMultipleProjectsPresenter2_SaveExtensions_TooManyErrorsMessage);
            }
        }

        /// <summary>
        /// Any errors produce a warning message box with a header followed by the collected lines;
        /// otherwise the success prompt is shown.
        /// </summary>
        private void ShowResultsMessage(ICollection<string> generationErrors, string messageId)
        {
            if (generationErrors.Count > 0)
            {
                StringBuilder message = new StringBuilder();
                message.AppendLine(StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter2_SaveExtensions_BaseErrorMessage,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural));
                message.AppendLine();
                foreach (string errorMessage in generationErrors)
                {
                    message.Append(errorMessage);
                }

                MessageBox.Show(_editMultipleProjectsForm, GlossaryTerms.Instance.Translate(message.ToString()),
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else
            {
                ConfigurablePromptDialog.ShowOptionalPrompt(SetupStrings.EditMultipleProjectsPresenter2_SaveExtensions_SuccessMessage, messageId,
                    BrandManager.GetProductName(Formatter.CurrentUICulture),
                    ConfigurablePromptDialogButtons.OK, false);
            }
        }        

        /// <summary>
        /// Returns to the action choice. Finish is disabled until Next is pressed again.
        /// </summary>
        private void editMultipleProjectsForm_BackButtonClicked(object sender, EventArgs e)
        {
            _editMultipleProjectsForm.BackButtonEnabled = false;
            _editMultipleProjectsForm.FinishButtonEnabled = false;
            _editMultipleProjectsForm.NextButtonEnabled = true;
            _editMultipleProjectsForm.SetActiveTab("chooseAction");
        }

        /// <summary>
        /// Next is disabled first and Back is enabled last, whichever tab is chosen.
        /// </summary>
        private void editMultipleProjectsForm_NextButtonClicked(object sender, EventArgs e)
        {
            _editMultipleProjectsForm.NextButtonEnabled = false;
            if (_editMultipleProjectsForm.ChangeProjectInfoRadioChecked)
            {
                _editMultipleProjectsForm.SetActiveTab("changeProjectInfo");
                // Wiring order matters: the presenter is attached to the view before projects
                // load, and the field list loads after the projects.
                if (_multipleUpdatePresenter == null)
                {
                    _multipleUpdatePresenter = new EditMultipleProjectsPresenter();
                    EditMultipleProjectsForm.MultipleUpdateWithPreview.Presenter = _multipleUpdatePresenter;
                    EditMultipleProjectsForm.MultipleUpdateWithPreview.AllowRemove = false;
                    _multipleUpdatePresenter.View = EditMultipleProjectsForm.MultipleUpdateWithPreview;
                    // Must add selected projects after presenter is created and is associated with the view
                    _multipleUpdatePresenter.LoadSelectedProjects(_selectedProjectKeys, _parentDataSet);
                    _multipleUpdatePresenter.LoadFieldList();
                }
                // Finish is enabled on this tab without checking anything, because ProcessUpdates
                // runs on whatever changes have been entered.
                _editMultipleProjectsForm.FinishButtonEnabled = true;
            }
            else if (_editMultipleProjectsForm.AddExtensionRadioChecked)
            {
                _editMultipleProjectsForm.SetActiveTab("addExtension");
                CheckToEnableFinishButton();
            }
            else if (_editMultipleProjectsForm.AddTasksRadioChecked)
            {
                _editMultipleProjectsForm.SetActiveTab("addTasks");
                CheckToEnableFinishButton();
            }
            _editMultipleProjectsForm.BackButtonEnabled = true;
        }

        private void EditMultipleProjectsExtensionControl_ExtensionNumberValueChanged(object sender, EventArgs e)
        {
            CheckToEnableFinishButton();
        }

        private void EditMultipleProjectsExtensionControl_DueDateDropDownCalendarValueChanged(object sender, EventArgs e)
        {
            CheckToEnableFinishButton();
        }

        private void EditMultipleProjectsTasksControl_AfterTaskGridRowCountChanged(object sender, EventArgs e)
        {
            CheckToEnableFinishButton();
        }

        /// <summary>
        /// Called when a tab is entered and whenever one of the watched controls changes; tabs
        /// other than these two leave the button unchanged.
        /// </summary>
        private void CheckToEnableFinishButton()
        {
            if (_editMultipleProjectsForm.ActiveTabKey == "addExtension")
            {
                EditMultipleProjectsExtensionControl control = _editMultipleProjectsForm.EditMultipleProjectsExtensionControl;
                // Both an extension number and a due date are required before Finish is enabled.
                if (control.ExtensionNumberValue.HasValue && control.DueDateDropDownCalendarValue.HasValue)
                {
                    _editMultipleProjectsForm.FinishButtonEnabled = true;
                }
                else
                {
                    _editMultipleProjectsForm.FinishButtonEnabled = false;
                }
            }
            else if (_editMultipleProjectsForm.ActiveTabKey == "addTasks")
            {
                // This assumes the tasks control's Loading event has already created the local
                // data source. At least one task row is required before Finish is enabled.
                _editMultipleProjectsForm.FinishButtonEnabled = (_localDataSource.TaskTable.Rows.Count > 0);
            }
        }

        #endregion Public API

        #region IDisposable Implementation

        /// <summary>
        /// Finalization is suppressed because the cleanup is all done here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the local task data source is disposed, and only on an explicit Dispose call; the
        /// flag is set even when disposing is false.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    if (_localDataSource != null)
                    {
                        _localDataSource.Dispose();
                    }
                }
                _isDisposed = true;
            }
        }

        #endregion IDisposable Implementation
    }
}
