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
    ///  This is an entity class for the Sheets_Invoice_Review_View table.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "PracticeSchema")]
    [CLSCompliant(false)]
    public class SheetsInvoiceReviewViewEntity : EntityBase
    {
        /// <summary>
        /// Created eagerly with the class, so every caller shares this one instance through
        /// Instance.
        /// </summary>
        [UsedImplicitly]
        private static readonly SheetsInvoiceReviewViewEntity instance = new SheetsInvoiceReviewViewEntity();

        /// <summary>
        /// The table in the DataSet that this entity represents.
        /// </summary>
        public const string _TableName = "Sheets_Invoice_Review_View";

        /// <summary>
        /// The column name for the InvoiceKey field.
        /// </summary>
        public const string InvoiceKey = "invoice_KEY";

        /// <summary>
        /// The column name for the SheetEntryTypeKey field.
        /// </summary>
        public const string SheetEntryTypeKey = "sheet_entry_type_KEY";

        /// <summary>
        /// The column name for the Engagement field.
        /// </summary>
        public const string Engagement = "engagement";

        /// <summary>
        /// The column name for the Project field.
        /// </summary>
        public const string Project = "project";

        /// <summary>
        /// The column name for the DueDate field.
        /// </summary>
        public const string DueDate = "due_date";

        /// <summary>
        /// The column name for the Staff field.
        /// </summary>
        public const string Staff = "staff";

        /// <summary>
        /// The column name for the Activity field.
        /// </summary>
        public const string Activity = "activity";

        /// <summary>
        /// The column name for the EntryDate field.
        /// </summary>
        public const string EntryDate = "entry_date";

        /// <summary>
        /// The column name for the LiveOpenUnits field.
        /// </summary>
        public const string LiveOpenUnits = "live_open_units";

        /// <summary>
        /// The column name for the Comment field.
        /// </summary>
        public const string Comment = "comment";

        /// <summary>
        /// The column name for the BillerNote field.
        /// </summary>
        public const string BillerNote = "biller_note";

        /// <summary>
        /// The column name for the LiveOpenAmounts field.
        /// </summary>
        public const string LiveOpenAmounts = "live_open_amount";

        /// <summary>
        /// The column name for the BillAmount field.
        /// </summary>
        public const string BillAmount = "bill_amount";

        /// <summary>
        /// The column name for the Adjustment field.
        /// </summary>
        public const string Adjustment = "adjustment";

        /// <summary>
        /// A description of the InvoiceKey field.
        /// </summary>
        public static readonly DataColumnDescriptor InvoiceKeyColumnDescriptor
            = new DataColumnDescriptor(
                    InvoiceKey,
                    SqlDbType.Int,
                    10,
                    0,
                    DBNull.Value,
                    false,
                    true);

        /// <summary>
        /// A description of the SheetEntryTypeKey field.
        /// </summary>
        public static readonly DataColumnDescriptor SheetEntryTypeKeyColumnDescriptor
            = new DataColumnDescriptor(
                    SheetEntryTypeKey,
                    SqlDbType.Int,
                    10,
                    0,
                    1,
                    false,
                    true);

        /// <summary>
        /// A description of the Engagement field.
        /// </summary>
        public static readonly DataColumnDescriptor EngagementColumnDescriptor
            = new DataColumnDescriptor(
                    Engagement,
                    SqlDbType.NVarChar,
                    30,
                    0,
                    string.Empty,
                    false,
                    false);

        /// <summary>
        /// A description of the Project field.
        /// </summary>
        public static readonly DataColumnDescriptor ProjectColumnDescriptor
            = new DataColumnDescriptor(
                    Project,
                    SqlDbType.NVarChar,
                    11,
                    0,
                    string.Empty,
                    false,
                    true);

        /// <summary>
        /// A description of the DueDate field.
        /// </summary>
        public static readonly DataColumnDescriptor DueDateColumnDescriptor
            = new DataColumnDescriptor(
                    DueDate,
                    SqlDbType.SmallDateTime,
                    16,
                    0,
                    DBNull.Value,
                    false,
                    true);

        /// <summary>
        /// Unlike the other descriptors, this one is built lazily through StaffColumnDescriptor.
        /// Read it through that property, because this field stays null until the property is first
        /// used.
        /// </summary>
        private static DataColumnDescriptor _StaffColumnDescriptor;

        /// <summary>
        /// A description of the Activity field.
        /// </summary>
        public static readonly DataColumnDescriptor ActivityColumnDescriptor
            = new DataColumnDescriptor(
                    Activity,
                    SqlDbType.NVarChar,
                    11,
                    0,
                    string.Empty,
                    false,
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
                    false,
                    true);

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
        /// A description of the Comment field.
        /// </summary>
        public static readonly DataColumnDescriptor CommentColumnDescriptor
            = new DataColumnDescriptor(
                    Comment,
                    SqlDbType.NVarChar,
                    1073741823,
                    0,
                    string.Empty,
                    DataColumnDescriptorOptions.None);

        /// <summary>
        /// A description of the BillerNote field.
        /// </summary>
        public static readonly DataColumnDescriptor BillerNoteColumnDescriptor
            = new DataColumnDescriptor(
                    BillerNote,
                    SqlDbType.NVarChar,
                    1073741823,
                    0,
                    string.Empty,
                    DataColumnDescriptorOptions.None);

        /// <summary>
        /// A description of the LiveOpenAmount field.
        /// </summary>
        public static readonly DataColumnDescriptor LiveOpenAmountColumnDescriptor
            = new DataColumnDescriptor(
                    LiveOpenAmounts,
                    SqlDbType.Decimal,
                    9,
                    2,
                    0,
                    false,
                    false);

        /// <summary>
        /// A description of the BilledColumnDescriptor field.
        /// </summary>
        public static readonly DataColumnDescriptor BilledColumnDescriptor
            = new DataColumnDescriptor(
                    BillAmount,
                    SqlDbType.Decimal,
                    9,
                    2,
                    0,
                    false,
                    false);

        /// <summary>
        /// A description of the AdjustmentColumnDescriptor field.
        /// </summary>
        public static readonly DataColumnDescriptor AdjustmentColumnDescriptor
            = new DataColumnDescriptor(
                    Adjustment,
                    SqlDbType.Decimal,
                    9,
                    2,
                    0,
                    false,
                    false);

        /// <summary>
        /// Filled on the first read of ColumnDescriptors and reused after that.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;
        
        /// <summary>
        /// Singleton instance of this entity class.
        /// </summary>
        [UsedImplicitly]
        public static SheetsInvoiceReviewViewEntity Instance
        {
            // Always returns the same instance; the constructor is private.
            [DebuggerHidden]
            get { return instance; }
        }

        /// <summary>
        /// A description of the Staff field.
        /// </summary>
        public static DataColumnDescriptor StaffColumnDescriptor
        {
            // Builds the staff descriptor on first use and returns the same object after that.
            [DebuggerHidden]
            get
            {
                // The null check means the descriptor is built only once.
                if (_StaffColumnDescriptor is null)
                {
                    _StaffColumnDescriptor = new DataColumnDescriptor(
                            Staff,
                            SqlDbType.NVarChar,
                            11,
                            0,
                            string.Empty,
                            false,
                            true);
                }
                // Every caller after the first gets the cached descriptor.
                return _StaffColumnDescriptor;
            }
        }
    
        /// <summary>
        /// The constructor is empty on purpose. Shared state lives in static field initializers, so
        /// no static constructor is needed.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline",
                         Justification = "Avoid static constructor - compile efficient code.")]
        private SheetsInvoiceReviewViewEntity()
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
            // Reads use the view name.
            [DebuggerNonUserCode]
            get
            {
                return _TableName;
            }
        }

        /// <summary>
        /// The name of the primary key column for the table.
        /// </summary>
        public override string PrimaryKeyName
        {
            // No primary key is declared for this entity.
            [DebuggerHidden]
            get
            {
                // An empty name means the entity has no key column.
                return string.Empty;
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
                    // This order is the column order of the typed view. Staff is read through its
                    // property here, so building this collection also builds the lazy staff
                    // descriptor.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        InvoiceKeyColumnDescriptor,
                        SheetEntryTypeKeyColumnDescriptor,
                        EngagementColumnDescriptor,
                        ProjectColumnDescriptor,
                        DueDateColumnDescriptor,
                        StaffColumnDescriptor,
                        ActivityColumnDescriptor,
                        EntryDateColumnDescriptor,
                        LiveOpenUnitsColumnDescriptor,
                        CommentColumnDescriptor,
                        BillerNoteColumnDescriptor,
                        LiveOpenAmountColumnDescriptor,
                        BilledColumnDescriptor,
                        AdjustmentColumnDescriptor,
                    });
                }
                return _columnDescriptors;
            }
        }

        /// <summary>Indicates whether save operations are permitted.</summary>
        public override bool PersistChanges
        {
            // Always false, so review rows are never saved.
            [DebuggerHidden]
            get { return false; } 
        }
        #endregion
    }
}
