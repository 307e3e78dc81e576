namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
partial class TimeEntryInfoPanel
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
        if (disposing && components != null) {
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
            Infragistics.Win.UltraWinGrid.UltraGridBand accumulatedTimerBand = new Infragistics.Win.UltraWinGrid.UltraGridBand("AccumulatedTimerModel", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AccumulatedTimeSpan");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AccumulatedTime");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ElapsedTime");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StartDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StartTime");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EndTime");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TimerKEY");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SheetEntryKEY");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TimerStartUtc");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("UserName");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("IntegrationApplicationName");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RoundingIncrement");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RoundingMethodKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RoundingMethod");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AccumulateTimerSetting");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("IsRunning");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ElapsedSeconds");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            entryInformationLabel = new Common.Controls.CaptionHeaderLabel();
            headerLabel1 = new Common.Controls.CaptionHeaderLabel();
            _timerCommonAccessGrid = new Common.Controls.Grid.CommonAccessGrid();
            _timerContextMenuStrip = new System.Windows.Forms.ContextMenu();
            printGridToolStripMenuItem = new System.Windows.Forms.MenuItem();
            _timerBindingSource = new System.Windows.Forms.BindingSource(this.components);
            _activityUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            _projectUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            _engagementUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            _clientUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            _clientLabel = new Common.Controls.CaptionLabel();
            _activityLabel = new Common.Controls.CaptionLabel();
            _projectLabel = new Common.Controls.CaptionLabel();
            _engagementLabel = new Common.Controls.CaptionLabel();
            _tableLayoutPanelTimeEntryInfo = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._timerCommonAccessGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._timerBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._activityUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._projectUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._engagementUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientUltraTextEditor)).BeginInit();
            this._tableLayoutPanelTimeEntryInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // entryInformationLabel
            // 
            this.entryInformationLabel.AutoSize = true;
            this._tableLayoutPanelTimeEntryInfo.SetColumnSpan(this.entryInformationLabel, 4);
            this.entryInformationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.entryInformationLabel.Location = new System.Drawing.Point(3, 0);
            this.entryInformationLabel.Name = "entryInformationLabel";
            this.entryInformationLabel.Size = new System.Drawing.Size(350, 28);
            this.entryInformationLabel.TabIndex = 26;
            this.entryInformationLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // headerLabel1
            // 
            this.headerLabel1.AutoSize = true;
            this._tableLayoutPanelTimeEntryInfo.SetColumnSpan(this.headerLabel1, 3);
            this.headerLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.headerLabel1.Location = new System.Drawing.Point(359, 0);
            this.headerLabel1.Name = "headerLabel1";
            this.headerLabel1.Size = new System.Drawing.Size(562, 28);
            this.headerLabel1.TabIndex = 25;
            this.headerLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _timerCommonAccessGrid
            // 
            this._timerCommonAccessGrid.ContextMenu = this._timerContextMenuStrip;
            this._timerCommonAccessGrid.DataSource = this._timerBindingSource;
            ultraGridColumn1.Header.VisiblePosition = 4;
            ultraGridColumn1.Hidden = true;
            ultraGridColumn2.Header.VisiblePosition = 7;
            ultraGridColumn2.Width = 112;
            ultraGridColumn3.Header.VisiblePosition = 5;
            ultraGridColumn4.Header.VisiblePosition = 0;
            ultraGridColumn4.Width = 75;
            ultraGridColumn5.Header.VisiblePosition = 2;
            ultraGridColumn5.Width = 88;
            ultraGridColumn6.Header.VisiblePosition = 3;
            ultraGridColumn7.Header.VisiblePosition = 6;
            ultraGridColumn7.Hidden = true;
            ultraGridColumn8.Header.VisiblePosition = 8;
            ultraGridColumn8.Hidden = true;
            ultraGridColumn9.Header.VisiblePosition = 1;
            ultraGridColumn9.Hidden = true;
            ultraGridColumn10.Header.VisiblePosition = 9;
            ultraGridColumn10.Hidden = true;
            ultraGridColumn11.Header.VisiblePosition = 10;
            ultraGridColumn11.Hidden = true;
            ultraGridColumn12.Header.VisiblePosition = 11;
            ultraGridColumn12.Hidden = true;
            ultraGridColumn13.Header.VisiblePosition = 12;
            ultraGridColumn13.Hidden = true;
            ultraGridColumn14.Header.VisiblePosition = 13;
            ultraGridColumn14.Hidden = true;
            ultraGridColumn15.Header.VisiblePosition = 14;
            ultraGridColumn15.Hidden = true;
            ultraGridColumn16.Header.VisiblePosition = 15;
            ultraGridColumn16.Hidden = true;
            ultraGridColumn17.Header.VisiblePosition = 16;
            ultraGridColumn17.Hidden = true;
            accumulatedTimerBand.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn7,
            ultraGridColumn8,
            ultraGridColumn9,
            ultraGridColumn10,
            ultraGridColumn11,
            ultraGridColumn12,
            ultraGridColumn13,
            ultraGridColumn14,
            ultraGridColumn15,
            ultraGridColumn16,
            ultraGridColumn17});
            accumulatedTimerBand.Override.ColumnAutoSizeMode = Infragistics.Win.UltraWinGrid.ColumnAutoSizeMode.AllRowsInBand;
            this._timerCommonAccessGrid.DisplayLayout.BandsSerializer.Add(accumulatedTimerBand);
            this._timerCommonAccessGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._timerCommonAccessGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._timerCommonAccessGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._timerCommonAccessGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._timerCommonAccessGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._timerCommonAccessGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._timerCommonAccessGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this._timerCommonAccessGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._timerCommonAccessGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._timerCommonAccessGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._timerCommonAccessGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._timerCommonAccessGrid.Location = new System.Drawing.Point(367, 31);
            this._timerCommonAccessGrid.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this._timerCommonAccessGrid.Name = "_timerCommonAccessGrid";
            this._timerCommonAccessGrid.ReadOnlyTemplateOnBottom = true;
            this._tableLayoutPanelTimeEntryInfo.SetRowSpan(this._timerCommonAccessGrid, 5);
            this._timerCommonAccessGrid.Size = new System.Drawing.Size(544, 116);
            this._timerCommonAccessGrid.TabIndex = 23;
            this._timerCommonAccessGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.timerCommonAccessGrid_InitializeLayout);
            // 
            // _timerContextMenuStrip
            // 
            this._timerContextMenuStrip.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.printGridToolStripMenuItem});
            // 
            // printGridToolStripMenuItem
            // 
            this.printGridToolStripMenuItem.Index = 0;
            this.printGridToolStripMenuItem.Click += new System.EventHandler(this.printGridToolStripMenuItem_Click);
            // 
            // _timerBindingSource
            // 
            this._timerBindingSource.DataSource = typeof(AccumulatedTimerModel);
            // 
            // _activityUltraTextEditor
            // 
            appearance4.ForeColorDisabled = System.Drawing.SystemColors.ControlText;
            this._activityUltraTextEditor.Appearance = appearance4;
            this._activityUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._activityUltraTextEditor.Location = new System.Drawing.Point(115, 87);
            this._activityUltraTextEditor.Name = "_activityUltraTextEditor";
            this._activityUltraTextEditor.ReadOnly = true;
            this._activityUltraTextEditor.Size = new System.Drawing.Size(230, 21);
            this._activityUltraTextEditor.TabIndex = 22;
            // 
            // _projectUltraTextEditor
            // 
            appearance5.ForeColorDisabled = System.Drawing.SystemColors.ControlText;
            this._projectUltraTextEditor.Appearance = appearance5;
            this._projectUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._projectUltraTextEditor.Location = new System.Drawing.Point(115, 115);
            this._projectUltraTextEditor.Name = "_projectUltraTextEditor";
            this._projectUltraTextEditor.ReadOnly = true;
            this._projectUltraTextEditor.Size = new System.Drawing.Size(230, 21);
            this._projectUltraTextEditor.TabIndex = 21;
            this._projectUltraTextEditor.Visible = false;
            // 
            // _engagementUltraTextEditor
            // 
            appearance9.ForeColorDisabled = System.Drawing.SystemColors.ControlText;
            this._engagementUltraTextEditor.Appearance = appearance9;
            this._engagementUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._engagementUltraTextEditor.Location = new System.Drawing.Point(115, 59);
            this._engagementUltraTextEditor.Name = "_engagementUltraTextEditor";
            this._engagementUltraTextEditor.ReadOnly = true;
            this._engagementUltraTextEditor.Size = new System.Drawing.Size(230, 21);
            this._engagementUltraTextEditor.TabIndex = 20;
            // 
            // _clientUltraTextEditor
            // 
            appearance12.ForeColorDisabled = System.Drawing.SystemColors.ControlText;
            this._clientUltraTextEditor.Appearance = appearance12;
            this._clientUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._clientUltraTextEditor.Location = new System.Drawing.Point(115, 31);
            this._clientUltraTextEditor.Name = "_clientUltraTextEditor";
            this._clientUltraTextEditor.ReadOnly = true;
            this._clientUltraTextEditor.Size = new System.Drawing.Size(230, 21);
            this._clientUltraTextEditor.TabIndex = 19;
            // 
            // _clientLabel
            // 
            this._clientLabel.AutoSize = true;
            this._clientLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._clientLabel.Location = new System.Drawing.Point(11, 28);
            this._clientLabel.Name = "_clientLabel";
            this._clientLabel.Size = new System.Drawing.Size(98, 28);
            this._clientLabel.TabIndex = 24;
            // 
            // _activityLabel
            // 
            this._activityLabel.AutoSize = true;
            this._activityLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._activityLabel.Location = new System.Drawing.Point(11, 84);
            this._activityLabel.Name = "_activityLabel";
            this._activityLabel.Size = new System.Drawing.Size(98, 28);
            this._activityLabel.TabIndex = 18;
            // 
            // _projectLabel
            // 
            this._projectLabel.AutoSize = true;
            this._projectLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._projectLabel.Location = new System.Drawing.Point(11, 112);
            this._projectLabel.Name = "_projectLabel";
            this._projectLabel.Size = new System.Drawing.Size(98, 28);
            this._projectLabel.TabIndex = 17;
            this._projectLabel.Visible = false;
            // 
            // _engagementLabel
            // 
            this._engagementLabel.AutoSize = true;
            this._engagementLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._engagementLabel.Location = new System.Drawing.Point(11, 56);
            this._engagementLabel.Name = "_engagementLabel";
            this._engagementLabel.Size = new System.Drawing.Size(98, 28);
            this._engagementLabel.TabIndex = 16;
            // 
            // _tableLayoutPanelTimeEntryInfo
            // 
            this._tableLayoutPanelTimeEntryInfo.ColumnCount = 7;
            this._tableLayoutPanelTimeEntryInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelTimeEntryInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanelTimeEntryInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 30F));
            this._tableLayoutPanelTimeEntryInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelTimeEntryInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelTimeEntryInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
            this._tableLayoutPanelTimeEntryInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 9F));
            this._tableLayoutPanelTimeEntryInfo.Controls.Add(this._timerCommonAccessGrid, 5, 1);
            this._tableLayoutPanelTimeEntryInfo.Controls.Add(this.headerLabel1, 4, 0);
            this._tableLayoutPanelTimeEntryInfo.Controls.Add(this._activityLabel, 1, 3);
            this._tableLayoutPanelTimeEntryInfo.Controls.Add(this._activityUltraTextEditor, 2, 3);
            this._tableLayoutPanelTimeEntryInfo.Controls.Add(this._projectLabel, 1, 4);
            this._tableLayoutPanelTimeEntryInfo.Controls.Add(this._clientLabel, 1, 1);
            this._tableLayoutPanelTimeEntryInfo.Controls.Add(this._clientUltraTextEditor, 2, 1);
            this._tableLayoutPanelTimeEntryInfo.Controls.Add(this._projectUltraTextEditor, 2, 4);
            this._tableLayoutPanelTimeEntryInfo.Controls.Add(this._engagementLabel, 1, 2);
            this._tableLayoutPanelTimeEntryInfo.Controls.Add(this._engagementUltraTextEditor, 2, 2);
            this._tableLayoutPanelTimeEntryInfo.Controls.Add(this.entryInformationLabel, 0, 0);
            this._tableLayoutPanelTimeEntryInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelTimeEntryInfo.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelTimeEntryInfo.Name = "_tableLayoutPanelTimeEntryInfo";
            this._tableLayoutPanelTimeEntryInfo.RowCount = 6;
            this._tableLayoutPanelTimeEntryInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelTimeEntryInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelTimeEntryInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelTimeEntryInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelTimeEntryInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelTimeEntryInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanelTimeEntryInfo.Size = new System.Drawing.Size(924, 149);
            this._tableLayoutPanelTimeEntryInfo.TabIndex = 19;
            // 
            // TimeEntryInfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanelTimeEntryInfo);
            this.Name = "TimeEntryInfoPanel";
            this.Size = new System.Drawing.Size(924, 149);
            ((System.ComponentModel.ISupportInitialize)(this._timerCommonAccessGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._timerBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._activityUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._projectUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._engagementUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientUltraTextEditor)).EndInit();
            this._tableLayoutPanelTimeEntryInfo.ResumeLayout(false);
            this._tableLayoutPanelTimeEntryInfo.PerformLayout();
            this.ResumeLayout(false);

    }

	#endregion

    private Common.Controls.CaptionHeaderLabel entryInformationLabel;
    private Common.Controls.CaptionHeaderLabel headerLabel1;
    private Common.Controls.Grid.CommonAccessGrid _timerCommonAccessGrid;
    private System.Windows.Forms.ContextMenu _timerContextMenuStrip;
    private System.Windows.Forms.MenuItem printGridToolStripMenuItem;
    private System.Windows.Forms.BindingSource _timerBindingSource;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor _activityUltraTextEditor;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor _projectUltraTextEditor;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor _engagementUltraTextEditor;
    private Infragistics.Win.UltraWinEditors.UltraTextEditor _clientUltraTextEditor;
    private Common.Controls.CaptionLabel _clientLabel;
    private Common.Controls.CaptionLabel _activityLabel;
    private Common.Controls.CaptionLabel _projectLabel;
    private Common.Controls.CaptionLabel _engagementLabel;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanelTimeEntryInfo;
}
