using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Entity class for Ledger_Entry_Open_Item_For_Client.
	/// </summary>
	[CLSCompliant(false)]
	public class LedgerEntryOpenItemForClientEntity: EntityBase
	{
		#region Class Members
		/// <summary>
		/// The single instance is built during static field initialization; the column descriptor
		/// fields it depends on are only read later, through ColumnDescriptors.
		/// </summary>
		private static readonly LedgerEntryOpenItemForClientEntity instance = new LedgerEntryOpenItemForClientEntity();
	
		// The column descriptors for this class
		public static readonly DataColumnDescriptor LedgerEntryKeyColumnDescriptor = new DataColumnDescriptor(LedgerEntryKey, SqlDbType.Int, 10, 0, DBNull.Value, false, true);
		/// <summary>
		/// The descriptor constructor here takes a name, a SQL type, a precision, a scale and a
		/// default value, followed by two flags. DueDate and PostedOpenAmount differ from the other
		/// columns in the first flag, and PostedOpenAmount alone also differs in the second.
		/// </summary>
		public static readonly DataColumnDescriptor ClientKeyColumnDescriptor = new DataColumnDescriptor(ClientKey, SqlDbType.Int, 10, 0, DBNull.Value, false, true);
		public static readonly DataColumnDescriptor EntryDateColumnDescriptor = new DataColumnDescriptor(EntryDate, SqlDbType.SmallDateTime, 16, 0, DBNull.Value, false, true);
		public static readonly DataColumnDescriptor DueDateColumnDescriptor = new DataColumnDescriptor(DueDate, SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor LedgerEntryTypeKeyColumnDescriptor = new DataColumnDescriptor(LedgerEntryTypeKey, SqlDbType.Int, 10, 0, DBNull.Value, false, true);
		public static readonly DataColumnDescriptor LedgerEntryTypeDescriptionColumnDescriptor = new DataColumnDescriptor(LedgerEntryTypeDescription, SqlDbType.NVarChar, 30, 0, "", false, true);
		/// <summary>
		/// The default here is -1 and not DBNull, so a new row gets a number that a real entry
		/// number can be told apart from, without any null checks.
		/// </summary>
		public static readonly DataColumnDescriptor EntryNumberColumnDescriptor = new DataColumnDescriptor(EntryNumber, SqlDbType.Int, 10, 0, -1, false, true);
		/// <summary>
		/// Decimal(17,2) holds two places after the point, so 1234.567 is stored as 1234.57.
		/// </summary>
		public static readonly DataColumnDescriptor AmountColumnDescriptor = new DataColumnDescriptor(Amount, SqlDbType.Decimal, 17, 2, DBNull.Value, false, true);
		public static readonly DataColumnDescriptor PostedOpenAmountColumnDescriptor = new DataColumnDescriptor(PostedOpenAmount, SqlDbType.Decimal, 17, 2, DBNull.Value, true, false);
		#endregion //Class Members

		#region Constants
		/// <summary>
		/// This name must match the table name that other entities pass to DataSetTools.AddRelation
		/// and RelatedTableEntry.
		/// </summary>
		public const string _TableName = "Ledger_Entry_Open_Item_For_Client";
	
		// Class properties
		public const string LedgerEntryKey = "ledger_entry_KEY";
		public const string ClientKey = "client_KEY";
		public const string EntryDate = "entry_date";
		public const string DueDate = "due_date";
		public const string LedgerEntryTypeKey = "ledger_entry_type_KEY";
		/// <summary>
		/// The double underscore is part of the column name as it stands; it must match the source
		/// exactly.
		/// </summary>
		public const string LedgerEntryTypeDescription = "ledger_entry_type__description";
		public const string EntryNumber = "entry_number";
		public const string Amount = "amount";
		public const string PostedOpenAmount = "posted_open_amount";
		#endregion //Constants
	
		#region Private Fields
		// Column descriptors for this class	
		private static DataColumnDescriptorCollection _columnDescriptors;
		#endregion //Private Fields

		#region Constructor
		// Singleton
		private LedgerEntryOpenItemForClientEntity()
		{}
		#endregion //Constructor

		#region Public Instances
		/// <summary>
		/// The single instance of <see cref="LedgerEntryOpenItemForClientEntity"/> defined for the library.
		/// </summary>
		public static LedgerEntryOpenItemForClientEntity Instance
		{
			get { return instance; }
		}
		#endregion //Public Instances

		#region Public Properties
		/// <summary>
		/// Gets the name of the SQL Server table the entity manages.
		/// </summary>
		/// <value>The name of the SQL Server table.</value>
		public override string TableName
		{
			get { return _TableName; }
		}
	
		/// <summary>
		/// Gets the name of the primary key field of the SQL Server table.
		/// </summary>
		/// <value>The name of the primary key field.</value>
		public override string PrimaryKeyName
		{
			// Rows are keyed by ledger entry, so there should be one open item row per entry.
			get { return LedgerEntryOpenItemForClientEntity.LedgerEntryKey; }
		}

		/// <summary>
		/// Gets the column descriptors used to create the <see cref="DataClass"/>.
		/// </summary>
		/// <value>A collection of <see cref="DataColumnDescriptor"/> objects.</value>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// The collection is built lazily, on first use. Two threads reading it for the
				// first time can each build one; the last assignment wins, and both copies hold
				// the same static descriptors.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection( new DataColumnDescriptor[] 
						{
							LedgerEntryKeyColumnDescriptor,
							ClientKeyColumnDescriptor,
							EntryDateColumnDescriptor,
							DueDateColumnDescriptor,
							LedgerEntryTypeKeyColumnDescriptor,
							LedgerEntryTypeDescriptionColumnDescriptor,
							EntryNumberColumnDescriptor,
							AmountColumnDescriptor,
							PostedOpenAmountColumnDescriptor
						});
				}

				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Gets a value that indicates if the data defined by the entity can be persisted.
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if the entity objects can be persisted, otherwise <c>false</c>.
		/// </returns>
		public override bool PersistChanges
		{
			// This is a read-only projection, so edits to its rows are never saved back.
			get { return false; }
		}
		#endregion //Public Properties
	}
}
