namespace TelveTro.Common.Models {
   using System;
   using System.ComponentModel;
   using System.Collections.Generic;
   using System.Data;
   using System.Globalization;

   /// <summary>
   /// A <see cref="DataRowWrapper"/> is a wrapper around a data row - it can be bound to
   /// a control and use the data row as its data source. It allows for the stated
   /// bound control to cache local values for all fields whose corresponding columns
   /// in the data row are of the allowable data types. If those local fields are passed
   /// to a data row, they are used as the data source for the entity that the data row
   /// represents.
   /// </summary>
   public class DataRowWrapper : IEditableObject, IModel {
      #region nested type
      /// <summary>
      /// Delegate for parsing a string value to its value type
      /// </summary>
      /// <typeparam name="T">The value type</typeparam>
      /// <param name="val">The value to parse</param>
      /// <returns>The parsed value</returns>
      private delegate T ParseType<T>(string val);
      #endregion

      #region nested type
      /// <summary>
      /// Defines the direction of the flow of data in a call to <see cref="DataRowWrapper.TransferDataBetweenDataRowAndCache"/>
      /// </summary>
      private enum TransferDirection {
         /// <summary>
         /// Transfer data from the local cache to the data source row
         /// </summary>
         LocalToDataSourceRow,
         /// <summary>
         /// Transfer data from the data source row to the local cache
         /// </summary>
         DataSourceRowToLocal
      }
      #endregion

      #region private instance fields
      /// <summary>
      /// Null means values are served from and written to the local cache.
      /// </summary>
      private DataRow _dataSourceRow;
      private bool _useDefaultValuesForNoncachedFields;
      /// <summary>
      /// Default returned for Guid fields that have no value, and written to rows for Guid columns
      /// that are not cached when defaults are requested.
      /// </summary>
      private static readonly Guid _defaultGuidValue = Guid.Empty;
      private const decimal DefaultDecimalValue = 0M;
      /// <summary>
      /// This is read once, when the type is initialized. Every DateTime default in this class is
      /// that single moment, not the time of the call.
      /// </summary>
      private static readonly DateTime _defaultDateTimeValue = DateTime.Now;
      private const object DefaultObjectValue = null;
      private const byte[] DefaultByteArrayValue = null;
      private const Int32 DefaultIntValue = 0;
      private const bool DefaultBoolValue = false;
      private const string DefaultStringValue = null;
      /// <summary>
      /// Kept null until first use so AttachNewDataSourceRowToModel can tell whether anything was
      /// cached.
      /// </summary>
      private LocalFieldsInfo _localFields;
      /// <summary>
      /// Non-null exactly while an IEditableObject edit is open. The setters and the DataSourceRow
      /// setter check this to decide on auto-commit.
      /// </summary>
      private LocalFieldsInfo _originalFieldValues;
      /// <summary>
      /// This stays null until UseTablesInAddOperation is first called.
      /// </summary>
      private List<string> _tablesUsedInAdd;
      #endregion

      #region constructors
      #endregion //end constructors

      #region static member(s)
      /// <summary>
      /// Whitespace-only text counts as empty: null, "" and "   " give false, and " a " gives true.
      /// </summary>
      protected static bool HaveMeaningfulData(string data) {
         if (data == null) {
            return false;
         }

         // Trim is applied first so a string of spaces is treated the same as an empty string.
         return !string.IsNullOrEmpty(data.Trim());
      }
      #endregion //end static member(s)

      #region events

      /// <summary>
      /// Event raised when the <see cref="DataRowWrapper"/> or its delivered instance has changed.
      /// </summary>
      public event EventHandler ModelChanged;

      public event EventHandler CreateNewRow;

      #endregion

      #region properties

      /// <summary>
      /// Gets or sets the <see cref="DataRow"/> wrapped by this instance.
      /// </summary>
      [Bindable(false)]
      [Browsable(false)]
      public virtual DataRow DataSourceRow {
         get {
            return _dataSourceRow;
         }

         set {
            _dataSourceRow = value;

            // A non-null snapshot means an IEditableObject edit is open. A row attached during
            // that edit is put into edit mode too, so CancelEdit can discard what is written to
            // it. Setting null does nothing to the previously attached row.
            if (_dataSourceRow != null && _originalFieldValues != null) {
               _dataSourceRow.BeginEdit();
            }
         }
      }

      [Bindable(false)]
      [Browsable(false)]
      public bool IgnoreBeginEditCall { get; set; }

      [Bindable(false)]
      [Browsable(false)]
      public bool CreateNewRowIfNull { get; set; }

      #endregion
      #region private properties

      /// <summary>
      /// The cache is created lazily. After ResetLocalFieldsCached, the next get or set starts a
      /// fresh, empty cache.
      /// </summary>
      private LocalFieldsInfo LocalFields {
         get {
            if (_localFields == null) {
               _localFields = new LocalFieldsInfo();
            }

            return _localFields;
         }
      }
      #endregion

      #region methods

      public List<string> GetTablesToUseInAddOperation() {
         return _tablesUsedInAdd;
      }

      /// <summary>
      /// Names are appended, and duplicates are kept. The list is created on the first call, so
      /// GetTablesToUseInAddOperation returns null until then.
      /// </summary>
      public void UseTablesInAddOperation(params string[] tableNames) {
         if (_tablesUsedInAdd == null) {
            _tablesUsedInAdd = new List<string>();
         }

         // AddRange throws when tableNames is null, which happens if a caller passes a null array
         // explicitly.
         _tablesUsedInAdd.AddRange(tableNames);
      }

      /// <summary>
      /// Updates the data row associated with this DataRowWrapper.
      /// </summary>
      /// <param name="row">The new data row.</param>
      /// <remarks>
      /// This method is used primarily when calling TransferDataBetweenDataRowAndCache will not work
      /// for some reason. The <paramref name="row"/> passed in will be the representative
      /// <see cref="DataRow"/> for this instance until this method is called again or
      /// until the <see cref="DataSourceRow"/> property is set.
      /// </remarks>
      public void UpdateModelsDataRow(DataRow row) {
         // Values cached while no row was attached are dropped here without being copied into the
         // new row. When a row was already attached, the cache is kept.
         if (DataSourceRow == null) {
            ResetLocalFieldsCached();
         }

         DataSourceRow = row;
      }

      /// <summary>
      /// Attaches a newly made <see cref="DataRow"/> to this <see cref="DataRowWrapper"/>.
      /// </summary>
      /// <param name="row">The row.</param>
      /// <param name="defaultUnsetFields">Sets unset fields to their default values.  Set this to 'true'
      /// if adding a row to dataview that has been cancelled from an edit, for
      /// example.</param>
      /// <remarks>
      /// See remarks for the overload method.
      /// </remarks>
      public void AttachNewDataSourceRowToModel(DataRow row, bool defaultUnsetFields) {
         // Both checks run before anything is changed, so a failed call leaves the attached row
         // and the cache untouched.
         if (row == null) {
            throw new ArgumentException("The data source row to be attached can not be null.");
         }

         // _localFields is read directly rather than through LocalFields, because the property
         // would create an empty cache and hide the fact that nothing was cached.
         if (_localFields == null) {
            throw new ArgumentException("There are no local fields to transfer to the data source row.");
         }

         // When true, columns with no cached value get a default written, using 0, false, null,
         // Guid.Empty, the DateTime above, or the nullable branch. When false, such columns are
         // left as the row already holds them.
         _useDefaultValuesForNoncachedFields = defaultUnsetFields;

         // The row must be assigned before the transfer, so that an open edit also begins a row
         // edit and the cached values land as proposed values.
         DataSourceRow = row;

         TransferDataBetweenDataRowAndCache(DataSourceRow, TransferDirection.LocalToDataSourceRow);

         // The cache is dropped only after its values are in the row. Otherwise they would be
         // copied again onto the next row attached.
         ResetLocalFieldsCached();

         // The flag is turned back off so a later DetachDataSourceRowFromModel or attach without
         // defaults does not write defaults.
         _useDefaultValuesForNoncachedFields = false;
      }

      /// <summary>
      /// Attaches a newly made <see cref="DataRow"/> to this <see cref="DataRowWrapper"/>.
      /// </summary>
      /// <param name="row">The row.</param>
      /// <remarks>Any columns in the row that are present in the current <see cref="LocalFieldsInfo"/>
      /// object will be transferred to their respective columns.  Any fields that are present
      /// in the current <see cref="LocalFieldsInfo"/> instance that do not have a corollary
      /// column in the delivered <paramref name="row"/> will remain untouched.</remarks>
      /// <exception cref="ArgumentException"><paramref name="row"/> is <see langword="null"/></exception>
      /// <exception cref="ArgumentException">The local fields
      /// for this model are null and can not be transfered to the new data source row.</exception>
      public void AttachNewDataSourceRowToModel(DataRow row) {
         AttachNewDataSourceRowToModel(row, false);
      }

      /// <summary>
      /// Detaches the current <see cref="DataRow"/> from this <see cref="DataRowWrapper"/>.
      /// </summary>
      /// <remarks>The local fields are updated with the information from the attached row,
      /// and then the internal data row reference set to null.</remarks>
      public void DetachDataSourceRowFromModel() {
         if (DataSourceRow == null) {
            return;
         }

         _useDefaultValuesForNoncachedFields = false;
         // The cache is not cleared first. Each column of the row overwrites its own entry, and
         // entries for names the row lacks stay as they were.
         TransferDataBetweenDataRowAndCache(DataSourceRow, TransferDirection.DataSourceRowToLocal);

         // The row is released only after its values are cached, so the getters then read the same
         // values from the cache.
         DataSourceRow = null;
      }

      /// <summary>
      /// Deletes the row from the <see cref="DataSourceRow">Data source row.</see>
      /// </summary>
      /// <returns>true if the row was successfully delete, otherwise false.</returns>
      public virtual bool DeleteRecord() {
         // Only a wrapped row can be deleted. Without one, the result is false and nothing
         // changes.
         if (_dataSourceRow == null) {
            return false;
         }

         // Any exception from Delete, such as a row already deleted, is turned into false. The row
         // keeps whatever state it reached.
         try {
            _dataSourceRow.Delete();
         }
         catch {
            return false;
         }

         return true;
      }

