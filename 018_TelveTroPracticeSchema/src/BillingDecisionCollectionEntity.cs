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
	///       Represents the Billing_Decision_Collection table.
	///    </para>
	///    <para>
	///       This class contains static members that pertain to each column in the table.
	///    </para>
	/// </summary>
	[CLSCompliant(false)]
    public class BillingDecisionCollectionEntity : EntityBase
	{
		/// <summary>
		/// Whether the relation constants have already been checked.
		/// </summary>
		private static Boolean _performedSanityCheck = false;

		/// <summary>
		/// The name of the table this class represents.
		/// </summary>
		public const String _TableName = "Billing_Decision_Collection";

		
		/// <summary>
		/// Establishes the name of the relation that exists
		/// from this entity to its parent.
		/// <para>
		/// Full description for relation:
		/// from [from-ledger-entry-key-label] to [ledger-entry-key-label]
		/// </para>
		/// <para>
		/// In [RelationshipDescription] templates, relation constant name: "RelationToLedgerEntryByFromLedgerEntryKey"
		/// </para>
		/// </summary>
		public const String RelationToLedgerEntryByFromLedgerEntryKey = "FK_Billing_Decision_Collection__Ledger_Entry__from__ledger_entry_KEY";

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
		public const String RelationToLedgerEntryByCollectionSourceLedgerEntryKey = "FK_Billing_Decision_Collection__Ledger_Entry__collection_source__ledger_entry_KEY";

		/// <summary>
		/// The column descriptors of this table, built on first use.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[update__staff_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.AllowDbNull);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[update_date_utc]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[sheet_entry_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor SheetEntryKey = new DataColumnDescriptor("sheet_entry_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[ledger_entry_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor LedgerEntryKey = new DataColumnDescriptor("ledger_entry_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[bill_amount_collected]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor BillAmountCollected = new DataColumnDescriptor("bill_amount_collected", SqlDbType.Decimal, 9, 2, null, 0.00d, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[surcharge_collected]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor SurchargeCollected = new DataColumnDescriptor("surcharge_collected", SqlDbType.Decimal, 9, 2, null, 0.00d, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[discount_collected]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor DiscountCollected = new DataColumnDescriptor("discount_collected", SqlDbType.Decimal, 9, 2, null, 0.00d, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[sales_tax_collected]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor SalesTaxCollected = new DataColumnDescriptor("sales_tax_collected", SqlDbType.Decimal, 9, 2, null, 0.00d, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[service_tax_collected]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor ServiceTaxCollected = new DataColumnDescriptor("service_tax_collected", SqlDbType.Decimal, 9, 2, null, 0.00d, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[collected]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor Collected = new DataColumnDescriptor("collected", SqlDbType.Decimal, 9, 2, null, 0.00d, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[from__ledger_entry_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor FromLedgerEntryKey = new DataColumnDescriptor("from__ledger_entry_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[collection_source__ledger_entry_KEY]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor CollectionSourceLedgerEntryKey = new DataColumnDescriptor("collection_source__ledger_entry_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[units_collected]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor UnitsCollected = new DataColumnDescriptor("units_collected", SqlDbType.Decimal, 9, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.PrecalculatedExpression);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[time_amount_collected]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor TimeAmountCollected = new DataColumnDescriptor("time_amount_collected", SqlDbType.Decimal, 9, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.PrecalculatedExpression);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[time_units_collected]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor TimeUnitsCollected = new DataColumnDescriptor("time_units_collected", SqlDbType.Decimal, 9, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.PrecalculatedExpression);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[expense_amount_collected]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor ExpenseAmountCollected = new DataColumnDescriptor("expense_amount_collected", SqlDbType.Decimal, 9, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.PrecalculatedExpression);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[expense_units_collected]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor ExpenseUnitsCollected = new DataColumnDescriptor("expense_units_collected", SqlDbType.Decimal, 9, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.PrecalculatedExpression);
        
        /// <summary>   
        /// This property returns a DataColumn object containing metadata for
		/// the following database column:
        ///    <para>
        ///       [Billing_Decision_Collection].[progress_amount_collected]
        ///    </para>
        /// </summary>
        public static readonly DataColumnDescriptor ProgressAmountCollected = new DataColumnDescriptor("progress_amount_collected", SqlDbType.Decimal, 9, 2, null, System.DBNull.Value, DataColumnDescriptorOptions.PrecalculatedExpression);
        
        // Implement as a singleton.
        private static readonly BillingDecisionCollectionEntity _instance = new BillingDecisionCollectionEntity();

        /// <summary>
        /// Public way of accessing the singleton as of the first call to code within the singleton class.
        /// </summary>
        public static BillingDecisionCollectionEntity Instance
        {
            get
            {
                // On the first access to this class, throw an exception if there are any mistakes in the relation constants.
                if (!BillingDecisionCollectionEntity._performedSanityCheck)
                {
                    // The flag is set before the checks run, so if a check throws, only that first
                    // access fails. Later calls skip the checks and return the instance, so a
                    // broken relation constant shows up on first access only.
                    BillingDecisionCollectionEntity._performedSanityCheck = true;
                    
                    // Sanity check the relation to [ledger-entryByfrom-ledger-entry-key]
                    if (String.Compare(RelationToLedgerEntryByFromLedgerEntryKey, DataSetTools.BuildRelationName(BillingDecisionCollectionEntity._TableName, FromLedgerEntryKey.ColumnName, "Ledger_Entry", "ledger_entry_KEY")) != 0)
                    {
                        // The message is the name of the constant that does not match the built
                        // relation name. Keep it in step with the constant's identifier so the
                        // failing one can be found.
                        throw new System.InvalidOperationException("RelationToLedgerEntryByFromLedgerEntryKey");
                    }
                    // Sanity check the relation to [ledger-entryBycollection-source-ledger-entry-key]
                    if (String.Compare(RelationToLedgerEntryByCollectionSourceLedgerEntryKey, DataSetTools.BuildRelationName(BillingDecisionCollectionEntity._TableName, CollectionSourceLedgerEntryKey.ColumnName, "Ledger_Entry", "ledger_entry_KEY")) != 0)
                    {
                        // Both relations point at the same parent table and column,
                        // Ledger_Entry.ledger_entry_KEY. Only the child column tells them apart,
                        // so each constant must name its own child column.
                        throw new System.InvalidOperationException("RelationToLedgerEntryByCollectionSourceLedgerEntryKey");
                    }
                }

                // _instance is a static readonly field, so it is already built when this getter
                // runs. The checks above never decide whether an instance exists, only whether
                // this access throws.
                return BillingDecisionCollectionEntity._instance;
            }
        }

        /// <summary>
        /// Hidden constructor
        /// </summary>
        private BillingDecisionCollectionEntity()
		{
		}

        /// <summary>
        /// Implements the abstract method by adding the relations to the
		/// tables in the dataset.
        /// </summary>
        /// <param name="ds">The DataSet to which to add the relations.</param>
        public override void AddRelations(DataSet ds)
        {
            // The two relations share the parent Ledger_Entry.ledger_entry_KEY and differ only in
            // the child column. Relations are added under the names checked in Instance, so the
            // child columns must stay distinct for the DataSet to accept both.
            DataSetTools.AddRelation(ds, "Ledger_Entry", "ledger_entry_KEY", BillingDecisionCollectionEntity._TableName, CollectionSourceLedgerEntryKey.ColumnName);
            // This relation matches RelationToLedgerEntryByFromLedgerEntryKey. The constant check
            // in Instance uses the same table and column arguments as this call.
            DataSetTools.AddRelation(ds, "Ledger_Entry", "ledger_entry_KEY", BillingDecisionCollectionEntity._TableName, FromLedgerEntryKey.ColumnName);
        }

        /// <summary>
        /// Descendant classes implement this accessor to enforce relationships with Unit testing.
        /// </summary>
        public override string TableName
        {
            get
            {
                // Returns the same constant used to build the relation names. Changing it without
                // changing the relation constants makes the first Instance access throw.
                return BillingDecisionCollectionEntity._TableName;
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
                // This table has no single identity column. Rows are keyed by the four columns
                // listed in PrimaryKeyColumnNames, so an empty string here is expected.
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
            // Reads come from the view, not the table. The descriptors include
            // PrecalculatedExpression columns (UnitsCollected and the others), which default to
            // DBNull.
            get { return "Billing_Decision_Collection_View"; }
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
                if (BillingDecisionCollectionEntity._columnDescriptors == null)
                {
                    // The array order follows the field declaration order. Null is tested before
                    // the build, so the collection is built once and then reused on every later
                    // call.
                    BillingDecisionCollectionEntity._columnDescriptors = new DataColumnDescriptorCollection(new[] {UpdateStaffKey, UpdateDateUtc, SheetEntryKey, LedgerEntryKey, BillAmountCollected, SurchargeCollected, DiscountCollected, SalesTaxCollected, ServiceTaxCollected, Collected, FromLedgerEntryKey, CollectionSourceLedgerEntryKey, UnitsCollected, TimeAmountCollected, TimeUnitsCollected, ExpenseAmountCollected, ExpenseUnitsCollected, ProgressAmountCollected});
                }

                // The cached collection is shared by all callers, because it sits in a static on a
                // singleton.
                return BillingDecisionCollectionEntity._columnDescriptors;
            }
        }// ColumnMetaData

		/// <summary>
		/// Certain entities do not persist HasChanges by convention because they are not allowed to
		/// change.
		/// </summary>
		public override bool PersistChanges
		{
			// Returns true, so changes to rows of this table are persisted.
			get { return true; }
		}

		/// <summary>
		/// Certain entities can define whether their Identity column is autonumbered by overridding this property.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			// Returns false rather than null, so key values are never treated as autonumbered; the
			// caller must supply them.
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
				// The key is composite: sheet entry, ledger entry, from ledger entry and
				// collection source ledger entry. The same ledger entry can appear in many rows as
				// long as the other three differ. All four descriptors have no AllowDbNull option.
				return new[]{BillingDecisionCollectionEntity.SheetEntryKey.ColumnName, BillingDecisionCollectionEntity.LedgerEntryKey.ColumnName, BillingDecisionCollectionEntity.FromLedgerEntryKey.ColumnName, BillingDecisionCollectionEntity.CollectionSourceLedgerEntryKey.ColumnName};
    		}
        }

    }// Billing_Decision_CollectionEntity


}
