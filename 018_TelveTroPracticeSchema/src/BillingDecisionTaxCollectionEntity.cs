using System;
using System.Collections.Generic;
using System.Data;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema
{
    /// <summary>
	///    <para>
	///       Represents the Billing_Decision_Tax_Collection table.
	///    </para>
	///    <para>
	///       This class contains static members that pertain to each column in the table.
	///    </para>
	/// </summary>
	[CLSCompliant(false)]
    public class BillingDecisionTaxCollectionEntity : EntityBase
	{
		/// <summary>
		/// Whether the relation constants have already been checked.
		/// </summary>
		private static Boolean _performedSanityCheck = false;

		/// <summary>
		/// The name of the table this class represents.
		/// </summary>
		public const String _TableName = "Billing_Decision_Tax_Collection";

		
		/// <summary>
		/// Establishes the name of the relation that exists
		/// from this entity to its parent.
		/// <para>
		/// Full description for relation:
		/// from [from-ledger-entry-key-label] to [ledger-entry-key-label]
		/// </para>
		/// <para>
		/// In [RelationshipDescription] templates, relation constant name: "RelationToInvoiceByFromLedgerEntryKey"
		/// </para>
		/// </summary>
		public const String RelationToInvoiceByFromLedgerEntryKey = "FK_Billing_Decision_Tax_Collection__Invoice__from__ledger_entry_KEY";

		/// <summary>
		/// Establishes the name of the relation that exists
		/// from this entity to its parent.
		/// <para>
		/// Full description for relation:
		/// collectionSource through [collection-source-ledger-entry-key-label] to [ledger-entry-key-label]
		/// </para>
		/// <para>
		/// In [RelationshipDescription] templates, relation constant name: "RelationToLedgerEntryByCollectionSourceLedgerEntryKey"
		/// </para>
		/// </summary>
		public const String RelationToLedgerEntryByCollectionSourceLedgerEntryKey = "FK_Billing_Decision_Tax_Collection__Ledger_Entry__collection_source__ledger_entry_KEY";

		/// <summary>
		/// The column descriptors of this table, built on first use.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Tax_Collection].[update__staff_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.AllowDbNull);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Tax_Collection].[update_date_utc]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Tax_Collection].[collection_source__ledger_entry_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor CollectionSourceLedgerEntryKey = new DataColumnDescriptor("collection_source__ledger_entry_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Tax_Collection].[ledger_entry_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor LedgerEntryKey = new DataColumnDescriptor("ledger_entry_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Tax_Collection].[from__ledger_entry_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor FromLedgerEntryKey = new DataColumnDescriptor("from__ledger_entry_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Tax_Collection].[sheet_entry_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor SheetEntryKey = new DataColumnDescriptor("sheet_entry_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Tax_Collection].[taxing_authority_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor TaxingAuthorityKey = new DataColumnDescriptor("taxing_authority_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Tax_Collection].[amount_collected]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor AmountCollected = new DataColumnDescriptor("amount_collected", SqlDbType.Decimal, 9, 2, null, 0.00d, DataColumnDescriptorOptions.None);
        
		/// <summary>
		/// The singleton is created when the class's static fields are initialised, ahead of any
		/// Instance call.
		/// </summary>
		private static readonly BillingDecisionTaxCollectionEntity _instance = new BillingDecisionTaxCollectionEntity() ;
                                                            
        /// <summary>
        /// Public way of accessing the singleton as of the first call to code within the singleton class.
        /// </summary>
        public static BillingDecisionTaxCollectionEntity Instance
        {
            get
            {
                // On the first access to this class, throw an exception if there are any mistakes in the relation constants.
                if (!BillingDecisionTaxCollectionEntity._performedSanityCheck)
                {
                    // The flag is set before the checks, so an exception is raised on the first
                    // access only. Later accesses return the instance without checking again.
                    BillingDecisionTaxCollectionEntity._performedSanityCheck = true;
                    
                    // Sanity check the relation to [invoiceByfrom-ledger-entry-key]
                    if (String.Compare(RelationToInvoiceByFromLedgerEntryKey, DataSetTools.BuildRelationName(BillingDecisionTaxCollectionEntity._TableName, FromLedgerEntryKey.ColumnName, "Invoice", "ledger_entry_KEY"), StringComparison.Ordinal) != 0)
                    {
                        // This relation's parent table is Invoice, not Ledger_Entry, though the
                        // parent column is still ledger_entry_KEY. The constant's name and value
                        // must keep "Invoice" to match BuildRelationName.
                        throw new System.InvalidOperationException("RelationToInvoiceByFromLedgerEntryKey");
                    }
                    // Sanity check the relation to [ledger-entryBycollection-source-ledger-entry-key]
                    if (String.Compare(RelationToLedgerEntryByCollectionSourceLedgerEntryKey, DataSetTools.BuildRelationName(BillingDecisionTaxCollectionEntity._TableName, CollectionSourceLedgerEntryKey.ColumnName, "Ledger_Entry", "ledger_entry_KEY"), StringComparison.Ordinal) != 0)
                    {
                        // This comparison is ordinal, so the constant must match the built name
                        // exactly, including letter case.
                        throw new System.InvalidOperationException("RelationToLedgerEntryByCollectionSourceLedgerEntryKey");
                    }
                }

                // Returns the instance built by the static initialiser, whatever the outcome of
                // earlier checks.
                return BillingDecisionTaxCollectionEntity._instance;
            }
        }

        /// <summary>
        /// Private, so Instance is the only way to get this entity.
        /// </summary>
        private BillingDecisionTaxCollectionEntity()
		{
		}

        /// <summary>
        /// Implements the abstract method by adding the relations to the
		/// tables in the dataset.
        /// </summary>
        /// <param name="ds">The DataSet to which to add the relations.</param>
        public override void AddRelations(DataSet ds)
        {
            // from__ledger_entry_KEY links to Invoice, while collection_source__ledger_entry_KEY
            // links to Ledger_Entry. These two relations point at different parent tables.
            DataSetTools.AddRelation(ds, "Invoice", "ledger_entry_KEY", BillingDecisionTaxCollectionEntity._TableName, FromLedgerEntryKey.ColumnName);
            // For this to succeed, the DataSet must already contain both Invoice and Ledger_Entry
            // with a ledger_entry_KEY column.
            DataSetTools.AddRelation(ds, "Ledger_Entry", "ledger_entry_KEY", BillingDecisionTaxCollectionEntity._TableName, CollectionSourceLedgerEntryKey.ColumnName);
        }

        /// <summary>
        /// Descendant classes implement this accessor to enforce relationships with Unit testing.
        /// </summary>
        public override string TableName
        {
            get
            {
                // This constant is also the read source, because this table has no view of its
                // own.
                return BillingDecisionTaxCollectionEntity._TableName;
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
                // There is no identity column. The five-column composite in PrimaryKeyColumnNames
                // identifies each row instead.
                return String.Empty;
            }
        }

        /// <summary>
        /// The name of the source the table reads data from (e.g. a view, or the table itself).
		/// This is normally specified in the database spec's read="" element, otherwise it defaults to the
		/// table name.
        /// </summary>
        public override string ReadSource
        {
            // Reads go straight to the table, unlike the collection entity, which reads from a
            // view.
            get { return BillingDecisionTaxCollectionEntity._TableName; }
        }

        /// <summary>
        /// This property returns a DataColumns collection object containing metadata columns
		/// for the columns in this table.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (BillingDecisionTaxCollectionEntity._columnDescriptors == null)
                {
                    // Built on the first call and cached in the static field. Every later call
                    // returns the same collection.
                    BillingDecisionTaxCollectionEntity._columnDescriptors = new DataColumnDescriptorCollection(new[]{UpdateStaffKey, UpdateDateUtc, CollectionSourceLedgerEntryKey, LedgerEntryKey, FromLedgerEntryKey, SheetEntryKey, TaxingAuthorityKey, AmountCollected});
                }

                // The collection is shared, so whatever one caller does to it is seen by every
                // other caller.
                return BillingDecisionTaxCollectionEntity._columnDescriptors;
            }
        }// ColumnMetaData

		/// <summary>
		/// Certain entities do not persist HasChanges by convention because they are not allowed to
		/// change.
		/// </summary>
		public override bool PersistChanges
		{
			// Returns true, so changes to this table are saved.
			get { return true; }
		}

		/// <summary>
		/// Certain entities can define whether their Identity column is autonumbered by overridding this property.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			// Returns false, so callers provide every key value; nothing is generated.
			get { return new Nullable<bool>(false); }
		}

		/// <summary>
		/// Returns a collection of the names of the columns that form the primary key for this table,
		/// if a primary key is defined in the database.
		/// </summary>
        public override IEnumerable<String> PrimaryKeyColumnNames
        {
            get 
            {
				// This is the same four-column key as the collection table plus
				// taxing_authority_KEY. That allows one row per taxing authority for each billing
				// combination, e.g. two authorities give two rows that differ only in
				// taxing_authority_KEY.
				return new[]{BillingDecisionTaxCollectionEntity.SheetEntryKey.ColumnName, BillingDecisionTaxCollectionEntity.LedgerEntryKey.ColumnName, BillingDecisionTaxCollectionEntity.FromLedgerEntryKey.ColumnName, BillingDecisionTaxCollectionEntity.CollectionSourceLedgerEntryKey.ColumnName, BillingDecisionTaxCollectionEntity.TaxingAuthorityKey.ColumnName};
    		}
        }

    }// Billing_Decision_Tax_CollectionEntity


}
