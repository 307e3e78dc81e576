/*
 * Builds SQL case expressions that yield 1 or 0 for billing worksheet flags, each from a single
 * row variable. The branch is chosen by name prefix or exact name, and a name that matches no
 * branch throws. Where coalesce is used, a null column counts as 0.
 */
namespace TelveTro.PracticeSchema.Reports.Variables {
	using TelveTro.Common;
	using TelveTro.Common.Reports.Formulas;
	using TelveTro.PracticeSchema.Resources.Reports;

	[CustomVariable("Billing Worksheet Has Comment And Biller Note")]
	[CustomVariable("Billing Worksheet Has Comment No Biller Note")]
	[CustomVariable("Billing Worksheet Is Activity Expense")]
	[CustomVariable("Billing Worksheet Is Activity Not Billable")]
	[CustomVariable("Billing Worksheet Is Billed Detail")]
	[CustomVariable("Billing Worksheet Is Visible Detail")]
	[CustomVariable("Billing Worksheet Is WIP Detail Billable")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class BillingWorksheetBooleanVariable : BooleanVariable {

		public BillingWorksheetBooleanVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula) {
		}

		protected override string BuildDataColumnExpression() {
			string singleParameterRowVariableText = this.SingleParameterRowVariableText;

			if (this.VariableNameStartsWith("Billing Worksheet Has Comment ")) {
				// Both forms require a nonzero comment flag. "And Biller Note" also requires a
				// nonzero biller note flag; the other form requires it to be zero or null.
				return StringFormatter.Format("(case when coalesce({0}, 0) <> 0 and coalesce({1}, 0) {2} then 1 else 0 end)", this.GetDataColumnExpression("[Billing Worksheet has comment({0})]", singleParameterRowVariableText), this.GetDataColumnExpression("[Billing Worksheet has biller note({0})]", singleParameterRowVariableText), this.VariableNameEndsWith("And Biller Note") ? "<> 0" : "= 0");
			}
			if (this.VariableNameStartsWith("Billing Worksheet Is Activity ")) {
				// "Expense" tests the "is activity time" column against 0, so an expense is an
				// activity that is not time. "Not Billable" tests the "is activity billable"
				// column against 0.
				string activityVariableName = this.VariableNameEndsWith("Expense") ? "is activity time" : "is activity billable";
				string columnName = StringFormatter.Format("[Billing Worksheet {0}({1})]", activityVariableName, singleParameterRowVariableText);
				return this.GetDataColumnExpressionForCaseWhenBoolean(columnName, "= 0", false);
			}
			if (this.VariableName == "Billing Worksheet Is Billed Detail") {
				// A row counts as billed once any billing decision key is present.
				return StringFormatter.Format("(case when {0} is not null then 1 else 0 end)", this.GetDataColumnExpression("[Billing Worksheet billing decision KEY({0})]", singleParameterRowVariableText));
			}
			if (this.VariableName == "Billing Worksheet Is Visible Detail") {
				// A row is visible when it has no balance forward amount but does have a live open
				// amount.
				return StringFormatter.Format("(case when {0} is null and {1} is not null then 1 else 0 end)", this.GetDataColumnExpression("[Billing Worksheet wip balance forward amount({0})]", singleParameterRowVariableText), this.GetDataColumnExpression("[Billing Worksheet wip detail live open amount({0})]", singleParameterRowVariableText));
			}
			if (this.VariableName == "Billing Worksheet Is WIP Detail Billable") {
				// Billable WIP means no billing decision yet and a nonzero billable flag.
				return StringFormatter.Format("(case when {0} is null and coalesce({1}, 0) <> 0 then 1 else 0 end)", this.GetDataColumnExpression("[Billing Worksheet billing decision KEY({0})]", singleParameterRowVariableText), this.GetDataColumnExpression("[Billing Worksheet is activity billable({0})]", singleParameterRowVariableText));
			}
			throw new VariableNotSupportedException(this);
		}
	}
}
