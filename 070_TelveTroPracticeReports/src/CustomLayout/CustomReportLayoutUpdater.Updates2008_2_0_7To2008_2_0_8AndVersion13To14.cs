using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports.Document;
using Section = DataDynamics.ActiveReports.Section;

namespace TelveTro.Practice.Reports.CustomLayout
{
    internal partial class CustomReportLayoutUpdater
    {
        private void LayoutUpdate_2008_2_0_7()
        {
            if (!IsMainReportLayout_OLD(_customLayout) || !_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid))
            {
                return;
            }

            _customLayout.Options.DetailLineCount = 2;
            RemoveSourceDataFilter(_customLayout.SourceData.SourceDataFilters, "upper_date");

            // One helper instance serves both AddCoverSheetAndPageHeaderControls calls. In each
            // call the first dictionary holds cover sheet control names and the second holds page
            // header names, each mapped to a bracketed detail line formula.
            DetailLine2LayoutUpdater detailLine2LayoutUpdater = new DetailLine2LayoutUpdater(_customLayout, this);
            detailLine2LayoutUpdater.AddCoverSheetAndPageHeaderControls(new Dictionary<string, string>
            {
                { "CoverSheet_ReportDate_Label", "[Detail Line Label(1)]" },
                { "CoverSheet_ReportDate_Type", "[Detail Line Option(1)]" },
                { "CoverSheet_ReportDate_Header", "[Detail Line Header(1)]" }
            },
                new Dictionary<string, string>
                {
                    { "PageHeader_ReportDate", "[Detail Line Header(1)]" }
                });

            ReportSection coverSheetReportHeader = _customLayout.Sections["ReportHeader"];
            ReportSection pageHeaderReportSection = _customLayout.Sections["PageHeader"];
            // The renames take the controls named with a _2 suffix and give them the
            // CoverSheet_DetailLine_* and PageHeader_ReportDate_1 names. The second
            // AddCoverSheetAndPageHeaderControls call uses those names as its keys, so the renames
            // must come before it.
            RenameControl(coverSheetReportHeader, "CoverSheet_ReportDate_Label_2", "CoverSheet_DetailLine_Label");
            RenameControl(coverSheetReportHeader, "CoverSheet_ReportDate_Type_2", "CoverSheet_DetailLine_Type");
            RenameControl(coverSheetReportHeader, "CoverSheet_ReportDate_Header_2", "CoverSheet_DetailLine_Range");
            RenameControl(pageHeaderReportSection, "PageHeader_ReportDate_2", "PageHeader_ReportDate_1");

            detailLine2LayoutUpdater.AddCoverSheetAndPageHeaderControls(new Dictionary<string, string>
            {
                { "CoverSheet_DetailLine_Label", "[Detail Line Label(2)]" },
                { "CoverSheet_DetailLine_Type", "[Detail Line Option(2)]" },
                { "CoverSheet_DetailLine_Range", "[Detail Line Header(2)]" }
            },
                new Dictionary<string, string>
                {
                    { "PageHeader_ReportDate_1", "[Detail Line Header(2)]" }
                });

            // Same pattern once more: the _2 form of PageHeader_ReportDate_1 becomes
            // PageHeader_ReportDate_2.
            RenameControl(pageHeaderReportSection, "PageHeader_ReportDate_1_2", "PageHeader_ReportDate_2");
            // InsertGroup is given 3B and 3C. The lines below look up GroupHeader3C and
            // GroupFooter3C by name, so both sections must exist after this call.
            _customLayout.InsertGroup("3B", "3C");
            ReportSection groupHeader3C = _customLayout.Sections["GroupHeader3C"];
            ReportSection groupFooter3C = _customLayout.Sections["GroupFooter3C"];
            // The 3C header is grouped on the visible-detail flag, and its PrintWhen is the
            // negation of that flag.
            groupHeader3C.Formula = "[Billing Worksheet Is Visible Detail(Billing Worksheet)]";
            groupHeader3C.PrintWhen = "[Billing Worksheet Is Visible Detail(Billing Worksheet) = false]";
            groupHeader3C.SubSectionGroupLevel = 3;
            // 0.1875 is the same default height that LayoutUpdate_2008_2_0_7_AddTextControl uses
            // for text boxes. A height of 0 keeps the new 3C footer from taking space.
            groupHeader3C.Section.Height = 0.1875F;
            groupFooter3C.Section.Height = 0;

            // These two controls form the beginning balance row at top 0. The label has no
            // reference control, so it gets Tahoma 8 at left 0 and width 1. The amount's name ends
            // in _Amount, so the 6.25/0.75 left and width are replaced by those of Detail's
            // SE_Amount, or of GroupHeader3B's ClientHeader_Amount if SE_Amount is absent.
            LayoutUpdate_2008_2_0_7_AddTextControl(groupHeader3C, "ClientBegBal_Desc", "DetailLine1BalanceForward", 0, 1, 0, null, "Beginning Balance");
            LayoutUpdate_2008_2_0_7_AddTextControl(groupHeader3C, "ClientBegBal_Amount", "DetailLine1BalanceForward", 6.25F, 0.75F, 0, null, "[Billing Worksheet wip balance forward amount(Billing Worksheet)]");

