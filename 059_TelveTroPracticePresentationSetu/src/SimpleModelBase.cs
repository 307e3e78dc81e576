/*
 * Backs view-model properties with columns of one or more ADO.NET DataRows. Derived classes
 * register property-to-column mappings, then read through GetValue and write through SetValue.
 * SetValue changes the row only when the value differs, then raises PropertyChanged for each
 * property mapped to that row and column and marks the model dirty. The same mapping list serves
 * IDataErrorInfo: the indexer reports a mapped column's error, and Error reports the first
 * non-empty row error. Mappings must exist before SetValue runs for change notifications to reach
 * the mapped properties.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    public class SimpleModelBase : INotifyPropertyChanged, IDataErrorInfo
    {
        #region --- MappingEntry (class) ---

        /// <summary>
        /// Links one model property to one column of a specific row. Several entries may share a
        /// row or a column, and MapError decides whether the column's error is reported through the
        /// indexer.
        /// </summary>
        private class MappingEntry
        {
            public string PropertyName { get; set; }
            public string ColumnName { get; set; }
            public DataRow DataRow { get; set; }
            public bool MapError { get; set; }
        }

        #endregion

        #region [ Member Variables ]
        /// <summary>
        /// Every lookup searches this list linearly. Entries are never removed here, and duplicates
        /// are kept.
        /// </summary>
        private readonly List<MappingEntry> _map = new List<MappingEntry>();
        private bool _isDirty;
        #endregion

        #region protected IEnumerable<string> GetColumnNames(DataRow dataRow)

        protected IEnumerable<string> GetColumnNames(DataRow dataRow)
        {
            // Rows are compared by reference. Duplicate columns collapse, so two properties mapped
            // to column "Name" of the same row yield "Name" once.
            return _map.Where(mappingEntry => mappingEntry.DataRow == dataRow).Select(mappingEntry => mappingEntry.ColumnName).Distinct();
        }

        #endregion

        #region private void AddPropertyColumnMapping(string propertyName, DataRow dataRow, string columnName, bool mapError)

        private void AddPropertyColumnMapping(string propertyName, DataRow dataRow, string columnName, bool mapError)
        {
            _map.Add(new MappingEntry { PropertyName = propertyName, ColumnName = columnName, DataRow = dataRow, MapError = mapError });
        }
        #endregion

        #region protected void AddPropertyColumnMapping(Expression<Func<object>> propertyExpression, DataRow dataRow, string columnName, bool mapError)

        /// <summary>
        /// With the default mapError of true, the mapped column's error is reported through the
        /// indexer unless the caller opts out.
        /// </summary>
        protected void AddPropertyColumnMapping(Expression<Func<object>> propertyExpression, DataRow dataRow, string columnName, bool mapError = true)
        {
            // A lambda such as () => Name resolves to "Name". An expression that isn't a property
            // access throws ArgumentException before anything is added.
            AddPropertyColumnMapping(GetPropertyName(propertyExpression), dataRow, columnName, mapError);
        }

        #endregion

        #region protected static T GetValue<T>([NotNull] DataRow dataRow, [NotNull] string columnName)

        protected static T GetValue<T>([NotNull] DataRow dataRow, [NotNull] string columnName)
        {
            if (dataRow == null)
            {
                throw new ArgumentNullException("dataRow");
            }

            return dataRow.Field<T>(columnName);
        }
        #endregion

        #region protected void SetValue<T>([NotNull] DataRow dataRow, [NotNull] string columnName, T value)

        protected void SetValue<T>([NotNull] DataRow dataRow, [NotNull] string columnName, T value)
        {
            if (dataRow == null)
            {
                throw new ArgumentNullException("dataRow");
            }

            // The current value is read first so that writing an equal value causes no row change,
            // no events and no dirty flag.
            var currentValue = dataRow.Field<T>(columnName);

            if (!EqualityComparer<T>.Default.Equals(currentValue, value))
            {
                dataRow.SetField(columnName, value);
                // Only entries matching both the column name (case-sensitive) and the same row
                // instance are notified. A column mapped to two properties raises two events.
                foreach (var mappingEntry in _map.Where(mappingEntry => mappingEntry.ColumnName == columnName).Where(mappingEntry => mappingEntry.DataRow == dataRow))
                {
                    OnPropertyChanged(mappingEntry.PropertyName);
                }

                // Set after the notifications. Nothing in this class resets it to false.
                IsDirty = true;
            }
        }
        #endregion

        #region protected virtual void OnPropertyChanged(params string[] propertyNames)

        protected virtual void OnPropertyChanged(params string[] propertyNames)
        {
            if (PropertyChanged != null)
            {
                // Raises one event per name, in the order given. With no subscribers the names are
                // ignored.
                foreach (string propertyName in propertyNames)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
                }
            }
        }
        #endregion
        
        #region private static string GetPropertyName(Expression<Func<object>> propertyExpression)

        private static string GetPropertyName(Expression<Func<object>> propertyExpression)
        {
            MemberExpression memberExpression;
            // A value-type property gets boxed by Func<object>, so its body arrives wrapped in a
            // conversion UnaryExpression. Unwrapping it lets () => Age resolve the same way as a
            // reference-type property.
            var unaryExpression = propertyExpression.Body as UnaryExpression;
            if (unaryExpression != null)
            {
                memberExpression = unaryExpression.Operand as MemberExpression;
            }
            else
            {
                memberExpression = propertyExpression.Body as MemberExpression;
            }

            if (memberExpression == null)
            {
                throw new ArgumentException("'propertyExpression' should be a member expression");
            }

            // Member expressions that name fields are rejected here.
            if (memberExpression.Member.MemberType != MemberTypes.Property)
            {
                throw new ArgumentException("'propertyExpression' should be a member property");
            }

            return memberExpression.Member.Name;
        }
        #endregion
        #region bool IsDirty

        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }

            set
            {
                // Assigning the current value again raises nothing.
                if (_isDirty != value)
                {
                    _isDirty = value;
                    OnPropertyChanged("IsDirty");
                }
            }
        }
        #endregion
        #region string Error

        [Browsable(false)] 
        public virtual string Error
        {
            get
            {
                // Rows are visited in the order they were first registered. The first non-empty
                // RowError wins and hides any others. With no mappings the result is empty.
                IEnumerable<DataRow> dataRows = _map.Select(mappingEntry => mappingEntry.DataRow).Distinct();

                foreach (DataRow dataRow in dataRows)
                {
                    if (!string.IsNullOrEmpty(dataRow.RowError))
                    {
                        return dataRow.RowError;
                    }
                }

                return string.Empty;
            }
        }

        #endregion
        #region string this[string propertyName]

        [Browsable(false)] 
        public virtual string this[string propertyName]
        {
            get
            {
                // Only the first MapError entry for the property counts, even if its column has no
                // error while a later entry's column does. Unmapped names return empty.
                foreach (MappingEntry mappingEntry in _map)
                {
                    if (mappingEntry.MapError && mappingEntry.PropertyName == propertyName)
                    {
                        return mappingEntry.DataRow.GetColumnError(mappingEntry.ColumnName);
                    }
                }

                return string.Empty;
            }
        }
        #endregion
        
        #region [ INotifyPropertyChanged Members ]

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
        
    }
}
