using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Controls.Grid;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class StaffSetupControl
    {
        #region Windows Form Designer generated code
        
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
            this._staffTabControl = new System.Windows.Forms.TabControl();
            this._mainTabPage = new System.Windows.Forms.TabPage();
            _tableLayoutPanelMainTab = new TableLayoutPanel();
            _personalImagePictureBox = new TelveTro.Common.Controls.ImageBox();
            this._cpaInfoHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._idEnhancedUltraTextEditor = new Practice.Controls.EnhancedUltraTextEditor();
            this._identificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._educationMetDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._idLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._educationMetLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._groupingsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._experienceMetDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._examPassedDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._sortUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._experienceMetLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._sortLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._firstUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._dateCertifiedDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._certificationNumberUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._examPassedLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._middleLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._firstLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._staffInfoHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._middleUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._dateCertifiedLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._officeSearchTextBox = new Practice.Controls.Grid.OfficeSearchTextBox();
            this._lastUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._lastLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._certificationNumberLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._ssnFormattedTextBox = new Practice.Controls.MaskedIdentificationNumberFormattedTextBox();
            this._officeLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._departmentDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._ssnLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._hiredDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._supervisorSearchTextBox = new Practice.Controls.Grid.StaffSearchTextBox();
            this._departmentLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._typeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._hiredLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._leftDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._supervisorLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._leftLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._staffSetupOptionsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._statusLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._statusDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._typeLabel = new TelveTro.Common.Controls.CaptionLabel();
            _flowLayoutPanel1 = new FlowLayoutPanel();
            _userPreferenceLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._userPreferencesUltraButton = new Infragistics.Win.Misc.UltraButton();
            this._contactInfoTabPage = new System.Windows.Forms.TabPage();
            this._contactSetupControl = new Practice.Presentation.Setup.ContactSetupControl();
            this._benefitsTabPage = new System.Windows.Forms.TabPage();
            this._benefitsGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._skillsTabPage = new System.Windows.Forms.TabPage();
            this._tableLayoutPanelSkillset = new TableLayoutPanel();
            this._areaRatingAccessGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._skillSetContextMenu = new System.Windows.Forms.ContextMenu();
            this._skillSetMenuItemSeperator = new System.Windows.Forms.MenuItem();
            this._deleteSkillSetMenuItem = new System.Windows.Forms.MenuItem();
            _skillsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._ratesTabPage = new System.Windows.Forms.TabPage();
            _tableLayoutPanelRates = new TableLayoutPanel();
            this._ratesIdentificationHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            this._billingRatesAccessGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._rateGridContextMenu = new System.Windows.Forms.ContextMenu();
            this._separatorMenuItem = new System.Windows.Forms.MenuItem();
            this._deleteMenuItem = new System.Windows.Forms.MenuItem();
            this._effectiveDateDropDownCalendar = new TelveTro.Common.Controls.DropDownCalendar();
            this._billingRatesLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._costRateLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._effectiveDateLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._costRateCurrencyEditor = new TelveTro.Common.Controls.SmartControls.SmartCalculatorDropDown();
            this._billingRateTypeDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            this._rateListSplitter = new System.Windows.Forms.Splitter();
            this._rateListPanel = new System.Windows.Forms.Panel();
            this._rateListBorderPanel = new System.Windows.Forms.Panel();
            this._rateListUltraGrid = new TelveTro.Common.Controls.Grid.NaturalOrderGrid();
            _rateListBottomPanel = new FlowLayoutPanel();
            this._rateAddButton = new System.Windows.Forms.Button();
            this._rateDeleteButton = new System.Windows.Forms.Button();
            this._staffTargetsTabPage = new System.Windows.Forms.TabPage();
            this._staffTargetView = new TelveTro.Practice.Presentation.Setup.StaffTargetView();
            this._securityTabPage = new System.Windows.Forms.TabPage();
            _securityGroupsPanel = new Panel();
            _tableLayoutPanelSecurity = new TableLayoutPanel();
            _securityGroupsHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
            _groupPrivilegesUltraTree = new Infragistics.Win.UltraWinTree.UltraTree();
            _groupPrivilegesLabel = new TelveTro.Common.Controls.CaptionLabel();
            _memberOfCheckedListGrid = new TelveTro.Common.Controls.Grid.CheckedListGrid();
            _resetPasswordButton = new Button();
            _memberOfLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._customFieldsTabPage = new System.Windows.Forms.TabPage();
            this._customValueGrid = new Practice.Presentation.Setup.CustomValueGrid();
            this._memoTabPage = new System.Windows.Forms.TabPage();
            this._memoUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._staffErrorProvider = new Controls.PracticeErrorProvider();
            this._staffRateTableErrorProvider = new Controls.PracticeErrorProvider();
            this._staffBillingRateErrorProvider = new Controls.PracticeErrorProvider();
            this._staffSecurityErrorProvider = new Controls.PracticeErrorProvider();
            this._editMultipleLabel = new System.Windows.Forms.LinkLabel();
            this._listPanel.SuspendLayout();
            this._listBorderPanel.SuspendLayout();
            this._listCenterPanel.SuspendLayout();
            this._searchResultsPanel.SuspendLayout();
            this._detailPanel.SuspendLayout();
            this._detailBorderPanel.SuspendLayout();
            this._detailCenterPanel.SuspendLayout();
            this._detailItemPanel.SuspendLayout();
            this._detailBottomPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this._mainPanel.SuspendLayout();
            this._topPanel.SuspendLayout();
            this._staffTabControl.SuspendLayout();
            this._mainTabPage.SuspendLayout();
            _tableLayoutPanelMainTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._educationMetDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._experienceMetDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._examPassedDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._sortUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._firstUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dateCertifiedDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._certificationNumberUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._middleUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._officeSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._lastUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ssnFormattedTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._departmentDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._hiredDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._supervisorSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._typeDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._leftDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._statusDropDownList)).BeginInit();
            _flowLayoutPanel1.SuspendLayout();
            _contactInfoTabPage.SuspendLayout();
            this._benefitsTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._benefitsGrid)).BeginInit();
            this._skillsTabPage.SuspendLayout();
            _tableLayoutPanelSkillset.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._areaRatingAccessGrid)).BeginInit();
            this._ratesTabPage.SuspendLayout();
            _tableLayoutPanelRates.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._billingRatesAccessGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._effectiveDateDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._costRateCurrencyEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingRateTypeDropDownList)).BeginInit();
            this._rateListPanel.SuspendLayout();
            this._rateListBorderPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._rateListUltraGrid)).BeginInit();
            _rateListBottomPanel.SuspendLayout();
            this._staffTargetsTabPage.SuspendLayout();
            this._securityTabPage.SuspendLayout();
            _securityGroupsPanel.SuspendLayout();
            _tableLayoutPanelSecurity.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(_groupPrivilegesUltraTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(_memberOfCheckedListGrid)).BeginInit();
            this._customFieldsTabPage.SuspendLayout();
            this._memoTabPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._memoUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffRateTableErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffBillingRateErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffSecurityErrorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _viewDockTextLabel
            // 
            this._viewDockTextLabel.Size = new System.Drawing.Size(776, 26);
            // 
            // _searchFilterView
            // 
            this._searchFilterView.Size = new System.Drawing.Size(289, 55);
            // 
            // _listPanel
            // 
            this._listPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._listPanel.Size = new System.Drawing.Size(211, 539);
            // 
            // _listBorderPanel
            // 
            this._listBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._listBorderPanel.Size = new System.Drawing.Size(211, 508);
            // 
            // _listCenterPanel
            // 
            this._listCenterPanel.Size = new System.Drawing.Size(209, 506);
            // 
            // _searchResultsPanel
            // 
            this._searchResultsPanel.Size = new System.Drawing.Size(209, 506);
            // 
            // _searchResultsView
            // 
            this._searchResultsView.Size = new System.Drawing.Size(209, 506);
            // 
            // _detailPanel
            // 
            this._detailPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._detailPanel.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this._detailPanel.Size = new System.Drawing.Size(561, 539);
            // 
            // _detailBorderPanel
            // 
            this._detailBorderPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(45)))), ((int)(((byte)(150)))));
            this._detailBorderPanel.Size = new System.Drawing.Size(557, 508);
            // 
            // _detailCenterPanel
            // 
            this._detailCenterPanel.BackColor = System.Drawing.SystemColors.Control;
            this._detailCenterPanel.Padding = new System.Windows.Forms.Padding(3, 3, 1, 2);
            this._detailCenterPanel.Size = new System.Drawing.Size(555, 506);
            // 
            // _detailItemPanel
            // 
            this._detailItemPanel.Controls.Add(this._staffTabControl);
            this._detailItemPanel.Size = new System.Drawing.Size(551, 501);
            // 
            // _detailBottomPanel
            // 
            this._detailBottomPanel.Controls.Add(this._editMultipleLabel);
            this._detailBottomPanel.Location = new System.Drawing.Point(0, 508);
            this._detailBottomPanel.Size = new System.Drawing.Size(557, 31);
            this._detailBottomPanel.Controls.SetChildIndex(this._editMultipleLabel, 0);
            // 
            // _splitContainer
            // 
            this._splitContainer.Size = new System.Drawing.Size(776, 539);
            // 
            // _mainPanel
            // 
            this._mainPanel.Size = new System.Drawing.Size(776, 539);
            // 
            // _topPanel
            // 
            this._topPanel.Size = new System.Drawing.Size(776, 82);
            // 
            // _staffTabControl
            // 
            this._staffTabControl.Controls.Add(this._mainTabPage);
            this._staffTabControl.Controls.Add(this._contactInfoTabPage);
            this._staffTabControl.Controls.Add(this._benefitsTabPage);
            this._staffTabControl.Controls.Add(this._skillsTabPage);
            this._staffTabControl.Controls.Add(this._ratesTabPage);
            this._staffTabControl.Controls.Add(this._staffTargetsTabPage);
            this._staffTabControl.Controls.Add(this._securityTabPage);
            this._staffTabControl.Controls.Add(this._customFieldsTabPage);
            this._staffTabControl.Controls.Add(this._memoTabPage);
            this._staffTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._staffTabControl.Location = new System.Drawing.Point(0, 0);
            this._staffTabControl.Margin = new System.Windows.Forms.Padding(0);
            this._staffTabControl.Name = "_staffTabControl";
            this._staffTabControl.Padding = new System.Drawing.Point(0, 0);
            this._staffTabControl.SelectedIndex = 0;
            this._staffTabControl.Size = new System.Drawing.Size(551, 501);
            this._staffTabControl.TabIndex = 0;
            this._staffTabControl.SelectedIndexChanged += new System.EventHandler(_staffTabControl_SelectedIndexChanged);
            // 
            // _mainTabPage
            // 
            this._mainTabPage.AutoScroll = true;
            this._mainTabPage.Controls.Add(_tableLayoutPanelMainTab);
            this._mainTabPage.Location = new System.Drawing.Point(4, 22);
            this._mainTabPage.Margin = new System.Windows.Forms.Padding(0);
            this._mainTabPage.Name = "_mainTabPage";
            this._mainTabPage.Size = new System.Drawing.Size(543, 475);
            this._mainTabPage.TabIndex = 0;
            this._mainTabPage.UseVisualStyleBackColor = true;
            // 
            // _tableLayoutPanelMainTab
            // 
            _tableLayoutPanelMainTab.AutoScroll = true;
            _tableLayoutPanelMainTab.AutoScrollMinSize = new Size(450, 380);
            _tableLayoutPanelMainTab.ColumnCount = 10;
            _tableLayoutPanelMainTab.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelMainTab.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanelMainTab.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _tableLayoutPanelMainTab.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12F));
            _tableLayoutPanelMainTab.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50F));
            _tableLayoutPanelMainTab.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelMainTab.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelMainTab.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanelMainTab.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _tableLayoutPanelMainTab.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 13F));
            _tableLayoutPanelMainTab.Controls.Add(_personalImagePictureBox, 4, 1);
            _tableLayoutPanelMainTab.Controls.Add(this._cpaInfoHeaderLabel, 6, 0);
            _tableLayoutPanelMainTab.Controls.Add(this._idEnhancedUltraTextEditor, 2, 1);
            _tableLayoutPanelMainTab.Controls.Add(this._identificationHeaderLabel, 0, 0);
            _tableLayoutPanelMainTab.Controls.Add(this._educationMetDropDownCalendar, 8, 1);
            _tableLayoutPanelMainTab.Controls.Add(this._idLabel, 1, 1);
            _tableLayoutPanelMainTab.Controls.Add(this._educationMetLabel, 7, 1);
            _tableLayoutPanelMainTab.Controls.Add(this._groupingsHeaderLabel, 6, 6);
            _tableLayoutPanelMainTab.Controls.Add(this._experienceMetDropDownCalendar, 8, 2);
            _tableLayoutPanelMainTab.Controls.Add(this._examPassedDropDownCalendar, 8, 3);
            _tableLayoutPanelMainTab.Controls.Add(this._sortUltraTextEditor, 2, 2);
            _tableLayoutPanelMainTab.Controls.Add(this._experienceMetLabel, 7, 2);
            _tableLayoutPanelMainTab.Controls.Add(this._sortLabel, 1, 2);
            _tableLayoutPanelMainTab.Controls.Add(this._firstUltraTextEditor, 2, 3);
            _tableLayoutPanelMainTab.Controls.Add(this._dateCertifiedDropDownCalendar, 8, 4);
            _tableLayoutPanelMainTab.Controls.Add(this._certificationNumberUltraTextEditor, 8, 5);
            _tableLayoutPanelMainTab.Controls.Add(this._examPassedLabel, 7, 3);
            _tableLayoutPanelMainTab.Controls.Add(this._middleLabel, 1, 4);
            _tableLayoutPanelMainTab.Controls.Add(this._firstLabel, 1, 3);
            _tableLayoutPanelMainTab.Controls.Add(this._staffInfoHeaderLabel, 0, 6);
            _tableLayoutPanelMainTab.Controls.Add(this._middleUltraTextEditor, 2, 4);
            _tableLayoutPanelMainTab.Controls.Add(this._dateCertifiedLabel, 7, 4);
            _tableLayoutPanelMainTab.Controls.Add(this._officeSearchTextBox, 8, 7);
            _tableLayoutPanelMainTab.Controls.Add(this._lastUltraTextEditor, 2, 5);
            _tableLayoutPanelMainTab.Controls.Add(this._lastLabel, 1, 5);
            _tableLayoutPanelMainTab.Controls.Add(this._certificationNumberLabel, 7, 5);
            _tableLayoutPanelMainTab.Controls.Add(this._ssnFormattedTextBox, 2, 7);
            _tableLayoutPanelMainTab.Controls.Add(this._officeLabel, 7, 7);
            _tableLayoutPanelMainTab.Controls.Add(this._departmentDropDownList, 8, 8);
            _tableLayoutPanelMainTab.Controls.Add(this._ssnLabel, 1, 7);
            _tableLayoutPanelMainTab.Controls.Add(this._hiredDropDownCalendar, 2, 8);
            _tableLayoutPanelMainTab.Controls.Add(this._supervisorSearchTextBox, 8, 9);
            _tableLayoutPanelMainTab.Controls.Add(this._departmentLabel, 7, 8);
            _tableLayoutPanelMainTab.Controls.Add(this._typeDropDownList, 8, 10);
            _tableLayoutPanelMainTab.Controls.Add(this._hiredLabel, 1, 8);
            _tableLayoutPanelMainTab.Controls.Add(this._leftDropDownCalendar, 2, 9);
            _tableLayoutPanelMainTab.Controls.Add(this._supervisorLabel, 7, 9);
            _tableLayoutPanelMainTab.Controls.Add(this._leftLabel, 1, 9);
            _tableLayoutPanelMainTab.Controls.Add(this._staffSetupOptionsHeaderLabel, 0, 11);
            _tableLayoutPanelMainTab.Controls.Add(this._statusLabel, 1, 10);
            _tableLayoutPanelMainTab.Controls.Add(this._statusDropDownList, 2, 10);
            _tableLayoutPanelMainTab.Controls.Add(this._typeLabel, 7, 10);
            _tableLayoutPanelMainTab.Controls.Add(_flowLayoutPanel1, 1, 12);
            _tableLayoutPanelMainTab.Dock = DockStyle.Fill;
            _tableLayoutPanelMainTab.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanelMainTab.Margin = new Padding(0);
            _tableLayoutPanelMainTab.Name = "_tableLayoutPanelMainTab";
            _tableLayoutPanelMainTab.Padding = new Padding(8, 8, 0, 0);
            _tableLayoutPanelMainTab.RowCount = 14;
            _tableLayoutPanelMainTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMainTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMainTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMainTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMainTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMainTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMainTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMainTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMainTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMainTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMainTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMainTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMainTab.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelMainTab.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableLayoutPanelMainTab.Size = new System.Drawing.Size(543, 475);
            _tableLayoutPanelMainTab.TabIndex = 5;
            // 
            // _personalImagePictureBox
            // 
            _personalImagePictureBox.Dock = DockStyle.Fill;
            _personalImagePictureBox.Image = null;
            _personalImagePictureBox.Location = new Point(218, 39);
            _personalImagePictureBox.Name = "_personalImagePictureBox";
            _tableLayoutPanelMainTab.SetRowSpan(_personalImagePictureBox, 2);
            _personalImagePictureBox.Size = new Size(44, 50);
            _personalImagePictureBox.TabIndex = 5;
            _personalImagePictureBox.TabStop = false;
            _personalImagePictureBox.Click += new EventHandler(_personalImagePictureBox_Click);
            // 
            // _cpaInfoHeaderLabel
            // 
            this._cpaInfoHeaderLabel.AutoSize = true;
            _tableLayoutPanelMainTab.SetColumnSpan(this._cpaInfoHeaderLabel, 4);
            this._cpaInfoHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._cpaInfoHeaderLabel.Location = new System.Drawing.Point(276, 8);
            this._cpaInfoHeaderLabel.Name = "_cpaInfoHeaderLabel";
            this._cpaInfoHeaderLabel.Size = new System.Drawing.Size(264, 28);
            this._cpaInfoHeaderLabel.TabIndex = 0;
            // 
            // _idEnhancedUltraTextEditor
            // 
            this._idEnhancedUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this._idEnhancedUltraTextEditor.CharacterCasing = System.Windows.Forms.CharacterCasing.Upper;
            this._idEnhancedUltraTextEditor.Location = new System.Drawing.Point(94, 39);
            this._idEnhancedUltraTextEditor.MinimumSize = new System.Drawing.Size(80, 0);
            this._idEnhancedUltraTextEditor.Name = "_idEnhancedUltraTextEditor";
            this._idEnhancedUltraTextEditor.Nullable = false;
            this._idEnhancedUltraTextEditor.Size = new System.Drawing.Size(106, 21);
            this._idEnhancedUltraTextEditor.TabIndex = 1;
            // 
            // _identificationHeaderLabel
            // 
            this._identificationHeaderLabel.AutoSize = true;
            _tableLayoutPanelMainTab.SetColumnSpan(this._identificationHeaderLabel, 6);
            this._identificationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._identificationHeaderLabel.Location = new System.Drawing.Point(11, 8);
            this._identificationHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new System.Drawing.Size(262, 28);
            this._identificationHeaderLabel.TabIndex = 0;
            // 
            // _educationMetDropDownCalendar
            // 
            this._educationMetDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this._educationMetDropDownCalendar.Location = new System.Drawing.Point(420, 39);
            this._educationMetDropDownCalendar.MinimumSize = new System.Drawing.Size(80, 0);
            this._educationMetDropDownCalendar.Name = "_educationMetDropDownCalendar";
            this._educationMetDropDownCalendar.NonAutoSizeHeight = 21;
            this._educationMetDropDownCalendar.Size = new System.Drawing.Size(106, 22);
            this._educationMetDropDownCalendar.TabIndex = 10;
            this._educationMetDropDownCalendar.Value = new System.DateTime(2004, 3, 18, 0, 0, 0, 0);
            // 
            // _idLabel
            // 
            this._idLabel.AutoSize = true;
            this._idLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._idLabel.Location = new System.Drawing.Point(19, 36);
            this._idLabel.Name = "_idLabel";
            this._idLabel.Size = new System.Drawing.Size(69, 28);
            this._idLabel.TabIndex = 1;
            // 
            // _educationMetLabel
            // 
            this._educationMetLabel.AutoSize = true;
            this._educationMetLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._educationMetLabel.Location = new System.Drawing.Point(284, 36);
            this._educationMetLabel.Name = "_educationMetLabel";
            this._educationMetLabel.Size = new System.Drawing.Size(130, 28);
            this._educationMetLabel.TabIndex = 1;
            // 
            // _groupingsHeaderLabel
            // 
            this._groupingsHeaderLabel.AutoSize = true;
            _tableLayoutPanelMainTab.SetColumnSpan(this._groupingsHeaderLabel, 4);
            this._groupingsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._groupingsHeaderLabel.Location = new System.Drawing.Point(276, 176);
            this._groupingsHeaderLabel.Name = "_groupingsHeaderLabel";
            this._groupingsHeaderLabel.Size = new System.Drawing.Size(264, 28);
            this._groupingsHeaderLabel.TabIndex = 0;
            // 
            // _experienceMetDropDownCalendar
            // 
            this._experienceMetDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this._experienceMetDropDownCalendar.Location = new System.Drawing.Point(420, 67);
            this._experienceMetDropDownCalendar.Name = "_experienceMetDropDownCalendar";
            this._experienceMetDropDownCalendar.NonAutoSizeHeight = 21;
            this._experienceMetDropDownCalendar.Size = new System.Drawing.Size(106, 22);
            this._experienceMetDropDownCalendar.TabIndex = 11;
            this._experienceMetDropDownCalendar.Value = new System.DateTime(2004, 3, 18, 0, 0, 0, 0);
            // 
            // _examPassedDropDownCalendar
            // 
            this._examPassedDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this._examPassedDropDownCalendar.Location = new System.Drawing.Point(420, 95);
            this._examPassedDropDownCalendar.Name = "_examPassedDropDownCalendar";
            this._examPassedDropDownCalendar.NonAutoSizeHeight = 21;
            this._examPassedDropDownCalendar.Size = new System.Drawing.Size(106, 22);
            this._examPassedDropDownCalendar.TabIndex = 12;
            this._examPassedDropDownCalendar.Value = new System.DateTime(2004, 3, 18, 0, 0, 0, 0);
            // 
            // _sortUltraTextEditor
            // 
            this._sortUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this._sortUltraTextEditor.Location = new System.Drawing.Point(94, 67);
            this._sortUltraTextEditor.Name = "_sortUltraTextEditor";
            this._sortUltraTextEditor.Size = new System.Drawing.Size(106, 21);
            this._sortUltraTextEditor.TabIndex = 2;
            // 
            // _experienceMetLabel
            // 
            this._experienceMetLabel.AutoSize = true;
            this._experienceMetLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._experienceMetLabel.Location = new System.Drawing.Point(284, 64);
            this._experienceMetLabel.Name = "_experienceMetLabel";
            this._experienceMetLabel.Size = new System.Drawing.Size(130, 28);
            this._experienceMetLabel.TabIndex = 3;
            // 
            // _sortLabel
            // 
            this._sortLabel.AutoSize = true;
            this._sortLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._sortLabel.Location = new System.Drawing.Point(19, 64);
            this._sortLabel.Name = "_sortLabel";
            this._sortLabel.Size = new System.Drawing.Size(69, 28);
            this._sortLabel.TabIndex = 3;
            // 
            // _firstUltraTextEditor
            // 
            this._firstUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            _tableLayoutPanelMainTab.SetColumnSpan(this._firstUltraTextEditor, 3);
            this._firstUltraTextEditor.Location = new System.Drawing.Point(94, 95);
            this._firstUltraTextEditor.Name = "_firstUltraTextEditor";
            this._firstUltraTextEditor.Size = new System.Drawing.Size(168, 21);
            this._firstUltraTextEditor.TabIndex = 3;
            // 
            // _dateCertifiedDropDownCalendar
            // 
            this._dateCertifiedDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this._dateCertifiedDropDownCalendar.Location = new System.Drawing.Point(420, 123);
            this._dateCertifiedDropDownCalendar.Name = "_dateCertifiedDropDownCalendar";
            this._dateCertifiedDropDownCalendar.NonAutoSizeHeight = 21;
            this._dateCertifiedDropDownCalendar.Size = new System.Drawing.Size(106, 22);
            this._dateCertifiedDropDownCalendar.TabIndex = 13;
            this._dateCertifiedDropDownCalendar.Value = new System.DateTime(2004, 3, 18, 0, 0, 0, 0);
            // 
            // _certificationNumberUltraTextEditor
            // 
            this._certificationNumberUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this._certificationNumberUltraTextEditor.Location = new System.Drawing.Point(420, 151);
            this._certificationNumberUltraTextEditor.Name = "_certificationNumberUltraTextEditor";
            this._certificationNumberUltraTextEditor.Size = new System.Drawing.Size(106, 21);
            this._certificationNumberUltraTextEditor.TabIndex = 14;
            // 
            // _examPassedLabel
            // 
            this._examPassedLabel.AutoSize = true;
            this._examPassedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._examPassedLabel.Location = new System.Drawing.Point(284, 92);
            this._examPassedLabel.Name = "_examPassedLabel";
            this._examPassedLabel.Size = new System.Drawing.Size(130, 28);
            this._examPassedLabel.TabIndex = 5;
            // 
            // _middleLabel
            // 
            this._middleLabel.AutoSize = true;
            this._middleLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._middleLabel.Location = new System.Drawing.Point(19, 120);
            this._middleLabel.Name = "_middleLabel";
            this._middleLabel.Size = new System.Drawing.Size(69, 28);
            this._middleLabel.TabIndex = 8;
            // 
            // _firstLabel
            // 
            this._firstLabel.AutoSize = true;
            this._firstLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._firstLabel.Location = new System.Drawing.Point(19, 92);
            this._firstLabel.Name = "_firstLabel";
            this._firstLabel.Size = new System.Drawing.Size(69, 28);
            this._firstLabel.TabIndex = 6;
            // 
            // _staffInfoHeaderLabel
            // 
            this._staffInfoHeaderLabel.AutoSize = true;
            _tableLayoutPanelMainTab.SetColumnSpan(this._staffInfoHeaderLabel, 6);
            this._staffInfoHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._staffInfoHeaderLabel.Location = new System.Drawing.Point(11, 176);
            this._staffInfoHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this._staffInfoHeaderLabel.Name = "_staffInfoHeaderLabel";
            this._staffInfoHeaderLabel.Size = new System.Drawing.Size(262, 28);
            this._staffInfoHeaderLabel.TabIndex = 0;
            // 
            // _middleUltraTextEditor
            // 
            this._middleUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            _tableLayoutPanelMainTab.SetColumnSpan(this._middleUltraTextEditor, 3);
            this._middleUltraTextEditor.Location = new System.Drawing.Point(94, 123);
            this._middleUltraTextEditor.Name = "_middleUltraTextEditor";
            this._middleUltraTextEditor.Size = new System.Drawing.Size(168, 21);
            this._middleUltraTextEditor.TabIndex = 4;
            // 
            // _dateCertifiedLabel
            // 
            this._dateCertifiedLabel.AutoSize = true;
            this._dateCertifiedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._dateCertifiedLabel.Location = new System.Drawing.Point(284, 120);
            this._dateCertifiedLabel.Name = "_dateCertifiedLabel";
            this._dateCertifiedLabel.Size = new System.Drawing.Size(130, 28);
            this._dateCertifiedLabel.TabIndex = 7;
            // 
            // _officeSearchTextBox
            // 
            this._officeSearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this._officeSearchTextBox.Location = new System.Drawing.Point(420, 207);
            this._officeSearchTextBox.Name = "_officeSearchTextBox";
            this._officeSearchTextBox.Size = new System.Drawing.Size(106, 21);
            this._officeSearchTextBox.TabIndex = 15;
            this._officeSearchTextBox.UseDescriptionForDisplayMember = true;
            // 
            // _lastUltraTextEditor
            // 
            this._lastUltraTextEditor.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            _tableLayoutPanelMainTab.SetColumnSpan(this._lastUltraTextEditor, 3);
            this._lastUltraTextEditor.Location = new System.Drawing.Point(94, 151);
            this._lastUltraTextEditor.Name = "_lastUltraTextEditor";
            this._lastUltraTextEditor.Size = new System.Drawing.Size(168, 21);
            this._lastUltraTextEditor.TabIndex = 5;
            // 
            // _lastLabel
            // 
            this._lastLabel.AutoSize = true;
            this._lastLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._lastLabel.Location = new System.Drawing.Point(19, 148);
            this._lastLabel.Name = "_lastLabel";
            this._lastLabel.Size = new System.Drawing.Size(69, 28);
            this._lastLabel.TabIndex = 10;
            // 
            // _certificationNumberLabel
            // 
            this._certificationNumberLabel.AutoSize = true;
            this._certificationNumberLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._certificationNumberLabel.Location = new System.Drawing.Point(284, 148);
            this._certificationNumberLabel.Name = "_certificationNumberLabel";
            this._certificationNumberLabel.Size = new System.Drawing.Size(130, 28);
            this._certificationNumberLabel.TabIndex = 9;
            // 
            // _ssnFormattedTextBox
            // 
            this._ssnFormattedTextBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            _tableLayoutPanelMainTab.SetColumnSpan(this._ssnFormattedTextBox, 3);
            this._ssnFormattedTextBox.Format = FormatType.SsnOrEin;
            this._ssnFormattedTextBox.Location = new System.Drawing.Point(94, 207);
            this._ssnFormattedTextBox.Name = "_ssnFormattedTextBox";
            this._ssnFormattedTextBox.Size = new System.Drawing.Size(168, 21);
            this._ssnFormattedTextBox.SsnOrEinDefaultFormat = FormatType.Ssn;
            this._ssnFormattedTextBox.TabIndex = 6;
            // 
            // _officeLabel
            // 
            this._officeLabel.AutoSize = true;
            this._officeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._officeLabel.Location = new System.Drawing.Point(284, 204);
            this._officeLabel.Name = "_officeLabel";
            this._officeLabel.Size = new System.Drawing.Size(130, 28);
            this._officeLabel.TabIndex = 1;
            // 
            // _departmentDropDownList
            // 
            this._departmentDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this._departmentDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._departmentDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            this._departmentDropDownList.Location = new System.Drawing.Point(420, 235);
            this._departmentDropDownList.Name = "_departmentDropDownList";
            this._departmentDropDownList.RequireValidTextForDisplay = false;
            this._departmentDropDownList.Size = new System.Drawing.Size(106, 22);
            this._departmentDropDownList.TabIndex = 16;
            // 
            // _ssnLabel
            // 
            this._ssnLabel.AutoSize = true;
            this._ssnLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ssnLabel.Location = new System.Drawing.Point(19, 204);
            this._ssnLabel.Name = "_ssnLabel";
            this._ssnLabel.Size = new System.Drawing.Size(69, 28);
            this._ssnLabel.TabIndex = 1;
            // 
            // _hiredDropDownCalendar
            // 
            this._hiredDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            _tableLayoutPanelMainTab.SetColumnSpan(this._hiredDropDownCalendar, 3);
            this._hiredDropDownCalendar.Location = new System.Drawing.Point(94, 235);
            this._hiredDropDownCalendar.Name = "_hiredDropDownCalendar";
            this._hiredDropDownCalendar.NonAutoSizeHeight = 21;
            this._hiredDropDownCalendar.Size = new System.Drawing.Size(168, 22);
            this._hiredDropDownCalendar.TabIndex = 7;
            this._hiredDropDownCalendar.Value = new System.DateTime(2004, 3, 18, 0, 0, 0, 0);
            this._hiredDropDownCalendar.Validated += new System.EventHandler(this._hiredDropDownCalendar_Validated);
            // 
            // _supervisorSearchTextBox
            // 
            this._supervisorSearchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this._supervisorSearchTextBox.Location = new System.Drawing.Point(420, 263);
            this._supervisorSearchTextBox.Name = "_supervisorSearchTextBox";
            this._supervisorSearchTextBox.Size = new System.Drawing.Size(106, 21);
            this._supervisorSearchTextBox.TabIndex = 17;
            // 
            // _departmentLabel
            // 
            this._departmentLabel.AutoSize = true;
            this._departmentLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._departmentLabel.Location = new System.Drawing.Point(284, 232);
            this._departmentLabel.Name = "_departmentLabel";
            this._departmentLabel.Size = new System.Drawing.Size(130, 28);
            this._departmentLabel.TabIndex = 3;
            // 
            // _typeDropDownList
            // 
            this._typeDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this._typeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            appearance2.BackColor = System.Drawing.SystemColors.Control;
            this._typeDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance2;
            this._typeDropDownList.Location = new System.Drawing.Point(420, 291);
            this._typeDropDownList.Name = "_typeDropDownList";
            this._typeDropDownList.RequireValidTextForDisplay = false;
            this._typeDropDownList.Size = new System.Drawing.Size(106, 22);
            this._typeDropDownList.TabIndex = 18;
            this._typeDropDownList.Validated += new System.EventHandler(this._typeDropDownList_Validated);
            // 
            // _hiredLabel
            // 
            this._hiredLabel.AutoSize = true;
            this._hiredLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._hiredLabel.Location = new System.Drawing.Point(19, 232);
            this._hiredLabel.Name = "_hiredLabel";
            this._hiredLabel.Size = new System.Drawing.Size(69, 28);
            this._hiredLabel.TabIndex = 3;
            // 
            // _leftDropDownCalendar
            // 
            this._leftDropDownCalendar.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            _tableLayoutPanelMainTab.SetColumnSpan(this._leftDropDownCalendar, 3);
            this._leftDropDownCalendar.Location = new System.Drawing.Point(94, 263);
            this._leftDropDownCalendar.Name = "_leftDropDownCalendar";
            this._leftDropDownCalendar.NonAutoSizeHeight = 21;
            this._leftDropDownCalendar.Size = new System.Drawing.Size(168, 22);
            this._leftDropDownCalendar.TabIndex = 8;
            this._leftDropDownCalendar.Value = new System.DateTime(2004, 3, 18, 0, 0, 0, 0);
            this._leftDropDownCalendar.Validated += new System.EventHandler(this._leftDropDownCalendar_Validated);
            // 
            // _supervisorLabel
            // 
            this._supervisorLabel.AutoSize = true;
            this._supervisorLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._supervisorLabel.Location = new System.Drawing.Point(284, 260);
            this._supervisorLabel.Name = "_supervisorLabel";
            this._supervisorLabel.Size = new System.Drawing.Size(130, 28);
            this._supervisorLabel.TabIndex = 5;
            // 
            // _leftLabel
            // 
            this._leftLabel.AutoSize = true;
            this._leftLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._leftLabel.Location = new System.Drawing.Point(19, 260);
            this._leftLabel.Name = "_leftLabel";
            this._leftLabel.Size = new System.Drawing.Size(69, 28);
            this._leftLabel.TabIndex = 5;
            // 
            // _staffSetupOptionsHeaderLabel
            // 
            this._staffSetupOptionsHeaderLabel.AutoSize = true;
            _tableLayoutPanelMainTab.SetColumnSpan(this._staffSetupOptionsHeaderLabel, 6);
            this._staffSetupOptionsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._staffSetupOptionsHeaderLabel.Location = new System.Drawing.Point(11, 316);
            this._staffSetupOptionsHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this._staffSetupOptionsHeaderLabel.Name = "_staffSetupOptionsHeaderLabel";
            this._staffSetupOptionsHeaderLabel.Size = new System.Drawing.Size(262, 28);
            this._staffSetupOptionsHeaderLabel.TabIndex = 2;
            // 
            // _statusLabel
            // 
            this._statusLabel.AutoSize = true;
            this._statusLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._statusLabel.Location = new System.Drawing.Point(19, 288);
            this._statusLabel.Name = "_statusLabel";
            this._statusLabel.Size = new System.Drawing.Size(69, 28);
            this._statusLabel.TabIndex = 7;
            // 
            // _statusDropDownList
            // 
            this._statusDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right;
            this._statusDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            _tableLayoutPanelMainTab.SetColumnSpan(this._statusDropDownList, 3);
            appearance3.BackColor = System.Drawing.SystemColors.Control;
            this._statusDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance3;
            this._statusDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._statusDropDownList.Location = new System.Drawing.Point(94, 291);
            this._statusDropDownList.Name = "_statusDropDownList";
            this._statusDropDownList.RequireValidTextForDisplay = false;
            this._statusDropDownList.Size = new System.Drawing.Size(168, 22);
            this._statusDropDownList.TabIndex = 9;
            this._statusDropDownList.Validating += new CancelEventHandler(this.StatusDropDownList_Validating);
            // 
            // _typeLabel
            // 
            this._typeLabel.AutoSize = true;
            this._typeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._typeLabel.Location = new System.Drawing.Point(284, 288);
            this._typeLabel.Name = "_typeLabel";
            this._typeLabel.Size = new System.Drawing.Size(130, 28);
            this._typeLabel.TabIndex = 7;
            // 
            // _flowLayoutPanel1
            // 
            _flowLayoutPanel1.AutoSize = true;
            _flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _tableLayoutPanelMainTab.SetColumnSpan(_flowLayoutPanel1, 8);
            _flowLayoutPanel1.Controls.Add(_userPreferenceLabel);
            _flowLayoutPanel1.Controls.Add(this._userPreferencesUltraButton);
            _flowLayoutPanel1.Location = new System.Drawing.Point(16, 344);
            _flowLayoutPanel1.Margin = new Padding(0);
            _flowLayoutPanel1.Name = "_flowLayoutPanel1";
            _flowLayoutPanel1.Size = new System.Drawing.Size(145, 28);
            _flowLayoutPanel1.TabIndex = 19;
            _flowLayoutPanel1.WrapContents = false;
            // 
            // _userPreferenceLabel
            // 
            _userPreferenceLabel.AddColon = false;
            _userPreferenceLabel.AutoSize = true;
            _userPreferenceLabel.Dock = DockStyle.Fill;
            _userPreferenceLabel.Location = new System.Drawing.Point(3, 0);
            _userPreferenceLabel.Name = "_userPreferenceLabel";
            _userPreferenceLabel.Size = new System.Drawing.Size(111, 28);
            _userPreferenceLabel.TabIndex = 9;
            // 
            // _userPreferencesUltraButton
            // 
            appearance4.ImageHAlign = Infragistics.Win.HAlign.Center;
            this._userPreferencesUltraButton.Appearance = appearance4;
            this._userPreferencesUltraButton.Location = new System.Drawing.Point(120, 3);
            this._userPreferencesUltraButton.Name = "_userPreferencesUltraButton";
            this._userPreferencesUltraButton.Size = new System.Drawing.Size(22, 22);
            this._userPreferencesUltraButton.TabIndex = 19;
            this._userPreferencesUltraButton.Click += new System.EventHandler(this._userPreferencesUltraButton_Click);
            // 
            // _contactInfoTabPage
            // 
            _contactInfoTabPage.Controls.Add(this._contactSetupControl);
            _contactInfoTabPage.Location = new System.Drawing.Point(4, 22);
            _contactInfoTabPage.Name = "_contactInfoTabPage";
            _contactInfoTabPage.Size = new System.Drawing.Size(543, 475);
            _contactInfoTabPage.TabIndex = 1;
            _contactInfoTabPage.UseVisualStyleBackColor = true;
            // 
            // _contactSetupControl
            // 
            this._contactSetupControl.AutoScrollMargin = new System.Drawing.Size(20, 20);
            this._contactSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._contactSetupControl.Enabled = true;
            this._contactSetupControl.Location = new System.Drawing.Point(0, 0);
            this._contactSetupControl.Margin = new System.Windows.Forms.Padding(0, 2, 2, 2);
            this._contactSetupControl.Name = "_contactSetupControl";
            this._contactSetupControl.Padding = new System.Windows.Forms.Padding(8, 12, 0, 0);
            this._contactSetupControl.Size = new System.Drawing.Size(543, 475);
            this._contactSetupControl.TabIndex = 1;
            this._contactSetupControl.ReloadData += new System.EventHandler(this.ContactSetupControl_ReloadData);
            // 
            // _benefitsTabPage
            // 
            this._benefitsTabPage.Controls.Add(this._benefitsGrid);
            this._benefitsTabPage.Location = new System.Drawing.Point(4, 22);
            this._benefitsTabPage.Margin = new System.Windows.Forms.Padding(0);
            this._benefitsTabPage.Name = "_benefitsTabPage";
            this._benefitsTabPage.Padding = new System.Windows.Forms.Padding(0, 2, 1, 0);
            this._benefitsTabPage.Size = new System.Drawing.Size(359, 318);
            this._benefitsTabPage.TabIndex = 6;
            this._benefitsTabPage.UseVisualStyleBackColor = true;
            // 
            // _benefitsGrid
            // 
            this._benefitsGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            this._benefitsGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._benefitsGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._benefitsGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            appearance5.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._benefitsGrid.DisplayLayout.Override.RowAppearance = appearance5;
            this._benefitsGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._benefitsGrid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            this._benefitsGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._benefitsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._benefitsGrid.Location = new System.Drawing.Point(0, 2);
            this._benefitsGrid.Margin = new System.Windows.Forms.Padding(0);
            this._benefitsGrid.Name = "_benefitsGrid";
            this._benefitsGrid.ReadOnlyTemplateOnBottom = true;
            this._benefitsGrid.Size = new System.Drawing.Size(358, 316);
            this._benefitsGrid.TabIndex = 11;
            this._benefitsGrid.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this._benefitsGrid_AfterCellUpdate);
            this._benefitsGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._benefitsGrid_InitializeLayout);
            this._benefitsGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this._benefitsGrid_InitializeRow);
            this._benefitsGrid.AfterEnterEditMode += new System.EventHandler(this._benefitsGrid_AfterEnterEditMode);
            this._benefitsGrid.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this._benefitsGrid_ClickCellButton);
            this._benefitsGrid.BeforeExitEditMode += new Infragistics.Win.UltraWinGrid.BeforeExitEditModeEventHandler(this._benefitsGrid_BeforeExitEditMode);
            this._benefitsGrid.BeforeCellUpdate += new Infragistics.Win.UltraWinGrid.BeforeCellUpdateEventHandler(this._benefitsGrid_BeforeCellUpdate);
            this._benefitsGrid.Enter += new System.EventHandler(this._benefitsGrid_Enter);
            // 
            // _skillsTabPage
            // 
            this._skillsTabPage.Controls.Add(_tableLayoutPanelSkillset);
            this._skillsTabPage.Location = new System.Drawing.Point(4, 22);
            this._skillsTabPage.Margin = new System.Windows.Forms.Padding(0);
            this._skillsTabPage.Name = "_skillsTabPage";
            this._skillsTabPage.Size = new System.Drawing.Size(359, 318);
            this._skillsTabPage.TabIndex = 2;
            this._skillsTabPage.UseVisualStyleBackColor = true;
            // 
            // _tableLayoutPanelSkillset
            // 
            _tableLayoutPanelSkillset.ColumnCount = 3;
            _tableLayoutPanelSkillset.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSkillset.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _tableLayoutPanelSkillset.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSkillset.Controls.Add(this._areaRatingAccessGrid, 1, 1);
            _tableLayoutPanelSkillset.Controls.Add(_skillsHeaderLabel, 0, 0);
            _tableLayoutPanelSkillset.Dock = DockStyle.Fill;
            _tableLayoutPanelSkillset.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanelSkillset.Margin = new Padding(0);
            _tableLayoutPanelSkillset.Name = "_tableLayoutPanelSkillset";
            _tableLayoutPanelSkillset.Padding = new Padding(8, 8, 0, 0);
            _tableLayoutPanelSkillset.RowCount = 2;
            _tableLayoutPanelSkillset.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelSkillset.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableLayoutPanelSkillset.Size = new System.Drawing.Size(359, 318);
            _tableLayoutPanelSkillset.TabIndex = 22;
            // 
            // _areaRatingAccessGrid
            // 
            this._areaRatingAccessGrid.ContextMenu = this._skillSetContextMenu;
            this._areaRatingAccessGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._areaRatingAccessGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this._areaRatingAccessGrid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            this._areaRatingAccessGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._areaRatingAccessGrid.Location = new System.Drawing.Point(16, 36);
            this._areaRatingAccessGrid.Margin = new System.Windows.Forms.Padding(0);
            this._areaRatingAccessGrid.Name = "_areaRatingAccessGrid";
            this._areaRatingAccessGrid.Size = new System.Drawing.Size(335, 282);
            this._areaRatingAccessGrid.TabIndex = 12;
            this._areaRatingAccessGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._areaRatingAccessGrid_InitializeLayout);
            this._areaRatingAccessGrid.Enter += new System.EventHandler(this._areaRatingAccessGrid_Enter);
            // 
            // _skillSetContextMenu
            // 
            this._skillSetContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this._skillSetMenuItemSeperator,
            this._deleteSkillSetMenuItem});
            this._skillSetContextMenu.Popup += new System.EventHandler(this._skillSetContextMenu_Popup);
            // 
            // _skillSetMenuItemSeperator
            // 
            this._skillSetMenuItemSeperator.Index = 0;
            this._skillSetMenuItemSeperator.Text = "-";
            // 
            // _deleteSkillSetMenuItem
            // 
            this._deleteSkillSetMenuItem.Index = 1;
            this._deleteSkillSetMenuItem.Text = "";
            this._deleteSkillSetMenuItem.Click += new System.EventHandler(this._deleteSkillSetMenuItem_Click);
            // 
            // _skillsHeaderLabel
            // 
            _skillsHeaderLabel.AutoSize = true;
            _tableLayoutPanelSkillset.SetColumnSpan(_skillsHeaderLabel, 3);
            _skillsHeaderLabel.Dock = DockStyle.Fill;
            _skillsHeaderLabel.Location = new System.Drawing.Point(11, 8);
            _skillsHeaderLabel.Name = "_skillsHeaderLabel";
            _skillsHeaderLabel.Size = new System.Drawing.Size(345, 28);
            _skillsHeaderLabel.TabIndex = 15;
            // 
            // _ratesTabPage
            // 
            this._ratesTabPage.Controls.Add(_tableLayoutPanelRates);
            this._ratesTabPage.Controls.Add(this._rateListSplitter);
            this._ratesTabPage.Controls.Add(this._rateListPanel);
            this._ratesTabPage.Location = new System.Drawing.Point(4, 22);
            this._ratesTabPage.Margin = new System.Windows.Forms.Padding(0);
            this._ratesTabPage.Name = "_ratesTabPage";
            this._ratesTabPage.Size = new System.Drawing.Size(359, 318);
            this._ratesTabPage.TabIndex = 2;
            this._ratesTabPage.UseVisualStyleBackColor = true;
            this._ratesTabPage.Layout += new System.Windows.Forms.LayoutEventHandler(this._ratesTabPage_Layout);
            // 
            // _tableLayoutPanelRates
            // 
            _tableLayoutPanelRates.AutoScroll = true;
            _tableLayoutPanelRates.AutoScrollMinSize = new Size(380, 390);
            _tableLayoutPanelRates.ColumnCount = 5;
            _tableLayoutPanelRates.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelRates.ColumnStyles.Add(new ColumnStyle());
            _tableLayoutPanelRates.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _tableLayoutPanelRates.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _tableLayoutPanelRates.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 11F));
            _tableLayoutPanelRates.Controls.Add(this._ratesIdentificationHeaderLabel, 0, 1);
            _tableLayoutPanelRates.Controls.Add(this._billingRatesAccessGrid, 1, 5);
            _tableLayoutPanelRates.Controls.Add(this._effectiveDateDropDownCalendar, 2, 2);
            _tableLayoutPanelRates.Controls.Add(this._billingRatesLabel, 1, 4);
            _tableLayoutPanelRates.Controls.Add(this._costRateLabel, 1, 3);
            _tableLayoutPanelRates.Controls.Add(this._effectiveDateLabel, 1, 2);
            _tableLayoutPanelRates.Controls.Add(this._costRateCurrencyEditor, 2, 3);
            _tableLayoutPanelRates.Controls.Add(this._billingRateTypeDropDownList, 3, 3);
            _tableLayoutPanelRates.Dock = System.Windows.Forms.DockStyle.Fill;
            _tableLayoutPanelRates.Location = new System.Drawing.Point(104, 0);
            _tableLayoutPanelRates.Margin = new System.Windows.Forms.Padding(0);
            _tableLayoutPanelRates.Name = "_tableLayoutPanelRates";
            _tableLayoutPanelRates.RowCount = 6;
            _tableLayoutPanelRates.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            _tableLayoutPanelRates.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            _tableLayoutPanelRates.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            _tableLayoutPanelRates.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            _tableLayoutPanelRates.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            _tableLayoutPanelRates.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            _tableLayoutPanelRates.Size = new System.Drawing.Size(255, 318);
            _tableLayoutPanelRates.TabIndex = 18;
            // 
            // _ratesIdentificationHeaderLabel
            // 
            this._ratesIdentificationHeaderLabel.AutoSize = true;
            _tableLayoutPanelRates.SetColumnSpan(this._ratesIdentificationHeaderLabel, 5);
            this._ratesIdentificationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ratesIdentificationHeaderLabel.Location = new System.Drawing.Point(3, 8);
            this._ratesIdentificationHeaderLabel.Name = "_ratesIdentificationHeaderLabel";
            this._ratesIdentificationHeaderLabel.Size = new System.Drawing.Size(374, 28);
            this._ratesIdentificationHeaderLabel.TabIndex = 15;
            // 
            // _billingRatesAccessGrid
            // 
            _tableLayoutPanelRates.SetColumnSpan(this._billingRatesAccessGrid, 3);
            this._billingRatesAccessGrid.ContextMenu = this._rateGridContextMenu;
            this._billingRatesAccessGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._billingRatesAccessGrid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            this._billingRatesAccessGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billingRatesAccessGrid.Location = new System.Drawing.Point(8, 120);
            this._billingRatesAccessGrid.Margin = new System.Windows.Forms.Padding(0);
            this._billingRatesAccessGrid.Name = "_billingRatesAccessGrid";
            this._billingRatesAccessGrid.Size = new System.Drawing.Size(361, 270);
            this._billingRatesAccessGrid.TabIndex = 12;
            this._billingRatesAccessGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.BillingRatesAccessGrid_InitializeLayout);
            this._billingRatesAccessGrid.AfterRowActivate += new System.EventHandler(this.BillingRatesAccessGrid_AfterRowActivate);
            this._billingRatesAccessGrid.BeforeExitEditMode += new Infragistics.Win.UltraWinGrid.BeforeExitEditModeEventHandler(this.BillingRatesAccessGrid_BeforeExitEditMode);
            this._billingRatesAccessGrid.Error += new Infragistics.Win.UltraWinGrid.ErrorEventHandler(_billingRatesAccessGrid_Error);
            this._billingRatesAccessGrid.Enter += new System.EventHandler(this.BillingRatesAccessGrid_Enter);
            // 
            // _rateGridContextMenu
            // 
            this._rateGridContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this._separatorMenuItem,
            this._deleteMenuItem});
            this._rateGridContextMenu.Popup += new System.EventHandler(this.RateGridContextMenu_Popup);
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
            this._deleteMenuItem.Click += new System.EventHandler(this._deleteMenuItem_Click);
            // 
            // _effectiveDateDropDownCalendar
            // 
            this._effectiveDateDropDownCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
            this._effectiveDateDropDownCalendar.Location = new System.Drawing.Point(120, 39);
            this._effectiveDateDropDownCalendar.Name = "_effectiveDateDropDownCalendar";
            this._effectiveDateDropDownCalendar.NonAutoSizeHeight = 21;
            this._effectiveDateDropDownCalendar.Size = new System.Drawing.Size(120, 22);
            this._effectiveDateDropDownCalendar.TabIndex = 7;
            this._effectiveDateDropDownCalendar.Value = new System.DateTime(2004, 3, 23, 0, 0, 0, 0);
            this._effectiveDateDropDownCalendar.Validated += new System.EventHandler(this._effectiveDate_DropDownCalendarOnValidated);
            // 
            // _billingRatesLabel
            // 
            this._billingRatesLabel.AutoSize = true;
            this._billingRatesLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._billingRatesLabel.Location = new System.Drawing.Point(11, 92);
            this._billingRatesLabel.Name = "_billingRatesLabel";
            this._billingRatesLabel.Size = new System.Drawing.Size(103, 28);
            this._billingRatesLabel.TabIndex = 13;
            // 
            // _costRateLabel
            // 
            this._costRateLabel.AutoSize = true;
            this._costRateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._costRateLabel.Location = new System.Drawing.Point(11, 64);
            this._costRateLabel.Name = "_costRateLabel";
            this._costRateLabel.Size = new System.Drawing.Size(103, 28);
            this._costRateLabel.TabIndex = 1;
            // 
            // _effectiveDateLabel
            // 
            this._effectiveDateLabel.AutoSize = true;
            this._effectiveDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._effectiveDateLabel.Location = new System.Drawing.Point(11, 36);
            this._effectiveDateLabel.Name = "_effectiveDateLabel";
            this._effectiveDateLabel.Size = new System.Drawing.Size(103, 28);
            this._effectiveDateLabel.TabIndex = 0;
            // 
            // _costRateCurrencyEditor
            // 
            appearance6.TextHAlignAsString = "Right";
            this._costRateCurrencyEditor.Appearance = appearance6;
            this._costRateCurrencyEditor.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.Standard;
            this._costRateCurrencyEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._costRateCurrencyEditor.ImpliedDecimal = ImpliedDecimalType.Billing;
            this._costRateCurrencyEditor.Location = new System.Drawing.Point(120, 67);
            this._costRateCurrencyEditor.Name = "_costRateCurrencyEditor";
            this._costRateCurrencyEditor.Size = new System.Drawing.Size(120, 21);
            this._costRateCurrencyEditor.TabIndex = 10;
            this._costRateCurrencyEditor.UseSymbols = true;
            // 
            // _billingRateTypeDropDownList
            // 
            this._billingRateTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            appearance7.BackColor = System.Drawing.SystemColors.Control;
            this._billingRateTypeDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance7;
            this._billingRateTypeDropDownList.Location = new System.Drawing.Point(246, 67);
            this._billingRateTypeDropDownList.Name = "_billingRateTypeDropDownList";
            this._billingRateTypeDropDownList.RequireValidTextForDisplay = false;
            this._billingRateTypeDropDownList.Size = new System.Drawing.Size(99, 22);
            this._billingRateTypeDropDownList.TabIndex = 14;
            this._billingRateTypeDropDownList.Visible = false;
            // 
            // _rateListSplitter
            // 
            this._rateListSplitter.Location = new System.Drawing.Point(100, 0);
            this._rateListSplitter.MinSize = 100;
            this._rateListSplitter.Name = "_rateListSplitter";
            this._rateListSplitter.Size = new System.Drawing.Size(4, 318);
            this._rateListSplitter.TabIndex = 0;
            this._rateListSplitter.TabStop = false;
            // 
            // _rateListPanel
            // 
            this._rateListPanel.Controls.Add(this._rateListBorderPanel);
            this._rateListPanel.Controls.Add(_rateListBottomPanel);
            this._rateListPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this._rateListPanel.Location = new System.Drawing.Point(0, 0);
            this._rateListPanel.Margin = new System.Windows.Forms.Padding(0);
            this._rateListPanel.Name = "_rateListPanel";
            this._rateListPanel.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this._rateListPanel.Size = new System.Drawing.Size(100, 318);
            this._rateListPanel.TabIndex = 16;
            // 
            // _rateListBorderPanel
            // 
            this._rateListBorderPanel.Controls.Add(this._rateListUltraGrid);
            this._rateListBorderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._rateListBorderPanel.Location = new System.Drawing.Point(0, 2);
            this._rateListBorderPanel.Margin = new System.Windows.Forms.Padding(0);
            this._rateListBorderPanel.Name = "_rateListBorderPanel";
            this._rateListBorderPanel.Size = new System.Drawing.Size(100, 281);
            this._rateListBorderPanel.TabIndex = 1;
            // 
            // _rateListUltraGrid
            // 
            this._rateListUltraGrid.Cursor = System.Windows.Forms.Cursors.Default;
            this._rateListUltraGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._rateListUltraGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._rateListUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this._rateListUltraGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            this._rateListUltraGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._rateListUltraGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._rateListUltraGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._rateListUltraGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            this._rateListUltraGrid.DisplayLayout.Override.NullText = "";
            this._rateListUltraGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._rateListUltraGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            this._rateListUltraGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._rateListUltraGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._rateListUltraGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._rateListUltraGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._rateListUltraGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._rateListUltraGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._rateListUltraGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._rateListUltraGrid.Location = new System.Drawing.Point(0, 0);
            this._rateListUltraGrid.Margin = new System.Windows.Forms.Padding(0);
            this._rateListUltraGrid.Name = "_rateListUltraGrid";
            this._rateListUltraGrid.ReadOnlyTemplateOnBottom = true;
            this._rateListUltraGrid.Size = new System.Drawing.Size(100, 281);
            this._rateListUltraGrid.TabIndex = 1;
            this._rateListUltraGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._rateListUltraGrid_InitializeLayout);
            this._rateListUltraGrid.AfterRowActivate += new System.EventHandler(this._rateListUltraGrid_AfterRowActivate);
            // 
            // _rateListBottomPanel
            // 
            _rateListBottomPanel.AutoSize = true;
            _rateListBottomPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _rateListBottomPanel.Controls.Add(this._rateAddButton);
            _rateListBottomPanel.Controls.Add(this._rateDeleteButton);
            _rateListBottomPanel.Dock = DockStyle.Bottom;
            _rateListBottomPanel.Location = new Point(0, 283);
            _rateListBottomPanel.Name = "_rateListBottomPanel";
            _rateListBottomPanel.Size = new Size(100, 35);
            _rateListBottomPanel.TabIndex = 0;
            _rateListBottomPanel.WrapContents = false;
            // 
            // _rateAddButton
            // 
            this._rateAddButton.AutoSize = true;
            this._rateAddButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._rateAddButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._rateAddButton.Location = new System.Drawing.Point(4, 7);
            this._rateAddButton.Margin = new System.Windows.Forms.Padding(4, 7, 3, 5);
            this._rateAddButton.MinimumSize = new System.Drawing.Size(40, 23);
            this._rateAddButton.Name = "_rateAddButton";
            this._rateAddButton.Size = new System.Drawing.Size(40, 23);
            this._rateAddButton.TabIndex = 7;
            this._rateAddButton.UseVisualStyleBackColor = true;
            this._rateAddButton.Click += new System.EventHandler(this._rateAddButton_Click);
            // 
            // _rateDeleteButton
            // 
            this._rateDeleteButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._rateDeleteButton.AutoSize = true;
            this._rateDeleteButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._rateDeleteButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._rateDeleteButton.Location = new System.Drawing.Point(50, 7);
            this._rateDeleteButton.Margin = new System.Windows.Forms.Padding(3, 7, 4, 5);
            this._rateDeleteButton.MinimumSize = new System.Drawing.Size(51, 23);
            this._rateDeleteButton.Name = "_rateDeleteButton";
            this._rateDeleteButton.Size = new System.Drawing.Size(51, 23);
            this._rateDeleteButton.TabIndex = 8;
            this._rateDeleteButton.UseVisualStyleBackColor = true;
            this._rateDeleteButton.Click += new System.EventHandler(this._rateDeleteButton_Click);
            // 
            // _staffTargetsTabPage
            // 
            this._staffTargetsTabPage.Controls.Add(this._staffTargetView);
            this._staffTargetsTabPage.Location = new System.Drawing.Point(4, 22);
            this._staffTargetsTabPage.Margin = new System.Windows.Forms.Padding(0);
            this._staffTargetsTabPage.Name = "_staffTargetsTabPage";
            this._staffTargetsTabPage.Size = new System.Drawing.Size(359, 318);
            this._staffTargetsTabPage.TabIndex = 7;
            this._staffTargetsTabPage.UseVisualStyleBackColor = true;
            // 
            // _staffTargetView
            // 
            this._staffTargetView.AutoScroll = true;
            this._staffTargetView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._staffTargetView.Location = new System.Drawing.Point(0, 0);
            this._staffTargetView.Margin = new System.Windows.Forms.Padding(0);
            this._staffTargetView.Name = "_staffTargetView";
            this._staffTargetView.Size = new System.Drawing.Size(359, 318);
            this._staffTargetView.TabIndex = 0;
            // 
            // _securityTabPage
            // 
            this._securityTabPage.Controls.Add(_securityGroupsPanel);
            this._securityTabPage.Location = new System.Drawing.Point(4, 22);
            this._securityTabPage.Margin = new System.Windows.Forms.Padding(0);
            this._securityTabPage.Name = "_securityTabPage";
            this._securityTabPage.Padding = new System.Windows.Forms.Padding(0, 0, 0, 1);
            this._securityTabPage.Size = new System.Drawing.Size(359, 318);
            this._securityTabPage.TabIndex = 4;
            this._securityTabPage.UseVisualStyleBackColor = true;
            // 
            // _securityGroupsPanel
            // 
            _securityGroupsPanel.Controls.Add(_tableLayoutPanelSecurity);
            _securityGroupsPanel.Dock = DockStyle.Fill;
            _securityGroupsPanel.Location = new System.Drawing.Point(0, 0);
            _securityGroupsPanel.Margin = new Padding(0);
            _securityGroupsPanel.Name = "_securityGroupsPanel";
            _securityGroupsPanel.Size = new System.Drawing.Size(359, 317);
            _securityGroupsPanel.TabIndex = 2;
            // 
            // _tableLayoutPanelSecurity
            // 
            _tableLayoutPanelSecurity.ColumnCount = 4;
            _tableLayoutPanelSecurity.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            _tableLayoutPanelSecurity.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _tableLayoutPanelSecurity.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            _tableLayoutPanelSecurity.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            _tableLayoutPanelSecurity.Controls.Add(_securityGroupsHeaderLabel, 0, 0);
            _tableLayoutPanelSecurity.Controls.Add(_groupPrivilegesUltraTree, 2, 3);
            _tableLayoutPanelSecurity.Controls.Add(_groupPrivilegesLabel, 2, 2);
            _tableLayoutPanelSecurity.Controls.Add(_memberOfCheckedListGrid, 1, 3);
            _tableLayoutPanelSecurity.Controls.Add(_resetPasswordButton, 2, 1);
            _tableLayoutPanelSecurity.Controls.Add(_memberOfLabel, 1, 2);
            _tableLayoutPanelSecurity.Dock = DockStyle.Fill;
            _tableLayoutPanelSecurity.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanelSecurity.Margin = new Padding(0);
            _tableLayoutPanelSecurity.Name = "_tableLayoutPanelSecurity";
            _tableLayoutPanelSecurity.Padding = new Padding(8, 8, 0, 0);
            _tableLayoutPanelSecurity.RowCount = 4;
            _tableLayoutPanelSecurity.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelSecurity.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelSecurity.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            _tableLayoutPanelSecurity.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            _tableLayoutPanelSecurity.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            _tableLayoutPanelSecurity.Size = new System.Drawing.Size(359, 317);
            _tableLayoutPanelSecurity.TabIndex = 23;
            // 
            // _securityGroupsHeaderLabel
            // 
            _securityGroupsHeaderLabel.AutoSize = true;
            _tableLayoutPanelSecurity.SetColumnSpan(_securityGroupsHeaderLabel, 4);
            _securityGroupsHeaderLabel.Dock = DockStyle.Fill;
            _securityGroupsHeaderLabel.Location = new System.Drawing.Point(11, 11);
            _securityGroupsHeaderLabel.Margin = new Padding(3);
            _securityGroupsHeaderLabel.Name = "_securityGroupsHeaderLabel";
            _securityGroupsHeaderLabel.Size = new System.Drawing.Size(345, 22);
            _securityGroupsHeaderLabel.TabIndex = 22;
            // 
            // _groupPrivilegesUltraTree
            // 
            _groupPrivilegesUltraTree.Dock = DockStyle.Fill;
            _groupPrivilegesUltraTree.Location = new System.Drawing.Point(182, 92);
            _groupPrivilegesUltraTree.Margin = new Padding(0);
            _groupPrivilegesUltraTree.Name = "_groupPrivilegesUltraTree";
            _groupPrivilegesUltraTree.Size = new System.Drawing.Size(166, 225);
            _groupPrivilegesUltraTree.TabIndex = 21;
            // 
            // _groupPrivilegesLabel
            // 
            _groupPrivilegesLabel.Dock = DockStyle.Fill;
            _groupPrivilegesLabel.Location = new System.Drawing.Point(185, 64);
            _groupPrivilegesLabel.Name = "_groupPrivilegesLabel";
            _groupPrivilegesLabel.Size = new System.Drawing.Size(160, 28);
            _groupPrivilegesLabel.TabIndex = 18;
            // 
            // _memberOfCheckedListGrid
            // 
            _memberOfCheckedListGrid.DisplayColumnKey = "";
            _memberOfCheckedListGrid.DisplayLayout.MaxColScrollRegions = 1;
            _memberOfCheckedListGrid.DisplayLayout.MaxRowScrollRegions = 1;
            _memberOfCheckedListGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            _memberOfCheckedListGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            _memberOfCheckedListGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            _memberOfCheckedListGrid.DisplayLayout.Override.CellMultiLine = Infragistics.Win.DefaultableBoolean.False;
            _memberOfCheckedListGrid.DisplayLayout.Override.NullText = "";
            _memberOfCheckedListGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            _memberOfCheckedListGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            _memberOfCheckedListGrid.Dock = DockStyle.Fill;
            _memberOfCheckedListGrid.Location = new System.Drawing.Point(16, 92);
            _memberOfCheckedListGrid.Margin = new Padding(0);
            _memberOfCheckedListGrid.Name = "_memberOfCheckedListGrid";
            _memberOfCheckedListGrid.ReadOnlyTemplateOnBottom = true;
            _memberOfCheckedListGrid.Size = new System.Drawing.Size(166, 225);
            _memberOfCheckedListGrid.TabIndex = 20;
            _memberOfCheckedListGrid.ValueColumnKey = "";
            _memberOfCheckedListGrid.Enter += new EventHandler(this.MemberOfCheckedListGrid_Enter);
            _memberOfCheckedListGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.MemberOfCheckedListGrid_InitializeLayout);
            _memberOfCheckedListGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.MemberOfCheckedListGrid_CellChange);
            // 
            // _resetPasswordButton
            // 
            _resetPasswordButton.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            _resetPasswordButton.AutoSize = true;
            _resetPasswordButton.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _resetPasswordButton.FlatStyle = FlatStyle.System;
            _resetPasswordButton.Location = new System.Drawing.Point(250, 39);
            _resetPasswordButton.Margin = new Padding(3, 3, 0, 3);
            _resetPasswordButton.MinimumSize = new System.Drawing.Size(98, 23);
            _resetPasswordButton.Name = "_resetPasswordButton";
            _resetPasswordButton.Size = new System.Drawing.Size(98, 23);
            _resetPasswordButton.TabIndex = 1;
            _resetPasswordButton.Click += new EventHandler(this.ResetPasswordButton_Click);
            // 
            // _memberOfLabel
            // 
            _memberOfLabel.Dock = DockStyle.Fill;
            _memberOfLabel.Location = new System.Drawing.Point(19, 64);
            _memberOfLabel.Name = "_memberOfLabel";
            _memberOfLabel.Size = new System.Drawing.Size(160, 28);
            _memberOfLabel.TabIndex = 17;
            // 
            // _customFieldsTabPage
            // 
            this._customFieldsTabPage.Controls.Add(this._customValueGrid);
            this._customFieldsTabPage.Location = new System.Drawing.Point(4, 22);
            this._customFieldsTabPage.Margin = new System.Windows.Forms.Padding(0);
            this._customFieldsTabPage.Name = "_customFieldsTabPage";
            this._customFieldsTabPage.Size = new System.Drawing.Size(359, 318);
            this._customFieldsTabPage.TabIndex = 5;
            this._customFieldsTabPage.UseVisualStyleBackColor = true;
            // 
            // _customValueGrid
            // 
            this._customValueGrid.AutoScroll = true;
            this._customValueGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._customValueGrid.Location = new System.Drawing.Point(0, 0);
            this._customValueGrid.Name = "_customValueGrid";
            this._customValueGrid.Padding = new System.Windows.Forms.Padding(8, 8, 8, 3);
            this._customValueGrid.Size = new System.Drawing.Size(359, 318);
            this._customValueGrid.TabIndex = 0;
            // 
            // _memoTabPage
            // 
            this._memoTabPage.Controls.Add(this._memoUltraTextEditor);
            this._memoTabPage.Location = new System.Drawing.Point(4, 22);
            this._memoTabPage.Margin = new System.Windows.Forms.Padding(0);
            this._memoTabPage.Name = "_memoTabPage";
            this._memoTabPage.Padding = new System.Windows.Forms.Padding(0, 2, 2, 1);
            this._memoTabPage.Size = new System.Drawing.Size(359, 318);
            this._memoTabPage.TabIndex = 3;
            this._memoTabPage.UseVisualStyleBackColor = true;
            // 
            // _memoUltraTextEditor
            // 
            this._memoUltraTextEditor.AcceptsReturn = true;
            this._memoUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._memoUltraTextEditor.Location = new System.Drawing.Point(0, 2);
            this._memoUltraTextEditor.Margin = new System.Windows.Forms.Padding(0);
            this._memoUltraTextEditor.Multiline = true;
            this._memoUltraTextEditor.Name = "_memoUltraTextEditor";
            this._memoUltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
            this._memoUltraTextEditor.Size = new System.Drawing.Size(357, 315);
            this._memoUltraTextEditor.TabIndex = 0;
            // 
            // _staffErrorProvider
            // 
            this._staffErrorProvider.ContainerControl = this;
            // 
            // _staffRateTableErrorProvider
            // 
            this._staffRateTableErrorProvider.ContainerControl = this;
            // 
            // _staffBillingRateErrorProvider
            // 
            this._staffBillingRateErrorProvider.ContainerControl = this;
            // 
            // _staffSecurityErrorProvider
            // 
            this._staffSecurityErrorProvider.ContainerControl = this;
            // 
            // _editMultipleLabel
            // 
            this._editMultipleLabel.AutoSize = true;
            this._editMultipleLabel.Location = new System.Drawing.Point(20, 10);
            this._editMultipleLabel.Name = "_editMultipleLabel";
            this._editMultipleLabel.Size = new System.Drawing.Size(0, 13);
            this._editMultipleLabel.TabIndex = 1;
            this._editMultipleLabel.TabStop = true;
            this._editMultipleLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.editMultipleLabel_LinkClicked);
            // 
            // StaffSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.LoadOnActivate = true;
            this.Name = "StaffSetupControl";
            this.Size = new System.Drawing.Size(776, 621);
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
            this._staffTabControl.ResumeLayout(false);
            this._mainTabPage.ResumeLayout(false);
            _tableLayoutPanelMainTab.ResumeLayout(false);
            _tableLayoutPanelMainTab.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._educationMetDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._experienceMetDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._examPassedDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._sortUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._firstUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dateCertifiedDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._certificationNumberUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._middleUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._officeSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._lastUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ssnFormattedTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._departmentDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._hiredDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._supervisorSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._typeDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._leftDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._statusDropDownList)).EndInit();
            _flowLayoutPanel1.ResumeLayout(false);
            _flowLayoutPanel1.PerformLayout();
            _contactInfoTabPage.ResumeLayout(false);
            this._benefitsTabPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._benefitsGrid)).EndInit();
            this._skillsTabPage.ResumeLayout(false);
            _tableLayoutPanelSkillset.ResumeLayout(false);
            _tableLayoutPanelSkillset.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._areaRatingAccessGrid)).EndInit();
            this._ratesTabPage.ResumeLayout(false);
            _tableLayoutPanelRates.ResumeLayout(false);
            _tableLayoutPanelRates.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._billingRatesAccessGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._effectiveDateDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._costRateCurrencyEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingRateTypeDropDownList)).EndInit();
            this._rateListPanel.ResumeLayout(false);
            this._rateListPanel.PerformLayout();
            this._rateListBorderPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._rateListUltraGrid)).EndInit();
            _rateListBottomPanel.ResumeLayout(false);
            _rateListBottomPanel.PerformLayout();
            this._staffTargetsTabPage.ResumeLayout(false);
            this._securityTabPage.ResumeLayout(false);
            _securityGroupsPanel.ResumeLayout(false);
            _tableLayoutPanelSecurity.ResumeLayout(false);
            _tableLayoutPanelSecurity.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(_groupPrivilegesUltraTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(_memberOfCheckedListGrid)).EndInit();
            this._customFieldsTabPage.ResumeLayout(false);
            this._memoTabPage.ResumeLayout(false);
            this._memoTabPage.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._memoUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffRateTableErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffBillingRateErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffSecurityErrorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion  // Windows Form Designer generated code
    }
}
