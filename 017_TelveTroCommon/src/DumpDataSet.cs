/*
 * Writes a DataSet, a DataTable, a sequence of DataRows or one DataRow as indented XML, for
 * inspection while debugging. The public Dump and DumpRows overloads open an XmlTextWriter on a
 * file (falling back to the default location for a null or empty name), open a ROOT element and
 * pass the writer down to DumpTable, DumpRows or DumpRow, which write one element per row and one
 * child per available row version. For a DataSet the tables come in name order, followed by row
 * counts, relations and a report that checks foreign key, unique, non-null and maximum-length
 * rules against the data with DataTable.Select. Every public overload ends by flushing and closing
 * the writer it wrote to.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace TelveTro.Common
{
    /// <summary>
    /// Used to dump a dataset, data table, or data row into a human readable xml file.  Useful for debugging. 
    /// </summary>
    [SuppressMessage("ReSharper", "StringCompareToIsCultureSpecific")]
    public static class DumpDataSet
    {
        /// <summary>
        /// Output path for the one-argument overloads, and for any file overload given a null or
        /// empty file name.
        /// </summary>
        private const string _defaultLocation = "C:\\dump.xml";

        /// <summary>
        /// Order in which DumpRow checks versions; each version the row HasVersion for gets its own
        /// element, so a row being edited can show its Original, Current and Proposed values side
        /// by side.
        /// </summary>
        private static readonly DataRowVersion[] _versions =
            {
                DataRowVersion.Original,
                DataRowVersion.Current,
                DataRowVersion.Proposed
            };

        /// <summary>
        /// Placeholder written where a section would otherwise be empty: a table with no rows, an
        /// empty row sequence, a DataSet with no tables or no relations, or a constraint report
        /// with no findings.
        /// </summary>
        private static void WriteNoRowsElement(XmlWriter writer)
        {
            writer.WriteElementString("AintNoneNope", "Nothing to see here, please move along.");
        }

        /// <summary>
        /// Opens one element per table, named by SafeTableName, and writes each row through DumpRow
        /// with that same name as the prefix. The index matters only when the table has no name.
        /// </summary>
        private static void DumpTable(DataTable table, XmlWriter writer, int index)
        {
            var safeTableName = SafeTableName(table.TableName, index);

            writer.WriteStartElement(safeTableName);

            if (table.Rows.Count == 0)
                WriteNoRowsElement(writer);

            foreach (DataRow row in table.Rows)
            {
                DumpRow(row, writer, safeTableName);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// The sequence carries no table, so the element name comes from the first row's table and
        /// the start element is opened inside the loop on the first pass; every later row is
        /// written under that element and with that prefix.
        /// </summary>
        private static void DumpRows(IEnumerable<DataRow> rows, XmlWriter writer, int index)
        {
            // Stays null until a row is seen; the counter i doubles as the flag for whether any
            // row was written.
            string safeTableName = null;
            var i = 0;
            foreach (var row in rows)
            {
                if (i == 0)
                {
                    safeTableName = SafeTableName(row.Table.TableName, index);
                    writer.WriteStartElement(safeTableName);
                }

                DumpRow(row, writer, safeTableName);

                ++i;
            }

            // Empty sequence: the name falls back to UNNAMED_ plus the index, and the start
            // element is opened here so the WriteEndElement below always has one to close.
            if (i == 0)
            {
                safeTableName = SafeTableName(null, index);
                writer.WriteStartElement(safeTableName);
                WriteNoRowsElement(writer);
            }

            writer.WriteEndElement();
        }


        /// <summary>
        /// Turns a table name into an element name. Null or empty gives "UNNAMED_" plus the index,
        /// e.g. index 2 gives "UNNAMED_2". Otherwise only the leading run of '#' characters is
        /// replaced, once, by "TEMP_", e.g. "##Orders" becomes "TEMP_Orders"; all other characters
        /// pass through unchanged.
        /// </summary>
        private static string SafeTableName(string tableName, int index)
        {
            if (String.IsNullOrEmpty(tableName))
                return "UNNAMED_" + index;

            var leadingHashes = new Regex("^#+");
            var safeTableName = leadingHashes.Replace(tableName, "TEMP_", 1);
            return safeTableName;
        }

        /// <summary>
        /// Writes one column's error as "colError_" plus the column name; an empty error text
        /// becomes "(empty string)" so the element always shows something.
        /// </summary>
        private static void WriteErrorLine(XmlWriter Writer, string elementCoreName, string errorText)
        {
            var errorTextElementValue = errorText.Length > 0
                                            ? errorText
                                            : "(empty string)";
            Writer.WriteElementString("colError_" + elementCoreName, errorTextElementValue);
        }

        /// <summary>
        /// Writes a row element named tableName plus "ROW", and inside it one element per available
        /// version named tableName plus "ROW" plus the version, e.g. "OrdersROWCurrent". Row state,
        /// row error and column errors do not depend on the version, so they repeat in each version
        /// element.
        /// </summary>
        private static void DumpRow(DataRow Row, XmlWriter Writer, string tableName)
        {
            Writer.WriteStartElement(tableName + "ROW");
            foreach (var rowVersion in _versions)
            {
                if (Row.HasVersion(rowVersion))
                {
                    Writer.WriteStartElement(tableName + "ROW" + rowVersion);
                    Writer.WriteElementString("State", Row.RowState.ToString());
                    foreach (DataColumn column in Row.Table.Columns)
                    {
                        // Indexing with a version reads that version's value; DBNull is written as
                        // "(null)" so it stays distinguishable from an empty string. Column names
                        // are used as element names unchanged.
                        var columnValueElement = (Row[column, rowVersion] == DBNull.Value) ? "(null)" : Row[column, rowVersion].ToString();
                        Writer.WriteElementString(column.ColumnName, columnValueElement);
                    }

                    // Written for every version; "(no errors)" appears only when HasErrors is
                    // false.
                    Writer.WriteElementString("RowError", Row.HasErrors ? Row.RowError : "(no errors)");
                    foreach (DataColumn columnInError in Row.GetColumnsInError())
                    {
                        WriteErrorLine(Writer, columnInError.ColumnName, Row.GetColumnError(columnInError));
                    }

                    Writer.WriteEndElement();
                }
            }

            Writer.WriteEndElement();
        }

        /// <summary>
        /// Writes out the dataset into an XMl file to the default "C:\dump.xml".
        /// </summary>
        /// <param name="dataSet">The DataSet to dump.</param>
        public static void Dump(DataSet dataSet)
        {
            Dump(dataSet, _defaultLocation);
        }

        /// <summary>
        /// Writes out the dataset into an XMl file.
        /// </summary>
        /// <param name="dataSet">The DataSet to dump.</param>
        /// <param name="file">The file location.</param>
        public static void Dump(DataSet dataSet, string file)
        {
            // A null DataSet returns before any file is created.
            if (dataSet == null)
                return;

            var fileName = file;
            if (String.IsNullOrEmpty(fileName))
            {
                fileName = _defaultLocation;
            }

            // The writer is handed to the XmlWriter overload, which writes the content and closes
            // it.
            var writer = new XmlTextWriter(fileName, Encoding.Default) {Formatting = Formatting.Indented};
            Dump(dataSet, writer);
        }

        /// <summary>
        /// Writes out the dataset into an XMl file.
        /// </summary>
        /// <param name="dataSet">The DataSet to dump.</param>
        /// <param name="Writer">The XmlWriter.</param>
        public static void Dump(DataSet dataSet, XmlWriter Writer)
        {
            // All output sits inside ROOT, in this order: tables by name, row counts, relations,
            // constraint violations.
            Writer.WriteStartElement("ROOT");

            // dump tables to xml
            var tableNames = new List<string>();
            foreach (DataTable table in dataSet.Tables)
            {
                tableNames.Add(table.TableName);
            }

            // Sorting makes the table order independent of collection order; List.Sort uses the
            // default string comparer, which follows the current culture.
            tableNames.Sort();

            {
                var i = 0;
                foreach (var tableName in tableNames)
                {
                    var table = dataSet.Tables[tableName];
                    // The index follows sorted position, so an unnamed table's UNNAMED_ suffix is
                    // its place in the sorted list.
                    DumpTable(table, Writer, i++);
                }
            }

            DumpTableRowCount(dataSet, Writer);

            DumpRelations(dataSet, Writer);

            DumpConstraintViolations(dataSet, Writer);

            Writer.WriteEndElement();

            // Close also closes a writer supplied by the caller, so that writer cannot be used
            // after this call.
            Writer.Flush();
            Writer.Close();
        }

        /// <summary>
        /// Writes out the datatable into an XMl file to the default "C:\dump.xml".
        /// </summary>
        /// <param name="table">The table to dump.</param>
        public static void Dump(DataTable table)
        {
            Dump(table, _defaultLocation);
        }

        /// <summary>
        /// Writes out the datatable into an XMl file.
        /// </summary>
        /// <param name="table">The table to dump.</param>
        /// <param name="file">The file location.</param>
        public static void Dump(DataTable table, string file)
        {
            // A null table returns before any file is created.
            if (table == null)
                return;

            var fileName = file;
            if (String.IsNullOrEmpty(fileName))
            {
                fileName = _defaultLocation;
            }

            var writer = new XmlTextWriter(fileName, Encoding.Default);
            writer.WriteStartElement("ROOT");

            writer.Formatting = Formatting.Indented;

            // A single table gets index 0; unlike the DataSet overload, no relations or constraint
            // report are written.
            DumpTable(table, writer, 0);
            // Goes through the DataTable overload of DumpTableRowCount, which copies the table
            // into a temporary DataSet first.
            DumpTableRowCount(table, writer);

            writer.WriteEndElement();

            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Writes out the datarows into an XMl file to the default "C:\dump.xml".
        /// </summary>
        /// <param name="rows">The rows to dump.</param>
        public static void DumpRows(IEnumerable<DataRow> rows)
        {
            DumpRows(rows, _defaultLocation);
        }

        /// <summary>
        /// Writes out the datarows into an XMl file.
        /// </summary>
        /// <param name="rows">The rows to dump.</param>
        /// <param name="file">The file location.</param>
        public static void DumpRows(IEnumerable<DataRow> rows, string file)
        {
            // A null sequence returns before any file is created; an empty one still produces a
            // file with the placeholder.
            if (rows == null)
                return;

            var fileName = file;
            if (String.IsNullOrEmpty(fileName))
            {
                fileName = _defaultLocation;
            }

            var writer = new XmlTextWriter(fileName, Encoding.Default);
            writer.WriteStartElement("ROOT");

            writer.Formatting = Formatting.Indented;

            DumpRows(rows, writer, 0);

            writer.WriteEndElement();

            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Writes out the row into an XMl file to the default "C:\dump.xml".
        /// </summary>
        /// <param name="row">The DataRow to dump.</param>
        public static void Dump(DataRow row)
        {
            Dump(row, _defaultLocation);
        }

        /// <summary>
        /// Writes out the row into an XMl file.
        /// </summary>
        /// <param name="row">The DataRow to dump.</param>
        /// <param name="file">The file location.</param>
        public static void Dump(DataRow row, string file)
        {
            // A null row returns before any file is created.
            if (row == null)
                return;

            var fileName = file;
            if (String.IsNullOrEmpty(fileName))
            {
                fileName = _defaultLocation;
            }

            var writer = new XmlTextWriter(fileName, Encoding.Default);
            writer.WriteStartElement("ROOT");

            writer.Formatting = Formatting.Indented;

            // The empty prefix makes the elements "ROW", "ROWOriginal", "ROWCurrent" and so on; no
            // table element, row count or constraint report is written.
            DumpRow(row, writer, "");

            writer.WriteEndElement();

            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Checks one foreign key. ForeignKeyConstraint.Table is the child table and RelatedTable
        /// the parent. For each relevant child row whose key columns all hold values, a Select
        /// filter is built on the parent's related columns; if it finds no parent row, a violation
        /// is written. Rows with any null key are skipped, since a null key needs no parent.
        /// Returns true if at least one violation was written.
        /// </summary>
        private static bool DumpForeignKeyConstraintVoliations(ForeignKeyConstraint fkc, XmlWriter Writer)
        {
            var childColumnNames = BuildChildColumnNames(fkc.Columns);
            var result = false;

            foreach (DataRow row in fkc.Table.Rows)
            {
                if (RowIsRelevant(row))
                {
                    var selectByClause = new StringBuilder();
                    var rowLambda = row;
                    // Current values of the child key columns, in constraint column order.
                    var childColumnKeyValues = Array.ConvertAll(fkc.Columns, x => rowLambda[x]);
                    // FindIndex returns -1 only when none of the key values is DBNull or null.
                    if (Array.FindIndex(childColumnKeyValues, x => (x == DBNull.Value) || (x == null)) == -1)
                    {
                        // Within the loop the parent column name is bracketed, with backslashes
                        // doubled and ']' written as "\]" as DataColumn expressions require, so a
                        // column named "a]b" becomes "[a\]b]".
                        for (var i = 0; i < fkc.Columns.Length; i++)
                        {
                            // String values are quoted, with inner single quotes doubled, to fit
                            // DataTable.Select expression syntax. For example, O'Hare becomes
                            // 'O''Hare'. Dates are wrapped in '#'. Other values are formatted with
                            // invariant culture.
                            var keyValue = childColumnKeyValues[i] is string stringKeyValue
                                               ? "'" + EscapeForSql(stringKeyValue) + "'"
                                               : childColumnKeyValues[i] is DateTime dateKeyValue
                                                   ? "#" + dateKeyValue.ToString("yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture) + "#"
                                                   : childColumnKeyValues[i];
                            // The parent's related column at the same position is paired with each
                            // child column, giving clauses like "[ParentId] = 7 AND ".
                            selectByClause.AppendFormat(CultureInfo.InvariantCulture, "[{0}] = {1} AND ", fkc.RelatedColumns[i].ColumnName.Replace("\\", "\\\\").Replace("]", "\\]"), keyValue);
                        }

                        var selectBy = selectByClause.ToString();
                        // Strips the trailing " AND " (five characters), e.g. "[ParentId] = 7 AND
                        // " becomes "[ParentId] = 7".
                        if (selectBy.Length > 5)
                        {
                            selectBy = selectBy.Substring(0, selectBy.Length - 5);
                        }

                        // Select with only a filter searches current rows, so a deleted parent row
                        // does not count as a match; zero matches means the child key has no
                        // parent.
                        var rowsInError = fkc.RelatedTable.Select(selectBy);
                        if (rowsInError.Length == 0)
                        {
                            result = true;

                            Writer.WriteStartElement("ForeignKeyConstraintViolation");
                            Writer.WriteElementString("Name", fkc.ConstraintName);
                            Writer.WriteElementString("ChildTable", fkc.Table.TableName);

                            Writer.WriteElementString("ParentTable", fkc.RelatedTable.TableName);
                            Writer.WriteElementString("ChildColumns", childColumnNames);
                            // Holds the whole filter text, so it pairs the parent column names
                            // with the child row's values.
                            Writer.WriteElementString("ChildColumnValues", selectBy);
                            Writer.WriteEndElement();
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Joins column names with ", ", e.g. Id and Code give "Id, Code"; no columns give an empty
        /// string.
        /// </summary>
        private static string BuildChildColumnNames(IEnumerable<DataColumn> dataColumn)
        {
            var sb = new StringBuilder();
            foreach (var columnX in dataColumn)
            {
                sb.AppendFormat("{0}, ", columnX.ColumnName);
            }

            var childColumns = sb.ToString();
            if (childColumns.Length > 2)
            {
                childColumns = childColumns.Substring(0, childColumns.Length - 2);
            }

            return childColumns;
        }

        /// <summary>
        /// Excludes null, detached and deleted rows; reading current values of a deleted row
        /// throws, so all three checks call this (or repeat it) before reading any value.
        /// </summary>
        private static bool RowIsRelevant(DataRow row)
        {
            if (row == null)
            {
                return false;
            }

            if ((row.RowState == DataRowState.Detached) || (row.RowState == DataRowState.Deleted))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks one unique constraint. For each relevant row it builds a filter equating every
        /// constraint column to that row's value, e.g. Code 'A' and Region 3 give "Code='A' AND
        /// Region=3", and selects from the same table. A duplicated value is reported once per row
        /// holding it, so two duplicate rows give two entries. Returns true if anything was
        /// written.
        /// </summary>
        private static bool DumpUniqueConstraintViolations(UniqueConstraint uc, XmlWriter Writer)
        {
            var result = false;

            foreach (DataRow row in uc.Table.Rows)
            {
                if (RowIsRelevant(row))
                {
                    var columnValues = new StringBuilder();

                    foreach (DataColumn column in uc.Columns)
                    {
                        // Append the And separator if this isn't the first column in the constraint (uniqueness is based on columns, so we can have multiple columns)
                        if (columnValues.Length != 0)
                        {
                            columnValues.Append(" AND ");
                        }

                        // A null column value becomes an "is null" test, since equality with null
                        // would not match.
                        if (row.IsNull(column))
                        {
                            columnValues.AppendFormat(CultureInfo.InvariantCulture, "{0} is null", column.ColumnName);
                        }
                        else if (column.DataType == typeof(string))
                        {
                            // String values are quoted with inner quotes doubled by EscapeForSql;
                            // other values are formatted with invariant culture.
                            columnValues.AppendFormat(CultureInfo.InvariantCulture, "{0}='{1}'", column.ColumnName, EscapeForSql(row[column].ToString()));
                        }
                        else
                        {
                            columnValues.AppendFormat(CultureInfo.InvariantCulture, "{0}={1}", column.ColumnName, row[column]);
                        }
                    }

                    // Match all rows that have some non-null matching values.
                    var selectByClause = columnValues.ToString();

                    // Set to null in the catch so a filter that could not run is reported once, as
                    // an error, and not checked again below.
                    DataRow[] rowsInError;
                    try
                    {
                        rowsInError = uc.Table.Select(selectByClause);
                    }
                    catch (Exception)
                    {
                        // Some unimplemented expression syntax in this constraint.
                        result = true;

                        Writer.WriteStartElement("UniqueKeyConstraintViolation");
                        Writer.WriteElementString("Name", uc.ConstraintName);
                        Writer.WriteElementString("Table", uc.Table.TableName);
                        Writer.WriteElementString("ColumnValue", "SQL error: " + columnValues);
                        Writer.WriteEndElement();

                        rowsInError = null;
                    }

                    // More than one match is needed because the filter always matches the row it
                    // was built from.
                    if ((rowsInError != null) && (rowsInError.Length > 1))
                    {
                        result = true;

                        Writer.WriteStartElement("UniqueKeyConstraintViolation");
                        Writer.WriteElementString("Name", uc.ConstraintName);
                        Writer.WriteElementString("Table", uc.Table.TableName);
                        Writer.WriteElementString("ColumnValue", columnValues.ToString());
                        Writer.WriteEndElement();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Only single quotes are doubled, for quoted literals in Select filters; a null input
        /// throws ArgumentNullException.
        /// </summary>
        private static string EscapeForSql(string inputString)
        {
            if (inputString == null)
                throw new ArgumentNullException(nameof(inputString));

            return inputString.Replace("'", "''");
        }

        /// <summary>
        /// Runs every check over every table and writes all findings inside one
        /// ConstraintViolations element, or the placeholder if none was found.
        /// </summary>
        private static void DumpConstraintViolations(DataSet dataSet, XmlWriter Writer)
        {
            Writer.WriteStartElement("ConstraintViolations");

            var hasConstraintViolation = false;
            foreach (DataTable table in dataSet.Tables)
            {
                foreach (Constraint constraint in table.Constraints)
                {
                    var foreignKeyConstraint = constraint as ForeignKeyConstraint;
                    var uniqueKeyConstraint = constraint as UniqueConstraint;
                    if (foreignKeyConstraint != null)
                    {
                        // The check is called before the OR so every constraint is still examined
                        // after a violation has been found; with the order swapped,
                        // short-circuiting would skip the call.
                        hasConstraintViolation = DumpForeignKeyConstraintVoliations(foreignKeyConstraint, Writer)
                                                 || hasConstraintViolation;
                    }
                    else if (uniqueKeyConstraint != null)
                    {
                        hasConstraintViolation = DumpUniqueConstraintViolations(uniqueKeyConstraint, Writer)
                                                 || hasConstraintViolation;
                    }
                }

                // Skips the per-row scan for tables in which every column allows DBNull.
                if (HasNonNullableColumns(table))
                {
                    hasConstraintViolation = DumpNullConstraintViolations(table, Writer)
                                             || hasConstraintViolation;
                }

                // Skips the per-row scan for tables with no length-limited column.
                if (HasMaxLengthColumns(table))
                {
                    hasConstraintViolation = DumpMaxLengthConstraintViolations(table, Writer)
                                             || hasConstraintViolation;
                }
            }

            if (!hasConstraintViolation)
            {
                WriteNoRowsElement(Writer);
            }

            Writer.WriteEndElement();
        }

        /// <summary>
        /// For each relevant row, lists the columns that disallow DBNull but hold null, together
        /// with the primary key names and values that identify the row. A table without a primary
        /// key gives empty KeyColumns and KeyValues.
        /// </summary>
        private static bool DumpNullConstraintViolations(DataTable table, XmlWriter Writer)
        {
            var foundConstraintViolation = false;

            var tableKeyColumns = new List<DataColumn>();
            foreach (DataColumn column in table.PrimaryKey)
            {
                tableKeyColumns.Add(column);
            }

            foreach (DataRow row in table.Rows)
            {
                if (RowIsRelevant(row))
                {
                    var keyColumnNames = new StringBuilder();
                    var keyColumnValues = new StringBuilder();
                    var nullColumnNames = new StringBuilder();
                    foreach (DataColumn column in table.Columns)
                    {
                        if (tableKeyColumns.Contains(column))
                        {
                            keyColumnNames.AppendFormat("{0}, ", column.ColumnName);
                            // A DBNull key value formats as an empty string.
                            keyColumnValues.AppendFormat(CultureInfo.InvariantCulture, "{0}, ", row[column]);
                        }

                        if ((!column.AllowDBNull) && (row.IsNull(column)))
                        {
                            nullColumnNames.AppendFormat("{0}, ", column.ColumnName);
                        }
                    }

                    if (nullColumnNames.Length > 0)
                    {
                        foundConstraintViolation = true;

                        Writer.WriteStartElement("NullValueConstraintViolation");
                        Writer.WriteElementString("Name", "NullValueConstraint");
                        Writer.WriteElementString("Table", table.TableName);
                        // Each builder ends with ", ", which RemoveLastComma strips, e.g. "Id,
                        // Code, " becomes "Id, Code".
                        Writer.WriteElementString("KeyColumns", RemoveLastComma(keyColumnNames.ToString()));
                        Writer.WriteElementString("KeyValues", RemoveLastComma(keyColumnValues.ToString()));
                        Writer.WriteElementString("NullColumns", RemoveLastComma(nullColumnNames.ToString()));
                        Writer.WriteEndElement();
                    }
                }
            }

            return foundConstraintViolation;
        }

        /// <summary>
        /// Reports rows where a length-limited column holds a longer value, with primary key names
        /// and values to identify the row. The three builders are reused across rows and cleared
        /// for each, and separators are added only between entries, so no trailing comma has to be
        /// removed.
        /// </summary>
        private static bool DumpMaxLengthConstraintViolations(DataTable table, XmlWriter Writer)
        {
            var foundConstraintViolation = false;

            var tableKeyColumns = new List<DataColumn>();
            foreach (DataColumn column in table.PrimaryKey)
            {
                tableKeyColumns.Add(column);
            }

            StringBuilder tableKeyColumnNames;
            StringBuilder tableKeyColumnValues;
            StringBuilder tableLongColumnNames;
            {
                tableKeyColumnNames = new StringBuilder();
                tableKeyColumnValues = new StringBuilder();
                tableLongColumnNames = new StringBuilder();

                foreach (DataRow row in table.Rows)
                {
                    // Is the row valid?  If not, just skip it.
                    if ((row.RowState == DataRowState.Detached) || (row.RowState == DataRowState.Deleted))
                        continue;

                    tableKeyColumnNames.Clear();
                    tableKeyColumnValues.Clear();
                    tableLongColumnNames.Clear();

                    // Iterate through the columns in the table.
                    {
                        // MaxLength of -1 means no limit; the value is cast to string, so a
                        // limited column is expected to hold strings, and nulls are skipped before
                        // the cast. With MaxLength 5, "Seattle" (7 characters) adds that column.
                        foreach (DataColumn column in table.Columns)
                        {
                            // Check for key columns.
                            if (tableKeyColumns.Contains(column))
                            {
                                if (tableKeyColumnNames.Length > 0)
                                {
                                    tableKeyColumnNames.Append(", ");
                                    tableKeyColumnValues.Append(", ");
                                }

                                tableKeyColumnNames.Append(column.ColumnName);
                                tableKeyColumnValues.Append(Convert.ToString(row[column], CultureInfo.InvariantCulture));
                            }

                            // Check for maximum length violations.
                            if ((column.MaxLength >= 0)
                                && (!row.IsNull(column))
                                && ((string)row[column]).Length > column.MaxLength)
                            {
                                if (tableLongColumnNames.Length > 0)
                                {
                                    tableLongColumnNames.Append(", ");
                                }

                                tableLongColumnNames.Append(column.ColumnName);
                            }
                        }
                    }

                    // If any of the columns were the over-sized columns then report out back.
                    if (tableLongColumnNames.Length > 0)
                    {
                        foundConstraintViolation = true;

                        Writer.WriteStartElement("MaxLengthConstraintViolation");
                        Writer.WriteElementString("Table", table.TableName);
                        Writer.WriteElementString("KeyColumns", tableKeyColumnNames.ToString());
                        Writer.WriteElementString("KeyValues", tableKeyColumnValues.ToString());
                        Writer.WriteElementString("LongColumns", tableLongColumnNames.ToString());
                        Writer.WriteEndElement();
                    }
                }
            }

            return foundConstraintViolation;
        }

        /// <summary>
        /// Strips the last two characters (the ", " separator); null or empty gives an empty
        /// string, and strings of two characters or fewer are returned unchanged.
        /// </summary>
        private static string RemoveLastComma(string p)
        {
            if (String.IsNullOrEmpty(p))
                return String.Empty;

            if (p.Length > 2)
                return p.Substring(0, p.Length - 2);

            return p;
        }

        private static bool HasNonNullableColumns(DataTable table)
        {
            foreach (DataColumn column in table.Columns)
            {
                if (!column.AllowDBNull)
                {
                    return true;
                }
            }

            return false;
        }

        private static bool HasMaxLengthColumns(DataTable table)
        {
            foreach (DataColumn column in table.Columns)
            {
                // -1 is the DataColumn default and means no length limit.
                if (column.MaxLength > -1)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Merge brings the table's schema and rows into a new invariant-culture DataSet, so the
        /// DataSet overload can report it without adding the table itself to a DataSet.
        /// </summary>
        private static void DumpTableRowCount(DataTable table, XmlWriter Writer)
        {
            var dataSet = new DataSet {Locale = CultureInfo.InvariantCulture};

            dataSet.Merge(table);
            DumpTableRowCount(dataSet, Writer);
        }

        private static void DumpTableRowCount(DataSet dataSet, XmlWriter Writer)
        {
            Writer.WriteStartElement("TableRowCounts");

            if (dataSet.Tables.Count == 0)
                WriteNoRowsElement(Writer);

            foreach (DataTable table in dataSet.Tables)
            {
                Writer.WriteStartElement("TableRowCount");
                Writer.WriteElementString("TableName", table.TableName);
                // Rows.Count includes rows marked deleted that are still in the collection.
                Writer.WriteElementString("Rows", table.Rows.Count.ToString(CultureInfo.InvariantCulture));
                Writer.WriteEndElement();
            }

            Writer.WriteEndElement();
        }

        /// <summary>
        /// Lists each relation's name (null written as "(null)"), its parent and child tables, and
        /// their columns separated by single spaces, or the placeholder if the DataSet has no
        /// relations.
        /// </summary>
        private static void DumpRelations(DataSet dataSet, XmlWriter Writer)
        {
            Writer.WriteStartElement("Relations");

            if (dataSet.Relations.Count == 0)
                WriteNoRowsElement(Writer);

            foreach (DataRelation relation in dataSet.Relations)
            {
                Writer.WriteStartElement("Relation");

                var relationNameElementValue = relation.RelationName ?? "(null)";
                Writer.WriteElementString("Name", relationNameElementValue);

                Writer.WriteElementString("ParentTable", relation.ParentTable.TableName);
                var parentColumnNames = new StringBuilder();
                {
                    foreach (DataColumn column in relation.ParentColumns)
                    {
                        if (parentColumnNames.Length > 0)
                        {
                            parentColumnNames.Append(" ");
                        }

                        parentColumnNames.Append(column.ColumnName);
                    }
                }

                Writer.WriteElementString("ParentColumns", parentColumnNames.ToString());

                Writer.WriteElementString("ChildTable", relation.ChildTable.TableName);
                var childColumnNames = new StringBuilder();
                {
                    foreach (DataColumn column in relation.ChildColumns)
                    {
                        if (childColumnNames.Length > 0)
                        {
                            childColumnNames.Append(" ");
                        }

                        childColumnNames.Append(column.ColumnName);
                    }
                }

                Writer.WriteElementString("ChildColumns", childColumnNames.ToString());

                Writer.WriteEndElement();
            }

            Writer.WriteEndElement();
        }
    }
}
