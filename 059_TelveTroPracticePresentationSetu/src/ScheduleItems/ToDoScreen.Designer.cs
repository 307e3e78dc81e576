namespace TelveTro.Practice.Presentation.Setup.ScheduleItems {
    partial class ToDoScreen {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this._todoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._notesUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this.headerLabel4 = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._reminderCheckBox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._assignedHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this.label7 = new TelveTro.Common.Controls.CaptionLabel();
            this.label8 = new TelveTro.Common.Controls.CaptionLabel();
            this._toDoHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this.label4 = new TelveTro.Common.Controls.CaptionLabel();
            this.label5 = new TelveTro.Common.Controls.CaptionLabel();
            this.label6 = new TelveTro.Common.Controls.CaptionLabel();
            this._datesHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._activityLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._engagementLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._clientLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._dunningMessage1Label = new TelveTro.Common.Controls.CaptionLabel();
            this._descriptionUltraTextBox = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._IdentificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._priorityDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._trackingDescriptionDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._budgetedHoursDropDownCalculator = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._reminderDateTimeControl = new TelveTro.Practice.Controls.DateTimeComboBox();
            this._recurrenceButton = new TelveTro.Practice.Presentation.Setup.ScheduleItems.ScheduleItemRecurrenceButton();
            this._endDateTimeControl = new TelveTro.Practice.Controls.DateTimeComboBox();
            this._dateRangeBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._startDateTimeControl = new TelveTro.Practice.Controls.DateTimeComboBox();
            this._clientSearchTextBox = new TelveTro.Practice.Controls.Grid.ClientSearchTextBox();
            this._engagementSearchTextBox = new TelveTro.Practice.Controls.Grid.EngagementSearchTextBox();
            this._activitySearchTextBox = new TelveTro.Practice.Controls.Grid.ActivitySearchTextBox();
            this._assignedStaffControl = new TelveTro.Practice.Presentation.Setup.LinkedMultiSelectionControl();
            this._assignmentView = new TelveTro.Practice.Presentation.Setup.AssignmentView();
            this._errorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            ((System.ComponentModel.ISupportInitialize)(this._todoBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._notesUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._reminderCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._priorityDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackingDescriptionDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._budgetedHoursDropDownCalculator)).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dateRangeBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._engagementSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._activitySearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _todoBindingSource
            // 
            this._todoBindingSource.DataSource = typeof(TelveTro.Common.Models.ModelList<TelveTro.PracticeSchema.TableModules.Models.ToDoModel>);
            // 
            // _notesUltraTextEditor
            // 
            this._notesUltraTextEditor.AlwaysInEditMode = true;
            this._tableLayoutPanel.SetColumnSpan(this._notesUltraTextEditor, 8);
            this._notesUltraTextEditor.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._todoBindingSource, "ScheduleItemNote", true));
            this._notesUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._notesUltraTextEditor.Location = new System.Drawing.Point(21, 331);
            this._notesUltraTextEditor.MinimumSize = new System.Drawing.Size(0, 28);
            this._notesUltraTextEditor.Multiline = true;
            this._notesUltraTextEditor.Name = "_notesUltraTextEditor";
            this._notesUltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._notesUltraTextEditor.Size = new System.Drawing.Size(681, 28);
            this._notesUltraTextEditor.TabIndex = 28;
            // 
            // headerLabel4
            // 
            this._tableLayoutPanel.SetColumnSpan(this.headerLabel4, 10);
            this.headerLabel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.headerLabel4.Location = new System.Drawing.Point(11, 300);
            this.headerLabel4.MinimumSize = new System.Drawing.Size(0, 27);
            this.headerLabel4.Name = "headerLabel4";
            this.headerLabel4.Size = new System.Drawing.Size(704, 28);
            this.headerLabel4.TabIndex = 27;
            // 
            // _reminderCheckBox
            // 
            this._reminderCheckBox.AutoSize = true;
            this._reminderCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("CheckedValue", this._todoBindingSource, "Reminder", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._reminderCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reminderCheckBox.Location = new System.Drawing.Point(397, 275);
            this._reminderCheckBox.Name = "_reminderCheckBox";
            this._reminderCheckBox.Size = new System.Drawing.Size(23, 22);
            this._reminderCheckBox.TabIndex = 25;
            this._reminderCheckBox.CheckedChanged += new System.EventHandler(this._reminderCheckBox_CheckedChanged);
            // 
            // _assignedHeaderLabel
            // 
            this._assignedHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._assignedHeaderLabel, 5);
            this._assignedHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._assignedHeaderLabel.Location = new System.Drawing.Point(387, 148);
            this._assignedHeaderLabel.MinimumSize = new System.Drawing.Size(0, 27);
            this._assignedHeaderLabel.Name = "_assignedHeaderLabel";
            this._assignedHeaderLabel.Size = new System.Drawing.Size(315, 28);
            this._assignedHeaderLabel.TabIndex = 23;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label7.Location = new System.Drawing.Point(21, 204);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(126, 28);
            this.label7.TabIndex = 12;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label8.Location = new System.Drawing.Point(21, 176);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(126, 28);
            this.label8.TabIndex = 10;
            // 
            // _toDoHeaderLabel
            // 
            this._toDoHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._toDoHeaderLabel, 3);
            this._toDoHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._toDoHeaderLabel.Location = new System.Drawing.Point(11, 148);
            this._toDoHeaderLabel.MinimumSize = new System.Drawing.Size(0, 27);
            this._toDoHeaderLabel.Name = "_toDoHeaderLabel";
            this._toDoHeaderLabel.Size = new System.Drawing.Size(362, 28);
            this._toDoHeaderLabel.TabIndex = 9;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this.label4, 2);
            this.label4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label4.Location = new System.Drawing.Point(397, 64);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(35, 28);
            this.label4.TabIndex = 18;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this.label5, 2);
            this.label5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label5.Location = new System.Drawing.Point(397, 36);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(35, 28);
            this.label5.TabIndex = 16;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this.label6, 2);
            this.label6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label6.Location = new System.Drawing.Point(397, 92);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(35, 28);
            this.label6.TabIndex = 20;
            // 
            // _datesHeaderLabel
            // 
            this._datesHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._datesHeaderLabel, 5);
            this._datesHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._datesHeaderLabel.Location = new System.Drawing.Point(387, 8);
            this._datesHeaderLabel.MinimumSize = new System.Drawing.Size(0, 27);
            this._datesHeaderLabel.Name = "_datesHeaderLabel";
            this._datesHeaderLabel.Size = new System.Drawing.Size(315, 28);
            this._datesHeaderLabel.TabIndex = 15;
            // 
            // _activityLabel
            // 
            this._activityLabel.AutoSize = true;
            this._activityLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._activityLabel.Location = new System.Drawing.Point(21, 120);
            this._activityLabel.Name = "_activityLabel";
            this._activityLabel.Size = new System.Drawing.Size(126, 28);
            this._activityLabel.TabIndex = 7;
            // 
            // _engagementLabel
            // 
            this._engagementLabel.AutoSize = true;
            this._engagementLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._engagementLabel.Location = new System.Drawing.Point(21, 92);
            this._engagementLabel.Name = "_engagementLabel";
            this._engagementLabel.Size = new System.Drawing.Size(126, 28);
            this._engagementLabel.TabIndex = 5;
            // 
            // _clientLabel
            // 
            this._clientLabel.AutoSize = true;
            this._clientLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._clientLabel.Location = new System.Drawing.Point(21, 64);
            this._clientLabel.Name = "_clientLabel";
            this._clientLabel.Size = new System.Drawing.Size(126, 28);
            this._clientLabel.TabIndex = 3;
            // 
            // _dunningMessage1Label
            // 
            this._dunningMessage1Label.AutoSize = true;
            this._dunningMessage1Label.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dunningMessage1Label.Location = new System.Drawing.Point(21, 36);
            this._dunningMessage1Label.Name = "_dunningMessage1Label";
            this._dunningMessage1Label.Size = new System.Drawing.Size(126, 28);
            this._dunningMessage1Label.TabIndex = 1;
            // 
            // _descriptionUltraTextBox
            // 
            this._descriptionUltraTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._todoBindingSource, "Description", true));
            this._descriptionUltraTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionUltraTextBox.Location = new System.Drawing.Point(153, 39);
            this._descriptionUltraTextBox.Name = "_descriptionUltraTextBox";
            this._descriptionUltraTextBox.Size = new System.Drawing.Size(220, 21);
            this._descriptionUltraTextBox.TabIndex = 2;
            // 
            // _IdentificationHeaderLabel
            // 
            this._IdentificationHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._IdentificationHeaderLabel, 3);
            this._IdentificationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._IdentificationHeaderLabel.Location = new System.Drawing.Point(11, 8);
            this._IdentificationHeaderLabel.MinimumSize = new System.Drawing.Size(0, 27);
            this._IdentificationHeaderLabel.Name = "_IdentificationHeaderLabel";
            this._IdentificationHeaderLabel.Size = new System.Drawing.Size(362, 28);
            this._IdentificationHeaderLabel.TabIndex = 0;
            // 
            // _priorityDropDownList
            // 
            this._priorityDropDownList.AllowPopupMenu = false;
            this._priorityDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._priorityDropDownList.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._todoBindingSource, "PriorityKey", true));
            this._priorityDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._priorityDropDownList.Location = new System.Drawing.Point(153, 179);
            this._priorityDropDownList.Name = "_priorityDropDownList";
            this._priorityDropDownList.Size = new System.Drawing.Size(220, 22);
            this._priorityDropDownList.TabIndex = 11;
            // 
            // _trackingDescriptionDropDownList
            // 
            this._trackingDescriptionDropDownList.AllowPopupMenu = false;
            this._trackingDescriptionDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._trackingDescriptionDropDownList.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._todoBindingSource, "TrackingDescriptionKey", true));
            this._trackingDescriptionDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._trackingDescriptionDropDownList.Location = new System.Drawing.Point(153, 207);
            this._trackingDescriptionDropDownList.Name = "_trackingDescriptionDropDownList";
            this._trackingDescriptionDropDownList.Size = new System.Drawing.Size(220, 22);
            this._trackingDescriptionDropDownList.TabIndex = 13;
            // 
            // _budgetedHoursDropDownCalculator
            // 
            appearance1.TextHAlignAsString = "Right";
            this._budgetedHoursDropDownCalculator.Appearance = appearance1;
            this._budgetedHoursDropDownCalculator.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.Calculator;
            this._budgetedHoursDropDownCalculator.CalculatorShowMemoryButtons = false;
            this._budgetedHoursDropDownCalculator.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._todoBindingSource, "BudgetedHours", true));
            this._budgetedHoursDropDownCalculator.Dock = System.Windows.Forms.DockStyle.Fill;
            this._budgetedHoursDropDownCalculator.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.None;
            this._budgetedHoursDropDownCalculator.Location = new System.Drawing.Point(435, 95);
            this._budgetedHoursDropDownCalculator.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this._budgetedHoursDropDownCalculator.Name = "_budgetedHoursDropDownCalculator";
            this._budgetedHoursDropDownCalculator.Size = new System.Drawing.Size(226, 21);
            this._budgetedHoursDropDownCalculator.TabIndex = 21;
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 11;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 10F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 44F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 13F));
            this._tableLayoutPanel.Controls.Add(this._IdentificationHeaderLabel, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._reminderDateTimeControl, 8, 11);
            this._tableLayoutPanel.Controls.Add(this._recurrenceButton, 9, 2);
            this._tableLayoutPanel.Controls.Add(this._reminderCheckBox, 6, 11);
            this._tableLayoutPanel.Controls.Add(this._budgetedHoursDropDownCalculator, 8, 4);
            this._tableLayoutPanel.Controls.Add(this._endDateTimeControl, 8, 3);
            this._tableLayoutPanel.Controls.Add(this._datesHeaderLabel, 5, 1);
            this._tableLayoutPanel.Controls.Add(this._assignedHeaderLabel, 5, 6);
            this._tableLayoutPanel.Controls.Add(this._dunningMessage1Label, 2, 2);
            this._tableLayoutPanel.Controls.Add(this._descriptionUltraTextBox, 3, 2);
            this._tableLayoutPanel.Controls.Add(this._startDateTimeControl, 8, 2);
            this._tableLayoutPanel.Controls.Add(this.label6, 6, 4);
            this._tableLayoutPanel.Controls.Add(this._clientLabel, 2, 3);
            this._tableLayoutPanel.Controls.Add(this._clientSearchTextBox, 3, 3);
            this._tableLayoutPanel.Controls.Add(this.label4, 6, 3);
            this._tableLayoutPanel.Controls.Add(this._engagementLabel, 2, 4);
            this._tableLayoutPanel.Controls.Add(this._trackingDescriptionDropDownList, 3, 8);
            this._tableLayoutPanel.Controls.Add(this._engagementSearchTextBox, 3, 4);
            this._tableLayoutPanel.Controls.Add(this.label5, 6, 2);
            this._tableLayoutPanel.Controls.Add(this._priorityDropDownList, 3, 7);
            this._tableLayoutPanel.Controls.Add(this._activityLabel, 2, 5);
            this._tableLayoutPanel.Controls.Add(this._activitySearchTextBox, 3, 5);
            this._tableLayoutPanel.Controls.Add(this._toDoHeaderLabel, 1, 6);
            this._tableLayoutPanel.Controls.Add(this.label8, 2, 7);
            this._tableLayoutPanel.Controls.Add(this.label7, 2, 8);
            this._tableLayoutPanel.Controls.Add(this.headerLabel4, 1, 12);
            this._tableLayoutPanel.Controls.Add(this._assignedStaffControl, 3, 10);
            this._tableLayoutPanel.Controls.Add(this._assignmentView, 6, 7);
            this._tableLayoutPanel.Controls.Add(this._notesUltraTextEditor, 2, 13);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 15;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(718, 368);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // _reminderDateTimeControl
            // 
            this._reminderDateTimeControl.AutoSize = true;
            this._reminderDateTimeControl.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this._reminderDateTimeControl.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel.SetColumnSpan(this._reminderDateTimeControl, 2);
            this._reminderDateTimeControl.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._todoBindingSource, "ReminderDateLocal", true));
            this._reminderDateTimeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reminderDateTimeControl.Location = new System.Drawing.Point(435, 272);
            this._reminderDateTimeControl.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this._reminderDateTimeControl.Name = "_reminderDateTimeControl";
            this._reminderDateTimeControl.Size = new System.Drawing.Size(268, 28);
            this._reminderDateTimeControl.TabIndex = 26;
            // 
            // _recurrenceButton
            // 
            this._recurrenceButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._recurrenceButton.Location = new System.Drawing.Point(665, 38);
            this._recurrenceButton.Margin = new System.Windows.Forms.Padding(4, 2, 2, 2);
            this._recurrenceButton.Name = "_recurrenceButton";
            this._tableLayoutPanel.SetRowSpan(this._recurrenceButton, 2);
            this._recurrenceButton.Size = new System.Drawing.Size(38, 52);
            this._recurrenceButton.TabIndex = 22;
            // 
            // _endDateTimeControl
            // 
            this._endDateTimeControl.AutoSize = true;
            this._endDateTimeControl.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this._endDateTimeControl.BackColor = System.Drawing.Color.Transparent;
            this._endDateTimeControl.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._dateRangeBindingSource, "End", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._endDateTimeControl.DateOnly = true;
            this._endDateTimeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._endDateTimeControl.HideTime = true;
            this._endDateTimeControl.Location = new System.Drawing.Point(435, 67);
            this._endDateTimeControl.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._endDateTimeControl.Name = "_endDateTimeControl";
            this._endDateTimeControl.Size = new System.Drawing.Size(226, 25);
            this._endDateTimeControl.TabIndex = 19;
            // 
            // _dateRangeBindingSource
            // 
            this._dateRangeBindingSource.DataSource = typeof(DateTimeRangeDisplayManager);
            // 
            // _startDateTimeControl
            // 
            this._startDateTimeControl.AutoSize = true;
            this._startDateTimeControl.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this._startDateTimeControl.BackColor = System.Drawing.Color.Transparent;
            this._startDateTimeControl.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._dateRangeBindingSource, "Start", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._startDateTimeControl.DateOnly = true;
            this._startDateTimeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._startDateTimeControl.HideTime = true;
            this._startDateTimeControl.Location = new System.Drawing.Point(435, 39);
            this._startDateTimeControl.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._startDateTimeControl.Name = "_startDateTimeControl";
            this._startDateTimeControl.Size = new System.Drawing.Size(226, 25);
            this._startDateTimeControl.TabIndex = 17;
            // 
            // _clientSearchTextBox
            // 
            this._clientSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._clientSearchTextBox.Location = new System.Drawing.Point(153, 67);
            this._clientSearchTextBox.Name = "_clientSearchTextBox";
            this._clientSearchTextBox.Size = new System.Drawing.Size(220, 21);
            this._clientSearchTextBox.TabIndex = 4;
            // 
            // _engagementSearchTextBox
            // 
            this._engagementSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._engagementSearchTextBox.Location = new System.Drawing.Point(153, 95);
            this._engagementSearchTextBox.Name = "_engagementSearchTextBox";
            this._engagementSearchTextBox.Size = new System.Drawing.Size(220, 21);
            this._engagementSearchTextBox.TabIndex = 6;
            // 
            // _activitySearchTextBox
            // 
            this._activitySearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._activitySearchTextBox.Location = new System.Drawing.Point(153, 123);
            this._activitySearchTextBox.Name = "_activitySearchTextBox";
            this._activitySearchTextBox.Size = new System.Drawing.Size(220, 21);
            this._activitySearchTextBox.TabIndex = 8;
            // 
            // _assignedStaffControl
            // 
            this._assignedStaffControl.BackColor = System.Drawing.Color.Transparent;
            this._assignedStaffControl.DataBindings.Add(new System.Windows.Forms.Binding("StaffAssignments", this._todoBindingSource, "StaffAssignments", true, System.Windows.Forms.DataSourceUpdateMode.Never));
            this._assignedStaffControl.Location = new System.Drawing.Point(150, 252);
            this._assignedStaffControl.Margin = new System.Windows.Forms.Padding(0);
            this._assignedStaffControl.Name = "_assignedStaffControl";
            this._assignedStaffControl.OnlyAllowOneSelection = false;
            this._assignedStaffControl.Size = new System.Drawing.Size(76, 20);
            this._assignedStaffControl.TabIndex = 14;
            // 
            // _assignmentView
            // 
            this._tableLayoutPanel.SetColumnSpan(this._assignmentView, 5);
            this._assignmentView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._assignmentView.Location = new System.Drawing.Point(397, 179);
            this._assignmentView.Margin = new System.Windows.Forms.Padding(3, 3, 0, 8);
            this._assignmentView.Name = "_assignmentView";
            this._tableLayoutPanel.SetRowSpan(this._assignmentView, 4);
            this._assignmentView.Size = new System.Drawing.Size(321, 85);
            this._assignmentView.TabIndex = 24;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            this._errorProvider.DataSource = this._todoBindingSource;
            // 
            // ToDoScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "ToDoScreen";
            this.Size = new System.Drawing.Size(718, 368);
            ((System.ComponentModel.ISupportInitialize)(this._todoBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._notesUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._reminderCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._priorityDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackingDescriptionDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._budgetedHoursDropDownCalculator)).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dateRangeBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._engagementSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._activitySearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private TelveTro.Common.Controls.CaptionLabel label8;
        private TelveTro.Common.Controls.CaptionLabel label7;
        private TelveTro.Common.Controls.CaptionLabel _dunningMessage1Label;
        private TelveTro.Common.Controls.CaptionHeaderLabel headerLabel4;
        private TelveTro.Common.Controls.CaptionHeaderLabel _assignedHeaderLabel;
        private TelveTro.Common.Controls.CaptionLabel _activityLabel;
        private TelveTro.Common.Controls.CaptionLabel _engagementLabel;
        private TelveTro.Common.Controls.CaptionLabel _clientLabel;
        private TelveTro.Common.Controls.CaptionLabel label6;
        private TelveTro.Common.Controls.CaptionLabel label5;
        private TelveTro.Common.Controls.CaptionLabel label4;
        private AssignmentView _assignmentView;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _notesUltraTextEditor;
        private TelveTro.Common.Controls.CaptionHeaderLabel _toDoHeaderLabel;
        private TelveTro.Common.Controls.CaptionHeaderLabel _datesHeaderLabel;
        private TelveTro.Common.Controls.CaptionHeaderLabel _IdentificationHeaderLabel;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _reminderCheckBox;
        private System.Windows.Forms.BindingSource _todoBindingSource;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _descriptionUltraTextBox;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _priorityDropDownList;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _trackingDescriptionDropDownList;
        private LinkedMultiSelectionControl _assignedStaffControl;
        private TelveTro.Practice.Controls.PracticeErrorProvider _errorProvider;
        private TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown _budgetedHoursDropDownCalculator;
        private TelveTro.Practice.Controls.Grid.ClientSearchTextBox _clientSearchTextBox;
        private TelveTro.Practice.Controls.Grid.EngagementSearchTextBox _engagementSearchTextBox;
        private TelveTro.Practice.Controls.Grid.ActivitySearchTextBox _activitySearchTextBox;
        private TelveTro.Practice.Controls.DateTimeComboBox _endDateTimeControl;
        private TelveTro.Practice.Controls.DateTimeComboBox _startDateTimeControl;
        private TelveTro.Practice.Controls.DateTimeComboBox _reminderDateTimeControl;
        private ScheduleItemRecurrenceButton _recurrenceButton;
        private System.Windows.Forms.BindingSource _dateRangeBindingSource;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
    }
}
