using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Entity class for Ledger_Entry_Type.
	/// </summary>
	[CLSCompliant(false)]
	public class LedgerEntryTypeEntity: EntityBase
	{
		#region Class Members
		/// <summary>
		/// No relation name check runs here, so Instance has no side effects beyond returning the
		/// instance.
		/// </summary>
		private static readonly LedgerEntryTypeEntity _instance = new LedgerEntryTypeEntity();
	
		// The column descriptors for this class
		public static readonly DataColumnDescriptor LedgerEntryTypeKey = new DataColumnDescriptor("ledger_entry_type_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.AlwaysRetrieve);
		public static readonly DataColumnDescriptor LedgerEntryTypeId = new DataColumnDescriptor("ledger_entry_type_id", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.AlwaysRetrieve);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.AlwaysRetrieve);
		/// <summary>
		/// Decimal with precision 1 and scale 0 holds a single whole digit, from -9 to 9.
		/// </summary>
		public static readonly DataColumnDescriptor NormalSign = new DataColumnDescriptor("normal_sign", SqlDbType.Decimal, 1, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.AlwaysRetrieve);
		/// <summary>
		/// This is VarChar with a case-sensitive collation, unlike the NVarChar case-insensitive
		/// id, so sorting on it is byte and case exact.
		/// </summary>
		public static readonly DataColumnDescriptor LedgerEntryTypeIdSortable = new DataColumnDescriptor("ledger_entry_type_id_sortable", SqlDbType.VarChar, 250, 0, "Latin1_General_CS_AS", "", DataColumnDescriptorOptions.AlwaysRetrieve);
		#endregion //Class Members
	
		#region Constants
		public const string _TableName = "Ledger_Entry_Type";
		#endregion //Constants
	
		#region Private Fields
		// Column descriptors for this class	
		private static DataColumnDescriptorCollection _columnDescriptors;
		#endregion //Private Fields

		#region Constructor
		// Singleton
		private LedgerEntryTypeEntity()
		{}
		#endregion //Constructor

		#region Public Instances
		/// <summary>
		/// The single instance of <see cref="LedgerEntryTypeEntity"/> defined for the library.
		/// </summary>
		public static LedgerEntryTypeEntity Instance
		{
			get { return _instance; }
		}
		#endregion //Public Instances

		#region Public Properties
		/// <summary>
		/// Gets the name of the SQL Server table the entity manages.
		/// </summary>
		/// <value>The name of the SQL Server table.</value>
		public override string TableName
		{
			get { return LedgerEntryTypeEntity._TableName; }
		}
	
		/// <summary>
		/// Gets the name of the primary key field of the SQL Server table.
		/// </summary>
		/// <value>The name of the primary key field.</value>
		public override string PrimaryKeyName
		{
			get { return LedgerEntryTypeEntity.LedgerEntryTypeKey; }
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
			// Reads come from a view and not from the table. Any column added here must also exist
			// in Ledger_Entry_Type_View.
			get { return "Ledger_Entry_Type_View"; }
		}

		/// <summary>
		/// Gets a value that indicates if an entity has a way to be uniquely identified apart from its primary key name.
		/// </summary>
		/// <returns>
		/// Returns <c>true</c> if a single named column can be used to uniquely identify a row.
		/// </returns>
		public override bool HasIdentifier
		{
			get { return true; }
		}
		/// <summary>
		/// Gets the name of the column uniquely identifying an entity.
		/// </summary>
		/// <value>
		/// A single column defining a unique identifier for entities, or <b>null</b> if there is none.
		/// </value>
		/// <remarks>
		/// This property does not need to be overridden if a relationship between the table and another
		/// entity is defined, or there is a primary key column defined.
		/// </remarks>
		public override string IdentifierName
		{
			// The id column acts as the alternate unique identifier, apart from the integer key.
			get { return LedgerEntryTypeEntity.LedgerEntryTypeId; }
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
				// A new collection is built on each call. The user preference link uses a column
				// whose name differs from this table's key name.
				return new RelatedTableEntryCollection( new RelatedTableEntry[] 
					{
						new RelatedTableEntry(LedgerEntryEntity._TableName,
							"ledger_entry_type_KEY",
							_TableName,
							LedgerEntryTypeEntity.LedgerEntryTypeKey),
						new RelatedTableEntry(UserPreferenceEntity._TableName,
							"receipt_entry__ledger_entry_type_KEY",
							_TableName,
							LedgerEntryTypeEntity.LedgerEntryTypeKey)
												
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
							LedgerEntryTypeEntity.LedgerEntryTypeKey,
							LedgerEntryTypeEntity.LedgerEntryTypeId,
							LedgerEntryTypeEntity.Description,
							LedgerEntryTypeEntity.NormalSign,
							LedgerEntryTypeEntity.LedgerEntryTypeIdSortable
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
			// The type list is read-only through this entity, and its rows are not saved.
			get { return false; }
		}
		/// <summary>
		/// Gets a value that indicates whether the data source is set to auto increment the entity's primary key.
		/// </summary>
		/// <value>Set a <see cref="Nullable{T}.HasValue">non null</see> <b>true</b> if the source auto increments the primary key.</value>
		public override bool? PrimaryKeyAutoNumberOverride
		{
			get { return false; }
		}
		#endregion //Public Properties
	}
}
