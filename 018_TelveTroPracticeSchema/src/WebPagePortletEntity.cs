namespace TelveTro.PracticeSchema
{
  using System;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using TelveTro.Common;
  using TelveTro.Common.DataService;
  using TelveTro.Common.TypedDataSets;

  /// <summary>
  /// <para>
  /// Entity implementation class for entity 'Web_Page_Portlet'. This
  /// class defines all the business entities business concerns like relations 
  /// to other entities, columns and their properties like underlying database column data type,
  /// maximum store size, flags, etc.
  /// </para>
  /// <para>
  /// For instance the<see cref="WebPagePortletEntity"/>class
  /// knows its database table name and the database table's primary key column name.
  /// It has a description of each column in the table, which is used to
  /// create<see cref="DataSet"/>with the corresponding schema.
  /// </para>
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
  [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
  [CLSCompliant(false)]
  public class WebPagePortletEntity : EntityBase
  {
    /// <summary>
    /// Set once the relation name has been compared against the name built from the table and key
    /// names, so the check runs at most once per process rather than on every access to Instance.
    /// The flag is a plain static with no locking, so two threads reaching Instance together may
    /// both run the check; the check only reads constants, so repeating it does no harm.
    /// </summary>
    private static bool _performedSanityCheck;

    #region Implementation

    private static readonly WebPagePortletEntity _instance = new WebPagePortletEntity();

    /// <summary>
    /// The name of the database table used to read and persist instances
    /// of this entity. Name provided without schema name suffix. For example "Tablename"
    /// instead of "dbo.Tablename".
    /// </summary>
    public const string _TableName = "Web_Page_Portlet";

    /// <summary>
    /// Gets WebPagePortletEntity singleton.
    /// </summary>
    /// <value>
    /// WebPagePortletEntity singleton.
    /// </value>
    public static WebPagePortletEntity Instance
    {
      // Returns the same instance on every call. The first call also confirms that the hard-coded
      // relation name still matches the name the relation builder would produce.
      get
      {
        if (!_performedSanityCheck)
        {
          // The flag is set before the comparison, so if the comparison throws, later calls skip
          // the check and return the instance without raising the error again.
          _performedSanityCheck = true;
          // RelationToCustomPortlet is a literal constant, while AddRelations builds its relation
          // through DataSetTools from the table and key names. If a table or key column is renamed
          // and the constant is not updated, code that looks up the relation by the constant would
          // not find it. This comparison catches that mismatch on first use. Ordinal comparison
          // makes even a difference in letter case count as a mismatch.
          if (string.Compare(RelationToCustomPortlet, DataSetTools.BuildRelationName(_TableName, CustomPortletKey, CustomPortletEntity._TableName, CustomPortletEntity.CustomPortletKey), StringComparison.Ordinal) != 0)
          { 
            // The message names the constant that no longer matches, so the failure points
            // straight at the value to update.
            throw new InvalidOperationException("RelationToCustomPortlet");
          } // if
        } // if
        return _instance;
      } // Instance
    } // property Instance

    /// <summary>
    /// The constructor is private enforcing singleton pattern.
    /// There is only once instance of this class, or should be, per use case, to avoid
    /// excessive memory consumption and object garbage lifetime.
    /// </summary>
    private WebPagePortletEntity()
    {
    } // constructor

    #endregion

    #region WebPagePortletEntity Relation Constant

    /// <summary>
    /// The name of relation where the<see cref="CustomPortletEntity"/>instance is the parent entity and this entity is the child entity.
    /// The relation is also used to create
    /// <see cref="DataTable.ChildRelations"/> and <see cref="DataTable.ParentRelations"/> properties of the
    /// DataTables the entities build.
    /// </summary>
    public const string RelationToCustomPortlet = "FK_Web_Page_Portlet__Custom_Portlet";

    #endregion

    /// <summary>
    /// The role of this method is to add all the relations declared by the
    /// EntitySet instances to the given typed DataSet.
    /// </summary>
    /// <param name="ds">
    /// Typed DataSet to add the relations to.
    /// </param>
    public override void AddRelations(DataSet ds)
    {
      // Custom_Portlet is the parent and Web_Page_Portlet the child, linked on custom_portlet_KEY.
      // The argument order has to match the parent-then-child order used to build the name checked
      // in Instance, or that check fails.
      DataSetTools.AddRelation(ds, CustomPortletEntity._TableName, CustomPortletEntity.CustomPortletKey, _TableName, WebPagePortletEntity.CustomPortletKey);
    } // AddRelations

    #region Column Constants

    /// <summary>
    /// Gets the name of the web_page_portlet_KEY database table column for entity Web_Page_Portlet.
    /// </summary>
    public static readonly DataColumnDescriptor WebPagePortletKey = new DataColumnDescriptor("web_page_portlet_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);

    /// <summary>
    /// Gets the name of the custom_portlet_KEY database table column for entity Web_Page_Portlet.
    /// </summary>
    public static readonly DataColumnDescriptor CustomPortletKey = new DataColumnDescriptor("custom_portlet_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);

    /// <summary>
    /// Gets the name of the update__staff_KEY database table column for entity Web_Page_Portlet.
    /// </summary>
    public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

    /// <summary>
    /// Gets the name of the update_date_utc database table column for entity Web_Page_Portlet.
    /// </summary>
    public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

    /// <summary>
    /// Gets the name of the url database table column for entity Web_Page_Portlet.
    /// </summary>
    public static readonly DataColumnDescriptor Url = new DataColumnDescriptor("url", SqlDbType.NVarChar, 2048, 0, string.Intern("Latin1_General_CS_AS"), string.Empty, DataColumnDescriptorOptions.None);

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
        return WebPagePortletKey;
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
    /// Built on first read and then shared by every caller. Without locking, two threads may each
    /// build a collection, but each one holds the same five descriptors, so either result can be
    /// kept.
    /// </summary>
    private static DataColumnDescriptorCollection _columnDescriptors;

    /// <summary>
    /// Gets column properties for all columns in entity Web_Page_Portlet.
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if (_columnDescriptors == null)
        {
          // The array order defines the column order of any DataSet schema built from this entity.
          _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { WebPagePortletKey, CustomPortletKey, UpdateStaffKey, UpdateDateUtc, Url });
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
        return true;
      }
    } // PersistChanges

    /// <summary>
    /// Overrides <see cref="EntityBase"/>; gets a value which indicates if the primary key for
    /// this entity should override the database and be created by ADO.NET, e.g. if true the
    /// database will not automatically create a new primary key.
    /// </summary>
    /// <value>
    /// A value which indicates if the primary key for
    /// this entity should override the database and be created by ADO.NET, e.g. if true the
    /// database will not automatically create a new primary key.
    /// </value>
    public override bool? PrimaryKeyAutoNumberOverride
    {
      get
      {
        // Returns false rather than null, so new primary keys are explicitly not generated by
        // ADO.NET.
        return false;
      }
    } // PrimaryKeyAutoNumberOverride

    #endregion
  } // class WebPagePortletEntity
} // TelveTro.PracticeSchema
