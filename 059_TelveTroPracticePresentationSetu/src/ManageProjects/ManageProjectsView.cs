/*
 * Shows a filterable grid of projects with a tasks pane and a history pane below it, and turns
 * user actions into events for an outside presenter instead of changing data itself. On load it
 * raises LoadView, creates a ManageTasksPresenter for the task pane and gives the filter bar its
 * search columns. Applying the filter raises RefreshRequested, and the listener answers with
 * SetProjectGridDataSource. That call stores the custom field reference that the grid's layout
 * handler reads to hide and format columns before saved grid settings are applied. Selecting rows
 * raises ProjectRowActivated, and RefreshSelectedBottomTab reloads the open bottom tab for one
 * project.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.KernelStackSpaceProtection;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.DataFilters;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup.ManageStaff.Models;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Reports.Design;
using TelveTro.PracticeSchema; using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using GoFileRoomIntegration = TelveTro.Practice.Integration.GoFileRoom;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
	/// <summary>
	/// Implements ITranslator through PerformTranslation, which re-applies glossary terms to column
	/// captions, tab titles, the checkbox and the task grid header.
	/// </summary>
	public class ManageProjectsView : UserControl, ITranslator
	{
		/// <summary>
		/// Created once in the constructor. SetProjectGridDataSource replaces its DataSource and
		/// binds the grid to it again.
		/// </summary>
		private readonly BindingSource _projectBindingSource;

		/// <summary>
		/// Created in OnLoadView, at most once and only outside the designer. Dispose releases it
		/// when it exists.
		/// </summary>
		private ManageTasksPresenter _manageTaskPresenter;

		/// <summary>
		/// Null until SetProjectGridDataSource runs. It is assigned before SetDataBinding because
		/// binding starts the layout pass, and that pass reads it for custom field columns.
		/// </summary>
		private CustomFieldValueQueryReference _customFieldValueQueryReference;

		#region Events

		/// <summary>
		/// Raised first thing in the Load handler, before the privilege checks and before the
		/// filter is loaded.
		/// </summary>
		public event EventHandler<EventArgs> LoadView;

		/// <summary>
		/// Raised for each data row as the grid initializes it. Group-by rows and rows with a
		/// negative list index are skipped. Tag carries the grid row, so a listener can pass it
		/// back to SetTargetImage or RemoveRow.
		/// </summary>
		public event EventHandler<ModelEventArgs<ProjectViewModel>> ProjectRowInitializing;
		/// <summary>
		/// Raised on every selection change. Model is the project only when exactly one project row
		/// is selected; it is null when none or several are selected.
		/// </summary>
		public event EventHandler<ModelEventArgs<ProjectViewModel>> ProjectRowActivated;
		/// <summary>
		/// Raised only for rows bound to a ProjectViewModel, with the grid row in Tag.
		/// </summary>
		public event EventHandler<ModelEventArgs<ProjectViewModel>> ProjectRowDoubleClicked;
		/// <summary>
		/// These menu events carry no data. Listeners read the current selection through
		/// RetrieveSelectedProjects.
		/// </summary>
		public event EventHandler<EventArgs> AddProjectMenuClicked;
		public event EventHandler<EventArgs> AddProjectToMultipleClientsMenuClicked;
		public event EventHandler<EventArgs> EditSelectedProjectsMenuClicked;
		public event EventHandler<EventArgs> GenerateNextProjectMenuClicked;
		/// <summary>
		/// Raised by PreviewRoutingSheet, the callback given to the routing sheet menu item in the
		/// constructor.
		/// </summary>
		public event EventHandler<EventArgs> PrintRoutingSheetsMenuClicked;
		/// <summary>
		/// Carries the projects from the rows the grid is about to delete. While it has a
		/// subscriber, the grid's own delete is cancelled, so the subscriber does the deleting.
		/// </summary>
		public event EventHandler<ModelListEventArgs<ProjectViewModel>> ProjectDeleting;

		/// <summary>
		/// Raised when the filter applies, from RefreshView, and from ForceRefresh through the
		/// filter. The args describe the filter the listener should query with.
		/// </summary>
		public event EventHandler<ApplyFilterEventArgs> RefreshRequested;

		/// <summary>
		/// Raised when a cell button is clicked. In this control only the target link column shows
		/// buttons.
		/// </summary>
		public event EventHandler<ModelEventArgs<ProjectViewModel>> ProjectTargetClicked;

		/// <summary>
		/// Subscriptions go straight to the result limit panel, so handlers live on that panel's
		/// event and not on this control.
		/// </summary>
		public event EventHandler ResultLimitIncreased 
		{
			add
				{
				_resultLimitIndicatorPanel.ResultLimitIncreased += value; 
				}
			remove
			{
				_resultLimitIndicatorPanel.ResultLimitIncreased -= value;
			}
		}

		/// <summary>
		/// Raised by the complete and receive context menu items, with empty args.
		/// </summary>
		public event EventHandler CompleteSelectedProjectsClicked; 
		public event EventHandler ReceiveSelectedProjectsClicked; 
		/// <summary>
		/// Not raised directly here. The popup handler passes this event's current delegate to
		/// TrackingDescriptionUpdater when the menu opens, so handlers added later take effect only
		/// from the next popup.
		/// </summary>
		public event EventHandler EditTrackingClicked;

		#endregion



		#region Properties

		/// <summary>
		/// Builds a new dictionary on every read and fetches the glossary terms again, so labels
		/// follow the current terms. The Load handler reads it for the filter's search fields, and
		/// SetupProjectColumnCaptions reads it for header captions.
		/// </summary>
		private static Dictionary<string, GridColumnDescriptor> GridSearchColumns
		{
			get
			{
				// Each term's Singular or Plural fills a placeholder in a resource format string;
				// for example, the project term's singular goes into the project number chooser
				// caption.
				var projectTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
				var assignmentTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Assignment);
				var clientTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client);
				var staffTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff);
				var engagementTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement);
				var responsibleStaffTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ResponsibleStaff);
				var officeTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office);
				var staffQualificationTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffQualification);

				// Keys must equal the grid column keys exactly. The Load handler matches them to
				// the tuple arrays ignoring case, but SetupProjectColumnCaptions uses TryGetValue
				// with the dictionary's default comparer, which is case-sensitive.
				var newSearchColumns = new Dictionary<string, GridColumnDescriptor>
				{
					{"ProjectNumber", new GridColumnDescriptor(ProjectEntity.ProjectNumber) { Label = Strings.ManageProjectsView_ProjectNumberColumnChooserCaption.Format(projectTerm.Singular)}},
					{"ClientId", GridColumnDescriptor.ForString(Fields.EngagementClientClientId.Name, Strings.ManageProjectsView_ClientIdColumnHeader.Format(clientTerm.Singular))},
					{"ClientSort", GridColumnDescriptor.ForString(Fields.EngagementClientGalsaVelscription.Name, DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Engagement", (string)EngagementEntity.GalsaVelscription))},
					{"ClientName1", GridColumnDescriptor.ForString(Fields.ClientName1.Name, Strings.ManageProjectsView_ClientName1ColumnHeader.Format(clientTerm.Singular))},
					{"ClientComplexity", new GridColumnDescriptor(ClientEntity.Complexity) {Label = Strings.ManageProjectsView_ClientComplexityColumnHeader.Format(clientTerm.Singular)}},
					{"PrincipalClientId", GridColumnDescriptor.ForString("principal__client_id", Strings.ManageProjectsView_ParentClientColumnHeader.Format(clientTerm.Singular))},
					{"ProjectId", GridColumnDescriptor.ForString(Fields.ProjectTemplateProjectTemplateId.Name, projectTerm.Singular)},
					{"ProjectDescription", GridColumnDescriptor.ForString(Fields.Description.Name, Strings.ManageProjectsView_ProjectDescriptionColumnHeader.Format(projectTerm.Singular))},
					{"EngagementId", GridColumnDescriptor.ForString(Fields.EngagementTemplateEngagementTemplateId.Name, engagementTerm.Singular)},
					{"ResponsibleStaffDescription", GridColumnDescriptor.ForString(Fields.ResponsibleStaffDescription.Name, responsibleStaffTerm.Singular)},
					{"AssignedStaffList", GridColumnDescriptor.ForString(Fields.AssignedStaffList.Name, staffTerm.Singular)},
					{"OfficeId", GridColumnDescriptor.ForString(Fields.OfficeId.Name, officeTerm.Singular)},
					{"Extension", new GridColumnDescriptor(ProjectEntity.ExtensionNumber) {Label = Strings.ManageProjectsView_ExtensionColumnHeader}},
					{"DueDate", new GridColumnDescriptor(ProjectEntity.CurrentDueDate) {Label = Strings.ManageProjectsView_DueColumnHeader}},
					{"PriorityDescription", GridColumnDescriptor.ForString(Fields.PriorityDescription.Name, Strings.ManageProjectsView_PriorityColumnHeader)},
					{"TrackingDescription", GridColumnDescriptor.ForString(Fields.TrackingDescriptionDescription.Name, Strings.ManageProjectsView_TrackingColumnHeader)},
					{"ReceivedDate", new GridColumnDescriptor(ProjectEntity.ReceivedDate) {Label = Strings.ManageProjectsView_ReceivedColumnHeader}},
					{"StartedDate", new GridColumnDescriptor(ProjectEntity.ActualStartDate) {Label = Strings.ManageProjectsView_StartedColumnHeader}},
					{"CompletedDate", new GridColumnDescriptor(ProjectEntity.ActualCompleteDate) {Label = Strings.ManageProjectsView_CompletedColumnHeader}},
					{"TargetStartDate", new GridColumnDescriptor(ProjectEntity.TargetStartDate) {Label = Strings.ManageProjectsView_TargetStartColumnHeader}},
					{"TargetCompleteDate", new GridColumnDescriptor(ProjectEntity.TargetCompleteDate) {Label = Strings.ManageProjectsView_TargetCompleteColumnHeader}},
					{"AssignedStaffIdList", GridColumnDescriptor.ForString(Fields.AssignedStaffIdList.Name, Strings.ManageProjectsView_AssignedIdColumnHeader.Format(staffTerm.Singular))},
					{"AssignedStaffId", new GridColumnDescriptor(ProjectEntity.AssignedStaffStaffId) {Label = Strings.ManageProjectsView_PrimaryAssignedIdColumnHeader.Format(staffTerm.Singular)}},
					{"AssignedStaffDescription", new GridColumnDescriptor(ProjectEntity.AssignedStaffDescription) {Label = Strings.ManageProjectsView_PrimaryAssignedColumnHeader.Format(staffTerm.Singular)}},
					{"BudgetedHours", new GridColumnDescriptor(ProjectEntity.BudgetedHours) {Label = Strings.ManageProjectsView_BudgetedHoursColumnHeader}},
					{"BudgetedAmount", new GridColumnDescriptor(ProjectEntity.BudgetedAmount) {Label = Strings.ManageProjectsView_BudgetedAmountColumnHeader}},
					{"PostedActualHours", new GridColumnDescriptor(ProjectEntity.PostedActualHours) {Label = Strings.ManageProjectsView_ActualHoursColumnHeader}},
					{"PostedActualAmount", new GridColumnDescriptor(ProjectEntity.PostedActualAmount) {Label = Strings.ManageProjectsView_ActualAmountColumnHeader}},
					{"RemainingHours", new GridColumnDescriptor(ProjectEntity.RemainingHours) {Label = Strings.ManageProjectsView_RemainingHoursColumnHeader}},
					{"Comments", new GridColumnDescriptor(ProjectEntity.Comments) {Label = Strings.ManageProjectsView_NotesColumnHeader}},
					{"PercentComplete", new GridColumnDescriptor(ProjectEntity.PercentComplete)  {Label = Strings.ManageProjectsView_PercentCompleteColumnHeader}},
					{"HasTasks", new GridColumnDescriptor(ProjectEntity.HasTasks) { Label = Strings.ManageProjectsView_HasTaskColumnHeader.Format(assignmentTerm.Plural) }},
					{"HasTimeWithoutTask", new GridColumnDescriptor(ProjectEntity.HasTimeWithoutTask) {Label = Strings.ManageProjectsView_HasTimeWithoutTasksColumnHeader.Format(assignmentTerm.Singular)}},
					{"BudgetedHoursVariance", new GridColumnDescriptor(ProjectEntity.BudgetedHoursVariance) {Label = Strings.ManageProjectsView_BudgetedHoursVarianceColumnHeader}},
					{"BudgetedAmountVariance", new GridColumnDescriptor(ProjectEntity.BudgetedAmountVariance) {Label = Strings.ManageProjectsView_BudgetedAmountVarianceColumnHeader}},
					{"IsOverBudgetedHours", new GridColumnDescriptor(ProjectEntity.IsOverBudgetedHours) {Label = Strings.ManageProjectsView_IsOverBudgetedHoursColumnHeader}},
					{"IsOverBudgetedAmount", new GridColumnDescriptor(ProjectEntity.IsOverBudgetedAmount) {Label = Strings.ManageProjectsView_IsOverBudgetedAmountColumnHeader}},
					{"IsInWorkQueue", new GridColumnDescriptor(ScheduleItemEntity.StaffAssignmentMethodKey){Label = SetupStrings.ManageProjectsView_InWorkQueueColumnHeader}},
					{"StaffQualificationsFilterDescription", new GridColumnDescriptor(ScheduleItemEntity.StaffQualificationsFilterDescription){Label = SetupStrings.ManageProjectsView_StaffQualificationsColumnHeader.Format(staffQualificationTerm.Singular)}},
					{"GofileroomWorkflow", new GridColumnDescriptor(GofileroomWorkflowEntity.Workflow){Label = Strings.ManageProjectsView_GoFileRoomWorkflowColumnHeader.Format(BrandManager.GetString("GoFileRoom",Formatter.CurrentUICulture))}},
					{"GofileroomWorkflowDescription", new GridColumnDescriptor(GofileroomWorkflowEntity.WorkflowDescription){Label = Strings.ManageProjectsView_GoFileRoomWorkflowDescriptionColumnHeader.Format(BrandManager.GetString("GoFileRoom",Formatter.CurrentUICulture))}},
					{"GofileroomWorkflowYear", new GridColumnDescriptor(GofileroomWorkflowEntity.WorkflowYear){Label = Strings.ManageProjectsView_GoFileRoomWorkflowYearColumnHeader.Format(BrandManager.GetString("GoFileRoom",Formatter.CurrentUICulture))}},
					{"GofileroomClientName", new GridColumnDescriptor(GofileroomWorkflowEntity.ClientName){Label = Strings.ManageProjectsView_GoFileRoomWorkflowClientNameColumnHeader.Format(BrandManager.GetString("GoFileRoom",Formatter.CurrentUICulture))}},
					{"GofileroomClientNumber", new GridColumnDescriptor(GofileroomWorkflowEntity.ClientNumber){Label = Strings.ManageProjectsView_GoFileRoomWorkflowClientNumberColumnHeader.Format(BrandManager.GetString("GoFileRoom",Formatter.CurrentUICulture))}},
					{"GofileroomEngagement", new GridColumnDescriptor(GofileroomWorkflowEntity.Engagement){Label = Strings.ManageProjectsView_GoFileRoomWorkflowEngagementColumnHeader.Format(BrandManager.GetString("GoFileRoom",Formatter.CurrentUICulture))}},
					{"GofileroomPeriodEnd", new GridColumnDescriptor(GofileroomWorkflowEntity.PeriodEnd){Label = Strings.ManageProjectsView_GoFileRoomWorkflowPeriodEndColumnHeader.Format(BrandManager.GetString("GoFileRoom",Formatter.CurrentUICulture))}},
					{"GofileroomServiceType", new GridColumnDescriptor(GofileroomWorkflowEntity.ServiceType){Label = Strings.ManageProjectsView_GoFileRoomWorkflowServiceTypeColumnHeader.Format(BrandManager.GetString("GoFileRoom",Formatter.CurrentUICulture))}},
					{"GofileroomPersonInCharge", new GridColumnDescriptor(GofileroomWorkflowEntity.PersonInCharge){Label = Strings.ManageProjectsView_GoFileRoomWorkflowPersonInCharge.Format(BrandManager.GetString("GoFileRoom",Formatter.CurrentUICulture))}},
					{"IsExtended", new GridColumnDescriptor(ProjectEntity.IsExtended) { Label = SetupStrings.ManageProjectsView_IsExtendedColumnHeader }}
				};

				return newSearchColumns;
			}
		}


		/// <summary>
		/// Represents the order in which columns show up on the grid as well as the default visibility.
		/// </summary>
		/// <remarks>
		/// Source of truth for default columns that are displayed when loading Manage Projects.
		/// </remarks>
		private readonly Tuple<string, bool>[] _visibleColumns = new []
		{
			Tuple.Create("ProjectNumber", true),
			Tuple.Create("ClientId", true),
			Tuple.Create("ClientSort", true),
			Tuple.Create("ClientName1", false),
			Tuple.Create("ClientComplexity", false),
			Tuple.Create("PrincipalClientId", true),
			Tuple.Create("ProjectId", true),
			Tuple.Create("ProjectDescription", true),
			Tuple.Create("Target_Link", true),
			Tuple.Create("EngagementId", true),
			Tuple.Create("ResponsibleStaffDescription", true),
			Tuple.Create("AssignedStaffList", true),
			Tuple.Create("IsInWorkQueue", true),
			Tuple.Create("StaffQualificationsFilterDescription", true),
			Tuple.Create("OfficeId", true),
			Tuple.Create("Extension", true),
			Tuple.Create("IsExtended", true),
			Tuple.Create("DueDate", true),
			Tuple.Create("PriorityDescription", true),
			Tuple.Create("TrackingDescription", true),
			Tuple.Create("ReceivedDate", true),
			Tuple.Create("StartedDate", true),
			Tuple.Create("CompletedDate", true),
			Tuple.Create("TargetStartDate", true),
			Tuple.Create("TargetCompleteDate", true),
			Tuple.Create("AssignedStaffId", false),
			Tuple.Create("AssignedStaffDescription", false),
			Tuple.Create("AssignedStaffIdList", false),
			Tuple.Create("Comments", false),
			Tuple.Create("HasTasks", false),
			Tuple.Create("HasTimeWithoutTask", false)
		};
		/// <summary>
		/// Added to the column layout only when the user holds the budget privilege, and every
		/// entry starts hidden. The Load handler removes the same keys from the filter search
		/// fields when the privilege is missing.
		/// </summary>
		private readonly Tuple<string, bool>[] _budgetedColumns = new []
		{
			Tuple.Create("BudgetedHours", false),
			Tuple.Create("PostedActualHours", false),
			Tuple.Create("BudgetedHoursVariance", false),
			Tuple.Create("IsOverBudgetedHours", false),
			Tuple.Create("PostedActualAmount", false),
			Tuple.Create("BudgetedAmount", false),
			Tuple.Create("BudgetedAmountVariance", false),
			Tuple.Create("IsOverBudgetedAmount", false),
			Tuple.Create("RemainingHours", false),
			Tuple.Create("PercentComplete", false)

		};
		/// <summary>
		/// Added to the layout and to the search fields only when the integration's installed flag
		/// is set, and all start hidden. Unlike _budgetedColumns, these keys are not in the list
		/// given to the column-order call in InitializeLayout.
		/// </summary>
		private readonly Tuple<string, bool>[] _gofileroomColumns = new []
		{
			Tuple.Create("GofileroomWorkflow", false),
			Tuple.Create("GofileroomWorkflowDescription", false),
			Tuple.Create("GofileroomWorkflowYear", false),
			Tuple.Create("GofileroomClientName", false),
			Tuple.Create("GofileroomClientNumber", false),
			Tuple.Create("GofileroomEngagement", false),
			Tuple.Create("GofileroomPeriodEnd", false),
			Tuple.Create("GofileroomServiceType", false),
			Tuple.Create("GofileroomPersonInCharge", false)

		};

		#endregion
		#region Constructors
		/// <summary>
		/// InitializeComponent must run first because the grid and menu item used in the next lines
		/// are created there.
		/// </summary>
		public ManageProjectsView()
		{
			InitializeComponent();

			_projectBindingSource = new BindingSource();
			// The routing sheet item gets PreviewRoutingSheet as its callback, which turns its
			// click into PrintRoutingSheetsMenuClicked.
			_menuItemPreviewRoutingSheet.Initialize(ReportDefinition.RoutingSheetGuid, this, PreviewRoutingSheet);
			projectsCommonAccessGrid.BeforeSortChange += projectsCommonAccessGrid_BeforeSortChange;
			projectsCommonAccessGrid.AfterSelectChange += projectsCommonAccessGrid_AfterSelectChange;
			projectsCommonAccessGrid.AfterSortChange += projectsCommonAccessGrid_AfterSortChange;

			// Closing the column chooser runs the current filter again through ForceRefresh(null),
			// which also reloads the routing sheet item.
			GridEffects.ApplyColumnChooserOnCloseEffect(projectsCommonAccessGrid, () => ForceRefresh(null));
		}

		/// <summary>
		/// InitializeLayout sets the header click action to ExternalSortMulti, so the grid only
		/// records the chosen sort. BeginInvoke delays RefreshView until the grid has finished its
		/// sort handling, and the listener can read the order through SortedColumns.
		/// </summary>
		void projectsCommonAccessGrid_AfterSortChange(object sender, BandEventArgs e)
		{
			BeginInvoke(new MethodInvoker(RefreshView));
		}

		void projectsCommonAccessGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			OnProjectSelectionChanged();
		}

		/// <summary>
		/// Cancels a sort whose first sorted column is the unbound target link column. A sort that
		/// lists that column second or later is allowed.
		/// </summary>
		private static void projectsCommonAccessGrid_BeforeSortChange(object sender, BeforeSortChangeEventArgs e)
		{
			if (e.SortedColumns.Count > 0)
			{
				if (e.SortedColumns[0].Key == TargetLinkColumn)
				{
					e.Cancel = true;
				}
			}
		}
		/// <summary>
		/// The result limit panel shows when the row count reaches the limit. With a limit of 500,
		/// 500 rows show the panel and 499 hide it.
		/// </summary>
		public void SetProjectGridDataSource(CustomFieldModelCollection<ProjectViewModel> dataSource)
		{
			_customFieldValueQueryReference = dataSource.CustomFieldValueQueryReference;
			_projectBindingSource.DataSource = dataSource;
			projectsCommonAccessGrid.SetDataBinding(_projectBindingSource, null);
			// The comparison is >=, so a result exactly at the limit counts as possibly cut off.
			_resultLimitIndicatorPanel.Visible = (dataSource.Count >= GridResultLimit);
		}



		/// <summary>
		/// These permission flags are plain properties. The context menu reads them each time it
		/// opens to decide which items are visible.
		/// </summary>
		[DefaultValue(false)]
		public bool CanViewProjects { get; set; }

		[DefaultValue(false)]
		public bool CanAddProjects { get; set; }

		/// <summary>
		/// Besides storing the flag, this sets the grid's row selection limit: -1 allows any number
		/// of selected rows and 1 allows a single row. Ctrl+A select-all also needs this flag.
		/// </summary>
		[DefaultValue(false)]
		public bool CanEditProjects
		{
			get { return _canEditProjects; }
			set
			{
				_canEditProjects = value;
				if (_canEditProjects)
					projectsCommonAccessGrid.DisplayLayout.Override.MaxSelectedRows = -1;  // Allow multiselect
				else
					projectsCommonAccessGrid.DisplayLayout.Override.MaxSelectedRows = 1;
			}
		}

		[DefaultValue(false)]
		public bool CanCompleteProjects { get; set; }

		[DefaultValue(false)]
		public bool CanDeleteProjects { get; set; }

		/// <summary>
		/// The task permissions are forwarded to the embedded task grid and keep no state here.
		/// </summary>
		[DefaultValue(false)]
		public bool CanAddTasks
		{
			get { return taskViewGrid.CanAddTasks; }
			set { taskViewGrid.CanAddTasks = value; }
		}

		[DefaultValue(false)]
		public bool CanEditTasks
		{
			get { return taskViewGrid.CanEditTasks; }
			set { taskViewGrid.CanEditTasks = value; }
		}

		[DefaultValue(false)]
		public bool CanEditTasksProjects
		{
			get { return taskViewGrid.CanEditTasksProjects; }
			set { taskViewGrid.CanEditTasksProjects = value; }
		}

		[DefaultValue(false)]
		public bool CanDeleteTasks
		{
			get { return taskViewGrid.CanDeleteTasks; }
			set { taskViewGrid.CanDeleteTasks = value; }
		}

		/// <summary>
		/// Setting a different value raises the checkbox's CheckedChanged, which runs ForceRefresh.
		/// Setting the same value raises nothing.
		/// </summary>
		[DefaultValue(true)]
		public bool OpenProjectsOnlyFilter { get { return openProjectOnlyCheckBox.Checked; } set { openProjectOnlyCheckBox.Checked = value; } }

		/// <summary>
		/// A non-null argument replaces the filter's value first; null re-applies the current one.
		/// Firing the apply event reaches FilterSingleLine_ApplyFilter only after the Load handler
		/// has registered it through LoadFilter.
		/// </summary>
		public void ForceRefresh([CanBeNull] FilterSingleLineData filterSettings = null)
		{
			if (filterSettings != null)
				projectFilter.Value = filterSettings;

			projectFilter.FireRaiseApplyFilterEvent(false);
			_menuItemPreviewRoutingSheet.Load();
		}

		/// <summary>
		/// The getter returns true only when both controls report visible. A WinForms Visible
		/// getter also returns false while a parent is hidden.
		/// </summary>
		[DefaultValue(true)]
		public bool FilterVisible
		{
			get { return projectFilter.Visible && openProjectOnlyCheckBox.Visible; }
			set
			{
				projectFilter.Visible = value;
				openProjectOnlyCheckBox.Visible = value;
			}
		}
		/// <summary>
		/// Exposes the project grid itself, so callers can change layout or selection outside this
		/// class.
		/// </summary>
		public UltraGrid Grid { get { return projectsCommonAccessGrid; } }

		#endregion

		#region Grid Selection
		/// <summary>
		/// Walks the selected rows in selection order and keeps only rows bound to a
		/// ProjectViewModel. The list is empty when nothing is selected.
		/// </summary>
		public ModelList<ProjectViewModel> RetrieveSelectedProjects()
		{
			var projectModels = new ModelList<ProjectViewModel>();
			foreach (UltraGridRow row in projectsCommonAccessGrid.Selected.Rows)
			{
				var projectViewModel = row.ListObject as ProjectViewModel;
				if (projectViewModel != null)
					projectModels.Add(projectViewModel);
			}

			return projectModels;
		}

		/// <summary>
		/// Returns null unless exactly one row is selected. It also returns null when that one row
		/// carries no project, because the list from RetrieveSelectedProjects is then empty.
		/// </summary>
		private ProjectViewModel RetrieveOneSelectedProject()
		{
			if (projectsCommonAccessGrid.Selected.Rows.Count != 1)
				return null;

			var projectViewModels = RetrieveSelectedProjects();
			return (projectViewModels.Count != 0) ? projectViewModels[0] : null;
		}

		/// <summary>
		/// Get or set the active project row in the grid. The row is expanded if a set value is found.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ProjectViewModel ActiveProjectRow
		{
			// Returns null when there is no active row or when the active row is not a project
			// row, such as a group-by row.
			get
			{
				var activeRow = projectsCommonAccessGrid.ActiveRow;
				return activeRow != null ? activeRow.ListObject as ProjectViewModel : null;
			}
			// Scans every row, including rows nested under group-by rows, and matches on
			// ProjectKey rather than reference, so a model from an earlier collection still finds
			// its row. A null value or a key with no match leaves the active row unchanged.
			set
			{
				if (value != null)
				{
					foreach (UltraGridRow row in projectsCommonAccessGrid.Rows.All)
					{
						var gridRowModel = row.ListObject as ProjectViewModel;
						if (gridRowModel != null && gridRowModel.ProjectKey == value.ProjectKey)
						{
							row.ExpandAncestors();
							projectsCommonAccessGrid.ActiveRow = row;
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Converts the models to a new key list, which SelectProjects consumes, and does not
		/// activate any row.
		/// </summary>
		public bool SelectProjects(IEnumerable<ProjectViewModel> projects)
		{
			return SelectProjects(projects.Select(model => model.ProjectKey).ToList(), false);
		}

		/// <summary>
		/// An empty key list returns false and leaves the current selection as it is. Otherwise the
		/// selection is replaced, and found keys are removed from the caller's list. For keys [5,
		/// 9, 12] with only 5 and 12 in the grid, those two rows are selected in grid order, the
		/// list is left as [9], and the method returns true.
		/// </summary>
		public bool SelectProjects(IList<int> projects, bool activateFirstSelectedRow)
		{
			if (projects.Count > 0)
			{
				var rows = new List<UltraGridRow>(projects.Count);
				SelectRowsRecursive(projectsCommonAccessGrid.Rows, projects, rows);
				projectsCommonAccessGrid.Selected.Rows.Clear();
				projectsCommonAccessGrid.Selected.Rows.AddRange(rows.ToArray());

				if (activateFirstSelectedRow && projectsCommonAccessGrid.Selected.Rows.Count > 0)
					projectsCommonAccessGrid.ActiveRow = projectsCommonAccessGrid.Selected.Rows[0];

				return rows.Count > 0;
			}

			return false;
		}

		/// <summary>
		/// Searches depth first through group-by levels. Each found key is removed once, so when
		/// two rows share a key only the first one is taken. The early return ends only the current
		/// level; outer levels keep scanning, but with an empty list they add nothing more.
		/// </summary>
		private static void SelectRowsRecursive(IEnumerable<UltraGridRow> gridRows, IList<int> projectKeyList, IList<UltraGridRow> rows)
		{
			foreach (var row in gridRows)
			{
				if (row.IsGroupByRow)
				{
					// Group by rows have second level rows to check
					SelectRowsRecursive(row.ChildBands[0].Rows, projectKeyList, rows);
				}

				var projectViewModel = row.ListObject as ProjectViewModel;
				if (projectViewModel != null)
				{
					// If project is in project keys to list, and it was actually removed
					if (projectKeyList.Remove(projectViewModel.ProjectKey))
					{
						// Expand All of its Ancestors
						row.ExpandAncestors();
						// Select the row
						rows.Add(row);

						// If end condition, exit recursion.
						if (projectKeyList.Count == 0)
							return;
					}
				}
			}
		}

		#endregion

		#region Refresh
		// Load the view as soon as the user control is created.
		private void ManageProjectsView_Load(object sender, EventArgs e)
		{
			// OnLoadView runs first so LoadView listeners and the task presenter exist before the
			// filter loads. In the designer the method stops here, before any service is touched.
			OnLoadView();

			if (ZenlelixEnvironment.InVisualStudio)
				return;

			var authorization = ServiceManager.CurrentAuthorization;
			var principal = authorization.Privileges;
			// The tab page is only removed from the tab control, so setting
			// ProjectHistoryPaneVisible to true later adds it back.
			if (!principal.HasRole(Privileges.CSP_Data_SchItem_Project_History))
				_tasksHistoryTabControl.TabPages.Remove(_projectHistoryTabPage);

			var hasBudgetColumnRole = principal.HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget);
			var gofileroomInstalled = GoFileRoomIntegration.Utilities.GoFileRoomInstalled;
			var searchColumns = GridSearchColumns;
			
			// Keeps a search column unless it is a budget column and the user lacks the budget
			// privilege, or it is a listed integration column and the integration is not
			// installed. The query is lazy, so it runs whenever the filter enumerates it, using
			// the flags captured here.
			var searchColumnDescriptors = searchColumns.Where(searchColumn =>
									(hasBudgetColumnRole || !_budgetedColumns.Any(budgetColumn => searchColumn.Key.Equals(budgetColumn.Item1, StringComparison.OrdinalIgnoreCase)))
									&& (gofileroomInstalled || !_gofileroomColumns.Any(gofileroomColumn => searchColumn.Key.Equals(gofileroomColumn.Item1, StringComparison.OrdinalIgnoreCase))))
									.Select(searchColumn => searchColumn.Value);

			// Saved filter state is stored under CommonFilterSettingsKey. The apply handler routes
			// each filter apply to RefreshRequested.
			var filterSettings = new LoadFilterArgs
			                     	{
										FilterListName = "Project",
			                     		ApplyFilterEventHandler = FilterSingleLine_ApplyFilter,
                                        FilterSettings = new CommonFilterSettings(CommonFilterSettingsKey),
			                     		AdditionalSearchFields = searchColumnDescriptors
			                     	};
			projectFilter.LoadFilter(filterSettings);
		}

		private void FilterSingleLine_ApplyFilter(object sender, ApplyFilterEventArgs e)
		{
			OnRefreshRequested(e);
		}

		/// <summary>
		/// Does nothing when RefreshRequested has no subscriber.
		/// </summary>
		private void OnRefreshRequested(ApplyFilterEventArgs e)
		{
			if (RefreshRequested != null)
				RefreshRequested(this, e);
		}

		/// <summary>
		/// Requests a refresh with the filter's current args, then clears the active row.
		/// </summary>
		public void RefreshView()
		{
			OnRefreshRequested(projectFilter.CurrentFilter);
			projectsCommonAccessGrid.ActiveRow = null;
		}

		/// <summary>
		/// The task grid's grouping and splitter are turned off, and the presenter is created with
		/// the task grid as its view on the first load only.
		/// </summary>
		protected virtual void OnLoadView()
		{
			if (LoadView != null)
				LoadView(this, EventArgs.Empty);

			taskViewGrid.GroupingVisible = false;
			taskViewGrid.HideSplitter();

			if (!ZenlelixEnvironment.InVisualStudio && _manageTaskPresenter == null)
			{
				_manageTaskPresenter = new ManageTasksPresenter {ManageTasksView = taskViewGrid};
			}
		}
		/// <summary>
		/// Key for the filter's stored settings. The grid settings key is built separately in
		/// SetGridSettings.
		/// </summary>
		private const string CommonFilterSettingsKey = "ManageProjectsControl.Project.1";
		/// <summary>
		/// Null until GridSettingsKeyBase is set. While it is null or empty, SetGridSettings does
		/// nothing.
		/// </summary>
		private string _gridSettingsKeyBase;
		private bool _canEditProjects;
		/// <summary>
		/// Set at the end of the first layout pass. It lets GridSettingsKeyBase apply settings at
		/// once when the key changes after layout.
		/// </summary>
		private bool _initializedLayout;
		/// <summary>
		/// A hidden editor created during the first layout and added to Controls. It is shared as
		/// the Extension column's editor on every later layout.
		/// </summary>
		private Control _extensionTextEditor;
		#endregion

		#region Grid events

		/// <summary>
		/// Only right clicks change selection. Clicking a group-by row or empty grid space clears
		/// the selection, clicking an unselected row makes it the only selected row, and clicking
		/// an already selected row keeps a multi-row selection so the context menu acts on all of
		/// those rows.
		/// </summary>
		private void projectsCommonAccessGrid_MouseDown(object sender, MouseEventArgs e)
		{
			base.OnMouseDown(e);

			if (e.Button != MouseButtons.Right)
				return;

			UltraGridRow aRow = null;
			if (projectsCommonAccessGrid.DataSource != null)
			{
				var aElement = projectsCommonAccessGrid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
				if (aElement != null)
				{
					// GetContext climbs from the UI element under the cursor to the row that owns
					// it, or returns null.
					aRow = (UltraGridRow)aElement.GetContext(typeof(UltraGridRow));
					if (aRow == null || aRow.IsGroupByRow)
					{
						// Clear selection if clicked on a group by row.
						projectsCommonAccessGrid.Selected.Rows.Clear();
					}
					else if (!aRow.Selected)
					{
						// If we right-clicked on a row that isn't already selected, clear the selections and select the row
						projectsCommonAccessGrid.Selected.Rows.Clear();
						// After this, the row under the cursor is both selected and, on the last
						// line, active. A clicked group-by row also becomes active, and an unbound
						// grid gets a null active row.
						aRow.Selected = true;
					}
				}
				else
				{
					// Clear selection if clicked on a non-row area of the grid.
					projectsCommonAccessGrid.Selected.Rows.Clear();
				}
			}

			// Activate the row that was clicked at for the context menu
			projectsCommonAccessGrid.ActiveRow = aRow;
		}

		/// <summary>
		/// Handles the logic when a row is selected or deselected.
		/// </summary>
		private void OnProjectSelectionChanged()
		{
			// An unbound grid has no rows to report, so no event is raised.
			if (projectsCommonAccessGrid.DataSource == null)
				return;

            // Listeners receive a null Model for zero or several selected rows.
            if (ProjectRowActivated != null)
                ProjectRowActivated(this, new ModelEventArgs<ProjectViewModel> { Model = RetrieveOneSelectedProject() });
        }

        /// <summary>
        /// A null model clears the header text. Otherwise the project number is formatted with the
        /// current culture and combined with the project term, id and description.
        /// </summary>
        private void UpdateTaskGridHeaderText(ProjectViewModel selectedProjectModel)
        {
            var terms = GlossaryTerms.Instance;
            var projectTerm = terms.GetGlossaryTerm(CustomTerm.Project);

	        var taskGridText = "";

	        if (selectedProjectModel != null)
	        {
		        taskGridText = SetupStrings.ManageProjectsView_TaskGridHeaderText_SelectedProject.Format(projectTerm.Singular,
				        selectedProjectModel.ProjectNumber.ToString(Formatter.CurrentCulture),
				        selectedProjectModel.ProjectId,
				        selectedProjectModel.ProjectDescription);
			}

			taskViewGrid.GridHeaderText = taskGridText;
		}

		/// <summary>
		/// Rows not bound to a ProjectViewModel raise nothing, even when listeners exist.
		/// </summary>
		private void OnProjectRowDoubleClicked(UltraGridRow row)
		{
			if (ProjectRowDoubleClicked != null)
			{
				var projectViewModel = row.ListObject as ProjectViewModel;
				if (projectViewModel != null)
				{
					ProjectRowDoubleClicked(this, new ModelEventArgs<ProjectViewModel> { Model = projectViewModel, Tag = row });
				}
			}
        }

        /// <summary>
        /// Double-clicking a group-by row expands or collapses it and raises no project event.
        /// </summary>
        private void projectsCommonAccessGrid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            if (e.Row.IsGroupByRow)
                return;

            OnProjectRowDoubleClicked(e.Row);
        }

        /// <summary>
        /// OutlookDate grouping puts dates into relative ranges instead of one group per exact
        /// value.
        /// </summary>
        internal static void InitializeDateColumn(UltraGridColumn column)
        {
            column.GroupByMode = GroupByMode.OutlookDate;
        }

		/// <summary>
		/// Can run again after each rebind. The saved grid settings are detached at the start and
		/// reattached at the end by SetGridSettings, so they apply to columns that are already
		/// configured.
		/// </summary>
		private void projectsCommonAccessGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			if (DesignMode)
				return;

			//reset this grid setting
			projectsCommonAccessGrid.GridSettings = null;

	        // Created once, so repeated layout passes reuse one editor.
	        if (_extensionTextEditor == null)
	        {
		        _extensionTextEditor = new UltraTextEditor {DataFilter = new HideZeroDataFilter(), Visible = false, TabStop = false};
		        Controls.Add(_extensionTextEditor);
	        }

            var band = e.Layout.Bands[0];

	        // The layout list holds the default columns, plus the budget columns with the
	        // privilege, plus the integration columns when installed. Concat is lazy, so the list
	        // is built again for each column searched below.
	        var columnLayout = _visibleColumns.AsEnumerable();

	        if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_AccBudget))
	        {
		        columnLayout = columnLayout.Concat(_budgetedColumns);
	        }

	        if (GoFileRoomIntegration.Utilities.GoFileRoomInstalled)
	        {
		        columnLayout = columnLayout.Concat(_gofileroomColumns);
	        }

	        // Each band column takes one of three paths. Listed columns get the list's visibility
	        // and key-specific formatting; columns with no property descriptor are custom fields,
	        // hidden and removed from the chooser when unknown or invisible; property-bound
	        // columns missing from the list are hidden and removed from the chooser unless marked
	        // InvisibleAttribute.No.
	        foreach (var col in band.Columns)
	        {
				var columnPair = columnLayout.FirstOrDefault(column => column.Item1.Equals(col.Key, StringComparison.OrdinalIgnoreCase));

				if (columnPair != null)
				{
					// The tuple's flag means shown by default, so Hidden is its negation.
					col.Hidden = !columnPair.Item2;
					// Key comparisons from here on are exact, unlike the case-insensitive lookup
					// above.
					if (col.Key == "PercentComplete")
					{
						//Set the PercentComplete column from ProjectViewModel to display as a percentage.
						col.SetColumnCalculator(ImpliedDecimalType.Percent,
												true,
												ProjectEntity.PercentComplete.Scale);
					}
					else if (col.Key == "Extension")
					{
						// The shared hidden editor, with its HideZeroDataFilter, handles this
						// column's display.
						col.EditorComponent = _extensionTextEditor;
					}
					else if(col.Key == "BudgetedHours" || col.Key == "RemainingHours" || col.Key == "BudgetedHoursVariance")
					{
						// The three budget-hours columns share the BudgetedHours scale, while
						// PostedActualHours below uses its own field's scale.
						col.SetColumnCalculator(ImpliedDecimalType.Hours,
						                        false,
						                        ScheduleItemEntity.BudgetedHours.Scale);
					}
					else if (col.Key == "BudgetedAmount" || col.Key == "BudgetedAmountVariance" || col.Key == "PostedActualAmount")
					{
						// Amount columns use the default implied decimal type with no explicit
						// scale.
						col.SetColumnCalculator(ImpliedDecimalType.Default);
					}
					else if (col.Key == "PostedActualHours")
					{
						col.SetColumnCalculator(ImpliedDecimalType.Hours,
						                        false,
						                        ScheduleItemEntity.PostedActualHours.Scale);
					}
					else if (col.Key == "ClientComplexity" && BrandManager.BrandId != "CS")
					{
						// Applies when the brand id differs from the literal in the condition: the
						// column is hidden even if the user chose it, and it cannot be chosen
						// again.
						col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
						col.Hidden = true;
					}
				}
				else if (col.PropertyDescriptor == null)
				{
					// Hide the column if it's a custom field that's not listed above.
					col.Hidden = true;
					// Reads the reference stored by SetProjectGridDataSource, so data must be
					// bound before this runs.
					var customField = _customFieldValueQueryReference.Columns[col.Key, false];
					if (customField == null || customField.Invisible)
						col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
				}
				else if(!col.PropertyDescriptor.Attributes.Contains(InvisibleAttribute.No))
				{
					// A property-bound column missing from the layout lists stays out of view and
					// out of the chooser unless its property carries InvisibleAttribute.No.
					col.Hidden = true;
					col.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
				}

	        }


            // Only date columns that exist at this point are set up. Custom field columns added
            // later by AddMissingCustomFieldColumns are not covered by this loop.
            foreach (var column in DateColumns)
            {
                InitializeDateColumn(column);
            }

			//Add a target link column
			if (!band.Columns.Exists(TargetLinkColumn))
			{
				// The unbound target link column is added on the first layout only, with an empty
				// caption, a button that always shows, no grouping and a fixed width of 20. On
				// later passes it already exists and is only unhidden.
				var col = band.Columns.Add(TargetLinkColumn, string.Empty);
				col.ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle.Always;
				col.AllowGroupBy = DefaultableBoolean.False;
				col.Width = 20;
				col.Header.ToolTipText = SetupStrings.ManageProjectsView_TargetLinkHeaderToolTip;
				col.LockedWidth = true;
			}
			else
			{	// Show column in column chooser
				band.Columns[TargetLinkColumn].Hidden = false;
			}
			// Replaces the designer's SortMulti. Sorting now goes through AfterSortChange and
			// RefreshView.
			band.Override.HeaderClickAction = HeaderClickAction.ExternalSortMulti;

			//Set the order of the columns to be totally controlled by _visibleColumns
			GridEffects.SetColumnVisibleOrder(band.Columns, _visibleColumns.Union(_budgetedColumns).Select(x => x.Item1));

			//Add any custom field columns missing from the ProjectViewModel to the grid
			GridEffects.AddMissingCustomFieldColumns(band, _customFieldValueQueryReference);

            // Captions are set after missing custom field columns are added, but only keys known
            // to GridSearchColumns or handled by name get new captions.
            SetupProjectColumnCaptions();

			GridEffects.ApplyGroupByEffect(e.Layout);
			GridEffects.ApplyColumnChooserEffect(e.Layout);
			GridEffects.ApplyBooleanCheckImageColumnEffect(band);

			// Columns the user groups by remain visible in the rows.
			e.Layout.Override.GroupByColumnsHidden = DefaultableBoolean.False;

			// Applied last, and only once a key base exists. Otherwise GridSettingsKeyBase applies
			// them when it is set.
			SetGridSettings();

			_initializedLayout = true;
		}

		/// <summary>
		/// The key is the base followed directly by the literal. A base of "Main" gives
		/// "MainmanageProjectsControl.Project.1", and the history grid uses that same key.
		/// </summary>
		private void SetGridSettings()
		{
		    if (string.IsNullOrEmpty(_gridSettingsKeyBase))
		        return;

		    var key = _gridSettingsKeyBase + "manageProjectsControl.Project.1";
		    projectsCommonAccessGrid.GridSettings = new CommonGridSettings(key, true) { BandKeyMapping = new[] { "Band 0" } };
		    _historyGridControl.ScreenSettingsKey = key;

		    OnGridSettingsInitialized();
		}

		/// <summary>
		/// Raised every time SetGridSettings applies a key, from a layout pass or from a later
		/// change of GridSettingsKeyBase.
		/// </summary>
		public event EventHandler<EventArgs> GridSettingsInitialized;

		private void OnGridSettingsInitialized()
		{
			if (GridSettingsInitialized != null)
				GridSettingsInitialized(this, EventArgs.Empty);
		}

		private void addProjectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OnAddProjectMenuItemClicked();
		}

		/// <summary>
		/// The add, multiple-clients, edit and generate-next items only raise their events, and
		/// each does nothing without a subscriber.
		/// </summary>
		private void OnAddProjectMenuItemClicked()
		{
			if (AddProjectMenuClicked != null)
				AddProjectMenuClicked(this, EventArgs.Empty);
		}

		private void addProjectToMultipleClientsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OnAddProjectToMultipleClientsClicked();
		}

		private void OnAddProjectToMultipleClientsClicked()
		{
			if (AddProjectToMultipleClientsMenuClicked != null)
				AddProjectToMultipleClientsMenuClicked(this, EventArgs.Empty);
		}

		private void editSelectedProjectsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OnEditSelectedProjectsClicked();
		}

		private void OnEditSelectedProjectsClicked()
		{
			if (EditSelectedProjectsMenuClicked != null)
				EditSelectedProjectsMenuClicked(this, EventArgs.Empty);
		}

		private void deleteSelectedProjectsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OnDeleteSelectedProjectsClicked();
		}

		/// <summary>
		/// Goes through the grid's delete path, so projectsCommonAccessGrid_BeforeRowsDeleted
		/// collects the rows and passes them to ProjectDeleting.
		/// </summary>
		private void OnDeleteSelectedProjectsClicked()
		{
			// perform the delete and pass in false for confirming the delete, 
			// the grid will prompt the user after checking for cancelable rows.
			projectsCommonAccessGrid.DeleteSelectedRows(/*confirmDelete*/false);
		}

		private void generateNextProjectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			OnGenerateNextProjectClicked();
		}

		private void OnGenerateNextProjectClicked()
		{
			if (GenerateNextProjectMenuClicked != null)
				GenerateNextProjectMenuClicked(this, EventArgs.Empty);
		}

        /// <summary>
        /// Called by the routing sheet menu item that received it in the constructor.
        /// </summary>
        private void PreviewRoutingSheet(object sender, EventArgs e)
        {
            if (PrintRoutingSheetsMenuClicked != null)
                PrintRoutingSheetsMenuClicked(this, EventArgs.Empty);
        }

		/// <summary>
		/// The page setup comes from InitializePrintPreview: landscape with 50-unit margins.
		/// </summary>
		private void printGridToolStripMenuItem_Click(object sender, EventArgs e)
		{
			projectsCommonAccessGrid.PrintPreviewSafely();
		}

		/// <summary>
		/// Runs each time the menu opens. It recomputes captions from glossary terms and visibility
		/// from permissions and the current selection.
		/// </summary>
		private void projectGridContextMenuStrip_Popup(object sender, EventArgs e)
		{
			var mousePoint = Cursor.Position;

			// Do not show context menu if right click was done in the Manage Task Grid
			// Postposes Applying Overridden "this.ContextMenu" (ManageProjectsView.ContextMenu)
			// If not done it will show this context menu and not the added Manage By tasks context menu
			if (!projectsCommonAccessGrid.ContextMenu.SourceControl.ClientRectangle.Contains(projectsCommonAccessGrid.ContextMenu.SourceControl.PointToClient(mousePoint)))
				return;

			// Terms are read on every popup, so captions follow glossary changes without a
			// translation pass.
			var projectTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project);
			var clientTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client);

			addProjectToolStripMenuItem.Text = Strings.ManageProjectsView_AddProjectMenuItem.Format(projectTerm.Singular);
			addProjectToMultipleClientsToolStripMenuItem.Text = Strings.ManageProjectsView_AddProjectToMultipleClientsMenuItem.Format(projectTerm.Singular, clientTerm.Plural);
			editSelectedProjectsToolStripMenuItem.Text = Strings.ManageProjectsView_EditSelectedProjectsMenuItem.Format(projectTerm.Plural);
			deleteSelectedProjectsToolStripMenuItem.Text = Strings.ManageProjectsView_DeleteSelectedProjectsMenuItem.Format(projectTerm.Plural);
			completeProjectMenuItem.Text = Strings.ManageProjectsView_CompleteSelectedProjectsMenuItem.Format(projectTerm.Plural);
			receiveProjectMenuItem.Text = Strings.ManageProjectsView_ReceiveSelectedProjectsMenuItem.Format(projectTerm.Plural);
			editTrackingMenuItem.Text = Strings.ManageProjectsView_ChangeTrackingMenuItem;
			generateNextProjectToolStripMenuItem.Text = Strings.ManageProjectsView_GenerateNextProjectMenuItem.Format(projectTerm.Singular);
			_scheduleMenuItem.Text = Strings.ManageProjectsView_ScheduleSelectedProjectsMenuItem.Format(projectTerm.Plural);
			printGridToolStripMenuItem.Text = Strings.ManageProjectsView_PrintGridMenuItem;
			_menuItemPreviewRoutingSheet.Text = Strings.ManageProjectsView_PreviewRoutingSheetsForSelectedProjectsMenuItem.Format(projectTerm.Plural);

			// For right clicks, the MouseDown handler has already adjusted the selection before
			// this runs.
			bool hasSelectedRows = projectsCommonAccessGrid.Selected.Rows.Count > 0;

			// Add items need CanAddProjects, and edit shows whenever rows are selected. Delete
			// needs CanDeleteProjects, generate next needs add rights plus a selection, complete
			// needs edit and complete rights, and receive and tracking need edit rights; every one
			// except add also needs a selection.
			addProjectToolStripMenuItem.Visible = CanAddProjects;
			addProjectToMultipleClientsToolStripMenuItem.Visible = CanAddProjects;
			editSelectedProjectsToolStripMenuItem.Visible = hasSelectedRows;
			deleteSelectedProjectsToolStripMenuItem.Visible = CanDeleteProjects && hasSelectedRows;
			generateNextProjectToolStripMenuItem.Visible = CanAddProjects && hasSelectedRows;
			completeProjectMenuItem.Visible = hasSelectedRows && CanEditProjects && CanCompleteProjects;
			receiveProjectMenuItem.Visible = hasSelectedRows && CanEditProjects;
			editTrackingMenuItem.Visible = hasSelectedRows && CanEditProjects;
			// This separator sits before the complete item and shows only with the generate-next
			// item.
			menuItem1.Visible = generateNextProjectToolStripMenuItem.Visible;
			// The routing sheet item uses its own SetVisible rather than its Visible property.
			_menuItemPreviewRoutingSheet.SetVisible(hasSelectedRows);

			var dataService = ServiceManager.CurrentDataService;

			// The tracking submenu is rebuilt on every popup, and its data table is kept in
			// CachedTrackingDescription.
			CachedTrackingDescription = TrackingDescriptionUpdater.BuildTrackingDescriptionMenuItems(dataService, editTrackingMenuItem, EditTrackingClicked, CanCompleteProjects, true);

			// Scheduling needs a selection, a license with staff management enabled and the staff
			// management privilege. The separator above it follows the same result.
			var canScheduleStaff = hasSelectedRows && dataService.License.IsStaffManagementEnabled &&
				dataService.Authorization.Privileges.HasRole(Privileges.CSP_Actions_ManStaff);

			_scheduleMenuItem.Visible = canScheduleStaff;
			_separatorScheduleMenuItem.Visible = canScheduleStaff;
		}

		/// <summary>
		/// Handler for grid requests to delete one or more rows.
		/// </summary>
		private void projectsCommonAccessGrid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
		{
			// Build project model list from selected rows
			var projectViewModels = new ModelList<ProjectViewModel>();
			// Rows not bound to a ProjectViewModel are left out of the list sent to listeners.
			foreach (UltraGridRow toDeleteRow in e.Rows)
			{
				var projectViewModel = toDeleteRow.ListObject as ProjectViewModel;
				if (projectViewModel != null)
					projectViewModels.Add(projectViewModel);
			}

			// Send the project models to the presenter to be checked for delete and possibly deleted
			if (ProjectDeleting != null)
			{
				// With no subscriber, e.Cancel stays false and the grid deletes the rows itself.
				var projectListEvents = new ModelListEventArgs<ProjectViewModel> { ModelList = projectViewModels };
				ProjectDeleting(this, projectListEvents);

				// Cancel this delete, because the presenter deletes the project. (Otherwise delete the project twice.)
				e.Cancel = true;
			}
		}

		/// <summary>
		/// The checkbox moves below the filter when the panel is narrower than the filter's minimum
		/// width plus the checkbox width plus 10. With a minimum of 640 and a checkbox 127 wide,
		/// that limit is 777, so a width of 700 moves it to row 1 and a width of 900 moves it back
		/// to row 0.
		/// </summary>
		private void _tableLayoutPanel_Resize(object sender, EventArgs e)
		{
			if (DesignMode)
				return;

			if (_tableLayoutPanel.Width < projectFilter.MinimumSize.Width + openProjectOnlyCheckBox.Width + 10)
			{
				// Moving only when the row differs avoids removing and re-adding the checkbox on
				// every resize.
				if (_tableLayoutPanel.GetRow(openProjectOnlyCheckBox) == 0)
				{
					_tableLayoutPanel.Controls.Remove(openProjectOnlyCheckBox);
					_tableLayoutPanel.Controls.Add(openProjectOnlyCheckBox, 1, 1);
				}
			}
			else
			{
				if (_tableLayoutPanel.GetRow(openProjectOnlyCheckBox) == 1)
				{
					_tableLayoutPanel.Controls.Remove(openProjectOnlyCheckBox);
					_tableLayoutPanel.Controls.Add(openProjectOnlyCheckBox, 1, 0);
				}
			}
		}

		private void projectsCommonAccessGrid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			// Group-by rows and rows with a negative list index are not bound to a list item, so
			// no event is raised for them.
			if (!e.Row.IsGroupByRow && e.Row.ListIndex >= 0)
				OnProjectRowInitializing(e.Row);
		}

		private void OnProjectRowInitializing(UltraGridRow row)
		{
			if (ProjectRowInitializing != null)
			{
				var projectViewModel = row.ListObject as ProjectViewModel;
				if (projectViewModel != null)
				{
					// Tag carries the row so the listener can call SetTargetImage or RemoveRow
					// later without reaching into the grid.
					ProjectRowInitializing(this, new ModelEventArgs<ProjectViewModel> { Model = projectViewModel, Tag = row });
				}
			}
		}

		/// <summary>
		/// Sets the Target image displayed in the grid.
		/// </summary>
		/// <param name="row">Grid row</param>
		public static void SetTargetImage(object row, string toolTipText, object image)
		{
			// Takes object so listeners can pass the Tag they received as is. Anything other than
			// an UltraGridRow throws ArgumentException.
			var gridRow = row as UltraGridRow;
			if (gridRow == null)
				throw new ArgumentException("The row object must of type UltraGridRow");

			var cell = gridRow.Cells[TargetLinkColumn];

			cell.ToolTipText = toolTipText;
			// Null or any value that is not an Image resets the cell to the default style with no
			// image, so no button shows in that row.
			if (image == null || !(image is Image))
			{
				cell.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Default;
				cell.ButtonAppearance.Image = null;
			}
			else
			{
				// Button style makes the cell show a clickable button, whose clicks become
				// ProjectTargetClicked.
				cell.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
				cell.ButtonAppearance.Image = image;
				cell.ButtonAppearance.ImageHAlign = HAlign.Center;
				cell.ButtonAppearance.ImageVAlign = VAlign.Middle;

				// Show tool tip even when the button gets disabled on mouse over
				cell.Tag = toolTipText;
			}
		}

		/// <summary>
		/// Takes the same Tag object as SetTargetImage. The false argument is passed as Delete's
		/// prompt flag, so no confirmation appears.
		/// </summary>
		public static void RemoveRow(object row)
		{
			var gridRow = row as UltraGridRow;
			if (gridRow == null)
				throw new ArgumentException("The row object must of type UltraGridRow");

			gridRow.Delete(false);
		}

		/// <summary>
		/// Shared key for the unbound column, the sort guard, the captions and SetTargetImage. It
		/// matches the "Target_Link" entry in _visibleColumns, which sets its order and default
		/// visibility.
		/// </summary>
		public const string TargetLinkColumn = "Target_Link";

		#endregion

		/// <summary>
		/// Re-runs the current filter. Callers read the checkbox state through
		/// OpenProjectsOnlyFilter.
		/// </summary>
		private void openProjectOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			ForceRefresh(null);
        }

        /// <summary>
        /// Also runs after every tab visibility change. The header uses the single selected
        /// project, or is cleared when there is none.
        /// </summary>
        public void PerformTranslation()
        {
            SetupProjectColumnCaptions();
            UpdateTaskGridHeaderText(RetrieveOneSelectedProject());

            var glossaryTerms = GlossaryTerms.Instance;
            _tasksTabPage.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.Assignment).Plural;
			_projectHistoryTabPage.Text = SetupStrings.ClientSetupControl_History;

            openProjectOnlyCheckBox.Text = Strings.ManageProjectsView_OpenProjectsOnlyCheckBox.Format(glossaryTerms.GetGlossaryTerm(CustomTerm.Project).Plural);

            _menuItemPreviewRoutingSheet.PerformTranslation();
            projectFilter.PerformTranslation();
        }

        /// <summary>
        /// Columns whose key is not handled by name and not found in GridSearchColumns keep their
        /// current caption. The target link column gets its text only as a chooser caption and
        /// tooltip, because its header caption stays empty.
        /// </summary>
        private void SetupProjectColumnCaptions()
        {
            var glossaryTerms = GlossaryTerms.Instance;
            var projectTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Project);
			var assignmentTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Assignment);

	        // Rebuilt on each call, so the captions use the current glossary terms.
	        var captions = GridSearchColumns;

	        foreach(var column in projectsCommonAccessGrid.DisplayLayout.Bands[0].Columns)
	        {
		        switch (column.Key)
		        {
					case TargetLinkColumn:
						column.ColumnChooserCaption = SetupStrings.ManageProjectsView_TargetLinkHeaderToolTip;
				        column.Header.ToolTipText = SetupStrings.ManageProjectsView_TargetLinkHeaderToolTip;
				        break;
					// The project number header uses a fixed resource string, while its chooser
					// caption includes the project term.
					case "ProjectNumber":					
						column.Header.Caption = Strings.ManageProjectsView_ProjectNumberColumnHeader;
						column.ColumnChooserCaption = Strings.ManageProjectsView_ProjectNumberColumnChooserCaption.Format(projectTerm.Singular);
		                break;
					default:
						GridColumnDescriptor columnCaption;
						if (captions.TryGetValue(column.Key, out columnCaption))
						{
							column.Header.Caption = columnCaption.Label;
						}
						// This tooltip is set in addition to any caption found in the dictionary.
						if(column.Key == "HasTimeWithoutTask")
						{
							column.Header.ToolTipText = Strings.ManageProjectsView_HasTimeWithoutTaskToolTip.Format(projectTerm.Singular, assignmentTerm.Plural);	
						}
		                break;
				}
	        }
        }

		/// <summary>
		/// Forwards the routing sheet menu item's manager.
		/// </summary>
		internal PrintJournalManager PrintJournalManager
		{
			get { return _menuItemPreviewRoutingSheet.PrintJournalManager; }
		}

		/// <summary>
		/// Any cell button click counts. In this control, buttons come only from the target link
		/// column.
		/// </summary>
		private void projectsCommonAccessGrid_ClickCellButton(object sender, CellEventArgs e)
		{
			OnProjectTargetClicked(e.Cell.Row);
		}

		private void OnProjectTargetClicked(UltraGridRow row)
		{
			if (ProjectTargetClicked != null)
			{
				// A direct cast, so a row not bound to a ProjectViewModel throws here.
				ProjectTargetClicked(this, new ModelEventArgs<ProjectViewModel> { Model = (ProjectViewModel)row.ListObject });
			}
		}

		/// <summary>
		/// Unmodified arrow and page keys move the active row through PerformAction and are marked
		/// handled. In that branch the Shift and Control arguments are always false, so these keys
		/// never extend the selection.
		/// </summary>
		private void projectsCommonAccessGrid_KeyDown(object sender, KeyEventArgs e)
		{
			if (!e.Alt && !e.Control && !e.Shift)
			{
				switch (e.KeyCode)
				{
					case Keys.Up:
						projectsCommonAccessGrid.PerformAction(UltraGridAction.AboveRow, e.Shift, e.Control);
						e.Handled = true;
						break;
					case Keys.Down:
						projectsCommonAccessGrid.PerformAction(UltraGridAction.BelowRow, e.Shift, e.Control);
						e.Handled = true;
						break;
					case Keys.PageUp:
						projectsCommonAccessGrid.PerformAction(UltraGridAction.PageUpRow, e.Shift, e.Control);
						e.Handled = true;
						break;
					case Keys.PageDown:
						projectsCommonAccessGrid.PerformAction(UltraGridAction.PageDownRow, e.Shift, e.Control);
						e.Handled = true;
						break;
				}
			}
			else if (e.Control && e.KeyCode == Keys.A)
			{
				// Ctrl+A
				try
				{
					// Select-all needs row selection enabled and CanEditProjects. Rows.All
					// includes rows nested under group-by rows.
					if (projectsCommonAccessGrid.DisplayLayout.Bands[0].Override.SelectTypeRow != SelectType.None
						&& CanEditProjects)
					{
						// Select All:
						projectsCommonAccessGrid.Selected.Rows.Clear();
						projectsCommonAccessGrid.Selected.Rows.AddRange(projectsCommonAccessGrid.Rows.All);
					}
				}
				catch (InvalidOperationException ex)
				{
					// A failed select-all is logged as a warning, and the key still goes on to
					// this control's KeyDown below.
					Logger.Warning(ex.Message);
				}
				catch (NullReferenceException ex)
				{
					Logger.Warning(ex.Message);
				}
			}

			// Raises this control's own KeyDown, so handlers on the view also see keys pressed in
			// the grid.
			base.OnKeyDown(e);
		}

		/// <summary>
		/// Shows or hides the grid's loading indicator and changes nothing else.
		/// </summary>
		public void ToggleUpdate(bool onOff)
		{
			projectsCommonAccessGrid.LoadingIndicatorVisible = onOff;
		}

		private void projectsCommonAccessGrid_InitializePrintPreview(object sender, CancelablePrintPreviewEventArgs e)
		{
            InitializePrintPreview(sender, e);
		}

		/// <summary>
		/// Margins are in hundredths of an inch, so each side gets half an inch on a landscape
		/// page.
		/// </summary>
		static void InitializePrintPreview(object sender, CancelablePrintPreviewEventArgs e)
		{
			e.PrintDocument.DefaultPageSettings.Landscape = true;
			e.PrintDocument.DefaultPageSettings.Margins.Bottom = 50;
			e.PrintDocument.DefaultPageSettings.Margins.Left = 50;
			e.PrintDocument.DefaultPageSettings.Margins.Right = 50;
			e.PrintDocument.DefaultPageSettings.Margins.Top = 50;
		}

		/// <summary>
		/// Exposes the project grid's menu so callers can add items to it.
		/// </summary>
		public ContextMenu ProjectContextMenu
		{
			get { return projectGridContextMenuStrip; }
		}

		public ContextMenu TaskContextMenu
		{
			get { return taskViewGrid.TaskContextMenu; }
		}

		public ContextMenu TableLayoutContextMenu
		{
			get { return _tableLayoutPanel.ContextMenu; }
			set { _tableLayoutPanel.ContextMenu = value; }
		}

		/// <summary>
		/// Null until the context menu first opens. It is replaced on every popup.
		/// </summary>
		public DataTable CachedTrackingDescription { get; private set; }

		#region Bottom Tab Panes
		/// <summary>
		/// Acts only when the value changes. The task grid's key takes a dotted suffix, so a base
		/// of "Main" gives "Main.ManageProjectsControl.Project.1" there, while the project grid key
		/// is built in SetGridSettings.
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
                    taskViewGrid.GridSettingsKeyBase = value + ".ManageProjectsControl.Project.1";

					// If we are building the layout already update the grid settings.
					if(_initializedLayout)
						SetGridSettings();
                }
            } 
		}

        [DefaultValue(true)]
		public bool TaskPaneVisible
		{
			// Reads the tab page's Visible property, while the setter adds the page to or removes
			// it from the tab control.
			get { return _tasksTabPage.Visible; }
			set { UpdateTabVisibility(value, _tasksTabPage); }
		}


        
		[DefaultValue(true)]
		public bool ProjectHistoryPaneVisible
		{
			// Reads the history grid's visibility, while the setter moves the history tab page.
			get { return _historyGridControl.Visible; }
			set { UpdateTabVisibility(value, _projectHistoryTabPage); }
		}

		/// <summary>
		/// Adds and selects a page that should show, or removes one that should not; removing a
		/// page that is absent has no effect. The bottom panel collapses when no page is left, and
		/// the tasks page is kept first: tabs ordered [history, tasks] become [tasks, history] by
		/// moving history to the end.
		/// </summary>
		private void UpdateTabVisibility(bool visible, TabPage tabPage)
		{
			if (visible && !_tasksHistoryTabControl.TabPages.Contains(tabPage))
			{
				_tasksHistoryTabControl.TabPages.Add(tabPage);
				_tasksHistoryTabControl.SelectTab(tabPage);
			}
			else if (!visible)
			{
				_tasksHistoryTabControl.TabPages.Remove(tabPage);
			}
			splitContainerMainUI.Panel2Collapsed = _tasksHistoryTabControl.TabCount == 0;
			if (_tasksHistoryTabControl.TabCount == 2
				&& _tasksHistoryTabControl.TabPages.IndexOf(_tasksTabPage) == 1)
			{
				_tasksHistoryTabControl.TabPages.Remove(_projectHistoryTabPage);
				_tasksHistoryTabControl.TabPages.Add(_projectHistoryTabPage);
			}

			// Runs a full translation on every call, which also refreshes the task header.
			PerformTranslation();
        }

		/// <summary>
		/// Both properties read straight through to the filter control.
		/// </summary>
		[NotNull]
		public string FilterDescription { get { return projectFilter.FilterDescription; } }
		[NotNull]
		public FilterSingleLineData CurrentFilterSettings { get { return projectFilter.Value; } }

		/// <summary>
		/// Restricts the task grid to the model's key, or removes the restriction for null. A model
		/// with ProjectKey 42 limits tasks to 42. Only the open tab reloads; the other picks up the
		/// change when selected.
		/// </summary>
		public void RefreshSelectedBottomTab(ProjectViewModel model)
		{
			taskViewGrid.ProjectKeyRestriction = model == null ? new int?() : model.ProjectKey;

			if (_tasksHistoryTabControl.SelectedTab == _tasksTabPage)
			{
				taskViewGrid.RefreshView();
			}
			else if (_tasksHistoryTabControl.SelectedTab == _projectHistoryTabPage)
			{
				LoadHistoryTab(model);
			}

			UpdateTaskGridHeaderText(model);
		}

		private void receiveProjectMenuItem_Click(object sender, EventArgs e)
		{
			OnReceiveProjectMenuItemClicked();
		}

		private void OnReceiveProjectMenuItemClicked()
		{
			// Copying the delegate to a local means the null check and the call use the same
			// value.
			var handler = ReceiveSelectedProjectsClicked;
			if (handler != null) handler(this, EventArgs.Empty);
		}

		private void completeProjectMenuItem_Click(object sender, EventArgs e)
		{
			OnCompleteProjectMenuItemClicked();
		}

		private void OnCompleteProjectMenuItemClicked()
		{
			var handler = CompleteSelectedProjectsClicked;
			if(handler != null) handler(this, EventArgs.Empty);
		}

        #endregion

		/// <summary>
		/// The result limit methods forward to the panel, whose ResultLimit
		/// SetProjectGridDataSource compares against the row count.
		/// </summary>
		public void ResetResultLimit()
		{
			_resultLimitIndicatorPanel.ResetResultLimit();
		}

		public void RestoreResultLimit(int value)
		{
			_resultLimitIndicatorPanel.RestoreResultLimit(value);
		}

		public int GridResultLimit
		{
			get
			{
				return _resultLimitIndicatorPanel.ResultLimit;
			}
		}

		/// <summary>
		/// The grid does not sort rows itself, so listeners read the chosen sort order here.
		/// </summary>
		public SortedColumnsCollection SortedColumns
		{
			get
			{
				return projectsCommonAccessGrid.DisplayLayout.Bands[0].SortedColumns;
			}
		}

		/// <summary>
		/// Column names as reported by GridEffects for band 0.
		/// </summary>
		public IEnumerable<string> VisibleColumnNames
		{
			get
			{
				return GridEffects.GetVisibleColumnNames(projectsCommonAccessGrid.DisplayLayout.Bands[0]);
			}
		}

	    /// <summary>
	    /// A lazy query, so it reflects band 0's columns at the time it is enumerated.
	    /// </summary>
	    public IEnumerable<UltraGridColumn> DateColumns
	    {
	        get
	        {
	            return projectsCommonAccessGrid.DisplayLayout.Bands[0].Columns.Cast<UltraGridColumn>().Where(column =>
	                column.DataType == typeof(DateTime) || column.DataType == typeof(DateTime?)
	            );
	        }
	    }

		/// <summary>
		/// Only the listed keys are visible in the task grid. Every other column, including ones
		/// added later, is hidden, and the keys must match exactly.
		/// </summary>
		private void taskViewGrid_InitializeGridLayout(object sender, InitializeLayoutEventArgs e)
		{
			var visibleColumns = new[] {"CompletionOrder", "ReadyDescription", "Description", "ActivityId", "AssignedStaffList", "IsInWorkQueue", "StaffQualificationsFilterDescription",
                "TargetStartDate", "TargetCompleteDate", "TrackingDescription", "ActualStartDate", "ActualCompleteDate"};

			foreach (var column in e.Layout.Bands[0].Columns)
			{
				column.Hidden = !visibleColumns.Contains(column.Key);
			}
		}

		/// <summary>
		/// Passes the schedule item keys of the selected projects to the staff form while a wait
		/// cursor shows.
		/// </summary>
		private void _scheduleMenuItem_Click(object sender, EventArgs e)
		{
			using (new TemporaryWaitCursor())
				Presentation.Setup.ManageStaff.ManageStaffScreen.ScheduleItemsManageStaffOnTheFlyForm.ShowForm(
					FindForm(),
					ServiceManager.CurrentDataService,
					RetrieveSelectedProjects().Select(model => model.ScheduleItemKey),
					true);

			// The Manage Staff recalculate for each schedule item has modified the project rows in the grid.
			// The grid rows must be updated to reflect this.
			RefreshView();
		}

		/// <summary>
		/// The tasks tab uses the project restriction set by the last RefreshSelectedBottomTab. The
		/// history tab loads for the single selected project, or for null.
		/// </summary>
		private void _tasksHistoryTabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_tasksHistoryTabControl.SelectedTab == _tasksTabPage)
			{
				taskViewGrid.RefreshView();
			}
			else if (_tasksHistoryTabControl.SelectedTab == _projectHistoryTabPage)
			{
				LoadHistoryTab(RetrieveOneSelectedProject());
			}
		}

		/// <summary>
		/// A new context is built on every call. History is fetched only for a non-null model that
		/// passes the multiple-office role check; otherwise the grid receives a context with
		/// nothing loaded.
		/// </summary>
		private void LoadHistoryTab(ProjectViewModel model)
		{
			var historyContext = new HistoryContext(ServiceManager.CurrentDataService);
			if (model != null && Project.CheckScheduleItemHasMultipleOfficeRole(ServiceManager.CurrentDataService, model.ScheduleItemKey,
								Privileges.CSP_Data_SchItem_Project_History_MOSS, Privileges.CSP_Data_SchItem_Project_History_MOSO))
			{
				var expression = Fields.ProjectKey == model.ProjectKey;
				ProjectEntity.Instance.GetHistory(historyContext, expression, null);
			}

			_historyGridControl.HistoryContext = historyContext;
		}

		/// <summary>
		/// The task presenter is disposed whatever the disposing flag is. Designer components are
		/// released only when disposing is true.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && (components != null) )
			{
				components.Dispose();
			}

			if(_manageTaskPresenter != null)
			{
				_manageTaskPresenter.Dispose();
			}

			base.Dispose( disposing );
		}

		#region Component Designer generated code

		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Panel1 holds the project grid and Panel2 the tab control. Panel2 collapses when
		/// UpdateTabVisibility leaves no tab page.
		/// </summary>
		private KernelStackSpaceProtectionSplitContainer splitContainerMainUI;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
		private FilterSingleLine projectFilter;
		private System.Windows.Forms.CheckBox openProjectOnlyCheckBox;
		private CommonAccessGrid projectsCommonAccessGrid;
		private System.Windows.Forms.ContextMenu projectGridContextMenuStrip;
		private System.Windows.Forms.MenuItem addProjectToolStripMenuItem;
		private System.Windows.Forms.MenuItem addProjectToMultipleClientsToolStripMenuItem;
		private System.Windows.Forms.MenuItem editSelectedProjectsToolStripMenuItem;
		private System.Windows.Forms.MenuItem deleteSelectedProjectsToolStripMenuItem;
		private System.Windows.Forms.MenuItem generateNextProjectToolStripMenuItem;
		private System.Windows.Forms.MenuItem printGridToolStripMenuItem;
		private PrintJournalMenuItem _menuItemPreviewRoutingSheet;
		/// <summary>
		/// A separator whose visibility follows the generate-next item on each popup.
		/// </summary>
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem _separatorScheduleMenuItem;
		private System.Windows.Forms.MenuItem completeProjectMenuItem;
		private System.Windows.Forms.MenuItem receiveProjectMenuItem;
		private System.Windows.Forms.MenuItem editTrackingMenuItem;
		/// <summary>
		/// Hidden at design time and shown by SetProjectGridDataSource when the row count reaches
		/// its limit.
		/// </summary>
		private ResultLimitIndicatorPanel _resultLimitIndicatorPanel;
		private System.Windows.Forms.MenuItem _scheduleMenuItem;
		/// <summary>
		/// A separator before the print item. The popup code never changes its visibility.
		/// </summary>
		private System.Windows.Forms.MenuItem menuItem4;
		private System.Windows.Forms.TabControl _tasksHistoryTabControl;
		private System.Windows.Forms.TabPage _tasksTabPage;
		private System.Windows.Forms.Panel _tasksPanel;
		private ManageTasksView taskViewGrid;
		private System.Windows.Forms.TabPage _projectHistoryTabPage;
		private HistoryGridControl _historyGridControl;

		/// <summary>
		/// Builds the designer layout. Row 0 of the table holds the filter and the checkbox, which
		/// the resize handler can move to row 1; row 2 holds the result limit panel and row 3 the
		/// split container, both spanning two columns. The designer's SortMulti header action and
		/// column positions are later changed by InitializeLayout.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("ProjectViewModel", -1);
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectKey");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectNumber");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientKey");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientId");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientSort");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectId");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectDescription");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EngagementId");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ResponsibleStaffId");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ResponsibleStaffDescription");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AssignedStaffList");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Extensions");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("DueDate");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrincipalClientKey");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OfficeId");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrincipalClientId");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PriorityDescription");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrioritySort");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TrackingDescription");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ReceivedDate");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StartedDate");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn22 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("CompletedDate");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ScheduleItemKey");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn24 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SolutionTypeName");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn25 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Target");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn26 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetStartDate");
			Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn27 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetCompleteDate");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			this.splitContainerMainUI = new KernelStackSpaceProtectionSplitContainer();
			this.projectsCommonAccessGrid = new CommonAccessGrid();
			this.projectGridContextMenuStrip = new System.Windows.Forms.ContextMenu();
			this.addProjectToolStripMenuItem = new System.Windows.Forms.MenuItem();
			this.addProjectToMultipleClientsToolStripMenuItem = new System.Windows.Forms.MenuItem();
			this.editSelectedProjectsToolStripMenuItem = new System.Windows.Forms.MenuItem();
			this.deleteSelectedProjectsToolStripMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.completeProjectMenuItem = new System.Windows.Forms.MenuItem();
			this.receiveProjectMenuItem = new System.Windows.Forms.MenuItem();
			this.editTrackingMenuItem = new System.Windows.Forms.MenuItem();
			this.generateNextProjectToolStripMenuItem = new System.Windows.Forms.MenuItem();
			this._separatorScheduleMenuItem = new System.Windows.Forms.MenuItem();
			this._scheduleMenuItem = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.printGridToolStripMenuItem = new System.Windows.Forms.MenuItem();
			this._tasksHistoryTabControl = new System.Windows.Forms.TabControl();
			this._tasksTabPage = new System.Windows.Forms.TabPage();
			this._tasksPanel = new System.Windows.Forms.Panel();
			this.taskViewGrid = new ManageTasksView();
			this._projectHistoryTabPage = new System.Windows.Forms.TabPage();
			this._historyGridControl = new HistoryGridControl();
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.openProjectOnlyCheckBox = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerMainUI)).BeginInit();
			this.projectFilter = new FilterSingleLine();
			this._menuItemPreviewRoutingSheet = new PrintJournalMenuItem();
			this._resultLimitIndicatorPanel = new ResultLimitIndicatorPanel();
			this.taskViewGrid = new ManageTasksView();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerMainUI)).BeginInit();
			this.splitContainerMainUI.Panel1.SuspendLayout();
			this.splitContainerMainUI.Panel2.SuspendLayout();
			this.splitContainerMainUI.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.projectsCommonAccessGrid)).BeginInit();
			this._tasksHistoryTabControl.SuspendLayout();
			this._tasksTabPage.SuspendLayout();
			this._tasksPanel.SuspendLayout();
			this._projectHistoryTabPage.SuspendLayout();
			this._tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainerMainUI
			// 
			this._tableLayoutPanel.SetColumnSpan(this.splitContainerMainUI, 2);
			this.splitContainerMainUI.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerMainUI.Location = new System.Drawing.Point(3, 54);
			this.splitContainerMainUI.Name = "splitContainerMainUI";
			this.splitContainerMainUI.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainerMainUI.Panel1
			// 
			this.splitContainerMainUI.Panel1.Controls.Add(this.projectsCommonAccessGrid);
			// 
			// splitContainerMainUI.Panel2
			// 
			this.splitContainerMainUI.Panel2.Controls.Add(this._tasksHistoryTabControl);
			this.splitContainerMainUI.Size = new System.Drawing.Size(895, 532);
			this.splitContainerMainUI.SplitterDistance = 366;
			this.splitContainerMainUI.TabIndex = 1;
			// 
			// projectsCommonAccessGrid
			// 
			this.projectsCommonAccessGrid.ContextMenu = this.projectGridContextMenuStrip;
			ultraGridColumn1.Header.VisiblePosition = 0;
			ultraGridColumn2.Header.VisiblePosition = 1;
			ultraGridColumn3.Header.VisiblePosition = 2;
			ultraGridColumn4.Header.VisiblePosition = 3;
			ultraGridColumn5.Header.VisiblePosition = 4;
			ultraGridColumn6.Header.VisiblePosition = 5;
			ultraGridColumn7.Header.VisiblePosition = 6;
			ultraGridColumn8.Header.VisiblePosition = 7;
			ultraGridColumn9.Header.VisiblePosition = 8;
			ultraGridColumn10.Header.VisiblePosition = 9;
			ultraGridColumn11.Header.VisiblePosition = 10;
			ultraGridColumn12.Header.VisiblePosition = 11;
			ultraGridColumn13.Header.VisiblePosition = 12;
			ultraGridColumn14.Header.VisiblePosition = 13;
			ultraGridColumn15.Header.VisiblePosition = 14;
			ultraGridColumn16.Header.VisiblePosition = 15;
			ultraGridColumn17.Header.VisiblePosition = 16;
			ultraGridColumn18.Header.VisiblePosition = 17;
			ultraGridColumn19.Header.VisiblePosition = 18;
			ultraGridColumn20.Header.VisiblePosition = 19;
			ultraGridColumn21.Header.VisiblePosition = 20;
			ultraGridColumn22.Header.VisiblePosition = 21;
			ultraGridColumn23.Header.VisiblePosition = 22;
			ultraGridColumn24.Header.VisiblePosition = 23;
			ultraGridColumn25.Header.VisiblePosition = 24;
			ultraGridColumn26.Header.VisiblePosition = 25;
			ultraGridColumn27.Header.VisiblePosition = 26;
			ultraGridBand1.Columns.AddRange(new object[] {
				ultraGridColumn1,
				ultraGridColumn2,
				ultraGridColumn3,
				ultraGridColumn4,
				ultraGridColumn5,
				ultraGridColumn6,
				ultraGridColumn7,
				ultraGridColumn8,
				ultraGridColumn9,
				ultraGridColumn10,
				ultraGridColumn11,
				ultraGridColumn12,
				ultraGridColumn13,
				ultraGridColumn14,
				ultraGridColumn15,
				ultraGridColumn16,
				ultraGridColumn17,
				ultraGridColumn18,
				ultraGridColumn19,
				ultraGridColumn20,
				ultraGridColumn21,
				ultraGridColumn22,
				ultraGridColumn23,
				ultraGridColumn24,
				ultraGridColumn25,
				ultraGridColumn26,
				ultraGridColumn27});
			this.projectsCommonAccessGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
			appearance1.BackColor = System.Drawing.SystemColors.Control;
			appearance1.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			this.projectsCommonAccessGrid.DisplayLayout.GroupByBox.Appearance = appearance1;
			appearance2.BorderAlpha = Infragistics.Win.Alpha.Transparent;
			this.projectsCommonAccessGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance2;
			appearance3.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
			this.projectsCommonAccessGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance3;
			this.projectsCommonAccessGrid.DisplayLayout.MaxColScrollRegions = 1;
			this.projectsCommonAccessGrid.DisplayLayout.MaxRowScrollRegions = 1;
			this.projectsCommonAccessGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.projectsCommonAccessGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			this.projectsCommonAccessGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			this.projectsCommonAccessGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this.projectsCommonAccessGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.projectsCommonAccessGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.projectsCommonAccessGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.projectsCommonAccessGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
			this.projectsCommonAccessGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this.projectsCommonAccessGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this.projectsCommonAccessGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
			this.projectsCommonAccessGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
			this.projectsCommonAccessGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.projectsCommonAccessGrid.Location = new System.Drawing.Point(0, 0);
			this.projectsCommonAccessGrid.Name = "projectsCommonAccessGrid";
			this.projectsCommonAccessGrid.ReadOnlyTemplateOnBottom = true;
			this.projectsCommonAccessGrid.Size = new System.Drawing.Size(895, 268);
			this.projectsCommonAccessGrid.TabIndex = 0;
			this.projectsCommonAccessGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.projectsCommonAccessGrid_InitializeLayout);
			this.projectsCommonAccessGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.projectsCommonAccessGrid_InitializeRow);
			this.projectsCommonAccessGrid.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.projectsCommonAccessGrid_ClickCellButton);
			this.projectsCommonAccessGrid.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler(this.projectsCommonAccessGrid_BeforeRowsDeleted);
			this.projectsCommonAccessGrid.InitializePrintPreview += new Infragistics.Win.UltraWinGrid.InitializePrintPreviewEventHandler(this.projectsCommonAccessGrid_InitializePrintPreview);
			this.projectsCommonAccessGrid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.projectsCommonAccessGrid_DoubleClickRow);
			this.projectsCommonAccessGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.projectsCommonAccessGrid_KeyDown);
			this.projectsCommonAccessGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.projectsCommonAccessGrid_MouseDown);
			// 
			// projectGridContextMenuStrip
			// 
			this.projectGridContextMenuStrip.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.addProjectToolStripMenuItem,
				this.addProjectToMultipleClientsToolStripMenuItem,
				this.editSelectedProjectsToolStripMenuItem,
				this.deleteSelectedProjectsToolStripMenuItem,
				this.menuItem1,
				this.completeProjectMenuItem,
				this.receiveProjectMenuItem,
				this.editTrackingMenuItem,
				this.generateNextProjectToolStripMenuItem,
				this._separatorScheduleMenuItem,
				this._scheduleMenuItem,
				this.menuItem4,
				this.printGridToolStripMenuItem,
				this._menuItemPreviewRoutingSheet});
			this.projectGridContextMenuStrip.Popup += new System.EventHandler(this.projectGridContextMenuStrip_Popup);
			// 
			// addProjectToolStripMenuItem
			// 
			this.addProjectToolStripMenuItem.Index = 0;
			this.addProjectToolStripMenuItem.Click += new System.EventHandler(this.addProjectToolStripMenuItem_Click);
			// 
			// addProjectToMultipleClientsToolStripMenuItem
			// 
			this.addProjectToMultipleClientsToolStripMenuItem.Index = 1;
			this.addProjectToMultipleClientsToolStripMenuItem.Click += new System.EventHandler(this.addProjectToMultipleClientsToolStripMenuItem_Click);
			// 
			// editSelectedProjectsToolStripMenuItem
			// 
			this.editSelectedProjectsToolStripMenuItem.Index = 2;
			this.editSelectedProjectsToolStripMenuItem.Click += new System.EventHandler(this.editSelectedProjectsToolStripMenuItem_Click);
			// 
			// deleteSelectedProjectsToolStripMenuItem
			// 
			this.deleteSelectedProjectsToolStripMenuItem.Index = 3;
			this.deleteSelectedProjectsToolStripMenuItem.Click += new System.EventHandler(this.deleteSelectedProjectsToolStripMenuItem_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 4;
			this.menuItem1.Text = "-";
			// 
			// completeProjectMenuItem
			// 
			this.completeProjectMenuItem.Index = 5;
			this.completeProjectMenuItem.Click += new System.EventHandler(this.completeProjectMenuItem_Click);
			// 
			// receiveProjectMenuItem
			// 
			this.receiveProjectMenuItem.Index = 6;
			this.receiveProjectMenuItem.Click += new System.EventHandler(this.receiveProjectMenuItem_Click);
			// 
			// editTrackingMenuItem
			// 
			this.editTrackingMenuItem.Index = 7;
			// 
			// generateNextProjectToolStripMenuItem
			// 
			this.generateNextProjectToolStripMenuItem.Index = 8;
			this.generateNextProjectToolStripMenuItem.Click += new System.EventHandler(this.generateNextProjectToolStripMenuItem_Click);
			// 
			// _separatorScheduleMenuItem
			// 
			this._separatorScheduleMenuItem.Index = 9;
			this._separatorScheduleMenuItem.Text = "-";
			// 
			// _scheduleMenuItem
			// 
			this._scheduleMenuItem.Index = 10;
			this._scheduleMenuItem.Click += new System.EventHandler(this._scheduleMenuItem_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 11;
			this.menuItem4.Text = "-";
			// 
			// printGridToolStripMenuItem
			// 
			this.printGridToolStripMenuItem.Index = 12;
			this.printGridToolStripMenuItem.Click += new System.EventHandler(this.printGridToolStripMenuItem_Click);
			// 
			// _tasksHistoryTabControl
			// 
			this._tasksHistoryTabControl.Controls.Add(this._tasksTabPage);
			this._tasksHistoryTabControl.Controls.Add(this._projectHistoryTabPage);
			this._tasksHistoryTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tasksHistoryTabControl.Location = new System.Drawing.Point(0, 0);
			this._tasksHistoryTabControl.Name = "_tasksHistoryTabControl";
			this._tasksHistoryTabControl.SelectedIndex = 0;
			this._tasksHistoryTabControl.Size = new System.Drawing.Size(895, 260);
			this._tasksHistoryTabControl.TabIndex = 1;
			this._tasksHistoryTabControl.SelectedIndexChanged += new System.EventHandler(this._tasksHistoryTabControl_SelectedIndexChanged);
			// 
			// _tasksTabPage
			// 
			this._tasksTabPage.Controls.Add(this._tasksPanel);
			this._tasksTabPage.Location = new System.Drawing.Point(4, 22);
			this._tasksTabPage.Name = "_tasksTabPage";
			this._tasksTabPage.Padding = new System.Windows.Forms.Padding(3);
			this._tasksTabPage.Size = new System.Drawing.Size(887, 234);
			this._tasksTabPage.TabIndex = 0;
			this._tasksTabPage.UseVisualStyleBackColor = true;
			// 
			// _tasksPanel
			// 
			this._tasksPanel.Controls.Add(this.taskViewGrid);
			this._tasksPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tasksPanel.Location = new System.Drawing.Point(3, 3);
			this._tasksPanel.Name = "_tasksPanel";
			this._tasksPanel.Size = new System.Drawing.Size(881, 228);
			this._tasksPanel.TabIndex = 0;
			// 
			// _projectHistoryTabPage
			// 
			this._projectHistoryTabPage.Controls.Add(this._historyGridControl);
			this._projectHistoryTabPage.Location = new System.Drawing.Point(4, 22);
			this._projectHistoryTabPage.Name = "_projectHistoryTabPage";
			this._projectHistoryTabPage.Padding = new System.Windows.Forms.Padding(3);
			this._projectHistoryTabPage.Size = new System.Drawing.Size(887, 234);
			this._projectHistoryTabPage.TabIndex = 1;
			this._projectHistoryTabPage.UseVisualStyleBackColor = true;
			// 
			// _historyGridControl
			// 
			this._historyGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._historyGridControl.Location = new System.Drawing.Point(3, 3);
			this._historyGridControl.Name = "_historyGridControl";
			this._historyGridControl.Size = new System.Drawing.Size(881, 228);
			this._historyGridControl.TabIndex = 3;
			// 
			// _tableLayoutPanel
			// 
			this._tableLayoutPanel.ColumnCount = 2;
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.Controls.Add(this.splitContainerMainUI, 0, 3);
			this._tableLayoutPanel.Controls.Add(this.openProjectOnlyCheckBox, 1, 0);
			this._tableLayoutPanel.Controls.Add(this.projectFilter, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._resultLimitIndicatorPanel, 0, 2);
			this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			this._tableLayoutPanel.RowCount = 4;
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this._tableLayoutPanel.Size = new System.Drawing.Size(901, 590);
			this._tableLayoutPanel.TabIndex = 1;
			this._tableLayoutPanel.Resize += new System.EventHandler(this._tableLayoutPanel_Resize);
			// 
			// openProjectOnlyCheckBox
			// 
			this.openProjectOnlyCheckBox.AutoSize = true;
			this.openProjectOnlyCheckBox.Checked = true;
			this.openProjectOnlyCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.openProjectOnlyCheckBox.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.openProjectOnlyCheckBox.Location = new System.Drawing.Point(771, 4);
			this.openProjectOnlyCheckBox.Name = "openProjectOnlyCheckBox";
			this.openProjectOnlyCheckBox.Size = new System.Drawing.Size(127, 17);
			this.openProjectOnlyCheckBox.TabIndex = 0;
			this.openProjectOnlyCheckBox.UseVisualStyleBackColor = true;
			this.openProjectOnlyCheckBox.CheckedChanged += new System.EventHandler(this.openProjectOnlyCheckBox_CheckedChanged);
			// 
			// projectFilter
			// 
			this.projectFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.projectFilter.Location = new System.Drawing.Point(3, 2);
			this.projectFilter.Margin = new System.Windows.Forms.Padding(3, 2, 0, 0);
			this.projectFilter.MinimumSize = new System.Drawing.Size(640, 0);
			this.projectFilter.MonitorParentResizes = false;
			this.projectFilter.Name = "projectFilter";
			this.projectFilter.Size = new System.Drawing.Size(765, 22);
			this.projectFilter.TabIndex = 0;
			// 
			// _menuItemPreviewRoutingSheet
			// 
			this._menuItemPreviewRoutingSheet.Index = 13;
			// 
			// _resultLimitIndicatorPanel
			// 
			this._resultLimitIndicatorPanel.BackColor = System.Drawing.Color.FromArgb(255, 145, 0);
			this._tableLayoutPanel.SetColumnSpan(this._resultLimitIndicatorPanel, 2);
			this._resultLimitIndicatorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._resultLimitIndicatorPanel.Location = new System.Drawing.Point(3, 27);
			this._resultLimitIndicatorPanel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this._resultLimitIndicatorPanel.Name = "_resultLimitIndicatorPanel";
			this._resultLimitIndicatorPanel.Padding = new System.Windows.Forms.Padding(1);
			this._resultLimitIndicatorPanel.Size = new System.Drawing.Size(895, 24);
			this._resultLimitIndicatorPanel.TabIndex = 1;
			this._resultLimitIndicatorPanel.Visible = false;
			// 
			// taskViewGrid
			// 
			this.taskViewGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.taskViewGrid.FilterVisible = false;
			this.taskViewGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.taskViewGrid.IgnoreFilter = true;
			this.taskViewGrid.Location = new System.Drawing.Point(0, 0);
			this.taskViewGrid.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
			this.taskViewGrid.Name = "taskViewGrid";
			this.taskViewGrid.OpenTasksOnlyFilter = false;
			this.taskViewGrid.RestrictToProjectKey = true;
			this.taskViewGrid.Size = new System.Drawing.Size(895, 163);
			this.taskViewGrid.TabIndex = 0;
			this.taskViewGrid.InitializeGridLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.taskViewGrid_InitializeGridLayout);
			// 
			// ManageProjectsView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tableLayoutPanel);
			this.Name = "ManageProjectsView";
			this.Size = new System.Drawing.Size(901, 590);
			this.Load += new System.EventHandler(this.ManageProjectsView_Load);
			this.splitContainerMainUI.Panel1.ResumeLayout(false);
			this.splitContainerMainUI.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerMainUI)).EndInit();
			this.splitContainerMainUI.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.projectsCommonAccessGrid)).EndInit();
			this._tasksHistoryTabControl.ResumeLayout(false);
			this._tasksTabPage.ResumeLayout(false);
			this._tasksPanel.ResumeLayout(false);
			this._projectHistoryTabPage.ResumeLayout(false);
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}

}
