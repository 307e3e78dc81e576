/*
 * Drives a dialog that edits many project tasks at once. It shows the tasks in a preview grid,
 * lets the user pick fields and new values, then applies those values task by task on a worker
 * call behind a modal busy indicator, and collects per-task failures into an ErrorData report.
 * When a parent DataSet is supplied, each task is copied into a scratch facade, validated and
 * merged back into the caller's DataSet, and display columns are refreshed afterwards. Otherwise
 * each task is loaded by key, validated and saved through the data service. The Form setter
 * assigns the View, and InitializePreviewGrid reads the View, so the form must be set first. The
 * static CompleteTasks entry points reuse the same update path to change only the tracking
 * description key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Schema;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.DataFilters;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.DataFilters;
using TelveTro.Practice.Presentation.FieldItems;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects {
    /// <summary>
    /// Presenter for the multiple-update dialog. It keeps the selected keys, the preview DataSet
    /// and the mode flag between InitializePreviewGrid and ProcessUpdates, and the static members
    /// carry out the batch update itself.
    /// </summary>
    public class EditMultipleTaskPresenter : EditMultiplesBasePresenter, IMultipleUpdatePresenter {
        readonly static GlossaryTerms _glossaryTerms = GlossaryTerms.Instance;
        private readonly TelveTro.Common.Glossary.GlossaryTerm TaskTerm;
        /// <summary>
        /// Update keys that affect the budgeted amount. After values are applied in DataSet mode,
        /// the amount is recalculated if the update includes any one of these column names.
        /// Database mode never checks this list.
        /// </summary>
        static readonly string[] KeysThatMustRecalculateBudgetAmount = new[] {
            TaskEntity.StaffKey.ColumnName,
            TaskEntity.ActivityKey.ColumnName,
            TaskEntity.BudgetedHours.ColumnName,
            TaskEntity.BudgetedAmountIsCalculated.ColumnName,
        };

        /// <summary>
        /// True when a non-null parent DataSet was supplied. It selects DataSet mode, where edits
        /// are merged into _taskDataSet instead of being saved through the data service.
        /// </summary>
        bool _usingDataSet;
        /// <summary>
        /// Keys that ProcessUpdates passes to the update. In database mode the preview loads only
        /// the first ResultLimit keys, but every key here is still updated. When the keys come from
        /// GetTaskKeys this is a lazy iterator, and each Count or ToArray call reads the task rows
        /// again.
        /// </summary>
        IEnumerable<int> _selectedTasks;
        /// <summary>
        /// DataSet bound to the preview grid. In DataSet mode it is the caller's DataSet and
        /// receives the merged edits. In database mode it holds the loaded tasks and is reloaded
        /// after a failed update.
        /// </summary>
        DataSet _taskDataSet;
        List<FieldItem> _items;
        MultipleUpdateForm _form;
        IMultipleUpdateView _view;
        /// <summary>
        /// Read-only editor shared by the StaffAssignmentMethod grid column. It is built once in
        /// the constructor and attached in SetupGridColumns.
        /// </summary>
        readonly UltraTextEditor _staffAssignmentMethodEditor;
        /// <summary>
        /// Parent DataSet that is passed on to the budget recalculation. A null value here puts the
        /// presenter in database mode.
        /// </summary>
        DataSet _parentDataSet;

        /// <summary>
        /// Resolves the task glossary term used in captions and labels, and builds the read-only
        /// staff assignment method editor with its data filter.
        /// </summary>
        public EditMultipleTaskPresenter() {
            TaskTerm = _glossaryTerms.GetGlossaryTerm(CustomTerm.Task);
            var staffAssignmentMethodEditor = new UltraTextEditor();
            staffAssignmentMethodEditor.DataFilter = new DataFilterBase("StaffAssignmentMethod", "Staff_Assignment_Method", StaffAssignmentMethodEntity.Description.ColumnName, true);
            staffAssignmentMethodEditor.ReadOnly = true;
            _staffAssignmentMethodEditor = staffAssignmentMethodEditor;
        }

        /// <summary>
        /// Database-mode entry point. It loads the selected tasks by key and passes a null parent
        /// DataSet. It returns true only when the dialog closes with OK, which ProcessUpdates does
        /// only after a batch with no errors.
        /// </summary>
        public static bool ShowEditMultipleForm(IWin32Window owner, IEnumerable<int> selectedTasks) {
            return ShowEditMultipleForm(owner, selectedTasks, GetSelectedTasks(selectedTasks), null);
        }

        /// <summary>
        /// Entry point for tasks already held in memory. The keys are read from the task rows. If
        /// parentDataSet is null, the given DataSet is still previewed, but the update runs in
        /// database mode.
        /// </summary>
        public static bool ShowEditMultipleForm(IWin32Window owner, DataSet taskDataSet, [CanBeNull] DataSet parentDataSet) {
            return ShowEditMultipleForm(owner, GetTaskKeys(taskDataSet), taskDataSet, parentDataSet);
        }

        /// <summary>
        /// The form is assigned before InitializePreviewGrid because the Form setter also sets the
        /// View, which that method writes to. Removing rows from the preview is turned off, and the
        /// using block disposes the form once the modal dialog returns.
        /// </summary>
        private static bool ShowEditMultipleForm(IWin32Window owner, IEnumerable<int> taskKeys, DataSet taskDataSet, [CanBeNull] DataSet parentDataSet) {
            EditMultipleTaskPresenter presenter = new EditMultipleTaskPresenter();
            using (MultipleUpdateForm form = new MultipleUpdateForm()) {
              form.MultipleUpdateWithPreview.AllowRemove = false; 
              presenter.Form = form;
                presenter.InitializePreviewGrid(taskKeys, taskDataSet, parentDataSet);
                return form.ShowDialog(owner) == DialogResult.OK; 
            }
        }

        /// <summary>
        /// Yields the key of each row in the task table, one at a time. Because the method is an
        /// iterator, nothing is read until the caller enumerates it, and every enumeration walks
        /// the current rows again.
        /// </summary>
        private static IEnumerable<int> GetTaskKeys(DataSet taskSetupFacade) {
            foreach (DataRow task in taskSetupFacade.Tables[TaskEntity.Instance.TableName].Rows) {
                yield return (int)DataSetTools.GetMostRecentValue(task, TaskEntity.TaskKey);
            }
        }
        
        /// <summary>
        /// Records the mode and data for the later update, builds one TaskModel per task row for
        /// the grid, sets the count label and the result-limit warning, binds the grid, and
        /// supplies the standard and custom field items.
        /// </summary>
        private void InitializePreviewGrid(IEnumerable<int> selectedTasks, DataSet taskDataSet, DataSet parentDataSet) {
            _parentDataSet = parentDataSet;
            _usingDataSet = parentDataSet != null;
            _selectedTasks = selectedTasks;
            _taskDataSet = taskDataSet;

            DataTable taskTable = taskDataSet.Tables[TaskEntity.Instance.TableName];
            // Each task row is wrapped in a model that reads and writes the row directly, so
            // values shown in the grid and values in the DataSet stay the same. The custom field
            // table is passed so the list can expose custom values as well.
            var modelList = new CustomValuesModelList<TaskModel>(taskDataSet.Tables[CustomFieldEntity._TableName], TaskEntity.Instance.TableName);
            foreach (DataRow taskRow in taskTable.Rows) {
                modelList.Add(new TaskModel(ServiceManager.CurrentDataService) {
                  DataSourceRow = taskRow,
                  MapFromAttributes = true,
                  RegisterForFieldChanges = true
                });
            }

            // Counts the keys passed in, not the rows loaded. In database mode the two can differ
            // when the selection exceeds the result limit.
            int selectCount = selectedTasks.Count();
            // Pluralizes both the resource text and the task term for the count. For example, a
            // count of 3 produces the plural form of the text, with "3" and the plural task term
            // filled in.
            string rightLabelText = StringFormatter.Format(
                Pluralizer.Pluralize(SetupStrings.ResourceManager, selectCount, "EditMultipleTaskPresenter_RightLabelText", Formatter.CurrentUICulture),
                selectCount.ToString(Formatter.CurrentCulture),
                Pluralizer.PluralizeTerm(selectCount,
                  TaskTerm.Singular,
                  TaskTerm.Plural, Formatter.CurrentUICulture)
            );
            _view.RightLabelText = rightLabelText;

            int resultLimit = FirmSettings.Instance.ResultLimit;
            // The warning appears only in database mode, because only GetSelectedTasks caps the
            // load at the result limit. For example, with 1200 keys and a limit of 1000, the grid
            // shows 1000 tasks while all 1200 keys are still passed to the update.
            if (!_usingDataSet && selectCount > resultLimit) {
                _view.SetResultLimitWarningText(StringFormatter.Format(Pluralizer.Pluralize(SetupStrings.ResourceManager, resultLimit, "EditMultipleTaskPresenter_ResultLimitWarningText", Formatter.CurrentUICulture), Formatter.FormatInteger(resultLimit), Pluralizer.PluralizeTerm(resultLimit, TaskTerm.Singular, TaskTerm.Plural, Formatter.CurrentUICulture)), rightLabelText);
            }
            // Grid painting is suspended while the data source is replaced and pending row edits
            // are cancelled. EndUpdate below resumes it.
            _view.PreviewGrid.BeginUpdate();
            _view.PreviewDataSource = modelList;
            // remove the proposed rows (they don't have final values)
            foreach (DataTable table in taskDataSet.Tables) {
                foreach (DataRow row in table.Rows) {
                    // A row with a Proposed version is in the middle of an edit. CancelEdit
                    // discards that version and leaves the Current values in place.
                    if (row.HasVersion(DataRowVersion.Proposed)) {
                        row.CancelEdit();
                    }
                }
            }
            _view.PreviewGrid.EndUpdate();

            // fields
            var items = new List<FieldItem>();
            // Standard fields come first, followed by custom fields. The custom field items are
            // built with the custom-field edit privilege for project tasks.
            items.AddRange(InitFieldItems());
            items.AddRange(InitCustomFieldItems(taskDataSet, TaskEntity.Instance.TableName, PracticeSchema.Privileges.CSP_Data_SchItem_Project_Tasks_CustFields_Edit));
            _view.SetFieldItems(items, null);
        }

        /// <summary>
        /// Loads the tasks for the given keys into a new TaskSetupFacade, merges the query result
        /// into it, and fills in custom field data keyed by ScheduleItemKey. It serves both the
        /// initial database-mode load and the reload after a failed update.
        /// </summary>
        private static DataSet GetSelectedTasks(IEnumerable<int> taskKeys) {
            var taskSetupFacade = new TaskSetupFacade();
            taskSetupFacade.Initialize();

            // Only the first ResultLimit keys are turned into the key table for the IN filter, so
            // the number of rows loaded never exceeds the firm's result limit.
            DataSet scheduluingData = ServiceManager.CurrentDataService.QueryTables(TaskModel.RetrieveTaskDataQueries(taskSetupFacade, Fields.TaskKey.In(new Expression(DataSetToolsInPractice.ToDataTable(taskKeys.Take(FirmSettings.Instance.ResultLimit))))));
            taskSetupFacade.Merge(scheduluingData);
            PopulateCustomFieldData(ServiceManager.CurrentDataService, taskSetupFacade, TaskEntity.Instance.TableName, TaskEntity.ScheduleItemKey.ColumnName);

            return taskSetupFacade;
        }

        /// <summary>
        /// Sets the tracking description key on every task that passes the office security check. A
        /// null result from the check means nothing is updated. The ErrorData result is not used
        /// here because UpdateTasksWithProgress has already shown any errors.
        /// </summary>
        private static void CompleteTasks(Form parentForm, bool usingDataSet, ICollection<TaskViewModel> selectedTasks, DataSet taskDataSet, int trackingDescriptionKey = 999) {
          GlossaryTerm taskTerm =
            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task);
          GlossaryTerm staffTerm =
            GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Employee);
          // Filters the tasks by the two project-task edit privileges. The two formatted messages
          // cover the case where every task is refused and the case where only some are. The
          // filtered collection replaces the one passed in.
          selectedTasks = ManageProjectPresenter.CheckEditDeleteMultipleOfficeSecurity(parentForm, ServiceManager.CurrentDataService, selectedTasks, StringFormatter.Format(SetupStrings.EditMultipleTaskPresenter_InsufficientEditPrivilegesForAllTasks, taskTerm.Plural, staffTerm.Plural), StringFormatter.Format(SetupStrings.EditMultipleTaskPresenter_InsufficientEditPrivilegesForSomeTasks, taskTerm.Plural, staffTerm.Plural), Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSS, Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSO, null);

          if (selectedTasks != null) {
            // The single entry uses the same column-name-to-value shape as the dialog's field
            // values, so UpdateRowValues applies it like any other edit. TrackingDescriptionKey is
            // not in KeysThatMustRecalculateBudgetAmount, so this path never triggers a budget
            // recalculation.
            var setValues = new Hashtable(1);
            setValues.Add(TaskEntity.TrackingDescriptionKey.ColumnName, trackingDescriptionKey);
            // No parent DataSet is passed, so in DataSet mode the keys are found in the rows of
            // taskDataSet.
            UpdateTasksWithProgress(parentForm, usingDataSet, taskDataSet, null, selectedTasks.Select(model => model.TaskKey).ToArray(), setValues);
          }
        }

        /// <summary>
        /// Builds the list of editable fields once per presenter and caches it in _items, so later
        /// calls return the same instances.
        /// </summary>
        private IEnumerable<FieldItem> InitFieldItems() {
            if (_items == null) {
              var itemTaskItemTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TaskItem).Singular;
              var itemStaffTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
              var activityTermSingular = TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular;
              var cultureInfo = Formatter.CurrentUICulture;
              // Each item pairs a caption with a column key and a table name. The column key
              // becomes the key in the update values, so it must match a branch in UpdateRowValues
              // and in ShowHideColumns. Keys that match no branch are written straight into the
              // row. The description item takes its caption from the schedule item table but uses
              // the task description column.
              _items = new List<FieldItem> {
                new DelegateFieldItem(StringFormatter.Format(SetupStrings.EditMultipleTaskPresenter_AssignedStaffFieldItem, itemTaskItemTerm, itemStaffTerm), TaskEntity.StaffKey.ColumnName, TaskEntity._TableName, () => EditMultipleStaffAssignmentControl.CreateMultipleStaffSelectionControl(TaskEntity.StaffKey)),
								new CalculatorFieldItem(DesktopEntityExtensions.GetCaption(cultureInfo, TaskEntity._TableName, TaskEntity.CompletionOrder.ColumnName), TaskEntity.CompletionOrder.ColumnName, TaskEntity._TableName, Task.CompletionOrderColumnDescriptor.MinValue, Task.CompletionOrderColumnDescriptor.MaxValue, decimalDigits: 0),
                new DelegateFieldItem(activityTermSingular, TaskEntity.ActivityKey.ColumnName, TaskEntity._TableName, () => DelegateFieldItem.CreateActiveActivitySearchTextBox()),
                new DelegateFieldItem(DesktopEntityExtensions.GetCaption(cultureInfo, ScheduleItemEntity._TableName, ScheduleItemEntity.StaffQualificationsFilterKey.ColumnName), ScheduleItemEntity.StaffQualificationsFilterKey.ColumnName, ScheduleItemEntity._TableName, () => DelegateFieldItem.CreateStaffQualificationsDropDown()),
                new DelegateFieldItem(StringFormatter.Format(SetupStrings.EditMultipleTaskPresenter_StaffAssignmentMethodFieldItem, itemStaffTerm), ScheduleItemEntity.StaffAssignmentMethodKey.ColumnName, ScheduleItemEntity._TableName, DelegateFieldItem.CreateStaffAssignmentTypeSearchTextBox),
                new TextFieldItem(DesktopEntityExtensions.GetCaption(cultureInfo, ScheduleItemEntity._TableName, ScheduleItemEntity.Description.ColumnName), TaskEntity.Description.ColumnName, TaskEntity._TableName, TaskEntity.Description.Precision, false),
                new DateFieldItem(DesktopEntityExtensions.GetCaption(cultureInfo, ScheduleItemEntity._TableName, ScheduleItemEntity.TargetStartDateUtc.ColumnName), TaskEntity.TargetStartDate.ColumnName, TaskEntity._TableName),
                new DateFieldItem(DesktopEntityExtensions.GetCaption(cultureInfo, ScheduleItemEntity._TableName, ScheduleItemEntity.TargetCompleteDateUtc.ColumnName), TaskEntity.TargetCompleteDate.ColumnName, TaskEntity._TableName), 
                new DateFieldItem(DesktopEntityExtensions.GetCaption(cultureInfo, TaskEntity._TableName, TaskEntity.ActualStartDate.ColumnName), TaskEntity.ActualStartDate.ColumnName, TaskEntity._TableName),
                new DateFieldItem(DesktopEntityExtensions.GetCaption(cultureInfo, TaskEntity._TableName, TaskEntity.ActualCompleteDate.ColumnName), TaskEntity.ActualCompleteDate.ColumnName, TaskEntity._TableName),
                new ReminderFieldItem(DesktopEntityExtensions.GetCaption(cultureInfo, ScheduleItemEntity._TableName, ScheduleItemEntity.ReminderDateUtc.ColumnName), ScheduleItemEntity.ReminderDateUtc.ColumnName, ScheduleItemEntity._TableName),
                new ListFieldItem(DesktopEntityExtensions.GetCaption(cultureInfo, ScheduleItemEntity._TableName, ScheduleItemEntity.TrackingDescriptionKey.ColumnName), TaskEntity.TrackingDescriptionKey.ColumnName, TaskEntity._TableName, TrackingDescriptionEntity.Instance.TableName, TrackingDescriptionEntity.TrackingDescriptionKey.ColumnName, false),
                new SolutionFieldItem(DesktopEntityExtensions.GetCaption(cultureInfo, TaskEntity._TableName, TaskEntity.SolutionTypeName.ColumnName), TaskEntity.SolutionTypeName.ColumnName, TaskEntity._TableName, null),
                new LongTextFieldItem(SetupStrings.EditMultipleTaskPresenter_NotesFieldItem, TaskEntity.Comments.ColumnName, TaskEntity._TableName, Task.CommentsColumnDescriptor.MaxLength),
              };
              // The budget fields are offered only to users with the budget role. Without it, the
              // BudgetedHours, BudgetedAmount and RemainingHours keys cannot appear in the update
              // values.
              if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget)) {
                _items.Add(new CalculatorFieldItem(DesktopEntityExtensions.GetCaption(cultureInfo, ScheduleItemEntity._TableName, ScheduleItemEntity.BudgetedHours.ColumnName), TaskEntity.BudgetedHours.ColumnName, TaskEntity._TableName, 0, null, decimalDigits:TaskEntity.BudgetedHours.Scale));
                // This single item carries both the flag column and the amount column.
                // UpdateRowValues handles each of the two keys separately.
                _items.Add(new BudgetedAmountFieldItem(SetupStrings.EditMultipleTaskPresenter_BudgetAmountCalculateAutomaticallyFieldItem, TaskEntity.BudgetedAmountIsCalculated.ColumnName, TaskEntity.BudgetedAmount.ColumnName, TaskEntity._TableName));
                // Its control yields a value that UpdateRowValues casts to a pair of a decimal and
                // a string, which becomes one remaining-hours entry.
                _items.Add(new DelegateFieldItem(SetupStrings.EditMultipleTaskPresenter_RemainingHoursFieldItem, TaskEntity.RemainingHours.ColumnName, ProjectEntity.Instance.TableName, () => new EditMultipleRemainingHoursControl(TaskEntity.RemainingHours.ColumnName)));
              }
            }
            return _items;
        }

        /// <summary>
        /// Runs the shared tracking description check against the tracking description, actual
        /// start and actual complete values. A non-empty message is shown to the user, and false
        /// stops ProcessUpdates before the confirmation prompt appears.
        /// </summary>
        private bool PreValidateUpdates(Hashtable validateValues) {
            string errorMessage = EditMultipleProjectsPresenter.ValidateTrackingDescription(validateValues, TaskEntity.TrackingDescriptionKey.ColumnName, TaskEntity.ActualStartDate.ColumnName, TaskEntity.ActualCompleteDate.ColumnName);
            if (!string.IsNullOrEmpty(errorMessage)) {
                _view.PromptMessage(errorMessage);
                return false;
            }
            return true;
        }

        /// <summary>
        /// DataSet-mode completion. Each task row is wrapped in a view model so the security check
        /// can inspect it, and the key default of CompleteTasks is used.
        /// </summary>
        public static void CompleteTasks(Form parentForm, DataSet taskDataSet) {
          var selectedTasks = new ModelList<TaskViewModel>();
          foreach (DataRow row in taskDataSet.Tables[TaskEntity.Instance.TableName].Rows) {
            selectedTasks.Add(new TaskViewModel {
              DataSourceRow = row, 
              RegisterForFieldChanges = true
            });
          }
          CompleteTasks(parentForm, true, selectedTasks, taskDataSet);

          // The models are disposed only after the update finishes, because the security check and
          // the key projection both read from them.
          foreach (TaskViewModel taskModel in selectedTasks) {
            taskModel.Dispose();
          }
        }


        /// <summary>
        /// Database-mode completion. The facade passed in is a new, uninitialized one with no rows,
        /// because UpdateTasks loads each task by key itself in this mode.
        /// </summary>
        public static void CompleteTasks(Form parentForm, ICollection<TaskViewModel> selectedTasks, int trackingDescriptionKey = 999) {
          var taskSetupFacade = new TaskSetupFacade();
          CompleteTasks(parentForm, false, selectedTasks, taskSetupFacade, trackingDescriptionKey);
        }

        /// <summary>
        /// Assigning a new form sets View from the form's embedded multiple-update control and
        /// subscribes to Saving and FormClosing. Assigning the same instance again does nothing, so
        /// the handlers are never subscribed twice.
        /// </summary>
        public MultipleUpdateForm Form {
            get { return _form; }
            set {
                if (_form != value) {
                    _form = value;
                    this.View = _form.MultipleUpdateWithPreview;
                    _form.Saving += EditMultipleUpdateForm_Saving;
                    _form.FormClosing += EditMultipleUpdateForm_FormClosing;
                }
            }
        }

        /// <summary>
        /// Links the view back to this presenter and hooks grid layout and update-control events,
        /// then sets the caption and grid label from the task term. A null view is stored without
        /// any wiring.
        /// </summary>
        public IMultipleUpdateView View {
            get { return _view; }
            set {
                if (_view != value) {
                    _view = value;
                    if (_view != null) {
                        _view.Presenter = this;
                        _view.PreviewGrid.InitializeLayout += PreviewGrid_InitializeLayout;
                        // Adding, removing or selecting an update control all re-run
                        // ShowHideColumns, so the preview shows the columns that are about to
                        // change.
                        _view.UpdateControl.ControlAdded += UpdateControl_Changed;
                        _view.UpdateControl.ControlRemoved += UpdateControl_Changed;
                        _view.UpdateControl.UpdateControlSelectionChanged += UpdateControl_Changed;
                        _view.Caption = StringFormatter.Format(SetupStrings.EditMultipleTaskPresenter_ViewCaption, TaskTerm.Plural);
                        _view.GridLabelText = StringFormatter.Format(SetupStrings.EditMultipleTaskPresenter_GridLabelText, TaskTerm.Plural);
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the user saves. It validates the values, asks for confirmation, runs the
        /// batch, and closes the dialog with OK only when no task failed. When tasks fail in
        /// database mode, it reloads the tasks so the preview shows stored values, and then puts
        /// the row errors back.
        /// </summary>
        public void ProcessUpdates() {
            // A null value set means there is nothing to apply, so the method returns without
            // prompting.
            Hashtable newValues = _view.FieldUpdateValues;
            if (newValues == null || !PreValidateUpdates(newValues)) {
                // don't process New Value list
                return;
            }

            // Any answer other than Yes leaves the dialog open with no changes made.
            if (_view.DisplayUpdateConfirmation(StringFormatter.Format(SetupStrings.EditMultipleTaskPresenter_DisplayUpdateConfirmationPrompt, TaskTerm.Plural)) == DialogResult.Yes) {
              ErrorData errorInfo;
              try {
                // The busy state is paired with EndBusyState in the finally block, so it is
                // cleared even if the update throws.
                _view.BeginBusyState();
                if (!_usingDataSet) {
                  // In database mode the preview rows are never saved; each task is reloaded by
                  // key in UpdateTasks. Rejecting changes discards any edits made in the grid
                  // before the reload and merge below.
                  _taskDataSet.RejectChanges();
                }

                // Errors left from an earlier attempt are cleared, so after this run only the rows
                // that failed in it carry errors.
                DataSetTools.ClearErrors(_taskDataSet);
                var owner = _view.UpdateControl.FindForm();
                // The keys are copied to an array once. For keys read from rows, this fixes the
                // set before UpdateTasks changes those rows.
                var taskKeys = _selectedTasks.ToArray();
                errorInfo = UpdateTasksWithProgress(owner, _usingDataSet, _taskDataSet, _parentDataSet, taskKeys, newValues);
                if (errorInfo != null) {
                  if (_usingDataSet == false) {
                    // The row errors are captured before the reload so they can be reapplied to
                    // the merged rows afterwards.
                    IDictionary<DataSetTools.TableRowColumnTrio, string> errors = DataSetTools.GetErrors(_taskDataSet, TaskEntity.Instance.TableName, false);

                    // Reloads the same keys, again capped at the result limit.
                    DataSet dataSet = GetSelectedTasks(taskKeys);

                    // Custom value and custom field rows are reconciled against the reloaded
                    // tables by their key columns before the merge.
                    SetupFacade.RemoveDeletedRows(_taskDataSet.Tables[CustomValueEntity._TableName], dataSet.Tables[CustomValueEntity._TableName], CustomValueEntity.CustomValueKey.ColumnName);
                    SetupFacade.RemoveDeletedRows(_taskDataSet.Tables[CustomFieldEntity._TableName], dataSet.Tables[CustomFieldEntity._TableName], CustomFieldEntity.CustomFieldKey.ColumnName);

                    // update the original data set with the newly gotten 
                    // rows (which will not be 'dirty' - that is the 'error'
                    // rows will be set to null)
                    _taskDataSet.Merge(dataSet, false);

                    // reset any errors
                    if (errors != null) {
                      foreach (var error in errors) {
                        // Rows.Find looks the row up by the table's primary key. Errors for rows
                        // that were not reloaded are dropped.
                        DataRow row = _taskDataSet.Tables[error.Key.TableName].Rows.Find(error.Key.RowKey);
                        if (row != null) {
                          row.RowError = error.Value;
                        }
                      }
                    }
                  }

                  // The grid is repainted so it shows the reloaded values and the row errors. In
                  // DataSet mode, UpdateTasks has already set the errors on the caller's rows.
                  _view.PreviewGrid.Refresh();
                  _view.PreviewGrid.Invalidate();
                }

              }
              finally {
                _view.EndBusyState();
              }

              // When tasks failed, the dialog stays open so the user can see which rows have
              // errors and try again.
              if (errorInfo == null) {
                _view.CloseForm(DialogResult.OK);
              }
            }
        }

        /// <summary>
        /// Runs UpdateTasks behind a modal busy indicator. The cancel callback sets an event that
        /// UpdateTasks checks before each task. The result is captured by the closure, shown
        /// through ErrorData.HandleError once the call returns, and then returned, so callers get
        /// null on success.
        /// </summary>
        private static ErrorData UpdateTasksWithProgress(Form parentForm, bool usingDataSet, DataSet dataSet, DataSet parentDataSet, ICollection<int> taskKeys, IDictionary newValues) {
            ErrorData errorData = null;

            using (var cancelRequested = new ManualResetEvent(false)) {
                ThreadTools.CallWithModalBusyIndicator(reportProgress =>
                    {
                        errorData = UpdateTasks(parentForm, reportProgress, cancelRequested,
                                                usingDataSet, taskKeys, dataSet, parentDataSet, newValues);
                    }, () => { cancelRequested.Set(); }, owner: parentForm);
            }
            ErrorData.HandleError(parentForm, errorData);
            return errorData;
        }

        /// <summary>
        /// Applies the new values to each task key in turn and returns an ErrorData with one row
        /// per failed or cancelled task, or null when none failed. One scratch facade is cleared
        /// and reused for every task. In DataSet mode the task's rows are copied in from the
        /// caller's DataSet; in database mode they are loaded by key. A user cancel, whether from
        /// the busy indicator or from a prompt, is recorded against the current task and ends the
        /// loop.
        /// </summary>
        private static ErrorData UpdateTasks(ThreadSafeControl owner,
            ReportProgress reportProgress, WaitHandle cancelRequested,
            bool usingDataSet, ICollection<int> selectedTasks, DataSet dataSet, DataSet parentDataSet, IDictionary newValues) {
            // One dictionary is passed to every prompt in the batch, so any response the prompt
            // helpers record stays available for later tasks.
            var promptResponses = new Dictionary<string, VistaStyleTaskDialog.TaskDialogResult>();

            var glossary = _glossaryTerms;
            var taskTerm = glossary.GetGlossaryTerm(CustomTerm.Task);
            var projectTermSingular = glossary.GetGlossaryTerm(CustomTerm.Project).Singular;
            var activityColumnHeader = glossary.GetGlossaryTerm(CustomTerm.Activity).Singular;
            string assignedStaffHeader = StringFormatter.Format(SetupStrings.EditMultipleTaskPresenter_AssignedStaffFieldItem, glossary.GetGlossaryTerm(CustomTerm.TaskItem).Singular, glossary.GetGlossaryTerm(CustomTerm.Staff).Singular);

              // The eight columns line up by position with the AddError arguments further down, so
              // both must be changed together.
              var errorInfo = new ErrorData(
                taskTerm.Plural,
                new ErrorDataColumn(StringFormatter.Format(SetupStrings.EditMultipleTaskPresenter_ProjectNumberErrorColumnHeader, projectTermSingular)),
                new ErrorDataColumn(glossary.GetGlossaryTerm(CustomTerm.Client).Singular),
                new ErrorDataColumn(glossary.GetGlossaryTerm(CustomTerm.Matter).Singular),
                new ErrorDataColumn(projectTermSingular),
                new ErrorDataColumn(SetupStrings.EditMultipleTaskPresenter_OrderErrorColumnHeader),
                new ErrorDataColumn(activityColumnHeader),
                new ErrorDataColumn(assignedStaffHeader),
                new ErrorDataColumn(SetupStrings.EditMultipleTaskPresenter_ExceptionErrorColumnHeader)
            );


            IDataService dataService = ServiceManager.CurrentDataService;
            // The task table of the DataSet passed in is captured before dataSet is rebound to the
            // scratch facade. It is used to find rows by key in DataSet mode and to flag failed
            // rows in both modes.
            DataTable taskTable = dataSet.Tables[TaskEntity.Instance.TableName];

            TaskSetupFacade facade = new TaskSetupFacade();
            facade.Initialize();
            // From here on, dataSet refers to the scratch facade, and scheduleItemTable is that
            // facade's task table.
            dataSet = facade;
            DataTable scheduleItemTable = dataSet.Tables[TaskEntity.Instance.TableName];

            var cultureInfo = Formatter.CurrentUICulture;
            DesktopEntityExtensions.SetCaptions(cultureInfo, dataSet, TaskEntity.Instance);
            DesktopEntityExtensions.SetCaptions(cultureInfo, dataSet, ScheduleItemEntity.Instance);
            DesktopEntityExtensions.SetCaptions(cultureInfo, dataSet, ScheduleItemAssignmentEntity.Instance);

            // The table modules are built once over the scratch facade. Because the facade is
            // cleared rather than replaced for each task, their DataValidation calls always see
            // the current task's rows.
            Task task = new Task(dataSet, dataService);
            ScheduleItem scheduleItemModule = new ScheduleItem(dataSet, dataService);
            ScheduleItemAssignment staffAssignmentModule = new ScheduleItemAssignment(dataSet, dataService);

            // ProcessedCount counts only tasks whose rows were found. For example, with 10 keys of
            // which 2 are missing, ExpectedCount is 10 and ProcessedCount ends at 8.
            errorInfo.ExpectedCount = selectedTasks.Count;
            errorInfo.ProcessedCount = 0;
            bool cancelled = false;
            foreach (int taskKey in selectedTasks) {
              // Emptying every scratch table keeps the previous task's rows out of this task's
              // validation, save and merge.
              dataSet.Clear();
              DataRow originalTaskRow;
              DataRow taskRow;
              DataRow parentRow;
              // In DataSet mode, the scratch facade receives the task's schedule item row, the
              // task row, its assignments and remaining-budget entries, every custom field, this
              // item's custom values, and the parent project with its own schedule item row. The
              // schedule item row is merged before the task row that refers to it.
              if (usingDataSet) {
                originalTaskRow = taskTable.Rows.Find(taskKey);
                if (originalTaskRow == null) {
                  // A key that is not in the caller's task table is skipped without any error row
                  // or progress count.
                  continue;
                }

                DataRow scheduleItemRow = originalTaskRow.GetParentRow(TaskEntity.RelationToScheduleItem);
                scheduleItemTable.DataSet.Merge(new[] { scheduleItemRow });
                scheduleItemTable.DataSet.Merge(new[] { originalTaskRow });
                scheduleItemTable.DataSet.Merge(scheduleItemRow.GetChildRows(ScheduleItemAssignmentEntity.RelationToScheduleItem));
                scheduleItemTable.DataSet.Merge(scheduleItemRow.GetChildRows(ScheduleItemBudgetRemainingEntryEntity.RelationToScheduleItem));
                scheduleItemTable.DataSet.Merge(taskTable.DataSet.Tables[CustomFieldEntity._TableName]);
                // The formatter renders the first argument as a column reference in a DataTable
                // filter. Custom values are matched by schedule item key, not task key. For
                // example, a schedule item key of 42 selects the rows whose RowKey column equals
                // 42.
                string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                    CustomValueEntity.RowKey,
                    scheduleItemRow[ScheduleItemEntity.ScheduleItemKey.ColumnName]);
                DataRow[] customValues = taskTable.DataSet.Tables[CustomValueEntity._TableName].Select(filter);
                scheduleItemTable.DataSet.Merge(customValues);

                parentRow = originalTaskRow.GetParentRow(TaskEntity.RelationToProject);
                if (parentRow != null) {
                  // The project's own schedule item row is merged with it, so the project model
                  // used in the target-date check has both rows.
                  scheduleItemTable.DataSet.Merge(new[] { parentRow, parentRow.GetParentRow(ProjectEntity.RelationToScheduleItem)});
                }
                // After the clear, the merged task row is the only row in the scratch task table.
                taskRow = scheduleItemTable.Rows[0];
              }
              else {
                // In database mode the task is loaded by key. If nothing comes back, the key is
                // skipped without being counted. The parent project is loaded from the task's
                // ProjectKey, which the cast requires to be non-null.
                facade.Load(Fields.TaskKey == taskKey);
                if (scheduleItemTable.Rows.Count <= 0) {
                  continue;
                }
                taskRow = scheduleItemTable.Rows[0];
                parentRow = facade.LoadPartialProject(dataService, (int)taskRow[TaskEntity.ProjectKey.ColumnName]);
              }

              // The model wraps the scratch task row, so every change made through it lands in the
              // scratch facade. It is disposed at the end of each iteration.
              using (TaskModel taskModel = new TaskModel(dataService) {DataSourceRow = taskRow}) {
                // Builds the text that identifies the task in progress and error rows. For
                // example, project 1001, order 3, activity "A" and staff "S1; S2" give "1001 3 A
                // S1; S2". An empty activity or staff list is left out along with its space.
                var projectNumber = taskModel.ProjectProjectNumber.ToString(Formatter.CurrentCulture);
                var completionOrder = taskModel.CompletionOrder.ToString(Formatter.CurrentCulture);
                var activityId = taskModel.ActivityActivityId ?? string.Empty;
                var assignedStaffIds = taskModel.AssignedStaffIdList ?? string.Empty;
                var firstLastIdText = projectNumber + " " + completionOrder +
                                      (string.IsNullOrEmpty(activityId) ? "" : " " + activityId) +
                                      (string.IsNullOrEmpty(assignedStaffIds)? "" : " " + assignedStaffIds);

                // FirstId is set only by the first processed task, while LastId follows the latest
                // one, so the progress report shows the range handled so far.
                if (string.IsNullOrEmpty(errorInfo.FirstId)) {
                  errorInfo.FirstId = firstLastIdText;
                }
                errorInfo.LastId = firstLastIdText;
                errorInfo.ProcessedCount++;
                errorInfo.ReportProgress(reportProgress);

                string errorMessage = null;
                // A zero timeout checks the event without blocking. A cancel is noticed before any
                // values are applied to the current task, which is then reported as cancelled.
                if (cancelRequested.WaitOne(0, false)) {
                  errorMessage = SetupStrings.EditMultipleTaskPresenter_UserCanceledErrorMessage;
                  cancelled = true;
                } else {
                  UpdateRowValues(dataService, newValues, taskModel);
                  if (usingDataSet) {
                    // The keys are compared as objects. Contains uses Equals, so string keys match
                    // the column names by value.
                    bool shouldRecalculateBudgetAmount = newValues.Keys.Cast<object>().Any(key => KeysThatMustRecalculateBudgetAmount.Contains(key));
                    if (shouldRecalculateBudgetAmount) {
                      BudgetedAmountCalculation.RecalculateBudgetedAmount(dataService, taskModel, parentDataSet);
                    }
                  }

                  DataSet updateDataSet = taskRow.Table.DataSet;
                  // A row that already has errors, such as one written by UpdateRowValues for an
                  // invalid assignment method, skips the prompts, validation and save. A task with
                  // no changes does too. Any error is picked up by the HasErrors check below.
                  if (!updateDataSet.HasErrors && updateDataSet.HasChanges()) {
                    if (parentRow != null) {
                      using (ProjectModel projectModel = new ProjectModel(dataService) {DataSourceRow = parentRow}) {
                        // When the target-date check returns false, the task is treated as
                        // cancelled, which also ends the batch.
                        if (
                            !ProjectTargetDatesDialogs.CheckForConflictingTargetDates(owner,
                                new[] {projectModel}, promptResponses)) {
                          errorMessage = SetupStrings.EditMultipleTaskPresenter_UserCanceledErrorMessage;
                          cancelled = true;
                        }
                      }
                    }

                    // Runs only when the user has not already cancelled. A false answer here also
                    // cancels the batch.
                    if (errorMessage == null &&
                        !ScheduleItemUtilities.CheckRemoveScheduleEntryOnAssignmentRemoval(owner, taskModel.ScheduleItemModel, promptResponses)) {
                      errorMessage = SetupStrings.EditMultipleTaskPresenter_UserCanceledErrorMessage;
                      cancelled = true;
                    }

                    // The three validations run in order, and && stops at the first failure. If
                    // any returns false, nothing is saved or merged, and any row errors then
                    // present are reported below.
                    if (errorMessage == null && task.DataValidation() && scheduleItemModule.DataValidation() && staffAssignmentModule.DataValidation()) {
                      if (usingDataSet) {
                        // sync the related children to the ACTUAL data set since they have changed
                        taskModel.UpdateCachedData();
                        // Called with the scratch task row, the caller's DataSet and the scratch
                        // facade before the merge below.
                        ProjectSetupScreen.RemoveDeleteTaskData(taskRow, taskTable.DataSet, dataSet.Tables[TaskEntity.Instance.TableName].DataSet);
                        // Merge matches rows by primary key, so the caller's copies of this task's
                        // rows take the scratch facade's values.
                        taskTable.DataSet.Merge(dataSet.Tables[TaskEntity.Instance.TableName].DataSet);
                      }
                      else {
                        // The DataSet returned by the service replaces the local one, so errors it
                        // reports are checked next.
                        updateDataSet = dataService.Update(updateDataSet);
                      }
                    }
                  
                  }

                  // The first error text in the scratch or returned DataSet becomes the task's
                  // message. With no error, errorMessage stays null and no report row is added.
                  if (errorMessage == null && updateDataSet.HasErrors) {
                    errorMessage = DataSetTools.GetFirstError(updateDataSet);
                  }
                }

                if (!string.IsNullOrEmpty(errorMessage)) {
                  // The error is set on the row in the original task table, not on the scratch
                  // row, so the preview grid shows it. The detailed message goes only to the
                  // report.
                  DataRow row = taskTable.Rows.Find(taskModel.TaskKey);
                  if (row != null) {
                    row.RowError = StringFormatter.Format(SetupStrings.EditMultipleTaskPresenter_ThisTaskCouldNotBeUpdatedError, taskTerm.Singular);
                  }

                  // Err on the side of safety...  will not return null - "" means unknown
                  var projectToBeUpdatedTemplateIdObj = dataService.QueryScalar(
                      Entities.Project.Restrict(Fields.ProjectKey == taskModel.ProjectKey).DropAllBut(Fields.EngagementTemplateEngagementTemplateId));
                  // When the query returns null, an empty string is used instead, so the report
                  // cell is blank.
                  string sourceProjectToBeUpdatedTemplateId = projectToBeUpdatedTemplateIdObj == null
                    ? string.Empty : projectToBeUpdatedTemplateIdObj.ToString();

                  // The message is passed through the glossary before it is stored, so custom
                  // terms replace the default ones.
                  errorInfo.AddError(projectNumber,
                      taskModel.ClientClientId,
                      sourceProjectToBeUpdatedTemplateId, 
                      taskModel.ProjectTemplateProjectTemplateId,
                      completionOrder,
                      activityId,
                      assignedStaffIds,
                      glossary.Translate(errorMessage)
                  );
                  // Progress is reported again so the busy indicator's count includes the new
                  // error.
                  errorInfo.ReportProgress(reportProgress);
                }

                // The loop stops after the cancelled task is recorded. Later keys are neither
                // processed nor reported.
                if (cancelled) {
                  break;
                }

              }

            }

            // Runs once after the loop, and only in DataSet mode, because these display columns
            // exist only in the caller's rows.
            if (usingDataSet) {
              // do this after all of the tasks to save time
              UpdateStringValues(dataService, newValues, taskTable);
            }

            // An empty error table means every processed task succeeded, and null tells the
            // callers that no error occurred.
            if (errorInfo.ErrorTable.Rows.Count <= 0) {
                errorInfo = null;
            }

            return errorInfo;
        }

        /// <summary>
        /// Refreshes the display columns in the caller's task table that mirror keyed values:
        /// activity id and description, tracking description, assigned staff lists and filter
        /// description. It collects one query per needed lookup, runs them all in one QueryTables
        /// call, then writes the results into every task row that has no errors.
        /// </summary>
        private static void UpdateStringValues(ICommonDataService dataService, IDictionary newValues, DataTable taskTable) {
            if (taskTable.DataSet.HasChanges() && taskTable.Rows.Count > 0) {
                    // A null assignment method means the method was not part of the update. In
                    // that case both the filter query and the staff query are issued, because
                    // either may be what the rows display.
                    var selectedStaffAssignmentMethod = (StaffAssignmentMethod?)null;
                    var selectedStaffQualificationFilter = (int?)null;
                    bool updateAssignedStaffQualificationFilter = false;
                    var selectedStaff = (int?)null;
                    bool updateAssignedStaff = false;
                    string activityId = null;
                    string activityDescription = null;
                    string trackingDescription = null;
                    var queries = new List<TableQuery>();

                foreach (string key in newValues.Keys) {
                    // The as cast yields null both for a null value and for a value that is not an
                    // int.
                    int? newValue = newValues[key] as int?;
                    if (key == ScheduleItemEntity.StaffAssignmentMethodKey.ColumnName) {
                        selectedStaffAssignmentMethod = (StaffAssignmentMethod?)newValue;
                    } else if (key == ScheduleItemEntity.StaffQualificationsFilterKey.ColumnName) {
                        selectedStaffQualificationFilter = newValue;
                        updateAssignedStaffQualificationFilter = true;
                    } else if (key == TaskEntity.StaffKey.ColumnName) {
                        selectedStaff = newValue;
                        updateAssignedStaff = true;
                    } else if (key == TaskEntity.ActivityKey.ColumnName) {
                        // A cleared activity produces empty strings, so the display columns are
                        // blanked. A null string below means the value was not updated and the
                        // column is left as it is.
                        if(newValue == null) {
                            activityId = string.Empty;
                            activityDescription = string.Empty;
                        }
                        else {
                            queries.Add(new TableQuery(Entities.Activity.Name, Entities.Activity.Restrict(
                                Fields.ActivityKey == newValue.Value).DropAllBut(
                                    Fields.ActivityId,
                                    Fields.Description)));
                        }
                    } else if (key == TaskEntity.TrackingDescriptionKey.ColumnName) {
                        if (newValue == null) {
                            trackingDescription = string.Empty;
                        }
                        else {
                            queries.Add(new TableQuery(Entities.TrackingDescription.Name, Entities.TrackingDescription.Restrict(
                                    Fields.TrackingDescriptionKey == newValue.Value)
                                .DropAllBut(Fields.Description)));
                        }
                    }
                }

                // Build a list of filters and project values we're going to need
                if (selectedStaffAssignmentMethod == StaffAssignmentMethod.WorkQueue ||
                    selectedStaffAssignmentMethod == null) {
                    Expression filterKeyExp;
                    // When a new filter was chosen, only that filter is queried. Otherwise the
                    // query covers the filter keys found in the schedule item table's filter
                    // column.
                    if (selectedStaffQualificationFilter != null) {
                        filterKeyExp = Fields.FilterKey == selectedStaffQualificationFilter.Value;
                    } else {
                        DataTable scheduleItems = taskTable.DataSet.Tables[ScheduleItemEntity.Instance.TableName];
                        DataTable scheduleItemFilterValues = DataSetToolsInPractice.GetColumnValueSetAsDataTable<int>(scheduleItems.Columns[ScheduleItemEntity.StaffQualificationsFilterKey.ColumnName]);
                        filterKeyExp = Fields.FilterKey.In(new Expression(scheduleItemFilterValues));
                    }
                    queries.Add(
                        new TableQuery(
                            FilterEntity._TableName,
                            new TableReference(FilterEntity._TableName).Restrict(
                                filterKeyExp).DropAllBut(Fields.FilterKey, Fields.Description)));
                }
                // When a single staff key was chosen, only that staff member is queried. Otherwise
                // the query covers the staff keys found in the assignment table.
                if (selectedStaffAssignmentMethod == StaffAssignmentMethod.SpecifiedStaff || selectedStaffAssignmentMethod == null) {
                    Expression staffKeyExp;
                    if (selectedStaff != null) {
                        staffKeyExp = Fields.StaffKey == selectedStaff.Value;
                    } else {
                        DataTable scheduleItems = taskTable.DataSet.Tables[ScheduleItemAssignmentEntity.Instance.TableName];
                        DataTable scheduleItemStaffValues = DataSetToolsInPractice.GetColumnValueSetAsDataTable<int>(scheduleItems.Columns[ScheduleItemAssignmentEntity.StaffKey.ColumnName]);
                        staffKeyExp = Fields.StaffKey.In(new Expression(scheduleItemStaffValues));
                    }
                    queries.Add(new TableQuery(
                        StaffEntity._TableName,
                        Entities.Staff.Restrict(staffKeyExp).DropAllBut(
                            Fields.StaffKey,
                            Fields.StaffId,
                            Fields.Description)));
                }
                // Each query returns a table named after its TableQuery, and the switch below
                // matches on those names.
                DataSet staffAssignmentInfoDataSet = dataService.QueryTables(queries);
                foreach (DataTable staffAssignmentInfo in staffAssignmentInfoDataSet.Tables) {
                    // Activity and tracking description are each queried by a single key, so only
                    // the first row is read. The filter and staff tables are left for
                    // FormatStaffList to look up.
                    if(staffAssignmentInfo.Rows.Count > 0) {
                        DataRow row = staffAssignmentInfo.Rows[0];
                        switch (staffAssignmentInfo.TableName) {
                            case ActivityEntity._TableName:
                                activityId = row.Field<string>(ActivityEntity.ActivityId.ColumnName);
                                activityDescription = row.Field<string>(ActivityEntity.Description.ColumnName);
                                break;
                            case TrackingDescriptionEntity._TableName:
                                trackingDescription = row.Field<string>(TrackingDescriptionEntity.Description.ColumnName);
                                break;
                        }
                    }
                }

                //And now we need to go through each of the selected tasks as well, and merge their needed info w/ the new data
                foreach (DataRow row in taskTable.Rows) {
                    if (row.HasErrors)
                        continue; // We encountered some other kind of error when we updated - skip this row, because our string values won't be synced anyway if we continue
                    
                    // The staff lists and filter description are rebuilt only when the assignment
                    // method, filter or staff was part of the update.
                    if (selectedStaffAssignmentMethod != null || updateAssignedStaffQualificationFilter || updateAssignedStaff) {
                        FormatStaffList(row, staffAssignmentInfoDataSet);
                    }

                    //And now update the activity/solution type/tracking description fields
                    if (activityId != null) {
                        row[TaskEntity.ActivityActivityId.ColumnName] = activityId;
                    }

                    if (activityDescription != null) {
                        row[TaskEntity.ActivityDescription.ColumnName] = activityDescription;
                    }
                    
                    if (trackingDescription != null) {
                        row[TaskEntity.TrackingDescriptionDescription.ColumnName] = trackingDescription;
                    }


                    row.EndEdit(); // In case UpdateRowValues is not executed after FormatStaffList sets them
                }
            }
        }

        /// <summary>
        /// Rewrites a task row's assigned staff id list and staff name list from its assignments,
        /// joining the entries with "; ". Each staff key is looked up in the query result, and
        /// staff not found there are left out. For example, staff keys 5 and 9 with ids "E5" and
        /// "E9" give "E5; E9".
        /// </summary>
        private static void FormatStaffList(DataRow row, DataSet infoDataSet) {
          string selectedStaffQualificationFilterDesc = null;
          using (TaskModel taskModel = new TaskModel(ServiceManager.CurrentDataService) { DataSourceRow = row }) {
            var staffListBldr = new StringBuilder();
            var staffIdListBldr = new StringBuilder();

            //Let's start by grabbing our staff filter description (filter could have gotten updated in an earlier iteration)
            if (taskModel.StaffQualificationsFilterKey != null) {
              // The filter table's schema is filled from the key column descriptor before
              // Rows.Find, which needs the table to have a primary key.
              FilterEntity.Instance.FillSchema(infoDataSet, FilterEntity.FilterKeyColumnDescriptor);
              DataRow filterRow = infoDataSet.Tables[FilterEntity.Instance.TableName].Rows.Find(taskModel.StaffQualificationsFilterKey.Value);
              if (filterRow != null) {
                selectedStaffQualificationFilterDesc = filterRow.Field<string>(FilterEntity.Description);

              }
            }

            //Concat our list/ids list, if any, adding commas as necessary
            var separator = string.Empty;
            // With no assignments, both lists end up as empty strings, which clears the columns.
            if (taskModel.StaffAssignments.Count > 0) {
              StaffEntity.Instance.FillSchema(infoDataSet, StaffEntity.StaffKeyColumnDescriptor);
              foreach (ScheduleItemAssignmentModel staffAssignment in taskModel.StaffAssignments) {
                DataRow staffRow = infoDataSet.Tables[StaffEntity.Instance.TableName].Rows.Find(staffAssignment.StaffKey);
                if (staffRow != null) {
                  staffIdListBldr.Append(separator);
                  staffIdListBldr.Append(staffRow.Field<string>(StaffEntity.StaffId));
                  staffListBldr.Append(separator);
                  staffListBldr.Append(staffRow.Field<string>(StaffEntity.Description));
                  separator = "; ";
                }
              }
            }

            //Finally update the row with formatted values
            row[TaskEntity.AssignedStaffIdList.ColumnName] = staffIdListBldr.ToString();
            row[TaskEntity.AssignedStaffList.ColumnName] = staffListBldr.ToString();
            // The filter description stays null when the task has no filter key or when the filter
            // was not in the query result.
            taskModel.StaffQualificationsFilterDescription = selectedStaffQualificationFilterDesc;
          }
        }

        /// <summary>
        /// Applies each update key to the task model. Known columns go through typed setters,
        /// custom field columns through UpdateCustomValues, and any other key is written straight
        /// into the row. An invalid assignment method does not stop the loop; it is written as a
        /// row error once all keys have been applied.
        /// </summary>
        internal static void UpdateRowValues(IDataService dataService, IDictionary newValues, TaskModel taskModel) {
            string errorAssignmentMethodUpdating = null;
            foreach (string key in newValues.Keys) {
                object value = newValues[key];
                if (key == TaskEntity.StaffKey.ColumnName) {
                    EditMultipleProjectsPresenter.UpdateAssignedStaffKeys(value, taskModel);
                } else if (key == TaskEntity.ActivityKey.ColumnName) {
                    int? activityKey = value as int?;
                    if (activityKey != null && !newValues.Contains(TaskEntity.Description.ColumnName)
                        //only auto-update description if: there is no new description AND the current description is different from the current activity description, but matches the pre-existing description of the activity (indicating that the task description has been automatically updated to match the activity description, but the activity has been updated since, tho not yet reflected in the task)
                        && Formatter.CurrentCulture.CompareInfo.Compare(taskModel.ActivityDescription, taskModel.Description) == 0) {
                        // A result that is not a string or is empty leaves the description
                        // unchanged.
                        string activityDesc = dataService.QueryScalar(Entities.Activity.Restrict(
                            Fields.ActivityKey == activityKey.Value).DropAllBut(
                                Fields.Description)) as string;
                        if (!string.IsNullOrEmpty(activityDesc)) {
                            taskModel.ActivityDescription = activityDesc;
                        }
                    }
                    //Set ActivityKey after setting desc so that we don't lose reference to previous activity to compare against
                    taskModel.ActivityKey = activityKey;
                } else if (key == TaskEntity.CompletionOrder.ColumnName) {
                    // A string value is rejected. Any other value goes through Convert.ToInt32,
                    // which rounds a decimal to the nearest integer with ties to even, so 2.5
                    // becomes 2 and 3.5 becomes 4.
                    if (value is string) {
                        throw new InvalidOperationException("Expecting some kind of numeric value (decimal or int)");
                    }
                    taskModel.CompletionOrder = Convert.ToInt32(value, Formatter.CurrentCulture);
                } else if (key == ScheduleItemEntity.StaffQualificationsFilterKey.ColumnName) {
                    taskModel.StaffQualificationsFilterKey = value as int?;
                } else if (key == ScheduleItemEntity.StaffAssignmentMethodKey.ColumnName) {
                    int? assignmentMethod = value as int?;
                    // A null here means the value was null or not an int, and that is recorded as
                    // an error.
                    if (assignmentMethod == null) {
                        // Should always be able to cast to a known 'StaffAssignmentMethod', but defensive coding R-U-US!
                        errorAssignmentMethodUpdating = StringFormatter.Format(SetupStrings.EditMultipleTaskPresenter_InvalidAssignmentMethodSelectedError, _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular);
                    } else {
                        taskModel.StaffAssignmentMethod = (StaffAssignmentMethod)assignmentMethod.Value;
                    }
                } else if (key == TaskEntity.TargetStartDate.ColumnName) {
                    // The entered date is converted to UTC using the task's all-day flag, and a
                    // value that is not a DateTime becomes null.
                    taskModel.TargetStartDateUtc = ScheduleItemDateInfo.ToUtc(value as DateTime?, taskModel.IsAllDayEvent);
                } else if (key == TaskEntity.TargetCompleteDate.ColumnName) {
                    taskModel.TargetCompleteDateUtc = ScheduleItemDateInfo.ToUtc(value as DateTime?, taskModel.IsAllDayEvent);
                } else if (key == TaskEntity.TrackingDescriptionKey.ColumnName) {
                    taskModel.TrackingDescriptionKey = value as int?;
                } else if (key == TaskEntity.ActualStartDate.ColumnName) {
                    taskModel.ActualStartDate = value as DateTime?;
                } else if (key == TaskEntity.ActualCompleteDate.ColumnName) {
                    taskModel.ActualCompleteDate = value as DateTime?;
                } else if (key == TaskEntity.SolutionTypeName.ColumnName) {
                  // A null value clears the solution type to an empty string. Any other value is
                  // stored as its ToString text.
                  if (value == null) {
                    taskModel.SolutionTypeName = string.Empty;
                  }
                  else {
                    taskModel.SolutionTypeName = value.ToString();
                  }
                } else if (key == ScheduleItemEntity.ReminderDateUtc.ColumnName) {
                    taskModel.ReminderDateUtc = value as DateTime?;
                }else if(key == TaskEntity.BudgetedHours.ColumnName) {
                    // These direct casts need a boxed decimal or bool of exactly that type. A null
                    // or a boxed int throws InvalidCastException or NullReferenceException.
                    taskModel.BudgetedHours = (decimal)value;
                }
                else if (key == TaskEntity.BudgetedAmount.ColumnName) {
                  taskModel.BudgetedAmount = (decimal) value;
                }
                else if (key == TaskEntity.BudgetedAmountIsCalculated.ColumnName) {
                  taskModel.BudgetedAmountIsCalculated = (bool)value;
                }
                else if (key == TaskEntity.RemainingHours.ColumnName) {
                  // Existing remaining entries are loaded before the new entry is added. The value
                  // must be a tuple of hours and text.
                  ScheduleItemBudgetRemainingEntryModel.LoadRemainingEntries(dataService, taskModel);
                  var remainingChange = (Tuple<decimal, string>) value;
                  taskModel.AddRemainingHoursEntry(remainingChange.Item1, remainingChange.Item2);
                }
                else if (ModelBaseWithCustomFields.IsCustomFieldColumn(key)) {
                    // Custom field keys are checked after the specific columns above and before
                    // comments, description and the fallback.
                    UpdateCustomValues(dataService, key, taskModel, value);
                }
                else if (key == TaskEntity.Comments.ColumnName) {
                  if (value == null) {
                    // A null comment is stored as an empty string.
                    value = string.Empty;
                  }
                  taskModel.Comments = value as string;
                }
                else if (key == TaskEntity.Description.ColumnName) {
                  taskModel.Description = value as string ?? string.Empty;
                }
                else {
                    // The key must name a column in the task row; otherwise the DataRow indexer
                    // throws ArgumentException.
                    taskModel.DataSourceRow[key] = value;
                }
            }
            if (errorAssignmentMethodUpdating != null) {
                // The error is written with an empty column name.
                taskModel.WriteError(string.Empty, errorAssignmentMethodUpdating);
            }
        }
        /// <summary>
        /// Removes the given record from the collection of records to be updated
        /// </summary>
        public void RemoveItem(object item) {
          // Items that are not TaskModels are ignored. The model's data is removed, and the model
          // is dropped from the list bound to the preview grid.
          TaskModel taskModel = item as TaskModel;
          if (taskModel != null) {
            taskModel.RemoveModelData();
            ((ModelList<TaskModel>)_view.PreviewDataSource).Remove(taskModel);
          }

        }

        #region private methods

        /// <summary>
        /// ProcessUpdates closes the form with OK only after a batch with no errors. Any other
        /// outcome, including a failed validation or a declined confirmation, makes this return
        /// false.
        /// </summary>
        private bool Save() {
            ProcessUpdates();
            if (_form.DialogResult == DialogResult.OK) {
                return true;
            }

            return false;
        }

        #region ShowHideColumns
        /// <summary>
        /// show / hide only the relevant columns
        /// </summary>
        private void ShowHideColumns(UltraGridBase grid) {
            // Hides every column, then shows the four identifying columns first, followed by one
            // or more columns for each selected update control, in the order the controls are
            // selected.
            UltraGridBand band = grid.DisplayLayout.Bands[0];

            foreach (UltraGridColumn col in band.Columns) {
                col.Hidden = true;
            }

            int position = 0;
            // Because they are always shown
            UltraGridColumn column = band.Columns["ProjectProjectNumber"];
            column.Hidden = false;
            column.Header.VisiblePosition = position++;

            column = band.Columns["CompletionOrder"];
            column.Hidden = false;
            column.Header.VisiblePosition = position++;

            column = band.Columns["ActivityActivityId"];
            column.Hidden = false;
            column.Header.VisiblePosition = position++;

            column = band.Columns["AssignedStaffIdList"];
            column.Hidden = false;
            column.Header.VisiblePosition = position++;

            // Each selected control's field item decides which grid column to show. The four fixed
            // columns are skipped because they are already visible.
            foreach(MultipleUpdateFieldControl updateControl in _view.UpdateControl.SelectedUpdateControls) {
              if (updateControl.EditControl != null) {
                FieldItem fieldItem = updateControl.EditControl.Tag as FieldItem;
                if (fieldItem != null && fieldItem.ColumnName != TaskEntity.ProjectProjectNumber.ColumnName
                    && fieldItem.ColumnName != TaskEntity.CompletionOrder.ColumnName
                    && fieldItem.ColumnName != TaskEntity.ActivityKey.ColumnName
                    && fieldItem.ColumnName != ScheduleItemAssignmentEntity.StaffKey.ColumnName) {
                  if (fieldItem.ColumnName == ScheduleItemEntity.StaffAssignmentMethodKey.ColumnName) {
                    column = band.Columns["StaffAssignmentMethod"];
                  }
                  else if (fieldItem.ColumnName == ScheduleItemEntity.StaffQualificationsFilterKey.ColumnName) {
                    column = band.Columns["StaffQualificationsFilterDescription"];
                  }
                  else if (fieldItem.ColumnName == ScheduleItemEntity.ReminderDateUtc.ColumnName) {
                    // A reminder reveals both the Reminder and ReminderDateUtc columns, each with
                    // its own caption. The continue skips the shared code at the end of the loop.
                    column = band.Columns["Reminder"];
                    column.Header.Caption = fieldItem.DisplayName;
                    column.Hidden = false;
                    column.Header.VisiblePosition = position++;

                    column = band.Columns["ReminderDateUtc"];
                    column.Hidden = false;
                    column.Header.VisiblePosition = position++;
                    column.Header.Caption = SetupStrings.EditMultipleTaskPresenter_ReminderDateColumnHeader;
                    continue;
                  }
                  else if (fieldItem.ColumnName == TaskEntity.TrackingDescriptionKey.ColumnName) {
                    column = band.Columns["TrackingDescriptionDescription"];
                  }
                  else if (fieldItem.ColumnName == TaskEntity.SolutionTypeName.ColumnName) {
                    // A solution type reveals the solution, completion event and target columns,
                    // each captioned from the task table.
                    var uiCultureInfo = Formatter.CurrentUICulture;
                    column = band.Columns["SolutionTypeName"];
                    column.Hidden = false;
                    column.Header.VisiblePosition = position++;
                    column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCultureInfo, TaskEntity._TableName, TaskEntity.SolutionTypeName.ColumnName);

                    column = band.Columns["CompletionEvent"];
                    column.Hidden = false;
                    column.Header.VisiblePosition = position++;
                    column.Header.Caption =  DesktopEntityExtensions.GetCaption(uiCultureInfo, TaskEntity._TableName, TaskEntity.CompletionEvent.ColumnName);

                    column = band.Columns["Target"];
                    column.Hidden = false;
                    column.Header.VisiblePosition = position++;
                    column.Header.Caption = DesktopEntityExtensions.GetCaption(uiCultureInfo, TaskEntity._TableName, TaskEntity.Target.ColumnName);
                    continue;
                  }
                  else if (fieldItem.ColumnName == TaskEntity.TargetStartDate.ColumnName) {
                    column = band.Columns["TargetStartDateUtc"];
                  }
                  else if (fieldItem.ColumnName == TaskEntity.TargetCompleteDate.ColumnName) {
                    column = band.Columns["TargetCompleteDateUtc"];
                  }
                  else if (fieldItem.ColumnName == TaskEntity.ActualStartDate.ColumnName) {
                    column = band.Columns["ActualStartDate"];
                  }
                  else if (fieldItem.ColumnName == TaskEntity.ActualCompleteDate.ColumnName) {
                    column = band.Columns["ActualCompleteDate"];
                  }
                  else if (fieldItem.ColumnName == TaskEntity.Comments.ColumnName) {
                    column = band.Columns["Comments"];
                  }
                  else if (fieldItem.ColumnName == TaskEntity.BudgetedHours.ColumnName) {
                    column = band.Columns["BudgetedHours"];
                  }
                  else if (fieldItem.ColumnName == TaskEntity.BudgetedAmount.ColumnName)
                  {
                    // The budgeted amount field reveals the calculate-automatically flag column
                    // and the amount column, each with a fixed caption.
                    column = band.Columns["BudgetedAmountIsCalculated"];
                    column.Hidden = false;
                    column.Header.Caption = SetupStrings.EditMultipleTaskPresenter_CalculateAutomaticallyColumnHeader;
                    column.Header.VisiblePosition = position++;

                    column = band.Columns["BudgetedAmount"];
                    column.Hidden = false;
                    column.Header.Caption = SetupStrings.EditMultipleTaskPresenter_BudgetedAmountColumnHeader;
                    column.Header.VisiblePosition = position++;
                    continue;
                  }
                  else if (fieldItem.ColumnName == TaskEntity.RemainingHours.ColumnName) {
                    column = band.Columns["RemainingHours"];
                  }
                  else {
                    // Any other field, including custom fields, is shown in the grid column that
                    // has the same name as the field's column.
                    column = band.Columns[fieldItem.ColumnName];
                  }
                    // Shared by the branches that picked a single column. The column is shown with
                    // the field item's display name and placed next in order.
                    column.Hidden = false;
                    column.Header.Caption = fieldItem.DisplayName;
                    column.Header.VisiblePosition = position++;
                  }
                }
            }
        }
        #endregion ShowHideColumns

        /// <summary>
        /// Sets captions from glossary terms, assigns editors and numeric calculators, and sets up
        /// the custom field columns. Called from InitializeLayout before ShowHideColumns.
        /// </summary>
        private void SetupGridColumns(UltraGridBase grid) {
          GlossaryTerm itemProjectTerm = _glossaryTerms.GetGlossaryTerm(CustomTerm.Project);
          GlossaryTerm activityTerm = _glossaryTerms.GetGlossaryTerm(CustomTerm.Activity);
          var staffTerm = _glossaryTerms.GetGlossaryTerm(CustomTerm.Staff);
          var taskTerm = _glossaryTerms.GetGlossaryTerm(CustomTerm.TaskItem);

          UltraGridBand band = grid.DisplayLayout.Bands[0];
          UltraGridColumn column = band.Columns["ProjectProjectNumber"];
          column.Header.Caption = StringFormatter.Format(SetupStrings.EditMultipleTaskPresenter_ProjectNumberColumnHeader, itemProjectTerm.Singular);
          column = band.Columns["CompletionOrder"];
          column.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, TaskEntity._TableName, TaskEntity.CompletionOrder.ColumnName);
          column = band.Columns["ActivityActivityId"];
          column.Header.Caption = activityTerm.Singular;
          column = band.Columns["AssignedStaffIdList"];
          column.Header.Caption = StringFormatter.Format(SetupStrings.EditMultipleTaskPresenter_AssignedStaffFieldItem, taskTerm.Singular, staffTerm.Singular);
          column = band.Columns["StaffAssignmentMethod"];
          // The shared read-only editor displays the assignment method through its data filter.
          column.EditorComponent = _staffAssignmentMethodEditor;
          column = band.Columns["ReminderDateUtc"];
          column.Width = 150;

          column = band.Columns["SolutionTypeName"];
          column.EditorComponent = new UltraTextEditor { DataFilter = new SolutionDataFilter() };

          // Budgeted and remaining hours use the hours calculator with the schedule item's
          // budgeted-hours scale and a minimum of 0. Budgeted amount uses the default calculator.
          GridEffects.SetColumnCalculator(band.Columns["BudgetedHours"], ImpliedDecimalType.Hours, decimalDigits: ScheduleItemEntity.BudgetedHours.Scale, minValue: 0);
          GridEffects.SetColumnCalculator(band.Columns["BudgetedAmount"], ImpliedDecimalType.Default);
          GridEffects.SetColumnCalculator(band.Columns["RemainingHours"], ImpliedDecimalType.Hours, decimalDigits: ScheduleItemEntity.BudgetedHours.Scale, minValue: 0);

          // Set up columns exactly like those on the right had sides
          SetupCustomFieldGridColumns(_taskDataSet, band);
        }

        #endregion private methods
        
        #region event handlers
        void EditMultipleUpdateForm_FormClosing(object sender, FormClosingEventArgs e) {
            if (!e.Cancel) {
                // NOTE: Since this error may be visible to the user before the
                // error handling occurs, we want to clear them here. This is a
                // completely reasonable place to do such an operation. Otherwise,
                // while the user still sees the results of the batch update, they
                // may have errors which no longer representative of the errors
                // that exist in validation. We don't want to do this in Save, as
                // it is referenced elsewhere and the error errors may need to be
                // seen in context
                DataSetTools.ClearErrors(_taskDataSet);
            }
        }

        /// <summary>
        /// Cancelling the Saving event keeps the dialog open whenever Save returns false.
        /// </summary>
        void EditMultipleUpdateForm_Saving(object sender, CancelEventArgs e) {
            e.Cancel = !this.Save();
        }
        
        /// <summary>
        /// Refreshes the display of edit controls.
        /// </summary>
        void UpdateControl_Changed(object sender, EventArgs e) {
            // Skipped until the grid has a data source, because ShowHideColumns needs the band's
            // columns.
            if (_view.PreviewGrid.DataSource != null) {
                ShowHideColumns(_view.PreviewGrid);
            }
        }

        /// <summary>
        /// Runs when the grid builds its layout. It uses a single band, no add-new row,
        /// edit-on-click and no cell selection, then sets the column setup before the column
        /// visibility.
        /// </summary>
        void PreviewGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e) {
            UltraGrid previewGrid = (UltraGrid)sender;
            if (previewGrid.DataSource == null) {
                return;
            }
            previewGrid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
            previewGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            previewGrid.DisplayLayout.Override.CellClickAction = CellClickAction.EditAndSelectText;
            previewGrid.DisplayLayout.Override.SelectTypeCell = SelectType.None;


            SetupGridColumns(previewGrid);

            ShowHideColumns(previewGrid);

        }
        #endregion event handlers
    }
}
