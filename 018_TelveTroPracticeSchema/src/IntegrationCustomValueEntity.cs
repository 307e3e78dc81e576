using System;
using System.Data;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;


namespace TelveTro.PracticeSchema
{
    /// <summary>
	///    <para>
	///       Represents the Integration_Custom_Value table.
	///    </para>
	///    <para>
	///       This class contains static members that pertain to each column in the table.
	///    </para>
	/// </summary>
	[CLSCompliant(false)]
    public class IntegrationCustomValueEntity : EntityBase
	{
		/// <summary>
		/// Whether the relation constants have already been checked.
		/// </summary>
		private static Boolean _performedSanityCheck = false;

		/// <summary>
		/// The name of the table this class represents.
		/// </summary>
		public const String _TableName = "Integration_Custom_Value";

		
		/// <summary>
		/// Establishes the name of the relation that exists
		/// from this entity to its parent.
		/// <para>
		/// Full description for relation:
		/// from [from-custom-field-type-key-label] to [custom-field-type-key-label]
		/// </para>
		/// <para>
		/// In [RelationshipDescription] templates, relation constant name: "RelationToCustomFieldType"
		/// </para>
		/// </summary>
		public const String RelationToCustomFieldType = "FK_Integration_Custom_Value__Custom_Field_Type";

		/// <summary>
		/// Establishes the name of the relation that exists
		/// from this entity to its parent.
		/// <para>
		/// Full description for relation:
		/// from [from-row-key-label] to [integration-sheet-entry-key-label]
		/// </para>
		/// <para>
		/// In [RelationshipDescription] templates, relation constant name: "RelationToIntegrationSheetEntryByRowKey"
		/// </para>
		/// </summary>
		public const String RelationToIntegrationSheetEntryByRowKey = "FK_Integration_Custom_Value__Integration_Sheet_Entry__row_KEY";

		/// <summary>
		/// The column descriptors of this table, built on first use.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Integration_Custom_Value].[integration_custom_value_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor IntegrationCustomValueKey = new DataColumnDescriptor("integration_custom_value_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Integration_Custom_Value].[update__staff_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Integration_Custom_Value].[update_date_utc]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Integration_Custom_Value].[custom_field_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor CustomFieldKey = new DataColumnDescriptor("custom_field_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Integration_Custom_Value].[row_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor RowKey = new DataColumnDescriptor("row_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Integration_Custom_Value].[table_information_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor TableInformationKey = new DataColumnDescriptor("table_information_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.PrecalculatedExpression);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Integration_Custom_Value].[custom_field_type_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor CustomFieldTypeKey = new DataColumnDescriptor("custom_field_type_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Integration_Custom_Value].[custom_field_description]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor CustomFieldDescription = new DataColumnDescriptor("custom_field_description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Integration_Custom_Value].[custom_value]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor CustomValue = new DataColumnDescriptor("custom_value", SqlDbType.NVarChar, 4000, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);
        
        // Implement as a singleton.
        private static readonly IntegrationCustomValueEntity _instance = new IntegrationCustomValueEntity();

        /// <summary>
        /// Public way of accessing the singleton as of the first call to code within the singleton class.
        /// </summary>
        public static IntegrationCustomValueEntity Instance
        {
            get
            {
                // On the first access to this class, throw an exception if there are any mistakes in the relation constants.
                if (!IntegrationCustomValueEntity._performedSanityCheck)
                {
                    // The flag is set before the checks run, so only the first access can throw. A
                    // later access returns the instance even if a constant is wrong.
                    IntegrationCustomValueEntity._performedSanityCheck = true;
                    
                    // Sanity check the relation to [Custom_Field_Typeby]
                    if (String.Compare(RelationToCustomFieldType, DataSetTools.BuildRelationName(IntegrationCustomValueEntity._TableName, CustomFieldTypeKey.ColumnName, "Custom_Field_Type", CustomFieldTypeEntity.CustomFieldTypeKey.ColumnName), StringComparison.Ordinal) != 0)
                    {
                        // The expected name is built from the key column name in
                        // CustomFieldTypeEntity. Renaming that column changes the built name, and
                        // this check then fails on first access.
                        throw new System.InvalidOperationException("RelationToCustomFieldType");
                    }
                    // Sanity check the relation to [Integration_Sheet_Entryby]
                    if (String.Compare(RelationToIntegrationSheetEntryByRowKey, DataSetTools.BuildRelationName(IntegrationCustomValueEntity._TableName, RowKey.ColumnName, "Integration_Sheet_Entry", IntegrationSheetEntryEntity.IntegrationSheetEntryKey.ColumnName), StringComparison.Ordinal) != 0)
                    {
                        // row_KEY maps to the integration sheet entry key, so the relation name
                        // carries the "row_KEY" suffix. The constant must keep that suffix to
                        // pass.
                        throw new System.InvalidOperationException("RelationToIntegrationSheetEntryByRowKey");
                    }
                }

                // The static initialiser has already built this instance before the getter runs.
                return IntegrationCustomValueEntity._instance;
            }
        }

