using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using TelveTro.Common.DataService;

namespace TelveTro.Common.Models
{
    /// <summary>
    ///   Base class for Business Model. Takes in a DataRow and pulls out some properties
    ///   from the DataRow and provides properties on the model instance for them.
    /// </summary>
    public class Model : ModelBase, INotifyPropertyChanged, IDataErrorInfo, IMaxLengthProvider, IPropertyError
    {
        /// <summary>
        /// Set once by Dispose so a second call neither clears the handlers again nor reaches the
        /// base twice.
        /// </summary>
        private bool _disposed;
        /// <summary>
        /// Null while notifications flow normally; a dictionary while suspended. Keyed by property
        /// name, so each property is queued at most once and the first args kept win.
        /// </summary>
        private Dictionary<string, PropertyChangedEventArgs> _suspendedNotifications;
        /// <summary>
        /// Maps a model property name to the row and column that back it. Filled through
        /// DefineDataRowProperty; used for row error lookup, HasErrors and MaxLength.
        /// </summary>
        private readonly Dictionary<string, DataRowProperties> _dataRowPropertyMap;
        /// <summary>
        /// Child model lists by property name. HasErrors checks them in depth and ClearCustomErrors
        /// clears them in depth.
        /// </summary>
        private readonly Dictionary<string, IList> _modelListPropertyMap;
        private string _error;

        /// <summary>
        /// Pairs the wrapper that holds the row with the column the model property is bound to.
        /// Either may be null; ResolveDataRowError then reports no error.
        /// </summary>
        private class DataRowProperties
        {
            public DataRowWrapper DataRowWrapper { get; set; }
            public DataColumnDescriptor ColumnDescriptor { get; set; }
        }

        #region Constructors

        /// <summary>
        /// Without a data service, CreateNewModel and CreateNewModelCollection never try to load
        /// missing related rows.
        /// </summary>
        public Model() : this(null)
        {
        }

