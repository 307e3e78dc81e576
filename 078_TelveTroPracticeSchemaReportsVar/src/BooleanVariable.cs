/*
 * Base for flag variables that are handled as strings. Their default value is the text "False".
 */
namespace TelveTro.PracticeSchema.Reports.Variables {
	using TelveTro.Common.Reports.Formulas;

	public abstract class BooleanVariable : StringVariable {

		protected BooleanVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula) {
		}

		public override object DefaultValue {
			get { return "False"; }
		}
	}
}
