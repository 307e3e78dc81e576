/*
 * Runs a four-page tabbed wizard that turns check boxes into the presence or absence of
 * wizard-tagged controls in a statement report layout. When the base form calls LoadCustomFormat,
 * each box is checked if a control with its tag exists in the ReportHeader, Detail,
 * StatementFooter or ReportFooter section. UpdateCustomFormat writes the boxes back through
 * UpdateReportControls and UpdateSubReport. The four subreport GUID fields are filled during
 * loading and read during updating, so a load must come before an update. The A/R detail choice is
 * held by three check editors that behave as one radio group: 0 is ledger, 1 is prior-plus-current
 * period, 2 is open items.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.Design
{
	internal class WizardStatementForm : WizardBaseForm
	{
		private System.Windows.Forms.Panel _wizardPanel;
		private System.Windows.Forms.TabControl _wizardTabControl;
		private System.Windows.Forms.TabPage _mainTabPage;
		private System.Windows.Forms.TabPage _headingInformationTabPage;
		private System.Windows.Forms.TabPage _arInformationTabPage;
		private System.Windows.Forms.TabPage _payStubInformationTabPage;
		private System.Windows.Forms.PictureBox _mainPictureBox;
		private System.Windows.Forms.PictureBox _headingPictureBox;
		private System.Windows.Forms.PictureBox _arPictureBox;
		private System.Windows.Forms.PictureBox _payStubPictureBox;
		private System.Windows.Forms.TableLayoutPanel _mainLayoutPanel;
		private CaptionLabel _mainInstructionLabel;
		private CaptionLabel _descriptionLabel;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _descriptionUltraTextEditor;
		private System.Windows.Forms.TableLayoutPanel _headingInfoLayoutPanel;
		private CaptionLabel _headingInformationInstructionLabel;
		private CaptionHeaderLabel _firmInformationHeaderLabel;
		private CaptionUltraCheckEditor _firmNameUltraCheckEditor;
		private CaptionUltraCheckEditor _firmName2UltraCheckEditor;
		private CaptionUltraCheckEditor _firmPrimaryAddressUltraCheckEditor;
		private CaptionUltraCheckEditor _firmPrimaryPhoneNumberUltraCheckEditor;
		private CaptionUltraCheckEditor _firmEmailUltraCheckEditor;
		private CaptionUltraCheckEditor _firmWebsiteUltraCheckEditor;
		private System.Windows.Forms.FlowLayoutPanel _logoLayoutPanel;
		private CaptionUltraCheckEditor _logoUltraCheckEditor;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _logoUltraTextEditor;
		private System.Windows.Forms.Button _logoButton;
		private CaptionHeaderLabel _clientInformationHeaderLabel;
		private CaptionUltraCheckEditor _clientIdUltraCheckEditor;
		private CaptionUltraCheckEditor _clientNameUltraCheckEditor;
		private CaptionUltraCheckEditor _clientName2UltraCheckEditor;
		private CaptionUltraCheckEditor _clientContactNameUltraCheckEditor;
		private CaptionUltraCheckEditor _clientPrimaryAddressUltraCheckEditor;
		private CaptionHeaderLabel _statementInformationHeaderLabel;
		private CaptionUltraCheckEditor _statementDateUltraCheckEditor;
		private CaptionUltraCheckEditor _dividerLineUltraCheckEditor;
		private System.Windows.Forms.TableLayoutPanel _arInfoLayoutPanel;
		private CaptionLabel _arInformationInstructionLabel;
		private CaptionUltraCheckEditor _arRecapUltraCheckEditor;
		private CaptionUltraCheckEditor _arDetailUltraCheckEditor;
		private CaptionUltraCheckEditor _arDetailLedgerUltraCheckEditor;
		private CaptionUltraCheckEditor _arDetailLedgerOpenUltraCheckEditor;
		private CaptionUltraCheckEditor _arDetailOpenItemsUltraCheckEditor;
		private CaptionUltraCheckEditor _arAgingUltraCheckEditor;
		private CaptionUltraCheckEditor _arDunningMessagesUltraCheckEditor;
		private System.Windows.Forms.TableLayoutPanel _payStubInfoLayoutPanel;
		private CaptionLabel _payStubInformationInstructionLabel;
		private CaptionUltraCheckEditor _includePayStubUltraCheckEditor;
		private CaptionHeaderLabel _payStubOptionsHeaderLabel;
		private CaptionUltraCheckEditor _payStubClientIdUltraCheckEditor;
		private CaptionUltraCheckEditor _payStubClientNameUltraCheckEditor;
		private CaptionUltraCheckEditor _payStubClientPhoneNumberUltraCheckEditor;
		private CaptionUltraCheckEditor _payStubStatementDateUltraCheckEditor;
		private CaptionUltraCheckEditor _payStubAmountDueUltraCheckEditor;
		private CaptionUltraCheckEditor _payStubAmountEnclosedLineUltraCheckEditor;
		private CaptionUltraCheckEditor _payStubCreditCardPaymentUltraCheckEditor;
		private CaptionUltraCheckEditor _payStubArTermsUltraCheckEditor;
		private System.Windows.Forms.FlowLayoutPanel _buttonLayoutPanel;
		private System.Windows.Forms.Button _backButton;
		private System.Windows.Forms.Button _nextButton;
		private System.Windows.Forms.Button _finishButton;
		private System.Windows.Forms.Button _cancelButton;

		/// <summary>
		/// GUIDs of the subreports found under each A/R tag in the Detail section at load time.
		/// Each is null when no control with that tag carries a SubReportGuid. UpdateArInformation
		/// hands them back to UpdateSubReport, so they must be set by LoadArInformation first.
		/// </summary>
		private string _arLedgerSubReportGuid;
		private string _arPeriodPriorSubReportGuid;
		private string _arPeriodCurrentSubReportGuid;
		private string _arOpenItemsSubReportGuid;

		/// <summary>
		/// Groups the three A/R detail editors so one selection holds at a time. SelectedIndex
		/// follows the constructor argument order: 0 ledger, 1 ledger with open items, 2 open
		/// items. LoadArInformation and UpdateArInformation both depend on this numbering.
		/// </summary>
		private readonly CheckEditorToRadioButtonGroupMaker _arDetailRadioButtons;

		internal WizardStatementForm()
		{
			InitializeComponent();

			SetWizardImage(_mainPictureBox, "StatementMain");
			SetWizardImage(_headingPictureBox, "StatementHeading");
			SetWizardImage(_arPictureBox, "StatementAR");
			SetWizardImage(_payStubPictureBox, "StatementPayStub");

			// The group is built after InitializeComponent because the three editors it wraps are
			// created there.
			_arDetailRadioButtons = new CheckEditorToRadioButtonGroupMaker(_arDetailLedgerUltraCheckEditor, _arDetailLedgerOpenUltraCheckEditor, _arDetailOpenItemsUltraCheckEditor);
			// Caps the description text at the precision of the description column, so a typed
			// description never exceeds what that column holds.
			_descriptionUltraTextEditor.MaxLength = ReportDefinitionEntity.DescriptionColumnDescriptor.Precision;
		}
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// The shared wizard setup runs only at run time; inside the designer DesignMode is
			// true and the call is skipped.
			if (!DesignMode)
			{
				OnLoad(_wizardPanel, _wizardTabControl, _buttonLayoutPanel, _descriptionUltraTextEditor);
			}
		}


		public override void PerformTranslation()
		{
			base.PerformTranslation();
			// The base helper translates the tab control and button panel. The captions below are
			// then set explicitly, and the heading and pay stub date boxes share one string.
			PerformTranslation(_wizardTabControl, _buttonLayoutPanel);

			_statementInformationHeaderLabel.Text = DesignStrings.WizardStatementForm_StatementInformation;
			_statementDateUltraCheckEditor.Text = DesignStrings.WizardStatementForm_StatementDate;
			_arDetailUltraCheckEditor.Text = DesignStrings.WizardStatementForm_AR_Detail;
			_arDetailLedgerUltraCheckEditor.Text = DesignStrings.WizardStatementForm_AR_Ledger;
			_arDetailLedgerOpenUltraCheckEditor.Text = DesignStrings.WizardStatementForm_AR_OpenItemsWithCurrentActivity;
			_arDetailOpenItemsUltraCheckEditor.Text = DesignStrings.WizardStatementForm_AR_OpenItems;
			_payStubStatementDateUltraCheckEditor.Text = DesignStrings.WizardStatementForm_StatementDate;

			// Widths are adjusted after every caption is set, so the four table panels are
			// measured with the translated text.
			this.AdjustWidthPerTableLayoutPanels(new List<TableLayoutPanel>
			{
				_mainLayoutPanel,
				_headingInfoLayoutPanel,
				_arInfoLayoutPanel,
				_payStubInfoLayoutPanel
			}.AsReadOnly());
		}

		protected override CustomReportLayout GetDefaultLayout() => CustomReportLayout.DefaultStatementLayout;

		protected override void LoadCustomFormat()
		{
			LoadFormatDescription(_descriptionUltraTextEditor);

			// Heading and pay stub options each live in one section, so they receive that section.
			// A/R options span Detail, StatementFooter and ReportFooter, so LoadArInformation gets
			// the whole layout.
			LoadHeadingInformation(_customLayout.Sections["ReportHeader"]);
			LoadArInformation(_customLayout);
			LoadPayStubInformation(_customLayout.Sections["ReportFooter"]);
		}

		protected override void UpdateCustomFormat()
		{
			UpdateFormatDescription(_descriptionUltraTextEditor);

			// Writes back in the order heading, A/R, pay stub. A/R and pay stub both edit
			// ReportFooter, but only through different tags.
			UpdateHeadingInformation(_customLayout);
			UpdateArInformation(_customLayout);
			UpdatePayStubInformation(_customLayout);
		}

		protected override void Wizard_SelectedIndexChanged(object sender, EventArgs e)
		{
			// With four tabs, index 0 disables Back and index 3 disables Next. This keeps the
			// decrement and increment in Back_Click and Next_Click inside the valid tab range.
			_backButton.Enabled = _wizardTabControl.SelectedIndex > 0;
			_nextButton.Enabled = _wizardTabControl.SelectedIndex < _wizardTabControl.TabCount - 1;

			base.Wizard_SelectedIndexChanged(sender, e);
		}

		private void LoadHeadingInformation([NotNull] ReportSection reportHeader)
		{
			// A box is checked exactly when a control with its tag exists in the section; if no
			// tag exists, the box is unchecked.
			_firmNameUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_firm_name");
			_firmName2UltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_firm_name_2");

			_firmPrimaryAddressUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_firm_primary_address");
			_firmPrimaryPhoneNumberUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_firm_primary_phone_number");

			_firmEmailUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_firm_email");
			_firmWebsiteUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_firm_website");

			// The logo option is loaded by a shared helper that fills the check box, the path text
			// box and the browse button together.
			LoadFirmLogoInformation(reportHeader, _logoUltraCheckEditor, _logoUltraTextEditor, _logoButton);

			_clientIdUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_client_id");
			_clientNameUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_client_name");
			_clientName2UltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_client_name_2");
			_clientContactNameUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_client_contact_name");
			_clientPrimaryAddressUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_client_primary_address");

			_statementDateUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_statement_date");
			_dividerLineUltraCheckEditor.CheckedValue = reportHeader.Controls.DoesWizardTagExist("heading_statement_divider_line");
		}

		private void LoadArInformation([NotNull] CustomReportLayout statementLayout)
		{
			ReportSection detail = statementLayout.Sections["Detail"];
			ReportSection statementFooter = statementLayout.Sections["StatementFooter"];
			ReportSection reportFooter = statementLayout.Sections["ReportFooter"];

			// Each lookup returns null when no Detail control with that tag has a subreport GUID.
			// These results decide the radio selection below.
			_arLedgerSubReportGuid = GetSubReportGuid(detail, "ar_ledger");
			_arPeriodPriorSubReportGuid = GetSubReportGuid(detail, "ar_period_prior");
			_arPeriodCurrentSubReportGuid = GetSubReportGuid(detail, "ar_period_current");
			_arOpenItemsSubReportGuid = GetSubReportGuid(detail, "ar_open_items");

			// The group starts disabled. Setting _arDetailUltraCheckEditor below can raise
			// ARDetail_CheckedChanged, which enables the group when the box ends up checked.
			_arDetailRadioButtons.Enabled = false;
			// Open items take priority, then the period pair, which needs both prior and current
			// GUIDs, then the ledger. Example: only a prior-period GUID found gives index 0, not
			// 1.
			_arDetailRadioButtons.SelectedIndex = _arOpenItemsSubReportGuid != null ? 2 : _arPeriodPriorSubReportGuid != null && _arPeriodCurrentSubReportGuid != null ? 1 : 0;

			// && binds before ||. A/R detail counts as included when a ledger subreport exists, or
			// when an ar_ledger tag exists and the report definition has no stored
			// custom_report_layout (DBNull or empty).
			bool includeArDetails = _arLedgerSubReportGuid != null || detail.Controls.DoesWizardTagExist("ar_ledger") && DataSetTools.IsDBNullOrEmpty(_reportDefinition["custom_report_layout"]);
			// Any non-ledger selection also checks the box. Example: an open-items GUID gives
			// index 2, so the box is checked even with no ledger present.
			_arDetailUltraCheckEditor.CheckedValue = includeArDetails || _arDetailRadioButtons.SelectedIndex != 0;
			_arRecapUltraCheckEditor.CheckedValue = statementFooter.Controls.DoesWizardTagExist("ar_recap");
			_arAgingUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("ar_aging");
			_arDunningMessagesUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("dunning_messages");
		}

		/// <summary>
		/// Returns the GUID of the first tagged control in the section whose SubReportGuid is
		/// non-null. It returns null when no control has the tag or none of them carries a GUID.
		/// </summary>
		private static string GetSubReportGuid([NotNull] ReportSection reportSection, [NotNull] string wizardTag)
		{
			IEnumerable<ReportControl> subReports = reportSection.Controls.FindByWizardTag(wizardTag);
			foreach (ReportControl subReport in subReports)
			{
				if (subReport.SubReportGuid != null)
				{
					return subReport.SubReportGuid;
				}
			}

			return null;
		}

		private void LoadPayStubInformation([NotNull] ReportSection reportFooter)
		{
			// The sub-option boxes are loaded even when the stub itself is absent. Their enabled
			// state follows IncludePayStub_CheckedChanged.
			_includePayStubUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub");
			_payStubClientIdUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_client_id");
			_payStubClientNameUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_client_name");
			_payStubClientPhoneNumberUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_client_primary_phone_number");

			_payStubStatementDateUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_statement_date");
			_payStubAmountDueUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_amount_due");
			_payStubAmountEnclosedLineUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_amount_enclosed");

			_payStubCreditCardPaymentUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist("pay_stub_credit_card");
			_payStubArTermsUltraCheckEditor.CheckedValue = reportFooter.Controls.DoesWizardTagExist(pay_stub_ar_terms);
		}

		private void UpdateHeadingInformation([NotNull] CustomReportLayout statementLayout)
		{
			ReportSection reportHeader = statementLayout.Sections["ReportHeader"];
			DataDynamics.ActiveReports.ActiveReport report = statementLayout.Report;

			// Each call passes a tag and whether controls with that tag should be present, taken
			// from the matching check box.
			UpdateReportControls(report, reportHeader, "heading_firm_name", _firmNameUltraCheckEditor.Checked);
			UpdateReportControls(report, reportHeader, "heading_firm_name_2", _firmName2UltraCheckEditor.Checked);
			UpdateReportControls(report, reportHeader, "heading_firm_primary_address", _firmPrimaryAddressUltraCheckEditor.Checked);
			UpdateReportControls(report, reportHeader, "heading_firm_primary_phone_number", _firmPrimaryPhoneNumberUltraCheckEditor.Checked);
			UpdateReportControls(report, reportHeader, "heading_firm_email", _firmEmailUltraCheckEditor.Checked);
			UpdateReportControls(report, reportHeader, "heading_firm_website", _firmWebsiteUltraCheckEditor.Checked);
			UpdateReportControls(report, reportHeader, heading_firm_logo, _logoUltraCheckEditor.Checked);
			// Runs after the logo tag has been toggled, so the logo path from the text editor is
			// applied to the header as it now stands.
			UpdateFirmLogoInformation(reportHeader, _logoUltraCheckEditor, _logoUltraTextEditor, report);

			UpdateReportControls(report, reportHeader, "heading_client_id", _clientIdUltraCheckEditor.Checked);
			UpdateReportControls(report, reportHeader, "heading_client_name", _clientNameUltraCheckEditor.Checked);
			UpdateReportControls(report, reportHeader, "heading_client_name_2", _clientName2UltraCheckEditor.Checked);
			UpdateReportControls(report, reportHeader, "heading_client_contact_name", _clientContactNameUltraCheckEditor.Checked);
			UpdateReportControls(report, reportHeader, "heading_client_primary_address", _clientPrimaryAddressUltraCheckEditor.Checked);

			UpdateReportControls(report, reportHeader, "heading_statement_date", _statementDateUltraCheckEditor.Checked);
			UpdateReportControls(report, reportHeader, "heading_statement_divider_line", _dividerLineUltraCheckEditor.Checked);
		}

		private void UpdateArInformation([NotNull] CustomReportLayout statementLayout)
		{
			DataDynamics.ActiveReports.ActiveReport report = statementLayout.Report;
			ReportSection statementHeader = statementLayout.Sections["StatementHeader"];
			ReportSection statementFooter = statementLayout.Sections["StatementFooter"];
			ReportSection reportFooter = statementLayout.Sections["ReportFooter"];

			// -1 when A/R detail is unchecked, so none of the comparisons below match and all four
			// subreports are turned off. Example: checked with index 1 turns on prior and current
			// and turns off ledger and open items.
			int detailAr = _arDetailUltraCheckEditor.Checked ? _arDetailRadioButtons.SelectedIndex : -1;

			UpdateSubReport(statementLayout, detailAr == 0, _arLedgerSubReportGuid, SubReportInfo.StatementLedger);
			UpdateSubReport(statementLayout, detailAr == 1, _arPeriodPriorSubReportGuid, SubReportInfo.StatementPeriodPrior);
			UpdateSubReport(statementLayout, detailAr == 1, _arPeriodCurrentSubReportGuid, SubReportInfo.StatementPeriodCurrent);
			UpdateSubReport(statementLayout, detailAr == 2, _arOpenItemsSubReportGuid, SubReportInfo.StatementOpenItems);

			// In StatementHeader, ar_ledger controls appear only for the ledger option. In
			// StatementFooter they follow the detail box alone.
			UpdateReportControls(report, statementHeader, "ar_ledger", detailAr == 0);

			UpdateReportControls(report, statementFooter, "ar_ledger", _arDetailUltraCheckEditor.Checked);
			UpdateReportControls(report, statementFooter, "ar_recap", _arRecapUltraCheckEditor.Checked);

			UpdateReportControls(report, reportFooter, "ar_aging", _arAgingUltraCheckEditor.Checked);
			UpdateReportControls(report, reportFooter, "dunning_messages", _arDunningMessagesUltraCheckEditor.Checked);

			// Heights are adjusted only after every control change, because the shrink test counts
			// the controls that remain in each section.
			AdjustSectionHeight(statementLayout, "StatementHeader");
			AdjustSectionHeight(statementLayout, "Detail");
			AdjustSectionHeight(statementLayout, "StatementFooter");
		}

		/// <summary>
		/// Compares a section of the edited layout with the same-named section of _defaultLayout;
		/// both layouts must contain sectionName.
		/// </summary>
		private void AdjustSectionHeight(CustomReportLayout statementLayout, string sectionName)
		{
			DataDynamics.ActiveReports.Section defaultSection = _defaultLayout.Sections[sectionName].Section;
			DataDynamics.ActiveReports.Section section = statementLayout.Sections[sectionName].Section;

			// If the section can shrink and holds no controls, its height is set to 0. Otherwise
			// it is raised to at least the default height, and a taller section keeps its height.
			// Example: with a default of 0.5, an empty shrinkable section becomes 0, and a 0.2
			// section with controls becomes 0.5.
			if (section.CanShrink && section.Controls.Count == 0)
			{
				// Minimize the height of this section
				section.Height = 0f;
			}
			else if (section.Height < defaultSection.Height)
			{
				section.Height = defaultSection.Height;
			}
		}

		private void UpdatePayStubInformation([NotNull] CustomReportLayout statementLayout)
		{
			ReportSection reportFooter = statementLayout.Sections["ReportFooter"];
			DataDynamics.ActiveReports.ActiveReport report = statementLayout.Report;

			// Every stub option is ANDed with includePayStub, so unchecking the stub removes all
			// its parts even while the disabled option boxes stay checked.
			bool includePayStub = _includePayStubUltraCheckEditor.Checked;
			UpdateReportControls(report, reportFooter, "pay_stub", includePayStub);
			UpdateReportControls(report, reportFooter, "pay_stub_client_id", includePayStub && _payStubClientIdUltraCheckEditor.Checked);
			UpdateReportControls(report, reportFooter, "pay_stub_client_name", includePayStub && _payStubClientNameUltraCheckEditor.Checked);
			UpdateReportControls(report, reportFooter, "pay_stub_client_primary_phone_number", includePayStub && _payStubClientPhoneNumberUltraCheckEditor.Checked);

			UpdateReportControls(report, reportFooter, "pay_stub_statement_date", includePayStub && _payStubStatementDateUltraCheckEditor.Checked);
			UpdateReportControls(report, reportFooter, "pay_stub_amount_due", includePayStub && _payStubAmountDueUltraCheckEditor.Checked);
			UpdateReportControls(report, reportFooter, "pay_stub_amount_enclosed", includePayStub && _payStubAmountEnclosedLineUltraCheckEditor.Checked);

			UpdateReportControls(report, reportFooter, "pay_stub_credit_card", includePayStub && _payStubCreditCardPaymentUltraCheckEditor.Checked);
			UpdateReportControls(report, reportFooter, pay_stub_ar_terms, includePayStub && _payStubArTermsUltraCheckEditor.Checked);
		}

		private void Back_Click(object sender, EventArgs e)
		{
			// Relies on Wizard_SelectedIndexChanged having disabled Back on the first tab;
			// likewise Next is disabled on the last tab.
			_wizardTabControl.SelectedIndex--;
		}

		private void Next_Click(object sender, EventArgs e)
		{
			_wizardTabControl.SelectedIndex++;
		}

		private void Finish_Click(object sender, EventArgs e)
		{
			// Hands the base handler the description editor, the tab control and the main page so
			// it can act on the description page when finishing.
			HandleFinish_Click(_descriptionUltraTextEditor, _wizardTabControl, _mainTabPage);
		}

		private void Cancel_Click(object sender, EventArgs e)
		{
			HandleCancel_Click();
		}

		private void Logo_Click(object sender, EventArgs e)
		{
			HandleLogo_Click(_logoUltraTextEditor);
		}

		private void ARDetail_CheckedChanged(object sender, EventArgs e)
		{
			// The radio group is usable only while A/R detail is checked. Its selection is kept
			// when the group is disabled, but UpdateArInformation ignores it.
			_arDetailRadioButtons.Enabled = _arDetailUltraCheckEditor.Checked;
		}

		private void IncludePayStub_CheckedChanged(object sender, EventArgs e)
		{
			// The chained assignment enables or disables all eight stub options together.
			// InitializeComponent creates them disabled, so they stay off until the include box is
			// checked.
			_payStubClientIdUltraCheckEditor.Enabled = _payStubClientNameUltraCheckEditor.Enabled = _payStubClientPhoneNumberUltraCheckEditor.Enabled = _payStubStatementDateUltraCheckEditor.Enabled = _payStubCreditCardPaymentUltraCheckEditor.Enabled = _payStubArTermsUltraCheckEditor.Enabled = _payStubAmountDueUltraCheckEditor.Enabled = _payStubAmountEnclosedLineUltraCheckEditor.Enabled = _includePayStubUltraCheckEditor.Checked;
		}

		private void Logo_CheckedChanged(object sender, EventArgs e)
		{
			HandleLogo_CheckedChanged(_logoUltraTextEditor, _logoUltraCheckEditor, _logoButton);
		}

		/// <summary>
		/// Adds the tab pages in the order main, heading, A/R, pay stub; that order fixes the
		/// indexes used by the navigation buttons. The button panel flows right to left, so Cancel,
		/// added first, sits rightmost and Back sits leftmost.
		/// </summary>
		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Style", "IDE0022:Simplify Method", Justification = "Expression Bodied methods are not supported by the .NET TranslationGeneration project")]
		private void InitializeComponent()
		{
			this._wizardPanel = new System.Windows.Forms.Panel();
			this._wizardTabControl = new System.Windows.Forms.TabControl();
			this._mainTabPage = new System.Windows.Forms.TabPage();
			this._mainLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._mainInstructionLabel = new CaptionLabel();
			this._descriptionLabel = new CaptionLabel();
			this._descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._mainPictureBox = new System.Windows.Forms.PictureBox();
			this._headingInformationTabPage = new System.Windows.Forms.TabPage();
			this._headingInfoLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._headingInformationInstructionLabel = new CaptionLabel();
			this._firmInformationHeaderLabel = new CaptionHeaderLabel();
			this._firmNameUltraCheckEditor = new CaptionUltraCheckEditor();
			this._firmName2UltraCheckEditor = new CaptionUltraCheckEditor();
			this._firmPrimaryAddressUltraCheckEditor = new CaptionUltraCheckEditor();
			this._firmPrimaryPhoneNumberUltraCheckEditor = new CaptionUltraCheckEditor();
			this._firmEmailUltraCheckEditor = new CaptionUltraCheckEditor();
			this._firmWebsiteUltraCheckEditor = new CaptionUltraCheckEditor();
			this._logoLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._logoUltraCheckEditor = new CaptionUltraCheckEditor();
			this._logoUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._logoButton = new System.Windows.Forms.Button();
			this._clientInformationHeaderLabel = new CaptionHeaderLabel();
			this._clientIdUltraCheckEditor = new CaptionUltraCheckEditor();
			this._clientNameUltraCheckEditor = new CaptionUltraCheckEditor();
			this._clientName2UltraCheckEditor = new CaptionUltraCheckEditor();
			this._clientContactNameUltraCheckEditor = new CaptionUltraCheckEditor();
			this._clientPrimaryAddressUltraCheckEditor = new CaptionUltraCheckEditor();
			this._statementInformationHeaderLabel = new CaptionHeaderLabel();
			this._statementDateUltraCheckEditor = new CaptionUltraCheckEditor();
			this._dividerLineUltraCheckEditor = new CaptionUltraCheckEditor();
			this._headingPictureBox = new System.Windows.Forms.PictureBox();
			this._arInformationTabPage = new System.Windows.Forms.TabPage();
			this._arInfoLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._arInformationInstructionLabel = new CaptionLabel();
			this._arRecapUltraCheckEditor = new CaptionUltraCheckEditor();
			this._arDetailUltraCheckEditor = new CaptionUltraCheckEditor();
			this._arDetailLedgerUltraCheckEditor = new CaptionUltraCheckEditor();
			this._arDetailLedgerOpenUltraCheckEditor = new CaptionUltraCheckEditor();
			this._arDetailOpenItemsUltraCheckEditor = new CaptionUltraCheckEditor();
			this._arAgingUltraCheckEditor = new CaptionUltraCheckEditor();
			this._arDunningMessagesUltraCheckEditor = new CaptionUltraCheckEditor();
			this._arPictureBox = new System.Windows.Forms.PictureBox();
			this._payStubInformationTabPage = new System.Windows.Forms.TabPage();
			this._payStubInfoLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._payStubInformationInstructionLabel = new CaptionLabel();
			this._includePayStubUltraCheckEditor = new CaptionUltraCheckEditor();
			this._payStubOptionsHeaderLabel = new CaptionHeaderLabel();
			this._payStubClientIdUltraCheckEditor = new CaptionUltraCheckEditor();
			this._payStubClientNameUltraCheckEditor = new CaptionUltraCheckEditor();
			this._payStubClientPhoneNumberUltraCheckEditor = new CaptionUltraCheckEditor();
			this._payStubStatementDateUltraCheckEditor = new CaptionUltraCheckEditor();
			this._payStubAmountDueUltraCheckEditor = new CaptionUltraCheckEditor();
			this._payStubAmountEnclosedLineUltraCheckEditor = new CaptionUltraCheckEditor();
			this._payStubCreditCardPaymentUltraCheckEditor = new CaptionUltraCheckEditor();
			this._payStubArTermsUltraCheckEditor = new CaptionUltraCheckEditor();
			this._payStubPictureBox = new System.Windows.Forms.PictureBox();
			this._buttonLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._cancelButton = new System.Windows.Forms.Button();
			this._finishButton = new System.Windows.Forms.Button();
			this._nextButton = new System.Windows.Forms.Button();
			this._backButton = new System.Windows.Forms.Button();
			this._wizardPanel.SuspendLayout();
			this._wizardTabControl.SuspendLayout();
			this._mainTabPage.SuspendLayout();
			this._mainLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._mainPictureBox)).BeginInit();
			this._headingInformationTabPage.SuspendLayout();
			this._headingInfoLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._firmNameUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._firmName2UltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._firmPrimaryAddressUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._firmPrimaryPhoneNumberUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._firmEmailUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._firmWebsiteUltraCheckEditor)).BeginInit();
			this._logoLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._logoUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._logoUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._clientIdUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._clientNameUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._clientName2UltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._clientContactNameUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._clientPrimaryAddressUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._statementDateUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._dividerLineUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._headingPictureBox)).BeginInit();
			this._arInformationTabPage.SuspendLayout();
			this._arInfoLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._arRecapUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._arDetailUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._arDetailLedgerUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._arDetailLedgerOpenUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._arDetailOpenItemsUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._arAgingUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._arDunningMessagesUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._arPictureBox)).BeginInit();
			this._payStubInformationTabPage.SuspendLayout();
			this._payStubInfoLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._includePayStubUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubClientIdUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubClientNameUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubClientPhoneNumberUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubStatementDateUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubAmountDueUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubAmountEnclosedLineUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubCreditCardPaymentUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubArTermsUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubPictureBox)).BeginInit();
			this._buttonLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _wizardPanel
			// 
			this._wizardPanel.Controls.Add(this._wizardTabControl);
			this._wizardPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._wizardPanel.Location = new System.Drawing.Point(0, 0);
			this._wizardPanel.Name = "_wizardPanel";
			this._wizardPanel.Padding = new System.Windows.Forms.Padding(4, 4, 2, 4);
			this._wizardPanel.Size = new System.Drawing.Size(680, 472);
			this._wizardPanel.TabIndex = 0;
			// 
			// _wizardTabControl
			// 
			this._wizardTabControl.Controls.Add(this._mainTabPage);
			this._wizardTabControl.Controls.Add(this._headingInformationTabPage);
			this._wizardTabControl.Controls.Add(this._arInformationTabPage);
			this._wizardTabControl.Controls.Add(this._payStubInformationTabPage);
			this._wizardTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._wizardTabControl.Location = new System.Drawing.Point(4, 4);
			this._wizardTabControl.Name = "_wizardTabControl";
			this._wizardTabControl.SelectedIndex = 0;
			this._wizardTabControl.Size = new System.Drawing.Size(674, 464);
			this._wizardTabControl.TabIndex = 0;
			// 
			// _mainTabPage
			// 
			this._mainTabPage.Controls.Add(this._mainLayoutPanel);
			this._mainTabPage.Controls.Add(this._mainPictureBox);
			this._mainTabPage.Location = new System.Drawing.Point(4, 22);
			this._mainTabPage.Name = "_mainTabPage";
			this._mainTabPage.Padding = new System.Windows.Forms.Padding(8, 16, 8, 22);
			this._mainTabPage.Size = new System.Drawing.Size(666, 438);
			this._mainTabPage.TabIndex = 0;
			// 
			// _mainLayoutPanel
			// 
			this._mainLayoutPanel.AutoSize = true;
			this._mainLayoutPanel.ColumnCount = 1;
			this._mainLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._mainLayoutPanel.Controls.Add(this._mainInstructionLabel, 0, 0);
			this._mainLayoutPanel.Controls.Add(this._descriptionLabel, 0, 2);
			this._mainLayoutPanel.Controls.Add(this._descriptionUltraTextEditor, 0, 3);
			this._mainLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._mainLayoutPanel.Location = new System.Drawing.Point(317, 16);
			this._mainLayoutPanel.Name = "_mainLayoutPanel";
			this._mainLayoutPanel.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this._mainLayoutPanel.RowCount = 5;
			this._mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 25F));
			this._mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._mainLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 75F));
			this._mainLayoutPanel.Size = new System.Drawing.Size(341, 400);
			this._mainLayoutPanel.TabIndex = 1;
			// 
			// _mainInstructionLabel
			// 
			this._mainInstructionLabel.AddColon = false;
			this._mainInstructionLabel.AutoSize = true;
			this._mainInstructionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._mainInstructionLabel.Location = new System.Drawing.Point(16, 0);
			this._mainInstructionLabel.Margin = new System.Windows.Forms.Padding(0);
			this._mainInstructionLabel.MinimumSize = new System.Drawing.Size(0, 24);
			this._mainInstructionLabel.Name = "_mainInstructionLabel";
			this._mainInstructionLabel.Size = new System.Drawing.Size(325, 24);
			this._mainInstructionLabel.TabIndex = 0;
			this._mainInstructionLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// _descriptionLabel
			// 
			this._descriptionLabel.AutoSize = true;
			this._descriptionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._descriptionLabel.Location = new System.Drawing.Point(16, 114);
			this._descriptionLabel.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this._descriptionLabel.Name = "_descriptionLabel";
			this._descriptionLabel.Size = new System.Drawing.Size(325, 16);
			this._descriptionLabel.TabIndex = 1;
			// 
			// _descriptionUltraTextEditor
			// 
			this._descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Left;
			this._descriptionUltraTextEditor.Location = new System.Drawing.Point(16, 130);
			this._descriptionUltraTextEditor.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
			this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
			this._descriptionUltraTextEditor.Size = new System.Drawing.Size(320, 21);
			this._descriptionUltraTextEditor.TabIndex = 2;
			// 
			// _mainPictureBox
			// 
			this._mainPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._mainPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
			this._mainPictureBox.Location = new System.Drawing.Point(8, 16);
			this._mainPictureBox.MaximumSize = new System.Drawing.Size(309, 400);
			this._mainPictureBox.MinimumSize = new System.Drawing.Size(309, 400);
			this._mainPictureBox.Name = "_mainPictureBox";
			this._mainPictureBox.Size = new System.Drawing.Size(309, 400);
			this._mainPictureBox.TabIndex = 0;
			this._mainPictureBox.TabStop = false;
			// 
			// _headingInformationTabPage
			// 
			this._headingInformationTabPage.Controls.Add(this._headingInfoLayoutPanel);
			this._headingInformationTabPage.Controls.Add(this._headingPictureBox);
			this._headingInformationTabPage.Location = new System.Drawing.Point(4, 22);
			this._headingInformationTabPage.Name = "_headingInformationTabPage";
			this._headingInformationTabPage.Padding = new System.Windows.Forms.Padding(8, 16, 8, 22);
			this._headingInformationTabPage.Size = new System.Drawing.Size(666, 438);
			this._headingInformationTabPage.TabIndex = 1;
			// 
			// _headingInfoLayoutPanel
			// 
			this._headingInfoLayoutPanel.AutoSize = true;
			this._headingInfoLayoutPanel.ColumnCount = 3;
			this._headingInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this._headingInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._headingInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._headingInfoLayoutPanel.Controls.Add(this._headingInformationInstructionLabel, 0, 0);
			this._headingInfoLayoutPanel.Controls.Add(this._firmInformationHeaderLabel, 0, 1);
			this._headingInfoLayoutPanel.Controls.Add(this._firmNameUltraCheckEditor, 1, 2);
			this._headingInfoLayoutPanel.Controls.Add(this._firmName2UltraCheckEditor, 1, 3);
			this._headingInfoLayoutPanel.Controls.Add(this._firmPrimaryAddressUltraCheckEditor, 1, 4);
			this._headingInfoLayoutPanel.Controls.Add(this._firmPrimaryPhoneNumberUltraCheckEditor, 2, 2);
			this._headingInfoLayoutPanel.Controls.Add(this._firmEmailUltraCheckEditor, 2, 3);
			this._headingInfoLayoutPanel.Controls.Add(this._firmWebsiteUltraCheckEditor, 2, 4);
			this._headingInfoLayoutPanel.Controls.Add(this._logoLayoutPanel, 1, 5);
			this._headingInfoLayoutPanel.Controls.Add(this._clientInformationHeaderLabel, 0, 6);
			this._headingInfoLayoutPanel.Controls.Add(this._clientIdUltraCheckEditor, 1, 7);
			this._headingInfoLayoutPanel.Controls.Add(this._clientNameUltraCheckEditor, 1, 8);
			this._headingInfoLayoutPanel.Controls.Add(this._clientName2UltraCheckEditor, 1, 9);
			this._headingInfoLayoutPanel.Controls.Add(this._clientContactNameUltraCheckEditor, 2, 7);
			this._headingInfoLayoutPanel.Controls.Add(this._clientPrimaryAddressUltraCheckEditor, 2, 8);
			this._headingInfoLayoutPanel.Controls.Add(this._statementInformationHeaderLabel, 0, 10);
			this._headingInfoLayoutPanel.Controls.Add(this._statementDateUltraCheckEditor, 1, 11);
			this._headingInfoLayoutPanel.Controls.Add(this._dividerLineUltraCheckEditor, 2, 11);
			this._headingInfoLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._headingInfoLayoutPanel.Location = new System.Drawing.Point(317, 16);
			this._headingInfoLayoutPanel.Name = "_headingInfoLayoutPanel";
			this._headingInfoLayoutPanel.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this._headingInfoLayoutPanel.RowCount = 14;
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
			this._headingInfoLayoutPanel.Size = new System.Drawing.Size(341, 400);
			this._headingInfoLayoutPanel.TabIndex = 1;
			// 
			// _headingInformationInstructionLabel
			// 
			this._headingInformationInstructionLabel.AddColon = false;
			this._headingInformationInstructionLabel.AutoSize = true;
			this._headingInfoLayoutPanel.SetColumnSpan(this._headingInformationInstructionLabel, 3);
			this._headingInformationInstructionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._headingInformationInstructionLabel.Location = new System.Drawing.Point(16, 0);
			this._headingInformationInstructionLabel.Margin = new System.Windows.Forms.Padding(0);
			this._headingInformationInstructionLabel.Name = "_headingInformationInstructionLabel";
			this._headingInformationInstructionLabel.Size = new System.Drawing.Size(325, 24);
			this._headingInformationInstructionLabel.TabIndex = 0;
			this._headingInformationInstructionLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// _firmInformationHeaderLabel
			// 
			this._firmInformationHeaderLabel.AutoSize = true;
			this._headingInfoLayoutPanel.SetColumnSpan(this._firmInformationHeaderLabel, 3);
			this._firmInformationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._firmInformationHeaderLabel.Location = new System.Drawing.Point(16, 36);
			this._firmInformationHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
			this._firmInformationHeaderLabel.Name = "_firmInformationHeaderLabel";
			this._firmInformationHeaderLabel.Size = new System.Drawing.Size(325, 28);
			this._firmInformationHeaderLabel.TabIndex = 1;
			// 
			// _firmNameUltraCheckEditor
			// 
			this._firmNameUltraCheckEditor.AutoSize = true;
			this._firmNameUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._firmNameUltraCheckEditor.Location = new System.Drawing.Point(35, 67);
			this._firmNameUltraCheckEditor.Name = "_firmNameUltraCheckEditor";
			this._firmNameUltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._firmNameUltraCheckEditor.TabIndex = 2;
			// 
			// _firmName2UltraCheckEditor
			// 
			this._firmName2UltraCheckEditor.AutoSize = true;
			this._firmName2UltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._firmName2UltraCheckEditor.Location = new System.Drawing.Point(35, 91);
			this._firmName2UltraCheckEditor.Name = "_firmName2UltraCheckEditor";
			this._firmName2UltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._firmName2UltraCheckEditor.TabIndex = 3;
			// 
			// _firmPrimaryAddressUltraCheckEditor
			// 
			this._firmPrimaryAddressUltraCheckEditor.AutoSize = true;
			this._firmPrimaryAddressUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._firmPrimaryAddressUltraCheckEditor.Location = new System.Drawing.Point(35, 115);
			this._firmPrimaryAddressUltraCheckEditor.Name = "_firmPrimaryAddressUltraCheckEditor";
			this._firmPrimaryAddressUltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._firmPrimaryAddressUltraCheckEditor.TabIndex = 4;
			// 
			// _firmPrimaryPhoneNumberUltraCheckEditor
			// 
			this._firmPrimaryPhoneNumberUltraCheckEditor.AutoSize = true;
			this._firmPrimaryPhoneNumberUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._firmPrimaryPhoneNumberUltraCheckEditor.Location = new System.Drawing.Point(189, 67);
			this._firmPrimaryPhoneNumberUltraCheckEditor.Name = "_firmPrimaryPhoneNumberUltraCheckEditor";
			this._firmPrimaryPhoneNumberUltraCheckEditor.Size = new System.Drawing.Size(149, 18);
			this._firmPrimaryPhoneNumberUltraCheckEditor.TabIndex = 5;
			// 
			// _firmEmailUltraCheckEditor
			// 
			this._firmEmailUltraCheckEditor.AutoSize = true;
			this._firmEmailUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._firmEmailUltraCheckEditor.Location = new System.Drawing.Point(189, 91);
			this._firmEmailUltraCheckEditor.Name = "_firmEmailUltraCheckEditor";
			this._firmEmailUltraCheckEditor.Size = new System.Drawing.Size(149, 18);
			this._firmEmailUltraCheckEditor.TabIndex = 6;
			// 
			// _firmWebsiteUltraCheckEditor
			// 
			this._firmWebsiteUltraCheckEditor.AutoSize = true;
			this._firmWebsiteUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._firmWebsiteUltraCheckEditor.Location = new System.Drawing.Point(189, 115);
			this._firmWebsiteUltraCheckEditor.Name = "_firmWebsiteUltraCheckEditor";
			this._firmWebsiteUltraCheckEditor.Size = new System.Drawing.Size(149, 18);
			this._firmWebsiteUltraCheckEditor.TabIndex = 7;
			// 
			// _logoLayoutPanel
			// 
			this._logoLayoutPanel.AutoSize = true;
			this._headingInfoLayoutPanel.SetColumnSpan(this._logoLayoutPanel, 2);
			this._logoLayoutPanel.Controls.Add(this._logoUltraCheckEditor);
			this._logoLayoutPanel.Controls.Add(this._logoUltraTextEditor);
			this._logoLayoutPanel.Controls.Add(this._logoButton);
			this._logoLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._logoLayoutPanel.Location = new System.Drawing.Point(32, 148);
			this._logoLayoutPanel.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
			this._logoLayoutPanel.Name = "_logoLayoutPanel";
			this._logoLayoutPanel.Size = new System.Drawing.Size(309, 28);
			this._logoLayoutPanel.TabIndex = 8;
			// 
			// _logoUltraCheckEditor
			// 
			this._logoUltraCheckEditor.AddColon = true;
			this._logoUltraCheckEditor.AutoSize = true;
			this._logoUltraCheckEditor.Location = new System.Drawing.Point(3, 3);
			this._logoUltraCheckEditor.Name = "_logoUltraCheckEditor";
			this._logoUltraCheckEditor.Size = new System.Drawing.Size(24, 17);
			this._logoUltraCheckEditor.TabIndex = 0;
			this._logoUltraCheckEditor.Text = ":";
			this._logoUltraCheckEditor.CheckedChanged += new System.EventHandler(this.Logo_CheckedChanged);
			// 
			// _logoUltraTextEditor
			// 
			this._logoUltraTextEditor.Location = new System.Drawing.Point(33, 0);
			this._logoUltraTextEditor.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this._logoUltraTextEditor.Name = "_logoUltraTextEditor";
			this._logoUltraTextEditor.ReadOnly = true;
			this._logoUltraTextEditor.Size = new System.Drawing.Size(240, 21);
			this._logoUltraTextEditor.TabIndex = 1;
			// 
			// _logoButton
			// 
			this._logoButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._logoButton.Location = new System.Drawing.Point(279, 0);
			this._logoButton.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
			this._logoButton.Name = "_logoButton";
			this._logoButton.Size = new System.Drawing.Size(24, 21);
			this._logoButton.TabIndex = 2;
			this._logoButton.Click += new System.EventHandler(this.Logo_Click);
			// 
			// _clientInformationHeaderLabel
			// 
			this._clientInformationHeaderLabel.AutoSize = true;
			this._headingInfoLayoutPanel.SetColumnSpan(this._clientInformationHeaderLabel, 3);
			this._clientInformationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._clientInformationHeaderLabel.Location = new System.Drawing.Point(16, 188);
			this._clientInformationHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
			this._clientInformationHeaderLabel.Name = "_clientInformationHeaderLabel";
			this._clientInformationHeaderLabel.Size = new System.Drawing.Size(325, 28);
			this._clientInformationHeaderLabel.TabIndex = 9;
			// 
			// _clientIdUltraCheckEditor
			// 
			this._clientIdUltraCheckEditor.AutoSize = true;
			this._clientIdUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._clientIdUltraCheckEditor.Location = new System.Drawing.Point(35, 219);
			this._clientIdUltraCheckEditor.Name = "_clientIdUltraCheckEditor";
			this._clientIdUltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._clientIdUltraCheckEditor.TabIndex = 10;
			// 
			// _clientNameUltraCheckEditor
			// 
			this._clientNameUltraCheckEditor.AutoSize = true;
			this._clientNameUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._clientNameUltraCheckEditor.Location = new System.Drawing.Point(35, 243);
			this._clientNameUltraCheckEditor.Name = "_clientNameUltraCheckEditor";
			this._clientNameUltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._clientNameUltraCheckEditor.TabIndex = 11;
			// 
			// _clientName2UltraCheckEditor
			// 
			this._clientName2UltraCheckEditor.AutoSize = true;
			this._clientName2UltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._clientName2UltraCheckEditor.Location = new System.Drawing.Point(35, 267);
			this._clientName2UltraCheckEditor.Name = "_clientName2UltraCheckEditor";
			this._clientName2UltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._clientName2UltraCheckEditor.TabIndex = 12;
			// 
			// _clientContactNameUltraCheckEditor
			// 
			this._clientContactNameUltraCheckEditor.AutoSize = true;
			this._clientContactNameUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._clientContactNameUltraCheckEditor.Location = new System.Drawing.Point(189, 219);
			this._clientContactNameUltraCheckEditor.Name = "_clientContactNameUltraCheckEditor";
			this._clientContactNameUltraCheckEditor.Size = new System.Drawing.Size(149, 18);
			this._clientContactNameUltraCheckEditor.TabIndex = 13;
			// 
			// _clientPrimaryAddressUltraCheckEditor
			// 
			this._clientPrimaryAddressUltraCheckEditor.AutoSize = true;
			this._clientPrimaryAddressUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._clientPrimaryAddressUltraCheckEditor.Location = new System.Drawing.Point(189, 243);
			this._clientPrimaryAddressUltraCheckEditor.Name = "_clientPrimaryAddressUltraCheckEditor";
			this._clientPrimaryAddressUltraCheckEditor.Size = new System.Drawing.Size(149, 18);
			this._clientPrimaryAddressUltraCheckEditor.TabIndex = 14;
			// 
			// _statementInformationHeaderLabel
			// 
			this._statementInformationHeaderLabel.AutoSize = true;
			this._headingInfoLayoutPanel.SetColumnSpan(this._statementInformationHeaderLabel, 3);
			this._statementInformationHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._statementInformationHeaderLabel.Location = new System.Drawing.Point(16, 300);
			this._statementInformationHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
			this._statementInformationHeaderLabel.Name = "_statementInformationHeaderLabel";
			this._statementInformationHeaderLabel.Size = new System.Drawing.Size(325, 28);
			this._statementInformationHeaderLabel.TabIndex = 15;
			// 
			// _statementDateUltraCheckEditor
			// 
			this._statementDateUltraCheckEditor.AutoSize = true;
			this._statementDateUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._statementDateUltraCheckEditor.Location = new System.Drawing.Point(35, 331);
			this._statementDateUltraCheckEditor.Name = "_statementDateUltraCheckEditor";
			this._statementDateUltraCheckEditor.Size = new System.Drawing.Size(148, 18);
			this._statementDateUltraCheckEditor.TabIndex = 16;
			// 
			// _dividerLineUltraCheckEditor
			// 
			this._dividerLineUltraCheckEditor.AutoSize = true;
			this._dividerLineUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._dividerLineUltraCheckEditor.Location = new System.Drawing.Point(189, 331);
			this._dividerLineUltraCheckEditor.Name = "_dividerLineUltraCheckEditor";
			this._dividerLineUltraCheckEditor.Size = new System.Drawing.Size(149, 18);
			this._dividerLineUltraCheckEditor.TabIndex = 17;
			// 
			// _headingPictureBox
			// 
			this._headingPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._headingPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
			this._headingPictureBox.Location = new System.Drawing.Point(8, 16);
			this._headingPictureBox.MaximumSize = new System.Drawing.Size(309, 400);
			this._headingPictureBox.MinimumSize = new System.Drawing.Size(309, 400);
			this._headingPictureBox.Name = "_headingPictureBox";
			this._headingPictureBox.Size = new System.Drawing.Size(309, 400);
			this._headingPictureBox.TabIndex = 0;
			this._headingPictureBox.TabStop = false;
			// 
			// _arInformationTabPage
			// 
			this._arInformationTabPage.Controls.Add(this._arInfoLayoutPanel);
			this._arInformationTabPage.Controls.Add(this._arPictureBox);
			this._arInformationTabPage.Location = new System.Drawing.Point(4, 22);
			this._arInformationTabPage.Name = "_arInformationTabPage";
			this._arInformationTabPage.Padding = new System.Windows.Forms.Padding(8, 16, 8, 22);
			this._arInformationTabPage.Size = new System.Drawing.Size(666, 438);
			this._arInformationTabPage.TabIndex = 3;
			// 
			// _arInfoLayoutPanel
			// 
			this._arInfoLayoutPanel.AutoSize = true;
			this._arInfoLayoutPanel.ColumnCount = 3;
			this._arInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this._arInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this._arInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._arInfoLayoutPanel.Controls.Add(this._arInformationInstructionLabel, 0, 0);
			this._arInfoLayoutPanel.Controls.Add(this._arRecapUltraCheckEditor, 1, 2);
			this._arInfoLayoutPanel.Controls.Add(this._arDetailUltraCheckEditor, 1, 4);
			this._arInfoLayoutPanel.Controls.Add(this._arDetailLedgerUltraCheckEditor, 2, 5);
			this._arInfoLayoutPanel.Controls.Add(this._arDetailLedgerOpenUltraCheckEditor, 2, 6);
			this._arInfoLayoutPanel.Controls.Add(this._arDetailOpenItemsUltraCheckEditor, 2, 7);
			this._arInfoLayoutPanel.Controls.Add(this._arAgingUltraCheckEditor, 1, 9);
			this._arInfoLayoutPanel.Controls.Add(this._arDunningMessagesUltraCheckEditor, 1, 11);
			this._arInfoLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arInfoLayoutPanel.Location = new System.Drawing.Point(317, 16);
			this._arInfoLayoutPanel.Name = "_arInfoLayoutPanel";
			this._arInfoLayoutPanel.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this._arInfoLayoutPanel.RowCount = 13;
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._arInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this._arInfoLayoutPanel.Size = new System.Drawing.Size(341, 400);
			this._arInfoLayoutPanel.TabIndex = 1;
			// 
			// _arInformationInstructionLabel
			// 
			this._arInformationInstructionLabel.AddColon = false;
			this._arInformationInstructionLabel.AutoSize = true;
			this._arInfoLayoutPanel.SetColumnSpan(this._arInformationInstructionLabel, 3);
			this._arInformationInstructionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arInformationInstructionLabel.Location = new System.Drawing.Point(16, 0);
			this._arInformationInstructionLabel.Margin = new System.Windows.Forms.Padding(0);
			this._arInformationInstructionLabel.MinimumSize = new System.Drawing.Size(0, 24);
			this._arInformationInstructionLabel.Name = "_arInformationInstructionLabel";
			this._arInformationInstructionLabel.Size = new System.Drawing.Size(325, 24);
			this._arInformationInstructionLabel.TabIndex = 0;
			this._arInformationInstructionLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// _arRecapUltraCheckEditor
			// 
			this._arRecapUltraCheckEditor.AutoSize = true;
			this._arInfoLayoutPanel.SetColumnSpan(this._arRecapUltraCheckEditor, 2);
			this._arRecapUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arRecapUltraCheckEditor.Location = new System.Drawing.Point(32, 60);
			this._arRecapUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0);
			this._arRecapUltraCheckEditor.MinimumSize = new System.Drawing.Size(0, 24);
			this._arRecapUltraCheckEditor.Name = "_arRecapUltraCheckEditor";
			this._arRecapUltraCheckEditor.Size = new System.Drawing.Size(309, 24);
			this._arRecapUltraCheckEditor.TabIndex = 1;
			// 
			// _arDetailUltraCheckEditor
			// 
			this._arDetailUltraCheckEditor.AutoSize = true;
			this._arInfoLayoutPanel.SetColumnSpan(this._arDetailUltraCheckEditor, 2);
			this._arDetailUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arDetailUltraCheckEditor.Location = new System.Drawing.Point(32, 120);
			this._arDetailUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0);
			this._arDetailUltraCheckEditor.MinimumSize = new System.Drawing.Size(0, 24);
			this._arDetailUltraCheckEditor.Name = "_arDetailUltraCheckEditor";
			this._arDetailUltraCheckEditor.Size = new System.Drawing.Size(309, 24);
			this._arDetailUltraCheckEditor.TabIndex = 2;
			this._arDetailUltraCheckEditor.CheckedChanged += new System.EventHandler(this.ARDetail_CheckedChanged);
			// 
			// _arDetailLedgerUltraCheckEditor
			// 
			this._arDetailLedgerUltraCheckEditor.AutoSize = true;
			this._arDetailLedgerUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arDetailLedgerUltraCheckEditor.Location = new System.Drawing.Point(48, 152);
			this._arDetailLedgerUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this._arDetailLedgerUltraCheckEditor.MinimumSize = new System.Drawing.Size(0, 24);
			this._arDetailLedgerUltraCheckEditor.Name = "_arDetailLedgerUltraCheckEditor";
			this._arDetailLedgerUltraCheckEditor.Size = new System.Drawing.Size(293, 24);
			this._arDetailLedgerUltraCheckEditor.TabIndex = 3;
			// 
			// _arDetailLedgerOpenUltraCheckEditor
			// 
			this._arDetailLedgerOpenUltraCheckEditor.AutoSize = true;
			this._arDetailLedgerOpenUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arDetailLedgerOpenUltraCheckEditor.Location = new System.Drawing.Point(48, 184);
			this._arDetailLedgerOpenUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this._arDetailLedgerOpenUltraCheckEditor.MinimumSize = new System.Drawing.Size(0, 24);
			this._arDetailLedgerOpenUltraCheckEditor.Name = "_arDetailLedgerOpenUltraCheckEditor";
			this._arDetailLedgerOpenUltraCheckEditor.Size = new System.Drawing.Size(293, 24);
			this._arDetailLedgerOpenUltraCheckEditor.TabIndex = 4;
			// 
			// _arDetailOpenItemsUltraCheckEditor
			// 
			this._arDetailOpenItemsUltraCheckEditor.AutoSize = true;
			this._arDetailOpenItemsUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arDetailOpenItemsUltraCheckEditor.Location = new System.Drawing.Point(48, 216);
			this._arDetailOpenItemsUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this._arDetailOpenItemsUltraCheckEditor.MinimumSize = new System.Drawing.Size(0, 24);
			this._arDetailOpenItemsUltraCheckEditor.Name = "_arDetailOpenItemsUltraCheckEditor";
			this._arDetailOpenItemsUltraCheckEditor.Size = new System.Drawing.Size(293, 24);
			this._arDetailOpenItemsUltraCheckEditor.TabIndex = 5;
			// 
			// _arAgingUltraCheckEditor
			// 
			this._arAgingUltraCheckEditor.AutoSize = true;
			this._arInfoLayoutPanel.SetColumnSpan(this._arAgingUltraCheckEditor, 2);
			this._arAgingUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arAgingUltraCheckEditor.Location = new System.Drawing.Point(32, 276);
			this._arAgingUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0);
			this._arAgingUltraCheckEditor.MinimumSize = new System.Drawing.Size(0, 24);
			this._arAgingUltraCheckEditor.Name = "_arAgingUltraCheckEditor";
			this._arAgingUltraCheckEditor.Size = new System.Drawing.Size(309, 24);
			this._arAgingUltraCheckEditor.TabIndex = 6;
			// 
			// _arDunningMessagesUltraCheckEditor
			// 
			this._arDunningMessagesUltraCheckEditor.AutoSize = true;
			this._arInfoLayoutPanel.SetColumnSpan(this._arDunningMessagesUltraCheckEditor, 2);
			this._arDunningMessagesUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._arDunningMessagesUltraCheckEditor.Location = new System.Drawing.Point(32, 336);
			this._arDunningMessagesUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0);
			this._arDunningMessagesUltraCheckEditor.MinimumSize = new System.Drawing.Size(0, 24);
			this._arDunningMessagesUltraCheckEditor.Name = "_arDunningMessagesUltraCheckEditor";
			this._arDunningMessagesUltraCheckEditor.Size = new System.Drawing.Size(309, 24);
			this._arDunningMessagesUltraCheckEditor.TabIndex = 7;
			// 
			// _arPictureBox
			// 
			this._arPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._arPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
			this._arPictureBox.Location = new System.Drawing.Point(8, 16);
			this._arPictureBox.MaximumSize = new System.Drawing.Size(309, 400);
			this._arPictureBox.MinimumSize = new System.Drawing.Size(309, 400);
			this._arPictureBox.Name = "_arPictureBox";
			this._arPictureBox.Size = new System.Drawing.Size(309, 400);
			this._arPictureBox.TabIndex = 0;
			this._arPictureBox.TabStop = false;
			// 
			// _payStubInformationTabPage
			// 
			this._payStubInformationTabPage.Controls.Add(this._payStubInfoLayoutPanel);
			this._payStubInformationTabPage.Controls.Add(this._payStubPictureBox);
			this._payStubInformationTabPage.Location = new System.Drawing.Point(4, 22);
			this._payStubInformationTabPage.Name = "_payStubInformationTabPage";
			this._payStubInformationTabPage.Padding = new System.Windows.Forms.Padding(8, 16, 8, 22);
			this._payStubInformationTabPage.Size = new System.Drawing.Size(666, 438);
			this._payStubInformationTabPage.TabIndex = 4;
			// 
			// _payStubInfoLayoutPanel
			// 
			this._payStubInfoLayoutPanel.AutoSize = true;
			this._payStubInfoLayoutPanel.ColumnCount = 3;
			this._payStubInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this._payStubInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._payStubInfoLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubInformationInstructionLabel, 0, 0);
			this._payStubInfoLayoutPanel.Controls.Add(this._includePayStubUltraCheckEditor, 0, 2);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubOptionsHeaderLabel, 0, 3);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubClientIdUltraCheckEditor, 1, 4);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubClientNameUltraCheckEditor, 1, 5);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubClientPhoneNumberUltraCheckEditor, 1, 6);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubStatementDateUltraCheckEditor, 1, 7);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubAmountDueUltraCheckEditor, 2, 4);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubAmountEnclosedLineUltraCheckEditor, 2, 5);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubCreditCardPaymentUltraCheckEditor, 2, 6);
			this._payStubInfoLayoutPanel.Controls.Add(this._payStubArTermsUltraCheckEditor, 2, 7);
			this._payStubInfoLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubInfoLayoutPanel.Location = new System.Drawing.Point(317, 16);
			this._payStubInfoLayoutPanel.Name = "_payStubInfoLayoutPanel";
			this._payStubInfoLayoutPanel.Padding = new System.Windows.Forms.Padding(16, 0, 0, 0);
			this._payStubInfoLayoutPanel.RowCount = 12;
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
			this._payStubInfoLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._payStubInfoLayoutPanel.Size = new System.Drawing.Size(341, 400);
			this._payStubInfoLayoutPanel.TabIndex = 1;
			// 
			// _payStubInformationInstructionLabel
			// 
			this._payStubInformationInstructionLabel.AddColon = false;
			this._payStubInformationInstructionLabel.AutoSize = true;
			this._payStubInfoLayoutPanel.SetColumnSpan(this._payStubInformationInstructionLabel, 3);
			this._payStubInformationInstructionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubInformationInstructionLabel.Location = new System.Drawing.Point(16, 0);
			this._payStubInformationInstructionLabel.Margin = new System.Windows.Forms.Padding(0);
			this._payStubInformationInstructionLabel.MinimumSize = new System.Drawing.Size(0, 24);
			this._payStubInformationInstructionLabel.Name = "_payStubInformationInstructionLabel";
			this._payStubInformationInstructionLabel.Size = new System.Drawing.Size(325, 24);
			this._payStubInformationInstructionLabel.TabIndex = 0;
			this._payStubInformationInstructionLabel.TextAlign = System.Drawing.ContentAlignment.TopLeft;
			// 
			// _includePayStubUltraCheckEditor
			// 
			this._includePayStubUltraCheckEditor.AutoSize = true;
			this._payStubInfoLayoutPanel.SetColumnSpan(this._includePayStubUltraCheckEditor, 3);
			this._includePayStubUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._includePayStubUltraCheckEditor.Location = new System.Drawing.Point(16, 64);
			this._includePayStubUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0);
			this._includePayStubUltraCheckEditor.Name = "_includePayStubUltraCheckEditor";
			this._includePayStubUltraCheckEditor.Size = new System.Drawing.Size(325, 32);
			this._includePayStubUltraCheckEditor.TabIndex = 1;
			this._includePayStubUltraCheckEditor.CheckedChanged += new System.EventHandler(this.IncludePayStub_CheckedChanged);
			// 
			// _payStubOptionsHeaderLabel
			// 
			this._payStubOptionsHeaderLabel.AutoSize = true;
			this._payStubInfoLayoutPanel.SetColumnSpan(this._payStubOptionsHeaderLabel, 3);
			this._payStubOptionsHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubOptionsHeaderLabel.Location = new System.Drawing.Point(16, 108);
			this._payStubOptionsHeaderLabel.Margin = new System.Windows.Forms.Padding(0, 12, 0, 0);
			this._payStubOptionsHeaderLabel.Name = "_payStubOptionsHeaderLabel";
			this._payStubOptionsHeaderLabel.Size = new System.Drawing.Size(325, 28);
			this._payStubOptionsHeaderLabel.TabIndex = 2;
			// 
			// _payStubClientIdUltraCheckEditor
			// 
			this._payStubClientIdUltraCheckEditor.AutoSize = true;
			this._payStubClientIdUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubClientIdUltraCheckEditor.Enabled = false;
			this._payStubClientIdUltraCheckEditor.Location = new System.Drawing.Point(35, 139);
			this._payStubClientIdUltraCheckEditor.Name = "_payStubClientIdUltraCheckEditor";
			this._payStubClientIdUltraCheckEditor.Size = new System.Drawing.Size(148, 26);
			this._payStubClientIdUltraCheckEditor.TabIndex = 3;
			// 
			// _payStubClientNameUltraCheckEditor
			// 
			this._payStubClientNameUltraCheckEditor.AutoSize = true;
			this._payStubClientNameUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubClientNameUltraCheckEditor.Enabled = false;
			this._payStubClientNameUltraCheckEditor.Location = new System.Drawing.Point(35, 171);
			this._payStubClientNameUltraCheckEditor.Name = "_payStubClientNameUltraCheckEditor";
			this._payStubClientNameUltraCheckEditor.Size = new System.Drawing.Size(148, 26);
			this._payStubClientNameUltraCheckEditor.TabIndex = 4;
			// 
			// _payStubClientPhoneNumberUltraCheckEditor
			// 
			this._payStubClientPhoneNumberUltraCheckEditor.AutoSize = true;
			this._payStubClientPhoneNumberUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubClientPhoneNumberUltraCheckEditor.Enabled = false;
			this._payStubClientPhoneNumberUltraCheckEditor.Location = new System.Drawing.Point(35, 203);
			this._payStubClientPhoneNumberUltraCheckEditor.Name = "_payStubClientPhoneNumberUltraCheckEditor";
			this._payStubClientPhoneNumberUltraCheckEditor.Size = new System.Drawing.Size(148, 26);
			this._payStubClientPhoneNumberUltraCheckEditor.TabIndex = 5;
			// 
			// _payStubStatementDateUltraCheckEditor
			// 
			this._payStubStatementDateUltraCheckEditor.AutoSize = true;
			this._payStubStatementDateUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubStatementDateUltraCheckEditor.Enabled = false;
			this._payStubStatementDateUltraCheckEditor.Location = new System.Drawing.Point(35, 235);
			this._payStubStatementDateUltraCheckEditor.Name = "_payStubStatementDateUltraCheckEditor";
			this._payStubStatementDateUltraCheckEditor.Size = new System.Drawing.Size(148, 26);
			this._payStubStatementDateUltraCheckEditor.TabIndex = 6;
			// 
			// _payStubAmountDueUltraCheckEditor
			// 
			this._payStubAmountDueUltraCheckEditor.AutoSize = true;
			this._payStubAmountDueUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubAmountDueUltraCheckEditor.Enabled = false;
			this._payStubAmountDueUltraCheckEditor.Location = new System.Drawing.Point(189, 139);
			this._payStubAmountDueUltraCheckEditor.Name = "_payStubAmountDueUltraCheckEditor";
			this._payStubAmountDueUltraCheckEditor.Size = new System.Drawing.Size(149, 26);
			this._payStubAmountDueUltraCheckEditor.TabIndex = 7;
			// 
			// _payStubAmountEnclosedLineUltraCheckEditor
			// 
			this._payStubAmountEnclosedLineUltraCheckEditor.AutoSize = true;
			this._payStubAmountEnclosedLineUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubAmountEnclosedLineUltraCheckEditor.Enabled = false;
			this._payStubAmountEnclosedLineUltraCheckEditor.Location = new System.Drawing.Point(189, 171);
			this._payStubAmountEnclosedLineUltraCheckEditor.Name = "_payStubAmountEnclosedLineUltraCheckEditor";
			this._payStubAmountEnclosedLineUltraCheckEditor.Size = new System.Drawing.Size(149, 26);
			this._payStubAmountEnclosedLineUltraCheckEditor.TabIndex = 8;
			// 
			// _payStubCreditCardPaymentUltraCheckEditor
			// 
			this._payStubCreditCardPaymentUltraCheckEditor.AutoSize = true;
			this._payStubCreditCardPaymentUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubCreditCardPaymentUltraCheckEditor.Enabled = false;
			this._payStubCreditCardPaymentUltraCheckEditor.Location = new System.Drawing.Point(189, 203);
			this._payStubCreditCardPaymentUltraCheckEditor.Name = "_payStubCreditCardPaymentUltraCheckEditor";
			this._payStubCreditCardPaymentUltraCheckEditor.Size = new System.Drawing.Size(149, 26);
			this._payStubCreditCardPaymentUltraCheckEditor.TabIndex = 9;
			// 
			// _payStubArTermsUltraCheckEditor
			// 
			this._payStubArTermsUltraCheckEditor.AutoSize = true;
			this._payStubArTermsUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._payStubArTermsUltraCheckEditor.Enabled = false;
			this._payStubArTermsUltraCheckEditor.Location = new System.Drawing.Point(189, 235);
			this._payStubArTermsUltraCheckEditor.Name = "_payStubArTermsUltraCheckEditor";
			this._payStubArTermsUltraCheckEditor.Size = new System.Drawing.Size(149, 26);
			this._payStubArTermsUltraCheckEditor.TabIndex = 10;
			// 
			// _payStubPictureBox
			// 
			this._payStubPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._payStubPictureBox.Dock = System.Windows.Forms.DockStyle.Left;
			this._payStubPictureBox.Location = new System.Drawing.Point(8, 16);
			this._payStubPictureBox.MaximumSize = new System.Drawing.Size(309, 400);
			this._payStubPictureBox.MinimumSize = new System.Drawing.Size(309, 400);
			this._payStubPictureBox.Name = "_payStubPictureBox";
			this._payStubPictureBox.Size = new System.Drawing.Size(309, 400);
			this._payStubPictureBox.TabIndex = 0;
			this._payStubPictureBox.TabStop = false;
			// 
			// _buttonLayoutPanel
			// 
			this._buttonLayoutPanel.Controls.Add(this._cancelButton);
			this._buttonLayoutPanel.Controls.Add(this._finishButton);
			this._buttonLayoutPanel.Controls.Add(this._nextButton);
			this._buttonLayoutPanel.Controls.Add(this._backButton);
			this._buttonLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
			this._buttonLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this._buttonLayoutPanel.Location = new System.Drawing.Point(0, 472);
			this._buttonLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this._buttonLayoutPanel.Name = "_buttonLayoutPanel";
			this._buttonLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 4, 4, 4);
			this._buttonLayoutPanel.Size = new System.Drawing.Size(680, 40);
			this._buttonLayoutPanel.TabIndex = 1;
			// 
			// _cancelButton
			// 
			this._cancelButton.AutoSize = true;
			this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancelButton.Location = new System.Drawing.Point(597, 8);
			this._cancelButton.Margin = new System.Windows.Forms.Padding(4);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(75, 23);
			this._cancelButton.TabIndex = 3;
			this._cancelButton.Click += new System.EventHandler(this.Cancel_Click);
			// 
			// _finishButton
			// 
			this._finishButton.AutoSize = true;
			this._finishButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._finishButton.Location = new System.Drawing.Point(498, 8);
			this._finishButton.Margin = new System.Windows.Forms.Padding(20, 4, 20, 4);
			this._finishButton.Name = "_finishButton";
			this._finishButton.Size = new System.Drawing.Size(75, 23);
			this._finishButton.TabIndex = 2;
			this._finishButton.Click += new System.EventHandler(this.Finish_Click);
			// 
			// _nextButton
			// 
			this._nextButton.AutoSize = true;
			this._nextButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._nextButton.Location = new System.Drawing.Point(399, 8);
			this._nextButton.Margin = new System.Windows.Forms.Padding(4);
			this._nextButton.Name = "_nextButton";
			this._nextButton.Size = new System.Drawing.Size(75, 23);
			this._nextButton.TabIndex = 1;
			this._nextButton.Click += new System.EventHandler(this.Next_Click);
			// 
			// _backButton
			// 
			this._backButton.AutoSize = true;
			this._backButton.Enabled = false;
			this._backButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._backButton.Location = new System.Drawing.Point(316, 8);
			this._backButton.Margin = new System.Windows.Forms.Padding(4);
			this._backButton.Name = "_backButton";
			this._backButton.Size = new System.Drawing.Size(75, 23);
			this._backButton.TabIndex = 0;
			this._backButton.Click += new System.EventHandler(this.Back_Click);
			// 
			// WizardStatementForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._wizardPanel);
			this.Controls.Add(this._buttonLayoutPanel);
			this.Name = "WizardStatementForm";
			this.Controls.SetChildIndex(this._buttonLayoutPanel, 0);
			this.Controls.SetChildIndex(this._wizardPanel, 0);
			this._wizardPanel.ResumeLayout(false);
			this._wizardTabControl.ResumeLayout(false);
			this._mainTabPage.ResumeLayout(false);
			this._mainTabPage.PerformLayout();
			this._mainLayoutPanel.ResumeLayout(false);
			this._mainLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._mainPictureBox)).EndInit();
			this._headingInformationTabPage.ResumeLayout(false);
			this._headingInformationTabPage.PerformLayout();
			this._headingInfoLayoutPanel.ResumeLayout(false);
			this._headingInfoLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._firmNameUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._firmName2UltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._firmPrimaryAddressUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._firmPrimaryPhoneNumberUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._firmEmailUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._firmWebsiteUltraCheckEditor)).EndInit();
			this._logoLayoutPanel.ResumeLayout(false);
			this._logoLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._logoUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._logoUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._clientIdUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._clientNameUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._clientName2UltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._clientContactNameUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._clientPrimaryAddressUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._statementDateUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._dividerLineUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._headingPictureBox)).EndInit();
			this._arInformationTabPage.ResumeLayout(false);
			this._arInformationTabPage.PerformLayout();
			this._arInfoLayoutPanel.ResumeLayout(false);
			this._arInfoLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._arRecapUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._arDetailUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._arDetailLedgerUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._arDetailLedgerOpenUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._arDetailOpenItemsUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._arAgingUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._arDunningMessagesUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._arPictureBox)).EndInit();
			this._payStubInformationTabPage.ResumeLayout(false);
			this._payStubInformationTabPage.PerformLayout();
			this._payStubInfoLayoutPanel.ResumeLayout(false);
			this._payStubInfoLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._includePayStubUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubClientIdUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubClientNameUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubClientPhoneNumberUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubStatementDateUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubAmountDueUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubAmountEnclosedLineUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubCreditCardPaymentUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubArTermsUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._payStubPictureBox)).EndInit();
			this._buttonLayoutPanel.ResumeLayout(false);
			this._buttonLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
