using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using System.Data;
using System.Globalization;

using System.Text;
using System.Diagnostics.CodeAnalysis;


namespace TelveTro.Common.DataService
{
    /// <summary>
    /// A set of methods used to work with table records and dataset types common to DAL functionality
    /// </summary>
    public class DalUtilityMethods
    {
        /// <summary>
        /// Locates the row(s) matching a key in a table and snapshots them (and their child rows) into the snapshot dataset.
		/// NOTE: This is an inefficient way of performing this operation... but it was only developed this way based on the dataset treating all constraits as if they are violated... and
        /// it was stated that this is the required approach (with no time to research for a better method)
        /// </summary>
        /// <param name="dsSnapshot">Returns the dataset that contains a snapshot of the first recordset (and the parent/child relationships).</param>
        /// <param name="dsInput">Dataset to snapshot</param>
        /// <param name="tableName">Table name of the table to locate the row in</param>
        /// <param name="keyFieldName">Key to locate the row</param>
        /// <param name="key">Key value</param>
        public static void CreateSnapshotDSForRow(ref DataSet dsSnapshot, DataSet dsInput, string tableName, string keyFieldName, object key)
        {
            if (dsInput == null)
            {
                throw new ArgumentException("dsInput must not be null.");
            }
            if (string.IsNullOrEmpty(tableName))
            {
                throw new ArgumentException("tableName must not be null or empty.");
            }
            if (string.IsNullOrEmpty(keyFieldName))
            {
                throw new ArgumentException("keyFieldName must not be null or empty.");
            }

            if (key == null)
            {
                throw new ArgumentException("key must not be null.");
            }

            if (!dsInput.Tables.Contains(tableName))
            {
                throw new ArgumentException("The passed in dataset must contain table: " + tableName);
            }

            if (!dsInput.Tables[tableName].Columns.Contains(keyFieldName))
            {
                throw new ArgumentException("The table " + tableName + "must contain the '" + keyFieldName + "'.");
            }

            // see if the snapshot dataset exists yet (meaning this is our first time through here)
            if (dsSnapshot == null)
            {
                // it doesn't so, we need to create the entire dataset and structure to it (don't allow any constraints yet though)
                dsSnapshot = dsInput.Clone();
                // The clone has the input's schema but no rows. Constraints stay off because rows
                // are imported child first, before their parents exist in the snapshot.
                dsSnapshot.EnforceConstraints = false;
            }

            DataTable dtInput = dsInput.Tables[tableName];

            // The custom formatter turns the "@" format into a column name and formats the key as
            // a literal, so the filter becomes something like "Id = 5".
            string expression = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", keyFieldName, key);

            DataRow[] inputRows = dtInput.Select(expression);

            // see if we have found the row... if not return (shouldn't ever happen)
            if (inputRows == null || inputRows.Length == 0)
            {
                return;
            }

            // loop through and see if we have any children that we need to snapshot into the main set...
            foreach (DataRelation dr in dtInput.ChildRelations)
            {
                foreach (DataRow inputRow in inputRows)
                {
                    DataRow[] childRows = inputRow.GetChildRows(dr.RelationName);
                    foreach (DataRow childRow in childRows)
                    {
                        CreateSnapshotDSForRow(ref dsSnapshot, dsInput, dr.ChildTable.TableName, dr.ChildColumns[0].ColumnName, childRow[dr.ChildColumns[0].ColumnName]);
                    }
                }
            }

            // we need to rip through the newly returned record(s) and see if we already have the table record or not...
            // if not add it...no error condition...for us to process...if so...leave it as is...
            DataTable dtSnapshot = dsSnapshot.Tables[tableName];
            // The first unique constraint found, usually the primary key, decides duplicate
            // detection. With none, Rows.Contains works only if the table has a primary key and
            // throws otherwise.
            DataColumn[] primaryKeys = null;
            foreach (Constraint constraint in dtSnapshot.Constraints)
            {
                UniqueConstraint uc = constraint as UniqueConstraint;
                if (uc != null)
                {
                    primaryKeys = uc.Columns;
                    break;
                }
            }

            foreach (DataRow row in inputRows)
            {
                bool add = false;  // determines if we select the record or not...
                if (primaryKeys == null)
                {
                    if (!dtSnapshot.Rows.Contains(row[keyFieldName]))
                    {
                        add = true;
                    }
                }
                else
                {
                    int count = 0;
                    var pkValues = new object[primaryKeys.Length];
                    foreach (var dc in primaryKeys)
                    {
                        pkValues[count++] = row[dc.ColumnName];
                    }
                    // A row whose key values are already in the snapshot is skipped, so calling
                    // this method again for the same key adds nothing twice.
                    if (!dtSnapshot.Rows.Contains(pkValues))
                    {
                        add = true;
                    }
                }

                // if we didn't find the record...add it...
                if (add)
                {
                    // ImportRow copies the row's values and its row state into the snapshot table.
                    dtSnapshot.ImportRow(row);
                }
            }
        }

