/*
 * Checks and normalizes report layouts, but only when the debug-machine flag is set; on any other
 * machine every public method returns at once. StandardizeCoordinatesAndDimensions snaps print
 * width, section heights and control positions and sizes onto fixed inch grids.
 * AnalyzeTextBoxFormulaAndTextProperties runs formula checks on each text box.
 * AnalyzeCanGrowAndCanShrinkProperties compares each control's and section's CanGrow/CanShrink
 * settings with expected rules and adds mismatch messages to lists kept in a dictionary that this
 * instance shares across calls. DumpAnalysis then reports those messages, so the analysis calls
 * have to run before it on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.CustomLayout
{
	public class ReportLayoutStandardizer
    {
        /// <summary>
        /// Evaluated once when the instance is created, so the on/off decision holds for the whole
        /// life of the instance.
        /// </summary>
        private readonly bool _isLeadReportDeveloperDebugMachine = PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine();

        // Dictionary<Layout/Sections Tag, <CSV of CanGrowCanShrink issues>
        private readonly Dictionary<string, List<string>> _reportCanGrowCanShrinkList = new Dictionary<string, List<string>>();

        #region Standardize Top, Left, Width, Height

        /// <summary>
        /// Rewrites the layout's dimensions in place through the two-pass StandardizeRounding
        /// below. The Digita_Label7160 definition is left untouched.
        /// </summary>
        public void StandardizeCoordinatesAndDimensions(CustomReportLayout customLayout)
        {
            if (!this._isLeadReportDeveloperDebugMachine || customLayout.LicenseReportDefinitionGuidValue.Equals(TelveTro.PracticeSchema.TableModules.ReportDefinition.Digita_Label7160Guid))
                return;

            customLayout.Report.PrintWidth = StandardizeRounding(customLayout.Report.PrintWidth, "Report.PrintWidth");
            foreach (ReportSection csSection in customLayout.Sections)
            {
                csSection.Section.Height = StandardizeRounding(csSection.Section.Height, csSection.Name + ".Height");
                foreach (ReportControl csControl in csSection.Controls)
                {
                    // Controls whose names start with their type name (with "Picture" for images)
                    // keep their values. Charts and subreports are rounded whatever their names.
                    if (csControl.ControlType != ReportControlType.Chart && csControl.ControlType != ReportControlType.SubReport
                        && StringOrdinal.StartsWith(csControl.Name, csControl.ControlType == ReportControlType.Image ? "Picture" : csControl.ControlType.ToString()))
                        continue;

                    csControl.Control.Top    = StandardizeRounding(csControl.Control.Top,    csControl.Name + ".Top");
                    csControl.Control.Left   = StandardizeRounding(csControl.Control.Left,   csControl.Name + ".Left");
                    csControl.Control.Width  = StandardizeRounding(csControl.Control.Width,  csControl.Name + ".Width");
                    csControl.Control.Height = StandardizeRounding(csControl.Control.Height, csControl.Name + ".Height");
                }
            }
        }

        /// <summary>
        /// Tries a coarse grid of 0.0125 inch (125 units of 1/10000) that accepts values within
        /// 0.0015 inch of a grid line. If that fails it falls back to a 0.00125 inch grid (125
        /// units of 1/100000) with a tolerance of 63. Because 125 - 63 is below 63, that second
        /// pass accepts every remainder. Example: 1.2512 gives 12512 % 125 = 12, under 15, so it
        /// becomes 1.25.
        /// </summary>
        private static float StandardizeRounding(float inches, string propertyName)
        {
            float? nullableValue = StandardizeRounding(inches, propertyName, 125, 10000, 15);
            if (nullableValue.HasValue)
                return nullableValue.Value;
            
            // Example: 1.2537 gives 12537 % 125 = 37 in the first pass, outside the window. Here
            // 125370 % 125 = 120 > 62, so the length moves up by 5 to 125375, which is 1.25375
            // before FloatRound4.
            nullableValue = StandardizeRounding(inches, propertyName, 125, 100000, 63);
            if (nullableValue.HasValue)
                return nullableValue.Value;

            throw new InvalidOperationException();
        }
        
        /// <summary>
        /// Scales inches to integer units of 1/divisor and returns null when the remainder modulo
        /// dividend is too far from either neighbouring multiple. Otherwise it returns the value
        /// moved onto the nearer multiple.
        /// </summary>
        private static float? StandardizeRounding(float inches, string propertyName, int dividend, int divisor, int lower)
        {
            // Convert.ToInt32 rounds to the nearest integer (ties to even) rather than truncating,
            // so small float error such as 1.24999 times 10000 still lands on 12500.
            int length = Convert.ToInt32(inches * divisor);
            
            int remainder = length % dividend;
            // The accepted window is a remainder below lower or above dividend - lower. A negative
            // length yields a remainder of zero or less, which always passes the first test, so
            // negative inputs are moved toward zero.
            if (remainder < lower || dividend - lower < remainder)
            {
                // A zero remainder is already on the grid and is only reformatted.
                if (remainder != 0)
                {
                    // Push value towards the closer multiple of the dividend
                    length -= remainder < lower ? remainder : remainder - dividend;
                }   
            
                // Multiplying by 1f forces floating-point division; integer division would drop
                // the fraction.
                inches = 1f * length / divisor;

                return new Nullable<float>(CustomReportLayout.FloatRound4(inches));
            }

            return new Nullable<float>();
        }

        #endregion

        #region Standardize Formulas/Text, CanGrow, and CanShrink

        /// <summary>
        /// Builds one minimal formula engine per layout and reuses it for every text box. The
        /// engine both abbreviates the Tag formula text and infers the formula's data type, which
        /// is passed, possibly null, to ValidateSummaryProperties.
        /// </summary>
        public void AnalyzeTextBoxFormulaAndTextProperties(CustomReportLayout customLayout)
        {
            if (!this._isLeadReportDeveloperDebugMachine)
                return;

            PracticeReportMinimalEngine minimalEngine = CustomReportLayout.MinimalEngine.Create(customLayout, ServiceManager.CurrentDataService);
            foreach (ReportSection csSection in customLayout.Sections)
            {
                foreach (ReportControl csControl in  csSection.Controls)
                {
                    if (csControl.ControlType != ReportControlType.TextBox)
                        continue;

                    TextBox textBox = (TextBox) csControl.Control;
                    string tag = ((string)textBox.Tag);
                    string abbreviatedText = PracticeFormulaUtility.AbbreviateTextWithFormulas(tag, minimalEngine);
                    bool isChanged = textBox.Text != abbreviatedText; // for debugging only
                    CustomFormulaDataType? formulaDataType = PracticeFormulaUtility.GetFormulaDataType(tag, minimalEngine, false);
                    textBox.ValidateSummaryProperties(formulaDataType);
                }
            }
        }

        /// <summary>
        /// Works section by section. Each text box and subreport is checked against its own rule,
        /// and its Top/Height is recorded by CanShrink state. Then the section's CanShrink is
        /// compared with SectionShouldShrink, which can depend on whether some shrinking control
        /// has no non-shrinking control at the same position.
        /// </summary>
        public void AnalyzeCanGrowAndCanShrinkProperties(CustomReportLayout customLayout)
        {
            if (!this._isLeadReportDeveloperDebugMachine)
                return;

            // The list is shared by all layouts that map to the same key, so messages from several
            // layouts of one report accumulate together.
            List<string> canGrowCanShrinkList = GetCanGrowCanShrinkList(customLayout);

            foreach (ReportSection csSection in customLayout.Sections)
            {
                Section section = csSection.Section;

                // Exact (Top, Height) pairs; Tuple equality compares values, so two controls at
                // the same Top and Height count as one entry.
                List<Tuple<float, float>> canShrinkControlsTopHeight   = new List<Tuple<float, float>>();
                List<Tuple<float, float>> notShrinkControlsTopHeight   = new List<Tuple<float, float>>();

                foreach (ReportControl csControl in csSection.Controls)
                {
                    // Rich text boxes are skipped before recording, so they never affect whether
                    // the section has an isolated shrinking control. Controls that are neither
                    // subreports nor text boxes also fall through without being recorded.
                    RichTextBox richTextBox = csControl.Control as RichTextBox;
                    if (richTextBox != null)
                        continue;
                    
                    SubReport subReport = csControl.Control as SubReport;
                    if (subReport != null)
                    {
                        #region SubReport rules

                        bool controlCanShrink = subReport.CanShrink;
                        // Recorded before the message is added, so a subreport that wrongly
                        // shrinks still counts toward the section's isolation check.
                        EvaluateCanShrink(controlCanShrink, subReport, canShrinkControlsTopHeight, notShrinkControlsTopHeight);
                        if (controlCanShrink)
                            canGrowCanShrinkList.Add(csControl.Name + ".CanShrink should be FALSE for all subreports");

                        #endregion

                        continue;
                    }

                    TextBox textBox = csControl.Control as TextBox;
                    if (textBox != null)
                    {
                        #region TextBox rules

                        if (textBox.CanGrow && CustomFormula.ContainsReferencingFormula((string)textBox.Tag))
                            canGrowCanShrinkList.Add(csControl.Name + ".CanGrow should be FALSE for all referencing formulas");

                        bool controlCanShrink = textBox.CanShrink;
                        // Recorded before the report-header skip below, so header text boxes of
                        // main layouts still take part in the section-level check even though
                        // their own CanShrink is not judged.
                        EvaluateCanShrink(controlCanShrink, textBox, canShrinkControlsTopHeight, notShrinkControlsTopHeight);

                        if (section is ReportHeader && customLayout.IsMainReportLayout())
                            continue; // the top section applies to main layouts, not subreports

                        bool shouldShrink = TextBoxShouldShrink(textBox, section, customLayout);
                        if (controlCanShrink && !shouldShrink)
                            canGrowCanShrinkList.Add(csControl.Name + ".CanShrink should be FALSE");
                        else if (!controlCanShrink && shouldShrink)
                            canGrowCanShrinkList.Add(csControl.Name + ".CanShrink should be TRUE");

                        #endregion

                        continue;
                    }
                }

                // Example: a shrinking control at (0.5, 0.2) with a non-shrinking one also at
                // (0.5, 0.2) is not isolated. If the non-shrinking one were at (0.5, 0.25), the
                // comparison is exact, so the section would count as having an isolated control.
                bool gotIsolatedCanShrinkControl = false;
                foreach (var controlPair in canShrinkControlsTopHeight)
                {
                    // Only fail the section if one of the "CanShrink" controls has no "!CanShrink" siblings:
                    if (!notShrinkControlsTopHeight.Contains(controlPair)) // i.e. Top/Height Tuple
                    {
                        gotIsolatedCanShrinkControl = true;
                        break;
                    }
                }

                bool sectionShouldShrink = SectionShouldShrink(gotIsolatedCanShrinkControl, csSection, customLayout);
                if (section.CanShrink && !sectionShouldShrink)
                    canGrowCanShrinkList.Add(csSection.Name + ".CanShrink should be FALSE");
                else if (!section.CanShrink && sectionShouldShrink)
                    canGrowCanShrinkList.Add(csSection.Name + ".CanShrink should be TRUE");
            }
        }

        
        /// <summary>
        /// Returns the message list for the layout's key, creating and storing an empty one on
        /// first use. Invoices and statements are keyed by a name chosen from the layout's shape
        /// rather than by their license GUID, and subreports add their primary table so each
        /// subreport source gets its own list.
        /// </summary>
        private List<string> GetCanGrowCanShrinkList(CustomReportLayout customLayout)
        {
            string reportDefinitionGuid = customLayout.LicenseReportDefinitionGuid;
            if (customLayout.ReportType == ReportType.Invoice)
            {
                // Subreports or layouts grouped five levels deep map to DefaultInvoice. Otherwise,
                // a Group2Header with four or more controls selects Garrirel_NewInvoice, and
                // anything else selects NewInvoice.
                string reportName = (customLayout.IsSubReport || customLayout.Options.GroupByCount == 5) ? "DefaultInvoice"
                    : customLayout.Sections["Group2Header"].Controls.Count >= 4 ? "Garrirel_NewInvoice" : "NewInvoice";
                reportDefinitionGuid = Guid.Empty + " - " + reportName;
            }
            else if (customLayout.ReportType == ReportType.Statement)
            {
                // Subreports or a Detail section with four or more controls map to
                // DefaultStatement; otherwise NewStatement.
                string reportName = (customLayout.IsSubReport || customLayout.Sections["Detail"].Controls.Count >= 4) ? "DefaultStatement" : "NewStatement";
                reportDefinitionGuid = Guid.Empty + " - " + reportName;
            }
            
            if (customLayout.IsSubReport)
                reportDefinitionGuid += " - " + customLayout.SourceData.PrimaryTable;
            
            List<string> canGrowCanShrinkList;
            if (!this._reportCanGrowCanShrinkList.TryGetValue(reportDefinitionGuid, out canGrowCanShrinkList))
            {
                canGrowCanShrinkList = new List<string>();
                this._reportCanGrowCanShrinkList.Add(reportDefinitionGuid, canGrowCanShrinkList);
            }
            return canGrowCanShrinkList;
        }

        /// <summary>
        /// Adds the control's (Top, Height) pair to exactly one of the two lists, chosen by
        /// controlCanShrink, and ignores pairs already present so the lists hold distinct
        /// positions.
        /// </summary>
        private static void EvaluateCanShrink(bool controlCanShrink, ARControl control, List<Tuple<float, float>> canShrinkControlsTopHeight, List<Tuple<float, float>> notShrinkControlsTopHeight)
        {
            Tuple<float, float> ControlTopHeight = new Tuple<float, float>(control.Top, control.Height);
            if (controlCanShrink && !canShrinkControlsTopHeight.Contains(ControlTopHeight))
                canShrinkControlsTopHeight.Add(ControlTopHeight);
            if (!controlCanShrink && !notShrinkControlsTopHeight.Contains(ControlTopHeight))
                notShrinkControlsTopHeight.Add(ControlTopHeight);
        }

        /// <summary>
        /// Rules are checked in order and the first applicable group decides. Main invoice and
        /// statement layouts are settled entirely by control names in the report header or the
        /// InvoiceFooter section. Other layouts use page-header date and aging names when
        /// DetailLineCount is 2. Then come billing-worksheet rules, then client-list and mailing
        /// rules in Detail. Anything else gives false.
        /// </summary>
        private static bool TextBoxShouldShrink(TextBox textBox, Section section, CustomReportLayout customLayout)
        {
            string controlName = textBox.Name;

            if (customLayout.IsMainInvoiceLayout() || customLayout.IsMainStatementLayout())
            {
                if (section is ReportHeader)
                {
                    return controlName == "HeaderFirmName2" || controlName == "FirmPrimaryAddressLine2" || controlName == "ClientName2" || controlName == "ClientPrimaryAddressLine2";
                }

                return section.Name == "InvoiceFooter"
                    && (controlName == "TotalDiscountLabel" || controlName == "TotalDiscount" || controlName == "TotalSurchargeLabel" || controlName == "TotalSurcharge"
                        || controlName == "TotalSalesTaxLabel" || controlName == "TotalSalesTax" || controlName == "TotalServiceTaxLabel" || controlName == "TotalServiceTax");
            }
            
            // Applies to every layout that is not a main invoice or statement, whatever its report
            // definition.
            if (section is PageHeader && customLayout.Options.DetailLineCount == 2)
            {
                return controlName == "PageHeader_ReportDate_1" || controlName == "PageHeader_ReportDate_2"
                    || controlName == "PageHeader_Aging1" || controlName == "PageHeader_Date1"
                    || controlName == "PageHeader_Aging2" || controlName == "PageHeader_Date2"
                    || controlName == "PageHeader_Aging3" || controlName == "PageHeader_Date3"
                    || controlName == "PageHeader_Aging4" || controlName == "PageHeader_Date4"
                    || controlName == "PageHeader_Aging5" || controlName == "PageHeader_Date5";
            }
            
            bool section_IsDetail = section is Detail;
            Guid reportDefinitionTag = customLayout.LicenseReportDefinitionGuidValue;

            // A billing worksheet layout that is neither the main layout nor the client subreport
            // skips the Detail rules below and ends at false.
            if (reportDefinitionTag.Equals(TelveTro.PracticeSchema.TableModules.ReportDefinition.BillingWorksheetGuid))
            {
                // In the main billing worksheet every text box in GroupFooter3A should shrink,
                // whatever its name.
                if (customLayout.IsMainReportLayout())
                {
                    return section.Name == "GroupFooter3A";
                }
                else if (customLayout.IsBillingWorksheetClientSubReport())
                {
                    return section_IsDetail && controlName == "ContactAddress2";
                }
            }
            else if (section_IsDetail)
            {
                if (reportDefinitionTag.Equals(TelveTro.PracticeSchema.TableModules.ReportDefinition.ClientListGuid))
                {
                    return controlName == "ClientAddress2";
                }
                else if (ReportDefinition.IsMailingLayout(customLayout.ReportType))
                {
                    if (ReportDefinition.IsLetterLayout(reportDefinitionTag))
                        return controlName == "FirmAddress2" || controlName == "RecipientAddress2" || controlName == "LetterBody";
                    else
                        return controlName == "LabelLine1" || controlName == "LabelLine2" || controlName == "LabelLine3" || controlName == "LabelLine4" || controlName == "LabelLine5" || controlName == "LabelLine6";
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first matching fixed rule and falls back to gotIsolatedCanShrinkControl.
        /// Fixed rules cover main report headers, main invoice footers, statement headers and
        /// footers, a few named group sections of specific report definitions, and Detail sections
        /// of labels, billing worksheets and subreports.
        /// </summary>
        private static bool SectionShouldShrink(bool gotIsolatedCanShrinkControl, ReportSection csSection, CustomReportLayout customLayout)
        {
            Section section = csSection.Section;

            bool section_IsReportHeader = section is ReportHeader;
            Guid reportDefinitionTag = customLayout.LicenseReportDefinitionGuidValue;

            if (customLayout.IsMainReportLayout() && section_IsReportHeader)
            {
                return true; // only applies to main reports (for all subreports should not shrink)
            }

            // A main invoice's report footer is forced not to shrink even if it holds an isolated
            // shrinking control.
            if (customLayout.IsMainInvoiceLayout())
            {
                if (section_IsReportHeader)
                {
                    return true;
                }
                else if (section is ReportFooter)
                {
                    return false;
                }
            }

            // Checked after the invoice rules, so it is reached for statement sections of any
            // layout not already decided above.
            if (section.IsStatementHeaderOrFooter())
            {
                return true;
            }
            else if (customLayout.IsMainReportLayout())
            {
                // A named group section whose report definition is not listed falls through to the
                // Detail check and then to the isolation result.
                if (section.Name == "GroupFooter4")
                {
                    if (reportDefinitionTag.Equals(TelveTro.PracticeSchema.TableModules.ReportDefinition.InteractionListingGuid))
                    {
                        return true;
                    }
                }
                else if (section.Name == "GroupHeader4B")
                {
                    if (reportDefinitionTag.Equals(TelveTro.PracticeSchema.TableModules.ReportDefinition.ProjectListingGuid))
                    {
                        return true;
                    }
                    else if (reportDefinitionTag.Equals(TelveTro.PracticeSchema.TableModules.ReportDefinition.ScheduleItemDetailGuid))
                    {
                        return true;
                    }
                    else if (reportDefinitionTag.Equals(TelveTro.PracticeSchema.TableModules.ReportDefinition.StaffBenefitsSummaryGuid))
                    {
                        return true;
                    }
                    else if (reportDefinitionTag.Equals(TelveTro.PracticeSchema.TableModules.ReportDefinition.StaffAssignedSummaryGuid))
                    {
                        return true;
                    }
                    else if (reportDefinitionTag.Equals(TelveTro.PracticeSchema.TableModules.ReportDefinition.StaffScheduleSummaryGuid))
                    {
                        return true;
                    }
                }
            }
            else if (customLayout.IsReportSubReport())
            {
                if (section.Name == "GroupHeader1")
                {
                    if (reportDefinitionTag.Equals(TelveTro.PracticeSchema.TableModules.ReportDefinition.AccountsReceivableSummaryGuid))
                    {
                        return true;
                    }
                }
            }

            // Label Detail sections never shrink.
            if (section is Detail)
            {
                if (customLayout.IsLabelLayout())
                {
                    return false;
                }
                else if (reportDefinitionTag.Equals(TelveTro.PracticeSchema.TableModules.ReportDefinition.BillingWorksheetGuid) || customLayout.IsSubReport)
                {
                    // Only Detail sections exactly 0.375 inch tall get the name test; 0.375 is
                    // exactly representable and already on the rounding grid. The code treats a
                    // null lookup as a missing control, and other heights fall back to the
                    // isolation result.
                    if (section.Height.Equals(0.375f))
                    {
                        return csSection.Controls["SE_Comment2"] != null || csSection.Controls["RunningTotal"] != null;
                    }
                }
            }

            return gotIsolatedCanShrinkControl;
        }

        #endregion

        #region CanGrowCanShrinkList

        /// <summary>
        /// Writes every collected message to the trace output as "key: message", then shows a
        /// single message box if any list was non-empty. Lists are not emptied, so a second call
        /// repeats earlier messages.
        /// </summary>
        public void DumpAnalysis(System.Windows.Forms.IWin32Window owner)
        {
            if (!this._isLeadReportDeveloperDebugMachine)
                return;

            bool showErrorMessageBox = false;
            foreach (var entry in this._reportCanGrowCanShrinkList)
            {
                var additionalErrors = entry.Value;
                if (additionalErrors.Count > 0)
                {
                    foreach (string message in additionalErrors)
                        System.Diagnostics.Trace.WriteLine(entry.Key + ": " + message);
                    // Set only once so that several non-empty lists still produce just one message
                    // box.
                    if (!showErrorMessageBox)
                        showErrorMessageBox = true;
                }
            }

            if (showErrorMessageBox)
                ReportUtility.ShowErrorMessageBox(owner, "See output window for CanGrow / CanShrink errors.");
        }

        #endregion
    }
}
