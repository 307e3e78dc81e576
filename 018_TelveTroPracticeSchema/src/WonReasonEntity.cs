namespace TelveTro.PracticeSchema
{
  using System;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using TelveTro.Common.DataService;
  using TelveTro.Common.TypedDataSets;

  /// <summary>
  /// <para>
  /// Entity implementation class for entity 'Won_Reason'. This
  /// class defines all the business entities business concerns like relations 
  /// to other entities, columns and their properties like underlying database column data type,
  /// maximum store size, flags, etc.
  /// </para>
  /// <para>
  /// For instance the<see cref="WonReasonEntity"/>class
  /// knows its database table name and the database table's primary key column name.
  /// It has a description of each column in the table, which is used to
  /// create<see cref="DataSet"/>with the corresponding schema.
  /// </para>
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
  [SuppressMessage("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix")]
  [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
  [CLSCompliant(false)]
  public class WonReasonEntity : EntityBase
  {
    #region Implementation

    /// <summary>
    /// The static initializer creates the singleton. Instance returns it without any check because
    /// this entity declares no DataSet relations.
    /// </summary>
    private static readonly WonReasonEntity _instance = new WonReasonEntity();

    /// <summary>
    /// The name of the database table used to read and persist instances
    /// of this entity. Name provided without schema name suffix. For example "Tablename"
    /// instead of "dbo.Tablename".
    /// </summary>
    public const string _TableName = "Won_Reason";

    /// <summary>
    /// Gets WonReasonEntity singleton.
    /// </summary>
    /// <value>
    /// WonReasonEntity singleton.
    /// </value>
    public static WonReasonEntity Instance
    {
      get
      {
        return _instance;
      } // Instance
    } // property Instance

    /// <summary>
    /// The constructor is private enforcing singleton pattern.
    /// There is only once instance of this class, or should be, per use case, to avoid
    /// excessive memory consumption and object garbage lifetime.
    /// </summary>
    private WonReasonEntity()
    {
    } // constructor

    #endregion

    #region Column Constants

    /// <summary>
    /// Gets the name of the won_reason_KEY database table column for entity Won_Reason.
    /// </summary>
    public static readonly DataColumnDescriptor WonReasonKey = new DataColumnDescriptor("won_reason_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);

    /// <summary>
    /// Gets the name of the update__staff_KEY database table column for entity Won_Reason.
    /// </summary>
    public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

    /// <summary>
    /// Gets the name of the update_date_utc database table column for entity Won_Reason.
    /// </summary>
    public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

    /// <summary>
    /// Gets the name of the description database table column for entity Won_Reason.
    /// </summary>
    public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), string.Empty, DataColumnDescriptorOptions.None);

    /// <summary>
    /// Gets the name of the row_version database table column for entity Won_Reason.
    /// </summary>
    public static readonly DataColumnDescriptor RowVersion = new DataColumnDescriptor("row_version", SqlDbType.Timestamp, 0, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the name of the database table used to read and persist instances
    /// of this entity.
    /// </summary>
    public override string TableName
    {
      get
      {
        return _TableName;
      }
    } // property TableName

    /// <summary>
    /// Gets the name of the primary key column of the table being used to read and persist instances
    /// of this entity.
    /// </summary>
    public override string PrimaryKeyName
    {
      get
      {
        // Returns the column name of the descriptor, which relies on DataColumnDescriptor
        // converting to string, since the property returns a string.
        return WonReasonKey;
      }
    } // PrimaryKeyName

    /// <summary>
    /// Gets datasource to select columns from.
    /// </summary>
    public override string ReadSource
    {
      get
      {
        return _TableName;
      }
    } // property ReadSource

    /// <summary>
    /// Returns an indication if this entity has a business identifier field, e.g. a name or identification
    /// number that uniquely identifies one instance of the business entity.
    /// </summary>
    public override bool HasIdentifier
    {
      get
      {
        return true;
      }
    } // HasIdentifier

    /// <summary>
    /// Gets a column business identifier, if this entity has an identifier. 
    /// </summary>
    /// <returns>
    /// Identifier or null if entity does not have an identifier.
    /// </returns>
    public override string IdentifierName
    {
      get
      {
        // The description column is the business identifier. Because its collation is
        // case-insensitive, two descriptions that differ only in letter case compare as equal in
        // the database.
        return Description;
      }
    } // IdentifierName

    /// <summary>
    /// Gets collection of related tables.
    /// </summary>
    public override RelatedTableEntryCollection RelatedTables
    {
      get
      {
        // Client rows point at this table through their won_reason_KEY column. The link is
        // declared here as a related-table entry rather than a DataSet relation, so AddRelations
        // is not overridden. A new collection is created on every read.
        return new RelatedTableEntryCollection(new RelatedTableEntry[] { new RelatedTableEntry("Client", "won_reason_KEY", _TableName, WonReasonKey) });
      } // get
    } // property RelatedTables

    /// <summary>
    /// Built on first read and then shared. A race between threads can only produce equal
    /// collections of the same five descriptors.
    /// </summary>
    private static DataColumnDescriptorCollection _columnDescriptors;

    /// <summary>
    /// Gets column properties for all columns in entity Won_Reason.
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if (_columnDescriptors == null)
        {
          // row_version is a read-only timestamp that the database changes on every write. It is
          // kept in the schema so a fetched row carries the version it was read at.
          _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { WonReasonKey, UpdateStaffKey, UpdateDateUtc, Description, RowVersion });
        } // if
        return _columnDescriptors;
      }
    } // property ColumnDescriptors

    /// <summary>
    /// Return true if changes should be saved, else false. Some immutable business entities do not allow changes to be persisted
    /// in the database, so this flag makes sure changes are never saved to underlying business entities.
    /// </summary>
    public override bool PersistChanges
    {
      get
      {
        // Returns true, so reason rows can be added, edited and saved, unlike the read-only recap.
        return true;
      }
    } // PersistChanges
    #endregion

  } // class WonReasonEntity
} // TelveTro.PracticeSchema
