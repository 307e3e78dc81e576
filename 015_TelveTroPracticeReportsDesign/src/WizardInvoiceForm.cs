/*
 * Configures a wizard that edits an invoice report layout, spread over tab pages for the main
 * options, heading, billing, AR and pay stub details. LoadCustomFormat first builds per-level
 * control dictionaries, then fills the grouping-option data source and the entry-detail selection
 * list, and then copies the current layout into the controls. UpdateCustomFormat writes the
 * controls back into the same layout object in a matching order. PerformTranslation sets localized
 * captions, switching the billing column labels to tax captions when IsGarrirel is true. The Back
 * and Next buttons track the selected tab index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables.Data;

using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.PrintScreen;

namespace TelveTro.Practice.Reports.Design
{
    internal partial class WizardInvoiceForm : WizardBaseForm
    {
        /// <summary>
        /// Sentinel stored in the Field column of the first grouping row; assigning it to a
        /// group-by drop-down selects the "None" entry, so its text must match the value written in
        /// LoadGroupingOptions.
        /// </summary>
        private const string groupByValue_None = "NONE";

        /// <summary>
        /// Group-by drop-downs keyed by group level 2 to 5; no entry exists for level 1, and the
        /// dictionary stays null until LoadControlArrays runs.
        /// </summary>
        private Dictionary<int, CommonDropDownList> _groupByControls;
        /// <summary>
        /// Check boxes keyed by the same levels 2 to 5 as the group-by drop-downs; the taxable
        /// dictionary is filled only when IsGarrirel is true and is null otherwise.
        /// </summary>
        private Dictionary<int, CheckboxWithoutText> _showUnitsControls, _showAmountsControls, _showTaxableControls;

        private Panel _wizardPanel;
        private TabControl _wizardTabControl;
        private TabPage _mainTabPage;
        private TabPage _headingInformationTabPage;
        private TabPage _billingInformationTabPage;
        private TabPage _arInformationTabPage;
        private TabPage _payStubInformationTabPage;
        private PictureBox _mainPictureBox;
        private PictureBox _headingPictureBox;
        private PictureBox _billingPictureBox;
        private PictureBox _arPictureBox;
        private PictureBox _payStubPictureBox;
        private TableLayoutPanel _mainLayoutPanel;
        private CaptionLabel _mainInstructionLabel;
        private CaptionLabel _descriptionLabel;
        private UltraTextEditor _descriptionUltraTextEditor;
        private CaptionUltraCheckEditor _includeTaxRegistrationNumberCheckBox;
        private CaptionUltraCheckEditor _includeNotTaxInvoiceDistinctionCheckBox;
        private TableLayoutPanel _headingInfoLayoutPanel;
        private CaptionLabel _headingInformationInstructionLabel;
        private CaptionHeaderLabel _firmInformationHeaderLabel;
        private CaptionUltraCheckEditor _firmNameUltraCheckEditor;
        private CaptionUltraCheckEditor _firmName2UltraCheckEditor;
        private CaptionUltraCheckEditor _firmPrimaryAddressUltraCheckEditor;
        private CaptionUltraCheckEditor _firmPrimaryPhoneNumberUltraCheckEditor;
        private CaptionUltraCheckEditor _firmEmailUltraCheckEditor;
        private CaptionUltraCheckEditor _firmWebsiteUltraCheckEditor;
        private FlowLayoutPanel _logoLayoutPanel;
        private CaptionUltraCheckEditor _logoUltraCheckEditor;
        private UltraTextEditor _logoUltraTextEditor;
        private Button _logoButton;
        private CaptionHeaderLabel _clientInformationHeaderLabel;
        private CaptionUltraCheckEditor _clientIdUltraCheckEditor;
        private CaptionUltraCheckEditor _clientNameUltraCheckEditor;
        private CaptionUltraCheckEditor _clientName2UltraCheckEditor;
        private CaptionUltraCheckEditor _clientContactNameUltraCheckEditor;
        private CaptionUltraCheckEditor _clientPrimaryAddressUltraCheckEditor;
        private CaptionHeaderLabel _invoiceInformationHeaderLabel;
        private CaptionUltraCheckEditor _invoiceNumberUltraCheckEditor;
        private CaptionUltraCheckEditor _referenceNumberUltraCheckEditor;
        private CaptionUltraCheckEditor _invoiceDateUltraCheckEditor;
        private CaptionUltraCheckEditor _invoiceDueDateUltraCheckEditor;
        private CaptionUltraCheckEditor _dividerLineUltraCheckEditor;
        private CaptionUltraCheckEditor _leadInTextUltraCheckEditor;
        private TableLayoutPanel _billingInfoLayoutPanel;
        private CaptionLabel _billingInformationInstructionLabel;
        private CaptionHeaderLabel _groupOptionsHeaderLabel;
        private UltraDataSource _groupingOptionsUltraDataSource;
        private CaptionLabel _groupByLabel;
        private CommonDropDownList _groupBy2DropDownList;
        private CommonDropDownList _groupBy3DropDownList;
        private CommonDropDownList _groupBy4DropDownList;
        private CommonDropDownList _groupBy5DropDownList;
        private CaptionLabel _showUnitsLabel;
        private CheckboxWithoutText _showUnits2CheckBox;
        private CheckboxWithoutText _showUnits3CheckBox;
        private CheckboxWithoutText _showUnits4CheckBox;
        private CheckboxWithoutText _showUnits5CheckBox;
        private CaptionLabel _showBilledAmountsLabel;
        private CheckboxWithoutText _showBilledAmount2CheckBox;
        private CheckboxWithoutText _showBilledAmount3CheckBox;
        private CheckboxWithoutText _showBilledAmount4CheckBox;
        private CheckboxWithoutText _showBilledAmount5CheckBox;
        private CaptionLabel _showTaxableAmountsLabel;
        private CheckboxWithoutText _showTaxableAmount2CheckBox;
        private CheckboxWithoutText _showTaxableAmount3CheckBox;
        private CheckboxWithoutText _showTaxableAmount4CheckBox;
        private CheckboxWithoutText _showTaxableAmount5CheckBox;
        private CaptionHeaderLabel _entryDetailFieldsHeaderLabel;
        private SelectionListPanel _detailSelectionListPanel;
        private TableLayoutPanel _arInfoLayoutPanel;
        private CaptionLabel _arInformationInstructionLabel;
        private CaptionUltraCheckEditor _arRecapUltraCheckEditor;
        private CaptionUltraCheckEditor _arLedgerUltraCheckEditor;
        private CaptionUltraCheckEditor _arAgingUltraCheckEditor;
        private CaptionUltraCheckEditor _arDunningMessagesUltraCheckEditor;
        private CaptionLabel _arThruDateLabel;
        private ComboBox _arThruDateComboBox;
        private TableLayoutPanel _payStubInfoLayoutPanel;
        private CaptionLabel _payStubInformationInstructionLabel;
        private CaptionUltraCheckEditor _includePayStubUltraCheckEditor;
        private CaptionHeaderLabel _payStubOptionsHeaderLabel;
        private CaptionUltraCheckEditor _payStubClientIdUltraCheckEditor;
        private CaptionUltraCheckEditor _payStubClientNameUltraCheckEditor;
        private CaptionUltraCheckEditor _payStubClientPhoneNumberUltraCheckEditor;
        private CaptionUltraCheckEditor _payStubInvoiceNumberUltraCheckEditor;
        private CaptionUltraCheckEditor _payStubReferenceNumberUltraCheckEditor;
        private CaptionUltraCheckEditor _payStubInvoiceDateUltraCheckEditor;
        private CaptionUltraCheckEditor _payStubInvoiceDueDateUltraCheckEditor;
        private CaptionUltraCheckEditor _payStubAmountDueUltraCheckEditor;
        private CaptionUltraCheckEditor _payStubAmountEnclosedLineUltraCheckEditor;
        private CaptionUltraCheckEditor _payStubCreditCardPaymentUltraCheckEditor;
        private CaptionUltraCheckEditor _payStubArTermsUltraCheckEditor;
        private FlowLayoutPanel _buttonLayoutPanel;
        private Button _backButton;
        private Button _nextButton;
        private Button _finishButton;
        private Button _cancelButton;
        private IContainer components;

        /// <summary>
        /// Sets up the designer controls, assigns one wizard image to each tab page's picture box,
        /// binds the AR "through" date choices, and caps the description length.
        /// </summary>
        internal WizardInvoiceForm()
        {
            this.InitializeComponent();
            WizardBaseForm.SetWizardImage(this._mainPictureBox, "InvoiceMain");
            WizardBaseForm.SetWizardImage(this._headingPictureBox, "InvoiceHeading");
            WizardBaseForm.SetWizardImage(this._billingPictureBox, "InvoiceBilling");
            WizardBaseForm.SetWizardImage(this._arPictureBox, "InvoiceAR");
            WizardBaseForm.SetWizardImage(this._payStubPictureBox, "InvoicePayStub");

            //  Populate AR Thru date dropdown.
            var list = UserReportOptions.GetInvoiceReportDateList(Formatter.CurrentUICulture);

            // Each tuple's Item2 is shown to the user and Item1 is the selected value, so code
            // reading SelectedValue gets the first item of the tuple rather than the displayed
            // text.
            this._arThruDateComboBox.DataSource = new BindingList<Tuple<string, string>>(list);
            this._arThruDateComboBox.DisplayMember = "Item2";
            this._arThruDateComboBox.ValueMember = "Item1";

            // Limits typing to the precision of the stored description column, so a description
            // longer than the column can hold cannot be entered.
            this._descriptionUltraTextEditor.MaxLength = ReportDefinitionEntity.DescriptionColumnDescriptor.Precision;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches GroupBy_ValueChanged from all four level drop-downs before the designer
                // components are released.
                this._groupBy2DropDownList.ValueChanged -= this.GroupBy_ValueChanged;
                this._groupBy3DropDownList.ValueChanged -= this.GroupBy_ValueChanged;
                this._groupBy4DropDownList.ValueChanged -= this.GroupBy_ValueChanged;
                this._groupBy5DropDownList.ValueChanged -= this.GroupBy_ValueChanged;

                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The wizard-specific setup runs only at run time; in the designer the base OnLoad(e)
            // alone runs, so the designer does not execute the layout logic.
            if (!this.DesignMode)
            {
                base.OnLoad(this._wizardPanel, this._wizardTabControl, this._buttonLayoutPanel, this._descriptionUltraTextEditor);
            }
        }

        /// <summary>
        /// Applies the base translations first and then overwrites individual captions, so any text
        /// set here wins over the generic pass.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            base.PerformTranslation(this._wizardTabControl, this._buttonLayoutPanel);

            // The singular form of the Matter glossary term is inserted into both tax check-box
            // captions, so the wording follows the firm's chosen terminology.
            string singularGlossaryTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Matter, null, null).Singular;
            this._includeTaxRegistrationNumberCheckBox.Text = StringFormatter.Format(DesignStrings.WizardInvoiceForm_IncludeTaxRegistrationNumber, singularGlossaryTerm);
            this._includeNotTaxInvoiceDistinctionCheckBox.Text = StringFormatter.Format(DesignStrings.WizardInvoiceForm_IncludeNotTaxInvoiceDistinction, singularGlossaryTerm);

            this._invoiceInformationHeaderLabel.Text = DesignStrings.WizardInvoiceForm_InvoiceInformation;
            this._invoiceNumberUltraCheckEditor.Text = DesignStrings.WizardInvoiceForm_InvoiceNumber;
            this._referenceNumberUltraCheckEditor.Text = DesignStrings.WizardInvoiceForm_ReferenceNumber;
            this._invoiceDateUltraCheckEditor.Text = DesignStrings.WizardInvoiceForm_InvoiceDate;
            this._invoiceDueDateUltraCheckEditor.Text = DesignStrings.WizardInvoiceForm_InvoiceDueDate;
            this._leadInTextUltraCheckEditor.Text = DesignStrings.WizardInvoiceForm_LeadInText;

            //  Billing Information tab page.
            this._billingInformationTabPage.Text = DesignStrings.WizardInvoiceForm_BillingInformation;
            this._billingInformationInstructionLabel.Text = DesignStrings.WizardInvoiceForm_BillingInstructions;

            this._groupOptionsHeaderLabel.Text = DesignStrings.WizardInvoiceForm_GroupingOptions;

            this._groupByLabel.Text = DesignStrings.WizardInvoiceForm_GroupBy;

            this._showUnitsLabel.Text = DesignStrings.WizardInvoiceForm_ShowHoursUnits;
            this._showBilledAmountsLabel.Text = DesignStrings.WizardInvoiceForm_ShowBilledAmounts;
            this._showTaxableAmountsLabel.Text = " "; //  Replaced with a caption below when IsDigita is true.

            this._entryDetailFieldsHeaderLabel.Text = DesignStrings.WizardInvoiceForm_EntryDetailFields;

            this._arLedgerUltraCheckEditor.Text = DesignStrings.WizardInvoiceForm_AR_Ledger;
            this._arThruDateLabel.Text = DesignStrings.WizardInvoiceForm_AR_IncludeInformationThrough;

            //  Pay Stub Information Tab page.
            this._payStubInvoiceNumberUltraCheckEditor.Text = DesignStrings.WizardInvoiceForm_InvoiceNumber;
            this._payStubReferenceNumberUltraCheckEditor.Text = DesignStrings.WizardInvoiceForm_ReferenceNumber;
            this._payStubInvoiceDateUltraCheckEditor.Text = DesignStrings.WizardInvoiceForm_InvoiceDate;
            this._payStubInvoiceDueDateUltraCheckEditor.Text = DesignStrings.WizardInvoiceForm_InvoiceDueDate;

            // When IsGarrirel is true the three billing-column labels take tax captions from the
            // Billing_Decision entity; otherwise the units and billed-amount captions set above
            // remain and the taxable label stays a single space.
            if (IsGarrirel)
            {
                var uiCulture = Formatter.CurrentUICulture;

                this._showUnitsLabel.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Billing_Decision", "Tax_Rate_Calculated");
                this._showBilledAmountsLabel.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Billing_Decision", "Tax_Amount");
                this._showTaxableAmountsLabel.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Billing_Decision", "Taxable_Amount");
            }

            // Takes the widest preferred width of the three column labels and uses it as the
            // minimum for all four labels, so the group-by and show columns line up; for example
            // widths 80, 110 and 95 give 110 for every label. A height of 0 leaves height
            // unconstrained. This runs after the captions are final because the widths depend on
            // their text.
            var largestLabel = new System.Drawing.Size(Math.Max(Math.Max(this._showUnitsLabel.PreferredWidth, this._showBilledAmountsLabel.PreferredWidth), this._showTaxableAmountsLabel.PreferredWidth), 0);
            this._groupByLabel.MinimumSize = largestLabel;
            this._showUnitsLabel.MinimumSize = largestLabel;
            this._showBilledAmountsLabel.MinimumSize = largestLabel;
            this._showTaxableAmountsLabel.MinimumSize = largestLabel;

            // Passes all five page layout panels at once, read-only, so the width adjustment can
            // consider every page together.
            this.AdjustWidthPerTableLayoutPanels(new List<TableLayoutPanel>()
            {
                this._mainLayoutPanel,
                this._headingInfoLayoutPanel,
                this._billingInfoLayoutPanel,
                this._arInfoLayoutPanel,
                this._payStubInfoLayoutPanel
            }.AsReadOnly());
        }

        /// <summary>
        /// Supplies the built-in invoice layout used as the default for this wizard.
        /// </summary>
        protected override CustomReportLayout GetDefaultLayout()
        {
            return Practice.Reports.CustomLayout.CustomReportLayout.DefaultInvoiceLayout;
        }

        /// <summary>
        /// The project-management license is read once and passed to both list builders, so the
        /// Project option appears in the grouping list and the detail list together or not at all.
        /// </summary>
        protected override void LoadCustomFormat()
        {
            bool isPMlicensed = ServiceManager.CurrentDataService.License.IsProjectManagementEnabled;

            // Builds the level dictionaries and applies the IsGarrirel visibility rules before any
            // layout values are loaded into the controls.
            this.LoadControlArrays();
            this.LoadGroupingOptions(isPMlicensed);
            this.LoadEntryDetailFields(isPMlicensed);
            this.LoadFormatDescription(this._descriptionUltraTextEditor);
            // Heading options are read from the "ReportHeader" section and pay stub options from
            // the "ReportFooter" section; billing and AR loading receive the whole layout.
            this.LoadHeadingInformation(this._customLayout.Sections["ReportHeader"]);
            this.LoadBillingInformation(this._customLayout);
            this.LoadArInformation(this._customLayout);
            this.LoadPayStubInformation(this._customLayout.Sections["ReportFooter"]);
        }

        /// <summary>
        /// Writes the control values back into the same _customLayout that LoadCustomFormat read,
        /// in the same page order.
        /// </summary>
        protected override void UpdateCustomFormat()
        {
            this.UpdateFormatDescription(this._descriptionUltraTextEditor);
            this.UpdateHeadingInformation(this._customLayout);
            this.UpdateBillingInformation(this._customLayout);
            this.UpdateArInformation(this._customLayout);
            this.UpdatePayStubInformation(this._customLayout);
        }

        /// <summary>
        /// Keeps the navigation buttons consistent with the current page before the base handler
        /// runs.
        /// </summary>
        protected override void Wizard_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Back is disabled only on the first page, where SelectedIndex is 0.
            this._backButton.Enabled = this._wizardTabControl.SelectedIndex > 0;
            // Next is disabled only on the last page; with TabCount 5, SelectedIndex 4 disables it
            // and SelectedIndex 3 enables it.
            this._nextButton.Enabled = this._wizardTabControl.SelectedIndex < this._wizardTabControl.TabCount - 1;
            base.Wizard_SelectedIndexChanged(sender, e);
        }

        /// <summary>
        /// Maps each group level to its controls so other code can work by level number instead of
        /// by field name, and shows or hides the tax controls depending on IsGarrirel.
        /// </summary>
        private void LoadControlArrays()
        {
            //  Build Dictionary of Controls by Group Level.
            this._groupByControls = new Dictionary<int, CommonDropDownList>()
            {
                { 2, this._groupBy2DropDownList },
                { 3, this._groupBy3DropDownList },
                { 4, this._groupBy4DropDownList },
                { 5, this._groupBy5DropDownList },
            };

            this._showUnitsControls = new Dictionary<int, CheckboxWithoutText>()
            {
                { 2, this._showUnits2CheckBox },
                { 3, this._showUnits3CheckBox },
                { 4, this._showUnits4CheckBox },
                { 5, this._showUnits5CheckBox }
            };

            this._showAmountsControls = new Dictionary<int, CheckboxWithoutText>()
            {
                { 2, this._showBilledAmount2CheckBox },
                { 3, this._showBilledAmount3CheckBox },
                { 4, this._showBilledAmount4CheckBox },
                { 5, this._showBilledAmount5CheckBox }
            };

            // With IsGarrirel the taxable column is kept and sized to its content; without it, the
            // two tax rows on the main page, the taxable label and its four check boxes are hidden
            // and column 4 is collapsed to zero width.
            if(IsGarrirel)
            {
                this._showTaxableControls = new Dictionary<int, CheckboxWithoutText>()
                {
                    { 2, this._showTaxableAmount2CheckBox },
                    { 3, this._showTaxableAmount3CheckBox },
                    { 4, this._showTaxableAmount4CheckBox },
                    { 5, this._showTaxableAmount5CheckBox }
                };

                // AutoSize lets column 4 of the billing panel grow to fit the taxable label and
                // check boxes.
                this._billingInfoLayoutPanel.ColumnStyles[4].SizeType = SizeType.AutoSize;
            }
            else
            {
                Practice.Controls.TableLayoutPanelEffects.HideRow(this._mainLayoutPanel, this._includeTaxRegistrationNumberCheckBox);
                Practice.Controls.TableLayoutPanelEffects.HideRow(this._mainLayoutPanel, this._includeNotTaxInvoiceDistinctionCheckBox);
                this._showTaxableAmountsLabel.Visible = false;
                this._showTaxableAmount2CheckBox.Visible = false;
                this._showTaxableAmount3CheckBox.Visible = false;
                this._showTaxableAmount4CheckBox.Visible = false;
                this._showTaxableAmount5CheckBox.Visible = false;
                // Setting the width to 0 removes the space of the hidden taxable column so the
                // remaining columns close up.
                this._billingInfoLayoutPanel.ColumnStyles[4].Width = 0;
            }
        }

        /// <summary>
        /// Fills the grouping data source in display order: a "None" row first, then one row per
        /// groupable entity, then an entry-date row last. Each row holds a caption (Description),
        /// the value used to group (Field), a sort expression (Sort) and the text printed for the
        /// group (InvoiceDescription).
        /// </summary>
        private void LoadGroupingOptions(bool isProjectManagementLicensed)
        {
            UltraDataRowsCollection rows = this._groupingOptionsUltraDataSource.Rows;
            UltraDataRow row;
            // The "None" row carries only Description and Field; its Field is the sentinel that
            // the level-2 drop-down is set to at the end.
            row = rows.Add();
            row["Description"] = ReportUtility.AngleBrackets_None;
            row["Field"] = groupByValue_None;

            // Client passes no description or append formula, so it groups by client key, sorts by
            // Client Name 1 and prints the same name.
            AddGroupingOption(rows, "Sheet Entry Client(Billing Decision Sheet Entry(Billing Decision))", "client_KEY", "Client Name 1", null, null);
            AddGroupingOption(rows, "Engagement Engagement Type(Sheet Entry Engagement(Billing Decision Sheet Entry(Billing Decision)))", "Engagement_Type", "Engagement Type Long Description Evaluated");
            AddGroupingOption(rows, "Sheet Entry Engagement(Billing Decision Sheet Entry(Billing Decision))", "engagement_KEY", "Engagement Long Description Evaluated");

            // The Project option is only offered when project management is licensed, matching the
            // check in LoadEntryDetailFields.
            if(isProjectManagementLicensed)
            {
                AddGroupingOption(rows, "Sheet Entry Project(Billing Decision Sheet Entry(Billing Decision))", "project_KEY", "Project Project Number", "Project Long Description Evaluated");
            }

            AddGroupingOption(rows, "Activity Activity Method(Sheet Entry Activity(Billing Decision Sheet Entry(Billing Decision)))", "Activity_Method", "Key", "Description");
            AddGroupingOption(rows, "Activity Activity Category(Sheet Entry Activity(Billing Decision Sheet Entry(Billing Decision)))", "Activity_Category", "Activity Category Long Description Evaluated");
            AddGroupingOption(rows, "Activity Activity Class(Sheet Entry Activity(Billing Decision Sheet Entry(Billing Decision)))", "Activity_Class", "Key", "Description");
            AddGroupingOption(rows, "Sheet Entry Activity(Billing Decision Sheet Entry(Billing Decision))", "activity_KEY", "Activity Long Description Evaluated");
            // The append formula adds the first name after the last name, giving a Sort and
            // InvoiceDescription of the form "[Staff Last Name(group)], [Staff First
            // Name(group)]", where the append text's own {0} also receives the grouping formula.
            AddGroupingOption(rows, "Sheet Entry Staff(Billing Decision Sheet Entry(Billing Decision))", "staff_KEY", "Staff Last Name", "Staff Last Name", ", [Staff First Name({0})]");
            AddGroupingOption(rows, "Staff Staff Level(Sheet Entry Staff(Billing Decision Sheet Entry(Billing Decision)))", "Staff_Level", "Description");

            // Entry date is added by hand because it is a date column, not a key, and needs a date
            // format and an output format type that AddGroupingOption does not set.
            row = rows.Add();
            row["Description"] = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Sheet_Entry", "entry_date");
            // Formatting the date as yyyy.MM.dd makes entries on the same day fall in one group,
            // and as text it sorts in date order, e.g. 2019.02.03 before 2019.11.01.
            row["Field"] = "[Date Format(Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision)), yyyy.MM.dd)]";
            row["Sort"] = "[Date Format(Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision)), yyyy.MM.dd)]";
            // The printed group text uses the raw date, leaving display formatting to the
            // FullShortDate output format type instead of the yyyy.MM.dd grouping text.
            row["InvoiceDescription"] = "[Sheet Entry Entry Date(Billing Decision Sheet Entry(Billing Decision))]";
            row["OutputFormatType"] = "FullShortDate";

            // Only the level-2 drop-down is given the "None" value here; levels 3 to 5 are not set
            // in this method.
            this._groupBy2DropDownList.Value = groupByValue_None;
        }

        /// <summary>
        /// Adds one grouping row built from a grouping formula; the sort and description
        /// expressions wrap a column name around that formula, so both follow the same related
        /// entity as the Field value.
        /// </summary>
        private static void AddGroupingOption(UltraDataRowsCollection rows, string groupingFormula, string resourceName, string sortFormula, string descriptionFormula = null, string appendFormula = null)
        {
            // Names ending in "_KEY" are columns of Sheet_Entry and take their caption from that
            // entity; other names, such as "Engagement_Type" or "Staff_Level", are looked up by
            // the resource name alone.
            string resource = StringOrdinal.EndsWith(resourceName, "_KEY") ? DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Sheet_Entry", resourceName) : DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, resourceName);
            // When no description formula is given, the printed text uses the sort column; for
            // example Engagement sorts and prints by "Engagement Long Description Evaluated".
            descriptionFormula = descriptionFormula ?? sortFormula;
            // In the format, {1} takes the column formula and {0} the grouping formula. A null
            // appendFormula concatenates as an empty string, and any {0} in appendFormula also
            // receives the grouping formula.
            string angleBracketsFormat = "[{1}({0})]" + appendFormula;

            UltraDataRow row;
            row = rows.Add();
            row["Description"] = resource;
            // Field groups by the key of the related record, e.g. "[Key(Sheet Entry
            // Engagement(...))]", so two records sharing a description still form separate groups.
            row["Field"] = StringFormatter.Format("[Key({0})]", groupingFormula);
            row["Sort"] = StringFormatter.Format(angleBracketsFormat, groupingFormula, sortFormula);
            row["InvoiceDescription"] = StringFormatter.Format(angleBracketsFormat, groupingFormula, descriptionFormula);
        }

        /// <summary>
        /// Lists the columns the user may choose to print for each billed entry. Each row gives the
        /// entity, the column whose caption is shown, an identifying name, the formula to evaluate
        /// and an output format, where an empty format leaves the value unformatted.
        /// </summary>
        private void LoadEntryDetailFields(bool isProjectManagementLicensed)
        {
            SelectionListPanel panel = this._detailSelectionListPanel;

            // Entity columns ending in "_KEY" are listed with the name formula of the related
            // record, so the detail prints a readable name rather than a key.
            panel.AddDetailRow("Sheet_Entry", "client_KEY", "Client", "[Client name 1(Sheet Entry client(Billing Decision sheet entry(Billing Decision)))]", "");
            panel.AddDetailRow("Sheet_Entry", "engagement_KEY", "Engagement", "[Engagement Long Description Evaluated(Sheet Entry engagement(Billing Decision sheet entry(Billing Decision)))]", "");

            // Same licence rule as the grouping list: the Project detail row is left out without
            // project management.
            if (isProjectManagementLicensed)
            {
                panel.AddDetailRow("Sheet_Entry", "project_KEY", "Project", "[Project Long Description Evaluated(Sheet Entry project(Billing Decision sheet entry(Billing Decision)))]", "");
            }

            panel.AddDetailRow("Sheet_Entry", "activity_KEY", "Activity", "[Activity Long Description Evaluated(Sheet Entry activity(Billing Decision sheet entry(Billing Decision)))]", "");
            panel.AddDetailRow("Sheet_Entry", "staff_KEY", "Staff", "[Staff Last Name First Name(Sheet Entry staff(Billing Decision sheet entry(Billing Decision)))]", "");
            panel.AddDetailRow("Sheet_Entry", "entry_date", "EntryDate", "[Sheet Entry entry date(Billing Decision sheet entry(Billing Decision))]", "FullShortDate");
            panel.AddDetailRow("Sheet_Entry", "units", "Units", "[Billing Decision units closed(Billing Decision)]", "Number.2,p");
            panel.AddDetailRow("Sheet_Entry", "unit_price", "UnitPrice", "[Sheet Entry unit price(Billing Decision sheet entry(Billing Decision))]", "Number.2,p");
            panel.AddDetailRow("Billing_Decision", "Standard_Amount", "StandardAmount", "[Billing Decision Standard Amount(Billing Decision)]", "Number.2,p");
            panel.AddDetailRow("Billing_Decision", "bill_amount", "BilledAmount", "[Billing Decision bill amount(Billing Decision)]", "Number.2,p");
            panel.AddDetailRow("Billing_Decision", "adjustment", "AdjustedAmount", "[Billing Decision adjustment(Billing Decision)]", "Number.2,p");
            // The tax rows are added whether or not IsGarrirel is true; only the billing column
            // labels and check boxes depend on it.
            panel.AddDetailRow("Billing_Decision", "Tax_Rate_Calculated", "TaxRate", "[Billing Decision Tax Rate Calculated(Billing Decision)]", "Percentage.2,-");
            panel.AddDetailRow("Billing_Decision", "Tax_Amount", "TaxAmount", "[Billing Decision Tax Amount(Billing Decision)]", "Number.2,p");
            panel.AddDetailRow("Billing_Decision", "Taxable_Amount", "TaxableAmount", "[Billing Decision Taxable Amount(Billing Decision)]", "Number.2,p");
            panel.AddDetailRow("Billing_Decision", "Invoiced_Amount", "InvoicedAmount", "[Billing Decision Invoiced Amount(Billing Decision)]", "Number.2,p");
            panel.AddDetailRow("Sheet_Entry", "comment", "Comment", "[Sheet Entry Comment Evaluated(Billing Decision sheet entry(Billing Decision))]", "");
        }
    }
}
