using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>Returns boolean values from the Sheet Entry table for the current row.</summary>
	//	Sheet Entry Activity Method Is Expense
	//	Sheet Entry Activity Method Is Time
	[CustomVariable(@"Sheet Entry Activity Method Is Expense")]
	[CustomVariable(@"Sheet Entry Activity Method Is Time")]
	[EntityTableName(@"Sheet_Entry")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class SheetEntryBooleanVariable: BooleanVariable
	{
		public SheetEntryBooleanVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula) { }

		protected override string BuildDataColumnExpression()
		{
			string parameterText = SingleParameterRowVariableText;

			// Expense is the inverse of the time test, so both names share one case expression
			// with swapped results.
			if (VariableName == @"Sheet Entry Activity Method Is Expense")
				return GetSheetEntryIsTimeCaseWhen(parameterText, @"0", @"1");

			if (VariableName == @"Sheet Entry Activity Method Is Time")
				return GetSheetEntryIsTimeCaseWhen(parameterText, @"1", @"0");

			// Any other name reaching this class is rejected.
			throw new VariableNotSupportedException(this);
		}
	}
}
