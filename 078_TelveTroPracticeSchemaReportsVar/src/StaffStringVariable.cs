using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// Package variables used in the CP formula engine. These variables are used when
	/// rendering formulas and are designed to mimic the Grid behavior as closely as possible.
	/// </summary>
	[CustomVariable("Staff First Name Last Name")]
	[CustomVariable("Staff Last Name First Name")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class StaffStringVariable : StringVariable
	{
		// Variable to load up a staff full name by first last or last first

		/// <summary>
		/// Initializes a new instance of the <see cref="StaffStringVariable" /> class.
		/// </summary>
		public StaffStringVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{}

		#region PracticeVariable overrides

		/// <summary>
		/// Gets the database column expression to be used when composing a derivation's query.
		/// </summary>
		protected override string BuildDataColumnExpression()
		{
			// The name order flag is derived from the variable name; only the two registered names
			// are accepted, anything else throws.
			bool firstFirst = VariableName == "Staff First Name Last Name";
			if (firstFirst || (VariableName == "Staff Last Name First Name"))
			{
				return GetNameExpression("Staff first name", "Staff last name", firstFirst);
			}

			throw new VariableNotSupportedException(this);
		}

		#endregion
	}
}
