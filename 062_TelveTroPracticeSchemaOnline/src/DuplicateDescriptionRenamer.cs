/*
 * Renames descriptions so that rows picked by one filter do not clash with rows picked by another
 * filter in the same dbo table. It loads both row sets and walks the source rows in description
 * order. When a description is already present in the destination set, it appends " (1)", " (2)"
 * and so on, trimming the original so the result fits the column length. Renamed rows are written
 * back with a parameterized UPDATE. Every source row is then added to the destination set, so
 * later source rows avoid it too.
 */
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using TelveTro.Common;

namespace TelveTro.PracticeSchema.Online
{
	internal static class DuplicateDescriptionRenamer
	{
		internal static void Update(SqlCommand command, string tableName, string keyColumn, string descriptionColumn, int descriptionLength, string sourceFilter, string destinationFilter)
		{
			// Every text argument must be non-empty and the length positive; otherwise
			// ArgumentException is thrown before any query runs.
			if (string.IsNullOrEmpty(tableName) || string.IsNullOrEmpty(keyColumn) ||
					string.IsNullOrEmpty(descriptionColumn) || descriptionLength <= 0 ||
					string.IsNullOrEmpty(sourceFilter) || string.IsNullOrEmpty(destinationFilter))
			{
				throw new System.ArgumentException("DuplicateDescriptionRenamer.Update() parameters cannot be zero, null, or empty.");
			}
			// The selects below run without parameters, so any left from earlier use are removed.
			command.Parameters.Clear();
			var sourceTable = GetDataTable(command, "source", tableName, keyColumn, descriptionColumn, sourceFilter);
			var destinationTable = GetDataTable(command, "destination", tableName, keyColumn, descriptionColumn, destinationFilter);

			DataView sourceView = new DataView(sourceTable, null, descriptionColumn, DataViewRowState.CurrentRows);
			foreach (DataRowView viewRow in sourceView)
			{
				int index = 0;
				var sourceRow = viewRow.Row;
				var sourceDescription = sourceRow[descriptionColumn].ToString();
				var adjustedDestinationDescription = sourceDescription;
				// Loops until no destination row holds the candidate; the index bound stops the
				// search after 10000 attempts.
				while (destinationTable.Select(GetDescriptionColumnEquals(descriptionColumn, adjustedDestinationDescription)).Length > 0)
				{
					if (index >= 10000)
					{
						ThrowInvalidOperationException("Rename cancelled", tableName, descriptionColumn, sourceDescription, keyColumn, sourceRow);
					}
					var suffix = " ({0})".Format((++index).ToString(CultureInfo.InvariantCulture));
					// Example: with length 10 and a clashing "Consultant", the suffix " (1)" takes
					// 4 characters, so 6 remain and the candidate is "Consul (1)". A suffix as
					// long as the column leaves no room and throws.
					var extraSpace = descriptionLength - suffix.Length;
					if (extraSpace <= 0)
					{
						ThrowInvalidOperationException("Rename failed", tableName, descriptionColumn, sourceDescription, keyColumn, sourceRow);
					}
					adjustedDestinationDescription = sourceDescription.Substring(0, System.Math.Min(sourceDescription.Length, extraSpace)) + suffix;
				}
				if (index > 0)
				{
					sourceRow[descriptionColumn] = adjustedDestinationDescription;
					command.Parameters.Clear();
					command.CommandText = "update dbo.{0} set {1} = @description where {2} = @key".Format(tableName, GetColumnName(descriptionColumn), GetColumnName(keyColumn));
					command.Parameters.AddWithValue("@description", adjustedDestinationDescription);
					command.Parameters.AddWithValue("@key", sourceRow[keyColumn]);
					command.ExecuteNonQuery();
				}
				// Imports the row after its description has changed, so the destination set holds
				// the new name.
				destinationTable.ImportRow(sourceRow);
			}
		}

		private static DataTable GetDataTable(SqlCommand command, string tableAlias, string tableName, string keyColumn, string descriptionColumn, string filter)
		{
			// The table name and filter go into the SQL text as given.
			command.CommandText = "select {0}, {1} from dbo.{2} where {3}".Format(keyColumn, descriptionColumn, tableName, filter);
			var data = new DataSet() { Locale = CultureInfo.InvariantCulture };
			using (var adapter = new SqlDataAdapter(command))
			{
				adapter.Fill(data, tableAlias);
			}

			return data.Tables[tableAlias];
		}

		private static string GetColumnName(string column)
		{
			return string.Format(new DataSetExpressionFormatter(), "{0:@}", column);
		}

		private static string GetDescriptionColumnEquals(string descriptionColumn, string descriptionValue)
		{
			return string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", descriptionColumn, descriptionValue);
		}

		private static string GetKeyColumnEquals(string keyColumn, DataRow dataRow)
		{
			return string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", keyColumn, dataRow[keyColumn]);
		}

		private static void ThrowInvalidOperationException(string throwReason, string tableName, string descriptionColumn, string descriptionValue, string keyColumn, DataRow dataRow)
		{
			throw new System.InvalidOperationException("{0} for duplicate description dbo.{1}.{2} ({3}).".Format(throwReason, tableName, GetDescriptionColumnEquals(descriptionColumn, descriptionValue), GetKeyColumnEquals(keyColumn, dataRow)));
		}
	}
}