        /// <summary>
        /// Checks all tables and relations of a dataset for constraint violations.
        /// </summary>
        /// <param name="ds">DataSet to check</param>
        /// <returns>A string listing out all the constraint violations (or "Everything looks good!" if there are none)</returns>
        public static string DetermineIfConstraintsAreViolated(DataSet ds)
        {
            // Table checks come first, then relation checks, all appended to one report with one
            // line per violation.
            StringBuilder results = new StringBuilder();

            // loop through and grab all the errors in regards to constraits for the tables
            foreach (DataTable dt in ds.Tables)
            {
                DetermineIfConstraintsAreViolated(dt, results);
            }

            // loop through and see if the table relationships are valid
            foreach (DataRelation dr in ds.Relations)
            {
                DetermineIfConstraintsAreViolated(dr, results);
            }

            if (results.Length == 0)
            {
                // A fixed message rather than an empty string stands for no violations, so callers
                // comparing the result must use this exact text.
                return "Everything looks good!";
            }

            return results.ToString();
        }

        public static string GetKeyFieldName(DataSet ds)
        {
            DataColumn[] dcs = GetKeyFieldColumns(ds);
            if (dcs != null && dcs.Length > 0)
            {
                if (dcs[0] != null)
                {
                    return dcs[0].ColumnName;
                }
            }
            
            return "";
        }

        /// <summary>
        /// Method removes all records and reloads the dataset from the server
        /// </summary>
        /// <param name="icds">The data service for the Dataset</param>
        /// <param name="ds">The dataset to reload</param>
        public static void LoadDataSet(ICommonDataService icds, DataSet ds)
        {
            ds.Clear();
            LoadClientData(icds, ds, null);
        }

        /// <summary>
        /// Method removes all records and reloads the dataset from the server with a passed key restriction
        /// </summary>
        /// <param name="icds">The data service for the Dataset</param>
        /// <param name="ds">The dataset to reload</param>
        /// <param name="restriction">The key restriction for the main table</param>
        public static void LoadDataSet(ICommonDataService icds, DataSet ds, Expression restriction)
        {
            ds.Clear();
            LoadClientData(icds, ds, restriction);
        }

        /// <summary>
        /// Adds a record to the primary table of a dataset... recursing down the tree until all parent
        /// tables are added first... 
        /// </summary>
        /// <param name="icds">The common data service for the dataset (used for dataset service that returns 'real' data)</param>
        /// <param name="ds">The dataset to insert the new record</param>
        /// <returns>The added data row</returns>
        public static DataRow AddDefaultPrimaryTableRecord(ICommonDataService icds, DataSet ds)
        {
            return AddDefaultPrimaryTableRecord(icds, ds, null);
        }

        public static DataRow AddDefaultPrimaryTableRecord(ICommonDataService icds, DataSet ds, string primaryTableName)
        {
            return AddDefaultPrimaryTableRecord(icds, ds, primaryTableName, true);
        }

        /// <summary>
        /// Adds a record to the primary table of a dataset... recursing down the tree until all parent
        /// tables are added first... 
        /// </summary>
        /// <param name="icds">The common data service for the dataset (used for dataset service that returns 'real' data)</param>
        /// <param name="ds">The dataset to insert the new record</param>
        /// <param name="primaryTableName">The primary table name (the first table is used if empty)</param>
        /// <param name="clearDataSetFirst">where to clear the dataset first</param>
        /// <returns>The added data row</returns>
        public static DataRow AddDefaultPrimaryTableRecord(ICommonDataService icds, DataSet ds, string primaryTableName, bool clearDataSetFirst)
        {
            // holds list of all tables we have already add the record
            var keyValues = new Dictionary<string, object>();
            var knownParents = new StringCollection();
            return AddDefaultPrimaryTableRecord(icds, ds, primaryTableName, clearDataSetFirst, keyValues, knownParents);
        }

