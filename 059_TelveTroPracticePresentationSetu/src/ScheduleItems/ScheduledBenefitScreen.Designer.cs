namespace TelveTro.Practice.Presentation.Setup.ScheduleItems {
    partial class ScheduledBenefitScreen {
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
            this._scheduledBenefitBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._identificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._staffLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._staffSearchTextBox = new TelveTro.Practice.Controls.Grid.StaffSearchTextBox();
            this._benefitLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._benefitSearchTextBox = new TelveTro.Practice.Controls.Grid.BenefitSearchTextBox();
            this._descriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._statusLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._statusDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._approvedByLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._approvalInformationLabel = new System.Windows.Forms.Label();
            this._datesHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._startLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._startDateTimeControl = new TelveTro.Practice.Controls.DateTimeComboBox();
            this._endLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._endDateTimeControl = new TelveTro.Practice.Controls.DateTimeComboBox();
            this._hoursLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._hoursDropDownCalculator = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._reminderCheckBox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._reminderControl = new ReminderControl();
            this._notesHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._notesUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._errorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            ((System.ComponentModel.ISupportInitialize)(this._scheduledBenefitBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._benefitSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._statusDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._hoursDropDownCalculator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._reminderCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._notesUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _scheduledBenefitBindingSource
            // 
            this._scheduledBenefitBindingSource.DataSource = typeof(TelveTro.PracticeSchema.TableModules.Models.ScheduledBenefitModel);
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 4;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._staffLabel, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._staffSearchTextBox, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._benefitLabel, 2, 1);
            this._tableLayoutPanel.Controls.Add(this._benefitSearchTextBox, 3, 1);
            this._tableLayoutPanel.Controls.Add(this._descriptionLabel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._descriptionUltraTextEditor, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._statusLabel, 0, 3);
            this._tableLayoutPanel.Controls.Add(this._statusDropDownList, 1, 3);
            this._tableLayoutPanel.Controls.Add(this._approvedByLabel, 2, 3);
            this._tableLayoutPanel.Controls.Add(this._approvalInformationLabel, 3, 3);
            this._tableLayoutPanel.Controls.Add(this._datesHeaderLabel, 0, 4);
            this._tableLayoutPanel.Controls.Add(this._startLabel, 0, 5);
            this._tableLayoutPanel.Controls.Add(this._startDateTimeControl, 1, 5);
            this._tableLayoutPanel.Controls.Add(this._endLabel, 2, 5);
            this._tableLayoutPanel.Controls.Add(this._endDateTimeControl, 3, 5);
            this._tableLayoutPanel.Controls.Add(this._hoursLabel, 0, 6);
            this._tableLayoutPanel.Controls.Add(this._hoursDropDownCalculator, 1, 6);
            this._tableLayoutPanel.Controls.Add(this._reminderCheckBox, 2, 6);
            this._tableLayoutPanel.Controls.Add(this._reminderControl, 3, 6);
            this._tableLayoutPanel.Controls.Add(this._notesHeaderLabel, 0, 7);
            this._tableLayoutPanel.Controls.Add(this._notesUltraTextEditor, 0, 8);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.Padding = new System.Windows.Forms.Padding(8);
            this._tableLayoutPanel.RowCount = 9;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(640, 330);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // _identificationHeaderLabel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._identificationHeaderLabel, 4);
            this._identificationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.TabIndex = 1;
            // 
            // _staffLabel
            // 
            this._staffLabel.AutoSize = true;
            this._staffLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._staffLabel.Name = "_staffLabel";
            this._staffLabel.TabIndex = 2;
            // 
            // _staffSearchTextBox
            // 
            this._staffSearchTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Key", this._scheduledBenefitBindingSource, "StaffKey", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._staffSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._staffSearchTextBox.Name = "_staffSearchTextBox";
            this._staffSearchTextBox.TabIndex = 3;
            // 
            // _benefitLabel
            // 
            this._benefitLabel.AutoSize = true;
            this._benefitLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._benefitLabel.Name = "_benefitLabel";
            this._benefitLabel.TabIndex = 4;
            // 
            // _benefitSearchTextBox
            // 
            this._benefitSearchTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Key", this._scheduledBenefitBindingSource, "BenefitKey", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._benefitSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._benefitSearchTextBox.Name = "_benefitSearchTextBox";
            this._benefitSearchTextBox.TabIndex = 5;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.TabIndex = 6;
            // 
            // _descriptionUltraTextEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._descriptionUltraTextEditor, 3);
            this._descriptionUltraTextEditor.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._scheduledBenefitBindingSource, "Description", true));
            this._descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            this._descriptionUltraTextEditor.TabIndex = 7;
            // 
            // _statusLabel
            // 
            this._statusLabel.AutoSize = true;
            this._statusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._statusLabel.Name = "_statusLabel";
            this._statusLabel.TabIndex = 8;
            // 
            // _statusDropDownList
            // 
            this._statusDropDownList.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._scheduledBenefitBindingSource, "ScheduledBenefitStatusKey", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._statusDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._statusDropDownList.Name = "_statusDropDownList";
            this._statusDropDownList.TabIndex = 9;
            // 
            // _approvedByLabel
            // 
            this._approvedByLabel.AutoSize = true;
            this._approvedByLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._approvedByLabel.Name = "_approvedByLabel";
            this._approvedByLabel.TabIndex = 10;
            // 
            // _approvalInformationLabel
            // 
            this._approvalInformationLabel.AutoSize = true;
            this._approvalInformationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._approvalInformationLabel.Name = "_approvalInformationLabel";
            this._approvalInformationLabel.TabIndex = 11;
            // 
            // _datesHeaderLabel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._datesHeaderLabel, 4);
            this._datesHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._datesHeaderLabel.Name = "_datesHeaderLabel";
            this._datesHeaderLabel.TabIndex = 12;
            // 
            // _startLabel
            // 
            this._startLabel.AutoSize = true;
            this._startLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._startLabel.Name = "_startLabel";
            this._startLabel.TabIndex = 13;
            // 
            // _startDateTimeControl
            // 
            this._startDateTimeControl.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._scheduledBenefitBindingSource, "TargetStartDateLocal", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._startDateTimeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._startDateTimeControl.Name = "_startDateTimeControl";
            this._startDateTimeControl.TabIndex = 14;
            // 
            // _endLabel
            // 
            this._endLabel.AutoSize = true;
            this._endLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._endLabel.Name = "_endLabel";
            this._endLabel.TabIndex = 15;
            // 
            // _endDateTimeControl
            // 
            this._endDateTimeControl.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._scheduledBenefitBindingSource, "TargetCompleteDateExclusiveLocal", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._endDateTimeControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._endDateTimeControl.Name = "_endDateTimeControl";
            this._endDateTimeControl.TabIndex = 16;
            // 
            // _hoursLabel
            // 
            this._hoursLabel.AutoSize = true;
            this._hoursLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._hoursLabel.Name = "_hoursLabel";
            this._hoursLabel.TabIndex = 17;
            // 
            // _hoursDropDownCalculator
            // 
            this._hoursDropDownCalculator.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._scheduledBenefitBindingSource, "BudgetedHours", true));
            this._hoursDropDownCalculator.Dock = System.Windows.Forms.DockStyle.Fill;
            this._hoursDropDownCalculator.Name = "_hoursDropDownCalculator";
            this._hoursDropDownCalculator.TabIndex = 18;
            // 
            // _reminderCheckBox
            // 
            this._reminderCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("CheckedValue", this._scheduledBenefitBindingSource, "Reminder", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._reminderCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reminderCheckBox.Name = "_reminderCheckBox";
            this._reminderCheckBox.TabIndex = 19;
            // 
            // _reminderControl
            // 
            this._reminderControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reminderControl.Name = "_reminderControl";
            this._reminderControl.TabIndex = 20;
            // 
            // _notesHeaderLabel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._notesHeaderLabel, 4);
            this._notesHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._notesHeaderLabel.Name = "_notesHeaderLabel";
            this._notesHeaderLabel.TabIndex = 21;
            // 
            // _notesUltraTextEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._notesUltraTextEditor, 4);
            this._notesUltraTextEditor.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._scheduledBenefitBindingSource, "ScheduleItemNote", true));
            this._notesUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._notesUltraTextEditor.AlwaysInEditMode = true;
            this._notesUltraTextEditor.MinimumSize = new System.Drawing.Size(0, 28);
            this._notesUltraTextEditor.Multiline = true;
            this._notesUltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._notesUltraTextEditor.Name = "_notesUltraTextEditor";
            this._notesUltraTextEditor.TabIndex = 22;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            this._errorProvider.DataSource = this._scheduledBenefitBindingSource;
            // 
            // ScheduledBenefitScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "ScheduledBenefitScreen";
            this.Size = new System.Drawing.Size(640, 330);
            ((System.ComponentModel.ISupportInitialize)(this._scheduledBenefitBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._benefitSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._statusDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._hoursDropDownCalculator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._reminderCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._notesUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.BindingSource _scheduledBenefitBindingSource;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private TelveTro.Common.Controls.CaptionHeaderLabel _identificationHeaderLabel;
        private TelveTro.Common.Controls.CaptionLabel _staffLabel;
        private TelveTro.Practice.Controls.Grid.StaffSearchTextBox _staffSearchTextBox;
        private TelveTro.Common.Controls.CaptionLabel _benefitLabel;
        private TelveTro.Practice.Controls.Grid.BenefitSearchTextBox _benefitSearchTextBox;
        private TelveTro.Common.Controls.CaptionLabel _descriptionLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _descriptionUltraTextEditor;
        private TelveTro.Common.Controls.CaptionLabel _statusLabel;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _statusDropDownList;
        private TelveTro.Common.Controls.CaptionLabel _approvedByLabel;
        private System.Windows.Forms.Label _approvalInformationLabel;
        private TelveTro.Common.Controls.CaptionHeaderLabel _datesHeaderLabel;
        private TelveTro.Common.Controls.CaptionLabel _startLabel;
        private TelveTro.Practice.Controls.DateTimeComboBox _startDateTimeControl;
        private TelveTro.Common.Controls.CaptionLabel _endLabel;
        private TelveTro.Practice.Controls.DateTimeComboBox _endDateTimeControl;
        private TelveTro.Common.Controls.CaptionLabel _hoursLabel;
        private TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown _hoursDropDownCalculator;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _reminderCheckBox;
        private ReminderControl _reminderControl;
        private TelveTro.Common.Controls.CaptionHeaderLabel _notesHeaderLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _notesUltraTextEditor;
        private TelveTro.Practice.Controls.PracticeErrorProvider _errorProvider;
    }
}
