namespace TelveTro.PracticeSchema
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Settings;
    using PracticeSchema;
    
    /// <summary>
    ///  This is an entity class for the Sheets_Invoice_Detail_Billing_View table.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "PracticeSchema")]
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "float", Scope = "namespaceanddescendants", Target = "TelveTro.PracticeSchema")]
    [SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames", Scope="namespace", Target="TelveTro.PracticeSchema")]
    [CLSCompliant(false)]
    public class SheetsInvoiceDetailBillingViewEntity : EntityBase
    {
        /// <summary>
        /// Created eagerly with the class, so every caller shares this one instance.
        /// </summary>
        private static readonly SheetsInvoiceDetailBillingViewEntity _instance = new SheetsInvoiceDetailBillingViewEntity();

        /// <summary>
        /// The name of the table in the application.
        /// </summary>
        public const string _TableName = "Sheets_Invoice_Detail_Billing_View";

        /// <summary>
        /// A description of the SheetEntryKey field.
        /// </summary>
        public static readonly DataColumnDescriptor SheetEntryKey = new DataColumnDescriptor(
            "sheet_entry_KEY",
            SqlDbType.Int,
            10,
            0,
            null,
            DBNull.Value,
            DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// A description of the LiveOpenAmount field.
        /// </summary>
        public static readonly DataColumnDescriptor LiveOpenAmount = new DataColumnDescriptor(
            "live_open_amount",
            SqlDbType.Decimal,
            17,
            2,
            null,
            DBNull.Value,
            DataColumnDescriptorOptions.IsNullableColumn
            | DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// A description of the LiveOpenUnits field.
        /// </summary>
        public static readonly DataColumnDescriptor LiveOpenUnits = new DataColumnDescriptor(
            "live_open_units",
            SqlDbType.Decimal,
            17,
            2,
            null,
            DBNull.Value,
            DataColumnDescriptorOptions.IsNullableColumn
            | DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// A description of the OriginatingLedgerEntryKey field.
        /// </summary>
        public static readonly DataColumnDescriptor OriginatingLedgerEntryKey = new DataColumnDescriptor(
            "originating_ledger_entry_KEY",
            SqlDbType.Int,
            10,
            0,
            null,
            DBNull.Value,
            DataColumnDescriptorOptions.IsNullableColumn
            | DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// A description of the ProgressOpenDiscount field.
        /// </summary>
        public static readonly DataColumnDescriptor ProgressOpenDiscount = new DataColumnDescriptor(
            "progress__open_discount",
            SqlDbType.Decimal,
            38,
            2,
            null,
            DBNull.Value,
            DataColumnDescriptorOptions.IsNullableColumn
            | DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// A description of the ProgressOpenSurcharge field.
        /// </summary>
        public static readonly DataColumnDescriptor ProgressOpenSurcharge = new DataColumnDescriptor(
            "progress__open_surcharge",
            SqlDbType.Decimal,
            17,
            2,
            null,
            DBNull.Value,
            DataColumnDescriptorOptions.IsNullableColumn
            | DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// A description of the ProgressSheetEntryKey field.
        /// </summary>
        public static readonly DataColumnDescriptor ProgressSheetEntryKey = new DataColumnDescriptor(
            "progress__sheet_entry_KEY",
            SqlDbType.Decimal,
            17,
            2,
            null,
            DBNull.Value,
            DataColumnDescriptorOptions.IsNullableColumn
            | DataColumnDescriptorOptions.ReadOnly);

        /// <summary>
        /// Filled on the first read of ColumnDescriptors and reused after that.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Singleton instance of this entity class.
        /// </summary>
        [System.Diagnostics.DebuggerHidden]
        [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Advanced)]
        public static SheetsInvoiceDetailBillingViewEntity Instance
        {
            // Always returns the same instance; the constructor is private.
            [System.Diagnostics.DebuggerNonUserCode]
            get { return _instance; }
        }

        /// <summary>
        /// The constructor is empty on purpose. Shared state lives in static field initializers, so
        /// no static constructor is needed.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Avoid static constructor - compile efficient code.")]
        private SheetsInvoiceDetailBillingViewEntity()
        {
        }

        #region Table Description

        /// <summary>
        /// The name of the table for read/save operations.
        /// </summary>
        public override string TableName
        {
            // The table name and the read source are the same view name.
            [DebuggerHidden]
            get { return _TableName; }
        }

        /// <summary>
        /// The name of the primary key column for the table.
        /// </summary>
        public override string PrimaryKeyName
        {
            // Returns a descriptor where a string is expected, so this depends on its conversion
            // to the column name.
            [DebuggerNonUserCode]
            get
            {
                // Rows are keyed by sheet_entry_KEY, one per sheet entry.
                return SheetEntryKey;
            }
        }

        /// <summary>
        /// The table in the data source to read. This is not always the same table as the entity stores.
        /// </summary>
        public override string ReadSource
        {
            // Reads come straight from the view.
            [DebuggerHidden]
            get { return _TableName; }
        }

        /// <summary>
        /// A <see cref="RelatedTableEntryCollection"/> that describes the relations to other tables.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables
        {
            // A new collection is built on every call.
            [DebuggerNonUserCode]
            get
            {
                // Each relation links a table to Sheet_Entry, not to this view, and each one is
                // joined on sheet_entry_KEY.
                return new RelatedTableEntryCollection(new[]
                {
                    new RelatedTableEntry("Billing_Decision", "sheet_entry_KEY", "Sheet_Entry", "sheet_entry_KEY"),
                    new RelatedTableEntry("Sheet_Entry_Open_Value_Cache", "sheet_entry_KEY", "Sheet_Entry", "sheet_entry_KEY"),
                    new RelatedTableEntry("Timer", "sheet_entry_KEY", "Sheet_Entry", "sheet_entry_KEY"),
                });
            }
        }

        /// <summary>
        /// A <see cref="DataColumnDescriptorCollection"/> that represents a typed view of the data table.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            // The descriptor set is built once and then cached.
            [DebuggerNonUserCode]
            get
            {
                if (_columnDescriptors is null)
                {
                    // The key comes first, followed by the value and ledger columns in declaration
                    // order.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        SheetEntryKey,
                        LiveOpenAmount,
                        LiveOpenUnits,
                        OriginatingLedgerEntryKey,
                        ProgressOpenDiscount,
                        ProgressOpenSurcharge,
                        ProgressSheetEntryKey,
                    });
                }
                return _columnDescriptors;
            }
        }

        /// <summary>Indicates whether save operations are permitted.</summary>
        public override bool PersistChanges
        {
            // Always false, because the view is only ever read.
            [DebuggerNonUserCode]
            get { return false; }
        }

        /// <summary>
        /// Represents the primary key auto-number generation policy for the table.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            // Always false, so no auto-numbered key is expected.
            [DebuggerNonUserCode]
            get { return false; }
        }

        #endregion

    }
}
