/*
 * Cleans the changed string cells of a DataSet in place: each is Unicode-normalized, stripped of
 * disallowed characters and, unless its column is listed in WhitespaceExclusions, trimmed. Tables
 * are matched to entities by name through the data service. Only entities that persist changes are
 * processed, and within them only persisted string columns that are present in the table. A cell
 * is rewritten only on an added row, or on a modified row whose current value differs from its
 * original.
 */
using System;
using System.Data;
using System.Linq;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server
{
	internal class DataSetWhitespaceTrimmer
	{
		private readonly ICommonDataService DataService;

		public DataSetWhitespaceTrimmer(ICommonDataService dataService)
		{
			DataService = dataService;
		}
		public void CleanAndTrimModifiedWhitespaceFromDataSet(DataSet dataSet)
		{
			foreach (DataTable table in dataSet.Tables)
			{
				CleanAndTrimModifiedWhitespaceFromTable(table);
			}
		}

		void CleanAndTrimModifiedWhitespaceFromTable(DataTable table)
		{
			if (!DataService.TryGetEntity(table.TableName, out var entity))
			{
				return;
			}

			if (!entity.PersistChanges)
			{
				return;
			}

			var columnsToClean = entity
				.ColumnDescriptors
				.Where(descriptor =>
					descriptor.Type == typeof(string)
					&& descriptor.Persisted)
				.Select(descriptor =>
					new
					{
						descriptor,
						includeTrim = !WhitespaceExclusions
							.GetExclusions()
							.Any(fullyQualifiedColumnName =>
								fullyQualifiedColumnName == $"dbo.{entity.TableName}.{descriptor.ColumnName}"),
					})
				.Select(b =>
					new
					{
						column = table.Columns[b.descriptor.ColumnName],
						b.includeTrim,
					})
				.Where(b => b.column != null)
				.Select(b => new { b.column, b.includeTrim })
				.ToList();
			if (columnsToClean.Count == 0)
			{
				return;
			}

			// Added rows are checked first because they have no Original version to read. A
			// modified row's cell is skipped when its value is unchanged.
			var rowColumnPairs = table
				.AsEnumerable()
				.Where(row => row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
				.SelectMany(row => columnsToClean, (row, columnInfo) => new { row, columnInfo })
				.Where(b =>
					b.row.RowState == DataRowState.Added
					|| !Equals(b.row[b.columnInfo.column, DataRowVersion.Original], b.row[b.columnInfo.column]))
				.Select(b => new { b.row, b.columnInfo.column, includeTrim = b.columnInfo.includeTrim });

			foreach (var pair in rowColumnPairs)
			{
				CleanAndTrimWhitespaceFromCell(pair.row, pair.column, pair.includeTrim);
			}
		}

		static void CleanAndTrimWhitespaceFromCell(DataRow dataRow, DataColumn column, bool includeTrim)
		{
			// Null and DBNull cells fail the string pattern and are left as they are.
			if (!(dataRow[column] is string rawText))
			{
				return;
			}

			var text = CleanText(rawText);
			if (includeTrim)
			{
				text = text.Trim();
			}

			if (rawText != text)
			{
				dataRow[column] = text;
			}
		}

		/// <summary>
		/// Example with trimming on: a cell holding U+0001 followed by "ab " loses the control
		/// character to become "ab ", and Trim then gives "ab".
		/// </summary>
		static string CleanText(string text) => new string(text.Normalize().Where(IsValidCharacter).ToArray());

		static bool IsValidCharacter(char c) =>
			(c == '\t')
			|| (c == '\n')
			|| (c == '\r')
			|| ((c >= ' ') && (c <= '\xFFFD') && (c != '\x007F'));
	}
}