        /// <summary>
        /// Hidden constructor
        /// </summary>
        private IntegrationCustomValueEntity()
		{
		}

        /// <summary>
        /// Implements the abstract method by adding the relations to the
		/// tables in the dataset.
        /// </summary>
        /// <param name="ds">The DataSet to which to add the relations.</param>
        public override void AddRelations(DataSet ds)
        {
            // The parent column name comes from CustomFieldTypeEntity, so both entities must agree
            // on the key column name for the relation to be created.
            DataSetTools.AddRelation(ds, "Custom_Field_Type", CustomFieldTypeEntity.CustomFieldTypeKey.ColumnName, IntegrationCustomValueEntity._TableName, CustomFieldTypeKey.ColumnName);
            // The parent column comes from IntegrationSheetEntryEntity, and the child column is
            // row_KEY. This matches the check for RelationToIntegrationSheetEntryByRowKey.
            DataSetTools.AddRelation(ds, "Integration_Sheet_Entry", IntegrationSheetEntryEntity.IntegrationSheetEntryKey.ColumnName, IntegrationCustomValueEntity._TableName, RowKey.ColumnName);
        }

        /// <summary>
        /// Descendant classes implement this accessor to enforce relationships with Unit testing.
        /// </summary>
        public override string TableName
        {
            get
            {
                // This constant also starts both relation names checked in Instance.
                return IntegrationCustomValueEntity._TableName;
            }
        }

        /// <summary>
        /// Returns the primary key identity column name for entity if found.  Returns the 
		/// empty string if not found, meaning there was no identity column for the table.
        /// </summary>
        public override string PrimaryKeyName
        {
            get
            {
                // integration_custom_value_KEY is the single key column. Because
                // PrimaryKeyAutoNumberOverride returns false, the caller must set its value.
                return IntegrationCustomValueKey.ColumnName;
            }
        }

        /// <summary>
        /// The name of the source the table reads data from (e.g. a view, or the table itself).
		/// This is normally specified in the database spec's read="" element, otherwise it defaults to the
		/// table name.
        /// </summary>
        public override string ReadSource
        {
            // Reads come from the view. TableInformationKey is a PrecalculatedExpression column
            // with DBNull as its default.
            get { return "Integration_Custom_Value_View"; }
        }

        /// <summary>
        /// This property returns a DataColumns collection object containing metadata columns
		/// for the columns in this table.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // NOTE: Entities are singletons and known after the first call, so after the first call we can store that in this static.
                if (IntegrationCustomValueEntity._columnDescriptors == null)
                {
                    // The order follows the declarations. Text columns default to "" and are
                    // capped at 250 and 4000 characters, the lengths given in their descriptors.
                    IntegrationCustomValueEntity._columnDescriptors = new DataColumnDescriptorCollection(new[] {IntegrationCustomValueKey, UpdateStaffKey, UpdateDateUtc, CustomFieldKey, RowKey, TableInformationKey, CustomFieldTypeKey, CustomFieldDescription, CustomValue});
                }

                // Returns the cached collection, which is shared across all callers of this
                // singleton.
                return IntegrationCustomValueEntity._columnDescriptors;
            }
        }// ColumnMetaData



		/// <summary>
		/// Certain entities do not persist HasChanges by convention because they are not allowed to
		/// change.
		/// </summary>
		public override bool PersistChanges
		{
			// Returns true, so row changes are persisted.
			get { return true; }
		}

		/// <summary>
		/// Certain entities can define whether their Identity column is autonumbered by overridding this property.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			// Returns false, so integration_custom_value_KEY is never treated as autonumbered,
			// even though it is the key column.
			get { return new Nullable<bool>(false); }
		}

    }// Integration_Custom_ValueEntity


}
