/*
 * Supplies decimal client ledger values. Last Ledger Entry Amount reads the amount column through
 * the shared ClientLedgerEntryVariable helper and can fall back to a default given as a fourth
 * parameter. The Total Ledger Entry Posted names share one grouped subquery per client row and
 * date range; it is attached once as a child table link, and each name then picks its own column.
 * The helper demands a StringParameter in third place, so the signature with two dates suits only
 * the total names.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Client Last Ledger Entry Amount")]
	[CustomVariable("Client Total Ledger Entry Posted Amount")]
	[CustomVariable("Client Total Ledger Entry Posted Closed")]
	[CustomVariable("Client Total Ledger Entry Posted Open")]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(DateVariable), typeof(StringParameter))]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(DateVariable), typeof(StringParameter), typeof(Value))]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(DateVariable), typeof(DateVariable))]
	public class GalsaVelcimalVariable : DecimalVariable
	{
		#region Construction

		public GalsaVelcimalVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters,
			Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
		{
		}

		#endregion

		#region Overrides

		protected override string BuildDataColumnExpression()
		{
			// Get the data column expression for the supported variables

			if (this.VariableName == "Client Last Ledger Entry Amount")
			{
				// - The client, as-of date and entry type parameters are required. If there's a
				//   fourth parameter, it's the default value.

				string dataColumnExpression = ClientLedgerEntryVariable.BuildDataColumnExpression(this, "amount");

				// With exactly three parameters the column is returned as is. Otherwise the fourth
				// parameter's text becomes the coalesce fallback, used when the joined amount is
				// null.
				return this.Parameters.Length == 3
					       ? dataColumnExpression
					       : InvariantCulture.Format("coalesce({0}, {1})", dataColumnExpression, this.Parameters[3]);
			}
			else if (this.VariableNameStartsWith("Client Total Ledger Entry Posted"))
			{
				// Reads the client row variable and the lower and upper dates from the parameters.
				PracticeVariable.RowVariableAndDateParameters rowVariableAndDateParameters = this.GetRowVariableAndDateParameters(false);

				ChildTableLink parentLink = rowVariableAndDateParameters._rowVariable.BuildChildTableLink();
				// Both dates go into the alias request, so different date ranges get separate
				// subqueries while repeated use of one range reuses the link.
				string ledgerEntryChildTableAlias = RowVariable.GetChildTableAlias(parentLink, "Client_Total_Ledger_Entry",
				                                                                   rowVariableAndDateParameters._lowerDate, rowVariableAndDateParameters._upperDate, null);

				string ledgerEntryChildTableAliasForList = InvariantCulture.ToLower(ledgerEntryChildTableAlias);
				ChildTableLink ledgerEntryChildTableLink = parentLink.Children[ledgerEntryChildTableAliasForList] as ChildTableLink;

				if (ledgerEntryChildTableLink == null)
				{
					ledgerEntryChildTableLink = new ChildTableLink();
					ledgerEntryChildTableLink.ChildColumn = "client_KEY";
					ledgerEntryChildTableLink.ParentColumn = rowVariableAndDateParameters._rowVariable.GetChildTableParentColumn(parentLink);
					ledgerEntryChildTableLink.TableAlias = ledgerEntryChildTableAlias;

					#region MSSQL-INF-00234

					// Totals the client's posted entries with entry_date from the lower date,
					// inclusive, up to the upper date, exclusive, leaving out type keys 6 and 10.
					// {2} is empty when FilterLedgerEntryDebitItems is true, so only positive
					// amounts count. Otherwise "-" negates the amount in both the filter and the
					// posted_amount sum, so only negative amounts count, and -50 adds 50. Closed
					// and open are signed by normal_sign: with a sign of 1, an amount of 100 with
					// 30 open gives closed 70 and open 30.
					ledgerEntryChildTableLink.TableSelect = StringFormatter.Format(@"
select
	  LE.client_KEY
	, sum({2}LE.amount) as posted_amount
	, sum(LE.normal_sign * (LE.amount - LE.posted_open_amount)) as posted_closed
	, sum(LE.normal_sign *              LE.posted_open_amount ) as posted_open
from
	dbo.itf_Ledger_Entry_With_Open_Amount(null, null) as LE -- Same as in dbo.Ledger_Entry_View
where
	LE.ledger_entry_type_KEY not in (6,10)
and
	{2}LE.amount > 0
and
	LE.entry_date >= {0}
and
	LE.entry_date < {1}
and
	LE.posted__staff_KEY is not null
group by
	LE.client_KEY", PracticeVariable.FormatSqlDate(rowVariableAndDateParameters._lowerDate), PracticeVariable.FormatSqlDate(rowVariableAndDateParameters._upperDate),
                                                                           this.FilterLedgerEntryDebitItems ? string.Empty : "-");

					#endregion

					// Registered under the lower-cased alias so the lookup above finds it on the
					// next call.
					parentLink.Children[ledgerEntryChildTableAliasForList] = ledgerEntryChildTableLink;
				}

				// The column comes from the name with "Client Total Ledger Entry " removed, which
				// pairs Posted Amount, Posted Closed and Posted Open with posted_amount,
				// posted_closed and posted_open.
				return this.GetCoalesceExpressionWithVariableNameStripToLower(ledgerEntryChildTableAlias, "Client Total Ledger Entry ");
			}

			// Reached for any name not matched above.
			throw new VariableNotSupportedException(this);
		}

		#endregion
	}
}
