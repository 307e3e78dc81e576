namespace TelveTro.PracticeSchema.Reports.Variables {
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;

	using TelveTro.Common;
	using TelveTro.Common.Reports.Formulas;
	using TelveTro.PracticeSchema.Resources.Reports;

	using JetBrains.Annotations;

	[CustomVariable("Aggregate Function")]
	[VariableTypeDefinition(false, typeof(StringParameter), typeof(ParameterItemBase), typeof(Value))]
	[VariableTypeDefinition(false, typeof(StringParameter), typeof(ParameterItemBase), typeof(Value), typeof(Value))]
	public class AggregateFunctionVariable : DecimalVariableWithTWF, IDecimalVariableBuildingDataColumnExpressionWithFormulaParameters {
		/// <summary>
		/// Created on first use of Utility and reused for the life of the instance.
		/// </summary>
		private TelveTro.PracticeSchema.Reports.Variables.DataVariables.PracticeReportVariableUtility _utility;

		public AggregateFunctionVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula) {
		}

		/// <summary>
		/// Returns this same instance, typed as DecimalVariable.
		/// </summary>
		public DecimalVariable DecimalVariable {
			get { return this; }
		}

		#region Data Column Expressions

		/// <summary>
		/// Compared with VariableName at the start of the build; any other name is rejected.
		/// </summary>
		public const string Name = "Aggregate Function";

		/// <summary>
		/// Use to obtain chart series as a string expression.
		/// </summary>
		public const int ExtractChartSeriesFormulaKludge = Int32.MaxValue;

		protected override string BuildDataColumnExpression() {
			if (this.VariableName != AggregateFunctionVariable.Name) {
				throw new VariableNotSupportedException(this);
			}
			bool returnZeroForDL2 = false;
			int detailLineNumber = this.GetDetailLineParameter(ref returnZeroForDL2);
			// The function name is written verbatim into the SQL, so it must appear in
			// AggregateFunction.List.
			string aggregateFunction = this.Parameters[0].StringRepresentation;
			if (!TelveTro.PracticeSchema.Reports.Variables.Data.AggregateFunction.List.Contains(aggregateFunction)) {
				throw new ParameterNotSupportedException(this, VariableStrings.ParameterName_SummaryFunction);
			}
			ParameterItemBase summaryFormulaParameter = this.Parameters[1];
			if (ContainsAggregateFunctionVariable(summaryFormulaParameter)) {
				throw PracticeVariable.GetNotSupportedException(VariableStrings.ErrorFormat_Variable_CannotBeNested, this);
			}
			// The text of parameter 1 is wrapped in brackets so it can be checked as a formula.
			string summaryFormula = GetSummaryFormulaText(this);
			if (!PracticeFormulaUtility.FormulaIsNumericDataType(summaryFormula, base.CommonFormulaEngine, false)) {
				throw PracticeVariable.GetNotSupportedException(VariableStrings.ErrorFormat_Variable_Parameter_NotNumeric, this, VariableStrings.ParameterName_SummaryFormula);
			}
			if (detailLineNumber > 0) {
				summaryFormula = (detailLineNumber == 1) ? Utility.ReportEngine.DetailLine2Info.GetDetailLine1Formula(summaryFormula) : Utility.ReportEngine.DetailLine2Info.GetDetailLine2Formula(summaryFormula);
				summaryFormulaParameter = (ParameterItemBase)TextWithFormulasUtility.GetSingleParsedFormula(summaryFormula, this.FormulaEngine);
			}
			string dataColumnExpression = TWFUtility.GetDataColumnExpression(this, summaryFormulaParameter, VariableStrings.ParameterName_SummaryFormula(this.LanguageInfo));
			if (dataColumnExpression == null) {
				throw new ParameterNotSupportedException(this, VariableStrings.ParameterName_SummaryFormula);
			}
			int groupLevel = InvariantCulture.ToInt32(this.Parameters[2].StringRepresentation);
			// Int32.MaxValue during report preparation returns the bare expression, with no
			// aggregate and no window.
			if (groupLevel == ExtractChartSeriesFormulaKludge && Utility.ReportEngine.IsPrepareReportsInProcess) {
				return dataColumnExpression;
			}
			dataColumnExpression = StringFormatter.Format("{0}({1})", aggregateFunction, dataColumnExpression);
			ReadOnlyCollection<TelveTro.PracticeSchema.Reports.Variables.Data.SummaryGrouping> summaryGroupingList = Utility.ReportEngine.SummaryGroupingList;
			// The requested level is resolved against the report's grouping list; a negative
			// result means no usable level.
			groupLevel = Utility.ReportEngine.GetMaximumGroupLevel(summaryGroupingList, groupLevel);
			if (groupLevel < 0) {
				throw new ParameterNotSupportedException(this, VariableStrings.ParameterName_SummaryGrouping);
			}
			string partitionBy = String.Empty;
			// Index 0 is skipped. Any expression already contained in the list, even as a
			// substring, is not added again. For example, levels 1 and 2 giving "c.Office" and
			// "c.Partner" produce "c.Office, c.Partner".
			for (int groupingLevelIndex = 1; groupingLevelIndex <= groupLevel; groupingLevelIndex++) {
				string groupingExpression = this.GetGroupingExpression(summaryGroupingList[groupingLevelIndex].Formula);
				if (groupingExpression != null && !StringOrdinal.Contains(partitionBy, groupingExpression))
					partitionBy += (partitionBy.Length == 0 ? string.Empty : ", ") + groupingExpression;
			}
			// With no grouping columns, the firm key becomes the partition, so the aggregate spans
			// the whole firm. When the firm key leads a longer list, it is removed as redundant.
			string keyColumns = base.GetDataColumnExpression("[Key(Firm)]");
			if (partitionBy.Length == 0)
				partitionBy = keyColumns;
			else if (StringOrdinal.StartsWith(partitionBy, keyColumns + ", "))
				partitionBy = partitionBy.Replace(keyColumns + ", ", String.Empty);
			if (returnZeroForDL2)
				return "0";
			// For example: "(Sum(x) over (partition by c.Office))".
			return StringFormatter.Format("({0} over (partition by {1}))", dataColumnExpression, partitionBy);
		}

		private TelveTro.PracticeSchema.Reports.Variables.DataVariables.PracticeReportVariableUtility Utility {
			get {
				if (_utility == null) {
					_utility = new TelveTro.PracticeSchema.Reports.Variables.DataVariables.PracticeReportVariableUtility(base.CommonFormulaEngine);
				}
				return _utility;
			}
		}

		private int GetDetailLineParameter(ref bool returnZeroForDL2) {
			int detailLine = 0;
			if (this.Parameters.Length == 4) {
				detailLine = InvariantCulture.ToInt32(this.Parameters[3].StringRepresentation);
				if (detailLine < 1 || detailLine > 2 || !Utility.ReportEngine.DetailLine2Info.IsAllowed) {
					throw new ParameterNotSupportedException(this, VariableStrings.ParameterName_DetailLine);
				}
			}
			if (!Utility.ReportEngine.DetailLine2Info.IsSelected) {
				returnZeroForDL2 = (detailLine == 2);
				return 0;
			}
			return detailLine <= 0 ? 1 : detailLine;
		}

		/// <summary>
		/// Returns the SQL column for one grouping formula, or null when the grouping yields the
		/// literal ''. Plain formulas are translated for a subreport; grouping string variables are
		/// resolved through their inner parsed variable.
		/// </summary>
		private string GetGroupingExpression(string groupingFormula) {
			string originalFormula = groupingFormula;
			TelveTro.PracticeSchema.Reports.Variables.DataVariables.GroupingStringVariable groupingStringVariable = Utility.GroupingStringVariable(groupingFormula);
			string groupingDataExpression;
			if (groupingStringVariable == null) {
				groupingFormula = Utility.ReportEngine.TranslateGroupingFormulaForSubReport(groupingFormula);
				// A null result means the formula cannot be translated for the subreport.
				if (groupingFormula == null) {
					throw PracticeVariable.GetNotSupportedException(VariableStrings.ErrorFormat_Variable_Formula_CannotTranslate, this, originalFormula);
				}
				groupingFormula = PracticeFormulaUtility.StripBrackets(groupingFormula);
				groupingDataExpression = this.GetDataColumnExpressionWithoutDateFormat(groupingFormula);
			}
			else {
				groupingDataExpression = groupingStringVariable.DataColumnExpression;
				// A grouping that is the empty literal adds no partition column; the caller skips
				// the null.
				if (groupingDataExpression == "''") {
					return null;
				}
				if (groupingDataExpression == this.PracticeFormulaEngine.PoundErrorForSql) {
					throw PracticeVariable.GetNotSupportedException(VariableStrings.ErrorFormat_Variable_Formula_CannotTranslateGrouping, this, originalFormula);
				}
				PracticeVariable parsedVariable = (PracticeVariable)groupingStringVariable.ParsedFormulaWithinTWF();
				groupingDataExpression = parsedVariable.DataColumnExpression;
				// An empty inner expression falls back to resolving the inner variable's text.
				// Terminology translation and schedule start time forms are rejected there.
				if (groupingDataExpression.Length > 0) {
					if (TelveTro.PracticeSchema.Reports.Variables.DataVariables.GroupingStringVariable.IsSpecialStringVariableGroupDescription(parsedVariable)) {
						groupingDataExpression = StringVariable.GetIsNullExpression(groupingDataExpression);
					}
				}
				else {
					groupingFormula = parsedVariable.StringRepresentation;
					if (StringOrdinal.StartsWith(groupingFormula, "Translate Terms(Description(")) {
						throw PracticeVariable.GetNotSupportedException(VariableStrings.ErrorFormat_Variable_Formula_CannotTranslateTerminology, this, originalFormula);
					}
					if (StringOrdinal.Contains(groupingFormula, "Schedule Entry Start Time(Schedule Entry)")) {
						throw PracticeVariable.GetNotSupportedException(VariableStrings.ErrorFormat_Variable_Formula_CannotTranslateDate, this, originalFormula);
					}
					groupingDataExpression = GetDataColumnExpressionWithoutDateFormat(groupingFormula);
				}
			}
			// The result must be at least three characters long and contain a dot. For example,
			// "abc" is rejected.
			if (groupingDataExpression.Length < 3 || !StringOrdinal.Contains(groupingDataExpression, ".")) {
				throw PracticeVariable.GetNotSupportedException(VariableStrings.ErrorFormat_Variable_Formula_Expression_CannotObtainGrouping, this, originalFormula, groupingDataExpression);
			}
			return groupingDataExpression;
		}

		/// <summary>
		/// A date format wrapper is replaced by its date parameter, so the partition uses the raw
		/// date column rather than a formatted string.
		/// </summary>
		private string GetDataColumnExpressionWithoutDateFormat(string groupingFormula) {
			// strip out the date format if any and bracket...
			if (DateFunctionVariable.IsDateFormatVariable(groupingFormula)) {
				groupingFormula = DateFunctionVariable.GetDateFormatParameter(groupingFormula);
			}
			return base.GetDataColumnExpression("[" + groupingFormula + "]");
		}

		/// <summary>
		/// Searches Formula items and each branch of an IfVariable recursively. Any other parameter
		/// kind counts as not containing an aggregate.
		/// </summary>
		private static bool ContainsAggregateFunctionVariable(ParameterItemBase parameter) {
			if (parameter is AggregateFunctionVariable) {
				return true;
			}
			Formula formula = parameter as Formula;
			if (formula != null) {
				if (formula.ParsedFormula.Count > 0) {
					if (formula.ParsedFormula.Cast<object>().Any(item => {
						ParameterItemBase parameterItem = item as ParameterItemBase;
						return parameterItem != null && AggregateFunctionVariable.ContainsAggregateFunctionVariable(parameterItem);
					})) {
						return true;
					}
				}
			}
			else {
				IfVariable ifVariable = parameter as IfVariable;
				if (ifVariable != null) {
					if (ContainsAggregateFunctionVariable(ifVariable.Condition) || ContainsAggregateFunctionVariable(ifVariable.ValueIfTrue) || ContainsAggregateFunctionVariable(ifVariable.ValueIfFalse)) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// For example, (true, false, "[A]", 2, "[B]", 0) gives "[100 * Aggregate Function(Sum,
		/// [A], 2) / Aggregate Function(Sum, [B], 0)]". When isInteger is set, the divisor is
		/// multiplied by 1.0 so SQL does not use integer division.
		/// </summary>
		private static string FormatRatioOfSums(bool isPercent, bool isInteger, string dividendFormula, int dividendLevel, string divisorFormula, int divisorLevel) {
			string numerator = InvariantCulture.Format((isPercent ? "100 * " : String.Empty) + "Aggregate Function(Sum, {0}, {1})", dividendFormula, dividendLevel);
			string denominator = InvariantCulture.Format(isInteger ? "(1.0 * Aggregate Function(Sum, {0}, {1}))" : "Aggregate Function(Sum, {0}, {1})", divisorFormula, divisorLevel);
			return StringFormatter.Format("[{0} / {1}]", numerator, denominator);
		}		

		/// <summary>
		/// A null detailLine leaves out the fourth argument, which matches the three-parameter
		/// form.
		/// </summary>
		public static string FormatFormula(string summaryFunction, string summaryFormula, int groupLevel, int? detailLine) {
			if (detailLine == null)
				return InvariantCulture.Format("[Aggregate Function({0}, {1}, {2})]", summaryFunction, summaryFormula, groupLevel);
			else
				return InvariantCulture.Format("[Aggregate Function({0}, {1}, {2}, {3})]", summaryFunction, summaryFormula, groupLevel, detailLine.Value);
		}

		public static string FormatSum(string decimalFormula, int groupLevel) {
			return AggregateFunctionVariable.FormatFormula("Sum", decimalFormula, groupLevel, null);
		}

		/// <summary>
		/// The divisor uses level 0, which falls back to the firm-key partition. The result is each
		/// group's sum as a percentage of the firm-wide sum.
		/// </summary>
		public static string DetailPercentOfTotal(string decimalFormula, int groupLevel) {
			return AggregateFunctionVariable.FormatRatioOfSums(true, false, decimalFormula, groupLevel, decimalFormula, 0);
		}

		public static string DetailPercentOfSums(string dividendFormula, string divisorFormula, int groupLevel) {
			return AggregateFunctionVariable.FormatRatioOfSums(true, false, dividendFormula, groupLevel, divisorFormula, groupLevel);
		}

		public static string DetailRatioOfSums(string dividendFormula, string divisorFormula, int groupLevel) {
			return AggregateFunctionVariable.FormatRatioOfSums(false, false, dividendFormula, groupLevel, divisorFormula, groupLevel);
		}

		public static string DetailRatioOfIntegerSums(string dividendFormula, string divisorFormula, int groupLevel) {
			return AggregateFunctionVariable.FormatRatioOfSums(false, true, dividendFormula, groupLevel, divisorFormula, groupLevel);
		}

		/// <summary>
		/// Returns null for a null variable, and otherwise the bracketed text of the summary
		/// formula parameter.
		/// </summary>
		public static string GetSummaryFormulaText([CanBeNull] AggregateFunctionVariable aggregateFunctionVariable) {
			if (aggregateFunctionVariable == null) {
				return null;
			}
			ParameterItemBase parameterItemBase = aggregateFunctionVariable.Parameters[1];
			return "[" + parameterItemBase.StringRepresentation + "]";
		}
		#endregion
	}
}
