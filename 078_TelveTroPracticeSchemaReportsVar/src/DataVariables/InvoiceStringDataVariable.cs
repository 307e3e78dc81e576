/*
 * Builds SQL expression text for three invoice string variables, each taking one row-variable
 * parameter. BuildDataColumnExpression picks a branch by VariableName. The next-number variable
 * returns either a fixed resource string or the number of the ledger entry's invoice. The
 * formatted-number and type-label variables both go through GetCaseWhenIsGarrirelProforma, which
 * picks a label from three invoice flag columns and appends a suffix. Bracketed sub-formulas
 * become column text through GetDataColumnExpression, and labels are quoted for SQL before they go
 * into the CASE.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Resources.Reports;
// ReSharper disable ExpressionIsAlwaysNull

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
    /// <summary>
    /// Each of these three names is matched in BuildDataColumnExpression; any other name that
    /// reaches that method throws VariableNotSupportedException.
    /// </summary>
    [CustomVariable("Invoice Number Formatted")]
    [CustomVariable("Invoice Next Number")]
    [CustomVariable("Invoice Type Label")]
    [EntityTableName(InvoiceEntity._TableName)]
    [VariableTypeDefinition(typeof(RowVariable))]
    public class InvoiceStringDataVariable : StringVariable
    {
        #region State Information

        /// <summary>
        /// Built once from CommonFormulaEngine in the constructor and used here only to read the
        /// InvoiceKeyNextAvailable option.
        /// </summary>
        private readonly PracticeReportVariableUtility _utility;

        #endregion

        #region Construction

        public InvoiceStringDataVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
            _utility = new PracticeReportVariableUtility(CommonFormulaEngine);
        }

        #endregion

        #region Helper Methods

        protected override string BuildDataColumnExpression()
        {
            string param = SingleParameterRowVariableText;

            if (VariableName == "Invoice Next Number")
            {
                // When the option has any value, the expression is a constant SQL string rather
                // than a column, so no invoice number is read at all.
                if (_utility.GetOptionValueInt32("InvoiceKeyNextAvailable") != null)
                {
                    return GetStringForSql(VariableStrings.DataOutput_NextAvailable);
                }
                // Otherwise the parameter is wrapped so the number comes from the invoice linked
                // to the ledger entry row: parameter P becomes [Invoice invoice number(Ledger
                // Entry invoice(P))], which is then converted to text.
                return GetInvoiceNumberAsStringInvariant(StringFormatter.Format("Ledger Entry invoice({0})", param));
            }
            if (VariableName == "Invoice Number Formatted")
            {
                // Yields label plus number as text; for example, a credit-note row gives the
                // credit-note resource string followed by its invoice number.
                return GetCaseWhenIsGarrirelProforma
                (
                    param,
                    proforma: GetStringForSql(VariableStrings.DataOutput_ProformaNumber),
                    creditNote: GetStringForSql(VariableStrings.DataOutput_CreditNoteNumber),
                    refund: GetStringForSql(VariableStrings.DataOutput_RefundNumber),
                    invoice: GetStringForSql(VariableStrings.DataOutput_InvoiceNumber),
                    append: GetInvoiceNumberAsStringInvariant(param)
                );
            }
            if (VariableName == "Invoice Type Label")
            {
                // Same CASE as above, but the labels are the ledger entry subtype descriptions and
                // the appended text is a colon resource string instead of the number.
                return GetCaseWhenIsGarrirelProforma
                (
                    param,
                    PracticeFormula.GetStringForSql(LedgerEntrySubtype.ProformaInvoice.GetEnumDescription(FormulaEngine)),
                    PracticeFormula.GetStringForSql(LedgerEntrySubtype.CreditNote.GetEnumDescription(FormulaEngine)),
                    PracticeFormula.GetStringForSql(LedgerEntrySubtype.Refund.GetEnumDescription(FormulaEngine)),
                    PracticeFormula.GetStringForSql(LedgerEntrySubtype.Invoice.GetEnumDescription(FormulaEngine)),
                    // ReSharper disable once AssignNullToNotNullAttribute
                    GetStringForSql(VariableStrings.DataOutput_SymbolColon)
                );
            }

            throw new VariableNotSupportedException(this);
        }

        /// <summary>
        /// Wraps the given parameter text in the invoice-number column formula and converts the
        /// integer result to invariant-culture text so it can be concatenated with a label.
        /// </summary>
        private string GetInvoiceNumberAsStringInvariant(string param)
        {
            // ReSharper disable once AssignNullToNotNullAttribute
            string dataColumnExpression = GetDataColumnExpression("[Invoice invoice number({0})]", param);
            // ReSharper disable once AssignNullToNotNullAttribute
            return ConvertIntegerToStringInvariant(dataColumnExpression);
        }

        /// <summary>
        /// Flags are tested in the order proforma, credit note, refund, so a row with more than one
        /// flag set gets the first matching label and a row with none gets the invoice label.
        /// Placeholders 0 to 2 are the flag columns, 3 to 6 the labels, and 7 the text appended
        /// after the CASE with +.
        /// </summary>
        private string GetCaseWhenIsGarrirelProforma(string param, string proforma, string creditNote, string refund, string invoice, string append)
        {
            return StringFormatter.Format
            (
                "(case when {0} = 1 then {3} when {1} = 1 then {4} when {2} = 1 then {5} else {6} end + {7})"                      , 
                // ReSharper disable once AssignNullToNotNullAttribute
                GetDataColumnExpression("[Invoice Is Garrirel Proforma({0})]", param  ),
                // ReSharper disable once AssignNullToNotNullAttribute
                GetDataColumnExpression("[Invoice Is Credit Note({0})]"    , param  ),
                // ReSharper disable once AssignNullToNotNullAttribute
                GetDataColumnExpression("[Invoice Is Refund({0})]"         , param  ),
                // ReSharper disable once ArgumentsStyleLiteral
                proforma                                                           ,
                                                            creditNote             ,
                                                            refund                 ,
                                                            invoice                ,
                                                                         append
            );
        }

        #endregion
    }
}
