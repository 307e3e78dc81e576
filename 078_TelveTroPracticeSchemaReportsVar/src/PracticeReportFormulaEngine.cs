/*
 * Report-specific formula engine that holds the state SQL generation needs while a report is
 * prepared: user options, filter options taken from the context DataSet, a lazily computed report
 * date, and an optional ReportDataManager whose presence turns on sub-filter support. Adjust must
 * run before SummaryGroupingList or the first UpdateAggregateFunctionVariable overload is used,
 * because it supplies the grouping list, the sub-report filter pairs and DetailLine2Info.
 * PrepareEngineToHandleSubFilters must come before PrepareEngineForCurrentSubFilter, which creates
 * a separate engine flagged for sub-filters that changes cross joins and entity field handling. A
 * static flag shared by all instances swaps real timestamps for test values.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Resources.Reports;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    // NOTE:  Be careful not to inadvertently include report or DataAccess classes in this namespace because they're not available in unit tests

    public class PracticeReportFormulaEngine : PracticeFormulaEngine
    {
        #region Private Class State

        /// <summary>
        /// Starts as a default UserReportOptions and can be replaced through Options; ReportDate
        /// reads it the first time it computes the date.
        /// </summary>
        private UserReportOptions _options;
        /// <summary>
        /// Read once from the context DataSet in the constructor and never reassigned.
        /// </summary>
        private readonly IFilterReportOptions _filters;
        /// <summary>
        /// MinValue means not yet computed; ResetEngineData puts it back to MinValue so the next
        /// ReportDate access recomputes it.
        /// </summary>
        private DateTime _reportDate = DateTime.MinValue;
        /// <summary>
        /// Null until PrepareEngineToHandleSubFilters is called; while null, the manager-backed
        /// members return null or false.
        /// </summary>
        private ReportDataManager _manager;
        /// <summary>
        /// Set only on engines created by PrepareEngineForCurrentSubFilter; it switches
        /// AddEntityFieldFormula and RequiredCrossJoins.
        /// </summary>
        private bool _isSubFilterEngine;
        private ReadOnlyCollection<SummaryGrouping> _summaryGroupingList;
        /// <summary>
        /// Non-null only after Adjust is called with isSubReport true, and IsSubReport is defined
        /// by that.
        /// </summary>
        private FilterBasePairsCollection _subReportFilterBasePairs;
        /// <summary>
        /// Shared by every engine. It starts true when the debug file is present with
        /// DisableTimeStampPrinting set to "1", and EnableTimestampOverrideForTests can turn it on
        /// later.
        /// </summary>
        private static bool _enableTimestampOverrideForTests = ZenlelixEnvironment.DebugFilePresent && ZenlelixEnvironment.GetDebugValue("DisableTimeStampPrinting") == "1";

        #endregion

        #region Public Constant String Fields

        public const string LeadReportDeveloperDevFolder = @"C:\TFS\PracticeCS\DEV";

        #endregion

        #region Internal/Public Properties

        internal IFilterReportOptions Filters
        {
            get { return _filters; }
        }

        internal FirmSettings FirmSettings
        {
            get
            {
                // Fetched from the data service's instance container on each access, not cached
                // here.
                return DataService.Services.GetInstance<FirmSettings>();
            }
        }

        internal DateTime ReportDate
        {
            get
            {
                // If GetActualReportDate itself returns MinValue, the value is recomputed on every
                // access.
                if (_reportDate == DateTime.MinValue)
                {
                    _reportDate = _options.GetActualReportDate(FirmSettings);
                }
                return _reportDate;
            }
        }
        
        internal bool IsPrepareReportsInProcess
        {
            get { return _manager != null; }
        }

        internal bool IsInvoice
        {
            get
            {
                return IsInvoiceOrStatement("Invoice");
            }
        }

        internal bool IsStatement
        {
            get
            {
                return IsInvoiceOrStatement("Statement");
            }
        }

        private bool IsInvoiceOrStatement(string name)
        {
            // True only when there are at least two groups and the second one, at index 1, has the
            // given name; for groups Client, Invoice this makes IsInvoice true.
            return _summaryGroupingList != null && _summaryGroupingList.Count > 1 && _summaryGroupingList[1].Name == name;
        }

        /// <returns>
        /// Null unless the context's DataSet DetailSummary operation has been selected and is currently being built.
        /// </returns>
        internal string ClientFormulaBasedOnPrimaryTable
        {
            get { return _manager == null ? null : _manager.ClientFormulaBasedOnPrimaryTable; }
        }

        // Use this property ONLY to determine if we need to adjust VariableSimpleDataSetDataColumn for the Filters.UseMainTableForSelectSubQueries option

        private bool BuildingMainTableSelectWithFilter
        {
            // Private and false without a manager; VerifyQuerySelectClause uses it to skip its
            // check.
            get { return _manager != null && _manager.BuildingMainTableSelectWithFilter; }
        }

        internal string MainTableSelectWithFilter
        {
            get { return _manager == null ? null : _manager.MainTableSelectWithFilter; }
        }

        internal string GetSubReportFunctionFilter(RowVariable rowVariable, string keyColumn)
        {
            return _manager == null ? null : _manager.GetSubReportFunctionFilter(rowVariable, keyColumn);
        }

        public bool IsSubReport
        {
            get { return _subReportFilterBasePairs != null; }
        }

        public ReadOnlyCollection<SummaryGrouping> SummaryGroupingList
        {
            get
            {
                // Adjust has not run yet.
                if (_summaryGroupingList == null)
                {
                    throw new InvalidOperationException();
                }

                var list = new List<SummaryGrouping>();
                // The summary group list contains all the groups the user has selected. Sub reports can only
                // have two groups: MID and BOTTOM.
                foreach (var item in _summaryGroupingList)
                {
                    list.Add(item);

                    if (IsSubReport && item.IsSubReportGroupLevel)
                    {
                        break;
                    }
                }
                return list.AsReadOnly();
            }
        }

        /// <summary>
        /// Assigned only by Adjust; sub-reports get a fresh default instance rather than the one
        /// passed in.
        /// </summary>
        public DetailLine2Info DetailLine2Info { get; private set; }

        public UserReportOptions Options
        {
            get { return _options; }
            set { _options = value; }
        }

        #endregion

        /// <summary>
        /// Filter options are resolved from the given context at construction, so they reflect the
        /// DataSet supplied here.
        /// </summary>
        internal PracticeReportFormulaEngine(IDataService dataService, DataSet context) : base(dataService, context)
        {
            _options = new UserReportOptions();
            _filters = ReportDataContext.GetFilterReportOptions(Context);
        }

        /// <summary>
        /// Public entry point with no context DataSet.
        /// </summary>
        public PracticeReportFormulaEngine(IDataService dataService)
            : this(dataService, null)
        {
        }

        /// <summary>
        /// Flags a mismatch between the expected detail-summary optimisation and the query that was
        /// actually built. If the engine info says SummarizeDetailGroup is true but groupBy is
        /// empty, true != false holds and a feedback message is added unless the failure is marked
        /// as known. The check is skipped when the optimisation is off or the main-table filter
        /// select is being built.
        /// </summary>
        protected override void VerifyQuerySelectClause(string innerSelect, string outerSelect, string groupBy)
        {
            if (!PerformOptimizationForDetailSummary || BuildingMainTableSelectWithFilter)
            {
                return;
            }

            ReportEngineInfo reportEngine = ReportDataContext.GetReportEngineInfo(Context);
            if (reportEngine != null
                && (reportEngine.SummarizeDetailGroup != (groupBy.Length > 0))
                && !reportEngine.SummarizeDetailGroupKnownUnitTestFailure)
            {
                ReportDataContext.AddReportQueryFeedbackMessage(Context, ReportQueryFeedback.FailedToOptimizeDetailSummaryCalculations);
            }
        }

        /// <summary>
        /// Only used to compute the SQL code for the Calculate Column operation and its sub filters
        /// </summary>
        public override bool AddEntityFieldFormula
        {
            // True only for sub-filter engines.
            get { return _isSubFilterEngine; }
        }

        /// <summary>
        /// GroupBy should really be false for Row and UserScript variables, but Statements tends
        /// to break when we don't use coalesce.
        /// </summary>
        public override bool UseCoalesceDefault
        {
            get { return true; }
        }

        public override void ResetEngineData()
        {
            // Clearing the cached date lets a changed Options value take effect on the next
            // ReportDate read.
            base.ResetEngineData();
            _reportDate = DateTime.MinValue;
        }

        public override ChildTableLink[] RequiredCrossJoins
        {
            get
            {
                // Main engines always cross join the firm hash and logged-in staff links;
                // sub-filter engines use the base set instead.
                return _isSubFilterEngine
                    ? base.RequiredCrossJoins
                    : new[] { FirmHashChildTableLink, LoggedInStaffChildTableLink };
            }
        }

        public override bool UseInnerJoin(ChildTableLink grandchildTable, ChildTableLink childTable)
        {
            // This is a little tricky because there are three different configurations.
            // The props tell us the configuration now, but this really should not be done here
            // because this code needs to work when the report is run from an array of keys.

            bool innerJoin = false;
            // Only single-column joins between two named tables are considered; everything else
            // falls through to the base decision.
            if (grandchildTable.ChildColumns.Length == 1 && !string.IsNullOrEmpty(childTable.TableName) && !string.IsNullOrEmpty(grandchildTable.TableName))
            {
                // grandchildTable is INNER JOINED to childTable        

                string childTableColumnName = grandchildTable.ChildColumns[0];
                string parentTableColumnName = grandchildTable.ParentColumns[0];

                IEntity parentTableEntity;
                DataService.TryGetEntity(childTable.TableName, out parentTableEntity);

                IEntity childTableEntity;
                DataService.TryGetEntity(grandchildTable.TableName, out childTableEntity);

                // grandchildTable is joined to childTable via a foreign key to the primary key of grandchild table  

                if (parentTableEntity != null
                    && parentTableEntity.ColumnDescriptors[parentTableColumnName] != null
                    && childTableEntity != null
                    && childTableEntity.PrimaryKeyName == childTableColumnName
                    && childTableEntity.PrimaryKeyName == StringVariable.ToLowerAppendKey(grandchildTable.TableName))
                {
                    // A non-nullable foreign key means every row has a match, so an inner join
                    // drops no rows.
                    innerJoin = !parentTableEntity.ColumnDescriptors[parentTableColumnName].AllowDBNull;
                    if (!innerJoin)
                    {
                        var joinEntity = parentTableEntity as IEntitySupportsReportingJoinOverride;
                        // A nullable key can still inner join if the entity opts in, but only when
                        // both join columns are the primary key name; for example, a shared
                        // clientkey column on both sides.
                        if (joinEntity != null && joinEntity.ShouldInnerJoin(childTableEntity, DataSet.ExtendedProperties))
                        {
                            innerJoin = parentTableColumnName == childTableEntity.PrimaryKeyName && childTableColumnName == childTableEntity.PrimaryKeyName;
                        }
                    }
                }
            }

            // The base result is OR'ed in, so a false here never prevents an inner join that the
            // base allows.
            return innerJoin || base.UseInnerJoin(grandchildTable, childTable);
        }

        internal string TranslateGroupingFormulaForSubReport([NotNull] string groupingFormula)
        {
            if (!IsSubReport)
            {
                return groupingFormula;
            }

            // Client-style groupings (the plain Client formula, custom field rows and billing
            // worksheet client formulas) are flagged so each pair can translate them differently.
            bool startsWithClient = groupingFormula == "[Client]" || StringOrdinal.StartsWith(groupingFormula, "[Custom Field Row(") || StringOrdinal.StartsWithIgnoreCase(groupingFormula, "[Billing Worksheet Client  ");

            string oldFormula = groupingFormula;

            // Pairs are tried in order, and the first one that changes the text wins; if none
            // changes it, the result is null rather than the input.
            foreach (FilterBasePair pair in _subReportFilterBasePairs)
            {
                groupingFormula = pair.Translate(groupingFormula, startsWithClient);
                if (groupingFormula != oldFormula)
                {
                    return groupingFormula;
                }
            }
            return null;
        }

        internal void PrepareEngineToHandleSubFilters(ReportDataManager manager)
        {
            // Once a manager is stored, the manager-backed properties and
            // PrepareEngineForCurrentSubFilter become usable.
            _manager = manager;
        }

        public PracticeReportFormulaEngine PrepareEngineForCurrentSubFilter(IDataService dataService)
        {
            if (_manager == null)
            {
                throw new InvalidOperationException(VariableStrings.ErrorMessage_FailedToPrepareReportEngine(LanguageInfo));
            }

            // The manager copies the current report options into the new engine, and the
            // sub-filter flag is set afterwards so that engine uses base cross joins and adds
            // entity field formulas.
            var subReportEngine = new PracticeReportFormulaEngine(dataService);
            _manager.PrepareEngineForCurrentReportOptions(subReportEngine);
            subReportEngine._isSubFilterEngine = true;
            return subReportEngine;
        }

        public void Adjust
        (
            [NotNull] ReadOnlyCollection<SummaryGrouping> summaryGroupingList,
            [NotNull] FilterBasePairsCollection subReportFilterBasePairs,
            bool isSubReport, 
            [NotNull] DetailLine2Info detailLine2Info
        )
        {
            // All three arguments must be non-null even when isSubReport is false, though the
            // pairs and DetailLine2Info are then ignored or replaced accordingly.
            if (summaryGroupingList == null)
            {
                throw new ArgumentNullException(nameof(summaryGroupingList));
            }
            if (subReportFilterBasePairs == null)
            {
                throw new ArgumentNullException(nameof(subReportFilterBasePairs));
            }
            if (detailLine2Info == null)
            {
                throw new ArgumentNullException(nameof(detailLine2Info));
            }

            _summaryGroupingList = summaryGroupingList;
            _subReportFilterBasePairs = isSubReport ? subReportFilterBasePairs : null;
            DetailLine2Info = isSubReport ? new DetailLine2Info() : detailLine2Info;
        }

        public int GetMaximumGroupLevel([NotNull] ReadOnlyCollection<SummaryGrouping> summaryGroupingList, int groupLevel)
        {
            int lastLevel = summaryGroupingList.Count;
            // A level within 0 to count-1 is returned unchanged; for count 3, level 1 gives 1.
            if (lastLevel > groupLevel && groupLevel >= 0)
            {
                return groupLevel;
            }

            // For a main invoice report, an out-of-range level maps to the last group; count 3 and
            // level 5 give 2. With fewer than two groups this throws.
            if (lastLevel <= groupLevel && IsInvoice && !IsSubReport)
            {
                // Bottom level doesn't work for Invoices but mid level should
                if (lastLevel < 2)
                {
                    throw new InvalidOperationException();
                }
                return lastLevel - 1;
            }

            // Negative levels, and out-of-range levels outside the invoice case, give -1.
            return -1;
        }

        public string UpdateAggregateFunctionVariable([NotNull] string formula, int adjustGroupLevel)
        {
            // Uses the possibly truncated sub-report list, so Adjust must have run.
            int groupCount = SummaryGroupingList.Count;

            List<IUpdateFormula> list = UpdateAggregateFunctionList
            (
                groupLevel =>
                {
                    // Shifts each Aggregate Function group level and clamps it to the group range.
                    // With 3 groups, level 1 plus 2 gives 3, clamped to 2; level 1 minus 3 gives
                    // -2, clamped to 0.
                    groupLevel += adjustGroupLevel;
                    if (groupLevel < 0)
                    {
                        return 0;
                    }
                    return groupLevel >= groupCount ? groupCount - 1 : groupLevel;
                }
            );

            // Remove Detail Line 2 row handling optimizations if the Grouping > Options option "Hide All <Description>" is unchecked
            if (!DetailLine2Info.IsAllowed)
            {
                list.Add(PracticeFormulaUtility.RemoveParameter("Aggregate Function", 3));
            }

            return PracticeFormulaUtility.UpdateTextWithFormulas(formula, this, list.AsReadOnly());
        }

        public string UpdateAggregateFunctionVariable([NotNull] string formula, [NotNull] Dictionary<int, int> groupLevelMap)
        {
            // Levels found in the map are replaced; any level not in the map is left as is, so the
            // map {2→1} turns 2 into 1 and leaves 0 alone.
            List<IUpdateFormula> list = UpdateAggregateFunctionList(groupLevel =>
            {
                int newLevel;
                return groupLevelMap.TryGetValue(groupLevel, out newLevel) ? newLevel : groupLevel;
            });
            return PracticeFormulaUtility.UpdateTextWithFormulas(formula, this, list.AsReadOnly());
        }

        public void BuildAggregateFunctionGroupLevelList([NotNull] string formula, [NotNull] List<int> groupLevelList)
        {
            // Rewrites with an identity mapping only to visit every level: each distinct level is
            // appended in first-seen order, the caller's list is not cleared, and the rewritten
            // text is discarded.
            List<IUpdateFormula> list = UpdateAggregateFunctionList
            (
                groupLevel =>
                {
                    if (!groupLevelList.Contains(groupLevel))
                    {
                        groupLevelList.Add(groupLevel);
                    }
                    return groupLevel;
                }
            );

            PracticeFormulaUtility.UpdateTextWithFormulas(formula, this, list.AsReadOnly());
        }

        private static List<IUpdateFormula> UpdateAggregateFunctionList(Func<int, int> updateGroupLevel)
        {
            // The parameter at position 2 is cast to Value, so a parameter of another type throws
            // InvalidCastException; the mapped level is wrapped in a new Value.
            Func<ParameterItemBase, ParameterItemBase> parameterFunc = parameter => new Value(updateGroupLevel(InvariantCulture.ToInt32((Value) parameter)));
            return new List<IUpdateFormula> { PracticeFormulaUtility.ReplaceParameter("Aggregate Function", 2, parameterFunc) };
        }

        #region Development Time Lead Report Timestamp Override

        public static bool IsLeadReportDeveloperDebugMachine()
        {
            // Should never check-in a value of "true"
            return false;
        }

        /// <summary>
        /// USE THIS TO VALIDATE LEAD REPORTS.
        /// Allow purpose built lead report data generator to override Lead timestamp variables.  Value will prevent baseline table update error messages.
        /// </summary>
        public static void EnableTimestampOverrideForTests([NotNull] ICommonDataService dataService)
        {
            // The flag is turned on only when this returns true and the catalog is one of the two
            // names listed; once on, the OR keeps it on.
            if (IsLeadReportDeveloperDebugMachine())
            {
                var catalogName = dataService.Authorization.CatalogName;
                _enableTimestampOverrideForTests = _enableTimestampOverrideForTests
                                                    || catalogName == "CSP_999_aProjectFirmBASELINE"
                                                    || catalogName == "PracticeCS#DEVBOX01#DEV#_0_2008Sample";

                if (_enableTimestampOverrideForTests)
                {
                    // Bypass resource show keys feature so menus show correctly
                    DecoratingResourceManager.DecorationEnabled = false;
                }
            }
        }

        internal static DateTime GetTimestampValue(DateTime realValue, DateTime testValue)
        {
            // Returns testValue whenever the shared flag is on, for every engine in the process.
            return _enableTimestampOverrideForTests ? testValue : realValue;
        }

        internal static string GetTimestampValue(string realValue, string testValue)
        {
            // String counterpart of the DateTime overload, following the same flag rule.
            return _enableTimestampOverrideForTests ? testValue : realValue;
        }

        #endregion
    }
}
