namespace TelveTro.Practice.Core.Facade
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Text;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.PracticeSchema;

    /// <summary>
    /// The basis for easy creation of setup and maintenance facades.
    /// </summary>
    public class SetupFacade : DataSet
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the SetupFacade class.
        /// </summary>
        public SetupFacade()
        {
        }
        #endregion

        #region Fields

        /// <summary>
        /// This implements the underlying value for the IsDirty property.
        /// </summary>
        private bool _isDirty;

        /// <summary>
        /// This variable implements the underlying value for the DataService property.
        /// </summary>
        private IDataService _dataService;

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating if there are any changes that need to be saved.
        /// </summary>
        [Category("Data")]
        [Bindable(true)]
        [Browsable(true)]
        [DefaultValue(false)]
        [Description("Gets a value indicating if there are any changes that need to be saved.")]
        public bool IsDirty => _isDirty;

        /// <summary>
        /// Gets or sets DataService.
        /// </summary>
        protected IDataService DataService { get => _dataService; set => _dataService = value; }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes this instance of the facade.
        /// </summary>
        public void Initialize()
        {
            OnInitialize();
        }

        /// <summary>
        /// Rejects any changes that have accumulated in the facade.
        /// </summary>
        public void Undo()
        {
            OnUndo();
        }

        /// <summary>
        /// Finds the first error in any row in the data set and returns it.
        /// </summary>
        /// <returns>A human readable string containing the error.</returns>
        public string GetRowError()
        {
            return DataSetTools.GetFirstRowError(this);
        }

        /// <summary>
        /// Finds the first column error in any row in the data set and returns it.
        /// </summary>
        /// <returns>A human readable string containing the column error.</returns>
        public string GetColumnError()
        {
            return DataSetTools.GetFirstColumnError(this);
        }

        /// <summary>
        /// Validates all of the data in all of the tables in the dataset.
        /// </summary>
        /// <param name="dataSet">The data set to validate.</param>
        /// <returns>True if all tables validate, otherwise false.</returns>
        public virtual bool Validate(DataSet dataSet)
        {
            return true;
        }

        /// <summary>
        /// Saves the data into the database.
        /// </summary>
        /// <returns>True on success, otherwise false.</returns>
        public virtual bool Update()
        {
            // Errors left from an earlier attempt are cleared first, so the HasErrors result at
            // the end reflects only this attempt.
            DataSetTools.ClearErrors(this);
            // GetChanges returns null when nothing is pending. In that case nothing is sent,
            // nothing is merged, and the result depends only on existing errors, which were just
            // cleared.
            var dataSetCopy = GetChanges();

            if (dataSetCopy != null)
            {
                // If validation fails, the service is skipped but the copy is still merged below.
                // This carries any row errors set during validation back onto the facade, so
                // HasErrors becomes true.
                if (Validate(dataSetCopy))
                {
                    try
                    {
                        // The service returns its own data set, which may hold server-assigned
                        // values or row errors. It replaces the copy so that those values merge
                        // back into the facade.
                        dataSetCopy = _dataService.Update(dataSetCopy);

                        if (!dataSetCopy.HasErrors)
                        {
                            // At this point the facade has not accepted changes yet, so
                            // dataTable.GetChanges still finds exactly the tables that were just
                            // saved. TableChanged is raised once for each of them.
                            foreach (DataTable dataTable in Tables)
                            {
                                if (dataTable.GetChanges() != null)
                                {
                                    OnTableChanged(this, new TableChangedEventArgs(this, dataTable.TableName));
                                }
                            }

                            OnUpdated(this, dataSetCopy);
                        }
                    }
                    catch (ConstraintException exception)
                    {
                        // clear out the changes because they don't match the foreign keys.
                        DataSetTools.SetFirstRowError(dataSetCopy, exception.Message);
                        // If no row could take the error message, the constraint failure would
                        // otherwise be lost silently, so it is rethrown instead.
                        if (!dataSetCopy.HasErrors)
                        {
                            throw;
                        }
                    }
                }

                // Merge copies the service results and any errors back into the facade. It runs
                // whether validation succeeded or failed.
                Merge(dataSetCopy);
            }

            // The result is taken from the facade after the merge, so errors raised by validation,
            // by the service or by a constraint all give false.
            return !HasErrors;
        }

        /// <summary>
        /// Raises the Updated event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="changes">The data set of changes.</param>
        private static void OnUpdated(object sender, DataSet changes)
        {
            // Updated is static, so every facade instance raises it to every subscriber, with this
            // instance as the sender.
            if (Updated != null)
            {
                var eventArgs = new UpdatedEventArgs { Changes = changes };
                Updated(sender, eventArgs);
            }
        }

        /// <summary>
        /// Saves the data into the database and, if succesful,
        /// accepts changes. Sets IsDirty to false when done.
        /// </summary>
        /// <returns>True on a successful save, otherwise false.</returns>
        public virtual bool Save()
        {
            if (Update())
            {
                foreach (DataTable datatable in Tables)
                {
                    // Added rows are removed before AcceptChanges. The rows the service returned
                    // with their final keys were already merged in by Update, so keeping these
                    // would leave duplicate copies of each new row.
                    foreach (DataRow row in datatable.Select(string.Empty, string.Empty, DataViewRowState.Added))
                    {
                        // Select returns an array, so removing rows from the table while looping
                        // over it is allowed here.
                        datatable.Rows.Remove(row);
                    }
                }

                AcceptChanges();
                SetDirty(false);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Deletes the data relating to the primary key and entity given.
        /// </summary>
        /// <param name="businessEntity">The BusinessEntity.</param>
        /// <param name="primaryKey">The primary key.</param>
        /// <returns>True on a successful save, otherwise false.</returns>
        public virtual bool Delete(EntityBase businessEntity, int primaryKey)
        {
            // The format string builds a filter such as "service_charge_KEY = 12". The formatter's
            // "@" form is used for the column name part.
            string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", businessEntity.PrimaryKeyName, primaryKey);
            var rowsToRemove = Tables[businessEntity.TableName].Select(filter);

            if (rowsToRemove.Length != 0)
            {
                foreach (DataRow row in rowsToRemove)
                {
                    // Rows are only marked deleted here, so Update can send the deletions through
                    // GetChanges.
                    row.Delete();
                }

                if (Update())
                {
                    AcceptChanges();
                    SetDirty(false);
                    return true;
                }

                // When the save fails, all pending changes are rolled back, including edits
                // unrelated to this delete. The facade is then reported clean.
                RejectChanges();

            // The row delete didn't take.
                SetDirty(false);
            }

            return false;
        }

        /// <summary>
        /// Determines whether the row can be edited.
        /// </summary>
        /// <param name="row">The row for the staff member.</param>
        /// <returns>True if the row can be edited, otherwise false.</returns>
        public virtual bool CanEdit(DataRow row)
        {
            return true;
        }

        /// <summary>
        /// Determines whether the row can be deleted.
        /// </summary>
        /// <param name="row">The row for the staff member.</param>
        /// <returns>True if the row can be deleted, otherwise false.</returns>
        public virtual bool CanDelete(DataRow row)
        {
            return true;
        }

        /// <summary>
        /// Creates a unique ID using the ID allocation service.
        /// </summary>
        /// <param name="entity">The entity relating to the unique identifier.</param>
        /// <returns>The next available unique identifier.</returns>
        public int AllocateUniqueIdentifier(IEntity entity)
        {
            return DataService.AllocateUniqueIdentifier(entity);
        }

        /// <summary>
        /// Attaches the column changed handler and, if provided, the row changed handler.
        /// </summary>
        /// <param name="dataTable">
        /// The data table that is having handlers registered on it.
        /// </param>
        /// <param name="columnChangedHandler">
        /// An event handler for when the column changes.
        /// </param>
        /// <param name="rowChangedHandler">
        /// An event handler for when the row changes (or null to register only the column changed handler).
        /// </param>
        protected static void RegisterChangedDirty(DataTable dataTable, DataColumnChangeEventHandler columnChangedHandler, DataRowChangeEventHandler rowChangedHandler = null)
        {
            // Removing the handler before adding it keeps it from being attached twice when this
            // is called again on the same table, so each change fires it only once.
            dataTable.ColumnChanged -= columnChangedHandler;
            dataTable.ColumnChanged += columnChangedHandler;

            if (rowChangedHandler != null)
            {
                dataTable.RowChanged -= rowChangedHandler;
                dataTable.RowChanged += rowChangedHandler;
                // RowDeleted uses the same handler as RowChanged. RowChangedDirty covers this case
                // through the Delete action.
                dataTable.RowDeleted -= rowChangedHandler;
                dataTable.RowDeleted += rowChangedHandler;
            }
        }

        /// <summary>
        /// Called when the facade should initialize.
        /// </summary>
        protected virtual void OnInitialize()
        {
            SetDirty(false);
        }

        /// <summary>
        /// Raises the IsDirtyChanged event.
        /// </summary>
        /// <param name="e">Args passed in from source.</param>
        protected virtual void OnIsDirtyChanged(EventArgs e)
        {
            if (IsDirtyChanged != null)
            {
                IsDirtyChanged(this, e);
            }
        }

        /// <summary>
        /// Called when the facade should reject changes bassed on a constraint collision.
        /// </summary>
        protected virtual void OnUndo()
        {
            // RejectChanges runs inside a constraint-violation check that uses the service's
            // language. This means DataService must be set before Undo is called.
            DataSetToolsInPractice.RunWithConstraintViolationCheck(RejectChanges, this, DataService.LanguageProvider.Language);
            DataSetTools.ClearErrors(this);
            SetDirty(false);
        }

        /// <summary>
        /// Called when the table has changed.
        /// </summary>
        /// <param name="sender">The the object reponsible for this change.</param>
        /// <param name="e">The table changed event argument.</param>
        protected virtual void OnTableChanged(object sender, TableChangedEventArgs e)
        {
            if (TableChanged != null)
            {
                TableChanged(sender, e);
            }
        }

        /// <summary>
        /// Sets the IsDirty property to true or false and raises the IsDirtyChanged event if the new value
        /// for IsDirty is true.
        /// </summary>
        /// <param name="value">True, if the data is to be marked as changed, else false.</param>
        protected void SetDirty(bool value)
        {
            // The event is raised only on an actual change, in either direction. Setting the same
            // value twice raises it once.
            if (value != IsDirty)
            {
                _isDirty = value;

                OnIsDirtyChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region Dirty handling

        /// <summary>
        /// Gets or sets a value indicating whether IsDirty changes should be suspended.
        /// This provides support for RunWithIsDirtySuspended(), but can also be set programmatically.
        /// </summary>
        [DefaultValue(false)]
        public bool IsDirtySuspended { get; set; }

        /// <summary>
        /// Suspends notification of IsDirty changes while the action we give it is performed.
        /// </summary>
        /// <param name="action">
        /// An action to be performed
        /// while IsDirty changes are being suspended.
        /// </param>
        public void RunWithDirtySuspended(Action action)
        {
            // The previous value is restored instead of false, so nested calls do not turn
            // suspension off early for the outer caller.
            bool originalStatus = IsDirtySuspended;

            IsDirtySuspended = true;
            try
            {
                action();
            }
            finally
            {
                IsDirtySuspended = originalStatus;
            }
        }

        /// <summary>
        /// Handles changes to IsDirty when a column changes.
        /// </summary>
        /// <param name="sender">
        /// The object that raised the event.
        /// </param>
        /// <param name="e">
        /// A DataColumnChangeEventArgs containing information about the event
        /// (usually we only use DataColumnChangeEventArgs.Column which contains the column that changed).
        /// </param>
        protected virtual void ColumnChangedDirty(object sender, DataColumnChangeEventArgs e)
        {
            if (IsDirtySuspended)
            {
                return;
            }

            // Editing a column clears the error on that column and on the whole row. Any errors on
            // the row's other columns stay.
            e.Row.SetColumnError(e.Column, string.Empty);
            e.Row.RowError = string.Empty;
            SetDirty(true);
        }

        /// <summary>
        /// Handles changes to IsDirty when a row changes.
        /// </summary>
        /// <param name="sender">
        /// The object that raised the event.
        /// </param>
        /// <param name="e">
        /// A DataRowChangeEventArgs containing information about the event
        /// (usually we only use DataRowChangeEventArgs.Row which contains the row that changed).
        /// </param>
        protected virtual void RowChangedDirty(object sender, DataRowChangeEventArgs e)
        {
            if (IsDirtySuspended)
            {
                return;
            }

            // An Add whose row is no longer in the Added state comes from a fill or merge that
            // accepted the row. That load should not mark the facade dirty.
            if (e.Action == DataRowAction.Change ||
                e.Action == DataRowAction.Delete ||
                (e.Action == DataRowAction.Add && e.Row.RowState == DataRowState.Added))
            {
                e.Row.RowError = string.Empty;
                SetDirty(true);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// The delegate for the Update event.
        /// </summary>
        /// <param name="sender">The sender of the Event.</param>
        /// <param name="e">The arguments for the event, including the table that was updated.</param>
        public delegate void TableChangedEventHandler(object sender, TableChangedEventArgs e);

        /// <summary>
        /// An event that is raised when a table in the facade has been updated.
        /// </summary>
        public static event TableChangedEventHandler TableChanged;

        /// <summary>
        /// An event that is raised when a table in the facade has been updated.
        /// </summary>
        public static event EventHandler<UpdatedEventArgs> Updated;

        /// <summary>
        /// Event raised when the IsDirty property has changed.
        /// </summary>
        [Category("Property Changed")]
        public event EventHandler IsDirtyChanged;

        /// <summary>
        /// Removes rows from the given new source data, if they are not newly added.
        /// </summary>
        /// <param name="originalTable">The original table to consult for the status of the rows in the new table.</param>
        /// <param name="newDataTable">The newly filled table with the potentially extraneous rows.</param>
        /// <param name="primaryKey">The primary key on which to match rows between the old and new tables.</param>
        /// <param name="rowFilter">A filter to refine the query when searching the original table for rows to eliminate.</param>
        public static void RemoveDeletedRows(DataTable originalTable, DataTable newDataTable, string primaryKey, string rowFilter = null)
        {
            RemoveDeletedRows(originalTable, newDataTable, new[] { primaryKey }, rowFilter);
        }

        /// <summary>
        /// Removes rows from the given new source data, if they are not newly added.
        /// </summary>
        /// <param name="originalTable">The original table to consult for the status of the rows in the new table.</param>
        /// <param name="newDataTable">The newly filled table with the potentially extraneous rows.</param>
        /// <param name="primaryKeys">The primary keys on which to match rows between the old and new tables.</param>
        /// <param name="rowFilter">A filter to refine the query when searching the original table for rows to eliminate.</param>
        public static void RemoveDeletedRows(DataTable originalTable, DataTable newDataTable, IEnumerable<string> primaryKeys, string rowFilter)
        {
            if (rowFilter == null)
            {
                rowFilter = string.Empty;
            }

            // ModifiedCurrent and Deleted are included so that rows with pending edits or deletes
            // are still compared against the fresh data.
            foreach (DataRow row in originalTable.Select(rowFilter, string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent))
            {
                RemoveDeletedRow(row, newDataTable, primaryKeys);
            }
        }

        /// <summary>
        /// Removes rows from the given new source data, if they are not newly added.
        /// </summary>
        /// <param name="originalRow">The original row for which to consult the status.</param>
        /// <param name="newDataTable">The newly filled table with the potentially extraneous rows.</param>
        /// <param name="primaryKeys">The primary keys on which to match rows between the old and new tables.</param>
        public static void RemoveDeletedRow(DataRow originalRow, DataTable newDataTable, IEnumerable<string> primaryKeys)
        {
            var sourceKeyFilter = new Dictionary<string, object>();
            foreach (string primaryKey in primaryKeys)
            {
                // The most recent key value is used, so a deleted or edited original row is still
                // matched by the key it holds now.
                sourceKeyFilter.Add(primaryKey, DataSetTools.GetMostRecentValue(originalRow, primaryKey));
            }

            var filter = new StringBuilder();
            string andFormat = null;
            // The first key gets no " AND " in front, and each later key is joined with one. For
            // example, keys A=1 and B=2 give "A = 1 AND B = 2".
            foreach (var key in sourceKeyFilter)
            {
                if (andFormat == null)
                {
                    andFormat = " AND ";
                }
                else
                {
                    filter.Append(andFormat);
                }

                filter.Append(key.Key + " = " + DataSetExpressionFormatter.FormatItem(key.Value));
            }

            var newResult = newDataTable.Select(filter.ToString(), string.Empty, DataViewRowState.Unchanged | DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);

            if (newResult.Length == 0)
            {
                // Row doesn't exist in the new data source
                // It is only a candidate for removal if it was not newly added.
                if (originalRow.RowState != DataRowState.Added && originalRow.RowState != DataRowState.Deleted)
                {
                    // This row existed before, but it doesn't exist now in the original source
                    // ...special behaviour for when the record did previously exist: we accept the 
                    // supposed deletion from the datasource to make the facade's knowledge of the record consistent
                    // with the underlying datasource again.
                    originalRow.Delete();
                    // Accepting right after Delete detaches the row, so no delete is later sent
                    // for a record the source no longer holds.
                    originalRow.AcceptChanges();
                }
            }
            else
            {
                // In order to consider this row for deletion, there must not be any pending changes, as our strategy is:
                // "It was deleted from the datasource... retest... if it is still deleted from the old source table, erase it".
                // Either we must find no matching row in the new table (for which we've already obtained the filter), or we
                // must find a pending delete in the new table (which we can find by searching the new table's RowStates).
                if (originalRow.RowState == DataRowState.Deleted)
                {
                    // Only the first match is used. The key filter should match at most one row.
                    DataRow newRow = newResult[0];
                    newRow.Delete();
                    newRow.AcceptChanges();
                }
            }
        }

        #endregion
    }
}
