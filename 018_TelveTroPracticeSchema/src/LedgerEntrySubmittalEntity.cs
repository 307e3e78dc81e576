using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Entity class for Ledger_Entry_Submittal.
	/// </summary>
	[CLSCompliant(false)]
	public class LedgerEntrySubmittalEntity: EntityBase
	{
		#region Class Members
		/// <summary>
		/// Other classes should go through Instance, not this field, so that the relation name
		/// check runs once.
		/// </summary>
		private static readonly LedgerEntrySubmittalEntity _instance = new LedgerEntrySubmittalEntity();
	
		// The column descriptors for this class
		public static readonly DataColumnDescriptor CreditCardKey = new DataColumnDescriptor("credit_card_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		public static readonly DataColumnDescriptor LedgerEntryKey = new DataColumnDescriptor("ledger_entry_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// An explicit collation is given for text columns only; the numeric columns pass null.
		/// </summary>
		public static readonly DataColumnDescriptor OrderNumber = new DataColumnDescriptor("order_number", SqlDbType.NVarChar, 40, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor SubmittalStatusKey = new DataColumnDescriptor("submittal_status_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		/// <summary>
		/// The default of false means a submittal that sets no value counts as not swiped.
		/// </summary>
		public static readonly DataColumnDescriptor Swipe = new DataColumnDescriptor("swipe", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);
		#endregion //Class Members
	
		#region Constants
		public const string _TableName = "Ledger_Entry_Submittal";
	
		// Class relation names
		public const string RelationToCreditCard = "FK_Ledger_Entry_Submittal__Credit_Card";
		/// <summary>
		/// This must equal the name that DataSetTools.BuildRelationName produces for this table and
		/// ledger_entry_KEY. Instance throws on the first access if it does not.
		/// </summary>
		public const string RelationToLedgerEntry = "FK_Ledger_Entry_Submittal__Ledger_Entry";
		public const string RelationToSubmittalStatus = "FK_Ledger_Entry_Submittal__Submittal_Status";
		#endregion //Constants
	
		#region Private Fields
		// Column descriptors for this class	
		private static DataColumnDescriptorCollection _columnDescriptors;
		#endregion //Private Fields

		#region Constructor
		// Singleton
		private LedgerEntrySubmittalEntity()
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
			// this table to Credit_Card
			TelveTro.Common.DataSetTools.AddRelation(ds, CreditCardEntity._TableName, CreditCardEntity.CreditCardKey, _TableName, CreditCardKey);

			// this table to Ledger_Entry
			TelveTro.Common.DataSetTools.AddRelation(ds, LedgerEntryEntity._TableName, "ledger_entry_KEY", _TableName, LedgerEntryKey);

			// this table to Submittal_Status
			TelveTro.Common.DataSetTools.AddRelation(ds, SubmittalStatusEntity._TableName, SubmittalStatusEntity.SubmittalStatusKey, _TableName, SubmittalStatusKey);
		}
		#endregion //Base Class Overrides

		#region Public Instances
		/// <summary>
		/// The single instance of <see cref="LedgerEntrySubmittalEntity"/> defined for the library.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		/// Thrown if the a constant value does not match the relations defined by the entity.
		/// </exception>
		public static LedgerEntrySubmittalEntity Instance
		{
			get 
			{
				// The flag is set before the checks run. If one throws, later calls to Instance
				// skip the check and return the instance anyway. The flag is also not
				// synchronized, so two threads can both run the check.
				if (_performedSanityCheck == false)
				{
					_performedSanityCheck = true;

					// Credit_Card
					if (string.Compare(RelationToCreditCard, DataSetTools.BuildRelationName(_TableName, CreditCardKey, CreditCardEntity._TableName, CreditCardEntity.CreditCardKey), StringComparison.Ordinal) != 0) 
						throw new InvalidOperationException("RelationToCreditCard");

					// Ledger_Entry
					if (string.Compare(RelationToLedgerEntry, DataSetTools.BuildRelationName(_TableName, LedgerEntryKey, LedgerEntryEntity._TableName, "ledger_entry_KEY"), StringComparison.Ordinal) != 0) 
						throw new InvalidOperationException("RelationToLedgerEntry");

					// Submittal_Status
					if (string.Compare(RelationToSubmittalStatus, DataSetTools.BuildRelationName(_TableName, SubmittalStatusKey, SubmittalStatusEntity._TableName, SubmittalStatusEntity.SubmittalStatusKey), StringComparison.Ordinal) != 0) 
						throw new InvalidOperationException("RelationToSubmittalStatus");
				}
				return _instance;
			}
		}
		#endregion //Public Instances

		#region Public Properties
		/// <summary>
		/// Gets the name of the SQL Server table the entity manages.
		/// </summary>
		/// <value>The name of the SQL Server table.</value>
		public override string TableName
		{
			get { return LedgerEntrySubmittalEntity._TableName; }
		}

		/// <summary>
		/// This is declared among the properties, but as a static field it is zero-initialized to
		/// false before Instance is first read.
		/// </summary>
		private static bool _performedSanityCheck;
	
		/// <summary>
		/// Gets the name of the primary key field of the SQL Server table.
		/// </summary>
		/// <value>The name of the primary key field.</value>
		public override string PrimaryKeyName
		{
			get { return LedgerEntrySubmittalEntity.LedgerEntryKey; }
		}

		/// <summary>
		/// Gets the source of the data managed by this entity.
		/// </summary>
		/// <value>The source of the data presented by the entity.</value>
		/// <remarks>
		/// This is used to specify a different data source for the table than its name in the database.
		/// Typically used when data is queried through a view.  In this case, the property is overridden
		/// and the view name returned instead of the standard <see cref="TableName"/> value.
		/// </remarks>
		public override string ReadSource
		{
			// The read source is the table itself, not a view, so reads and writes go to the same
			// object.
			get { return _TableName; }
		}

		/// <summary>
		/// When implemented by a derived class, gets a collection of <see cref="RelatedTableEntry"/>
		/// objects for related tables.
		/// </summary>
		/// <value>A <see cref="RelatedTableEntryCollection"/> object with all defined relations to subchild tables.</value>
		/// <remarks>
		/// This property should be overridden by classes that are the parent tables in other relationships.
		/// While the relationship information (tables and key name) is used by the framework, it can also 
		/// be used by classes using an entity to allow users to view/modify child records through a single
		/// interface.
		///
		/// For example, using AdventureWorks, the Person entity would define this property, indicating relations to
		/// Orders and Order_Line_Items, allowing a UI class to also modify associated records on the tables.  This is
		/// not possible with entities having relationships defined solely by table constraints in SQL Server.  Both
		/// the description and Key properties can be set through this collection, indicated by using either the 
		/// <see cref="RelatedTableEntry.RelatedTableName">RelatedTableName</see> or <see cref="RelatedTableEntry.KeyColumnName">KeyColumnName</see>.
		/// </remarks>
		public override RelatedTableEntryCollection RelatedTables
		{
			get
			{
				// A new collection is built on each read, unlike the cached ColumnDescriptors.
				// This ties the result rows to their submittal by ledger_entry_KEY.
				return new RelatedTableEntryCollection( new RelatedTableEntry[] 
					{
						new RelatedTableEntry(LedgerEntrySubmittalResultEntity._TableName,
							"ledger_entry_KEY",
							LedgerEntrySubmittalEntity._TableName,
							LedgerEntrySubmittalEntity.LedgerEntryKey)							
					});
			}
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
					_columnDescriptors = new DataColumnDescriptorCollection( new DataColumnDescriptor[] 
						{
							LedgerEntrySubmittalEntity.CreditCardKey,
							LedgerEntrySubmittalEntity.LedgerEntryKey,
							LedgerEntrySubmittalEntity.OrderNumber,
							LedgerEntrySubmittalEntity.SubmittalStatusKey,
							LedgerEntrySubmittalEntity.UpdateStaffKey,
							LedgerEntrySubmittalEntity.UpdateDateUtc,
							LedgerEntrySubmittalEntity.Swipe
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
			get { return true; }
		}
		/// <summary>
		/// Gets a value that indicates whether the data source is set to auto increment the entity's primary key.
		/// </summary>
		/// <value>Set a <see cref="Nullable{T}.HasValue">non null</see> <b>true</b> if the source auto increments the primary key.</value>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			// This returns false, so the framework will not expect the database to generate the
			// key, and callers must supply it on insert.
			get { return false; }
		}
		#endregion //Public Properties
	}
}