        public static DataRow AddDefaultPrimaryTableRecord(ICommonDataService icds, DataSet ds, string primaryTableName, bool clearDataSetFirst, Dictionary<string, object> keyFieldValues, StringCollection knownParents)
        {
            try
            {
                // clear the dataset
                if (clearDataSetFirst)
                {
                    ds.Clear();
                }

                if (String.IsNullOrEmpty(primaryTableName))
                {
                    primaryTableName = ds.Tables[0].TableName;
                }
                // Constraints are switched off while rows are added table by table, because a
                // child row or a partial key can break a relation or a unique constraint until all
                // related rows exist.
                ds.EnforceConstraints = false;
                DataRow ret = GenerateParentRows(icds, ds.Tables[primaryTableName], keyFieldValues, knownParents);

                foreach (DataTable dt in ds.Tables)
                {
                    if (!knownParents.Contains(dt.TableName))
                    {
                        // Tables that are not ancestors of the primary table get a default row
                        // only when they are one-to-one children whose parents already hold a row.
                        DefaultNewRowInChild(null, dt, keyFieldValues);
                    }
                }

                // Turning constraints back on checks every table at once. A failure throws and is
                // caught below, which returns null and leaves EnforceConstraints false on this
                // path.
                ds.EnforceConstraints = true;
                return ret;
            }
            catch (Exception )
            {
                return null;
            }
        }

        public static DataRow AddDefaultPrimaryTableRecord(ICommonDataService icds, DataSet ds, bool clearDataSetFirst, List<string> tablesToUseInAddOperation)
        {
            DataRow ret = null;

            try
            {
                // clear the dataset
                if (clearDataSetFirst)
                {
                    ds.Clear();
                }

                ds.EnforceConstraints = false;

                // holds list of all tables we have already add the record
                var keyValues = new Dictionary<string, object>();

                // add a new row to each table..
                foreach (string tableName in tablesToUseInAddOperation)
                {
                    DataRow tmp = AddNewRowToTable(icds, ds.Tables[tableName], keyValues, false);
                    // The first table in the list supplies the returned row, and later tables only
                    // receive rows. Key values generated for earlier tables are shared through
                    // keyValues.
                    ret = ret ?? tmp;
                }

                return ret;
            }
            catch (Exception )
            {
                return null;
            }
            finally
            {
                if (ds != null)
                {
                    // The finally block runs on both success and failure, so constraints are
                    // always checked again afterwards, and that check can itself throw out of this
                    // method.
                    ds.EnforceConstraints = true;
                }
            }
        }


        /// <summary>
        /// Adds a record to a table... and assigns the primary key values of each parent row passed in
        /// </summary>
        /// <param name="icds"></param>
        /// <param name="primaryTableName"></param>
        /// <param name="parentRows"></param>
        /// <returns></returns>
        public static DataRow AddDefaultPrimaryTableRecord(ICommonDataService icds, string primaryTableName, params DataRow[] parentRows)
        {
            if (string.IsNullOrEmpty(primaryTableName))
            {
                return null;
            }

            var primaryTableNames = new List<string>();
            primaryTableNames.Add(primaryTableName);
            return AddDefaultPrimaryTableRecord(icds, primaryTableNames, parentRows);
        }

        public static DataRow AddDefaultPrimaryTableRecord(ICommonDataService icds, List<string> primaryTableNames, params DataRow[] parentRows)
        {
            // With no parent rows there is no dataset to add to, so null is returned.
            if (parentRows == null || parentRows.Length == 0)
            {
                return null;
            }

            // holds list of all tables we have already add the record
            var keyValues = new Dictionary<string, object>();
            DataSet ds = null;
            foreach (DataRow parentRow in parentRows)
            {
                if (parentRow == null)
                {
                    return null;
                }

                if (ds == null)
                {
                    ds = parentRow.Table.DataSet;
                }
                // Every parent's primary key is copied by column name. If two parents share a
                // column name, the later parent's value wins.
                foreach (DataColumn dc in parentRow.Table.PrimaryKey)
                {
                    keyValues[dc.ColumnName] = parentRow[dc];
                }
            }

            if (ds == null)
            {
                return null;
            }

            try
            {
                ds.EnforceConstraints = false;

                DataRow ret = null;

                // add a new row to each table..
                foreach (string tableName in primaryTableNames)
                {
                    DataRow tmp = AddNewRowToTable(icds, ds.Tables[tableName], keyValues, false);
                    ret = ret ?? tmp;
                }

                return ret;

            }
            catch (Exception )
            {
                return null;
            }
            finally
            {
                // If re-enabling constraints fails, the exception escapes from finally and
                // replaces the returned row.
                ds.EnforceConstraints = true;
            }
        }

