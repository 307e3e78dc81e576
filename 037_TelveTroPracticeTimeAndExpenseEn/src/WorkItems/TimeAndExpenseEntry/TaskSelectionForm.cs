/*
 * Shows one project's tasks in a grid so the user can pick a task, and lets them edit the
 * project's priority, tracking status, actual dates, extension and due dates before saving. The
 * caller assigns DataSource (the facade) and ProjectKey. Each assignment calls OnBindingChanged,
 * which acts only once both are set: it binds the grid, loads the project, its tasks and its
 * extensions, and binds the header controls to a ProjectModel through one BindingSource. Grid row
 * selection goes only through SelectedRowHandler, which raises _allowRowSelect. Without that flag,
 * BeforeSelectChange cancels the selection; with it, AfterSelectChange copies the task and
 * activity keys that TaskKey and ActivityKey return. OK runs UpdateDatasource, which checks target
 * dates, fills staff and dates on the selected task, saves the facade and sets DialogResult to OK
 * only when the save succeeds.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Common.Security;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinSchedule.CalendarCombo;
using ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle;

#endregion

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	using ControlStrings = TelveTro.Common.Controls.ControlStrings;

	/// <summary>
	/// The form overrides OnLoad and PerformTranslation and calls the base version first in each,
	/// so base setup is done before this form adjusts permissions and captions.
	/// </summary>
	[ZenlelixHelp("Project_Management")]
	public class TaskSelectionForm : JalsaLiaForm
	{
		/// <summary>
		/// Every filter condition this form adds carries this tag, so ToggleStaffKeyFilter can
		/// remove only its own conditions and leave filters the user typed in the grid untouched.
		/// </summary>
		private const string TIME_ENTRY_FILTER = "System_Time_Entry_Filter";

		/// <summary>
		/// Stores the Show all tasks check state under the screen's settings key, so the choice is
		/// restored the next time the form loads.
		/// </summary>
		private readonly CommonStringKeyValueSettings _stringSettings = new CommonStringKeyValueSettings("Actions.TimeAndExpenseEntry.TaskSelection");
		private ManageTasksGrid _manageTaskGrid;
		private ProjectSetupFacade _projectSetupFacade;
		
		/// <summary>
		/// When set, this staff is used to filter the grid and is assigned to the chosen task on
		/// OK; when null, neither happens.
		/// </summary>
		private int? _staffKey;
		/// <summary>
		/// While this is null, OnBindingChanged returns at once and nothing is loaded or bound.
		/// </summary>
		private int? _projectKEY;
		/// <summary>
		/// Set by grid selection and by the TaskKey setter; cleared whenever a row is deselected.
		/// </summary>
		private int? _taskKEY;
		/// <summary>
		/// Written only by the grid selection handlers; there is no setter.
		/// </summary>
		private int? _activityKEY;

		/// <summary>
		/// One BindingSource serves the form for its whole life. Only its DataSource changes, so
		/// the bindings made by AddDataBinding always read the current project model.
		/// </summary>
		private BindingSource _bindingSource;
		/// <summary>
		/// Created on the first successful binding and reused after that; only DataSourceRow
		/// changes from one project to the next. It is disposed in Dispose.
		/// </summary>
		private ProjectModel _projectModel;

		private const string ScreenSettingsKey = "Actions.TimeAndExpenseEntry.TaskSelection";
		private const string ShowAllTasksSettingsKey = "ShowAllTasks";

		/// <summary>
		/// Kept even before a facade exists, so OnBindingChanged can apply it to the grid once the
		/// grid is bound.
		/// </summary>
		private ActivityMethod? _activityMethod;

		private readonly IDataService dataService;
		private CaptionUltraCheckEditor showAllTasksCheckBox;
		private CaptionLabel _directionLabel;
		private PracticeErrorProvider errorProvider;
		private DropDownCalendar _CompletedDropDownCalendar;
		private DropDownCalendar _StartedDropDownCalendar;
		private DropDownCalendar _originalDueDateDropDownCalendar;
		private DropDownCalendar _currentDueDateDropDownCalendar;
		private ProjectExtensionDropDownList _extensionDropDownList;
		private TrackingDescriptionSearchTextBox _trackingDropDownList;
		private CommonDropDownList _priorityDropDownList;
		private CaptionHeaderLabel _ActualDatesHeaderLabel;
		private CaptionHeaderLabel _DueDatesHeaderLabel;
		private CaptionLabel _CompletedDateLabel;
		private CaptionLabel _StartedDateLabel;
		private CaptionLabel _OriginalDateLabel;
		private CaptionLabel _CurrentDateLabel;
		private CaptionLabel _TrackingLabel;
		private CaptionLabel _PriorityLabel;
		private CaptionLabel _ProjectLabel;
		private CaptionLabel _ClientIDLabel;
		private CaptionLabel _numberLabel;
		private CaptionHeaderLabel _ProjectInformationHeaderLabel;
		private CaptionLabel label1;
		private CaptionHeaderLabel informationLabel;
		private TableLayoutPanel _projectTableLayoutPanel;
		private CaptionLabel _extensionLabel;
		private FlowLayoutPanel _buttonFlowLayoutPanel;
		private Button cancelButton;
		private Button OKButton;
		private TableLayoutPanel _outerTableLayoutPanel;
		/// <summary>
		/// True only while SelectedRowHandler runs. BeforeSelectChange cancels any other attempt to
		/// add a selection, so clicks and the space key must go through SelectedRow.
		/// </summary>
		private bool _allowRowSelect;
		private CaptionLabel _ProjectNumberLabel;
		private CaptionLabel _ClientIDTextLabel;
		private CaptionLabel _ProjectDescriptionLabel;

		/// <summary>
		/// Wires the grid and extension events not connected in InitializeComponent. It turns off
		/// the grid's own row auto-selection and makes data errors show on both rows and cells. The
		/// data service is read once here and used by every later permission check and model.
		/// </summary>
		public TaskSelectionForm()
		{
			InitializeComponent();

			_bindingSource = new BindingSource();
			_extensionDropDownList.ExtensionDueDateChanged += _extensionDropDownList_ExtensionDueDateChanged;
			_extensionDropDownList.ValueChanged += _extensionDropDownList_ValueChanged;
			_currentDueDateDropDownCalendar.Validated += _currentDueDateDropDownCalendar_Validated;
			_manageTaskGrid.AutoSelect = false;
			_manageTaskGrid.DisplayLayout.Override.SupportDataErrorInfo = SupportDataErrorInfo.RowsAndCells;
			_manageTaskGrid.AfterRowsDeleted += _manageTaskGrid_AfterRowsDeleted;
			_manageTaskGrid.Undo += _manageTaskGrid_Undo;
			_manageTaskGrid.Save += _manageTaskGrid_Save;
			_manageTaskGrid.Saving += _manageTaskGrid_Saving;
			_manageTaskGrid.GridSettingsKey = "TimeEntry.Tasks.1";
			dataService = ServiceManager.CurrentDataService;
		}

		/// <summary>
		/// Opens the calendar popup as soon as a drop-down starts.
		/// </summary>
		private void _StartedDropDownCalendar_BeforeDropDown(object sender, CancelEventArgs e)
		{
			_StartedDropDownCalendar.PerformAction(CalendarComboAction.ShowDropDownCalendar);
		}

		/// <summary>
		/// Same as the Started calendar: forces the popup to show.
		/// </summary>
		private void _CompletedDropDownCalendar_BeforeDropDown(object sender, CancelEventArgs e)
		{
			_CompletedDropDownCalendar.PerformAction(CalendarComboAction.ShowDropDownCalendar);
		}

		/// <summary>
		/// The assigned facade must not be null, because it is used at once. Reassigning is
		/// allowed: the column check stops the same column from being added twice. Captions for the
		/// five entities are set in the current UI culture before the grid is bound, then
		/// OnBindingChanged rebinds.
		/// </summary>
		public ProjectSetupFacade DataSource
		{
			get
			{ return _projectSetupFacade; }

			set
			{
				_projectSetupFacade = value;
				// ActivityMethodKey puts its filter on this int column, so the column must be in
				// TaskTable before the grid is bound.
				if (!_projectSetupFacade.TaskTable.Columns.Contains(Fields.ActivityActivityMethodKey.Name))
				{ _projectSetupFacade.TaskTable.Columns.Add(Fields.ActivityActivityMethodKey.Name, typeof(int)); }

				CultureInfo currentUICulture = Formatter.CurrentUICulture;
				DesktopEntityExtensions.SetCaptions(currentUICulture, _projectSetupFacade, ProjectEntity.Instance);
				DesktopEntityExtensions.SetCaptions(currentUICulture, _projectSetupFacade, ProjectExtensionEntity.Instance);
				DesktopEntityExtensions.SetCaptions(currentUICulture, _projectSetupFacade, TaskEntity.Instance);
				DesktopEntityExtensions.SetCaptions(currentUICulture, _projectSetupFacade, ScheduleItemEntity.Instance);
				DesktopEntityExtensions.SetCaptions(currentUICulture, _projectSetupFacade, ScheduleItemAssignmentEntity.Instance);

				OnBindingChanged();
			}
		}

		/// <summary>
		/// Setting null clears every table in the facade, if there is one. OnBindingChanged then
		/// returns early, so the grid keeps its binding to the now-empty facade.
		/// </summary>
		public int? ProjectKey
		{
			get
			{ return _projectKEY; }
			
			set
			{
				if (_projectSetupFacade!=null && !value.HasValue)
				{ _projectSetupFacade.Clear(); }
				_projectKEY = value;
				OnBindingChanged();
			}
		}

		/// <summary>
		/// The order matters. The grid is bound first so the Task band exists before the stored
		/// activity filter is applied again. Data is loaded next, then the project row is looked
		/// up, then the header controls are bound to the model. The task row is selected last, once
		/// the rows are present.
		/// </summary>
		private void OnBindingChanged()
		{
			if (_projectSetupFacade ==null || !_projectKEY.HasValue)
			{
				return;
			}

			// Binding through the project-to-task relation fills the grid's Task band with the
			// task rows that belong to the loaded project rows.
			_manageTaskGrid.SetDataBinding(_projectSetupFacade, "Project.FK_Task__Project");
			// Running the setter again applies the stored activity filter to the band that was
			// just rebuilt.
			ActivityMethodKey = _activityMethod;

			LoadData(_projectKEY.Value);

			// Find searches on the project table's primary key; the result is null if the load
			// brought no row with this key.
			DataRow row = _projectSetupFacade.ProjectTable.Rows.Find(_projectKEY.Value);
			if (_projectModel ==null)
			{
				_projectModel = new ProjectModel(dataService);
			}
			_projectModel.DataSourceRow = row;
			_bindingSource.DataSource = _projectModel;
			// The project number is formatted in the current culture.
			_ProjectNumberLabel.Text = _projectModel.ProjectNumber.ToString(Formatter.CurrentCulture);
			_ClientIDTextLabel.Text = _projectModel.EngagementClientClientId;
			_ProjectDescriptionLabel.Text = _projectModel.ProjectTemplateProjectTemplateId;
 
			// These bindings are added after _bindingSource points at the model, so the first
			// value each control reads comes from this project.
			AddDataBinding(_trackingDropDownList, "TrackingDescriptionKey");
			AddDataBinding(_priorityDropDownList, "PriorityKey");
			AddDataBinding(_StartedDropDownCalendar, "ActualStartDate");
			AddDataBinding(_CompletedDropDownCalendar, "ActualCompleteDate");

			// A new view is made on every rebind, so the list shows every extension row loaded for
			// the project.
			DataView extensionsDataView = new DataView(_projectSetupFacade.Tables["Project_Extension"]);

			_extensionDropDownList.DataSource = extensionsDataView;
			_extensionDropDownList.ValueMember = ProjectExtensionEntity.ProjectExtensionKey;
			_extensionDropDownList.DisplayMember = ProjectEntity.Description;
			_extensionDropDownList.AllowShrinkingList = false;
			_extensionDropDownList.ProjectModel = _projectModel;

			AddDataBinding(_currentDueDateDropDownCalendar, "CurrentDueDate");
			AddDataBinding(_originalDueDateDropDownCalendar, "OriginalDueDate");

			// The error provider reads the same BindingSource, which lets HandleSaveErrors mark
			// the bound header controls.
			errorProvider.DataSource = _bindingSource;
			RefreshActiveTaskRow();
		}

		/// <summary>
		/// Each control here carries a single binding, so removing index 0 replaces the old one
		/// rather than adding a duplicate on rebind. SearchUltraTextEditor controls bind through
		/// Key, and all other controls bind through Value. Formatting is turned on.
		/// </summary>
		private void AddDataBinding(Control control, string property)
		{
			ControlBindingsCollection bindingsCollection = control.DataBindings;
			if (bindingsCollection.Count > 0) { bindingsCollection.RemoveAt(0); }
			bindingsCollection.Add(control is SearchUltraTextEditor ? "Key" : "Value", _bindingSource, property, true);
		}
		
		/// <summary>
		/// When a facade is present, a key with no matching TaskTable row is stored as null. For
		/// example, setting 42 when no task 42 exists stores null, and RefreshActiveTaskRow then
		/// clears the selection. Without a facade, any value is stored as given.
		/// </summary>
		public int? TaskKey
		{
			get
			{ return _taskKEY; }
			
			set
			{
				if (value.HasValue && _projectSetupFacade != null && _projectSetupFacade.TaskTable.Rows.Find(value) == null)
				{ _taskKEY = null; }
				else
				{ _taskKEY = value; }
				RefreshActiveTaskRow();
			}
		}

		/// <summary>
		/// Read-only; only the selection handlers give it a value.
		/// </summary>
		public int? ActivityKey
		{ get { return _activityKEY; } }

		/// <summary>
		/// Clears every condition on the activity-method column, including ones the user added. A
		/// non-null value then adds two conditions joined by Or: equal to the method, or DBNull. So
		/// with method 2, tasks whose method is 2 or empty stay visible. Without a facade, the
		/// value is only stored.
		/// </summary>
		public ActivityMethod? ActivityMethodKey
		{
			get
			{ return _activityMethod; }
			
			set
			{
				// handle existing filter conditions - clear existing ones and reset this one
				if (_projectSetupFacade != null)
				{
					_manageTaskGrid.DisplayLayout.Bands["Task"].ColumnFilters[Fields.ActivityActivityMethodKey.Name].FilterConditions.Clear();
					if (value!=null)
					{
						_manageTaskGrid.DisplayLayout.Bands["Task"].ColumnFilters[Fields.ActivityActivityMethodKey.Name].FilterConditions.Add(FilterComparisionOperator.Equals, (int) value).Tag = TIME_ENTRY_FILTER;
						_manageTaskGrid.DisplayLayout.Bands["Task"].ColumnFilters[Fields.ActivityActivityMethodKey.Name].FilterConditions.Add(FilterComparisionOperator.Equals, DBNull.Value).Tag = TIME_ENTRY_FILTER;
						_manageTaskGrid.DisplayLayout.Bands["Task"].ColumnFilters[Fields.ActivityActivityMethodKey.Name].LogicalOperator = FilterLogicalOperator.Or;
					}
				}
				_activityMethod = value;
			}
		}

		/// <summary>
		/// Changing this does not refilter the grid. ToggleStaffKeyFilter reads it only when the
		/// Show all check box changes, and UpdateDatasource reads it on OK.
		/// </summary>
		public int? StaffKey
		{
			get
			{ return _staffKey; }
			
			set
			{
				_staffKey = value;
			}
		}

		/// <summary>
		/// Reloads and rebinds the current project, which also reselects the task. A task key of
		/// zero or below is not reselected a second time.
		/// </summary>
		public void RefreshData()
		{
			if (_projectKEY.HasValue)
			{ OnBindingChanged(); }
			else
			{ _projectSetupFacade.Clear(); }
			
			if (TaskKey.HasValue)
			{
				if (TaskKey.Value > 0)
				{ RefreshActiveTaskRow(); }
			}
		}

		/// <summary>
		/// Each grid permission needs its role and also an unexpired project-management license.
		/// The project edit role decides whether the header controls are read-only. The
		/// project-specific checks run only if ProjectKey was set before the form loads.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			DropDownListManagerBase.Instance.Configure(_priorityDropDownList, "Priority", true, null);

			PrivilegesBase privileges = dataService.Authorization.Privileges;
			bool projectManagementExpired = dataService.License.IsProjectManagementExpired;
			// With a project key, Add, Delete and project edit must also pass the multiple-office
			// check below; Edit and View are decided here alone.
			_manageTaskGrid.CanAdd = privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Add) && !projectManagementExpired;
			_manageTaskGrid.CanEdit = privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Edit) && !projectManagementExpired;
			_manageTaskGrid.CanDelete = privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Delete) && !projectManagementExpired;
			_manageTaskGrid.CanView = privileges.HasRole(Privileges.CSP_Data_SchItem_Project_View) && !projectManagementExpired;
			_manageTaskGrid.AllowPopupMenu = _manageTaskGrid.CanView;
			bool hasEditProjectRole = (privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Edit) && !projectManagementExpired);

			if (_projectKEY.HasValue)
			{
				List<int> projectKeys = new List<int> { _projectKEY.Value };
				_manageTaskGrid.CanAdd = _manageTaskGrid.CanAdd && Project.CheckProjectHasMultipleOfficeRole(dataService, projectKeys, Privileges.CSP_Data_SchItem_Project_Tasks_Add_MOSS, Privileges.CSP_Data_SchItem_Project_Tasks_Add_MOSO);
				_manageTaskGrid.CanDelete = _manageTaskGrid.CanDelete && Project.CheckProjectHasMultipleOfficeRole(dataService, projectKeys, Privileges.CSP_Data_SchItem_Project_Tasks_Delete_MOSS, Privileges.CSP_Data_SchItem_Project_Tasks_Delete_MOSO);
				hasEditProjectRole = hasEditProjectRole && Project.CheckProjectHasMultipleOfficeRole(dataService, projectKeys, Privileges.CSP_Data_SchItem_Project_Edit_MOSS, Privileges.CSP_Data_SchItem_Project_Edit_MOSO);
			}

			bool readOnly = !hasEditProjectRole;

			_priorityDropDownList.ReadOnly = readOnly;
			_trackingDropDownList.ReadOnly = readOnly;
			_extensionDropDownList.ReadOnly = readOnly;
			_currentDueDateDropDownCalendar.ReadOnly = readOnly;
			_StartedDropDownCalendar.ReadOnly = readOnly;
			// The Completed date also needs the Complete role, on top of project edit.
			_CompletedDropDownCalendar.ReadOnly = readOnly || !privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Complete);

			_trackingDropDownList.FilterOutCompleted = !privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Complete);
			// An unset setting reads as false. The check box starts checked, so false raises
			// CheckedChanged, which adds the staff filter and saves the value back.
			showAllTasksCheckBox.Checked = _stringSettings.GetBoolean(ShowAllTasksSettingsKey).GetValueOrDefault();
		}

		/// <summary>
		/// Builds the captions from glossary terms, so the words used for project and task follow
		/// the site's terminology.
		/// </summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();
			label1.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_UpdateProjectInformationLabelText.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectUC).Singular);
			_ProjectInformationHeaderLabel.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_ProjectInformationHeaderLabelText.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectUC).Singular);
			_numberLabel.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_NumberLabelText;
			_ClientIDLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementClientID).Singular;
			_ProjectLabel.Text = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectUC).Singular;
			informationLabel.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_ProjectInformationHeaderLabelText.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectUC).Singular);
			_PriorityLabel.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_PriorityLabelText;
			_TrackingLabel.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_TrackingLabelText;
			_ActualDatesHeaderLabel.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_ActualDatesHeaderLabelText;
			_StartedDateLabel.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_StartedDateLabelText;
			_CompletedDateLabel.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_CompletedDateLabelText;
			_DueDatesHeaderLabel.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_DueDatesHeaderLabelText;
			_extensionLabel.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_ExtensionLabelText;
			_CurrentDateLabel.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_CurrentDateLabelText;
			_OriginalDateLabel.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_OriginalDateLabelText;
			_directionLabel.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_DirectionLabelText.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TaskUC).Singular);
			showAllTasksCheckBox.Text = TimeAndExpenseEntryStrings.TaskSelectionForm_ShowAllTasksCheckBoxText.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TaskUC).Plural);
			OKButton.Text = TelveTro.Practice.Resources.Strings.OK;
			cancelButton.Text = TelveTro.Practice.Resources.Strings.Cancel;
			Text = TimeAndExpenseEntryStrings.TaskSelectionForm_FormTitleText.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.TaskUC).Singular);

			_manageTaskGrid.PerformTranslation();
			// The minimum width grows to fit the project table. Math.Max keeps the larger of that
			// width and the current minimum, so it never shrinks.
			int width = ProjectSetupScreen.CalculateTableLayoutWidth(_projectTableLayoutPanel, 107);
			MinimumSize = new Size(Math.Max(width, MinimumSize.Width), MinimumSize.Height);
		}

		/// <summary>
		/// Scans the grid's top-level rows for the first TaskKey cell equal to the key. That row is
		/// selected through SelectedRowHandler, so BeforeSelectChange lets it through, and it is
		/// made active. A key with no match leaves the current selection alone; a null key clears
		/// the selection.
		/// </summary>
		private void RefreshActiveTaskRow()
		{
			if (_taskKEY.HasValue)
			{
				if (_projectSetupFacade != null)
				{
					foreach (UltraGridRow row in _manageTaskGrid.Rows)
					{
						if (row.Cells[TaskEntity.TaskKey].Value.Equals(_taskKEY.Value))
						{
							SelectedRowHandler(row, true);
							_manageTaskGrid.ActiveRow = row;
							break;
						}
					}
				}
			}
			else { _manageTaskGrid.Selected.Rows.Clear(); }
		}

		/// <summary>
		/// Reads both due-date controls again from the model after an extension or due date
		/// changes. Callers run it through BeginInvoke.
		/// </summary>
		private void FillDateFields()
		{
			RefreshBinding(_currentDueDateDropDownCalendar.DataBindings);
			RefreshBinding(_originalDueDateDropDownCalendar.DataBindings);
		}

		/// <summary>
		/// Only the first binding is refreshed, to match the single binding AddDataBinding makes. A
		/// control with no binding is skipped.
		/// </summary>
		private static void RefreshBinding(BindingsCollection dataBindings)
		{
			if (dataBindings.Count > 0)
			{ dataBindings[0].ReadValue(); }
		}

		/// <summary>
		/// Loads the project first, then its tasks, then its extensions. OnBindingChanged looks up
		/// the project row after this.
		/// </summary>
		private void LoadData(int projectKey)
		{
			_projectSetupFacade.Load(projectKey);
			_projectSetupFacade.LoadTasksForProject(projectKey);
			_projectSetupFacade.LoadExtensionsForProjects(new int[] { projectKey });
		}

		#region Event Handling Members

		/// <summary>
		/// Nothing happens without a facade, and the dialog stays open if the date check fails or
		/// the selected task is missing from the model. With a task selected, it assigns the staff
		/// if none is assigned and fills an empty staff key. If the project has a complete date, it
		/// copies that date into the task's empty complete date. Otherwise it starts the task when
		/// it has no start date. With no row selected, only the header edits are saved.
		/// </summary>
		private void UpdateDatasource()
		{
			if (_projectSetupFacade != null)
			{
				#region Check Ship Dates

				if (!ProjectTargetDatesDialogs.CheckForConflictingTargetDates(this, _projectModel))
				{ return; }

				#endregion

				DataRow currentProjectRow = _projectModel.DataSourceRow;

				if (_manageTaskGrid.Selected.Rows.Count > 0)
				{
					// Single selection is in force, so the first selected row is the chosen task.
					int selectedTaskKey = (int)_manageTaskGrid.Selected.Rows[0].Cells[TaskEntity.TaskKey].Value;
					DataRow currentTaskRow = _projectSetupFacade.TaskTable.Rows.Find(selectedTaskKey);
					TaskModel activeTask = _projectModel.Tasks.FirstOrDefault(task => task.TaskKey == selectedTaskKey);
					if (activeTask == null) { return; }

					if (StaffKey.HasValue)
					{
						if (activeTask.ScheduleItemModel.StaffAssignments.Count == 0)
						{ activeTask.ScheduleItemModel.AddStaffAssignment(StaffKey.Value); }
						if (currentTaskRow[TaskEntity.StaffKey].Equals(DBNull.Value))
						{ currentTaskRow[TaskEntity.StaffKey] = StaffKey.Value; }
					}

					if (!currentProjectRow[ProjectEntity.ActualCompleteDate].Equals(DBNull.Value))
					{
						if (currentTaskRow[TaskEntity.ActualCompleteDate].Equals(DBNull.Value))
						{ currentTaskRow[TaskEntity.ActualCompleteDate] = currentProjectRow[ProjectEntity.ActualCompleteDate]; }
					}
					else
					{
						if (currentTaskRow[TaskEntity.ActualStartDate].Equals(DBNull.Value))
						{
							SetActualStartDate(_projectModel, activeTask);
						}
					}

					if (activeTask.StaffAssignmentMethod == StaffAssignmentMethod.AssignAllStaff)
					{ AssignStaffToTask(activeTask); }
				}

				// Commits any pending edits from the bound header controls into the project row,
				// so Save sees them.
				currentProjectRow.EndEdit();
				// On failure the dialog stays open with the errors shown. On success, setting
				// DialogResult closes the modal form with OK.
				if (!_projectSetupFacade.Save())
				{
					HandleSaveErrors(currentProjectRow);
				}
				else
				{
					ManageProjectsGrid.CheckProjectGenerationErrors(FindForm(), _projectSetupFacade);
					DialogResult = DialogResult.OK;
				}
			}
		}

		/// <summary>
		/// The assignment method becomes SpecifiedStaff even when no StaffKey is set. With a
		/// StaffKey, the first assignment's staff is replaced and the rest are kept, so assignments
		/// [A, B] with staff S become [S, B]. With no assignments at all, one is added.
		/// </summary>
		private void AssignStaffToTask(ScheduleItemGroupModel taskModel)
		{
			taskModel.StaffAssignmentMethod = StaffAssignmentMethod.SpecifiedStaff;
			ScheduleItemModel scheduleItemModel = taskModel.ScheduleItemModel;
			ModelList<ScheduleItemAssignmentModel> staffAssignments = scheduleItemModel.StaffAssignments;

			if (StaffKey.HasValue)
			{
				if (staffAssignments.Count > 0)
				{
					staffAssignments[0].StaffKey = StaffKey.Value;
					return;
				}
				scheduleItemModel.AddStaffAssignment(StaffKey.Value);
			}
		}

		/// <summary>
		/// The task and project start dates are set to today only where they are empty. The Started
		/// calendar is set to today every time. The tracking control is updated along with the
		/// project model so the header matches.
		/// </summary>
		private void SetActualStartDate(ITrackingDependencyModel projectModel, ITrackingDependencyModel taskModel)
		{
			DateTime today = DateTime.Today;

			// if there is not an open date on the task, use today
			if (!taskModel.ActualStartDate.HasValue)
			{
				taskModel.ActualStartDate = today;
			}

			// if the task status is set to "Not Started", then change to "In Progress"
			if (taskModel.TrackingDescriptionKey == 1000)
			{
				taskModel.TrackingDescriptionKey = 997;
			}

			// if there is not an open date on the project, use today
			if (!projectModel.ActualStartDate.HasValue)
			{
				projectModel.ActualStartDate = today;
			}

			_StartedDropDownCalendar.Value = today;

			// if the project status is not started change to In Progress
			if (projectModel.TrackingDescriptionKey == 1000)
			{
				projectModel.TrackingDescriptionKey = 997;
				_trackingDropDownList.Key = 997;
			}
		}

		/// <summary>
		/// Tries each source in turn. First, the error text on the first task row with errors goes
		/// into a message box. Next, if the dataset has errors, the error provider marks the bound
		/// project controls. If neither gives an error, the first error in the facade is shown, or
		/// a generic unable-to-save prompt when there is none.
		/// </summary>
		private void HandleSaveErrors(DataRow currentProjectRow)
		{
			bool foundErrors = false;

			DataRow[] taskTableErrors = _projectSetupFacade.TaskTable.GetErrors();
			if (taskTableErrors.Length != 0 && taskTableErrors[0].RowError.Length > 0)
			{
				MessageBox.Show(GlossaryTerms.Instance.Translate(taskTableErrors[0].RowError), BrandManager.GetProductName(Formatter.CurrentUICulture));
				foundErrors = true;
			}
			else if (currentProjectRow.Table.DataSet.HasErrors)
			{
				errorProvider.UpdateBinding();
				foundErrors = errorProvider.CheckForErrors(_projectTableLayoutPanel);
			}

			if (!foundErrors)
			{
				string errors = DataSetTools.GetFirstError(_projectSetupFacade);
				if (errors.Length == 0) { errors = ControlStrings.SetupView_UnableToSavePrompt; }
				MessageBox.Show(this, GlossaryTerms.Instance.Translate(errors), BrandManager.GetProductName(Formatter.CurrentUICulture));
			}
		}

		/// <summary>
		/// When toggle is true and a staff is set, adds two conditions joined by Or: equal to that
		/// staff, or DBNull. Any other case removes every condition tagged TIME_ENTRY_FILTER from
		/// the staff and tracking columns. The wait cursor stays on while the grid refilters.
		/// </summary>
		private void ToggleStaffKeyFilter(bool toggle)
		{
			using (new TemporaryWaitCursor())
			{
				if (toggle && _staffKey.HasValue)
				{
					_manageTaskGrid.DisplayLayout.Bands["Task"].ColumnFilters[TaskEntity.StaffKey].FilterConditions.Add(FilterComparisionOperator.Equals, _staffKey.Value).Tag = TIME_ENTRY_FILTER;
					_manageTaskGrid.DisplayLayout.Bands["Task"].ColumnFilters[TaskEntity.StaffKey].FilterConditions.Add(FilterComparisionOperator.Equals, DBNull.Value).Tag = TIME_ENTRY_FILTER;
					_manageTaskGrid.DisplayLayout.Bands["Task"].ColumnFilters[TaskEntity.StaffKey].LogicalOperator = FilterLogicalOperator.Or;
				}
				else
				{
					foreach (UltraGridColumn column in _manageTaskGrid.DisplayLayout.Bands["Task"].Columns)
					{
						if (column.Key == TaskEntity.StaffKey || column.Key == TaskEntity.TrackingDescriptionKey)
						{
							FilterConditionsCollection conditions = _manageTaskGrid.DisplayLayout.Bands["Task"].ColumnFilters[column.Key].FilterConditions;
							// The loop runs backwards, so removing a condition does not shift the
							// ones still to be checked.
							for (int i = conditions.Count - 1; i >= 0; --i)
							{
								FilterCondition condition = conditions[i];
								if ((string)condition.Tag == TIME_ENTRY_FILTER)
								{ conditions.Remove(condition); }
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs each time the grid builds its layout. It fixes positions 0 to 10 for the listed
		/// columns and shows them; other columns keep their hidden state. It then sets single
		/// whole-row selection with add-new allowed, and selects the task again because the rows
		/// were rebuilt.
		/// </summary>
		private void _manageTaskGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			_manageTaskGrid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;

			UltraGridBand band = e.Layout.Bands["Task"];
			foreach (UltraGridColumn column in band.Columns)
			{
				if (column.Key == TaskEntity.CompletionOrder)
				{
					column.Header.VisiblePosition = 0;
					column.Width = 50;
					column.Hidden = false;
				}
				else if (column.Key == TaskEntity.ActivityActivityId)
				{
					column.Header.VisiblePosition = 1;
					column.Hidden = false;
				}
				else if (column.Key == TaskEntity.ActivityDescription)
				{
					column.Header.VisiblePosition = 2;
					column.Hidden = false;
				}
				else if (column.Key == TaskEntity.TrackingDescriptionDescription)
				{
					column.Header.VisiblePosition = 3;
					column.Hidden = false;
				}
				else if (column.Key == TaskEntity.BudgetedHours)
				{
					column.Header.VisiblePosition = 4;
					column.Width = 50;
					column.Hidden = false;
				}

				else if (column.Key == TaskEntity.ActualStartDate)
				{
					column.Header.VisiblePosition = 5;
					column.Hidden = false;
				}
				else if (column.Key == TaskEntity.ActualCompleteDate)
				{
					column.Header.VisiblePosition = 6;
					column.Hidden = false;
				}
				else if (column.Key == TaskEntity.Comments)
				{
					column.Header.VisiblePosition = 7;
					column.Hidden = false;
				}
				else if (column.Key == TaskEntity.AssignedStaffList)
				{
					column.Header.VisiblePosition = 8;
					column.Hidden = false;
				}
				else if (column.Key == "Is_Work_Queue")
				{
					column.Header.VisiblePosition = 9;
					column.Width = 90;//done to make header captions visible with current ULTRAGRID version
					column.Hidden = false;
				}
				else if (column.Key == "Staff_Qualification")
				{
					column.Header.VisiblePosition = 10;
					column.Width = 105;//done to make header captions visible with current ULTRAGRID version
					column.Hidden = false;
				}
			}

			e.Layout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;

			e.Layout.Appearance.BackColor = SystemColors.Control;
			band.Override.CellClickAction = CellClickAction.RowSelect;
			band.Override.SelectTypeRow = SelectType.Single;
			band.Override.AllowAddNew = AllowAddNew.Yes;

			_manageTaskGrid.EmulateExplorer = false;

			RefreshActiveTaskRow();
		}

		/// <summary>
		/// The OK button has no DialogResult, so the form closes only when UpdateDatasource sets
		/// one.
		/// </summary>
		private void OKButton_Click(object sender, EventArgs e)
		{
			UpdateDatasource();
		}

		/// <summary>
		/// Ignored while the form is hidden, so changes made during binding do not trigger a
		/// reread. BeginInvoke defers the reread until the current event has finished.
		/// </summary>
		private void _extensionDropDownList_ValueChanged(object sender, EventArgs e)
		{
			if (Visible)
			{ BeginInvoke(new MethodInvoker(FillDateFields)); }
		}

		/// <summary>
		/// Unlike ValueChanged, this always posts the reread, hidden or not.
		/// </summary>
		private void _extensionDropDownList_ExtensionDueDateChanged(object sender, EventArgs e)
		{
			BeginInvoke(new MethodInvoker(FillDateFields));
		}

		/// <summary>
		/// A difference between the selected extension's due date and the model's current due date
		/// means the user edited the date. Extension number 0 asks whether the original due date
		/// changes too; other extensions use the general due-date dialog. Cancelling in either
		/// dialog puts back the extension's date through a deferred model reset. Otherwise the
		/// change is applied, both date controls are reread, and any project row error is shown.
		/// </summary>
		private void _currentDueDateDropDownCalendar_Validated(object sender, EventArgs e)
		{
			if (Visible)
			{
				if (_extensionDropDownList.SelectedRow != null)
				{
					// The as cast gives null when the cell holds DBNull.
					DateTime? currentExtensionDueDate = _extensionDropDownList.SelectedRow.Cells[ProjectExtensionEntity.DueDate].Value as DateTime?;
					DateTime? currentProjectDueDate = _projectModel.CurrentDueDate;
					// Nullable Equals treats two nulls as equal, so a project and an extension
					// with no due date at all need no action.
					if (!currentExtensionDueDate.Equals(currentProjectDueDate))
					{
						bool? changeOriginalDueDate = false;
						if (_projectModel.ExtensionNumber.Equals(0))
						{
							// only ask if changing the original Due Date on the project
							changeOriginalDueDate = ProjectTargetDatesDialogs.CheckShowOriginalDueDateChangedDialog(this, _projectModel.DataSourceRow.Table.DataSet, true);
							if (changeOriginalDueDate == null) // user canceled
							{
								BeginInvoke((Action)(() =>
								{
									//Reset the date
									_projectModel.CurrentDueDate = currentExtensionDueDate;
									RefreshBinding(_currentDueDateDropDownCalendar.DataBindings);
								}));
								return;
							}
						}
						else if (!ProjectTargetDatesDialogs.CheckShowDueDateChangedDialog(this, _projectModel, null, true))
						{
							// user canceled
							BeginInvoke((Action)(() =>
							{
								//Reset the date
								_projectModel.CurrentDueDate = currentExtensionDueDate;
								RefreshBinding(_currentDueDateDropDownCalendar.DataBindings);
							}));
							return;
						}
						// changeOriginalDueDate is still false when the extension number is not 0,
						// because only the extension-0 path can change it.
						_projectModel.CurrentDueDateChanged(dataService, changeOriginalDueDate.Value);
						BeginInvoke(new MethodInvoker(FillDateFields));

						if (_projectModel.DataSourceRow.RowError.Length > 0)
						{ MessageBox.Show(this, GlossaryTerms.Instance.Translate(_projectModel.DataSourceRow.RowError), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK); }
					}
				}
			}
		}

		/// <summary>
		/// Checked means show all, so the staff filter is removed; unchecked adds it. The new state
		/// is saved each time.
		/// </summary>
		private void showAllTasksCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			ToggleStaffKeyFilter(!showAllTasksCheckBox.Checked);
			_stringSettings.SetBoolean(ShowAllTasksSettingsKey, showAllTasksCheckBox.Checked);
		}

		/// <summary>
		/// GetRowAtVisibleIndex(0) is null when every row is filtered out or there are none, and
		/// focus then goes to the priority list. Otherwise the grid gets focus, and the first row
		/// is made active, not selected, if nothing is selected.
		/// </summary>
		private void _manageTaskGrid_VisibleChanged(object sender, EventArgs e)
		{
			UltraGridRow firstRow = _manageTaskGrid.Rows.GetRowAtVisibleIndex(0);
			if (Visible)
			{
				if (firstRow != null)
				{
					_manageTaskGrid.Focus();
					if (_manageTaskGrid.Selected.Rows.Count == 0)
					{
						firstRow.Activated = true;
					}
				}
				else { _priorityDropDownList.Focus(); }
			}
		}

		/// <summary>
		/// Clearing TaskKey also clears the grid selection through RefreshActiveTaskRow.
		/// </summary>
		private void _manageTaskGrid_AfterRowsDeleted(object sender, EventArgs e)
		{
			TaskKey = null;
		}

		/// <summary>
		/// Hits on column headers and on empty space are ignored.
		/// </summary>
		private void _manageTaskGrid_MouseDown(object sender, MouseEventArgs e)
		{
			Infragistics.Win.UIElement element = _manageTaskGrid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
			if (element != null && element.GetContext(typeof(Infragistics.Win.UltraWinGrid.ColumnHeader)) == null)
			{
				UltraGridRow row = element.GetContext(typeof(UltraGridRow)) as UltraGridRow;
				if (row != null)
				{
					// A right-click on an unselected row selects it. A right-click on a selected
					// row keeps it selected. Any other button toggles the row. Only single clicks
					// count, so a double-click does not toggle twice.
					if ((e.Button == MouseButtons.Right && !row.Selected || e.Button != MouseButtons.Right))
					{
						if (e.Clicks == 1)
						{
							SelectedRow(row, !row.Selected);
						}
					}
				}
			}
		}

		/// <summary>
		/// Lets SelectedRowHandler be queued through BeginInvoke with its two arguments.
		/// </summary>
		private delegate void SelectedRowDelegate(UltraGridRow row, bool selected);

		/// <summary>
		/// The flag stays raised while row.Selected changes, so the grid's select-change handlers
		/// accept the change. Deselecting clears both keys directly.
		/// </summary>
		private void SelectedRowHandler(UltraGridRow row, bool selected)
		{
			_allowRowSelect = true;
			row.Selected = selected;
			if (!selected)
			{
				_taskKEY = null;
				_activityKEY = null;
			}

			_allowRowSelect = false;
		}

		/// <summary>
		/// Queued with BeginInvoke so the selection changes after the grid has finished its own
		/// mouse or key handling.
		/// </summary>
		private void SelectedRow(UltraGridRow row, bool selected)
		{
			SelectedRowDelegate cd = SelectedRowHandler;
			BeginInvoke(cd, new object[] { row, selected });
		}

		/// <summary>
		/// Only changes that add rows are cancelled; deselecting passes through without the flag.
		/// </summary>
		private void _manageTaskGrid_BeforeSelectChange(object sender, BeforeSelectChangeEventArgs e)
		{
			if (e.NewSelections.Rows.Count > 0 && !_allowRowSelect)
				e.Cancel = true;
		}

		/// <summary>
		/// The task key is read from the first selected row. The activity key is set only when its
		/// cell holds an int.
		/// </summary>
		private void _manageTaskGrid_AfterSelectChange(object sender, AfterSelectChangeEventArgs e)
		{
			if (_manageTaskGrid.Selected.Rows.Count > 0 && _allowRowSelect)
			{
				UltraGridRow row = _manageTaskGrid.Selected.Rows[0];
				_taskKEY = (int)row.Cells[TaskEntity.TaskKey].Value;
				if (row.Cells[TaskEntity.ActivityKey].Value is int)
				{
					_activityKEY = (int)row.Cells[TaskEntity.ActivityKey].Value;
				}
			}
			else
			{
				_taskKEY = null;
				_activityKEY = null;
			}
		}

		/// <summary>
		/// Space toggles the active row, unless it is filtered out. Marking the key handled stops
		/// the grid from also acting on it.
		/// </summary>
		private void _manageTaskGrid_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyData == Keys.Space)
			{
				UltraGridRow row = _manageTaskGrid.ActiveRow;
				if (row != null && !row.IsFilteredOut)
				{
					SelectedRow(row, !row.Selected);
					e.Handled = true;
				}
			}
		}

		/// <summary>
		/// The finally block ends the update even if the undo throws, so the grid does not stay
		/// frozen.
		/// </summary>
		private void _manageTaskGrid_Undo(object sender, CancelEventArgs e)
		{
			_manageTaskGrid.BeginUpdate();
			try
			{
				_projectSetupFacade.Undo();

			}
			finally
			{ _manageTaskGrid.EndUpdate(); }
		}

		/// <summary>
		/// The sender must be a TaskSetupScreen, because the cast throws for any other type. It
		/// builds a copy of the facade's schema, merges in the facade's data and then the screen's
		/// local edits, and checks target dates on a temporary model, which is then disposed. If
		/// the check passes and there are changes, the copy is merged back into the screen's data.
		/// Incoming values overwrite existing ones, and missing schema is added.
		/// </summary>
		private void _manageTaskGrid_Saving(object sender, CancelEventArgs e)
		{
			if (_projectKEY.HasValue)
			{
				TaskSetupScreen taskSetupScreen = (TaskSetupScreen)sender;
				DataSet tempDataSet = _projectSetupFacade.Clone();
				tempDataSet.Merge(_projectSetupFacade);
				tempDataSet.Merge(taskSetupScreen.LocalDataSource);
				DataRow projectRow = tempDataSet.Tables["Project"].Rows.Find(_projectKEY);
				ProjectModel projectModel = new ProjectModel(dataService) { DataSourceRow = projectRow };
				using (projectModel)
				{
					e.Cancel = !ProjectTargetDatesDialogs.CheckForConflictingTargetDates(taskSetupScreen, projectModel);
				}

				if (!e.Cancel && tempDataSet.HasChanges())
				{
					taskSetupScreen.LocalDataSource.Merge(tempDataSet, false, MissingSchemaAction.Add);
				}
			}
		}

		/// <summary>
		/// On failure, a message is shown only when the first task row with errors is a deleted row
		/// with error text, and the save is cancelled in every failure case. On success, the data
		/// is reloaded through RefreshData.
		/// </summary>
		private void _manageTaskGrid_Save(object sender, CancelEventArgs e)
		{
			if (!_projectSetupFacade.Save())
			{
				// Retrieve the rows that were not saved.
				DataRow[] errorTableRows = _projectSetupFacade.TaskTable.GetErrors();

				if (errorTableRows.Length > 0)
				{
					DataRow row = errorTableRows[0]; // error is on first row
					if (row.RowState == DataRowState.Deleted)
					{
						if (row.RowError.Length > 0)
						{ MessageBox.Show(this, GlossaryTerms.Instance.Translate(row.RowError), BrandManager.GetProductName(Formatter.CurrentUICulture)); }
					}
				}
				e.Cancel = true;
			}
			else
			{ RefreshData(); }
		}

		#endregion

		#region Disposal Code

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Disposes the facade assigned through DataSource along with the grid and model, so
		/// callers must not use that facade after this form is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
				_projectSetupFacade.Dispose();
				_manageTaskGrid.Dispose(); 

				if (_projectModel != null)
				{ _projectModel.Dispose(); }
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Builds the layout. The outer table has five rows: the update label, the project table,
		/// the direction label beside the Show all check box, the grid, and the buttons. The
		/// calendars' starting dates are replaced once bindings are added. Cancel closes the form
		/// through its DialogResult.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			this._directionLabel = new TelveTro.Common.Controls.CaptionLabel();
			this.showAllTasksCheckBox = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
			this.errorProvider = new PracticeErrorProvider();
			this.informationLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._CompletedDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
			this._StartedDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
			this._originalDueDateDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
			this._currentDueDateDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
			this._trackingDropDownList = new TelveTro.Practice.Controls.Grid.TrackingDescriptionSearchTextBox();
			this._priorityDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
			this._ActualDatesHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._DueDatesHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._CompletedDateLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._StartedDateLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._OriginalDateLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._CurrentDateLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._TrackingLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._PriorityLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._ProjectLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._ClientIDLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._numberLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._ProjectInformationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this.label1 = new TelveTro.Common.Controls.CaptionLabel();
			this._projectTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._extensionLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._extensionDropDownList = new TelveTro.Practice.Presentation.Setup.ProjectExtensionDropDownList();
			this._ProjectNumberLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._ClientIDTextLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._ProjectDescriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._buttonFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.cancelButton = new System.Windows.Forms.Button();
			this.OKButton = new System.Windows.Forms.Button();
			this._outerTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._manageTaskGrid = new TelveTro.Practice.Presentation.Setup.ManageProjects.ManageTasksGrid();
			((System.ComponentModel.ISupportInitialize)(this.showAllTasksCheckBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._CompletedDropDownCalendar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._StartedDropDownCalendar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._originalDueDateDropDownCalendar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._currentDueDateDropDownCalendar)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._trackingDropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._priorityDropDownList)).BeginInit();
			this._projectTableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._extensionDropDownList)).BeginInit();
			this._buttonFlowLayoutPanel.SuspendLayout();
			this._outerTableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._manageTaskGrid)).BeginInit();
			this.SuspendLayout();
			// 
			// _directionLabel
			// 
			this._directionLabel.AutoSize = true;
			this._directionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._directionLabel.Location = new System.Drawing.Point(7, 232);
			this._directionLabel.Name = "_directionLabel";
			this._directionLabel.Size = new System.Drawing.Size(308, 32);
			this._directionLabel.TabIndex = 3;
			// 
			// showAllTasksCheckBox
			// 
			this.showAllTasksCheckBox.Anchor = System.Windows.Forms.AnchorStyles.Right;
			this.showAllTasksCheckBox.AutoSize = true;
			this.showAllTasksCheckBox.Checked = true;
			this.showAllTasksCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.showAllTasksCheckBox.Location = new System.Drawing.Point(487, 239);
			this.showAllTasksCheckBox.Name = "showAllTasksCheckBox";
			this.showAllTasksCheckBox.Size = new System.Drawing.Size(142, 17);
			this.showAllTasksCheckBox.TabIndex = 9;
			this.showAllTasksCheckBox.CheckedChanged += new System.EventHandler(this.showAllTasksCheckBox_CheckedChanged);
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			// 
			// informationLabel
			// 
			this._projectTableLayoutPanel.SetColumnSpan(this.informationLabel, 4);
			this.informationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.informationLabel.Location = new System.Drawing.Point(3, 112);
			this.informationLabel.Name = "informationLabel";
			this.informationLabel.Size = new System.Drawing.Size(207, 28);
			this.informationLabel.TabIndex = 60;
			// 
			// _CompletedDropDownCalendar
			// 
			this._CompletedDropDownCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
			this._CompletedDropDownCalendar.Location = new System.Drawing.Point(342, 59);
			this._CompletedDropDownCalendar.Name = "_CompletedDropDownCalendar";
			this._CompletedDropDownCalendar.NonAutoSizeHeight = 21;
			this._CompletedDropDownCalendar.Size = new System.Drawing.Size(80, 22);
			this._CompletedDropDownCalendar.TabIndex = 6;
			this._CompletedDropDownCalendar.Value = null;
			this._CompletedDropDownCalendar.BeforeDropDown += new System.ComponentModel.CancelEventHandler(this._CompletedDropDownCalendar_BeforeDropDown);
			// 
			// _StartedDropDownCalendar
			// 
			this._StartedDropDownCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
			this._StartedDropDownCalendar.Location = new System.Drawing.Point(342, 31);
			this._StartedDropDownCalendar.Name = "_StartedDropDownCalendar";
			this._StartedDropDownCalendar.NonAutoSizeHeight = 21;
			this._StartedDropDownCalendar.Size = new System.Drawing.Size(80, 22);
			this._StartedDropDownCalendar.TabIndex = 5;
			this._StartedDropDownCalendar.Value = new System.DateTime(2004, 3, 18, 0, 0, 0, 0);
			this._StartedDropDownCalendar.BeforeDropDown += new System.ComponentModel.CancelEventHandler(this._StartedDropDownCalendar_BeforeDropDown);
			// 
			// _originalDueDateDropDownCalendar
			// 
			appearance7.BackColorDisabled = System.Drawing.SystemColors.ControlLightLight;
			appearance7.BackColorDisabled2 = System.Drawing.SystemColors.ControlLightLight;
			this._originalDueDateDropDownCalendar.Appearance = appearance7;
			this._originalDueDateDropDownCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
			this._originalDueDateDropDownCalendar.Location = new System.Drawing.Point(539, 171);
			this._originalDueDateDropDownCalendar.Name = "_originalDueDateDropDownCalendar";
			this._originalDueDateDropDownCalendar.NonAutoSizeHeight = 21;
			this._originalDueDateDropDownCalendar.ReadOnly = true;
			this._originalDueDateDropDownCalendar.Size = new System.Drawing.Size(80, 22);
			this._originalDueDateDropDownCalendar.TabIndex = 9;
			this._originalDueDateDropDownCalendar.TabStop = false;
			this._originalDueDateDropDownCalendar.Value = new System.DateTime(2004, 3, 18, 0, 0, 0, 0);
			// 
			// _currentDueDateDropDownCalendar
			// 
			this._currentDueDateDropDownCalendar.AllowNull = false;
			this._currentDueDateDropDownCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
			this._currentDueDateDropDownCalendar.Location = new System.Drawing.Point(342, 171);
			this._currentDueDateDropDownCalendar.Name = "_currentDueDateDropDownCalendar";
			this._currentDueDateDropDownCalendar.NonAutoSizeHeight = 26;
			this._currentDueDateDropDownCalendar.Size = new System.Drawing.Size(80, 22);
			this._currentDueDateDropDownCalendar.TabIndex = 8;
			this._currentDueDateDropDownCalendar.Value = new System.DateTime(2004, 3, 18, 0, 0, 0, 0);
			// 
			// _trackingDropDownList
			// 
			this._trackingDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._trackingDropDownList.Location = new System.Drawing.Point(94, 171);
			this._trackingDropDownList.Name = "_trackingDropDownList";
			this._trackingDropDownList.Size = new System.Drawing.Size(108, 21);
			this._trackingDropDownList.TabIndex = 4;
			// 
			// _priorityDropDownList
			// 
			this._priorityDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
			this._priorityDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._priorityDropDownList.Location = new System.Drawing.Point(94, 143);
			this._priorityDropDownList.Name = "_priorityDropDownList";
			this._priorityDropDownList.Size = new System.Drawing.Size(108, 22);
			this._priorityDropDownList.TabIndex = 3;
			// 
			// _ActualDatesHeaderLabel
			// 
			this._projectTableLayoutPanel.SetColumnSpan(this._ActualDatesHeaderLabel, 7);
			this._ActualDatesHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ActualDatesHeaderLabel.Location = new System.Drawing.Point(216, 0);
			this._ActualDatesHeaderLabel.Name = "_ActualDatesHeaderLabel";
			this._ActualDatesHeaderLabel.Size = new System.Drawing.Size(417, 28);
			this._ActualDatesHeaderLabel.TabIndex = 49;
			// 
			// _DueDatesHeaderLabel
			// 
			this._projectTableLayoutPanel.SetColumnSpan(this._DueDatesHeaderLabel, 7);
			this._DueDatesHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._DueDatesHeaderLabel.Location = new System.Drawing.Point(216, 112);
			this._DueDatesHeaderLabel.Name = "_DueDatesHeaderLabel";
			this._DueDatesHeaderLabel.Size = new System.Drawing.Size(417, 28);
			this._DueDatesHeaderLabel.TabIndex = 48;
			// 
			// _CompletedDateLabel
			// 
			this._CompletedDateLabel.AutoSize = true;
			this._CompletedDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._CompletedDateLabel.Location = new System.Drawing.Point(224, 56);
			this._CompletedDateLabel.Name = "_CompletedDateLabel";
			this._CompletedDateLabel.Size = new System.Drawing.Size(112, 28);
			this._CompletedDateLabel.TabIndex = 47;
			// 
			// _StartedDateLabel
			// 
			this._StartedDateLabel.AutoSize = true;
			this._StartedDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._StartedDateLabel.Location = new System.Drawing.Point(224, 28);
			this._StartedDateLabel.Name = "_StartedDateLabel";
			this._StartedDateLabel.Size = new System.Drawing.Size(112, 28);
			this._StartedDateLabel.TabIndex = 46;
			// 
			// _OriginalDateLabel
			// 
			this._OriginalDateLabel.AutoSize = true;
			this._OriginalDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._OriginalDateLabel.Location = new System.Drawing.Point(436, 168);
			this._OriginalDateLabel.Name = "_OriginalDateLabel";
			this._OriginalDateLabel.Size = new System.Drawing.Size(97, 28);
			this._OriginalDateLabel.TabIndex = 45;
			// 
			// _CurrentDateLabel
			// 
			this._CurrentDateLabel.AutoSize = true;
			this._CurrentDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._CurrentDateLabel.Location = new System.Drawing.Point(224, 168);
			this._CurrentDateLabel.Name = "_CurrentDateLabel";
			this._CurrentDateLabel.Size = new System.Drawing.Size(112, 28);
			this._CurrentDateLabel.TabIndex = 44;
			// 
			// _TrackingLabel
			// 
			this._TrackingLabel.AutoSize = true;
			this._TrackingLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._TrackingLabel.Location = new System.Drawing.Point(7, 168);
			this._TrackingLabel.Name = "_TrackingLabel";
			this._TrackingLabel.Size = new System.Drawing.Size(81, 28);
			this._TrackingLabel.TabIndex = 43;
			// 
			// _PriorityLabel
			// 
			this._PriorityLabel.AutoSize = true;
			this._PriorityLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._PriorityLabel.Location = new System.Drawing.Point(7, 140);
			this._PriorityLabel.Name = "_PriorityLabel";
			this._PriorityLabel.Size = new System.Drawing.Size(81, 28);
			this._PriorityLabel.TabIndex = 42;
			// 
			// _ProjectLabel
			// 
			this._ProjectLabel.AutoSize = true;
			this._ProjectLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ProjectLabel.Location = new System.Drawing.Point(7, 84);
			this._ProjectLabel.Name = "_ProjectLabel";
			this._ProjectLabel.Size = new System.Drawing.Size(81, 28);
			this._ProjectLabel.TabIndex = 41;
			// 
			// _ClientIDLabel
			// 
			this._ClientIDLabel.AutoSize = true;
			this._ClientIDLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ClientIDLabel.Location = new System.Drawing.Point(7, 56);
			this._ClientIDLabel.Name = "_ClientIDLabel";
			this._ClientIDLabel.Size = new System.Drawing.Size(81, 28);
			this._ClientIDLabel.TabIndex = 40;
			// 
			// _numberLabel
			// 
			this._numberLabel.AutoSize = true;
			this._numberLabel.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this._numberLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._numberLabel.Location = new System.Drawing.Point(7, 28);
			this._numberLabel.Name = "_numberLabel";
			this._numberLabel.Size = new System.Drawing.Size(81, 28);
			this._numberLabel.TabIndex = 39;
			// 
			// _ProjectInformationHeaderLabel
			// 
			this._ProjectInformationHeaderLabel.AutoSize = true;
			this._projectTableLayoutPanel.SetColumnSpan(this._ProjectInformationHeaderLabel, 4);
			this._ProjectInformationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ProjectInformationHeaderLabel.ForeColor = System.Drawing.Color.FromArgb(0, 70, 213);
			this._ProjectInformationHeaderLabel.Location = new System.Drawing.Point(3, 0);
			this._ProjectInformationHeaderLabel.Name = "_ProjectInformationHeaderLabel";
			this._ProjectInformationHeaderLabel.Size = new System.Drawing.Size(207, 28);
			this._ProjectInformationHeaderLabel.TabIndex = 38;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this._outerTableLayoutPanel.SetColumnSpan(this.label1, 3);
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Location = new System.Drawing.Point(3, 0);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(626, 32);
			this.label1.TabIndex = 39;
			// 
			// _projectTableLayoutPanel
			// 
			this._projectTableLayoutPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this._projectTableLayoutPanel.ColumnCount = 11;
			this._outerTableLayoutPanel.SetColumnSpan(this._projectTableLayoutPanel, 4);
			this._projectTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
			this._projectTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._projectTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
			this._projectTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._projectTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._projectTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._projectTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this._projectTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._projectTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._projectTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
			this._projectTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			this._projectTableLayoutPanel.Controls.Add(this._CompletedDropDownCalendar, 6, 2);
			this._projectTableLayoutPanel.Controls.Add(this.informationLabel, 0, 4);
			this._projectTableLayoutPanel.Controls.Add(this._StartedDropDownCalendar, 6, 1);
			this._projectTableLayoutPanel.Controls.Add(this._DueDatesHeaderLabel, 4, 4);
			this._projectTableLayoutPanel.Controls.Add(this._ProjectInformationHeaderLabel, 0, 0);
			this._projectTableLayoutPanel.Controls.Add(this._numberLabel, 1, 1);
			this._projectTableLayoutPanel.Controls.Add(this._ActualDatesHeaderLabel, 4, 0);
			this._projectTableLayoutPanel.Controls.Add(this._CompletedDateLabel, 5, 2);
			this._projectTableLayoutPanel.Controls.Add(this._trackingDropDownList, 2, 6);
			this._projectTableLayoutPanel.Controls.Add(this._StartedDateLabel, 5, 1);
			this._projectTableLayoutPanel.Controls.Add(this._priorityDropDownList, 2, 5);
			this._projectTableLayoutPanel.Controls.Add(this._ClientIDLabel, 1, 2);
			this._projectTableLayoutPanel.Controls.Add(this._ProjectLabel, 1, 3);
			this._projectTableLayoutPanel.Controls.Add(this._PriorityLabel, 1, 5);
			this._projectTableLayoutPanel.Controls.Add(this._TrackingLabel, 1, 6);
			this._projectTableLayoutPanel.Controls.Add(this._CurrentDateLabel, 5, 6);
			this._projectTableLayoutPanel.Controls.Add(this._extensionLabel, 5, 5);
			this._projectTableLayoutPanel.Controls.Add(this._currentDueDateDropDownCalendar, 6, 6);
			this._projectTableLayoutPanel.Controls.Add(this._extensionDropDownList, 6, 5);
			this._projectTableLayoutPanel.Controls.Add(this._originalDueDateDropDownCalendar, 9, 6);
			this._projectTableLayoutPanel.Controls.Add(this._OriginalDateLabel, 8, 6);
			this._projectTableLayoutPanel.Controls.Add(this._ProjectNumberLabel, 2, 1);
			this._projectTableLayoutPanel.Controls.Add(this._ClientIDTextLabel, 2, 2);
			this._projectTableLayoutPanel.Controls.Add(this._ProjectDescriptionLabel, 2, 3);
			this._projectTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._projectTableLayoutPanel.Location = new System.Drawing.Point(0, 32);
			this._projectTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this._projectTableLayoutPanel.Name = "_projectTableLayoutPanel";
			this._projectTableLayoutPanel.RowCount = 8;
			this._projectTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._projectTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._projectTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._projectTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._projectTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._projectTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._projectTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._projectTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this._projectTableLayoutPanel.Size = new System.Drawing.Size(636, 200);
			this._projectTableLayoutPanel.TabIndex = 2;
			// 
			// _extensionLabel
			// 
			this._extensionLabel.AutoSize = true;
			this._extensionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._extensionLabel.Location = new System.Drawing.Point(224, 140);
			this._extensionLabel.Name = "_extensionLabel";
			this._extensionLabel.Size = new System.Drawing.Size(112, 28);
			this._extensionLabel.TabIndex = 61;
			// 
			// _extensionDropDownList
			// 
			this._extensionDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
			this._extensionDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
			this._extensionDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
			this._extensionDropDownList.Location = new System.Drawing.Point(342, 143);
			this._extensionDropDownList.Name = "_extensionDropDownList";
			this._extensionDropDownList.ProjectModel = null;
			this._extensionDropDownList.Size = new System.Drawing.Size(80, 22);
			this._extensionDropDownList.TabIndex = 7;
			// 
			// _ProjectNumberLabel
			// 
			this._ProjectNumberLabel.AddColon = false;
			this._ProjectNumberLabel.AutoSize = true;
			this._ProjectNumberLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ProjectNumberLabel.Location = new System.Drawing.Point(94, 28);
			this._ProjectNumberLabel.Name = "_ProjectNumberLabel";
			this._ProjectNumberLabel.Size = new System.Drawing.Size(108, 28);
			this._ProjectNumberLabel.TabIndex = 0;
			// 
			// _ClientIDTextLabel
			// 
			this._ClientIDTextLabel.AddColon = false;
			this._ClientIDTextLabel.AutoSize = true;
			this._ClientIDTextLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ClientIDTextLabel.Location = new System.Drawing.Point(94, 56);
			this._ClientIDTextLabel.Name = "_ClientIDTextLabel";
			this._ClientIDTextLabel.Size = new System.Drawing.Size(108, 28);
			this._ClientIDTextLabel.TabIndex = 1;
			// 
			// _ProjectDescriptionLabel
			// 
			this._ProjectDescriptionLabel.AddColon = false;
			this._ProjectDescriptionLabel.AutoSize = true;
			this._ProjectDescriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ProjectDescriptionLabel.Location = new System.Drawing.Point(94, 84);
			this._ProjectDescriptionLabel.Name = "_ProjectDescriptionLabel";
			this._ProjectDescriptionLabel.Size = new System.Drawing.Size(108, 28);
			this._ProjectDescriptionLabel.TabIndex = 2;
			// 
			// _buttonFlowLayoutPanel
			// 
			this._buttonFlowLayoutPanel.AutoSize = true;
			this._buttonFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._outerTableLayoutPanel.SetColumnSpan(this._buttonFlowLayoutPanel, 2);
			this._buttonFlowLayoutPanel.Controls.Add(this.cancelButton);
			this._buttonFlowLayoutPanel.Controls.Add(this.OKButton);
			this._buttonFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._buttonFlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this._buttonFlowLayoutPanel.Location = new System.Drawing.Point(7, 493);
			this._buttonFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this._buttonFlowLayoutPanel.Name = "_buttonFlowLayoutPanel";
			this._buttonFlowLayoutPanel.Size = new System.Drawing.Size(625, 29);
			this._buttonFlowLayoutPanel.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.AutoSize = true;
			this.cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(547, 3);
			this.cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 1;
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// OKButton
			// 
			this.OKButton.AutoSize = true;
			this.OKButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.OKButton.Location = new System.Drawing.Point(466, 3);
			this.OKButton.MinimumSize = new System.Drawing.Size(75, 23);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(75, 23);
			this.OKButton.TabIndex = 0;
			this.OKButton.UseVisualStyleBackColor = true;
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// _outerTableLayoutPanel
			// 
			this._outerTableLayoutPanel.ColumnCount = 4;
			this._outerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
			this._outerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._outerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._outerTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
			this._outerTableLayoutPanel.Controls.Add(this.showAllTasksCheckBox, 2, 2);
			this._outerTableLayoutPanel.Controls.Add(this.label1, 0, 0);
			this._outerTableLayoutPanel.Controls.Add(this._projectTableLayoutPanel, 0, 1);
			this._outerTableLayoutPanel.Controls.Add(this._manageTaskGrid, 1, 3);
			this._outerTableLayoutPanel.Controls.Add(this._directionLabel, 1, 2);
			this._outerTableLayoutPanel.Controls.Add(this._buttonFlowLayoutPanel, 1, 4);
			this._outerTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._outerTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this._outerTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this._outerTableLayoutPanel.Name = "_outerTableLayoutPanel";
			this._outerTableLayoutPanel.RowCount = 5;
			this._outerTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._outerTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._outerTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._outerTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._outerTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._outerTableLayoutPanel.Size = new System.Drawing.Size(636, 525);
			this._outerTableLayoutPanel.TabIndex = 0;
			// 
			// _manageTaskGrid
			// 
			this._manageTaskGrid.CanEdit = true;
			this._outerTableLayoutPanel.SetColumnSpan(this._manageTaskGrid, 2);
			this._manageTaskGrid.DisplayLayout.MaxColScrollRegions = 1;
			this._manageTaskGrid.DisplayLayout.MaxRowScrollRegions = 1;
			this._manageTaskGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this._manageTaskGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._manageTaskGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._manageTaskGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			this._manageTaskGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this._manageTaskGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControlOnLastCell;
			this._manageTaskGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._manageTaskGrid.GridSettingsKey = null;
			this._manageTaskGrid.IsProjectManagement = false;
			this._manageTaskGrid.Location = new System.Drawing.Point(7, 267);
			this._manageTaskGrid.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this._manageTaskGrid.Name = "_manageTaskGrid";
			this._manageTaskGrid.Size = new System.Drawing.Size(622, 223);
			this._manageTaskGrid.TabIndex = 0;
			this._manageTaskGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._manageTaskGrid_InitializeLayout);
			this._manageTaskGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this._manageTaskGrid_AfterSelectChange);
			this._manageTaskGrid.BeforeSelectChange += new Infragistics.Win.UltraWinGrid.BeforeSelectChangeEventHandler(this._manageTaskGrid_BeforeSelectChange);
			this._manageTaskGrid.VisibleChanged += new System.EventHandler(this._manageTaskGrid_VisibleChanged);
			this._manageTaskGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this._manageTaskGrid_KeyDown);
			this._manageTaskGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this._manageTaskGrid_MouseDown);
			// 
			// TaskSelectionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(636, 525);
			this.Controls.Add(this._outerTableLayoutPanel);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(616, 544);
			this.Name = "TaskSelectionForm";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Controls.SetChildIndex(this._outerTableLayoutPanel, 0);
			((System.ComponentModel.ISupportInitialize)(this.showAllTasksCheckBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._CompletedDropDownCalendar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._StartedDropDownCalendar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._originalDueDateDropDownCalendar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._currentDueDateDropDownCalendar)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._trackingDropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._priorityDropDownList)).EndInit();
			this._projectTableLayoutPanel.ResumeLayout(false);
			this._projectTableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._extensionDropDownList)).EndInit();
			this._buttonFlowLayoutPanel.ResumeLayout(false);
			this._buttonFlowLayoutPanel.PerformLayout();
			this._outerTableLayoutPanel.ResumeLayout(false);
			this._outerTableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._manageTaskGrid)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
