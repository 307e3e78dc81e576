using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Core.Facade
{
    /// <summary>
    /// Define event arguments for when CustomField changes.
    /// </summary>
    public class CustomFieldChangedEventArgs : EventArgs
    {
        private string _ownerTableName;

        /// <summary>
        /// Creates an instance of CustomFieldChangedEventArgs
        /// </summary>
        /// <param name="ownerTableName">The owner to the CustomField that had data changed (e.g. Client, Contact, or Matter).</param>
        public CustomFieldChangedEventArgs(string ownerTableName)
        {
            _ownerTableName = ownerTableName;
        }

        /// <summary>
        /// Gets or sets the owner table name.
        /// </summary>
        public string OwnerTableName
        {
            get
            {
                return _ownerTableName;
            }
            set
            {
                // Assigns only when the value differs; no notification is raised either way.
                if (value != _ownerTableName)
                {
                    _ownerTableName = value;
                }
            }
        }
    }

    /// <summary>
    /// Provides facility to manage CustomFields data.
    /// </summary>
    public sealed class CustomFieldSetup : SetupFacade
    {
        #region Class Definition private data

        private bool _loading;
        private readonly DataTable _customFieldTable;
        private readonly DataTable _customGroupingTable;
        private readonly CustomFieldEntity _customFieldEntity = CustomFieldEntity.Instance;
        private readonly CustomGroupingEntity _customGroupingEntity = CustomGroupingEntity.Instance;

        #endregion

        #region events

        /// <summary>
        /// Represents the method that handles an event that is raised when a CustomField changes.
        /// </summary>
        public delegate void CustomFieldChangedEventHandler(object sender, CustomFieldChangedEventArgs e);

        /// <summary>
        /// public event to allow inform others if CustomField data changes
        /// </summary>
        public static event CustomFieldChangedEventHandler CustomFieldChanged;
        #endregion

        #region constructor for class
        /// <summary>
        /// Constructor for CustomFieldSetup
        /// </summary>
        public CustomFieldSetup()
        {
            _customFieldEntity.FillSchema(this, false);
            _customGroupingEntity.FillSchema(this, false);

            _customFieldTable = Tables[_customFieldEntity.TableName];
            _customGroupingTable = Tables[_customGroupingEntity.TableName];
        }
        #endregion

        /// <summary>
        /// Gets the custom field table.
        /// </summary>
        public DataTable CustomFieldTable
        {
            get
            {
                return _customFieldTable;
            }
        }

        /// <summary>
        /// Gets the custom grouping table.
        /// </summary>
        public DataTable CustomGroupingTable
        {
            get
            {
                return _customGroupingTable;
            }
        }

        /// <summary>
        /// Loads the specified CustomField.
        /// </summary>
        /// <param name="customFieldKey">CustomField Key</param>
        public void Load(int customFieldKey)
        {
            // Suppresses the dirty flag for rows added by the merge; not reset if the merge
            // throws.
            _loading = true;
            Merge(DataService.Get(
                "Custom_Field",
                RelatedTableInfo.BuildArray("Custom_Grouping"),
                NameValuePair.Build(CustomFieldEntity.CustomFieldKey, customFieldKey)));
            _loading = false;
        }

        /// <summary>
        /// Delete a CustomField.
        /// </summary>
        /// <param name="primaryKey">CustomField Key</param>
        /// <returns>True/False depending on the success of the delete</returns>
        public bool Delete(int primaryKey)
        {
            // The owning table is read before deleting, as the row is gone afterwards; with no
            // loaded row no event is raised even if the delete succeeds.
            TableInfo tableInfo = null;
            var rows = _customFieldTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", CustomFieldEntity.CustomFieldKey, primaryKey));
            if (rows.Length != 0)
            {
                tableInfo = TableInfo.ForKey(rows[0].Field<int>(CustomFieldEntity.TableInformationKey));
            }
            var result = Delete(_customFieldEntity, primaryKey);
            if (result && tableInfo != null)
            {
                OnCustomFieldChanged(this, new CustomFieldChangedEventArgs(tableInfo.Name));
            }
            return result;
        }

        /// <summary>
        /// Check if CustomField has values
        /// </summary>
        /// <param name="primaryKey">CustomField Key</param>
        /// <returns>True/False</returns>
        public bool HasCustomValue(int primaryKey)
        {
            return DataService.Exists(Entities.CustomValue.Restrict(Fields.CustomFieldKey == primaryKey));
        }

        /// <summary>
        /// Saves the CustomField to the database.
        /// </summary>
        /// <returns>True/False depending on the success of the save</returns>
        public override bool Save()
        {
            TableInfo tableInfo = null;
            // Only the first changed custom field row decides which owner table is announced.
            var rows = _customFieldTable.Select(string.Empty, string.Empty, DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
            if (rows.Length != 0)
            {
                tableInfo = TableInfo.ForKey(rows[0].Field<int>(CustomFieldEntity.TableInformationKey));
            }
            else
            {
                // With no field changes a grouping change is used to find the owning field;
                // deleted rows only hold the key in their original version.
                rows = _customGroupingTable.Select(string.Empty, string.Empty, DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent);
                if (rows.Length != 0)
                {
                    object keyValue;
                    var row = rows[0];
                    if (row.RowState == DataRowState.Deleted)
                    {
                        keyValue = row[CustomGroupingEntity.CustomFieldKey, DataRowVersion.Original];
                    }
                    else
                    {
                        keyValue = row[CustomGroupingEntity.CustomFieldKey];
                    }
                    // Matches by the grouping's field key against current rows only, so a field
                    // deleted in the same batch is not found.
                    var customFieldRows = _customFieldTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", CustomFieldEntity.CustomFieldKey, keyValue), string.Empty, DataViewRowState.CurrentRows);
                    if (customFieldRows.Length != 0)
                    {
                        tableInfo = TableInfo.ForKey(customFieldRows[0].Field<int>(CustomFieldEntity.TableInformationKey));
                    }
                }
            }
            // Announced only after a successful save, so listeners reload committed data.
            var result = base.Save();
            if (result && tableInfo != null)
            {
                OnCustomFieldChanged(this, new CustomFieldChangedEventArgs(tableInfo.Name));
            }
            return result;
        }

        /// <summary>
        /// Process a column change to the DataSet and marks it as dirty if data changed.
        /// </summary>
        protected override void ColumnChangedDirty(object sender, DataColumnChangeEventArgs e)
        {
            // Detached rows belong to no table yet and must not mark the facade dirty.
            if (e.Row.RowState == DataRowState.Detached)
            {
                return;
            }
            base.ColumnChangedDirty(sender, e);
        }

        /// <summary>
        /// Process a row change to the DataSet and marks it as dirty if data changed.
        /// </summary>
        protected override void RowChangedDirty(object sender, DataRowChangeEventArgs e)
        {
            if (e.Row.RowState == DataRowState.Detached)
            {
                return;
            }
            if (!_loading) // Added/Modified rows during loading do not trigger setting the dirty flag.
            {
                base.RowChangedDirty(sender, e);
            }
        }

        #region Overridden Protected Method Definitions

        /// <summary>
        /// Performs post initialization work and provides an extension point for subclasses.
        /// </summary>
        protected override void OnInitialize()
        {
            DataService = ServiceManager.CurrentDataService;
            EntityTools.AddRelations(DataService, this);

            _customFieldTable.ColumnChanged += ColumnChangedDirty;
            _customFieldTable.RowChanged += RowChangedDirty;
            _customGroupingTable.ColumnChanged += ColumnChangedDirty;
            // RowDeleted is hooked as well so removing a grouping marks the facade dirty.
            _customGroupingTable.RowDeleted += CustomGrouping_RowChangedDirty;
            _customGroupingTable.RowChanged += CustomGrouping_RowChangedDirty;

            base.OnInitialize();
        }

        /// <summary>
        /// Validates CustomField data.
        /// </summary>
        /// <param name="dataSet">DataSet</param>
        /// <returns>True/False depending if the validation succeeds</returns>
        public override bool Validate(DataSet dataSet)
        {
            var result = new CustomField(dataSet, DataService).DataValidation();
            return result;
        }
        #endregion

        #region private methods

        private void CustomGrouping_RowChangedDirty(object sender, DataRowChangeEventArgs e)
        {
            if (_loading) // Added/Modified rows during loading do not trigger setting the dirty flag.
            {
                return;
            }
            // Any edit clears the row's earlier validation error.
            e.Row.RowError = string.Empty;
            SetDirty(true);
        }

        private void OnCustomFieldChanged(object sender, CustomFieldChangedEventArgs e)
        {
            // The null check avoids invoking an event with no subscribers; a handler removed on
            // another thread between check and call is not covered.
            if (CustomFieldChanged != null)
            {
                // tell others that a CustomField changed.
                CustomFieldChanged(sender, e);
            }
        }

        #endregion
    }
}
