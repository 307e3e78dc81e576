/*
 * Fills the firm setup screen's labels, check editors, buttons, tab pages, data-column captions
 * and grid headers with localized text. Glossary terms (firm, staff, client, benefit, vendor,
 * prospect) and brand strings are fetched once at the top and substituted into format templates.
 * Text is assigned first. Widths, minimum sizes and scroll areas are then computed from preferred
 * sizes that depend on that new text. The base translation runs last. ScaleValue converts a pixel
 * amount by the ratio of 96 to the control's horizontal DPI and serves only the benefits tab
 * width.
 */
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class FirmSetupControl : DoubleSetupControlWithCachedList, ITranslator, ISetupScreenControl
    {
        /// <summary>
        /// Order matters here: control and column texts are set before any size is measured,
        /// because preferred widths and sizes come from the current text, and
        /// base.PerformTranslation is called only after all local text and sizing is done.
        /// </summary>
        public override void PerformTranslation()
        {
            // Brand strings and entity captions below are looked up with this UI culture, while
            // the lowercase client term at the next lines uses Formatter.CurrentCulture instead.
            CultureInfo uiCulture = Formatter.CurrentUICulture;

            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
            GlossaryTerm firmGlossaryTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Firm);
            GlossaryTerm staffGlossaryTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Staff);
            GlossaryTerm clientGlossaryTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Client);
            GlossaryTerm benefitGlossaryTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Benefit);
            // The lowercased plural client term is used only in the invoice and statement format
            // labels, where it sits inside a sentence.
            var clientTerm = clientGlossaryTerm.Plural.ToLower(Formatter.CurrentCulture);
            Text = firmGlossaryTerm.Singular;
            ListDockText = firmGlossaryTerm.Singular;
            // The plural vendor term is used only in the assess-service-charge check editor text.
            var vendorTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Vendor).Plural;
            // Despite its name, this variable holds the Prospect glossary term; it feeds the
            // contact tab title and the client portal option text and column caption.
            GlossaryTerm individualGlossaryTerm = glossaryTerms.GetGlossaryTerm(CustomTerm.Prospect);

            _deleteMenuItem.Text = SetupStrings.FirmSetupControl_DeleteEntryContextMenuItem;

            // Buttons that show only an ellipsis take the shared Strings.Ellipsis text rather than
            // a screen-specific resource.
            _allowanceFactorSpecifiedUltraButton.Text = Strings.Ellipsis;
            _userPreferencesUltraButton.Text = Strings.Ellipsis;

            _identificationHeaderLabel.Text = SetupStrings.FirmSetupScreen_IdentificationHeaderLabelText;

            // The tax id label comes from BrandManager under the key "TIN", so its wording follows
            // the active brand rather than SetupStrings.
            _fedTaxIdLabel.Text = BrandManager.GetString("TIN", uiCulture);

            // Both name labels use templates whose placeholder is filled with the singular firm
            // term.
            _name1Label.Text = SetupStrings.FirmSetupScreen_Name1LabelText.Format(firmGlossaryTerm.Singular);
            _name2Label.Text = SetupStrings.FirmSetupScreen_Name2LabelText.Format(firmGlossaryTerm.Singular);

            _currencyCaptionHeaderLabel.Text = SetupStrings.FirmSetupControl_CurrencyInformationHeaderLabel;
            _currencySymbolCaptionLabel.Text = SetupStrings.FirmSetupControl_CurrencySymbolLabel;
            _currencyDecimalDigitsCaptionLabel.Text = SetupStrings.FirmSetupControl_CurrencyDecimalDigitsLabel;

            _firmInfoHeaderLabel.Text = SetupStrings.FirmSetupScreen_FirmInfoHeaderLabelText.Format(firmGlossaryTerm.Singular);

            _arTermsLabel.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_ArTermsLabelText;
            _dunningMessage5Label.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_DunningMessage5LabelText;
            _creditCardUltraCheckEditor.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_CreditCardUltraCheckEditorText;
            _dunningMessage4Label.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_DunningMessage4LabelText;
            _achUltraCheckEditor.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_AchUltraCheckEditorText;
            _dunningMessage3Label.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_DunningMessage3LabelText;
            // The brand string for "NetClient_CS" is inserted into the online bill pay text; the
            // same key is reused for the portal options further down.
            _onlineBillPayEnabledUltraCheckEditor.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_OnlineBillPayEnabledUltraCheckEditorText.Format(BrandManager.GetString("NetClient_CS", uiCulture));
            _dunningMessage2Label.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_DunningMessage2LabelText;
            _dunningMessage1Label.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_DunningMessage1LabelText;
            _statementEmailLabel.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_StatementEmailLabelText;
            _dunningMessagesLabel.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_DunningMessagesLabelText;
            _daysUntilInvoiceDueUltraLabel.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_DaysUntilInvoiceDueUltraLabelText;

            _invoiceEmailLabel.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_InvoiceEmailLabelText;
            _enableInvoiceReferenceNumberUltraCheckEditor.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_EnableInvoiceReferenceNumberUltraCheckEditorText;

            // Both payment link labels insert the brand string for "CS_Payment" into their
            // templates.
            _setupCSPaymentAccountLinkLabel.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_SetupCSPaymentAccountLinkLabelText.Format(BrandManager.GetString("CS_Payment", uiCulture));
            _securePayRequiredLinkLabel.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_SecurePayRequiredLinkLabelText.Format(BrandManager.GetString("CS_Payment", uiCulture));

            _statementEmailUltraButton.Text = Strings.Ellipsis;

            _invoiceEmailUltraButton.Text = Strings.Ellipsis;
            _defaultInvoiceReferenceNumberUltraButton.Text = Strings.Ellipsis;

            _billingOptionsHeaderLabel.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_BillingOptionsHeaderLabelText;
            _arOptionsHeaderLabel.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_ArOptionsHeaderLabelText;

            _assessServiceChargeUltraCheckEditor.Text = SetupStrings.FirmSetupScreen_BillingAndARTab_AssessServiceChargeUltraCheckEditorText.Format(vendorTerm);

            // Each drop-down first computes its own minimum width from its list text; all three
            // then get the widest value, so they line up. For example, widths 120, 150 and 90 give
            // all three a minimum size of 150 by 0, and a zero minimum height leaves height
            // unconstrained.
            var _cddlList = new List<CommonDropDownList>(new[] { _serviceChargeDropDownList, _statementFormatDropDownList, _invoiceFormatDropDownList });

            _cddlList.ForEach(x=> x.UpdateMinWidthFromListText());
            var maxWidth = _cddlList.Max(x => x.MinimumSize.Width) + 0;
            _cddlList.ForEach(x => x.MinimumSize = new Size(maxWidth , 0));

            _mainTabPage.Text = SetupStrings.FirmSetupScreen_MainTabPageText;
            // The contact info tab title takes the singular prospect term held in
            // individualGlossaryTerm.
            _contactInfoTabPage.Text = SetupStrings.FirmSetupScreen_ContactInfoTabPageText.Format(individualGlossaryTerm.Singular);
            _preferencesTabPage.Text = SetupStrings.FirmSetupScreen_PreferencesTabPageText;
            _billingARTabPage.Text = SetupStrings.FirmSetupScreen_BillingARTabPageText;
            // The benefits tab title is the plural benefit glossary term itself, with no template.
            _benefitsTabPage.Text = benefitGlossaryTerm.Plural;
            _termTabPage.Text = SetupStrings.FirmSetupScreen_TermTabPageText;

            _eventTab.Text = SetupStrings.FirmSetupScreen_MainTab_EventTabText;

            // The product name is used in the file cabinet folder option, both as check editor
            // text and as the matching column caption.
            var productName = BrandManager.GetProductName(uiCulture);

            _enableSecurityUltraCheckEditor.Text = SetupStrings.FirmSetup_PreferencesTabEnableFirmSecurity.Format(firmGlossaryTerm.Singular);
            _integrationAllowedUltraCheckEditor.Text = SetupStrings.FirmSetup_PreferencesTabIntegrateOtherSoltutionsCheckEditorLabelText.Format(firmGlossaryTerm.Singular);
            _clientSetupOptionsHeaderLabel.Text = SetupStrings.FirmSetup_PreferencesTabSetupOptionsHeaderLabel.Format(clientGlossaryTerm.Singular);
            // The same formatted string is built again for the create_portals_for_new_clients
            // column caption, so the check editor and the column caption read alike; a change to
            // one should be made to the other.
            _createPortalForNewClientUltraCheckEditor.Text = SetupStrings.FirmSetupScreen_PreferencesTabCreateBillingClientPortalLabelText.Format(individualGlossaryTerm.Singular, clientGlossaryTerm.Plural, BrandManager.GetString("NetClient_CS", uiCulture));
            _createPortalForNewProspectUltraCheckEditor.Text = SetupStrings.FirmSetupScreen_PreferencesTabCreateBillingContactPortalLabelText.Format(glossaryTerms.GetGlossaryTerm(CustomTerm.Prospect).Singular, BrandManager.GetString("NetClient_CS", uiCulture));
            _staffSetupOptionsHeaderLabel.Text = SetupStrings.FirmSetup_PreferencesTabSetupOptionsHeaderLabel.Format(staffGlossaryTerm.Singular);
            _createPortalForNewStaffUltraCheckEditor.Text = SetupStrings.FirmSetupScreen_PreferencesTabCreateStaffPortalLabelText.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, BrandManager.GetString("NetStaff_CS", uiCulture));
            _createFileCabinetUltraCheckEditor.Text = SetupStrings.FirmSetupScreen_PreferencesTabCreateFolderForNewClientLabelText.Format(productName, clientGlossaryTerm.Plural, BrandManager.GetString("FileCabinet_CS", uiCulture));
            _selectDefaultLayoutLabel.Text = SetupStrings.FirmSetupScreen_PreferencesTabDefaultUserPreferencesLabelText.Format(staffGlossaryTerm.Singular);
            _firmDashboardLabel.Text = SetupStrings.FirmSetupScreen_PreferencesTabDashboardLabelText.Format(firmGlossaryTerm.Singular);
            // One dashboard template is reused three times, filled with the firm, staff and client
            // singular terms in turn.
            _staffDashboardLabel.Text = SetupStrings.FirmSetupScreen_PreferencesTabDashboardLabelText.Format(staffGlossaryTerm.Singular);
            _clientDashboardLabel.Text = SetupStrings.FirmSetupScreen_PreferencesTabDashboardLabelText.Format(clientGlossaryTerm.Singular);
            _homeDashboardLabel.Text = SetupStrings.FirmSetupScreen_PreferencesTabHomeDashboardLabelText;

            _userPreferenceLabel.Text = SetupStrings.FirmSetupScreen_PreferencesTabUserPreferencesLabelText.Format(glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular);

            _fileCabinetDataLocationLabel.Text = SetupStrings.FirmSetupControl_PreferencesTabFileCabinetLabelText.Format(BrandManager.GetString("FileCabinet_CS", uiCulture));

            _approvalProcessHeaderLabel.Text = SetupStrings.FirmSetupScreen_PreferencesTabApprovalProcessHeaderLabelText;
            _securityOptionsHeaderLabel.Text = SetupStrings.FirmSetupScreen_PreferencesTabSecurityOptionsHeaderLabelText;
            _integrationOptionsHeaderLabel.Text = SetupStrings.FirmSetupScreen_PreferencesTabIntegrationOptionsHeaderLabelText;
            _requiredSheetApprovalExpenseUltraCheckEditor.Text = SetupStrings.FirmSetupScreen_PreferencesTabRequiredSheetApprovalExpenseUltraCheckEditorText;
            _requiredBillingApprovalUltraCheckEditor.Text = SetupStrings.FirmSetupScreen_PreferencesTabRequiredBillingApprovalUltraCheckEditorText;
            _requiredReceiptApprovalUltraCheckEditor.Text = SetupStrings.FirmSetupScreen_PreferencesTabRequiredReceiptApprovalUltraCheckEditorText;
            _rememberLogonAllowedUltraCheckEditor.Text = SetupStrings.FirmSetupScreen_PreferencesTabRememberLogonAllowedUltraCheckEditorText;

            _invoiceFormatLabel.Text = SetupStrings.FirmSetupScreen_BenefitsTabInvoiceFormatLabelText.Format(clientTerm);
            _statementFormatLabel.Text = SetupStrings.FirmSetupScreen_BenefitsTabStatementFormatLabelText.Format(clientTerm);

            _benefitTableLayoutPanel.Text = SetupStrings.FirmSetupScreen_BenefitsTabBenefitYearHeaderLabelText.Format(benefitGlossaryTerm.Singular);
            _benefitsTrackedFromLabel.Text = SetupStrings.FirmSetupScreen_BenefitsTabBenefitsTrackedFromLabelText.Format(benefitGlossaryTerm.Singular);

            _currentYearUltraCheckEditor.Text = SetupStrings.FirmSetupScreen_BenefitsTabCurrentYearUltraCheckEditorText.Format(benefitGlossaryTerm.Singular);
            _enterHolidaysLabel.Text = SetupStrings.FirmSetupScreen_BenefitsTabEnterHolidaysLabelText.Format(firmGlossaryTerm.Singular);

            // The contact sub-control translates its own controls and receives the same facade
            // this screen uses.
            _contactSetupControl.PerformTranslation(_firmSetupFacade);

            // The explicit captions assigned to FirmTable columns below come after this call, so
            // for those columns they take effect over any caption it sets.
            DesktopEntityExtensions.SetCaptions(uiCulture, _firmSetupFacade, FirmEntity.Instance);

            // Columns are looked up by name; the DataColumnCollection string indexer returns null
            // for an unknown name, so each name listed must exist in FirmTable or the caption
            // assignment throws.
            DataTable firmTable = _firmSetupFacade.FirmTable;
            firmTable.Columns["require_sheet_approval"].Caption = SetupStrings.FirmSetupScreen_PreferencesTabRequiredSheetApprovalExpenseUltraCheckEditorText;
            firmTable.Columns["require_billing_approval"].Caption = SetupStrings.FirmSetupScreen_PreferencesTabRequiredBillingApprovalUltraCheckEditorText;
            firmTable.Columns["require_receipt_approval"].Caption = SetupStrings.FirmSetupScreen_PreferencesTabRequiredReceiptApprovalUltraCheckEditorText;
            firmTable.Columns["create_portals_for_new_clients"].Caption = SetupStrings.FirmSetupScreen_PreferencesTabCreateBillingClientPortalLabelText.Format(individualGlossaryTerm.Singular, clientGlossaryTerm.Plural, BrandManager.GetString("NetClient_CS", uiCulture));
            firmTable.Columns["create_portals_for_new_prospects"].Caption = SetupStrings.FirmSetupScreen_PreferencesTabCreateBillingContactPortalLabelText.Format(glossaryTerms.GetGlossaryTerm(CustomTerm.Prospect).Singular, BrandManager.GetString("NetClient_CS", uiCulture));
            firmTable.Columns["create_portals_for_new_staff"].Caption = SetupStrings.FirmSetupScreen_PreferencesTabCreateStaffPortalLabelText.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular, BrandManager.GetString("NetStaff_CS", uiCulture));
            firmTable.Columns["create_file_cabinet_folder_for_new_clients"].Caption = SetupStrings.FirmSetupScreen_PreferencesTabCreateFolderForNewClientLabelText.Format(productName, clientGlossaryTerm.Plural, BrandManager.GetString("FileCabinet_CS", uiCulture));

            // Captions for the dashboard layout and observed holiday entities are set on the
            // facade after the firm-specific overrides above.
            DesktopEntityExtensions.SetCaptions(uiCulture, _firmSetupFacade, FirmDashboardLayoutEntity.Instance);
            DesktopEntityExtensions.SetCaptions(uiCulture, _firmSetupFacade, ObservedHolidayEntity.Instance);
            _compTimeActiveCheckEditor.Text = SetupStrings.FirmSetupScreen_BenefitsTab_CompTimeActiveCheckEditorText;
            _newBenefitYearButton.Text = SetupStrings.FirmSetupScreen_BenefitsTab_NewBenefitYearButtonText;
            _allowanceFactorLabel.Text = SetupStrings.FirmSetupScreen_BenefitsTab_AllowanceFactorLabelText;
            _allowanceFactorSpecifiedRadioButton.Text = SetupStrings.FirmSetupScreen_BenefitsTab_AllowanceFactorSpecifiedRadioButtonText;
            _hoursLabel.Text = SetupStrings.FirmSetupScreen_BenefitsTab_HoursLabelText;
            _benefitsTrackedEndLabel.Text = SetupStrings.FirmSetupScreen_BenefitsTab_BenefitsTrackedEndLabelText;
            _holidayHeaderLabel.Text = SetupStrings.FirmSetupScreen_BenefitsTab_HolidayHeaderLabelText;
            _compTimeHeaderLabel.Text = SetupStrings.FirmSetupScreen_BenefitsTab_CompTimeHeaderLabelText;

            // The placeholder label's minimum size copies the allowance factor label's size, read
            // only after that label's text was set a few lines earlier.
            _placeHolderLabel.MinimumSize = _allowanceFactorLabel.Size;

            // Term entity captions are set before the term grid's headers are adjusted below.
            DesktopEntityExtensions.SetCaptions(uiCulture, _firmSetupFacade, TermEntity.Instance);
            // Only the first band of the terminology grid is touched; a null band skips the whole
            // block, and a missing "One" or "Other" column is skipped on its own. ReloadData then
            // refreshes the rows so the grid redisplays with the new headers.
            var termAccessBand = GridEffects.FirstOrDefault(_termAccessGrid.DisplayLayout.Bands);
            if (termAccessBand != null)
            {
                if (termAccessBand.Columns.Exists("One"))
                {
                    termAccessBand.Columns["One"].Header.Caption = SetupStrings.FirmSetupControl_TerminologySingularColumnHeader;
                }

                if (termAccessBand.Columns.Exists("Other"))
                {
                    termAccessBand.Columns["Other"].Header.Caption = SetupStrings.FirmSetupControl_TerminologyPluralColumnHeader;
                }

                termAccessBand.Layout.Rows.Refresh(RefreshRow.ReloadData);
            }
            // The holiday grid headers come from the Observed_Holiday entity captions. Each column
            // is renamed only if it exists, and no row refresh is done here.
            var holidaysBand = GridEffects.FirstOrDefault(_holidaysGrid.DisplayLayout.Bands);
            if (holidaysBand != null)
            {
                if (holidaysBand.Columns.Exists(ObservedHolidayEntity.Description))
                {
                    holidaysBand.Columns[ObservedHolidayEntity.Description].Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Observed_Holiday", ObservedHolidayEntity.Description);
                }
                if (holidaysBand.Columns.Exists(ObservedHolidayEntity.HolidayDate))
                {
                    holidaysBand.Columns[ObservedHolidayEntity.HolidayDate].Header.Caption = DesktopEntityExtensions.GetCaption(uiCulture, "Observed_Holiday", ObservedHolidayEntity.HolidayDate);
                }
            }

            // These check editors take their text from Firm entity captions by column name, so
            // they match the captions used for the same data elsewhere.
            _requireProjectEntryUltraCheckEditor.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Firm", "require_entry_project");
            _requireProjectEntryHeaderLabel.Text = SetupStrings.FirmSetupControl_PreferencesTabTimeEntryHeaderLabelText;
            _separateZeroNumberUltraCheckEditor.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Firm", FirmEntity.SeparateZeroInvoiceNumbering);
            _relieveNonBillableWipUltraCheckEditor.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Firm", "relieve_nonbillable_wip");

            // Only under the brand id "DPM" does this check editor get text; for other brands its
            // text is left as it is.
            if (BrandManager.BrandId == "DPM") _digitaUsingContinuousSupplyUltraCheckEditor.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Firm", "digita_using_continuous_supply");

            _contactSetupOptionsHeaderLabel.Text = SetupStrings.FirmSetupControl_ContactSetupOptionsHeaderLabel.Format(glossaryTerms.GetGlossaryTerm(CustomTerm.Prospect).Singular);

            _phonenumberFormatLabel.Text = DesktopEntityExtensions.GetCaption(uiCulture, "Firm", "phone_number_format");

            // The container panel's minimum width is the button width plus the label's preferred
            // width, so the translated label fits beside the button. The panel is then sized to
            // that minimum at once.
            var userPreferencesMinimumWidth = _userPreferencesUltraButton.Width + _userPreferenceLabel.PreferredWidth;

            _userPreferencesContainerPanel.MinimumSize = new Size(userPreferencesMinimumWidth, 0);
            _userPreferencesContainerPanel.Size = _userPreferencesContainerPanel.MinimumSize;

            // The preferences tab scroll area uses the wider of the two panels and the sum of
            // their heights. For example, 400×120 and 520×300 give 520×420.
            var topSize = _topPreferenceTableLayoutPanel.PreferredSize;
            var secondSize = _preferencesTableLayoutPanel.PreferredSize;

            var calculatedSize = new Size(Math.Max(topSize.Width,secondSize.Width), topSize.Height + secondSize.Height);

            Tools.SetAutoScroll(_preferencesTabPage, calculatedSize);

            // The benefits tab's scroll height is the sum of the three panels' preferred heights.
            var panels = new[] { _benefitYearPanel, _benefitHolidaysPanel, _benefitCompTimePanel };
            var height = panels.Sum(x => x.PreferredSize.Height);

            // The holiday label panel's minimum width is the preferred width of the current-year
            // check editor plus the holidays label, each with its left and right margins. For
            // example, 100+3+3 plus 200+3+3 gives 312, and height is left unconstrained.
            _benefitHolidayLabelPanel.MinimumSize = new Size(_currentYearUltraCheckEditor.PreferredSize.Width + _currentYearUltraCheckEditor.Margin.Left + _currentYearUltraCheckEditor.Margin.Right + _enterHolidaysLabel.PreferredSize.Width + _enterHolidaysLabel.Margin.Left + _enterHolidaysLabel.Margin.Right, 0);

            var flowLayouts = new[] { _benefitYearFlowLayoutPanel, _compTimeAllowanceFactorFlowLayoutPanel, _compTimeBasedOnTimeOfYearFlowLayoutPanel };
            // The width is the widest of the three flow layouts plus the tab page's left padding
            // passed through ScaleValue.
            var width = flowLayouts.Max(x => x.PreferredSize.Width) + ScaleValue(this, _benefitsTabPage.Padding.Left);

            // Unlike the other tabs, the benefits tab sets AutoScrollMinSize directly instead of
            // going through Tools.SetAutoScroll.
            _benefitsTabPage.AutoScrollMinSize = new Size(width, height);

            // The billing and main tab layouts each get a scroll area equal to their own preferred
            // size, measured after all their text is set.
            Tools.SetAutoScroll(_billingAndARTableLayoutPanel, _billingAndARTableLayoutPanel.PreferredSize);

            Tools.SetAutoScroll(_mainTabTableLayoutPanel, _mainTabTableLayoutPanel.PreferredSize);

            base.PerformTranslation();
        }

        /// <summary>
        /// Multiplies value by 96 divided by the control's horizontal DPI and rounds up. At 96 DPI
        /// the value is unchanged; at 144 DPI, 10 becomes 10 × 0.667 ≈ 6.67, rounded up to 7. The
        /// Graphics object made to read the DPI is disposed by the using block.
        /// </summary>
        private static int ScaleValue(Control control, int value)
        {
            using (var g = control.CreateGraphics())
            {
                var scale = 96.0 / g.DpiX;
                return (int)Math.Ceiling(value * scale);
            }
        }
    }
}
