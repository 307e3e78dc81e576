/*
 * Supports editing custom field values across many rows at once. It turns custom field definitions
 * into field items, loads definitions and values for the rows in a dataset, writes a chosen value
 * through the model and sets up grid columns so that list and staff values show as readable ids.
 * Item keys built as "(CUSTOM)_" plus the key are parsed back by ParseCustomFieldKey in
 * UpdateCustomValues and SetupCustomFieldGridColumns, so the two formats must stay in step.
 * InitCustomFieldItems and SetupCustomFieldGridColumns read the dataset's CustomField table, so
 * that table must already exist, as PopulateCustomFieldData fills it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.FieldItems;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Presentation;
using JetBrains.Annotations;
using TelveTro.Common.Security;
using Microsoft.Practices.CompositeUI.WinForms;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Holds only static helpers and a private filter class, which derived presenters call with
    /// their own dataset and table names.
    /// </summary>
    public abstract class EditMultiplesBasePresenter
    {
        /// <summary>
        /// Being an iterator, nothing here runs, including the privilege check, until the caller
        /// enumerates; it yields one item per custom field row whose table key matches tableName.
        /// </summary>
        protected static IEnumerable<FieldItem> InitCustomFieldItems(DataSet dataSet, string tableName, [CanBeNull] Privilege editCustomFieldsPrivilege)
        {
            // A null privilege means no restriction; otherwise a user without the role gets an
            // empty sequence.
            if (editCustomFieldsPrivilege is null || ServiceManager.CurrentAuthorization.Privileges.HasRole(editCustomFieldsPrivilege))                
            {
                int tableKey = (int)PracticeSchema.TableInfo.ForName(tableName).TableInformationKey;
                foreach (DataRow customFieldRow in dataSet.Tables[CustomFieldEntity._TableName].Rows)
                {
                    if ((int)customFieldRow[CustomFieldEntity.TableInformationKey] == tableKey)
                    {
                        FieldItem fieldItem;

                        // For custom field key 42 this gives "(CUSTOM)_42", which
                        // ParseCustomFieldKey later turns back into 42.
                        string itemKey = "(CUSTOM)_" + customFieldRow.Field<int>(CustomFieldEntity.CustomFieldKey).ToString(CultureInfo.InvariantCulture);
                        string fieldText = StringFormatter.Format(SetupStrings.EditMultiplesBasePresenter_CustomFieldFieldItemsText, customFieldRow.Field<string>(CustomFieldEntity.Description));

                        CustomFieldType customFieldType = (CustomFieldType)customFieldRow[CustomFieldEntity.CustomFieldTypeKey];
                        switch (customFieldType)
                        {
                            case CustomFieldType.CheckBox:
                                fieldItem = new BooleanFieldItem(fieldText, itemKey, tableName);
                                break;
                            case CustomFieldType.Date:
                                fieldItem = new DateFieldItem(fieldText, itemKey, tableName);
                                break;
                            case CustomFieldType.List:
                                // List items also get the raw custom field key, unlike the other
                                // types.
                                fieldItem = new CustomFieldListFieldItem(fieldText, itemKey, tableName, (int)customFieldRow[CustomFieldEntity.CustomFieldKey]);
                                break;
                            case CustomFieldType.Currency:
                                fieldItem = new CalculatorFieldItem(fieldText, itemKey, tableName,decimalDigits: customFieldRow.Field<int>(CustomFieldEntity.Scale));
                                break;
                            case CustomFieldType.StaffList:
                                fieldItem = new DelegateFieldItem(fieldText, itemKey, tableName, DelegateFieldItem.CreateActiveStaffSearchTextBox);
                                break;
                            case CustomFieldType.Text:
                                int length = (int)customFieldRow[CustomFieldEntity.Length];
                                // A length of 1000 still gives a TextFieldItem; 1001 or more gives
                                // a LongTextFieldItem.
                                if (length <= 1000)
                                {
                                    fieldItem = new TextFieldItem(fieldText, itemKey, tableName, length);
                                }
                                else
                                {
                                    fieldItem = new LongTextFieldItem(fieldText, itemKey, tableName, length);
                                }
                                break;
                            default:
                                // An unknown type throws during enumeration, so items after this
                                // row are never yielded.
                                throw new InconsistentDataException("Invalid CustomFieldType");
                        }

                        yield return fieldItem;
                    }
                }
            }
        }

        /// <summary>
        /// The column key must have the "(CUSTOM)_" form produced by InitCustomFieldItems; the
        /// parsed key and value are handed to the model.
        /// </summary>
        protected static void UpdateCustomValues(ICommonDataService dataService, string columnKey, ModelBaseWithCustomFields model, object updateValue)
        {
            int customFieldKey = ParseCustomFieldKey(columnKey);

            model.SetCustomValue(dataService, customFieldKey, updateValue);
        }

        private static int ParseCustomFieldKey(string columnKey)
        {
            // Only the prefix length is removed, not checked, so any key of at least that length
            // is cut the same way, and a shorter key makes Substring throw.
            string customFieldKeyString = columnKey.Substring("(CUSTOM)_".Length);

            // For example "(CUSTOM)_abc" leaves "abc", which fails to parse and raises
            // MissingFieldException.
            if (!int.TryParse(customFieldKeyString, NumberStyles.Integer, CultureInfo.InvariantCulture, out var customFieldKey))
            {
                throw new MissingFieldException("Custom field key '" + customFieldKeyString + "' not valid");
            }
            return customFieldKey;
        }

        /// <summary>
        /// Adds the CustomField and CustomValue schemas, queries definitions for tableName sorted
        /// by Sort and values only for rows present in tableName's keyName column, then brings both
        /// into dataSet.
        /// </summary>
        protected static void PopulateCustomFieldData(ICommonDataService dataService, DataSet dataSet, string tableName, string keyName)
        {
            CustomFieldEntity.Instance.FillSchema(dataSet, false);
            CustomValueEntity.Instance.FillSchema(dataSet, false);

            // This local table may already hold values and row errors from earlier work; it is the
            // source of the errors copied below.
            DataTable customValuePlaceholder = dataSet.Tables[CustomValueEntity._TableName];

            List<TableQuery> queryList = new List<TableQuery>();

            var customFieldExpression = Entities.CustomField
                .Restrict(Fields.TableInformationKey == TableInfo.ForName(tableName).TableInformationKey)
                .DropAllBut(FieldReference.FromDataTable(dataSet.Tables[CustomFieldEntity._TableName]));
            queryList.Add(new TableQuery(CustomFieldEntity._TableName, customFieldExpression, Fields.Sort));

            // The owner table's key values are turned into a table that feeds the In restriction,
            // so values are fetched only for rows loaded in the dataset.
            DataTable rowKeyList = DataSetToolsInPractice.GetColumnValueSetAsDataTable<int>(dataSet.Tables[tableName].Columns[keyName]);
            var customValueExpression = Entities.CustomValue
                .Restrict(Fields.TableInformationKey == TableInfo.ForName(tableName).TableInformationKey & Fields.RowKey.In(new Expression(rowKeyList)))
                .DropAllBut(FieldReference.FromDataTable(customValuePlaceholder));
            queryList.Add(new TableQuery(CustomValueEntity._TableName, customValueExpression));

            var customFieldData = dataService.QueryTables(queryList);
            var customValues = customFieldData.Tables[CustomValueEntity._TableName];

            // Giving the fetched values a primary key lets rows be matched by CustomValueKey when
            // errors are copied and when the tables are merged.
            customValues.PrimaryKey = new[] { customValues.Columns[CustomValueEntity.CustomValueKey] };

            // Errors are copied onto the fetched rows before the local ones are cleared; swapping
            // these two steps would lose them.
            DataSetTools.CopyErrors(customValuePlaceholder, customValues, dataService.LanguageProvider.Language);

            ClearNonAddedRowErrors(customValuePlaceholder);

            // Both removals run before Merge, so they act on the local tables while they still
            // hold only their earlier rows.
            SetupFacade.RemoveDeletedRows(dataSet.Tables[CustomValueEntity._TableName], customFieldData.Tables[CustomValueEntity._TableName],
                CustomValueEntity.CustomValueKey);

            SetupFacade.RemoveDeletedRows(dataSet.Tables[CustomFieldEntity._TableName], customFieldData.Tables[CustomFieldEntity._TableName],
                CustomFieldEntity.CustomFieldKey);

            // With preserveChanges false, fetched values overwrite local values for matching keys;
            // columns missing from dataSet's schema are dropped.
            dataSet.Merge(customFieldData, false, MissingSchemaAction.Ignore);
        }

        /// <summary>
        /// Only rows not in the Added state lose their row error and every column error; added rows
        /// keep theirs.
        /// </summary>
        private static void ClearNonAddedRowErrors(DataTable table)
        {
            DataRow[] rowsInError = table.GetErrors();

            foreach (DataRow row in rowsInError)
            {
                if (row.RowState != DataRowState.Added)
                {
                    row.RowError = string.Empty;

                    DataColumn[] errorColumns = row.GetColumnsInError();
                    foreach (DataColumn column in errorColumns)
                    {
                        row.SetColumnError(column, string.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Merges the custom values of one owner row, limited to the columns already in dataSet's
        /// CustomValue table, which must exist.
        /// </summary>
        protected static void GetCustomValues(IDataService dataService, DataSet dataSet, string ownerTable, int rowKey)
        {
            dataSet.Merge(dataService.QueryTable(CustomValueEntity._TableName,
                Entities.CustomValue
                    .Restrict(Fields.TableInformationKey == TableInfo.ForName(ownerTable).TableInformationKey)
                    .Restrict(Fields.RowKey == rowKey)
                    .DropAllBut(FieldReference.FromDataTable(dataSet.Tables[CustomValueEntity._TableName]))));
        }

        protected static void SetupCustomFieldGridColumns(DataSet dataSet, UltraGridBand band)
        {
            // Lazy means each editor is created only if a matching column exists, and then shared
            // by all columns of that type.
            var staffListEdit = new Lazy<UltraTextEditor>(() => new UltraTextEditor { DataFilter = new CustomFieldDataFilter(CustomFieldType.StaffList) });
            var customListEdit = new Lazy<UltraTextEditor>(() => new UltraTextEditor { DataFilter = new CustomFieldDataFilter(CustomFieldType.List) });

            foreach (var column in band.Columns)
            {
                if (ModelBaseWithCustomFields.IsCustomFieldColumn(column.Key))
                {
                    int customFieldKey = ParseCustomFieldKey(column.Key);
                    // Rows.Find needs a primary key on the CustomField table; an unknown key gives
                    // null, so type stays null and the column is left unchanged.
                    DataRow customFieldRow = dataSet.Tables[CustomFieldEntity._TableName].Rows.Find(customFieldKey);

                    CustomFieldType? type = customFieldRow?.Field<CustomFieldType>(CustomFieldEntity.CustomFieldTypeKey);

                    if (type == CustomFieldType.StaffList)
                    {
                        column.EditorComponent = staffListEdit.Value;
                    }

                    if (type == CustomFieldType.List)
                    {
                        column.EditorComponent = customListEdit.Value;
                    }

                    if (type == CustomFieldType.Currency)
                    {
                        // customFieldRow is non-null here because type only has a value when the
                        // row was found; values are limited to zero or more.
                        GridEffects.SetColumnCalculator(column, ImpliedDecimalType.None, decimalDigits: customFieldRow.Field<int>(CustomFieldEntity.Scale), minValue: 0);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces a stored staff or grouping key with its id for display only; the stored value
        /// is not changed.
        /// </summary>
        private class CustomFieldDataFilter : IEditorDataFilter
        {
            private readonly CustomFieldType _type;
            /// <summary>
            /// The cache lives as long as the filter, so each key is queried once per editor from
            /// SetupCustomFieldGridColumns.
            /// </summary>
            private readonly Dictionary<int, object> _customValueCache = new Dictionary<int, object>();

            public CustomFieldDataFilter(CustomFieldType type)
            {
                _type = type;

                // Any other type throws after _type is set, so no object with an unsupported type
                // is handed out.
                if (type != CustomFieldType.StaffList && type != CustomFieldType.List)
                {
                    throw new ArgumentException("Type must be either StaffList or List", nameof(type));
                }
            }

            public object Convert(EditorDataFilterConvertArgs conversionArgs)
            {
                // Only owner-to-editor values are converted; every other direction returns the
                // value unchanged.
                if (conversionArgs.Direction == ConversionDirection.OwnerToEditor)
                {
                    conversionArgs.Handled = true;

                    object result = null;

                    // A non-int value or a cache hit skips the query; a key whose query returns
                    // null is not cached and is queried again next time.
                    if (conversionArgs.Value is int customValue && !_customValueCache.TryGetValue(customValue, out result))
                    {
                        Expression queryExpression;

                        if (_type == CustomFieldType.StaffList)
                        {
                            queryExpression = Entities.Staff
                                .Restrict(Fields.StaffKey == customValue)
                                .DropAllBut(Fields.StaffId);
                        }
                        else
                        {
                            queryExpression = Entities.CustomGrouping
                                .Restrict(Fields.CustomGroupingKey == customValue)
                                .DropAllBut(Fields.CustomGroupingId);
                        }

                        result = PracticeSchema.ServiceManager.CurrentDataService.QueryScalar(queryExpression);
                        if (result != null)
                        {
                            _customValueCache.Add(customValue, result);
                        }
                    }

                    // A missing id or non-int value is shown as an empty string rather than null.
                    return result ?? string.Empty;
                }

                return conversionArgs.Value;
            }
        }
    }
}
