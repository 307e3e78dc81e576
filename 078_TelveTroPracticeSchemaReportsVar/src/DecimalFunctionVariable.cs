/*
 * Implements Abs, Truncate, Round, Max and Min over one or two formula parameters, both as an SQL
 * expression and as an evaluated value. The inherited TWFUtility handles the first operand.
 * _twfUtility2 handles the second and exists only for two-parameter functions. GetValidParameters
 * checks the parameter count per function name and creates the second utility. Once TWFUtility is
 * initialized it returns null instead, so evaluation skips re-initialization, while
 * BuildDataColumnExpression then throws InvalidOperationException. Dispose releases the second
 * utility once, under a lock.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Abs")]
	[CustomVariable("Max")]
	[CustomVariable("Min")]
	[CustomVariable("Round")]
	[CustomVariable("Truncate")]

	[VariableTypeDefinition //	Abs([ParameterItemBase])
		(false,
			typeof(ParameterItemBase))]
	[VariableTypeDefinition //	Abs([ParameterItemBase], [ParameterItemBase])
		(false,
			typeof(ParameterItemBase), typeof(ParameterItemBase))]
	public class DecimalFunctionVariable : DecimalVariableWithTWF, IDecimalVariableBuildingDataColumnExpressionWithFormulaParameters
	{
		/// <summary>
		/// Used for the second parameter of, e.g., Round, Max and Min.
		/// </summary>
		private TextWithFormulasUtility? _twfUtility2;

		/// <summary>
		/// These flags make Dispose run its work once and return early on a nested or repeated
		/// call.
		/// </summary>
		private bool _isDisposed;
		private bool _isDisposing;

		public DecimalFunctionVariable([NotNull] VariableDefinition variableDefinition, [NotNull] ParameterItemBase[] parameters, [NotNull] Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		public DecimalVariable DecimalVariable => this;

		protected override void Dispose(bool disposing)
		{
			// The flags are read and set under the lock. The finally block still disposes the base
			// and marks the object disposed if disposing the second utility throws.
			lock (this)
			{
				if (_isDisposed || _isDisposing)
				{
					return;
				}

				try
				{
					_isDisposing = true;

					if (disposing && _twfUtility2 != null)
					{
						_twfUtility2.Dispose();
					}
				}
				finally
				{
					base.Dispose(disposing);
					_isDisposed = true;
					_isDisposing = false;
				}
			}
		}

		protected override string? BuildDataColumnExpression()
		{
			(ParameterItemBase parameterItemBase1, ParameterItemBase? parameterItemBase2)? validParameters = GetValidParameters() ?? throw new InvalidOperationException();
			
			string? dataColumnExpression2 = null;
			// Both operands must be numeric formulas with an SQL expression, otherwise an empty
			// string is returned. A missing second utility counts as success.
			bool gotDataColumnExpression1 = GotNumericDataColumnExpression(TWFUtility, validParameters, true, out string? dataColumnExpression1);

			bool gotDataColumnExpression2 = _twfUtility2 == null ||
			                                GotNumericDataColumnExpression(_twfUtility2, validParameters, false,
				                                out dataColumnExpression2);

			if (!gotDataColumnExpression1 || !gotDataColumnExpression2)
			{
				return string.Empty;
			}
			
			switch (VariableName)
			{
				case "Abs":
					return StringFormatter.Format("abs({0})", dataColumnExpression1);
				case "Truncate":
					// Truncate calls GetRoundExpression with no places expression, which switches
					// it to truncation at 0 places.
					return GetRoundExpression(dataColumnExpression1);
				case "Max":
					return GetMaxOrMinCaseWhen(dataColumnExpression1, dataColumnExpression2, true);
				case "Min":
					return GetMaxOrMinCaseWhen(dataColumnExpression1, dataColumnExpression2, false);
				case "Round":
					return GetRoundExpression(dataColumnExpression1, dataColumnExpression2);
				default: 
					throw new VariableNotSupportedException(this);
			}
		}

		public override object? EvaluateVariable()
		{
			(ParameterItemBase parameterItemBase1, ParameterItemBase? parameterItemBase2)? validParameters = GetValidParameters();

			object? result1 = EvaluateTextWithFormulas(TWFUtility, validParameters, true);
			object? result2 = _twfUtility2 == null ? null : EvaluateTextWithFormulas(_twfUtility2, validParameters, false);
			
			// If the first result has no decimal value, it is returned unchanged. Non-numeric
			// results pass through this way.
			decimal? value = GetDecimalValue(result1);

			if (value == null)
			{
				return result1;
			}

			// Without a second utility only Abs and Truncate apply. Max, Min and Round always have
			// a second utility, because validation requires a second parameter for them.
			if (_twfUtility2 == null)
			{
				switch (VariableName)
				{
					case "Abs":
						return System.Math.Abs(value.Value);
					case "Truncate":
						return System.Math.Truncate(value.Value);
					default:
						throw new VariableNotSupportedException(this);
				}
			}
			
			decimal? value2 = GetDecimalValue(result2);
			
			// If the second operand is not decimal, the first result is returned unchanged.
			if (value2 == null)
			{
				return result1;
			}
			
			switch (VariableName)
			{
				case "Max":
					return System.Math.Max(value.Value, value2.Value);
				case "Min":
					return System.Math.Min(value.Value, value2.Value);
				case "Round":
					// The place count is clamped to 0..28, the largest scale System.Decimal
					// supports. For example, -3 becomes 0 and 40 becomes 28.
					int places = System.Math.Min(System.Math.Max(InvariantCulture.ToInt32(value2.Value), 0), 28);
					return MathTools.Round(value.Value, places);
			}

			throw new VariableNotSupportedException(this);
		}

		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			return ShouldRecalculatePerDataColumnExpression(reason);
		}

		[CanBeNull]
		private (ParameterItemBase Parameter1, ParameterItemBase? Parameter2)? GetValidParameters()
		{
			// Once TWFUtility is initialized, validation has already happened. The null result
			// tells callers to reuse the existing initialization.
			if (TWFUtility.IsInitialized())
			{
				// Need not check parameters within
				return null;
			}

			ParameterItemBase? parameter1 = Parameters.Length >= 1 ? Parameters[0] : null;
			ParameterItemBase? parameter2 = Parameters.Length == 2 ? Parameters[1] : null;
			
			if (parameter1 == null)
			{
				throw new ParameterNotSupportedException(this);
			}

			bool hasParameter2 = parameter2 != null;
			bool isAbsOrTruncate = VariableName == "Abs" || VariableName == "Truncate";
			bool isMaxOrMinOrRound = VariableName == "Max" || VariableName == "Min" || VariableName == "Round";
			
			// Abs and Truncate reject a second parameter, and Max, Min and Round require one. With
			// more than two parameters, parameter2 stays null.
			if (isAbsOrTruncate & hasParameter2 || isMaxOrMinOrRound && !hasParameter2)
			{
				throw new ParameterNotSupportedException(this);
			}
			
			if (!isAbsOrTruncate && !isMaxOrMinOrRound)
			{
				throw new VariableNotSupportedException(this);
			}

			if (hasParameter2)
			{
				// This second utility is how later code tells the two-operand path from the
				// one-operand path.
				_twfUtility2 = new TextWithFormulasUtility(CommonFormulaEngine);
			}

			return (parameter1, parameter2);
		}

		private object? EvaluateTextWithFormulas([NotNull] TextWithFormulasUtility twfUtility,
			[CanBeNull] (ParameterItemBase Parameter1, ParameterItemBase? Parameter2)? parameters, bool isItem1)
		{
			if (parameters != null)
			{
				ParameterItemBase parameterItemBase = isItem1 ? parameters.Value.Parameter1 : parameters.Value.Parameter2!;
				// The sub-parameter index is empty with one operand, and "1" or "2" by position
				// with two operands.
				string subParameterIndex = parameters.Value.Parameter2 == null ? string.Empty : isItem1 ? "1" : "2";
				twfUtility.Initialize(this, parameterItemBase, subParameterIndex);
			}

			return twfUtility.InvalidateAndEvaluate();
		}
		
		private bool GotNumericDataColumnExpression([NotNull] TextWithFormulasUtility twfUtility,
			[NotNull] (ParameterItemBase Parameter1, ParameterItemBase? Parameter2)? parameters, bool isItem1,
			out string? dataColumnExpression)
		{
			ParameterItemBase parameterItemBase = isItem1 ? parameters.Value.Parameter1 : parameters.Value.Parameter2!;
			string subParameterIndex = parameters.Value.Parameter2 == null ? string.Empty : isItem1 ? "1" : "2";
			
			// The parameter text is wrapped in brackets and checked as a formula for a numeric
			// type. The result is true only when that check passes and the utility returns an
			// expression.
			string formulaText1 = "[" + parameterItemBase.StringRepresentation + "]";
			bool isTextNumeric = PracticeFormulaUtility.FormulaIsNumericDataType(formulaText1, CommonFormulaEngine, false);

			dataColumnExpression = twfUtility.GetDataColumnExpression(this, parameterItemBase, subParameterIndex);
			
			return isTextNumeric && dataColumnExpression != null;
		}
		
		private string GetRoundExpression(string? dataColumnExpression1,
			string? dataColumnExpression2 = null)
		{
			// Precision starts at 19 for a numeric custom-field parameter and 38 otherwise, then
			// is raised to at least places + 17. For example, Round(x, 2) on a numeric field gives
			// "convert(decimal(19, 2), round(x, 2, 0))".
			int outputDataType = CustomFieldValueVariable.IsNumericDataType(Parameters[0]) ? 19 : 38;
			int places = 0;
			int isTruncation = 0;

			if (dataColumnExpression2 == null)
			{
				// For Truncate, the round is to 0 places with a third argument of 1, which SQL
				// Server's ROUND treats as truncation. This gives "convert(decimal(19, 0),
				// round(x, 0, 1))" for a numeric field.
				dataColumnExpression2 = "0";
				isTruncation = 1;
			}
			else
			{
				// If the places argument is not a literal Value, the scale is unknown, so a plain
				// round without conversion is returned.
				if (Parameters[1] is not Value value)
				{
					return StringFormatter.Format("round({0}, {1})", dataColumnExpression1, dataColumnExpression2);
				}

				places = value.ToInt32(null);
			}
			
			// The scale is clamped to 0..14, so places + 17 is at most 31.
			places = System.Math.Min(System.Math.Max(places, 0), 14);
			outputDataType = System.Math.Max(outputDataType, checked(places + 17));
			
			return InvariantCulture.Format("convert(decimal({3}, {4}), round({0}, {1}, {2}))",
				dataColumnExpression1, dataColumnExpression2, isTruncation, outputDataType, places);
		}

		private static string GetMaxOrMinCaseWhen(string? dataColumnExpression1, string? dataColumnExpression2, bool isMax)
		{
			// For example, Max(a, b) gives "(case when a > b then a else b end)". When either side
			// is NULL the comparison is not true, so b is returned.
			return StringFormatter.Format("(case when {1} {0} {2} then {1} else {2} end)", isMax ? ">" : "<", dataColumnExpression1, dataColumnExpression2);
		}
	}
}
