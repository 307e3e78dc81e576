/*
 * Builds the SQL for "Ledger Entry Description" from a ledger entry row. Type 1 shows the
 * formatted invoice number, or the next-available text when the entry's key equals the
 * InvoiceKeyNextAvailable option. Type 2 shows the translated service charge term. Any other type
 * shows the ledger entry type description; for types 9 and 10 whose submittal status is not 3, it
 * is prefixed with the unaccepted text.
 */
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
    [CustomVariable("Ledger Entry Description")]
    [EntityTableName("Ledger_Entry")]
    [VariableTypeDefinition(false, typeof(RowVariable))]
    [UsedImplicitly]
    public class LedgerEntryStringDataVariable : StringVariable
    {
        private readonly PracticeReportVariableUtility _utility;

        public LedgerEntryStringDataVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
            _utility = new PracticeReportVariableUtility(CommonFormulaEngine);
        }

        protected override string BuildDataColumnExpression()
        {
            string rowVariable = SingleParameterRowVariableText;

            if (VariableName == "Ledger Entry Description")
            {
                var result = GetDataColumnExpression("[Invoice Number Formatted(Ledger Entry invoice({0}))]", rowVariable);
                // When the option is not set, the invoice number is used without the
                // next-available replacement.
                var invoiceNextAvailable = _utility.GetOptionValueInt32("InvoiceKeyNextAvailable");
                if (invoiceNextAvailable != null)
                {
                    result = InvariantCulture.Format("(case when {0} = {1} then {2} else {3} end)", GetDataColumnExpression("[Key({0})]", rowVariable), invoiceNextAvailable, GetStringForSql(VariableStrings.DataOutput_NextAvailable), result);
                }
                // A null type is treated as 0 and falls to the description branch, and a null
                // submittal status is treated as 3, so no prefix is added. For example, type 9
                // with status 1 gives the unaccepted text, a space, and the type description.
                return StringFormatter.Format("(case when coalesce({0}, 0) = 1 then {1} when coalesce({0}, 0) = 2 then '{2}' else (case when coalesce({0}, 0) in (9,10) and coalesce({3}, 3) <> 3 then '{5} ' else '' end + coalesce({4}, '')) end)", GetDataColumnExpression("[Ledger Entry ledger entry type KEY({0})]", rowVariable), result, TranslateTerminologyForSql("<ServiceCharge>"), GetDataColumnExpression("[Ledger Entry submittal status KEY({0})]", rowVariable), GetDataColumnExpression("[Ledger Entry Type description(Ledger Entry ledger entry type({0}))]", rowVariable), EscapeForSql(VariableStrings.DataOutput_Unaccepted));
            }

            throw new VariableNotSupportedException(this);
        }
    }
}
