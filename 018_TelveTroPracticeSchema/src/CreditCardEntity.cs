using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	[System.CLSCompliant(false)]
	public class CreditCardEntity : EntityBase
	{
		private static bool _performedSanityCheck;

		private CreditCardEntity()
		{
		}

		/// <summary>
		/// Adds the parent relations to a DataSet; both parent tables, Address and
		/// Credit_Card_Type, must already be present in it.
		/// </summary>
		public override void AddRelations(System.Data.DataSet ds)
		{
			TelveTro.Common.DataSetTools.AddRelation(ds, "Address", AddressEntity.AddressKey, _TableName, BillingAddressKey);
			TelveTro.Common.DataSetTools.AddRelation(ds, "Credit_Card_Type", CreditCardTypeEntity.CreditCardTypeKey, _TableName, CreditCardTypeKey);
		}

		private static readonly CreditCardEntity _instance = new CreditCardEntity();

		public static CreditCardEntity Instance
		{
        	get
        	{
	        		if (!_performedSanityCheck)
	        		{
	        			// The flag is set before the checks run, so a failed check throws only
	        			// once and later reads return the instance unchecked. The flag is not
	        			// synchronised, so concurrent first reads may each run the checks.
	        			_performedSanityCheck = true;
	        
		// The relation name built from the columns must match the constant exactly and
		// case-sensitively; if a column or table is renamed without updating
		// RelationToAddressByBillingAddressKey, the first access fails here.
		if (!String.Equals(String.Intern("FK_Credit_Card__Address__billing__address_KEY"), TelveTro.Common.DataSetTools.BuildRelationName(_TableName, BillingAddressKey, "Address", AddressEntity.AddressKey), StringComparison.Ordinal))
		{
			throw new InvalidOperationException("RelationToAddressByBillingAddressKey");
		}
		if (!String.Equals(String.Intern("FK_Credit_Card__Credit_Card_Type"), TelveTro.Common.DataSetTools.BuildRelationName(_TableName, CreditCardTypeKey, "Credit_Card_Type", CreditCardTypeEntity.CreditCardTypeKey), StringComparison.Ordinal))
		{
			throw new InvalidOperationException("RelationToCreditCardType");
		}
	}
				return _instance;
				}
		}

		public const string _TableName = "Credit_Card";

		public override String TableName => _TableName;

		/// <summary>
		/// BillingAddressKey
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    Yes
		/// Flags:       IsForeignKey
		/// </remarks>
		public static readonly DataColumnDescriptor BillingAddressKey = new DataColumnDescriptor("billing__address_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

		/// <summary>
		/// BillingName
		/// </summary>
		/// <remarks>
		/// Data Type:   NVarChar
		/// Size:        50
		/// Nullable:    Yes
		/// Flags:       None
		/// </remarks>
		public static readonly DataColumnDescriptor BillingName = new DataColumnDescriptor("billing_name", SqlDbType.NVarChar, 50, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

		/// <summary>
		/// CardholderName
		/// </summary>
		/// <remarks>
		/// Data Type:   NVarChar
		/// Size:        50
		/// Nullable:    Yes
		/// Flags:       None
		/// </remarks>
		public static readonly DataColumnDescriptor CardholderName = new DataColumnDescriptor("cardholder_name", SqlDbType.NVarChar, 50, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);

		/// <summary>
		/// CreditCardKey
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    No
		/// Flags:       IsIdentifier
		/// </remarks>
		public static readonly DataColumnDescriptor CreditCardKey = new DataColumnDescriptor("credit_card_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

		/// <summary>
		/// CreditCardTypeKey
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    Yes
		/// Flags:       IsForeignKey
		/// </remarks>
		public static readonly DataColumnDescriptor CreditCardTypeKey = new DataColumnDescriptor("credit_card_type_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

		/// <summary>
		/// ExpirationMonth
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    Yes
		/// Flags:       None
		/// </remarks>
		public static readonly DataColumnDescriptor ExpirationMonth = new DataColumnDescriptor("expiration_month", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);

		/// <summary>
		/// ExpirationYear
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    Yes
		/// Flags:       None
		/// </remarks>
		public static readonly DataColumnDescriptor ExpirationYear = new DataColumnDescriptor("expiration_year", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);

		/// <summary>
		/// UpdateStaffKey
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    Yes
		/// Flags:       IsForeignKey
		/// </remarks>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.Audit);

		/// <summary>
		/// UpdateDateUtc
		/// </summary>
		/// <remarks>
		/// Data Type:   DateTime
		/// Size:        23
		/// Nullable:    Yes
		/// Flags:       None
		/// </remarks>
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.Audit);

		/// <summary>
		/// Credit_Card_Type and Address are parents here, while Ledger_Entry_Submittal is the only
		/// listed child of this table.
		/// </summary>
		public override String PrimaryKeyName => CreditCardKey;

		public const string RelationToAddressByBillingAddressKey = "FK_Credit_Card__Address__billing__address_KEY";
		public const string RelationToCreditCardType = "FK_Credit_Card__Credit_Card_Type";

		public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
				{
					new RelatedTableEntry("Ledger_Entry_Submittal", "credit_card_KEY", _TableName, CreditCardKey)
				});

		private static DataColumnDescriptorCollection _columnDescriptors;

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get {
					 if (_columnDescriptors == null)
					 {
					 	// The order of this list is the column order callers see; keep it in step
					 	// when adding a column.
					 	_columnDescriptors = new DataColumnDescriptorCollection(new[]
					 	{
					 		BillingAddressKey,
					 		BillingName,
					 		CardholderName,
					 		CreditCardKey,
					 		CreditCardTypeKey,
					 		ExpirationMonth,
					 		ExpirationYear,
					 		UpdateStaffKey,
					 		UpdateDateUtc
					 	});
					 }
					 return _columnDescriptors;
				}
		}

		public override String ReadSource => _TableName;

		/// <summary>
		/// Unlike the type lookup tables, changes to credit card rows are saved, so every
		/// descriptor here must match the stored column.
		/// </summary>
		public override Boolean PersistChanges => true;

		/// <summary>
		/// Keys are not treated as auto-numbered here, even though the descriptor marks no column
		/// read only.
		/// </summary>
		public override Boolean? PrimaryKeyAutoNumberOverride => false;
	}
}
