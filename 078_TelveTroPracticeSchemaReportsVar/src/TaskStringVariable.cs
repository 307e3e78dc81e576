/*
 * Turns the single task variable it supports into a SQL column expression describing the task's
 * ready flag, reached through the one row-variable parameter; any other name throws.
 */
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Handles the following type of string variables:
    /// Task Ready Description (defined below)
    /// </summary>
    [EntityTableName("Task")]
    [VariableTypeDefinition(false, typeof(RowVariable))]
    [CustomVariable("Task Ready Description")]
    public class TaskStringVariable : StringVariable
    {
        public TaskStringVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        protected override string BuildDataColumnExpression()
        {
            string rowVariable = SingleParameterRowVariableText;

            if (VariableName == "Task Ready Description")
            {
                // The ready column expression goes to GetYesOrNoCaseWhen along with this variable,
                // so the yes/no wording and the effect of the false flag are decided by that
                // helper.
                return GetYesOrNoCaseWhen(this, GetDataColumnExpression("[Task ready({0})]", rowVariable), false);
            }

            throw new VariableNotSupportedException(this);
        }
    }
}
