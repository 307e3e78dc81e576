/*
 * Migrates a saved custom report layout, held in the shared _customLayout field, through a series
 * of per-version update steps that are private methods of the partial updater class. Each step
 * first tests the layout against conditions such as its report definition GUID, whether it is a
 * subreport or main layout, its report type or its primary table, and returns without changes when
 * they do not match. A matching step edits the layout in place: it renames sections and rewrites
 * formula references to them, adds filter pairs, options, text and chart controls, or changes
 * summary, bookmark and filter settings. Rewrites that touch every control go through
 * ForeachControl, which receives a static callback plus a parameter object carrying data such as a
 * list of section renames.
 */
using DataDynamics.ActiveReports;
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.Common.DataAccess.Server;

namespace TelveTro.Practice.Reports.CustomLayout {
    internal partial class CustomReportLayoutUpdater {

        /// <summary>
        /// Applies only to the main routing sheet layout, never its subreports. It splits the old
        /// group levels 3 and 4 into an A/B pair under level 3 and keeps every formula reference
        /// pointing at the renamed sections.
        /// </summary>
        private void LayoutUpdate_2011_1_0_7 () {
            if (!_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.RoutingSheetGuid)) {
                return;
            }

            if (_customLayout.IsSubReport) {
                return;
            }

            // GroupHeader4 is fetched by its old name before the renaming loop, because afterwards
            // it is reachable only as GroupHeader3B.
            ReportSection groupHeader4 = _customLayout.Sections["GroupHeader4"];
            groupHeader4.Formula = string.Empty;
            groupHeader4.SubSectionGroupLevel = 3;

            // Each pair is (old name, new name). No new name equals any old name, so renaming in
            // list order never collides with a section still waiting to be renamed. The same list
            // is then handed to ForeachControl so that control formulas follow the renames.
            var list = new List<Tuple<string, string>> { new Tuple<string, string>("GroupHeader3", "GroupHeader3A"), new Tuple<string, string>("GroupHeader4", "GroupHeader3B"), new Tuple<string, string>("GroupFooter4", "GroupFooter3B"), new Tuple<string, string>("GroupFooter3", "GroupFooter3A") };
            foreach (Tuple<string, string> tuple in list) {
                RenameSection(_customLayout.Sections[tuple.Item1], tuple.Item2);
            }

            // This must run after the renames. Control formulas still hold the old names, and the
            // callback rewrites them to the names the sections now have.
            ForeachControl(LayoutUpdate_2011_1_0_7_ForeachControl, list);
        }

        /// <summary>
        /// For every control and every rename pair, rewrites "{Old." to "{New." in PrintWhen, and
        /// for text boxes also in Tag and Text, then moves SummaryGroup when it names the old
        /// section. For example, "{GroupHeader3.Value}" becomes "{GroupHeader3A.Value}".
        /// </summary>
        private static void LayoutUpdate_2011_1_0_7_ForeachControl (ReportControl csControl, object parameter) {
            var list = (List<Tuple<string, string>>) parameter;

            foreach (Tuple<string, string> tuple in list) {
                {
                    // The trailing dot limits the match to the whole section name, so
                    // "{GroupHeader3." does not match text such as "{GroupHeader30.".
                    string oldReferencingFormula = "{" + tuple.Item1 + ".";
                    string newReferencingFormulaStart = "{" + tuple.Item2 + ".";

                    csControl.PrintWhen = LayoutUpdate_2011_1_0_7_ReplaceReferencingFormula(csControl.PrintWhen, oldReferencingFormula, newReferencingFormulaStart);

                    if (csControl.ControlType == ReportControlType.TextBox) {
                        TextBox textBox = (TextBox) csControl.Control;

                        textBox.Tag = LayoutUpdate_2011_1_0_7_ReplaceReferencingFormula((string) textBox.Tag, oldReferencingFormula, newReferencingFormulaStart);
                        textBox.Text = LayoutUpdate_2011_1_0_7_ReplaceReferencingFormula(textBox.Text, oldReferencingFormula, newReferencingFormulaStart);

                        // SummaryGroup holds a bare section name, so it is compared exactly rather
                        // than through the brace-and-dot prefix used for formulas.
                        if (textBox.SummaryGroup == tuple.Item1) {
                            textBox.SummaryGroup = tuple.Item2;
                        }
                    }
                }    // This block's curly brace is here to enable copying and pasting the code elsewhere.
            }
        }

        /// <summary>
        /// Returns the text unchanged unless CustomFormula reports a referencing formula in it.
        /// Otherwise every occurrence of the prefix is replaced with string.Replace, which is
        /// ordinal and case-sensitive.
        /// </summary>
        private static string LayoutUpdate_2011_1_0_7_ReplaceReferencingFormula (string formulaText, string oldReference, string newReference) {
            if (!CustomFormula.ContainsReferencingFormula(formulaText)) {
                return formulaText;
            }

            return formulaText.Replace(oldReference, newReference);
        }

