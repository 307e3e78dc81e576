namespace TelveTro.Practice.Presentation.Setup
{
    partial class ClientSetupControl
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem3 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem4 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem5 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem6 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem7 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem8 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem9 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem10 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem11 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.ValueListItem valueListItem12 = new Infragistics.Win.ValueListItem();
            Infragistics.Win.Appearance appearance60 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance59 = new Infragistics.Win.Appearance();
            this._clientTabControl = new System.Windows.Forms.TabControl();
            this._mainTabPage = new System.Windows.Forms.TabPage();
            this._mainTabScrollbarPanel = new System.Windows.Forms.Panel();
            this._tableLayoutPanelMaintab = new System.Windows.Forms.TableLayoutPanel();
            this._industryCodeEntry = new TelveTro.Common.Controls.SelectIndustryCode.IndustryCodeEntry();
            this._arLimitDropDownCalculator = new TelveTro.Practice.Controls.DropDownCalculator();
            this._associateSearchTextBox = new TelveTro.Practice.Controls.Grid.StaffSearchTextBox();
            this._referralTypeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._referredByLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._referralTypeLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._industryCodeLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._arLimitOnClientInformationLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._entityDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._wonReasonDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._lostReasonDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._wonReasonLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._managerSearchTextBox = new TelveTro.Practice.Controls.Grid.StaffSearchTextBox();
            this._wonDateDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._lostReasonLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._wonDateLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._entityLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._lostToDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._fyeUltraComboEditor = new Infragistics.Win.UltraWinEditors.UltraComboEditor();
            this._lostToLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._managerLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._associateLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._wipLimitDropDownCalculator = new TelveTro.Practice.Controls.DropDownCalculator();
            this._partnerSearchTextBox = new TelveTro.Practice.Controls.Grid.StaffSearchTextBox();
            this._wipLimitOnClientInformationLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._partnerLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._fyeLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._leftDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._einSsnFormattedTextBox = new TelveTro.Practice.Controls.MaskedIdentificationNumberFormattedTextBox();
            this._officeSearchTextBox = new TelveTro.Practice.Controls.Grid.OfficeSearchTextBox();
            this._leftLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._officeLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._startDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._identificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._startLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._statusLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._classLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._groupingsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._idEnhancedUltraTextEditor = new TelveTro.Practice.Controls.EnhancedUltraTextEditor();
            this._sortUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._idLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._name2UltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._spouseDateOfBirthCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._sortLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._name2Label = new TelveTro.Common.Controls.CaptionLabel();
            this._spouseLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._name1UltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._individualDateOfBirthCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._name1Label = new TelveTro.Common.Controls.CaptionLabel();
            this._spouseFirstUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._individualFirstUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._firstLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._spouseSsnFormattedTextBox = new TelveTro.Practice.Controls.MaskedIdentificationNumberFormattedTextBox();
            this._clientInfoHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._individualLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._partnerHistoryButton = new Infragistics.Win.Misc.UltraButton();
            this._clientManagementHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._refferedByPanel = new System.Windows.Forms.Panel();
            this._referredByStaffSearchTextBox = new TelveTro.Practice.Controls.Grid.StaffSearchTextBox();
            this._referredByReferralSourceDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._referredByContactSearchTextBox = new TelveTro.Practice.Controls.Grid.ContactSearchTextBox();
            this._referredByClientSearchTextBox = new TelveTro.Practice.Controls.Grid.ClientSearchTextBox();
            this._classDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._statusDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._individualLastUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._lastLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._spouseLastUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._dateOfBirthLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._einSsnLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._spouseSsnLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._contactInfoTabPage = new System.Windows.Forms.TabPage();
            this._clientSetupContactSetupControl = new ClientSetupContactSelectionControl();
            this._engagementsTabPage = new System.Windows.Forms.TabPage();
            this._engagementSetupControl = new EngagementSetupControl();
            this._projectTabPage = new System.Windows.Forms.TabPage();
            this._projectPanel = new System.Windows.Forms.Panel();
            this._projectGrid = new TelveTro.Practice.Presentation.Setup.ManageProjects.ManageProjectsGrid();
            this._openProjectsOnlyFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._openProjectOnlyCheckBox = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._projectButtonPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._addProjectButton = new System.Windows.Forms.Button();
            this._editProjectButton = new System.Windows.Forms.Button();
            this._deleteProjectButton = new System.Windows.Forms.Button();
            this._billingTabPage = new System.Windows.Forms.TabPage();
            this._tableLayoutPanelBillingandAR = new System.Windows.Forms.TableLayoutPanel();
            this._billingEmailReceipentLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._billToLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._securePayLinkLabel = new System.Windows.Forms.LinkLabel();
            this._daysUntilInvoiceDueLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._invoiceFormatLabel = new System.Windows.Forms.Label();
            this._securePayLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._billingInstructionsUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._billingEmailRecipientsUltraButton = new Infragistics.Win.Misc.UltraButton();
            this._assessServiceChargeUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._statementFormatLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._panelPrincipalClient = new System.Windows.Forms.Panel();
            this._principalClientUnboundPanel = new System.Windows.Forms.Panel();
            this._principalClientUnboundSearchTextBox = new TelveTro.Practice.Controls.Grid.ClientSearchTextBox();
            this._principalClientSearchTextBox = new TelveTro.Practice.Controls.Grid.ClientSearchTextBox();
            this._arOptionsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._billingInstructionsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._billingOptionsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._billingDeliverysHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._invoiceFormatPanel = new System.Windows.Forms.Panel();
            this._invoiceFormatDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._daysUntilInvoiceDuePanel = new System.Windows.Forms.Panel();
            this._daysUntilInvoiceDueUltraCalculatorDropDown = new TelveTro.Practice.Controls.DropDownCalculator();
            this._statementFormatPanel = new System.Windows.Forms.Panel();
            this._statementFormatDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._serviceChargePanel = new System.Windows.Forms.Panel();
            this._serviceChargeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._billingEmailRecipientsPanel = new System.Windows.Forms.Panel();
            this._billingEmailRecipientsUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._billToPrincipalPanel = new System.Windows.Forms.Panel();
            this._billToPrincipalUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._linksTabPage = new System.Windows.Forms.TabPage();
            this._linksControl = new LinksControl();
            this._customFieldsTabPage = new System.Windows.Forms.TabPage();
            this._customValueGrid = new CustomValueGrid();
            this._memoTabPage = new System.Windows.Forms.TabPage();
            this._memoPanel = new System.Windows.Forms.Panel();
            this._datasharingPathPanel = new System.Windows.Forms.Panel();
            this._datasharingPathGroupControl = new DatasharingPathGroupControl();
            this._historyTabPage = new System.Windows.Forms.TabPage();
            this._historyGridControl = new HistoryGridControl();
            this._memoUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._clientErrorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this._editMultipleClientsLinkLabel = new System.Windows.Forms.LinkLabel();
            this._listPanel.SuspendLayout();
            this._listBorderPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            this._searchResultsPanel.SuspendLayout();
            this._detailPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailItemPanel.SuspendLayout();
            this._detailBottomPanel.SuspendLayout();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.SuspendLayout();
            this._mainPanel.SuspendLayout();
            this._topPanel.SuspendLayout();
            this._clientTabControl.SuspendLayout();
            this._mainTabPage.SuspendLayout();
            this._mainTabScrollbarPanel.SuspendLayout();
            this._tableLayoutPanelMaintab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._industryCodeEntry)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._arLimitDropDownCalculator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._associateSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._referralTypeDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._entityDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._wonReasonDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._lostReasonDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._managerSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._wonDateDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._lostToDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fyeUltraComboEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._wipLimitDropDownCalculator)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._partnerSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._leftDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._einSsnFormattedTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._officeSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._startDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._sortUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._name2UltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._spouseDateOfBirthCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._name1UltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._individualDateOfBirthCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._spouseFirstUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._individualFirstUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._spouseSsnFormattedTextBox)).BeginInit();
            this._refferedByPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._referredByStaffSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._referredByReferralSourceDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._referredByContactSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._referredByClientSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._classDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._statusDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._individualLastUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._spouseLastUltraTextEditor)).BeginInit();
            this._contactInfoTabPage.SuspendLayout();
            this._engagementsTabPage.SuspendLayout();
            this._projectTabPage.SuspendLayout();
            this._projectPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._projectGrid)).BeginInit();
            this._openProjectsOnlyFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._openProjectOnlyCheckBox)).BeginInit();
            this._projectButtonPanel.SuspendLayout();
            this._billingTabPage.SuspendLayout();
            this._tableLayoutPanelBillingandAR.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._billingInstructionsUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._assessServiceChargeUltraCheckEditor)).BeginInit();
            this._panelPrincipalClient.SuspendLayout();
            this._principalClientUnboundPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._principalClientUnboundSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._principalClientSearchTextBox)).BeginInit();
            this._invoiceFormatPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._invoiceFormatDropDownList)).BeginInit();
            this._daysUntilInvoiceDuePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._daysUntilInvoiceDueUltraCalculatorDropDown)).BeginInit();
            this._statementFormatPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._statementFormatDropDownList)).BeginInit();
            this._serviceChargePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._serviceChargeDropDownList)).BeginInit();
            this._billingEmailRecipientsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._billingEmailRecipientsUltraTextEditor)).BeginInit();
            this._billToPrincipalPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._billToPrincipalUltraCheckEditor)).BeginInit();
            this._linksTabPage.SuspendLayout();
            this._customFieldsTabPage.SuspendLayout();
            this._memoTabPage.SuspendLayout();
            this._memoPanel.SuspendLayout();
            this._datasharingPathPanel.SuspendLayout();
            this._historyTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._memoUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _viewDockTextLabel
            // 
            this._viewDockTextLabel.Size = new System.Drawing.Size(880, 26);
            // 
            // _listPanel
            // 
            this._listPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._listPanel.Size = new System.Drawing.Size(211, 582);
            // 
            // _listBorderPanel
            // 
            this._listBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._listBorderPanel.Size = new System.Drawing.Size(211, 551);
            // 
            // _listCenterPanel
            // 
            this._listCenterPanel.BackColor = System.Drawing.SystemColors.Control;
            this._listCenterPanel.Size = new System.Drawing.Size(209, 549);
            // 
            // _searchResultsPanel
            // 
            this._searchResultsPanel.Size = new System.Drawing.Size(209, 549);
            // 
            // _searchFilterView
            // 
            this._searchFilterView.Size = new System.Drawing.Size(289, 55);
            this._searchFilterView.TabIndex = 1;
            // 
            // _searchResultsView
            // 
            this._searchResultsView.Size = new System.Drawing.Size(209, 549);
            // 
            // _detailPanel
            // 
            this._detailPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._detailPanel.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this._detailPanel.Size = new System.Drawing.Size(665, 582);
            // 
            // _detailBorderPanel
            // 
            this._detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._detailBorderPanel.Size = new System.Drawing.Size(661, 551);
            // 
            // _detailCenterPanel
            // 
            this._detailCenterPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._detailCenterPanel.Size = new System.Drawing.Size(659, 549);
            // 
            // _detailItemPanel
            // 
            this._detailItemPanel.AutoScroll = true;
            this._detailItemPanel.Controls.Add(this._clientTabControl);
            this._detailItemPanel.Size = new System.Drawing.Size(653, 543);
            // 
            // _detailBottomPanel
            // 
            this._detailBottomPanel.Controls.Add(this._editMultipleClientsLinkLabel);
            this._detailBottomPanel.Location = new System.Drawing.Point(0, 551);
            this._detailBottomPanel.Size = new System.Drawing.Size(661, 31);
            this._detailBottomPanel.Controls.SetChildIndex(this._editMultipleClientsLinkLabel, 0);
            // 
            // _splitContainer
            // 
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.AutoScroll = true;
            this._splitContainer.Size = new System.Drawing.Size(880, 582);
            // 
            // _mainPanel
            // 
            this._mainPanel.Size = new System.Drawing.Size(880, 582);
            // 
            // _topPanel
            // 
            this._topPanel.Size = new System.Drawing.Size(880, 82);
            // 
            // _clientTabControl
            // 
            this._clientTabControl.Controls.Add(this._mainTabPage);
            this._clientTabControl.Controls.Add(this._contactInfoTabPage);
            this._clientTabControl.Controls.Add(this._engagementsTabPage);
            this._clientTabControl.Controls.Add(this._projectTabPage);
            this._clientTabControl.Controls.Add(this._billingTabPage);
            this._clientTabControl.Controls.Add(this._linksTabPage);
            this._clientTabControl.Controls.Add(this._customFieldsTabPage);
            this._clientTabControl.Controls.Add(this._memoTabPage);
            this._clientTabControl.Controls.Add(this._historyTabPage);
            this._clientTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._clientTabControl.Location = new System.Drawing.Point(0, 0);
            this._clientTabControl.Name = "_clientTabControl";
            this._clientTabControl.Padding = new System.Drawing.Point(0, 0);
            this._clientTabControl.SelectedIndex = 0;
            this._clientTabControl.Size = new System.Drawing.Size(653, 543);
            this._clientTabControl.TabIndex = 0;
            this._clientTabControl.SelectedIndexChanged += new System.EventHandler(this._clientTabControl_SelectedIndexChanged);
            // 
            // _mainTabPage
            // 
            this._mainTabPage.AutoScroll = true;
            this._mainTabPage.Controls.Add(this._mainTabScrollbarPanel);
            this._mainTabPage.Location = new System.Drawing.Point(4, 22);
            this._mainTabPage.Name = "_mainTabPage";
            this._mainTabPage.Size = new System.Drawing.Size(645, 517);
            this._mainTabPage.TabIndex = 0;
            this._mainTabPage.UseVisualStyleBackColor = true;
            // 
            // _mainTabScrollbarPanel
            // 
            this._mainTabScrollbarPanel.Controls.Add(this._tableLayoutPanelMaintab);
            this._mainTabScrollbarPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainTabScrollbarPanel.Location = new System.Drawing.Point(0, 0);
            this._mainTabScrollbarPanel.Name = "_mainTabScrollbarPanel";
            this._mainTabScrollbarPanel.Size = new System.Drawing.Size(645, 517);
            this._mainTabScrollbarPanel.TabIndex = 19;
            // 
            // _tableLayoutPanelMaintab
            // 
            this._tableLayoutPanelMaintab.AutoScroll = true;
            this._tableLayoutPanelMaintab.AutoSize = true;
            this._tableLayoutPanelMaintab.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanelMaintab.ColumnCount = 11;
            this._tableLayoutPanelMaintab.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelMaintab.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._tableLayoutPanelMaintab.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 65F));
            this._tableLayoutPanelMaintab.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelMaintab.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelMaintab.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._tableLayoutPanelMaintab.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._tableLayoutPanelMaintab.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this._tableLayoutPanelMaintab.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._tableLayoutPanelMaintab.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this._tableLayoutPanelMaintab.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 23F));
            this._tableLayoutPanelMaintab.Controls.Add(this._industryCodeEntry, 7, 15);
            this._tableLayoutPanelMaintab.Controls.Add(this._arLimitDropDownCalculator, 2, 16);
            this._tableLayoutPanelMaintab.Controls.Add(this._associateSearchTextBox, 7, 13);
            this._tableLayoutPanelMaintab.Controls.Add(this._referralTypeDropDownList, 2, 18);
            this._tableLayoutPanelMaintab.Controls.Add(this._referredByLabel, 5, 18);
            this._tableLayoutPanelMaintab.Controls.Add(this._referralTypeLabel, 1, 18);
            this._tableLayoutPanelMaintab.Controls.Add(this._industryCodeLabel, 5, 15);
            this._tableLayoutPanelMaintab.Controls.Add(this._arLimitOnClientInformationLabel, 1, 16);
            this._tableLayoutPanelMaintab.Controls.Add(this._entityDropDownList, 7, 14);
            this._tableLayoutPanelMaintab.Controls.Add(this._wonReasonDropDownList, 7, 19);
            this._tableLayoutPanelMaintab.Controls.Add(this._lostReasonDropDownList, 7, 20);
            this._tableLayoutPanelMaintab.Controls.Add(this._wonReasonLabel, 5, 19);
            this._tableLayoutPanelMaintab.Controls.Add(this._managerSearchTextBox, 7, 12);
            this._tableLayoutPanelMaintab.Controls.Add(this._wonDateDropDownCalendar, 2, 19);
            this._tableLayoutPanelMaintab.Controls.Add(this._lostReasonLabel, 5, 20);
            this._tableLayoutPanelMaintab.Controls.Add(this._wonDateLabel, 1, 19);
            this._tableLayoutPanelMaintab.Controls.Add(this._entityLabel, 5, 14);
            this._tableLayoutPanelMaintab.Controls.Add(this._lostToDropDownList, 2, 20);
            this._tableLayoutPanelMaintab.Controls.Add(this._fyeUltraComboEditor, 2, 14);
            this._tableLayoutPanelMaintab.Controls.Add(this._lostToLabel, 1, 20);
            this._tableLayoutPanelMaintab.Controls.Add(this._managerLabel, 5, 12);
            this._tableLayoutPanelMaintab.Controls.Add(this._associateLabel, 5, 13);
            this._tableLayoutPanelMaintab.Controls.Add(this._wipLimitDropDownCalculator, 2, 15);
            this._tableLayoutPanelMaintab.Controls.Add(this._partnerSearchTextBox, 7, 11);
            this._tableLayoutPanelMaintab.Controls.Add(this._wipLimitOnClientInformationLabel, 1, 15);
            this._tableLayoutPanelMaintab.Controls.Add(this._partnerLabel, 5, 11);
            this._tableLayoutPanelMaintab.Controls.Add(this._fyeLabel, 1, 14);
            this._tableLayoutPanelMaintab.Controls.Add(this._leftDropDownCalendar, 2, 13);
            this._tableLayoutPanelMaintab.Controls.Add(this._einSsnFormattedTextBox, 8, 1);
            this._tableLayoutPanelMaintab.Controls.Add(this._officeSearchTextBox, 7, 10);
            this._tableLayoutPanelMaintab.Controls.Add(this._leftLabel, 1, 13);
            this._tableLayoutPanelMaintab.Controls.Add(this._officeLabel, 5, 10);
            this._tableLayoutPanelMaintab.Controls.Add(this._startDropDownCalendar, 2, 12);
            this._tableLayoutPanelMaintab.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this._tableLayoutPanelMaintab.Controls.Add(this._startLabel, 1, 12);
            this._tableLayoutPanelMaintab.Controls.Add(this._statusLabel, 1, 11);
            this._tableLayoutPanelMaintab.Controls.Add(this._classLabel, 1, 10);
            this._tableLayoutPanelMaintab.Controls.Add(this._groupingsHeaderLabel, 4, 9);
            this._tableLayoutPanelMaintab.Controls.Add(this._idEnhancedUltraTextEditor, 2, 1);
            this._tableLayoutPanelMaintab.Controls.Add(this._sortUltraTextEditor, 2, 2);
            this._tableLayoutPanelMaintab.Controls.Add(this._idLabel, 1, 1);
            this._tableLayoutPanelMaintab.Controls.Add(this._name2UltraTextEditor, 2, 4);
            this._tableLayoutPanelMaintab.Controls.Add(this._spouseDateOfBirthCalendar, 8, 7);
            this._tableLayoutPanelMaintab.Controls.Add(this._sortLabel, 1, 2);
            this._tableLayoutPanelMaintab.Controls.Add(this._name2Label, 1, 4);
            this._tableLayoutPanelMaintab.Controls.Add(this._spouseLabel, 1, 7);
            this._tableLayoutPanelMaintab.Controls.Add(this._name1UltraTextEditor, 2, 3);
            this._tableLayoutPanelMaintab.Controls.Add(this._individualDateOfBirthCalendar, 8, 6);
            this._tableLayoutPanelMaintab.Controls.Add(this._name1Label, 1, 3);
            this._tableLayoutPanelMaintab.Controls.Add(this._spouseFirstUltraTextEditor, 2, 7);
            this._tableLayoutPanelMaintab.Controls.Add(this._individualFirstUltraTextEditor, 2, 6);
            this._tableLayoutPanelMaintab.Controls.Add(this._firstLabel, 2, 5);
            this._tableLayoutPanelMaintab.Controls.Add(this._spouseSsnFormattedTextBox, 8, 8);
            this._tableLayoutPanelMaintab.Controls.Add(this._clientInfoHeaderLabel, 0, 9);
            this._tableLayoutPanelMaintab.Controls.Add(this._individualLabel, 1, 6);
            this._tableLayoutPanelMaintab.Controls.Add(this._partnerHistoryButton, 9, 11);
            this._tableLayoutPanelMaintab.Controls.Add(this._clientManagementHeaderLabel, 0, 17);
            this._tableLayoutPanelMaintab.Controls.Add(this._refferedByPanel, 7, 18);
            this._tableLayoutPanelMaintab.Controls.Add(this._classDropDownList, 2, 10);
            this._tableLayoutPanelMaintab.Controls.Add(this._statusDropDownList, 2, 11);
            this._tableLayoutPanelMaintab.Controls.Add(this._individualLastUltraTextEditor, 3, 6);
            this._tableLayoutPanelMaintab.Controls.Add(this._lastLabel, 3, 5);
            this._tableLayoutPanelMaintab.Controls.Add(this._spouseLastUltraTextEditor, 3, 7);
            this._tableLayoutPanelMaintab.Controls.Add(this._dateOfBirthLabel, 8, 5);
            this._tableLayoutPanelMaintab.Controls.Add(this._einSsnLabel, 6, 1);
            this._tableLayoutPanelMaintab.Controls.Add(this._spouseSsnLabel, 6, 8);
            this._tableLayoutPanelMaintab.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelMaintab.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelMaintab.Margin = new System.Windows.Forms.Padding(3, 1, 3, 3);
            this._tableLayoutPanelMaintab.Name = "_tableLayoutPanelMaintab";
            this._tableLayoutPanelMaintab.Padding = new System.Windows.Forms.Padding(8, 8, 0, 0);
            this._tableLayoutPanelMaintab.RowCount = 22;
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._tableLayoutPanelMaintab.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this._tableLayoutPanelMaintab.Size = new System.Drawing.Size(645, 517);
            this._tableLayoutPanelMaintab.TabIndex = 0;
            // 
            // _industryCodeEntry
            // 
            this._industryCodeEntry.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._industryCodeEntry, 3);
            this._industryCodeEntry.Location = new System.Drawing.Point(418, 371);
            this._industryCodeEntry.Margin = new System.Windows.Forms.Padding(3, 3, 2, 0);
            this._industryCodeEntry.MinimumSize = new System.Drawing.Size(30, 0);
            this._industryCodeEntry.Name = "_industryCodeEntry";
            this._industryCodeEntry.ShowDescription = false;
            this._industryCodeEntry.Size = new System.Drawing.Size(201, 21);
            this._industryCodeEntry.TabIndex = 52;
            // 
            // _arLimitDropDownCalculator
            // 
            this._arLimitDropDownCalculator.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._arLimitDropDownCalculator.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.TwoSeventyNineish;
            this._arLimitDropDownCalculator.Location = new System.Drawing.Point(120, 395);
            this._arLimitDropDownCalculator.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this._arLimitDropDownCalculator.MinimumSize = new System.Drawing.Size(30, 0);
            this._arLimitDropDownCalculator.Name = "_arLimitDropDownCalculator";
            this._arLimitDropDownCalculator.Size = new System.Drawing.Size(170, 21);
            this._arLimitDropDownCalculator.TabIndex = 38;
            // 
            // _associateSearchTextBox
            // 
            this._associateSearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._associateSearchTextBox, 3);
            this._associateSearchTextBox.FilterActiveOnly = true;
            this._associateSearchTextBox.Location = new System.Drawing.Point(418, 323);
            this._associateSearchTextBox.MinimumSize = new System.Drawing.Size(30, 0);
            this._associateSearchTextBox.Name = "_associateSearchTextBox";
            this._associateSearchTextBox.Size = new System.Drawing.Size(200, 21);
            this._associateSearchTextBox.TabIndex = 48;
            this._associateSearchTextBox.Validated += new System.EventHandler(this._associateSearchTextBox_Validated);
            // 
            // _referralTypeDropDownList
            // 
            this._referralTypeDropDownList.AllowShrinkingList = false;
            this._referralTypeDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._referralTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._referralTypeDropDownList.Location = new System.Drawing.Point(120, 443);
            this._referralTypeDropDownList.MinimumSize = new System.Drawing.Size(30, 0);
            this._referralTypeDropDownList.Name = "_referralTypeDropDownList";
            this._referralTypeDropDownList.Size = new System.Drawing.Size(170, 22);
            this._referralTypeDropDownList.TabIndex = 55;
            this._referralTypeDropDownList.ValueChanged += new System.EventHandler(this.ReferralTypeDropDownList_ValueChanged);
            // 
            // _referredByLabel
            // 
            this._referredByLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._referredByLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._referredByLabel, 2);
            this._referredByLabel.Location = new System.Drawing.Point(312, 440);
            this._referredByLabel.Name = "_referredByLabel";
            this._referredByLabel.Size = new System.Drawing.Size(100, 24);
            this._referredByLabel.TabIndex = 56;
            // 
            // _referralTypeLabel
            // 
            this._referralTypeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._referralTypeLabel.AutoSize = true;
            this._referralTypeLabel.Location = new System.Drawing.Point(19, 440);
            this._referralTypeLabel.Name = "_referralTypeLabel";
            this._referralTypeLabel.Size = new System.Drawing.Size(95, 24);
            this._referralTypeLabel.TabIndex = 54;
            // 
            // _industryCodeLabel
            // 
            this._industryCodeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._industryCodeLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._industryCodeLabel, 2);
            this._industryCodeLabel.Location = new System.Drawing.Point(312, 368);
            this._industryCodeLabel.Name = "_industryCodeLabel";
            this._industryCodeLabel.Size = new System.Drawing.Size(100, 24);
            this._industryCodeLabel.TabIndex = 51;
            // 
            // _arLimitOnClientInformationLabel
            // 
            this._arLimitOnClientInformationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._arLimitOnClientInformationLabel.AutoSize = true;
            this._arLimitOnClientInformationLabel.Location = new System.Drawing.Point(19, 392);
            this._arLimitOnClientInformationLabel.Name = "_arLimitOnClientInformationLabel";
            this._arLimitOnClientInformationLabel.Size = new System.Drawing.Size(95, 24);
            this._arLimitOnClientInformationLabel.TabIndex = 37;
            this._arLimitOnClientInformationLabel.Text = "_arLimitOn:";
            // 
            // _entityDropDownList
            // 
            this._entityDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._entityDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._entityDropDownList, 3);
            this._entityDropDownList.Location = new System.Drawing.Point(418, 347);
            this._entityDropDownList.MinimumSize = new System.Drawing.Size(30, 0);
            this._entityDropDownList.Name = "_entityDropDownList";
            this._entityDropDownList.Size = new System.Drawing.Size(200, 22);
            this._entityDropDownList.TabIndex = 50;
            this._entityDropDownList.Validated += new System.EventHandler(this.EntityDropDownList_Validated);
            // 
            // _wonReasonDropDownList
            // 
            this._wonReasonDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._wonReasonDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._wonReasonDropDownList, 3);
            this._wonReasonDropDownList.Location = new System.Drawing.Point(418, 467);
            this._wonReasonDropDownList.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this._wonReasonDropDownList.MinimumSize = new System.Drawing.Size(30, 0);
            this._wonReasonDropDownList.Name = "_wonReasonDropDownList";
            this._wonReasonDropDownList.Size = new System.Drawing.Size(200, 22);
            this._wonReasonDropDownList.TabIndex = 61;
            // 
            // _lostReasonDropDownList
            // 
            this._lostReasonDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lostReasonDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._lostReasonDropDownList, 3);
            this._lostReasonDropDownList.Location = new System.Drawing.Point(418, 491);
            this._lostReasonDropDownList.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this._lostReasonDropDownList.MinimumSize = new System.Drawing.Size(30, 0);
            this._lostReasonDropDownList.Name = "_lostReasonDropDownList";
            this._lostReasonDropDownList.Size = new System.Drawing.Size(200, 22);
            this._lostReasonDropDownList.TabIndex = 65;
            // 
            // _wonReasonLabel
            // 
            this._wonReasonLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._wonReasonLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._wonReasonLabel, 2);
            this._wonReasonLabel.Location = new System.Drawing.Point(312, 464);
            this._wonReasonLabel.Name = "_wonReasonLabel";
            this._wonReasonLabel.Size = new System.Drawing.Size(100, 24);
            this._wonReasonLabel.TabIndex = 60;
            // 
            // _managerSearchTextBox
            // 
            this._managerSearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._managerSearchTextBox, 3);
            this._managerSearchTextBox.FilterActiveOnly = true;
            this._managerSearchTextBox.Location = new System.Drawing.Point(418, 298);
            this._managerSearchTextBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 3);
            this._managerSearchTextBox.MinimumSize = new System.Drawing.Size(30, 0);
            this._managerSearchTextBox.Name = "_managerSearchTextBox";
            this._managerSearchTextBox.Size = new System.Drawing.Size(200, 21);
            this._managerSearchTextBox.TabIndex = 46;
            this._managerSearchTextBox.Validated += new System.EventHandler(this._managerSearchTextBox_Validated);
            // 
            // _wonDateDropDownCalendar
            // 
            this._wonDateDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._wonDateDropDownCalendar.Location = new System.Drawing.Point(120, 467);
            this._wonDateDropDownCalendar.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._wonDateDropDownCalendar.MinimumSize = new System.Drawing.Size(30, 0);
            this._wonDateDropDownCalendar.Name = "_wonDateDropDownCalendar";
            this._wonDateDropDownCalendar.NonAutoSizeHeight = 21;
            this._wonDateDropDownCalendar.Size = new System.Drawing.Size(170, 21);
            this._wonDateDropDownCalendar.TabIndex = 59;
            this._wonDateDropDownCalendar.Value = "";
            // 
            // _lostReasonLabel
            // 
            this._lostReasonLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lostReasonLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._lostReasonLabel, 2);
            this._lostReasonLabel.Location = new System.Drawing.Point(312, 488);
            this._lostReasonLabel.Name = "_lostReasonLabel";
            this._lostReasonLabel.Size = new System.Drawing.Size(100, 24);
            this._lostReasonLabel.TabIndex = 64;
            // 
            // _wonDateLabel
            // 
            this._wonDateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._wonDateLabel.AutoSize = true;
            this._wonDateLabel.Location = new System.Drawing.Point(19, 464);
            this._wonDateLabel.Name = "_wonDateLabel";
            this._wonDateLabel.Size = new System.Drawing.Size(95, 24);
            this._wonDateLabel.TabIndex = 58;
            // 
            // _entityLabel
            // 
            this._entityLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._entityLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._entityLabel, 2);
            this._entityLabel.Location = new System.Drawing.Point(312, 344);
            this._entityLabel.Name = "_entityLabel";
            this._entityLabel.Size = new System.Drawing.Size(100, 24);
            this._entityLabel.TabIndex = 49;
            // 
            // _lostToDropDownList
            // 
            this._lostToDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lostToDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._lostToDropDownList.Location = new System.Drawing.Point(120, 491);
            this._lostToDropDownList.Margin = new System.Windows.Forms.Padding(3, 3, 3, 2);
            this._lostToDropDownList.MinimumSize = new System.Drawing.Size(30, 0);
            this._lostToDropDownList.Name = "_lostToDropDownList";
            this._lostToDropDownList.Size = new System.Drawing.Size(170, 22);
            this._lostToDropDownList.TabIndex = 63;
            // 
            // _fyeUltraComboEditor
            // 
            this._fyeUltraComboEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._fyeUltraComboEditor.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            valueListItem1.DataValue = 1;
            valueListItem1.DisplayText = "";
            valueListItem2.DataValue = 2;
            valueListItem2.DisplayText = "";
            valueListItem3.DataValue = 3;
            valueListItem3.DisplayText = "";
            valueListItem4.DataValue = 4;
            valueListItem4.DisplayText = "";
            valueListItem5.DataValue = 5;
            valueListItem5.DisplayText = "";
            valueListItem6.DataValue = 6;
            valueListItem6.DisplayText = "";
            valueListItem7.DataValue = 7;
            valueListItem7.DisplayText = "";
            valueListItem8.DataValue = 8;
            valueListItem8.DisplayText = "";
            valueListItem9.DataValue = 9;
            valueListItem9.DisplayText = "";
            valueListItem10.DataValue = 10;
            valueListItem10.DisplayText = "";
            valueListItem11.DataValue = 11;
            valueListItem11.DisplayText = "";
            valueListItem12.DataValue = 12;
            valueListItem12.DisplayText = "";
            this._fyeUltraComboEditor.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3,
            valueListItem4,
            valueListItem5,
            valueListItem6,
            valueListItem7,
            valueListItem8,
            valueListItem9,
            valueListItem10,
            valueListItem11,
            valueListItem12});
            this._fyeUltraComboEditor.Location = new System.Drawing.Point(120, 347);
            this._fyeUltraComboEditor.MaxDropDownItems = 12;
            this._fyeUltraComboEditor.MinimumSize = new System.Drawing.Size(30, 0);
            this._fyeUltraComboEditor.Name = "_fyeUltraComboEditor";
            this._fyeUltraComboEditor.Nullable = false;
            this._fyeUltraComboEditor.Size = new System.Drawing.Size(170, 21);
            this._fyeUltraComboEditor.TabIndex = 34;
            // 
            // _lostToLabel
            // 
            this._lostToLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lostToLabel.AutoSize = true;
            this._lostToLabel.Location = new System.Drawing.Point(19, 488);
            this._lostToLabel.Name = "_lostToLabel";
            this._lostToLabel.Size = new System.Drawing.Size(95, 24);
            this._lostToLabel.TabIndex = 62;
            // 
            // _managerLabel
            // 
            this._managerLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._managerLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._managerLabel, 2);
            this._managerLabel.Location = new System.Drawing.Point(312, 296);
            this._managerLabel.Name = "_managerLabel";
            this._managerLabel.Size = new System.Drawing.Size(100, 24);
            this._managerLabel.TabIndex = 45;
            // 
            // _associateLabel
            // 
            this._associateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._associateLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._associateLabel, 2);
            this._associateLabel.Location = new System.Drawing.Point(312, 320);
            this._associateLabel.Name = "_associateLabel";
            this._associateLabel.Size = new System.Drawing.Size(100, 24);
            this._associateLabel.TabIndex = 47;
            // 
            // _wipLimitDropDownCalculator
            // 
            this._wipLimitDropDownCalculator.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._wipLimitDropDownCalculator.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.TwoSeventyNineish;
            this._wipLimitDropDownCalculator.Location = new System.Drawing.Point(120, 371);
            this._wipLimitDropDownCalculator.MinimumSize = new System.Drawing.Size(30, 0);
            this._wipLimitDropDownCalculator.Name = "_wipLimitDropDownCalculator";
            this._wipLimitDropDownCalculator.Size = new System.Drawing.Size(170, 21);
            this._wipLimitDropDownCalculator.TabIndex = 36;
            // 
            // _partnerSearchTextBox
            // 
            this._partnerSearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._partnerSearchTextBox, 2);
            this._partnerSearchTextBox.FilterActiveOnly = true;
            this._partnerSearchTextBox.Location = new System.Drawing.Point(418, 275);
            this._partnerSearchTextBox.MinimumSize = new System.Drawing.Size(30, 0);
            this._partnerSearchTextBox.Name = "_partnerSearchTextBox";
            this._partnerSearchTextBox.Size = new System.Drawing.Size(177, 21);
            this._partnerSearchTextBox.TabIndex = 43;
            this._partnerSearchTextBox.Validated += new System.EventHandler(this._partnerSearchTextBox_Validated);
            // 
            // _wipLimitOnClientInformationLabel
            // 
            this._wipLimitOnClientInformationLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._wipLimitOnClientInformationLabel.AutoSize = true;
            this._wipLimitOnClientInformationLabel.Location = new System.Drawing.Point(19, 368);
            this._wipLimitOnClientInformationLabel.Name = "_wipLimitOnClientInformationLabel";
            this._wipLimitOnClientInformationLabel.Size = new System.Drawing.Size(95, 24);
            this._wipLimitOnClientInformationLabel.TabIndex = 35;
            this._wipLimitOnClientInformationLabel.Text = "_wipLimitOn:";
            // 
            // _partnerLabel
            // 
            this._partnerLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._partnerLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._partnerLabel, 2);
            this._partnerLabel.Location = new System.Drawing.Point(312, 272);
            this._partnerLabel.Name = "_partnerLabel";
            this._partnerLabel.Size = new System.Drawing.Size(100, 24);
            this._partnerLabel.TabIndex = 42;
            // 
            // _fyeLabel
            // 
            this._fyeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._fyeLabel.AutoSize = true;
            this._fyeLabel.Location = new System.Drawing.Point(19, 344);
            this._fyeLabel.Name = "_fyeLabel";
            this._fyeLabel.Size = new System.Drawing.Size(95, 24);
            this._fyeLabel.TabIndex = 33;
            // 
            // _leftDropDownCalendar
            // 
            this._leftDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._leftDropDownCalendar.Location = new System.Drawing.Point(120, 323);
            this._leftDropDownCalendar.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._leftDropDownCalendar.MinimumSize = new System.Drawing.Size(30, 0);
            this._leftDropDownCalendar.Name = "_leftDropDownCalendar";
            this._leftDropDownCalendar.NonAutoSizeHeight = 21;
            this._leftDropDownCalendar.Size = new System.Drawing.Size(170, 21);
            this._leftDropDownCalendar.TabIndex = 32;
            this._leftDropDownCalendar.Value = "";
            this._leftDropDownCalendar.Validated += new System.EventHandler(this._leftDropDownCalendar_Validated);
            // 
            // _einSsnFormattedTextBox
            // 
            this._einSsnFormattedTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._einSsnFormattedTextBox, 2);
            this._einSsnFormattedTextBox.Format = TelveTro.Common.FormatType.SsnOrEin;
            this._einSsnFormattedTextBox.Location = new System.Drawing.Point(513, 35);
            this._einSsnFormattedTextBox.MinimumSize = new System.Drawing.Size(30, 0);
            this._einSsnFormattedTextBox.Name = "_einSsnFormattedTextBox";
            this._einSsnFormattedTextBox.Size = new System.Drawing.Size(105, 21);
            this._einSsnFormattedTextBox.SsnOrEinDefaultFormat = TelveTro.Common.FormatType.Ssn;
            this._einSsnFormattedTextBox.TabIndex = 4;
            this._einSsnFormattedTextBox.Validated += new System.EventHandler(this._einSsnFormattedTextBox_Validated);
            // 
            // _officeSearchTextBox
            // 
            this._officeSearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._officeSearchTextBox, 3);
            this._officeSearchTextBox.Location = new System.Drawing.Point(418, 251);
            this._officeSearchTextBox.MinimumSize = new System.Drawing.Size(30, 0);
            this._officeSearchTextBox.Name = "_officeSearchTextBox";
            this._officeSearchTextBox.Size = new System.Drawing.Size(200, 21);
            this._officeSearchTextBox.TabIndex = 41;
            this._officeSearchTextBox.UseDescriptionForDisplayMember = true;
            this._officeSearchTextBox.Validated += new System.EventHandler(this._officeSearchTextBox_Validated);
            // 
            // _leftLabel
            // 
            this._leftLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._leftLabel.AutoSize = true;
            this._leftLabel.Location = new System.Drawing.Point(19, 320);
            this._leftLabel.Name = "_leftLabel";
            this._leftLabel.Size = new System.Drawing.Size(95, 24);
            this._leftLabel.TabIndex = 31;
            // 
            // _officeLabel
            // 
            this._officeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._officeLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._officeLabel, 2);
            this._officeLabel.Location = new System.Drawing.Point(312, 248);
            this._officeLabel.Name = "_officeLabel";
            this._officeLabel.Size = new System.Drawing.Size(100, 24);
            this._officeLabel.TabIndex = 40;
            // 
            // _startDropDownCalendar
            // 
            this._startDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._startDropDownCalendar.Location = new System.Drawing.Point(120, 299);
            this._startDropDownCalendar.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._startDropDownCalendar.MinimumSize = new System.Drawing.Size(30, 0);
            this._startDropDownCalendar.Name = "_startDropDownCalendar";
            this._startDropDownCalendar.NonAutoSizeHeight = 21;
            this._startDropDownCalendar.Size = new System.Drawing.Size(170, 21);
            this._startDropDownCalendar.TabIndex = 30;
            this._startDropDownCalendar.Value = "";
            // 
            // _identificationHeaderLabel
            // 
            this._identificationHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._identificationHeaderLabel, 11);
            this._identificationHeaderLabel.Location = new System.Drawing.Point(11, 8);
            this._identificationHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 6);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new System.Drawing.Size(631, 18);
            this._identificationHeaderLabel.TabIndex = 0;
            // 
            // _startLabel
            // 
            this._startLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._startLabel.AutoSize = true;
            this._startLabel.Location = new System.Drawing.Point(19, 296);
            this._startLabel.Name = "_startLabel";
            this._startLabel.Size = new System.Drawing.Size(95, 24);
            this._startLabel.TabIndex = 29;
            // 
            // _statusLabel
            // 
            this._statusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._statusLabel.AutoSize = true;
            this._statusLabel.Location = new System.Drawing.Point(19, 272);
            this._statusLabel.Name = "_statusLabel";
            this._statusLabel.Size = new System.Drawing.Size(95, 24);
            this._statusLabel.TabIndex = 27;
            // 
            // _classLabel
            // 
            this._classLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._classLabel.AutoSize = true;
            this._classLabel.Location = new System.Drawing.Point(19, 248);
            this._classLabel.Name = "_classLabel";
            this._classLabel.Size = new System.Drawing.Size(95, 24);
            this._classLabel.TabIndex = 25;
            // 
            // _groupingsHeaderLabel
            // 
            this._groupingsHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._groupingsHeaderLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._groupingsHeaderLabel, 7);
            this._groupingsHeaderLabel.Location = new System.Drawing.Point(304, 224);
            this._groupingsHeaderLabel.Name = "_groupingsHeaderLabel";
            this._groupingsHeaderLabel.Size = new System.Drawing.Size(338, 24);
            this._groupingsHeaderLabel.TabIndex = 39;
            // 
            // _idEnhancedUltraTextEditor
            // 
            this._idEnhancedUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._idEnhancedUltraTextEditor.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this._idEnhancedUltraTextEditor.Location = new System.Drawing.Point(120, 35);
            this._idEnhancedUltraTextEditor.MinimumSize = new System.Drawing.Size(30, 0);
            this._idEnhancedUltraTextEditor.Name = "_idEnhancedUltraTextEditor";
            this._idEnhancedUltraTextEditor.Nullable = false;
            this._idEnhancedUltraTextEditor.Size = new System.Drawing.Size(170, 21);
            this._idEnhancedUltraTextEditor.TabIndex = 2;
            // 
            // _sortUltraTextEditor
            // 
            this._sortUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._sortUltraTextEditor, 8);
            this._sortUltraTextEditor.Location = new System.Drawing.Point(120, 59);
            this._sortUltraTextEditor.Name = "_sortUltraTextEditor";
            this._sortUltraTextEditor.Size = new System.Drawing.Size(498, 21);
            this._sortUltraTextEditor.TabIndex = 6;
            // 
            // _idLabel
            // 
            this._idLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._idLabel.AutoSize = true;
            this._idLabel.Location = new System.Drawing.Point(19, 32);
            this._idLabel.Name = "_idLabel";
            this._idLabel.Size = new System.Drawing.Size(95, 24);
            this._idLabel.TabIndex = 1;
            // 
            // _name2UltraTextEditor
            // 
            this._name2UltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._name2UltraTextEditor, 8);
            this._name2UltraTextEditor.Location = new System.Drawing.Point(120, 107);
            this._name2UltraTextEditor.Name = "_name2UltraTextEditor";
            this._name2UltraTextEditor.Size = new System.Drawing.Size(498, 21);
            this._name2UltraTextEditor.TabIndex = 10;
            // 
            // _spouseDateOfBirthCalendar
            // 
            this._spouseDateOfBirthCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._spouseDateOfBirthCalendar, 2);
            this._spouseDateOfBirthCalendar.Location = new System.Drawing.Point(513, 179);
            this._spouseDateOfBirthCalendar.MinimumSize = new System.Drawing.Size(0, 21);
            this._spouseDateOfBirthCalendar.Name = "_spouseDateOfBirthCalendar";
            this._spouseDateOfBirthCalendar.NonAutoSizeHeight = 18;
            this._spouseDateOfBirthCalendar.Size = new System.Drawing.Size(105, 21);
            this._spouseDateOfBirthCalendar.TabIndex = 21;
            this._spouseDateOfBirthCalendar.Value = "";
            // 
            // _sortLabel
            // 
            this._sortLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._sortLabel.AutoSize = true;
            this._sortLabel.Location = new System.Drawing.Point(19, 56);
            this._sortLabel.Name = "_sortLabel";
            this._sortLabel.Size = new System.Drawing.Size(95, 24);
            this._sortLabel.TabIndex = 5;
            // 
            // _name2Label
            // 
            this._name2Label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._name2Label.AutoSize = true;
            this._name2Label.Location = new System.Drawing.Point(19, 104);
            this._name2Label.Name = "_name2Label";
            this._name2Label.Size = new System.Drawing.Size(95, 24);
            this._name2Label.TabIndex = 9;
            // 
            // _spouseLabel
            // 
            this._spouseLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._spouseLabel.AutoSize = true;
            this._spouseLabel.Location = new System.Drawing.Point(19, 176);
            this._spouseLabel.Name = "_spouseLabel";
            this._spouseLabel.Size = new System.Drawing.Size(95, 24);
            this._spouseLabel.TabIndex = 18;
            // 
            // _name1UltraTextEditor
            // 
            this._name1UltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._name1UltraTextEditor, 8);
            this._name1UltraTextEditor.Location = new System.Drawing.Point(120, 83);
            this._name1UltraTextEditor.Name = "_name1UltraTextEditor";
            this._name1UltraTextEditor.Size = new System.Drawing.Size(498, 21);
            this._name1UltraTextEditor.TabIndex = 8;
            // 
            // _individualDateOfBirthCalendar
            // 
            this._individualDateOfBirthCalendar.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._individualDateOfBirthCalendar, 2);
            this._individualDateOfBirthCalendar.Location = new System.Drawing.Point(513, 155);
            this._individualDateOfBirthCalendar.MinimumSize = new System.Drawing.Size(0, 21);
            this._individualDateOfBirthCalendar.Name = "_individualDateOfBirthCalendar";
            this._individualDateOfBirthCalendar.NonAutoSizeHeight = 18;
            this._individualDateOfBirthCalendar.Size = new System.Drawing.Size(105, 21);
            this._individualDateOfBirthCalendar.TabIndex = 17;
            this._individualDateOfBirthCalendar.Value = "";
            // 
            // _name1Label
            // 
            this._name1Label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._name1Label.AutoSize = true;
            this._name1Label.Location = new System.Drawing.Point(19, 80);
            this._name1Label.Name = "_name1Label";
            this._name1Label.Size = new System.Drawing.Size(95, 24);
            this._name1Label.TabIndex = 7;
            // 
            // _spouseFirstUltraTextEditor
            // 
            this._spouseFirstUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._spouseFirstUltraTextEditor.Location = new System.Drawing.Point(120, 179);
            this._spouseFirstUltraTextEditor.MinimumSize = new System.Drawing.Size(30, 0);
            this._spouseFirstUltraTextEditor.Name = "_spouseFirstUltraTextEditor";
            this._spouseFirstUltraTextEditor.Size = new System.Drawing.Size(170, 21);
            this._spouseFirstUltraTextEditor.TabIndex = 19;
            // 
            // _individualFirstUltraTextEditor
            // 
            this._individualFirstUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._individualFirstUltraTextEditor.Location = new System.Drawing.Point(120, 155);
            this._individualFirstUltraTextEditor.MinimumSize = new System.Drawing.Size(30, 0);
            this._individualFirstUltraTextEditor.Name = "_individualFirstUltraTextEditor";
            this._individualFirstUltraTextEditor.Size = new System.Drawing.Size(170, 21);
            this._individualFirstUltraTextEditor.TabIndex = 15;
            // 
            // _firstLabel
            // 
            this._firstLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._firstLabel.AutoSize = true;
            this._firstLabel.Location = new System.Drawing.Point(120, 128);
            this._firstLabel.Name = "_firstLabel";
            this._firstLabel.Size = new System.Drawing.Size(170, 24);
            this._firstLabel.TabIndex = 11;
            // 
            // _spouseSsnFormattedTextBox
            // 
            this._spouseSsnFormattedTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._spouseSsnFormattedTextBox, 2);
            this._spouseSsnFormattedTextBox.Format = TelveTro.Common.FormatType.SsnOrEin;
            this._spouseSsnFormattedTextBox.Location = new System.Drawing.Point(513, 203);
            this._spouseSsnFormattedTextBox.MinimumSize = new System.Drawing.Size(30, 0);
            this._spouseSsnFormattedTextBox.Name = "_spouseSsnFormattedTextBox";
            this._spouseSsnFormattedTextBox.Size = new System.Drawing.Size(105, 21);
            this._spouseSsnFormattedTextBox.SsnOrEinDefaultFormat = TelveTro.Common.FormatType.Ssn;
            this._spouseSsnFormattedTextBox.TabIndex = 23;
            this._spouseSsnFormattedTextBox.Validated += new System.EventHandler(this._einSsnFormattedTextBox_Validated);
            // 
            // _clientInfoHeaderLabel
            // 
            this._clientInfoHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._clientInfoHeaderLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._clientInfoHeaderLabel, 4);
            this._clientInfoHeaderLabel.Location = new System.Drawing.Point(11, 224);
            this._clientInfoHeaderLabel.Name = "_clientInfoHeaderLabel";
            this._clientInfoHeaderLabel.Size = new System.Drawing.Size(287, 24);
            this._clientInfoHeaderLabel.TabIndex = 24;
            // 
            // _individualLabel
            // 
            this._individualLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._individualLabel.AutoSize = true;
            this._individualLabel.Location = new System.Drawing.Point(19, 152);
            this._individualLabel.Name = "_individualLabel";
            this._individualLabel.Size = new System.Drawing.Size(95, 24);
            this._individualLabel.TabIndex = 14;
            // 
            // _partnerHistoryButton
            // 
            this._partnerHistoryButton.Location = new System.Drawing.Point(598, 274);
            this._partnerHistoryButton.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
            this._partnerHistoryButton.Name = "_partnerHistoryButton";
            this._partnerHistoryButton.Size = new System.Drawing.Size(21, 22);
            this._partnerHistoryButton.TabIndex = 44;
            this._partnerHistoryButton.Click += new System.EventHandler(this._partnerHistoryButton_Click);
            // 
            // _clientManagementHeaderLabel
            // 
            this._clientManagementHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._clientManagementHeaderLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._clientManagementHeaderLabel, 11);
            this._clientManagementHeaderLabel.Location = new System.Drawing.Point(11, 416);
            this._clientManagementHeaderLabel.Name = "_clientManagementHeaderLabel";
            this._clientManagementHeaderLabel.Size = new System.Drawing.Size(631, 24);
            this._clientManagementHeaderLabel.TabIndex = 53;
            // 
            // _refferedByPanel
            // 
            this._refferedByPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._refferedByPanel.AutoSize = true;
            this._refferedByPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._refferedByPanel, 3);
            this._refferedByPanel.Controls.Add(this._referredByStaffSearchTextBox);
            this._refferedByPanel.Controls.Add(this._referredByReferralSourceDropDownList);
            this._refferedByPanel.Controls.Add(this._referredByContactSearchTextBox);
            this._refferedByPanel.Controls.Add(this._referredByClientSearchTextBox);
            this._refferedByPanel.Location = new System.Drawing.Point(418, 442);
            this._refferedByPanel.Margin = new System.Windows.Forms.Padding(3, 2, 3, 0);
            this._refferedByPanel.Name = "_refferedByPanel";
            this._refferedByPanel.Size = new System.Drawing.Size(200, 22);
            this._refferedByPanel.TabIndex = 57;
            // 
            // _referredByStaffSearchTextBox
            // 
            this._referredByStaffSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._referredByStaffSearchTextBox.FilterActiveOnly = true;
            this._referredByStaffSearchTextBox.Location = new System.Drawing.Point(0, 0);
            this._referredByStaffSearchTextBox.MinimumSize = new System.Drawing.Size(30, 0);
            this._referredByStaffSearchTextBox.Name = "_referredByStaffSearchTextBox";
            this._referredByStaffSearchTextBox.Size = new System.Drawing.Size(200, 21);
            this._referredByStaffSearchTextBox.TabIndex = 0;
            // 
            // _referredByReferralSourceDropDownList
            // 
            this._referredByReferralSourceDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._referredByReferralSourceDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._referredByReferralSourceDropDownList.Location = new System.Drawing.Point(0, 0);
            this._referredByReferralSourceDropDownList.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._referredByReferralSourceDropDownList.Name = "_referredByReferralSourceDropDownList";
            this._referredByReferralSourceDropDownList.Size = new System.Drawing.Size(200, 22);
            this._referredByReferralSourceDropDownList.TabIndex = 4;
            // 
            // _referredByContactSearchTextBox
            // 
            this._referredByContactSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._referredByContactSearchTextBox.Location = new System.Drawing.Point(0, 0);
            this._referredByContactSearchTextBox.Name = "_referredByContactSearchTextBox";
            this._referredByContactSearchTextBox.Size = new System.Drawing.Size(200, 21);
            this._referredByContactSearchTextBox.TabIndex = 4;
            // 
            // _referredByClientSearchTextBox
            // 
            this._referredByClientSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._referredByClientSearchTextBox.FilterActiveOnly = true;
            this._referredByClientSearchTextBox.Location = new System.Drawing.Point(0, 0);
            this._referredByClientSearchTextBox.Name = "_referredByClientSearchTextBox";
            this._referredByClientSearchTextBox.Size = new System.Drawing.Size(200, 21);
            this._referredByClientSearchTextBox.TabIndex = 4;
            // 
            // _classDropDownList
            // 
            this._classDropDownList.AllowPopupMenu = false;
            this._classDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._classDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            this._classDropDownList.Location = new System.Drawing.Point(120, 251);
            this._classDropDownList.MinimumSize = new System.Drawing.Size(30, 0);
            this._classDropDownList.Name = "_classDropDownList";
            this._classDropDownList.Size = new System.Drawing.Size(170, 22);
            this._classDropDownList.TabIndex = 26;
            // 
            // _statusDropDownList
            // 
            this._statusDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._statusDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            this._statusDropDownList.Location = new System.Drawing.Point(120, 275);
            this._statusDropDownList.MinimumSize = new System.Drawing.Size(30, 0);
            this._statusDropDownList.Name = "_statusDropDownList";
            this._statusDropDownList.Size = new System.Drawing.Size(170, 22);
            this._statusDropDownList.TabIndex = 28;
            this._statusDropDownList.Validating += new System.ComponentModel.CancelEventHandler(this.StatusDropDownList_Validating);
            // 
            // _individualLastUltraTextEditor
            // 
            this._individualLastUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._individualLastUltraTextEditor, 5);
            this._individualLastUltraTextEditor.Location = new System.Drawing.Point(296, 155);
            this._individualLastUltraTextEditor.Name = "_individualLastUltraTextEditor";
            this._individualLastUltraTextEditor.Size = new System.Drawing.Size(211, 21);
            this._individualLastUltraTextEditor.TabIndex = 16;
            // 
            // _lastLabel
            // 
            this._lastLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lastLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._lastLabel, 5);
            this._lastLabel.Location = new System.Drawing.Point(296, 128);
            this._lastLabel.Name = "_lastLabel";
            this._lastLabel.Size = new System.Drawing.Size(211, 24);
            this._lastLabel.TabIndex = 12;
            // 
            // _spouseLastUltraTextEditor
            // 
            this._spouseLastUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._tableLayoutPanelMaintab.SetColumnSpan(this._spouseLastUltraTextEditor, 5);
            this._spouseLastUltraTextEditor.Location = new System.Drawing.Point(296, 179);
            this._spouseLastUltraTextEditor.Name = "_spouseLastUltraTextEditor";
            this._spouseLastUltraTextEditor.Size = new System.Drawing.Size(211, 21);
            this._spouseLastUltraTextEditor.TabIndex = 20;
            // 
            // _dateOfBirthLabel
            // 
            this._dateOfBirthLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._dateOfBirthLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._dateOfBirthLabel, 2);
            this._dateOfBirthLabel.Location = new System.Drawing.Point(513, 128);
            this._dateOfBirthLabel.Name = "_dateOfBirthLabel";
            this._dateOfBirthLabel.Size = new System.Drawing.Size(105, 24);
            this._dateOfBirthLabel.TabIndex = 13;
            // 
            // _einSsnLabel
            // 
            this._einSsnLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._einSsnLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._einSsnLabel, 2);
            this._einSsnLabel.Location = new System.Drawing.Point(355, 32);
            this._einSsnLabel.Name = "_einSsnLabel";
            this._einSsnLabel.Size = new System.Drawing.Size(152, 24);
            this._einSsnLabel.TabIndex = 3;
            // 
            // _spouseSsnLabel
            // 
            this._spouseSsnLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._spouseSsnLabel.AutoSize = true;
            this._tableLayoutPanelMaintab.SetColumnSpan(this._spouseSsnLabel, 2);
            this._spouseSsnLabel.Location = new System.Drawing.Point(355, 200);
            this._spouseSsnLabel.Name = "_spouseSsnLabel";
            this._spouseSsnLabel.Size = new System.Drawing.Size(152, 24);
            this._spouseSsnLabel.TabIndex = 22;
            // 
            // _contactInfoTabPage
            // 
            this._contactInfoTabPage.Controls.Add(this._clientSetupContactSetupControl);
            this._contactInfoTabPage.Location = new System.Drawing.Point(4, 22);
            this._contactInfoTabPage.Name = "_contactInfoTabPage";
            this._contactInfoTabPage.Size = new System.Drawing.Size(645, 517);
            this._contactInfoTabPage.TabIndex = 7;
            this._contactInfoTabPage.UseVisualStyleBackColor = true;
            // 
            // _clientSetupContactSetupControl
            // 
            this._clientSetupContactSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._clientSetupContactSetupControl.Location = new System.Drawing.Point(0, 0);
            this._clientSetupContactSetupControl.Name = "_clientSetupContactSetupControl";
            this._clientSetupContactSetupControl.Size = new System.Drawing.Size(645, 517);
            this._clientSetupContactSetupControl.TabIndex = 1;
            this._clientSetupContactSetupControl.ReloadData += new System.EventHandler(this.ContactSetupControl_ReloadData);
            // 
            // _engagementsTabPage
            // 
            this._engagementsTabPage.Controls.Add(this._engagementSetupControl);
            this._engagementsTabPage.Location = new System.Drawing.Point(4, 22);
            this._engagementsTabPage.Name = "_engagementsTabPage";
            this._engagementsTabPage.Size = new System.Drawing.Size(357, 317);
            this._engagementsTabPage.TabIndex = 4;
            this._engagementsTabPage.UseVisualStyleBackColor = true;
            // 
            // _engagementSetupControl
            // 
            this._engagementSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._engagementSetupControl.Location = new System.Drawing.Point(0, 0);
            this._engagementSetupControl.Margin = new System.Windows.Forms.Padding(3, 8, 3, 3);
            this._engagementSetupControl.Name = "_engagementSetupControl";
            this._engagementSetupControl.ReadOnly = false;
            this._engagementSetupControl.Size = new System.Drawing.Size(357, 317);
            this._engagementSetupControl.TabIndex = 0;
            this._engagementSetupControl.LockedEngagementsChanged += new System.EventHandler<System.EventArgs>(this._engagementSetupControl_LockedEngagementsChanged);
            // 
            // _projectTabPage
            // 
            this._projectTabPage.Controls.Add(this._projectPanel);
            this._projectTabPage.Location = new System.Drawing.Point(4, 22);
            this._projectTabPage.Name = "_projectTabPage";
            this._projectTabPage.Size = new System.Drawing.Size(357, 317);
            this._projectTabPage.TabIndex = 8;
            this._projectTabPage.UseVisualStyleBackColor = true;
            // 
            // _projectPanel
            // 
            this._projectPanel.Controls.Add(this._projectGrid);
            this._projectPanel.Controls.Add(this._openProjectsOnlyFlowLayoutPanel);
            this._projectPanel.Controls.Add(this._projectButtonPanel);
            this._projectPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._projectPanel.Location = new System.Drawing.Point(0, 0);
            this._projectPanel.Name = "_projectPanel";
            this._projectPanel.Size = new System.Drawing.Size(357, 317);
            this._projectPanel.TabIndex = 10;
            // 
            // _projectGrid
            // 
            this._projectGrid.AllowPrintRoutingSheet = false;
            this._projectGrid.DisplayLayout.MaxBandDepth = 5;
            this._projectGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._projectGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._projectGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this._projectGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
            this._projectGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._projectGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._projectGrid.DisplayLayout.Override.CellPadding = 0;
            this._projectGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance60.BackColor = System.Drawing.SystemColors.Control;
            this._projectGrid.DisplayLayout.Override.RowAlternateAppearance = appearance60;
            appearance59.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._projectGrid.DisplayLayout.Override.RowAppearance = appearance59;
            this._projectGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this._projectGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._projectGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._projectGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._projectGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.SingleAutoDrag;
            this._projectGrid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            this._projectGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControlOnLastCell;
            this._projectGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._projectGrid.GridSettingsKey = null;
            this._projectGrid.IsProjectManagement = false;
            this._projectGrid.Location = new System.Drawing.Point(0, 19);
            this._projectGrid.Name = "_projectGrid";
            this._projectGrid.ReadOnlyTemplateOnBottom = true;
            this._projectGrid.Size = new System.Drawing.Size(357, 269);
            this._projectGrid.TabIndex = 9;
            this._projectGrid.AfterRowActivate += new System.EventHandler(this.ProjectGrid_AfterRowActivate);
            // 
            // _openProjectsOnlyFlowLayoutPanel
            // 
            this._openProjectsOnlyFlowLayoutPanel.AutoSize = true;
            this._openProjectsOnlyFlowLayoutPanel.Controls.Add(this._openProjectOnlyCheckBox);
            this._openProjectsOnlyFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._openProjectsOnlyFlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._openProjectsOnlyFlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._openProjectsOnlyFlowLayoutPanel.Name = "_openProjectsOnlyFlowLayoutPanel";
            this._openProjectsOnlyFlowLayoutPanel.Size = new System.Drawing.Size(357, 19);
            this._openProjectsOnlyFlowLayoutPanel.TabIndex = 11;
            // 
            // _openProjectOnlyCheckBox
            // 
            this._openProjectOnlyCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._openProjectOnlyCheckBox.AutoSize = true;
            this._openProjectOnlyCheckBox.Location = new System.Drawing.Point(340, 3);
            this._openProjectOnlyCheckBox.Name = "_openProjectOnlyCheckBox";
            this._openProjectOnlyCheckBox.Size = new System.Drawing.Size(14, 13);
            this._openProjectOnlyCheckBox.TabIndex = 0;
            this._openProjectOnlyCheckBox.CheckedChanged += new System.EventHandler(this.openProjectOnlyCheckBox_CheckedChanged);
            // 
            // _projectButtonPanel
            // 
            this._projectButtonPanel.AutoSize = true;
            this._projectButtonPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._projectButtonPanel.Controls.Add(this._addProjectButton);
            this._projectButtonPanel.Controls.Add(this._editProjectButton);
            this._projectButtonPanel.Controls.Add(this._deleteProjectButton);
            this._projectButtonPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._projectButtonPanel.Location = new System.Drawing.Point(0, 288);
            this._projectButtonPanel.Name = "_projectButtonPanel";
            this._projectButtonPanel.Size = new System.Drawing.Size(357, 29);
            this._projectButtonPanel.TabIndex = 10;
            // 
            // _addProjectButton
            // 
            this._addProjectButton.AutoSize = true;
            this._addProjectButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._addProjectButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._addProjectButton.Location = new System.Drawing.Point(3, 3);
            this._addProjectButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._addProjectButton.Name = "_addProjectButton";
            this._addProjectButton.Size = new System.Drawing.Size(75, 23);
            this._addProjectButton.TabIndex = 6;
            this._addProjectButton.Click += new System.EventHandler(this.AddProjectButton_Click);
            // 
            // _editProjectButton
            // 
            this._editProjectButton.AutoSize = true;
            this._editProjectButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._editProjectButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._editProjectButton.Location = new System.Drawing.Point(84, 3);
            this._editProjectButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._editProjectButton.Name = "_editProjectButton";
            this._editProjectButton.Size = new System.Drawing.Size(75, 23);
            this._editProjectButton.TabIndex = 7;
            this._editProjectButton.Click += new System.EventHandler(this.EditProjectButton_Click);
            // 
            // _deleteProjectButton
            // 
            this._deleteProjectButton.AutoSize = true;
            this._deleteProjectButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._deleteProjectButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._deleteProjectButton.Location = new System.Drawing.Point(165, 3);
            this._deleteProjectButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._deleteProjectButton.Name = "_deleteProjectButton";
            this._deleteProjectButton.Size = new System.Drawing.Size(75, 23);
            this._deleteProjectButton.TabIndex = 8;
            this._deleteProjectButton.Click += new System.EventHandler(this.DeleteProjectButton_Click);
            // 
            // _billingTabPage
            // 
            this._billingTabPage.AutoScroll = true;
            this._billingTabPage.Controls.Add(this._tableLayoutPanelBillingandAR);
            this._billingTabPage.Location = new System.Drawing.Point(4, 22);
            this._billingTabPage.Margin = new System.Windows.Forms.Padding(0);
            this._billingTabPage.Name = "_billingTabPage";
            this._billingTabPage.Size = new System.Drawing.Size(357, 317);
            this._billingTabPage.TabIndex = 2;
            this._billingTabPage.UseVisualStyleBackColor = true;
            // 
            // _tableLayoutPanelBillingandAR
            // 
            this._tableLayoutPanelBillingandAR.AutoSize = true;
            this._tableLayoutPanelBillingandAR.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanelBillingandAR.ColumnCount = 8;
            this._tableLayoutPanelBillingandAR.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanelBillingandAR.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanelBillingandAR.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._tableLayoutPanelBillingandAR.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanelBillingandAR.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._tableLayoutPanelBillingandAR.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this._tableLayoutPanelBillingandAR.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._tableLayoutPanelBillingandAR.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanelBillingandAR.Controls.Add(this._billingEmailReceipentLabel, 2, 12);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._billToLabel, 2, 2);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._securePayLinkLabel, 4, 10);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._daysUntilInvoiceDueLabel, 2, 4);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._invoiceFormatLabel, 2, 3);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._securePayLabel, 2, 10);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._billingInstructionsUltraTextEditor, 2, 6);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._billingEmailRecipientsUltraButton, 5, 12);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._assessServiceChargeUltraCheckEditor, 2, 9);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._statementFormatLabel, 2, 8);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._panelPrincipalClient, 4, 2);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._arOptionsHeaderLabel, 1, 7);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._billingInstructionsHeaderLabel, 1, 5);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._billingOptionsHeaderLabel, 1, 0);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._billingDeliverysHeaderLabel, 1, 11);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._invoiceFormatPanel, 4, 3);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._daysUntilInvoiceDuePanel, 4, 4);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._statementFormatPanel, 4, 8);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._serviceChargePanel, 4, 9);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._billingEmailRecipientsPanel, 4, 12);
            this._tableLayoutPanelBillingandAR.Controls.Add(this._billToPrincipalPanel, 2, 1);
            this._tableLayoutPanelBillingandAR.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanelBillingandAR.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelBillingandAR.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanelBillingandAR.Name = "_tableLayoutPanelBillingandAR";
            this._tableLayoutPanelBillingandAR.RowCount = 16;
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanelBillingandAR.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanelBillingandAR.Size = new System.Drawing.Size(357, 317);
            this._tableLayoutPanelBillingandAR.TabIndex = 0;
            // 
            // _billingEmailReceipentLabel
            // 
            this._billingEmailReceipentLabel.AutoSize = true;
            this._billingEmailReceipentLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billingEmailReceipentLabel.Location = new System.Drawing.Point(31, 408);
            this._billingEmailReceipentLabel.MinimumSize = new System.Drawing.Size(0, 23);
            this._billingEmailReceipentLabel.Name = "_billingEmailReceipentLabel";
            this._billingEmailReceipentLabel.Size = new System.Drawing.Size(226, 28);
            this._billingEmailReceipentLabel.TabIndex = 17;
            // 
            // _billToLabel
            // 
            this._billToLabel.AutoSize = true;
            this._billToLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billToLabel.Location = new System.Drawing.Point(53, 56);
            this._billToLabel.Margin = new System.Windows.Forms.Padding(25, 0, 3, 0);
            this._billToLabel.MinimumSize = new System.Drawing.Size(0, 23);
            this._billToLabel.Name = "_billToLabel";
            this._billToLabel.Size = new System.Drawing.Size(204, 28);
            this._billToLabel.TabIndex = 2;
            // 
            // _securePayLinkLabel
            // 
            this._securePayLinkLabel.AutoSize = true;
            this._tableLayoutPanelBillingandAR.SetColumnSpan(this._securePayLinkLabel, 2);
            this._securePayLinkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._securePayLinkLabel.Location = new System.Drawing.Point(275, 352);
            this._securePayLinkLabel.MinimumSize = new System.Drawing.Size(0, 28);
            this._securePayLinkLabel.Name = "_securePayLinkLabel";
            this._securePayLinkLabel.Size = new System.Drawing.Size(325, 28);
            this._securePayLinkLabel.TabIndex = 15;
            this._securePayLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._securePayLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SecurePayLinkLabelClick);
            // 
            // _daysUntilInvoiceDueLabel
            // 
            this._daysUntilInvoiceDueLabel.AutoSize = true;
            this._daysUntilInvoiceDueLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._daysUntilInvoiceDueLabel.Location = new System.Drawing.Point(31, 112);
            this._daysUntilInvoiceDueLabel.MinimumSize = new System.Drawing.Size(0, 23);
            this._daysUntilInvoiceDueLabel.Name = "_daysUntilInvoiceDueLabel";
            this._daysUntilInvoiceDueLabel.Size = new System.Drawing.Size(226, 28);
            this._daysUntilInvoiceDueLabel.TabIndex = 5;
            // 
            // _invoiceFormatLabel
            // 
            this._invoiceFormatLabel.AutoSize = true;
            this._invoiceFormatLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._invoiceFormatLabel.Location = new System.Drawing.Point(31, 84);
            this._invoiceFormatLabel.MinimumSize = new System.Drawing.Size(0, 23);
            this._invoiceFormatLabel.Name = "_invoiceFormatLabel";
            this._invoiceFormatLabel.Size = new System.Drawing.Size(226, 28);
            this._invoiceFormatLabel.TabIndex = 3;
            this._invoiceFormatLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _securePayLabel
            // 
            this._securePayLabel.AutoSize = true;
            this._securePayLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._securePayLabel.Location = new System.Drawing.Point(31, 352);
            this._securePayLabel.MinimumSize = new System.Drawing.Size(0, 23);
            this._securePayLabel.Name = "_securePayLabel";
            this._securePayLabel.Size = new System.Drawing.Size(226, 28);
            this._securePayLabel.TabIndex = 14;
            // 
            // _billingInstructionsUltraTextEditor
            // 
            this._billingInstructionsUltraTextEditor.AcceptsReturn = true;
            this._tableLayoutPanelBillingandAR.SetColumnSpan(this._billingInstructionsUltraTextEditor, 4);
            this._billingInstructionsUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billingInstructionsUltraTextEditor.Location = new System.Drawing.Point(31, 171);
            this._billingInstructionsUltraTextEditor.MinimumSize = new System.Drawing.Size(30, 0);
            this._billingInstructionsUltraTextEditor.Multiline = true;
            this._billingInstructionsUltraTextEditor.Name = "_billingInstructionsUltraTextEditor";
            this._billingInstructionsUltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._billingInstructionsUltraTextEditor.Size = new System.Drawing.Size(569, 94);
            this._billingInstructionsUltraTextEditor.TabIndex = 8;
            // 
            // _billingEmailRecipientsUltraButton
            // 
            this._billingEmailRecipientsUltraButton.Location = new System.Drawing.Point(481, 411);
            this._billingEmailRecipientsUltraButton.Name = "_billingEmailRecipientsUltraButton";
            this._billingEmailRecipientsUltraButton.Size = new System.Drawing.Size(24, 22);
            this._billingEmailRecipientsUltraButton.TabIndex = 19;
            this._billingEmailRecipientsUltraButton.Click += new System.EventHandler(this._billingEmailRecipientsUltraButton_Click);
            // 
            // _assessServiceChargeUltraCheckEditor
            // 
            this._assessServiceChargeUltraCheckEditor.AutoSize = true;
            this._assessServiceChargeUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._assessServiceChargeUltraCheckEditor.Enabled = false;
            this._assessServiceChargeUltraCheckEditor.Location = new System.Drawing.Point(34, 327);
            this._assessServiceChargeUltraCheckEditor.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this._assessServiceChargeUltraCheckEditor.MinimumSize = new System.Drawing.Size(0, 23);
            this._assessServiceChargeUltraCheckEditor.Name = "_assessServiceChargeUltraCheckEditor";
            this._assessServiceChargeUltraCheckEditor.Size = new System.Drawing.Size(223, 23);
            this._assessServiceChargeUltraCheckEditor.TabIndex = 12;
            this._assessServiceChargeUltraCheckEditor.CheckedValueChanged += new System.EventHandler(this._assessServiceChargeUltraCheckEditor_CheckedValueChanged);
            // 
            // _statementFormatLabel
            // 
            this._statementFormatLabel.AutoSize = true;
            this._statementFormatLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._statementFormatLabel.Location = new System.Drawing.Point(31, 296);
            this._statementFormatLabel.MinimumSize = new System.Drawing.Size(0, 23);
            this._statementFormatLabel.Name = "_statementFormatLabel";
            this._statementFormatLabel.Size = new System.Drawing.Size(226, 28);
            this._statementFormatLabel.TabIndex = 10;
            // 
            // _panelPrincipalClient
            // 
            this._panelPrincipalClient.AutoSize = true;
            this._panelPrincipalClient.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanelBillingandAR.SetColumnSpan(this._panelPrincipalClient, 2);
            this._panelPrincipalClient.Controls.Add(this._principalClientUnboundPanel);
            this._panelPrincipalClient.Controls.Add(this._principalClientSearchTextBox);
            this._panelPrincipalClient.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panelPrincipalClient.Location = new System.Drawing.Point(275, 56);
            this._panelPrincipalClient.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._panelPrincipalClient.Name = "_panelPrincipalClient";
            this._panelPrincipalClient.Size = new System.Drawing.Size(325, 28);
            this._panelPrincipalClient.TabIndex = 32;
            // 
            // _principalClientUnboundPanel
            // 
            this._principalClientUnboundPanel.Controls.Add(this._principalClientUnboundSearchTextBox);
            this._principalClientUnboundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._principalClientUnboundPanel.Location = new System.Drawing.Point(0, 0);
            this._principalClientUnboundPanel.Name = "_principalClientUnboundPanel";
            this._principalClientUnboundPanel.Size = new System.Drawing.Size(325, 28);
            this._principalClientUnboundPanel.TabIndex = 4;
            // 
            // _principalClientUnboundSearchTextBox
            // 
            this._principalClientUnboundSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._principalClientUnboundSearchTextBox.FilterActiveOnly = true;
            this._principalClientUnboundSearchTextBox.Location = new System.Drawing.Point(0, 0);
            this._principalClientUnboundSearchTextBox.MinimumSize = new System.Drawing.Size(30, 0);
            this._principalClientUnboundSearchTextBox.Name = "_principalClientUnboundSearchTextBox";
            this._principalClientUnboundSearchTextBox.ReadOnly = true;
            this._principalClientUnboundSearchTextBox.Size = new System.Drawing.Size(325, 21);
            this._principalClientUnboundSearchTextBox.TabIndex = 0;
            this._principalClientUnboundSearchTextBox.TabStop = false;
            // 
            // _principalClientSearchTextBox
            // 
            this._principalClientSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._principalClientSearchTextBox.FilterActiveOnly = true;
            this._principalClientSearchTextBox.Location = new System.Drawing.Point(0, 0);
            this._principalClientSearchTextBox.Name = "_principalClientSearchTextBox";
            this._principalClientSearchTextBox.Size = new System.Drawing.Size(325, 21);
            this._principalClientSearchTextBox.TabIndex = 3;
            // 
            // _arOptionsHeaderLabel
            // 
            this._arOptionsHeaderLabel.AutoSize = true;
            this._tableLayoutPanelBillingandAR.SetColumnSpan(this._arOptionsHeaderLabel, 6);
            this._arOptionsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._arOptionsHeaderLabel.Location = new System.Drawing.Point(11, 268);
            this._arOptionsHeaderLabel.MinimumSize = new System.Drawing.Size(0, 23);
            this._arOptionsHeaderLabel.Name = "_arOptionsHeaderLabel";
            this._arOptionsHeaderLabel.Size = new System.Drawing.Size(609, 28);
            this._arOptionsHeaderLabel.TabIndex = 0;
            // 
            // _billingInstructionsHeaderLabel
            // 
            this._billingInstructionsHeaderLabel.AutoSize = true;
            this._tableLayoutPanelBillingandAR.SetColumnSpan(this._billingInstructionsHeaderLabel, 6);
            this._billingInstructionsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billingInstructionsHeaderLabel.Location = new System.Drawing.Point(11, 140);
            this._billingInstructionsHeaderLabel.MinimumSize = new System.Drawing.Size(0, 23);
            this._billingInstructionsHeaderLabel.Name = "_billingInstructionsHeaderLabel";
            this._billingInstructionsHeaderLabel.Size = new System.Drawing.Size(609, 28);
            this._billingInstructionsHeaderLabel.TabIndex = 7;
            // 
            // _billingOptionsHeaderLabel
            // 
            this._billingOptionsHeaderLabel.AutoSize = true;
            this._tableLayoutPanelBillingandAR.SetColumnSpan(this._billingOptionsHeaderLabel, 6);
            this._billingOptionsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billingOptionsHeaderLabel.Location = new System.Drawing.Point(11, 0);
            this._billingOptionsHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 6);
            this._billingOptionsHeaderLabel.MinimumSize = new System.Drawing.Size(0, 23);
            this._billingOptionsHeaderLabel.Name = "_billingOptionsHeaderLabel";
            this._billingOptionsHeaderLabel.Size = new System.Drawing.Size(609, 23);
            this._billingOptionsHeaderLabel.TabIndex = 9;
            // 
            // _billingDeliverysHeaderLabel
            // 
            this._billingDeliverysHeaderLabel.AutoSize = true;
            this._tableLayoutPanelBillingandAR.SetColumnSpan(this._billingDeliverysHeaderLabel, 6);
            this._billingDeliverysHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billingDeliverysHeaderLabel.Location = new System.Drawing.Point(11, 380);
            this._billingDeliverysHeaderLabel.MinimumSize = new System.Drawing.Size(0, 23);
            this._billingDeliverysHeaderLabel.Name = "_billingDeliverysHeaderLabel";
            this._billingDeliverysHeaderLabel.Size = new System.Drawing.Size(609, 28);
            this._billingDeliverysHeaderLabel.TabIndex = 16;
            // 
            // _invoiceFormatPanel
            // 
            this._tableLayoutPanelBillingandAR.SetColumnSpan(this._invoiceFormatPanel, 2);
            this._invoiceFormatPanel.Controls.Add(this._invoiceFormatDropDownList);
            this._invoiceFormatPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._invoiceFormatPanel.Location = new System.Drawing.Point(275, 87);
            this._invoiceFormatPanel.Name = "_invoiceFormatPanel";
            this._invoiceFormatPanel.Size = new System.Drawing.Size(325, 22);
            this._invoiceFormatPanel.TabIndex = 33;
            // 
            // _invoiceFormatDropDownList
            // 
            this._invoiceFormatDropDownList.AllowPopupMenu = false;
            this._invoiceFormatDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            this._invoiceFormatDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._invoiceFormatDropDownList.Location = new System.Drawing.Point(0, 0);
            this._invoiceFormatDropDownList.MinimumSize = new System.Drawing.Size(30, 0);
            this._invoiceFormatDropDownList.Name = "_invoiceFormatDropDownList";
            this._invoiceFormatDropDownList.Size = new System.Drawing.Size(325, 22);
            this._invoiceFormatDropDownList.TabIndex = 4;
            this._invoiceFormatDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.InvoiceFormat_InitializeLayout);
            // 
            // _daysUntilInvoiceDuePanel
            // 
            this._tableLayoutPanelBillingandAR.SetColumnSpan(this._daysUntilInvoiceDuePanel, 2);
            this._daysUntilInvoiceDuePanel.Controls.Add(this._daysUntilInvoiceDueUltraCalculatorDropDown);
            this._daysUntilInvoiceDuePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._daysUntilInvoiceDuePanel.Location = new System.Drawing.Point(275, 115);
            this._daysUntilInvoiceDuePanel.Name = "_daysUntilInvoiceDuePanel";
            this._daysUntilInvoiceDuePanel.Size = new System.Drawing.Size(325, 22);
            this._daysUntilInvoiceDuePanel.TabIndex = 34;
            // 
            // _daysUntilInvoiceDueUltraCalculatorDropDown
            // 
            this._daysUntilInvoiceDueUltraCalculatorDropDown.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.TwoSeventyNineish;
            this._daysUntilInvoiceDueUltraCalculatorDropDown.DecimalDigits = new int?(0);
            this._daysUntilInvoiceDueUltraCalculatorDropDown.Dock = System.Windows.Forms.DockStyle.Fill;
            this._daysUntilInvoiceDueUltraCalculatorDropDown.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.None;
            this._daysUntilInvoiceDueUltraCalculatorDropDown.Location = new System.Drawing.Point(0, 0);
            this._daysUntilInvoiceDueUltraCalculatorDropDown.MinimumSize = new System.Drawing.Size(30, 0);
            this._daysUntilInvoiceDueUltraCalculatorDropDown.Name = "_daysUntilInvoiceDueUltraCalculatorDropDown";
            this._daysUntilInvoiceDueUltraCalculatorDropDown.Size = new System.Drawing.Size(325, 21);
            this._daysUntilInvoiceDueUltraCalculatorDropDown.TabIndex = 6;
            // 
            // _statementFormatPanel
            // 
            this._tableLayoutPanelBillingandAR.SetColumnSpan(this._statementFormatPanel, 2);
            this._statementFormatPanel.Controls.Add(this._statementFormatDropDownList);
            this._statementFormatPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._statementFormatPanel.Location = new System.Drawing.Point(275, 299);
            this._statementFormatPanel.Name = "_statementFormatPanel";
            this._statementFormatPanel.Size = new System.Drawing.Size(325, 22);
            this._statementFormatPanel.TabIndex = 35;
            // 
            // _statementFormatDropDownList
            // 
            this._statementFormatDropDownList.AllowPopupMenu = false;
            this._statementFormatDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            this._statementFormatDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._statementFormatDropDownList.Location = new System.Drawing.Point(0, 0);
            this._statementFormatDropDownList.MinimumSize = new System.Drawing.Size(30, 0);
            this._statementFormatDropDownList.Name = "_statementFormatDropDownList";
            this._statementFormatDropDownList.Size = new System.Drawing.Size(325, 22);
            this._statementFormatDropDownList.TabIndex = 11;
            this._statementFormatDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.StatementFormat_InitializeLayout);
            // 
            // _serviceChargePanel
            // 
            this._tableLayoutPanelBillingandAR.SetColumnSpan(this._serviceChargePanel, 2);
            this._serviceChargePanel.Controls.Add(this._serviceChargeDropDownList);
            this._serviceChargePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._serviceChargePanel.Location = new System.Drawing.Point(275, 327);
            this._serviceChargePanel.Name = "_serviceChargePanel";
            this._serviceChargePanel.Size = new System.Drawing.Size(325, 22);
            this._serviceChargePanel.TabIndex = 36;
            // 
            // _serviceChargeDropDownList
            // 
            this._serviceChargeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._serviceChargeDropDownList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._serviceChargeDropDownList.Location = new System.Drawing.Point(0, 0);
            this._serviceChargeDropDownList.MinimumSize = new System.Drawing.Size(30, 0);
            this._serviceChargeDropDownList.Name = "_serviceChargeDropDownList";
            this._serviceChargeDropDownList.Size = new System.Drawing.Size(325, 22);
            this._serviceChargeDropDownList.TabIndex = 13;
            // 
            // _billingEmailRecipientsPanel
            // 
            this._billingEmailRecipientsPanel.Controls.Add(this._billingEmailRecipientsUltraTextEditor);
            this._billingEmailRecipientsPanel.Location = new System.Drawing.Point(275, 411);
            this._billingEmailRecipientsPanel.Name = "_billingEmailRecipientsPanel";
            this._billingEmailRecipientsPanel.Size = new System.Drawing.Size(200, 22);
            this._billingEmailRecipientsPanel.TabIndex = 37;
            // 
            // _billingEmailRecipientsUltraTextEditor
            // 
            this._billingEmailRecipientsUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billingEmailRecipientsUltraTextEditor.Location = new System.Drawing.Point(0, 0);
            this._billingEmailRecipientsUltraTextEditor.MinimumSize = new System.Drawing.Size(30, 0);
            this._billingEmailRecipientsUltraTextEditor.Name = "_billingEmailRecipientsUltraTextEditor";
            this._billingEmailRecipientsUltraTextEditor.Size = new System.Drawing.Size(200, 21);
            this._billingEmailRecipientsUltraTextEditor.TabIndex = 18;
            this._billingEmailRecipientsUltraTextEditor.Validated += new System.EventHandler(this._billingEmailRecipientsUltraTextEditor_Validated);
            // 
            // _billToPrincipalPanel
            // 
            this._tableLayoutPanelBillingandAR.SetColumnSpan(this._billToPrincipalPanel, 4);
            this._billToPrincipalPanel.Controls.Add(this._billToPrincipalUltraCheckEditor);
            this._billToPrincipalPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billToPrincipalPanel.Location = new System.Drawing.Point(31, 31);
            this._billToPrincipalPanel.Name = "_billToPrincipalPanel";
            this._billToPrincipalPanel.Size = new System.Drawing.Size(569, 22);
            this._billToPrincipalPanel.TabIndex = 38;
            // 
            // _billToPrincipalUltraCheckEditor
            // 
            this._billToPrincipalUltraCheckEditor.AutoSize = true;
            this._billToPrincipalUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billToPrincipalUltraCheckEditor.Enabled = false;
            this._billToPrincipalUltraCheckEditor.Location = new System.Drawing.Point(0, 0);
            this._billToPrincipalUltraCheckEditor.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this._billToPrincipalUltraCheckEditor.MinimumSize = new System.Drawing.Size(0, 23);
            this._billToPrincipalUltraCheckEditor.Name = "_billToPrincipalUltraCheckEditor";
            this._billToPrincipalUltraCheckEditor.Size = new System.Drawing.Size(569, 23);
            this._billToPrincipalUltraCheckEditor.TabIndex = 1;
            this._billToPrincipalUltraCheckEditor.CheckedValueChanged += new System.EventHandler(this._billToPrincipalUltraCheckEditor_CheckedValueChanged);
            // 
            // _linksTabPage
            // 
            this._linksTabPage.Controls.Add(this._linksControl);
            this._linksTabPage.Location = new System.Drawing.Point(4, 22);
            this._linksTabPage.Name = "_linksTabPage";
            this._linksTabPage.Padding = new System.Windows.Forms.Padding(3);
            this._linksTabPage.Size = new System.Drawing.Size(357, 317);
            this._linksTabPage.TabIndex = 9;
            this._linksTabPage.UseVisualStyleBackColor = true;
            // 
            // _linksControl
            // 
            this._linksControl.AutoSize = true;
            this._linksControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._linksControl.Location = new System.Drawing.Point(3, 3);
            this._linksControl.Name = "_linksControl";
            this._linksControl.Size = new System.Drawing.Size(351, 311);
            this._linksControl.TabIndex = 0;
            // 
            // _customFieldsTabPage
            // 
            this._customFieldsTabPage.Controls.Add(this._customValueGrid);
            this._customFieldsTabPage.Location = new System.Drawing.Point(4, 22);
            this._customFieldsTabPage.Name = "_customFieldsTabPage";
            this._customFieldsTabPage.Size = new System.Drawing.Size(357, 317);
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
            this._customValueGrid.Size = new System.Drawing.Size(357, 317);
            this._customValueGrid.TabIndex = 2;
            // 
            // _memoTabPage
            // 
            this._memoTabPage.Controls.Add(this._memoPanel);
            this._memoTabPage.Location = new System.Drawing.Point(4, 22);
            this._memoTabPage.Name = "_memoTabPage";
            this._memoTabPage.Size = new System.Drawing.Size(357, 317);
            this._memoTabPage.TabIndex = 3;
            this._memoTabPage.UseVisualStyleBackColor = true;
            this._memoTabPage.VisibleChanged += new System.EventHandler(this._memoTabPage_VisibleChanged);
            // 
            // _memoPanel
            // 
            this._memoPanel.Controls.Add(this._datasharingPathPanel);
            this._memoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._memoPanel.Location = new System.Drawing.Point(0, 0);
            this._memoPanel.Name = "_memoPanel";
            this._memoPanel.Size = new System.Drawing.Size(357, 317);
            this._memoPanel.TabIndex = 2;
            // 
            // _datasharingPathPanel
            // 
            this._datasharingPathPanel.Controls.Add(this._datasharingPathGroupControl);
            this._datasharingPathPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._datasharingPathPanel.Location = new System.Drawing.Point(0, 0);
            this._datasharingPathPanel.Name = "_datasharingPathPanel";
            this._datasharingPathPanel.Size = new System.Drawing.Size(357, 32);
            this._datasharingPathPanel.TabIndex = 0;
            // 
            // _datasharingPathGroupControl
            // 
            this._datasharingPathGroupControl.AutoSize = true;
            this._datasharingPathGroupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._datasharingPathGroupControl.Location = new System.Drawing.Point(0, 0);
            this._datasharingPathGroupControl.Name = "_datasharingPathGroupControl";
            this._datasharingPathGroupControl.Size = new System.Drawing.Size(357, 32);
            this._datasharingPathGroupControl.TabIndex = 0;
            // 
            // _historyTabPage
            // 
            this._historyTabPage.Controls.Add(this._historyGridControl);
            this._historyTabPage.Location = new System.Drawing.Point(4, 22);
            this._historyTabPage.Name = "_historyTabPage";
            this._historyTabPage.Size = new System.Drawing.Size(357, 317);
            this._historyTabPage.TabIndex = 4;
            this._historyTabPage.UseVisualStyleBackColor = true;
            // 
            // _historyGridControl
            // 
            this._historyGridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._historyGridControl.Location = new System.Drawing.Point(0, 0);
            this._historyGridControl.Name = "_historyGridControl";
            this._historyGridControl.Size = new System.Drawing.Size(357, 317);
            this._historyGridControl.TabIndex = 2;
            // 
            // _memoUltraTextEditor
            // 
            this._memoUltraTextEditor.AcceptsReturn = true;
            this._memoUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._memoUltraTextEditor.Location = new System.Drawing.Point(16, 16);
            this._memoUltraTextEditor.Multiline = true;
            this._memoUltraTextEditor.Name = "_memoUltraTextEditor";
            this._memoUltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._memoUltraTextEditor.Size = new System.Drawing.Size(493, 82);
            this._memoUltraTextEditor.TabIndex = 1;
            // 
            // _clientErrorProvider
            // 
            this._clientErrorProvider.ContainerControl = this;
            this._clientErrorProvider.DataMember = "Client";
            // 
            // _editMultipleClientsLinkLabel
            // 
            this._editMultipleClientsLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._editMultipleClientsLinkLabel.AutoSize = true;
            this._editMultipleClientsLinkLabel.Location = new System.Drawing.Point(17, 9);
            this._editMultipleClientsLinkLabel.Name = "_editMultipleClientsLinkLabel";
            this._editMultipleClientsLinkLabel.Size = new System.Drawing.Size(0, 13);
            this._editMultipleClientsLinkLabel.TabIndex = 0;
            this._editMultipleClientsLinkLabel.TabStop = true;
            this._editMultipleClientsLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.EditMultipleClientsLinkLabel_LinkClicked);
            // 
            // ClientSetupControl
            // 
            this.LoadOnActivate = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Name = "ClientSetupControl";
            this.Size = new System.Drawing.Size(880, 664);
            this._listPanel.ResumeLayout(false);
            this._listBorderPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            this._searchResultsPanel.ResumeLayout(false);
            this._detailPanel.ResumeLayout(false);
            this._detailBorderPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailItemPanel.ResumeLayout(false);
            this._detailBottomPanel.ResumeLayout(false);
            this._detailBottomPanel.PerformLayout();
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this._mainPanel.ResumeLayout(false);
            this._topPanel.ResumeLayout(false);
            this._topPanel.PerformLayout();
            this._clientTabControl.ResumeLayout(false);
            this._mainTabPage.ResumeLayout(false);
            this._mainTabScrollbarPanel.ResumeLayout(false);
            this._mainTabScrollbarPanel.PerformLayout();
            this._tableLayoutPanelMaintab.ResumeLayout(false);
            this._tableLayoutPanelMaintab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._industryCodeEntry)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._arLimitDropDownCalculator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._associateSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._referralTypeDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._entityDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._wonReasonDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._lostReasonDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._managerSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._wonDateDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._lostToDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fyeUltraComboEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._wipLimitDropDownCalculator)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._partnerSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._leftDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._einSsnFormattedTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._officeSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._startDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._sortUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._name2UltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._spouseDateOfBirthCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._name1UltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._individualDateOfBirthCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._spouseFirstUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._individualFirstUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._spouseSsnFormattedTextBox)).EndInit();
            this._refferedByPanel.ResumeLayout(false);
            this._refferedByPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._referredByStaffSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._referredByReferralSourceDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._referredByContactSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._referredByClientSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._classDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._statusDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._individualLastUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._spouseLastUltraTextEditor)).EndInit();
            this._contactInfoTabPage.ResumeLayout(false);
            this._engagementsTabPage.ResumeLayout(false);
            this._projectTabPage.ResumeLayout(false);
            this._projectPanel.ResumeLayout(false);
            this._projectPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._projectGrid)).EndInit();
            this._openProjectsOnlyFlowLayoutPanel.ResumeLayout(false);
            this._openProjectsOnlyFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._openProjectOnlyCheckBox)).EndInit();
            this._projectButtonPanel.ResumeLayout(false);
            this._projectButtonPanel.PerformLayout();
            this._billingTabPage.ResumeLayout(false);
            this._billingTabPage.PerformLayout();
            this._tableLayoutPanelBillingandAR.ResumeLayout(false);
            this._tableLayoutPanelBillingandAR.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._billingInstructionsUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._assessServiceChargeUltraCheckEditor)).EndInit();
            this._panelPrincipalClient.ResumeLayout(false);
            this._panelPrincipalClient.PerformLayout();
            this._principalClientUnboundPanel.ResumeLayout(false);
            this._principalClientUnboundPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._principalClientUnboundSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._principalClientSearchTextBox)).EndInit();
            this._invoiceFormatPanel.ResumeLayout(false);
            this._invoiceFormatPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._invoiceFormatDropDownList)).EndInit();
            this._daysUntilInvoiceDuePanel.ResumeLayout(false);
            this._daysUntilInvoiceDuePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._daysUntilInvoiceDueUltraCalculatorDropDown)).EndInit();
            this._statementFormatPanel.ResumeLayout(false);
            this._statementFormatPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._statementFormatDropDownList)).EndInit();
            this._serviceChargePanel.ResumeLayout(false);
            this._serviceChargePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._serviceChargeDropDownList)).EndInit();
            this._billingEmailRecipientsPanel.ResumeLayout(false);
            this._billingEmailRecipientsPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._billingEmailRecipientsUltraTextEditor)).EndInit();
            this._billToPrincipalPanel.ResumeLayout(false);
            this._billToPrincipalPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._billToPrincipalUltraCheckEditor)).EndInit();
            this._linksTabPage.ResumeLayout(false);
            this._linksTabPage.PerformLayout();
            this._customFieldsTabPage.ResumeLayout(false);
            this._memoTabPage.ResumeLayout(false);
            this._memoPanel.ResumeLayout(false);
            this._datasharingPathPanel.ResumeLayout(false);
            this._datasharingPathPanel.PerformLayout();
            this._historyTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._memoUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._clientErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
