/*
 * Presents the project list, wires each of the view's events to an action, and refreshes the grid
 * afterwards. The actions are load, open, add, edit, delete, generate, complete, receive, print
 * and timer start. Assigning ManageProjectsView subscribes the handlers and sets the view's
 * permission flags. The view's LoadView and RefreshRequested events then drive LoadProjectGrid,
 * which reads its settings from the view on the UI thread and runs the query on a cloned data
 * service through a background queue. Its callback binds the result and restores or replaces the
 * selection. Two pieces of state are shared between handlers: _newProjects holds keys to select
 * after the next load, and _selectedProjectModel is read by the debounced task-tab timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.ActiveTimers;
using TelveTro.Practice.Presentation.DataFilters;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using Timer = System.Windows.Forms.Timer;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    /// <summary>
    /// Owns a Windows Forms timer and a background task queue, so callers dispose it to stop
    /// pending task-tab refreshes and cancel queued grid loads.
    /// </summary>
    public class ManageProjectPresenter : IDisposable
    {
        // dynamic columns need to be added to this list, 
        // so we won't end up with two data columns with the same name when we call method Put on datafield _dataService
        private static readonly FieldReference[] _projectFields = new FieldReference[]
                                                                  {
                                                                      Fields.ProjectKey,
                                                                      Fields.ProjectNumber,
                                                                      Fields.ProjectTemplateProjectTemplateId,
                                                                      Fields.EngagementClientKey,
                                                                      Fields.EngagementClientClientId,
                                                                      Fields.ClientName1,
                                                                      Fields.CurrentDueDate,
                                                                      Fields.EngagementClientGalsaVelscription,
                                                                      Fields.EngagementTemplateEngagementTemplateId,
                                                                      Fields.ResponsibleStaffStaffId,
                                                                      Fields.AssignedStaffList,
                                                                      Fields.ExtensionNumber,
                                                                      Fields.IsExtended,
                                                                      Fields.TargetCompleteDate,
                                                                      Fields.PriorityKey,
                                                                      Fields.PrioritySort,
                                                                      Fields.TrackingDescriptionDescription,
                                                                      Fields.ReceivedDate,
                                                                      Fields.ActualStartDate,
                                                                      Fields.ActualCompleteDate,
                                                                      Fields.Description,
                                                                      Fields.ScheduleItemKey,
                                                                      Fields.PrincipalClientKey,
                                                                      new FieldReference("principal__client_id"),
                                                                      new FieldReference("office_id"),
                                                                      Fields.SolutionTypeName,
                                                                      Fields.Target,
                                                                      Fields.EngagementKey,
                                                                      Fields.ResponsibleStaffDescription,
                                                                      new FieldReference("project_template__project_template_id_sortable"),
                                                                      new FieldReference("engagement__client__client_id_sortable"),
                                                                      new FieldReference("engagement_template__engagement_template_id_sortable"),
                                                                      new FieldReference("office_id_sortable"),
                                                                      new FieldReference("principal__client_id_sortable"),
                                                                      Fields.TargetStartDate,
                                                                      Fields.TargetCompleteDate,
                                                                      Fields.AssignedStaffStaffId,
                                                                      Fields.AssignedStaffDescription,
                                                                      Fields.AssignedStaffIdList,
                                                                      Fields.BudgetedHours,
                                                                      Fields.PostedActualHours,
                                                                      Fields.PostedActualAmount,
                                                                      Fields.BudgetedAmount,
                                                                      Fields.RemainingHours,
                                                                      Fields.Comments,
                                                                      Fields.PercentComplete,
                                                                      Fields.HasTasks,
                                                                      Fields.BudgetedHoursVariance,
                                                                      Fields.BudgetedAmountVariance,
                                                                      Fields.IsOverBudgetedHours,
                                                                      Fields.IsOverBudgetedAmount,
                                                                      Fields.HasTimeWithoutTask,
                                                                      Fields.Complexity,
                                                                      new FieldReference("assigned__staff__staff_id_sortable"),
                                                                      Fields.TrackingDescriptionKey,
                                                                      Fields.ClientName,
                                                                      Fields.ClientNumber,
                                                                      Fields.Engagement,
                                                                      Fields.WorkflowYear,
                                                                      Fields.PeriodEnd,
                                                                      Fields.Workflow,
                                                                      Fields.WorkflowDescription,
                                                                      Fields.ServiceType,
                                                                      Fields.PersonInCharge,
                                                                      Fields.StaffAssignmentMethodKey,
                                                                      Fields.StaffQualificationsFilterDescription,
                                                                  };

        /// <summary>
        /// Taken from ServiceManager once, at construction. LoadProjectGrid works on a clone of it
        /// for background queries, while the office-security checks and the multi-project
        /// generation use it directly.
        /// </summary>
        private readonly IDataService _dataService = ServiceManager
            .CurrentDataService;

        /// <summary>
        /// Runs the grid queries off the UI thread. LoadProjectGrid calls CancelAllTasksAsync on it
        /// before every enqueue, and Dispose does the same.
        /// </summary>
        private readonly BackgroundTaskQueue _projectsTaskQueue =
            new BackgroundTaskQueue();

        /// <summary>
        /// Debounces task-tab refreshes: PopulateTaskGrid stops and restarts it, so only the last
        /// call within 500 ms triggers a tick. For example, three row activations 200 ms apart
        /// produce a single refresh for the third row, 500 ms after it.
        /// </summary>
        private readonly Timer _taskLoadDelayTimer;
        /// <summary>
        /// The bound view, null until ManageProjectsView is set. The handlers and RefreshData
        /// dereference it without a check, so the property must be assigned before RefreshData is
        /// called.
        /// </summary>
        private ManageProjectsView _mangedProjectView;

        /// <summary>
        /// Keys to select after the next grid load in place of the preserved selection. The add
        /// action fills it with the key returned by the project form, generation appends generated
        /// project keys, and the load callback consumes it and resets it to null.
        /// </summary>
        private IList<int> _newProjects;

        /// <summary>
        /// The model the next timer tick passes to RefreshSelectedBottomTab; null asks the view to
        /// show no project.
        /// </summary>
        private ProjectViewModel _selectedProjectModel;
        /// <summary>
        /// Makes Dispose(bool) run its cleanup at most once.
        /// </summary>
        private bool _disposed;

        #region Public Interface

        #region Constructors

        /// <summary>
        /// Creates the debounce timer stopped. Being a Windows Forms timer, it ticks on the UI
        /// thread, so the tick handler can touch the view directly.
        /// </summary>
        public ManageProjectPresenter()
        {
            _taskLoadDelayTimer = new Timer();
            _taskLoadDelayTimer.Tick += _taskLoadDelayTimer_Tick;
            // 500 ms quiet period before the bottom tab reloads for the current row.
            _taskLoadDelayTimer.Interval = 500;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The setter first detaches every handler from the previous view and then attaches them to
        /// the new one. Assigning the same view twice therefore leaves one subscription per event,
        /// and assigning null only detaches.
        /// </summary>
        public ManageProjectsView ManageProjectsView
        {
            get { return _mangedProjectView; }
            set
            {
                // Unsubscribes the old view so it can no longer call into this presenter after
                // being replaced.
                if (_mangedProjectView != null)
                {
                    _mangedProjectView.LoadView -= MangedProjectViewLoadView;
                    _mangedProjectView.ProjectRowActivated -=
                        MangedProjectViewProjectRowActivated;
                    _mangedProjectView.ProjectRowDoubleClicked -=
                        MangedProjectViewProjectRowDoubleClicked;
                    _mangedProjectView.AddProjectMenuClicked -=
                        MangedProjectViewAddProjectMenuClicked;
                    _mangedProjectView.AddProjectToMultipleClientsMenuClicked -=
                        MangedProjectViewAddProjectToMultipleClientsMenuClicked;
                    _mangedProjectView.EditSelectedProjectsMenuClicked -=
                        MangedProjectViewEditSelectedProjectsMenuClicked;
                    _mangedProjectView.ProjectDeleting -=
                        MangedProjectViewProjectDeleting;
                    _mangedProjectView.GenerateNextProjectMenuClicked -=
                        MangedProjectViewGenerateNextProjectMenuClicked;
                    _mangedProjectView.PrintRoutingSheetsMenuClicked -=
                        MangedProjectViewPrintRoutingSheetsMenuClicked;
                    _mangedProjectView.RefreshRequested -=
                        MangedProjectViewRefreshRequested;
                    _mangedProjectView.ProjectRowInitializing -=
                        MangedProjectViewRowInitializing;
                    _mangedProjectView.ProjectTargetClicked -=
                        MangedProjectViewProjectTargetClicked;
                    _mangedProjectView.CompleteSelectedProjectsClicked -=
                        MangedProjectViewCompleteSelectedProjectsClicked;
                    _mangedProjectView.ResultLimitIncreased -=
                        _mangedProjectView_ResultLimitIncreased;
                    _mangedProjectView.ReceiveSelectedProjectsClicked -=
                        _mangedProjectView_ReceiveSelectedProjectsClicked;
                    _mangedProjectView.EditTrackingClicked -= _mangedProjectView_EditTrackingClicked;
                }

                _mangedProjectView = value;

                // Subscribes the handlers, then copies the current user's roles into the view's
                // permission flags. The flags are computed once per assignment, so role or license
                // changes afterwards are not reflected until the view is assigned again.
                if (_mangedProjectView != null)
                {
                    _mangedProjectView.LoadView += MangedProjectViewLoadView;
                    _mangedProjectView.ProjectRowActivated +=
                        MangedProjectViewProjectRowActivated;
                    _mangedProjectView.ProjectRowDoubleClicked +=
                        MangedProjectViewProjectRowDoubleClicked;
                    _mangedProjectView.AddProjectMenuClicked +=
                        MangedProjectViewAddProjectMenuClicked;
                    _mangedProjectView.AddProjectToMultipleClientsMenuClicked +=
                        MangedProjectViewAddProjectToMultipleClientsMenuClicked;
                    _mangedProjectView.EditSelectedProjectsMenuClicked +=
                        MangedProjectViewEditSelectedProjectsMenuClicked;
                    _mangedProjectView.ProjectDeleting +=
                        MangedProjectViewProjectDeleting;
                    _mangedProjectView.GenerateNextProjectMenuClicked +=
                        MangedProjectViewGenerateNextProjectMenuClicked;
                    _mangedProjectView.PrintRoutingSheetsMenuClicked +=
                        MangedProjectViewPrintRoutingSheetsMenuClicked;
                    _mangedProjectView.RefreshRequested +=
                        MangedProjectViewRefreshRequested;
                    _mangedProjectView.ProjectRowInitializing +=
                        MangedProjectViewRowInitializing;
                    _mangedProjectView.ProjectTargetClicked +=
                        MangedProjectViewProjectTargetClicked;
                    _mangedProjectView.CompleteSelectedProjectsClicked +=
                        MangedProjectViewCompleteSelectedProjectsClicked;
                    _mangedProjectView.ResultLimitIncreased +=
                        _mangedProjectView_ResultLimitIncreased;
                    _mangedProjectView.ReceiveSelectedProjectsClicked +=
                        _mangedProjectView_ReceiveSelectedProjectsClicked;
                    _mangedProjectView.EditTrackingClicked += _mangedProjectView_EditTrackingClicked;

                    // Establish the view's security settings from the privileges collection.
                    PrivilegesBase currentPrivileges = ServiceManager.CurrentAuthorization.Privileges;
                    // When project management is expired, every flag below that includes this test
                    // turns off regardless of role.
                    bool isProjectManagementExpired = ServiceManager.CurrentDataService.License.IsProjectManagementExpired;
                    _mangedProjectView.CanViewProjects = currentPrivileges.HasRole(
                        Privileges.CSP_Data_SchItem_Project_View) && !isProjectManagementExpired;
                    _mangedProjectView.CanAddProjects = currentPrivileges.HasRole(
                        Privileges.CSP_Data_SchItem_Project_Add) && !isProjectManagementExpired;
                    _mangedProjectView.CanEditProjects = currentPrivileges.HasRole(
                        Privileges.CSP_Data_SchItem_Project_Edit) && !isProjectManagementExpired;
                    // Completing depends only on the role, so it stays enabled after the project
                    // management license expires.
                    _mangedProjectView.CanCompleteProjects = currentPrivileges.HasRole(
                        Privileges.CSP_Data_SchItem_Project_Complete);
                    _mangedProjectView.CanDeleteProjects = currentPrivileges.HasRole(
                        Privileges.CSP_Data_SchItem_Project_Delete) && !isProjectManagementExpired;
                    _mangedProjectView.CanAddTasks = currentPrivileges.HasRole(
                        Privileges.CSP_Data_SchItem_Project_Tasks_Add) && !isProjectManagementExpired;
                    _mangedProjectView.CanEditTasks = currentPrivileges.HasRole(
                        Privileges.CSP_Data_SchItem_Project_Tasks_Edit) && !isProjectManagementExpired;
                    _mangedProjectView.CanDeleteTasks = currentPrivileges.HasRole(
                        Privileges.CSP_Data_SchItem_Project_Tasks_Delete) && !isProjectManagementExpired;
                    // Derived from the project View role, not from a task or edit role.
                    _mangedProjectView.CanEditTasksProjects = currentPrivileges.HasRole(
                        Privileges.CSP_Data_SchItem_Project_View) && !isProjectManagementExpired;
                }
            }
        }

        /// <summary>
        /// Receives the selected projects through EditMultipleProjectsPresenter and then forces a
        /// grid reload.
        /// </summary>
        private void _mangedProjectView_ReceiveSelectedProjectsClicked(object sender, EventArgs e)
        {
            ModelList<ProjectViewModel> modelList = _mangedProjectView.RetrieveSelectedProjects();

            // With nothing selected the handler returns before showing any dialog or reloading.
            if (modelList.Count <= 0)
            {
                return;
            }

            // The view's form is the owner for any dialog the receive step shows.
            EditMultipleProjectsPresenter.ReceiveProjects(_mangedProjectView.FindForm(), modelList);
            // Reloads with null filter settings, letting the view decide which filter to reapply.
            RefreshData();
        }

        /// <summary>
        /// Applies a tracking status, picked from a menu, to every selected project.
        /// </summary>
        private void _mangedProjectView_EditTrackingClicked(object sender, EventArgs e)
        {
            ModelList<ProjectViewModel> modelList = _mangedProjectView.RetrieveSelectedProjects();
            // The handler only works when raised by a MenuItem; any other sender makes this cast
            // throw InvalidCastException.
            var senderMenuItem = (MenuItem)sender;
            // Maps the clicked menu item back to a tracking description key using the view's
            // cached descriptions; the result is null when the item matches none.
            var clickedStatusKey = TrackingDescriptionUpdater.ClickedTrackingDescriptionKey(
                _mangedProjectView.CachedTrackingDescription, senderMenuItem);

            // Does nothing if no project is selected or the clicked item has no matching status
            // key.
            if (modelList.Count <= 0 || !clickedStatusKey.HasValue)
            {
                return;
            }

            // Goes through the same CompleteProjects entry point as the complete action, but with
            // the chosen status key instead of a fixed one.
            EditMultipleProjectsPresenter.CompleteProjects(_mangedProjectView.FindForm(), modelList, clickedStatusKey.Value);
            RefreshData();
        }

        /// <summary>
        /// Stores the grid's new result limit on LinkInfo and reloads. LinkInfo must be set before
        /// this event fires, since it is dereferenced without a check.
        /// </summary>
        private void _mangedProjectView_ResultLimitIncreased(object sender, EventArgs e)
        {
            LinkInfo.ResultLimit = _mangedProjectView.GridResultLimit;
            _mangedProjectView.RefreshView();
        }

        /// <summary>
        /// Passes tracking status 999, TrackingDescription.Completed, one of the two statuses the
        /// open-projects filter excludes.
        /// </summary>
        private void MangedProjectViewCompleteSelectedProjectsClicked(object sender, EventArgs e)
        {
            ModelList<ProjectViewModel> modelList = _mangedProjectView.RetrieveSelectedProjects();

            // Same flow as the receive action: an empty selection is a no-op, otherwise the
            // selection is handed to EditMultipleProjectsPresenter and the grid reloads.
            if (modelList.Count <= 0)
            {
                return;
            }

            EditMultipleProjectsPresenter.CompleteProjects(_mangedProjectView.FindForm(), modelList, 999);
            RefreshData();
        }

        /// <summary>
        /// Extra restriction ANDed into every grid query by LoadProjectData. It is replaced by
        /// false for the first load, when the grid has no data source yet.
        /// </summary>
        public Expression AdditionalRestriction { get; set; }

        /// <summary>
        /// Link settings for the projects tab; the result limit handler writes the grid's limit
        /// into it.
        /// </summary>
        public ProjectsTabLinkInfo LinkInfo { get; set; }

        /// <summary>
        /// Starts an active timer for the clicked project's data row through the shared
        /// ActiveTimerManager.
        /// </summary>
        private void MangedProjectViewProjectTargetClicked(object sender,
            ModelEventArgs<ProjectViewModel> e)
        {
            ActiveTimerManager.Instance.StartTimerForProject(e.Model.DataSourceRow, true, this, true);
        }

        /// <summary>
        /// Static because row setup only uses the event data and the view's static helpers.
        /// </summary>
        private static void MangedProjectViewRowInitializing(object sender,
            ModelEventArgs<ProjectViewModel> e)
        {
            InitializeRow(e);
        }

        /// <summary>
        /// Rows whose model has no data row are removed from the grid by tag. All other rows get
        /// the solution icon and tooltip computed by LoadSolutionImage.
        /// </summary>
        private static void InitializeRow(
            ModelEventArgs<ProjectViewModel> projectModelRow)
        {
            if (projectModelRow.Model.DataSourceRow == null)
            {
                ManageProjectsView.RemoveRow(projectModelRow.Tag);
                return;
            }

            // Defaults passed on unchanged when LoadSolutionImage returns early or finds no
            // solution type.
            object image = new object();
            string toolTip = string.Empty;
            LoadSolutionImage(projectModelRow.Model, ref toolTip, ref image);
            ManageProjectsView.SetTargetImage(projectModelRow.Tag, toolTip, image);
        }


        /// <summary>
        /// Reloads the grid with the filter supplied by the view.
        /// </summary>
        private void MangedProjectViewRefreshRequested(object sender,
            ApplyFilterEventArgs e)
        {
            LoadProjectGrid(e);
        }


        /// <summary>
        /// Opens the report previewer for routing sheets. The previewer calls AddReportRequest back
        /// to add one request per selected project.
        /// </summary>
        private void MangedProjectViewPrintRoutingSheetsMenuClicked(object sender,
            EventArgs e)
        {
            ReportRequestBuilder.DisplayReportPreviewerForScreen(_mangedProjectView,
                ReportDefinition.RoutingSheetGuid, _mangedProjectView.PrintJournalManager.SelectedReportKey,
                AddReportRequest);
        }

        /// <summary>
        /// Builds a map from each selected project's key to its due date and hands it to the print
        /// journal manager, together with today's date.
        /// </summary>
        private void AddReportRequest(DataRow reportFormat,
            DataTable reportRequests)
        {
            // Keyed by project key; Dictionary.Add throws ArgumentException if the selection
            // yields the same key twice.
            var projectsAndDueDate = new Dictionary<int, DateTime>();
            foreach (ProjectViewModel projectView in
                _mangedProjectView.RetrieveSelectedProjects())
            {
                projectsAndDueDate.Add(projectView.ProjectKey, (DateTime)projectView.DueDate);
            }
            _mangedProjectView.PrintJournalManager.AddReportRequest(reportFormat, reportRequests, projectsAndDueDate, DateTime.Today);
        }

        /// <summary>
        /// Generates the next occurrence of each selected recurring project; see GenerateProject.
        /// </summary>
        private void MangedProjectViewGenerateNextProjectMenuClicked(object sender,
            EventArgs e)
        {
            GenerateProject(_mangedProjectView.RetrieveSelectedProjects());
        }

        /// <summary>
        /// Confirms and performs deletion of the projects the user is allowed to delete. Setting
        /// e.Cancel tells the view not to continue with its own delete.
        /// </summary>
        private void MangedProjectViewProjectDeleting(object sender, ModelListEventArgs<ProjectViewModel> e)
        {
            // A single selected model without a data row skips the prompt and the security checks
            // and leaves e.Cancel false.
            if (e.ModelList.Count == 1 && e.ModelList[0].DataSourceRow == null)
            {
                return;
            }

            GlossaryTerm projectTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
            GlossaryTerm clientTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client);
            // Filters the selection by same-office and other-office delete privileges. It returns
            // null when nothing is deletable or the user declines the partial-access prompt.
            var selectedModelList = CheckEditDeleteMultipleOfficeSecurity(_mangedProjectView, _dataService, e.ModelList,
                StringFormatter.Format(SetupStrings.ManageProjectPresenter_InsufficientDeletePrivilegesForAllProjects,
                    projectTerm.Plural, clientTerm.Plural),
                StringFormatter.Format(
                    SetupStrings.ManageProjectPresenter_InsufficientDeletePrivilegesForSomeProjects,
                    projectTerm.Plural, clientTerm.Plural), Privileges.CSP_Data_SchItem_Project_Delete_MOSS,
                Privileges.CSP_Data_SchItem_Project_Delete_MOSO);

            // A null result from the security check skips the prompt and cancels the view's
            // delete.
            if (selectedModelList != null)
            {
                string msg = StringFormatter.Format(
                    SetupStrings.ManageProjectPresenter_DeleteProjectsConfirmationPrompt,
                    selectedModelList.Count.ToString(Formatter.CurrentCulture),
                    Pluralizer.PluralizeTerm(selectedModelList.Count, projectTerm.Singular, projectTerm.Plural,
                        Formatter.CurrentUICulture));

                // Show a dialog with checkbox to prompt the user to confirm whether or not to delete a Project 
                var result = VistaStyleTaskDialog.ShowOptionalPrompt(null,
                    msg, "ManageProjects_Project_Delete", BrandManager.GetProductName(Formatter.CurrentUICulture),
                    VistaStyleTaskDialog.CommonButton.OK | VistaStyleTaskDialog.CommonButton.Cancel);
                // Only OK deletes, through DeleteProjects, and leaves e.Cancel false. Cancel or
                // closing the prompt sets e.Cancel.
                if (result == VistaStyleTaskDialog.CommonButton.OK)
                {
                    DeleteProjects(selectedModelList);
                    return;
                }

                e.Cancel = true;
                return;
            }
            e.Cancel = true;
        }

        /// <summary>
        /// Returns the models the user may edit or delete, or null when nothing may be processed or
        /// the user declines. Saved models are checked against the two office privileges by
        /// schedule item key. Models whose rows are still Added have no schedule item relation yet,
        /// so they bypass the check and are always included. Every model must have a DataSourceRow.
        /// When the caller passes insufficientSecurityModels, the excluded models are added to it,
        /// but only on the path where the user agrees to continue.
        /// </summary>
        public static ICollection<T> CheckEditDeleteMultipleOfficeSecurity<T>(Control owner,
            ICommonDataService dataService, ICollection<T> models, string noSecurityMessage, string someSecurityMessage,
            Privilege sameOfficePrivilege, Privilege otherOfficePrivilege,
            ICollection<T> insufficientSecurityModels = null)
            where T : ModelBase
        {
            //  Clone the selected project models.
            var remainingModels = new Dictionary<int, T>(models.Count);

            // New projects (row state added) have not been saved yet so they don't have schedule items yet
            var newModels = new List<T>(0);

            // Splits the input into unsaved models, which skip the office check, and saved models
            // keyed by schedule item.
            foreach (T model in models)
            {
                // If the project model is newly created (i.e. not saved in the database) do not check for office security
                // since there's no Project-Schedule_Item relation created yet.
                if (model.DataSourceRow.RowState == DataRowState.Added)
                {
                    newModels.Add(model);
                    continue;
                }

                // Project rows and task rows keep their schedule item key in different entity
                // columns, so the column is chosen by the row's table name.
                DataColumnDescriptor scheduleItemKeyColumn = ProjectEntity.ScheduleItemKey;

                if (model.DataSourceRow.Table.TableName == "Task")
                {
                    scheduleItemKeyColumn = TaskEntity.ScheduleItemKey;
                }

                // Dictionary.Add throws if two saved models share a schedule item key.
                int scheduleKey = (int)model.DataSourceRow[scheduleItemKeyColumn];
                remainingModels.Add(scheduleKey, model);
            }

            // Without saved models there is nothing to check. The result is the new models, or
            // null when the input was empty.
            if (remainingModels.Count == 0)
            {
                return (newModels.Count > 0) ? newModels : null;
            }


            // For all the remaining projects, check office security
            var projectScheduleKeysWithSecurity =
                Project.CheckScheduleItemHasMultipleOfficeRole(dataService, remainingModels.Keys,
                    sameOfficePrivilege, otherOfficePrivilege);

            // Keys returned here are the restricted ones; an empty result means every saved model
            // passes.
            if (projectScheduleKeysWithSecurity.Count > 0)
            {
                // Compares restricted keys against saved plus new models. Example: three saved
                // models, all restricted, plus one new model gives 3 against 4. The user then sees
                // the partial prompt and, on Yes, gets back only the new model.
                if (projectScheduleKeysWithSecurity.Count == remainingModels.Keys.Count + newModels.Count)
                {
                    // There's nothing to edit
                    MessageBox.Show(owner.FindForm(), noSecurityMessage, BrandManager.GetProductName(Formatter.CurrentUICulture),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    // Everything is restricted: the user is informed and the caller gets null.
                    return null;
                }

                // Not all projects are restricted so prompt the user to continue with the rest of the projects
                DialogResult confirmationResult = MessageBox.Show(
                    owner.FindForm(), someSecurityMessage, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo,
                    MessageBoxIcon.Asterisk);

                // Anything but Yes abandons the whole operation.
                if (confirmationResult != DialogResult.Yes)
                {
                    return null;
                }

                // Remove the projects to be secured from the clone so they do not get edited.
                foreach (int scheduleKey in projectScheduleKeysWithSecurity)
                {
                    // Records each excluded model for callers that want to report them, then drops
                    // it from the result.
                    if (insufficientSecurityModels != null)
                    {
                        insufficientSecurityModels.Add(remainingModels[scheduleKey]);
                    }
                    remainingModels.Remove(scheduleKey);
                }
            }

            // Union removes duplicate references between the two groups and returns a new list the
            // caller may keep.
            return remainingModels.Values.Union(newModels).ToList();
        }

        /// <summary>
        /// Handles recurrence and then runs the deletion under a modal busy indicator. It asks
        /// first whether recurring series whose last item is being deleted should stop recurring.
        /// After the worker finishes it shows any errors, reloads the grid and clears the task tab.
        /// </summary>
        private void DeleteProjects(ICollection<ProjectViewModel> projectsToDelete)
        {
            Form form = _mangedProjectView.FindForm();
            IDataService dataService = ServiceManager.CurrentDataService;
            // One key expression per model, so the series lookup runs as a single In query.
            IEnumerable<Expression> scheduleItemKeys = projectsToDelete.Select(
                projectModel => new Expression(projectModel.ScheduleItemKey));
            // Finds the recurring series for which one of these schedule items is the last item.
            IEnumerable<DataRow> scheduleItemSeriesRowsAffected =
                ProjectOnTheFlyControl.FindRecurringSeriesWhoseItemsAreLast(dataService,
                    Fields.ScheduleItemKey.In(scheduleItemKeys));

            if (scheduleItemSeriesRowsAffected.Any())
            {
                DialogResult recurrenceResult =
                    ProjectOnTheFlyControl.ShowTurnoffProjectRecurrenceOnDeleteItemPrompt(form);

                // Cancel aborts before anything is deleted.
                if (recurrenceResult == DialogResult.Cancel)
                {
                    return;
                }

                // Any answer other than Yes, or Cancel handled above, empties the list, so the
                // series keep recurring.
                if (recurrenceResult != DialogResult.Yes)
                {
                    scheduleItemSeriesRowsAffected = new DataRow[0];
                }
            }

            // Stays null when the worker reports no errors.
            ErrorData errorData = null;

            // The cancel callback of the busy indicator sets this event, and the worker polls it
            // between projects.
            using (var cancelRequested = new ManualResetEvent(false))
            {
                // The worker result is assigned from inside the lambda and read once the call has
                // returned.
                ThreadTools.CallWithModalBusyIndicator(
                    reportProgress =>
                    errorData = DeleteProjects(reportProgress,
                        cancelRequested, projectsToDelete,
                        scheduleItemSeriesRowsAffected.ToArray()),
                    () => cancelRequested.Set(),
                    form);
            }

            // Displays the collected errors, if any, with the view's form as owner.
            ErrorData.HandleError(form, errorData);

            _mangedProjectView.RefreshView();
            // Passing null clears the bottom tab, because the selected project may no longer
            // exist.
            PopulateTaskGrid(null);
        }

        /// <summary>
        /// Deletes the projects one at a time and returns the error rows, or null when every
        /// project succeeded. A single dataset is built once and reused, with its schema, relations
        /// and caption setup, and it is cleared after each project. Cancellation is checked before
        /// each project. Once it is seen, that project is recorded with the canceled message and
        /// the loop stops, leaving the remaining projects untouched.
        /// </summary>
        private static ErrorData DeleteProjects(
            ReportProgress reportProgress,
            WaitHandle cancelRequested,
            ICollection<ProjectViewModel> modelList,
            DataRow[] affectedScheduleItemSeriesRows)
        {
            IDataService dataService = ServiceManager.CurrentDataService;
            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;

            GlossaryTerm projectSingularTerm =
                glossaryTerms.GetGlossaryTerm(CustomTerm.Project);

            // Error grid columns: project number, client, engagement, project template and the
            // message. Their captions come from the glossary terms.
            ErrorData errorData = new ErrorData(projectSingularTerm.Plural,
                new ErrorDataColumn(StringFormatter.Format(
                    SetupStrings.ManageProjectPresenter_DeleteProjectsErrorDialog_ProjectNumberColumnHeader,
                    projectSingularTerm.Singular)),
                new ErrorDataColumn(glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular),
                new ErrorDataColumn(glossaryTerms.GetGlossaryTerm(CustomTerm.Engagement).Singular),
                new ErrorDataColumn(
                    StringFormatter.Format(
                        SetupStrings.ManageProjectPresenter_DeleteProjectsErrorDialog_ProjectTemplateIdColumnHeader,
                        projectSingularTerm.Singular)),
                new ErrorDataColumn(
                    SetupStrings.ManageProjectPresenter_DeleteProjectsErrorDialog_ExceptionColumnHeader));

            CultureInfo currentUiCulture = Formatter.CurrentUICulture;
            // The schema covers schedule items, series, projects, tasks, extensions, custom fields
            // and values, and link tables. These are the tables that LoadProjectData fills and
            // that Update later saves.
            DataSet projectDataSet = ScheduleItemGroupModel.FillBaseSchema(currentUiCulture, glossaryTerms);
            ScheduleItemEntity scheduleItemEntity = ScheduleItemEntity.Instance;
            ProjectEntity projectEntity = ProjectEntity.Instance;
            ProjectExtensionEntity projectExtensionEntity = ProjectExtensionEntity.Instance;

            ScheduleItemSeriesEntity.Instance.FillSchema(projectDataSet, false);
            projectEntity.FillSchema(projectDataSet,
                                    new DataColumnDescriptor[]
                                    {
                                        ProjectEntity.ProjectKey,
                                        ProjectEntity.ScheduleItemKey,
                                        ProjectEntity.RowVersion,
                                    });
            TaskEntity.Instance.FillSchema(projectDataSet,
                                    new DataColumnDescriptor[]
                                    {
                                        TaskEntity.TaskKey,
                                        TaskEntity.ProjectKey,
                                        TaskEntity.ScheduleItemKey,
                                        TaskEntity.RowVersion,
                                    });

            EntityBase.BuildSchema(
                projectDataSet,
                new IEntity[]
                    {
                        projectExtensionEntity,
                        CustomFieldEntity.Instance,
                        CustomValueEntity.Instance
                    });
            EntityBase.BuildSchema(projectDataSet, LinksControlData.RequiredEntities);
            DesktopEntityExtensions.SetCaptions(currentUiCulture, projectDataSet, scheduleItemEntity);
            DesktopEntityExtensions.SetCaptions(currentUiCulture, projectDataSet, projectExtensionEntity);
            // Adds relations between the tables built above.
            EntityTools.AddRelations(dataService, projectDataSet);

            DataTable projectTable = projectDataSet.Tables["Project"];
            DataTable scheduleItemTable = projectDataSet.Tables["Schedule_Item"];
            DataTable customValueTable = projectDataSet.Tables["Custom_Value"];
            DataTable linkTable = projectDataSet.Tables["Link"];
            DataTable scheduleItemSeriesTable = projectDataSet.Tables["Schedule_Item_Series"];
            // The progress counters start at the full selection size and zero processed.
            errorData.ExpectedCount = modelList.Count;
            errorData.ProcessedCount = 0;
            bool wasCanceled = false;

            foreach (ProjectViewModel projectModel in modelList)
            {
                string projectNum = projectModel.ProjectNumber.ToString(Formatter.CurrentCulture);
                string hubId = projectModel.ClientId;
                string engagementId = projectModel.EngagementId;
                string projectId = projectModel.ProjectId;
                // Identifier built from number, client, engagement and project IDs separated by
                // spaces, for example "12 ABC ENG TPL". The first and last ones reported mark the
                // processed range.
                string errorId = projectNum + " " + hubId + " " + engagementId + " " + projectId;

                if (String.IsNullOrEmpty(errorData.FirstId))
                {
                    errorData.FirstId = errorId;
                }

                errorData.LastId = errorId;
                errorData.ProcessedCount++;
                string errorMsg = null;
                // WaitOne with a zero timeout only checks the event and does not block.
                if (cancelRequested.WaitOne(0, false))
                {
                    errorMsg =
                        SetupStrings.ManageProjectPresenter_DeleteMultipleProjects_UserCanceledMessage;
                    wasCanceled = true;
                }
                else
                {
                    // Loads this project's rows into the shared dataset, which was cleared after
                    // the previous project.
                    ProjectSetupFacade.LoadProjectData(dataService, Fields.ProjectKey == projectModel.ProjectKey,
                                           false, projectDataSet, true);

                    errorData.ReportProgress(reportProgress);

                    // If the load finds no project row, nothing is deleted and no error is
                    // recorded for this project.
                    if (projectTable.Rows.Count > 0)
                    {
                        // Marks every loaded row in these tables as deleted; the dataset only
                        // holds this project's data, so no other project is touched.
                        foreach (DataRow projectRow in projectTable.Rows)
                        {
                            projectRow.Delete();
                        }

                        foreach (DataRow scheduleItemRow in scheduleItemTable.Rows)
                        {
                            scheduleItemRow.Delete();
                        }

                        foreach (DataRow customValueRow in customValueTable.Rows)
                        {
                            customValueRow.Delete();
                        }

                        foreach (DataRow linkRow in linkTable.Rows)
                        {
                            linkRow.Delete();
                        }

                        int scheduleItemKey = projectModel.ScheduleItemKey;
                        // Stops recurrence only for projects whose schedule item is among the
                        // series rows the user agreed to turn off.
                        bool hasSeriesRelation = affectedScheduleItemSeriesRows.Any(
                            seriesRow => seriesRow.Field<int>(ProjectEntity.ScheduleItemKey) == scheduleItemKey);

                        if (hasSeriesRelation)
                        {
                            // Applies to every series row loaded for this project.
                            ProjectOnTheFlyControl.UpdateSeriesToNotRecur(null, scheduleItemSeriesTable.AsEnumerable());
                        }

                        // Saves all pending deletions in one update; row errors in the returned
                        // dataset become this project's error.
                        DataSet results = dataService.Update(projectDataSet);
                        if (results.HasErrors)
                        {
                            errorMsg = DataSetTools.GetFirstError(results);
                            // Falls back to a generic message, worded with the project glossary
                            // term, when the failed update carries no error text.
                            if (String.IsNullOrEmpty(errorMsg))
                            {
                                errorMsg = StringFormatter.Format(
                                    SetupStrings.ManageProjectPresenter_DeleteMultipleProjects_DefaultError, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular);
                            }
                        }
                    }
                }

                // Glossary terms in the message are translated before it is added to the error
                // table.
                if (!String.IsNullOrEmpty(errorMsg))
                {
                    errorData.AddError(new object[] { projectNum, hubId, engagementId, projectId, glossaryTerms.Translate(errorMsg) });
                    errorData.ReportProgress(reportProgress);
                }

                // Cancellation stops the loop after the current project's error row has been
                // recorded.
                if (wasCanceled)
                {
                    break;
                }

                // Empties the tables so the next project's Delete loops only see its own rows.
                projectDataSet.Clear();
            }

            // An empty error table is returned as null so the caller shows nothing.
            if (errorData.ErrorTable.Rows.Count <= 0)
            {
                errorData = null;
            }

            return errorData;
        }

        /// <summary>
        /// With one project selected this opens the single project form; with several it uses
        /// EditMultipleProjects; with none it does nothing. A wait cursor shows for the whole
        /// handler.
        /// </summary>
        private void MangedProjectViewEditSelectedProjectsMenuClicked(object sender,
            EventArgs e)
        {
            using (new TemporaryWaitCursor())
            {
                ModelList<ProjectViewModel> modelList =
                    _mangedProjectView.RetrieveSelectedProjects();

                if (modelList.Count == 1)
                {
                    OpenScheduleItemArgs openArgs =
                        new OpenScheduleItemArgs
                        {
                            ScheduleItemKey = modelList[0].ScheduleItemKey
                        };

                    // The grid and task tab reload only when the form returns a value.
                    if (ProjectSetupForm.OpenProject(
                        _mangedProjectView.FindForm(), openArgs).HasValue)
                    {
                        _mangedProjectView.RefreshView();
                        PopulateTaskGrid(modelList[0]);
                    }
                }
                else if (modelList.Count > 1)
                {
                    EditMultipleProjects(modelList);
                }
            }
        }

        /// <summary>
        /// Shows the multiple-client form in add-projects mode. The grid reloads however the dialog
        /// closes.
        /// </summary>
        private void MangedProjectViewAddProjectToMultipleClientsMenuClicked(object sender,
            EventArgs e)
        {
            using (var addProjectForm = new EditMultipleClientsForm())
            {
                addProjectForm.CurrentAction = EditMultipleClientsScreen.Actions.AddProjects;
                addProjectForm.ShowDialog(_mangedProjectView.FindForm());
            }
            RefreshData();
        }


        /// <summary>
        /// Opens the project form in add mode, with the view as add-on-the-fly data (null if the
        /// view does not implement it). When the form returns a key, the grid reloads and the key
        /// is queued in _newProjects, so the next load callback selects it.
        /// </summary>
        private void MangedProjectViewAddProjectMenuClicked(object sender, EventArgs e)
        {
            int? scheduleItemKey = ProjectSetupForm.OpenProject(
                _mangedProjectView.FindForm(),
                new OpenScheduleItemArgs()
                    {
                        AddOnTheFlyData = _mangedProjectView as IAddOnTheFlyData,
                        OpenMode = SchedulingItemForm.OpenMode.Add
                    }, ProjectEntity.ProjectKey);

            if (scheduleItemKey.HasValue)
            {
                _mangedProjectView.RefreshView();
                _newProjects = new List<int> { scheduleItemKey.Value };
            }
        }

        /// <summary>
        /// Opens the double-clicked project for editing, reloading the grid and task tab only when
        /// the form returns a value.
        /// </summary>
        private void MangedProjectViewProjectRowDoubleClicked(object sender,
                                                              ModelEventArgs
                                                                  <ProjectViewModel
                                                                  > e)
        {
            using (new TemporaryWaitCursor())
            {
                OpenScheduleItemArgs openArgs = new OpenScheduleItemArgs()
                    {
                        ScheduleItemKey = e.Model.ScheduleItemKey
                    };

                if (ProjectSetupForm.OpenProject(
                    _mangedProjectView.FindForm(), openArgs).HasValue)
                {
                    _mangedProjectView.RefreshView();
                    PopulateTaskGrid(e.Model);
                }
            }
        }

        /// <summary>
        /// Updates the task tab for the newly activated row, or clears it when there is none,
        /// through the debounce timer.
        /// </summary>
        private void MangedProjectViewProjectRowActivated(object sender,
                                                          ModelEventArgs
                                                              <ProjectViewModel>
                                                              e)
        {
            if (e.Model != null)
            {
                PopulateTaskGrid(e.Model);
            }
            else
            {
                PopulateTaskGrid(null);
            }
        }

        /// <summary>
        /// Initial load without a filter; the first pass binds an empty source and then triggers
        /// the real load.
        /// </summary>
        private void MangedProjectViewLoadView(object sender, EventArgs e)
        {
            LoadProjectGrid(null);
        }

        /// <summary>
        /// Stores the model for the next tick and restarts the timer, so rapid calls collapse into
        /// one refresh.
        /// </summary>
        private void PopulateTaskGrid(ProjectViewModel selectedProjectModel)
        {
            _taskLoadDelayTimer.Stop();
            _selectedProjectModel = selectedProjectModel;
            _taskLoadDelayTimer.Start();
        }

        /// <summary>
        /// One-shot tick: stopping first keeps it from repeating. The view may have been disposed
        /// while the timer was pending, so the tick does nothing in that case.
        /// </summary>
        private void _taskLoadDelayTimer_Tick(object sender, EventArgs e)
        {
            _taskLoadDelayTimer.Stop();

            if (_mangedProjectView.IsDisposed)
            {
                return;
            }

            _mangedProjectView.RefreshSelectedBottomTab(_selectedProjectModel);
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Asks the view for a full reload without filter settings of its own.
        /// </summary>
        public void RefreshData()
        {
            _mangedProjectView.ForceRefresh(null);
        }

        /// <summary>
        /// Asks the view for a full reload with the given filter settings, which may be null.
        /// </summary>
        public void RefreshData([CanBeNull]FilterSingleLineData filterSettings)
        {
            _mangedProjectView.ForceRefresh(filterSettings);
        }

        /// <summary>
        /// Reads every input from the view on the UI thread and clones the data service, then
        /// enqueues the query. The queued function therefore touches no controls. The callback
        /// swaps the grid's data source and restores selection. ToggleUpdate(true) here is matched
        /// by ToggleUpdate(false) at the end of the callback.
        /// </summary>
        private void LoadProjectGrid(ApplyFilterEventArgs filterEventArgs)
        {
            // Cancels earlier queued loads before adding this one.
            _projectsTaskQueue.CancelAllTasksAsync();
            _mangedProjectView.ToggleUpdate(true);
            // The background query runs on its own clone instead of the shared _dataService.
            var dataService = _dataService.Clone();
            var openProjectsOnlyChecked = _mangedProjectView.OpenProjectsOnlyFilter;
            var additionalRestriction = AdditionalRestriction;
            // Grid sort columns are translated from model property names to field names, with the
            // project key as an extra element.
            IEnumerable<SortElement> sortedColumns = _mangedProjectView.SortedColumns.GetSortElements(
                ProjectViewModel.TranslateFromPropertyToFieldName, null, new string[] { ProjectEntity.ProjectKey });
            // Sorting on priority description is redirected to PrioritySort in the same direction,
            // so priorities sort by their sort order instead of their text.
            sortedColumns = sortedColumns.Select(
                element => element.Key != (string)ProjectEntity.PriorityDescription
                    ? element
                    : new SortElement(ProjectEntity.PrioritySort, element.IsAscending));
            var mangedProjectViewGridResultLimit = _mangedProjectView.GridResultLimit;
            var visibleCustomFieldKeys = CustomFieldValueQueryReference.VisibleCustomFieldKeys(_mangedProjectView.VisibleColumnNames);
            // The grid has no data source before the first load completes.
            var firstRefresh = ManageProjectsView.Grid.DataSource == null;
            if (firstRefresh)
            {
                // Replaces the restriction with false, so the first query returns no project rows
                // and only binds an empty source.
                additionalRestriction = false;
            }

            // The first lambda runs on the queue with captured values only; the second receives
            // its result and updates the view.
            _projectsTaskQueue.EnqueueSkippableFunction(
                () => LoadProjectData(dataService, filterEventArgs, openProjectsOnlyChecked, additionalRestriction,
                    sortedColumns, mangedProjectViewGridResultLimit, visibleCustomFieldKeys),
                result =>
                {
                    // Captured before the data source is replaced, because rebinding discards the
                    // grid's selection.
                    ModelList<ProjectViewModel> selectedProjects =
                        _mangedProjectView.RetrieveSelectedProjects();
                    ProjectViewModel activeProjectRow = _mangedProjectView.ActiveProjectRow;
                    _mangedProjectView.SetProjectGridDataSource(result);

                    // After the empty first binding, a second load runs with the real restriction
                    // and handles selection and ToggleUpdate itself.
                    if (firstRefresh)
                    {
                        LoadProjectGrid(filterEventArgs);
                        return;
                    }

                    bool receivedProjectsVisible;
                    // Without queued new keys the previous selection and active row are restored;
                    // otherwise the new keys are selected and the queue is cleared.
                    if (_newProjects == null)
                    {
                        receivedProjectsVisible = _mangedProjectView.SelectProjects(selectedProjects);
                        _mangedProjectView.ActiveProjectRow = activeProjectRow;
                    }
                    else
                    {
                        receivedProjectsVisible = _mangedProjectView.SelectProjects(_newProjects, true);
                        _newProjects = null;
                    }

                    // When none of the requested rows are in the new result, the task tab is
                    // cleared.
                    if (!receivedProjectsVisible)
                    {
                        PopulateTaskGrid(null);
                    }

                    _mangedProjectView.ToggleUpdate(false);
                }
            );
        }

        /// <summary>
        /// Runs on the background queue and uses only its arguments. Without the project View role
        /// it returns an empty collection. Otherwise it queries projects matching the search
        /// filter, the optional open-only filter, office security and the extra restriction. The
        /// query keeps only the listed fields, left-joins custom values and returns at most
        /// gridResultLimit rows in the requested order.
        /// </summary>
        [NotNull]
        private static CustomFieldModelCollection<ProjectViewModel>
            LoadProjectData([NotNull] ICommonDataService dataService, ApplyFilterEventArgs filterEventArgs,
                bool openProjectsOnlyChecked, Expression additionalRestriction, IEnumerable<SortElement> sortedColumns, int gridResultLimit,
                IEnumerable<int> visibleCustomFieldKeys)

        {
            // Loads the custom field definitions attached to the Project table.
            var customFieldTable = dataService.QueryTable("Custom_Field", 
                Entities.CustomField.Restrict(Fields.TableInformationKey == TableInfo.Project.TableInformationKey));

            // Marks each custom field as visible or not according to the grid's visible columns;
            // the custom value join uses this map.
            var customFieldValueQueryReference = new CustomFieldValueQueryReference(TableInfo.Project,
                Fields.ScheduleItemKey,
                customFieldTable.AsEnumerable().ToDictionary(
                    r => r,
                    r => visibleCustomFieldKeys.Contains(r.Field<int>(CustomFieldEntity.CustomFieldKey))),
                Privileges.CSP_Data_SchItem_Project_CustFields_View,
                dataService.Authorization,
                dataService.LanguageProvider.Language,
                "Custom_Value");
            
            // Without the View role no project query is made.
            if (!dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_View))
            {
                return new CustomFieldModelCollection<ProjectViewModel>(customFieldValueQueryReference, null);
            }

            Expression filterExpression = FilterTools.BuildSearchFilterRestriction(dataService, Fields.ProjectKey,
                filterEventArgs);

            // Open-only excludes the Cancelled and Completed tracking statuses.
            if (openProjectsOnlyChecked)
            {
                filterExpression &= Fields.TrackingDescriptionKey.NotIn(
                    (Enumerations.TrackingDescription.Cancelled), (Enumerations.TrackingDescription.Completed));
            }

            // Staff Security
            filterExpression &= Staff.OfficeSecurityRestriction(
                dataService, Privileges.CSP_Data_SchItem_Project_View_MOSO,
                Fields.EngagementOfficeKey, null);

            // ANDing the caller's restriction last means it can only narrow the result.
            filterExpression &= additionalRestriction;

            // Trims columns to the field list, joins custom values by schedule item key and
            // applies the row limit. Sort columns on deleted custom fields are dropped first.
            Expression restrictedStatement = ProjectViewModel.DefaultExpression.Restrict(filterExpression)
                                                                                .DropAllBut(_projectFields)
                                                                                .LeftJoinCustomFieldValues(customFieldValueQueryReference, Fields.ScheduleItemKey)
                                                                                .Limit(gridResultLimit,
                                                                                        customFieldValueQueryReference.RemoveDeletedCustomFields(sortedColumns).ToOrderingListElements());
            DataTable projectTable = dataService.QueryTable("Project", restrictedStatement);
            CustomFieldModelCollection<ProjectViewModel> returnProjectsCollection
                = new CustomFieldModelCollection<ProjectViewModel>(customFieldValueQueryReference, null);
            // All models in the result share one further clone of the service.
            ICommonDataService projectViewModelDataService = dataService.Clone();
            foreach (DataRow projectDataRow in projectTable.Rows)
            {
                returnProjectsCollection.Add(new ProjectViewModel(projectViewModelDataService){DataSourceRow = projectDataRow});
            }

            return returnProjectsCollection;
        }

        /// <summary>
        /// Opens the multiple project editor for the selected projects the user may edit.
        /// </summary>
        /// <param name="selectedProjectModels">The collection of items to be edited</param>
        private void EditMultipleProjects(ICollection<ProjectViewModel> selectedProjectModels)
        {
            // Can save the number selected before to compare for hidden rows later
            GlossaryTerm projectTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
            GlossaryTerm clientTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client);
            // Kept to detect, after the security check, whether some projects were excluded.
            int originalSelectedCount = selectedProjectModels.Count;
            selectedProjectModels = CheckEditDeleteMultipleOfficeSecurity(_mangedProjectView,
                _dataService, selectedProjectModels,
                StringFormatter.Format(SetupStrings.EditMultipleProjectsPresenter_InsufficientEditPrivilegesForAllProjects,
                    projectTerm.Plural, clientTerm.Plural),
                StringFormatter.Format(
                    SetupStrings.EditMultipleProjectsPresenter_InsufficientEditPrivilegesForSomeProjects,
                    projectTerm.Plural, clientTerm.Plural), Privileges.CSP_Data_SchItem_Project_Edit_MOSS,
                Privileges.CSP_Data_SchItem_Project_Edit_MOSO);

            // Null means nothing was editable or the user declined the partial-access prompt.
            if (selectedProjectModels == null)
            {
                return;
            }

            IList<int> selectedProjectKeys = new List<int>(selectedProjectModels.Count);

            foreach (ProjectViewModel secureProject in selectedProjectModels)
            {
                selectedProjectKeys.Add(secureProject.ProjectKey);
            }

            // If some of the selected projects were restricted, update the grid's selections 
            if (selectedProjectKeys.Count != originalSelectedCount)
            {
                                // Narrows the grid selection to the projects that will actually be
                                // edited.
                                _mangedProjectView.SelectProjects(selectedProjectKeys, false);
            }

            using (EditMultipleProjectsForm form = new EditMultipleProjectsForm())
            {
                // The second presenter gets the permitted project keys and is bound to the form
                // through its property.
                EditMultipleProjectsPresenter2 presenter2 = new EditMultipleProjectsPresenter2(selectedProjectKeys, null);
                presenter2.EditMultipleProjectsForm = form;
                form.ShowDialog(_mangedProjectView);

                // Reloads after the modal form closes, whatever its result.
                _mangedProjectView.ForceRefresh(null);
            }
        }

        /// <summary>
        /// Loads the selected projects with LoadProjectData and generates the next occurrence of
        /// each one. Successful project keys go into _newProjects and trigger a reload that selects
        /// them. All failures are gathered into one error message, shown in the finally block.
        /// </summary>
        private void GenerateProject(ICollection<ProjectViewModel> selectedProjects)
        {
            bool errorOccurred = false;
            StringBuilder errorMessage = new StringBuilder();
            string errors = String.Empty;

            try
            {

                // An empty selection does nothing and shows no message.
                if (selectedProjects.Count > 0)
                {
                    // Key expressions for a single In query covering all selected projects.
                    Expression[] projectKeys = new Expression[selectedProjects.Count];
                    int i = 0;
                    foreach (
                        ProjectViewModel projectView in selectedProjects)
                    {
                        projectKeys[i++] = new Expression(projectView.ProjectKey);
                    }


                    DataSet projectDataSet = new DataSet
                                                 {
                                                     Locale =
                                                         CultureInfo.
                                                         InvariantCulture
                                                 };

                    ProjectModel.FillSchema(projectDataSet, _dataService);

                    // The returned dataset holds the projects that the model list and every
                    // Generate call work on.
                    projectDataSet = ProjectSetupFacade.LoadProjectData(_dataService, Fields.ProjectKey.In(projectKeys), true);
                    ModelList<ProjectModel> projects = ProjectModel.BuildProjectModelList(projectDataSet, _dataService);

                    foreach (ProjectModel projectModel in projects)
                    {
                        // The callee overwrites errors on every call, so each iteration sees only
                        // the current project's message.
                        int projectKey = GenerateProject(projectDataSet, projectModel, ref errors);
                        // A non-empty message records a formatted line naming the project number;
                        // otherwise a non-negative key is queued for selection.
                        if (!String.IsNullOrEmpty(errors))
                        {
                            errorOccurred = true;
                            errorMessage.Append(StringFormatter.Format(SetupStrings.ManageProjectPresenter_GenerateProjects_ErrorMessageTemplate,
                                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular,
                                    projectModel.ProjectNumber.ToString(Formatter.CurrentCulture),
                                    errors
                                ));

                        }
                        else if (projectKey >= 0)
                        {
                            if (_newProjects == null)
                            {
                                _newProjects = new List<int>();
                            }
                            _newProjects.Add(projectKey);
                        }
                    }

                    // Reloads when _newProjects holds keys, so the load callback selects the
                    // generated projects.
                    if (_newProjects != null)
                    {
                        RefreshData();
                    }

                    if (errorOccurred)
                    {
                        errors = errorMessage.ToString();
                    }

                }
            }
            finally
            {
                // Shows the combined errors after glossary translation, in the finally block, so
                // the message appears even if a later step throws.
                if (errorOccurred)
                {
                    MessageBox.Show(_mangedProjectView,
                            GlossaryTerms.Instance.Translate(errors),
                            BrandManager.GetProductName(Formatter.CurrentUICulture),
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Sets errorMsg and returns -1 when the project has no parent Schedule_Item_Series row, which means it is not
        /// recurring. Returns the generated project's key only when exactly one row in the dataset
        /// matches the same template and engagement with a later due date. Otherwise returns -1,
        /// even when generation succeeded.
        /// </summary>
        private static int GenerateProject(DataSet projectData, ProjectModel projectModel, ref string errorMsg)
        {
            IDataService dataService = ServiceManager.CurrentDataService;

            Project projectComponent = new Project(projectData, dataService);

            // A project with no parent row in the Schedule_Item_Series relation has no recurrence
            // to generate from.
            DataRow sourceScheduleItemSeriesRow = projectModel.ScheduleItemModel.DataSourceRow.GetParentRow("FK_Schedule_Item__Schedule_Item_Series");

            if (sourceScheduleItemSeriesRow == null)
            {
                errorMsg = StringFormatter.Format(
                        SetupStrings.ManageProjectPresenter_GenerateProjects_NoScheduleItemSeriesRecordException,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular);
                return -1;
            }

            // Item2 of the returned tuple carries the error text.
            var generatedProjectInfo = projectComponent.Generate(projectModel.ProjectTemplateKey, projectModel.EngagementClientKey, projectModel.CurrentDueDate, null,
                                                      true, projectModel.DataSourceRow, sourceScheduleItemSeriesRow,
                                                      true, projectData, true);
            errorMsg = generatedProjectInfo.Item2;

            // DataSetExpressionFormatter renders the "@" placeholders as column references. The
            // filter matches project rows with the same template and engagement and a due date
            // later than the source's.
            string projectFilter = string.Format(new DataSetExpressionFormatter(),
                                                  "{0:@} = {1} AND {2:@} = {3} AND {4:@} > {5}",
                                                  ProjectEntity.ProjectTemplateKey, projectModel.ProjectTemplateKey,
                                                  ProjectEntity.EngagementKey, projectModel.EngagementKey,
                                                  ProjectEntity.CurrentDueDate, projectModel.CurrentDueDate);
            DataRow[] addedProjectRows = projectData.Tables["Project"].Select(projectFilter);

            // Zero or several matches both give -1.
            if (addedProjectRows.Length == 1)
            {
                return (int)addedProjectRows[0][ProjectEntity.ProjectKey];
            }

            return -1;
        }

        /// <summary>
        /// Fills toolTip and image for a solution model's target icon. A NullReferenceException
        /// while reading the model or building the image is logged as a warning and leaves the ref
        /// arguments as they were passed in.
        /// </summary>
        public static void LoadSolutionImage(ISolutionModel solutionModel, ref string toolTip, ref object image)
        {
            string solutionType;
            String target;

            // Reading both properties first lets a null model or a property failure end the method
            // before anything is assigned.
            try
            {
                solutionType = solutionModel.SolutionTypeName;
                target = solutionModel.Target;
            }
            catch (NullReferenceException ex)
            {
                Logger.Warning(ex.Message);
                return;
            }

            try
            {
                // An empty or null solution type leaves both arguments unchanged.
                if (!String.IsNullOrEmpty(solutionType))
                {
                    image = ExternalProcessFactory.GetImage(solutionType, target);
                    // For the "Other" type the tooltip shows the target text itself; other types
                    // use their translated solution name.
                    if (solutionType.Equals("Other"))
                    {
                        toolTip = target;
                    }
                    else
                    {
                        toolTip = SolutionDataFilter.GetTranslatedSolution(solutionType);
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                Logger.Warning(ex.Message);
            }
        }

        #endregion Methods

        #endregion Public Interface

        #region IDisposable Members

        /// <summary>
        /// Standard dispose pattern. View event handlers are detached only by assigning
        /// ManageProjectsView, not here.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls are no-ops.
            if (!_disposed)
            {
                if (disposing)
                {
                    _taskLoadDelayTimer.Dispose();
                    // Cancels queued grid loads so a pending callback does not update the view
                    // after disposal.
                    _projectsTaskQueue.CancelAllTasksAsync();
                }

                _disposed = true;
            }
        }

        #endregion
    }
}