        /// <summary>
        /// Applies only to Billing Worksheet subreports. It adds a filter-base pair whose second
        /// name depends on whether this is the client subreport. The strings are used verbatim,
        /// double spaces included.
        /// </summary>
        private void LayoutUpdate_2011_1_0_8 () {
            if (!_customLayout.IsSubReport) {
                return;
            }

            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid)) {
                AddFilterBasePair(_customLayout, "Billing Worksheet client  referred by  description(Billing Worksheet)", _customLayout.IsBillingWorksheetClientSubReport() ? "Client referred by  description(Client)" : "Client referred by  description(Ledger Entry client(Ledger Entry))");
            }
        }

        /// <summary>
        /// Applies only to Staff Benefits Summary subreports. It adds one fixed filter-base pair.
        /// </summary>
        private void LayoutUpdate_2011_1_0_9 () {
            if (!_customLayout.IsSubReport) {
                return;
            }

            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.StaffBenefitsSummaryGuid)) {
                AddFilterBasePair(_customLayout, "Staff Benefit", "Staff Benefit Entry staff benefit(Staff Benefit Entry)");
            }
        }

        /// <summary>
        /// Has no guard of its own, so every layout is passed through UpdateFormulas with the
        /// matching ReportFormulaUpdater step.
        /// </summary>
        private void LayoutUpdate_2011_1_0_10 () {
            UpdateFormulas(ReportFormulaUpdater.LayoutUpdate_2011_1_0_10);
        }

        /// <summary>
        /// Applies only to main report layouts. It adds a PrintCharts check box option and places a
        /// cover-sheet text control for it under an existing CoverSheet_ control in the report
        /// header, growing the header if needed. It then sets a group bookmark field for a few
        /// report definitions.
        /// </summary>
        private void LayoutUpdate_2011_1_0_11 () {
            if (!_customLayout.IsMainReportLayout()) {
                return;
            }

            CustomReportOptionsCollection options = _customLayout.Options.CustomReportOptions;
            CustomReportOption printCharts = options.AddCheckBox("PrintCharts");

            // Holds the chosen cover-sheet control. It stays null when the header has no
            // CoverSheet_ control, and then no new control is placed.
            ARControl aRControl = null;
            ReportSection reportHeader = _customLayout.Sections["ReportHeader"];

            foreach (ReportControl csControl in reportHeader.Controls) {
                ARControl arControl = csControl.Control;

                if (!StringOrdinal.StartsWith(csControl.Name, "CoverSheet_")) {
                    continue;
                }

                // A candidate replaces the current pick when it is further left or lower down, so
                // the result depends on iteration order. For example, with the pick at Left 1, Top
                // 2, a control at Left 3, Top 4 wins because it is lower, and one at Left 0.5, Top
                // 1 wins because it is further left.
                if (aRControl == null || aRControl.Left > arControl.Left || aRControl.Top < arControl.Top) {
                    //
                    // We've got to compare with aRControl.Top < arControl.Top because in some cases, a control's left position could be smaller but its top could be larger.
                    //

                    aRControl = arControl;
                }
            }

            if (aRControl != null) {
                // The new control copies the chosen control's left edge, width and height. It
                // starts one spacing below the chosen control's top: with Top 1.0 and Height 0.2,
                // it starts at 1.2 plus CanShrinkVerticalSpacingOffset.
                float spacing = aRControl.Height + CanShrinkVerticalSpacingOffset;
                float controlHeight = aRControl.Height;
                float controlVerticalPosition = aRControl.Top + spacing;
                float controlWidth = aRControl.Width;
                float controlLeft = aRControl.Left;

                bool hasCoverSheetAsOtherOption = options.Count == 2;

                // controlVerticalPosition is passed by ref, so the header height below is computed
                // from whatever position AddCoverSheetTextControl leaves in it.
                AddCoverSheetTextControl(reportHeader, printCharts, hasCoverSheetAsOtherOption, spacing, controlLeft, controlWidth, ref controlVerticalPosition, controlHeight, true);

                // The required header height is the final position plus one more spacing, rounded
                // by FloatRound4. The header is only ever grown here, never shrunk.
                controlHeight = CustomReportLayout.FloatRound4(controlVerticalPosition + spacing);

                if (reportHeader.Section.Height < controlHeight) {
                    reportHeader.Section.Height = controlHeight;
                }
            }

            // Sets the bookmark field on the group header for each listed report definition. The
            // section names must exist in the layout, because the indexer is used without a check.
            Guid licenseReportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;
            
            if (licenseReportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableSummaryGuid)) {
                this._customLayout.Sections["GroupHeader5"].BookmarkField = "[ID(Client)]";
            } else if (licenseReportDefinitionGuid.Equals(ReportDefinition.InteractionListingGuid)) {
                this._customLayout.Sections["GroupHeader4"].BookmarkField = "[Translate Terms(Description(Interaction interaction type(Interaction)))] - [Date Format(Interaction entry date(Interaction), MM/dd/yy)]";
            } else if (licenseReportDefinitionGuid.Equals(ReportDefinition.ProjectBudgetToActualGuid) || licenseReportDefinitionGuid.Equals(ReportDefinition.ProjectTrackingGuid)) {
                this._customLayout.Sections["GroupHeader4"].BookmarkField = "[ID(Project)]";
            } else if (licenseReportDefinitionGuid.Equals(ReportDefinition.ProjectListingGuid)) {
                this._customLayout.Sections["GroupHeader4A"].BookmarkField = "[ID(Project)]";
            }
        }

        /// <summary>
        /// Applies only to main layouts of ReportType.Report. It appends one or two charts to the
        /// bottom of the report footer, chosen by report definition, and leaves other definitions
        /// untouched.
        /// </summary>
        private void LayoutUpdate_2011_1_0_12 () {
            if (_customLayout.ReportType != ReportType.Report || _customLayout.IsSubReport) {
                return;
            }

            Guid licenseReportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;

            if (licenseReportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableRecapGuid)) {
                LayoutUpdate_2011_1_0_12_AddChartControl("AccountsReceivableDetail_EndingBalance.xml");
            } else if (licenseReportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableSummaryGuid)) {
                LayoutUpdate_2011_1_0_12_AddChartControls("Client_ARAging_Bar.xml", "Client_AREndingBalance.xml");
            } else if (licenseReportDefinitionGuid.Equals(ReportDefinition.BillingAnalysisGuid)) {
                LayoutUpdate_2011_1_0_12_AddChartControl("BillingDecision_TotalBilled.xml");
            } else if (licenseReportDefinitionGuid.Equals(ReportDefinition.ClientInvestmentAnalysisGuid)) {
                LayoutUpdate_2011_1_0_12_AddChartControl("Client_TotalExposure.xml");
            } else if (licenseReportDefinitionGuid.Equals(ReportDefinition.CollectionSummaryGuid)) {
                LayoutUpdate_2011_1_0_12_AddChartControl("Client_ARCollectedAmount.xml");
            } else if (licenseReportDefinitionGuid.Equals(ReportDefinition.InvoiceReceiptsAnalysisGuid)) {
                LayoutUpdate_2011_1_0_12_AddChartControl("BillingDecisionCollection_TotalCollected.xml");
            } else if (licenseReportDefinitionGuid.Equals(ReportDefinition.PeriodReconciliationGuid)) {
                // The first call places the key totals chart directly at the footer's bottom with
                // no gap and grows the footer by 4. The second call reads that new height, so the
                // pies sit just below it. For example, with an original footer height of 1, the
                // key totals chart spans 1 to 5 and the pies span 5 to 7.5, split at 6.
                LayoutUpdate_2011_1_0_12_AddChartControl("Client_KeyTotals.xml", 0f);
                LayoutUpdate_2011_1_0_12_AddChartControls("Client_WIPAging_Pie.xml", "Client_ARAging_Pie.xml", 0f, 6f, 2.5f);
            } else if (licenseReportDefinitionGuid.Equals(ReportDefinition.ProductionAnalysisGuid)) {
                LayoutUpdate_2011_1_0_12_AddChartControl("ProductionAndBillingPosted_BillableAmount.xml");
            } else if (licenseReportDefinitionGuid.Equals(ReportDefinition.WorkInProcessSummaryGuid)) {
                LayoutUpdate_2011_1_0_12_AddChartControls("ProductionAndBillingPosted_WIPAging_Bar.xml", "ProductionAndBillingPosted_WIPEndingBalance.xml");
            }
        }

        /// <summary>
        /// Uses the default gap of 0.125 above the chart.
        /// </summary>
        private void LayoutUpdate_2011_1_0_12_AddChartControl (string chart) {
            LayoutUpdate_2011_1_0_12_AddChartControl(chart, 0.125f);
        }

        /// <summary>
        /// Places one full-width chart, left 0 and width 10.5 with height 4, just below the
        /// footer's current height, then sets the footer height to the chart's bottom. For example,
        /// a height of 2 puts the chart top at 2.125 and makes the footer 6.125.
        /// </summary>
        private void LayoutUpdate_2011_1_0_12_AddChartControl (string chart, float topAdjust) {
            ReportSection reportFooter = _customLayout.Sections["ReportFooter"];

            float controlTop = reportFooter.Section.Height + topAdjust;

            AddChartControl(reportFooter, chart, 0, 10.5f, controlTop, 4);

            reportFooter.Section.Height = controlTop + 4;
        }

        /// <summary>
        /// Uses the defaults: a 0.125 gap, a split at 7.25 and a height of 4, giving chart widths
        /// of 7.25 and 3.25.
        /// </summary>
        private void LayoutUpdate_2011_1_0_12_AddChartControls (string chart1, string chart2) {
            LayoutUpdate_2011_1_0_12_AddChartControls(chart1, chart2, 0.125f, 7.25f, 4);
        }

        /// <summary>
        /// Places two charts side by side at the same top. The first spans from 0 to split and the
        /// second from split to 10.5, and the footer height is then set to their shared bottom.
        /// </summary>
        private void LayoutUpdate_2011_1_0_12_AddChartControls (string chart1, string chart2, float topAdjust, float split, float height) {
            ReportSection reportFooter = _customLayout.Sections["ReportFooter"];

            float controlTop = reportFooter.Section.Height + topAdjust;

            // The second chart's width is 10.5 minus split, so the two always fill the same 10.5
            // total width whatever split is passed.
            AddChartControl(reportFooter, chart1, 0, split, controlTop, height);
            AddChartControl(reportFooter, chart2, split, 10.5f - split, controlTop, height);

            reportFooter.Section.Height = controlTop + height;
        }

        /// <summary>
        /// Applies only to Staff Assigned Summary. The main layout swaps its "Schedule" title and
        /// heading text for the assigned-term wording, while subreports instead rename a source
        /// data filter.
        /// </summary>
        private void LayoutUpdate_2011_1_0_13 () {
            if (!_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.StaffAssignedSummaryGuid)) {
                return;
            }

            if (!_customLayout.IsSubReport) {
                ReplaceFormulaExactly("ReportHeader", "CoverSheet_ReportTitle", "[Singular Term(Staff)] Schedule Summary", "[Singular Term(Staff)] [Singular Term(Project:Assigned)] Summary");
                ReplaceFormulaExactly("PageHeader", "PageHeader_ReportTitle", "[Singular Term(Staff)] Schedule Summary", "[Singular Term(Staff)] [Singular Term(Project:Assigned)] Summary");
                ReplaceFormulaExactly("PageHeader", "PageHeader_AssignedHours", "Assigned Hours", "[Singular Term(Project:Assigned)] Hours");
            } else {
                RenameSourceDataFilter(_customLayout.SourceData.SourceDataFilters, "is_staff_schedule_summary_report", "is_staff_assigned_summary_report");
            }
        }

        /// <summary>
        /// Applies only to Staff Assigned Summary subreports. The detail hours formula moves from
        /// budgeted hours to assigned hours.
        /// </summary>
        private void LayoutUpdate_2011_1_0_14 () {
            if (!_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.StaffAssignedSummaryGuid)) {
                return;
            }

            if (_customLayout.IsSubReport) {
                ReplaceFormulaExactly("Detail", "ScheduleItemHours", "[Schedule Item budgeted hours(Schedule Item)]", "[Schedule Item Assigned Hours(Schedule Item)]");
            }
        }

        /// <summary>
        /// Schedule Item List relabels one page header. The Billing Worksheet main layout gains
        /// units and cost columns for the beginning balance and switches its group and detail units
        /// and cost to the wip detail formulas.
        /// </summary>
        private void LayoutUpdate_2011_1_0_15 () {
            Guid licenseReportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;

            if (licenseReportDefinitionGuid.Equals(ReportDefinition.ScheduleItemListGuid)) {
                ReplaceFormulaExactly("PageHeader", "PageHeader_Desc", "Name/Description", "Description");
            } else if (licenseReportDefinitionGuid.Equals(ReportDefinition.BillingWorksheetGuid) && !_customLayout.IsSubReport) {
                // Each lookup is matched by section, control name and current formula. The null
                // checks below treat any missing match as a reason to skip the whole Billing
                // Worksheet change, so the columns are updated together or not at all.
                TextBox clientBegBalDesc = _customLayout.GetTextBoxWithFormula("GroupHeader3C", "ClientBegBal_Desc", "Beginning Balance");
                TextBox clientBegBalAmount = _customLayout.GetTextBoxWithFormula("GroupHeader3C", "ClientBegBal_Amount", "[Billing Worksheet wip balance forward amount(Billing Worksheet)]");

                TextBox groupFooter4Units = this._customLayout.GetTextBoxWithFormula("GroupFooter4", "GroupFooter4_Units", "[Billing Worksheet live open units(Billing Worksheet)]");
                TextBox groupFooter4Cost = this._customLayout.GetTextBoxWithFormula("GroupFooter4", "GroupFooter4_Cost", "[Billing Worksheet live calculated cost(Billing Worksheet)]");

                TextBox groupFooter5Units = this._customLayout.GetTextBoxWithFormula("GroupFooter5", "GroupFooter5_Units", "[Billing Worksheet live open units(Billing Worksheet)]");
                TextBox groupFooter5Cost = this._customLayout.GetTextBoxWithFormula("GroupFooter5", "GroupFooter5_Cost", "[Billing Worksheet live calculated cost(Billing Worksheet)]");

                TextBox groupFooter6Units = this._customLayout.GetTextBoxWithFormula("GroupFooter6", "GroupFooter6_Units", "[Billing Worksheet live open units(Billing Worksheet)]");
                TextBox groupFooter6Cost = this._customLayout.GetTextBoxWithFormula("GroupFooter6", "GroupFooter6_Cost", "[Billing Worksheet live calculated cost(Billing Worksheet)]");

                TextBox seUnits = this._customLayout.GetTextBoxWithFormula("Detail", "SE_Units", "[Billing Worksheet live open units(Billing Worksheet)]");
                TextBox seCost = this._customLayout.GetTextBoxWithFormula("Detail", "SE_Cost", "[Billing Worksheet live calculated cost(Billing Worksheet)]");

                if (clientBegBalDesc != null && clientBegBalAmount != null && groupFooter4Units != null && groupFooter4Cost != null && groupFooter5Units != null && groupFooter5Cost != null && groupFooter6Units != null && groupFooter6Cost != null && seUnits != null && seCost != null) {
                    // The new boxes sit left of ClientBegBal_Amount and reuse the detail column
                    // widths, so they line up with SE_Units and SE_Cost. For example, with the
                    // amount box at Left 8, a cost width of 1 and a units width of 0.75, cost
                    // starts at 7 and units at 6.25.
                    LayoutUpdate_2011_1_0_15_AddTextControl("ClientBegBal_Units", clientBegBalAmount, seCost.Width, seUnits.Width, "[Billing Worksheet wip balance forward units(Billing Worksheet)]");
                    LayoutUpdate_2011_1_0_15_AddTextControl("ClientBegBal_Cost", clientBegBalAmount, 0f, seCost.Width, "[Billing Worksheet wip balance forward cost(Billing Worksheet)]");

                    // These exact replacements run only after both new controls exist, and every
                    // group footer level and the detail line gets the same pair of swaps.
                    ReplaceFormulaExactly(groupFooter4Units, "[Billing Worksheet live open units(Billing Worksheet)]", "[Billing Worksheet wip detail live open units(Billing Worksheet)]");
                    ReplaceFormulaExactly(groupFooter4Cost, "[Billing Worksheet live calculated cost(Billing Worksheet)]", "[Billing Worksheet wip detail live open cost(Billing Worksheet)]");

                    ReplaceFormulaExactly(groupFooter5Units, "[Billing Worksheet live open units(Billing Worksheet)]", "[Billing Worksheet wip detail live open units(Billing Worksheet)]");
                    ReplaceFormulaExactly(groupFooter5Cost, "[Billing Worksheet live calculated cost(Billing Worksheet)]", "[Billing Worksheet wip detail live open cost(Billing Worksheet)]");

                    ReplaceFormulaExactly(groupFooter6Units, "[Billing Worksheet live open units(Billing Worksheet)]", "[Billing Worksheet wip detail live open units(Billing Worksheet)]");
                    ReplaceFormulaExactly(groupFooter6Cost, "[Billing Worksheet live calculated cost(Billing Worksheet)]", "[Billing Worksheet wip detail live open cost(Billing Worksheet)]");

                    ReplaceFormulaExactly(seUnits, "[Billing Worksheet live open units(Billing Worksheet)]", "[Billing Worksheet wip detail live open units(Billing Worksheet)]");
                    ReplaceFormulaExactly(seCost, "[Billing Worksheet live calculated cost(Billing Worksheet)]", "[Billing Worksheet wip detail live open cost(Billing Worksheet)]");
                }
            }
        }

        /// <summary>
        /// Adds a text control to GroupHeader3C, patterned on copyTextBox, whose right edge sits
        /// leftAdjust to the left of copyTextBox's left edge. The left position is copyTextBox.Left
        /// minus leftAdjust minus width.
        /// </summary>
        private void LayoutUpdate_2011_1_0_15_AddTextControl (string controlName, TextBox copyTextBox, float leftAdjust, float width, string formulaText) {
            AddTextControl(_customLayout.Sections["GroupHeader3C"], controlName, null, copyTextBox, copyTextBox.Left - leftAdjust - width, width, formulaText, "DetailLine1BalanceForward");
        }

        /// <summary>
        /// Only layouts whose primary table is Schedule_Entry are touched. In them, every control's
        /// PrintWhen condition on the all-day-event field is replaced with the loosely-scheduled
        /// field.
        /// </summary>
        private void LayoutUpdate_2011_1_0_16 () {
            if (_customLayout.SourceData.PrimaryTable != "Schedule_Entry") {
                return;
            }

            ForeachControl(LayoutUpdate_2011_1_0_16_ForeachControl, null);
        }

        private static void LayoutUpdate_2011_1_0_16_ForeachControl (ReportControl csControl, object parameter) {
            ReplacePrintWhen(csControl, "Schedule Item is all day event(Schedule Entry schedule item(Schedule Entry))", "Schedule Entry is loosely scheduled(Schedule Entry)");
        }

        /// <summary>
        /// Applies only to main layouts. It marks one group header per listed report definition as
        /// DoNotSummarize.
        /// </summary>
        private void LayoutUpdate_2011_1_0_17 () {
            if (!_customLayout.IsMainReportLayout()) {
                return;
            }

            Guid licenseReportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;

            // The chained conditional picks the first matching definition, or null when none
            // match. Client Investment Analysis qualifies only when the layout is not the old
            // calendarized-activity library report; otherwise it falls through the remaining tests
            // to null and nothing is marked.
            string sectionName = licenseReportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableApplicationsGuid) ? "GroupHeader5" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableLedgerGuid) ? "GroupHeader4" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.AccountsReceivableSummaryGuid) ? "GroupHeader5" :

                (licenseReportDefinitionGuid.Equals(ReportDefinition.ClientInvestmentAnalysisGuid) && !_customLayout.IsOldCalendarizedActivityWithCollectedLibraryReport) ? "GroupHeader4" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.CPECourseCostAnalysisGuid) ? "GroupHeader4" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.CPECourseCreditListGuid) ? "GroupHeader4" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.InteractionListingGuid) ? "GroupHeader4" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.ProjectBudgetToActualGuid) ? "GroupHeader4" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.ProjectListingGuid) ? "GroupHeader4A" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.ProjectTrackingGuid) ? "GroupHeader4" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.ScheduleItemDetailGuid) ? "GroupHeader4A" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.ScheduleItemListGuid) ? "GroupHeader4" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.StaffAssignedSummaryGuid) ? "GroupHeader4A" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.StaffBenefitsSummaryGuid) ? "GroupHeader4A" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.StaffBillingRatesGuid) ? "GroupHeader2" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.StaffScheduleSummaryGuid) ? "GroupHeader4A" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.TaskBudgetToActualGuid) ? "GroupHeader4" :

                licenseReportDefinitionGuid.Equals(ReportDefinition.TaskTrackingGuid) ? "GroupHeader4" : null;

            // The indexer is used without a check, so the chosen section name must exist in the
            // layout.
            if (sectionName != null) {
                _customLayout.Sections[sectionName].DoNotSummarize = true;
            }
        }

        /// <summary>
        /// Applies only to report layouts. It collects exact old-to-new formula pairs chosen by
        /// primary table and applies them to every control. Production Analysis is reached only
        /// when the primary table is none of the four names tested first.
        /// </summary>
        private void LayoutUpdate_2011_2_4_1 () {
            if (!IsReportLayout(_customLayout)) {
                return;
            }

            ReplaceFormulasUtility rfu = null;
            string primaryTable = _customLayout.SourceData.PrimaryTable;
            Guid licenseReportDefinitionGuid = _customLayout.LicenseReportDefinitionGuidValue;

            if (primaryTable == "Billing_Worksheet") {
                rfu = new ReplaceFormulasUtility();

                // Each pair is replaced only when a text box's formula equals the old text
                // exactly, so layouts whose formulas were edited by hand keep them.
                rfu.AddToListTextBoxExactly("[IF([Activity Method activity method KEY(Activity activity method(Billing Worksheet activity(Billing Worksheet)))] = 1, [Billing Worksheet live open units(Billing Worksheet)], \" \")]", "[IF(Activity Method activity method KEY(Activity activity method(Billing Worksheet activity(Billing Worksheet))) = 1, Billing Worksheet live open units(Billing Worksheet), \"\")]");
                rfu.AddToListTextBoxExactly("[IF([Activity Method activity method KEY(Activity activity method(Billing Worksheet activity(Billing Worksheet)))] = 2, [Billing Worksheet live open units(Billing Worksheet)], \" \")]", "[IF(Activity Method activity method KEY(Activity activity method(Billing Worksheet activity(Billing Worksheet))) = 2, Billing Worksheet live open units(Billing Worksheet), \"\")]");
            } else if (primaryTable == "Client") {
                if (licenseReportDefinitionGuid.Equals(ReportDefinition.ClientListGuid)) {
                    // Client List only. The number-or-"None" formula is split into a numeric
                    // formula with format "#,##0.00" and its "> 0" condition, plus a "None" text
                    // with the complementary "<= 0" condition, so exactly one of the two prints
                    // for any value.
                    MoveIncompatibleDataTypeIntoOverlappingTextBox("Detail", "TextBox12", "TextBox12None", "[IF([Service Charge maximum charge(Client service charge(Client))] > 0, [Service Charge maximum charge(Client service charge(Client))], \"None\")]", "[Service Charge maximum charge(Client service charge(Client))]", "[Service Charge maximum charge(Client service charge(Client)) > 0]", "#,##0.00", "None", "[Service Charge maximum charge(Client service charge(Client)) <= 0]", null);
                }

                rfu = new ReplaceFormulasUtility();

                // These pairs drop the IF wrapper that turned "N/A" into an empty string and keep
                // only the bare date formula.
                rfu.AddToListTextBoxExactly("[IF([Client Last Ledger Entry Date(Client, Detail Line Date To(1), REC)] = \"N/A\", \"\", [Client Last Ledger Entry Date(Client, Detail Line Date To(1), REC)])]", "[Client Last Ledger Entry Date(Client, Detail Line Date To(1), REC)]");
                rfu.AddToListTextBoxExactly("[IF([Client Last Ledger Entry Date(Client, Detail Line Date To(2), REC)] = \"N/A\", \"\", [Client Last Ledger Entry Date(Client, Detail Line Date To(2), REC)])]", "[Client Last Ledger Entry Date(Client, Detail Line Date To(2), REC)]");
            } else if (primaryTable == "Ledger_Entry") {
                rfu = new ReplaceFormulasUtility();

                // These pairs act on PrintWhen conditions, not text box formulas. They replace
                // Aging Period comparisons wrapped in IF/TRUE/FALSE with direct Period End
                // comparisons.
                rfu.AddToListPrintWhenExactly("[IF([[Ledger Entry entry date(Ledger Entry)] <= [Detail Line Aging Period(1, -3)] AND [Ledger Entry entry date(Ledger Entry)] > [Detail Line Aging Period(1, -4)]], TRUE, FALSE)]", "[Ledger Entry entry date(Ledger Entry) <= Detail Line Period End(1, -3) AND Ledger Entry entry date(Ledger Entry) > Detail Line Period End(1, -4)]");
                rfu.AddToListPrintWhenExactly("[IF([Ledger Entry entry date(Ledger Entry)] <= [Detail Line Aging Period(1, -4)], TRUE, FALSE)]", "[Ledger Entry entry date(Ledger Entry) <= Detail Line Period End(1, -4)]");
            } else if (primaryTable == "Sheet_Entry") {
                rfu = new ReplaceFormulasUtility();

                // The replacement removes the trailing ", 0)]" that follows the nested IF in the
                // stored text.
                rfu.AddToListTextBoxExactly("[IF([Group Description(1)] <> \"Unspecified\" AND [Group Description(2)] <> \"Unspecified\" AND [Group Description(3)] <> \"Unspecified\", [IF([Sheet Entry Activity Method Is Expense(Sheet Entry)] = TRUE, [Sheet Entry units(Sheet Entry)], \"0\")], \"0\")], 0)]", "[IF([Group Description(1)] <> \"Unspecified\" AND [Group Description(2)] <> \"Unspecified\" AND [Group Description(3)] <> \"Unspecified\", [IF([Sheet Entry Activity Method Is Expense(Sheet Entry)] = TRUE, [Sheet Entry units(Sheet Entry)], \"0\")], \"0\")]");
            } else if (licenseReportDefinitionGuid.Equals(ReportDefinition.ProductionAnalysisGuid)) {
                ReportSection groupFooter4 = _customLayout.Sections["GroupFooter4"];

                ReportControl line = groupFooter4.Controls["Line"];
                ReportControl line1 = groupFooter4.Controls["Line1"];

                // The conditions of the lines are cleared only when the group footer and both
                // lines carry this exact condition. The footer's own condition stays, and a
                // missing line leaves everything as it is.
                if (groupFooter4.PrintWhen == "[IF([Activity Class description(Sheet Entry activity  activity class(Production And Billing Posted sheet entry(Production And Billing Posted)))] <> \"Billable\", TRUE, FALSE)]"

                    && line != null && line.PrintWhen == "[IF([Activity Class description(Sheet Entry activity  activity class(Production And Billing Posted sheet entry(Production And Billing Posted)))] <> \"Billable\", TRUE, FALSE)]"

                    && line1 != null && line1.PrintWhen == "[IF([Activity Class description(Sheet Entry activity  activity class(Production And Billing Posted sheet entry(Production And Billing Posted)))] <> \"Billable\", TRUE, FALSE)]") {

                    line.PrintWhen = line1.PrintWhen = string.Empty;
                }

            }

            // rfu stays null for the Production Analysis branch and for unmatched tables, so no
            // control walk happens for them. AbbreviateTextUpdater is assigned before the walk
            // that uses it.
            if (rfu != null) {
                rfu.AbbreviateTextUpdater = this;

                ForeachControl(rfu.ForeachControlExactly, null);
            }
        }

        private void LayoutUpdate_2010_1_0_1 () {
        }

        private void LayoutUpdate_2010_1_0_2 () {
            // Service Charge Journal layouts get their DetailBy set to the ledger entry key,
            // replacing any previous value.
            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.ServiceChargeJournalGuid)) {
                _customLayout.Options.DetailBy = "[Key(Ledger Entry)]";
            }
        }

        /// <summary>
        /// For Billing Worksheet subreports, adds a filter-base pair with an empty second name and
        /// returns. Period Reconciliation layouts have the invoiced total formula replaced in three
        /// footers.
        /// </summary>
        private void LayoutUpdate_2010_1_0_3 () {
            if (_customLayout.IsSubReport) {
                if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid)) {
                    AddFilterBasePair(_customLayout, "[Key(Engagement office(Billing Worksheet engagement(Billing Worksheet)))]", string.Empty);
                    return;
                }
            }

            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.PeriodReconciliationGuid)) {
                // The same exact replacement is applied in both group footers and the report
                // footer, so all total levels use the same formula.
                ReplaceFormulaExactly("GroupFooter2", "GroupFooter2_BS_InvTotalAmt", "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), INV)]", "[Client WIP Total Invoiced(Client, Detail Line Date From(1), Detail Line Date To(1))]");
                ReplaceFormulaExactly("GroupFooter1", "GroupFooter1_BS_InvTotalAmt", "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), INV)]", "[Client WIP Total Invoiced(Client, Detail Line Date From(1), Detail Line Date To(1))]");
                ReplaceFormulaExactly("ReportFooter", "ReportFooter_BS_InvTotalAmt", "[AR Activity(Key(Client), Detail Line Date From(1), Detail Line Date To(1), INV)]", "[Client WIP Total Invoiced(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            }
        }

        /// <summary>
        /// Applies only to Period Reconciliation. It sets the summary scope of two summed amount
        /// boxes.
        /// </summary>
        private void LayoutUpdate_2010_1_0_4 () {
            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.PeriodReconciliationGuid)) {
                LayoutUpdate_2010_1_0_4_SetSummaryType("GroupFooter1", "GroupFooter1_AR_CCR_Amt");
                LayoutUpdate_2010_1_0_4_SetSummaryType("ReportFooter", "ReportFooter_AR_CCR_Amt");
            }
        }

        /// <summary>
        /// Acts only when the text box exists and already sums. A group footer becomes a SubTotal
        /// grouped on its header, so GroupFooter1 becomes GroupHeader1. The report footer becomes a
        /// GrandTotal with no group.
        /// </summary>
        private void LayoutUpdate_2010_1_0_4_SetSummaryType (string sectionName, string controlName) {
            TextBox textBox = _customLayout.GetTextBox(sectionName, controlName);

            if (textBox != null && textBox.SummaryFunc == SummaryFunc.Sum) {
                bool isReportFooter = sectionName == "ReportFooter";

                // The "Footer"-to-"Header" swap relies on each group footer having a header of the
                // matching name.
                textBox.SummaryGroup = isReportFooter ? null : sectionName.Replace("Footer", "Header");
                textBox.SummaryType = isReportFooter ? SummaryType.GrandTotal : SummaryType.SubTotal;
            }
        }

        /// <summary>
        /// Applies only to Billing Worksheet subreports. It adds a filter-base pair on the sheet
        /// entry key with an empty second name.
        /// </summary>
        private void LayoutUpdate_2010_1_0_5 () {
            if (!_customLayout.IsSubReport) {
                return;
            }

            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.BillingWorksheetGuid)) {
                AddFilterBasePair(_customLayout, "[KEY(Billing Worksheet sheet entry(Billing Worksheet))]", string.Empty);
            }
        }

        private void LayoutUpdate_2010_1_0_6 () {
            // Client Engagement List layouts get FilterBase set to 5, whatever it was before.
            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.ClientEngagementListGuid)) {
                _customLayout.Options.FilterBase = 5;
            }
        }

        private void LayoutUpdate_2010_2_0_1 () {
        }

        private void LayoutUpdate_2010_2_0_2 () {
        }

        /// <summary>
        /// Applies only to Production Analysis, and only when there is exactly one additional
        /// source data filter.
        /// </summary>
        private void LayoutUpdate_2010_2_0_3 () {
            if (!_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.ProductionAnalysisGuid)) {
                return;
            }

            SourceDataFiltersCollection list = _customLayout.SourceData.AdditionalSourceData.SourceDataFilters;

            if (list.Count != 1) {
                return;
            }

            // The nested filter on the detail line is assigned outright, replacing any filter
            // already chained at that position.
            list[0].AdditionalFilter.AdditionalFilter = new SourceDataFilter("Production And Billing Posted detail line(Production And Billing Posted)", "=", "1");
        }

        /// <summary>
        /// Mailing layouts and subreports are skipped. The remaining layouts have every control
        /// passed to the matching ForeachControl callback.
        /// </summary>
        private void LayoutUpdate_2010_2_0_4 () {
            if (IsMailingLayout(_customLayout)) {
                return;
            }

            if (_customLayout.IsSubReport) {
                return;
            }

            ForeachControl(LayoutUpdate_2010_2_0_4_ForeachControl, null);
        }
    }
}
