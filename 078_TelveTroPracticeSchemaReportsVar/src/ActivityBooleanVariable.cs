using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// Package variables used in the CP formula engine. These variables are used when
	/// rendering formulas and are designed to mimic the Grid behavior as closely as possible.
	/// </summary>
	[CustomVariable("Activity Rate Is Fixed")]
	[EntityTableName("Activity")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class ActivityBooleanVariable : BooleanVariable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ActivityBooleanVariable" /> class.
		/// </summary>
		public ActivityBooleanVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{}

		/// <summary>
		/// Gets the database column expression to be used when composing a derivation's query.
		/// </summary>
		protected override string BuildDataColumnExpression()
		{
			string rowVariable = SingleParameterRowVariableText;

			switch (VariableName)
			{
				case "Activity Rate Is Fixed":
					// Produces a SQL case expression that is true only when the activity rate type
					// key equals 3; any other key, including null, gives the false branch.
					return GetDataColumnExpressionForCaseWhenBoolean(StringFormatter.Format("[Activity rate type KEY({0})]", rowVariable), "= 3", false);
				default:
					throw new VariableNotSupportedException(this);
			}
		}
	}
}
