using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// Handles the following types of boolean variables:
    /// Ledger Entry Taxing Authority Summary Is Invoice
    /// Ledger Entry Taxing Authority Summary Is Receipt
    /// Ledger Entry Taxing Authority Summary Is Prior Period Receipt
    /// </summary>
    [EntityTableName("Ledger_Entry_Taxing_Authority_Summary")]
    [VariableTypeDefinition(false, typeof(RowVariable))]
    [CustomVariable("Ledger Entry Taxing Authority Summary Is Invoice")]
    [CustomVariable("Ledger Entry Taxing Authority Summary Is Receipt")]
    [CustomVariable("Ledger Entry Taxing Authority Summary Is Prior Period Receipt")]
    public class LedgerEntryTaxingAuthoritySummaryBooleanVariable : BooleanVariable
    {
        /// <summary>
        /// constructor
        /// </summary>
        public LedgerEntryTaxingAuthoritySummaryBooleanVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        /// <summary>
        /// Builds the expression to be used in building the data column
        /// </summary>
        protected override string BuildDataColumnExpression()
        {
            string rowVariable = SingleParameterRowVariableText;
            // Sort order 0, 1 and 2 mark invoice, receipt and prior period receipt rows.
            string detailSortOrderColumn = StringFormatter.Format("[Ledger Entry Taxing Authority Summary detail sort order({0})]", rowVariable);

            string whenOperator = VariableName == "Ledger Entry Taxing Authority Summary Is Invoice" ? "= 0"
                                : VariableName == "Ledger Entry Taxing Authority Summary Is Receipt" ? "= 1"
                                : VariableName == "Ledger Entry Taxing Authority Summary Is Prior Period Receipt" ? "= 2"
                                : null;

            if (whenOperator != null)
            {
                // The detail sort order values used here must stay in step with those in the
                // decimal and string summary variables.
                return GetDataColumnExpressionForCaseWhenBoolean(detailSortOrderColumn, whenOperator, true);
            }

            throw new VariableNotSupportedException(this);
        }
    }

    /// <summary>
    /// Handles the following types of decimal variables:
    /// Ledger Entry Taxing Authority Summary Tax Amount
    /// </summary>
    [EntityTableName("Ledger_Entry_Taxing_Authority_Summary")]
    [VariableTypeDefinition(false, typeof(RowVariable))]
    [CustomVariable("Ledger Entry Taxing Authority Summary Tax Amount")]
    public class LedgerEntryTaxingAuthoritySummaryDecimalVariable : DecimalVariable
    {
        /// <summary>
        /// constructor
        /// </summary>
        public LedgerEntryTaxingAuthoritySummaryDecimalVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        /// <summary>
        /// Builds the expression to be used in building the data column
        /// </summary>
        protected override string BuildDataColumnExpression()
        {
            string rowVariable = SingleParameterRowVariableText;

            if (VariableName == "Ledger Entry Taxing Authority Summary Tax Amount")
            {
                string detailSortOrderColumn = GetDataColumnExpression("[Ledger Entry Taxing Authority Summary detail sort order({0})]", rowVariable);

                string invoicedColumn = GetDataColumnExpression("[Ledger Entry Taxing Authority Summary invoiced({0})]", rowVariable);
                string discountColumn = StringFormatter.Format("[Ledger Entry Taxing Authority Summary discount({0})]", rowVariable);

                string netAmountColumn = StringFormatter.Format("[Ledger Entry Taxing Authority Summary net amount({0})]", rowVariable);

                string receiptOpenColumn = StringFormatter.Format("[Ledger Entry Taxing Authority Summary receipt open amount({0})]", rowVariable);
                string priorReceiptOpenColumn = GetDataColumnExpression("[Ledger Entry Taxing Authority Summary prior receipt open tax amount({0})]", rowVariable);

                // Receipt rows use receipt open amount minus net amount; prior period rows use the
                // negated prior receipt open tax amount; all others use discount minus net amount
                // plus invoiced. For example, 10 - 100 + 112 = 22.
                return StringFormatter.Format("(case when {0} = 1 then {1} when {0} = 2 then {2} else {3} end)", detailSortOrderColumn, GetArithmeticExpression(receiptOpenColumn, "-", netAmountColumn), "-" + priorReceiptOpenColumn, GetArithmeticExpression(discountColumn, "-", netAmountColumn) + " + " + invoicedColumn);
            }

            throw new VariableNotSupportedException(this);
        }
    }

    /// <summary>
    /// Handles the following types of string variables:
    /// Ledger Entry Taxing Authority Summary Entry ID
    /// Ledger Entry Taxing Authority Summary Group Description
    /// </summary>
    [EntityTableName("Ledger_Entry_Taxing_Authority_Summary")]
    [VariableTypeDefinition(false, typeof(RowVariable))]
    [CustomVariable("Ledger Entry Taxing Authority Summary Entry ID")]
    [CustomVariable("Ledger Entry Taxing Authority Summary Group Description")]
    public class LedgerEntryTaxingAuthoritySummaryStringVariable : StringVariable
    {
        /// <summary>
        /// constructor
        /// </summary>
        public LedgerEntryTaxingAuthoritySummaryStringVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        /// <summary>
        /// Builds the expression to be used in building the data column
        /// </summary>
        protected override string BuildDataColumnExpression()
        {
            string rowVariable = SingleParameterRowVariableText;

            // Ledger Entry Taxing Authority Summary Entry ID:
            // (case when [Ledger Entry Taxing Authority Summary receipt open amount(@RowVariable)] = 0 then (case when [Ledger Entry ledger entry subtype KEY(Ledger Entry Taxing Authority Summary ledger entry(@RowVariable))] IN (16,17) then 'C-' else 'I-' end) else 'R-' end) + ConvertIntegerToStringInvariant([Ledger Entry entry number(Ledger Entry Taxing Authority Summary ledger entry(@RowVariable))])

            if (VariableName == "Ledger Entry Taxing Authority Summary Entry ID")
            {
                // A zero receipt open amount marks an invoice or credit row; a nonzero one marks a
                // receipt.
                string receiptOpenColumn = GetDataColumnExpression("[Ledger Entry Taxing Authority Summary receipt open amount({0})]", rowVariable);
                string entryNumberColumn = GetDataColumnExpression("[Ledger Entry entry number(Ledger Entry Taxing Authority Summary ledger entry({0}))]", rowVariable);
                // Ledger entry subtype keys 16 and 17 get the credit prefix; other subtypes get
                // the invoice prefix.
                string ledgerEntryTypeColumn = GetDataColumnExpression("[Ledger Entry ledger entry subtype KEY(Ledger Entry Taxing Authority Summary ledger entry({0}))]", rowVariable);

                // Each prefix is the first letter of the localized header plus a hyphen, for
                // example "I-". An empty header resource would make Substring throw.
                string invoicedText = PracticeFormula.GetStringForSql(PracticeFormula.GetLayoutStringResource("Header_Invoices", LanguageInfo).Substring(0, 1) + "-");
                string receiptText = PracticeFormula.GetStringForSql(PracticeFormula.GetLayoutStringResource("Header_Receipts", LanguageInfo).Substring(0, 1) + "-");
                string creditText = PracticeFormula.GetStringForSql(PracticeFormula.GetLayoutStringResource("Header_Credits", LanguageInfo).Substring(0, 1) + "-");

                // The prefix is joined to the entry number converted with invariant formatting,
                // for example "R-" + "1024".
                return StringFormatter.Format("(case when {0} = 0 then (case when {4} IN (16,17) then {5} else {1} end) else {2} end + {3})", receiptOpenColumn, invoicedText, receiptText, ConvertIntegerToStringInvariant(entryNumberColumn), ledgerEntryTypeColumn, creditText);
            }
            
            // Ledger Entry Taxing Authority Summary Group Description:
            // (case when [Ledger Entry Taxing Authority Summary detail sort order(@RowVariable)] = 1 then "Receipts at Standard Rate" when [Ledger Entry Taxing Authority Summary detail sort order(@RowVariable)] = 2 then "Prior Period Receipts at Standard Rate" else [Layout String(Header_Invoices)] end)
            if (VariableName == "Ledger Entry Taxing Authority Summary Group Description")
            {
                string detailSortOrderColumn = GetDataColumnExpression("[Ledger Entry Taxing Authority Summary detail sort order({0})]", rowVariable);

                string receiptsAtStandardRateText = GetStringForSql(VariableStrings.DataOutput_ReceiptsAtStandardRate);
                string priorPeriodReceiptsAtStandardRateText = GetStringForSql(VariableStrings.DataOutput_PriorPeriodReceiptsAtStandardRate);
                string invoicesText = PracticeFormulaEngine.GetLayoutStringForSql("Header_Invoices");

                // The sort order mapping must stay in step with the boolean and tax amount
                // variables above.
                return StringFormatter.Format("(case when {0} = 1 then {1} when {0} = 2 then {2} else {3} end)", detailSortOrderColumn, receiptsAtStandardRateText, priorPeriodReceiptsAtStandardRateText, invoicesText);
            }

            throw new VariableNotSupportedException(this);
        }
    }
}
