namespace TelveTro.PracticeSchema
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Security;
    using TelveTro.Common.Settings;
    
    
    /// <summary>
    ///  This is an entity class for the Staff_Billing_Rate table.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "PracticeSchema")]
    [CLSCompliant(false)]
    public class StaffBillingRateEntity : EntityBase
    {
        /// <summary>
        /// Created eagerly with the class. Callers reach it only through Instance, which first runs
        /// the relation-name check.
        /// </summary>
        private static readonly StaffBillingRateEntity _instance = new StaffBillingRateEntity();

        /// <summary>
        /// The name of the table in the application.
        /// </summary>
        public const string _TableName = "Staff_Billing_Rate";

        /// <summary>
        /// The primary key column in the table.
        /// </summary>
        public static readonly DataColumnDescriptor StaffBillingRateKey
            = new DataColumnDescriptor(
                    "staff_billing_rate_KEY",
                    SqlDbType.Int,
                    10,
                    0,
                    null,
                    DBNull.Value,
                    DataColumnDescriptorOptions.None);

        /// <summary>
        /// A description of the UpdateStaffKey field.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey
            = new DataColumnDescriptor(
                    "update__staff_KEY",
                    SqlDbType.Int,
                    10,
                    0,
                    null,
                    DBNull.Value,
                    DataColumnDescriptorOptions.IsNullableColumn);

        /// <summary>
        /// A description of the UpdateDateUtc field.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtc
            = new DataColumnDescriptor(
                    "update_date_utc",
                    SqlDbType.DateTime,
                    23,
                    3,
                    null,
                    DBNull.Value,
                    DataColumnDescriptorOptions.IsNullableColumn);

        /// <summary>
        /// A description of the StaffRateTableKey field.
        /// </summary>
        public static readonly DataColumnDescriptor StaffRateTableKey
            = new DataColumnDescriptor(
                    "staff_rate_table_KEY",
                    SqlDbType.Int,
                    10,
                    0,
                    null,
                    DBNull.Value,
                    DataColumnDescriptorOptions.None);

        /// <summary>
        /// A description of the StaffRateTableEffectiveDate field.
        /// </summary>
        public static readonly DataColumnDescriptor StaffRateTableEffectiveDate
            = new DataColumnDescriptor(
                    "staff_rate_table__effective_date",
                    SqlDbType.SmallDateTime,
                    16,
                    0,
                    null,
                    DBNull.Value,
                    DataColumnDescriptorOptions.IsNullableColumn
                    | DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// A description of the StaffRateTableStaffKey field.
        /// </summary>
        public static readonly DataColumnDescriptor StaffRateTableStaffKey
            = new DataColumnDescriptor(
                    "staff_rate_table__staff_KEY",
                    SqlDbType.Int,
                    10,
                    0,
                    null,
                    DBNull.Value,
                    DataColumnDescriptorOptions.IsNullableColumn
                    | DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// A description of the BillingRateTypeKey field.
        /// </summary>
        public static readonly DataColumnDescriptor BillingRateTypeKey
            = new DataColumnDescriptor(
                    "billing_rate_type_KEY",
                    SqlDbType.Int,
                    10,
                    0,
                    null,
                    DBNull.Value,
                    DataColumnDescriptorOptions.None);

        /// <summary>
        /// A description of the BillingRateTypeDescription field.
        /// </summary>
        public static readonly DataColumnDescriptor BillingRateTypeDescription
            = new DataColumnDescriptor(
                    "billing_rate_type__description",
                    SqlDbType.NVarChar,
                    250,
                    0,
                    string.Intern("Latin1_General_CI_AS"),
                    string.Empty,
                    DataColumnDescriptorOptions.IsNullableColumn
                    | DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// A description of the BillableRate field.
        /// </summary>
        public static readonly DataColumnDescriptor BillableRate
            = new DataColumnDescriptor(
                    "billable_rate",
                    SqlDbType.Decimal,
                    9,
                    2,
                    null,
                    0,
                    DataColumnDescriptorOptions.None);

        /// <summary>
        /// Filled on the first read of ColumnDescriptors and reused after that.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Set on the first access to Instance, so the relation-name check runs at most once.
        /// </summary>
        private static bool _performedSanityCheck = false;

        /// <summary>
        /// Singleton instance of this entity class.
        /// </summary>
        public static StaffBillingRateEntity Instance
        {
            [DebuggerHidden]
            get
            {
                // The check runs only on the first access to Instance.
                if (!_performedSanityCheck)
                {
                    // The flag is set before the comparisons. If a check throws, only that first
                    // call fails, and later calls return the instance without checking again.
                    _performedSanityCheck = true;
                    // The relation constant must equal the name DataSetTools builds for the same
                    // tables and columns, compared ordinally and so case-sensitively. Otherwise a
                    // lookup by RelationToBillingRateType would not find the relation that
                    // AddRelations creates.
                    if (string.CompareOrdinal(RelationToBillingRateType,
                                              DataSetTools.BuildRelationName(_TableName, BillingRateTypeKey, "Billing_Rate_Type", BillingRateTypeEntity.BillingRateTypeKey)) != 0)
                    {
                        throw new System.InvalidOperationException("RelationToBillingRateType");
                    }
                    // The same rule applies to the Staff_Rate_Table relation name and the name
                    // built from its key columns.
                    if (string.CompareOrdinal(RelationToStaffRateTable,
                                              DataSetTools.BuildRelationName(_TableName, StaffRateTableKey, "Staff_Rate_Table", StaffRateTableEntity.StaffRateTableKey)) != 0)
                    {
                        throw new System.InvalidOperationException("RelationToStaffRateTable");
                    }
                }
                // Once the checks have passed, or on any later call, the shared instance is
                // returned.
                return _instance;
            }
        }

        #region Relation Names

        /// <summary>
        /// The name of the relation to the Billing_Rate_Type table.
        /// </summary>
        public const string RelationToBillingRateType = "FK_Staff_Billing_Rate__Billing_Rate_Type";

        /// <summary>
        /// The name of the relation to the Staff_Rate_Table table.
        /// </summary>
        public const string RelationToStaffRateTable = "FK_Staff_Billing_Rate__Staff_Rate_Table";

        #endregion

        /// <summary>
        /// The constructor is empty on purpose. Shared state lives in static field initializers, so
        /// no static constructor is needed.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline",
                         Justification = "Avoid static constructor - compile efficient code.")]
        private StaffBillingRateEntity() {}

        #region Methods

        /// <summary>
        /// Adds relations between tables so hierarchical reads work.
        /// </summary>
        /// <param name="ds">The DataSet that will receive the instance of this table.</param>
        public override void AddRelations(DataSet ds)
        {
            // Billing_Rate_Type is the parent and this table the child, joined on
            // billing_rate_type_KEY. The same tables and columns feed the name check in Instance.
            DataSetTools.AddRelation(ds,
                                    "Billing_Rate_Type",
                                    BillingRateTypeEntity.BillingRateTypeKey,
                                    _TableName,
                                    BillingRateTypeKey);
            // Staff_Rate_Table is the parent and this table the child, joined on
            // staff_rate_table_KEY.
            DataSetTools.AddRelation(ds,
                                    "Staff_Rate_Table",
                                    StaffRateTableEntity.StaffRateTableKey,
                                    _TableName,
                                    StaffRateTableKey);
        }

        #endregion

        #region Table Description

        /// <summary>
        /// The name of the table for read/save operations.
        /// </summary>
        public override string TableName
        {
            // Saves go to Staff_Billing_Rate, while reads use ReadSource.
            [DebuggerHidden]
            get { return _TableName; }
        }
    
        /// <summary>
        /// The name of the primary key column for the table.
        /// </summary>
        public override string PrimaryKeyName
        {
            [DebuggerHidden]
            get
            {
                // Returns a descriptor where a string is expected, so this depends on its
                // conversion to the column name.
                return StaffBillingRateKey;
            }
        }
    
        /// <summary>
        /// The table in the data source to read. This is not always the same table as the entity stores.
        /// </summary>
        public override string ReadSource
        {
            // Reads come from Staff_Billing_Rate_View, not the table, so they can include joined
            // columns such as the rate table date and the rate type description.
            [DebuggerHidden]
            get { return "Staff_Billing_Rate_View"; }
        }
    
        /// <summary>
        /// A <see cref="RelatedTableEntryCollection"/> that describes the relations to other tables.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables
        {
            // A new collection is built on every call.
            [DebuggerHidden]
            get
            {
                // Sheet_Entry refers to this table through its own staff_billing_rate_KEY column.
                return new RelatedTableEntryCollection(new[]
                {
                    new RelatedTableEntry("Sheet_Entry", "staff_billing_rate_KEY", _TableName, StaffBillingRateKey),
                });
            }
        }

        /// <summary>
        /// A <see cref="DataColumnDescriptorCollection"/> that represents a typed view of the data table.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            // The descriptor set is built once and then cached.
            [DebuggerHidden]
            get
            {
                if (_columnDescriptors is null)
                {
                    // The read-only columns in this list come from the read view and are marked
                    // ReadOnly.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        StaffBillingRateKey,
                        UpdateStaffKey,
                        UpdateDateUtc,
                        StaffRateTableKey,
                        StaffRateTableEffectiveDate,
                        StaffRateTableStaffKey,
                        BillingRateTypeKey,
                        BillingRateTypeDescription,
                        BillableRate,
                    });
                }
                return _columnDescriptors;
            }
        }

        /// <summary>Indicates whether save operations are permitted.</summary>
        public override bool PersistChanges
        {
            // Always true. This is the only entity shown whose changes may be saved.
            [DebuggerHidden]
            get { return true; } 
        }
        #endregion
    }
}
