namespace TelveTro.Practice.Presentation.Setup
{
    using TelveTro.Common;
    using TelveTro.Common.Controls;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.Security;

    using TelveTro.Practice.Presentation.Setup.ScheduleItems;
    using TelveTro.Practice.Resources;

    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.PracticeSchema.TableModules;

    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    public partial class ProjectSetupScreen
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!ZenlelixEnvironment.InVisualStudio)
            {
                this.BeginInvoke(new MethodInvoker(() =>
                {
                    if (this._projectModel != null)
                    {
                        this._assignmentView.QualificationsVisible = this._dataService.License.IsStaffManagementEnabled || this._projectModel.StaffQualificationsFilterKey.HasValue || this._projectModel.IsWorkQueueMethod;
                    }
                }));

                this.BeginInvoke(new MethodInvoker(this.SelectFirstControl));

                Form hostForm = this.FindForm();
                if (hostForm != null)
                {
                    hostForm.CancelButton = this._cancelButton;
                    hostForm.AcceptButton = this._okButton;
                }

                PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
                this._scheduleButton.Visible = !this.HideSchedulingButton && this._dataService.License.IsStaffManagementEnabled && this._dataService.Authorization.Privileges.HasRole(PracticeSchema.Privileges.CSP_Actions_ManStaff);
                this._trackingDropDownList.FilterOutCompleted = !privileges.HasRole(PracticeSchema.Privileges.CSP_Data_SchItem_Project_Complete);

                if (!Integration.GoFileRoom.Utilities.GoFileRoomInstalled)
                {
                    this._gofileroomLinkTextBox.Visible = false;
                    this._gofileroomWorkflowButton.Visible = false;
                    this._gofileroomWorkflowHeader.Visible = false;

                    // Move the controls.
                    this.tableLayoutPanel1.SetRow(this._projectNotesHeaderLabel, this.tableLayoutPanel1.GetRow(this._gofileroomLinkTextBox));
                    this.tableLayoutPanel1.SetRow(this._projectNotesUltraTextEditor, this.tableLayoutPanel1.GetRow(this._projectNotesHeaderLabel) + 1);

                    // Resize the controls.
                    this.tableLayoutPanel1.SetRowSpan(this._recurrencePatternRule, 2);
                    this.tableLayoutPanel1.SetRowSpan(this._recurrencePanel, 2);
                    this.tableLayoutPanel1.RowStyles[this.tableLayoutPanel1.GetRow(this._recurrencePanel)].Height = this.tableLayoutPanel1.RowStyles[this.tableLayoutPanel1.GetRow(this._gofileroomLinkTextBox)].Height;
                }

                // Hide Links tab according to privilege.
                if (!privileges.HasRole(PracticeSchema.Privileges.CSP_Data_SchItem_Project_Links_View))
                {
                    this._projectTemplateTabControl.TabPages.Remove(this._linksTabPage);
                }

                // Hide Custom Fields tab according to privilege.
                if (!privileges.HasRole(PracticeSchema.Privileges.CSP_Data_SchItem_Project_CustFields_View))
                {
                    this._projectTemplateTabControl.TabPages.Remove(this._customFieldsTabPage);
                }

                // ### this is a bit counter intuitive.  after we've removed some of the tab pages, the first tab page might not be main tab page
                // ### The user might get confused seeing a "no privileges" message when logging in to a different project since the
                // ### SelectedIndexChanged event will not be called since the initial value of SelectedIndex is 0.  To alleviate this confusion,
                // ### I'm explicitly setting the SelectedIndex to 0
                this._projectTemplateTabControl.SelectedIndex = 0;

                this._customValueGrid.AddMenuItemText = () => StringFormatter.Format(SetupStrings.ProjectSetupScreen_AddProjectCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular);
                this._customValueGrid.EditMenuItemText = () => StringFormatter.Format(SetupStrings.ProjectSetupScreen_EditProjectCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular);
                this._customValueGrid.DeleteMenuItemText = () => StringFormatter.Format(SetupStrings.ProjectSetupScreen_DeleteProjectCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular);
                this._customValueGrid.OwnerTableName = "Project";
                this._customValueGrid.EnableOnTheFlyEditing = true;

                this._errorProvider.UpdateBinding();

                if (this._localCurrentDataRow == null || this._localCurrentDataRow.RowState != DataRowState.Added)
                {
                    // The "IsDirty" property will be set to true when the datasource is set.  In the rare case that this setup is opened 
                    // for an existing project, we can set IsDirty to false (so as not to prompt the user to "Save changes?" if they hit Cancel).
                    this.SetDirty(false);
                }

                this._userChangedProject = false;

                if (this._localDataSource != null && this._localDataSource.HasErrors)
                {
                    this.BeginInvoke(new MethodInvoker(() => { DisplayErrorPrompt(this.FindForm(), this.GetErrorPrompt); }));
                }

                this.tableLayoutPanel1.SetCellPosition(this._budgetedHoursUnboundDropDownCalculator, this.tableLayoutPanel1.GetCellPosition(this._budgetedHoursDropDownCalculator));
                this.tableLayoutPanel1.SetCellPosition(this._actualHoursUnboundDropDownCalculator, this.tableLayoutPanel1.GetCellPosition(this._actualHoursDropDownCalculator));
                this.tableLayoutPanel1.SetCellPosition(this._percentCompleteUnboundPercentEditor, this.tableLayoutPanel1.GetCellPosition(this._percentCompletePercentEditor));
                this.tableLayoutPanel1.SetCellPosition(this._budgetedAmountUnboundCurrencyEditor, this.tableLayoutPanel1.GetCellPosition(this._budgetedAmountCurrencyEditor));
                this.tableLayoutPanel1.SetCellPosition(this._actualAmountUnboundCurrencyEditor, this.tableLayoutPanel1.GetCellPosition(this._actualAmountCurrencyEditor));
            }
        }

        public static void DisplayErrorPrompt(IWin32Window owner, Func<string, string> getErrorPrompt)
        {
            string prompt = getErrorPrompt(string.Empty);
            if (!string.IsNullOrEmpty(prompt))
            {
                MessageBox.Show(owner, prompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            CultureInfo uiCulture = Formatter.CurrentUICulture;
            GlossaryTerms glossary = GlossaryTerms.Instance;
            string projectSingular = glossary.GetGlossaryTerm(CustomTerm.Project).Singular;
            string taskPlural = glossary.GetGlossaryTerm(CustomTerm.Task).Plural;

            this.Text = projectSingular;
            this._mainTabPage.Text = Strings.ProjectSetupScreen_MainTabPage;
            this._tasksTabPage.Text = DesktopEntityExtensions.GetPluralCaption(uiCulture, "Task");
            this._linksTabPage.Text = DesktopEntityExtensions.GetPluralCaption(uiCulture, "Link");
            this._customFieldsTabPage.Text = DesktopEntityExtensions.GetPluralCaption(uiCulture, "Custom_Field");
            this._historyTabPage.Text = SetupStrings.ClientSetupControl_History;
            this._identificationHeaderLabel.Text = Strings.ProjectSetupScreen_Identification;
            this._numberLabel.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Project", ProjectEntity.ProjectNumber);
            this._clientLabel.Text = glossary.GetGlossaryTerm(CustomTerm.Client).Singular;
            this._projectTemplateLabel.Text = projectSingular;
            this._descriptionLabel.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Schedule_Item", ScheduleItemEntity.Description);
            this._longDescriptionLabel.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Project", ProjectEntity.LongDescription);
            this._longDescriptionVariableTextEditorControl.PerformTranslation();
            this._projectInfoHeaderLabel.Text = StringFormatter.Format(Strings.ProjectSetupScreen_ProjectInfoHeader, projectSingular);
            this._engagementLabel.Text = glossary.GetGlossaryTerm(CustomTerm.Engagement).Singular;
            this._priorityLabel.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Schedule_Item", ScheduleItemEntity.PriorityKey);
            this._trackingLabel.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Schedule_Item", ScheduleItemEntity.TrackingDescriptionKey);
            this._budgetInfoHeaderLabel.Text = Strings.ProjectSetupScreen_budgetInfoHeader;
            this._baseOnTasksUltraCheckEditor.Text = StringFormatter.Format(SetupStrings.ProjectSetupScreen_BaseOnTasks, taskPlural);
            this._calculateAmountUltraCheckEditor.Text = SetupStrings.ProjectSetupScreen_CalculateAmountAutomatically;
            this._budgetedHoursLabel.Text = Strings.ProjectSetupScreen_Hours;
            this._budgetedAmountLabel.Text = Strings.ProjectSetupScreen_Amount;
            this._budgetedLabel.Text = Strings.ProjectSetupScreen_Budgeted;
            this._actualLabel.Text = Strings.ProjectSetupScreen_Actual;
            this._estRemainingLabel.Text = Strings.ProjectSetupScreen_EstRemaining;
            this._percentCompleteLabel.Text = SetupStrings.ProjectSetupScreen_PercentComplete;
            this._generationHeaderLabel.Text = Strings.ProjectSetupScreen_Generation;
            this._recurrencePatternLabel.Text = SetupStrings.ProjectSetupScreen_RecurrencePattern;
            this._gofileroomWorkflowHeader.Text = StringFormatter.Format(Strings.ProjectSetupScreen_GoFileRoomWorkflow, BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture));
            this._gofileroomWorkflowButton.Text = Strings.Ellipsis;
            this._targetDatesHeaderLabel.Text = Strings.ProjectSetupScreen_TargetDates;
            this._targetStartDateLabel.Text = Strings.ProjectSetupScreen_StartDate;
            this._targetCompleteDateLabel.Text = Strings.ProjectSetupScreen_CompleteDate;
            this._actualDatesHeaderLabel.Text = Strings.ProjectSetupScreen_ActualDates;
            this._receivedDateLabel.Text = Strings.ProjectSetupScreen_ReceivedDate;
            this._actualStartDateLabel.Text = Strings.ProjectSetupScreen_StartDate;
            this._actualCompleteDateLabel.Text = Strings.ProjectSetupScreen_CompleteDate;
            this._dueDatesHeaderLabel.Text = Strings.ProjectSetupScreen_DueDates;
            this._extensionLabel.Text = SetupStrings.ProjectSetupScreen_Extension;
            this._currentLabel.Text = Strings.ProjectSetupScreen_Current;
            this._originalLabel.Text = Strings.ProjectSetupScreen_Original;
            this._groupingsHeaderLabel.Text = Strings.ProjectSetupScreen_Groupings;
            this._responsibleLabel.Text = glossary.GetGlossaryTerm(CustomTerm.Staff).Singular;
            this._departmentLabel.Text = glossary.GetGlossaryTerm(CustomTerm.Department).Singular;
            this._assignedHeaderLabel.Text = glossary.GetGlossaryTerm(CustomTerm.Resource).Singular;
            this._reminderCheckBox.Text = SetupStrings.ProjectSetupScreen_Reminder;
            this._solutionHeaderLabel.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Project", ProjectEntity.SolutionTypeName);
            this._projectNotesHeaderLabel.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Schedule_Item", ScheduleItemEntity.ScheduleItemNote);
            this._scheduleButton.Text = Strings.ProjectSetupScreen_ScheduleButton;
            this._okButton.Text = Strings.OK;
            this._cancelButton.Text = Strings.Cancel;
            GlossaryTerm term = glossary.GetGlossaryTerm(CustomTerm.Assignment);
            this._assignmentView.Text = term.Plural;
            this._toolTip.SetToolTip(this._estRemainingLabel, SetupStrings.ProjectSetupScreen_EstimatedRemainingToolTip);

            if (this.tableLayoutPanel1.IsHandleCreated)
            {
                int width = CalculateTableLayoutWidth(this.tableLayoutPanel1, 75);
                Size panelSize = new Size(width, this.tableLayoutPanel1.PreferredSize.Height);
                Tools.SetAutoScroll(this._mainTabPage, panelSize);
            }
        }

        public void PerformTranslation(DataSet dataSource)
        {
            this.PerformTranslation();

            CultureInfo uiCulture = Formatter.CurrentUICulture;
            DesktopEntityExtensions.SetCaptions(uiCulture, dataSource, ProjectEntity.Instance);
            DesktopEntityExtensions.SetCaptions(uiCulture, dataSource, ProjectExtensionEntity.Instance);
            DesktopEntityExtensions.SetCaptions(uiCulture, dataSource, TaskEntity.Instance);
            DesktopEntityExtensions.SetCaptions(uiCulture, dataSource, ScheduleItemEntity.Instance);
            DesktopEntityExtensions.SetCaptions(uiCulture, dataSource, ScheduleItemAssignmentEntity.Instance);
            DesktopEntityExtensions.SetCaptions(uiCulture, dataSource, ScheduleItemSeriesEntity.Instance);
        }

        public virtual bool SaveChanges()
        {
            this.UpdateTextFields();
            DataSetTools.ClearErrors(this._dataSource);
            DataSetTools.ClearErrors(this._localDataSource);

            // Schedule Item Reminder Recorded Event check 
            if (this._localDataSource.Tables["Schedule_Item_Reminder_Recorded_Event"] != null)
            {
                string reminderFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ScheduleItemEntity.ScheduleItemKey, this._projectModel.ScheduleItemKey);

                DataRow[] reminderRows = this._localDataSource.Tables["Schedule_Item_Reminder_Recorded_Event"].Select(reminderFilter);
                for (int i = 0; i < reminderRows.Length; i++)
                {
                    reminderRows[i].Delete();
                }
            }

            Project project = new Project(this._localDataSource, this._dataService);
            Task task = new Task(this._localDataSource, this._dataService);

            bool validationFailed = !this._projectModel.Validate();

            validationFailed |= !project.DataValidation() || !task.DataValidation();
            validationFailed |= !new ScheduleItem(this._localDataSource, this._dataService).DataValidation();
            validationFailed |= !new ScheduleItemAssignment(this._localDataSource, this._dataService).DataValidation();

            if (!validationFailed)
            {
                if (!this.IsDirty)
                {
                    return true;
                }

                if (!ScheduleItemUtilities.CheckForRecurrenceRuleChanging(
                        this.FindForm(),
                        this._dataService,
                        this._dataSource,
                        this._projectModel.ScheduleItemModel,
                        ScheduleItemType.Project)
                    || !ScheduleItemUtilities.CheckRemoveScheduleEntryOnAssignmentRemoval(this, this._projectModel.ScheduleItemModel, null))
                {
                    return false;
                }

                // Explicity set BudgetedHours property to refresh transient calculated fileds according to the change in local data set. 
                this._projectModel.BudgetedHours = this._projectModel.BudgetedHours;

                CancelEventArgs savingCancel = new CancelEventArgs();

                this.OnSaving(savingCancel);
                if (savingCancel.Cancel)
                {
                    return false;
                }

                RemoveDeletedProjectData(this._dataSource, this._localDataSource, this.ProjectKey);

                DataSetToolsInPractice.RunWithConstraintViolationCheck(
                    () =>
                    {
                        this._dataSource.Merge(this._localDataSource, false, MissingSchemaAction.Ignore);
                    },
                    this._dataSource,
                    this._dataService.LanguageProvider.Language);

                CancelEventArgs saveCancel = new CancelEventArgs();

                this.OnSave(saveCancel);
                if (!saveCancel.Cancel)
                {
                    this.SetDirty(false);
                    this._userChangedProject = false;

                    if (this._addedRow != null)
                    {
                        DataTable table = this._dataSource.Tables["Project"];

                        if (table != null && table.Rows.Count > 0)
                        {
                            this._projectKey = table.Rows[table.Rows.Count - 1][ProjectEntity.ProjectKey];
                        }
                    }

                    this._addedRow = null;

                    return true;
                }

                // Otherwise, project not accepted in client screen, so copy errors
                // from the cross product of datasets to the local dataset.
                DataSetTools.CopyErrors(this._dataSource, this._localDataSource, DataSetTools.CopyRowErrors, this._dataService.LanguageProvider.Language);
            }

            // Refresh grid so role combos show proper values.
            this._assignedStaffControl.RefreshData();
            // Update error provider for each control and all data error providers.
            this._errorProvider.UpdateBinding();
            this._assignmentView.UpdateBinding();
            this._linksControl.RefreshData();

            // Move to first erroneous tab page, if any errors with the other tab pages are detected.
            // Do not move to first error if the selected tab may not have errors.
            if (!this.CheckTabPageForErrors(this._projectTemplateTabControl.SelectedTab))
            {
                // Select first tab page containing errors, if any.
                foreach (TabPage tabPage in this._projectTemplateTabControl.TabPages)
                {
                    if (tabPage != this._projectTemplateTabControl.SelectedTab && this.CheckTabPageForErrors(tabPage))
                    {
                        this._projectTemplateTabControl.SelectedTab = tabPage;
                        tabPage.Focus();

                        break;
                    }
                }
            }

            // Notify the user that there was a saving failure.
            string messag = this.OnGetSaveFailurePrompt();
            if (!string.IsNullOrEmpty(messag))
            {
                MessageBox.Show(this, messag, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            return false;
        }

        public static void RemoveDeletedProjectData(DataSet originalDataSource, DataSet localDataSource, object projectKey)
        {
            // We need and equality between project's foreign key to project avalilable tables  
            string expression = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectExtensionEntity.ProjectKey, projectKey);

            DataRow[] projects = localDataSource.Tables["Project"].Select(expression);
            if (projects.Length != 0)
            {
                var scheduleItemKey = projects[0].Field<int>(ProjectEntity.ScheduleItemKey);
                string scheduleItemExpression = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ScheduleItemEntity.ScheduleItemKey, scheduleItemKey);

                RemoveDeletedRows(originalDataSource.Tables["Project_Extension"], localDataSource.Tables["Project_Extension"], ProjectExtensionEntity.ProjectExtensionKey, expression);

                RemoveDeletedRows(originalDataSource.Tables["Task"], localDataSource.Tables["Task"], TaskEntity.TaskKey, expression);

                RemoveDeletedRows(originalDataSource.Tables["Schedule_Item_Assignment"], localDataSource.Tables["Schedule_Item_Assignment"], ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey, scheduleItemExpression);

                RemoveDeletedRows(originalDataSource.Tables["Schedule_Item_Budget_Remaining_Entry"], localDataSource.Tables["Schedule_Item_Budget_Remaining_Entry"], ScheduleItemBudgetRemainingEntryEntity.ScheduleItemBudgetRemainingEntryKey, scheduleItemExpression);

                RemoveDeletedLinks(originalDataSource, localDataSource, "Schedule_Item", scheduleItemKey);

                DataRow[] tasksCollection = localDataSource.Tables["Task"].Select(expression);
                foreach (DataRow task in tasksCollection)
                {
                    RemoveDeleteTaskData(task, originalDataSource, localDataSource);
                }
            }
        }

        public virtual bool Undo()
        {
            this.CancelCurrentEdit();

            if (this._addedRow != null && this._addedRow.RowState == DataRowState.Added)
            {
                DataRow schedule = this._addedRow.GetParentRow("FK_Project__Schedule_Item");
                this._addedRow.Delete();
                if (schedule != null)
                {
                    schedule.Delete();
                }
            }

            this._addedRow = null;

            this.SetDirty(false);

            this._userChangedProject = false;

            this.LockTasksFromUserChanges = false;

            return true;
        }

        public static void RemoveDeletedRows(DataTable originalTable, DataTable newDataTable, string primaryKey, string rowFilter)
        {
            rowFilter = rowFilter ?? string.Empty;

            foreach (DataRow row in originalTable.Select(rowFilter, string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent))
            {
                object key;
                if (row.RowState == DataRowState.Deleted)
                {
                    key = row[primaryKey, DataRowVersion.Original];
                }
                else
                {
                    key = row[primaryKey];
                }

                DataRow localRow = newDataTable.Rows.Find(key);
                if (localRow == null)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        row.Delete();
                        row.EndEdit();
                    }
                }
                else
                {
                    if (row.RowState == DataRowState.Deleted)
                    {
                        localRow.Delete();
                        localRow.EndEdit();
                    }
                }
            }
        }

        public static void RemoveDeleteTaskData(DataRow taskRow, DataSet originalDataSource, DataSet newDataSource)
        {
            string scheduleItemFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ScheduleItemEntity.ScheduleItemKey, taskRow[TaskEntity.ScheduleItemKey]);

            RemoveDeletedRows(originalDataSource.Tables["Schedule_Item_Assignment"], newDataSource.Tables["Schedule_Item_Assignment"], ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey, scheduleItemFilter);

            RemoveDeletedRows(originalDataSource.Tables["Schedule_Item_Budget_Remaining_Entry"], newDataSource.Tables["Schedule_Item_Budget_Remaining_Entry"], ScheduleItemBudgetRemainingEntryEntity.ScheduleItemBudgetRemainingEntryKey, scheduleItemFilter);

            RemoveDeletedLinks(originalDataSource, newDataSource, "Schedule_Item", (int)taskRow[TaskEntity.ScheduleItemKey]);
        }
    }
}
