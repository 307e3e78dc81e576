/*
 * Static helpers for System.Data data sets, tables, rows and columns. They load reader result sets
 * into tables, building missing tables from the reader's schema table, and they create columns and
 * reseed auto-increment counters. They also read, copy and clear row, column and extended row
 * errors, find rows and relations, merge or copy changes between data sets, and order tables by
 * relation depth. Most overloads without a CultureInfo forward null as the language to the
 * overload that takes one. The static IgnoreLargeObjectHeapTest flag is shared state that
 * LargeObjectHeapTestDisabler sets and restores under a lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using JetBrains.Annotations;

namespace TelveTro.Common
{
	public static class DataSetTools
	{
		// Marks (as a column or an extended property of a changed table) changes that come from an import or a merge.
		public const string IMPORT_IN_PROGRESS = "IMPORT_IN_PROGRESS";
		public const string MERGE_IN_PROGRESS = "MERGE_IN_PROGRESS";

		/// <summary>
		/// Sets DataSetTools.IgnoreLargeObjectHeapTest to true while instances are alive. Nested
		/// instances share a depth counter, so only the value seen before the outermost instance is
		/// restored, and only when the depth returns to zero. Every instance must be disposed for
		/// that to happen, since the class has no finalizer.
		/// </summary>
		public class LargeObjectHeapTestDisabler : IDisposable
		{
			/// <summary>
			/// Guards the depth counter and the saved flag value, which all instances on all
			/// threads share.
			/// </summary>
			private static readonly object _iLOHlockObject = new object();

			/// <summary>
			/// Flag value captured when the depth goes from 0 to 1, and written back when it
			/// returns to 0.
			/// </summary>
			private static bool _valueAtFirstLevel;

			/// <summary>
			/// Count of instances that have been constructed and not yet disposed.
			/// </summary>
			private static int _disablerDepth;

			/// <summary>
			/// Per-instance guard, so a second Dispose call does not decrement the shared depth
			/// again.
			/// </summary>
			private bool _disposed;

			public LargeObjectHeapTestDisabler()
			{
				checked
				{
					lock (_iLOHlockObject)
					{
						// Only the outermost instance saves the flag. For example, an outer
						// instance saves false, and an inner one sees depth 1 and does not
						// overwrite the saved false with the true the outer one already set.
						if (_disablerDepth == 0)
						{
							_valueAtFirstLevel = DataSetTools.IgnoreLargeObjectHeapTest;
						}
						_disablerDepth++;
						DataSetTools.IgnoreLargeObjectHeapTest = true;
					}
				}
			}

			public void Dispose()
			{
				Dispose(disposing: true);
				GC.SuppressFinalize(this);
			}

			private void Dispose(bool disposing)
			{
				checked
				{
					// The disposing false path does nothing, and a repeated call is skipped by
					// _disposed.
					if (!_disposed && disposing)
					{
						lock (_iLOHlockObject)
						{
							_disablerDepth--;
							// With two nested instances, the depth goes 2 to 1 with no restore and
							// then 1 to 0, which restores the saved value.
							if (_disablerDepth == 0)
							{
								DataSetTools.IgnoreLargeObjectHeapTest = _valueAtFirstLevel;
							}
							_disposed = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Location key for the error dictionary built by the three-argument GetErrors. Default
		/// struct equality compares all three fields, so equal table, row key and column give equal
		/// keys. A row-level error has an empty ColumnName.
		/// </summary>
		public struct TableRowColumnTrio
		{
			public readonly string TableName;

			public readonly int RowKey;

			public readonly string ColumnName;

			/// <summary>
			/// Row-level form. The empty ColumnName keeps it distinct from any key for a named
			/// column.
			/// </summary>
			public TableRowColumnTrio(string tableName, int rowKey)
			{
				if (tableName == null)
				{
					throw new ArgumentNullException(nameof(tableName));
				}
				TableName = tableName;
				RowKey = rowKey;
				ColumnName = string.Empty;
			}

			public TableRowColumnTrio(string tableName, int rowKey, string columnName)
			{
				if (tableName == null)
				{
					throw new ArgumentNullException(nameof(tableName));
				}
				if (columnName == null)
				{
					throw new ArgumentNullException(nameof(columnName));
				}
				TableName = tableName;
				RowKey = rowKey;
				ColumnName = columnName;
			}
		}

		/// <summary>
		/// Treats two rows as equal when their values in the given columns are equal, and ignores
		/// all other columns. CopyColumnsValuesSetToDataTable uses it to remove duplicates.
		/// </summary>
		private class ColumnsEqualityComparer : IEqualityComparer<DataRow>
		{
			private readonly DataColumn[] _columns;

			public ColumnsEqualityComparer(DataColumn[] columns)
			{
				_columns = columns;
			}

			public bool Equals(DataRow x, DataRow y)
			{
				// Deleted rows have no Current version, so their Original values are read. x and y
				// may use different versions.
				DataRowVersion dataRowVersion = (x.HasVersion(DataRowVersion.Current) ? DataRowVersion.Current : DataRowVersion.Original);
				DataRowVersion dataRowVersion2 = (y.HasVersion(DataRowVersion.Current) ? DataRowVersion.Current : DataRowVersion.Original);
				// SequenceEqual uses object.Equals, so boxed values compare by value and DBNull
				// equals DBNull. Byte arrays compare by reference here, unlike in
				// ColumnValuesEqual.
				return _columns.Select((DataColumn col) => x[col, dataRowVersion]).SequenceEqual(_columns.Select((DataColumn col) => y[col, dataRowVersion2]));
			}

			public int GetHashCode(DataRow obj)
			{
				DataRowVersion version = (obj.HasVersion(DataRowVersion.Current) ? DataRowVersion.Current : DataRowVersion.Original);
				// The hash starts at 23 and, for each column, multiplies by 37 and adds the
				// value's hash, wrapping on overflow. For column hashes 1 and 2 this gives
				// (23*37+1)*37+2 = 31526. Rows that are equal under Equals read equal values, so
				// they get equal hashes.
				return _columns.Aggregate(23, (int value, DataColumn col) => unchecked(value * 37 + obj[col, version].GetHashCode()));
			}
		}

		/// <summary>
		/// Extended-property key under which CreateColumn stores a collation name on a string
		/// column.
		/// </summary>
		public const string DataColumnCollationKey = "CommonCollation";

		/// <summary>
		/// Reflection handle for the non-public AutoIncrementCurrent property of DataColumn, looked
		/// up once on first use by SetAndReseedAutoIncrement.
		/// </summary>
		private static readonly Lazy<PropertyInfo> AutoIncrementCurrentPropertyInfo = new Lazy<PropertyInfo>(() => typeof(DataColumn).GetProperty("AutoIncrementCurrent", BindingFlags.Instance | BindingFlags.NonPublic));

		/// <summary>
		/// Public, writable static flag. LargeObjectHeapTestDisabler sets it to true and restores
		/// it. Writes made elsewhere do not take the disabler's lock.
		/// </summary>
		public static bool IgnoreLargeObjectHeapTest = false;

		public static int MaxElementSize = 21000;

		public static string DataReaderSchemaToString(IDataReader reader)
		{
			return DataReaderSchemaToString(reader.GetSchemaTable());
		}

		/// <summary>
		/// Joins the schema rows as "ColumnName(DataType)" with single spaces, for example
		/// "id(System.Int32) name(System.String)". An empty schema table gives an empty string.
		/// </summary>
		public static string DataReaderSchemaToString(DataTable table)
		{
			StringBuilder stringBuilder = new StringBuilder();
			bool isFirstRow = true;
			foreach (DataRow row in table.Rows)
			{
				if (!isFirstRow)
				{
					stringBuilder.Append(" ");
				}
				else
				{
					isFirstRow = false;
				}
				stringBuilder.AppendFormat("{0}({1})", row["ColumnName"], row["DataType"]);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Loads the reader's current result set into the table, then accepts changes so the loaded
		/// rows end up Unchanged rather than Added. Null arguments throw NullReferenceException,
		/// not ArgumentNullException. DataTable.Load moves the reader on to its next result set,
		/// which the multi-table Fill relies on.
		/// </summary>
		public static void Fill(DataTable table, IDataReader reader)
		{
			if (table == null)
			{
				throw new NullReferenceException("table");
			}
			if (reader == null)
			{
				throw new NullReferenceException("reader");
			}
			// BeginLoadData suspends notifications, index upkeep and constraint checks for the
			// load. EndLoadData turns them back on and throws ConstraintException if the loaded
			// rows break a constraint.
			table.BeginLoadData();
			table.Load(reader);
			table.EndLoadData();
			table.AcceptChanges();
		}

		/// <summary>
		/// Loads one result set per table name, in the order given. Existing tables are appended
		/// to, and missing tables are created from the reader's schema table.
		/// </summary>
		public static void Fill([NotNull] DataSet dataSet, [NotNull] IEnumerable<string> tableNames, [NotNull] IDataReader reader)
		{
			if (dataSet == null)
			{
				throw new ArgumentNullException(nameof(dataSet));
			}
			if (tableNames == null)
			{
				throw new ArgumentNullException(nameof(tableNames));
			}
			if (reader == null)
			{
				throw new ArgumentNullException(nameof(reader));
			}
			// Materializes a lazy sequence once, because it is enumerated twice: once by Any and
			// once by the loop.
			tableNames = tableNames as ICollection<string> ?? tableNames.ToArray();
			if (!tableNames.Any())
			{
				throw new ArgumentException(Translate.DeveloperInfo("No table names specified."), nameof(tableNames));
			}
			foreach (string tableName in tableNames)
			{
				// When no result sets remain, DataTable.Load closes the reader. So with three
				// names but two result sets, the third iteration throws here.
				if (reader.IsClosed)
				{
					throw new Exception("More tables were requested to be loaded than there were result sets");
				}
				Fill(dataSet, tableName, reader);
			}
		}

		/// <summary>
		/// Foreign keys are collected first and removed afterwards, because removing from a
		/// ConstraintCollection while enumerating it would invalidate the enumerator.
		/// </summary>
		public static void RemoveAllForeignKeyConstraints(DataSet dataSet)
		{
			List<ForeignKeyConstraint> list = new List<ForeignKeyConstraint>();
			foreach (DataTable table in dataSet.Tables)
			{
				foreach (Constraint constraint in table.Constraints)
				{
					if (constraint is ForeignKeyConstraint item)
					{
						list.Add(item);
					}
				}
			}
			foreach (ForeignKeyConstraint foreignKeyConstraint in list)
			{
				foreignKeyConstraint.Table.Constraints.Remove(foreignKeyConstraint);
			}
		}

		/// <summary>
		/// Gets the table by name or creates it from the reader's schema, then loads it. A null or
		/// empty tableName throws NullReferenceException.
		/// </summary>
		public static void Fill(DataSet dataSet, string tableName, IDataReader reader)
		{
			if (dataSet == null)
			{
				throw new NullReferenceException("dataSet");
			}
			if (string.IsNullOrEmpty(tableName))
			{
				throw new NullReferenceException("tableName is null or zero length");
			}
			if (reader == null)
			{
				throw new NullReferenceException("reader");
			}
			DataTable dataTable = dataSet.Tables[tableName];
			if (dataTable == null)
			{
				// The new table's columns come from the reader's schema table. The table is then
				// looked up again, and a still-missing table becomes an ApplicationException.
				AddSchema(dataSet, tableName, reader);
				dataTable = dataSet.Tables[tableName];
				if (dataTable == null)
				{
					throw new ApplicationException("unable to add table " + tableName + " to dataSet");
				}
			}
			Fill(dataTable, reader);
		}

		public static void AddSchema(DataSet dataSet, string tableName, IDataReader reader)
		{
			AddSchema(dataSet, tableName, reader.GetSchemaTable());
		}

		/// <summary>
		/// DataTableCollection.Add throws DuplicateNameException when the name is already taken, so
		/// this overload is only for new tables.
		/// </summary>
		public static void AddSchema(DataSet dataSet, string tableName, DataTable readerSchema)
		{
			dataSet.Tables.Add(tableName);
			DataTable table = dataSet.Tables[tableName];
			AddSchema(table, readerSchema);
		}

		/// <summary>
		/// Adds one column per schema-table row, copying nullability, auto-increment, name, type,
		/// read-only and uniqueness. The schema table must have these columns, and casting a DBNull
		/// cell to bool, string or Type throws InvalidCastException.
		/// </summary>
		public static void AddSchema(DataTable table, DataTable readerSchema)
		{
			foreach (DataRow row in readerSchema.Rows)
			{
				DataColumn dataColumn = new DataColumn
				{
					AllowDBNull = (bool)row["AllowDBNull"],
					AutoIncrement = (bool)row["IsAutoIncrement"],
					ColumnName = (string)row["ColumnName"],
					DataType = (Type)row["DataType"]
				};
				if (dataColumn.DataType == Type.GetType("string"))
				{
					dataColumn.MaxLength = (int)row["ColumnSize"];
				}
				// Setting Unique makes the table add a UniqueConstraint when the column is added,
				// so later loads need distinct values in this column.
				dataColumn.ReadOnly = (bool)row["IsReadOnly"];
				dataColumn.Unique = (bool)row["IsUnique"];
				table.Columns.Add(dataColumn);
			}
		}

		/// <summary>
		/// Get-or-add by name. An existing column is returned unchanged even when its type or
		/// settings differ from the arguments. The lookup by name falls back to a case-insensitive
		/// match.
		/// </summary>
		public static DataColumn InsertColumn(DataTable table, string name, Type type, bool allowDbNull, bool autoIncrement, int maxLength, object defaultValue)
		{
			DataColumn dataColumn = table.Columns[name];
			if (dataColumn == null)
			{
				dataColumn = CreateColumn(name, type, allowDbNull, autoIncrement, maxLength, defaultValue);
				table.Columns.Add(dataColumn);
			}
			return dataColumn;
		}

		/// <summary>
		/// Builds a detached column. A collation is allowed only on string columns, otherwise
		/// ArgumentOutOfRangeException is thrown. MaxLength is applied only to strings, and a null
		/// defaultValue leaves the default as DBNull. An auto-increment column gets seed -1 and
		/// step -1, so new rows receive -1, -2, -3 and so on, and the column becomes read-only.
		/// </summary>
		public static DataColumn CreateColumn(string name, Type type, bool allowDBNull, bool autoIncrement, int maxLength, object defaultValue, string collation = null)
		{
			if (!string.IsNullOrEmpty(collation) && type != typeof(string))
			{
				throw new ArgumentOutOfRangeException("collation", Translate.DeveloperInfo("Collation may be specified only for string columns."));
			}
			DataColumn dataColumn = new DataColumn(name, type)
			{
				AllowDBNull = allowDBNull
			};
			if (type == typeof(string))
			{
				dataColumn.MaxLength = maxLength;
			}
			if (autoIncrement)
			{
				// The column has no table yet, so the reseed sets the next value to the seed
				// itself.
				SetAndReseedAutoIncrement(dataColumn);
			}
			if (defaultValue != null)
			{
				dataColumn.DefaultValue = defaultValue;
			}
			// For these four audit column names, the caller's allowDBNull and defaultValue are
			// overridden: the column becomes nullable, defaults to DBNull and is read-only.
			if (name == "create_date" || name == "create_date_utc" || name == "update_date" || name == "update_date_utc")
			{
				dataColumn.AllowDBNull = true;
				dataColumn.DefaultValue = DBNull.Value;
				dataColumn.ReadOnly = true;
			}
			if (!string.IsNullOrEmpty(collation))
			{
				dataColumn.ExtendedProperties[DataColumnCollationKey] = collation;
			}
			return dataColumn;
		}

		/// <summary>
		/// For each row, yields the Default value (the proposed value during an edit, otherwise
		/// current) and also the Original value. A modified row can therefore yield two values and
		/// a deleted row yields only its original. A column without a table yields nothing, and
		/// Field&lt;T&gt; throws if the column does not hold T.
		/// </summary>
		private static IEnumerable<T> GetAllNonNullColumnValues<T>(DataColumn column)
		{
			if (column.Table != null)
			{
				foreach (DataRow row in column.Table.Rows)
				{
					if (row.HasVersion(DataRowVersion.Default) && !row.IsNull(column, DataRowVersion.Default))
					{
						yield return row.Field<T>(column, DataRowVersion.Default);
					}
					if (row.HasVersion(DataRowVersion.Original) && !row.IsNull(column, DataRowVersion.Original))
					{
						yield return row.Field<T>(column, DataRowVersion.Original);
					}
				}
			}
		}

		/// <summary>
		/// Makes the column auto-increment and read-only with the given seed and step. It then
		/// moves the internal counter past the values already in the table so that new rows do not
		/// reuse them. An empty or detached table restarts at the seed.
		/// </summary>
		public static void SetAndReseedAutoIncrement(this DataColumn column, int seed = -1, int step = -1)
		{
			column.AutoIncrement = true;
			column.AutoIncrementSeed = seed;
			column.AutoIncrementStep = step;
			column.ReadOnly = true;
			PropertyInfo propertyInfo = AutoIncrementCurrentPropertyInfo.Value;
			object value = propertyInfo.GetValue(column, null);
			// A negative step takes the minimum of the seed and the existing values and adds the
			// step. A zero or positive step takes the maximum. For example, seed -1, step -1 and
			// existing ids 5, -1, -3 give min -3 plus -1, so -4. Seed 1, step 1 and ids 1 to 10
			// give 11. The checked arithmetic throws OverflowException at the int limits.
			int nextValue = ((column.Table != null && column.Table.Rows.Count != 0) ? checked(step + ((step >= 0) ? GetAllNonNullColumnValues<int>(column).Aggregate(seed, Math.Max) : GetAllNonNullColumnValues<int>(column).Aggregate(seed, Math.Min))) : seed);
			// The counter is written only when it differs from the computed value. Both values are
			// compared as long.
			if (!((long)nextValue).Equals((long)value))
			{
				// The private current counter is set by reflection; the seed is moved to nextValue + 1
				// first and then restored, so that setting the counter is not rejected or reset by
				// the seed, and later reseeding keeps the caller's seed.
				column.AutoIncrementSeed = checked(nextValue + 1);
				propertyInfo.SetValue(column, nextValue, null);
				column.AutoIncrementSeed = seed;
			}
		}

		/// <summary>
		/// Returns at once when the set has no row or column errors. In that case extended row
		/// errors are left in place.
		/// </summary>
		public static void ClearErrors(this DataSet dataSet)
		{
			if (dataSet == null)
			{
				throw new ArgumentNullException(nameof(dataSet));
			}
			if (!dataSet.HasErrors)
			{
				return;
			}
			foreach (DataTable table in dataSet.Tables)
			{
				// Extended errors are removed from every table, including tables that have no row
				// errors.
				table.ClearExtendedRowErrors();
				if (!table.HasErrors)
				{
					continue;
				}
				// GetErrors returns an array snapshot, so clearing errors while looping over it is
				// fine. Emptying the row error and each column error clears HasErrors for the row.
				DataRow[] errors = table.GetErrors();
				foreach (DataRow dataRow in errors)
				{
					dataRow.RowError = "";
					DataColumn[] columnsInError = dataRow.GetColumnsInError();
					foreach (DataColumn column in columnsInError)
					{
						dataRow.SetColumnError(column, "");
					}
				}
			}
		}

		/// <summary>
		/// Empties the table depth-first. Child tables reached through cascade-delete relations are
		/// emptied before this table, so their rows are already gone when the parent rows are
		/// removed. Rows.Remove drops each row outright rather than marking it Deleted.
		/// </summary>
		public static void ClearTableAlertRowBinding(DataTable dataTable)
		{
			foreach (DataRelation childRelation in dataTable.ChildRelations)
			{
				if (childRelation.ChildKeyConstraint != null && childRelation.ChildKeyConstraint.DeleteRule == Rule.Cascade)
				{
					ClearTableAlertRowBinding(childRelation.ChildTable);
				}
			}
			// Select() with no arguments returns a snapshot of current rows. Rows already in the
			// Deleted state are not selected and stay until AcceptChanges.
			DataRow[] array = dataTable.Select();
			foreach (DataRow dataRow in array)
			{
				dataTable.Rows.Remove(dataRow);
			}
		}

		/// <summary>
		/// The AcceptChanges call finalizes rows that were already Deleted, so this table ends
		/// empty with no pending changes. Cascade child tables are emptied but do not have their
		/// changes accepted here.
		/// </summary>
		public static void Clear(DataTable dataTable)
		{
			ClearTableAlertRowBinding(dataTable);
			dataTable.AcceptChanges();
		}

		/// <summary>
		/// A table reached both here and as a cascade child of an earlier table is visited again
		/// and finds no current rows. The final AcceptChanges covers every table.
		/// </summary>
		public static void Clear(DataSet dataSet)
		{
			foreach (DataTable table in dataSet.Tables)
			{
				ClearTableAlertRowBinding(table);
			}
			dataSet.AcceptChanges();
		}

		public static string GetConcatenatedErrors(DataSet dataSet)
		{
			return GetConcatenatedErrors(dataSet, null);
		}

		/// <summary>
		/// Builds one string for all errors. Row errors use the TableAndError template with the
		/// table, the error and a newline, and column errors use the TableColumnError template with
		/// the table, the column and the error. Both templates come from CommonStrings for the
		/// given language.
		/// </summary>
		public static string GetConcatenatedErrors(DataSet dataSet, CultureInfo language)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (DataTable table in dataSet.Tables)
			{
				DataRow[] errors = table.GetErrors();
				foreach (DataRow dataRow in errors)
				{
					string text = dataRow.RowError;
					// DataRow.RowError returns an empty string when no error is set, so rows that
					// have only column errors add nothing here.
					if (text.Length > 0)
					{
						stringBuilder.AppendFormat(CommonStrings.DataSetTools_GetConcatenatedErrors_TableAndError(language), table.TableName, text, Environment.NewLine);
					}
					DataColumn[] columnsInError = dataRow.GetColumnsInError();
					foreach (DataColumn column in columnsInError)
					{
						text = dataRow.GetColumnError(column);
						if (text.Length > 0)
						{
							stringBuilder.AppendFormat(CommonStrings.DataSetTools_GetConcatenatedErrors_TableColumnError(language), table.TableName, column.ColumnName, text);
						}
					}
				}
			}
			return stringBuilder.ToString();
		}

		public static List<string> GetErrors(this DataSet dataSet)
		{
			return GetErrors(dataSet, null);
		}

		/// <summary>
		/// Gathers the per-table lists of all tables, in table order.
		/// </summary>
		public static List<string> GetErrors(this DataSet dataSet, CultureInfo language)
		{
			List<string> list = new List<string>();
			foreach (DataTable table in dataSet.Tables)
			{
				list.AddRange(GetErrors(table, language));
			}
			return list;
		}

		public static List<string> GetErrors(DataTable dt)
		{
			return GetErrors(dt, null);
		}

		/// <summary>
		/// Returns one formatted string per non-empty row error and per non-empty column error,
		/// each naming the table. Column errors use the GetErrors_Error template, which also
		/// receives a newline.
		/// </summary>
		public static List<string> GetErrors(DataTable dt, CultureInfo language)
		{
			List<string> list = new List<string>();
			DataRow[] errors = dt.GetErrors();
			foreach (DataRow dataRow in errors)
			{
				string text = dataRow.RowError;
				if (text.Length > 0)
				{
					list.Add(StringFormatter.Format(CommonStrings.DataSetTools_GetConcatenatedErrors_TableAndError(language), dt.TableName, text, Environment.NewLine));
				}
				DataColumn[] columnsInError = dataRow.GetColumnsInError();
				foreach (DataColumn column in columnsInError)
				{
					text = dataRow.GetColumnError(column);
					if (text.Length > 0)
					{
						list.Add(StringFormatter.Format(CommonStrings.DataSetTools_GetErrors_Error(language), dt.TableName, column.ColumnName, text, Environment.NewLine));
					}
				}
			}
			return list;
		}

		/// <summary>
		/// Returns null, not an empty dictionary, when the set has no errors. Tables are visited by
		/// depth from startingTableName, with level 0 first. Tables not reachable through
		/// parent-to-child relations are left out. Dictionary.Add throws on a duplicate key, for
		/// example two rows with errors in a table whose row key falls back to 0.
		/// </summary>
		public static IDictionary<TableRowColumnTrio, string> GetErrors(DataSet dataSet, string startingTableName, bool includeSupportingColumnErrors)
		{
			if (!dataSet.HasErrors)
			{
				return null;
			}
			Dictionary<TableRowColumnTrio, string> dictionary = new Dictionary<TableRowColumnTrio, string>();
			IDictionary<int, IList<string>> tableHierarchy = CalculateTableHierarchy(dataSet, startingTableName);
			foreach (KeyValuePair<int, IList<string>> item in tableHierarchy)
			{
				foreach (string tableName in item.Value)
				{
					DataTable dataTable = dataSet.Tables[tableName];
					if (!dataTable.HasErrors)
					{
						continue;
					}
					DataColumn dataColumn = null;
					// A composite or missing primary key leaves the key column null, so every row
					// in that table reports key 0.
					if (dataTable.PrimaryKey.Length == 1)
					{
						dataColumn = dataTable.PrimaryKey[0];
					}
					foreach (DataRow row in dataTable.Rows)
					{
						if (!row.HasErrors)
						{
							continue;
						}
						int rowKey = 0;
						if (dataColumn != null)
						{
							// The row key is read only for a single-column key and is cast to int,
							// so the key must be an int; other tables report key 0. The Original
							// version is read when the row has one; a row added since the last
							// AcceptChanges reports its current key.
							rowKey = (int)row[dataColumn, row.HasVersion(DataRowVersion.Original) ? DataRowVersion.Original : DataRowVersion.Current];
						}
						// A row error is keyed with an empty column name. Its column errors are
						// added too only when includeSupportingColumnErrors is true.
						if (!string.IsNullOrEmpty(row.RowError))
						{
							dictionary.Add(new TableRowColumnTrio(tableName, rowKey), row.RowError);
							if (!includeSupportingColumnErrors)
							{
								continue;
							}
						}
						// Rows with no row error always have their column errors added, whatever
						// the flag says.
						DataColumn[] columnsInError = row.GetColumnsInError();
						foreach (DataColumn columnInError in columnsInError)
						{
							dictionary.Add(new TableRowColumnTrio(tableName, rowKey, columnInError.ColumnName), row.GetColumnError(columnInError));
						}
					}
				}
			}
			return dictionary;
		}

		/// <summary>
		/// Returns the first non-empty row error in table order and then row order, or an empty
		/// string. Column errors are ignored.
		/// </summary>
		public static string GetFirstRowError(this DataSet dataSet)
		{
			if (dataSet.HasErrors)
			{
				foreach (DataTable table in dataSet.Tables)
				{
					if (table.HasErrors)
					{
						DataRow[] errors = table.GetErrors();
						foreach (DataRow dataRow in errors)
						{
							if (dataRow.RowError.Length > 0)
							{
								return dataRow.RowError;
							}
						}
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// Sets the message on row 0 of every non-empty table, overwriting any row error that row
		/// already had, whatever the row's state.
		/// </summary>
		public static void SetFirstRowError(DataSet dataSet, string errorMessage)
		{
			foreach (DataTable table in dataSet.Tables)
			{
				if (table.Rows.Count > 0)
				{
					table.Rows[0].RowError = errorMessage;
				}
			}
		}

		/// <summary>
		/// Returns the first non-empty column error in table, row and column order, or an empty
		/// string.
		/// </summary>
		public static string GetFirstColumnError(this DataSet dataSet)
		{
			if (dataSet.HasErrors)
			{
				foreach (DataTable table in dataSet.Tables)
				{
					if (!table.HasErrors)
					{
						continue;
					}
					DataRow[] errors = table.GetErrors();
					foreach (DataRow dataRow in errors)
					{
						DataColumn[] columnsInError = dataRow.GetColumnsInError();
						foreach (DataColumn column in columnsInError)
						{
							string columnError = dataRow.GetColumnError(column);
							if (columnError.Length > 0)
							{
								return columnError;
							}
						}
					}
				}
			}
			return string.Empty;
		}

		/// <summary>
		/// A row error anywhere wins over a column error, even if the column error is in an earlier
		/// table.
		/// </summary>
		public static string GetFirstError(this DataSet dataSet)
		{
			string text = GetFirstRowError(dataSet);
			if (text.Length <= 0)
			{
				text = GetFirstColumnError(dataSet);
			}
			return text;
		}

		/// <summary>
		/// Yields lazily, row by row. Each row gives its column errors first and then its row
		/// error, which is paired with a null column. Messages that are empty or only whitespace
		/// are skipped.
		/// </summary>
		public static IEnumerable<Tuple<DataRow, DataColumn, string>> GetAllErrors(DataSet dataSet)
		{
			foreach (DataTable table in dataSet.Tables)
			{
				foreach (DataRow row in table.GetErrors())
				{
					string errorMessage;
					foreach (DataColumn columnInError in row.GetColumnsInError())
					{
						errorMessage = row.GetColumnError(columnInError);
						if (!string.IsNullOrWhiteSpace(errorMessage))
						{
							yield return Tuple.Create(row, columnInError, errorMessage);
						}
					}
					errorMessage = row.RowError;
					if (!string.IsNullOrWhiteSpace(errorMessage))
					{
						yield return Tuple.Create(row, (DataColumn)null, errorMessage);
					}
				}
			}
		}

		public static string GetErrorMessage(DataSet dataSet, string errorAction)
		{
			return GetErrorMessage(dataSet, errorAction, null);
		}

		/// <summary>
		/// Falls back to the ErrorAttemptingTo template, filled with errorAction, when the set has
		/// neither row nor column errors.
		/// </summary>
		public static string GetErrorMessage(DataSet dataSet, string errorAction, CultureInfo language)
		{
			string text = GetFirstError(dataSet);
			if (text.Length <= 0)
			{
				text = StringFormatter.Format(CommonStrings.DataSetTools_ErrorAttemptingTo(language), errorAction);
			}
			return text;
		}

		/// <summary>
		/// Copies errors table by table, pairing tables by name. Source tables without errors, and
		/// tables that are missing from the destination, are skipped.
		/// </summary>
		public static void CopyErrors(DataSet source, DataSet destination, RowErrorCopier copyRowErrors, IDictionary<DataRow, object[]> addedRowPrimaryKeyMap, CultureInfo language)
		{
			if (source == null)
			{
				throw new ArgumentNullException(nameof(source));
			}
			if (destination == null)
			{
				throw new ArgumentNullException(nameof(destination));
			}
			if (copyRowErrors == null)
			{
				throw new ArgumentNullException(nameof(copyRowErrors));
			}
			foreach (DataTable table in source.Tables)
			{
				if (!table.HasErrors)
				{
					continue;
				}
				DataTable dataTable = destination.Tables[table.TableName];
				if (dataTable != null)
				{
					CopyErrors(table, dataTable, copyRowErrors, addedRowPrimaryKeyMap, language);
				}
			}
		}

		/// <summary>
		/// Returns the first input that is neither null nor DBNull, or DBNull.Value, never null,
		/// when there is none. For example, Coalesce(null, DBNull.Value, 0) returns boxed 0, and an
		/// empty array returns DBNull.Value.
		/// </summary>
		public static object Coalesce([NotNull] params object[] inputs)
		{
			if (inputs == null)
			{
				throw new ArgumentNullException(nameof(inputs));
			}
			foreach (object obj in inputs)
			{
				if (obj != null && !(obj is DBNull))
				{
					return obj;
				}
			}
			return DBNull.Value;
		}

		public static void CopyErrors(DataSet source, DataSet destination)
		{
			CopyErrors(source, destination, CopyRowErrors, null);
		}

		public static void CopyErrors(DataTable sourceTable, DataTable destinationTable, RowErrorCopier copyRowErrors, IDictionary<DataRow, object[]> addedRowPrimaryKeyMap)
		{
			CopyErrors(sourceTable, destinationTable, copyRowErrors, addedRowPrimaryKeyMap, null);
		}

		/// <summary>
		/// For each source row with errors, finds the matching destination rows by primary key and
		/// hands each pair to copyRowErrors. The destination's extended row errors are first
		/// replaced by the source's. A source row with no match copies nothing.
		/// MissingPrimaryKeyException and SyntaxErrorException are rethrown with the source table
		/// name and its formatted errors added to Data.
		/// </summary>
		public static void CopyErrors(DataTable sourceTable, DataTable destinationTable, RowErrorCopier copyRowErrors, IDictionary<DataRow, object[]> addedRowPrimaryKeyMap, CultureInfo language)
		{
			if (sourceTable == null)
			{
				throw new ArgumentNullException(nameof(sourceTable));
			}
			if (destinationTable == null)
			{
				throw new ArgumentNullException(nameof(destinationTable));
			}
			if (copyRowErrors == null)
			{
				throw new ArgumentNullException(nameof(copyRowErrors));
			}
			// The source and destination must be different tables. Comparing a table with itself
			// is rejected here.
			if (sourceTable == destinationTable)
			{
				throw new ArgumentException(Translate.DeveloperInfo("The source and destination cannot be the same DataSet."), "destinationTable");
			}
			// The destination's entry is overwritten. When the source has no extended errors, the
			// destination's entry becomes null.
			destinationTable.SetExtendedRowErrors(sourceTable);
			DataRow[] errors = sourceTable.GetErrors();
			foreach (DataRow dataRow in errors)
			{
				// Deleted rows have no Current version, so their key is read from Original.
				DataRowVersion dataRowVersion = DataRowVersion.Current;
				if (dataRow.RowState == DataRowState.Deleted)
				{
					dataRowVersion = DataRowVersion.Original;
				}
				DataRow[] destinationRows = null;
				try
				{
					object[] primaryKey = GetPrimaryKey(dataRow, dataRowVersion);
					int keyLength = primaryKey.Length;
					if (keyLength <= 0)
					{
						throw new MissingPrimaryKeyException("CopyErrors requires a primary key on the source error rows.");
					}
					// Find is used only when the destination key has as many columns as the source
					// key. The values are matched to the destination key columns by position.
					if (destinationTable.PrimaryKey.Length == keyLength)
					{
						DataRow foundRow = destinationTable.Rows.Find(primaryKey);
						if (foundRow != null)
						{
							destinationRows = new DataRow[1]
							{
								foundRow
							};
						}
						else if (addedRowPrimaryKeyMap != null && addedRowPrimaryKeyMap.TryGetValue(dataRow, out object[] value))
						{
							primaryKey = value;
							foundRow = destinationTable.Rows.Find(primaryKey);
							if (foundRow != null)
							{
								destinationRows = new DataRow[1]
								{
									foundRow
								};
							}
						}
					}
					if (destinationRows == null)
					{
						StringBuilder stringBuilder = new StringBuilder();
						// Builds a filter such as "id = 5 AND line = 2" from the source key names
						// and invariant-culture values, with string values quoted. Names are not
						// bracketed, so some keys give a syntax error, which is rethrown with
						// context.
						for (int j = 0; j < keyLength; j++)
						{
							if (stringBuilder.Length > 0)
							{
								stringBuilder.Append(" AND ");
							}
							stringBuilder.Append(sourceTable.PrimaryKey[j].ColumnName);
							stringBuilder.Append(" = ");
							if (primaryKey[j] is string keyText)
							{
								stringBuilder.Append('\'').Append(keyText.Replace("'", "''")).Append('\'');
							}
							else
							{
								stringBuilder.Append(Convert.ToString(primaryKey[j], CultureInfo.InvariantCulture));
							}
						}
						try
						{
							// The filter covers every row state, including Deleted and the
							// original values of modified rows. It may match several rows, and
							// each of them receives the errors.
							destinationRows = destinationTable.Select(stringBuilder.ToString(), string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent | DataViewRowState.ModifiedOriginal);
						}
						catch (SyntaxErrorException ex)
						{
							ex.Data["SourceTable"] = sourceTable.TableName;
							ex.Data["GetErrors"] = GetErrors(sourceTable, language);
							throw;
						}
					}
				}
				catch (MissingPrimaryKeyException missingPrimaryKeyException)
				{
					missingPrimaryKeyException.Data["SourceTable"] = sourceTable.TableName;
					missingPrimaryKeyException.Data["GetErrors"] = GetErrors(sourceTable, language);
					throw;
				}
				// The Select fallback may return an empty array, in which case nothing is copied
				// for this source row.
				DataRow[] matchedDestinationRows = destinationRows;
				foreach (DataRow destination in matchedDestinationRows)
				{
					copyRowErrors(dataRow, destination);
				}
			}
		}

		public static void CopyErrors(DataTable sourceTable, DataTable destinationTable)
		{
			CopyErrors(sourceTable, destinationTable, CopyRowErrors, null, null);
		}

		public static void CopyErrors(DataTable sourceTable, DataTable destinationTable, CultureInfo language)
		{
			CopyErrors(sourceTable, destinationTable, CopyRowErrors, null, language);
		}

		public static void CopyErrors(DataSet source, DataSet destination, RowErrorCopier copyRowErrors)
		{
			CopyErrors(source, destination, copyRowErrors, null);
		}

		public static void CopyErrors(DataSet source, DataSet destination, RowErrorCopier copyRowErrors, CultureInfo language)
		{
			CopyErrors(source, destination, copyRowErrors, null, language);
		}

		/// <summary>
		/// Default RowErrorCopier. It copies column errors by column name to the destination, and
		/// it appends errors for columns the destination lacks to the row error text, one per line.
		/// For example, row error "Save failed" with errors on qty (present) and tmp (absent) sets
		/// the qty error and makes the row error "Save failed", a newline, then the tmp error. The
		/// destination's previous row error is overwritten.
		/// </summary>
		public static void CopyRowErrors(DataRow source, DataRow destination)
		{
			StringBuilder stringBuilder = new StringBuilder(source.RowError);
			DataColumn[] columnsInError = source.GetColumnsInError();
			foreach (DataColumn dataColumn in columnsInError)
			{
				if (destination.Table.Columns.Contains(dataColumn.ColumnName))
				{
					destination.SetColumnError(dataColumn.ColumnName, source.GetColumnError(dataColumn));
					continue;
				}
				if (stringBuilder.Length != 0)
				{
					stringBuilder.Append(Environment.NewLine);
				}
				stringBuilder.Append(source.GetColumnError(dataColumn));
			}
			destination.RowError = stringBuilder.ToString();
		}

		public static void AddErrorToAllChangedRows(string msg, DataTable destination)
		{
			AddErrorToAllChangedRows(msg, destination, null);
		}

		/// <summary>
		/// Added, Modified and Deleted rows get the message. A row that already has an error gets
		/// the message appended through the AddErrorToAllChangedRows_RowError template, which also
		/// receives a newline.
		/// </summary>
		public static void AddErrorToAllChangedRows(string msg, DataTable destination, CultureInfo language)
		{
			foreach (DataRow row in destination.Rows)
			{
				if (row.RowState != DataRowState.Unchanged && row.RowState != DataRowState.Detached)
				{
					if (row.RowError.Length == 0)
					{
						row.RowError = msg;
					}
					else
					{
						row.RowError = StringFormatter.Format(CommonStrings.DataSetTools_AddErrorToAllChangedRows_RowError(language), row.RowError, Environment.NewLine, msg);
					}
				}
			}
		}

		public static void AddErrorToAllChangedRows(string msg, DataSet destination)
		{
			AddErrorToAllChangedRows(msg, destination, null);
		}

		public static void AddErrorToAllChangedRows(string msg, DataSet destination, CultureInfo language)
		{
			foreach (DataTable table in destination.Tables)
			{
				AddErrorToAllChangedRows(msg, table, language);
			}
		}

		/// <summary>
		/// Writes the values in originalItemArray back into a changed row, matched by column
		/// position. Unchanged and Detached rows are left as they are. The array needs at least as
		/// many items as the table has columns, and read-only columns are skipped.
		/// </summary>
		public static void RestoreRow(object[] originalItemArray, DataRow row)
		{
			if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified || row.RowState == DataRowState.Deleted)
			{
				// A Deleted row is first restored with RejectChanges, because a deleted row's
				// values cannot be written.
				if (row.RowState == DataRowState.Deleted)
				{
					row.RejectChanges();
				}
				checked
				{
					for (int i = 0; i < row.ItemArray.Length; i++)
					{
						object value = originalItemArray[i];
						// Equals on boxed values compares by value, but byte arrays compare by
						// reference, so binary columns are always reassigned.
						if (!row.ItemArray[i].Equals(value))
						{
							DataColumn dataColumn = row.Table.Columns[i];
							if (!dataColumn.ReadOnly)
							{
								row[dataColumn] = value;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the key values in primary-key column order for the given version. A table
		/// without a key gives an empty array, and reading a version the row lacks throws.
		/// </summary>
		public static object[] GetPrimaryKey(DataRow row, DataRowVersion dataRowVersion)
		{
			object[] array = new object[row.Table.PrimaryKey.Length];
			checked
			{
				for (int i = 0; i < row.Table.PrimaryKey.Length; i++)
				{
					array[i] = row[row.Table.PrimaryKey[i], dataRowVersion];
				}
				return array;
			}
		}

		/// <summary>
		/// Falls back to Original for deleted rows, which have no Current version.
		/// </summary>
		public static object[] GetPrimaryKey(DataRow row)
		{
			return row.HasVersion(DataRowVersion.Current) ? GetPrimaryKey(row, DataRowVersion.Current) : GetPrimaryKey(row, DataRowVersion.Original);
		}

		/// <summary>
		/// Reads Default, which is the proposed value during an edit and otherwise the current one.
		/// A deleted row falls back to Original, and a row with neither version throws
		/// ArgumentException.
		/// </summary>
		public static object GetMostRecentValue(DataRow row, DataColumn dataColumn)
		{
			if (row.HasVersion(DataRowVersion.Default))
			{
				return row[dataColumn];
			}
			if (row.HasVersion(DataRowVersion.Original))
			{
				return row[dataColumn, DataRowVersion.Original];
			}
			throw new ArgumentException("This method cannot be used on a detached row");
		}

		public static object GetMostRecentValue(DataRow row, string columnName)
		{
			if (row.HasVersion(DataRowVersion.Default))
			{
				return row[columnName];
			}
			if (row.HasVersion(DataRowVersion.Original))
			{
				return row[columnName, DataRowVersion.Original];
			}
			throw new ArgumentException("This method cannot be used on a detached row");
		}

		public static T GetMostRecentValue<T>(this DataRow row, string columnName)
		{
			if (row.HasVersion(DataRowVersion.Default))
			{
				return row.Field<T>(columnName);
			}
			if (row.HasVersion(DataRowVersion.Original))
			{
				return row.Field<T>(columnName, DataRowVersion.Original);
			}
			throw new ArgumentException("This method cannot be used on a detached row");
		}

		/// <summary>
		/// The reverse order of GetMostRecentValue: Original first, so an added row, which has no
		/// Original, falls back to Default.
		/// </summary>
		public static T GetLeastRecentValue<T>(this DataRow row, string columnName)
		{
			if (row.HasVersion(DataRowVersion.Original))
			{
				return row.Field<T>(columnName, DataRowVersion.Original);
			}
			if (row.HasVersion(DataRowVersion.Default))
			{
				return row.Field<T>(columnName);
			}
			throw new ArgumentException("This method cannot be used on a detached row");
		}

		/// <summary>
		/// Returns false for an unknown column and true for Added and Deleted rows, whatever the
		/// column. Otherwise the original and Default values are compared with ColumnValuesEqual.
		/// </summary>
		public static bool IsModified(this DataRow row, string columnName)
		{
			DataColumn dataColumn = row.Table.Columns[columnName];
			if (dataColumn == null)
			{
				return false;
			}
			if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Deleted)
			{
				return true;
			}
			return row.HasVersion(DataRowVersion.Default) && (!row.HasVersion(DataRowVersion.Original) || !ColumnValuesEqual(row[dataColumn, DataRowVersion.Original], row[dataColumn]));
		}

		/// <summary>
		/// Equal when object.Equals holds, or when both are byte arrays with the same contents. For
		/// example, two separate byte arrays {1, 2} are equal, but boxed int 1 and long 1 are not,
		/// because their types differ.
		/// </summary>
		public static bool ColumnValuesEqual([CanBeNull] object a, [CanBeNull] object b)
		{
			if (object.Equals(a, b))
			{
				return true;
			}
			return a is byte[] && b is byte[] && ((byte[])a).SequenceEqual((byte[])b);
		}

		/// <summary>
		/// Returns true with the current value when the row has no original version or the value
		/// differs from it. Deleted rows return their original value. An unchanged value returns
		/// false with null. Equals is used here, so byte arrays compare by reference.
		/// </summary>
		public static bool TryGetModified(DataRow row, string columnName, out object modifiedValue)
		{
			if (row.HasVersion(DataRowVersion.Default))
			{
				object obj = row[columnName];
				if (!row.HasVersion(DataRowVersion.Original) || !obj.Equals(row[columnName, DataRowVersion.Original]))
				{
					modifiedValue = obj;
					return true;
				}
			}
			else if (row.HasVersion(DataRowVersion.Original))
			{
				modifiedValue = row[columnName, DataRowVersion.Original];
				return true;
			}
			modifiedValue = null;
			return false;
		}

		public static DataRelation FindDataRelation(DataSet dataSet, string parentTable, string childTable, string parentColumnName, string childColumnName)
		{
			if (dataSet == null)
			{
				throw new ArgumentNullException(nameof(dataSet));
			}
			if (parentTable == null)
			{
				throw new ArgumentNullException(nameof(parentTable));
			}
			if (childTable == null)
			{
				throw new ArgumentNullException(nameof(childTable));
			}
			if (parentColumnName == null)
			{
				throw new ArgumentNullException(nameof(parentColumnName));
			}
			if (childColumnName == null)
			{
				throw new ArgumentNullException(nameof(childColumnName));
			}
			return FindDataRelation(dataSet, parentTable, childTable, new string[1]
			{
				parentColumnName
			}, new string[1]
			{
				childColumnName
			});
		}

		/// <summary>
		/// Returns null when either table is missing. Otherwise returns the first relation between
		/// these tables whose child and parent column names match the given arrays position by
		/// position, comparing case-sensitively. So (a, b) does not match (b, a), and empty arrays
		/// never match.
		/// </summary>
		public static DataRelation FindDataRelation(DataSet dataSet, string parentTable, string childTable, string[] parentColumnNames, string[] childColumnNames)
		{
			if (dataSet == null)
			{
				throw new ArgumentNullException(nameof(dataSet));
			}
			if (parentTable == null)
			{
				throw new ArgumentNullException(nameof(parentTable));
			}
			if (childTable == null)
			{
				throw new ArgumentNullException(nameof(childTable));
			}
			if (parentColumnNames == null)
			{
				throw new ArgumentNullException(nameof(parentColumnNames));
			}
			if (childColumnNames == null)
			{
				throw new ArgumentNullException(nameof(childColumnNames));
			}
			if (parentColumnNames.Length != childColumnNames.Length)
			{
				throw new InvalidOperationException("The parentColumnNames and childColumnNames parameters do not contain the same number of items.");
			}
			DataTable parentDataTable = dataSet.Tables[parentTable];
			DataTable childDataTable = dataSet.Tables[childTable];
			if (parentDataTable == null || childDataTable == null)
			{
				return null;
			}
			foreach (DataRelation relation in dataSet.Relations)
			{
				if (!relation.ParentTable.Equals(parentDataTable) || !relation.ChildTable.Equals(childDataTable))
				{
					continue;
				}
				// columnIndex starts as the column count, and the loop walks positions from last
				// to first.
				int columnIndex = parentColumnNames.Length;
				if (childColumnNames.Length != columnIndex || relation.ChildColumns.Length != columnIndex || relation.ParentColumns.Length != columnIndex)
				{
					continue;
				}
				while (columnIndex > 0)
				{
					columnIndex--;
					if (!relation.ChildColumns[columnIndex].ColumnName.Equals(childColumnNames[columnIndex]) || !relation.ParentColumns[columnIndex].ColumnName.Equals(parentColumnNames[columnIndex]))
					{
						break;
					}
					// Reaching position 0 without a mismatch means every position matched.
					if (columnIndex == 0)
					{
						return relation;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Replaces the relation in its data set with one of the same name that has parent and
		/// child swapped and creates no constraints. The relation must belong to a DataSet.
		/// </summary>
		public static DataRelation ReverseRelation([NotNull] this DataRelation relationToReverse)
		{
			if (relationToReverse == null)
			{
				throw new ArgumentNullException(nameof(relationToReverse));
			}
			DataRelation dataRelation = new DataRelation(relationToReverse.RelationName, relationToReverse.ChildColumns, relationToReverse.ParentColumns, createConstraints: false);
			DataRelationCollection relations = relationToReverse.DataSet.Relations;
			// The old relation is removed before the new one is added, because both have the same
			// name and the collection rejects duplicate names.
			relations.Remove(relationToReverse);
			relations.Add(dataRelation);
			return dataRelation;
		}

		/// <summary>
		/// Throws ArgumentException when the table is missing, then searches it as the table
		/// overload does.
		/// </summary>
		public static DataRow FindRow([NotNull] DataSet dataSet, [NotNull] string tableName, [NotNull] string keyColumnName, int keyValue)
		{
			if (dataSet == null)
			{
				throw new ArgumentNullException(nameof(dataSet));
			}
			if (tableName == null)
			{
				throw new ArgumentNullException(nameof(tableName));
			}
			if (keyColumnName == null)
			{
				throw new ArgumentNullException(nameof(keyColumnName));
			}
			DataTable dataTable = dataSet.Tables[tableName];
			if (dataTable == null)
			{
				throw new ArgumentException(Translate.DeveloperInfo("Table " + tableName + " was not found."), nameof(tableName));
			}
			return FindRow(dataTable, keyColumnName, keyValue);
		}

		/// <summary>
		/// Returns the single row whose column equals keyValue, or null when there is none. When
		/// the column is the table's only key column, Rows.Find is used. Otherwise Select searches
		/// current rows and throws ConstraintException when more than one row matches. A missing
		/// column throws ArgumentException.
		/// </summary>
		public static DataRow FindRow([NotNull] this DataTable dataTable, [NotNull] string keyColumnName, int keyValue)
		{
			if (dataTable == null)
			{
				throw new ArgumentNullException(nameof(dataTable));
			}
			if (keyColumnName == null)
			{
				throw new ArgumentNullException(nameof(keyColumnName));
			}
			DataColumn[] primaryKey = dataTable.PrimaryKey;
			// This name comparison is ordinal, so a key column whose name differs only in case
			// goes down the Select path.
			if (primaryKey.Length == 1 && primaryKey[0].ColumnName == keyColumnName)
			{
				return dataTable.Rows.Find(keyValue);
			}
			if (!dataTable.Columns.Contains(keyColumnName))
			{
				throw new ArgumentException(Translate.DeveloperInfo("Column " + keyColumnName + " was not found."), nameof(keyColumnName));
			}
			string text = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", keyColumnName, keyValue);
			DataRow[] array = dataTable.Select(text);
			switch (array.Length)
			{
			case 0:
				return null;
			case 1:
				return array[0];
			default:
				throw new ConstraintException("Found more than one row matching " + text + ".");
			}
		}

		public static DataRelation AddRelation(DataSet ds, string parent, string parentColumn, string child, string childColumn)
		{
			return AddRelation(ds, parent, parentColumn, child, childColumn, createConstraints: true);
		}

		/// <summary>
		/// Returns the existing relation of the same built name without checking its columns, and
		/// returns null when either table or column is missing. An Add failure is rethrown as
		/// InvalidOperationException naming the relation. With createConstraints true, the parent
		/// gets a unique constraint and the child gets a foreign key.
		/// </summary>
		public static DataRelation AddRelation(DataSet ds, string parent, string parentColumn, string child, string childColumn, bool createConstraints)
		{
			string relationName = BuildRelationName(child, childColumn, parent, parentColumn);
			DataTable parentDataTable = ds.Tables[parent];
			DataTable childDataTable = ds.Tables[child];
			DataRelation dataRelation = ds.Relations[relationName];
			bool hasParentColumn = false;
			bool hasChildColumn = false;
			if (parentDataTable != null && parentDataTable.Columns[parentColumn] != null)
			{
				hasParentColumn = true;
			}
			if (childDataTable != null && childDataTable.Columns[childColumn] != null)
			{
				hasChildColumn = true;
			}
			if (parentDataTable != null && childDataTable != null && hasParentColumn && hasChildColumn && dataRelation == null)
			{
				try
				{
					dataRelation = ds.Relations.Add(relationName, parentDataTable.Columns[parentColumn], childDataTable.Columns[childColumn], createConstraints);
				}
				catch (Exception ex)
				{
					StringBuilder stringBuilder = new StringBuilder();
					stringBuilder.Append("Error adding relation '");
					stringBuilder.Append(relationName);
					stringBuilder.Append("': ");
					stringBuilder.Append(ex.Message);
					throw new InvalidOperationException(stringBuilder.ToString(), ex);
				}
			}
			return dataRelation;
		}

		/// <summary>
		/// Child "order_line" with column "order_id", and parent "orders" with column "id", give
		/// "FK_order_line__orders__order_id". When both column names are equal, the name is just
		/// "FK_order_line__orders", so any two such relations between the same tables share a name.
		/// </summary>
		public static string BuildRelationName(string child, string childColumn, string parent, string parentColumn)
		{
			string text = "FK_" + child + "__" + parent;
			if (!parentColumn.Equals(childColumn))
			{
				text = text + "__" + childColumn;
			}
			return text;
		}

		/// <summary>
		/// Snapshots the current key of every Added row, keyed by the row object. CopyErrors can
		/// use the map to find destination rows when a source row's key has since changed. Rows in
		/// tables without a key map to empty arrays.
		/// </summary>
		public static IDictionary<DataRow, object[]> GetAddedRowPrimaryKeyMap(DataSet dataSet)
		{
			IDictionary<DataRow, object[]> dictionary = new Dictionary<DataRow, object[]>();
			foreach (DataTable table in dataSet.Tables)
			{
				DataRow[] array = table.Select(string.Empty, string.Empty, DataViewRowState.Added);
				foreach (DataRow dataRow in array)
				{
					object[] primaryKey = GetPrimaryKey(dataRow, DataRowVersion.Current);
					dictionary.Add(dataRow, primaryKey);
				}
			}
			return dictionary;
		}

		public static string[] GetColumnNameArray(DataColumnCollection columns)
		{
			string[] array = new string[columns.Count];
			checked
			{
				for (int i = 0; i < columns.Count; i++)
				{
					array[i] = columns[i].ColumnName;
				}
				return array;
			}
		}

		/// <summary>
		/// A row counts when its RowState shares any flag with states. For example, Added|Deleted
		/// matches added or deleted rows only.
		/// </summary>
		public static bool HasChanges(this DataTable table, DataRowState states)
		{
			return table.AsEnumerable().Any((DataRow row) => (row.RowState & states) != 0);
		}

		public static bool HasChanges(this DataTable table)
		{
			return table.AsEnumerable().Any((DataRow row) => (row.RowState & (DataRowState.Added | DataRowState.Deleted | DataRowState.Modified)) != 0);
		}

		/// <summary>
		/// Returns a new invariant-culture table holding the distinct value combinations of the
		/// given columns.
		/// </summary>
		public static DataTable GetColumnsValuesSetAsDataTable(IEnumerable<DataRow> inputRows, DataColumn[] inputColumns)
		{
			DataTable dataTable = new DataTable
			{
				Locale = CultureInfo.InvariantCulture
			};
			CopyColumnsValuesSetToDataTable(inputRows, inputColumns, dataTable);
			return dataTable;
		}

		/// <summary>
		/// The output table must start with no columns and no rows, and all input columns must come
		/// from one table. Output columns copy only name, type and nullability. Duplicates, judged
		/// by ColumnsEqualityComparer, are dropped and the first occurrence is kept. For example,
		/// rows (1,a), (1,a), (2,b) give two rows.
		/// </summary>
		public static void CopyColumnsValuesSetToDataTable(IEnumerable<DataRow> inputRows, DataColumn[] inputColumns, [NotNull] DataTable outputTable)
		{
			if (outputTable.Columns.Count > 0 || outputTable.Rows.Count > 0)
			{
				throw new ArgumentException(Translate.DeveloperInfo("The output table must not have any rows or columns."), "outputTable");
			}
			if (inputColumns.Select((DataColumn x) => x.Table).Distinct().Count() > 1)
			{
				throw new ArgumentException(Translate.DeveloperInfo("All columns must be from the same DataTable."), "inputColumns");
			}
			DataColumn[] array = inputColumns;
			foreach (DataColumn dataColumn in array)
			{
				DataColumn outputColumn = outputTable.Columns.Add(dataColumn.ColumnName, dataColumn.DataType);
				outputColumn.AllowDBNull = dataColumn.AllowDBNull;
			}
			int columnCount = inputColumns.Length;
			// One buffer is reused for every row, which works because Rows.Add copies the values
			// into the new row.
			object[] values = new object[columnCount];
			outputTable.BeginLoadData();
			IEnumerable<DataRow> enumerable = inputRows.Distinct(new ColumnsEqualityComparer(inputColumns));
			foreach (DataRow item in enumerable)
			{
				// Deleted input rows are read from their Original version.
				DataRowVersion dataRowVersion = (item.HasVersion(DataRowVersion.Current) ? DataRowVersion.Current : DataRowVersion.Original);
				for (int j = 0; j < columnCount; j++)
				{
					values[j] = item[inputColumns[j], dataRowVersion];
				}
				outputTable.Rows.Add(values);
			}
			outputTable.EndLoadData();
		}

		/// <summary>
		/// A null table gives an empty array, and so does a null rows sequence in the overload
		/// below.
		/// </summary>
		public static T[] GetColumnValueSet<T>([CanBeNull] this DataTable table, [NotNull] string columnName, DataRowState states = DataRowState.Added | DataRowState.Deleted | DataRowState.Modified | DataRowState.Unchanged)
		{
			if (columnName == null)
			{
				throw new ArgumentNullException("columnName");
			}
			if (table == null)
			{
				return new T[0];
			}
			return table.AsEnumerable().GetColumnValueSet<T>(columnName, states);
		}

		/// <summary>
		/// Returns the distinct non-null values of the column among rows whose state intersects
		/// states. Deleted rows are read from Original and other rows from Default. The column is
		/// looked up again whenever the row's table changes. The result order is the HashSet's
		/// order, not the input order.
		/// </summary>
		public static T[] GetColumnValueSet<T>([CanBeNull] this IEnumerable<DataRow> rows, [NotNull] string columnName, DataRowState states = DataRowState.Added | DataRowState.Deleted | DataRowState.Modified | DataRowState.Unchanged)
		{
			if (columnName == null)
			{
				throw new ArgumentNullException("columnName");
			}
			if (rows == null)
			{
				return new T[0];
			}
			HashSet<T> hashSet = new HashSet<T>();
			DataColumn dataColumn = null;
			foreach (DataRow row in rows)
			{
				if ((row.RowState & states) == 0)
				{
					continue;
				}
				if (dataColumn == null || dataColumn.Table != row.Table)
				{
					dataColumn = row.Table.Columns[columnName];
				}
				DataRowVersion dataRowVersion = ((row.RowState == DataRowState.Deleted) ? DataRowVersion.Original : DataRowVersion.Default);
				if (!row.IsNull(dataColumn, dataRowVersion))
				{
					T item = row.Field<T>(dataColumn, dataRowVersion);
					hashSet.Add(item);
				}
			}
			return hashSet.ToArray();
		}

		/// <summary>
		/// True for null, DBNull or an empty string. A whitespace string such as " " and any
		/// non-string value, such as 0, give false.
		/// </summary>
		public static bool IsDBNullOrEmpty(object value)
		{
			if (value == null)
			{
				return true;
			}
			if (value == DBNull.Value)
			{
				return true;
			}
			if (!(value is string text))
			{
				return false;
			}
			return text.Length == 0;
		}

		/// <summary>
		/// Uses the DisplayTableName extended property when present, otherwise the table name.
		/// </summary>
		public static string GetDisplayTableName(DataTable dataTable)
		{
			return dataTable.ExtendedProperties.Contains("DisplayTableName") ? ((string)dataTable.ExtendedProperties["DisplayTableName"]) : dataTable.TableName;
		}

		public static void SetDisplayTableName(DataTable dataTable, string displayName)
		{
			// ExtendedProperties is a Hashtable, so Add throws ArgumentException if a display name
			// is already set.
			dataTable.ExtendedProperties.Add("DisplayTableName", displayName);
		}

		public static ExtendedRowErrors GetExtendedRowErrors(this DataTable dataTable)
		{
			// Extended row errors are stored as a serialized string in the ExtendedRowErrors
			// extended property. A missing entry passes null to Deserialize.
			string xml = dataTable.ExtendedProperties["ExtendedRowErrors"] as string;
			return ExtendedRowErrors.Deserialize(xml);
		}

		public static void SetExtendedRowErrors(this DataTable dataTable, ExtendedRowErrors extendedRowErrors)
		{
			dataTable.ExtendedProperties["ExtendedRowErrors"] = ExtendedRowErrors.Serialize(extendedRowErrors);
		}

		/// <summary>
		/// Copies the stored string as is. A missing source entry sets the destination's entry to
		/// null.
		/// </summary>
		public static void SetExtendedRowErrors(this DataTable destinationDataTable, DataTable sourceDataTable)
		{
			destinationDataTable.ExtendedProperties["ExtendedRowErrors"] = sourceDataTable.ExtendedProperties["ExtendedRowErrors"];
		}

		public static void ClearExtendedRowErrors(this DataTable dataTable)
		{
			dataTable.ExtendedProperties.Remove("ExtendedRowErrors");
		}

		public static void ClearExtendedRowErrors(this DataSet dataSet)
		{
			foreach (DataTable table in dataSet.Tables)
			{
				table.ClearExtendedRowErrors();
			}
		}

		/// <summary>
		/// Read-modify-write: deserialize, append, then serialize again, so each call rewrites the
		/// whole stored string.
		/// </summary>
		public static void AddExtendedRowError(this DataTable dataTable, ExtendedRowError extendedRowError)
		{
			ExtendedRowErrors extendedRowErrors = dataTable.GetExtendedRowErrors();
			extendedRowErrors.Add(extendedRowError);
			dataTable.SetExtendedRowErrors(extendedRowErrors);
		}

		/// <summary>
		/// Only tables that currently have row or column errors get the entry. Each of them stores
		/// its own serialized copy.
		/// </summary>
		public static void AddExtendedRowError(this DataSet dataSet, ExtendedRowError extendedRowError)
		{
			foreach (DataTable table in dataSet.Tables)
			{
				if (table.HasErrors)
				{
					ExtendedRowErrors extendedRowErrors = table.GetExtendedRowErrors();
					extendedRowErrors.Add(extendedRowError);
					table.SetExtendedRowErrors(extendedRowErrors);
				}
			}
		}

		/// <summary>
		/// The message is taken from the row's current RowError, so RowError must be set before
		/// this call.
		/// </summary>
		public static void AddExtendedRowError(this DataRow dataRow, string exceptionName, string reference = null)
		{
			dataRow.Table.AddExtendedRowError(new ExtendedRowError
			{
				Message = dataRow.RowError,
				ExceptionName = exceptionName,
				Reference = reference
			});
		}

		public static ExtendedRowError FindExtendedRowError(this DataTable dataTable, Func<ExtendedRowError, bool> isMatch)
		{
			return dataTable.GetExtendedRowErrors().Find(isMatch);
		}

		/// <summary>
		/// Builds a DataView sort string such as "[a], [b]" by trimming the final ", ". With no
		/// columns the result is an empty string. Both overloads produce the same text for the same
		/// columns.
		/// </summary>
		public static string GetAscendingSortSpecification(IEnumerable<DataColumn> columns)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (DataColumn column in columns)
			{
				stringBuilder.Append('[');
				stringBuilder.Append(column.ColumnName);
				stringBuilder.Append("], ");
			}
			if (stringBuilder.Length >= 2)
			{
				stringBuilder.Remove(checked(stringBuilder.Length - 2), 2);
			}
			return stringBuilder.ToString();
		}

		public static string GetAscendingSortSpecification(DataColumnCollection columns)
		{
			StringBuilder stringBuilder = new StringBuilder();
			foreach (DataColumn column in columns)
			{
				stringBuilder.Append('[');
				stringBuilder.Append(column.ColumnName);
				stringBuilder.Append("], ");
			}
			if (stringBuilder.Length >= 2)
			{
				stringBuilder.Remove(checked(stringBuilder.Length - 2), 2);
			}
			return stringBuilder.ToString();
		}

		public static DataView GetDataView(DataTable dataTable, string rowFilter)
		{
			return GetDataView(dataTable, rowFilter, string.Empty);
		}

		/// <summary>
		/// The view shows current rows only, so deleted rows and original values are left out.
		/// </summary>
		public static DataView GetDataView(DataTable dataTable, string rowFilter, string rowSort)
		{
			return new DataView(dataTable, rowFilter, rowSort, DataViewRowState.CurrentRows);
		}

		/// <summary>
		/// Merges source into destination with constraints turned off and then restored. Tables
		/// missing from the destination are merged whole. A row that is new or Unchanged in the
		/// destination is merged whole. A destination row that is Modified takes source values only
		/// in the columns it has not changed itself. Source rows whose destination row is Added or
		/// Deleted are skipped, and the destination table needs a primary key for Find.
		/// </summary>
		public static void FieldByFieldMerge(DataSet sourceDataSet, DataSet destinationDataSet)
		{
			bool enforceConstraints = destinationDataSet.EnforceConstraints;
			destinationDataSet.EnforceConstraints = false;
			checked
			{
				foreach (DataTable sourceTable in sourceDataSet.Tables)
				{
					DataTable dataTable = destinationDataSet.Tables[sourceTable.TableName];
					if (dataTable == null)
					{
						destinationDataSet.Merge(sourceTable);
						continue;
					}
					int count = sourceTable.Rows.Count;
					List<DataRow> wholeRows = new List<DataRow>(count);
					List<DataRow> partlyMergedRows = new List<DataRow>(count);
					foreach (DataRow row in sourceTable.Rows)
					{
						DataRow dataRow = dataTable.Rows.Find(GetPrimaryKey(row));
						if (dataRow == null || dataRow.RowState == DataRowState.Unchanged)
						{
							wholeRows.Add(row);
						}
						else
						{
							if (dataRow.RowState != DataRowState.Modified)
							{
								continue;
							}
							// For example, if the destination changed name from A to B but left
							// qty at 1, and the source has qty 5 and name C, then qty becomes 5
							// and name stays B.
							foreach (DataColumn column in dataTable.Columns)
							{
								if (column.ReadOnly)
								{
									continue;
								}
								object currentValue = dataRow[column, DataRowVersion.Current];
								object originalValue = dataRow[column, DataRowVersion.Original];
								if (currentValue.Equals(originalValue) && sourceTable.Columns.Contains(column.ColumnName))
								{
									object value = row[column.ColumnName, DataRowVersion.Current];
									if (!originalValue.Equals(value))
									{
										dataRow[column] = value;
									}
								}
							}
							partlyMergedRows.Add(row);
						}
					}
					// Without preserveChanges, the source values overwrite these destination rows.
					destinationDataSet.Merge(wholeRows.ToArray());
					// With preserveChanges, the destination's current values, including those set
					// above, are kept, and the source updates only the original values.
					destinationDataSet.Merge(partlyMergedRows.ToArray(), preserveChanges: true, MissingSchemaAction.Add);
				}
				destinationDataSet.EnforceConstraints = enforceConstraints;
			}
		}

		/// <summary>
		/// Groups tables by their longest relation distance from the starting table, with keys
		/// ascending and the starting table alone at level 0. For example, relations orders to
		/// lines, orders to notes and lines to notes give {0: orders, 1: lines, 2: notes}. Tables
		/// not reachable from the start are left out.
		/// </summary>
		public static IDictionary<int, IList<string>> CalculateTableHierarchy(DataSet dataSet, string startingTableName)
		{
			SortedDictionary<int, IList<string>> sortedDictionary = new SortedDictionary<int, IList<string>>
			{
				{
					0,
					new List<string>()
				}
			};
			sortedDictionary[0].Add(startingTableName);
			Dictionary<string, int> dictionary = CalculateMaxTableDistances(dataSet, startingTableName);
			foreach (KeyValuePair<string, int> item in dictionary)
			{
				if (!sortedDictionary.ContainsKey(item.Value))
				{
					sortedDictionary.Add(item.Value, new List<string>());
				}
				sortedDictionary[item.Value].Add(item.Key);
			}
			return sortedDictionary;
		}

		public static Dictionary<string, int> CalculateMaxTableDistances(DataSet dataSet, string startingTableName)
		{
			Dictionary<string, int> levels = new Dictionary<string, int>();
			CalculateTableDepthsRecursively(dataSet, startingTableName, levels, new Stack<string>(), 0);
			// The starting table is removed so that it appears only at level 0 in
			// CalculateTableHierarchy.
			levels.Remove(startingTableName);
			return levels;
		}

		/// <summary>
		/// Depth-first walk from parent tables to child tables. A table is revisited only when a
		/// longer path reaches it, and the larger level then spreads to its descendants. seen holds
		/// the tables on the current path, and a table found on it again fails a Trace.Assert.
		/// </summary>
		private static void CalculateTableDepthsRecursively(DataSet dataSet, string tableName, IDictionary<string, int> levels, Stack<string> seen, int currentLevel)
		{
			if (seen.Contains(tableName))
			{
				Trace.Assert(condition: false, "Warning: table depths cannot be correctly determine for tables that have cyclical DataRelation references.");
			}
			checked
			{
				// For example, notes is first stored at level 1 via orders and raised to 2 when
				// reached again via lines.
				if (!levels.TryGetValue(tableName, out int value) || currentLevel > value)
				{
					levels[tableName] = currentLevel;
					seen.Push(tableName);
					foreach (DataRelation relation in dataSet.Relations)
					{
						if (relation.ParentTable.TableName == tableName)
						{
							CalculateTableDepthsRecursively(dataSet, relation.ChildTable.TableName, levels, seen, currentLevel + 1);
						}
					}
					seen.Pop();
				}
			}
		}

		/// <summary>
		/// Sorts the current rows by every column so that identical rows are adjacent. Each row is
		/// compared with the last kept row using ColumnValuesEqual, and duplicates are removed
		/// outright rather than marked Deleted. For example, sorted rows (1,a), (1,a), (2,b) lose
		/// the second row.
		/// </summary>
		public static void RemoveDuplicateRows(DataTable table)
		{
			checked
			{
				DataRow[] array = table.Select(string.Empty, GetAscendingSortSpecification(table.Columns), DataViewRowState.CurrentRows);
				int rowCount = array.Length;
				if (rowCount == 0)
				{
					return;
				}
				int count = table.Columns.Count;
				object[] instance = new object[count];
				object[] rowValues = new object[count];
				for (int i = 0; i < count; i++)
				{
					instance[i] = array[0][i];
				}
				// The first row is always kept.
				for (int j = 1; j < rowCount; j++)
				{
					DataRow dataRow = array[j];
					for (int k = 0; k < count; k++)
					{
						rowValues[k] = dataRow[k];
					}
					bool isDuplicate = true;
					for (int l = 0; l < count && isDuplicate; l++)
					{
						isDuplicate = ColumnValuesEqual(rowValues[l], instance[l]);
					}
					// When a row differs, its values become the new reference and the two buffers
					// swap, so no new array is allocated per row.
					if (!isDuplicate)
					{
						object[] previousInstance = instance;
						instance = rowValues;
						rowValues = previousInstance;
					}
					else
					{
						table.Rows.Remove(dataRow);
					}
				}
			}
		}

		/// <summary>
		/// Applies the source's pending changes to the target by primary key, with the target's
		/// constraints off and then restored. Missing tables are merged in with their schema. A
		/// match is deleted or overwritten, and an unmatched row that is not deleted is added.
		/// Source rows are skipped when they are Deleted with no match, or when the source table
		/// has no key.
		/// </summary>
		public static void CopyDataSetChanges(DataSet target, DataSet source)
		{
			bool enforceConstraints = target.EnforceConstraints;
			target.EnforceConstraints = false;
			checked
			{
				foreach (DataTable table in source.Tables)
				{
					DataTable dataTable = target.Tables[table.TableName];
					if (dataTable == null)
					{
						target.Merge(table, preserveChanges: true, MissingSchemaAction.Add);
						continue;
					}
					foreach (DataRow row in table.Rows)
					{
						if (row.RowState == DataRowState.Unchanged)
						{
							continue;
						}
						DataRow dataRow = null;
						if (table.PrimaryKey.Length != 0)
						{
							dataRow = dataTable.Rows.Find(GetPrimaryKey(row));
						}
						if (dataRow != null)
						{
							if (row.RowState == DataRowState.Deleted)
							{
								dataRow.Delete();
								continue;
							}
							// Values are copied by column position, not by name, so both tables
							// need the same column order. Read-only target columns are skipped.
							for (int i = 0; i < row.ItemArray.Length; i++)
							{
								if (!dataTable.Columns[i].ReadOnly)
								{
									dataRow[i] = row[i];
								}
							}
							// SetModified throws on any row that is not Unchanged, hence the
							// check. A row can stay Unchanged here, for example when every column
							// is read-only.
							if (dataRow.RowState == DataRowState.Unchanged)
							{
								dataRow.SetModified();
							}
						}
						else if (row.RowState != DataRowState.Deleted)
						{
							DataRow newRow = dataTable.NewRow();
							newRow.ItemArray = row.ItemArray;
							dataTable.Rows.Add(newRow);
						}
					}
				}
				target.EnforceConstraints = enforceConstraints;
			}
		}

		/// <summary>
		/// Returns a new invariant-culture data set holding a copy of each table's schema and data.
		/// Relations between the tables and the source's locale are not carried over.
		/// </summary>
		public static DataSet CopyTables(DataSet source)
		{
			DataSet dataSet = new DataSet
			{
				Locale = CultureInfo.InvariantCulture
			};
			foreach (DataTable table in source.Tables)
			{
				dataSet.Tables.Add(table.Copy());
			}
			return dataSet;
		}

		/// <summary>
		/// Copies values by column name for columns present in both rows. Skipped are the listed
		/// names, columns that are read-only in the source, and DBNull source values, so the target
		/// keeps its value rather than being cleared. Values are converted to the source column's
		/// type with the invariant culture. The matching target columns must be writable.
		/// </summary>
		public static void CopyRowValues([NotNull] DataRow sourceRow, [NotNull] DataRow targetRow, [CanBeNull] ICollection<string> columnsToSkip = null)
		{
			foreach (DataColumn column in sourceRow.Table.Columns)
			{
				if (columnsToSkip != null && columnsToSkip.Contains(column.ColumnName))
				{
					continue;
				}
				if (!targetRow.Table.Columns.Contains(column.ColumnName) || column.ReadOnly || sourceRow[column.ColumnName].Equals(DBNull.Value))
				{
					continue;
				}
				targetRow[column.ColumnName] = Convert.ChangeType(sourceRow[column.ColumnName], column.DataType, CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// Builds a one-column table of type T with one row per value, in enumeration order and
		/// keeping duplicates. DataColumn rejects Nullable&lt;T&gt; as a type.
		/// </summary>
		public static DataTable CreateValueTableFromList<T>(ICollection<T> values, string columnName)
		{
			if (string.IsNullOrEmpty(columnName))
			{
				throw new ArgumentException(Translate.DeveloperInfo("You must specify the key field name."), nameof(columnName));
			}
			DataTable dataTable = new DataTable
			{
				Locale = CultureInfo.InvariantCulture
			};
			dataTable.Columns.Add(columnName, typeof(T));
			foreach (T value in values)
			{
				DataRow dataRow = dataTable.NewRow();
				dataRow[columnName] = value;
				dataTable.Rows.Add(dataRow);
			}
			return dataTable;
		}

		/// <summary>
		/// Checks that both sets have the same table count and table names, the same column names
		/// and types, the same set of primary-key column names in any order, and the same row
		/// counts. It then looks up each ds1 row in ds2 by key and compares every value with
		/// ColumnValuesEqual. Relations and row states are not compared.
		/// </summary>
		public static bool HaveSameData(DataSet ds1, DataSet ds2)
		{
			if (ds1.Tables.Count != ds2.Tables.Count)
			{
				return false;
			}
			foreach (DataTable table in ds1.Tables)
			{
				DataTable dataTable = ds2.Tables[table.TableName];
				if (dataTable == null)
				{
					return false;
				}
				if (table.Columns.Count != dataTable.Columns.Count)
				{
					return false;
				}
				foreach (DataColumn column in table.Columns)
				{
					DataColumn dataColumn = dataTable.Columns[column.ColumnName];
					if (dataColumn == null)
					{
						return false;
					}
					if (column.DataType != dataColumn.DataType)
					{
						return false;
					}
				}
				if (table.PrimaryKey.Length != dataTable.PrimaryKey.Length)
				{
					return false;
				}
				HashSet<string> hashSet = new HashSet<string>();
				DataColumn[] primaryKey = table.PrimaryKey;
				foreach (DataColumn keyColumn in primaryKey)
				{
					hashSet.Add(keyColumn.ColumnName);
				}
				DataColumn[] otherPrimaryKey = dataTable.PrimaryKey;
				foreach (DataColumn otherKeyColumn in otherPrimaryKey)
				{
					if (!hashSet.Contains(otherKeyColumn.ColumnName))
					{
						return false;
					}
				}
				if (table.Rows.Count != dataTable.Rows.Count)
				{
					return false;
				}
				foreach (DataRow row in table.Rows)
				{
					object[] find = BuildKeyForFind(row, dataTable.PrimaryKey);
					DataRow dataRow = dataTable.Rows.Find(find);
					if (dataRow == null)
					{
						return false;
					}
					foreach (DataColumn column2 in table.Columns)
					{
						DataColumn otherColumn = dataTable.Columns[column2.ColumnName];
						if (!ColumnValuesEqual(row[column2], dataRow[otherColumn]))
						{
							return false;
						}
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Reads the row's Default values for the given columns in the given order. The columns
		/// must belong to the row's table, because the DataRow indexer rejects columns from other
		/// tables.
		/// </summary>
		public static object[] BuildKeyForFind(DataRow row, IEnumerable<DataColumn> keyColumns)
		{
			List<object> list = new List<object>();
			foreach (DataColumn keyColumn in keyColumns)
			{
				list.Add(row[keyColumn]);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Empty handlers with the signatures of CollectionChangeEventHandler,
		/// DataRowChangeEventHandler and DataTableClearEventHandler.
		/// </summary>
		public static void DoNothingCollectionChangedEventHandler(object sender, CollectionChangeEventArgs args)
		{
		}

		public static void DoNothingDataRowChangeEventHandler(object sender, DataRowChangeEventArgs args)
		{
		}

		public static void DoNothingDataTableClearEventHandler(object sender, DataTableClearEventArgs args)
		{
		}

		/// <summary>
		/// When the row error contains rowErrorString (ordinal, case-sensitive) and the table has
		/// the column, the whole row error is cleared and the delegate's message is set as that
		/// column's error, replacing any earlier one. An empty rowErrorString matches every row,
		/// because IndexOf of "" returns 0. A null message leaves the row untouched and returns
		/// false.
		/// </summary>
		public static bool ReplaceRowErrorWithColumnError(DataRow dataRow, string rowErrorString, string columnName, Func<DataRow, string> makeColumnErrorMessage)
		{
			if (dataRow.RowError.IndexOf(rowErrorString, StringComparison.Ordinal) == -1 || !dataRow.Table.Columns.Contains(columnName))
			{
				return false;
			}
			string text = makeColumnErrorMessage(dataRow);
			if (text == null)
			{
				return false;
			}
			dataRow.RowError = string.Empty;
			dataRow.SetColumnError(dataRow.Table.Columns[columnName], text);
			return true;
		}

		/// <summary>
		/// Fixed-message form. A null columnErrorMessage makes it return false without changing the
		/// row.
		/// </summary>
		public static bool ReplaceRowErrorWithColumnError(DataRow dataRow, string rowErrorString, string columnName, string columnErrorMessage)
		{
			return ReplaceRowErrorWithColumnError(dataRow, rowErrorString, columnName, (DataRow row) => columnErrorMessage);
		}
	}
}
