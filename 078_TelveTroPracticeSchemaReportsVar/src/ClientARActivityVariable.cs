/*
 * Computes decimal accounts-receivable values for a client row as SQL column expressions. The
 * parameters are a client string variable, a lower date and an upper date, followed optionally by
 * an open date or an entry-type string. The variable name and parameters choose an aging or an
 * activity table-valued function. That function is registered once as a
 * MultiDateRangeChildTableLink under the client's table link, one named date-range column is added
 * to it, and a coalesce expression over that column is returned. The static entry-type helpers are
 * also used by LedgerEntryBooleanVariable.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources.Reports;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	[CustomVariable("AR Recap")]
	[CustomVariable("AR Aging")]
	[CustomVariable("AR Activity")]
	[CustomVariable("-AR Activity")]
	[CustomVariable("AR Activity Negated")]
	[CustomVariable("AR Activity Debits")]
	[CustomVariable("AR Activity Credits")]
	[CustomVariable("AR Activity Adjustments")]
	[VariableTypeDefinition //	AR_Recap(StringVariable, LowerDate, UpperDate)
		(false,
			typeof(StringVariable), typeof(DateVariable), typeof(DateVariable))]
	[VariableTypeDefinition //	AR_Recap(StringVariable, LowerDate, UpperDate, OpenDate)
		(false,
			typeof(StringVariable), typeof(DateVariable), typeof(DateVariable), typeof(DateVariable))]
	[VariableTypeDefinition //	AR_Recap(StringVariable, LowerDate, UpperDate, StringParameter)
		(false,
			typeof(StringVariable), typeof(DateVariable), typeof(DateVariable), typeof(StringParameter))]
	[VariableTypeDefinition //	AR_Recap(StringVariable, LowerDate, UpperDate, OpenDate, StringParameter)
		(false,
			typeof(StringVariable), typeof(DateVariable), typeof(DateVariable), typeof(DateVariable), typeof(StringParameter))]
	public class ClientARActivityVariable : DecimalVariable
	{
		public ClientARActivityVariable([NotNull] VariableDefinition variableDefinition,
			[NotNull] ParameterItemBase[] parameters, [NotNull] Formula containingFormula)
			: base(variableDefinition, parameters, containingFormula)
		{
		}

		/// <summary>
		/// Looks up the code as a LedgerEntryTypeId enum value, gets its type key and formats it
		/// with the invariant culture for SQL text.
		/// </summary>
		internal static string GetLedgerEntryTypeKeyFromId(
			[NotNull] CommonVariable commonVariable, string entryType)
		{
			return InvariantCulture.ToString(PracticeVariable.GetTypeKeyFromEnumValue<LedgerEntryTypeId>(commonVariable, entryType));
		}
		
		/// <summary>
		/// Returns the right-hand part of a ledger_entry_type_KEY predicate. The three grouped
		/// codes map to fixed key lists, and any other code becomes an equality with its single
		/// key. For example, "REC" gives "in (4,8,9,11,13)", and callers put the column name in
		/// front.
		/// </summary>
		internal static string GetLedgerEntryTypeKeyFilter(CommonVariable commonVariable, string entryType)
		{
			switch (entryType)
			{
				case "ADJ":
					return "in (3,5,6,7,10)";
				case "COLL":
					return "in (4,6,8,9,10,11)";
				case "REC":
					return "in (4,8,9,11,13)";
				default:
					return "= " + GetLedgerEntryTypeKeyFromId(commonVariable, entryType);
			}
		}
		
		protected override string BuildDataColumnExpression()
		{
			// Each custom name sets exactly one of these flags. "-AR Activity" and "AR Activity
			// Negated" both count as activity and as negated.
			bool isAgingVariable = VariableName == "AR Recap";
			bool isAgingDetailVariable = VariableName == "AR Aging";
			bool isDebitsVariable = VariableName == "AR Activity Debits";
			bool isCreditsVariable = VariableName == "AR Activity Credits";
			bool isAdjustmentsVariable = VariableName == "AR Activity Adjustments";
			bool isNegatedVariable = VariableName == "-AR Activity" || VariableName == "AR Activity Negated";
			bool isActivityVariable = VariableName == "AR Activity" || isNegatedVariable;

			if (!isAgingVariable && !isAgingDetailVariable && !isDebitsVariable && !isCreditsVariable && !isAdjustmentsVariable && !isActivityVariable)
			{
				throw new VariableNotSupportedException(this);
			}

			bool isInvoiceAmountOnlyParameter = false;
			bool isInvoiceDebitAmountOnlyParameter = false;
			// The first three parameters must be the client string variable, the lower date and
			// the upper date. A shorter list leaves them null here, and the check below then
			// throws.
			bool gotExpectedParameters = Parameters.Length >= 3;
			StringVariable stringVariable = gotExpectedParameters ? Parameters[0] as StringVariable : null;
			DateVariable lowerDateVariable = gotExpectedParameters ? Parameters[1] as DateVariable : null;
			DateVariable upperDateVariable = gotExpectedParameters ? Parameters[2] as DateVariable : null;

			if (stringVariable == null || lowerDateVariable == null || upperDateVariable == null)
			{
				throw new ParameterNotSupportedException(this);
			}

			ChildTableLink clientChildTableLink = stringVariable.GetOwningTable();
			DateTime lowerDateConstant = lowerDateVariable.ConvertToDateTimeConstant(VariableStrings.ParameterName_LowerDate);
			// The upper bound is moved one day forward, so an upper date of day N becomes day N+1.
			// The aging date defaults to this shifted value.
			DateTime upperDateConstant = upperDateVariable.ConvertToDateTimeConstant(VariableStrings.ParameterName_UpperDate).AddDays(1);
			
			DateTime agingDateConstant = upperDateConstant;
			string ledgerEntryTypeId = string.Empty;
			// The optional item is always the last parameter: index 4 when there are five
			// parameters, index 3 when there are four, and none when there are three.
			object? ledgerEntryTypeOrOpenDateObject = Parameters.Length == 5 ? Parameters[4] : Parameters.Length == 4 ? Parameters[3] : null;

			if (ledgerEntryTypeOrOpenDateObject != null)
			{
				// The optional item is either an open date, which replaces the aging date and is
				// also shifted by one day, or an entry-type string.
				DateVariable? openDateVariable = ledgerEntryTypeOrOpenDateObject as DateVariable;
				StringParameter? ledgerEntryTypeVariable = ledgerEntryTypeOrOpenDateObject as StringParameter;
				
				if (openDateVariable == null && ledgerEntryTypeVariable == null)
				{
					throw new ParameterNotSupportedException(this, VariableStrings.ParameterName_EntryType_OpenDate);
				}

				if (openDateVariable != null)
				{
					agingDateConstant = openDateVariable.ConvertToDateTimeConstant(VariableStrings.ParameterName_OpenDate).AddDays(1);
				}
				else
				{
					ledgerEntryTypeId = ledgerEntryTypeVariable!.Text;

					// "INVC" and "INVD" are both queried as "INV". Their flags are kept so that
					// the activity branch later reads the credit or the debit column under its own
					// range name.
					if (ledgerEntryTypeId == "INVC")
					{
						ledgerEntryTypeId = "INV";
						isInvoiceAmountOnlyParameter = true;
					}
					else if (ledgerEntryTypeId == "INVD")
					{
						ledgerEntryTypeId = "INV";
						isInvoiceDebitAmountOnlyParameter = true;
					}
				}
			}

			// Plain and negated activity require an entry type. Aging detail, debits, credits and
			// adjustments reject one. AR Recap accepts either form.
			if (ledgerEntryTypeId.Length == 0 & isActivityVariable)
			{
				throw PracticeVariable.GetNotSupportedException(VariableStrings.ErrorFormat_Variable_Parameter_IsMissing, this, VariableStrings.ParameterName_EntryType);
			}
			
			if (ledgerEntryTypeId.Length > 0 && (isAgingDetailVariable | isDebitsVariable | isCreditsVariable | isAdjustmentsVariable))
			{
				throw new ParameterNotSupportedException(this, VariableStrings.ParameterName_EntryType);
			}

			bool isGroupByColumnForClientFamilyVariable = GroupByColumnForClientFamilyVariable == "client_KEY";
			string invoiceOrStatementClientKeyParameterValue = InvoiceStatementClientKeyParameterValue;
			
			string entryTypeFilter = string.Empty;
			string functionName;
			string tableName;
			string byClientTableAlias;
			string dateRangeName;
			string ledgerEntryColumnName;
			bool isMultiSourcePerspective = false;
			
			// AR Aging, and AR Recap without an entry type, use the aging functions. AR Recap with
			// an entry type falls through to the activity branch.
			if (isAgingDetailVariable || (isAgingVariable && ledgerEntryTypeId.Length == 0))
			{
				// Grouping by client_KEY selects the subsidiary function. Otherwise, an invoice or
				// statement client key value other than the text "null" selects the per-client
				// function with that value, and the by-principal function is the last case.
				if (isGroupByColumnForClientFamilyVariable)
				{
					functionName = FilterByEngagementOfficeKeyFunctionName(Entities.GetSqlFormattedDate(agingDateConstant),
						"dbo.itf_Ledger_Entry_Aging_By_Subsidiary('##DATEARRAY##', {0})",
						"dbo.itf_Ledger_Entry_Aging_By_Subsidiary_By_Office('##DATEARRAY##', {0}, {1})");
				}
				else if (invoiceOrStatementClientKeyParameterValue != "null")
				{
					functionName = StringFormatter.Format("dbo.itf_Ledger_Entry_Aging('##DATEARRAY##', {0}, {1})",
						PracticeVariable.FormatSqlDate(agingDateConstant), invoiceOrStatementClientKeyParameterValue);
				}
				else
				{
					functionName = StringFormatter.Format("dbo.itf_Ledger_Entry_Aging_By_Principal('##DATEARRAY##', {0})",
						PracticeVariable.FormatSqlDate(agingDateConstant));
				}
				
				// In the aging branch, both the table name and the alias include the aging date,
				// so each aging date gets its own child link. The activity branch passes null for
				// that date and shares one link.
				tableName = "LedgerEntryAging" + PracticeVariable.FormatAliasDate(agingDateConstant);
				
				byClientTableAlias = RowVariable.GetChildTableAlias(clientChildTableLink, "Ledger_Entry_Aging_By_Client", agingDateConstant);
				dateRangeName = DecimalVariable.FormatDateRangeColumnName("Aging", lowerDateConstant, upperDateConstant, "");
				ledgerEntryColumnName = "open_balance";
			}
			else
			{
				if (isGroupByColumnForClientFamilyVariable)
				{
					functionName = "dbo.itf_Ledger_Entry_Activity_By_Subsidiary('##DATEARRAY##')";
					isMultiSourcePerspective = true;
				}
				else if (invoiceOrStatementClientKeyParameterValue != "null")
				{
					functionName = StringFormatter.Format("dbo.itf_Ledger_Entry_Activity('##DATEARRAY##', {0})", invoiceOrStatementClientKeyParameterValue);
				}
				else
				{
					functionName = "dbo.itf_Ledger_Entry_Activity_By_Principal('##DATEARRAY##')";
				}
				
				// Sets the entry-type suffix for the column name and the key filter. For example,
				// "COLL" gets the filter "in (4,6,8,9,10,11)" and becomes "Collected", which makes
				// the range name end in "__Collected".
				DetermineEntryTypeAndFilter(ref ledgerEntryTypeId, out entryTypeFilter, isDebitsVariable, isCreditsVariable, isAdjustmentsVariable);
				
				tableName = "LedgerEntryActivity";
				byClientTableAlias = RowVariable.GetChildTableAlias(clientChildTableLink, "Ledger_Entry_Activity_By_Client", null);
				dateRangeName = DecimalVariable.FormatDateRangeColumnName("Activity", lowerDateConstant, upperDateConstant, "__"+ledgerEntryTypeId);
				ledgerEntryColumnName = isDebitsVariable ? "total_debit_amount" :
					isCreditsVariable ? "total_credit_amount" :
					"total_amount";

				// "INVC" and "INVD" replace both the amount column and the name suffix, so they
				// never share a range column with plain "INV".
				if (isInvoiceAmountOnlyParameter)
				{
					ledgerEntryColumnName = "total_credit_amount";
					dateRangeName = DecimalVariable.FormatDateRangeColumnName("Activity", lowerDateConstant, upperDateConstant, "__INVC");
				}
				
				if (isInvoiceDebitAmountOnlyParameter)
				{
					ledgerEntryColumnName = "total_debit_amount";
					dateRangeName = DecimalVariable.FormatDateRangeColumnName("Activity", lowerDateConstant, upperDateConstant, "__INVD");
				}
			}
			
			string byClientTableAliasNormalized = InvariantCulture.ToLower(byClientTableAlias);
			
			// The link is looked up by lowercased alias. Only the first request for this client
			// link and alias creates one; later variables add their date ranges to the existing
			// link.
			MultiDateRangeChildTableLink? byClientTableLink = clientChildTableLink.Children[byClientTableAliasNormalized] as MultiDateRangeChildTableLink;
			
			if (byClientTableLink == null)
			{
				// The client string variable's first parameter is taken as its owning row
				// variable. The cast throws if that parameter is not a RowVariable.
				RowVariable closestOwningRowVariable = (RowVariable)stringVariable.Parameters[0];
				string dataColumnExpressionPart1 = stringVariable.DataColumnExpression;
				string childTableParentColumn = RowVariable.GetChildTableParentColumn(clientChildTableLink, dataColumnExpressionPart1);
				
				byClientTableLink = CreateMultiDateRangeChildTableLinkForClientFunction(functionName, tableName, "client_KEY",
					childTableParentColumn, byClientTableAlias, closestOwningRowVariable, isMultiSourcePerspective);

				clientChildTableLink.Children[byClientTableAliasNormalized] = byClientTableLink;
			}

			// Negated ranges get their own name, so a plain request and a negated request over the
			// same dates stay separate columns.
			dateRangeName += isNegatedVariable ? "_Negated" : string.Empty;

			DecimalVariable.AddDateRangeAndColumnExpression(byClientTableLink, lowerDateConstant, upperDateConstant,
				dateRangeName, tableName, ledgerEntryColumnName, entryTypeFilter, isNegatedVariable);

			return GetCoalesceExpression(byClientTableAlias, dateRangeName);
		}

		/// <summary>
		/// Can perform if-then-else argument magic on entryType, and always sets entryTypeFilter so it is never null.
		/// </summary>
		private void DetermineEntryTypeAndFilter(ref string entryType, out string entryTypeFilter, bool isDebits, bool isCredits, bool isAdjustments)
		{
			// Without an entry type the suffix becomes "Debits", "Credits" or "Adjustments". Only
			// adjustments get a key filter; debits and credits add none.
			if (entryType.Length == 0)
			{
				entryType = isDebits ? "Debits" : isCredits ? "Credits" : "Adjustments";
				entryTypeFilter = !isAdjustments ? string.Empty : GetLedgerEntryTypeKeyFilter(this, "ADJ");
			}
			else
			{
				entryTypeFilter = GetLedgerEntryTypeKeyFilter(this, entryType);
				// The filter is computed from the original code before "COLL" and "REC" are
				// renamed. Reversing the order would look up "Collected" or "Receipts" as enum
				// values.
				entryType = entryType == "COLL" ? "Collected" : entryType == "REC" ? "Receipts" : entryType;
			}
			
			if (entryTypeFilter.Length > 0)
			{
				// The result is a complete " and ..." clause on the LedgerEntryActivity alias,
				// such as " and LedgerEntryActivity.ledger_entry_type_KEY in (3,5,6,7,10)" for
				// adjustments. An empty filter stays empty.
				entryTypeFilter = " and LedgerEntryActivity.ledger_entry_type_KEY " + entryTypeFilter;
			}
		}
	}
}
