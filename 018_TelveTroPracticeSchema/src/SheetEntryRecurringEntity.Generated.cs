namespace TelveTro.PracticeSchema
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using JetBrains.Annotations;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Security;
    using TelveTro.Common.Settings;
    using PDI = EWSoftware.PDI;
    
    
    /// <summary>
    ///  This is an entity class for the Sheet_Entry_Recurring table.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "PracticeSchema")]
    [CLSCompliant(false)]
    public class SheetEntryRecurringEntity : EntityBase
    {
        /// <summary>
        /// Created eagerly with the class, so every caller shares this one instance through
        /// Instance.
        /// </summary>
        [UsedImplicitly]
        private static readonly SheetEntryRecurringEntity instance = new SheetEntryRecurringEntity();

        /// <summary>
        /// The table in the DataSet that this entity represents.
        /// </summary>
        public const string _TableName = "Sheet_Entry_Recurring";

        /// <summary>
        /// The column name for the SheetEntryKey field.
        /// </summary>
        public const string SheetEntryKey = "sheet_entry_KEY";

        /// <summary>
        /// The column name for the ClientKey field.
        /// </summary>
        public const string ClientKey = "client_KEY";

        /// <summary>
        /// The column name for the EngagementKey field.
        /// </summary>
        public const string EngagementKey = "engagement_KEY";

        /// <summary>
        /// The column name for the ClientId field.
        /// </summary>
        public const string ClientId = "client_id";

        /// <summary>
        /// The column name for the ActivityId field.
        /// </summary>
        public const string ActivityId = "activity_id";

        /// <summary>
        /// The column name for the EntryDate field.
        /// </summary>
        public const string EntryDate = "entry_date";

        /// <summary>
        /// The column name for the RateDescription field.
        /// </summary>
        public const string RateDescription = "rate_description";

        /// <summary>
        /// The column name for the LiveOpenAmount field.
        /// </summary>
        public const string LiveOpenAmount = "live_open_amount";

        /// <summary>
        /// The column name for the LiveOpenUnits field.
        /// </summary>
        public const string LiveOpenUnits = "live_open_units";

        /// <summary>
        /// The column name for the StaffId field.
        /// </summary>
        public const string StaffId = "staff_id";

        /// <summary>
        /// The column name for the RateTypeKey field.
        /// </summary>
        public const string RateTypeKey = "rate_type_KEY";

        /// <summary>
        /// The column name for the ActivityMethodKey field.
        /// </summary>
        public const string ActivityMethodKey = "activity_method_KEY";

        /// <summary>
        /// The column name for the UnitPrice field.
        /// </summary>
        public const string UnitPrice = "unit_price";

        /// <summary>
        /// A description of the SheetEntryKey field.
        /// </summary>
        public static readonly DataColumnDescriptor SheetEntryKeyColumnDescriptor
            = new DataColumnDescriptor(
                    SheetEntryKey,
                    SqlDbType.Int,
                    10,
                    0,
                    DBNull.Value,
                    false,
                    true);

        /// <summary>
        /// A description of the ClientKey field.
        /// </summary>
        public static readonly DataColumnDescriptor ClientKeyColumnDescriptor
            = new DataColumnDescriptor(
                    ClientKey,
                    SqlDbType.Int,
                    10,
                    0,
                    DBNull.Value,
                    true,
                    true);

        /// <summary>
        /// A description of the EngagementKey field.
        /// </summary>
        public static readonly DataColumnDescriptor EngagementKeyColumnDescriptor
            = new DataColumnDescriptor(
                    EngagementKey,
                    SqlDbType.Int,
                    10,
                    0,
                    DBNull.Value,
                    true,
                    true);

        /// <summary>
        /// A description of the EntryDate field.
        /// </summary>
        public static readonly DataColumnDescriptor EntryDateColumnDescriptor
            = new DataColumnDescriptor(
                    EntryDate,
                    SqlDbType.SmallDateTime,
                    16,
                    0,
                    DBNull.Value,
                    true,
                    true);

        /// <summary>
        /// A description of the LiveOpenAmount field.
        /// </summary>
        public static readonly DataColumnDescriptor LiveOpenAmountColumnDescriptor
            = new DataColumnDescriptor(
                    LiveOpenAmount,
                    SqlDbType.Decimal,
                    17,
                    2,
                    0,
                    false,
                    false);

        /// <summary>
        /// A description of the LiveOpenUnits field.
        /// </summary>
        public static readonly DataColumnDescriptor LiveOpenUnitsColumnDescriptor
            = new DataColumnDescriptor(
                    LiveOpenUnits,
                    SqlDbType.Decimal,
                    9,
                    2,
                    0,
                    false,
                    false);

        /// <summary>
        /// A description of the ClientId field.
        /// </summary>
        public static readonly DataColumnDescriptor ClientIdColumnDescriptor
            = new DataColumnDescriptor(
                    ClientId,
                    SqlDbType.NVarChar,
                    11,
                    0,
                    string.Empty,
                    false,
                    true);

        /// <summary>
        /// A description of the ActivityId field.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityIdColumnDescriptor
            = new DataColumnDescriptor(
                    ActivityId,
                    SqlDbType.NVarChar,
                    11,
                    0,
                    string.Empty,
                    false,
                    true);

        /// <summary>
        /// A description of the RateDescription field.
        /// </summary>
        public static readonly DataColumnDescriptor RateDescriptionColumnDescriptor
            = new DataColumnDescriptor(
                    RateDescription,
                    SqlDbType.NVarChar,
                    30,
                    0,
                    string.Empty,
                    false,
                    true);

        /// <summary>
        /// A description of the StaffId field.
        /// </summary>
        public static readonly DataColumnDescriptor StaffIdColumnDescriptor
            = new DataColumnDescriptor(
                    StaffId,
                    SqlDbType.NVarChar,
                    11,
                    0,
                    string.Empty,
                    false,
                    true);

        /// <summary>
        /// A description of the UnitPrice field.
        /// </summary>
        public static readonly DataColumnDescriptor UnitPriceColumnDescriptor
            = new DataColumnDescriptor(
                    UnitPrice,
                    SqlDbType.Decimal,
                    9,
                    4,
                    DBNull.Value,
                    true,
                    true);

        /// <summary>
        /// A description of the ActivityMethodKey field.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityMethodKeyColumnDescriptor
            = new DataColumnDescriptor(
                    ActivityMethodKey,
                    SqlDbType.Int,
                    10,
                    0,
                    1,
                    true,
                    true);

        /// <summary>
        /// A description of the RateTypeKey field.
        /// </summary>
        public static readonly DataColumnDescriptor RateTypeKeyColumnDescriptor
            = new DataColumnDescriptor(
                    RateTypeKey,
                    SqlDbType.Int,
                    10,
                    0,
                    1,
                    false,
                    true);

        /// <summary>
        /// Filled on the first read of ColumnDescriptors and reused after that.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;
        
        /// <summary>
        /// Singleton instance of this entity class.
        /// </summary>
        [UsedImplicitly]
        public static SheetEntryRecurringEntity Instance
        {
            // Always returns the same instance; the constructor is private, so no other instance
            // can exist.
            [DebuggerHidden]
            get { return instance; }
        }
    
        /// <summary>
        /// The constructor is empty on purpose. All shared state is set up in static field
        /// initializers, so the class needs no static constructor.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline",
                         Justification = "Avoid static constructor - compile efficient code.")]
        private SheetEntryRecurringEntity()
        {
        }

        #region Methods

        /// <summary>
        /// Adds relations between tables so hierarchical reads work.
        /// </summary>
        /// <param name="ds">The DataSet that will receive the instance of this table.</param>
        public override void AddRelations(DataSet ds)
        {
        }

        #endregion

        #region Table Description

        /// <summary>
        /// The name of the table for read/save operations.
        /// </summary>
        public override string TableName
        {
            // The read and save name is the same constant that callers can use directly as
            // _TableName.
            [DebuggerNonUserCode]
            get
            {
                // This entity has no separate read source here. Reads use this same name.
                return _TableName;
            }
        }

        /// <summary>
        /// The name of the primary key column for the table.
        /// </summary>
        public override string PrimaryKeyName
        {
            // This entity declares no primary key column.
            [DebuggerHidden]
            get
            {
                // An empty name means no key column, even though sheet_entry_KEY is listed among
                // the columns.
                return string.Empty;
            }
        }
    
        /// <summary>
        /// A <see cref="DataColumnDescriptorCollection"/> that represents a typed view of the data table.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            // The descriptor set is built once and then cached in _columnDescriptors.
            [DebuggerHidden]
            get
            {
                // The null check makes the first call build the collection and later calls return
                // that same object.
                if (_columnDescriptors is null)
                {
                    // This order is the column order of the typed view. It differs from the order
                    // of the constants and fields above, so keep both lists in step when a column
                    // is added.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        SheetEntryKeyColumnDescriptor,
                        ClientKeyColumnDescriptor,
                        EngagementKeyColumnDescriptor,
                        EntryDateColumnDescriptor,
                        LiveOpenAmountColumnDescriptor,
                        LiveOpenUnitsColumnDescriptor,
                        ClientIdColumnDescriptor,
                        ActivityIdColumnDescriptor,
                        RateDescriptionColumnDescriptor,
                        StaffIdColumnDescriptor,
                        RateTypeKeyColumnDescriptor,
                        ActivityMethodKeyColumnDescriptor,
                        UnitPriceColumnDescriptor,
                    });
                }
                // Every caller after the first gets the cached collection, not a new one.
                return _columnDescriptors;
            }
        }

        /// <summary>Indicates whether save operations are permitted.</summary>
        public override bool PersistChanges
        {
            // Always false, so this entity describes rows that are read only and never saved.
            [DebuggerHidden]
            get { return false; } 
        }
        #endregion
    }
}
