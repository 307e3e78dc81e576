/*
 * Produces SQL boolean expressions tied to the ledger entry debit/credit filter setting read from
 * PracticeReportVariableUtility.FilterLedgerEntryDebitItems. The two "Is" variables take no
 * parameter and compile to a constant 1 or 0. The match variable takes one row parameter and
 * becomes the Is Debit or Is Credit column for that row, chosen by the same setting.
 */
using System;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
    [CustomVariable("Ledger Entry Debit Credit Option Is Credit Items", ShowInTree.Never)]
    [CustomVariable("Ledger Entry Debit Credit Option Is Debit Items" , ShowInTree.Never)] 
    [CustomVariable("Ledger Entry Debit Credit Option Matches Entry Type", ShowInTree.Never)]
    [EntityTableName(LedgerEntryEntity._TableName)]
    [VariableTypeDefinition]
    [VariableTypeDefinition(typeof(RowVariable))]
    public class LedgerEntryBooleanDataVariable : BooleanVariable
    {
        #region State Information

        /// <summary>
        /// Created in the constructor from CommonFormulaEngine; supplies the debit/credit filter
        /// setting read at the start of every expression build.
        /// </summary>
        private readonly PracticeReportVariableUtility _utility;

        #endregion

        #region Construction

        public LedgerEntryBooleanDataVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
            _utility = new PracticeReportVariableUtility(CommonFormulaEngine);
        }

        #endregion

        #region Helper Methods

        protected override string BuildDataColumnExpression()
        {
            bool isDebitItems = _utility.FilterLedgerEntryDebitItems;

            // The prefix test covers both the debit and credit variants; any name with this prefix
            // that does not end in "Is Debit Items" is treated as the credit variant.
            if (VariableNameStartsWith("Ledger Entry Debit Credit Option Is "))
            {
                // These variants accept no parameter, so any parameter at all is rejected.
                if (Parameters.Length != 0)
                {
                    throw new ParameterNotSupportedException(this);
                }

                // Gives 1 when the setting agrees with the name. With the debit setting and the
                // debit name, true == true gives "1"; with the credit setting and the debit name,
                // false == true gives "0".
                return isDebitItems == VariableNameEndsWith("Is Debit Items") ? "1" : "0";
            }
            if (VariableName == "Ledger Entry Debit Credit Option Matches Entry Type")
            {
                string param = SingleParameterRowVariableText;
                string formatString = isDebitItems ? "[Ledger Entry Is Debit({0})]" : "[Ledger Entry Is Credit({0})]";
                return GetDataColumnExpression(formatString, param);
            }

            throw new VariableNotSupportedException(this);
        }

        #endregion
    }
}