            // Sections run from GroupHeader4 through Detail to ReportFooter. Detail runs before
            // the footers, so SE_Billed is already SE_Billed_Underline when a footer with no
            // billed control of its own falls back to that name in AddTextControl. Headers 4 to 6
            // get an empty billed name, so they receive only the PrintWhen and formula changes.
            LayoutUpdate_2008_2_0_7_UpdateSection("GroupHeader4", string.Empty);
            LayoutUpdate_2008_2_0_7_UpdateSection("GroupHeader5", string.Empty);
            LayoutUpdate_2008_2_0_7_UpdateSection("GroupHeader6", string.Empty);
            LayoutUpdate_2008_2_0_7_UpdateSection("Detail", "SE_Billed");
            LayoutUpdate_2008_2_0_7_UpdateSection("GroupFooter6", "GroupFooter6_Billed");
            LayoutUpdate_2008_2_0_7_UpdateSection("GroupFooter5", "GroupFooter5_Billed");
            LayoutUpdate_2008_2_0_7_UpdateSection("GroupFooter4", "GroupFooter4_Billed");
            LayoutUpdate_2008_2_0_7_UpdateSection("GroupFooter3B", "GroupFooter3B_Billed");
            LayoutUpdate_2008_2_0_7_UpdateSection("GroupFooter2", "GroupFooter2_Billed");
            LayoutUpdate_2008_2_0_7_UpdateSection("GroupFooter1", "GroupFooter1_Billed");
            LayoutUpdate_2008_2_0_7_UpdateSection("ReportFooter", "ReportFooter_Billed");
        }
        
        /// <summary>
        /// Adds a text box. For names ending in _Amount it also makes the box a formatted amount
        /// that copies font and geometry from a reference control. The passed left and width are
        /// only fallbacks: a reference text box overrides them, along with font name, size and
        /// height. The passed top is always used.
        /// </summary>
        private void LayoutUpdate_2008_2_0_7_AddTextControl(ReportSection reportSection, string controlName, string requiredOption,
            float left, float width, float top, ReportControl defaultControl, string formulaText)
        {
            // ReSharper disable PossibleNullReferenceException
            bool isAmountControl = StringOrdinal.EndsWith(controlName, "_Amount");
            if (isAmountControl && defaultControl == null)
            {
                // Reference lookup when none is given: names containing _Billed look for the
                // billed underline control, other names look for the plain amount. Detail is tried
                // first, then GroupHeader3B.
                bool isBilled = controlName.Contains("_Billed");
                defaultControl = _customLayout.Sections["Detail"].Controls[isBilled ? "SE_Billed_Underline" : "SE_Amount"];
                if (defaultControl == null)
                {
                    defaultControl = _customLayout.Sections["GroupHeader3B"].Controls[isBilled ? "ClientHeader_Billed" : "ClientHeader_Amount"];
                }
            }

            string fontName = "Tahoma";
            float fontSize = 8;
            float height = 0.1875F;
            // The reference control is cast, so it must be a TextBox. With no reference, the box
            // uses Tahoma 8, height 0.1875 and the passed left and width.
            DataDynamics.ActiveReports.TextBox defaultTextBox = defaultControl == null ? null : (DataDynamics.ActiveReports.TextBox)defaultControl.Control;
            if (defaultTextBox != null)
            {
                fontName = defaultTextBox.Font.Name;
                fontSize = defaultTextBox.Font.Size;
                left = defaultTextBox.Left;
                width = defaultTextBox.Width;
                height = defaultTextBox.Height;
            }

            AddTextControl(reportSection, controlName, requiredOption, fontName, fontSize, left, width, top, height, formulaText, null);
            if (isAmountControl)
            {
                // The new control is fetched again by the name just given to it. It gets
                // decimal-position formatting and CanGrow.
                ReportControl reportControl = reportSection.Controls[controlName];
                FormatTextBox(reportControl, FormatType.DecPos, FormatOption.None);

                DataDynamics.ActiveReports.TextBox textBox = (DataDynamics.ActiveReports.TextBox)reportControl.Control;
                textBox.CanGrow = true;
                switch (reportSection.Section.Type)
                {
                    // In Detail the amount prints only for billed rows and drills down to the
                    // billing worksheet's time and expense entry screen.
                    case DataDynamics.ActiveReports.SectionType.Detail:
                        reportControl.PrintWhen = "[Billing Worksheet Is Billed Detail(Billing Worksheet)]";
                        reportControl.DrillDownType = "DrillDownToScreen.TimeAndExpenseEntryScreen.Billing Worksheet";
                        break;

                    // Outside Detail the text box becomes a summary. Its group is the section name
                    // with Footer turned into Header, so GroupFooter4 sums over GroupHeader4,
                    // while a header name stays unchanged (GroupHeader3C sums over itself). In the
                    // report footer it is a grand total with no group. In a group header it is a
                    // subtotal with no running sum. In other sections, such as group footers, it
                    // is a subtotal running per group.
                    default:
                        bool isGroupHeader = reportSection.Section.Type == DataDynamics.ActiveReports.SectionType.GroupHeader;
                        bool isReportFooter = reportSection.Section.Type == DataDynamics.ActiveReports.SectionType.ReportFooter;

                        textBox.SummaryGroup = isReportFooter ? null : reportSection.Name.Replace("Footer", "Header");
                        textBox.SummaryRunning = isReportFooter || isGroupHeader ? DataDynamics.ActiveReports.SummaryRunning.None : DataDynamics.ActiveReports.SummaryRunning.Group;
                        textBox.SummaryType = isReportFooter ? DataDynamics.ActiveReports.SummaryType.GrandTotal : DataDynamics.ActiveReports.SummaryType.SubTotal;
                        break;
                }
            }
            // ReSharper restore PossibleNullReferenceException
        }

