/*
 * Implements saving, undoing, validating, deleting, loading and adding for the project template
 * setup screen. The screen keeps two data sources in step: the list table shown in the grid
 * through _listBindingManager, and the facade's item table edited through _itemBindingManager.
 * OnLoad creates both binding managers and binds every editor to facade columns, so the other
 * handlers rely on it having run outside the designer. OnSave and OnDelete copy results from the
 * facade back into the list table and reload the shared "Project_Template" list. OnAdd fills a new
 * item with freshly allocated keys and a linked schedule item series row.
 */
using System;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Glossary;
using TelveTro.Common.Services;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Setup Control for Project Templates
    /// </summary>
    public partial class ProjectTemplateSetupControl : DoubleSetupControl, ISetupScreenControl
    {


        /// <summary>
        /// This is the mechanism for the Setup Control to save data
        /// </summary>
        protected override bool OnSave()
        {
            // The text id is read and the filter is built before the facade saves, so the saved
            // item row can be found by id afterwards in ProjectTemplateTable.
            DataRowView currentDataRowView = (DataRowView) _itemBindingManager.Current;
            string key = (string) currentDataRowView[ProjectTemplateEntity.ProjectTemplateId];
            string expression = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectTemplateEntity.ProjectTemplateId, key);

            // This list row mirrors the edited item in the grid, and it is the row updated with
            // the saved values below.
            DataRowView listDataRowView = (DataRowView) _listBindingManager.Current;

            // When the save fails, the code skips the success block, refreshes the assignment
            // view, switches to the tab that shows errors and returns false.
            bool result = _projectTemplateSetupFacade.Save();
            if (result)
            {
                // The custom value grid gets the item's numeric key. For a new template this is
                // the key allocated in OnAdd.
                _customValueGrid.RowKey = (int) CurrentProjectDataRowView[ProjectTemplateEntity.ProjectTemplateKey];
                DataRow[] rows = _projectTemplateSetupFacade.ProjectTemplateTable.Select(expression);
                // When no row matches the id, the list row is left as it is and the dirty flag is
                // not cleared here, but the lists below are still reloaded.
                if (rows.Length > 0)
                {
                    DataRow projectTemplateRow = rows[0];
                    // A Detached list row is a new entry that is not yet in the list table, so
                    // only then is the numeric key copied; an existing row already holds it.
                    if (listDataRowView.Row.RowState == DataRowState.Detached)
                    {
                        listDataRowView[ProjectTemplateEntity.ProjectTemplateKey] = projectTemplateRow[ProjectTemplateEntity.ProjectTemplateKey];
                    }
                    // Each displayed column is copied from the saved item row, so the grid shows
                    // the saved values at once.
                    listDataRowView[ProjectTemplateEntity.ProjectTemplateId] = projectTemplateRow[ProjectTemplateEntity.ProjectTemplateId];
                    listDataRowView[ProjectTemplateEntity.Description] = projectTemplateRow[ProjectTemplateEntity.Description];
                    listDataRowView[ProjectTemplateEntity.LongDescription] = projectTemplateRow[ProjectTemplateEntity.LongDescription];
                    listDataRowView[ProjectTemplateEntity.EngagementTemplateKey] = projectTemplateRow[ProjectTemplateEntity.EngagementTemplateKey];
                    listDataRowView[ProjectTemplateEntity.PriorityKey] = projectTemplateRow[ProjectTemplateEntity.PriorityKey];
                    listDataRowView[ProjectTemplateEntity.TrackingDescriptionKey] = projectTemplateRow[ProjectTemplateEntity.TrackingDescriptionKey];
                    listDataRowView[ProjectTemplateEntity.ResponsibleStaffGroupingTypeKey] = projectTemplateRow[ProjectTemplateEntity.ResponsibleStaffGroupingTypeKey];
                    listDataRowView[ProjectTemplateEntity.ResponsibleStaffKey] = projectTemplateRow[ProjectTemplateEntity.ResponsibleStaffKey];
                    listDataRowView[ProjectTemplateEntity.AssignedStaffGroupingTypeKey] = projectTemplateRow[ProjectTemplateEntity.AssignedStaffGroupingTypeKey];
                    listDataRowView[ProjectTemplateEntity.AssignedStaffKey] = projectTemplateRow[ProjectTemplateEntity.AssignedStaffKey];
                    listDataRowView[ProjectTemplateEntity.DepartmentKey] = projectTemplateRow[ProjectTemplateEntity.DepartmentKey];
                    listDataRowView[ProjectTemplateEntity.Target] = projectTemplateRow[ProjectTemplateEntity.Target];
                    listDataRowView[ProjectTemplateEntity.CompletionEvent] = projectTemplateRow[ProjectTemplateEntity.CompletionEvent];
                    listDataRowView[ProjectTemplateEntity.BudgetedBasedOnTasks] = projectTemplateRow[ProjectTemplateEntity.BudgetedBasedOnTasks];
                    listDataRowView[ProjectTemplateEntity.BudgetedHours] = projectTemplateRow[ProjectTemplateEntity.BudgetedHours];
                    listDataRowView[ProjectTemplateEntity.BudgetedAmount] = projectTemplateRow[ProjectTemplateEntity.BudgetedAmount];
                    listDataRowView[ProjectTemplateEntity.DepartmentGroupingTypeKey] = projectTemplateRow[ProjectTemplateEntity.DepartmentGroupingTypeKey];
                    listDataRowView[ProjectTemplateEntity.SolutionTypeName] = projectTemplateRow[ProjectTemplateEntity.SolutionTypeName];
                    listDataRowView[ProjectTemplateEntity.ScheduleItemSeriesKey] = projectTemplateRow[ProjectTemplateEntity.ScheduleItemSeriesKey];

                    // EndCurrentEdit commits the pending edit, which for a new DataRowView also
                    // adds the row to its table. AcceptChanges then marks the row Unchanged, so
                    // the list table holds no pending changes of its own.
                    _listBindingManager.EndCurrentEdit();
                    listDataRowView.Row.AcceptChanges();
                    SetDirty(false);
                }

                // The screen's list is reloaded, and then the shared "Project_Template" list, so
                // other controls that use that list see the change.
                _projectTemplateSetupFacade.LoadList(false);
                ListFacade.Instance.LoadList("Project_Template", true);
                return true;
            }

            _assignmentView.UpdateBinding();

            SetTabPageToTabWithErrors();
            return false;
        }

        protected override void OnSaved(EventArgs e)
        {
            base.OnSaved(e);
            // BeginInvoke queues RefreshDataInternal on the UI message loop, so the refresh runs
            // after the current save handling has returned rather than in the middle of it.
            BeginInvoke(new MethodInvoker(RefreshDataInternal));
        }
        /// <summary>
        /// Implementation of additional revert functionality for current screen.
        /// </summary>
        protected override bool OnUndo()
        {
            // The dirty state is captured before the facade undo, so the refresh below depends on
            // whether edits existed when the undo started.
            bool wasDirty = IsDirty;

            _projectTemplateSetupFacade.Undo();

            // While an item is being edited, the list is reloaded so the grid drops any values
            // from the discarded edits.
            if (EditingItem)
            {
                _projectTemplateSetupFacade.LoadList(false);
            }

            if (wasDirty)
            {
                SetDirty(false);

                _customValueGrid.RefreshData();

                // Position -1 means there is no current item, so the item-specific refreshes are
                // skipped and only the custom value grid is refreshed.
                if (_itemBindingManager.Position != -1)
                {
                    RefreshEntityValues();
                    RefreshAssignmentView();
                    UpdateRuleText();
                    UpdateBudgetedControls();
                    _linksControl.RefreshData();
                }
            }

            // A Detached data source row belongs to an added item that the undo discarded.
            // Clearing it keeps the model from pointing at a row that is outside any table.
            if (_projectTemplateModel?.DataSourceRow is { RowState: DataRowState.Detached })
            {
                _projectTemplateModel.DataSourceRow = null;
            }

            // The result of the base undo decides the return value.
            return base.OnUndo();
        }

        /// <summary>
        /// Implementation of special "before save" logic for "Save and Stay" and "Save and Close".
        /// </summary>
        protected override bool OnValidateCurrentRow()
        {
            // A list position below 0 leaves listDataRowView null, and the check below then fails.
            DataRowView listDataRowView = null;
            if (_listBindingManager.Position >= 0)
            {
                listDataRowView = _listBindingManager.Current as DataRowView;
            }
            DataRowView currentDataRowView = CurrentProjectDataRowView;
            // Both rows are compared by numeric key with Equals on the boxed values, so a key that
            // differs in value or type counts as a mismatch.
            string key = ProjectTemplateEntity.ProjectTemplateKey;
            // Ensure that the current item is still active, this may no longer be the case if
            // someone has performed drill down into the entity that is currently being edited.
            if (listDataRowView == null || currentDataRowView == null || !listDataRowView[key].Equals(currentDataRowView[key]))
            {
                // A warning is shown and the data refreshed, and returning false stops the save
                // from going ahead.
                MessageBox.Show(FindForm(), StringFormatter.Format(Strings.ProjectTemplateSetupControl_ThisIsNoLongerAvailableErrorMessage, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK);
                RefreshData();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Implementation of additional "delete" behavior for a "double" layout.
        /// </summary>
        protected override bool OnDelete()
        {
            DataRowView currentDataRowView = (DataRowView) _itemBindingManager.Current;
            // The key is read before deleting, because it is needed afterwards to remove list rows
            // and, on failure, to reselect the item.
            int key = (int) currentDataRowView[ProjectTemplateEntity.ProjectTemplateKey];
            
            UltraGridRow nextRow = null;
            // The next row is chosen as the neighbour of the active row: for 5 rows and active
            // index 2 it is index 3, and for active index 4 (the last) it is index 3. With a
            // single row it stays null.
            if (_listUltraGrid.ActiveRow.Index < _listUltraGrid.Rows.Count - 1)
            {
                nextRow = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index + 1];
            }
            else if (_listUltraGrid.ActiveRow.Index > 0)
            {
                nextRow = _listUltraGrid.Rows[_listUltraGrid.ActiveRow.Index - 1];
            }

            // On success, the neighbour is loaded into the facade, the deleted key's rows are
            // taken out of the list table, and the neighbour is made active.
            if (_projectTemplateSetupFacade.Delete(key))
            {
                if (nextRow != null)
                {
                    _projectTemplateSetupFacade.Load((int) nextRow.Cells[ProjectTemplateEntity.ProjectTemplateKey].Value);
                }

                // Rows.Remove takes the rows out of the table entirely, so the list table is left
                // with no pending deletion to accept.
                string expression = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectTemplateEntity.ProjectTemplateKey, key);
                DataRow[] projectTemplateListRows = _projectTemplateSetupFacade.ProjectTemplateListTable.Select(expression);
                foreach (DataRow projectTemplateListRow in projectTemplateListRows)
                {
                    _projectTemplateSetupFacade.ProjectTemplateListTable.Rows.Remove(projectTemplateListRow);
                }

                // The neighbour is activated after the removal, so the grid selects a row that
                // still exists.
                nextRow?.Activate();

                // The shared "Project_Template" list is reloaded so other controls drop the
                // deleted template.
                ListFacade.Instance.LoadList("Project_Template", true);

                return true;
            }
            // When the delete fails, the facade's changes are rolled back. The hidden key combo,
            // whose SelectedValue is bound to the list data set's key, is set back to the deleted
            // item's key.
            _projectTemplateSetupFacade.RejectChanges();
            _keyComboBox.SelectedValue = key;
            return false;
        }

        /// <summary>
        /// Returns the identifier of the currently selected item.
        /// </summary>
        private string GetItemIdentifier()
        {
            // Field<string> returns null when the id column holds DBNull.
            return CurrentProjectDataRowView.Row.Field<string>(ProjectTemplateEntity.ProjectTemplateId);
        }

        /// <summary>
        /// Gets the error prompt to use when the record cannot be saved.
        /// </summary>
        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            // Errors are checked in order: the facade's row error first, then each tab page, then
            // the facade's column error, and last the base prompt.
            string currentRowError = _projectTemplateSetupFacade.GetRowError();
            if (currentRowError.Length > 0)
            {
                return currentRowError;
            }

            foreach (TabPage tabPage in _projectTemplateTabControl.TabPages)
            {
                if (CheckTabPageForErrors(tabPage))
                {
                    // When a tab page reports errors, the row error is returned, and it is empty
                    // at this point, so the column error is never consulted.
                    return currentRowError;
                }
            }

            currentRowError = _projectTemplateSetupFacade.GetColumnError();
            if (currentRowError.Length > 0)
            {
                return currentRowError;
            }
            return base.OnGetSaveFailurePrompt(showConfirmationPrompt);
        }

        /// <summary>
        /// Implementation of Load for this setup control. This is a good place to place certain operations that need to be performed
        /// after windows form is initialized, and as well as to do initial data load.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Setting Left to -100 places the key combo outside the visible area. It still takes
            // part in data binding.
            _keyComboBox.Left = -100;

            // All data setup is skipped when running inside the Visual Studio designer.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                _entitiesLinkedTextBox.OnTheFlyControlType = typeof(ClientEntitySetupScreen);

                // Each unbound editor takes the same table cell and tab index as its bound
                // counterpart and starts hidden, so the two can be swapped in the same place.
                _tableLayoutPanel.SetCellPosition(_budgetedHoursUnboundDropDownCalculator, _tableLayoutPanel.GetCellPosition(_budgetedHoursDropDownCalculator));
                _budgetedHoursUnboundDropDownCalculator.TabIndex = _budgetedHoursDropDownCalculator.TabIndex;
                _budgetedHoursUnboundDropDownCalculator.Visible = false;

                _tableLayoutPanel.SetCellPosition(_budgetedAmountUnboundCurrencyEditor, _tableLayoutPanel.GetCellPosition(_budgetedAmountCurrencyEditor));
                _budgetedAmountUnboundCurrencyEditor.TabIndex = _budgetedAmountCurrencyEditor.TabIndex;
                _budgetedAmountUnboundCurrencyEditor.Visible = false;

                _projectTemplateSetupFacade.Initialize();
                _projectTemplateSetupFacade.LoadList(false);

                ListFacade.Instance.LoadList("Entity", true);
                ListFacade.Instance.LoadList("Tracking_Description", true);

                // One privilege controls adding, editing and deleting alike.
                AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Templates_TempProj);
                AllowEdit = AllowAdd;
                AllowDelete = AllowAdd;

                DropDownListManagerBase.Instance.Configure(_engagementDropDownList, "Engagement_Template", true, null);
                DropDownListManagerBase.Instance.Configure(_priorityDropDownList, "Priority", true, null);
                DropDownListManagerBase.Instance.Configure(_trackingDropDownList, "Tracking_Description", true, null);

                StaffSearchTextBox staffSearchTextBox = new StaffSearchTextBox
                    {
                        FilterActiveOnly = true,
                        UseDescriptionForDisplayMember = true
                    };
                // The grouping type SpecifiedStaff is the type whose value is entered through the
                // staff search text box, which lists active staff only.
                _responsibleTypedSearchTextBox.BindData(StaffGroupingTypeEntity.Instance, (int)Enumerations.StaffGroupingType.SpecifiedStaff, staffSearchTextBox);

                _departmentTypedDropDownList.BindData(DepartmentGroupingTypeEntity.Instance, (int)Enumerations.DepartmentGroupingType.SpecifiedDepartment, DepartmentEntity.Instance);

                _linksControl.LinkedTableName = ProjectTemplateEntity._TableName;

                // When the list is empty, no item is loaded and the links control gets no data
                // source.
                if (_projectTemplateSetupFacade.ProjectTemplateListTable.Rows.Count > 0)
                {
                    int projectTemplateKey = (int)_projectTemplateSetupFacade.ProjectTemplateListTable.Rows[0][ProjectTemplateEntity.ProjectTemplateKey];

                    _projectTemplateSetupFacade.Load(projectTemplateKey);
                    _linksControl.SetDataSource(_projectTemplateSetupFacade, projectTemplateKey);
                }

                SetItemTableName(ProjectTemplateEntity._TableName);

                _projectTemplateErrorProvider.DataMember = ProjectTemplateEntity._TableName;
                _projectTemplateErrorProvider.DataSource = _projectTemplateSetupFacade;

                // The list manager comes from the list data set and the item manager from the
                // facade. Because the sources differ, their positions move independently.
                _listBindingManager = BindingContext[_projectTemplateSetupFacade.ProjectTemplateListTable.DataSet, ProjectTemplateEntity._TableName];
                _itemBindingManager = BindingContext[_projectTemplateSetupFacade, ProjectTemplateEntity._TableName];
                _itemBindingManager.PositionChanged += ItemBindingManager_PositionChanged;

                ListBindingManagers.Add(_listBindingManager);
                DataBindingManagers.Add(_itemBindingManager);

                _listUltraGrid.DataMember = ProjectTemplateEntity._TableName;
                _listUltraGrid.DataSource = _projectTemplateSetupFacade.ProjectTemplateListTable.DataSet;

                // Each binding path has the form "TableName.Column", resolved against the facade
                // as the data source.
                _idEnhancedUltraTextEditor.DataBindings.Add("Text", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.ProjectTemplateId));
                _descriptionUltraTextEditor.DataBindings.Add("Text", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.Description));
                _longDescriptionVariableTextEditorControl.DataBindings.Add("Text", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.LongDescription));
                _engagementDropDownList.DataBindings.Add("Value", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.EngagementTemplateKey));
                _priorityDropDownList.DataBindings.Add("Value", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.PriorityKey));
                _trackingDropDownList.DataBindings.Add("Value", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.TrackingDescriptionKey));
                _responsibleTypedSearchTextBox.DataBindings.Add("TypeValue", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.ResponsibleStaffGroupingTypeKey));
                _responsibleTypedSearchTextBox.DataBindings.Add("DropDownValue", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.ResponsibleStaffKey));
                _departmentTypedDropDownList.DataBindings.Add("TypeValue", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.DepartmentGroupingTypeKey));
                _departmentTypedDropDownList.DataBindings.Add("DropDownValue", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.DepartmentKey));

                _entitiesLinkedTextBox.BindData(ListFacade.Instance, "Entity");
                _entitiesLinkedTextBox.DisplayMember = EntityEntity.Description;
                _entitiesLinkedTextBox.ValueMember = EntityEntity.EntityKey;
                _assignedStaffControl.CreateOnTheFlyScreenDelegate = delegate { return new StaffSetupScreen(); };
                _staffAssignmentTypedLinkedMultiSelectionControl.BindingContext = BindingContext;
                _staffAssignmentTypedLinkedMultiSelectionControl.BindData(StaffGroupingTypeEntity.Instance, (int)Enumerations.StaffGroupingType.SpecifiedStaff, _assignedStaffControl);
                _staffAssignmentTypedLinkedMultiSelectionControl.DataBindings.Add("TypeValue", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.AssignedStaffGroupingTypeKey));
                _assignedStaffControl.BindingContext = BindingContext;
                _assignedStaffControl.BindData(_projectTemplateSetupFacade, ProjectTemplateAssignmentEntity._TableName, StaffEntity.Instance, StaffEntity.StaffKeyColumnDescriptor, StaffEntity.StaffIdColumnDescriptor, StaffEntity.DescriptionColumnDescriptor, ProjectTemplateAssignmentEntity.ProjectTemplateKey, ProjectTemplateAssignmentEntity.StaffKey, new StaffAutoCompleter());
                _assignmentView.BindControls(_staffAssignmentTypedLinkedMultiSelectionControl, _assignedStaffControl);

                _solutionControl.DataBindings.Add("SolutionTypeName", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.SolutionTypeName));
                _solutionControl.DataBindings.Add("Target", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.Target));
                _solutionControl.DataBindings.Add("CompletionEvent", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.CompletionEvent));
                // ExtensionEvent uses OnPropertyChanged, so the column is written as soon as the
                // property changes. The other bindings use the default validation-time update.
                _solutionControl.DataBindings.Add(nameof(SolutionControl.ExtensionEvent), _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.ExtensionEvent), false, DataSourceUpdateMode.OnPropertyChanged);
                _baseOnTasksUltraCheckEditor.DataBindings.Add("Checked", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.BudgetedBasedOnTasks));
                _budgetedHoursDropDownCalculator.DataBindings.Add("Text", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.BudgetedHours));
                _budgetedAmountCurrencyEditor.DataBindings.Add("Value", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.BudgetedAmount));
                _budgetedAmountCurrencyEditor.CalculatorErrorProvider = _projectTemplateErrorProvider;
                _calculateAmountUltraCheckEditor.DataBindings.Add("Checked", _projectTemplateSetupFacade, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.BudgetedAmountIsCalculated));

                // The child grids are bound through relation names, so they show only the rows of
                // the current template.
                _projectTemplateExtensionGrid.DataMember = "Project_Template.FK_Project_Template_Extension__Project_Template";
                _projectTemplateExtensionGrid.DataSource = _projectTemplateSetupFacade;

                _taskTemplateGrid.DataMember = "Project_Template.FK_Task_Template__Project_Template";
                _taskTemplateGrid.DataSource = _projectTemplateSetupFacade;

                // The combo's items come from the item binding manager, while its SelectedValue is
                // bound to the list data set's key column. This links the two sources by template
                // key.
                _keyComboBox.DataSource = new CurrencyManagerListSource(_itemBindingManager);
                _keyComboBox.DisplayMember = ProjectTemplateEntity.ProjectTemplateKey;
                _keyComboBox.ValueMember = ProjectTemplateEntity.ProjectTemplateKey;
                _keyComboBox.DataBindings.Add("SelectedValue", _projectTemplateSetupFacade.ProjectTemplateListTable.DataSet, StringFormatter.Format("{0}.{1}", ProjectTemplateEntity._TableName, ProjectTemplateEntity.ProjectTemplateKey));

                _customValueGrid.OwnerTableName = ProjectTemplateEntity._TableName;
                // The menu texts are lambdas, so the glossary term is read each time a text is
                // requested.
                _customValueGrid.AddMenuItemText = () => StringFormatter.Format(SetupStrings.ProjectSetupScreen_AddProjectCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular);
                _customValueGrid.EditMenuItemText = () => StringFormatter.Format(SetupStrings.ProjectSetupScreen_EditProjectCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular);
                _customValueGrid.DeleteMenuItemText = () => StringFormatter.Format(SetupStrings.ProjectSetupScreen_DeleteProjectCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTemplate).Singular);
                _customValueGrid.EnableOnTheFlyEditing = true;
                _customValueGrid.SetDataBinding(_projectTemplateSetupFacade, CustomFieldEntity._TableName);

                _projectTemplateTabControl.SelectedIndex = 0;

                // Position change handling runs once after binding, so the controls reflect the
                // first loaded item.
                OnPositionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// This method is called immediately after the add new veto (OnVetoAdd).
        /// The client should perform whatever implementation to add the new item at this point.
        /// </summary>
        protected override bool OnAdd()
        {
            if (base.OnAdd())
            {
                // Dirty tracking is suspended while the defaults are filled in, so they do not
                // mark the screen dirty. It is restored after EndCurrentEdit.
                _projectTemplateSetupFacade.IsDirtySuspended = true;

                // A schedule item series row is created with its own newly allocated key, and the
                // new template points at it through ScheduleItemSeriesKey.
                DataTable projectTemplateSpeculationTable = _projectTemplateSetupFacade.Tables[ScheduleItemSeriesEntity._TableName];
                DataRow projectTemplateSpeculationRow = projectTemplateSpeculationTable.NewRow();
                int scheduleItemSeriesKey = _dataService.AllocateUniqueIdentifier(ScheduleItemSeriesEntity.Instance);
                projectTemplateSpeculationRow[ScheduleItemSeriesEntity.ScheduleItemSeriesKey] = scheduleItemSeriesKey;
                projectTemplateSpeculationTable.Rows.Add(projectTemplateSpeculationRow);

                DataRowView currentDataRowView = CurrentProjectDataRowView;
                // The template key is allocated up front, so related rows and the custom value
                // grid can use it before the first save.
                currentDataRowView[ProjectTemplateEntity.ProjectTemplateKey] = _dataService.AllocateUniqueIdentifier(ProjectTemplateEntity.Instance);
                // The engagement template defaults to the single default key when one is returned,
                // and otherwise to DBNull.
                currentDataRowView[ProjectTemplateEntity.EngagementTemplateKey] = GetSingleDefaultEngagementTemplateKey(_dataService) ?? (object)DBNull.Value;

                currentDataRowView[ProjectTemplateEntity.SolutionTypeName] = "Other";
                currentDataRowView[ProjectTemplateEntity.ScheduleItemSeriesKey] = scheduleItemSeriesKey;

                // EndCurrentEdit commits the defaults to the item row before dirty tracking is
                // resumed.
                _itemBindingManager.EndCurrentEdit();

                _projectTemplateSetupFacade.IsDirtySuspended = false;

                OnPositionChanged(EventArgs.Empty);

                return true;
            }
            return false;
        }
    }
}
