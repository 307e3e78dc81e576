/*
 * Builds the SQL table links that report variables join on, starting from a main table and adding
 * child tables beneath it. BuildChildTableLink first resolves its first parameter's own link, then
 * hangs a child link under that link's Children, keyed by lower-cased alias, so the same chain is
 * built once and reused. GetMainTableLink picks the main table's select text from report options
 * and formula-engine parameters, mostly through the schedule, ledger and detail-line helpers below
 * it. Alias names come from GetChildTableAlias, which records each parent and child pair in the
 * engine's ScratchHash, so a repeated request returns the alias it was given before.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>A variable that represents a row.</summary>
    [DatabaseVariable("Billing Decision ledger entry", "Billing_Decision", "invoice__ledger_entry_KEY", SqlDbType.Structured)]
    [DatabaseVariable("Sheet Entry historical client partner  staff", "Sheet_Entry", "historical_client_partner__staff_KEY", SqlDbType.Structured)]
    [DatabaseVariable("Contact client", "Contact", "client_KEY", SqlDbType.Structured)]
    [DatabaseVariable("Contact office", "Contact", "office_KEY", SqlDbType.Structured)]
    [DatabaseVariable("Schedule Item staff", "Schedule_Item", "staff_KEY", SqlDbType.Structured)]
    [DatabaseVariable("Logged in Staff", "Staff", "TABLE", SqlDbType.Structured)]
    [VariableTypeDefinition]
    [VariableTypeDefinition(false, typeof(RowVariable))]
    public class RowVariable : CommonRowVariable
    {
        /// <summary>
        /// Every argument goes unchanged to CommonRowVariable; no state of this class is set here.
        /// </summary>
        public RowVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
                : base(variableDefinition, parameters, containingFormula)
        {
        }

        /// <summary>
        /// Returns the join link for this variable, creating and storing it on first use so that
        /// later calls for the same chain get the same object.
        /// </summary>
        public override ChildTableLink BuildChildTableLink()
        {
            // handle variable names that do not match the structured db type
            //   - these structured db types are created in BuildDataColumnExpression()
            if (GotPracticeReportFormulaEngine)
            {
                // On a PracticeReportFormulaEngine, these two names return links the engine holds
                // ready, instead of links built from the DatabaseVariable attributes.
                if (VariableName == "Firm")
                {
                    return PracticeFormulaEngine.FirmHashChildTableLink;
                }
                if (VariableName == "Logged in Staff")
                {
                    return PracticeFormulaEngine.LoggedInStaffChildTableLink;
                }
            }

            // With no parameter the variable stands for the report's main table, built once and
            // cached in JoinHash under "MAIN".
            if (Parameters.Length == 0)
            {
                var result = CommonFormulaEngine.JoinHash["MAIN"] as ChildTableLink;
                if (result == null)
                {
                    result = GetMainTableLink();
                    CommonFormulaEngine.JoinHash["MAIN"] = result;
                }
                return result;
            }

            // The attribute's column name either ends in "_KEY" or is "TABLE"; for "TABLE" the
            // variable name, with spaces turned into underscores, is used as the column instead.
            var databaseVariableAttribute = DatabaseVariableAttribute;
            var isTable = databaseVariableAttribute.ColumnName == "TABLE";
            // For example, "historical_client_partner__staff_KEY" loses its last four characters
            // and becomes "historical_client_partner__staff".
            var dataColumnName = isTable
                    ? VariableName.Replace(" ", "_")
                    : databaseVariableAttribute.ColumnName.Substring(0, databaseVariableAttribute.ColumnName.Length - 4); // "_KEY".Length == 4

            // Resolving the parent first makes the link chain grow from the root, since the parent
            // may itself be a RowVariable with its own parameter.
            var referencedTable = ((RowVariable) Parameters[0]).BuildChildTableLink();
            var tableAlias      = GetChildTableAlias(referencedTable, dataColumnName);
            var tableAliasKey   = InvariantCulture.ToLower(tableAlias);

            // A child already stored under this alias is returned as it is, so two variables that
            // share a path share one join.
            var childTableLink = referencedTable.Children[tableAliasKey] as ChildTableLink;
            if (childTableLink == null)
            {
                // Text after the last "__" names the business entity:
                // "historical_client_partner__staff" gives "staff", "invoice__ledger_entry" gives
                // "ledger_entry", and "client", which has no "__", stays "client".
                var tagPosition       = StringOrdinal.LastIndexOf(dataColumnName, "__");
                var businessEntityName = (tagPosition < 0)
                        ? dataColumnName
                        : dataColumnName.Substring(tagPosition + 2);

                var businessEntity = EntityFactory.Instance.CreateBusinessEntity(businessEntityName);

                childTableLink                  = new ChildTableLink();
                // The child side joins on the key column derived from the entity's table name, and
                // the parent side on the attribute's key column, or, for "TABLE", on the key
                // column built from the variable name.
                childTableLink.ChildColumn      = StringVariable.ToLowerAppendKey(businessEntity.TableName);
                childTableLink.ParentColumn     = isTable ? StringVariable.ToLowerAppendKey(dataColumnName) : databaseVariableAttribute.ColumnName;
                childTableLink.TableAlias       = tableAlias;
                childTableLink.TableName        = businessEntity.TableName;
                // Storing the link under the lower-cased alias lets the lookup above find it on
                // the next call.
                referencedTable.Children[tableAliasKey] = childTableLink;
            }
            return childTableLink;
        }

        /// <summary>
        /// A RowVariable has no value of its own; only its join link is used, so evaluating it
        /// throws.
        /// </summary>
        public override object EvaluateVariable()
        {
            // RowVariables merely reference a data row or table column, CommonRowVariable and every db generated RowVariable 
            //   are not materialized into SQL as a procedure parameter or otherwise, the enclosing table reference 
            //   should have indicated which row/table column this RowVariable was associated with

            throw new NotSupportedException();
        }

        /// <summary>Direct parent tables (e.g., Client table) will be refreshed, not child tables (e.g., Phone table).</summary>
        /// <param name="reason">The reason the recalculation is being requested, e.g., Clear, ExplicitRequest, Recalculate...</param>
        /// <returns><c>false</c> for the firm hash child table and logged in staff key because practice report designer
        /// uses logic inside of formula engine to create this table instead of in the "select from web/PracticeReportFormula".
        /// This is necessary because some wording [e.g., for cash field in accounting method based reports] computes
        /// this table based on a passed in parameter from calling code [Clear would wipe it out].<br/>
        /// Otherwise, <c>true</c></returns>
        /// <seealso cref="CommonDataVariable.ShouldRecalculate"/>
        public override bool ShouldRecalculate(RecalculationReasonBase reason)
        {
            // Both names are compared exactly, with case; any other name returns true.
            return VariableName != "Firm" && VariableName != "Logged in Staff";
        }

        #region Properties

        /// <summary>
        /// Gives the DatabaseVariable attribute only when it describes a whole table (ColumnName
        /// "TABLE"), and null when there is no attribute or it names a key column.
        /// </summary>
        public DatabaseVariableAttribute DatabaseVariableAttributeForTable
        {
            get
            {
                var databaseVariableAttribute = DatabaseVariableAttribute;
                return databaseVariableAttribute == null || databaseVariableAttribute.ColumnName != "TABLE"
                    ? null
                    : databaseVariableAttribute;
            }
        }

        #endregion

        #region Properties (protected)

        /// <summary>Convenient for accessing varaibles on the PracticeFormulaEngine via the FormulaEngine.GetVariable() method</summary>
        protected PracticeFormulaEngine PracticeFormulaEngine { get { return (PracticeFormulaEngine) CommonFormulaEngine; } }

        #endregion

        #region Properties (private)

        /// <summary>Offers helper methods for other practice report variable classes.</summary>
        private PracticeReportVariableUtility Utility
        {
            // The utility is built on first use and kept for the life of this variable.
            get
            {
                if (_utility == null)
                {
                    _utility = new PracticeReportVariableUtility(CommonFormulaEngine);
                }

                return _utility;
            }
        }

        /// <summary>DetailLine1 date range.</summary>
        private Tuple<DateTime, DateTime> DetailLine1ActualDateRange
        {
            // Nothing is cached, so each read computes the range again from the report options,
            // report date and firm settings.
            get
            {
                return Utility.ReportOptions.DetailLine1.GetActualDateRange(Utility.ReportDate, Utility.ReportEngine.FirmSettings);
            }
        }

        /// <summary>
        /// A type check on the engine; the practice-only branches in BuildChildTableLink and
        /// GetMainTableLink depend on it.
        /// </summary>
        private bool GotPracticeReportFormulaEngine
        {
            get
            {
                return CommonFormulaEngine is PracticeReportFormulaEngine;
            }
        }

        #endregion

        #region Methods (internal)

        /// <summary>When a child table is joined to a parent table, this gets the name of the column from the child table.</summary>
        /// <param name="parentTable">The link containing information about the parent table.</param>
        /// <returns>The parent table column name that matches this variable's code, e.g., if the parent is the Client_Ledger 
        /// table and this variable's code is the Client_Ledger table it will return client_key.</returns>
        internal string GetChildTableParentColumn(ChildTableLink parentTable)
        {
            // Asks the engine for the expression of "[Key(<this variable>)]", which carries the
            // parent alias as a prefix, and removes that prefix.
            var keyColumn = GetDataColumnExpression(InvariantCulture.Format("[Key({0})]", this));
            return GetChildTableParentColumn(parentTable, keyColumn);
        }

        /// <summary>
        /// Removes every "&lt;alias&gt;." from the expression: with parent alias "Client",
        /// "Client.client_KEY" gives "client_KEY".
        /// </summary>
        internal static string GetChildTableParentColumn(ChildTableLink parentTable, string keyColumn)
        {
            return keyColumn.Replace(parentTable.TableAlias + ".", string.Empty);
        }

        #region SkipAPILookups

        /// <summary>
        /// Builds an alias with only a lower date and no upper date or extra tag, as used for
        /// date-based child tables such as the service-charge table.
        /// </summary>
        internal static string GetChildTableAlias(ChildTableLink parentTable, string childTableName, DateTime? lowerDate)
        {
            return GetChildTableAlias(parentTable, childTableName, lowerDate, null, null);
        }

        /// <summary>
        /// The alias is "&lt;parent alias&gt;__&lt;child table&gt;&lt;dates&gt;&lt;__extra&gt;",
        /// with the dates in the format PracticeVariable.FormatAliasDate gives them.
        /// </summary>
        internal static string GetChildTableAlias(ChildTableLink parentTable, string childTableName, DateTime? lowerDate, DateTime? upperDate, [CanBeNull] string extraInfo)
        {
            // in sql, the lower date is treated as inclusive, and the upper date as exclusive
            var dateRange = (lowerDate.HasValue ? PracticeVariable.FormatAliasDate(lowerDate.Value) : string.Empty)
                            + (upperDate.HasValue ? PracticeVariable.FormatAliasDate(upperDate.Value) : string.Empty);

            // The extra text is tagged with "__" only when it is given; null adds nothing.
            var extraInfoTag = (extraInfo == null ? string.Empty : "__" + extraInfo);

            var tableAlias = parentTable.TableAlias;
            // A conventional-formula alias carries its own brackets, so they are removed while the
            // alias is built and put back around the full result at the end.
            var isConventionalFormula = CustomFormula.IsConventionalFormula(tableAlias);
            if (isConventionalFormula)
            {
                // conventional formulas start with an open bracket and end with a close bracket
                tableAlias = PracticeFormulaUtility.StripBrackets(tableAlias);
            }
            // The "__" separator goes onto the parent part here, so it also survives abbreviation:
            // AbbreviateTableAlias keeps trailing underscores.
            tableAlias += "__";

            var result = tableAlias + childTableName + dateRange + extraInfoTag;
            // 128 characters is the SQL Server identifier limit; past it the parent part is
            // shortened first, and the child name only if the result is still too long.
            if (result.Length > 128)
            {
                // Example: the parent part "Client_Ledger__" becomes "C_L__".
                tableAlias = AbbreviateTableAlias(tableAlias);
                result     = tableAlias + childTableName + dateRange + extraInfoTag;
                // The dates and extra tag are never shortened, so aliases that differ only by date
                // stay distinct after abbreviation.
                if (result.Length > 128)
                {
                    result = tableAlias + AbbreviateTableAlias(childTableName) + dateRange + extraInfoTag;
                }
            }

            if (!isConventionalFormula)
            {
                return result;
            }

            // give conventional formulas brackets
            return "[" + result + "]";
        }
        #endregion

        /// <summary>
        /// Builds a select of schedule items that fall in the given range or were open before it,
        /// one row per staff assignment.
        /// </summary>
        internal static string GetStaffScheduleItemWithinRangeOrOpenBefore([NotNull] Tuple<DateTime, DateTime> fromTo)
        {
            // The range is made local, with its upper day moved one day on so it is exclusive, and
            // passed with today's date to the Entities expression, whose SQL is cut down to start
            // at the itf_Schedule_Item call.
            var today     = GetTodayLocal();
            var dateRange = GetDateTimeRange(GetDateRangeInclusiveExclusiveLocal(fromTo));

            // Assigned hours come out as 0 when they are negative or the assignment is budgeted on
            // tasks; only rows with is_open_now = 1 are kept.
            return StringFormatter.Format(@"
select
	  SI.*
	, SIA.staff_KEY
	, (case when SIA.schedule_item_assignment_assigned_hours < 0 or SIA.budgeted_based_on_tasks = 1
	   then 0 else SIA.schedule_item_assignment_assigned_hours end) as assignment_assigned_hours
from
	{0} as SI
inner join
	dbo.Schedule_Item_Assignment_View as SIA
on
	SIA.schedule_item_KEY = SI.schedule_item_KEY
where
	SI.is_open_now = 1",
                GetScheduleItemTableFunction(Entities.ScheduleItemWithinRangeOrOpenBefore(today, dateRange)));
        }

        /// <summary>
        /// Builds a select of schedule entries in a date range, with optional filters on the item's
        /// status and on zero scheduled amounts.
        /// </summary>
        internal static string GetScheduleEntryWithinRange([CanBeNull] Tuple<DateTime, DateTime> fromTo, bool excludeZeroAmounts = true)
        {
            // The schedule-item join below is added only when a range is given and zero amounts
            // are excluded; if either is missing it is left out.
            var hasFromTo  = fromTo != null && excludeZeroAmounts;
            var today      = GetTodayLocal();
            // With no range the span runs from today to DateTime.MaxValue; a given range gets its
            // end day moved one day on, so it is exclusive.
            fromTo         = (fromTo != null) ? GetDateRangeInclusiveExclusiveLocal(fromTo) : Tuple.Create(today, DateTime.MaxValue.ChangeKind(DateTimeKind.Local));

            // The schedule-entry function is called with UTC times, unlike the schedule-item
            // helpers, which keep local times.
            var fromToUtc = Tuple.Create(fromTo.Item1.ToUniversalTime(), fromTo.Item2.ToUniversalTime());
            var todayUtc  = today.ToUniversalTime();
            var dateRange = GetDateTimeRange(fromToUtc);

            var result = StringFormatter.Format(@"
select
	  schedule_entry_KEY
	, SE.schedule_item_KEY
	, staff_KEY
	, schedule_entry_start_utc
	, schedule_entry_duration
	, schedule_entry_scheduled_within_range as schedule_entry_scheduled
	, convert(bit, case when schedule_entry_duration = schedule_entry_scheduled then 0 else 1 end) as is_loosely_scheduled
	--schedule_entry_start__time_zone_KEY
	--schedule_entry_end__time_zone_KEY
	, schedule_entry_end_utc
	, calendar_category_KEY
from
	{0} as SE",
                    GetTableFunction(Entities.ScheduleEntryWithinRange(todayUtc, dateRange), "dbo.itf_Schedule_Entry"));

            // The join drops entries whose item has scheduled_benefit_status_KEY 3, which the SQL
            // marks as Denied, and keeps items with a null status.
            result += hasFromTo
                ? @"
inner join
	dbo.Schedule_Item as SI
on
	SI.schedule_item_KEY = SE.schedule_item_KEY
and
	(SI.scheduled_benefit_status_KEY is null or SI.scheduled_benefit_status_KEY <> 3) -- Denied"
                    : string.Empty;

            // With excludeZeroAmounts, entries whose scheduled amount within the range is 0 are
            // removed.
            return result + (excludeZeroAmounts
                    ? @"
where
	schedule_entry_scheduled_within_range <> 0"
                    : string.Empty);
        }

        #endregion

        #region Methods (private)

        /// <summary>
        /// A parameter counts as set when its value is a non-empty string; its content is not
        /// checked.
        /// </summary>
        private bool GotFormulaEngineParameter(string parameterName)
        {
            var parameterValue = GetFormulaEngineParameterValue(parameterName);
            return parameterValue.Length > 0;
        }

        /// <summary>Returns the table select from the Variable.Code if the Variable.Name is the core Practice Report table, null otherwise.</summary>
        private ChildTableLink GetMainTableLink()
        {
            // structured types are created to match core Practice Report tables
            var entity          = EntityFactory.Instance.CreateBusinessEntity(VariableName.Replace(" ", "_"));
            // Alias and table name are both the entity's table name, so child aliases for the main
            // table begin with that name.
            var childTableLink  = new ChildTableLink();
            childTableLink.TableAlias = entity.TableName;
            childTableLink.TableName  = entity.TableName;

            // Other engines get a link with no TableSelect.
            if (!GotPracticeReportFormulaEngine)
            {
                return childTableLink;
            }

            // A filtered main-table select from the report engine, when there is one, takes the
            // place of every case below.
            var tableSelect = Utility.ReportEngine.MainTableSelectWithFilter;
            if (tableSelect != null)
            {
                childTableLink.TableSelect = tableSelect;
            }
            else
            {
                // Only the tables listed here get a TableSelect; any other table, and some cases
                // whose report flag is unset, leave it unset.
                switch (entity.TableName)
                {
                    case "Accounts_Receivable_Detail":
                        childTableLink.TableSelect = GetDetailLineUnion(GetAccountsReceivableDetail);
                        break;

                    case "Billing_Worksheet":
                        childTableLink.TableSelect = string.Empty;
                        var options = InvariantCulture.ToString(CommonFormulaEngine.EvaluateText("[Detail Line Option(1)]"));
                        if (options.Length > 0)
                        {
                            childTableLink.TableSelect = GetBillingWorksheetDetail(1);
                        }
                        options = InvariantCulture.ToString(CommonFormulaEngine.EvaluateText("[Detail Line Option(2)]"));
                        if (options.Length > 0)
                        {
                            var tableSelect2 = GetBillingWorksheetDetail(2);
                            childTableLink.TableSelect = childTableLink.TableSelect.Length == 0
                                ? tableSelect2
                                : StringFormatter.Format("select * from {0} union all select * from {1}", childTableLink.TableSelect, tableSelect2);
                        }
                        // When neither detail line has an option, this fixed call is used, so the
                        // select text is never empty.
                        if (childTableLink.TableSelect.Length == 0)
                        {
                            childTableLink.TableSelect = "dbo.itf_Billing_Worksheet('1900-01-01', '1900-01-01', 0)";
                        }
                        break;

                    case "Ledger_Entry":
                        childTableLink.TableSelect = GetLedgerEntryTableSelect();
                        break;

                    case "Ledger_Entry_Application":
                        // Without the applications-report flag this case sets no TableSelect.
                        if (GotFormulaEngineParameter("is_accounts_receivable_applications_report"))
                        {
                            childTableLink.TableSelect = "dbo.itf_Ledger_Entry_Application_Posted()";
                        }
                        break;

                    case "Production_And_Billing_Posted":
                        childTableLink.TableSelect = GetDetailLineUnion(GetProductionAndBillingPosted);
                        break;

                    case "Ledger_Entry_Taxing_Authority_Summary":
                        childTableLink.TableSelect = GetDetailLineUnion(GetLedgerEntryTaxingAuthoritySummary);
                        break;

                    case "Interaction":
                        if (GotFormulaEngineParameter("is_interaction_listing_report"))
                        {
                            var dateRange2 = GetDateRangeInclusiveExclusiveLocal(DetailLine1ActualDateRange);
                            var lowerDate  = dateRange2.Item1.ToUniversalTime();
                            var upperDate  = dateRange2.Item2.ToUniversalTime();

                            childTableLink.TableSelect = StringFormatter.Format("dbo.itf_Interaction_Detail({0}, {1})",
                                    Entities.GetSqlFormattedTime(lowerDate),
                                    Entities.GetSqlFormattedTime(upperDate));
                        }
                        break;

                    case "Schedule_Entry":
                        if (GotFormulaEngineParameter("is_schedule_item_detail_report"))
                        {
                            childTableLink.TableSelect = GetScheduleItemDateRangeJoin("(" + GetScheduleEntryWithinRange(null, true) + ")");
                        }
                        else
                        {
                            childTableLink.TableSelect = GetScheduleEntryWithinRange(DetailLine1ActualDateRange, GotFormulaEngineParameter("is_staff_schedule_summary_report"));
                        }
                        break;

                    // The staff-assigned summary uses the range-or-open-before query; other
                    // reports pick items by the detail line's DateRangeBasedOn.
                    case "Schedule_Item":
                        if (GotFormulaEngineParameter("is_staff_assigned_summary_report"))
                        {
                            childTableLink.TableSelect = GetStaffScheduleItemWithinRangeOrOpenBefore(DetailLine1ActualDateRange);
                        }
                        else
                        {
                            childTableLink.TableSelect = GetScheduleItemTableSelect();
                        }
                        break;

                    case "Staff_Education_Cost":
                        childTableLink.TableSelect = GetScheduleItemDateRangeJoin("dbo.Staff_Education_Cost_View");
                        break;

                    case "Staff_Education_Credit":
                        childTableLink.TableSelect = GetScheduleItemDateRangeJoin("dbo.Staff_Education_Credit_View");
                        break;
                }
            }

            return childTableLink;
        }

        /// <summary>
        /// Puts the detail-line number into the formula text, evaluates it on the engine and
        /// formats the result as a SQL date literal.
        /// </summary>
        private string GetSqlFormattedDate(string dateFormula, int detailLine)
        {
            dateFormula = InvariantCulture.Format(dateFormula, detailLine);
            var dateValue = CommonFormulaEngine.EvaluateText(dateFormula);
            return DateVariable.GetSqlFormattedDate(dateValue);
        }

        /// <summary>
        /// The lower bound is the detail line's Date From, inclusive.
        /// </summary>
        private string GetDetailLineLowerDate(int detailLine)
        {
            return GetSqlFormattedDate("[Detail Line Date From({0})]", detailLine);
        }

        /// <summary>
        /// One day is added to Date To so the SQL bound is exclusive: a range ending on day D ends
        /// before D+1.
        /// </summary>
        private string GetDetailLineUpperDate(int detailLine)
        {
            return GetSqlFormattedDate("[Add Days(Detail Line Date To({0}), 1)]", detailLine);
        }

        private string GetDetailLineUnion(GetDetailLine getDetailLine)
        {
            var tableSelect = getDetailLine(1);
            var options = InvariantCulture.ToString(CommonFormulaEngine.EvaluateText("[Detail Line Option(2)]"));
            return options.Length == 0
                    ? tableSelect
                    : StringFormatter.Format("select * from {0} union all select * from {1}", tableSelect, getDetailLine(2));
        }

        /// <summary>
        /// The detail-line number is passed as the function's first argument, so rows from the two
        /// lines stay apart after a union.
        /// </summary>
        private string GetAccountsReceivableDetail(int detailLine)
        {
            return InvariantCulture.Format("dbo.itf_Accounts_Receivable_Detail({0}, {1}, {2})",
                    detailLine, GetDetailLineLowerDate(detailLine), GetDetailLineUpperDate(detailLine));
        }

        private string GetBillingWorksheetDetail(int detailLine)
        {
            if (detailLine != 1 && detailLine != 2)
            {
                throw new NotSupportedException();
            }

            var functionName    = detailLine == 2 ? "dbo.itf_Billing_Worksheet_Billed_Detail" : "dbo.itf_Billing_Worksheet";
            // The flag is ", 1" only when include_non_billable is exactly "true"; any other value,
            // or none, gives ", 0".
            var includeNonBillable = detailLine == 2
                    ? string.Empty
                    : (GetFormulaEngineParameterValue("include_non_billable") == "true" ? ", 1" : ", 0");

            return StringFormatter.Format("{0}({1}, {2}{3})",
                    functionName, GetDetailLineLowerDate(detailLine), GetDetailLineUpperDate(detailLine), includeNonBillable);
        }

        /// <summary>
        /// An empty open_date means no ledger select at all; callers receive an empty string.
        /// </summary>
        private string GetLedgerEntryTableSelect()
        {
            var openDate = GetFormulaEngineParameterValue("open_date");
            if (openDate.Length == 0)
            {
                return string.Empty;
            }

            var openDateSql = DateVariable.GetSqlFormattedDate(openDate);

            // Billing-worksheet reports read open items by subsidiary, through the office-filtered
            // function when Utility picks it, joined back to Ledger_Entry for the extra columns.
            if (GotFormulaEngineParameter("is_billing_worksheet_report"))
            {
                var functionName = Utility.FilterByEngagementOfficeKeyFunctionName(
                        openDateSql,
                        "dbo.itf_Ledger_Entry_Open_Items_By_Subsidiary({0})",
                        "dbo.itf_Ledger_Entry_Open_Items_By_Subsidiary_By_Office({0}, {1})");

                // Amounts are split by sign: 50 gives debit 50 and credit 0, and -20 gives debit 0
                // and credit 20.
                return StringFormatter.Format(@"
select
	  LEO.*
	, debit_amount             = (case when LEO.amount > 0 then LEO.amount else 0 end)
	, credit_amount            = (case when LEO.amount < 0 then -LEO.amount else 0 end)
	, posted_closed_amount     = LEO.amount - coalesce(LEO.posted_open_amount, 0)
	, live_closed_amount       = 0.00
	, live_open_amount         = 0.00 -- cannot calculate live amounts because the itf ignores non-posted items
	, posted_application_count = 0.00 -- cannot calculate the application count because the itf joins on billing
	, LE.bank_account_KEY             --   decisions in the 'Invoice and Collection activity' side of the union 
	, LE.control_date
	, LE.digita_vat_period_KEY
	, LE.digita_tax_point_date_override
	, LE.digita_proforma__ledger_entry_KEY
	, LE.ledger_entry_subtype_KEY
	, coalesce(LE.comments, N'')          as comments
	, coalesce(LE.internal_comments, N'') as internal_comments
	, LE.approved_date
	, LE.approved__staff_KEY
	, LE.posted_date
	, LE.posted__staff_KEY
from
	{0} as LEO
inner join
	dbo.Ledger_Entry as LE
on
	LE.ledger_entry_KEY = LEO.ledger_entry_KEY", functionName);
            }
            else
            {
                // Other reports read ledger entries with their open amounts as of open_date, and
                // work out both posted and live closed amounts.
                return StringFormatter.Format(@"
select
	  LEO.*
	, debit_amount             = (case when LEO.amount > 0 then LEO.amount else 0 end)
	, credit_amount            = (case when LEO.amount < 0 then -LEO.amount else 0 end)
	, posted_closed_amount     = LEO.amount - coalesce(LEO.posted_open_amount, 0)
	, live_closed_amount       = LEO.amount - coalesce(LEO.live_open_amount, 0)
from
	dbo.itf_Ledger_Entry_With_Open_Amount({0}, null) as LEO", openDateSql);
            }
        }

        /// <summary>
        /// Besides the date range, the function gets the start of the current working period and of
        /// the three before it, at offsets 0, -1, -2 and -3.
        /// </summary>
        private string GetProductionAndBillingPosted(int detailLine)
        {
            if (detailLine != 1 && detailLine != 2)
            {
                throw new NotSupportedException();
            }

            var currentWorkingPeriodStart =  GetSqlFormattedDate("[Detail Line Period Start({0}, 0)]", detailLine);
            var previousWorkingPeriodStart = GetSqlFormattedDate("[Detail Line Period Start({0}, -1)]", detailLine);
            var twoAgoPeriodStart          = GetSqlFormattedDate("[Detail Line Period Start({0}, -2)]", detailLine);
            var threeAgoPeriodStart        = GetSqlFormattedDate("[Detail Line Period Start({0}, -3)]", detailLine);

            return InvariantCulture.Format("dbo.itf_Production_And_Billing_Posted({0}, {1}, {2}, {3}, {4}, {5}, {6})", detailLine,
                    GetDetailLineLowerDate(detailLine), GetDetailLineUpperDate(detailLine),
                    currentWorkingPeriodStart, previousWorkingPeriodStart,
                    twoAgoPeriodStart, threeAgoPeriodStart);
        }

        private string GetLedgerEntryTaxingAuthoritySummary(int detailLine)
        {
            if (detailLine != 1)
            {
                throw new NotSupportedException();
            }

            // The cash-basis flag is "1" only when is_cash_basis is exactly "true".
            var isCashBasis = GetFormulaEngineParameterValue("is_cash_basis") == "true" ? "1" : "0";

            // The upper date here is Date To itself, without the extra day the other detail-line
            // helpers add.
            return InvariantCulture.Format("dbo.itf_Ledger_Entry_Taxing_Authority_Summary({0}, {1}, {2})",
                    GetDetailLineLowerDate(detailLine),
                    GetSqlFormattedDate("[Detail Line Date To({0})]", detailLine),
                    isCashBasis);
        }

        private string GetScheduleItemDateRangeJoin(string tableSelect)
        {
            var scheduleItemTableSelect = GetScheduleItemTableSelect();
            if (scheduleItemTableSelect.Length > 0)
            {
                return StringFormatter.Format("select SEC.* from {0} as SEC inner join {1} as SI on SI.schedule_item_KEY = SEC.schedule_item_KEY", tableSelect, scheduleItemTableSelect);
            }

            return string.Empty;
        }

        private string GetScheduleItemTableSelect()
        {
            var dateRange  = GetDateRangeInclusiveExclusiveLocal(DetailLine1ActualDateRange);
            var lowerDate  = dateRange.Item1;
            var upperDate  = dateRange.Item2;

            switch (Utility.ReportOptions.DetailLine1.DateRangeBasedOn)
            {
                // Items whose target start is in the range or that were open before it.
                case DateRangeBasedOn.ScheduleItemTargetStartPriorOpen:
                    return GetScheduleItemTableFunction(Entities.ScheduleItemStartInRangeOrOpenBefore(lowerDate, upperDate));

                case DateRangeBasedOn.ScheduleItemTargetStartDate:
                    return GetScheduleItemTableFunction(Entities.ScheduleItemStartInRange(lowerDate, upperDate));

                case DateRangeBasedOn.ScheduleItemTargetCompleteDate:
                    return GetScheduleItemTableFunction(Entities.ScheduleItemCompleteInRange(lowerDate, upperDate));
            }

            return string.Empty;
        }

        private static string GetScheduleItemTableFunction(Expression expression)
        {
            return GetTableFunction(expression, "dbo.itf_Schedule_Item");
        }

        private static string GetTableFunction(Expression expression, string tableFunctionStartsWith)
        {
            // The expression's SQL may carry text before the function call; everything before the
            // first match is dropped, keeping the call and what follows it.
            var sql = ((QueryReference) expression).Sql;
            return sql.Substring(StringOrdinal.IndexOf(sql, tableFunctionStartsWith));
        }

        private static DateTime GetTodayLocal()
        {
            // Today comes from TrainingDateOverride, not from the system clock, and is set to the
            // Local kind.
            return TrainingDateOverride.Instance.Today.ChangeKind(DateTimeKind.Local);
        }

        [NotNull]
        private static Tuple<DateTime, DateTime> GetDateRangeInclusiveExclusiveLocal([NotNull] Tuple<DateTime, DateTime> fromTo)
        {
            // Both ends are set to the Local kind, and the end moves one day on: a range from day
            // A to day B becomes A inclusive to B+1 exclusive.
            return Tuple.Create(fromTo.Item1.ChangeKind(DateTimeKind.Local), fromTo.Item2.ChangeKind(DateTimeKind.Local).AddDays(1));
        }

        private static DateTimeRange GetDateTimeRange([NotNull] Tuple<DateTime, DateTime> fromTo)
        {
            return new DateTimeRange(fromTo.Item1, fromTo.Item2);
        }

        /// <summary>
        /// Gives one alias per parent alias and child table name, reusing it on later calls, so
        /// that variables asking for the same join get the same alias.
        /// </summary>
        protected string GetChildTableAlias(ChildTableLink parentTable, string childTableName)
        {
            // if many variables created table aliases w/o keeping track of them, such as for every grouping variable
            // then when this method is called with the same tableName, the same span minus unique lower/upper values 
            // (e.g., accounting method based), each call to this method sees that no child table alias named XYZ exists,
            // the method creates an alias with a suffix (e.g., _1, _2, ...) but when the parent table link is
            // added to the expression context it finds a XYZ already exists, SomeChild_1 and SomeChild will now both
            // exist

            const string parentAliasWithChildTableNameKey = "ForeignKey_To_ChildTableAlias";
            // Maps each parent and child pair to the alias it was given; it is kept in the
            // engine's ScratchHash, so every variable on the engine shares it.
            var relationshipHash = CommonFormulaEngine.ScratchHash[parentAliasWithChildTableNameKey] as Dictionary<string, string>;
            if (relationshipHash == null)
            {
                relationshipHash = new Dictionary<string, string>();
                CommonFormulaEngine.ScratchHash.Add(parentAliasWithChildTableNameKey, relationshipHash);
            }

            // The key joins the parent alias and child table name with "."; a pair seen before
            // skips straight to the lookup.
            var parentAliasWithChildTableName = StringVariable.ToLowerAppendKey(parentTable.TableAlias + "." + childTableName);
            if (!relationshipHash.ContainsKey(parentAliasWithChildTableName))
            {
                const string tableAliasBasisToEnumeratorKey = "TableAliasBasis_To_Enumerator";
                // Counts how many pairs have used each alias basis, so different pairs that
                // produce the same basis still get different aliases.
                var tableAliasBasisHash = CommonFormulaEngine.ScratchHash[tableAliasBasisToEnumeratorKey] as Dictionary<string, int>;
                if (tableAliasBasisHash == null)
                {
                    tableAliasBasisHash = new Dictionary<string, int>();
                    CommonFormulaEngine.ScratchHash.Add(tableAliasBasisToEnumeratorKey, tableAliasBasisHash);
                }

                // note the dates are not passed in as lowerDate and upperDate
                var tableAlias = GetChildTableAlias(parentTable, childTableName, null);
                // The first pair gets the bare basis and a count of 1; the second gets a count of
                // 2 and the alias "<basis>_2", the third "<basis>_3".
                if (!tableAliasBasisHash.ContainsKey(tableAlias))
                {
                    tableAliasBasisHash.Add(tableAlias, 1);
                }
                else
                {
                    // increment number
                    var number = ++tableAliasBasisHash[tableAlias];
                    tableAlias = InvariantCulture.Format("{0}_{1}", tableAlias, number);
                }

                // Once recorded, this pair always resolves to the same alias.
                relationshipHash.Add(parentAliasWithChildTableName, tableAlias);
            }

            return relationshipHash[parentAliasWithChildTableName];
        }

        /// <summary>
        /// Keeps the first letter of each underscore-separated part and the underscores between
        /// them; empty parts add only their separator, so "Client_Ledger__" becomes "C_L__".
        /// </summary>
        private static string AbbreviateTableAlias(string tableAlias)
        {
            var splitResult = tableAlias.Split('_');
            tableAlias = string.Empty;
            foreach (var s in splitResult)
            {
                tableAlias += tableAlias.Length > 0 ? "_" : string.Empty;
                tableAlias += s.Length > 0 ? s.Substring(0, 1) : string.Empty;
            }
            return tableAlias;
        }

        #endregion

        #region Types

        /// <summary>
        /// Builds the select for one detail line, 1 or 2; GetDetailLineUnion calls it once or
        /// twice.
        /// </summary>
        private delegate string GetDetailLine(int detailLine);

        #endregion

        #region Variables (private)

        /// <summary>Offers helper methods for other practice report variable classes.</summary>
        private PracticeReportVariableUtility _utility;

        #endregion
    }
}
