/*
 * Decides whether a change may skip the usual role checks because a merge is running;
 * BasicSecurity allows an add, edit or delete without the role when HasMergeRights(row) is true. A
 * table counts as merging when its extended properties contain the merge_in_progress key, whatever
 * its value. The fixed map lists, per table, the only columns a merge may change.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	internal static class MergeSecurity
	{
		private static readonly Dictionary<string, HashSet<string>> _tableNameColumnNamePairsThatAllowMerge = new Dictionary<string, HashSet<string>>
		{
			{"Client", new HashSet<string>
				{
					"principal__client_KEY",
					"referred_by__client_KEY",
					"referred_by__contact_KEY",
					"preferred__contact_KEY",
					"billing__contact_KEY"
				}
			},
			{"Interaction_Contact", new HashSet<string>
				{
					InteractionContactEntity.ContactKey
				}
			},
			{"Sheet_Entry", new HashSet<string>
				{
					"client_KEY",
					"engagement_KEY",
					"amount_is_overridden",
					"calculated_amount"
				}
			},
			{"Ledger_Entry", new HashSet<string>
				{
					"client_KEY",
					"amount"
				}
			}
		};

		internal static bool HasMergeRights(DataRow dataRow)
		{
			// Added and deleted rows pass on the flag alone. A modified row passes only if every
			// column it reports as modified is allowed for its table; for example, a Ledger_Entry
			// row changing only amount passes, but one that also changes any other column fails.
			return dataRow.Table.ExtendedProperties.Contains("merge_in_progress")
			       && (dataRow.RowState != DataRowState.Modified || dataRow.Table.Columns.Cast<DataColumn>().All(dc => !dataRow.IsModified(dc.ColumnName) || IsAllowedMergeColumn(dataRow.Table.TableName, dc.ColumnName)));
		}

		internal static bool HasMergeRights(DataColumn dataColumn)
		{
			return dataColumn.Table.ExtendedProperties.Contains("merge_in_progress")
			       && IsAllowedMergeColumn(dataColumn.Table.TableName, dataColumn.ColumnName);
		}

		internal static bool IsAllowedMergeColumn(string tableName, string columnName)
		{
			HashSet<string> allowedColumns;
			// Tables missing from the map allow no columns, and names match case-sensitively.
			return _tableNameColumnNamePairsThatAllowMerge.TryGetValue(tableName, out allowedColumns) && allowedColumns.Contains(columnName);
		}
	}
}
