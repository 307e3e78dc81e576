/*
 * Turns each Billing Decision report variable name listed on the class into a SQL column
 * expression for one billing decision row, passed as the single row-variable parameter. Most names
 * are built from bracketed formula text that names other variables, and some of those are handled
 * by this same class, so Invoiced Amount relies on the Tax Amount and Taxable Amount branches
 * below. The two WIP names attach a grouped subquery to the row's child table links on first use
 * and then read a column from it. Any name without a branch ends in VariableNotSupportedException.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Billing Decision Invoice Beginning Balance")]
	[CustomVariable("Billing Decision Invoiced Amount")]
	[CustomVariable("Billing Decision Tax Rate Calculated")]
	[CustomVariable("Billing Decision Tax Amount")]
	[CustomVariable("Billing Decision Taxable Amount")]
	[CustomVariable("Billing Decision Standard Amount")]
	[CustomVariable("Billing Decision Adjusted")]
	[CustomVariable("Billing Decision Billed")]
	[CustomVariable("Billing Decision Progress")]
	[CustomVariable("Billing Decision WIP Amount")]
	[CustomVariable("Billing Decision WIP Units")]
	[CustomVariable("Billing Decision Direct Cost")]
	[EntityTableName("Billing_Decision")]
	[VariableTypeDefinition(false, typeof(RowVariable))]
	public class BillingDecisionVariable : DecimalVariable
	{
		#region Construction

		public BillingDecisionVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters,
			Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
		{
		}

		#endregion

		#region Overrides

		protected override string BuildDataColumnExpression()
		{
			// Get the data column expression for the supported variable

			string rowVariableExpression = this.SingleParameterRowVariableText;

			// Direct cost is the units closed times the unit cost of the decision's sheet entry;
			// for example, 3 units at 40 gives 120.
			if (this.VariableName == "Billing Decision Direct Cost")
			{
				string billingDecisionUnitsExpression = StringFormatter.Format("[Billing Decision units closed({0})]", rowVariableExpression);
				string unitCostExpression = StringFormatter.Format("[Sheet Entry unit cost(Billing Decision sheet entry({0}))]", rowVariableExpression);

				return this.GetArithmeticExpression(billingDecisionUnitsExpression, "*", unitCostExpression);
			}
            else if (this.VariableName == "Billing Decision Invoice Beginning Balance")
            {
                // Beginning balance is the AR Aging formula for the client of the decision's
                // ledger entry, minus the amount of the decision's invoice; for example, an aging
                // of 1,500 and an invoice of 400 gives 1,100.
                string arAgingExpression = StringFormatter.Format("[AR Aging(Key(Ledger Entry client(Billing Decision ledger entry({0}))), Minimum Date, Detail Line Date To(1))]", new[] { rowVariableExpression });
                string invoiceExpression = StringFormatter.Format("[Invoice amount(Billing Decision invoice({0}))]", new[] { rowVariableExpression });

                return this.GetArithmeticExpression(arAgingExpression, "-", invoiceExpression);
            }
			else if (this.VariableName == "Billing Decision Invoiced Amount")
			{
				// Invoiced amount is tax plus taxable amount, so it picks up any change to those
				// two branches.
				return this.GetArithmeticExpression(StringFormatter.Format("[Billing Decision Tax Amount({0})]", rowVariableExpression),
					"+",
					StringFormatter.Format("[Billing Decision Taxable Amount({0})]", rowVariableExpression));
			}
			else if (this.VariableName == "Billing Decision Tax Rate Calculated")
			{
				string taxAmountExpression = this.GetDataColumnExpression("[Billing Decision Tax Amount({0})]", rowVariableExpression);
				string taxableAmountExpression = this.GetDataColumnExpression("[Billing Decision Taxable Amount({0})]", rowVariableExpression);

				// - round to two decimals

				string roundExpression = "round(case when {1} = 0 then 0 else {0} / {1} end, 2)";

				// The case expression keeps a zero taxable amount from dividing by zero and yields
				// 0 instead. For example, tax 8.25 on taxable 100 gives 0.0825, which rounds to
				// 0.08.
				return StringFormatter.Format(roundExpression, taxAmountExpression, taxableAmountExpression);
			}
			else if (this.VariableName == "Billing Decision Tax Amount")
			{
				// Tax amount is the sales tax plus the service tax of the decision.
				return this.GetArithmeticExpression(StringFormatter.Format("[Billing Decision sales tax({0})]", rowVariableExpression),
					"+",
					StringFormatter.Format("[Billing Decision service tax({0})]", rowVariableExpression));
			}
			else if (this.VariableName == "Billing Decision Taxable Amount")
			{
				// Bill amount minus discount plus surcharge, for example 100 - 10 + 5 = 95. The
				// outer parentheses keep the result grouped when it is embedded in the invoiced
				// sum or used as the divisor of the tax rate.
				return StringFormatter.Format("({0} - {1} + {2})",
					this.GetDataColumnExpression("[Billing Decision bill amount({0})]", rowVariableExpression),
					this.GetDataColumnExpression("[Billing Decision discount({0})]", rowVariableExpression),
					this.GetDataColumnExpression("[Billing Decision surcharge({0})]", rowVariableExpression));
			}
			else if (this.VariableName == "Billing Decision Standard Amount" ||
				this.VariableName == "Billing Decision Adjusted" ||
				this.VariableName == "Billing Decision Billed" ||
				this.VariableName == "Billing Decision Progress")
			{
				string adjustmentExpression = StringFormatter.Format("[Billing Decision adjustment({0})]", rowVariableExpression);
				string billAmountExpression = StringFormatter.Format("[Billing Decision bill amount({0})]", rowVariableExpression);

				// - 'Standard Amount' is the difference between the adjustment and the bill amount

				if (this.VariableName == "Billing Decision Standard Amount")
				{
					// Bill amount minus adjustment, for example 500 - 50 = 450.
					return this.GetArithmeticExpression(billAmountExpression, "-", adjustmentExpression);
				}

				// - 'Adjusted' is the adjustment if the sheet enty is NOT of type 'Progress'
				// - 'Billed' is the bill amount if the sheet enty is NOT of type 'Progress'
				// - 'Progress' is the bill amount if the sheet enty is of type 'Progress'

				string sheetEntryTypeExpression = StringFormatter.Format("[Sheet Entry sheet entry type KEY(Billing Decision sheet entry({0}))]", rowVariableExpression);
				// Only "Billing Decision Progress" ends with Progress, so it alone uses the "= 2"
				// test on the sheet entry type key. Adjusted and Billed both use "<> 2" and differ
				// only in returning the adjustment or the bill amount.
				bool progress = this.VariableNameEndsWith("Progress");

				return this.GetDataColumnExpressionForCaseWhenColumn(sheetEntryTypeExpression,
					progress ? "= 2" : "<> 2",
					this.VariableNameEndsWith("Adjusted") ? adjustmentExpression : billAmountExpression, true);
			}
			else if (this.VariableName == "Billing Decision WIP Amount" || this.VariableName == "Billing Decision WIP Units")
			{
				// The WIP subquery is joined to the billing decision row's table link. The alias
				// lookup and its lower-cased key let WIP Amount and WIP Units on the same row
				// share one link, so the subquery is not joined twice.
				RowVariable rowVariable = PracticeVariable.GetSingleParameterRowVariable(this);

				ChildTableLink parentLink = rowVariable.BuildChildTableLink();
				string wipChildTableAlias = RowVariable.GetChildTableAlias(parentLink, "Billing_Decision_WIP", null);

				string wipChildTableAliasForList = InvariantCulture.ToLower(wipChildTableAlias);
				ChildTableLink wipChildTableLink = parentLink.Children[wipChildTableAliasForList] as ChildTableLink;

				// The link is created and registered only the first time on this parent; later
				// calls reuse it as it is.
				if (wipChildTableLink == null)
				{
					wipChildTableLink = new ChildTableLink();
					wipChildTableLink.ChildColumn = "billing_decision_KEY";
					wipChildTableLink.ParentColumn = rowVariable.GetChildTableParentColumn(parentLink);
					wipChildTableLink.TableAlias = wipChildTableAlias;

					#region MSSQL-INF-00109

					// For each decision, WIP is the sheet entry amount and units minus what
					// earlier decisions on the same sheet entry closed. Earlier means their
					// invoice create date is before this decision's invoice date. If this decision
					// has no invoice, that comparison is never true, so nothing is subtracted.
					// Example: an entry of 1,000 with one earlier decision billing 300 and
					// adjusting 50 closes 250, leaving 750.
					wipChildTableLink.TableSelect = @"
select
	  BD.billing_decision_KEY
	, SE.amount - sum(coalesce(AC.amount_closed, 0)) as wip_amount
	, SE.units - sum(coalesce(AC.units_closed, 0)) as wip_units
from
	dbo.Billing_Decision as BD
inner join
	dbo.Sheet_Entry as SE
on
	SE.sheet_entry_KEY = BD.sheet_entry_KEY
left outer join
	dbo.Invoice as I
on
	I.ledger_entry_KEY = BD.ledger_entry_KEY
left outer join
(
	select
		  BD.sheet_entry_KEY
		, (BD.bill_amount - BD.adjustment) as amount_closed
		, BD.units_closed
		, I.create_date_utc
	from
		dbo.Billing_Decision as BD
	left outer join
		dbo.Invoice as I
	on
		I.ledger_entry_KEY = BD.ledger_entry_KEY
)
as AC
on
	AC.sheet_entry_KEY = BD.sheet_entry_KEY
and
	AC.create_date_utc < I.create_date_utc
group by
	  BD.billing_decision_KEY
	, SE.amount
	, SE.units";

					#endregion

					// Registering under the lower-cased alias is what lets the lookup above find
					// the link on the next call.
					parentLink.Children[wipChildTableAliasForList] = wipChildTableLink;
				}

				// The column is chosen from the variable name after the "Billing Decision " prefix
				// is removed. The select's wip_amount and wip_units names correspond to WIP Amount
				// and WIP Units, so renaming either side breaks the pairing.
				return this.GetCoalesceExpressionWithVariableNameStripToLower(wipChildTableAlias, "Billing Decision ");
			}

			// Reached for any listed name that lacks a branch above.
			throw new VariableNotSupportedException(this);
		}

		#endregion
	}
}
