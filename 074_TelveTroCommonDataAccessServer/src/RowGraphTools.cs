/*
 * Copies and deletes rows between data-access providers, either for one table or for a tree of
 * related tables built from schema constraints. Copy paths read rows from a source query and pass
 * each row to a per-table inserter, which is built once and cached by table name. Each inserter
 * drops rows whose key was already seen in the shared RowGraphCopyingContext and maps the
 * non-generated columns through the context. It then inserts the row either as-is or with a newly
 * generated identity or unique-identifier key, and records the old-to-new key pair in the context.
 * Deletion walks the same kind of tree with a compiled per-table delete keyed on the first key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using TelveTro.Common.Collections;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// Stateless helpers; all per-copy state lives in the RowGraphCopyingContext passed in, or in a
	/// fresh one created per call.
	/// </summary>
	public static class RowGraphTools
	{
		/// <summary>
		/// Copies every row that sourceQuery yields from one table into the destination, using the
		/// same de-duplication and key remapping as the graph copy.
		/// </summary>
		public static void CopyTableContents([NotNull] string tableName, [NotNull] IDataAccessProvider sourceAccess, [NotNull] DbCommand sourceCommand,
											[NotNull] IDataAccessProvider destinationAccessProvider, [NotNull] DbCommand destinationCommand,
											Expression sourceQuery = null, RowGraphCopyingContext copyContext = null,
											bool traceInserts = false, bool traceKeyMappings = false)
		{
			TableDescriptor sourceTable = sourceAccess.SchemaMetadata.GetTableDescriptor(tableName);
			sourceQuery = sourceQuery ?? new PhysicalTableReference(tableName);
			// A fresh context means duplicate and key tracking only covers this call; pass a
			// shared one to chain copies of related tables.
			copyContext = copyContext ?? new RowGraphCopyingContext();
			// Columns are the non-immutable ones plus the autonum column, de-duplicated and sorted
			// ordinally, e.g. Name, Id, Code with autonum Id gives Code, Id, Name; this order
			// fixes the value positions the inserter expects.
			var columnNames = sourceTable.Columns.Where(n => !n.Immutable).Select(n => n.Name)
											.Concat(new[] { sourceTable.AutoNumColumnName }.Where(n => n != null))
											.Distinct()
											.OrderBy(n => n, StringComparer.Ordinal)
											.ToArray();
			Action<DbCommand, IDataAccessProvider, object[]> insertRow = MakeKeyAdjustingRowInserter(sourceAccess, copyContext, tableName,
																										columnNames, traceInserts, traceKeyMappings);

			DataAccessScript script = sourceAccess.CreateScript();
			// Projects the query down to exactly those columns, so the reader returns nothing the
			// inserter does not use.
			script.ReadQuery(Expression.Constant(sourceQuery.DropAllBut(columnNames.Select(n => new FieldReference(n)))));
			using (IDataReader reader = sourceAccess.ExecuteScriptReader(script, sourceCommand))
			{
				// Ordinals are resolved once, before the loop, rather than per row.
				var columnOrdinals = columnNames.Select(n => reader.GetOrdinal(n)).ToArray();
				while (reader.Read())
				{
					// Values are gathered in columnNames order, matching the key indexes computed
					// inside the inserter.
					object[] values = columnOrdinals.Select(i => reader.GetValue(i)).ToArray();
					insertRow(destinationCommand, destinationAccessProvider, values);
				}
			}
		}

		/// <summary>
		/// Narrows the top query to the columns the graph needs, compiles it as a parameterless
		/// reader, and hands it to the graph walk with the row callbacks.
		/// </summary>
		private static void VisitRowGraphMembers(bool topDownOrder, RowGraphReader readerGraph, Expression topQuery,
											IDataAccessProvider accessProvider, DbCommand command,
											Action<string, IReadOnlyDataRow> processRow, Func<string, IDataRow, bool> preProcessRow = null)
		{
			preProcessRow = preProcessRow ?? ((tableName, row) => true);
			topQuery = topQuery.DropAllBut(readerGraph.RequiredColumnNames.Select(n => new FieldReference(n)));

			DataAccessScriptReaderExecutor executor;
			DataAccessScript script = accessProvider.CreateScript();
			script.ReadQuery(topQuery);
			executor = accessProvider.CompileScriptReader(script, null);

			// topDownOrder is passed straight through; copying passes true and deleting passes
			// false.
			readerGraph.VisitAllRows(command, executor, new object[0], topDownOrder, preProcessRow, processRow);
		}

		/// <summary>
		/// Deletes the rows selected by topQuery together with their related rows in the included
		/// tables, one compiled delete per row.
		/// </summary>
		public static void DeleteImplicitRowGraph([NotNull] string startingTableName, [NotNull] IEnumerable<string> includedTableNames,
											[NotNull] Expression topQuery, [NotNull] IDataAccessProvider accessProvider, [NotNull] DbCommand writeCommand,
											Func<string, IDataRow, bool> preProcessRow = null, ISet<string> excludedConstraintNames = null)
		{
			preProcessRow = preProcessRow ?? ((ignored1, ignored2) => true);

			// Each table's delete script is compiled on first use and then reused for every later
			// row of that table.
			var rowDeleters = new Dictionary<string, Action<DbCommand, IReadOnlyDataRow>>(StringComparer.Ordinal);
			Action<string, IReadOnlyDataRow> processRow = (tableName, row) =>
			{
				Action<DbCommand, IReadOnlyDataRow> rowDeleter;
				if (!rowDeleters.TryGetValue(tableName, out rowDeleter))
				{
					rowDeleter = MakeRowDeleter(accessProvider, tableName);
					rowDeleters.Add(tableName, rowDeleter);
				}
				// The same writeCommand is used both to read the graph and to run the deletes.
				rowDeleter(writeCommand, row);
			};

			// KeysOnly loading means each visited row carries only key values, which is what the
			// deleter binds as parameters.
			var readerGraph = RowGraphReader.CreateTreeFromSchema(accessProvider, startingTableName,
							new HashSet<string>(includedTableNames), excludedConstraintNames, RowGraphDefinition.LoadOptions.KeysOnly);
			VisitRowGraphMembers(false, readerGraph, topQuery, accessProvider, writeCommand, processRow, preProcessRow);
		}

		/// <summary>
		/// Builds a DELETE whose filter is one equality per column of the table's first key, with
		/// the columns ordered by interned symbol.
		/// </summary>
		private static Action<DbCommand, IReadOnlyDataRow> MakeRowDeleter(IDataAccessProvider access, string tableName)
		{
			var tableDesc = access.SchemaMetadata.GetTableDescriptor(tableName);
			DataAccessScript script = access.CreateScript();
			Expression filter = null;
			foreach (var columnName in tableDesc.Keys[0].Select(n => new { name = n, sym = Symbol.Intern(n) }).OrderBy(a => a.sym).Select(a => a.sym))
			{
				Symbol param = Symbol.CreateUninterned(columnName.Name);
				script.DefineParameter(param, tableDesc.Columns[param.Name].Type);
				filter = Expression.And(filter, new FieldReference(columnName) == (Expression)param);
			}
			script.DeleteRows(new PhysicalTableReference(tableName), Expression.Constant(filter));
			DataAccessScriptExecutor compiledScript = access.CompileScript(script);
			// Row values are passed positionally, so the row's value order must match the symbol
			// order used for the parameters.
			return (cmd, row) => compiledScript(cmd, row.Values.ToArray());
		}

		/// <summary>
		/// Copies the rows selected by topQuery and their related rows in the included tables from
		/// the source provider into the destination.
		/// </summary>
		public static void CopyImplicitRowGraph([NotNull] string startingTableName, [NotNull] IEnumerable<string> includedTableNames,
												[NotNull] IDataAccessProvider sourceAccessProvider, [NotNull] DbCommand sourceCommand,
												[NotNull] IDataAccessProvider destinationAccessProvider, [NotNull] DbCommand destinationCommand,
												Expression topQuery = null, Func<string, IDataRow, bool> preProcessRow = null,
												Action<string, IDataRow> preWriteRow = null, RowGraphCopyingContext copyContext = null,
												ISet<string> excludedConstraintNames = null, bool traceInserts = false, bool traceKeyMappings = false)
		{
			topQuery = topQuery ?? new PhysicalTableReference(startingTableName);
			preProcessRow = preProcessRow ?? ((unused1, unused2) => true);
			copyContext = copyContext ?? new RowGraphCopyingContext();
			// Constraint exclusion defaults to an empty set, so every constraint between included
			// tables is followed.
			excludedConstraintNames = excludedConstraintNames ?? new HashSet<string>();

			var rowInserters = new Dictionary<string, Action<DbCommand, IDataAccessProvider, object[]>>(StringComparer.Ordinal);
			Action<string, IReadOnlyDataRow> insertOneRow = (tableName, row) =>
			{
				Action<DbCommand, IDataAccessProvider, object[]> rowInserter;
				if (!rowInserters.TryGetValue(tableName, out rowInserter))
				{
					// The inserter for a table is built from the column names of the first row
					// seen for it, so later rows of that table must have the same columns in the
					// same order.
					rowInserter = MakeKeyAdjustingRowInserter(sourceAccessProvider, copyContext, tableName, row.ColumnNames, traceInserts, traceKeyMappings, preWriteRow);
					rowInserters.Add(tableName, rowInserter);
				}
				rowInserter(destinationCommand, destinationAccessProvider, row.Values.ToArray());
			};

			// The tree is built from the destination schema with writable columns only, but is
			// read through the source provider and command.
			var readerGraph = RowGraphReader.CreateTreeFromSchema(destinationAccessProvider, startingTableName,
							new HashSet<string>(includedTableNames), excludedConstraintNames, RowGraphDefinition.LoadOptions.WritableColumnsOnly);
			// Copying visits in top-down order, unlike deletion.
			VisitRowGraphMembers(true, readerGraph, topQuery, sourceAccessProvider, sourceCommand, insertOneRow, preProcessRow);
		}

		/// <summary>
		/// Chooses the inner inserter by table shape: an autonum column wins over a
		/// unique-identifier column, and a plain insert is used when neither exists. It wraps that
		/// inserter with key de-duplication and value mapping.
		/// </summary>
		private static Action<DbCommand, IDataAccessProvider, object[]> MakeKeyAdjustingRowInserter(IDataAccessProvider schemaProvider, RowGraphCopyingContext copyContext,
											string tableName, IEnumerable<string> columnNames, bool traceInserts = false, bool traceKeyMappings = false,
											Action<string, IDataRow> preWriteRow = null)
		{
			var columnNamesList = columnNames.ToList();
			Symbol[] columnSymbols = columnNamesList.Select(name => Symbol.Intern(name)).ToArray();
			TableDescriptor tableDescriptor = schemaProvider.SchemaMetadata.GetTableDescriptor(tableName);
			Action<DbCommand, IDataAccessProvider, IDataRow> innerInserter = tableDescriptor.AutoNumColumnName != null
											? MakeRowInserterWithIdentityValueGeneration(schemaProvider, tableDescriptor, columnSymbols, copyContext, preWriteRow, traceInserts, traceKeyMappings)
											: tableDescriptor.UniqueIdentifierColumnName != null
												? MakeRowInserterWithUniqueIdentifierGeneration(schemaProvider, tableDescriptor, columnSymbols, copyContext, preWriteRow, traceInserts, traceKeyMappings)
												: MakeRowInserter(schemaProvider, tableDescriptor, columnSymbols, preWriteRow, traceInserts);

			// The table of keys seen for this table comes from the context, so rows skipped here
			// stay skipped across calls that share the context.
			LightweightDataTable keysSeen = copyContext.GetKeyTableFor(tableDescriptor);

			// Key columns come back in ordinal order from keysSeen; each is translated to its
			// position in the incoming value array.
			int[] keyIndexes = keysSeen.ColumnNames.Select(n => columnNamesList.IndexOf(n)).ToArray();
			// Every column except the generated key column is mapped. For columns Code, Id and
			// Name with autonum Id, this gives true, false, true.
			bool[] isMappable = columnNamesList.Select(n => !n.Equals(tableDescriptor.AutoNumColumnName ?? tableDescriptor.UniqueIdentifierColumnName,
																StringComparison.Ordinal)).ToArray();
			Func<string, object, object> mapper = copyContext.GetColumnValueMapper(tableDescriptor, schemaProvider.SchemaMetadata,
									columnNamesList.Where(n => !n.Equals(tableDescriptor.AutoNumColumnName ?? tableDescriptor.UniqueIdentifierColumnName,
																		StringComparison.Ordinal)));
			// One row object is reused and overwritten on every call, so inner inserters and
			// preWriteRow must not keep a reference to it.
			var modifiableRow = new RowGraphReader.DisconnectedDataRow(columnNamesList);

			return (cmd, provider, values) =>
			{
				var keyValues = keyIndexes.Select(i => values[i]);
				// A null result means this key combination was already inserted, so the row is
				// dropped.
				if (keysSeen.TryAddNewRow(keyValues) == null)
				{
					return;
				}
				for (int i = 0; i < columnNamesList.Count; ++i)
				{
					modifiableRow[i] = isMappable[i] ? mapper(columnNamesList[i], values[i]) : values[i];
				}
				innerInserter(cmd, provider, modifiableRow);
			};
		}

		/// <summary>
		/// Builds an INSERT with one parameter per column, in columnSymbols order.
		/// </summary>
		private static Action<DbCommand, IDataAccessProvider, IDataRow> MakeRowInserter(IDataAccessProvider schemaProvider, TableDescriptor tableDescriptor,
														ICollection<Symbol> columnSymbols, Action<string, IDataRow> preWriteRow, bool traceInserts = false)
		{	
			DataAccessScript script = schemaProvider.CreateScript();
			Expression insertionRow = Expression.TrueTable;
			foreach (Symbol columnName in columnSymbols)
			{
				Symbol param = Symbol.CreateUninterned(columnName.Name);
				script.DefineParameter(param, tableDescriptor.Columns[columnName.Name].Type);
				insertionRow = insertionRow.Extend(new FieldReference(columnName), param);
			}
			script.InsertRow(new PhysicalTableReference(tableDescriptor.Name), Expression.Constant(insertionRow));
			DataAccessScriptExecutor compiledScript = schemaProvider.CompileScript(script);

			return (cmd, provider, row) =>
			{
				if (preWriteRow != null)
				{
					preWriteRow(tableDescriptor.Name, row);
				}

				// Values are read after preWriteRow runs, so edits the hook makes to the row are
				// the ones inserted.
				object[] values = columnSymbols.Select(s => row[s.Name]).ToArray();

				if (traceInserts)
				{
					TraceInsert(tableDescriptor.Name, columnSymbols, values);
				}

				compiledScript(cmd, values);
			};
		}

		/// <summary>
		/// Inserts rows whose unique-identifier key is replaced by a newly allocated one, skipping
		/// rows whose old key is already mapped.
		/// </summary>
		private static Action<DbCommand, IDataAccessProvider, IDataRow> MakeRowInserterWithUniqueIdentifierGeneration(IDataAccessProvider schemaProvider, TableDescriptor tableDescriptor,
														ICollection<Symbol> columnSymbols, RowGraphCopyingContext copyContext, Action<string, IDataRow> preWriteRow,
														bool traceInserts = false, bool traceKeyMappings = false)
		{
			if (tableDescriptor.UniqueIdentifierColumnName == null)
			{
				throw new InvalidOperationException();
			}
			IEntity entity = schemaProvider.GetEntity(tableDescriptor.Name);
			IDictionary<int, int?> keyMap = copyContext.GetGeneratedIdentifierMapFor(tableDescriptor, createIfMissing: true);
			string keyColumnName = tableDescriptor.UniqueIdentifierColumnName;
			// The key column must be among the inserted columns, because its value is overwritten
			// and then written.
			if (!columnSymbols.Contains(Symbol.Intern(keyColumnName)))
			{
				throw new InvalidOperationException("Internal error: Column list given to MakeRowInserter does not include identity column.");
			}

			Action<DbCommand, IDataAccessProvider, IDataRow> innerInserter = MakeRowInserter(schemaProvider, tableDescriptor,
																							columnSymbols, preWriteRow, traceInserts);

			return (cmd, provider, row) =>
			{
				int oldKey = Convert.ToInt32(row[keyColumnName], CultureInfo.InvariantCulture);
				if (keyMap.ContainsKey(oldKey))
				{
					return;
				}

				// The new identifier is allocated through the provider passed at call time, which
				// is the destination in the copy paths.
				int newKey = provider.AllocateUniqueIdentifier(entity);
				if (traceKeyMappings)
				{
					Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "Mapped {0}.{1} {2} -> {3} (unique identifier)",
													tableDescriptor.Name, keyColumnName, oldKey, newKey));
				}
				// For example, old key 5 gets new key 1001; the row is inserted with 1001, then
				// the pair 5 to 1001 is recorded. preWriteRow runs inside innerInserter and
				// therefore sees the new key.
				row[keyColumnName] = newKey;		// This is the line that does the actual mapping.

				innerInserter(cmd, provider, row);
				// The mapping is recorded only after the insert returns, so a failed insert leaves
				// no entry.
				keyMap.Add(oldKey, newKey);
			};
		}

		/// <summary>
		/// Inserts rows without their autonum column, lets the database generate it, and reads the
		/// generated value back to record old-to-new key pairs.
		/// </summary>
		private static Action<DbCommand, IDataAccessProvider, IDataRow> MakeRowInserterWithIdentityValueGeneration(IDataAccessProvider schemaProvider, TableDescriptor tableDescriptor,
													ICollection<Symbol> columnSymbols, RowGraphCopyingContext copyContext, Action<string, IDataRow> preWriteRow,
													bool traceInserts = false, bool traceKeyMappings = false)
		{
			if (tableDescriptor.AutoNumColumnName == null)
			{
				throw new InvalidOperationException();
			}

			DataAccessScript script = schemaProvider.CreateScript();

			IDictionary<int, int?> keyMap = copyContext.GetGeneratedIdentifierMapFor(tableDescriptor, createIfMissing: true);
			string keyColumnName = tableDescriptor.AutoNumColumnName;
			if (!columnSymbols.Contains(Symbol.Intern(keyColumnName)))
			{
				throw new InvalidOperationException("Internal error: Column list given to MakeRowInserter does not include identity column.");
			}

			Expression insertionRow = Expression.TrueTable;
			// The key column is left out of the INSERT so the database assigns it.
			var insertionColumnSymbols = columnSymbols.Where(s => !keyColumnName.Equals(s.Name, StringComparison.Ordinal)).ToArray();
			foreach (Symbol columnName in insertionColumnSymbols)
			{
				Symbol param = Symbol.CreateUninterned(columnName.Name);
				script.DefineParameter(param, tableDescriptor.Columns[columnName.Name].Type);
				insertionRow = insertionRow.Extend(new FieldReference(columnName), param);
			}
			// A generated symbol names the autonum result, and the following query returns it as a
			// single column.
			var autoNumColumn = Symbol.Generate("G");
			script.InsertRowWithAutonum(new PhysicalTableReference(tableDescriptor.Name), Expression.Constant(insertionRow), autoNumColumn);
			script.ReadQuery(Expression.TrueTable.Extend(new FieldReference(autoNumColumn), autoNumColumn));
			DataAccessScriptReaderExecutor compiledScript = schemaProvider.CompileScriptReader(script);

			return (cmd, provider, row) =>
			{
				int oldKey = Convert.ToInt32(row[keyColumnName], CultureInfo.InvariantCulture);
				if (keyMap.ContainsKey(oldKey))
				{
					return;
				}
				// Unlike the unique-identifier path, preWriteRow here sees the row with its old
				// key still in place.
				if (preWriteRow != null)
				{
					preWriteRow(tableDescriptor.Name, row);
				}

				object[] values = insertionColumnSymbols.Select(s => row[s.Name]).ToArray();

				if (traceInserts)
				{
					TraceInsert(tableDescriptor.Name, insertionColumnSymbols, values);
				}

				using (IDataReader autoNumReader = compiledScript(cmd, values))
				{
					// The first result row holds the generated key in column 0, read as a 32-bit
					// integer.
					autoNumReader.Read();
					int newKey = autoNumReader.GetInt32(0);
					keyMap.Add(oldKey, newKey);
					if (traceKeyMappings)
					{
						Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "Mapped {0}.{1} {2} -> {3} (identity)", tableDescriptor.Name, keyColumnName,
														oldKey, newKey));
					}
				}	// The autonum reader will be closed and disposed properly here.
			};
		}

		/// <summary>
		/// Writes an INSERT header line and then one indented line per column-value pair; Zip stops
		/// at the shorter of the two sequences.
		/// </summary>
		private static void TraceInsert(string tableName, IEnumerable<Symbol> insertionColumnSymbols, IEnumerable<object> values)
		{
			Trace.WriteLine(String.Format(CultureInfo.InvariantCulture, "INSERT INTO {0}", tableName));
			foreach (SingleList list in insertionColumnSymbols.Zip(values, (symbol, value) => SingleList.Make(symbol, value)))
			{
				Trace.WriteLine("  " + list);
			}
		}

		/// <summary>
		/// A lightweight in-memory table of value rows with hash-based row lookup.
		/// </summary>
		[DebuggerDisplay("LightweightDataTable ({_index.Count} columns, {_rows.Count} rows)")]
		internal class LightweightDataTable
		{
			/// <summary>
			/// Maps each column name to its position in ordinal-sorted order; value arrays must
			/// follow that order.
			/// </summary>
			private readonly IDictionary<string, int> _index;
			/// <summary>
			/// Rows are hashed and compared by their values, so two rows with equal values count as
			/// one.
			/// </summary>
			private readonly HashSet<DataRow> _rows;

			private LightweightDataTable()
			{
				_rows = new HashSet<DataRow>(new ColumnsEqualityComparer());
				_index = new SortedDictionary<string, int>(StringComparer.Ordinal);
			}

			/// <summary>
			/// Names are first added with a placeholder and then renumbered in sorted order, e.g.
			/// b, a gives a=0, b=1; a duplicate name makes Add throw.
			/// </summary>
			public LightweightDataTable(IEnumerable<string> columnNames) : this()
			{
				foreach (string name in columnNames)
				{
					_index.Add(name, 0);
				}
				int i = 0; 
				foreach (string name in _index.Keys.ToArray())
				{
					_index[name] = i++;
				}
			}

			public IEnumerable<IReadOnlyDataRow> Rows
			{
				get { return _rows; }
			}

			public IEnumerable<string> ColumnNames
			{
				get { return _index.Keys; }
			}

			public int GetIndexOf(string columnName)
			{
				return _index[columnName];
			}

			/// <summary>
			/// Returns null when an equal row already exists, and the new row otherwise.
			/// </summary>
			public IReadOnlyDataRow TryAddNewRow(IEnumerable<object> values)
			{
				var row = new DataRow(this, values);
				if (!_rows.Add(row))
				{
					return null;
				}
				return row;
			}

			public bool Contains(IEnumerable<object> values)
			{
				var row = new DataRow(this, values);
				return _rows.Contains(row);
			}

			/// <summary>
			/// Rows of another type or another table are ignored rather than rejected.
			/// </summary>
			public void RemoveRow(IReadOnlyDataRow row)
			{
				var myRow = row as DataRow;
				if (myRow == null)
				{
					return;
				}
				if (myRow.Table != this)
				{
					return;
				}
				_rows.Remove(myRow);
			}

			private class DataRow : IReadOnlyDataRow
			{
				private readonly object[] _values;

				internal DataRow(LightweightDataTable table, IEnumerable<object> values)
				{
					Table = table;
					_values = values.ToArray();
					// Each row must supply exactly one value per column.
					if (_values.Length != Table._index.Count)
					{
						throw new ArgumentOutOfRangeException("values", string.Format(CultureInfo.InvariantCulture, "Expected {0} values, received {1}.",
																						Table._index.Count, _values.Length));
					}
				}

				public LightweightDataTable Table
				{
					get;
					private set;
				}

				object IReadOnlyDataRow.this[string columnName]
				{
					get { return _values[Table._index[columnName]]; }
				}

				object IReadOnlyDataRow.this[int columnIndex]
				{
					get { return _values[columnIndex]; }
				}

				public IEnumerable<string> ColumnNames
				{
					get { return Table._index.Keys; }
				}

				public IEnumerable<object> Values
				{
					get { return _values; }
				}
			}

			private class ColumnsEqualityComparer : IEqualityComparer<DataRow>
			{
				public bool Equals(DataRow x, DataRow y)
				{
					// Values are compared pairwise with DataSetTools.ColumnValuesEqual, and the
					// rows are equal only if every pair matches.
					return x.Values.Zip(y.Values, DataSetTools.ColumnValuesEqual).All(b => b);		// OK because both rows given have correct values.count
				}

				public int GetHashCode(DataRow obj)
				{
					// Starts at 23 and folds each value's hash as value*37+hash. For values 1 and
					// 2 with integer hashes, this gives 852 and then 31526; in an unchecked
					// context large products wrap.
					return obj.Values.Aggregate(23, (value, col) => value * 37 + col.GetHashCode());
				}
			}
		}
	}
}
