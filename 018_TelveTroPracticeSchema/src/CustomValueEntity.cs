using System;
using System.Data;
using System.Xml.Serialization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Typed Entity for the Custom_Value table.
    /// </summary>
    [CLSCompliant(false)]
    public partial class CustomValueEntity : EntityBase
    {
        /// <summary>
        /// Internal flag that allows us to perform a sanity check on the relations. 
        /// </summary>
        private static bool _performedSanityCheck = false;

        /// <summary>
        /// The physical name of the table.
        /// </summary>
        public const string _TableName = "Custom_Value";

        /// <summary>
        /// Constant representing the relationship to CustomField.
        /// </summary>
        public const string RelationToCustomField = "FK_Custom_Value__Custom_Field";

        /// <summary>
        /// Constant representing the relationship to TableInformation.
        /// </summary>
        public const string RelationToTableInformation = "FK_Custom_Value__Table_Information";


        /// <summary>
        /// This method overrides the default implementation.
        /// </summary>
        /// <param name="context">The context object for this call (contains the Data Service, report definition,
        /// and cached database values).</param>
        public override void GetHistory(HistoryContext context, Expression restriction, History parent)
        {
            // Custom value history is summarized as "field description: value", with the value
            // formatted according to the field type.
            GetStandardHistory(context, restriction, historyRow => GetHistoryIdentity(context, historyRow));
        }

        /// <summary>
        /// Returns a suitable HistoryIndentity object for a particular history row.
        /// </summary>
        /// <param name="context">The history context.</param>
        /// <param name="historyRow">The history row to get an identity for.</param>
        /// <returns>A HistoryIdentity object summarized the history row.</returns>
        private HistoryIdentity GetHistoryIdentity([NotNull]HistoryContext context, [NotNull]DataRow historyRow)
        {
            // Stays null when there is no primary key name; otherwise it is formatted with the
            // data service's provider.
            var primaryKey = default(string);

            if (!string.IsNullOrEmpty(PrimaryKeyName))
                primaryKey = Convert.ToString(historyRow[PrimaryKeyName], context.DataService.GetFormatProvider());

            //Get the linked custom field
            var customFieldKey = (int)historyRow[CustomFieldKey];
            // Only the three columns the summary needs are fetched; the result is null when the
            // custom field no longer exists.
            DataRow customFieldRow = context.DataService.QueryRow(
                Entities.CustomField
                    .Restrict(Fields.CustomFieldKey == customFieldKey)
                    .DropAllBut(Fields.Description, Fields.Scale, Fields.CustomFieldTypeKey));

            // Try to lookup the Staff UserId value
            string? summary = default(string);
            // If the field row is missing, summary stays null and the identity is created without
            // a readable summary.
            if (customFieldRow != null)
            {
                // The field type decides how the raw stored string is interpreted and shown.
                var fieldType = (CustomFieldType) customFieldRow[CustomFieldEntity.CustomFieldTypeKey];
                // The value is stored as a string and converted to a typed editor object (int,
                // decimal, DateTime, bool and so on) according to the field type.
                object rawValue = ModelBaseWithCustomFields.ToEditorObject(historyRow.Field<string>(CustomValue), fieldType);

                if (fieldType == CustomFieldType.StaffUserId)
                {
                    // The "as int?" cast gives null for any non-int value; that skips this branch
                    // and leaves the generic fallback to build the summary.
                    var staffKey = rawValue as int?;
                    if (staffKey.HasValue)
                    {
                        var description = customFieldRow.Field<string>(Fields.Description.Name);
                        // The staff lookup yields "StaffId - Description"; when no string comes
                        // back, the raw key is shown instead, e.g. "Reviewer: 42".
                        var summaryValue = context.DataService.QueryScalar(Entities.Staff
                                .Restrict(Fields.StaffKey == staffKey.Value)
                                .Redefine(Fields.Description, Fields.StaffId + " - " + Fields.Description)
                                .DropAllBut(Fields.Description)) as string ?? rawValue;

                        // Worked example: description "Reviewer" with staff "S01" described
                        // "Partner" gives "Reviewer: S01 - Partner".
                        summary = description + ": " + summaryValue;
                    }
                }

                else if (fieldType == CustomFieldType.CustomGroupingName)
                {
                    // Same pattern as the staff branch: a non-int value falls through to the
                    // generic summary.
                    var customGroupingKey = rawValue as int?;
                    if (customGroupingKey.HasValue)
                    {
                        var description = customFieldRow.Field<string>(Fields.Description.Name);
                        // The lookup yields "GroupingId - Description"; if it returns no string,
                        // the raw grouping key is used.
                        var summaryValue = context.DataService.QueryScalar(Entities.CustomGrouping
                                .Restrict(Fields.CustomGroupingKey == customGroupingKey.Value)
                                .Redefine(Fields.Description, Fields.CustomGroupingId + " - " + Fields.Description)
                                .DropAllBut(Fields.Description)) as string ?? rawValue;

                        summary = description + ": " + summaryValue;
                    }
                }
                else if (fieldType == CustomFieldType.Number)
                {
                    // A non-decimal value leaves summary null, so the generic conversion is used
                    // instead.
                    var val = rawValue as decimal?;
                    // The number is rounded or padded to the field's Scale, e.g. 3.14159 with
                    // scale 2 shows as "3.14" in the provider's format.
                    if (val.HasValue)
                        summary = customFieldRow.Field<string>(Fields.Description.Name) + ": " +
                                  Formatter.FormatNumber(val, context.DataService.GetFormatProvider(), customFieldRow.Field<int>(Fields.Scale.Name));

                }
                else if (fieldType == CustomFieldType.Date)
                {
                    // "d" is the provider's short date pattern, so the output follows the data
                    // service culture.
                    var val = rawValue as DateTime?;
                    if (val.HasValue)
                        summary = customFieldRow.Field<string>(Fields.Description.Name) + ": " + val.Value.ToString("d", context.DataService.GetFormatProvider());
                }
                else if (fieldType == CustomFieldType.CheckBox)
                {
                    // For checkbox fields the raw value must unbox to bool; the Yes or No text is
                    // localized through the data service's language info.
                    summary = customFieldRow.Field<string>(Fields.Description.Name) + ": " +
                              (((bool)rawValue) ? PracticeSchemaStrings.DisplayYes(context.DataService.GetLanguageInfo()) : PracticeSchemaStrings.DisplayNo(context.DataService.GetLanguageInfo()));

                }
                // For list and text types, and if nothing else above did not have a good value. 
                summary ??= customFieldRow.Field<string>(Fields.Description.Name) + ": " + Convert.ToString(rawValue, context.DataService.GetFormatProvider());
                
            }
            // The summary may be null when the custom field row is missing.
            return new HistoryIdentity(this, primaryKey, summary);
        }

        /// <summary>
        /// This method ensures that a row has correct default values. 
        /// </summary>
        /// <param name="dataService">An implementation of ICommonDataService that may be used to look up data.</param>
        /// <param name="row">The row to default values in.</param>
        public override void DefaultValues(ICommonDataService dataService, DataRow row)
        {
            // The table information key is filled in first so that the base defaults run against a
            // row whose key is already set.
            DefaultTableInformationKey(dataService, row);

            base.DefaultValues(dataService, row);
        }

        /// <summary>
        /// This method fills in a missing table information key from the row's custom field.
        /// </summary>
        /// <param name="dataService">An implementation of ICommonDataService that may be used to look up data.</param>
        /// <param name="row">The row to default values in.</param>
        private static void DefaultTableInformationKey(ICommonDataService dataService, DataRow row)
        {
            // Without a custom field key there is nothing to look up, so the row is left
            // untouched.
            if (row.IsNull(CustomFieldKey))
                return;

            // Zero counts as missing because the column's default value is 0, not DBNull.
            if (row.IsNull(TableInformationKey) || Equals(row[TableInformationKey], 0))
            {
                // Standard Table
                var customFieldRow = DataSetToolsInPractice.FindRowInDataSetOrDatabase(dataService, CustomFieldEntity.Instance, new object[] { row[CustomFieldKey] }, row.Table.DataSet, new[] { Fields.CustomFieldKey, Fields.TableInformationKey });
                // The custom field is searched in the row's DataSet first and then the database;
                // if it is not found, the key keeps its current value.
                if (customFieldRow != null)
                {
                    row[TableInformationKey] = customFieldRow[CustomFieldEntity.TableInformationKey];
                }            
            }
        }

        /// <summary>
        /// The singleton instance of the type object.
        /// </summary>
        [NotNull]
        private static readonly CustomValueEntity _instance = new CustomValueEntity();

        /// <summary>
        /// Gets the singleton instance of this type.
        /// </summary>
        [NotNull]
        public static CustomValueEntity Instance
        { 
            get
            {
                if(!_performedSanityCheck)
                {
                    // The flag is set before the checks, so a mismatch throws on the first access
                    // only.
                    _performedSanityCheck = true;
                    // Check that the relation name constants are correct (they're the names that would be created by DataSetTools.BuildRelationName.)
                    if(String.CompareOrdinal(RelationToCustomField, DataSetTools.BuildRelationName(_TableName, (string)CustomFieldKey, "Custom_Field", (string)CustomFieldEntity.CustomFieldKey)) != 0)
                        throw new InvalidOperationException("RelationToCustomField");
                    if(String.CompareOrdinal(RelationToTableInformation, DataSetTools.BuildRelationName(_TableName, (string)TableInformationKey, "Table_Information", (string)TableInformationEntity.TableInformationKey)) != 0)
                        throw new InvalidOperationException("RelationToTableInformation");
                }
 
                return _instance;
            }
        }

        /// <summary>
        /// Private constructor for CustomValueEntity.
        /// </summary>
        private CustomValueEntity()
        {
        }
 
        /// <summary>
        /// AddRelations adds all relations for the CustomValueEntity table.
        /// </summary>
        public override void AddRelations([NotNull]DataSet ds)
        {
            // This relation name must match RelationToCustomField, which the Instance check
            // verifies.
            DataSetTools.AddRelation(ds, "Custom_Field", (string)CustomFieldEntity.CustomFieldKey, _TableName, (string)CustomFieldKey);
            DataSetTools.AddRelation(ds, "Table_Information", (string)TableInformationEntity.TableInformationKey, _TableName, (string)TableInformationKey);
        }

        /// <summary>
        /// Returns the string name of this Table.
        /// </summary>
        public override string TableName
        {
            get { return _TableName; }
        }

        /// <summary>
        /// Gets the primary key name, if any. If an entity defines entity changesets, every row being manipulated must have a primary key.
        /// </summary>
        public override string PrimaryKeyName
        {
            // The custom value key is not auto numbered (PrimaryKeyAutoNumberOverride is false),
            // so callers must supply it.
            get { return (string)CustomValueKey; }
        }

        /// <summary>
        /// Returns the name of the read source.
        /// </summary>
        public override string ReadSource => "Custom_Value_View";

        /// <summary>
        /// Holds the collection of column descriptors for this entity.
        /// </summary>
        private static DataColumnDescriptorCollection? _columnDescriptors;

        /// <summary>
        /// Returns the collection of column descriptors for this entity.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Built once and cached; it includes the expression columns read from
                // Custom_Value_View.
                return _columnDescriptors ??= new DataColumnDescriptorCollection(new[] 
                {
                    CustomValueKey,
                    CustomFieldKey,
                    TableInformationKey,
                    RowKey,
                    CustomValue,
                    CustomValueAsNumber,
                    CustomValueAsCheckbox,
                    CustomFieldSlot
                });
            }
        }

        /// <summary>
        /// Returns true if this entity uses the IChangedDataService for persistance, no otherwise. If your entity needs
        /// custom behavior, you can add overridden behavior to a partial class.
        /// </summary>
        public override bool PersistChanges => true;

        /// <summary>
        /// The primary key of this entity is not auto numbered.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride => false;

        #region Column Descriptors
        /// <summary>
        /// Contains the column descriptor for the Custom_Value.custom_value_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor CustomValueKey = new DataColumnDescriptor("custom_value_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

        /// <summary>
        /// Contains the column descriptor for the Custom_Value.custom_field_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor CustomFieldKey = new DataColumnDescriptor("custom_field_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

        /// <summary>
        /// Contains the column descriptor for the Custom_Value.table_information_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor TableInformationKey = new DataColumnDescriptor("table_information_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);

        /// <summary>
        /// Contains the column descriptor for the Custom_Value.row_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor RowKey = new DataColumnDescriptor("row_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

        /// <summary>
        /// Contains the column descriptor for the Custom_Value.custom_value column.
        /// </summary>
        public static readonly DataColumnDescriptor CustomValue = new DataColumnDescriptor("custom_value", SqlDbType.NVarChar, 4000, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Writeable);

        /// <summary>
        /// Contains the column descriptor for the Custom_Value.custom_value_as_number column.
        /// </summary>
        public static readonly DataColumnDescriptor CustomValueAsNumber = new DataColumnDescriptor("custom_value_as_number", SqlDbType.Decimal, 25, 10, null, System.DBNull.Value, DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ExpressionColumn);

        /// <summary>
        /// Contains the column descriptor for the Custom_Value.custom_value_as_checkbox column.
        /// </summary>
        public static readonly DataColumnDescriptor CustomValueAsCheckbox = new DataColumnDescriptor("custom_value_as_checkbox", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ExpressionColumn);

        /// <summary>
        /// Contains the column descriptor for the Custom_Value.custom_field_slot column.
        /// </summary>
        public static readonly DataColumnDescriptor CustomFieldSlot = new DataColumnDescriptor("custom_field_slot", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ExpressionColumn);
        #endregion
    }
}
