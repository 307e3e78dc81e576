/*
 * Builds SQL for three invoice decimal names from the invoice row parameter. The billed total adds
 * the time, expense and progress amounts billed. The other two names both return the invoice
 * discount negated; the one whose name starts with "-" is hidden from the tree.
 */
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Invoice Amount Billed")]
	[CustomVariable("Invoice Discount Negated")]
	[CustomVariable("-Invoice Discount", ShowInTree.Never)]
	[EntityTableName("Invoice")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class InvoiceDecimalVariable : DecimalVariable
	{
		#region Construction

		public InvoiceDecimalVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters,
			Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
		{
		}

		#endregion

		#region Overrides

		protected override string BuildDataColumnExpression()
		{
			string rowVariableExpression = this.SingleParameterRowVariableText;

			if (this.VariableName == "Invoice Amount Billed")
			{
				// For example, 200 time + 50 expense + 0 progress gives 250. The outer parentheses
				// keep the sum grouped inside larger expressions.
				return StringFormatter.Format("({0} + {1} + {2})",
				                              this.GetDataColumnExpression("[Invoice time amount billed({0})]", rowVariableExpression),
				                              this.GetDataColumnExpression("[Invoice expense amount billed({0})]", rowVariableExpression),
				                              this.GetDataColumnExpression("[Invoice progress amount billed({0})]", rowVariableExpression));
			}
			else if (this.VariableName == "Invoice Discount Negated" || this.VariableName == "-Invoice Discount")
			{
				// Multiplying by -1 flips the sign, so a discount of 25 yields -25.
				return StringFormatter.Format("(-1 * {0})",
				                              this.GetDataColumnExpression("[Invoice discount({0})]", rowVariableExpression));
			}
			else
			{
				// Any other name is rejected.
				throw new VariableNotSupportedException(this);
			}
		}

		#endregion
	}
}
