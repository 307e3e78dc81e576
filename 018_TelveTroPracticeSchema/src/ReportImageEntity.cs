namespace TelveTro.PracticeSchema
{
  #region Using Directives

  using System;
  using System.Data;

  using TelveTro.Common.DataService;

  using JetBrains.Annotations;

  #endregion

  /// <summary>
  /// Provides an entity-level consumer-oriented wrapper for table <see cref="ReportImageEntity._TableName" />
  /// </summary>
  [CLSCompliant(false)]
  [PublicAPI]
  public class ReportImageEntity : EntityBase
  {
    #region Constants

    /// <summary>
    /// Read and written directly, with no view behind it.
    /// </summary>
    public const string _TableName = "Report_Image";

    #endregion

    /// <summary>
    /// Unlike the entities that carry relations, there is no one-time relation check here, so
    /// Instance just returns this field.
    /// </summary>
    private static readonly ReportImageEntity _instance = new ReportImageEntity();

    #region Column Descriptors

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column report_image_KEY
    /// </summary>
    public static readonly DataColumnDescriptor ReportImageKey = new DataColumnDescriptor("report_image_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Default);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column report_image
    /// </summary>
    public static readonly DataColumnDescriptor ReportImage = new DataColumnDescriptor("report_image", SqlDbType.VarBinary, 2147483647, 0, null, DBNull.Value, DataColumnDescriptorOptions.Default);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column byte_count
    /// </summary>
    public static readonly DataColumnDescriptor ByteCount = new DataColumnDescriptor("byte_count", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Default);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column file_path
    /// </summary>
    public static readonly DataColumnDescriptor FilePath = new DataColumnDescriptor("file_path", SqlDbType.NVarChar, 260, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Default);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column hash_code
    /// </summary>
    public static readonly DataColumnDescriptor HashCode = new DataColumnDescriptor("hash_code", SqlDbType.VarChar, 40, 0, string.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.Default);

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportImageEntity" /> class.
    /// </summary>
    ReportImageEntity()
    {
    }

    #endregion

    /// <summary>
    /// Gets the singleton instance of the <see cref="ReportImageEntity" />.
    /// </summary>
    /// <value>The instance.</value>
    public static ReportImageEntity Instance => ReportImageEntity._instance;

    /// <summary>
    /// Gets a string value indicating the database table name
    /// </summary>
    public override string TableName => ReportImageEntity._TableName;

    /// <summary>
    /// Gets a string value indicating the name of the primary key column
    /// </summary>
    public override string PrimaryKeyName => (string)ReportImageEntity.ReportImageKey;

    /// <summary>
    /// Gets a string value indicating the table or view from which data is loaded
    /// </summary>
    public override string ReadSource => ReportImageEntity._TableName;

    /// <summary>
    /// Gets a <see cref="DataColumnDescriptorCollection" /> containing a list of column descriptors for consumer-level columns
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
      // Cached on first read and reused for every later call.
      get
      {
        if (ReportImageEntity._columnDescriptors == null)
        {
          // The image body, its byte count, path and hash are separate columns; nothing here keeps
          // byte_count or hash_code in step with report_image.
          ReportImageEntity._columnDescriptors = new DataColumnDescriptorCollection(new[]
                                                                                    {
                                                                                      ReportImageEntity.ReportImageKey,
                                                                                      ReportImageEntity.ReportImage,
                                                                                      ReportImageEntity.ByteCount,
                                                                                      ReportImageEntity.FilePath,
                                                                                      ReportImageEntity.HashCode
                                                                                    });
        }
        return ReportImageEntity._columnDescriptors;
      }
    }

    private static DataColumnDescriptorCollection _columnDescriptors;

    /// <summary>
    /// Gets a value indicating whether changes to rows should be submitted to the database
    /// </summary>
    public override bool PersistChanges => true;

    /// <summary>
    /// Gets the explicit primary key autonumber value for the current instance.
    /// Overriding the vaue will allow explicit storage of the assigned primary key value.
    /// </summary>
    public override bool? PrimaryKeyAutoNumberOverride => false;
  }
}
