namespace TelveTro.Practice.Presentation.File.Export.GL
{
    partial class ExportGLEntryView
    {
        #region Class Members

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel _buttonPanel;
        private GridView _gridView;
        private System.Windows.Forms.Button _exportButton;
        private System.Windows.Forms.Button _optionsButton;
        private System.Windows.Forms.Button _journalButton;
        private TelveTro.Common.Controls.CaptionLabel _dateRangeLabel;
        private TelveTro.Common.Controls.CaptionLabel _dateRangeToLabel;
        private TelveTro.Common.Controls.DropDownCalendar _startDateDropDown;
        private TelveTro.Common.Controls.Grid.CommonDropDownList _dateRangeTypeDropDown;
        private TelveTro.Common.Controls.DropDownCalendar _endDateDropDown;

        #endregion Class Members
        #region Methods

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._dateRangeTypeDropDown = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._startDateDropDown = new TelveTro.Common.Controls.DropDownCalendar();
            this._dateRangeToLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._exportButton = new System.Windows.Forms.Button();
            this._gridView = new TelveTro.Practice.Presentation.File.Export.GL.GridView();
            this._endDateDropDown = new TelveTro.Common.Controls.DropDownCalendar();
            this._journalButton = new System.Windows.Forms.Button();
            this._optionsButton = new System.Windows.Forms.Button();
            this._dateRangeLabel = new TelveTro.Common.Controls.CaptionLabel();
            this.smartPanelControl.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dateRangeTypeDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._startDateDropDown)).BeginInit();
            this._buttonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._endDateDropDown)).BeginInit();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.Controls.Add(this._tableLayoutPanel);
            this.smartPanelControl.Size = new System.Drawing.Size(505, 170);
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel.ColumnCount = 7;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Controls.Add(this._dateRangeTypeDropDown, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._startDateDropDown, 2, 0);
            this._tableLayoutPanel.Controls.Add(this._dateRangeToLabel, 3, 0);
            this._tableLayoutPanel.Controls.Add(this._buttonPanel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._gridView, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._endDateDropDown, 4, 0);
            this._tableLayoutPanel.Controls.Add(this._journalButton, 6, 0);
            this._tableLayoutPanel.Controls.Add(this._optionsButton, 5, 0);
            this._tableLayoutPanel.Controls.Add(this._dateRangeLabel, 0, 0);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 3;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 31F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 48F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(505, 170);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // _dateRangeTypeDropDown
            // 
            this._dateRangeTypeDropDown.AllowPopupMenu = false;
            this._dateRangeTypeDropDown.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._dateRangeTypeDropDown.Cursor = System.Windows.Forms.Cursors.Default;
            appearance7.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this._dateRangeTypeDropDown.DisplayLayout.Override.CellAppearance = appearance7;
            appearance10.BackColor = System.Drawing.SystemColors.Control;
            this._dateRangeTypeDropDown.DisplayLayout.Override.RowAlternateAppearance = appearance10;
            appearance11.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._dateRangeTypeDropDown.DisplayLayout.Override.RowAppearance = appearance11;
            this._dateRangeTypeDropDown.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._dateRangeTypeDropDown.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._dateRangeTypeDropDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dateRangeTypeDropDown.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._dateRangeTypeDropDown.Location = new System.Drawing.Point(101, 5);
            this._dateRangeTypeDropDown.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this._dateRangeTypeDropDown.Name = "_dateRangeTypeDropDown";
            this._dateRangeTypeDropDown.Size = new System.Drawing.Size(181, 22);
            this._dateRangeTypeDropDown.TabIndex = 1;
            this._dateRangeTypeDropDown.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.DateRangeTypeDropDown_InitializeLayout);
            this._dateRangeTypeDropDown.ValueChanged += new System.EventHandler(this.DateRangeTypeDropDown_ValueChanged);
            this._dateRangeTypeDropDown.Leave += new System.EventHandler(this.TopPanel_Leave);
            // 
            // _startDateDropDown
            // 
            this._startDateDropDown.AllowNull = false;
            this._startDateDropDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._startDateDropDown.Location = new System.Drawing.Point(288, 5);
            this._startDateDropDown.Name = "_startDateDropDown";
            this._startDateDropDown.NonAutoSizeHeight = 23;
            this._startDateDropDown.Size = new System.Drawing.Size(88, 21);
            this._startDateDropDown.TabIndex = 2;
            this._startDateDropDown.Value = new System.DateTime(2005, 2, 1, 0, 0, 0, 0);
            this._startDateDropDown.ValueChanged += new System.EventHandler(this.DateCombo_ValueChanged);
            this._startDateDropDown.Leave += new System.EventHandler(this.TopPanel_Leave);
            // 
            // _dateRangeToLabel
            // 
            this._dateRangeToLabel.AutoSize = true;
            this._dateRangeToLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dateRangeToLabel.Location = new System.Drawing.Point(382, 0);
            this._dateRangeToLabel.Name = "_dateRangeToLabel";
            this._dateRangeToLabel.Size = new System.Drawing.Size(105, 31);
            this._dateRangeToLabel.TabIndex = 3;
            this._dateRangeToLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _buttonPanel
            // 
            this._buttonPanel.AutoScroll = true;
            this._buttonPanel.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel.SetColumnSpan(this._buttonPanel, 7);
            this._buttonPanel.Controls.Add(this._exportButton);
            this._buttonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._buttonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._buttonPanel.Location = new System.Drawing.Point(0, 122);
            this._buttonPanel.Margin = new System.Windows.Forms.Padding(0);
            this._buttonPanel.Name = "_buttonPanel";
            this._buttonPanel.Padding = new System.Windows.Forms.Padding(0, 9, 9, 9);
            this._buttonPanel.Size = new System.Drawing.Size(505, 48);
            this._buttonPanel.TabIndex = 8;
            // 
            // _exportButton
            // 
            this._exportButton.Anchor = System.Windows.Forms.AnchorStyles.None;
            this._exportButton.AutoSize = true;
            this._exportButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._exportButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._exportButton.Location = new System.Drawing.Point(418, 12);
            this._exportButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._exportButton.Name = "_exportButton";
            this._exportButton.Size = new System.Drawing.Size(75, 23);
            this._exportButton.TabIndex = 0;
            this._exportButton.Click += new System.EventHandler(this.ExportButton_Click);
            // 
            // _gridView
            // 
            this._tableLayoutPanel.SetColumnSpan(this._gridView, 7);
            this._gridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridView.Location = new System.Drawing.Point(0, 31);
            this._gridView.Margin = new System.Windows.Forms.Padding(0);
            this._gridView.Name = "_gridView";
            this._gridView.Size = new System.Drawing.Size(505, 91);
            this._gridView.TabIndex = 7;
            // 
            // _endDateDropDown
            // 
            this._endDateDropDown.AllowNull = false;
            this._endDateDropDown.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._endDateDropDown.Location = new System.Drawing.Point(493, 5);
            this._endDateDropDown.Name = "_endDateDropDown";
            this._endDateDropDown.NonAutoSizeHeight = 23;
            this._endDateDropDown.Size = new System.Drawing.Size(88, 21);
            this._endDateDropDown.TabIndex = 4;
            this._endDateDropDown.Value = new System.DateTime(2005, 2, 1, 0, 0, 0, 0);
            this._endDateDropDown.ValueChanged += new System.EventHandler(this.DateCombo_ValueChanged);
            this._endDateDropDown.Leave += new System.EventHandler(this.TopPanel_Leave);
            // 
            // _journalButton
            // 
            this._journalButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this._journalButton.AutoSize = true;
            this._journalButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._journalButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._journalButton.Location = new System.Drawing.Point(668, 4);
            this._journalButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._journalButton.Name = "_journalButton";
            this._journalButton.Size = new System.Drawing.Size(75, 23);
            this._journalButton.TabIndex = 6;
            this._journalButton.Visible = false;
            this._journalButton.Click += new System.EventHandler(this.JournalButton_Click);
            // 
            // _optionsButton
            // 
            this._optionsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._optionsButton.AutoSize = true;
            this._optionsButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._optionsButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._optionsButton.Location = new System.Drawing.Point(587, 4);
            this._optionsButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._optionsButton.Name = "_optionsButton";
            this._optionsButton.Size = new System.Drawing.Size(75, 23);
            this._optionsButton.TabIndex = 5;
            this._optionsButton.Click += new System.EventHandler(this.OptionsButton_Click);
            // 
            // _dateRangeLabel
            // 
            this._dateRangeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._dateRangeLabel.AutoSize = true;
            this._dateRangeLabel.Location = new System.Drawing.Point(3, 9);
            this._dateRangeLabel.Name = "_dateRangeLabel";
            this._dateRangeLabel.Size = new System.Drawing.Size(92, 13);
            this._dateRangeLabel.TabIndex = 0;
            // 
            // ExportGLEntryView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ExportGLEntryView";
            this.Size = new System.Drawing.Size(505, 170);
            this.smartPanelControl.ResumeLayout(false);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dateRangeTypeDropDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._startDateDropDown)).EndInit();
            this._buttonPanel.ResumeLayout(false);
            this._buttonPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._endDateDropDown)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion Component Designer generated code

        #endregion Methods
    }
}
