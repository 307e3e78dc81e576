/*
 * Backs the project setup screen's engagement, budget, task and save handling. Template changes
 * are confirmed and copied, then the engagement for the chosen client and template is found or,
 * after confirmation, created. Budget editors switch between user-entered values and totals summed
 * from the project's tasks, and editor read-only states follow the enabled flag and the user's
 * privileges. Tasks are rebuilt from template rows into the local Task table. Save raises the
 * Saving and Save events behind a validation gate, and failure prompts come from row, tab and
 * column errors in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.DataService;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Settings;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Office;
using TelveTro.Common.Services;
using TelveTro.Common.CustomFieldview;
using TelveTro.Common.Security;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;
using JetBrains.Annotations;
using Timer = System.Windows.Forms.Timer;
using Microsoft.Web.WebView2.WinForms;
using TelveTro.Practice.Reports.Design;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class ProjectSetupScreen : ApplicationScreenBase
    {
        /// <summary>
        /// Returns true only when the user ends on Yes and the template copy succeeds. A null or
        /// empty prompt skips the first dialog. When another series already exists for the chosen
        /// template and client, a second Yes/No dialog appears, and No there returns false without
        /// copying anything.
        /// </summary>
        private bool UpdateProject(string promptMessage)
        {
            // Defaults to Yes so that a missing prompt counts as consent and the update goes ahead
            // without a dialog.
            DialogResult result = DialogResult.Yes;
            if (!string.IsNullOrEmpty(promptMessage))
            {
                result = MessageBox.Show(FindForm(), promptMessage, BrandManager.GetProductName(Formatter.CurrentUICulture),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
            }
            if (result == DialogResult.Yes)
            {
                // Checks the selected template value against the client key held by the search
                // box.
                if (OtherSeriesExist(_dataService, _projectTemplateDropDownList.Value, _clientSearchTextBox.Key))
                {
                    GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
                    string prompt = StringFormatter.Format(SetupStrings.ProjectSetupScreen_CreatingNewSeriesWhenOneAlreadyExistsMessagePrompt,
                        glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Singular, glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular);
                    result = MessageBox.Show(FindForm(), prompt, BrandManager.GetProductName(Formatter.CurrentUICulture),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (result == DialogResult.No)
                        return false;
                }
                // A failed copy returns false before ProjectEnabledChanged runs, so the editors
                // keep their current read-only state.
                if (!CopyTemplate(_projectTemplateDropDownList.Value))
                    return false;
                // Unlocks the project editors once the template has been applied.
                ProjectEnabledChanged(true);
            }
            // Reached with No only when the first prompt was declined.
            return result == DialogResult.Yes;
        }

        /// <summary>
        /// Does nothing unless the client search box holds an int key. There are three outcomes. An
        /// existing engagement whose status is not Indeterminate is kept. An Indeterminate one
        /// triggers an informational message and is cleared. When there is none, the user is asked
        /// whether to create one. The engagement search box always ends with either an int key or
        /// DBNull.
        /// </summary>
        private void UpdateEngagementDropDown(object engagementTemplateKey)
        {
            if (_clientSearchTextBox.Key is int)
            {
                object engagementKey = null;
                var clientKey = (int)_clientSearchTextBox.Key;
                DataRow engagementRow = GetEngagementRow(
                    clientKey, engagementTemplateKey);
                if (engagementRow != null)
                {
                    engagementKey = engagementRow[EngagementEntity.EngagementKey];
                }
                // False both when no engagement row was found and when its key column does not
                // hold an int, so both cases take the create branch.
                if (engagementKey is int)
                {
                    var status = engagementRow.Field<EngagementStatus>(
                        EngagementEntity.EngagementStatusKey);
                    if (status == EngagementStatus.Indeterminate)
                    {
                        GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
                        // A null id selects the message variant that leaves out the template id.
                        string engagementName = GetEngagementId(engagementTemplateKey);
                        string prompt;
                        if (engagementName == null)
                        {
                            prompt = StringFormatter.Format(
                                SetupStrings.ProjectSetupScreen_ChangingProjectTemplateToIndeterminateEngagementDialogMessage,
                                glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Singular,
                                glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Singular);
                        }
                        else
                        {
                            prompt = StringFormatter.Format(
                                SetupStrings.ProjectSetupScreen_ChangingProjectTemplateToInactiveEngagementDialogMessage,
                                glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Singular,
                                engagementName,
                                glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Singular);
                        }
                        MessageBox.Show(FindForm(), prompt,
                            BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                        // Clearing the key makes the search box below receive DBNull instead of
                        // the Indeterminate engagement.
                        engagementKey = null;
                    }
                }
                else
                {
                    GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
                    string engagementName = GetEngagementId(engagementTemplateKey);
                    string prompt;
                    if (engagementName == null)
                    {
                        prompt = StringFormatter.Format(
                            SetupStrings.ProjectSetupScreen_ChangingProjectTemplateToIndeterminateNeedToAddEngagmentPrompt,
                            glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Singular,
                            glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Singular,
                            glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular);
                    }
                    else
                    {
                        prompt = StringFormatter.Format(
                            SetupStrings.ProjectSetupScreen_ChangingProjectTemplateToNeedToAddEngagmentPrompt,
                            glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Singular,
                            engagementName,
                            glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Singular,
                            glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular);
                    }
                    DialogResult result = MessageBox.Show(FindForm(), prompt,
                        BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo);
                    // Answering No leaves engagementKey null, so the box is cleared.
                    if (result == DialogResult.Yes)
                    {
                        engagementKey = CreateEngagement(clientKey, engagementTemplateKey);
                    }
                }
                // The cast to int? turns null or any non-int value into null, which is then
                // replaced by DBNull.Value.
                _engagementSearchTextBox.Key = (object)(engagementKey as int?) ?? DBNull.Value;
            }
        }

        /// <summary>
        /// When the screen's data source already has an Engagement table, the new row is added
        /// there and its key is returned at once without saving. Otherwise a separate facade is
        /// initialized, the row goes into the facade's table and the facade saves it. In that case
        /// the key is returned only if Save reports success, and null otherwise.
        /// </summary>
        private object CreateEngagement(object clientKey, object engagementTemplateKey)
        {
            object engagementKey = null;
            EngagementClientSetupFacade engagementFacade = null;
            DataTable table = _dataSource.Tables["Engagement"];
            if (table == null)
            {
                engagementFacade = new EngagementClientSetupFacade();
                engagementFacade.Initialize();
                table = engagementFacade.EngagementTable;
            }
            DataRow dataRow = table.NewRow();
            // The key is allocated before the row is added so that the template copy and the
            // returned value both see it.
            dataRow[EngagementEntity.EngagementKey] = _dataService
                .AllocateUniqueIdentifier(EngagementEntity.Instance);
            dataRow[EngagementEntity.ClientKey] = clientKey;
            table.Rows.Add(dataRow);
            // The template key must be a boxed int, or this cast throws.
            EngagementControl.CopyTemplate((int)engagementTemplateKey, dataRow);
            if (engagementFacade != null)
            {
                bool success = engagementFacade.Save();
                if (success)
                {
                    // Reads the key from the first row of the facade's own table.
                    engagementKey = table.Rows[0][EngagementEntity.EngagementKey];
                }
            }
            else
            {
                engagementKey = dataRow[EngagementEntity.EngagementKey];
            }
            return engagementKey;
        }

        /// <summary>
        /// Looks up the template's id in Engagement_Template by its key. Returns null when the
        /// lookup yields anything other than a string.
        /// </summary>
        private string GetEngagementId(object engagementTemplateKey)
        {
            return TableModules.Project.FindValue(ListFacade.Instance, false, _dataService,
                "Engagement_Template",
                NameValuePair.Build(EngagementTemplateEntity.EngagementTemplateKey, engagementTemplateKey),
                EngagementTemplateEntity.EngagementTemplateId) as string;
        }

        /// <summary>
        /// A checked "based on tasks" box hides the bound budget, actual and percent editors and
        /// removes them from the tab order. It shows the unbound editors that
        /// UpdateBudgetedControls fills with task totals instead. Remaining hours stays visible but
        /// becomes read-only. The remaining button needs the AccBudget privilege and an unchecked
        /// box.
        /// </summary>
        private void UpdateBasedOnTaskControls()
        {
            bool calculateStats = _baseOnTasksUltraCheckEditor.Checked;
            _budgetedHoursDropDownCalculator.TabStop = !calculateStats;
            _budgetedHoursDropDownCalculator.Visible = !calculateStats;
            _budgetedAmountCurrencyEditor.TabStop = !calculateStats;
            _budgetedAmountCurrencyEditor.Visible = !calculateStats;
            _percentCompletePercentEditor.TabStop = !calculateStats;
            _percentCompletePercentEditor.Visible = !calculateStats;
            _budgetedHoursUnboundDropDownCalculator.Visible = calculateStats;
            _budgetedAmountUnboundCurrencyEditor.Visible = calculateStats;
            _percentCompleteUnboundPercentEditor.Visible = calculateStats;
            
            _actualHoursDropDownCalculator.Visible = !calculateStats;
            _actualAmountCurrencyEditor.Visible = !calculateStats;
            _actualHoursUnboundDropDownCalculator.Visible = calculateStats;
            _actualAmountUnboundCurrencyEditor.Visible = calculateStats;
            _remainingHoursDropDownCalculator.TabStop = !calculateStats;
            _remainingHoursDropDownCalculator.ReadOnly = calculateStats;
            _remainingButton.Enabled = ServiceManager.CurrentAuthorization.Privileges.
                HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget) && !calculateStats;
        }

        /// <summary>
        /// Runs only with the AccBudget privilege; without it the unbound editors keep whatever
        /// they showed before. Actual figures always come from the posted totals on the model. When
        /// based on tasks, budgets are summed over the tasks: for example, tasks of 10h/$500 and
        /// 5.5h/$300 give 15.5h and $800. Remaining hours are recomputed when forced, when
        /// remaining entries changed, or when any task's budgeted hours were modified.
        /// </summary>
        private void UpdateBudgetedControls(bool forceRemainingHoursRefresh)
        {
            if (ServiceManager.CurrentAuthorization.Privileges.
                HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget))
            {
                decimal budgetedHours = 0;
                decimal budgetedAmount = 0;
                decimal actualHours = 0;
                decimal actualAmount = 0;
                decimal percentComplete = 0;
                if (_projectModel != null)
                {
                    actualHours = _projectModel.PostedActualHours;
                    actualAmount = _projectModel.PostedActualAmount;
                    bool force = forceRemainingHoursRefresh;
                    if (_baseOnTasksUltraCheckEditor.Checked)
                    {
                        // Counts Added, Deleted or modified remaining entries whose schedule item
                        // is not the project's own; any such row forces a refresh.
                        force = force || _localDataSource.Tables["Schedule_Item_Budget_Remaining_Entry"].Select(
                            string.Format(new DataSetExpressionFormatter(), "{0:@} <> {1}",
                            ScheduleItemBudgetRemainingEntryEntity.ScheduleItemKey, 
                            _projectModel.ScheduleItemKey), string.Empty, DataViewRowState.Added | 
                            DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent).Length != 0;
                        // Calculate budgeted hours and amount if base on tasks
                        foreach (ProjectTaskModel taskModel in _projectModel.Tasks)
                        {
                            force = force || DataSetTools.IsModified(taskModel.ScheduleItemModel.
                                DataSourceRow, ScheduleItemEntity.BudgetedHours);
                            budgetedHours += taskModel.BudgetedHours;
                            budgetedAmount += taskModel.BudgetedAmount;
                        }
                        // Only the hours total is written back to the model; the amount total is
                        // only displayed.
                        _projectModel.BudgetedHours = budgetedHours;
                    }
                    if (force)
                    {
                        // Runs before percent complete is read, so that value reflects the
                        // refreshed remaining hours.
                        RefreshRemainingHours(_baseOnTasksUltraCheckEditor.Checked);
                    }
                    percentComplete = _projectModel.CalculatedPercentComplete;
                }
                // With no project model loaded, all five unbound editors are set to zero.
                _budgetedHoursUnboundDropDownCalculator.Value = budgetedHours;
                _budgetedAmountUnboundCurrencyEditor.Value = budgetedAmount;
                _actualHoursUnboundDropDownCalculator.Value = actualHours;
                _actualAmountUnboundCurrencyEditor.Value = actualAmount;
                _percentCompleteUnboundPercentEditor.Value = percentComplete;
            
            }

        }

        /// <summary>
        /// Builds one read-only flag from the enabled argument and GetReadyOnlyAfterPrivileges,
        /// then applies it to every editor. Several editors add their own conditions. The
        /// engagement stays locked once _engagementKey holds an int. The base-on-tasks and
        /// calculate-amount options need AccBudget. Actual complete date needs the Complete
        /// privilege, links need Links_Edit, and the reminder time is editable only while its
        /// checkbox is checked.
        /// </summary>
        private void ProjectEnabledChanged(bool enabled)
        {
            PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
            bool isReadOnly = !enabled || GetReadyOnlyAfterPrivileges(privileges);
            bool isNotReadOnly = !isReadOnly;
            _descriptionUltraTextEditor.ReadOnly = isReadOnly;
            _longDescriptionVariableTextEditorControl.ReadOnly = isReadOnly;
            _engagementDropDownList.ReadOnly = isReadOnly || _engagementKey is int;
            _engagementSearchTextBox.ReadOnly = isReadOnly || _engagementKey is int;
            _priorityDropDownList.ReadOnly = isReadOnly;
            _trackingDropDownList.ReadOnly = isReadOnly;
            bool accurateBudgetPrivilege = privileges.
                HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget);
            _baseOnTasksUltraCheckEditor.Enabled = isNotReadOnly && accurateBudgetPrivilege;
            _budgetedHoursDropDownCalculator.ReadOnly = isReadOnly;
            _budgetedAmountCurrencyEditor.ReadOnly = isReadOnly;
            // Calculate-amount is also disabled while budgets are based on tasks.
            _calculateAmountUltraCheckEditor.Enabled = isNotReadOnly && accurateBudgetPrivilege 
                && !_baseOnTasksUltraCheckEditor.Checked;
            _percentCompletePercentEditor.ReadOnly = isReadOnly;
            // Remaining hours are derived when based on tasks, so the editor stays read-only then
            // too.
            _remainingHoursDropDownCalculator.ReadOnly = isReadOnly || 
                _baseOnTasksUltraCheckEditor.Checked;
            _targetStartDateDropDownCalendar.ReadOnly = isReadOnly;
            _targetCompleteDateDropDownCalendar.ReadOnly = isReadOnly;
            _receivedDateDropDownCalendar.ReadOnly = isReadOnly;
            _actualStartDateDropDownCalendar.ReadOnly = isReadOnly;
            _actualCompleteDateDropDownCalendar.ReadOnly = isReadOnly ||
                !privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Complete);
            _extensionDropDownList.ReadOnly = isReadOnly;
            _extensionDropDownList.AllowPopupMenu = isNotReadOnly;
            _currentDueDateDropDownCalendar.ReadOnly = isReadOnly;
            _departmentDropDownList.ReadOnly = isReadOnly;
            _responsibleSearchTextBox.ReadOnly = isReadOnly;
            _assignmentView.ReadOnly = isReadOnly;
            _solutionControl.ReadOnly = isReadOnly;
            _projectNotesUltraTextEditor.ReadOnly = isReadOnly;
            // The task grid takes its state from the screen's ReadOnly property combined with the
            // task lock inside RefreshTaskGridEnabled.
            RefreshTaskGridEnabled(!ReadOnly);
            _reminderDateTimeControl.ReadOnly = isReadOnly || !_reminderCheckBox.Checked;
            _reminderCheckBox.Enabled = !isReadOnly;
            _linksControl.ReadOnly = isReadOnly || !privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Links_Edit);
            _gofileroomLinkTextBox.ReadOnly = isReadOnly;
            _gofileroomWorkflowButton.Enabled = isNotReadOnly;
        }

        /// <summary>
        /// LockTasksFromUserChanges disables the grid whatever is passed in. With no model the grid
        /// is toggled as a whole. With an engagement, adding and deleting tasks also require either
        /// a newly added project row or the matching multiple-office privilege pair for that
        /// engagement. Without an engagement, add and delete simply follow the enabled flag.
        /// </summary>
        private void RefreshTaskGridEnabled(bool enabled)
        {
            enabled &= !LockTasksFromUserChanges;
            if (_projectModel == null)
            {
                _projectSetupTasksControl1.EnableTaskGrid(enabled);
                return;
            }
            bool addEnabled = enabled;
            bool deleteEnabled = enabled;
            if (_projectModel.EngagementKey != null)
            {
                addEnabled &= _projectModel.DataSourceRow.RowState == DataRowState.Added ||
                              TableModules.Engagement.HasMultipleOfficePrivileges(_dataService,
                              _projectModel.EngagementKey.Value, _dataSource,
                              Privileges.CSP_Data_SchItem_Project_Tasks_Add_MOSS,
                              Privileges.CSP_Data_SchItem_Project_Tasks_Add_MOSO);
                deleteEnabled &= _projectModel.DataSourceRow.RowState == DataRowState.Added ||
                                 TableModules.Engagement.HasMultipleOfficePrivileges(_dataService,
                                 _projectModel.EngagementKey.Value, _dataSource,
                                 Privileges.CSP_Data_SchItem_Project_Tasks_Delete_MOSS,
                                 Privileges.CSP_Data_SchItem_Project_Tasks_Delete_MOSO);
            }
            _projectSetupTasksControl1.EnableTaskGrid(enabled, addEnabled, deleteEnabled);
        }

        /// <summary>
        /// With a template key, task templates and their assignments are fetched together in one
        /// QueryTables call, and templates are sorted by completion_order. Without a template, an
        /// empty row array and a null assignment table are passed, so nothing comes from a
        /// template. GenerateTasks writes into the local Task table using the model's dates, the
        /// client and engagement rows, the weekday rule and the FYE offset.
        /// </summary>
        private void CreateTasks(DataRow clientRow, DataRow engagementRow, bool mustOccurOnWeekdays, int clientFyeOffset)
        {
            int projectKey = _projectModel.ProjectKey;
            int? projectTemplateKey = _projectModel.ProjectTemplateKey;
            DataRow[] taskTemplateRows;
            DataTable taskTemplateAssignmentTable;
            if (projectTemplateKey != null)
            {
                Expression templateKeyIs = Fields.ProjectTemplateKey == (int)projectTemplateKey;
                // DropAllBut keeps only the columns of the empty TaskTemplate schema, so the
                // fetched table matches the expected layout.
                Expression taskTemplateExpression = Entities.TaskTemplate.Restrict(
                    templateKeyIs).DropAllBut(FieldReference.FromDataTable(((TaskTemplateEntity)
                    TaskTemplateEntity.Instance).GetEmpty().Tables[0]));
                // Assignments are restricted by a subquery of the template's task template keys,
                // so only assignments of this template's tasks are fetched.
                Expression taskTemplateAssignmentExpression =
                    Entities.TaskTemplateAssignment.Restrict(
                        Fields.TaskTemplateKey.In(Entities.TaskTemplate.Restrict(
                        templateKeyIs).DropAllBut(Fields.TaskTemplateKey))).
                        DropAllBut(FieldReference.FromDataTable((
                        (EntityBase)TaskTemplateAssignmentEntity.Instance).
                        GetEmpty().Tables[0]));
                DataSet dataSet = _dataService.QueryTables(new[]
                {
                    new TableQuery("Task_Template", taskTemplateExpression),
                    new TableQuery("Task_Template_Assignment", taskTemplateAssignmentExpression)
                });
                // An empty filter selects every row; only the sort order is applied.
                taskTemplateRows = dataSet.Tables["Task_Template"].
                    Select(string.Empty, "completion_order");
                taskTemplateAssignmentTable = dataSet.Tables["Task_Template_Assignment"];
            }
            else
            {
                taskTemplateRows = new DataRow[0];
                taskTemplateAssignmentTable = null;
            }
            DataTable taskTable = _localDataSource.Tables["Task"];
            DateTime? currentDueDate = _projectModel.CurrentDueDate;
            DateTime? originalDueDate = _projectModel.OriginalDueDate;
            DateTime? receivedDate = _projectModel.ReceivedDate;
            TableModules.Project.GenerateTasks(
                _dataService, taskTable, taskTemplateRows, taskTemplateAssignmentTable,
                projectKey, _projectModel.DataSourceRow, mustOccurOnWeekdays, 
                currentDueDate, originalDueDate, receivedDate, clientRow,
                engagementRow, clientFyeOffset);
            LoadAdditionalTaskData(taskTable);
            // Qualifications are shown when the license enables staff management, the project has
            // a qualifications filter, or it uses the work queue method.
            _assignmentView.QualificationsVisible = _dataService.License.
                IsStaffManagementEnabled || _projectModel.StaffQualificationsFilterKey != null
                || _projectModel.IsWorkQueueMethod;
        }

        /// <summary>
        /// Wraps each current row of the task table in a TaskModel and passes the list to
        /// CompleteTaskGridData. The aggregate dataset is used only for that call and is disposed
        /// right after it.
        /// </summary>
        private void LoadAdditionalTaskData(DataTable taskTable)
        {
            // CurrentRows leaves out deleted rows, so tasks removed by UpdateTasks are skipped.
            DataRow[] currentRows = taskTable.Select(string.Empty, string.Empty, DataViewRowState.CurrentRows);
            List<TaskModel> taskModels = currentRows.Select(r =>
            {
                var model = new TaskModel(_dataService);
                model.DataSourceRow = r;
                return model;
            }).ToList();
            using (DataSet postedAggregates = new DataSet() { Locale = CultureInfo.InvariantCulture })
            {
                TableModules.Project.CompleteTaskGridData(_dataService, postedAggregates, taskModels);
            }
            // The models are disposed once the grid data has been completed.
            foreach (ProjectTaskModel taskModel in taskModels)
            {
                taskModel.Dispose();
            }
        }

        /// <summary>
        /// Deletes the existing tasks of the given project, then regenerates them through
        /// CreateTasks. A task is removed by deleting its parent schedule item together with every
        /// descendant row. Task rows without a parent schedule item are left in place.
        /// </summary>
        private void UpdateTasks(object currentProjectKey, DataRow clientRow, DataRow engagementRow,
            bool mustOccurOnWeekdays, int clientFyeOffset)
        {
            string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                TaskEntity.ProjectKey, currentProjectKey);
            DataTable taskTable = _localDataSource.Tables["Task"];
            DataRow[] taskRows = taskTable.Select(filter);
            foreach (DataRow taskRow in taskRows)
            {
                DataRow row = taskRow.GetParentRow("FK_Task__Schedule_Item");
                if (row != null)
                {
                    // Descendants are deleted before their parent, walking only the Current row
                    // version.
                    foreach (DataRow allChild in DataSetToolsInPractice.GetAllChildRows(row, DataRowVersion.Current))
                    {
                        allChild.Delete();
                    }
                    row.Delete();
                    // Ends any pending edit on the deleted schedule item row.
                    row.EndEdit();
                }
            }
            CreateTasks(clientRow, engagementRow, mustOccurOnWeekdays, clientFyeOffset);
        }

        /// <summary>
        /// Raises the <see cref="Saving"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="CancelEventArgs" /> that contains the event data.</param>
        protected virtual void OnSaving(CancelEventArgs e)
        {
            // Copies the delegate first so it cannot become null between the check and the call.
            CancelEventHandler handler = Saving;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Raises the <see cref="ApplicationScreenBase.Save"></see> event.
        /// </summary>
        /// <param name="e">A <see cref="CancelEventArgs" /> that contains the event data.</param>
        protected virtual void OnSave(CancelEventArgs e)
        {
            // Overwrites any incoming Cancel value. ValidateControl runs first, and when it fails
            // the later error checks are skipped.
            e.Cancel = !_assignedStaffControl.ValidateControl() ||
                _errorProvider.HasErrors || _assignedStaffControl.HasErrors
                || _assignmentView.HasErrors;
            if (!e.Cancel)
            {
                // The calculated workflow column is removed while the Save handlers run and added
                // back after them, so handlers work on the table without it.
                RemoveCalculatedWorkflowColumn();
                CancelEventHandler handler = Save;
                if (handler != null)
                {
                    handler(this, e);
                }
                AddCalculatedGoFileRoomWorkflowColumn();
            }
        }

        /// <summary>
        /// Called when determining the error message when the save operation failed.
        /// </summary>
        protected virtual string OnGetSaveFailurePrompt()
        {
            // Uses the general unable-to-save text only when no specific error is found.
            return GetErrorPrompt(ControlStrings.SetupView_UnableToSavePrompt);
        }

        /// <summary>
        /// Searches for a failure message in a fixed order. It first tries the current row's
        /// RowError, then the first row error in the local dataset. If both are empty, it checks
        /// the tab pages; when one reports errors, the text found so far is returned. After that it
        /// tries the first column error, and finally the default prompt. Whatever is chosen goes
        /// through glossary translation.
        /// </summary>
        private string GetErrorPrompt([NotNull] string defaultPrompt)
        {
            if (defaultPrompt == null)
            {
                throw new ArgumentNullException("defaultPrompt");
            }
            string error = string.IsNullOrEmpty(_localCurrentDataRow.RowError) ?
                DataSetTools.GetFirstRowError(_localDataSource) : _localCurrentDataRow.RowError;
            if (error.Length <= 0)
            {
                foreach (TabPage tabPage in _projectTemplateTabControl.TabPages)
                {
                    if (CheckTabPageForErrors(tabPage))
                    {
                        return GlossaryTerms.Instance.Translate(error);
                    }
                }
                error = DataSetTools.GetFirstColumnError(_localDataSource);
                if (error.Length <= 0)
                {
                    error = defaultPrompt;
                }
            }
            return GlossaryTerms.Instance.Translate(error);
        }

        /// <summary>
        /// The main tab combines the error provider's check of its controls with the assigned staff
        /// control. The links and custom-fields tabs defer to their controls, and any other tab
        /// reports no errors.
        /// </summary>
        private bool CheckTabPageForErrors(Control tabPage)
        {
            if (tabPage == _mainTabPage)
            {
                return _errorProvider.CheckForErrors(tabPage) || 
                    _assignedStaffControl.HasErrors;
            }
            if (tabPage == _linksTabPage)
            {
                return _linksControl.HasErrors;
            }
            return tabPage == _customFieldsTabPage && _customValueGrid.HasErrors;
        }
    }
}