        /// <summary>
        /// CustomErrors and both maps are built here, so they are never null for the rest of the
        /// model's life.
        /// </summary>
        public Model(ICommonDataService dataService) : base(dataService)
        {
            CustomErrors = new Dictionary<string, string>();

            _dataRowPropertyMap = new Dictionary<string, DataRowProperties>();
            _modelListPropertyMap = new Dictionary<string, IList>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///   Fetches the value for the current column. This method exists to provide
        ///   dynamic access to the underlying data row. If propertyName does not exist
        ///   as a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to fetch.</param>
        /// <returns>Value for the column.</returns>
        public virtual bool GetDynamicBoolean(string propertyName)
        {
            // Dynamic access always reads the local field location, never a related row.
            return GetValue_Bool(propertyName, FieldLocation.Local);
        }

        /// <summary>
        ///   Sets the value for the specified column on the underlying data row. This
        ///   provides dynamic access to the data row, if the propertyName is not the name
        ///   of a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to modify.</param>
        /// <param name = "value">New value to give the column.</param>
        public virtual void SetDynamicBoolean(string propertyName, bool value)
        {
            SetValue_Bool(propertyName, value, FieldLocation.Local);
        }

        /// <summary>
        ///   Fetches the Object stored in the column. This method exists to provide
        ///   dynamic access to the underlying data row. If propertyName does not exist
        ///   as a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column.</param>
        /// <returns>Object stored in the data row.</returns>
        public virtual object GetDynamicObject(string propertyName)
        {
            return GetValue_Object(propertyName, FieldLocation.Local);
        }

        /// <summary>
        ///   Sets the value for the specified column on the underlying data row. This
        ///   provides dynamic access to the data row, if the propertyName is not the name
        ///   of a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to modify.</param>
        /// <param name = "value">New Object for the column.</param>
        public virtual void SetDynamicObject(string propertyName, object value)
        {
            SetValue_Object(propertyName, value, FieldLocation.Local);
        }

        /// <summary>
        ///   Fetches the value for the current column. This method exists to provide
        ///   dynamic access to the underlying data row. If propertyName does not exist
        ///   as a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to fetch.</param>
        /// <returns>Value for the column.</returns>
        public virtual byte[] GetDynamicByteArray(string propertyName)
        {
            return GetValue_ByteArray(propertyName, FieldLocation.Local);
        }

        /// <summary>
        ///   Sets the value for the specified column on the underlying data row. This
        ///   provides dynamic access to the data row, if the propertyName is not the name
        ///   of a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to modify.</param>
        /// <param name = "value">New value to give the column.</param>
        public virtual void SetDynamicByteArray(string propertyName, byte[] value)
        {
            SetValue_ByteArray(propertyName, value, FieldLocation.Local);
        }

        /// <summary>
        ///   Fetches the value for the current column. This method exists to provide
        ///   dynamic access to the underlying data row. If propertyName does not exist
        ///   as a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to fetch.</param>
        /// <returns>Value for the column.</returns>
        public virtual Guid GetDynamicGuid(string propertyName)
        {
            return GetValue_Guid(propertyName, FieldLocation.Local);
        }

        /// <summary>
        ///   Sets the value for the specified column on the underlying data row. This
        ///   provides dynamic access to the data row, if the propertyName is not the name
        ///   of a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to modify.</param>
        /// <param name = "value">New value to give the column.</param>
        public virtual void SetDynamicGuid(string propertyName, Guid value)
        {
            SetValue_Guid(propertyName, value, FieldLocation.Local);
        }

        /// <summary>
        ///   Fetches the value for the current column. This method exists to provide
        ///   dynamic access to the underlying data row. If propertyName does not exist
        ///   as a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to fetch.</param>
        /// <returns>Value for the column.</returns>
        public virtual int GetDynamicInt(string propertyName)
        {
            return GetValue_Int(propertyName, FieldLocation.Local);
        }

        /// <summary>
        ///   Sets the value for the specified column on the underlying data row. This
        ///   provides dynamic access to the data row, if the propertyName is not the name
        ///   of a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to modify.</param>
        /// <param name = "value">New value to give the column.</param>
        public virtual void SetDynamicInt(string propertyName, int value)
        {
            SetValue_Int(propertyName, value, FieldLocation.Local);
        }

        /// <summary>
        ///   Fetches the value for the current column. This method exists to provide
        ///   dynamic access to the underlying data row. If propertyName does not exist
        ///   as a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to fetch.</param>
        /// <returns>Value for the column.</returns>
        public virtual decimal GetDynamicDecimal(string propertyName)
        {
            return GetValue_Decimal(propertyName, FieldLocation.Local);
        }

        /// <summary>
        ///   Sets the value for the specified column on the underlying data row. This
        ///   provides dynamic access to the data row, if the propertyName is not the name
        ///   of a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to modify.</param>
        /// <param name = "value">New value to give the column.</param>
        public virtual void SetDynamicDecimal(string propertyName, decimal value)
        {
            SetValue_Decimal(propertyName, value, FieldLocation.Local);
        }

        /// <summary>
        ///   Fetches the value for the current column. This method exists to provide
        ///   dynamic access to the underlying data row. If propertyName does not exist
        ///   as a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to fetch.</param>
        /// <returns>Value for the column.</returns>
        public virtual DateTime GetDynamicDateTime(string propertyName)
        {
            return GetValue_DateTime(propertyName, FieldLocation.Local);
        }

        /// <summary>
        ///   Sets the value for the specified column on the underlying data row. This
        ///   provides dynamic access to the data row, if the propertyName is not the name
        ///   of a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to modify.</param>
        /// <param name = "value">New value to give the column.</param>
        public virtual void SetDynamicDateTime(string propertyName, DateTime value)
        {
            SetValue_DateTime(propertyName, value, FieldLocation.Local);
        }

        /// <summary>
        ///   Fetches the value for the current column. This method exists to provide
        ///   dynamic access to the underlying data row. If propertyName does not exist
        ///   as a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to fetch.</param>
        /// <returns>Value for the column.</returns>
        public virtual DateTime GetDynamicSmallDateTime(string propertyName)
        {
            return GetValue_SmallDateTime(propertyName, FieldLocation.Local);
        }

        /// <summary>
        ///   Sets the value for the specified column on the underlying data row. This
        ///   provides dynamic access to the data row, if the propertyName is not the name
        ///   of a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to modify.</param>
        /// <param name = "value">New value to give the column.</param>
        public virtual void SetDynamicSmallDateTime(string propertyName, DateTime value)
        {
            SetValue_SmallDateTime(propertyName, value, FieldLocation.Local);
        }

        /// <summary>
        ///   Fetches the value for the current column. This method exists to provide
        ///   dynamic access to the underlying data row. If propertyName does not exist
        ///   as a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to fetch.</param>
        /// <returns>Value for the column.</returns>
        public virtual string GetDynamicString(string propertyName)
        {
            return GetValue_String(propertyName, FieldLocation.Local);
        }

        /// <summary>
        ///   Sets the value for the specified column on the underlying data row. This
        ///   provides dynamic access to the data row, if the propertyName is not the name
        ///   of a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to modify.</param>
        /// <param name = "value">New value to give the column.</param>
        public virtual void SetDynamicString(string propertyName, string value)
        {
            SetValue_String(propertyName, value, FieldLocation.Local);
        }

        /// <summary>
        ///   Fetches the value for the current column. This method exists to provide
        ///   dynamic access to the underlying data row. If propertyName does not exist
        ///   as a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to fetch.</param>
        /// <returns>Value for the column.</returns>
        public virtual int? GetDynamicNullableInt(string propertyName)
        {
            return GetValue_NullableInt(propertyName, FieldLocation.Local);
        }

        /// <summary>
        ///   Sets the value for the specified column on the underlying data row. This
        ///   provides dynamic access to the data row, if the propertyName is not the name
        ///   of a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to modify.</param>
        /// <param name = "value">New value to give the column.</param>
        public virtual void SetDynamicNullableInt(string propertyName, int? value)
        {
            SetValue_NullableInt(propertyName, value, FieldLocation.Local);
        }

        /// <summary>
        ///   Fetches the value for the current column. This method exists to provide
        ///   dynamic access to the underlying data row. If propertyName does not exist
        ///   as a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to fetch.</param>
        /// <returns>Value for the column.</returns>
        public virtual decimal? GetDynamicNullableDecimal(string propertyName)
        {
            return GetValue_NullableDecimal(propertyName, FieldLocation.Local);
        }

        /// <summary>
        ///   Sets the value for the specified column on the underlying data row. This
        ///   provides dynamic access to the data row, if the propertyName is not the name
        ///   of a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to modify.</param>
        /// <param name = "value">New value to give the column.</param>
        public virtual void SetDynamicNullableDecimal(string propertyName, decimal? value)
        {
            SetValue_NullableDecimal(propertyName, value, FieldLocation.Local);
        }

        /// <summary>
        ///   Fetches the value for the current column. This method exists to provide
        ///   dynamic access to the underlying data row. If propertyName does not exist
        ///   as a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to fetch.</param>
        /// <returns>Value for the column.</returns>
        public virtual bool? GetDynamicNullableBoolean(string propertyName)
        {
            return GetValue_NullableBool(propertyName, FieldLocation.Local);
        }

        /// <summary>
        ///   Sets the value for the specified column on the underlying data row. This
        ///   provides dynamic access to the data row, if the propertyName is not the name
        ///   of a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to modify.</param>
        /// <param name = "value">New value to give the column.</param>
        public virtual void SetDynamicNullableBoolean(string propertyName, bool? value)
        {
            SetValue_NullableBool(propertyName, value, FieldLocation.Local);
        }

        /// <summary>
        ///   Fetches the value for the current column. This method exists to provide
        ///   dynamic access to the underlying data row. If propertyName does not exist
        ///   as a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to fetch.</param>
        /// <returns>Value for the column.</returns>
        public virtual DateTime? GetDynamicNullableDateTime(string propertyName)
        {
            return GetValue_NullableDateTime(propertyName, FieldLocation.Local);
        }

        /// <summary>
        ///   Sets the value for the specified column on the underlying data row. This
        ///   provides dynamic access to the data row, if the propertyName is not the name
        ///   of a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to modify.</param>
        /// <param name = "value">New value to give the column.</param>
        public virtual void SetDynamicNullableDateTime(string propertyName, DateTime? value)
        {
            SetValue_NullableDateTime(propertyName, value, FieldLocation.Local);
        }

        /// <summary>
        ///   Fetches the value for the current column. This method exists to provide
        ///   dynamic access to the underlying data row. If propertyName does not exist
        ///   as a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to fetch.</param>
        /// <returns>Value for the column.</returns>
        public virtual DateTime? GetDynamicNullableSmallDateTime(string propertyName)
        {
            return GetValue_NullableSmallDateTime(propertyName, FieldLocation.Local);
        }

        /// <summary>
        ///   Sets the value for the specified column on the underlying data row. This
        ///   provides dynamic access to the data row, if the propertyName is not the name
        ///   of a column on the underlying data row an exception will be thrown.
        /// </summary>
        /// <param name = "propertyName">Name of the column to modify.</param>
        /// <param name = "value">New value to give the column.</param>
        public virtual void SetDynamicNullableSmallDateTime(string propertyName, DateTime? value)
        {
            SetValue_NullableSmallDateTime(propertyName, value, FieldLocation.Local);
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///   Returns true if this model or any nested pieces contain errors, false otherwise.
        /// </summary>
        /// <returns>True if errors exist, false otherwise</returns>
        public override bool HasErrors()
        {
            // See if we have errors in the model
            if (!string.IsNullOrEmpty(Error))
            {
                // A model-level error wins. That includes the row's RowError, which Error returns
                // when no explicit error is set.
                return true;
            }

            // See if we have errors in the custom errors
            foreach (var kvp in CustomErrors)
            {
                // A key kept with a null or empty message does not count as an error.
                if (!string.IsNullOrEmpty(kvp.Value))
                {
                    return true;
                }
            }

            // See if we have errors in the DataRows
            foreach (var kvp in _dataRowPropertyMap)
            {
                // Only properties defined through DefineDataRowProperty are checked. Errors on
                // other columns of the row are not seen here.
                if (!string.IsNullOrEmpty(ResolveDataRowError(kvp.Key)))
                {
                    return true;
                }
            }

            // See if we have errors in the children model lists
            foreach (KeyValuePair<string, IList> kvp in _modelListPropertyMap)
            {
                // Recursion stops at the first child with errors. Items that are not IModel are
                // skipped.
                foreach (object o in kvp.Value)
                {
                    IModel model = o as IModel;
                    if (model != null && model.HasErrors())
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        ///   A way to retrieve the settings for a specific column in the underlying data
        ///   source.
        /// </summary>
        /// <param name = "propertyName">Model property to lookup.</param>
        /// <returns>Settings for the column.</returns>
        public DataColumnDescriptor GetDescriptorInformation(string propertyName)
        {
            DataColumnDescriptor value = null;

            DataRowProperties drProperties;
            // An undefined property yields null, so MaxLength then returns null.
            if (_dataRowPropertyMap.TryGetValue(propertyName, out drProperties))
            {
                value = drProperties.ColumnDescriptor;
            }

            return value;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        ///   Give a function a chance to change the column names
        ///   that a Model uses for error lookup.
        /// </summary>
        public static Func<string, string> ConvertColumnNameForError { get; set; }

        /// <summary>
        ///   Helps support databinding - gets a string with any errors
        ///   that exist on the row.
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        public string this[string columnName]
        {
            get
            {
                // Read once into a local so a concurrent reset to null cannot hit between the
                // check and the call.
                var temp = ConvertColumnNameForError;

                if (temp != null)
                {
                    // The converted name is used for both the custom error lookup and the data row
                    // lookup, so the converter must return keys as they were defined.
                    return ResolvePropertyError(temp(columnName));
                }
                return ResolvePropertyError(columnName);
            }
        }

        /// <summary>
        ///   Gets or sets the error for this model instance.
        /// </summary>
        [Bindable(false)]
        [Browsable(false)]
        public string Error
        {
            get
            {
                // An empty explicit error falls back to the row's RowError. So setting Error to ""
                // does not hide a row error.
                if (string.IsNullOrEmpty(_error) && DataSourceRow != null)
                {
                    return DataSourceRow.RowError;
                }
                return _error;
            }
            set { _error = value; }
        }

        public virtual int? MaxLength(string propertyName)
        {
            DataColumnDescriptor descriptor = GetDescriptorInformation(propertyName);
            // The descriptor's Precision is used as the maximum length. Example: a column with
            // Precision 50 gives 50; an undefined property gives null.
            return descriptor == null ? null : (int?) descriptor.Precision;
        }

        #region Protected Methods

        /// <summary>
        /// Contains a collection of <see cref="string"/> and <see cref="string"/> errors. The
        /// key of the dictionary is the name of the field that the message relates to e.g. 
        /// first_name. The value is the displayable message when an error occurs for the field e.g.
        /// First Name is required. 
        /// </summary>
        protected Dictionary<string, string> CustomErrors { get; private set; }

        /// <summary>
        /// Override for dispose to allow proper cleanup.
        /// </summary>
        /// <param name="disposing">True indicates the method was called from Dispose, false indicates the method was called from the finalizer.</param>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                // Dropping the handlers releases the subscribers that this model keeps reachable
                // through the event.
                PropertyChanged = null;
            }
            _disposed = true;

            // Base cleanup runs last, after this class has marked itself disposed.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Method that will define a data row property and allow the model
        /// to fetch error information specific to that data row. The propertyName 
        /// does not need to match the name of the column on the underlying data row.
        /// </summary>
        /// <param name="propertyName">Name of the model property.</param>
        /// <param name="dataRowWrapper">Object that contains the data row that holds the property represented by propertyName.</param>
        /// <param name="columnDescriptor">Column that the propertyName is bound to.</param>
        protected void DefineDataRowProperty(string propertyName, DataRowWrapper dataRowWrapper, DataColumnDescriptor columnDescriptor)
        {
            // Calling it again for the same name replaces the earlier binding instead of throwing.
            _dataRowPropertyMap[propertyName] = new DataRowProperties { DataRowWrapper = dataRowWrapper, ColumnDescriptor = columnDescriptor };
        }

        /// <summary>
        /// Method that will define a model list property and allow the model to
        /// fetch error information specific to all children model objects.
        /// </summary>
        /// <param name="propertyName">Name of the model property.</param>
        /// <param name="modelList">List of model objects that have a 1:m relationship with the this model.</param>
        protected void DefineDataRowProperty(string propertyName, IList modelList)
        {
            // The list is held by reference, so items added later are still seen by HasErrors and
            // ClearCustomErrors.
            _modelListPropertyMap[propertyName] = modelList;
        }

        /// <summary>
        /// Used to reset any custom errors that were added as part of an error
        /// override call.
        /// </summary>
        public virtual void ClearCustomErrors()
        {
            // This also clears the explicit Error. Errors stored on the DataRow itself stay, so
            // Error may still return RowError afterwards.
            CustomErrors.Clear();
            Error = null;

            foreach (KeyValuePair<string, IList> kvp in _modelListPropertyMap)
            {
                foreach (object o in kvp.Value)
                {
                    // Only Model children are cleared. Other IModel items keep their custom
                    // errors.
                    Model model = o as Model;
                    if (model != null)
                    {
                        model.ClearCustomErrors();
                    }
                }
            }
        }

        void IPropertyError.SetCustomError(string key, string error)
        {
            // Overwrites any existing message for the key. A null message is kept but does not
            // count as an error.
            CustomErrors[key] = error;
        }

        void IPropertyError.RemoveCustomError(string key)
        {
            CustomErrors.Remove(key);
        }

        /// <summary>
        /// This method is provided to cover the scenario in
        /// which a model does not yet contain enough information to fully resolve 
        /// a given property. This method is equivalent to the DataRow.GetColumnError
        /// </summary>
        /// <param name="propertyName">Name of the property to check for errors.</param>
        /// <returns>String value of any errors that exist, null indicates no errors.</returns>
        protected virtual string ResolvePropertyError(string propertyName)
        {
            // Custom errors take priority over the column error stored on the DataRow for the same
            // property.
            string error = ResolveCustomErrors(propertyName);
            if (!string.IsNullOrEmpty(error))
            {
                return error;
            }

            error = ResolveDataRowError(propertyName);
            if (!string.IsNullOrEmpty(error))
            {
                return error;
            }

            // Null rather than the string.Empty that ResolveDataRowError returns, so "no error" is
            // null for data binding.
            return null;
        }

        /// <summary>
        /// Fires the PropertyChanged event handler, or if they were suspended, 
        /// adds the argument to a list of changes that will be fired when 
        /// ResumeNotificationChanges is called.
        /// </summary>
        /// <param name="args">Argument to pass to the PropertyChanged
        /// handlers</param>
        /// <param name="forceNotificationToFire">If true, the event will fire even if it has been suspended.</param>
        protected virtual void NotifyPropertyChanged(PropertyChangedEventArgs args, bool forceNotificationToFire)
        {
            // While suspended, only the first args for each property name are queued; later
            // changes to the same property merge into that one notification.
            if (!forceNotificationToFire
                && _suspendedNotifications != null)
            {
                if (!_suspendedNotifications.ContainsKey(args.PropertyName))
                {
                    _suspendedNotifications.Add(args.PropertyName, args);
                }
            }
            else
            {
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    // The handler is copied first so an unsubscribe between the null check and the
                    // call cannot cause a NullReferenceException.
                    handler(this, args);
                }
            }
        }

        /// <summary>
        /// Invokes the NotifyPropertyChanged method with forceNotificationToFire as false
        /// </summary>
        /// <param name="args">Argument to pass to the PropertyChanged
        /// handlers</param>
        protected void NotifyPropertyChanged(PropertyChangedEventArgs args)
        {
            NotifyPropertyChanged(args, false);
        }

        /// <summary>
        /// Causes any call to NotifyPropertyChanged to stored for further
        /// consideration until ResumedNotificationChanges is called.
        /// </summary>
        protected void SuspendNotificationChanges()
        {
            // Calling it again while already suspended discards the queued notifications that have
            // not fired yet.
            _suspendedNotifications = new Dictionary<string, PropertyChangedEventArgs>();
        }

        /// <summary>
        /// Causes any suspended PropertyChanged notifications to be fired again.
        /// </summary>
        protected void ResumeNotificationChanges()
        {
            // Suspension ends before any handler runs, so changes made by handlers fire right away
            // instead of being queued.
            var handler = PropertyChanged;                
            var notifications = _suspendedNotifications;
            _suspendedNotifications = null;

            if (handler != null && notifications != null)
            {
                // Each queued property fires once, in the order it was first raised. With no
                // handlers, the queue is dropped silently.
                foreach (var item in notifications)
                {
                    handler(this, item.Value);
                }
            }
        }

        #endregion

        private string ResolveCustomErrors(string propertyName)
        {
            string value;
            CustomErrors.TryGetValue(propertyName, out value);
            return value;
        }

        private string ResolveDataRowError(string propertyName)
        {
            DataRowProperties drProperties;
            _dataRowPropertyMap.TryGetValue(propertyName, out drProperties);

            // Skipping GetColumnError when the row reports no errors avoids a lookup on every
            // binding query. string.Empty means no error.
            if (drProperties == null ||
                drProperties.DataRowWrapper == null ||
                drProperties.DataRowWrapper.DataSourceRow == null ||
                !drProperties.DataRowWrapper.DataSourceRow.HasErrors ||
                drProperties.ColumnDescriptor == null)
            {
                return string.Empty;
            }

            return drProperties.DataRowWrapper.DataSourceRow.GetColumnError(drProperties.ColumnDescriptor.ColumnName);
        }
    }
}
