/*
 * Copies a project template into the current project and keeps the setup screen's controls in step
 * with the bound record and the user's client and template choices. MergeProjectData walks the
 * source Project rows and merges each selected project into a destination data set, together with
 * its schedule item, workflow, extensions, tasks, assignments, reminders, budget entries,
 * engagements, custom values and links. The template and client change handlers write the new key
 * into _projectModel and call UpdateProject with a confirmation prompt or null; when that returns
 * false, they put the old key back into both the model and the control. CopyTemplate resolves the
 * series row, the client's fiscal-year-end offset, the first due date and the engagement, and
 * checks office rights. It then copies the template into the model while _finishedBinding is
 * cleared, and refreshes the dependent controls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Office;
using TelveTro.Common.Services;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Reports.Design;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using ProjectTemplateEntity = TelveTro.PracticeSchema.ProjectTemplateEntity;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using JetBrains.Annotations;
using Convert=System.Convert;
using Exception=System.Exception;
using EngagementEntity = TelveTro.PracticeSchema.EngagementEntity;
using Integer=System.Int32;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Reports;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// The <B>ProjectSetupScreen</B> control provides a form view for editing project information.
    /// </summary>
    public partial class ProjectSetupScreen : ApplicationScreenBase
    {
        /// <summary>
        /// Merges project data from a source data set into a destination.
        /// </summary>
        /// <param name="dataService">Data service.</param>
        /// <param name="projectKeys">IEnumerable of project keys</param>
        /// <param name="sourceDataSet">Source data set</param>
        /// <param name="destinationDataSet">Destination data set</param>
        public static void MergeProjectData(ICommonDataService dataService, IEnumerable<int> projectKeys, DataSet sourceDataSet, DataSet destinationDataSet)
        {
            // Only rows that are not deleted and whose key is in projectKeys are merged; every
            // other source row is ignored.
            foreach (var projectRow in sourceDataSet.Tables["Project"].Rows.Cast<DataRow>())
            {
                // The RowState test must come first, because reading a field from a deleted row
                // throws DeletedRowInaccessibleException.
                if (projectRow.RowState != DataRowState.Deleted && projectKeys.Contains(projectRow.Field<int>(ProjectEntity.ProjectKey)))
                {
                    // Returns null when the project has no Schedule_Item parent row in the source
                    // data set.
                    var scheduleItemRow = projectRow.GetParentRow("FK_Project__Schedule_Item");
                    int scheduleItemKey;
                    string filter;
                    DataRow[] rows;
                    // Without a schedule item, the merges below that filter by schedule item key
                    // would have nothing to follow. So a Project-type, all-day Schedule_Item row
                    // gets a newly allocated key and is linked to the project.
                    if (scheduleItemRow == null)
                    {
                        var scheduleItemTable = sourceDataSet.Tables["Schedule_Item"];
                        scheduleItemRow = scheduleItemTable.NewRow();
                        scheduleItemRow[ScheduleItemEntity.ScheduleItemKey] = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);
                        scheduleItemRow[ScheduleItemEntity.ScheduleItemTypeKey] = ScheduleItemType.Project;
                        scheduleItemRow[ScheduleItemEntity.IsAllDayEvent] = true;
                        scheduleItemTable.Rows.Add(scheduleItemRow);

                        // Writing the key also modifies the source project row, so an Unchanged
                        // row becomes Modified before it is merged.
                        projectRow[ProjectEntity.ScheduleItemKey] = scheduleItemRow[ScheduleItemEntity.ScheduleItemKey];
                    }

                    // Read back after the possible assignment above, so the existing-parent path
                    // and the new-row path use the same key.
                    scheduleItemKey = projectRow.Field<int>(ProjectEntity.ScheduleItemKey);
                    ScheduleItemGroupModel.MergeScheduleItems(sourceDataSet, scheduleItemKey, destinationDataSet);
                    MergeScheduleItemSeriesItems(sourceDataSet, scheduleItemKey, destinationDataSet);

                    // Workflow rows are merged only when the project refers to one; a null
                    // workflow key skips this step.
                    if (!projectRow.IsNull(ProjectEntity.GofileroomWorkflowKey))
                    {
                        destinationDataSet.Merge(
                                sourceDataSet.Tables["Gofileroom_Workflow"].Select(
                                        string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", 
                                                GofileroomWorkflowEntity.GofileroomWorkflowKey, projectRow.Field<int>(ProjectEntity.GofileroomWorkflowKey))));
                    }

                    // Merging a DataRow array into the destination keeps each row's state and adds
                    // missing tables or columns by default.
                    destinationDataSet.Merge(new[] { projectRow });

                    // This project-key filter is shared by the extension and task merges. For
                    // example, key 42 selects only rows whose project key equals 42.
                    filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectEntity.ProjectKey,
                                           projectRow[ProjectEntity.ProjectKey]);
                    DataRow[] projectExtensionRows = sourceDataSet.Tables["Project_Extension"].Select(filter);
                    destinationDataSet.Merge(projectExtensionRows);

                    TaskSetupFacade.MergeTaskItems(sourceDataSet, filter, destinationDataSet);

                    // The filter is rebuilt on the schedule item key for the assignment, reminder
                    // and budget tables. That value equals scheduleItemKey on both paths above.
                    filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                           ScheduleItemEntity.ScheduleItemKey, scheduleItemRow[ScheduleItemEntity.ScheduleItemKey]);

                    rows = sourceDataSet.Tables["Schedule_Item_Assignment"].Select(filter);
                    destinationDataSet.Merge(rows);

                    rows = sourceDataSet.Tables["Schedule_Item_Reminder_Recorded_Event"].Select(filter);
                    destinationDataSet.Merge(rows);

                    // A plain Select returns only current rows, so Deleted is added to the
                    // row-state flags to carry pending budget entry deletions into the
                    // destination.
                    rows = sourceDataSet.Tables["Schedule_Item_Budget_Remaining_Entry"].Select(
                                filter, string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);
                    destinationDataSet.Merge(rows);

                    // The Engagement table may be missing from the source data set. When it
                    // exists, the whole table is merged, not only this project's engagement, and
                    // this happens once for each selected project.
                    var engagementTable = sourceDataSet.Tables["Engagement"];

                    if (engagementTable != null)
                    {
                        // The destination gets the Engagement schema before the table is merged.
                        EngagementEntity.Instance.FillSchema(destinationDataSet, false);

                        // A row with a Proposed version is still being edited; EndEdit makes those
                        // proposed values current, so the merge copies the edited values.
                        foreach (var engagementRow in engagementTable.Rows.Cast<DataRow>().Where(engagementRow => engagementRow.HasVersion(DataRowVersion.Proposed)))
                        {
                            engagementRow.EndEdit();
                        }

                        destinationDataSet.Merge(engagementTable);
                    }

                    // Custom values and links are keyed by schedule item key, not by project key.
                    CustomValue.MergeCustomValues(sourceDataSet, destinationDataSet, "Project", scheduleItemKey);
                    LinksControlData.MergeLinks(sourceDataSet, destinationDataSet, "Schedule_Item", scheduleItemKey);
                }
            }
        }

        /// <summary>
        /// Changes the properties of the client, project template and engagement drop-downs to make them searchable.
        /// </summary>
        private void SetupSearchTextBoxMembers()
        {
            // Maps the search boxes to the column names of the bound view for key, id and
            // description.
            _clientSearchTextBox.KeyMember = "EngagementClientKey";
            _clientSearchTextBox.IdMember = "EngagementClientClientId";
            _clientSearchTextBox.DescriptionMember = "EngagementClientGalsaVelscription";

            _engagementSearchTextBox.KeyMember = "EngagementKey";
            _engagementSearchTextBox.IdMember = "EngagementTemplateEngagementTemplateId";
        }

        /// <summary>
        /// Disables controls for editing the project if the key for the client has not been set.
        /// </summary>
        private void OnPositionChanged()
        {
            // With _clientKey set, OnClientKeyChanged refreshes the client-dependent controls.
            // Otherwise, the client box is set straight from the model, and a null key becomes
            // DBNull.Value.
            if (_clientKey != null)
            {
                OnClientKeyChanged();
            }
            else
            {
                // Update these controls manually when the client key isn't set.
                var clientKey = _projectModel.EngagementClientKey;
                _clientSearchTextBox.Key = clientKey != null ? clientKey : DBNull.Value;
            }

            // The template list is filled from the model only when it holds no int, so a template
            // the user has already picked is not overwritten.
            if (!(_projectTemplateDropDownList.Value is int))
            {
                var value = _projectModel.ProjectTemplateKey;
                if (value is int)
                    _projectTemplateDropDownList.Value = value;
            }

            // The extension list gets the model of the newly positioned record before the budget
            // and task refreshes below.
            _extensionDropDownList.ProjectModel = _projectModel;

            UpdateBudgetedControls(false);
            UpdateBasedOnTaskControls();
            UpdateEngagementFilter();

            RefreshAssignedStaffControl();

            UpdateBudgetedAmountColor();
            UpdateRemainingHoursControls();

            UpdateRecurrenceButton();


            // The custom value grid is rebound to the new record's schedule item key.
            _customValueGrid.SetDataBinding(_localDataSource, "Project", _projectModel.ScheduleItemKey);
            _customValueGrid.RowKey = _projectModel.ScheduleItemKey;

            // Snapshots of the engagement and tracking description as loaded; CopyTemplate takes
            // them again after a copy.
            _originalEngagement = _projectModel.EngagementKey;
            _originalTrackingDescription = _projectModel.TrackingDescriptionKey;

            _projectSetupTasksControl1.ActivateFirstRow();

            // Runs last, after every control has been refreshed for the new record.
            OnReadOnlyChanged();
        }

        /// <summary>
        /// Checks whether any other schedule item shares the series. Local Schedule_Item rows are
        /// checked first, and the data service is queried only when none match. For series 5 and
        /// item 12, a local row with series 5 and key 8 returns true without a query.
        /// </summary>
        private bool OtherOccurrencesExist(IDataService dataService, int scheduleItemSeriesKey, int scheduleItemKey)
        {
            var filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} <> {3}",
                                       ScheduleItemEntity.ScheduleItemSeriesKey, scheduleItemSeriesKey,
                                       ScheduleItemEntity.ScheduleItemKey, scheduleItemKey);
            var rows = _dataSource.Tables["Schedule_Item"].Select(filter);

            if (rows.Length > 0)
                return true;

            Expression expression = Entities.ScheduleItem.Restrict(
                Fields.ScheduleItemSeriesKey == scheduleItemSeriesKey &
                Fields.ScheduleItemKey != scheduleItemKey);

            return dataService.Exists(expression);
        }

        /// <summary>
        /// Same two-step check for projects that share both template and client. Both keys must be
        /// boxed ints when the query is reached, or the casts below throw.
        /// </summary>
        private bool OtherSeriesExist(IDataService dataService, object projectTemplateKey, object clientKey)
        {
            var filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
                                       ProjectEntity.ProjectTemplateKey, projectTemplateKey, 
                                       ProjectEntity.EngagementClientKey, clientKey);
            var rows = _dataSource.Tables[_dataMember].Select(filter);

            if (rows.Length > 0)
                return true;

            Expression expression = Entities.Project.Restrict(
                Fields.ProjectTemplateKey == (int)projectTemplateKey &
                Fields.EngagementClientKey == (int)clientKey);

            return dataService.Exists(expression);
        }

        /// <summary>
        /// Looks up the engagement by template and client; the overload below looks it up by
        /// engagement key. Both go through Project.GetRow against _dataSource with the false flag.
        /// </summary>
        private DataRow GetEngagementRow(object clientKey, object engagementTemplateKey)
        {
            var engagementRow = Project.GetRow(_dataSource, false, _dataService, "Engagement",
                                               NameValuePair.Build(EngagementEntity.EngagementTemplateKey, engagementTemplateKey,
                                                                   EngagementEntity.ClientKey, clientKey));
            return engagementRow;
        }
        private DataRow GetEngagementRow(object engagementKey)
        {
            var engagementRow = Project.GetRow(_dataSource, false, _dataService, "Engagement",
                                               NameValuePair.Build(EngagementEntity.EngagementKey, engagementKey));
            return engagementRow;
        }


        /// <summary>
        /// Resolves the staff key for a grouping type. Client groupings read the associate, manager
        /// or partner column of the Client row. Engagement groupings read the biller, manager or
        /// reviewer column, and only when engagementKey is an int. For example, EngagementsManager
        /// with a null engagement key returns DBNull.Value. Any other grouping type returns
        /// staffKey unchanged.
        /// </summary>
        private static object GetStaffKey(DataSet cache, bool addMissingRowsToCache, StaffGroupingType staffGroupingType, object clientKey,
                                          object engagementKey, object staffKey)
        {
            switch (staffGroupingType)
            {
                case StaffGroupingType.ClientsAssociate:
                    return Project.FindValue(cache, addMissingRowsToCache, ServiceManager.CurrentDataService, "Client",
                        NameValuePair.Build("client_KEY", clientKey),
                        "associate__staff_KEY");
                case StaffGroupingType.ClientsManager:
                    return Project.FindValue(cache, addMissingRowsToCache, ServiceManager.CurrentDataService, "Client",
                        NameValuePair.Build("client_KEY", clientKey),
                        "manager__staff_KEY");
                case StaffGroupingType.ClientsPartner:
                    return Project.FindValue(cache, addMissingRowsToCache, ServiceManager.CurrentDataService, "Client",
                        NameValuePair.Build("client_KEY", clientKey),
                        "partner__staff_KEY");
                case StaffGroupingType.EngagementsBiller:
                    return engagementKey is int
                               ? Project.FindValue(cache, addMissingRowsToCache, ServiceManager.CurrentDataService, "Engagement",
                                                   NameValuePair.Build(EngagementEntity.EngagementKey, engagementKey),
                                                   EngagementEntity.BillerStaffKey)
                               : DBNull.Value;
                case StaffGroupingType.EngagementsManager:
                    return engagementKey is int
                               ? Project.FindValue(cache, addMissingRowsToCache, ServiceManager.CurrentDataService, "Engagement",
                                                   NameValuePair.Build(EngagementEntity.EngagementKey, engagementKey),
                                                   EngagementEntity.ManagerStaffKey)
                               : DBNull.Value;
                case StaffGroupingType.EngagementsReviewer:
                    return engagementKey is int
                               ? Project.FindValue(cache, addMissingRowsToCache,ServiceManager.CurrentDataService, "Engagement",
                                                   NameValuePair.Build(EngagementEntity.EngagementKey, engagementKey),
                                                   EngagementEntity.ReviewerStaffKey)
                               : DBNull.Value;
                default:
                    return staffKey;
            }
        }

        /// <summary>
        /// Returns true when the template was copied or there was nothing to copy. Returns false
        /// only when engagement validation cancels, after the engagement box has been restored.
        /// </summary>
        private bool CopyTemplate(object projectTemplateKey)
        {
            var filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                       ProjectTemplateEntity.ProjectTemplateKey, projectTemplateKey);
            // The template row comes from the shared ListFacade cache, not from the screen's data
            // source.
            DataRow[] projectTemplateRows = ListFacade.Instance.Tables["Project_Template"].Select(filter);
            DataRow iscRow = _localDataSource.Tables["Schedule_Item_Series"].Rows.Find(_projectModel.ScheduleItemSeriesKey);
            // A missing template row or series row is treated as success with nothing copied.
            if (projectTemplateRows.Length == 0 || iscRow == null)
                return true;

            // When other items share the series, resetting it in place would change their
            // recurrence too. So a new series row with a fresh key replaces it for this project;
            // the reset below fills its other columns.
            if (OtherOccurrencesExist(_dataService, iscRow.Field<int>(ScheduleItemSeriesEntity.ScheduleItemSeriesKey), _projectModel.ScheduleItemKey))
            {
                var table = iscRow.Table;
                iscRow = table.NewRow();

                int key = _dataService.AllocateUniqueIdentifier(ScheduleItemSeriesEntity.Instance);
                iscRow[ScheduleItemSeriesEntity.ScheduleItemSeriesKey] = key;
                table.Rows.Add(iscRow);

                _projectModel.ScheduleItemSeriesKey = key;
            }

            DataRow projectTemplateRow = projectTemplateRows[0];
            object clientFyeMonth = null;

            // The fiscal-year-end month comes from the client currently in the search box, not
            // from the model.
            DataRow clientRow = GetClientRow(_clientSearchTextBox.Key);
            if (clientRow != null)
            {
                clientFyeMonth = clientRow["fiscal_year_end_month"];
            }

            int clientFyeOffset = 0;
            if (clientFyeMonth is int)
            {
                // Month 12 gives offset 0, the same as a missing month, and month 6 gives 6.
                clientFyeOffset = ((int)clientFyeMonth)%12;
            }

            // The series is reset from the template's own series with no start date, using the
            // offset calculated above.
            ResetScheduleItemSeriesToTemplate(projectTemplateRow.Field<int>(ProjectTemplateEntity.ScheduleItemSeriesKey), null, clientFyeOffset, iscRow);
            // When the reset series is not generated from the fiscal year end, the offset is
            // zeroed, so the due dates and the copy below ignore the client's fiscal year.
            if (!iscRow.Field<bool>(ScheduleItemSeriesEntity.GenerationDateBasedOnFiscalYearEnd))
            {
                clientFyeOffset = 0;
            }

            // Saves the current selection so it can be restored if validation cancels.
            var selectedEngagement = _engagementSearchTextBox.Key as int?;

            // When the screen has no fixed engagement key, the engagement list is refreshed for
            // the template's engagement template.
            if (!(_engagementKey is int))
            {
                UpdateEngagementDropDown(projectTemplateRow[ProjectTemplateEntity.EngagementTemplateKey]);
            }

            // The pre-copy project key is kept for UpdateTasks.
            var oldProjectKey = _projectModel.ProjectKey;
            // The cast assumes RecurrenceRule is not null in the reset series row.
            var projectRecurrence = new ProjectRecurrence {
                                                              ClientFyeOffset = clientFyeOffset, 
                                                              Value = (string) iscRow[ScheduleItemSeriesEntity.RecurrenceRule]
                                                          };
            var mustOccurOnWeekdays = projectRecurrence.ResolveMustOccurOnWeekdays((bool) iscRow[ScheduleItemSeriesEntity.GenerationDateMustOccurOnWeekdays]);

            DateTime? nextDueDate;
            DateTime? nextOriginalDueDate;
            // The due dates are calculated before the engagement check, but only used by the copy
            // below.
            GetNextDueDate(projectRecurrence, mustOccurOnWeekdays, out nextDueDate, out nextOriginalDueDate);

            DataRow engagementRow = null;

            // The engagement key is read only after UpdateEngagementDropDown has run above.
            if (_engagementSearchTextBox.Key is int)
            {
                engagementRow = GetEngagementRow(_engagementSearchTextBox.Key);
            }

            // Verify the engagement being switched to is allowed for the user's current accessible offices privilege.
            if (engagementRow != null && _projectModel.DataSourceRow.RowState != DataRowState.Added &&
                _dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSS) && 
                !_dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSO))
            {
                var newOfficeKey = engagementRow[EngagementEntity.OfficeKey] as int?;
                // An engagement without an office key skips validation.
                if (newOfficeKey != null)
                {
                    bool hasNewOfficeRights = Staff.HasOfficeRights(_dataService.Authorization, Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSS, Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSO,
                        () => newOfficeKey);
                    var cancelEventArgs = new CancelEventArgs();
                    // A missing original permission flag counts as false.
                    ValidateEngagement(this, _dataService, _projectModel.DataSourceRow, _originalHasPermissions.GetValueOrDefault(), hasNewOfficeRights, cancelEventArgs,
                        () => true);
                    if(cancelEventArgs.Cancel)
                    {
                        // Restores the previous engagement, or DBNull when none was selected, and
                        // stops before anything is copied into the project.
                        _engagementSearchTextBox.Key = (object)selectedEngagement ?? DBNull.Value;
                        return false;
                    }
                }
            }

            // _finishedBinding is cleared during the copy and restored in finally, even if a step
            // throws. Code that checks the flag then sees the copy as unfinished binding.
            bool oldFinishedBinding = _finishedBinding;
            _finishedBinding = false;
            try
            {
                Project.CopyProject(_dataService, _projectModel, _clientSearchTextBox.Key, projectTemplateRow, iscRow, null, clientRow,
                                    engagementRow, null, mustOccurOnWeekdays, nextDueDate, nextOriginalDueDate, _receivedDateDropDownCalendar.Value as DateTime?, clientFyeOffset);

                // Commits the copied values on the current row before the extensions and tasks are
                // updated from them.
                _localCurrentDataRow.EndEdit();
                _projectModel.UpdateProjectExtensions(_dataService, nextDueDate, nextOriginalDueDate, mustOccurOnWeekdays);
                // UpdateTasks gets the pre-copy project key together with the resolved client,
                // engagement, weekday flag and offset.
                UpdateTasks(oldProjectKey, clientRow, engagementRow, mustOccurOnWeekdays, clientFyeOffset);
                _projectModel.ClearTasksCache();
            }
            finally
            {
                _finishedBinding = oldFinishedBinding;
            }

            // BeginInvoke queues the staff refresh on the UI thread, so it runs after the current
            // event handling finishes.
            this.BeginInvoke(new MethodInvoker(RefreshAssignedStaffControl));

            BindLinksControl();

            UpdateBasedOnTaskControls();
            RecalculateBudgetedAmount(true);

            UpdateBudgetedControls(false);
            UpdateRecurrenceButton();
            // The snapshots are taken again, so the copied engagement counts as the loaded value.
            _originalEngagement = _projectModel.EngagementKey;
            _originalTrackingDescription = _projectModel.TrackingDescriptionKey;
            _projectSetupTasksControl1.ActivateFirstRow();

            return true;
        }

        /// <summary>
        /// The template series is queried only for the columns of the target series table, minus
        /// the regeneration columns when that table has them, so those columns are left as they
        /// are. When no template series row is found, the target row stays unchanged.
        /// </summary>
        private void ResetScheduleItemSeriesToTemplate(int scheduleItemSeriesKey, DateTime? seriesStartDate, int clientFyeOffset,
                                                              DataRow scheduleItemSeriesRecord)
        {
            IEnumerable<FieldReference> lookUpTableFields = FieldReference.FromDataTable(scheduleItemSeriesRecord.Table);
            if (ScheduleItemSeries.ContainsRegenerationColumns(scheduleItemSeriesRecord.Table))
            {
                var regenerationColumns = ScheduleItemSeries.RegenerateDataColumns
                                                .Select(dataColumn => dataColumn.ColumnName)
                                                .ToArray();
                lookUpTableFields = lookUpTableFields
                                        .Where(field => !regenerationColumns.Contains(field.Name));
            }
            DataRow templateSeriesRow = _dataService.QueryRow(Entities.ScheduleItemSeries
                                                            .Restrict(Fields.ScheduleItemSeriesKey == scheduleItemSeriesKey)
                                                            .DropAllBut(lookUpTableFields));
            if (templateSeriesRow != null)
            {
                // The recurrence method is set before the shared reset copies the template values.
                scheduleItemSeriesRecord.SetField(ScheduleItemSeriesEntity.RecurrenceMethodKey, RecurrenceMethod.BuilderPlus);
                ScheduleItemSeries.ResetScheduleItemSeriesToTemplate(templateSeriesRow, seriesStartDate, clientFyeOffset, scheduleItemSeriesRecord);
            }
        }

        // Calculate and set the first due date.
        private static void GetNextDueDate(ProjectRecurrence projectRecurrence, bool mustOccurOnWeekdays, out DateTime? nextDueDate, out DateTime? nextOriginalDueDate)
        {
            // A manual recurrence uses today, marked with UTC kind, as both the due date and the
            // original due date.
            if(projectRecurrence.RecurrenceType == RecurrenceType.Manual)
            {
                nextDueDate = DateTime.Today.ChangeKind(DateTimeKind.Utc);
                nextOriginalDueDate = nextDueDate;
                return;
            }
            // Any other recurrence type takes its first instance from today, with the weekday rule
            // applied.
            projectRecurrence.FirstInstance(DateTime.Today, mustOccurOnWeekdays, out nextDueDate, out nextOriginalDueDate);
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification="FogBugz 21665 - Don't Dispose cached objects")]
        private void RefreshAssignedStaffControl()
        {
            // Refreshes the staff control's data, then rebinds the assignment view.
            _assignedStaffControl.RefreshData();
            _assignmentView.UpdateBinding();
        }

        /// <summary>
        /// Returns false only when UpdateProject refuses the change. In that case, the model's
        /// template key and the list's value are both put back to the old key.
        /// </summary>
        private bool ProjectTemplateDropDownListChanged()
        {
            bool result = true;
            if (_projectModel != null)
            {
                int? oldValue = _projectModel.ProjectTemplateKey;
                
                // Nullable Equals against the boxed list value is true only for the same int. Old
                // 7 and new 7 go to the else branch, while old null and new 7 count as a change.
                if (_projectTemplateDropDownList.Value is int &&
                    !oldValue.Equals(_projectTemplateDropDownList.Value))
                {
                    // The new key is stored even with no client chosen; the project itself is
                    // updated once a client is picked.
                    _projectModel.ProjectTemplateKey = (int) _projectTemplateDropDownList.Value;


                    // If a client is not selected, don't update the project and wait until the
                    // client is chosen to do so.
                    if (_clientSearchTextBox.Key is int)
                    {
                        // No confirmation prompt (null) is passed when the project had no template
                        // and the user has not changed the project; otherwise, the glossary-based
                        // prompt is shown.
                        if (
                            !UpdateProject(
                                oldValue == null && !_userChangedProject
                                    ? null
                                    : StringFormatter.Format(
                                        SetupStrings.ProjectSetupScreen_ChangingProjectTemplateConfirmationPrompt,
                                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular)))
                        {
                            _projectModel.ProjectTemplateKey = oldValue;
                            _projectTemplateDropDownList.Value = oldValue;
                            result = false;
                        }

                        // Rebound with the current schedule item key, whether or not the update
                        // went through.
                        _customValueGrid.SetDataBinding(_localDataSource, "Project",
                            _projectModel.ScheduleItemKey);
                    }

                }
                else
                    ProjectEnabledChanged(_clientSearchTextBox.Key is int && _projectTemplateDropDownList.Value is int);
            }
            return result;
        }

        private bool ClientSearchTextEditorChanged()
        {
            bool result = true;
            // The engagement filter is updated before any check, so it follows the box even when
            // nothing else changes.
            UpdateEngagementFilter();
            if(_projectModel != null)
            {
                // The change is detected against _lastSelectedClientKey, not against the model's
                // client key.
                int? oldValue = _lastSelectedClientKey;
                int? newValue = _clientSearchTextBox.Key as int?;
                int? templateKey = _projectTemplateDropDownList.Value as int?;

                // An update needs both a client and a template. With either one missing, only the
                // enabled state is refreshed.
                if (newValue.HasValue && templateKey.HasValue && 
                    !oldValue.Equals(newValue))
                {
                    _projectModel.EngagementClientKey = newValue;
                    if (!UpdateProject(oldValue == null && !_userChangedProject ? null :
                                                                                    StringFormatter.Format(SetupStrings.ProjectSetupScreen_ChangingClientConfirmationPrompt,
                                                                                                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular,
                                                                                                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular)))
                    {
                        // On refusal, the model's key is restored, the box's text is reset to the
                        // model's description, and the engagement filter is refreshed again for
                        // the old client.
                        _projectModel.EngagementClientKey = oldValue;
                        _clientSearchTextBox.Value = _projectModel.EngagementClientGalsaVelscription;
                        UpdateEngagementFilter();
                        result = false;
                    }
                }
                else
                    ProjectEnabledChanged(newValue.HasValue && templateKey.HasValue);
            }
            return result;
        }
    }
}