        /// <summary>
        /// Gets the first key for a table... or null if there are no rows in the table (or the table doesn't exist)
        /// </summary>
        /// <param name="ds">The dataset that contains the table</param>
        /// <returns></returns>
        public static object GetFirstRowsCurrentKey(DataSet ds, string primaryKeyFieldName)
        {
            if (ds.Tables.Count == 0)
            {
                return null;
            }
            return GetFirstRowsCurrentKey(ds, primaryKeyFieldName, ds.Tables[0].TableName);
        }

        /// <summary>
        /// Gets the first key for a table... or null if there are no rows in the table (or the table doesn't exist)
        /// </summary>
        /// <param name="ds">The dataset that contains the table</param>
        /// <param name="primaryTableName">The table name to locate first row in</param>
        /// <returns></returns>
        public static object GetFirstRowsCurrentKey(DataSet ds, string primaryKeyFieldName, string primaryTableName)
        {
            if (!ds.Tables.Contains(primaryTableName))
            {
                return null;
            }

            DataTable dt = ds.Tables[primaryTableName];
            if (dt.Rows.Count > 0)
            {
                // This throws if primaryKeyFieldName is not a column of the table, even though a
                // missing table gives null.
                return dt.Rows[0][primaryKeyFieldName];
            }

            return null;
        }

        /// <summary>
        /// Method determines if the row version is different from the curent row version.
        /// </summary>
        /// <param name="rowVersion">Row version to check</param>
        /// <param name="row">The row version base</param>
        /// <returns>Returns true if the row version is different from the row version base.</returns>
        public static bool IsRowVersionDifferent(DataRowVersion rowVersion, DataRow row)
        {
            foreach (DataColumn dc in row.Table.Columns)
            {
                // For an Added row there is no Original version, so asking for it throws. A
                // Detached row has no Current version.
                object vo = row[dc, rowVersion];
                object co = row[dc];
                // The object Equals overload compares values, so boxed numbers of the same type
                // and value count as equal.
                if (!(Equals(vo, co)))
                {
                    return true;
                }
            }
            return false;
        }

        #region private methods

