using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Handles the following type of decimal variables:
    /// Ledger Entry Normal Amount = amount * normal sign
    /// Ledger Entry Normal Posted Open Amount = posted open amount * normal sign
    /// Ledger Entry Normal Posted Closed Amount = posted closed amount * normal sign    
    /// Ledger Entry Posted Open Debit Amount = (case when posted open amount > 0 then posted open amount else 0 end)    
    /// Ledger Entry Posted Open Credit Amount = (case when posted open amount < 0 then -posted open amount else 0 end)
    /// </summary>
    [EntityTableName("Ledger_Entry")]
    [VariableTypeDefinition(false, typeof(RowVariable))]
    [CustomVariable("Ledger Entry Normal Amount")]
    [CustomVariable("Ledger Entry Normal Posted Open Amount")]
    [CustomVariable("Ledger Entry Normal Posted Closed Amount")]
    [CustomVariable("Ledger Entry Posted Open Debit Amount")]
    [CustomVariable("Ledger Entry Posted Open Credit Amount")]
    public class LedgerEntryDecimalVariable : DecimalVariable
    {
        /// <summary>
        /// constructor
        /// </summary>
        public LedgerEntryDecimalVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        /// <summary>
        /// Builds the expression to be used in building the data column
        /// </summary>
        protected override string BuildDataColumnExpression()
        {
            string rowVariable = SingleParameterRowVariableText;

            // "Ledger Entry Normal " + description:
            if (VariableNameStartsWith("Ledger Entry Normal "))
            {
                // The rest of the name is lowercased to form the base column name, for example
                // "Normal Posted Open Amount" becomes "posted open amount".
                string description = VariableNameStripToLower("Ledger Entry Normal ");

                //Ledger Entry Normal:  [Ledger Entry {0}(@RowVariable)] * [Ledger Entry normal sign(@RowVariable)]
                string entryColumn = StringFormatter.Format("[Ledger Entry {0}({1})]", description, rowVariable);
                string normalSignColumn = StringFormatter.Format("[Ledger Entry normal sign({0})]", rowVariable);

                // Multiplying by the normal sign flips amounts into their natural direction, for
                // example -150 * -1 = 150.
                return GetArithmeticExpression(entryColumn, "*", normalSignColumn);
            }

            //"Ledger Entry Posted Open " (Debit|Credit) "Amount"
            if (VariableNameStartsWith("Ledger Entry Posted Open "))
            {
                // Any name with this prefix that does not end in "Debit Amount" is treated as a
                // credit.
                bool isDebit = VariableNameEndsWith("Debit Amount");
                // (case when [Ledger Entry posted open amount] > 0 then [Ledger Entry posted open amount]
                //       else 0 end)
                string caseWhenOperator = isDebit ? "> 0" : "< 0";

                // case when [Ledger Entry Posted Amount] > 0 then [Ledger Entry Posted Amount]
                // case when [Ledger Entry Posted Amount] < 0 then -[Ledger Entry Posted Amount]
                string caseAmount = GetDataColumnExpression("[Ledger Entry posted open amount({0})]", rowVariable);
                string minusForNegative = isDebit ? string.Empty : "-";

                // Credit negates the negative amount so both results are non-negative. For
                // example, -40 gives 40 as a credit and 0 as a debit.
                return StringFormatter.Format("(case when {0} {1} then {2}{0} else 0 end)", caseAmount, caseWhenOperator, minusForNegative);
            }

            throw new VariableNotSupportedException(this);
        }
    }
}
