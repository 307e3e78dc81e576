using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Controls.VariableText;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win.UltraWinEditors;
using PracticeResources = TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    ///     Provides a UserControl for setting up an Engagements
    /// </summary>
    public class EngagementControl : UserControl, ITranslator
    {
        /// <summary>
        ///     Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Currency manager for the engagement member, obtained in BindControls. It is null until
        /// the first bind, which is why EndCurrentEdit and CancelCurrentEdit test it, while most
        /// other members assume it is set.
        /// </summary>
        private BindingManagerBase _engagementBindingManager;
        /// <summary>
        /// Currency manager for the template member. It is assigned only when BindControls runs in
        /// template mode and stays null for plain engagements.
        /// </summary>
        private BindingManagerBase _templateBindingManager;
        private CommonDropDownList _recurringBillDropDownList;
        private CommonDropDownList _typeDropDownList;
        private CommonDropDownList _taxAreaDropDownList;
        /// <summary>
        /// Engagement-mode staff pickers bound straight to the engagement's manager, reviewer and
        /// biller keys; SetVisibleControls hides them in template mode.
        /// </summary>
        private StaffSearchTextBox _managerSearchTextBox;
        private StaffSearchTextBox _reviewerSearchTextBox;
        private StaffSearchTextBox _billerSearchTextBox;
        /// <summary>
        /// Template-mode pickers that pair a grouping type from the template row with a value from
        /// the engagement row; they are shown only while IsTemplate is true.
        /// </summary>
        private TypedSearchTextBox _reviewerTypedSearchTextBox;
        private TypedSearchTextBox _billerTypedSearchTextBox;
        private TypedSearchTextBox _managerTypedSearchTextBox;
        private TypedSearchTextBox _officeTypedSearchTextBox;
        private OfficeSearchTextBox _officeSearchTextBox;
        private TableLayoutPanel _recurringBillsTabPanel;
        private TableLayoutPanel _surchargesTabPanel;
        private TableLayoutPanel _topTableLayoutPanel;
        private CaptionLabel _managerLabel;
        private CaptionLabel _reviewerLabel;
        private CaptionLabel _billerLabel;
        private CaptionLabel _officeLabel;
        private CommonDropDownList _staffRateDropDownList;
        private Panel _statusDropDownListPanel;
        private Panel _staffRateDropDownListPanel;
        /// <summary>
        /// Hosts the engagement's template drop-down. It is visible only in engagement mode, where
        /// SetVisibleControls moves it into the ID cell.
        /// </summary>
        private Panel _engagementIdDropDownListPanel;
        private CaptionLabel _markupDownLabel;
        private SmartCalculatorDropDown _markUpDownCalculatorDropDown;
        private SmartCalculatorDropDown _fixedRateAmountCurrencyEditor;
        private CaptionRadioButton _fixedRateRadioButton;
        private CaptionRadioButton _staffRateRadioButton;
        private CaptionRadioButton _noEngagementRateRadioButton;
        private UltraTextEditor _gLAccountUltraTextEditor;
        private CaptionLabel _gLAccountLabel;
        private SmartCalculatorDropDown _amountCurrencyEditor;
        private CaptionLabel _amountLabel;
        private CaptionLabel _recurringBillLabel;
        private Panel _taxAreaDropDownListPanel;
        private CaptionLabel _taxAreaLabel;
        private Panel _typeDropDownListPanel;
        private CaptionLabel _typeLabel;
        private VariableTexEditorControl _longDescriptionVariableTextEditorControl;
        private CaptionLabel _longDescriptionLabel;
        private CaptionLabel _descriptionLabel;
        private EnhancedUltraTextEditor _idEnhancedUltraTextEditor;
        private CaptionLabel _idLabel;
        private UltraTextEditor _descriptionUltraTextEditor;
        /// <summary>
        /// Error provider over the engagement member. Its errors alone decide
        /// HasErrorsPreventingSave and the error check for every tab except links in SetErrors.
        /// </summary>
        private PracticeErrorProvider _engagementErrorProvider;
        /// <summary>
        /// Hidden editor bound to the template description; BindControls also moves it left of the
        /// visible area.
        /// </summary>
        private UltraTextEditor _templateDescriptionUltraTextEditor;
        /// <summary>
        /// Error provider over the template member, wired only in template mode.
        /// </summary>
        private PracticeErrorProvider _templateErrorProvider;
        private Panel _methodDropDownListPanel;
        /// <summary>
        /// In engagement mode this picks the template an engagement is based on; its Validating
        /// handler may copy that template into the row.
        /// </summary>
        private CommonDropDownList _engagementIdDropDownList;
        /// <summary>
        /// Bound to the template's default flag. While it is checked and the ID editor is editable,
        /// the status drop-down is locked.
        /// </summary>
        private CaptionUltraCheckEditor _defaultEngagementUltraCheckEditor;
        private Panel _recurringBillDropDownListPanel;
        private CommonDropDownList _statusDropDownList;
        private TabControl _engagementTabControl;
        private TabPage _ratesTabPage;
        private TabPage _recurringBillsTabPage;
        private TabPage _surchargesTabPage;
        private TabPage _customFieldsTabPage;
        private CaptionLabel _methodLabel;
        private CaptionLabel _statusLabel;
        private CaptionHeaderLabel _identificationHeaderLabel;
        private CaptionHeaderLabel _engagementInfoHeaderLabel;
        private CaptionHeaderLabel _groupingsHeaderLabel;
        private SmartCalculatorDropDown _surchargeAmountCurrencyEditor;
        private CaptionRadioButton _surchargeAmountRadioButton;
        private CaptionRadioButton _basedOnActivityRadioButton;
        private CaptionRadioButton _noSurchargeRadioButton;
        /// <summary>
        /// Recurring bill method drop-down; its value decides which recurring-bill fields
        /// UpdateRecurringBillMethodState leaves editable.
        /// </summary>
        private CommonDropDownList _methodDropDownList2;
        private CaptionHeaderLabel _progressAdjustmentHeaderLabel;
        private CaptionLabel _recurringBillStaffLabel;
        private StaffSearchTextBox _recurringBillStaffSearchTextBox;
        private CaptionLabel _recurringBillActivityLabel;
        private ActivitySearchTextBox _recurringBillActivitySearchTextBox;
        private CustomValueGrid _customValueGrid;
        private TabPage _linksTabPage;
        private LinksControl _linksControl;
        /// <summary>
        /// Starts true, so a control that never has IsTemplate set binds and validates as a
        /// template editor and requires an Engagement_Template table.
        /// </summary>
        private bool _isTemplate = true;
        /// <summary>
        /// Backing flag for ReadOnly; OnReadOnlyChanged pushes it to every editor.
        /// </summary>
        private bool _readOnly = false;
        /// <summary>
        /// Data set that must contain an Engagement table, plus an Engagement_Template table in
        /// template mode; OnBindingChanged checks this.
        /// </summary>
        private DataSet _dataSource = null;
        /// <summary>
        /// Member name used as the prefix of every engagement binding path; while it is empty,
        /// binding does not happen.
        /// </summary>
        private string _engagementMember = string.Empty;
        /// <summary>
        /// Member name for the template table, needed only in template mode.
        /// </summary>
        private string _templateEngagementMember = string.Empty;
        private TableLayoutPanel _ratesTabPanel;

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed cleanup runs only on explicit disposal, not from a finalizer.
            if(disposing)
            {
                if(components != null)
                {
                    components.Dispose();
                }

                // UserPreferences is a shared instance. Unless the handler added in OnLoad is
                // removed here, it keeps this control reachable and keeps being called after
                // disposal.
                PracticeSchema.Settings.UserPreferences.Instance.UserPreferencesChanged -=
                                                     userPreferences_UserPreferencesChanged;
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var engagementIdDropDownList_Appearance = new Infragistics.Win.Appearance();
            var recurringBillDropDownList_Appearance = new Infragistics.Win.Appearance();
            var typeDropDownList_Appearance = new Infragistics.Win.Appearance();
            var taxAreaDropDownList_Appearance = new Infragistics.Win.Appearance();
            var statusDropDownList_Appearance = new Infragistics.Win.Appearance();
            var staffRateDropDownList_Appearance = new Infragistics.Win.Appearance();
            var fixedRateAmountCurrencyEditor_Appearance = new Infragistics.Win.Appearance();
            var amountCurrencyEditor_Appearance = new Infragistics.Win.Appearance();
            var templateDescriptionUltraTextEditor_Appearance = new Infragistics.Win.Appearance();
            var methodDropDownList2_Appearance = new Infragistics.Win.Appearance();
            var surchargeAmountCurrencyEditor_Appearance = new Infragistics.Win.Appearance();
            this._engagementIdDropDownList = new CommonDropDownList();
            this._defaultEngagementUltraCheckEditor = new CaptionUltraCheckEditor();
            this._recurringBillDropDownList = new CommonDropDownList();
            this._typeDropDownList = new CommonDropDownList();
            this._taxAreaDropDownList = new CommonDropDownList();
            this._statusDropDownList = new CommonDropDownList();
            this._managerSearchTextBox = new StaffSearchTextBox();
            this._reviewerSearchTextBox = new StaffSearchTextBox();
            this._billerSearchTextBox = new StaffSearchTextBox();
            this._officeSearchTextBox = new OfficeSearchTextBox();
            this._managerLabel = new CaptionLabel();
            this._reviewerLabel = new CaptionLabel();
            this._billerLabel = new CaptionLabel();
            this._officeLabel = new CaptionLabel();
            this._staffRateDropDownList = new CommonDropDownList();
            this._markupDownLabel = new CaptionLabel();
            this._markUpDownCalculatorDropDown = new SmartCalculatorDropDown();
            this._fixedRateAmountCurrencyEditor = new SmartCalculatorDropDown();
            this._fixedRateRadioButton = new CaptionRadioButton();
            this._staffRateRadioButton = new CaptionRadioButton();
            this._noEngagementRateRadioButton = new CaptionRadioButton();
            this._gLAccountUltraTextEditor = new UltraTextEditor();
            this._gLAccountLabel = new CaptionLabel();
            this._amountCurrencyEditor = new SmartCalculatorDropDown();
            this._amountLabel = new CaptionLabel();
            this._recurringBillLabel = new CaptionLabel();
            this._taxAreaLabel = new CaptionLabel();
            this._typeLabel = new CaptionLabel();
            this._longDescriptionVariableTextEditorControl = new VariableTexEditorControl();
            this._longDescriptionLabel = new CaptionLabel();
            this._descriptionLabel = new CaptionLabel();
            this._idLabel = new CaptionLabel();
            this._descriptionUltraTextEditor = new UltraTextEditor();
            this._idEnhancedUltraTextEditor = new EnhancedUltraTextEditor();
            this._engagementErrorProvider = new PracticeErrorProvider();
            this._templateDescriptionUltraTextEditor = new UltraTextEditor();
            this._templateErrorProvider = new PracticeErrorProvider();
            this._ratesTabPanel = new TableLayoutPanel();
            this._engagementTabControl = new TabControl();
            this._ratesTabPage = new TabPage();
            this._staffRateDropDownListPanel = new Panel();
            this._recurringBillsTabPage = new TabPage();
            this._recurringBillsTabPanel = new TableLayoutPanel();
            this._recurringBillDropDownListPanel = new Panel();
            this._methodLabel = new CaptionLabel();
            this._methodDropDownListPanel = new Panel();
            this._methodDropDownList2 = new CommonDropDownList();
            this._progressAdjustmentHeaderLabel = new CaptionHeaderLabel();
            this._recurringBillStaffLabel = new CaptionLabel();
            this._recurringBillStaffSearchTextBox = new StaffSearchTextBox();
            this._recurringBillActivityLabel = new CaptionLabel();
            this._recurringBillActivitySearchTextBox = new ActivitySearchTextBox();
            this._surchargesTabPage = new TabPage();
            this._surchargesTabPanel = new TableLayoutPanel();
            this._linksTabPage = new TabPage();
            this._linksControl = new LinksControl();
            this._customFieldsTabPage = new TabPage();
            this._customValueGrid = new CustomValueGrid();
            this._statusDropDownListPanel = new Panel();
            this._taxAreaDropDownListPanel = new Panel();
            this._typeDropDownListPanel = new Panel();
            this._statusLabel = new CaptionLabel();
            this._groupingsHeaderLabel = new CaptionHeaderLabel();
            this._identificationHeaderLabel = new CaptionHeaderLabel();
            this._engagementInfoHeaderLabel = new CaptionHeaderLabel();
            this._topTableLayoutPanel = new TableLayoutPanel();
            this._engagementIdDropDownListPanel = new Panel();
            this._officeTypedSearchTextBox = new TypedSearchTextBox();
            this._billerTypedSearchTextBox = new TypedSearchTextBox();
            this._reviewerTypedSearchTextBox = new TypedSearchTextBox();
            this._managerTypedSearchTextBox = new TypedSearchTextBox();
            this._surchargeAmountCurrencyEditor = new SmartCalculatorDropDown();
            this._surchargeAmountRadioButton = new CaptionRadioButton();
            this._basedOnActivityRadioButton = new CaptionRadioButton();
            this._noSurchargeRadioButton = new CaptionRadioButton();
            ((System.ComponentModel.ISupportInitialize)(this._engagementIdDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._defaultEngagementUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._recurringBillDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._typeDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._taxAreaDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._statusDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._managerSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._reviewerSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._billerSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._officeSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffRateDropDownList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._markUpDownCalculatorDropDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._fixedRateAmountCurrencyEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gLAccountUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._amountCurrencyEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._engagementErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._templateDescriptionUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._templateErrorProvider)).BeginInit();
            this._ratesTabPanel.SuspendLayout();
            this._engagementTabControl.SuspendLayout();
            this._ratesTabPage.SuspendLayout();
            this._staffRateDropDownListPanel.SuspendLayout();
            this._recurringBillsTabPage.SuspendLayout();
            this._recurringBillsTabPanel.SuspendLayout();
            this._recurringBillDropDownListPanel.SuspendLayout();
            this._methodDropDownListPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._methodDropDownList2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._recurringBillStaffSearchTextBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._recurringBillActivitySearchTextBox)).BeginInit();
            this._surchargesTabPage.SuspendLayout();
            this._linksTabPage.SuspendLayout();
            this._customFieldsTabPage.SuspendLayout();
            this._topTableLayoutPanel.SuspendLayout();
            this._engagementIdDropDownListPanel.SuspendLayout();
            this._statusDropDownListPanel.SuspendLayout();
            this._taxAreaDropDownListPanel.SuspendLayout();
            this._typeDropDownListPanel.SuspendLayout();
            this._surchargesTabPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._surchargeAmountCurrencyEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // _engagementIdDropDownList
            // 
            this._engagementIdDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            engagementIdDropDownList_Appearance.BackColor = SystemColors.Control;
            this._engagementIdDropDownList.DisplayLayout.Override.RowAlternateAppearance = engagementIdDropDownList_Appearance;
            this._engagementIdDropDownList.Dock = DockStyle.Fill;
            this._engagementIdDropDownList.Location = new Point(0, 0);
            this._engagementIdDropDownList.Name = "_engagementIdDropDownList";
            this._engagementIdDropDownList.Size = new Size(124, 22);
            this._engagementIdDropDownList.TabIndex = 0;
            this._engagementIdDropDownList.Validating += _engagementIdDropDownList_Validating;

            // 
            // _defaultEngagementUltraCheckEditor
            // 
            this._defaultEngagementUltraCheckEditor.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._defaultEngagementUltraCheckEditor.AutoSize = true;
            this._topTableLayoutPanel.SetColumnSpan(this._defaultEngagementUltraCheckEditor, 3);
            this._defaultEngagementUltraCheckEditor.Location = new Point(275, 31);
            this._defaultEngagementUltraCheckEditor.Name = "_defaultEngagementUltraCheckEditor";
            this._defaultEngagementUltraCheckEditor.Size = new Size(210, 22);
            this._defaultEngagementUltraCheckEditor.TabIndex = 2;
            this._defaultEngagementUltraCheckEditor.CheckedChanged += _defaultEngagementUltraCheckEditor_CheckedChanged;
            // 
            // _recurringBillDropDownList
            // 
            this._recurringBillDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            recurringBillDropDownList_Appearance.BackColor = SystemColors.Control;
            this._recurringBillDropDownList.DisplayLayout.Override.RowAlternateAppearance = recurringBillDropDownList_Appearance;
            this._recurringBillDropDownList.Dock = DockStyle.Fill;
            this._recurringBillDropDownList.Location = new Point(0, 0);
            this._recurringBillDropDownList.Name = "_recurringBillDropDownList";
            this._recurringBillDropDownList.Size = new Size(89, 22);
            this._recurringBillDropDownList.TabIndex = 0;
            this._recurringBillDropDownList.ValueChanged += _recurringBillDropDownList_ValueChanged;
            this._recurringBillDropDownList.Validated += _recurringBillDropDownList_Validated;
            // 
            // _typeDropDownList
            // 
            this._typeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            typeDropDownList_Appearance.BackColor = SystemColors.Control;
            this._typeDropDownList.DisplayLayout.Override.RowAlternateAppearance = typeDropDownList_Appearance;
            this._typeDropDownList.Dock = DockStyle.Fill;
            this._typeDropDownList.Location = new Point(0, 0);
            this._typeDropDownList.Margin = new Padding(35, 3, 3, 3);
            this._typeDropDownList.Name = "_typeDropDownList";
            this._typeDropDownList.Size = new Size(59, 22);
            this._typeDropDownList.TabIndex = 0;
            // 
            // _taxAreaDropDownList
            // 
            this._taxAreaDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            taxAreaDropDownList_Appearance.BackColor = SystemColors.Control;
            this._taxAreaDropDownList.DisplayLayout.Override.RowAlternateAppearance = taxAreaDropDownList_Appearance;
            this._taxAreaDropDownList.Dock = DockStyle.Fill;
            this._taxAreaDropDownList.Location = new Point(0, 0);
            this._taxAreaDropDownList.Name = "_taxAreaDropDownList";
            this._taxAreaDropDownList.Size = new Size(124, 22);
            this._taxAreaDropDownList.TabIndex = 0;
            // 
            // _statusDropDownList
            // 
            this._statusDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            statusDropDownList_Appearance.BackColor = SystemColors.Control;
            this._statusDropDownList.DisplayLayout.Override.RowAlternateAppearance = statusDropDownList_Appearance;
            this._statusDropDownList.Dock = DockStyle.Fill;
            this._statusDropDownList.Location = new Point(0, 0);
            this._statusDropDownList.Name = "_statusDropDownList";
            this._statusDropDownList.Size = new Size(124, 22);
            this._statusDropDownList.TabIndex = 0;
            this._statusDropDownList.Validating += StatusDropDownList_Validating;
            // 
            // _managerSearchTextBox
            // 
            this._managerSearchTextBox.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._managerSearchTextBox.Location = new Point(426, 269);
            this._managerSearchTextBox.Name = "_managerSearchTextBox";
            this._managerSearchTextBox.Size = new Size(59, 21);
            this._managerSearchTextBox.TabIndex = 16;
            // 
            // _reviewerSearchTextBox
            // 
            this._reviewerSearchTextBox.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._reviewerSearchTextBox.Location = new Point(426, 241);
            this._reviewerSearchTextBox.Name = "_reviewerSearchTextBox";
            this._reviewerSearchTextBox.Size = new Size(59, 21);
            this._reviewerSearchTextBox.TabIndex = 14;
            // 
            // _billerSearchTextBox
            // 
            this._billerSearchTextBox.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._billerSearchTextBox.Location = new Point(426, 213);
            this._billerSearchTextBox.Name = "_billerSearchTextBox";
            this._billerSearchTextBox.Size = new Size(59, 21);
            this._billerSearchTextBox.TabIndex = 12;
            // 
            // _officeSearchTextBox
            // 
            this._officeSearchTextBox.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._officeSearchTextBox.Location = new Point(426, 157);
            this._officeSearchTextBox.MinimumSize = new Size(59, 0);
            this._officeSearchTextBox.Name = "_officeSearchTextBox";
            this._officeSearchTextBox.Size = new Size(59, 21);
            this._officeSearchTextBox.TabIndex = 9;
            this._officeSearchTextBox.UseDescriptionForDisplayMember = true;
            // 
            // _managerLabel
            // 
            this._managerLabel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._managerLabel.AutoSize = true;
            this._managerLabel.Location = new Point(275, 266);
            this._managerLabel.Name = "_managerLabel";
            this._managerLabel.Size = new Size(80, 30);
            this._managerLabel.TabIndex = 29;
            // 
            // _reviewerLabel
            // 
            this._reviewerLabel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._reviewerLabel.AutoSize = true;
            this._reviewerLabel.Location = new Point(275, 238);
            this._reviewerLabel.Name = "_reviewerLabel";
            this._reviewerLabel.Size = new Size(80, 28);
            this._reviewerLabel.TabIndex = 26;
            // 
            // _billerLabel
            // 
            this._billerLabel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._billerLabel.AutoSize = true;
            this._billerLabel.Location = new Point(275, 210);
            this._billerLabel.Name = "_billerLabel";
            this._billerLabel.Size = new Size(80, 28);
            this._billerLabel.TabIndex = 23;
            // 
            // _officeLabel
            // 
            this._officeLabel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._officeLabel.AutoSize = true;
            this._officeLabel.Location = new Point(275, 154);
            this._officeLabel.Name = "_officeLabel";
            this._officeLabel.Size = new Size(80, 28);
            this._officeLabel.TabIndex = 18;
            // 
            // _staffRateDropDownList
            // 
            this._staffRateDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            staffRateDropDownList_Appearance.BackColor = SystemColors.Control;
            this._staffRateDropDownList.DisplayLayout.Override.RowAlternateAppearance = staffRateDropDownList_Appearance;
            this._staffRateDropDownList.Dock = DockStyle.Fill;
            this._staffRateDropDownList.Location = new Point(0, 0);
            this._staffRateDropDownList.Name = "_staffRateDropDownList";
            this._staffRateDropDownList.Size = new Size(200, 22);
            this._staffRateDropDownList.TabIndex = 0;
            // 
            // _markupDownLabel
            // 
            this._markupDownLabel.AutoSize = true;
            this._markupDownLabel.Dock = DockStyle.Fill;
            this._markupDownLabel.Location = new Point(3, 84);
            this._markupDownLabel.Name = "_markupDownLabel";
            this._markupDownLabel.Size = new Size(185, 28);
            this._markupDownLabel.TabIndex = 5;
            // 
            // _markUpDownCalculatorDropDown
            // 
            this._markUpDownCalculatorDropDown.Anchor =
                ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)));
            this._markUpDownCalculatorDropDown.CalculatorDropDownStyle =
                Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
            this._markUpDownCalculatorDropDown.ImpliedDecimal = ImpliedDecimalType.Default;
            this._markUpDownCalculatorDropDown.Location = new Point(194, 87);
            this._markUpDownCalculatorDropDown.Name = "_markUpDownCalculatorDropDown";
            this._markUpDownCalculatorDropDown.Size = new Size(100, 21);
            this._markUpDownCalculatorDropDown.TabIndex = 6;
            // 
            // _fixedRateAmountCurrencyEditor
            // 
            this._fixedRateAmountCurrencyEditor.Anchor =
                ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)));
            fixedRateAmountCurrencyEditor_Appearance.TextHAlignAsString = "Right";
            this._fixedRateAmountCurrencyEditor.Appearance = fixedRateAmountCurrencyEditor_Appearance;
            this._fixedRateAmountCurrencyEditor.CalculatorDropDownStyle =
                Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
            this._fixedRateAmountCurrencyEditor.ImpliedDecimal = ImpliedDecimalType.Default;
            this._fixedRateAmountCurrencyEditor.Location = new Point(194, 59);
            this._fixedRateAmountCurrencyEditor.Name = "_fixedRateAmountCurrencyEditor";
            this._fixedRateAmountCurrencyEditor.Size = new Size(200, 21);
            this._fixedRateAmountCurrencyEditor.TabIndex = 4;
            this._fixedRateAmountCurrencyEditor.UseSymbols = true;
            // 
            // _fixedRateRadioButton
            // 
            this._fixedRateRadioButton.AddColon = true;
            this._fixedRateRadioButton.AutoSize = true;
            this._fixedRateRadioButton.Dock = DockStyle.Fill;
            this._fixedRateRadioButton.Location = new Point(3, 59);
            this._fixedRateRadioButton.Name = "_fixedRateRadioButton";
            this._fixedRateRadioButton.Size = new Size(185, 22);
            this._fixedRateRadioButton.TabIndex = 2;
            this._fixedRateRadioButton.CheckedChanged += RateType_Changed;
            // 
            // _staffRateRadioButton
            // 
            this._staffRateRadioButton.AddColon = true;
            this._staffRateRadioButton.AutoSize = true;
            this._staffRateRadioButton.Dock = DockStyle.Fill;
            this._staffRateRadioButton.Location = new Point(3, 31);
            this._staffRateRadioButton.Name = "_staffRateRadioButton";
            this._staffRateRadioButton.Size = new Size(185, 22);
            this._staffRateRadioButton.TabIndex = 1;
            this._staffRateRadioButton.CheckedChanged += RateType_Changed;
            // 
            // _noEngagementRateRadioButton
            // 
            this._noEngagementRateRadioButton.AutoSize = true;
            this._noEngagementRateRadioButton.Dock = DockStyle.Fill;
            this._noEngagementRateRadioButton.Location = new Point(3, 3);
            this._noEngagementRateRadioButton.Name = "_noEngagementRateRadioButton";
            this._noEngagementRateRadioButton.Size = new Size(185, 22);
            this._noEngagementRateRadioButton.TabIndex = 0;
            this._noEngagementRateRadioButton.CheckedChanged += RateType_Changed;
            // 
            // _gLAccountUltraTextEditor
            // 
            this._gLAccountUltraTextEditor.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._gLAccountUltraTextEditor.Location = new Point(129, 185);
            this._gLAccountUltraTextEditor.Name = "_gLAccountUltraTextEditor";
            this._gLAccountUltraTextEditor.Size = new Size(124, 21);
            this._gLAccountUltraTextEditor.TabIndex = 6;
            // 
            // _gLAccountLabel
            // 
            this._gLAccountLabel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._gLAccountLabel.AutoSize = true;
            this._gLAccountLabel.Location = new Point(11, 182);
            this._gLAccountLabel.Name = "_gLAccountLabel";
            this._gLAccountLabel.Size = new Size(112, 28);
            this._gLAccountLabel.TabIndex = 13;
            // 
            // _amountCurrencyEditor
            // 
            amountCurrencyEditor_Appearance.TextHAlignAsString = "Right";
            this._amountCurrencyEditor.Appearance = amountCurrencyEditor_Appearance;
            this._amountCurrencyEditor.CalculatorDropDownStyle =
                Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
            this._amountCurrencyEditor.Dock = DockStyle.Fill;
            this._amountCurrencyEditor.ImpliedDecimal = ImpliedDecimalType.Default;
            this._amountCurrencyEditor.Location = new Point(372, 31);
            this._amountCurrencyEditor.Name = "_amountCurrencyEditor";
            this._amountCurrencyEditor.Size = new Size(89, 21);
            this._amountCurrencyEditor.TabIndex = 5;
            this._amountCurrencyEditor.UseSymbols = true;
            // 
            // _amountLabel
            // 
            this._amountLabel.AutoSize = true;
            this._amountLabel.Dock = DockStyle.Fill;
            this._amountLabel.Location = new Point(239, 28);
            this._amountLabel.Name = "_amountLabel";
            this._amountLabel.Size = new Size(127, 28);
            this._amountLabel.TabIndex = 4;
            // 
            // _recurringBillLabel
            // 
            this._recurringBillLabel.AutoSize = true;
            this._recurringBillLabel.Dock = DockStyle.Fill;
            this._recurringBillLabel.Location = new Point(11, 0);
            this._recurringBillLabel.Name = "_recurringBillLabel";
            this._recurringBillLabel.Size = new Size(115, 28);
            this._recurringBillLabel.TabIndex = 0;
            // 
            // _taxAreaLabel
            // 
            this._taxAreaLabel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._taxAreaLabel.AutoSize = true;
            this._taxAreaLabel.Location = new Point(11, 210);
            this._taxAreaLabel.Name = "_taxAreaLabel";
            this._taxAreaLabel.Size = new Size(112, 28);
            this._taxAreaLabel.TabIndex = 15;
            // 
            // _typeLabel
            // 
            this._typeLabel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._typeLabel.AutoSize = true;
            this._typeLabel.Location = new Point(275, 182);
            this._typeLabel.Name = "_typeLabel";
            this._typeLabel.Size = new Size(80, 28);
            this._typeLabel.TabIndex = 21;
            // 
            // _longDescriptionVariableTextEditorControl
            // 
            this._longDescriptionVariableTextEditorControl.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._longDescriptionVariableTextEditorControl.AcceptsReturn = true;
            this._longDescriptionVariableTextEditorControl.BackColor = Color.Transparent;
            this._topTableLayoutPanel.SetColumnSpan(this._longDescriptionVariableTextEditorControl, 6);
            this._longDescriptionVariableTextEditorControl.Location = new Point(126, 84);
            this._longDescriptionVariableTextEditorControl.Margin = new Padding(0);
            this._longDescriptionVariableTextEditorControl.MaxLength = 32767;
            this._longDescriptionVariableTextEditorControl.Name = "_longDescriptionVariableTextEditorControl";
            this._longDescriptionVariableTextEditorControl.ReadOnly = false;
            this._longDescriptionVariableTextEditorControl.Size = new Size(362, 42);
            this._longDescriptionVariableTextEditorControl.TabIndex = 4;
            this._longDescriptionVariableTextEditorControl.Value = null;
            // 
            // _longDescriptionLabel
            // 
            this._longDescriptionLabel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._longDescriptionLabel.AutoSize = true;
            this._longDescriptionLabel.Location = new Point(11, 84);
            this._longDescriptionLabel.Name = "_longDescriptionLabel";
            this._longDescriptionLabel.Size = new Size(112, 42);
            this._longDescriptionLabel.TabIndex = 8;
            // 
            // _descriptionLabel
            // 
            this._descriptionLabel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._descriptionLabel.AutoSize = true;
            this._descriptionLabel.Location = new Point(11, 56);
            this._descriptionLabel.Name = "_descriptionLabel";
            this._descriptionLabel.Size = new Size(112, 28);
            this._descriptionLabel.TabIndex = 6;
            // 
            // _idLabel
            // 
            this._idLabel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._idLabel.AutoSize = true;
            this._idLabel.Location = new Point(11, 28);
            this._idLabel.Name = "_idLabel";
            this._idLabel.Size = new Size(112, 28);
            this._idLabel.TabIndex = 2;
            // 
            // _descriptionUltraTextEditor
            // 
            this._descriptionUltraTextEditor.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._topTableLayoutPanel.SetColumnSpan(this._descriptionUltraTextEditor, 6);
            this._descriptionUltraTextEditor.Location = new Point(129, 59);
            this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
            this._descriptionUltraTextEditor.Size = new Size(356, 21);
            this._descriptionUltraTextEditor.TabIndex = 3;
            this._descriptionUltraTextEditor.Validating += _descriptionUltraTextEditor_Validating;
            this._descriptionUltraTextEditor.Validated += _descriptionUltraTextEditor_Validated;
            // 
            // _idEnhancedUltraTextEditor
            // 
            this._idEnhancedUltraTextEditor.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._idEnhancedUltraTextEditor.CharacterCasing = CharacterCasing.Upper;
            this._idEnhancedUltraTextEditor.Location = new Point(129, 31);
            this._idEnhancedUltraTextEditor.Name = "_idEnhancedUltraTextEditor";
            this._idEnhancedUltraTextEditor.Nullable = false;
            this._idEnhancedUltraTextEditor.Size = new Size(124, 21);
            this._idEnhancedUltraTextEditor.TabIndex = 1;
            // 
            // _engagementErrorProvider
            // 
            this._engagementErrorProvider.ContainerControl = this;
            // 
            // _templateDescriptionUltraTextEditor
            // 
            templateDescriptionUltraTextEditor_Appearance.BackColor = Color.Red;
            this._templateDescriptionUltraTextEditor.Appearance = templateDescriptionUltraTextEditor_Appearance;
            this._templateDescriptionUltraTextEditor.BackColor = Color.Red;
            this._templateDescriptionUltraTextEditor.Enabled = false;
            this._templateDescriptionUltraTextEditor.Location = new Point(129, 269);
            this._templateDescriptionUltraTextEditor.Name = "_templateDescriptionUltraTextEditor";
            this._templateDescriptionUltraTextEditor.Size = new Size(32, 21);
            this._templateDescriptionUltraTextEditor.TabIndex = 17;
            this._templateDescriptionUltraTextEditor.Visible = false;
            // 
            // _templateErrorProvider
            // 
            this._templateErrorProvider.ContainerControl = this;
            // 
            // _ratesTabPanel
            // 
            this._ratesTabPanel.AutoSize = true;
            this._ratesTabPanel.ColumnCount = 2;
            this._ratesTabPanel.ColumnStyles.Add(new ColumnStyle());
            this._ratesTabPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._ratesTabPanel.Controls.Add(this._noEngagementRateRadioButton, 0, 0);
            this._ratesTabPanel.Controls.Add(this._staffRateRadioButton, 0, 1);
            this._ratesTabPanel.Controls.Add(this._fixedRateRadioButton, 0, 2);
            this._ratesTabPanel.Controls.Add(this._staffRateDropDownListPanel, 1, 1);
            this._ratesTabPanel.Controls.Add(this._fixedRateAmountCurrencyEditor, 1, 2);
            this._ratesTabPanel.Controls.Add(this._markupDownLabel, 0, 3);
            this._ratesTabPanel.Controls.Add(this._markUpDownCalculatorDropDown, 1, 3);
            this._ratesTabPanel.Dock = DockStyle.Top;
            this._ratesTabPanel.Location = new Point(8, 8);
            this._ratesTabPanel.Name = "_ratesTabPanel";
            this._ratesTabPanel.RowCount = 4;
            this._ratesTabPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._ratesTabPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._ratesTabPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._ratesTabPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._ratesTabPanel.Size = new Size(476, 112);
            this._ratesTabPanel.TabIndex = 0;
            // 
            // _engagementTabControl
            // 
            this._engagementTabControl.Controls.Add(this._ratesTabPage);
            this._engagementTabControl.Controls.Add(this._recurringBillsTabPage);
            this._engagementTabControl.Controls.Add(this._surchargesTabPage);
            this._engagementTabControl.Controls.Add(this._linksTabPage);
            this._engagementTabControl.Controls.Add(this._customFieldsTabPage);
            this._engagementTabControl.Dock = DockStyle.Fill;
            this._engagementTabControl.Location = new Point(0, 296);
            this._engagementTabControl.Name = "_engagementTabControl";
            this._engagementTabControl.SelectedIndex = 0;
            this._engagementTabControl.Size = new Size(500, 168);
            this._engagementTabControl.TabIndex = 1;
            // 
            // _ratesTabPage
            // 
            this._ratesTabPage.BackColor = SystemColors.ControlLightLight;
            this._ratesTabPage.Controls.Add(this._ratesTabPanel);
            this._ratesTabPage.Location = new Point(4, 22);
            this._ratesTabPage.Name = "_ratesTabPage";
            this._ratesTabPage.Padding = new Padding(8);
            this._ratesTabPage.Size = new Size(492, 142);
            this._ratesTabPage.TabIndex = 0;
            this._ratesTabPage.UseVisualStyleBackColor = true;
            // 
            // _staffRateDropDownListPanel
            // 
            this._staffRateDropDownListPanel.Anchor =
                ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)));
            this._staffRateDropDownListPanel.Controls.Add(this._staffRateDropDownList);
            this._staffRateDropDownListPanel.Location = new Point(194, 31);
            this._staffRateDropDownListPanel.Name = "_staffRateDropDownListPanel";
            this._staffRateDropDownListPanel.Size = new Size(200, 22);
            this._staffRateDropDownListPanel.TabIndex = 3;
            // 
            // _recurringBillsTabPage
            // 
            this._recurringBillsTabPage.BackColor = SystemColors.ControlLightLight;
            this._recurringBillsTabPage.Controls.Add(this._recurringBillsTabPanel);
            this._recurringBillsTabPage.Location = new Point(4, 22);
            this._recurringBillsTabPage.Name = "_recurringBillsTabPage";
            this._recurringBillsTabPage.Padding = new Padding(8);
            this._recurringBillsTabPage.Size = new Size(492, 144);
            this._recurringBillsTabPage.TabIndex = 1;
            this._recurringBillsTabPage.UseVisualStyleBackColor = true;
            // 
            // _recurringBillsTabPanel
            // 
            this._recurringBillsTabPanel.AutoSize = true;
            this._recurringBillsTabPanel.ColumnCount = 7;
            this._recurringBillsTabPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            this._recurringBillsTabPanel.ColumnStyles.Add(new ColumnStyle());
            this._recurringBillsTabPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._recurringBillsTabPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12F));
            this._recurringBillsTabPanel.ColumnStyles.Add(new ColumnStyle());
            this._recurringBillsTabPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._recurringBillsTabPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12F));
            this._recurringBillsTabPanel.Controls.Add(this._recurringBillLabel, 1, 0);
            this._recurringBillsTabPanel.Controls.Add(this._recurringBillDropDownListPanel, 2, 0);
            this._recurringBillsTabPanel.Controls.Add(this._methodLabel, 1, 1);
            this._recurringBillsTabPanel.Controls.Add(this._methodDropDownListPanel, 2, 1);
            this._recurringBillsTabPanel.Controls.Add(this._amountLabel, 4, 1);
            this._recurringBillsTabPanel.Controls.Add(this._amountCurrencyEditor, 5, 1);
            this._recurringBillsTabPanel.Controls.Add(this._progressAdjustmentHeaderLabel, 0, 2);
            this._recurringBillsTabPanel.Controls.Add(this._recurringBillStaffLabel, 1, 3);
            this._recurringBillsTabPanel.Controls.Add(this._recurringBillStaffSearchTextBox, 2, 3);
            this._recurringBillsTabPanel.Controls.Add(this._recurringBillActivityLabel, 4, 3);
            this._recurringBillsTabPanel.Controls.Add(this._recurringBillActivitySearchTextBox, 5, 3);
            this._recurringBillsTabPanel.Dock = DockStyle.Top;
            this._recurringBillsTabPanel.Location = new Point(8, 8);
            this._recurringBillsTabPanel.Name = "_recurringBillsTabPanel";
            this._recurringBillsTabPanel.RowCount = 4;
            this._recurringBillsTabPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._recurringBillsTabPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._recurringBillsTabPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._recurringBillsTabPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._recurringBillsTabPanel.Size = new Size(476, 112);
            this._recurringBillsTabPanel.TabIndex = 0;
            // 
            // _recurringBillDropDownListPanel
            // 
            this._recurringBillDropDownListPanel.Controls.Add(this._recurringBillDropDownList);
            this._recurringBillDropDownListPanel.Dock = DockStyle.Fill;
            this._recurringBillDropDownListPanel.Location = new Point(132, 3);
            this._recurringBillDropDownListPanel.Name = "_recurringBillDropDownListPanel";
            this._recurringBillDropDownListPanel.Size = new Size(89, 22);
            this._recurringBillDropDownListPanel.TabIndex = 1;
            // 
            // _methodLabel
            // 
            this._methodLabel.AutoSize = true;
            this._methodLabel.Dock = DockStyle.Fill;
            this._methodLabel.Location = new Point(11, 28);
            this._methodLabel.Name = "_methodLabel";
            this._methodLabel.Size = new Size(115, 28);
            this._methodLabel.TabIndex = 2;
            // 
            // _methodDropDownListPanel
            // 
            this._methodDropDownListPanel.Controls.Add(this._methodDropDownList2);
            this._methodDropDownListPanel.Dock = DockStyle.Fill;
            this._methodDropDownListPanel.Location = new Point(132, 31);
            this._methodDropDownListPanel.Name = "_methodDropDownListPanel";
            this._methodDropDownListPanel.Size = new Size(89, 22);
            this._methodDropDownListPanel.TabIndex = 3;
            // 
            // _methodDropDownList2
            // 
            this._methodDropDownList2.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
            methodDropDownList2_Appearance.BackColor = SystemColors.Control;
            this._methodDropDownList2.DisplayLayout.Override.RowAlternateAppearance = methodDropDownList2_Appearance;
            this._methodDropDownList2.Dock = DockStyle.Fill;
            this._methodDropDownList2.Location = new Point(0, 0);
            this._methodDropDownList2.Name = "_methodDropDownList2";
            this._methodDropDownList2.Size = new Size(89, 22);
            this._methodDropDownList2.TabIndex = 0;
            this._methodDropDownList2.ValueChanged += _methodDropDownList_ValueChanged;

            // 
            // _progressAdjustmentHeaderLabel
            // 
            this._recurringBillsTabPanel.SetColumnSpan(this._progressAdjustmentHeaderLabel, 7);
            this._progressAdjustmentHeaderLabel.Dock = DockStyle.Fill;
            this._progressAdjustmentHeaderLabel.Location = new Point(3, 56);
            this._progressAdjustmentHeaderLabel.Name = "_progressAdjustmentHeaderLabel";
            this._progressAdjustmentHeaderLabel.Size = new Size(470, 28);
            this._progressAdjustmentHeaderLabel.TabIndex = 6;
            // 
            // _recurringBillStaffLabel
            // 
            this._recurringBillStaffLabel.AutoSize = true;
            this._recurringBillStaffLabel.Dock = DockStyle.Fill;
            this._recurringBillStaffLabel.Location = new Point(11, 84);
            this._recurringBillStaffLabel.Name = "_recurringBillStaffLabel";
            this._recurringBillStaffLabel.Size = new Size(115, 28);
            this._recurringBillStaffLabel.TabIndex = 7;
            // 
            // _recurringBillStaffSearchTextBox
            // 
            this._recurringBillStaffSearchTextBox.Dock = DockStyle.Fill;
            this._recurringBillStaffSearchTextBox.Location = new Point(132, 87);
            this._recurringBillStaffSearchTextBox.Name = "_recurringBillStaffSearchTextBox";
            this._recurringBillStaffSearchTextBox.Size = new Size(89, 21);
            this._recurringBillStaffSearchTextBox.TabIndex = 8;
            // 
            // _recurringBillActivityLabel
            // 
            this._recurringBillActivityLabel.AutoSize = true;
            this._recurringBillActivityLabel.Dock = DockStyle.Fill;
            this._recurringBillActivityLabel.Location = new Point(239, 84);
            this._recurringBillActivityLabel.Name = "_recurringBillActivityLabel";
            this._recurringBillActivityLabel.Size = new Size(127, 28);
            this._recurringBillActivityLabel.TabIndex = 9;
            // 
            // _recurringBillActivitySearchTextBox
            // 
            this._recurringBillActivitySearchTextBox.Dock = DockStyle.Fill;
            this._recurringBillActivitySearchTextBox.Location = new Point(372, 87);
            this._recurringBillActivitySearchTextBox.Name = "_recurringBillActivitySearchTextBox";
            this._recurringBillActivitySearchTextBox.Size = new Size(89, 21);
            this._recurringBillActivitySearchTextBox.TabIndex = 10;
            // 
            // _surchargesTabPage
            // 
            this._surchargesTabPage.BackColor = SystemColors.ControlLightLight;
            this._surchargesTabPage.Controls.Add(this._surchargesTabPanel);
            this._surchargesTabPage.Location = new Point(4, 22);
            this._surchargesTabPage.Name = "_surchargesTabPage";
            this._surchargesTabPage.Padding = new Padding(8);
            this._surchargesTabPage.Size = new Size(492, 144);
            this._surchargesTabPage.TabIndex = 2;
            this._surchargesTabPage.UseVisualStyleBackColor = true;
            // 
            // _surchargesTabPanel
            // 
            this._surchargesTabPanel.AutoSize = true;
            this._surchargesTabPanel.ColumnCount = 2;
            this._surchargesTabPanel.ColumnStyles.Add(new ColumnStyle());
            this._surchargesTabPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this._surchargesTabPanel.Controls.Add(this._noSurchargeRadioButton, 0, 0);
            this._surchargesTabPanel.Controls.Add(this._basedOnActivityRadioButton, 0, 1);
            this._surchargesTabPanel.Controls.Add(this._surchargeAmountRadioButton, 0, 2);
            this._surchargesTabPanel.Controls.Add(this._surchargeAmountCurrencyEditor, 1, 2);
            this._surchargesTabPanel.Dock = DockStyle.Top;
            this._surchargesTabPanel.Location = new Point(8, 8);
            this._surchargesTabPanel.Name = "_surchargesTabPanel";
            this._surchargesTabPanel.RowCount = 3;
            this._surchargesTabPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._surchargesTabPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._surchargesTabPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._surchargesTabPanel.Size = new Size(476, 84);
            this._surchargesTabPanel.TabIndex = 0;
            // 
            // _linksTabPage
            // 
            this._linksTabPage.Controls.Add(this._linksControl);
            this._linksTabPage.Location = new Point(4, 22);
            this._linksTabPage.Name = "_linksTabPage";
            this._linksTabPage.Size = new Size(492, 144);
            this._linksTabPage.TabIndex = 5;
            this._linksTabPage.UseVisualStyleBackColor = true;
            // 
            // _linksControl
            // 
            this._linksControl.Dock = DockStyle.Fill;
            this._linksControl.Location = new Point(0, 0);
            this._linksControl.Name = "_linksControl";
            this._linksControl.Size = new Size(492, 144);
            this._linksControl.TabIndex = 0;
            // 
            // _customFieldsTabPage
            // 
            this._customFieldsTabPage.Controls.Add(this._customValueGrid);
            this._customFieldsTabPage.Location = new Point(4, 22);
            this._customFieldsTabPage.Name = "_customFieldsTabPage";
            this._customFieldsTabPage.Size = new Size(492, 144);
            this._customFieldsTabPage.TabIndex = 4;
            this._customFieldsTabPage.UseVisualStyleBackColor = true;
            // 
            // _customValueGrid
            // 
            this._customValueGrid.AutoScroll = true;
            this._customValueGrid.Dock = DockStyle.Fill;
            this._customValueGrid.EnableOnTheFlyEditing = true;
            this._customValueGrid.Location = new Point(0, 0);
            this._customValueGrid.Name = "_customValueGrid";
            this._customValueGrid.Padding = new Padding(4);
            this._customValueGrid.Size = new Size(492, 144);
            this._customValueGrid.TabIndex = 0;
            // 
            // _statusLabel
            // 
            this._statusLabel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._statusLabel.AutoSize = true;
            this._statusLabel.Location = new Point(11, 154);
            this._statusLabel.Name = "_statusLabel";
            this._statusLabel.Size = new Size(112, 28);
            this._statusLabel.TabIndex = 11;
            // 
            // _groupingsHeaderLabel
            // 
            this._groupingsHeaderLabel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._groupingsHeaderLabel.AutoSize = true;
            this._topTableLayoutPanel.SetColumnSpan(this._groupingsHeaderLabel, 5);
            this._groupingsHeaderLabel.Location = new Point(267, 126);
            this._groupingsHeaderLabel.Name = "_groupingsHeaderLabel";
            this._groupingsHeaderLabel.Size = new Size(230, 28);
            this._groupingsHeaderLabel.TabIndex = 17;
            // 
            // _identificationHeaderLabel
            // 
            this._identificationHeaderLabel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._identificationHeaderLabel.AutoSize = true;
            this._topTableLayoutPanel.SetColumnSpan(this._identificationHeaderLabel, 9);
            this._identificationHeaderLabel.Location = new Point(3, 0);
            this._identificationHeaderLabel.Name = "_identificationHeaderLabel";
            this._identificationHeaderLabel.Size = new Size(494, 28);
            this._identificationHeaderLabel.TabIndex = 0;
            // 
            // _engagementInfoHeaderLabel
            // 
            this._engagementInfoHeaderLabel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._engagementInfoHeaderLabel.AutoSize = true;
            this._topTableLayoutPanel.SetColumnSpan(this._engagementInfoHeaderLabel, 4);
            this._engagementInfoHeaderLabel.Location = new Point(3, 126);
            this._engagementInfoHeaderLabel.Name = "_engagementInfoHeaderLabel";
            this._engagementInfoHeaderLabel.Size = new Size(258, 28);
            this._engagementInfoHeaderLabel.TabIndex = 10;
            // 
            // _topTableLayoutPanel
            // 
            this._topTableLayoutPanel.ColumnCount = 9;
            this._topTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            this._topTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this._topTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
            this._topTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            this._topTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 8F));
            this._topTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this._topTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this._topTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
            this._topTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12F));
            this._topTableLayoutPanel.Controls.Add(this._identificationHeaderLabel, 0, 0);
            this._topTableLayoutPanel.Controls.Add(this._idLabel, 1, 1);
            this._topTableLayoutPanel.Controls.Add(this._idEnhancedUltraTextEditor, 2, 1);
            this._topTableLayoutPanel.Controls.Add(this._defaultEngagementUltraCheckEditor, 5, 1);
            this._topTableLayoutPanel.Controls.Add(this._engagementIdDropDownListPanel, 2, 8);
            this._topTableLayoutPanel.Controls.Add(this._descriptionLabel, 1, 2);
            this._topTableLayoutPanel.Controls.Add(this._descriptionUltraTextEditor, 2, 2);
            this._topTableLayoutPanel.Controls.Add(this._longDescriptionLabel, 1, 3);
            this._topTableLayoutPanel.Controls.Add(this._longDescriptionVariableTextEditorControl, 2, 3);
            this._topTableLayoutPanel.Controls.Add(this._engagementInfoHeaderLabel, 0, 4);
            this._topTableLayoutPanel.Controls.Add(this._statusLabel, 1, 5);
            this._topTableLayoutPanel.Controls.Add(this._statusDropDownListPanel, 2, 5);
            this._topTableLayoutPanel.Controls.Add(this._gLAccountLabel, 1, 6);
            this._topTableLayoutPanel.Controls.Add(this._gLAccountUltraTextEditor, 2, 6);
            this._topTableLayoutPanel.Controls.Add(this._taxAreaLabel, 1, 7);
            this._topTableLayoutPanel.Controls.Add(this._taxAreaDropDownListPanel, 2, 7);
            this._topTableLayoutPanel.Controls.Add(this._groupingsHeaderLabel, 4, 4);
            this._topTableLayoutPanel.Controls.Add(this._officeLabel, 5, 5);
            this._topTableLayoutPanel.Controls.Add(this._officeTypedSearchTextBox, 6, 5);
            this._topTableLayoutPanel.Controls.Add(this._officeSearchTextBox, 7, 5);
            this._topTableLayoutPanel.Controls.Add(this._typeLabel, 5, 6);
            this._topTableLayoutPanel.Controls.Add(this._typeDropDownListPanel, 6, 6);
            this._topTableLayoutPanel.Controls.Add(this._billerLabel, 5, 7);
            this._topTableLayoutPanel.Controls.Add(this._billerTypedSearchTextBox, 6, 7);
            this._topTableLayoutPanel.Controls.Add(this._billerSearchTextBox, 7, 7);
            this._topTableLayoutPanel.Controls.Add(this._reviewerLabel, 5, 8);
            this._topTableLayoutPanel.Controls.Add(this._reviewerTypedSearchTextBox, 6, 8);
            this._topTableLayoutPanel.Controls.Add(this._reviewerSearchTextBox, 7, 8);
            this._topTableLayoutPanel.Controls.Add(this._managerLabel, 5, 9);
            this._topTableLayoutPanel.Controls.Add(this._managerTypedSearchTextBox, 6, 9);
            this._topTableLayoutPanel.Controls.Add(this._managerSearchTextBox, 7, 9);
            this._topTableLayoutPanel.Controls.Add(this._templateDescriptionUltraTextEditor, 2, 9);
            this._topTableLayoutPanel.Dock = DockStyle.Top;
            this._topTableLayoutPanel.Location = new Point(0, 0);
            this._topTableLayoutPanel.Name = "_topTableLayoutPanel";
            this._topTableLayoutPanel.RowCount = 10;
            this._topTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._topTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._topTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._topTableLayoutPanel.RowStyles.Add(new RowStyle());
            this._topTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._topTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._topTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._topTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._topTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._topTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 28F));
            this._topTableLayoutPanel.Size = new Size(500, 296);
            this._topTableLayoutPanel.TabIndex = 0;
            // 
            // _engagementIdDropDownListPanel
            // 
            this._engagementIdDropDownListPanel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._engagementIdDropDownListPanel.AutoSize = true;
            this._engagementIdDropDownListPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._engagementIdDropDownListPanel.Controls.Add(this._engagementIdDropDownList);
            this._engagementIdDropDownListPanel.Location = new Point(129, 241);
            this._engagementIdDropDownListPanel.MinimumSize = new Size(59, 0);
            this._engagementIdDropDownListPanel.Name = "_engagementIdDropDownListPanel";
            this._engagementIdDropDownListPanel.Size = new Size(124, 22);
            this._engagementIdDropDownListPanel.TabIndex = 0;
            // 
            // _statusDropDownListPanel
            // 
            this._statusDropDownListPanel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._statusDropDownListPanel.AutoSize = true;
            this._statusDropDownListPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._statusDropDownListPanel.Controls.Add(this._statusDropDownList);
            this._statusDropDownListPanel.Location = new Point(129, 157);
            this._statusDropDownListPanel.MinimumSize = new Size(59, 0);
            this._statusDropDownListPanel.Name = "_statusDropDownListPanel";
            this._statusDropDownListPanel.Size = new Size(124, 22);
            this._statusDropDownListPanel.TabIndex = 5;
            // 
            // _taxAreaDropDownListPanel
            // 
            this._taxAreaDropDownListPanel.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._taxAreaDropDownListPanel.AutoSize = true;
            this._taxAreaDropDownListPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._taxAreaDropDownListPanel.Controls.Add(this._taxAreaDropDownList);
            this._taxAreaDropDownListPanel.Location = new Point(129, 213);
            this._taxAreaDropDownListPanel.Name = "_taxAreaDropDownListPanel";
            this._taxAreaDropDownListPanel.Size = new Size(124, 22);
            this._taxAreaDropDownListPanel.TabIndex = 7;
            // 
            // _typeDropDownListPanel
            // 
            this._typeDropDownListPanel.Controls.Add(this._typeDropDownList);
            this._typeDropDownListPanel.Dock = DockStyle.Fill;
            this._typeDropDownListPanel.Location = new Point(361, 185);
            this._typeDropDownListPanel.Name = "_typeDropDownListPanel";
            this._typeDropDownListPanel.Size = new Size(59, 22);
            this._typeDropDownListPanel.TabIndex = 10;
            // 
            // _officeTypedSearchTextBox
            // 
            this._officeTypedSearchTextBox.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._officeTypedSearchTextBox.AutoSize = true;
            this._officeTypedSearchTextBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._officeTypedSearchTextBox.Location = new Point(361, 157);
            this._officeTypedSearchTextBox.MinimumSize = new Size(59, 0);
            this._officeTypedSearchTextBox.Name = "_officeTypedSearchTextBox";
            this._officeTypedSearchTextBox.Size = new Size(59, 22);
            this._officeTypedSearchTextBox.TabIndex = 8;
            // 
            // _billerTypedSearchTextBox
            // 
            this._billerTypedSearchTextBox.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._billerTypedSearchTextBox.AutoSize = true;
            this._billerTypedSearchTextBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._billerTypedSearchTextBox.Location = new Point(361, 213);
            this._billerTypedSearchTextBox.Name = "_billerTypedSearchTextBox";
            this._billerTypedSearchTextBox.Size = new Size(59, 22);
            this._billerTypedSearchTextBox.TabIndex = 11;
            // 
            // _reviewerTypedSearchTextBox
            // 
            this._reviewerTypedSearchTextBox.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._reviewerTypedSearchTextBox.AutoSize = true;
            this._reviewerTypedSearchTextBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._reviewerTypedSearchTextBox.Location = new Point(361, 241);
            this._reviewerTypedSearchTextBox.Name = "_reviewerTypedSearchTextBox";
            this._reviewerTypedSearchTextBox.Size = new Size(59, 22);
            this._reviewerTypedSearchTextBox.TabIndex = 13;
            // 
            // _managerTypedSearchTextBox
            // 
            this._managerTypedSearchTextBox.Anchor =
                ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)
                               | AnchorStyles.Right)));
            this._managerTypedSearchTextBox.AutoSize = true;
            this._managerTypedSearchTextBox.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._managerTypedSearchTextBox.Location = new Point(361, 269);
            this._managerTypedSearchTextBox.Name = "_managerTypedSearchTextBox";
            this._managerTypedSearchTextBox.Size = new Size(59, 24);
            this._managerTypedSearchTextBox.TabIndex = 15;
            // 
            // _surchargeAmountCurrencyEditor
            // 
            this._surchargeAmountCurrencyEditor.Anchor =
                ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                                | AnchorStyles.Left)));
            surchargeAmountCurrencyEditor_Appearance.TextHAlignAsString = "Right";
            this._surchargeAmountCurrencyEditor.Appearance = surchargeAmountCurrencyEditor_Appearance;
            this._surchargeAmountCurrencyEditor.CalculatorDropDownStyle =
                Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.DropDown;
            this._surchargeAmountCurrencyEditor.ImpliedDecimal = ImpliedDecimalType.Default;
            this._surchargeAmountCurrencyEditor.Location = new Point(182, 59);
            this._surchargeAmountCurrencyEditor.Name = "_surchargeAmountCurrencyEditor";
            this._surchargeAmountCurrencyEditor.Size = new Size(200, 21);
            this._surchargeAmountCurrencyEditor.TabIndex = 3;
            this._surchargeAmountCurrencyEditor.UseSymbols = true;
            // 
            // _surchargeAmountRadioButton
            // 
            this._surchargeAmountRadioButton.AddColon = true;
            this._surchargeAmountRadioButton.AutoSize = true;
            this._surchargeAmountRadioButton.Dock = DockStyle.Fill;
            this._surchargeAmountRadioButton.Location = new Point(3, 59);
            this._surchargeAmountRadioButton.Name = "_surchargeAmountRadioButton";
            this._surchargeAmountRadioButton.Size = new Size(173, 22);
            this._surchargeAmountRadioButton.TabIndex = 2;
            this._surchargeAmountRadioButton.CheckedChanged += SurchargeMethod_Changed;
            // 
            // _basedOnActivityRadioButton
            // 
            this._basedOnActivityRadioButton.AutoSize = true;
            this._basedOnActivityRadioButton.Dock = DockStyle.Fill;
            this._basedOnActivityRadioButton.Location = new Point(3, 31);
            this._basedOnActivityRadioButton.Name = "_basedOnActivityRadioButton";
            this._basedOnActivityRadioButton.Size = new Size(173, 22);
            this._basedOnActivityRadioButton.TabIndex = 1;
            this._basedOnActivityRadioButton.CheckedChanged += SurchargeMethod_Changed;
            // 
            // _noSurchargeRadioButton
            // 
            this._noSurchargeRadioButton.AutoSize = true;
            this._noSurchargeRadioButton.Dock = DockStyle.Fill;
            this._noSurchargeRadioButton.Location = new Point(3, 3);
            this._noSurchargeRadioButton.Name = "_noSurchargeRadioButton";
            this._noSurchargeRadioButton.Size = new Size(173, 22);
            this._noSurchargeRadioButton.TabIndex = 0;
            this._noSurchargeRadioButton.CheckedChanged += SurchargeMethod_Changed;
            // 
            // EngagementControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(500, 464);
            this.Controls.Add(this._engagementTabControl);
            this.Controls.Add(this._topTableLayoutPanel);
            this.Name = "EngagementControl";
            this.Size = new Size(500, 464);
            ((System.ComponentModel.ISupportInitialize)(this._engagementIdDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._defaultEngagementUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._recurringBillDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._typeDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._taxAreaDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._statusDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._managerSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._reviewerSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._billerSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._officeSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._staffRateDropDownList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._markUpDownCalculatorDropDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._fixedRateAmountCurrencyEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gLAccountUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._amountCurrencyEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._idEnhancedUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._engagementErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._templateDescriptionUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._templateErrorProvider)).EndInit();
            this._ratesTabPanel.ResumeLayout(false);
            this._ratesTabPanel.PerformLayout();
            this._engagementTabControl.ResumeLayout(false);
            this._ratesTabPage.ResumeLayout(false);
            this._ratesTabPage.PerformLayout();
            this._staffRateDropDownListPanel.ResumeLayout(false);
            this._staffRateDropDownListPanel.PerformLayout();
            this._recurringBillsTabPage.ResumeLayout(false);
            this._recurringBillsTabPage.PerformLayout();
            this._recurringBillsTabPanel.ResumeLayout(false);
            this._recurringBillsTabPanel.PerformLayout();
            this._recurringBillDropDownListPanel.ResumeLayout(false);
            this._recurringBillDropDownListPanel.PerformLayout();
            this._methodDropDownListPanel.ResumeLayout(false);
            this._methodDropDownListPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._methodDropDownList2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._recurringBillStaffSearchTextBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._recurringBillActivitySearchTextBox)).EndInit();
            this._surchargesTabPage.ResumeLayout(false);
            this._surchargesTabPage.PerformLayout();
            this._linksTabPage.ResumeLayout(false);
            this._customFieldsTabPage.ResumeLayout(false);
            this._topTableLayoutPanel.ResumeLayout(false);
            this._topTableLayoutPanel.PerformLayout();
            this._engagementIdDropDownListPanel.ResumeLayout(false);
            this._engagementIdDropDownListPanel.PerformLayout();
            this._statusDropDownListPanel.ResumeLayout(false);
            this._statusDropDownListPanel.PerformLayout();
            this._taxAreaDropDownListPanel.ResumeLayout(false);
            this._taxAreaDropDownListPanel.PerformLayout();
            this._typeDropDownListPanel.ResumeLayout(false);
            this._typeDropDownListPanel.PerformLayout();
            this._surchargesTabPanel.ResumeLayout(false);
            this._surchargesTabPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._surchargeAmountCurrencyEditor)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Component Designer generated code

        /// <summary>
        ///     Occurs when the office control is validating.
        /// </summary>
        public event System.ComponentModel.CancelEventHandler OfficeControlValidating
        {
            // Subscriptions go to the office search box's own Validating event. This control keeps
            // no handler list, so subscribers receive the search box as the sender.
            add
            {
                _officeSearchTextBox.Validating += value;
            }
            // Removal goes to the same search box, so a handler added through this event can also
            // be removed directly on that box, and the reverse.
            remove
            {
                _officeSearchTextBox.Validating -= value;
            }
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="EngagementControl" /> class.
        /// </summary>
        public EngagementControl()
        {
            // This call is required by the Windows UserControl designer.
            InitializeComponent();

            // The designer gives the long description editor a zero margin; copying the
            // description editor's margin lines the two editors up in the same table column.
            _longDescriptionVariableTextEditorControl.Margin = _descriptionUltraTextEditor.Margin;
            // The ID length limit comes from the template ID's precision in the schema, so the
            // editor stops accepting input at the column's size.
            _idEnhancedUltraTextEditor.MaxLength =
                PracticeSchema.EngagementTemplateEntity.EngagementTemplateId.Precision;
            // Length limits follow the Engagement table's column descriptors, so the editors
            // refuse text the column could not store.
            _descriptionUltraTextEditor.MaxLength =
                PracticeSchema.TableModules.Engagement.DescriptionColumnDescriptor.MaxLength;
            _longDescriptionVariableTextEditorControl.MaxLength =
                PracticeSchema.TableModules.Engagement.LongDescriptionColumnDescriptor.MaxLength;
            // The minimum and maximum of each amount editor come from the matching column
            // descriptor, which keeps entry within the range that column accepts.
            _fixedRateAmountCurrencyEditor.MinValue = PracticeSchema.TableModules.Engagement.FixedRateColumnDescriptor.MinValue;
            _fixedRateAmountCurrencyEditor.MaxValue = PracticeSchema.TableModules.Engagement.FixedRateColumnDescriptor.MaxValue;
            _amountCurrencyEditor.MinValue =
                PracticeSchema.TableModules.Engagement.RecurringBillAmountColumnDescriptor.MinValue;
            _amountCurrencyEditor.MaxValue =
                PracticeSchema.TableModules.Engagement.RecurringBillAmountColumnDescriptor.MaxValue;
            _surchargeAmountCurrencyEditor.MinValue =
                PracticeSchema.TableModules.Engagement.SurchargeAmountColumnDescriptor.MinValue;
            _surchargeAmountCurrencyEditor.MaxValue =
                PracticeSchema.TableModules.Engagement.SurchargeAmountColumnDescriptor.MaxValue;
            // Both the markup factor range and its number of decimal digits come from the schema;
            // the digits follow the column's scale.
            _markUpDownCalculatorDropDown.MaxValue =
                PracticeSchema.TableModules.Engagement.MarkupFactorColumnDescriptor.MaxValue;
            _markUpDownCalculatorDropDown.MinValue =
                PracticeSchema.TableModules.Engagement.MarkupFactorColumnDescriptor.MinValue;
            _markUpDownCalculatorDropDown.DecimalDigits = PracticeSchema.EngagementEntity.MarkupFactor.Scale;

            // The GL account text is limited by its column's maximum length in the same way.
            _gLAccountUltraTextEditor.MaxLength =
                PracticeSchema.TableModules.Engagement.GLAccountColumnDescriptor.MaxLength;

            // The menu texts are lambdas, so the grid builds them each time it needs them and
            // picks up the current culture and engagement glossary term at that moment.
            _customValueGrid.AddMenuItemText = () => string.Format(Formatter.CurrentCulture,
                                                                   SetupStrings.EngagementControl_AddEngagementCustomFieldMenuItemText,
                                                                   GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTerm).Singular);

            _customValueGrid.EditMenuItemText = () => string.Format(Formatter.CurrentCulture,
                                                                    SetupStrings.EngagementControl_EditEngagementCustomFieldMenuItem,
                                                                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTerm).Singular);

            _customValueGrid.DeleteMenuItemText = () => string.Format(Formatter.CurrentCulture,
                                                                      SetupStrings.EngagementControl_DeleteEngagementCustomFieldMenuItemText,
                                                                      GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTerm).Singular);
            // Custom values in the grid are kept under this owner table name, which matches the
            // "Engagement" passed to SetDataBinding.
            _customValueGrid.OwnerTableName = "Engagement";
        }

        /// <summary>
        /// Add a new row to the Engagements table
        /// </summary>
        /// <param name="clientPrimaryKey"></param>
        /// <param name="adjustFocus"></param>
        public void AddNewEngagement(int clientPrimaryKey, bool adjustFocus)
        {
            // The data service is used only to allocate the new row's key.
            IDataService dataService = ServiceManager.CurrentDataService;

            // Add a new row to the Engagement table
            DataTable engagementTable = DataSource.Tables["Engagement"];
            // NewRow gives a detached row carrying the Engagement table's column defaults.
            // DataSource must already be set and hold that table.
            DataRow newDataRow = engagementTable.NewRow();
            newDataRow[(string) PracticeSchema.EngagementEntity.ClientKey] = clientPrimaryKey;
            // The key is allocated before the row joins the table. When the binding manager lands
            // on the row, the CurrentChanged handler finds a key and does not allocate another.
            newDataRow[(string) PracticeSchema.EngagementEntity.EngagementKey] =
                dataService.AllocateUniqueIdentifier(PracticeSchema.EngagementEntity.Instance);
            // Adding the row makes it visible to the binding manager, whose list order may differ
            // from the table's, so its position must be searched for.
            engagementTable.Rows.Add(newDataRow);

            // Move the binding manager to the new row
            for(int position = 0; position < _engagementBindingManager.Count; ++position)
            {
                // Each step sets Position, which makes the manager raise its change events and run
                // the CurrentChanged handler for that row. The scan stops on the row just added;
                // if no position holds it, the manager ends on the last position.
                _engagementBindingManager.Position = position;
                if(CurrentEngagementDataRowView.Row == newDataRow)
                {
                    break;
                }
            }

            // Adjust Focus?
            if(adjustFocus)
            {
                // Focus passes through the description editor before reaching the template
                // drop-down. The drop-down's value is cleared first so the user starts with no
                // template chosen.
                _descriptionUltraTextEditor.Focus();
                _engagementIdDropDownList.Value = null;
                _engagementIdDropDownList.Focus();
            }
        }

        /// <summary>
        ///     Adjusts the recurring bill information based on the information in the engagement
        ///     data model row.  Specifically, fixes the recurring bill data to the proper
        ///     state based on the recurring bill method.
        /// </summary>
        /// <param name="dataRow">The data model row.</param>
        public static void AdjustRecurringBillInformation(DataRow dataRow)
        {
            // The recurring bill method determines what fields are valid.
            if(!(dataRow[(string) PracticeSchema.EngagementEntity.RecurringBillKey] is int) &&
               dataRow[(string) PracticeSchema.EngagementEntity.RecurringBillMethodKey] is int)
            {
                // With no recurring bill key (anything that is not an int, such as DBNull), a set
                // method is dropped, so the rules below see no method.
                dataRow[(string) PracticeSchema.EngagementEntity.RecurringBillMethodKey] = DBNull.Value;
            }

            // Field<int?> turns DBNull into null and the cast maps an int to the enumeration, so
            // null here means no method.
            var recurringBillMethod = (PracticeSchema.Enumerations.RecurringBillMethod?)dataRow.Field<int?>((string) PracticeSchema.EngagementEntity.RecurringBillMethodKey);

            // Clear the _amount_ when there is no method or the method is activity based.
            if(!dataRow[(string) PracticeSchema.EngagementEntity.RecurringBillAmount].Equals(0.00m))
            {
                // This is reached whenever the amount is not exactly the decimal 0.00, which
                // includes DBNull. For example, method null and amount DBNull gives 0; method
                // ActivityBasedUnits and amount 150.00 gives 0; any other method keeps 150.00.
                if(recurringBillMethod == null ||
                    recurringBillMethod.Value == PracticeSchema.Enumerations.RecurringBillMethod.ActivityBasedUnits)
                {
                    // The int 0 is stored through the column, which converts it to the column's
                    // type.
                    dataRow[(string) PracticeSchema.EngagementEntity.RecurringBillAmount] = 0;
                }
            }

            // The _staff_ is only used for Bill By Staff
            if(dataRow[(string) PracticeSchema.EngagementEntity.RecurringBillStaffKey] is int &&
                recurringBillMethod != PracticeSchema.Enumerations.RecurringBillMethod.SpecifiedStaffUnits &&
                recurringBillMethod != PracticeSchema.Enumerations.RecurringBillMethod.StaffUnits)
            {
                // Staff is kept only for StaffUnits and SpecifiedStaffUnits. With no method (null
                // compares unequal to both) or any other method, a set staff key becomes DBNull.
                // UpdateRecurringBillMethodState follows the same rule when it locks editors.
                dataRow[(string) PracticeSchema.EngagementEntity.RecurringBillStaffKey] = DBNull.Value;
            }

            // The _activity_ is only used for Bill By Staff
            if(dataRow[(string) PracticeSchema.EngagementEntity.RecurringBillActivityKey] is int &&
                recurringBillMethod != PracticeSchema.Enumerations.RecurringBillMethod.SpecifiedStaffUnits &&
                recurringBillMethod != PracticeSchema.Enumerations.RecurringBillMethod.StaffUnits)
            {
                // The activity key follows the same rule as the staff key: it is cleared unless
                // the method is StaffUnits or SpecifiedStaffUnits.
                dataRow[(string) PracticeSchema.EngagementEntity.RecurringBillActivityKey] = DBNull.Value;
            }
        }

        /// <summary>
        ///     Ends the current edit of the various data editors.
        /// </summary>
        public void EndCurrentEdit()
        {
            // Before binding there is no manager, and the engagement part is skipped.
            if(_engagementBindingManager != null)
            {
                // In case there was an error being displayed at the time we need to cancel.
                try
                {
                    // Pushes pending values from the bound editors into the current row.
                    _engagementBindingManager.EndCurrentEdit();

                    // We need to call Adjust Recurring Bill information again since End Current Edit may impact
                    // here and now.  We also need to force an end of the edit since we're already OUT of it.
                    if(_engagementBindingManager.Position >= 0 && // Should only fail if there are no items in the change set
                        _dataSource.HasChanges())
                    {
                        // Adjusts the row the manager is on. This can clear method, amount, staff
                        // and activity values that the first commit brought in.
                        DataRowView dataRowView = CurrentEngagementDataRowView;
                        AdjustRecurringBillInformation(dataRowView.Row);
                        // A second commit closes the edit again after those adjustments.
                        _engagementBindingManager.EndCurrentEdit();
                    }
                }
                catch(NoNullAllowedException)
                {
                }
            }
            // The template commit still runs when the engagement commit threw
            // NoNullAllowedException, because that exception is caught inside the first block.
            if(_templateBindingManager != null)
            {
                _templateBindingManager.EndCurrentEdit();
            }
        }

        /// <summary>
        ///     Cancels the current edit of the various data editors.
        /// </summary>
        public void CancelCurrentEdit()
        {
            if(_engagementBindingManager != null)
            {
                // Rolls the current engagement row back to its values from before the edit began.
                _engagementBindingManager.CancelCurrentEdit();
            }
            if(_templateBindingManager != null)
            {
                _templateBindingManager.CancelCurrentEdit();
            }
            if(_dataSource != null)
            {
                // Links are re-read so the links tab matches the data set after the cancel; this
                // happens only once a data set is attached.
                _linksControl.RefreshData();
            }
        }

        /// <summary>
        ///     Caption the contents of this control using current culture translations
        /// </summary>
        public void PerformTranslation()
        {
            // Avoid a lot of painting...
            SuspendLayout();
            // The table panel is suspended on its own as well, since most captions live inside it;
            // the finally block resumes both.
            _topTableLayoutPanel.SuspendLayout();
            try
            {
                // Shortcut to current culture
                System.Globalization.CultureInfo currentCulture = Formatter.CurrentUICulture;
                var glossaryTerms = GlossaryTerms.Instance;
                // The singular engagement term appears in several captions below, so it is read
                // once.
                string engagementTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.EngagementTerm).Singular;

                _identificationHeaderLabel.Text = PracticeResources.Strings.EngagementSetup_IdentificationSection;
                // Field captions come from the schema's caption for a table and column in the UI
                // culture, so they match the column captions set on the tables below.
                _idLabel.Text = PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Engagement_Template", (string)PracticeSchema.EngagementTemplateEntity.EngagementTemplateId);
                // The default flag caption combines the singular engagement term with the plural
                // client term.
                _defaultEngagementUltraCheckEditor.Text = StringFormatter.Format(PracticeResources.Strings.EngagementSetup_DefaultEngagementForNewClient,
                                                                                 engagementTerm,
                                                                                 glossaryTerms.GetGlossaryTerm(CustomTerm.ClientTerm).Plural);
                _descriptionLabel.Text = PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Engagement", (string)PracticeSchema.EngagementEntity.Description);
                _longDescriptionLabel.Text = PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Engagement", (string)PracticeSchema.EngagementEntity.LongDescription);
                // The variable text editor translates its own parts.
                _longDescriptionVariableTextEditorControl.PerformTranslation();

                _engagementInfoHeaderLabel.Text = StringFormatter.Format(PracticeResources.Strings.EngagementSetup_EngagementInformation, engagementTerm);
                _statusLabel.Text = PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Engagement", (string)PracticeSchema.EngagementEntity.EngagementStatusKey);
                _gLAccountLabel.Text = PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Engagement", (string)PracticeSchema.EngagementEntity.GLAccount);
                _taxAreaLabel.Text = PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Engagement", (string)PracticeSchema.EngagementEntity.TaxAreaKey);

                _groupingsHeaderLabel.Text = PracticeResources.Strings.EngagementSetup_GroupingsSection;
                _officeLabel.Text = PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Engagement", (string)PracticeSchema.EngagementEntity.OfficeKey);
                _typeLabel.Text = PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Engagement", (string)PracticeSchema.EngagementEntity.EngagementTypeKey);
                _billerLabel.Text = PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Engagement", (string)PracticeSchema.EngagementEntity.BillerStaffKey);
                _reviewerLabel.Text = PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Engagement", (string)PracticeSchema.EngagementEntity.ReviewerStaffKey);
                _managerLabel.Text = PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Engagement", (string)PracticeSchema.EngagementEntity.ManagerStaffKey);

                _ratesTabPage.Text = PracticeResources.Strings.EngagementSetup_RatesTab;
                // Radio captions come from the translated enumeration descriptions, the same
                // values RateType_Changed writes to the row.
                _noEngagementRateRadioButton.Text = EnumCache.GetTranslatedEnumDescription(PracticeSchema.Enumerations.RateType.NoRate);
                _staffRateRadioButton.Text = EnumCache.GetTranslatedEnumDescription(PracticeSchema.Enumerations.RateType.StaffRate);
                _fixedRateRadioButton.Text = EnumCache.GetTranslatedEnumDescription(PracticeSchema.Enumerations.RateType.FixedRate);
                _markupDownLabel.Text = PracticeSchema.DesktopEntityExtensions.GetCaption(currentCulture, "Engagement", (string)PracticeSchema.EngagementEntity.MarkupFactor);

                _recurringBillsTabPage.Text = PracticeResources.Strings.EngagementSetup_RecurringBillsTab;
                _recurringBillLabel.Text = PracticeResources.Strings.EngagementSetup_RecurringBillDescription;
                _methodLabel.Text = PracticeResources.Strings.EngagementSetup_RecurringBillMethod;
                _amountLabel.Text = PracticeResources.Strings.EngagementSetup_RecurringBillAmount;
                _progressAdjustmentHeaderLabel.Text = PracticeResources.Strings.EngagementSetup_ProgressAdjustmentEntryInformation;
                // The staff and activity labels use glossary terms directly rather than schema
                // captions.
                _recurringBillStaffLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.StaffTerm).Singular;
                _recurringBillActivityLabel.Text = glossaryTerms.GetGlossaryTerm(CustomTerm.ActivityTerm).Singular;

                _surchargesTabPage.Text = PracticeResources.Strings.EngagementSetup_SurchargesTab;
                // The surcharge radio captions use the same enumeration values that
                // SurchargeMethod_Changed stores.
                _noSurchargeRadioButton.Text = EnumCache.GetTranslatedEnumDescription(PracticeSchema.Enumerations.EngagementSurchargeMethod.NoSurcharge);
                _basedOnActivityRadioButton.Text = EnumCache.GetTranslatedEnumDescription(PracticeSchema.Enumerations.EngagementSurchargeMethod.BasedOnActivity);
                _surchargeAmountRadioButton.Text = EnumCache.GetTranslatedEnumDescription(PracticeSchema.Enumerations.EngagementSurchargeMethod.FlatAmount);

                // Tab captions use the plural entity captions for links and custom fields.
                _linksTabPage.Text = PracticeSchema.DesktopEntityExtensions.GetPluralCaption(currentCulture, "Link");
                _customFieldsTabPage.Text = PracticeSchema.DesktopEntityExtensions.GetPluralCaption(currentCulture, "Custom_Field");

                // Update sub controls
                _billerSearchTextBox.PerformTranslation();
                // Each search box translates its own captions; the typed grouping boxes are not
                // called here.
                _managerSearchTextBox.PerformTranslation();
                _officeSearchTextBox.PerformTranslation();
                _recurringBillActivitySearchTextBox.PerformTranslation();
                _recurringBillStaffSearchTextBox.PerformTranslation();
                _reviewerSearchTextBox.PerformTranslation();

                // Column captions on the tables are set only once a DataSource exists. The
                // template table is optional here, but the Engagement table is used without a
                // check because OnBindingChanged requires it.
                if(_dataSource != null)
                {
                    DataTable table = _dataSource.Tables["Engagement_Template"];
                    if(table != null)
                    {
                        PracticeSchema.DesktopEntityExtensions.SetCaptions(currentCulture, table, PracticeSchema.EngagementTemplateEntity.Instance);
                    }
                    table = _dataSource.Tables["Engagement"];
                    PracticeSchema.DesktopEntityExtensions.SetCaptions(currentCulture, table, PracticeSchema.EngagementEntity.Instance);
                }

                // Set the AutoScrollMinSize so that all the controls can be seen.
                Tools.SetAutoScroll(this,
                                    new Size(_topTableLayoutPanel.PreferredSize.Width, AutoScrollMinSize.Height));
            }
            finally
            {
                // Done with layout adjustments
                _topTableLayoutPanel.ResumeLayout(false);
                // Runs in finally so layout resumes even when a caption lookup throws.
                _topTableLayoutPanel.PerformLayout();
                ResumeLayout(false);
                PerformLayout();
            }
        }

        /// <summary>
        ///     Refreshes the data in the combo boxes.
        /// </summary>
        public void RefreshData()
        {
            // Each name matches a list passed to Configure in BindControls; Engagement_Template
            // feeds the engagement-mode template drop-down.
            var manager = DropDownListManagerBase.Instance;
            manager.RefreshData("Engagement_Template");
            manager.RefreshData("Engagement_Status");
            manager.RefreshData("Engagement_Type");
            manager.RefreshData("Tax_Area");
            manager.RefreshData("Billing_Rate_Type");
            manager.RefreshData("Office");
            manager.RefreshData("Recurring_Bill");
            manager.RefreshData("Recurring_Bill_Method");

            // The typed grouping boxes reload their own lists.
            _officeTypedSearchTextBox.RefreshData();
            _billerTypedSearchTextBox.RefreshData();
            _reviewerTypedSearchTextBox.RefreshData();
            _managerTypedSearchTextBox.RefreshData();

            // Refresh Custom Fields tab
            _customValueGrid.RefreshData();
        }

        /// <summary>
        ///     Positions the control on the first engagement in error and selects the tab page showing the error.
        /// </summary>
        public void SetErrors()
        {
            // Error positioning.
            // Special handling:  The dataset locates the engagement that is not in error
            // This is important for the Delete action to become properly enabled.
            if(_engagementBindingManager.Position < 0 ||
                ((DataRowView) _engagementBindingManager.Current).Row.HasErrors == false)
            {
                // Entered when no row is current or the current row has no errors. For example,
                // with four rows, an error-free current row 1 and an error on row 3, positions 0,
                // 2 and 3 are visited and the loop stops on 3.
                int current = _engagementBindingManager.Position;
                int position;
                for(
                    position = 0;
                    position < _engagementBindingManager.Count;
                    ++position)
                {
                    // The starting row is already known to be free of errors, so it is skipped.
                    if(position != current)
                    {
                        _engagementBindingManager.Position = position;
                        if(((DataRowView) _engagementBindingManager.Current).Row.HasErrors)
                            break;
                    }
                }

                // Reaching the end means no row has errors, so the manager returns to where it
                // started and undoes the moves made while scanning.
                if(position >= _engagementBindingManager.Count)
                {
                    _engagementBindingManager.Position = current;
                }
            }

            // The selected tab is kept when it has errors. Otherwise the first other tab in tab
            // order that has errors is selected and focused; tabs removed in OnLoad are not
            // considered.
            if(!CheckTabPageForErrors(_engagementTabControl.SelectedTab))
            {
                foreach(TabPage tabPage in _engagementTabControl.TabPages)
                {
                    if(tabPage != _engagementTabControl.SelectedTab && CheckTabPageForErrors(tabPage))
                    {
                        _engagementTabControl.SelectedTab = tabPage;
                        tabPage.Focus();
                        break;
                    }
                }
            }
        }

        /// <summary>
        ///     Callback for OnAddItem from EnhancedUltraTextEditor
        /// </summary>
        /// <param name="newItem"></param>
        internal void OnAddItem(string newItem)
        {
            // An empty string leaves every editor unchanged.
            if(newItem.Length > 0)
            {
                if(_isTemplate)
                {
                    // Text longer than the template ID column allows goes to the description;
                    // shorter text becomes the ID. With a limit of 10, "AUDIT" becomes the ID and
                    // "Annual audit work" becomes the description.
                    if(newItem.Length > _dataSource.Tables["Engagement_Template"].Columns[(string) PracticeSchema.EngagementTemplateEntity.EngagementTemplateId].MaxLength)
                    {
                        _descriptionUltraTextEditor.Text = newItem;
                    }
                    else
                    {
                        _idEnhancedUltraTextEditor.Text = newItem;
                    }
                }
                else // Engagement
                {
                    // In engagement mode the drop-down's MaxLength is the limit, and shorter text
                    // is typed into the template drop-down.
                    if(newItem.Length > _engagementIdDropDownList.MaxLength)
                    {
                        _descriptionUltraTextEditor.Text = newItem;
                    }
                    else
                    {
                        _engagementIdDropDownList.Text = newItem;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the values of the specified engagement template into the engagement row,
        /// along with its grouping values, links and custom values.
        /// </summary>
        /// <param name="templateKey">The engagement_template_KEY values to be copied.</param>
        /// <param name="engagementRow">The engagement_row to be updated</param>
        public static void CopyTemplate(int templateKey, DataRow engagementRow)
        {
            IDataService dataService = ServiceManager.CurrentDataService;

            // Up to three queries go out in one QueryTables call: the template's grouping types,
            // the template's own engagement row, and the client when the destination data set has
            // no Client table.
            var queries = new List<TableQuery>();

            // Can be restricted trivially by our primary key
            queries.Add(new TableQuery("Engagement_Template",
                                       PracticeSchema.Entities.EngagementTemplate
                                       .Restrict(PracticeSchema.Fields.EngagementTemplateKey == templateKey)
                                       .DropAllBut(PracticeSchema.Fields.EngagementTemplateKey,
                                                   PracticeSchema.Fields.OfficeGroupingTypeKey,
                                                   PracticeSchema.Fields.BillerStaffGroupingTypeKey,
                                                   PracticeSchema.Fields.ReviewerStaffGroupingTypeKey,
                                                   PracticeSchema.Fields.ManagerStaffGroupingTypeKey)
                           ));

            // Need to restrict for real.
            // client key must be null to get a template
            queries.Add(new TableQuery("Engagement",
                                       PracticeSchema.Entities.Engagement
                                       .Restrict(PracticeSchema.Fields.ClientKey.IsNull() &
                                                 PracticeSchema.Fields.EngagementTemplateKey == templateKey)
                                       .DropAllBut(FieldReference.FromDataTable(engagementRow.Table))
                                       .Drop(PracticeSchema.Fields.ClientKey)));

            // The engagement row must already hold an int client key, or the cast throws.
            int clientKey = (int) engagementRow[(string) PracticeSchema.EngagementEntity.ClientKey];
            // An existing Client table in the row's data set is reused. It must then contain this
            // client, and Rows.Find below needs that table to have a primary key.
            DataTable clientTable = engagementRow.Table.DataSet.Tables["Client"];
            if(clientTable == null)
            {
                queries.Add(new TableQuery("Client",
                                           PracticeSchema.Entities.Client
                                           .Restrict(PracticeSchema.Fields.ClientKey == clientKey)
                                           .DropAllBut(PracticeSchema.Fields.ClientKey,
                                                       PracticeSchema.Fields.OfficeKey,
                                                       PracticeSchema.Fields.PartnerStaffKey,
                                                       PracticeSchema.Fields.AssociateStaffKey,
                                                       PracticeSchema.Fields.ManagerStaffKey)
                           ));
            }

            // A single round trip returns every requested table in one new data set.
            DataSet newDataSet = dataService.QueryTables(queries);

            DataTable newEngagementTable = newDataSet.Tables["Engagement"];
            // If the template has no engagement row, nothing is copied: no values, grouping
            // values, links or custom values.
            if(newEngagementTable.Rows.Count > 0)
            {
                DataRow newEngagementRow = newEngagementTable.Rows[0];
                foreach(DataColumn column in newEngagementRow.Table.Columns)
                {
                    // Every writable column is copied except the engagement and client keys, which
                    // stay as the destination row's own. The query kept only columns of the
                    // destination table, so each name exists there.
                    if(!column.ReadOnly &&
                        column.ColumnName != (string) PracticeSchema.EngagementEntity.EngagementKey &&
                        column.ColumnName != (string) PracticeSchema.EngagementEntity.ClientKey)
                    {
                        // Nulls are copied as DBNull; other values are converted with the
                        // invariant culture to the queried column's type before storing.
                        if(newEngagementRow.IsNull(column.ColumnName))
                        {
                            engagementRow[column.ColumnName] = DBNull.Value;
                        }
                        else
                        {
                            engagementRow[column.ColumnName] = Convert.ChangeType(newEngagementRow[column.ColumnName],
                                                                                  column.DataType, CultureInfo.InvariantCulture);
                        }
                    }
                }
                // Ends the row's edit so the copied values are committed before grouping values
                // are applied.
                engagementRow.EndEdit();

                DataRow clientRow;
                if(clientTable == null)
                {
                    clientTable = newDataSet.Tables["Client"];
                    // Otherwise the client comes from the query above, which was restricted to
                    // this client key, and its first row is used.
                    clientRow = clientTable.Rows[0];
                }
                else
                {
                    // Finds the client by primary key in the existing Client table.
                    clientRow = clientTable.Rows.Find(clientKey);
                }

                // Copy and check the GroupingTypes appropriate for the template.
                ApplyGroupingTypeValues(
                    newDataSet.Tables["Engagement_Template"],
                    clientRow,
                    null,
                    engagementRow.Table);

                // The old key identifies the template's own engagement row and the new key the
                // destination row. Grouping values were just applied with a null client column,
                // which overwrites office and staff wherever the template's grouping type names a
                // client field.
                int oldEngagementKey = (int) newEngagementRow[(string) PracticeSchema.EngagementEntity.EngagementKey];
                int newEngagementKey = (int) engagementRow[(string) PracticeSchema.EngagementEntity.EngagementKey];
                DataSet destinationDataSet = engagementRow.Table.DataSet;

                // The destination engagement's existing links are removed first, then the template
                // engagement's links are loaded into the query result and copied under the new
                // key.
                LinksControlData.DeleteLinks(dataService, destinationDataSet, "Engagement", newEngagementKey);
                LinksControlData.Get(dataService, newDataSet, "Engagement", oldEngagementKey);
                LinksControlData.GenerateLinks(dataService, newDataSet, "Engagement", oldEngagementKey,
                                               destinationDataSet, "Engagement", newEngagementKey);

                // Custom values are copied from the template engagement's key to the new key
                // within the destination's Custom_Value table.
                PracticeSchema.TableModules.Project.CopyCustomValue(dataService, destinationDataSet.Tables["Custom_Value"],
                    oldEngagementKey, newEngagementKey,
                    "Engagement");
            }
        }

        /// <summary>
        ///     Applies the grouping type values of all engagement templates to the engagements of the client row.
        /// </summary>
        public static void ApplyGroupingTypeValues(DataRow clientRow, string clientColumn, DataTable engagementTable)
        {
            IDataService dataService = ServiceManager.CurrentDataService;

            // Loads every engagement template, not just one, keeping only its key and four
            // grouping type columns.
            DataSet dataSet = dataService.QueryTables(new[]
                {
                    new TableQuery("Engagement_Template",
                                    PracticeSchema.Entities.EngagementTemplate
                                    .DropAllBut(PracticeSchema.Fields.EngagementTemplateKey,
                                                PracticeSchema.Fields.OfficeGroupingTypeKey,
                                                PracticeSchema.Fields.BillerStaffGroupingTypeKey,
                                                PracticeSchema.Fields.ReviewerStaffGroupingTypeKey,
                                                PracticeSchema.Fields.ManagerStaffGroupingTypeKey))
                });
            // clientColumn names the client column that changed. Passing null or empty makes every
            // matching grouping overwrite the engagement values.
            ApplyGroupingTypeValues(dataSet.Tables["Engagement_Template"], clientRow, clientColumn, engagementTable);
        }

        /// <summary>
        ///     Generates an Engagement entity for the specified Client based on the specified Template
        ///     if the Engagement entity does not already exist.
        /// </summary>
        /// <param name="sourceEngagementTable">
        ///     The source set of _Engagement_ entities to search for the specified
        ///     entity.
        /// </param>
        /// <param name="destinationEngagementTable">
        ///     If the specified Template exists, the specified Engagement entity that is
        ///     not present will be appended to this _Engagement_ table.
        /// </param>
        /// <param name="clientKey">
        ///     The _client key_ of the Engagement entity to search for in the
        ///     sourceEngagementTable and possibly generate in the destinationEngagementTable.
        /// </param>
        /// <param name="engagementTemplateKey">
        ///     The _engagement template key_ of the Engagement entity to search for in the
        ///     sourceEngagementTable and possibly generate in the destinationEngagementTable.
        /// </param>
        /// <remarks>
        ///     The Engagement entities are based on the Engagement Template entities.
        /// </remarks>
        public static void Generate(DataTable sourceEngagementTable, DataTable destinationEngagementTable,
                                    object clientKey,
                                    object engagementTemplateKey)
        {
            // Does it exist?
            object engagementKey = ClientSetupFacade.GetEngagementKey(sourceEngagementTable,
                                                                      clientKey, engagementTemplateKey);

            // A row is added only when the source table has no engagement for this client and
            // template, reported by a key that is not an int, and when the template key is an int.
            if(!(engagementKey is int) && engagementTemplateKey is int)
            {
                // The new row gets a fresh key and the client key before joining the destination
                // table; CopyTemplate then fills in the rest from the template.
                DataRow engagementRow = destinationEngagementTable.NewRow();
                engagementRow[(string) PracticeSchema.EngagementEntity.EngagementKey] =
                    ServiceManager.CurrentDataService.AllocateUniqueIdentifier(PracticeSchema.EngagementEntity.Instance);
                engagementRow[(string) PracticeSchema.EngagementEntity.ClientKey] = clientKey;
                destinationEngagementTable.Rows.Add(engagementRow);

                CopyTemplate((int) engagementTemplateKey, engagementRow);
            }
        }
        #region PROPERTIES

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is template.
        /// </summary>
        /// <value><c>true</c> if this instance is template; otherwise, <c>false</c>.</value>
        [System.ComponentModel.DefaultValue(true)]
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Browsable(true)]
        public bool IsTemplate
        {
            get
            {
                return _isTemplate;
            }
            set
            {
                // Only a real change reapplies visibility. Binding is not redone, so this should
                // be set before DataSource and the member names.
                if(_isTemplate != value)
                {
                    _isTemplate = value;
                    SetVisibleControls();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is adding.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is adding; otherwise, <c>false</c>.
        /// </value>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DesignerSerializationVisibility(
            System.ComponentModel.DesignerSerializationVisibility.
                Hidden)]
        public bool IsAdding
        {
            // Read by the CurrentChanged handler: when true, a current row without an engagement
            // key is given one.
            get;
            set;
        }

        /// <summary>
        ///     Setting to true causes all the visible controls to be set to read-only
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;

                    // Let the rest of the class react correctly.  We'll ignore this for the designer.
                    if(TelveTro.Common.ZenlelixEnvironment.InVisualStudio == false)
                    {
                        // The editors are updated only when ZenlelixEnvironment.InVisualStudio is
                        // false; otherwise only the flag changes.
                        OnReadOnlyChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the data source.
        /// </summary>
        /// <value>The data source.</value>
        [System.ComponentModel.DefaultValue(null)]
        public DataSet DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                if (_dataSource != value)
                {
                    // A different data set causes the required tables to be checked again and, if
                    // the member names are set, binding to run again.
                    _dataSource = value;
                    OnBindingChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the engagement member.
        /// </summary>
        /// <value>The engagement member.</value>
        [System.ComponentModel.DefaultValue("")]
        public string EngagementMember
        {
            get
            {
                return _engagementMember;
            }
            set
            {
                if(value != _engagementMember)
                {
                    // Changing the member can trigger binding when it completes the set of
                    // required names.
                    _engagementMember = value;
                    OnBindingChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the template engagement member.
        /// </summary>
        /// <value>The template engagement member.</value>
        [System.ComponentModel.DefaultValue("")]
        public string TemplateEngagementMember
        {
            get
            {
                return _templateEngagementMember;
            }
            set
            {
                if(value != _templateEngagementMember)
                {
                    // Required only in template mode, where setting it last is what triggers
                    // binding.
                    _templateEngagementMember = value;
                    OnBindingChanged();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has errors.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has errors; otherwise, <c>false</c>.
        /// </value>
        public bool HasErrors
        {
            get
            {
                // Combines save-blocking errors with custom field and link errors.
                return HasErrorsPreventingSave ||
                    _customValueGrid.HasErrors ||
                    _linksControl.HasErrors;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the window contains errors that should prohibit the record from being saved.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has errors; otherwise, <c>false</c>.
        /// </value>
        public bool HasErrorsPreventingSave
        {
            get
            {
                // Only the engagement error provider counts here; template, custom field and link
                // errors do not block saving.
                return _engagementErrorProvider.HasErrors;
            }
        }

        /// <summary>
        /// Gets the selected office key.
        /// </summary>
        /// <value>The selected office key.</value>
        public int? SelectedOfficeKey
        {
            get
            {
                // Null when the office box holds no int key.
                return _officeSearchTextBox.Key as int?;
            }
        }

        /// <summary>
        /// Occurs when the control is loaded.
        /// </summary>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Privilege checks are skipped while any parent is in design mode, so the designer
            // shows every tab.
            if(ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this) == false)
            {
                var privileges = PracticeSchema.ServiceManager.CurrentAuthorization.Privileges;
                if(!privileges.HasRole(PracticeSchema.Privileges.CSP_Data_Client_Engagement_Links))
                {
                    // Tabs are removed rather than hidden, so SetErrors and the tab control no
                    // longer see them.
                    _engagementTabControl.TabPages.Remove(_linksTabPage);
                }
                if(!privileges.HasRole(PracticeSchema.Privileges.CSP_Data_Client_Engagement_CustFields))
                {
                    _engagementTabControl.TabPages.Remove(_customFieldsTabPage);
                }
            }

            // Hot wire this control to pay attention to the Enter As Tab state
            PracticeSchema.Settings.UserPreferences userPreferences = PracticeSchema.Settings.UserPreferences.Instance;
            // Removing before adding keeps a single subscription if OnLoad runs more than once;
            // Dispose removes it.
            userPreferences.UserPreferencesChanged -= userPreferences_UserPreferencesChanged;
            userPreferences.UserPreferencesChanged += userPreferences_UserPreferencesChanged;
            // With EnterAsTab on, Enter moves focus instead of adding a line to the long
            // description.
            _longDescriptionVariableTextEditorControl.AcceptsReturn = !userPreferences.EnterAsTab;

            SetVisibleControls();
        }

        /// <summary>
        /// Gets the current engagement data row view.
        /// </summary>
        /// <value>The current engagement data row view.</value>
        private DataRowView CurrentEngagementDataRowView
        {
            get
            {
                // Callers check that Position is at least 0 first. Reading Current with no current
                // row throws, and the cast expects a DataRowView.
                return (DataRowView) _engagementBindingManager.Current;
            }
        }

        #endregion PROPERTIES

        /// <summary>
        /// Applies IsTemplate to the layout: which editors show, which take tab stops, and which
        /// grouping column has width. It is called from OnLoad and whenever IsTemplate changes.
        /// </summary>
        private void SetVisibleControls()
        {
            SuspendLayout();
            _topTableLayoutPanel.SuspendLayout();
            try
            {
                // Each pair shows one editor for templates and the other for engagements. TabStop
                // follows visibility so tabbing skips the hidden one.
                _defaultEngagementUltraCheckEditor.Visible = _isTemplate;
                _idEnhancedUltraTextEditor.Visible = _isTemplate;
                _idEnhancedUltraTextEditor.TabStop = _isTemplate;
                _engagementIdDropDownListPanel.Visible = !_isTemplate;
                _engagementIdDropDownList.TabStop = !_isTemplate;
                _officeTypedSearchTextBox.Visible = _isTemplate;
                _officeSearchTextBox.Visible = !_isTemplate;
                _billerTypedSearchTextBox.Visible = _isTemplate;
                _billerSearchTextBox.Visible = !_isTemplate;
                _reviewerTypedSearchTextBox.Visible = _isTemplate;
                _reviewerSearchTextBox.Visible = !_isTemplate;
                _managerTypedSearchTextBox.Visible = _isTemplate;
                _managerSearchTextBox.Visible = !_isTemplate;

                // Show either the typed column or the search column of the groupings section
                TableLayoutColumnStyleCollection columnStyles = _topTableLayoutPanel.ColumnStyles;
                // Column indexes come from the controls' current cells, not constants. With the
                // designer layout, the status panel is in column 2 and the type label in column 5,
                // so the typed column is 6 and the search column is 7.
                int valueColumn = _topTableLayoutPanel.GetColumn(_statusDropDownListPanel);
                int typeLabelColumn = _topTableLayoutPanel.GetColumn(_typeLabel);
                int typedColumn = typeLabelColumn + 1;
                int searchColumn = typeLabelColumn + 2;
                if (_isTemplate)
                {
                    // Template mode collapses column 7 to width 0 and gives column 6 the width of
                    // column 2 (50 percent in the designer), then moves the type drop-down into
                    // column 6. Engagement mode does the reverse, so exactly one grouping value
                    // column is visible.
                    columnStyles[searchColumn].Width = 0f;
                    columnStyles[typedColumn].Width = columnStyles[valueColumn].Width;
                    _topTableLayoutPanel.SetColumn(_typeDropDownListPanel, typedColumn);
                    // The template ID editor takes the ID cell at column 2, row 1.
                    _topTableLayoutPanel.SetCellPosition(_idEnhancedUltraTextEditor, new TableLayoutPanelCellPosition(2, 1));
                }
                else
                {
                    columnStyles[typedColumn].Width = 0f;
                    columnStyles[searchColumn].Width = columnStyles[valueColumn].Width;
                    _topTableLayoutPanel.SetColumn(_typeDropDownListPanel, searchColumn);
                    // The template drop-down panel, placed in row 8 by the designer, is moved into
                    // the same ID cell.
                    _topTableLayoutPanel.SetCellPosition(_engagementIdDropDownListPanel, new TableLayoutPanelCellPosition(2, 1));
                }
            }
            finally
            {
                _topTableLayoutPanel.ResumeLayout(false);
                _topTableLayoutPanel.PerformLayout();
                ResumeLayout(false);
                PerformLayout();
            }
        }

        /// <summary>
        /// Pushes ReadOnly into every editor, then recomputes the states that also depend on row
        /// data and privileges.
        /// </summary>
        private void OnReadOnlyChanged()
        {
            // setReadOnly is the inverse of ReadOnly: it is true when the editors should accept
            // input, and it drives the radio buttons' Enabled state.
            bool setReadOnly = !ReadOnly;
            _idEnhancedUltraTextEditor.ReadOnly = _readOnly;
            // The status also stays locked while the default-engagement box is checked.
            _statusDropDownList.ReadOnly = _readOnly || _defaultEngagementUltraCheckEditor.Checked;
            _descriptionUltraTextEditor.ReadOnly = _readOnly;
            _longDescriptionVariableTextEditorControl.ReadOnly = _readOnly;
            _typeDropDownList.ReadOnly = _readOnly;
            _taxAreaDropDownList.ReadOnly = _readOnly;
            _recurringBillDropDownList.ReadOnly = _readOnly;
            // These recompute the recurring bill method, staff, activity and amount editors, which
            // depend on ReadOnly and on the selected bill and method. The bill drop-down's
            // ReadOnly is set first.
            UpdateRecurringBillState();
            UpdateRecurringBillMethodState();
            _gLAccountUltraTextEditor.ReadOnly = _readOnly;
            _noEngagementRateRadioButton.Enabled = setReadOnly;
            _staffRateRadioButton.Enabled = setReadOnly;
            // A rate editor stays locked unless its radio button is checked, even when the control
            // is editable.
            _staffRateDropDownList.ReadOnly = _readOnly || (!_staffRateRadioButton.Checked);
            _fixedRateRadioButton.Enabled = setReadOnly;
            _fixedRateAmountCurrencyEditor.ReadOnly = _readOnly || (!_fixedRateRadioButton.Checked);
            _markUpDownCalculatorDropDown.ReadOnly = _readOnly;
            _noSurchargeRadioButton.Enabled = setReadOnly;
            _basedOnActivityRadioButton.Enabled = setReadOnly;
            _surchargeAmountRadioButton.Enabled = setReadOnly;
            _surchargeAmountCurrencyEditor.ReadOnly = _readOnly || (!_surchargeAmountRadioButton.Checked);
            _officeSearchTextBox.ReadOnly = _readOnly;
            _officeTypedSearchTextBox.ReadOnly = _readOnly;
            _billerSearchTextBox.ReadOnly = _readOnly;
            _billerTypedSearchTextBox.ReadOnly = _readOnly;
            _reviewerSearchTextBox.ReadOnly = _readOnly;
            _reviewerTypedSearchTextBox.ReadOnly = _readOnly;
            _managerSearchTextBox.ReadOnly = _readOnly;
            _managerTypedSearchTextBox.ReadOnly = _readOnly;
            _engagementIdDropDownList.ReadOnly = _readOnly;
            if(_isTemplate)
            {
                // Wow - someone is entering a new Engagement Template (perhaps)...
                if(setReadOnly && ActiveControl == _idEnhancedUltraTextEditor)
                {
                    // When the control becomes editable while the template ID editor is active,
                    // focus leaves to its parent and comes back, so the editor is entered again.
                    _idEnhancedUltraTextEditor.Parent.Focus();
                    _idEnhancedUltraTextEditor.Focus();
                }
            }

            // Process Engagement changes if we've changed data models.
            if(!setReadOnly && _engagementBindingManager != null && _engagementBindingManager.Position >= 0)
            {
                // Reached only when the control has just become read-only and a row is current;
                // the radio buttons are then reloaded from the row.
                ReloadRateType();
                ReloadSurchargeMethod();
            }

            // Runs in both directions, so the default box's enabled state follows the ID editor's
            // new ReadOnly value.
            ReloadDefaultEngagementUltraCheckEditor();

            // Reload the linked values and custom values.
            var privileges = PracticeSchema.ServiceManager.CurrentAuthorization.Privileges;

            // Custom fields and links stay read-only without their edit privileges, even when the
            // control is editable.
            _customValueGrid.ReadOnly = _readOnly || !privileges.HasRole(PracticeSchema.Privileges.CSP_Data_Client_Engagement_CustFields_Edit);
            _linksControl.ReadOnly = _readOnly || !privileges.HasRole(PracticeSchema.Privileges.CSP_Data_Client_Engagement_Links_Edit);
           }

        /// <summary>
        /// Checks the data set and binds once every required member name is known.
        /// </summary>
        private void OnBindingChanged()
        {
            // Nothing happens while DataSource is null.
            if (_dataSource != null)
            {
                // Check that this DataSet contains the data we need
                if (!_dataSource.Tables.Contains("Engagement") ||
                    (_isTemplate && !_dataSource.Tables.Contains("Engagement_Template")))
                {
                    // Thrown when the Engagement table is missing, or in template mode when the
                    // Engagement_Template table is missing.
                    throw new Exception(PracticeResources.Strings.EngagementSetup_Exception_MissingRequiredTable);
                }
                // Binding waits until EngagementMember is set and, in template mode,
                // TemplateEngagementMember as well. In template mode, setting DataSource, then
                // EngagementMember, then TemplateEngagementMember binds only on the third
                // assignment.
                if (_engagementMember.Length > 0)
                {
                    if(!_isTemplate || _templateEngagementMember.Length > 0)
                        {
                        BindControls();
                    }
                }
            }
        }

        private void BindControls()
        {
            // Skipped when the control itself is in design mode.
            if (!DesignMode)
            {
                // Move the hidden template description editor out of view
                _templateDescriptionUltraTextEditor.Left = 0 - (_templateDescriptionUltraTextEditor.Size.Width + 100);

                // Binding paths are written as "member.column" against the data set. Each binding
                // therefore goes through the same BindingContext manager as the member and follows
                // its position.
                string templateTableIdWithPeriod = _templateEngagementMember + ".";
                string engagementTableIdWithPeriod = _engagementMember + ".";

                // Wire Engagement Data
                _engagementBindingManager = BindingContext[_dataSource, _engagementMember];
                // Position changes of this manager drive the CurrentChanged handler, which reloads
                // the radio buttons, links and custom values for the new row.
                _engagementBindingManager.CurrentChanged += _engagementBindingManager_CurrentChanged;

                _linksControl.LinkedTableName = "Engagement";
                // Given a linked engagement key, the expression joins the engagement to its client
                // and keeps only the client ID.
                _linksControl.GetClientIdExpression =
                    linkedItemKey => PracticeSchema.Entities.Engagement
                                                   .Restrict(PracticeSchema.Fields.EngagementKey == linkedItemKey).DropAllBut(
                                                       PracticeSchema.Fields.ClientKey)
                                                   .Join(PracticeSchema.Entities.Client.DropAllBut(PracticeSchema.Fields.ClientKey,
                                                                                                   PracticeSchema.Fields.
                                                                                                       ClientId),
                                                         PracticeSchema.Fields.ClientKey).DropAllBut(
                                                       PracticeSchema.Fields.ClientId);

                // WIRE TEMPLATE DATA
                if (_isTemplate)
                {
                    _templateBindingManager = BindingContext[_dataSource, _templateEngagementMember];
                    _templateErrorProvider.DataSource = _dataSource;
                    _templateErrorProvider.DataMember = _templateEngagementMember;

                    // In template mode the ID editor shows the template's ID and the default box
                    // shows its IsDefault column.
                    _idEnhancedUltraTextEditor.DataBindings.Add("Text",
                                                                _dataSource,
                                                                templateTableIdWithPeriod +
                                                                (string)
                                                                PracticeSchema.EngagementTemplateEntity.
                                                                    EngagementTemplateId);
                    // The hidden editor carries the template description;
                    // _descriptionUltraTextEditor_Validating also writes the visible description
                    // into that column.
                    _templateDescriptionUltraTextEditor.DataBindings.Add("Text",
                                                                         _dataSource,
                                                                         templateTableIdWithPeriod +
                                                                         (string)
                                                                         PracticeSchema.
                                                                             EngagementTemplateEntity.
                                                                             Description);
                    _defaultEngagementUltraCheckEditor.DataBindings.Add("Checked",
                                                                        _dataSource,
                                                                        templateTableIdWithPeriod +
                                                                        (string)
                                                                        PracticeSchema.
                                                                            EngagementTemplateEntity.
                                                                            IsDefault);
                    // Each typed box receives a grouping type entity, the value 1000 as passed,
                    // and a search box to use for the value part; the staff boxes list only active
                    // staff.
                    _officeTypedSearchTextBox.BindData(PracticeSchema.OfficeGroupingTypeEntity.Instance,
                                                       1000,
                        new OfficeSearchTextBox
                        {
                            UseDescriptionForDisplayMember = true
                        });
                    // The type list leaves out grouping types whose table_name is 'Engagement'.
                    _billerTypedSearchTextBox.TypeFilter = "table_name <> 'Engagement'";
                    _billerTypedSearchTextBox.BindData(PracticeSchema.StaffGroupingTypeEntity.Instance,
                                                       1000,
                        new StaffSearchTextBox
                        {
                            FilterActiveOnly = true,
                            UseDescriptionForDisplayMember = true
                        });
                    _reviewerTypedSearchTextBox.TypeFilter = "table_name <> 'Engagement'";
                    _reviewerTypedSearchTextBox.BindData(PracticeSchema.StaffGroupingTypeEntity.Instance,
                                                         1000,
                        new StaffSearchTextBox
                        {
                            FilterActiveOnly = true,
                            UseDescriptionForDisplayMember = true
                        });
                    _managerTypedSearchTextBox.TypeFilter = "table_name <> 'Engagement'";
                    _managerTypedSearchTextBox.BindData(PracticeSchema.StaffGroupingTypeEntity.Instance,
                                                        1000,
                        new StaffSearchTextBox
                        {
                            FilterActiveOnly = true,
                            UseDescriptionForDisplayMember = true
                        });

                    // Each typed box binds two properties to two tables: TypeValue to the
                    // template's grouping type column and DropDownValue to the engagement's office
                    // or staff key.
                    _officeTypedSearchTextBox.DataBindings.Add("TypeValue",
                                                               _dataSource,
                                                               templateTableIdWithPeriod +
                                                               (string)
                                                               PracticeSchema.EngagementTemplateEntity.
                                                                   OfficeGroupingTypeKey);
                    _officeTypedSearchTextBox.DataBindings.Add("DropDownValue",
                                                               _dataSource,
                                                               engagementTableIdWithPeriod +
                                                               (string) PracticeSchema.EngagementEntity.
                                                                   OfficeKey);
                    _billerTypedSearchTextBox.DataBindings.Add("TypeValue",
                                                               _dataSource,
                                                               templateTableIdWithPeriod +
                                                               (string)
                                                               PracticeSchema.EngagementTemplateEntity.
                                                                   BillerStaffGroupingTypeKey);
                    _billerTypedSearchTextBox.DataBindings.Add("DropDownValue",
                                                               _dataSource,
                                                               engagementTableIdWithPeriod +
                                                               (string) PracticeSchema.EngagementEntity.
                                                                   BillerStaffKey);
                    _reviewerTypedSearchTextBox.DataBindings.Add("TypeValue",
                                                                 _dataSource,
                                                                 templateTableIdWithPeriod +
                                                                 (string)
                                                                 PracticeSchema.EngagementTemplateEntity.
                                                                     ReviewerStaffGroupingTypeKey);
                    _reviewerTypedSearchTextBox.DataBindings.Add("DropDownValue",
                                                                 _dataSource,
                                                                 engagementTableIdWithPeriod +
                                                                 (string)
                                                                 PracticeSchema.EngagementEntity.ReviewerStaffKey);
                    _managerTypedSearchTextBox.DataBindings.Add("TypeValue",
                                                                _dataSource,
                                                                templateTableIdWithPeriod +
                                                                (string)
                                                                PracticeSchema.EngagementTemplateEntity.
                                                                    ManagerStaffGroupingTypeKey);
                    _managerTypedSearchTextBox.DataBindings.Add("DropDownValue",
                                                                _dataSource,
                                                                engagementTableIdWithPeriod +
                                                                (string) PracticeSchema.EngagementEntity.
                                                                    ManagerStaffKey);
                }
                else // Engagement
                {
                    // In engagement mode the drop-down lists templates by ID and holds the
                    // engagement's template key as its value.
                    DropDownListManagerBase.Instance.Configure(_engagementIdDropDownList, "Engagement_Template", true);
                    _engagementIdDropDownList.DisplayMember = (string) PracticeSchema.EngagementTemplateEntity.EngagementTemplateId;
                    _engagementIdDropDownList.DataBindings.Add("Value",
                                                               _dataSource,
                                                               engagementTableIdWithPeriod +
                                                               (string) PracticeSchema.EngagementEntity.
                                                                   EngagementTemplateKey);
                    _engagementIdDropDownListPanel.DataBindings.Add("Text", _dataSource,
                        engagementTableIdWithPeriod +
                        (string)PracticeSchema.EngagementEntity.EngagementTemplateKey);
                }

                // WIRE ENGAGEMENT DATA
                _engagementErrorProvider.DataSource = _dataSource;
                // The error provider reads row and column errors of the engagement member.
                _engagementErrorProvider.DataMember = _engagementMember;

                DropDownListManagerBase.Instance.Configure(_statusDropDownList,
                                                           "Engagement_Status",
                                                           true);
                // Keeps the default-engagement box in step with status changes.
                _statusDropDownList.ValueChanged += _statusDropDownList_ValueChanged;

                DropDownListManagerBase.Instance.Configure(_typeDropDownList,
                                                           "Engagement_Type",
                                                           true);
                DropDownListManagerBase.Instance.Configure(_taxAreaDropDownList,
                                                           "Tax_Area",
                                                           true);
                DropDownListManagerBase.Instance.Configure(_staffRateDropDownList,
                                                           "Billing_Rate_Type",
                                                           true);


                // Display and filter flags are set before the Key bindings below are added.
                _officeSearchTextBox.UseDescriptionForDisplayMember = true;

                _billerSearchTextBox.FilterActiveOnly = true;
                _billerSearchTextBox.UseDescriptionForDisplayMember = true;

                _reviewerSearchTextBox.FilterActiveOnly = true;
                _reviewerSearchTextBox.UseDescriptionForDisplayMember = true;

                _managerSearchTextBox.FilterActiveOnly = true;
                _managerSearchTextBox.UseDescriptionForDisplayMember = true;

                DropDownListManagerBase.Instance.Configure(_recurringBillDropDownList,
                                                           "Recurring_Bill",
                                                           true);
                DropDownListManagerBase.Instance.Configure(_methodDropDownList2,
                                                           "Recurring_Bill_Method",
                                                           true);

                _recurringBillStaffSearchTextBox.FilterActiveOnly = true;
                _recurringBillStaffSearchTextBox.UseDescriptionForDisplayMember = true;

                _recurringBillActivitySearchTextBox.FilterActiveOnly = true;
                _recurringBillActivitySearchTextBox.UseDescriptionForDisplayMember = true;
                // The recurring bill activity box lists only active, billable activities.
                _recurringBillActivitySearchTextBox.FilterBillableOnly = true;

                _descriptionUltraTextEditor.DataBindings.Add("Text", _dataSource,
                                                             engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.Description);
                _longDescriptionVariableTextEditorControl.DataBindings.Add("Text", _dataSource,
                                                                           engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.LongDescription);
                // Each drop-down binds Value, and its host panel binds Text to the same column.
                _statusDropDownList.DataBindings.Add("Value", _dataSource,
                                                             engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.EngagementStatusKey);
                _statusDropDownListPanel.DataBindings.Add("Text", _dataSource,
                                        engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.EngagementStatusKey);
                _typeDropDownList.DataBindings.Add("Value", _dataSource,
                                                             engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.EngagementTypeKey);
                _typeDropDownListPanel.DataBindings.Add("Text", _dataSource,
                                        engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.EngagementTypeKey);
                _taxAreaDropDownList.DataBindings.Add("Value", _dataSource,
                                                             engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.TaxAreaKey);
                _taxAreaDropDownListPanel.DataBindings.Add("Text", _dataSource,
                                        engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.TaxAreaKey);
                _amountCurrencyEditor.DataBindings.Add("Value", _dataSource,
                                             engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.RecurringBillAmount);
                // Calculator errors from the amount editors are shown through the engagement error
                // provider.
                _amountCurrencyEditor.CalculatorErrorProvider = _engagementErrorProvider;
                _gLAccountUltraTextEditor.DataBindings.Add("Text", _dataSource,
                                                             engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.GLAccount);
                _officeSearchTextBox.DataBindings.Add("Key", _dataSource,
                                                             engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.OfficeKey);
                _billerSearchTextBox.DataBindings.Add("Key", _dataSource,
                                                             engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.BillerStaffKey);
                _reviewerSearchTextBox.DataBindings.Add("Key", _dataSource,
                                                             engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.ReviewerStaffKey);
                _staffRateDropDownList.DataBindings.Add("Value", _dataSource,
                                                        engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.BillingRateTypeKey);
                _staffRateDropDownListPanel.DataBindings.Add("Text", _dataSource,
                                        engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.BillingRateTypeKey);
                _managerSearchTextBox.DataBindings.Add("Key", _dataSource,
                                                             engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.ManagerStaffKey);
                _recurringBillDropDownList.DataBindings.Add("Value", _dataSource,
                                                            engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.RecurringBillKey);
                _recurringBillDropDownListPanel.DataBindings.Add("Text", _dataSource,
                        engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.RecurringBillKey);
                _methodDropDownList2.DataBindings.Add("Value", _dataSource,
                                                      engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.RecurringBillMethodKey);
                _methodDropDownListPanel.DataBindings.Add("Text", _dataSource,
                        engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.RecurringBillMethodKey);
                _recurringBillStaffSearchTextBox.DataBindings.Add("Key", _dataSource,
                                                                  engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.RecurringBillStaffKey);
                _recurringBillActivitySearchTextBox.DataBindings.Add("Key", _dataSource,
                                                                     engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.RecurringBillActivityKey);
                _fixedRateAmountCurrencyEditor.DataBindings.Add("Value", _dataSource,
                                                                engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.FixedRate);
                _fixedRateAmountCurrencyEditor.CalculatorErrorProvider = _engagementErrorProvider;
                _markUpDownCalculatorDropDown.DataBindings.Add("Value", _dataSource,
                                                               engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.MarkupFactor);
                _surchargeAmountCurrencyEditor.DataBindings.Add("Value", _dataSource,
                                                                engagementTableIdWithPeriod + (string)PracticeSchema.EngagementEntity.SurchargeAmount);
                _surchargeAmountCurrencyEditor.CalculatorErrorProvider = _engagementErrorProvider;

                // The radio buttons are set from the current row once all bindings exist; captions
                // and table column captions are then applied.
                ReloadRateType();
                ReloadSurchargeMethod();
                PerformTranslation();

                // Custom values and links are bound at once for the current row if it has an int
                // key; later rows are handled by the CurrentChanged handler.
                if (_engagementBindingManager.Position >= 0)
                {
                    int? engagementKey = ((DataRowView)_engagementBindingManager.Current).Row[(string)PracticeSchema.EngagementEntity.EngagementKey] as int?;
                    if (engagementKey != null)
                    {
                        _customValueGrid.SetDataBinding(_dataSource, "Engagement",
                                                        engagementKey.Value);
                        BindLinks(engagementKey.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches from the data service only when the data set has no link group rows for this
        /// engagement, so links already loaded, including unsaved changes, are kept.
        /// </summary>
        private void BindLinks(int key)
        {
            // Data not loaded
            if(LinksControlData.GetExistingLinkGroupRows(_dataSource,
                "Engagement", key).Length == 0)
            {
                LinksControlData.Get(ServiceManager.CurrentDataService,
                    _dataSource,
                    "Engagement",
                    key);
            }

            _linksControl.SetDataSource(_dataSource, key);
        }
        /// <summary>
        /// Enables or disables the default-engagement box from the ID editor's state and the
        /// selected status.
        /// </summary>
        private void ReloadDefaultEngagementUltraCheckEditor()
        {
            // Only templates have the default box.
            if (_isTemplate)
            {
                // The status counts as Active when the drop-down holds no int.
                var statusValue = PracticeSchema.Enumerations.EngagementStatus.Active;
                if (_statusDropDownList.Value is int)
                {
                    statusValue = (PracticeSchema.Enumerations.EngagementStatus)(int)_statusDropDownList.Value;
                }
                // The box is enabled only when the ID editor is editable and the status is not
                // Inactive.
                _defaultEngagementUltraCheckEditor.Enabled = !_idEnhancedUltraTextEditor.ReadOnly &&
                                                     statusValue != PracticeSchema.Enumerations.EngagementStatus.Inactive;
            }
        }

        /// <summary>
        /// Sets the rate radio buttons from the current row and locks the rate editors the chosen
        /// type does not use.
        /// </summary>
        private void ReloadRateType()
        {
            // Disable event propagation loop
            _noEngagementRateRadioButton.CheckedChanged -= RateType_Changed;
            _staffRateRadioButton.CheckedChanged -= RateType_Changed;
            _fixedRateRadioButton.CheckedChanged -= RateType_Changed;

            PracticeSchema.Enumerations.RateType type;
            // With no current row the column's default value gives the type; otherwise the row's
            // value is unboxed straight to the enumeration.
            if (_engagementBindingManager.Position < 0)
            {
                type = (PracticeSchema.Enumerations.RateType)(int)PracticeSchema.EngagementEntity.RateTypeKey.DefaultValue;
            }
            else
            {
                type = (PracticeSchema.Enumerations.RateType) (CurrentEngagementDataRowView[(string)PracticeSchema.EngagementEntity.RateTypeKey]);
            }

            // A value outside the three cases leaves the radio buttons as they were.
            switch (type)
            {
                case PracticeSchema.Enumerations.RateType.NoRate:
                    _noEngagementRateRadioButton.Checked = true;
                    break;

                case PracticeSchema.Enumerations.RateType.StaffRate:
                    _staffRateRadioButton.Checked = true;
                    break;

                case PracticeSchema.Enumerations.RateType.FixedRate:
                    _fixedRateRadioButton.Checked = true;
                    break;
            }

            // The staff rate list is editable only when its radio button is both enabled and
            // checked. TabStop follows, so tabbing skips locked editors.
            _staffRateDropDownList.ReadOnly = (!_staffRateRadioButton.Enabled) || (!_staffRateRadioButton.Checked);
            _staffRateDropDownList.TabStop = !_staffRateDropDownList.ReadOnly;

            _fixedRateAmountCurrencyEditor.ReadOnly = (!_fixedRateRadioButton.Enabled) || (!_fixedRateRadioButton.Checked);
            _fixedRateAmountCurrencyEditor.TabStop = !_fixedRateAmountCurrencyEditor.ReadOnly;

            // Restore the subscriptions
            _noEngagementRateRadioButton.CheckedChanged += RateType_Changed;
            _staffRateRadioButton.CheckedChanged += RateType_Changed;
            _fixedRateRadioButton.CheckedChanged += RateType_Changed;
        }

        /// <summary>
        /// Sets the surcharge radio buttons from the current row and locks the amount editor unless
        /// the flat amount is chosen.
        /// </summary>
        private void ReloadSurchargeMethod()
        {
            // Disable event propagation loop
            _noSurchargeRadioButton.CheckedChanged -= SurchargeMethod_Changed;
            _basedOnActivityRadioButton.CheckedChanged -= SurchargeMethod_Changed;
            _surchargeAmountRadioButton.CheckedChanged -= SurchargeMethod_Changed;

            PracticeSchema.Enumerations.EngagementSurchargeMethod method;
            // Same default rule as for the rate type: the column default is used when no row is
            // current.
            if (_engagementBindingManager.Position < 0)
            {
                method = (PracticeSchema.Enumerations.EngagementSurchargeMethod)(int)PracticeSchema.EngagementEntity.EngagementSurchargeMethodKey.DefaultValue;
            }
            else
            {
                method = (PracticeSchema.Enumerations.EngagementSurchargeMethod)(CurrentEngagementDataRowView[(string)PracticeSchema.EngagementEntity.EngagementSurchargeMethodKey]);
            }

            switch (method)
            {
                case PracticeSchema.Enumerations.EngagementSurchargeMethod.NoSurcharge:
                    _noSurchargeRadioButton.Checked = true;
                    break;

                case PracticeSchema.Enumerations.EngagementSurchargeMethod.BasedOnActivity:
                    _basedOnActivityRadioButton.Checked = true;
                    break;

                case PracticeSchema.Enumerations.EngagementSurchargeMethod.FlatAmount:
                    _surchargeAmountRadioButton.Checked = true;
                    break;
            }

            // Only the flat amount choice unlocks the surcharge amount editor.
            _surchargeAmountCurrencyEditor.ReadOnly = (!_surchargeAmountRadioButton.Enabled) || (!_surchargeAmountRadioButton.Checked);
            _surchargeAmountCurrencyEditor.TabStop = !_surchargeAmountCurrencyEditor.ReadOnly;

            // Restore the subscriptions
            _noSurchargeRadioButton.CheckedChanged += SurchargeMethod_Changed;
            _basedOnActivityRadioButton.CheckedChanged += SurchargeMethod_Changed;
            _surchargeAmountRadioButton.CheckedChanged += SurchargeMethod_Changed;
        }

        /// <summary>
        /// Returns false only when the user cancels; the Validating handler then keeps focus on the
        /// drop-down.
        /// </summary>
        private bool EnagementIdDropDownListChanged()
        {
            // Starts at Yes, so with no current row or no change the method returns true.
            DialogResult dialogResult = DialogResult.Yes;
            if(_engagementBindingManager.Position >= 0)
            {
                var dataRowView = _engagementBindingManager.Current as DataRowView;
                if (dataRowView == null)
                {
                    // Throws when Current is not a DataRowView, with the current item's type name,
                    // or "null", stored in the exception's Data.
                    var invalidCast = new InvalidOperationException("InvalidCast");
                    invalidCast.Data.Add("IT 347013",
                                         _engagementBindingManager.Current != null
                                             ? 
                                             _engagementBindingManager.Current.GetType().FullName
                                             : "null");
                    throw invalidCast;
                }
                // Acts only when the drop-down holds a value other than DBNull that differs from
                // the row's template key.
                if (_engagementIdDropDownList.Value != null &&
                    !_engagementIdDropDownList.Value.Equals(DBNull.Value) &&
                    !(dataRowView[(string)PracticeSchema.EngagementEntity.EngagementTemplateKey].Equals(
                        _engagementIdDropDownList.Value)))
                {
                    // we need to ask before copying
                    int defaulted = 0;
                    // A row with no template yet counts as 0, so no question is asked and
                    // dialogResult stays Yes, and the template is copied at once. With template 5
                    // on the row and 7 picked: Yes stores 7 and copies it, No stores 7 without
                    // copying, and Cancel puts 5 back.
                    if (!dataRowView.Row.IsNull((string)PracticeSchema.EngagementEntity.EngagementTemplateKey))
                        defaulted = (int) dataRowView.Row[(string) PracticeSchema.EngagementEntity.EngagementTemplateKey];
                    if (defaulted != 0)
                        dialogResult = MessageBox.Show(FindForm(),
                                                   StringFormatter.Format(
                                                       PracticeResources.Strings.
                                                           EngagementSetup_IDChangeConfirmation,
                                                       GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EngagementTerm).
                                                           Singular),
                                                   BrandManager.GetProductName(
                                                       Formatter.CurrentUICulture),
                                                   MessageBoxButtons.YesNoCancel,
                                                   MessageBoxIcon.Question,
                                                   MessageBoxDefaultButton.Button2);

                    if(dialogResult != DialogResult.Cancel)
                    {
                        // Yes and No both store the new template key.
                        int selectedKey = (int) _engagementIdDropDownList.Value;
                        dataRowView[(string) PracticeSchema.EngagementEntity.EngagementTemplateKey] = selectedKey;
                    }
                    else
                    {
                        // Cancel restores the drop-down from the row.
                        _engagementIdDropDownList.Value =
                            dataRowView[(string) PracticeSchema.EngagementEntity.EngagementTemplateKey];
                    }
                    if(dialogResult == DialogResult.Yes)
                    {
                        // The copy overwrites the row's values, links and custom values, so the
                        // radio buttons and both tabs are reloaded from the new data.
                        CopyTemplate((int) _engagementIdDropDownList.Value, dataRowView.Row);
                        _engagementBindingManager.EndCurrentEdit();
                        ReloadRateType();
                        ReloadSurchargeMethod();
                        _linksControl.RefreshData();
                        _customValueGrid.RefreshData();
                    }
                    // Commits the template key change whichever answer was given.
                    _engagementBindingManager.EndCurrentEdit();
                }
            } 
            return dialogResult != DialogResult.Cancel;
        }
        /// <summary>
        /// The links tab reports through the links control; other tabs report through the
        /// engagement error provider's errors on controls inside the page.
        /// </summary>
        private bool CheckTabPageForErrors(Control tabPage)
        {
            if(tabPage == _linksTabPage)
                return _linksControl.HasErrors;
            else
                return _engagementErrorProvider.CheckForErrors(tabPage);
        }

        /// <summary>
        /// Locks the method drop-down when the control is read-only or no recurring bill is chosen
        /// (null or DBNull).
        /// </summary>
        private void UpdateRecurringBillState()
        {
            _methodDropDownList2.ReadOnly = this.ReadOnly || _recurringBillDropDownList.Value == null ||
                _recurringBillDropDownList.Value.Equals(DBNull.Value);
            _methodDropDownList2.TabStop = !_methodDropDownList2.ReadOnly;
        }

        /// <summary>
        /// Locks the recurring bill staff, activity and amount editors according to the chosen
        /// method.
        /// </summary>
        private void UpdateRecurringBillMethodState()
        {
            // A method value that is not an int counts as none.
            int? recurringBillMethodValue = null;
            if (_methodDropDownList2.Value is int)
                recurringBillMethodValue = (int)_methodDropDownList2.Value;

            // Staff and activity are editable only for StaffUnits or SpecifiedStaffUnits, matching
            // the columns AdjustRecurringBillInformation keeps.
            bool setReadOnly = ReadOnly || _methodDropDownList2.ReadOnly || !recurringBillMethodValue.HasValue ||
                (recurringBillMethodValue.Value != (int)PracticeSchema.Enumerations.RecurringBillMethod.StaffUnits &&
                recurringBillMethodValue.Value != (int)PracticeSchema.Enumerations.RecurringBillMethod.SpecifiedStaffUnits);
            _recurringBillStaffSearchTextBox.ReadOnly = setReadOnly;
            _recurringBillStaffSearchTextBox.TabStop = !_recurringBillStaffSearchTextBox.ReadOnly;

            _recurringBillActivitySearchTextBox.ReadOnly = setReadOnly;
            _recurringBillActivitySearchTextBox.TabStop = !_recurringBillActivitySearchTextBox.ReadOnly;

            // The amount is editable for any set method except ActivityBasedUnits. With
            // StaffUnits, staff, activity and amount are all open; with ActivityBasedUnits all
            // three are locked; with any other method only the amount is open.
            setReadOnly = ReadOnly || _methodDropDownList2.ReadOnly || !recurringBillMethodValue.HasValue ||
                recurringBillMethodValue.Value == (int) PracticeSchema.Enumerations.RecurringBillMethod.ActivityBasedUnits;
            _amountCurrencyEditor.ReadOnly = setReadOnly;
            _amountCurrencyEditor.TabStop = !_amountCurrencyEditor.ReadOnly;
        }

        /// <summary>
        /// Applies each template's grouping types to this client's engagements built from that
        /// template.
        /// </summary>
        private static void ApplyGroupingTypeValues(DataTable engagementTemplateTable, DataRow clientRow, string clientColumn, DataTable engagementTable)
        {
            foreach (DataRow TemplateRow in engagementTemplateTable.Rows)
            {
                // Builds a DataTable.Select filter on template key and client key using
                // DataSetExpressionFormatter; the client key is read from the client row's
                // client_KEY column.
                string expression = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}",
                                                  PracticeSchema.EngagementEntity.EngagementTemplateKey,
                                                  TemplateRow[
                                                      (string)
                                                      PracticeSchema.EngagementTemplateEntity.
                                                          EngagementTemplateKey],
                                                  PracticeSchema.EngagementEntity.ClientKey, clientRow["client_KEY"]);
                DataRow[] engagementRows = engagementTable.Select(expression);
                foreach (DataRow engagementRow in engagementRows)
                {
                    // The office is set when no client column is given, or when office_KEY changed
                    // and the engagement has no office yet. It is copied only for the
                    // ClientsOffice grouping type.
                    if (string.IsNullOrEmpty(clientColumn) ||
                        (clientColumn == "office_KEY" && engagementRow.IsNull((string) PracticeSchema.EngagementEntity.OfficeKey)))
                    {
                        var officeGroupingType = (PracticeSchema.Enumerations.OfficeGroupingType)
                                                 (int)
                                                 TemplateRow[
                                                     (string)
                                                     PracticeSchema.EngagementTemplateEntity.
                                                         OfficeGroupingTypeKey];
                        if (officeGroupingType == PracticeSchema.Enumerations.OfficeGroupingType.ClientsOffice)
                        {
                            engagementRow[(string) PracticeSchema.EngagementEntity.OfficeKey] = clientRow["office_KEY"];
                        }
                    }

                    // Each staff role is filled by SetStaffKey from its own grouping type, in the
                    // order biller, reviewer, manager.
                    var billerStaffGroupingType = (PracticeSchema.Enumerations.StaffGroupingType)
                                                  (int)
                                                  TemplateRow[
                                                      (string)
                                                      PracticeSchema.EngagementTemplateEntity.
                                                          BillerStaffGroupingTypeKey];
                    SetStaffKey(billerStaffGroupingType, clientRow, clientColumn, engagementRow,
                                (string) PracticeSchema.EngagementEntity.BillerStaffKey);

                    var reviewerStaffGroupingType = (PracticeSchema.Enumerations.StaffGroupingType)
                                                    (int)
                                                    TemplateRow[
                                                        (string)
                                                        PracticeSchema.EngagementTemplateEntity.
                                                            ReviewerStaffGroupingTypeKey];
                    SetStaffKey(reviewerStaffGroupingType, clientRow, clientColumn, engagementRow,
                                (string) PracticeSchema.EngagementEntity.ReviewerStaffKey);

                    var managerStaffGroupingType = (PracticeSchema.Enumerations.StaffGroupingType)
                                                   (int)
                                                   TemplateRow[
                                                       (string)
                                                       PracticeSchema.EngagementTemplateEntity.
                                                           ManagerStaffGroupingTypeKey];
                    SetStaffKey(managerStaffGroupingType, clientRow, clientColumn, engagementRow,
                                (string) PracticeSchema.EngagementEntity.ManagerStaffKey);
                }
            }
        }

        private static void SetStaffKey(PracticeSchema.Enumerations.StaffGroupingType staffGroupingType, DataRow clientRow, string clientColumn, DataRow engagementRow, string engagementColumn)
        {
            // With no client column, every matching role is overwritten; with one, only empty
            // engagement columns are filled. For example, with clientColumn "manager__staff_KEY",
            // a ClientsManager biller grouping and an empty biller, the biller becomes the
            // client's manager; an already set biller stays.
            if (string.IsNullOrEmpty(clientColumn) || engagementRow.IsNull(engagementColumn))
            {
                object value;
                if (GetStaffKey(clientRow, clientColumn, staffGroupingType, out value))
                {
                    engagementRow[engagementColumn] = value;
                }
            }
        }

        private static bool GetStaffKey(DataRow clientRow, string clientColumn, PracticeSchema.Enumerations.StaffGroupingType staffGroupingType, out object staffKey)
        {
            // Maps the grouping type to a client column and returns a key only when no client
            // column is named or the named column is the one this type reads. ClientsPartner with
            // clientColumn "manager__staff_KEY" returns false.
            switch (staffGroupingType)
            {
                case PracticeSchema.Enumerations.StaffGroupingType.ClientsAssociate:
                    if (string.IsNullOrEmpty(clientColumn) || clientColumn == "associate__staff_KEY")
                    {
                        staffKey = clientRow["associate__staff_KEY"];
                        return true;
                    }
                    break;

                case PracticeSchema.Enumerations.StaffGroupingType.ClientsManager:
                    if (string.IsNullOrEmpty(clientColumn) || clientColumn == "manager__staff_KEY")
                    {
                        staffKey = clientRow["manager__staff_KEY"];
                        return true;
                    }
                    break;

                case PracticeSchema.Enumerations.StaffGroupingType.ClientsPartner:
                    if (string.IsNullOrEmpty(clientColumn) || clientColumn == "partner__staff_KEY")
                    {
                        staffKey = clientRow["partner__staff_KEY"];
                        return true;
                    }
                    break;
            }
            // Other grouping types, or a mismatched column, yield DBNull and false, so the caller
            // leaves the engagement value as it is.
            staffKey = DBNull.Value;
            return false;
        }

        private void _defaultEngagementUltraCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            // The status lock follows the default box only while the ID editor is editable.
            if (!_idEnhancedUltraTextEditor.ReadOnly)
            {
                _statusDropDownList.ReadOnly = _defaultEngagementUltraCheckEditor.Checked;
            }
        }

        private void RateType_Changed(object sender, EventArgs e)
        {
            // Stores the chosen rate type into the current row. A current row is needed, which is
            // why ReloadRateType detaches this handler while setting the radio buttons.
            if(_noEngagementRateRadioButton.Checked)
            {
                CurrentEngagementDataRowView[(string)PracticeSchema.EngagementEntity.RateTypeKey] =
                    PracticeSchema.Enumerations.RateType.NoRate;
            }
            else if(_staffRateRadioButton.Checked)
            {
                CurrentEngagementDataRowView[(string)PracticeSchema.EngagementEntity.RateTypeKey] =
                    PracticeSchema.Enumerations.RateType.StaffRate;
            }
            else if(_fixedRateRadioButton.Checked)
            {
                CurrentEngagementDataRowView[(string)PracticeSchema.EngagementEntity.RateTypeKey] =
                    PracticeSchema.Enumerations.RateType.FixedRate;
            }
            // The editor for the chosen rate is unlocked and joins the tab order; the other is
            // locked and skipped.
            _staffRateDropDownList.ReadOnly = !_staffRateRadioButton.Checked;
            _staffRateDropDownList.TabStop = _staffRateRadioButton.Checked;
            _fixedRateAmountCurrencyEditor.ReadOnly = !_fixedRateRadioButton.Checked;
            _fixedRateAmountCurrencyEditor.TabStop = _fixedRateRadioButton.Checked;
        }

        private void SurchargeMethod_Changed(object sender, EventArgs e)
        {
            // Stores the chosen surcharge method into the current row, under the same current-row
            // requirement as the rate handler.
            if (_noSurchargeRadioButton.Checked)
            {
                CurrentEngagementDataRowView[(string)PracticeSchema.EngagementEntity.EngagementSurchargeMethodKey] =
                    PracticeSchema.Enumerations.EngagementSurchargeMethod.NoSurcharge;
            }
            else if (_basedOnActivityRadioButton.Checked)
            {
                CurrentEngagementDataRowView[(string)PracticeSchema.EngagementEntity.EngagementSurchargeMethodKey] =
                    PracticeSchema.Enumerations.EngagementSurchargeMethod.BasedOnActivity;
            }
            else if (_surchargeAmountRadioButton.Checked)
            {
                CurrentEngagementDataRowView[(string)PracticeSchema.EngagementEntity.EngagementSurchargeMethodKey] =
                    PracticeSchema.Enumerations.EngagementSurchargeMethod.FlatAmount;
            }
            // Only the flat amount choice unlocks the surcharge amount editor and puts it in the
            // tab order.
            _surchargeAmountCurrencyEditor.ReadOnly = !_surchargeAmountRadioButton.Checked;
            _surchargeAmountCurrencyEditor.TabStop = _surchargeAmountRadioButton.Checked;
        }

        private void _engagementBindingManager_CurrentChanged(object sender, EventArgs e)
        {
            // Runs on each position change; nothing happens without a current row.
            if (_engagementBindingManager.Position >= 0)
            {
                DataRowView current = CurrentEngagementDataRowView;
                if (current != null)
                {
                    // Create an engagement key if needed.
                    int? engagementKey = current[(string)PracticeSchema.EngagementEntity.EngagementKey] as int?;
                    // A missing key is allocated only while IsAdding is true; rows added by
                    // AddNewEngagement already carry one.
                    if (!engagementKey.HasValue && IsAdding)
                    {
                        engagementKey =
                            ServiceManager.CurrentDataService.AllocateUniqueIdentifier(PracticeSchema.EngagementEntity.Instance);
                        current[(string)PracticeSchema.EngagementEntity.EngagementKey] = engagementKey;
                    }

                    // Set fields
                    if (engagementKey != null)
                    {
                        // Without a key, the radio buttons, links and custom values are not
                        // reloaded for this row.
                        ReloadDefaultEngagementUltraCheckEditor();
                        ReloadRateType();
                        ReloadSurchargeMethod();
                        BindLinks(engagementKey.Value);
                        _customValueGrid.SetDataBinding(_dataSource, "Engagement",
                                                        engagementKey.Value);
                        _customValueGrid.Refresh();
                    }
                }
            }
        }

        private void _engagementIdDropDownList_Validating(object sender, CancelEventArgs e)
        {
            // A read-only drop-down skips the template check entirely.
            if(_engagementIdDropDownList.ReadOnly)
                return;

            // End the current edit.
            e.Cancel = !EnagementIdDropDownListChanged();
            // Cancelling keeps focus here, and selecting the text lets the user retype the choice.
            if(e.Cancel && _engagementIdDropDownList.Textbox != null)
                _engagementIdDropDownList.Textbox.SelectAll();
        }

        private void userPreferences_UserPreferencesChanged(object sender, EventArgs e)
        {
            PracticeSchema.Settings.UserPreferences userPreferences = PracticeSchema.Settings.UserPreferences.Instance;
            _longDescriptionVariableTextEditorControl.AcceptsReturn = !userPreferences.EnterAsTab;
        }

        private void _recurringBillDropDownList_Validated(object sender, EventArgs e)
        {
            // Copies the recurring bill's displayed text into the row's description column when
            // the control is editable and a row is current.
            if (!ReadOnly && _engagementBindingManager.Position >= 0)
            {
                DataRowView rowView = CurrentEngagementDataRowView;
                rowView.Row[(string)PracticeSchema.EngagementEntity.RecurringBillDescription] =
                    _recurringBillDropDownList.Text;
            }
        }

        private void _recurringBillDropDownList_ValueChanged(object sender, EventArgs e)
        {
            // A bill change can lock or unlock the method, which then decides the staff, activity
            // and amount editors, so both updates run in this order.
            UpdateRecurringBillState();
            UpdateRecurringBillMethodState();
        }

        private void _methodDropDownList_ValueChanged(object sender, EventArgs e)
        {
            UpdateRecurringBillMethodState();
        }

        private void _descriptionUltraTextEditor_Validated(object sender, EventArgs e)
        {
            if (_descriptionUltraTextEditor.ReadOnly)
                return;

            bool rowAdding = false;
            // Only rows still in the Added state get the default long description.
            if (_engagementBindingManager.Position >= 0)
            {
                rowAdding = ((DataRowView)_engagementBindingManager.Current).Row.RowState ==
                            DataRowState.Added;
            }

            // if Long desciption empty, default to short description
            if (rowAdding)
            {
                string longDescription = _longDescriptionVariableTextEditorControl.Value as string;
                if (string.IsNullOrEmpty(longDescription))
                {
                    // An empty long description takes the short description's value; an existing
                    // one is kept.
                    _longDescriptionVariableTextEditorControl.Value = _descriptionUltraTextEditor.Value;
                }
            }

        }


        private void _descriptionUltraTextEditor_Validating(object sender, CancelEventArgs e)
        {
            if (_descriptionUltraTextEditor.ReadOnly)
                return;

            // In template mode the description is also written to the template row, unless an
            // earlier handler has already cancelled validation. The template binding manager must
            // have a current row.
            if (_isTemplate && !e.Cancel)
            {
                DataRowView currentRow = (DataRowView)_templateBindingManager.Current;
                currentRow[(string)PracticeSchema.EngagementTemplateEntity.Description] = _descriptionUltraTextEditor.Text;
            }
        }

        private void _statusDropDownList_ValueChanged(object sender, EventArgs e)
        {
            ReloadDefaultEngagementUltraCheckEditor();
        }


        private void StatusDropDownList_Validating(object sender, CancelEventArgs e)
        {
            if (_statusDropDownList.ReadOnly)
                return;

            // Only a change to Inactive is examined, and only when a row is current.
            if (_statusDropDownList.Value is int && _statusDropDownList.Value.Equals((int)PracticeSchema.Enumerations.EngagementStatus.Inactive))
            {
                if (_engagementBindingManager != null && _engagementBindingManager.Position >= 0)
                {
                    var glossaryTerms = GlossaryTerms.Instance;
                    DataRow currentDataRow = CurrentEngagementDataRowView.Row;
                    // The confirmation text is built only when it is needed, from the engagement
                    // drop-down text and lower-cased glossary terms.
                    if (!DeleteDetails.HistoricalDataExtension.ShouldCancelInactivation(FindForm(), currentDataRow, (string)PracticeSchema.EngagementEntity.EngagementKey,
                            () => StringFormatter.Format(
                                       PracticeResources.Strings
                                                        .EngagementSetup_InactivateEngagementConfirmation,
                                       _engagementIdDropDownList.Text,
                                       glossaryTerms.GetGlossaryTerm(CustomTerm.EngagementTerm).Singular.ToLower(Formatter.CurrentCulture),
                                       glossaryTerms.GetGlossaryTerm(CustomTerm.ProjectTerm).Plural.ToLower(Formatter.CurrentCulture),
                                       glossaryTerms.GetGlossaryTerm(CustomTerm.ProjectTerm).Singular.ToLower(Formatter.CurrentCulture))
                                   )
                    )
                    {
                        // When ShouldCancelInactivation returns false, the engagement's projects
                        // are closed as of today with no tracking description.
                        int engagementKey = currentDataRow.Field<int>((string)PracticeSchema.EngagementEntity.EngagementKey);
                        PracticeSchema.TableModules.Project.CloseProjects(ServiceManager.CurrentDataService,
                            _dataSource,
                            engagementKey,
                            PracticeSchema.Enumerations.TrackingDescription.None,
                            DateTime.Today);
                    }
                    else
                    {
                        // Otherwise the status goes back: a new row takes the column default, and
                        // an existing row takes its original stored value.
                        object oldValue;
                        if (CurrentEngagementDataRowView.Row.RowState == DataRowState.Added)
                        {
                            oldValue =
                                PracticeSchema.EngagementEntity.EngagementStatusKey.DefaultValue;
                        }
                        else
                        {
                            oldValue =
                                CurrentEngagementDataRowView.Row[
                                    (string)PracticeSchema.EngagementEntity.EngagementStatusKey,
                                    DataRowVersion.Original];
                        }
                        _statusDropDownList.Value = oldValue;
                    }
                }
            }

        }

        /// <summary>
        ///     Adds the default engagements.
        /// </summary>
        /// <param name="clientPrimaryKey">The client primary key.</param>
        public void AddDefaultEngagements(int clientPrimaryKey)
        {
            IDataService dataService = ServiceManager.CurrentDataService;

            Expression expression =
                PracticeSchema.Entities.EngagementTemplate.Restrict(PracticeSchema.Fields.IsDefault == true).DropAllBut(
                    PracticeSchema.Fields.EngagementTemplateKey);

            // Templates flagged as default, loaded with only their keys.
            DataTable defaultEngagementTemplate = dataService.QueryTable(expression);
            foreach (DataRow row in defaultEngagementTemplate.Rows)
            {
                // AddNewEngagement leaves the binding manager on the new row without moving focus,
                // so Current below is that row.
                AddNewEngagement(clientPrimaryKey, false);
                // Template values, grouping values, links and custom values are copied into the
                // new row, then the edit is committed before the next template.
                CopyTemplate((int)row[(string)PracticeSchema.EngagementEntity.EngagementTemplateKey], ((DataRowView)_engagementBindingManager.Current).Row);
                _engagementBindingManager.EndCurrentEdit();
            }
            // The radio buttons and links reload once after all rows are added, for whichever row
            // is then current.
            ReloadRateType();
            ReloadSurchargeMethod();
            _linksControl.RefreshData();
        }
    }
}
