/*
 * Sets up a drill-down from a cell of a summary report to a destination listing report, and later
 * builds the print request for that destination. AddFormulas runs while the parent layout is being
 * prepared. It picks the destination report from the parent report's guid, records filter and
 * group translations, source data filters and predefined groups, and registers one grouping
 * formula per group level with the report engine. BuildDrillDown clones that setup, records the
 * parent report's guid, primary table and user options, and evaluates each grouping formula
 * against the engine's current data row. Reading ReportInformation on the clone then produces a
 * DataSet whose request options and filters narrow the destination report to the clicked group.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Reports.Custom;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Reports.PrintScreen;
using DataDynamics.ActiveReports;

namespace TelveTro.Practice.Reports.DrillDown
{
    /// <summary>
    /// Holds the setup that AddFormulas fills and that BuildDrillDown copies; the three parent
    /// fields at the end are set only on copies made by BuildDrillDown.
    /// </summary>
    internal class DrillDownToReport : DrillDownBase, IDrillDownToReport
    {
        /// <summary>
        /// Destination report definition row; when no row is found, DrillDownEnabled is false and
        /// BuildDrillDown returns null.
        /// </summary>
        DataRow _reportDefinition;
        /// <summary>
        /// Column number taken from a staff capacity cell; stays 0 otherwise, and
        /// PrepareReportForDrillDown uses that column's date range only when it is greater than 0.
        /// </summary>
        int _detailLineColumnNumber;
        /// <summary>
        /// Chooses whether the parent's DetailLine2 or DetailLine1 supplies the destination's
        /// dates.
        /// </summary>
        bool _isDrillDownForDetailLine2;
        /// <summary>
        /// When true, the destination's from date becomes the minimum date and the page header date
        /// is hidden; this wins over a column number.
        /// </summary>
        bool _useMinimumDateNotFromDate;
        /// <summary>
        /// When true, the parent's chosen detail line is also copied unchanged into the
        /// destination's DetailLine2.
        /// </summary>
        bool _setDetailLine2ForDrillDown;
        /// <summary>
        /// Pairs of an original formula text and its replacement, applied to grouping variables and
        /// passed as FilterBasePairs to the destination source data.
        /// </summary>
        readonly FilterBasePairsCollection _filterTranslations;
        /// <summary>
        /// Pairs applied by plain string replacement to a grouping variable before the filter
        /// translations are applied.
        /// </summary>
        readonly FilterBasePairsCollection _groupTranslations;
        readonly SourceDataFiltersCollection _sourceDataFilters;
        readonly ReportGroupFiltersCollection _reportGroupFilters;
        /// <summary>
        /// Groups handed to the destination layout, which must not already define predefined
        /// groups.
        /// </summary>
        readonly PredefinedReportGroupsCollection _predefinedReportGroups;
        Guid _parentReportGuid;
        string _parentReportPrimaryTable;
        UserReportOptions _userReportOptions;

        internal DrillDownToReport()
            : base(DrillDownClass.DrillDownToReport)
        {
            _filterTranslations = new FilterBasePairsCollection();
            _groupTranslations = new FilterBasePairsCollection();
            _sourceDataFilters = new SourceDataFiltersCollection();
            _reportGroupFilters = new ReportGroupFiltersCollection();
            _predefinedReportGroups = new PredefinedReportGroupsCollection();
        }

        /// <summary>
        /// Clones every collection so that later changes to one instance's collections do not
        /// affect the other; the parent guid, primary table and user options are not copied here.
        /// </summary>
        DrillDownToReport(DrillDownToReport copy)
            : base(copy)
        {
            _reportDefinition = copy._reportDefinition;
            _detailLineColumnNumber = copy._detailLineColumnNumber;
            _isDrillDownForDetailLine2 = copy._isDrillDownForDetailLine2;
            _useMinimumDateNotFromDate = copy._useMinimumDateNotFromDate;
            _setDetailLine2ForDrillDown = copy._setDetailLine2ForDrillDown;
            _filterTranslations = copy._filterTranslations.Clone();
            _groupTranslations = copy._groupTranslations.Clone();
            _sourceDataFilters = copy._sourceDataFilters.Clone();
            _reportGroupFilters = copy._reportGroupFilters.Clone();
            _predefinedReportGroups = copy._predefinedReportGroups.Clone();
        }

        /// <summary>
        /// Each read rebuilds the DataSet through the data service, so callers should keep the
        /// result rather than read the property again.
        /// </summary>
        public DataSet ReportInformation
        {
            get { return PrepareReportForDrillDown(); }
        }

        /// <summary>
        /// Chooses the destination and its filters from the parent report's guid and the text box
        /// formula in Tag. It then adds one grouping filter per enclosing group level and passes
        /// the data source, section and filter text to the base configuration.
        /// </summary>
        public override void AddFormulas(CustomReport customReport, TextBox textBox)
        {
            ValidateDrillDownType(customReport);
            ReportSection parentSection = customReport.CustomLayout.GetParentSection(textBox);

            // The grouping levels come from the parent section, so a text box outside any known
            // section cannot be configured.
            if (parentSection == null)
            {
                throw new InvalidOperationException(DoNotTranslate.Error_DrillDownMissingParentSection);
            }

            // The destination defaults to the time and expense listing, and the filter text to
            // empty; some branches below change either one.
            string filter = string.Empty;
            Guid destinationReportGuid = ReportDefinition.TimeExpenseListingGuid;
            Guid parentReportGuidValue = customReport.CustomLayout.LicenseReportDefinitionGuidValue;

            if (parentReportGuidValue.Equals(ReportDefinition.AccountsReceivableSummaryGuid))
            {
                destinationReportGuid = ReportDefinition.AccountsReceivableLedgerGuid;
                _isDrillDownForDetailLine2 = DetailLine2Utility.TextBoxFormulaContainsDateVariableForDetailLine2((string)textBox.Tag);
            }
            else if (parentReportGuidValue.Equals(ReportDefinition.BillingAnalysisGuid))
            {
                InitializeForTimeExpenseListingFromBillingAnalysis(customReport, textBox, out filter);
            }
            else if (parentReportGuidValue.Equals(ReportDefinition.ProductionAnalysisGuid))
            {
                // The activity class comes from whichever of the three posted-units variables the
                // text box uses, checked in billable, non-billable, administrative order; null if
                // none match.
                ActivityClass? activityClass = GetActivityClass(customReport, textBox, out filter,
                    "Production And Billing Posted billable units",
                    "Production And Billing Posted non billable units",
                    "Production And Billing Posted administrative units",
                    DetailLine2Utility.CreateForProductionAndBillingPosted());

                InitializeForTimeExpenseListingFromProductionAndBillingPosted(activityClass, textBox);
                AddPredefinedReportGroupForActivityClass();
            }
            else if (parentReportGuidValue.Equals(ReportDefinition.StaffCapacityAnalysisGuid))
            {
                destinationReportGuid = ReportDefinition.StaffScheduleSummaryGuid;

                // The column is the third parameter of the matched variable, defaulting to "1".
                // For example, a parameter of "3" gives the filter text "Column3" and a column
                // number of 3, provided GetValidColumnNumber accepts it; otherwise it throws the
                // given exception.
                CommonVariable columnNumberVariable = customReport.GetDrillDownToReportVariableMatch(textBox, "Staff Column Available Hours");
                string columnNumberParameter = (columnNumberVariable == null) ? "1" : columnNumberVariable.Parameters[2].StringRepresentation;

                filter = "Column" + columnNumberParameter;
                _detailLineColumnNumber = DetailLineOption.GetValidColumnNumber(columnNumberParameter, new NotSupportedException(DoNotTranslate.Error_DrillDownInvalidColumnNumber));
            }
            else if (parentReportGuidValue.Equals(ReportDefinition.StaffTargetSummaryGuid))
            {
                // Staff target cells always drill to billable activity, and the staff target
                // grouping is rewritten to the sheet entry staff.
                InitializeForTimeExpenseListingFromStaffReport(ActivityClass.Billable);
                AddGroupTranslation("Staff Target staff(Staff Target)", "Sheet Entry staff(Sheet Entry)");
            }
            else if (parentReportGuidValue.Equals(ReportDefinition.TimesheetExceptionGuid))
            {
                ActivityClass? activityClass = GetActivityClass(customReport, textBox, out filter,
                    "Staff Production Billable Time",
                    "Staff Production Nonbillable Time",
                    "Staff Production Administrative Time");

                InitializeForTimeExpenseListingFromStaffReport(activityClass);
                AddPredefinedReportGroupForActivityClass();
            }
            else if (parentReportGuidValue.Equals(ReportDefinition.WorkInProcessSummaryGuid))
            {
                _useMinimumDateNotFromDate = true;
                InitializeForTimeExpenseListingFromProductionAndBillingPosted(ActivityClass.Billable, textBox);
                AddSourceDataFilter("Sheet Entry WIP Aging(Sheet Entry, Minimum Date, Detail Line Date To(1))", "<>", "0");
            }
            else
            {
                throw new InvalidOperationException(DoNotTranslate.Error_DrillDownUnexpectedParentReport);
            }

            Section parentSectionContainingTextBox = textBox.Section();
            // Text boxes in the detail section, or in a section using the detail group, count as
            // level 4; others take their section's group level. For example, a text box in the
            // level 2 group section gives 2, and level 0 maps to the "Footer" section id below.
            int groupLevel = parentSection.UseDetailGroup || parentSectionContainingTextBox is Detail ? 4 : parentSectionContainingTextBox.GroupLevel();

            if (groupLevel > 4)
            {
                throw new InvalidOperationException(DoNotTranslate.Error_DrillDownUnexpectedGroupLevel);
            }

            // Adds a filter for each level from 1 up to groupLevel, so nothing is added at level
            // 0. Levels 1 to 3 use "[Group Key(n)]" with GroupLevel n, and level 4 uses "[Detail
            // Group Key]" with GroupLevel 0, which GetReportSourceData reads as the detail group.
            // For example, level 2 adds Group Key(1) and Group Key(2).
            for (int groupingLevelIndex = 1; groupingLevelIndex <= groupLevel; groupingLevelIndex++)
            {
                bool isGroupLevel = groupingLevelIndex < 4;
                string groupingFormula = isGroupLevel ?
                    InvariantCulture.Format("[Group Key({0})]", groupingLevelIndex) : "[Detail Group Key]";

                _reportGroupFilters.Add(new ReportGroupFilter()
                {
                    GroupingFormula = groupingFormula,
                    GroupLevel = isGroupLevel ? groupingLevelIndex : 0
                });

                // The formula is registered with the engine so that BuildDrillDown can evaluate it
                // for the current data row.
                customReport.Engine_AddFieldFormula(groupingFormula);
            }

            _reportDefinition = customReport.GetDrillDownToReportDestinationRow(destinationReportGuid);
            DrillDownEnabled = _reportDefinition != null;

            // Maps the destination guid to the data source name passed to the base configuration.
            string dataSource = destinationReportGuid == ReportDefinition.AccountsReceivableLedgerGuid ? "AccountsReceivableLedger" :
                destinationReportGuid == ReportDefinition.StaffScheduleSummaryGuid ? "StaffScheduleSummary" :
                destinationReportGuid == ReportDefinition.TimeExpenseListingGuid ? "TimeExpenseListing" : null;

            // Example: 4 gives "Detail", 0 gives "Footer" and 2 gives "Group2".
            string sectionId = groupLevel == 4 ? "Detail" : groupLevel == 0 ? "Footer" : "Group" + InvariantCulture.ToString(groupLevel);

            AdjustConfigurationForDrillDownToReport(dataSource, sectionId, filter, _isDrillDownForDetailLine2);
        }

        /// <summary>
        /// Works on a copy, so the per-row group values and parent details never land on this
        /// instance's own fields.
        /// </summary>
        public override DrillDownBase BuildDrillDown(CustomReport customReport)
        {
            if (!DrillDownEnabled)
            {
                return null;
            }

            DrillDownToReport copy = new DrillDownToReport(this)
                {
                    _parentReportGuid = customReport.CustomLayout.LicenseReportDefinitionGuidValue,
                    _parentReportPrimaryTable = customReport.CustomLayout.SourceData.PrimaryTable,
                    _userReportOptions = customReport.UserOptions
                };

            // Stores each group's value for the current row; a null value later means no filter is
            // added for that level.
            foreach (ReportGroupFilter gf in copy._reportGroupFilters)
            {
                gf.GroupValue = customReport.Engine_EvaluateTextForCurrentDataRow(gf.GroupingFormula);
            }

            copy.SetDrillDownGuid();
            return copy;
        }

        #region --- Secondary Methods ---

        /// <summary>
        /// Builds the report request DataSet. It loads the destination layout, installs the
        /// predefined groups, derives user options and the detail line date range from the parent's
        /// options, builds the source filters and adds a print request row.
        /// </summary>
        private DataSet PrepareReportForDrillDown()
        {
            IDataService dataService = ServiceManager.CurrentDataService;

            DataSet reportInformation = ReportRequestBuilder.BuildReportInformation(_reportDefinition);
            reportInformation.Merge(dataService.Get("Report_Definition"));

            // A missing layout is unsupported, and a layout that already has predefined groups
            // throws, because those groups are replaced with this drill-down's own groups.
            CustomReportLayout drillDownLayout = CustomReportLayout.GetUpdatedLayoutAndSaveInRow(_reportDefinition, dataService);

            if (drillDownLayout == null)
            {
                throw new NotSupportedException();
            }

            if (drillDownLayout.Options.PredefinedReportGroups.Count > 0)
            {
                throw new InvalidOperationException();
            }

            drillDownLayout.Options.PredefinedReportGroups = _predefinedReportGroups;

            UserReportOptions userOptions = drillDownLayout.BuildUserOptionsWithPredefinedGroups(true);
            userOptions.ReportDateOption = _userReportOptions.ReportDateOption;
            userOptions.ReportDate = _userReportOptions.ReportDate;
            DetailLineOption detailLine = _isDrillDownForDetailLine2 ? _userReportOptions.DetailLine2 : _userReportOptions.DetailLine1;
            DateTime fromDate = detailLine.FromDate;
            DateTime toDate = detailLine.ToDate;

            // Precedence: minimum-date mode first, then a column's own range, otherwise the parent
            // detail line's from and to dates.
            if (_useMinimumDateNotFromDate)
            {
                userOptions.AddCustomOption("ShowPageHeaderDate", false);
                fromDate = FirmDate.EndingDateColumnDescriptor.MinValue;
            }
            else if (_detailLineColumnNumber > 0)
            {
                Tuple<DateTime, DateTime> columnDateRange = detailLine.GetColumnDateRange(_detailLineColumnNumber, userOptions, dataService);
                fromDate = columnDateRange.Item1;
                toDate = columnDateRange.Item2;
            }

            userOptions.DetailLine1 = new DetailLineOption(DetailDateRange.Custom, fromDate, toDate);

            if (_setDetailLine2ForDrillDown)
            {
                userOptions.DetailLine2 = new DetailLineOption(detailLine.DateRange, detailLine.FromDate, detailLine.ToDate);
            }

            // The detail grouping follows the destination layout's DetailBy setting, and its sort
            // is cleared.
            userOptions.DetailGroup.GroupBy = drillDownLayout.Options.DetailBy;
            userOptions.DetailGroup.SortOn = string.Empty;
            // The parent's filter key and filter data are carried over, so the destination shows
            // the same filtered set.
            userOptions.SetFilterData(_userReportOptions.FilterKey, _userReportOptions.FilterDataSet);
            ReportSourceData reportSourceData = GetReportSourceData(userOptions);

            DataTable reportRequest = reportInformation.Tables["ReportRequest"];
            object reportDefinitionId = _reportDefinition["report_definition_KEY"];
            string reportDescription = ReportUtility.GetTranslatedDescription(_reportDefinition);
            userOptions.PreservePermanentSystemFilterRecords();
            ReportRequestBuilder.AddRequestForPrintReportScreen(reportRequest, reportDefinitionId, reportDescription, reportSourceData, userOptions);
            // Marks all rows unchanged before the DataSet is returned.
            reportInformation.AcceptChanges();
            return reportInformation;
        }

        /// <summary>
        /// FilterBasePairs shares the translation collection, but the source data filters are
        /// cloned so the group filters added below don't pile up in _sourceDataFilters across
        /// calls.
        /// </summary>
        private ReportSourceData GetReportSourceData(UserReportOptions userOptions)
        {
            ReportSourceData reportSourceData = new ReportSourceData()
            {
                FilterBasePairs = _filterTranslations,
                SourceDataFilters = _sourceDataFilters.Clone()
            };

            // A temporary time and expense layout carrying the parent's primary table and guid,
            // used only to get office security filters; it is disposed when the using block ends.
            CustomReportLayout drillDownReportLayout = new CustomReportLayout() { ReportType = ReportType.TimeAndExpense };
            drillDownReportLayout.SourceData.PrimaryTable = _parentReportPrimaryTable;
            drillDownReportLayout.LicenseReportDefinitionGuid = _parentReportGuid.ToString();

            using (drillDownReportLayout)
            {
                ReportSourceData officeSecurityReportSourceData = ReportOptionFilterFormulas.GetReportSourceDataForOfficeSecurity(drillDownReportLayout, userOptions);

                if (officeSecurityReportSourceData != null)
                {
                    ReportDataManager.CopyTranslatedSourceDataFilters(officeSecurityReportSourceData, reportSourceData);
                }
            }

            // Turns each evaluated group value into a filter on the grouping variable the parent
            // used at that level; levels with no value or an empty grouping variable are skipped.
            foreach (ReportGroupFilter reportGroupFilter in _reportGroupFilters)
            {
                if (reportGroupFilter.GroupValue == null)
                {
                    continue;
                }

                // GroupLevel n reads ReportGroups[n - 1], so level 1 maps to index 0, and level 0
                // reads the parent's detail group.
                string groupingVariable = reportGroupFilter.GroupLevel > 0 ?
                    _userReportOptions.ReportGroups[reportGroupFilter.GroupLevel - 1].GroupBy : _userReportOptions.DetailGroup.GroupBy;

                if (groupingVariable.Length > 0)
                {
                    AddSourceDataFilterForGroup(reportSourceData, reportGroupFilter, groupingVariable);
                }
            }

            return reportSourceData;
        }

        /// <summary>
        /// Rewrites the parent's grouping variable into the destination's terms and adds a single
        /// equality or null check filter for the clicked group value.
        /// </summary>
        private void AddSourceDataFilterForGroup(ReportSourceData sourceData, ReportGroupFilter reportGroupFilter, string groupingVariable)
        {
            string translated = groupingVariable;

            // Group translations are applied first as plain replacements, then each filter
            // translation through ReportDataManager, in the order the pairs were added.
            foreach (FilterBasePair filterTranslation in _groupTranslations)
            {
                translated = translated.Replace(filterTranslation.OriginalFilterBaseVariable, filterTranslation.ActualFilterBaseVariable);
            }

            foreach (FilterBasePair filterTranslation in _filterTranslations)
            {
                translated = ReportDataManager.ReplaceOriginalFilterWithActualFilter(translated, translated, filterTranslation);
            }

            groupingVariable = translated;

            // A translation can leave nothing to filter on; in that case no filter is added.
            if (groupingVariable.Length == 0)
            {
                return;
            }

            // Sorts the variable into date format, key, project staff list or special string
            // kinds; these kinds decide the field name and how the value is formatted.
            bool isDateVaribale = DateFunctionVariable.IsDateFormatVariable(groupingVariable);
            bool isKeyVariable = StringOrdinal.StartsWith(groupingVariable, "[Key(");
            bool isProjectAssignedList = groupingVariable.StartsWithIgnoreCase("[Project assigned staff id list");
            bool isStringWithCheckForNull = isProjectAssignedList ||
                groupingVariable.StartsWithIgnoreCase("Client fiscal year end month") ||
                groupingVariable.StartsWithIgnoreCase("Project extension number") ||
                groupingVariable.StartsWithIgnoreCase("Project project number") ||
                GroupingStringVariable.IsSpecialStringVariableGroupDescription(groupingVariable, true);

            // Date variables use their date format parameter; key and project list variables lose
            // their brackets; special strings stay as they are; anything else is wrapped, so a
            // variable X becomes "Key(X)".
            string fieldName = isDateVaribale ? DateFunctionVariable.GetDateFormatParameter(groupingVariable) :
                isKeyVariable || isProjectAssignedList ? PracticeFormulaUtility.StripBrackets(groupingVariable) :
                isStringWithCheckForNull ? groupingVariable : StringFormatter.Format("Key({0})", groupingVariable);

            SourceDataFilter newFilter = new SourceDataFilter() { FieldName = fieldName };
            string translatedGroupValue = InvariantCulture.ToString(reportGroupFilter.GroupValue);

            // The project list test comes first, so an empty project list value gets an
            // empty-string coalesce rather than a null check.
            if (isProjectAssignedList && translatedGroupValue.Length == 0)
            {
                newFilter.CoalesceValue = "''";
            }
            else if (reportGroupFilter.GroupValue == DBNull.Value)
            {
                // A database null value becomes a null check rather than an equality against a
                // value.
                newFilter.FieldValue = "true";
                newFilter.IsCheckForNull = true;
            }
            
            if (!newFilter.IsCheckForNull)
            {
                if (isDateVaribale)
                {
                    // The value is parsed with the current culture and rewritten as an
                    // SQL-formatted date.
                    translatedGroupValue = Entities.GetSqlFormattedDate(CurrentCulture.ToDateTime(translatedGroupValue));
                }

                if (isStringWithCheckForNull)
                {
                    translatedGroupValue = PracticeFormula.GetStringForSql(translatedGroupValue);
                }

                // An empty value is compared against an empty SQL string literal "''".
                newFilter.FieldValue = translatedGroupValue.Length > 0 ? translatedGroupValue : "''";
            }

            sourceData.SourceDataFilters.Add(newFilter);
        }

        private void AddFilterTranslation(string originalFormula, string actualFormula)
        {
            _filterTranslations.Add(originalFormula, actualFormula);
        }

        private void AddGroupTranslationForSheetEntryPrincipalClient(string originalFormula)
        {
            // The target formula text, including its double space, must match the destination's
            // variable exactly.
            AddGroupTranslation(originalFormula, "Client principal  client(Sheet Entry client(Sheet Entry))");
        }

        private void AddGroupTranslation(string originalFormula, string actualFormula)
        {
            _groupTranslations.Add(originalFormula, actualFormula);
        }

        private void AddSourceDataFilter(string fieldName, string comparisonOperator, string fieldValue)
        {
            _sourceDataFilters.Add(new SourceDataFilter(fieldName, comparisonOperator, fieldValue));
        }

        private void AddSourceDataFilterForActivityClass(ActivityClass? activityClass)
        {
            if (activityClass != null)
            {
                // The "d" format gives the enum's numeric value, which is what the activity class
                // key is compared against.
                string sqlValue = activityClass.Value.ToString("d");
                AddSourceDataFilter("Key(Activity Activity Class(Sheet Entry Activity(Sheet Entry)))", "=", sqlValue);
            }
        }

        /// <summary>
        /// Groups the destination first by activity class, sorted on the class key.
        /// </summary>
        private void AddPredefinedReportGroupForActivityClass()
        {
            PredefinedReportGroup reportGroupForActivityClass = new PredefinedReportGroup();
            reportGroupForActivityClass.GroupBy = "Activity Activity Class(Sheet Entry Activity(Sheet Entry))";
            reportGroupForActivityClass.SortOn = "[Key(Activity Activity Class(Sheet Entry Activity(Sheet Entry)))]";
            reportGroupForActivityClass.GroupLevel = 1;
            _predefinedReportGroups.Add(reportGroupForActivityClass);
        }

        /// <summary>
        /// Billing analysis cells drill to a time and expense listing filtered on WIP billed,
        /// adjusted or units closed, depending on which amount the cell shows.
        /// </summary>
        private void InitializeForTimeExpenseListingFromBillingAnalysis(CustomReport customReport, TextBox textBox, out string filter)
        {
            string textBoxAmount = (string)textBox.Tag;

            bool isUnbilledEstimate =
                textBoxAmount == "={GroupFooter4.Detail_BilledAmount} - {GroupFooter4.Detail_Adjusted}" ||
                textBoxAmount == "={GroupFooter3.GroupFooter3_BilledAmount} - {GroupFooter3.GroupFooter3_Adjusted}" ||
                textBoxAmount == "={GroupFooter2.GroupFooter2_BilledAmount} - {GroupFooter2.GroupFooter2_Adjusted}" ||
                textBoxAmount == "={GroupFooter1.GroupFooter1_BilledAmount} - {GroupFooter1.GroupFooter1_Adjusted}" ||
                textBoxAmount == "={ReportFooter.ReportFooter_BilledAmount} - {ReportFooter.ReportFooter_Adjusted}";

            bool isUnbilledEstimateForDL2 =
                textBoxAmount == "={GroupFooter4.Detail_BilledAmount_2} - {GroupFooter4.Detail_Adjusted_2}" ||
                textBoxAmount == "={GroupFooter3.GroupFooter3_BilledAmount_2} - {GroupFooter3.GroupFooter3_Adjusted_2}" ||
                textBoxAmount == "={GroupFooter2.GroupFooter2_BilledAmount_2} - {GroupFooter2.GroupFooter2_Adjusted_2}" ||
                textBoxAmount == "={GroupFooter1.GroupFooter1_BilledAmount_2} - {GroupFooter1.GroupFooter1_Adjusted_2}" ||
                textBoxAmount == "={ReportFooter.ReportFooter_BilledAmount_2} - {ReportFooter.ReportFooter_Adjusted_2}";

            DetailLine2Utility utilityDL2 = DetailLine2Utility.CreateForBillingAnalysis();

            // Billed-minus-adjusted cells map to WIP Billed, cells showing the adjusted amount map
            // to WIP Adjusted, and all others map to WIP Units Closed.
            string drillDownResultVariable = isUnbilledEstimate || isUnbilledEstimateForDL2 ||
                GotDrillDownToReportFormulaMatch(customReport, textBox, "Billing Decision Billed(Billing Decision) - Billing Decision Adjusted(Billing Decision)", utilityDL2) ? "Sheet Entry WIP Billed" :
                GotDrillDownToReportVariableMatch(customReport, textBox, "Billing Decision Adjusted", utilityDL2) ? "Sheet Entry WIP Adjusted" : "Sheet Entry WIP Units Closed";

            _useMinimumDateNotFromDate = true;
            _setDetailLine2ForDrillDown = true;
            AddFilterTranslation("Billing Decision Sheet Entry(Billing Decision)", "Sheet Entry");
            AddGroupTranslationForSheetEntryPrincipalClient("Ledger Entry client(Billing Decision ledger entry(Billing Decision))");
            AddSourceDataFilter(drillDownResultVariable + "(Sheet Entry, Detail Line Date From(2), Detail Line Date To(2))", "<>", "0");
            AddPredefinedReportGroupForActivityClass();
            // These three formulas map to empty text; AddSourceDataFilterForGroup adds no filter
            // when the translated variable ends up empty.
            AddFilterTranslation("[KEY(Ledger Entry Posted  Staff(Billing Decision Ledger Entry(Billing Decision)))]", string.Empty);
            AddFilterTranslation("[KEY(Ledger Entry Approved  Staff(Billing Decision Ledger Entry(Billing Decision)))]", string.Empty);
            AddFilterTranslation("[Invoice Invoice Date(Billing Decision Invoice(Billing Decision))]", string.Empty);

            // For example, "Sheet Entry WIP Billed" becomes the filter text "WIP Billed".
            filter = drillDownResultVariable.Replace("Sheet Entry ", string.Empty);
            _isDrillDownForDetailLine2 = DetailLine2Utility.TextBoxFormulaContainsDateVariableForDetailLine2(textBoxAmount) || isUnbilledEstimateForDL2;
        }

        /// <summary>
        /// The translations are added from most to least specific; the last original text is a
        /// prefix of the first two.
        /// </summary>
        private void InitializeForTimeExpenseListingFromProductionAndBillingPosted(ActivityClass? activityClass, TextBox textBox)
        {
            AddFilterTranslation("Production And Billing Posted sheet entry(Production And Billing Posted)", "Sheet Entry");
            AddFilterTranslation("Production And Billing Posted sheet entry  ", "Sheet Entry ");
            AddFilterTranslation("Production And Billing Posted", "Sheet Entry");
            AddGroupTranslationForSheetEntryPrincipalClient("Production And Billing Posted principal  client(Production And Billing Posted)");
            AddSourceDataFilterForActivityClass(activityClass);
            _isDrillDownForDetailLine2 = DetailLine2Utility.TextBoxFormulaContainsComparisonForDetailLine2((string)textBox.Tag);
        }

        private void InitializeForTimeExpenseListingFromStaffReport(ActivityClass? activityClass)
        {
            AddFilterTranslation("Staff", "Sheet Entry staff(Sheet Entry)");
            AddSourceDataFilterForActivityClass(activityClass);
            // Staff-based drill-downs also keep only entries whose activity method key is 1.
            AddSourceDataFilter("Key(Activity activity method(Sheet Entry Activity(Sheet Entry)))", "=", "1");
        }

        /// <summary>
        /// Returns null, and sets the filter text to empty, when the formula shape rules out a
        /// match or none of the three variables match; otherwise the filter text is the class
        /// description in the current UI culture.
        /// </summary>
        private static ActivityClass? GetActivityClass(
            CustomReport customReport, TextBox textBox, out string filter, string variableBillable, string variableNonBillable, string variableAdministrative, DetailLine2Utility utilityDL2 = null)
        {
            ActivityClass? activityClass = null;

            if (DetailLine2Utility.TryMultipleCallsToGotDrillDownToReportVariableMatch(textBox, utilityDL2))
            {
                activityClass = GotDrillDownToReportVariableMatch(customReport, textBox, variableBillable, utilityDL2) ? ActivityClass.Billable :
                    GotDrillDownToReportVariableMatch(customReport, textBox, variableNonBillable, utilityDL2) ? ActivityClass.NonBillable :
                    GotDrillDownToReportVariableMatch(customReport, textBox, variableAdministrative, utilityDL2) ? ActivityClass.Administrative : (ActivityClass?)null;
            }

            filter = activityClass == null ? string.Empty : EnumerationExtensions.GetDescription(Formatter.CurrentUICulture, activityClass);
            return activityClass;
        }

        private static bool GotDrillDownToReportFormulaMatch(CustomReport customReport, TextBox textBox, string summaryFormula, DetailLine2Utility utilityDL2)
        {
            // Matches the bracketed summary formula through the report, or the IF-wrapped detail
            // line forms through the utility when one is given.
            return customReport.GotDrillDownToReportFormulaMatch(textBox, "[" + summaryFormula + "]") ||
                (utilityDL2 != null && utilityDL2.GotDrillDownToReportFormulaMatch(textBox, summaryFormula));
        }

        private static bool GotDrillDownToReportVariableMatch(CustomReport customReport, TextBox textBox, string variableName, DetailLine2Utility utilityDL2)
        {
            return customReport.GetDrillDownToReportVariableMatch(textBox, variableName) != null ||
                (utilityDL2 != null && utilityDL2.GotDrillDownToReportVariableMatch(textBox, variableName));
        }
        #endregion --- Secondary Methods ---

        class DetailLine2Utility
        {
            DetailLine2Utility(string rowVariable, string conditionDL1, string conditionDL2, string conditionExtra)
            {
                _rowVariable = rowVariable;
                _conditionDL1 = conditionDL1;
                _conditionDL2 = conditionDL2;
                _conditionExtra = conditionExtra;
            }

            readonly string _rowVariable;
            readonly string _conditionDL1;
            readonly string _conditionDL2;
            readonly string _conditionExtra;

            internal static DetailLine2Utility CreateForBillingAnalysis()
            {
                // Detail line n covers invoice dates from the line's from date up to, but not
                // including, the day after its to date.
                return new DetailLine2Utility(
                    "Billing Decision",
                    "Invoice Invoice Date(Billing Decision Invoice(Billing Decision)) >= Detail Line Date From(1) AND Invoice Invoice Date(Billing Decision Invoice(Billing Decision)) < Add Days(Detail Line Date To(1), 1)",
                    "Invoice Invoice Date(Billing Decision Invoice(Billing Decision)) >= Detail Line Date From(2) AND Invoice Invoice Date(Billing Decision Invoice(Billing Decision)) < Add Days(Detail Line Date To(2), 1)",
                    null);
            }

            internal static DetailLine2Utility CreateForProductionAndBillingPosted()
            {
                // The extra condition wraps amounts that apply only to time entries in a further
                // IF.
                return new DetailLine2Utility(
                    "Production And Billing Posted",
                    "Production And Billing Posted detail line(Production And Billing Posted) = 1",
                    "Production And Billing Posted detail line(Production And Billing Posted) = 2",
                    "Sheet Entry Activity Method Is Time(Production And Billing Posted sheet entry(Production And Billing Posted)) = TRUE");
            }

            internal static bool TextBoxFormulaContainsComparisonForDetailLine2(string textBoxFormula)
            {
                return StringOrdinal.Contains(textBoxFormula, "Production And Billing Posted detail line(Production And Billing Posted) = 2");
            }

            internal static bool TextBoxFormulaContainsDateVariableForDetailLine2(string textBoxFormula)
            {
                return StringOrdinal.Contains(textBoxFormula, "Detail Line Date From(2)") || StringOrdinal.Contains(textBoxFormula, "Detail Line Date To(2)");
            }

            internal bool GotDrillDownToReportFormulaMatch(TextBox textBox, string summaryFormula)
            {
                return GotDrillDownToReportMatch(textBox, summaryFormula);
            }

            internal bool GotDrillDownToReportVariableMatch(TextBox textBox, string variableName)
            {
                // For example, "Production And Billing Posted billable units" becomes "Production
                // And Billing Posted billable units(Production And Billing Posted)".
                string amountFormula = StringFormatter.Format("{0}({1})", variableName, _rowVariable);

                if (GotDrillDownToReportMatch(textBox, amountFormula))
                {
                    return true;
                }

                if (_conditionExtra == null)
                {
                    return false;
                }

                // Next tries the amount nested inside the extra condition, both within a detail
                // line IF and on its own in brackets.
                amountFormula = StringFormatter.Format("IF({0}, {1}, 0)", _conditionExtra, amountFormula);

                return GotDrillDownToReportMatch(textBox, amountFormula) ||
                    (string)textBox.Tag == "[" + amountFormula + "]";
            }

            /// <summary>
            /// Exact ordinal string equality, so any difference in spacing or case means no match.
            /// </summary>
            bool GotDrillDownToReportMatch(TextBox textBox, string amountFormula)
            {
                string textBoxFormula = (string)textBox.Tag;

                return textBoxFormula == StringFormatter.Format("[IF({0}, {1}, 0)]", _conditionDL1, amountFormula) ||
                    textBoxFormula == StringFormatter.Format("[IF({0}, {1}, 0)]", _conditionDL2, amountFormula);
            }

            /// <summary>
            /// Screens a formula before the variable checks. It returns false for a formula that is
            /// not conventional, and for an "[IF(" formula when there is no utility or when the
            /// text after "[IF(" holds another IF( that is not the utility's extra condition. Any
            /// other conventional formula passes.
            /// </summary>
            internal static bool TryMultipleCallsToGotDrillDownToReportVariableMatch(TextBox textBox, DetailLine2Utility utilityDL2)
            {
                string textBoxFormula = (string)textBox.Tag;

                if (!CustomFormula.ContainsConventionalFormula(textBoxFormula))
                {
                    return false;
                }

                if (StringOrdinal.StartsWith(textBoxFormula, "[IF("))
                {
                    string formulaInsideIF = textBoxFormula.Substring(4);

                    if (utilityDL2 == null ||
                        (StringOrdinal.Contains(formulaInsideIF, "IF(") && (utilityDL2._conditionExtra == null || !StringOrdinal.Contains(formulaInsideIF, "IF(" + utilityDL2._conditionExtra))))
                    {
                        return false;
                    }
                }

                return true;
            }
        }
    }
}
