namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    partial class TimeEntryEntryTabView
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.tabWorkspace = new Microsoft.Practices.CompositeUI.WinForms.TabWorkspace();
            this.ultraCalendarInfo1 = new Infragistics.Win.UltraWinSchedule.UltraCalendarInfo(this.components);
            this.ultraCalendarLook1 = new Infragistics.Win.UltraWinSchedule.UltraCalendarLook(this.components);
            this._printJournalButton = new TelveTro.Practice.Reports.Design.PrintJournalButton();
            this.compTimeButton = new Infragistics.Win.Misc.UltraButton();
            this.sheetDateUltraCalendarCombo = new TelveTro.Common.Controls.DropDownCalendar();
            this.staffDropDownList = new TelveTro.Practice.Controls.Grid.StaffSearchTextBox();
            this.staffUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
            this.sheetDateUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._wipTransferButton = new Infragistics.Win.Misc.UltraButton();
            this.smartPanelControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sheetDateUltraCalendarCombo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.staffDropDownList)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.AutoScroll = true;
            this.smartPanelControl.AutoSize = true;
            this.smartPanelControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.smartPanelControl.BackColor = System.Drawing.Color.Transparent;
            this.smartPanelControl.Controls.Add(this.tabWorkspace);
            this.smartPanelControl.Controls.Add(this.tableLayoutPanel1);
            this.smartPanelControl.Margin = new System.Windows.Forms.Padding(0);
            this.smartPanelControl.MinimumSize = new System.Drawing.Size(500, 400);
            this.smartPanelControl.Size = new System.Drawing.Size(765, 431);
            // 
            // tabWorkspace
            // 
            this.tabWorkspace.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabWorkspace.Location = new System.Drawing.Point(0, 45);
            this.tabWorkspace.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
            this.tabWorkspace.Name = "tabWorkspace";
            this.tabWorkspace.SelectedIndex = 0;
            this.tabWorkspace.Size = new System.Drawing.Size(765, 386);
            this.tabWorkspace.TabIndex = 1;
            // 
            // ultraCalendarInfo1
            // 
            this.ultraCalendarInfo1.DataBindingsForAppointments.BindingContextControl = this;
            this.ultraCalendarInfo1.DataBindingsForOwners.BindingContextControl = this;
            this.ultraCalendarInfo1.MaxDate = new System.DateTime(2079, 1, 1, 0, 0, 0, 0);
            this.ultraCalendarInfo1.MinDate = new System.DateTime(1900, 2, 1, 0, 0, 0, 0);
            // 
            // _printJournalButton
            // 
            this._printJournalButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._printJournalButton.BackColorInternal = System.Drawing.Color.Transparent;
            this._printJournalButton.ButtonStyle = (Infragistics.Win.UIElementButtonStyle)10;
            this._printJournalButton.Enabled = false;
            this._printJournalButton.Location = new System.Drawing.Point(212, 3);
            this._printJournalButton.Margin = new System.Windows.Forms.Padding(3, 3, 2, 3);
            this._printJournalButton.MinimumSize = new System.Drawing.Size(80, 23);
            this._printJournalButton.Name = "_printJournalButton";
            this._printJournalButton.PopupItemKey = "PrintJournalButton";
            this._printJournalButton.Size = new System.Drawing.Size(80, 23);
            this._printJournalButton.TabIndex = 2;
            this._printJournalButton.Click += new System.EventHandler(this.PrintJournalButton_Click);
            // 
            // compTimeButton
            // 
            this.compTimeButton.AutoSize = true;
            this.compTimeButton.Location = new System.Drawing.Point(126, 2);
            this.compTimeButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.compTimeButton.MinimumSize = new System.Drawing.Size(80, 26);
            this.compTimeButton.Name = "compTimeButton";
            this.compTimeButton.Size = new System.Drawing.Size(80, 26);
            this.compTimeButton.TabIndex = 1;
            this.compTimeButton.Click += new System.EventHandler(this.compTimeButton_Click);
            // 
            // sheetDateUltraCalendarCombo
            // 
            this.sheetDateUltraCalendarCombo.AutoSelectionUpdate = true;
            this.sheetDateUltraCalendarCombo.CalendarInfo = this.ultraCalendarInfo1;
            this.sheetDateUltraCalendarCombo.CalendarLook = this.ultraCalendarLook1;
            this.sheetDateUltraCalendarCombo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sheetDateUltraCalendarCombo.Location = new System.Drawing.Point(369, 3);
            this.sheetDateUltraCalendarCombo.Name = "sheetDateUltraCalendarCombo";
            this.sheetDateUltraCalendarCombo.NonAutoSizeHeight = 21;
            this.sheetDateUltraCalendarCombo.Size = new System.Drawing.Size(99, 24);
            this.sheetDateUltraCalendarCombo.TabIndex = 2;
            this.sheetDateUltraCalendarCombo.TipStyle = (Infragistics.Win.UltraWinSchedule.TipStyleDay)8;
            this.sheetDateUltraCalendarCombo.Value = new System.DateTime(2008, 8, 8, 0, 0, 0, 0);
            this.sheetDateUltraCalendarCombo.BeforeDisplayDayToolTip += new Infragistics.Win.UltraWinSchedule.BeforeDisplayDayToolTipEventHandler(this.SheetDate_BeforeDisplayDayToolTip);
            this.sheetDateUltraCalendarCombo.BeforeMonthScroll += new Infragistics.Win.UltraWinSchedule.BeforeMonthScrollEventHandler(this.UltraCalendarCombo1_BeforeMonthScroll);
            this.sheetDateUltraCalendarCombo.BeforeDisplayMonthPopup += new Infragistics.Win.UltraWinSchedule.BeforeDisplayMonthPopupEventHandler(this.UltraCalendarCombo1_BeforeDisplayMonthPopup);
            this.sheetDateUltraCalendarCombo.ValueChanged += new System.EventHandler(this.UltraCalendarCombo1_ValueChanged);
            this.sheetDateUltraCalendarCombo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.sheetDateUltraCalendarCombo_KeyDown);
            this.sheetDateUltraCalendarCombo.LostFocus += new System.EventHandler(this.sheetDateUltraCalendarCombo_LostFocus);
            // 
            // staffDropDownList
            // 
            this.staffDropDownList.AutoSize = false;
            this.staffDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.staffDropDownList.Location = new System.Drawing.Point(84, 3);
            this.staffDropDownList.Name = "staffDropDownList";
            this.staffDropDownList.Size = new System.Drawing.Size(169, 24);
            this.staffDropDownList.TabIndex = 1;
            this.staffDropDownList.Validated += new System.EventHandler(this.staffDropDownList_Validated);
            // 
            // staffUltraLabel
            // 
            this.staffUltraLabel.AutoSize = true;
            this.staffUltraLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.staffUltraLabel.Location = new System.Drawing.Point(3, 0);
            this.staffUltraLabel.Name = "staffUltraLabel";
            this.staffUltraLabel.Size = new System.Drawing.Size(75, 30);
            this.staffUltraLabel.TabIndex = 2;
            // 
            // sheetDateUltraLabel
            // 
            this.sheetDateUltraLabel.AutoSize = true;
            this.sheetDateUltraLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sheetDateUltraLabel.Location = new System.Drawing.Point(259, 0);
            this.sheetDateUltraLabel.Name = "sheetDateUltraLabel";
            this.sheetDateUltraLabel.Size = new System.Drawing.Size(104, 30);
            this.sheetDateUltraLabel.TabIndex = 3;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.flowLayoutPanel1.Controls.Add(this._printJournalButton);
            this.flowLayoutPanel1.Controls.Add(this.compTimeButton);
            this.flowLayoutPanel1.Controls.Add(this._wipTransferButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(471, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(294, 30);
            this.flowLayoutPanel1.TabIndex = 0;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 175F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 105F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.sheetDateUltraCalendarCombo, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.staffUltraLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.sheetDateUltraLabel, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.staffDropDownList, 1, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 0, 0, 15);
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(765, 45);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // _wipTransferButton
            // 
            this._wipTransferButton.AutoSize = true;
            this._wipTransferButton.Location = new System.Drawing.Point(40, 2);
            this._wipTransferButton.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this._wipTransferButton.MinimumSize = new System.Drawing.Size(80, 26);
            this._wipTransferButton.Name = "_wipTransferButton";
            this._wipTransferButton.Size = new System.Drawing.Size(80, 26);
            this._wipTransferButton.TabIndex = 0;
            this._wipTransferButton.Click += new System.EventHandler(this._wipTransferButton_Click);
            // 
            // TimeEntryEntryTabView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(550, 400);
            this.Name = "TimeEntryEntryTabView";
            this.Size = new System.Drawing.Size(765, 431);
            this.smartPanelControl.ResumeLayout(false);
            this.smartPanelControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sheetDateUltraCalendarCombo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.staffDropDownList)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Microsoft.Practices.CompositeUI.WinForms.TabWorkspace tabWorkspace;
        private Infragistics.Win.UltraWinSchedule.UltraCalendarInfo ultraCalendarInfo1;
        private Infragistics.Win.UltraWinSchedule.UltraCalendarLook ultraCalendarLook1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private TelveTro.Common.Controls.DropDownCalendar sheetDateUltraCalendarCombo;
        private TelveTro.Practice.Controls.Grid.StaffSearchTextBox staffDropDownList;
        private TelveTro.Common.Controls.CaptionLabel staffUltraLabel;
        private TelveTro.Common.Controls.CaptionLabel sheetDateUltraLabel;
        private TelveTro.Practice.Reports.Design.PrintJournalButton _printJournalButton;
        private Infragistics.Win.Misc.UltraButton compTimeButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private Infragistics.Win.Misc.UltraButton _wipTransferButton;
    }
}
