/*
 * Answers four yes/no report questions through PracticeReportVariableUtility: whether an option
 * equals a given value, whether a report-date or detail-line aging period exists, and whether a
 * detail line column exists. It contributes an empty data column expression, and it asks to be
 * recalculated only when its evaluated value was used in a formula data column expression.
 */
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Common;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
	[CustomVariable("Report Option Equals")]
	[CustomVariable("Report Date Aging Exists")]
	[CustomVariable("Detail Line Aging Exists")]
	[CustomVariable("Detail Line Column Exists")]
	[VariableTypeDefinition(required: false, parameterTypeGroup: new[] { typeof(StringParameter) })]
	[VariableTypeDefinition(required: false, parameterTypeGroup: new[] { typeof(StringParameter), typeof(StringParameter) })]
	public class ReportOptionBooleanVariable : BooleanVariable, IStringVariableWithBlankDataColumnExpressionAndConstantValue
	{
		private readonly PracticeReportVariableUtility _utility;

		public ReportOptionBooleanVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
			_utility = new PracticeReportVariableUtility(CommonFormulaEngine);
		}

		// ShouldRecalculate returns this flag unchanged, whatever the reason.
		public bool UsedEvaluatedValueInFormulaDataColumnExpression { get; set; }

		protected override string BuildDataColumnExpression()
		{
			return string.Empty;
		}

		public override object EvaluateVariable()
		{
			// "Report Date Aging Exists" takes only the period offset; every other name needs
			// exactly two parameters.
			var parameterCount = VariableName == "Report Date Aging Exists" ? 1 : 2;
			if (Parameters.Length != parameterCount)
				throw new ParameterNotSupportedException(this);

			switch (VariableName)
			{
				case "Report Option Equals":
					var parameterItemBase = Parameters[0];
					string sendBack;

					var parameterString = parameterItemBase.StringRepresentation;
					// Detail line option names are answered with the invariant text of
					// IsRequiredOptionBlankOrSelected. All other names use the option's value
					// text, and the comparison ignores case.
					if (parameterString == "DetailLine1" || parameterString == "DetailLine1BalanceForward" || parameterString == "DetailLine2")
						sendBack = InvariantCulture.ToString(_utility.ReportOptions.IsRequiredOptionBlankOrSelected(parameterString));
					else
						sendBack = _utility.GetOptionValueString(parameterString);

					return StringOrdinal.EqualsIgnoreCase(sendBack, Parameters[1].StringRepresentation);
				case "Report Date Aging Exists":
					// Checks whether the end of the offset period, counted from the report date,
					// exists.
					return _utility.DoesPeriodDateExist(_utility.ReportDate, Parameters[0], false);
				case "Detail Line Aging Exists":
					// The first parameter is the detail line number and the second is the period
					// offset from that line's to date.
					DetailLineOption detailLineOption = _utility.DetailLineOption(this);
					object detailLineDate = _utility.DetailLineDate(detailLineOption, false);
					return _utility.DoesPeriodDateExist(detailLineDate, Parameters[1], false);
				case "Detail Line Column Exists":
					// A column exists when its range does not run past the detail line to date.
					return _utility.DetailLineColumnDateRange(this) != null;
				default:
					throw new VariableNotSupportedException(this);
			}
		}

		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			return UsedEvaluatedValueInFormulaDataColumnExpression;
		}
	}
}
