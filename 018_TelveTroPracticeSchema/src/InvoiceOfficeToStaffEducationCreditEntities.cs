using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Represents information about the <see cref="PracticeSchema.InvoiceOfficeEntity">InvoiceOfficeEntity</see> entity.
    /// </summary>
    [global::System.CLSCompliant(false)]
    public class InvoiceOfficeEntity
        : EntityBase
    {
        /// <summary>
        /// Private so that the only instance is the shared one exposed through Instance; callers
        /// never create their own.
        /// </summary>
        private InvoiceOfficeEntity()
        {
        }

        /// <summary>
        /// Built once, when the type is first initialised. Every caller of Instance gets this same
        /// object.
        /// </summary>
        private static readonly InvoiceOfficeEntity _instance = new InvoiceOfficeEntity();

        /// <summary>
        /// Starts false and is switched on by the first read of Instance. It is not synchronised,
        /// so two threads reading Instance at the same time may both run the checks. The checks
        /// only compare strings, so running them twice does no harm.
        /// </summary>
        private static bool _performedSanityCheck;

        /// <summary>
        /// Gets the names of the tables that make up this entity.
        /// </summary>
        public const string _TableName = "Invoice_Office";

        /// <summary>
        /// Retrieves an instance of the InvoiceOfficeEntity.
        /// </summary>
        public static InvoiceOfficeEntity Instance
        {
            // The first read checks that the relation name constants still match the names the
            // shared helper builds from the same tables and columns. Later reads return the
            // instance straight away.
            get
            {
                // The flag is set before the comparisons run. If a comparison throws, the next
                // read skips the checks and returns the instance without error, so only the first
                // read reports a mismatch.
                if (!_performedSanityCheck) {
                    _performedSanityCheck = true;

                    // The comparison is ordinal, so it is exact and case-sensitive. The table,
                    // column and parent names here must stay the same as those passed to
                    // AddRelation below. If they drift apart, callers that find a relation by
                    // RelationToInvoice will not find the one AddRelations created.
                    if (string.Compare(RelationToInvoice, TelveTro.Common.DataSetTools.BuildRelationName(_TableName, LedgerEntryKey, "Invoice", "ledger_entry_KEY"), StringComparison.Ordinal) != 0) {
                        // The message is the name of the constant that failed the check. It points
                        // at the relation to fix, not at the data.
                        throw new InvalidOperationException("RelationToInvoice");
                    }

                    // The parent column comes from OfficeEntity, so renaming that column changes
                    // the expected name. This check then fails until RelationToOffice is updated
                    // to match.
                    if (string.Compare(RelationToOffice, TelveTro.Common.DataSetTools.BuildRelationName(_TableName, OfficeKey, "Office", OfficeEntity.OfficeKey), StringComparison.Ordinal) != 0) {
                        throw new InvalidOperationException("RelationToOffice");
                    }

                }

                return _instance;
            }
        }

        /// <summary>
        /// Builds the list of tables/relations that make up this entity.
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            // Links the Invoice table (the parent) to this table (the child) on ledger_entry_KEY.
            // The DataSet must already contain both tables when this runs. The parent column is
            // written as a literal string, so it has to be kept in step with the sanity check in
            // Instance by hand.
            TelveTro.Common.DataSetTools.AddRelation(ds, "Invoice", "ledger_entry_KEY", _TableName, LedgerEntryKey);
            // Links the Office table (the parent) to this table on office_KEY. Both this line and
            // the check in Instance take the parent column from OfficeEntity.
            TelveTro.Common.DataSetTools.AddRelation(ds, "Office", OfficeEntity.OfficeKey, _TableName, OfficeKey);
        }

        /// <summary>
        /// Retrieves the name of the primary source data table.
        /// </summary>
        /// <value>The name of the primary source data table.</value>
        public override string TableName
        {
            get
            {
                // Writes go to the Invoice_Office table, and reads also come straight from it,
                // because ReadSource returns the same name.
                return PracticeSchema.InvoiceOfficeEntity._TableName;
            }
        }

        /// <summary>
        /// Retrieves the primary key of the source data table.
        /// </summary>
        /// <value>The primary key.</value>
        public override string PrimaryKeyName
        {
            get
            {
                // The ledger entry column is reported as the key name. The office_KEY column is
                // not part of it.
                return PracticeSchema.InvoiceOfficeEntity.LedgerEntryKey;
            }
        }

        /// <summary>
        /// Provides the data source name to be used for read select operations for this entity. This could be a view or a stored procedure.
        /// </summary>
        /// <value>The name of the read source.</value>
        public override string ReadSource
        {
            get
            {
                // Reads use the base table itself rather than a view.
                return PracticeSchema.InvoiceOfficeEntity._TableName;
            }
        }

        /// <summary>
        /// Filled the first time ColumnDescriptors is read and shared by all reads after that.
        /// </summary>
        private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Retrieves a description of the columns in the operational tables.
        /// </summary>
        public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // The cache is filled lazily without a lock. Concurrent first reads may each build
                // a collection, and the last one assigned is kept. Each collection holds the same
                // two descriptors in the same order.
                if (PracticeSchema.InvoiceOfficeEntity._columnDescriptors == null) {
                    // The array order defines the column order: ledger entry key first, then
                    // office key.
                    PracticeSchema.InvoiceOfficeEntity._columnDescriptors = new TelveTro.Common.DataService.DataColumnDescriptorCollection(new TelveTro.Common.DataService.DataColumnDescriptor[] { PracticeSchema.InvoiceOfficeEntity.LedgerEntryKey, PracticeSchema.InvoiceOfficeEntity.OfficeKey });
                }

                return PracticeSchema.InvoiceOfficeEntity._columnDescriptors;
            }
        }

        /// <summary>
        /// Retrieves a value indicating whether changes to this entity (actually, the datatable) can be persisted to the database.
        /// </summary>
        public override bool PersistChanges
        {
            get
            {
                // This is one of the two entities in these files whose rows are written back. The
                // others here return false and are read-only.
                return true;
            }
        }

        /// <summary>
        /// If the primary is an auto numbering column (like an identity column), this will return true. If it isn't, false is returned. The override provides an
        /// ability to prevent generation of new values (in cases where an identity uses a shared value, etc.).
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            get
            {
                // Key values are never generated for new rows. The caller must supply
                // ledger_entry_KEY.
                return false;
            }
        }

        /// <summary>
        /// The LedgerEntryKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor LedgerEntryKey = new TelveTro.Common.DataService.DataColumnDescriptor("ledger_entry_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.None);
        /// <summary>
        /// The OfficeKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor OfficeKey = new TelveTro.Common.DataService.DataColumnDescriptor("office_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.None);
        /// <summary>
        /// A relation to the table Invoice.
        /// </summary>
        public const string RelationToInvoice = "FK_Invoice_Office__Invoice";
        /// <summary>
        /// A relation to the table Office.
        /// </summary>
        public const string RelationToOffice = "FK_Invoice_Office__Office";
    }
}

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Represents information about the <see cref="PracticeSchema.OfficeGroupingTypeEntity">OfficeGroupingTypeEntity</see> entity.
    /// </summary>
    [global::System.CLSCompliant(false)]
    public class OfficeGroupingTypeEntity
        : EntityBase
    {
        /// <summary>
        /// Private so that the shared instance is the only one.
        /// </summary>
        private OfficeGroupingTypeEntity()
        {
        }

        /// <summary>
        /// This entity defines no relations, so Instance has nothing to check and returns the
        /// instance directly.
        /// </summary>
        private static readonly OfficeGroupingTypeEntity _instance = new OfficeGroupingTypeEntity();

        /// <summary>
        /// Gets the names of the tables that make up this entity.
        /// </summary>
        public const string _TableName = "Office_Grouping_Type";

        /// <summary>
        /// Retrieves an instance of the OfficeGroupingTypeEntity.
        /// </summary>
        public static OfficeGroupingTypeEntity Instance
        {
            get
            {
                return PracticeSchema.OfficeGroupingTypeEntity._instance;
            }
        }

        /// <summary>
        /// Retrieves the name of the primary source data table.
        /// </summary>
        /// <value>The name of the primary source data table.</value>
        public override string TableName
        {
            get
            {
                return PracticeSchema.OfficeGroupingTypeEntity._TableName;
            }
        }

        /// <summary>
        /// Retrieves the primary key of the source data table.
        /// </summary>
        /// <value>The primary key.</value>
        public override string PrimaryKeyName
        {
            get
            {
                return PracticeSchema.OfficeGroupingTypeEntity.OfficeGroupingTypeKey;
            }
        }

        /// <summary>
        /// Provides the data source name to be used for read select operations for this entity. This could be a view or a stored procedure.
        /// </summary>
        /// <value>The name of the read source.</value>
        public override string ReadSource
        {
            // Reads come from the base table. There is no view for this code table.
            get
            {
                return PracticeSchema.OfficeGroupingTypeEntity._TableName;
            }
        }

        private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Provides information describing whether this entity supports identifiers (normally only true for code tables).
        /// </summary>
        public override bool HasIdentifier
        {
            // Marks this as a code table whose rows can be looked up by a readable identifier,
            // given by IdentifierName.
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Provides the name of the identifier column for this entity.
        /// </summary>
        public override string IdentifierName
        {
            // The description text serves as the row identifier, as well as the numeric key.
            get
            {
                return PracticeSchema.OfficeGroupingTypeEntity.Description;
            }
        }

        /// <summary>
        /// Retrieves the list of related tables.
        /// </summary>
        /// <value>The list of related tables.</value>
        /// <remarks>
        /// This can be used to understand the relationship between database tables.
        /// </remarks>
        public override TelveTro.Common.DataService.RelatedTableEntryCollection RelatedTables
        {
            // A new collection is built on every read. Callers that keep one should cache it
            // instead of reading this property repeatedly.
            get
            {
                // Engagement_Template refers to this table through its office_grouping_type_KEY
                // column. That is the only dependent table listed.
                return new TelveTro.Common.DataService.RelatedTableEntryCollection(new RelatedTableEntry[] { new RelatedTableEntry("Engagement_Template", "office_grouping_type_KEY", PracticeSchema.OfficeGroupingTypeEntity._TableName, PracticeSchema.OfficeGroupingTypeEntity.OfficeGroupingTypeKey) });
            }
        }

        /// <summary>
        /// Retrieves a description of the columns in the operational tables.
        /// </summary>
        public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (PracticeSchema.OfficeGroupingTypeEntity._columnDescriptors == null) {
                    // Column order: numeric key first, then description.
                    PracticeSchema.OfficeGroupingTypeEntity._columnDescriptors = new TelveTro.Common.DataService.DataColumnDescriptorCollection(new TelveTro.Common.DataService.DataColumnDescriptor[] { PracticeSchema.OfficeGroupingTypeEntity.OfficeGroupingTypeKey, PracticeSchema.OfficeGroupingTypeEntity.Description });
                }

                return PracticeSchema.OfficeGroupingTypeEntity._columnDescriptors;
            }
        }

        /// <summary>
        /// Retrieves a value indicating whether changes to this entity (actually, the datatable) can be persisted to the database.
        /// </summary>
        public override bool PersistChanges
        {
            get
            {
                // Read-only. Changes made to a table filled from this entity are not saved.
                return false;
            }
        }

        /// <summary>
        /// If the primary is an auto numbering column (like an identity column), this will return true. If it isn't, false is returned. The override provides an
        /// ability to prevent generation of new values (in cases where an identity uses a shared value, etc.).
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            get
            {
                // New values for office_grouping_type_KEY are never generated.
                return false;
            }
        }

        /// <summary>
        /// The OfficeGroupingTypeKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor OfficeGroupingTypeKey = new TelveTro.Common.DataService.DataColumnDescriptor("office_grouping_type_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.PrimaryKey);
        /// <summary>
        /// The Description column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor Description = new TelveTro.Common.DataService.DataColumnDescriptor("description", global::System.Data.SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", TelveTro.Common.DataService.DataColumnDescriptorOptions.PrimaryKey);
    }
}

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Represents information about the <see cref="PracticeSchema.ReportDefinitionPrivilegeDependencyEntity">ReportDefinitionPrivilegeDependencyEntity</see> entity.
    /// </summary>
    [global::System.CLSCompliant(false)]
    public class ReportDefinitionPrivilegeDependencyEntity
        : EntityBase
    {
        /// <summary>
        /// Private so that the shared instance is the only one.
        /// </summary>
        private ReportDefinitionPrivilegeDependencyEntity()
        {
        }

        /// <summary>
        /// This entity has no relation constants, so there are no sanity checks.
        /// </summary>
        private static readonly ReportDefinitionPrivilegeDependencyEntity _instance = new ReportDefinitionPrivilegeDependencyEntity();

        /// <summary>
        /// Gets the names of the tables that make up this entity.
        /// </summary>
        public const string _TableName = "Report_Definition_Privilege_Dependency";

        /// <summary>
        /// Retrieves an instance of the ReportDefinitionPrivilegeDependencyEntity.
        /// </summary>
        public static ReportDefinitionPrivilegeDependencyEntity Instance
        {
            get
            {
                return PracticeSchema.ReportDefinitionPrivilegeDependencyEntity._instance;
            }
        }

        /// <summary>
        /// Retrieves the name of the primary source data table.
        /// </summary>
        /// <value>The name of the primary source data table.</value>
        public override string TableName
        {
            get
            {
                return PracticeSchema.ReportDefinitionPrivilegeDependencyEntity._TableName;
            }
        }

        /// <summary>
        /// Retrieves the primary key of the source data table.
        /// </summary>
        /// <value>The primary key.</value>
        public override string PrimaryKeyName
        {
            get
            {
                // No single key name is reported. A row is identified only by the guid and
                // privilege columns taken together.
                return string.Empty;
            }
        }

        /// <summary>
        /// Provides the data source name to be used for read select operations for this entity. This could be a view or a stored procedure.
        /// </summary>
        /// <value>The name of the read source.</value>
        public override string ReadSource
        {
            get
            {
                // Reads come straight from the base table.
                return PracticeSchema.ReportDefinitionPrivilegeDependencyEntity._TableName;
            }
        }

        private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Retrieves a description of the columns in the operational tables.
        /// </summary>
        public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Built lazily without a lock, the same way as the other entities.
                if (PracticeSchema.ReportDefinitionPrivilegeDependencyEntity._columnDescriptors == null) {
                    // Column order: report definition guid first, then privilege key.
                    PracticeSchema.ReportDefinitionPrivilegeDependencyEntity._columnDescriptors = new TelveTro.Common.DataService.DataColumnDescriptorCollection(new TelveTro.Common.DataService.DataColumnDescriptor[] { PracticeSchema.ReportDefinitionPrivilegeDependencyEntity.LicenseReportDefinitionGuid, PracticeSchema.ReportDefinitionPrivilegeDependencyEntity.PrivilegeKey });
                }

                return PracticeSchema.ReportDefinitionPrivilegeDependencyEntity._columnDescriptors;
            }
        }

        /// <summary>
        /// Retrieves a value indicating whether changes to this entity (actually, the datatable) can be persisted to the database.
        /// </summary>
        public override bool PersistChanges
        {
            get
            {
                // Read-only. Rows are only loaded, never written back.
                return false;
            }
        }

        /// <summary>
        /// If the primary is an auto numbering column (like an identity column), this will return true. If it isn't, false is returned. The override provides an
        /// ability to prevent generation of new values (in cases where an identity uses a shared value, etc.).
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            get
            {
                // Neither key column gets generated values.
                return false;
            }
        }

        /// <summary>
        /// The LicenseReportDefinitionGuid column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor LicenseReportDefinitionGuid = new TelveTro.Common.DataService.DataColumnDescriptor("license__report_definition_guid", global::System.Data.SqlDbType.UniqueIdentifier, 0, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.PrimaryKey);
        /// <summary>
        /// The PrivilegeKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor PrivilegeKey = new TelveTro.Common.DataService.DataColumnDescriptor("privilege_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.PrimaryKey);
    }
}

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Represents information about the <see cref="PracticeSchema.SheetEntryIntegratedInvoiceEntity">SheetEntryIntegratedInvoiceEntity</see> entity.
    /// </summary>
    [global::System.CLSCompliant(false)]
    public class SheetEntryIntegratedInvoiceEntity
        : EntityBase
    {
        /// <summary>
        /// Private so that the shared instance is the only one.
        /// </summary>
        private SheetEntryIntegratedInvoiceEntity()
        {
        }

        /// <summary>
        /// No relations, so Instance returns this object without any checks.
        /// </summary>
        private static readonly SheetEntryIntegratedInvoiceEntity _instance = new SheetEntryIntegratedInvoiceEntity();

        /// <summary>
        /// Gets the names of the tables that make up this entity.
        /// </summary>
        public const string _TableName = "Sheet_Entry_Integrated_Invoice";

        /// <summary>
        /// Retrieves an instance of the SheetEntryIntegratedInvoiceEntity.
        /// </summary>
        public static SheetEntryIntegratedInvoiceEntity Instance
        {
            get
            {
                return PracticeSchema.SheetEntryIntegratedInvoiceEntity._instance;
            }
        }

        /// <summary>
        /// Retrieves the name of the primary source data table.
        /// </summary>
        /// <value>The name of the primary source data table.</value>
        public override string TableName
        {
            get
            {
                return PracticeSchema.SheetEntryIntegratedInvoiceEntity._TableName;
            }
        }

        /// <summary>
        /// Retrieves the primary key of the source data table.
        /// </summary>
        /// <value>The primary key.</value>
        public override string PrimaryKeyName
        {
            get
            {
                // No single key name is reported, even though two columns carry the PrimaryKey
                // flag.
                return string.Empty;
            }
        }

        /// <summary>
        /// Provides the data source name to be used for read select operations for this entity. This could be a view or a stored procedure.
        /// </summary>
        /// <value>The name of the read source.</value>
        public override string ReadSource
        {
            get
            {
                // Reads come from a view, not from the table named by TableName. The computed
                // amounts and tax flags come from that view.
                return "Sheet_Entry_Integrated_Invoice_View";
            }
        }

        /// <summary>
        /// Cached after the first read of ColumnDescriptors.
        /// </summary>
        private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Retrieves a description of the columns in the operational tables.
        /// </summary>
        public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Lazily filled without a lock. Concurrent first reads may each build an equal
                // collection.
                if (PracticeSchema.SheetEntryIntegratedInvoiceEntity._columnDescriptors == null) {
                    // Twelve columns in view order: identifying keys, then the entry context, then
                    // the open amounts, then the tax flags.
                    PracticeSchema.SheetEntryIntegratedInvoiceEntity._columnDescriptors = new TelveTro.Common.DataService.DataColumnDescriptorCollection(new TelveTro.Common.DataService.DataColumnDescriptor[] { PracticeSchema.SheetEntryIntegratedInvoiceEntity.SheetEntryKey, PracticeSchema.SheetEntryIntegratedInvoiceEntity.ClientKey, PracticeSchema.SheetEntryIntegratedInvoiceEntity.EntryDate, PracticeSchema.SheetEntryIntegratedInvoiceEntity.EngagementKey, PracticeSchema.SheetEntryIntegratedInvoiceEntity.EngagementTemplateKey, PracticeSchema.SheetEntryIntegratedInvoiceEntity.ProjectKey, PracticeSchema.SheetEntryIntegratedInvoiceEntity.ActivityKey, PracticeSchema.SheetEntryIntegratedInvoiceEntity.StaffKey, PracticeSchema.SheetEntryIntegratedInvoiceEntity.TimeLiveOpenAmount, PracticeSchema.SheetEntryIntegratedInvoiceEntity.ExpenseLiveOpenAmount, PracticeSchema.SheetEntryIntegratedInvoiceEntity.HasSalesTax, PracticeSchema.SheetEntryIntegratedInvoiceEntity.HasServiceTax });
                }

                return PracticeSchema.SheetEntryIntegratedInvoiceEntity._columnDescriptors;
            }
        }

        /// <summary>
        /// Retrieves a value indicating whether changes to this entity (actually, the datatable) can be persisted to the database.
        /// </summary>
        public override bool PersistChanges
        {
            get
            {
                // Read-only. This entity only supplies invoicing data and does not save it.
                return false;
            }
        }

        /// <summary>
        /// If the primary is an auto numbering column (like an identity column), this will return true. If it isn't, false is returned. The override provides an
        /// ability to prevent generation of new values (in cases where an identity uses a shared value, etc.).
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            get
            {
                // No key values are ever generated.
                return false;
            }
        }

        /// <summary>
        /// The SheetEntryKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor SheetEntryKey = new TelveTro.Common.DataService.DataColumnDescriptor("sheet_entry_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.PrimaryKey);
        /// <summary>
        /// The ClientKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ClientKey = new TelveTro.Common.DataService.DataColumnDescriptor("client_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
        /// <summary>
        /// The EntryDate column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor EntryDate = new TelveTro.Common.DataService.DataColumnDescriptor("entry_date", global::System.Data.SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
        /// <summary>
        /// The EngagementKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor EngagementKey = new TelveTro.Common.DataService.DataColumnDescriptor("engagement_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
        /// <summary>
        /// The EngagementTemplateKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor EngagementTemplateKey = new TelveTro.Common.DataService.DataColumnDescriptor("engagement_template_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.PrimaryKey);
        /// <summary>
        /// The ProjectKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ProjectKey = new TelveTro.Common.DataService.DataColumnDescriptor("project_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
        /// <summary>
        /// The ActivityKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ActivityKey = new TelveTro.Common.DataService.DataColumnDescriptor("activity_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
        /// <summary>
        /// The StaffKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor StaffKey = new TelveTro.Common.DataService.DataColumnDescriptor("staff_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
        /// <summary>
        /// The TimeLiveOpenAmount column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor TimeLiveOpenAmount = new TelveTro.Common.DataService.DataColumnDescriptor("time_live_open_amount", global::System.Data.SqlDbType.Decimal, 17, 2, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
        /// <summary>
        /// The ExpenseLiveOpenAmount column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ExpenseLiveOpenAmount = new TelveTro.Common.DataService.DataColumnDescriptor("expense_live_open_amount", global::System.Data.SqlDbType.Decimal, 17, 2, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
        /// <summary>
        /// The HasSalesTax column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor HasSalesTax = new TelveTro.Common.DataService.DataColumnDescriptor("has_sales_tax", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
        /// <summary>
        /// The HasServiceTax column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor HasServiceTax = new TelveTro.Common.DataService.DataColumnDescriptor("has_service_tax", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
    }
}

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Represents information about the <see cref="PracticeSchema.StaffEducationCostEntity">StaffEducationCostEntity</see> entity.
    /// </summary>
    [global::System.CLSCompliant(false)]
    public class StaffEducationCostEntity
        : EntityBase
    {
        /// <summary>
        /// Private so that the shared instance is the only one.
        /// </summary>
        private StaffEducationCostEntity()
        {
        }

        /// <summary>
        /// No relations, so Instance returns this object without any checks.
        /// </summary>
        private static readonly StaffEducationCostEntity _instance = new StaffEducationCostEntity();

        /// <summary>
        /// Gets the names of the tables that make up this entity.
        /// </summary>
        public const string _TableName = "Staff_Education_Cost";

        /// <summary>
        /// Retrieves an instance of the StaffEducationCostEntity.
        /// </summary>
        public static StaffEducationCostEntity Instance
        {
            get
            {
                return PracticeSchema.StaffEducationCostEntity._instance;
            }
        }

        /// <summary>
        /// Retrieves the name of the primary source data table.
        /// </summary>
        /// <value>The name of the primary source data table.</value>
        public override string TableName
        {
            get
            {
                return PracticeSchema.StaffEducationCostEntity._TableName;
            }
        }

        /// <summary>
        /// Retrieves the primary key of the source data table.
        /// </summary>
        /// <value>The primary key.</value>
        public override string PrimaryKeyName
        {
            get
            {
                // Only schedule_item_KEY is reported as the key name, even though
                // schedule_item_assignment_KEY is also flagged as a key column.
                return PracticeSchema.StaffEducationCostEntity.ScheduleItemKey;
            }
        }

        /// <summary>
        /// Provides the data source name to be used for read select operations for this entity. This could be a view or a stored procedure.
        /// </summary>
        /// <value>The name of the read source.</value>
        public override string ReadSource
        {
            get
            {
                // Reads come from a view. The cost figures come from there, not from the
                // Staff_Education_Cost table.
                return "Staff_Education_Cost_View";
            }
        }

        private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Retrieves a description of the columns in the operational tables.
        /// </summary>
        public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (PracticeSchema.StaffEducationCostEntity._columnDescriptors == null) {
                    // Six columns: two keys, credits, then the three cost figures.
                    PracticeSchema.StaffEducationCostEntity._columnDescriptors = new TelveTro.Common.DataService.DataColumnDescriptorCollection(new TelveTro.Common.DataService.DataColumnDescriptor[] { PracticeSchema.StaffEducationCostEntity.ScheduleItemKey, PracticeSchema.StaffEducationCostEntity.ScheduleItemAssignmentKey, PracticeSchema.StaffEducationCostEntity.CourseCredits, PracticeSchema.StaffEducationCostEntity.StaffCost, PracticeSchema.StaffEducationCostEntity.StaffExpense, PracticeSchema.StaffEducationCostEntity.TotalCost });
                }

                return PracticeSchema.StaffEducationCostEntity._columnDescriptors;
            }
        }

        /// <summary>
        /// Retrieves a value indicating whether changes to this entity (actually, the datatable) can be persisted to the database.
        /// </summary>
        public override bool PersistChanges
        {
            get
            {
                // Read-only. The costs are only loaded and never written back.
                return false;
            }
        }

        /// <summary>
        /// If the primary is an auto numbering column (like an identity column), this will return true. If it isn't, false is returned. The override provides an
        /// ability to prevent generation of new values (in cases where an identity uses a shared value, etc.).
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            get
            {
                // No key values are ever generated.
                return false;
            }
        }

        /// <summary>
        /// The ScheduleItemKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ScheduleItemKey = new TelveTro.Common.DataService.DataColumnDescriptor("schedule_item_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.PrimaryKey);
        /// <summary>
        /// The ScheduleItemAssignmentKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ScheduleItemAssignmentKey = new TelveTro.Common.DataService.DataColumnDescriptor("schedule_item_assignment_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.PrimaryKey);
        /// <summary>
        /// The CourseCredits column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor CourseCredits = new TelveTro.Common.DataService.DataColumnDescriptor("course_credits", global::System.Data.SqlDbType.Decimal, 38, 2, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
        /// <summary>
        /// The StaffCost column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor StaffCost = new TelveTro.Common.DataService.DataColumnDescriptor("staff_cost", global::System.Data.SqlDbType.Decimal, 38, 6, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
        /// <summary>
        /// The StaffExpense column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor StaffExpense = new TelveTro.Common.DataService.DataColumnDescriptor("staff_expense", global::System.Data.SqlDbType.Decimal, 38, 6, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
        /// <summary>
        /// The TotalCost column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor TotalCost = new TelveTro.Common.DataService.DataColumnDescriptor("total_cost", global::System.Data.SqlDbType.Decimal, 38, 6, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
    }
}

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Represents information about the <see cref="PracticeSchema.StaffEducationCreditEntity">StaffEducationCreditEntity</see> entity.
    /// </summary>
    [global::System.CLSCompliant(false)]
    public class StaffEducationCreditEntity
        : EntityBase
    {
        /// <summary>
        /// Private so that the shared instance is the only one.
        /// </summary>
        private StaffEducationCreditEntity()
        {
        }

        /// <summary>
        /// No relations, so Instance returns this object without any checks.
        /// </summary>
        private static readonly StaffEducationCreditEntity _instance = new StaffEducationCreditEntity();

        /// <summary>
        /// Gets the names of the tables that make up this entity.
        /// </summary>        
        public const string _TableName = "Staff_Education_Credit";

        /// <summary>
        /// Retrieves an instance of the StaffEducationCreditEntity.
        /// </summary>
        public static StaffEducationCreditEntity Instance
        {
            get
            {
                return PracticeSchema.StaffEducationCreditEntity._instance;
            }
        }

        /// <summary>
        /// Retrieves the name of the primary source data table.
        /// </summary>
        /// <value>The name of the primary source data table.</value>
        public override string TableName
        {
            get
            {
                return PracticeSchema.StaffEducationCreditEntity._TableName;
            }
        }

        /// <summary>
        /// Retrieves the primary key of the source data table.
        /// </summary>
        /// <value>The primary key.</value>
        public override string PrimaryKeyName
        {
            get
            {
                // Only schedule_item_KEY is reported as the key name, even though
                // education_credit_KEY is also flagged as a key column.
                return PracticeSchema.StaffEducationCreditEntity.ScheduleItemKey;
            }
        }

        /// <summary>
        /// Provides the data source name to be used for read select operations for this entity. This could be a view or a stored procedure.
        /// </summary>
        /// <value>The name of the read source.</value>
        public override string ReadSource
        {
            get
            {
                // Reads come from a view, not from the base table.
                return "Staff_Education_Credit_View";
            }
        }

        private static TelveTro.Common.DataService.DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Retrieves a description of the columns in the operational tables.
        /// </summary>
        public override TelveTro.Common.DataService.DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (PracticeSchema.StaffEducationCreditEntity._columnDescriptors == null) {
                    // Column order: schedule item key, education credit key, then assignment key.
                    PracticeSchema.StaffEducationCreditEntity._columnDescriptors = new TelveTro.Common.DataService.DataColumnDescriptorCollection(new TelveTro.Common.DataService.DataColumnDescriptor[] { PracticeSchema.StaffEducationCreditEntity.ScheduleItemKey, PracticeSchema.StaffEducationCreditEntity.EducationCreditKey, PracticeSchema.StaffEducationCreditEntity.ScheduleItemAssignmentKey });
                }

                return PracticeSchema.StaffEducationCreditEntity._columnDescriptors;
            }
        }

        /// <summary>
        /// Retrieves a value indicating whether changes to this entity (actually, the datatable) can be persisted to the database.
        /// </summary>
        public override bool PersistChanges
        {
            get
            {
                // Read-only.
                return false;
            }
        }

        /// <summary>
        /// If the primary is an auto numbering column (like an identity column), this will return true. If it isn't, false is returned. The override provides an
        /// ability to prevent generation of new values (in cases where an identity uses a shared value, etc.).
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride
        {
            get
            {
                // No key values are ever generated.
                return false;
            }
        }

        /// <summary>
        /// The ScheduleItemKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ScheduleItemKey = new TelveTro.Common.DataService.DataColumnDescriptor("schedule_item_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.PrimaryKey);
        /// <summary>
        /// The EducationCreditKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor EducationCreditKey = new TelveTro.Common.DataService.DataColumnDescriptor("education_credit_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.PrimaryKey);
        /// <summary>
        /// The ScheduleItemAssignmentKey column.
        /// </summary>
        public static readonly TelveTro.Common.DataService.DataColumnDescriptor ScheduleItemAssignmentKey = new TelveTro.Common.DataService.DataColumnDescriptor("schedule_item_assignment_KEY", global::System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, TelveTro.Common.DataService.DataColumnDescriptorOptions.Nullable);
    }
}
