/*
 * Builds a child-table join link for a row variable and hangs it under the link of that variable's
 * single row parameter. With the name "Phone Number" the join targets Interaction_Phone_Number on
 * the interaction key. Any other name takes its table and column from DatabaseVariableAttribute,
 * and one name also gets a fixed table select. Each link is stored in the parent's Children under
 * its lowercased alias, so repeated calls get the same link object back.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("Phone Number")]

	[VariableTypeDefinition //	Phone_Number([RowVariable])
		(false,
			typeof(RowVariable))]
	public class ChildTableRowVariable : RowVariable
	{
		public ChildTableRowVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters,
			Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		/// <summary>
		/// The parameter's row variable builds its own link first, so nested row variables produce
		/// a chain of links, with this one as a child of the parameter's link.
		/// </summary>
		public override ChildTableLink BuildChildTableLink()
		{
			string tableSelect = string.Empty;
			string tableName = "Interaction_Phone_Number";
			string childColumnName = InteractionPhoneNumberEntity.InteractionKey;
			string parentColumnName = InteractionEntity.InteractionKey;

			// Only "Phone Number" keeps the defaults above. Every other name uses the attribute's
			// column on both the child and the parent side of the join.
			if (VariableName != "Phone Number")
			{
				DatabaseVariableAttribute databaseVariableAttribute = DatabaseVariableAttribute;
				
				tableName = databaseVariableAttribute.TableName;
				childColumnName = parentColumnName = databaseVariableAttribute.ColumnName;
				
				if (VariableName == "Engagement Template engagement")
				{
					tableSelect = "select * from dbo.Engagement_View where client_KEY is null";
				}
			}
			
			RowVariable singleParameterRowVariable = PracticeVariable.GetSingleParameterRowVariable(this);

			ChildTableLink parentTable = singleParameterRowVariable.BuildChildTableLink();
			
			string tableAlias = GetChildTableAlias(parentTable, tableName);
			// The Children key is the lowercased alias, so aliases that differ only in case share
			// one entry.
			string tableAliasNormalized = InvariantCulture.ToLower(tableAlias);
			
			ChildTableLink? roleClientConversionChildTableLink = parentTable.Children[tableAliasNormalized] as ChildTableLink;
			
			// A link is created and registered only on the first request for this alias; later
			// calls return the stored object instead of adding a duplicate.
			if (roleClientConversionChildTableLink == null)
			{
				roleClientConversionChildTableLink = new ChildTableLink();
				roleClientConversionChildTableLink.ChildColumn = childColumnName;
				roleClientConversionChildTableLink.ParentColumn = parentColumnName;
				roleClientConversionChildTableLink.TableAlias = tableAlias;
				roleClientConversionChildTableLink.TableName = tableName;
				roleClientConversionChildTableLink.TableSelect = tableSelect;
				parentTable.Children[tableAliasNormalized] = roleClientConversionChildTableLink;
			}

			return roleClientConversionChildTableLink;
		}
	}
}
