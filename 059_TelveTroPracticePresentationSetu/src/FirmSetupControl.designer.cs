using TelveTro.Common.CustomFieldview;
using TelveTro.Common.Controls;

namespace TelveTro.Practice.Presentation.Setup
{
    partial class FirmSetupControl
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            this._firmInfoHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._name2Label = new TelveTro.Common.Controls.CaptionLabel();
            this._identificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._name1Label = new TelveTro.Common.Controls.CaptionLabel();
            this._fedTaxIdLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._arTermsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._dunningMessage5Label = new TelveTro.Common.Controls.CaptionLabel();
            this._creditCardUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._dunningMessage4Label = new TelveTro.Common.Controls.CaptionLabel();
            this._achUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._dunningMessage3Label = new TelveTro.Common.Controls.CaptionLabel();
            this._onlineBillPayEnabledUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._dunningMessage2Label = new TelveTro.Common.Controls.CaptionLabel();
            this._assessServiceChargeUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._dunningMessage1Label = new TelveTro.Common.Controls.CaptionLabel();
            this._statementEmailLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._dunningMessagesLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._daysUntilInvoiceDueUltraLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._invoiceEmailLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._statementFormatLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._enableInvoiceReferenceNumberUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._invoiceFormatLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._name2UltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._name1UltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._firmTabControl = new System.Windows.Forms.TabControl();
            this._mainTabPage = new System.Windows.Forms.TabPage();
            this._mainTabTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._currencyDecimlDigitsUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._currencyDecimalDigitsCaptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._currencySymbolUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._currencySymbolCaptionLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._fedTaxIdFormattedTextBox = new TelveTro.Practice.Controls.MaskedIdentificationNumberFormattedTextBox();
            this._currencyCaptionHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._contactInfoTabPage = new System.Windows.Forms.TabPage();
            this._contactSetupControl = new ContactSetupControl();
            this._preferencesTabPage = new System.Windows.Forms.TabPage();
            this._preferencesTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._clientDashboardLayoutSearchTextBox = new TelveTro.Practice.Controls.Grid.DashboardLayoutSearchTextBox();
            this._userPreferencesContainerPanel = new System.Windows.Forms.Panel();
            this._userPreferencesUltraButton = new Infragistics.Win.Misc.UltraButton();
            this._userPreferenceLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._firmDashboardLayoutSearchTextBox = new TelveTro.Practice.Controls.Grid.DashboardLayoutSearchTextBox();
            this._staffDashboardLayoutSearchTextBox = new TelveTro.Practice.Controls.Grid.DashboardLayoutSearchTextBox();
            this._createPortalForNewStaffUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._clientDashboardLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._homeDashboardLayoutSearchTextBox = new TelveTro.Practice.Controls.Grid.DashboardLayoutSearchTextBox();
            this._staffDashboardLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._staffSetupOptionsHeaderLabel = new TelveTro.Common.Controls.HeaderLabel();
            this._firmDashboardLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._selectDefaultLayoutLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._homeDashboardLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._createPortalForNewProspectUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._createPortalForNewClientUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._clientSetupOptionsHeaderLabel = new TelveTro.Common.Controls.HeaderLabel();
            this._createFileCabinetUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._fileCabinetDrawerControl = new TelveTro.Practice.Controls.FileCabinetDataLocationControl();
            this._fileCabinetDataLocationLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._contactSetupOptionsHeaderLabel = new TelveTro.Common.Controls.HeaderLabel();
            this._phonenumberFormatLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._phonenumberFormatDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._topPreferenceTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._requireProjectEntryHeaderLabel = new TelveTro.Common.Controls.HeaderLabel();
            this._approvalProcessHeaderLabel = new TelveTro.Common.Controls.HeaderLabel();
            this._requiredSheetApprovalExpenseUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._requiredBillingApprovalUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._requiredReceiptApprovalUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._securityOptionsHeaderLabel = new TelveTro.Common.Controls.HeaderLabel();
            this._enableSecurityUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._rememberLogonAllowedUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._integrationOptionsHeaderLabel = new TelveTro.Common.Controls.HeaderLabel();
            this._integrationAllowedUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._requireProjectEntryUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._billingARTabPage = new System.Windows.Forms.TabPage();
            this._billingAndARTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._arTermsUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._statementEmailUltraButton = new Infragistics.Win.Misc.UltraButton();
            this._serviceChargeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._invoiceEmailUltraButton = new Infragistics.Win.Misc.UltraButton();
            this._defaultInvoiceReferenceNumberUltraButton = new Infragistics.Win.Misc.UltraButton();
            this._statementFormatDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._dunningMessage5UltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._dunningMessage4UltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._dunningMessage3UltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._dunningMessage2UltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._dunningMessage1UltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._billingOptionsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._arOptionsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._invoiceFormatDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._daysUntilInvoiceDueUltraCalculatorDropDown = new TelveTro.Practice.Controls.DropDownCalculator();
            this._relieveNonBillableWipUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._securePayRequiredLinkLabel = new System.Windows.Forms.LinkLabel();
            this._setupCSPaymentAccountLinkLabel = new System.Windows.Forms.LinkLabel();
            this._separateZeroNumberUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._digitaUsingContinuousSupplyUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._benefitsTabPage = new System.Windows.Forms.TabPage();
            this._benefitHolidaysPanel = new System.Windows.Forms.Panel();
            this._benefitGridPanel = new System.Windows.Forms.Panel();
            this._holidaysGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._holidaysContextMenu = new System.Windows.Forms.ContextMenu();
            this._deleteMenuItem = new System.Windows.Forms.MenuItem();
            this._benefitHolidayLabelPanel = new System.Windows.Forms.Panel();
            this._enterHolidaysLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._currentYearUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._holidayHeaderLabel = new TelveTro.Common.Controls.HeaderLabel();
            this._benefitCompTimePanel = new System.Windows.Forms.Panel();
            this._allowanceControl = new TelveTro.Practice.Presentation.Setup.AllowanceCarryoverControl();
            this._compTimeBasedOnTimeOfYearFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._placeHolderLabel = new System.Windows.Forms.Label();
            this._allowanceFactorSpecifiedRadioButton = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._allowanceFactorSpecifiedUltraButton = new Infragistics.Win.Misc.UltraButton();
            this._compTimeAllowanceFactorFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._allowanceFactorLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._allowanceFactorFixedRadioButton = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._allowanceFactorDropDownCalculator = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._hoursLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._compTimeActiveCheckEditorContainerPanel = new System.Windows.Forms.Panel();
            this._compTimeActiveCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._compTimeHeaderLabel = new TelveTro.Common.Controls.HeaderLabel();
            this._benefitYearPanel = new System.Windows.Forms.Panel();
            this._benefitYearFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._benefitsTrackedFromLabel = new System.Windows.Forms.Label();
            this._benefitYearBeginDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._benefitsTrackedEndLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._benefitYearEndDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._newBenefitYearButton = new System.Windows.Forms.Button();
            this._benefitTableLayoutPanel = new TelveTro.Common.Controls.HeaderLabel();
            this._termTabPage = new System.Windows.Forms.TabPage();
            this._termAccessGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._eventTab = new System.Windows.Forms.TabPage();
            this._monitoredEventSetupControl = new MonitoredEventSetupControl();
            this._firmLogoPictureBox = new System.Windows.Forms.PictureBox();
            this._headerLabel = new System.Windows.Forms.Label();
            this._firmErrorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this._officeErrorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this._listPanel.SuspendLayout();
            this._listBorderPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            this._searchResultsPanel.SuspendLayout();
            this._detailPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailItemPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this._mainPanel.SuspendLayout();
            this._topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._creditCardUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._achUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._onlineBillPayEnabledUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._assessServiceChargeUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._enableInvoiceReferenceNumberUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._name2UltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._name1UltraTextEditor)).BeginInit();
            this._firmTabControl.SuspendLayout();
            this._mainTabPage.SuspendLayout();
            this._mainTabTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._currencyDecimlDigitsUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._currencySymbolUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fedTaxIdFormattedTextBox)).BeginInit();
            this._contactInfoTabPage.SuspendLayout();
            this._preferencesTabPage.SuspendLayout();
            this._preferencesTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._clientDashboardLayoutSearchTextBox)).BeginInit();
            this._userPreferencesContainerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._firmDashboardLayoutSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffDashboardLayoutSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._createPortalForNewStaffUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._homeDashboardLayoutSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._createPortalForNewProspectUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._createPortalForNewClientUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._createFileCabinetUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._phonenumberFormatDropDownList)).BeginInit();
            this._topPreferenceTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._requiredSheetApprovalExpenseUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._requiredBillingApprovalUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._requiredReceiptApprovalUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._enableSecurityUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._rememberLogonAllowedUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._integrationAllowedUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._requireProjectEntryUltraCheckEditor)).BeginInit();
            this._billingARTabPage.SuspendLayout();
            this._billingAndARTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._arTermsUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._serviceChargeDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._statementFormatDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dunningMessage5UltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dunningMessage4UltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dunningMessage3UltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dunningMessage2UltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dunningMessage1UltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._invoiceFormatDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._daysUntilInvoiceDueUltraCalculatorDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._relieveNonBillableWipUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._separateZeroNumberUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._digitaUsingContinuousSupplyUltraCheckEditor)).BeginInit();
            this._benefitsTabPage.SuspendLayout();
            this._benefitHolidaysPanel.SuspendLayout();
            this._benefitGridPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._holidaysGrid)).BeginInit();
            this._benefitHolidayLabelPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._currentYearUltraCheckEditor)).BeginInit();
            this._benefitCompTimePanel.SuspendLayout();
            this._compTimeBasedOnTimeOfYearFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._allowanceFactorSpecifiedRadioButton)).BeginInit();
            this._compTimeAllowanceFactorFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._allowanceFactorFixedRadioButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._allowanceFactorDropDownCalculator)).BeginInit();
            this._compTimeActiveCheckEditorContainerPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._compTimeActiveCheckEditor)).BeginInit();
            this._benefitYearPanel.SuspendLayout();
            this._benefitYearFlowLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._benefitYearBeginDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._benefitYearEndDropDownCalendar)).BeginInit();
            this._termTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._termAccessGrid)).BeginInit();
            this._eventTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._firmLogoPictureBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._firmErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._officeErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _viewDockTextLabel
            // 
            this._viewDockTextLabel.Size = new System.Drawing.Size(753, 26);
            // 
            // _searchFilterView
            // 
            this._searchFilterView.AutoSize = false;
            this._searchFilterView.Size = new System.Drawing.Size(819, 0);
            // 
            // _listPanel
            // 
            this._listPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(250)))), ((int)(((byte)(251)))));
            this._listPanel.Size = new System.Drawing.Size(211, 516);
            this._listPanel.Visible = false;
            // 
            // _listBorderPanel
            // 
            this._listBorderPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this._listBorderPanel.Size = new System.Drawing.Size(211, 485);
            // 
            // _listCenterPanel
            // 
            this._listCenterPanel.BackColor = System.Drawing.SystemColors.Control;
            this._listCenterPanel.Size = new System.Drawing.Size(209, 483);
            // 
            // _searchResultsPanel
            // 
            this._searchResultsPanel.Size = new System.Drawing.Size(209, 483);
            // 
            // _searchResultsView
            // 
            this._searchResultsView.Size = new System.Drawing.Size(209, 483);
            // 
            // _detailPanel
            // 
            this._detailPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(250)))), ((int)(((byte)(251)))));
            this._detailPanel.Margin = new System.Windows.Forms.Padding(4);
            this._detailPanel.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this._detailPanel.Size = new System.Drawing.Size(537, 516);
            // 
            // _detailBorderPanel
            // 
            this._detailBorderPanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this._detailBorderPanel.Margin = new System.Windows.Forms.Padding(4);
            this._detailBorderPanel.Size = new System.Drawing.Size(533, 485);
            // 
            // _detailCenterPanel
            // 
            this._detailCenterPanel.BackColor = System.Drawing.SystemColors.Control;
            this._detailCenterPanel.Margin = new System.Windows.Forms.Padding(4);
            this._detailCenterPanel.Padding = new System.Windows.Forms.Padding(3, 3, 1, 2);
            this._detailCenterPanel.Size = new System.Drawing.Size(531, 483);
            // 
            // _detailItemPanel
            // 
            this._detailItemPanel.BackColor = System.Drawing.SystemColors.Control;
            this._detailItemPanel.Controls.Add(this._firmTabControl);
            this._detailItemPanel.Size = new System.Drawing.Size(527, 478);
            // 
            // _detailBottomPanel
            // 
            this._detailBottomPanel.Location = new System.Drawing.Point(0, 485);
            this._detailBottomPanel.Margin = new System.Windows.Forms.Padding(2);
            this._detailBottomPanel.Size = new System.Drawing.Size(533, 31);
            // 
            // _splitContainer
            // 
            this._splitContainer.Size = new System.Drawing.Size(753, 516);
            this._splitContainer.SplitterWidth = 5;
            // 
            // _mainPanel
            // 
            this._mainPanel.Location = new System.Drawing.Point(0, 60);
            this._mainPanel.Margin = new System.Windows.Forms.Padding(4);
            this._mainPanel.Size = new System.Drawing.Size(753, 516);
            // 
            // _topPanel
            // 
            this._topPanel.Margin = new System.Windows.Forms.Padding(4);
            this._topPanel.MinimumSize = new System.Drawing.Size(0, 60);
            this._topPanel.Size = new System.Drawing.Size(753, 60);
            // 
            // _firmInfoHeaderLabel
            // 
            this._firmInfoHeaderLabel.AutoSize = true;
            this._mainTabTableLayoutPanel.SetColumnSpan(this._firmInfoHeaderLabel, 5);
            this._firmInfoHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._firmInfoHeaderLabel.Location = new System.Drawing.Point(9, 90);
            this._firmInfoHeaderLabel.Name = "_firmInfoHeaderLabel";
            this._firmInfoHeaderLabel.Size = new System.Drawing.Size(507, 28);
            this._firmInfoHeaderLabel.TabIndex = 15;
            // 
            // _name2Label
            // 
            this._name2Label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._name2Label.AutoSize = true;
            this._name2Label.Location = new System.Drawing.Point(17, 62);
            this._name2Label.Name = "_name2Label";
            this._name2Label.Size = new System.Drawing.Size(180, 28);
            this._name2Label.TabIndex = 2;
            // 
            // _identificationHeaderLabel
            // 
            this._identificationHeaderLabel.AutoSize = true;
            this._mainTabTableLayoutPanel.SetColumnSpan(this._identificationHeaderLabel, 5);
            this._identificationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._identificationHeaderLabel.Location = new System.Drawing.Point(9, 6);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new System.Drawing.Size(507, 28);
            this._identificationHeaderLabel.TabIndex = 7;
            // 
            // _name1Label
            // 
            this._name1Label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._name1Label.AutoSize = true;
            this._name1Label.Location = new System.Drawing.Point(17, 34);
            this._name1Label.Name = "_name1Label";
            this._name1Label.Size = new System.Drawing.Size(180, 28);
            this._name1Label.TabIndex = 0;
            // 
            // _fedTaxIdLabel
            // 
            this._fedTaxIdLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._fedTaxIdLabel.AutoSize = true;
            this._fedTaxIdLabel.Location = new System.Drawing.Point(17, 118);
            this._fedTaxIdLabel.Name = "_fedTaxIdLabel";
            this._fedTaxIdLabel.Size = new System.Drawing.Size(180, 28);
            this._fedTaxIdLabel.TabIndex = 11;
            // 
            // _arTermsLabel
            // 
            this._arTermsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._arTermsLabel.AutoSize = true;
            this._arTermsLabel.Location = new System.Drawing.Point(17, 389);
            this._arTermsLabel.Name = "_arTermsLabel";
            this._arTermsLabel.Size = new System.Drawing.Size(279, 20);
            this._arTermsLabel.TabIndex = 33;
            // 
            // _dunningMessage5Label
            // 
            this._dunningMessage5Label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._dunningMessage5Label.AutoSize = true;
            this._dunningMessage5Label.Location = new System.Drawing.Point(17, 359);
            this._dunningMessage5Label.Name = "_dunningMessage5Label";
            this._dunningMessage5Label.Size = new System.Drawing.Size(279, 25);
            this._dunningMessage5Label.TabIndex = 31;
            // 
            // _creditCardUltraCheckEditor
            // 
            this._creditCardUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._creditCardUltraCheckEditor.AutoSize = true;
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._creditCardUltraCheckEditor, 2);
            this._creditCardUltraCheckEditor.Location = new System.Drawing.Point(419, 178);
            this._creditCardUltraCheckEditor.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this._creditCardUltraCheckEditor.Name = "_creditCardUltraCheckEditor";
            this._creditCardUltraCheckEditor.Size = new System.Drawing.Size(333, 19);
            this._creditCardUltraCheckEditor.TabIndex = 21;
            // 
            // _dunningMessage4Label
            // 
            this._dunningMessage4Label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._dunningMessage4Label.AutoSize = true;
            this._dunningMessage4Label.Location = new System.Drawing.Point(17, 334);
            this._dunningMessage4Label.Name = "_dunningMessage4Label";
            this._dunningMessage4Label.Size = new System.Drawing.Size(279, 25);
            this._dunningMessage4Label.TabIndex = 29;
            // 
            // _achUltraCheckEditor
            // 
            this._achUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._achUltraCheckEditor.AutoSize = true;
            this._achUltraCheckEditor.Location = new System.Drawing.Point(419, 153);
            this._achUltraCheckEditor.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this._achUltraCheckEditor.Name = "_achUltraCheckEditor";
            this._achUltraCheckEditor.Size = new System.Drawing.Size(220, 19);
            this._achUltraCheckEditor.TabIndex = 19;
            // 
            // _dunningMessage3Label
            // 
            this._dunningMessage3Label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._dunningMessage3Label.AutoSize = true;
            this._dunningMessage3Label.Location = new System.Drawing.Point(17, 309);
            this._dunningMessage3Label.Name = "_dunningMessage3Label";
            this._dunningMessage3Label.Size = new System.Drawing.Size(279, 25);
            this._dunningMessage3Label.TabIndex = 27;
            // 
            // _onlineBillPayEnabledUltraCheckEditor
            // 
            this._onlineBillPayEnabledUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._onlineBillPayEnabledUltraCheckEditor.AutoSize = true;
            this._onlineBillPayEnabledUltraCheckEditor.Location = new System.Drawing.Point(419, 85);
            this._onlineBillPayEnabledUltraCheckEditor.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this._onlineBillPayEnabledUltraCheckEditor.Name = "_onlineBillPayEnabledUltraCheckEditor";
            this._onlineBillPayEnabledUltraCheckEditor.Size = new System.Drawing.Size(220, 19);
            this._onlineBillPayEnabledUltraCheckEditor.TabIndex = 11;
            // 
            // _dunningMessage2Label
            // 
            this._dunningMessage2Label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._dunningMessage2Label.AutoSize = true;
            this._dunningMessage2Label.Location = new System.Drawing.Point(17, 284);
            this._dunningMessage2Label.Name = "_dunningMessage2Label";
            this._dunningMessage2Label.Size = new System.Drawing.Size(279, 25);
            this._dunningMessage2Label.TabIndex = 25;
            // 
            // _assessServiceChargeUltraCheckEditor
            // 
            this._assessServiceChargeUltraCheckEditor.AddColon = true;
            this._assessServiceChargeUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._assessServiceChargeUltraCheckEditor.AutoSize = true;
            this._assessServiceChargeUltraCheckEditor.Location = new System.Drawing.Point(20, 203);
            this._assessServiceChargeUltraCheckEditor.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this._assessServiceChargeUltraCheckEditor.Name = "_assessServiceChargeUltraCheckEditor";
            this._assessServiceChargeUltraCheckEditor.Size = new System.Drawing.Size(276, 20);
            this._assessServiceChargeUltraCheckEditor.TabIndex = 17;
            // 
            // _dunningMessage1Label
            // 
            this._dunningMessage1Label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._dunningMessage1Label.AutoSize = true;
            this._dunningMessage1Label.Location = new System.Drawing.Point(17, 259);
            this._dunningMessage1Label.Name = "_dunningMessage1Label";
            this._dunningMessage1Label.Size = new System.Drawing.Size(279, 25);
            this._dunningMessage1Label.TabIndex = 23;
            // 
            // _statementEmailLabel
            // 
            this._statementEmailLabel.AddColon = false;
            this._statementEmailLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._statementEmailLabel.AutoSize = true;
            this._statementEmailLabel.Location = new System.Drawing.Point(17, 175);
            this._statementEmailLabel.Name = "_statementEmailLabel";
            this._statementEmailLabel.Size = new System.Drawing.Size(279, 25);
            this._statementEmailLabel.TabIndex = 14;
            // 
            // _dunningMessagesLabel
            // 
            this._dunningMessagesLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._dunningMessagesLabel.AutoSize = true;
            this._dunningMessagesLabel.Location = new System.Drawing.Point(17, 239);
            this._dunningMessagesLabel.Name = "_dunningMessagesLabel";
            this._dunningMessagesLabel.Size = new System.Drawing.Size(279, 20);
            this._dunningMessagesLabel.TabIndex = 22;
            // 
            // _daysUntilInvoiceDueUltraLabel
            // 
            this._daysUntilInvoiceDueUltraLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._daysUntilInvoiceDueUltraLabel.AutoSize = true;
            this._daysUntilInvoiceDueUltraLabel.Location = new System.Drawing.Point(17, 57);
            this._daysUntilInvoiceDueUltraLabel.Name = "_daysUntilInvoiceDueUltraLabel";
            this._daysUntilInvoiceDueUltraLabel.Size = new System.Drawing.Size(279, 25);
            this._daysUntilInvoiceDueUltraLabel.TabIndex = 3;
            // 
            // _invoiceEmailLabel
            // 
            this._invoiceEmailLabel.AddColon = false;
            this._invoiceEmailLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._invoiceEmailLabel.AutoSize = true;
            this._invoiceEmailLabel.Location = new System.Drawing.Point(17, 107);
            this._invoiceEmailLabel.Name = "_invoiceEmailLabel";
            this._invoiceEmailLabel.Size = new System.Drawing.Size(279, 25);
            this._invoiceEmailLabel.TabIndex = 7;
            // 
            // _statementFormatLabel
            // 
            this._statementFormatLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._statementFormatLabel.AutoSize = true;
            this._statementFormatLabel.Location = new System.Drawing.Point(17, 150);
            this._statementFormatLabel.Name = "_statementFormatLabel";
            this._statementFormatLabel.Size = new System.Drawing.Size(279, 25);
            this._statementFormatLabel.TabIndex = 13;
            // 
            // _enableInvoiceReferenceNumberUltraCheckEditor
            // 
            this._enableInvoiceReferenceNumberUltraCheckEditor.AddColon = true;
            this._enableInvoiceReferenceNumberUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._enableInvoiceReferenceNumberUltraCheckEditor.AutoSize = true;
            this._enableInvoiceReferenceNumberUltraCheckEditor.Location = new System.Drawing.Point(20, 85);
            this._enableInvoiceReferenceNumberUltraCheckEditor.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this._enableInvoiceReferenceNumberUltraCheckEditor.Name = "_enableInvoiceReferenceNumberUltraCheckEditor";
            this._enableInvoiceReferenceNumberUltraCheckEditor.Size = new System.Drawing.Size(276, 19);
            this._enableInvoiceReferenceNumberUltraCheckEditor.TabIndex = 5;
            this._enableInvoiceReferenceNumberUltraCheckEditor.CheckedChanged += new System.EventHandler(this._enableInvoiceReferenceNumberUltraCheckEditor_CheckedChanged);
            // 
            // _invoiceFormatLabel
            // 
            this._invoiceFormatLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._invoiceFormatLabel.AutoSize = true;
            this._invoiceFormatLabel.Location = new System.Drawing.Point(17, 32);
            this._invoiceFormatLabel.Name = "_invoiceFormatLabel";
            this._invoiceFormatLabel.Size = new System.Drawing.Size(279, 25);
            this._invoiceFormatLabel.TabIndex = 1;
            // 
            // _name2UltraTextEditor
            // 
            this._name2UltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._mainTabTableLayoutPanel.SetColumnSpan(this._name2UltraTextEditor, 2);
            this._name2UltraTextEditor.Location = new System.Drawing.Point(203, 65);
            this._name2UltraTextEditor.Name = "_name2UltraTextEditor";
            this._name2UltraTextEditor.Size = new System.Drawing.Size(300, 21);
            this._name2UltraTextEditor.TabIndex = 3;
            this._name2UltraTextEditor.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // _name1UltraTextEditor
            // 
            this._name1UltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._mainTabTableLayoutPanel.SetColumnSpan(this._name1UltraTextEditor, 2);
            this._name1UltraTextEditor.Location = new System.Drawing.Point(203, 37);
            this._name1UltraTextEditor.Name = "_name1UltraTextEditor";
            this._name1UltraTextEditor.Size = new System.Drawing.Size(300, 21);
            this._name1UltraTextEditor.TabIndex = 1;
            this._name1UltraTextEditor.ValueChanged += new System.EventHandler(this.HeaderChanged);
            // 
            // _firmTabControl
            // 
            this._firmTabControl.Controls.Add(this._mainTabPage);
            this._firmTabControl.Controls.Add(this._contactInfoTabPage);
            this._firmTabControl.Controls.Add(this._preferencesTabPage);
            this._firmTabControl.Controls.Add(this._billingARTabPage);
            this._firmTabControl.Controls.Add(this._benefitsTabPage);
            this._firmTabControl.Controls.Add(this._termTabPage);
            this._firmTabControl.Controls.Add(this._eventTab);
            this._firmTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._firmTabControl.Location = new System.Drawing.Point(0, 0);
            this._firmTabControl.Margin = new System.Windows.Forms.Padding(0);
            this._firmTabControl.Name = "_firmTabControl";
            this._firmTabControl.SelectedIndex = 0;
            this._firmTabControl.Size = new System.Drawing.Size(527, 478);
            this._firmTabControl.TabIndex = 14;
            this._firmTabControl.SelectedIndexChanged += new System.EventHandler(this._firmTabControl_SelectedIndexChanged);
            // 
            // _mainTabPage
            // 
            this._mainTabPage.Controls.Add(this._mainTabTableLayoutPanel);
            this._mainTabPage.Location = new System.Drawing.Point(4, 22);
            this._mainTabPage.Name = "_mainTabPage";
            this._mainTabPage.Size = new System.Drawing.Size(519, 452);
            this._mainTabPage.TabIndex = 0;
            // 
            // _mainTabTableLayoutPanel
            // 
            this._mainTabTableLayoutPanel.ColumnCount = 5;
            this._mainTabTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._mainTabTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._mainTabTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._mainTabTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._mainTabTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 13F));
            this._mainTabTableLayoutPanel.Controls.Add(this._currencyDecimlDigitsUltraTextEditor, 2, 7);
            this._mainTabTableLayoutPanel.Controls.Add(this._currencyDecimalDigitsCaptionLabel, 1, 7);
            this._mainTabTableLayoutPanel.Controls.Add(this._currencySymbolUltraTextEditor, 2, 6);
            this._mainTabTableLayoutPanel.Controls.Add(this._currencySymbolCaptionLabel, 1, 6);
            this._mainTabTableLayoutPanel.Controls.Add(this._fedTaxIdFormattedTextBox, 2, 4);
            this._mainTabTableLayoutPanel.Controls.Add(this._firmInfoHeaderLabel, 0, 3);
            this._mainTabTableLayoutPanel.Controls.Add(this._name2UltraTextEditor, 2, 2);
            this._mainTabTableLayoutPanel.Controls.Add(this._name2Label, 1, 2);
            this._mainTabTableLayoutPanel.Controls.Add(this._name1UltraTextEditor, 2, 1);
            this._mainTabTableLayoutPanel.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this._mainTabTableLayoutPanel.Controls.Add(this._name1Label, 1, 1);
            this._mainTabTableLayoutPanel.Controls.Add(this._fedTaxIdLabel, 1, 4);
            this._mainTabTableLayoutPanel.Controls.Add(this._currencyCaptionHeaderLabel, 0, 5);
            this._mainTabTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._mainTabTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._mainTabTableLayoutPanel.Margin = new System.Windows.Forms.Padding(2);
            this._mainTabTableLayoutPanel.Name = "_mainTabTableLayoutPanel";
            this._mainTabTableLayoutPanel.Padding = new System.Windows.Forms.Padding(6, 6, 0, 0);
            this._mainTabTableLayoutPanel.RowCount = 9;
            this._mainTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._mainTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._mainTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._mainTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._mainTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._mainTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._mainTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._mainTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._mainTabTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._mainTabTableLayoutPanel.Size = new System.Drawing.Size(519, 452);
            this._mainTabTableLayoutPanel.TabIndex = 0;
            // 
            // _currencyDecimlDigitsUltraTextEditor
            // 
            this._currencyDecimlDigitsUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            appearance1.TextHAlignAsString = "Right";
            this._currencyDecimlDigitsUltraTextEditor.Appearance = appearance1;
            this._currencyDecimlDigitsUltraTextEditor.Location = new System.Drawing.Point(203, 205);
            this._currencyDecimlDigitsUltraTextEditor.MinimumSize = new System.Drawing.Size(42, 21);
            this._currencyDecimlDigitsUltraTextEditor.Name = "_currencyDecimlDigitsUltraTextEditor";
            this._currencyDecimlDigitsUltraTextEditor.Size = new System.Drawing.Size(42, 21);
            this._currencyDecimlDigitsUltraTextEditor.TabIndex = 17;
            this._currencyDecimlDigitsUltraTextEditor.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // _currencyDecimalDigitsCaptionLabel
            // 
            this._currencyDecimalDigitsCaptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._currencyDecimalDigitsCaptionLabel.AutoSize = true;
            this._currencyDecimalDigitsCaptionLabel.Location = new System.Drawing.Point(17, 202);
            this._currencyDecimalDigitsCaptionLabel.Name = "_currencyDecimalDigitsCaptionLabel";
            this._currencyDecimalDigitsCaptionLabel.Size = new System.Drawing.Size(180, 28);
            this._currencyDecimalDigitsCaptionLabel.TabIndex = 16;
            // 
            // _currencySymbolUltraTextEditor
            // 
            this._currencySymbolUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            appearance2.TextHAlignAsString = "Right";
            this._currencySymbolUltraTextEditor.Appearance = appearance2;
            this._currencySymbolUltraTextEditor.Location = new System.Drawing.Point(203, 177);
            this._currencySymbolUltraTextEditor.MinimumSize = new System.Drawing.Size(42, 21);
            this._currencySymbolUltraTextEditor.Name = "_currencySymbolUltraTextEditor";
            this._currencySymbolUltraTextEditor.Size = new System.Drawing.Size(42, 21);
            this._currencySymbolUltraTextEditor.TabIndex = 15;
            this._currencySymbolUltraTextEditor.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // _currencySymbolCaptionLabel
            // 
            this._currencySymbolCaptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._currencySymbolCaptionLabel.AutoSize = true;
            this._currencySymbolCaptionLabel.Location = new System.Drawing.Point(17, 174);
            this._currencySymbolCaptionLabel.Name = "_currencySymbolCaptionLabel";
            this._currencySymbolCaptionLabel.Size = new System.Drawing.Size(180, 28);
            this._currencySymbolCaptionLabel.TabIndex = 14;
            // 
            // _fedTaxIdFormattedTextBox
            // 
            this._fedTaxIdFormattedTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._fedTaxIdFormattedTextBox.Format = TelveTro.Common.FormatType.Ssn;
            this._fedTaxIdFormattedTextBox.Location = new System.Drawing.Point(203, 121);
            this._fedTaxIdFormattedTextBox.Name = "_fedTaxIdFormattedTextBox";
            this._fedTaxIdFormattedTextBox.Size = new System.Drawing.Size(147, 21);
            this._fedTaxIdFormattedTextBox.TabIndex = 12;
            this._fedTaxIdFormattedTextBox.TextChanged += new System.EventHandler(this.Control_ValueChanged);
            // 
            // _currencyCaptionHeaderLabel
            // 
            this._currencyCaptionHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._currencyCaptionHeaderLabel.AutoSize = true;
            this._mainTabTableLayoutPanel.SetColumnSpan(this._currencyCaptionHeaderLabel, 5);
            this._currencyCaptionHeaderLabel.Location = new System.Drawing.Point(9, 146);
            this._currencyCaptionHeaderLabel.Name = "_currencyCaptionHeaderLabel";
            this._currencyCaptionHeaderLabel.Size = new System.Drawing.Size(507, 28);
            this._currencyCaptionHeaderLabel.TabIndex = 13;
            // 
            // _contactInfoTabPage
            // 
            this._contactInfoTabPage.Controls.Add(this._contactSetupControl);
            this._contactInfoTabPage.Location = new System.Drawing.Point(4, 22);
            this._contactInfoTabPage.Name = "_contactInfoTabPage";
            this._contactInfoTabPage.Size = new System.Drawing.Size(519, 452);
            this._contactInfoTabPage.TabIndex = 7;
            // 
            // _contactSetupControl
            // 
            this._contactSetupControl.AutoScrollMargin = new System.Drawing.Size(20, 20);
            this._contactSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._contactSetupControl.Enabled = true;
            this._contactSetupControl.Location = new System.Drawing.Point(0, 0);
            this._contactSetupControl.Margin = new System.Windows.Forms.Padding(0, 2, 2, 2);
            this._contactSetupControl.Name = "_contactSetupControl";
            this._contactSetupControl.Padding = new System.Windows.Forms.Padding(5, 10, 0, 0);
            this._contactSetupControl.Size = new System.Drawing.Size(519, 452);
            this._contactSetupControl.TabIndex = 1;
            this._contactSetupControl.ReloadData += new System.EventHandler(this.ContactSetupControl_ReloadData);
            // 
            // _preferencesTabPage
            // 
            this._preferencesTabPage.Controls.Add(this._preferencesTableLayoutPanel);
            this._preferencesTabPage.Controls.Add(this._topPreferenceTableLayoutPanel);
            this._preferencesTabPage.Location = new System.Drawing.Point(4, 22);
            this._preferencesTabPage.Name = "_preferencesTabPage";
            this._preferencesTabPage.Size = new System.Drawing.Size(359, 318);
            this._preferencesTabPage.TabIndex = 3;
            // 
            // _preferencesTableLayoutPanel
            // 
            this._preferencesTableLayoutPanel.ColumnCount = 5;
            this._preferencesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._preferencesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._preferencesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 250F));
            this._preferencesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._preferencesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._preferencesTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._preferencesTableLayoutPanel.Controls.Add(this._clientDashboardLayoutSearchTextBox, 2, 13);
            this._preferencesTableLayoutPanel.Controls.Add(this._userPreferencesContainerPanel, 1, 14);
            this._preferencesTableLayoutPanel.Controls.Add(this._firmDashboardLayoutSearchTextBox, 2, 11);
            this._preferencesTableLayoutPanel.Controls.Add(this._staffDashboardLayoutSearchTextBox, 2, 12);
            this._preferencesTableLayoutPanel.Controls.Add(this._createPortalForNewStaffUltraCheckEditor, 1, 8);
            this._preferencesTableLayoutPanel.Controls.Add(this._clientDashboardLabel, 1, 13);
            this._preferencesTableLayoutPanel.Controls.Add(this._homeDashboardLayoutSearchTextBox, 2, 10);
            this._preferencesTableLayoutPanel.Controls.Add(this._staffDashboardLabel, 1, 12);
            this._preferencesTableLayoutPanel.Controls.Add(this._staffSetupOptionsHeaderLabel, 0, 7);
            this._preferencesTableLayoutPanel.Controls.Add(this._firmDashboardLabel, 1, 11);
            this._preferencesTableLayoutPanel.Controls.Add(this._selectDefaultLayoutLabel, 1, 9);
            this._preferencesTableLayoutPanel.Controls.Add(this._homeDashboardLabel, 1, 10);
            this._preferencesTableLayoutPanel.Controls.Add(this._createPortalForNewProspectUltraCheckEditor, 1, 4);
            this._preferencesTableLayoutPanel.Controls.Add(this._createPortalForNewClientUltraCheckEditor, 1, 3);
            this._preferencesTableLayoutPanel.Controls.Add(this._clientSetupOptionsHeaderLabel, 0, 2);
            this._preferencesTableLayoutPanel.Controls.Add(this._createFileCabinetUltraCheckEditor, 1, 5);
            this._preferencesTableLayoutPanel.Controls.Add(this._fileCabinetDrawerControl, 2, 6);
            this._preferencesTableLayoutPanel.Controls.Add(this._fileCabinetDataLocationLabel, 1, 6);
            this._preferencesTableLayoutPanel.Controls.Add(this._contactSetupOptionsHeaderLabel, 0, 0);
            this._preferencesTableLayoutPanel.Controls.Add(this._phonenumberFormatLabel, 1, 1);
            this._preferencesTableLayoutPanel.Controls.Add(this._phonenumberFormatDropDownList, 2, 1);
            this._preferencesTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._preferencesTableLayoutPanel.Location = new System.Drawing.Point(0, 162);
            this._preferencesTableLayoutPanel.Margin = new System.Windows.Forms.Padding(2);
            this._preferencesTableLayoutPanel.Name = "_preferencesTableLayoutPanel";
            this._preferencesTableLayoutPanel.Padding = new System.Windows.Forms.Padding(6, 6, 0, 0);
            this._preferencesTableLayoutPanel.RowCount = 16;
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._preferencesTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._preferencesTableLayoutPanel.Size = new System.Drawing.Size(359, 156);
            this._preferencesTableLayoutPanel.TabIndex = 2;
            // 
            // _clientDashboardLayoutSearchTextBox
            // 
            this._clientDashboardLayoutSearchTextBox.AllowAdd = false;
            this._clientDashboardLayoutSearchTextBox.AllowDelete = false;
            this._clientDashboardLayoutSearchTextBox.AllowEdit = false;
            this._clientDashboardLayoutSearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._clientDashboardLayoutSearchTextBox.Location = new System.Drawing.Point(200, 340);
            this._clientDashboardLayoutSearchTextBox.MinimumSize = new System.Drawing.Size(195, 21);
            this._clientDashboardLayoutSearchTextBox.Name = "_clientDashboardLayoutSearchTextBox";
            this._clientDashboardLayoutSearchTextBox.Size = new System.Drawing.Size(244, 21);
            this._clientDashboardLayoutSearchTextBox.TabIndex = 24;
            this._clientDashboardLayoutSearchTextBox.UseDescriptionForDisplayMember = true;
            this._clientDashboardLayoutSearchTextBox.Validating += new System.ComponentModel.CancelEventHandler(this._clientDashboardLayoutSearchTextBox_Validating);
            // 
            // _userPreferencesContainerPanel
            // 
            this._preferencesTableLayoutPanel.SetColumnSpan(this._userPreferencesContainerPanel, 2);
            this._userPreferencesContainerPanel.Controls.Add(this._userPreferencesUltraButton);
            this._userPreferencesContainerPanel.Controls.Add(this._userPreferenceLabel);
            this._userPreferencesContainerPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._userPreferencesContainerPanel.Location = new System.Drawing.Point(14, 363);
            this._userPreferencesContainerPanel.Margin = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this._userPreferencesContainerPanel.Name = "_userPreferencesContainerPanel";
            this._userPreferencesContainerPanel.Size = new System.Drawing.Size(431, 26);
            this._userPreferencesContainerPanel.TabIndex = 25;
            // 
            // _userPreferencesUltraButton
            // 
            appearance4.ImageHAlign = Infragistics.Win.HAlign.Center;
            this._userPreferencesUltraButton.Appearance = appearance4;
            this._userPreferencesUltraButton.Dock = System.Windows.Forms.DockStyle.Right;
            this._userPreferencesUltraButton.Location = new System.Drawing.Point(409, 0);
            this._userPreferencesUltraButton.MaximumSize = new System.Drawing.Size(0, 22);
            this._userPreferencesUltraButton.MinimumSize = new System.Drawing.Size(22, 22);
            this._userPreferencesUltraButton.Name = "_userPreferencesUltraButton";
            this._userPreferencesUltraButton.Size = new System.Drawing.Size(22, 22);
            this._userPreferencesUltraButton.TabIndex = 27;
            this._userPreferencesUltraButton.Click += new System.EventHandler(this._userPreferencesUltraButton_Click);
            // 
            // _userPreferenceLabel
            // 
            this._userPreferenceLabel.AddColon = false;
            this._userPreferenceLabel.AutoSize = true;
            this._userPreferenceLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this._userPreferenceLabel.Location = new System.Drawing.Point(0, 0);
            this._userPreferenceLabel.Name = "_userPreferenceLabel";
            this._userPreferenceLabel.Size = new System.Drawing.Size(111, 13);
            this._userPreferenceLabel.TabIndex = 26;
            // 
            // _firmDashboardLayoutSearchTextBox
            // 
            this._firmDashboardLayoutSearchTextBox.AllowAdd = false;
            this._firmDashboardLayoutSearchTextBox.AllowDelete = false;
            this._firmDashboardLayoutSearchTextBox.AllowEdit = false;
            this._firmDashboardLayoutSearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._firmDashboardLayoutSearchTextBox.Location = new System.Drawing.Point(200, 288);
            this._firmDashboardLayoutSearchTextBox.MinimumSize = new System.Drawing.Size(195, 21);
            this._firmDashboardLayoutSearchTextBox.Name = "_firmDashboardLayoutSearchTextBox";
            this._firmDashboardLayoutSearchTextBox.Size = new System.Drawing.Size(244, 21);
            this._firmDashboardLayoutSearchTextBox.TabIndex = 20;
            this._firmDashboardLayoutSearchTextBox.UseDescriptionForDisplayMember = true;
            this._firmDashboardLayoutSearchTextBox.Validating += new System.ComponentModel.CancelEventHandler(this._firmDashboardLayoutSearchTextBox_Validating);
            // 
            // _staffDashboardLayoutSearchTextBox
            // 
            this._staffDashboardLayoutSearchTextBox.AllowAdd = false;
            this._staffDashboardLayoutSearchTextBox.AllowDelete = false;
            this._staffDashboardLayoutSearchTextBox.AllowEdit = false;
            this._staffDashboardLayoutSearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._staffDashboardLayoutSearchTextBox.Location = new System.Drawing.Point(200, 314);
            this._staffDashboardLayoutSearchTextBox.MinimumSize = new System.Drawing.Size(195, 21);
            this._staffDashboardLayoutSearchTextBox.Name = "_staffDashboardLayoutSearchTextBox";
            this._staffDashboardLayoutSearchTextBox.Size = new System.Drawing.Size(244, 21);
            this._staffDashboardLayoutSearchTextBox.TabIndex = 22;
            this._staffDashboardLayoutSearchTextBox.UseDescriptionForDisplayMember = true;
            this._staffDashboardLayoutSearchTextBox.Validating += new System.ComponentModel.CancelEventHandler(this._staffDashboardLayoutSearchTextBox_Validating);
            // 
            // _createPortalForNewStaffUltraCheckEditor
            // 
            this._createPortalForNewStaffUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._createPortalForNewStaffUltraCheckEditor.AutoSize = true;
            this._preferencesTableLayoutPanel.SetColumnSpan(this._createPortalForNewStaffUltraCheckEditor, 4);
            this._createPortalForNewStaffUltraCheckEditor.Location = new System.Drawing.Point(17, 217);
            this._createPortalForNewStaffUltraCheckEditor.Name = "_createPortalForNewStaffUltraCheckEditor";
            this._createPortalForNewStaffUltraCheckEditor.Size = new System.Drawing.Size(14, 13);
            this._createPortalForNewStaffUltraCheckEditor.TabIndex = 15;
            // 
            // _clientDashboardLabel
            // 
            this._clientDashboardLabel.AutoSize = true;
            this._clientDashboardLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._clientDashboardLabel.Location = new System.Drawing.Point(17, 337);
            this._clientDashboardLabel.Name = "_clientDashboardLabel";
            this._clientDashboardLabel.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this._clientDashboardLabel.Size = new System.Drawing.Size(177, 26);
            this._clientDashboardLabel.TabIndex = 23;
            // 
            // _homeDashboardLayoutSearchTextBox
            // 
            this._homeDashboardLayoutSearchTextBox.AllowAdd = false;
            this._homeDashboardLayoutSearchTextBox.AllowDelete = false;
            this._homeDashboardLayoutSearchTextBox.AllowEdit = false;
            this._homeDashboardLayoutSearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._homeDashboardLayoutSearchTextBox.Location = new System.Drawing.Point(200, 262);
            this._homeDashboardLayoutSearchTextBox.MinimumSize = new System.Drawing.Size(195, 21);
            this._homeDashboardLayoutSearchTextBox.Name = "_homeDashboardLayoutSearchTextBox";
            this._homeDashboardLayoutSearchTextBox.Size = new System.Drawing.Size(244, 21);
            this._homeDashboardLayoutSearchTextBox.TabIndex = 18;
            this._homeDashboardLayoutSearchTextBox.UseDescriptionForDisplayMember = true;
            this._homeDashboardLayoutSearchTextBox.Validating += new System.ComponentModel.CancelEventHandler(this._homeDashboardLayoutSearchTextBox_Validating);
            // 
            // _staffDashboardLabel
            // 
            this._staffDashboardLabel.AutoSize = true;
            this._staffDashboardLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._staffDashboardLabel.Location = new System.Drawing.Point(17, 311);
            this._staffDashboardLabel.Name = "_staffDashboardLabel";
            this._staffDashboardLabel.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this._staffDashboardLabel.Size = new System.Drawing.Size(177, 26);
            this._staffDashboardLabel.TabIndex = 21;
            // 
            // _staffSetupOptionsHeaderLabel
            // 
            this._staffSetupOptionsHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._staffSetupOptionsHeaderLabel.AutoSize = true;
            this._preferencesTableLayoutPanel.SetColumnSpan(this._staffSetupOptionsHeaderLabel, 5);
            this._staffSetupOptionsHeaderLabel.Location = new System.Drawing.Point(9, 188);
            this._staffSetupOptionsHeaderLabel.Name = "_staffSetupOptionsHeaderLabel";
            this._staffSetupOptionsHeaderLabel.Size = new System.Drawing.Size(347, 26);
            this._staffSetupOptionsHeaderLabel.TabIndex = 0;
            this._staffSetupOptionsHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _firmDashboardLabel
            // 
            this._firmDashboardLabel.AutoSize = true;
            this._firmDashboardLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._firmDashboardLabel.Location = new System.Drawing.Point(17, 285);
            this._firmDashboardLabel.Name = "_firmDashboardLabel";
            this._firmDashboardLabel.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this._firmDashboardLabel.Size = new System.Drawing.Size(177, 26);
            this._firmDashboardLabel.TabIndex = 19;
            // 
            // _selectDefaultLayoutLabel
            // 
            this._selectDefaultLayoutLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._selectDefaultLayoutLabel.AutoSize = true;
            this._preferencesTableLayoutPanel.SetColumnSpan(this._selectDefaultLayoutLabel, 4);
            this._selectDefaultLayoutLabel.Location = new System.Drawing.Point(17, 233);
            this._selectDefaultLayoutLabel.Name = "_selectDefaultLayoutLabel";
            this._selectDefaultLayoutLabel.Size = new System.Drawing.Size(339, 26);
            this._selectDefaultLayoutLabel.TabIndex = 16;
            // 
            // _homeDashboardLabel
            // 
            this._homeDashboardLabel.AutoSize = true;
            this._homeDashboardLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._homeDashboardLabel.Location = new System.Drawing.Point(17, 259);
            this._homeDashboardLabel.Name = "_homeDashboardLabel";
            this._homeDashboardLabel.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this._homeDashboardLabel.Size = new System.Drawing.Size(177, 26);
            this._homeDashboardLabel.TabIndex = 17;
            // 
            // _createPortalForNewProspectUltraCheckEditor
            // 
            this._createPortalForNewProspectUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._createPortalForNewProspectUltraCheckEditor.AutoSize = true;
            this._preferencesTableLayoutPanel.SetColumnSpan(this._createPortalForNewProspectUltraCheckEditor, 4);
            this._createPortalForNewProspectUltraCheckEditor.Location = new System.Drawing.Point(17, 113);
            this._createPortalForNewProspectUltraCheckEditor.Name = "_createPortalForNewProspectUltraCheckEditor";
            this._createPortalForNewProspectUltraCheckEditor.Size = new System.Drawing.Size(14, 20);
            this._createPortalForNewProspectUltraCheckEditor.TabIndex = 11;
            // 
            // _createPortalForNewClientUltraCheckEditor
            // 
            this._createPortalForNewClientUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._createPortalForNewClientUltraCheckEditor.AutoSize = true;
            this._preferencesTableLayoutPanel.SetColumnSpan(this._createPortalForNewClientUltraCheckEditor, 4);
            this._createPortalForNewClientUltraCheckEditor.Location = new System.Drawing.Point(17, 87);
            this._createPortalForNewClientUltraCheckEditor.Name = "_createPortalForNewClientUltraCheckEditor";
            this._createPortalForNewClientUltraCheckEditor.Size = new System.Drawing.Size(14, 20);
            this._createPortalForNewClientUltraCheckEditor.TabIndex = 10;
            // 
            // _clientSetupOptionsHeaderLabel
            // 
            this._clientSetupOptionsHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._clientSetupOptionsHeaderLabel.AutoSize = true;
            this._preferencesTableLayoutPanel.SetColumnSpan(this._clientSetupOptionsHeaderLabel, 5);
            this._clientSetupOptionsHeaderLabel.Location = new System.Drawing.Point(9, 58);
            this._clientSetupOptionsHeaderLabel.Name = "_clientSetupOptionsHeaderLabel";
            this._clientSetupOptionsHeaderLabel.Size = new System.Drawing.Size(347, 26);
            this._clientSetupOptionsHeaderLabel.TabIndex = 0;
            this._clientSetupOptionsHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _createFileCabinetUltraCheckEditor
            // 
            this._createFileCabinetUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._createFileCabinetUltraCheckEditor.AutoSize = true;
            this._preferencesTableLayoutPanel.SetColumnSpan(this._createFileCabinetUltraCheckEditor, 4);
            this._createFileCabinetUltraCheckEditor.Location = new System.Drawing.Point(17, 139);
            this._createFileCabinetUltraCheckEditor.Name = "_createFileCabinetUltraCheckEditor";
            this._createFileCabinetUltraCheckEditor.Size = new System.Drawing.Size(14, 20);
            this._createFileCabinetUltraCheckEditor.TabIndex = 12;
            // 
            // _fileCabinetDrawerControl
            // 
            this._fileCabinetDrawerControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileCabinetDrawerControl.LabelVisible = false;
            this._fileCabinetDrawerControl.Location = new System.Drawing.Point(197, 162);
            this._fileCabinetDrawerControl.Margin = new System.Windows.Forms.Padding(0);
            this._fileCabinetDrawerControl.Name = "_fileCabinetDrawerControl";
            this._fileCabinetDrawerControl.Size = new System.Drawing.Size(250, 26);
            this._fileCabinetDrawerControl.TabIndex = 14;
            // 
            // _fileCabinetDataLocationLabel
            // 
            this._fileCabinetDataLocationLabel.AutoSize = true;
            this._fileCabinetDataLocationLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._fileCabinetDataLocationLabel.Location = new System.Drawing.Point(17, 162);
            this._fileCabinetDataLocationLabel.Name = "_fileCabinetDataLocationLabel";
            this._fileCabinetDataLocationLabel.Padding = new System.Windows.Forms.Padding(25, 0, 0, 0);
            this._fileCabinetDataLocationLabel.Size = new System.Drawing.Size(177, 26);
            this._fileCabinetDataLocationLabel.TabIndex = 13;
            // 
            // _contactSetupOptionsHeaderLabel
            // 
            this._contactSetupOptionsHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._contactSetupOptionsHeaderLabel.AutoSize = true;
            this._preferencesTableLayoutPanel.SetColumnSpan(this._contactSetupOptionsHeaderLabel, 5);
            this._contactSetupOptionsHeaderLabel.Location = new System.Drawing.Point(9, 6);
            this._contactSetupOptionsHeaderLabel.Name = "_contactSetupOptionsHeaderLabel";
            this._contactSetupOptionsHeaderLabel.Size = new System.Drawing.Size(347, 26);
            this._contactSetupOptionsHeaderLabel.TabIndex = 0;
            this._contactSetupOptionsHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _phonenumberFormatLabel
            // 
            this._phonenumberFormatLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._phonenumberFormatLabel.AutoSize = true;
            this._phonenumberFormatLabel.Location = new System.Drawing.Point(17, 32);
            this._phonenumberFormatLabel.Name = "_phonenumberFormatLabel";
            this._phonenumberFormatLabel.Size = new System.Drawing.Size(177, 26);
            this._phonenumberFormatLabel.TabIndex = 8;
            // 
            // _phonenumberFormatDropDownList
            // 
            this._phonenumberFormatDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._phonenumberFormatDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._phonenumberFormatDropDownList.Location = new System.Drawing.Point(200, 35);
            this._phonenumberFormatDropDownList.MaxLength = 30;
            this._phonenumberFormatDropDownList.MinimumSize = new System.Drawing.Size(195, 21);
            this._phonenumberFormatDropDownList.Name = "_phonenumberFormatDropDownList";
            this._phonenumberFormatDropDownList.Size = new System.Drawing.Size(244, 22);
            this._phonenumberFormatDropDownList.TabIndex = 9;
            this._phonenumberFormatDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.PhoneNumberFormat_InitializeLayout);
            // 
            // _topPreferenceTableLayoutPanel
            // 
            this._topPreferenceTableLayoutPanel.AutoSize = true;
            this._topPreferenceTableLayoutPanel.ColumnCount = 8;
            this._topPreferenceTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._topPreferenceTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._topPreferenceTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._topPreferenceTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._topPreferenceTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._topPreferenceTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._topPreferenceTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._topPreferenceTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._topPreferenceTableLayoutPanel.Controls.Add(this._requireProjectEntryHeaderLabel, 4, 4);
            this._topPreferenceTableLayoutPanel.Controls.Add(this._approvalProcessHeaderLabel, 0, 0);
            this._topPreferenceTableLayoutPanel.Controls.Add(this._requiredSheetApprovalExpenseUltraCheckEditor, 1, 1);
            this._topPreferenceTableLayoutPanel.Controls.Add(this._requiredBillingApprovalUltraCheckEditor, 1, 2);
            this._topPreferenceTableLayoutPanel.Controls.Add(this._requiredReceiptApprovalUltraCheckEditor, 1, 3);
            this._topPreferenceTableLayoutPanel.Controls.Add(this._securityOptionsHeaderLabel, 4, 0);
            this._topPreferenceTableLayoutPanel.Controls.Add(this._enableSecurityUltraCheckEditor, 5, 1);
            this._topPreferenceTableLayoutPanel.Controls.Add(this._rememberLogonAllowedUltraCheckEditor, 5, 2);
            this._topPreferenceTableLayoutPanel.Controls.Add(this._integrationOptionsHeaderLabel, 0, 4);
            this._topPreferenceTableLayoutPanel.Controls.Add(this._integrationAllowedUltraCheckEditor, 1, 5);
            this._topPreferenceTableLayoutPanel.Controls.Add(this._requireProjectEntryUltraCheckEditor, 5, 5);
            this._topPreferenceTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._topPreferenceTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._topPreferenceTableLayoutPanel.Name = "_topPreferenceTableLayoutPanel";
            this._topPreferenceTableLayoutPanel.Padding = new System.Windows.Forms.Padding(6, 6, 0, 0);
            this._topPreferenceTableLayoutPanel.RowCount = 6;
            this._topPreferenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._topPreferenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._topPreferenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._topPreferenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._topPreferenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._topPreferenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._topPreferenceTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._topPreferenceTableLayoutPanel.Size = new System.Drawing.Size(359, 162);
            this._topPreferenceTableLayoutPanel.TabIndex = 1;
            // 
            // _requireProjectEntryHeaderLabel
            // 
            this._requireProjectEntryHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._requireProjectEntryHeaderLabel.AutoSize = true;
            this._topPreferenceTableLayoutPanel.SetColumnSpan(this._requireProjectEntryHeaderLabel, 4);
            this._requireProjectEntryHeaderLabel.Location = new System.Drawing.Point(185, 110);
            this._requireProjectEntryHeaderLabel.Name = "_requireProjectEntryHeaderLabel";
            this._requireProjectEntryHeaderLabel.Size = new System.Drawing.Size(171, 26);
            this._requireProjectEntryHeaderLabel.TabIndex = 0;
            this._requireProjectEntryHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _approvalProcessHeaderLabel
            // 
            this._approvalProcessHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._approvalProcessHeaderLabel.AutoSize = true;
            this._topPreferenceTableLayoutPanel.SetColumnSpan(this._approvalProcessHeaderLabel, 4);
            this._approvalProcessHeaderLabel.Location = new System.Drawing.Point(9, 6);
            this._approvalProcessHeaderLabel.Name = "_approvalProcessHeaderLabel";
            this._approvalProcessHeaderLabel.Size = new System.Drawing.Size(170, 26);
            this._approvalProcessHeaderLabel.TabIndex = 0;
            this._approvalProcessHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _requiredSheetApprovalExpenseUltraCheckEditor
            // 
            this._requiredSheetApprovalExpenseUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._requiredSheetApprovalExpenseUltraCheckEditor.AutoSize = true;
            this._topPreferenceTableLayoutPanel.SetColumnSpan(this._requiredSheetApprovalExpenseUltraCheckEditor, 2);
            this._requiredSheetApprovalExpenseUltraCheckEditor.Location = new System.Drawing.Point(17, 35);
            this._requiredSheetApprovalExpenseUltraCheckEditor.Name = "_requiredSheetApprovalExpenseUltraCheckEditor";
            this._requiredSheetApprovalExpenseUltraCheckEditor.Size = new System.Drawing.Size(14, 20);
            this._requiredSheetApprovalExpenseUltraCheckEditor.TabIndex = 1;
            // 
            // _requiredBillingApprovalUltraCheckEditor
            // 
            this._requiredBillingApprovalUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._requiredBillingApprovalUltraCheckEditor.AutoSize = true;
            this._topPreferenceTableLayoutPanel.SetColumnSpan(this._requiredBillingApprovalUltraCheckEditor, 2);
            this._requiredBillingApprovalUltraCheckEditor.Location = new System.Drawing.Point(17, 61);
            this._requiredBillingApprovalUltraCheckEditor.Name = "_requiredBillingApprovalUltraCheckEditor";
            this._requiredBillingApprovalUltraCheckEditor.Size = new System.Drawing.Size(14, 20);
            this._requiredBillingApprovalUltraCheckEditor.TabIndex = 2;
            // 
            // _requiredReceiptApprovalUltraCheckEditor
            // 
            this._requiredReceiptApprovalUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._requiredReceiptApprovalUltraCheckEditor.AutoSize = true;
            this._topPreferenceTableLayoutPanel.SetColumnSpan(this._requiredReceiptApprovalUltraCheckEditor, 2);
            this._requiredReceiptApprovalUltraCheckEditor.Location = new System.Drawing.Point(17, 87);
            this._requiredReceiptApprovalUltraCheckEditor.Name = "_requiredReceiptApprovalUltraCheckEditor";
            this._requiredReceiptApprovalUltraCheckEditor.Size = new System.Drawing.Size(14, 20);
            this._requiredReceiptApprovalUltraCheckEditor.TabIndex = 3;
            // 
            // _securityOptionsHeaderLabel
            // 
            this._securityOptionsHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._securityOptionsHeaderLabel.AutoSize = true;
            this._topPreferenceTableLayoutPanel.SetColumnSpan(this._securityOptionsHeaderLabel, 4);
            this._securityOptionsHeaderLabel.Location = new System.Drawing.Point(185, 6);
            this._securityOptionsHeaderLabel.Name = "_securityOptionsHeaderLabel";
            this._securityOptionsHeaderLabel.Size = new System.Drawing.Size(171, 26);
            this._securityOptionsHeaderLabel.TabIndex = 0;
            this._securityOptionsHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _enableSecurityUltraCheckEditor
            // 
            this._enableSecurityUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._enableSecurityUltraCheckEditor.AutoSize = true;
            this._topPreferenceTableLayoutPanel.SetColumnSpan(this._enableSecurityUltraCheckEditor, 2);
            this._enableSecurityUltraCheckEditor.Location = new System.Drawing.Point(193, 35);
            this._enableSecurityUltraCheckEditor.Name = "_enableSecurityUltraCheckEditor";
            this._enableSecurityUltraCheckEditor.Size = new System.Drawing.Size(14, 20);
            this._enableSecurityUltraCheckEditor.TabIndex = 4;
            // 
            // _rememberLogonAllowedUltraCheckEditor
            // 
            this._rememberLogonAllowedUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._rememberLogonAllowedUltraCheckEditor.AutoSize = true;
            this._topPreferenceTableLayoutPanel.SetColumnSpan(this._rememberLogonAllowedUltraCheckEditor, 2);
            this._rememberLogonAllowedUltraCheckEditor.Location = new System.Drawing.Point(193, 61);
            this._rememberLogonAllowedUltraCheckEditor.Name = "_rememberLogonAllowedUltraCheckEditor";
            this._rememberLogonAllowedUltraCheckEditor.Size = new System.Drawing.Size(14, 20);
            this._rememberLogonAllowedUltraCheckEditor.TabIndex = 5;
            // 
            // _integrationOptionsHeaderLabel
            // 
            this._integrationOptionsHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._integrationOptionsHeaderLabel.AutoSize = true;
            this._topPreferenceTableLayoutPanel.SetColumnSpan(this._integrationOptionsHeaderLabel, 4);
            this._integrationOptionsHeaderLabel.Location = new System.Drawing.Point(9, 110);
            this._integrationOptionsHeaderLabel.Name = "_integrationOptionsHeaderLabel";
            this._integrationOptionsHeaderLabel.Size = new System.Drawing.Size(170, 26);
            this._integrationOptionsHeaderLabel.TabIndex = 3;
            this._integrationOptionsHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _integrationAllowedUltraCheckEditor
            // 
            this._integrationAllowedUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._integrationAllowedUltraCheckEditor.AutoSize = true;
            this._topPreferenceTableLayoutPanel.SetColumnSpan(this._integrationAllowedUltraCheckEditor, 2);
            this._integrationAllowedUltraCheckEditor.Location = new System.Drawing.Point(17, 139);
            this._integrationAllowedUltraCheckEditor.Name = "_integrationAllowedUltraCheckEditor";
            this._integrationAllowedUltraCheckEditor.Size = new System.Drawing.Size(14, 20);
            this._integrationAllowedUltraCheckEditor.TabIndex = 6;
            this._integrationAllowedUltraCheckEditor.CheckedChanged += new System.EventHandler(this.IntegrationAllowedUltraCheckEditor_CheckedChanged);
            // 
            // _requireProjectEntryUltraCheckEditor
            // 
            this._requireProjectEntryUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._requireProjectEntryUltraCheckEditor.AutoSize = true;
            this._topPreferenceTableLayoutPanel.SetColumnSpan(this._requireProjectEntryUltraCheckEditor, 2);
            this._requireProjectEntryUltraCheckEditor.Location = new System.Drawing.Point(193, 139);
            this._requireProjectEntryUltraCheckEditor.Name = "_requireProjectEntryUltraCheckEditor";
            this._requireProjectEntryUltraCheckEditor.Size = new System.Drawing.Size(150, 20);
            this._requireProjectEntryUltraCheckEditor.TabIndex = 7;
            // 
            // _billingARTabPage
            // 
            this._billingARTabPage.Controls.Add(this._billingAndARTableLayoutPanel);
            this._billingARTabPage.Location = new System.Drawing.Point(4, 22);
            this._billingARTabPage.Name = "_billingARTabPage";
            this._billingARTabPage.Size = new System.Drawing.Size(359, 318);
            this._billingARTabPage.TabIndex = 4;
            // 
            // _billingAndARTableLayoutPanel
            // 
            this._billingAndARTableLayoutPanel.ColumnCount = 8;
            this._billingAndARTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._billingAndARTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._billingAndARTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 74F));
            this._billingAndARTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._billingAndARTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._billingAndARTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._billingAndARTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._billingAndARTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._billingAndARTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._billingAndARTableLayoutPanel.Controls.Add(this._arTermsUltraTextEditor, 1, 19);
            this._billingAndARTableLayoutPanel.Controls.Add(this._arTermsLabel, 1, 18);
            this._billingAndARTableLayoutPanel.Controls.Add(this._dunningMessage5Label, 1, 16);
            this._billingAndARTableLayoutPanel.Controls.Add(this._dunningMessage4Label, 1, 15);
            this._billingAndARTableLayoutPanel.Controls.Add(this._dunningMessage3Label, 1, 14);
            this._billingAndARTableLayoutPanel.Controls.Add(this._statementEmailUltraButton, 2, 7);
            this._billingAndARTableLayoutPanel.Controls.Add(this._dunningMessage2Label, 1, 13);
            this._billingAndARTableLayoutPanel.Controls.Add(this._serviceChargeDropDownList, 2, 8);
            this._billingAndARTableLayoutPanel.Controls.Add(this._assessServiceChargeUltraCheckEditor, 1, 8);
            this._billingAndARTableLayoutPanel.Controls.Add(this._dunningMessage1Label, 1, 12);
            this._billingAndARTableLayoutPanel.Controls.Add(this._statementEmailLabel, 1, 7);
            this._billingAndARTableLayoutPanel.Controls.Add(this._dunningMessagesLabel, 1, 11);
            this._billingAndARTableLayoutPanel.Controls.Add(this._invoiceEmailUltraButton, 2, 4);
            this._billingAndARTableLayoutPanel.Controls.Add(this._defaultInvoiceReferenceNumberUltraButton, 2, 3);
            this._billingAndARTableLayoutPanel.Controls.Add(this._invoiceEmailLabel, 1, 4);
            this._billingAndARTableLayoutPanel.Controls.Add(this._statementFormatDropDownList, 2, 6);
            this._billingAndARTableLayoutPanel.Controls.Add(this._statementFormatLabel, 1, 6);
            this._billingAndARTableLayoutPanel.Controls.Add(this._enableInvoiceReferenceNumberUltraCheckEditor, 1, 3);
            this._billingAndARTableLayoutPanel.Controls.Add(this._dunningMessage5UltraTextEditor, 2, 16);
            this._billingAndARTableLayoutPanel.Controls.Add(this._dunningMessage4UltraTextEditor, 2, 15);
            this._billingAndARTableLayoutPanel.Controls.Add(this._dunningMessage3UltraTextEditor, 2, 14);
            this._billingAndARTableLayoutPanel.Controls.Add(this._dunningMessage2UltraTextEditor, 2, 13);
            this._billingAndARTableLayoutPanel.Controls.Add(this._dunningMessage1UltraTextEditor, 2, 12);
            this._billingAndARTableLayoutPanel.Controls.Add(this._billingOptionsHeaderLabel, 0, 0);
            this._billingAndARTableLayoutPanel.Controls.Add(this._arOptionsHeaderLabel, 0, 5);
            this._billingAndARTableLayoutPanel.Controls.Add(this._invoiceFormatLabel, 1, 1);
            this._billingAndARTableLayoutPanel.Controls.Add(this._invoiceFormatDropDownList, 2, 1);
            this._billingAndARTableLayoutPanel.Controls.Add(this._daysUntilInvoiceDueUltraLabel, 1, 2);
            this._billingAndARTableLayoutPanel.Controls.Add(this._daysUntilInvoiceDueUltraCalculatorDropDown, 2, 2);
            this._billingAndARTableLayoutPanel.Controls.Add(this._relieveNonBillableWipUltraCheckEditor, 4, 2);
            this._billingAndARTableLayoutPanel.Controls.Add(this._onlineBillPayEnabledUltraCheckEditor, 4, 3);
            this._billingAndARTableLayoutPanel.Controls.Add(this._securePayRequiredLinkLabel, 5, 3);
            this._billingAndARTableLayoutPanel.Controls.Add(this._achUltraCheckEditor, 4, 6);
            this._billingAndARTableLayoutPanel.Controls.Add(this._setupCSPaymentAccountLinkLabel, 5, 6);
            this._billingAndARTableLayoutPanel.Controls.Add(this._creditCardUltraCheckEditor, 4, 7);
            this._billingAndARTableLayoutPanel.Controls.Add(this._separateZeroNumberUltraCheckEditor, 4, 1);
            this._billingAndARTableLayoutPanel.Controls.Add(this._digitaUsingContinuousSupplyUltraCheckEditor, 4, 4);
            this._billingAndARTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billingAndARTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._billingAndARTableLayoutPanel.Margin = new System.Windows.Forms.Padding(2);
            this._billingAndARTableLayoutPanel.Name = "_billingAndARTableLayoutPanel";
            this._billingAndARTableLayoutPanel.Padding = new System.Windows.Forms.Padding(6, 6, 0, 0);
            this._billingAndARTableLayoutPanel.RowCount = 20;
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 18F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 5F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._billingAndARTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._billingAndARTableLayoutPanel.Size = new System.Drawing.Size(359, 318);
            this._billingAndARTableLayoutPanel.TabIndex = 5;
            // 
            // _arTermsUltraTextEditor
            // 
            this._arTermsUltraTextEditor.AcceptsReturn = true;
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._arTermsUltraTextEditor, 6);
            this._arTermsUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._arTermsUltraTextEditor.Location = new System.Drawing.Point(17, 412);
            this._arTermsUltraTextEditor.Margin = new System.Windows.Forms.Padding(3, 3, 3, 1);
            this._arTermsUltraTextEditor.MinimumSize = new System.Drawing.Size(0, 30);
            this._arTermsUltraTextEditor.Multiline = true;
            this._arTermsUltraTextEditor.Name = "_arTermsUltraTextEditor";
            this._arTermsUltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._arTermsUltraTextEditor.Size = new System.Drawing.Size(327, 30);
            this._arTermsUltraTextEditor.TabIndex = 34;
            // 
            // _statementEmailUltraButton
            // 
            appearance5.ImageHAlign = Infragistics.Win.HAlign.Center;
            this._statementEmailUltraButton.Appearance = appearance5;
            this._statementEmailUltraButton.Location = new System.Drawing.Point(301, 178);
            this._statementEmailUltraButton.Margin = new System.Windows.Forms.Padding(2, 3, 0, 0);
            this._statementEmailUltraButton.Name = "_statementEmailUltraButton";
            this._statementEmailUltraButton.Size = new System.Drawing.Size(22, 22);
            this._statementEmailUltraButton.TabIndex = 15;
            this._statementEmailUltraButton.Click += new System.EventHandler(this._statementEmailUltraButton_Click);
            // 
            // _serviceChargeDropDownList
            // 
            this._serviceChargeDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._serviceChargeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._serviceChargeDropDownList, 2);
            this._serviceChargeDropDownList.Location = new System.Drawing.Point(302, 203);
            this._serviceChargeDropDownList.Name = "_serviceChargeDropDownList";
            this._serviceChargeDropDownList.Size = new System.Drawing.Size(108, 22);
            this._serviceChargeDropDownList.TabIndex = 18;
            // 
            // _invoiceEmailUltraButton
            // 
            appearance3.ImageHAlign = Infragistics.Win.HAlign.Center;
            this._invoiceEmailUltraButton.Appearance = appearance3;
            this._invoiceEmailUltraButton.Location = new System.Drawing.Point(301, 110);
            this._invoiceEmailUltraButton.Margin = new System.Windows.Forms.Padding(2, 3, 0, 0);
            this._invoiceEmailUltraButton.Name = "_invoiceEmailUltraButton";
            this._invoiceEmailUltraButton.Size = new System.Drawing.Size(22, 22);
            this._invoiceEmailUltraButton.TabIndex = 8;
            this._invoiceEmailUltraButton.Click += new System.EventHandler(this._invoiceEmailUltraButton_Click);
            // 
            // _defaultInvoiceReferenceNumberUltraButton
            // 
            appearance6.ImageHAlign = Infragistics.Win.HAlign.Center;
            this._defaultInvoiceReferenceNumberUltraButton.Appearance = appearance6;
            this._defaultInvoiceReferenceNumberUltraButton.Enabled = false;
            this._defaultInvoiceReferenceNumberUltraButton.Location = new System.Drawing.Point(301, 85);
            this._defaultInvoiceReferenceNumberUltraButton.Margin = new System.Windows.Forms.Padding(2, 3, 0, 0);
            this._defaultInvoiceReferenceNumberUltraButton.Name = "_defaultInvoiceReferenceNumberUltraButton";
            this._defaultInvoiceReferenceNumberUltraButton.Size = new System.Drawing.Size(22, 22);
            this._defaultInvoiceReferenceNumberUltraButton.TabIndex = 6;
            this._defaultInvoiceReferenceNumberUltraButton.TabStop = false;
            this._defaultInvoiceReferenceNumberUltraButton.Click += new System.EventHandler(this._defaultInvoiceReferenceNumberUltraButton_Click);
            // 
            // _statementFormatDropDownList
            // 
            this._statementFormatDropDownList.AllowPopupMenu = false;
            this._statementFormatDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._statementFormatDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._statementFormatDropDownList, 2);
            this._statementFormatDropDownList.Location = new System.Drawing.Point(302, 153);
            this._statementFormatDropDownList.Name = "_statementFormatDropDownList";
            this._statementFormatDropDownList.Size = new System.Drawing.Size(108, 22);
            this._statementFormatDropDownList.TabIndex = 13;
            this._statementFormatDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.StatementFormat_InitializeLayout);
            // 
            // _dunningMessage5UltraTextEditor
            // 
            this._dunningMessage5UltraTextEditor.AcceptsReturn = true;
            this._dunningMessage5UltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._dunningMessage5UltraTextEditor, 4);
            this._dunningMessage5UltraTextEditor.Location = new System.Drawing.Point(302, 362);
            this._dunningMessage5UltraTextEditor.MinimumSize = new System.Drawing.Size(450, 0);
            this._dunningMessage5UltraTextEditor.Multiline = true;
            this._dunningMessage5UltraTextEditor.Name = "_dunningMessage5UltraTextEditor";
            this._dunningMessage5UltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._dunningMessage5UltraTextEditor.Size = new System.Drawing.Size(450, 19);
            this._dunningMessage5UltraTextEditor.TabIndex = 32;
            // 
            // _dunningMessage4UltraTextEditor
            // 
            this._dunningMessage4UltraTextEditor.AcceptsReturn = true;
            this._dunningMessage4UltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._dunningMessage4UltraTextEditor, 4);
            this._dunningMessage4UltraTextEditor.Location = new System.Drawing.Point(302, 337);
            this._dunningMessage4UltraTextEditor.MinimumSize = new System.Drawing.Size(450, 0);
            this._dunningMessage4UltraTextEditor.Multiline = true;
            this._dunningMessage4UltraTextEditor.Name = "_dunningMessage4UltraTextEditor";
            this._dunningMessage4UltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._dunningMessage4UltraTextEditor.Size = new System.Drawing.Size(450, 19);
            this._dunningMessage4UltraTextEditor.TabIndex = 30;
            // 
            // _dunningMessage3UltraTextEditor
            // 
            this._dunningMessage3UltraTextEditor.AcceptsReturn = true;
            this._dunningMessage3UltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._dunningMessage3UltraTextEditor, 4);
            this._dunningMessage3UltraTextEditor.Location = new System.Drawing.Point(302, 312);
            this._dunningMessage3UltraTextEditor.MinimumSize = new System.Drawing.Size(450, 0);
            this._dunningMessage3UltraTextEditor.Multiline = true;
            this._dunningMessage3UltraTextEditor.Name = "_dunningMessage3UltraTextEditor";
            this._dunningMessage3UltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._dunningMessage3UltraTextEditor.Size = new System.Drawing.Size(450, 19);
            this._dunningMessage3UltraTextEditor.TabIndex = 28;
            // 
            // _dunningMessage2UltraTextEditor
            // 
            this._dunningMessage2UltraTextEditor.AcceptsReturn = true;
            this._dunningMessage2UltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._dunningMessage2UltraTextEditor, 4);
            this._dunningMessage2UltraTextEditor.Location = new System.Drawing.Point(302, 287);
            this._dunningMessage2UltraTextEditor.MinimumSize = new System.Drawing.Size(450, 0);
            this._dunningMessage2UltraTextEditor.Multiline = true;
            this._dunningMessage2UltraTextEditor.Name = "_dunningMessage2UltraTextEditor";
            this._dunningMessage2UltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._dunningMessage2UltraTextEditor.Size = new System.Drawing.Size(450, 19);
            this._dunningMessage2UltraTextEditor.TabIndex = 26;
            // 
            // _dunningMessage1UltraTextEditor
            // 
            this._dunningMessage1UltraTextEditor.AcceptsReturn = true;
            this._dunningMessage1UltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._dunningMessage1UltraTextEditor, 4);
            this._dunningMessage1UltraTextEditor.Location = new System.Drawing.Point(302, 262);
            this._dunningMessage1UltraTextEditor.MinimumSize = new System.Drawing.Size(450, 0);
            this._dunningMessage1UltraTextEditor.Multiline = true;
            this._dunningMessage1UltraTextEditor.Name = "_dunningMessage1UltraTextEditor";
            this._dunningMessage1UltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._dunningMessage1UltraTextEditor.Size = new System.Drawing.Size(450, 19);
            this._dunningMessage1UltraTextEditor.TabIndex = 24;
            // 
            // _billingOptionsHeaderLabel
            // 
            this._billingOptionsHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._billingOptionsHeaderLabel.AutoSize = true;
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._billingOptionsHeaderLabel, 7);
            this._billingOptionsHeaderLabel.Location = new System.Drawing.Point(9, 9);
            this._billingOptionsHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._billingOptionsHeaderLabel.Name = "_billingOptionsHeaderLabel";
            this._billingOptionsHeaderLabel.Size = new System.Drawing.Size(335, 23);
            this._billingOptionsHeaderLabel.TabIndex = 0;
            // 
            // _arOptionsHeaderLabel
            // 
            this._arOptionsHeaderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._arOptionsHeaderLabel.AutoSize = true;
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._arOptionsHeaderLabel, 7);
            this._arOptionsHeaderLabel.Location = new System.Drawing.Point(9, 132);
            this._arOptionsHeaderLabel.Name = "_arOptionsHeaderLabel";
            this._arOptionsHeaderLabel.Size = new System.Drawing.Size(335, 18);
            this._arOptionsHeaderLabel.TabIndex = 0;
            // 
            // _invoiceFormatDropDownList
            // 
            this._invoiceFormatDropDownList.AllowPopupMenu = false;
            this._invoiceFormatDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._invoiceFormatDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._invoiceFormatDropDownList, 2);
            this._invoiceFormatDropDownList.Location = new System.Drawing.Point(302, 35);
            this._invoiceFormatDropDownList.Name = "_invoiceFormatDropDownList";
            this._invoiceFormatDropDownList.Size = new System.Drawing.Size(108, 22);
            this._invoiceFormatDropDownList.TabIndex = 2;
            this._invoiceFormatDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.InvoiceFormat_InitializeLayout);
            // 
            // _daysUntilInvoiceDueUltraCalculatorDropDown
            // 
            this._daysUntilInvoiceDueUltraCalculatorDropDown.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._daysUntilInvoiceDueUltraCalculatorDropDown.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.Calculator;
            this._daysUntilInvoiceDueUltraCalculatorDropDown.Location = new System.Drawing.Point(302, 60);
            this._daysUntilInvoiceDueUltraCalculatorDropDown.Name = "_daysUntilInvoiceDueUltraCalculatorDropDown";
            this._daysUntilInvoiceDueUltraCalculatorDropDown.Size = new System.Drawing.Size(68, 21);
            this._daysUntilInvoiceDueUltraCalculatorDropDown.TabIndex = 4;
            // 
            // _relieveNonBillableWipUltraCheckEditor
            // 
            this._relieveNonBillableWipUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._relieveNonBillableWipUltraCheckEditor.AutoSize = true;
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._relieveNonBillableWipUltraCheckEditor, 2);
            this._relieveNonBillableWipUltraCheckEditor.Location = new System.Drawing.Point(419, 60);
            this._relieveNonBillableWipUltraCheckEditor.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this._relieveNonBillableWipUltraCheckEditor.Name = "_relieveNonBillableWipUltraCheckEditor";
            this._relieveNonBillableWipUltraCheckEditor.Size = new System.Drawing.Size(333, 19);
            this._relieveNonBillableWipUltraCheckEditor.TabIndex = 10;
            // 
            // _securePayRequiredLinkLabel
            // 
            this._securePayRequiredLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._securePayRequiredLinkLabel.AutoSize = true;
            this._securePayRequiredLinkLabel.Location = new System.Drawing.Point(642, 82);
            this._securePayRequiredLinkLabel.Margin = new System.Windows.Forms.Padding(0);
            this._securePayRequiredLinkLabel.Name = "_securePayRequiredLinkLabel";
            this._securePayRequiredLinkLabel.Size = new System.Drawing.Size(113, 25);
            this._securePayRequiredLinkLabel.TabIndex = 12;
            this._securePayRequiredLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._securePayRequiredLinkLabel.Click += new System.EventHandler(this._securePayRequiredLinkLabel_Click);
            // 
            // _setupCSPaymentAccountLinkLabel
            // 
            this._setupCSPaymentAccountLinkLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._setupCSPaymentAccountLinkLabel.AutoSize = true;
            this._setupCSPaymentAccountLinkLabel.Location = new System.Drawing.Point(642, 150);
            this._setupCSPaymentAccountLinkLabel.Margin = new System.Windows.Forms.Padding(0);
            this._setupCSPaymentAccountLinkLabel.Name = "_setupCSPaymentAccountLinkLabel";
            this._setupCSPaymentAccountLinkLabel.Size = new System.Drawing.Size(113, 25);
            this._setupCSPaymentAccountLinkLabel.TabIndex = 20;
            this._setupCSPaymentAccountLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._setupCSPaymentAccountLinkLabel.Click += new System.EventHandler(this._securePayRequiredLinkLabel_Click);
            // 
            // _separateZeroNumberUltraCheckEditor
            // 
            this._separateZeroNumberUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._separateZeroNumberUltraCheckEditor.AutoSize = true;
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._separateZeroNumberUltraCheckEditor, 2);
            this._separateZeroNumberUltraCheckEditor.Location = new System.Drawing.Point(419, 35);
            this._separateZeroNumberUltraCheckEditor.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this._separateZeroNumberUltraCheckEditor.Name = "_separateZeroNumberUltraCheckEditor";
            this._separateZeroNumberUltraCheckEditor.Size = new System.Drawing.Size(333, 19);
            this._separateZeroNumberUltraCheckEditor.TabIndex = 9;
            // 
            // _digitaUsingContinuousSupplyUltraCheckEditor
            // 
            this._digitaUsingContinuousSupplyUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._digitaUsingContinuousSupplyUltraCheckEditor.AutoSize = true;
            this._billingAndARTableLayoutPanel.SetColumnSpan(this._digitaUsingContinuousSupplyUltraCheckEditor, 2);
            this._digitaUsingContinuousSupplyUltraCheckEditor.Location = new System.Drawing.Point(419, 110);
            this._digitaUsingContinuousSupplyUltraCheckEditor.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this._digitaUsingContinuousSupplyUltraCheckEditor.Name = "_digitaUsingContinuousSupplyUltraCheckEditor";
            this._digitaUsingContinuousSupplyUltraCheckEditor.Size = new System.Drawing.Size(333, 19);
            this._digitaUsingContinuousSupplyUltraCheckEditor.TabIndex = 12;
            this._digitaUsingContinuousSupplyUltraCheckEditor.Visible = false;
            // 
            // _benefitsTabPage
            // 
            this._benefitsTabPage.BackColor = System.Drawing.Color.Transparent;
            this._benefitsTabPage.Controls.Add(this._benefitHolidaysPanel);
            this._benefitsTabPage.Controls.Add(this._benefitCompTimePanel);
            this._benefitsTabPage.Controls.Add(this._benefitYearPanel);
            this._benefitsTabPage.Location = new System.Drawing.Point(4, 22);
            this._benefitsTabPage.Name = "_benefitsTabPage";
            this._benefitsTabPage.Padding = new System.Windows.Forms.Padding(8, 6, 12, 0);
            this._benefitsTabPage.Size = new System.Drawing.Size(359, 318);
            this._benefitsTabPage.TabIndex = 6;
            // 
            // _benefitHolidaysPanel
            // 
            this._benefitHolidaysPanel.Controls.Add(this._benefitGridPanel);
            this._benefitHolidaysPanel.Controls.Add(this._benefitHolidayLabelPanel);
            this._benefitHolidaysPanel.Controls.Add(this._holidayHeaderLabel);
            this._benefitHolidaysPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._benefitHolidaysPanel.Location = new System.Drawing.Point(8, 65);
            this._benefitHolidaysPanel.MinimumSize = new System.Drawing.Size(0, 220);
            this._benefitHolidaysPanel.Name = "_benefitHolidaysPanel";
            this._benefitHolidaysPanel.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this._benefitHolidaysPanel.Size = new System.Drawing.Size(339, 220);
            this._benefitHolidaysPanel.TabIndex = 1;
            // 
            // _benefitGridPanel
            // 
            this._benefitGridPanel.Controls.Add(this._holidaysGrid);
            this._benefitGridPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._benefitGridPanel.Location = new System.Drawing.Point(0, 50);
            this._benefitGridPanel.Name = "_benefitGridPanel";
            this._benefitGridPanel.Padding = new System.Windows.Forms.Padding(6, 0, 0, 0);
            this._benefitGridPanel.Size = new System.Drawing.Size(334, 170);
            this._benefitGridPanel.TabIndex = 2;
            // 
            // _holidaysGrid
            // 
            this._holidaysGrid.ContextMenu = this._holidaysContextMenu;
            this._holidaysGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._holidaysGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._holidaysGrid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            this._holidaysGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._holidaysGrid.Location = new System.Drawing.Point(6, 0);
            this._holidaysGrid.Margin = new System.Windows.Forms.Padding(9, 3, 3, 3);
            this._holidaysGrid.MinimumSize = new System.Drawing.Size(0, 200);
            this._holidaysGrid.Name = "_holidaysGrid";
            this._holidaysGrid.Size = new System.Drawing.Size(328, 200);
            this._holidaysGrid.TabIndex = 0;
            this._holidaysGrid.UpdateMode = Infragistics.Win.UltraWinGrid.UpdateMode.OnUpdate;
            this._holidaysGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._holidaysGrid_InitializeLayout);
            this._holidaysGrid.BeforeRowUpdate += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler(this._holidaysGrid_BeforeRowUpdate);
            this._holidaysGrid.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler(this._holidaysGrid_BeforeRowsDeleted);
            this._holidaysGrid.Enter += new System.EventHandler(this._holidaysGrid_Enter);
            // 
            // _holidaysContextMenu
            // 
            this._holidaysContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this._deleteMenuItem});
            // 
            // _deleteMenuItem
            // 
            this._deleteMenuItem.Index = 0;
            this._deleteMenuItem.Text = "";
            this._deleteMenuItem.Click += new System.EventHandler(this._deleteMenuItem_Click);
            // 
            // _benefitHolidayLabelPanel
            // 
            this._benefitHolidayLabelPanel.Controls.Add(this._enterHolidaysLabel);
            this._benefitHolidayLabelPanel.Controls.Add(this._currentYearUltraCheckEditor);
            this._benefitHolidayLabelPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._benefitHolidayLabelPanel.Location = new System.Drawing.Point(0, 25);
            this._benefitHolidayLabelPanel.Name = "_benefitHolidayLabelPanel";
            this._benefitHolidayLabelPanel.Padding = new System.Windows.Forms.Padding(4, 0, 0, 2);
            this._benefitHolidayLabelPanel.Size = new System.Drawing.Size(334, 25);
            this._benefitHolidayLabelPanel.TabIndex = 1;
            // 
            // _enterHolidaysLabel
            // 
            this._enterHolidaysLabel.AddColon = false;
            this._enterHolidaysLabel.AutoSize = true;
            this._enterHolidaysLabel.Dock = System.Windows.Forms.DockStyle.Left;
            this._enterHolidaysLabel.Location = new System.Drawing.Point(4, 0);
            this._enterHolidaysLabel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._enterHolidaysLabel.MinimumSize = new System.Drawing.Size(20, 0);
            this._enterHolidaysLabel.Name = "_enterHolidaysLabel";
            this._enterHolidaysLabel.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._enterHolidaysLabel.Size = new System.Drawing.Size(103, 16);
            this._enterHolidaysLabel.TabIndex = 0;
            // 
            // _currentYearUltraCheckEditor
            // 
            this._currentYearUltraCheckEditor.AutoSize = true;
            this._currentYearUltraCheckEditor.Checked = true;
            this._currentYearUltraCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._currentYearUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Right;
            this._currentYearUltraCheckEditor.Location = new System.Drawing.Point(162, 0);
            this._currentYearUltraCheckEditor.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
            this._currentYearUltraCheckEditor.MinimumSize = new System.Drawing.Size(20, 0);
            this._currentYearUltraCheckEditor.Name = "_currentYearUltraCheckEditor";
            this._currentYearUltraCheckEditor.Size = new System.Drawing.Size(172, 23);
            this._currentYearUltraCheckEditor.TabIndex = 1;
            this._currentYearUltraCheckEditor.CheckedChanged += new System.EventHandler(this._currentYearUltraCheckEditor_CheckedChanged);
            // 
            // _holidayHeaderLabel
            // 
            this._holidayHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._holidayHeaderLabel.Location = new System.Drawing.Point(0, 0);
            this._holidayHeaderLabel.Name = "_holidayHeaderLabel";
            this._holidayHeaderLabel.Size = new System.Drawing.Size(334, 25);
            this._holidayHeaderLabel.TabIndex = 0;
            this._holidayHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _benefitCompTimePanel
            // 
            this._benefitCompTimePanel.Controls.Add(this._allowanceControl);
            this._benefitCompTimePanel.Controls.Add(this._compTimeBasedOnTimeOfYearFlowLayoutPanel);
            this._benefitCompTimePanel.Controls.Add(this._compTimeAllowanceFactorFlowLayoutPanel);
            this._benefitCompTimePanel.Controls.Add(this._compTimeActiveCheckEditorContainerPanel);
            this._benefitCompTimePanel.Controls.Add(this._compTimeHeaderLabel);
            this._benefitCompTimePanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._benefitCompTimePanel.Location = new System.Drawing.Point(8, 134);
            this._benefitCompTimePanel.Name = "_benefitCompTimePanel";
            this._benefitCompTimePanel.Padding = new System.Windows.Forms.Padding(0, 6, 5, 0);
            this._benefitCompTimePanel.Size = new System.Drawing.Size(339, 184);
            this._benefitCompTimePanel.TabIndex = 2;
            // 
            // _allowanceControl
            // 
            this._allowanceControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._allowanceControl.Location = new System.Drawing.Point(0, 99);
            this._allowanceControl.Name = "_allowanceControl";
            this._allowanceControl.Padding = new System.Windows.Forms.Padding(50, 10, 0, 0);
            this._allowanceControl.ReadOnly = false;
            this._allowanceControl.Size = new System.Drawing.Size(334, 85);
            this._allowanceControl.TabIndex = 4;
            // 
            // _compTimeBasedOnTimeOfYearFlowLayoutPanel
            // 
            this._compTimeBasedOnTimeOfYearFlowLayoutPanel.Controls.Add(this._placeHolderLabel);
            this._compTimeBasedOnTimeOfYearFlowLayoutPanel.Controls.Add(this._allowanceFactorSpecifiedRadioButton);
            this._compTimeBasedOnTimeOfYearFlowLayoutPanel.Controls.Add(this._allowanceFactorSpecifiedUltraButton);
            this._compTimeBasedOnTimeOfYearFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._compTimeBasedOnTimeOfYearFlowLayoutPanel.Location = new System.Drawing.Point(0, 69);
            this._compTimeBasedOnTimeOfYearFlowLayoutPanel.Name = "_compTimeBasedOnTimeOfYearFlowLayoutPanel";
            this._compTimeBasedOnTimeOfYearFlowLayoutPanel.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this._compTimeBasedOnTimeOfYearFlowLayoutPanel.Size = new System.Drawing.Size(334, 30);
            this._compTimeBasedOnTimeOfYearFlowLayoutPanel.TabIndex = 3;
            this._compTimeBasedOnTimeOfYearFlowLayoutPanel.WrapContents = false;
            // 
            // _placeHolderLabel
            // 
            this._placeHolderLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._placeHolderLabel.AutoSize = true;
            this._placeHolderLabel.Location = new System.Drawing.Point(7, 0);
            this._placeHolderLabel.MinimumSize = new System.Drawing.Size(20, 0);
            this._placeHolderLabel.Name = "_placeHolderLabel";
            this._placeHolderLabel.Size = new System.Drawing.Size(20, 28);
            this._placeHolderLabel.TabIndex = 0;
            // 
            // _allowanceFactorSpecifiedRadioButton
            // 
            this._allowanceFactorSpecifiedRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._allowanceFactorSpecifiedRadioButton.AutoSize = true;
            this._allowanceFactorSpecifiedRadioButton.Location = new System.Drawing.Point(33, 3);
            this._allowanceFactorSpecifiedRadioButton.MinimumSize = new System.Drawing.Size(20, 0);
            this._allowanceFactorSpecifiedRadioButton.Name = "_allowanceFactorSpecifiedRadioButton";
            this._allowanceFactorSpecifiedRadioButton.Size = new System.Drawing.Size(20, 22);
            this._allowanceFactorSpecifiedRadioButton.TabIndex = 1;
            // 
            // _allowanceFactorSpecifiedUltraButton
            // 
            appearance7.ImageHAlign = Infragistics.Win.HAlign.Center;
            this._allowanceFactorSpecifiedUltraButton.Appearance = appearance7;
            this._allowanceFactorSpecifiedUltraButton.Enabled = false;
            this._allowanceFactorSpecifiedUltraButton.Location = new System.Drawing.Point(59, 3);
            this._allowanceFactorSpecifiedUltraButton.Name = "_allowanceFactorSpecifiedUltraButton";
            this._allowanceFactorSpecifiedUltraButton.Size = new System.Drawing.Size(21, 22);
            this._allowanceFactorSpecifiedUltraButton.TabIndex = 2;
            this._allowanceFactorSpecifiedUltraButton.Click += new System.EventHandler(this._allowanceFactorSpecifiedUltraButton_Click);
            // 
            // _compTimeAllowanceFactorFlowLayoutPanel
            // 
            this._compTimeAllowanceFactorFlowLayoutPanel.Controls.Add(this._allowanceFactorLabel);
            this._compTimeAllowanceFactorFlowLayoutPanel.Controls.Add(this._allowanceFactorFixedRadioButton);
            this._compTimeAllowanceFactorFlowLayoutPanel.Controls.Add(this._allowanceFactorDropDownCalculator);
            this._compTimeAllowanceFactorFlowLayoutPanel.Controls.Add(this._hoursLabel);
            this._compTimeAllowanceFactorFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._compTimeAllowanceFactorFlowLayoutPanel.Location = new System.Drawing.Point(0, 44);
            this._compTimeAllowanceFactorFlowLayoutPanel.Name = "_compTimeAllowanceFactorFlowLayoutPanel";
            this._compTimeAllowanceFactorFlowLayoutPanel.Padding = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this._compTimeAllowanceFactorFlowLayoutPanel.Size = new System.Drawing.Size(334, 25);
            this._compTimeAllowanceFactorFlowLayoutPanel.TabIndex = 2;
            this._compTimeAllowanceFactorFlowLayoutPanel.WrapContents = false;
            // 
            // _allowanceFactorLabel
            // 
            this._allowanceFactorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._allowanceFactorLabel.AutoSize = true;
            this._allowanceFactorLabel.Location = new System.Drawing.Point(7, 0);
            this._allowanceFactorLabel.MinimumSize = new System.Drawing.Size(20, 0);
            this._allowanceFactorLabel.Name = "_allowanceFactorLabel";
            this._allowanceFactorLabel.Size = new System.Drawing.Size(117, 27);
            this._allowanceFactorLabel.TabIndex = 11;
            // 
            // _allowanceFactorFixedRadioButton
            // 
            this._allowanceFactorFixedRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._allowanceFactorFixedRadioButton.Checked = true;
            this._allowanceFactorFixedRadioButton.CheckState = System.Windows.Forms.CheckState.Checked;
            this._allowanceFactorFixedRadioButton.Location = new System.Drawing.Point(130, 3);
            this._allowanceFactorFixedRadioButton.Name = "_allowanceFactorFixedRadioButton";
            this._allowanceFactorFixedRadioButton.Size = new System.Drawing.Size(14, 21);
            this._allowanceFactorFixedRadioButton.TabIndex = 12;
            // 
            // _allowanceFactorDropDownCalculator
            // 
            this._allowanceFactorDropDownCalculator.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.Calculator;
            this._allowanceFactorDropDownCalculator.CalculatorShowMemoryButtons = false;
            this._allowanceFactorDropDownCalculator.Location = new System.Drawing.Point(150, 3);
            this._allowanceFactorDropDownCalculator.Name = "_allowanceFactorDropDownCalculator";
            this._allowanceFactorDropDownCalculator.Size = new System.Drawing.Size(76, 21);
            this._allowanceFactorDropDownCalculator.TabIndex = 13;
            this._allowanceFactorDropDownCalculator.Validating += new System.ComponentModel.CancelEventHandler(this._allowanceFactorDropDownCalculator_Validating);
            // 
            // _hoursLabel
            // 
            this._hoursLabel.AddColon = false;
            this._hoursLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._hoursLabel.AutoSize = true;
            this._hoursLabel.Location = new System.Drawing.Point(232, 0);
            this._hoursLabel.MinimumSize = new System.Drawing.Size(20, 0);
            this._hoursLabel.Name = "_hoursLabel";
            this._hoursLabel.Size = new System.Drawing.Size(65, 27);
            this._hoursLabel.TabIndex = 14;
            // 
            // _compTimeActiveCheckEditorContainerPanel
            // 
            this._compTimeActiveCheckEditorContainerPanel.Controls.Add(this._compTimeActiveCheckEditor);
            this._compTimeActiveCheckEditorContainerPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._compTimeActiveCheckEditorContainerPanel.Location = new System.Drawing.Point(0, 19);
            this._compTimeActiveCheckEditorContainerPanel.Name = "_compTimeActiveCheckEditorContainerPanel";
            this._compTimeActiveCheckEditorContainerPanel.Padding = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this._compTimeActiveCheckEditorContainerPanel.Size = new System.Drawing.Size(334, 25);
            this._compTimeActiveCheckEditorContainerPanel.TabIndex = 1;
            // 
            // _compTimeActiveCheckEditor
            // 
            this._compTimeActiveCheckEditor.AutoSize = true;
            this._compTimeActiveCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._compTimeActiveCheckEditor.Location = new System.Drawing.Point(8, 0);
            this._compTimeActiveCheckEditor.Name = "_compTimeActiveCheckEditor";
            this._compTimeActiveCheckEditor.Size = new System.Drawing.Size(326, 25);
            this._compTimeActiveCheckEditor.TabIndex = 0;
            this._compTimeActiveCheckEditor.CheckedChanged += new System.EventHandler(this._compTimeActiveCheckEditor_CheckedChanged);
            // 
            // _compTimeHeaderLabel
            // 
            this._compTimeHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._compTimeHeaderLabel.Location = new System.Drawing.Point(0, 6);
            this._compTimeHeaderLabel.Name = "_compTimeHeaderLabel";
            this._compTimeHeaderLabel.Size = new System.Drawing.Size(334, 13);
            this._compTimeHeaderLabel.TabIndex = 0;
            this._compTimeHeaderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _benefitYearPanel
            // 
            this._benefitYearPanel.Controls.Add(this._benefitYearFlowLayoutPanel);
            this._benefitYearPanel.Controls.Add(this._benefitTableLayoutPanel);
            this._benefitYearPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._benefitYearPanel.Location = new System.Drawing.Point(8, 6);
            this._benefitYearPanel.Name = "_benefitYearPanel";
            this._benefitYearPanel.Padding = new System.Windows.Forms.Padding(0, 0, 5, 0);
            this._benefitYearPanel.Size = new System.Drawing.Size(339, 59);
            this._benefitYearPanel.TabIndex = 0;
            // 
            // _benefitYearFlowLayoutPanel
            // 
            this._benefitYearFlowLayoutPanel.Controls.Add(this._benefitsTrackedFromLabel);
            this._benefitYearFlowLayoutPanel.Controls.Add(this._benefitYearBeginDropDownCalendar);
            this._benefitYearFlowLayoutPanel.Controls.Add(this._benefitsTrackedEndLabel);
            this._benefitYearFlowLayoutPanel.Controls.Add(this._benefitYearEndDropDownCalendar);
            this._benefitYearFlowLayoutPanel.Controls.Add(this._newBenefitYearButton);
            this._benefitYearFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._benefitYearFlowLayoutPanel.Location = new System.Drawing.Point(0, 28);
            this._benefitYearFlowLayoutPanel.Name = "_benefitYearFlowLayoutPanel";
            this._benefitYearFlowLayoutPanel.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this._benefitYearFlowLayoutPanel.Size = new System.Drawing.Size(334, 31);
            this._benefitYearFlowLayoutPanel.TabIndex = 1;
            this._benefitYearFlowLayoutPanel.WrapContents = false;
            // 
            // _benefitsTrackedFromLabel
            // 
            this._benefitsTrackedFromLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._benefitsTrackedFromLabel.AutoSize = true;
            this._benefitsTrackedFromLabel.Location = new System.Drawing.Point(5, 0);
            this._benefitsTrackedFromLabel.MinimumSize = new System.Drawing.Size(30, 0);
            this._benefitsTrackedFromLabel.Name = "_benefitsTrackedFromLabel";
            this._benefitsTrackedFromLabel.Size = new System.Drawing.Size(30, 28);
            this._benefitsTrackedFromLabel.TabIndex = 0;
            this._benefitsTrackedFromLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _benefitYearBeginDropDownCalendar
            // 
            this._benefitYearBeginDropDownCalendar.AllowNull = false;
            this._benefitYearBeginDropDownCalendar.Location = new System.Drawing.Point(41, 3);
            this._benefitYearBeginDropDownCalendar.MinimumSize = new System.Drawing.Size(100, 0);
            this._benefitYearBeginDropDownCalendar.Name = "_benefitYearBeginDropDownCalendar";
            this._benefitYearBeginDropDownCalendar.NonAutoSizeHeight = 21;
            this._benefitYearBeginDropDownCalendar.ReadOnly = true;
            this._benefitYearBeginDropDownCalendar.Size = new System.Drawing.Size(100, 21);
            this._benefitYearBeginDropDownCalendar.TabIndex = 1;
            this._benefitYearBeginDropDownCalendar.TabStop = false;
            this._benefitYearBeginDropDownCalendar.Value = new System.DateTime(2008, 9, 8, 0, 0, 0, 0);
            // 
            // _benefitsTrackedEndLabel
            // 
            this._benefitsTrackedEndLabel.AddColon = false;
            this._benefitsTrackedEndLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._benefitsTrackedEndLabel.AutoSize = true;
            this._benefitsTrackedEndLabel.Location = new System.Drawing.Point(147, 0);
            this._benefitsTrackedEndLabel.MinimumSize = new System.Drawing.Size(20, 0);
            this._benefitsTrackedEndLabel.Name = "_benefitsTrackedEndLabel";
            this._benefitsTrackedEndLabel.Size = new System.Drawing.Size(135, 28);
            this._benefitsTrackedEndLabel.TabIndex = 3;
            // 
            // _benefitYearEndDropDownCalendar
            // 
            this._benefitYearEndDropDownCalendar.AllowNull = false;
            this._benefitYearEndDropDownCalendar.Location = new System.Drawing.Point(288, 3);
            this._benefitYearEndDropDownCalendar.MinimumSize = new System.Drawing.Size(100, 0);
            this._benefitYearEndDropDownCalendar.Name = "_benefitYearEndDropDownCalendar";
            this._benefitYearEndDropDownCalendar.NonAutoSizeHeight = 21;
            this._benefitYearEndDropDownCalendar.Size = new System.Drawing.Size(100, 21);
            this._benefitYearEndDropDownCalendar.TabIndex = 3;
            this._benefitYearEndDropDownCalendar.Value = new System.DateTime(2008, 9, 8, 0, 0, 0, 0);
            this._benefitYearEndDropDownCalendar.Validating += new System.ComponentModel.CancelEventHandler(this._benefitYearEndDropDownCalendar_Validating);
            // 
            // _newBenefitYearButton
            // 
            this._newBenefitYearButton.AutoSize = true;
            this._newBenefitYearButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._newBenefitYearButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._newBenefitYearButton.Location = new System.Drawing.Point(394, 3);
            this._newBenefitYearButton.MinimumSize = new System.Drawing.Size(102, 22);
            this._newBenefitYearButton.Name = "_newBenefitYearButton";
            this._newBenefitYearButton.Size = new System.Drawing.Size(102, 22);
            this._newBenefitYearButton.TabIndex = 4;
            this._newBenefitYearButton.UseVisualStyleBackColor = true;
            this._newBenefitYearButton.Click += new System.EventHandler(this._newBenefitYearButton_Click);
            // 
            // _benefitTableLayoutPanel
            // 
            this._benefitTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._benefitTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._benefitTableLayoutPanel.Name = "_benefitTableLayoutPanel";
            this._benefitTableLayoutPanel.Size = new System.Drawing.Size(334, 28);
            this._benefitTableLayoutPanel.TabIndex = 0;
            this._benefitTableLayoutPanel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // _termTabPage
            // 
            this._termTabPage.Controls.Add(this._termAccessGrid);
            this._termTabPage.Location = new System.Drawing.Point(4, 22);
            this._termTabPage.Name = "_termTabPage";
            this._termTabPage.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this._termTabPage.Size = new System.Drawing.Size(359, 318);
            this._termTabPage.TabIndex = 2;
            // 
            // _termAccessGrid
            // 
            this._termAccessGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._termAccessGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._termAccessGrid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            this._termAccessGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._termAccessGrid.Location = new System.Drawing.Point(0, 2);
            this._termAccessGrid.Margin = new System.Windows.Forms.Padding(0);
            this._termAccessGrid.Name = "_termAccessGrid";
            this._termAccessGrid.Size = new System.Drawing.Size(359, 316);
            this._termAccessGrid.TabIndex = 0;
            this._termAccessGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.TermAccessGrid_InitializeLayout);
            this._termAccessGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.TermAccessGrid_InitializeRow);
            this._termAccessGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.TermAccessGrid_CellChange);
            // 
            // _eventTab
            // 
            this._eventTab.Controls.Add(this._monitoredEventSetupControl);
            this._eventTab.Location = new System.Drawing.Point(4, 22);
            this._eventTab.Name = "_eventTab";
            this._eventTab.Size = new System.Drawing.Size(359, 318);
            this._eventTab.TabIndex = 5;
            // 
            // _monitoredEventSetupControl
            // 
            this._monitoredEventSetupControl.AutoScroll = true;
            this._monitoredEventSetupControl.DataSource = null;
            this._monitoredEventSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._monitoredEventSetupControl.Enabled = false;
            this._monitoredEventSetupControl.Location = new System.Drawing.Point(0, 0);
            this._monitoredEventSetupControl.Name = "_monitoredEventSetupControl";
            this._monitoredEventSetupControl.Size = new System.Drawing.Size(359, 318);
            this._monitoredEventSetupControl.TabIndex = 0;
            // 
            // _firmLogoPictureBox
            // 
            this._firmLogoPictureBox.BackColor = System.Drawing.Color.Blue;
            this._firmLogoPictureBox.Location = new System.Drawing.Point(8, 8);
            this._firmLogoPictureBox.Name = "_firmLogoPictureBox";
            this._firmLogoPictureBox.Size = new System.Drawing.Size(24, 24);
            this._firmLogoPictureBox.TabIndex = 15;
            this._firmLogoPictureBox.TabStop = false;
            this._firmLogoPictureBox.Visible = false;
            // 
            // _headerLabel
            // 
            this._headerLabel.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._headerLabel.Location = new System.Drawing.Point(40, 8);
            this._headerLabel.Name = "_headerLabel";
            this._headerLabel.Size = new System.Drawing.Size(464, 23);
            this._headerLabel.TabIndex = 16;
            this._headerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._headerLabel.Visible = false;
            // 
            // _firmErrorProvider
            // 
            this._firmErrorProvider.ContainerControl = this;
            this._firmErrorProvider.DataMember = "Firm";
            // 
            // _officeErrorProvider
            // 
            this._officeErrorProvider.ContainerControl = this;
            this._officeErrorProvider.DataMember = "Office";
            // 
            // FirmSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._headerLabel);
            this.Controls.Add(this._firmLogoPictureBox);
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "FirmSetupControl";
            this.Size = new System.Drawing.Size(753, 576);
            this.IsDirtyChanged += new System.EventHandler(this.FirmSetupControl_IsDirtyChanged);
            this.Controls.SetChildIndex(this._firmLogoPictureBox, 0);
            this.Controls.SetChildIndex(this._headerLabel, 0);
            this.Controls.SetChildIndex(this._topPanel, 0);
            this.Controls.SetChildIndex(this._mainPanel, 0);
            this._listPanel.ResumeLayout(false);
            this._listBorderPanel.ResumeLayout(false);
            this._listCenterPanel.ResumeLayout(false);
            this._searchResultsPanel.ResumeLayout(false);
            this._detailPanel.ResumeLayout(false);
            this._detailBorderPanel.ResumeLayout(false);
            this._detailCenterPanel.ResumeLayout(false);
            this._detailItemPanel.ResumeLayout(false);
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this._mainPanel.ResumeLayout(false);
            this._topPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._creditCardUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._achUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._onlineBillPayEnabledUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._assessServiceChargeUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._enableInvoiceReferenceNumberUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._name2UltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._name1UltraTextEditor)).EndInit();
            this._firmTabControl.ResumeLayout(false);
            this._mainTabPage.ResumeLayout(false);
            this._mainTabTableLayoutPanel.ResumeLayout(false);
            this._mainTabTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._currencyDecimlDigitsUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._currencySymbolUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fedTaxIdFormattedTextBox)).EndInit();
            this._contactInfoTabPage.ResumeLayout(false);
            this._preferencesTabPage.ResumeLayout(false);
            this._preferencesTabPage.PerformLayout();
            this._preferencesTableLayoutPanel.ResumeLayout(false);
            this._preferencesTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._clientDashboardLayoutSearchTextBox)).EndInit();
            this._userPreferencesContainerPanel.ResumeLayout(false);
            this._userPreferencesContainerPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._firmDashboardLayoutSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffDashboardLayoutSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._createPortalForNewStaffUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._homeDashboardLayoutSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._createPortalForNewProspectUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._createPortalForNewClientUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._createFileCabinetUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._phonenumberFormatDropDownList)).EndInit();
            this._topPreferenceTableLayoutPanel.ResumeLayout(false);
            this._topPreferenceTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._requiredSheetApprovalExpenseUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._requiredBillingApprovalUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._requiredReceiptApprovalUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._enableSecurityUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._rememberLogonAllowedUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._integrationAllowedUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._requireProjectEntryUltraCheckEditor)).EndInit();
            this._billingARTabPage.ResumeLayout(false);
            this._billingAndARTableLayoutPanel.ResumeLayout(false);
            this._billingAndARTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._arTermsUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._serviceChargeDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._statementFormatDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dunningMessage5UltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dunningMessage4UltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dunningMessage3UltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dunningMessage2UltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dunningMessage1UltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._invoiceFormatDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._daysUntilInvoiceDueUltraCalculatorDropDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._relieveNonBillableWipUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._separateZeroNumberUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._digitaUsingContinuousSupplyUltraCheckEditor)).EndInit();
            this._benefitsTabPage.ResumeLayout(false);
            this._benefitHolidaysPanel.ResumeLayout(false);
            this._benefitGridPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._holidaysGrid)).EndInit();
            this._benefitHolidayLabelPanel.ResumeLayout(false);
            this._benefitHolidayLabelPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._currentYearUltraCheckEditor)).EndInit();
            this._benefitCompTimePanel.ResumeLayout(false);
            this._compTimeBasedOnTimeOfYearFlowLayoutPanel.ResumeLayout(false);
            this._compTimeBasedOnTimeOfYearFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._allowanceFactorSpecifiedRadioButton)).EndInit();
            this._compTimeAllowanceFactorFlowLayoutPanel.ResumeLayout(false);
            this._compTimeAllowanceFactorFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._allowanceFactorFixedRadioButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._allowanceFactorDropDownCalculator)).EndInit();
            this._compTimeActiveCheckEditorContainerPanel.ResumeLayout(false);
            this._compTimeActiveCheckEditorContainerPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._compTimeActiveCheckEditor)).EndInit();
            this._benefitYearPanel.ResumeLayout(false);
            this._benefitYearFlowLayoutPanel.ResumeLayout(false);
            this._benefitYearFlowLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._benefitYearBeginDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._benefitYearEndDropDownCalendar)).EndInit();
            this._termTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._termAccessGrid)).EndInit();
            this._eventTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._firmLogoPictureBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._firmErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._officeErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
