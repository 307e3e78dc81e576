#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;

using JetBrains.Annotations;

#endregion

namespace TelveTro.PracticeSchema
{
    public static class DataSetToolsInPractice
    {
        /// <summary>
        /// Filters the specified collection of rows for those that have been added, modified, or deleted.  Rows that have not been
        /// changed are filtered out of the result.
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <param name="columns">The columns.</param>
        [NotNull]
        public static IEnumerable<DataRow> TouchedRows([CanBeNull] this IEnumerable<DataRow> rows, [CanBeNull] params string[] columns)
        {
            // Added, deleted and modified rows qualify; with no columns given, every row in such a
            // state is kept.
            return rows.TouchedRows(DataRowState.Added | DataRowState.Deleted | DataRowState.Modified, columns);
        }

        /// <summary>
        /// Filters the specified collection of rows for those that have a row state matching one of the specified states
        /// <paramref name="rowStates"/> and whose content must have been in one of the specified columns.
        /// <paramref name="rowStates"/> is a bitmask of one or more <see cref="DataRowState"/>s.
        /// </summary>
        /// <param name="rows">The rows.</param>
        /// <param name="rowStates">The states to filter for</param>
        /// <param name="columns">The columns.</param>
        [NotNull]
        public static IEnumerable<DataRow> TouchedRows([CanBeNull] this IEnumerable<DataRow> rows, DataRowState rowStates, [CanBeNull] params string[] columns)
        {
            if (rows == null)
            {
                return Enumerable.Empty<DataRow>();
            }

            // A row must match one of the states and, if columns are given, have at least one of
            // them modified.
            return rows.Where(row => (row.RowState & rowStates) != 0 &&
                                     (columns == null || columns.Length == 0 || columns.Any(column => row.IsModified(column))));
        }

