/*
 * Provides a WinForms screen that edits one task and the schedule item behind it. The host first
 * calls BindData with a shared DataSet, then sets TaskKey (or calls AddNewTask). That copies the
 * task's rows into a private TaskSetupFacade and wraps the first task row in a TaskModel, which
 * every editor binds to. Edits stay in that local copy until SaveChanges validates it, raises
 * Saving, merges it back into the shared set and raises Save. UndoChanges cancels pending edits
 * and removes rows that AddNewTask created. Dirty state follows the facade's IsDirtyChanged, and
 * most code that writes defaults turns IsDirtySuspended on around its writes.
 */
using System;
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
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Reflection;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinSchedule;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Setup screen for one task. Whether it is read-only depends on the caller's ReadOnly flag and
    /// on a cached office-role check made at bind time. Budget fields are bound only when the user
    /// holds the AccBudget role. Links and history are loaded lazily, the first time their tab is
    /// selected.
    /// </summary>
    [ZenlelixHelp("Setup\\Project")]
    public class TaskSetupScreen : ApplicationScreenBase
    {
        #region Private Fields

        /// <summary>
        /// Read-only flag set by the caller. The flag that takes effect is ReadOnlyResolved, which
        /// also looks at _hasMultipleOfficeRoleCache.
        /// </summary>
        private bool _readOnly;
        /// <summary>
        /// Key of the task being edited. The TaskKey setter compares by value and rebinds only when
        /// the key changes; SaveChanges writes this field directly so that no rebind happens.
        /// </summary>
        private object _taskKey;
        private bool _hideExtraButtons;
        /// <summary>
        /// Budgeted amount captured when the editor gains focus. Validated compares against it to
        /// tell whether the user typed an override.
        /// </summary>
        private decimal? _previousBudgetedAmount;
        /// <summary>
        /// Set by Validating when the budgeted amount editor was emptied. Validated reads it and
        /// then always resets it to false.
        /// </summary>
        private bool _nullBudgetedAmount;
        /// <summary>
        /// Budgeted hours captured on Enter and compared with object Equals on Validated, so a
        /// change between boxed null and a number also counts as a change.
        /// </summary>
        private object _previousBudgetedHours;
        /// <summary>
        /// Image shown on the remaining-hours button in place of text once the task has
        /// remaining-hours entries.
        /// </summary>
        private readonly Image _remainingButtonImage = Images.Loader.LoadImage("CustomFormatStandardModified", ResourceLoader.ImageTypes.Default);

        private IContainer components;

        /// <summary>
        /// Stays null in the Visual Studio designer, so any code that calls into it must not run at
        /// design time.
        /// </summary>
        private readonly IDataService _dataService;
        /// <summary>
        /// Row that AddNewTask appended to the shared task table. It stays non-null until a save
        /// succeeds or UndoChanges clears it, and it also marks the screen as editing a new task.
        /// </summary>
        private DataRow _addedRow;
        /// <summary>
        /// Private copy of the task's rows that the editors work on. It is created lazily on the
        /// first bind, subscribed to for dirty changes, and disposed in Dispose.
        /// </summary>
        private TaskSetupFacade _localDataSource;
        /// <summary>
        /// Model over _localCurrentDataRow. It is rebuilt on every bind, so anything bound to an
        /// older instance must be rebound.
        /// </summary>
        private TaskModel _taskModel;
        /// <summary>
        /// First task row of the local copy, or null when the filter matched no task.
        /// </summary>
        private DataRow _localCurrentDataRow;
        /// <summary>
        /// Shared data set passed to BindData. AddNewTask writes into it, SaveChanges merges into
        /// it, and UndoChanges deletes from it.
        /// </summary>
        private DataSet _dataSource;
        private string _dataMember;
        private PracticeErrorProvider _errorProvider;
        private Panel _bottomPanel;
        private Button _cancelButton;
        private Button _okButton;
        private Panel _topPanel;
        private DropDownCalendar _actualCompleteDateDropDownCalendar;
        private DropDownCalendar _actualStartDateDropDownCalendar;
        private CaptionLabel _actualCompleteDateLabel;
        private CaptionLabel _actualStartDateLabel;
        private CaptionHeaderLabel _actualDatesHeaderLabel;
        private CaptionHeaderLabel _taskInfoHeaderLabel;
        private UltraTextEditor _orderUltraTextEditor;
        private CaptionLabel _orderLabel;
        private TrackingDescriptionSearchTextBox _trackingDropDownList;
        private CaptionLabel _trackingLabel;
        private ActivitySearchTextBox _activitySearchTextBox;
        private CaptionLabel _activityLabel;
        private UltraTextEditor _commentUltraTextEditor;
        private CaptionHeaderLabel _commentHeaderLabel;
        private DateTimeComboBox _targetCompleteDateDropDownCalendar;
        private DateTimeComboBox _targetStartDateDropDownCalendar;
        private CaptionLabel _completeTargetDateLabel;
        private CaptionLabel _startTargetDateLabel;
        private CaptionHeaderLabel _targetDatesHeaderLabel;
        private Panel _solutionPanel;
        private SolutionControl _solutionControl;
        private CaptionHeaderLabel _solutionHeaderLabel;
        private CaptionLabel _actualLabel;
        private CaptionLabel _budgetedLabel;
        private SmartCalculatorDropDown _actualAmountCurrencyEditor;
        private SmartCalculatorDropDown _actualHoursDropDownCalculator;
        private CaptionLabel _budgetedHoursLabel;
        private SmartCalculatorDropDown _budgetedHoursDropDownCalculator;
        private SmartCalculatorDropDown _budgetedAmountCurrencyEditor;
        private CaptionLabel _budgetedAmountLabel;
        private CaptionHeaderLabel _budgetInfoHeaderLabel;
        private CaptionHeaderLabel _identificationHeaderLabel;
        private Panel _assignedPanel;
        private CaptionHeaderLabel _assignedHeaderLabel;
        private AssignmentView _assignmentView;
        private CaptionLabel _percentCompleteLabel;
        private TabControl _taskTabControl;
        private TabPage _mainTabPage;
        private TabPage _customFieldsTabPage;
        private CustomValueGrid _customValueGrid;
        private LinkedMultiSelectionControl _assignedStaffControl;
        private DateTimeComboBox _reminderDateTimeControl;
        private CaptionUltraCheckEditor _reminderCheckBox;
        private CaptionLabel _clientLabel;
        private CaptionLabel _projectLabel;
        private UltraTextEditor _clientTextbox;
        private UltraTextEditor _projectTextBox;
        private TabPage _linksTabPage;
        private LinksControl _linksControl;
        private CaptionUltraCheckEditor _calculateAmountUltraCheckEditor;
        private CaptionLabel _remainingLabel;
        private Button _remainingHoursButton;
        private SmartCalculatorDropDown _remainingHoursCalculatorDropDown;
        private ToolTip _toolTip;
        private BindingSource _bindingSource;
        private OverridableControlContextMenu _budgetedAmountContextMenu;
        /// <summary>
        /// Kept only when the budget privilege bound the remaining-hours editor. While it is null,
        /// UpdateRemainingHoursControls does nothing.
        /// </summary>
        private Binding _remainingHoursBinding;
        private Button _scheduleButton;
        private Button _editProjectButton;
        private TableLayoutPanel _tableLayoutPanel;
        private FlowLayoutPanel _rightButtonsFlowLayoutPanel;
        private FlowLayoutPanel _leftButtonsFlowLayoutPanel;
        private CaptionLabel _descriptionLabel;
        private UltraTextEditor _descriptionTextBox;
        private TabPage _historyTabPage;
        private HistoryGridControl _historyGridControl;
        /// <summary>
        /// Activity description as it was before the user changed the activity. It lets the screen
        /// tell whether the task description still mirrors the activity.
        /// </summary>
        private string _activityOldValue = string.Empty;
        /// <summary>
        /// Result of the office-role edit check. It starts true so the screen is editable before
        /// the first bind; false forces read-only through ReadOnlyResolved.
        /// </summary>
        private bool _hasMultipleOfficeRoleCache = true;

        #endregion

        #region Public Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TaskSetupScreen"/> class.
        /// </summary>
        public TaskSetupScreen()
        {
            // The data service is fetched only outside the designer; inside it _dataService
            // remains null.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                _dataService = ServiceManager.CurrentDataService;
            }

            InitializeComponent();

            // Each calculator's decimal digits come from the scale of its schema column, so the
            // editors round the same way the stored values do.
            _budgetedHoursDropDownCalculator.DecimalDigits = ScheduleItemEntity.BudgetedHours.Scale;
            _actualHoursDropDownCalculator.DecimalDigits = ScheduleItemEntity.PostedActualHours.Scale;
            _remainingHoursCalculatorDropDown.DecimalDigits = ScheduleItemEntity.RemainingHours.Scale;
            _descriptionTextBox.MaxLength = TaskEntity.Description.Precision;
            _descriptionTextBox.MaxLength = ScheduleItemEntity.Description.Precision;

            // Enter inserts a line break in the comment box only when the user preference does not
            // treat Enter as Tab.
            _commentUltraTextEditor.AcceptsReturn = !UserPreferences.Instance.EnterAsTab;
            // The check box is set before its CheckedChanged handler is attached, so this initial
            // value does not trigger a forced recalculation.
            _calculateAmountUltraCheckEditor.Checked = true;
            _calculateAmountUltraCheckEditor.CheckedChanged += _calculateAutomaticallyUltraCheckEditor_CheckedChanged;

            // Once the staff assignment view validates, the budgeted amount is recalculated,
            // because assigned staff feed the calculation.
            _assignmentView.Validated += _assignmentView_Validated;

            if (!ZenlelixEnvironment.InVisualStudio)
            {
                // The lambda reads the check box each time it is called, so the context menu
                // treats the amount as overridden exactly while automatic calculation is off.
                _budgetedAmountContextMenu.ValueIsOverridden = () => !_calculateAmountUltraCheckEditor.Checked;
            }

            _assignedStaffControl.OnTheFlyStrings = new StaffOnTheFlyStrings();
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised by OnSave only when the staff and error-provider checks pass. A handler that sets
        /// Cancel makes SaveChanges copy row errors back into the local set and return false.
        /// </summary>
        [Category("Action")]
        public event CancelEventHandler Save;

        /// <summary>
        /// Raised before the local copy is merged into the shared set. Cancelling it makes
        /// SaveChanges return false, leaves the shared set untouched and shows no prompt.
        /// </summary>
        [Category("Action")]
        public event CancelEventHandler Saving;

        /// <summary>
        /// Raised first in UndoChanges. Cancelling it leaves all edits and any added rows in place.
        /// </summary>
        [Category("Action")]
        public event CancelEventHandler Undo;

        #endregion

        #region Public Properties

        /// <summary>
        /// Setting a different value reapplies read-only state to every editor. Setting the same
        /// value does nothing.
        /// </summary>
        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;
                    OnReadOnlyChanged();
                }
            }
        }

        /// <summary>
        /// Setting a new key rebinds the whole screen through OnTaskKeyChanged. BindData must be
        /// called first, or the setter throws ApplicationException.
        /// </summary>
        [DefaultValue(0), Browsable(false)]
        public object TaskKey
        {
            get { return _taskKey; }
            set
            {
                // This compares values, so a newly boxed key with the same number does not
                // trigger a rebind.
                if (!Equals(value, _taskKey))
                {
                    _taskKey = value;
                    OnTaskKeyChanged();
                }
            }
        }

        /// <summary>
        /// Gets the data source.
        /// </summary>
        /// <value>The data source.</value>
        public object DataSource
        {
            // Returns the shared set from BindData, not the local copy being edited.
            get { return _dataSource; }
        }

        /// <summary>
        /// Set to true by the schedule and edit-project buttons after a successful save. Hosts read
        /// it after the dialog closes.
        /// </summary>
        [DefaultValue(false)]
        public bool OpenAfterClose { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds the new task.
        /// </summary>
        /// <returns></returns>
        public object AddNewTask()
        {
            // The binding manager over the shared set decides where AddNew puts the row. A
            // negative Position afterwards means nothing was added, and the method then returns
            // the current TaskKey unchanged.
            BindingManagerBase taskManager = BindingContext[_dataSource, _dataMember];

            taskManager.AddNew();

            if (taskManager.Position >= 0)
            {
                // Custom field definitions for the task table are fetched from the data service
                // only when the shared set has none yet, so repeated adds do not merge them again.
                DataTable customFieldTable = _dataSource.Tables[CustomFieldEntity.Instance.TableName];
                if (customFieldTable != null && customFieldTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", CustomFieldEntity.TableInformationKey, TableInfo.Task.TableInformationKey)).Length == 0)
                {
                    customFieldTable.DataSet.Merge(ServiceManager.CurrentDataService.GetByKey(CustomFieldEntity.Instance.TableName, null, CustomFieldEntity.TableInformationKey, TableInfo.Task.TableInformationKey));
                }

                // A schedule item row with a freshly allocated key is added first. The new task
                // row then stores that key, and UndoChanges later finds this row as the task's
                // parent.
                DataTable scheduleItemTable = _dataSource.Tables[ScheduleItemEntity.Instance.TableName];
                DataRow scheduleItemRow = scheduleItemTable.NewRow();
                int scheduleItemKey = _dataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);
                scheduleItemRow[ScheduleItemEntity.ScheduleItemKey] = scheduleItemKey;
                // The type key and the all-day flag are fixed values that every task created here
                // receives.
                scheduleItemRow[ScheduleItemEntity.ScheduleItemTypeKey] = 2;
                scheduleItemRow[ScheduleItemEntity.IsAllDayEvent] = true;
                scheduleItemTable.Rows.Add(scheduleItemRow);

                _addedRow = ((DataRowView)taskManager.Current).Row;
                // The completion order is one past the highest order among tasks of the same
                // project; GetNextTaskCompletionOrder shows a worked example.
                _addedRow[TaskEntity.CompletionOrder] = GetNextTaskCompletionOrder(_addedRow[TaskEntity.ProjectKey]);
                // Starting solution type. When a project row and a model exist it is overwritten
                // below from the project.
                _addedRow[TaskEntity.SolutionTypeName] = "Other";
                _addedRow[TaskEntity.ScheduleItemKey] = scheduleItemKey;

                // The project is found through the task-to-project relation. Without it the
                // project and client text fields stay unset and no dates are copied.
                DataRow projectRow = _addedRow.GetParentRow("FK_Task__Project");
                if (projectRow != null)
                {
                    _addedRow[TaskEntity.ProjectDescription] = projectRow[ProjectEntity.Description] as string;
                    _addedRow[TaskEntity.ProjectTemplateProjectTemplateId] = projectRow[ProjectEntity.ProjectTemplateProjectTemplateId] as string;
                    _addedRow[TaskEntity.ProjectProjectNumber] = projectRow[ProjectEntity.ProjectNumber];
                    _addedRow[TaskEntity.GalsaVelscription] = projectRow[ProjectEntity.EngagementClientGalsaVelscription] as string;
                }
                // Ending the edit commits the pending row into the table, so the key filter in
                // OnBindingChanged can find it when TaskKey is set next.
                taskManager.EndCurrentEdit();

                // Assigning the property rather than the field triggers the rebind that creates
                // _taskModel from the local copy.
                TaskKey = _addedRow[TaskEntity.TaskKey];

                if (_taskModel != null)
                {
                    // The previous suspension state is saved and restored in finally, so the
                    // defaults below do not mark a brand-new task dirty, and nesting inside
                    // another suspension stays intact.
                    bool suspend = _localDataSource.IsDirtySuspended;
                    try
                    {
                        _localDataSource.IsDirtySuspended = true;

                        // Fixed default tracking description and priority keys for new tasks.
                        _taskModel.TrackingDescriptionKey = 1000;
                        _taskModel.PriorityKey = 999;

                        if (projectRow != null)
                        {
                            // Project dates are copied with their kind changed to UTC, matching
                            // the model's UTC target date properties.
                            _taskModel.TargetStartDateUtc = DateTimeTools.ChangeKind(projectRow[ProjectEntity.TargetStartDate] as DateTime?, DateTimeKind.Utc);
                            _taskModel.TargetCompleteDateUtc = DateTimeTools.ChangeKind(projectRow[ProjectEntity.TargetCompleteDate] as DateTime?, DateTimeKind.Utc);
                            _taskModel.CurrentDueDate = DateTimeTools.ChangeKind(projectRow[ProjectEntity.CurrentDueDate] as DateTime?, DateTimeKind.Utc);
                            _taskModel.ClientKey = projectRow[ProjectEntity.EngagementClientKey] as int?;
                            _taskModel.EngagementKey = projectRow[ProjectEntity.EngagementKey] as int?;

                            _taskModel.SolutionTypeName = projectRow[ProjectEntity.SolutionTypeName] as string;
                            // The solution control is updated directly as well as through the
                            // model, so it shows the project's values at once.
                            _solutionControl.SolutionTypeName = _taskModel.SolutionTypeName;
                            _taskModel.Target = projectRow[ProjectEntity.Target] as string;
                            _solutionControl.Target = _taskModel.Target;
                            _taskModel.CompletionEvent = projectRow[ProjectEntity.CompletionEvent] as string;
                            _solutionControl.CompletionEvent = _taskModel.CompletionEvent;
                        }
                    }
                    finally
                    {
                        _localDataSource.IsDirtySuspended = suspend;
                    }
                }
            }
            return TaskKey;
        }

        /// <summary>
        /// Cancels the current edit.
        /// </summary>
        public void CancelCurrentEdit()
        {
            // Pending edits are cancelled only when a local copy exists. Both the task list
            // manager and the model manager are cancelled, and dirty is cleared in every case.
            if (_localDataSource != null)
            {
                BindingContext[_localDataSource, "Task"].CancelCurrentEdit();
                BindingContext[_taskModel].CancelCurrentEdit();
            }
            SetDirty(false);
        }

        /// <summary>
        /// Ends the current edit.
        /// </summary>
        public void EndCurrentEdit()
        {
            // Commits pending edits on both binding managers when a local copy exists, then always
            // clears the dirty flag.
            if (_localDataSource != null)
            {
                BindingContext[_localDataSource, "Task"].EndCurrentEdit();
                BindingContext[_taskModel].EndCurrentEdit();
            }
            SetDirty(false);
        }

        /// <summary>
        /// Saves the changes.
        /// </summary>
        /// <returns></returns>
        public virtual bool SaveChanges()
        {
            // Cached model text and the staff assignment description are pushed into the row
            // before validation, so the validators and the merge see them.
            UpdateTextFields();

            //Remove the recorded reminder events of the task's schedule item
            if (_dataSource.Tables[ScheduleItemReminderRecordedEventEntity.Instance.TableName] != null)
            {
                // The filter uses the model's schedule item key. Matching recorded reminder events
                // are deleted from the shared set, not from the local copy.
                string expression = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ScheduleItemEntity.ScheduleItemKey, _taskModel.ScheduleItemKey);
                DataRow[] rows = _dataSource.Tables[ScheduleItemReminderRecordedEventEntity.Instance.TableName].Select(expression);
                for (int i = 0; i < rows.Length; i++)
                {
                    rows[i].Delete();
                }
            }

            // Controls' pending values are committed to the model and row before any validation
            // runs.
            EndCurrentEdit();

            // Errors from earlier attempts are cleared in both sets, so only errors raised by this
            // attempt remain.
            DataSetTools.ClearErrors(_dataSource);
            DataSetTools.ClearErrors(_localDataSource);

            bool isDataValid = true;

            // The bool &= operator evaluates both operands, so all three validators run and mark
            // their rows even after one has failed.
            isDataValid &= new Task(_localDataSource, _dataService).DataValidation();
            isDataValid &= new ScheduleItem(_localDataSource, _dataService).DataValidation();
            isDataValid &= new ScheduleItemAssignment(_localDataSource, _dataService).DataValidation();

            if (isDataValid)
            {
                // If the assignment-removal check returns false, the save stops here with no
                // prompt.
                if (!ScheduleItemUtilities.CheckRemoveScheduleEntryOnAssignmentRemoval(this, _taskModel.ScheduleItemModel, null))
                {
                    return false;
                }

                // Saving is raised after validation but before anything reaches the shared set, so
                // a cancelling handler leaves the shared set unchanged.
                var saving = new CancelEventArgs(false);
                OnSaving(saving);
                if (saving.Cancel)
                {
                    return false;
                }

                DataRow taskRow = _localCurrentDataRow;
                // Called with the current task row and both sets just before the merge.
                ProjectSetupScreen.RemoveDeleteTaskData(taskRow, _dataSource, _localDataSource);

                // Local changes flow back into the shared set here. They stay there even if Save
                // is cancelled next.
                _dataSource.Merge(_localDataSource);

                var saved = new CancelEventArgs(false);
                // OnSave runs the control-level checks and then the Save handlers. Either can
                // cancel.
                OnSave(saved);
                if (!saved.Cancel)
                {
                    SetDirty(false);

                    // For a task created by AddNewTask, the key is re-read from the last row of
                    // the shared task table and stored in the field, which skips the rebind the
                    // property setter would cause.
                    if (_addedRow != null)
                    {
                        DataTable taskTable = _dataSource.Tables[TaskEntity.Instance.TableName];
                        if (taskTable != null && taskTable.Rows.Count > 0)
                        {
                            _taskKey = taskTable.Rows[taskTable.Rows.Count - 1][TaskEntity.TaskKey];
                        }
                        _addedRow = null;
                    }
                    return true;
                }

                // On a cancelled Save, row errors from the shared set are copied back into the
                // local copy, so the bound error provider can show them.
                DataSetTools.CopyErrors(_dataSource, _localDataSource, DataSetTools.CopyRowErrors, _dataService.LanguageProvider.Language);
            }

            // This point is reached after failed validation or a cancelled Save. Controls are
            // refreshed so the new errors become visible before the prompt.
            _assignedStaffControl.RefreshData();
            _errorProvider.UpdateBinding();
            _assignmentView.UpdateBinding();

            // A message box is shown only when the prompt text is non-empty.
            string prompt = OnGetSaveFailurePrompt();
            if (prompt.Length > 0)
            {
                MessageBox.Show(this, prompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            return false;
        }

        /// <summary>
        /// Pushes cached model data and assignment text into the data row; SaveChanges calls it
        /// before it validates.
        /// </summary>
        private void UpdateTextFields()
        {
            TaskModel.UpdateCachedData();
            UpdateAssignmentData();
        }

        /// <summary>
        /// Returns false only when an Undo handler cancels. Otherwise edits are cancelled and the
        /// dirty flag is cleared.
        /// </summary>
        public virtual bool UndoChanges()
        {
            var undo = new CancelEventArgs();
            OnUndo(undo);
            if (undo.Cancel)
            {
                return false;
            }

            CancelCurrentEdit();

            // Only a row from AddNewTask that is still in Added state is removed. Deleting a row
            // in Added state takes it out of its table instead of marking it deleted.
            if (_addedRow != null && _addedRow.RowState == DataRowState.Added)
            {
                // The parent schedule item row is looked up before the task row is deleted, while
                // the task row's relation values can still be read.
                DataRow scheduleItemRow = _addedRow.GetParentRow("FK_Task__Schedule_Item");
                _addedRow.Delete();
                if (scheduleItemRow != null)
                {
                    scheduleItemRow.Delete();
                }
            }
            _addedRow = null;

            SetDirty(false);

            return true;
        }

        /// <summary>
        /// Only stores the set and member name; nothing is rebound here. TaskKey must be set
        /// afterwards to load a task.
        /// </summary>
        public void BindData(DataSet dataSource, string dataMember)
        {
            if (dataSource == null)
            {
                throw new ArgumentNullException("dataSource");
            }

            _dataMember = dataMember;
            _dataSource = dataSource;
        }

        #endregion

        #region UI Event Handling

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The runtime setup below is skipped whenever any parent is in design mode.
            if (!ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
            {
                // Focus and qualification visibility are queued with BeginInvoke, so they run
                // after loading finishes and the controls exist.
                BeginInvoke(new MethodInvoker(_activitySearchTextBox.Select));
                BeginInvoke(new MethodInvoker(() =>
                {
                    if (_taskModel != null)
                    {
                        // Qualifications are shown when staff management is licensed, when the
                        // task has a qualification filter, or when it uses the work queue method.
                        _assignmentView.QualificationsVisible = _dataService.License.IsStaffManagementEnabled || _taskModel.StaffQualificationsFilterKey.HasValue || _taskModel.IsWorkQueueMethod;
                    }
                }));

                Form form = FindForm();

                if (form != null)
                {
                    // Escape and Enter on the hosting form are mapped to this screen's Cancel and
                    // OK buttons.
                    form.CancelButton = _cancelButton;
                    form.AcceptButton = _okButton;
                }

                PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;

                UpdateExtraButtonsVisibility();

                // Tabs the user may not view are removed from the tab control, and they stay
                // removed for the lifetime of the screen.
                if (!privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Links_View))
                {
                    _taskTabControl.TabPages.Remove(_linksTabPage);
                }
                if (!privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_CustFields_View))
                {
                    _taskTabControl.TabPages.Remove(_customFieldsTabPage);
                }

                _taskTabControl.SelectedIndex = 0;

                _errorProvider.UpdateBinding();
                SetDirty(false);
                OnReadOnlyChanged();

                // Menu texts are lambdas, so the glossary task term is read each time a menu is
                // built rather than once at load.
                _customValueGrid.AddMenuItemText = () => StringFormatter.Format(SetupStrings.TaskSetupScreen_AddTaskCustomFieldMenuItemText, new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task, null, null).Singular });
                _customValueGrid.EditMenuItemText = () => StringFormatter.Format(SetupStrings.TaskSetupScreen_EditTaskCustomFieldMenuItemText, new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task, null, null).Singular });
                _customValueGrid.DeleteMenuItemText = () => StringFormatter.Format(SetupStrings.TaskSetupScreen_DeleteTaskCustomFieldMenuItemText, new[] { GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task, null, null).Singular });

                _customValueGrid.OwnerTableName = TaskEntity.Instance.TableName;
                _customValueGrid.EnableOnTheFlyEditing = true;

                // Errors already present in the local copy are reported after loading completes,
                // using the same prompt logic as a failed save.
                if (_localDataSource != null && _localDataSource.HasErrors)
                {
                    BeginInvoke(new MethodInvoker(() => ProjectSetupScreen.DisplayErrorPrompt(FindForm(), GetErrorPrompt)));
                }
            }
        }

        /// <summary>
        /// The schedule button needs all three of: buttons not hidden, staff management licensed,
        /// and the manage-staff role. The edit-project button depends only on HideExtraButtons.
        /// </summary>
        private void UpdateExtraButtonsVisibility()
        {
            _scheduleButton.Visible = !HideExtraButtons && _dataService.License.IsStaffManagementEnabled && ((ICommonDataService)_dataService).Authorization.Privileges.HasRole(Privileges.CSP_Actions_ManStaff);
            _editProjectButton.Visible = !HideExtraButtons;
        }

        /// <summary>
        /// Sets all captions from resources, schema captions and glossary terms, so renamed terms
        /// such as task or project appear in labels and buttons.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            var culture = Formatter.CurrentUICulture;

            var termCollection = GlossaryTerms.Instance;
            var taskTerm = termCollection.GetGlossaryTerm(CustomTerm.Task, null, null).Singular;
            var projectTerm = termCollection.GetGlossaryTerm(CustomTerm.Project, null, null).Singular;

            Text = taskTerm;

            _mainTabPage.Text = Resources.Strings.TaskSetupScreen_MainTabPage;
            _linksTabPage.Text = culture.GetPluralCaption(LinkEntity.Instance.TableName);
            _customFieldsTabPage.Text = culture.GetPluralCaption(CustomFieldEntity.Instance.TableName);
            _historyTabPage.Text = SetupStrings.ClientSetupControl_History;

            _identificationHeaderLabel.Text = Resources.Strings.TaskSetupScreen_Identification;
            _orderLabel.Text = culture.GetCaption(TaskEntity.Instance.TableName, TaskEntity.CompletionOrder);
            _activityLabel.Text = culture.GetCaption(ScheduleItemEntity.Instance.TableName, ScheduleItemEntity.ActivityKey);

            _taskInfoHeaderLabel.Text = StringFormatter.Format(Resources.Strings.TaskSetupScreen_TaskInfoHeader, new[] { taskTerm });
            _clientLabel.Text = culture.GetCaption(ScheduleItemEntity.Instance.TableName, ScheduleItemEntity.ClientKey);
            _projectLabel.Text = culture.GetCaption(TaskEntity.Instance.TableName, TaskEntity.ProjectKey);
            _trackingLabel.Text = culture.GetCaption(ScheduleItemEntity.Instance.TableName, ScheduleItemEntity.TrackingDescriptionKey);

            _budgetInfoHeaderLabel.Text = Resources.Strings.TaskSetupScreen_BudgetInformationHeader;
            _calculateAmountUltraCheckEditor.Text = SetupStrings.ProjectSetupScreen_CalculateAmountAutomatically;
            _budgetedHoursLabel.Text = Resources.Strings.TaskSetupScreen_Hours;
            _budgetedAmountLabel.Text = Resources.Strings.TaskSetupScreen_Amount;
            _budgetedLabel.Text = Resources.Strings.TaskSetupScreen_Budgeted;
            _actualLabel.Text = Resources.Strings.TaskSetupScreen_Actual;

            _remainingLabel.Text = Resources.Strings.TaskSetupScreen_EstRemaining;
            _toolTip.SetToolTip(_remainingLabel, Resources.Strings.TaskSetupScreen_EstimatedRemainingTooltip);

            _targetDatesHeaderLabel.Text = Resources.Strings.TaskSetupScreen_TargetDates;
            _startTargetDateLabel.Text = Resources.Strings.TaskSetupScreen_StartDate;
            _completeTargetDateLabel.Text = Resources.Strings.TaskSetupScreen_CompleteDate;

            _actualDatesHeaderLabel.Text = Resources.Strings.TaskSetupScreen_ActualDates;
            _actualStartDateLabel.Text = Resources.Strings.TaskSetupScreen_StartDate;
            _actualCompleteDateLabel.Text = Resources.Strings.TaskSetupScreen_CompleteDate;

            _assignedHeaderLabel.Text = termCollection.GetGlossaryTerm(CustomTerm.Staff, null, null).Singular;

            var staffSchedulePluralTerm = termCollection.GetGlossaryTerm(CustomTerm.StaffSchedule, null, null);
            _assignmentView.Text = staffSchedulePluralTerm.Plural;
            _reminderCheckBox.Text = SetupStrings.ProjectSetupScreen_Reminder;
            _solutionHeaderLabel.Text = culture.GetCaption(TaskEntity.Instance.TableName, TaskEntity.SolutionTypeName);
            _commentHeaderLabel.Text = culture.GetCaption(ScheduleItemEntity.Instance.TableName, ScheduleItemEntity.ScheduleItemNote);

            _editProjectButton.Text = StringFormatter.Format(Resources.Strings.TaskSetupScreen_EditProjectButton, new[] { projectTerm });
            _scheduleButton.Text = Resources.Strings.TaskSetupScreen_ScheduleButton;

            _okButton.Text = Resources.Strings.OK;
            _cancelButton.Text = Resources.Strings.Cancel;

            _descriptionLabel.Text = culture.GetCaption(ScheduleItemEntity.Instance.TableName, ScheduleItemEntity.Description);

            // The layout width is recalculated only once the panel has a handle, because the
            // calculation depends on laid-out controls.
            if (_tableLayoutPanel.IsHandleCreated)
            {
                var tableLayoutPanelSize = new Size(ProjectSetupScreen.CalculateTableLayoutWidth(_tableLayoutPanel, 75), _tableLayoutPanel.PreferredSize.Height);
                Tools.SetAutoScroll(_tableLayoutPanel, tableLayoutPanelSize);
            }
        }

        /// <summary>
        /// Performs the translation.
        /// </summary>
        /// <param name="dataSource">The data source.</param>
        public void PerformTranslation(DataSet dataSource)
        {
            // Applies UI-culture column captions for the task, schedule item and assignment tables
            // of the given set. It is called with the local facade when that is created and with
            // the shared set on every bind.
            PerformTranslation();

            var culture = Formatter.CurrentUICulture;

            DesktopEntityExtensions.SetCaptions(culture, dataSource, TaskEntity.Instance);
            DesktopEntityExtensions.SetCaptions(culture, dataSource, ScheduleItemEntity.Instance);
            DesktopEntityExtensions.SetCaptions(culture, dataSource, ScheduleItemAssignmentEntity.Instance);
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Effective read-only state. For example, ReadOnly false with a failed office-role check
        /// gives true, and ReadOnly true always gives true.
        /// </summary>
        private bool ReadOnlyResolved { get { return _readOnly || !_hasMultipleOfficeRoleCache; } }

        public TaskSetupFacade LocalDataSource { get { return _localDataSource; } }

        public TaskModel TaskModel { get { return _taskModel; } }

        [DefaultValue(false)]
        public bool HideExtraButtons
        {
            get { return _hideExtraButtons; }
            set
            {
                if (_hideExtraButtons != value)
                {
                    _hideExtraButtons = value;
                    UpdateExtraButtonsVisibility();
                }
            }
        }

        #endregion

        #region Private Methods (General)

        /// <summary>
        /// Applies ReadOnlyResolved to every editable control. Some controls add their own
        /// conditions, such as the AccBudget role or an edit role for custom fields and links.
        /// </summary>
        private void OnReadOnlyChanged()
        {
            bool hasOfficeRoleAccReadBudget = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget);
            bool readOnly = ReadOnlyResolved;

            _orderUltraTextEditor.ReadOnly = readOnly;
            _activitySearchTextBox.ReadOnly = readOnly;
            _descriptionTextBox.ReadOnly = readOnly;
            _trackingDropDownList.ReadOnly = readOnly;

            _budgetedHoursDropDownCalculator.ReadOnly = readOnly;
            _budgetedAmountCurrencyEditor.ReadOnly = readOnly;
            // The auto-calculate check box is enabled only when the screen is editable and the
            // user holds the AccBudget role.
            _calculateAmountUltraCheckEditor.Enabled = !readOnly && hasOfficeRoleAccReadBudget;
            _remainingHoursCalculatorDropDown.ReadOnly = readOnly;

            _targetStartDateDropDownCalendar.ReadOnly = readOnly;
            _targetCompleteDateDropDownCalendar.ReadOnly = readOnly;
            _actualStartDateDropDownCalendar.ReadOnly = readOnly;
            _actualCompleteDateDropDownCalendar.ReadOnly = readOnly;

            _assignmentView.ReadOnly = readOnly;
            _solutionControl.ReadOnly = readOnly;

            _commentUltraTextEditor.ReadOnly = readOnly;
            _reminderCheckBox.Enabled = !readOnly;
            // The reminder date is also read-only while the reminder box is unchecked.
            UpdateReminderDateTimeControl(readOnly);

            PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
            // The custom fields grid and the links control additionally need their own edit roles.
            _customValueGrid.ReadOnly = readOnly || !privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_CustFields_Edit);

            _linksControl.ReadOnly = readOnly || !privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Links_Edit);
        }

        /// <summary>
        /// Guards the order of calls: BindData has to supply the shared set before a key can be
        /// loaded.
        /// </summary>
        private void OnTaskKeyChanged()
        {
            if (_dataSource == null)
            {
                throw new ApplicationException("Binding must be done before task key may be set.");
            }

            OnBindingChanged();
        }

        private void OnBindingChanged()
        {
            // The facade is created once and reused across rebinds. Its captions are translated
            // right after it is initialized.
            if (_localDataSource == null)
            {
                _localDataSource = new TaskSetupFacade();
                _localDataSource.Initialize();
                _localDataSource.IsDirtyChanged += TaskSetupFacade_IsDirtyChanged;

                PerformTranslation(_localDataSource);
            }

            if (_dataSource == null)
            {
                return;
            }

            // Dirty tracking is suspended while the local copy is cleared and refilled, so loading
            // a task never marks it dirty. The old state is restored in finally.
            bool suspend = _localDataSource.IsDirtySuspended;
            _localDataSource.IsDirtySuspended = true;

            try
            {
                // The local copy is emptied and then refilled only with rows related to the
                // current task key.
                DataSetTools.Clear(_localDataSource);

                string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TaskEntity.TaskKey, _taskKey);
                TaskSetupFacade.MergeTaskItems(_dataSource, filter, _localDataSource);

                // Links count as loaded for a new task or when link groups came over in the merge.
                // Otherwise they are fetched the first time the Links tab is selected.
                _taskLinksLoaded = (_addedRow != null || _localDataSource.Tables[LinkGroupEntity.Instance.TableName].Rows.Count > 0);
                // Remaining-hours entries are loaded on demand later unless the merge already
                // brought some.
                _loadedRemainingHoursEntries = _localDataSource.Tables[ScheduleItemBudgetRemainingEntryEntity.Instance.TableName].Rows.Count > 0;

                DataTable taskTable = _localDataSource.Tables[TaskEntity.Instance.TableName];
                // The first task row becomes the editing row. When none matched,
                // _localCurrentDataRow is set to null.
                if (taskTable.Rows.Count > 0)
                {
                    _localCurrentDataRow = taskTable.Rows[0];
                    // The model registers for field changes and maps from attributes, so control
                    // edits flow into the row.
                    _taskModel = new TaskModel(_dataService)
                                 {
                                     DataSourceRow = _localCurrentDataRow,
                                     RegisterForFieldChanges = true,
                                     MapFromAttributes = true
                                 };
                    // The binding source is pointed at the new model; the remaining-hours binding
                    // goes through it.
                    _bindingSource.DataSource = _taskModel;

                    _customValueGrid.SetDataBinding(_localDataSource, TaskEntity.Instance.TableName, _taskModel.ScheduleItemKey);
                    _customValueGrid.RowKey = _taskModel.ScheduleItemKey;
                }
                else
                {
                    _localCurrentDataRow = null;
                }

                // Once the control has a handle, the activity member setup is queued so it runs
                // after the current binding work. Before that it runs immediately.
                if (IsHandleCreated)
                {
                    BeginInvoke(new MethodInvoker(SetupActivitySearchTextBoxMembers));
                }
                else
                {
                    SetupActivitySearchTextBoxMembers();
                }

                this._activitySearchTextBox.FilterActiveOnly = true;
                this._activitySearchTextBox.UseDescriptionForDisplayMember = true;
                this._activitySearchTextBox.DescriptionMember = "ActivityDescription";
                this._trackingDropDownList.UseDescriptionForDisplayMember = true;
                this._trackingDropDownList.DescriptionMember = "TrackingDescriptionDescription";

                // Bindings are cleared first because a new task key rebinds to a fresh model; adding a
                // second binding to the same property of a control throws.
                ClearDataBindings();
                _descriptionTextBox.DataBindings.Add("Text", _taskModel, MemberName.Of((TaskModel m) => m.Description));

                _orderUltraTextEditor.DataBindings.Add("Value", _taskModel, MemberName.Of((TaskModel m) => m.CompletionOrder));

                // Key bindings enable formatting, which lets a null key move between the control
                // and the model as an empty value.
                _activitySearchTextBox.DataBindings.Add("Key", _taskModel, MemberName.Of((TaskModel m) => m.ActivityKey), true);

                _trackingDropDownList.DataBindings.Add("Key", _taskModel, MemberName.Of((TaskModel m) => m.TrackingDescriptionKey), true);
                _trackingDropDownList.DataBindings.Add("Text", _taskModel, MemberName.Of((TaskModel m) => m.TrackingDescriptionDescription), true);

                // Budget fields are bound only for users with the AccBudget role. Without it they
                // are disabled, taken out of the tab order, and _remainingHoursBinding is not
                // assigned here.
                if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget))
                {
                    _budgetedHoursDropDownCalculator.DataBindings.Add("Text", _taskModel, MemberName.Of((TaskModel m) => m.BudgetedHours));

                    _budgetedAmountCurrencyEditor.DataBindings.Add("Value", _taskModel, MemberName.Of((TaskModel m) => m.BudgetedAmount));
                    _budgetedAmountCurrencyEditor.CalculatorErrorProvider = _errorProvider;

                    _actualHoursDropDownCalculator.DataBindings.Add("Text", _taskModel, MemberName.Of((TaskModel m) => m.PostedActualHours));

                    _actualAmountCurrencyEditor.DataBindings.Add("Value", _taskModel, MemberName.Of((TaskModel m) => m.PostedActualAmount));
                    _actualAmountCurrencyEditor.CalculatorErrorProvider = _errorProvider;

                    _calculateAmountUltraCheckEditor.DataBindings.Add("Checked", _taskModel, MemberName.Of((TaskModel m) => m.BudgetedAmountIsCalculated));

                    // This binding is kept so UpdateRemainingHoursControls can call ReadValue
                    // after the model recalculates remaining hours.
                    _remainingHoursBinding = _remainingHoursCalculatorDropDown.DataBindings.Add("Text", _bindingSource, MemberName.Of((ProjectTaskModel m) => m.RemainingHours));
                }
                else
                {
                    _budgetedHoursDropDownCalculator.Enabled = false;
                    _budgetedHoursDropDownCalculator.TabStop = false;
                    _budgetedAmountCurrencyEditor.Enabled = false;
                    _budgetedAmountCurrencyEditor.TabStop = false;
                    _actualHoursDropDownCalculator.Enabled = false;
                    _actualAmountCurrencyEditor.Enabled = false;
                    _calculateAmountUltraCheckEditor.Enabled = false;
                    _remainingHoursCalculatorDropDown.Enabled = false;
                    _remainingHoursCalculatorDropDown.TabStop = false;
                    _remainingHoursButton.Enabled = false;
                    _remainingHoursButton.TabStop = false;
                }

                _targetStartDateDropDownCalendar.DataBindings.Add("Value", _taskModel, MemberName.Of((TaskModel m) => m.TargetStartDateUtc), true);
                _targetCompleteDateDropDownCalendar.DataBindings.Add("Value", _taskModel, MemberName.Of((TaskModel m) => m.TargetCompleteDateUtc), true);

                _actualStartDateDropDownCalendar.DataBindings.Add("Value", _taskModel, MemberName.Of((TaskModel m) => m.ActualStartDate), true);
                _actualCompleteDateDropDownCalendar.DataBindings.Add("Value", _taskModel, MemberName.Of((TaskModel m) => m.ActualCompleteDate), true);

                _assignedStaffControl.CreateOnTheFlyScreenDelegate = a => new StaffSetupScreen();
                _assignedStaffControl.BindData(_localDataSource, ScheduleItemAssignmentEntity.Instance.TableName, StaffEntity.Instance, StaffEntity.StaffKeyColumnDescriptor, StaffEntity.StaffIdColumnDescriptor, StaffEntity.DescriptionColumnDescriptor, ScheduleItemAssignmentEntity.ScheduleItemKey, ScheduleItemAssignmentEntity.StaffKey, new StaffAutoCompleter());
                _assignedStaffControl.BindPrimaryAssignment(_taskModel, MemberName.Of((TaskModel m) => m.PrimaryStaffAssignmentKey));
                // The first staff member added becomes the primary assignment only when no primary
                // is set yet.
                _assignedStaffControl.AutoPopulatePrimaryKey = key =>
                {
                    if (!_taskModel.PrimaryStaffAssignmentKey.HasValue)
                    {
                        _taskModel.PrimaryStaffAssignmentKey = key;
                    }
                };
                _assignedStaffControl.ParentPrimaryKey = _taskModel.ScheduleItemKey;
                _assignmentView.BindData(_taskModel, _assignedStaffControl);

                _solutionControl.DataBindings.Add(MemberName.Of((TaskModel m) => m.SolutionTypeName), _taskModel, MemberName.Of((TaskModel m) => m.SolutionTypeName));
                _solutionControl.DataBindings.Add(MemberName.Of((TaskModel m) => m.Target), _taskModel, MemberName.Of((TaskModel m) => m.Target));
                _solutionControl.DataBindings.Add(MemberName.Of((TaskModel m) => m.CompletionEvent), _taskModel, MemberName.Of((TaskModel m) => m.CompletionEvent));

                _commentUltraTextEditor.DataBindings.Add("Text", _taskModel, MemberName.Of((TaskModel m) => m.ScheduleItemNote));

                // Reminder bindings update the model on every property change, not at validation,
                // so the check box and date reach the model at once.
                _reminderCheckBox.DataBindings.Add("CheckedValue", _taskModel, MemberName.Of((TaskModel m) => m.Reminder), true, DataSourceUpdateMode.OnPropertyChanged);
                _reminderDateTimeControl.DataBindings.Add("Value", _taskModel, MemberName.Of((TaskModel m) => m.ReminderDateLocal), true, DataSourceUpdateMode.OnPropertyChanged);

                _projectTextBox.DataBindings.Add("Text", _taskModel, MemberName.Of((TaskModel m) => m.ProjectDescription));
                _clientTextbox.DataBindings.Add("Text", _taskModel, MemberName.Of((TaskModel m) => m.GalsaVelscription)); 
                
                _historyGridControl.ScreenSettingsKey = "TaskSetupForm";

                // The links control is bound now only when its data is already in the local copy.
                if (_taskLinksLoaded)
                {
                    BindLinksControl();
                }

                _errorProvider.DataSource = _taskModel;

                // Column captions are also applied to the shared set on each bind.
                PerformTranslation(_dataSource);
                _assignmentView.UpdateBinding();

                // The office-role edit check runs against the new task, and the result is applied
                // to all controls.
                InitializeReadOnlyCache();

                UpdateBudgetedAmountColor();
                UpdateRemainingHoursControls();

                // The history tab is removed for a new task or when the history office-role check
                // fails. Once removed it stays removed for later binds of the same screen.
                if (_taskModel.DataSourceRow.RowState == DataRowState.Added || !TelveTro.PracticeSchema.TableModules.Project.CheckScheduleItemHasMultipleOfficeRole(_dataService, _taskModel.ScheduleItemKey, Privileges.CSP_Data_SchItem_Project_History_MOSS, Privileges.CSP_Data_SchItem_Project_History_MOSO))
                {
                    _taskTabControl.TabPages.Remove(_historyTabPage);
                }
            }
            finally
            {
                _localDataSource.IsDirtySuspended = suspend;
            }
        }

        /// <summary>
        /// An existing task asks the server whether the user may edit its schedule item across
        /// offices. A task still in Added state skips the check and is editable.
        /// </summary>
        private void InitializeReadOnlyCache()
        {
            if (_taskModel.DataSourceRow.RowState != DataRowState.Added)
            {
                _hasMultipleOfficeRoleCache = TelveTro.PracticeSchema.TableModules.Project.CheckScheduleItemHasMultipleOfficeRole(_dataService, _taskModel.ScheduleItemKey, Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSS, Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSO);
            }
            else
            {
                _hasMultipleOfficeRoleCache = true;
            }

            OnReadOnlyChanged();
        }

        /// <summary>
        /// The client id expression looks up the schedule item by key, joins it to its client and
        /// keeps only the client id.
        /// </summary>
        private void BindLinksControl()
        {
            _linksControl.LinkedTableName = ScheduleItemEntity.Instance.TableName;
            _linksControl.GetClientIdExpression = linkedRowKey => Entities.ScheduleItem.Restrict(Fields.ScheduleItemKey == linkedRowKey).DropAllBut(Fields.ClientKey).Join(Entities.Client, Fields.ClientKey).DropAllBut(Fields.ClientId);
            _linksControl.SetDataSource(_localDataSource, _taskModel.ScheduleItemKey);
        }

        private void SetupActivitySearchTextBoxMembers()
        {
            _activitySearchTextBox.KeyMember = "ActivityKey";
            _activitySearchTextBox.IdMember = "ActivityActivityId";
            _activitySearchTextBox.DescriptionMember = "ActivityDescription";
        }

        /// <summary>
        /// Tasks of the project are sorted by completion order descending, so the first row holds
        /// the maximum. With orders 1, 2 and 5 the result is 6; with no tasks it is the column
        /// default, because default minus 1 plus 1 gives that value back.
        /// </summary>
        private int GetNextTaskCompletionOrder(object projectKey)
        {
            string filterExpression = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TaskEntity.ProjectKey, projectKey);
            DataTable taskTable = _dataSource.Tables[TaskEntity.Instance.TableName];
            DataRow[] taskRows = taskTable.Select(filterExpression, TaskEntity.CompletionOrder + " DESC");

            DataColumn completionOrderColumn = taskTable.Columns[TaskEntity.CompletionOrder];
            int nextOrder = (int)completionOrderColumn.DefaultValue - 1;
            if (taskRows.Length > 0)
            {
                nextOrder = (int)taskRows[0][completionOrderColumn];
            }

            return nextOrder + 1;
        }

        #endregion

        #region Private Methods (Events)

        /// <summary>
        /// ValidateControl always runs. The other error checks are evaluated only if it passes, and
        /// Save handlers run only when none of the checks failed.
        /// </summary>
        protected virtual void OnSave(CancelEventArgs e)
        {
            e.Cancel = !_assignedStaffControl.ValidateControl() || _errorProvider.HasErrors || _assignedStaffControl.HasErrors || _assignmentView.HasErrors;

            if (!e.Cancel)
            {
                if (Save != null)
                {
                    Save(this, e);
                }
            }
        }

        protected virtual void OnSaving(CancelEventArgs e)
        {
            if (Saving != null)
            {
                Saving(this, e);
            }
        }

        protected virtual void OnUndo(CancelEventArgs e)
        {
            if (Undo != null)
            {
                Undo(this, e);
            }
        }

        protected virtual string OnGetSaveFailurePrompt()
        {
            return GetErrorPrompt(TelveTro.Common.Controls.ControlStrings.SetupView_UnableToSavePrompt);
        }

        /// <summary>
        /// The prompt is chosen in this order: the current row's error, then the first row error in
        /// the local copy, then any control error, then the first column error, and finally the
        /// given default. The result is passed through the glossary translator.
        /// </summary>
        private string GetErrorPrompt([NotNull] string defaultPrompt)
        {
            if (defaultPrompt == null)
            {
                throw new ArgumentNullException("defaultPrompt");
            }

            // The current task row's own error takes precedence over errors on any other row.
            string errorPrompt = string.IsNullOrEmpty(_localCurrentDataRow.RowError) ? DataSetTools.GetFirstRowError(_localDataSource) : _localCurrentDataRow.RowError;

            if (errorPrompt.Length <= 0)
            {
                if (_errorProvider.CheckForErrors(this))
                {
                    return GlossaryTerms.Instance.Translate(errorPrompt);
                }

                errorPrompt = DataSetTools.GetFirstColumnError(_localDataSource);

                if (errorPrompt.Length <= 0)
                {
                    errorPrompt = defaultPrompt;
                }
            }
            return GlossaryTerms.Instance.Translate(errorPrompt);
        }

        /// <summary>
        /// The binding position is captured before saving and restored on failure, so the list
        /// manager stays on the task being edited.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            BindingManagerBase taskManager = BindingContext[_localDataSource, "Task"];
            int position = taskManager.Position;

            if (SaveChanges())
            {
                Form parentForm = FindForm();

                if (parentForm != null)
                {
                    // Setting DialogResult on a modal host form closes it.
                    parentForm.DialogResult = DialogResult.OK;
                }
            }
            else
            {
                taskManager.Position = position;
            }
        }

        /// <summary>
        /// The form closes with Cancel only when no Undo handler cancelled the undo.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            CancelCurrentEdit();

            if (UndoChanges())
            {
                Form parentForm = FindForm();

                if (parentForm != null)
                {
                    parentForm.DialogResult = DialogResult.Cancel;
                }
            }
        }

        /// <summary>
        /// Mirrors the facade's dirty flag onto the screen's dirty state.
        /// </summary>
        private void TaskSetupFacade_IsDirtyChanged(object sender, EventArgs e)
        {
            SetDirty(_localDataSource.IsDirty);
        }

        /// <summary>
        /// Staff control errors mark the screen dirty so the unsaved invalid state is not lost. The
        /// budgeted amount is then recalculated from the new assignments.
        /// </summary>
        private void _assignmentView_Validated(object sender, EventArgs e)
        {
            if (_assignedStaffControl.HasErrors)
            {
                SetDirty(true);
            }

            RecalculateBudgetedAmount();
        }

        /// <summary>
        /// Runs only when the screen is editable and the user holds the AccBudget role. A null
        /// result leaves the current amount, but the override colour is still refreshed.
        /// </summary>
        private void RecalculateBudgetedAmount()
        {
            if (!ReadOnlyResolved && _dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget))
            {
                decimal? amount = BudgetedAmountCalculation.RecalculateBudgetedAmount(_dataService, TaskModel, _dataSource);
                if (amount.HasValue)
                {
                    _budgetedAmountCurrencyEditor.Value = amount.Value;
                }

                UpdateBudgetedAmountColor();
            }
        }

        /// <summary>
        /// The first visit to the Links tab fetches link data with dirty tracking suspended. The
        /// first visit to the History tab loads history; it is keyed on HistoryContext being null,
        /// so it loads once per screen.
        /// </summary>
        private void TaskTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_taskTabControl.SelectedTab != null)
            {
                if (_taskTabControl.SelectedTab.Equals(_linksTabPage) && !_taskLinksLoaded)
                {
                    bool suspend = _localDataSource.IsDirtySuspended;
                    _localDataSource.IsDirtySuspended = true;

                    try
                    {
                        LinksControlData.Get(_dataService, _localDataSource, ScheduleItemEntity.Instance.TableName, _taskModel.ScheduleItemKey);
                        BindLinksControl();
                        _taskLinksLoaded = true;
                    }
                    finally
                    {
                        _localDataSource.IsDirtySuspended = suspend;
                    }
                }

                if (_taskTabControl.SelectedTab.Equals(_historyTabPage) && _historyGridControl.HistoryContext == null)
                {
                    var historyContext = new HistoryContext(_dataService);
                    TaskEntity.Instance.GetHistory(historyContext, Fields.TaskKey == _taskModel.TaskKey, null);
                    _historyGridControl.HistoryContext = historyContext;
                }
            }
        }

        /// <summary>
        /// The staff list description and the qualification filter text are written into the row
        /// only when the screen is dirty.
        /// </summary>
        private void UpdateAssignmentData()
        {
            _assignmentView.UpdateBinding();
            _assignedStaffControl.RefreshData();

            if (IsDirty)
            {
                _taskModel.DataSourceRow[TaskEntity.AssignedStaffList] = _assignmentView.Description;
                TaskModel.StaffQualificationsFilterDescription = _assignmentView.StaffQualificationFilterDescription;
            }
        }

        /// <summary>
        /// Reapplies the reminder date's read-only state whenever the reminder box changes.
        /// </summary>
        private void _reminderCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateReminderDateTimeControl(ReadOnlyResolved);
        }

        private void _activitySearchTextBox_Validated(object sender, EventArgs e)
        {
            RecalculateBudgetedAmount();
        }

        /// <summary>
        /// The baseline is captured only when the editor shows no error, so an invalid value never
        /// becomes the comparison point for an override.
        /// </summary>
        private void _budgetedAmountCurrencyEditor_Enter(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_errorProvider.GetError(_budgetedAmountCurrencyEditor)))
            {
                _previousBudgetedAmount = _budgetedAmountCurrencyEditor.DecimalValue;
            }
        }

        /// <summary>
        /// Cleared while auto-calc is on: the amount is recalculated. Cleared while it is off:
        /// auto-calc is switched back on, and CheckedChanged forces a recalculation. Changed from,
        /// say, 450 to 500: auto-calc is turned off and the override colour is applied.
        /// </summary>
        private void _budgetedAmountCurrencyEditor_Validated(object sender, EventArgs e)
        {
            if (_nullBudgetedAmount)
            {
                if (_calculateAmountUltraCheckEditor.Checked)
                {
                    RecalculateBudgetedAmount();
                }
                else
                {
                    _taskModel.BudgetedAmountIsCalculated = true;
                    _calculateAmountUltraCheckEditor.Checked = true;
                }
            }
            else if (!_previousBudgetedAmount.Equals(_budgetedAmountCurrencyEditor.DecimalValue))
            {
                _taskModel.BudgetedAmountIsCalculated = false;
                _calculateAmountUltraCheckEditor.Checked = false;
                UpdateBudgetedAmountColor();
            }

            _nullBudgetedAmount = false;
        }

        /// <summary>
        /// An empty editor is set to zero before Validated runs, and the flag tells Validated the
        /// user cleared the value.
        /// </summary>
        private void _budgetedAmountCurrencyEditor_Validating(object sender, CancelEventArgs e)
        {
            if (_budgetedAmountCurrencyEditor.Value == null)
            {
                _nullBudgetedAmount = true;
                _budgetedAmountCurrencyEditor.Value = decimal.Zero;
            }
            else
            {
                _nullBudgetedAmount = false;
            }
        }

        /// <summary>
        /// With auto-calc off, the amount is shown red with a tooltip when the calculated value
        /// differs. For example, 500 entered against 450 calculated turns red and the tooltip shows
        /// 450. In every other case the tooltip and colour are reset.
        /// </summary>
        private void UpdateBudgetedAmountColor()
        {
            if (_dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget))
            {
                if (!_calculateAmountUltraCheckEditor.Checked)
                {
                    decimal? recalculatedBudgetedAmount = BudgetedAmountCalculation.CalculateBudgetAmount(_dataService, TaskModel, _dataSource);
                    if (recalculatedBudgetedAmount.HasValue && recalculatedBudgetedAmount.Value != _taskModel.BudgetedAmount)
                    {
                        _toolTip.SetToolTip(_budgetedAmountCurrencyEditor, StringFormatter.Format(SetupStrings.TaskSetupScreen_BudgetedAmount_CalculatedAmountToolTip, new[] { Formatter.FormatCurrency(recalculatedBudgetedAmount, Formatter.CurrentCulture, null) }));
                        _budgetedAmountCurrencyEditor.ForeColor = Color.Red;
                        return;
                    }
                }

                _toolTip.SetToolTip(_budgetedAmountCurrencyEditor, null);
                _budgetedAmountCurrencyEditor.ResetForeColor();
            }
        }

        private void _budgetedHoursDropDownCalculator_Enter(object sender, EventArgs e)
        {
            _previousBudgetedHours = _budgetedHoursDropDownCalculator.Value;
        }

        /// <summary>
        /// A real change to budgeted hours recalculates the budgeted amount first and then the
        /// remaining hours.
        /// </summary>
        private void _budgetedHoursDropDownCalculator_Validated(object sender, EventArgs e)
        {
            if (!Equals(_previousBudgetedHours, _budgetedHoursDropDownCalculator.Value))
            {
                RecalculateBudgetedAmount();
                RefreshRemainingHours();
            }
        }

        /// <summary>
        /// The forced recalculation runs only when the box becomes checked while the screen is
        /// visible, and BeginInvoke queues it after the current event.
        /// </summary>
        private void _calculateAutomaticallyUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            if (_calculateAmountUltraCheckEditor.Checked && Visible)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    decimal amount = BudgetedAmountCalculation.ForceRecalculateBudgetAmount(_dataService, _taskModel, _dataSource);
                    _budgetedAmountCurrencyEditor.Value = amount;
                    UpdateBudgetedAmountColor();
                    // The recalculated value becomes the new baseline, so the next Validated does
                    // not mistake it for a user override.
                    _previousBudgetedAmount = _budgetedAmountCurrencyEditor.DecimalValue;
                }));
            }
        }

        /// <summary>
        /// Removing the override from the context menu turns automatic calculation back on, which
        /// triggers the forced recalculation.
        /// </summary>
        private void _budgetedAmountCurrencyEditor_DeleteOverrideSelected(object sender, EventArgs e)
        {
            _taskModel.BudgetedAmountIsCalculated = true;
            _calculateAmountUltraCheckEditor.Checked = true;
        }

        private void _remainingHoursCalculatorDropDown_Enter(object sender, EventArgs e)
        {
            _previousRemainingHours = _remainingHoursCalculatorDropDown.Value;
        }

        /// <summary>
        /// When remaining hours change, existing entries are loaded before the new value is
        /// committed, so the model can account for them.
        /// </summary>
        private void _remainingHoursCalculatorDropDown_Validating(object sender, CancelEventArgs e)
        {
            if (!Equals(_previousRemainingHours, _remainingHoursCalculatorDropDown.Value) && _taskModel != null)
            {
                LoadRemainingHoursEntries();
            }
        }

        private void _remainingHoursCalculatorDropDown_Validated(object sender, EventArgs e)
        {
            // Refreshing the remaining-hours controls is queued until after validation finishes.
            BeginInvoke(new MethodInvoker(UpdateRemainingHoursControls));
        }

        /// <summary>
        /// Entries are loaded before the dialog opens. The dialog respects the effective read-only
        /// state, and the controls are refreshed after it closes.
        /// </summary>
        private void _remainingHoursButton_Click(object sender, EventArgs e)
        {
            LoadRemainingHoursEntries();
            BudgetRemainingEntryPresenter.ShowForm(FindForm(), _taskModel, ReadOnlyResolved);
            UpdateRemainingHoursControls();
        }

        /// <summary>
        /// The save must succeed first. The dialog then closes with OK, OpenAfterClose is set, and
        /// staff scheduling opens for this task's schedule item.
        /// </summary>
        private void _scheduleButton_Click(object sender, EventArgs e)
        {
            if (SaveChanges())
            {
                Form parentForm = FindForm();

                if (parentForm != null)
                {
                    parentForm.DialogResult = DialogResult.OK;
                }

                OpenAfterClose = true;
                ScheduleItemsManageStaffOnTheFlyForm.ShowForm(parentForm, ServiceManager.CurrentDataService, new[] { _taskModel.ScheduleItemKey }, false);
            }
        }

        /// <summary>
        /// Same flow as the schedule button, but opens the project that owns this task's schedule
        /// item.
        /// </summary>
        private void _editProjectButton_Click(object sender, EventArgs e)
        {
            if (SaveChanges())
            {
                Form parentForm = FindForm();

                if (parentForm != null)
                {
                    parentForm.DialogResult = DialogResult.OK;
                }

                OpenAfterClose = true;
                ProjectSetupForm.OpenTasksProject(parentForm, _taskModel.ScheduleItemKey);
            }
        }

        private void _activitySearchTextBox_Enter(object sender, EventArgs e)
        {
            _activityOldValue = _activitySearchTextBox.Description;
        }

        /// <summary>
        /// The description follows the activity only while the user has not edited it: it still
        /// compares equal under the current culture to the previous activity description. For
        /// example, description "Audit" with activity "Audit" changed to "Review" becomes "Review";
        /// "Audit prep" stays.
        /// </summary>
        private void _activitySearchTextBox_UserChangedValue(object sender, EventArgs e)
        {
            if (Formatter.CurrentCulture.CompareInfo.Compare(_descriptionTextBox.Text, _activityOldValue) == 0)
            {
                _descriptionTextBox.Text = _activitySearchTextBox.Text;
                _descriptionTextBox.SelectAll();
            }

            _activityOldValue = _activitySearchTextBox.Description;
        }

        #endregion

        #region Private Methods (Helpers)

        /// <summary>
        /// Remaining hours are recalculated after any missing entries are loaded, and then the
        /// controls are refreshed.
        /// </summary>
        private void RefreshRemainingHours()
        {
            LoadRemainingHoursEntries();

            TaskModel.RecalculateAndSetRemainingHours();
            UpdateRemainingHoursControls();
        }

        /// <summary>
        /// Entries are loaded at most once per bind. Actual hours are recalculated right after
        /// loading, because they depend on those entries.
        /// </summary>
        private void LoadRemainingHoursEntries()
        {
            if (!_loadedRemainingHoursEntries)
            {
                ScheduleItemBudgetRemainingEntryModel.LoadRemainingEntries(_dataService, new[] {TaskModel});

                TaskModel.RecalculateAndSetActualHours();

                _loadedRemainingHoursEntries = true;
            }
        }

        private void UpdateReminderDateTimeControl(bool readOnly)
        {
            _reminderDateTimeControl.ReadOnly = readOnly || !_reminderCheckBox.Checked;
        }

        /// <summary>
        /// ReadValue pulls the recalculated model value into the editor. An invalid value gets a
        /// tooltip with the resolved number, and the button shows the image when entries exist or
        /// an ellipsis when they do not.
        /// </summary>
        private void UpdateRemainingHoursControls()
        {
            if (_remainingHoursBinding == null)
            {
                return;
            }

            _remainingHoursBinding.ReadValue();

            if (_taskModel.InvalidRemainingHours)
            {
                _toolTip.SetToolTip(_remainingHoursCalculatorDropDown, StringFormatter.Format(SetupStrings.TaskSetupScreen_RemainingHours_CalculatedValueTooltip, new[] { Formatter.FormatNumber(_taskModel.RemainingHoursResolved, Formatter.CurrentCulture, TaskEntity.RemainingHours.Scale) }));
            }
            else
            {
                _toolTip.SetToolTip(_remainingHoursCalculatorDropDown, null);
            }

            if (_taskModel.HasRemainingHoursEntries)
            {
                _remainingHoursButton.Text = null;
                _remainingHoursButton.Image = _remainingButtonImage;
            }
            else
            {
                _remainingHoursButton.Text = Resources.Strings.Ellipsis;
                _remainingHoursButton.Image = null;
            }
        }

        #endregion

        /// <summary>
        /// Reset on each bind from the rows the merge brought over, and set once
        /// LoadRemainingHoursEntries has loaded entries.
        /// </summary>
        private bool _loadedRemainingHoursEntries;
        /// <summary>
        /// Reset on each bind, and set after the Links tab loads its data for the first time.
        /// </summary>
        private bool _taskLinksLoaded;
        /// <summary>
        /// Remaining hours captured on Enter and compared by object Equals in Validating.
        /// </summary>
        private object _previousRemainingHours;

        /// <summary>
        /// Besides the designer components, the facade is unsubscribed and disposed, so its dirty
        /// event no longer holds a reference to this screen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (_localDataSource != null)
                {
                    _localDataSource.IsDirtyChanged -= TaskSetupFacade_IsDirtyChanged;
                    _localDataSource.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the layout and wires control events to the handlers above, including the budgeted
        /// amount's Enter, Validating and Validated, the remaining hours and activity handlers, the
        /// tab change, and the buttons. The binding source is typed to TaskModel here and receives
        /// its instance on each bind.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            this._budgetedAmountContextMenu = new TelveTro.Practice.Controls.OverridableControlContextMenu();
            this._budgetedAmountCurrencyEditor = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._errorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this._bottomPanel = new System.Windows.Forms.Panel();
            this._rightButtonsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._leftButtonsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._editProjectButton = new System.Windows.Forms.Button();
            this._scheduleButton = new System.Windows.Forms.Button();
            this._topPanel = new System.Windows.Forms.Panel();
            this._taskTabControl = new System.Windows.Forms.TabControl();
            this._mainTabPage = new System.Windows.Forms.TabPage();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._actualCompleteDateDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._commentUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._solutionPanel = new System.Windows.Forms.Panel();
            this._solutionControl = new SolutionControl();
            this._commentHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._solutionHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._reminderDateTimeControl = new TelveTro.Practice.Controls.DateTimeComboBox();
            this._targetCompleteDateDropDownCalendar = new TelveTro.Practice.Controls.DateTimeComboBox();
            this._reminderCheckBox = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._actualStartDateDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._assignedPanel = new System.Windows.Forms.Panel();
            this._assignmentView = new AssignmentView();
            this._assignedStaffControl = new LinkedMultiSelectionControl();
            this._assignedHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._remainingHoursButton = new System.Windows.Forms.Button();
            this._actualCompleteDateLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._targetStartDateDropDownCalendar = new TelveTro.Practice.Controls.DateTimeComboBox();
            this._actualStartDateLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._trackingDropDownList = new TelveTro.Practice.Controls.Grid.TrackingDescriptionSearchTextBox();
            this._completeTargetDateLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._remainingHoursCalculatorDropDown = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._startTargetDateLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._projectTextBox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._actualDatesHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._actualAmountCurrencyEditor = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._activitySearchTextBox = new TelveTro.Practice.Controls.Grid.ActivitySearchTextBox();
            this._calculateAmountUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._budgetedHoursDropDownCalculator = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._targetDatesHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._budgetedHoursLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._clientTextbox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._budgetedAmountLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._orderUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._trackingLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._budgetInfoHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._projectLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._clientLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._identificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._orderLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._activityLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._taskInfoHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._actualLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._budgetedLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._remainingLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._actualHoursDropDownCalculator = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._descriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._descriptionTextBox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._linksTabPage = new System.Windows.Forms.TabPage();
            this._linksControl = new LinksControl();
            this._customFieldsTabPage = new System.Windows.Forms.TabPage();
            this._customValueGrid = new CustomValueGrid();
            this._historyTabPage = new System.Windows.Forms.TabPage();
            this._historyGridControl = new HistoryGridControl();
            this._percentCompleteLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._budgetedAmountCurrencyEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._bottomPanel.SuspendLayout();
            this._rightButtonsFlowLayoutPanel.SuspendLayout();
            this._leftButtonsFlowLayoutPanel.SuspendLayout();
            this._topPanel.SuspendLayout();
            this._taskTabControl.SuspendLayout();
            this._mainTabPage.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._actualCompleteDateDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._commentUltraTextEditor)).BeginInit();
            this._solutionPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._reminderCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._actualStartDateDropDownCalendar)).BeginInit();
            this._assignedPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackingDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._remainingHoursCalculatorDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._projectTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._actualAmountCurrencyEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._activitySearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._calculateAmountUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._budgetedHoursDropDownCalculator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientTextbox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._orderUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._actualHoursDropDownCalculator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionTextBox)).BeginInit();
            this._linksTabPage.SuspendLayout();
            this._customFieldsTabPage.SuspendLayout();
            this._historyTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _budgetedAmountContextMenu
            // 
            this._budgetedAmountContextMenu.OverridableControl = this._budgetedAmountCurrencyEditor;
            this._budgetedAmountContextMenu.DeleteOverrideSelected += new System.EventHandler(this._budgetedAmountCurrencyEditor_DeleteOverrideSelected);
            // 
            // _budgetedAmountCurrencyEditor
            // 
            appearance1.TextHAlignAsString = "Right";
            this._budgetedAmountCurrencyEditor.Appearance = appearance1;
            this._budgetedAmountCurrencyEditor.AutoSize = false;
            this._budgetedAmountCurrencyEditor.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDownList;
            this._tableLayoutPanel.SetColumnSpan(this._budgetedAmountCurrencyEditor, 2);
            this._budgetedAmountCurrencyEditor.ContextMenu = this._budgetedAmountContextMenu;
            this._budgetedAmountCurrencyEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._budgetedAmountCurrencyEditor.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.Default;
            this._budgetedAmountCurrencyEditor.Location = new System.Drawing.Point(201, 288);
            this._budgetedAmountCurrencyEditor.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._budgetedAmountCurrencyEditor.Name = "_budgetedAmountCurrencyEditor";
            this._budgetedAmountCurrencyEditor.Size = new System.Drawing.Size(80, 22);
            this._budgetedAmountCurrencyEditor.TabIndex = 8;
            this._budgetedAmountCurrencyEditor.UseSymbols = true;
            this._budgetedAmountCurrencyEditor.Enter += new System.EventHandler(this._budgetedAmountCurrencyEditor_Enter);
            this._budgetedAmountCurrencyEditor.Validating += new System.ComponentModel.CancelEventHandler(this._budgetedAmountCurrencyEditor_Validating);
            this._budgetedAmountCurrencyEditor.Validated += new System.EventHandler(this._budgetedAmountCurrencyEditor_Validated);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _bottomPanel
            // 
            this._bottomPanel.BackColor = System.Drawing.Color.Transparent;
            this._bottomPanel.Controls.Add(this._rightButtonsFlowLayoutPanel);
            this._bottomPanel.Controls.Add(this._leftButtonsFlowLayoutPanel);
            this._bottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._bottomPanel.Location = new System.Drawing.Point(0, 468);
            this._bottomPanel.Name = "_bottomPanel";
            this._bottomPanel.Size = new System.Drawing.Size(800, 31);
            this._bottomPanel.TabIndex = 1;
            // 
            // _rightButtonsFlowLayoutPanel
            // 
            this._rightButtonsFlowLayoutPanel.Controls.Add(this._cancelButton);
            this._rightButtonsFlowLayoutPanel.Controls.Add(this._okButton);
            this._rightButtonsFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._rightButtonsFlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._rightButtonsFlowLayoutPanel.Location = new System.Drawing.Point(393, 0);
            this._rightButtonsFlowLayoutPanel.Name = "_rightButtonsFlowLayoutPanel";
            this._rightButtonsFlowLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this._rightButtonsFlowLayoutPanel.Size = new System.Drawing.Size(407, 31);
            this._rightButtonsFlowLayoutPanel.TabIndex = 5;
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(324, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 3;
            this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(243, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 2;
            this._okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // _leftButtonsFlowLayoutPanel
            // 
            this._leftButtonsFlowLayoutPanel.Controls.Add(this._editProjectButton);
            this._leftButtonsFlowLayoutPanel.Controls.Add(this._scheduleButton);
            this._leftButtonsFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this._leftButtonsFlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._leftButtonsFlowLayoutPanel.Name = "_leftButtonsFlowLayoutPanel";
            this._leftButtonsFlowLayoutPanel.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this._leftButtonsFlowLayoutPanel.Size = new System.Drawing.Size(393, 31);
            this._leftButtonsFlowLayoutPanel.TabIndex = 4;
            // 
            // _editProjectButton
            // 
            this._editProjectButton.AutoSize = true;
            this._editProjectButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._editProjectButton.Location = new System.Drawing.Point(8, 3);
            this._editProjectButton.MinimumSize = new System.Drawing.Size(80, 23);
            this._editProjectButton.Name = "_editProjectButton";
            this._editProjectButton.Size = new System.Drawing.Size(80, 23);
            this._editProjectButton.TabIndex = 0;
            this._editProjectButton.UseVisualStyleBackColor = true;
            this._editProjectButton.Click += new System.EventHandler(this._editProjectButton_Click);
            // 
            // _scheduleButton
            // 
            this._scheduleButton.AutoSize = true;
            this._scheduleButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._scheduleButton.Location = new System.Drawing.Point(94, 3);
            this._scheduleButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._scheduleButton.Name = "_scheduleButton";
            this._scheduleButton.Size = new System.Drawing.Size(75, 23);
            this._scheduleButton.TabIndex = 1;
            this._scheduleButton.UseVisualStyleBackColor = true;
            this._scheduleButton.Click += new System.EventHandler(this._scheduleButton_Click);
            // 
            // _topPanel
            // 
            this._topPanel.Controls.Add(this._taskTabControl);
            this._topPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._topPanel.Location = new System.Drawing.Point(0, 0);
            this._topPanel.Name = "_topPanel";
            this._topPanel.Size = new System.Drawing.Size(800, 468);
            this._topPanel.TabIndex = 0;
            // 
            // _taskTabControl
            // 
            this._taskTabControl.Controls.Add(this._mainTabPage);
            this._taskTabControl.Controls.Add(this._linksTabPage);
            this._taskTabControl.Controls.Add(this._customFieldsTabPage);
            this._taskTabControl.Controls.Add(this._historyTabPage);
            this._taskTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._taskTabControl.ItemSize = new System.Drawing.Size(42, 18);
            this._taskTabControl.Location = new System.Drawing.Point(0, 0);
            this._taskTabControl.Name = "_taskTabControl";
            this._taskTabControl.Padding = new System.Drawing.Point(0, 0);
            this._taskTabControl.SelectedIndex = 0;
            this._taskTabControl.Size = new System.Drawing.Size(800, 468);
            this._taskTabControl.TabIndex = 15;
            this._taskTabControl.SelectedIndexChanged += new System.EventHandler(this.TaskTabControl_SelectedIndexChanged);
            // 
            // _mainTabPage
            // 
            this._mainTabPage.Controls.Add(this._tableLayoutPanel);
            this._mainTabPage.Location = new System.Drawing.Point(4, 22);
            this._mainTabPage.Name = "_mainTabPage";
            this._mainTabPage.Size = new System.Drawing.Size(792, 442);
            this._mainTabPage.TabIndex = 0;
            this._mainTabPage.UseVisualStyleBackColor = true;
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.AutoSize = true;
            this._tableLayoutPanel.ColumnCount = 16;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 22F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 28F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 21F));
            this._tableLayoutPanel.Controls.Add(this._actualCompleteDateDropDownCalendar, 14, 2);
            this._tableLayoutPanel.Controls.Add(this._commentUltraTextEditor, 1, 15);
            this._tableLayoutPanel.Controls.Add(this._solutionPanel, 9, 11);
            this._tableLayoutPanel.Controls.Add(this._commentHeaderLabel, 0, 14);
            this._tableLayoutPanel.Controls.Add(this._solutionHeaderLabel, 8, 10);
            this._tableLayoutPanel.Controls.Add(this._reminderDateTimeControl, 10, 9);
            this._tableLayoutPanel.Controls.Add(this._targetCompleteDateDropDownCalendar, 10, 2);
            this._tableLayoutPanel.Controls.Add(this._reminderCheckBox, 9, 9);
            this._tableLayoutPanel.Controls.Add(this._actualStartDateDropDownCalendar, 14, 1);
            this._tableLayoutPanel.Controls.Add(this._assignedPanel, 9, 5);
            this._tableLayoutPanel.Controls.Add(this._assignedHeaderLabel, 8, 4);
            this._tableLayoutPanel.Controls.Add(this._remainingHoursButton, 3, 13);
            this._tableLayoutPanel.Controls.Add(this._actualCompleteDateLabel, 13, 2);
            this._tableLayoutPanel.Controls.Add(this._targetStartDateDropDownCalendar, 10, 1);
            this._tableLayoutPanel.Controls.Add(this._actualStartDateLabel, 13, 1);
            this._tableLayoutPanel.Controls.Add(this._trackingDropDownList, 2, 7);
            this._tableLayoutPanel.Controls.Add(this._completeTargetDateLabel, 9, 2);
            this._tableLayoutPanel.Controls.Add(this._remainingHoursCalculatorDropDown, 2, 13);
            this._tableLayoutPanel.Controls.Add(this._startTargetDateLabel, 9, 1);
            this._tableLayoutPanel.Controls.Add(this._projectTextBox, 2, 6);
            this._tableLayoutPanel.Controls.Add(this._actualDatesHeaderLabel, 12, 0);
            this._tableLayoutPanel.Controls.Add(this._actualAmountCurrencyEditor, 5, 12);
            this._tableLayoutPanel.Controls.Add(this._activitySearchTextBox, 2, 2);
            this._tableLayoutPanel.Controls.Add(this._calculateAmountUltraCheckEditor, 1, 9);
            this._tableLayoutPanel.Controls.Add(this._budgetedAmountCurrencyEditor, 5, 11);
            this._tableLayoutPanel.Controls.Add(this._budgetedHoursDropDownCalculator, 2, 11);
            this._tableLayoutPanel.Controls.Add(this._targetDatesHeaderLabel, 8, 0);
            this._tableLayoutPanel.Controls.Add(this._budgetedHoursLabel, 2, 10);
            this._tableLayoutPanel.Controls.Add(this._clientTextbox, 2, 5);
            this._tableLayoutPanel.Controls.Add(this._budgetedAmountLabel, 5, 10);
            this._tableLayoutPanel.Controls.Add(this._orderUltraTextEditor, 2, 1);
            this._tableLayoutPanel.Controls.Add(this._trackingLabel, 1, 7);
            this._tableLayoutPanel.Controls.Add(this._budgetInfoHeaderLabel, 0, 8);
            this._tableLayoutPanel.Controls.Add(this._projectLabel, 1, 6);
            this._tableLayoutPanel.Controls.Add(this._clientLabel, 1, 5);
            this._tableLayoutPanel.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._orderLabel, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._activityLabel, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._taskInfoHeaderLabel, 0, 4);
            this._tableLayoutPanel.Controls.Add(this._actualLabel, 1, 12);
            this._tableLayoutPanel.Controls.Add(this._budgetedLabel, 1, 11);
            this._tableLayoutPanel.Controls.Add(this._remainingLabel, 1, 13);
            this._tableLayoutPanel.Controls.Add(this._actualHoursDropDownCalculator, 2, 12);
            this._tableLayoutPanel.Controls.Add(this._descriptionLabel, 1, 3);
            this._tableLayoutPanel.Controls.Add(this._descriptionTextBox, 2, 3);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 16;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(792, 442);
            this._tableLayoutPanel.TabIndex = 15;
            // 
            // _actualCompleteDateDropDownCalendar
            // 
            this._actualCompleteDateDropDownCalendar.AutoSize = false;
            this._actualCompleteDateDropDownCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
            this._actualCompleteDateDropDownCalendar.Location = new System.Drawing.Point(687, 54);
            this._actualCompleteDateDropDownCalendar.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._actualCompleteDateDropDownCalendar.Name = "_actualCompleteDateDropDownCalendar";
            this._actualCompleteDateDropDownCalendar.NonAutoSizeHeight = 21;
            this._actualCompleteDateDropDownCalendar.Size = new System.Drawing.Size(79, 22);
            this._actualCompleteDateDropDownCalendar.TabIndex = 16;
            this._actualCompleteDateDropDownCalendar.Value = new System.DateTime(2004, 3, 18, 0, 0, 0, 0);
            // 
            // _commentUltraTextEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._commentUltraTextEditor, 14);
            this._commentUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._commentUltraTextEditor.Location = new System.Drawing.Point(11, 393);
            this._commentUltraTextEditor.Multiline = true;
            this._commentUltraTextEditor.Name = "_commentUltraTextEditor";
            this._commentUltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Both;
            this._commentUltraTextEditor.Size = new System.Drawing.Size(755, 46);
            this._commentUltraTextEditor.TabIndex = 20;
            // 
            // _solutionPanel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._solutionPanel, 7);
            this._solutionPanel.Controls.Add(this._solutionControl);
            this._solutionPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._solutionPanel.Location = new System.Drawing.Point(303, 289);
            this._solutionPanel.Name = "_solutionPanel";
            this._tableLayoutPanel.SetRowSpan(this._solutionPanel, 3);
            this._solutionPanel.Size = new System.Drawing.Size(486, 72);
            this._solutionPanel.TabIndex = 19;
            // 
            // _solutionControl
            // 
            this._solutionControl.AutoSize = true;
            this._solutionControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._solutionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._solutionControl.Location = new System.Drawing.Point(0, 0);
            this._solutionControl.Margin = new System.Windows.Forms.Padding(0);
            this._solutionControl.Name = "_solutionControl";
            this._solutionControl.Size = new System.Drawing.Size(486, 72);
            this._solutionControl.TabIndex = 19;
            // 
            // _commentHeaderLabel
            // 
            this._commentHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._commentHeaderLabel, 17);
            this._commentHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._commentHeaderLabel.Location = new System.Drawing.Point(3, 364);
            this._commentHeaderLabel.Name = "_commentHeaderLabel";
            this._commentHeaderLabel.Size = new System.Drawing.Size(786, 26);
            this._commentHeaderLabel.TabIndex = 13;
            // 
            // _solutionHeaderLabel
            // 
            this._solutionHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._solutionHeaderLabel, 8);
            this._solutionHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._solutionHeaderLabel.Location = new System.Drawing.Point(295, 260);
            this._solutionHeaderLabel.Name = "_solutionHeaderLabel";
            this._solutionHeaderLabel.Size = new System.Drawing.Size(494, 26);
            this._solutionHeaderLabel.TabIndex = 13;
            // 
            // _reminderDateTimeControl
            // 
            this._reminderDateTimeControl.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this._reminderDateTimeControl.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel.SetColumnSpan(this._reminderDateTimeControl, 5);
            this._reminderDateTimeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reminderDateTimeControl.Location = new System.Drawing.Point(445, 237);
            this._reminderDateTimeControl.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this._reminderDateTimeControl.Name = "_reminderDateTimeControl";
            this._reminderDateTimeControl.Size = new System.Drawing.Size(321, 21);
            this._reminderDateTimeControl.TabIndex = 18;
            // 
            // _targetCompleteDateDropDownCalendar
            // 
            this._targetCompleteDateDropDownCalendar.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this._targetCompleteDateDropDownCalendar.BackColor = System.Drawing.SystemColors.Window;
            this._targetCompleteDateDropDownCalendar.DateOnly = true;
            this._targetCompleteDateDropDownCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
            this._targetCompleteDateDropDownCalendar.HideTime = true;
            this._targetCompleteDateDropDownCalendar.Location = new System.Drawing.Point(445, 55);
            this._targetCompleteDateDropDownCalendar.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this._targetCompleteDateDropDownCalendar.Name = "_targetCompleteDateDropDownCalendar";
            this._targetCompleteDateDropDownCalendar.Size = new System.Drawing.Size(79, 21);
            this._targetCompleteDateDropDownCalendar.TabIndex = 14;
            this._targetCompleteDateDropDownCalendar.Value = new System.DateTime(2004, 3, 18, 0, 0, 0, 0);
            // 
            // _reminderCheckBox
            // 
            this._reminderCheckBox.AutoSize = true;
            this._reminderCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reminderCheckBox.Location = new System.Drawing.Point(303, 237);
            this._reminderCheckBox.Name = "_reminderCheckBox";
            this._reminderCheckBox.Size = new System.Drawing.Size(136, 20);
            this._reminderCheckBox.TabIndex = 17;
            this._reminderCheckBox.CheckedChanged += new System.EventHandler(this._reminderCheckBox_CheckedChanged);
            // 
            // _actualStartDateDropDownCalendar
            // 
            this._actualStartDateDropDownCalendar.AutoSize = false;
            this._actualStartDateDropDownCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
            this._actualStartDateDropDownCalendar.Location = new System.Drawing.Point(687, 28);
            this._actualStartDateDropDownCalendar.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._actualStartDateDropDownCalendar.Name = "_actualStartDateDropDownCalendar";
            this._actualStartDateDropDownCalendar.NonAutoSizeHeight = 21;
            this._actualStartDateDropDownCalendar.Size = new System.Drawing.Size(79, 22);
            this._actualStartDateDropDownCalendar.TabIndex = 15;
            this._actualStartDateDropDownCalendar.Value = new System.DateTime(2004, 10, 18, 0, 0, 0, 0);
            // 
            // _assignedPanel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._assignedPanel, 7);
            this._assignedPanel.Controls.Add(this._assignmentView);
            this._assignedPanel.Controls.Add(this._assignedStaffControl);
            this._assignedPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._assignedPanel.Location = new System.Drawing.Point(303, 130);
            this._assignedPanel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this._assignedPanel.Name = "_assignedPanel";
            this._tableLayoutPanel.SetRowSpan(this._assignedPanel, 4);
            this._assignedPanel.Size = new System.Drawing.Size(486, 101);
            this._assignedPanel.TabIndex = 16;
            // 
            // _assignmentView
            // 
            this._assignmentView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._assignmentView.Location = new System.Drawing.Point(0, 0);
            this._assignmentView.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this._assignmentView.Name = "_assignmentView";
            this._assignmentView.Size = new System.Drawing.Size(486, 101);
            this._assignmentView.TabIndex = 16;
            // 
            // _assignedStaffControl
            // 
            this._assignedStaffControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._assignedStaffControl.BackColor = System.Drawing.Color.Transparent;
            this._assignedStaffControl.HasPrimaryAssignment = true;
            this._assignedStaffControl.Location = new System.Drawing.Point(104, 29);
            this._assignedStaffControl.Margin = new System.Windows.Forms.Padding(0);
            this._assignedStaffControl.Name = "_assignedStaffControl";
            this._assignedStaffControl.OnlyAllowOneSelection = false;
            this._assignedStaffControl.Size = new System.Drawing.Size(414, 50);
            this._assignedStaffControl.TabIndex = 15;
            // 
            // _assignedHeaderLabel
            // 
            this._assignedHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._assignedHeaderLabel, 8);
            this._assignedHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._assignedHeaderLabel.Location = new System.Drawing.Point(295, 104);
            this._assignedHeaderLabel.Name = "_assignedHeaderLabel";
            this._assignedHeaderLabel.Size = new System.Drawing.Size(494, 26);
            this._assignedHeaderLabel.TabIndex = 10;
            // 
            // _remainingHoursButton
            // 
            this._remainingHoursButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._remainingHoursButton.Location = new System.Drawing.Point(170, 340);
            this._remainingHoursButton.Margin = new System.Windows.Forms.Padding(0, 2, 0, 1);
            this._remainingHoursButton.Name = "_remainingHoursButton";
            this._remainingHoursButton.Size = new System.Drawing.Size(20, 23);
            this._remainingHoursButton.TabIndex = 12;
            this._remainingHoursButton.UseVisualStyleBackColor = true;
            this._remainingHoursButton.Click += new System.EventHandler(this._remainingHoursButton_Click);
            // 
            // _actualCompleteDateLabel
            // 
            this._actualCompleteDateLabel.AutoSize = true;
            this._actualCompleteDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._actualCompleteDateLabel.Location = new System.Drawing.Point(546, 52);
            this._actualCompleteDateLabel.Name = "_actualCompleteDateLabel";
            this._actualCompleteDateLabel.Size = new System.Drawing.Size(135, 26);
            this._actualCompleteDateLabel.TabIndex = 2;
            // 
            // _targetStartDateDropDownCalendar
            // 
            this._targetStartDateDropDownCalendar.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this._targetStartDateDropDownCalendar.BackColor = System.Drawing.SystemColors.Window;
            this._targetStartDateDropDownCalendar.DateOnly = true;
            this._targetStartDateDropDownCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
            this._targetStartDateDropDownCalendar.HideTime = true;
            this._targetStartDateDropDownCalendar.Location = new System.Drawing.Point(445, 29);
            this._targetStartDateDropDownCalendar.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this._targetStartDateDropDownCalendar.Name = "_targetStartDateDropDownCalendar";
            this._targetStartDateDropDownCalendar.Size = new System.Drawing.Size(79, 21);
            this._targetStartDateDropDownCalendar.TabIndex = 13;
            this._targetStartDateDropDownCalendar.Value = new System.DateTime(2004, 10, 18, 0, 0, 0, 0);
            // 
            // _actualStartDateLabel
            // 
            this._actualStartDateLabel.AutoSize = true;
            this._actualStartDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._actualStartDateLabel.Location = new System.Drawing.Point(546, 26);
            this._actualStartDateLabel.Name = "_actualStartDateLabel";
            this._actualStartDateLabel.Size = new System.Drawing.Size(135, 26);
            this._actualStartDateLabel.TabIndex = 0;
            // 
            // _trackingDropDownList
            // 
            this._trackingDropDownList.AutoSize = false;
            this._tableLayoutPanel.SetColumnSpan(this._trackingDropDownList, 5);
            this._trackingDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._trackingDropDownList.Location = new System.Drawing.Point(107, 184);
            this._trackingDropDownList.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._trackingDropDownList.Name = "_trackingDropDownList";
            this._trackingDropDownList.Size = new System.Drawing.Size(174, 22);
            this._trackingDropDownList.TabIndex = 5;
            // 
            // _completeTargetDateLabel
            // 
            this._completeTargetDateLabel.AutoSize = true;
            this._completeTargetDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._completeTargetDateLabel.Location = new System.Drawing.Point(303, 52);
            this._completeTargetDateLabel.Name = "_completeTargetDateLabel";
            this._completeTargetDateLabel.Size = new System.Drawing.Size(136, 26);
            this._completeTargetDateLabel.TabIndex = 2;
            // 
            // _remainingHoursCalculatorDropDown
            // 
            appearance2.TextHAlignAsString = "Right";
            this._remainingHoursCalculatorDropDown.Appearance = appearance2;
            this._remainingHoursCalculatorDropDown.AutoSize = false;
            this._remainingHoursCalculatorDropDown.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDownList;
            this._remainingHoursCalculatorDropDown.CalculatorShowMemoryButtons = false;
            this._remainingHoursCalculatorDropDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this._remainingHoursCalculatorDropDown.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this._remainingHoursCalculatorDropDown.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.Hours;
            this._remainingHoursCalculatorDropDown.Location = new System.Drawing.Point(107, 340);
            this._remainingHoursCalculatorDropDown.Margin = new System.Windows.Forms.Padding(3, 2, 0, 2);
            this._remainingHoursCalculatorDropDown.Name = "_remainingHoursCalculatorDropDown";
            this._remainingHoursCalculatorDropDown.Size = new System.Drawing.Size(63, 22);
            this._remainingHoursCalculatorDropDown.TabIndex = 11;
            this._remainingHoursCalculatorDropDown.Enter += new System.EventHandler(this._remainingHoursCalculatorDropDown_Enter);
            this._remainingHoursCalculatorDropDown.Validating += new System.ComponentModel.CancelEventHandler(this._remainingHoursCalculatorDropDown_Validating);
            this._remainingHoursCalculatorDropDown.Validated += new System.EventHandler(this._remainingHoursCalculatorDropDown_Validated);
            // 
            // _startTargetDateLabel
            // 
            this._startTargetDateLabel.AutoSize = true;
            this._startTargetDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._startTargetDateLabel.Location = new System.Drawing.Point(303, 26);
            this._startTargetDateLabel.Name = "_startTargetDateLabel";
            this._startTargetDateLabel.Size = new System.Drawing.Size(136, 26);
            this._startTargetDateLabel.TabIndex = 0;
            // 
            // _projectTextBox
            // 
            this._projectTextBox.AutoSize = false;
            this._tableLayoutPanel.SetColumnSpan(this._projectTextBox, 5);
            this._projectTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._projectTextBox.Location = new System.Drawing.Point(107, 158);
            this._projectTextBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._projectTextBox.Name = "_projectTextBox";
            this._projectTextBox.ReadOnly = true;
            this._projectTextBox.Size = new System.Drawing.Size(174, 22);
            this._projectTextBox.TabIndex = 4;
            this._projectTextBox.TabStop = false;
            // 
            // _actualDatesHeaderLabel
            // 
            this._actualDatesHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._actualDatesHeaderLabel, 4);
            this._actualDatesHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._actualDatesHeaderLabel.Location = new System.Drawing.Point(538, 0);
            this._actualDatesHeaderLabel.Name = "_actualDatesHeaderLabel";
            this._actualDatesHeaderLabel.Size = new System.Drawing.Size(251, 26);
            this._actualDatesHeaderLabel.TabIndex = 8;
            // 
            // _actualAmountCurrencyEditor
            // 
            appearance3.TextHAlignAsString = "Right";
            this._actualAmountCurrencyEditor.Appearance = appearance3;
            this._actualAmountCurrencyEditor.AutoSize = false;
            this._actualAmountCurrencyEditor.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDownList;
            this._actualAmountCurrencyEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._actualAmountCurrencyEditor.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this._actualAmountCurrencyEditor.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.Default;
            this._actualAmountCurrencyEditor.Location = new System.Drawing.Point(201, 314);
            this._actualAmountCurrencyEditor.Margin = new System.Windows.Forms.Padding(3, 2, 0, 2);
            this._actualAmountCurrencyEditor.Name = "_actualAmountCurrencyEditor";
            this._actualAmountCurrencyEditor.ReadOnly = true;
            this._actualAmountCurrencyEditor.Size = new System.Drawing.Size(63, 22);
            this._actualAmountCurrencyEditor.TabIndex = 10;
            this._actualAmountCurrencyEditor.TabStop = false;
            this._actualAmountCurrencyEditor.UseSymbols = true;
            // 
            // _activitySearchTextBox
            // 
            this._activitySearchTextBox.AutoSize = false;
            this._tableLayoutPanel.SetColumnSpan(this._activitySearchTextBox, 5);
            this._activitySearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._activitySearchTextBox.Location = new System.Drawing.Point(107, 54);
            this._activitySearchTextBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._activitySearchTextBox.Name = "_activitySearchTextBox";
            this._activitySearchTextBox.Size = new System.Drawing.Size(174, 22);
            this._activitySearchTextBox.TabIndex = 2;
            this._activitySearchTextBox.Enter += new System.EventHandler(this._activitySearchTextBox_Enter);
            this._activitySearchTextBox.UserChangedValue += new System.EventHandler(this._activitySearchTextBox_UserChangedValue);
            this._activitySearchTextBox.Validated += new System.EventHandler(this._activitySearchTextBox_Validated);
            // 
            // _calculateAmountUltraCheckEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._calculateAmountUltraCheckEditor, 5);
            this._calculateAmountUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._calculateAmountUltraCheckEditor.Location = new System.Drawing.Point(11, 237);
            this._calculateAmountUltraCheckEditor.Name = "_calculateAmountUltraCheckEditor";
            this._calculateAmountUltraCheckEditor.Size = new System.Drawing.Size(250, 20);
            this._calculateAmountUltraCheckEditor.TabIndex = 6;
            // 
            // _budgetedHoursDropDownCalculator
            // 
            appearance4.TextHAlignAsString = "Right";
            this._budgetedHoursDropDownCalculator.Appearance = appearance4;
            this._budgetedHoursDropDownCalculator.AutoSize = false;
            this._budgetedHoursDropDownCalculator.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDownList;
            this._budgetedHoursDropDownCalculator.CalculatorShowMemoryButtons = false;
            this._tableLayoutPanel.SetColumnSpan(this._budgetedHoursDropDownCalculator, 2);
            this._budgetedHoursDropDownCalculator.Dock = System.Windows.Forms.DockStyle.Fill;
            this._budgetedHoursDropDownCalculator.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.Hours;
            this._budgetedHoursDropDownCalculator.Location = new System.Drawing.Point(107, 288);
            this._budgetedHoursDropDownCalculator.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._budgetedHoursDropDownCalculator.Name = "_budgetedHoursDropDownCalculator";
            this._budgetedHoursDropDownCalculator.Size = new System.Drawing.Size(80, 22);
            this._budgetedHoursDropDownCalculator.TabIndex = 7;
            this._budgetedHoursDropDownCalculator.Enter += new System.EventHandler(this._budgetedHoursDropDownCalculator_Enter);
            this._budgetedHoursDropDownCalculator.Validated += new System.EventHandler(this._budgetedHoursDropDownCalculator_Validated);
            // 
            // _targetDatesHeaderLabel
            // 
            this._targetDatesHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._targetDatesHeaderLabel, 4);
            this._targetDatesHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._targetDatesHeaderLabel.Location = new System.Drawing.Point(295, 0);
            this._targetDatesHeaderLabel.Name = "_targetDatesHeaderLabel";
            this._targetDatesHeaderLabel.Size = new System.Drawing.Size(237, 26);
            this._targetDatesHeaderLabel.TabIndex = 6;
            // 
            // _budgetedHoursLabel
            // 
            this._budgetedHoursLabel.AddColon = false;
            this._budgetedHoursLabel.AutoSize = true;
            this._budgetedHoursLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._budgetedHoursLabel.Location = new System.Drawing.Point(107, 260);
            this._budgetedHoursLabel.Name = "_budgetedHoursLabel";
            this._budgetedHoursLabel.Size = new System.Drawing.Size(60, 26);
            this._budgetedHoursLabel.TabIndex = 2;
            this._budgetedHoursLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // _clientTextbox
            // 
            this._clientTextbox.AutoSize = false;
            this._tableLayoutPanel.SetColumnSpan(this._clientTextbox, 5);
            this._clientTextbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._clientTextbox.Location = new System.Drawing.Point(107, 132);
            this._clientTextbox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._clientTextbox.Name = "_clientTextbox";
            this._clientTextbox.ReadOnly = true;
            this._clientTextbox.Size = new System.Drawing.Size(174, 22);
            this._clientTextbox.TabIndex = 3;
            this._clientTextbox.TabStop = false;
            // 
            // _budgetedAmountLabel
            // 
            this._budgetedAmountLabel.AddColon = false;
            this._budgetedAmountLabel.AutoSize = true;
            this._budgetedAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._budgetedAmountLabel.Location = new System.Drawing.Point(201, 260);
            this._budgetedAmountLabel.Name = "_budgetedAmountLabel";
            this._budgetedAmountLabel.Size = new System.Drawing.Size(60, 26);
            this._budgetedAmountLabel.TabIndex = 5;
            this._budgetedAmountLabel.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            // 
            // _orderUltraTextEditor
            // 
            this._orderUltraTextEditor.AutoSize = false;
            this._tableLayoutPanel.SetColumnSpan(this._orderUltraTextEditor, 2);
            this._orderUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._orderUltraTextEditor.Location = new System.Drawing.Point(107, 28);
            this._orderUltraTextEditor.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._orderUltraTextEditor.Name = "_orderUltraTextEditor";
            this._orderUltraTextEditor.Size = new System.Drawing.Size(80, 22);
            this._orderUltraTextEditor.TabIndex = 1;
            // 
            // _trackingLabel
            // 
            this._trackingLabel.AutoSize = true;
            this._trackingLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._trackingLabel.Location = new System.Drawing.Point(11, 182);
            this._trackingLabel.Name = "_trackingLabel";
            this._trackingLabel.Size = new System.Drawing.Size(90, 26);
            this._trackingLabel.TabIndex = 0;
            // 
            // _budgetInfoHeaderLabel
            // 
            this._budgetInfoHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._budgetInfoHeaderLabel, 8);
            this._budgetInfoHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._budgetInfoHeaderLabel.Location = new System.Drawing.Point(3, 208);
            this._budgetInfoHeaderLabel.Name = "_budgetInfoHeaderLabel";
            this._budgetInfoHeaderLabel.Size = new System.Drawing.Size(286, 26);
            this._budgetInfoHeaderLabel.TabIndex = 4;
            // 
            // _projectLabel
            // 
            this._projectLabel.AutoSize = true;
            this._projectLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._projectLabel.Location = new System.Drawing.Point(11, 156);
            this._projectLabel.Name = "_projectLabel";
            this._projectLabel.Size = new System.Drawing.Size(90, 26);
            this._projectLabel.TabIndex = 6;
            // 
            // _clientLabel
            // 
            this._clientLabel.AutoSize = true;
            this._clientLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._clientLabel.Location = new System.Drawing.Point(11, 130);
            this._clientLabel.Name = "_clientLabel";
            this._clientLabel.Size = new System.Drawing.Size(90, 26);
            this._clientLabel.TabIndex = 7;
            // 
            // _identificationHeaderLabel
            // 
            this._identificationHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._identificationHeaderLabel, 8);
            this._identificationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._identificationHeaderLabel.Location = new System.Drawing.Point(3, 0);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new System.Drawing.Size(286, 26);
            this._identificationHeaderLabel.TabIndex = 0;
            // 
            // _orderLabel
            // 
            this._orderLabel.AutoSize = true;
            this._orderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._orderLabel.Location = new System.Drawing.Point(11, 26);
            this._orderLabel.Name = "_orderLabel";
            this._orderLabel.Size = new System.Drawing.Size(90, 26);
            this._orderLabel.TabIndex = 0;
            // 
            // _activityLabel
            // 
            this._activityLabel.AutoSize = true;
            this._activityLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._activityLabel.Location = new System.Drawing.Point(11, 52);
            this._activityLabel.Name = "_activityLabel";
            this._activityLabel.Size = new System.Drawing.Size(90, 26);
            this._activityLabel.TabIndex = 2;
            // 
            // _taskInfoHeaderLabel
            // 
            this._taskInfoHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._taskInfoHeaderLabel, 8);
            this._taskInfoHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._taskInfoHeaderLabel.Location = new System.Drawing.Point(3, 104);
            this._taskInfoHeaderLabel.Name = "_taskInfoHeaderLabel";
            this._taskInfoHeaderLabel.Size = new System.Drawing.Size(286, 26);
            this._taskInfoHeaderLabel.TabIndex = 2;
            // 
            // _actualLabel
            // 
            this._actualLabel.AutoSize = true;
            this._actualLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._actualLabel.Location = new System.Drawing.Point(11, 312);
            this._actualLabel.Name = "_actualLabel";
            this._actualLabel.Size = new System.Drawing.Size(90, 26);
            this._actualLabel.TabIndex = 1;
            // 
            // _budgetedLabel
            // 
            this._budgetedLabel.AutoSize = true;
            this._budgetedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._budgetedLabel.Location = new System.Drawing.Point(11, 286);
            this._budgetedLabel.Name = "_budgetedLabel";
            this._budgetedLabel.Size = new System.Drawing.Size(90, 26);
            this._budgetedLabel.TabIndex = 0;
            // 
            // _remainingLabel
            // 
            this._remainingLabel.AutoSize = true;
            this._remainingLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._remainingLabel.Location = new System.Drawing.Point(11, 338);
            this._remainingLabel.Name = "_remainingLabel";
            this._remainingLabel.Size = new System.Drawing.Size(90, 26);
            this._remainingLabel.TabIndex = 10;
            // 
            // _actualHoursDropDownCalculator
            // 
            appearance5.TextHAlignAsString = "Right";
            this._actualHoursDropDownCalculator.Appearance = appearance5;
            this._actualHoursDropDownCalculator.AutoSize = false;
            this._actualHoursDropDownCalculator.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDownList;
            this._actualHoursDropDownCalculator.CalculatorShowMemoryButtons = false;
            this._actualHoursDropDownCalculator.Dock = System.Windows.Forms.DockStyle.Fill;
            this._actualHoursDropDownCalculator.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
            this._actualHoursDropDownCalculator.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.Hours;
            this._actualHoursDropDownCalculator.Location = new System.Drawing.Point(107, 314);
            this._actualHoursDropDownCalculator.Margin = new System.Windows.Forms.Padding(3, 2, 0, 2);
            this._actualHoursDropDownCalculator.Name = "_actualHoursDropDownCalculator";
            this._actualHoursDropDownCalculator.ReadOnly = true;
            this._actualHoursDropDownCalculator.Size = new System.Drawing.Size(63, 22);
            this._actualHoursDropDownCalculator.TabIndex = 9;
            this._actualHoursDropDownCalculator.TabStop = false;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionLabel.Location = new System.Drawing.Point(11, 78);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new System.Drawing.Size(90, 26);
            this._descriptionLabel.TabIndex = 21;
            // 
            // _descriptionTextBox
            // 
            this._descriptionTextBox.AutoSize = false;
            this._tableLayoutPanel.SetColumnSpan(this._descriptionTextBox, 5);
            this._descriptionTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionTextBox.Location = new System.Drawing.Point(107, 80);
            this._descriptionTextBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._descriptionTextBox.Name = "_descriptionTextBox";
            this._descriptionTextBox.Size = new System.Drawing.Size(174, 22);
            this._descriptionTextBox.TabIndex = 3;
            // 
            // _linksTabPage
            // 
            this._linksTabPage.Controls.Add(this._linksControl);
            this._linksTabPage.Location = new System.Drawing.Point(4, 22);
            this._linksTabPage.Name = "_linksTabPage";
            this._linksTabPage.Size = new System.Drawing.Size(792, 442);
            this._linksTabPage.TabIndex = 7;
            this._linksTabPage.UseVisualStyleBackColor = true;
            // 
            // _linksControl
            // 
            this._linksControl.AutoScroll = true;
            this._linksControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._linksControl.Location = new System.Drawing.Point(0, 0);
            this._linksControl.Name = "_linksControl";
            this._linksControl.Size = new System.Drawing.Size(792, 442);
            this._linksControl.TabIndex = 0;
            // 
            // _customFieldsTabPage
            // 
            this._customFieldsTabPage.Controls.Add(this._customValueGrid);
            this._customFieldsTabPage.Location = new System.Drawing.Point(4, 22);
            this._customFieldsTabPage.Name = "_customFieldsTabPage";
            this._customFieldsTabPage.Size = new System.Drawing.Size(792, 442);
            this._customFieldsTabPage.TabIndex = 5;
            this._customFieldsTabPage.UseVisualStyleBackColor = true;
            // 
            // _customValueGrid
            // 
            this._customValueGrid.AutoScroll = true;
            this._customValueGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._customValueGrid.EnableOnTheFlyEditing = true;
            this._customValueGrid.Location = new System.Drawing.Point(0, 0);
            this._customValueGrid.Name = "_customValueGrid";
            this._customValueGrid.Padding = new System.Windows.Forms.Padding(4);
            this._customValueGrid.Size = new System.Drawing.Size(792, 442);
            this._customValueGrid.TabIndex = 2;
            // 
            // _historyTabPage
            // 
            this._historyTabPage.Controls.Add(this._historyGridControl);
            this._historyTabPage.Location = new System.Drawing.Point(4, 22);
            this._historyTabPage.Name = "_historyTabPage";
            this._historyTabPage.Padding = new System.Windows.Forms.Padding(3);
            this._historyTabPage.Size = new System.Drawing.Size(792, 442);
            this._historyTabPage.TabIndex = 8;
            this._historyTabPage.UseVisualStyleBackColor = true;
            // 
            // _historyGridControl
            // 
            this._historyGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._historyGridControl.Location = new System.Drawing.Point(3, 3);
            this._historyGridControl.Name = "_historyGridControl";
            this._historyGridControl.Size = new System.Drawing.Size(786, 436);
            this._historyGridControl.TabIndex = 4;
            // 
            // _percentCompleteLabel
            // 
            this._percentCompleteLabel.Location = new System.Drawing.Point(16, 80);
            this._percentCompleteLabel.Name = "_percentCompleteLabel";
            this._percentCompleteLabel.Size = new System.Drawing.Size(104, 24);
            this._percentCompleteLabel.TabIndex = 11;
            // 
            // _bindingSource
            // 
            this._bindingSource.DataSource = typeof(TelveTro.PracticeSchema.TableModules.Models.TaskModel);
            // 
            // TaskSetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._topPanel);
            this.Controls.Add(this._bottomPanel);
            this.Name = "TaskSetupScreen";
            this.Size = new System.Drawing.Size(800, 499);
            ((System.ComponentModel.ISupportInitialize)(this._budgetedAmountCurrencyEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._bottomPanel.ResumeLayout(false);
            this._rightButtonsFlowLayoutPanel.ResumeLayout(false);
            this._rightButtonsFlowLayoutPanel.PerformLayout();
            this._leftButtonsFlowLayoutPanel.ResumeLayout(false);
            this._leftButtonsFlowLayoutPanel.PerformLayout();
            this._topPanel.ResumeLayout(false);
            this._taskTabControl.ResumeLayout(false);
            this._mainTabPage.ResumeLayout(false);
            this._mainTabPage.PerformLayout();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._actualCompleteDateDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._commentUltraTextEditor)).EndInit();
            this._solutionPanel.ResumeLayout(false);
            this._solutionPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._reminderCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._actualStartDateDropDownCalendar)).EndInit();
            this._assignedPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._trackingDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._remainingHoursCalculatorDropDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._projectTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._actualAmountCurrencyEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._activitySearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._calculateAmountUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._budgetedHoursDropDownCalculator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientTextbox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._orderUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._actualHoursDropDownCalculator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionTextBox)).EndInit();
            this._linksTabPage.ResumeLayout(false);
            this._customFieldsTabPage.ResumeLayout(false);
            this._historyTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
