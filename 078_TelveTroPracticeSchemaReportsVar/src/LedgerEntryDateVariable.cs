using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Handles the following type of date variables:
    /// Ledger Entry Invoice Due Date (defined below)
    /// </summary>
    [EntityTableName("Ledger_Entry")]
    [VariableTypeDefinition(false, typeof(RowVariable))]
    [CustomVariable("Ledger Entry Invoice Due Date", ShowInTree.Never)]
    public class LedgerEntryDateVariable : DateVariable
    {
        /// <summary>
        /// constructor
        /// </summary>
        public LedgerEntryDateVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        /// <summary>
        /// Builds the expression to be used in building the data column
        /// </summary>
        protected override string BuildDataColumnExpression()
        {
            string rowVariable = SingleParameterRowVariableText;

            if (VariableName == "Ledger Entry Invoice Due Date")
            {
                // Ledger Entry Invoice Due Date:
                // (case when [Ledger Entry ledger entry type KEY(@RowVariable)] = 1 then [Invoice due date(Ledger Entry invoice(@RowVariable))] else null end)

                string ledgerEntryTypeKeyColumn = StringFormatter.Format("[Ledger Entry ledger entry type KEY({0})]", rowVariable);
                // Invoice is a lookup from the ledger entry, so the due date is null when no
                // invoice is linked.
                string invoiceDueDateColumn = StringFormatter.Format("[Invoice due date(Ledger Entry invoice({0}))]", rowVariable);

                // Only ledger entry type key 1 yields a due date; every other type yields null.
                return GetDataColumnExpressionForCaseWhenColumn(ledgerEntryTypeKeyColumn, "= 1", invoiceDueDateColumn, false);
            }

            throw new VariableNotSupportedException(this);
        }
    }
}
