// ReSharper disable once RedundantUsingDirective
using System;
using System.Data;

using TelveTro.Common.DataService;

#pragma warning disable 1591

namespace TelveTro.PracticeSchema
{
	public partial class BillingDecisionEntity
	{
		/// <summary>
		/// Billing_Decision is the child table in both relations. It refers to Invoice and
		/// Sheet_Entry through columns with the same names as their parent keys.
		/// </summary>
		public override void AddRelations(DataSet ds)
		{
			TelveTro.Common.DataSetTools.AddRelation(ds, "Invoice", "invoice_KEY", "Billing_Decision", "invoice_KEY");
			TelveTro.Common.DataSetTools.AddRelation(ds,"Sheet_Entry","sheet_entry_KEY","Billing_Decision","sheet_entry_KEY");
		}
	}
}

namespace TelveTro.PracticeSchema
{
	#region BillingDecisionEntity
	/// <summary>
	/// Offers easy access to peculiarities of interacting with the table and rows represented by the BillingDecisionRow data structure. There will never be more
	/// than one instance of this class within the system because it's nothing more than an abstract class representing the table in a database.
	/// </summary>
	[CLSCompliant(false)]
	public partial class BillingDecisionEntity : EntityBase
	{
		/// <summary>
		/// Created during type initialization. The private constructor below keeps this as the only
		/// object of the type.
		/// </summary>
		private static readonly BillingDecisionEntity instance = new BillingDecisionEntity();

		public static BillingDecisionEntity Instance => instance;