      /// <summary>
      /// Resets the data source row to have default values.
      /// </summary>
      /// <remarks>It is up to the developer to rewire any data fields relevant to the
      /// model instance following a call to this method if that data row is
      /// still supposed to be attached to the model.</remarks>
      public virtual void ResetDataSourceRow() {
         if (_dataSourceRow == null) {
            return;
         }

         // Read-only columns are skipped because assigning them throws. All other columns get
         // their DefaultValue, which is DBNull when the column sets no default.
         foreach (DataColumn column in DataSourceRow.Table.Columns) {
            if (column.ReadOnly) {
               continue;
            }

            // The assignment is not wrapped in BeginEdit/EndEdit. An open row edit keeps these
            // values as proposed.
            _dataSourceRow[column.ColumnName] = column.DefaultValue;
         }
      }

      /// <summary>
      /// Gets the name of the property mapped to a data source accessor or field.
      /// </summary>
      /// <param name="propertyName">Name of the property.</param>
      public virtual string GetDataPropertyName(string propertyName) {
         return string.Empty;
      }

      public virtual bool HasErrors() {
         return false;
      }

      /// <summary>
      /// Gets a <see cref="DataRow"/> representing a 1-1 relationship with the <see cref="DataSourceRow"/>.
      /// </summary>
      /// <param name="relationshipName">The <see cref="DataRelation"/> object name.</param>
      /// <returns>A <see cref="DataRow"/> from the 'child' data table of the <see cref="DataSourceRow"/>
      /// or <see langword="null"/>.</returns>
      public DataRow GetRelatedDataRow(string relationshipName) {
         DataRow dataRow = DataSourceRow;

         // With no row attached there are no child rows, so null is returned rather than throwing.
         if (dataRow == null) {
            return null;
         }

         DataRow[] rows = dataRow.GetChildRows(relationshipName);

         // Only the first child row is returned. Any further children for the relation are
         // ignored.
         if (rows.Length != 0) {
            return rows[0];
         }

         return null;
      }

      /// <summary>
      /// Gets all the 'child' rows from the <see cref="DataSourceRow"/> for a relationship
      /// of the name delivered.
      /// </summary>
      /// <param name="relationshipName">The <see cref="DataRelation"/> object name.</param>
      /// <returns>An array of <see cref="DataRow"/> objects containing all the rows
      /// within a relationship referenced by the <i>delivered string in</i>
      /// <paramref name="relationshipName"/>.</returns>
      public DataRow[] GetChildRows(string relationshipName) {
         DataRow dataRow = DataSourceRow;

         // A new empty array is returned instead of null, so callers can loop over the result
         // without a check.
         if (dataRow == null) {
            return new DataRow[0];
         }

         // An unknown relation name throws from GetChildRows when a row is attached.
         return dataRow.GetChildRows(relationshipName);
      }

      /// <summary>
      /// Gets an object value from the data source row or, if there is none,
      /// from the local cache using the delivered key value.
      /// </summary>
      /// <param name="fieldName">The name of the field.</param>
      /// <returns>Default is <see langword="null"/>.</returns>
      protected object GetValue_Object(string fieldName) {
         return GetValue_Object(fieldName, DefaultObjectValue, FieldLocation.DataSource);
      }

      protected object GetValue_Object(string fieldName, object defaultValue) {
         return GetValue_Object(fieldName, defaultValue, FieldLocation.DataSource);
      }


      /// <summary>
      /// Gets an object value from the given field location.
      /// </summary>
      /// <param name="fieldName">The name of the field.</param>
      /// <param name="fieldLocation">The field location.</param>
      protected object GetValue_Object(string fieldName, FieldLocation fieldLocation) {
         return GetValue_Object(fieldName, DefaultObjectValue, fieldLocation);
      }

      protected object GetValue_Object(string fieldName, object defaultValue, FieldLocation fieldLocation) {
         // Object fields use the object cache. The delegate returns null, but any value is already
         // an object, so it is never reached.
         return GetValue_ValueType<object>(fieldName, defaultValue, fieldLocation, LocalFields.ObjectValues, (string val) => { return null; });
      }



      /// <summary>
      /// Attempts to store the delivered <paramref name="value"/> using the given <paramref name="fieldName"/>
      /// in the data source row or a local collection to be easily retrieved.
      /// </summary>
      protected void SetValue_Object(string fieldName, object value) {
         SetValue_Object(fieldName, value, FieldLocation.DataSource);
      }

      /// <summary>
      /// Attempts to store the delivered <paramref name="value"/> using the given <paramref name="fieldName"/>
      /// in the data source row or a local collection to be easily retrieved.
      /// </summary>
      protected void SetValue_Object(string fieldName, object value, FieldLocation fieldLocation) {
         SetValue(fieldName, value, fieldLocation, LocalFields.ObjectValues);
      }






      protected byte[] GetValue_ByteArray(string fieldName) {
         return GetValue_ByteArray(fieldName, DefaultByteArrayValue, FieldLocation.DataSource);
      }

      protected byte[] GetValue_ByteArray(string fieldName, byte[] defaultValue) {
         return GetValue_ByteArray(fieldName, defaultValue, FieldLocation.DataSource);
      }


      /// <summary>
      /// Gets a byte array value from the given field location.
      /// </summary>
      /// <param name="fieldName">The name of the field.</param>
      /// <param name="fieldLocation">The field location.</param>
      protected byte[] GetValue_ByteArray(string fieldName, FieldLocation fieldLocation) {
         return GetValue_ByteArray(fieldName, DefaultByteArrayValue, fieldLocation);
      }

      protected byte[] GetValue_ByteArray(string fieldName, byte[] defaultValue, FieldLocation fieldLocation) {
         // A row value that is not a byte array, for example a string, yields null through the
         // delegate.
         return GetValue_ValueType<byte[]>(fieldName, defaultValue, fieldLocation, LocalFields.ByteArrayValues, (string val) => { return null; });
      }



      /// <summary>
      /// Attempts to store the delivered <paramref name="value"/> using the given <paramref name="fieldName"/>
      /// in the data source row or a local collection to be easily retrieved.
      /// </summary>
      protected void SetValue_ByteArray(string fieldName, byte[] value) {
         SetValue_ByteArray(fieldName, value, FieldLocation.DataSource);
      }

      /// <summary>
      /// Attempts to store the delivered <paramref name="value"/> using the given <paramref name="fieldName"/>
      /// in the data source row or a local collection to be easily retrieved.
      /// </summary>
      protected void SetValue_ByteArray(string fieldName, byte[] value, FieldLocation fieldLocation) {
         SetValue(fieldName, value, fieldLocation, LocalFields.ByteArrayValues);
      }





      protected Guid GetValue_Guid(string fieldName) {
         return GetValue_Guid(fieldName, _defaultGuidValue, FieldLocation.DataSource);
      }

      protected Guid GetValue_Guid(string fieldName, Guid defaultValue) {
         return GetValue_Guid(fieldName, defaultValue, FieldLocation.DataSource);
      }


      /// <summary>
      /// Gets the <see cref="Guid"/> value.
      /// </summary>
      /// <remarks>Looks for its value field in the local cache if the <see cref="DataSourceRow">data source row</see>
      /// is null (which is in the detached data row state).</remarks>
      protected Guid GetValue_Guid(string fieldName, FieldLocation fieldLocation) {
         return GetValue_Guid(fieldName, _defaultGuidValue, fieldLocation);
      }

      protected Guid GetValue_Guid(string fieldName, Guid defaultValue, FieldLocation fieldLocation) {
         // A Guid column value of another type always becomes Guid.Empty instead of being parsed.
         return GetValue_ValueType<Guid>(fieldName, defaultValue, fieldLocation, LocalFields.GuidValues, (string val) => { return Guid.Empty; });
      }


      /// <summary>
      /// Sets the <see cref="Guid"/> value.
      /// </summary>
      protected void SetValue_Guid(string fieldName, Guid value) {
         SetValue_Guid(fieldName, value, FieldLocation.DataSource);
      }

      /// <summary>
      /// Sets the <see cref="Guid"/> value.
      /// </summary>
      protected void SetValue_Guid(string fieldName, Guid value, FieldLocation fieldLocation) {
         SetValue(fieldName, value, fieldLocation, LocalFields.GuidValues);
      }






      /// <summary>
      /// Gets the <see cref="Int32"/> value.
      /// </summary>
      /// <remarks>Looks for its value field in the local cache if the <see cref="DataSourceRow">data source row</see>
      /// is null (which is in the detached data row state).</remarks>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/>'s value is set to a type
      /// other than <see cref="Int32"/>.</exception>
      protected Int32 GetValue_Int(string fieldName) {
         return GetValue_Int(fieldName, DefaultIntValue, FieldLocation.DataSource);
      }


      protected Int32 GetValue_Int(string fieldName, Int32 defaultValue) {
         return GetValue_Int(fieldName, defaultValue, FieldLocation.DataSource);
      }


      protected Int32 GetValue_Int(string fieldName, FieldLocation fieldLocation) {
         return GetValue_Int(fieldName, DefaultIntValue, fieldLocation);
      }


      protected Int32 GetValue_Int(string fieldName, Int32 defaultValue, FieldLocation fieldLocation) {
         // The int parse uses Formatter.CurrentCulture and only runs when the row value is not
         // already Int32. Text such as "1,000" is then read according to that culture.
         return GetValue_ValueType<Int32>(fieldName, defaultValue, fieldLocation, LocalFields.IntValues, (string val) => { return Int32.Parse(val, Formatter.CurrentCulture); });
      }



      /// <summary>
      /// Sets the <see cref="Int32"/> value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="Int32"/>.</exception>
      protected void SetValue_Int(string fieldName, Int32 value) {
         SetValue_Int(fieldName, value, FieldLocation.DataSource);
      }

      /// <summary>
      /// Sets the <see cref="Int32"/> value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="Int32"/>.</exception>
      protected void SetValue_Int(string fieldName, Int32 value, FieldLocation fieldLocation) {
         SetValue(fieldName, value, fieldLocation, LocalFields.IntValues);
      }



      protected decimal GetValue_Decimal(string fieldName) {
         return GetValue_Decimal(fieldName, 0M, FieldLocation.DataSource);
      }


      protected decimal GetValue_Decimal(string fieldName, decimal defaultValue) {
         return GetValue_Decimal(fieldName, defaultValue, FieldLocation.DataSource);
      }


