/*
 * Runs the task grid of a project-management setup screen: it wires itself to a ManageTasksView
 * through its property setter, turns the view's events into edit, delete, complete, timer and
 * refresh actions, and sets the view's edit and delete permissions. Grid loads are snapshotted
 * from the view on the calling thread, queued on a BackgroundTaskQueue that cancels earlier loads,
 * and built by the static LoadTaskData into a model collection with custom field columns. The
 * first load asks only for an empty schema, then reloads at once with real rows. Row activation
 * feeds a debounce timer that refreshes the history tab. Dispose stops the timer and the queue,
 * and later grid loads do nothing.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.OptionalPromptDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.ActiveTimers;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using JetBrains.Annotations;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    public class ManageTasksPresenter : System.IDisposable
    {
        /// <summary>
        /// Each grid load clones this service and passes the clone to the static loader, so no two
        /// loads share one instance.
        /// </summary>
        private readonly IDataService _dataService = ServiceManager.CurrentDataService;
        /// <summary>
        /// Holds the pending grid load. Each new load cancels the earlier ones, so only the latest
        /// result is meant to reach the grid.
        /// </summary>
        private readonly BackgroundTaskQueue _tasksTaskQueue = new BackgroundTaskQueue();
        private ManageTasksView _manageTasksView;
        /// <summary>
        /// The task most recently activated in the grid. The history timer reads it on Tick, so it
        /// always refers to the last row activated before the delay ran out.
        /// </summary>
        private TaskViewModel _selectedTaskModel;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread and may touch the view directly. It
        /// is built in the constructor and disposed in Dispose.
        /// </summary>
        private readonly System.Windows.Forms.Timer _historyLoadDelayTimer;
        private bool _disposed;

        public ManageTasksPresenter()
        {
            _historyLoadDelayTimer = new System.Windows.Forms.Timer();
            _historyLoadDelayTimer.Tick += _historyLoadDelayTimer_Tick;
            // 500 ms debounce: each row activation restarts the count, so the history tab reloads
            // only once the user stays on a row for half a second.
            _historyLoadDelayTimer.Interval = 500;
        }

        public ManageTasksView ManageTasksView
        {
            get { return _manageTasksView; }
            // Unsubscribing from the old view before subscribing to the new one keeps a view from
            // getting duplicate handlers when the property is set again. Setting null only
            // detaches.
            set
            {
                if (_manageTasksView != null)
                {
                    _manageTasksView.TaskRowDoubleClicked -= ManageTasksViewTaskRowDoubleClicked;
                    _manageTasksView.TaskRowActivated -= _manageTasksView_TaskRowActivated;
                    _manageTasksView.EditSelectedTaskMenuClicked -= ManageTasksViewEditSelectedTaskMenuClicked;
                    _manageTasksView.EditSelectedTasksProjectMenuClicked -= _manageTasksView_EditSelectedTasksProjectMenuClicked;
                    _manageTasksView.AddTaskMenuClicked -= ManageTasksViewAddTaskMenuClicked;
                    _manageTasksView.TaskDeleting -= ManageTasksViewTaskDeleting;
                    _manageTasksView.RefreshRequested -= ManageTasksViewRefreshRequested;
                    _manageTasksView.TaskRowInitializing -= ManageTasksViewTaskRowInitializing;
                    _manageTasksView.TaskTargetClicked -= ManageTasksViewTaskTargetClicked;
                    _manageTasksView.CompleteSelectedTasksClicked -= ManageTasksViewCompleteSelectedTasksClicked;
                    _manageTasksView.EditTrackingClicked -= _manageTasksView_EditTrackingClicked;
                    _manageTasksView.ResultLimitIncreased -= _manageTasksView_ResultLimitIncreased;
                }

                _manageTasksView = value;

                if (_manageTasksView != null)
                {
                    _manageTasksView.TaskRowDoubleClicked += ManageTasksViewTaskRowDoubleClicked;
                    _manageTasksView.TaskRowActivated += _manageTasksView_TaskRowActivated;
                    _manageTasksView.EditSelectedTaskMenuClicked += ManageTasksViewEditSelectedTaskMenuClicked;
                    _manageTasksView.EditSelectedTasksProjectMenuClicked += _manageTasksView_EditSelectedTasksProjectMenuClicked;
                    _manageTasksView.AddTaskMenuClicked += ManageTasksViewAddTaskMenuClicked;
                    _manageTasksView.TaskDeleting += ManageTasksViewTaskDeleting;
                    _manageTasksView.RefreshRequested += ManageTasksViewRefreshRequested;
                    _manageTasksView.TaskRowInitializing += ManageTasksViewTaskRowInitializing;
                    _manageTasksView.TaskTargetClicked += ManageTasksViewTaskTargetClicked;
                    _manageTasksView.CompleteSelectedTasksClicked += ManageTasksViewCompleteSelectedTasksClicked;
                    _manageTasksView.EditTrackingClicked += _manageTasksView_EditTrackingClicked;
                    _manageTasksView.ResultLimitIncreased += _manageTasksView_ResultLimitIncreased;

                    // An expired project-management license turns off delete, edit and project
                    // edit, whatever roles the user holds.
                    bool isPMLicenseExpired = ServiceManager.CurrentDataService.License.IsProjectManagementExpired;

                    TelveTro.Common.Security.PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;

                    _manageTasksView.CanDeleteTasks = privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Delete) && !isPMLicenseExpired;
                    _manageTasksView.CanEditTasks = privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Edit) && !isPMLicenseExpired;
                    // Editing a task's project is gated by the project view role, not by a task
                    // role.
                    _manageTasksView.CanEditTasksProjects = privileges.HasRole(Privileges.CSP_Data_SchItem_Project_View) && !isPMLicenseExpired;
                }
            }
        }

        private void _manageTasksView_TaskRowActivated(object sender, ModelEventArgs<TaskViewModel> e)
        {
            // Stopping and restarting the timer makes the delay restart. For example, arrowing
            // through five rows within 500 ms loads history once, for the fifth row only.
            _historyLoadDelayTimer.Stop();
            _selectedTaskModel = e.Model;
            _historyLoadDelayTimer.Start();
        }

        private void _historyLoadDelayTimer_Tick(object sender, System.EventArgs e)
        {
            // Stopping first makes the timer a one-shot; the next activation starts it again.
            _historyLoadDelayTimer.Stop();

            // The view can be closed while the delay is running, so the history refresh is skipped
            // for a disposed view.
            if (_manageTasksView.IsDisposed == false)
            {
                _manageTasksView.RefreshHistoryTab(_selectedTaskModel);
            }
        }

        private void _manageTasksView_EditTrackingClicked(object sender, System.EventArgs e)
        {
            ModelList<TaskViewModel> selectedTasks = this.ManageTasksView.RetrieveSelectedTasks();
            // The sender must be a MenuItem, or the cast throws. The item is matched against the
            // view's cached tracking descriptions to find the key that was chosen.
            MenuItem menuItem = (MenuItem)sender;
            int? clickedTrackDesc = TrackingDescriptionUpdater.ClickedTrackingDescriptionKey(_manageTasksView.CachedTrackingDescription, menuItem);

            // Nothing happens when no tasks are selected or the clicked item maps to no tracking
            // description key.
            if (selectedTasks.Count > 0 && clickedTrackDesc != null)
            {
                EditMultipleTaskPresenter.CompleteTasks(_manageTasksView.FindForm(), selectedTasks, (int)clickedTrackDesc);
                RefreshData();
            }
        }

        private void _manageTasksView_ResultLimitIncreased(object sender, EventArgs e)
        {
            // Stores the new limit on LinkInfo so it outlives this load. LinkInfo must already be
            // set, or this throws.
            LinkInfo.ResultLimit = _manageTasksView.GridResultLimit;
            _manageTasksView.RefreshView();
        }

        private void ManageTasksViewCompleteSelectedTasksClicked(object sender, EventArgs e)
        {
            // Marks every selected task with the Completed tracking description, then reloads the
            // grid so the new status shows.
            EditMultipleTaskPresenter.CompleteTasks(
                ManageTasksView.FindForm(), 
                ManageTasksView.RetrieveSelectedTasks(), 
                (int)Enumerations.TrackingDescription.Completed);
            RefreshData();
        }

        private void ManageTasksViewTaskTargetClicked(object sender, ModelEventArgs<TaskViewModel> e)
        {
            // Loads the whole data set of the clicked task's project. Passing false as the last
            // argument is left as the loader defines it.
            var projectData = ProjectSetupFacade.LoadProjectData(
                _dataService,
                Fields.ProjectKey == e.Model.ProjectKey,
                false);

            // Rows.Find searches by the task table's primary key, so the lookup relies on that key
            // being defined in the loaded schema.
            var dataRow = projectData.Tables[TaskEntity._TableName].Rows.Find(e.Model.TaskKey);
            if (dataRow != null)
            {
                // A timer starts only when the task row exists in the loaded project data;
                // otherwise the click is ignored.
                ActiveTimerManager.Instance.StartTimerForTask(dataRow, true, this, true, -1);
            }
        }

        private static void ManageTasksViewTaskRowInitializing(object sender, ModelEventArgs<TaskViewModel> e)
        {
            InitializeTaskRow(e);
        }

        private static void InitializeTaskRow(ModelEventArgs<TaskViewModel> e)
        {
            // Placeholder values that LoadSolutionImage replaces through its ref parameters. The
            // resulting image and tooltip are applied to the grid row carried in e.Tag.
            var image = new object();
            string toolTip = string.Empty;
            ManageProjectPresenter.LoadSolutionImage(e.Model, ref toolTip, ref image);
            ManageProjectsView.SetTargetImage(e.Tag, toolTip, image);
        }

        /// <summary>
        /// Every refresh request from the view, filter changes included, goes through the queued
        /// loader.
        /// </summary>
        private void ManageTasksViewRefreshRequested(object sender, ApplyFilterEventArgs e)
        {
            LoadTaskGrid(e);
        }

        private void ManageTasksViewTaskDeleting(object sender, ModelListEventArgs<TaskViewModel> e)
        {
            var taskTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task);
            var projectTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);

            var workingList = new ModelList<TaskViewModel>();
            // Runs the office security check over the selected tasks and shows one of two
            // messages, one for when no task may be deleted and one for when only some may. The
            // result is the subset the user may delete.
            var tasksToDelete = ManageProjectPresenter.CheckEditDeleteMultipleOfficeSecurity(
                ManageTasksView,
                _dataService,
                e.ModelList, 
                SetupStrings.ManageTasksPresenter_InsufficientDeletePrivilegesForAllTasks.Format(
                    taskTerm.Plural,
                    projectTerm.Plural),
                SetupStrings.ManageTasksPresenter_InsufficientDeletePrivilegesForSomeTasks.Format(
                    taskTerm.Plural,
                    projectTerm.Plural),
                Privileges.CSP_Data_SchItem_Project_Tasks_Delete_MOSS, 
                Privileges.CSP_Data_SchItem_Project_Tasks_Delete_MOSO, 
                workingList);
            // A null result from the security check ends the delete with nothing removed.
            if (tasksToDelete == null)
            {
                e.Cancel = true;
                return;
            }

            // The count is formatted with the current culture and the task term is pluralized from
            // it, for example 1 gives the singular term and 3 the plural.
            var warningMsg = SetupStrings.ManageTasksPresenter_DeleteTasksConfirmationMessage.Format(
                            tasksToDelete.Count.ToString(Formatter.CurrentCulture),
                            Pluralizer.PluralizeTerm(tasksToDelete.Count, taskTerm.Singular, taskTerm.Plural, Formatter.CurrentUICulture));

            // The prompt key lets this confirmation be configured on its own. Only a Yes answer
            // goes on to the delete.
            if (ConfigurablePromptDialog.ShowOptionalPrompt(warningMsg, "ManageProjects_Task_Delete", BrandManager.GetProductName(Formatter.CurrentUICulture), ConfigurablePromptDialogButtons.YesNo, false) == ConfigurablePromptDialogResult.Yes)
            {
                if (DeleteTasks(tasksToDelete))
                {
                    RefreshData();
                }
            }

            // Cancel is set on every path, so the view is told not to go ahead with its own
            // delete. Rows leave the grid only through RefreshData after a successful delete.
            e.Cancel = true;
        }

        /// <summary>
        /// Deletes each task row together with its schedule item row in a single Update call. It
        /// returns false, after showing the first error, when the service reports errors.
        /// </summary>
        private bool DeleteTasks(ICollection<TaskViewModel> tasksToDelete)
        {
            // Two parallel key arrays share one index. i is increased only on the second
            // assignment, so for two tasks both arrays fill slots 0 and 1 in the same order.
            var scheduleItemsToDelete = new Expression[tasksToDelete.Count];
            var tasksToQuery = new Expression[tasksToDelete.Count];

            int i = 0;
            foreach (TaskViewModel task in tasksToDelete)
            {
                scheduleItemsToDelete[i] = new Expression(task.ScheduleItemKey);
                tasksToQuery[i++] = new Expression(task.TaskKey);
            }

            // Filling both schemas before the Merge makes sure both tables exist in the set even
            // when a query returns nothing. The null checks below are a second guard.
            var data = new DataSet { Locale = CultureInfo.InvariantCulture };
            ScheduleItemEntity.Instance.FillSchema(data);
            TaskEntity.Instance.FillSchema(data);

            // Both tables are read in one QueryTables round trip, restricted to the keys gathered
            // above, and merged into the schema-prepared set.
            data.Merge(
                _dataService.QueryTables(new[]
                {
                    new TableQuery(ScheduleItemEntity._TableName, Entities.ScheduleItem.Restrict(Fields.ScheduleItemKey.In(scheduleItemsToDelete))),
                    new TableQuery(TaskEntity._TableName, Entities.Task.Restrict(Fields.TaskKey.In(tasksToQuery)))
                }));

            DataTable tasks = data.Tables[TaskEntity._TableName];
            DataTable scheduleItems = data.Tables[ScheduleItemEntity._TableName];

            // Calling Delete marks each loaded row as deleted, so the Update below sends them as
            // deletions.
            if (tasks != null)
            {
                foreach (DataRow task in tasks.Rows)
                {
                    task.Delete();
                }
            }

            if (scheduleItems != null)
            {
                foreach (DataRow scheduleItem in scheduleItems.Rows)
                {
                    scheduleItem.Delete();
                }
            }

            DataSet response = _dataService.Update(data);

            // Only the first error is shown, translated through the glossary so custom terms such
            // as the task name appear.
            if (response.HasErrors)
            {
                var invalidDataError =
                    GlossaryTerms.Instance.Translate(response.GetFirstError());

                MessageBox.Show(
                    _manageTasksView.FindForm(),
                    invalidDataError,
                    BrandManager.GetProductName(Formatter.CurrentUICulture));

                return false;
            }

            return true;
        }

        public void RefreshData()
        {
            RefreshData(null);
        }

        /// <summary>
        /// A null filter is allowed and is passed to the view's forced refresh unchanged.
        /// </summary>
        public void RefreshData([CanBeNull] FilterSingleLineData filterSettings)
        {
            _manageTasksView.ForceRefresh(filterSettings);
        }

        private void ManageTasksViewAddTaskMenuClicked(object sender, System.EventArgs e)
        {
            // Adding is only possible while the view is restricted to a project; otherwise the
            // menu click does nothing.
            int? projectKey = _manageTasksView.ProjectKeyRestriction;
            if (projectKey != null)
            {
                var openArgs = new OpenScheduleItemArgs
                {
                    OpenMode = SchedulingItemForm.OpenMode.Add
                };

                // Opens the task form in Add mode, limited to the restricted project. Any returned
                // value counts as success and triggers a reload.
                var success = TaskSetupForm.OpenTask(
                    _manageTasksView, openArgs,
                    Fields.ProjectKey == projectKey.Value,
                    TaskEntity.TaskKey);

                if (success.HasValue)
                {
                    RefreshData(null);
                }
            }
        }

        private void ManageTasksViewEditSelectedTaskMenuClicked(object sender, System.EventArgs e)
        {
            // The wait cursor lasts for the whole using block, including any modal form opened
            // inside it.
            using (new TemporaryWaitCursor())
            {
                ModelList<TaskViewModel> selectedTasks = _manageTasksView.RetrieveSelectedTasks();
                int selectedCount = selectedTasks.Count;

                // One selected task opens its own edit form, keyed by schedule item. Several
                // selected tasks go to the bulk editor. No selection does nothing.
                if (selectedCount == 1)
                {
                    var openArgs = new OpenScheduleItemArgs
                    {
                        ScheduleItemKey = selectedTasks[0].ScheduleItemKey,
                    };

                    var success = TaskSetupForm.OpenTask(_manageTasksView, openArgs);

                    if (success.HasValue)
                    {
                        _manageTasksView.RefreshView();
                    }
                }

                if (selectedCount > 1)
                {
                    var taskTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task);
                    var projectTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
                    // Passing null as the last argument means no working list is supplied for this
                    // edit check. The messages cover both outcomes, all denied and some denied.
                    var secureTasks = ManageProjectPresenter.CheckEditDeleteMultipleOfficeSecurity(
                        ManageTasksView,
                        _dataService,
                        selectedTasks,
                        SetupStrings.EditMultipleTaskPresenter_InsufficientEditPrivilegesForAllTasks.Format(
                            taskTerm.Plural,
                            projectTerm.Plural),
                        SetupStrings.EditMultipleTaskPresenter_InsufficientEditPrivilegesForSomeTasks.Format(
                            taskTerm.Plural,
                            projectTerm.Plural),
                        Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSS,
                        Privileges.CSP_Data_SchItem_Project_Tasks_Edit_MOSO,
                        null);
                    if (secureTasks == null)
                    {
                        return;
                    }
                    // When the user may edit only some of the selected tasks, the grid selection
                    // is narrowed to those tasks so the bulk edit visibly covers only them.
                    if(secureTasks.Count != selectedCount)
                    {
                        ManageTasksView.SetSelectedTasks(secureTasks);
                    }
                    // A lazy projection: the keys are evaluated only when ShowEditMultipleForm
                    // enumerates them.
                    var taskKeys = secureTasks.Select(model => model.TaskKey);

                    EditMultipleTaskPresenter.ShowEditMultipleForm(_manageTasksView, taskKeys);

                    _manageTasksView.RefreshView();
                }
            }   
        }

        private void ManageTasksViewTaskRowDoubleClicked(object sender, ModelEventArgs<TaskViewModel> e)
        {
            using (new TemporaryWaitCursor())
            {
                OpenScheduleItemArgs scheduleItemArgs = new OpenScheduleItemArgs
                {
                    ScheduleItemKey = e.Model.ScheduleItemKey
                };

                // Double-clicking edits one task by its schedule item key. A returned value means
                // something changed, so the view refreshes.
                var success = TaskSetupForm.OpenTask(_manageTasksView, scheduleItemArgs);

                if (success.HasValue)
                {
                    _manageTasksView.RefreshView();
                }
            }
        }

        private void _manageTasksView_EditSelectedTasksProjectMenuClicked(object sender, EventArgs e)
        {
            using (new TemporaryWaitCursor())
            {
                ModelList<TaskViewModel> selectedTasks = _manageTasksView.RetrieveSelectedTasks();

                // Editing the project works only for a single selected task; any other count does
                // nothing.
                if (selectedTasks.Count == 1)
                {
                    int? success = ProjectSetupForm.OpenTasksProject(_manageTasksView.FindForm(), selectedTasks[0].ScheduleItemKey);

                    if (success != null)
                    {
                        _manageTasksView.RefreshView();
                    }
                }
            }
        }

        public bool LimitToCurrentStaff { get; set; }
        public ProjectTasksTabLinkInfo LinkInfo { get; set; }

        /// <summary>
        /// Collects all inputs from the view on the calling thread, hands them by value to the
        /// static LoadTaskData through the queue, and puts the result back into the grid in the
        /// completion callback.
        /// </summary>
        private void LoadTaskGrid(ApplyFilterEventArgs filterEventArgs)
        {
            // After Dispose no new loads are queued.
            if (_disposed)
            {
                return;
            }

            // Cancelling pending loads first means a slower earlier load cannot overwrite the grid
            // after a newer request.
            _tasksTaskQueue.CancelAllTasksAsync();

            var dataService = _dataService.Clone();
            bool openTasksOnlyChecked = _manageTasksView.OpenTasksOnlyFilter;
            bool limitToCurrentStaff = LimitToCurrentStaff;
            bool restrictToProjectKey = _manageTasksView.RestrictToProjectKey;
            int? projectKey = _manageTasksView.ProjectKeyRestriction;
            // Turns the grid's sorted columns into field sort elements, with the task key passed
            // in as well. A sort on priority description is swapped for the priority sort field,
            // so ordering follows the priority's sort value and not its text.
            var sortedColumns = _manageTasksView.SortedColumns
                .GetSortElements(TaskViewModel.TranslateFromPropertyToFieldName, null, TaskEntity.TaskKey)
                .Select(element => element.Key == "project__priority__description" //special case for Priority sort
                    ? new SortElement("project__priority__sort", element.IsAscending)
                    : element);
            int resultLimit = _manageTasksView.GridResultLimit;
            // Only custom fields whose columns are visible are marked visible for the query, so
            // hidden custom fields don't shape the result.
            var visibleCustomFieldKeys = CustomFieldValueQueryReference.VisibleCustomFieldKeys(_manageTasksView.VisibleColumnNames);
            ApplyFilterEventArgs filter = _manageTasksView.IgnoreFilter ? null : filterEventArgs;
            // A grid with no data source has no columns yet. This first load therefore fetches
            // only the schema, which creates the columns that the next load reads.
            bool firstRefresh = _manageTasksView.Grid.DataSource == null;
            _tasksTaskQueue.EnqueueSkippableFunction(
                () => LoadTaskData(dataService, filter, openTasksOnlyChecked, limitToCurrentStaff, restrictToProjectKey, projectKey, sortedColumns, resultLimit, firstRefresh, visibleCustomFieldKeys),
                result =>
                {
                    // Selection and the active row are read before the data source is replaced so
                    // they can be restored on the new rows.
                    ModelList<TaskViewModel> selectedTasks = _manageTasksView.RetrieveSelectedTasks();
                    var taskModel = _manageTasksView.ActiveRowTask;
                    _manageTasksView.SetTaskGridDataSource(result);

                    // After the schema-only load the grid has columns, so it reloads at once with
                    // the same filter to get real rows. ToggleUpdate(false) is skipped here
                    // because the second load's callback calls it.
                    if (firstRefresh)
                    {
                        LoadTaskGrid(filterEventArgs);
                        return;
                    }

                    _manageTasksView.SetSelectedTasks(selectedTasks);
                    _manageTasksView.ActiveRowTask = taskModel;
                    _manageTasksView.ToggleUpdate(false);
                });

            // Called after queuing; the matching ToggleUpdate(false) runs in the completion
            // callback, bracketing the load.
            _manageTasksView.ToggleUpdate(true);
        }

        /// <summary>
        /// The only columns kept by DropAllBut in LoadTaskData. The named sortable fields and the
        /// priority description and sort fields are listed so that grid sorts on them can resolve.
        /// </summary>
        private static readonly FieldReference[] taskFields =
        {
            Fields.TaskKey,
            Fields.ProjectKey,
            Fields.ProjectProjectNumber,
            Fields.ProjectDescription,
            Fields.ProjectTemplateProjectTemplateId,
            Fields.EngagementClientKey,
            Fields.ClientClientId,
            Fields.GalsaVelscription,
            Fields.CompletionOrder,
            Fields.Description,
            Fields.ActivityKey,
            Fields.ActivityActivityId,
            Fields.ActivityDescription,
            Fields.StaffKey,
            Fields.StaffStaffId,
            Fields.TrackingDescriptionDescription,
            Fields.BudgetedHours,
            Fields.BudgetedAmount,
            Fields.TargetStartDate,
            Fields.TargetCompleteDate,
            Fields.ActualStartDate,
            Fields.ActualCompleteDate,
            Fields.Target,
            Fields.CompletionEvent,
            Fields.TaskTemplateKey,
            Fields.CompletionEventRecordedDateUtc,
            Fields.TaskNumber,
            Fields.ProjectTemplateKey,
            Fields.ScheduleItemKey,
            Fields.Ready,
            new FieldReference("client__client_id_sortable"),
            Fields.ClientName1,
            Fields.AssignedStaffList,
            Fields.AssignedStaffIdList,
            new FieldReference("principal__client_id"),
            Fields.OfficeId,
            Fields.SolutionTypeName,
            new FieldReference("project_template__project_template_id_sortable"),
            new FieldReference("activity__activity_id_sortable"),
            new FieldReference("staff__staff_id_sortable"),
            new FieldReference("office_id_sortable"),
            new FieldReference("principal__client_id_sortable"),
            Fields.StaffDescription,
            Fields.AssignedStaffIdList,
            Fields.PostedActualHours,
            Fields.PostedActualAmount,
            Fields.RemainingHours,
            Fields.Comments,
            Fields.TaskNumber,
            new FieldReference("project__priority__description"),
            new FieldReference("project__priority__sort"),
            Fields.BudgetedHoursVariance,
            Fields.BudgetedAmountVariance,
            Fields.Complexity,
            Fields.IsOverBudgetedHours,
            Fields.IsOverBudgetedAmount,
            Fields.StaffAssignmentMethodKey,
            Fields.StaffQualificationsFilterDescription
        };

        /// <summary>
        /// Static, so it uses only its arguments and never the view. It builds the task query from
        /// restrictions added step by step and wraps each result row in a TaskViewModel.
        /// </summary>
        private static CustomFieldModelCollection<TaskViewModel> LoadTaskData(ICommonDataService dataService, ApplyFilterEventArgs filterEventArgs,
            bool openTasksOnlyChecked, bool limitToCurrentStaff, bool restrictToProjectKey, int? projectKey,
            IEnumerable<SortElement> sortedColumns, int gridResultLimit, bool schemaOnly, IEnumerable<int> visibleCustomFieldKeys)
        {
            // Reads the custom field definitions for the Task table. Each definition row becomes a
            // dictionary key mapped to whether its key is among the visible custom field keys.
            var customFields = dataService.QueryTable(
                "Custom_Field",
                Entities.CustomField.Restrict(
                    Fields.TableInformationKey == TableInfo.Task.TableInformationKey));

            var customFieldValueQueryReference = new CustomFieldValueQueryReference(
                TableInfo.Task,
                Fields.ScheduleItemKey,
                customFields.AsEnumerable().ToDictionary(r => r, r => visibleCustomFieldKeys.Contains(r.Field<int>(CustomFieldEntity.CustomFieldKey))),
                Privileges.CSP_Data_SchItem_Project_Tasks_CustFields_View,
                dataService.Authorization,
                dataService.LanguageProvider.Language,
                "Custom_Value");

            // Without the project view role an empty collection is returned. It still carries the
            // custom field reference, so the grid can build its columns.
            if (dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_View) == false)
            {
                return new CustomFieldModelCollection<TaskViewModel>(customFieldValueQueryReference, null); // client cant see any Tasks
            }

            // Starts from either the current staff member's tasks or the default task set. Every
            // later step narrows this expression further.
            Expression baseExpression = limitToCurrentStaff ?
                TaskViewModel.CurrentStaffTaskExpression(dataService.Authorization.StaffKey) :
                TaskViewModel.DefaultExpression;

            if (filterEventArgs != null)
            {
                baseExpression = baseExpression.Restrict(FilterTools.BuildSearchFilterRestriction(dataService,
                    Fields.TaskKey, filterEventArgs));
            }

            if (openTasksOnlyChecked)
            {
                // Open tasks only removes tasks whose tracking description is Cancelled or
                // Completed.
                baseExpression = baseExpression.Restrict(Fields.TrackingDescriptionKey.NotIn(
                    (int)Enumerations.TrackingDescription.Cancelled,
                    (int)Enumerations.TrackingDescription.Completed));
            }

            if (schemaOnly)
            {
                // Restrict(false) matches no rows, so a schema-only load returns the columns with
                // no data.
                baseExpression = baseExpression.Restrict(false);
            }

            if (restrictToProjectKey)
            {
                // When the project restriction is on but no key is set, Restrict(false) gives an
                // empty grid rather than every project's tasks.
                baseExpression = baseExpression.Restrict(projectKey != null ?
                    Fields.ProjectKey == projectKey.Value : false);
            }
            // The office security restriction is added on every path that reaches the query,
            // limiting tasks by office under the multi-office project view privilege.
            baseExpression = baseExpression.Restrict(
                Staff.OfficeSecurityRestriction(
                    dataService,
                    Privileges.CSP_Data_SchItem_Project_View_MOSO,
                    Fields.OfficeKey, null));

            // Keeps only taskFields, left-joins custom values on schedule item key, then limits to
            // gridResultLimit rows. Sort columns for deleted custom fields are dropped before the
            // ordering is built.
            var query = baseExpression
                .DropAllBut(taskFields)
                .LeftJoinCustomFieldValues(customFieldValueQueryReference, Fields.ScheduleItemKey)
                .Limit(gridResultLimit, customFieldValueQueryReference.RemoveDeletedCustomFields(sortedColumns).ToOrderingListElements());

            var dt = dataService.QueryTable(query);

            var customFieldModelCollection = new CustomFieldModelCollection<TaskViewModel>(customFieldValueQueryReference, null);
            foreach (DataRow dr in dt.Rows)
            {
                customFieldModelCollection.Add(new TaskViewModel { DataSourceRow = dr });
            }

            return customFieldModelCollection;
        }

        #region Disposable implementation
        /// <summary>
        /// Standard dispose pattern: the managed work runs once, and finalization is suppressed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The _disposed flag makes repeated Dispose calls harmless and also stops LoadTaskGrid
            // from queuing new loads.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Disposing the timer prevents a pending Tick from refreshing history after
                    // disposal. Cancelling the queue asks pending grid loads to stop.
                    _historyLoadDelayTimer.Dispose();
                    _tasksTaskQueue.CancelAllTasksAsync();
                }

                _disposed = true;
            }
        }
        #endregion Disposable implementation
    }
}
