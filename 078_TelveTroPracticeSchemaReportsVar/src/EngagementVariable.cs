/*
 * Turns the single engagement variable it supports into a SQL string expression that joins the
 * engagement's client ID and template ID with ' - ', each reached through the one row-variable
 * parameter; any other name throws.
 */
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Handles the following type of string variables:
    /// Engagement Client ID Template ID
    /// </summary>
    [VariableTypeDefinition(false, typeof(RowVariable))]
    [CustomVariable("Engagement Client ID Template ID")]
    public class EngagementVariable : StringVariable
    {
        public EngagementVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        protected override string BuildDataColumnExpression()
        {
            string rowVariable = SingleParameterRowVariableText;

            // Each ID is wrapped in coalesce so a missing one becomes an empty string rather than
            // making the whole joined text null; a client ID of 'ABC' with no template gives 'ABC
            // - '.
            if (VariableName == "Engagement Client ID Template ID")
            {
                //  [ID(Engagement client(@RowVariable))] [basic string function '+' ' - ' '+'] [ID(Engagement engagement template(@RowVariable))]
                return StringFormatter.Format(
                    "(coalesce({0}, '') + ' - ' + coalesce({1}, ''))",
                    GetDataColumnExpression("[ID(Engagement client({0}))]", rowVariable),
                    GetDataColumnExpression("[ID(Engagement engagement template({0}))]", rowVariable));
            }

            throw new VariableNotSupportedException(this);
        }
    }
}
