using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	/// <summary>
	/// Converts from minutes to hours.
	/// </summary>
	[CustomVariable("Schedule Entry Duration Hours")]
	[CustomVariable("Schedule Entry Scheduled Hours")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class ScheduleEntryDecimalVariable : DecimalVariable
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="ScheduleEntryDecimalVariable" /> class.
		/// </summary>
		public ScheduleEntryDecimalVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{}

		#region PracticeVariable overrides

		/// <summary>
		/// Gets the database column expression to be used when composing a derivation's query.
		/// </summary>
		protected override string BuildDataColumnExpression()
		{
			string rowVariable = SingleParameterRowVariableText;

			if ((VariableName == "Schedule Entry Duration Hours")
			    || (VariableName == "Schedule Entry Scheduled Hours"))
			{
				// Stripping " Hours" maps each variable onto the underlying minutes field, e.g.
				// "Schedule Entry Duration Hours" reads "Schedule Entry duration".
				string expression = StringFormatter.Format("[Schedule Entry {0}({1})]", VariableNameStripToLower(" Hours"), rowVariable);
				// Dividing by 60.00 instead of 60 keeps SQL from using integer division, so 90
				// minutes gives 1.5 and not 1.
				return StringFormatter.Format("({0} / 60.00)", GetDataColumnExpression(expression));
			}

			throw new VariableNotSupportedException(this);
		}

		#endregion
	}
}
