namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    partial class ScheduleItemSelectionControl
    {
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this._openCheckBox = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._unassignedCheckBox = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._unscheduledHoursCheckBox = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this._dateControlFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._timeSegmentComboBox = new System.Windows.Forms.ComboBox();
            this._startCalendarDropDown = new TelveTro.Common.Controls.DropDownCalendar();
            this._endCalendarDropDown = new TelveTro.Common.Controls.DropDownCalendar();
            this._filterSingleLinePanel = new System.Windows.Forms.Panel();
            this._checkBoxFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._openCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._unassignedCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._unscheduledHoursCheckBox)).BeginInit();
            this._dateControlFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._startCalendarDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._endCalendarDropDown)).BeginInit();
            this._filterSingleLinePanel.SuspendLayout();
            this._checkBoxFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _openCheckBox
            // 
            this._openCheckBox.AutoSize = true;
            this._openCheckBox.Location = new System.Drawing.Point(0, 7);
            this._openCheckBox.Margin = new System.Windows.Forms.Padding(0, 7, 3, 3);
            this._openCheckBox.Name = "_openCheckBox";
            this._openCheckBox.Size = new System.Drawing.Size(14, 13);
            this._openCheckBox.TabIndex = 0;
            // 
            // _unassignedCheckBox
            // 
            this._unassignedCheckBox.AutoSize = true;
            this._unassignedCheckBox.Location = new System.Drawing.Point(20, 7);
            this._unassignedCheckBox.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this._unassignedCheckBox.Name = "_unassignedCheckBox";
            this._unassignedCheckBox.Size = new System.Drawing.Size(14, 13);
            this._unassignedCheckBox.TabIndex = 1;
            // 
            // _unscheduledHoursCheckBox
            // 
            this._unscheduledHoursCheckBox.AutoSize = true;
            this._unscheduledHoursCheckBox.Location = new System.Drawing.Point(40, 7);
            this._unscheduledHoursCheckBox.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this._unscheduledHoursCheckBox.Name = "_unscheduledHoursCheckBox";
            this._unscheduledHoursCheckBox.Size = new System.Drawing.Size(14, 13);
            this._unscheduledHoursCheckBox.TabIndex = 2;
            // 
            // _filterSingleLine
            // 
            this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Top;
            this._filterSingleLine.Location = new System.Drawing.Point(0, 0);
            this._filterSingleLine.Margin = new System.Windows.Forms.Padding(0);
            this._filterSingleLine.Name = "_filterSingleLine";
            this._filterSingleLine.Size = new System.Drawing.Size(476, 50);
            this._filterSingleLine.TabIndex = 0;
            // 
            // _dateControlFlowLayoutPanel
            // 
            this._dateControlFlowLayoutPanel.AutoSize = true;
            this._dateControlFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._dateControlFlowLayoutPanel.Controls.Add(this._timeSegmentComboBox);
            this._dateControlFlowLayoutPanel.Controls.Add(this._startCalendarDropDown);
            this._dateControlFlowLayoutPanel.Controls.Add(this._endCalendarDropDown);
            this._dateControlFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._dateControlFlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._dateControlFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._dateControlFlowLayoutPanel.Name = "_dateControlFlowLayoutPanel";
            this._dateControlFlowLayoutPanel.Size = new System.Drawing.Size(476, 27);
            this._dateControlFlowLayoutPanel.TabIndex = 0;
            this._dateControlFlowLayoutPanel.WrapContents = false;
            // 
            // _timeSegmentComboBox
            // 
            this._timeSegmentComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._timeSegmentComboBox.FormattingEnabled = true;
            this._timeSegmentComboBox.Location = new System.Drawing.Point(0, 3);
            this._timeSegmentComboBox.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
            this._timeSegmentComboBox.Name = "_timeSegmentComboBox";
            this._timeSegmentComboBox.Size = new System.Drawing.Size(47, 21);
            this._timeSegmentComboBox.TabIndex = 0;
            // 
            // _startCalendarDropDown
            // 
            this._startCalendarDropDown.AllowNull = false;
            this._startCalendarDropDown.Location = new System.Drawing.Point(53, 3);
            this._startCalendarDropDown.MinimumSize = new System.Drawing.Size(94, 21);
            this._startCalendarDropDown.Name = "_startCalendarDropDown";
            this._startCalendarDropDown.NonAutoSizeHeight = 21;
            this._startCalendarDropDown.Size = new System.Drawing.Size(94, 21);
            this._startCalendarDropDown.TabIndex = 1;
            this._startCalendarDropDown.Value = new System.DateTime(2011, 11, 29, 0, 0, 0, 0);
            // 
            // _endCalendarDropDown
            // 
            this._endCalendarDropDown.AllowNull = false;
            this._endCalendarDropDown.Location = new System.Drawing.Point(153, 3);
            this._endCalendarDropDown.MinimumSize = new System.Drawing.Size(94, 21);
            this._endCalendarDropDown.Name = "_endCalendarDropDown";
            this._endCalendarDropDown.NonAutoSizeHeight = 21;
            this._endCalendarDropDown.Size = new System.Drawing.Size(94, 21);
            this._endCalendarDropDown.TabIndex = 2;
            this._endCalendarDropDown.Value = new System.DateTime(2011, 11, 29, 0, 0, 0, 0);
            // 
            // _filterSingleLinePanel
            // 
            this._filterSingleLinePanel.AutoSize = true;
            this._filterSingleLinePanel.Controls.Add(this._filterSingleLine);
            this._filterSingleLinePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._filterSingleLinePanel.Location = new System.Drawing.Point(0, 55);
            this._filterSingleLinePanel.Name = "_filterSingleLinePanel";
            this._filterSingleLinePanel.Size = new System.Drawing.Size(476, 50);
            this._filterSingleLinePanel.TabIndex = 2;
            // 
            // _checkBoxFlowLayoutPanel
            // 
            this._checkBoxFlowLayoutPanel.AutoSize = true;
            this._checkBoxFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._checkBoxFlowLayoutPanel.Controls.Add(this._openCheckBox);
            this._checkBoxFlowLayoutPanel.Controls.Add(this._unassignedCheckBox);
            this._checkBoxFlowLayoutPanel.Controls.Add(this._unscheduledHoursCheckBox);
            this._checkBoxFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._checkBoxFlowLayoutPanel.Location = new System.Drawing.Point(0, 27);
            this._checkBoxFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._checkBoxFlowLayoutPanel.MinimumSize = new System.Drawing.Size(0, 28);
            this._checkBoxFlowLayoutPanel.Name = "_checkBoxFlowLayoutPanel";
            this._checkBoxFlowLayoutPanel.Size = new System.Drawing.Size(476, 28);
            this._checkBoxFlowLayoutPanel.TabIndex = 1;
            this._checkBoxFlowLayoutPanel.WrapContents = false;
            // 
            // ScheduleItemSelectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._filterSingleLinePanel);
            this.Controls.Add(this._checkBoxFlowLayoutPanel);
            this.Controls.Add(this._dateControlFlowLayoutPanel);
            this.Name = "ScheduleItemSelectionControl";
            this.Size = new System.Drawing.Size(476, 104);
            ((System.ComponentModel.ISupportInitialize)(this._openCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._unassignedCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._unscheduledHoursCheckBox)).EndInit();
            this._dateControlFlowLayoutPanel.ResumeLayout(false);
            this._dateControlFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._startCalendarDropDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._endCalendarDropDown)).EndInit();
            this._filterSingleLinePanel.ResumeLayout(false);
            this._checkBoxFlowLayoutPanel.ResumeLayout(false);
            this._checkBoxFlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private TelveTro.Common.Controls.Filters.FilterSingleLine _filterSingleLine;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _openCheckBox;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _unassignedCheckBox;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _unscheduledHoursCheckBox;
        private System.Windows.Forms.FlowLayoutPanel _dateControlFlowLayoutPanel;
        private System.Windows.Forms.ComboBox _timeSegmentComboBox;
        private TelveTro.Common.Controls.DropDownCalendar _startCalendarDropDown;
        private TelveTro.Common.Controls.DropDownCalendar _endCalendarDropDown;
        private System.Windows.Forms.Panel _filterSingleLinePanel;
        private System.Windows.Forms.FlowLayoutPanel _checkBoxFlowLayoutPanel;
    }
}
