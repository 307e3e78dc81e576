namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    partial class ManageTasksView
    {
        private System.ComponentModel.IContainer components;
        private TelveTro.Common.Controls.Filters.FilterSingleLine taskFilter;
        private System.Windows.Forms.CheckBox openOnlyCheckBox;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private TelveTro.Common.Controls.Grid.CommonAccessGrid tasksGrid;
        private System.Windows.Forms.ContextMenu taskContextMenu;
        private System.Windows.Forms.MenuItem addTaskMenuItem;
        private System.Windows.Forms.MenuItem editSelectedTaskMenuItem;
        private System.Windows.Forms.MenuItem deleteSelectedTaskMenuItem;
        private System.Windows.Forms.MenuItem printTaskGridMenuItem;
        private System.Windows.Forms.MenuItem completeSelectedTasksMenuItem;
        private System.Windows.Forms.MenuItem editTrackingMenuItem;
        private System.Windows.Forms.MenuItem menuItem2;
        private TelveTro.Practice.Controls.ResultLimitIndicatorPanel _resultLimitIndicatorPanel;
        private System.Windows.Forms.MenuItem _separatorScheduleMenuItem;
        private System.Windows.Forms.MenuItem _scheduleMenuItem;
        private System.Windows.Forms.MenuItem editSelectedTasksProjectMenuItem;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.MenuItem _separatorEditProjectMenuItem;
        private System.Windows.Forms.SplitContainer tasksSplitContainer;
        private HistoryGridControl _historyGridControl;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage _historyTabPage;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinGrid.UltraGridBand taskViewModelBand = new Infragistics.Win.UltraWinGrid.UltraGridBand("TaskViewModel", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn taskKeyColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TaskKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn projectKeyColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn taskNumberColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TaskNumber");
            Infragistics.Win.UltraWinGrid.UltraGridColumn completionOrderColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("CompletionOrder");
            Infragistics.Win.UltraWinGrid.UltraGridColumn readyColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Ready");
            Infragistics.Win.UltraWinGrid.UltraGridColumn readyDescriptionColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ReadyDescription");
            Infragistics.Win.UltraWinGrid.UltraGridColumn activityIdColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn activityDescriptionColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityActivityDescription");
            Infragistics.Win.UltraWinGrid.UltraGridColumn assignedStaffListColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AssignedStaffList");
            Infragistics.Win.UltraWinGrid.UltraGridColumn assignedStaffIdListColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AssignedStaffIdList");
            Infragistics.Win.UltraWinGrid.UltraGridColumn targetStartDateColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetStartDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn targetCompleteDateColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TargetCompleteDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn trackingDescriptionColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("TrackingDescription");
            Infragistics.Win.UltraWinGrid.UltraGridColumn actualStartDateColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActualStartDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn actualCompleteDateColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActualCompleteDate");
            Infragistics.Win.UltraWinGrid.UltraGridColumn scheduleItemKeyColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ScheduleItemKey");
            Infragistics.Win.UltraWinGrid.UltraGridColumn solutionTypeNameColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SolutionTypeName");
            Infragistics.Win.UltraWinGrid.UltraGridColumn targetColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Target");
            Infragistics.Win.UltraWinGrid.UltraGridColumn projectNumberColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectNumber");
            Infragistics.Win.UltraWinGrid.UltraGridColumn projectIdColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn projectDescriptionColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectDescription");
            Infragistics.Win.UltraWinGrid.UltraGridColumn projectPriorityColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectPriority");
            Infragistics.Win.UltraWinGrid.UltraGridColumn clientIdColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn galsaVelscriptionColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("GalsaVelscription");
            Infragistics.Win.UltraWinGrid.UltraGridColumn clientComplexityColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientComplexity");
            Infragistics.Win.UltraWinGrid.UltraGridColumn principalClientIdColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PrincipalClientId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn officeIdColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OfficeId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn assignedStaffIdColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AssignedStaffId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn assignedStaffDescriptionColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("AssignedStaffDescription");
            Infragistics.Win.UltraWinGrid.UltraGridColumn budgetedHoursColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BudgetedHours");
            Infragistics.Win.UltraWinGrid.UltraGridColumn budgetedAmountColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BudgetedAmount");
            Infragistics.Win.UltraWinGrid.UltraGridColumn postedActualHoursColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PostedActualHours");
            Infragistics.Win.UltraWinGrid.UltraGridColumn postedActualAmountColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("PostedActualAmount");
            Infragistics.Win.UltraWinGrid.UltraGridColumn budgetedHoursVarianceColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BudgetedHoursVariance");
            Infragistics.Win.UltraWinGrid.UltraGridColumn budgetedAmountVarianceColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("BudgetedAmountVariance");
            Infragistics.Win.UltraWinGrid.UltraGridColumn isOverBudgetedHoursColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("IsOverBudgetedHours");
            Infragistics.Win.UltraWinGrid.UltraGridColumn isOverBudgetedAmountColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("IsOverBudgetedAmount");
            Infragistics.Win.UltraWinGrid.UltraGridColumn remainingHoursColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RemainingHours");
            Infragistics.Win.UltraWinGrid.UltraGridColumn commentsColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Comments");
            Infragistics.Win.UltraWinGrid.UltraGridColumn descriptionColumn = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            Infragistics.Win.Appearance captionAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance groupByBoxAppearance = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance groupByPromptAppearance = new Infragistics.Win.Appearance();
            this.taskFilter = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this.openOnlyCheckBox = new System.Windows.Forms.CheckBox();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.tasksSplitContainer = new System.Windows.Forms.SplitContainer();
            this.tasksGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this.taskContextMenu = new System.Windows.Forms.ContextMenu();
            this.addTaskMenuItem = new System.Windows.Forms.MenuItem();
            this.editSelectedTaskMenuItem = new System.Windows.Forms.MenuItem();
            this.deleteSelectedTaskMenuItem = new System.Windows.Forms.MenuItem();
            this._separatorEditProjectMenuItem = new System.Windows.Forms.MenuItem();
            this.editSelectedTasksProjectMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.completeSelectedTasksMenuItem = new System.Windows.Forms.MenuItem();
            this.editTrackingMenuItem = new System.Windows.Forms.MenuItem();
            this._separatorScheduleMenuItem = new System.Windows.Forms.MenuItem();
            this._scheduleMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.printTaskGridMenuItem = new System.Windows.Forms.MenuItem();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this._historyTabPage = new System.Windows.Forms.TabPage();
            this._historyGridControl = new HistoryGridControl();
            this._resultLimitIndicatorPanel = new TelveTro.Practice.Controls.ResultLimitIndicatorPanel();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tasksSplitContainer)).BeginInit();
            this.tasksSplitContainer.Panel1.SuspendLayout();
            this.tasksSplitContainer.Panel2.SuspendLayout();
            this.tasksSplitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.tasksGrid)).BeginInit();
            this.tabControl1.SuspendLayout();
            this._historyTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // taskFilter
            // 
            this.taskFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.taskFilter.Location = new System.Drawing.Point(0, 2);
            this.taskFilter.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this.taskFilter.MinimumSize = new System.Drawing.Size(640, 0);
            this.taskFilter.MonitorParentResizes = false;
            this.taskFilter.Name = "taskFilter";
            this.taskFilter.Size = new System.Drawing.Size(764, 23);
            this.taskFilter.TabIndex = 0;
            // 
            // openOnlyCheckBox
            // 
            this.openOnlyCheckBox.AutoSize = true;
            this.openOnlyCheckBox.Checked = true;
            this.openOnlyCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.openOnlyCheckBox.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.openOnlyCheckBox.Location = new System.Drawing.Point(767, 8);
            this.openOnlyCheckBox.Name = "openOnlyCheckBox";
            this.openOnlyCheckBox.Size = new System.Drawing.Size(15, 14);
            this.openOnlyCheckBox.TabIndex = 1;
            this.openOnlyCheckBox.UseVisualStyleBackColor = true;
            this.openOnlyCheckBox.CheckedChanged += new System.EventHandler(this.openOnlyCheckBox_CheckedChanged);
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 2;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanel.Controls.Add(this.tasksSplitContainer, 0, 4);
            this._tableLayoutPanel.Controls.Add(this.taskFilter, 0, 0);
            this._tableLayoutPanel.Controls.Add(this.openOnlyCheckBox, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._resultLimitIndicatorPanel, 0, 2);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 5;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(785, 468);
            this._tableLayoutPanel.TabIndex = 3;
            this._tableLayoutPanel.Resize += new System.EventHandler(this._tableLayoutPanel_Resize);
            // 
            // tasksSplitContainer
            // 
            this._tableLayoutPanel.SetColumnSpan(this.tasksSplitContainer, 2);
            this.tasksSplitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tasksSplitContainer.Location = new System.Drawing.Point(3, 55);
            this.tasksSplitContainer.Name = "tasksSplitContainer";
            this.tasksSplitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.tasksSplitContainer.Panel1.Controls.Add(this.tasksGrid);
            this.tasksSplitContainer.Panel2.Controls.Add(this.tabControl1);
            this.tasksSplitContainer.Panel2MinSize = 0;
            this.tasksSplitContainer.Size = new System.Drawing.Size(758, 410);
            this.tasksSplitContainer.SplitterDistance = 280;
            this.tasksSplitContainer.TabIndex = 3;
            // 
            // tasksGrid
            // 
            this.tasksGrid.ContextMenu = this.taskContextMenu;
            taskKeyColumn.Header.VisiblePosition = 0;
            projectKeyColumn.Header.VisiblePosition = 1;
            taskNumberColumn.Header.VisiblePosition = 2;
            completionOrderColumn.Header.VisiblePosition = 3;
            readyColumn.Header.VisiblePosition = 4;
            readyDescriptionColumn.Header.VisiblePosition = 5;
            activityIdColumn.Header.VisiblePosition = 7;
            activityDescriptionColumn.Header.VisiblePosition = 8;
            assignedStaffListColumn.Header.VisiblePosition = 9;
            assignedStaffIdListColumn.Header.VisiblePosition = 10;
            targetStartDateColumn.Header.VisiblePosition = 11;
            targetCompleteDateColumn.Header.VisiblePosition = 12;
            trackingDescriptionColumn.Header.VisiblePosition = 13;
            actualStartDateColumn.Header.VisiblePosition = 14;
            actualCompleteDateColumn.Header.VisiblePosition = 15;
            scheduleItemKeyColumn.Header.VisiblePosition = 16;
            solutionTypeNameColumn.Header.VisiblePosition = 17;
            targetColumn.Header.VisiblePosition = 18;
            projectNumberColumn.Header.VisiblePosition = 19;
            projectIdColumn.Header.VisiblePosition = 20;
            projectDescriptionColumn.Header.VisiblePosition = 21;
            projectPriorityColumn.Header.VisiblePosition = 23;
            clientIdColumn.Header.VisiblePosition = 22;
            galsaVelscriptionColumn.Header.VisiblePosition = 24;
            clientComplexityColumn.Header.VisiblePosition = 25;
            principalClientIdColumn.Header.VisiblePosition = 26;
            officeIdColumn.Header.VisiblePosition = 27;
            assignedStaffIdColumn.Header.VisiblePosition = 28;
            assignedStaffDescriptionColumn.Header.VisiblePosition = 29;
            budgetedHoursColumn.Header.VisiblePosition = 30;
            budgetedAmountColumn.Header.VisiblePosition = 31;
            postedActualHoursColumn.Header.VisiblePosition = 32;
            postedActualAmountColumn.Header.VisiblePosition = 33;
            budgetedHoursVarianceColumn.Header.VisiblePosition = 34;
            budgetedAmountVarianceColumn.Header.VisiblePosition = 35;
            isOverBudgetedHoursColumn.Header.VisiblePosition = 36;
            isOverBudgetedAmountColumn.Header.VisiblePosition = 37;
            remainingHoursColumn.Header.VisiblePosition = 38;
            commentsColumn.Header.VisiblePosition = 39;
            descriptionColumn.Header.VisiblePosition = 6;
            taskViewModelBand.Columns.AddRange(new object[] {
            taskKeyColumn,
            projectKeyColumn,
            taskNumberColumn,
            completionOrderColumn,
            readyColumn,
            readyDescriptionColumn,
            activityIdColumn,
            activityDescriptionColumn,
            assignedStaffListColumn,
            assignedStaffIdListColumn,
            targetStartDateColumn,
            targetCompleteDateColumn,
            trackingDescriptionColumn,
            actualStartDateColumn,
            actualCompleteDateColumn,
            scheduleItemKeyColumn,
            solutionTypeNameColumn,
            targetColumn,
            projectNumberColumn,
            projectIdColumn,
            projectDescriptionColumn,
            projectPriorityColumn,
            clientIdColumn,
            galsaVelscriptionColumn,
            clientComplexityColumn,
            principalClientIdColumn,
            officeIdColumn,
            assignedStaffIdColumn,
            assignedStaffDescriptionColumn,
            budgetedHoursColumn,
            budgetedAmountColumn,
            postedActualHoursColumn,
            postedActualAmountColumn,
            budgetedHoursVarianceColumn,
            budgetedAmountVarianceColumn,
            isOverBudgetedHoursColumn,
            isOverBudgetedAmountColumn,
            remainingHoursColumn,
            commentsColumn,
            descriptionColumn});
            this.tasksGrid.DisplayLayout.BandsSerializer.Add(taskViewModelBand);
            captionAppearance.TextHAlignAsString = "Left";
            this.tasksGrid.DisplayLayout.CaptionAppearance = captionAppearance;
            groupByBoxAppearance.BackColor = System.Drawing.SystemColors.Control;
            groupByBoxAppearance.BackColor2 = System.Drawing.SystemColors.ControlDark;
            groupByBoxAppearance.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            this.tasksGrid.DisplayLayout.GroupByBox.Appearance = groupByBoxAppearance;
            groupByPromptAppearance.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            this.tasksGrid.DisplayLayout.GroupByBox.PromptAppearance = groupByPromptAppearance;
            this.tasksGrid.DisplayLayout.MaxBandDepth = 3;
            this.tasksGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.tasksGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this.tasksGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.tasksGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Synchronized;
            this.tasksGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
            this.tasksGrid.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.True;
            this.tasksGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this.tasksGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this.tasksGrid.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.Never;
            this.tasksGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this.tasksGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this.tasksGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.tasksGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this.tasksGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this.tasksGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.tasksGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.tasksGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tasksGrid.Location = new System.Drawing.Point(0, 0);
            this.tasksGrid.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.tasksGrid.Name = "tasksGrid";
            this.tasksGrid.ReadOnlyTemplateOnBottom = true;
            this.tasksGrid.Size = new System.Drawing.Size(758, 165);
            this.tasksGrid.TabIndex = 3;
            this.tasksGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.tasksGrid_InitializeLayout);
            this.tasksGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.tasksGrid_InitializeRow);
            this.tasksGrid.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.tasksGrid_ClickCellButton);
            this.tasksGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.tasksCommonAccessGrid_AfterSelectChange);
            this.tasksGrid.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler(this.tasksGrid_BeforeRowsDeleted);
            this.tasksGrid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this.tasksGrid_DoubleClickRow);
            this.tasksGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tasksGrid_KeyDown);
            this.tasksGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tasksGrid_MouseDown);
            // 
            // taskContextMenu
            // 
            this.taskContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addTaskMenuItem,
            this.editSelectedTaskMenuItem,
            this.deleteSelectedTaskMenuItem,
            this._separatorEditProjectMenuItem,
            this.editSelectedTasksProjectMenuItem,
            this.menuItem1,
            this.completeSelectedTasksMenuItem,
            this.editTrackingMenuItem,
            this._separatorScheduleMenuItem,
            this._scheduleMenuItem,
            this.menuItem2,
            this.printTaskGridMenuItem});
            this.taskContextMenu.Popup += new System.EventHandler(this.taskContextMenu_Popup);
            // 
            // addTaskMenuItem
            // 
            this.addTaskMenuItem.Index = 0;
            this.addTaskMenuItem.Click += new System.EventHandler(this.addTaskMenuItem_Click);
            // 
            // editSelectedTaskMenuItem
            // 
            this.editSelectedTaskMenuItem.Index = 1;
            this.editSelectedTaskMenuItem.Click += new System.EventHandler(this.editSelectedTaskMenuItem_Click);
            // 
            // deleteSelectedTaskMenuItem
            // 
            this.deleteSelectedTaskMenuItem.Index = 2;
            this.deleteSelectedTaskMenuItem.Click += new System.EventHandler(this.deleteSelectedTaskMenuItem_Click);
            // 
            // _separatorEditProjectMenuItem
            // 
            this._separatorEditProjectMenuItem.Index = 3;
            this._separatorEditProjectMenuItem.Text = "-";
            // 
            // editSelectedTasksProjectMenuItem
            // 
            this.editSelectedTasksProjectMenuItem.Index = 4;
            this.editSelectedTasksProjectMenuItem.Click += new System.EventHandler(this.editSelectedTasksProjectMenuItem_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 5;
            this.menuItem1.Text = "-";
            // 
            // completeSelectedTasksMenuItem
            // 
            this.completeSelectedTasksMenuItem.Index = 6;
            this.completeSelectedTasksMenuItem.Click += new System.EventHandler(this.completeSelectedTasksMenuItem_Click);
            // 
            // editTrackingMenuItem
            // 
            this.editTrackingMenuItem.Index = 7;
            // 
            // _separatorScheduleMenuItem
            // 
            this._separatorScheduleMenuItem.Index = 8;
            this._separatorScheduleMenuItem.Text = "-";
            // 
            // _scheduleMenuItem
            // 
            this._scheduleMenuItem.Index = 9;
            this._scheduleMenuItem.Click += new System.EventHandler(this._scheduleMenuItem_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 10;
            this.menuItem2.Text = "-";
            // 
            // printTaskGridMenuItem
            // 
            this.printTaskGridMenuItem.Index = 11;
            this.printTaskGridMenuItem.Click += new System.EventHandler(this.printTaskGridMenuItem_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this._historyTabPage);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(758, 241);
            this.tabControl1.TabIndex = 5;
            // 
            // _historyTabPage
            // 
            this._historyTabPage.Controls.Add(this._historyGridControl);
            this._historyTabPage.Location = new System.Drawing.Point(4, 22);
            this._historyTabPage.Name = "_historyTabPage";
            this._historyTabPage.Padding = new System.Windows.Forms.Padding(3);
            this._historyTabPage.Size = new System.Drawing.Size(750, 215);
            this._historyTabPage.TabIndex = 0;
            this._historyTabPage.UseVisualStyleBackColor = true;
            // 
            // _historyGridControl
            // 
            this._historyGridControl.AutoSize = true;
            this._historyGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._historyGridControl.Location = new System.Drawing.Point(3, 3);
            this._historyGridControl.Name = "_historyGridControl";
            this._historyGridControl.Size = new System.Drawing.Size(744, 209);
            this._historyGridControl.TabIndex = 4;
            // 
            // _resultLimitIndicatorPanel
            // 
            this._resultLimitIndicatorPanel.BackColor = System.Drawing.Color.FromArgb(255, 145, 0);
            this._tableLayoutPanel.SetColumnSpan(this._resultLimitIndicatorPanel, 2);
            this._resultLimitIndicatorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._resultLimitIndicatorPanel.Location = new System.Drawing.Point(0, 28);
            this._resultLimitIndicatorPanel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._resultLimitIndicatorPanel.Name = "_resultLimitIndicatorPanel";
            this._resultLimitIndicatorPanel.Padding = new System.Windows.Forms.Padding(1);
            this._resultLimitIndicatorPanel.Size = new System.Drawing.Size(785, 24);
            this._resultLimitIndicatorPanel.TabIndex = 2;
            this._resultLimitIndicatorPanel.Visible = false;
            // 
            // ManageTasksView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "ManageTasksView";
            this.Size = new System.Drawing.Size(785, 468);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.tasksSplitContainer.Panel1.ResumeLayout(false);
            this.tasksSplitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tasksSplitContainer)).EndInit();
            this.tasksSplitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.tasksGrid)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this._historyTabPage.ResumeLayout(false);
            this._historyTabPage.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
