/*
 * Collects a long mixed list of names under one string variable. Each of them gives the formula
 * engine's pound error value in SQL, on evaluation and as the default, and none asks to be
 * recalculated. The type definitions accept no parameters, one string parameter, a row variable
 * with or without a date, or a string variable followed by one to three dates, with a string
 * parameter allowed after a single date. A formula that uses any of these names with one of those
 * shapes therefore resolves to an error value.
 */
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Activity Rate")]
	[CustomVariable("Client Mailing Address Line 1")]
	[CustomVariable("Client Mailing Address Line 2")]
	[CustomVariable("Client Mailing City State Zip")]
	[CustomVariable("Client Phone: Primary Number")]
	[CustomVariable("Client Primary Address1")]
	[CustomVariable("Client Primary Address2")]
	[CustomVariable("Client Primary City State Zip")]
	[CustomVariable("Client Primary Email")]
	[CustomVariable("Client Primary Phone")]
	[CustomVariable("Coll Recap App Count")]
	[CustomVariable("Coll Recap Collected")]
	[CustomVariable("Coll Recap Day Count")]
	[CustomVariable("Coll Recap DM")]
	[CustomVariable("Coll Recap INV")]
	[CustomVariable("Coll Recap SC")]
	[CustomVariable("Coll Recap Unapplied")]
	[CustomVariable("Current Rate Table")]
	[CustomVariable("Dunning Message")]
	[CustomVariable("Invoice Beginning Balance")]
	[CustomVariable("Last Ledger Entry Amount")]
	[CustomVariable("Last Ledger Entry Date")]
	[CustomVariable("Next Invoice Number")]
	[CustomVariable("Project Amount Variance")]
	[CustomVariable("Project Hours Variance")]
	[CustomVariable("Sheet Entry Calc Billed")]
	[CustomVariable("Sheet Entry Calc Cost")]
	[CustomVariable("Sheet Entry Rate")]
	[CustomVariable("WIP Adjusted")]
	[CustomVariable("WIP Aging")]
	[CustomVariable("WIP Amount Closed")]
	[CustomVariable("WIP Billed")]
	[CustomVariable("WIP Produced")]
	[CustomVariable("WIP Progress")]
	[CustomVariable("WIP Units Closed")]
	[CustomVariable("Education Course location")]
	[CustomVariable("Education Course instructor")]
	[CustomVariable("Activity activity rate description")]
	[CustomVariable("Activity Billing Rate Description")]
	[CustomVariable("Benefit recurrence rule text")]
	[CustomVariable("Sheet Entry sheet entry rate description")]
	[CustomVariable("Is Not Product Brand")]
	[VariableTypeDefinition]
	[VariableTypeDefinition(false, typeof(StringParameter))]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(DateVariable))]
	[VariableTypeDefinition(false, typeof(StringVariable), typeof(DateVariable))]
	[VariableTypeDefinition(false, typeof(StringVariable), typeof(DateVariable), typeof(StringParameter))]
	[VariableTypeDefinition(false, typeof(StringVariable), typeof(DateVariable), typeof(DateVariable))]
	[VariableTypeDefinition(false, typeof(StringVariable), typeof(DateVariable), typeof(DateVariable), typeof(DateVariable))]
	public class ObsoleteVariable : StringVariable
	{
		#region Construction

		// Adds no state; the base constructor keeps the definition, parameters and containing
		// formula.
		public ObsoleteVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters,
			Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
		{
		}

		#endregion

		#region Overrides

		// The default is also the pound error, so no path yields text.
		public override object DefaultValue
		{
			get
			{
				return this.PracticeFormulaEngine.PoundError;
			}
		}

		// Gives the SQL form of the error, so a query that includes this variable still gets a
		// column.
		protected override string BuildDataColumnExpression()
		{
			// Obsolete

			return this.PracticeFormulaEngine.PoundErrorForSql;
		}

		// Returns the pound error whatever the parameters hold.
		public override object EvaluateVariable()
		{
			// Obsolete

			return this.PracticeFormulaEngine.PoundError;
		}

		// False for every reason, so a value once evaluated is not refreshed.
		public override bool ShouldRecalculate(RecalculationReasonBase reason)
		{
			// Obsolete

			return false;
		}

		#endregion
	}
}
