/*
 * Drives a dialog that applies one set of field values to many projects at once.
 * LoadSelectedProjects binds the chosen projects to the view's preview grid, taking rows either
 * from a caller's DataSet or from a fresh query, and LoadFieldList then offers the editable
 * fields; it must run after LoadSelectedProjects because the field items read projectTable and
 * _selectedProjects. As fields are picked in the update panel, ShowHideColumns shows the matching
 * grid columns. ProcessUpdates checks tracking-description and actual-date rules, asks for
 * confirmation and hands the values to UpdateProjectsWithProgress. That method runs UpdateProjects
 * under a modal busy indicator, which loads each project into a scratch DataSet, applies the
 * values through UpdateRowValues, runs dialogs and validations, and then either saves through the
 * data service or merges the result into the parent DataSet. CompleteProjects and ReceiveProjects
 * reuse the same pipeline with one fixed value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.DataFilters;
using TelveTro.Practice.Presentation.FieldItems;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TrackingDescription = TelveTro.Practice.Controls.Grid.TrackingDescriptionSearchTextBox;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Presenter for the multiple-project edit view; the View property must be assigned before
    /// LoadSelectedProjects, because loading writes labels, the data source and the result-limit
    /// warning straight to the view.
    /// </summary>
    public class EditMultipleProjectsPresenter : EditMultiplesBasePresenter, IMultipleUpdatePresenter
    {
        /// <summary>
        /// Used only when no parent DataSet is supplied; it keeps the selected keys as a query
        /// expression, so ProcessUpdates can reload the same projects after a failed run.
        /// </summary>
        private readonly DataServiceTask dataTask = new DataServiceTask(ServiceManager.CurrentDataService);
        /// <summary>
        /// Keys chosen by the caller, in the caller's order; UpdateProjects walks this collection
        /// one project at a time, and BuildCommonExtensionList filters rows with it.
        /// </summary>
        private ICollection<int> _selectedProjects;
        /// <summary>
        /// Either the caller's parent DataSet or the DataSet returned by dataTask; the grid models,
        /// custom field items and error marks all refer to it.
        /// </summary>
        private DataSet projectDataSet;
        /// <summary>
        /// Project table of projectDataSet, cached for InitFieldItems, BuildCommonExtensionList and
        /// RecurrenceControl, so it has to be set before those run.
        /// </summary>
        private DataTable projectTable;

        /// <summary>
        /// Update keys that force BudgetedAmountCalculation to run after the other values are
        /// applied, and only in parent DataSet mode. They are compared with the keys of the update
        /// Hashtable, so they must be spelled as the values arrive: for example
        /// "AssignedStaffKeys", which UpdateRowValues reads, and not the field item column
        /// "AssignedStaffKey".
        /// </summary>
        private static readonly String[] KeysThatMustRecalculateBudgetAmount = new[]
        {
            "AssignedStaffKeys",
            "EngagementKey",
            "CurrentDueDate",
            "TrackingDescriptionKey",
            "BudgetedHours",
            "ExtensionNumber",
            "BudgetCalculateAutomatically",
            "BudgetedBasedOnTasks",
            "RemainingHours",
        };

        /// <summary>
        /// The fixed field items, built once per presenter by LoadFieldList; custom field items are
        /// not cached here but are appended fresh on each LoadFieldList call.
        /// </summary>
        private List<FieldItem> _items;
        private IMultipleUpdateView view;
        /// <summary>
        /// Created inside InitFieldItems from projectTable; its factory method is handed to the
        /// recurrence field item, and its Value is the series row that UpdateRowValues receives
        /// under "RecurrenceMethodDescription".
        /// </summary>
        private RecurrenceControl _recurrenceControl;
        /// <summary>
        /// True when the caller supplied a parent DataSet. In that mode the rows are full
        /// ProjectModels, saved changes are merged into the parent set rather than written to the
        /// data service, and budget amounts are recalculated.
        /// </summary>
        private bool _usingDataSet;

        /// <summary>
        /// Loads and binds the selected projects. With a parent DataSet its rows are used as they
        /// are; otherwise the keys go to dataTask, which queries them. The grid is wrapped in
        /// BeginUpdate/EndUpdate while the model list is built and assigned, and the right-hand
        /// label always reports selectedProjects.Count, even when fewer rows are loaded.
        /// </summary>
        public void LoadSelectedProjects([NotNull] ICollection<int> selectedProjects, [CanBeNull] DataSet parentDataSet)
        {
            if (selectedProjects == null) throw new ArgumentNullException("selectedProjects");

            this.projectDataSet = parentDataSet;
            // The mode is fixed here and read later by CreateProjectModels and ProcessUpdates, so
            // loading a second time with a different argument switches the mode for the whole
            // presenter.
            this._usingDataSet = (parentDataSet != null);

            this._selectedProjects = selectedProjects;

            // Query mode: SetSelectedProjectKeys keeps at most FirmSettings.Instance.ResultLimit
            // keys, so with 620 keys selected and a limit of 500, only 500 projects are queried
            // and shown.
            if (this.projectDataSet == null)
            {
                this.dataTask.SetSelectedProjectKeys(selectedProjects);
                this.projectDataSet = this.dataTask.LoadSelectedProjects();
            }

            // Both modes must supply a table named by ProjectEntity._TableName; later lookups such
            // as Rows.Find rely on its ProjectKey primary key.
            projectTable = projectDataSet.Tables[ProjectEntity._TableName];

            view.PreviewGrid.BeginUpdate();

            CustomValuesModelList<IEditMultipleProjectsModel> models = CreateProjectModels(selectedProjects);

            var rightLabelText = StringFormatter.Format(Strings.EditMultipleProjectsPresenter_RightLabelText,
                    Formatter.FormatInteger(selectedProjects.Count),
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural);

            view.RightLabelText = rightLabelText;

            // The warning is shown only when the count is strictly over the limit; a selection
            // exactly equal to ResultLimit gets no warning. It is given the already-built label
            // text as well.
            if (selectedProjects.Count > FirmSettings.Instance.ResultLimit)
            {
                view.SetResultLimitWarningText(StringFormatter.Format(Strings.EditMultipleProjectsPresenter_ResultLimitWarningText,
                    Formatter.FormatInteger(FirmSettings.Instance.ResultLimit),
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural),
                    rightLabelText);
            }

            // Assigning the data source binds the grid, which raises InitializeLayout;
            // PreviewGrid_InitializeLayout then configures the columns and calls ShowHideColumns.
            view.PreviewDataSource = models;

            view.PreviewGrid.EndUpdate();
        }

        /// <summary>
        /// Wraps project rows in models for the preview grid. The list is given the custom field
        /// table so it can expose custom value columns. In parent mode only the selected,
        /// non-deleted rows become full ProjectModels tied to the data service; in query mode every
        /// row of the queried table becomes a lighter EditMultipleProjectsModel.
        /// </summary>
        private CustomValuesModelList<IEditMultipleProjectsModel> CreateProjectModels(ICollection<int> selectedProjects)
        {
            var modelList = new CustomValuesModelList<IEditMultipleProjectsModel>(projectDataSet.Tables[CustomFieldEntity._TableName], ProjectEntity._TableName);

            if (this._usingDataSet)
            {
                var dataService = ServiceManager.CurrentDataService;

                // Deleted rows are filtered out first, because reading a field of a DataRow in
                // Deleted state throws; the key test also leaves out rows of the parent set that
                // belong to unselected projects.
                IEnumerable<DataRow> selectedProjectRows = from projectRow in projectDataSet.Tables[ProjectEntity._TableName].AsEnumerable()
                                                           where projectRow.RowState != DataRowState.Deleted && selectedProjects.Contains((int)projectRow[ProjectEntity.ProjectKey])
                                                           select projectRow;
                foreach (var row in selectedProjectRows)
                {
                    modelList.Add(new ProjectModel(dataService) { DataSourceRow = row });
                }
            }
            else
            {
                // No key filter is needed here, since the query already restricted the table to
                // the selected keys.
                foreach (DataRow row in projectDataSet.Tables[ProjectEntity._TableName].AsEnumerable())
                {
                    modelList.Add(new EditMultipleProjectsModel { DataSourceRow = row });
                }
            }

            return modelList;
        }

        /// <summary>
        /// Builds the fixed list of editable fields. Each item pairs a caption, taken from glossary
        /// terms or culture captions, with the column name and table name that ShowHideColumns and
        /// UpdateRowValues later key on. Budget fields are added only for the budget role, and the
        /// actual complete date only for the project-complete role.
        /// </summary>
        private List<FieldItem> InitFieldItems()
        {
            var cultureInfo = Formatter.CurrentUICulture;
            var privileges = ServiceManager.CurrentAuthorization.Privileges;

            // Must come after projectTable is set, because RecurrenceControl takes its first row
            // as the template project whose series the recurrence dialog edits.
            _recurrenceControl = new RecurrenceControl(projectTable);

            // The order of this list is the order in which the fields are offered; the
            // role-dependent items below are appended after it.
            var items = new List<FieldItem>()
            {
                new DelegateFieldItem(
                    StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_ResponsibleStaffFieldItem, 
                                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectResponsible).Singular,
                                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular),
                    "ResponsibleStaffKey", ProjectEntity._TableName,
                    DelegateFieldItem.CreateActiveStaffSearchTextBox),
                new DelegateFieldItem(
                    StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_AssignedStaffsFieldItem,
                                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Assigned).Singular,
                                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Plural),
                    "AssignedStaffKey",
                    ProjectEntity._TableName,
                    () => EditMultipleStaffAssignmentControl.CreateMultipleStaffSelectionControl("AssignedStaffKeys")),
                new DelegateFieldItem(
                    cultureInfo.GetCaption(ScheduleItemEntity._TableName, ScheduleItemEntity.StaffQualificationsFilterKey),
                    ScheduleItemEntity.StaffQualificationsFilterKey,
                    ScheduleItemEntity._TableName,
                    DelegateFieldItem.CreateStaffQualificationsDropDown),
                new DelegateFieldItem(
                    StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_AssignedStaffWorkQueueFieldItem, 
                                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Plural),
                    "StaffAssignmentMethodTypeKey",
                    ProjectEntity._TableName,
                    DelegateFieldItem.CreateStaffAssignmentTypeSearchTextBox),
                 new DelegateFieldItem(
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Department).Singular,
                    "DepartmentKey",
                    ProjectEntity._TableName,
                    DelegateFieldItem.CreateDepartmentSearchTextBox),
                 new TextFieldItem(cultureInfo.GetCaption(ScheduleItemEntity._TableName, ScheduleItemEntity.Description),
                                "Description", ProjectEntity._TableName, Project.DescriptionColumnDescriptor.MaxLength),
                 new DelegateFieldItem(
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular,
                    "EngagementKey",
                    ProjectEntity._TableName,
                    DelegateFieldItem.CreateActiveEngagementTemplateSearchTextBox),
                 new LongTextFieldItem(cultureInfo.GetCaption(ProjectEntity._TableName, ProjectEntity.LongDescription),
                                "LongDescription", ProjectEntity._TableName, Project.LongDescriptionColumnDescriptor.MaxLength),
                 new ListFieldItem(cultureInfo.GetCaption(ScheduleItemEntity._TableName, ScheduleItemEntity.PriorityKey),
                                "PriorityKey", ProjectEntity._TableName, PriorityEntity._TableName, PriorityEntity.PriorityKey.ColumnName, false),
                 new DateFieldItem(cultureInfo.GetCaption(ProjectEntity._TableName, ProjectEntity.TargetStartDate),
                                "TargetStartDateUtc", ProjectEntity._TableName),
                 new DateFieldItem(cultureInfo.GetCaption(ProjectEntity._TableName, ProjectEntity.TargetCompleteDate),
                                "TargetCompleteDateUtc", ProjectEntity._TableName),
                 new DateFieldItem(cultureInfo.GetCaption(ProjectEntity._TableName, ProjectEntity.CurrentDueDate),
                                "CurrentDueDate", ProjectEntity._TableName),
                 new DateFieldItem(cultureInfo.GetCaption(ProjectEntity._TableName, ProjectEntity.ActualStartDate),
                                "ActualStartDate", ProjectEntity._TableName),
                 new DateFieldItem(SetupStrings.EditMultipleProjectsPresenter_ActualReceivedDateFieldItem,
                                "ReceivedDate", ProjectEntity._TableName),
                 new ExtensionFieldItem(cultureInfo.GetCaption(ProjectEntity._TableName, ProjectEntity.ExtensionNumber), "ExtensionNumber", ProjectEntity._TableName,
                                BuildCommonExtensionList()),
                 new ReminderFieldItem(SetupStrings.EditMultipleProjectsPresenter_ReminderFieldItem, 
                                "ReminderDateTime",
                                ProjectEntity._TableName),
                 new DelegateFieldItem(cultureInfo.GetCaption(ScheduleItemEntity._TableName, ScheduleItemEntity.TrackingDescriptionKey), "TrackingDescriptionKey", ProjectEntity._TableName,
                                () => new TrackingDescription { FilterOutCompleted = !privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Complete), AllowAdd = false, AllowEdit = false, AllowDelete = false}),
                 new SolutionFieldItem(cultureInfo.GetCaption(ProjectEntity._TableName, ProjectEntity.SolutionTypeName), "SolutionTypeName", ProjectEntity._TableName, "ExtensionEvent"),
                 new DelegateFieldItem(Strings.EditMultipleProjectsPresenter_RecurrenceFieldItemName,
                                "RecurrenceMethodDescription", ScheduleItemSeriesEntity._TableName, _recurrenceControl.CreateRecurrenceControl),
            };

            // All four budget-related fields depend on a single role, so a user either sees the
            // whole budget set or none of it.
            if (privileges.HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget))
            {
                // Budgeted hours are bounded to the range 0 through decimal.MaxValue and rounded
                // to the scale of the BudgetedHours column.
                items.Add(new CalculatorFieldItem(cultureInfo.GetCaption(ScheduleItemEntity._TableName, ScheduleItemEntity.BudgetedHours),
                        "BudgetedHours", ProjectEntity._TableName, 0M, decimal.MaxValue, false, ProjectEntity.BudgetedHours.Scale));
                // This one item carries two column names, the calculate-automatically flag and the
                // amount, so both values can be edited from a single field.
                items.Add(new BudgetedAmountFieldItem(Strings.EditMultipleProjectsPresenter_BudgetAmounCalculateAutomaticallyFieldItem,
                        "BudgetCalculateAutomatically", "BudgetedAmount", ProjectEntity._TableName));
                items.Add(new BooleanFieldItem(StringFormatter.Format(Strings.EditMultipleProjectsPresenter_BudgetBaseonTasksFieldItem,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectTask).Plural), "BudgetedBasedOnTasks", ProjectEntity._TableName));
                // UpdateRowValues casts the value that arrives under "RemainingHours" to a Tuple
                // of hours and reason text, so this control's value has to take that shape.
                items.Add(new DelegateFieldItem(cultureInfo.GetCaption(ProjectEntity._TableName, ProjectEntity.RemainingHours),
                   "RemainingHours", ProjectEntity._TableName,
                   () =>
                        {
                            return new EditMultipleRemainingHoursControl("RemainingHours");
                        }));
            }

            // The same role also decides whether the tracking description box, built above,
            // filters out completed descriptions; without the role, neither completing by
            // description nor by date is offered.
            if (privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Complete))
            {
                items.Add(new DateFieldItem(cultureInfo.GetCaption(ProjectEntity._TableName, ProjectEntity.ActualCompleteDate),
                                "ActualCompleteDate", ProjectEntity._TableName));
            }

            return items;
        }

        /// <summary>
        /// Checks that a requested tracking description agrees with the requested actual dates and
        /// returns an empty string when it does, or an error message when it does not. A date key
        /// that is present with DBNull means the date is being cleared. For example, COMPLETED
        /// together with ActualStartDate set to DBNull returns the message that the start date
        /// cannot be empty when completed.
        /// </summary>
        public static string ValidateTrackingDescription(Hashtable validateValues,
            string trackingDescriptionKeyColumnName,
            string actualStartDateColumnName,
            string actualCompleteDateColumnName)
        {
            var result = string.Empty;
            
            // A missing key means the field is not part of this update, so no rule is applied to
            // it; only dates that are actually being changed are checked.
            bool containsTrackingDescriptionKey = validateValues.ContainsKey(trackingDescriptionKeyColumnName);
            bool containsActualStartDate = validateValues.ContainsKey(actualStartDateColumnName);
            bool containsActualCompleteDate = validateValues.ContainsKey(actualCompleteDateColumnName);

            // If only the tracking description changes, or only dates change, nothing is checked
            // here and the result stays empty.
            if (containsTrackingDescriptionKey && (containsActualStartDate || containsActualCompleteDate))
            {
                // The cast requires the tracking value to be a boxed int; a null or DBNull value
                // under this key would fail at this point.
                switch ((int)validateValues[trackingDescriptionKeyColumnName])
                {
                    // The two checks are independent assignments, so when both fail the
                    // complete-date message replaces the start-date message: STARTED with a
                    // cleared start date and a filled complete date returns only the complete-date
                    // error.
                    case TrackingDescriptionTypes.STARTED:
                        if (containsActualStartDate && validateValues[actualStartDateColumnName] == DBNull.Value)
                        {
                            result = SetupStrings.EditMultipleProjectsPresenter_ActualStartCannotBeEmptyIfStartedError;
                        }
                        if (containsActualCompleteDate && validateValues[actualCompleteDateColumnName] != DBNull.Value)
                        {
                            result = SetupStrings.EditMultipleProjectsPresenter_ActualCompleteMustBeEmptyIfStartedError;
                        }
                        break;
                    // Canceled looks only at the complete date; a start date of any value is
                    // accepted.
                    case TrackingDescriptionTypes.CANCELED:
                        if (containsActualCompleteDate && validateValues[actualCompleteDateColumnName] != DBNull.Value)
                        {
                            result = SetupStrings.EditMultipleProjectsPresenter_ActualCompleteMustBeEmptyIfCanceledError;
                        }
                        break;
                    // Both dates are required, and the messages are gathered in a builder, so a
                    // completed status with both dates cleared returns the two messages joined by
                    // a newline.
                    case TrackingDescriptionTypes.COMPLETED:
                        {
                            var stringBuilder = new System.Text.StringBuilder();
                            if (containsActualStartDate && validateValues[actualStartDateColumnName] == DBNull.Value)
                            {
                                stringBuilder.Append(SetupStrings.EditMultipleProjectsPresenter_ActualStartCannotBeEmptyIfCompletedError);
                            }
                            if (containsActualCompleteDate && validateValues[actualCompleteDateColumnName] == DBNull.Value)
                            {
                                if (stringBuilder.Length > 0)
                                {
                                    stringBuilder.Append(Environment.NewLine);
                                }
                                stringBuilder.Append(SetupStrings.EditMultipleProjectsPresenter_ActualCompleteCannotBeEmptyIfCompletedError);
                            }
                            if (stringBuilder.Length > 0)
                            {
                                result = stringBuilder.ToString();
                            }
                            break;
                        }
                    // The reverse of completed: both dates must be empty, and again both messages
                    // can be returned, one per line.
                    case TrackingDescriptionTypes.NOTSTARTED:
                        {
                            var stringBuilder = new System.Text.StringBuilder();
                            if (containsActualStartDate && validateValues[actualStartDateColumnName] != DBNull.Value)
                            {
                                stringBuilder.Append(SetupStrings.EditMultipleProjectsPresenter_ActualStartMustBeEmptyIfNotStartedError);
                            }
                            if (containsActualCompleteDate && validateValues[actualCompleteDateColumnName] != DBNull.Value)
                            {
                                if (stringBuilder.Length > 0)
                                {
                                    stringBuilder.Append(Environment.NewLine);
                                }
                                stringBuilder.Append(SetupStrings.EditMultipleProjectsPresenter_ActualCompleteMustBeEmptyIfNotStartedError);
                            }
                            if (stringBuilder.Length > 0)
                            {
                                result = stringBuilder.ToString();
                            }
                            break;
                        }
                    // Any other tracking description may not carry a complete date; its start date
                    // is not checked.
                    default:
                        if (containsActualCompleteDate && validateValues[actualCompleteDateColumnName] != DBNull.Value)
                        {
                            result = SetupStrings.EditMultipleProjectsPresenter_ActualCompleteCanOnlyBeSpecifiedIfCompletedError;
                        }
                        break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns false after showing the message when the tracking rules fail, which stops
        /// ProcessUpdates before the confirmation prompt; the column names passed are the same keys
        /// UpdateRowValues reads.
        /// </summary>
        private bool PreValidateUpdates(Hashtable validateValues)
        {
            var validationError = ValidateTrackingDescription(validateValues, "TrackingDescriptionKey", "ActualStartDate", "ActualCompleteDate");

            if (!string.IsNullOrEmpty(validationError))
            {
                view.PromptMessage(validationError);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Offers only the extension numbers that every selected, non-deleted project has. A
        /// NameValueCollection maps each extension number to the project keys that carry it, and a
        /// number is kept only when its key count equals the number of projects. With three
        /// projects where extension 1 is on all three and extension 2 on two, the result holds only
        /// extension 1.
        /// </summary>
        private object[] BuildCommonExtensionList()
        {
            var extKeyTable = new System.Collections.Specialized.NameValueCollection();
            var extList = new ArrayList();
            var selectedRows = projectTable.AsEnumerable()
                .Where(row => row.RowState != DataRowState.Deleted && _selectedProjects.Contains((int)row[ProjectEntity.ProjectKey]))
                .ToList();
            // An empty selection gives rowCount 0, no extension rows are collected, and the method
            // returns an empty array.
            var rowCount = selectedRows.Count;

            foreach (DataRow projectRow in selectedRows)
            {
                // Requires a "Project_Extension" table in the same DataSet; the filter string
                // matches that table's project key column against the current project's key.
                var extensionRows = projectTable.DataSet.Tables["Project_Extension"].Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ProjectExtensionEntity.ProjectKey, projectRow[ProjectEntity.ProjectKey]));
                foreach (DataRow extensionRow in extensionRows)
                {
                    // Each matching row adds one value, so the count test assumes a project holds
                    // a given extension number at most once. Invariant culture keeps the key text
                    // parseable by int.Parse below.
                    extKeyTable.Add(extensionRow.Field<int>(ProjectExtensionEntity.ExtensionNumber).ToString(CultureInfo.InvariantCulture), extensionRow.Field<int>(ProjectExtensionEntity.ProjectKey).ToString(CultureInfo.InvariantCulture));
                }
            }

            foreach (string eKey in extKeyTable.AllKeys)
            {
                var extKeys = extKeyTable.GetValues(eKey);
                // GetValues returns every project key added under this number; a length equal to
                // rowCount means all selected projects share the number.
                if (extKeys != null && extKeys.Length == rowCount)
                {
                    extList.Add(new ExtensionListBoxItem(int.Parse(eKey, CultureInfo.InvariantCulture)));
                }
            }

            return extList.ToArray();
        }

        /// <summary>
        /// Sends the field list to the view: the cached fixed items first, then custom field items
        /// rebuilt from projectDataSet each time and limited by the custom-field edit privilege.
        /// </summary>
        public void LoadFieldList()
        {
            if (_items == null)
            {
                _items = InitFieldItems();
            }

            var tempList = new List<FieldItem>();
            tempList.AddRange(_items);
            tempList.AddRange(InitCustomFieldItems(projectDataSet, ProjectEntity._TableName,
                Privileges.CSP_Data_SchItem_Project_CustFields_Edit));

            view.SetFieldItems(tempList, null);
        }

        /// <summary>
        /// Sets one tracking description on many projects without opening the dialog.
        /// CheckEditDeleteMultipleOfficeSecurity narrows the list by office edit privileges, and a
        /// null result skips the update. No date keys are sent, so ValidateTrackingDescription
        /// would have nothing to reject and is not called.
        /// </summary>
        public static void CompleteProjects(Form parentForm, ICollection<ProjectViewModel> selectedProjects, int trackingDescriptionKey = TrackingDescriptionTypes.COMPLETED)
        {
            var projectTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
            var officeTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office);

            selectedProjects = ManageProjectPresenter.CheckEditDeleteMultipleOfficeSecurity(parentForm,
                ServiceManager.CurrentDataService,
                selectedProjects,
                StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_InsufficientEditPrivilegesForAllProjects, projectTerm.Plural, officeTerm.Plural),
                StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_InsufficientEditPrivilegesForSomeProjects, projectTerm.Plural, officeTerm.Plural),
                Privileges.CSP_Data_SchItem_Project_Edit_MOSS, Privileges.CSP_Data_SchItem_Project_Edit_MOSO, null);

            if (selectedProjects != null)
            {
                var propertiesToUpdate = new Hashtable(1)
                {
                    { "TrackingDescriptionKey", trackingDescriptionKey }
                };

                // Query mode with a new ProjectSetupFacade as the DataSet argument: each project
                // is loaded from and saved to the data service one at a time, and error marks go
                // to that set's project table.
                UpdateProjectsWithProgress(parentForm, new ProjectSetupFacade(), false,
                    selectedProjects.Select(model => model.ProjectKey).ToArray(),
                    propertiesToUpdate);
            }
        }

        /// <summary>
        /// Marks projects as received today; it uses the same office security check as
        /// CompleteProjects and sends only a "ReceivedDate" value.
        /// </summary>
        public static void ReceiveProjects(Form parentForm, ICollection<ProjectViewModel> selectedProjects)
        {
            var projectTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
            var officeTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office);

            selectedProjects = ManageProjectPresenter.CheckEditDeleteMultipleOfficeSecurity(parentForm,
                ServiceManager.CurrentDataService,
                selectedProjects,
                StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_InsufficientEditPrivilegesForAllProjects, projectTerm.Plural, officeTerm.Plural),
                StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_InsufficientEditPrivilegesForSomeProjects, projectTerm.Plural, officeTerm.Plural),
                Privileges.CSP_Data_SchItem_Project_Edit_MOSS, Privileges.CSP_Data_SchItem_Project_Edit_MOSO, null);

            if (selectedProjects != null)
            {
                var propertiesToUpdate = new Hashtable(1)
                {
                    { "ReceivedDate", DateTime.Today }
                };

                // Projects that already have a received date are skipped, so an earlier date is
                // never overwritten; if every project is already received, the key array is empty
                // and UpdateProjects processes nothing.
                UpdateProjectsWithProgress(parentForm, new ProjectSetupFacade(), false,
                    selectedProjects.Where(model => !model.ReceivedDate.HasValue).Select(model => model.ProjectKey).ToArray(),
                    propertiesToUpdate);
            }
        }

        /// <summary>
        /// The view that the presenter drives. Assigning the same view again does nothing, so the
        /// handlers are attached only once for each distinct view.
        /// </summary>
        public IMultipleUpdateView View
        {
            get { return view; }
            set
            {
                if (view != value)
                {
                    view = value;

                    if (view != null)
                    {
                        // Column setup has to wait until the grid is bound; the grid raises
                        // InitializeLayout when PreviewDataSource is assigned.
                        view.PreviewGrid.InitializeLayout += PreviewGrid_InitializeLayout;

                        // Adding, removing or reselecting fields in the update panel all lead to
                        // UpdateControl_Changed, which shows or hides the grid columns.
                        view.UpdateControl.ControlAdded += UpdateControl_Changed;
                        view.UpdateControl.ControlRemoved += UpdateControl_Changed;
                        view.UpdateControl.UpdateControlSelectionChanged += UpdateControl_Changed;

                        view.Caption = StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_Title, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural);
                        view.GridLabelText = StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_SelectedProjectsGridLabelText,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural);
                    }
                }
            }
        }

        /// <summary>
        /// Shared handler for all three update panel events; it rebuilds the visible column set
        /// from the current field selection.
        /// </summary>
        void UpdateControl_Changed(object sender, EventArgs e)
        {
            //Changes to the update control only matter if the grid has been bound.
            if (view.PreviewGrid.DataSource != null)
            {
                ShowHideColumns(view.PreviewGrid);
            }
        }

        /// <summary>
        /// Configures the bound preview grid: a single read-only band with row selection, special
        /// editors on the extension, project number and solution columns, calculators on hours and
        /// amounts, and custom field columns. It ends with ShowHideColumns, so the first layout
        /// already reflects the fields selected so far.
        /// </summary>
        void PreviewGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            var grid = (UltraGrid)sender;

            if (grid.DataSource == null) return;

            // Set view style
            grid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;

            // Disable master row inserts.
            grid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;

            // A click selects the whole row and cells cannot be selected on their own, which suits
            // a grid that only previews rows and supports removing them.
            grid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            grid.DisplayLayout.Override.SelectTypeCell = SelectType.None;

            var band = grid.DisplayLayout.Bands[0];

            // The band must contain every column named in these calls, so the model bound by
            // CreateProjectModels has to expose them in both modes.
            GridEffects.SetColumnTextEditor(band.Columns[ProjectExtensionEntity.ExtensionNumber.ColumnName], new ProjectExtensionDataFilter());
            GridEffects.SetColumnTextEditor(band.Columns[ProjectEntity.ProjectNumber.ColumnName], new NextAvailableDataFilter());
            GridEffects.SetColumnTextEditor(band.Columns["SolutionTypeName"], new SolutionDataFilter());
            // Hours use ImpliedDecimalType.None with the BudgetedHours scale, matching the
            // calculator field item, while the amount column uses ImpliedDecimalType.Default.
            GridEffects.SetColumnCalculator(band.Columns[ProjectEntity.BudgetedHours.ColumnName], ImpliedDecimalType.None, false, ScheduleItemEntity.BudgetedHours.Scale);
            GridEffects.SetColumnCalculator(band.Columns[ProjectEntity.BudgetedAmount.ColumnName], ImpliedDecimalType.Default, false);
            GridEffects.SetColumnCalculator(band.Columns[ProjectEntity.RemainingHours.ColumnName], ImpliedDecimalType.None, false, ScheduleItemEntity.BudgetedHours.Scale);

            EditMultiplesBasePresenter.SetupCustomFieldGridColumns(projectDataSet, band);
            ShowHideColumns(grid);
        }

        /// <summary>
        /// Make hidden/display columns based on what is visible in the update panel.
        /// </summary>
        /// <param name="grid">The grid.</param>
        private void ShowHideColumns(UltraGridBase grid)
        {
            // Hides every column, then shows the project number, client id and one more client
            // column at positions 0 to 2, and after them the columns for each selected field.
            // visiblePosition grows by one for each shown column, so picking Priority and then
            // Department puts PriorityDescription at 3 and DepartmentId at 4.
            var band = grid.DisplayLayout.Bands[0];

            foreach (var column in band.Columns)
            {
                column.Hidden = true;
            }

            // Shared counter across all branches; every column that is made visible takes the next
            // position.
            int visiblePosition = 0;
            UltraGridColumn prevColumn;

            prevColumn = band.Columns["ProjectNumber"];
            prevColumn.Hidden = false;
            prevColumn.Header.Caption = SetupStrings.EditMultipleProjectsPresenter_ProjectNumberColumnHeader;
            prevColumn.Header.VisiblePosition = visiblePosition++;

            prevColumn = band.Columns["EngagementClientClientId"];
            prevColumn.Hidden = false;
            prevColumn.Header.Caption = Formatter.CurrentUICulture.GetCaption(ProjectEntity._TableName, ProjectEntity.EngagementClientClientId);
            prevColumn.Header.VisiblePosition = visiblePosition++;

            prevColumn = band.Columns["EngagementClientGalsaVelscription"];
            prevColumn.Hidden = false;
            prevColumn.Header.Caption = Formatter.CurrentUICulture.GetCaption(ProjectEntity._TableName, ProjectEntity.EngagementClientGalsaVelscription);
            prevColumn.Header.VisiblePosition = visiblePosition++;

            // The order of the selected update controls decides the column order in the grid.
            foreach (MultipleUpdateFieldControl control in view.UpdateControl.SelectedUpdateControls)
            {
                if (control.EditControl != null)
                {
                    // Controls whose EditControl is missing, or whose Tag is not a FieldItem, add
                    // no column.
                    if (control.EditControl.Tag is FieldItem fieldItem)
                    {
                        // Fields that store keys are shown through a readable column of the model,
                        // such as the staff description, instead of the raw key column.
                        if (fieldItem.ColumnName == "ResponsibleStaffKey")
                        {
                            prevColumn = band.Columns["ResponsibleStaffDescription"];
                        }
                        else if (fieldItem.ColumnName == "AssignedStaffKey")
                        {
                            prevColumn = band.Columns[nameof(EditMultipleProjectsModel.AssignedStaffList)];
                        }
                        else if (fieldItem.ColumnName == "DepartmentKey")
                        {
                            prevColumn = band.Columns[nameof(EditMultipleProjectsModel.DepartmentId)];
                        }
                        else if (fieldItem.ColumnName == "EngagementKey")
                        {
                            prevColumn = band.Columns[nameof(EditMultipleProjectsModel.EngagementTemplateEngagementTemplateId)];
                        }
                        else if (fieldItem.ColumnName == ScheduleItemEntity.StaffQualificationsFilterKey)
                        {
                            prevColumn = band.Columns[nameof(EditMultipleProjectsModel.StaffQualificationsFilterDescription)];
                        }
                        else if (fieldItem.ColumnName == "StaffAssignmentMethodTypeKey")
                        {
                            prevColumn = band.Columns[nameof(EditMultipleProjectsModel.StaffAssignmentMethodDescription)];
                        }
                        else if (fieldItem.ColumnName == "PriorityKey")
                        {
                            prevColumn = band.Columns[nameof(EditMultipleProjectsModel.PriorityDescription)];
                        }
                        else if (fieldItem.ColumnName == "TrackingDescriptionKey")
                        {
                            prevColumn = band.Columns[nameof(EditMultipleProjectsModel.TrackingDescriptionDescription)];
                        }
                        else if (fieldItem.ColumnName == "SolutionTypeName")
                        {
                            // The solution field shows four columns, name, target path, completion
                            // event and extension event, and then skips the shared tail through
                            // continue.
                            prevColumn = band.Columns[ProjectEntity.SolutionTypeName.ColumnName];
                            prevColumn.Hidden = false;
                            prevColumn.Header.Caption = fieldItem.DisplayName;
                            prevColumn.Header.VisiblePosition = visiblePosition++;

                            prevColumn = band.Columns[ProjectEntity.Target.ColumnName];
                            prevColumn.Hidden = false;
                            prevColumn.Header.Caption = SetupStrings.EditMultipleProjectsPresenter_SolutionTargetFilePathColumnHeader;
                            prevColumn.Header.VisiblePosition = visiblePosition++;

                            prevColumn = band.Columns[ProjectEntity.CompletionEvent.ColumnName];
                            prevColumn.Hidden = false;
                            prevColumn.Header.Caption = SetupStrings.EditMultipleProjectsPresenter_SolutionCompletionEventColumnHeader;
                            prevColumn.Header.VisiblePosition = visiblePosition++;

                            prevColumn = band.Columns[ProjectEntity.ExtensionEvent.ColumnName];
                            prevColumn.Hidden = false;
                            prevColumn.Header.Caption = SetupStrings.EditMultipleProjectsPresenter_SolutionExtensionEventColumnHeader;
                            prevColumn.Header.VisiblePosition = visiblePosition++;
                            continue;
                        }
                        else if (fieldItem.ColumnName == "ReminderDateTime")
                        {
                            // The reminder flag column is shown here. The date column is only
                            // given a width of 150, then falls through to the shared tail, which
                            // shows it at the next position under the same field caption.
                            prevColumn = band.Columns[nameof(EditMultipleProjectsModel.Reminder)];
                            prevColumn.Hidden = false;
                            prevColumn.Header.Caption = fieldItem.DisplayName;
                            prevColumn.Header.VisiblePosition = visiblePosition++;

                            prevColumn = band.Columns[nameof(EditMultipleProjectsModel.ReminderDateLocal)];
                            prevColumn.Width = 150;
                        }
                        else if (fieldItem.ColumnName == "BudgetedAmount")
                        {
                            // The budget field shows the calculate flag and then the amount, each
                            // with its own header, and skips the shared tail.
                            prevColumn = band.Columns[ProjectEntity.BudgetedAmountIsCalculated.ColumnName];
                            prevColumn.Hidden = false;
                            prevColumn.Header.Caption = SetupStrings.EditMultipleProjectsPresenter_CalculateAutomaticallyColumnHeader;
                            prevColumn.Header.VisiblePosition = visiblePosition++;

                            prevColumn = band.Columns["BudgetedAmount"];
                            prevColumn.Hidden = false;
                            prevColumn.Header.Caption = SetupStrings.EditMultipleProjectsPresenter_AmountColumnHeader;
                            prevColumn.Header.VisiblePosition = visiblePosition++;
                            continue;
                        }
                        else
                        {
                            // Any other field uses the grid column that has the field's own column
                            // name, so that column must exist in the bound model.
                            prevColumn = band.Columns[fieldItem.ColumnName];
                        }
                        // Shared tail: makes the chosen column visible, captions it with the
                        // field's display name and places it at the next position.
                        prevColumn.Hidden = false;
                        prevColumn.Header.Caption = fieldItem.DisplayName;
                        prevColumn.Header.VisiblePosition = visiblePosition++;
                    }
                }
            }
        }

        /// <summary>
        /// Runs the whole update from the dialog. It stops silently when the view reports no values
        /// and stops with a message when the tracking rules fail; otherwise it asks for
        /// confirmation. On Yes, it clears old state, updates with progress, and on failure
        /// refreshes the grid with row errors. The form closes with OK only when HandleError
        /// reported success.
        /// </summary>
        public void ProcessUpdates()
        {
            var success = false;
            var newValues = view.FieldUpdateValues;

            // A null value table means nothing was chosen to update; PreValidateUpdates is not
            // reached in that case.
            if (newValues == null || !PreValidateUpdates(newValues))
            {
                return;
            }

            var projectName = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Plural;

            // Any answer other than Yes leaves success false, so the dialog stays open with the
            // selection unchanged.
            if (this.view.DisplayUpdateConfirmation(StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_ConfirmPrompt, projectName)) == DialogResult.Yes)
            {
                try
                {
                    // EndBusyState in the finally block undoes this even when the update throws.
                    this.view.BeginBusyState();

                    // Must run before the update, so that the row errors and changes afterwards
                    // come only from this run.
                    PrepareDataForUpdates();

                    // The owning form is the parent for the busy indicator and for every dialog
                    // raised during the update.
                    var parentForm = view.UpdateControl.FindForm();

                    // success is whatever ErrorData.HandleError returns for the collected errors;
                    // when no error was recorded, errorData is null.
                    success = UpdateProjectsWithProgress(parentForm, this.projectDataSet, this._usingDataSet, this._selectedProjects, newValues);

                    if (!success)
                    {
                        // In query mode the local copy is refreshed from the database so the grid
                        // shows what was actually saved; in parent mode the parent set already
                        // holds the merged results and the row errors.
                        if (!this._usingDataSet)
                        {
                            // The row errors are read before the merge and written back
                            // afterwards, so the grid still marks the failed projects once fresh
                            // values are in place.
                            IDictionary<DataSetTools.TableRowColumnTrio, string> errors = DataSetTools.GetErrors(this.projectDataSet, ProjectEntity._TableName, false);

                            // Reloads the same capped key list that SetSelectedProjectKeys stored
                            // during LoadSelectedProjects.
                            var freshData = this.dataTask.LoadSelectedProjects();

                            // The custom value and custom field tables are reconciled with the
                            // fresh copy by their key columns first, because Merge only adds and
                            // updates rows and never removes any.
                            Practice.Core.Facade.SetupFacade.RemoveDeletedRows(this.projectDataSet.Tables[CustomValueEntity._TableName], freshData.Tables[CustomValueEntity._TableName], CustomValueEntity.CustomValueKey.ColumnName);
                            Practice.Core.Facade.SetupFacade.RemoveDeletedRows(this.projectDataSet.Tables[CustomFieldEntity._TableName], freshData.Tables[CustomFieldEntity._TableName], CustomFieldEntity.CustomFieldKey.ColumnName);

                            // With preserveChanges false, the fresh values replace the current
                            // values of matching rows.
                            this.projectDataSet.Merge(freshData, false);

                            if (errors != null)
                            {
                                foreach (var item in errors)
                                {

                                    // Rows.Find uses the primary key set by FillSchema; a project
                                    // that no longer comes back from the query returns null and
                                    // keeps no error.
                                    DataRow row = this.projectDataSet.Tables[item.Key.TableName].Rows.Find(item.Key.RowKey);
                                    if (row != null)
                                    {
                                        row.RowError = item.Value;
                                    }
                                }
                            }
                        }

                        // Refresh rebinds the displayed values and Invalidate repaints, so the row
                        // error marks show up.
                        view.PreviewGrid.Refresh();
                        view.PreviewGrid.Invalidate();
                    }
                }
                finally
                {
                    view.EndBusyState();
                }
            }

            // Checked after the busy state has ended, so the form closes only once the view is
            // idle.
            if (success)
            {
                //Close the form
                view.CloseForm(DialogResult.OK);
            }
        }

        /// <summary>
        /// Runs UpdateProjects inside ThreadTools.CallWithModalBusyIndicator. The cancel callback
        /// sets an event that UpdateProjects polls before each project, and the result reaches the
        /// caller through the captured errorData. HandleError then reports any errors against
        /// parentForm and returns the success flag.
        /// </summary>
        private static bool UpdateProjectsWithProgress(Form parentForm, DataSet dataSet, bool usingDataSet, ICollection<int> projectKeys, Hashtable newValues)
        {
            ErrorData errorData = null;
            // The event starts unsignaled and is disposed when the busy call returns, so the
            // cancel callback is only meaningful while UpdateProjects runs.
            using (var cancelRequested = new ManualResetEvent(false))
            {
                ThreadTools.CallWithModalBusyIndicator(reportProgress =>
                {
                    errorData = UpdateProjects(parentForm, reportProgress, cancelRequested, projectKeys, dataSet, usingDataSet, newValues);
                }, () => cancelRequested.Set(), parentForm);
            }

            return ErrorData.HandleError(parentForm, errorData);
        }

        /// <summary>
        /// Updates projects one by one in a scratch DataSet (schemaSet). For each project it loads
        /// the data, wraps the project row in a ProjectModel, reports progress, checks for cancel,
        /// applies values and dialogs, validates, then saves or merges, and records any error. It
        /// returns null when no error row was added, otherwise the ErrorData for the caller to
        /// show.
        /// </summary>
        private static ErrorData UpdateProjects(ThreadSafeControl owner, ReportProgress reportProgress, WaitHandle cancelRequested, ICollection<int> selectedProjects, DataSet dataSet, bool usingDataSet, Hashtable newValues)
        {
            // One dictionary is handed to every dialog call for the whole run, so an answer
            // recorded while handling one project is still there for the later projects.
            var dialogResults = new Dictionary<string, VistaStyleTaskDialog.TaskDialogResult>();
            var culture = Formatter.CurrentUICulture;

            var terms = GlossaryTerms.Instance;
            var projectTerm = terms.GetGlossaryTerm(CustomTerm.Project);
            // Five columns, in the order AddError fills them below: project number, client,
            // engagement, project template id and message.
            var errorData = new ErrorData(projectTerm.Plural,
                new ErrorDataColumn(StringFormatter.Format(SetupStrings.EditMultipleTaskPresenter_ProjectNumberErrorColumnHeader, projectTerm.Singular)),
                new ErrorDataColumn(terms.GetGlossaryTerm(CustomTerm.Client).Singular),
                new ErrorDataColumn(terms.GetGlossaryTerm(CustomTerm.Engagement).Singular),
                new ErrorDataColumn(StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_ProjectTemplateIDErrorColumn, projectTerm.Singular)),
                new ErrorDataColumn(SetupStrings.EditMultipleTaskPresenter_ExceptionErrorColumnHeader));

            var dataService = ServiceManager.CurrentDataService;

            // Client and engagement data gathered from the incoming set; in parent mode
            // UpdateStringValues uses it to fill display text again after keys change.
            var projectCachedData = new DataSet { Locale = CultureInfo.InvariantCulture };
            Project.PopulateCacheWithClientsAndEngagements(projectCachedData, dataSet);

            // Scratch set with full project schema and localized captions; it holds one project at
            // a time and is cleared at the end of each pass.
            DataSet schemaSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            ProjectModel.FillSchema(schemaSet, dataService);
            culture.SetCaptions(schemaSet, ProjectEntity.Instance);
            culture.SetCaptions(schemaSet, ProjectExtensionEntity.Instance);
            culture.SetCaptions(schemaSet, TaskEntity.Instance);
            culture.SetCaptions(schemaSet, ScheduleItemEntity.Instance);
            culture.SetCaptions(schemaSet, ScheduleItemAssignmentEntity.Instance);

            //Get the engagements from the database that don't have clients.
            DataTable clientlessEngagementTable = null;
            // Only an engagement change needs these. UpdateEngagement finds the chosen key in the
            // project's engagement table and reads its template, so the engagements without a
            // client are loaded once here and merged into each pass.
            if (newValues.ContainsKey("EngagementKey"))
            {
                clientlessEngagementTable = EngagementEntity.Instance.GetEmpty().Tables[EngagementEntity._TableName];
                clientlessEngagementTable.Merge(dataService.QueryTable(EngagementEntity._TableName,
                                                        Entities.Engagement
                                                            .Restrict(Expression.IsNull(Fields.ClientKey))),
                                                        false,
                                                        MissingSchemaAction.Ignore);
            }

            // These table modules work on schemaSet, so their DataValidation calls check whichever
            // project is currently loaded.
            Project project = new Project(schemaSet, dataService);
            TelveTro.PracticeSchema.TableModules.Task task = new TelveTro.PracticeSchema.TableModules.Task(schemaSet, dataService);
            ScheduleItem scheduleItem = new ScheduleItem(schemaSet, dataService);
            ScheduleItemAssignment scheduleItemAssignment = new ScheduleItemAssignment(schemaSet, dataService);
            
            var table = dataSet.Tables[ProjectEntity._TableName];

            // ExpectedCount is the number of keys, while ProcessedCount rises only for projects
            // whose row was found, so the two can end up different.
            errorData.ExpectedCount = selectedProjects.Count;
            errorData.ProcessedCount = 0;

            bool cancelAllWasChosen = false;
            foreach (int projectKey in selectedProjects)
            {
                // Parent mode fills schemaSet from the parent set and the service for this single
                // key; query mode loads the project straight from the data service.
                if (usingDataSet)
                {
                    ProjectSetupScreen.MergeProjectData(dataService, new[] { projectKey }, dataSet, schemaSet);
                }
                else
                {
                    ProjectSetupFacade.LoadProjectData(dataService, Fields.ProjectKey == projectKey, false, schemaSet, true);
                }

                if (clientlessEngagementTable != null)
                {
                    // Merged again on every pass, because schemaSet.Clear at the end of the
                    // previous pass removed these rows too.
                    schemaSet.Merge(clientlessEngagementTable);
                }

                var projectTable = schemaSet.Tables[ProjectEntity._TableName];

                // A key whose project row cannot be loaded is skipped without an error and is not
                // counted as processed.
                if (projectTable.Rows.Count > 0)
                {
                    // Rows[0] is this project only because schemaSet was cleared after the
                    // previous project.
                    DataRow projectRow = projectTable.Rows[0];
                    using (var projectModel = new ProjectModel(dataService) { DataSourceRow = projectRow })
                    {
                        string projectNumber = projectModel.ProjectNumber.ToString(Formatter.CurrentCulture);
                        string engagementClientId = projectModel.EngagementClientClientId;
                        string engagementTemplateId = projectModel.EngagementTemplateEngagementTemplateId;
                        string projectTemplateId = projectModel.ProjectTemplateProjectTemplateId;
                        // Id text such as "1042 CL7 TAX PT2", built from number, client,
                        // engagement template and project template; FirstId is set once and LastId
                        // on every pass, giving the range that the progress display reports.
                        string initialId = projectNumber + " " + engagementClientId + " " + engagementTemplateId + " " + projectTemplateId;

                        if (String.IsNullOrEmpty(errorData.FirstId))
                        {
                            errorData.FirstId = initialId;
                        }

                        errorData.LastId = initialId;
                        errorData.ProcessedCount++;
                        errorData.ReportProgress(reportProgress);

                        string validationError = null;

                        // WaitOne with a zero timeout only polls the event. A requested cancel
                        // marks the current project with the cancel message and ends the loop
                        // after the error is recorded.
                        if (cancelRequested.WaitOne(0, false))
                        {
                            validationError = SetupStrings.EditMultipleTaskPresenter_UserCanceledErrorMessage;
                            cancelAllWasChosen = true;
                        }
                        else if (!UpdateRowValues(dataService, owner, newValues, projectModel, dialogResults) 
                            || !ProjectTargetDatesDialogs.CheckForConflictingTargetDates(owner, new[] { projectModel }, dialogResults)
                            || !ScheduleItemUtilities.CheckRemoveScheduleEntryOnAssignmentRemoval(owner, projectModel.ScheduleItemModel, dialogResults))
                        {
                            // UpdateRowValues and the two dialog checks return false when the user
                            // declines a dialog, and that is handled as cancelling everything;
                            // because of short-circuiting, the later checks do not run once an
                            // earlier one has failed.
                            validationError = SetupStrings.EditMultipleTaskPresenter_UserCanceledErrorMessage;
                            cancelAllWasChosen = true;
                        }
                        else
                        {
                            // Runs only in parent mode and only when one of the listed keys is
                            // being updated; the Hashtable's non-generic keys are cast to object
                            // before they are compared with the string array.
                            if (usingDataSet && newValues.Keys.Cast<object>().Any(key => KeysThatMustRecalculateBudgetAmount.Contains(key)))
                            {
                                BudgetedAmountCalculation.RecalculateBudgetedAmount(dataService, projectModel, dataSet);
                            }

                            // By default the scratch set itself is checked for errors below, which
                            // covers the cases where the guard fails and nothing is saved.
                            DataSet changes = schemaSet;
                            // Saving happens only with no row errors, real changes, and every
                            // model and table-module validation passing, checked in this order. A
                            // project with no changes is saved nowhere and gets no error.
                            if (validationError == null && !schemaSet.HasErrors && schemaSet.HasChanges()
                                    && projectModel.Validate() && projectModel.ValidateTaskTargetDates() && projectModel.ValidateTrackingDescriptions()
                                    && project.DataValidation() && task.DataValidation() && scheduleItem.DataValidation() && scheduleItemAssignment.DataValidation())
                            {
                                // Parent mode: the display text is refreshed first, then this
                                // project's deleted data is removed from the parent set and the
                                // scratch rows are merged in; nothing is written to the database
                                // here.
                                if (usingDataSet)
                                {
                                    UpdateStringValues(dataService, projectCachedData, newValues, projectModel);
                                    changes = dataSet;

                                    ProjectSetupScreen.RemoveDeletedProjectData(changes, schemaSet, projectKey);

                                    changes.Merge(schemaSet);
                                }
                                else
                                {
                                    // Query mode writes to the database, and the returned set is
                                    // what the error check below inspects.
                                    changes = dataService.Update(schemaSet);
                                }
                            }

                            // In parent data set mode only this project's own set is checked, because the
                            // parent set can hold row errors from earlier projects in this run.
                            var resultSet = usingDataSet ? schemaSet : changes;
                            // Only the first error message of the set is reported for each
                            // project, and an earlier cancel message is never replaced.
                            if (validationError == null && resultSet.HasErrors)
                            {
                                validationError = DataSetTools.GetFirstError(resultSet);
                            }
                        }

                        // An error adds one row to the error table and marks the project's row in
                        // the incoming set with a generic message; the detailed text goes only
                        // into the error table.
                        if (!string.IsNullOrEmpty(validationError))
                        {
                            errorData.AddError(projectNumber, engagementClientId, engagementTemplateId,
                                               projectTemplateId, terms.Translate(validationError));

                            // Rows.Find needs the ProjectKey primary key on this table; a project
                            // missing from it gets no row mark.
                            DataRow errorRow = table.Rows.Find(projectKey);
                            if (errorRow != null)
                            {
                                errorRow.RowError = StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_GenericProjectError, projectTerm.Singular);
                            }
                            errorData.ReportProgress(reportProgress);
                        }

                        // Stops at once after a cancel; the remaining projects are neither
                        // processed nor counted.
                        if (cancelAllWasChosen)
                        {
                            break;
                        }
                    }
                    // Empties every table of schemaSet so the next project starts with nothing
                    // left from this one.
                    schemaSet.Clear();
                }
            }

            // Returning null tells HandleError that the run succeeded.
            if (errorData.ErrorTable.Rows.Count <= 0)
            {
                errorData = null;
            }

            return errorData;
        }

        /// <summary>
        /// Updates the string-valued properties in the projectModel based on the newValues and the projectModel's key value.
        /// </summary>
        private static void UpdateStringValues(IDataService dataService, DataSet cache, Hashtable newValues, ProjectModel projectModel)
        {
            // The display text tied to each changed key is blanked before
            // Project.CompleteProjectGridData runs over the model with the cache, so no text from
            // the old key is kept for the grid.
            if (newValues.Contains("ResponsibleStaffKey"))
            {
                projectModel.ResponsibleStaffDescription = null;
                projectModel.ResponsibleStaffStaffId = null;
            }
            if (newValues.Contains("AssignedStaffKeys")
                || newValues.Contains(ScheduleItemEntity.StaffQualificationsFilterKey)
                || newValues.Contains("StaffAssignmentMethodTypeKey"))
            {
                projectModel.AssignedStaffList = String.Empty; //When we apply templates later, it will look to see if the list is populated before updating the staff.
                projectModel.StaffQualificationsFilterDescription = null; //When we apply templates later, it will look to see if the qual is populated before updating it.
                projectModel.PrimaryAssignedStaff = String.Empty; //Assignments for the project are shortly going to be deleted in reset.
                projectModel.PrimaryAssignedStaffId = String.Empty; //Assignments for the project are shortly going to be deleted in reset.
            }
            if (newValues.Contains("DepartmentKey"))
            {
                projectModel.DepartmentId = null;
            }
            if (newValues.Contains("EngagementKey"))
            {
                projectModel.EngagementTemplateEngagementTemplateId = string.Empty; //while not technically a string property, base projects off template instead of engagement
            }
            if (newValues.Contains("PriorityKey"))
            {
                projectModel.PriorityDescription = string.Empty;
            }
            if (newValues.Contains("TrackingDescriptionKey"))
            {
                projectModel.TrackingDescriptionDescription = string.Empty;
            }

            // Runs after the blanking above and fills the grid display fields of this model from
            // the client and engagement cache.
            Project.CompleteProjectGridData(
                dataService,
                cache,
                projectModel);

            // Called last so the model's cached data reflects the values just filled in.
            projectModel.UpdateCachedData();
        }

        /// <summary>
        /// AcceptChanges turns every row of the preview set to Unchanged and removes rows in
        /// Deleted state for good. ClearErrors then drops earlier row errors, so the errors shown
        /// after the run are new ones.
        /// </summary>
        private void PrepareDataForUpdates()
        {
            //Get rid of any stylistic cruft
            projectDataSet.AcceptChanges();
            DataSetTools.ClearErrors(projectDataSet);
        }

        /// <summary>
        /// Applies every update key that is present to one project model, in a fixed order:
        /// engagement and extension first, then due date and the due-date dialog, then the other
        /// fields, with custom fields last. Invalid input is written to the model as an error and
        /// processing goes on. The method returns false only when a due-date or received-date
        /// dialog is declined.
        /// </summary>
        public static bool UpdateRowValues(IDataService dataService, ThreadSafeControl owner, IDictionary newValues, ProjectModel projectModel, Dictionary<string, VistaStyleTaskDialog.TaskDialogResult> dialogResults)
        {
            object updateValue;

            // TryGetValue also returns true for a key that is present with a null value, so a
            // field being cleared still reaches its update.
            if (TryGetValue(newValues, "EngagementKey", out updateValue))
            {
                // The engagement table of the project's own DataSet; in UpdateProjects that is
                // schemaSet, into which the engagements without a client were merged.
                DataTable engagementTable = projectModel.DataSourceRow.Table.DataSet.Tables[EngagementEntity._TableName];

                UpdateEngagement(projectModel, engagementTable, updateValue);
            }

            // Setting the extension can also change the due date, so it must come before the
            // due-date check below.
            if (TryGetValue(newValues, "ExtensionNumber", out updateValue))
            {
                UpdateExtensionNumber(projectModel.DataSourceRow.Table.DataSet, updateValue, projectModel);
            }
            if (TryGetValue(newValues, "Description", out updateValue))
            {
                UpdateDescription(updateValue, projectModel);
            }
            if (TryGetValue(newValues, "LongDescription", out updateValue))
            {
                UpdateLongDescription(updateValue, projectModel);
            }
            if (TryGetValue(newValues, "CurrentDueDate", out updateValue))
            {
                // The as-conversion turns null or DBNull into a null date, which clears the due
                // date.
                UpdateCurrentDueDate(updateValue as DateTime?, projectModel);
            }
            // Catches due-date changes from either the extension or the explicit due date; a
            // declined dialog aborts this project with false.
            if (DataSetTools.IsModified(projectModel.ScheduleItemModel.DataSourceRow, ScheduleItemEntity.CurrentDueDateUtc.ColumnName))
            {
                if (!ProjectTargetDatesDialogs.CheckShowDueDateChangedDialog(owner, projectModel, dialogResults, true))
                {
                    return false;
                }
            }
            if (TryGetValue(newValues, "ReceivedDate", out updateValue))
            {
                if (!UpdateReceivedDate(owner, updateValue as DateTime?, projectModel, dialogResults))
                {
                    return false;
                }
            }
            if (TryGetValue(newValues, "StaffAssignmentMethodTypeKey", out updateValue))
            {
                // A missing or non-int value becomes null, writes a model error and leaves the
                // current method in place.
                int? staffAssignmentValue = updateValue as int?;
                if (!staffAssignmentValue.HasValue)
                {
                    projectModel.WriteError(String.Empty, StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_InvalidStaffAssignmentMethod, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular));
                }
                else
                {
                    projectModel.StaffAssignmentMethod = (StaffAssignmentMethod)staffAssignmentValue.Value;
                }
            }
            if (TryGetValue(newValues, "AssignedStaffKeys", out updateValue))
            {
                UpdateAssignedStaffKeys(updateValue, projectModel);
            }
            if (TryGetValue(newValues, ScheduleItemEntity.StaffQualificationsFilterKey, out updateValue))
            {
                // A null value clears the qualifications filter.
                projectModel.StaffQualificationsFilterKey = updateValue as int?;
            }
            if (TryGetValue(newValues, "PriorityKey", out updateValue))
            {
                // The cast requires a non-null int; the priority field cannot clear the value.
                projectModel.PriorityKey = (int)updateValue;
            }
            if (TryGetValue(newValues, "TargetStartDateUtc", out updateValue))
            {
                // Target dates go through DateTimeTools.ChangeKind with DateTimeKind.Utc, unlike
                // the reminder below, which is converted with ToUniversalTime.
                projectModel.TargetStartDateUtc = DateTimeTools.ChangeKind(updateValue as DateTime?, DateTimeKind.Utc);
            }
            if (TryGetValue(newValues, "TargetCompleteDateUtc", out updateValue))
            {
                projectModel.TargetCompleteDateUtc = DateTimeTools.ChangeKind(updateValue as DateTime?, DateTimeKind.Utc);
            }
            if (TryGetValue(newValues, "ResponsibleStaffKey", out updateValue))
            {
                projectModel.ResponsibleStaffKey = updateValue as int?;
            }
            if (TryGetValue(newValues, "TrackingDescriptionKey", out updateValue))
            {
                projectModel.TrackingDescriptionKey = updateValue as int?;
            }
            if (TryGetValue(newValues, "ActualStartDate", out updateValue))
            {
                projectModel.ActualStartDate = DateTimeTools.ChangeKind(updateValue as DateTime?, DateTimeKind.Utc);
            }
            if (TryGetValue(newValues, "ActualCompleteDate", out updateValue))
            {
                projectModel.ActualCompleteDate = DateTimeTools.ChangeKind(updateValue as DateTime?, DateTimeKind.Utc);
            }
            if (TryGetValue(newValues, "DepartmentKey", out updateValue))
            {
                projectModel.DepartmentKey = updateValue as int?;
            }
            if (TryGetValue(newValues, ProjectEntity.SolutionTypeName.ColumnName, out updateValue))
            {
                // Null becomes an empty string, so solution text fields are cleared rather than
                // set to DBNull.
                projectModel.SolutionTypeName = updateValue?.ToString() ?? string.Empty;
            }
            if (TryGetValue(newValues, ProjectEntity.CompletionEvent.ColumnName, out updateValue))
            {
                projectModel.CompletionEvent = updateValue?.ToString() ?? string.Empty;
            }
            if (TryGetValue(newValues, ProjectEntity.Target.ColumnName, out updateValue))
            {
                projectModel.Target = updateValue?.ToString() ?? string.Empty;
            }
            if (TryGetValue(newValues, ProjectEntity.ExtensionEvent.ColumnName, out updateValue))
            {
                projectModel.ExtensionEvent = updateValue?.ToString() ?? string.Empty;
            }
            if (TryGetValue(newValues, "ReminderDateTime", out updateValue))
            {
                // A null date turns the reminder off and leaves the stored reminder time as it
                // was; a date turns it on and converts local time to UTC.
                var date = updateValue as DateTime?;
                if (!date.HasValue)
                {
                    projectModel.Reminder = false;
                }
                else
                {
                    projectModel.Reminder = true;
                    projectModel.ReminderDateUtc = date.Value.ToUniversalTime();
                }
            }
            if (TryGetValue(newValues, "BudgetedHours", out updateValue))
            {
                // The decimal and bool casts below require non-null values under these keys.
                projectModel.BudgetedHours = (decimal)updateValue;
            }
            if (TryGetValue(newValues, "BudgetedAmount", out updateValue))
            {
                projectModel.BudgetedAmount = (decimal)updateValue;
            }
            if (TryGetValue(newValues, "BudgetCalculateAutomatically", out updateValue))
            {
                projectModel.BudgetedAmountIsCalculated = (bool)updateValue;
            }
            if (TryGetValue(newValues, "RemainingHours", out updateValue))
            {
                // The existing remaining-hours entries are loaded before the new one is added, so
                // the entry is added to the project's full history.
                ScheduleItemBudgetRemainingEntryModel.LoadRemainingEntries(ServiceManager.CurrentDataService,
                        new ScheduleItemGroupModel[] { projectModel });

                var hoursWithReason = (Tuple<decimal, String>)updateValue;

                projectModel.AddRemainingHoursEntry(hoursWithReason.Item1, hoursWithReason.Item2);
            }
            if (TryGetValue(newValues, "BudgetedBasedOnTasks", out updateValue))
            {
                projectModel.BudgetedBasedOnTasks = (bool)updateValue;
            }
            if (TryGetValue(newValues, "RecurrenceMethodDescription", out updateValue))
            {
                // The value is the series row that RecurrenceControl exposes; a null row leaves
                // the recurrence unchanged.
                var sourceScheduleItemSeriesRow = updateValue as DataRow;
                UpdateScheduleItemRecurrence(projectModel, sourceScheduleItemSeriesRow);
            }
            // Custom field values are picked out by key pattern and applied after every built-in
            // field.
            foreach (string key in newValues.Keys)
            {
                if (ModelBaseWithCustomFields.IsCustomFieldColumn(key))
                    UpdateCustomValues(dataService, key, projectModel, newValues[key]);
            }
            return true;
        }

        /// <summary>
        /// Copies the recurrence chosen in RecurrenceControl onto the project's own series row,
        /// found through the schedule item's parent relation. For CountWithPattern, the project's
        /// series is first reset to the source using its earliest due date and fiscal year end
        /// month; then the method key is copied when it differs. A project with no series row is
        /// left alone.
        /// </summary>
        private static void UpdateScheduleItemRecurrence(ProjectModel projectModel, DataRow sourceScheduleItemSeriesRow)
        {
            if (sourceScheduleItemSeriesRow != null)
            {
                var originalScheduleItemSeriesRow = projectModel.ScheduleItemModel.DataSourceRow.GetParentRow("FK_Schedule_Item__Schedule_Item_Series");
                if (originalScheduleItemSeriesRow != null)
                {
                    var newValueRecurrenceKey = sourceScheduleItemSeriesRow.Field<RecurrenceMethod>(ScheduleItemSeriesEntity.RecurrenceMethodKey);
                    var originalValueRecurrenceKey = originalScheduleItemSeriesRow.Field<RecurrenceMethod>(ScheduleItemSeriesEntity.RecurrenceMethodKey);

                    if ((int)newValueRecurrenceKey == (int)RecurrenceMethod.CountWithPattern)
                    {
                        DateTime? minDueDate;
                        DateTime? maxDueDate;
                        int maxFyMonth;
                        ScheduleItemUtilities.GetMinMaxDueDateAndFiscalYearEnd(projectModel.DataService,
                            projectModel.DataSourceRow.Table.DataSet,
                            originalScheduleItemSeriesRow.Field<int?>(ScheduleItemSeriesEntity.ScheduleItemSeriesKey),
                            projectModel.ClientKey,
                            out minDueDate,
                            out maxDueDate,
                            out maxFyMonth);

                        // maxFyMonth % 12 turns month 12 into 0 and leaves months 1 to 11
                        // unchanged.
                        ScheduleItemSeries.ResetScheduleItemSeriesToTemplate(sourceScheduleItemSeriesRow, minDueDate, maxFyMonth % 12, originalScheduleItemSeriesRow);
                    }

                    // Only the recurrence method key is copied directly here; any other series
                    // values change only through the reset above.
                    if (originalValueRecurrenceKey != newValueRecurrenceKey)
                    {
                        originalScheduleItemSeriesRow[ScheduleItemSeriesEntity.RecurrenceMethodKey] = (int)newValueRecurrenceKey;
                    }
                }
            }
        }

        /// <summary>
        /// The Hashtable indexer returns null both for a missing key and for a stored null, so
        /// Contains tells them apart: {"DepartmentKey": null} gives true with a null result, while
        /// a missing key gives false. A non-null result skips the second lookup.
        /// </summary>
        private static bool TryGetValue(IDictionary dictionary, string key, out object result)
        {
            result = dictionary[key];

            return result != null || dictionary.Contains(key);
        }

        /// <summary>
        /// Makes the staff assignments match the selection: a Tuple of staff keys and an optional
        /// primary key. Existing assignments {1,2,3} with selection {2,4} delete 1 and 3, keep 2
        /// and add 4. Duplicate keys in the selection collapse in the HashSet.
        /// </summary>
        public static void UpdateAssignedStaffKeys(object updateValue, ScheduleItemGroupModel model)
        {
            var tuple = (Tuple<IEnumerable<int>, int?>)updateValue;
            var selectedValues = new HashSet<int>(tuple.Item1);
            var primaryKeyValue = tuple.Item2;

            var scheduleItemModel = model.ScheduleItemModel;

            // The snapshot lets DeleteRecord change the assignment collection without disturbing
            // the loop over it.
            var modelsSnapshot = new List<ScheduleItemAssignmentModel>(scheduleItemModel.StaffAssignments);

            foreach (var staffModel in modelsSnapshot)
            {
                // Remove both tests membership and takes kept keys out of the set, so only the
                // keys to add remain afterwards.
                if (!selectedValues.Remove(staffModel.StaffKey))
                {
                    staffModel.DeleteRecord();
                }
            }

            foreach (int staffKey in selectedValues)
            {
                scheduleItemModel.AddStaffAssignment(staffKey);
            }

            model.PrimaryStaffAssignmentKey = primaryKeyValue;

            // A project that now has assignments but is still marked Unassigned is moved to
            // Undesignated.
            if (scheduleItemModel.StaffAssignments.Count > 0 && scheduleItemModel.StaffAssignmentMethod == StaffAssignmentMethod.Unassigned)
            {
                scheduleItemModel.StaffAssignmentMethod = StaffAssignmentMethod.Undesignated;
            }
        }

        /// <summary>
        /// Does nothing when the date is unchanged; otherwise it sets the date and lets the model
        /// react through CurrentDueDateChanged.
        /// </summary>
        private static void UpdateCurrentDueDate(DateTime? updateValue, ProjectModel projectModel)
        {
            if (!Equals(projectModel.CurrentDueDate, updateValue))
            {
                projectModel.CurrentDueDate = updateValue;
                projectModel.CurrentDueDateChanged(ServiceManager.CurrentDataService, false);
            }
        }

        /// <summary>
        /// An unchanged received date returns true without a dialog; a changed one returns the
        /// dialog's answer, so a decline aborts the project.
        /// </summary>
        private static bool UpdateReceivedDate(ThreadSafeControl owner, DateTime? updateValue, ProjectModel projectModel, Dictionary<string, VistaStyleTaskDialog.TaskDialogResult> dialogResults)
        {
            if (!Equals(projectModel.ReceivedDate, updateValue))
            {
                projectModel.ReceivedDate = updateValue;
                
                return ProjectTargetDatesDialogs.CheckShowReceivedDateChangedDialog(owner, projectModel, dialogResults);
            }

            return true;
        }

        private static void UpdateDescription(object updateValue, ProjectModel projectModel)
        {
            // Null writes a required-field error and keeps the old description. DBNull is not null
            // and its ToString is an empty string.
            if (updateValue == null)
            {
                projectModel.WriteError(ProjectEntity.Description.ColumnName, SetupStrings.EditMultipleProjectsPresenter_DescriptionRequiredError);
                return;
            }

            projectModel.Description = updateValue.ToString();
        }

        private static void UpdateLongDescription(object updateValue, ProjectModel projectModel)
        {
            // Same rule for the long description: null is rejected with its own required-field
            // message.
            if (updateValue == null)
            {
                projectModel.WriteError(ProjectEntity.LongDescription.ColumnName, SetupStrings.EditMultipleProjectsPresenter_InvoiceDescriptionRequiredError);
                return;
            }

            projectModel.LongDescription = updateValue.ToString();
        }

        /// <summary>
        /// Sets the extension number and takes the due date from that project's matching extension
        /// row. The cast requires an int. Exactly one matching row is needed; zero or several write
        /// a due-date-not-found error, although the extension number has already been set.
        /// </summary>
        private static void UpdateExtensionNumber(DataSet originalValues, object updateValue, ProjectModel projectModel)
        {
            projectModel.ExtensionNumber = (int)updateValue;

            var extensionRows = originalValues.Tables["Project_Extension"].Select(string.Format(new DataSetExpressionFormatter(),
                                                                                       "{0:@} = {1} AND {2:@} = {3}",
                                                                                       ProjectExtensionEntity.ProjectKey,
                                                                                       projectModel.ProjectKey,
                                                                                       ProjectExtensionEntity.ExtensionNumber,
                                                                                       updateValue));

            if (extensionRows.Length == 1)
            {
                var extensionRow = extensionRows[0];
                // A DBNull due date becomes null, which clears the project's due date when it
                // differs.
                var dueDate = extensionRow[ProjectExtensionEntity.DueDate.ColumnName] as DateTime?;

                if (!Equals(projectModel.CurrentDueDate, dueDate))
                {
                    projectModel.CurrentDueDate = dueDate;
                }
            }
            else
            {
                projectModel.WriteError(String.Empty, SetupStrings.EditMultipleProjectsPresenter_DueDateNotFoundError);
            }
        }

        /// <summary>
        /// Turns the chosen engagement into one for the project's own client. It reads the chosen
        /// engagement's template, then looks for an engagement with the project's client and that
        /// template: first in the table, then after loading the client's engagements, then after
        /// generating one. For example, if client 7 has no engagement of template 3, one is
        /// generated and assigned.
        /// </summary>
        private static void UpdateEngagement(ProjectModel project, DataTable engagementTable, object updateValue)
        {
            // Both null and DBNull mean no engagement was picked, which is reported as a model
            // error.
            if (updateValue == null || updateValue == DBNull.Value)
            {
                project.WriteError(String.Empty, StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_MustSelectValidEngagementError, 
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular));
                return;
            }

            // The chosen key must be in engagementTable; Find returns null otherwise and reading
            // from it fails.
            var engagementTemplateKey = (int)engagementTable.Rows.Find(updateValue)[EngagementEntity.EngagementTemplateKey.ColumnName];

            DataRow[] engagementRows =
                    engagementTable.Select(string.Format(new DataSetExpressionFormatter(),
                                                          "{0:@} = {1} AND {2:@} = {3}",
                                                          EngagementEntity.ClientKey,
                                                          project.EngagementClientKey,
                                                          EngagementEntity.EngagementTemplateKey,
                                                          engagementTemplateKey));
            // The database is only queried when the rows in memory do not already have a match.
            if (engagementRows.Length == 0)
            {
                //Load the additional engagements from db for the designated client
                engagementTable.Merge(ServiceManager.CurrentDataService.QueryTable(EngagementEntity._TableName,
                                    Entities.Engagement.Restrict(Fields.ClientKey == project.EngagementClientKey.Value)),
                                    false, MissingSchemaAction.Ignore);

                //Rerun the query
                engagementRows = engagementTable.Select(string.Format(new DataSetExpressionFormatter(),
                                                                       "{0:@} = {1} AND {2:@} = {3}",
                                                                       EngagementEntity.ClientKey,
                                                                       project.EngagementClientKey,
                                                                       EngagementEntity.EngagementTemplateKey,
                                                                       engagementTemplateKey));
                if (engagementRows.Length == 0)
                {
                    //We need to generate an engagement for this project
                    EngagementControl.Generate(engagementTable, engagementTable, project.EngagementClientKey, engagementTemplateKey);

                    //Rerun the query
                    engagementRows = engagementTable.Select(string.Format(new DataSetExpressionFormatter(),
                                                                           "{0:@} = {1} AND {2:@} = {3}",
                                                                           EngagementEntity.ClientKey,
                                                                           project.EngagementClientKey,
                                                                           EngagementEntity.EngagementTemplateKey,
                                                                           engagementTemplateKey));
                    // Still no match after generating one leaves the engagement unchanged and
                    // writes an error.
                    if (engagementRows.Length == 0)
                    {
                        project.WriteError(String.Empty, StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_InvalidEngagementError,
                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular,
                            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular));
                        return;
                    }
                }
            }

            // When several engagements match, the first one returned by Select is used.
            project.EngagementKey = (int)engagementRows[0][EngagementEntity.EngagementKey.ColumnName];
        }

        /// <summary>
        /// Remove a project from the grid, and move to deleted list on the data set.
        /// </summary>
        /// <param name="item">The currenct project which is being removed.</param>
        public void RemoveItem(object item)
        {
            // Only ProjectModel items are removed; anything else passed in is ignored.
            var projectModel = item as ProjectModel;
            if (projectModel != null)
            {
                // The tasks are copied to a list first so that removing their data cannot change
                // the collection during the loop; tasks go before their project.
                var tasks = new List<TaskModel>(projectModel.Tasks);
                foreach (var task in tasks)
                {
                    task.RemoveModelData();
                }
                projectModel.RemoveModelData();
                ((CustomValuesModelList<IEditMultipleProjectsModel>)view.PreviewDataSource).Remove(projectModel);
            }
        }

        /// <summary>
        /// Holds the data service and the selected keys as a query expression;
        /// SetSelectedProjectKeys must be called before LoadSelectedProjects.
        /// </summary>
        private class DataServiceTask
        {
            private readonly IDataService dataService;
            private Expression _projectKeysAsExpression;

            public DataServiceTask(IDataService service)
            {
                if (service == null) throw new ArgumentNullException("service");

                dataService = service;
            }

            public void SetSelectedProjectKeys(IEnumerable<int> value)
            {
                // Take caps the keys at ResultLimit, and the capped list becomes a
                // DataTable-backed expression used in In restrictions.
                _projectKeysAsExpression = new Expression(DataSetToolsInPractice.ToDataTable(value.Take(FirmSettings.Instance.ResultLimit)));
            }

            /// <summary>
            /// Queries the restricted project columns and the extension rows in one QueryTables
            /// call, then adds the schema and custom field data that the grid and the updates need.
            /// </summary>
            public DataSet LoadSelectedProjects()
            {
                var projectExpression = EditMultipleProjectsModel.DefaultExpression
                    .Restrict(Fields.ProjectKey.In(_projectKeysAsExpression))
                    .DropAllBut(EditMultipleProjectsModel.RequiredColumns);
                var extensionExpression = Entities.ProjectExtension
                    .Restrict(Fields.ProjectKey.In(_projectKeysAsExpression));

                var result = dataService.QueryTables(new[]
                {
                    new TableQuery(ProjectEntity._TableName, projectExpression, Array.Empty<OrderingListElement>()),
                    new TableQuery("Project_Extension", extensionExpression, Array.Empty<OrderingListElement>())
                });

                // FillSchema sets ProjectKey as the key, which the Rows.Find calls in
                // ProcessUpdates and UpdateProjects depend on.
                ProjectEntity.Instance.FillSchema(result, ProjectEntity.ProjectKey);
                ProjectExtensionEntity.Instance.FillSchema(result, false);
                EditMultiplesBasePresenter.PopulateCustomFieldData(dataService, result, ProjectEntity._TableName, ProjectEntity.ScheduleItemKey.ColumnName);

                return result;
            }
        }

        /// <summary>
        /// Subwindow on recurrence control
        /// </summary>
        private class RecurrenceControl: Panel, IMultiEditValueControl
        {
            /// <summary>
            /// Panel holding the recurrence button; the series it edits is loaded from the first
            /// project and serves as the starting point for all projects.
            /// </summary>
            private readonly IDataService _dataService;
            /// <summary>
            /// First row of the project table, or null for an empty table, in which case the button
            /// never opens the dialog.
            /// </summary>
            private readonly DataRow _firstProjectRow;
            /// <summary>
            /// Loaded the first time CreateRecurrenceControl runs, and kept afterwards so edits
            /// survive when the control is recreated.
            /// </summary>
            private DataRow _scheduleItemSeriesRow;

            private readonly ScheduleItemRecurrenceButton _recurrenceButton = new ScheduleItemRecurrenceButton();

            internal RecurrenceControl(DataTable projectTable)
            {
                _dataService = ServiceManager.CurrentDataService;
                if (projectTable != null && projectTable.Rows.Count > 0)
                {
                    _firstProjectRow = projectTable.Rows[0];
                }
            }

            internal Control CreateRecurrenceControl()
            {
                //control may get created multiple times, so first remove event if it exists
                _recurrenceButton.OnButtonClick -= RecurrenceButton_Click;
                _recurrenceButton.OnButtonClick += RecurrenceButton_Click;

                // The series is loaded only once; later calls reuse the row and any edits already
                // made to it.
                if (_firstProjectRow != null && _scheduleItemSeriesRow == null)
                {
                    var dataSet = ScheduleItemSeriesEntity.Instance.GetEmpty();
                    var table = dataSet.Tables[0];
                    // Joins series to schedule item so the restriction on the first project's
                    // schedule item key finds its series.
                    dataSet.Merge(_dataService.QueryTable(ScheduleItemSeriesEntity._TableName,
                            Entities.ScheduleItemSeries
                            .Join(Entities.ScheduleItem.DropAllBut(Fields.ScheduleItemKey, Fields.ScheduleItemSeriesKey), Fields.ScheduleItemSeriesKey)
                            .Restrict(Fields.ScheduleItemKey == _firstProjectRow.Field<int>(ProjectEntity.ScheduleItemKey))
                            .DropAllBut(FieldReference.FromDataTable(table))));
                    if (table.Rows.Count > 0)
                    {
                        _scheduleItemSeriesRow = table.Rows[0];
                    }
                    else
                    {
                        // With no series, a placeholder row with key -1 is added and accepted, so
                        // it starts Unchanged.
                        _scheduleItemSeriesRow = table.NewRow();
                        _scheduleItemSeriesRow[ScheduleItemSeriesEntity.ScheduleItemSeriesKey] = -1;
                        table.Rows.Add(_scheduleItemSeriesRow);
                        _scheduleItemSeriesRow.AcceptChanges();
                    }

                    UpdateRecurrenceButton();
                }

                //Set dimensions.
                _recurrenceButton.Location = new System.Drawing.Point(0, 0);
                // Fixed 37 by 33 button size; the panel takes the same size.
                _recurrenceButton.Size = new System.Drawing.Size(37, 33);
                _recurrenceButton.Dock = DockStyle.None;

                Size = _recurrenceButton.Size;

                Controls.Add(_recurrenceButton);

                return this;
            }

            /// <summary>
            /// Opens the recurrence dialog for the first project with its template, client and due
            /// date; Field&lt;DateTime&gt; requires that due date to be non-null.
            /// </summary>
            private void RecurrenceButton_Click(object sender, EventArgs e)
            {
                if (_scheduleItemSeriesRow != null && _firstProjectRow != null)
                {
                    ProjectSetupScreen.ShowRecurrenceDialog(FindForm(), false, _dataService,
                        _firstProjectRow.Table.DataSet,
                        _scheduleItemSeriesRow,
                        _firstProjectRow.Field<int>(ProjectEntity.ProjectTemplateKey),
                        _firstProjectRow.Field<int>(ProjectEntity.EngagementClientKey),
                        _firstProjectRow.Field<DateTime>(ProjectEntity.CurrentDueDate));
                    UpdateRecurrenceButton();
                }
            }

            private void UpdateRecurrenceButton()
            {
                if (_recurrenceButton != null)
                {
                    // Recurring shows only when there is a row whose method is not None and whose
                    // rule text is non-empty.
                    _recurrenceButton.Recurring = _scheduleItemSeriesRow != null
                        && _scheduleItemSeriesRow.Field<RecurrenceMethod>(ScheduleItemSeriesEntity.RecurrenceMethodKey) != RecurrenceMethod.None
                        && !string.IsNullOrEmpty(_scheduleItemSeriesRow.Field<string>(ScheduleItemSeriesEntity.RecurrenceRule));
                }
            }

            /// <summary>
            /// The edited series row, read by UpdateRowValues under "RecurrenceMethodDescription";
            /// it is null until the control has been created for a non-empty project table.
            /// </summary>
            public object Value => _scheduleItemSeriesRow;
        }
    }
}
