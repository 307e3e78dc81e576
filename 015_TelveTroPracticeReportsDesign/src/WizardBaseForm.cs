/*
 * Base dialog for the custom report format wizards. ShowWizardForNewFormat or
 * ShowWizardForCurrentFormat picks a derived form from the definition row's report type. The
 * private LoadCustomFormat then stores the screen, the row and the layouts in shared fields and
 * calls the virtual LoadCustomFormat. The form is shown modally, and on OK UpdateCustomFormat runs
 * and the layout is saved back into the row. Derived forms use the protected helpers to keep two
 * control trees in step: the ActiveReports section and the matching CustomReportLayout section.
 * Controls are added or removed by wizard tag, copied from the default layout, and sub-report
 * definition rows are added or deleted. PerformTranslation sets localized texts by control name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using JetBrains.Annotations;

using Infragistics.Win.UltraWinEditors;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Reports.Design
{
    [NoZenlelixHelp("Handled by derived classes")]
    // ReSharper disable once InconsistentNaming
    internal partial class WizardBaseForm : JalsaLiaForm
    {
        /// <summary>
        /// True only while the private LoadCustomFormat runs, and reset in its finally block.
        /// HandleLogo_CheckedChanged returns early while it is set. This way, filling the logo
        /// check editor from the layout neither clears the path nor opens a file chooser.
        /// </summary>
        private bool _loadingCustomFormat;

        /// <summary>
        /// The next four fields are assigned by the private LoadCustomFormat before
        /// GetDefaultLayout and the virtual LoadCustomFormat run, so overrides can read them.
        /// _customLayout is null when a new format has an empty default layout string.
        /// UpdateReportControls throws when _defaultLayout is null.
        /// </summary>
        protected CustomFormatScreen _customFormatScreen;
        protected DataRow _reportDefinition;
        protected CustomReportLayout _customLayout;
        protected CustomReportLayout _defaultLayout;

        /// <summary>
        /// Wizard tag that marks the firm logo control in the report header section.
        /// LoadFirmLogoInformation and UpdateFirmLogoInformation look it up.
        /// </summary>
        protected const string heading_firm_logo = "heading_firm_logo";
        protected const string pay_stub_ar_terms = "pay_stub_ar_terms";

        #region Constructors
        protected WizardBaseForm()
        {
            InitializeComponent();
        }
        #endregion

        #region Static helper methods
        /// <summary>
        /// Loads the design image at the picture box's size mode. At normal DPI it checks the
        /// designer settings and throws InvalidOperationException unless the size mode is Normal
        /// and the size, minimum size and maximum size all equal the image size. At any other DPI
        /// it switches to StretchImage so the image follows the scaled box.
        /// </summary>
        protected static void SetWizardImage(PictureBox pictureBox, string imageName)
        {
            pictureBox.Image = CustomDesigner.GetDesignImage(imageName, true);

            if (pictureBox.IsNormalDpi())
            {
                // We don't want anchoring or any resizing at normal ("100%") DPIs
                if (pictureBox.SizeMode != PictureBoxSizeMode.Normal
                    || pictureBox.MaximumSize != pictureBox.Image.Size
                    || pictureBox.MinimumSize != pictureBox.Image.Size
                    || pictureBox.Size != pictureBox.Image.Size)
                    throw new InvalidOperationException();
            }
            else
                pictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        /// <summary>
        /// Joins the given instructions and the shared finish instructions with two spaces and
        /// formats them as one string. A placeholder in either part therefore receives the
        /// lowercase report type description.
        /// </summary>
        protected static string GetMainInstructions(string mainInstructions,
            string reportTypeDescriptionToLower)
        {
            return StringFormatter.Format(mainInstructions + "  "
                + DesignStrings.Wizard_Format_MainInstructionsFinish,
                reportTypeDescriptionToLower);
        }
        #endregion

        #region Static handlers for firm logo
        /// <summary>
        /// Starts from an unchecked editor, a disabled button and an empty path. It switches all
        /// three on only when the header holds a control tagged heading_firm_logo. The path comes
        /// from the first such control through GetValidImagePath.
        /// </summary>
        protected static void LoadFirmLogoInformation(ReportSection reportHeader,
            UltraCheckEditor logoUltraCheckEditor, UltraTextEditor logoUltraTextEditor,
            Button logoButton)
        {
            // The chained assignment sets the button's Enabled to false and gives CheckedValue
            // that same false.
            logoUltraCheckEditor.CheckedValue = logoButton.Enabled = false;

            logoUltraTextEditor.Text = string.Empty;

            if (reportHeader.Controls.DoesWizardTagExist(heading_firm_logo))
            {
                var reportControl = reportHeader.Controls.FindByWizardTag(heading_firm_logo)[0];

                logoUltraCheckEditor.CheckedValue = logoButton.Enabled = true;

                logoUltraTextEditor.Text = CustomReportImage.GetValidImagePath(reportControl);
            }
        }
        /// <summary>
        /// Seeds the image chooser with the current path. An empty result, as on cancel, leaves the
        /// editor text unchanged.
        /// </summary>
        protected static void HandleLogo_Click(UltraTextEditor logoUltraTextEditor)
        {
            var imagePath = DesignerControlPicture.ChooseImageFile(logoUltraTextEditor.Text);

            if (imagePath.Length > 0)
            {
                logoUltraTextEditor.Text = imagePath;
            }
        }
        /// <summary>
        /// Keeps the browse button enabled in step with the check box. Unchecking clears the path.
        /// Checking with no path opens the file chooser at once, so the option is not left checked
        /// without an image.
        /// </summary>
        protected void HandleLogo_CheckedChanged(UltraTextEditor logoUltraTextEditor,
            UltraCheckEditor logoUltraCheckEditor,
            Button logoButton)
        {
            // Skipped while a format is loading, so the values set by LoadFirmLogoInformation are
            // not changed again.
            if (_loadingCustomFormat)
                return;
            logoButton.Enabled =logoUltraCheckEditor.Checked;
            // NOTE: Changing the Text property will cause the ValueChanged to get called so it must be last !
            if (!logoButton.Enabled)
                logoUltraTextEditor.Text = string.Empty;
            else if (logoUltraTextEditor.TextLength == 0)
                HandleLogo_Click(logoUltraTextEditor);
        }

        /// <summary>
        /// Acts only when the logo option is checked, and expects the header to hold at least one
        /// control tagged heading_firm_logo. It writes the editor path into the first such control.
        /// When GetValidImagePath returns a non-empty path, it also loads that file into the
        /// ActiveReports Picture with the same section and control name, so the designer shows the
        /// image. When the option is unchecked, nothing is changed here.
        /// </summary>
        protected static void UpdateFirmLogoInformation(ReportSection reportHeader,
            UltraCheckEditor logoUltraCheckEditor, UltraTextEditor logoUltraTextEditor,
            DataDynamics.ActiveReports.ActiveReport arReport)
        {
            if (logoUltraCheckEditor.Checked)
            {
                var headerFirmLogo
                    = reportHeader.Controls.FindByWizardTag(heading_firm_logo)[0];

                headerFirmLogo.ImagePath = logoUltraTextEditor.Text;

                var validPath = CustomReportImage.GetValidImagePath(headerFirmLogo);

                if (validPath.Length > 0)
                {
                    var headerPictureLogo
                        = (DataDynamics.ActiveReports.Picture)arReport.Sections[reportHeader.Name].Controls[
                            headerFirmLogo.Name];

                    headerPictureLogo.Image = Image.FromFile(validPath);
                }
            }
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// First adds or removes the section's tagged controls. It then looks for child definition
        /// rows whose guid equals oldGuid and whose parent key is this report's key. If selected
        /// and none are found, a new sub-report row is added. If not selected, the matches are
        /// deleted. A null oldGuid yields no rows, so selecting adds a row and deselecting does
        /// nothing to the table.
        /// </summary>
        protected void UpdateSubReport(CustomReportLayout customLayout, bool selected,
            object oldGuid, SubReportInfo subReportInfo)
        {
            ReportSection csSection = customLayout.Sections[subReportInfo.SectionName];
            UpdateReportControls(customLayout.Report, csSection, subReportInfo.WizardTag,
                selected);

            object reportKey = _reportDefinition["report_definition_KEY"];

            DataRow[] drYears = (oldGuid == null) ? null : _customFormatScreen.ReportDefinitionTable.Select(
                    PracticeFormula.FormatSelectEquals("report_definition_guid", oldGuid,
                        "parent__report_definition_KEY", reportKey));

            if (selected)
            {
                if (drYears == null || drYears.Length == 0)
                {
                    // Add missing sub-report
                    AddSubReport(customLayout, _customFormatScreen.ReportDefinitionTable,
                        reportKey, subReportInfo);
                }
            }
            else
            {
                if (drYears != null)
                {
                    // DataRow.Delete marks existing rows as deleted and removes newly added ones.
                    // The loop works on the array returned by Select.
                    for (int i = drYears.Length - 1; i >= 0; i--)
                        drYears[i].Delete();
                }
            }
        }
        /// <summary>
        /// Requires _defaultLayout to be set. When selected, it copies the default layout's
        /// controls with this tag into both trees, but only if the section has none with the tag
        /// yet. A partial set is left as it is. When deselected, it removes from both trees every
        /// control whose name matches one the default layout carries under this tag.
        /// </summary>
        protected void UpdateReportControls(DataDynamics.ActiveReports.ActiveReport arReport,
            ReportSection csSection, string wizardTag, bool selected)
        {
            if (_defaultLayout == null)
                throw new InvalidOperationException("_defaultLayout == null");
            if (selected)
            {
                if (!csSection.Controls.DoesWizardTagExist(wizardTag))
                {
                    var csSectionDefault = _defaultLayout.Sections[csSection.Name];
                    var controlsToAdd
                        = csSectionDefault.Controls.FindByWizardTag(wizardTag);

                    // Add missing control(s)
                    AddControlsToSection(arReport, csSection, controlsToAdd);
                }
            }
            else
            {
                var csSectionDefault = _defaultLayout.Sections[csSection.Name];
                var arSection = arReport.Sections[csSection.Name];

                var controlsToRemove
                    = csSectionDefault.Controls.FindByWizardTag(wizardTag);

                RemoveControlsFromSection(arSection, csSection, controlsToRemove);
            }
        }

        /// <summary>
        /// Adds each control to both trees so that they stay paired. The ActiveReports control goes
        /// into the report section and its ReportControl into the custom section with the same
        /// name. A name the report rejects is first replaced by a newly generated name based on the
        /// control's type.
        /// </summary>
        protected static void AddControlsToSection(DataDynamics.ActiveReports.ActiveReport arReport,
            ReportSection csSection,
            params ReportControl[] controlsToAdd)
        {
            var arSection = arReport.Sections[csSection.Name];

            foreach (var controlToAdd in controlsToAdd)
            {
                if (!arReport.ValidateControlName(controlToAdd.Name))
                {
                    // Old reports could contain controls with names that don't pass validation, so just change the name
                    controlToAdd.Name = arReport.CreateNewControlName(
                        controlToAdd.Control.GetType());
                }
                arSection.Controls.Add(controlToAdd.Control);
                csSection.Controls.Add(controlToAdd);
            }
        }

        /// <summary>
        /// Removes each control by name from both sections independently. A control missing from
        /// either side is skipped, so a control present in only one tree is still removed from the
        /// other.
        /// </summary>
        protected static void RemoveControlsFromSection(DataDynamics.ActiveReports.Section arSection,
            ReportSection csSection, ReportControl[] controlsToRemove)
        {
            foreach (var controlToRemove in controlsToRemove)
            {
                // Control's parent might not have included the control
                var arControl = GetARControlByName(arSection, controlToRemove.Name);
                if (arControl != null)
                    arSection.Controls.Remove(arControl);

                var csControl = csSection.Controls[controlToRemove.Name];
                if (csControl != null)
                    csSection.Controls.Remove(csControl);
            }
        }

        /// <summary>
        /// Turns the ArgumentException that the ActiveReports control collection throws for an
        /// unknown name into null, so callers can test for absence.
        /// </summary>
        protected static DataDynamics.ActiveReports.ARControl GetARControlByName(
            DataDynamics.ActiveReports.Section arSection, string name)
        {
            try
            {
                return arSection.Controls[name];
            }
            catch (ArgumentException)
            {
                // "The specified control does not exist."
                return null;
            }
        }
        #endregion

        #region FormatDescription interface
        /// <summary>
        /// Expects the description column to hold a string; a DBNull value would fail the cast.
        /// </summary>
        protected void LoadFormatDescription(UltraTextEditor descriptionUltraTextEditor)
        {
            descriptionUltraTextEditor.Text
                = (string)_reportDefinition["description"];
        }

        /// <summary>
        /// Writes the editor text into the definition row's description column unchanged.
        /// </summary>
        protected void UpdateFormatDescription(UltraTextEditor descriptionUltraTextEditor)
        {
            _reportDefinition["description"] = descriptionUltraTextEditor.Text;
        }

        /// <summary>
        /// Switches to the main tab before the message box, so the description editor is visible.
        /// It is then focused for correction.
        /// </summary>
        protected void ShowFormatDescriptionError(string errorMessage,
            UltraTextEditor descriptionUltraTextEditor,
            TabControl wizardTabControl, TabPage mainTabPage)
        {
            wizardTabControl.SelectedTab = mainTabPage;
            ReportUtility.ShowExclamationMessageBox(this, errorMessage);
            descriptionUltraTextEditor.Select();
        }

        /// <summary>
        /// Trims the description and writes the trimmed text back into the editor. Blank or
        /// whitespace-only input shows the error and leaves the dialog open. Otherwise setting
        /// DialogResult to OK closes the modal dialog, and ShowCustomFormatWizard then calls
        /// UpdateCustomFormat.
        /// </summary>
        protected void HandleFinish_Click(UltraTextEditor descriptionUltraTextEditor,
            TabControl wizardTabControl, TabPage mainTabPage)
        {
            descriptionUltraTextEditor.Text = descriptionUltraTextEditor.Text.Trim();

            if (descriptionUltraTextEditor.TextLength == 0)
            {
                ShowFormatDescriptionError(DesignStrings.Error_MustEnterFormatDescription,
                    descriptionUltraTextEditor, wizardTabControl, mainTabPage);
            }
            else
                DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Closing with Cancel makes ShowCustomFormatWizard return false without updating or saving
        /// the layout.
        /// </summary>
        protected void HandleCancel_Click()
        {
            DialogResult = DialogResult.Cancel;
        }
        #endregion

        #region Virtual methods
        /// <summary>The layout the wizard resets sections to; null where the form has none.</summary>
        protected virtual CustomReportLayout GetDefaultLayout() { return null; }
        /// <summary>Loads the wizard controls from _customLayout.</summary>
        protected virtual void LoadCustomFormat() { }
        /// <summary>Writes the wizard choices back into _customLayout.</summary>
        protected virtual void UpdateCustomFormat() { }
        /// <summary>
        /// Sizes the fixed dialog for the display device, with CenterToParent passed to that
        /// adjustment. It then hooks tab changes so the first tab stop of each newly shown page
        /// gets focus. Finally it puts the caret in the description editor.
        /// </summary>
        protected void OnLoad([NotNull] Panel wizardPanel, [NotNull] TabControl wizardTabControl,
            [NotNull] FlowLayoutPanel buttonLayoutPanel,
            [NotNull] UltraTextEditor descriptionUltraTextEditor)
        {
            this.AdjustFixedDialogDimensionsPerDisplayDevice(wizardPanel, buttonLayoutPanel,
                CenterToParent);

            // Detect the user clicking on a different tab
            wizardTabControl.SelectedIndexChanged += Wizard_SelectedIndexChanged;
            descriptionUltraTextEditor.Select();
        }

        /// <summary>
        /// Sets localized texts by matching control names, using glossary terms for client, firm,
        /// contact and bills. The report type comes from the runtime form type: only invoice and
        /// statement forms are accepted, and any other form throws. Every matched tab page, control
        /// and button adds one to commonControlCount. The total must be exactly 41, so any change
        /// in the set of handled names found on the form raises InvalidOperationException.
        /// </summary>
        protected void PerformTranslation([NotNull] TabControl wizardTabControl,
            [NotNull] FlowLayoutPanel buttonLayoutPanel)
        {
            var reportType = (this is WizardInvoiceForm) ? ReportType.Invoice
                : (this is WizardStatementForm) ? ReportType.Statement : ReportType.Undefined;
            if (reportType == ReportType.Undefined)
                throw new InvalidOperationException();

            var commonControlCount = 0;

            var glossaryTerms = GlossaryTerms.Instance;
            var client = glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular;
            var firm = glossaryTerms.GetGlossaryTerm(CustomTerm.Firm).Singular;
            var contact = glossaryTerms.GetGlossaryTerm(CustomTerm.Contact).Singular;
            // Lowercase plural bill term, used only in the AR recap text.
            var bills = InvariantCulture.ToLower(
                glossaryTerms.GetGlossaryTerm(CustomTerm.Bill).Plural);

            var formatDescription = reportType.GetReportTypeDescription();
            var formatDescriptionToLower
                = InvariantCulture.ToLower(formatDescription);
            Text = StringFormatter.Format(DesignStrings.Wizard_Format_Title, formatDescription);

            foreach (TabPage tabPage in wizardTabControl.TabPages)
            {
                switch (tabPage.Name)
                {
                    case "_mainTabPage":
                        ++commonControlCount;
                        tabPage.Text = DesignStrings.Wizard_Main;
                        break;
                    case "_headingInformationTabPage":
                        ++commonControlCount;
                        tabPage.Text = DesignStrings.Wizard_HeadingInformation;
                        break;
                    case "_arInformationTabPage":
                        ++commonControlCount;
                        tabPage.Text = DesignStrings.Wizard_AR_Information;
                        break;
                    case "_payStubInformationTabPage":
                        ++commonControlCount;
                        tabPage.Text = DesignStrings.Wizard_PayStubInformation;
                        break;
                }

                // Expects the first child of every tab page to be a TableLayoutPanel holding the
                // page body; the cast throws otherwise.
                var bodyTableLayoutPanel
                    = (TableLayoutPanel)tabPage.Controls[0];

                foreach (var currentControl in bodyTableLayoutPanel.Controls)
                {
                    // The logo flow panel sits inside the body table. Its check editor and button
                    // are translated here, and the table's minimum width is then set to the
                    // panel's left edge plus its preferred width, with no height limit. For
                    // example, a panel at Left 120 with a preferred width of 200 gives a minimum
                    // size of 320 by 0, so the check box and the ellipsis button are not clipped.
                    if (((Control)currentControl).Name == "_logoLayoutPanel")
                    {
                        // Handle the "logo" panel as a special case and set the minimum size
                        var logoTableLayoutPanel = bodyTableLayoutPanel;
                        var logoFlowLayoutPanel = (FlowLayoutPanel)currentControl;

                        foreach (Control logoControl in logoFlowLayoutPanel.Controls)
                        {
                            switch (logoControl.Name)
                            {
                                case "_logoUltraCheckEditor":
                                    ++commonControlCount;
                                    logoControl.Text = DesignStrings.Wizard_Logo;
                                    break;
                                case "_logoButton":
                                    ++commonControlCount;
                                    logoControl.Text = Resources.Strings.Ellipsis;
                                    break;
                            }
                        }
                        logoTableLayoutPanel.MinimumSize = new Size(
                            logoFlowLayoutPanel.Left + logoFlowLayoutPanel.PreferredSize.Width, 0);
                    }
                    else
                    {
                        switch (((Control)currentControl).Name)
                        {
                            case "_mainInstructionLabel":
                                ++commonControlCount;
                                ((Control)currentControl).Text = GetMainInstructions(
                                    DesignStrings.Wizard_Format_MainInstructionsOther,
                                    formatDescriptionToLower);
                                break;
                            case "_descriptionLabel":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_EnterDescriptionForThisFormat;
                                break;
                            case "_headingInformationInstructionLabel":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_HeadingInstructions;
                                break;
                            case "_firmInformationHeaderLabel":
                                ++commonControlCount;
                                ((Control)currentControl).Text = StringFormatter.Format(
                                    DesignStrings.Wizard_Format_Information, firm);
                                break;
                            case "_firmNameUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_Name;
                                break;
                            case "_firmName2UltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_Name2;
                                break;
                            case "_firmPrimaryAddressUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_Address;
                                break;
                            case "_firmPrimaryPhoneNumberUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text = DesignStrings.Wizard_PhoneNumber;
                                break;
                            case "_firmEmailUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text = DesignStrings.Wizard_EmailAddress;
                                break;
                            case "_firmWebsiteUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_WebsiteAddress;
                                break;
                            case "_clientInformationHeaderLabel":
                                ++commonControlCount;
                                ((Control)currentControl).Text = StringFormatter.Format(
                                    DesignStrings.Wizard_Format_Information, client);
                                break;
                            case "_clientIdUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text = DesignStrings.Wizard_ID;
                                break;
                            case "_clientNameUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text = DesignStrings.Wizard_Name;
                                break;
                            case "_clientName2UltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_Name2;
                                break;
                            case "_clientContactNameUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text = StringFormatter.Format(
                                    DesignStrings.Wizard_ContactName, contact);
                                break;
                            case "_clientPrimaryAddressUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_Address;
                                break;
                            case "_dividerLineUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_DividerLine;
                                break;
                            case "_arInformationInstructionLabel":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_AR_Instructions;
                                break;
                            case "_arRecapUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = StringFormatter.Format(
                                        DesignStrings.Wizard_Format_AR_Recap, client, bills);
                                break;
                            case "_arDunningMessagesUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text = StringFormatter.Format(
                                    DesignStrings.Wizard_Format_DunningMessages, firm);
                                break;
                            case "_arAgingUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text = DesignStrings.Wizard_AR_Aging;
                                break;
                            case "_payStubInformationInstructionLabel":
                                ++commonControlCount;
                                ((Control)currentControl).Text = StringFormatter.Format(
                                    DesignStrings.Wizard_Format_PayStubInstructions,
                                    formatDescriptionToLower);
                                break;
                            case "_includePayStubUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text = DesignStrings.Wizard_IncludePayStub;
                                break;
                            case "_payStubOptionsHeaderLabel":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_PayStubInformation;
                                break;
                            case "_payStubClientIdUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text = StringFormatter.Format(
                                    DesignStrings.Wizard_Format_ID, client);
                                break;
                            case "_payStubClientNameUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text = StringFormatter.Format(
                                    DesignStrings.Wizard_Format_Name, client);
                                break;
                            case "_payStubClientPhoneNumberUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text = StringFormatter.Format(
                                    DesignStrings.Wizard_Format_PhoneNumber, client);
                                break;
                            case "_payStubAmountDueUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_AmountDue;
                                break;
                            case "_payStubAmountEnclosedLineUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_AmountEnclosedLine;
                                break;
                            case "_payStubCreditCardPaymentUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_CreditCardPaymentInformation;
                                break;
                            case "_payStubArTermsUltraCheckEditor":
                                ++commonControlCount;
                                ((Control)currentControl).Text
                                    = DesignStrings.Wizard_AR_Terms;
                                break;
                        }
                    }
                }
            }

            // The foreach cast expects every child of the button panel to be a Button.
            foreach (Button button in buttonLayoutPanel.Controls)
            {
                switch (button.Name)
                {
                    case "_backButton":
                        ++commonControlCount;
                        button.Text = DesignStrings.Wizard_Back;
                        break;
                    case "_nextButton":
                        ++commonControlCount;
                        button.Text = DesignStrings.Wizard_Next;
                        break;
                    case "_finishButton":
                        ++commonControlCount;
                        button.Text = DesignStrings.Wizard_Finish;
                        break;
                    case "_cancelButton":
                        ++commonControlCount;
                        button.Text = DesignStrings.Wizard_Cancel;
                        break;
                }
            }

            // Note: commonControlCount is checked only to determine if a new user control has been added with a control name
            // so a string that needs to translated person could quickly figure out where to add translation code.
            if (commonControlCount != 41)
                throw new InvalidOperationException();
        }
        #endregion

        #region Wizard event handlers
        /// <summary>
        /// Moves focus to the first focusable tab stop on the newly selected page. Derived forms
        /// can override it.
        /// </summary>
        protected virtual void Wizard_SelectedIndexChanged(object sender, EventArgs e)
        {
            var tabControl = (TabControl)sender;
            SetFocusToFirstTabStop(tabControl.SelectedTab);
        }
        #endregion

        #region Static extenstions
        /// <summary>
        /// Creates a child definition row with a new guid. The row gets the parent key, the
        /// sub-report description and the layout's report type. The same layout file is stored as
        /// both the default and the custom layout. Each control in the section that carries the
        /// sub-report's wizard tag then gets the guid string, which links it to the new row.
        /// UpdateSubReport later finds the row by that guid.
        /// </summary>
        internal static void AddSubReport(CustomReportLayout customLayout,
            DataTable reportDefinitionTable, object parentReportKey,
            SubReportInfo subReportInfo)
        {
            var subGuid = Guid.NewGuid();
            var drNewYear = reportDefinitionTable.NewRow();
            drNewYear["description"] = subReportInfo.Description;
            drNewYear["report_type_KEY"] = customLayout.ReportType;
            drNewYear["report_definition_guid"] = subGuid;
            drNewYear["parent__report_definition_KEY"] = parentReportKey;
            drNewYear["default_report_layout"] = subReportInfo.LayoutFile;
            drNewYear["custom_report_layout"] = subReportInfo.LayoutFile;
            reportDefinitionTable.Rows.Add(drNewYear);

            var csSection = customLayout.Sections[subReportInfo.SectionName];
            foreach (var controlToEdit in csSection.Controls.FindByWizardTag(
                subReportInfo.WizardTag))
            {
                controlToEdit.SubReportGuid = subGuid.ToString();
            }
        }
        #endregion

        #region Standard form methods
        /// <summary>
        /// An empty default layout string gives a null layout. The wizard then still runs, but
        /// nothing is saved back into the row.
        /// </summary>
        internal static bool ShowWizardForNewFormat(CustomFormatScreen customFormatScreen,
            DataRow formatRow, string defaultReportLayout)
        {
            var hasDefaultLayout = (defaultReportLayout.Length > 0);
            var customLayout = hasDefaultLayout
                ? CustomReportLayout.Deserialize(defaultReportLayout) : null;

            return ShowCustomFormatWizard(customFormatScreen, formatRow, customLayout);
        }

        /// <summary>
        /// Report types with a standard layout get no wizard, and false is returned without showing
        /// a form.
        /// </summary>
        internal static bool ShowWizardForCurrentFormat(CustomFormatScreen customFormatScreen,
            DataRow formatRow, CustomReportLayout customLayout)
        {
            if (ReportDefinition.IsStandardLayout(customLayout.ReportType))
                return false;
            return ShowCustomFormatWizard(customFormatScreen, formatRow, customLayout);
        }

        /// <summary>
        /// Maps the row's report type to a wizard form: Message uses WizardReportForm and
        /// LaserForm8X11 uses WizardLabelForm. Any other type throws NotSupportedException. The
        /// form is loaded before ShowDialog. On OK, UpdateCustomFormat runs and a non-null layout
        /// is saved into the row without images. The result is true only for OK.
        /// </summary>
        private static bool ShowCustomFormatWizard(CustomFormatScreen customFormatScreen,
            DataRow reportDefinition, CustomReportLayout customLayout)
        {
            var wizardForm = default(WizardBaseForm);

            var reportType = (ReportType)reportDefinition["report_type_KEY"];
            switch (reportType)
            {
                case ReportType.Invoice:
                    wizardForm = new WizardInvoiceForm();
                    break;
                case ReportType.Statement:
                    wizardForm = new WizardStatementForm();
                    break;
                case ReportType.Message:
                    wizardForm = new WizardReportForm();
                    break;
                case ReportType.LaserForm8X11:
                    wizardForm = new WizardLabelForm();
                    break;
            }

            if (wizardForm == null)
                throw new NotSupportedException();
            
            wizardForm.LoadCustomFormat(customFormatScreen, reportDefinition, customLayout);
            var showDialogResult = wizardForm.ShowDialog(customFormatScreen) == DialogResult.OK;

            if (showDialogResult)
            {
                wizardForm.UpdateCustomFormat();
                if (customLayout != null)
                    customLayout.SaveLayoutIntoDataRow(reportDefinition, saveImages: false);
            }

            wizardForm.Dispose();
            return showDialogResult;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Walks the parent's children in tab order and focuses the first one that is a tab stop,
        /// selectable and focusable. A child that fails the test but has children of its own is
        /// searched recursively. Returns false when the walk ends without a match.
        /// </summary>
        private static bool SetFocusToFirstTabStop([NotNull] Control parentControl)
        {
            var childControl = parentControl;
            while (true)
            {
                // GetNextControl with the parent itself as the start returns the parent's first
                // child in tab order. Each later call continues from the last child visited.
                childControl = parentControl.GetNextControl(childControl, true);
                if (childControl == null)
                    return false;

                if (childControl.TabStop && childControl.CanSelect && childControl.CanFocus)
                {
                    childControl.Focus();
                    return true;
                }

                // Recursive call
                if (childControl.Controls.Count > 0 && SetFocusToFirstTabStop(childControl))
                    return true;
            }
        }

        /// <summary>
        /// Stores the shared state before GetDefaultLayout and the virtual LoadCustomFormat run,
        /// because overrides read these fields. The loading flag is cleared in finally even if
        /// loading throws.
        /// </summary>
        private void LoadCustomFormat(CustomFormatScreen customFormatScreen,
            DataRow reportDefinition, CustomReportLayout customLayout)
        {
            try
            {
                _loadingCustomFormat = true;
                _customFormatScreen = customFormatScreen;
                _reportDefinition = reportDefinition;
                _customLayout = customLayout;
                _defaultLayout = GetDefaultLayout();
                LoadCustomFormat();
            }
            finally
            {
                _loadingCustomFormat = false;
            }
        }
        #endregion

        /// <summary>
        /// Makes the form a fixed dialog with no maximize or minimize box, centered on its parent.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            ClientSize = new Size(680, 512);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(680 + 6, 512 + 28);
            Name = "WizardBaseForm";
            StartPosition = FormStartPosition.CenterParent;
            ResumeLayout(false);
        }
    }
}
