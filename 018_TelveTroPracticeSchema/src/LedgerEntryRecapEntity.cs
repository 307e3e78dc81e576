using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Entity class for Ledger_Entry_Recap.
	/// </summary>
	[CLSCompliant(false)]
	public class LedgerEntryRecapEntity: EntityBase
	{
		#region Class Members
		/// <summary>
		/// This is created before the descriptor fields below are initialized, but the constructor
		/// touches none of them, so static field order does not matter here.
		/// </summary>
		private static readonly LedgerEntryRecapEntity instance = new LedgerEntryRecapEntity();
	
		// The column descriptors for this class
		public static readonly DataColumnDescriptor LedgerEntryRecapKeyColumnDescriptor = new DataColumnDescriptor(LedgerEntryRecapKey, SqlDbType.Int, 10, 0, DBNull.Value, false, true);
		/// <summary>
		/// Lower and upper dates may both be null; a recap row can therefore cover an open-ended
		/// date range.
		/// </summary>
		public static readonly DataColumnDescriptor LowerDateColumnDescriptor = new DataColumnDescriptor(LowerDate, SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor UpperDateColumnDescriptor = new DataColumnDescriptor(UpperDate, SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor LedgerEntryTypeKeyColumnDescriptor = new DataColumnDescriptor(LedgerEntryTypeKey, SqlDbType.Int, 10, 0, DBNull.Value, false, true);
		/// <summary>
		/// The client key is nullable, unlike in the open item entity, so a recap row need not
		/// belong to one client.
		/// </summary>
		public static readonly DataColumnDescriptor ClientKeyColumnDescriptor = new DataColumnDescriptor(ClientKey, SqlDbType.Int, 10, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor AmountColumnDescriptor = new DataColumnDescriptor(Amount, SqlDbType.Decimal, 17, 2, DBNull.Value, false, true);
		public static readonly DataColumnDescriptor OpenDateColumnDescriptor = new DataColumnDescriptor(OpenDate, SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
		/// <summary>
		/// The posted and live open amounts share the same nullability and second flag. Keep them
		/// in step if one of them changes.
		/// </summary>
		public static readonly DataColumnDescriptor PostedOpenAmountColumnDescriptor = new DataColumnDescriptor(PostedOpenAmount, SqlDbType.Decimal, 17, 2, DBNull.Value, true, false);
		public static readonly DataColumnDescriptor LiveOpenAmountColumnDescriptor = new DataColumnDescriptor(LiveOpenAmount, SqlDbType.Decimal, 17, 2, DBNull.Value, true, false);
		#endregion //Class Members

		#region Constants
		public const string _TableName = "Ledger_Entry_Recap";
	
		// Class properties
		public const string LedgerEntryRecapKey = "ledger_entry_recap_KEY";
		public const string LowerDate = "lower_date";
		public const string UpperDate = "upper_date";
		public const string LedgerEntryTypeKey = "ledger_entry_type_KEY";
		public const string ClientKey = "client_KEY";
		/// <summary>
		/// No descriptor is declared for this name, so it is not among the ColumnDescriptors.
		/// Adding such a column needs both a descriptor and an entry in the array below.
		/// </summary>
		public const string ShouldGroupByClientKey = "should_group_by_client_KEY";
		public const string Amount = "amount";
		public const string OpenDate = "open_date";
		public const string PostedOpenAmount = "posted_open_amount";
		public const string LiveOpenAmount = "live_open_amount";
	
		// Class relation names
		public const string RelationToClient = "FK_Ledger_Entry_Recap__Client";
		public const string RelationToLedgerEntryType = "FK_Ledger_Entry_Recap__Ledger_Entry_Type";
		#endregion //Constants
	
		#region Private Fields
		// Column descriptors for this class	
		private static DataColumnDescriptorCollection _columnDescriptors;
		#endregion //Private Fields

		#region Constructor
		// Singleton
		private LedgerEntryRecapEntity()
		{}
		#endregion //Constructor

		#region Base Class Overrides

		/// <summary>
		/// Adds any defined relations between this entity and another.
		/// </summary>
		/// <param name="ds"><see cref="DataSet"/> object entities are added to.</param>
		/// <remarks>
		/// Implementation of this method is entirely optional.  Only models with multiple tables interrelated
		/// with defined relationships would need to add these.
		/// </remarks>
		public override void AddRelations(DataSet ds)
		{
			// this table to Client
			TelveTro.Common.DataSetTools.AddRelation(ds, ClientEntity._TableName, ClientKey, _TableName, ClientKey);

			// this table to Ledger_Entry_Type
			TelveTro.Common.DataSetTools.AddRelation(ds, LedgerEntryTypeEntity._TableName, LedgerEntryTypeEntity.LedgerEntryTypeKey, _TableName, LedgerEntryTypeKey);
		}
		#endregion //Base Class Overrides

		#region Public Instances
		/// <summary>
		/// The single instance of <see cref="LedgerEntryRecapEntity"/> defined for the library.
		/// </summary>
		public static LedgerEntryRecapEntity Instance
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
			// Because ReadSource is not overridden, reads go to whatever the base class supplies
			// for this table name.
			get { return LedgerEntryRecapEntity._TableName; }
		}
	
		/// <summary>
		/// Gets the name of the primary key field of the SQL Server table.
		/// </summary>
		/// <value>The name of the primary key field.</value>
		public override string PrimaryKeyName
		{
			get { return LedgerEntryRecapEntity.LedgerEntryRecapKey; }
		}

		/// <summary>
		/// Gets the column descriptors used to create the <see cref="DataClass"/>.
		/// </summary>
		/// <value>A collection of <see cref="DataColumnDescriptor"/> objects.</value>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					// The order of the array sets the order of the columns in the built
					// collection.
					_columnDescriptors = new DataColumnDescriptorCollection( new DataColumnDescriptor[] 
						{
							LedgerEntryRecapKeyColumnDescriptor,
							LowerDateColumnDescriptor,
							UpperDateColumnDescriptor,
							LedgerEntryTypeKeyColumnDescriptor,
							ClientKeyColumnDescriptor,
							AmountColumnDescriptor,
							OpenDateColumnDescriptor,
							PostedOpenAmountColumnDescriptor,
							LiveOpenAmountColumnDescriptor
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
			// Recap rows are read-only summaries, so changes to them are never written to the
			// database.
			get { return false; }
		}
		#endregion //Public Properties
	}
}
