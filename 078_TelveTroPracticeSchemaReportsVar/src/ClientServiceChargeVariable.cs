using System;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>Variable for Client Decimal Custom Variables.</summary>
    [CustomVariable("Service Charge Past Due")]
    [VariableTypeDefinition(false, typeof (StringVariable), typeof (DateVariable))]
    [VariableTypeDefinition(false, typeof (StringVariable), typeof (DateVariable), typeof (DecimalVariable))]
    public class ClientServiceChargeVariable : DecimalVariable
    {
        /// <summary>[Service Charge Past Due] variable definition</summary>
        /// <remarks>
        ///     Parameter 1: [TableColumn({Something} Client.[Key(Client)]) or like 'Client' and at this time only works for
        ///     Client Table.
        ///     Parameter 2: [PriorDate] Client Background Date that the past due balance is calculated as of
        /// </remarks>
        /// <param name="variableDefinition">Variable definition received from the pool.</param>
        /// <param name="parameters">Parameters received from the pool.</param>
        /// <param name="containingFormula">Formula in which the variable is being used.</param>
        public ClientServiceChargeVariable(
            VariableDefinition variableDefinition,
            ParameterItemBase[] parameters,
            Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        #region Methods (protected overridden)

        protected override string BuildDataColumnExpression()
        {
            const string tableName = "Service_Charge_Past_Due";

            if (VariableName != "Service Charge Past Due")
            {
                throw new VariableNotSupportedException(this);
            }

            var gotParam = Parameters.Length >= 2;
            var client = gotParam ? Parameters[0] as StringVariable : null;
            var backgroundDate = gotParam ? Parameters[1] as DateVariable : null;
            if (client == null || backgroundDate == null)
            {
                throw new ParameterNotSupportedException(this);
            }

            var owningTable = client.GetOwningTable();
            // The service charge function is given the day after the background date, so charges
            // are computed as of the end of that date.
            var lowerDate = backgroundDate.ConvertToDateTimeConstant(Resources.Reports.VariableStrings.ParameterName_OpenDate).AddDays(1);
            // The date goes into the alias, so each background date gets its own join and later
            // lookups hit the cached link.
            var tableAlias = RowVariable.GetChildTableAlias(owningTable, tableName, lowerDate);
            var propertyKey = InvariantCulture.ToLower(tableAlias);

            var result = owningTable.Children[propertyKey] as ChildTableLink;
            if (result == null)
            {
                // The parent column is the client key expression with the owning table's alias
                // prefix removed.
                var dataColumnExpression = client.DataColumnExpression;

                result = new ChildTableLink();
                result.ChildColumn = "client_KEY";
                result.ParentColumn = RowVariable.GetChildTableParentColumn(owningTable, dataColumnExpression);
                result.TableAlias = tableAlias;
                // Amounts are summed per client so the join matches at most one row per client.
                result.TableSelect = StringFormatter.Format(
                        @"
select
	  sum(posted_open_amount) as posted_open_amount
	, client_KEY
from
	dbo.itf_Compute_Service_Charges({0})
group by
	client_KEY", Entities.GetSqlFormattedDate(lowerDate));
                owningTable.Children[propertyKey] = result;
            }

            // Clients with no service charge row get the coalesced default rather than null.
            return GetCoalesceExpression(tableAlias, "posted_open_amount");
        }

        #endregion
    }
}
