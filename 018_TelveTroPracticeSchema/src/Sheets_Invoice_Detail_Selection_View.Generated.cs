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
    ///  This is an entity class for the Sheets_Invoice_Detail_Selection_View table.
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "PracticeSchema")]
    [CLSCompliant(false)]
    public class SheetsInvoiceDetailSelectionViewEntity : EntityBase
    {
        /// <summary>
        /// Created eagerly with the class, so every caller shares this one instance through
        /// Instance.
        /// </summary>
        [UsedImplicitly]
        private static readonly SheetsInvoiceDetailSelectionViewEntity instance = new SheetsInvoiceDetailSelectionViewEntity();

        /// <summary>
        /// The table in the DataSet that this entity represents.
        /// </summary>
        public const string _TableName = "Sheets_Invoice_Detail_Selection_View";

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
        /// The column name for the ProjectKey field.
        /// </summary>
        public const string ProjectKey = "project_KEY";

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
                    1,
                    false,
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
                    1,
                    false,
                    true);

        /// <summary>
        /// A description of the ProjectKey field.
        /// </summary>
        public static readonly DataColumnDescriptor ProjectKeyColumnDescriptor
            = new DataColumnDescriptor(
                    ProjectKey,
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
        public static SheetsInvoiceDetailSelectionViewEntity Instance
        {
            // Always returns the same instance; the constructor is private.
            [DebuggerHidden]
            get { return instance; }
        }
    
        /// <summary>
        /// The constructor is empty on purpose. Shared state lives in static field initializers, so
        /// no static constructor is needed.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline",
                         Justification = "Avoid static constructor - compile efficient code.")]
        private SheetsInvoiceDetailSelectionViewEntity()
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
            // Reads and saves use the view name.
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
                // An empty name means no key column, even though sheet_entry_KEY is among the
                // columns.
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
                    // These four key columns make up the whole typed view, in this order.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        SheetEntryKeyColumnDescriptor,
                        ClientKeyColumnDescriptor,
                        EngagementKeyColumnDescriptor,
                        ProjectKeyColumnDescriptor,
                    });
                }
                return _columnDescriptors;
            }
        }

        /// <summary>Indicates whether save operations are permitted.</summary>
        public override bool PersistChanges
        {
            // Always false, so selection rows are never saved.
            [DebuggerHidden]
            get { return false; } 
        }
        #endregion
    }
}
