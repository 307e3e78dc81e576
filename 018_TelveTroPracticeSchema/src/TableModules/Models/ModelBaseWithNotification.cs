/*
 * Keeps a per-instance map from data-row column names to property names, and raises
 * PropertyChanged for each mapped property when a field of the bound DataSourceRow changes.
 * Mappings come from FieldPropertyMappingAttribute on the runtime type when MapFromAttributes is
 * set true, or from AddMapping calls. A second set of maps, one per sub-model, subscribes to that
 * sub-model's PropertyChanged and re-raises the mapped names on this model. ChangeSubModel
 * creates, revives or deletes a sub-model bound to a row of another table in the same DataSet,
 * wiring and unwiring those maps as it goes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Reflection;
using TelveTro.Common.Models;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    /// <summary>
    /// A model supports automatic bindings and generates INotifyPropertyChanged events.
    /// </summary>
    public class ModelBaseWithNotification : ModelBaseWithCustomFields, INotifyPropertyChanged
    {
        /// <summary>
        /// Column name to property names. It stays null until the first mapping, and while it is
        /// null OnFieldChanged raises nothing.
        /// </summary>
        private Dictionary<string, LinkedList<string>> _fieldPropertyMap;
        private bool _mapFromAttribute;

        [Browsable(false)]
        public bool MapFromAttributes
        {
            get { return _mapFromAttribute; }
            set
            {
                // Only a true value rebuilds the map; setting false leaves existing mappings in
                // place and just changes the flag.
                _mapFromAttribute = value;

                // map from attributes when user asks
                if (_mapFromAttribute)
                {
                    AddMappingsFromAttributes(GetType());
                }
            }
        }

        protected void AddMappingsFromAttributes(Type type)
        {
            // Rebuilding clears every mapping, including ones added earlier through AddMapping, so
            // manual mappings must be added after MapFromAttributes is turned on.
            if (_fieldPropertyMap != null)
            {
                _fieldPropertyMap.Clear();
            }

            // The attribute allows multiples, so one property tagged with two column names is
            // listed under both columns.
            foreach (var propertyInfo in type.GetProperties())
            {
                foreach (var attribute in propertyInfo.GetCustomAttributes(false))
                {
                    var fieldPropertyMappingAttribute = attribute as FieldPropertyMappingAttribute;
                    if (fieldPropertyMappingAttribute != null)
                    {
                        AddMapping(fieldPropertyMappingAttribute.FieldName, propertyInfo.Name);
                    }
                }
            }
        }

        protected void AddMapping(string columnName, string propertyName)
        {
            if (_fieldPropertyMap == null)
            {
                _fieldPropertyMap = new Dictionary<string, LinkedList<string>>();
            }

            AddMapping(columnName, propertyName, _fieldPropertyMap);
        }

        /// <summary>
        /// Shared by the column map and the sub-model maps. Null names throw, and a property
        /// already listed for a key is not added again, so repeating a mapping is harmless.
        /// </summary>
        private static void AddMapping(string columnName, string propertyName, IDictionary<string, LinkedList<string>> fieldPropertyMap)
        {
            if (columnName == null)
            {
                throw new ArgumentNullException("columnName");
            }
            if (propertyName == null)
            {
                throw new ArgumentNullException("propertyName");
            }

            LinkedList<string> columnPropertyNames;
            if (!fieldPropertyMap.TryGetValue(columnName, out columnPropertyNames))
            {
                columnPropertyNames = new LinkedList<string>();
                fieldPropertyMap.Add(columnName, columnPropertyNames);
            }

            if (!columnPropertyNames.Contains(propertyName))
            {
                // AddLast keeps insertion order, and notifications for a column are raised in that
                // order.
                columnPropertyNames.AddLast(propertyName);
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected override void OnFieldChanged(DataColumnChangeEventArgs e)
        {
            base.OnFieldChanged(e);
            // Changes to other rows are ignored, even in the same table. Example: if column Units
            // maps to Units and TotalTime, editing Units on the bound row raises two events, Units
            // and then TotalTime.
            if ((_fieldPropertyMap != null) && (e.Row == DataSourceRow))
            {
                foreach (string propertyName in GetPropertyNamesMappedToColumn(e.Column.ColumnName))
                {
                    OnPropertyChanged(propertyName);
                }
            }
        }

        /// <summary>
        /// Lazy iterator that yields the mapped names for a column, or nothing for an unmapped
        /// column or a missing map.
        /// </summary>
        private IEnumerable<string> GetPropertyNamesMappedToColumn(string columnName)
        {
            LinkedList<string> columnPropertyNames;
            if (_fieldPropertyMap != null)
            {
                if (_fieldPropertyMap.TryGetValue(columnName, out columnPropertyNames))
                {
                    foreach (string s in columnPropertyNames)
                    {
                        yield return s;
                    }

                }
            }
            yield break;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// One property map per sub-model. An entry is added together with the PropertyChanged
        /// subscription and removed together with the unsubscription.
        /// </summary>
        private readonly Dictionary<ModelBaseWithNotification, Dictionary<string, LinkedList<string>>> _subModelPropertyMaps =
            new Dictionary<ModelBaseWithNotification, Dictionary<string, LinkedList<string>>>();

        /// <summary>
        /// The first mapping for a sub-model subscribes to its PropertyChanged. Later mappings
        /// reuse the same map, so the handler is attached only once.
        /// </summary>
        protected void AddSubPropertyMap(ModelBaseWithNotification subModel, string subModelPropertyName, string propertyName)
        {
            Dictionary<string, LinkedList<string>> subModelPropertyMap;
            if (!_subModelPropertyMaps.TryGetValue(subModel, out subModelPropertyMap))
            {
                subModelPropertyMap = new Dictionary<string, LinkedList<string>>();
                _subModelPropertyMaps.Add(subModel, subModelPropertyMap);
                subModel.PropertyChanged += SubModelPropertyChanged;
            }

            AddMapping(subModelPropertyName, propertyName, subModelPropertyMap);
        }

        /// <summary>
        /// Drops every mapping for the sub-model and detaches the handler; a sub-model that was
        /// never registered is ignored.
        /// </summary>
        protected void RemoveSubPropertyMaps(ModelBaseWithNotification subModel)
        {
            if (_subModelPropertyMaps.ContainsKey(subModel))
            {
                _subModelPropertyMaps.Remove(subModel);
                subModel.PropertyChanged -= SubModelPropertyChanged;
            }
        }

        /// <summary>
        /// Yields each element the first time it appears, keeping source order. A null sequence
        /// yields nothing, and a null element makes the Dictionary throw ArgumentNullException.
        /// </summary>
        public static IEnumerable<T> Distinct<T>(IEnumerable<T> elements)
        {
            if (elements != null)
            {
                var matches = new Dictionary<T, bool>();
                foreach (T element in elements)
                {
                    if (!matches.ContainsKey(element))
                    {
                        matches.Add(element, false);
                        yield return element;
                    }
                }
            }
        }

        /// <summary>
        /// Relays a sub-model's change under this model's property names. Example: with Description
        /// mapped to ClientDescription, the sub-model raising Description makes this model raise
        /// ClientDescription. Names with no mapping are ignored.
        /// </summary>
        protected void SubModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var subModel = (ModelBaseWithNotification)sender;
            Dictionary<string, LinkedList<string>> subModelPropertyMap;
            LinkedList<string> subModelPropertyNames;
            if (_subModelPropertyMaps.TryGetValue(subModel, out subModelPropertyMap)
                && subModelPropertyMap.TryGetValue(e.PropertyName, out subModelPropertyNames))
            {
                // call OnPropertyChanged() for each property name that has a mapping
                foreach (string propertyName in subModelPropertyNames)
                {
                    OnPropertyChanged(propertyName);
                }
            }
        }

        /// <summary>
        /// Requires DataSourceRow to belong to a table inside a DataSet. The lookup returns null
        /// when no table has that name, and ChangeSubModel turns that into NotSupportedException.
        /// </summary>
        protected DataTable FindTableFromDataSource(string tableName)
        {
            return DataSourceRow.Table.DataSet.Tables[tableName];
        }

        /// <summary>
        /// propertyMappings is a flat list of pairs: a sub-model property name, then this model's
        /// property name. For example ("Description", "ClientName", "Key", "ClientKey") gives two
        /// mappings. Returns the sub-model now in use: the one passed in, a newly created or
        /// revived one, or null after destruction.
        /// </summary>
        protected TModel ChangeSubModel<TModel>(TModel subModel, bool subModelShouldExist, Action<TModel> assignmentAction,
                                                Action<TModel> creationAction, string tableName, [CanBeNull]params string[] propertyMappings)
            where TModel : ModelBaseWithNotification, new()
        {
            if (propertyMappings != null && propertyMappings.Length % 2 != 0)
            {
                // must specify pairs!
                throw new ArgumentException("Must specify pairs.", "propertyMappings");
            }

            // When subModel is already set, only assignmentAction runs; no row is created or
            // added.
            if (subModelShouldExist)
            {
                DataTable subModelDataTable = null;
                bool subModelIsNew = (subModel == null);
                if (subModelIsNew)
                {
                    subModelDataTable = FindTableFromDataSource(tableName);
                    if (subModelDataTable == null)
                    {
                        // programmer should have specified baseTable by this time
                        throw new NotSupportedException("The DataSet that the bound DataSourceRow belongs to does not have a DataTable named " + tableName + ".");
                    }

                    // Object initializer properties are set in written order, so DataSourceRow, a
                    // detached row from NewRow, is in place before MapFromAttributes builds the
                    // map.
                    subModel = new TModel
                               {
                                   RegisterForFieldChanges = true,
                                   DataSourceRow = subModelDataTable.NewRow(),
                                   MapFromAttributes = true // these need to be mapped after being assigned..
                               };

                    if (propertyMappings != null)
                    {
                        // the binding listener is not called, so we need to propagate the property updates the opposite direction.
                        for (int i = 0; i < propertyMappings.Length; i += 2)
                        {
                            AddSubPropertyMap(subModel, propertyMappings[i], propertyMappings[i + 1]);
                        }
                    }

                    // creationAction fills the new row, including any primary-key values that the
                    // deleted-row search below compares.
                    creationAction(subModel);

                    DataRow deletedRowWithSamePrimaryKey = FindDeletedRowWithSamePrimaryKey(subModelDataTable, subModel);
                    // A deleted row with the same key is undeleted with RejectChanges and bound in
                    // place of the new row, so the new row is never added to the table. The
                    // revived row keeps its original values, not the ones creationAction wrote to
                    // the discarded row.
                    if (deletedRowWithSamePrimaryKey != null)
                    {
                        subModelIsNew = false;
                        deletedRowWithSamePrimaryKey.RejectChanges();
                        subModel.DataSourceRow = deletedRowWithSamePrimaryKey;
                    }
                }

                // The binding infrastructure will assign the value as well, but since we need to know about things immediately, we just set it ourself
                // And if bindings are not being used, everything will still work.
                // setting the view model property to model ID effectively chooses a row from a parent table, 
                // setting the view model DataRow chooses a "free" row from a parent table
                assignmentAction(subModel);

                // A new row joins the table only after assignmentAction has run.
                if (subModelIsNew)
                {
                    subModelDataTable.Rows.Add(subModel.DataSourceRow);
                }
            }
            else
            {
                // destruction
                if (subModel != null)
                {
                    // A row that already existed in the table stays there as Deleted, so a later
                    // ChangeSubModel for the same key can revive it.
                    if (subModel.DataSourceRow != null)
                    {
                        subModel.DataSourceRow.Delete();
                    }

                    RemoveSubPropertyMaps(subModel);
                    subModel.Dispose();
                    subModel = null;

                    // Raises each parent property name (the second of every pair) so bindings see
                    // the values vanish. Nothing is raised when subModel was already null.
                    if (propertyMappings != null)
                    {
                        for (int i = 0; i < propertyMappings.Length; i += 2)
                        {
                            OnPropertyChanged(propertyMappings[i + 1]);
                        }
                    }
                }
            }
            return subModel;
        }
        
        /// <summary>
        /// Returns null for tables without a primary key. With a composite key every key column
        /// must match, and the first matching deleted row is returned.
        /// </summary>
        private static DataRow FindDeletedRowWithSamePrimaryKey(DataTable dataTable, IModel subModel)
        {
            if (dataTable.PrimaryKey.Length > 0)
            {
                foreach (DataRow row in dataTable.Rows)
                {
                    if (row.RowState == DataRowState.Deleted)
                    {
                        var primaryKeysMatch = true;
                        foreach (DataColumn primaryKeyColumn in dataTable.PrimaryKey)
                        {
                            // Deleted rows have no Current version, so their key is read from the
                            // Original version. object.Equals also treats two DBNull values as
                            // equal.
                            if (!Equals(subModel.DataSourceRow[primaryKeyColumn], row[primaryKeyColumn, DataRowVersion.Original]))
                            {
                                primaryKeysMatch = false;
                                break;
                            }
                        }

                        if (primaryKeysMatch)
                        {
                            return row;
                        }
                    }
                }
            }
            return null;
        }
    }
}