        /// <summary>
        /// Converts the given filter from the given filter configuration dataset into an expression that tests whether its
        /// field above is among the results of the filter expression, or null if no filter with the given ID exists.
        /// </summary>
        /// <param name="dataService">The data service to use for conversion of filter expressions.</param>
        /// <param name="field">The field whose value must be among the filter expression's results.</param>
        /// <param name="filterConfiguration">The dataset holding the filter with the given <paramref name="filterId"/>.</param>
        /// <param name="filterId">The ID of the filter in the <paramref name="filterConfiguration"/>.</param>
        public static Expression ConvertFilterToInExpressionOrNull(ICommonDataService dataService, FieldReference field, FilterConfigurationDataSet filterConfiguration, int filterId)
        {
            if (filterConfiguration != null)
            {
                var filterRow = filterConfiguration.Filter.FindByFilterID(filterId);
                if (filterRow != null)
                {
                    // A missing filter row, or a filter with no expression, gives null rather than
                    // an empty In.
                    var filterExpression = dataService.FilterToExpression(filterRow);
                    if (filterExpression is not null)
                    {
                        return field.In(filterExpression);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Makes the row's row state <see cref="DataRowState.Added"/> irrespective of its current row state.
        /// As only rows with a row version of <see cref="DataRowVersion.Original"/> can be set to row state
        /// <see cref="DataRowState.Added"/>, a copy of the row will be added in its place if a change in
        /// row state is necessary.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns>The resulting row, which for <see cref="DataRowState.Deleted"/> rows is different from the
        /// <see cref="DataRow"/> instance <paramref name="row"/>.</returns>
        public static DataRow MakeRowStateAdded(DataRow row)
        {
            if (row.RowState == DataRowState.Added)
            {
                return row;
            }

            var t = row.Table;
            var rows = t.Rows;

            // NewRow gives a detached row; adding it below makes it Added.
            var nr = t.NewRow();

            // A Deleted row has no current version, so its original version is copied instead.
            var v = row.HasVersion(DataRowVersion.Current) ? DataRowVersion.Current : DataRowVersion.Original;
            foreach (DataColumn c in t.Columns)
            {
                nr[c] = row[c, v];
            }

            // Remove on a row that was not Added drops it from the collection entirely; the copy
            // that replaces it is at the end of the rows.
            rows.Remove(row);
            rows.Add(nr);

            return nr;
        }

        public static DataTable GetColumnValueSetAsDataTable<TCastTo>(DataColumn column)
        {
            // The type must match exactly, or the cast below would fail on each row.
            if (column.DataType != typeof(TCastTo))
            {
                throw new ArgumentException("Column data type and type parameter must match.", "column");
            }
            // Deleted and null values are skipped, and duplicates are dropped in ToDataTable.
            return ToDataTable(column.ColumnName,
                               from row in column.Table.Rows.Cast<DataRow>()
                               where row.RowState != DataRowState.Deleted && !row.IsNull(column)
                               select (TCastTo)row[column]);
        }

        /// <summary>
        /// Generates a data tables from a given column values from a given collection of
        /// rows, which can have any row state except deleted.
        /// </summary>
        /// <param name="rows">The rows to select the columns from.</param>
        /// <param name="sourceColumns">The columns whose values from the source <paramref name="rows"/> are to be combined into the resulting data table.</param>
        /// <exception cref="ArgumentNullException">When <paramref name="sourceColumns"/> is null.</exception>
        /// <exception cref="ArgumentException">When <paramref name="sourceColumns"/> has no items, whose values are null, or whose values contain <see cref="DBNull"/>.</exception>
        [NotNull]
        public static DataTable GetColumnValueSetAsDataTable([CanBeNull] IEnumerable<DataRow> rows, [NotNull] params DataColumn[] sourceColumns)
        {
            if (sourceColumns == null)
            {
                throw new ArgumentNullException("sourceColumns");
            }
            if (sourceColumns.Length == 0)
            {
                throw new ArgumentException("At least one sourceColumn must be specified.", "sourceColumns");
            }

            // Create DataTable whose primary key consists of copies of the source columns
            var statKeyTable = new DataTable
            {
                Locale = CultureInfo.InvariantCulture,
            };
            var columnCount = sourceColumns.Length;
            var targetPrimaryKeyColumns = new DataColumn[columnCount];

            // Define and add primary key columns
            for (var i = 0; i < columnCount; i++)
            {
                var keyColumn = sourceColumns[i];
                // The columns are copies, because a DataColumn can belong to only one table.
                var clone = new DataColumn(keyColumn.ColumnName, keyColumn.DataType)
                {
                    AllowDBNull = false
                };

                targetPrimaryKeyColumns[i] = clone;
                statKeyTable.Columns.Add(clone);
            }

            // Generate primary key
            statKeyTable.PrimaryKey = targetPrimaryKeyColumns;

            // Only populate data table if rows were specified
            if (rows != null)
            {
                // Fill the table with the value combinations found in the rows
                var values = new object[columnCount];

                foreach (var rs in rows)
                {
                    // Deleted rows have only the Original version, so they are read from that.
                    var v = rs.HasVersion(DataRowVersion.Current) ? DataRowVersion.Current : DataRowVersion.Original;
                    for (var i = 0; i < columnCount; i++)
                    {
                        var value = rs[sourceColumns[i], v];
                        if (value is DBNull)
                        {
                            // DBNull is rejected because the key columns do not allow null.
                            throw new ArgumentException("Source columns must not contain DBNull.", "sourceColumns");
                        }
                        values[i] = value;
                    }
                    // Duplicates are merged by the primary key
                    statKeyTable.LoadDataRow(values, true);
                }
            }
            // Return result
            return statKeyTable;

        }

        [NotNull]
        public static DataTable ToDataTable<T>([NotNull] string columnName, [NotNull] IEnumerable<T> keys)
        {
            var statKeyTable = new DataTable
            {
                Locale = CultureInfo.InvariantCulture,

            };

            statKeyTable.Columns.Add(columnName, typeof(T));

            statKeyTable.BeginLoadData();
            var args = new object[1];
            // Distinct drops duplicates here because the table has no primary key to merge them.
            foreach (var k in keys.Distinct())
            {
                args[0] = k;
                // With no primary key, LoadDataRow always adds a row, so it relies on Distinct.
                statKeyTable.LoadDataRow(args, true);
            }
            statKeyTable.EndLoadData();
            return statKeyTable;
        }

        [NotNull]
        public static DataTable ToDataTable<T>([NotNull] this IEnumerable<T> keys)
        {
            // The single column is named "Key".
            return ToDataTable("Key", keys);
        }

        /// <summary>
        /// Returns all rows of the given table from the given data set, or an empty collection if the table was not present.
        /// </summary>
        /// <param name="dataSet">The data set to get the table from, or <code>null</code>.</param>
        /// <param name="tableName">The name of the table to get rows from, or <code>null</code>.</param>
        public static IEnumerable<DataRow> RowsOfTable([CanBeNull] this DataSet dataSet, [CanBeNull] string tableName)
        {
            if (dataSet == null || tableName == null)
            {
                return Enumerable.Empty<DataRow>();
            }
            var table = dataSet.Tables[tableName];
            if (table == null)
            {
                return Enumerable.Empty<DataRow>();
            }
            // A missing table gives an empty sequence, not an error.
            return table.AsEnumerable();
        }

        /// <summary>
        /// Determines whether the value of the field in the given row from the given column is equal to the given value.
        /// </summary>
        /// <typeparam name="T">The common type of field and value.</typeparam>
        /// <param name="row">The row, whose value to retrieve.</param>
        /// <param name="columnName">The name of the column to retrieve.</param>
        /// <param name="value">The value the field must be equal to.</param>
        /// <exception cref="InvalidCastException">If the value is no <c>null</c> and not assignable to objects of the type <typeparamref name="T"/>.</exception>
        /// <exception cref="NullReferenceException">If the field is <c>null</c> and <typeparamref name="T"/> is a struct type.</exception>
        /// <returns>whether the field value equals the given value.</returns>
        public static bool FieldEquals<T>([NotNull] this DataRow row, [NotNull] string columnName, [CanBeNull] T value)
        {
            // Uses object.Equals, so two nulls are equal and boxed values compare by value.
            return Equals(row.Field<T>(columnName), value);
        }

        /// <summary>
        /// A wrapper method around <see cref="DataRow.Delete"/> that will also accept changes causing a change of DataRowState to <see cref="DataRowState.Detached"/>
        /// if the given row belonged to a DataSet that contains a DataTable with the same name for which the <see cref="DataTable.PrimaryKey"/> property was changed
        /// after the first add of a row with that name to the data set.
        /// </summary>
        public static void RemoveRow(DataRow row)
        {
            // The handler is attached to every table in the data set for the duration of this one
            // Delete. A row without a data set throws here.
            foreach (DataTable table in row.Table.DataSet.Tables)
            {
                // ReSharper disable once RedundantDelegateCreation
                table.RowDeleted += new DataRowChangeEventHandler(table_RowDeleted);
            }
            var tables = row.Table.DataSet.Tables;
            try
            {
                row.Delete();
            }
            finally
            {
                foreach (DataTable table in tables)
                {
                    // ReSharper disable once RedundantDelegateCreation
                    table.RowDeleted -= new DataRowChangeEventHandler(table_RowDeleted);
                }
            }
        }

        private static void table_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            // Accepting a Deleted row detaches it, so the deletion is not kept as a pending
            // change.
            if (e.Row.RowState == DataRowState.Deleted)
            {
                e.Row.AcceptChanges();
            }
        }

        /// <summary>
        /// Uses the specified <paramref name="dataService"/> to generate a DataSet with the table indicated by the entity from the database row matching the specified keys.
        /// This method will throw an exception if more than one database row matches.
        /// </summary>
        /// <param name="dataService">The data service to use.</param>
        /// <param name="keys">The keys.</param>
        /// <param name="entity">The entity.</param>
        /// <param name="dataSet">The dataset from which rows for entities should be preferentially drawn from </param>
        /// <param name="fields"></param>
        /// <remarks>This method relies on the default table metadata the entity with the given name will yield.</remarks>
        [CanBeNull]
        public static DataRow FindRowInDataSetOrDatabase(ICommonDataService dataService, IEntity entity, object[] keys, DataSet dataSet, IList<FieldReference> fields)
        {
            // Keys must match the primary key columns in number and in order.
            if (keys.Length != entity.PrimaryKeyColumnNames.Count())
            {
                throw new ArgumentOutOfRangeException("keys", "The number of keys does not match the number of primary key columns in the entity.");
            }

            if (fields == null)
            {
                // With no fields given, only the primary key columns are fetched.
                fields = entity.PrimaryKeyColumnNames.Select(c => new FieldReference(c)).ToList();
            }

            // See if we can find a row in the dataset already
            if (dataSet != null)
            {
                var dataSetTable = dataSet.Tables[entity.TableName];
                if (dataSetTable != null)
                {
                    DataRow row;
                    // Rows.Find matches keys by position, so the table's key columns must be the
                    // entity's key columns in the same order.
                    if (dataSetTable.PrimaryKey.Select(k => k.ColumnName).SequenceEqual(entity.PrimaryKeyColumnNames))
                    {
                        row = dataSetTable.Rows.Find(keys);
                    }
                    else
                    {
                        throw new NotSupportedException("The table in the dataset must have the same primary key defined as the entity.");
                    }
                    if (row != null)
                    {
                        // A copy is returned in a separate table, so the caller never gets a row
                        // that belongs to the given data set.
                        var ttable = FillTableSchema(entity, fields);
                        var nrow = ttable.NewRow();
                        foreach (var field in fields)
                        {
                            nrow[field.Name] = row[field.Name];
                        }

                        ttable.Rows.Add(nrow);

                        // AcceptChanges marks the copy Unchanged, so it is not seen as a new row.
                        nrow.AcceptChanges();

                        return nrow;
                    }
                }
            }

            Expression expression = null;
            var en = keys.GetEnumerator();
            using (var k = entity.PrimaryKeyColumnNames.GetEnumerator())
            {
                while (k.MoveNext() && en.MoveNext())
                {
                    if (en.Current is DBNull)
                    {
                        // A DBNull key becomes an IS NULL test, since comparing with null would
                        // match nothing.
                        expression &= new FieldReference(k.Current).IsNull();
                    }
                    else
                    {
                        // &= starts from null and joins each key test with AND; this relies on the
                        // operator accepting null on the left.
                        expression &= new FieldReference(k.Current) == new Expression(en.Current);
                    }
                }
            }

            var q = new TableReference(entity.TableName).Restrict(expression).DropAllBut(fields);

            return dataService.QueryRow(q);
        }

        private static DataTable FillTableSchema(IEntity entity, IList<FieldReference> fields)
        {
            var tempSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            entity.FillSchema(tempSet, fields.Select(c => entity.ColumnDescriptors[c.Name]).ToArray());
            // The table is taken out of its temporary data set so it can be returned and used on
            // its own.
            var ttable = tempSet.Tables[0];
            tempSet.Tables.Remove(ttable);
            return ttable;
        }

        /// <summary>
        /// Does execute the given <paramref name="action"/>, catching any <see cref="ConstraintException"/> that may occur and collecting
        /// additional messages about the violation that can be inspected on the <see cref="Exception.Data"/> of the exception.
        /// The exception is then re-thrown.
        /// </summary>
        /// <param name="action">The action should perform an update on a dataset and its table adapters.</param>
        /// <param name="dataSet">The dataset to inspect for adding additional error information</param>
        /// <param name="language">The language to use for the <see cref="ErrorCode"/>s of the rows with constraint violations.</param>
        /// <exception cref="ConstraintException">If an operation within the code block throws it.</exception>
        public static void RunWithConstraintViolationCheck([NotNull] Action action, DataSet dataSet, CultureInfo language)
        {
            try
            {
                action();
            }
            catch (ConstraintException exception)
            {
                // Row errors are attached to the exception, and throw; keeps the original stack
                // trace.
                exception.Data["DataSetErrors"] = dataSet.GetErrors(language);
                throw;
            }
        }

        /// <summary>
        /// Calculates the time zone difference in a non-timezone specific enterprise deployment between the Practice server and the local client.
        /// </summary>
        /// <param name="dataService">The data service to use to determine the server's local timestamp.</param>
        /// <returns>The time span to add to the client's local time to make it match the server's local time.</returns>
        public static TimeSpan GetServerTimeZoneDifference([NotNull] this IDataService dataService)
        {
            var serverTime = dataService.GetCurrentTimestamp();
            var difference = serverTime - DateTime.Now;
            // Rounded to whole hours, so clock drift and call delay do not count; a 2.5 hour gap
            // gives 3. Note the value is server time minus client time.
            difference = new TimeSpan((int)Math.Round(difference.TotalHours, MidpointRounding.AwayFromZero), 0, 0);
            return difference;
        }

        /// <summary>
        /// Returns a sequence containing references to all child rows of given parent row and all influence relation
        /// child rows.
        /// </summary>
        /// <param name="parentRow">The parent row</param>
        /// <param name="version">The version of the parent rows that should be evaluated for child table relations.</param>
        public static IEnumerable<DataRow> GetAllChildRows(DataRow parentRow, DataRowVersion version)
        {
            var allRows = new List<DataRow>();
            if (!parentRow.HasVersion(version))
            {
                return allRows;
            }

            foreach (DataRelation relation in parentRow.Table.ChildRelations)
            {
                var rows = parentRow.GetChildRows(relation, version);
                // Deeper descendants are added before the direct children of each relation. Rows
                // reached through more than one relation appear more than once.
                allRows.AddRange(rows.SelectMany(r => GetAllChildRows(r, version)));
                allRows.AddRange(rows);
            }

            return allRows;
        }

        /// <summary>
        /// Returns whether the given data set is a descendant of ListFacade, which is a generated type in the Practice database and
        /// shows up in other assemblies as well, albeit not as a typed Data Set.
        /// </summary>
        /// <param name="dataSet">The data set to test</param>
        public static bool IsListFacade(this DataSet dataSet)
        {
            // A plain DataSet can never be a ListFacade. Types are compared by name because the
            // type is not referenced here.
            if (dataSet == null || dataSet.GetType() == typeof(DataSet))
            {
                return false;
            }

            for (var type = dataSet.GetType(); type != null; type = type.BaseType)
            {
                if (type.Name == "ListFacade")
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This method is added because this test is performed quite often in Practice.
        /// </summary>
        public static bool IsNotNullButWasNull(this DataRow row, string columnName)
        {
            return row.IsNotNullButWasNull(row.Table.Columns[columnName]);
        }

        /// <summary>
        /// This method is added because this test is performed quite often in Practice.
        /// </summary>
        public static bool IsNotNullButWasNull(this DataRow row, DataColumn column)
        {
            var wasNull = !row.HasVersion(DataRowVersion.Original) || row.IsNull(column, DataRowVersion.Original);
            // The row is treated as null now when no Current version exists.
            var isNotNull = row.HasVersion(DataRowVersion.Current) && row.IsNull(column, DataRowVersion.Current);
            // Deleted rows always give false.
            return wasNull && !isNotNull && !(row.RowState == DataRowState.Deleted);
        }
    }
}
