/*
 * Describes the ReportRequest table to the data service through one shared ReportRequestEntity
 * reached by Instance. String constants name the columns, static descriptors are built from those
 * names, and ColumnDescriptors gathers the descriptors into one cached collection. When a
 * DataTable gets this schema, FillSchema lets the base class build it and then restarts the key
 * column's auto-increment at 1. The report_date descriptor receives DateTime.Today once, when the
 * static fields initialize, not each time a row is made. PersistChanges returns false, so row
 * changes are not to be submitted to the database.
 */
namespace TelveTro.PracticeSchema
{
  #region Using Directives

  using System;
  using System.Data;

  using TelveTro.Common;
  using TelveTro.Common.DataService;

  using JetBrains.Annotations;

  #endregion

  /// <summary>Provides consumer-level wrapper of the ReportRequestEntity table.</summary>
  [PublicAPI]
  [CLSCompliant(false)]
  public class ReportRequestEntity : EntityBase
  {
    #region Constants

    #region ReportRequestEntity Table

    // table name
    public const string _TableName = "ReportRequest";

    // columns
    public const string ReportRequestKey = "report_request_KEY";
    /// <summary>
    /// These name strings feed the descriptors below and PrimaryKeyName, so renaming a column here
    /// renames it everywhere in this class.
    /// </summary>
    public const string ReportDefinitionKey = "report_definition_KEY";
    public const string ReportDate = "report_date";
    public const string ReportTitle = "report_title";
    public const string SourceData = "source_data";
    public const string UserOptions = "user_options";
    public const string ContactKey = "contact_KEY";
    public const string ClientKey = "client_KEY";
    public const string InvoiceKey = "invoice_KEY";
    public const string InvoiceComposedData = "invoice_composed_data";

    #endregion

    #endregion

    /// <summary>Provides static instance of ReportRequestEntity class.</summary>
    public static ReportRequestEntity Instance => instance;

    #region Column Descriptors

    // explicit keys
    public static readonly DataColumnDescriptor ReportRequestKeyColumnDescriptor = new DataColumnDescriptor( ReportRequestKey, SqlDbType.Int, 10, 0, null, DataColumnDescriptorOptions.Default );
    public static readonly DataColumnDescriptor ReportDefinitionKeyColumnDescriptor = new DataColumnDescriptor( ReportDefinitionKey, SqlDbType.Int, 10, 0, null, DataColumnDescriptorOptions.Default );

    // immutable data columns
    public static readonly DataColumnDescriptor ReportDateColumnDescriptor = new DataColumnDescriptor( ReportDate, SqlDbType.DateTime, 10, 0, DateTime.Today, DataColumnDescriptorOptions.Default );
    /// <summary>
    /// A length of -1 on these NVarChar columns is the size SqlClient uses for max-length text.
    /// </summary>
    public static readonly DataColumnDescriptor ReportTitleColumnDescriptor = new DataColumnDescriptor( ReportTitle, SqlDbType.NVarChar, -1, 0, "", DataColumnDescriptorOptions.Default );
    public static readonly DataColumnDescriptor SourceDataColumnDescriptor = new DataColumnDescriptor( SourceData, SqlDbType.NVarChar, -1, 0, "", DataColumnDescriptorOptions.Default );
    public static readonly DataColumnDescriptor UserOptionsColumnDescriptor = new DataColumnDescriptor( UserOptions, SqlDbType.NVarChar, -1, 0, "", DataColumnDescriptorOptions.Default );

    // mutable data columns
    public static readonly DataColumnDescriptor ContactKeyColumnDescriptor = new DataColumnDescriptor( ContactKey, SqlDbType.Int, 10, 0, null, DataColumnDescriptorOptions.MayBeNull );
    /// <summary>
    /// Only these four descriptors use MayBeNull; the keys, date and title, source and option text
    /// above use Default.
    /// </summary>
    public static readonly DataColumnDescriptor ClientKeyColumnDescriptor = new DataColumnDescriptor( ClientKey, SqlDbType.Int, 10, 0, null, DataColumnDescriptorOptions.MayBeNull );
    public static readonly DataColumnDescriptor InvoiceKeyColumnDescriptor = new DataColumnDescriptor( InvoiceKey, SqlDbType.Int, 10, 0, null, DataColumnDescriptorOptions.MayBeNull );
    /// <summary>
    /// Unlike the other text columns, which pass an empty string, this one passes null.
    /// </summary>
    public static readonly DataColumnDescriptor InvoiceComposedDataColumnDescriptor = new DataColumnDescriptor( InvoiceComposedData, SqlDbType.NVarChar, -1, 0, null, DataColumnDescriptorOptions.MayBeNull );

    #endregion

    /// <summary>
    /// Being private, the constructor leaves the static field as the one instance, handed out
    /// through Instance.
    /// </summary>
    private ReportRequestEntity()
    {
    }

    /// <summary>Overriden instance of FillSchema.</summary>
    public override void FillSchema( DataTable dt, bool forceDBNullToTrue )
    {
      // The base call has to run first so the key column exists in dt.Columns before it is looked
      // up by name below; with seed 1 and step 1, new rows get keys 1, 2, 3 in turn.
      base.FillSchema( dt, forceDBNullToTrue );

      // reseed primary key at 1
      DataSetTools.SetAndReseedAutoIncrement( dt.Columns[(string)ReportRequestKeyColumnDescriptor], 1, 1 );
    }

    /// <summary>Overridden instance of TableName.</summary>
    public override string TableName => _TableName;

    /// <summary>Overridden instance of PrimaryKeyName.</summary>
    public override string PrimaryKeyName => ReportRequestKey;

    /// <summary>Overridden instance of ColumnDescriptors.</summary>
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        // The collection is built on the first read and, being static, reused by every later read
        // of any caller.
        if ( _columnDescriptors == null )
          _columnDescriptors = new DataColumnDescriptorCollection( new[]
                                                                   {
                                                                     ReportRequestKeyColumnDescriptor,
                                                                     ReportDefinitionKeyColumnDescriptor,
                                                                     ReportDateColumnDescriptor,
                                                                     ReportTitleColumnDescriptor,
                                                                     SourceDataColumnDescriptor,
                                                                     UserOptionsColumnDescriptor,
                                                                     ContactKeyColumnDescriptor,
                                                                     ClientKeyColumnDescriptor,
                                                                     InvoiceKeyColumnDescriptor,
                                                                     InvoiceComposedDataColumnDescriptor
                                                                   } );
        return _columnDescriptors;
      }
    }

    private static DataColumnDescriptorCollection _columnDescriptors;
    /// <summary>
    /// Static initializers run in textual order, so every descriptor field above is already set
    /// when this instance is constructed.
    /// </summary>
    private static readonly ReportRequestEntity instance = new ReportRequestEntity();

    /// <summary>
    /// Returning false marks changes to rows of this table as not to be submitted to the database.
    /// </summary>
    public override bool PersistChanges => false;
  }
}
