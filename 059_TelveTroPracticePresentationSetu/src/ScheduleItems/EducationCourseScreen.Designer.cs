using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;
using Infragistics.Win.UltraWinGrid;
using ColumnStyle = System.Windows.Forms.ColumnStyle;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
  partial class EducationCourseScreen
  {
    private IContainer components;
    private UltraTextEditor _notesUltraTextEditor;
    private CaptionHeaderLabel _headerLabel4;
    private UltraCheckEditor _reminderCheckEditor;
    private CaptionLabel _label8;
    private CaptionHeaderLabel _cpeCourseInformationHeaderLabel;
    private CaptionLabel _label4;
    private CaptionLabel _label5;
    private CaptionHeaderLabel _datesHeaderLabel;
    private CaptionLabel _deliveryFormatLabel;
    private CaptionLabel _sponsorLabel;
    private CaptionLabel _dunningMessage1Label;
    private EducationSponsorSearchTextBox _educationSponsorSearchTextBox;
    private UltraTextEditor _descriptionUltraTextBox;
    private CaptionHeaderLabel _identificationHeaderLabel;
    private CaptionLabel _staffLabel;
    private BindingSource _educationCourseBindControl;
    private PracticeErrorProvider _errorProvider;
    private LinkedMultiSelectionControl _assignedStaffControl;
    private ReminderControl _reminderDropDownList;
    private CaptionLabel _label6;
    private SmartCalculatorDropDown _budgetedHoursDropDownCalculator;
    private DateTimeComboBox _endDateTimeControl;
    private DateTimeComboBox _startDateTimeControl;
    private CaptionLabel _label2;
    private UltraTextEditor _instructorUltraTextEditor;
    private CaptionLabel _label1;
    private UltraTextEditor _locationUltraTextEditor;
    private SmartCalculatorDropDown _smartCalculatorDropDown1;
    private CaptionHeaderLabel _headerLabel1;
    private CommonAccessGrid _creditsUltraGrid;
    private EducationDeliveryFormatSearchTextBox _deliveryFormatSearchTextBox;
    private CaptionHeaderLabel _assignedHeaderLabel;
    private ContextMenuStrip _deleteMenuStrip;
    private ToolStripMenuItem deleteToolStripMenuItem;
    private UltraCheckEditor _allDayEventultraCheckEditor;
    private BindingSource _dateRangeBindingSource;
    private TableLayoutPanel tableLayoutPanel1;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new Container();
      Infragistics.Win.Appearance budgetedHoursAppearance = new Infragistics.Win.Appearance();
      Infragistics.Win.Appearance costAppearance = new Infragistics.Win.Appearance();
      this._notesUltraTextEditor = new UltraTextEditor();
      this._educationCourseBindControl = new BindingSource(this.components);
      this._headerLabel4 = new CaptionHeaderLabel();
      this._reminderCheckEditor = new UltraCheckEditor();
      this._label8 = new CaptionLabel();
      this._cpeCourseInformationHeaderLabel = new CaptionHeaderLabel();
      this._label4 = new CaptionLabel();
      this._label5 = new CaptionLabel();
      this._datesHeaderLabel = new CaptionHeaderLabel();
      this._deliveryFormatLabel = new CaptionLabel();
      this._sponsorLabel = new CaptionLabel();
      this._dunningMessage1Label = new CaptionLabel();
      this._descriptionUltraTextBox = new UltraTextEditor();
      this._identificationHeaderLabel = new CaptionHeaderLabel();
      this._staffLabel = new CaptionLabel();
      this._label6 = new CaptionLabel();
      this._budgetedHoursDropDownCalculator = new SmartCalculatorDropDown();
      this._dateRangeBindingSource = new BindingSource(this.components);
      this._locationUltraTextEditor = new UltraTextEditor();
      this._instructorUltraTextEditor = new UltraTextEditor();
      this._label1 = new CaptionLabel();
      this._label2 = new CaptionLabel();
      this._smartCalculatorDropDown1 = new SmartCalculatorDropDown();
      this._creditsUltraGrid = new CommonAccessGrid();
      this._deleteMenuStrip = new ContextMenuStrip(this.components);
      this.deleteToolStripMenuItem = new ToolStripMenuItem();
      this._headerLabel1 = new CaptionHeaderLabel();
      this._deliveryFormatSearchTextBox = new EducationDeliveryFormatSearchTextBox();
      this._endDateTimeControl = new DateTimeComboBox();
      this._startDateTimeControl = new DateTimeComboBox();
      this._educationSponsorSearchTextBox = new EducationSponsorSearchTextBox();
      this._errorProvider = new PracticeErrorProvider();
      this._assignedHeaderLabel = new CaptionHeaderLabel();
      this._allDayEventultraCheckEditor = new UltraCheckEditor();
      this.tableLayoutPanel1 = new TableLayoutPanel();
      this._reminderDropDownList = new ReminderControl();
      this._assignedStaffControl = new LinkedMultiSelectionControl();
      ((ISupportInitialize)this._notesUltraTextEditor).BeginInit();
      ((ISupportInitialize)this._educationCourseBindControl).BeginInit();
      ((ISupportInitialize)this._reminderCheckEditor).BeginInit();
      ((ISupportInitialize)this._descriptionUltraTextBox).BeginInit();
      ((ISupportInitialize)this._budgetedHoursDropDownCalculator).BeginInit();
      ((ISupportInitialize)this._dateRangeBindingSource).BeginInit();
      ((ISupportInitialize)this._locationUltraTextEditor).BeginInit();
      ((ISupportInitialize)this._instructorUltraTextEditor).BeginInit();
      ((ISupportInitialize)this._smartCalculatorDropDown1).BeginInit();
      ((ISupportInitialize)this._creditsUltraGrid).BeginInit();
      this._deleteMenuStrip.SuspendLayout();
      ((ISupportInitialize)this._deliveryFormatSearchTextBox).BeginInit();
      ((ISupportInitialize)this._educationSponsorSearchTextBox).BeginInit();
      ((ISupportInitialize)this._errorProvider).BeginInit();
      ((ISupportInitialize)this._allDayEventultraCheckEditor).BeginInit();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      //
      // _notesUltraTextEditor
      //
      this._notesUltraTextEditor.AlwaysInEditMode = true;
      this.tableLayoutPanel1.SetColumnSpan(this._notesUltraTextEditor, 8);
      this._notesUltraTextEditor.DataBindings.Add(new Binding("Text", this._educationCourseBindControl, "ScheduleItemNote", true));
      this._notesUltraTextEditor.Dock = DockStyle.Fill;
      this._notesUltraTextEditor.Location = new Point(11, 383);
      this._notesUltraTextEditor.Multiline = true;
      this._notesUltraTextEditor.Name = "_notesUltraTextEditor";
      this._notesUltraTextEditor.Scrollbars = ScrollBars.Vertical;
      this._notesUltraTextEditor.Size = new Size(805, 229);
      this._notesUltraTextEditor.TabIndex = 30;
      //
      // _educationCourseBindControl
      //
      this._educationCourseBindControl.DataSource = typeof(ModelList<EducationCourseModel>);
      //
      // _headerLabel4
      //
      this._headerLabel4.AutoSize = true;
      this.tableLayoutPanel1.SetColumnSpan(this._headerLabel4, 9);
      this._headerLabel4.Dock = DockStyle.Fill;
      this._headerLabel4.Location = new Point(11, 354);
      this._headerLabel4.Margin = new Padding(3, 0, 9, 0);
      this._headerLabel4.MinimumSize = new Size(0, 27);
      this._headerLabel4.Name = "_headerLabel4";
      this._headerLabel4.Size = new Size(814, 27);
      this._headerLabel4.TabIndex = 29;
      //
      // _reminderCheckEditor
      //
      this._reminderCheckEditor.AutoSize = true;
      this._reminderCheckEditor.DataBindings.Add(new Binding("CheckedValue", this._educationCourseBindControl, "Reminder", true, DataSourceUpdateMode.OnPropertyChanged));
      this._reminderCheckEditor.Dock = DockStyle.Fill;
      this._reminderCheckEditor.Location = new Point(467, 305);
      this._reminderCheckEditor.Margin = new Padding(6, 3, 3, 3);
      this._reminderCheckEditor.Name = "_reminderCheckEditor";
      this._reminderCheckEditor.Size = new Size(44, 20);
      this._reminderCheckEditor.TabIndex = 27;
      this._reminderCheckEditor.CheckedChanged += new System.EventHandler(this._reminderCheckEditor_CheckedChanged);
      //
      // _label8
      //
      this._label8.AutoSize = true;
      this._label8.Dock = DockStyle.Fill;
      this._label8.Location = new Point(21, 276);
      this._label8.Name = "_label8";
      this._label8.Size = new Size(126, 26);
      this._label8.TabIndex = 18;
      //
      // _cpeCourseInformationHeaderLabel
      //
      this._cpeCourseInformationHeaderLabel.AutoSize = true;
      this.tableLayoutPanel1.SetColumnSpan(this._cpeCourseInformationHeaderLabel, 3);
      this._cpeCourseInformationHeaderLabel.Dock = DockStyle.Fill;
      this._cpeCourseInformationHeaderLabel.Location = new Point(11, 253);
      this._cpeCourseInformationHeaderLabel.Margin = new Padding(3, 5, 0, 6);
      this._cpeCourseInformationHeaderLabel.Name = "_cpeCourseInformationHeaderLabel";
      this._cpeCourseInformationHeaderLabel.Size = new Size(432, 17);
      this._cpeCourseInformationHeaderLabel.TabIndex = 17;
      //
      // _label4
      //
      this._label4.AutoSize = true;
      this.tableLayoutPanel1.SetColumnSpan(this._label4, 2);
      this._label4.Dock = DockStyle.Fill;
      this._label4.Location = new Point(464, 56);
      this._label4.Name = "_label4";
      this._label4.Size = new Size(59, 26);
      this._label4.TabIndex = 10;
      //
      // _label5
      //
      this._label5.AutoSize = true;
      this.tableLayoutPanel1.SetColumnSpan(this._label5, 2);
      this._label5.Dock = DockStyle.Fill;
      this._label5.Location = new Point(464, 30);
      this._label5.Name = "_label5";
      this._label5.Size = new Size(59, 26);
      this._label5.TabIndex = 8;
      //
      // _datesHeaderLabel
      //
      this._datesHeaderLabel.AutoSize = true;
      this.tableLayoutPanel1.SetColumnSpan(this._datesHeaderLabel, 5);
      this._datesHeaderLabel.Dock = DockStyle.Fill;
      this._datesHeaderLabel.Location = new Point(454, 8);
      this._datesHeaderLabel.Margin = new Padding(3, 0, 9, 6);
      this._datesHeaderLabel.Name = "_datesHeaderLabel";
      this._datesHeaderLabel.Size = new Size(371, 16);
      this._datesHeaderLabel.TabIndex = 7;
      //
      // _deliveryFormatLabel
      //
      this._deliveryFormatLabel.AutoSize = true;
      this._deliveryFormatLabel.Dock = DockStyle.Fill;
      this._deliveryFormatLabel.Location = new Point(21, 82);
      this._deliveryFormatLabel.Name = "_deliveryFormatLabel";
      this._deliveryFormatLabel.Size = new Size(126, 26);
      this._deliveryFormatLabel.TabIndex = 5;
      //
      // _sponsorLabel
      //
      this._sponsorLabel.AutoSize = true;
      this._sponsorLabel.Dock = DockStyle.Fill;
      this._sponsorLabel.Location = new Point(21, 56);
      this._sponsorLabel.Name = "_sponsorLabel";
      this._sponsorLabel.Size = new Size(126, 26);
      this._sponsorLabel.TabIndex = 3;
      //
      // _dunningMessage1Label
      //
      this._dunningMessage1Label.AutoSize = true;
      this._dunningMessage1Label.Dock = DockStyle.Fill;
      this._dunningMessage1Label.Location = new Point(21, 30);
      this._dunningMessage1Label.Name = "_dunningMessage1Label";
      this._dunningMessage1Label.Size = new Size(126, 26);
      this._dunningMessage1Label.TabIndex = 1;
      //
      // _descriptionUltraTextBox
      //
      this._descriptionUltraTextBox.DataBindings.Add(new Binding("Text", this._educationCourseBindControl, "Description", true, DataSourceUpdateMode.OnPropertyChanged));
      this._descriptionUltraTextBox.Dock = DockStyle.Fill;
      this._descriptionUltraTextBox.Location = new Point(153, 33);
      this._descriptionUltraTextBox.Name = "_descriptionUltraTextBox";
      this._descriptionUltraTextBox.Size = new Size(287, 21);
      this._descriptionUltraTextBox.TabIndex = 2;
      //
      // _identificationHeaderLabel
      //
      this._identificationHeaderLabel.AutoSize = true;
      this.tableLayoutPanel1.SetColumnSpan(this._identificationHeaderLabel, 3);
      this._identificationHeaderLabel.Dock = DockStyle.Fill;
      this._identificationHeaderLabel.Location = new Point(11, 8);
      this._identificationHeaderLabel.Margin = new Padding(3, 0, 0, 6);
      this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
      this._identificationHeaderLabel.Size = new Size(432, 16);
      this._identificationHeaderLabel.TabIndex = 0;
      //
      // _staffLabel
      //
      this._staffLabel.AutoSize = true;
      this.tableLayoutPanel1.SetColumnSpan(this._staffLabel, 2);
      this._staffLabel.Dock = DockStyle.Fill;
      this._staffLabel.Location = new Point(464, 276);
      this._staffLabel.Name = "_staffLabel";
      this._staffLabel.Size = new Size(59, 26);
      this._staffLabel.TabIndex = 25;
      //
      // _label6
      //
      this._label6.AutoSize = true;
      this.tableLayoutPanel1.SetColumnSpan(this._label6, 2);
      this._label6.Dock = DockStyle.Fill;
      this._label6.Location = new Point(464, 82);
      this._label6.Name = "_label6";
      this._label6.Size = new Size(59, 26);
      this._label6.TabIndex = 12;
      //
      // _budgetedHoursDropDownCalculator
      //
      budgetedHoursAppearance.TextHAlignAsString = "Right";
      this._budgetedHoursDropDownCalculator.Appearance = budgetedHoursAppearance;
      this._budgetedHoursDropDownCalculator.CalculatorDropDownStyle = CalculatorDropDownStyle.DropDown;
      this._budgetedHoursDropDownCalculator.CalculatorShowMemoryButtons = false;
      this._budgetedHoursDropDownCalculator.DataBindings.Add(new Binding("Enabled", this._dateRangeBindingSource, "BudgetedHoursEnabled", true, DataSourceUpdateMode.Never));
      this._budgetedHoursDropDownCalculator.DataBindings.Add(new Binding("Value", this._dateRangeBindingSource, "BudgetedHours", true));
      this._budgetedHoursDropDownCalculator.Dock = DockStyle.Fill;
      this._budgetedHoursDropDownCalculator.Location = new Point(529, 85);
      this._budgetedHoursDropDownCalculator.Name = "_budgetedHoursDropDownCalculator";
      this._budgetedHoursDropDownCalculator.Size = new Size(287, 21);
      this._budgetedHoursDropDownCalculator.TabIndex = 13;
      //
      // _dateRangeBindingSource
      //
      this._dateRangeBindingSource.DataSource = typeof(DateTimeRangeDisplayManager);
      //
      // _locationUltraTextEditor
      //
      this._locationUltraTextEditor.DataBindings.Add(new Binding("Text", this._educationCourseBindControl, "Location", true, DataSourceUpdateMode.OnPropertyChanged));
      this._locationUltraTextEditor.Dock = DockStyle.Fill;
      this._locationUltraTextEditor.Location = new Point(153, 279);
      this._locationUltraTextEditor.Name = "_locationUltraTextEditor";
      this._locationUltraTextEditor.Size = new Size(287, 21);
      this._locationUltraTextEditor.TabIndex = 19;
      //
      // _instructorUltraTextEditor
      //
      this._instructorUltraTextEditor.DataBindings.Add(new Binding("Text", this._educationCourseBindControl, "Instructor", true, DataSourceUpdateMode.OnPropertyChanged));
      this._instructorUltraTextEditor.Dock = DockStyle.Fill;
      this._instructorUltraTextEditor.Location = new Point(153, 305);
      this._instructorUltraTextEditor.Name = "_instructorUltraTextEditor";
      this._instructorUltraTextEditor.Size = new Size(287, 21);
      this._instructorUltraTextEditor.TabIndex = 21;
      //
      // _label1
      //
      this._label1.AutoSize = true;
      this._label1.Dock = DockStyle.Fill;
      this._label1.Location = new Point(21, 302);
      this._label1.Name = "_label1";
      this._label1.Size = new Size(126, 26);
      this._label1.TabIndex = 20;
      //
      // _label2
      //
      this._label2.AutoSize = true;
      this._label2.Dock = DockStyle.Fill;
      this._label2.Location = new Point(21, 328);
      this._label2.Name = "_label2";
      this._label2.Size = new Size(126, 26);
      this._label2.TabIndex = 22;
      //
      // _smartCalculatorDropDown1
      //
      costAppearance.TextHAlignAsString = "Right";
      this._smartCalculatorDropDown1.Appearance = costAppearance;
      this._smartCalculatorDropDown1.CalculatorDropDownStyle = CalculatorDropDownStyle.DropDown;
      this._smartCalculatorDropDown1.CalculatorShowMemoryButtons = false;
      this._smartCalculatorDropDown1.DataBindings.Add(new Binding("Value", this._educationCourseBindControl, "Cost", true));
      this._smartCalculatorDropDown1.Dock = DockStyle.Fill;
      this._smartCalculatorDropDown1.ImpliedDecimal = ImpliedDecimalType.Default;
      this._smartCalculatorDropDown1.Location = new Point(153, 331);
      this._smartCalculatorDropDown1.Name = "_smartCalculatorDropDown1";
      this._smartCalculatorDropDown1.Size = new Size(287, 21);
      this._smartCalculatorDropDown1.TabIndex = 23;
      //
      // _creditsUltraGrid
      //
      this.tableLayoutPanel1.SetColumnSpan(this._creditsUltraGrid, 7);
      this._creditsUltraGrid.ContextMenuStrip = this._deleteMenuStrip;
      this._creditsUltraGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.FixedAddRowOnTop;
      this._creditsUltraGrid.DisplayLayout.Override.SupportDataErrorInfo = SupportDataErrorInfo.RowsAndCells;
      this._creditsUltraGrid.Dock = DockStyle.Fill;
      this._creditsUltraGrid.Location = new Point(21, 153);
      this._creditsUltraGrid.Name = "_creditsUltraGrid";
      this._creditsUltraGrid.Size = new Size(795, 92);
      this._creditsUltraGrid.TabIndex = 16;
      this._creditsUltraGrid.UpdateMode = UpdateMode.OnUpdate;
      this._creditsUltraGrid.InitializeLayout += new InitializeLayoutEventHandler(this._creditsUltraGrid_InitializeLayout);
      //
      // _deleteMenuStrip
      //
      this._deleteMenuStrip.Items.AddRange(new ToolStripItem[] { this.deleteToolStripMenuItem });
      this._deleteMenuStrip.Name = "_deleteMenuStrip";
      this._deleteMenuStrip.RenderMode = ToolStripRenderMode.System;
      this._deleteMenuStrip.ShowImageMargin = false;
      this._deleteMenuStrip.Size = new Size(43, 26);
      //
      // deleteToolStripMenuItem
      //
      this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
      this.deleteToolStripMenuItem.Size = new Size(42, 22);
      this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
      //
      // _headerLabel1
      //
      this._headerLabel1.AutoSize = true;
      this.tableLayoutPanel1.SetColumnSpan(this._headerLabel1, 9);
      this._headerLabel1.Dock = DockStyle.Fill;
      this._headerLabel1.Location = new Point(11, 126);
      this._headerLabel1.Margin = new Padding(3, 0, 9, 0);
      this._headerLabel1.Name = "_headerLabel1";
      this._headerLabel1.Size = new Size(814, 24);
      this._headerLabel1.TabIndex = 15;
      //
      // _deliveryFormatSearchTextBox
      //
      this._deliveryFormatSearchTextBox.AllowAdd = false;
      this._deliveryFormatSearchTextBox.AllowDelete = false;
      this._deliveryFormatSearchTextBox.AllowEdit = false;
      this._deliveryFormatSearchTextBox.DataBindings.Add(new Binding("Key", this._educationCourseBindControl, "DeliveryFormat", true, DataSourceUpdateMode.OnPropertyChanged));
      this._deliveryFormatSearchTextBox.Dock = DockStyle.Fill;
      this._deliveryFormatSearchTextBox.Location = new Point(153, 85);
      this._deliveryFormatSearchTextBox.Name = "_deliveryFormatSearchTextBox";
      this._deliveryFormatSearchTextBox.Size = new Size(287, 21);
      this._deliveryFormatSearchTextBox.TabIndex = 6;
      this._deliveryFormatSearchTextBox.UseDescriptionForDisplayMember = true;
      //
      // _endDateTimeControl
      //
      this._endDateTimeControl.AutoValidate = AutoValidate.EnablePreventFocusChange;
      this._endDateTimeControl.BackColor = Color.Transparent;
      this._endDateTimeControl.DataBindings.Add(new Binding("Value", this._dateRangeBindingSource, "End", true, DataSourceUpdateMode.OnPropertyChanged));
      this._endDateTimeControl.DataBindings.Add(new Binding("TimeControlsEnabled", this._dateRangeBindingSource, "TimeControlsEnabled", true, DataSourceUpdateMode.OnPropertyChanged));
      this._endDateTimeControl.Dock = DockStyle.Fill;
      this._endDateTimeControl.Location = new Point(529, 59);
      this._endDateTimeControl.Margin = new Padding(3, 3, 3, 0);
      this._endDateTimeControl.Name = "_endDateTimeControl";
      this._endDateTimeControl.Size = new Size(287, 23);
      this._endDateTimeControl.TabIndex = 11;
      //
      // _startDateTimeControl
      //
      this._startDateTimeControl.AutoValidate = AutoValidate.EnablePreventFocusChange;
      this._startDateTimeControl.BackColor = Color.Transparent;
      this._startDateTimeControl.DataBindings.Add(new Binding("Value", this._dateRangeBindingSource, "Start", true, DataSourceUpdateMode.OnPropertyChanged));
      this._startDateTimeControl.DataBindings.Add(new Binding("TimeControlsEnabled", this._dateRangeBindingSource, "TimeControlsEnabled", true, DataSourceUpdateMode.OnPropertyChanged));
      this._startDateTimeControl.Dock = DockStyle.Fill;
      this._startDateTimeControl.Location = new Point(529, 33);
      this._startDateTimeControl.Margin = new Padding(3, 3, 3, 0);
      this._startDateTimeControl.Name = "_startDateTimeControl";
      this._startDateTimeControl.Size = new Size(287, 23);
      this._startDateTimeControl.TabIndex = 9;
      //
      // _educationSponsorSearchTextBox
      //
      this._educationSponsorSearchTextBox.DataBindings.Add(new Binding("Value", this._educationCourseBindControl, "EducationSponsorDescription", true));
      this._educationSponsorSearchTextBox.Dock = DockStyle.Fill;
      this._educationSponsorSearchTextBox.Location = new Point(153, 59);
      this._educationSponsorSearchTextBox.Name = "_educationSponsorSearchTextBox";
      this._educationSponsorSearchTextBox.Size = new Size(287, 21);
      this._educationSponsorSearchTextBox.TabIndex = 4;
      //
      // _errorProvider
      //
      this._errorProvider.ContainerControl = this;
      this._errorProvider.DataSource = this._educationCourseBindControl;
      //
      // _assignedHeaderLabel
      //
      this._assignedHeaderLabel.AutoSize = true;
      this.tableLayoutPanel1.SetColumnSpan(this._assignedHeaderLabel, 5);
      this._assignedHeaderLabel.Dock = DockStyle.Fill;
      this._assignedHeaderLabel.Location = new Point(454, 253);
      this._assignedHeaderLabel.Margin = new Padding(3, 5, 0, 6);
      this._assignedHeaderLabel.Name = "_assignedHeaderLabel";
      this._assignedHeaderLabel.Size = new Size(380, 17);
      this._assignedHeaderLabel.TabIndex = 24;
      //
      // _allDayEventultraCheckEditor
      //
      this._allDayEventultraCheckEditor.AutoSize = true;
      this.tableLayoutPanel1.SetColumnSpan(this._allDayEventultraCheckEditor, 3);
      this._allDayEventultraCheckEditor.DataBindings.Add(new Binding("Checked", this._dateRangeBindingSource, "AllDayEvent", true, DataSourceUpdateMode.OnPropertyChanged));
      this._allDayEventultraCheckEditor.Dock = DockStyle.Fill;
      this._allDayEventultraCheckEditor.Location = new Point(467, 111);
      this._allDayEventultraCheckEditor.Margin = new Padding(6, 3, 3, 0);
      this._allDayEventultraCheckEditor.Name = "_allDayEventultraCheckEditor";
      this._allDayEventultraCheckEditor.Size = new Size(349, 15);
      this._allDayEventultraCheckEditor.TabIndex = 14;
      //
      // tableLayoutPanel1
      //
      this.tableLayoutPanel1.ColumnCount = 10;
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12F));
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 15F));
      this.tableLayoutPanel1.Controls.Add(this._notesUltraTextEditor, 1, 13);
      this.tableLayoutPanel1.Controls.Add(this._identificationHeaderLabel, 1, 1);
      this.tableLayoutPanel1.Controls.Add(this._headerLabel4, 1, 12);
      this.tableLayoutPanel1.Controls.Add(this._smartCalculatorDropDown1, 3, 11);
      this.tableLayoutPanel1.Controls.Add(this._assignedHeaderLabel, 5, 8);
      this.tableLayoutPanel1.Controls.Add(this._label2, 2, 11);
      this.tableLayoutPanel1.Controls.Add(this._allDayEventultraCheckEditor, 6, 5);
      this.tableLayoutPanel1.Controls.Add(this._reminderDropDownList, 8, 10);
      this.tableLayoutPanel1.Controls.Add(this._instructorUltraTextEditor, 3, 10);
      this.tableLayoutPanel1.Controls.Add(this._reminderCheckEditor, 6, 10);
      this.tableLayoutPanel1.Controls.Add(this._label1, 2, 10);
      this.tableLayoutPanel1.Controls.Add(this._headerLabel1, 1, 6);
      this.tableLayoutPanel1.Controls.Add(this._locationUltraTextEditor, 3, 9);
      this.tableLayoutPanel1.Controls.Add(this._assignedStaffControl, 8, 9);
      this.tableLayoutPanel1.Controls.Add(this._datesHeaderLabel, 5, 1);
      this.tableLayoutPanel1.Controls.Add(this._staffLabel, 6, 9);
      this.tableLayoutPanel1.Controls.Add(this._dunningMessage1Label, 2, 2);
      this.tableLayoutPanel1.Controls.Add(this._deliveryFormatSearchTextBox, 3, 4);
      this.tableLayoutPanel1.Controls.Add(this._descriptionUltraTextBox, 3, 2);
      this.tableLayoutPanel1.Controls.Add(this._label5, 6, 2);
      this.tableLayoutPanel1.Controls.Add(this._startDateTimeControl, 8, 2);
      this.tableLayoutPanel1.Controls.Add(this._label8, 2, 9);
      this.tableLayoutPanel1.Controls.Add(this._sponsorLabel, 2, 3);
      this.tableLayoutPanel1.Controls.Add(this._educationSponsorSearchTextBox, 3, 3);
      this.tableLayoutPanel1.Controls.Add(this._label4, 6, 3);
      this.tableLayoutPanel1.Controls.Add(this._cpeCourseInformationHeaderLabel, 1, 8);
      this.tableLayoutPanel1.Controls.Add(this._budgetedHoursDropDownCalculator, 8, 4);
      this.tableLayoutPanel1.Controls.Add(this._endDateTimeControl, 8, 3);
      this.tableLayoutPanel1.Controls.Add(this._label6, 6, 4);
      this.tableLayoutPanel1.Controls.Add(this._deliveryFormatLabel, 2, 4);
      this.tableLayoutPanel1.Controls.Add(this._creditsUltraGrid, 2, 7);
      this.tableLayoutPanel1.Dock = DockStyle.Fill;
      this.tableLayoutPanel1.Location = new Point(0, 0);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 15;
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 8F));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 18F));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 24F));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 26F));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50F));
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 2F));
      this.tableLayoutPanel1.Size = new Size(834, 617);
      this.tableLayoutPanel1.TabIndex = 0;
      //
      // _reminderDropDownList
      //
      this._reminderDropDownList.AutoSize = true;
      this._reminderDropDownList.DataBindings.Add(new Binding("Duration", this._educationCourseBindControl, "ReminderDuration", true));
      this._reminderDropDownList.Dock = DockStyle.Fill;
      this._reminderDropDownList.Duration = 0L;
      this._reminderDropDownList.Location = new Point(529, 305);
      this._reminderDropDownList.Margin = new Padding(3, 3, 4, 1);
      this._reminderDropDownList.Name = "_reminderDropDownList";
      this._reminderDropDownList.ReadOnly = false;
      this._reminderDropDownList.Size = new Size(286, 22);
      this._reminderDropDownList.TabIndex = 28;
      //
      // _assignedStaffControl
      //
      this._assignedStaffControl.BackColor = Color.Transparent;
      this._assignedStaffControl.DataBindings.Add(new Binding("StaffAssignments", this._educationCourseBindControl, "StaffAssignments", true, DataSourceUpdateMode.Never));
      this._assignedStaffControl.Dock = DockStyle.Fill;
      this._assignedStaffControl.Location = new Point(526, 276);
      this._assignedStaffControl.Margin = new Padding(0);
      this._assignedStaffControl.Name = "_assignedStaffControl";
      this._assignedStaffControl.OnlyAllowOneSelection = false;
      this._assignedStaffControl.Size = new Size(293, 26);
      this._assignedStaffControl.TabIndex = 26;
      //
      // EducationCourseScreen
      //
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.BackColor = SystemColors.ControlLightLight;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Name = "EducationCourseScreen";
      this.Size = new Size(834, 617);
      ((ISupportInitialize)this._notesUltraTextEditor).EndInit();
      ((ISupportInitialize)this._educationCourseBindControl).EndInit();
      ((ISupportInitialize)this._reminderCheckEditor).EndInit();
      ((ISupportInitialize)this._descriptionUltraTextBox).EndInit();
      ((ISupportInitialize)this._budgetedHoursDropDownCalculator).EndInit();
      ((ISupportInitialize)this._dateRangeBindingSource).EndInit();
      ((ISupportInitialize)this._locationUltraTextEditor).EndInit();
      ((ISupportInitialize)this._instructorUltraTextEditor).EndInit();
      ((ISupportInitialize)this._smartCalculatorDropDown1).EndInit();
      ((ISupportInitialize)this._creditsUltraGrid).EndInit();
      this._deleteMenuStrip.ResumeLayout(false);
      ((ISupportInitialize)this._deliveryFormatSearchTextBox).EndInit();
      ((ISupportInitialize)this._educationSponsorSearchTextBox).EndInit();
      ((ISupportInitialize)this._errorProvider).EndInit();
      ((ISupportInitialize)this._allDayEventultraCheckEditor).EndInit();
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);
    }
  }
}
