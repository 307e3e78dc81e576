/*
 * Upgrades a stored custom report layout through one group of ordered update steps, each editing
 * text boxes, formulas, output formats, filters or header text in place on the shared
 * _customLayout. Most steps branch on the layout's license report definition GUID, so a given
 * layout gets only the edits meant for its report, while some steps (the empty-format cleanup, the
 * format-type mapping, the currency-symbol replacement and the final format-type rewrite) touch
 * every control. Edits are guarded by checks that the control still carries the expected name,
 * formula tag, visibility and old format, so a control whose values differ is left as it is.
 * Shared helpers such as ForeachTextBox, ForeachControl, SetFormulaAndSyncText and
 * MoveIncompatibleDataTypeIntoOverlappingTextBox are reached through this same class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.TableModules;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.CustomLayout
{
    internal partial class CustomReportLayoutUpdater
    {
        #region private methods

        /// <summary>
        /// Applies report-specific rate and format fixes, then a pass over all text boxes, then a
        /// header text replacement for main layouts; the formula update runs first, so every Tag
        /// comparison below sees the formulas it leaves.
        /// </summary>
        private void LayoutUpdate_2014_1_0_22()
        {
            UpdateFormulas(ReportFormulaUpdater.LayoutUpdate_2014_1_0_22);

            // At most one of the three report branches below runs, chosen by this GUID.
            Guid definitionGuid = _customLayout.LicenseReportDefinitionGuidValue;
            if (definitionGuid.Equals(ReportDefinition.ClientListGuid))
            {
                TextBox projectFeeTextBox = _customLayout.GetTextBox("Detail", "TextBox12None");
                // Only a text box that still has the tag "None" and the format "#,##0.00" is
                // cleared; any other tag or format keeps its value.
                if (projectFeeTextBox != null && projectFeeTextBox.Tag as string == "None" && projectFeeTextBox.OutputFormat == "#,##0.00")
                {
                    projectFeeTextBox.OutputFormat = null;
                }
            }
            else if (definitionGuid.Equals(ReportDefinition.TimeExpenseJournalGuid))
            {
                // Item1 is the box shown when project management is unlicensed, Item2 the one
                // shown when it is licensed; null means the layout does not match the expected
                // pair and nothing is changed.
                Tuple<TextBox, TextBox> rateTextBoxPair = LayoutUpdate_2014_1_0_22_GetDetailSheetEntryRateDescriptionTextBoxPair("SE_Rate", "[Project Management Licensed(false)]", "SE_Rate_PM", "[Project Management Licensed(true)]");
                if (rateTextBoxPair != null)
                {
                    // The licensed condition is passed without brackets because the helper wraps
                    // it, e.g. "Project Management Licensed(false)" becomes "[Project Management
                    // Licensed(false) AND Sheet Entry Activity Method Is Expense({0})]".
                    LayoutUpdate_2014_1_0_22_MoveIncompatibleDataTypeIntoOverlappingTextBox(rateTextBoxPair.Item1, "SE_RateDesc", "Project Management Licensed(false)");
                    LayoutUpdate_2014_1_0_22_MoveIncompatibleDataTypeIntoOverlappingTextBox(rateTextBoxPair.Item2, "SE_RateDesc_PM", "Project Management Licensed(true)");
                }
            }
            else if (definitionGuid.Equals(ReportDefinition.TimeExpenseListingGuid))
            {
                Tuple<TextBox, TextBox> rateTextBoxPair = LayoutUpdate_2014_1_0_22_GetDetailSheetEntryRateDescriptionTextBoxPair("SE_Rate_Exp", "[Sheet Entry Activity Method Is Expense(Sheet Entry)]", "SE_Rate_Time", "[Sheet Entry Activity Method Is Time(Sheet Entry)]");
                if (rateTextBoxPair != null)
                {
                    TextBox expenseRateTextBox = rateTextBoxPair.Item1;
                    TextBox timeRateTextBox = rateTextBoxPair.Item2;
                    // The two boxes are rewritten only when they sit exactly on top of each other;
                    // a pair that was moved or resized keeps its formulas.
                    if (expenseRateTextBox.Location.Equals(timeRateTextBox.Location) && expenseRateTextBox.Size.Equals(timeRateTextBox.Size))
                    {
                        // The expense box keeps its own Tag as the old formula and switches to the
                        // unit price, while the time box switches to the rate description text.
                        SetFormulaAndSyncText(expenseRateTextBox, expenseRateTextBox.Tag as string, "[Sheet Entry unit price(Sheet Entry)]");
                        SetFormulaAndSyncText(timeRateTextBox, timeRateTextBox.Tag as string, "[Sheet Entry Rate Description(Sheet Entry)]");
                        // A non-empty existing format is kept; an empty or null one becomes
                        // "#,##0.0000", the same four-decimal format used for unit prices
                        // elsewhere in this step.
                        expenseRateTextBox.OutputFormat = (string.IsNullOrEmpty(expenseRateTextBox.OutputFormat) ? "#,##0.0000" : expenseRateTextBox.OutputFormat);
                        // The time box now shows description text, so its numeric format is
                        // removed.
                        timeRateTextBox.OutputFormat = null;
                    }
                }
            }

            // Handles any remaining text box that still uses one of the two combined rate
            // formulas, in any section.
            ForeachTextBox(LayoutUpdate_2014_1_0_22_ForeachTextBox);

            // The header text swap applies only to main report layouts, not subreports.
            if (_customLayout.IsMainReportLayout())
            {
                // Picks the header control to replace by report family; any other report yields
                // null and gets no replacement.
                string textBoxControlName = 
                    definitionGuid.Equals(ReportDefinition.AccountsReceivableApplicationsGuid) 
                    || definitionGuid.Equals(ReportDefinition.AccountsReceivableLedgerGuid)
                    || definitionGuid.Equals(ReportDefinition.ClientInvestmentAnalysisGuid) 
                    || definitionGuid.Equals(ReportDefinition.ProjectBudgetToActualGuid) 
                    || definitionGuid.Equals(ReportDefinition.ProjectListingGuid)
                    || definitionGuid.Equals(ReportDefinition.ProjectTrackingGuid) 
                    ? "Header_Description"

                    : definitionGuid.Equals(ReportDefinition.StaffAssignedSummaryGuid)
                    || definitionGuid.Equals(ReportDefinition.StaffScheduleSummaryGuid)
                    || definitionGuid.Equals(ReportDefinition.StaffTargetSummaryGuid)
                    || definitionGuid.Equals(ReportDefinition.TimesheetExceptionGuid)
                    ? "Header_Name"

                    : null;

                // Timesheet Exception passes 10f where every other listed report passes 8f; the
                // 1.6875f value is the same for all.
                if (textBoxControlName != null)
                    ReplaceTextResource("PageHeader", "PageHeader_Desc", "Header_NameDescription",
                        textBoxControlName, 1.6875f,
                        definitionGuid.Equals(ReportDefinition.TimesheetExceptionGuid) ? 10f : 8f, null);
            }
        }

        /// <summary>
        /// Returns both Detail text boxes only when each exists, carries the combined rate formula
        /// tag, and has the given PrintWhen; any mismatch returns null.
        /// </summary>
        private Tuple<TextBox, TextBox> LayoutUpdate_2014_1_0_22_GetDetailSheetEntryRateDescriptionTextBoxPair(string controlName1, string printWhen1, string controlName2, string printWhen2)
        {
            TextBox textBox = _customLayout.GetTextBox("Detail", controlName1);
            TextBox textBox2 = _customLayout.GetTextBox("Detail", controlName2);
            // PrintWhen must match exactly, e.g. "[Project Management Licensed(false)]" for the
            // first box, so a box with an edited condition is skipped.
            if (textBox != null && textBox2 != null && textBox.Tag as string == "[Sheet Entry Rate Description Or Expense Rate(Sheet Entry)]" && _customLayout.GetReportControl(textBox).PrintWhen == printWhen1 && textBox2.Tag as string == "[Sheet Entry Rate Description Or Expense Rate(Sheet Entry)]" && _customLayout.GetReportControl(textBox2).PrintWhen == printWhen2)
            {
                return Tuple.Create(textBox, textBox2);
            }

            return null;
        }

        private void LayoutUpdate_2014_1_0_22_MoveIncompatibleDataTypeIntoOverlappingTextBox(TextBox textBox, string overlapName, string projectManagementLicensed)
        {
            // The PrintWhen condition is cleared because the licensed test is folded into the two
            // PrintWhen-style formulas passed below with " AND ".
            _customLayout.GetReportControl(textBox).PrintWhen = string.Empty;
            // "Sheet Entry" is passed as the data set name that pairs with the "{0}" placeholders,
            // just as the per-text-box pass supplies the formula's own row variable.
            MoveIncompatibleDataTypeIntoOverlappingTextBox(textBox, "Sheet Entry", overlapName, "[Sheet Entry unit price({0})]", "[" + projectManagementLicensed + " AND Sheet Entry Activity Method Is Expense({0})]", "#,##0.0000", "[Sheet Entry Rate Description({0})]", "[" + projectManagementLicensed + " AND Sheet Entry Activity Method Is Time({0})]", null);
        }

        /// <summary>
        /// Splits a text box holding a combined rate formula into a numeric part and a description
        /// part placed in an overlapping box named after it.
        /// </summary>
        private void LayoutUpdate_2014_1_0_22_ForeachTextBox(TextBox textBox)
        {
            string textBoxFormula = textBox.Tag as string;
            bool isActivityRateFormula = StringOrdinal.StartsWith(textBoxFormula, "[Activity Rate Description Or Fixed Rate(");
            // Only the two combined rate formula prefixes are handled; every other tag, including
            // a null one, returns here.
            if (!(isActivityRateFormula || StringOrdinal.StartsWith(textBoxFormula, "[Sheet Entry Rate Description Or Expense Rate(")))
            {
                return;
            }

            List<RowVariable> variableParameters = PracticeFormulaUtility.GetRowVariableParameters(textBoxFormula, FormulaEngine);
            // The box is converted only when the formula has exactly one row variable parameter;
            // zero or several leave it unchanged.
            if (variableParameters.Count == 1)
            {
                string dataSetName = variableParameters[0].StringRepresentation;
                if (isActivityRateFormula)
                {
                    // The overlap name is the box name plus "Desc", e.g. "SE_Rate" gives
                    // "SE_RateDesc", matching the names used in the Time Expense Journal branch.
                    MoveIncompatibleDataTypeIntoOverlappingTextBox(textBox, dataSetName, textBox.Name + "Desc", "[Activity unit price({0})]", "[Activity Rate Is Fixed({0})]", "#,##0.0000", "[Activity Rate Description({0})]", "[Activity Rate Is Fixed({0}) = FALSE]", null);
                    return;
                }

                // Same split for sheet entry formulas: unit price with a four-decimal format when
                // the activity method is Expense, rate description when it is Time.
                MoveIncompatibleDataTypeIntoOverlappingTextBox(textBox, dataSetName, textBox.Name + "Desc", "[Sheet Entry unit price({0})]", "[Sheet Entry Activity Method Is Expense({0})]", "#,##0.0000", "[Sheet Entry Rate Description({0})]", "[Sheet Entry Activity Method Is Time({0})]", null);
            }
        }

        /// <summary>
        /// For the Interaction Listing report, replaces all source data filters with one parameter
        /// filter.
        /// </summary>
        private void LayoutUpdate_2014_1_0_23()
        {
            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.InteractionListingGuid))
            {
                // The clear must come first; clearing after the add would remove the new filter as
                // well.
                _customLayout.SourceData.SourceDataFilters.Clear();
                _customLayout.SourceData.AddFilterAsParameter("is_interaction_listing_report", "true");
            }
        }

        private void LayoutUpdate_2014_1_0_24()
        {
            bool isSubreport = _customLayout.IsSubReport;
            Guid definitionGuid = _customLayout.LicenseReportDefinitionGuidValue;
            // Branches are tested in order and only the first match runs, so the invoice and
            // statement checks take precedence over the later report-GUID checks.
            if (IsInvoiceARLedgerSubReport(_customLayout))
            {
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("Detail", "RunningTotal", "[Ledger Entry amount(Ledger Entry)]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("ReportFooter", "GrandTotal", "[Ledger Entry amount(Ledger Entry)]");
            }
            else if (IsInvoiceARAgingSubReport(_customLayout))
            {
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("Detail", "AgingPeriod1Date", "[Detail Line Aging Period(1, -1)]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("Detail", "AgingPeriod2Date", "[Detail Line Aging Period(1, -2)]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("Detail", "AgingPeriod3Date", "[Detail Line Aging Period(1, -3)]");
            }
            else if (IsInvoiceARAgingSubReport_OLD(_customLayout))
            {
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("Detail", "ARAgingPeriod1Date", "[Detail Line Aging Period(1, -1)]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("Detail", "ARAgingPeriod2Date", "[Detail Line Aging Period(1, -2)]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("Detail", "ARAgingPeriod3Date", "[Detail Line Aging Period(1, -3)]");
            }
            else if (_customLayout.IsMainStatementLayout())
            {
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortestDate("ReportFooter", "AgingPeriod0Date", "[Detail Line Aging Period(1, 0, first)]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortestDate("ReportFooter", "AgingPeriod1Date", "[Detail Line Aging Period(1, -1)]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortestDate("ReportFooter", "AgingPeriod2Date", "[Detail Line Aging Period(1, -2)]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortestDate("ReportFooter", "AgingPeriod3Date", "[Detail Line Aging Period(1, -3)]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortestDate("ReportFooter", "AgingPeriod4Date", "[Detail Line Aging Period(1, -4, last)]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortestDate("ReportFooter", "AgingTotalText", "Total");
            }
            else if ((_customLayout.ReportType == ReportType.FixedLayoutReport || definitionGuid.Equals(ReportDefinition.AccountsReceivableLedgerGuid)) && isSubreport)
            {
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("ReportHeader", "BeginningBalance", "[AR Aging(Key(Ledger Entry client(Ledger Entry)), Minimum Date, Add Days(Detail Line Date From(1), -1))]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("Detail", "RunningTotal", "[Ledger Entry amount(Ledger Entry)]");
            }
            else if (definitionGuid.Equals(ReportDefinition.AccountsReceivableApplicationsGuid) && isSubreport)
            {
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("ReportHeader", "EntryAmount", "[Ledger Entry Normal Amount(Ledger Entry Application to  ledger entry(Ledger Entry Application))]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("Detail", "RunningTotal", "[Ledger Entry Application applied amount(Ledger Entry Application)]");
            }
            else if (_customLayout.IsBillingWorksheetClientSubReport())
            {
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("Detail", "Period2_Date", "[Report Date Aging Period(-1)]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("Detail", "Period3_Date", "[Report Date Aging Period(-2)]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("Detail", "Period4_Date", "[Report Date Aging Period(-3)]");
            }
            else if (definitionGuid.Equals(ReportDefinition.ClientInvestmentAnalysisGuid))
            {
                // These page header labels are cleared only if they still carry the "MM/dd/yyyy"
                // date format.
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("PageHeader", "PageHeader_Percent", "%");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("PageHeader", "PageHeader_LastDate", "Last Inv/Pmt Date");
            }
            else if (definitionGuid.Equals(ReportDefinition.ClientsLostGuid))
            {
                // ClientStartDate moves from "M/d/yyyy" to "MM/dd/yy"; ClientLostDate is set only
                // if it currently has no format at all.
                LayoutUpdate_2014_1_0_24_SetOutputFormat_FullShortestDate("Detail", "ClientStartDate", "[Client date opened(Client)]", "M/d/yyyy");
                LayoutUpdate_2014_1_0_24_SetOutputFormat_FullShortestDate("Detail", "ClientLostDate", "[Client date left(Client)]", null);
            }
            else if (definitionGuid.Equals(ReportDefinition.ClientsWonGuid))
            {
                LayoutUpdate_2014_1_0_24_SetOutputFormat_FullShortestDate("Detail", "ClientWonDate", "[Client won date(Client)]", "M/d/yyyy");
            }
            else if (definitionGuid.Equals(ReportDefinition.CollectionSummaryGuid))
            {
                // Each call here resets a hidden day-count or applied-count box, which the helper
                // expects to hold "#,##0".
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("GroupFooter4", "Detail_HiddenDayCnt", "[Client Collection Collect Day Count(Client, Detail Line Date From(1), Detail Line Date To(1))]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("GroupFooter4", "Detail_HiddenAppCnt", "[Client Collection Applied Count(Client, Detail Line Date From(1), Detail Line Date To(1))]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("GroupFooter3", "GroupFooter3_HiddenDayCnt", "[Client Collection Collect Day Count(Client, Detail Line Date From(1), Detail Line Date To(1))]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("GroupFooter3", "GroupFooter3_HiddenAppCnt", "[Client Collection Applied Count(Client, Detail Line Date From(1), Detail Line Date To(1))]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("GroupFooter2", "GroupFooter2_HiddenDayCnt", "[Client Collection Collect Day Count(Client, Detail Line Date From(1), Detail Line Date To(1))]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("GroupFooter2", "GroupFooter2_HiddenAppCnt", "[Client Collection Applied Count(Client, Detail Line Date From(1), Detail Line Date To(1))]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("GroupFooter1", "GroupFooter1_HiddenDayCnt", "[Client Collection Collect Day Count(Client, Detail Line Date From(1), Detail Line Date To(1))]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("GroupFooter1", "GroupFooter1_HiddenAppCnt", "[Client Collection Applied Count(Client, Detail Line Date From(1), Detail Line Date To(1))]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("ReportFooter", "ReportFooter_HiddenDayCnt", "[Client Collection Collect Day Count(Client, Detail Line Date From(1), Detail Line Date To(1))]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("ReportFooter", "ReportFooter_HiddenAppCnt", "[Client Collection Applied Count(Client, Detail Line Date From(1), Detail Line Date To(1))]");
            }
            else if (definitionGuid.Equals(ReportDefinition.InteractionListingGuid))
            {
                // Sets a date and time format only when the box currently has no format.
                LayoutUpdate_2014_1_0_24_SetOutputFormat("GroupFooter4", "InteractionDateTime", "[Interaction Entry Date(Interaction)]", null, "MM/dd/yy h:mm tt");
                // The bookmark field is replaced whether or not the interaction date box above was
                // changed.
                _customLayout.Sections["GroupHeader4"].BookmarkField = "[Translate Terms(Description(Interaction interaction type(Interaction)))] - [Date Format(Interaction Entry Date(Interaction), FullShortestDate)]";
            }
            else if (definitionGuid.Equals(ReportDefinition.InvoiceJournalGuid) && isSubreport)
            {
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortestDate("Detail", "SE_Type", "[Description(Activity activity method(Sheet Entry activity(Billing Decision sheet entry(Billing Decision))))]");
            }
            else if (definitionGuid.Equals(ReportDefinition.ProjectTrackingGuid))
            {
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_Number0("GroupHeader4", "ProjectTracking", "[Description(Project tracking description(Project))]");
            }
            else if (definitionGuid.Equals(ReportDefinition.StaffBenefitsSummaryGuid) && isSubreport)
            {
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox("ReportHeader", "BegBal_HiddenHours", "[Staff Benefit Entry hours(Staff Benefit Entry)]");
            }
            else if (definitionGuid.Equals(ReportDefinition.TaskTrackingGuid))
            {
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_Number0("GroupHeader4", "TaskTracking", "[Description(Task tracking description(Task))]");
            }
            else if (definitionGuid.Equals(ReportDefinition.WorkInProcessSummaryGuid) || definitionGuid.Equals(ReportDefinition.AccountsReceivableSummaryGuid))
            {
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("PageHeader", "PageHeader_Aging2", "[IF(Report Option Equals(DetailLine2, true), Detail Line Aging Period(1, -1), \"\")]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("PageHeader", "PageHeader_Aging2_2", "[IF(Report Option Equals(DetailLine2, true), Detail Line Aging Period(2, -1), Detail Line Aging Period(1, -1))]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("PageHeader", "PageHeader_Aging3", "[IF(Report Option Equals(DetailLine2, true), Detail Line Aging Period(1, -2), \"\")]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("PageHeader", "PageHeader_Aging3_2", "[IF(Report Option Equals(DetailLine2, true), Detail Line Aging Period(2, -2), Detail Line Aging Period(1, -2))]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("PageHeader", "PageHeader_Aging4", "[IF(Report Option Equals(DetailLine2, true), Detail Line Aging Period(1, -3), \"\")]");
                LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate("PageHeader", "PageHeader_Aging4_2", "[IF(Report Option Equals(DetailLine2, true), Detail Line Aging Period(2, -3), Detail Line Aging Period(1, -3))]");
            }

            // Runs for every layout after the branch above, turning any empty-string output format
            // into null so none are left as "".
            ForeachTextBox(delegate (TextBox textBox)
            {
                if (textBox.OutputFormat != null && textBox.OutputFormat.Length == 0)
                {
                    textBox.OutputFormat = null;
                }
            });
        }

        /// <summary>
        /// Changes the format only when the box is found with the given formula, its visibility
        /// equals isVisible, and its current format equals oldOutputFormat; a null oldOutputFormat
        /// therefore matches only a box with no format.
        /// </summary>
        private void LayoutUpdate_2014_1_0_24_SetOutputFormat(string sectionName, string controlName, string formulaText, string oldOutputFormat, string newOutputFormat, bool isVisible = true)
        {
            TextBox textBoxWithFormula = _customLayout.GetTextBoxWithFormula(sectionName, controlName, formulaText);
            if (textBoxWithFormula != null && textBoxWithFormula.Visible == isVisible && textBoxWithFormula.OutputFormat == oldOutputFormat)
            {
                textBoxWithFormula.OutputFormat = newOutputFormat;
            }
        }

        /// <summary>
        /// Sets the "MM/dd/yy" date format, replacing only the given old format.
        /// </summary>
        private void LayoutUpdate_2014_1_0_24_SetOutputFormat_FullShortestDate(string sectionName, string controlName, string formulaText, string oldOutputFormat)
        {
            LayoutUpdate_2014_1_0_24_SetOutputFormat(sectionName, controlName, formulaText, oldOutputFormat, "MM/dd/yy");
        }

        /// <summary>
        /// Removes the "MM/dd/yy" format, leaving null.
        /// </summary>
        private void LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortestDate(string sectionName, string controlName, string formulaText)
        {
            LayoutUpdate_2014_1_0_24_SetOutputFormat(sectionName, controlName, formulaText, "MM/dd/yy", null);
        }

        /// <summary>
        /// Removes the "MM/dd/yyyy" format, leaving null.
        /// </summary>
        private void LayoutUpdate_2014_1_0_24_ClearOutputFormat_FullShortDate(string sectionName, string controlName, string formulaText)
        {
            LayoutUpdate_2014_1_0_24_SetOutputFormat(sectionName, controlName, formulaText, "MM/dd/yyyy", null);
        }

        /// <summary>
        /// Removes the whole-number "#,##0" format, leaving null.
        /// </summary>
        private void LayoutUpdate_2014_1_0_24_ClearOutputFormat_Number0(string sectionName, string controlName, string formulaText)
        {
            LayoutUpdate_2014_1_0_24_SetOutputFormat(sectionName, controlName, formulaText, "#,##0", null);
        }

        private void LayoutUpdate_2014_1_0_24_ClearOutputFormat_HiddenTextBox(string sectionName, string controlName, string formulaText)
        {
            // Client Collection formulas are counts with "#,##0"; all others are amounts or hours
            // with "#,##0.00". Example: "[Client Collection Applied Count(...)]" expects "#,##0".
            string oldOutputFormat = (StringOrdinal.StartsWith(formulaText, "[Client Collection ") ? "#,##0" : "#,##0.00");
            // Passes false so only hidden text boxes are changed.
            LayoutUpdate_2014_1_0_24_SetOutputFormat(sectionName, controlName, formulaText, oldOutputFormat, null, false);
        }

        /// <summary>
        /// After the formula update, records a format type name on each control whose output format
        /// the mapper recognizes; a null result leaves the control's type as it was.
        /// </summary>
        private void LayoutUpdate_2014_1_0_25()
        {
            UpdateFormulas(ReportFormulaUpdater.LayoutUpdate_2014_1_0_25);
            ForeachTextBox(delegate (TextBox textBox)
            {
                string outputFormatType = OutputFormatManager_2014_1_0_25.GetOutputFormatType(textBox.OutputFormat);
                if (outputFormatType != null)
                {
                    _customLayout.GetReportControl(textBox).OutputFormatType = outputFormatType;
                }
            });
        }

        /// <summary>
        /// Replaces literal dollar text with the firm currency symbol formula and turns off decimal
        /// alignment where it is not valid.
        /// </summary>
        private void LayoutUpdate_2014_1_0_26()
        {
            ReplaceFormulasUtility replaceFormulasUtility = new ReplaceFormulasUtility();
            // The underscored variant is listed as its own exact text, since exact matching would
            // not catch it through the bare "$" entry.
            replaceFormulasUtility.AddToListTextBoxExactly("$______________", "[Firm currency symbol(Firm)]______________");
            replaceFormulasUtility.AddToListTextBoxExactly("$", "[Firm currency symbol(Firm)]");
            replaceFormulasUtility.AbbreviateTextUpdater = this;

            ForeachControl((ReportControl csControl, object parameter) =>
            {
                replaceFormulasUtility.ForeachControlExactly(csControl, parameter);
                // Only text boxes that have AlignDecimals on and fail the check are changed;
                // others keep their setting.
                if (csControl.ControlType == ReportControlType.TextBox && csControl.AlignDecimals && !LayoutUpdate_2014_1_0_26_ValidateAlignDecimals((TextBox)csControl.Control, csControl))
                {
                    csControl.AlignDecimals = false;
                }
            }, null);
        }

        /// <summary>
        /// Decimal alignment is valid only for a right-aligned box whose format type is set and
        /// ends with ")".
        /// </summary>
        private static bool LayoutUpdate_2014_1_0_26_ValidateAlignDecimals(TextBox arTextBox, ReportControl csControl)
        {
            return arTextBox.Alignment == TextAlignment.Right && csControl.OutputFormatType != null && StringOrdinal.EndsWith(csControl.OutputFormatType, ")");
        }

        /// <summary>
        /// For Period Reconciliation only, turns on decimal alignment for columns whose right edge
        /// is shared by both currency and non-currency numeric boxes.
        /// </summary>
        private void LayoutUpdate_2014_1_0_27()
        {
            if (!_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.PeriodReconciliationGuid))
            {
                return;
            }

            // Excludes six aging amount boxes, each identified by name plus exact formula tag;
            // string.Equals(object) returns false for a null or non-string Tag.
            Func<ReportControl, bool> skipAlignDecimals = delegate (ReportControl csControl)
            {
                if (csControl.Name == "GroupFooter2_Aging_ARAmt2" && "[AR Aging(Key(Client), Detail Line Period Start(1, -1), Detail Line Period End(1, -1), Detail Line Date To(1))]".Equals(csControl.Control.Tag))
                {
                    return true;
                }

                if (csControl.Name == "GroupFooter2_Aging_ARAmt5" && "[AR Aging(Key(Client), Minimum Date, Detail Line Date To(1))]".Equals(csControl.Control.Tag))
                {
                    return true;
                }

                if (csControl.Name == "GroupFooter1_Aging_ARAmt2" && "[AR Aging(Key(Client), Detail Line Period Start(1, -1), Detail Line Period End(1, -1), Detail Line Date To(1))]".Equals(csControl.Control.Tag))
                {
                    return true;
                }

                if (csControl.Name == "GroupFooter1_Aging_ARAmt5" && "[AR Aging(Key(Client), Minimum Date, Detail Line Date To(1))]".Equals(csControl.Control.Tag))
                {
                    return true;
                }

                if (csControl.Name == "ReportFooter_Aging_ARAmt2" && "[AR Aging(Key(Client), Detail Line Period Start(1, -1), Detail Line Period End(1, -1), Detail Line Date To(1))]".Equals(csControl.Control.Tag))
                {
                    return true;
                }

                if (csControl.Name == "ReportFooter_Aging_ARAmt5" && "[AR Aging(Key(Client), Minimum Date, Detail Line Date To(1))]".Equals(csControl.Control.Tag))
                {
                    return true;
                }

                return false;
            };
            // Keyed by each control's right edge; Item1 holds currency-formatted controls and
            // Item2 all other qualifying controls at that edge.
            Dictionary<float, Tuple<List<ReportControl>, List<ReportControl>>> rightPositionToNumericOutputControls = new Dictionary<float, Tuple<List<ReportControl>, List<ReportControl>>>();
            ForeachControl((ReportControl csControl, object parameter) =>
            {
                if (csControl.ControlType == ReportControlType.TextBox && !skipAlignDecimals(csControl) && csControl.ValidateAlignDecimals((TextBox)csControl.Control))
                {
                    // Example: Left 5.0 and Width 1.0 give key 6.0; keys are compared as exact
                    // floats, so edges must match exactly to share a column.
                    float key = csControl.Control.Left + csControl.Control.Width;
                    if (!rightPositionToNumericOutputControls.TryGetValue(key, out Tuple<List<ReportControl>, List<ReportControl>> value))
                    {
                        value = Tuple.Create(new List<ReportControl>(), new List<ReportControl>());
                        rightPositionToNumericOutputControls.Add(key, value);
                    }

                    if (OutputFormatManager.IsCurrencyFormatType(csControl.OutputFormatType))
                    {
                        value.Item1.Add(csControl);
                    }
                    else
                    {
                        value.Item2.Add(csControl);
                    }
                }
            }, null);
            foreach (KeyValuePair<float, Tuple<List<ReportControl>, List<ReportControl>>> entry in rightPositionToNumericOutputControls)
            {
                Tuple<List<ReportControl>, List<ReportControl>> controlGroups = entry.Value;
                // Only a column mixing currency and non-currency controls is changed; a column
                // with only one kind keeps its existing settings.
                if (controlGroups.Item1.Count > 0 && controlGroups.Item2.Count > 0)
                {
                    foreach (ReportControl reportControl in controlGroups.Item1.Concat(controlGroups.Item2))
                    {
                        if (!reportControl.AlignDecimals)
                        {
                            reportControl.AlignDecimals = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites format type names that end in ")" for every text box.
        /// </summary>
        private void LayoutUpdate_2014_1_0_27_1()
        {
            ForeachControl((ReportControl csControl, object parameter) =>
            {
                if (csControl.ControlType == ReportControlType.TextBox && csControl.OutputFormatType != null && StringOrdinal.EndsWith(csControl.OutputFormatType, ")"))
                {
                    // Replace acts on every occurrence, not only the end; e.g. a type ending ",)"
                    // ends ",p" afterwards, while one ending in another character before ")" keeps
                    // that ending.
                    csControl.OutputFormatType = csControl.OutputFormatType.Replace("x)", "xp").Replace(",)", ",p");
                }
            }, null);
        }

        /// <summary>
        /// The Project Tracking header swap happens before the shared text resources are applied,
        /// which run for every layout.
        /// </summary>
        private void LayoutUpdate_2014_1_0_27_2()
        {
            if (_customLayout.LicenseReportDefinitionGuidValue.Equals(ReportDefinition.ProjectTrackingGuid))
            {
                ReplaceTextResource("PageHeader", "PageHeader_Extensions", "Header_Extension_Phone_Short", "Header_Extension_Project_Short", 0.25f, 8f, null);
            }

            StringExternalizerUtility.ApplyTextResources(this, StringExternalizerUtility.LayoutUpdate_2014_1_0_27_2);
        }

        #endregion

        #region private properties

        /// <summary>
        /// True only when the running executable's path ends with one fixed designer path, compared
        /// ordinally and so case-sensitively.
        /// </summary>
        private static bool IsInternalReportDesignerApplication
        {
            get { return StringOrdinal.EndsWith(System.Windows.Forms.Application.ExecutablePath, @"\PracticeCS\DEV\AllProjectOutputs\bin\Debug\TelveTro.Practice.Reports.DesignInternal.EXE"); }
        }

        #endregion
    }
}
