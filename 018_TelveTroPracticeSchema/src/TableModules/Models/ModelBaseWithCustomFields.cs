/*
 * Adds custom field values to a practice model. Each value is stored as a string in the
 * "Custom_Value" table of the same DataSet as the model's row, matched by custom field key and
 * CustomValueRowKey, and its field definition comes from "Custom_Field". GetCustomValue finds the
 * value row and converts it with ToEditorObject. SetCustomValue converts the input with
 * ToOwnerString and then creates, updates, restores or deletes the value row. A derived class must
 * override CustomValueRowKey, because with the base value of null every lookup throws.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    public class ModelBaseWithCustomFields : ModelBaseForPractice, IModelBaseWithCustomFields
    {
        /// <summary>
        /// Marks property names that stand for custom fields, as built by CustomValuesModelList and
        /// checked by IsCustomFieldColumn.
        /// </summary>
        public const string CustomValueKeyPrefix = @"(CUSTOM)_";

        public ModelBaseWithCustomFields(ICommonDataService service) : base(service)
        {
        }

        public ModelBaseWithCustomFields()
        {
        }

        [System.ComponentModel.Browsable(false)]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        [System.ComponentModel.Bindable(false)]
        public virtual int? CustomValueRowKey
        {
            get
            {
                // Base implementation should never be called, and must be implemented in
                // inheriting classes.
                return null;
            }
        }

        /// <summary>
        /// Gets a custom value by the corresponding CustomFieldKey.
        /// </summary>
        public object GetCustomValue(int customFieldKey)
        {
            // Requires DataSourceRow to be set, and its table to sit in a DataSet holding both the
            // Custom_Value and Custom_Field tables.
            DataTable customValuesTable = DataSourceRow.Table.DataSet.Tables[@"Custom_Value"];
            DataRow customFieldRow = DataSourceRow.Table.DataSet.Tables[@"Custom_Field"].Rows.Find(customFieldKey);
            if (customFieldRow == null)
            {
                return null;
            }
            var customFieldType = (CustomFieldType)customFieldRow[CustomFieldEntity.CustomFieldTypeKey];
            DataRow customValueRow = GetCustomValueRow(customFieldKey, customValuesTable);
            if (customValueRow != null)
            {
                // A deleted or detached value row counts as no value, so the type's empty value is
                // returned.
                if ((customValueRow.RowState == DataRowState.Deleted) || (customValueRow.RowState == DataRowState.Detached))
                {
                    // Strange cases where a deleted row shows uip.
                    customValueRow = null;
                }
            }
            if (customValueRow == null)
            {
                // With no stored value, ToEditorObject returns an empty string for Text, false for
                // TrueFalse and DBNull for the other types.
                return ToEditorObject(null, customFieldType);
            }
            string value = (string)customValueRow[CustomValueEntity.CustomValue];
            return ToEditorObject(value, customFieldType);
        }

        /// <summary>
        /// Sets (or deletes, if <see paramref="value"/> is empty or null) a custom value in the corresponding DataTable.
        /// </summary>
        public void SetCustomValue(ICommonDataService dataService, int customFieldKey, object value)
        {
            // When the field definition is missing, an existing value row is flagged with a
            // localized row error instead of being changed. With no value row, nothing happens.
            DataRow customFieldRow = DataSourceRow.Table.DataSet.Tables[@"Custom_Field"].Rows.Find(customFieldKey);
            if (customFieldRow == null)
            {
                DataRow customValueRow = GetCustomValueRow(customFieldKey, DataSourceRow.Table.DataSet.Tables[@"Custom_Value"]);
                if (customValueRow != null)
                {
                    customValueRow.RowError = PracticeSchemaStrings.ModelBaseWithCustomFields_CustomFieldMissing(DataService.LanguageProvider.Language);
                }
            }
            else
            {
                SetCustomValue(dataService, customFieldRow, value);
            }
        }

        /// <summary>
        /// Sets (or deletes, if <see paramref="value"/> is empty or null) a custom value in the corresponding DataTable.
        /// </summary>
        public void SetCustomValue(ICommonDataService dataService, DataRow customFieldRow, object value)
        {
            var customFieldKey = customFieldRow.Field<int>(CustomFieldEntity.CustomFieldKey);
            DataTable customValuesTable = DataSourceRow.Table.DataSet.Tables[@"Custom_Value"];
            DataRow customValueRow = GetCustomValueRow(customFieldKey, customValuesTable);
            var customFieldType = (CustomFieldType)customFieldRow[CustomFieldEntity.CustomFieldTypeKey];
            // Scale sets the number of decimals written for Currency values.
            var scale = (int)customFieldRow[CustomFieldEntity.Scale];
            string stringValue = ToOwnerString(value, customFieldType, scale);
            // An empty string means delete. ToOwnerString returns one for null, for values of the
            // wrong type and for a false TrueFalse value.
            if (String.IsNullOrEmpty(stringValue))
            {
                // A row already marked Deleted is not deleted a second time.
                if ((customValueRow != null) && (customValueRow.RowState != DataRowState.Deleted))
                {
                    customValueRow.Delete();
                }
            }
            else
            {
                if (customValueRow == null)
                {
                    customValueRow = customValuesTable.NewRow();
                    // CustomValueRowKey.Value is safe to read here because GetCustomValueRow above
                    // has already thrown if it was null.
                    customValueRow[CustomValueEntity.CustomValueKey] = dataService.AllocateUniqueIdentifier(CustomValueEntity.Instance);
                    customValueRow[CustomValueEntity.CustomFieldKey] = customFieldKey;
                    customValueRow[CustomValueEntity.RowKey] = CustomValueRowKey.Value;
                    customValueRow[CustomValueEntity.TableInformationKey] = customFieldRow.Field<int>(CustomFieldEntity.TableInformationKey);
                    customValuesTable.Rows.Add(customValueRow);
                }
                if (customValueRow.RowState == DataRowState.Deleted)
                {
                    // A matching row can come back in the Deleted state. RejectChanges undoes that
                    // deletion, and any other pending change on the row, before the new string is
                    // written.
                    customValueRow.RejectChanges();
                }
                customValueRow[CustomValueEntity.CustomValue] = stringValue;
            }
        }

        [CanBeNull]
        private DataRow GetCustomValueRow(int customFieldKey, DataTable customValuesTable)
        {
            // Lookups without a row key are refused, so a derived class that never overrode
            // CustomValueRowKey fails here.
            int? rowKey = CustomValueRowKey;
            if (rowKey == null)
            {
                throw new NotImplementedException("CustomValueRowKey must be implemented in inherited classes");
            }
            // Scans every row. Results may be in the Deleted state, which both callers check for.
            foreach (DataRow row in customValuesTable.Rows)
            {
                if ((row.GetMostRecentValue<int>(CustomValueEntity.CustomFieldKey) == customFieldKey) &&
                    (row.GetMostRecentValue<int>(CustomValueEntity.RowKey) == rowKey))
                {
                    return row;
                }
            }
            return null;
        }

        /// <summary>
        /// Turns a stored string into the value an editor binds to. Unparsable or missing text
        /// gives false for TrueFalse, an empty string for Text and DBNull for Date, YesNo, List and
        /// Currency.
        /// </summary>
        public static object ToEditorObject(string value, CustomFieldType customFieldType)
        {
            switch (customFieldType)
            {
                case CustomFieldType.Text:
                    return String.IsNullOrEmpty(value) ? String.Empty : value;
                case CustomFieldType.TrueFalse:
                    bool bValue;
                    if (!String.IsNullOrEmpty(value) && Boolean.TryParse(value, out bValue))
                    {
                        return bValue;
                    }
                    return false;
                case CustomFieldType.Date:
                    DateTime dateValue;
                    // Dates are stored in the invariant "u" pattern, yyyy-MM-dd HH:mm:ssZ. A null
                    // string fails TryParseExact and gives DBNull.
                    if (DateTime.TryParseExact(value, @"u", CultureInfo.InvariantCulture, DateTimeStyles.None, out dateValue))
                    {
                        return dateValue;
                    }
                    return DBNull.Value;
                case CustomFieldType.YesNo:
                case CustomFieldType.List:
                    int intValue;
                    // YesNo is stored as an integer, just like a List selection.
                    if (!String.IsNullOrEmpty(value) && Int32.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
                    {
                        return intValue;
                    }
                    return DBNull.Value;
                case CustomFieldType.Currency:
                    decimal decimalValue;
                    if (!String.IsNullOrEmpty(value) && Decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimalValue))
                    {
                        return decimalValue;
                    }
                    return DBNull.Value;
                default:
                    throw new ArgumentException(@"Unknown custom field type.", "customFieldType");
            }
        }

        [NotNull]
        public static string ToOwnerString(object value, CustomFieldType customFieldType, int scale)
        {
            if (value == null)
            {
                value = DBNull.Value;
            }
            switch (customFieldType)
            {
                case CustomFieldType.Text:
                    return (value is String) ? value.ToString() : String.Empty;
                case CustomFieldType.TrueFalse:
                    // Only true is stored, so a false value deletes the row and reading it back
                    // then yields false.
                    return ((value is Boolean) && (bool)value) ? Boolean.TrueString : String.Empty;
                case CustomFieldType.Date:
                    return (value is DateTime) ? ((DateTime) value).ToString(@"u", CultureInfo.InvariantCulture) : String.Empty;
                case CustomFieldType.List:
                case CustomFieldType.YesNo:
                    return (value is Int32) ? ((Int32) value).ToString(CultureInfo.InvariantCulture) : String.Empty;
                case CustomFieldType.Currency:
                    {
                        string stringValue = value as string;
                        if (stringValue != null)
                        {
                            // A string given for Currency is parsed with the invariant culture,
                            // and text that doesn't parse becomes DBNull and therefore an empty
                            // string.
                            value = ToEditorObject(stringValue, customFieldType); // sets value to validate it.
                        }
                    }
                    // Example: 12.5 with scale 2 is formatted "f2" and stored as "12.50".
                    return (value is decimal) ? ((decimal) value).ToString(@"f" + scale, CultureInfo.InvariantCulture) : String.Empty;
                default:
                    throw new ArgumentException(@"Unknown custom field type.", "customFieldType");
            }
        }

        [System.ComponentModel.Bindable(false)]
        [System.ComponentModel.Browsable(false)]
        public virtual string Error
        {
            get
            {
                return String.Empty;
            }
        }

        public static bool IsCustomFieldColumn(string columnKey)
        {
            // The comparison is ordinal and case-sensitive, so "(CUSTOM)_12" matches and
            // "(custom)_12" does not.
            return columnKey.StartsWith(CustomValueKeyPrefix, StringComparison.Ordinal);
        }
    }
}
