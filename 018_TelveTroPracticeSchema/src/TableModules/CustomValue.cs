/*
 * Validates "Custom_Value" rows and offers two static helpers. One reads a single client's custom
 * field value as display text; the other copies one table's custom fields, with the values
 * belonging to one row, into another DataSet. Unlike the other modules, the descriptors are built
 * per instance in the constructor rather than cached statically, and they are found by column name
 * in the entity's descriptor list.
 */
using JetBrains.Annotations;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using TelveTro.Common;
using TelveTro.Common.DataService;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using static TelveTro.PracticeSchema.Fields;

namespace TelveTro.PracticeSchema.TableModules
{
    public class CustomValue : TableModuleBase
    {
        private readonly ColumnDescriptorCollection _columnDescriptors;

        
        public CustomValue(DataSet data, IDataService dataService) :
            base(data, "Custom_Value", dataService)
        {
            var entity = CustomValueEntity.Instance;

            var customFieldKeyColumnDescriptor = new KeyColumnDescriptor(entity.ColumnDescriptors["custom_field_KEY"], false, false, false, "Custom_Field");
            // Unlike the description columns elsewhere, the default value is allowed here (first
            // flag false). The rest is minimum length 0, empty allowed, general style and normal
            // casing.
            var customValueColumnDescriptor = new StringColumnDescriptor(entity.ColumnDescriptors["custom_value"], false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);

            _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                                                                                {
                                                                                    customFieldKeyColumnDescriptor,
                                                                                    customValueColumnDescriptor
                                                                                });
        }

        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get { return _columnDescriptors; }
        }

        [NotNull]
        public static string GetClientCustomFieldValue([NotNull] ICommonDataService dataService, int clientKey, int customFieldKey, [CanBeNull] string valueFormat)
        {
            // Starts from the one custom field with the given key and left-joins that field's
            // values for the client row, with staff and grouping identifiers joined in. It then
            // keeps only rows whose table information key is the client table's.
            Expression customFieldQuery = Entities.CustomField
                .Restrict(Fields.CustomFieldKey == customFieldKey)
                .DropAllBut(Fields.CustomFieldKey, Fields.CustomFieldTypeKey)
                .LeftJoin(Entities.CustomValue
                              .Restrict(Fields.RowKey == clientKey)
                              .Rename(new FieldReference("custom_value__staff_KEY"), Fields.StaffKey, new FieldReference("custom_value__custom_grouping_KEY"), Fields.CustomGroupingKey)
                              .DropAllBut(Fields.CustomValueKey, 
                                          Fields.CustomFieldKey, 
                                          Fields.CustomValue, 
                                          Fields.CustomValueAsCheckbox, 
                                          Fields.CustomValueAsNumber, 
                                          Fields.TableInformationKey, 
                                          new FieldReference("custom_value_as_date"), Fields.StaffKey, Fields.CustomGroupingKey)
                              .LeftJoin(Entities.Staff.DropAllBut(Fields.StaffKey, Fields.StaffId), Fields.StaffKey)
                              .LeftJoin(Entities.CustomGrouping.DropAllBut(Fields.CustomGroupingKey, Fields.CustomGroupingId), Fields.CustomGroupingKey),
                    CustomFieldKey)
                .Restrict(Fields.TableInformationKey == TableInfo.Client.TableInformationKey);

            DataTable customFieldData = dataService.QueryTable(customFieldQuery);
            // Anything other than exactly one row, such as an unknown key or several value rows
            // for the client, returns an empty string.
            if (customFieldData == null || customFieldData.Rows.Count != 1) return string.Empty;

            DataRow customFieldRow = customFieldData.Rows[0];
            var customFieldType = (CustomFieldType)(int)customFieldData.Rows[0]["custom_field_type_KEY"];
            switch (customFieldType)
            {
                case CustomFieldType.CheckBox:
                    // A missing value and false both show the localized "No"; any other stored
                    // value shows "Yes".
                    if (customFieldRow.IsNull("custom_value_as_checkbox") || false.Equals(customFieldRow["custom_value_as_checkbox"]))
                        return PracticeSchemaStrings.DisplayNo(dataService.LanguageProvider.Language);
                    else
                        return PracticeSchemaStrings.DisplayYes(dataService.LanguageProvider.Language);

                case CustomFieldType.Date:
                    if (!customFieldRow.IsNull("custom_value_as_date"))
                        return ((DateTime)customFieldRow["custom_value_as_date"]).ToString(valueFormat, CultureInfo.InvariantCulture);
                    else
                        return string.Empty;

                case CustomFieldType.Grouping:
                    // The grouping, staff and text cases return the joined identifier or the
                    // stored text unchanged.
                    return customFieldRow.Field<string>("custom_grouping_id");

                case CustomFieldType.Number:
                    return customFieldRow.Field<string>("custom_value"); // the datacontext will format it

                case CustomFieldType.Staff:
                    return customFieldRow.Field<string>("staff_id");

                case CustomFieldType.Text:
                    return customFieldRow.Field<string>("custom_value");

                default:
                    return string.Empty;
            }
        }

        [SuppressMessage("ReSharper", "PossibleInvalidCastExceptionInForeachLoop")]
        public static void MergeCustomValues([NotNull] DataSet sourceDataSet, [NotNull] DataSet destinationDataSet, [NotNull] string tableName, [NotNull] object key)
        {
            // The source must contain the Custom_Field table; without it an ArgumentException is
            // thrown before anything is merged.
            var sourceCustomField = sourceDataSet.Tables["Custom_Field"];
            if (sourceCustomField == null) throw new ArgumentException("sourceDataSet must have CustomField table");

            var rows = new List<DataRow>();
            // Builds a DataSet filter comparing each custom field's table information key with the
            // key of tableName, so only that table's fields are selected.
            var tableFilter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", CustomFieldEntity.TableInformationKey, TableInfo.ForName(tableName).TableInformationKey);
            foreach (var customField in sourceCustomField.Select(tableFilter))
            {
                rows.Add(customField);
                // Reaches each field's values through the "FK_Custom_Value__Custom_Field"
                // relation, which the source DataSet must define.
                foreach (var value in customField.GetChildRows("FK_Custom_Value__Custom_Field"))
                {
                    // object.Equals compares the boxed values, so key must have the same type as
                    // the RowKey column: an int 5 does not match a long 5.
                    if (Equals(value[CustomValueEntity.RowKey], key))
                    {
                        rows.Add(value);
                    }
                }
            }

            if (rows.Count > 0)
            {
                // Field rows are listed before their values, and a field with no matching value is
                // still copied. Nothing is merged when no field matched.
                destinationDataSet.Merge(rows.ToArray());
            }
        }
    }
}
