/*
 * Declares the fields of a project template setup screen that the designer code and other partial
 * class files fill and use. The constructor creates the copy menu, runs the designer and menu
 * setup, takes the current data service and builds two editors in code. It then creates the facade
 * and hooks its dirty-state event and the grid row events. Dispose releases the facade, which this
 * control creates and owns, before the base cleanup.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.KernelStackSpaceProtection;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.VariableText;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Datasharing;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using ContextMenu = System.Windows.Forms.ContextMenu;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.Misc;
using MenuItem = System.Windows.Forms.MenuItem;
using Ookii.Dialogs.WinForms;

namespace TelveTro.Practice.Presentation.Setup
{
	public partial class ProjectTemplateSetupControl : DoubleSetupControl, ISetupScreenControl
	{
		private const string StaffDescriptionTranslated = "staff__descriptionTranslated";
		private const string InWorkQueue = "In_Work_Queue";
		/// <summary>
		/// These two editors are built in the constructor, not by the designer, so they can be
		/// readonly and are each set exactly once.
		/// </summary>
		private readonly UltraTextEditor _trackingDescriptionIdEditor;
		private readonly UltraTextEditor _staffQualificationDescriptionEditor;
		/// <summary>
		/// This holds whatever ServiceManager.CurrentDataService returned at construction; if the
		/// current service changes later, this field keeps the old reference.
		/// </summary>
		private readonly IDataService _dataService;

		private TabPage _mainTabPage;
		private TabPage _customFieldsTabPage;
		private TabControl _projectTemplateTabControl;
		private UltraTextEditor _descriptionUltraTextEditor;
		private ComboBox _keyComboBox;
		private EnhancedUltraTextEditor _idEnhancedUltraTextEditor;
		private CaptionLabel _idLabel;
		private ProjectTemplateSetupFacade _projectTemplateSetupFacade;
		private PracticeErrorProvider _projectTemplateErrorProvider;
		private CaptionLabel _departmentLabel;
		private CommonDropDownList _priorityDropDownList;
		private CaptionLabel _engagementLabel;
		private CaptionLabel _priorityLabel;
		private CommonDropDownList _engagementDropDownList;
		private CaptionHeaderLabel _identificationHeaderLabel;
		private CaptionHeaderLabel _groupingsHeaderLabel;
		private CaptionHeaderLabel _projectInfoHeaderLabel;
		private CustomValueGrid _customValueGrid;
		private CaptionLabel _descriptionLabel;
		private CaptionLabel _responsibleLabel;
		private VariableTexEditorControl _longDescriptionVariableTextEditorControl;
		private CaptionLabel _longDescriptionLabel;
		private CommonDropDownList _trackingDropDownList;
		private CaptionLabel _trackingLabel;
		private ProjectTemplateModel _projectTemplateModel;
		private BindingManagerBase _listBindingManager;
		private BindingManagerBase _itemBindingManager;
		private TabPage _tasksTabPage;
		private Panel _solutionPanel;
		private CaptionHeaderLabel _entitiesHeaderLabel;
		private CaptionHeaderLabel _solutionHeaderLabel;
		private CaptionHeaderLabel _budgetInfoHeaderLabel;
		private CaptionLabel _entitiesLabel;
		private LinkedTextBox _entitiesLinkedTextBox;
		private UltraButton _entitiesUltraButton;
		private SolutionControl _solutionControl;
		private CaptionUltraCheckEditor _baseOnTasksUltraCheckEditor;
		private SmartCalculatorDropDown _budgetedAmountCurrencyEditor;
		private CaptionLabel _budgetedAmountLabel;
		private CaptionLabel _budgetedHoursLabel;
		private DropDownCalculator _budgetedHoursDropDownCalculator;
		private CaptionHeaderLabel _extensionsHeaderLabel;
		private CaptionLabel _extensionsLabel;
		private CommonAccessGrid _taskTemplateGrid;
		private Button _editTaskButton;
		private Button _deleteTaskButton;
		private Button _addTaskButton;
		private Panel _projectTemplateExtensionPanel;
		private CommonAccessGrid _projectTemplateExtensionGrid;
		private ContextMenu _projectTemplateExtensionContextMenu;
		private MenuItem _menuItemAddTask;
		private MenuItem _menuItemEditTask;
		private MenuItem _menuItemDeleteTask;
		private MenuItem _separatorMenuItem;
		private MenuItem _deleteMenuItem;
		private DropDownCalculator _budgetedHoursUnboundDropDownCalculator;
		private SmartCalculatorDropDown _budgetedAmountUnboundCurrencyEditor;

		#region Autocomplete

		private TypedDropDownList _departmentTypedDropDownList;
		private TypedSearchTextBox _responsibleTypedSearchTextBox;
		private WarningProvider _warningProvider;


		#endregion

		private LinkLabel _projectTemplatesImportLinkLabel;
		private CaptionHeaderLabel _assignedHeaderLabel;
		private Panel _assignedPanel;
		private AssignmentView _assignmentView;
		private LinkedMultiSelectionControl _assignedStaffControl;
		private TypedLinkedMultiSelectionControl _staffAssignmentTypedLinkedMultiSelectionControl;
		private Panel _taskPanel;
		private FlowLayoutPanel _taskButtons;
		private TabPage _linksTabPage;
		private LinksControl _linksControl;
		private ContextMenu _taskContextMenu;
		private CaptionUltraCheckEditor _calculateAmountUltraCheckEditor;
		private OverridableControlContextMenu _budgetedAmountContextMenu;
		/// <summary>
		/// Readonly, so it can only be assigned in the constructor, where it is created before any
		/// of the initialization calls run.
		/// </summary>
		private readonly ContextMenu _copyContextMenu;
		private CopyValueMenuItem _copyMenu;
		private CopyValueMenuItem _copyMainValues;
		private CopyValueMenuItem _copyTaskTemplate;
		private CopyValueMenuItem _copyLinks;
		private CopyValueMenuItem _copyCustomValues;
		private CaptionHeaderLabel _generationHeaderLabel;
		private ScheduleItemRecurrenceButton _recurrenceButton;
		private CaptionLabel _ruleTextLabel;
		private CaptionLabel _ruleLabel;
		private KernelStackSpaceProtectionTableLayoutPanel _tableLayoutPanel;
		private Panel _recurrencePanel;

		public ProjectTemplateSetupControl()
		{
			// This runs first, so the menu object already exists when InitializeComponent,
			// InitializeContextMenu and InitializeCopyMenu execute.
			_copyContextMenu = new ContextMenu();
			// In Windows Forms, InitializeComponent is where designer fields such as the grids are
			// normally created. The event subscriptions below use those fields, so they come after
			// this call.
			InitializeComponent();
			InitializeContextMenu();
			InitializeCopyMenu();

			_dataService = ServiceManager.CurrentDataService;
			// The tracking editor gets its own data filter when it is created. The qualification
			// editor below is a plain editor with no filter.
			_trackingDescriptionIdEditor = new UltraTextEditor { DataFilter = new TrackingDescriptionDataFilter() };
			_staffQualificationDescriptionEditor = new UltraTextEditor();

			_projectTemplateSetupFacade = new ProjectTemplateSetupFacade();
			// The facade's Locale is fixed to the invariant culture instead of following the
			// user's current culture.
			_projectTemplateSetupFacade.Locale = System.Globalization.CultureInfo.InvariantCulture;
			// Subscribed in the constructor, so the facade reports dirty-state changes to this
			// control from its first edit onward.
			_projectTemplateSetupFacade.IsDirtyChanged += ProjectTemplateSetupFacade_IsDirtyChanged;

			_taskTemplateGrid.BeforeRowsDeleted += TaskTemplateGrid_BeforeRowsDeleted;
			// One handler serves both inserted and deleted extension rows, so it runs after either
			// kind of change.
			_projectTemplateExtensionGrid.AfterRowInsert += _projectTemplateExtensionGrid_AfterRowAddOrRemove;
			_projectTemplateExtensionGrid.AfterRowsDeleted += _projectTemplateExtensionGrid_AfterRowAddOrRemove;
		}

		protected override void Dispose(bool disposing)
		{
			// The facade is disposed only on the explicit Dispose path. When disposing is false,
			// other managed objects may already be finalized, so the facade is not touched.
			if (disposing) _projectTemplateSetupFacade.Dispose();

			// base.Dispose runs in both cases, after the facade, so the inherited control cleanup
			// still happens.
			base.Dispose(disposing);
		}
	}
}
