/*
 * Produces a SQL case expression describing an activity's rate from its rate type key. Key 1 gives
 * the localized "none" text, key 2 gives the billing rate type description, and any other key
 * gives an empty string. The "Or Fixed Rate" variant adds a branch for key 3 that returns the unit
 * price cast to nvarchar(250).
 */
namespace TelveTro.PracticeSchema.Reports.Variables {
	using System;
	using System.Data.SqlTypes;
	using System.Diagnostics;

	using TelveTro.Common;
	using TelveTro.Common.Reports.Formulas;
	using TelveTro.PracticeSchema.Resources.Reports;

	[CustomVariable("Activity Rate Description")]
	[CustomVariable("Activity Rate Description Or Fixed Rate", ShowInTree.Never)]
	[EntityTableName("Activity")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class ActivityStringVariable : StringVariable {
		public ActivityStringVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula) {
		}

		protected override string BuildDataColumnExpression() {
			string singleParameterRowVariableText = this.SingleParameterRowVariableText;

			bool andFixedRate = this.VariableName == "Activity Rate Description Or Fixed Rate";
			if (andFixedRate || this.VariableName == "Activity Rate Description") {
				string rateType = this.GetDataColumnExpression("[Activity rate type KEY({0})]", singleParameterRowVariableText);
				string rateNoneText = GetStringForSql(VariableStrings.DataOutput_None);
				string billingRateDescription = this.GetDataColumnExpression("[Billing Rate Type description(Activity billing rate type({0}))]", singleParameterRowVariableText);
				// For the plain variant both values stay null. Concatenating a null string adds
				// nothing, so the format has no {3} and the unused argument is ignored.
				string fixedRateFormattedText = !andFixedRate ? null : this.GetDataColumnExpression("[Activity unit price({0})]", singleParameterRowVariableText);
				string fixedRateOption = !andFixedRate ? null : " when {0} = 3 then cast({3} as nvarchar(250))";
				return StringFormatter.Format("(case when {0} = 1 then {1} when {0} = 2 then {2}" + fixedRateOption + " else '' end)", rateType, rateNoneText, billingRateDescription, fixedRateFormattedText);
			}
			throw new VariableNotSupportedException(this);
		}
	}
}
