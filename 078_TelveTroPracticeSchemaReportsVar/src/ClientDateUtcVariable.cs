using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// A convenience for creating Client utc dates/date-times.
	/// </summary>
	[CustomVariable("Client Complexity Event Date")]
	[EntityTableName("Client")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class ClientDateUtcVariable : DateUtcVariable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ClientDateUtcVariable" /> class.
		/// </summary>
		public ClientDateUtcVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{}
	}
}
