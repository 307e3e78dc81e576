/*
 * Abstract variable base whose subclasses must build the child table link for their row.
 */
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.Common.DataAccess.SqlServer
{
    public abstract class CommonRowVariable : CommonVariable
    {
        protected CommonRowVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }
        public abstract ChildTableLink BuildChildTableLink();
    }
}
