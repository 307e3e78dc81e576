/*
 * Registers the Custom Field Row formula function, taking a quoted name, a string parameter and a
 * row variable; the constructor only forwards to CustomFieldVariable.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using JetBrains.Annotations;
using Privileges = TelveTro.PracticeSchema.Privileges;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Custom Field Row")]
	[VariableTypeDefinition(false, typeof(StringInQuotes), typeof(StringParameter), typeof(RowVariable))]
	public class CustomFieldRowVariable : CustomFieldVariable
	{
		public CustomFieldRowVariable(
			VariableDefinition variableDefinition,
			ParameterItemBase[] parameters,
			Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}
	}
}
