/*
 * Upgrades a saved custom report layout by editing its controls, sections, formulas and
 * source-data filters. Each LayoutUpdate_ method picks out the layouts it applies to by report
 * definition GUID, report type, primary table or subreport flag. Most then change a control only
 * when it is found in the expected section with the expected text, formula, width or position, so
 * layouts that differ are left as they are. All of them work on the single _customLayout held by
 * the instance. Older helpers carry a ValidateUse guard that compares version strings through
 * VersionInt64 and throws when the layout is already newer than the helper's last valid version.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Document;

namespace TelveTro.Practice.Reports.CustomLayout
{
    /// <summary>
    ///     This class provides code to edit custom report layouts to reflect changes made between
    ///     product versions. There are also some utility methods and field for creating new
    ///     layouts in code.
    /// </summary>
    internal partial class CustomReportLayoutUpdater
    {
        /// <summary>
        /// Default body text for a letter text box; each \r\n\r\n pair puts a blank line between
        /// paragraphs.
        /// </summary>
        private const string LetterBody = "In this text box you can type in the body of your letter." +
                                          "  Please note that you can drag fields from the field tree list above " +
                                          "to automatically pull information from setup screens." +
                                          "  You can change the font and alignment of the contents " +
                                          "of this box in the properties pane.\r\n\r\nIf you want further formatting options," +
                                          " you can replace this text box with a rich text box which will then allow you to do things" +
                                          " such as bold, underline or italicize specific words.  Please note that in a rich text box," +
                                          " fields from the tree list are not available to use.\r\n\r\nSincerely,";

        /// <summary>
        /// Encoded by VersionInt64, this version is 2016 * 10^12 + 2 * 10^8 + 1 = 2016000200000001.
        /// </summary>
        private const string CorrectVersion = "2016.2.0.1";
        internal const float CanShrinkVerticalSpacingOffset = 0.0125f;

        /// <summary>
        /// The layout that every update and instance helper reads and changes in place.
        /// </summary>
        private readonly CustomReportLayout _customLayout;
        private readonly CustomReportLayoutUpdaterInfo _updaterInfo;
        private readonly TelveTro.PracticeSchema.IDataService _dataService;
        private readonly CultureInfo _languageInfo;
        /// <summary>
        /// Unlike the other fields this one is not readonly, so it can be assigned after
        /// construction.
        /// </summary>
        private PracticeReportFormulaEngine _formulaEngine;

        /// <summary>
        ///     Throws an exception if the functionality being called does not make sense for the
        ///     given report version
        /// </summary>
        private static void ValidateUse(CustomReportLayout customReportLayout, string lastValidVersion,
            string functionName, string updateName)
        {
            // The check passes when the versions are equal and fails only when the layout is
            // strictly newer. For example, a layout at 2008.2.0.8 may still use a helper whose
            // last valid version is 2008.2.0.8, but one at 2009.0.0.1 throws.
            if (VersionInt64(customReportLayout.Version) > VersionInt64(lastValidVersion))
            {
                throw new InvalidOperationException(StringFormatter.Format(DoNotTranslate.ErrorFormat_InvalidLayoutUpdateFunction,
                    functionName, updateName));
            }
        }

        /// <summary>
        /// Packs a dotted version into one long so that versions can be compared as numbers, giving
        /// each part four decimal digits starting at 10^12. For example, "2014.1.0.28" becomes 2014
        /// * 10^12 + 1 * 10^8 + 0 * 10^4 + 28 = 2014000100000028, and a one-part version such as
        /// "18" becomes 18 * 10^12.
        /// </summary>
        private static long VersionInt64(string version)
        {
            int power = 12;
            long result = 0;
            foreach (string versionPart in version.Split('.'))
            {
                // The ordering stays correct only while each part after the first is below 10000.
                // A fifth part gets power -4, Math.Pow gives 0.0001, Convert.ToInt64 rounds that
                // to 0, and so the part adds nothing.
                result += InvariantCulture.ToInt32(versionPart) * Convert.ToInt64(Math.Pow(10, power));
                power -= 4;
            }
            return result;
        }

        private static bool IsInvoiceOrStatementARLedgerSubReport_OLD(CustomReportLayout customReportLayout)
        {
            // Tells the two layouts apart by primary table alone; it may be used only on layouts
            // at 2008.0.0.1 or older.
            ValidateUse(customReportLayout, "2008.0.0.1", "IsInvoiceOrStatementARLedgerSubReport_OLD", "LayoutUpdate_2008_0_0_2");
            return IsInvoiceOrStatement(customReportLayout) && customReportLayout.SourceData.PrimaryTable == "Ledger_Entry";
        }

        private static bool IsMainInvoiceLayout_OLD(CustomReportLayout customReportLayout)
        {
            ValidateUse(customReportLayout, "2008.0.0.1", "IsMainInvoiceLayout_OLD", "LayoutUpdate_2008_0_0_2");
            return IsInvoiceLayout(customReportLayout) && customReportLayout.SourceData.PrimaryTable == "Invoice";
        }

        private static bool IsMainInvoiceLayout_OLD2(CustomReportLayout customReportLayout)
        {
            // Same test as IsMainInvoiceLayout_OLD but with a different primary table, and usable
            // up to 2008.2.0.8 rather than 2008.0.0.1.
            ValidateUse(customReportLayout, "2008.2.0.8", "IsMainInvoiceLayout_OLD2", "LayoutUpdate_2009_0_0_1");
            return IsInvoiceLayout(customReportLayout) && customReportLayout.SourceData.PrimaryTable == "Billing_Decision";
        }

        private static bool IsMainStatementLayout_OLD(CustomReportLayout customReportLayout)
        {
            ValidateUse(customReportLayout, "2008.2.0.8", "IsMainStatementLayout_OLD", "LayoutUpdate_2009_0_0_1");
            return customReportLayout.ReportType == ReportType.ClientStatement &&
                   customReportLayout.SourceData.PrimaryTable == "Client";
        }

        private static bool IsMainReportLayout_OLD(CustomReportLayout customReportLayout)
        {
            ValidateUse(customReportLayout, "2008.2.0.8", "IsMainReportLayout_OLD", "LayoutUpdate_2009_0_0_1");
            // A report layout counts as the main one here only when its source data has no filter
            // base pairs.
            return IsReportLayout(customReportLayout) && customReportLayout.SourceData.FilterBasePairs.Count == 0;
        }

        /// <summary>
        /// Builds a plain text box at the given position and size, adds it to the section, and then
        /// tags the returned report control with the wizard tag.
        /// </summary>
        private void AddTextControl_OLD(ReportSection reportSection, string controlName, string controlWizardTag,
            float left, float width, float top, float height, string controlText)
        {
            ValidateUse(_customLayout, "18", "AddTextControl_OLD", "LayoutUpdate_version_19");
            TextBox textBox = ReportUtility.CreateTextBox();
            textBox.Name = controlName;
            // Font, colour and style are fixed here; only the name, geometry and text come from
            // the caller.
            textBox.Font = new Font("Arial", 10);
            textBox.ForeColor = Color.Black;
            textBox.Style = "ddo-char-set: 1; ";
            textBox.Left = left;
            textBox.Width = width;
            textBox.Top = top;
            textBox.Height = height;
            textBox.Text = controlText;
            // The wizard tag is set on the wrapper that AddReportControl returns, not on the
            // TextBox itself.
            ReportControl addedReportControl = AddReportControl(reportSection, textBox);
            addedReportControl.WizardTag = controlWizardTag;
        }

        private void ReplaceTextBoxText(ReportControl reportControl, string replaceText)
        {
            ReplaceTextBoxText(reportControl, 0, replaceText);
        }

        /// <summary>
        /// Moves the left edge left by adjustLeftWidth and widens the box by the same amount, so
        /// the right edge stays fixed. For example, Left 2 and Width 1 with an adjustment of 0.25
        /// become Left 1.75 and Width 1.25, still ending at 3.
        /// </summary>
        private void ReplaceTextBoxText(ReportControl reportControl, float adjustLeftWidth, string replaceText)
        {
            ValidateUse(_customLayout, "20", "ReplaceTextBoxText", "LayoutUpdate_version_21");

            // An empty replacement leaves the box untouched: both the text and the geometry keep
            // their old values.
            if (replaceText.Length > 0)
            {
                TextBox textBox = (TextBox)reportControl.Control;
                textBox.Text = replaceText;
                textBox.Left -= adjustLeftWidth;
                textBox.Width += adjustLeftWidth;
            }
        }

        /// <summary>
        /// Sets the print condition first and then formats the box with no extra options.
        /// </summary>
        private void FormatTextBox(ReportControl reportControl, FormatType formatType, string printWhen)
        {
            reportControl.PrintWhen = printWhen;
            FormatTextBox(reportControl, formatType, FormatOption.None);
        }

        /// <summary>
        /// Sets the output format from formatType, then applies each flag in formatOptions
        /// independently, so several options can be combined.
        /// </summary>
        private void FormatTextBox(ReportControl reportControl, FormatType formatType, FormatOption formatOptions)
        {
            ValidateUse(_customLayout, "2008.2.0.6", "FormatTextBox", "LayoutUpdate_2008_2_0_7");

            var textBox = (TextBox)reportControl.Control;
            // Any format type not listed here, such as plain text, clears the output format by
            // setting it to null.
            textBox.OutputFormat =
                formatType == FormatType.Currency ? "$#,##0.00;($#,##0.00)" :
                formatType == FormatType.Decimal ? "#,##0.00;(#,##0.00)" :
                formatType == FormatType.DecPos ? "#,##0.00" :
                formatType == FormatType.Date ? "MM/dd/yy" : null;

            // Numeric types always lose CanGrow and gain right alignment, whatever options the
            // caller passed in.
            if (formatType == FormatType.DecPos || formatType == FormatType.Decimal || formatType == FormatType.Currency)
            {
                textBox.CanGrow = false;
                formatOptions |= FormatOption.AlignRight;
            }

            if ((formatOptions & FormatOption.AlignDecimals) != 0)
            {
                reportControl.AlignDecimals = true;
            }

            if ((formatOptions & FormatOption.AlignRight) != 0)
            {
                textBox.Alignment = TextAlignment.Right;
            }

            if ((formatOptions & FormatOption.Underline) != 0)
            {
                // Appends to the existing style string instead of replacing it, so earlier style
                // settings are kept.
                textBox.Style += "; text-decoration: underline";
            }

            if ((formatOptions & FormatOption.CantGrow) != 0)
            {
                textBox.CanGrow = false;
            }

            if ((formatOptions & FormatOption.Hidden) != 0)
            {
                textBox.Visible = false;
            }
        }

        private void LayoutUpdate_2014_1_0_28()
        {
            new PaperSizeUtility(this).LayoutUpdate_2014_1_0_28();
        }

        private void LayoutUpdate_2014_1_0_29()
        {
            var reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;
            // Only the client groupings report is changed; both its industry columns receive the
            // same condition.
            if (reportDefinitionGuid.Equals(ReportDefinition.ClientGroupingsGuid))
            {
                // The condition string goes in the last argument and the one before it is empty;
                // LayoutUpdate_2014_1_0_33 swaps these two positions for the same controls.
                SetTextBoxPrintWhen("PageHeader", "PageHeader_Industry", "[Singular Term(Client:Industry Code)]", string.Empty, "[Is Not Product Brand(DPM)]");
                SetTextBoxPrintWhen("Detail", "Detail_Industry", "[Client industry code(Client)]", string.Empty, "[Is Not Product Brand(DPM)]");
            }
        }

        private void LayoutUpdate_2014_1_0_30()
        {
            new PaperSizeUtility(this).LayoutUpdate_2014_1_0_30();
        }

        private void LayoutUpdate_2014_1_0_31()
        {
            var reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;
            // The routing sheet check comes first, so a routing sheet main report never reaches
            // the statement or investment analysis branches.
            if (reportDefinitionGuid.Equals(ReportDefinition.RoutingSheetGuid) && !_customLayout.IsSubReport)
            {
                PaperSizeUtility.ShiftAndShrinkAdjacentTextBox(_customLayout, 0.8125f, 0.0625f, 0f, 0f,
                    "GroupHeader3A", "ProjectNotes_Text", "Formula_Project_Notes", "ProjectNotes_Value", "[Project comments(Project)]", null);
            }
            else if (_customLayout.IsMainStatementLayout())
            {
                LayoutUpdate_2014_1_0_31_ClearOutputFormat("ReportFooter", "AgingTotalText", "Header_Total", "MM/dd/yy");
            }
            else if (reportDefinitionGuid.Equals(ReportDefinition.ClientInvestmentAnalysisGuid))
            {
                LayoutUpdate_2014_1_0_31_ClearOutputFormat("PageHeader", "PageHeader_LastDate", "Header_LastInvoicePaymentDate_Short", "MM/dd/yyyy");
            }
        }

        private void LayoutUpdate_2014_1_0_31_ClearOutputFormat(string sectionName, string controlName,
            string textResource, string oldOutputFormat)
        {
            // Clears the format only when the box is found, visible and still has exactly the old
            // format, so hidden boxes and boxes with any other format keep theirs.
            TextBox textBox = _customLayout.GetTextBoxWithResource(sectionName, controlName, textResource);
            if (textBox != null && textBox.Visible && textBox.OutputFormat == oldOutputFormat)
            {
                textBox.OutputFormat = null;
            }
        }

        private void LayoutUpdate_2014_1_0_32()
        {
            var reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;
            // For the activity category list, each check below must pass before the widths change:
            // 8 inch print width, 4 inch detail column, and all six boxes present at their
            // original widths. Any missing box or different width leaves the layout unchanged.
            if (reportDefinitionGuid.Equals(ReportDefinition.ActivityCategoryListGuid))
            {
                // The paperWidth variable is reused below to hold each control width in turn as it
                // is checked.
                float paperWidth = _customLayout.Report.PrintWidth;
                // The exact float comparisons work because every value tested is a multiple of
                // 1/16 and so is stored exactly.
                if (paperWidth.Equals(8f))
                {
                    paperWidth = _customLayout.CalculateDetailSectionColumnPrintWidth();
                    if (paperWidth.Equals(4f))
                    {
                        TextBox id1 = _customLayout.GetTextBoxWithResource("PageHeader", "PageHeader_ID1", "Header_ID");
                        TextBox id2 = _customLayout.GetTextBoxWithResource("PageHeader", "PageHeader_ID2", "Header_ID");
                        TextBox id  = _customLayout.GetTextBoxWithFormula("Detail", "Detail_ID", "[ID(Activity Category)]");
                        TextBox desc1 = _customLayout.GetTextBoxWithResource("PageHeader", "PageHeader_Desc1", "Header_Description");
                        TextBox desc2 = _customLayout.GetTextBoxWithResource("PageHeader", "PageHeader_Desc2", "Header_Description");
                        TextBox desc  = _customLayout.GetTextBoxWithFormula("Detail", "Detail_Desc", "[Description(Activity Category)]");
                        if (id1 != null)
                        {
                            paperWidth = id1.Width;
                            if (paperWidth.Equals(1.4375f))
                            {
                                if (id2 != null)
                                {
                                    paperWidth = id2.Width;
                                    if (paperWidth.Equals(1.4375f))
                                    {
                                        if (id != null)
                                        {
                                            paperWidth = id.Width;
                                            if (paperWidth.Equals(1.4375f))
                                            {
                                                if (desc1 != null)
                                                {
                                                    paperWidth = desc1.Width;
                                                    if (paperWidth.Equals(2.5625f))
                                                    {
                                                        if (desc2 != null)
                                                        {
                                                            paperWidth = desc2.Width;
                                                            if (paperWidth.Equals(2.5625f))
                                                            {
                                                                if (desc != null)
                                                                {
                                                                    paperWidth = desc.Width;
                                                                    if (paperWidth.Equals(2.5625f))
                                                                    {
                                                                        // ID columns shrink by 0.0625 from 1.4375 to 1.375,
                                                                        // and description columns grow by 0.0625 from 2.5625
                                                                        // to 2.625. Together they still fill the 4 inch
                                                                        // column: 1.375 + 2.625 = 4.
                                                                        id1.Width = id2.Width = id.Width = 1.375F;
                                                                        desc1.Width = desc2.Width = desc.Width = 2.625f;
                                                                        // Moving each description column left by the 0.0625
                                                                        // it gained keeps its right edge in place, and its
                                                                        // left edge now meets the narrower ID column.
                                                                        desc1.Left -= 0.0625f;
                                                                        desc2.Left -= 0.0625f;
                                                                        desc.Left -= 0.0625f;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        private void LayoutUpdate_2014_1_0_33()
        {
            var reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;
            if (reportDefinitionGuid.Equals(ReportDefinition.ClientGroupingsGuid))
            {
                // Same controls and condition as LayoutUpdate_2014_1_0_29, with the condition
                // moved to the other argument position.
                SetTextBoxPrintWhen("PageHeader", "PageHeader_Industry", "[Singular Term(Client:Industry Code)]", "[Is Not Product Brand(DPM)]", string.Empty);
                SetTextBoxPrintWhen("Detail", "Detail_Industry", "[Client industry code(Client)]", "[Is Not Product Brand(DPM)]", string.Empty);
            }
        }

        private void LayoutUpdate_2014_1_0_34()
        {
            // Runs the same steps as LayoutUpdate_2014_1_0_27_1 under this version number.
            LayoutUpdate_2014_1_0_27_1();
        }
        
        private void LayoutUpdate_2014_2_0_8()
        {
            // Applies only to main invoice and statement layouts; subreports keep their page
            // header settings.
            if (IsInvoiceOrStatement(_customLayout) && !_customLayout.IsSubReport)
            {
                ReportSection pageHeader = _customLayout.Sections["PageHeader"];
                // A layout without a PageHeader section is skipped instead of failing.
                if (pageHeader != null)
                {
                    pageHeader.PageHeaderPrintOnPages = PageHeaderPrintOnPages.NotWithReportHeader;
                }
            }
        }
        
        private void LayoutUpdate_2014_2_0_9()
        {
            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BilledTaxSummaryGuid))
            {
                // Swaps the old taxable amount expression (bill amount minus discount plus
                // surcharge) for the single Taxable Amount field, wherever it appears.
                var replaceFormulas = new ReplaceFormulasUtility();
                replaceFormulas.AddToList(
                    "[Billing Decision bill amount(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority)) - Billing Decision discount(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority)) + Billing Decision surcharge(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))]",
                    "[Billing Decision Taxable Amount(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))]");
                // The utility needs this updater before the walk starts, so it must be set before
                // ForeachControl is called.
                replaceFormulas.AbbreviateTextUpdater = this;
                ForeachControl(new ForeachControlDelegate(replaceFormulas.ForeachControl), null);
            }
        }

        private void LayoutUpdate_2014_2_0_10()
        {
            // Runs the same steps as LayoutUpdate_2014_1_0_27_2 under this version number.
            LayoutUpdate_2014_1_0_27_2();
        }

        private void LayoutUpdate_2014_2_0_11()
        {
            var reportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;
            // Subreports are matched by report type or definition, while main reports are matched
            // by definition only. A subreport therefore never receives the applications or tax
            // summary filters.
            if (_customLayout.IsSubReport)
            {
                if (_customLayout.ReportType == ReportType.ClientStatement ||
                    reportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableLedgerGuid))
                {
                    LayoutUpdate_2014_2_0_11_AddFiltersForProformaWriteOffAndRelief("Key(Ledger Entry ledger entry subtype(Ledger Entry))");
                }
            }
            else if (reportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableApplicationsGuid))
            {
                LayoutUpdate_2014_2_0_11_AddFiltersForProformaWriteOffAndRelief("Key(Ledger Entry ledger entry subtype(Ledger Entry))");
                // The applications report excludes one more subtype key than the two that the
                // shared helper adds.
                _customLayout.SourceData.AddFilterAsComparison("Key(Ledger Entry ledger entry subtype(Ledger Entry))", "<>", "14");
            }
            else if (reportDefinitionGuid.Equals(ReportDefinition.BilledTaxSummaryGuid))
            {
                LayoutUpdate_2014_2_0_11_AddFiltersForProformaWriteOffAndRelief("Key(Ledger Entry ledger entry subtype(Billing Decision ledger entry(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))))");
            }
        }


        /// <summary>
        /// Adds two "not equal" comparisons on the given key field, so rows whose subtype key
        /// equals either value are filtered out.
        /// </summary>
        private void LayoutUpdate_2014_2_0_11_AddFiltersForProformaWriteOffAndRelief(string fieldName)
        {
            _customLayout.SourceData.AddFilterAsComparison(fieldName, "<>", "13");
            _customLayout.SourceData.AddFilterAsComparison(fieldName, "<>", "15");
        }

        private void LayoutUpdate_2014_2_0_12()
        {
            string primaryTable = _customLayout.SourceData.PrimaryTable;
            if (primaryTable == "Ledger_Entry" || primaryTable == "Invoice" ||
                primaryTable == "Billing_Decision_Taxing_Authority")
            {
                var filters = _customLayout.SourceData.SourceDataFilters;
                // The number of calls for each field matches how many filters
                // LayoutUpdate_2014_2_0_11 can add on that field: three on the ledger entry
                // subtype, two on the billing decision path.
                RemoveSourceDataFilter(filters, "Key(Ledger Entry ledger entry subtype(Ledger Entry))");
                RemoveSourceDataFilter(filters, "Key(Ledger Entry ledger entry subtype(Ledger Entry))");
                RemoveSourceDataFilter(filters, "Key(Ledger Entry ledger entry subtype(Ledger Entry))");
                // The proforma field name is tried in both spellings it appears under, one of them
                // with a double space.
                RemoveSourceDataFilter(filters, "Key(Ledger Entry digita proforma ledger entry(Ledger Entry))");
                RemoveSourceDataFilter(filters, "Key(Ledger Entry digita proforma  ledger entry(Ledger Entry))");
                RemoveSourceDataFilter(filters, "Key(Ledger Entry ledger entry subtype(Billing Decision ledger entry(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))))");
                RemoveSourceDataFilter(filters, "Key(Ledger Entry ledger entry subtype(Billing Decision ledger entry(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))))");
            }
        }

		private void LayoutUpdate_2014_2_0_13()
		{
			// Only main invoice layouts are changed. Both labels must still show the
			// Header_Invoice_ resource before their text is replaced with the invoice type label
			// formula.
			if (_customLayout.IsMainInvoiceLayout())
			{
				SetFormulaForTextBoxWithResource("ReportHeader", "InvoiceNumberLabel", "Header_Invoice_", "[Invoice Type Label(Billing Decision invoice(Billing Decision))]");
				SetFormulaForTextBoxWithResource("ReportFooter", "PayStubInvoiceNumberLabel", "Header_Invoice_", "[Invoice Type Label(Billing Decision invoice(Billing Decision))]");
			}
		}

        private void LayoutUpdate_2015_2_0_1()
        {
            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BilledTaxSummaryGuid))
            {
                // Changes the taxing authority header, the fourth group's key and bookmark, and
                // its footer description, so that all of them follow the selected detail grouping.
                SetFormulaForTextBoxWithResource("PageHeader", "PageHeader_TaxingAuthority", "Header_TaxingAuthority", "[Detail By Text]");

                ReportSection groupHeader4 = _customLayout.Sections["GroupHeader4"];
                if (groupHeader4 != null)
                {
                    groupHeader4.Formula = "[Detail Group Key]";
                    groupHeader4.BookmarkField = "[Detail Group ID]";
                }

                // The formula is replaced only when it matches this expression exactly; any other
                // formula is left as it is.
                ReplaceFormulaExactly("GroupFooter4", "Detail_TaxingAuthority", "[Description(Billing Decision Taxing Authority taxing authority(Billing Decision Taxing Authority))]", "[Detail Group Description]");
            }
        }

        private void LayoutUpdate_2015_2_0_2()
        {
            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BilledTaxSummaryGuid))
            {
                // Each footer further out requires one more grouping level to be empty, so the
                // taxable amount prints at a footer only when no inner grouping is in use.
                LayoutUpdate_2015_2_0_2_SetTextBoxPrintWhen("GroupFooter2", "GroupFooter2_TaxableAmount", "Group By(3) = \"\"");
                LayoutUpdate_2015_2_0_2_SetTextBoxPrintWhen("GroupFooter1", "GroupFooter1_TaxableAmount", "Group By(3) = \"\" AND Group By(2) = \"\"");
                LayoutUpdate_2015_2_0_2_SetTextBoxPrintWhen("ReportFooter", "ReportFooter_TaxableAmount", "Group By(3) = \"\" AND Group By(2) = \"\" AND Group By(1) = \"\"");
            }
        }

        private void LayoutUpdate_2015_2_0_2_SetTextBoxPrintWhen(string sectionName, string controlName, string orCondition)
        {
            // For GroupFooter2 this builds [Detail Group By <> "[Key(Billing Decision
            // invoice(...))]" OR (Group By(3) = "")], which the helper passes as the print
            // condition of the taxable amount box.
            string invoiceTaxingAuthority = StringFormatter.Format("[Detail Group By <> \"[Key({0})]\" OR ({1})]",
                "Billing Decision invoice(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))", orCondition);
            SetTextBoxPrintWhen(sectionName, controlName, "[Billing Decision Taxable Amount(Billing Decision Taxing Authority billing decision(Billing Decision Taxing Authority))]", string.Empty, invoiceTaxingAuthority);
        }

        private void LayoutUpdate_2016_2_0_1()
        {
            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.PeriodReconciliationGuid))
            {
                // Every section is checked before any is changed, so the credit note controls go
                // into all three footers or into none.
                if (LayoutUpdate_2016_2_0_1_CanAddCreditNoteControlsToPeriodReconciliation("GroupFooter2") &&
                    LayoutUpdate_2016_2_0_1_CanAddCreditNoteControlsToPeriodReconciliation("GroupFooter1") &&
                    LayoutUpdate_2016_2_0_1_CanAddCreditNoteControlsToPeriodReconciliation("ReportFooter"))
                {
                    LayoutUpdate_2016_2_0_1_AddCreditNoteControlsToPeriodReconciliation("GroupFooter2");
                    LayoutUpdate_2016_2_0_1_AddCreditNoteControlsToPeriodReconciliation("GroupFooter1");
                    LayoutUpdate_2016_2_0_1_AddCreditNoteControlsToPeriodReconciliation("ReportFooter");
                }
            }
            // Applied to every layout, not only to period reconciliation reports.
            StringExternalizerUtility.ApplyTextResources(this, StringExternalizerUtility.LayoutUpdate_2016_2_0_1);
        }

        /// <summary>
        /// Looks up each expected control by name, built from the section name plus a suffix. For
        /// example, for GroupFooter1 the first lookup is GroupFooter1_WIP_EndBalText, which must
        /// also still show the Header_EndingBalance resource.
        /// </summary>
        private bool LayoutUpdate_2016_2_0_1_CanAddCreditNoteControlsToPeriodReconciliation(string sectionName)
        {
            var endingBalText = _customLayout.GetTextBoxWithResource(sectionName, sectionName + "_WIP_EndBalText", "Header_EndingBalance");
            var endingBalAmt = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_WIP_EndBalAmt", "[Client WIP Aging(Client, Minimum Date, Detail Line Date To(1))]");
            var endingBalUL1 = _customLayout.GetReportControl(sectionName, sectionName + "_WIP_EndBalUL1");
            var endingBalUL2 = _customLayout.GetReportControl(sectionName, sectionName + "_WIP_EndBalUL2");
            var billTotalUL = _customLayout.GetReportControl(sectionName, sectionName + "_WIP_BillTotalUL");
            var billExAgUL = _customLayout.GetReportControl(sectionName, sectionName + "_WIP_BillExAgUL");
            var billTmExText = _customLayout.GetTextBoxWithResource(sectionName, sectionName + "_WIP_BillTmExText", "Header_TimeAndExpenseBilled_Standard");
            var billTmExAmt = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_WIP_BillTmExAmt", "[Client WIP Standard(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            var billProgText = _customLayout.GetTextBoxWithResource(sectionName, sectionName + "_WIP_BillProgText", "Header_ProgressBilled");
            var billProgAmt = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_WIP_BillProgAmt", "[Client WIP Progress(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            var billProgUL = _customLayout.GetReportControl(sectionName, sectionName + "_WIP_BillProgUL");
            var billTotalText = _customLayout.GetTextBoxWithResource(sectionName, sectionName + "_WIP_BillTotalText", "Header_LessTotalBilled");
            var billTotalAmt = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_WIP_BillTotalAmt", "[-1 * Client WIP Progress Plus Standard(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            var arInvAmt = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_AR_InvAmt","[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), INV)]");
            var billTimeAmt = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_BS_BillTimeAmt", "[Client WIP Standard Time(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            var billExpsAmt = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_BS_BillExpsAmt","[Client WIP Standard Expense(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            var billTmExAmt2 =_customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_BS_BillTmExAmt", "[Client WIP Standard(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            var wrUpTimeAmt = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_BS_WrUpTimeAmt","[Client WIP Adjusted Time Debit(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            var wrDnTimeAmt = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_BS_WrDnTimeAmt","[Client WIP Adjusted Time Credit(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            var wrUpExpsAmt = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_BS_WrUpExpsAmt","[Client WIP Adjusted Expense Debit(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            var wrDnExpsAmt = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_BS_WrDnExpsAmt","[Client WIP Adjusted Expense Credit(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            var billAdjAmt = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_BS_BillAdjAmt", "[Client WIP Adjusted(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            var billAmtAmt = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_BS_BillAmtAmt","[Client WIP Billed(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            var billTotalAmt2 = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_BS_BillTotalAmt","[Client WIP Progress Plus Billed(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            var invTotalAmt = _customLayout.GetTextBoxWithFormula(sectionName, sectionName + "_BS_InvTotalAmt", "[Client WIP Total Invoiced(Client, Detail Line Date From(1), Detail Line Date To(1))]");

            // The WIP ending balance and billing controls must still be at their original Top
            // positions. The AR and billed-summary amount boxes only need to be present, whatever
            // their position. Any failure makes the method return false.
            if (    endingBalText == null || endingBalText.Top.Equals(4.5f) == false ||
                    endingBalAmt == null || endingBalAmt.Top.Equals(4.5f) == false ||
                    endingBalUL1 == null || endingBalUL1.Control.Top.Equals(4.7075f) == false ||
                    endingBalUL2 == null || endingBalUL2.Control.Top.Equals(4.77f) == false ||
                    billTotalUL == null || billTotalUL.Control.Top.Equals(4.2075f) == false ||
                    billExAgUL == null || billExAgUL.Control.Top.Equals(3.0225f) == false ||
                    billTmExText == null || billTmExText.Top.Equals(3.1875f) == false ||
                    billTmExAmt == null || billTmExAmt.Top.Equals(3.1875f) == false ||
                    billProgText == null || billProgText.Top.Equals(3.625f) == false ||
                    billProgAmt == null || billProgAmt.Top.Equals(3.625f) == false ||
                    billProgUL == null || billProgUL.Control.Top.Equals(3.8325f) == false ||
                    billTotalText == null || billTotalText.Top.Equals(4f) == false ||
                    billTotalAmt == null || billTotalAmt.Top.Equals(4f) == false ||
                    arInvAmt == null ||
                    billTimeAmt == null ||
                    billExpsAmt == null ||
                    billTmExAmt2 == null ||
                    wrUpTimeAmt == null ||
                    wrDnTimeAmt == null ||
                    wrUpExpsAmt == null ||
                    wrDnExpsAmt == null ||
                    billAdjAmt == null ||
                    billAmtAmt == null ||
                    billTotalAmt2 == null ||
                    invTotalAmt == null)
            {
                return false;
            }
            return true;
        }
    }
}