        /// <summary>
        /// Prepares one section for the billed column. Detail and sections whose names end in 4, 5
        /// or 6 count as nested groups: they print only for visible detail, and their live open
        /// amount formulas switch to the wip detail form. With a non-empty billed name the section
        /// also gets a billed amount text box; an empty name skips all of that.
        /// </summary>
        private void LayoutUpdate_2008_2_0_7_UpdateSection(string sectionName, string billedControlName)
        {
            ReportSection reportSection = _customLayout.Sections[sectionName];
            bool isDetail = reportSection.Section.Type == DataDynamics.ActiveReports.SectionType.Detail;
            bool isNestedGroup = isDetail || (StringOrdinal.EndsWith(sectionName, "4") || StringOrdinal.EndsWith(sectionName, "5") || StringOrdinal.EndsWith(sectionName, "6"));
            bool hasBillable = billedControlName.Length > 0;
            if (isNestedGroup)
            {
                reportSection.PrintWhen = "[Billing Worksheet Is Visible Detail(Billing Worksheet)]";
            }

            // topMin ends as the smallest Top among the text boxes. It stays float.MaxValue when
            // the section has no text boxes, and that blocks the billed changes below.
            float topMin = float.MaxValue;
            // If no control has the billed name, the loop takes instead the first text box whose
            // Tag is empty or holds only underscores.
            ReportControl billedReportControl = reportSection.Controls[billedControlName];
            foreach (ReportControl reportControl in reportSection.Controls) // ReSharper disable once PossibleNullReferenceException
            {
                DataDynamics.ActiveReports.TextBox textBox = reportControl.Control as DataDynamics.ActiveReports.TextBox;
                if (textBox != null)
                {
                    if (isNestedGroup)
                    {
                        ReplaceFormula(textBox, "Billing Worksheet Live Open Amount(Billing Worksheet)",
                            "Billing Worksheet wip detail live open amount(Billing Worksheet)");
                    }

                    if (hasBillable)
                    {
                        topMin = Math.Min(textBox.Top, topMin);
                        if (billedReportControl == null && ((string)textBox.Tag).Replace("_", string.Empty).Length == 0)
                        {
                            billedReportControl = reportControl;
                        }
                    }
                }
            }

            // Example: GroupFooter4_Billed is renamed GroupFooter4_Billed_Underline, and the new
            // text box is named GroupFooter4_Billed_Amount.
            if (hasBillable && !topMin.Equals(float.MaxValue))
            {
                string billedControlNameAmount = billedControlName + "_Amount";
                string billedControlNameUnderline = billedControlName + "_Underline";
                RenameControl(reportSection, billedControlName, billedControlNameUnderline);
                if (billedReportControl != null)
                {
                    billedReportControl.RequiredOption = "DetailLine1";
                    billedReportControl.PrintWhen = isDetail ? "[Billing Worksheet Is WIP Detail Billable(Billing Worksheet)]" : "[Report Option Equals(DetailLine2, false)]";
                }

                // The new amount is assigned to DetailLine2 and placed at topMin. Its reference is
                // the old billed control, so when that is a text box the amount takes its left,
                // width, font and height instead of 7 and 0.875. Its name ends in _Amount and
                // contains _Billed, which enables the summary settings and, with no reference, the
                // SE_Billed_Underline fallback.
                LayoutUpdate_2008_2_0_7_AddTextControl(reportSection, billedControlNameAmount, "DetailLine2", 7, 0.875F, topMin, billedReportControl, "[Billing Decision bill amount(Billing Worksheet billing decision(Billing Worksheet))]");
                DataDynamics.ActiveReports.TextBox billedTextBox = (DataDynamics.ActiveReports.TextBox)reportSection.Controls[billedControlNameAmount].Control;
                // Every line control is brought to the front and lengthened, never shortened,
                // until it reaches the amount's right edge. For example, an amount at left 7 with
                // width 0.875 has right 7.875, so a line at left 6 with width 1 becomes 1.875
                // wide.
                float right = billedTextBox.Left + billedTextBox.Width;
                foreach (ReportControl reportControl in reportSection.Controls) // ReSharper disable once PossibleNullReferenceException
                {
                    DataDynamics.ActiveReports.Line line = reportControl.Control as DataDynamics.ActiveReports.Line;
                    if (line != null)
                    {
                        line.BringToFront();
                        float leftDiff = right - line.Left;
                        if (line.Width < leftDiff)
                        {
                            line.Width = leftDiff;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs only for old main invoice layouts. It processes the header and footer of each group
        /// from 2 up to GroupByCount, passing the group's own level; group 1 is skipped. Detail is
        /// processed with the deepest level. When GroupByCount is below 2, only Detail is
        /// processed.
        /// </summary>
        private void LayoutUpdate_2008_2_0_8()
        {
            if (IsMainInvoiceLayout_OLD2(_customLayout))
            {
                int maxGroup = _customLayout.Options.GroupByCount;
                for (int i = 2; i <= maxGroup; i++)
                {
                    LayoutUpdate_2008_2_0_8_UpdateInvoiceSectionForRemovedGroups(_customLayout.GetInvoiceGroupHeaderSection(i), i);
                    LayoutUpdate_2008_2_0_8_UpdateInvoiceSectionForRemovedGroups(_customLayout.GetInvoiceGroupFooterSection(i), i);
                }

                LayoutUpdate_2008_2_0_8_UpdateInvoiceSectionForRemovedGroups(_customLayout.Sections["Detail"], maxGroup);
            }
        }

        /// <summary>
        /// Builds ", Group Key(n)" for each n from groupLevel + 1 to 5; for example, level 3 gives
        /// Group Key(4) and Group Key(5). A level of 5 or more gives an empty list. Sections with
        /// no controls are skipped.
        /// </summary>
        private static void LayoutUpdate_2008_2_0_8_UpdateInvoiceSectionForRemovedGroups(ReportSection reportSection, int groupLevel)
        {
            if (reportSection.Controls.Count > 0)
            {
                List<string> removedFormulaTextList = new List<string>();
                for (int i = (groupLevel + 1); i <= 5; i++)
                {
                    removedFormulaTextList.Add(", Group Key(" + i + ")");
                }

                UpdateInvoiceControlsForRemovedGroups(reportSection, removedFormulaTextList, false);
            }
        }

        /// <summary>
        /// Version 13 step for invoice and statement layouts. It rewrites each text box formula and
        /// PrintWhen to the newer named functions. Then, per section, it merges pairs of
        /// aging-period date controls into single Report Date Aging Period bindings. Last, it
        /// converts source data filter values.
        /// </summary>
        private void LayoutUpdate_version_13()
        {
            CustomReportLayout reportLayout = _customLayout;
            if (IsInvoiceOrStatement(reportLayout))
            {
                // Both tables map an aging offset from 0 to -4 to a control name. They are cleared
                // for each section, so pairs are matched only within one section.
                Hashtable convertAgingPeriod = new Hashtable();
                Hashtable deleteAgingPeriod = new Hashtable();

                foreach (ReportSection reportSection in reportLayout.Sections)
                {
                    convertAgingPeriod.Clear();
                    deleteAgingPeriod.Clear();

                    // The layout keeps its own ReportControl objects alongside the report's
                    // Section controls, and every text change below is written to both.
                    Section section = reportLayout.Report.Sections[reportSection.Name];
                    foreach (ReportControl reportControl in reportSection.Controls)
                    {
                        if (reportControl.ControlType == ReportControlType.TextBox)
                        {
                            // modify TextFormula
                            string modTextFormula = string.Empty;
                            DataDynamics.ActiveReports.TextBox textBox = (DataDynamics.ActiveReports.TextBox)section.Controls[reportControl.Name];
                            // Known full expressions are matched against the whole text exactly
                            // and replaced by one function. Any other spelling, spacing or casing
                            // falls through to the generic conversions in the last branch.
                            if (textBox.Text == "[Invoice Time Amount Billed(Billing Decision Invoice(Billing Decision)) + Invoice Expense Amount Billed(Billing Decision Invoice(Billing Decision)) + Invoice Progress Amount Billed(Billing Decision Invoice(Billing Decision)) - Invoice Discount(Billing Decision Invoice(Billing Decision)) + Invoice Surcharge(Billing Decision Invoice(Billing Decision)) + Invoice Sales Tax(Billing Decision Invoice(Billing Decision)) + Invoice Service Tax(Billing Decision Invoice(Billing Decision))]" ||
                                textBox.Text == "[(Invoice Time Amount Billed(Billing Decision Invoice(Billing Decision)) + Invoice Expense Amount Billed(Billing Decision Invoice(Billing Decision)) + Invoice Progress Amount Billed(Billing Decision Invoice(Billing Decision)) - Invoice Discount(Billing Decision Invoice(Billing Decision)) + Invoice Surcharge(Billing Decision Invoice(Billing Decision)) + Invoice Sales Tax(Billing Decision Invoice(Billing Decision)) + Invoice Service Tax(Billing Decision Invoice(Billing Decision)))]")
                            {
                                modTextFormula = "[Invoice Amount(Billing Decision Invoice(Billing Decision))]";
                            }
                            else if (textBox.Text == "[Invoice Time Amount Billed(Billing Decision Invoice(Billing Decision)) + Invoice Expense Amount Billed(Billing Decision Invoice(Billing Decision)) + Invoice Progress Amount Billed(Billing Decision Invoice(Billing Decision))]")
                            {
                                modTextFormula = "[Invoice Amount Billed(Billing Decision Invoice(Billing Decision))]";
                            }
                            else if (textBox.Text == "[-1 * Invoice Discount(Billing Decision Invoice(Billing Decision))]")
                            {
                                modTextFormula = "[-Invoice Discount(Billing Decision Invoice(Billing Decision))]";
                            }
                            else if (textBox.Text == "[IF(Report Option(UnknownInvoiceNumber), \"Next Available\", Ledger Entry Entry Number(Invoice Ledger Entry(Billing Decision Invoice(Billing Decision))))]")
                            {
                                modTextFormula = "[Next Invoice Number(Billing Decision Invoice(Billing Decision))]";
                            }
                            else if (textBox.Text == "[IF(Description(Ledger Entry Ledger Entry Type(Ledger Entry)) = \"Invoice\", \"Invoice #\" + Ledger Entry Entry Number(Ledger Entry), Description(Ledger Entry Ledger Entry Type(Ledger Entry)))]")
                            {
                                modTextFormula = "[Ledger Entry Description(Ledger Entry)]";
                            }
                            else if (textBox.Text == "[IF(Ledger Entry Amount(Ledger Entry) >= 0, Ledger Entry Amount(Ledger Entry), \"\")]")
                            {
                                // For debit and credit columns, the IF that blanked the opposite
                                // sign is replaced by a PrintWhen test.
                                modTextFormula = "[Ledger Entry Debit Amount(Ledger Entry)]";
                                reportControl.PrintWhen = "[Ledger Entry Is Debit(Ledger Entry)]";
                            }
                            else if (textBox.Text == "[IF(Ledger Entry Amount(Ledger Entry) <= 0, -1 * Ledger Entry Amount(Ledger Entry), \"\")]")
                            {
                                modTextFormula = "[Ledger Entry Credit Amount(Ledger Entry)]";
                                reportControl.PrintWhen = "[Ledger Entry Is Credit(Ledger Entry)]";
                            }
                            else if (textBox.Text == "[AR Recap(Key(Client), Period Start(Period Containing(Report Date)), Report Date, CM) + AR Recap(Key(Client), Period Start(Period Containing(Report Date)), Report Date, DM) + AR Recap(Key(Client), Period Start(Period Containing(Report Date)), Report Date, WO) + AR Recap(Key(Client), Period Start(Period Containing(Report Date)), Report Date, NSF)]")
                            {
                                modTextFormula = "[AR Activity Adjustments(Key(Client), Report Date Period Start(0), Report Date)]";
                            }
                            else if (textBox.Text == "[AR Recap(Key(Client), Detail Line From Date, Report Date, CM) + AR Recap(Key(Client), Detail Line From Date, Report Date, DM) + AR Recap(Key(Client), Detail Line From Date, Report Date, WO) + AR Recap(Key(Client), Detail Line From Date, Report Date, NSF)]")
                            {
                                modTextFormula = "[AR Activity Adjustments(Key(Client), Detail Line From Date, Report Date)]";
                            }
                            else if (textBox.Text == "[(AR Recap(Key(Sheet Entry Client(Billing Decision Sheet Entry(Billing Decision))), Minimum Date, Report Date)) - (Invoice Time Amount Billed(Billing Decision Invoice(Billing Decision)) + Invoice Expense Amount Billed(Billing Decision Invoice(Billing Decision)) + Invoice Progress Amount Billed(Billing Decision Invoice(Billing Decision)) - Invoice Discount(Billing Decision Invoice(Billing Decision)) + Invoice Surcharge(Billing Decision Invoice(Billing Decision)) + Invoice Sales Tax(Billing Decision Invoice(Billing Decision)) + Invoice Service Tax(Billing Decision Invoice(Billing Decision)))]")
                            {
                                modTextFormula = "[Invoice Beginning Balance(Billing Decision)]";
                            }
                            else
                            {
                                // Generic path: AR Recap forms are renamed, and the bill amount
                                // minus adjustment subexpression is replaced wherever it appears.
                                // Period-containing phrases are then converted on whichever text
                                // is current. A non-empty period result wins; otherwise
                                // modTextFormula keeps the earlier result, or stays empty, which
                                // means no change.
                                if (textBox.Text.Contains("AR Recap"))
                                {
                                    modTextFormula = ConvertARRecapToARAgingOrARActivity(textBox.Text);
                                }
                                else if (textBox.Text.Contains("Billing Decision Bill Amount(Billing Decision) - Billing Decision Adjustment(Billing Decision)"))
                                {
                                    modTextFormula = textBox.Text.Replace("Billing Decision Bill Amount(Billing Decision) - Billing Decision Adjustment(Billing Decision)", "Billing Decision Standard Amount(Billing Decision)");
                                }

                                string convertToReportDatePeriod = ConvertPeriodContainingToReportDatePeriod(modTextFormula.Length > 0 ? modTextFormula : textBox.Text);
                                modTextFormula = convertToReportDatePeriod.Length > 0 ? convertToReportDatePeriod : modTextFormula;
                            }

                            // An empty modTextFormula means no rewrite applied, and the text is
                            // left as it is.
                            if (modTextFormula.Length > 0)
                            {
                                textBox.Text = modTextFormula;
                                ((DataDynamics.ActiveReports.TextBox)reportControl.Control).Text = modTextFormula;
                            }

                            // control PrintWhen          
                            if (reportControl.PrintWhen.Length != 0)
                            {
                                // The four nonzero checks become Has functions; for example,
                                // "[Invoice Discount(...) <> 0.00]" becomes "[Invoice Has
                                // Discount(...)]".
                                if (reportControl.PrintWhen == "[Invoice Discount(Billing Decision Invoice(Billing Decision)) <> 0.00]" ||
        reportControl.PrintWhen == "[Invoice Surcharge(Billing Decision Invoice(Billing Decision)) <> 0.00]" ||
        reportControl.PrintWhen == "[Invoice Sales Tax(Billing Decision Invoice(Billing Decision)) <> 0.00]" ||
        reportControl.PrintWhen == "[Invoice Service Tax(Billing Decision Invoice(Billing Decision)) <> 0.00]")
                                {
                                    reportControl.PrintWhen = reportControl.PrintWhen.Replace("[Invoice", "[Invoice Has");
                                    reportControl.PrintWhen = reportControl.PrintWhen.Replace(" <> 0.00", string.Empty);
                                }
                                else
                                {
                                    // The order matters here. The PrintWhen is first put into
                                    // Report Date Period form, then the period-end-versus-minimum
                                    // test becomes Report Date Aging Exists, and only then are the
                                    // aging tables filled. Their patterns expect those converted
                                    // forms; the -4 pattern, for example, expects "[Report Date
                                    // Aging Exists(-4)]". They also read the text already
                                    // rewritten above.
                                    string convertToReportDatePeriod = ConvertPeriodContainingToReportDatePeriod(reportControl.PrintWhen);
                                    if (convertToReportDatePeriod.Length > 0)
                                    {
                                        reportControl.PrintWhen = convertToReportDatePeriod;
                                    }

                                    ConvertPrintWhenToReportDateAgingExists(reportControl);
                                    UpdateHashtable_ConvertAgingPeriod(convertAgingPeriod, reportControl);
                                    UpdateHashtable_DeleteAgingPeriod(deleteAgingPeriod, reportControl);
                                }
                            }
                        }
                    }

                    // For each offset from 0 to -4 with a recorded convert control, the pair is
                    // merged when a delete control exists for that offset; -4 needs none. The
                    // convert control loses its PrintWhen and is bound to Report Date Aging
                    // Period, e.g. "(0, first)", "(-2)" or "(-4, last)". The delete control is
                    // then removed. An offset other than -4 that has only a convert control is
                    // left alone.
                    if (convertAgingPeriod.Count > 0)
                    {
                        for (int i = 0; i >= -4; i--)
                        {
                            if (convertAgingPeriod.ContainsKey(i))
                            {
                                if (i == -4 || deleteAgingPeriod.ContainsKey(i))
                                {
                                    string comma = i == 0 ? ", first" : i == -4 ? ", last" : string.Empty;
                                    string bindingText = InvariantCulture.Format("[Report Date Aging Period({0}{1})]", i, comma);
                                    string reportDateControlName = convertAgingPeriod[i] as string;
                                    ReportControl convertControl = reportSection.Controls[reportDateControlName];
                                    convertControl.PrintWhen = string.Empty;

                                    ((DataDynamics.ActiveReports.TextBox)convertControl.Control).Text = bindingText;
                                    ((DataDynamics.ActiveReports.TextBox)section.Controls[reportDateControlName]).Text = bindingText;

                                    if (i != -4)
                                    {
                                        string deleteControlName = deleteAgingPeriod[i] as string;
                                        RemoveControl(reportSection, reportSection.Controls[deleteControlName]);
                                    }
                                }
                            }
                        }
                    }
                }

                // Source data filter values get the same period conversion, and values without
                // period-containing phrases stay unchanged.
                foreach (SourceDataFilter sourceDataFilter in reportLayout.SourceData.SourceDataFilters)
                {
                    string convertToReportDatePeriod = ConvertPeriodContainingToReportDatePeriod(sourceDataFilter.FieldValue);
                    if (convertToReportDatePeriod.Length > 0)
                    {
                        sourceDataFilter.FieldValue = convertToReportDatePeriod;
                    }
                }
            }
        }

        /// <summary>
        /// Maps exact AR Recap formulas to AR Aging for the forms with no trailing type code, or to
        /// AR Activity for the forms ending in INV, REC or SC. Only the function name changes, so
        /// "[AR Recap(Key(Client), Minimum Date, Report Date)]" becomes "[AR Aging(Key(Client),
        /// Minimum Date, Report Date)]". Period phrases are left for the caller's later conversion.
        /// A text that matches no form returns an empty string.
        /// </summary>
        private static string ConvertARRecapToARAgingOrARActivity(string textARRecap)
        {
            if (textARRecap == "[AR Recap(Key(Client), Period Start(Period Containing(Report Date)), Report Date)]" ||
                textARRecap == StringFormatter.Format("[AR Recap(Key(Client), Period Start(Add Periods(Period Containing(Report Date), {0})), Period End(Add Periods(Period Containing(Report Date), {0})), Report Date)]", new[] { "-1" }) ||
                textARRecap == StringFormatter.Format("[AR Recap(Key(Client), Period Start(Add Periods(Period Containing(Report Date), {0})), Period End(Add Periods(Period Containing(Report Date), {0})), Report Date)]", new[] { "-2" }) ||
                textARRecap == StringFormatter.Format("[AR Recap(Key(Client), Period Start(Add Periods(Period Containing(Report Date), {0})), Period End(Add Periods(Period Containing(Report Date), {0})), Report Date)]", new[] { "-3" }) ||
                textARRecap == "[AR Recap(Key(Client), Minimum Date, Period End(Add Periods(Period Containing(Report Date), -4)), Report Date)]" ||
                textARRecap == StringFormatter.Format("[AR Recap({0}, Minimum Date, Report Date)]", new[] { "Key(Client)" }) ||
                textARRecap == StringFormatter.Format("[AR Recap({0}, Minimum Date, Report Date)]", new[] { "Key(Sheet Entry Client(Billing Decision Sheet Entry(Billing Decision)))" }) ||
                textARRecap == StringFormatter.Format("[AR Recap({0}, Minimum Date, Period End(Add Periods(Period Containing(Report Date), -1)))]", new[] { "Key(Client)" }) ||
                textARRecap == StringFormatter.Format("[AR Recap({0}, Minimum Date, Period End(Add Periods(Period Containing(Report Date), -1)))]", new[] { "Key(Ledger Entry Client(Ledger Entry))" }) ||
                textARRecap == "[AR Recap(Key(Ledger Entry Client(Ledger Entry)), Minimum Date, Add Days(Detail Line From Date, -1))]" ||
                textARRecap == "[AR Recap(Key(Client), Minimum Date, Detail Line From Date)]")
            {
                return textARRecap.Replace("AR Recap", "AR Aging");
            }

            if (textARRecap == StringFormatter.Format("[AR Recap(Key(Client), Period Start(Period Containing(Report Date)), Report Date, {0})]", new[] { "INV" }) ||
                textARRecap == StringFormatter.Format("[AR Recap(Key(Client), Detail Line From Date, Report Date, {0})]", new[] { "INV" }) ||
                textARRecap == StringFormatter.Format("[AR Recap(Key(Client), Period Start(Period Containing(Report Date)), Report Date, {0})]", new[] { "REC" }) ||
                textARRecap == StringFormatter.Format("[AR Recap(Key(Client), Detail Line From Date, Report Date, {0})]", new[] { "REC" }) ||
                textARRecap == StringFormatter.Format("[AR Recap(Key(Client), Period Start(Period Containing(Report Date)), Report Date, {0})]", new[] { "SC" }) ||
                textARRecap == StringFormatter.Format("[AR Recap(Key(Client), Detail Line From Date, Report Date, {0})]", new[] { "SC" }))
            {
                return textARRecap.Replace("AR Recap", "AR Activity");
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns an empty string when none of the three period-containing phrases appear, so
        /// callers can read empty as no change. Otherwise the current period start becomes Report
        /// Date Period Start(0), and offsets -1 to -4 are rewritten. For example, "Period End(Add
        /// Periods(Period Containing(Report Date), -2))" becomes "Report Date Period End(-2)"; the
        /// replaced text includes both closing brackets. Other offsets are kept.
        /// </summary>
        private static string ConvertPeriodContainingToReportDatePeriod(string textPeriod)
        {
            if (!(textPeriod.Contains("Period Start(Period Containing(Report Date))") ||
                textPeriod.Contains("Period Start(Add Periods(Period Containing(Report Date), ") ||
                textPeriod.Contains("Period End(Add Periods(Period Containing(Report Date), ")))
            {
                return string.Empty;
            }

            string formulaText = textPeriod;
            formulaText = formulaText.Replace("Period Start(Period Containing(Report Date))", "Report Date Period Start(0)");

            for (int i = -1; i >= -4; i--)
            {
                // This test reads the original textPeriod, not formulaText, so it gives the same
                // result on every pass. The loop either stops at once, when only the
                // current-period phrase was present, or runs all four offsets.
                if (!(textPeriod.Contains("Period Start(Add Periods(Period Containing(Report Date), ") ||
                      textPeriod.Contains("Period End(Add Periods(Period Containing(Report Date), ")))
                {
                    break;
                }

                string periodEnd = InvariantCulture.ToString(i) + "))";

                formulaText = formulaText.Replace("Period Start(Add Periods(Period Containing(Report Date), " + periodEnd, InvariantCulture.Format("Report Date Period Start({0})", i));
                formulaText = formulaText.Replace("Period End(Add Periods(Period Containing(Report Date), " + periodEnd, InvariantCulture.Format("Report Date Period End({0})", i));
            }

            return formulaText;
        }

        /// <summary>
        /// Turns the exact test "[Date Format(Report Date Period End(n), MM/dd/yyyy) &lt;&gt; Date
        /// Format(Minimum Date, MM/dd/yyyy)]", for n from -1 to -4, into "[Report Date Aging
        /// Exists(n)]". Any other PrintWhen, including one for offset 0, is left as it is.
        /// </summary>
        private static void ConvertPrintWhenToReportDateAgingExists(ReportControl reportControl)
        {
            if (StringOrdinal.StartsWith(reportControl.PrintWhen, "[Date Format(Report Date Period End("))
            {
                for (int i = -1; i >= -4; i--)
                {
                    if (reportControl.PrintWhen == "[Date Format(Report Date Period End(" + InvariantCulture.ToString(i) + "), MM/dd/yyyy) <> Date Format(Minimum Date, MM/dd/yyyy)]")
                    {
                        reportControl.PrintWhen = reportControl.PrintWhen.Replace("[Date Format(Report Date Period End(", "[Report Date Aging Exists(");
                        reportControl.PrintWhen = reportControl.PrintWhen.Replace("), MM/dd/yyyy) <> Date Format(Minimum Date, MM/dd/yyyy)]", ")]");
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Records the first control for each offset whose text and PrintWhen match a date-label
        /// shape. Offset 0 shows the formatted report date, and -1 to -3 show Report Date Period
        /// End(n); both print when that period's start differs from Minimum Date. Offset -4 shows
        /// the formatted period end followed by "+" under Report Date Aging Exists(-4). A later
        /// match for an offset already recorded is ignored.
        /// </summary>
        private static void UpdateHashtable_ConvertAgingPeriod(Hashtable convertAgingPeriod, ReportControl reportControl)
        {
            string textFormula = ((DataDynamics.ActiveReports.TextBox)reportControl.Control).Text;
            // Quick pre-check before the exact comparisons; the PrintWhen must contain "Report
            // Date" followed by a space.
            if (!textFormula.Contains("Report Date") || !reportControl.PrintWhen.Contains("Report Date "))
            {
                return;
            }

            for (int i = 0; i >= -4; i--)
            {
                string reportDateBinding = (i == -4 ? "[Date Format(Report Date Period End(-4), MM/dd/yyyy)]+"
                    : (i != 0 ? InvariantCulture.Format("[Report Date Period End({0})]", i)
                    : "[Date Format(Report Date, MM/dd/yyyy)]"));
                string printWhenFormula = i == -4 ? "[Report Date Aging Exists(-4)]"
                    : InvariantCulture.Format("[Date Format(Report Date Period Start({0}), MM/dd/yyyy) <> Date Format(Minimum Date, MM/dd/yyyy)]", i);

                if (textFormula == reportDateBinding && reportControl.PrintWhen == printWhenFormula)
                {
                    if (!convertAgingPeriod.ContainsKey(i))
                    {
                        convertAgingPeriod.Add(i, reportControl.Name);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Records the counterpart controls for offsets 0 to -3, whose text ends in "+". Their
        /// PrintWhen holds when the period start equals Minimum Date, and for -1 to -3 only when
        /// the period end does not. There is no -4 entry, which is why the merge loop needs none
        /// for -4. The first match for each offset wins.
        /// </summary>
        private static void UpdateHashtable_DeleteAgingPeriod(Hashtable deleteAgingPeriod, ReportControl reportControl)
        {
            string textFormula = ((DataDynamics.ActiveReports.TextBox)reportControl.Control).Text;
            if (!StringOrdinal.StartsWith(textFormula, "[Date Format(Report Date") || !reportControl.PrintWhen.Contains("Date Format(Report Date Period Start"))
            {
                return;
            }

            for (int i = 0; i >= -3; i--)
            {
                string reportDateBinding = i == 0 ? "[Date Format(Report Date, MM/dd/yyyy)]+" : InvariantCulture.Format("[Date Format(Report Date Period End({0}), MM/dd/yyyy)]+", i);
                string printWhenFormula = i == 0
                    ? "[Date Format(Report Date Period Start(0), MM/dd/yyyy) = Date Format(Minimum Date, MM/dd/yyyy)]"
                    : InvariantCulture.Format("[IF(Date Format(Report Date Period Start({0}), MM/dd/yyyy) = Date Format(Minimum Date, MM/dd/yyyy), IF(Date Format(Report Date Period End({0}), MM/dd/yyyy) = Date Format(Minimum Date, MM/dd/yyyy), false, true), false)]", i);

                if (textFormula == reportDateBinding && reportControl.PrintWhen == printWhenFormula)
                {
                    if (!deleteAgingPeriod.ContainsKey(i))
                    {
                        deleteAgingPeriod.Add(i, reportControl.Name);
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Version 14 step for invoice and statement layouts. A text box whose whole text equals,
        /// ignoring case, the three-part city, state abbreviation and postal code binding for the
        /// firm office contact or the client contact gets one Mailing City State Zip binding for
        /// that contact. The two spaces before the postal code must match as well. Both the layout
        /// control and the report section control receive the new text.
        /// </summary>
        private void LayoutUpdate_version_14()
        {
            CustomReportLayout reportLayout = _customLayout;
            if (IsInvoiceOrStatement(reportLayout))
            {
                string officeReplace = StringFormatter.Format("[Contact Address City(Mailing Address({0}))], [Contact Address State Abbreviation(Mailing Address({0}))]  [Contact Address Postal Code(Mailing Address({0}))]", new[] { "Office Contact(Firm Office(Firm))" });
                string officeFind = InvariantCulture.Format("[Mailing City State Zip({0})]", "Office Contact(Firm Office(Firm))");

                string clientReplace = StringFormatter.Format("[Contact Address City(Mailing Address({0}))], [Contact Address State Abbreviation(Mailing Address({0}))]  [Contact Address Postal Code(Mailing Address({0}))]", new[] { "Client Contact(Sheet Entry Client(Billing Decision Sheet Entry(Billing Decision)))" });
                string clientFind = InvariantCulture.Format("[Mailing City State Zip({0})]", "Client Contact(Sheet Entry Client(Billing Decision Sheet Entry(Billing Decision)))");

                foreach (ReportSection reportSection in reportLayout.Sections)
                {
                    Section section = reportLayout.Report.Sections[reportSection.Name];
                    foreach (ReportControl reportControl in reportSection.Controls)
                    {
                        if (reportControl.ControlType == ReportControlType.TextBox)
                        {
                            DataDynamics.ActiveReports.TextBox textBox = (DataDynamics.ActiveReports.TextBox)section.Controls[reportControl.Name];
                            string modTextFormula = StringOrdinal.EqualsIgnoreCase(textBox.Text, officeReplace)
                                ? officeFind
                                : StringOrdinal.EqualsIgnoreCase(textBox.Text, clientReplace) ? clientFind : string.Empty;

                            if (modTextFormula.Length > 0)
                            {
                                textBox.Text = modTextFormula;
                                ((DataDynamics.ActiveReports.TextBox)reportControl.Control).Text = modTextFormula;
                            }
                        }
                    }
                }
            }
        }
    }
}
