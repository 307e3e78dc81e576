/*
 * Base numeric report variable that defaults to zero and supplies SQL-building helpers to derived
 * amount variables. Its column expression is the row variable expression; Sheet Entry amount is
 * also coalesced and passed through a check that hides time-entry amounts from users without the
 * WIP amount view role. A PracticeReportVariableUtility, created lazily from the formula engine,
 * backs the office filter, option and detail-line helpers. Static helpers build client-grouped
 * selects over table functions, date-range sum columns and coalesce wrappers, and convert values
 * to decimals without throwing.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class DecimalVariable : PracticeVariable
	{
		/// <summary>
		/// Created on first use by Utility and reused afterwards.
		/// </summary>
		private PracticeReportVariableUtility _utility;

		public DecimalVariable(
			VariableDefinition variableDefinition,
			ParameterItemBase[] parameters,
			Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		//Return zero instead of null, if there is a no data found condition.  Otherwise, the rounding in the engine will fail.
		public override object DefaultValue
		{
			get { return 0; }
		}

		protected override string BuildDataColumnExpression()
		{
			var result = BuildDataColumnExpressionForRowVariable();

			// Only permitted users may view wip amounts,
			// so the amount is hidden for time entries otherwise.
			if (VariableName == "Sheet Entry amount")
			{
				var sheetEntryFormula = SingleParameterRowVariableText;
				return ApplyWipAmountSecurity(GetCoalesceExpression(result), sheetEntryFormula);
			}

			return result;
		}

		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			// Searching for this variable like "Amount > 2" causes the type to be lost
			// so we must evaluate it when it changes
			return true;
		}

		private PracticeReportVariableUtility Utility
		{
			get
			{
				return _utility ?? (_utility = new PracticeReportVariableUtility(CommonFormulaEngine));
			}
		}

		protected string GroupByColumnForClientFamilyVariable
		{
			get
			{
				var isBillingWorksheet = GetFormulaEngineParameterValue("is_billing_worksheet_report");
				// Any parameter value other than exactly "true" selects the principal client
				// column.
				return (isBillingWorksheet != "true") ? "principal__client_KEY" : "client_KEY";
			}
		}

		protected bool FilterLedgerEntryDebitItems { get { return Utility.FilterLedgerEntryDebitItems; } }

		protected MultiDateRangeChildTableLink CreateMultiDateRangeChildTableLinkForClientFunction(
			string functionName,
			string functionAlias,
			string clientKey,
			string parentColumn,
			string childTableAlias,
			RowVariable rowVariable,
			bool filterByEngagementOffice)
		{
			// The key is qualified with the alias; e.g. alias F and key client__KEY give
			// F.client__KEY, which is both the selected client_KEY and the group by column.
			clientKey = StringFormatter.Format("{0}.{1}", functionAlias, clientKey);

			var whereClause = string.Empty;
			// The engagement join and office filter are added only when requested and an office
			// key is set; otherwise the where clause stays empty.
			if (filterByEngagementOffice)
			{
				var officeKey = Utility.FilterByEngagementOfficeKey;
				whereClause = officeKey == null ? string.Empty
					: InvariantCulture.Format(
						" left join dbo.Engagement as E on E.engagement_KEY = {0}.sheet_entry__engagement_KEY where (E.office_KEY is null or E.office_KEY = {1})",
						functionAlias,
						officeKey);
			}

			var extraFilter = Utility.ReportEngine.GetSubReportFunctionFilter(rowVariable, clientKey);
			if (extraFilter != null)
			{
				// The extra filter is joined with and when a where clause already exists;
				// otherwise it starts one.
				whereClause = whereClause + (whereClause.Length > 0 ? " and " : " where ") + extraFilter;
			}

			// The ##COLUMNS## marker is kept literally in the select text; this method does not
			// fill it.
			var tableSelect = StringFormatter.Format(
				"select {0} as client_KEY ##COLUMNS## from {1} as {2}{3} group by {0}",
				clientKey,
				functionName,
				functionAlias,
				whereClause);

			return new MultiDateRangeChildTableLink
			{
				ChildColumn = "client_KEY",
				ParentColumn = parentColumn,
				TableAlias = childTableAlias,
				TableSelect = tableSelect
			};
		}

		protected string FilterByEngagementOfficeKeyFunctionName(
			string openDate, string tableFunctionNoFilter, string tableFunctionByOffice)
		{
			return Utility.FilterByEngagementOfficeKeyFunctionName(openDate, tableFunctionNoFilter, tableFunctionByOffice);
		}

		protected static string FormatDateRangeColumnName(
			string prefix, DateTime lowerDate, DateTime upperDate, string suffix = "")
		{
			// Prefix, both formatted dates and suffix are concatenated with no separators.
			return StringFormatter.Format(
				"{0}{1}{2}{3}", prefix, FormatAliasDate(lowerDate), FormatAliasDate(upperDate), suffix);
		}

		protected DateTime DetailLineDateFrom([NotNull] VariableBase variableBase)
		{
			// Uses detail line option 0 and unboxes the result as DateTime, so a null date throws.
			return (DateTime)Utility.DetailLineDate(Utility.DetailLineOption(variableBase, 0), true);
		}

		[CanBeNull]
		internal Tuple<DateTime, DateTime> DetailLineColumnDateRange(int detailLineIndex)
		{
			return Utility.DetailLineColumnDateRange(this, detailLineIndex);
		}

		protected int? GetOptionValueInt32(string optionName)
		{
			return Utility.GetOptionValueInt32(optionName);
		}

		protected string ApplyWipAmountSecurity(
			string dataColumnExpression,
			string sheetEntryFormula)
		{
			// When the engine asks for WIP security and the user lacks the role, the expression is
			// wrapped in a case on whether the sheet entry is time, with null as one branch. The
			// coalesce default is turned off so those nulls stay null.
			var engine = ReportDataContext.GetReportEngineInfo(CommonFormulaEngine.Context);
			if (engine != null &&
				engine.ApplyWipAmountSecurity &&
				!this.CommonFormulaEngine.DataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_WIPAmount_View))
			{
				//We do not need coalesce if we do not have data;
				IgnoreCoalesceDefault();
				return GetSheetEntryIsTimeCaseWhen(sheetEntryFormula, "null", dataColumnExpression);
			}

			return dataColumnExpression;
		}

		protected string GetArithmeticExpression(
			string formulaLeft, string operation, string formulaRight)
		{
			// Each side is converted to its own column expression and the whole is parenthesised,
			// e.g. (A + B).
			return StringFormatter.Format(
				"({0} {1} {2})", GetDataColumnExpression(formulaLeft), operation, GetDataColumnExpression(formulaRight));
		}

		protected static string GetCoalesceExpression(string dataColumnExpression)
		{
			return StringFormatter.Format("coalesce({0}, 0)", dataColumnExpression);
		}

		protected static string GetCoalesceExpression(string tableAlias, string columnName)
		{
			return StringFormatter.Format("coalesce({0}.{1}, 0)", tableAlias, columnName);
		}

		protected string GetCoalesceExpressionWithVariableNameStripToLower(string tableAlias, string strip)
		{
			var columnName = VariableNameStripToLower(strip).Replace(" ", "_");
			return GetCoalesceExpression(tableAlias, columnName);
		}

		/// <summary>
		/// KEY variables need to return System.DBNull.Value (null) if there is no data
		/// </summary>
		internal static Func<System.Globalization.CultureInfo, string> GetCoalesceDefault(string variableName)
		{
			// Names ending in KEY and the two named WIP amounts get no default; every other name
			// defaults to the text 0 in any culture.
			if (StringOrdinal.EndsWith(variableName, " KEY") ||
				variableName == "Billing Worksheet wip balance forward amount" ||
				variableName == "Billing Worksheet wip detail live open amount")
			{
				return null;
			}

			return languageInfo => "0";
		}

		internal static void AddDateRangeAndColumnExpression(
			MultiDateRangeChildTableLink childTable, DateTime lowerDate, DateTime upperDate, string columnName,
			string functionAlias,
			string amountColumn,
			string extraFilter,
			bool isNegated)
		{
			// A column sums the amount only for rows whose lower_date and upper_date lie within
			// lowerDate..upperDate, so a January to March column counts a February row.
			// extraFilter is appended directly inside that condition and must carry its own
			// leading and; isNegated puts a minus before the sum.
			childTable.AddDateRange(lowerDate, upperDate);
			childTable.AddColumnExpression(
				columnName,
				StringFormatter.Format(
					"{5}sum(case when ({0} <= {2}.lower_date and {1} >= {2}.upper_date{4}) then {2}.{3} else 0 end)",
					FormatSqlDate(lowerDate),
					FormatSqlDate(upperDate),
					functionAlias,
					amountColumn,
					extraFilter,
					isNegated ? "-" : string.Empty));
		}

		internal static decimal? GetDecimalValue(object value)
		{
			// Format and cast failures give null; other exceptions from the conversion still
			// propagate.
			try
			{
				return InvariantCulture.ToDecimal(value);
			}
			catch (FormatException)
			{
				return null;
			}
			catch (InvalidCastException)
			{
				return null;
			}
		}
	}
}
