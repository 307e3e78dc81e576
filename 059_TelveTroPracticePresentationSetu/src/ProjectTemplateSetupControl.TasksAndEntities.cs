/*
 * Drives the task, entity, staff assignment, budget, recurrence and extension parts of the project
 * template setup screen, all over the data tables held by _projectTemplateSetupFacade. The current
 * template row comes from _itemBindingManager through CurrentProjectDataRowView. When its position
 * changes, OnPositionChanged rebinds custom values, links and budget totals. When a list row is
 * activated, the entity text, assignment view, recurrence label and task buttons are refreshed.
 * Task add and edit go through a modal TaskTemplateSetupForm that shares this control's binding
 * context. Whether the screen is editable is read from _enterButton.Enabled, and
 * _editButton.Enabled for the entity dialog.
 */
namespace TelveTro.Practice.Presentation.Setup
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Windows.Forms;

    using TelveTro.Common;
    using TelveTro.Common.Controls;
    using TelveTro.Common.Controls.Grid;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.Settings;
    using TelveTro.Common.Settings.Client;
    using TelveTro.Practice.Controls;
    using TelveTro.Practice.Controls.Grid;
    using TelveTro.Practice.Core.Facade;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.PracticeSchema.TableModules;
    using TelveTro.PracticeSchema.TableModules.Models;
    using JetBrains.Annotations;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinEditors;
    using Infragistics.Win.UltraWinGrid;

    using ProjectTemplateImport;

    using Setup.ScheduleItems;
    using ProjectTemplateEntity = TelveTro.PracticeSchema.ProjectTemplateEntity;

    #endregion

    public partial class ProjectTemplateSetupControl : DoubleSetupControl, ISetupScreenControl
    {
        #region Static Methods

        /// <summary>
        /// Returns the key of the default engagement template only when exactly one record is
        /// flagged as default; zero matches or several matches both yield null. The query keeps
        /// only the key column, so column 0 of the result holds the key.
        /// </summary>
        public static int? GetSingleDefaultEngagementTemplateKey(ICommonDataService dataService)
        {
            var defaultRecordExpression =
                PracticeSchema.Entities.EngagementTemplate.Restrict(PracticeSchema.Fields.IsDefault == true)
                    .DropAllBut(PracticeSchema.Fields.EngagementTemplateKey);

            DataTable defaultRecords = dataService.QueryTable(defaultRecordExpression);

            if (defaultRecords.Rows.Count == 1)
            {
                // The cast requires the key cell to hold a boxed int; a DBNull or other type
                // throws InvalidCastException.
                return (int) defaultRecords.Rows[0][0];
            }

            return null;
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Routes text typed for a new item by length: longer than the Id column's MaxLength goes
        /// to the description editor, otherwise to the Id editor. With a MaxLength of 10, "Annual
        /// audit 2x" (15 chars) becomes the description and "AUD" becomes the Id. An empty string
        /// only reaches the base call. A DataColumn without a length limit reports MaxLength -1, so
        /// any non-empty text would go to the description.
        /// </summary>
        protected override void OnAddItem(string newItem)
        {
            base.OnAddItem(newItem);
            if (newItem.Length > 0)
            {
                if (newItem.Length > _projectTemplateSetupFacade.Tables["Project_Template"].Columns[ProjectTemplateEntity.ProjectTemplateId].MaxLength)
                {
                    _descriptionUltraTextEditor.Text = newItem;
                }
                else
                {
                    _idEnhancedUltraTextEditor.Text = newItem;
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Reached through ItemBindingManager_PositionChanged. If there is no current row, or its
        /// key cell is not a boxed int (for example DBNull), nothing is rebound and the previous
        /// bindings stay in place.
        /// </summary>
        protected virtual void OnPositionChanged(EventArgs e)
        {
            if (CurrentProjectDataRowView != null && CurrentProjectDataRowView[ProjectTemplateEntity.ProjectTemplateKey] is int)
            {
                int projectTemplateKey = (int)CurrentProjectDataRowView[ProjectTemplateEntity.ProjectTemplateKey];
                // The custom value grid is both bound and given RowKey for the same template key,
                // so its rows and any new rows refer to this template.
                _customValueGrid.SetDataBinding(_projectTemplateSetupFacade, "Project_Template", projectTemplateKey);
                _customValueGrid.RowKey = projectTemplateKey;
                _linksControl.SetDataSource(_projectTemplateSetupFacade, projectTemplateKey);
                // Budget totals are recomputed from the Task_Template rows of the newly current
                // template.
                UpdateBudgetedControls();
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Null when the binding manager has no current item (position -1, such as an empty list).
        /// Otherwise the current item is cast to DataRowView, so the manager must be bound to a
        /// DataView-backed list.
        /// </summary>
        [CanBeNull] private DataRowView CurrentProjectDataRowView
        {
            get
            {
                if (_itemBindingManager.Position == -1)
                {
                    return null;
                }

                return (DataRowView)_itemBindingManager.Current;
            }
        }

        /// <summary>
        /// Errors on the custom fields tab are read from the Custom_Value table, not from the error
        /// provider on the tab's controls. The check is table-wide, so a row error on any
        /// template's custom value counts.
        /// </summary>
        private bool CheckTabPageForErrors(Control tabPage)
        {
            if (tabPage == _customFieldsTabPage)
            {
                return _projectTemplateSetupFacade.Tables["Custom_Value"].HasErrors;
            }

            return _projectTemplateErrorProvider.CheckForErrors(tabPage);
        }

        /// <summary>
        /// If the selected tab already has errors, the selection is left alone. Otherwise the first
        /// other tab, in tab order, that has errors is selected and focused. If no tab has errors,
        /// nothing changes.
        /// </summary>
        private void SetTabPageToTabWithErrors()
        {
            if (!CheckTabPageForErrors(_projectTemplateTabControl.SelectedTab))
            {
                foreach (TabPage tabPage in _projectTemplateTabControl.TabPages)
                {
                    if (tabPage != _projectTemplateTabControl.SelectedTab && CheckTabPageForErrors(tabPage))
                    {
                        _projectTemplateTabControl.SelectedTab = tabPage;
                        tabPage.Focus();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the linked entities text box from the current template's
        /// Project_Template_Entity rows, then sets or clears its error. Nothing happens before the
        /// binding manager exists or while it has no current row.
        /// </summary>
        private void RefreshEntityValues()
        {
            if (_itemBindingManager != null &&
                _itemBindingManager.Position >= 0)
            {
                DataRow projectRow = ((DataRowView)_itemBindingManager.Current).Row;
                object projectTemplateKey = projectRow[ProjectTemplateEntity.ProjectTemplateKey];

                if (projectRow.Table.DataSet.Tables.Contains("Project_Template_Entity"))
                {
                    // The view filters the entity link table on the template key and keeps only
                    // current rows, so links deleted but not yet saved are not shown.
                    DataView projectTemplateEntityView = new DataView(_projectTemplateSetupFacade.Tables["Project_Template_Entity"],
                        string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectTemplateEntityEntity.ProjectTemplateKey, projectTemplateKey),
                        string.Empty,
                        DataViewRowState.CurrentRows);
                        
                    // Cleared first so that entities selected for the previously shown template do
                    // not remain in the box.
                    _entitiesLinkedTextBox.Clear();
                        _entitiesLinkedTextBox.SelectItemsFromList(projectTemplateEntityView, ProjectTemplateEntityEntity.EntityKey, EntityEntity.EntityKey);
                    }

                // This runs even when the link table is absent, because
                // CheckForBEProjectTemplateEntityErrors returns false for a missing table.
                if (CheckForBEProjectTemplateEntityErrors(projectTemplateKey))
                {
                    GlossaryTerms glossary = GlossaryTerms.Instance;
                    // The message is filled with the singular engagement term and the plural
                    // client term from the glossary, so its wording follows any customized
                    // terminology.
                    _projectTemplateErrorProvider.SetError(_entitiesLinkedTextBox, StringFormatter.Format(Practice.Resources.Strings.ProjectTemplateSetupControl_ErrorInEntities, glossary.GetGlossaryTerm(CustomTerm.Engagement).Singular, glossary.GetGlossaryTerm(CustomTerm.Client).Plural));
                }
                else
                {
                        // An empty string removes the error indicator from the text box.
                        _projectTemplateErrorProvider.SetError(_entitiesLinkedTextBox, string.Empty);
                }
                }
            }

        /// <summary>
        /// Builds a fresh ProjectTemplateModel over the current row each time and binds the staff
        /// control and assignment view to it. The auto-populate lambda reads the
        /// _projectTemplateModel field, not a captured local, so it always acts on the model
        /// current when it is invoked. It fills the primary staff key only when none is set, so an
        /// existing primary assignment is kept.
        /// </summary>
        private void RefreshAssignmentView()
        {
            DataRowView projectRowView = CurrentProjectDataRowView;

            if (projectRowView != null)
            {
                _projectTemplateModel = new ProjectTemplateModel() {DataSourceRow = projectRowView.Row};

                _assignedStaffControl.BindPrimaryAssignment(_projectTemplateModel, "PrimaryStaffAssignmentKey");
                _assignedStaffControl.AutoPopulatePrimaryKey = key =>
                {
                    if (!_projectTemplateModel.PrimaryStaffAssignmentKey.HasValue)
                    {
                        _projectTemplateModel.PrimaryStaffAssignmentKey = key;
                    }
                };
                _assignedStaffControl.ParentPrimaryKey = _projectTemplateModel.ProjectTemplateKey;

                _assignmentView.BindDataSource(_projectTemplateModel);
                // Qualifications are shown when the licence enables staff management, or when the
                // template already has a qualifications filter or uses the work queue method. This
                // keeps existing settings visible without the licence.
                _assignmentView.QualificationsVisible = (_dataService.License.IsStaffManagementEnabled || _projectTemplateModel.StaffQualificationsFilterKey.HasValue || _projectTemplateModel.IsWorkQueueMethod);
            }
        }

        /// <summary>
        /// Returns true when any Project_Template_Entity row of the given template has errors. The
        /// table-level HasErrors test skips the Select scan when no row anywhere has errors. A
        /// missing table gives false.
        /// </summary>
        private bool CheckForBEProjectTemplateEntityErrors(object projectTemplateKey)
        {
            if (_projectTemplateSetupFacade.Tables["Project_Template_Entity"] != null &&
                _projectTemplateSetupFacade.Tables["Project_Template_Entity"].HasErrors)
            {
                foreach (DataRow projectTemplateEntityRow in _projectTemplateSetupFacade.Tables["Project_Template_Entity"].Select(
                    string.Format(new DataSetExpressionFormatter(),
                                  "{0:@} = {1}",
                                  ProjectTemplateEntityEntity.ProjectTemplateKey,
                                  projectTemplateKey)))
                {
                    if (projectTemplateEntityRow.HasErrors)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// _enterButton.Enabled is the signal that the screen is editable. Add and delete need it.
        /// Edit only needs an active row, because EditTask opens the form read-only when the screen
        /// is not editable.
        /// </summary>
        private void UpdateTaskButtons()
        {
            bool changeable = _enterButton.Enabled;

            _addTaskButton.Enabled = changeable;
            _editTaskButton.Enabled = _taskTemplateGrid.ActiveRow != null;
            _deleteTaskButton.Enabled = changeable && _taskTemplateGrid.ActiveRow != null;
        }

        /// <summary>
        /// Sums budgeted_hours and budgeted_amount over the Task_Template rows of the current
        /// template into the unbound editors. Tasks of 2.5 and 4 hours show 6.5. With no current
        /// row both editors show 0. Each cell must hold a boxed decimal; DBNull would throw on the
        /// cast.
        /// </summary>
        private void UpdateBudgetedControls()
        {
            decimal budgetedHours;
            decimal budgetedAmount;

            budgetedHours = 0;
            budgetedAmount = 0;
            DataRowView projectRowView = CurrentProjectDataRowView;
            if (projectRowView != null)
            {
                object projectTemplateKey = projectRowView[ProjectTemplateEntity.ProjectTemplateKey];
                    string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "project_template_KEY", projectTemplateKey);
                DataRow[] taskRows = _projectTemplateSetupFacade.Tables["Task_Template"].Select(filter);
                foreach (DataRow taskRow in taskRows)
                {
                    budgetedHours += (decimal)taskRow["budgeted_hours"];
                    budgetedAmount += (decimal)taskRow["budgeted_amount"];
                }
            }
            _budgetedHoursUnboundDropDownCalculator.Value = budgetedHours;
            _budgetedAmountUnboundCurrencyEditor.Value = budgetedAmount;
        }

        private void AddTask()
            {
            // Captured before the form opens, because adding a task changes the grid's active row
            // and a cancel needs to restore the earlier one.
            UltraGridRow activeRow = _taskTemplateGrid.ActiveRow;
            DataRowView projectRowView = CurrentProjectDataRowView;
            if (projectRowView != null)
            {
                DataRow projectRow = projectRowView.Row;
                object projectTemplateKey = projectRow[ProjectTemplateEntity.ProjectTemplateKey];
                // The completion order for the new task is obtained from the facade for this
                // template before the form is created.
                object newCompletionOrder = _projectTemplateSetupFacade.GetNextTaskTemplateCompletionOrder(projectTemplateKey);

                // Target dates and their methods are defaulted from the parent schedule item
                // series row. Solution type, target and completion event are defaulted from the
                // template row itself.
                DataRow seriesRow = projectRow.GetParentRow("FK_Project_Template__Schedule_Item_Series");

                // Every template must have a series row. Without one, an InvalidOperationException
                // with a glossary-worded message is thrown before any form is created.
                if (seriesRow == null)
                {
                    throw new InvalidOperationException(StringFormatter.Format(Practice.Resources.Strings.ProjectTemplateSetupControl_AProjectTemplateMustHaveScheduleItemSeriesError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular));
                }

                object targetStartMonth = seriesRow[ScheduleItemSeriesEntity.TargetStartMonth];
                object targetStartDay = seriesRow[ScheduleItemSeriesEntity.TargetStartDay];
                object startDateMethodKey = seriesRow[ScheduleItemSeriesEntity.StartTargetDateMethodKey];

                object targetCompleteMonth = seriesRow[ScheduleItemSeriesEntity.TargetCompleteMonth];
                object targetCompleteDay = seriesRow[ScheduleItemSeriesEntity.TargetCompleteDay];
                object completeDateMethodKey = seriesRow[ScheduleItemSeriesEntity.CompleteTargetDateMethodKey];

                object solutionTypeName = projectRow[ProjectTemplateEntity.SolutionTypeName];
                object target = projectRow[ProjectTemplateEntity.Target];
                object completionEvent = projectRow[ProjectTemplateEntity.CompletionEvent];
                // The using block disposes the form, because forms shown with ShowDialog are not
                // disposed when they close.
                using (TaskTemplateSetupForm taskTemplateSetupForm = GetTaskTemplateSetupForm())
                {
                    // The dialog is shown only when AddNewTaskTemplate returns a non-null result.
                    // Otherwise the form is disposed without being shown.
                    if (taskTemplateSetupForm.AddNewTaskTemplate(newCompletionOrder,
                        targetStartMonth,
                        targetStartDay,
                        startDateMethodKey,
                        targetCompleteMonth,
                        targetCompleteDay,
                        completeDateMethodKey,
                        solutionTypeName,
                        target,
                        completionEvent) != null)
                    {
                        if (taskTemplateSetupForm.ShowDialog(this) == DialogResult.Cancel)
                        {
                            if (activeRow != null)
                            {
                                activeRow.Activate();
                            }
                        }
                        else
                        {
                            // After an accepted dialog, the grid's active row is taken to be the
                            // task just added. Its translated staff description and work queue
                            // cells are written from the underlying row's values.
                            if (_projectTemplateSetupFacade.IsDirty)
                            {
                                var row = _taskTemplateGrid.ActiveRow.ListObject as DataRowView;
                                if (row != null)
                                {
                                    _taskTemplateGrid.ActiveRow.Cells[StaffDescriptionTranslated].Value = GlossaryTerms.Instance.Translate(row["staff__description"].ToString());
                                    // True only when the cell holds a boxed int equal to 2;
                                    // int.Equals(object) returns false for DBNull or for values of
                                    // any other type, such as long.
                                    _taskTemplateGrid.ActiveRow.Cells[InWorkQueue].Value = (2).Equals(row["staff_assignment_method_KEY"]);
                                }
                            }
                        }
                    // Button states are refreshed whether or not a new task was created or
                    // accepted.
                    UpdateTaskButtons();
                }
                }
            }
        }

        /// <summary>
        /// The form shares this control's BindingContext and the task grid's DataSource and
        /// DataMember. Its bindings therefore resolve to the same currency manager as the grid, and
        /// its edits land directly in the facade's tables.
        /// </summary>
        [NotNull] private TaskTemplateSetupForm GetTaskTemplateSetupForm()
        {
            var taskTemplateSetupForm = new TaskTemplateSetupForm
                {
                    BindingContext = BindingContext,
                    DataMember = _taskTemplateGrid.DataMember,
                    DataSource = _projectTemplateSetupFacade
                };
            return taskTemplateSetupForm;
        }

        /// <summary>
        /// Opens the form for the active task by its key. It is read-only when the screen is not
        /// editable. The dialog result is not checked: the display cells are rewritten whenever the
        /// facade is dirty, including when it was already dirty from earlier edits.
        /// </summary>
        private void EditTask()
        {
            if (_taskTemplateGrid.ActiveRow != null)
            {
                var row = _taskTemplateGrid.ActiveRow.ListObject as DataRowView;
                if (row != null)
                {
                    using (TaskTemplateSetupForm taskTemplateSetupForm = GetTaskTemplateSetupForm())
                    {
                        taskTemplateSetupForm.TaskTemplateKey = row["task_template_KEY"];
                        taskTemplateSetupForm.ReadOnly = !_enterButton.Enabled;
                        taskTemplateSetupForm.ShowDialog(this);
                        if (_projectTemplateSetupFacade.IsDirty)
                        {
                            _taskTemplateGrid.ActiveRow.Cells[StaffDescriptionTranslated].Value = GlossaryTerms.Instance.Translate(row["staff__description"].ToString());
                            _taskTemplateGrid.ActiveRow.Cells[InWorkQueue].Value = (2).Equals(row["staff_assignment_method_KEY"]);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The row to activate next is chosen before deleting, since indices shift afterwards.
        /// Deleting the last row picks the previous one, any other row picks the next one, and a
        /// sole row leaves none. With 3 rows, deleting index 2 activates index 1, and deleting
        /// index 0 activates the row that was at index 1.
        /// </summary>
        private void DeleteTask()
        {
            if (_taskTemplateGrid.ActiveRow != null)
            {
                UltraGridRow rowToActivate = null;
                if (_taskTemplateGrid.ActiveRow.Index >= _taskTemplateGrid.Rows.Count - 1)
                {
                    if (_taskTemplateGrid.ActiveRow.Index > 0)
                    {
                        rowToActivate = _taskTemplateGrid.Rows[_taskTemplateGrid.ActiveRow.Index - 1];
                    }
                }
                else
                {
                    rowToActivate = _taskTemplateGrid.Rows[_taskTemplateGrid.ActiveRow.Index + 1];
                }
                // Passing false deletes the row without the grid's confirmation prompt.
                _taskTemplateGrid.ActiveRow.Delete(false);
                if (rowToActivate != null)
                {
                    rowToActivate.Activate();
                }
                UpdateTaskButtons();
            }
        }
        
        /// <summary>
        /// Creates the task menu items, hooks their click handlers and attaches _taskContextMenu to
        /// the task grid.
        /// </summary>
        private void InitializeContextMenu()
        {
            _menuItemAddTask = new MenuItem();
            _menuItemEditTask = new MenuItem();
            _menuItemDeleteTask = new MenuItem();

            _menuItemAddTask.Click += MenuItemAddTask_Click;
            _menuItemEditTask.Click += MenuItemEditTask_Click;
            _menuItemDeleteTask.Click += MenuItemDeleteTask_Click;

            _taskTemplateGrid.ContextMenu = _taskContextMenu;
        }
        
        /// <summary>
        /// Shows the recurrence description of the current template's schedule item series and sets
        /// the recurrence button's state to match. RecurrenceRuleInfo fills the description and
        /// type from the rule and fiscal-year flag. A null or empty description falls back to the
        /// "none" text and forces the type to None, so label and button stay consistent.
        /// </summary>
        private void UpdateRuleText()
        {
            RecurrenceType recurrenceType = RecurrenceType.None;
            string rule = null;

            var projectTemplateRowView = CurrentProjectDataRowView;
            if (projectTemplateRowView != null)
            {
                var itemSeriesRow = CurrentProjectDataRowView.Row.GetParentRow("FK_Project_Template__Schedule_Item_Series");
                if (itemSeriesRow != null)
                {
                    string recurrenceRule = itemSeriesRow.Field<string>(ScheduleItemSeriesEntity.RecurrenceRule);
                    // Field<bool> throws when the cell holds DBNull, so this column must be
                    // non-null on every series row.
                    bool generationDateBasedOnFiscalYearEnd = itemSeriesRow.Field<bool>(ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd);

                    var recurrence = new ProjectRecurrence
                        {
                            BasedOnFiscalYearEnd = generationDateBasedOnFiscalYearEnd,
                            Value = recurrenceRule
                        };
                    RecurrenceRuleInfo.InitializeFormatProperties(recurrence);

                    recurrenceType = recurrence.RecurrenceType;
                    rule = recurrence.Description;
                }
            }

            if (string.IsNullOrEmpty(rule))
            {
                rule = Practice.Resources.Strings.ProjectTemplateSetupControl_RecurrenceTypeNone;
                recurrenceType = RecurrenceType.None;
            }

            _ruleTextLabel.Text = rule;

            _recurrenceButton.Recurring = recurrenceType != RecurrenceType.None;
        }
        
        /// <summary>
        /// Mirrors the facade's dirty flag onto the base setup control, which drives the save and
        /// cancel state.
        /// </summary>
        private void ProjectTemplateSetupFacade_IsDirtyChanged(object sender, EventArgs e)
        {
            SetDirty(_projectTemplateSetupFacade.IsDirty);
        }

        /// <summary>
        /// Skipped when the binding manager has no current item, since every refresh here reads the
        /// current template row.
        /// </summary>
        private void ListUltraGrid_AfterRowActivate(object sender, EventArgs e)
        {
            if (_itemBindingManager.Position != -1)
            {
                RefreshEntityValues();
                RefreshAssignmentView();
                UpdateRuleText();
                UpdateTaskButtons();
            }
        }

        private void ItemBindingManager_PositionChanged(object sender, EventArgs e)
        {
            OnPositionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Opens the selection dialog for the template's entity links. The key cast requires a
        /// boxed int. The dialog allows changes only when _editButton.Enabled is true. After the
        /// dialog closes, the entity text and assignment view are refreshed regardless of how it
        /// was closed.
        /// </summary>
        private void EntitiesUltraButton_Click(object sender, EventArgs e)
        {
            DataRowView projectRowView = CurrentProjectDataRowView;
            if (projectRowView != null)
            {
                object projectTemplateKey = projectRowView[ProjectTemplateEntity.ProjectTemplateKey];
                DoubleSelectionSetupForm doubleSelectionSetupForm = new DoubleSelectionSetupForm(_projectTemplateSetupFacade,
                    "Project_Template_Entity",
                    (int)projectTemplateKey,
                    EntityEntity.Instance,
                    null,
                    EntityEntity.EntityKey,
                    EntityEntity.EntityId,
                    EntityEntity.Description,
                    ProjectTemplateEntityEntity.ProjectTemplateKey,
                    ProjectTemplateEntityEntity.EntityKey,
                    CreateEntityContextMenuStrip(),
                    _editButton.Enabled)
                {
                    Text = StringFormatter.Format(Practice.Resources.Strings.ProjectTemplateSetupControl_AssociatedEntitiesLabel, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Plural)
                };
                
                doubleSelectionSetupForm.ShowDialog(this);

                RefreshEntityValues();
                RefreshAssignmentView();
            }
        }

        /// <summary>
        /// Add, edit and delete in the on-the-fly menu all follow one role check, so a user has
        /// either all three or none.
        /// </summary>
        private static OnTheFlyContextMenuStrip CreateEntityContextMenuStrip()
        {
            var contextMenuStrip =
                new OnTheFlyContextMenuStrip
                    {
                        CreateEntryScreenDelegate = a => new ClientEntitySetupScreen(),
                        KeyMember = EntityEntity.EntityKey,
                        OnTheFlyStrings = new TelveTro.Practice.Controls.EntityOnTheFlyStrings(),
                        AllowAdd = PracticeSchema.ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Setup_Groupings),
                    };
            contextMenuStrip.AllowEdit = contextMenuStrip.AllowAdd;
            contextMenuStrip.AllowDelete = contextMenuStrip.AllowAdd;
            return contextMenuStrip;
        }

        /// <summary>
        /// When budgets are based on tasks, the bound budget editors are hidden and removed from
        /// tab order, and the unbound editors showing task totals are shown. Calculate-amount is
        /// enabled only when that option is unchecked and the check editor itself is enabled.
        /// </summary>
        private void BaseOnTasksUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            bool checkedClone = _baseOnTasksUltraCheckEditor.Checked;
            _budgetedHoursDropDownCalculator.TabStop = !checkedClone;
            _budgetedHoursDropDownCalculator.Visible = !checkedClone;
            _budgetedAmountCurrencyEditor.TabStop = !checkedClone;
            _budgetedAmountCurrencyEditor.Visible = !checkedClone;
            _calculateAmountUltraCheckEditor.Enabled = !checkedClone && _baseOnTasksUltraCheckEditor.Enabled;
            _budgetedHoursUnboundDropDownCalculator.Visible = checkedClone;
            _budgetedAmountUnboundCurrencyEditor.Visible = checkedClone;
        }

        /// <summary>
        /// After an extension row is inserted, its number is replaced with the facade's next number
        /// for the current template when the two differ. The cell must hold a boxed int, or the
        /// cast throws.
        /// </summary>
        private void ProjectTemplateExtensionGrid_AfterRowInsert(object sender, RowEventArgs e)
        {
            DataRowView projectRowView = CurrentProjectDataRowView;
            if (projectRowView != null)
            {
                object projectTemplateKey = projectRowView[ProjectTemplateEntity.ProjectTemplateKey];
                int nextExtensionNumber = _projectTemplateSetupFacade.GetNextExtensionNumber(projectTemplateKey);
                if ((int)e.Row.Cells[ProjectTemplateExtensionEntity.ExtensionNumber].Value != nextExtensionNumber)
                {
                    e.Row.Cells[ProjectTemplateExtensionEntity.ExtensionNumber].Value = nextExtensionNumber;
                }
            }
        }

        private void ProjectTemplateExtensionGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // We clear out the gridSettings to stop layout changes in extension grid and
            // cause them to be persisted.  The extension grid should have a fixed layout.
            _projectTemplateExtensionGrid.GridSettings = null;
            // Only the first band is laid out. Number, months and days get positions 0, 1 and 2,
            // width 140 and calculator editors bounded by their column descriptors. Every other
            // column is hidden.
            var projectTemplateExtensionBand = e.Layout.Bands[0];

            foreach (var column in projectTemplateExtensionBand.Columns)
            {
                if (column.Key == ProjectTemplateExtensionEntity.ExtensionNumber)
                {
                    column.Header.VisiblePosition = 0;
                    column.Header.Caption = Practice.Resources.Strings.ProjectTemplateSetupControl_ExtensionGrid_ExtensionNumberColumnHeader;
                    // Extensions are shown in ascending number order.
                    column.SortIndicator = SortIndicator.Ascending;
                    GridEffects.SetColumnCalculator(column, ImpliedDecimalType.None, false, 0, ProjectTemplateExtension.ExtensionNumberColumnDescriptor.MinValue, ProjectTemplateExtension.ExtensionNumberColumnDescriptor.MaxValue);
                    column.Width = 140;
                }
                else
                {
                    if (column.Key == ProjectTemplateExtensionEntity.ExtensionMonth)
                    {
                        column.Header.VisiblePosition = 1;
                        column.Header.Caption = Practice.Resources.Strings.ProjectTemplateSetupControl_ExtensionGrid_MonthsColumnHeader;
                        GridEffects.SetColumnCalculator(column, ImpliedDecimalType.None, false, 0, ProjectTemplateExtension.ExtensionMonthColumnDescriptor.MinValue, ProjectTemplateExtension.ExtensionMonthColumnDescriptor.MaxValue);
                        column.Width = 140;
                    }
                    else
                    {
                        if (column.Key == ProjectTemplateExtensionEntity.ExtensionDay)
                        {
                            column.Header.VisiblePosition = 2;
                            column.Header.Caption = Practice.Resources.Strings.ProjectTemplateSetupControl_ExtensionGrid_DaysColumnHeader;
                            GridEffects.SetColumnCalculator(column, ImpliedDecimalType.None, false, 0, ProjectTemplateExtension.ExtensionDayColumnDescriptor.MinValue, ProjectTemplateExtension.ExtensionDayColumnDescriptor.MaxValue);
                            column.Width = 140;
                        }
                        else
                        {
                            column.Hidden = true;
                        }
                    }
                }
            }

            // Settings are attached again only after the columns are configured, keyed on the
            // parent control's name. Parent must be set by now, or this throws
            // NullReferenceException.
            _projectTemplateExtensionGrid.GridSettings = new CommonGridSettings(Parent.Name);
        }
        #endregion
    }
}
