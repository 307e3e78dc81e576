/*
 * Builds one SQL string of the form "city, state  zip" from a contact address row. A part that is
 * null or empty adds neither its value nor its separator.
 */
namespace TelveTro.PracticeSchema.Reports.Variables {
	using System.Data.SqlTypes;

	using TelveTro.Common;
	using TelveTro.Common.Reports.Formulas;

	[CustomVariable("Contact Address City State Zip")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class ContactAddressVariable : StringVariable {

		public ContactAddressVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula) {
		}

		protected override string BuildDataColumnExpression() {
			string singleParameterRowVariableText = this.SingleParameterRowVariableText;
			if (this.VariableName == "Contact Address City State Zip") {
				// For example, a null city, state "NY" and postal code "10001" give "NY  10001",
				// with two spaces after the state. All parts empty give ''.
				return StringFormatter.Format("((case when coalesce({0}, '') = '' then '' else ({0} + ', ') end) + (case when coalesce({1}, '') = '' then '' else ({1} + '  ') end) + coalesce({2}, '') collate Latin1_General_CI_AS)", GetDataColumnExpression("[Contact Address city({0})]", singleParameterRowVariableText), GetDataColumnExpression("[Contact Address State abbreviation({0})]", singleParameterRowVariableText), GetDataColumnExpression("[Contact Address postal code({0})]", singleParameterRowVariableText));
			}
			throw new VariableNotSupportedException(this);
		}
	}
}
