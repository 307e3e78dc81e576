/*
 * Maps identity (auto-number) values of newly added rows between their pre-save placeholder values
 * and the values the rows hold later, including foreign-key columns that reference those
 * identities. The constructor must run while the rows are still Added, because it snapshots each
 * row's current identity value as the placeholder and keeps the row itself. After the rows receive
 * allocated values, CopyNewIdentityValues writes those values into another data set, and
 * TranslateIdentityToPlaceholderValues rewrites allocated values in a constraint exception back to
 * placeholders.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace TelveTro.Common.DataAccess.Server
{
	internal class IdentityColumnTranslator
	{
		/// <summary>
		/// Keys are identity columns and the foreign-key columns that reach them, each mapped to
		/// the captured rows of the originating identity column.
		/// </summary>
		private readonly IDictionary<DataColumn, IdentityOriginRows> _identityKeySource;

		public IdentityColumnTranslator(IEnumerable<DataTable> dataTables, ISchemaMetadata metadata)
		{
			var tables = dataTables.ToArray();
			_identityKeySource = new Dictionary<DataColumn, IdentityOriginRows>();

			foreach (var table in tables)
			{
				var td = metadata.GetTableDescriptor(table.TableName);
				if (td.AutoNumColumnName == null)
					continue;

				var column = table.Columns[td.AutoNumColumnName];
				if (column == null)
					continue;

				// Only Added rows are kept, since RowWithIdentityColumn rejects any other state.
				var addedRows = table.AsEnumerable().Where(row => row.RowState == DataRowState.Added);
				if (!addedRows.Any())
					continue;

				_identityKeySource.Add(column, new IdentityOriginRows(column, addedRows));
			}

			// The entries are copied to an array because the recursive call adds to the dictionary
			// while it is being walked; ToDictionary throws if two tables share a name.
			foreach (var entry in _identityKeySource.ToArray())
				AddIdentityKeyReferences(entry.Key, entry.Value, tables.ToDictionary(x => x.TableName), metadata, _identityKeySource);
		}

		private static void AddIdentityKeyReferences(DataColumn keyColumn, IdentityOriginRows source, IDictionary<string, DataTable> tables, ISchemaMetadata metadata, IDictionary<DataColumn, IdentityOriginRows> sourceMap)
		{
			var constraints = metadata.GetForeignKeyConstraintsOf(keyColumn.Table.TableName);
			foreach (var link in constraints)
			{
				if (link.KeyTableName != keyColumn.Table.TableName)
					continue;

				// The position in the key column list selects the matching column of a composite
				// foreign key.
				var index = link.KeyColumnNames.IndexOf(keyColumn.ColumnName);
				if (index == -1)
					continue;

				DataTable fkTable;
				if (!tables.TryGetValue(link.ForeignKeyTableName, out fkTable))
					continue;

				var column = fkTable.Columns[link.ForeignKeyColumnNames[index]];
				if (column == null)
					continue;

				if (!DataSetTools.HasChanges(fkTable, DataRowState.Added | DataRowState.Modified))
					continue;

				var foreignKeyColumn = column;
				// A column already mapped is skipped, which also stops the recursion from looping
				// on cyclic constraints.
				if (sourceMap.ContainsKey(foreignKeyColumn))
					continue;

				sourceMap.Add(foreignKeyColumn, source);
				AddIdentityKeyReferences(foreignKeyColumn, source, tables, metadata, sourceMap);
			}
		}

		public void TranslateIdentityToPlaceholderValues(DataConstraintException exception)
		{
			foreach (var entry in _identityKeySource)
			{
				var column = entry.Key;
				var values = entry.Value;

				exception.TranslateSelectionValues(column.Table.TableName, column.ColumnName, allocatedValue =>
				{
					// Row is read now, so this compares against the value after allocation. For
					// example, if the placeholder was -1 and the row now holds 42, a reported 42
					// becomes -1. Values with no match pass through unchanged.
					var found = values.Rows.FirstOrDefault(x => Equals(x.Row[values.Column], allocatedValue));
					return found == null ? allocatedValue : found.OriginalIdentityValue;
				});
			}
		}

		/// <summary>
		/// Copies the newly allocated identity column values to each data table from which they were acquired.
		/// </summary>
		/// <param name="to">The data set in which the updated tables reside.</param>
		public void CopyNewIdentityValues(DataSet to)
		{
			foreach (var entry in _identityKeySource)
			{
				var sourceTable = entry.Key.Table;
				var destinationTable = to.Tables[sourceTable.TableName];
				if (destinationTable == null)
					continue;

				var sourceColumn = entry.Key;
				var destinationColumn = destinationTable.Columns[sourceColumn.ColumnName];
				if (destinationColumn == null)
					continue;

				// remark: in .NET the DataSet copying code actually does touch ReadOnly columns.
				// see http://www.dotnetframework.org/default.aspx/4@0/4@0/DEVDIV_TFS/Dev10/Releases/RTMRel/InternetClient/system/Data/DataSet@cs/2/DataSet@cs
				var canOverrideReadOnly = destinationColumn.ReadOnly;
				// ReadOnly is cleared so identity values can be written, then restored to its
				// previous setting after the loop.
				destinationColumn.ReadOnly = false;

				foreach (DataRow destinationRow in destinationTable.Rows)
				{
					if ((destinationRow.RowState & (DataRowState.Added | DataRowState.Modified)) == 0)
						continue;

					var currentValue = destinationRow[destinationColumn];
					// Destination rows still hold the placeholder. For example, a row holding -1
					// in this column receives 42, the value its source row now holds. Foreign-key
					// columns are updated in the same way.
					var sourceValues = entry.Value.Rows.FirstOrDefault(r => DataSetTools.ColumnValuesEqual(r.OriginalIdentityValue, currentValue));
					if (sourceValues == null)
						continue;

					destinationRow[destinationColumn] = sourceValues.Row[entry.Value.Column];
				}

				destinationColumn.ReadOnly = canOverrideReadOnly;
			}
		}

		private class IdentityOriginRows
		{
			public readonly DataColumn Column;
			public readonly IEnumerable<RowWithIdentityColumn> Rows;

			public IdentityOriginRows(DataColumn column, IEnumerable<DataRow> addedIdentityRows)
			{
				Column = column;
				// ToArray fixes the snapshot, so each placeholder is read once while the row is
				// still Added.
				Rows = addedIdentityRows.Select(row => new RowWithIdentityColumn(row, row[column])).ToArray();
			}

			public override string ToString()
			{
				return StringFormatter.Format("{0}: {1}", Column.ColumnName, Rows.Select(x => string.Format(CultureInfo.InvariantCulture, "{0}->{1}", x.OriginalIdentityValue, x.Row[Column])).ToSeparatedList(", "));
			}
		}

		private class RowWithIdentityColumn
		{
			public readonly DataRow Row;
			public readonly object OriginalIdentityValue;

			public RowWithIdentityColumn(DataRow row, object originalIdentityValue)
			{
				if (row.RowState != DataRowState.Added)
					throw new ArgumentOutOfRangeException("row", "Expected an added row here.");

				Row = row;
				OriginalIdentityValue = originalIdentityValue;
			}
		}
	}
}
