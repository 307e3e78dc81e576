using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// A convenience for creating Project_Event utc dates/date-times.
	/// </summary>
	[CustomVariable("Project Completion Event Recorded Date")]
	[EntityTableName("Project")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class ProjectDateUtcVariable : DateUtcVariable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ProjectDateUtcVariable" /> class.
		/// </summary>
		public ProjectDateUtcVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{}
	}
}
