namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    partial class ManageStaffTargetsView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("StaffTargetModel", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffDescription", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OfficeId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("DepartmentId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SupervisorId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetSummaryDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("DetailSummarySetting");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetWorkHours");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetBillableHours");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetBillableAmount");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActualBillableUnits");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActualNonBillableUnits");
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActualWorkUnits");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActualAdminUnits");
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActualBillableAmount");
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("VarianceHours");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("VarianceAmount");
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand2 = new Infragistics.Win.UltraWinGrid.UltraGridBand("StaffTargetModel", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn22 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffDescription");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn23 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OfficeId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn24 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("DepartmentId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn25 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SupervisorId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn26 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn27 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetSummaryDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn28 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("DetailSummarySetting");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn29 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetWorkHours");
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn30 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetBillableHours");
            Infragistics.Win.Appearance appearance13 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn31 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetBillableAmount");
            Infragistics.Win.Appearance appearance14 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn32 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActualBillableUnits");
            Infragistics.Win.Appearance appearance15 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn33 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActualNonBillableUnits");
            Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn34 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActualWorkUnits");
            Infragistics.Win.Appearance appearance17 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn35 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActualAdminUnits");
            Infragistics.Win.Appearance appearance18 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn36 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActualBillableAmount", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.Appearance appearance19 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn37 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("VarianceHours");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn38 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("VarianceAmount");
            Infragistics.Win.Appearance appearance20 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance21 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance22 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance23 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance24 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance25 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance26 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance27 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance29 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance30 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance31 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand3 = new Infragistics.Win.UltraWinGrid.UltraGridBand("views", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn39 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("view");
            Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("view");
            this.underTargetWorkHoursUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.underTargetBillableHoursUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this.dateRangesControl1 = new TelveTro.Practice.Controls.DateRangeControl();
            this.mainSplitContainer = new System.Windows.Forms.SplitContainer();
            this.staffTargetUltraGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this.staffTargetContextMenuStrip = new System.Windows.Forms.ContextMenu();
            this.addStaffMenuItem = new System.Windows.Forms.MenuItem();
            this.editStaffMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteStaffMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.printGridMenuItem = new System.Windows.Forms.MenuItem();
            this.staffTargetsBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.filterPanel = new System.Windows.Forms.Panel();
            this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this.targetDetailAccessGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenu();
            this.printGridToolStripMenuItem = new System.Windows.Forms.MenuItem();
            this.staffTargetDetailBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.detailHeaderLabel = new TelveTro.Common.Controls.CaptionLabel();
            this.viewUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
            this.viewDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this.viewUltraDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.underTargetWorkHoursUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.underTargetBillableHoursUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateRangesControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).BeginInit();
            this.mainSplitContainer.Panel1.SuspendLayout();
            this.mainSplitContainer.Panel2.SuspendLayout();
            this.mainSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.staffTargetUltraGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.staffTargetsBindingSource)).BeginInit();
            this.filterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.targetDetailAccessGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.staffTargetDetailBindingSource)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.viewDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewUltraDataSource)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // underTargetWorkHoursUltraCheckEditor
            // 
            this.underTargetWorkHoursUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.underTargetWorkHoursUltraCheckEditor.Location = new System.Drawing.Point(548, 7);
            this.underTargetWorkHoursUltraCheckEditor.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.underTargetWorkHoursUltraCheckEditor.Name = "underTargetWorkHoursUltraCheckEditor";
            this.underTargetWorkHoursUltraCheckEditor.Size = new System.Drawing.Size(154, 20);
            this.underTargetWorkHoursUltraCheckEditor.TabIndex = 1;
            this.underTargetWorkHoursUltraCheckEditor.CheckedChanged += new System.EventHandler(this.underTargetWorkHoursUltraCheckEditor_CheckedChanged);
            // 
            // underTargetBillableHoursUltraCheckEditor
            // 
            this.underTargetBillableHoursUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.underTargetBillableHoursUltraCheckEditor.Location = new System.Drawing.Point(708, 7);
            this.underTargetBillableHoursUltraCheckEditor.Margin = new System.Windows.Forms.Padding(3, 7, 3, 3);
            this.underTargetBillableHoursUltraCheckEditor.Name = "underTargetBillableHoursUltraCheckEditor";
            this.underTargetBillableHoursUltraCheckEditor.Size = new System.Drawing.Size(167, 20);
            this.underTargetBillableHoursUltraCheckEditor.TabIndex = 2;
            this.underTargetBillableHoursUltraCheckEditor.CheckedChanged += new System.EventHandler(this.underTargetBillableHoursUltraCheckEditor_CheckedChanged);
            // 
            // dateRangesControl1
            // 
            this.dateRangesControl1.AutoSize = true;
            this.dateRangesControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dateRangesControl1.Location = new System.Drawing.Point(3, 3);
            this.dateRangesControl1.MinimumSize = new System.Drawing.Size(539, 28);
            this.dateRangesControl1.Name = "dateRangesControl1";
            this.dateRangesControl1.Size = new System.Drawing.Size(539, 28);
            this.dateRangesControl1.TabIndex = 0;
            this.dateRangesControl1.ValueChanged += new System.EventHandler(this.DateRangesControl1_ValueChanged);
            // 
            // mainSplitContainer
            // 
            this.mainSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainSplitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.mainSplitContainer.Location = new System.Drawing.Point(0, 34);
            this.mainSplitContainer.Name = "mainSplitContainer";
            this.mainSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // mainSplitContainer.Panel1
            // 
            this.mainSplitContainer.Panel1.Controls.Add(this.staffTargetUltraGrid);
            this.mainSplitContainer.Panel1.Controls.Add(this.filterPanel);
            this.mainSplitContainer.Panel1.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            // 
            // mainSplitContainer.Panel2
            // 
            this.mainSplitContainer.Panel2.Controls.Add(this.targetDetailAccessGrid);
            this.mainSplitContainer.Panel2.Controls.Add(this.panel2);
            this.mainSplitContainer.Panel2.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.mainSplitContainer.Panel2MinSize = 0;
            this.mainSplitContainer.Size = new System.Drawing.Size(891, 364);
            this.mainSplitContainer.SplitterDistance = 200;
            this.mainSplitContainer.TabIndex = 1;
            // 
            // staffTargetUltraGrid
            // 
            this.staffTargetUltraGrid.ContextMenu = this.staffTargetContextMenuStrip;
            this.staffTargetUltraGrid.DataSource = this.staffTargetsBindingSource;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn3.Header.VisiblePosition = 2;
            ultraGridColumn4.Header.VisiblePosition = 3;
            ultraGridColumn5.Header.VisiblePosition = 4;
            ultraGridColumn6.Header.VisiblePosition = 5;
            ultraGridColumn7.Header.VisiblePosition = 6;
            ultraGridColumn8.Header.VisiblePosition = 7;
            ultraGridColumn9.Header.VisiblePosition = 9;
            appearance1.TextHAlignAsString = "Right";
            ultraGridColumn10.CellAppearance = appearance1;
            ultraGridColumn10.Header.VisiblePosition = 8;
            appearance2.TextHAlignAsString = "Right";
            ultraGridColumn11.CellAppearance = appearance2;
            ultraGridColumn11.Header.VisiblePosition = 10;
            appearance3.TextHAlignAsString = "Right";
            ultraGridColumn12.CellAppearance = appearance3;
            ultraGridColumn12.Header.VisiblePosition = 11;
            appearance4.TextHAlignAsString = "Right";
            ultraGridColumn13.CellAppearance = appearance4;
            ultraGridColumn13.Header.VisiblePosition = 12;
            appearance5.TextHAlignAsString = "Right";
            ultraGridColumn14.CellAppearance = appearance5;
            ultraGridColumn14.Header.VisiblePosition = 13;
            ultraGridColumn15.Header.VisiblePosition = 14;
            appearance6.TextHAlignAsString = "Right";
            ultraGridColumn16.CellAppearance = appearance6;
            ultraGridColumn16.Header.VisiblePosition = 15;
            appearance7.TextHAlignAsString = "Right";
            ultraGridColumn17.CellAppearance = appearance7;
            ultraGridColumn17.Header.VisiblePosition = 16;
            ultraGridColumn18.Header.VisiblePosition = 17;
            ultraGridColumn19.Header.VisiblePosition = 18;
            ultraGridBand1.Columns.AddRange(new object[] {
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
            ultraGridColumn17,
            ultraGridColumn18,
            ultraGridColumn19});
            ultraGridBand1.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.staffTargetUltraGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.staffTargetUltraGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance8.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance8.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance8.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance8.BorderColor = System.Drawing.SystemColors.Window;
            appearance8.ForeColor = System.Drawing.Color.Blue;
            this.staffTargetUltraGrid.DisplayLayout.GroupByBox.Appearance = appearance8;
            appearance9.ForeColor = System.Drawing.SystemColors.GrayText;
            this.staffTargetUltraGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance9;
            this.staffTargetUltraGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance10.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance10.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance10.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance10.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance10.ForeColor = System.Drawing.SystemColors.Highlight;
            this.staffTargetUltraGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance10;
            this.staffTargetUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.staffTargetUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this.staffTargetUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.FixedAddRowOnTop;
            this.staffTargetUltraGrid.DisplayLayout.Override.CellPadding = 0;
            this.staffTargetUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.staffTargetUltraGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.staffTargetUltraGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.staffTargetUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.staffTargetUltraGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.staffTargetUltraGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.staffTargetUltraGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.staffTargetUltraGrid.Location = new System.Drawing.Point(3, 49);
            this.staffTargetUltraGrid.Name = "staffTargetUltraGrid";
            this.staffTargetUltraGrid.Size = new System.Drawing.Size(888, 151);
            this.staffTargetUltraGrid.TabIndex = 0;
            this.staffTargetUltraGrid.Text = "commonAccessGrid1";
            this.staffTargetUltraGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.staffTargetUltraGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.staffTargetUltraGrid_InitializeLayout);
            this.staffTargetUltraGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.staffTargetUltraGrid_InitializeRow);
            this.staffTargetUltraGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.staffTargetUltraGrid_AfterSelectChange);
            this.staffTargetUltraGrid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.staffTargetUltraGrid_KeyPress);
            this.staffTargetUltraGrid.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.staffTargetUltraGrid_MouseDoubleClick);
            this.staffTargetUltraGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.staffTargetUltraGrid_MouseDown);
            // 
            // staffTargetContextMenuStrip
            // 
            this.staffTargetContextMenuStrip.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addStaffMenuItem,
            this.editStaffMenuItem,
            this.deleteStaffMenuItem,
            this.menuItem2,
            this.printGridMenuItem});
            this.staffTargetContextMenuStrip.Popup += new System.EventHandler(this.staffTargetContextMenuStrip_Popup);
            // 
            // addStaffMenuItem
            // 
            this.addStaffMenuItem.Index = 0;
            this.addStaffMenuItem.Click += new System.EventHandler(this.addStaffMenuItem_Click);
            // 
            // editStaffMenuItem
            // 
            this.editStaffMenuItem.Index = 1;
            this.editStaffMenuItem.Click += new System.EventHandler(this.editStaffMenuItem_Click);
            // 
            // deleteStaffMenuItem
            // 
            this.deleteStaffMenuItem.Index = 2;
            this.deleteStaffMenuItem.Click += new System.EventHandler(this.deleteStaffMenuItem_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 3;
            this.menuItem2.Text = "-";
            // 
            // printGridMenuItem
            // 
            this.printGridMenuItem.Index = 4;
            this.printGridMenuItem.Click += new System.EventHandler(this.printGridMenuItem_Click);
            // 
            // staffTargetsBindingSource
            // 
            this.staffTargetsBindingSource.DataSource = typeof(TelveTro.Practice.Presentation.Setup.ManageStaff.Models.StaffTargetModel);
            // 
            // filterPanel
            // 
            this.filterPanel.AutoSize = true;
            this.filterPanel.Controls.Add(this._filterSingleLine);
            this.filterPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.filterPanel.Location = new System.Drawing.Point(3, 0);
            this.filterPanel.Name = "filterPanel";
            this.filterPanel.Size = new System.Drawing.Size(888, 49);
            this.filterPanel.TabIndex = 2;
            // 
            // _filterSingleLine
            // 
            this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Top;
            this._filterSingleLine.Location = new System.Drawing.Point(0, 0);
            this._filterSingleLine.Name = "_filterSingleLine";
            this._filterSingleLine.Size = new System.Drawing.Size(888, 49);
            this._filterSingleLine.TabIndex = 5;
            // 
            // targetDetailAccessGrid
            // 
            this.targetDetailAccessGrid.ContextMenu = this.contextMenuStrip1;
            this.targetDetailAccessGrid.DataSource = this.staffTargetDetailBindingSource;
            appearance11.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.targetDetailAccessGrid.DisplayLayout.Appearance = appearance11;
            ultraGridColumn20.Header.VisiblePosition = 0;
            ultraGridColumn20.Hidden = true;
            ultraGridColumn21.Header.VisiblePosition = 1;
            ultraGridColumn21.Hidden = true;
            ultraGridColumn22.Header.VisiblePosition = 2;
            ultraGridColumn22.Hidden = true;
            ultraGridColumn23.Header.VisiblePosition = 3;
            ultraGridColumn23.Hidden = true;
            ultraGridColumn24.Header.VisiblePosition = 4;
            ultraGridColumn24.Hidden = true;
            ultraGridColumn25.Header.VisiblePosition = 5;
            ultraGridColumn25.Hidden = true;
            ultraGridColumn26.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            ultraGridColumn26.Header.VisiblePosition = 6;
            ultraGridColumn26.Hidden = true;
            ultraGridColumn27.Header.VisiblePosition = 7;
            ultraGridColumn27.Width = 136;
            ultraGridColumn28.Header.VisiblePosition = 9;
            ultraGridColumn28.Hidden = true;
            appearance12.TextHAlignAsString = "Right";
            ultraGridColumn29.CellAppearance = appearance12;
            ultraGridColumn29.Header.VisiblePosition = 8;
            appearance13.TextHAlignAsString = "Right";
            ultraGridColumn30.CellAppearance = appearance13;
            ultraGridColumn30.Header.VisiblePosition = 11;
            appearance14.TextHAlignAsString = "Right";
            ultraGridColumn31.CellAppearance = appearance14;
            ultraGridColumn31.Header.VisiblePosition = 15;
            appearance15.TextHAlignAsString = "Right";
            ultraGridColumn32.CellAppearance = appearance15;
            ultraGridColumn32.Header.VisiblePosition = 12;
            appearance16.TextHAlignAsString = "Right";
            ultraGridColumn33.CellAppearance = appearance16;
            ultraGridColumn33.Header.VisiblePosition = 13;
            appearance17.TextHAlignAsString = "Right";
            ultraGridColumn34.CellAppearance = appearance17;
            ultraGridColumn34.Header.VisiblePosition = 10;
            appearance18.TextHAlignAsString = "Right";
            ultraGridColumn35.CellAppearance = appearance18;
            ultraGridColumn35.Header.VisiblePosition = 14;
            appearance19.TextHAlignAsString = "Right";
            ultraGridColumn36.CellAppearance = appearance19;
            ultraGridColumn36.Header.VisiblePosition = 16;
            ultraGridColumn37.Header.VisiblePosition = 17;
            ultraGridColumn38.Header.VisiblePosition = 18;
            ultraGridBand2.Columns.AddRange(new object[] {
            ultraGridColumn20,
            ultraGridColumn21,
            ultraGridColumn22,
            ultraGridColumn23,
            ultraGridColumn24,
            ultraGridColumn25,
            ultraGridColumn26,
            ultraGridColumn27,
            ultraGridColumn28,
            ultraGridColumn29,
            ultraGridColumn30,
            ultraGridColumn31,
            ultraGridColumn32,
            ultraGridColumn33,
            ultraGridColumn34,
            ultraGridColumn35,
            ultraGridColumn36,
            ultraGridColumn37,
            ultraGridColumn38});
            ultraGridBand2.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            ultraGridBand2.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            ultraGridBand2.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.targetDetailAccessGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand2);
            this.targetDetailAccessGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance20.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance20.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance20.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance20.BorderColor = System.Drawing.SystemColors.Window;
            appearance20.ForeColor = System.Drawing.Color.Blue;
            this.targetDetailAccessGrid.DisplayLayout.GroupByBox.Appearance = appearance20;
            appearance21.ForeColor = System.Drawing.SystemColors.GrayText;
            this.targetDetailAccessGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance21;
            this.targetDetailAccessGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance22.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance22.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance22.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance22.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance22.ForeColor = System.Drawing.SystemColors.Highlight;
            this.targetDetailAccessGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance22;
            this.targetDetailAccessGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.targetDetailAccessGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance23.BackColor = System.Drawing.SystemColors.Window;
            appearance23.ForeColor = System.Drawing.SystemColors.ControlText;
            this.targetDetailAccessGrid.DisplayLayout.Override.ActiveCellAppearance = appearance23;
            appearance24.BackColor = System.Drawing.SystemColors.Highlight;
            appearance24.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.targetDetailAccessGrid.DisplayLayout.Override.ActiveRowAppearance = appearance24;
            this.targetDetailAccessGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.FixedAddRowOnTop;
            this.targetDetailAccessGrid.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
            appearance25.BackColor = System.Drawing.SystemColors.Window;
            this.targetDetailAccessGrid.DisplayLayout.Override.CardAreaAppearance = appearance25;
            appearance26.BorderColor = System.Drawing.Color.Silver;
            appearance26.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.targetDetailAccessGrid.DisplayLayout.Override.CellAppearance = appearance26;
            this.targetDetailAccessGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.targetDetailAccessGrid.DisplayLayout.Override.CellPadding = 0;
            appearance27.BackColor = System.Drawing.SystemColors.Control;
            appearance27.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance27.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance27.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance27.BorderColor = System.Drawing.SystemColors.Window;
            this.targetDetailAccessGrid.DisplayLayout.Override.GroupByRowAppearance = appearance27;
            appearance28.TextHAlignAsString = "Left";
            this.targetDetailAccessGrid.DisplayLayout.Override.HeaderAppearance = appearance28;
            this.targetDetailAccessGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.targetDetailAccessGrid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
            appearance29.BackColor = System.Drawing.SystemColors.Control;
            this.targetDetailAccessGrid.DisplayLayout.Override.RowAlternateAppearance = appearance29;
            appearance30.BackColor = System.Drawing.SystemColors.Window;
            appearance30.BorderColor = System.Drawing.Color.Silver;
            this.targetDetailAccessGrid.DisplayLayout.Override.RowAppearance = appearance30;
            this.targetDetailAccessGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            appearance31.BackColor = System.Drawing.SystemColors.ControlLight;
            this.targetDetailAccessGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance31;
            this.targetDetailAccessGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.targetDetailAccessGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.targetDetailAccessGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.targetDetailAccessGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.targetDetailAccessGrid.Location = new System.Drawing.Point(3, 25);
            this.targetDetailAccessGrid.Name = "targetDetailAccessGrid";
            this.targetDetailAccessGrid.Size = new System.Drawing.Size(888, 135);
            this.targetDetailAccessGrid.TabIndex = 1;
            this.targetDetailAccessGrid.Text = "commonAccessGrid1";
            this.targetDetailAccessGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.targetDetailAccessGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.targetDetailAccessGrid_InitializeLayout);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.printGridToolStripMenuItem});
            // 
            // printGridToolStripMenuItem
            // 
            this.printGridToolStripMenuItem.Index = 0;
            this.printGridToolStripMenuItem.Click += new System.EventHandler(this.printGridToolStripMenuItem_Click);
            // 
            // staffTargetDetailBindingSource
            // 
            this.staffTargetDetailBindingSource.DataSource = typeof(TelveTro.Practice.Presentation.Setup.ManageStaff.Models.StaffTargetModel);
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.panel1);
            this.panel2.Controls.Add(this.detailHeaderLabel);
            this.panel2.Controls.Add(this.viewUltraLabel);
            this.panel2.Controls.Add(this.viewDropDownList);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(3, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(888, 25);
            this.panel2.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(93, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(619, 25);
            this.panel1.TabIndex = 2;
            // 
            // detailHeaderLabel
            // 
            this.detailHeaderLabel.AddColon = false;
            this.detailHeaderLabel.AutoSize = true;
            this.detailHeaderLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this.detailHeaderLabel.Location = new System.Drawing.Point(0, 0);
            this.detailHeaderLabel.Name = "detailHeaderLabel";
            this.detailHeaderLabel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.detailHeaderLabel.Size = new System.Drawing.Size(93, 16);
            this.detailHeaderLabel.TabIndex = 0;
            // 
            // viewUltraLabel
            // 
            this.viewUltraLabel.AutoSize = true;
            this.viewUltraLabel.Dock = System.Windows.Forms.DockStyle.Right;
            this.viewUltraLabel.Location = new System.Drawing.Point(712, 0);
            this.viewUltraLabel.Name = "viewUltraLabel";
            this.viewUltraLabel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.viewUltraLabel.Size = new System.Drawing.Size(77, 16);
            this.viewUltraLabel.TabIndex = 3;
            // 
            // viewDropDownList
            // 
            this.viewDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this.viewDropDownList.DataMember = "views";
            this.viewDropDownList.DataSource = this.viewUltraDataSource;
            ultraGridColumn39.Header.VisiblePosition = 0;
            ultraGridBand3.Columns.AddRange(new object[] {
            ultraGridColumn39});
            this.viewDropDownList.DisplayLayout.BandsSerializer.Add(ultraGridBand3);
            appearance32.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this.viewDropDownList.DisplayLayout.Override.CellAppearance = appearance32;
            appearance33.BackColor = System.Drawing.SystemColors.Control;
            this.viewDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance33;
            appearance34.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.viewDropDownList.DisplayLayout.Override.RowAppearance = appearance34;
            this.viewDropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.viewDropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.viewDropDownList.DisplayMember = "view";
            this.viewDropDownList.Dock = System.Windows.Forms.DockStyle.Right;
            this.viewDropDownList.LimitToList = true;
            this.viewDropDownList.Location = new System.Drawing.Point(789, 0);
            this.viewDropDownList.Name = "viewDropDownList";
            this.viewDropDownList.Size = new System.Drawing.Size(99, 22);
            this.viewDropDownList.TabIndex = 4;
            this.viewDropDownList.ValueMember = "view";
            this.viewDropDownList.ValueChanged += new System.EventHandler(this.viewDropDownList_ValueChanged);
            // 
            // viewUltraDataSource
            // 
            this.viewUltraDataSource.Band.Columns.AddRange(new object[] {
            ultraDataColumn1});
            this.viewUltraDataSource.Band.Key = "views";
            this.viewUltraDataSource.Rows.AddRange(new object[] {
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        ((object)("view")),
                        ((object)("Daily"))}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        ((object)("view")),
                        ((object)("Weekly"))}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        ((object)("view")),
                        ((object)("Monthly"))}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        ((object)("view")),
                        ((object)("Period"))}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        ((object)("view")),
                        ((object)("Annually"))})});
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.dateRangesControl1);
            this.flowLayoutPanel1.Controls.Add(this.underTargetWorkHoursUltraCheckEditor);
            this.flowLayoutPanel1.Controls.Add(this.underTargetBillableHoursUltraCheckEditor);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(891, 34);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // ManageStaffTargetsView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainSplitContainer);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Name = "ManageStaffTargetsView";
            this.Size = new System.Drawing.Size(891, 398);
            this.Load += new System.EventHandler(this.ManageStaffTargetsView_Load);
            this.SizeChanged += new System.EventHandler(this.ManageStaffTargetsView_SizeChanged);
            ((System.ComponentModel.ISupportInitialize)(this.underTargetWorkHoursUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.underTargetBillableHoursUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateRangesControl1)).EndInit();
            this.mainSplitContainer.Panel1.ResumeLayout(false);
            this.mainSplitContainer.Panel1.PerformLayout();
            this.mainSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.mainSplitContainer)).EndInit();
            this.mainSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.staffTargetUltraGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.staffTargetsBindingSource)).EndInit();
            this.filterPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.targetDetailAccessGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.staffTargetDetailBindingSource)).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.viewDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.viewUltraDataSource)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.SplitContainer mainSplitContainer;
        private System.Windows.Forms.Panel filterPanel;
        private TelveTro.Practice.Controls.DateRangeControl dateRangesControl1;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor underTargetWorkHoursUltraCheckEditor;
        private Infragistics.Win.UltraWinEditors.UltraCheckEditor underTargetBillableHoursUltraCheckEditor;
        private TelveTro.Common.Controls.Filters.FilterSingleLine _filterSingleLine;
        private TelveTro.Common.Controls.Grid.CommonAccessGrid staffTargetUltraGrid;
        private TelveTro.Common.Controls.Grid.CommonAccessGrid targetDetailAccessGrid;
        private TelveTro.Common.Controls.CaptionLabel detailHeaderLabel;
        private System.Windows.Forms.BindingSource staffTargetsBindingSource;
        private System.Windows.Forms.BindingSource staffTargetDetailBindingSource;
        private TelveTro.Common.Controls.Grid.CommonDropDownList viewDropDownList;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource viewUltraDataSource;
        private TelveTro.Common.Controls.CaptionLabel viewUltraLabel;
        private System.Windows.Forms.ContextMenu staffTargetContextMenuStrip;
        private System.Windows.Forms.MenuItem addStaffMenuItem;
        private System.Windows.Forms.MenuItem editStaffMenuItem;
        private System.Windows.Forms.MenuItem deleteStaffMenuItem;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem printGridMenuItem;
        private System.Windows.Forms.ContextMenu contextMenuStrip1;
        private System.Windows.Forms.MenuItem printGridToolStripMenuItem;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    }
}
