namespace TelveTro.PracticeSchema
{
  #region Using Directives

  using System;
  using System.Data;

  using TelveTro.Common.DataService;

  using JetBrains.Annotations;

  #endregion

  /// <summary>
  /// Provides an entity-level consumer-oriented wrapper for table <see cref="ReportTypeEntity._TableName" />
  /// </summary>
  [CLSCompliant(false)]
  [PublicAPI]
  public class ReportTypeEntity : EntityBase
  {
    #region Constants

    /// <summary>
    /// Lookup table of report types, read only: both columns are marked ReadOnly and changes are
    /// never saved.
    /// </summary>
    public const string _TableName = "Report_Type";

    #endregion

    /// <summary>
    /// No relations are added here; Report_Definition and Report_Profile point to this table as
    /// children.
    /// </summary>
    private static readonly ReportTypeEntity _instance = new ReportTypeEntity();

    #region Column Descriptors

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column report_type_KEY
    /// </summary>
    public static readonly DataColumnDescriptor ReportTypeKey = new DataColumnDescriptor("report_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column description
    /// </summary>
    public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "",
                                                                                        DataColumnDescriptorOptions.ReadOnly);

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportTypeEntity" /> class.
    /// </summary>
    ReportTypeEntity()
    {
    }

    #endregion

    /// <summary>
    /// Gets the singleton instance of the <see cref="ReportTypeEntity" />.
    /// </summary>
    /// <value>The instance.</value>
    public static ReportTypeEntity Instance => ReportTypeEntity._instance;

    /// <summary>
    /// Gets a string value indicating the database table name
    /// </summary>
    public override string TableName => ReportTypeEntity._TableName;

    /// <summary>
    /// Gets a string value indicating the name of the primary key column
    /// </summary>
    public override string PrimaryKeyName => (string)ReportTypeEntity.ReportTypeKey;

    /// <summary>
    /// Gets a string value indicating the table or view from which data is loaded
    /// </summary>
    public override string ReadSource => ReportTypeEntity._TableName;

    /// <summary>
    /// Gets a value indicating whether the entity provides a human-friendly entity identifier
    /// </summary>
    public override bool HasIdentifier => true;

    /// <summary>
    /// Gets the name of the human-friendly entity-identifying column
    /// </summary>
    public override string IdentifierName => (string)ReportTypeEntity.Description;

    /// <summary>
    /// Gets a <see cref="RelatedTableEntryCollection" /> containing information about related tables for use in running delete checks
    /// </summary>
    public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
                                                                                                 {
                                                                                                   new RelatedTableEntry("Report_Definition", "report_type_KEY",
                                                                                                                         ReportTypeEntity._TableName, (string)ReportTypeEntity.ReportTypeKey),
                                                                                                   new RelatedTableEntry("Report_Profile", "report_type_KEY",
                                                                                                                         ReportTypeEntity._TableName, (string)ReportTypeEntity.ReportTypeKey)
                                                                                                 });

    /// <summary>
    /// Gets a <see cref="DataColumnDescriptorCollection" /> containing a list of column descriptors for consumer-level columns
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        // Built on first use and reused afterwards.
        if (ReportTypeEntity._columnDescriptors == null)
        {
          // Only the key and the description; the description also serves as the readable
          // identifier.
          ReportTypeEntity._columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[]
                                                                                   {
                                                                                     ReportTypeEntity.ReportTypeKey,
                                                                                     ReportTypeEntity.Description
                                                                                   });
        }
        return ReportTypeEntity._columnDescriptors;
      }
    }

    private static DataColumnDescriptorCollection _columnDescriptors;

    /// <summary>
    /// Gets a value indicating whether changes to rows should be submitted to the database
    /// </summary>
    public override bool PersistChanges => false;

    /// <summary>
    /// Gets the explicit primary key autonumber value for the current instance.
    /// Overriding the vaue will allow explicit storage of the assigned primary key value.
    /// </summary>
    public override bool? PrimaryKeyAutoNumberOverride => false;
  }
}
