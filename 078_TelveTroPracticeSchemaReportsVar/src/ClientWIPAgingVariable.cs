/*
 * Builds the SQL for client WIP aging, either the open amount or the open units, over a date
 * range. One child table link per row variable and open date calls dbo.itf_Client_Wip_Aging. Each
 * variable registers its date range and a value column on that link and returns a coalesce over
 * the column. Variables sharing a row variable and open date find the same link in the parent's
 * Children. Each range then adds a column rather than a new link.
 */
namespace TelveTro.PracticeSchema.Reports.Variables {
	using System;
	using System.Data.SqlTypes;

	using TelveTro.Common;
	using TelveTro.Common.Reports.Formulas;

	[CustomVariable("Client WIP Aging")]
	[CustomVariable("Client WIP Aging Units")]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(DateVariable), typeof(DateVariable))]
	[VariableTypeDefinition(false, typeof(RowVariable), typeof(DateVariable), typeof(DateVariable), typeof(DateVariable))]
	[VariableTypeDefinition(false, typeof(StringVariable), typeof(DateVariable), typeof(DateVariable))]
	[VariableTypeDefinition(false, typeof(StringVariable), typeof(DateVariable), typeof(DateVariable), typeof(DateVariable))]
	public class ClientWIPAgingVariable : DecimalVariable {

		public ClientWIPAgingVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula) {
		}

		protected override string BuildDataColumnExpression() {
			this.CheckForObsoleteVersionWithStringVariable();
			// The variable name selects the function's output column; any other name leaves null
			// and throws.
			string columnName = this.VariableName == "Client WIP Aging" ? "open_balance" : this.VariableName == "Client WIP Aging Units" ? "open_balance_units" : null;
			if (columnName == null) {
				throw new VariableNotSupportedException(this);
			}
			PracticeVariable.RowVariableAndDateParameters rowVariableAndDateParameters = this.GetRowVariableAndDateParameters(true);
			// The open date is both the function's second argument and part of the child table
			// name.
			DateTime lowerDate = rowVariableAndDateParameters._openDate.Value;
			ChildTableLink childTableLink = rowVariableAndDateParameters._rowVariable.BuildChildTableLink();
			string childTableAlias = RowVariable.GetChildTableAlias(childTableLink, "Client_Wip_Aging", rowVariableAndDateParameters._openDate);
			string childTableName = "ClientWipAging" + PracticeVariable.FormatAliasDate(lowerDate);
			string childTableAliasKey = InvariantCulture.ToLower(childTableAlias);
			// Keys are lowercased, so the link is found whatever the case of the alias.
			MultiDateRangeChildTableLink multiDateRangeChildTableLink = childTableLink.Children[childTableAliasKey] as MultiDateRangeChildTableLink;
			if (multiDateRangeChildTableLink == null) {
				string groupByColumn = this.GroupByColumnForClientFamilyVariable;
				// The ##DATEARRAY## token is kept literally in the invocation text.
				string functionInvocation = StringFormatter.Format("dbo.itf_Client_Wip_Aging('##DATEARRAY##', {0})", PracticeVariable.FormatSqlDate(lowerDate));
				string parentTableColumn = rowVariableAndDateParameters._rowVariable.GetChildTableParentColumn(childTableLink);
				multiDateRangeChildTableLink = this.CreateMultiDateRangeChildTableLinkForClientFunction(functionInvocation, childTableName, groupByColumn, parentTableColumn, childTableAlias, rowVariableAndDateParameters._rowVariable, true);
				// Stored so that later variables with the same alias reuse this link.
				childTableLink.Children[childTableAliasKey] = multiDateRangeChildTableLink;
			}
			// The column name combines "Aging_", the output column and both dates, so each date
			// range gets its own column.
			string valueColumnName = FormatDateRangeColumnName("Aging_" + columnName, rowVariableAndDateParameters._lowerDate, rowVariableAndDateParameters._upperDate);
			AddDateRangeAndColumnExpression(multiDateRangeChildTableLink, rowVariableAndDateParameters._lowerDate, rowVariableAndDateParameters._upperDate, valueColumnName, childTableName, columnName, null, false);
			return GetCoalesceExpression(childTableAlias, valueColumnName);
		}
	}
}
