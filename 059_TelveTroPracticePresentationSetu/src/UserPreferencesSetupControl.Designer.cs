namespace TelveTro.Practice.Presentation.Setup
{
    using TelveTro.Common.Controls;
    using TelveTro.Common.Controls.Grid;
    using TelveTro.Practice.Controls;
    using TelveTro.Practice.Controls.Grid;
    using Infragistics.Win;
    using Infragistics.Win.UltraWinEditors;
    using Infragistics.Win.UltraWinGrid;
    using System.Windows.Forms;
    using ColumnStyle = System.Windows.Forms.ColumnStyle;

    public partial class UserPreferencesSetupControl
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            ValueListItem valueListItem1 = new ValueListItem();
            ValueListItem valueListItem2 = new ValueListItem();
            ValueListItem valueListItem3 = new ValueListItem();
            ValueListItem valueListItem4 = new ValueListItem();
            ValueListItem valueListItem5 = new ValueListItem();
            ValueListItem valueListItem6 = new ValueListItem();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._userPreferencesTabControl = new TabControl();
            this._systemTabPage = new TabPage();
            this._tableLayoutPanelSystem = new TableLayoutPanel();
            this._btnClearOptionalPromptHistory = new Button();
            this._userPrefCommonControl = new CheckListExplanationControl();
            this._startupWindowLabel = new CaptionLabel();
            this._startupWindowUltraComboEditor = new UltraComboEditor();
            this._lblClearOptPromptHistory = new CaptionLabel();
            this._timeExpenseEntryTabPage = new TabPage();
            this._tableLayoutPanelTimeandExpense = new TableLayoutPanel();
            this.flowLayoutPanel2 = new FlowLayoutPanel();
            this._clientSearchTextBox = new ClientSearchTextBox();
            this._engagementDropDownList = new CommonDropDownList();
            this._sheetDateDefaultDropDownList = new CommonDropDownList();
            this._dateDefaultDropDownList = new CommonDropDownList();
            this._activitySearchTextBox = new ActivitySearchTextBox();
            this._fieldDefaultsHeaderLabel = new CaptionHeaderLabel();
            this._fieldDefaultAccessGrid = new CommonAccessGrid();
            this._roundAccumulatedTimerRadioButton = new CaptionUltraCheckEditor();
            this._timeEntryHeaderLabel = new CaptionHeaderLabel();
            this._timerRoundingHeaderLabel = new CaptionHeaderLabel();
            this._displayTaskSelectionUltraCheckEditor = new CaptionUltraCheckEditor();
            this._displayCustomFieldsUltraCheckEditor = new CaptionUltraCheckEditor();
            this._displayEducationSelectionCheckEditor = new CaptionUltraCheckEditor();
            this._startPhoneTimerUltraCheckEditor = new CaptionUltraCheckEditor();
            this._impliedDecimalUltraCheckEditor = new CaptionUltraCheckEditor();
            this._autoFillUltraCheckEditor = new CaptionUltraCheckEditor();
            this._startProjectTimerUltraCheckEditor = new CaptionUltraCheckEditor();
            this._allowSimultaneousTimersUltraCheckEditor = new CaptionUltraCheckEditor();
            this._timerBehaviorHeaderLabel = new CaptionHeaderLabel();
            this._displayHashUltraCheckEditor = new CaptionUltraCheckEditor();
            this._displayBilledUltraCheckEditor = new CaptionUltraCheckEditor();
            this._displaySettingsHeaderLabel = new CaptionHeaderLabel();
            this._roundEachTimerRadioButton = new CaptionUltraCheckEditor();
            this._noRoundingRadioButton = new CaptionUltraCheckEditor();
            this._standardRoundingRadioButton = new CaptionUltraCheckEditor();
            this._roundUpRadioButton = new CaptionUltraCheckEditor();
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this._incrementLabel = new CaptionLabel();
            this._incrementUltraTextEditor = new UltraTextEditor();
            this._hourMinuteLabel = new CaptionLabel();
            this._minutesRadioButton = new CaptionUltraCheckEditor();
            this._hoursRadioButton = new CaptionUltraCheckEditor();
            this._timeEntryStartupTabLabel = new CaptionLabel();
            this._timeEntryStartupTabUltraComboEditor = new UltraComboEditor();
            this._autoCheckSpellingTEUltraCheckEditor = new CaptionUltraCheckEditor();
            this._billingTabPage = new TabPage();
            this._tableLayoutPanelBilling = new TableLayoutPanel();
            this._autoCheckSpellingBillingUltraCheckEditor = new CaptionUltraCheckEditor();
            this._billingNoRoundingRadioButton = new CaptionUltraCheckEditor();
            this._settingsHeaderLabel = new CaptionHeaderLabel();
            this._defaultInvoiceDateLabel = new CaptionLabel();
            this._billingDefaultInvoiceDateDropDownList = new CommonDropDownList();
            this._billingStandardRoundingRadioButton = new CaptionUltraCheckEditor();
            this._billingDefaultWipDateDropDownList = new CommonDropDownList();
            this._billingRoundUpRadioButton = new CaptionUltraCheckEditor();
            this._defaultWipThroughLabel = new CaptionLabel();
            this._showProjectUltraCheckEditor = new CaptionUltraCheckEditor();
            this._autoApplyOpenCredits = new CaptionUltraCheckEditor();
            this._promptToApplyCreditsInDetailBilling = new CaptionUltraCheckEditor();
            this._markZeroInvoiceAsPrintedUltraCheckEditor = new CaptionUltraCheckEditor();
            this._selectionHeaderLabel = new CaptionHeaderLabel();
            this._showStaffUltraCheckEditor = new CaptionUltraCheckEditor();
            this._showEngagementUltraCheckEditor = new CaptionUltraCheckEditor();
            this._impliedDecimalOnAmountsUltraCheckEditor = new CaptionUltraCheckEditor();
            this._billingAutoSelectChildClientsUltraCheckEditor = new CaptionUltraCheckEditor();
            this._showActivityUltraCheckEditor = new CaptionUltraCheckEditor();
            this._billByDropDownList = new CommonDropDownList();
            this._descriptionsHeaderLabel = new CaptionHeaderLabel();
            this._billByLabel = new CaptionLabel();
            this._showClientUltraCheckEditor = new CaptionUltraCheckEditor();
            this._billAtStandardHeaderLabel = new CaptionHeaderLabel();
            this._showWipUltraCheckEditor = new CaptionUltraCheckEditor();
            this._detailBillingHeaderLabel = new CaptionHeaderLabel();
            this._billingStartupTabUltraComboEditor = new UltraComboEditor();
            this._billingRoundingLabel = new CaptionLabel();
            this._billingStartUpTabLabel = new CaptionLabel();
            this.flowLayoutPanel3 = new FlowLayoutPanel();
            this._billingRoundingUltraTextEditor = new UltraTextEditor();
            this._billingDollarsLabel = new CaptionLabel();
            this._billingCustomWipDropDownCalendar = new DropDownCalendar();
            this._showCommentUltraCheckEditor = new CaptionUltraCheckEditor();
            this._showBillerNoteUltraCheckEditor = new CaptionUltraCheckEditor();
            this._receiptEntryTabPage = new TabPage();
            this._tableLayoutPanelReceiptandAdjustment = new TableLayoutPanel();
            this._autoCheckSpellingRAEUltraCheckEditor = new CaptionUltraCheckEditor();
            this._receiptEntryStartupTabLabel = new CaptionLabel();
            this._receiptEntryDisplayLinksUltraCheckEditor = new CaptionUltraCheckEditor();
            this._receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor = new CaptionUltraCheckEditor();
            this._receiptEntrySettingHeaderLabel = new CaptionHeaderLabel();
            this._receiptEntryEntryHeaderLabel = new CaptionHeaderLabel();
            this._receiptEntryPracticeAccessGrid = new CommonAccessGrid();
            this._receiptEntryAutoApplyToOldestUltraCheckEditor = new CaptionUltraCheckEditor();
            this._receiptEntryDisplayCustomFieldsUltraCheckEditor = new CaptionUltraCheckEditor();
            this._receiptEntryDisplayHashTotalsUltraCheckEditor = new CaptionUltraCheckEditor();
            this._receiptEntryDisplayHeaderLabel = new CaptionHeaderLabel();
            this._receiptEntryImpliedDecimalUltraCheckEditor = new CaptionUltraCheckEditor();
            this.flowLayoutPanel4 = new FlowLayoutPanel();
            this._receiptEntryBankDropDownList = new CommonDropDownList();
            this._receiptDateDropDownList = new CommonDropDownList();
            this._receiptEntryTypeDropDownList = new CommonDropDownList();
            this._receiptEntryStartupTabUltraComboEditor = new UltraComboEditor();
            this._schedulingTabPage = new TabPage();
            this._tableLayoutPanelScheduling = new TableLayoutPanel();
            this._matchFilter1CheckBox = new CaptionUltraCheckEditor();
            this._topSchedulingLabel = new CaptionLabel();
            this._enableUrgentTabCheckBox = new CaptionUltraCheckEditor();
            this._subFilterControl = new SubFilterControl();
            this._bottomLabel = new CaptionLabel();
            this._priorityLabel = new CaptionHeaderLabel();
            this._highPriorityNotAssigned = new CaptionUltraCheckEditor();
            this._highPriorityNotScheduled = new CaptionUltraCheckEditor();
            this._targetPastNotAssigned = new CaptionUltraCheckEditor();
            this._targetPastNotScheduled = new CaptionUltraCheckEditor();
            this._targetDateLabel = new CaptionHeaderLabel();
            this._pastDueCheckBox = new CaptionUltraCheckEditor();
            this._overscheduledCheckBox = new CaptionUltraCheckEditor();
            this._otherLabel = new CaptionHeaderLabel();
            this._flowLayoutPanelDaysnotScheduled = new FlowLayoutPanel();
            this._dueWithinNotScheduledCheckBox = new CaptionUltraCheckEditor();
            this._dueWithinNotScheduledDaysNumericUpDown = new NumericUpDown();
            this.label2 = new CaptionLabel();
            this._dueDateLabel = new CaptionHeaderLabel();
            this._flowLayoutPanelDaysnotAssigned = new FlowLayoutPanel();
            this._dueWithInNotAssignedCheckBox = new CaptionUltraCheckEditor();
            this._dueWithinNotAssignedDaysNumericUpDown = new NumericUpDown();
            this.label1 = new CaptionLabel();
            this._systemPreferencesCheckedListGrid = new CheckedListGrid();
            this.errorProvider1 = new ErrorProvider(this.components);
            this._userPreferencesTabControl.SuspendLayout();
            this._systemTabPage.SuspendLayout();
            this._tableLayoutPanelSystem.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._startupWindowUltraComboEditor)).BeginInit();
            this._timeExpenseEntryTabPage.SuspendLayout();
            this._tableLayoutPanelTimeandExpense.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._clientSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._engagementDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._sheetDateDefaultDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dateDefaultDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._activitySearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fieldDefaultAccessGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._roundAccumulatedTimerRadioButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._displayTaskSelectionUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._displayCustomFieldsUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._displayEducationSelectionCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._startPhoneTimerUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._impliedDecimalUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._autoFillUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._startProjectTimerUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._allowSimultaneousTimersUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._displayHashUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._displayBilledUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._roundEachTimerRadioButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._noRoundingRadioButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._standardRoundingRadioButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._roundUpRadioButton)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._incrementUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._minutesRadioButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._hoursRadioButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._timeEntryStartupTabUltraComboEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._autoCheckSpellingTEUltraCheckEditor)).BeginInit();
            this._billingTabPage.SuspendLayout();
            this._tableLayoutPanelBilling.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._autoCheckSpellingBillingUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingNoRoundingRadioButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingDefaultInvoiceDateDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingStandardRoundingRadioButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingDefaultWipDateDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingRoundUpRadioButton)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._showProjectUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._autoApplyOpenCredits)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._promptToApplyCreditsInDetailBilling)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._markZeroInvoiceAsPrintedUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._showStaffUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._showEngagementUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._impliedDecimalOnAmountsUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingAutoSelectChildClientsUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._showActivityUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._billByDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._showClientUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._showWipUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingStartupTabUltraComboEditor)).BeginInit();
            this.flowLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._billingRoundingUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingCustomWipDropDownCalendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._showCommentUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._showBillerNoteUltraCheckEditor)).BeginInit();
            this._receiptEntryTabPage.SuspendLayout();
            this._tableLayoutPanelReceiptandAdjustment.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._autoCheckSpellingRAEUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryDisplayLinksUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryPracticeAccessGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryAutoApplyToOldestUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryDisplayCustomFieldsUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryDisplayHashTotalsUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryImpliedDecimalUltraCheckEditor)).BeginInit();
            this.flowLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryBankDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptDateDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryTypeDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryStartupTabUltraComboEditor)).BeginInit();
            this._schedulingTabPage.SuspendLayout();
            this._tableLayoutPanelScheduling.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._matchFilter1CheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._enableUrgentTabCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._highPriorityNotAssigned)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._highPriorityNotScheduled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._targetPastNotAssigned)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._targetPastNotScheduled)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._pastDueCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._overscheduledCheckBox)).BeginInit();
            this._flowLayoutPanelDaysnotScheduled.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dueWithinNotScheduledCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dueWithinNotScheduledDaysNumericUpDown)).BeginInit();
            this._flowLayoutPanelDaysnotAssigned.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dueWithInNotAssignedCheckBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dueWithinNotAssignedDaysNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._systemPreferencesCheckedListGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // _userPreferencesTabControl
            // 
            this._userPreferencesTabControl.Controls.Add(this._systemTabPage);
            this._userPreferencesTabControl.Controls.Add(this._timeExpenseEntryTabPage);
            this._userPreferencesTabControl.Controls.Add(this._billingTabPage);
            this._userPreferencesTabControl.Controls.Add(this._receiptEntryTabPage);
            this._userPreferencesTabControl.Controls.Add(this._schedulingTabPage);
            this._userPreferencesTabControl.Dock = DockStyle.Fill;
            this._userPreferencesTabControl.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._userPreferencesTabControl.Location = new System.Drawing.Point(0, 0);
            this._userPreferencesTabControl.Name = "_userPreferencesTabControl";
            this._userPreferencesTabControl.SelectedIndex = 0;
            this._userPreferencesTabControl.Size = new System.Drawing.Size(465, 525);
            this._userPreferencesTabControl.TabIndex = 0;
            this._userPreferencesTabControl.SelectedIndexChanged += new System.EventHandler(this.UserPreferencesTabControl_SelectedIndexChanged);
            // 
            // _systemTabPage
            // 
            this._systemTabPage.Controls.Add(this._tableLayoutPanelSystem);
            this._systemTabPage.Location = new System.Drawing.Point(4, 22);
            this._systemTabPage.Name = "_systemTabPage";
            this._systemTabPage.Size = new System.Drawing.Size(457, 499);
            this._systemTabPage.TabIndex = 0;
            // 
            // _tableLayoutPanelSystem
            // 
            this._tableLayoutPanelSystem.ColumnCount = 6;
            this._tableLayoutPanelSystem.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelSystem.ColumnStyles.Add(new ColumnStyle());
            this._tableLayoutPanelSystem.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 65F));
            this._tableLayoutPanelSystem.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._tableLayoutPanelSystem.ColumnStyles.Add(new ColumnStyle());
            this._tableLayoutPanelSystem.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelSystem.Controls.Add(this._btnClearOptionalPromptHistory, 4, 4);
            this._tableLayoutPanelSystem.Controls.Add(this._userPrefCommonControl, 1, 1);
            this._tableLayoutPanelSystem.Controls.Add(this._startupWindowLabel, 1, 3);
            this._tableLayoutPanelSystem.Controls.Add(this._startupWindowUltraComboEditor, 3, 3);
            this._tableLayoutPanelSystem.Controls.Add(this._lblClearOptPromptHistory, 1, 4);
            this._tableLayoutPanelSystem.Dock = DockStyle.Fill;
            this._tableLayoutPanelSystem.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelSystem.Name = "_tableLayoutPanelSystem";
            this._tableLayoutPanelSystem.RowCount = 6;
            this._tableLayoutPanelSystem.RowStyles.Add(new RowStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelSystem.RowStyles.Add(new RowStyle(SizeType.Percent, 70F));
            this._tableLayoutPanelSystem.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanelSystem.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelSystem.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelSystem.RowStyles.Add(new RowStyle(SizeType.Percent, 30F));
            this._tableLayoutPanelSystem.Size = new System.Drawing.Size(457, 499);
            this._tableLayoutPanelSystem.TabIndex = 5;
            // 
            // _btnClearOptionalPromptHistory
            // 
            this._btnClearOptionalPromptHistory.AutoSize = true;
            this._btnClearOptionalPromptHistory.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._btnClearOptionalPromptHistory.Location = new System.Drawing.Point(406, 348);
            this._btnClearOptionalPromptHistory.Margin = new Padding(0, 3, 2, 3);
            this._btnClearOptionalPromptHistory.MinimumSize = new System.Drawing.Size(45, 22);
            this._btnClearOptionalPromptHistory.Name = "_btnClearOptionalPromptHistory";
            this._btnClearOptionalPromptHistory.Size = new System.Drawing.Size(45, 22);
            this._btnClearOptionalPromptHistory.TabIndex = 4;
            this._btnClearOptionalPromptHistory.UseVisualStyleBackColor = true;
            this._btnClearOptionalPromptHistory.Click += new System.EventHandler(this._btnClearOptionalPromptHistory_Click);
            // 
            // _userPrefCommonControl
            // 
            this._tableLayoutPanelSystem.SetColumnSpan(this._userPrefCommonControl, 4);
            this._userPrefCommonControl.Dock = DockStyle.Fill;
            this._userPrefCommonControl.Location = new System.Drawing.Point(7, 7);
            this._userPrefCommonControl.Name = "_userPrefCommonControl";
            this._userPrefCommonControl.Size = new System.Drawing.Size(443, 287);
            this._userPrefCommonControl.TabIndex = 0;
            // 
            // _startupWindowLabel
            // 
            this._startupWindowLabel.AutoSize = true;
            this._startupWindowLabel.Dock = DockStyle.Fill;
            this._startupWindowLabel.Location = new System.Drawing.Point(7, 317);
            this._startupWindowLabel.Name = "_startupWindowLabel";
            this._startupWindowLabel.Size = new System.Drawing.Size(111, 28);
            this._startupWindowLabel.TabIndex = 2;
            // 
            // _startupWindowUltraComboEditor
            // 
            this._tableLayoutPanelSystem.SetColumnSpan(this._startupWindowUltraComboEditor, 2);
            this._startupWindowUltraComboEditor.Dock = DockStyle.Fill;
            this._startupWindowUltraComboEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this._startupWindowUltraComboEditor.Location = new System.Drawing.Point(189, 320);
            this._startupWindowUltraComboEditor.Name = "_startupWindowUltraComboEditor";
            this._startupWindowUltraComboEditor.Size = new System.Drawing.Size(261, 22);
            this._startupWindowUltraComboEditor.TabIndex = 3;
            this._startupWindowUltraComboEditor.ValueChanged += new System.EventHandler(this.StartupWindowUltraComboEditor_ValueChanged);
            // 
            // _lblClearOptPromptHistory
            // 
            this._lblClearOptPromptHistory.AddColon = false;
            this._lblClearOptPromptHistory.AutoSize = true;
            this._tableLayoutPanelSystem.SetColumnSpan(this._lblClearOptPromptHistory, 3);
            this._lblClearOptPromptHistory.Dock = DockStyle.Fill;
            this._lblClearOptPromptHistory.Location = new System.Drawing.Point(7, 345);
            this._lblClearOptPromptHistory.Name = "_lblClearOptPromptHistory";
            this._lblClearOptPromptHistory.Size = new System.Drawing.Size(396, 28);
            this._lblClearOptPromptHistory.TabIndex = 4;
            // 
            // _timeExpenseEntryTabPage
            // 
            this._timeExpenseEntryTabPage.Controls.Add(this._tableLayoutPanelTimeandExpense);
            this._timeExpenseEntryTabPage.Location = new System.Drawing.Point(4, 22);
            this._timeExpenseEntryTabPage.Name = "_timeExpenseEntryTabPage";
            this._timeExpenseEntryTabPage.Size = new System.Drawing.Size(457, 499);
            this._timeExpenseEntryTabPage.TabIndex = 2;
            // 
            // _tableLayoutPanelTimeandExpense
            // 
            this._tableLayoutPanelTimeandExpense.ColumnCount = 6;
            this._tableLayoutPanelTimeandExpense.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelTimeandExpense.ColumnStyles.Add(new ColumnStyle());
            this._tableLayoutPanelTimeandExpense.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelTimeandExpense.ColumnStyles.Add(new ColumnStyle());
            this._tableLayoutPanelTimeandExpense.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._tableLayoutPanelTimeandExpense.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelTimeandExpense.Controls.Add(this.flowLayoutPanel2, 1, 17);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._fieldDefaultsHeaderLabel, 0, 1);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._fieldDefaultAccessGrid, 1, 2);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._roundAccumulatedTimerRadioButton, 1, 11);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._timeEntryHeaderLabel, 2, 4);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._timerRoundingHeaderLabel, 0, 4);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._displayTaskSelectionUltraCheckEditor, 3, 8);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._displayCustomFieldsUltraCheckEditor, 3, 9);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._displayEducationSelectionCheckEditor, 3, 10);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._startPhoneTimerUltraCheckEditor, 1, 16);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._impliedDecimalUltraCheckEditor, 3, 7);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._autoFillUltraCheckEditor, 3, 11);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._startProjectTimerUltraCheckEditor, 1, 15);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._allowSimultaneousTimersUltraCheckEditor, 1, 14);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._timerBehaviorHeaderLabel, 0, 13);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._displayHashUltraCheckEditor, 3, 15);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._displayBilledUltraCheckEditor, 3, 14);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._displaySettingsHeaderLabel, 2, 13);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._roundEachTimerRadioButton, 1, 10);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._noRoundingRadioButton, 1, 5);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._standardRoundingRadioButton, 1, 6);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._roundUpRadioButton, 1, 7);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this.flowLayoutPanel1, 1, 8);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._minutesRadioButton, 3, 6);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._hoursRadioButton, 3, 5);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._timeEntryStartupTabLabel, 3, 16);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._timeEntryStartupTabUltraComboEditor, 4, 16);
            this._tableLayoutPanelTimeandExpense.Controls.Add(this._autoCheckSpellingTEUltraCheckEditor, 3, 12);
            this._tableLayoutPanelTimeandExpense.Dock = DockStyle.Fill;
            this._tableLayoutPanelTimeandExpense.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelTimeandExpense.Name = "_tableLayoutPanelTimeandExpense";
            this._tableLayoutPanelTimeandExpense.RowCount = 18;
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelTimeandExpense.RowStyles.Add(new RowStyle());
            this._tableLayoutPanelTimeandExpense.Size = new System.Drawing.Size(457, 499);
            this._tableLayoutPanelTimeandExpense.TabIndex = 1;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this.flowLayoutPanel2, 4);
            this.flowLayoutPanel2.Controls.Add(this._clientSearchTextBox);
            this.flowLayoutPanel2.Controls.Add(this._engagementDropDownList);
            this.flowLayoutPanel2.Controls.Add(this._sheetDateDefaultDropDownList);
            this.flowLayoutPanel2.Controls.Add(this._dateDefaultDropDownList);
            this.flowLayoutPanel2.Controls.Add(this._activitySearchTextBox);
            this.flowLayoutPanel2.Dock = DockStyle.Fill;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(4, 470);
            this.flowLayoutPanel2.Margin = new Padding(0);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(449, 29);
            this.flowLayoutPanel2.TabIndex = 26;
            // 
            // _clientSearchTextBox
            // 
            this._clientSearchTextBox.Location = new System.Drawing.Point(3, 3);
            this._clientSearchTextBox.Name = "_clientSearchTextBox";
            this._clientSearchTextBox.Size = new System.Drawing.Size(75, 22);
            this._clientSearchTextBox.TabIndex = 21;
            this._clientSearchTextBox.Visible = false;
            // 
            // _engagementDropDownList
            // 
            this._engagementDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._engagementDropDownList.Location = new System.Drawing.Point(84, 3);
            this._engagementDropDownList.Name = "_engagementDropDownList";
            this._engagementDropDownList.RequireValidTextForDisplay = false;
            this._engagementDropDownList.Size = new System.Drawing.Size(75, 23);
            this._engagementDropDownList.TabIndex = 24;
            this._engagementDropDownList.Visible = false;
            // 
            // _sheetDateDefaultDropDownList
            // 
            this._sheetDateDefaultDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._sheetDateDefaultDropDownList.Location = new System.Drawing.Point(165, 3);
            this._sheetDateDefaultDropDownList.Name = "_sheetDateDefaultDropDownList";
            this._sheetDateDefaultDropDownList.RequireValidTextForDisplay = false;
            this._sheetDateDefaultDropDownList.Size = new System.Drawing.Size(75, 23);
            this._sheetDateDefaultDropDownList.TabIndex = 22;
            this._sheetDateDefaultDropDownList.Visible = false;
            this._sheetDateDefaultDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.SheetDateDefaultDropDownList_InitializeLayout);
            // 
            // _dateDefaultDropDownList
            // 
            this._dateDefaultDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._dateDefaultDropDownList.Location = new System.Drawing.Point(246, 3);
            this._dateDefaultDropDownList.Name = "_dateDefaultDropDownList";
            this._dateDefaultDropDownList.RequireValidTextForDisplay = false;
            this._dateDefaultDropDownList.Size = new System.Drawing.Size(75, 23);
            this._dateDefaultDropDownList.TabIndex = 0;
            this._dateDefaultDropDownList.Visible = false;
            this._dateDefaultDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.DateDefaultDropDownList_InitializeLayout);
            // 
            // _activitySearchTextBox
            // 
            this._activitySearchTextBox.FilterActiveOnly = true;
            this._activitySearchTextBox.Location = new System.Drawing.Point(327, 3);
            this._activitySearchTextBox.Name = "_activitySearchTextBox";
            this._activitySearchTextBox.Size = new System.Drawing.Size(75, 22);
            this._activitySearchTextBox.TabIndex = 23;
            this._activitySearchTextBox.Visible = false;
            // 
            // _fieldDefaultsHeaderLabel
            // 
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._fieldDefaultsHeaderLabel, 6);
            this._fieldDefaultsHeaderLabel.Dock = DockStyle.Fill;
            this._fieldDefaultsHeaderLabel.Location = new System.Drawing.Point(3, 4);
            this._fieldDefaultsHeaderLabel.Name = "_fieldDefaultsHeaderLabel";
            this._fieldDefaultsHeaderLabel.Size = new System.Drawing.Size(451, 22);
            this._fieldDefaultsHeaderLabel.TabIndex = 0;
            // 
            // _fieldDefaultAccessGrid
            // 
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._fieldDefaultAccessGrid, 4);
            this._fieldDefaultAccessGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._fieldDefaultAccessGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._fieldDefaultAccessGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._fieldDefaultAccessGrid.Dock = DockStyle.Fill;
            this._fieldDefaultAccessGrid.Location = new System.Drawing.Point(7, 29);
            this._fieldDefaultAccessGrid.Name = "_fieldDefaultAccessGrid";
            this._fieldDefaultAccessGrid.Size = new System.Drawing.Size(443, 142);
            this._fieldDefaultAccessGrid.TabIndex = 1;
            this._fieldDefaultAccessGrid.AppearanceCopying += new TelveTro.Common.Controls.Grid.AppearanceCopyingEventHandler(this.AccessGrid_AppearanceCopying);
            this._fieldDefaultAccessGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.AccessGrid_InitializeLayout);
            this._fieldDefaultAccessGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.FieldDefaultAccessGrid_InitializeRow);
            this._fieldDefaultAccessGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.AccessGrid_CellChange);
            // 
            // _roundAccumulatedTimerRadioButton
            // 
            this._roundAccumulatedTimerRadioButton.AutoSize = true;
            this._roundAccumulatedTimerRadioButton.Dock = DockStyle.Fill;
            this._roundAccumulatedTimerRadioButton.Location = new System.Drawing.Point(9, 335);
            this._roundAccumulatedTimerRadioButton.Margin = new Padding(5, 3, 3, 3);
            this._roundAccumulatedTimerRadioButton.Name = "_roundAccumulatedTimerRadioButton";
            this._roundAccumulatedTimerRadioButton.Size = new System.Drawing.Size(237, 16);
            this._roundAccumulatedTimerRadioButton.TabIndex = 7;
            // 
            // _timeEntryHeaderLabel
            // 
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._timeEntryHeaderLabel, 4);
            this._timeEntryHeaderLabel.Dock = DockStyle.Fill;
            this._timeEntryHeaderLabel.Location = new System.Drawing.Point(252, 178);
            this._timeEntryHeaderLabel.Name = "_timeEntryHeaderLabel";
            this._timeEntryHeaderLabel.Size = new System.Drawing.Size(202, 22);
            this._timeEntryHeaderLabel.TabIndex = 12;
            // 
            // _timerRoundingHeaderLabel
            // 
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._timerRoundingHeaderLabel, 2);
            this._timerRoundingHeaderLabel.Dock = DockStyle.Fill;
            this._timerRoundingHeaderLabel.Location = new System.Drawing.Point(3, 178);
            this._timerRoundingHeaderLabel.Name = "_timerRoundingHeaderLabel";
            this._timerRoundingHeaderLabel.Size = new System.Drawing.Size(243, 22);
            this._timerRoundingHeaderLabel.TabIndex = 2;
            // 
            // _displayTaskSelectionUltraCheckEditor
            // 
            this._displayTaskSelectionUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._displayTaskSelectionUltraCheckEditor, 2);
            this._displayTaskSelectionUltraCheckEditor.Dock = DockStyle.Fill;
            this._displayTaskSelectionUltraCheckEditor.Location = new System.Drawing.Point(258, 269);
            this._displayTaskSelectionUltraCheckEditor.Margin = new Padding(5, 3, 3, 3);
            this._displayTaskSelectionUltraCheckEditor.Name = "_displayTaskSelectionUltraCheckEditor";
            this._displayTaskSelectionUltraCheckEditor.Size = new System.Drawing.Size(192, 16);
            this._displayTaskSelectionUltraCheckEditor.TabIndex = 14;
            this._displayTaskSelectionUltraCheckEditor.CheckedValueChanged += new System.EventHandler(this.displayTaskSelectionUltraCheckEditor_CheckedValueChanged);
            // 
            // _displayCustomFieldsUltraCheckEditor
            // 
            this._displayCustomFieldsUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._displayCustomFieldsUltraCheckEditor, 2);
            this._displayCustomFieldsUltraCheckEditor.Dock = DockStyle.Fill;
            this._displayCustomFieldsUltraCheckEditor.Location = new System.Drawing.Point(258, 291);
            this._displayCustomFieldsUltraCheckEditor.Margin = new Padding(5, 3, 3, 3);
            this._displayCustomFieldsUltraCheckEditor.Name = "_displayCustomFieldsUltraCheckEditor";
            this._displayCustomFieldsUltraCheckEditor.Size = new System.Drawing.Size(192, 16);
            this._displayCustomFieldsUltraCheckEditor.TabIndex = 15;
            this._displayCustomFieldsUltraCheckEditor.CheckedChanged += new System.EventHandler(this.displayCustomFieldsUltraCheckEditor_CheckedChanged);
            // 
            // _displayEducationSelectionCheckEditor
            // 
            this._displayEducationSelectionCheckEditor.AutoSize = true;
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._displayEducationSelectionCheckEditor, 2);
            this._displayEducationSelectionCheckEditor.Dock = DockStyle.Fill;
            this._displayEducationSelectionCheckEditor.Location = new System.Drawing.Point(258, 313);
            this._displayEducationSelectionCheckEditor.Margin = new Padding(5, 3, 3, 3);
            this._displayEducationSelectionCheckEditor.Name = "_displayEducationSelectionCheckEditor";
            this._displayEducationSelectionCheckEditor.Size = new System.Drawing.Size(192, 16);
            this._displayEducationSelectionCheckEditor.TabIndex = 16;
            this._displayEducationSelectionCheckEditor.CheckedChanged += new System.EventHandler(this._displayEducationSelectionCheckEditor1_CheckedChanged);
            // 
            // _startPhoneTimerUltraCheckEditor
            // 
            this._startPhoneTimerUltraCheckEditor.AutoSize = true;
            this._startPhoneTimerUltraCheckEditor.Dock = DockStyle.Fill;
            this._startPhoneTimerUltraCheckEditor.Location = new System.Drawing.Point(9, 445);
            this._startPhoneTimerUltraCheckEditor.Margin = new Padding(5, 3, 3, 3);
            this._startPhoneTimerUltraCheckEditor.Name = "_startPhoneTimerUltraCheckEditor";
            this._startPhoneTimerUltraCheckEditor.Size = new System.Drawing.Size(237, 22);
            this._startPhoneTimerUltraCheckEditor.TabIndex = 10;
            this._startPhoneTimerUltraCheckEditor.CheckedChanged += new System.EventHandler(this.startPhoneTimerUltraCheckEditor_CheckedChanged);
            // 
            // _impliedDecimalUltraCheckEditor
            // 
            this._impliedDecimalUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._impliedDecimalUltraCheckEditor, 2);
            this._impliedDecimalUltraCheckEditor.Dock = DockStyle.Fill;
            this._impliedDecimalUltraCheckEditor.Location = new System.Drawing.Point(258, 247);
            this._impliedDecimalUltraCheckEditor.Margin = new Padding(5, 3, 3, 3);
            this._impliedDecimalUltraCheckEditor.Name = "_impliedDecimalUltraCheckEditor";
            this._impliedDecimalUltraCheckEditor.Size = new System.Drawing.Size(192, 16);
            this._impliedDecimalUltraCheckEditor.TabIndex = 13;
            this._impliedDecimalUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ImpliedDecimal_CheckedChanged);
            // 
            // _autoFillUltraCheckEditor
            // 
            this._autoFillUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._autoFillUltraCheckEditor, 2);
            this._autoFillUltraCheckEditor.Dock = DockStyle.Fill;
            this._autoFillUltraCheckEditor.Location = new System.Drawing.Point(258, 335);
            this._autoFillUltraCheckEditor.Margin = new Padding(5, 3, 3, 3);
            this._autoFillUltraCheckEditor.Name = "_autoFillUltraCheckEditor";
            this._autoFillUltraCheckEditor.Size = new System.Drawing.Size(192, 16);
            this._autoFillUltraCheckEditor.TabIndex = 17;
            this._autoFillUltraCheckEditor.CheckedChanged += new System.EventHandler(this._autoFillUltraCheckEditor_CheckedChanged);
            // 
            // _startProjectTimerUltraCheckEditor
            // 
            this._startProjectTimerUltraCheckEditor.AutoSize = true;
            this._startProjectTimerUltraCheckEditor.Dock = DockStyle.Fill;
            this._startProjectTimerUltraCheckEditor.Location = new System.Drawing.Point(9, 423);
            this._startProjectTimerUltraCheckEditor.Margin = new Padding(5, 3, 3, 3);
            this._startProjectTimerUltraCheckEditor.Name = "_startProjectTimerUltraCheckEditor";
            this._startProjectTimerUltraCheckEditor.Size = new System.Drawing.Size(237, 16);
            this._startProjectTimerUltraCheckEditor.TabIndex = 9;
            this._startProjectTimerUltraCheckEditor.CheckedChanged += new System.EventHandler(this.startProjectTimerUltraCheckEditor_CheckedChanged);
            // 
            // _allowSimultaneousTimersUltraCheckEditor
            // 
            this._allowSimultaneousTimersUltraCheckEditor.AutoSize = true;
            this._allowSimultaneousTimersUltraCheckEditor.Dock = DockStyle.Fill;
            this._allowSimultaneousTimersUltraCheckEditor.Location = new System.Drawing.Point(9, 401);
            this._allowSimultaneousTimersUltraCheckEditor.Margin = new Padding(5, 3, 3, 3);
            this._allowSimultaneousTimersUltraCheckEditor.Name = "_allowSimultaneousTimersUltraCheckEditor";
            this._allowSimultaneousTimersUltraCheckEditor.Size = new System.Drawing.Size(237, 16);
            this._allowSimultaneousTimersUltraCheckEditor.TabIndex = 8;
            this._allowSimultaneousTimersUltraCheckEditor.CheckedChanged += new System.EventHandler(this._allowSimultaneousTimersUltraCheckEditor_CheckedChanged);
            // 
            // _timerBehaviorHeaderLabel
            // 
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._timerBehaviorHeaderLabel, 2);
            this._timerBehaviorHeaderLabel.Dock = DockStyle.Fill;
            this._timerBehaviorHeaderLabel.Location = new System.Drawing.Point(3, 376);
            this._timerBehaviorHeaderLabel.Name = "_timerBehaviorHeaderLabel";
            this._timerBehaviorHeaderLabel.Size = new System.Drawing.Size(243, 22);
            this._timerBehaviorHeaderLabel.TabIndex = 8;
            // 
            // _displayHashUltraCheckEditor
            // 
            this._displayHashUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._displayHashUltraCheckEditor, 2);
            this._displayHashUltraCheckEditor.Dock = DockStyle.Fill;
            this._displayHashUltraCheckEditor.Location = new System.Drawing.Point(258, 423);
            this._displayHashUltraCheckEditor.Margin = new Padding(5, 3, 3, 3);
            this._displayHashUltraCheckEditor.Name = "_displayHashUltraCheckEditor";
            this._displayHashUltraCheckEditor.Size = new System.Drawing.Size(192, 16);
            this._displayHashUltraCheckEditor.TabIndex = 19;
            this._displayHashUltraCheckEditor.CheckedChanged += new System.EventHandler(this.DisplayHash_CheckedChanged);
            // 
            // _displayBilledUltraCheckEditor
            // 
            this._displayBilledUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._displayBilledUltraCheckEditor, 2);
            this._displayBilledUltraCheckEditor.Dock = DockStyle.Fill;
            this._displayBilledUltraCheckEditor.Location = new System.Drawing.Point(258, 401);
            this._displayBilledUltraCheckEditor.Margin = new Padding(5, 3, 3, 3);
            this._displayBilledUltraCheckEditor.Name = "_displayBilledUltraCheckEditor";
            this._displayBilledUltraCheckEditor.Size = new System.Drawing.Size(192, 16);
            this._displayBilledUltraCheckEditor.TabIndex = 18;
            this._displayBilledUltraCheckEditor.CheckedChanged += new System.EventHandler(this.DisplayBilled_CheckedChanged);
            // 
            // _displaySettingsHeaderLabel
            // 
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._displaySettingsHeaderLabel, 4);
            this._displaySettingsHeaderLabel.Dock = DockStyle.Fill;
            this._displaySettingsHeaderLabel.Location = new System.Drawing.Point(252, 376);
            this._displaySettingsHeaderLabel.Name = "_displaySettingsHeaderLabel";
            this._displaySettingsHeaderLabel.Size = new System.Drawing.Size(202, 22);
            this._displaySettingsHeaderLabel.TabIndex = 18;
            // 
            // _roundEachTimerRadioButton
            // 
            this._roundEachTimerRadioButton.AutoSize = true;
            this._roundEachTimerRadioButton.Dock = DockStyle.Fill;
            this._roundEachTimerRadioButton.Location = new System.Drawing.Point(9, 313);
            this._roundEachTimerRadioButton.Margin = new Padding(5, 3, 3, 3);
            this._roundEachTimerRadioButton.Name = "_roundEachTimerRadioButton";
            this._roundEachTimerRadioButton.Size = new System.Drawing.Size(237, 16);
            this._roundEachTimerRadioButton.TabIndex = 6;
            this._roundEachTimerRadioButton.CheckedChanged += new System.EventHandler(this.roundEachTimerRadioButton_CheckedChanged);
            // 
            // _noRoundingRadioButton
            // 
            this._noRoundingRadioButton.AutoSize = true;
            this._noRoundingRadioButton.Dock = DockStyle.Fill;
            this._noRoundingRadioButton.Location = new System.Drawing.Point(9, 203);
            this._noRoundingRadioButton.Margin = new Padding(5, 3, 3, 3);
            this._noRoundingRadioButton.Name = "_noRoundingRadioButton";
            this._noRoundingRadioButton.Size = new System.Drawing.Size(237, 16);
            this._noRoundingRadioButton.TabIndex = 2;
            this._noRoundingRadioButton.CheckedChanged += new System.EventHandler(this.RoundingMethod_Changed);
            // 
            // _standardRoundingRadioButton
            // 
            this._standardRoundingRadioButton.AutoSize = true;
            this._standardRoundingRadioButton.Dock = DockStyle.Fill;
            this._standardRoundingRadioButton.Location = new System.Drawing.Point(9, 225);
            this._standardRoundingRadioButton.Margin = new Padding(5, 3, 3, 3);
            this._standardRoundingRadioButton.Name = "_standardRoundingRadioButton";
            this._standardRoundingRadioButton.Size = new System.Drawing.Size(237, 16);
            this._standardRoundingRadioButton.TabIndex = 3;
            this._standardRoundingRadioButton.CheckedChanged += new System.EventHandler(this.RoundingMethod_Changed);
            // 
            // _roundUpRadioButton
            // 
            this._roundUpRadioButton.AutoSize = true;
            this._roundUpRadioButton.Dock = DockStyle.Fill;
            this._roundUpRadioButton.Location = new System.Drawing.Point(9, 247);
            this._roundUpRadioButton.Margin = new Padding(5, 3, 3, 3);
            this._roundUpRadioButton.Name = "_roundUpRadioButton";
            this._roundUpRadioButton.Size = new System.Drawing.Size(237, 16);
            this._roundUpRadioButton.TabIndex = 4;
            this._roundUpRadioButton.CheckedChanged += new System.EventHandler(this.RoundingMethod_Changed);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Anchor = AnchorStyles.Left;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this._incrementLabel);
            this.flowLayoutPanel1.Controls.Add(this._incrementUltraTextEditor);
            this.flowLayoutPanel1.Controls.Add(this._hourMinuteLabel);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(4, 274);
            this.flowLayoutPanel1.Margin = new Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this._tableLayoutPanelTimeandExpense.SetRowSpan(this.flowLayoutPanel1, 2);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(235, 28);
            this.flowLayoutPanel1.TabIndex = 5;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // _incrementLabel
            // 
            this._incrementLabel.AutoSize = true;
            this._incrementLabel.Dock = DockStyle.Fill;
            this._incrementLabel.Location = new System.Drawing.Point(3, 0);
            this._incrementLabel.Name = "_incrementLabel";
            this._incrementLabel.Size = new System.Drawing.Size(85, 28);
            this._incrementLabel.TabIndex = 4;
            // 
            // _incrementUltraTextEditor
            // 
            this._incrementUltraTextEditor.Location = new System.Drawing.Point(94, 3);
            this._incrementUltraTextEditor.Name = "_incrementUltraTextEditor";
            this._incrementUltraTextEditor.Size = new System.Drawing.Size(40, 22);
            this._incrementUltraTextEditor.TabIndex = 5;
            this._incrementUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler(this.IncrementUltraTextEditor_Validating);
            // 
            // _hourMinuteLabel
            // 
            this._hourMinuteLabel.AddColon = false;
            this._hourMinuteLabel.AutoSize = true;
            this._hourMinuteLabel.Dock = DockStyle.Fill;
            this._hourMinuteLabel.Location = new System.Drawing.Point(140, 0);
            this._hourMinuteLabel.Name = "_hourMinuteLabel";
            this._hourMinuteLabel.Size = new System.Drawing.Size(92, 28);
            this._hourMinuteLabel.TabIndex = 6;
            // 
            // _minutesRadioButton
            // 
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._minutesRadioButton, 2);
            this._minutesRadioButton.Dock = DockStyle.Fill;
            this._minutesRadioButton.Location = new System.Drawing.Point(258, 225);
            this._minutesRadioButton.Margin = new Padding(5, 3, 3, 3);
            this._minutesRadioButton.Name = "_minutesRadioButton";
            this._minutesRadioButton.Size = new System.Drawing.Size(192, 16);
            this._minutesRadioButton.TabIndex = 12;
            // 
            // _hoursRadioButton
            // 
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._hoursRadioButton, 2);
            this._hoursRadioButton.Dock = DockStyle.Fill;
            this._hoursRadioButton.Location = new System.Drawing.Point(258, 203);
            this._hoursRadioButton.Margin = new Padding(5, 3, 3, 3);
            this._hoursRadioButton.Name = "_hoursRadioButton";
            this._hoursRadioButton.Size = new System.Drawing.Size(192, 16);
            this._hoursRadioButton.TabIndex = 11;
            this._hoursRadioButton.CheckedChanged += new System.EventHandler(this.TimeStyle_Changed);
            // 
            // _timeEntryStartupTabLabel
            // 
            this._timeEntryStartupTabLabel.AutoSize = true;
            this._timeEntryStartupTabLabel.Dock = DockStyle.Fill;
            this._timeEntryStartupTabLabel.Location = new System.Drawing.Point(256, 442);
            this._timeEntryStartupTabLabel.Name = "_timeEntryStartupTabLabel";
            this._timeEntryStartupTabLabel.Size = new System.Drawing.Size(138, 28);
            this._timeEntryStartupTabLabel.TabIndex = 21;
            // 
            // _timeEntryStartupTabUltraComboEditor
            // 
            this._timeEntryStartupTabUltraComboEditor.Dock = DockStyle.Fill;
            this._timeEntryStartupTabUltraComboEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            valueListItem1.DataValue = "Entry";
            valueListItem1.DisplayText = "";
            valueListItem2.DataValue = "Overview";
            valueListItem2.DisplayText = "";
            valueListItem3.DataValue = "Review";
            valueListItem3.DisplayText = "";
            this._timeEntryStartupTabUltraComboEditor.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem1,
            valueListItem2,
            valueListItem3});
            this._timeEntryStartupTabUltraComboEditor.Location = new System.Drawing.Point(400, 445);
            this._timeEntryStartupTabUltraComboEditor.Name = "_timeEntryStartupTabUltraComboEditor";
            this._timeEntryStartupTabUltraComboEditor.Size = new System.Drawing.Size(50, 22);
            this._timeEntryStartupTabUltraComboEditor.TabIndex = 21;
            this._timeEntryStartupTabUltraComboEditor.ValueChanged += new System.EventHandler(this._timeEntryStartupTabUltraComboEditor_ValueChanged);
            // 
            // _autoCheckSpellingTEUltraCheckEditor
            // 
            this._autoCheckSpellingTEUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelTimeandExpense.SetColumnSpan(this._autoCheckSpellingTEUltraCheckEditor, 2);
            this._autoCheckSpellingTEUltraCheckEditor.Dock = DockStyle.Fill;
            this._autoCheckSpellingTEUltraCheckEditor.Location = new System.Drawing.Point(258, 357);
            this._autoCheckSpellingTEUltraCheckEditor.Margin = new Padding(5, 3, 3, 3);
            this._autoCheckSpellingTEUltraCheckEditor.Name = "_autoCheckSpellingTEUltraCheckEditor";
            this._autoCheckSpellingTEUltraCheckEditor.Size = new System.Drawing.Size(192, 16);
            this._autoCheckSpellingTEUltraCheckEditor.TabIndex = 17;
            this._autoCheckSpellingTEUltraCheckEditor.CheckedChanged += new System.EventHandler(this._autoCheckSpellingTEUltraCheckEditor_CheckedChanged);
            // 
            // _billingTabPage
            // 
            this._billingTabPage.Controls.Add(this._tableLayoutPanelBilling);
            this._billingTabPage.Location = new System.Drawing.Point(4, 22);
            this._billingTabPage.Name = "_billingTabPage";
            this._billingTabPage.Size = new System.Drawing.Size(457, 499);
            this._billingTabPage.TabIndex = 3;
            // 
            // _tableLayoutPanelBilling
            // 
            this._tableLayoutPanelBilling.ColumnCount = 7;
            this._tableLayoutPanelBilling.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelBilling.ColumnStyles.Add(new ColumnStyle());
            this._tableLayoutPanelBilling.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F));
            this._tableLayoutPanelBilling.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 56.65025F));
            this._tableLayoutPanelBilling.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 43.34975F));
            this._tableLayoutPanelBilling.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 56F));
            this._tableLayoutPanelBilling.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 39F));
            this._tableLayoutPanelBilling.Controls.Add(this._autoCheckSpellingBillingUltraCheckEditor, 1, 14);
            this._tableLayoutPanelBilling.Controls.Add(this._billingNoRoundingRadioButton, 1, 16);
            this._tableLayoutPanelBilling.Controls.Add(this._settingsHeaderLabel, 0, 1);
            this._tableLayoutPanelBilling.Controls.Add(this._defaultInvoiceDateLabel, 1, 2);
            this._tableLayoutPanelBilling.Controls.Add(this._billingDefaultInvoiceDateDropDownList, 3, 2);
            this._tableLayoutPanelBilling.Controls.Add(this._billingStandardRoundingRadioButton, 1, 17);
            this._tableLayoutPanelBilling.Controls.Add(this._billingDefaultWipDateDropDownList, 3, 3);
            this._tableLayoutPanelBilling.Controls.Add(this._billingRoundUpRadioButton, 1, 18);
            this._tableLayoutPanelBilling.Controls.Add(this._defaultWipThroughLabel, 1, 3);
            this._tableLayoutPanelBilling.Controls.Add(this._showProjectUltraCheckEditor, 1, 23);
            this._tableLayoutPanelBilling.Controls.Add(this._autoApplyOpenCredits, 1, 4);
            this._tableLayoutPanelBilling.Controls.Add(this._promptToApplyCreditsInDetailBilling, 1, 5);
            this._tableLayoutPanelBilling.Controls.Add(this._markZeroInvoiceAsPrintedUltraCheckEditor, 1, 7);
            this._tableLayoutPanelBilling.Controls.Add(this._selectionHeaderLabel, 0, 8);
            this._tableLayoutPanelBilling.Controls.Add(this._showStaffUltraCheckEditor, 3, 21);
            this._tableLayoutPanelBilling.Controls.Add(this._showEngagementUltraCheckEditor, 1, 22);
            this._tableLayoutPanelBilling.Controls.Add(this._impliedDecimalOnAmountsUltraCheckEditor, 1, 6);
            this._tableLayoutPanelBilling.Controls.Add(this._billingAutoSelectChildClientsUltraCheckEditor, 1, 11);
            this._tableLayoutPanelBilling.Controls.Add(this._showActivityUltraCheckEditor, 3, 22);
            this._tableLayoutPanelBilling.Controls.Add(this._billByDropDownList, 3, 9);
            this._tableLayoutPanelBilling.Controls.Add(this._descriptionsHeaderLabel, 0, 20);
            this._tableLayoutPanelBilling.Controls.Add(this._billByLabel, 1, 9);
            this._tableLayoutPanelBilling.Controls.Add(this._showClientUltraCheckEditor, 1, 21);
            this._tableLayoutPanelBilling.Controls.Add(this._billAtStandardHeaderLabel, 0, 15);
            this._tableLayoutPanelBilling.Controls.Add(this._showWipUltraCheckEditor, 1, 10);
            this._tableLayoutPanelBilling.Controls.Add(this._detailBillingHeaderLabel, 0, 12);
            this._tableLayoutPanelBilling.Controls.Add(this._billingStartupTabUltraComboEditor, 3, 13);
            this._tableLayoutPanelBilling.Controls.Add(this._billingRoundingLabel, 1, 19);
            this._tableLayoutPanelBilling.Controls.Add(this._billingStartUpTabLabel, 1, 13);
            this._tableLayoutPanelBilling.Controls.Add(this.flowLayoutPanel3, 3, 19);
            this._tableLayoutPanelBilling.Controls.Add(this._billingCustomWipDropDownCalendar, 4, 3);
            this._tableLayoutPanelBilling.Controls.Add(this._showCommentUltraCheckEditor, 4, 21);
            this._tableLayoutPanelBilling.Controls.Add(this._showBillerNoteUltraCheckEditor, 4, 22);
            this._tableLayoutPanelBilling.Dock = DockStyle.Fill;
            this._tableLayoutPanelBilling.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelBilling.Name = "_tableLayoutPanelBilling";
            this._tableLayoutPanelBilling.RowCount = 25;
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this._tableLayoutPanelBilling.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this._tableLayoutPanelBilling.Size = new System.Drawing.Size(457, 499);
            this._tableLayoutPanelBilling.TabIndex = 32;
            // 
            // _autoCheckSpellingBillingUltraCheckEditor
            // 
            this._autoCheckSpellingBillingUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._autoCheckSpellingBillingUltraCheckEditor, 5);
            this._autoCheckSpellingBillingUltraCheckEditor.Dock = DockStyle.Fill;
            this._autoCheckSpellingBillingUltraCheckEditor.Location = new System.Drawing.Point(10, 305);
            this._autoCheckSpellingBillingUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._autoCheckSpellingBillingUltraCheckEditor.Name = "_autoCheckSpellingBillingUltraCheckEditor";
            this._autoCheckSpellingBillingUltraCheckEditor.Size = new System.Drawing.Size(404, 19);
            this._autoCheckSpellingBillingUltraCheckEditor.TabIndex = 17;
            this._autoCheckSpellingBillingUltraCheckEditor.CheckedChanged += new System.EventHandler(this._autoCheckSpellingBillingUltraCheckEditor_CheckedChanged);
            // 
            // _billingNoRoundingRadioButton
            // 
            this._billingNoRoundingRadioButton.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._billingNoRoundingRadioButton, 5);
            this._billingNoRoundingRadioButton.Dock = DockStyle.Fill;
            this._billingNoRoundingRadioButton.Location = new System.Drawing.Point(10, 349);
            this._billingNoRoundingRadioButton.Margin = new Padding(6, 3, 3, 0);
            this._billingNoRoundingRadioButton.Name = "_billingNoRoundingRadioButton";
            this._billingNoRoundingRadioButton.Size = new System.Drawing.Size(404, 17);
            this._billingNoRoundingRadioButton.TabIndex = 18;
            this._billingNoRoundingRadioButton.CheckedChanged += new System.EventHandler(this.BillingRoundingMethod_Changed);
            // 
            // _settingsHeaderLabel
            // 
            this._settingsHeaderLabel.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._settingsHeaderLabel, 7);
            this._settingsHeaderLabel.Dock = DockStyle.Fill;
            this._settingsHeaderLabel.Location = new System.Drawing.Point(3, 4);
            this._settingsHeaderLabel.Name = "_settingsHeaderLabel";
            this._settingsHeaderLabel.Size = new System.Drawing.Size(451, 22);
            this._settingsHeaderLabel.TabIndex = 0;
            // 
            // _defaultInvoiceDateLabel
            // 
            this._defaultInvoiceDateLabel.AutoSize = true;
            this._defaultInvoiceDateLabel.Dock = DockStyle.Fill;
            this._defaultInvoiceDateLabel.Location = new System.Drawing.Point(9, 26);
            this._defaultInvoiceDateLabel.Margin = new Padding(5, 0, 3, 0);
            this._defaultInvoiceDateLabel.Name = "_defaultInvoiceDateLabel";
            this._defaultInvoiceDateLabel.Size = new System.Drawing.Size(200, 28);
            this._defaultInvoiceDateLabel.TabIndex = 1;
            // 
            // _billingDefaultInvoiceDateDropDownList
            // 
            this._billingDefaultInvoiceDateDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._billingDefaultInvoiceDateDropDownList.Dock = DockStyle.Fill;
            this._billingDefaultInvoiceDateDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._billingDefaultInvoiceDateDropDownList.Location = new System.Drawing.Point(225, 29);
            this._billingDefaultInvoiceDateDropDownList.Name = "_billingDefaultInvoiceDateDropDownList";
            this._billingDefaultInvoiceDateDropDownList.RequireValidTextForDisplay = false;
            this._billingDefaultInvoiceDateDropDownList.Size = new System.Drawing.Size(73, 23);
            this._billingDefaultInvoiceDateDropDownList.TabIndex = 2;
            this._billingDefaultInvoiceDateDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.BillingDefaultInvoiceDateDropDownList_InitializeLayout);
            this._billingDefaultInvoiceDateDropDownList.ValueChanged += new System.EventHandler(this.BillingDefaultInvoiceDateDropDownList_ValueChanged);
            // 
            // _billingStandardRoundingRadioButton
            // 
            this._billingStandardRoundingRadioButton.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._billingStandardRoundingRadioButton, 5);
            this._billingStandardRoundingRadioButton.Dock = DockStyle.Fill;
            this._billingStandardRoundingRadioButton.Location = new System.Drawing.Point(10, 369);
            this._billingStandardRoundingRadioButton.Margin = new Padding(6, 3, 3, 0);
            this._billingStandardRoundingRadioButton.Name = "_billingStandardRoundingRadioButton";
            this._billingStandardRoundingRadioButton.Size = new System.Drawing.Size(404, 17);
            this._billingStandardRoundingRadioButton.TabIndex = 19;
            this._billingStandardRoundingRadioButton.CheckedChanged += new System.EventHandler(this.BillingRoundingMethod_Changed);
            // 
            // _billingDefaultWipDateDropDownList
            // 
            this._billingDefaultWipDateDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._billingDefaultWipDateDropDownList.Dock = DockStyle.Fill;
            this._billingDefaultWipDateDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._billingDefaultWipDateDropDownList.Location = new System.Drawing.Point(225, 57);
            this._billingDefaultWipDateDropDownList.Name = "_billingDefaultWipDateDropDownList";
            this._billingDefaultWipDateDropDownList.RequireValidTextForDisplay = false;
            this._billingDefaultWipDateDropDownList.Size = new System.Drawing.Size(73, 23);
            this._billingDefaultWipDateDropDownList.TabIndex = 4;
            this._billingDefaultWipDateDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.BillingDefaultWipDateDropDownList_InitializeLayout);
            this._billingDefaultWipDateDropDownList.ValueChanged += new System.EventHandler(this.BillingDefaultWipDateDropDownList_ValueChanged);
            // 
            // _billingRoundUpRadioButton
            // 
            this._billingRoundUpRadioButton.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._billingRoundUpRadioButton, 5);
            this._billingRoundUpRadioButton.Dock = DockStyle.Fill;
            this._billingRoundUpRadioButton.Location = new System.Drawing.Point(10, 389);
            this._billingRoundUpRadioButton.Margin = new Padding(6, 3, 3, 0);
            this._billingRoundUpRadioButton.Name = "_billingRoundUpRadioButton";
            this._billingRoundUpRadioButton.Size = new System.Drawing.Size(404, 17);
            this._billingRoundUpRadioButton.TabIndex = 20;
            this._billingRoundUpRadioButton.CheckedChanged += new System.EventHandler(this.BillingRoundingMethod_Changed);
            // 
            // _defaultWipThroughLabel
            // 
            this._defaultWipThroughLabel.AutoSize = true;
            this._defaultWipThroughLabel.Dock = DockStyle.Fill;
            this._defaultWipThroughLabel.Location = new System.Drawing.Point(9, 54);
            this._defaultWipThroughLabel.Margin = new Padding(5, 0, 3, 0);
            this._defaultWipThroughLabel.Name = "_defaultWipThroughLabel";
            this._defaultWipThroughLabel.Size = new System.Drawing.Size(200, 28);
            this._defaultWipThroughLabel.TabIndex = 3;
            // 
            // _showProjectUltraCheckEditor
            // 
            this._showProjectUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._showProjectUltraCheckEditor, 3);
            this._showProjectUltraCheckEditor.Dock = DockStyle.Fill;
            this._showProjectUltraCheckEditor.Location = new System.Drawing.Point(10, 499);
            this._showProjectUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._showProjectUltraCheckEditor.Name = "_showProjectUltraCheckEditor";
            this._showProjectUltraCheckEditor.Size = new System.Drawing.Size(288, 17);
            this._showProjectUltraCheckEditor.TabIndex = 24;
            this._showProjectUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ShowProjectUltraCheckEditor_CheckedChanged);
            // 
            // _autoApplyOpenCredits
            // 
            this._autoApplyOpenCredits.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._autoApplyOpenCredits, 5);
            this._autoApplyOpenCredits.Dock = DockStyle.Fill;
            this._autoApplyOpenCredits.Location = new System.Drawing.Point(10, 85);
            this._autoApplyOpenCredits.Margin = new Padding(6, 3, 3, 0);
            this._autoApplyOpenCredits.Name = "_autoApplyOpenCredits";
            this._autoApplyOpenCredits.Size = new System.Drawing.Size(404, 17);
            this._autoApplyOpenCredits.TabIndex = 6;
            this._autoApplyOpenCredits.CheckedChanged += new System.EventHandler(this.AutoApplyOpenCredits_CheckedChanged);
            // 
            // _promptToApplyCreditsInDetailBilling
            // 
            this._promptToApplyCreditsInDetailBilling.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._promptToApplyCreditsInDetailBilling, 5);
            this._promptToApplyCreditsInDetailBilling.Dock = DockStyle.Fill;
            this._promptToApplyCreditsInDetailBilling.Location = new System.Drawing.Point(10, 105);
            this._promptToApplyCreditsInDetailBilling.Margin = new Padding(6, 3, 3, 0);
            this._promptToApplyCreditsInDetailBilling.Name = "_promptToApplyCreditsInDetailBilling";
            this._promptToApplyCreditsInDetailBilling.Size = new System.Drawing.Size(404, 17);
            this._promptToApplyCreditsInDetailBilling.TabIndex = 7;
            this._promptToApplyCreditsInDetailBilling.CheckedChanged += new System.EventHandler(this.PromptToApplyCreditsInDetailBilling_CheckedChanged);
            // 
            // _markZeroInvoiceAsPrintedUltraCheckEditor
            // 
            this._markZeroInvoiceAsPrintedUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._markZeroInvoiceAsPrintedUltraCheckEditor, 5);
            this._markZeroInvoiceAsPrintedUltraCheckEditor.Dock = DockStyle.Fill;
            this._markZeroInvoiceAsPrintedUltraCheckEditor.Location = new System.Drawing.Point(10, 145);
            this._markZeroInvoiceAsPrintedUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._markZeroInvoiceAsPrintedUltraCheckEditor.Name = "_markZeroInvoiceAsPrintedUltraCheckEditor";
            this._markZeroInvoiceAsPrintedUltraCheckEditor.Size = new System.Drawing.Size(404, 17);
            this._markZeroInvoiceAsPrintedUltraCheckEditor.TabIndex = 9;
            this._markZeroInvoiceAsPrintedUltraCheckEditor.CheckedChanged += new System.EventHandler(this.MarkZeroInvoiceAsPrintedUltraCheckEditor_CheckedChanged);
            // 
            // _selectionHeaderLabel
            // 
            this._selectionHeaderLabel.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._selectionHeaderLabel, 7);
            this._selectionHeaderLabel.Dock = DockStyle.Fill;
            this._selectionHeaderLabel.Location = new System.Drawing.Point(3, 162);
            this._selectionHeaderLabel.Name = "_selectionHeaderLabel";
            this._selectionHeaderLabel.Size = new System.Drawing.Size(451, 22);
            this._selectionHeaderLabel.TabIndex = 10;
            // 
            // _showStaffUltraCheckEditor
            // 
            this._showStaffUltraCheckEditor.AutoSize = true;
            this._showStaffUltraCheckEditor.Dock = DockStyle.Fill;
            this._showStaffUltraCheckEditor.Location = new System.Drawing.Point(225, 459);
            this._showStaffUltraCheckEditor.Margin = new Padding(3, 3, 3, 0);
            this._showStaffUltraCheckEditor.Name = "_showStaffUltraCheckEditor";
            this._showStaffUltraCheckEditor.Size = new System.Drawing.Size(73, 17);
            this._showStaffUltraCheckEditor.TabIndex = 25;
            this._showStaffUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ShowStaffUltraCheckEditor_CheckedChanged);
            // 
            // _showEngagementUltraCheckEditor
            // 
            this._showEngagementUltraCheckEditor.AutoSize = true;
            this._showEngagementUltraCheckEditor.Dock = DockStyle.Fill;
            this._showEngagementUltraCheckEditor.Location = new System.Drawing.Point(10, 479);
            this._showEngagementUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._showEngagementUltraCheckEditor.Name = "_showEngagementUltraCheckEditor";
            this._showEngagementUltraCheckEditor.Size = new System.Drawing.Size(199, 17);
            this._showEngagementUltraCheckEditor.TabIndex = 23;
            this._showEngagementUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ShowEngagementUltraCheckEditor_CheckedChanged);
            // 
            // _impliedDecimalOnAmountsUltraCheckEditor
            // 
            this._impliedDecimalOnAmountsUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._impliedDecimalOnAmountsUltraCheckEditor, 5);
            this._impliedDecimalOnAmountsUltraCheckEditor.Dock = DockStyle.Fill;
            this._impliedDecimalOnAmountsUltraCheckEditor.Location = new System.Drawing.Point(10, 125);
            this._impliedDecimalOnAmountsUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._impliedDecimalOnAmountsUltraCheckEditor.Name = "_impliedDecimalOnAmountsUltraCheckEditor";
            this._impliedDecimalOnAmountsUltraCheckEditor.Size = new System.Drawing.Size(404, 17);
            this._impliedDecimalOnAmountsUltraCheckEditor.TabIndex = 8;
            this._impliedDecimalOnAmountsUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ImpliedDecimalOnAmountsUltraCheckEditor_CheckedChanged);
            // 
            // _billingAutoSelectChildClientsUltraCheckEditor
            // 
            this._billingAutoSelectChildClientsUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._billingAutoSelectChildClientsUltraCheckEditor, 5);
            this._billingAutoSelectChildClientsUltraCheckEditor.Dock = DockStyle.Fill;
            this._billingAutoSelectChildClientsUltraCheckEditor.Location = new System.Drawing.Point(10, 235);
            this._billingAutoSelectChildClientsUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._billingAutoSelectChildClientsUltraCheckEditor.Name = "_billingAutoSelectChildClientsUltraCheckEditor";
            this._billingAutoSelectChildClientsUltraCheckEditor.Size = new System.Drawing.Size(404, 17);
            this._billingAutoSelectChildClientsUltraCheckEditor.TabIndex = 14;
            this._billingAutoSelectChildClientsUltraCheckEditor.CheckedChanged += new System.EventHandler(this.BillingSelectClientFamilyWhenParentSelectedUltraCheckEditor_CheckedChanged);
            // 
            // _showActivityUltraCheckEditor
            // 
            this._showActivityUltraCheckEditor.AutoSize = true;
            this._showActivityUltraCheckEditor.Dock = DockStyle.Fill;
            this._showActivityUltraCheckEditor.Location = new System.Drawing.Point(225, 479);
            this._showActivityUltraCheckEditor.Margin = new Padding(3, 3, 3, 0);
            this._showActivityUltraCheckEditor.Name = "_showActivityUltraCheckEditor";
            this._showActivityUltraCheckEditor.Size = new System.Drawing.Size(73, 17);
            this._showActivityUltraCheckEditor.TabIndex = 26;
            this._showActivityUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ShowActivityUltraCheckEditor_CheckedChanged);
            // 
            // _billByDropDownList
            // 
            this._billByDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._billByDropDownList.Dock = DockStyle.Fill;
            this._billByDropDownList.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
            this._billByDropDownList.Location = new System.Drawing.Point(225, 187);
            this._billByDropDownList.Name = "_billByDropDownList";
            this._billByDropDownList.RequireValidTextForDisplay = false;
            this._billByDropDownList.Size = new System.Drawing.Size(73, 23);
            this._billByDropDownList.TabIndex = 12;
            this._billByDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.BillByDropDownList_InitializeLayout);
            this._billByDropDownList.ValueChanged += new System.EventHandler(this.BillByDropDownList_ValueChanged);
            // 
            // _descriptionsHeaderLabel
            // 
            this._descriptionsHeaderLabel.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._descriptionsHeaderLabel, 7);
            this._descriptionsHeaderLabel.Dock = DockStyle.Fill;
            this._descriptionsHeaderLabel.Location = new System.Drawing.Point(3, 434);
            this._descriptionsHeaderLabel.Name = "_descriptionsHeaderLabel";
            this._descriptionsHeaderLabel.Size = new System.Drawing.Size(451, 22);
            this._descriptionsHeaderLabel.TabIndex = 24;
            // 
            // _billByLabel
            // 
            this._billByLabel.AutoSize = true;
            this._billByLabel.Dock = DockStyle.Fill;
            this._billByLabel.Location = new System.Drawing.Point(7, 184);
            this._billByLabel.Name = "_billByLabel";
            this._billByLabel.Size = new System.Drawing.Size(202, 28);
            this._billByLabel.TabIndex = 11;
            // 
            // _showClientUltraCheckEditor
            // 
            this._showClientUltraCheckEditor.AutoSize = true;
            this._showClientUltraCheckEditor.Dock = DockStyle.Fill;
            this._showClientUltraCheckEditor.Location = new System.Drawing.Point(10, 459);
            this._showClientUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._showClientUltraCheckEditor.Name = "_showClientUltraCheckEditor";
            this._showClientUltraCheckEditor.Size = new System.Drawing.Size(199, 17);
            this._showClientUltraCheckEditor.TabIndex = 22;
            this._showClientUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ShowClientUltraCheckEditor_CheckedChanged);
            // 
            // _billAtStandardHeaderLabel
            // 
            this._billAtStandardHeaderLabel.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._billAtStandardHeaderLabel, 7);
            this._billAtStandardHeaderLabel.Dock = DockStyle.Fill;
            this._billAtStandardHeaderLabel.Location = new System.Drawing.Point(3, 324);
            this._billAtStandardHeaderLabel.Name = "_billAtStandardHeaderLabel";
            this._billAtStandardHeaderLabel.Size = new System.Drawing.Size(451, 22);
            this._billAtStandardHeaderLabel.TabIndex = 19;
            // 
            // _showWipUltraCheckEditor
            // 
            this._showWipUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._showWipUltraCheckEditor, 5);
            this._showWipUltraCheckEditor.Dock = DockStyle.Fill;
            this._showWipUltraCheckEditor.Location = new System.Drawing.Point(10, 215);
            this._showWipUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._showWipUltraCheckEditor.Name = "_showWipUltraCheckEditor";
            this._showWipUltraCheckEditor.Size = new System.Drawing.Size(404, 17);
            this._showWipUltraCheckEditor.TabIndex = 13;
            this._showWipUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ShowWipUltraCheckEditor_CheckedChanged);
            // 
            // _detailBillingHeaderLabel
            // 
            this._detailBillingHeaderLabel.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._detailBillingHeaderLabel, 7);
            this._detailBillingHeaderLabel.Dock = DockStyle.Fill;
            this._detailBillingHeaderLabel.Location = new System.Drawing.Point(3, 252);
            this._detailBillingHeaderLabel.Name = "_detailBillingHeaderLabel";
            this._detailBillingHeaderLabel.Size = new System.Drawing.Size(451, 22);
            this._detailBillingHeaderLabel.TabIndex = 15;
            // 
            // _billingStartupTabUltraComboEditor
            // 
            this._billingStartupTabUltraComboEditor.Dock = DockStyle.Fill;
            this._billingStartupTabUltraComboEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            this._billingStartupTabUltraComboEditor.Location = new System.Drawing.Point(225, 277);
            this._billingStartupTabUltraComboEditor.Name = "_billingStartupTabUltraComboEditor";
            this._billingStartupTabUltraComboEditor.Size = new System.Drawing.Size(73, 22);
            this._billingStartupTabUltraComboEditor.TabIndex = 17;
            this._billingStartupTabUltraComboEditor.ValueChanged += new System.EventHandler(this.BillingStartupTabUltraComboEditor_ValueChanged);
            // 
            // _billingRoundingLabel
            // 
            this._billingRoundingLabel.AutoSize = true;
            this._billingRoundingLabel.Dock = DockStyle.Fill;
            this._billingRoundingLabel.Location = new System.Drawing.Point(7, 406);
            this._billingRoundingLabel.Name = "_billingRoundingLabel";
            this._billingRoundingLabel.Size = new System.Drawing.Size(202, 28);
            this._billingRoundingLabel.TabIndex = 21;
            // 
            // _billingStartUpTabLabel
            // 
            this._billingStartUpTabLabel.AutoSize = true;
            this._billingStartUpTabLabel.Dock = DockStyle.Fill;
            this._billingStartUpTabLabel.Location = new System.Drawing.Point(7, 274);
            this._billingStartUpTabLabel.Name = "_billingStartUpTabLabel";
            this._billingStartUpTabLabel.Size = new System.Drawing.Size(202, 28);
            this._billingStartUpTabLabel.TabIndex = 16;
            // 
            // flowLayoutPanel3
            // 
            this._tableLayoutPanelBilling.SetColumnSpan(this.flowLayoutPanel3, 3);
            this.flowLayoutPanel3.Controls.Add(this._billingRoundingUltraTextEditor);
            this.flowLayoutPanel3.Controls.Add(this._billingDollarsLabel);
            this.flowLayoutPanel3.Dock = DockStyle.Fill;
            this.flowLayoutPanel3.Location = new System.Drawing.Point(222, 406);
            this.flowLayoutPanel3.Margin = new Padding(0);
            this.flowLayoutPanel3.Name = "flowLayoutPanel3";
            this.flowLayoutPanel3.Size = new System.Drawing.Size(195, 28);
            this.flowLayoutPanel3.TabIndex = 21;
            // 
            // _billingRoundingUltraTextEditor
            // 
            this._billingRoundingUltraTextEditor.Location = new System.Drawing.Point(3, 3);
            this._billingRoundingUltraTextEditor.Name = "_billingRoundingUltraTextEditor";
            this._billingRoundingUltraTextEditor.Size = new System.Drawing.Size(40, 22);
            this._billingRoundingUltraTextEditor.TabIndex = 21;
            this._billingRoundingUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler(this.BillingRoundingUltraTextEditor_Validating);
            // 
            // _billingDollarsLabel
            // 
            this._billingDollarsLabel.AddColon = false;
            this._billingDollarsLabel.Dock = DockStyle.Fill;
            this._billingDollarsLabel.Location = new System.Drawing.Point(49, 0);
            this._billingDollarsLabel.Name = "_billingDollarsLabel";
            this._billingDollarsLabel.Size = new System.Drawing.Size(48, 28);
            this._billingDollarsLabel.TabIndex = 23;
            // 
            // _billingCustomWipDropDownCalendar
            // 
            this._billingCustomWipDropDownCalendar.Dock = DockStyle.Fill;
            this._billingCustomWipDropDownCalendar.Location = new System.Drawing.Point(304, 57);
            this._billingCustomWipDropDownCalendar.Name = "_billingCustomWipDropDownCalendar";
            this._billingCustomWipDropDownCalendar.NonAutoSizeHeight = 21;
            this._billingCustomWipDropDownCalendar.ReadOnly = true;
            this._billingCustomWipDropDownCalendar.Size = new System.Drawing.Size(54, 22);
            this._billingCustomWipDropDownCalendar.TabIndex = 5;
            this._billingCustomWipDropDownCalendar.TabStop = false;
            this._billingCustomWipDropDownCalendar.Value = new System.DateTime(2004, 3, 18, 0, 0, 0, 0);
            this._billingCustomWipDropDownCalendar.ValueChanged += new System.EventHandler(this.BillingCustomWipDropDownCalendar_ValueChanged);
            // 
            // _showCommentUltraCheckEditor
            // 
            this._showCommentUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._showCommentUltraCheckEditor, 2);
            this._showCommentUltraCheckEditor.Dock = DockStyle.Fill;
            this._showCommentUltraCheckEditor.Location = new System.Drawing.Point(304, 459);
            this._showCommentUltraCheckEditor.Margin = new Padding(3, 3, 3, 0);
            this._showCommentUltraCheckEditor.Name = "_showCommentUltraCheckEditor";
            this._showCommentUltraCheckEditor.Size = new System.Drawing.Size(110, 17);
            this._showCommentUltraCheckEditor.TabIndex = 27;
            this._showCommentUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ShowCommentUltraCheckEditor_CheckedChanged);
            // 
            // _showBillerNoteUltraCheckEditor
            // 
            this._showBillerNoteUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelBilling.SetColumnSpan(this._showBillerNoteUltraCheckEditor, 2);
            this._showBillerNoteUltraCheckEditor.Dock = DockStyle.Fill;
            this._showBillerNoteUltraCheckEditor.Location = new System.Drawing.Point(304, 479);
            this._showBillerNoteUltraCheckEditor.Margin = new Padding(3, 3, 3, 0);
            this._showBillerNoteUltraCheckEditor.Name = "_showBillerNoteUltraCheckEditor";
            this._showBillerNoteUltraCheckEditor.Size = new System.Drawing.Size(110, 17);
            this._showBillerNoteUltraCheckEditor.TabIndex = 28;
            this._showBillerNoteUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ShowBillerNoteUltraCheckEditor_CheckedChanged);
            // 
            // _receiptEntryTabPage
            // 
            this._receiptEntryTabPage.Controls.Add(this._tableLayoutPanelReceiptandAdjustment);
            this._receiptEntryTabPage.Location = new System.Drawing.Point(4, 22);
            this._receiptEntryTabPage.Name = "_receiptEntryTabPage";
            this._receiptEntryTabPage.Size = new System.Drawing.Size(457, 499);
            this._receiptEntryTabPage.TabIndex = 4;
            // 
            // _tableLayoutPanelReceiptandAdjustment
            // 
            this._tableLayoutPanelReceiptandAdjustment.ColumnCount = 6;
            this._tableLayoutPanelReceiptandAdjustment.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelReceiptandAdjustment.ColumnStyles.Add(new ColumnStyle());
            this._tableLayoutPanelReceiptandAdjustment.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 35F));
            this._tableLayoutPanelReceiptandAdjustment.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._tableLayoutPanelReceiptandAdjustment.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 160F));
            this._tableLayoutPanelReceiptandAdjustment.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelReceiptandAdjustment.Controls.Add(this._autoCheckSpellingRAEUltraCheckEditor, 1, 9);
            this._tableLayoutPanelReceiptandAdjustment.Controls.Add(this._receiptEntryStartupTabLabel, 1, 12);
            this._tableLayoutPanelReceiptandAdjustment.Controls.Add(this._receiptEntryDisplayLinksUltraCheckEditor, 1, 6);
            this._tableLayoutPanelReceiptandAdjustment.Controls.Add(this._receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor, 1, 5);
            this._tableLayoutPanelReceiptandAdjustment.Controls.Add(this._receiptEntrySettingHeaderLabel, 0, 1);
            this._tableLayoutPanelReceiptandAdjustment.Controls.Add(this._receiptEntryEntryHeaderLabel, 0, 3);
            this._tableLayoutPanelReceiptandAdjustment.Controls.Add(this._receiptEntryPracticeAccessGrid, 1, 2);
            this._tableLayoutPanelReceiptandAdjustment.Controls.Add(this._receiptEntryAutoApplyToOldestUltraCheckEditor, 1, 4);
            this._tableLayoutPanelReceiptandAdjustment.Controls.Add(this._receiptEntryDisplayCustomFieldsUltraCheckEditor, 1, 7);
            this._tableLayoutPanelReceiptandAdjustment.Controls.Add(this._receiptEntryDisplayHashTotalsUltraCheckEditor, 1, 11);
            this._tableLayoutPanelReceiptandAdjustment.Controls.Add(this._receiptEntryDisplayHeaderLabel, 0, 10);
            this._tableLayoutPanelReceiptandAdjustment.Controls.Add(this._receiptEntryImpliedDecimalUltraCheckEditor, 1, 8);
            this._tableLayoutPanelReceiptandAdjustment.Controls.Add(this.flowLayoutPanel4, 1, 13);
            this._tableLayoutPanelReceiptandAdjustment.Controls.Add(this._receiptEntryStartupTabUltraComboEditor, 3, 12);
            this._tableLayoutPanelReceiptandAdjustment.Dock = DockStyle.Fill;
            this._tableLayoutPanelReceiptandAdjustment.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelReceiptandAdjustment.Name = "_tableLayoutPanelReceiptandAdjustment";
            this._tableLayoutPanelReceiptandAdjustment.RowCount = 15;
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle());
            this._tableLayoutPanelReceiptandAdjustment.RowStyles.Add(new RowStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelReceiptandAdjustment.Size = new System.Drawing.Size(457, 499);
            this._tableLayoutPanelReceiptandAdjustment.TabIndex = 17;
            // 
            // _autoCheckSpellingRAEUltraCheckEditor
            // 
            this._autoCheckSpellingRAEUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelReceiptandAdjustment.SetColumnSpan(this._autoCheckSpellingRAEUltraCheckEditor, 4);
            this._autoCheckSpellingRAEUltraCheckEditor.Dock = DockStyle.Fill;
            this._autoCheckSpellingRAEUltraCheckEditor.Location = new System.Drawing.Point(10, 363);
            this._autoCheckSpellingRAEUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._autoCheckSpellingRAEUltraCheckEditor.Name = "_autoCheckSpellingRAEUltraCheckEditor";
            this._autoCheckSpellingRAEUltraCheckEditor.Size = new System.Drawing.Size(440, 22);
            this._autoCheckSpellingRAEUltraCheckEditor.TabIndex = 13;
            this._autoCheckSpellingRAEUltraCheckEditor.CheckedChanged += new System.EventHandler(this._autoCheckSpellingRAEUltraCheckEditor_CheckedChanged);
            // 
            // _receiptEntryStartupTabLabel
            // 
            this._receiptEntryStartupTabLabel.AutoSize = true;
            this._receiptEntryStartupTabLabel.Dock = DockStyle.Fill;
            this._receiptEntryStartupTabLabel.Location = new System.Drawing.Point(7, 432);
            this._receiptEntryStartupTabLabel.Name = "_receiptEntryStartupTabLabel";
            this._receiptEntryStartupTabLabel.Size = new System.Drawing.Size(151, 28);
            this._receiptEntryStartupTabLabel.TabIndex = 15;
            // 
            // _receiptEntryDisplayLinksUltraCheckEditor
            // 
            this._receiptEntryDisplayLinksUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelReceiptandAdjustment.SetColumnSpan(this._receiptEntryDisplayLinksUltraCheckEditor, 4);
            this._receiptEntryDisplayLinksUltraCheckEditor.Dock = DockStyle.Fill;
            this._receiptEntryDisplayLinksUltraCheckEditor.Location = new System.Drawing.Point(10, 288);
            this._receiptEntryDisplayLinksUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._receiptEntryDisplayLinksUltraCheckEditor.Name = "_receiptEntryDisplayLinksUltraCheckEditor";
            this._receiptEntryDisplayLinksUltraCheckEditor.Size = new System.Drawing.Size(440, 22);
            this._receiptEntryDisplayLinksUltraCheckEditor.TabIndex = 10;
            this._receiptEntryDisplayLinksUltraCheckEditor.CheckedChanged += new System.EventHandler(this._receiptEntryDisplayLinksUltraCheckEditor_CheckedChanged);
            // 
            // _receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor
            // 
            this._receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelReceiptandAdjustment.SetColumnSpan(this._receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor, 4);
            this._receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor.Dock = DockStyle.Fill;
            this._receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor.Location = new System.Drawing.Point(10, 263);
            this._receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor.Name = "_receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor";
            this._receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor.Size = new System.Drawing.Size(440, 22);
            this._receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor.TabIndex = 9;
            this._receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ReceiptEntryDisplayAppliedAmountsScreenUltraCheckEditor_CheckedChanged);
            // 
            // _receiptEntrySettingHeaderLabel
            // 
            this._tableLayoutPanelReceiptandAdjustment.SetColumnSpan(this._receiptEntrySettingHeaderLabel, 6);
            this._receiptEntrySettingHeaderLabel.Dock = DockStyle.Fill;
            this._receiptEntrySettingHeaderLabel.Location = new System.Drawing.Point(3, 4);
            this._receiptEntrySettingHeaderLabel.Name = "_receiptEntrySettingHeaderLabel";
            this._receiptEntrySettingHeaderLabel.Size = new System.Drawing.Size(451, 22);
            this._receiptEntrySettingHeaderLabel.TabIndex = 0;
            // 
            // _receiptEntryEntryHeaderLabel
            // 
            this._tableLayoutPanelReceiptandAdjustment.SetColumnSpan(this._receiptEntryEntryHeaderLabel, 6);
            this._receiptEntryEntryHeaderLabel.Dock = DockStyle.Fill;
            this._receiptEntryEntryHeaderLabel.Location = new System.Drawing.Point(3, 213);
            this._receiptEntryEntryHeaderLabel.Name = "_receiptEntryEntryHeaderLabel";
            this._receiptEntryEntryHeaderLabel.Size = new System.Drawing.Size(451, 22);
            this._receiptEntryEntryHeaderLabel.TabIndex = 7;
            // 
            // _receiptEntryPracticeAccessGrid
            // 
            this._tableLayoutPanelReceiptandAdjustment.SetColumnSpan(this._receiptEntryPracticeAccessGrid, 4);
            this._receiptEntryPracticeAccessGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._receiptEntryPracticeAccessGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._receiptEntryPracticeAccessGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._receiptEntryPracticeAccessGrid.Dock = DockStyle.Fill;
            this._receiptEntryPracticeAccessGrid.Location = new System.Drawing.Point(7, 29);
            this._receiptEntryPracticeAccessGrid.Name = "_receiptEntryPracticeAccessGrid";
            this._receiptEntryPracticeAccessGrid.Size = new System.Drawing.Size(443, 181);
            this._receiptEntryPracticeAccessGrid.TabIndex = 1;
            this._receiptEntryPracticeAccessGrid.AppearanceCopying += new TelveTro.Common.Controls.Grid.AppearanceCopyingEventHandler(this.AccessGrid_AppearanceCopying);
            this._receiptEntryPracticeAccessGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.AccessGrid_InitializeLayout);
            this._receiptEntryPracticeAccessGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.ReceiptEntryAccessGrid_InitializeRow);
            this._receiptEntryPracticeAccessGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.AccessGrid_CellChange);
            // 
            // _receiptEntryAutoApplyToOldestUltraCheckEditor
            // 
            this._receiptEntryAutoApplyToOldestUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelReceiptandAdjustment.SetColumnSpan(this._receiptEntryAutoApplyToOldestUltraCheckEditor, 4);
            this._receiptEntryAutoApplyToOldestUltraCheckEditor.Dock = DockStyle.Fill;
            this._receiptEntryAutoApplyToOldestUltraCheckEditor.Location = new System.Drawing.Point(10, 238);
            this._receiptEntryAutoApplyToOldestUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._receiptEntryAutoApplyToOldestUltraCheckEditor.Name = "_receiptEntryAutoApplyToOldestUltraCheckEditor";
            this._receiptEntryAutoApplyToOldestUltraCheckEditor.Size = new System.Drawing.Size(440, 22);
            this._receiptEntryAutoApplyToOldestUltraCheckEditor.TabIndex = 8;
            this._receiptEntryAutoApplyToOldestUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ReceiptEntryAutoApplyToOldestUltraCheckEditor_CheckedChanged);
            // 
            // _receiptEntryDisplayCustomFieldsUltraCheckEditor
            // 
            this._receiptEntryDisplayCustomFieldsUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelReceiptandAdjustment.SetColumnSpan(this._receiptEntryDisplayCustomFieldsUltraCheckEditor, 4);
            this._receiptEntryDisplayCustomFieldsUltraCheckEditor.Dock = DockStyle.Fill;
            this._receiptEntryDisplayCustomFieldsUltraCheckEditor.Location = new System.Drawing.Point(10, 313);
            this._receiptEntryDisplayCustomFieldsUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._receiptEntryDisplayCustomFieldsUltraCheckEditor.Name = "_receiptEntryDisplayCustomFieldsUltraCheckEditor";
            this._receiptEntryDisplayCustomFieldsUltraCheckEditor.Size = new System.Drawing.Size(440, 22);
            this._receiptEntryDisplayCustomFieldsUltraCheckEditor.TabIndex = 11;
            this._receiptEntryDisplayCustomFieldsUltraCheckEditor.CheckedChanged += new System.EventHandler(this._receiptEntryDisplayCustomFieldsUltraCheckEditor_CheckedChanged);
            // 
            // _receiptEntryDisplayHashTotalsUltraCheckEditor
            // 
            this._receiptEntryDisplayHashTotalsUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelReceiptandAdjustment.SetColumnSpan(this._receiptEntryDisplayHashTotalsUltraCheckEditor, 4);
            this._receiptEntryDisplayHashTotalsUltraCheckEditor.Dock = DockStyle.Fill;
            this._receiptEntryDisplayHashTotalsUltraCheckEditor.Location = new System.Drawing.Point(10, 410);
            this._receiptEntryDisplayHashTotalsUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._receiptEntryDisplayHashTotalsUltraCheckEditor.Name = "_receiptEntryDisplayHashTotalsUltraCheckEditor";
            this._receiptEntryDisplayHashTotalsUltraCheckEditor.Size = new System.Drawing.Size(440, 22);
            this._receiptEntryDisplayHashTotalsUltraCheckEditor.TabIndex = 14;
            this._receiptEntryDisplayHashTotalsUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ReceiptEntryDisplayHashTotalsUltraCheckEditor_CheckedChanged);
            // 
            // _receiptEntryDisplayHeaderLabel
            // 
            this._tableLayoutPanelReceiptandAdjustment.SetColumnSpan(this._receiptEntryDisplayHeaderLabel, 6);
            this._receiptEntryDisplayHeaderLabel.Dock = DockStyle.Fill;
            this._receiptEntryDisplayHeaderLabel.Location = new System.Drawing.Point(3, 385);
            this._receiptEntryDisplayHeaderLabel.Name = "_receiptEntryDisplayHeaderLabel";
            this._receiptEntryDisplayHeaderLabel.Size = new System.Drawing.Size(451, 22);
            this._receiptEntryDisplayHeaderLabel.TabIndex = 11;
            // 
            // _receiptEntryImpliedDecimalUltraCheckEditor
            // 
            this._receiptEntryImpliedDecimalUltraCheckEditor.AutoSize = true;
            this._tableLayoutPanelReceiptandAdjustment.SetColumnSpan(this._receiptEntryImpliedDecimalUltraCheckEditor, 4);
            this._receiptEntryImpliedDecimalUltraCheckEditor.Dock = DockStyle.Fill;
            this._receiptEntryImpliedDecimalUltraCheckEditor.Location = new System.Drawing.Point(10, 338);
            this._receiptEntryImpliedDecimalUltraCheckEditor.Margin = new Padding(6, 3, 3, 0);
            this._receiptEntryImpliedDecimalUltraCheckEditor.Name = "_receiptEntryImpliedDecimalUltraCheckEditor";
            this._receiptEntryImpliedDecimalUltraCheckEditor.Size = new System.Drawing.Size(440, 22);
            this._receiptEntryImpliedDecimalUltraCheckEditor.TabIndex = 12;
            this._receiptEntryImpliedDecimalUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ReceiptEntryImpliedDecimalUltraCheckEditor_CheckedChanged);
            // 
            // flowLayoutPanel4
            // 
            this.flowLayoutPanel4.AutoSize = true;
            this.flowLayoutPanel4.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanelReceiptandAdjustment.SetColumnSpan(this.flowLayoutPanel4, 4);
            this.flowLayoutPanel4.Controls.Add(this._receiptEntryBankDropDownList);
            this.flowLayoutPanel4.Controls.Add(this._receiptDateDropDownList);
            this.flowLayoutPanel4.Controls.Add(this._receiptEntryTypeDropDownList);
            this.flowLayoutPanel4.Location = new System.Drawing.Point(7, 463);
            this.flowLayoutPanel4.Name = "flowLayoutPanel4";
            this.flowLayoutPanel4.Size = new System.Drawing.Size(243, 29);
            this.flowLayoutPanel4.TabIndex = 17;
            // 
            // _receiptEntryBankDropDownList
            // 
            this._receiptEntryBankDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._receiptEntryBankDropDownList.Location = new System.Drawing.Point(3, 3);
            this._receiptEntryBankDropDownList.Name = "_receiptEntryBankDropDownList";
            this._receiptEntryBankDropDownList.RequireValidTextForDisplay = false;
            this._receiptEntryBankDropDownList.Size = new System.Drawing.Size(75, 23);
            this._receiptEntryBankDropDownList.TabIndex = 2;
            this._receiptEntryBankDropDownList.Visible = false;
            // 
            // _receiptDateDropDownList
            // 
            this._receiptDateDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._receiptDateDropDownList.Location = new System.Drawing.Point(84, 3);
            this._receiptDateDropDownList.Name = "_receiptDateDropDownList";
            this._receiptDateDropDownList.RequireValidTextForDisplay = false;
            this._receiptDateDropDownList.Size = new System.Drawing.Size(75, 23);
            this._receiptDateDropDownList.TabIndex = 15;
            this._receiptDateDropDownList.Visible = false;
            this._receiptDateDropDownList.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.DateDefaultDropDownList_InitializeLayout);
            // 
            // _receiptEntryTypeDropDownList
            // 
            this._receiptEntryTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
            this._receiptEntryTypeDropDownList.Location = new System.Drawing.Point(165, 3);
            this._receiptEntryTypeDropDownList.Name = "_receiptEntryTypeDropDownList";
            this._receiptEntryTypeDropDownList.RequireValidTextForDisplay = false;
            this._receiptEntryTypeDropDownList.Size = new System.Drawing.Size(75, 23);
            this._receiptEntryTypeDropDownList.TabIndex = 4;
            this._receiptEntryTypeDropDownList.Visible = false;
            // 
            // _receiptEntryStartupTabUltraComboEditor
            // 
            this._receiptEntryStartupTabUltraComboEditor.Dock = DockStyle.Fill;
            this._receiptEntryStartupTabUltraComboEditor.DropDownStyle = Infragistics.Win.DropDownStyle.DropDownList;
            valueListItem4.DataValue = "Entry";
            valueListItem4.DisplayText = "";
            valueListItem5.DataValue = "Overview";
            valueListItem5.DisplayText = "";
            valueListItem6.DataValue = "Review";
            valueListItem6.DisplayText = "";
            this._receiptEntryStartupTabUltraComboEditor.Items.AddRange(new Infragistics.Win.ValueListItem[] {
            valueListItem4,
            valueListItem5,
            valueListItem6});
            this._receiptEntryStartupTabUltraComboEditor.Location = new System.Drawing.Point(199, 435);
            this._receiptEntryStartupTabUltraComboEditor.Name = "_receiptEntryStartupTabUltraComboEditor";
            this._receiptEntryStartupTabUltraComboEditor.Size = new System.Drawing.Size(91, 22);
            this._receiptEntryStartupTabUltraComboEditor.TabIndex = 16;
            this._receiptEntryStartupTabUltraComboEditor.ValueChanged += new System.EventHandler(this.ReceiptEntryStartupTabUltraComboEditor_ValueChanged);
            // 
            // _schedulingTabPage
            // 
            this._schedulingTabPage.Controls.Add(this._tableLayoutPanelScheduling);
            this._schedulingTabPage.Location = new System.Drawing.Point(4, 22);
            this._schedulingTabPage.Name = "_schedulingTabPage";
            this._schedulingTabPage.Size = new System.Drawing.Size(457, 499);
            this._schedulingTabPage.TabIndex = 5;
            this._schedulingTabPage.UseVisualStyleBackColor = true;
            this._schedulingTabPage.Validating += new System.ComponentModel.CancelEventHandler(this._schedulingTabPage_Validating);
            // 
            // _tableLayoutPanelScheduling
            // 
            this._tableLayoutPanelScheduling.ColumnCount = 5;
            this._tableLayoutPanelScheduling.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelScheduling.ColumnStyles.Add(new ColumnStyle());
            this._tableLayoutPanelScheduling.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._tableLayoutPanelScheduling.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 65F));
            this._tableLayoutPanelScheduling.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelScheduling.Controls.Add(this._matchFilter1CheckBox, 1, 16);
            this._tableLayoutPanelScheduling.Controls.Add(this._topSchedulingLabel, 1, 1);
            this._tableLayoutPanelScheduling.Controls.Add(this._enableUrgentTabCheckBox, 1, 2);
            this._tableLayoutPanelScheduling.Controls.Add(this._subFilterControl, 2, 16);
            this._tableLayoutPanelScheduling.Controls.Add(this._bottomLabel, 1, 3);
            this._tableLayoutPanelScheduling.Controls.Add(this._priorityLabel, 0, 4);
            this._tableLayoutPanelScheduling.Controls.Add(this._highPriorityNotAssigned, 1, 5);
            this._tableLayoutPanelScheduling.Controls.Add(this._highPriorityNotScheduled, 1, 6);
            this._tableLayoutPanelScheduling.Controls.Add(this._targetPastNotAssigned, 1, 8);
            this._tableLayoutPanelScheduling.Controls.Add(this._targetPastNotScheduled, 1, 9);
            this._tableLayoutPanelScheduling.Controls.Add(this._targetDateLabel, 0, 7);
            this._tableLayoutPanelScheduling.Controls.Add(this._pastDueCheckBox, 1, 11);
            this._tableLayoutPanelScheduling.Controls.Add(this._overscheduledCheckBox, 1, 15);
            this._tableLayoutPanelScheduling.Controls.Add(this._otherLabel, 0, 14);
            this._tableLayoutPanelScheduling.Controls.Add(this._flowLayoutPanelDaysnotScheduled, 1, 13);
            this._tableLayoutPanelScheduling.Controls.Add(this._dueDateLabel, 0, 10);
            this._tableLayoutPanelScheduling.Controls.Add(this._flowLayoutPanelDaysnotAssigned, 1, 12);
            this._tableLayoutPanelScheduling.Dock = DockStyle.Fill;
            this._tableLayoutPanelScheduling.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanelScheduling.Name = "_tableLayoutPanelScheduling";
            this._tableLayoutPanelScheduling.RowCount = 18;
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 4F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle());
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._tableLayoutPanelScheduling.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this._tableLayoutPanelScheduling.Size = new System.Drawing.Size(457, 499);
            this._tableLayoutPanelScheduling.TabIndex = 92;
            // 
            // _matchFilter1CheckBox
            // 
            this._matchFilter1CheckBox.AutoSize = true;
            this._matchFilter1CheckBox.Dock = DockStyle.Fill;
            this._matchFilter1CheckBox.Location = new System.Drawing.Point(10, 415);
            this._matchFilter1CheckBox.Margin = new Padding(6, 3, 3, 3);
            this._matchFilter1CheckBox.Name = "_matchFilter1CheckBox";
            this._matchFilter1CheckBox.Size = new System.Drawing.Size(138, 22);
            this._matchFilter1CheckBox.TabIndex = 84;
            // 
            // _topSchedulingLabel
            // 
            this._topSchedulingLabel.AddColon = false;
            this._topSchedulingLabel.AutoSize = true;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._topSchedulingLabel, 3);
            this._topSchedulingLabel.Dock = DockStyle.Fill;
            this._topSchedulingLabel.Location = new System.Drawing.Point(7, 4);
            this._topSchedulingLabel.MinimumSize = new System.Drawing.Size(0, 16);
            this._topSchedulingLabel.Name = "_topSchedulingLabel";
            this._topSchedulingLabel.Size = new System.Drawing.Size(443, 16);
            this._topSchedulingLabel.TabIndex = 69;
            // 
            // _enableUrgentTabCheckBox
            // 
            this._enableUrgentTabCheckBox.AutoSize = true;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._enableUrgentTabCheckBox, 3);
            this._enableUrgentTabCheckBox.Dock = DockStyle.Fill;
            this._enableUrgentTabCheckBox.Location = new System.Drawing.Point(10, 23);
            this._enableUrgentTabCheckBox.Margin = new Padding(6, 3, 3, 3);
            this._enableUrgentTabCheckBox.Name = "_enableUrgentTabCheckBox";
            this._enableUrgentTabCheckBox.Size = new System.Drawing.Size(440, 22);
            this._enableUrgentTabCheckBox.TabIndex = 68;
            // 
            // _subFilterControl
            // 
            this._subFilterControl.AutoValidate = AutoValidate.EnableAllowFocusChange;
            this._subFilterControl.Dock = DockStyle.Fill;
            this._subFilterControl.Location = new System.Drawing.Point(154, 415);
            this._subFilterControl.MaximumSize = new System.Drawing.Size(99999, 24);
            this._subFilterControl.MinimumSize = new System.Drawing.Size(0, 24);
            this._subFilterControl.Name = "_subFilterControl";
            this._subFilterControl.Size = new System.Drawing.Size(231, 24);
            this._subFilterControl.TabIndex = 85;
            // 
            // _bottomLabel
            // 
            this._bottomLabel.AutoSize = true;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._bottomLabel, 3);
            this._bottomLabel.Dock = DockStyle.Fill;
            this._bottomLabel.Location = new System.Drawing.Point(7, 48);
            this._bottomLabel.Name = "_bottomLabel";
            this._bottomLabel.Size = new System.Drawing.Size(443, 28);
            this._bottomLabel.TabIndex = 70;
            // 
            // _priorityLabel
            // 
            this._priorityLabel.AutoSize = true;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._priorityLabel, 5);
            this._priorityLabel.Dock = DockStyle.Fill;
            this._priorityLabel.Location = new System.Drawing.Point(3, 76);
            this._priorityLabel.Name = "_priorityLabel";
            this._priorityLabel.Size = new System.Drawing.Size(451, 28);
            this._priorityLabel.TabIndex = 71;
            // 
            // _highPriorityNotAssigned
            // 
            this._highPriorityNotAssigned.AutoSize = true;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._highPriorityNotAssigned, 3);
            this._highPriorityNotAssigned.Dock = DockStyle.Fill;
            this._highPriorityNotAssigned.Location = new System.Drawing.Point(10, 107);
            this._highPriorityNotAssigned.Margin = new Padding(6, 3, 3, 3);
            this._highPriorityNotAssigned.Name = "_highPriorityNotAssigned";
            this._highPriorityNotAssigned.Size = new System.Drawing.Size(440, 22);
            this._highPriorityNotAssigned.TabIndex = 72;
            // 
            // _highPriorityNotScheduled
            // 
            this._highPriorityNotScheduled.AutoSize = true;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._highPriorityNotScheduled, 3);
            this._highPriorityNotScheduled.Dock = DockStyle.Fill;
            this._highPriorityNotScheduled.Location = new System.Drawing.Point(10, 135);
            this._highPriorityNotScheduled.Margin = new Padding(6, 3, 3, 3);
            this._highPriorityNotScheduled.Name = "_highPriorityNotScheduled";
            this._highPriorityNotScheduled.Size = new System.Drawing.Size(440, 22);
            this._highPriorityNotScheduled.TabIndex = 73;
            // 
            // _targetPastNotAssigned
            // 
            this._targetPastNotAssigned.AutoSize = true;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._targetPastNotAssigned, 3);
            this._targetPastNotAssigned.Dock = DockStyle.Fill;
            this._targetPastNotAssigned.Location = new System.Drawing.Point(10, 191);
            this._targetPastNotAssigned.Margin = new Padding(6, 3, 3, 3);
            this._targetPastNotAssigned.Name = "_targetPastNotAssigned";
            this._targetPastNotAssigned.Size = new System.Drawing.Size(440, 22);
            this._targetPastNotAssigned.TabIndex = 75;
            // 
            // _targetPastNotScheduled
            // 
            this._targetPastNotScheduled.AutoSize = true;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._targetPastNotScheduled, 3);
            this._targetPastNotScheduled.Dock = DockStyle.Fill;
            this._targetPastNotScheduled.Location = new System.Drawing.Point(10, 219);
            this._targetPastNotScheduled.Margin = new Padding(6, 3, 3, 3);
            this._targetPastNotScheduled.Name = "_targetPastNotScheduled";
            this._targetPastNotScheduled.Size = new System.Drawing.Size(440, 22);
            this._targetPastNotScheduled.TabIndex = 76;
            // 
            // _targetDateLabel
            // 
            this._targetDateLabel.AutoSize = true;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._targetDateLabel, 5);
            this._targetDateLabel.Dock = DockStyle.Fill;
            this._targetDateLabel.Location = new System.Drawing.Point(3, 160);
            this._targetDateLabel.Name = "_targetDateLabel";
            this._targetDateLabel.Size = new System.Drawing.Size(451, 28);
            this._targetDateLabel.TabIndex = 74;
            // 
            // _pastDueCheckBox
            // 
            this._pastDueCheckBox.AutoSize = true;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._pastDueCheckBox, 3);
            this._pastDueCheckBox.Dock = DockStyle.Fill;
            this._pastDueCheckBox.Location = new System.Drawing.Point(10, 275);
            this._pastDueCheckBox.Margin = new Padding(6, 3, 3, 3);
            this._pastDueCheckBox.Name = "_pastDueCheckBox";
            this._pastDueCheckBox.Size = new System.Drawing.Size(440, 22);
            this._pastDueCheckBox.TabIndex = 78;
            // 
            // _overscheduledCheckBox
            // 
            this._overscheduledCheckBox.AutoSize = true;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._overscheduledCheckBox, 3);
            this._overscheduledCheckBox.Dock = DockStyle.Fill;
            this._overscheduledCheckBox.Location = new System.Drawing.Point(10, 387);
            this._overscheduledCheckBox.Margin = new Padding(6, 3, 3, 3);
            this._overscheduledCheckBox.Name = "_overscheduledCheckBox";
            this._overscheduledCheckBox.Size = new System.Drawing.Size(440, 22);
            this._overscheduledCheckBox.TabIndex = 83;
            // 
            // _otherLabel
            // 
            this._otherLabel.AutoSize = true;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._otherLabel, 5);
            this._otherLabel.Dock = DockStyle.Fill;
            this._otherLabel.Location = new System.Drawing.Point(3, 356);
            this._otherLabel.Name = "_otherLabel";
            this._otherLabel.Size = new System.Drawing.Size(451, 28);
            this._otherLabel.TabIndex = 85;
            // 
            // _flowLayoutPanelDaysnotScheduled
            // 
            this._flowLayoutPanelDaysnotScheduled.AutoSize = true;
            this._flowLayoutPanelDaysnotScheduled.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._flowLayoutPanelDaysnotScheduled, 3);
            this._flowLayoutPanelDaysnotScheduled.Controls.Add(this._dueWithinNotScheduledCheckBox);
            this._flowLayoutPanelDaysnotScheduled.Controls.Add(this._dueWithinNotScheduledDaysNumericUpDown);
            this._flowLayoutPanelDaysnotScheduled.Controls.Add(this.label2);
            this._flowLayoutPanelDaysnotScheduled.Dock = DockStyle.Fill;
            this._flowLayoutPanelDaysnotScheduled.Location = new System.Drawing.Point(4, 328);
            this._flowLayoutPanelDaysnotScheduled.Margin = new Padding(0);
            this._flowLayoutPanelDaysnotScheduled.Name = "_flowLayoutPanelDaysnotScheduled";
            this._flowLayoutPanelDaysnotScheduled.Size = new System.Drawing.Size(449, 28);
            this._flowLayoutPanelDaysnotScheduled.TabIndex = 81;
            // 
            // _dueWithinNotScheduledCheckBox
            // 
            this._dueWithinNotScheduledCheckBox.AutoSize = true;
            this._dueWithinNotScheduledCheckBox.Dock = DockStyle.Fill;
            this._dueWithinNotScheduledCheckBox.Location = new System.Drawing.Point(6, 3);
            this._dueWithinNotScheduledCheckBox.Margin = new Padding(6, 3, 3, 3);
            this._dueWithinNotScheduledCheckBox.Name = "_dueWithinNotScheduledCheckBox";
            this._dueWithinNotScheduledCheckBox.Size = new System.Drawing.Size(195, 21);
            this._dueWithinNotScheduledCheckBox.TabIndex = 81;
            // 
            // _dueWithinNotScheduledDaysNumericUpDown
            // 
            this._dueWithinNotScheduledDaysNumericUpDown.Location = new System.Drawing.Point(207, 3);
            this._dueWithinNotScheduledDaysNumericUpDown.Name = "_dueWithinNotScheduledDaysNumericUpDown";
            this._dueWithinNotScheduledDaysNumericUpDown.Size = new System.Drawing.Size(38, 21);
            this._dueWithinNotScheduledDaysNumericUpDown.TabIndex = 82;
            // 
            // label2
            // 
            this.label2.AddColon = false;
            this.label2.AutoSize = true;
            this.label2.Dock = DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(251, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(35, 27);
            this.label2.TabIndex = 84;
            // 
            // _dueDateLabel
            // 
            this._dueDateLabel.AutoSize = true;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._dueDateLabel, 5);
            this._dueDateLabel.Dock = DockStyle.Fill;
            this._dueDateLabel.Location = new System.Drawing.Point(3, 244);
            this._dueDateLabel.Name = "_dueDateLabel";
            this._dueDateLabel.Size = new System.Drawing.Size(451, 28);
            this._dueDateLabel.TabIndex = 77;
            // 
            // _flowLayoutPanelDaysnotAssigned
            // 
            this._flowLayoutPanelDaysnotAssigned.AutoSize = true;
            this._flowLayoutPanelDaysnotAssigned.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanelScheduling.SetColumnSpan(this._flowLayoutPanelDaysnotAssigned, 3);
            this._flowLayoutPanelDaysnotAssigned.Controls.Add(this._dueWithInNotAssignedCheckBox);
            this._flowLayoutPanelDaysnotAssigned.Controls.Add(this._dueWithinNotAssignedDaysNumericUpDown);
            this._flowLayoutPanelDaysnotAssigned.Controls.Add(this.label1);
            this._flowLayoutPanelDaysnotAssigned.Dock = DockStyle.Fill;
            this._flowLayoutPanelDaysnotAssigned.Location = new System.Drawing.Point(4, 300);
            this._flowLayoutPanelDaysnotAssigned.Margin = new Padding(0);
            this._flowLayoutPanelDaysnotAssigned.Name = "_flowLayoutPanelDaysnotAssigned";
            this._flowLayoutPanelDaysnotAssigned.Size = new System.Drawing.Size(449, 28);
            this._flowLayoutPanelDaysnotAssigned.TabIndex = 79;
            // 
            // _dueWithInNotAssignedCheckBox
            // 
            this._dueWithInNotAssignedCheckBox.AutoSize = true;
            this._dueWithInNotAssignedCheckBox.Dock = DockStyle.Fill;
            this._dueWithInNotAssignedCheckBox.Location = new System.Drawing.Point(6, 3);
            this._dueWithInNotAssignedCheckBox.Margin = new Padding(6, 3, 3, 3);
            this._dueWithInNotAssignedCheckBox.Name = "_dueWithInNotAssignedCheckBox";
            this._dueWithInNotAssignedCheckBox.Size = new System.Drawing.Size(190, 21);
            this._dueWithInNotAssignedCheckBox.TabIndex = 79;
            // 
            // _dueWithinNotAssignedDaysNumericUpDown
            // 
            this._dueWithinNotAssignedDaysNumericUpDown.Location = new System.Drawing.Point(202, 3);
            this._dueWithinNotAssignedDaysNumericUpDown.Name = "_dueWithinNotAssignedDaysNumericUpDown";
            this._dueWithinNotAssignedDaysNumericUpDown.Size = new System.Drawing.Size(38, 21);
            this._dueWithinNotAssignedDaysNumericUpDown.TabIndex = 80;
            // 
            // label1
            // 
            this.label1.AddColon = false;
            this.label1.AutoSize = true;
            this.label1.Dock = DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(246, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 27);
            this.label1.TabIndex = 81;
            // 
            // _systemPreferencesCheckedListGrid
            // 
            this._systemPreferencesCheckedListGrid.DisplayColumnKey = "";
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._systemPreferencesCheckedListGrid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._systemPreferencesCheckedListGrid.DisplayLayout.Override.RowAppearance = appearance2;
            this._systemPreferencesCheckedListGrid.Location = new System.Drawing.Point(0, 0);
            this._systemPreferencesCheckedListGrid.Name = "_systemPreferencesCheckedListGrid";
            this._systemPreferencesCheckedListGrid.Size = new System.Drawing.Size(550, 80);
            this._systemPreferencesCheckedListGrid.TabIndex = 0;
            this._systemPreferencesCheckedListGrid.ValueColumnKey = "";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // UserPreferencesSetupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._userPreferencesTabControl);
            this.Name = "UserPreferencesSetupControl";
            this.Padding = new Padding(0, 0, 1, 0);
            this.Size = new System.Drawing.Size(466, 525);
            this._userPreferencesTabControl.ResumeLayout(false);
            this._systemTabPage.ResumeLayout(false);
            this._tableLayoutPanelSystem.ResumeLayout(false);
            this._tableLayoutPanelSystem.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._startupWindowUltraComboEditor)).EndInit();
            this._timeExpenseEntryTabPage.ResumeLayout(false);
            this._tableLayoutPanelTimeandExpense.ResumeLayout(false);
            this._tableLayoutPanelTimeandExpense.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._clientSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._engagementDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._sheetDateDefaultDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dateDefaultDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._activitySearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fieldDefaultAccessGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._roundAccumulatedTimerRadioButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._displayTaskSelectionUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._displayCustomFieldsUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._displayEducationSelectionCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._startPhoneTimerUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._impliedDecimalUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._autoFillUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._startProjectTimerUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._allowSimultaneousTimersUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._displayHashUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._displayBilledUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._roundEachTimerRadioButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._noRoundingRadioButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._standardRoundingRadioButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._roundUpRadioButton)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._incrementUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._minutesRadioButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._hoursRadioButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._timeEntryStartupTabUltraComboEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._autoCheckSpellingTEUltraCheckEditor)).EndInit();
            this._billingTabPage.ResumeLayout(false);
            this._tableLayoutPanelBilling.ResumeLayout(false);
            this._tableLayoutPanelBilling.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._autoCheckSpellingBillingUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingNoRoundingRadioButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingDefaultInvoiceDateDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingStandardRoundingRadioButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingDefaultWipDateDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingRoundUpRadioButton)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._showProjectUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._autoApplyOpenCredits)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._promptToApplyCreditsInDetailBilling)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._markZeroInvoiceAsPrintedUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._showStaffUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._showEngagementUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._impliedDecimalOnAmountsUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingAutoSelectChildClientsUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._showActivityUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._billByDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._showClientUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._showWipUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingStartupTabUltraComboEditor)).EndInit();
            this.flowLayoutPanel3.ResumeLayout(false);
            this.flowLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._billingRoundingUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._billingCustomWipDropDownCalendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._showCommentUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._showBillerNoteUltraCheckEditor)).EndInit();
            this._receiptEntryTabPage.ResumeLayout(false);
            this._tableLayoutPanelReceiptandAdjustment.ResumeLayout(false);
            this._tableLayoutPanelReceiptandAdjustment.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._autoCheckSpellingRAEUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryDisplayLinksUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryDisplayAppliedAmountsScreenUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryPracticeAccessGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryAutoApplyToOldestUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryDisplayCustomFieldsUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryDisplayHashTotalsUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryImpliedDecimalUltraCheckEditor)).EndInit();
            this.flowLayoutPanel4.ResumeLayout(false);
            this.flowLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryBankDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptDateDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryTypeDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._receiptEntryStartupTabUltraComboEditor)).EndInit();
            this._schedulingTabPage.ResumeLayout(false);
            this._tableLayoutPanelScheduling.ResumeLayout(false);
            this._tableLayoutPanelScheduling.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._matchFilter1CheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._enableUrgentTabCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._highPriorityNotAssigned)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._highPriorityNotScheduled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._targetPastNotAssigned)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._targetPastNotScheduled)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._pastDueCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._overscheduledCheckBox)).EndInit();
            this._flowLayoutPanelDaysnotScheduled.ResumeLayout(false);
            this._flowLayoutPanelDaysnotScheduled.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dueWithinNotScheduledCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dueWithinNotScheduledDaysNumericUpDown)).EndInit();
            this._flowLayoutPanelDaysnotAssigned.ResumeLayout(false);
            this._flowLayoutPanelDaysnotAssigned.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dueWithInNotAssignedCheckBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dueWithinNotAssignedDaysNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._systemPreferencesCheckedListGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
