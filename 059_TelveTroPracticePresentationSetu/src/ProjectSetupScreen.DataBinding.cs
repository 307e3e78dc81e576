/*
 * Loads one project into a local working copy and binds the screen's controls to it. On first use
 * it creates a `ProjectSetupFacade` and attaches its dirty and column-change handlers. When an
 * input data set is present it clears and refills that facade for `_projectKey`, builds a
 * `ProjectModel` over the project row, and binds most editors through `_bindingSource`. Dirty
 * tracking stays suspended and `_finishedBinding` stays false for the whole bind, and the
 * `finally` block restores both even if binding throws. The GoFileRoom helpers add and remove a
 * computed display column on the workflow table and open a workflow page when a link is
 * double-clicked.
 */
using System;
using static TelveTro.Common.Controls.LinkedTextBox;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration.GoFileRoom;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Presentation.View.CalendarControls;
using Task = System.Threading.Tasks.Task;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class ProjectSetupScreen
    {
        /// <summary>
        /// Rebuilds all bindings from `_dataSource` for the project in `_projectKey`, so both must
        /// be set first. The local facade is reused across calls, and every other step runs again
        /// on each rebind.
        /// </summary>
        void OnBindingChanged()
        {
            // The facade is created only once, so `IsDirtyChanged` and `ColumnChanged` are each
            // subscribed a single time; creating it on every call would attach the handlers again
            // for each rebind.
            if (_localDataSource == null)
            {
                _localDataSource = new ProjectSetupFacade();
                _localDataSource.Initialize();
                _localDataSource.IsDirtyChanged += ProjectSetupFacade_IsDirtyChanged;
                _localDataSource.Tables["Project"].ColumnChanged += ProjectTable_ColumnChanged;
                // Translation is applied to the new, still empty facade here; the input data set
                // is translated separately near the end of the bind.
                PerformTranslation(_localDataSource);
            }

            // Without an input data set nothing is cleared or bound, and only the empty facade
            // exists.
            if(_dataSource != null)
            {
                // The caller's suspension state is saved and put back in `finally`, instead of
                // being forced off, so an outer suspension survives this call.
                bool oldDirtySuspended = _localDataSource.IsDirtySuspended;
                _localDataSource.IsDirtySuspended = true;
                // Stays false until the `finally` block, so any code that reads it can tell that
                // values are being set by binding rather than by the user.
                _finishedBinding = false;

                bool projectFound;
                bool clientTableLoaded;
                bool engagementTableLoaded;

                try
            {
                    DataSetTools.Clear(_localDataSource); // Just in case we're rebinding, let's clear our local data source

                // Test for the existence of the view
                projectFound = _dataSource.Tables["Project"].Select(String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectEntity.ProjectKey, _projectKey)).Length != 0;

                // The filter formats the key column name and `_projectKey` into an equality
                // expression. No matching row sends control to the `else` branch, which clears the
                // working row and resets the key to 0.
                if (projectFound)
                {
                    // Copy rows from the input data source of the current view.
                    MergeProjectData(_dataService, new[] { (int)_projectKey }, _dataSource, _localDataSource);

                    // Backup the initial working row for Cancel processing
                    _localCurrentDataRow = _localDataSource.Tables["Project"].Rows[0];

                    // Records whether any remaining-hours entry rows arrived with the merged
                    // project data.
                    _loadedRemainingHoursEntries = _localDataSource.Tables["Schedule_Item_Budget_Remaining_Entry"].Rows.Count > 0;

                    // Setup projectExtension keys
                    var table = _localDataSource.Tables["Project_Extension"];
                    var projectExtensionKeyColumn = table.Columns[ProjectExtensionEntity.ProjectExtensionKey];
                    // Reseeds the local `Project_Extension` key column from the next key computed
                    // over the input data set, with -1 as the step argument, so that keys
                    // generated for rows added here start from that value.
                    DataSetTools.SetAndReseedAutoIncrement(projectExtensionKeyColumn, GetNextKey(_dataSource, "Project_Extension", ProjectExtensionEntity.ProjectExtensionKey), -1);

                    // Setup task keys
                    var taskTable = _localDataSource.TaskTable;
                    var taskKeyColumn = taskTable.Columns[TaskEntity.TaskKey];
                    // Applies the same reseeding to the local Task table's key column, using the
                    // Task table of the input data set.
                    DataSetTools.SetAndReseedAutoIncrement(taskKeyColumn, GetNextKey(_dataSource, "Task", TaskEntity.TaskKey), -1);

                    // Transfer any errors that might be present (i.e. from edit rows being deleted)
                    DataSetTools.CopyErrors(_dataSource, _localDataSource);

                    // The model wraps the local Project row found by key, not the input row. Every
                    // `_bindingSource` binding below therefore reads and writes this working copy.
                    _projectModel = new ProjectModel(_dataService) {RegisterForFieldChanges = true, MapFromAttributes = true, DataSourceRow = DataSetTools.FindRow(_localDataSource, "Project", ProjectEntity.ProjectKey, (int)_projectKey)};

                    // The model is assigned before any `DataBindings.Add` call, so the property
                    // names given there resolve against `ProjectModel`.
                    _bindingSource.DataSource = _projectModel;

                    // A newly added row always gets edit privilege. An existing project gets it
                    // only if the multi-office check passes for its schedule item with the two
                    // project-edit privileges.
                    _hasEditPrivilege = _projectModel.DataSourceRow.RowState == DataRowState.Added || Project.CheckScheduleItemHasMultipleOfficeRole(_dataService, _projectModel.ScheduleItemKey, Privileges.CSP_Data_SchItem_Project_Edit_MOSS, Privileges.CSP_Data_SchItem_Project_Edit_MOSO);
                    // Links count as loaded when `_addedRow` is set or when Link_Group rows were
                    // merged. Only then is the links control bound further down.
                    _projectLinksLoaded = _addedRow != null || _localDataSource.Tables["Link_Group"].Rows.Count > 0;
                                        }
                    else
                    {
                        // No matching project: the working row is cleared and the key drops to 0,
                        // and binding of the controls still continues.
                        _localCurrentDataRow = null;
                        _projectKey = 0;
                    }

                    // With a window handle, the search box setup is queued on the UI thread
                    // through `BeginInvoke` and runs after this bind returns. Without a handle,
                    // `BeginInvoke` would throw, so the setup runs directly.
                    if (IsHandleCreated)
                    {
                        BeginInvoke((MethodInvoker)SetupSearchTextBoxMembers);
                    }
                    else
                    {
                        SetupSearchTextBoxMembers();
                    }

                _clientSearchTextBox.FilterActiveOnly = true;

                    _clientSearchTextBox.UseDescriptionForDisplayMember = true;

                // Whether the input data set holds the Client and Engagement tables decides which
                // picker is used: a dropdown over the preloaded table, or the search text box.
                clientTableLoaded = _dataSource.Tables.Contains("Client");
                engagementTableLoaded = _dataSource.Tables.Contains("Engagement");

                // Client drop down list
                _clientDropDownList.OnTheFlyStrings = new ClientOnTheFlyStrings();
                _clientDropDownList.DisplayMember = "description";
                _clientDropDownList.ValueMember = "client_KEY";
                _clientDropDownList.MaxLength = ClientEntity.DescriptionColumnDescriptor.Precision;
                _clientDropDownList.RequireValidEntry = true;
                _clientDropDownList.AllowPopupMenu = false; // No Key to insert or delete, so no extra context menu needed

                // The dropdown takes over the search box's layout cell. The search box is moved to
                // the bottom panel at a negative x of twice its width (width 150 gives x = -300),
                // where it keeps its bindings but lies outside the visible area.
                if (clientTableLoaded)
                {
                    _clientDropDownList.DataSource = new DataView(_dataSource.Tables["Client"]);

                    tableLayoutPanel1.SetCellPosition(_clientDropDownList, tableLayoutPanel1.GetCellPosition(_clientSearchTextBox));
                _clientSearchTextBox.Dock = DockStyle.None;
                _bottomPanel.Controls.Add(_clientSearchTextBox);
                        _clientSearchTextBox.Location = new Point(-_clientSearchTextBox.Width * 2, 0);
                    }

                // Only one of the pair is active: the search box is in the tab order when the
                // table is missing, and the dropdown is visible when it is loaded.
                _clientSearchTextBox.TabStop = !clientTableLoaded;
                _clientDropDownList.Visible = clientTableLoaded;

                // Set up the project template combobox
                DropDownListManagerBase.Instance.Configure(_projectTemplateDropDownList, "Project_Template", true);

                // Setup the drop down lists
                var authorization = ServiceManager.CurrentAuthorization.Privileges;

                _engagementDropDownList.DisplayMember = EngagementEntity.Description;
                _engagementDropDownList.ValueMember = EngagementEntity.EngagementKey;
                _engagementDropDownList.MaxLength = EngagementEntity.Description.Precision;
                _engagementDropDownList.RequireValidEntry = true;
                // Removing the handler before adding it keeps exactly one subscription, however
                // many times the screen is rebound.
                _engagementDropDownList.InitializeLayout -= _engagementDropDownList_InitializeTaskGridLayout;
                _engagementDropDownList.InitializeLayout += _engagementDropDownList_InitializeTaskGridLayout;

                // Same swap as for the client picker: when engagements are preloaded, the dropdown
                // takes the search box's cell and the box is parked off-screen.
                if (engagementTableLoaded)
                {
                    _engagementDropDownList.DataSource = new DataView(_dataSource.Tables["Engagement"]);

                    tableLayoutPanel1.SetCellPosition(_engagementDropDownList, tableLayoutPanel1.GetCellPosition(_engagementSearchTextBox));
                _engagementSearchTextBox.Dock = DockStyle.None;
                _bottomPanel.Controls.Add(_engagementSearchTextBox);
                        _engagementSearchTextBox.Location = new Point(-_engagementSearchTextBox.Width * 2, 0);
                    }

                _engagementSearchTextBox.TabStop = !engagementTableLoaded;
                _engagementDropDownList.Visible = engagementTableLoaded;

                _engagementSearchTextBox.UseDescriptionForDisplayMember = true;
                _engagementDropDownList.AllowPopupMenu = false; // No Key to insert or delete, so no extra context menu needed

                _extensionDropDownList.AllowFilter = false;

                DropDownListManagerBase.Instance.Configure(_priorityDropDownList, "Priority", true);
                DropDownListManagerBase.Instance.Configure(_departmentDropDownList, "Department", true);

                _responsibleSearchTextBox.FilterActiveOnly = true;
                    _responsibleSearchTextBox.UseDescriptionForDisplayMember = true;
                    _trackingDropDownList.UseDescriptionForDisplayMember = true;
                    _trackingDropDownList.DescriptionMember = "TrackingDescriptionDescription";

                _numberUltraTextEditor.DataBindings.Add("Value", _bindingSource, "ProjectNumber");
                _projectTemplateDropDownList.DataBindings.Add("Value", _bindingSource, "ProjectTemplateKey", true);
                _descriptionUltraTextEditor.DataBindings.Add("Text", _bindingSource, "Description");
                _longDescriptionVariableTextEditorControl.DataBindings.Add("Text", _bindingSource, "LongDescription");

                // `OnPropertyChanged` pushes each change of the box's Key into ClientKey right
                // away instead of waiting for validation.
                _clientSearchTextBox.DataBindings.Add("Key", _bindingSource, "ClientKey", true, DataSourceUpdateMode.OnPropertyChanged);
                // Runs after the search box binding is attached and before the dropdown binding is
                // added.
                UpdateLastClientKey();
                // Both client pickers bind to the same ClientKey property, so whichever one is
                // shown writes the same model value.
                _clientDropDownList.DataBindings.Add("Value", _bindingSource, "ClientKey", true);

                _engagementSearchTextBox.DataBindings.Add("Key", _bindingSource, "EngagementKey", true, DataSourceUpdateMode.OnPropertyChanged);
                _engagementDropDownList.DataBindings.Add("Value", _bindingSource, "EngagementKey", true);

                _priorityDropDownList.DataBindings.Add("Value", _bindingSource, "PriorityKey", true);
                    // The tracking dropdown binds its Key and its Text to separate model
                    // properties, one for the key and one for the description.
                    _trackingDropDownList.DataBindings.Add("Key", _bindingSource, "TrackingDescriptionKey", true);
                    _trackingDropDownList.DataBindings.Add("Text", _bindingSource, "TrackingDescriptionDescription", true);

                    // Budget, actual, percent-complete and remaining-hours values are bound only
                    // for users with the budget privilege. Otherwise they stay unbound and
                    // disabled, and all of them except the two actual-value editors are also taken
                    // out of the tab order.
                    if (authorization.HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget))
                    {
                        _budgetedHoursDropDownCalculator.DataBindings.Add("Text", _bindingSource, "BudgetedHours");
                        // The editor's decimal digits are taken from the scale of the
                        // BudgetedHours column.
                        _budgetedHoursDropDownCalculator.DecimalDigits = ScheduleItemEntity.BudgetedHours.Scale;

                _budgetedAmountCurrencyEditor.DataBindings.Add("Value", _bindingSource, "BudgetedAmount");
                _budgetedAmountCurrencyEditor.CalculatorErrorProvider = _errorProvider;

                _percentCompletePercentEditor.DataBindings.Add("Value", _bindingSource, "PercentComplete");
                _percentCompletePercentEditor.CalculatorErrorProvider = _errorProvider;
                        _percentCompletePercentEditor.DecimalDigits = ProjectEntity.PercentComplete.Scale;
                        _percentCompleteUnboundPercentEditor.DecimalDigits = ProjectEntity.PercentComplete.Scale;

                _actualHoursDropDownCalculator.DataBindings.Add("Value", _bindingSource, "PostedActualHours");
                _actualHoursDropDownCalculator.CalculatorErrorProvider = _errorProvider;
                        _actualHoursDropDownCalculator.DecimalDigits = ProjectEntity.PostedActualHours.Scale;
                        _actualHoursUnboundDropDownCalculator.DecimalDigits = ProjectEntity.PostedActualHours.Scale;

                _actualAmountCurrencyEditor.DataBindings.Add("Value", _bindingSource, "PostedActualAmount");
                _actualAmountCurrencyEditor.CalculatorErrorProvider = _errorProvider;

                // These two check boxes bind straight to `_projectModel` instead of
                // `_bindingSource`. "Based on tasks" writes on every change, while "calculate
                // amount" uses the default update mode.
                _baseOnTasksUltraCheckEditor.DataBindings.Add("Checked", _projectModel, "BudgetedBasedOnTasks", false, DataSourceUpdateMode.OnPropertyChanged);
                _calculateAmountUltraCheckEditor.DataBindings.Add("Checked", _projectModel, "BudgetedAmountIsCalculated");

                    // The `Binding` object is kept in a field so it stays reachable after this
                    // method returns.
                    _remainingHoursBinding = _remainingHoursDropDownCalculator.DataBindings.Add("Value", _bindingSource, "RemainingHours");
                        _remainingHoursDropDownCalculator.DecimalDigits = ScheduleItemEntity.RemainingHours.Scale;
                    }
                    else
                    {
                        // Without the budget privilege none of these editors get bindings, so they
                        // show no model values.
                        _baseOnTasksUltraCheckEditor.Enabled = false;
                        _baseOnTasksUltraCheckEditor.TabStop = false;

                        _budgetedHoursDropDownCalculator.Enabled = false;
                        _budgetedHoursDropDownCalculator.TabStop = false;

                        _budgetedAmountCurrencyEditor.Enabled = false;
                        _budgetedAmountCurrencyEditor.TabStop = false;

                        _percentCompletePercentEditor.Enabled = false;
                        _percentCompletePercentEditor.TabStop = false;

                        _actualHoursDropDownCalculator.Enabled = false;
                        _actualAmountCurrencyEditor.Enabled = false;

                        _calculateAmountUltraCheckEditor.Enabled = false;
                        _calculateAmountUltraCheckEditor.TabStop = false;

                        _remainingHoursDropDownCalculator.Enabled = false;
                        _remainingHoursDropDownCalculator.TabStop = false;

                        _remainingButton.Enabled = false;
                        _remainingButton.TabStop = false;
                    }

                    _targetStartDateDropDownCalendar.DataBindings.Add("Value", _bindingSource, "TargetStartDateLocal", true);
                _targetCompleteDateDropDownCalendar.DataBindings.Add("Value", _bindingSource, "TargetCompleteDateExclusiveLocal", true);
                _receivedDateDropDownCalendar.DataBindings.Add("Value", _bindingSource, "ReceivedDate", true);
                _actualStartDateDropDownCalendar.DataBindings.Add("Value", _bindingSource, "ActualStartDate", true);
                _actualCompleteDateDropDownCalendar.DataBindings.Add("Value", _bindingSource, "ActualCompleteDate", true);

                // The extension list reads the local Project_Extension table, so extensions added
                // on this screen, with keys from the reseeded column, appear in the list.
                _extensionDropDownList.DataSource = new DataView(_localDataSource.Tables["Project_Extension"]);
                _extensionDropDownList.ValueMember = ProjectExtensionEntity.ProjectExtensionKey;
                _extensionDropDownList.DisplayMember = ProjectEntity.Description;
                _extensionDropDownList.AllowShrinkingList = false;

                _currentDueDateDropDownCalendar.DataBindings.Add("Value", _bindingSource, "CurrentDueDate", true);
                _originalDueDateDropDownCalendar.DataBindings.Add("Value", _bindingSource, "OriginalDueDate", true);

                _departmentDropDownList.DataBindings.Add("Value", _bindingSource, "DepartmentKey", true);

                // Responsible staff binds to the local data set through the "Project.column" path,
                // not through the model.
                _responsibleSearchTextBox.DataBindings.Add("Key", _localDataSource, "Project." + (string)ProjectEntity.ResponsibleStaffKey);
                _assignedStaffControl.CreateOnTheFlyScreenDelegate = a => new StaffSetupScreen();
                // Assignments are Schedule_Item_Assignment rows that link the schedule item key to
                // a staff key; the staff key, ID and description columns drive lookup and display.
                _assignedStaffControl.BindData(_localDataSource, "Schedule_Item_Assignment", StaffEntity.Instance, StaffEntity.StaffKeyColumnDescriptor, StaffEntity.StaffIdColumnDescriptor, StaffEntity.DescriptionColumnDescriptor, ScheduleItemAssignmentEntity.ScheduleItemKey, ScheduleItemAssignmentEntity.StaffKey, new StaffAutoCompleter());
                _assignedStaffControl.BindPrimaryAssignment(_projectModel, "PrimaryStaffAssignmentKey");
                // The callback sets a primary assignment only while the model has none, so an
                // existing primary is never replaced.
                _assignedStaffControl.AutoPopulatePrimaryKey = key => { if (!_projectModel.PrimaryStaffAssignmentKey.HasValue) _projectModel.PrimaryStaffAssignmentKey = key; };
                // Taken from the model, so when no project was found it holds whatever the model
                // holds for its key.
                _assignedStaffControl.ParentPrimaryKey = _projectModel.ScheduleItemKey;
                _assignmentView.BindData(_projectModel, _assignedStaffControl);

                _solutionControl.DataBindings.Add("SolutionTypeName", _bindingSource, "SolutionTypeName");
                _solutionControl.DataBindings.Add("Target", _bindingSource, "Target");
                _solutionControl.DataBindings.Add("CompletionEvent", _bindingSource, "CompletionEvent");
                // Only ExtensionEvent writes back on each property change; the other solution
                // bindings use the default update mode.
                _solutionControl.DataBindings.Add("ExtensionEvent", _bindingSource, "ExtensionEvent", false, DataSourceUpdateMode.OnPropertyChanged);

                _projectNotesUltraTextEditor.DataBindings.Add("Text", _bindingSource, "ScheduleItemNote");
                _reminderDateTimeControl.DataBindings.Add("Value", _bindingSource, "ReminderDateLocal", true, DataSourceUpdateMode.OnPropertyChanged);
                _reminderCheckBox.DataBindings.Add("CheckedValue", _bindingSource, "Reminder", true, DataSourceUpdateMode.OnPropertyChanged);

                _projectSetupTasksControl1.GridSettingsKey = "ProjectSetupForm.Task.1";
                _historyGridControl.ScreenSettingsKey = "ProjectSetupForm";

                _projectSetupTasksControl1.BindData(_localDataSource);

                // The error provider takes its row and column errors through `_bindingSource`,
                // which includes errors copied over from the input data set earlier.
                _errorProvider.DataSource = _bindingSource;

                if (_projectLinksLoaded)
                {
                        BindLinksControl();
                }

                    // The lambda reads the model when it is called, so it reflects overrides made
                    // after binding.
                    _percentCompleteContextMenu.ValueIsOverridden = () => { return _projectModel.PercentCompleteIsOverridden; };

                    _customValueGrid.SetDataBinding(_localDataSource, "Project", _projectModel.ScheduleItemKey);

                // The input data set is translated only after all bindings exist, and
                // `OnPositionChanged` then runs for the bound position.
                PerformTranslation(_dataSource);
                OnPositionChanged();

                    // The History tab is removed for new projects and for projects that fail the
                    // history privilege check.
                    if(_projectModel.DataSourceRow.RowState == DataRowState.Added || !Project.CheckScheduleItemHasMultipleOfficeRole(_dataService, _projectModel.ScheduleItemKey, Privileges.CSP_Data_SchItem_Project_History_MOSS, Privileges.CSP_Data_SchItem_Project_History_MOSO))
                    {
                        _projectTemplateTabControl.TabPages.Remove(_historyTabPage);
                    }

                    // Only rows that are not Added have an Original version, and reading
                    // `DataRowVersion.Original` on an Added row throws. The permission flag is
                    // computed from the engagement key as it was before any edits.
                    if (_projectModel.DataSourceRow.RowState != DataRowState.Added)
                    {
                        var engagementKey = (int?) _projectModel.DataSourceRow[ProjectEntity.EngagementKey, DataRowVersion.Original];
                        _originalHasPermissions = Engagement.HasMultipleOfficePrivileges(_dataService, engagementKey.Value, _dataSource, Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSS, Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSO);

                        // The current, possibly edited engagement key is then validated.
                        ValidateEngagement(_projectModel.EngagementKey, null);
                    }

                // Runs last, so the computed column and the link box reflect the freshly merged
                // workflow rows.
                AddCalculatedGoFileRoomWorkflowColumn();
            }
                finally
                {
                    // Restores the saved dirty-suspension state and marks the bind as finished, on
                    // success or failure.
                    _localDataSource.IsDirtySuspended = oldDirtySuspended;
                    _finishedBinding = true;
                }
            }
        }

        /// <summary>
        /// Adds an expression column that joins workflow, year and period end with ", ", giving one
        /// display string per row; for example "Audit", 2021, "Q4" becomes "Audit, 2021, Q4". The
        /// presence check stops a second bind from adding a duplicate column, which
        /// `DataColumnCollection` rejects.
        /// </summary>
        private void AddCalculatedGoFileRoomWorkflowColumn()
        {
            DataTable table = _localDataSource.Tables["Gofileroom_Workflow"];

            //Gofileroom_Workflow does not have a unique name column, by combining columns we make a client-side linkable column
            if (!table.Columns.Contains("_gofileroomLinkTextBox"))
            {
                table.Columns.Add("_gofileroomLinkTextBox", typeof (String), StringFormatter.Format("{0} + ', ' + {1} + ', ' + {2}", GofileroomWorkflowEntity.Workflow, GofileroomWorkflowEntity.WorkflowYear, GofileroomWorkflowEntity.PeriodEnd));
            }

            // A new view is built on each call and handed to the link box with an empty filter
            // argument.
            var dataView = new DataView(table);
            _gofileroomLinkTextBox.BindData(dataView, String.Empty);

            _gofileroomLinkTextBox.ValueMember = GofileroomWorkflowEntity.GofileroomWorkflowKey;
            _gofileroomLinkTextBox.DisplayMember = "_gofileroomLinkTextBox";

            // The box is cleared and then, if any rows exist, only the first row's workflow key is
            // selected.
            _gofileroomLinkTextBox.Clear();

            if (table.Rows.Count > 0)
            {
                _gofileroomLinkTextBox.SelectItemsFromList(new List<int>{table.Rows[0].Field<int>(GofileroomWorkflowEntity.GofileroomWorkflowKey)}, GofileroomWorkflowEntity.GofileroomWorkflowKey, GofileroomWorkflowEntity.GofileroomWorkflowKey);
            }
        }

        /// <summary>
        /// Drops the computed column if it is present; calling
        /// `AddCalculatedGoFileRoomWorkflowColumn` afterwards recreates it.
        /// </summary>
        private void RemoveCalculatedWorkflowColumn()
        {
            DataTable table = _localDataSource.Tables["Gofileroom_Workflow"];
            if (table.Columns.Contains("_gofileroomLinkTextBox"))
            {
                table.Columns.Remove("_gofileroomLinkTextBox");
            }
        }

        /// <summary>
        /// Opens the workflow detail page. It does nothing when the model has no workflow key or
        /// the local table is missing or empty.
        /// </summary>
        private void _gofileroomLinkTextBox_LinkDoubleClicked(object sender, LinkDoubleClickedEventArgs args)
        {
            if (!_projectModel.GofileroomWorkflowKey.HasValue)
            {
                return; //No workflow, no link
            }

            DataTable table = _localDataSource.Tables["Gofileroom_Workflow"];

            if (table == null || table.Rows.Count == 0)
            {
                return; //No data, no link
            }

            // The identifiers are read from the first workflow row, the same row whose key the
            // link box selects.
            DataRow workflowRow = table.Rows[0];

            var info = new WorkflowIdentifier
            {
                    FolderId = workflowRow.Field<string>(GofileroomWorkflowEntity.FolderId),
                    ServiceTypeId = workflowRow.Field<int>(GofileroomWorkflowEntity.ServiceTypeId),
                    WorkflowId = workflowRow.Field<int>(GofileroomWorkflowEntity.WorkflowId),
                    WorkflowTemplateId = workflowRow.Field<int>(GofileroomWorkflowEntity.WorkflowTemplateId)
                };

            Uri uri = WorkflowUtilities.CreateWorkflowDetailPageUri(info);

            // A null URI from `CreateWorkflowDetailPageUri` means nothing is opened.
            if (uri != null)
            {
                WorkflowUtilities.LaunchInternetExplorer(uri , this);
            }
        }
    }
}
