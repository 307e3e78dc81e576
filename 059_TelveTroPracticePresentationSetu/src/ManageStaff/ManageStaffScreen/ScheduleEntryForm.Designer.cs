using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    partial class ScheduleEntryForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private TelveTro.Common.Controls.CaptionLabel _startStaticLabel;
        private TelveTro.Common.Controls.CaptionLabel _descriptionStaticLabel;
        private TelveTro.Common.Controls.CaptionLabel _remainingHoursStaticLabel;
        private TelveTro.Common.Controls.CaptionLabel _scheduleItemLabel;
        private TelveTro.Common.Controls.CaptionLabel _endStaticLabel;
        private TelveTro.Common.Controls.CaptionLabel _scheduleForStaticLabel;
        private TelveTro.Common.Controls.CaptionLabel _otherScheduledHoursStaticLabel;
        private TelveTro.Common.Controls.CaptionLabel _staffStaticLabel;
        private Button _cancelButton;
        private Button _okButton;
        private TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown _scheduledHoursEditBox;
        private TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown _totalScheduledHours;
        private TelveTro.Common.Controls.CaptionLabel _totalScheduledHoursStaticLabel;
        private TelveTro.Practice.Controls.DateTimeComboBox _endDateTimeEditor;
        private TelveTro.Practice.Controls.DateTimeComboBox _startDateTimeEditor;
        private TelveTro.Common.Controls.CaptionLabel _unscheduledHoursStaticLabel;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _isLooselyScheduleCheckbox;
        private TelveTro.Common.Controls.CaptionLabel _staffDescriptionLabel;
        private TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown _remainingHoursLabel;
        private TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown _unscheduledHoursLabel;
        private TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown _otherScheduledHoursLabel;
        private BindingSource _bindingSource;
        private TelveTro.Common.Controls.CaptionLabel _scheduledHoursToGoStaticLabel;
        private TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown _scheduledHoursToGoEditBox;
        private Panel panel1;
        private TelveTro.Common.Controls.CaptionLabel _minuSignLabel;
        private TelveTro.Common.Controls.CaptionLabel _equalsLabel;
        private Button _openScheduleItemButton;
        private TelveTro.Common.Controls.CaptionHeaderLabel _scheduleItemHeading;
        private Panel panel2;
        private TableLayoutPanel _tableLayoutPanelSchEntry;
        private FlowLayoutPanel _flowLayoutPanelScheduleEntry;
        private FlowLayoutPanel _flowLayoutPanelOpenSchItem;
        private TelveTro.Common.Controls.CaptionHeaderLabel _scheduleEntryHeading;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._startStaticLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._descriptionStaticLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._remainingHoursStaticLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._scheduleItemLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._endStaticLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._scheduleForStaticLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._otherScheduledHoursStaticLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._staffStaticLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._scheduledHoursEditBox = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._totalScheduledHours = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._totalScheduledHoursStaticLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._unscheduledHoursStaticLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._isLooselyScheduleCheckbox = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._staffDescriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._remainingHoursLabel = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._unscheduledHoursLabel = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._otherScheduledHoursLabel = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._scheduledHoursToGoStaticLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._scheduledHoursToGoEditBox = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._equalsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._minuSignLabel = new TelveTro.Common.Controls.CaptionLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this._openScheduleItemButton = new System.Windows.Forms.Button();
            this._scheduleItemHeading = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this.panel2 = new System.Windows.Forms.Panel();
            this._tableLayoutPanelSchEntry = new System.Windows.Forms.TableLayoutPanel();
            this._scheduleEntryHeading = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._endDateTimeEditor = new TelveTro.Practice.Controls.DateTimeComboBox();
            this._startDateTimeEditor = new TelveTro.Practice.Controls.DateTimeComboBox();
            this._flowLayoutPanelScheduleEntry = new System.Windows.Forms.FlowLayoutPanel();
            this._flowLayoutPanelOpenSchItem = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._scheduledHoursEditBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._totalScheduledHours)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._isLooselyScheduleCheckbox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._remainingHoursLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._unscheduledHoursLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._otherScheduledHoursLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._scheduledHoursToGoEditBox)).BeginInit();
            this._tableLayoutPanelSchEntry.SuspendLayout();
            this._flowLayoutPanelScheduleEntry.SuspendLayout();
            this._flowLayoutPanelOpenSchItem.SuspendLayout();
            this.SuspendLayout();
            // 
            // _startStaticLabel
            // 
            this._startStaticLabel.AutoSize = true;
            this._startStaticLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._startStaticLabel.Location = new System.Drawing.Point(14, 92);
            this._startStaticLabel.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            this._startStaticLabel.Name = "_startStaticLabel";
            this._startStaticLabel.Size = new System.Drawing.Size(108, 28);
            this._startStaticLabel.TabIndex = 4;
            // 
            // _descriptionStaticLabel
            // 
            this._descriptionStaticLabel.AutoSize = true;
            this._descriptionStaticLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionStaticLabel.Location = new System.Drawing.Point(8, 8);
            this._descriptionStaticLabel.Margin = new System.Windows.Forms.Padding(0);
            this._descriptionStaticLabel.Name = "_descriptionStaticLabel";
            this._descriptionStaticLabel.Size = new System.Drawing.Size(117, 28);
            this._descriptionStaticLabel.TabIndex = 0;
            // 
            // _remainingHoursStaticLabel
            // 
            this._remainingHoursStaticLabel.AutoSize = true;
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._remainingHoursStaticLabel, 4);
            this._remainingHoursStaticLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._remainingHoursStaticLabel.Location = new System.Drawing.Point(294, 64);
            this._remainingHoursStaticLabel.Name = "_remainingHoursStaticLabel";
            this._remainingHoursStaticLabel.Size = new System.Drawing.Size(232, 28);
            this._remainingHoursStaticLabel.TabIndex = 13;
            // 
            // _scheduleItemLabel
            // 
            this._scheduleItemLabel.AddColon = false;
            this._scheduleItemLabel.AutoSize = true;
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._scheduleItemLabel, 2);
            this._scheduleItemLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._scheduleItemLabel.Location = new System.Drawing.Point(128, 8);
            this._scheduleItemLabel.Name = "_scheduleItemLabel";
            this._scheduleItemLabel.Size = new System.Drawing.Size(144, 28);
            this._scheduleItemLabel.TabIndex = 1;
            // 
            // _endStaticLabel
            // 
            this._endStaticLabel.AutoSize = true;
            this._endStaticLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._endStaticLabel.Location = new System.Drawing.Point(14, 120);
            this._endStaticLabel.Margin = new System.Windows.Forms.Padding(6, 0, 3, 0);
            this._endStaticLabel.Name = "_endStaticLabel";
            this._endStaticLabel.Size = new System.Drawing.Size(108, 28);
            this._endStaticLabel.TabIndex = 6;
            // 
            // _scheduleForStaticLabel
            // 
            this._scheduleForStaticLabel.AutoSize = true;
            this._scheduleForStaticLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._scheduleForStaticLabel.Location = new System.Drawing.Point(128, 156);
            this._scheduleForStaticLabel.Name = "_scheduleForStaticLabel";
            this._scheduleForStaticLabel.Size = new System.Drawing.Size(69, 28);
            this._scheduleForStaticLabel.TabIndex = 8;
            // 
            // _otherScheduledHoursStaticLabel
            // 
            this._otherScheduledHoursStaticLabel.AutoSize = true;
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._otherScheduledHoursStaticLabel, 3);
            this._otherScheduledHoursStaticLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._otherScheduledHoursStaticLabel.Location = new System.Drawing.Point(294, 92);
            this._otherScheduledHoursStaticLabel.Name = "_otherScheduledHoursStaticLabel";
            this._otherScheduledHoursStaticLabel.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this._otherScheduledHoursStaticLabel.Size = new System.Drawing.Size(182, 28);
            this._otherScheduledHoursStaticLabel.TabIndex = 15;
            // 
            // _staffStaticLabel
            // 
            this._staffStaticLabel.AutoSize = true;
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._staffStaticLabel, 2);
            this._staffStaticLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._staffStaticLabel.Location = new System.Drawing.Point(283, 8);
            this._staffStaticLabel.Margin = new System.Windows.Forms.Padding(0);
            this._staffStaticLabel.Name = "_staffStaticLabel";
            this._staffStaticLabel.Size = new System.Drawing.Size(86, 28);
            this._staffStaticLabel.TabIndex = 10;
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(84, 3);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 1;
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.Location = new System.Drawing.Point(3, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 0;
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _scheduledHoursEditBox
            // 
            this._scheduledHoursEditBox.AllowDBNull = true;
            this._scheduledHoursEditBox.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.CalculatorAsEditorText;
            this._scheduledHoursEditBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._scheduledHoursEditBox.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.Hours;
            this._scheduledHoursEditBox.Location = new System.Drawing.Point(205, 159);
            this._scheduledHoursEditBox.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this._scheduledHoursEditBox.MaxValue = new decimal(new int[] {
            -1,
            2147483647,
            0,
            262144});
            this._scheduledHoursEditBox.MinValue = new decimal(new int[] {
            0,
            -2147483648,
            0,
            -2147221504});
            this._scheduledHoursEditBox.Name = "_scheduledHoursEditBox";
            this._scheduledHoursEditBox.Size = new System.Drawing.Size(67, 21);
            this._scheduledHoursEditBox.TabIndex = 9;
            // 
            // _totalScheduledHours
            // 
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._totalScheduledHours, 2);
            this._totalScheduledHours.Dock = System.Windows.Forms.DockStyle.Fill;
            this._totalScheduledHours.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            this._totalScheduledHours.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._totalScheduledHours.Location = new System.Drawing.Point(559, 163);
            this._totalScheduledHours.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this._totalScheduledHours.Name = "_totalScheduledHours";
            this._totalScheduledHours.ReadOnly = true;
            this._totalScheduledHours.Size = new System.Drawing.Size(54, 21);
            this._totalScheduledHours.TabIndex = 22;
            this._totalScheduledHours.TabStop = false;
            // 
            // _totalScheduledHoursStaticLabel
            // 
            this._totalScheduledHoursStaticLabel.AutoSize = true;
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._totalScheduledHoursStaticLabel, 4);
            this._totalScheduledHoursStaticLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._totalScheduledHoursStaticLabel.Location = new System.Drawing.Point(294, 156);
            this._totalScheduledHoursStaticLabel.Name = "_totalScheduledHoursStaticLabel";
            this._totalScheduledHoursStaticLabel.Size = new System.Drawing.Size(232, 28);
            this._totalScheduledHoursStaticLabel.TabIndex = 19;
            // 
            // _unscheduledHoursStaticLabel
            // 
            this._unscheduledHoursStaticLabel.AutoSize = true;
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._unscheduledHoursStaticLabel, 4);
            this._unscheduledHoursStaticLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._unscheduledHoursStaticLabel.Location = new System.Drawing.Point(294, 192);
            this._unscheduledHoursStaticLabel.Name = "_unscheduledHoursStaticLabel";
            this._unscheduledHoursStaticLabel.Size = new System.Drawing.Size(232, 28);
            this._unscheduledHoursStaticLabel.TabIndex = 23;
            // 
            // _isLooselyScheduleCheckbox
            // 
            this._isLooselyScheduleCheckbox.AutoSize = true;
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._isLooselyScheduleCheckbox, 2);
            this._isLooselyScheduleCheckbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._isLooselyScheduleCheckbox.Location = new System.Drawing.Point(128, 67);
            this._isLooselyScheduleCheckbox.Name = "_isLooselyScheduleCheckbox";
            this._isLooselyScheduleCheckbox.Size = new System.Drawing.Size(144, 22);
            this._isLooselyScheduleCheckbox.TabIndex = 0;
            // 
            // _staffDescriptionLabel
            // 
            this._staffDescriptionLabel.AddColon = false;
            this._staffDescriptionLabel.AutoSize = true;
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._staffDescriptionLabel, 6);
            this._staffDescriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._staffDescriptionLabel.Location = new System.Drawing.Point(372, 8);
            this._staffDescriptionLabel.Name = "_staffDescriptionLabel";
            this._staffDescriptionLabel.Size = new System.Drawing.Size(212, 28);
            this._staffDescriptionLabel.TabIndex = 11;
            // 
            // _remainingHoursLabel
            // 
            this._remainingHoursLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._remainingHoursLabel, 4);
            this._remainingHoursLabel.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            this._remainingHoursLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._remainingHoursLabel.Location = new System.Drawing.Point(532, 71);
            this._remainingHoursLabel.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this._remainingHoursLabel.Name = "_remainingHoursLabel";
            this._remainingHoursLabel.ReadOnly = true;
            this._remainingHoursLabel.Size = new System.Drawing.Size(81, 21);
            this._remainingHoursLabel.TabIndex = 3;
            this._remainingHoursLabel.TabStop = false;
            // 
            // _unscheduledHoursLabel
            // 
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._unscheduledHoursLabel, 2);
            this._unscheduledHoursLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._unscheduledHoursLabel.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            this._unscheduledHoursLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._unscheduledHoursLabel.Location = new System.Drawing.Point(559, 199);
            this._unscheduledHoursLabel.Margin = new System.Windows.Forms.Padding(3, 7, 3, 2);
            this._unscheduledHoursLabel.Name = "_unscheduledHoursLabel";
            this._unscheduledHoursLabel.ReadOnly = true;
            this._unscheduledHoursLabel.Size = new System.Drawing.Size(54, 21);
            this._unscheduledHoursLabel.TabIndex = 26;
            this._unscheduledHoursLabel.TabStop = false;
            // 
            // _otherScheduledHoursLabel
            // 
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._otherScheduledHoursLabel, 3);
            this._otherScheduledHoursLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._otherScheduledHoursLabel.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            this._otherScheduledHoursLabel.Location = new System.Drawing.Point(532, 99);
            this._otherScheduledHoursLabel.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this._otherScheduledHoursLabel.Name = "_otherScheduledHoursLabel";
            this._otherScheduledHoursLabel.ReadOnly = true;
            this._otherScheduledHoursLabel.Size = new System.Drawing.Size(52, 21);
            this._otherScheduledHoursLabel.TabIndex = 16;
            this._otherScheduledHoursLabel.TabStop = false;
            // 
            // _bindingSource
            // 
            this._bindingSource.DataSource = typeof(TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen.ScheduleEntryFormModel);
            // 
            // _scheduledHoursToGoStaticLabel
            // 
            this._scheduledHoursToGoStaticLabel.AutoSize = true;
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._scheduledHoursToGoStaticLabel, 3);
            this._scheduledHoursToGoStaticLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._scheduledHoursToGoStaticLabel.Location = new System.Drawing.Point(294, 120);
            this._scheduledHoursToGoStaticLabel.Name = "_scheduledHoursToGoStaticLabel";
            this._scheduledHoursToGoStaticLabel.Padding = new System.Windows.Forms.Padding(12, 0, 0, 0);
            this._scheduledHoursToGoStaticLabel.Size = new System.Drawing.Size(182, 28);
            this._scheduledHoursToGoStaticLabel.TabIndex = 17;
            // 
            // _scheduledHoursToGoEditBox
            // 
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._scheduledHoursToGoEditBox, 3);
            this._scheduledHoursToGoEditBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._scheduledHoursToGoEditBox.DropDownButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.Never;
            this._scheduledHoursToGoEditBox.Location = new System.Drawing.Point(532, 127);
            this._scheduledHoursToGoEditBox.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this._scheduledHoursToGoEditBox.Name = "_scheduledHoursToGoEditBox";
            this._scheduledHoursToGoEditBox.ReadOnly = true;
            this._scheduledHoursToGoEditBox.Size = new System.Drawing.Size(52, 21);
            this._scheduledHoursToGoEditBox.TabIndex = 18;
            this._scheduledHoursToGoEditBox.TabStop = false;
            // 
            // _equalsLabel
            // 
            this._equalsLabel.AddColon = false;
            this._equalsLabel.AutoSize = true;
            this._equalsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._equalsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._equalsLabel.Location = new System.Drawing.Point(529, 192);
            this._equalsLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._equalsLabel.Name = "_equalsLabel";
            this._equalsLabel.Size = new System.Drawing.Size(9, 28);
            this._equalsLabel.TabIndex = 24;
            // 
            // _minuSignLabel
            // 
            this._minuSignLabel.AddColon = false;
            this._minuSignLabel.AutoSize = true;
            this._minuSignLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._minuSignLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._minuSignLabel.Location = new System.Drawing.Point(529, 156);
            this._minuSignLabel.Margin = new System.Windows.Forms.Padding(0);
            this._minuSignLabel.Name = "_minuSignLabel";
            this._minuSignLabel.Size = new System.Drawing.Size(12, 28);
            this._minuSignLabel.TabIndex = 21;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Black;
            this._tableLayoutPanelSchEntry.SetColumnSpan(this.panel1, 3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(544, 187);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(69, 2);
            this.panel1.TabIndex = 25;
            // 
            // _openScheduleItemButton
            // 
            this._openScheduleItemButton.AutoSize = true;
            this._openScheduleItemButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._openScheduleItemButton.Dock = System.Windows.Forms.DockStyle.Left;
            this._openScheduleItemButton.Location = new System.Drawing.Point(3, 3);
            this._openScheduleItemButton.MinimumSize = new System.Drawing.Size(100, 23);
            this._openScheduleItemButton.Name = "_openScheduleItemButton";
            this._openScheduleItemButton.Size = new System.Drawing.Size(100, 23);
            this._openScheduleItemButton.TabIndex = 0;
            this._openScheduleItemButton.UseVisualStyleBackColor = true;
            this._openScheduleItemButton.Click += new System.EventHandler(this._openScheduleItemButton_Click);
            // 
            // _scheduleItemHeading
            // 
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._scheduleItemHeading, 9);
            this._scheduleItemHeading.Dock = System.Windows.Forms.DockStyle.Fill;
            this._scheduleItemHeading.Location = new System.Drawing.Point(283, 36);
            this._scheduleItemHeading.Margin = new System.Windows.Forms.Padding(0);
            this._scheduleItemHeading.Name = "_scheduleItemHeading";
            this._scheduleItemHeading.Size = new System.Drawing.Size(333, 28);
            this._scheduleItemHeading.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Black;
            this._tableLayoutPanelSchEntry.SetColumnSpan(this.panel2, 3);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(532, 151);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(52, 2);
            this.panel2.TabIndex = 20;
            // 
            // _tableLayoutPanelSchEntry
            // 
            this._tableLayoutPanelSchEntry.ColumnCount = 15;
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.71429F));
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35.71429F));
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 5.859375F));
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 7.421875F));
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 14.89244F));
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this._tableLayoutPanelSchEntry.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanelSchEntry.Controls.Add(this._descriptionStaticLabel, 1, 1);
            this._tableLayoutPanelSchEntry.Controls.Add(this.panel2, 10, 6);
            this._tableLayoutPanelSchEntry.Controls.Add(this._equalsLabel, 10, 9);
            this._tableLayoutPanelSchEntry.Controls.Add(this._scheduleItemLabel, 2, 1);
            this._tableLayoutPanelSchEntry.Controls.Add(this._unscheduledHoursLabel, 12, 9);
            this._tableLayoutPanelSchEntry.Controls.Add(this._minuSignLabel, 10, 7);
            this._tableLayoutPanelSchEntry.Controls.Add(this._scheduleForStaticLabel, 2, 7);
            this._tableLayoutPanelSchEntry.Controls.Add(this._unscheduledHoursStaticLabel, 6, 9);
            this._tableLayoutPanelSchEntry.Controls.Add(this._scheduledHoursEditBox, 3, 7);
            this._tableLayoutPanelSchEntry.Controls.Add(this._scheduleItemHeading, 5, 2);
            this._tableLayoutPanelSchEntry.Controls.Add(this._startStaticLabel, 1, 4);
            this._tableLayoutPanelSchEntry.Controls.Add(this._totalScheduledHours, 12, 7);
            this._tableLayoutPanelSchEntry.Controls.Add(this._endStaticLabel, 1, 5);
            this._tableLayoutPanelSchEntry.Controls.Add(this._isLooselyScheduleCheckbox, 2, 3);
            this._tableLayoutPanelSchEntry.Controls.Add(this._totalScheduledHoursStaticLabel, 6, 7);
            this._tableLayoutPanelSchEntry.Controls.Add(this._scheduleEntryHeading, 1, 2);
            this._tableLayoutPanelSchEntry.Controls.Add(this._staffStaticLabel, 5, 1);
            this._tableLayoutPanelSchEntry.Controls.Add(this._endDateTimeEditor, 2, 5);
            this._tableLayoutPanelSchEntry.Controls.Add(this._scheduledHoursToGoStaticLabel, 6, 5);
            this._tableLayoutPanelSchEntry.Controls.Add(this._scheduledHoursToGoEditBox, 10, 5);
            this._tableLayoutPanelSchEntry.Controls.Add(this._startDateTimeEditor, 2, 4);
            this._tableLayoutPanelSchEntry.Controls.Add(this._remainingHoursStaticLabel, 6, 3);
            this._tableLayoutPanelSchEntry.Controls.Add(this._remainingHoursLabel, 10, 3);
            this._tableLayoutPanelSchEntry.Controls.Add(this._otherScheduledHoursStaticLabel, 6, 4);
            this._tableLayoutPanelSchEntry.Controls.Add(this._otherScheduledHoursLabel, 10, 4);
            this._tableLayoutPanelSchEntry.Controls.Add(this.panel1, 11, 8);
            this._tableLayoutPanelSchEntry.Controls.Add(this._staffDescriptionLabel, 7, 1);
            this._tableLayoutPanelSchEntry.Dock = System.Windows.Forms.DockStyle.Top;
            this._tableLayoutPanelSchEntry.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelSchEntry.Name = "_tableLayoutPanelSchEntry";
            this._tableLayoutPanelSchEntry.RowCount = 11;
            this._tableLayoutPanelSchEntry.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelSchEntry.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelSchEntry.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelSchEntry.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelSchEntry.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelSchEntry.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelSchEntry.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelSchEntry.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelSchEntry.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelSchEntry.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelSchEntry.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
            this._tableLayoutPanelSchEntry.Size = new System.Drawing.Size(643, 246);
            this._tableLayoutPanelSchEntry.TabIndex = 0;
            // 
            // _scheduleEntryHeading
            // 
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._scheduleEntryHeading, 3);
            this._scheduleEntryHeading.Dock = System.Windows.Forms.DockStyle.Fill;
            this._scheduleEntryHeading.Location = new System.Drawing.Point(8, 36);
            this._scheduleEntryHeading.Margin = new System.Windows.Forms.Padding(0);
            this._scheduleEntryHeading.Name = "_scheduleEntryHeading";
            this._scheduleEntryHeading.Size = new System.Drawing.Size(267, 28);
            this._scheduleEntryHeading.TabIndex = 2;
            // 
            // _endDateTimeEditor
            // 
            this._endDateTimeEditor.AutoSize = true;
            this._endDateTimeEditor.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this._endDateTimeEditor.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._endDateTimeEditor, 2);
            this._endDateTimeEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._endDateTimeEditor.Location = new System.Drawing.Point(128, 123);
            this._endDateTimeEditor.Name = "_endDateTimeEditor";
            this._endDateTimeEditor.Size = new System.Drawing.Size(144, 22);
            this._endDateTimeEditor.TabIndex = 2;
            // 
            // _startDateTimeEditor
            // 
            this._startDateTimeEditor.AutoSize = true;
            this._startDateTimeEditor.AutoValidate = System.Windows.Forms.AutoValidate.EnablePreventFocusChange;
            this._startDateTimeEditor.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanelSchEntry.SetColumnSpan(this._startDateTimeEditor, 2);
            this._startDateTimeEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._startDateTimeEditor.Location = new System.Drawing.Point(128, 95);
            this._startDateTimeEditor.Name = "_startDateTimeEditor";
            this._startDateTimeEditor.Size = new System.Drawing.Size(144, 22);
            this._startDateTimeEditor.TabIndex = 1;
            // 
            // _flowLayoutPanelScheduleEntry
            // 
            this._flowLayoutPanelScheduleEntry.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._flowLayoutPanelScheduleEntry.AutoSize = true;
            this._flowLayoutPanelScheduleEntry.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanelScheduleEntry.Controls.Add(this._cancelButton);
            this._flowLayoutPanelScheduleEntry.Controls.Add(this._okButton);
            this._flowLayoutPanelScheduleEntry.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._flowLayoutPanelScheduleEntry.Location = new System.Drawing.Point(474, 252);
            this._flowLayoutPanelScheduleEntry.Margin = new System.Windows.Forms.Padding(0);
            this._flowLayoutPanelScheduleEntry.Name = "_flowLayoutPanelScheduleEntry";
            this._flowLayoutPanelScheduleEntry.Size = new System.Drawing.Size(161, 29);
            this._flowLayoutPanelScheduleEntry.TabIndex = 2;
            // 
            // _flowLayoutPanelOpenSchItem
            // 
            this._flowLayoutPanelOpenSchItem.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._flowLayoutPanelOpenSchItem.AutoSize = true;
            this._flowLayoutPanelOpenSchItem.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanelOpenSchItem.Controls.Add(this._openScheduleItemButton);
            this._flowLayoutPanelOpenSchItem.Location = new System.Drawing.Point(6, 252);
            this._flowLayoutPanelOpenSchItem.Name = "_flowLayoutPanelOpenSchItem";
            this._flowLayoutPanelOpenSchItem.Size = new System.Drawing.Size(106, 29);
            this._flowLayoutPanelOpenSchItem.TabIndex = 1;
            // 
            // ScheduleEntryForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(643, 287);
            this.Controls.Add(this._flowLayoutPanelOpenSchItem);
            this.Controls.Add(this._flowLayoutPanelScheduleEntry);
            this.Controls.Add(this._tableLayoutPanelSchEntry);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(641, 297);
            this.Name = "ScheduleEntryForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._tableLayoutPanelSchEntry, 0);
            this.Controls.SetChildIndex(this._flowLayoutPanelScheduleEntry, 0);
            this.Controls.SetChildIndex(this._flowLayoutPanelOpenSchItem, 0);
            ((System.ComponentModel.ISupportInitialize)(this._scheduledHoursEditBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._totalScheduledHours)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._isLooselyScheduleCheckbox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._remainingHoursLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._unscheduledHoursLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._otherScheduledHoursLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._scheduledHoursToGoEditBox)).EndInit();
            this._tableLayoutPanelSchEntry.ResumeLayout(false);
            this._tableLayoutPanelSchEntry.PerformLayout();
            this._flowLayoutPanelScheduleEntry.ResumeLayout(false);
            this._flowLayoutPanelScheduleEntry.PerformLayout();
            this._flowLayoutPanelOpenSchItem.ResumeLayout(false);
            this._flowLayoutPanelOpenSchItem.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
