using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// Entity class for Lost_Reason.
	/// </summary>
	[CLSCompliant(false)]
	public class LostReasonEntity: EntityBase
	{
		#region Class Members
		private static readonly LostReasonEntity _instance = new LostReasonEntity();
	
		// The column descriptors for this class
		public static readonly DataColumnDescriptor LostReasonKey = new DataColumnDescriptor("lost_reason_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);
		/// <summary>
		/// The update staff, update date and row version columns are set by the server and allow
		/// DBNull; the key is lost_reason_KEY, named by PrimaryKeyName.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, "Latin1_General_CI_AS", "", DataColumnDescriptorOptions.None);
		/// <summary>
		/// Timestamp is a rowversion that the server sets; its precision and scale of 0 do not
		/// apply to it.
		/// </summary>
		public static readonly DataColumnDescriptor RowVersion = new DataColumnDescriptor("row_version", SqlDbType.Timestamp, 0, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
		#endregion //Class Members
	
		#region Constants
		public const string _TableName = "Lost_Reason";
		#endregion //Constants
	
		#region Private Fields
		// Column descriptors for this class	
		private static DataColumnDescriptorCollection _columnDescriptors;
		#endregion //Private Fields

		#region Constructor
		// Singleton
		private LostReasonEntity()
		{}
		#endregion //Constructor

		#region Public Instances
		/// <summary>
		/// The single instance of <see cref="LostReasonEntity"/> defined for the library.
		/// </summary>
		public static LostReasonEntity Instance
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
			get { return LostReasonEntity._TableName; }
		}
	
		/// <summary>
		/// Gets the name of the primary key field of the SQL Server table.
		/// </summary>
		/// <value>The name of the primary key field.</value>
		public override string PrimaryKeyName
		{
			get { return LostReasonEntity.LostReasonKey; }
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
			get { return _TableName; }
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
			// Rows can be identified by their description text, so descriptions are expected to be
			// unique. The column's collation is case-insensitive.
			get { return LostReasonEntity.Description; }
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
				// Clients point at a lost reason through lost_reason_KEY, and the collection is
				// rebuilt on each read.
				return new RelatedTableEntryCollection( new RelatedTableEntry[] 
					{
						new RelatedTableEntry(ClientEntity._TableName,
							"lost_reason_KEY",
							LostReasonEntity._TableName,
							LostReasonEntity.LostReasonKey)
												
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
							LostReasonEntity.LostReasonKey,
							LostReasonEntity.UpdateStaffKey,
							LostReasonEntity.UpdateDateUtc,
							LostReasonEntity.Description,
							LostReasonEntity.RowVersion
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
			// Lost reasons are editable, unlike ledger entry types, and changes to them are saved.
			get { return true; }
		}
		#endregion //Public Properties
	}
}