		public const string _TableName = "Billing_Decision";
		/// <summary>
		/// Unlike the other entities, each column name is also kept as a plain string constant, and
		/// the matching descriptor fields take a ColumnDescriptor suffix so the names do not clash.
		/// PrimaryKeyName and RelatedTables use these strings directly, not the descriptors.
		/// </summary>
		public const string BillingDecisionKey = "billing_decision_KEY";
		public const string UpdateStaffKey = "update__staff_KEY";
		public const string UpdateDateUtc = "update_date_utc";
		public const string SheetEntryKey = "sheet_entry_KEY";
		public const string InvoiceKey = "invoice_KEY";
		public const string BillAmount = "bill_amount";
		public const string Adjustment = "adjustment";
		public const string UnitsClosed = "units_closed";
		public const string Surcharge = "surcharge";
		public const string Discount = "discount";
		public const string BillingDecisionGuid = "billing_decision_guid";
		/// <summary>
		/// Foreign key names follow FK_Billing_Decision__&lt;referenced table&gt;, with one for
		/// each table that AddRelations links to.
		/// </summary>
		public const string RelationToInvoice = "FK_Billing_Decision__Invoice";
		public const string RelationToSheetEntry = "FK_Billing_Decision__Sheet_Entry";
		/// <summary>
		/// These descriptors use a constructor form that takes a default value followed by two
		/// booleans, where other entities pass a DataColumnDescriptorOptions value. The key, sheet,
		/// invoice and amount columns pass false then true, and the audit and guid columns pass
		/// true and true.
		/// </summary>
		public static readonly DataColumnDescriptor BillingDecisionKeyColumnDescriptor = new DataColumnDescriptor(		"billing_decision_KEY",		System.Data.SqlDbType.Int,	10,	0,	System.DBNull.Value,	false,	true		);
		public static readonly DataColumnDescriptor UpdateStaffKeyColumnDescriptor = new DataColumnDescriptor(		"update__staff_KEY",		System.Data.SqlDbType.Int,	10,	0,	System.DBNull.Value,	true,	true		);
		public static readonly DataColumnDescriptor UpdateDateUtcColumnDescriptor = new DataColumnDescriptor(		"update_date_utc",		System.Data.SqlDbType.DateTime,	23,	3,	System.DBNull.Value,	true,	true		);
		public static readonly DataColumnDescriptor SheetEntryKeyColumnDescriptor = new DataColumnDescriptor(		"sheet_entry_KEY",		System.Data.SqlDbType.Int,	10,	0,	System.DBNull.Value,	false,	true		);
		public static readonly DataColumnDescriptor InvoiceKeyColumnDescriptor = new DataColumnDescriptor(		"invoice_KEY",		System.Data.SqlDbType.Int,	10,	0,	System.DBNull.Value,	false,	true		);
		/// <summary>
		/// The five amount columns default to 0 rather than DBNull, so a new row starts with zero
		/// amounts instead of missing ones.
		/// </summary>
		public static readonly DataColumnDescriptor BillAmountColumnDescriptor = new DataColumnDescriptor(		"bill_amount",		System.Data.SqlDbType.Decimal,	9,	2,	0,	false,	true		);
		public static readonly DataColumnDescriptor AdjustmentColumnDescriptor = new DataColumnDescriptor(		"adjustment",		System.Data.SqlDbType.Decimal,	9,	2,	0,	false,	true		);
		public static readonly DataColumnDescriptor UnitsClosedColumnDescriptor = new DataColumnDescriptor(		"units_closed",		System.Data.SqlDbType.Decimal,	9,	2,	0,	false,	true		);
		public static readonly DataColumnDescriptor SurchargeColumnDescriptor = new DataColumnDescriptor(		"surcharge",		System.Data.SqlDbType.Decimal,	9,	2,	0,	false,	true		);
		public static readonly DataColumnDescriptor DiscountColumnDescriptor = new DataColumnDescriptor(		"discount",		System.Data.SqlDbType.Decimal,	9,	2,	0,	false,	true		);
		public static readonly DataColumnDescriptor BillingDecisionGuidColumnDescriptor = new DataColumnDescriptor(		"billing_decision_guid",		System.Data.SqlDbType.UniqueIdentifier,	0,	0,	System.DBNull.Value,	true,	true		);
		/// <summary>
		/// The sales and service tax columns use a shorter constructor that only adds a decimal
		/// default of 0.00m. RecurringBill uses the options form seen in the other entities, with a
		/// default of false.
		/// </summary>
		public static readonly DataColumnDescriptor SalesTax = new DataColumnDescriptor("sales_tax", System.Data.SqlDbType.Decimal, 9, 2, 0.00m);
		public static readonly DataColumnDescriptor ServiceTax = new DataColumnDescriptor("service_tax", System.Data.SqlDbType.Decimal, 9, 2, 0.00m);
		public static readonly DataColumnDescriptor RecurringBill = new DataColumnDescriptor("recurring_bill", System.Data.SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.IncludeInUpdate);

		private BillingDecisionEntity() { }

		public override string TableName => _TableName;

		public override string PrimaryKeyName => BillingDecisionKey;

		/// <summary>
		/// Billing_Decision_Taxing_Authority is linked through a column with the same name as this
		/// table's key, so one string serves as both the related column and the key.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection( new RelatedTableEntry( "Billing_Decision_Taxing_Authority", BillingDecisionKey, _TableName, BillingDecisionKey ) );

		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get {
				if( _columnDescriptors == null ) {
					// Holds all fourteen descriptors, including the tax and recurring columns
					// declared apart from the rest. A descriptor left out here would be missing
					// from the cached collection that every caller shares.
					_columnDescriptors = new DataColumnDescriptorCollection(BillingDecisionKeyColumnDescriptor, UpdateStaffKeyColumnDescriptor, UpdateDateUtcColumnDescriptor, SheetEntryKeyColumnDescriptor, InvoiceKeyColumnDescriptor, BillAmountColumnDescriptor, AdjustmentColumnDescriptor, UnitsClosedColumnDescriptor, SurchargeColumnDescriptor, DiscountColumnDescriptor, BillingDecisionGuidColumnDescriptor, SalesTax, ServiceTax, RecurringBill);
				}
				return _columnDescriptors;
			}
		}


		/// <summary>
		/// Set to true, as in the other editable entities, while the lookup entities return false.
		/// </summary>
		public override bool PersistChanges => true;
		}
	#endregion
}
#pragma warning restore 1591
