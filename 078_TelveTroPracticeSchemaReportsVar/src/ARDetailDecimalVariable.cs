/*
 * Builds SQL case expressions for three accounts receivable detail variables, each yielding an
 * amount for a matching row and 0 otherwise. The "By Type" forms take a row variable and a type
 * string. They filter either on the sign of the ledger entry amount or on a ledger entry type key.
 * The "By Date" form takes a row variable and two dates, and keeps the ending balance only when
 * the entry date falls inside that range.
 */
namespace TelveTro.PracticeSchema.Reports.Variables {
	using System;
	using System.Data.SqlTypes;

	using TelveTro.Common;
	using TelveTro.Common.Reports.Formulas;

	[CustomVariable("Accounts Receivable Detail Current Activity By Type")]
	[CustomVariable("Accounts Receivable Detail Ending Balance By Type")]
	[CustomVariable("Accounts Receivable Detail Ending Balance By Date")]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(StringParameter))]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(DateVariable), typeof(DateVariable))]
	public class ARDetailDecimalVariable : DecimalVariable {

		public ARDetailDecimalVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula) {
		}

		protected override string BuildDataColumnExpression() {
			if (this.VariableNameEndsWith("By Type")) {
				// Exactly two parameters are required. Any other count, or a parameter of the
				// wrong type, leaves a local null and raises ParameterNotSupportedException below.
				bool hasTypeParameter = this.Parameters.Length == 2;
				RowVariable rowVariable = hasTypeParameter ? this.Parameters[0] as RowVariable : null;
				StringParameter stringParameter = hasTypeParameter ? this.Parameters[1] as StringParameter : null;
				if (rowVariable == null || stringParameter == null) {
					throw new ParameterNotSupportedException(this);
				}
				string singleParameterRowVariableText = rowVariable.StringRepresentation;
				string typeParameterText = stringParameter.Text;
				// Only the exact current activity name selects the activity column; the other "By
				// Type" name uses the ending balance column.
				string amountColumnName = this.VariableName == "Accounts Receivable Detail Current Activity By Type"
					? "[Accounts Receivable Detail current activity({0})]"
					: "[Accounts Receivable Detail ending balance({0})]";
				bool isCredit = typeParameterText == "CREDIT";
				bool isDebit = typeParameterText == "DEBIT";
				// CREDIT and DEBIT are matched case-sensitively and filter on the amount's sign:
				// CREDIT keeps negative amounts and DEBIT positive ones. Any other text is handed
				// to ClientARActivityVariable to build a filter on the ledger entry type key.
				string ledgerEntryTypeKeyFilter = isCredit ? "< 0" : isDebit ? "> 0" : ClientARActivityVariable.GetLedgerEntryTypeKeyFilter(this, typeParameterText);
				string typeColumnName = (isCredit || isDebit) ? "[Ledger Entry amount(Accounts Receivable Detail ledger entry({0}))]" : "[Ledger Entry ledger entry type KEY(Accounts Receivable Detail ledger entry({0}))]";
				// For DEBIT this gives "(case when <amount> > 0 then <activity or balance> else 0
				// end)", so non-matching rows add 0 to any sum.
				return StringFormatter.Format("(case when {0} {1} then {2} else 0 end)", this.GetDataColumnExpression(typeColumnName, singleParameterRowVariableText), ledgerEntryTypeKeyFilter, this.GetDataColumnExpression(amountColumnName, singleParameterRowVariableText));
			}
			if (this.VariableName == "Accounts Receivable Detail Ending Balance By Date") {
				PracticeVariable.RowVariableAndDateParameters rowVariableAndDateParameters = base.GetRowVariableAndDateParameters(false);
				string singleParameterRowVariableText = rowVariableAndDateParameters._rowVariable.StringRepresentation;
				// The lower date is inclusive and the upper date exclusive, so an entry dated
				// exactly on the upper date yields 0.
				return StringFormatter.Format("(case when {0} >= {1} and {0} < {2} then {3} else 0 end)", this.GetDataColumnExpression("[Ledger Entry entry date(Accounts Receivable Detail ledger entry({0}))]", singleParameterRowVariableText), Entities.GetSqlFormattedDate(rowVariableAndDateParameters._lowerDate), Entities.GetSqlFormattedDate(rowVariableAndDateParameters._upperDate), this.GetDataColumnExpression("[Accounts Receivable Detail ending balance({0})]", singleParameterRowVariableText));
			}
			throw new VariableNotSupportedException(this);
		}
	}
}
