/*
 * These members implement the screen-interface side of a project template setup screen:
 * relabelling controls from glossary terms and resource strings, reloading data, remembering the
 * selected item for navigation, building prompts, switching editors between read-only and
 * editable, and checking a template before it is saved. PerformTranslation sets label texts, grid
 * column headers and entity captions before calling the base class, and only then sizes panels
 * from the new text. RefreshData saves first and reloads only if that succeeds. OnEditStateChanged
 * and OnSaving run on top of the base setup-screen behaviour and call the base version alongside
 * their own work.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Practice.Resources;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Model;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Controls;
using TelveTro.Common.Glossary;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup {
  public partial class ProjectTemplateSetupControl : DoubleSetupControl, ISetupScreenControl {
    #region IScreenControl

    /// <summary>
    /// Performs translation on the controls in this screen.
    /// </summary>
    public override void PerformTranslation()
    {
      // Glossary terms are read once here and reused below, so each label shows the glossary's
      // current singular or plural wording for Project, Task, Entity and the other terms.
      var glossaryTerms = GlossaryTerms.Instance;
      // Despite its plural-looking name, this holds the singular Project term; it is fed into the
      // title, the project info header and the import link text.
      string projects = glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Singular;
      string tasksPlural = glossaryTerms.GetGlossaryTerm(CustomTerm.Task).Plural;
      string taskSingular = glossaryTerms.GetGlossaryTerm(CustomTerm.Task).Singular;
      GlossaryTerm entities = glossaryTerms.GetGlossaryTerm(CustomTerm.Entity);

      // The same formatted title is used for the control text and for the list dock caption.
      string title = StringFormatter.Format(Strings.ProjectTemplateSetupControl_TitleText, projects);
      Text = title;
      ListDockText = title;
      _mainTabPage.Text = Strings.ProjectTemplateSetupControl_MainTabText;
      _tasksTabPage.Text = tasksPlural;
      _linksTabPage.Text = Strings.ProjectTemplateSetupControl_LinksTabText;
      _customFieldsTabPage.Text = Strings.ProjectTemplateSetupControl_CustomFieldsTabText;
      _identificationHeaderLabel.Text = Strings.ProjectTemplateSetupControl_IdentificationHeaderLabel;
      _idLabel.Text = Strings.ProjectTemplateSetupControl_IDLabel;
      _descriptionLabel.Text = Strings.ProjectTemplateSetupControl_DescriptionLabel;
      _longDescriptionLabel.Text = Strings.ProjectTemplateSetupControl_InvoiceDescriptionLabel;
      // Nested controls translate their own captions when asked.
      _longDescriptionVariableTextEditorControl.PerformTranslation();

      _projectInfoHeaderLabel.Text = StringFormatter.Format(Strings.ProjectTemplateSetupControl_ProjectInfoHeaderLabel, projects);
      _engagementLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.EngagementTemplate).Singular;
      _trackingLabel.Text = Strings.ProjectTemplateSetupControl_TrackingLabel;
      _priorityLabel.Text = Strings.ProjectTemplateSetupControl_PriorityLabel;

      _groupingsHeaderLabel.Text = Strings.ProjectTemplateSetupControl_GroupingsHeaderLabel;
      _responsibleLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Responsible_Staff).Singular;
      _departmentLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Department).Singular;

      _entitiesHeaderLabel.Text = entities.Plural;
      _entitiesLabel.Text = StringFormatter.Format(Strings.ProjectTemplateSetupControl_AssociatedEntitiesLabel, entities.Plural);
      // A new on-the-fly strings object is assigned on every translation pass, so the linked text
      // box uses strings built for the current language.
      _entitiesLinkedTextBox.OnTheFlyStrings = new EntityOnTheFlyStrings();
      _entitiesUltraButton.Text = Strings.Ellipsis;

      _generationHeaderLabel.Text = Strings.ProjectTemplateSetupControl_GenerationHeaderText;

      _ruleLabel.Text = Strings.ProjectTemplateSetupControl_PatternLabel;

      _assignedHeaderLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular;
      GlossaryTerm teamTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Team);
      _assignmentView.Text = teamTerm.Plural;
      _assignmentView.PerformTranslation();

      _solutionHeaderLabel.Text = Strings.ProjectTemplateSetupControl_SolutionHeaderLabel;

      _budgetInfoHeaderLabel.Text = Strings.ProjectTemplateSetupControl_BudgetInformationHeaderLabel;
      _baseOnTasksUltraCheckEditor.Text = StringFormatter.Format(Strings.ProjectTemplateSetupControl_BaseOnTasksCheckbox, tasksPlural);
      _calculateAmountUltraCheckEditor.Text = Strings.ProjectTemplateSetupControl_CalculateAmountAutomaticallyCheckbox;
      _budgetedHoursLabel.Text = Strings.ProjectTemplateSetupControl_HoursLabel;
      _budgetedAmountLabel.Text = Strings.ProjectTemplateSetupControl_AmountLabel;

      _extensionsLabel.Text = Strings.ProjectTemplateSetupControl_ExtendMessageLabel;
      _extensionsHeaderLabel.Text = Strings.ProjectTemplateSetupControl_ExtensionsHeaderLabel;

      _deleteMenuItem.Text = Strings.ProjectTemplateSetupControl_ExtensionGrid_DeleteEntryContextMenu;

      _projectTemplatesImportLinkLabel.Text = StringFormatter.Format(Strings.ProjectTemplateSetupControl_ProjectTemplatesImportLinkLabel, projects);

      _solutionControl.PerformTranslation();

      // Only the extension number, month and day columns are matched by key; any other column in
      // the first band keeps its existing header.
      foreach (UltraGridColumn column in _projectTemplateExtensionGrid.DisplayLayout.Bands[0].Columns)
      {
        if (column.Key == ProjectTemplateExtensionEntity.ExtensionNumber)
        {
          column.Header.Caption = Strings.ProjectTemplateSetupControl_ExtensionGrid_ExtensionNumberColumnHeader;
        }
        else if (column.Key == ProjectTemplateExtensionEntity.ExtensionMonth)
        {
          column.Header.Caption = Strings.ProjectTemplateSetupControl_ExtensionGrid_MonthsColumnHeader;
        }
        else if (column.Key == ProjectTemplateExtensionEntity.ExtensionDay)
        {
          column.Header.Caption = Strings.ProjectTemplateSetupControl_ExtensionGrid_DaysColumnHeader;
        }
      }

      // Column keys here mix literal column names with constants; a column whose key matches none
      // of them keeps its current header.
      foreach (UltraGridColumn column in _taskTemplateGrid.DisplayLayout.Bands[0].Columns)
      {
        if (column.Key == "completion_order")
        {
          column.Header.Caption = Strings.ProjectTemplateSetupControl_TaskTemplateGrid_OrderColumn;
        }
        else if (column.Key == "activity__description")
        {
          column.Header.Caption = glossaryTerms.GetGlossaryTerm(CustomTerm.Activity).Singular;
        }
        else if (column.Key == StaffDescriptionTranslated)
        {
          column.Header.Caption = glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular;
        }
        else if (column.Key == InWorkQueue)
        {
          column.Header.Caption = Strings.ProjectTemplateSetupControl_TaskTemplateGrid_InWorkQueueColumn;
        }
        else if (column.Key == TaskTemplateEntity.StaffQualificationsFilterKey)
        {
          // The staff qualifications header is a format string filled with the singular Team term.
          column.Header.Caption = StringFormatter.Format(Strings.ProjectTemplateSetupControl_TaskTemplateGrid_StaffQualificationsColumn, glossaryTerms.GetGlossaryTerm(CustomTerm.Team).Singular);
        }
        else if (column.Key == "target_complete_month")
        {
          column.Header.Caption = Strings.ProjectTemplateSetupControl_TaskTemplateGrid_TargetCompletedMonthColumn;
        }
        else if (column.Key == "target_complete_day")
        {
          column.Header.Caption = Strings.ProjectTemplateSetupControl_TaskTemplateGrid_TargetCompletedDayColumn;
        }
        else if (column.Key == "tracking_description_KEY")
        {
          column.Header.Caption = Strings.ProjectTemplateSetupControl_TaskTemplateGrid_TrackingDescriptionColumn;
        }
      }

      _addTaskButton.Text = Strings.ProjectTemplateSetupControl__AddTaskTemplateButton;
      _editTaskButton.Text = Strings.ProjectTemplateSetupControl_EditTaskTemplateButton;
      _deleteTaskButton.Text = Strings.ProjectTemplateSetupControl_DeleteTaskTemplateButton;

      _menuItemAddTask.Text = StringFormatter.Format(Strings.ProjectTemplateSetupControl_AddTaskTemplateContextMenuLabel, taskSingular);
      _menuItemEditTask.Text = StringFormatter.Format(Strings.ProjectTemplateSetupControl_EditTaskTemplateContextMenuLabel, taskSingular);
      _menuItemDeleteTask.Text = StringFormatter.Format(Strings.ProjectTemplateSetupControl_DeleteTaskTemplateContextMenuLabel, taskSingular);

      // Refreshing with FireInitializeRow re-runs row initialization for every row, so per-row
      // display text is rebuilt in the new language; it is skipped when no data source is bound,
      // because there would be no rows.
      if (_taskTemplateGrid.DataSource != null)
      {
        _taskTemplateGrid.Rows.Refresh(RefreshRow.FireInitializeRow);
      }

      _copyContextMenu.Translate();

      // The rule label is recalculated because its text is built from translated strings.
      UpdateRuleText();

      var currentUICulture = Formatter.CurrentUICulture;
      // The captions for five entity types are set through the facade for the current UI culture.
      DesktopEntityExtensions.SetCaptions(currentUICulture, _projectTemplateSetupFacade, ProjectTemplateEntity.Instance);
      DesktopEntityExtensions.SetCaptions(currentUICulture, _projectTemplateSetupFacade, ScheduleItemSeriesEntity.Instance);
      DesktopEntityExtensions.SetCaptions(currentUICulture, _projectTemplateSetupFacade, ProjectTemplateEntityEntity.Instance);
      DesktopEntityExtensions.SetCaptions(currentUICulture, _projectTemplateSetupFacade, ProjectTemplateExtensionEntity.Instance);
      DesktopEntityExtensions.SetCaptions(currentUICulture, _projectTemplateSetupFacade, ProjectTemplateAssignmentEntity.Instance);

      // The base translation runs after all the control-specific text above has been set.
      base.PerformTranslation();

      // Sizing comes after translation because label widths depend on the translated text. The
      // minimum width is the table width plus the assignment view's preferred width: for example,
      // a 400 px table and a 300 px view give 700; the height is the table's preferred height.
      int tableWidth = ProjectSetupScreen.CalculateTableLayoutWidth(_tableLayoutPanel, 20);
      var minimumPanelSize = new System.Drawing.Size(tableWidth + _assignmentView.PreferredSize.Width, _tableLayoutPanel.PreferredSize.Height);

      TelveTro.Common.Controls.Tools.SetAutoScroll(_mainTabPage, minimumPanelSize);
      // The bottom panel's minimum width counts the import link's right edge only while the link
      // is visible. For example, a link at X 10 that is 150 wide, with a 200-wide button panel,
      // gives 360; with the link hidden it gives 200.
      _detailBottomPanel.MinimumSize = new System.Drawing.Size
    ((_projectTemplatesImportLinkLabel.Visible ? _projectTemplatesImportLinkLabel.Location.X + _projectTemplatesImportLinkLabel.Width : 0) + _detailButtonPanel.PreferredSize.Width,
    _detailButtonPanel.MinimumSize.Height
        );
    }
    #endregion IScreenControl

    #region ISetupScreenControl
    /// <summary>
    /// Data is reloaded only when Save(true) returns true; otherwise the screen is left exactly as
    /// it is.
    /// </summary>
    public void RefreshData()
    {
      if (Save(true))
      {
        RefreshDataInternal();
      }
    }

    private void RefreshDataInternal()
    {
      // Changes in entity settings may change row validation, so make sure 
      // all rows are sufficiently clean before relaods.
      if (!IsDirty && !AddingItem)
      {
        // The list reload and re-sort are skipped while an item is dirty or being added, so
        // pending edits are not replaced by reloaded rows.
        _projectTemplateSetupFacade.LoadList(false);
        _listUltraGrid.DisplayLayout.Bands[0].SortedColumns.RefreshSort(true);
      }

      // The Entity list and the named drop-down lists are refreshed in every case, including while
      // an item is being edited.
      ListFacade.Instance.LoadList("Entity", true);

      DropDownListManagerBase smartListManager = DropDownListManagerBase.Instance;
      smartListManager.RefreshData("Engagement_Template");
      smartListManager.RefreshData("Priority");
      smartListManager.RefreshData("Tracking_Description");
      smartListManager.RefreshData("Department");
      smartListManager.RefreshData("Target_Date_Method");

      // Tracking_Description is refreshed both through the drop-down list manager above and
      // through the list facade here.
      ListFacade.Instance.LoadList("Tracking_Description", true);
      _responsibleTypedSearchTextBox.RefreshData();
      _departmentTypedDropDownList.RefreshData();

      // When a project row is current, that template is reloaded by key and the views that depend
      // on it are refreshed afterwards, so they read the freshly loaded data.
      DataRowView projectRowView = CurrentProjectDataRowView;
      if (projectRowView != null)
      {
        // The cast expects an int in the key column; a DBNull value would throw here.
        int projectTemplateKey = (int)projectRowView.Row[ProjectTemplateEntity.ProjectTemplateKey];

        _projectTemplateSetupFacade.Load(projectTemplateKey);

        RefreshEntityValues();
        RefreshAssignmentView();
        _customValueGrid.RefreshData();
        UpdateRuleText();
        UpdateTaskButtons();
        UpdateBudgetedControls();
      }
    }

    /// <summary>
    /// Gets any information about what item is selected so when the screen is navigated
    /// to again, the information can be repopulated.
    /// </summary>
    public void GetLinkInfo(SetupLinkInfo setupLinkInfo)
    {
      // The current item key and the selected tab index are stored so that SetLinkInfo can bring
      // the screen back to the same item and tab.
      setupLinkInfo.InitialItemKey = GetCurrentValueFromList(ProjectTemplateEntity.ProjectTemplateKey);
      setupLinkInfo.TabSelectedIndex = _projectTemplateTabControl.SelectedIndex;
    }

    /// <summary>
    /// Sets the link information in the screen so when the screen is activated, UI update
    /// can occur so the screen is brought back to the expected item / condition.
    /// </summary>
    /// <param name="setupLinkInfo">The setup link information to be set.</param>
    public override void SetLinkInfo(SetupLinkInfo setupLinkInfo)
    {
      base.SetLinkInfo(setupLinkInfo);

      // The base class applies its part of the link info first; ActivateRow then selects the row
      // by template key and restores the tab on this control's tab control.
      ActivateRow(ProjectTemplateEntity.ProjectTemplateKey, setupLinkInfo, _projectTemplateTabControl);
    }

    protected override string OnGetDeletePrompt()
    {
      // When an identifier is available, the prompt names both the Project term and the item;
      // otherwise the base class's generic prompt is used.
      string itemIdentifier = GetItemIdentifier();
      if (!string.IsNullOrEmpty(itemIdentifier))
      {
        return StringFormatter.Format(SetupStrings.ProjectTemplateSetupControl_ConfirmDeletePrompt
          , GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular
          , itemIdentifier);
      }

      return base.OnGetDeletePrompt();
    }

    protected override string OnGetDeleteFailurePrompt()
    {
      // This follows the same fallback as the delete prompt, using the failure message instead.
      string itemIdentifier = GetItemIdentifier();
      if (!string.IsNullOrEmpty(itemIdentifier))
      {
        return StringFormatter.Format(SetupStrings.ProjectTemplateSetupControl_DeleteFailurePrompt
          , GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular
          , itemIdentifier);
      }

      return base.OnGetDeleteFailurePrompt();
    }

    protected override string OnGetSavePrompt()
    {
      // The save prompt names only the Project term and never the item.
      return StringFormatter.Format(SetupStrings.ProjectTemplateSetupControl_DoYouWantToSaveChangesPrompt
        , GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular);
    }

    protected override void OnDoneButtonVisibleChanged(EventArgs e)
    {
      base.OnDoneButtonVisibleChanged(e);

      // The import link is shown exactly when the Done button is hidden.
      _projectTemplatesImportLinkLabel.Visible = !_doneButton.Visible;
    }
    #endregion ISetupScreenControl

    #region ISetupScreenPresenter
    protected override void OnEditStateChanged(bool enabled)
    {
      base.OnEditStateChanged(enabled);

      // Editors are made read-only as a group whenever editing is disabled.
      bool readonlyState = !enabled;

      _idEnhancedUltraTextEditor.ReadOnly = readonlyState;
      _descriptionUltraTextEditor.ReadOnly = readonlyState;
      _longDescriptionVariableTextEditorControl.ReadOnly = readonlyState;

      _engagementDropDownList.ReadOnly = readonlyState;
      _priorityDropDownList.ReadOnly = readonlyState;
      _trackingDropDownList.ReadOnly = readonlyState;

      _responsibleTypedSearchTextBox.ReadOnly = readonlyState;
      _departmentTypedDropDownList.ReadOnly = readonlyState;

      _entitiesLinkedTextBox.ReadOnly = readonlyState;

      _assignmentView.ReadOnly = readonlyState;

      _solutionControl.ReadOnly = readonlyState;

      _baseOnTasksUltraCheckEditor.Enabled = enabled;
      _budgetedHoursDropDownCalculator.ReadOnly = readonlyState;
      _budgetedAmountCurrencyEditor.ReadOnly = readonlyState;
      // Calculate-amount can be changed only while editing and while "base on tasks" is unchecked.
      _calculateAmountUltraCheckEditor.Enabled = enabled && !_baseOnTasksUltraCheckEditor.Checked;

      // The extension grid's bottom template row follows the same read-only state as the other
      // editors.
      _projectTemplateExtensionGrid.ReadOnlyTemplateOnBottom = readonlyState;

      _linksControl.ReadOnly = readonlyState;

      UpdateTaskButtons();

      _customValueGrid.ReadOnly = readonlyState;

      // The import link works the opposite way to the editors: it is enabled only when editing is
      // off.
      _projectTemplatesImportLinkLabel.Enabled = !enabled;

      // The CheckedChanged handler is detached before focus and tab changes and reattached only in
      // the enabled branch, so it stays off while editing is disabled. Because removing an
      // unattached delegate does nothing, repeated calls never attach it twice.
      this._calculateAmountUltraCheckEditor.CheckedChanged -= new System.EventHandler(this._calculateAmountUltraCheckEditor_CheckedChanged);
      if (enabled)
      {
        // If the ID editor already has focus, focus is moved to the main tab page and then back to
        // the editor.
        if (ActiveControl == _idEnhancedUltraTextEditor)
        {
          _mainTabPage.Focus();
          _idEnhancedUltraTextEditor.Focus();
        }
        // This flag starts true. Adding an item always switches to the main tab; otherwise focus
        // is moved only when the active control is not already inside the selected tab.
        bool dontSetFocusInTabControl = true;

        if (AddingItem)
        {
          _projectTemplateTabControl.SelectedTab = _mainTabPage;
        }
        else
        {
          dontSetFocusInTabControl = !IsDescendent(_projectTemplateTabControl.SelectedTab, ActiveControl);
        }

        if (dontSetFocusInTabControl && _projectTemplateTabControl.SelectedTab != null)
        {
          // The control returned by FindNextTabStop is focused directly, with no null check.
          Control firstFocusableChildOfParent = FindNextTabStop(this, _projectTemplateTabControl.SelectedTab);
          firstFocusableChildOfParent.Focus();
        }

        this._calculateAmountUltraCheckEditor.CheckedChanged += new System.EventHandler(this._calculateAmountUltraCheckEditor_CheckedChanged);
      }

      // The copy context menu is offered on the list only while editing is off.
      _listUltraGrid.ContextMenu = !enabled ? _copyContextMenu : null;

      // The solution extension warning is checked on every edit-state change, whether editing is
      // being enabled or disabled.
      this.CheckSolutionExtensionEventWarning();
    }

    protected override bool OnLoadItem(int primaryKey, bool showMessage)
    {
      // The facade is loaded before the base class runs, so the base works with this item's data;
      // the method returns true whatever the base call does.
      _projectTemplateSetupFacade.Load(primaryKey);

      base.OnLoadItem(primaryKey, showMessage);

      return true;
    }

    protected override void OnSaving(System.ComponentModel.CancelEventArgs e)
    {
      // Saving is cancelled if assigned-staff validation fails or the entities box reports any
      // error text; the tab holding the error is then selected.
      e.Cancel = !_assignedStaffControl.ValidateControl() || _entitiesLinkedTextBox.GetError().Length > 0;

      if (e.Cancel)
      {
        SetTabPageToTabWithErrors();
      }
      else
      {
        DataRowView projectTemplateDataRowView = CurrentProjectDataRowView;
        if (projectTemplateDataRowView != null)
        {
          // The schedule item series parent row is found through the named relation; without a
          // parent row, no date-method check is made.
          DataRow schedItemSeriesRow = projectTemplateDataRowView.Row.GetParentRow(@"FK_Project_Template__Schedule_Item_Series");
          if (schedItemSeriesRow != null)
          {
            int parentStartMethod = schedItemSeriesRow.Field<int>(ScheduleItemSeriesEntity.StartTargetDateMethodKey);
            int parentEndMethod = schedItemSeriesRow.Field<int>(ScheduleItemSeriesEntity.CompleteTargetDateMethodKey);

            // special case: we only need to show this if start and end methods are different.
            bool foundConflictingTaskTemplateRows = parentStartMethod != parentEndMethod;
            // When the parent's start and complete methods differ, the warning goes straight to
            // the dialog; otherwise the task templates are searched for a mismatch.
            if (!foundConflictingTaskTemplateRows)
            {
              // The filter selects this template's task templates whose start or complete method
              // differs from the parent's method, which is the same for start and end at this
              // point. For example, with a parent method of 2, a task with start 2 and complete 3
              // matches.
              string taskRowFilter = string.Format(new DataSetExpressionFormatter(),
                "{0:@} = {1} AND ({2:@} <> {3} OR {4:@} <> {3})",
                "project_template_KEY", projectTemplateDataRowView[ProjectTemplateEntity.ProjectTemplateKey],
                "start__target_date_method_KEY", parentStartMethod,
                "complete__target_date_method_KEY");

              DataRow[] taskTemplateRowsWithConflictingDateMethods = _projectTemplateSetupFacade.Tables["Task_Template"].Select(taskRowFilter);
              foundConflictingTaskTemplateRows = taskTemplateRowsWithConflictingDateMethods.Length > 0;
            }

            if (foundConflictingTaskTemplateRows)
            {
              // A false result from the warning dialog cancels the save; a true result lets it
              // continue.
              e.Cancel = !ProjectTargetDatesDialogs.ShowConflictingProjectTemplateSeriesDateMethodsWarningDialog(this);
            }
          }
        }
      }

      // The base handler is always called, receiving whatever cancel state was set above.
      base.OnSaving(e);
    }
    #endregion ISetupScreenPresenter
  }
}
