/*
 * Hosts the setup form for a project record. It binds to a DataSet, creates new project rows along
 * with their schedule item and series rows, and keeps a ProjectModel in step with client,
 * engagement, template and budget choices. BindData must run before AddNewProject, because
 * AddNewProject reads the bound DataSet and table member. ClientKey, EngagementKey and ReadOnly
 * call their change handlers only when the new value differs, while ProjectKey calls its handler
 * on any non-null value. Control events feed back into warnings, budget recalculation and
 * percent-complete coloring, and static helpers check a ProjectModel's tasks and report problems
 * in message boxes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Controls.VariableText;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Datasharing;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Reports.Design;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using System.Data;
using TelveTro.Practice.Controls.Grid;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.Setup
{
	public partial class ProjectSetupScreen : ApplicationScreenBase
	{
		private readonly Image _remainingButtonImage = Images.Loader.LoadImage("CustomFormatStandardModified", ResourceLoader.ImageTypes.Default);

		/// <summary>
		/// Runtime-only work is guarded by ZenlelixEnvironment.InVisualStudio, so the designer can
		/// create the screen without a data service. At runtime, _dataService is assigned before
		/// InitializeComponent runs.
		/// </summary>
		public ProjectSetupScreen()
		{
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				_dataService = ServiceManager.CurrentDataService;
			}

			InitializeComponent();

			_projectNotesUltraTextEditor.AcceptsReturn = !UserPreferences.Instance.EnterAsTab;
			// Checked is set before the CheckedChanged handler is attached, so this initial value
			// does not start a budget recalculation.
			_calculateAmountUltraCheckEditor.Checked = true;
			_calculateAmountUltraCheckEditor.CheckedChanged += _calculateBudgetUltraCheckEditor_CheckedChanged;
			_receivedDateDropDownCalendar.Enter += ReceivedDateDropDownCalendar_Enter;
			_receivedDateDropDownCalendar.Validated += ReceivedDateDropDownCalendar_Validated;
			// Moves the key combo box off the visible area of the form while it stays a child
			// control.
			_keyComboBox.Left = -500;
			// The length limits come from the Project column descriptors, so typed text fits the
			// columns it is bound to.
			_descriptionUltraTextEditor.MaxLength = Project.DescriptionColumnDescriptor.MaxLength;
			_longDescriptionVariableTextEditorControl.MaxLength = Project.LongDescriptionColumnDescriptor.MaxLength;
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				// The reminder date stays read-only while the whole screen is read-only or the
				// reminder box is unchecked. For example, with ReadOnly false and the box
				// unchecked, the date is read-only.
				_reminderCheckBox.CheckedChanged += (_, __) =>
					{
						_reminderDateTimeControl.ReadOnly = ReadOnly ||
															!_reminderCheckBox.Checked;
					};
			}
			_assignmentView.Validated += _assignmentView_Validated;
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				// Applies the initial read-only state once. The ReadOnly setter calls
				// OnReadOnlyChanged only on a change, and _readOnly starts as false.
				OnReadOnlyChanged();

				// The budgeted amount menu reports an overridden value whenever automatic amount
				// calculation is switched off.
				_budgetedAmountContextMenu.ValueIsOverridden = () => !_calculateAmountUltraCheckEditor.Checked;
			}
			_assignedStaffControl.OnTheFlyStrings = new StaffOnTheFlyStrings();
		}

		private void _solutionControl_ExtensionEventChanged(object sender, EventArgs e)
		{
			CheckSolutionExtensionEventWarning();
		}

		private void _extensionDropDownList_ListChanged(object sender, Infragistics.Win.ValueListChangedEventArgs e)
		{
			CheckSolutionExtensionEventWarning();
		}

		/// <summary>
		/// Shows a warning on the solution's extension event list when an event is chosen but the
		/// current project row has at most one child row in FK_Project_Extension__Project.
		/// Otherwise an empty message clears the warning. Both the solution control and the
		/// extension list call this, so the warning follows changes on either side.
		/// </summary>
		private void CheckSolutionExtensionEventWarning()
		{
			if (!string.IsNullOrEmpty(_solutionControl.ExtensionEvent) &&
				_localCurrentDataRow.GetChildRows("FK_Project_Extension__Project").Length <= 1)
			{
				// Uses the glossary term so the warning text shows the configured name for an
				// extension.
				string extensionLabel = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Extension).Singular;

				_warningProvider.SetError(_solutionControl.ExtensionEventDropDownList,
						StringFormatter.Format(SetupStrings.ProjectSetupScreen_SolutionExtensionEventWarningToolTipText, extensionLabel),
						StringFormatter.Format(SetupStrings.ProjectSetupScreen_SolutionExtensionEventWarningToolTipTitle, extensionLabel));
			}
			else
			{
				_warningProvider.SetError(_solutionControl.ExtensionEventDropDownList, string.Empty);
			}
		}

		/// <summary>
		/// Recolors the percent-complete display after its editor's value has been validated.
		/// </summary>
		private void _percentCompletePercentEditor_Validated(object sender, EventArgs e)
		{
			UpdatePercentCompleteColor();
		}

		[Category("Action")]
		public event CancelEventHandler Save;

		[Category("Action")]
		public event CancelEventHandler Saving;

		[Category("Action")]
		public event CancelEventHandler TaskSave;

		/// <summary>
		/// Clears the model's task cache before forwarding, so TaskSave subscribers that read
		/// ProjectModel.Tasks see reloaded data.
		/// </summary>
		void _projectSetupTasksControl1_TaskSave(object sender, CancelEventArgs e)
		{
			_projectModel.ClearTasksCache();
			if (TaskSave != null)
			{
				TaskSave(sender, e);
			}
		}

		/// <summary>
		/// Subscriptions pass straight through to the tasks control; this screen keeps no handler
		/// list of its own.
		/// </summary>
		[Category("Action")]
		public event CancelEventHandler TaskUndo
		{
			add
			{
				_projectSetupTasksControl1.TaskUndo += value;
			}

			remove
			{
				_projectSetupTasksControl1.TaskUndo -= value;
			}
		}

		private object _projectKey;

		[DefaultValue(0)]
		[Browsable(false)]
		public object ProjectKey
		{
			get
			{
				return _projectKey;
			}

			// A null assignment is ignored, so the key cannot be cleared through this setter.
			// Every non-null value, even the current one, calls OnProjectKeyChanged.
			set
			{
				if (value != null)
				{
					_projectKey = value; // do not convert to int
					OnProjectKeyChanged();
				}
			}
		}

		private int? _clientKey;

		public object ClientKey
		{
			get
			{
				return _clientKey;
			}

			// Any value that is not a boxed int, such as a string or a long, becomes null. The
			// nullable comparison is by value, so setting 5 twice calls OnClientKeyChanged once,
			// and setting null after null does nothing.
			set
			{
				int? parsedKey = value as int?;
				if (parsedKey != _clientKey)
				{
					_clientKey = parsedKey;
					OnClientKeyChanged();
				}
			}
		}

		private object _engagementKey;

		public object EngagementKey
		{
			get
			{
				return _engagementKey;
			}

			// The value is dropped rather than kept for later, so callers have to set ClientKey
			// before EngagementKey.
			set
			{
				// Cannot set unless client is already set.
				if (_clientKey.HasValue && (value != _engagementKey))
				{
					_engagementKey = value; // do not convert to int
					OnEngagementKeyChanged();
				}
			}
		}

		private bool _readOnly;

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

		private DataSet _dataSource;

		[DefaultValue(null)]
		[Browsable(false)]
		public DataSet DataSource
		{
			// Returns the DataSet given to BindData, or null before BindData has been called.
			get
			{
				return _dataSource;
			}
		}

		private bool _finishedBinding;
		private System.ComponentModel.IContainer components;
		private readonly IDataService _dataService;
        /// <summary>
        /// Holds the project row created by the latest AddNewProject call.
        /// </summary>
        private DataRow _addedRow;
		private int? _originalEngagement;
		private int? _originalTrackingDescription;
		private ProjectSetupFacade _localDataSource;
		private ProjectModel _projectModel;

		public ProjectModel ProjectModel
		{
			get { return _projectModel; }
		}

		public bool LockTasksFromUserChanges
		{
			get;
			private set;
		}

		[DefaultValue(false)]
		public bool HideSchedulingButton
		{
			get;
			set;
		}

		private DataRow _localCurrentDataRow;
		private DateTime? _previousReceivedDate;
		private decimal? _previousBudgetedAmount;
		private bool _nullBudgetedAmount;
		private object _previousBudgetHours;
		private bool _loadedRemainingHoursEntries;
		private bool _loadedTaskRemainingHoursEntries;
		private object _previousRemainingHours;
		/// <summary>
		/// Cleared by AddNewProject, so a freshly added project does not count as changed by the
		/// user.
		/// </summary>
		private bool _userChangedProject;
		private int? _lastSelectedClientKey;
		private bool _hasEditPrivilege;
		private bool? _originalHasPermissions;

		/// <summary>
		/// Bind this control to the dataset.
		/// </summary>
		public void BindData(DataSet dataSource)
		{
			if (dataSource == null)
			{
				throw new ArgumentNullException("dataSource");
			}

			// Rebinding the same DataSet does nothing. A different DataSet replaces _dataSource
			// and resets the member name that AddNewProject uses to find its binding manager.
			if (!object.ReferenceEquals(_dataSource, dataSource))
			{
				_dataSource = dataSource;
				_dataMember = "Project";
			}
		}

		public object AddNewProject()
		{
			return AddNewProject(string.Empty);
		}

		/// <summary>
		/// Adds a project row through the binding manager, then a Schedule_Item row and a
		/// Schedule_Item_Series row with newly allocated keys. It links the project to the item and
		/// the item to the series. It then fills the ProjectModel from the current client and
		/// engagement with dirty tracking suspended, clears the dirty state, and last applies
		/// newItem as template text. It returns ProjectKey, which keeps its previous value if no
		/// current row exists after AddNew.
		/// </summary>
		public object AddNewProject(string newItem)
		{
			bool applyTemplateText = false;
			BindingManagerBase bindingManager = BindingContext[_dataSource, _dataMember];
			bindingManager.AddNew();
			// Position is negative when the binding manager has no current row; in that case no
			// rows or model changes are made.
			if (bindingManager.Position >= 0)
			{
				DataTable scheduleItemTable = _dataSource.Tables["Schedule_Item"];
				DataRow scheduleItemRow = scheduleItemTable.NewRow();
				int scheduleItemKey = _dataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);
				scheduleItemRow[(string)ScheduleItemEntity.ScheduleItemKey] = scheduleItemKey;
				scheduleItemRow[(string)ScheduleItemEntity.ScheduleItemTypeKey] = 1;
				scheduleItemRow[(string)ScheduleItemEntity.IsAllDayEvent] = true;
				scheduleItemTable.Rows.Add(scheduleItemRow);

				// The project row is taken from the binding manager's current DataRowView, so the
				// schedule item key lands on the row that AddNew created.
				_addedRow = ((DataRowView)bindingManager.Current).Row;
				_addedRow[(string)ProjectEntity.ScheduleItemKey] = scheduleItemKey;
				scheduleItemRow.SetField((string)ScheduleItemEntity.ClientKey, ClientKey as int?);
				scheduleItemRow.SetField((string)ScheduleItemEntity.EngagementKey, EngagementKey as int?);

				DataTable seriesTable = _dataSource.Tables["Schedule_Item_Series"];
				DataRow seriesRow = seriesTable.NewRow();
				int seriesKey = _dataService.AllocateUniqueIdentifier(ScheduleItemSeriesEntity.Instance);
				seriesRow[(string)ScheduleItemSeriesEntity.ScheduleItemSeriesKey] = seriesKey;
				seriesTable.Rows.Add(seriesRow);
				scheduleItemRow[(string)ScheduleItemEntity.ScheduleItemSeriesKey] = seriesKey;

				// Ending the edit commits the new project row before ProjectKey is set, which then
				// calls OnProjectKeyChanged with the committed key.
				bindingManager.EndCurrentEdit();
				SelectFirstControl();
				ProjectKey = _addedRow[(string)ProjectEntity.ProjectKey];

				try
				{
					// Suspending dirty tracking keeps the model changes below from marking the new
					// project as edited. The finally block turns tracking back on even if a step
					// throws.
					_localDataSource.IsDirtySuspended = true;

					DataTable clientTable = _dataSource.Tables["Client"];
					if (clientTable != null)
					{
						// When a Client table is present, the client row is looked up only if a
						// client key is set.
						DataRow clientRow = _clientKey.HasValue ? DataSetTools.FindRow(clientTable, "client_KEY", _clientKey.Value) : null;
						if (clientRow != null)
						{
							_projectModel.EngagementClientGalsaVelscription = clientRow["description"] as string;
						}
					}
					else
					{
						// Without a Client table, the description comes from whatever text the
						// client search box holds.
						_projectModel.EngagementClientGalsaVelscription = _clientSearchTextBox.Text;
					}

					// Both change handlers are called directly, so the keys set before the project
					// existed are now applied to it. With only a client key, only the client
					// handler runs.
					if (_engagementKey != null)
					{
						if (_clientKey.HasValue)
						{
							_projectModel.EngagementClientKey = _clientKey;
						}
						_projectModel.EngagementKey = _engagementKey as int?;
						OnClientKeyChanged();
						OnEngagementKeyChanged();
					}
					else if (_clientKey.HasValue)
					{
						_projectModel.EngagementClientKey = _clientKey;
						OnClientKeyChanged();
					}

					_projectModel.SolutionTypeName = "Other";
					// A newItem longer than the template list's MaxLength is stored as the
					// description. A shorter one is tried as template text after the dirty flag is
					// cleared. For example, with MaxLength 50, a 60-character newItem sets
					// Description. The empty string from the parameterless overload does neither.
					if (newItem.Length > 0)
					{
						if (newItem.Length > _projectTemplateDropDownList.MaxLength)
						{
							_projectModel.Description = newItem;
						}
						else
						{
							applyTemplateText = true;
						}
					}

					_projectModel.CreateProjectExtensions(_dataService, null, null, false, _localDataSource.Tables["Project_Extension"]);
				}
				finally
				{
					_localDataSource.IsDirtySuspended = false;
				}
			}

			// Runs even when no row was added, leaving the screen clean and the project marked as
			// not changed by the user.
			base.SetDirty(false);
			_userChangedProject = false;
			if (applyTemplateText)
			{
				// Text is set only if the list accepts it. The template handler runs only when the
				// list then holds an int value, so text that matches nothing applies no template.
				if (_projectTemplateDropDownList.IsValidText(newItem))
				{
					_projectTemplateDropDownList.Text = newItem;
				}
				if (_projectTemplateDropDownList.Value is int)
				{
					ProjectTemplateDropDownListChanged();
				}
			}
			return ProjectKey;
		}

		/// <summary>
		/// Works on the "Project" binding of _localDataSource, not on the DataSet from BindData,
		/// and does nothing while _localDataSource is null.
		/// </summary>
		public void CancelCurrentEdit()
		{
			if (_localDataSource != null)
			{
				BindingManagerBase bindingManager = BindingContext[_localDataSource, "Project"];
				bindingManager.CancelCurrentEdit();
			}
		}

		/// <summary>
		/// Uses the same binding as CancelCurrentEdit but commits the pending edits instead of
		/// discarding them.
		/// </summary>
		public void EndCurrentEdit()
		{
			if (_localDataSource != null)
			{
				BindingManagerBase bindingManager = BindingContext[_localDataSource, "Project"];
				bindingManager.EndCurrentEdit();
			}
		}

		/// <summary>
		/// Looks up the Client row by client_KEY through Project.GetRow, using the bound DataSet
		/// and the data service.
		/// </summary>
		public DataRow GetClientRow(object clientKey)
		{
			DataRow clientRow = Project.GetRow(_dataSource, false, _dataService, "Client", NameValuePair.Build("client_KEY", clientKey));
			return clientRow;
		}

		/// <summary>
		/// Reloads the project template, priority and department lists through the shared
		/// ListFacade, passing true to each LoadList call.
		/// </summary>
		public static void RefreshListData(DataSet dataSource)
		{
			ListFacade listFacade = ListFacade.Instance;
			listFacade.LoadList("Project_Template", true);
			listFacade.LoadList("Priority", true);
			listFacade.LoadList("Department", true);
		}

		/// <summary>
		/// Shows the model's tracking-description mismatch message in an information box when it is
		/// non-empty. The method returns nothing, so callers cannot tell whether a message was
		/// shown.
		/// </summary>
		public static void ValidateHasAtLeastOneOpenTask(IWin32Window owner, ProjectModel projectModel)
		{
			string errorMessage = projectModel.CheckTrackingDescriptionsMismatchError();
			if (!string.IsNullOrEmpty(errorMessage))
			{
				MessageBox.Show(owner, errorMessage, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
		}

		/// <summary>
		/// Returns false and shows a message at the first task whose TrackingDescriptionKey is not
		/// the int 1000. Because 1000.Equals compares a boxed value, only an int equal to 1000
		/// passes. A model with no tasks returns true.
		/// </summary>
		public static bool ValidateHasNoStartedTasks(IWin32Window owner, ProjectModel projectModel)
		{
			foreach (TaskModel task in projectModel.Tasks)
			{
				if (!1000.Equals(task.TrackingDescriptionKey))
				{
					string message = StringFormatter.Format(SetupStrings.ProjectSetupScreen_ProjectNotStartedTasksStartedErrorMessage,
						GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Extension).Singular,
						GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Plural);
					MessageBox.Show(owner, message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Choosing delete-override marks the amount as calculated again and checks the box. When
		/// the box was unchecked, this calls the CheckedChanged handler attached in the
		/// constructor.
		/// </summary>
		private void _budgetedAmountCurrencyEditor_DeleteOverrideSelected(object sender, EventArgs e)
		{
			_projectModel.BudgetedAmountIsCalculated = true;
			_calculateAmountUltraCheckEditor.Checked = true;
		}

		/// <summary>
		/// Recalculates the budgeted amount once the extension choice has been validated, passing
		/// true to RecalculateBudgetedAmount.
		/// </summary>
		private void _extensionDropDownList_Validated(object sender, EventArgs e)
		{
			RecalculateBudgetedAmount(true);
		}

		/// <summary>
		/// Table name set by BindData; together with _dataSource, it selects the binding manager
		/// that AddNewProject uses.
		/// </summary>
		private string _dataMember;
		private TelveTro.Practice.Controls.PracticeErrorProvider _errorProvider;
		private WarningProvider _warningProvider;
		private TabPage _mainTabPage;
		private CaptionHeaderLabel _targetDatesHeaderLabel;
		private Panel _solutionPanel;
		private SolutionControl _solutionControl;
		private CaptionLabel _budgetedHoursLabel;
		private SmartCalculatorDropDown _budgetedHoursDropDownCalculator;
		private SmartCalculatorDropDown _budgetedAmountCurrencyEditor;
		private bool _projectLinksLoaded;
		private CaptionLabel _budgetedAmountLabel;
		private CaptionUltraCheckEditor _baseOnTasksUltraCheckEditor;
		private CaptionHeaderLabel _groupingsHeaderLabel;
		private CaptionHeaderLabel _projectInfoHeaderLabel;
		private CaptionHeaderLabel _identificationHeaderLabel;
		private TrackingDescriptionSearchTextBox _trackingDropDownList;
		private CaptionLabel _trackingLabel;
		private CommonDropDownList _engagementDropDownList;
		private CommonDropDownList _priorityDropDownList;
		private CaptionLabel _engagementLabel;
		private CaptionLabel _priorityLabel;
		private UltraTextEditor _descriptionUltraTextEditor;
		private NextAvailableInt32Editor _numberUltraTextEditor;
		private CaptionLabel _descriptionLabel;
		private CaptionLabel _numberLabel;
		private VariableTexEditorControl _longDescriptionVariableTextEditorControl;
		private CaptionLabel _longDescriptionLabel;
		private CommonDropDownList _departmentDropDownList;
		private StaffSearchTextBox _responsibleSearchTextBox;
		private CaptionLabel _responsibleLabel;
		private CaptionLabel _departmentLabel;
		private CaptionHeaderLabel _budgetInfoHeaderLabel;
		private CaptionHeaderLabel _solutionHeaderLabel;
		private OverridableControlContextMenu _budgetedAmountContextMenu;
		private TabPage _tasksTabPage;
		private TabPage _customFieldsTabPage;
		private CustomValueGrid _customValueGrid;
		private TabControl _projectTemplateTabControl;
		private CaptionHeaderLabel _dueDatesHeaderLabel;
		private CaptionLabel _targetCompleteDateLabel;
		private CaptionLabel _targetStartDateLabel;
		private CaptionLabel _actualCompleteDateLabel;
		private CaptionLabel _actualStartDateLabel;
		private CaptionHeaderLabel _actualDatesHeaderLabel;
		private CaptionLabel _receivedDateLabel;
		private SmartCalculatorDropDown _actualHoursDropDownCalculator;
		private SmartCalculatorDropDown _actualAmountCurrencyEditor;
		private CaptionLabel _budgetedLabel;
		private CaptionLabel _actualLabel;
		private CaptionLabel _percentCompleteLabel;
		private ClientSearchTextBox _clientSearchTextBox;
		private CommonDropDownList _clientDropDownList;
		private CommonDropDownList _projectTemplateDropDownList;
		private CaptionLabel _clientLabel;
		private CaptionLabel _projectTemplateLabel;
		private SmartCalculatorDropDown _percentCompletePercentEditor;
		private DateTimeComboBox _targetStartDateDropDownCalendar;
		private DateTimeComboBox _targetCompleteDateDropDownCalendar;
		private DropDownCalendar _actualStartDateDropDownCalendar;
		private DropDownCalendar _receivedDateDropDownCalendar;
		private DropDownCalendar _actualCompleteDateDropDownCalendar;
		private DropDownCalendar _currentDueDateDropDownCalendar;
		private DropDownCalendar _originalDueDateDropDownCalendar;
		private ProjectExtensionDropDownList _extensionDropDownList;
		private CaptionLabel _currentLabel;
		private CaptionLabel _originalLabel;
		private SmartCalculatorDropDown _percentCompleteUnboundPercentEditor;
		private SmartCalculatorDropDown _budgetedHoursUnboundDropDownCalculator;
		private SmartCalculatorDropDown _budgetedAmountUnboundCurrencyEditor;
		private SmartCalculatorDropDown _actualAmountUnboundCurrencyEditor;
		private Panel _bottomPanel;
		private ComboBox _keyComboBox;
		private Button _cancelButton;
		private Button _okButton;
		private CaptionHeaderLabel _assignedHeaderLabel;
		private AssignmentView _assignmentView;
		private LinkedMultiSelectionControl _assignedStaffControl;
		private BindingSource _bindingSource;
		private DateTimeComboBox _reminderDateTimeControl;
		private CaptionUltraCheckEditor _reminderCheckBox;
		private ProjectSetupTasksControl _projectSetupTasksControl1;
		private TabPage _linksTabPage;
		private LinksControl _linksControl;
		private CaptionUltraCheckEditor _calculateAmountUltraCheckEditor;
		private ToolTip _toolTip;
		private SmartCalculatorDropDown _remainingHoursDropDownCalculator;
		private CaptionLabel _estRemainingLabel;
		private Button _remainingButton;
		private ScheduleItemRecurrenceButton _recurrenceButton;
		private SmartCalculatorDropDown _actualHoursUnboundDropDownCalculator;
		private OverridableControlContextMenu _percentCompleteContextMenu;
		private Binding _remainingHoursBinding;
		private Button _scheduleButton;
		private TableLayoutPanel tableLayoutPanel1;
		private CaptionLabel _extensionLabel;
		private CaptionHeaderLabel _generationHeaderLabel;
		private CaptionLabel _recurrencePatternLabel;
		private CaptionLabel _recurrencePatternRule;
		private Panel _recurrencePanel;
		private FlowLayoutPanel _okCancelButtonFlowLayoutPanel;
		private LinkedTextBox _gofileroomLinkTextBox;
		private Button _gofileroomWorkflowButton;
		private TabPage _historyTabPage;
		private HistoryGridControl _historyGridControl;
		private CaptionHeaderLabel _gofileroomWorkflowHeader;
		private CaptionHeaderLabel _projectNotesHeaderLabel;
		private UltraTextEditor _projectNotesUltraTextEditor;
		private EngagementSearchTextBox _engagementSearchTextBox;
	}

}
