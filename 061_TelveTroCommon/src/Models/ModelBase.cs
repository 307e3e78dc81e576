using System;
using System.ComponentModel;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.Common.Models
{
    /// <summary>
    /// Adds a data service for loading related rows, and an idempotent dispose, on top of the row
    /// wrapper.
    /// </summary>
    public class ModelBase : DataRowWrapper, IDisposable
    {
        private ICommonDataService _dataService;
        private bool _disposed;

        public ModelBase()
        {
        }

        public ModelBase(ICommonDataService dataService)
        {
            DataService = dataService;
        }

        /// <summary>
        /// Allows the model to fetch additional data if required, and also
        /// allows the model to call into any object that is part of the
        /// <see cref="ICommonDataService"/>
        /// i.e. an api provider.
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        [Microsoft.Practices.CompositeUI.ServiceDependencyAttribute]
        public ICommonDataService DataService
        {
            get { return _dataService; }

            // Write-once: after a non-null service is set, later assignments, including the
            // container's dependency injection, are ignored.
            set
            {
                if (_dataService == null)
                {
                    _dataService = value;
                }
            }
        }

        /// <summary>
        ///   Used to create a new model of the requested type using the specified relationName.
        /// </summary>
        /// <typeparam name = "T">Child model type</typeparam>
        /// <param name = "relationName">The DataRelation name that exists in the underlying DataSet. </param>
        /// <param name = "parent">True if model parent, false if child.</param>
        /// <param name = "getAdditionalData">Optional, use on your models to specify to load additional data from database when it is requested.  Default is true.</param>
        /// <returns>Newly created model object that points to the specified row.</returns>
        protected T CreateNewModel<T>(string relationName, bool parent, bool getAdditionalData = true)
            where T : DataRowWrapper, new()
        {
            T model = new T();

            // Only ModelBase-derived types carry a data service. A plain DataRowWrapper gets just
            // the row.
            var modelBase = model as ModelBase;
            if (modelBase != null)
            {
                modelBase.DataService = DataService;
            }

            DataRow row = DataSourceRow;

            if (row != null)
            {
                if (parent)
                {
                    // A missing parent row triggers one fetch of the parent table and one retry.
                    // If the row is still missing, the model stays without a row.
                    model.DataSourceRow = row.GetParentRow(relationName);
                    if (model.DataSourceRow == null && DataService != null && getAdditionalData)
                    {
                        GetAdditionalData(relationName, true);
                        model.DataSourceRow = row.GetParentRow(relationName);
                    }
                }
                else
                {
                    DataRow[] rows = row.GetChildRows(relationName);
                    if (rows.Length != 0)
                    {
                        // Only the first child row is wrapped; any further child rows are ignored
                        // by this method.
                        model.DataSourceRow = rows[0];
                    }
                    else if (rows.Length == 0 && DataService != null && getAdditionalData)
                    {
                        GetAdditionalData(relationName, false);
                        rows = row.GetChildRows(relationName);
                        if (rows.Length != 0)
                        {
                            model.DataSourceRow = rows[0];
                        }
                    }
                }
            }

            // With no source row the returned model has no DataSourceRow. Callers must handle
            // that.
            return model;
        }

        /// <summary>
        ///   Used to create a new model of the requested type using the specified relationName.
        /// </summary>
        /// <typeparam name = "T">Child model type</typeparam>
        /// <param name = "relationName">The DataRelation name that exists in the underlying DataSet. </param>
        /// <param name = "parent">True if model parent, false if child.</param>
        /// <param name = "getAdditionalData">Optional, use on your models to specify to load additional data from database when it is requested.  Default is true.</param>
        /// <returns>Model collection object that points to the specified row(s).</returns>
        protected ModelCollection<T> CreateNewModelCollection<T>(string relationName, bool parent, bool getAdditionalData = true)
            where T : DataRowWrapper, new()
        {
            var modelCollection = new ModelCollection<T>(DataService);

            var row = DataSourceRow;

            if (row != null)
            {
                if (parent)
                {                    
                    modelCollection.SetDataSource(row.GetParentRows(relationName));
                    // An empty relation triggers a single fetch and then re-binds; the collection
                    // may still be empty afterwards.
                    if ((modelCollection.DataRows == null || modelCollection.Count == 0) && DataService != null && getAdditionalData)
                    {
                        GetAdditionalData(relationName, true);
                        modelCollection.SetDataSource(row.GetParentRows(relationName));
                    }
                }
                else
                {
                    modelCollection.SetDataSource(row.GetChildRows(relationName));
                    if ((modelCollection.DataRows == null || modelCollection.Count == 0) && DataService != null && getAdditionalData)
                    {
                        GetAdditionalData(relationName, false);
                        modelCollection.SetDataSource(row.GetChildRows(relationName));
                    }
                }
            }
            return modelCollection;
        }

        /// <summary>
        ///   Provides a method for the model to fetch any additional child rows from the
        ///   database.
        /// </summary>
        /// <param name = "childTableName">Name of the table within the dataset to fetch data for.</param>
        /// <param name = "primaryKeyName">Name of the primary key column to use.</param>
        /// <param name = "primaryKeyValue">Value of the primary key to restrict the fetch based on.</param>
        protected void GetAdditionalData(string childTableName, string primaryKeyName, object primaryKeyValue)
        {
            // A null or DBNull key has nothing to match, so the fetch is skipped.
            if (primaryKeyValue == null || primaryKeyValue.Equals(DBNull.Value))
            {
                return;
            }

            // The clone copies the schema only. It is used just to find the table's columns
            // without touching the live data.
            DataSet data = DataSourceRow.Table.DataSet.Clone();

            // Construct the set of columns to pull
            int i = 0;
            DataTable table = data.Tables[childTableName];
            if (table == null)
            {
                return;
            }

            // Every column in the local schema is requested, so merged rows fit the existing table
            // shape.
            FieldReference[] columns = new FieldReference[table.Columns.Count];
            foreach (DataColumn column in table.Columns)
            {
                columns[i++] = new FieldReference(column.ColumnName);
            }

            // Only attempt to fetch data if a DataService has been provided
            if (DataService != null)
            {
                TableReference childTable = new TableReference(childTableName);

                Expression _primaryKey =
                    new FieldReference(primaryKeyName) == new Expression(primaryKeyValue);

                Expression childRowsQuery = childTable.Restrict(
                    _primaryKey).DropAllBut(columns);

                // Merge matches rows on primary key, so rows already loaded are updated, not
                // duplicated.
                DataSourceRow.Table.DataSet.Merge(
                    DataService.QueryTable(childTableName, childRowsQuery, null));
            }
        }

        /// <summary>
        ///   Fetches additional information about the model's parent or child model
        ///   object. This is only valid when the strict relationship fails to return
        ///   the expected information.
        /// </summary>
        /// <param name = "relationName">Datarelation to query the additional data for.</param>
        /// <param name = "loadingParentRecord">True if parent record else False if loading child record.</param>
        protected void GetAdditionalData(string relationName, bool loadingParentRecord)
        {
            // Throws if there is no DataSourceRow; callers reach this only with a row present.
            DataRelation relation = DataSourceRow.Table.DataSet.Relations[relationName];

            if (relation == null)
            {
                return;
            }

            string neededTable = loadingParentRecord ? relation.ParentTable.TableName : relation.ChildTable.TableName;
            DataTable table = DataSourceRow.Table.DataSet.Tables[neededTable];

            if (table == null)
            {
                return;
            }

            // Construct the set of columns to pull
            int i = 0;
            FieldReference[] columns = new FieldReference[table.Columns.Count];
            foreach (DataColumn column in table.Columns)
            {
                columns[i++] = new FieldReference(column.ColumnName);
            }

            // The fetch filters the wanted table by the columns on the other side of the relation,
            // using this row's values. Example: loading a parent matches the parent key columns
            // against this child row's foreign key values.
            DataColumn[] columnsToMatchAgainst = loadingParentRecord ? relation.ChildColumns : relation.ParentColumns;
            DataColumn[] columnsToMatchWith = loadingParentRecord ? relation.ParentColumns : relation.ChildColumns;

            // A relation without key columns, or with uneven key columns, cannot be turned into a
            // filter, so nothing is fetched.
            if (columnsToMatchAgainst.Length == 0 || columnsToMatchAgainst.Length != columnsToMatchWith.Length)
            {
                return;
            }

            Expression expression = new FieldReference(columnsToMatchWith[0].ColumnName) == new Expression(DataSourceRow[columnsToMatchAgainst[0].ColumnName]);
            for (i = 1; i < columnsToMatchAgainst.Length; i++)
            {
                // Composite keys add one equality per extra column pair, joined with And.
                expression = Expression.And(new[] {expression, (new FieldReference(columnsToMatchWith[i].ColumnName) == new Expression(DataSourceRow[columnsToMatchAgainst[i]]))});
            }

            if (Equals(expression, null))
            {
                return;
            }

            if (DataService == null)
            {
                return;
            }

            Expression queryExpression = new TableReference(neededTable).Restrict(expression).DropAllBut(columns);

            DataSourceRow.Table.DataSet.Merge(DataService.QueryTable(neededTable, queryExpression, null));
        }

        #region IDisposable Members

        /// <summary>
        /// IDisposable.Dispose implementation
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Override for dispose to allow proper cleanup.
        /// </summary>
        /// <param name="disposing">Indicates that a call to Dispose will call this method if True, and that False indicates that the finalizer caused this method to be called.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // The base holds no unmanaged state; the flag only makes repeated calls a no-op.
            _disposed = true;
        }

        #endregion
    }
}