      /// <summary>
      /// Gets the <see cref="decimal"/> value.
      /// </summary>
      /// <remarks>Looks for its value field in the local cache if the <see cref="DataSourceRow">data source row</see>
      /// is null (which is in the detached data row state).</remarks>
      protected decimal GetValue_Decimal(string fieldName, FieldLocation fieldLocation) {
         return GetValue_Decimal(fieldName, decimal.Zero, fieldLocation);
      }

      protected decimal GetValue_Decimal(string fieldName, decimal defaultValue, FieldLocation fieldLocation) {
         return GetValue_ValueType<decimal>(fieldName, defaultValue, fieldLocation, LocalFields.DecimalValues, (string val) => { return decimal.Parse(val, CultureInfo.InvariantCulture); });
      }



      /// <summary>
      /// Sets the <see cref="decimal"/> value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="decimal"/>.</exception>
      protected void SetValue_Decimal(string fieldName, decimal value) {
         // Rounding to 2 places is on by default for the short overloads. Use the overload with
         // roundValueFirst to store more precision.
         SetValue_Decimal(fieldName, value, true, 2, FieldLocation.DataSource);
      }

      protected void SetValue_Decimal(string fieldName, decimal value, bool roundValueFirst, int decimals) {
         SetValue_Decimal(fieldName, value, roundValueFirst, decimals, FieldLocation.DataSource);
      }

      /// <summary>
      /// Sets the <see cref="decimal"/> value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="decimal"/>.</exception>
      protected void SetValue_Decimal(string fieldName, decimal value, FieldLocation fieldLocation) {
         SetValue_Decimal(fieldName, value, true, 2, fieldLocation);
      }

      protected void SetValue_Decimal(string fieldName, decimal value, bool roundValueFirst, int decimals, FieldLocation fieldLocation) {
         if (roundValueFirst) {
            // Math.Round on a decimal uses banker's rounding. With 2 decimals, 2.345 becomes 2.34
            // and 2.355 becomes 2.36. The rounded value is what gets compared against the row and
            // stored.
            value = Math.Round(value, decimals);
         }

         SetValue(fieldName, value, fieldLocation, LocalFields.DecimalValues);
      }





      /// <summary>
      /// Gets the <see cref="bool"/> value.
      /// </summary>
      /// <remarks>Looks for its value field in the local cache if the <see cref="DataSourceRow">data source row</see>
      /// is null (which is in the detached data row state).</remarks>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/>'s value is set to a type
      /// other than <see cref="bool"/>.</exception>
      protected bool GetValue_Bool(string fieldName) {
         return GetValue_Bool(fieldName, DefaultBoolValue);
      }

      protected bool GetValue_Bool(string fieldName, bool defaultValue) {
         return GetValue_Bool(fieldName, defaultValue, FieldLocation.DataSource);
      }


      protected bool GetValue_Bool(string fieldName, FieldLocation fieldLocation) {
         return GetValue_Bool(fieldName, DefaultBoolValue, fieldLocation);
      }


      protected bool GetValue_Bool(string fieldName, bool defaultValue, FieldLocation fieldLocation) {
         // bool.Parse accepts only "True" or "False" in any case, with surrounding spaces allowed.
         // Numeric text throws FormatException.
         return GetValue_ValueType<bool>(fieldName, defaultValue, fieldLocation, LocalFields.BoolValues, (string val) => { return System.Boolean.Parse(val); });
      }



      /// <summary>
      /// Sets the <see cref="bool"/> value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="bool"/>.</exception>
      protected void SetValue_Bool(string fieldName, bool value) {
         SetValue_Bool(fieldName, value, FieldLocation.DataSource);
      }

      /// <summary>
      /// Sets the <see cref="bool"/> value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="bool"/>.</exception>
      protected void SetValue_Bool(string fieldName, bool value, FieldLocation fieldLocation) {
         SetValue(fieldName, value, fieldLocation, LocalFields.BoolValues);
      }




      /// <summary>
      /// Gets the <see cref="DateTime"/> value.
      /// </summary>
      /// <remarks>Looks for its value field in the local cache if the <see cref="DataSourceRow">data source row</see>
      /// is null (which is in the detached data row state).</remarks>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/>'s value is set to a type
      /// other than <see cref="DateTime"/>.</exception>
      protected DateTime GetValue_DateTime(string fieldName) {
         return GetValue_DateTime(fieldName, _defaultDateTimeValue, FieldLocation.DataSource);
      }

      protected DateTime GetValue_DateTime(string fieldName, DateTime defaultValue) {
         return GetValue_DateTime(fieldName, defaultValue, FieldLocation.DataSource);
      }

      protected DateTime GetValue_DateTime(string fieldName, FieldLocation fieldLocation) {
         return GetValue_DateTime(fieldName, _defaultDateTimeValue, fieldLocation);
      }

      protected DateTime GetValue_DateTime(string fieldName, DateTime defaultValue, FieldLocation fieldLocation) {
         // DateTime.Parse is called here without a culture, so the thread's current culture
         // decides how text like "01/02" is read.
         return GetValue_ValueType<DateTime>(fieldName, defaultValue, fieldLocation, LocalFields.DateTimeValues, DateTime.Parse);
      }


      /// <summary>
      /// Sets the <see cref="DateTime"/> value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="DateTime"/>.</exception>
      protected void SetValue_DateTime(string fieldName, DateTime value) {
         SetValue_DateTime(fieldName, value, FieldLocation.DataSource);
      }

      /// <summary>
      /// Sets the <see cref="DateTime"/> value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="DateTime"/>.</exception>
      protected void SetValue_DateTime(string fieldName, DateTime value, FieldLocation fieldLocation) {
         SetValue(fieldName, value, fieldLocation, LocalFields.DateTimeValues);
      }




      /// <summary>
      /// Gets the <see cref="DateTime"/> value where the time portion of the value is set
      /// to 00:00:00.000.
      /// </summary>
      /// <remarks>Looks for its value field in the local cache if the <see cref="DataSourceRow">data source row</see>
      /// is null (which is in the detached data row state).</remarks>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/>'s value is set to a type
      /// other than <see cref="DateTime"/>.</exception>
      protected DateTime GetValue_SmallDateTime(string fieldName) {
         // The default is truncated to midnight and so is the value read. A stored 14:30 on a
         // given day comes back as 00:00 of that day.
         return GetValue_DateTime(fieldName, _defaultDateTimeValue.Date).Date;
      }

      protected DateTime GetValue_SmallDateTime(string fieldName, DateTime defaultValue) {
         return GetValue_DateTime(fieldName, defaultValue.Date).Date;
      }

      protected DateTime GetValue_SmallDateTime(string fieldName, FieldLocation fieldLocation) {
         return GetValue_DateTime(fieldName, _defaultDateTimeValue.Date, fieldLocation).Date;
      }

      protected DateTime GetValue_SmallDateTime(string fieldName, DateTime defaultValue, FieldLocation fieldLocation) {
         // The cache shared with GetValue_DateTime is read, so a full DateTime cached there comes
         // back truncated.
         return GetValue_ValueType<DateTime>(fieldName, defaultValue.Date, fieldLocation, LocalFields.DateTimeValues, DateTime.Parse).Date;
      }



      /// <summary>
      /// Sets the <see cref="DateTime"/> value for <paramref name="fieldName"/> such
      /// that the <see cref="DataSourceRow">Data source row</see> stores a <see cref="DateTime"/> value
      /// with the time portion set to 00:00:00.000.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="DateTime"/>.</exception>
      protected void SetValue_SmallDateTime(string fieldName, DateTime value) {
         // The SmallDateTime setters store only the date. A later GetValue_DateTime then returns
         // midnight.
         SetValue_DateTime(fieldName, value.Date, FieldLocation.DataSource);
      }

      /// <summary>
      /// Sets the <see cref="DateTime"/> value for <paramref name="fieldName"/> such
      /// that the <see cref="DataSourceRow">Data source row</see> stores a <see cref="DateTime"/> value
      /// with the time portion set to 00:00:00.000.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="DateTime"/>.</exception>
      protected void SetValue_SmallDateTime(string fieldName, DateTime value, FieldLocation fieldLocation) {
         // The value is truncated before storing, so the row or cache never holds a time of day
         // from this setter.
         SetValue(fieldName, value.Date, fieldLocation, LocalFields.DateTimeValues);
      }





      protected string GetValue_String(string fieldName) {
         return GetValue_String(fieldName, DefaultStringValue, FieldLocation.DataSource);
      }

      protected string GetValue_String(string fieldName, string defaultValue) {
         return GetValue_String(fieldName, defaultValue, FieldLocation.DataSource);
      }

      protected string GetValue_String(string fieldName, FieldLocation fieldLocation) {
         return GetValue_String(fieldName, DefaultStringValue, fieldLocation);
      }

      protected string GetValue_String(string fieldName, string defaultValue, FieldLocation fieldLocation) {
         // The string delegate returns the invariant-culture text, so a numeric column read as
         // string gives "12.5" whatever the UI culture.
         return GetValue_ValueType<string>(fieldName, defaultValue, fieldLocation, LocalFields.StringValues, (string val) => { return val; });
      }




      /// <summary>
      /// Sets the <see cref="string"/> value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="string"/>.</exception>
      protected void SetValue_String(string fieldName, string value) {
         SetValue_String(fieldName, value, FieldLocation.DataSource);
      }

