/*
 * Describes the Client_Date_Cache table to the data-service layer through one shared instance that
 * carries only metadata. Static column descriptors are declared first, and ColumnDescriptors
 * gathers them into one collection on its first read, then returns that same collection
 * afterwards. Every column is marked ReadOnly and PersistChanges returns false, so this entity is
 * set up for reading only. Unlike a typical keyed table, PrimaryKeyName returns an empty string.
 */
namespace TelveTro.PracticeSchema
{
	using System;
	using System.ComponentModel;
	using System.Data;
	using JetBrains.Annotations;
	
	using TelveTro.Common;
	using TelveTro.Common.DataService;
	
	[System.CLSCompliant(false)]
	public class ClientDateCacheEntity : EntityBase
	{
		/// <summary>
		/// TableName and ReadSource both return this constant, so reads and the writable table name
		/// point at the same table.
		/// </summary>
		public const string _TableName = "Client_Date_Cache";
		
		/// <summary>
		/// Columns for metadata access.
		/// </summary>
		
		public static readonly DataColumnDescriptor ClientKey = new DataColumnDescriptor("client_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
		
		/// <summary>
		/// TID.
		/// </summary>
		public static readonly DataColumnDescriptor PrincipalClientKey = new DataColumnDescriptor("principal__client_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
		
		/// <summary>
		/// Only date column; it has no collation, and its default is DBNull.Value, like the key
		/// columns above it.
		/// </summary>
		public static readonly DataColumnDescriptor EntryDate = new DataColumnDescriptor("entry_date", SqlDbType.SmallDateTime, 16, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
		
		/// <summary>
		/// PrimaryKeyName does not return this column; it returns an empty string instead.
		/// </summary>
		public static readonly DataColumnDescriptor ClientDateCacheKey = new DataColumnDescriptor("client_date_cache_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
		
		/// <summary>
		/// Each money column from here through ArServiceCharge is Decimal with precision 9 and
		/// scale 2, which holds values up to 9,999,999.99, and each defaults to 0d rather than
		/// DBNull.Value.
		/// </summary>
		public static readonly DataColumnDescriptor Produced = new DataColumnDescriptor("produced", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.ReadOnly);
		
		public static readonly DataColumnDescriptor Adjustment = new DataColumnDescriptor("adjustment", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.ReadOnly);
		
		public static readonly DataColumnDescriptor NonprogressBillAmount = new DataColumnDescriptor("nonprogress_bill_amount", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.ReadOnly);
		
		public static readonly DataColumnDescriptor ProgressBillAmount = new DataColumnDescriptor("progress_bill_amount", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.ReadOnly);
		
		public static readonly DataColumnDescriptor Surcharge = new DataColumnDescriptor("surcharge", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.ReadOnly);
		
		public static readonly DataColumnDescriptor SalesTax = new DataColumnDescriptor("sales_tax", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.ReadOnly);
		
		public static readonly DataColumnDescriptor ServiceTax = new DataColumnDescriptor("service_tax", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.ReadOnly);
		
		public static readonly DataColumnDescriptor Discount = new DataColumnDescriptor("discount", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.ReadOnly);
		
		public static readonly DataColumnDescriptor Invoiced = new DataColumnDescriptor("invoiced", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.ReadOnly);
		
		public static readonly DataColumnDescriptor Collected = new DataColumnDescriptor("collected", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.ReadOnly);
		
		public static readonly DataColumnDescriptor ArReceived = new DataColumnDescriptor("ar_received", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.ReadOnly);
		
		public static readonly DataColumnDescriptor ArAdjustment = new DataColumnDescriptor("ar_adjustment", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.ReadOnly);
		
		public static readonly DataColumnDescriptor ArServiceCharge = new DataColumnDescriptor("ar_service_charge", SqlDbType.Decimal, 9, 2, null, 0d, DataColumnDescriptorOptions.ReadOnly);
		
		/// <summary>
		/// Stays null until ColumnDescriptors is first read; being static, the one collection is
		/// shared by every caller.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;
		
		/// <summary>
		/// The constructor is private, so this instance, created during static initialization, is
		/// the only one.
		/// </summary>
		private static readonly ClientDateCacheEntity _instance = new ClientDateCacheEntity();
		
		/// <summary>
		/// This is a singleton.
		/// </summary>
		public static ClientDateCacheEntity Instance
		{
			get { return _instance; }
		}
		
		/// <summary>
		/// hidden constructor.
		/// </summary>
		private ClientDateCacheEntity()
		{
		}
		
		/// <summary>
		/// Writable data table's name.
		/// </summary>
		public override string TableName
		{
			get { return _TableName; }
		}
		
		/// <summary>
		/// Primary key column name in data set. (same as TableName + '_KEY' with no trailing '_KEY' in Data Service.)
		/// </summary>
		public override string PrimaryKeyName
		{
			// Callers asking for the key column name get an empty string, not a column name.
			get { return String.Empty; }
		}
		
		/// <summary>
		/// SQL source.
		/// </summary>
		public override string ReadSource
		{
			get { return ClientDateCacheEntity._TableName; }
		}
		
		/// <summary>
		/// Metadata for this table.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// The collection is built on the first read only; later reads skip this block and
				// return the stored one.
				if (_columnDescriptors == null)
				{
					// Array order sets the collection order: ClientKey, PrincipalClientKey,
					// EntryDate and ClientDateCacheKey, then the 13 money columns, 17 descriptors
					// in all.
					_columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
					                                                        	{ ClientKey, PrincipalClientKey, EntryDate, ClientDateCacheKey, Produced, Adjustment, NonprogressBillAmount, ProgressBillAmount, Surcharge, SalesTax, ServiceTax, Discount, Invoiced, Collected, ArReceived, ArAdjustment, ArServiceCharge
					                                                        	});
				}
				return _columnDescriptors;
			}
		}
		
		/// <summary>
		/// If true, the overall system should start a transaction and call PersistData.
		/// </summary>
		public override bool PersistChanges
		{
			// Returning false means, per the summary above, that no transaction is started and
			// PersistData is not called for this table.
			get { return false;}
		}

		/// <summary>
		/// Gives a definite false rather than null.
		/// </summary>
		public override Nullable<bool> PrimaryKeyAutoNumberOverride
		{
			get
			{
				return false;
			}
		}
	}
}
