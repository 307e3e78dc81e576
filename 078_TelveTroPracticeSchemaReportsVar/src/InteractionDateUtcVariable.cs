using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// A convenience for creating Interaction utc dates/date-times.
	/// </summary>
	[CustomVariable("Interaction Entry Date")]
	[EntityTableName("Interaction")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class InteractionDateUtcVariable : DateUtcVariable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="InteractionDateUtcVariable" /> class.
		/// </summary>
		public InteractionDateUtcVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{}
	}
}