      /// <summary>
      /// Sets the <see cref="string"/> value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="string"/>.</exception>
      protected void SetValue_String(string fieldName, string value, FieldLocation fieldLocation) {
         SetValue(fieldName, value, fieldLocation, LocalFields.StringValues);
      }




      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// nullable <see cref="int"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <remarks>Looks for its value field in the local cache if the <see cref="DataSourceRow">data source row</see>
      /// is null (which is in the detached data row state).</remarks>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <see langword="null"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <see cref="int"/>.</exception>
      protected int? GetValue_NullableInt(string fieldName) {
         return GetValue_NullableInt(fieldName, null);
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// nullable <see cref="int"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="defaultValue">The value to return if the data is DBNull.Value.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <paramref name="defaultValue"/>.</returns>
      protected int? GetValue_NullableInt(string fieldName, int? defaultValue) {
         return GetValue_NullableInt(fieldName, defaultValue, FieldLocation.DataSource);
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// nullable <see cref="int"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="fieldLocation">The field location.</param>
      /// <remarks>Looks for its value field in the local cache if the <see cref="DataSourceRow">data source row</see>
      /// is null (which is in the detached data row state).</remarks>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <see langword="null"/>.</returns>
      protected int? GetValue_NullableInt(string fieldName, FieldLocation fieldLocation) {
         return GetValue_NullableInt(fieldName, null, fieldLocation);
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// nullable <see cref="int"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="defaultValue">The value to return if the data is DBNull.Value.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <paramref name="defaultValue"/>.</returns>
      protected int? GetValue_NullableInt(string fieldName, int? defaultValue, FieldLocation fieldLocation) {
         // A value of another type is parsed with Formatter.CurrentCulture. DBNull yields
         // defaultValue, which is null unless one is passed.
         return GetValue_Nullable<int?>(fieldName, defaultValue, fieldLocation, LocalFields.NullableIntValues, (val) => { return new int?(int.Parse(val, Formatter.CurrentCulture)); });
      }



      /// <summary>
      /// Sets the nullable <see cref="int"/> type value for <paramref name="fieldName"/>.
      /// </summary>
      /// <param name="fieldName">The field name.</param>
      /// <param name="value">The value.</param>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="int"/>.</exception>
      protected void SetValue_NullableInt(string fieldName, int? value) {
         SetValue_NullableInt(fieldName, value, FieldLocation.DataSource);
      }

      /// <summary>
      /// Sets the nullable <see cref="int"/> type value for <paramref name="fieldName"/>.
      /// </summary>
      /// <param name="fieldName">The field name.</param>
      /// <param name="value">The value.</param>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="int"/>.</exception>
      protected void SetValue_NullableInt(string fieldName, int? value, FieldLocation fieldLocation) {
         SetValueNullable(fieldName, value, fieldLocation, LocalFields.NullableIntValues);
      }





      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// nullable <see cref="decimal"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <remarks>Looks for its value field in the local cache if the <see cref="DataSourceRow">data source row</see>
      /// is null (which is in the detached data row state).</remarks>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <see langword="null"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <see cref="decimal"/>.</exception>
      protected decimal? GetValue_NullableDecimal(string fieldName) {
         return GetValue_NullableDecimal(fieldName, null, FieldLocation.DataSource);
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// nullable <see cref="decimal"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="defaultValue">The value to return if the data is DBNull.Value.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <paramref name="defaultValue"/>.</returns>
      protected decimal? GetValue_NullableDecimal(string fieldName, decimal? defaultValue) {
         return GetValue_NullableDecimal(fieldName, defaultValue, FieldLocation.DataSource);
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// nullable <see cref="decimal"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="fieldLocation">The field location.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <see langword="null"/>.</returns>
      protected decimal? GetValue_NullableDecimal(string fieldName, FieldLocation fieldLocation) {
         return GetValue_NullableDecimal(fieldName, null, fieldLocation);
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// nullable <see cref="decimal"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="defaultValue">The value to return if the data is DBNull.Value.</param>
      /// <param name="fieldLocation">The field location.</param>
      /// <remarks>Looks for its value field in the local cache if the <see cref="DataSourceRow">data source row</see>
      /// is null (which is in the detached data row state).</remarks>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <paramref name="defaultValue"/>.</returns>
      protected decimal? GetValue_NullableDecimal(string fieldName, decimal? defaultValue, FieldLocation fieldLocation) {
         // This is the same as the nullable int read, with decimal.Parse, for example "3.50"
         // becomes 3.50M.
         return GetValue_Nullable<decimal?>(fieldName, defaultValue, fieldLocation, LocalFields.NullableDecimalValues, (val) => { return new decimal?(decimal.Parse(val, CultureInfo.InvariantCulture)); });
      }



      /// <summary>
      /// Sets the nullable <see cref="decimal"/> value for <paramref name="fieldName"/>.  Rounds the value
      /// to 2 decimal places.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="decimal"/>.</exception>
      protected void SetValue_NullableDecimal(string fieldName, decimal? value) {
         // This rounds to 2 decimals with banker's rounding, for example 10.125 becomes 10.12.
         SetValue_NullableDecimal(fieldName, value, true, 2, FieldLocation.DataSource);
      }

      /// <summary>
      /// Sets the nullable <see cref="decimal"/> value for <paramref name="fieldName"/> 
      /// rounded to <paramref name="decimals"/> number of decimal places.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="decimal"/>.</exception>
      protected void SetValue_NullableDecimal(string fieldName, decimal? value, bool roundValueFirst, int decimals) {
         SetValue_NullableDecimal(fieldName, value, roundValueFirst, decimals, FieldLocation.DataSource);
      }

      /// <summary>
      /// Sets the nullable <see cref="decimal"/> value for <paramref name="fieldName"/>.  Rounds the value
      /// to 2 decimal places.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="decimal"/>.</exception>
      protected void SetValue_NullableDecimal(string fieldName, decimal? value, FieldLocation fieldLocation) {
         SetValue_NullableDecimal(fieldName, value, true, 2, fieldLocation);
      }


      /// <summary>
      /// Sets the nullable <see cref="decimal"/> value for <paramref name="fieldName"/> 
      /// rounded to <paramref name="decimals"/> number of decimal places.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="decimal"/>.</exception>
      protected void SetValue_NullableDecimal(string fieldName, decimal? value, bool roundValueFirst, int decimals, FieldLocation fieldLocation) {
         // Null skips rounding and is stored as DBNull in a row or as null in the cache.
         if (value.HasValue && roundValueFirst) {
            value = Math.Round(value.Value, decimals);
         }

         SetValueNullable(fieldName, value, fieldLocation, LocalFields.NullableDecimalValues);
      }





      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// nullable <see cref="bool"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <see langword="null"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <see cref="bool"/>.</exception>
      protected bool? GetValue_NullableBool(string fieldName) {
         return GetValue_NullableBool(fieldName, null, FieldLocation.DataSource);
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// nullable <see cref="bool"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="defaultValue">The value to return if the data is DBNull.Value.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <paramref name="defaultValue"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <see cref="bool"/>.</exception>
      protected bool? GetValue_NullableBool(string fieldName, bool? defaultValue) {
         return GetValue_NullableBool(fieldName, defaultValue, FieldLocation.DataSource);
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// nullable <see cref="bool"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="fieldLocation">The field location.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <see langword="null"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <see cref="bool"/>.</exception>
      protected bool? GetValue_NullableBool(string fieldName, FieldLocation fieldLocation) {
         return GetValue_NullableBool(fieldName, null, fieldLocation);
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// nullable <see cref="bool"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="defaultValue">The value to return if the data is DBNull.Value.</param>
      /// <param name="fieldLocation">The field location.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <paramref name="defaultValue"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <see cref="bool"/>.</exception>
      protected bool? GetValue_NullableBool(string fieldName, bool? defaultValue, FieldLocation fieldLocation) {
         // bool.Parse rules apply, so a numeric column that is not bool throws rather than mapping
         // 0 or 1.
         return GetValue_Nullable<bool?>(fieldName, defaultValue, fieldLocation, LocalFields.NullableBooleanValues, (val) => { return new bool?(bool.Parse(val)); });
      }



      /// <summary>
      /// Sets the nullable <see cref="bool"/> value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="bool"/>.</exception>
      protected void SetValue_NullableBool(string fieldName, bool? value) {
         SetValue_NullableBool(fieldName, value, FieldLocation.DataSource);
      }

      /// <summary>
      /// Sets the nullable <see cref="bool"/> value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="bool"/>.</exception>
      protected void SetValue_NullableBool(string fieldName, bool? value, FieldLocation fieldLocation) {
         SetValueNullable(fieldName, value, fieldLocation, LocalFields.NullableBooleanValues);
      }





      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// <see cref="Nullable&lt;T&gt;"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <see langword="null"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <see cref="DateTime"/>.</exception>
      protected DateTime? GetValue_NullableDateTime(string fieldName) {
         return GetValue_NullableDateTime(fieldName, null, FieldLocation.DataSource);
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// <see cref="Nullable&lt;T&gt;"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="defaultValue">The value to return if the data is DBNull.Value.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <paramref name="defaultValue"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <see cref="DateTime"/>.</exception>
      protected DateTime? GetValue_NullableDateTime(string fieldName, DateTime? defaultValue) {
         return GetValue_NullableDateTime(fieldName, defaultValue, FieldLocation.DataSource);
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// <see cref="Nullable&lt;T&gt;"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="fieldLocation">The field location.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <see langword="null"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <see cref="DateTime"/>.</exception>
      protected DateTime? GetValue_NullableDateTime(string fieldName, FieldLocation fieldLocation) {
         return GetValue_NullableDateTime(fieldName, null, fieldLocation);
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// <see cref="Nullable&lt;T&gt;"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="defaultValue">The value to return if the data is DBNull.Value.</param>
      /// <param name="fieldLocation">The field location.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <paramref name="defaultValue"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <see cref="DateTime"/>.</exception>
      protected DateTime? GetValue_NullableDateTime(string fieldName, DateTime? defaultValue, FieldLocation fieldLocation) {
         // A string column holding a date is parsed with Formatter.CurrentCulture.
         return GetValue_Nullable<DateTime?>(fieldName, defaultValue, fieldLocation, LocalFields.NullableDateTimeValues, (val) => { return new DateTime?(DateTime.Parse(val, Formatter.CurrentCulture)); });
      }




      /// <summary>
      /// Sets the <see cref="Nullable&lt;T&gt;"/> value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="DateTime"/>.</exception>
      protected void SetValue_NullableDateTime(string fieldName, DateTime? value) {
         SetValue_NullableDateTime(fieldName, value, FieldLocation.DataSource);
      }

      /// <summary>
      /// Sets the <see cref="Nullable&lt;T&gt;"/> value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="DateTime"/>.</exception>
      protected void SetValue_NullableDateTime(string fieldName, DateTime? value, FieldLocation fieldLocation) {
         SetValueNullable(fieldName, value, fieldLocation, LocalFields.NullableDateTimeValues);
      }





      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// <see cref="Nullable&lt;T&gt;"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.  The time component of the <see cref="DataRow"/>'s
      /// value will be ignored and the method will return a value with its Time component set to 00:00:00.000.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <see langword="null"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <see cref="DateTime"/>.</exception>
      protected DateTime? GetValue_NullableSmallDateTime(string fieldName) {
         return ExtractDate(GetValue_NullableDateTime(fieldName));
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// <see cref="Nullable&lt;T&gt;"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="defaultValue">The value to return if the data is DBNull.Value.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.  The time component of the <see cref="DataRow"/>'s
      /// value will be ignored and the method will return a value with its Time component set to 00:00:00.000.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <paramref name="defaultValue"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <see cref="DateTime"/>.</exception>
      protected DateTime? GetValue_NullableSmallDateTime(string fieldName, DateTime? defaultValue) {
         // A non-null default is truncated to its date. A null default stays null.
         return ExtractDate(GetValue_NullableDateTime(fieldName, defaultValue.HasValue ? (DateTime?)defaultValue.Value.Date : defaultValue));
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// <see cref="Nullable&lt;T&gt;"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="fieldLocation">The field location.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.  The time component of the <see cref="DataRow"/>'s
      /// value will be ignored and the method will return a value with its Time component set to 00:00:00.000.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <see langword="null"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <see cref="DateTime"/>.</exception>
      protected DateTime? GetValue_NullableSmallDateTime(string fieldName, FieldLocation fieldLocation) {
         return ExtractDate(GetValue_NullableDateTime(fieldName, fieldLocation));
      }

      /// <summary>
      /// Gets a properly typed (by database column data type) value for <paramref name="fieldName"/> in the
      /// <see cref="Nullable&lt;T&gt;"/> data type.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <param name="defaultValue">The value to return if the data is DBNull.Value.</param>
      /// <param name="fieldLocation">The field location.</param>
      /// <remarks>If the database field does not allow nulls, null will never be returned and
      /// a default value will be substituted in its place.  The time component of the <see cref="DataRow"/>'s
      /// value will be ignored and the method will return a value with its Time component set to 00:00:00.000.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <paramref name="defaultValue"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <see cref="DateTime"/>.</exception>
      protected DateTime? GetValue_NullableSmallDateTime(string fieldName, DateTime? defaultValue, FieldLocation fieldLocation) {
         // The parse delegate truncates too, so a string like "5/1 14:30" still yields midnight.
         // ExtractDate then truncates a value that was already of type DateTime.
         return ExtractDate(GetValue_Nullable<DateTime?>(fieldName, defaultValue.HasValue ? (DateTime?)defaultValue.Value.Date : defaultValue, fieldLocation, LocalFields.NullableDateTimeValues, (val) => { return new DateTime?(DateTime.Parse(val, Formatter.CurrentCulture).Date); }));
      }



      /// <summary>
      /// Sets the <see cref="Nullable&lt;T&gt;"/> value for <paramref name="fieldName"/>.  Sets
      /// the provided value's time component to 00:00:00:000.  SmallDateTime 'on the server' does
      /// not store time values and it makes sense to enforce the same in the proxy entity.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="DateTime"/>.</exception>
      protected void SetValue_NullableSmallDateTime(string fieldName, DateTime? value) {
         // This overload writes through SetValue_NullableDateTime, which targets the data source.
         // The fieldLocation overload below writes straight to the nullable cache.
         SetValue_NullableDateTime(fieldName, value.HasValue ? (DateTime?)value.Value.Date : value);
      }

      /// <summary>
      /// Sets the <see cref="Nullable&lt;T&gt;"/> value for <paramref name="fieldName"/>.  Sets
      /// the provided value's time component to 00:00:00:000.  SmallDateTime 'on the server' does
      /// not store time values and it makes sense to enforce the same in the proxy entity.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <see cref="DateTime"/>.</exception>
      protected void SetValue_NullableSmallDateTime(string fieldName, DateTime? value, FieldLocation fieldLocation) {
         // The truncation happens before the equality check, so a value differing only in time
         // from the stored date is treated as unchanged.
         SetValueNullable(fieldName, value.HasValue ? (DateTime?)value.Value.Date : value, fieldLocation, LocalFields.NullableDateTimeValues);
      }





      /// <summary>
      /// Gets the value for <paramref name="fieldName"/> as the enum type <typeparamref name="E"/>.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <remarks>The value in <paramref name="defaultValue"/> is returned if the underlying value of the
      /// <paramref name="fieldName"/> column in the <see cref="DataSourceRow"/> is <see cref="DBNull.Value"/>,
      /// or if there is no data source row and no corresponding local value exists for the provided
      /// <paramref name="fieldName"/>.</remarks>
      /// <remarks>The value of the given column passed in is not parsed or converted at all unless it
      /// is not already of type <typeparamref name="E"/>, in which case it is parsed from its string form.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <paramref name="defaultValue"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <typeparamref name="E"/>.</exception>
      protected E GetValue_Enum<E>(string fieldName, E defaultValue) {
         return this.GetValue_Enum<E>(fieldName, defaultValue, FieldLocation.DataSource);
      }

      /// <summary>
      /// Gets the value for <paramref name="fieldName"/> as the enum type <typeparamref name="E"/>.
      /// </summary>
      /// <param name="fieldName">Name of the field.</param>
      /// <remarks>The value in <paramref name="defaultValue"/> is returned if the underlying value of the
      /// <paramref name="fieldName"/> column in the <see cref="DataSourceRow"/> is <see cref="DBNull.Value"/>,
      /// or if there is no data source row and no corresponding local value exists for the provided
      /// <paramref name="fieldName"/>.</remarks>
      /// <remarks>The value of the given column passed in is not parsed or converted at all unless it
      /// is not already of type <typeparamref name="E"/>, in which case it is parsed from its string form.</remarks>
      /// <returns>The value for <paramref name="fieldName"/> or <paramref name="defaultValue"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/> parameter value is set to a type
      /// other than <typeparamref name="E"/>.</exception>
      protected E GetValue_Enum<E>(string fieldName, E defaultValue, FieldLocation fieldLocation) {
         if (fieldLocation == FieldLocation.DataSource) {
            DataRow dataRow = DataSourceRow;

            if (dataRow != null && dataRow[fieldName] != DBNull.Value) {
               if (dataRow[fieldName] is E) {
                  return (E)dataRow[fieldName];
               }

               // An enum stored as its underlying number is parsed from the invariant string, so a
               // column holding 2 gives the member whose value is 2. A name string such as "Open"
               // is also accepted. A string matching no member throws ArgumentException.
               return (E)Enum.Parse(typeof(E), Convert.ToString(dataRow[fieldName], CultureInfo.InvariantCulture));
            }

            // With a row attached, a DBNull column yields defaultValue. The enum cache is never
            // consulted while a row exists.
            if (dataRow != null) {
               return defaultValue;
            }
         }

         // This is reached with location Local, or with no row attached.
         if (LocalFields.EnumValues.ContainsKey(fieldName)) {
            return (E)LocalFields.EnumValues[fieldName];
         }

         return defaultValue;
      }






      /// <summary>
      /// Sets the enum value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <typeparamref name="E"/>.</exception>
      protected void SetValue_Enum<E>(string fieldName, E value) {
         SetValue_Enum<E>(fieldName, value, FieldLocation.DataSource);
      }

      /// <summary>
      /// Sets the enum value for <paramref name="fieldName"/>.
      /// </summary>
      /// <exception cref="ArgumentException">The <see cref="DataSourceRow">data source row</see>
      /// is not <see langword="null"/>, is current available to the consumer, and the column
      /// corrolary to <paramref name="fieldName"/> has an incompatible type with
      /// <typeparamref name="E"/>.</exception>
      protected void SetValue_Enum<E>(string fieldName, E value, FieldLocation fieldLocation) {
         if (fieldLocation == FieldLocation.DataSource && DataSourceRow != null) {
            // The write is skipped when the column already equals the value. It is not wrapped in
            // BeginEdit/EndEdit, so outside an edit the row is changed directly.
            if (!DataSourceRow[fieldName].Equals(value)) {
               DataSourceRow[fieldName] = value;
            }
         }
         else {
            // Enum values cached here are not moved into a row by AttachNewDataSourceRowToModel.
            LocalFields.EnumValues[fieldName] = value;
         }
      }

      /// <summary>
      /// Creates a new <see cref="DataRow"/> representing the view model.
      /// </summary>
      /// <remarks>Does nothing unless overridden by a concrete implementation.</remarks>
      protected virtual void CreateNewRecord() {
      }

      /// <summary>
      /// Determines if a value has been set for a given <see cref="DataRow"/> indicated by the
      /// <see cref="DataRowWrapper"/> data source row. If the <see cref="DataRow"/> instance has a
      /// non-null value at the given column indicated then the method will return false, otherwise
      /// true.  In many <see cref="DataRowWrapper">wrapper instances</see> the checks for <see cref="DataRow"/>
      /// <see cref="DBNull.Value"/> lead to unnecessarily verbose code and weird syntax.
      /// <code> <![CDATA[
      /// using TelveTro.Common.Models;
      /// using System;
      /// using System.Data;
      ///
      /// namespace TelveTro.Common.Models.TestModelBindings {
      ///    public class JobOrder : DataRowWrapper {
      ///       // ...
      ///       private bool _isBillToLocationSet = false;
      ///       private string _billToLocationName;
      ///
      ///       public string BillToLocationName {
      ///          get {
      ///             if(IsValueNull("BillToLocation") && _isBillToLocationSet == false) {
      ///                return null;
      ///             }
      ///             else if (IsValueNull("BillToLocation") == false) {
      ///                // pseudo code
      ///                return DataSourceRow["BillToLocation"].SomeMethodOrProperty;
      ///             }
      ///
      ///             return _billToLocationName;
      ///          }
      ///
      ///          set {
      ///             _isBillToLocationSet = true;
      ///             _billToLocationName = value;
      ///          }
      ///       }
      ///    }
      /// }
      /// ]]></code>
      /// </summary>
      /// <param name="fieldName">The field name in the <see cref="DataRow"/> to reference on the
      /// view model's <see cref="DataSourceRow">data source row.</see></param>
      /// <returns>true, if the <paramref name="fieldName">field</paramref> does not have an associated
      /// value, otherwise false.</returns>
      /// <exception cref="ArgumentException">The <paramref name="fieldName">field</paramref> does not exist
      /// in the view model's <see cref="DataSourceRow">data source</see>.</exception>
      protected bool IsValueNull(string fieldName) {
         // This returns true when no row is attached as well as when the column is DBNull. With a
         // row attached, an unknown column name throws from the DataRow indexer.
         return !(DataSourceRow != null && DataSourceRow[fieldName] != null && DataSourceRow[fieldName] != DBNull.Value);
      }

      /// <summary>
      /// Raises the model changed event if necessary.
      /// </summary>
      /// <param name="e">The data for the event as well as an object attached to the event.</param>
      protected virtual void OnModelChanged(EventArgs e) {
         // The delegate is read twice, so a handler removed between the check and the call is
         // still invoked for that event.
         if (ModelChanged != null) {
            ModelChanged(this, e);
         }
      }

      /// <summary>
      /// Clears local field data.  Should be called after all the local data has been used
      /// and is no longer needed, and that if it is uncleared could wire improper data
      /// to the next data row set.
      /// </summary>
      protected void ResetLocalFieldsCached() {
         // The field is nulled instead of each dictionary being cleared. A snapshot taken by
         // BeginEdit keeps its own copies and is not affected.
         _localFields = null;
      }

      #region private methods

      /// <summary>
      /// Transfers data between the local cache and the data source row.
      /// </summary>
      /// <param name="row">The data source row to receive or give the data.</param>
      /// <param name="direction">Indicates the direction of transfer.</param>
      private void TransferDataBetweenDataRowAndCache(DataRow row, TransferDirection direction) {
         // Every column of the row's table is visited in column order. A column's AllowDBNull
         // decides whether the nullable or the plain dictionary is used for it.
         foreach (DataColumn column in row.Table.Columns) {
            Type columnType = column.DataType;
            String fieldName = column.ColumnName;

            // A nullable Int32, decimal, double, bool or DateTime column goes to the Nullable
            // dictionaries. Other nullable types fall back to the plain dictionaries.
            if (column.AllowDBNull) {
               TransferBetweenDataSourceRowAndNullableLocal(row, fieldName, columnType, direction);
            }
            else {
               TransferBetweenDataSourceRowAndLocal(row, fieldName, columnType, direction);
            }
         }
      }

      /// <summary>
      /// Transfers data from local cache to the data source row for value types.
      /// </summary>
      /// <typeparam name="T">The type of value to be transferred.</typeparam>
      /// <param name="row">The data row to receive or give the data.</param>
      /// <param name="fieldName">The column name for which data is to be transferred.</param>
      /// <param name="transferDirection">Indicates the direction of transfer.</param>
      /// <param name="values">The dictionary containing cached values for the given <i>value type</i>.</param>
      /// <param name="defaultValue">The value to substitute when moving data from the local
      /// cache if an equivalent field name value does not exist in the local cache.  This can be
      /// done for all fields in all data rows.</param>
      /// <param name="setNoncachedFields">A value indicating whether or not to substitute default
      /// values if a field name does not exist in the local cache when moving data.</param>
      /// <exception cref="InvalidOperationException"><paramref name="transferDirection"/> is an unrecognized
      /// enumerated value.</exception>
      private static void TransferDataValue<T>(DataRow row, String fieldName, TransferDirection transferDirection, IDictionary<String, T> values, T defaultValue, bool setNoncachedFields) {
         // This handles one column in one direction. Called for each column, it moves a whole row.
         switch (transferDirection) {
            case TransferDirection.LocalToDataSourceRow:
               // Only cached keys are written. A column with no entry keeps its current value
               // unless setNoncachedFields asks for the default.
               if (values.ContainsKey(fieldName)) {
                  row[fieldName] = values[fieldName];
               }
               else if (setNoncachedFields) {
                  row[fieldName] = defaultValue;
               }
               break;
            case TransferDirection.DataSourceRowToLocal:
               object rowValue = row[fieldName];
               // A value of another type is converted with the invariant culture. An Int16 value
               // of 7 is cached as Int32 7 in the int dictionary.
               values[fieldName] = rowValue is T ? (T)rowValue : rowValue == DBNull.Value ? default(T) : (T)Convert.ChangeType(rowValue, typeof(T), CultureInfo.InvariantCulture);
               break;
            default:
               // This is reached only if a new TransferDirection member is added without a branch
               // for it.
               throw new InvalidOperationException("Can not determine the data transfer direction.");
         }
      }

      private static void TransferNullableDataValue<T>(DataRow row, String fieldName, TransferDirection transferDirection, IDictionary<String, Nullable<T>> values, bool setNoncachedFields) where T : struct {
         // This is the Nullable counterpart, used only for columns that allow DBNull.
         switch (transferDirection) {
            case TransferDirection.LocalToDataSourceRow:
               if (values.ContainsKey(fieldName)) {
                  // A cached null is written as DBNull.Value, which is how the row stores a
                  // missing value.
                  if (values[fieldName].HasValue == false) {
                     row[fieldName] = DBNull.Value;
                  }
                  else {
                     row[fieldName] = values[fieldName].Value;
                  }
               }
               else if (setNoncachedFields) {
                  row[fieldName] = DBNull.Value;
               }
               break;
            case TransferDirection.DataSourceRowToLocal:
               object rowValue = row[fieldName];
               // DBNull becomes a null Nullable. Any other value is cast or converted with the
               // invariant culture, so a double 2.25 is cached as decimal 2.25.
               values[fieldName] = (rowValue == DBNull.Value ? (Nullable<T>)null : rowValue is T ? (T)rowValue : (T)Convert.ChangeType(rowValue, typeof(T), CultureInfo.InvariantCulture));
               break;
            default:
               throw new InvalidOperationException("Can't determine the direction to transfer data.");
         }
      }

      /// <summary>
      /// Non-null columns are dispatched by their exact CLR type. Guid, bool, Int32, decimal or
      /// double, string and DateTime have their own dictionary.
      /// </summary>
      private void TransferBetweenDataSourceRowAndLocal(DataRow row, String fieldName, Type fieldType, TransferDirection transferDirection) {
         if (fieldType == typeof(Guid)) {
            TransferDataValue<Guid>(row, fieldName, transferDirection, LocalFields.GuidValues, _defaultGuidValue, _useDefaultValuesForNoncachedFields);
         }
         else if (fieldType == typeof(bool)) {
            TransferDataValue<bool>(row, fieldName, transferDirection, LocalFields.BoolValues, DefaultBoolValue, _useDefaultValuesForNoncachedFields);
         }
         else if (fieldType == typeof(Int32)) {
            TransferDataValue<Int32>(row, fieldName, transferDirection, LocalFields.IntValues, DefaultIntValue, _useDefaultValuesForNoncachedFields);
         }
         else if (fieldType == typeof(decimal) || fieldType == typeof(double)) {
            TransferDataValue<decimal>(row, fieldName, transferDirection, LocalFields.DecimalValues, DefaultDecimalValue, _useDefaultValuesForNoncachedFields);
         }
         else if (fieldType == typeof(string)) {
            TransferDataValue<string>(row, fieldName, transferDirection, LocalFields.StringValues, DefaultStringValue, _useDefaultValuesForNoncachedFields);
         }
         else if (fieldType == typeof(DateTime)) {
            TransferDataValue<DateTime>(row, fieldName, transferDirection, LocalFields.DateTimeValues, _defaultDateTimeValue, _useDefaultValuesForNoncachedFields);
         }
         else {
            // Any other column type, byte[] included, is kept in ObjectValues. The ByteArrayValues
            // and EnumValues dictionaries are never read or filled by the transfer, so values set
            // through SetValue_ByteArray or SetValue_Enum with no row attached stay in the cache
            // only.
            TransferDataValue<object>(row, fieldName, transferDirection, LocalFields.ObjectValues, DefaultObjectValue, _useDefaultValuesForNoncachedFields);
         }
      }

      /// <summary>
      /// Transfers the given <see cref="DataRow"/> field specified by <paramref name="fieldName"/>
      /// and its given underlying value type <paramref name="fieldType"/> to its corollary field
      /// in the local cache.
      /// </summary>
      /// <param name="row">The data row from which data is taken.</param>
      /// <param name="fieldName">The column name selected from the <paramref name="row"/> parameter.</param>
      /// <param name="fieldType">The underlying type for the field given in <paramref name="row"/>'s data table.</param>
      /// <param name="transferDirection">Indicates the direction of the data transfer.</param>
      private void TransferBetweenDataSourceRowAndNullableLocal(DataRow row, String fieldName, Type fieldType, TransferDirection transferDirection) {
         // Nullable columns are dispatched by type in the same way, into the Nullable
         // dictionaries.
         if (fieldType == typeof(Guid)) {
            // A Guid column that allows DBNull makes any transfer of the whole row throw here, in
            // either direction. This aborts the remaining columns.
            throw new ArgumentException("A Guid can not be nullable.");
         }
         else if (fieldType == typeof(Int32)) {
            TransferNullableDataValue<Int32>(row, fieldName, transferDirection, LocalFields.NullableIntValues, _useDefaultValuesForNoncachedFields);
         }
         else if (fieldType == typeof(decimal) || fieldType == typeof(double)) {
            TransferNullableDataValue<decimal>(row, fieldName, transferDirection, LocalFields.NullableDecimalValues, _useDefaultValuesForNoncachedFields);
         }
         else if (fieldType == typeof(bool)) {
            TransferNullableDataValue<bool>(row, fieldName, transferDirection, LocalFields.NullableBooleanValues, _useDefaultValuesForNoncachedFields);
         }
         else if (fieldType == typeof(DateTime)) {
            TransferNullableDataValue<DateTime>(row, fieldName, transferDirection, LocalFields.NullableDateTimeValues, _useDefaultValuesForNoncachedFields);
         }
         else {
            // A nullable column of a type with no Nullable dictionary, such as string or object,
            // uses the same dictionaries as a non-null column.
            TransferBetweenDataSourceRowAndLocal(row, fieldName, fieldType, transferDirection);
         }
      }

      /// <summary>
      /// Sets the given field <paramref name="fieldName"/> to the supplied <paramref name="value"/>
      /// in the data source row or, failing that, stores it in the local cache.
      /// </summary>
      /// <typeparam name="T">The type of the field to be stored.</typeparam>
      /// <param name="fieldName">The name of the field</param>
      /// <param name="value">The value to be stored.</param>
      /// <param name="fieldLocation">The field location. If the variable is from the data source, set it with the value for it to endure.</param>
      /// <param name="values">The collection of values local to this data row wrapper belonging to <i>T</i>.</param>
      /// <remarks>If there is a valid <see cref="DataRow"/> then the value is attempted to set in
      /// its row.</remarks>
      private void SetValue<T>(string fieldName, T value, FieldLocation fieldLocation, IDictionary<string, T> values) {
         // This is the single write path for the non-nullable setters. Every typed SetValue_
         // overload ends here.
         if (fieldLocation == FieldLocation.DataSource) {
            // The CreateNewRow handlers run first, and any of them may attach a row.
            // CreateNewRecord runs only if DataSourceRow is still null after they return. If
            // neither attaches a row, the value falls through to the local cache below.
            if (DataSourceRow == null && CreateNewRowIfNull) {
               this.CreateNewRow?.Invoke(this, EventArgs.Empty);

               // as a convenient way to avoid constructors becoming super bloated, the constructor
               // of the type wrapped may decide to construct a NEW row, in which case, no need to
               // create one
               if (DataSourceRow == null) {
                  CreateNewRecord();
               }
            }
         }

         // Location Local always writes to the cache, even when a row is attached. Location
         // DataSource writes to the cache only when no row could be obtained.
         if (fieldLocation == FieldLocation.DataSource && DataSourceRow != null) {
            // The write is skipped when the stored value already equals the new one. An unchanged
            // assignment therefore opens no edit and raises no row change. The comparison uses the
            // boxed column value's Equals, so a value of another CLR type never counts as equal
            // and is always written.
            if (!DataSourceRow[fieldName].Equals(value)) {
               // A null snapshot means no IEditableObject edit is open. Each write is then wrapped
               // in its own BeginEdit/EndEdit, so it lands in the row's Current version at once.
               // While an edit is open, the write stays in the Proposed version until EndEdit or
               // CancelEdit settles it.
               bool autoBeginEdit = _originalFieldValues == null;

               if (autoBeginEdit) {
                  DataSourceRow.BeginEdit();
               }

               DataSourceRow[fieldName] = value;

               if (autoBeginEdit) {
                  DataSourceRow.EndEdit();
               }
            }
         }
         else {
            values[fieldName] = value;
         }
      }

      /// <summary>
      /// This is the write path for the Nullable setters. It differs from SetValue only in turning
      /// null into DBNull.
      /// </summary>
      private void SetValueNullable<T>(string fieldName, T? value, FieldLocation fieldLocation, IDictionary<String, Nullable<T>> values) where T : struct {
         if (fieldLocation == FieldLocation.DataSource) {
            // This is the same order as SetValue: event handlers first, then CreateNewRecord only
            // if no row was attached. If still no row exists, the value is cached locally.
            if (DataSourceRow == null && CreateNewRowIfNull) {
               this.CreateNewRow?.Invoke(this, EventArgs.Empty);

               // as a convenient way to avoid constructors becoming super bloated, the constructor
               // of the type wrapped may decide to construct a NEW row, in which case, no need to
               // create one
               if (DataSourceRow == null) {
                  CreateNewRecord();
               }
            }
         }

         // The cache keeps the Nullable itself, so a cached null stays null rather than DBNull.
         if (fieldLocation == FieldLocation.DataSource && DataSourceRow != null) {
            object newValue = value;

            // A null nullable becomes DBNull.Value, because that is how a DataRow holds a missing
            // value. The equality check below then compares DBNull against DBNull.
            if (value == null) {
               newValue = DBNull.Value;
            }

            if (!DataSourceRow[fieldName].Equals(newValue)) {
               // This follows the same rule as SetValue. Outside an open edit, each change commits
               // straight to the Current version. Inside one, it stays proposed until the edit
               // ends.
               bool autoBeginEdit = _originalFieldValues == null;

               if (autoBeginEdit) {
                  DataSourceRow.BeginEdit();
               }

               DataSourceRow[fieldName] = newValue;

               if (autoBeginEdit) {
                  DataSourceRow.EndEdit();
               }
            }
         }
         else {
            values[fieldName] = value;
         }
      }

      /// <summary>
      /// Retreives the value of the field given by name <paramref name="fieldName"/> in type <typeparamref name="T"/>.
      /// </summary>
      /// <typeparam name="T">The underlying type of the value type for <paramref name="fieldName"/>.</typeparam>
      /// <param name="fieldName">The name of the field to be found in the local cache.</param>
      /// <param name="defaultValue">The default value to return if the value can not be found in any
      /// expected location.</param>
      /// <param name="fieldLocation">The field location. If the variable is from the data source, set it with the value for it to endure.</param>
      /// <param name="values">The collection of local values of type <typeparamref name="T"/>.</param>
      /// <param name="parseDelegate">Parses the value if it is not already of type <typeparamref name="T"/>.</param>
      /// <returns>The value associated with the <paramref name="fieldName"/> in the underlying <see cref="DataRow"/>
      /// or the local cache, otherwise <paramref name="defaultValue"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/>'s value is set to a type
      /// whose underlying type is different from <typeparamref name="T"/>.</exception>
      private T GetValue_ValueType<T>(string fieldName, T defaultValue, FieldLocation fieldLocation, IDictionary<String, T> values, DataRowWrapper.ParseType<T> parseDelegate) {
         // With location DataSource and a row attached, only the row is read. A cached entry of
         // the same name is ignored.
         if (fieldLocation == FieldLocation.DataSource) {
            DataRow dataRow = DataSourceRow;
            if (dataRow != null) {
               return GetValueFromDataSource<T>(dataRow, fieldName, defaultValue, parseDelegate);
            }
         }

         // The cache is read when location is Local or no row is attached. A name cached nowhere
         // gives defaultValue.
         if (values.ContainsKey(fieldName)) {
            return values[fieldName];
         }

         return defaultValue;
      }


      /// <summary>
      /// Retreives the value of the field given by name <paramref name="fieldName"/> in type <typeparamref name="T"/>.
      /// </summary>
      /// <typeparam name="T">The underlying type of the value type for <paramref name="fieldName"/>.</typeparam>
      /// <param name="fieldName">The name of the field to be found in the local cache.</param>
      /// <param name="defaultValue">The default value to return if the value can not be found in any
      /// expected location.</param>
      /// <param name="fieldLocation">The field location. If the variable is from the data source, set it with the value for it to endure.</param>
      /// <param name="values">The collection of local values of type <typeparamref name="T"/>.</param>
      /// <param name="parseDelegate">Parses the value if it is not already of type <typeparamref name="T"/>.</param>
      /// <returns>The value associated with the <paramref name="fieldName"/> in the underlying <see cref="DataRow"/>
      /// or the local cache, otherwise <paramref name="defaultValue"/>.</returns>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/>'s value is set to a type
      /// whose underlying type is different from <typeparamref name="T"/>.</exception>
      private T GetValue_Nullable<T>(string fieldName, T defaultValue, FieldLocation fieldLocation, IDictionary<String, T> values, DataRowWrapper.ParseType<T> parseDelegate) {
         // Nullable reads follow the same order: the row if attached, otherwise the cache,
         // otherwise defaultValue.
         if (fieldLocation == FieldLocation.DataSource) {
            DataRow dataRow = DataSourceRow;
            if (dataRow != null) {
               return GetValueFromDataSource<T>(dataRow, fieldName, defaultValue, parseDelegate);
            }
         }

         if (values.ContainsKey(fieldName)) {
            return values[fieldName];
         }

         return defaultValue;
      }

      /// <summary>
      /// Gets a value for the delivered <paramref name="fieldName"/> in the <paramref name="dataSourceRow"/>
      /// </summary>
      /// <exception cref="ArgumentNullException"><paramref name="dataSourceRow"/> is <see langword="null"/>.</exception>
      /// <exception cref="ArgumentException"><paramref name="fieldName"/> does not exist in the columns for the
      /// delivered <paramref name="dataSourceRow">data source row</paramref>.</exception>
      /// <exception cref="InvalidCastException"><paramref name="fieldName"/>'s value is set to a type
      /// whose underlying type is different from <typeparamref name="T"/>.</exception>
      private static T GetValueFromDataSource<T>(DataRow dataSourceRow, string fieldName, T defaultValue, DataRowWrapper.ParseType<T> parseDelegate) {
         // Callers pass the attached row, so this guard only fires if the method is called with no
         // row.
         if (dataSourceRow == null) {
            throw new ArgumentNullException("dataSourceRow");
         }

         // A row that is detached and has no Default version holds no readable values, so reading
         // it would fail. The check lets a detached row still be read while it has a proposed
         // version, for example during BeginEdit, and otherwise returns defaultValue.
         if (dataSourceRow.RowState != DataRowState.Detached || dataSourceRow.HasVersion(DataRowVersion.Default)) {
            // DBNull in the row gives defaultValue and never reaches the parse delegate. Only a
            // real value is cast or parsed.
            if (dataSourceRow[fieldName] != DBNull.Value) {
               if (dataSourceRow[fieldName] is T) {
                  return (T)dataSourceRow[fieldName];
               }

               // A value that is not already of type T is turned into an invariant-culture string
               // and handed to the type's parse delegate. An Int32 column read as decimal goes 42
               // -> "42" -> 42M. A bool read from an int column goes 1 -> "1", and bool.Parse
               // throws on that string. The object and byte[] delegates always return null, so a
               // value of another type comes back as null.
               return parseDelegate(Convert.ToString(dataSourceRow[fieldName], CultureInfo.InvariantCulture));
            }
         }

         return defaultValue;
      }

      /// <summary>
      /// Null stays null. Otherwise the time part is dropped, for example 3:15 PM becomes 00:00 of
      /// the same day.
      /// </summary>
      private static DateTime? ExtractDate(DateTime? dateTime) {
         if (dateTime.HasValue) {
            dateTime = dateTime.Value.Date;
         }

         return dateTime;
      }
      #endregion
      #endregion //end methods

      #region IEditableObject implementation
      /// <summary>
      /// Begins an edit on an object.
      /// </summary>
      public virtual void BeginEdit() {
         // When this flag is set, BeginEdit takes no snapshot. Setters then keep auto-committing
         // each value because _originalFieldValues stays null.
         if (IgnoreBeginEditCall) {
            return;
         }

         // A deleted row does not accept BeginEdit, so the row edit is skipped and only the cache
         // is snapshotted.
         if (DataSourceRow != null && DataSourceRow.RowState != DataRowState.Deleted) {
            DataSourceRow.BeginEdit();
         }

         // A second BeginEdit keeps the first snapshot, so CancelEdit rolls back to the state at
         // the outermost BeginEdit.
         if (_originalFieldValues != null) {
            return;
         }

         // The snapshot copies each dictionary into a new one, so later sets on the cache do not
         // reach it. Values that are references, such as byte arrays and objects, are shared
         // between cache and snapshot. When no cache exists yet, the snapshot is empty, and
         // CancelEdit then restores an empty cache.
         _originalFieldValues = new LocalFieldsInfo(_localFields);
      }

      /// <summary>
      /// Discards changes since the last BeginEdit call.
      /// </summary>
      /// <remarks>Rejects changes to the <see cref="DataSourceRow">data row</see> and
      /// restores the cached fields saved at the start of the edit.</remarks>
      public virtual void CancelEdit() {
         // This rejects the proposed values of the row edit. Values already committed by
         // auto-committing setters stay.
         if (DataSourceRow != null) {
            DataSourceRow.CancelEdit();
         }

         if (_originalFieldValues != null) {
            // The cache is replaced by the snapshot object itself, not a copy. Fields that were
            // first cached after BeginEdit disappear.
            _localFields = _originalFieldValues;
         }

         // Clearing the snapshot ends the edit for the setters, so later sets auto-commit again.
         _originalFieldValues = null;
      }

      /// <summary>
      /// Pushes changes since the last BeginEdit call.
      /// </summary>
      public virtual void EndEdit() {
         // The pending row is settled before the snapshot is cleared. If the row has no Proposed
         // version this does nothing, and only the snapshot is dropped.
         GetRidOfPendingRow();
         _originalFieldValues = null;
      }

      /// <summary>
      /// Removes the pending <see cref="DataRow"/> from the same.
      /// </summary>
      /// <remarks>There is no problem in
      /// reading or writing from the pending row's values but as per the MSDN Library for <see cref="m:DataRow.EndEdit()"/>, 'if a
      /// pending row has not been deleted, <b>changes made to the row will update the original version</b>
      /// of the row'.  This is VERY important, since if we do not remove the pending row,
      /// there is no way for this DataRowWrapper/ProxyEntity to mark the row as dirty,
      /// nor does it have the ability to make any changes through it's setters. </remarks>
      private void GetRidOfPendingRow() {
         // The row is copied to a local so every check works on the same row.
         DataRow dataRow = DataSourceRow;

         // This only matters when the row has a Proposed version, that is, when a row edit is
         // still open. Without one, there is nothing to settle.
         if (dataRow == null || !dataRow.HasVersion(DataRowVersion.Proposed)) {
            return;
         }

         // A detached row has no Current version to compare against, so the proposed values are
         // simply committed.
         if (dataRow.RowState == DataRowState.Detached) {
            dataRow.EndEdit();
            return;
         }

         // A deleted row keeps only its Original version. The proposed values are then compared
         // with Original instead of Current.
         DataRowVersion selectedVersion = DataRowVersion.Current;

         if (!dataRow.HasVersion(DataRowVersion.Current)) {
            selectedVersion = DataRowVersion.Original;
         }

         // Without a version to compare against, the proposal is committed as is.
         if (!dataRow.HasVersion(selectedVersion)) {
            dataRow.EndEdit();
            return;
         }

         foreach (DataColumn column in dataRow.Table.Columns) {
            object currentOrOriginal = dataRow[column, selectedVersion];
            object proposed = dataRow[column, DataRowVersion.Proposed];

            // If any column differs, EndEdit commits the proposal and the row becomes Modified.
            // Boxed Equals treats two DBNull values as equal, so a null that stays null does not
            // count as a change.
            if (!currentOrOriginal.Equals(proposed)) {
               dataRow.EndEdit();
               return;
            }
         }

         // Every proposed value matches, so the edit is cancelled instead of ended. The Proposed
         // version is dropped and the row state is not changed by a no-op edit.
         dataRow.CancelEdit();
      }
      #endregion

      #region nested type
      /// <summary>
      /// Holds the locally cached field values, grouped by type.
      /// </summary>
      private class LocalFieldsInfo {
         /// <summary>
         /// Empty cache; the dictionaries are created on first use.
         /// </summary>
         public LocalFieldsInfo() {
         }

         /// <summary>
         /// Copies the localfieldsinfo instance into this object.
         /// </summary>
         /// <param name="localFieldsInfo">The instance to copy.</param>
         public LocalFieldsInfo(LocalFieldsInfo localFieldsInfo) {
            // Copying from null leaves every dictionary unset. The lazy properties then start them
            // empty.
            if (localFieldsInfo == null) {
               return;
            }

            // Each dictionary is copied into a new one so the copy and the source can change
            // apart.
            if (localFieldsInfo._objectValues != null) {
               _objectValues = new Dictionary<string, object>(localFieldsInfo._objectValues);
            }

            if (localFieldsInfo._guidValues != null) {
               _guidValues = new Dictionary<string, Guid>(localFieldsInfo._guidValues);
            }

            if (localFieldsInfo._intValues != null) {
               _intValues = new Dictionary<string, int>(localFieldsInfo._intValues);
            }

            if (localFieldsInfo._nullableIntValues != null) {
               _nullableIntValues = new Dictionary<string, Nullable<Int32>>(localFieldsInfo._nullableIntValues);
            }

            if (localFieldsInfo._decimalValues != null) {
               _decimalValues = new Dictionary<string, decimal>(localFieldsInfo._decimalValues);
            }

            if (localFieldsInfo._nullableDecimalValues != null) {
               _nullableDecimalValues = new Dictionary<string, Nullable<decimal>>(localFieldsInfo._nullableDecimalValues);
            }

            if (localFieldsInfo._boolValues != null) {
               _boolValues = new Dictionary<string, bool>(localFieldsInfo._boolValues);
            }

            if (localFieldsInfo._nullableBooleanValues != null) {
               _nullableBooleanValues = new Dictionary<string, Nullable<bool>>(localFieldsInfo._nullableBooleanValues);
            }

            if (localFieldsInfo._enumValues != null) {
               _enumValues = new Dictionary<string, object>(localFieldsInfo._enumValues);
            }

            if (localFieldsInfo._dateTimeValues != null) {
               _dateTimeValues = new Dictionary<string, DateTime>(localFieldsInfo._dateTimeValues);
            }

            if (localFieldsInfo._nullableDateTimeValues != null) {
               _nullableDateTimeValues = new Dictionary<string, Nullable<DateTime>>(localFieldsInfo._nullableDateTimeValues);
            }

            if (localFieldsInfo._stringValues != null) {
               _stringValues = new Dictionary<string, string>(localFieldsInfo._stringValues);
            }

            if (localFieldsInfo._byteArrayValues != null) {
               _byteArrayValues = new Dictionary<string, byte[]>(localFieldsInfo._byteArrayValues);
            }
         }

         #region property
         /// <summary>
         /// Each property creates its dictionary on first access, so readers never see null. An
         /// unread type costs no allocation.
         /// </summary>
         public Dictionary<string, object> ObjectValues {
            get {
               if (_objectValues == null) {
                  _objectValues = new Dictionary<string, object>();
               }

               return _objectValues;
            }
         }

         public Dictionary<string, Guid> GuidValues {
            get {
               if (_guidValues == null) {
                  _guidValues = new Dictionary<string, Guid>();
               }

               return _guidValues;
            }
         }

         public Dictionary<string, int> IntValues {
            get {
               if (_intValues == null) {
                  _intValues = new Dictionary<string, int>();
               }

               return _intValues;
            }
         }

         public Dictionary<string, Nullable<int>> NullableIntValues {
            get {
               if (_nullableIntValues == null) {
                  _nullableIntValues = new Dictionary<string, Nullable<int>>();
               }

               return _nullableIntValues;
            }
         }

         public Dictionary<string, decimal> DecimalValues {
            get {
               if (_decimalValues == null) {
                  _decimalValues = new Dictionary<string, decimal>();
               }

               return _decimalValues;
            }
         }

         public Dictionary<string, Nullable<decimal>> NullableDecimalValues {
            get {
               if (_nullableDecimalValues == null) {
                  _nullableDecimalValues = new Dictionary<string, Nullable<decimal>>();
               }

               return _nullableDecimalValues;
            }
         }

         public Dictionary<string, bool> BoolValues {
            get {
               if (_boolValues == null) {
                  _boolValues = new Dictionary<string, bool>();
               }

               return _boolValues;
            }
         }

         public Dictionary<string, Nullable<bool>> NullableBooleanValues {
            get {
               if (_nullableBooleanValues == null) {
                  _nullableBooleanValues = new Dictionary<string, Nullable<bool>>();
               }

               return _nullableBooleanValues;
            }
         }

         public Dictionary<string, DateTime> DateTimeValues {
            get {
               if (_dateTimeValues == null) {
                  _dateTimeValues = new Dictionary<string, DateTime>();
               }

               return _dateTimeValues;
            }
         }

         public Dictionary<string, Nullable<DateTime>> NullableDateTimeValues {
            get {
               if (_nullableDateTimeValues == null) {
                  _nullableDateTimeValues = new Dictionary<string, Nullable<DateTime>>();
               }

               return _nullableDateTimeValues;
            }
         }

         public Dictionary<string, string> StringValues {
            get {
               if (_stringValues == null) {
                  _stringValues = new Dictionary<string, string>();
               }

               return _stringValues;
            }
         }

         /// <summary>
         /// Enum values are stored boxed and cast back to the requested enum type on read.
         /// </summary>
         public Dictionary<string, object> EnumValues {
            get {
               if (_enumValues == null) {
                  _enumValues = new Dictionary<string, object>();
               }

               return _enumValues;
            }
         }

         /// <summary>
         /// This is filled only by SetValue_ByteArray with no row attached or with location Local.
         /// </summary>
         public Dictionary<string, byte[]> ByteArrayValues {
            get {
               if (_byteArrayValues == null) {
                  _byteArrayValues = new Dictionary<string, byte[]>();
               }

               return _byteArrayValues;
            }
         }
         #endregion

         #region private fields
         private Dictionary<string, Object> _objectValues;
         private Dictionary<string, Guid> _guidValues;
         private Dictionary<string, Int32> _intValues;
         private Dictionary<string, Nullable<Int32>> _nullableIntValues;
         private Dictionary<string, decimal> _decimalValues;
         private Dictionary<string, Nullable<decimal>> _nullableDecimalValues;
         private Dictionary<string, bool> _boolValues;
         private Dictionary<string, Nullable<bool>> _nullableBooleanValues;
         private Dictionary<string, Object> _enumValues;
         private Dictionary<string, DateTime> _dateTimeValues;
         private Dictionary<string, Nullable<DateTime>> _nullableDateTimeValues;
         private Dictionary<string, string> _stringValues;
         private Dictionary<string, byte[]> _byteArrayValues;
         #endregion //end fields
      }
      #endregion //end nested type
   }
}
