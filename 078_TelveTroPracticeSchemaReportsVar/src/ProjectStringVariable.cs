/*
 * Produces the SQL column expression for the one project variable it handles, turning a project's
 * extension number into display text. It throws VariableNotSupportedException for any other name.
 */
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Project Extension Number Description")]
	[EntityTableName("Project")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class ProjectStringVariable : StringVariable
	{
		public ProjectStringVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
		{
		}

		protected override string BuildDataColumnExpression()
		{
			string parameterExpression = SingleParameterRowVariableText;
			if (VariableName == "Project Extension Number Description")
			{
				// The uncoalesced form keeps a missing number as NULL so the case below can tell
				// it apart from zero.
				string extensionNumberExpression = GetDataColumnExpressionWithoutCoalesce(@"[Project extension number({0})]", parameterExpression);

				// A NULL number gives '', zero or below gives the not-extended text, and 3 gives
				// the extension label, a space and '3'. The whole result is cast to nvarchar(250).
				return StringFormatter.Format(@"convert(nvarchar(250), case when {0} is null then '' when {0} <= 0 then {1} else {2} + ' ' + {3} end)",
					extensionNumberExpression,
					GetStringForSql(VariableStrings.DataOutput_NotExtended),
					GetStringForSql(VariableStrings.DataOutput_Extension_Project),
					ConvertIntegerToStringInvariant(extensionNumberExpression)
					);
			}

			throw new VariableNotSupportedException(this);
		}
	}
}
