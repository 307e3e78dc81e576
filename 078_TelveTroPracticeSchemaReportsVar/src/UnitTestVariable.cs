/*
 * Produces test output text, either the quoted prefix alone or the prefix wrapped around another
 * variable's value and followed by that variable's text in brackets. The SQL path and the
 * in-memory path build the same shape. Recalculation defers to the wrapped variable, if there is
 * one.
 */
using TelveTro.Common;
using TelveTro.Common.DataAccess;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using System;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>Returns text used to begin Unit Test.</summary>
	//	Unit Test Output("...")
	//	Unit Test Output("...", <variable>)
	[CustomVariable(@"Unit Test Output")]
	[VariableTypeDefinition(false, typeof(StringInQuotes))]
	[VariableTypeDefinition(false, typeof(StringInQuotes), typeof(CustomFieldValueVariable))]
	[VariableTypeDefinition(false, typeof(StringInQuotes), typeof(DateVariable))]
	[VariableTypeDefinition(false, typeof(StringInQuotes), typeof(DecimalVariable))]
	[VariableTypeDefinition(false, typeof(StringInQuotes), typeof(StringVariable))]
	public class UnitTestVariable : StringVariable
	{
		public UnitTestVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula) { }

		private string _outputPrefix;
		private PracticeVariable _practiceVariable;
		/// <summary>
		/// The prefix is taken from the first parameter once and then cached.
		/// </summary>
		private string OutputPrefix { get {if( _outputPrefix == null) _outputPrefix = ((StringInQuotes)Parameters[0]).Text; return _outputPrefix; } }
		/// <summary>
		/// The wrapped variable exists only when there are two parameters. Otherwise it stays null,
		/// and every member then falls back to the prefix alone.
		/// </summary>
		private PracticeVariable PracticeVariable { get { if (_practiceVariable == null && Parameters.Length == 2) _practiceVariable = (PracticeVariable)Parameters[1]; return _practiceVariable; } }
		private string PracticeVariableStringRepresentation { get { return PracticeVariable.StringRepresentation; } }

		protected override string BuildDataColumnExpression()
		{
			// Verify that VariableName matches the name in the CustomVariable attribute above.
			if (VariableName != @"Unit Test Output")
				throw new VariableNotSupportedException(this);

			// The prefix is escaped so it can sit inside a SQL string literal.
			string escapedOutputPrefix = OutputPrefix == null ? null : StringTools.EscapeForSql(OutputPrefix);

			if (PracticeVariable == null)
				return @"'" + escapedOutputPrefix + @"'";

			// The wrapped variable's data column must be loaded before its expression is read. An
			// empty expression makes this result empty too.
			PracticeFormulaEngine.LoadDataColumn(PracticeVariable);
			string practiceVariableExpression = PracticeVariable.DataColumnExpression;
			if (practiceVariableExpression.Length == 0)
				return String.Empty;
			// Dates become 19-character text using style 121, and numerics are converted to
			// nvarchar. Other types pass through unchanged.
			CustomFormulaDataType? dataType = PracticeFormula.GetItemDataType(PracticeVariable);
			if (dataType == null)
				throw new NotSupportedException(@"Data type for " + practiceVariableExpression + @" is not supported.");
			switch (dataType.Value)
			{
				case CustomFormulaDataType.Date:
					// Convert into an ISO 8601 datetime string.
					practiceVariableExpression = StringFormatter.Format(@"convert(nvarchar(19), {0}, 121)", practiceVariableExpression);
					break;
				case CustomFormulaDataType.Numeric:
					// Decimals are sometimes returned in scientific notation, which is not desired.
					practiceVariableExpression = StringFormatter.Format(@"convert(nvarchar(19), {0})", practiceVariableExpression);
					break;
			}

			// For example, prefix X, value 5 and variable text Foo give X5X[Foo].
			return StringFormatter.Format(@"('{1}' + {0} + '{1}[{2}]')", GetIsNullExpression(practiceVariableExpression), escapedOutputPrefix, StringTools.EscapeForSql(PracticeVariableStringRepresentation));
		}

		public override object EvaluateVariable()
		{
			if (PracticeVariable == null)
				return OutputPrefix;
			// Builds the same shape as the SQL path, from the wrapped variable's evaluated value.
			return InvariantCulture.Format(@"{1}{0}{1}[{2}]", PracticeVariable.EvaluateVariable(), OutputPrefix, PracticeVariableStringRepresentation);
		}

		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			// With no wrapped variable there is nothing to change, so it never recalculates.
			if (PracticeVariable == null)
				return false;
			return PracticeVariable.ShouldRecalculate(reason);
		}
	}
}
