/*
 * Edits one task template by copying its row, staff assignments, custom fields and values, and
 * links from a shared DataSet into a private local DataSet. Controls bind to that copy, and Save
 * merges it back. Callers must set DataSource and DataMember before TaskTemplateKey, because
 * setting the key runs BindData. BindData builds the local set on first use and hooks table change
 * events that mark the screen dirty. Save validates the local tables and the control errors, then
 * removes locally deleted rows from the shared set and merges. Undo cancels edits and deletes a
 * row that AddNewTaskTemplate added. The _isDirtySuspended flag stops loading done by the code
 * from counting as a user edit.
 */
using System;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.Setup.Properties;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Presentation.Setup
{
	/// <summary>
	/// Setup screen for editing a task template.
	/// </summary>
	[ZenlelixHelp(@"Setup\Project")]
	public class TaskTemplateSetupScreen : ApplicationScreenBase
	{
		/// <summary>
		/// Assigned from ServiceManager only when not running inside Visual Studio, so it stays
		/// null in the designer.
		/// </summary>
		private readonly IDataService _dataService;
		
		/// <summary>
		/// Wraps the local Task_Template row for the current key and is created in BindData only
		/// for int keys. Save and Undo clear its DataSourceRow afterwards.
		/// </summary>
		private TaskTemplateModel _taskTemplateModel;
		/// <summary>
		/// Row created in the shared source by AddNewTaskTemplate. Undo deletes it while it is
		/// still in the Added state, and a successful Save forgets it.
		/// </summary>
		private DataRow _addedRow;
		/// <summary>
		/// Private working copy that every control binds to. It is created lazily in BindData,
		/// reused when the key changes, and disposed in Dispose.
		/// </summary>
		private DataSet _localDataSource;
		/// <summary>
		/// Becomes true once this template's links are in the local set. That happens either at
		/// bind time or when the links tab is first selected; after that the links are not fetched
		/// again.
		/// </summary>
		private bool _taskLinksLoaded;
		/// <summary>
		/// While true, the table change handlers do not mark the screen dirty. Callers save and
		/// restore it around loading so that nested calls keep the outer value.
		/// </summary>
		private bool _isDirtySuspended;
		/// <summary>
		/// Activity description captured when the activity box gains focus. It decides whether the
		/// description field still mirrors the activity.
		/// </summary>
		private string _activityOldValue = string.Empty;

		/// <summary>
		/// Shared DataSet that supplies the rows and receives the merge on Save.
		/// </summary>
		private DataSet _dataSource;
		private string _dataMember;
		/// <summary>
		/// Key of the template being edited. Only an int value loads data in BindData.
		/// </summary>
		private object _taskTemplateKey;
		private bool _readOnly;

		private Button _okButton;
		private Button _cancelButton;
		private CaptionLabel _budgetedHoursLabel;
		private DropDownCalculator _budgetedHoursDropDownCalculator;
		private SmartCalculatorDropDown _budgetedAmountCurrencyEditor;
		private CaptionLabel _budgetedAmountLabel;
		private CaptionHeaderLabel _budgetInfoHeaderLabel;
		private SolutionControl _solutionControl;
		private CaptionHeaderLabel _solutionHeaderLabel;
		private CommonDropDownList _completeTargetDateTypeDropDownList;
		private CommonDropDownList _startTargetDateTypeDropDownList;
		private CaptionLabel _completeTargetDateLabel;
		private NumericEditor _targetCompleteDayNumericUpDown;
		private NumericEditor _targetCompleteMonthNumericUpDown;
		private CaptionLabel _targetCompleteDayLabel;
		private CaptionLabel _targetCompleteMonthLabel;
		private CaptionLabel _startTargetDateLabel;
		private NumericEditor _targetStartDayNumericUpDown;
		private NumericEditor _targetStartMonthNumericUpDown;
		private CaptionLabel _targetStartDayLabel;
		private CaptionLabel _targetStartMonthLabel;
		private CaptionHeaderLabel _targetDatesHeaderLabel;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _commentUltraTextEditor;
		private CaptionHeaderLabel _commentHeaderLabel;
		private CommonDropDownList _trackingDropDownList;
		private CaptionLabel _trackingLabel;
		private CaptionHeaderLabel _taskInfoHeaderLabel;
		private ActivitySearchTextBox _activitySearchTextBox;
		private CaptionLabel _activityLabel;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _orderUltraTextEditor;
		private CaptionLabel _orderLabel;
		private PracticeErrorProvider _errorProvider;
		private OpenFileDialog _targetOpenFileDialog;
		private CaptionHeaderLabel _assignedHeaderLabel;
		private Panel _assignedPanel;
		private AssignmentView _assignmentView;
		private LinkedMultiSelectionControl _assignedStaffControl;
		private CaptionHeaderLabel _identificationHeaderLabel;
		private TabControl _tabControl;
		private TabPage _taskTabPage;
		private TabPage _customFieldsTabPage;
		private CustomValueGrid _customValueGrid;
		private TabPage _linksTabPage;
		private LinksControl _linksControl;
		private CaptionUltraCheckEditor _calculateAmountUltraCheckEditor;
		private TypedLinkedMultiSelectionControl _staffAssignmentTypedLinkedMultiSelectionControl;
		private TableLayoutPanel _tableLayoutPanelTaskTab;
		private FlowLayoutPanel flowLayoutPanel1;
		private CaptionLabel _descriptionLabel;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _descriptionTextBox;
		private OverridableControlContextMenu _budgetedAmountContextMenu;

		/// <summary>
		/// Builds the controls, wires the validation handlers and copies value limits from the
		/// schema descriptors into the editors.
		/// </summary>
		public TaskTemplateSetupScreen()
		{
			this.InitializeComponent();

			// Limits typing to the description column's precision, so over-long text is stopped at
			// the editor.
			_descriptionTextBox.MaxLength = TaskTemplateEntity.DescriptionColumnDescriptor.Precision;

			_assignedStaffControl.Validated += AssignedStaffControl_Validated;
			_assignmentView.Validated += new System.EventHandler(_assignmentView_Validated);

			// In the designer there is no data service and no override delegate, so the code below
			// must not depend on either there.
			if (!ZenlelixEnvironment.InVisualStudio)
			{
				_dataService = ServiceManager.CurrentDataService;

				// The budgeted amount counts as overridden whenever automatic calculation is
				// unchecked. The context menu uses this delegate to decide what to offer.
				_budgetedAmountContextMenu.ValueIsOverridden = () => !_calculateAmountUltraCheckEditor.Checked;
			}

			// The month and day spin editors take their ranges from the column descriptors, so
			// entry matches the column's declared limits.
			_targetStartMonthNumericUpDown.MinValue = TaskTemplate.TargetStartMonthColumnDescriptor.MinValue;
			_targetStartMonthNumericUpDown.MaxValue = TaskTemplate.TargetStartMonthColumnDescriptor.MaxValue;

			_targetStartDayNumericUpDown.MinValue = TaskTemplate.TargetStartDayColumnDescriptor.MinValue;
			_targetStartDayNumericUpDown.MaxValue = TaskTemplate.TargetStartDayColumnDescriptor.MaxValue;

			_targetCompleteMonthNumericUpDown.MinValue = TaskTemplate.TargetCompleteMonthColumnDescriptor.MinValue;
			_targetCompleteMonthNumericUpDown.MaxValue = TaskTemplate.TargetCompleteMonthColumnDescriptor.MaxValue;

			_targetCompleteDayNumericUpDown.MinValue = TaskTemplate.TargetCompleteDayColumnDescriptor.MinValue;
			_targetCompleteDayNumericUpDown.MaxValue = TaskTemplate.TargetCompleteDayColumnDescriptor.MaxValue;
		
			// Same idea for the amount, so the calculator drop-down works within the column's
			// declared range.
			_budgetedAmountCurrencyEditor.MinValue = TaskTemplate.BudgetedAmountColumnDescriptor.MinValue;
			_budgetedAmountCurrencyEditor.MaxValue = TaskTemplate.BudgetedAmountColumnDescriptor.MaxValue;

			// Hours are shown with as many decimal places as the column's scale.
			_budgetedHoursDropDownCalculator.DecimalDigits = TaskTemplateEntity.BudgetedHoursColumnDescriptor.Scale;
			
			// Setup the assigned staff multi selection control
			_assignedStaffControl.OnTheFlyStrings = new StaffOnTheFlyStrings();
		}

		/// <summary>
		/// Detaches the dirty-tracking handlers before disposing the local set. This runs only when
		/// disposing and only if BindData ever created the set.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && _localDataSource != null)
			{
				_localDataSource.Tables["Task_Template"].ColumnChanged -= TaskTemplateTable_ColumnChanged;
				_localDataSource.Tables["Task_Template_Assignment"].ColumnChanged -= TaskTemplateTable_ColumnChanged;
				_localDataSource.Tables["Task_Template"].RowChanged -= TaskTemplateSetupScreen_RowChanged;
				_localDataSource.Tables["Task_Template_Assignment"].RowChanged -= TaskTemplateSetupScreen_RowChanged;
				_localDataSource.Tables["Task_Template"].RowDeleted -= TaskTemplateSetupScreen_RowChanged;
				_localDataSource.Tables["Task_Template_Assignment"].RowDeleted -= TaskTemplateSetupScreen_RowChanged;
				_localDataSource.Dispose();
				_localDataSource = null;
			}

			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Designer layout: a three-tab control above a right-to-left button row, with the task tab
		/// laid out on a 12-column, 13-row table. It also wires the click, validation, check and
		/// tab-change handlers used below.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			this._budgetedAmountContextMenu = new OverridableControlContextMenu();
			this._budgetedAmountCurrencyEditor = new SmartCalculatorDropDown();
			this._cancelButton = new Button();
			this._okButton = new Button();
			this._calculateAmountUltraCheckEditor = new CaptionUltraCheckEditor();
			this._budgetedHoursLabel = new CaptionLabel();
			this._budgetedHoursDropDownCalculator = new DropDownCalculator();
			this._budgetedAmountLabel = new CaptionLabel();
			this._budgetInfoHeaderLabel = new CaptionHeaderLabel();
			this._solutionControl = new SolutionControl();
			this._solutionHeaderLabel = new CaptionHeaderLabel();
			this._completeTargetDateTypeDropDownList = new CommonDropDownList();
			this._startTargetDateTypeDropDownList = new CommonDropDownList();
			this._completeTargetDateLabel = new CaptionLabel();
			this._targetCompleteDayNumericUpDown = new NumericEditor();
			this._targetCompleteMonthNumericUpDown = new NumericEditor();
			this._targetCompleteDayLabel = new CaptionLabel();
			this._targetCompleteMonthLabel = new CaptionLabel();
			this._startTargetDateLabel = new CaptionLabel();
			this._targetStartDayNumericUpDown = new NumericEditor();
			this._targetStartMonthNumericUpDown = new NumericEditor();
			this._targetStartDayLabel = new CaptionLabel();
			this._targetStartMonthLabel = new CaptionLabel();
			this._targetDatesHeaderLabel = new CaptionHeaderLabel();
			this._commentUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._commentHeaderLabel = new CaptionHeaderLabel();
			this._taskInfoHeaderLabel = new CaptionHeaderLabel();
			this._orderUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._orderLabel = new CaptionLabel();
			this._activityLabel = new CaptionLabel();
			this._activitySearchTextBox = new ActivitySearchTextBox();
			this._trackingDropDownList = new CommonDropDownList();
			this._trackingLabel = new CaptionLabel();
			this._errorProvider = new PracticeErrorProvider();
			this._targetOpenFileDialog = new OpenFileDialog();
			this._assignedHeaderLabel = new CaptionHeaderLabel();
			this._assignedPanel = new Panel();
			this._assignmentView = new AssignmentView();
			this._assignedStaffControl = new LinkedMultiSelectionControl();
			this._staffAssignmentTypedLinkedMultiSelectionControl = new TypedLinkedMultiSelectionControl();
			this._identificationHeaderLabel = new CaptionHeaderLabel();
			this._tabControl = new TabControl();
			this._taskTabPage = new TabPage();
			this._tableLayoutPanelTaskTab = new TableLayoutPanel();
			this._descriptionLabel = new CaptionLabel();
			this._descriptionTextBox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._linksTabPage = new TabPage();
			this._linksControl = new LinksControl();
			this._customFieldsTabPage = new TabPage();
			this._customValueGrid = new CustomValueGrid();
			this.flowLayoutPanel1 = new FlowLayoutPanel();
			((ISupportInitialize)(this._budgetedAmountCurrencyEditor)).BeginInit();
			((ISupportInitialize)(this._calculateAmountUltraCheckEditor)).BeginInit();
			((ISupportInitialize)(this._budgetedHoursDropDownCalculator)).BeginInit();
			((ISupportInitialize)(this._completeTargetDateTypeDropDownList)).BeginInit();
			((ISupportInitialize)(this._startTargetDateTypeDropDownList)).BeginInit();
			((ISupportInitialize)(this._targetCompleteDayNumericUpDown)).BeginInit();
			((ISupportInitialize)(this._targetCompleteMonthNumericUpDown)).BeginInit();
			((ISupportInitialize)(this._targetStartDayNumericUpDown)).BeginInit();
			((ISupportInitialize)(this._targetStartMonthNumericUpDown)).BeginInit();
			((ISupportInitialize)(this._commentUltraTextEditor)).BeginInit();
			((ISupportInitialize)(this._orderUltraTextEditor)).BeginInit();
			((ISupportInitialize)(this._activitySearchTextBox)).BeginInit();
			((ISupportInitialize)(this._trackingDropDownList)).BeginInit();
			((ISupportInitialize)(this._errorProvider)).BeginInit();
			this._assignedPanel.SuspendLayout();
			this._tabControl.SuspendLayout();
			this._taskTabPage.SuspendLayout();
			this._tableLayoutPanelTaskTab.SuspendLayout();
			((ISupportInitialize)(this._descriptionTextBox)).BeginInit();
			this._linksTabPage.SuspendLayout();
			this._customFieldsTabPage.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _budgetedAmountContextMenu
			// 
			this._budgetedAmountContextMenu.OverridableControl = this._budgetedAmountCurrencyEditor;
			this._budgetedAmountContextMenu.DeleteOverrideSelected += new System.EventHandler(this._budgetedAmountCurrencyEditor_DeleteOverrideSelected);
			// 
			// _budgetedAmountCurrencyEditor
			// 
			this._budgetedAmountCurrencyEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			appearance1.TextHAlignAsString = "Right";
			this._budgetedAmountCurrencyEditor.Appearance = appearance1;
			this._budgetedAmountCurrencyEditor.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
			this._budgetedAmountCurrencyEditor.ContextMenu = this._budgetedAmountContextMenu;
			this._budgetedAmountCurrencyEditor.ImpliedDecimal = ImpliedDecimalType.Default;
			this._budgetedAmountCurrencyEditor.Location = new System.Drawing.Point(137, 332);
			this._budgetedAmountCurrencyEditor.MinimumSize = new System.Drawing.Size(90, 0);
			this._budgetedAmountCurrencyEditor.Name = "_budgetedAmountCurrencyEditor";
			this._budgetedAmountCurrencyEditor.Size = new System.Drawing.Size(92, 21);
			this._budgetedAmountCurrencyEditor.TabIndex = 5;
			this._budgetedAmountCurrencyEditor.UseSymbols = true;
			this._budgetedAmountCurrencyEditor.Validating += new CancelEventHandler(this._budgetedAmountCurrencyEditor_Validating);
			this._budgetedAmountCurrencyEditor.Validated += new System.EventHandler(this._budgetedAmountCurrencyEditor_Validated);
			// 
			// _cancelButton
			// 
			this._cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._cancelButton.AutoSize = true;
			this._cancelButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this._cancelButton.FlatStyle = FlatStyle.System;
			this._cancelButton.Location = new System.Drawing.Point(519, 3);
			this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(75, 23);
			this._cancelButton.TabIndex = 16;
			this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// _okButton
			// 
			this._okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this._okButton.AutoSize = true;
			this._okButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this._okButton.FlatStyle = FlatStyle.System;
			this._okButton.Location = new System.Drawing.Point(438, 3);
			this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(75, 23);
			this._okButton.TabIndex = 15;
			this._okButton.Click += new System.EventHandler(this.OkButton_Click);
			// 
			// _calculateAmountUltraCheckEditor
			// 
			this._calculateAmountUltraCheckEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._calculateAmountUltraCheckEditor.AutoSize = true;
			this._tableLayoutPanelTaskTab.SetColumnSpan(this._calculateAmountUltraCheckEditor, 2);
			this._calculateAmountUltraCheckEditor.Location = new System.Drawing.Point(11, 276);
			this._calculateAmountUltraCheckEditor.Name = "_calculateAmountUltraCheckEditor";
			this._calculateAmountUltraCheckEditor.Size = new System.Drawing.Size(218, 22);
			this._calculateAmountUltraCheckEditor.TabIndex = 3;
			this._calculateAmountUltraCheckEditor.CheckedChanged += new System.EventHandler(this._calculateAmountUltraCheckEditor_CheckedChanged);
			// 
			// _budgetedHoursLabel
			// 
			this._budgetedHoursLabel.AutoSize = true;
			this._budgetedHoursLabel.Dock = DockStyle.Fill;
			this._budgetedHoursLabel.Location = new System.Drawing.Point(11, 301);
			this._budgetedHoursLabel.Name = "_budgetedHoursLabel";
			this._budgetedHoursLabel.Size = new System.Drawing.Size(120, 28);
			this._budgetedHoursLabel.TabIndex = 0;
			// 
			// _budgetedHoursDropDownCalculator
			// 
			this._budgetedHoursDropDownCalculator.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			appearance2.TextHAlignAsString = "Right";
			this._budgetedHoursDropDownCalculator.Appearance = appearance2;
			this._budgetedHoursDropDownCalculator.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
			this._budgetedHoursDropDownCalculator.CalculatorShowMemoryButtons = false;
			this._budgetedHoursDropDownCalculator.Location = new System.Drawing.Point(137, 304);
			this._budgetedHoursDropDownCalculator.MinimumSize = new System.Drawing.Size(90, 0);
			this._budgetedHoursDropDownCalculator.Name = "_budgetedHoursDropDownCalculator";
			this._budgetedHoursDropDownCalculator.Size = new System.Drawing.Size(92, 21);
			this._budgetedHoursDropDownCalculator.TabIndex = 4;
			// 
			// _budgetedAmountLabel
			// 
			this._budgetedAmountLabel.AutoSize = true;
			this._budgetedAmountLabel.Dock = DockStyle.Fill;
			this._budgetedAmountLabel.Location = new System.Drawing.Point(11, 329);
			this._budgetedAmountLabel.Name = "_budgetedAmountLabel";
			this._budgetedAmountLabel.Size = new System.Drawing.Size(120, 28);
			this._budgetedAmountLabel.TabIndex = 2;
			// 
			// _budgetInfoHeaderLabel
			// 
			this._budgetInfoHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._tableLayoutPanelTaskTab.SetColumnSpan(this._budgetInfoHeaderLabel, 4);
			this._budgetInfoHeaderLabel.Location = new System.Drawing.Point(3, 245);
			this._budgetInfoHeaderLabel.Name = "_budgetInfoHeaderLabel";
			this._budgetInfoHeaderLabel.Size = new System.Drawing.Size(238, 28);
			this._budgetInfoHeaderLabel.TabIndex = 4;
			// 
			// _solutionControl
			// 
			this._solutionControl.AutoSize = true;
			this._solutionControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this._tableLayoutPanelTaskTab.SetColumnSpan(this._solutionControl, 7);
			this._solutionControl.Dock = DockStyle.Fill;
			this._solutionControl.IsTemplate = true;
			this._solutionControl.Location = new System.Drawing.Point(252, 273);
			this._solutionControl.Margin = new Padding(0);
			this._solutionControl.Name = "_solutionControl";
			this._tableLayoutPanelTaskTab.SetRowSpan(this._solutionControl, 3);
			this._solutionControl.Size = new System.Drawing.Size(331, 84);
			this._solutionControl.TabIndex = 13;
			// 
			// _solutionHeaderLabel
			// 
			this._solutionHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._tableLayoutPanelTaskTab.SetColumnSpan(this._solutionHeaderLabel, 8);
			this._solutionHeaderLabel.Location = new System.Drawing.Point(247, 245);
			this._solutionHeaderLabel.Name = "_solutionHeaderLabel";
			this._solutionHeaderLabel.Size = new System.Drawing.Size(333, 28);
			this._solutionHeaderLabel.TabIndex = 6;
			// 
			// _completeTargetDateTypeDropDownList
			// 
			this._completeTargetDateTypeDropDownList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._completeTargetDateTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
			this._completeTargetDateTypeDropDownList.Location = new System.Drawing.Point(448, 59);
			this._completeTargetDateTypeDropDownList.Margin = new Padding(3, 3, 2, 3);
			this._completeTargetDateTypeDropDownList.Name = "_completeTargetDateTypeDropDownList";
			this._completeTargetDateTypeDropDownList.Size = new System.Drawing.Size(114, 22);
			this._completeTargetDateTypeDropDownList.TabIndex = 11;
			// 
			// _startTargetDateTypeDropDownList
			// 
			this._startTargetDateTypeDropDownList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._startTargetDateTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
			this._startTargetDateTypeDropDownList.Location = new System.Drawing.Point(448, 31);
			this._startTargetDateTypeDropDownList.Margin = new Padding(3, 3, 2, 3);
			this._startTargetDateTypeDropDownList.Name = "_startTargetDateTypeDropDownList";
			this._startTargetDateTypeDropDownList.Size = new System.Drawing.Size(114, 22);
			this._startTargetDateTypeDropDownList.TabIndex = 8;
			// 
			// _completeTargetDateLabel
			// 
			this._completeTargetDateLabel.AutoSize = true;
			this._completeTargetDateLabel.Dock = DockStyle.Fill;
			this._completeTargetDateLabel.Location = new System.Drawing.Point(255, 56);
			this._completeTargetDateLabel.Name = "_completeTargetDateLabel";
			this._completeTargetDateLabel.Size = new System.Drawing.Size(29, 28);
			this._completeTargetDateLabel.TabIndex = 6;
			this._completeTargetDateLabel.Text = "_C1:";
			// 
			// _targetCompleteDayNumericUpDown
			// 
			this._targetCompleteDayNumericUpDown.Dock = DockStyle.Fill;
			this._targetCompleteDayNumericUpDown.Location = new System.Drawing.Point(369, 59);
			this._targetCompleteDayNumericUpDown.MaskInput = "nn";
			this._targetCompleteDayNumericUpDown.Name = "_targetCompleteDayNumericUpDown";
			this._targetCompleteDayNumericUpDown.PromptChar = ' ';
			this._targetCompleteDayNumericUpDown.Size = new System.Drawing.Size(41, 21);
			this._targetCompleteDayNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
			this._targetCompleteDayNumericUpDown.SpinWrap = true;
			this._targetCompleteDayNumericUpDown.TabIndex = 10;
			this._targetCompleteDayNumericUpDown.Value = 1;
			// 
			// _targetCompleteMonthNumericUpDown
			// 
			this._targetCompleteMonthNumericUpDown.Dock = DockStyle.Fill;
			this._targetCompleteMonthNumericUpDown.Location = new System.Drawing.Point(290, 59);
			this._targetCompleteMonthNumericUpDown.MaskInput = "nn";
			this._targetCompleteMonthNumericUpDown.Name = "_targetCompleteMonthNumericUpDown";
			this._targetCompleteMonthNumericUpDown.PromptChar = ' ';
			this._targetCompleteMonthNumericUpDown.Size = new System.Drawing.Size(41, 21);
			this._targetCompleteMonthNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
			this._targetCompleteMonthNumericUpDown.SpinWrap = true;
			this._targetCompleteMonthNumericUpDown.TabIndex = 9;
			this._targetCompleteMonthNumericUpDown.Value = 1;
			// 
			// _targetCompleteDayLabel
			// 
			this._targetCompleteDayLabel.AddColon = false;
			this._targetCompleteDayLabel.AutoSize = true;
			this._targetCompleteDayLabel.Dock = DockStyle.Fill;
			this._targetCompleteDayLabel.Location = new System.Drawing.Point(416, 56);
			this._targetCompleteDayLabel.Name = "_targetCompleteDayLabel";
			this._targetCompleteDayLabel.Size = new System.Drawing.Size(26, 28);
			this._targetCompleteDayLabel.TabIndex = 10;
			this._targetCompleteDayLabel.Text = "_C1";
			// 
			// _targetCompleteMonthLabel
			// 
			this._targetCompleteMonthLabel.AddColon = false;
			this._targetCompleteMonthLabel.AutoSize = true;
			this._targetCompleteMonthLabel.Dock = DockStyle.Fill;
			this._targetCompleteMonthLabel.Location = new System.Drawing.Point(337, 56);
			this._targetCompleteMonthLabel.Name = "_targetCompleteMonthLabel";
			this._targetCompleteMonthLabel.Size = new System.Drawing.Size(26, 28);
			this._targetCompleteMonthLabel.TabIndex = 8;
			this._targetCompleteMonthLabel.Text = "_C1";
			// 
			// _startTargetDateLabel
			// 
			this._startTargetDateLabel.AutoSize = true;
			this._startTargetDateLabel.Dock = DockStyle.Fill;
			this._startTargetDateLabel.Location = new System.Drawing.Point(255, 28);
			this._startTargetDateLabel.Name = "_startTargetDateLabel";
			this._startTargetDateLabel.Size = new System.Drawing.Size(29, 28);
			this._startTargetDateLabel.TabIndex = 0;
			this._startTargetDateLabel.Text = "_S1:";
			// 
			// _targetStartDayNumericUpDown
			// 
			this._targetStartDayNumericUpDown.Dock = DockStyle.Fill;
			this._targetStartDayNumericUpDown.Location = new System.Drawing.Point(369, 31);
			this._targetStartDayNumericUpDown.MaskInput = "nn";
			this._targetStartDayNumericUpDown.Name = "_targetStartDayNumericUpDown";
			this._targetStartDayNumericUpDown.PromptChar = ' ';
			this._targetStartDayNumericUpDown.Size = new System.Drawing.Size(41, 21);
			this._targetStartDayNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
			this._targetStartDayNumericUpDown.SpinWrap = true;
			this._targetStartDayNumericUpDown.TabIndex = 7;
			this._targetStartDayNumericUpDown.Value = 1;
			// 
			// _targetStartMonthNumericUpDown
			// 
			this._targetStartMonthNumericUpDown.Dock = DockStyle.Fill;
			this._targetStartMonthNumericUpDown.Location = new System.Drawing.Point(290, 31);
			this._targetStartMonthNumericUpDown.MaskInput = "nn";
			this._targetStartMonthNumericUpDown.Name = "_targetStartMonthNumericUpDown";
			this._targetStartMonthNumericUpDown.PromptChar = ' ';
			this._targetStartMonthNumericUpDown.Size = new System.Drawing.Size(41, 21);
			this._targetStartMonthNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Always;
			this._targetStartMonthNumericUpDown.SpinWrap = true;
			this._targetStartMonthNumericUpDown.TabIndex = 6;
			// 
			// _targetStartDayLabel
			// 
			this._targetStartDayLabel.AddColon = false;
			this._targetStartDayLabel.AutoSize = true;
			this._targetStartDayLabel.Dock = DockStyle.Fill;
			this._targetStartDayLabel.Location = new System.Drawing.Point(416, 28);
			this._targetStartDayLabel.Name = "_targetStartDayLabel";
			this._targetStartDayLabel.Size = new System.Drawing.Size(26, 28);
			this._targetStartDayLabel.TabIndex = 4;
			this._targetStartDayLabel.Text = "_S1";
			// 
			// _targetStartMonthLabel
			// 
			this._targetStartMonthLabel.AddColon = false;
			this._targetStartMonthLabel.AutoSize = true;
			this._targetStartMonthLabel.Dock = DockStyle.Fill;
			this._targetStartMonthLabel.Location = new System.Drawing.Point(337, 28);
			this._targetStartMonthLabel.Name = "_targetStartMonthLabel";
			this._targetStartMonthLabel.Size = new System.Drawing.Size(26, 28);
			this._targetStartMonthLabel.TabIndex = 2;
			this._targetStartMonthLabel.Text = "_S1";
			// 
			// _targetDatesHeaderLabel
			// 
			this._tableLayoutPanelTaskTab.SetColumnSpan(this._targetDatesHeaderLabel, 8);
			this._targetDatesHeaderLabel.Dock = DockStyle.Fill;
			this._targetDatesHeaderLabel.Location = new System.Drawing.Point(247, 0);
			this._targetDatesHeaderLabel.Name = "_targetDatesHeaderLabel";
			this._targetDatesHeaderLabel.Size = new System.Drawing.Size(333, 28);
			this._targetDatesHeaderLabel.TabIndex = 5;
			// 
			// _commentUltraTextEditor
			// 
			this._commentUltraTextEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._tableLayoutPanelTaskTab.SetColumnSpan(this._commentUltraTextEditor, 10);
			this._commentUltraTextEditor.Location = new System.Drawing.Point(11, 388);
			this._commentUltraTextEditor.Margin = new Padding(3, 3, 2, 3);
			this._commentUltraTextEditor.Multiline = true;
			this._commentUltraTextEditor.Name = "_commentUltraTextEditor";
			this._commentUltraTextEditor.Size = new System.Drawing.Size(551, 51);
			this._commentUltraTextEditor.TabIndex = 14;
			// 
			// _commentHeaderLabel
			// 
			this._commentHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._tableLayoutPanelTaskTab.SetColumnSpan(this._commentHeaderLabel, 12);
			this._commentHeaderLabel.Location = new System.Drawing.Point(3, 357);
			this._commentHeaderLabel.Name = "_commentHeaderLabel";
			this._commentHeaderLabel.Size = new System.Drawing.Size(577, 28);
			this._commentHeaderLabel.TabIndex = 12;
			// 
			// _taskInfoHeaderLabel
			// 
			this._taskInfoHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._tableLayoutPanelTaskTab.SetColumnSpan(this._taskInfoHeaderLabel, 4);
			this._taskInfoHeaderLabel.Location = new System.Drawing.Point(3, 112);
			this._taskInfoHeaderLabel.Name = "_taskInfoHeaderLabel";
			this._taskInfoHeaderLabel.Size = new System.Drawing.Size(238, 28);
			this._taskInfoHeaderLabel.TabIndex = 2;
			// 
			// _orderUltraTextEditor
			// 
			this._orderUltraTextEditor.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._orderUltraTextEditor.Location = new System.Drawing.Point(137, 31);
			this._orderUltraTextEditor.MinimumSize = new System.Drawing.Size(90, 0);
			this._orderUltraTextEditor.Name = "_orderUltraTextEditor";
			this._orderUltraTextEditor.Size = new System.Drawing.Size(92, 21);
			this._orderUltraTextEditor.TabIndex = 0;
			// 
			// _orderLabel
			// 
			this._orderLabel.AutoSize = true;
			this._orderLabel.Dock = DockStyle.Fill;
			this._orderLabel.Location = new System.Drawing.Point(11, 28);
			this._orderLabel.Name = "_orderLabel";
			this._orderLabel.Size = new System.Drawing.Size(120, 28);
			this._orderLabel.TabIndex = 0;
			// 
			// _activityLabel
			// 
			this._activityLabel.AutoSize = true;
			this._activityLabel.Dock = DockStyle.Fill;
			this._activityLabel.Location = new System.Drawing.Point(11, 56);
			this._activityLabel.Name = "_activityLabel";
			this._activityLabel.Size = new System.Drawing.Size(120, 28);
			this._activityLabel.TabIndex = 2;
			// 
			// _activitySearchTextBox
			// 
			this._activitySearchTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._activitySearchTextBox.Location = new System.Drawing.Point(137, 59);
			this._activitySearchTextBox.MinimumSize = new System.Drawing.Size(90, 0);
			this._activitySearchTextBox.Name = "_activitySearchTextBox";
			this._activitySearchTextBox.Size = new System.Drawing.Size(92, 21);
			this._activitySearchTextBox.TabIndex = 1;
			this._activitySearchTextBox.UserChangedValue += new System.EventHandler(this._activitySearchTextBox_UserChangedValue);
			this._activitySearchTextBox.Enter += new System.EventHandler(this._activitySearchTextBox_Enter);
			// 
			// _trackingDropDownList
			// 
			this._trackingDropDownList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._trackingDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
			this._trackingDropDownList.Location = new System.Drawing.Point(137, 143);
			this._trackingDropDownList.MinimumSize = new System.Drawing.Size(90, 0);
			this._trackingDropDownList.Name = "_trackingDropDownList";
			this._trackingDropDownList.Size = new System.Drawing.Size(92, 22);
			this._trackingDropDownList.TabIndex = 3;
			// 
			// _trackingLabel
			// 
			this._trackingLabel.AutoSize = true;
			this._trackingLabel.Dock = DockStyle.Top;
			this._trackingLabel.Location = new System.Drawing.Point(11, 140);
			this._trackingLabel.MinimumSize = new System.Drawing.Size(0, 28);
			this._trackingLabel.Name = "_trackingLabel";
			this._trackingLabel.Size = new System.Drawing.Size(120, 28);
			this._trackingLabel.TabIndex = 6;
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _targetOpenFileDialog
			// 
			this._targetOpenFileDialog.AddExtension = false;
			this._targetOpenFileDialog.DereferenceLinks = false;
			this._targetOpenFileDialog.FilterIndex = 6;
			this._targetOpenFileDialog.RestoreDirectory = true;
			// 
			// _assignedHeaderLabel
			// 
			this._assignedHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._tableLayoutPanelTaskTab.SetColumnSpan(this._assignedHeaderLabel, 8);
			this._assignedHeaderLabel.Location = new System.Drawing.Point(247, 112);
			this._assignedHeaderLabel.Name = "_assignedHeaderLabel";
			this._assignedHeaderLabel.Size = new System.Drawing.Size(333, 28);
			this._assignedHeaderLabel.TabIndex = 8;
			// 
			// _assignedPanel
			// 
			this._tableLayoutPanelTaskTab.SetColumnSpan(this._assignedPanel, 7);
			this._assignedPanel.Controls.Add(this._assignmentView);
			this._assignedPanel.Controls.Add(this._assignedStaffControl);
			this._assignedPanel.Controls.Add(this._staffAssignmentTypedLinkedMultiSelectionControl);
			this._assignedPanel.Dock = DockStyle.Fill;
			this._assignedPanel.Location = new System.Drawing.Point(255, 143);
			this._assignedPanel.Margin = new Padding(3, 3, 0, 3);
			this._assignedPanel.Name = "_assignedPanel";
			this._assignedPanel.Size = new System.Drawing.Size(328, 99);
			this._assignedPanel.TabIndex = 12;
			// 
			// _assignmentView
			// 
			this._assignmentView.Dock = DockStyle.Fill;
			this._assignmentView.Location = new System.Drawing.Point(0, 0);
			this._assignmentView.Margin = new Padding(3, 3, 0, 3);
			this._assignmentView.Name = "_assignmentView";
			this._assignmentView.Size = new System.Drawing.Size(328, 99);
			this._assignmentView.TabIndex = 12;
			// 
			// _assignedStaffControl
			// 
			this._assignedStaffControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this._assignedStaffControl.BackColor = System.Drawing.Color.Transparent;
			this._assignedStaffControl.HasPrimaryAssignment = true;
			this._assignedStaffControl.Location = new System.Drawing.Point(104, 29);
			this._assignedStaffControl.Margin = new Padding(0);
			this._assignedStaffControl.Name = "_assignedStaffControl";
			this._assignedStaffControl.OnlyAllowOneSelection = false;
			this._assignedStaffControl.Size = new System.Drawing.Size(222, 49);
			this._assignedStaffControl.TabIndex = 15;
			// 
			// _staffAssignmentTypedLinkedMultiSelectionControl
			// 
			this._staffAssignmentTypedLinkedMultiSelectionControl.Location = new System.Drawing.Point(104, 29);
			this._staffAssignmentTypedLinkedMultiSelectionControl.Margin = new Padding(0);
			this._staffAssignmentTypedLinkedMultiSelectionControl.Name = "_staffAssignmentTypedLinkedMultiSelectionControl";
			this._staffAssignmentTypedLinkedMultiSelectionControl.Size = new System.Drawing.Size(254, 49);
			this._staffAssignmentTypedLinkedMultiSelectionControl.TabIndex = 17;
			this._staffAssignmentTypedLinkedMultiSelectionControl.TypeValueChanged += new System.EventHandler(this._staffAssignmentTypedLinkedMultiSelectionControl_TypeValueChanged);
			// 
			// _identificationHeaderLabel
			// 
			this._identificationHeaderLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._tableLayoutPanelTaskTab.SetColumnSpan(this._identificationHeaderLabel, 4);
			this._identificationHeaderLabel.Location = new System.Drawing.Point(3, 0);
			this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
			this._identificationHeaderLabel.Size = new System.Drawing.Size(238, 28);
			this._identificationHeaderLabel.TabIndex = 0;
			// 
			// _tabControl
			// 
			this._tabControl.Controls.Add(this._taskTabPage);
			this._tabControl.Controls.Add(this._linksTabPage);
			this._tabControl.Controls.Add(this._customFieldsTabPage);
			this._tabControl.Dock = DockStyle.Fill;
			this._tabControl.Location = new System.Drawing.Point(0, 0);
			this._tabControl.Name = "_tabControl";
			this._tabControl.SelectedIndex = 0;
			this._tabControl.Size = new System.Drawing.Size(597, 482);
			this._tabControl.TabIndex = 16;
			this._tabControl.SelectedIndexChanged += new System.EventHandler(this._tabControl_SelectedIndexChanged);
			// 
			// _taskTabPage
			// 
			this._taskTabPage.Controls.Add(this._tableLayoutPanelTaskTab);
			this._taskTabPage.Location = new System.Drawing.Point(4, 22);
			this._taskTabPage.Name = "_taskTabPage";
			this._taskTabPage.Padding = new Padding(3);
			this._taskTabPage.Size = new System.Drawing.Size(589, 456);
			this._taskTabPage.TabIndex = 0;
			this._taskTabPage.UseVisualStyleBackColor = true;
			// 
			// _tableLayoutPanelTaskTab
			// 
			this._tableLayoutPanelTaskTab.ColumnCount = 12;
			this._tableLayoutPanelTaskTab.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
			this._tableLayoutPanelTaskTab.ColumnStyles.Add(new ColumnStyle());
			this._tableLayoutPanelTaskTab.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45F));
			this._tableLayoutPanelTaskTab.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12F));
			this._tableLayoutPanelTaskTab.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
			this._tableLayoutPanelTaskTab.ColumnStyles.Add(new ColumnStyle());
			this._tableLayoutPanelTaskTab.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 47F));
			this._tableLayoutPanelTaskTab.ColumnStyles.Add(new ColumnStyle());
			this._tableLayoutPanelTaskTab.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 47F));
			this._tableLayoutPanelTaskTab.ColumnStyles.Add(new ColumnStyle());
			this._tableLayoutPanelTaskTab.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 55F));
			this._tableLayoutPanelTaskTab.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
			this._tableLayoutPanelTaskTab.Controls.Add(this._targetCompleteDayLabel, 9, 2);
			this._tableLayoutPanelTaskTab.Controls.Add(this._targetStartDayLabel, 9, 1);
			this._tableLayoutPanelTaskTab.Controls.Add(this._targetCompleteDayNumericUpDown, 8, 2);
			this._tableLayoutPanelTaskTab.Controls.Add(this._targetStartDayNumericUpDown, 8, 1);
			this._tableLayoutPanelTaskTab.Controls.Add(this._targetCompleteMonthLabel, 7, 2);
			this._tableLayoutPanelTaskTab.Controls.Add(this._targetStartMonthLabel, 7, 1);
			this._tableLayoutPanelTaskTab.Controls.Add(this._targetCompleteMonthNumericUpDown, 6, 2);
			this._tableLayoutPanelTaskTab.Controls.Add(this._targetStartMonthNumericUpDown, 6, 1);
			this._tableLayoutPanelTaskTab.Controls.Add(this._orderUltraTextEditor, 2, 1);
			this._tableLayoutPanelTaskTab.Controls.Add(this._targetDatesHeaderLabel, 4, 0);
			this._tableLayoutPanelTaskTab.Controls.Add(this._completeTargetDateLabel, 5, 2);
			this._tableLayoutPanelTaskTab.Controls.Add(this._identificationHeaderLabel, 0, 0);
			this._tableLayoutPanelTaskTab.Controls.Add(this._trackingDropDownList, 2, 5);
			this._tableLayoutPanelTaskTab.Controls.Add(this._orderLabel, 1, 1);
			this._tableLayoutPanelTaskTab.Controls.Add(this._solutionControl, 5, 7);
			this._tableLayoutPanelTaskTab.Controls.Add(this._activitySearchTextBox, 2, 2);
			this._tableLayoutPanelTaskTab.Controls.Add(this._startTargetDateLabel, 5, 1);
			this._tableLayoutPanelTaskTab.Controls.Add(this._activityLabel, 1, 2);
			this._tableLayoutPanelTaskTab.Controls.Add(this._trackingLabel, 1, 5);
			this._tableLayoutPanelTaskTab.Controls.Add(this._calculateAmountUltraCheckEditor, 1, 7);
			this._tableLayoutPanelTaskTab.Controls.Add(this._assignedHeaderLabel, 4, 4);
			this._tableLayoutPanelTaskTab.Controls.Add(this._commentUltraTextEditor, 1, 11);
			this._tableLayoutPanelTaskTab.Controls.Add(this._taskInfoHeaderLabel, 0, 4);
			this._tableLayoutPanelTaskTab.Controls.Add(this._assignedPanel, 5, 5);
			this._tableLayoutPanelTaskTab.Controls.Add(this._budgetInfoHeaderLabel, 0, 6);
			this._tableLayoutPanelTaskTab.Controls.Add(this._budgetedHoursDropDownCalculator, 2, 8);
			this._tableLayoutPanelTaskTab.Controls.Add(this._solutionHeaderLabel, 4, 6);
			this._tableLayoutPanelTaskTab.Controls.Add(this._budgetedHoursLabel, 1, 8);
			this._tableLayoutPanelTaskTab.Controls.Add(this._commentHeaderLabel, 0, 10);
			this._tableLayoutPanelTaskTab.Controls.Add(this._budgetedAmountLabel, 1, 9);
			this._tableLayoutPanelTaskTab.Controls.Add(this._budgetedAmountCurrencyEditor, 2, 9);
			this._tableLayoutPanelTaskTab.Controls.Add(this._startTargetDateTypeDropDownList, 10, 1);
			this._tableLayoutPanelTaskTab.Controls.Add(this._completeTargetDateTypeDropDownList, 10, 2);
			this._tableLayoutPanelTaskTab.Controls.Add(this._descriptionLabel, 1, 3);
			this._tableLayoutPanelTaskTab.Controls.Add(this._descriptionTextBox, 2, 3);
			this._tableLayoutPanelTaskTab.Dock = DockStyle.Fill;
			this._tableLayoutPanelTaskTab.Location = new System.Drawing.Point(3, 3);
			this._tableLayoutPanelTaskTab.Margin = new Padding(0);
			this._tableLayoutPanelTaskTab.Name = "_tableLayoutPanelTaskTab";
			this._tableLayoutPanelTaskTab.RowCount = 13;
			this._tableLayoutPanelTaskTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			this._tableLayoutPanelTaskTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			this._tableLayoutPanelTaskTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			this._tableLayoutPanelTaskTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			this._tableLayoutPanelTaskTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			this._tableLayoutPanelTaskTab.RowStyles.Add(new RowStyle());
			this._tableLayoutPanelTaskTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			this._tableLayoutPanelTaskTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			this._tableLayoutPanelTaskTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			this._tableLayoutPanelTaskTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			this._tableLayoutPanelTaskTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
			this._tableLayoutPanelTaskTab.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this._tableLayoutPanelTaskTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
			this._tableLayoutPanelTaskTab.Size = new System.Drawing.Size(583, 450);
			this._tableLayoutPanelTaskTab.TabIndex = 14;
			// 
			// _descriptionLabel
			// 
			this._descriptionLabel.AutoSize = true;
			this._descriptionLabel.Dock = DockStyle.Fill;
			this._descriptionLabel.Location = new System.Drawing.Point(11, 84);
			this._descriptionLabel.Name = "_descriptionLabel";
			this._descriptionLabel.Size = new System.Drawing.Size(120, 28);
			this._descriptionLabel.TabIndex = 2;
			// 
			// _descriptionTextBox
			// 
			this._descriptionTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this._descriptionTextBox.Location = new System.Drawing.Point(137, 87);
			this._descriptionTextBox.MinimumSize = new System.Drawing.Size(90, 0);
			this._descriptionTextBox.Name = "_descriptionTextBox";
			this._descriptionTextBox.Size = new System.Drawing.Size(92, 21);
			this._descriptionTextBox.TabIndex = 2;
			// 
			// _linksTabPage
			// 
			this._linksTabPage.Controls.Add(this._linksControl);
			this._linksTabPage.Location = new System.Drawing.Point(4, 22);
			this._linksTabPage.Name = "_linksTabPage";
			this._linksTabPage.Padding = new Padding(3);
			this._linksTabPage.Size = new System.Drawing.Size(589, 456);
			this._linksTabPage.TabIndex = 2;
			this._linksTabPage.UseVisualStyleBackColor = true;
			// 
			// _linksControl
			// 
			this._linksControl.Dock = DockStyle.Fill;
			this._linksControl.Location = new System.Drawing.Point(3, 3);
			this._linksControl.Name = "_linksControl";
			this._linksControl.Size = new System.Drawing.Size(583, 450);
			this._linksControl.TabIndex = 0;
			// 
			// _customFieldsTabPage
			// 
			this._customFieldsTabPage.Controls.Add(this._customValueGrid);
			this._customFieldsTabPage.Location = new System.Drawing.Point(4, 22);
			this._customFieldsTabPage.Name = "_customFieldsTabPage";
			this._customFieldsTabPage.Padding = new Padding(3);
			this._customFieldsTabPage.Size = new System.Drawing.Size(589, 456);
			this._customFieldsTabPage.TabIndex = 1;
			this._customFieldsTabPage.UseVisualStyleBackColor = true;
			// 
			// _customValueGrid
			// 
			this._customValueGrid.AutoScroll = true;
			this._customValueGrid.Dock = DockStyle.Fill;
			this._customValueGrid.EnableOnTheFlyEditing = true;
			this._customValueGrid.Location = new System.Drawing.Point(3, 3);
			this._customValueGrid.Name = "_customValueGrid";
			this._customValueGrid.Padding = new Padding(4);
			this._customValueGrid.Size = new System.Drawing.Size(583, 450);
			this._customValueGrid.TabIndex = 2;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel1.Controls.Add(this._cancelButton);
			this.flowLayoutPanel1.Controls.Add(this._okButton);
			this.flowLayoutPanel1.Dock = DockStyle.Bottom;
			this.flowLayoutPanel1.FlowDirection = FlowDirection.RightToLeft;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 482);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(597, 29);
			this.flowLayoutPanel1.TabIndex = 17;
			// 
			// TaskTemplateSetupScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._tabControl);
			this.Controls.Add(this.flowLayoutPanel1);
			this.Name = "TaskTemplateSetupScreen";
			this.Size = new System.Drawing.Size(597, 511);
			((ISupportInitialize)(this._budgetedAmountCurrencyEditor)).EndInit();
			((ISupportInitialize)(this._calculateAmountUltraCheckEditor)).EndInit();
			((ISupportInitialize)(this._budgetedHoursDropDownCalculator)).EndInit();
			((ISupportInitialize)(this._completeTargetDateTypeDropDownList)).EndInit();
			((ISupportInitialize)(this._startTargetDateTypeDropDownList)).EndInit();
			((ISupportInitialize)(this._targetCompleteDayNumericUpDown)).EndInit();
			((ISupportInitialize)(this._targetCompleteMonthNumericUpDown)).EndInit();
			((ISupportInitialize)(this._targetStartDayNumericUpDown)).EndInit();
			((ISupportInitialize)(this._targetStartMonthNumericUpDown)).EndInit();
			((ISupportInitialize)(this._commentUltraTextEditor)).EndInit();
			((ISupportInitialize)(this._orderUltraTextEditor)).EndInit();
			((ISupportInitialize)(this._activitySearchTextBox)).EndInit();
			((ISupportInitialize)(this._trackingDropDownList)).EndInit();
			((ISupportInitialize)(this._errorProvider)).EndInit();
			this._assignedPanel.ResumeLayout(false);
			this._tabControl.ResumeLayout(false);
			this._taskTabPage.ResumeLayout(false);
			this._tableLayoutPanelTaskTab.ResumeLayout(false);
			this._tableLayoutPanelTaskTab.PerformLayout();
			((ISupportInitialize)(this._descriptionTextBox)).EndInit();
			this._linksTabPage.ResumeLayout(false);
			this._customFieldsTabPage.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Shared source for the edited rows. It must be set, together with DataMember, before
		/// TaskTemplateKey, or OnTaskTemplateKeyChanged throws.
		/// </summary>
		public DataSet DataSource
		{
			get { return _dataSource; }
			set { _dataSource = value; }
		}
		
		/// <summary>
		/// Member name used with DataSource to get the currency manager in AddNewTaskTemplate. An
		/// empty value makes setting the key throw.
		/// </summary>
		public string DataMember
		{
			get { return _dataMember; }
			set { _dataMember = value; }
		}

		/// <summary>
		/// Assigning a different key reloads and rebinds the screen; assigning an equal key does
		/// nothing.
		/// </summary>
		[DefaultValue(null)]
		[Browsable(false)]
		public object TaskTemplateKey
		{
			get { return _taskTemplateKey; }
			set
			{
				// Value comparison on object: a boxed int equal in value to the current key does
				// not run binding again.
				if (!Equals(value, _taskTemplateKey))
				{
					_taskTemplateKey = value;
					this.OnTaskTemplateKeyChanged();
				}
			}
		}

		/// <summary>
		/// Pushes the new state to the editors only when it actually changes.
		/// </summary>
		public bool ReadOnly
		{
			get { return _readOnly; }
			set
			{
				if (_readOnly != value)
				{
					_readOnly = value;
					this.OnReadOnlyChanged();
				}
			}
		}

		#endregion Properties

		#region Interface

		/// <summary>
		/// Adds a row through the currency manager of DataSource and DataMember and fills it with
		/// the given defaults. It takes a key from the data service and commits the row. Setting
		/// TaskTemplateKey then copies the new row into the local set for editing. It returns the
		/// new key, or null when AddNew gave no current row.
		/// </summary>
		public object AddNewTaskTemplate(
			object completionOrder,
			object targetStartMonth,
			object targetStartDay,
			object startTargetDateMethodKey,
			object targetCompleteMonth,
			object targetCompleteDay,
			object completeTargetDateMethodKey,
			object solutionTypeName,
			object solutionTarget,
			object solutionCompletionEvent)
		{
			object answer = null;

			BindingManagerBase bm = BindingContext[_dataSource, _dataMember];

			bm.AddNew();
			// A position of -1 means no current item exists. The answer stays null, but
			// EndCurrentEdit and SetDirty still run.
			if (bm.Position >= 0)
			{
				DataRowView current = bm.Current as DataRowView;
				if (current != null)
				{
					// Remembered so that Undo can remove the row if the user cancels before
					// saving.
					_addedRow = current.Row;
					
					current["completion_order"] = completionOrder;
					current["target_start_month"] = targetStartMonth;
					current["target_start_day"] = targetStartDay;
					current["start__target_date_method_KEY"] = startTargetDateMethodKey;
					current["target_complete_month"] = targetCompleteMonth;
					current["target_complete_day"] = targetCompleteDay;
					current["complete__target_date_method_KEY"] = completeTargetDateMethodKey;
					current["solution_type_name"] = solutionTypeName;
					current["target"] = solutionTarget;
					current["completion_event"] = solutionCompletionEvent;
					// The key is allocated on the client so it is known at once and can be
					// returned and used to filter the row.
					current["task_template_KEY"] = _dataService.AllocateUniqueIdentifier(TaskTemplateEntity.Instance);
					
					answer = current["task_template_KEY"];
				}
			}
			// Committing here puts the row into the shared table, so the Select in BindData finds
			// it when the key is set below.
			bm.EndCurrentEdit();

			// Creating the row with its defaults is not treated as a user change; only later edits
			// make the screen dirty.
			SetDirty(false);

			// Only an int key triggers binding. Any other result is returned without loading the
			// screen.
			if (answer is int)
			{
				TaskTemplateKey = (int)answer;
			}

			return answer;
		}
		
		/// <summary>
		/// Throws away pending control edits on the local Task_Template row and on the model, then
		/// clears dirty. Dirty is cleared even when nothing was ever bound.
		/// </summary>
		public void CancelCurrentEdit()
		{
			if (_localDataSource != null)
			{
				BindingManagerBase bm = BindingContext[_localDataSource, "Task_Template"];
				bm.CancelCurrentEdit();

				bm = BindingContext[_taskTemplateModel];
				bm.CancelCurrentEdit();
			}
			
			SetDirty(false);
		}
		/// <summary>
		/// Pushes pending control values into the local row and the model. Save calls this first so
		/// that validation sees what the user typed.
		/// </summary>
		public void EndCurrentEdit()
		{
			if (_localDataSource != null)
			{
				BindingManagerBase bm = BindingContext[_localDataSource, "Task_Template"];
				bm.EndCurrentEdit();

				bm = BindingContext[_taskTemplateModel];
				bm.EndCurrentEdit();
			}
		}

        /// <summary>
        /// Returns true when the data is valid and either nothing changed or the merge finished. It
        /// returns false silently on control errors. It shows a message and returns false when the
        /// table validation fails.
        /// </summary>
        public virtual bool Save() 
        {
	        EndCurrentEdit();

			// Errors from an earlier attempt are cleared on both sets so that they do not fail or
			// confuse this one.
			DataSetTools.ClearErrors(_dataSource);
	        DataSetTools.ClearErrors(_localDataSource);

	        // The compound & always runs the second validation, so errors are set on both tables
	        // even when the first check fails.
	        bool dataOK = new TaskTemplate(_localDataSource, _dataService).DataValidation();
	        dataOK &= new TaskTemplateAssignment(_localDataSource, _dataService).DataValidation();

            // Refreshes the assignment view's binding before its HasErrors is read below.
            _assignmentView.UpdateBinding();

	        if (dataOK)
	        {
	        	// Errors that belong to controls block the save without a message box, because the
	        	// controls already show them.
	        	if ( !_assignedStaffControl.ValidateControl() ||
	        		 _errorProvider.HasErrors ||
	                 _assignedStaffControl.HasErrors ||
                     _assignmentView.HasErrors )
	            {
	                return false;
	            }

	            // Valid but unchanged data succeeds with no merge.
	            if (!IsDirty)
	            {
	            	return true;
	            }

				// Filter on task_template_KEY equal to the current key. It limits the assignment
				// cleanup to this template's rows.
				string filter = string.Format(
					new DataSetExpressionFormatter(),
					"{0:@} = {1}",
					"task_template_KEY",
					TaskTemplateKey);

				// Delete any removed STAFF_ASSIGNMENT rows...
				ProjectSetupScreen.RemoveDeletedRows(
					_dataSource.Tables["Task_Template_Assignment"],
					_localDataSource.Tables["Task_Template_Assignment"],
					(string)TaskTemplateAssignmentEntity.TaskTemplateAssignmentKey,
					filter);

				// Removes links that are gone from the local copy from the shared set. This runs
				// before the merge. The key is cast to int here.
				ProjectSetupScreen.RemoveDeletedLinks(_dataSource, _localDataSource, "Task_Template", (int) TaskTemplateKey);
				
	        	_dataSource.Merge(_localDataSource);

				// After the merge, the added row belongs to the shared data, so it is cleared to
				// stop a later Undo from deleting it.
				SetDirty(false);

				_addedRow = null;
				_taskTemplateModel.DataSourceRow = null;

			    return true;
	        }

			// Show the error-message, if any...

			string errorMessage = OnGetSaveFailurePrompt();
			// The message is passed through the glossary. An empty message shows no box, for
			// example when the error provider already flagged controls.
			errorMessage = GlossaryTerms.Instance.Translate(errorMessage, null, null);
	        if (errorMessage.Length > 0)
	        {
				MessageBox.Show(this,
					errorMessage,
					BrandManager.GetProductName(Formatter.CurrentUICulture),
					MessageBoxButtons.OK,
					MessageBoxIcon.Asterisk);
			}

	        return false;
        }

        /// <summary>
        /// Cancels pending edits and deletes the row added by AddNewTaskTemplate only while it is
        /// still in the Added state. It then clears dirty state and returns true.
        /// </summary>
        public virtual bool Undo()
        {
			CancelCurrentEdit();
			
            if (_addedRow != null)
            {
                if (_addedRow.RowState == DataRowState.Added)
				{
					_addedRow.Delete();
				}
            }

            _addedRow = null;

            SetDirty(false);

			_taskTemplateModel.DataSourceRow = null;

            return true;
        }

        #endregion

		#region Event Handlers

		/// <summary>
		/// Runs only at run time. It focuses the activity box, wires Enter and Esc to the dialog
		/// buttons, and resets dirty state after loading.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			if (!DesignMode)
			{
				_activitySearchTextBox.Select();

				// Qualifications are shown if the licence enables staff management, if the
				// template has a qualifications filter key, or if it uses the work queue method.
				_assignmentView.QualificationsVisible = 
					_dataService.License.IsStaffManagementEnabled || 
					_taskTemplateModel.StaffQualificationsFilterKey.HasValue || 
					_taskTemplateModel.IsWorkQueueMethod;
				
				// The screen may be hosted without a form, in which case button mapping is
				// skipped.
				Form contextForm = this.FindForm();
				if( contextForm != null )
				{
					contextForm.CancelButton = _cancelButton;
					contextForm.AcceptButton = _okButton;
				}
	
				_errorProvider.UpdateBinding();

				// Values set while loading and binding must not leave the screen dirty when it
				// first appears.
				SetDirty(false);
			}
		}

		#endregion Event Handlers

		#region Overrides

		/// <summary>
		/// Translate for the selected culture
		/// </summary>
		public override void PerformTranslation()
		{
			// Sets every caption from resources and glossary terms for the current UI culture. The
			// local set must already exist, because column captions are written into it. BindData
			// calls this method right after creating that set.
			base.PerformTranslation();

			CultureInfo cultureInfo = Formatter.CurrentUICulture;

			GlossaryTerms terms = GlossaryTerms.Instance;

			// The glossary's singular word for a task is used both as the tab title and inside the
			// task info header.
			string taskSingular = terms.GetGlossaryTerm(CustomTerm.Task).Singular; 

			_taskTabPage.Text = taskSingular;
			_linksTabPage.Text = SetupStrings.TaskTemplateSetupScreen_LinksTabPageText;

			// Custom field tab page
			_customFieldsTabPage.Text = SetupStrings.TaskTemplateSetupScreen_CustomFieldsTabPageText;

			// Identification section
			_identificationHeaderLabel.Text = SetupStrings.TaskTemplateSetupScreen_IdentificationHeaderLabelText;
			_orderLabel.Text = Strings.ManageTasksView_OrderColumnHeader;
			_activityLabel.Text = terms.GetGlossaryTerm(CustomTerm.Action).Singular;

			// Task info section
			_taskInfoHeaderLabel.Text = StringFormatter.Format(SetupStrings.TaskTemplateSetupScreen_TaskInfoHeaderLabelText, taskSingular);
			_trackingLabel.Text = SetupStrings.TaskTemplateSetupScreen_TrackingDescriptionLabelText;

			// Budget section
			_budgetInfoHeaderLabel.Text = SetupStrings.TaskTemplateSetupScreen_BudgetInfoHeaderLabelText;
			_calculateAmountUltraCheckEditor.Text = SetupStrings.TaskTemplateSetupScreen_CalculateAmountUltraCheckEditorText;
			_budgetedHoursLabel.Text = SetupStrings.TaskTemplateSetupScreen_BudgetedHoursLabelText;
			_budgetedAmountLabel.Text = SetupStrings.TaskTemplateSetupScreen_BudgetedAmountLabelText;

			// Target dates section
			_targetDatesHeaderLabel.Text = SetupStrings.TaskTemplateSetupScreen_TargetDatesHeaderLabelText;
			_startTargetDateLabel.Text = SetupStrings.TaskTemplateSetupScreen_TargetStartDateLabelText;
			_targetStartMonthLabel.Text = SetupStrings.TaskTemplateSetupScreen_MonthLabelText;
			_targetStartDayLabel.Text = SetupStrings.TaskTemplateSetupScreen_DayLabelText;

			_completeTargetDateLabel.Text = SetupStrings.TaskTemplateSetupScreen_TargetCompleteDateLabelText;
			_targetCompleteMonthLabel.Text = SetupStrings.TaskTemplateSetupScreen_MonthLabelText;
			_targetCompleteDayLabel.Text = SetupStrings.TaskTemplateSetupScreen_DayLabelText;

			// Assigned section
			_assignedHeaderLabel.Text = terms.GetGlossaryTerm(CustomTerm.TeamMember).Singular;

			// Solution section
			_solutionHeaderLabel.Text = SetupStrings.TaskTemplateSetupScreen_SolutionHeaderLabelText;
			_targetOpenFileDialog.Title = SetupStrings.TaskTemplateSetupScreen_AddSolutionDialogText;

			// Comments section
			_commentHeaderLabel.Text = SetupStrings.TaskTemplateSetupScreen_CommentHeaderLabelText;

			_okButton.Text = Strings.OK;
			_cancelButton.Text = Strings.Cancel;

			_descriptionLabel.Text = DesktopEntityExtensions.GetCaption(cultureInfo, "Task_Template", "description");

			_targetOpenFileDialog.Filter = Strings.SolutionControl_TargetOpenFileDialogFilter;

			GlossaryTerm staffTerms = terms.GetGlossaryTerm(CustomTerm.Staff);

			_assignmentView.Text = staffTerms.Plural;
			_assignmentView.PerformTranslation();

			_solutionControl.PerformTranslation();

			// Update names on grids...
			DataTable taskTemplateTable = _localDataSource.Tables["Task_Template"];

			// Column captions on the local set are set as well, because grids and error texts read
			// them from the DataTable rather than from the labels.
			taskTemplateTable.Columns["tracking_description_KEY"].Caption = SetupStrings.TaskTemplateSetupScreen_TrackingDescriptionLabelText;
			taskTemplateTable.Columns["budgeted_hours"].Caption = SetupStrings.TaskTemplateSetupScreen_BudgetedHoursLabelText;
			taskTemplateTable.Columns["budgeted_amount"].Caption = SetupStrings.TaskTemplateSetupScreen_BudgetedAmountLabelText;
			// Assignment column captions are set in the same culture as the labels.
			DesktopEntityExtensions.SetCaptions(cultureInfo, _localDataSource, TaskTemplateAssignmentEntity.Instance);
			
			// Fix translation issue when translating using tabbed smart view. On project level need to set AutoScroll property
			Tools.SetAutoScroll(_tableLayoutPanelTaskTab, _tableLayoutPanelTaskTab.PreferredSize);
		}

		#endregion Overrides

		#region Task Template

		/// <summary>
		/// Guards the order of calls: the key may only be set after DataSource and DataMember are
		/// set, otherwise InvalidOperationException is thrown.
		/// </summary>
		private void OnTaskTemplateKeyChanged()
		{
			if (_dataSource == null || String.IsNullOrEmpty(_dataMember))
			{
				throw new System.InvalidOperationException("Binding must be done before task template key may be set.");
			}

			// Reloads the local copy and rebinds every control for the new key.
			BindData();
		}

		/// <summary>
		/// Builds the local set once, copies this template's rows into it and binds the controls.
		/// Dirty tracking is suspended throughout, so the merges and bindings done here do not mark
		/// the screen dirty.
		/// </summary>
		private void BindData()
		{
			// Keeps the caller's value so that a nested call does not switch suppression off too
			// early.
			bool suspendState = _isDirtySuspended;
			_isDirtySuspended = true;
			try
			{
				// Created once per screen. Later key changes merge more rows into the same set.
				if (_localDataSource == null)
				{
					// Setup the local ds
					_localDataSource = new DataSet()
					                   	{
					                   		Locale = CultureInfo.InvariantCulture,
					                   	};

					// Fill the schemas of the tables
					TaskTemplateEntity.Instance.FillSchema(_localDataSource, false);
					// Each table gets its schema before any Merge, so merged rows land in tables
					// and columns that already exist.
					TaskTemplateAssignmentEntity.Instance.FillSchema(_localDataSource, false);
					CustomFieldEntity.Instance.FillSchema(_localDataSource, false);
					CustomValueEntity.Instance.FillSchema(_localDataSource, false);

					// Adds the tables the links control needs, including Link_Group, Link and
					// Interaction_Link registered below.
					EntityBase.BuildSchema(_localDataSource, LinksControlData.RequiredEntities);

					// Attach handlers for local ds so it knows when the ds is dirty
					RegisterChangedDirty(_localDataSource.Tables["Task_Template"], TaskTemplateTable_ColumnChanged, TaskTemplateSetupScreen_RowChanged);
					// Any column, row or delete change in these tables marks the screen dirty.
					RegisterChangedDirty(_localDataSource.Tables["Task_Template_Assignment"], TaskTemplateTable_ColumnChanged, TaskTemplateSetupScreen_RowChanged);
					RegisterChangedDirty(_localDataSource.Tables["Link_Group"], TaskTemplateTable_ColumnChanged, TaskTemplateSetupScreen_RowChanged);
					RegisterChangedDirty(_localDataSource.Tables["Link"], TaskTemplateTable_ColumnChanged, TaskTemplateSetupScreen_RowChanged);
					RegisterChangedDirty(_localDataSource.Tables["Interaction_Link"], TaskTemplateTable_ColumnChanged, TaskTemplateSetupScreen_RowChanged);
					RegisterChangedDirty(_localDataSource.Tables["Custom_Value"], TaskTemplateTable_ColumnChanged, TaskTemplateSetupScreen_RowChanged);

					// Call this as translations may change.
					this.PerformTranslation();
				}

				// A null or non-int key skips loading, but the bindings below are still set up.
				if (_taskTemplateKey is int)
				{
					string taskTemplateFilter =
						new StringBuilder("task_template_KEY").Append(" = ").Append(DataSetExpressionFormatter.FormatItem(_taskTemplateKey)).ToString();

					// Merge in the record
					DataRow[] taskTemplateRows = _dataSource.Tables["Task_Template"].Select(taskTemplateFilter);
					// Copies the shared Task_Template row for this key into the local set.
					_localDataSource.Merge(taskTemplateRows);

					// Merge in the assignment
					DataRow[] assignmentRows = _dataSource.Tables["Task_Template_Assignment"].Select(taskTemplateFilter);
					// Copies this template's staff assignment rows into the local set.
					_localDataSource.Merge(assignmentRows);

					// Custom field definitions for the Task table, limited to the columns the
					// shared table already has.
					Expression customFieldExpression = Entities.CustomField
						.Restrict(Fields.TableInformationKey == TableInfo.Task.TableInformationKey)
						.DropAllBut(FieldReference.FromDataTable(_dataSource.Tables["Custom_Field"]));

					// Custom values that belong to this template, with the same column limit.
					Expression customValueExpression = Entities.CustomValue
						.Restrict(Fields.TableInformationKey == TableInfo.TaskTemplate.TableInformationKey
							& Fields.RowKey == (int) _taskTemplateKey)
						.DropAllBut(FieldReference.FromDataTable(_dataSource.Tables["Custom_Value"]));

					// Queries both tables fresh from the data service. The result is used only to
					// reconcile the shared tables below.
					DataSet dataSet = _dataService.QueryTables(new []
                                                               {
                                                               	new TableQuery("Custom_Field", customFieldExpression),
                                                               	new TableQuery("Custom_Value", customValueExpression)
                                                               });

					// Passes the shared values, the queried values, the key column and a filter
					// scoped to this template's rows. It runs before the merges below, so they
					// read the reconciled shared table.
					SetupFacade.RemoveDeletedRows(
						_dataSource.Tables["Custom_Value"],
						dataSet.Tables["Custom_Value"],
						(string)CustomValueEntity.CustomValueKey,
						string.Format(new DataSetExpressionFormatter(),
									  "row_KEY = {0} AND {1:@} = {2}",
									  _taskTemplateKey,
									  CustomValueEntity.TableInformationKey,
									  TableInfo.TaskTemplate.TableInformationKey));

					// Same step for the Task custom field definitions.
					SetupFacade.RemoveDeletedRows(
						_dataSource.Tables["Custom_Field"],
						dataSet.Tables["Custom_Field"],
						(string)CustomFieldEntity.CustomFieldKey,
						string.Format(new DataSetExpressionFormatter(),
					                  "{0:@} = {1}",
					                  CustomFieldEntity.TableInformationKey,
					                  TableInfo.Task.TableInformationKey));

					// Copies the Task custom field definitions into the local set.
					_localDataSource.Merge(
						_dataSource.Tables["Custom_Field"]
							.Select(
						                string.Format(new DataSetExpressionFormatter(),
						                              "{0:@} = {1}",
						                              CustomFieldEntity.TableInformationKey,
						                              TableInfo.Task.TableInformationKey)));

					// Copies this template's custom values into the local set.
					_localDataSource.Merge(
						_dataSource.Tables["Custom_Value"]
							.Select(
						                string.Format(new DataSetExpressionFormatter(),
						                              "{0:@} = {1} AND {2:@} = {3}",
						                              CustomValueEntity.RowKey,
						                              _taskTemplateKey,
						                              CustomValueEntity.TableInformationKey,
						                              TableInfo.TaskTemplate.TableInformationKey)));

					// The assignment view shares the screen's BindingContext, so it works with the
					// same currency managers that CancelCurrentEdit and EndCurrentEdit use.
					_assignmentView.BindingContext = BindingContext;

					_taskTemplateModel = new TaskTemplateModel();
					// The model wraps the local Task_Template row for this key.
					_taskTemplateModel.BindData(_localDataSource, (int) _taskTemplateKey);

					_customValueGrid.OwnerTableName = "Task_Template";
					// Menu texts are lambdas, so the glossary term is read each time a menu is
					// built rather than once here.
					_customValueGrid.AddMenuItemText = () => StringFormatter.Format(SetupStrings.TaskSetupScreen_AddTaskCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular);
					_customValueGrid.EditMenuItemText = () => StringFormatter.Format(SetupStrings.TaskSetupScreen_EditTaskCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular);
					_customValueGrid.DeleteMenuItemText = () => StringFormatter.Format(SetupStrings.TaskSetupScreen_DeleteTaskCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular);

					_customValueGrid.SetDataBinding(_localDataSource, "Custom_Field");
					_customValueGrid.RowKey = (int) _taskTemplateKey;

					// Copies links that are already in the shared set into the local copy.
					LinksControlData.MergeLinks(_dataSource, _localDataSource, "Task_Template", _taskTemplateModel.TaskTemplateKey);

					// The |= keeps the flag true once it is set. Links count as loaded for a row
					// added on this screen, or when Link_Group rows were already merged. Otherwise
					// they are fetched on the first visit to the links tab.
					_taskLinksLoaded |= _addedRow != null || _localDataSource.Tables["Link_Group"].Rows.Count > 0;
				}

				// Bind the activity search text box
				_activitySearchTextBox.KeyMember = "activity_KEY";
				_activitySearchTextBox.DescriptionMember = "activity__description";
				_activitySearchTextBox.FilterActiveOnly = true;
                _activitySearchTextBox.UseDescriptionForDisplayMember = true;

				// Configure the drop down lists
				DropDownListManagerBase.Instance.Configure(_trackingDropDownList, "Tracking_Description", true);
                // Both target date method lists read the same Target_Date_Method source.
                DropDownListManagerBase.Instance.Configure(_completeTargetDateTypeDropDownList, "Target_Date_Method", true);
                DropDownListManagerBase.Instance.Configure(_startTargetDateTypeDropDownList, "Target_Date_Method", true);
				
				// Setup the binding on the order editor
				_orderUltraTextEditor.DataBindings.Add("Value", _localDataSource, "Task_Template.completion_order");
				// Every binding path points into the local set, so edits stay out of the shared
				// source until Save merges them.
				_activitySearchTextBox.DataBindings.Add("Key", _localDataSource, "Task_Template.activity_KEY");
				_descriptionTextBox.DataBindings.Add("Text", _localDataSource, "Task_Template.description");
				_trackingDropDownList.DataBindings.Add("Value", _localDataSource, "Task_Template.tracking_description_KEY");
				_budgetedHoursDropDownCalculator.DataBindings.Add("Text", _localDataSource, "Task_Template.budgeted_hours");
				_budgetedAmountCurrencyEditor.DataBindings.Add("Text", _localDataSource, "Task_Template.budgeted_amount");
				_calculateAmountUltraCheckEditor.DataBindings.Add("Checked", _localDataSource, "Task_Template.budgeted_amount_is_calculated");

				_targetStartMonthNumericUpDown.DataBindings.Add("Value", _localDataSource, "Task_Template.target_start_month");
				_targetStartDayNumericUpDown.DataBindings.Add("Value", _localDataSource, "Task_Template.target_start_day");
				_startTargetDateTypeDropDownList.DataBindings.Add("Value", _localDataSource, "Task_Template.start__target_date_method_KEY");
				_targetCompleteMonthNumericUpDown.DataBindings.Add("Value", _localDataSource, "Task_Template.target_complete_month");
				_targetCompleteDayNumericUpDown.DataBindings.Add("Value", _localDataSource, "Task_Template.target_complete_day");
				_completeTargetDateTypeDropDownList.DataBindings.Add("Value", _localDataSource, "Task_Template.complete__target_date_method_KEY");

				// Configure assigned staff 
				_assignedStaffControl.CreateOnTheFlyScreenDelegate = (a) => new StaffSetupScreen();
				// Links the staff grouping type selector to the staff control. Its value is bound
				// to staff_grouping_type_KEY on the local row.
				_staffAssignmentTypedLinkedMultiSelectionControl.BindData(StaffGroupingTypeEntity.Instance, 1000, _assignedStaffControl);
				_staffAssignmentTypedLinkedMultiSelectionControl.DataBindings.Add("TypeValue", _localDataSource, "Task_Template.staff_grouping_type_KEY");
				// Binds the staff picker to assignment rows, which join this template's key to
				// staff keys and use the staff auto-completer.
				_assignedStaffControl.BindData(
					_localDataSource,
					"Task_Template_Assignment",
					StaffEntity.Instance,
					StaffEntity.StaffKeyColumnDescriptor,
					StaffEntity.StaffIdColumnDescriptor,
					StaffEntity.DescriptionColumnDescriptor,
					(string)TaskTemplateAssignmentEntity.TaskTemplateKey,
					(string)TaskTemplateAssignmentEntity.StaffKey,
					new StaffAutoCompleter());

				// The primary staff choice is stored on the model, not directly on the row.
				_assignedStaffControl.BindPrimaryAssignment(_taskTemplateModel, "PrimaryStaffAssignmentKey");
				// The first key offered becomes primary only while none is set, so later additions
				// do not replace the user's primary choice.
				_assignedStaffControl.AutoPopulatePrimaryKey = (int key) =>
				{
					if (_taskTemplateModel.PrimaryStaffAssignmentKey == null)
					{
						_taskTemplateModel.PrimaryStaffAssignmentKey = key;
					}
				};
				// New assignment rows get this template's key as their parent.
				_assignedStaffControl.ParentPrimaryKey = _taskTemplateModel.TaskTemplateKey;

				_assignmentView.BindControls(_staffAssignmentTypedLinkedMultiSelectionControl, _assignedStaffControl);
				_assignmentView.BindDataSource(_taskTemplateModel);

				_solutionControl.DataBindings.Add("SolutionTypeName", _localDataSource, "Task_Template.solution_type_name");
				_solutionControl.DataBindings.Add("Target", _localDataSource, "Task_Template.target");
				_solutionControl.DataBindings.Add("CompletionEvent", _localDataSource, "Task_Template.completion_event");

				_commentUltraTextEditor.DataBindings.Add("Text", _localDataSource, "Task_Template.comments");

				_linksControl.LinkedTableName = "Task_Template";
				// The links control is bound now only if links are already present. Otherwise the
				// tab change handler binds it after fetching them.
				if (_taskLinksLoaded)
				{
					BindLinksControl();
				}

				// The member is set before the source, so the error provider attaches to the
				// Task_Template table of the local set.
				_errorProvider.DataMember = "Task_Template";
				_errorProvider.DataSource = _localDataSource;
			}
			finally
			{
				// Restored in finally, so a failure while binding does not leave dirty tracking
				// switched off.
				_isDirtySuspended = suspendState;
			}
		}

		/// <summary>
		/// The key is passed as int?, which gives null for a non-int key.
		/// </summary>
		private void BindLinksControl()
		{
			_linksControl.SetDataSource(_localDataSource, _taskTemplateKey as int?);
		}
		
		#endregion Task Template
		
		#region Protected methods

		/// <summary>
		/// Picks the save failure text in this order: the first row error, then an empty result if
		/// the error provider finds control errors (so Save shows no box), then the first column
		/// error, and finally a generic prompt.
		/// </summary>
		protected virtual string OnGetSaveFailurePrompt()
		{
			string answer = DataSetTools.GetFirstRowError(_localDataSource);
			if (answer.Length <= 0)
			{
				if (_errorProvider.CheckForErrors(this))
				{
					return answer;
				}

				answer = DataSetTools.GetFirstColumnError(_localDataSource);
				if (answer.Length <= 0)
				{
					answer = TelveTro.Common.Controls.ControlStrings.SetupView_UnableToSavePrompt;
				}
			}

			return answer;
		}

		/// <summary>
		/// Removes the handler and then adds it, so repeated calls leave a single subscription. The
		/// optional row handler covers both changes and deletions.
		/// </summary>
		protected static void RegisterChangedDirty(DataTable dataTable, DataColumnChangeEventHandler columnChangedHandler, DataRowChangeEventHandler rowChangedHandler)
		{
			dataTable.ColumnChanged -= columnChangedHandler;
			dataTable.ColumnChanged += columnChangedHandler;

			if (rowChangedHandler != null)
			{
				dataTable.RowChanged -= rowChangedHandler;
				dataTable.RowChanged += rowChangedHandler;
				dataTable.RowDeleted -= rowChangedHandler;
				dataTable.RowDeleted += rowChangedHandler;
			}
		}
		#endregion Protected methods

		#region Private methods
		
		/// <summary>
		/// Copies ReadOnly to each editor. The check box is disabled instead, since it is switched
		/// through Enabled.
		/// </summary>
		private void OnReadOnlyChanged()
		{
			_orderUltraTextEditor.ReadOnly = _readOnly;
            _activitySearchTextBox.ReadOnly = _readOnly;
			_descriptionTextBox.ReadOnly = _readOnly;
			_trackingDropDownList.ReadOnly = _readOnly;
			_budgetedHoursDropDownCalculator.ReadOnly = _readOnly;
			_budgetedAmountCurrencyEditor.ReadOnly = _readOnly;
			_calculateAmountUltraCheckEditor.Enabled = !_readOnly;
			_targetStartMonthNumericUpDown.ReadOnly = _readOnly;
			_targetStartDayNumericUpDown.ReadOnly = _readOnly;
			_startTargetDateTypeDropDownList.ReadOnly = _readOnly;
			_targetCompleteMonthNumericUpDown.ReadOnly = _readOnly;
			_targetCompleteDayNumericUpDown.ReadOnly = _readOnly;
			_completeTargetDateTypeDropDownList.ReadOnly = _readOnly;
			_assignmentView.ReadOnly = _readOnly;
			_solutionControl.ReadOnly = _readOnly;
			_commentUltraTextEditor.ReadOnly = _readOnly;
			_customValueGrid.ReadOnly = _readOnly;

			_linksControl.ReadOnly = _readOnly;
		}
		#endregion Private methods

		#region Attributes

		/// <summary>
		/// The dialog closes with OK only when Save succeeds. Otherwise it stays open so the user
		/// can correct errors.
		/// </summary>
		private void OkButton_Click(object sender, EventArgs e)
		{
			if( this.Save() )
			{
				Form activeForm = this.FindForm();
				if( activeForm != null )
				{
					activeForm.DialogResult = DialogResult.OK;
				}
			}
		}

		/// <summary>
		/// Undo returns true, so the dialog then closes with Cancel.
		/// </summary>
		private void CancelButton_Click(object sender, EventArgs e)
		{
			CancelCurrentEdit();

			if( this.Undo() )
			{
				Form activeForm = this.FindForm();
				if( activeForm != null )
				{
					activeForm.DialogResult = DialogResult.Cancel;
				}
			}
		}
		
		/// <summary>
		/// Marks the screen dirty on a column change, except while loading has tracking suspended.
		/// </summary>
		private void TaskTemplateTable_ColumnChanged(object sender, DataColumnChangeEventArgs e)
		{
			if (!_isDirtySuspended)
			{
				SetDirty(true);
			}
		}

		/// <summary>
		/// Also handles RowDeleted, because RegisterChangedDirty subscribes it to both events.
		/// </summary>
		private void TaskTemplateSetupScreen_RowChanged(object sender, DataRowChangeEventArgs e)
		{
			if (!_isDirtySuspended)
			{
				SetDirty(true);
			}
		}

		/// <summary>
		/// Marks the screen dirty when the staff picker reports errors after validation.
		/// </summary>
		private void AssignedStaffControl_Validated(object sender, EventArgs e)
		{
			if( _assignedStaffControl.HasErrors )
			{
				SetDirty(true);
			}
		}

	    /// <summary>
	    /// Copies the assignment view's description into staff__description, but only when
	    /// something has changed.
	    /// </summary>
	    private void _assignmentView_Validated(object sender, EventArgs e)
	    {
	        if (this.IsDirty)
            {
                _taskTemplateModel.DataSourceRow["staff__description"] = _assignmentView.Description;
            }
	    }

	    /// <summary>
	    /// Writes only a different value, so re-selecting the same type raises no column change and
	    /// does not make the screen dirty.
	    /// </summary>
	    private void _staffAssignmentTypedLinkedMultiSelectionControl_TypeValueChanged(object sender, EventArgs e)
	    {
        	DataRow dataRow = _taskTemplateModel.DataSourceRow;
        	object newValue = _staffAssignmentTypedLinkedMultiSelectionControl.TypeValue;
        	if (!Equals(dataRow["staff_grouping_type_KEY"], newValue))
        	{
        		dataRow["staff_grouping_type_KEY"] = newValue;
        	}
	    }

		/// <summary>
		/// Fetches links from the data service the first time the links tab is selected, with dirty
		/// tracking suspended so the fetched rows are not counted as edits.
		/// </summary>
		private void _tabControl_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_tabControl.SelectedTab != null && ReferenceEquals(_tabControl.SelectedTab, _linksTabPage) && !_taskLinksLoaded)
			{
				bool suspendState = _isDirtySuspended;
				_isDirtySuspended = true;
				try
				{
					LinksControlData.Get(_dataService, _localDataSource, "Task_Template", _taskTemplateModel.TaskTemplateKey);

					BindLinksControl();

					_taskLinksLoaded = true;
				}
				finally
				{
					_isDirtySuspended = suspendState;
				}
			}
		}

		/// <summary>
		/// Checking "calculate" resets the amount to 0. For example, an amount of 250 becomes 0.
		/// BeginInvoke defers this until the current event has finished.
		/// </summary>
		private void _calculateAmountUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
		{
			if (_calculateAmountUltraCheckEditor.Checked)
			{
				BeginInvoke(new MethodInvoker(() => _budgetedAmountCurrencyEditor.Value = 0m));
			}
		}

		/// <summary>
		/// An emptied amount editor switches back to calculated and stores 0 instead of an empty
		/// value.
		/// </summary>
		private void _budgetedAmountCurrencyEditor_Validating(object sender, CancelEventArgs e)
		{
			if (_budgetedAmountCurrencyEditor.Value == null)
			{
				_calculateAmountUltraCheckEditor.Checked = true;
				_budgetedAmountCurrencyEditor.Value = 0m;
			}
		}

		/// <summary>
		/// Reads the committed row value after validation. A positive amount, such as 150, unchecks
		/// "calculate" and marks the amount as overridden. An amount of 0 leaves the check box as
		/// it is.
		/// </summary>
		private void _budgetedAmountCurrencyEditor_Validated(object sender, EventArgs e)
		{
			DataRow dataRow = _taskTemplateModel.DataSourceRow;

			if (dataRow != null && !ReadOnly)
			{
				var budgetedAmount = (decimal) dataRow["budgeted_amount"];

				if (budgetedAmount > 0)
				{
					_calculateAmountUltraCheckEditor.Checked = false;
				}
			}
		}

		/// <summary>
		/// Removing the override re-checks "calculate", and the checked-changed handler then sets
		/// the amount to 0.
		/// </summary>
		private void _budgetedAmountCurrencyEditor_DeleteOverrideSelected(object sender, EventArgs e)
		{
			_calculateAmountUltraCheckEditor.Checked = true;
		}

		/// <summary>
		/// Remembers the activity description on entry for comparison in UserChangedValue.
		/// </summary>
		private void _activitySearchTextBox_Enter(object sender, EventArgs e)
		{
			_activityOldValue = _activitySearchTextBox.Description;
		}

		/// <summary>
		/// If the description still equals the previous activity description under the current
		/// culture's comparison, it follows the new activity and is selected. Text the user typed
		/// is left unchanged. The stored value is then refreshed for the next change.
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

		#endregion Attributes
	}
}
