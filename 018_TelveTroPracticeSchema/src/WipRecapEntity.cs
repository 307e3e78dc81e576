namespace TelveTro.PracticeSchema
{
  using System;
  using System.Data;
  using System.Diagnostics.CodeAnalysis;
  using TelveTro.Common.DataService;
  using TelveTro.Common.TypedDataSets;

  /// <summary>
  /// <para>
  /// Entity implementation class for entity 'Wip_Recap'. This
  /// class defines all the business entities business concerns like relations 
  /// to other entities, columns and their properties like underlying database column data type,
  /// maximum store size, flags, etc.
  /// </para>
  /// <para>
  /// For instance the<see cref="WipRecapEntity"/>class
  /// knows its database table name and the database table's primary key column name.
  /// It has a description of each column in the table, which is used to
  /// create<see cref="DataSet"/>with the corresponding schema.
  /// </para>
  /// </summary>
  [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
  [SuppressMessage("Microsoft.Naming", "CA1715:IdentifiersShouldHaveCorrectPrefix")]
  [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
  [CLSCompliant(false)]
  public class WipRecapEntity : EntityBase
  {
    /// <summary>
    /// Parameters used for stored procedure. Those names are references in .Filter files and
    /// the select command pattern.
    /// </summary>
    public static class Parameters
    {
      /// <summary>
      /// Parameter name as used in stored procedures.
      /// </summary>
      public static readonly string LowerDate = "lower_date";

      /// <summary>
      /// Parameter name as used in stored procedures.
      /// </summary>
      public static readonly string UpperDate = "upper_date";

      /// <summary>
      /// Parameter name as used in stored procedures.
      /// </summary>
      public static readonly string ClientKey = "client_KEY";

      /// <summary>
      /// Parameter name as used in stored procedures.
      /// </summary>
      public static readonly string IncludeClientFamilyData = "include_client_family_data";
    } // class Parameters

    #region Implementation

    /// <summary>
    /// The static initializer creates the singleton. Unlike Web_Page_Portlet, this entity has no
    /// relation to check, so Instance simply returns it.
    /// </summary>
    private static readonly WipRecapEntity instance = new WipRecapEntity();

    /// <summary>
    /// The name of the database table used to read and persist instances
    /// of this entity. Name provided without schema name suffix. For example "Tablename"
    /// instead of "dbo.Tablename".
    /// </summary>
    public const string _TableName = "Wip_Recap";

    /// <summary>
    /// Gets WipRecapEntity singleton.
    /// </summary>
    /// <value>
    /// WipRecapEntity singleton.
    /// </value>
    public static WipRecapEntity Instance
    {
      get
      {
        // No sanity check is needed here because this entity declares no relations.
        return WipRecapEntity.instance;
      } // Instance
    } // property Instance

    /// <summary>
    /// The constructor is private enforcing singleton pattern.
    /// There is only once instance of this class, or should be, per use case, to avoid
    /// excessive memory consumption and object garbage lifetime.
    /// </summary>
    private WipRecapEntity()
    {
    } // constructor

    #endregion

    #region Column Constants

    /// <summary>
    /// Name constant for the beginning balance calculated column.
    /// </summary>
    public static readonly DataColumnDescriptor BeginningBalanceColumnDescriptor = new DataColumnDescriptor("beginning_balance", SqlDbType.Decimal, 17, 2, 0, false, true);

    /// <summary>
    /// Name constant for the produced calculated column.
    /// </summary>
    public static readonly DataColumnDescriptor ProducedColumnDescriptor = new DataColumnDescriptor("produced", SqlDbType.Decimal, 17, 2, 0, false, true);

    /// <summary>
    /// Name constant for the nonprogress_bill_amount calculated column.
    /// </summary>
    public static readonly DataColumnDescriptor NonProgressBillAmountColumnDescriptor = new DataColumnDescriptor("nonprogress_bill_amount", SqlDbType.Decimal, 17, 2, 0, false, true);

    /// <summary>
    /// Name constant for the adjustment calculated column.
    /// </summary>
    public static readonly DataColumnDescriptor AdjustmentColumnDescriptor = new DataColumnDescriptor("adjustment", SqlDbType.Decimal, 17, 2, 0, false, true);

    /// <summary>
    /// Name constant for the progress_bill_amount calculated column.
    /// </summary>
    public static readonly DataColumnDescriptor ProgressBillAmountColumnDescriptor = new DataColumnDescriptor("progress_bill_amount", SqlDbType.Decimal, 17, 2, 0, false, true);

    /// <summary>
    /// Name constant for the ending_balance column.
    /// </summary>
    public static readonly DataColumnDescriptor EndingBalanceColumnDescriptor = new DataColumnDescriptor("ending_balance", SqlDbType.Decimal, 17, 2, 0, false, true);

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the name of the primary key column of the table being used to read and persist instances
    /// of this entity.
    /// </summary>
    public override string PrimaryKeyName
    {
      // Returns an empty string because recap rows are report output with no key column. Code that
      // relies on a primary key name cannot find or update single rows in this entity.
      get
      {
        return string.Empty;
      }
    } // PrimaryKeyName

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

    private static DataColumnDescriptorCollection _columnDescriptors;

    /// <summary>
    /// Gets column properties for all columns in entity Wip_Recap.
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if (_columnDescriptors == null)
        {
          // Holds only the six calculated balance columns, in report order: beginning balance,
          // produced, non-progress bills, adjustment, progress bills, ending balance. Any other
          // columns in the result set come from the stored query, not from these descriptors.
          _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { BeginningBalanceColumnDescriptor, ProducedColumnDescriptor, NonProgressBillAmountColumnDescriptor, AdjustmentColumnDescriptor, ProgressBillAmountColumnDescriptor, EndingBalanceColumnDescriptor });
        } // if
        return _columnDescriptors;
      } // get
    } // property ColumnDescriptors

    /// <summary>
    /// Return true if changes should be saved, else false. Some immutable business entities do not allow changes to be persisted
    /// in the database, so this flag makes sure changes are never saved to underlying business entities.
    /// </summary>
    public override bool PersistChanges
    {
      get
      {
        // Returns false, so edits made to a fetched recap DataSet are never written back. The data
        // is read-only report output.
        return false;
      }
    } // PersistChanges

    #endregion

    #region Utility Methods
    /// <summary>
    /// Gets work in progress recap data for all clients.
    /// </summary>
    /// <param name="dataService">
    /// Data service instance. Instance cannot be null.
    /// </param>
    /// <param name="lowerDate">
    /// Lower date in range (inclusive).
    /// </param>
    /// <param name="upperDate">
    /// Upper date in range (inclusive).
    /// </param>
    /// <param name="clientKey">
    /// Primary key for client entity.
    /// </param>
    /// <param name="includeClientFamilyData">
    /// True to include client family data; otherwise false.
    /// </param>
    /// <returns>
    /// Dataset with requested data.
    /// </returns>
    public static DataSet Get(IDataService dataService, DateTime lowerDate, DateTime upperDate, int clientKey, bool includeClientFamilyData)
    {
      // The parameter names must match those used by the stored procedure and by the .Filter
      // files. Renaming a value in Parameters without changing the procedure would break this
      // call. The data service receives all four values, including the client key and the family
      // flag.
      return dataService.Get(_TableName, null, NameValuePair.Build(WipRecapEntity.Parameters.LowerDate, lowerDate, WipRecapEntity.Parameters.UpperDate, upperDate, WipRecapEntity.Parameters.ClientKey, clientKey, WipRecapEntity.Parameters.IncludeClientFamilyData, includeClientFamilyData));
    } // Get

    /// <summary>
    /// Gets work in progress recap data for all clients using a filter definition.
    /// </summary>
    /// <param name="dataService">
    /// Data service instance. Instance cannot be null.
    /// </param>
    /// <param name="lowerDate">
    /// Lower date in range (inclusive).
    /// </param>
    /// <param name="upperDate">
    /// Upper date in range (inclusive).
    /// </param>
    /// <param name="filterConfiguration">
    /// Filter configuration used to provide filter specific reference and filter value.
    /// </param>
    /// <param name="filterId">
    /// Primary key of filter row contained in supplied filter configuration.
    /// </param>
    /// <returns>
    /// Dataset with reqested data.
    /// </returns>
    public static DataSet Get(IDataService dataService, DateTime lowerDate, DateTime upperDate, FilterConfigurationDataSet filterConfiguration, int filterId)
    {
      // Client selection comes from the filter row identified by filterId, so only the date range
      // is passed as named parameters here. The filter row must exist in the supplied
      // filterConfiguration.
      return dataService.Get(_TableName, null, filterConfiguration, filterId, NameValuePair.Build(WipRecapEntity.Parameters.LowerDate, lowerDate, WipRecapEntity.Parameters.UpperDate, upperDate));
    } // Get

    /// <summary>
    /// Gets work in progress recap data for all clients.
    /// </summary>
    /// <param name="dataService">
    /// Data service instance. Instance cannot be null.
    /// </param>
    /// <param name="lowerDate">
    /// Lower date in range (inclusive).
    /// </param>
    /// <param name="upperDate">
    /// Upper date in range (inclusive).
    /// </param>
    /// <returns>
    /// Dataset with reqested data.
    /// </returns>
    public static DataSet Get(IDataService dataService, DateTime lowerDate, DateTime upperDate)
    {
      // Only the two dates are passed. The client key and family-data parameters are left out
      // entirely, so the stored procedure's own handling of those absent parameters decides which
      // clients are included.
      return dataService.Get(_TableName, null, NameValuePair.Build(WipRecapEntity.Parameters.LowerDate, lowerDate, WipRecapEntity.Parameters.UpperDate, upperDate));
    } // Get

    #endregion
  } // class WipRecapEntity
} // TelveTro.PracticeSchema
