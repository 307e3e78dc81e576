/*
 * Builds the report designer's field-selection tree for report-wide variables, client period
 * history, WIP produced, AR activity and aging, and contact address, email and phone fields. Each
 * method receives a parent tree node, creates child table nodes through AddChildTableNode, and
 * fills them with leaf nodes through the AddStringVariableNode, AddStringFormulaNode,
 * AddDateVariableNode, AddDecimalVariableNode and AddDecimalFormulaNode helpers. Formula arguments
 * are built as text that still holds a literal {0}, sometimes wrapped as Key({0}), and these
 * methods never fill it themselves. The report section reads its counts and options from
 * _customLayout and stops early for sub-reports. The LedgerEntryTypes property builds its
 * code-to-caption dictionary once, caches it in _ledgerEntryTypes, and both AddActivityByTypeNodes
 * overloads read it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources.Reports;
using JetBrains.Annotations;
using VariablesResources = TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.Practice.Reports.Design
{
    public partial class DesignerFieldSelectionTree : DesignerDragDropTreePanel, ITranslator
    {
        #region Methods

        #region General Report

        /// <summary>
        ///     Adds the report nodes.
        /// </summary>
        /// <param name="tableNode">The table node.</param>
        private void AddReportNodes(Infragistics.Win.UltraWinTree.UltraTreeNode tableNode)
        {
            #region Fields

            // The UI culture is used later for the localized staff stamp caption and for
            // translating each custom option caption.
            CultureInfo culture = Formatter.CurrentUICulture;

            // The glossary supplies the practice's own word for Staff and is also passed into the
            // custom option caption translation.
            GlossaryTerms terms = GlossaryTerms.Instance;

            #endregion


            // Both record count formulas are produced by GetRecordCountFormula from the current
            // layout, one for each aggregate name, before any node is added.
            string countFormula         = GetRecordCountFormula("Count"         , _customLayout);
            string distinctCountFormula = GetRecordCountFormula("Distinct Count", _customLayout);


            // Page count is a plain variable with no header and index 0. Page number is a formula
            // node whose formula is the literal text "Page [Page Number]". The two record counts
            // use the formulas computed above.
            AddStringVariableNode(tableNode, VariablesResources.VariableCaptions.Count_PageCount     , "Page Count"          , string.Empty, 0);
            AddStringFormulaNode (tableNode, VariablesResources.VariableCaptions.Count_PageNumber    , "Page Number"         , "Page [Page Number]");
            AddStringFormulaNode (tableNode, VariablesResources.VariableCaptions.Count_Count         , "Record Count"        , countFormula);
            AddStringFormulaNode (tableNode, VariablesResources.VariableCaptions.Count_DistinctCount , "Record Distinct Count", distinctCountFormula);

            string staffParameter;
            // The singular glossary term for Staff is substituted into the localized format
            // caption, so the stamp's caption follows whatever term the glossary returns.
            staffParameter = terms.GetGlossaryTerm(CustomTerm.Staff).Singular;

            string format;
            format = VariablesResources.VariableCaptions.LoggedInStaff_Format_StaffDateTimeStamp(culture);
            AddStringVariableNode(tableNode, StringFormatter.Format(format, staffParameter), "Staff Date Time Stamp", string.Empty, 0);

            #region report date nodes

            // ReportDate Properties
            Infragistics.Win.UltraWinTree.UltraTreeNode dateNode;
            // The report date branch is built before the sub-report check, so sub-reports still
            // get date nodes, just no group, selection or layout nodes.
            dateNode = AddChildTableNode(tableNode, DesignStrings.FieldTree_ReportDate, TableName_ReportDate, null);

            int detailLineCount = _customLayout.DetailLineCountResolved;
            bool isDetailLineBasedOnReportColumns = _customLayout.IsDetailLineBasedOnReportColumns;

            AddDetailLineDateRangeNodes(1, detailLineCount, dateNode, isDetailLineBasedOnReportColumns);
            AddDetailLineDateRangeNodes(2, detailLineCount, dateNode, isDetailLineBasedOnReportColumns);

            // The overall report date variable is added after the detail line dates, with no
            // header and index 0.
            AddDateVariableNode(dateNode, VariablesResources.VariableCaptions.ReportOptionDate_ReportDate             , TableName_ReportOptionSelectionReportDate , string.Empty, 0);

            #endregion

            #region report option nodes

            // If it is a report's sub it does not have Option's nor Layout's
            if (_customLayout.IsReportSubReport()) return;

            // The options object drives every remaining section: GroupByCount sizes the group
            // loops, FilterBase switches the filter nodes on or off, DetailLineBasedOn gates extra
            // detail line fields, and CustomReportOptions supplies extra layout formulas.
            ReportOptions options = _customLayout.Options;

            #region Group nodes

            Infragistics.Win.UltraWinTree.UltraTreeNode groupNode;
            groupNode = AddChildTableNode(tableNode, DesignStrings.FieldTree_ReportGroup, TableName_ReportGroup, null);

            // Detail group ID and description carry no number, unlike the numbered group levels
            // added by the loop below.
            AddStringVariableNode(groupNode, VariablesResources.VariableCaptions.GroupingString_DetailGroupID         , "Detail Group ID"         , string.Empty, 0);
            AddStringVariableNode(groupNode, VariablesResources.VariableCaptions.GroupingString_DetailGroupDescription , "Detail Group Description" , string.Empty, 0);

            // One ID/description pair is added per group level, and a GroupByCount of 0 or less
            // adds none. For example, a count of 3 adds headers "(1)", "(2)" and "(3)" with
            // indexes 1 to 3.
            for (int i = 1; i <= options.GroupByCount; i++)
            {
                string header;
                // Formatting with the invariant culture keeps the number's text the same whatever
                // the user's culture is.
                header = InvariantCulture.Format("({0})", i);

                AddStringVariableNode(groupNode, VariablesResources.VariableCaptions.GroupingString_Format_GroupID        , "Group ID"        , header, i);
                AddStringVariableNode(groupNode, VariablesResources.VariableCaptions.GroupingString_Format_GroupDescription, "Group Description", header, i);
            }

            #endregion

            // ReportOptions Properties
            Infragistics.Win.UltraWinTree.UltraTreeNode reportOptionNode;
            // The report option node is the shared parent of both the Selection and the Layout
            // branches built below.
            reportOptionNode = AddChildTableNode(tableNode, DesignStrings.FieldTree_ReportOption, TableName_ReportOption, null);

            #region Selection nodes

            Infragistics.Win.UltraWinTree.UltraTreeNode selectionNode;
            selectionNode = AddChildTableNode(reportOptionNode, DesignStrings.FieldTree_ReportOptionSelection, TableName_ReportOptionSelection, null);

            Infragistics.Win.UltraWinTree.UltraTreeNode reportDate;
            reportDate = AddChildTableNode(selectionNode, DesignStrings.FieldTree_ReportOptionSelectionReportDate, TableName_ReportOptionSelectionReportDate, null);

            string reportDated;
            // The report date label is a formula node whose formula is the layout string resource
            // found by the key prefix "Header_ReportDate_". The option and header beside it are
            // plain variables.
            reportDated = ReportUtility.GetLayoutStringResource("Header_ReportDate_");

            AddStringFormulaNode(reportDate, VariablesResources.VariableCaptions.ReportOptionString_DetailLineLabel    , "Report Date Label"   , reportDated);
            AddStringVariableNode(reportDate, VariablesResources.VariableCaptions.ReportOptionString_ReportDateOption   , "Report Date Option"  , string.Empty, 0);
            AddStringVariableNode(reportDate, VariablesResources.VariableCaptions.ReportOptionString_ReportDateHeader   , "Report Date Header"  , string.Empty, 0);

            // Detail line selection uses the same line count gate as the date range nodes, so both
            // branches always show the same detail lines.
            AddDetailLineSelectionNodes(1, detailLineCount, selectionNode, options);
            AddDetailLineSelectionNodes(2, detailLineCount, selectionNode, options);

            // For each filter
            for (int i = 1; i <= (options.FilterBase == 0 ? 0 : 6); i++)
            {
                // The loop bound is 0 when FilterBase is 0, so no filter nodes appear. For any
                // other value exactly six filters, numbered 1 to 6, are added. Here the number
                // goes into the header text while the variable index stays 0, which differs from
                // the group nodes above.
                string header;
                header = InvariantCulture.Format("({0})", i);

                // The filter nodes
                Infragistics.Win.UltraWinTree.UltraTreeNode reportFilter;
                // Each filter gets its own child table node, whose alias is the filter number i.
                reportFilter = AddChildTableNode(selectionNode, DesignStrings.FieldTree_ReportOptionSelectionFilter, TableName_ReportOptionSelectionFilter, i);

                AddStringVariableNode(reportFilter, VariablesResources.VariableCaptions.ReportOptionString_FilterOptionSelection, "Filter Option Selection" , header, 0);
                AddStringVariableNode(reportFilter, VariablesResources.VariableCaptions.ReportOptionString_FilterOptionMethod   , "Filter Option Method"   , header, 0);
                AddStringVariableNode(reportFilter, VariablesResources.VariableCaptions.ReportOptionString_FilterOptionRange    , "Filter Option Range"    , header, 0);
            }

            #endregion

            #region Layout nodes

            Infragistics.Win.UltraWinTree.UltraTreeNode layoutNode;
            // Layout nodes hang under the report option node, as siblings of the selection branch.
            layoutNode = AddChildTableNode(reportOptionNode, DesignStrings.FieldTree_ReportOptionLayout, TableName_ReportOptionLayout, null);

            // The same GroupByCount that sized the Group branch sizes the group-by layout nodes,
            // so each group level has both a Group entry and a Group By entry.
            for (int i = 1; i <= options.GroupByCount; i++)
            {
                string header;
                header = InvariantCulture.Format("({0})", i);

                // The group by nodes
                Infragistics.Win.UltraWinTree.UltraTreeNode groupBy;
                // Each group level gets its own child table node, whose alias is the loop number
                // i. Its five variables carry the header text and index 0.
                groupBy = AddChildTableNode(layoutNode, DesignStrings.FieldTree_ReportOptionLayoutGroupBy, TableName_ReportOptionLayoutGroupBy, i);

                AddStringVariableNode(groupBy, VariablesResources.VariableCaptions.ReportOptionString_GroupBySelection     , "Group By Selection"      , header, 0);
                AddStringVariableNode(groupBy, VariablesResources.VariableCaptions.ReportOptionString_GroupByText          , "Group By Text"           , header, 0);
                AddStringVariableNode(groupBy, VariablesResources.VariableCaptions.ReportOptionString_GroupBySortOn        , "Group By Sort On"        , header, 0);
                AddStringVariableNode(groupBy, VariablesResources.VariableCaptions.ReportOptionString_GroupByDirection      , "Group By Direction"      , header, 0);
                AddStringVariableNode(groupBy, VariablesResources.VariableCaptions.ReportOptionString_GroupByPageBreaks     , "Group By Page Breaks"    , header, 0);
            }

            // The detail by node
            Infragistics.Win.UltraWinTree.UltraTreeNode detailBy;
            // There is a single detail-by node with no number. Its four variables use an empty
            // header and index 0.
            detailBy = AddChildTableNode(layoutNode, DesignStrings.FieldTree_ReportOptionLayoutDetailBy, TableName_ReportOptionLayoutDetailBy, null);

            AddStringVariableNode(detailBy, VariablesResources.VariableCaptions.ReportOptionString_DetailBySelection       , "Detail By Selection"     , string.Empty, 0);
            AddStringVariableNode(detailBy, VariablesResources.VariableCaptions.ReportOptionString_DetailByText            , "Detail By Text"          , string.Empty, 0);
            AddStringVariableNode(detailBy, VariablesResources.VariableCaptions.ReportOptionString_DetailBySortOn          , "Detail By Sort On"       , string.Empty, 0);
            AddStringVariableNode(detailBy, VariablesResources.VariableCaptions.ReportOptionString_DetailByDirection        , "Detail By Direction"     , string.Empty, 0);

            // Custom options are added directly under the layout node as formula nodes whose name
            // is the option name and whose formula is the option's own formula.
            foreach (CustomReportOption customOption in options.CustomReportOptions)
            {
                // Only the option named exactly "PrintCoverSheet" is left out. The comparison is
                // ordinal and case-sensitive, so any other spelling is still added.
                if (customOption.OptionName == "PrintCoverSheet") continue;

                string captionTranslated;
                // Each caption is translated with the same glossary and culture used earlier in
                // this method.
                captionTranslated = customOption.GetTranslatedCaption(terms, culture);

                AddStringFormulaNode(layoutNode, captionTranslated, customOption.OptionName, customOption.OptionFormula);
            }

            #endregion

            #endregion
        }

        /// <summary>
        ///     Adds the detail line date range nodes.
        /// </summary>
        /// <param name="lineNum">The line num.</param>
        /// <param name="detailLineCount">The detail line count.</param>
        /// <param name="dateNode">The date node.</param>
        /// <param name="isDetailLineBasedOnReportColumns">If set to <c>true</c> [is detail line based on report columns].</param>
        private static void AddDetailLineDateRangeNodes(
            int                                 lineNum,
            int                                 detailLineCount,
            Infragistics.Win.UltraWinTree.UltraTreeNode dateNode,
            bool                                isDetailLineBasedOnReportColumns   )
        {
            // Nothing is added when lineNum is greater than detailLineCount. This is the only
            // gate, so callers decide which line numbers are tried.
            if (lineNum <= detailLineCount)
            {
                string header;
                // For lineNum 2 the header is "(2)". The same number is also passed as the
                // variable index.
                header = InvariantCulture.Format("({0})", lineNum);

                // The from/to pair is always added for a line that passes the gate. The
                // column-based pair below is added only when the layout bases detail lines on
                // report columns.
                AddDateVariableNode(dateNode, VariablesResources.VariableCaptions.ReportOptionDate_Format_DetailLineDateFrom, "Detail Line Date From", header, lineNum);
                AddDateVariableNode(dateNode, VariablesResources.VariableCaptions.ReportOptionDate_Format_DetailLineDateTo  , "Detail Line Date To"  , header, lineNum);

                // If there are customer defined columns
                if (isDetailLineBasedOnReportColumns)
                {
                    // get the column from date and to date
                    header = InvariantCulture.Format("({0}, 1)", lineNum);

                    // For column-based lines the header becomes "(n, 1)", where the second
                    // argument is always 1. For example, lineNum 2 gives "(2, 1)", and the index
                    // stays lineNum.
                    AddDateVariableNode(dateNode, VariablesResources.VariableCaptions.ReportOptionDate_Format_DetailLineColumnDateFrom, "Detail Line Column Date From", header, lineNum);
                    AddDateVariableNode(dateNode, VariablesResources.VariableCaptions.ReportOptionDate_Format_DetailLineColumnDateTo  , "Detail Line Column Date To"  , header, lineNum);
                }
            }
        }

        /// <summary>
        ///     Adds the detail line selection nodes.
        /// </summary>
        /// <param name="lineNum">The line num.</param>
        /// <param name="detailLineCount">The detail line count.</param>
        /// <param name="selectionNode">The selection node.</param>
        /// <param name="reportOptions">The report options.</param>
        private static void AddDetailLineSelectionNodes(
            int                                 lineNum,
            int                                 detailLineCount,
            Infragistics.Win.UltraWinTree.UltraTreeNode selectionNode,
            ReportOptions                       reportOptions)
        {
            // This uses the same gate as AddDetailLineDateRangeNodes, so a line number above the
            // count adds nothing.
            if (lineNum <= detailLineCount)
            {
                string header;
                header = InvariantCulture.Format("({0})", lineNum);

                // The detail line nodes
                Infragistics.Win.UltraWinTree.UltraTreeNode reportLine;
                // The detail line child table node takes lineNum as its alias. Its variables carry
                // the "(n)" header text but an index of 0.
                reportLine = AddChildTableNode(selectionNode, DesignStrings.FieldTree_ReportOptionSelectionDetailLine, TableName_ReportOptionSelectionDetailLine, lineNum);

                AddStringVariableNode(reportLine, VariablesResources.VariableCaptions.ReportOptionString_DetailLineLabel, "Detail Line Label", header, 0);
                AddStringVariableNode(reportLine, VariablesResources.VariableCaptions.ReportOptionString_DetailLineOption, "Detail Line Option", header, 0);
                AddStringVariableNode(reportLine, VariablesResources.VariableCaptions.ReportOptionString_DetailLineHeader, "Detail Line Header", header, 0);

                // The based-on option and header are added only when DetailLineBasedOn is a
                // non-empty string.
                if (reportOptions.DetailLineBasedOn.Length > 0)
                {
                    AddStringVariableNode(reportLine, VariablesResources.VariableCaptions.ReportOptionString_DetailLineBasedOnOption, "Detail Line Based On Option", header, 0);
                    AddStringVariableNode(reportLine, VariablesResources.VariableCaptions.ReportOptionString_DetailLineBasedOnHeader, "Detail Line Based On Header", header, 0);
                }
            }
        }

        #endregion

        #region Client 24-Period History

        /// <summary>
        ///     Adds the client24 period history nodes.
        /// </summary>
        /// <param name="tableNode">The table node.</param>
        /// <param name="periodHistoryNode">The period history node.</param>
        /// <param name="activityTableText">The activity table text.</param>
        /// <param name="activityTableName">Name of the activity table.</param>
        /// <param name="activityFormula">The activity formula.</param>
        /// <param name="lastParam">The last parameter.</param>
        private void AddClient24PeriodHistoryNodes(
            Infragistics.Win.UltraWinTree.UltraTreeNode tableNode,
            Infragistics.Win.UltraWinTree.UltraTreeNode periodHistoryNode,
            string              activityTableText,
            string              activityTableName,
            string              activityFormula,
            string              lastParam           )
        {
            bool reportDateIsLayoutDate = !_customLayout.UseReportDateForActivityFormulas();
            // The offsets define four windows. First period runs from the start of offset 0 to
            // toDate. First subtotal runs from the start of offset -11 to toDate, which is twelve
            // offsets. Inner period runs from the start to the end of offset -12. Last subtotal
            // runs from the start of offset -23 to the end of offset -12, which is again twelve
            // offsets.
            string baseDate   = reportDateIsLayoutDate ? "Detail Line Period Start(1, 0)"   : "Report Date Period Start(0)";
            string toDate     = reportDateIsLayoutDate ? "Detail Line Date To(1)"           : TableName_ReportOptionSelectionReportDate;
            string lowerDate  = reportDateIsLayoutDate ? "Detail Line Period Start(1, -11)" : "Report Date Period Start(-11)";
            string lowerTo    = reportDateIsLayoutDate ? "Detail Line Period Start(1, -12)" : "Report Date Period Start(-12)";
            string upperTo    = reportDateIsLayoutDate ? "Detail Line Period End(1, -12)"   : "Report Date Period End(-12)";
            string upperLower = reportDateIsLayoutDate ? "Detail Line Period Start(1, -23)" : "Report Date Period Start(-23)";

            // The format text itself is chosen by lastParam. If lastParam is empty, "{0}"
            // formatted with "{0}" gives "{0}". Otherwise "Key({{0}})" gives "Key({0})" and the
            // argument is not used. Either way a literal {0} survives into the result.
            string keyValueFormat = InvariantCulture.Format(string.IsNullOrEmpty(lastParam) ? "{0}" : "Key({{0}})", "{0}");
            string periodValueFormat;
            string subtotalValueFormat;
            string periodsValueFormat;
            string subtotalsValueFormat;

            // The key text is passed as an argument rather than as format text, so its {0} is kept
            // literally. lastParam is joined straight after the third value and must bring its own
            // separator. With the layout date and lastParam ", X", this gives "(Key({0}), Detail
            // Line Period Start(1, 0), Detail Line Date To(1), X)".
            periodValueFormat    = StringFormatter.Format("({0}, {1}, {2}{3})", keyValueFormat, baseDate  , toDate, lastParam);
            subtotalValueFormat  = StringFormatter.Format("({0}, {1}, {2}{3})", keyValueFormat, lowerDate, toDate, lastParam);
            periodsValueFormat   = StringFormatter.Format("({0}, {1}, {2}{3})", keyValueFormat, lowerTo  , upperTo, lastParam);
            subtotalsValueFormat = StringFormatter.Format("({0}, {1}, {2}{3})", keyValueFormat, upperLower, upperTo, lastParam);

            // Client's AR Activity
            Infragistics.Win.UltraWinTree.UltraTreeNode periodsNode;
            // A child table node for the activity is created under the period history node. The
            // four decimal formula nodes all use activityFormula, with different argument text,
            // and receive tableNode as their last argument.
            periodsNode = AddChildTableNode(periodHistoryNode, activityTableText, activityTableName, null);

            AddDecimalFormulaNode(periodsNode, VariablesResources.VariableCaptions.Client_Activity_FirstPeriod  , "First Period"  , activityFormula, periodValueFormat    , tableNode);
            AddDecimalFormulaNode(periodsNode, VariablesResources.VariableCaptions.Client_Activity_FirstSubtotal, "First Subtotal", activityFormula, subtotalValueFormat  , tableNode);
            AddDecimalFormulaNode(periodsNode, VariablesResources.VariableCaptions.Client_Activity_InnerPeriod   , "Inner Period" , activityFormula, periodsValueFormat   , tableNode);
            AddDecimalFormulaNode(periodsNode, VariablesResources.VariableCaptions.Client_Activity_LastSubtotal  , "Last Subtotal", activityFormula, subtotalsValueFormat , tableNode);
        }

        /// <summary>
        ///     Adds the client WIP produced nodes.
        /// </summary>
        /// <param name="tableNode">The table node.</param>
        /// <param name="wipProducedNode">The wip produced node.</param>
        /// <param name="row_fromDate_toDate">The row_from date_to date.</param>
        /// <param name="isUnits">if set to <c>true</c> [is units].</param>
        private static void AddClientWipProducedNodes(
            Infragistics.Win.UltraWinTree.UltraTreeNode tableNode,
            Infragistics.Win.UltraWinTree.UltraTreeNode wipProducedNode,
            string              row_fromDate_toDate,
            bool                isUnits = false)
        {
            // Client's WIP Produced
            string temp;
            // With isUnits set, " Units" (including its leading space) is put in front of the
            // caller's row/date text. For example, "(a, b)" becomes " Units(a, b)". Otherwise the
            // text is unchanged.
            temp = isUnits ? " Units" : string.Empty;

            row_fromDate_toDate = temp + row_fromDate_toDate;

            // All nine WIP produced variables share the same argument text, the same tableNode and
            // a false flag. Only the field name differs between them.
            AddDecimalVariableNode(wipProducedNode, "WIP_Produced_Administrative"            , row_fromDate_toDate, tableNode, false);
            AddDecimalVariableNode(wipProducedNode, "WIP_Produced_Administrative_Expense"    , row_fromDate_toDate, tableNode, false);
            AddDecimalVariableNode(wipProducedNode, "WIP_Produced_Administrative_Time"       , row_fromDate_toDate, tableNode, false);
            AddDecimalVariableNode(wipProducedNode, "WIP_Produced"                           , row_fromDate_toDate, tableNode, false);
            AddDecimalVariableNode(wipProducedNode, "WIP_Produced_Expense"                   , row_fromDate_toDate, tableNode, false);
            AddDecimalVariableNode(wipProducedNode, "WIP_Produced_Time"                      , row_fromDate_toDate, tableNode, false);
            AddDecimalVariableNode(wipProducedNode, "WIP_Produced_Nonbillable"               , row_fromDate_toDate, tableNode, false);
            AddDecimalVariableNode(wipProducedNode, "WIP_Produced_Nonbillable_Expense"       , row_fromDate_toDate, tableNode, false);
            AddDecimalVariableNode(wipProducedNode, "WIP_Produced_Nonbillable_Time"          , row_fromDate_toDate, tableNode, false);
        }

        #endregion

        #region Client AR Activity

        /// <summary>
        /// The dictionary is built on the first get and returned from _ledgerEntryTypes afterwards.
        /// Keys are codes and values are display captions. Because Dictionary.Add throws on a
        /// duplicate key, no enum-derived code may equal another one or any of the five combined
        /// codes added at the end.
        /// </summary>
        private Dictionary<string, string> LedgerEntryTypes
        {
            get
            {
                if (_ledgerEntryTypes == null)
                {
                    _ledgerEntryTypes = new Dictionary<string, string>();

                    // Distinct drops enum members that share a numeric value. Without it, aliased
                    // members would produce the same code twice and make Add throw.
                    foreach (LedgerEntryType type in Enum.GetValues(typeof(LedgerEntryType)).Cast<LedgerEntryType>().Distinct())
                    {
                        string display;
                        // The caption comes from the LedgerEntryType member, but the code is the
                        // name of the LedgerEntryTypeId member with the same numeric value. If
                        // that value has no named LedgerEntryTypeId member, ToString returns the
                        // number as text.
                        display = EnumCache.GetTranslatedEnumDescription(type);

                        LedgerEntryTypeId d;
                        d = (LedgerEntryTypeId)type;

                        string code;
                        code = d.ToString();

                        _ledgerEntryTypes.Add(code, display);
                    }

                    CultureInfo culture;
                    culture = Formatter.CurrentUICulture;

                    // The five combined codes are added after every single entry type. Their
                    // captions are localized with the current UI culture.
                    _ledgerEntryTypes.Add("ADJ" , VariablesResources.VariableCaptions.Client_Activity_AllAdjustments(culture));
                    _ledgerEntryTypes.Add("COLL", VariablesResources.VariableCaptions.Client_Activity_AllCollections(culture));
                    _ledgerEntryTypes.Add("CREDIT", VariablesResources.VariableCaptions.Client_Activity_AllCredits(culture));
                    _ledgerEntryTypes.Add("DEBIT", VariablesResources.VariableCaptions.Client_Activity_AllDebits(culture));
                    _ledgerEntryTypes.Add("REC" , VariablesResources.VariableCaptions.Client_Activity_AllReceipts(culture));
                }

                // Every later read returns this same instance, so anything that changes it changes
                // what both activity methods see.
                return _ledgerEntryTypes;
            }
        }

        /// <summary>
        ///     Adds the AR activity by type nodes.
        /// </summary>
        /// <param name="tableNode">The table node.</param>
        /// <param name="arActivityNode">The ar activity node.</param>
        /// <param name="activityLowerDate">The activity lower date.</param>
        /// <param name="activityUpperDate">The activity upper date.</param>
        private void AddActivityByTypeNodes(
            Infragistics.Win.UltraWinTree.UltraTreeNode tableNode,
            Infragistics.Win.UltraWinTree.UltraTreeNode arActivityNode,
            string              activityLowerDate,
            string              activityUpperDate   )
        {
            // Each dictionary entry becomes one decimal formula node under arActivityNode, whose
            // name is the code and whose caption is the display text.
            foreach (KeyValuePair<string, string> entryType in LedgerEntryTypes)
            {
                string activityFunction;
                string levelAndRevenueCode;

                // The code chooses both the activity function and an optional trailing code
                // argument. For example, an ordinary code "XYZ" uses "AR Activity" with ", XYZ".
                // ADJ, CREDIT and DEBIT use their own functions and pass no code.
                switch (entryType.Key)
                {
                    #region combined type codes

                    case "ADJ" :
                        activityFunction =
                            "AR Activity Adjustments";

                        levelAndRevenueCode = string.Empty;
                        break;

                    #endregion

                    // Collections and receipts share the negated function. They still pass their
                    // own code, so the function can tell them apart.
                    case "COLL" :
                    case "REC" :
                        activityFunction =
                            "AR Activity Negated";

                        levelAndRevenueCode = ", " + entryType.Key;
                        break;

                    #region combined type codes

                    case "CREDIT":
                        activityFunction =
                            "AR Activity Credits";

                        levelAndRevenueCode = string.Empty;
                        break;

                    #endregion

                    #region combined type codes

                    case "DEBIT":
                        activityFunction =
                            "AR Activity Debits";

                        levelAndRevenueCode = string.Empty;
                        break;

                    #endregion

                    default:
                        activityFunction =
                            "AR Activity";

                        levelAndRevenueCode = ", " + entryType.Key;
                        break;
                }

				string parms;
				// The doubled braces keep a literal {0} for the key. For example, lower "A", upper
				// "B" and code REC give "(Key({0}), A, B, REC)". The code argument brings its own
				// leading comma, so an empty one leaves no trailing separator.
				parms = StringFormatter.Format("(Key({{0}}), {0}, {1}{2})", activityLowerDate, activityUpperDate, levelAndRevenueCode);

				// The caption is the dictionary value, the node name is the code, and tableNode is
				// passed through to the formula node.
				AddDecimalFormulaNode(arActivityNode, entryType.Value, entryType.Key, activityFunction, parms, tableNode);
            }
        }

        /// <summary>
        ///     Adds the AR activity by type nodes.
        /// </summary>
        /// <param name="tableNode">The table node.</param>
        /// <param name="activityNode">The ar activity node.</param>
        /// <param name="activityFormula">The client ar activity</param>
        private void AddActivityByTypeNodes (
            Infragistics.Win.UltraWinTree.UltraTreeNode tableNode,
            Infragistics.Win.UltraWinTree.UltraTreeNode activityNode,
                                                 string activityFormula)
        {
            // This overload uses one caller-supplied formula for every code and only changes its
            // sign. Unlike the other overload, CREDIT is negated here too, and every code,
            // including the combined ones, is passed as an argument.
            foreach (KeyValuePair<string, string> entryType in LedgerEntryTypes)
            {
                string actFormula = activityFormula;
                // The argument text keeps a literal {0} in front of the code. For example, the
                // code ADJ gives "({0}, ADJ)".
                string parms = StringFormatter.Format("({{0}}, {0})", entryType.Key);

                switch (entryType.Key)
                {
                case "COLL":
                case "CREDIT":
                case "REC":
                    // For COLL, CREDIT and REC the formula is negated by text prefixing. For
                    // example, "F" becomes "-1 * F". All other codes keep the formula as given.
                    actFormula = "-1 * " + actFormula;
                    break;
                }

                AddDecimalFormulaNode(activityNode, entryType.Value, entryType.Key, actFormula, parms, tableNode);
            }
        }
        #endregion

        #region Client AR Aging

        /// <summary>
        ///     Adds the aging by date nodes.
        /// </summary>
        /// <param name="tableNode">The table node.</param>
        /// <param name="agingNode">The aging node.</param>
        /// <param name="agingFormula">The aging formula.</param>
        /// <param name="agingBeginBalance">The aging begin balance.</param>
        /// <param name="agingEndBalance">The aging end balance.</param>
        /// <param name="agingFirstPeriod">The aging first period.</param>
        /// <param name="agingInnerPeriod">The aging inner period.</param>
        /// <param name="agingLastPeriod">The aging last period.</param>
        private static void AddAgingByDateNodes(
            Infragistics.Win.UltraWinTree.UltraTreeNode tableNode                                                ,
            Infragistics.Win.UltraWinTree.UltraTreeNode agingNode                                                ,
                                                 string              agingFormula                                    ,
           [CanBeNull]                                   string              agingBeginBalance                               ,
           [CanBeNull]                                   string              agingEndBalance                                 ,
                                                 string              agingFirstPeriod                                ,
                                                 string              agingInnerPeriod                                ,
                                                 string              agingLastPeriod                                 )
        {
			// The beginning and ending balance nodes are optional: a null argument skips that
			// node. An empty string is not null and still adds it.
			if (agingBeginBalance != null) AddDecimalFormulaNode(agingNode, VariablesResources.VariableCaptions.Client_Aging_BeginningBalance, "Beginning Balance", agingFormula, agingBeginBalance, tableNode);
			if (agingEndBalance   != null) AddDecimalFormulaNode(agingNode, VariablesResources.VariableCaptions.Client_Aging_EndingBalance   , "Ending Balance"   , agingFormula, agingEndBalance  , tableNode);

			// The three period nodes are always added and share agingFormula. Only their argument
			// text differs.
			AddDecimalFormulaNode(agingNode, VariablesResources.VariableCaptions.Client_Aging_FirstPeriod, "First Period", agingFormula, agingFirstPeriod, tableNode);
			AddDecimalFormulaNode(agingNode, VariablesResources.VariableCaptions.Client_Aging_InnerPeriod, "Inner Period", agingFormula, agingInnerPeriod, tableNode);
			AddDecimalFormulaNode(agingNode, VariablesResources.VariableCaptions.Client_Aging_LastPeriod, "Last Period", agingFormula, agingLastPeriod, tableNode);
        }

        #endregion

        #region Contact Address

        /// <summary>
        ///     Adds the contact address nodes.
        /// </summary>
        /// <param name="addressNode">The address node.</param>
        /// <param name="nodeText">The node text.</param>
        /// <param name="nodeAlias">The node alias.</param>
        /// <param name="typeParam">The type param.</param>
        /// <param name="keyNode">The key node.</param>
        private static void AddContactAddressNodes(
            Infragistics.Win.UltraWinTree.UltraTreeNode addressNode,
                                                 string              nodeText    ,
                                                 string              nodeAlias   ,
                                                 string              typeParam   ,
            Infragistics.Win.UltraWinTree.UltraTreeNode keyNode     )
        {
            Infragistics.Win.UltraWinTree.UltraTreeNode child;
            // All address fields go under a child table node named "Contact_Address" with the
            // caller's alias. Each field uses typeParam as its argument text and keyNode as its
            // key.
            child = AddChildTableNode(addressNode, nodeText, "Contact_Address", nodeAlias);

            // Most fields pass true for both flags. City_State_Zip is the only field here that
            // passes false for the first flag.
            AddStringVariableNode(child, "address_1"  , typeParam, keyNode, true, true);
            AddStringVariableNode(child, "address_2"  , typeParam, keyNode, true, true);

            // The third address line is offered only when ReportUtility.IsDigitaPracticeManagement
            // is true.
            if (ReportUtility.IsDigitaPracticeManagement)
            {
                AddStringVariableNode(child, "address_3", typeParam, keyNode, true, true);
            }

            AddStringVariableNode(child, "city"       , typeParam, keyNode, true, true);

            AddStringVariableNode(child, "City_State_Zip"    , typeParam, keyNode, false, true);

            AddStringVariableNode(child, "country"    , typeParam, keyNode, true, true);
            AddStringVariableNode(child, "county"     , typeParam, keyNode, true, true);

            AddStringVariableNode(child, "state_abbreviation", typeParam, keyNode, true, true);
            AddStringVariableNode(child, "postal_code"        , typeParam, keyNode, true, true);

            // A type description is added only for the mailing and primary entries. It matches the
            // exact argument text the table-level overload passes, so changing that text in one
            // place without the other silently drops this node. Per-type entries get no type
            // description.
            if (typeParam == "(Mailing Address({0}))")
            {
                AddStringVariableNode(child, "Type_description", "(Contact mailing  contact address type({0}))", keyNode, true, true);
            }
            else
            {
                if (typeParam == "(Primary Address({0}))")
                {
                    AddStringVariableNode(child, "Type_description", "(Contact primary  contact address type({0}))", keyNode, true, true);
                }
            }
        }

        /// <summary>
        ///     Adds the contact address nodes.
        /// </summary>
        /// <param name="tableNode">The table node.</param>
        private static void AddContactAddressNodes(Infragistics.Win.UltraWinTree.UltraTreeNode tableNode)
        {
            Infragistics.Win.UltraWinTree.UltraTreeNode addressNode;
            // All address variants share this one Contact Address node. The original table node is
            // still passed down as the key node for every field.
            addressNode = AddChildTableNode(tableNode, DesignStrings.FieldTree_ContactAddress, TableName_ContactAddress, null);

            // One child node is added per ContactAddressType value. The type is formatted into the
            // argument text, so a member named X gives "(Address Type({0}, X))", with {0} kept
            // literally.
            foreach (ContactAddressType type in Enum.GetValues(typeof(ContactAddressType)))
            {
                string typeNum;
                typeNum = InvariantCulture.Format("(Address Type({{0}}, {0}))", type);

                // The node text is the enum description and the alias is the member name, so two
                // members with the same description appear with identical text.
                AddContactAddressNodes(
                    addressNode,
                    EnumCache.GetEnumDescription(type),
                    type.ToString(),
                    typeNum,
                    tableNode);
            }

            // The mailing and primary variants are added after every per-type entry. They are the
            // only variants that receive a type description node.
            AddContactAddressNodes(addressNode, DesignStrings.FieldTree_ContactAddressMailing, "Mailing", "(Mailing Address({0}))", tableNode);
            AddContactAddressNodes(addressNode, DesignStrings.FieldTree_ContactAddressPrimary, "Primary", "(Primary Address({0}))", tableNode);
        }

        #endregion

        #region Contact Email

        /// <summary>
        ///     Adds the contact email nodes.
        /// </summary>
        /// <param name="emailNode">The email node.</param>
        /// <param name="nodeText">The node text.</param>
        /// <param name="nodeAlias">The node alias.</param>
        /// <param name="typeParam">The type param.</param>
        /// <param name="keyNode">The key node.</param>
        private static void AddContactEmailNodes(
            Infragistics.Win.UltraWinTree.UltraTreeNode emailNode,
                                                 string              nodeText,
                                                 string              nodeAlias,
                                                 string              typeParam,
            Infragistics.Win.UltraWinTree.UltraTreeNode keyNode)
        {
            Infragistics.Win.UltraWinTree.UltraTreeNode child;
            // Email fields go under a child table node named "Contact_Email" with the caller's
            // alias, using typeParam and keyNode the same way the address nodes do.
            child = AddChildTableNode(emailNode, nodeText, "Contact_Email", nodeAlias);

            AddStringVariableNode(child, "display_as", typeParam, keyNode, true, true);
            AddStringVariableNode(child, "email"     , typeParam, keyNode, true, true);

            // Only the primary email entry gets a type description. This depends on an exact match
            // with the argument text the table-level overload passes.
            if (typeParam == "(Primary Email({0}))")
            {
                AddStringVariableNode(child, "Type_description", "(Contact primary  contact email type({0}))", keyNode, true, true);
            }
        }

        /// <summary>
        ///     Adds the contact email nodes.
        /// </summary>
        /// <param name="tableNode">The table node.</param>
        private static void AddContactEmailNodes(Infragistics.Win.UltraWinTree.UltraTreeNode tableNode)
        {
            Infragistics.Win.UltraWinTree.UltraTreeNode emailNode;
            // One Contact Email node holds a child for each ContactEmailType value, followed by a
            // primary entry.
            emailNode = AddChildTableNode(tableNode, DesignStrings.FieldTree_ContactEmail, TableName_ContactEmail, null);

            foreach (ContactEmailType type in Enum.GetValues(typeof(ContactEmailType)))
            {
                string typeNum;
                // For an email type member named X, the argument text is "(Email Type({0}, X))",
                // with {0} kept literally.
                typeNum = InvariantCulture.Format("(Email Type({{0}}, {0}))", type);

                AddContactEmailNodes(
                    emailNode,
                    EnumCache.GetEnumDescription(type),
                    type.ToString(),
                    typeNum,
                    tableNode);
            }
            // The primary email variant is added last, with the alias "Primary".
            AddContactEmailNodes(emailNode, DesignStrings.FieldTree_ContactAddressPrimary, "Primary", "(Primary Email({0}))", tableNode);
        }

        #endregion

        #region Contact Phone

        /// <summary>
        ///     Adds the contact phone nodes.
        /// </summary>
        /// <param name="phoneNode">The phone node.</param>
        /// <param name="nodeText">The node text.</param>
        /// <param name="nodeAlias">The node alias.</param>
        /// <param name="typeParam">The type param.</param>
        /// <param name="keyNode">The key node.</param>
        private static void AddContactPhoneNodes(
            Infragistics.Win.UltraWinTree.UltraTreeNode phoneNode,
                                                 string              nodeText,
                                                 string              nodeAlias,
                                                 string              typeParam,
            Infragistics.Win.UltraWinTree.UltraTreeNode keyNode)
        {
            Infragistics.Win.UltraWinTree.UltraTreeNode child;
            // Phone fields go under a child table node named "Contact_Phone" with the caller's
            // alias. Extension and phone number pass true for both flags.
            child = AddChildTableNode(phoneNode, nodeText, "Contact_Phone", nodeAlias);

            AddStringVariableNode(child, "extension", typeParam, keyNode, true, true);
            AddStringVariableNode(child, "phone"    , typeParam, keyNode, true, true);

            // Primary phone entries also get a type description and a type number. The match is an
            // exact comparison with the primary phone argument text.
            if (typeParam == "(Primary Phone({0}))")
            {
                AddStringVariableNode(child, "Type_description"       , "(Contact primary  contact phone type({0}))", keyNode, true, true);
                // The type number node passes null as its argument text and false for both flags,
                // unlike every other contact field in this file.
                AddStringVariableNode(child, "Primary_Phone_Type_Number", null                                      , keyNode, false, false);
            }
        }

        #endregion

        #endregion
    }
}
