using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>Returns boolean values from the Invoice table for the current row.</summary>
	//	Invoice Has Discount
	//	Invoice Has Surcharge
	//	Invoice Has Sales Tax
	//	Invoice Has Service Tax
	//	Invoice Is Digita Proforma
	//	Invoice Is Credit Note
	//	Invoice Is Refund
	[CustomVariable(@"Invoice Has Discount")]
	[CustomVariable(@"Invoice Has Surcharge")]
	[CustomVariable(@"Invoice Has Sales Tax")]
	[CustomVariable(@"Invoice Has Service Tax", ShowInTree.IsNotDigitaPM)]
	[CustomVariable(@"Invoice Is Digita Proforma", ShowInTree.Never)]
	[CustomVariable(@"Invoice Is Credit Note", ShowInTree.Never)]
	[CustomVariable(@"Invoice Is Refund", ShowInTree.Never)]
	[EntityTableName(@"Invoice")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class InvoiceBooleanVariable : BooleanVariable
	{
		public InvoiceBooleanVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula) { }

		protected override string BuildDataColumnExpression()
		{
			string parameterText = SingleParameterRowVariableText;

			// Verify that VariableName matches one of the variable names in the CustomVariable attributes above.

			if (VariableNameStartsWith(@"Invoice Has "))
			{
				// [Invoice ??????(<Current Table>)]
				string variableName = VariableNameStripToLower(@"Invoice Has ");
				string expression = StringFormatter.Format(@"[Invoice {0}({1})]", variableName, parameterText);
				return GetDataColumnExpressionForCaseWhenBoolean(expression, @"<> 0", true);
			}
			// The ledger entry subtype keys 14 and 15 are treated as proforma, 16 and 17 as credit
			// notes and 18 as refunds.
			if (VariableName == @"Invoice Is Digita Proforma")
			{
				// [Invoice ledger entry subtype KEY(<Current Table>)]
				return GetDataColumnExpressionForCaseWhenBoolean(StringFormatter.Format(@"[Invoice ledger entry subtype KEY({0})]", parameterText),
					@"in (14,15)", false);
			}
			if (VariableName == @"Invoice Is Credit Note")
			{
				// [Invoice ledger entry subtype KEY(<Current Table>)]
				return GetDataColumnExpressionForCaseWhenBoolean(StringFormatter.Format(@"[Invoice ledger entry subtype KEY({0})]", parameterText),
					@"in (16,17)", false);
			}
			if (VariableName == @"Invoice Is Refund")
			{
				// [Invoice ledger entry subtype KEY(<Current Table>)]
				return GetDataColumnExpressionForCaseWhenBoolean(StringFormatter.Format(@"[Invoice ledger entry subtype KEY({0})]", parameterText),
					@"in (18)", false);
			}

			// Names not matched above are rejected rather than returning an empty expression.
			throw new VariableNotSupportedException(this);
		}
	}
}
