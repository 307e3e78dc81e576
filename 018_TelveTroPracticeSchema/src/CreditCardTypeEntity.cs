using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Table has one or more identity columns: CreditCardTypeKey
	/// </summary>
	[System.CLSCompliant(false)]
	public class CreditCardTypeEntity : EntityBase
	{
		private CreditCardTypeEntity()
		{
		}

		private static readonly CreditCardTypeEntity _instance = new CreditCardTypeEntity();
		/// <summary>
		/// Single shared instance; this entity needs no relation check because it has no foreign
		/// keys of its own.
		/// </summary>
		public static CreditCardTypeEntity Instance => _instance;

		public const string _TableName = "Credit_Card_Type";

		public override String TableName => _TableName;

		/// <summary>
		/// CreditCardTypeKey
		/// </summary>
		/// <remarks>
		/// Data Type:   Int
		/// Size:        10
		/// Nullable:    No
		/// Flags:       IsIdentifier
		/// </remarks>
		public static readonly DataColumnDescriptor CreditCardTypeKey = new DataColumnDescriptor("credit_card_type_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.ReadOnly);

		/// <summary>
		/// CreditCardId
		/// </summary>
		/// <remarks>
		/// Data Type:   NVarChar
		/// Size:        4
		/// Nullable:    No
		/// Flags:       IsIdentifier
		/// </remarks>
		public static readonly DataColumnDescriptor CreditCardId = new DataColumnDescriptor("credit_card_id", SqlDbType.NVarChar, 4, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.ReadOnly);

		/// <summary>
		/// Description
		/// </summary>
		/// <remarks>
		/// Data Type:   NVarChar
		/// Size:        20
		/// Nullable:    No
		/// Flags:       IsIdentifier
		/// </remarks>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 20, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.ReadOnly);

		/// <summary>
		/// CreditCardIdSortable
		/// </summary>
		/// <remarks>
		/// Data Type:   VarChar
		/// Size:        48
		/// </remarks>
		public static readonly DataColumnDescriptor CreditCardIdSortable = new DataColumnDescriptor("credit_card_id_sortable", SqlDbType.VarChar, 48, 0, "Latin1_General_CS_AS", "", DataColumnDescriptorOptions.ReadOnly);

		public override String PrimaryKeyName => CreditCardTypeKey;

		public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
				{
					new RelatedTableEntry("Credit_Card", "credit_card_type_KEY", _TableName, CreditCardTypeKey)
				});

		private static DataColumnDescriptorCollection _columnDescriptors;

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get {
					 if (_columnDescriptors == null)
					 {
					 	// CreditCardIdSortable uses a case-sensitive collation while the other
					 	// text columns are case-insensitive, so ordering by it distinguishes case.
					 	_columnDescriptors = new DataColumnDescriptorCollection(new[]
					 	{
					 		CreditCardTypeKey,
					 		CreditCardId,
					 		Description,
					 		CreditCardIdSortable
					 	});
					 }
					 return _columnDescriptors;
				}
		}

		public override String ReadSource => _TableName;


		public override Boolean HasIdentifier => true;

		/// <summary>
		/// The description, up to 20 characters, identifies a card type to users; the
		/// four-character CreditCardId does not.
		/// </summary>
		public override String IdentifierName => Description;

		/// <summary>
		/// Card types are reference data and are not saved from this entity; Credit_Card rows point
		/// at them through credit_card_type_KEY.
		/// </summary>
		public override Boolean PersistChanges => false;

		public override Boolean? PrimaryKeyAutoNumberOverride => false;
	}
}
