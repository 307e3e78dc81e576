using System;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// Converts a variety of types into the string version of that numeric type.
	/// </summary>
	[CustomVariable("Number Format")]
	[VariableTypeDefinition(false, typeof(ParameterItemBase), typeof(StringInQuotes))]
	public class DecimalStringVariable : StringVariableWithTWF
	{
		private string _outputFormat;

		/// <summary>
		/// Initializes a new instance of the <see cref="DecimalStringVariable" /> class.
		/// </summary>
		public DecimalStringVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{}

		#region PracticeVariable overrides

		/// <summary>
		/// Returns the column expression for this variable.
		/// </summary>
		protected override string BuildDataColumnExpression()
		{
			// The formula helper must be initialized before its columns can be loaded; the call is
			// idempotent, so evaluation may run it again.
			InitializeTextWithFormulas();
			TWFUtility.LoadDataColumns();

			// Derivations do not have a specific data column.
			return String.Empty;
		}

		/// <summary>
		/// Evaluates this variable.
		/// </summary>
		public override object EvaluateVariable()
		{
			if (VariableName != "Number Format")
			{
				throw new VariableNotSupportedException(this);
			}

			InitializeTextWithFormulas();
			object value = TWFUtility.InvalidateAndEvaluate();

			decimal? decimalVal = DecimalVariable.GetDecimalValue(value);
			// Values that cannot be read as a decimal are passed through unformatted rather than
			// failing.
			if (!decimalVal.HasValue)
			{
				return value;
			}

			try
			{
				return PracticeFormulaEngine.FormatToString(decimalVal.Value, _outputFormat);
			}
			catch (FormatException)
			{
				// A bad format pattern makes the pattern text itself the displayed result instead
				// of raising an error.
				return _outputFormat;
			}
		}

		/// <summary>
		/// Variables are generally recalculated when their parameters are recalculated.
		/// <remarks>Please override this method if you need fine-grained control over
		/// which variables are recalculated and when.</remarks>
		/// </summary>
		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			return ShouldRecalculate(reason, Parameters);
		}

		#endregion

		#region Parametric Decimal String Variable Method

		private void InitializeTextWithFormulas()
		{
			if (TWFUtility.IsInitialized())
			{
				return;
			}

			TWFUtility.Initialize(
				this,
				Parameters[0],
				VariableStrings.ParameterName_NumericFormula(LanguageInfo));

			// The cast assumes the second parameter is a quoted string, as the type definition
			// attribute requires; the raw text is then replaced by the engine's pattern.
			_outputFormat = ((StringInQuotes)Parameters[1]).Text; // not null checked when parameters are defined

			// We look to use the legacy number format style if it is applicable to this formula and formula engine
			_outputFormat = PracticeFormulaEngine.GetNumberFormatPattern(_outputFormat, this);
		}

		/// <summary>Helper method to produce the Number Format Variable string</summary>
		public static string GetNumberFormat(string dateFormula, string outputFormatType)
		{
			// Only these four format strings are accepted; anything else throws, so callers must
			// pass one of them exactly.
			if (outputFormatType != "Number.2,p" && outputFormatType != "Number.2,-" && outputFormatType != "Currency.2,-" && outputFormatType != "Percentage.2,-") // Compatibility
			{
				throw new ArgumentException("outputFormatType != default");
			}

			return InvariantCulture.Format("[Number Format({0}, \"{1}\")]", dateFormula, outputFormatType);
		}

		/// <summary>
		/// Tests if the specified formula is a Number Format variable with a numeric parameter.
		/// </summary>
		public static bool IsSingleNumberFormatVariableWithNumericParameter(string formula, FormulaEngine formulaEngine)
		{
			if (StringOrdinal.StartsWith(formula, "[Number Format("))
			{
				var variable = PracticeFormulaUtility.GetSingleVariableFromSingleFormula(formula, formulaEngine) as DecimalStringVariable;
				if (variable != null && variable.VariableName == "Number Format")
				{
					// DecimalStringVariable has a numeric formula.
					string variableFormula = "[" + variable.Parameters[0].StringRepresentation + "]";
					return PracticeFormulaUtility.FormulaIsNumericDataType(variableFormula, formulaEngine, false);
				}
			}

			return false;
		}

		#endregion
	}
}
