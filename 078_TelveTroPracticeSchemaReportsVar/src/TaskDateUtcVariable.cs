using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// A convenience for creating Task_Event utc dates/date-times.
	/// </summary>
	[CustomVariable("Task Completion Event Recorded Date")]
	[EntityTableName("Task")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class TaskDateUtcVariable : DateUtcVariable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="TaskDateUtcVariable" /> class.
		/// </summary>
		public TaskDateUtcVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{}
	}
}
