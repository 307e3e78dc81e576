namespace TelveTro.Practice.Presentation.Setup
{
    public partial class ProjectTemplateSetupControl : DoubleSetupControl, ISetupScreenControl
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            this._budgetedAmountContextMenu = new TelveTro.Practice.Controls.OverridableControlContextMenu();
            this._budgetedAmountCurrencyEditor = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._projectTemplateTabControl = new System.Windows.Forms.TabControl();
            this._mainTabPage = new System.Windows.Forms.TabPage();
            this._tableLayoutPanel = new TelveTro.Common.Controls.KernelStackSpaceProtection.KernelStackSpaceProtectionTableLayoutPanel();
            this._recurrencePanel = new System.Windows.Forms.Panel();
            this._ruleLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._recurrenceButton = new TelveTro.Practice.Presentation.Setup.ScheduleItems.ScheduleItemRecurrenceButton();
            this._projectTemplateExtensionPanel = new System.Windows.Forms.Panel();
            this._projectTemplateExtensionGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._projectTemplateExtensionContextMenu = new System.Windows.Forms.ContextMenu();
            this._separatorMenuItem = new System.Windows.Forms.MenuItem();
            this._deleteMenuItem = new System.Windows.Forms.MenuItem();
            this._budgetedAmountUnboundCurrencyEditor = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._extensionsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._extensionsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._calculateAmountUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._budgetedHoursUnboundDropDownCalculator = new TelveTro.Practice.Controls.DropDownCalculator();
            this._solutionPanel = new System.Windows.Forms.Panel();
            this._solutionControl = new TelveTro.Practice.Presentation.Setup.SolutionControl();
            this._solutionHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._ruleTextLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._entitiesLinkedTextBox = new TelveTro.Common.Controls.LinkedTextBox();
            this._budgetedHoursDropDownCalculator = new TelveTro.Practice.Controls.DropDownCalculator();
            this._budgetedHoursLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._generationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._departmentTypedDropDownList = new TelveTro.Practice.Presentation.Setup.TypedDropDownList();
            this._budgetedAmountLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._assignedPanel = new System.Windows.Forms.Panel();
            this._assignmentView = new TelveTro.Practice.Presentation.Setup.AssignmentView();
            this._assignedHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._responsibleTypedSearchTextBox = new TelveTro.Practice.Presentation.Setup.TypedSearchTextBox();
            this._entitiesLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._trackingDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._longDescriptionVariableTextEditorControl = new TelveTro.Practice.Controls.VariableText.VariableTexEditorControl();
            this._departmentLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._baseOnTasksUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._responsibleLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._priorityDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._engagementDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._trackingLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._identificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._budgetInfoHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._idEnhancedUltraTextEditor = new TelveTro.Practice.Controls.EnhancedUltraTextEditor();
            this._priorityLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._engagementLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._entitiesHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._idLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._descriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._longDescriptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._projectInfoHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._groupingsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._entitiesUltraButton = new Infragistics.Win.Misc.UltraButton();
            this._tasksTabPage = new System.Windows.Forms.TabPage();
            this._taskPanel = new System.Windows.Forms.Panel();
            this._taskTemplateGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._taskButtons = new System.Windows.Forms.FlowLayoutPanel();
            this._addTaskButton = new System.Windows.Forms.Button();
            this._editTaskButton = new System.Windows.Forms.Button();
            this._deleteTaskButton = new System.Windows.Forms.Button();
            this._linksTabPage = new System.Windows.Forms.TabPage();
            this._linksControl = new TelveTro.Practice.Presentation.Setup.LinksControl();
            this._customFieldsTabPage = new System.Windows.Forms.TabPage();
            this._customValueGrid = new TelveTro.Practice.Presentation.Setup.CustomValueGrid();
            this._assignedStaffControl = new TelveTro.Practice.Presentation.Setup.LinkedMultiSelectionControl();
            this._staffAssignmentTypedLinkedMultiSelectionControl = new TelveTro.Practice.Presentation.TypedLinkedMultiSelectionControl();
            this._warningProvider = new TelveTro.Practice.Controls.WarningProvider();
            this._keyComboBox = new System.Windows.Forms.ComboBox();
            this._projectTemplateErrorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this._taskContextMenu = new System.Windows.Forms.ContextMenu();
            this._projectTemplatesImportLinkLabel = new System.Windows.Forms.LinkLabel();
            this._detailPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailBottomPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._listPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).BeginInit();
            this._listBorderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._budgetedAmountCurrencyEditor)).BeginInit();
            this._projectTemplateTabControl.SuspendLayout();
            this._mainTabPage.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            this._recurrencePanel.SuspendLayout();
            this._projectTemplateExtensionPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._projectTemplateExtensionGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._budgetedAmountUnboundCurrencyEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._calculateAmountUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._budgetedHoursUnboundDropDownCalculator)).BeginInit();
            this._solutionPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._budgetedHoursDropDownCalculator)).BeginInit();
            this._assignedPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._trackingDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._baseOnTasksUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._priorityDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._engagementDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).BeginInit();
            this._tasksTabPage.SuspendLayout();
            this._taskPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._taskTemplateGrid)).BeginInit();
            this._taskButtons.SuspendLayout();
            this._linksTabPage.SuspendLayout();
            this._customFieldsTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._warningProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._projectTemplateErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _detailPanel
            // 
            this._detailPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._detailPanel.Size = new System.Drawing.Size(784, 736);
            // 
            // _detailCenterPanel
            // 
            this._detailCenterPanel.BackColor = System.Drawing.SystemColors.Control;
            this._detailCenterPanel.Controls.Add(this._projectTemplateTabControl);
            this._detailCenterPanel.Padding = new System.Windows.Forms.Padding(6, 3, 1, 2);
            this._detailCenterPanel.Size = new System.Drawing.Size(778, 671);
            // 
            // _detailTopPanel
            // 
            this._detailTopPanel.BackColor = System.Drawing.SystemColors.Control;
            this._detailTopPanel.Size = new System.Drawing.Size(778, 32);
            this._detailTopPanel.Visible = false;
            // 
            // _detailBottomPanel
            // 
            this._detailBottomPanel.Controls.Add(this._staffAssignmentTypedLinkedMultiSelectionControl);
            this._detailBottomPanel.Controls.Add(this._assignedStaffControl);
            this._detailBottomPanel.Controls.Add(this._keyComboBox);
            this._detailBottomPanel.Controls.Add(this._projectTemplatesImportLinkLabel);
            this._detailBottomPanel.Location = new System.Drawing.Point(0, 705);
            this._detailBottomPanel.Size = new System.Drawing.Size(780, 31);
            this._detailBottomPanel.Controls.SetChildIndex(this._projectTemplatesImportLinkLabel, 0);
            this._detailBottomPanel.Controls.SetChildIndex(this._keyComboBox, 0);
            this._detailBottomPanel.Controls.SetChildIndex(this._assignedStaffControl, 0);
            this._detailBottomPanel.Controls.SetChildIndex(this._staffAssignmentTypedLinkedMultiSelectionControl, 0);
            // 
            // _detailBorderPanel
            // 
            this._detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._detailBorderPanel.Size = new System.Drawing.Size(780, 705);
            // 
            // _listPanel
            // 
            this._listPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._listPanel.Size = new System.Drawing.Size(212, 736);
            // 
            // _listCenterPanel
            // 
            this._listCenterPanel.BackColor = System.Drawing.SystemColors.Control;
            this._listCenterPanel.Size = new System.Drawing.Size(210, 674);
            // 
            // _listUltraGrid
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._listUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._listUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this._listUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Synchronized;
            this._listUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._listUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this._listUltraGrid.DisplayLayout.Override.NullText = "";
            this._listUltraGrid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BackColor = System.Drawing.SystemColors.Window;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._listUltraGrid.DisplayLayout.Override.RowAppearance = appearance2;
            this._listUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._listUltraGrid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._listUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._listUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._listUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._listUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._listUltraGrid.Size = new System.Drawing.Size(210, 674);
            this._listUltraGrid.AfterRowActivate += new System.EventHandler(this.ListUltraGrid_AfterRowActivate);
            // 
            // _listBorderPanel
            // 
            this._listBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._listBorderPanel.Size = new System.Drawing.Size(212, 705);
            // 
            // _budgetedAmountContextMenu
            // 
            this._budgetedAmountContextMenu.OverridableControl = this._budgetedAmountCurrencyEditor;
            this._budgetedAmountContextMenu.DeleteOverrideSelected += new System.EventHandler(this._budgetedAmountCurrencyEditor_DeleteOverrideSelected);
            // 
            // _budgetedAmountCurrencyEditor
            // 
            this._budgetedAmountCurrencyEditor.AllowDBNull = false;
            appearance3.TextHAlignAsString = "Right";
            this._budgetedAmountCurrencyEditor.Appearance = appearance3;
            this._budgetedAmountCurrencyEditor.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.Drop;
            this._budgetedAmountCurrencyEditor.ContextMenu = this._budgetedAmountContextMenu;
            this._budgetedAmountCurrencyEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._budgetedAmountCurrencyEditor.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.Default;
            this._budgetedAmountCurrencyEditor.Location = new System.Drawing.Point(137, 399);
            this._budgetedAmountCurrencyEditor.Name = "_budgetedAmountCurrencyEditor";
            this._budgetedAmountCurrencyEditor.Size = new System.Drawing.Size(272, 21);
            this._budgetedAmountCurrencyEditor.TabIndex = 13;
            this._budgetedAmountCurrencyEditor.UseSymbols = true;
            this._budgetedAmountCurrencyEditor.Validating += new System.ComponentModel.CancelEventHandler(this._budgetedAmountCurrencyEditor_Validating);
            this._budgetedAmountCurrencyEditor.Validated += new System.EventHandler(this._budgetedAmountCurrencyEditor_Validated);
            // 
            // _projectTemplateTabControl
            // 
            this._projectTemplateTabControl.Controls.Add(this._mainTabPage);
            this._projectTemplateTabControl.Controls.Add(this._tasksTabPage);
            this._projectTemplateTabControl.Controls.Add(this._linksTabPage);
            this._projectTemplateTabControl.Controls.Add(this._customFieldsTabPage);
            this._projectTemplateTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._projectTemplateTabControl.Location = new System.Drawing.Point(6, 3);
            this._projectTemplateTabControl.Name = "_projectTemplateTabControl";
            this._projectTemplateTabControl.Padding = new System.Drawing.Point(0, 0);
            this._projectTemplateTabControl.SelectedIndex = 0;
            this._projectTemplateTabControl.Size = new System.Drawing.Size(771, 666);
            this._projectTemplateTabControl.TabIndex = 0;
            this._projectTemplateTabControl.SelectedIndexChanged += new System.EventHandler(this.ProjectTemplateTabControl_SelectedIndexChanged);
            // 
            // _mainTabPage
            // 
            this._mainTabPage.AutoScroll = true;
            this._mainTabPage.Controls.Add(this._tableLayoutPanel);
            this._mainTabPage.Location = new System.Drawing.Point(4, 22);
            this._mainTabPage.Name = "_mainTabPage";
            this._mainTabPage.Size = new System.Drawing.Size(763, 640);
            this._mainTabPage.TabIndex = 0;
            this._mainTabPage.UseVisualStyleBackColor = true;
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 10;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 14F));
            this._tableLayoutPanel.Controls.Add(this._recurrencePanel, 1, 17);
            this._tableLayoutPanel.Controls.Add(this._projectTemplateExtensionPanel, 1, 22);
            this._tableLayoutPanel.Controls.Add(this._budgetedAmountUnboundCurrencyEditor, 3, 15);
            this._tableLayoutPanel.Controls.Add(this._extensionsLabel, 1, 21);
            this._tableLayoutPanel.Controls.Add(this._extensionsHeaderLabel, 0, 20);
            this._tableLayoutPanel.Controls.Add(this._calculateAmountUltraCheckEditor, 1, 13);
            this._tableLayoutPanel.Controls.Add(this._budgetedHoursUnboundDropDownCalculator, 3, 14);
            this._tableLayoutPanel.Controls.Add(this._solutionPanel, 5, 17);
            this._tableLayoutPanel.Controls.Add(this._solutionHeaderLabel, 5, 16);
            this._tableLayoutPanel.Controls.Add(this._ruleTextLabel, 2, 17);
            this._tableLayoutPanel.Controls.Add(this._entitiesLinkedTextBox, 2, 10);
            this._tableLayoutPanel.Controls.Add(this._budgetedAmountCurrencyEditor, 2, 15);
            this._tableLayoutPanel.Controls.Add(this._budgetedHoursDropDownCalculator, 2, 14);
            this._tableLayoutPanel.Controls.Add(this._budgetedHoursLabel, 1, 14);
            this._tableLayoutPanel.Controls.Add(this._generationHeaderLabel, 0, 16);
            this._tableLayoutPanel.Controls.Add(this._departmentTypedDropDownList, 7, 7);
            this._tableLayoutPanel.Controls.Add(this._budgetedAmountLabel, 1, 15);
            this._tableLayoutPanel.Controls.Add(this._assignedPanel, 5, 12);
            this._tableLayoutPanel.Controls.Add(this._assignedHeaderLabel, 5, 11);
            this._tableLayoutPanel.Controls.Add(this._responsibleTypedSearchTextBox, 7, 6);
            this._tableLayoutPanel.Controls.Add(this._entitiesLabel, 1, 10);
            this._tableLayoutPanel.Controls.Add(this._trackingDropDownList, 2, 8);
            this._tableLayoutPanel.Controls.Add(this._longDescriptionVariableTextEditorControl, 2, 3);
            this._tableLayoutPanel.Controls.Add(this._departmentLabel, 6, 7);
            this._tableLayoutPanel.Controls.Add(this._baseOnTasksUltraCheckEditor, 1, 12);
            this._tableLayoutPanel.Controls.Add(this._responsibleLabel, 6, 6);
            this._tableLayoutPanel.Controls.Add(this._priorityDropDownList, 2, 7);
            this._tableLayoutPanel.Controls.Add(this._engagementDropDownList, 2, 6);
            this._tableLayoutPanel.Controls.Add(this._trackingLabel, 1, 8);
            this._tableLayoutPanel.Controls.Add(this._descriptionUltraTextEditor, 2, 2);
            this._tableLayoutPanel.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._budgetInfoHeaderLabel, 0, 11);
            this._tableLayoutPanel.Controls.Add(this._idEnhancedUltraTextEditor, 2, 1);
            this._tableLayoutPanel.Controls.Add(this._priorityLabel, 1, 7);
            this._tableLayoutPanel.Controls.Add(this._engagementLabel, 1, 6);
            this._tableLayoutPanel.Controls.Add(this._entitiesHeaderLabel, 0, 9);
            this._tableLayoutPanel.Controls.Add(this._idLabel, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._descriptionLabel, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._longDescriptionLabel, 1, 3);
            this._tableLayoutPanel.Controls.Add(this._projectInfoHeaderLabel, 0, 5);
            this._tableLayoutPanel.Controls.Add(this._groupingsHeaderLabel, 5, 5);
            this._tableLayoutPanel.Controls.Add(this._entitiesUltraButton, 8, 10);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 23;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(763, 640);
            this._tableLayoutPanel.TabIndex = 21;
            // 
            // _recurrencePanel
            // 
            this._recurrencePanel.AutoSize = true;
            this._recurrencePanel.Controls.Add(this._ruleLabel);
            this._recurrencePanel.Controls.Add(this._recurrenceButton);
            this._recurrencePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._recurrencePanel.Location = new System.Drawing.Point(11, 451);
            this._recurrencePanel.Name = "_recurrencePanel";
            this._tableLayoutPanel.SetRowSpan(this._recurrencePanel, 3);
            this._recurrencePanel.Size = new System.Drawing.Size(120, 82);
            this._recurrencePanel.TabIndex = 15;
            // 
            // _ruleLabel
            // 
            this._ruleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ruleLabel.Location = new System.Drawing.Point(37, 0);
            this._ruleLabel.Name = "_ruleLabel";
            this._ruleLabel.Size = new System.Drawing.Size(83, 82);
            this._ruleLabel.TabIndex = 16;
            this._ruleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _recurrenceButton
            // 
            this._recurrenceButton.Dock = System.Windows.Forms.DockStyle.Left;
            this._recurrenceButton.Location = new System.Drawing.Point(0, 0);
            this._recurrenceButton.Margin = new System.Windows.Forms.Padding(0);
            this._recurrenceButton.Name = "_recurrenceButton";
            this._recurrenceButton.Padding = new System.Windows.Forms.Padding(1, 10, 0, 10);
            this._recurrenceButton.Recurring = true;
            this._recurrenceButton.Size = new System.Drawing.Size(37, 82);
            this._recurrenceButton.TabIndex = 15;
            this._recurrenceButton.OnButtonClick += new System.EventHandler<System.EventArgs>(this.RecurrenceButton_Click);
            // 
            // _projectTemplateExtensionPanel
            // 
            this._projectTemplateExtensionPanel.AutoSize = true;
            this._projectTemplateExtensionPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel.SetColumnSpan(this._projectTemplateExtensionPanel, 8);
            this._projectTemplateExtensionPanel.Controls.Add(this._projectTemplateExtensionGrid);
            this._projectTemplateExtensionPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._projectTemplateExtensionPanel.Location = new System.Drawing.Point(13, 578);
            this._projectTemplateExtensionPanel.Margin = new System.Windows.Forms.Padding(5, 3, 2, 3);
            this._projectTemplateExtensionPanel.MinimumSize = new System.Drawing.Size(0, 75);
            this._projectTemplateExtensionPanel.Name = "_projectTemplateExtensionPanel";
            this._projectTemplateExtensionPanel.Size = new System.Drawing.Size(732, 75);
            this._projectTemplateExtensionPanel.TabIndex = 17;
            // 
            // _projectTemplateExtensionGrid
            // 
            this._projectTemplateExtensionGrid.ContextMenu = this._projectTemplateExtensionContextMenu;
            this._projectTemplateExtensionGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this._projectTemplateExtensionGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._projectTemplateExtensionGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._projectTemplateExtensionGrid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            this._projectTemplateExtensionGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._projectTemplateExtensionGrid.Location = new System.Drawing.Point(0, 0);
            this._projectTemplateExtensionGrid.Name = "_projectTemplateExtensionGrid";
            this._projectTemplateExtensionGrid.Size = new System.Drawing.Size(732, 75);
            this._projectTemplateExtensionGrid.TabIndex = 0;
            this._projectTemplateExtensionGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ProjectTemplateExtensionGrid_InitializeLayout);
            this._projectTemplateExtensionGrid.AfterRowInsert += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.ProjectTemplateExtensionGrid_AfterRowInsert);
            // 
            // _projectTemplateExtensionContextMenu
            // 
            this._projectTemplateExtensionContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this._separatorMenuItem,
            this._deleteMenuItem});
            this._projectTemplateExtensionContextMenu.Popup += new System.EventHandler(this.ProjectTemplateExtensionContextMenu_Popup);
            // 
            // _separatorMenuItem
            // 
            this._separatorMenuItem.Index = 0;
            this._separatorMenuItem.Text = "-";
            // 
            // _deleteMenuItem
            // 
            this._deleteMenuItem.Index = 1;
            this._deleteMenuItem.Text = "";
            this._deleteMenuItem.Click += new System.EventHandler(this.DeleteMenuItem_Click);
            // 
            // _budgetedAmountUnboundCurrencyEditor
            // 
            this._budgetedAmountUnboundCurrencyEditor.AllowDBNull = false;
            appearance4.TextHAlignAsString = "Right";
            this._budgetedAmountUnboundCurrencyEditor.Appearance = appearance4;
            this._budgetedAmountUnboundCurrencyEditor.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.Drop;
            this._budgetedAmountUnboundCurrencyEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._budgetedAmountUnboundCurrencyEditor.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.Default;
            this._budgetedAmountUnboundCurrencyEditor.Location = new System.Drawing.Point(415, 399);
            this._budgetedAmountUnboundCurrencyEditor.Name = "_budgetedAmountUnboundCurrencyEditor";
            this._budgetedAmountUnboundCurrencyEditor.ReadOnly = true;
            this._budgetedAmountUnboundCurrencyEditor.Size = new System.Drawing.Size(6, 21);
            this._budgetedAmountUnboundCurrencyEditor.TabIndex = 5;
            this._budgetedAmountUnboundCurrencyEditor.TabStop = false;
            this._budgetedAmountUnboundCurrencyEditor.UseSymbols = true;
            // 
            // _extensionsLabel
            // 
            this._extensionsLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._extensionsLabel, 8);
            this._extensionsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._extensionsLabel.Location = new System.Drawing.Point(11, 562);
            this._extensionsLabel.Name = "_extensionsLabel";
            this._extensionsLabel.Size = new System.Drawing.Size(733, 13);
            this._extensionsLabel.TabIndex = 19;
            // 
            // _extensionsHeaderLabel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._extensionsHeaderLabel, 10);
            this._extensionsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._extensionsHeaderLabel.Location = new System.Drawing.Point(3, 539);
            this._extensionsHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._extensionsHeaderLabel.Name = "_extensionsHeaderLabel";
            this._extensionsHeaderLabel.Size = new System.Drawing.Size(757, 23);
            this._extensionsHeaderLabel.TabIndex = 18;
            // 
            // _calculateAmountUltraCheckEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._calculateAmountUltraCheckEditor, 2);
            this._calculateAmountUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._calculateAmountUltraCheckEditor.Location = new System.Drawing.Point(13, 347);
            this._calculateAmountUltraCheckEditor.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this._calculateAmountUltraCheckEditor.Name = "_calculateAmountUltraCheckEditor";
            this._calculateAmountUltraCheckEditor.Size = new System.Drawing.Size(396, 20);
            this._calculateAmountUltraCheckEditor.TabIndex = 11;
            // 
            // _budgetedHoursUnboundDropDownCalculator
            // 
            appearance5.TextHAlignAsString = "Right";
            this._budgetedHoursUnboundDropDownCalculator.Appearance = appearance5;
            this._budgetedHoursUnboundDropDownCalculator.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.Drop;
            this._budgetedHoursUnboundDropDownCalculator.CalculatorShowMemoryButtons = false;
            this._budgetedHoursUnboundDropDownCalculator.Dock = System.Windows.Forms.DockStyle.Fill;
            this._budgetedHoursUnboundDropDownCalculator.Location = new System.Drawing.Point(415, 373);
            this._budgetedHoursUnboundDropDownCalculator.Name = "_budgetedHoursUnboundDropDownCalculator";
            this._budgetedHoursUnboundDropDownCalculator.ReadOnly = true;
            this._budgetedHoursUnboundDropDownCalculator.Size = new System.Drawing.Size(6, 21);
            this._budgetedHoursUnboundDropDownCalculator.TabIndex = 3;
            this._budgetedHoursUnboundDropDownCalculator.TabStop = false;
            // 
            // _solutionPanel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._solutionPanel, 5);
            this._solutionPanel.Controls.Add(this._solutionControl);
            this._solutionPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._solutionPanel.Location = new System.Drawing.Point(435, 451);
            this._solutionPanel.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._solutionPanel.Name = "_solutionPanel";
            this._tableLayoutPanel.SetRowSpan(this._solutionPanel, 3);
            this._solutionPanel.Size = new System.Drawing.Size(328, 82);
            this._solutionPanel.TabIndex = 16;
            // 
            // _solutionControl
            // 
            this._solutionControl.AutoSize = true;
            this._solutionControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._solutionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._solutionControl.ExtensionEvent = null;
            this._solutionControl.ExtensionEventVisible = true;
            this._solutionControl.IsTemplate = true;
            this._solutionControl.Location = new System.Drawing.Point(0, 0);
            this._solutionControl.Margin = new System.Windows.Forms.Padding(0);
            this._solutionControl.Name = "_solutionControl";
            this._solutionControl.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this._solutionControl.Size = new System.Drawing.Size(328, 82);
            this._solutionControl.TabIndex = 1;
            this._solutionControl.ExtensionEventChanged += new System.EventHandler(this._solutionControl_ExtensionEventChanged);
            // 
            // _solutionHeaderLabel
            // 
            this._solutionHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._solutionHeaderLabel, 5);
            this._solutionHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._solutionHeaderLabel.Location = new System.Drawing.Point(435, 422);
            this._solutionHeaderLabel.Name = "_solutionHeaderLabel";
            this._solutionHeaderLabel.Size = new System.Drawing.Size(325, 26);
            this._solutionHeaderLabel.TabIndex = 12;
            // 
            // _ruleTextLabel
            // 
            this._ruleTextLabel.AddColon = false;
            this._tableLayoutPanel.SetColumnSpan(this._ruleTextLabel, 2);
            this._ruleTextLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ruleTextLabel.Location = new System.Drawing.Point(137, 448);
            this._ruleTextLabel.Name = "_ruleTextLabel";
            this._tableLayoutPanel.SetRowSpan(this._ruleTextLabel, 3);
            this._ruleTextLabel.Size = new System.Drawing.Size(284, 88);
            this._ruleTextLabel.TabIndex = 17;
            // 
            // _entitiesLinkedTextBox
            // 
            this._tableLayoutPanel.SetColumnSpan(this._entitiesLinkedTextBox, 6);
            this._entitiesLinkedTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._entitiesLinkedTextBox.Location = new System.Drawing.Point(137, 267);
            this._entitiesLinkedTextBox.Name = "_entitiesLinkedTextBox";
            this._entitiesLinkedTextBox.Size = new System.Drawing.Size(583, 22);
            this._entitiesLinkedTextBox.TabIndex = 8;
            this._entitiesLinkedTextBox.LinkDoubleClicked += new TelveTro.Common.Controls.LinkedTextBox.LinkDoubleClickedEventHandler(this.EntitiesLinkedTextBox_LinkDoubleClicked);
            this._entitiesLinkedTextBox.SelectionChanged += new System.EventHandler(this.EntitiesLinkedTextBox_SelectionChanged);
            this._entitiesLinkedTextBox.Validated += new System.EventHandler(this.EntitiesLinkedTextBox_Validated);
            // 
            // _budgetedHoursDropDownCalculator
            // 
            appearance6.TextHAlignAsString = "Right";
            this._budgetedHoursDropDownCalculator.Appearance = appearance6;
            this._budgetedHoursDropDownCalculator.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.Drop;
            this._budgetedHoursDropDownCalculator.CalculatorShowMemoryButtons = false;
            this._budgetedHoursDropDownCalculator.Dock = System.Windows.Forms.DockStyle.Fill;
            this._budgetedHoursDropDownCalculator.Location = new System.Drawing.Point(137, 373);
            this._budgetedHoursDropDownCalculator.Name = "_budgetedHoursDropDownCalculator";
            this._budgetedHoursDropDownCalculator.Size = new System.Drawing.Size(272, 21);
            this._budgetedHoursDropDownCalculator.TabIndex = 12;
            // 
            // _budgetedHoursLabel
            // 
            this._budgetedHoursLabel.AutoSize = true;
            this._budgetedHoursLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._budgetedHoursLabel.Location = new System.Drawing.Point(11, 370);
            this._budgetedHoursLabel.Name = "_budgetedHoursLabel";
            this._budgetedHoursLabel.Size = new System.Drawing.Size(120, 26);
            this._budgetedHoursLabel.TabIndex = 1;
            // 
            // _generationHeaderLabel
            // 
            this._generationHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._generationHeaderLabel, 5);
            this._generationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._generationHeaderLabel.Location = new System.Drawing.Point(3, 422);
            this._generationHeaderLabel.Name = "_generationHeaderLabel";
            this._generationHeaderLabel.Size = new System.Drawing.Size(426, 26);
            this._generationHeaderLabel.TabIndex = 14;
            // 
            // _departmentTypedDropDownList
            // 
            this._tableLayoutPanel.SetColumnSpan(this._departmentTypedDropDownList, 2);
            this._departmentTypedDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._departmentTypedDropDownList.Location = new System.Drawing.Point(541, 187);
            this._departmentTypedDropDownList.Name = "_departmentTypedDropDownList";
            this._departmentTypedDropDownList.Size = new System.Drawing.Size(203, 22);
            this._departmentTypedDropDownList.TabIndex = 7;
            // 
            // _budgetedAmountLabel
            // 
            this._budgetedAmountLabel.AutoSize = true;
            this._budgetedAmountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._budgetedAmountLabel.Location = new System.Drawing.Point(11, 396);
            this._budgetedAmountLabel.Name = "_budgetedAmountLabel";
            this._budgetedAmountLabel.Size = new System.Drawing.Size(120, 26);
            this._budgetedAmountLabel.TabIndex = 3;
            // 
            // _assignedPanel
            // 
            this._tableLayoutPanel.SetColumnSpan(this._assignedPanel, 5);
            this._assignedPanel.Controls.Add(this._assignmentView);
            this._assignedPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._assignedPanel.Location = new System.Drawing.Point(435, 318);
            this._assignedPanel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 3);
            this._assignedPanel.Name = "_assignedPanel";
            this._tableLayoutPanel.SetRowSpan(this._assignedPanel, 4);
            this._assignedPanel.Size = new System.Drawing.Size(328, 101);
            this._assignedPanel.TabIndex = 14;
            // 
            // _assignmentView
            // 
            this._assignmentView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._assignmentView.Location = new System.Drawing.Point(0, 0);
            this._assignmentView.Margin = new System.Windows.Forms.Padding(3, 0, 0, 3);
            this._assignmentView.Name = "_assignmentView";
            this._assignmentView.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this._assignmentView.Size = new System.Drawing.Size(328, 101);
            this._assignmentView.TabIndex = 1;
            // 
            // _assignedHeaderLabel
            // 
            this._assignedHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._assignedHeaderLabel, 5);
            this._assignedHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._assignedHeaderLabel.Location = new System.Drawing.Point(435, 292);
            this._assignedHeaderLabel.Name = "_assignedHeaderLabel";
            this._assignedHeaderLabel.Size = new System.Drawing.Size(325, 26);
            this._assignedHeaderLabel.TabIndex = 10;
            // 
            // _responsibleTypedSearchTextBox
            // 
            this._tableLayoutPanel.SetColumnSpan(this._responsibleTypedSearchTextBox, 2);
            this._responsibleTypedSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._responsibleTypedSearchTextBox.Location = new System.Drawing.Point(541, 159);
            this._responsibleTypedSearchTextBox.Name = "_responsibleTypedSearchTextBox";
            this._responsibleTypedSearchTextBox.Size = new System.Drawing.Size(203, 22);
            this._responsibleTypedSearchTextBox.TabIndex = 6;
            // 
            // _entitiesLabel
            // 
            this._entitiesLabel.AutoSize = true;
            this._entitiesLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._entitiesLabel.Location = new System.Drawing.Point(11, 264);
            this._entitiesLabel.Name = "_entitiesLabel";
            this._entitiesLabel.Size = new System.Drawing.Size(120, 28);
            this._entitiesLabel.TabIndex = 0;
            // 
            // _trackingDropDownList
            // 
            this._trackingDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._trackingDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._trackingDropDownList.Location = new System.Drawing.Point(137, 215);
            this._trackingDropDownList.Name = "_trackingDropDownList";
            this._trackingDropDownList.Size = new System.Drawing.Size(272, 22);
            this._trackingDropDownList.TabIndex = 5;
            // 
            // _longDescriptionVariableTextEditorControl
            // 
            this._longDescriptionVariableTextEditorControl.AcceptsReturn = true;
            this._longDescriptionVariableTextEditorControl.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel.SetColumnSpan(this._longDescriptionVariableTextEditorControl, 7);
            this._longDescriptionVariableTextEditorControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._longDescriptionVariableTextEditorControl.Location = new System.Drawing.Point(137, 81);
            this._longDescriptionVariableTextEditorControl.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this._longDescriptionVariableTextEditorControl.MaxLength = 32767;
            this._longDescriptionVariableTextEditorControl.Name = "_longDescriptionVariableTextEditorControl";
            this._longDescriptionVariableTextEditorControl.ReadOnly = false;
            this._tableLayoutPanel.SetRowSpan(this._longDescriptionVariableTextEditorControl, 2);
            this._longDescriptionVariableTextEditorControl.Size = new System.Drawing.Size(607, 47);
            this._longDescriptionVariableTextEditorControl.TabIndex = 2;
            this._longDescriptionVariableTextEditorControl.Value = null;
            // 
            // _departmentLabel
            // 
            this._departmentLabel.AutoSize = true;
            this._departmentLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._departmentLabel.Location = new System.Drawing.Point(443, 184);
            this._departmentLabel.Name = "_departmentLabel";
            this._departmentLabel.Size = new System.Drawing.Size(92, 28);
            this._departmentLabel.TabIndex = 6;
            // 
            // _baseOnTasksUltraCheckEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._baseOnTasksUltraCheckEditor, 2);
            this._baseOnTasksUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._baseOnTasksUltraCheckEditor.Enabled = false;
            this._baseOnTasksUltraCheckEditor.Location = new System.Drawing.Point(13, 321);
            this._baseOnTasksUltraCheckEditor.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
            this._baseOnTasksUltraCheckEditor.Name = "_baseOnTasksUltraCheckEditor";
            this._baseOnTasksUltraCheckEditor.Size = new System.Drawing.Size(396, 20);
            this._baseOnTasksUltraCheckEditor.TabIndex = 10;
            this._baseOnTasksUltraCheckEditor.CheckedChanged += new System.EventHandler(this.BaseOnTasksUltraCheckEditor_CheckedChanged);
            // 
            // _responsibleLabel
            // 
            this._responsibleLabel.AutoSize = true;
            this._responsibleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._responsibleLabel.Location = new System.Drawing.Point(443, 156);
            this._responsibleLabel.Name = "_responsibleLabel";
            this._responsibleLabel.Size = new System.Drawing.Size(92, 28);
            this._responsibleLabel.TabIndex = 0;
            // 
            // _priorityDropDownList
            // 
            this._priorityDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            this._priorityDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._priorityDropDownList.Location = new System.Drawing.Point(137, 187);
            this._priorityDropDownList.Name = "_priorityDropDownList";
            this._priorityDropDownList.Size = new System.Drawing.Size(272, 22);
            this._priorityDropDownList.TabIndex = 4;
            // 
            // _engagementDropDownList
            // 
            this._engagementDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._engagementDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._engagementDropDownList.Location = new System.Drawing.Point(137, 159);
            this._engagementDropDownList.Name = "_engagementDropDownList";
            this._engagementDropDownList.Size = new System.Drawing.Size(272, 22);
            this._engagementDropDownList.TabIndex = 3;
            // 
            // _trackingLabel
            // 
            this._trackingLabel.AutoSize = true;
            this._trackingLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._trackingLabel.Location = new System.Drawing.Point(11, 212);
            this._trackingLabel.Name = "_trackingLabel";
            this._trackingLabel.Size = new System.Drawing.Size(120, 26);
            this._trackingLabel.TabIndex = 4;
            // 
            // _descriptionUltraTextEditor
            // 
            this._tableLayoutPanel.SetColumnSpan(this._descriptionUltraTextEditor, 7);
            this._descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionUltraTextEditor.Location = new System.Drawing.Point(137, 55);
            this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            this._descriptionUltraTextEditor.Size = new System.Drawing.Size(607, 21);
            this._descriptionUltraTextEditor.TabIndex = 1;
            this._descriptionUltraTextEditor.Validated += new System.EventHandler(this.DescriptionUltraTextEditor_Validated);
            // 
            // _identificationHeaderLabel
            // 
            this._identificationHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._identificationHeaderLabel, 10);
            this._identificationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._identificationHeaderLabel.Location = new System.Drawing.Point(3, 0);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new System.Drawing.Size(757, 26);
            this._identificationHeaderLabel.TabIndex = 0;
            // 
            // _budgetInfoHeaderLabel
            // 
            this._budgetInfoHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._budgetInfoHeaderLabel, 5);
            this._budgetInfoHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._budgetInfoHeaderLabel.Location = new System.Drawing.Point(3, 292);
            this._budgetInfoHeaderLabel.Name = "_budgetInfoHeaderLabel";
            this._budgetInfoHeaderLabel.Size = new System.Drawing.Size(426, 26);
            this._budgetInfoHeaderLabel.TabIndex = 8;
            // 
            // _idEnhancedUltraTextEditor
            // 
            this._idEnhancedUltraTextEditor.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this._tableLayoutPanel.SetColumnSpan(this._idEnhancedUltraTextEditor, 7);
            this._idEnhancedUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._idEnhancedUltraTextEditor.Location = new System.Drawing.Point(137, 29);
            this._idEnhancedUltraTextEditor.Name = "_idEnhancedUltraTextEditor";
            this._idEnhancedUltraTextEditor.Nullable = false;
            this._idEnhancedUltraTextEditor.Size = new System.Drawing.Size(607, 21);
            this._idEnhancedUltraTextEditor.TabIndex = 0;
            // 
            // _priorityLabel
            // 
            this._priorityLabel.AutoSize = true;
            this._priorityLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._priorityLabel.Location = new System.Drawing.Point(11, 184);
            this._priorityLabel.Name = "_priorityLabel";
            this._priorityLabel.Size = new System.Drawing.Size(120, 28);
            this._priorityLabel.TabIndex = 2;
            // 
            // _engagementLabel
            // 
            this._engagementLabel.AutoSize = true;
            this._engagementLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._engagementLabel.Location = new System.Drawing.Point(11, 156);
            this._engagementLabel.Name = "_engagementLabel";
            this._engagementLabel.Size = new System.Drawing.Size(120, 28);
            this._engagementLabel.TabIndex = 0;
            // 
            // _entitiesHeaderLabel
            // 
            this._entitiesHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._entitiesHeaderLabel, 10);
            this._entitiesHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._entitiesHeaderLabel.Location = new System.Drawing.Point(3, 238);
            this._entitiesHeaderLabel.Name = "_entitiesHeaderLabel";
            this._entitiesHeaderLabel.Size = new System.Drawing.Size(757, 26);
            this._entitiesHeaderLabel.TabIndex = 6;
            // 
            // _idLabel
            // 
            this._idLabel.AutoSize = true;
            this._idLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._idLabel.Location = new System.Drawing.Point(11, 26);
            this._idLabel.Name = "_idLabel";
            this._idLabel.Size = new System.Drawing.Size(120, 26);
            this._idLabel.TabIndex = 0;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._descriptionLabel.Location = new System.Drawing.Point(11, 52);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new System.Drawing.Size(120, 26);
            this._descriptionLabel.TabIndex = 2;
            // 
            // _longDescriptionLabel
            // 
            this._longDescriptionLabel.AutoSize = true;
            this._longDescriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._longDescriptionLabel.Location = new System.Drawing.Point(11, 78);
            this._longDescriptionLabel.Name = "_longDescriptionLabel";
            this._tableLayoutPanel.SetRowSpan(this._longDescriptionLabel, 2);
            this._longDescriptionLabel.Size = new System.Drawing.Size(120, 52);
            this._longDescriptionLabel.TabIndex = 4;
            // 
            // _projectInfoHeaderLabel
            // 
            this._projectInfoHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._projectInfoHeaderLabel, 5);
            this._projectInfoHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._projectInfoHeaderLabel.Location = new System.Drawing.Point(3, 130);
            this._projectInfoHeaderLabel.Name = "_projectInfoHeaderLabel";
            this._projectInfoHeaderLabel.Size = new System.Drawing.Size(426, 26);
            this._projectInfoHeaderLabel.TabIndex = 2;
            // 
            // _groupingsHeaderLabel
            // 
            this._groupingsHeaderLabel.AutoSize = true;
            this._tableLayoutPanel.SetColumnSpan(this._groupingsHeaderLabel, 5);
            this._groupingsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._groupingsHeaderLabel.Location = new System.Drawing.Point(435, 130);
            this._groupingsHeaderLabel.Name = "_groupingsHeaderLabel";
            this._groupingsHeaderLabel.Size = new System.Drawing.Size(325, 26);
            this._groupingsHeaderLabel.TabIndex = 4;
            // 
            // _entitiesUltraButton
            // 
            this._entitiesUltraButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._entitiesUltraButton.Location = new System.Drawing.Point(723, 266);
            this._entitiesUltraButton.Margin = new System.Windows.Forms.Padding(0, 2, 2, 4);
            this._entitiesUltraButton.Name = "_entitiesUltraButton";
            this._entitiesUltraButton.Size = new System.Drawing.Size(22, 22);
            this._entitiesUltraButton.TabIndex = 9;
            this._entitiesUltraButton.Click += new System.EventHandler(this.EntitiesUltraButton_Click);
            // 
            // _tasksTabPage
            // 
            this._tasksTabPage.Controls.Add(this._taskPanel);
            this._tasksTabPage.Location = new System.Drawing.Point(4, 22);
            this._tasksTabPage.Name = "_tasksTabPage";
            this._tasksTabPage.Size = new System.Drawing.Size(359, 378);
            this._tasksTabPage.TabIndex = 3;
            this._tasksTabPage.UseVisualStyleBackColor = true;
            // 
            // _taskPanel
            // 
            this._taskPanel.Controls.Add(this._taskTemplateGrid);
            this._taskPanel.Controls.Add(this._taskButtons);
            this._taskPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._taskPanel.Location = new System.Drawing.Point(0, 0);
            this._taskPanel.Name = "_taskPanel";
            this._taskPanel.Padding = new System.Windows.Forms.Padding(0, 2, 1, 0);
            this._taskPanel.Size = new System.Drawing.Size(359, 378);
            this._taskPanel.TabIndex = 9;
            // 
            // _taskTemplateGrid
            // 
            this._taskTemplateGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._taskTemplateGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._taskTemplateGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._taskTemplateGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Synchronized;
            this._taskTemplateGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
            this._taskTemplateGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._taskTemplateGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._taskTemplateGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this._taskTemplateGrid.DisplayLayout.Override.NullText = "";
            this._taskTemplateGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._taskTemplateGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            this._taskTemplateGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._taskTemplateGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._taskTemplateGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._taskTemplateGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._taskTemplateGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._taskTemplateGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._taskTemplateGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._taskTemplateGrid.Location = new System.Drawing.Point(0, 2);
            this._taskTemplateGrid.Margin = new System.Windows.Forms.Padding(0);
            this._taskTemplateGrid.Name = "_taskTemplateGrid";
            this._taskTemplateGrid.ReadOnlyTemplateOnBottom = true;
            this._taskTemplateGrid.Size = new System.Drawing.Size(358, 343);
            this._taskTemplateGrid.TabIndex = 2;
            this._taskTemplateGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.TaskTemplateGrid_InitializeLayout);
            this._taskTemplateGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.TaskTemplateGrid_InitializeRow);
            this._taskTemplateGrid.AfterRowActivate += new System.EventHandler(this.TaskTemplateGrid_AfterRowActivate);
            this._taskTemplateGrid.DoubleClick += new System.EventHandler(this.TaskTemplateGrid_DoubleClick);
            // 
            // _taskButtons
            // 
            this._taskButtons.AutoSize = true;
            this._taskButtons.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._taskButtons.Controls.Add(this._addTaskButton);
            this._taskButtons.Controls.Add(this._editTaskButton);
            this._taskButtons.Controls.Add(this._deleteTaskButton);
            this._taskButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._taskButtons.Location = new System.Drawing.Point(0, 345);
            this._taskButtons.Margin = new System.Windows.Forms.Padding(0);
            this._taskButtons.Name = "_taskButtons";
            this._taskButtons.Padding = new System.Windows.Forms.Padding(5, 5, 0, 5);
            this._taskButtons.Size = new System.Drawing.Size(358, 33);
            this._taskButtons.TabIndex = 9;
            // 
            // _addTaskButton
            // 
            this._addTaskButton.AutoSize = true;
            this._addTaskButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._addTaskButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._addTaskButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._addTaskButton.Location = new System.Drawing.Point(5, 5);
            this._addTaskButton.Margin = new System.Windows.Forms.Padding(0);
            this._addTaskButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._addTaskButton.Name = "_addTaskButton";
            this._addTaskButton.Size = new System.Drawing.Size(75, 23);
            this._addTaskButton.TabIndex = 3;
            this._addTaskButton.Click += new System.EventHandler(this.AddTaskButton_Click);
            // 
            // _editTaskButton
            // 
            this._editTaskButton.AutoSize = true;
            this._editTaskButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._editTaskButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._editTaskButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._editTaskButton.Location = new System.Drawing.Point(80, 5);
            this._editTaskButton.Margin = new System.Windows.Forms.Padding(0);
            this._editTaskButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._editTaskButton.Name = "_editTaskButton";
            this._editTaskButton.Size = new System.Drawing.Size(75, 23);
            this._editTaskButton.TabIndex = 4;
            this._editTaskButton.Click += new System.EventHandler(this.EditTaskButton_Click);
            // 
            // _deleteTaskButton
            // 
            this._deleteTaskButton.AutoSize = true;
            this._deleteTaskButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._deleteTaskButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._deleteTaskButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._deleteTaskButton.Location = new System.Drawing.Point(155, 5);
            this._deleteTaskButton.Margin = new System.Windows.Forms.Padding(0);
            this._deleteTaskButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._deleteTaskButton.Name = "_deleteTaskButton";
            this._deleteTaskButton.Size = new System.Drawing.Size(75, 23);
            this._deleteTaskButton.TabIndex = 5;
            this._deleteTaskButton.Click += new System.EventHandler(this.DeleteTaskButton_Click);
            // 
            // _linksTabPage
            // 
            this._linksTabPage.Controls.Add(this._linksControl);
            this._linksTabPage.Location = new System.Drawing.Point(4, 22);
            this._linksTabPage.Name = "_linksTabPage";
            this._linksTabPage.Size = new System.Drawing.Size(359, 378);
            this._linksTabPage.TabIndex = 6;
            this._linksTabPage.UseVisualStyleBackColor = true;
            // 
            // _linksControl
            // 
            this._linksControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._linksControl.Location = new System.Drawing.Point(0, 0);
            this._linksControl.Name = "_linksControl";
            this._linksControl.Size = new System.Drawing.Size(359, 378);
            this._linksControl.TabIndex = 0;
            // 
            // _customFieldsTabPage
            // 
            this._customFieldsTabPage.Controls.Add(this._customValueGrid);
            this._customFieldsTabPage.Location = new System.Drawing.Point(4, 22);
            this._customFieldsTabPage.Name = "_customFieldsTabPage";
            this._customFieldsTabPage.Size = new System.Drawing.Size(359, 378);
            this._customFieldsTabPage.TabIndex = 5;
            this._customFieldsTabPage.UseVisualStyleBackColor = true;
            // 
            // _customValueGrid
            // 
            this._customValueGrid.AutoScroll = true;
            this._customValueGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._customValueGrid.Location = new System.Drawing.Point(0, 0);
            this._customValueGrid.Name = "_customValueGrid";
            this._customValueGrid.Padding = new System.Windows.Forms.Padding(4);
            this._customValueGrid.Size = new System.Drawing.Size(359, 378);
            this._customValueGrid.TabIndex = 2;
            // 
            // _assignedStaffControl
            // 
            this._assignedStaffControl.BackColor = System.Drawing.Color.Transparent;
            this._assignedStaffControl.HasPrimaryAssignment = true;
            this._assignedStaffControl.Location = new System.Drawing.Point(385, 8);
            this._assignedStaffControl.Margin = new System.Windows.Forms.Padding(0);
            this._assignedStaffControl.Name = "_assignedStaffControl";
            this._assignedStaffControl.OnlyAllowOneSelection = false;
            this._assignedStaffControl.Size = new System.Drawing.Size(187, 23);
            this._assignedStaffControl.TabIndex = 15;
            // 
            // _staffAssignmentTypedLinkedMultiSelectionControl
            // 
            this._staffAssignmentTypedLinkedMultiSelectionControl.Location = new System.Drawing.Point(194, 8);
            this._staffAssignmentTypedLinkedMultiSelectionControl.Margin = new System.Windows.Forms.Padding(0);
            this._staffAssignmentTypedLinkedMultiSelectionControl.Name = "_staffAssignmentTypedLinkedMultiSelectionControl";
            this._staffAssignmentTypedLinkedMultiSelectionControl.Size = new System.Drawing.Size(254, 21);
            this._staffAssignmentTypedLinkedMultiSelectionControl.TabIndex = 18;
            // 
            // _warningProvider
            // 
            this._warningProvider.ContainerControl = this;
            // 
            // _keyComboBox
            // 
            this._keyComboBox.BackColor = System.Drawing.Color.Red;
            this._keyComboBox.Enabled = false;
            this._keyComboBox.Location = new System.Drawing.Point(56, 8);
            this._keyComboBox.Name = "_keyComboBox";
            this._keyComboBox.Size = new System.Drawing.Size(32, 21);
            this._keyComboBox.TabIndex = 1;
            this._keyComboBox.TabStop = false;
            // 
            // _projectTemplateErrorProvider
            // 
            this._projectTemplateErrorProvider.ContainerControl = this;
            // 
            // _taskContextMenu
            // 
            this._taskContextMenu.Popup += new System.EventHandler(this.TaskContextMenu_Popup);
            // 
            // _projectTemplatesImportLinkLabel
            // 
            this._projectTemplatesImportLinkLabel.AutoSize = true;
            this._projectTemplatesImportLinkLabel.Location = new System.Drawing.Point(18, 11);
            this._projectTemplatesImportLinkLabel.Name = "_projectTemplatesImportLinkLabel";
            this._projectTemplatesImportLinkLabel.Size = new System.Drawing.Size(0, 13);
            this._projectTemplatesImportLinkLabel.TabIndex = 4;
            this._projectTemplatesImportLinkLabel.TabStop = true;
            this._projectTemplatesImportLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.ProjectTemplatesImportLinkLabel_LinkClicked);
            // 
            // ProjectTemplateSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ProjectTemplateSetupControl";
            this.Size = new System.Drawing.Size(996, 762);
            this._detailPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailBottomPanel.ResumeLayout(false);
            this._detailBottomPanel.PerformLayout();
            this._detailBorderPanel.ResumeLayout(false);
            this._listPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._listUltraGrid)).EndInit();
            this._listBorderPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._budgetedAmountCurrencyEditor)).EndInit();
            this._projectTemplateTabControl.ResumeLayout(false);
            this._mainTabPage.ResumeLayout(false);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this._recurrencePanel.ResumeLayout(false);
            this._projectTemplateExtensionPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._projectTemplateExtensionGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._budgetedAmountUnboundCurrencyEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._calculateAmountUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._budgetedHoursUnboundDropDownCalculator)).EndInit();
            this._solutionPanel.ResumeLayout(false);
            this._solutionPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._budgetedHoursDropDownCalculator)).EndInit();
            this._assignedPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._trackingDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._baseOnTasksUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._priorityDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._engagementDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).EndInit();
            this._tasksTabPage.ResumeLayout(false);
            this._taskPanel.ResumeLayout(false);
            this._taskPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._taskTemplateGrid)).EndInit();
            this._taskButtons.ResumeLayout(false);
            this._taskButtons.PerformLayout();
            this._linksTabPage.ResumeLayout(false);
            this._customFieldsTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._warningProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._projectTemplateErrorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