        private static void DetermineIfConstraintsAreViolated(DataTable dt, StringBuilder results)
        {
            foreach (Constraint c in dt.Constraints)
            {
                DetermineIfConstraintsAreViolated(dt, c, results);
            }
            foreach (DataColumn dc in dt.Columns)
            {
                if (!dc.AllowDBNull)
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // One line is added per offending row, so a column with many null rows
                        // gives many repeated lines.
                        if (dr[dc] == null || dr[dc] == DBNull.Value)
                        {
                            results.AppendLine(StringFormatter.Format("NULL VALUE IN COLUMN CONSTRAINT VIOLATION: Tale: '{0}', Column: '{1}'",
                                                            dt.TableName, dc.ColumnName));
                        }
                    }
                }
            }
        }

        private static void DetermineIfConstraintsAreViolated(DataTable dt, Constraint c, StringBuilder results)
        {
            UniqueConstraint uc = c as UniqueConstraint;
            if (uc == null)
            {
                return;
            }

            // else store in a dictionary that we can lookup
            var ht = new Dictionary<string, bool>();
            foreach (DataRow dr in dt.Rows)
            {
                var ids = new StringBuilder();
                foreach (DataColumn dcUnique in uc.Columns)
                {
                    // Key values are joined as "Col:value," text in the invariant culture, so a
                    // composite key such as (1, 2) becomes "A:1,B:2,". Values that format to the
                    // same text count as duplicates.
                    ids.AppendFormat(CultureInfo.InvariantCulture, "{0}:{1},", dcUnique.ColumnName, dr[dcUnique.ColumnName]);
                }
                string key = ids.ToString();
                // The first occurrence is recorded and every later row with the same text is
                // reported.
                if (!ht.ContainsKey(key))
                {
                    ht[key] = false;
                }
                else
                {
                    results.AppendLine(String.Format(CultureInfo.InvariantCulture, "UNIQUE CONSTRAINT VIOLATION: Value: '{0}' is already in table: '{1}'", key,
                                       dt.TableName));
                }
            }
        }
        private static void DetermineIfConstraintsAreViolated(DataRelation dr, StringBuilder results)
        {
            // loop through child table for rows and make sure the parent rows exist...
            foreach (DataRow childRow in dr.ChildTable.Rows)
            {
                var select = new StringBuilder();
                bool nullValues = true;
                int dcCounter = 0;
                foreach (DataColumn dc in dr.ChildColumns)
                {
                    // A row is skipped only when every relation column is null. A partly null key
                    // is still looked up.
                    if (childRow[dc.ColumnName] != null && childRow[dc.ColumnName] != DBNull.Value)
                    {
                        nullValues = false;
                    }

                    select.AppendFormat("{0} = {1} AND ", dr.ParentColumns[dcCounter++], DataSetExpressionFormatter.FormatItem(childRow[dc.ColumnName]));
                }
                if (nullValues)
                {
                    continue;
                }

                string sel = select.ToString();
                // The trailing " AND " is five characters and is cut off. The relation always has
                // at least one column, so the string is long enough.
                sel = sel.Substring(0, sel.Length - 5);
                DataRow[] rows = dr.ParentTable.Select(sel);
                if (rows == null || rows.Length == 0)
                {
                    results.AppendLine(StringFormatter.Format("RELATIONSHIP : Select: '{0}' is missing in table: '{1}'. {2}",
                        sel, dr.ParentTable.TableName, GenerateRelationString(dr)));
                }
            }

            // loop through parent table for rows and make sure the child rows exist...
            foreach (DataRow parentRow in dr.ParentTable.Rows)
            {
                var select = new StringBuilder();
                bool nullValues = true;
                int dcCounter = 0;
                foreach (DataColumn dc in dr.ParentColumns)
                {
                    if (parentRow[dc.ColumnName] != null && parentRow[dc.ColumnName] != DBNull.Value)
                    {
                        nullValues = false;
                    }
                    select.AppendFormat("{0} = {1} AND ", dr.ChildColumns[dcCounter++], DataSetExpressionFormatter.FormatItem(parentRow[dc.ColumnName]));
                }
                if (nullValues)
                {
                    continue;
                }

                string sel = select.ToString();
                sel = sel.Substring(0, sel.Length - 5);
                DataRow[] rows = dr.ChildTable.Select(sel);
                if (rows == null || rows.Length == 0)
                {
                    results.AppendLine(StringFormatter.Format("RELATIONSHIP : Select: '{0}' is missing in table: '{1}'. {2}",
                        sel, dr.ChildTable.TableName, GenerateRelationString(dr)));
                }
            }
        }

        private static string GenerateRelationString(DataRelation dr)
        {
            return StringFormatter.Format("Relation name: '{0}', Child Table: '{1}', Columns: '{2}', Parent Table: '{3}', Columns: '{4}'.",
                                       dr.RelationName, dr.ChildTable.TableName, GenerateColumnNamesString(dr.ChildColumns), dr.ParentTable.TableName,
                                       GenerateColumnNamesString(dr.ParentColumns));
        }

        private static string GenerateColumnNamesString(IEnumerable<DataColumn> dcs)
        {
            var sb = new StringBuilder();
            foreach (DataColumn dc in dcs)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, "{0}, ", dc.ColumnName);
            }
            string ret = sb.ToString();
            // Removes the final ", ". An empty column list would give a negative length and throw.
            return ret.Substring(0, ret.Length - 2);
        }

        private static void LoadClientData(ICommonDataService icds, DataSet ds, Expression restriction)
        {
            // Tables are merged one at a time in any order, so constraints stay off until every
            // table is loaded. The final re-enable throws if the merged data breaks a relation.
            ds.EnforceConstraints = false;

            foreach (DataTable dt in ds.Tables)
            {
                var columnNames = new string[dt.Columns.Count];
                int cnCnt = 0;
                foreach (DataColumn dc in dt.Columns)
                {
                    columnNames[cnCnt++] = dc.ColumnName;
                }
                // Without a data service the loop only collects column names and nothing is
                // loaded, so the dataset is left cleared.
                if (icds != null)
                {
                    string tableName = dt.TableName;
                    Expression queryExpression;

                    var tableReference = new TableReference(tableName);
                    // Only the columns present in the local schema are requested, so the merge
                    // brings in no columns the dataset lacks.
                    Expression expression = tableReference.DropAllBut(FieldReference.ToArray(columnNames));
                    if ((object) restriction != null)
                    {
                        // The same restriction is applied to every table, so it must refer to
                        // fields that each table can filter on.
                        queryExpression = expression.Restrict(restriction);
                    }
                    else
                    {
                        queryExpression = expression;
                    }

                    ds.Merge(icds.QueryTable(tableName, queryExpression, null));
                }
            }
            ds.EnforceConstraints = true;
        }

        public enum DataSetActions
        {
            DeleteAllRows = 0,
            BeginEdit = 1,
            EndEdit = 2,
            CancelEdit = 3
        }

        /// <summary>
        /// Method that performs a dataset operation (used when we need to update all child entities' edit level)
        /// </summary>
        /// <param name="icds">The common data service that represents the dataset</param>
        /// <param name="ds">The dataset</param>
        /// <param name="action">The action to perform</param>
        /// <returns>True if it succeeds, false if it fails</returns>
        public static bool PerformDataSetAction(ICommonDataService icds, DataSet ds, DataSetActions action, bool forceUnchangedRowsToBeModified)
        {
            try
            {
                // loop through and perform the action on all rows of tables that persist changes...
                foreach (DataTable dt in ds.Tables)
                {
                    IEntity entity;
                    // Tables are acted on unless the service names an entity whose PersistChanges
                    // is false. Without a service, or with an unknown table, every table is
                    // included.
                    if (icds == null || !icds.TryGetEntity(dt.TableName, out entity) || entity == null || entity.PersistChanges)
                    {
                        // Select() returns a copy of the rows, so deleting rows while looping does
                        // not change the collection being iterated.
                        foreach (DataRow dr in dt.Select())
                        {
                            if (action == DataSetActions.DeleteAllRows)
                            {
                                dr.Delete();
                            }
                            else if (action == DataSetActions.BeginEdit)
                            {
                                dr.BeginEdit();
                            }
                            else if (action == DataSetActions.EndEdit)
                            {
                                // if we are in unchanged mode in that it will not get updated in the batch updates from the dataset... we need to just make another change
                                // so, we are in sync... with design studio etc...
                                if (forceUnchangedRowsToBeModified || dr.RowState != DataRowState.Unchanged)
                                {
                                    dr.EndEdit();
                                }
                            }
                            else if (action == DataSetActions.CancelEdit)
                            {
                                dr.CancelEdit();
                            }
                        }
                    }
                }
            }
            catch (Exception )
            {
                return false;
            }
            return true;
        }

        public static bool PerformDataSetAction(ICommonDataService icds, DataRow dr, DataSetActions action, bool forceUnchangedRowsToBeModified)
        {
            try
            {
                // loop through and perform the action on the child rows of tables that persist changes...
                foreach (DataRelation dRe in dr.Table.ChildRelations)
                {
                    IEntity entity;
                    if (icds == null || !icds.TryGetEntity(dRe.ChildTable.TableName, out entity) || entity == null || entity.PersistChanges)
                    {
                        // Children are handled depth first before the row itself, so a delete
                        // removes descendants before their parent. Other actions are applied
                        // to the children and then to the row.
                        foreach (DataRow childRow in dr.GetChildRows(dRe))
                        {
                            // The recursive result is ignored, because the child call catches its
                            // own failures and returns false. A failing child therefore does not
                            // stop its siblings or the parent's delete.
                            PerformDataSetAction(icds, childRow, action, forceUnchangedRowsToBeModified);
                        }
                    }
                }
                if (action == DataSetActions.DeleteAllRows)
                {
                    dr.Delete();
                }
                else if (action == DataSetActions.BeginEdit)
                {
                    dr.BeginEdit();
                }
                else if (action == DataSetActions.EndEdit)
                {
                    if (forceUnchangedRowsToBeModified || dr.RowState != DataRowState.Unchanged)
                    {
                        dr.EndEdit();
                    }
                }
                else if (action == DataSetActions.CancelEdit)
                {
                    dr.CancelEdit();
                }
            }
            catch (Exception )
            {
                return false;
            }
            return true;
        }

        private static DataColumn[] GetKeyFieldColumns(DataSet ds)
        {
            if (ds == null || ds.Tables.Count == 0)
            {
                return null;
            }

            // The first table's primary key is used. An empty array, meaning no key is set, makes
            // GetKeyFieldName return an empty string.
            return ds.Tables[0].PrimaryKey;
        }

        private static object DetermineNewDefaultValue(ICommonDataService icds, DataRow dr, DataColumn dc)
        {
            // An auto-increment column already holds the value the table generated in NewRow, so
            // that value is kept.
            if (dc.AutoIncrement)
            {
                return dr[dc];
            }
            if (dc.DataType == typeof(Guid))
            {
                return Guid.NewGuid();
            }

            // Any other type goes to the data service, or falls back to the constant 1 when no
            // identifier can be allocated.
            return DetermineNewKeyValue(icds, dc);
        }

        private static bool _generatedParentRows;

        /// <summary>
        /// Ancestors are added before this table, depth first, so that keyFieldValues already holds
        /// every parent key when this row is built. knownParents stops a table that is reached by
        /// two relation paths from getting a second row.
        /// </summary>
        private static DataRow GenerateParentRows(ICommonDataService icds, DataTable tbl, IDictionary<string, object> keyFieldValues, StringCollection knownParents)
        {
            foreach (DataRelation dr in tbl.ParentRelations)
            {
                GenerateParentRows(icds, dr.ParentTable, keyFieldValues, knownParents);
                // This static flag is shared by every call and every thread and is never reset, so
                // after the first parent relation it stays true.
                if (!_generatedParentRows)
                {
                    _generatedParentRows = true;
                }
            }
            // A table that was reached earlier gives null here, so a caller may get null even
            // though a row exists for that table.
            if (knownParents.Contains(tbl.TableName))
            {
                return null;
            }
            knownParents.Add(tbl.TableName);
            return AddNewRowToTable(icds, tbl, keyFieldValues, true);
        }

        private static void DefaultNewRowInChild(ICommonDataService icds, DataTable tbl, IDictionary<string, object> keyFieldValues)
        {
            if (IsOneToOne(tbl) && parentRecordExists(tbl))
            {
                AddNewRowToTable(icds, tbl, keyFieldValues, true);
            }
        }

        /// <summary>
        /// This returns false as soon as any parent table is empty, so a child row is added only
        /// when every parent already has at least one row.
        /// </summary>
        private static bool parentRecordExists(DataTable tbl)
        {
            foreach (DataRelation dr in tbl.ParentRelations)
            {
                if (dr.ParentTable.Rows.Count == 0)
                {
                    return false;
                }
            }
            return tbl.ParentRelations.Count > 0;
        }

        /// <summary>
        /// The loop returns true when the table has no parent relations. parentRecordExists returns
        /// false in that case, so the pair together limits child defaults to tables that do have
        /// parents.
        /// </summary>
        private static bool IsOneToOne(DataTable tbl)
        {
            // loop through the parent columns and see if ALL the columns reference ALL the primary keys  in the parent... if so
            // it is a one to one...
            foreach (DataRelation dr in tbl.ParentRelations)
            {
                // A table is one-to-one with a parent only if the relation's child columns are
                // exactly its primary key columns, with equal count and every column found in the
                // key.
                if (dr.ChildColumns.Length != tbl.PrimaryKey.Length)
                {
                    return false;
                }

                foreach (DataColumn dcChild in dr.ChildColumns)
                {
                    bool foundMatch = false;
                    foreach (DataColumn dc in tbl.PrimaryKey)
                    {
                        if (dcChild == dc)
                        {
                            foundMatch = true;
                        }
                    }
                    if (!foundMatch)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private static DataRow AddNewRowToTable(ICommonDataService icds, DataTable tbl, IDictionary<string, object> keyFieldValues, bool lookForExistingRow)
        {
            // see if the key field exists already... if so don't add...
            if (lookForExistingRow)
            {
                var sb = new StringBuilder();
                foreach (DataColumn dc in tbl.Columns)
                {
                    if (keyFieldValues.ContainsKey(dc.ColumnName))
                    {
                        string s;
                        if (sb.Length > 0)
                        {
                            s = " AND ";
                        }
                        else
                        {
                            s = string.Empty;
                        }

                        object value = keyFieldValues[dc.ColumnName];
                        if (value != null)
                        {
                            sb.AppendFormat("{0}{1} = {2}", s, dc.ColumnName, DataSetExpressionFormatter.FormatItem(value));
                        }
                        else
                        {
                            sb.AppendFormat("{0}{1} IS NULL", s, dc.ColumnName);
                        }
                    }
                }

                string selection = sb.ToString();
                DataRow[] dr = tbl.Select(selection);
                if (selection.Length > 0 && dr != null && dr.Length > 0)
                {
                    return dr[0];
                }
            }

            DataRow newRow = tbl.NewRow();

            // set the key field values and default all other columns
            foreach (DataColumn dc in tbl.Columns)
            {
                // A column whose name is already in keyFieldValues takes the shared value, which
                // is how a parent's key flows into same-named child columns.
                if (keyFieldValues.ContainsKey(dc.ColumnName))
                {
                    if (dc.AutoIncrement)
                    {
                        // For an auto-increment column with no value yet, the number the table
                        // just generated is recorded so later tables reuse it as their foreign key
                        // value.
                        if (keyFieldValues[dc.ColumnName] == null || keyFieldValues[dc.ColumnName] == DBNull.Value)
                        {
                            keyFieldValues[dc.ColumnName] = newRow[dc.ColumnName];
                        }
                    }
                    newRow[dc.ColumnName] = keyFieldValues[dc.ColumnName];
                }
                else if (icds != null && IsPrimaryKeyForTable(tbl, dc))
                {
                    // Add throws if the column name is already present, but that branch is only
                    // reached when it is absent, so each key column name is generated once per
                    // operation.
                    keyFieldValues.Add(dc.ColumnName, DetermineNewDefaultValue(icds, newRow, dc));
                    newRow[dc.ColumnName] = keyFieldValues[dc.ColumnName];
                }
                else
                {
                    DefaultFieldValue(dc, newRow);
                }
            }
            tbl.Rows.Add(newRow);
            return newRow;
        }

        private static bool IsPrimaryKeyForTable(DataTable tbl, DataColumn dc)
        {
            foreach (DataColumn dctbl in tbl.PrimaryKey)
            {
                if (dctbl == dc)
                {
                    return true;
                }
            }
            return false;
        }


        public static void DefaultRowValues(DataRow dr)
        {
            // Any failure stops the defaulting partway without telling the caller.
            try
            {
                foreach (DataColumn dc in dr.Table.Columns)
                {
                    DefaultFieldValue(dc, dr);
                }
            }
            catch (Exception )
            {
            }
        }
        public static void DefaultFieldValue(DataColumn dc, DataRow dr)
        {
            // Only DBNull cells are filled, so values already set, including generated keys, are
            // kept.
            if (dr[dc.ColumnName] == DBNull.Value)
            {
                // Strings always become empty, even where null is allowed. Other types are filled
                // only when the column forbids null.
                if (dc.DataType == typeof(string))
                {
                    dr[dc.ColumnName] = "";
                }
                else if (!dc.AllowDBNull)
                {
                    if (dc.DataType == typeof(DateTime))
                    {
                        dr[dc.ColumnName] = DateTime.Now.Date;
                    }
                    else if (dc.DataType == typeof(Guid))
                    {
                        dr[dc.ColumnName] = Guid.NewGuid();
                    }
                    else
                    {
                        // Assigning a boxed int 0 depends on ADO.NET converting it to the column
                        // type. A type with no conversion from int throws, which DefaultRowValues
                        // swallows, leaving later columns unset.
                        dr[dc.ColumnName] = 0;
                    }
                }
            }
        }

        private static object DetermineNewKeyValue(ICommonDataService icds, DataColumn dc)
        {
            string tableName = dc.Table.TableName;
            IEntity entity;
            if (icds != null && !string.IsNullOrEmpty(tableName) && icds.TryGetEntity(tableName, out entity))
            {
                if (SupportAllocateUniqueIdentifier(entity))
                {
                    return icds.AllocateUniqueIdentifier(entity);
                }
            }
            // The fallback 1 is the same for every call, so two new rows in one table can collide
            // unless the service allocates identifiers.
            return 1;
        }

        /// <summary>
        /// Method that determines whether the data service can allocate unique identifiers for the entity
        /// </summary>
        /// <param name="entity">The entity of the object</param>
        /// <returns>True if it supports the AllocateUniqueIdentifier method</returns>
        public static bool SupportAllocateUniqueIdentifier(IEntity entity)
        {
            if (entity != null)
            {
                // Allocation is used only when the entity does not override auto-numbering and its
                // key is named after the table plus "_key", compared without case, e.g. table
                // "Order" with key "ORDER_KEY".
                if (entity.PrimaryKeyAutoNumberOverride == false && entity.PrimaryKeyName.Equals(entity.TableName + "_key", StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            return false;
        }
        #endregion private methods
    }
}
