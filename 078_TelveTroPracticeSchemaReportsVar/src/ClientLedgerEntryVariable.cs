/*
 * Shared by the client last-ledger-entry variables. It checks that the first three parameters are
 * a row variable, a date variable and a string parameter. It then attaches a table-valued function
 * to the client row as a child table link and returns the column the caller asks for, such as
 * entry_date or amount. Because the link is stored on the parent and found again by its alias,
 * variables that request the same function arguments on one client share a single join.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables
{
	#region ClientLedgerEntryVariable

	internal static class ClientLedgerEntryVariable
	{
		#region Internal Methods

		internal static string BuildDataColumnExpression(CommonVariable commonVariable, string columnName)
		{
			// Obtain and validate the specified parameters

			bool commonVariableParameterCountExceedsMinimum = commonVariable.Parameters.Length >= 3;

			// Too few parameters or a wrong type both leave a null here, so the single null check
			// below covers both cases. Parameters after the third are not read here; callers
			// handle them.
			RowVariable clientVariable = commonVariableParameterCountExceedsMinimum ? commonVariable.Parameters[0] as RowVariable : null;
			DateVariable asOfDateVariable = commonVariableParameterCountExceedsMinimum ? commonVariable.Parameters[1] as DateVariable : null;
			StringParameter entryTypeParameter = commonVariableParameterCountExceedsMinimum ? commonVariable.Parameters[2] as StringParameter : null;

			if (clientVariable == null || asOfDateVariable == null || entryTypeParameter == null)
			{
				throw new ParameterNotSupportedException(commonVariable);
			}

			// Obtain the parsed date value and specified ledger entry type

			ChildTableLink parentLink = clientVariable.BuildChildTableLink();

			// The function receives the day after the thru date; a thru date of 31 March, for
			// example, is passed as 1 April.
			DateTime asOfDate = asOfDateVariable.ConvertToDateTimeConstant(VariableStrings.ParameterName_ThruDate).AddDays(1);
			string entryTypeId = entryTypeParameter.Text;

			// Setup the child table link

			string clientLedgerEntryChildTableAlias = RowVariable.GetChildTableAlias(parentLink, "Last_Ledger_Entry_As_Of_Date", asOfDate, null, entryTypeId);
			// The lower-cased alias is the key into the parent's Children. A later call that
			// produces the same alias finds this link and skips the creation below.
			string clientLedgerEntryChildTableAliasForList = InvariantCulture.ToLower(clientLedgerEntryChildTableAlias);

			ChildTableLink clientLedgerEntryChildTableLink = parentLink.Children[clientLedgerEntryChildTableAliasForList] as ChildTableLink;

			if (clientLedgerEntryChildTableLink == null)
			{
				// "REC" sends the receivable flag 1 with a null type key. "ALL" sends flag 0 with
				// a null key. Any other ID is resolved to a type key through
				// ClientARActivityVariable and sent with flag 0.
				bool receivableEntriesOnly = entryTypeId == "REC";
				string ledgerEntryTypeKey = receivableEntriesOnly || entryTypeId == "ALL"
					? "null"
					: ClientARActivityVariable.GetLedgerEntryTypeKeyFromId(commonVariable, entryTypeId);

				clientLedgerEntryChildTableLink = new ChildTableLink();
				clientLedgerEntryChildTableLink.ChildColumn = "client_KEY";
				clientLedgerEntryChildTableLink.ParentColumn = clientVariable.GetChildTableParentColumn(parentLink);
				clientLedgerEntryChildTableLink.TableAlias = clientLedgerEntryChildTableAlias;
				// The function arguments are the formatted date, the receivable flag, and either
				// the resolved type key or the literal SQL null.
				clientLedgerEntryChildTableLink.TableSelect = StringFormatter.Format("dbo.itf_Last_Ledger_Entry_As_Of_Date({0}, {1}, {2})", PracticeVariable.FormatSqlDate(asOfDate), receivableEntriesOnly ? "1" : "0", ledgerEntryTypeKey);

				parentLink.Children[clientLedgerEntryChildTableAliasForList] = clientLedgerEntryChildTableLink;
			}

			// Return the appropriate data column

			return clientLedgerEntryChildTableAlias + "." + columnName;
		}

		#endregion
	}

	#endregion
}
