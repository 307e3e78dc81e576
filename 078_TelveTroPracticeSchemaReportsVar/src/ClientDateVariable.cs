/*
 * Returns the date of a client's last ledger entry as of a given date. It asks the shared
 * ClientLedgerEntryVariable helper for its entry_date column; that helper validates the client,
 * date and entry-type parameters and builds or reuses the join.
 */
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Client Last Ledger Entry Date")]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(DateVariable), typeof(StringParameter))]
	public class ClientDateVariable : DateVariable
	{
		#region Construction

		public ClientDateVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
		{
		}

		#endregion

		#region Overrides

		protected override string BuildDataColumnExpression()
		{
			// Get the data column expression for the supported variable

			if (this.VariableName == "Client Last Ledger Entry Date")
			{
				// - The client, as-of date and entry type parameters are required.

				string dataColumnExpression = ClientLedgerEntryVariable.BuildDataColumnExpression(this, "entry_date");

				// The value is "<alias>.entry_date". Bad parameters never reach here, because the
				// helper throws ParameterNotSupportedException first.
				return dataColumnExpression;
			}

			// Any other name is rejected.
			throw new VariableNotSupportedException(this);
		}

		#endregion
	}
}
