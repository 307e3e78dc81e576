/*
 * Hosts a task grid with a filter line, an open-only check box, a result-limit banner and a
 * collapsible history pane, and turns grid and menu activity into events for an outside handler.
 * That handler loads data: filter changes, the check box, sorting and the column chooser all end
 * in RefreshRequested, and the handler answers by calling SetTaskGridDataSource. Binding raises
 * the grid's InitializeLayout, which sets column visibility, order, calculators and captions from
 * two fixed column lists and the user's privileges, then applies saved grid settings. Row
 * selection drives TaskRowActivated, and RefreshHistoryTab fills the history pane for one task.
 * Sorting is left to the handler; the grid does not sort rows itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Presentation.Setup.ManageStaff;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using TelveTro.Practice.Controls;
using Formatter = TelveTro.Common.Formatter;
using SelectType = Infragistics.Win.UltraWinGrid.SelectType;
using GridEffects = TelveTro.Practice.Controls.Grid.GridEffects;
using Schema = TelveTro.PracticeSchema;
using TelveTro.Common.Controls;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    public partial class ManageTasksView : UserControl, ITranslator
    {
        #region Fields

        /// <summary>
        /// Settings key passed to CommonFilterSettings in OnLoad, so the filter line keeps its
        /// saved state under this name.
        /// </summary>
        public const string CommonFilterSettingsKey = "ManageProjectsControl.Task.1";
        /// <summary>
        /// Key of the button column that InitializeLayout adds to the grid; clicks on it raise
        /// TaskTargetClicked, and sorting on it is cancelled.
        /// </summary>
        public const string TargetLinkColumn = "Target_Link";
        private bool _canEditTasks;
        /// <summary>
        /// Prefix for the grid settings key; SetGridSettings does nothing while this is null or
        /// empty.
        /// </summary>
        private string _gridSettingsKeyBase;
        /// <summary>
        /// Set at the end of the first InitializeLayout; until then a new GridSettingsKeyBase is
        /// only stored, because InitializeLayout applies it anyway.
        /// </summary>
        private bool _initializedLayout;
        /// <summary>
        /// Single binding source between the grid and each new data collection, so
        /// SetTaskGridDataSource swaps only its DataSource.
        /// </summary>
        private readonly BindingSource _taskBindingSource;
        /// <summary>
        /// Custom field metadata from the last bound collection, read by InitializeLayout to decide
        /// how unknown columns are shown.
        /// </summary>
        private CustomFieldValueQueryReference _customFieldValueQueryReference;

        #endregion

        #region Events

        /// <summary>
        /// Raised first in OnLoad, before the designer check and filter setup, so handlers run even
        /// at design time.
        /// </summary>
        public event EventHandler<EventArgs> LoadView;
        /// <summary>
        /// Raised for each data row as the grid initializes it; group-by rows are skipped. Tag
        /// carries the grid row.
        /// </summary>
        public event EventHandler<ModelEventArgs<TaskViewModel>> TaskRowInitializing;
        public event EventHandler<ModelEventArgs<TaskViewModel>> TaskRowDoubleClicked;
        /// <summary>
        /// Raised after each selection change; Model is null unless exactly one row is selected.
        /// </summary>
        public event EventHandler<ModelEventArgs<TaskViewModel>> TaskRowActivated;
        public event EventHandler<EventArgs> EditSelectedTaskMenuClicked;
        public event EventHandler<EventArgs> EditSelectedTasksProjectMenuClicked;
        /// <summary>
        /// Raised before the grid deletes rows; setting Cancel on the arguments stops the deletion.
        /// </summary>
        public event EventHandler<ModelListEventArgs<TaskViewModel>> TaskDeleting;
        /// <summary>
        /// Raised by the filter line, the open-only check box, sort changes and column chooser
        /// closes; the handler is expected to reload and rebind the grid.
        /// </summary>
        public event EventHandler<ApplyFilterEventArgs> RefreshRequested;
		public event EventHandler<ModelEventArgs<TaskViewModel>> TaskTargetClicked;
        public event EventHandler<EventArgs> AddTaskMenuClicked;
        /// <summary>
        /// Forwards subscriptions straight to the result-limit banner, so the handler is attached
        /// to the banner and not stored here.
        /// </summary>
        public event EventHandler ResultLimitIncreased
        {
            add { _resultLimitIndicatorPanel.ResultLimitIncreased += value; }
            remove { _resultLimitIndicatorPanel.ResultLimitIncreased -= value; }
        }
        public event EventHandler<EventArgs> CompleteSelectedTasksClicked;
        /// <summary>
        /// Passed to TrackingDescriptionUpdater each time the context menu opens, which builds the
        /// tracking submenu items around it.
        /// </summary>
        public event EventHandler EditTrackingClicked;

        #endregion

        #region Properties

        /// <summary>
        /// Built again on every read, so labels follow the current glossary terms. Keys are grid
        /// column keys; each descriptor names the searchable field and its label. OnLoad uses the
        /// values as extra filter search fields and PerformTranslation uses the labels as column
        /// captions.
        /// </summary>
        [NotNull]
        private static Dictionary<string, GridColumnDescriptor> GridSearchColumns
        {
            get
            {
                // Glossary terms give the singular and plural words that are placed into the
                // resource format strings below.
                GlossaryTerm project = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
                GlossaryTerm task = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task);
                GlossaryTerm client = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client);
                GlossaryTerm activity = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity);
                GlossaryTerm assigned = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Assigned);
                GlossaryTerm staff = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff);
                GlossaryTerm office = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office);

                return new Dictionary<string, GridColumnDescriptor>
                {
                    {
                        "ProjectNumber", new GridColumnDescriptor(TaskEntity.ProjectProjectNumber)
                        {
                            Label =
                                StringFormatter.Format(
                                    Resources.Strings.ManageTasksView_ProjectNumberColumnChooserCaption,
                                    project.Singular)
                        }
                    },
                    {
                        "ProjectId", GridColumnDescriptor.ForString(Fields.ProjectTemplateProjectTemplateId.Name, project.Singular)
                    },
                    {
                        "ProjectDescription", GridColumnDescriptor.ForString(
                            Fields.ProjectDescription.Name,
                            StringFormatter.Format(
                                Resources.Strings.ManageTasksView_ProjectDescriptionColumnHeader,
                                project.Singular))
                    },
                    {
                        "ClientId", GridColumnDescriptor.ForString(
                            Fields.ClientClientId.Name,
                            StringFormatter.Format(
                                Resources.Strings.ManageTasksView_ClientIdColumnHeader,
                                client.Singular))
                    },
                    {
                        "GalsaVelscription", GridColumnDescriptor.ForString(
                            Fields.GalsaVelscription.Name,
                            DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Task", (string)TaskEntity.GalsaVelscription))
                    },
                    {
                        "ClientComplexity", new GridColumnDescriptor(ClientEntity.Complexity)
                        {
                            Label =
                                StringFormatter.Format(
                                    Resources.Strings.ManageTasksView_ClientComplexityColumnHeader,
                                    client.Singular)
                        }
                    },
                    {
                        "ClientName1", GridColumnDescriptor.ForString(
                            Fields.ClientName1.Name,
                            StringFormatter.Format(
                                Resources.Strings.ManageTasksView_ClientName1ColumnHeader,
                                client.Singular))
                    },
                    {
                        "PrincipalClientId", GridColumnDescriptor.ForString(
                            "principal__client_id",
                            StringFormatter.Format(
                                Resources.Strings.ManageTasksView_ParentClientColumnHeader,
                                client.Singular))
                    },
                    {
                        "CompletionOrder", new GridColumnDescriptor(TaskEntity.CompletionOrder)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_OrderColumnHeader
                        }
                    },
                    {
                        "Description", new GridColumnDescriptor(TaskEntity.Description)
                        {
                            Label = SetupStrings.ManageTasksView_TaskDescriptionColumnHeader
                        }
                    },
                    {
                        "Ready",
                        new GridColumnDescriptor(TaskEntity.Ready)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_ReadyColumnHeader
                        }
                    },
                    {
                        "ActivityId", GridColumnDescriptor.ForString(
                            Fields.ActivityActivityId.Name,
                            activity.Singular)
                    },
                    {
                        "ActivityActivityDescription", GridColumnDescriptor.ForString(
                            Fields.ActivityDescription.Name,
                            StringFormatter.Format(
                                Resources.Strings.ManageTasksView_ActivityDescriptionColumnHeader,
                                activity.Singular))
                    },
                    {
                        "AssignedStaffList", GridColumnDescriptor.ForString(
                            Fields.AssignedStaffList.Name,
                            assigned.Singular)
                    },
                    {
                        "OfficeId", GridColumnDescriptor.ForString(
                            Fields.OfficeId.Name,
                            office.Singular)
                    },
                    {
                        "TrackingDescription", GridColumnDescriptor.ForString(
                            Fields.TrackingDescriptionDescription.Name,
                            Resources.Strings.ManageTasksView_TrackingColumnHeader)
                    },
                    {
                        "ActualStartDate", new GridColumnDescriptor(TaskEntity.ActualStartDate)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_StartedColumnHeader
                        }
                    },
                    {
                        "ActualCompleteDate", new GridColumnDescriptor(TaskEntity.ActualCompleteDate)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_CompletedColumnHeader
                        }
                    },
                    {
                        "TargetStartDate", new GridColumnDescriptor(TaskEntity.TargetStartDate)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_TargetStartColumnHeader
                        }
                    },
                    {
                        "TargetCompleteDate", new GridColumnDescriptor(TaskEntity.TargetCompleteDate)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_TargetCompleteColumnHeader
                        }
                    },
                    {
                        "AssignedStaffIdList", GridColumnDescriptor.ForString(
                            Fields.AssignedStaffIdList.Name,
                            StringFormatter.Format(
                                Resources.Strings.ManageTasksView_AssignedIDColumnHeader,
                                assigned.Singular))
                    },
                    {
                        "AssignedStaffId", new GridColumnDescriptor(TaskEntity.StaffStaffId)
                        {
                            Label =
                                StringFormatter.Format(
                                    Resources.Strings.ManageTasksView_PrimaryAssignedIDColumnHeader,
                                    assigned.Singular)
                        }
                    },
                    {
                        "AssignedStaffDescription", GridColumnDescriptor.ForString(
                            Fields.StaffDescription.Name,
                            StringFormatter.Format(
                                Resources.Strings.ManageTasksView_PrimaryAssignedColumnHeader,
                                assigned.Singular))
                    },
                    {
                        "BudgetedHours", new GridColumnDescriptor(TaskEntity.BudgetedHours)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_BudgetedHoursColumnHeader
                        }
                    },
                    {
                        "BudgetedAmount", new GridColumnDescriptor(TaskEntity.BudgetedAmount)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_BudgetedAmountColumnHeader
                        }
                    },
                    {
                        "PostedActualHours", new GridColumnDescriptor(TaskEntity.PostedActualHours)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_ActualHoursColumnHeader
                        }
                    },
                    {
                        "PostedActualAmount", new GridColumnDescriptor(TaskEntity.PostedActualAmount)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_ActualAmountColumnHeader
                        }
                    },
                    {
                        "RemainingHours", new GridColumnDescriptor(TaskEntity.RemainingHours)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_RemainingHoursColumnHeader
                        }
                    },
                    {
                        "Comments", new GridColumnDescriptor(TaskEntity.Comments)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_Notes
                        }
                    },
                    {
                        "BudgetedHoursVariance", new GridColumnDescriptor(TaskEntity.BudgetedHoursVariance)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_BudgetedHoursVarianceColumnHeader
                        }
                    },
                    {
                        "BudgetedAmountVariance", new GridColumnDescriptor(TaskEntity.BudgetedAmountVariance)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_BudgetedAmountVarianceColumnHeader
                        }
                    },
                    {
                        "IsOverBudgetedHours", new GridColumnDescriptor(TaskEntity.IsOverBudgetedHours)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_IsOverBudgetedHoursColumnHeader
                        }
                    },
                    {
                        "IsOverBudgetedAmount", new GridColumnDescriptor(TaskEntity.IsOverBudgetedAmount)
                        {
                            Label =
                                Resources.Strings.ManageTasksView_IsOverBudgetedAmountColumnHeader
                        }
                    },
                    {
                        "TaskNumber", new GridColumnDescriptor(TaskEntity.TaskNumber)
                        {
                            Label =
                                StringFormatter.Format(
                                    Resources.Strings.ManageTasksView_TaskNumberColumnHeader,
                                    task.Singular)
                        }
                    },
                    {
                        "ProjectPriority", GridColumnDescriptor.ForString(
                            "project__priority__description",
                            StringFormatter.Format(
                                Resources.Strings.ManageTasksView_ProjectPriorityColumnHeader,
                                project.Singular))
                    },
                    {
                        "IsInWorkQueue", new GridColumnDescriptor(ScheduleItemEntity.StaffAssignmentMethodKey)
                        {
                            Label =
                                SetupStrings.ManageProjectsView_InWorkQueueColumnHeader
                        }
                    },
                    {
                        "StaffQualificationsFilterDescription", new GridColumnDescriptor(ScheduleItemEntity.StaffQualificationsFilterDescription)
                        {
                            Label = StringFormatter.Format(SetupStrings.ManageProjectsView_StaffQualificationsColumnHeader,
                                staff.Singular)
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Columns placed in this order in the grid, with the default visibility in Item2. False
        /// hides a column at first but leaves it in the column chooser; a key found here also skips
        /// the custom field and attribute rules in InitializeLayout.
        /// </summary>
        private readonly Tuple<string, bool>[] _visibleColumns = {
			Tuple.Create("ProjectId", true),
			Tuple.Create("ProjectDescription", true),
			Tuple.Create("ClientId", true),
			Tuple.Create("GalsaVelscription", true),
			Tuple.Create("ClientComplexity", false),
			Tuple.Create("ClientName1", false),
			Tuple.Create("PrincipalClientId", true),
			Tuple.Create("CompletionOrder", true),
			Tuple.Create("Description", true),
            Tuple.Create("Ready", true),
			Tuple.Create("ActivityId", true),
			Tuple.Create("ActivityActivityDescription", false),
			Tuple.Create("Target_Link", true),
			Tuple.Create("AssignedStaffList", true),
			Tuple.Create("IsInWorkQueue", true),
			Tuple.Create("StaffQualificationsFilterDescription", true),
			Tuple.Create("OfficeId", true),
			Tuple.Create("TargetStartDate", true),
			Tuple.Create("TargetCompleteDate", true),
			Tuple.Create("TrackingDescription", true),
			Tuple.Create("ActualStartDate", true),
			Tuple.Create("ActualCompleteDate", true),
			Tuple.Create("ProjectNumber", true),
			Tuple.Create("AssignedStaffId", false),
			Tuple.Create("AssignedStaffDescription", false),
			Tuple.Create("AssignedStaffIdList", false),
			Tuple.Create("Comments", false),
			Tuple.Create("TaskNumber", false),
			Tuple.Create("ProjectPriority", false),
		};

        /// <summary>
        /// Budget columns, all hidden by default. They are used only when the user holds the budget
        /// privilege, both for grid layout and for filter search fields.
        /// </summary>
        private readonly Tuple<string, bool>[] _budgetedColumns = {
			Tuple.Create("BudgetedHours", false),
			Tuple.Create("PostedActualHours", false),
			Tuple.Create("BudgetedHoursVariance", false),
			Tuple.Create("IsOverBudgetedHours", false),
			Tuple.Create("PostedActualAmount", false),
			Tuple.Create("BudgetedAmount", false),
			Tuple.Create("BudgetedAmountVariance", false),
			Tuple.Create("IsOverBudgetedAmount", false),
			Tuple.Create("RemainingHours", false)
		};

        #endregion

        #region Constructors

        /// <summary>
        /// The designer builds the controls first; the binding source and the sort and column
        /// chooser hooks are added after.
        /// </summary>
        public ManageTasksView()
        {
            InitializeComponent();

            _taskBindingSource = new BindingSource();

            tasksGrid.BeforeSortChange += tasksGrid_BeforeSortChange;
            tasksGrid.AfterSortChange += tasksGrid_AfterSortChange;
            // Closing the column chooser re-applies the current filter, which raises
            // RefreshRequested and reloads the grid.
            GridEffects.ApplyColumnChooserOnCloseEffect(tasksGrid, () => ForceRefresh());
        }

        /// <summary>
        /// Posted with BeginInvoke so the reload runs after the grid finishes its sort change, then
        /// RefreshView passes the current filter on.
        /// </summary>
        private void tasksGrid_AfterSortChange(object sender, BandEventArgs e)
        {
            BeginInvoke((MethodInvoker)RefreshView);
        }

        /// <summary>
        /// Only the first sorted column is checked. If it is the target link button column, the
        /// whole sort change is cancelled, because that column has no data to sort.
        /// </summary>
        private static void tasksGrid_BeforeSortChange(object sender, BeforeSortChangeEventArgs e)
        {
            if (e.SortedColumns.Count > 0 && e.SortedColumns[0].Key == TargetLinkColumn)
            {
                e.Cancel = true;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Reads the model behind the active row, or null when nothing is active or the row is a
        /// group row.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public TaskViewModel ActiveRowTask
        {
            get
            {
                var activeRow = tasksGrid.ActiveRow;
                return activeRow != null ? activeRow.ListObject as TaskViewModel : null;
            }
            set
            {
                // A null value leaves the active row as it is. Otherwise the first row in all
                // groups with the same TaskKey becomes active, and its group rows are expanded so
                // it can be seen.
                if (value != null)
                {
                    foreach (UltraGridRow row in tasksGrid.Rows.All)
                    {
                        if (row.ListObject is TaskViewModel model &&
                            model.TaskKey == value.TaskKey)
                        {
                            row.ExpandAncestors();
                            tasksGrid.ActiveRow = row;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An empty collection leaves the current selection unchanged. Otherwise the selection is
        /// replaced with the rows whose TaskKey is in the collection; keys with no row are ignored.
        /// </summary>
        public void SetSelectedTasks([NotNull] ICollection<TaskViewModel> tasks)
        {
            if(tasks.Count > 0)
            {
                List<UltraGridRow> rows = new List<UltraGridRow>(tasks.Count);
                SelectRowsRecursive(tasksGrid.Rows, tasks.Select(model => model.TaskKey).ToList(), rows);
                tasksGrid.Selected.Rows.Clear();
                tasksGrid.Selected.Rows.AddRange(rows.ToArray());
            }
        }

        /// <summary>
        /// Walks group rows depth first. Each key is removed from taskKeysList when its row is
        /// found, so one row is taken per key occurrence, and a level stops scanning once the list
        /// is empty. Example: keys {4, 9} with 9 in the first group: 9 is removed there, then 4 is
        /// found in a later group and the list is empty.
        /// </summary>
        private static void SelectRowsRecursive(IEnumerable<UltraGridRow> gridRows, IList<int> taskKeysList, IList<UltraGridRow> rows)
        {
            foreach (var row in gridRows)
            {
                if (row.IsGroupByRow)
                {
                    SelectRowsRecursive(row.ChildBands[0].Rows, taskKeysList, rows);
                }
                else if (row.ListObject is TaskViewModel model)
                {
                    if (taskKeysList.Remove(model.TaskKey))
                    {
                        row.ExpandAncestors();
                        rows.Add(row);
                        // This break only ends the loop at the current level; outer levels keep
                        // looping, but with an empty list no more rows are added.
                        if (taskKeysList.Count == 0) break;
                    }
                }
            }
        }

        [DefaultValue(false)]
        public bool CanEditTasks
        {
            get { return _canEditTasks; }
            set
            {
                // Editing allows multi-row selection; without it selection is limited to one row.
                // Ctrl+A and the complete and tracking menu items also check this flag.
                _canEditTasks = value;
                if (_canEditTasks)
                {
                    tasksGrid.DisplayLayout.Override.MaxSelectedRows = -1;
                }
                else
                {
                    tasksGrid.DisplayLayout.Override.MaxSelectedRows = 1;
                }
            }
        }

        [DefaultValue(false)]
        public bool CanEditTasksProjects { get; set; }

        [DefaultValue(false)]
        public bool CanAddTasks { get; set; }

        [DefaultValue(false)]
        public bool CanDeleteTasks { get; set; }

        /// <summary>
        /// Reads and writes the check box directly. Setting a new value raises CheckedChanged,
        /// which calls ForceRefresh.
        /// </summary>
        [DefaultValue(true)]
        public bool OpenTasksOnlyFilter
        {
            get { return openOnlyCheckBox.Checked; }
            set { openOnlyCheckBox.Checked = value; }
        }

        [DefaultValue(true)]
        public bool GroupingVisible
        {
            get { return tasksGrid.DisplayLayout.ViewStyleBand == ViewStyleBand.OutlookGroupBy; }
            set
            {
                // The AllowGroupBy line reads the getter after the view style is set, so both
                // settings always match the value passed.
                tasksGrid.DisplayLayout.ViewStyleBand = value ? ViewStyleBand.OutlookGroupBy : ViewStyleBand.Horizontal;
                tasksGrid.DisplayLayout.Override.AllowGroupBy = GroupingVisible ? DefaultableBoolean.True : DefaultableBoolean.False;
            }
        }

        [DefaultValue(true)]
        public bool FilterVisible
        {
            // True only when both the filter line and the check box are visible.
            get { return taskFilter.Visible && openOnlyCheckBox.Visible; }
            set
            {
                taskFilter.Visible = value;
                openOnlyCheckBox.Visible = value;
            }
        }

        [DefaultValue(false)]
        public bool IgnoreFilter { get; set; }

        [NotNull]
        public FilterSingleLineData CurrentFilterSettings
        {
            get { return taskFilter.Value; }
        }

        /// <summary>
        /// Optionally replaces the filter value, then asks the filter line to raise its apply
        /// event, which reaches FilterSingleLine_ApplyFilter and then RefreshRequested.
        /// </summary>
        public void ForceRefresh([CanBeNull] FilterSingleLineData filterSettings = null)
        {
            if (filterSettings != null)
            {
                taskFilter.Value = filterSettings;
            }
            taskFilter.FireRaiseApplyFilterEvent(false);
        }

        /// <summary>
        /// Raises RefreshRequested with the filter line's current filter without going back through
        /// the filter control.
        /// </summary>
        public void RefreshView()
        {
            OnRefreshRequested(taskFilter.CurrentFilter);
        }

        /// <summary>
        /// Returns a new list of the selected rows' models in selection order; group rows and rows
        /// with no task model are skipped. An empty selection gives an empty list.
        /// </summary>
        [NotNull]
        public ModelList<TaskViewModel> RetrieveSelectedTasks()
        {
            var selectedTasks = new ModelList<TaskViewModel>();
            foreach (UltraGridRow row in tasksGrid.Selected.Rows)
            {
                if (row.ListObject is TaskViewModel task)
                {
                    selectedTasks.Add(task);
                }
            }
            return selectedTasks;
        }

        #endregion

        #region Protected methods

        protected override void OnLoad(EventArgs e)
        {
            OnLoadView();

            // In the designer there is no data service, so privileges and filter setup are
            // skipped.
            if (ZenlelixEnvironment.InVisualStudio)
            {
                return;
            }
            var privileges = ServiceManager.CurrentDataService.Authorization.Privileges;
            // Without the history privilege the history pane is collapsed and hidden, and
            // RefreshHistoryTab then does nothing.
            if (!privileges.HasRole(Schema.Privileges.CSP_Data_SchItem_Project_History))
            {
                HideSplitter();
            }

            var filterSearchColumns = GridSearchColumns;
            IEnumerable<GridColumnDescriptor> fields = filterSearchColumns.Values;
            // Without the budget privilege, search fields whose key is in _budgetedColumns are
            // removed, so budget values cannot be searched.
            if (!privileges.HasRole(Schema.Privileges.CSP_Data_SchItem_Project_AccBudget))
                fields =
                    filterSearchColumns
                    .Where(searchColumn => _budgetedColumns.Find(searchColumn.Key) == null)
                    .Select(searchColumn => searchColumn.Value);


            // The filter line calls FilterSingleLine_ApplyFilter each time its filter is applied;
            // this is how filter changes reach RefreshRequested.
            var filterArgs = new LoadFilterArgs
            {
                FilterListName = "Task",
                ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
                FilterSettings = new CommonFilterSettings(CommonFilterSettingsKey),
                AdditionalSearchFields = fields,
            };

            taskFilter.LoadFilter(filterArgs);
        }

        protected virtual void OnLoadView()
        {
            if (LoadView != null)
            {
                LoadView(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Private methods

        private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
        {
            OnRefreshRequested(e);
        }

        private void OnRefreshRequested(ApplyFilterEventArgs e)
        {
            RefreshRequested?.Invoke(this, e);
        }

        /// <summary>
        /// Right-click handling only. A click on a row that is not selected selects just that row;
        /// a click on a selected row keeps a multi-row selection so the context menu acts on all of
        /// them. Group rows and empty space clear the selection.
        /// </summary>
        private void tasksGrid_MouseDown(object sender, MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Right) return;
            UltraGridRow row = null;
            // With no data bound, row stays null and only the active row is cleared below.
            if (tasksGrid.DataSource != null)
            {
                UIElement uiElement = tasksGrid.DisplayLayout.UIElement.ElementFromPoint(new System.Drawing.Point(e.X, e.Y));
                if (uiElement != null)
                {
                    row = (UltraGridRow) uiElement.GetContext(typeof (UltraGridRow));
                    if (row == null || row.IsGroupByRow)
                    {
                        tasksGrid.Selected.Rows.Clear();
                    }
                    else if (!row.Selected)
                    {
                        tasksGrid.Selected.Rows.Clear();
                        row.Selected = true;
                    }
                }
                else
                {
                    tasksGrid.Selected.Rows.Clear();
                }
            }
            // The active row follows the clicked data row, or is cleared when the click was not on
            // one.
            tasksGrid.ActiveRow = row;
        }

        private void tasksGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            if (e.Row.IsGroupByRow) return;
            OnTaskRowDoubleClicked(e.Row);
        }

        /// <summary>
        /// Tag carries the grid row. A row whose object is not a TaskViewModel raises nothing.
        /// </summary>
        private void OnTaskRowDoubleClicked(UltraGridRow row)
        {
            if (TaskRowDoubleClicked != null)
            {
                if (row.ListObject is TaskViewModel model)
                {
                    TaskRowDoubleClicked(this, new ModelEventArgs<TaskViewModel>
                    {
                        Model = model,
                        Tag = row
                    });
                }
            }
        }

        /// <summary>
        /// Runs when the grid is bound. Settings are removed first so saved settings do not mix
        /// with the defaults set here, and SetGridSettings puts them back at the end.
        /// </summary>
        private void tasksGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            tasksGrid.GridSettings = null;
            UltraGridBand band = e.Layout.Bands[0];
            bool canSeeBudgeted = ServiceManager.CurrentDataService.Authorization.Privileges.
                                                HasRole(Schema.Privileges.CSP_Data_SchItem_Project_AccBudget);
            foreach (UltraGridColumn col in band.Columns)
            {
                // A column in _visibleColumns is always handled; a budget column is handled only
                // with the budget privilege. Without it budget columns fall through to the general
                // rules below like any column not in the lists.
                Tuple<string, bool> t = _visibleColumns.Find(col.Key) ??
                    (canSeeBudgeted ? _budgetedColumns.Find(col.Key) : null);
                if (t != null)
                {  // if the column is in the list, set it's visibility and calculator
                    // Item2 is the default visibility; saved settings applied later in
                    // SetGridSettings can override it.
                    col.Hidden = !t.Item2;
                    if (col.Key == "BudgetedHours" ||
                        col.Key == "RemainingHours" ||
                        col.Key == "BudgetedHoursVariance")
                    {
                        // Hour columns take their scale from the budgeted-hours field; posted
                        // actual hours takes its own field's scale below.
                        GridEffects.SetColumnCalculator(col, ImpliedDecimalType.Hours, false, ScheduleItemEntity.BudgetedHours.Scale);
                    }
                    else if (col.Key == "BudgetedAmount" ||
                             col.Key == "BudgetedAmountVariance" ||
                             col.Key == "PostedActualAmount")
                    {
                        GridEffects.SetColumnCalculator(col, ImpliedDecimalType.Default, false);
                    }
                    else if (col.Key == "PostedActualHours")
                    {
                        GridEffects.SetColumnCalculator(col, ImpliedDecimalType.Hours, false, ScheduleItemEntity.PostedActualHours.Scale);
                    }
                    else if (col.Key == "ClientComplexity" && BrandManager.BrandId != "CS")
                    {
                        col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                        col.Hidden = true;
                    }
                }
                else  // if the column was not specified in the list
                    if (col.PropertyDescriptor == null)
                {
                    col.Hidden = true;
                    // Reads the reference stored by SetTaskGridDataSource, which is why that
                    // method stores it before binding.
                    CustomFieldValueColumn customField = _customFieldValueQueryReference.Columns[col.Key];
                    if (customField == null || customField.Invisible)
                    {
                        col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                    }
                }
                else if (!col.PropertyDescriptor.Attributes.Contains(InvisibleAttribute.No))
                {
                    // InvisibleAttribute specifies a column should be hidden by default.  If it is not specified as vislbile, we hide it
                    col.Hidden = true;
                    col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                }
            }

            // Every DateTime or nullable DateTime column in the band gets the shared date setup
            // from ManageProjectsView.
            foreach (UltraGridColumn dateColumn in DateColumns)
            {
                ManageProjectsView.InitializeDateColumn(dateColumn);
            }

            // The button column is unbound, so it is added only once and survives later layout
            // passes. Width is locked at 20 and it cannot be grouped; captions come from the
            // tooltip text.
            if (!band.Columns.Exists(TargetLinkColumn))
            {
                var targetLinkColumn = band.Columns.Add(TargetLinkColumn, "");
                targetLinkColumn.ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle.Always;
                targetLinkColumn.AllowGroupBy = DefaultableBoolean.False;
                targetLinkColumn.Width = 20;
                targetLinkColumn.ColumnChooserCaption = SetupStrings.ManageProjectsView_TargetLinkHeaderToolTip;
                targetLinkColumn.Header.ToolTipText = SetupStrings.ManageProjectsView_TargetLinkHeaderToolTip;
                targetLinkColumn.LockedWidth = true;
                
            }

            // External sorting: the grid shows sort indicators but leaves row order to the data,
            // which is reloaded after AfterSortChange.
            band.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;

            GridEffects.ApplyColumnChooserEffect(e.Layout);

            // Visible order follows _visibleColumns and then _budgetedColumns; Union keeps the
            // first list's order.
            GridEffects.SetColumnVisibleOrder(band.Columns,
                _visibleColumns.Union(_budgetedColumns).Select(tuple => tuple.Item1));
            GridEffects.AddMissingCustomFieldColumns(band, _customFieldValueQueryReference);
            e.Layout.Override.GroupByColumnsHidden = DefaultableBoolean.False;

            // Captions are set after the column setup so every column, including the added button
            // column, gets a translated header.
            PerformTranslation();

            // Outside handlers adjust the layout after the defaults and before saved settings, so
            // saved user choices are applied last.
            InitializeGridLayout?.Invoke(this, e);

            GridEffects.ApplyBooleanCheckImageColumnEffect(band);

            SetGridSettings();

            _initializedLayout = true;
        }

        /// <summary>
        /// Found by data type on each read, so it covers custom field date columns as well.
        /// </summary>
        [NotNull]
        public IEnumerable<UltraGridColumn> DateColumns
        {
            get{ return tasksGrid.DisplayLayout.Bands[0].Columns.Cast<UltraGridColumn>().Where(
                column => column.DataType == typeof(DateTime) || column.DataType == typeof(DateTime?)); }
        }

        /// <summary>
        /// Example: base "Projects." gives key "Projects.ManageTasksControl.Task.1". The history
        /// grid uses the same key. Saved column keys named ActivityDescription are mapped to
        /// Description so older settings still match the grid.
        /// </summary>
        private void SetGridSettings()
        {
            if (!string.IsNullOrEmpty(GridSettingsKeyBase))
            {
                string gridSettingsKey = GridSettingsKeyBase + "ManageTasksControl.Task.1";
                var settings = new CommonGridSettings(gridSettingsKey, true);
                settings.BandKeyMapping = new string[] { "Band 0" };
                GridEffects.ReplaceGridSettingsColumns(settings, "Band 0", key => key == "ActivityDescription" ? "Description" : key);
                tasksGrid.GridSettings = settings;
                _historyGridControl.ScreenSettingsKey = gridSettingsKey;
                OnGridSettingsInitialized();
            }
        }

        public event EventHandler<EventArgs> GridSettingsInitialized;

        private void OnGridSettingsInitialized()
        {
            if (GridSettingsInitialized != null)
            {
                GridSettingsInitialized(this, EventArgs.Empty);
            }
        }

        public event InitializeLayoutEventHandler InitializeGridLayout;

        private void deleteSelectedTaskMenuItem_Click(object sender, EventArgs e)
        {
            OnDeleteSelectedProjectsClicked();
        }

        /// <summary>
        /// Deletes selected rows without the grid's own prompt; tasksGrid_BeforeRowsDeleted then
        /// lets TaskDeleting cancel.
        /// </summary>
        private void OnDeleteSelectedProjectsClicked()
        {
            tasksGrid.DeleteSelectedRows(false);
        }

        private void editSelectedTaskMenuItem_Click(object sender, EventArgs e)
        {
            OnEditSelectedTasksClicked();
        }

        private void OnEditSelectedTasksClicked()
        {
            if (EditSelectedTaskMenuClicked != null)
            {
                EditSelectedTaskMenuClicked(this, EventArgs.Empty);
            }
        }

        private void editSelectedTasksProjectMenuItem_Click(object sender, EventArgs e)
        {
            OnEditSelectedTasksProjectClicked();
        }

        private void OnEditSelectedTasksProjectClicked()
        {
            EditSelectedTasksProjectMenuClicked?.Invoke(this, EventArgs.Empty);
        }

        private void addTaskMenuItem_Click(object sender, EventArgs e)
        {
            OnAddTaskMenuClicked();
        }

        private void OnAddTaskMenuClicked()
        {
            if (AddTaskMenuClicked != null)
            {
                AddTaskMenuClicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Opens the staff scheduling form for the selected tasks' schedule item keys under a wait
        /// cursor, then reloads the grid once it returns.
        /// </summary>
        private void _scheduleMenuItem_Click(object sender, EventArgs e)
        {
            using (new TemporaryWaitCursor())
            {
                ManageStaff.ManageStaffScreen.ScheduleItemsManageStaffOnTheFlyForm.ShowForm(
                    FindForm(), ServiceManager.CurrentDataService,
                    RetrieveSelectedTasks().Select(model => model.ScheduleItemKey), false);
            }
            RefreshView();
        }

        private void printTaskGridMenuItem_Click(object sender, EventArgs e)
        {
            this.tasksGrid.PrintPreviewSafely(RowPropertyCategories.All);
        }

        /// <summary>
        /// Rebuilt on every opening: item texts follow the current glossary terms, and visibility
        /// follows the selection and flags at that moment.
        /// </summary>
        private void taskContextMenu_Popup(object sender, EventArgs e)
        {
            GlossaryTerm task = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task);
            GlossaryTerm project = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);

            addTaskMenuItem.Text = StringFormatter.Format(Resources.Strings.ManageTasksView_AddTaskContextMenuItem, task.Singular);
            editSelectedTaskMenuItem.Text = StringFormatter.Format(Resources.Strings.ManageTasksView_EditSelectedTasksContextMenuItem, task.Plural);
            deleteSelectedTaskMenuItem.Text = StringFormatter.Format(Resources.Strings.ManageTasksView_DeleteSelectedTasksContextMenuItem, task.Plural);
            editSelectedTasksProjectMenuItem.Text = StringFormatter.Format(Resources.Strings.ManageTasksView_EditTasksProjectContextMenuItem, project.Singular);
            completeSelectedTasksMenuItem.Text = StringFormatter.Format(Resources.Strings.ManageTasksView_CompleteSelectedTasksContextMenuItem, task.Plural);
            editTrackingMenuItem.Text = Resources.Strings.ManageTasksView_ChangeTrackingContextMenuItem;
            _scheduleMenuItem.Text = StringFormatter.Format(Resources.Strings.ManageTasksView_ScheduleSelectedTasksContextMenuItem, task.Plural);
            printTaskGridMenuItem.Text = Resources.Strings.ManageTasksView_PrintGridContextMenuItem;

            bool itemIsSelected = tasksGrid.Selected.Rows.Count > 0;
            // Adding needs both permission and a fixed project key, because a new task needs a
            // project.
            addTaskMenuItem.Visible = CanAddTasks && ProjectKeyRestriction.HasValue;
            editSelectedTaskMenuItem.Visible = itemIsSelected;
            deleteSelectedTaskMenuItem.Visible = itemIsSelected && CanDeleteTasks;
            // This separator shows when any item above it is visible.
            menuItem1.Visible = addTaskMenuItem.Visible || editSelectedTaskMenuItem.Visible || deleteSelectedTaskMenuItem.Visible;

            // Editing a task's project needs exactly one selected row; its separator shows and
            // hides with it.
            bool enableEditProject = tasksGrid.Selected.Rows.Count == 1 && CanEditTasksProjects;
            editSelectedTasksProjectMenuItem.Visible = enableEditProject;
            _separatorEditProjectMenuItem.Visible = enableEditProject;

            completeSelectedTasksMenuItem.Visible = itemIsSelected && CanEditTasks;
            editTrackingMenuItem.Visible = itemIsSelected && CanEditTasks;
            menuItem2.Visible = itemIsSelected && CanEditTasks;
            
            IDataService service = ServiceManager.CurrentDataService;
            // The tracking submenu is rebuilt on each opening, and the table it returns is kept in
            // CachedTrackingDescription.
            CachedTrackingDescription = TrackingDescriptionUpdater.BuildTrackingDescriptionMenuItems
                (service, editTrackingMenuItem, EditTrackingClicked, true, true);

            // Scheduling needs a selection, the staff management license and the staff action
            // privilege.
            bool seeScheduleOptions = itemIsSelected && service.License.IsStaffManagementEnabled &&
                                      service.Authorization.Privileges.HasRole(Schema.Privileges.CSP_Actions_ManStaff);
            _scheduleMenuItem.Visible = seeScheduleOptions;
            _separatorScheduleMenuItem.Visible = seeScheduleOptions;
        }

        /// <summary>
        /// Collects the models of the rows about to be deleted. With no TaskDeleting handler the
        /// deletion goes ahead.
        /// </summary>
        private void tasksGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
        {
            var taskList = new ModelList<TaskViewModel>();

            foreach (UltraGridRow row in e.Rows)
            {
                if (row.ListObject is TaskViewModel task)
                {
                    taskList.Add(task);
                }
            }

            if (TaskDeleting != null)
            {
                var args = new ModelListEventArgs<TaskViewModel>
                {
                    ModelList = taskList
                };
                TaskDeleting(this, args);
                e.Cancel = args.Cancel;
            }
        }

        /// <summary>
        /// When the panel is narrower than the filter's minimum width plus the check box width plus
        /// 10, the check box moves from row 0 to row 1 under the filter. Example: with the
        /// designer's 640-pixel minimum and a 100-pixel check box, widths under 750 move it down.
        /// </summary>
        private void _tableLayoutPanel_Resize(object sender, EventArgs e)
        {
            if (DesignMode) return;

            if (_tableLayoutPanel.Width < taskFilter.MinimumSize.Width + openOnlyCheckBox.Width + 10)
            {
                if (_tableLayoutPanel.GetRow(openOnlyCheckBox) == 0)
                {
                    _tableLayoutPanel.Controls.Remove(openOnlyCheckBox);
                    _tableLayoutPanel.Controls.Add(openOnlyCheckBox, 1, 1);
                }
            }
            else
            {
                // Widening again moves the check box back beside the filter. GetRow checks stop it
                // being moved again on every resize.
                if (1 == _tableLayoutPanel.GetRow(openOnlyCheckBox))
                {
                    _tableLayoutPanel.Controls.Remove(openOnlyCheckBox);
                    _tableLayoutPanel.Controls.Add(openOnlyCheckBox, 1, 0);
                }
            }
        }

        private void tasksGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {

            if (e.Row.IsGroupByRow) return;

            OnTaskRowInitializing(e.Row);
        }

        /// <summary>
        /// The list object is cast directly, so data rows are expected to hold TaskViewModel
        /// objects.
        /// </summary>
        private void OnTaskRowInitializing(UltraGridRow row)
        {
            if (TaskRowInitializing != null)
            {
                TaskRowInitializing(this, new ModelEventArgs<TaskViewModel>
                {
                    Model = (TaskViewModel)row.ListObject,
                    Tag = row,
                });
            }
        }

        /// <summary>
        /// The designer sets Checked before it attaches this handler, so only later changes cause a
        /// reload.
        /// </summary>
        private void openOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ForceRefresh();
        }

        #endregion

        #region ITranslator Members

        /// <summary>
        /// Called from InitializeLayout as part of the ITranslator interface. Captions come from
        /// GridSearchColumns by column key; keys not found keep their current caption.
        /// </summary>
        public void PerformTranslation()
        {
            GlossaryTerm project = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
            GlossaryTerm showTasks = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task);
            openOnlyCheckBox.Text = StringFormatter.Format(Resources.Strings.ManageTasksView_OpenTasksOnlyCheckBox, showTasks.Plural);
            _historyTabPage.Text = SetupStrings.ClientSetupControl_History;

            var headerCaptionPairs = GridSearchColumns;
            UltraGridBand band = tasksGrid.DisplayLayout.Bands[0];
            foreach (UltraGridColumn col in band.Columns)
            {
                // The button column has no header text, only a chooser caption and a tooltip.
                if (col.Key == TargetLinkColumn)
                {
                    col.ColumnChooserCaption = SetupStrings.ManageProjectsView_TargetLinkHeaderToolTip;
                    col.Header.ToolTipText = SetupStrings.ManageProjectsView_TargetLinkHeaderToolTip;
                }
                else if (col.Key == "ProjectNumber")
                {
                    col.Header.Caption = StringFormatter.Format(Resources.Strings.ManageTasksView_ProjectNumberColumnHeader, project.Singular);
                    col.ColumnChooserCaption = StringFormatter.Format(Resources.Strings.ManageTasksView_ProjectNumberColumnChooserCaption, project.Singular);
                }
                else
                {
                    GridColumnDescriptor descriptor;
                    if (headerCaptionPairs.TryGetValue(col.Key, out descriptor))
                    {
                        col.Header.Caption = descriptor.Label;
                    }
                }
            }

            // The filter line translates its own texts.
            taskFilter.PerformTranslation();
        }

        private void tasksGrid_ClickCellButton(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key == TargetLinkColumn)
            {
                OnTaskTargetClicked(e.Cell.Row);
            }
        }

        /// <summary>
        /// Unlike the other row events, no Tag is set, so handlers get only the model.
        /// </summary>
        private void OnTaskTargetClicked(UltraGridRow row)
        {
            if (TaskTargetClicked != null)
            {
                TaskTargetClicked(this, new ModelEventArgs<TaskViewModel>
                {
                    Model = (TaskViewModel) row.ListObject,
                });
            }
        }

        #endregion

        private void tasksGrid_KeyDown(object sender, KeyEventArgs e)
        {
            // With no modifier keys, arrows and page keys move by row and are marked handled.
            // Shift and Control are false here, so plain moves are passed.
            if (!e.Alt && !e.Control && !e.Shift)
            {
                 switch (e.KeyCode)
                 {
                    case Keys.Up:
                        tasksGrid.PerformAction(UltraGridAction.AboveCell, e.Shift, e.Control);
                        e.Handled = true;
                        break;
                    case Keys.Down:
                        tasksGrid.PerformAction(UltraGridAction.BelowCell, e.Shift, e.Control);
                        e.Handled = true;
                        break;
                    case Keys.PageUp:
                        tasksGrid.PerformAction(UltraGridAction.PageUpRow, e.Shift, e.Control);
                        e.Handled = true;
                        break;
                    case Keys.PageDown:
                        tasksGrid.PerformAction(UltraGridAction.PageDownRow, e.Shift, e.Control);
                        e.Handled = true;
                        break;
                 }
            }

            // Ctrl+A selects all rows only when row selection is enabled and tasks can be edited.
            // Errors from the grid are logged as warnings.
            if (e.Control && e.KeyCode == Keys.A)
            {
                try
                {
                    if (tasksGrid.DisplayLayout.Bands[0].Override.SelectTypeRow != SelectType.None && CanEditTasks)
                    {
                        tasksGrid.Selected.Rows.Clear();
                        tasksGrid.Selected.Rows.AddRange(tasksGrid.Rows.All);
                    }
                }
                catch (InvalidOperationException ie)
                {
                    Logger.Warning(ie.Message);
                }
                catch (NullReferenceException ne)
                {
                    Logger.Warning(ne.Message);
                }
            }
            base.OnKeyDown(e);
        }

        [DefaultValue(false)]
        public bool RestrictToProjectKey { get; set; }

        /// <summary>
        /// Add Task shows in the context menu only when this has a value.
        /// </summary>
        [DefaultValue(null)]
        public int? ProjectKeyRestriction { get; set; }

        /// <summary>
        /// Turns the grid's loading indicator on or off.
        /// </summary>
        public void ToggleUpdate(bool onOff)
        {
            tasksGrid.LoadingIndicatorVisible = onOff;
        }

        public UltraGrid Grid
        {
            get { return tasksGrid; }
        }

        public ContextMenu TaskContextMenu
        {
            get { return taskContextMenu; }
        }

        public ContextMenu TableLayoutContextMenu
        {
            get { return _tableLayoutPanel.ContextMenu; }
            set { _tableLayoutPanel.ContextMenu = value; }
        }

        /// <summary>
        /// Filled each time the context menu opens, from the tracking submenu build.
        /// </summary>
        public DataTable CachedTrackingDescription { get; private set;  }
        
        public string FilterDescription { get {return taskFilter.FilterDescription; } }

        /// <summary>
        /// A change after the first layout reapplies settings at once; an equal value does nothing.
        /// </summary>
        [DefaultValue(null)]
        public string GridSettingsKeyBase
        {
            get { return _gridSettingsKeyBase; }
            set
            {
                if (_gridSettingsKeyBase != value)
                {
                    _gridSettingsKeyBase = value;
                    if (_initializedLayout)
                        SetGridSettings();
                }
            }
        }

        [DefaultValue("")]
        public string GridHeaderText
        {
            get { return tasksGrid.Text; }
            set { tasksGrid.Text = value; }
        }

        /// <summary>
        /// The custom field reference is stored before binding because InitializeLayout reads it.
        /// The banner shows when the row count reaches the limit; example: limit 500 and 500 rows
        /// shows it, 499 does not.
        /// </summary>
        public void SetTaskGridDataSource(CustomFieldModelCollection<TaskViewModel> dataSource)
        {
            _customFieldValueQueryReference = dataSource.CustomFieldValueQueryReference;

            _taskBindingSource.DataSource = dataSource;

            tasksGrid.SetDataBinding(_taskBindingSource, null);

            _resultLimitIndicatorPanel.Visible =
                                       dataSource.Count >= GridResultLimit;
        }

        private void completeSelectedTasksMenuItem_Click(object sender, EventArgs e)
        {
            OnCompleteSelectedTasksMenuItemClicked();
        }

        private void OnCompleteSelectedTasksMenuItemClicked()
        {
            CompleteSelectedTasksClicked?.Invoke(this, EventArgs.Empty);
        }

        public void ResetResultLimit()
        {
            _resultLimitIndicatorPanel.ResetResultLimit();
        }

        public void RestoreResultLimit(int value)
        {
            _resultLimitIndicatorPanel.RestoreResultLimit(value);
        }

        /// <summary>
        /// Collapses and hides the history pane. Because Panel2 is then not visible,
        /// RefreshHistoryTab skips loading.
        /// </summary>
        public void HideSplitter()
        {
            tasksSplitContainer.Panel2Collapsed = true;
            tasksSplitContainer.Panel2.Hide();
        }

        [DefaultValue(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HistoryPaneVisible
        {
            // Only collapses or restores the pane; it does not change Panel2's Visible flag, which
            // RefreshHistoryTab checks.
            get { return !tasksSplitContainer.Panel2Collapsed; }
            set { tasksSplitContainer.Panel2Collapsed = !value; }
        }

        public int GridResultLimit => _resultLimitIndicatorPanel.ResultLimit;

        public SortedColumnsCollection SortedColumns => tasksGrid.DisplayLayout.Bands[0].SortedColumns;

        public IEnumerable<string> VisibleColumnNames => Practice.Controls.Grid.GridEffects.GetVisibleColumnNames(tasksGrid.DisplayLayout.Bands[0]);

        /// <summary>
        /// Does nothing before data is bound, so no TaskRowActivated is raised then.
        /// </summary>
        private void tasksCommonAccessGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
        {
            if (tasksGrid.DataSource == null)
            {
                return;
            }
            TaskRowActivated?.Invoke(this, new ModelEventArgs<TaskViewModel>()
            {
                Model = RetrieveOneSelectedTask()
            });
        }

        /// <summary>
        /// Only when the pane is visible. A null model, or a task without the multiple-office
        /// history roles, sets an empty context that clears the history grid.
        /// </summary>
        public void RefreshHistoryTab(TaskViewModel model)
        {
            if(tasksSplitContainer.Panel2.Visible)
            {
				var historyContext = new HistoryContext(ServiceManager.CurrentDataService);
				if (model != null)
				{
					var scheduleItemKey = model.ScheduleItemKey;
					bool hasMultipleOfficeRole = Project.CheckScheduleItemHasMultipleOfficeRole(ServiceManager.CurrentDataService, scheduleItemKey,
						Schema.Privileges.CSP_Data_SchItem_Project_History_MOSS,
						Schema.Privileges.CSP_Data_SchItem_Project_History_MOSO);
					// Fills the context with the history of this one task, matched on TaskKey.
					if(hasMultipleOfficeRole)
						TaskEntity.Instance.GetHistory(historyContext, Fields.TaskKey == model.TaskKey, null);
				}

				_historyGridControl.HistoryContext = historyContext;
            }
        }

        /// <summary>
        /// Returns the single selected task, or null for no selection or several selected rows.
        /// </summary>
        private TaskViewModel RetrieveOneSelectedTask()
        {

            if (tasksGrid.Selected.Rows.Count == 1)
            {
                return tasksGrid.Selected.Rows[0].ListObject as TaskViewModel;
            }

            return null;
        }
    }
}
