/*
 * Describes the Bank_Account table to the shared EntityBase machinery through one static instance.
 * Six static column descriptors name and type its columns, and the key and identifier overrides
 * pick bank_account_KEY and bank_account_id out of them. RelatedTables lists the two tables that
 * point back at it by key. ColumnDescriptors builds its collection once from the static
 * descriptors and reuses it after that. PersistChanges is true here, unlike the description-only
 * lookup entities, which return false.
 */
using System;

using TelveTro.Common.DataService;

#pragma warning disable 1591

namespace TelveTro.PracticeSchema
{
	#region BankAccountEntity
	/// <summary>
	/// Offers easy access to peculiarities of interacting with the table and rows represented by the BankAccountRow data structure. There will never be more
	/// than one instance of this class within the system because it's nothing more than an abstract class representing the table in a database.
	/// </summary>
	[CLSCompliant(false)]
	public class BankAccountEntity : EntityBase
	{
		private static readonly BankAccountEntity _instance = new BankAccountEntity();

		public static BankAccountEntity Instance => _instance;

		public const string _TableName = "Bank_Account";
		/// <summary>
		/// The key and the three text columns are marked IncludeInUpdate. The two audit columns
		/// below carry PostBackAllowed and UpdateCallRequired instead. Text columns default to an
		/// empty string, and the key and audit columns default to DBNull.
		/// </summary>
		public static readonly DataColumnDescriptor BankAccountKey = new DataColumnDescriptor(		"bank_account_KEY",		System.Data.SqlDbType.Int,	10,	0,	null,	DBNull.Value,	DataColumnDescriptorOptions.IncludeInUpdate		);
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor(		"update__staff_KEY",		System.Data.SqlDbType.Int,	10,	0,	null,	DBNull.Value,	DataColumnDescriptorOptions.PostBackAllowed|DataColumnDescriptorOptions.UpdateCallRequired		);
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor(		"update_date_utc",		System.Data.SqlDbType.DateTime,	23,	3,	null,	DBNull.Value,	DataColumnDescriptorOptions.PostBackAllowed|DataColumnDescriptorOptions.UpdateCallRequired		);
		public static readonly DataColumnDescriptor BankAccountId = new DataColumnDescriptor(		"bank_account_id",		System.Data.SqlDbType.NVarChar,	11,	0,	string.Intern("Latin1_General_CI_AS"),	"",	DataColumnDescriptorOptions.IncludeInUpdate		);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(		"description",		System.Data.SqlDbType.NVarChar,	250,	0,	string.Intern("Latin1_General_CI_AS"),	"",	DataColumnDescriptorOptions.IncludeInUpdate		);
		/// <summary>
		/// A VarChar companion of bank_account_id with a case-sensitive (CS) collation, where the
		/// other text columns use the case-insensitive (CI) one.
		/// </summary>
		public static readonly DataColumnDescriptor BankAccountIdSortable = new DataColumnDescriptor(		"bank_account_id_sortable",		System.Data.SqlDbType.VarChar,	48,	0,	string.Intern("Latin1_General_CS_AS"),	"",	DataColumnDescriptorOptions.IncludeInUpdate		);

		private BankAccountEntity() { }

		public override string TableName => _TableName;

		public override string PrimaryKeyName => BankAccountKey;

		public override string ReadSource => _TableName;

		public override bool HasIdentifier => true;

		/// <summary>
		/// Rows are identified by bank_account_id rather than by description. As in PrimaryKeyName,
		/// the descriptor is turned into a string by its conversion.
		/// </summary>
		public override string IdentifierName => BankAccountId;

		/// <summary>
		/// User_Preference refers to this table through receipt_entry__bank_account_KEY, not a
		/// column named bank_account_KEY, so the child column has to be given for each entry.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection( new RelatedTableEntry( "Ledger_Entry", "bank_account_KEY", _TableName, BankAccountKey ),new RelatedTableEntry( "User_Preference", "receipt_entry__bank_account_KEY", _TableName, BankAccountKey ) );
			private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get {
				// The static field is shared by every access, so the collection is built on the
				// first read and the same object is returned afterwards.
				if( _columnDescriptors == null ) {
					_columnDescriptors = new DataColumnDescriptorCollection(BankAccountKey, UpdateStaffKey, UpdateDateUtc, BankAccountId, Description, BankAccountIdSortable);
				}
				return _columnDescriptors;
			}
		}


		public override bool PersistChanges => true;
		}
	#endregion
}
#pragma warning restore 1591
