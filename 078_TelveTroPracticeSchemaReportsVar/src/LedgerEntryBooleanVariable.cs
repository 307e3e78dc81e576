/*
 * Builds SQL expressions that yield 1 or 0 for ledger entry tests, all from column expressions of
 * the ledger entry row parameter. The aging-period test evaluates its period bounds through the
 * formula engine while the expression is built and embeds them as literal dates around the entry
 * date. The other tests read the amount, normal sign, application count or type key of the single
 * row parameter. The receipt test reuses ClientARActivityVariable's "REC" key filter.
 */
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Ledger Entry Has Multiple Applications")]
	[CustomVariable("Ledger Entry Is Debit")]
	[CustomVariable("Ledger Entry Is Credit")]
	[CustomVariable("Ledger Entry Is Not Receipt")]
	[CustomVariable("Ledger Entry Is In Aging Period", null, ShowInTree.GotDetailLine, ArgDefault.Row_Zero_Last)]
	[EntityTableName("Ledger_Entry")]

	[VariableTypeDefinition //	Ledger_Entry_Has_Multiple_Applications(Ledger_Entry)
		(false,
			typeof(RowVariable))]
	[VariableTypeDefinition //	Ledger_Entry_Has_Multiple_Applications(Ledger_Entry, anyParameter)
		(false,
			typeof(RowVariable), typeof(StringParameter))]
	[VariableTypeDefinition //	Ledger_Entry_Is_In_Aging_Period(Ledger_Entry, periodNumberStringParameter, optionalNamedWhenParameterHasTheText_last)
		(false,
			typeof(RowVariable), typeof(StringParameter), typeof(StringParameter))]
	public class LedgerEntryBooleanVariable : BooleanVariable
	{
		public LedgerEntryBooleanVariable([NotNull] VariableDefinition variableDefinition,
			[NotNull] ParameterItemBase[] parameters, [NotNull] Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		protected override string? BuildDataColumnExpression()
		{
			// This test needs a row parameter and a period-number string, plus an optional third
			// string.
			if (VariableName == "Ledger Entry Is In Aging Period")
			{
				RowVariable? ledgerEntryRowVariable = Parameters.Length >= 2 ? Parameters[0] as RowVariable : null;
				StringParameter? periodNumberParameter = Parameters.Length >= 2 ? Parameters[1] as StringParameter : null;
				StringParameter? optionalLastWhenParameter = Parameters.Length == 3 ? Parameters[2] as StringParameter : null;
				
				if (ledgerEntryRowVariable == null || periodNumberParameter == null || (Parameters.Length == 3 && optionalLastWhenParameter == null))
				{
					throw new ParameterNotSupportedException(this);
				}
				
				string ledgerEntryRowVariableText = ledgerEntryRowVariable.StringRepresentation;
				string periodNumber = periodNumberParameter.Text;
				// A third parameter with the text "last" starts the range at [Minimum Date], so
				// every entry up to that period's end counts. Any other text uses the period's own
				// start.
				string periodStartPropertyReference = optionalLastWhenParameter != null && optionalLastWhenParameter.Text == "last" ?
					"[Minimum Date]" :
					StringFormatter.Format("[Detail Line Period Start(1, {0})]", periodNumber);

				// Both bounds are evaluated now, so the SQL contains fixed dates rather than
				// per-row expressions.
				object? periodStart = CommonFormulaEngine.EvaluateText(periodStartPropertyReference);
				object? periodEnd = CommonFormulaEngine.EvaluateText(StringFormatter.Format("[Detail Line Period End(1, {0})]", periodNumber));
				
				return StringFormatter.Format("(case when {0} between {1} and {2} then 1 else 0 end)",
					GetDataColumnExpression("[Ledger Entry entry date({0})]", ledgerEntryRowVariableText),
					DateVariable.GetSqlFormattedDate(periodStart), DateVariable.GetSqlFormattedDate(periodEnd));
			}
			
			string ledgerEntryParameterText = SingleParameterRowVariableText;
			
			if (VariableName == "Ledger Entry Has Multiple Applications")
			{
				return GetDataColumnExpressionForCaseWhenBoolean(
					StringFormatter.Format("[Ledger Entry posted application count({0})]", ledgerEntryParameterText), "> 1", true);
			}
			
			if (VariableName == "Ledger Entry Is Debit" || VariableName == "Ledger Entry Is Credit")
			{
				// A debit is a positive amount, or a zero amount whose normal sign is 1. A credit
				// mirrors this with a negative amount and -1, so zero amounts are classed by
				// normal sign.
				bool isDebit = VariableNameEndsWith("Is Debit");
				
				return StringFormatter.Format("(case when {0} {1} or ({0} = 0 and {2} {3}) then 1 else 0 end)",
						GetDataColumnExpression("[Ledger Entry amount({0})]", ledgerEntryParameterText),
						isDebit ? "> 0" : "< 0",
						GetDataColumnExpression("[Ledger Entry normal sign({0})]", ledgerEntryParameterText),
						isDebit ? "= 1" : "= -1");
			}
			
			if (VariableName == "Ledger Entry Is Not Receipt")
			{
				// The condition appends "not in (4,8,9,11,13)", taken from the shared "REC"
				// filter, to the type key expression.
				return GetDataColumnExpressionForCaseWhenBoolean(
					StringFormatter.Format("[Ledger Entry ledger entry type KEY({0})]", ledgerEntryParameterText),
					"not " + ClientARActivityVariable.GetLedgerEntryTypeKeyFilter(this, "REC"), false);
			}

			// Any other custom name has no expression here.
			throw new VariableNotSupportedException(this);
		}
	}
}
