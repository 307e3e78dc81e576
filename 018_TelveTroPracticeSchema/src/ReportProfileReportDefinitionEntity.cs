namespace TelveTro.PracticeSchema
{
  #region Using Directives

  using System;
  using System.Data;

  using TelveTro.Common;
  using TelveTro.Common.DataService;

  using JetBrains.Annotations;

  #endregion

  /// <summary>
  /// Provides an entity-level consumer-oriented wrapper for table <see cref="ReportProfileReportDefinitionEntity._TableName" />
  /// </summary>
  [CLSCompliant(false)]
  [PublicAPI]
  public class ReportProfileReportDefinitionEntity : EntityBase
  {
    #region Constants

    /// <summary>
    /// Link table between profiles and report definitions; ordinal_position holds each definition's
    /// place in the profile's list.
    /// </summary>
    public const string _TableName = "Report_Profile_Report_Definition";

    /// <summary>
    /// Parent relation name for relationship to ReportDefinitionEntity
    /// </summary>
    public const string RelationToReportDefinition = "FK_Report_Profile_Report_Definition__Report_Definition";

    /// <summary>
    /// Parent relation name for relationship to ReportProfileEntity
    /// </summary>
    public const string RelationToReportProfile = "FK_Report_Profile_Report_Definition__Report_Profile";

    #endregion

    /// <summary>
    /// Gets the singleton instance of the <see cref="ReportProfileReportDefinitionEntity" />.
    /// </summary>
    /// <value>The instance.</value>
    /// <exception cref="InvalidOperationException">
    /// RelationToReportDefinition
    /// or
    /// RelationToReportProfile
    /// </exception>
    public static ReportProfileReportDefinitionEntity Instance
    {
      get
      {
        // Both relation names are compared once, on the first read of Instance.
        if (!_performedSanityCheck)
        {
          // Set before comparing, so a thrown mismatch is not repeated on later reads.
          _performedSanityCheck = true;
          // The Report_Definition side is given by literal names here and in AddRelations; unlike
          // the security-group table, this link uses report_definition_KEY, not the guid.
          if (string.Compare(ReportProfileReportDefinitionEntity.RelationToReportDefinition,
                             DataSetTools.BuildRelationName(_TableName, (string)ReportProfileReportDefinitionEntity.ReportDefinitionKey, "Report_Definition",
                                                            "report_definition_KEY"), StringComparison.Ordinal) != 0)
            throw new InvalidOperationException("RelationToReportDefinition");
          // Depends on ReportProfileEntity's table and key names, so renaming those changes the
          // derived name and throws here.
          if (string.Compare(ReportProfileReportDefinitionEntity.RelationToReportProfile,
                             DataSetTools.BuildRelationName(_TableName, (string)ReportProfileReportDefinitionEntity.ReportProfileKey, ReportProfileEntity._TableName,
                                                            (string)ReportProfileEntity.ReportProfileKey), StringComparison.Ordinal) != 0)
            throw new InvalidOperationException("RelationToReportProfile");
        }
        // The instance already exists from the static initializer.
        return _instance;
      }
    }

    private static readonly ReportProfileReportDefinitionEntity _instance = new ReportProfileReportDefinitionEntity();

    private static bool _performedSanityCheck;

    #region Column Descriptors

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column report_profile_report_definition_KEY
    /// </summary>
    public static readonly DataColumnDescriptor ReportProfileReportDefinitionKey = new DataColumnDescriptor("report_profile_report_definition_KEY", SqlDbType.Int, 10, 0, null,
                                                                                                            DBNull.Value, DataColumnDescriptorOptions.Default);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column update__staff_KEY
    /// </summary>
    public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.MayBeNull);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column update_date_utc
    /// </summary>
    public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.MayBeNull);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column report_profile_KEY
    /// </summary>
    public static readonly DataColumnDescriptor ReportProfileKey = new DataColumnDescriptor("report_profile_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Default);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column report_definition_KEY
    /// </summary>
    public static readonly DataColumnDescriptor ReportDefinitionKey = new DataColumnDescriptor("report_definition_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Default);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column ordinal_position
    /// </summary>
    public static readonly DataColumnDescriptor OrdinalPosition = new DataColumnDescriptor("ordinal_position", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Default);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column report_options
    /// </summary>
    public static readonly DataColumnDescriptor ReportOptions = new DataColumnDescriptor("report_options", SqlDbType.NVarChar, 1073741823, 0, string.Intern("Latin1_General_CI_AS"), "",
                                                                                         DataColumnDescriptorOptions.Default);

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportProfileReportDefinitionEntity" /> class.
    /// </summary>
    ReportProfileReportDefinitionEntity()
    {
    }

    #endregion

    /// <summary>
    /// Adds data relations between all previously loaded tables
    /// </summary>
    public override void AddRelations(DataSet ds)
    {
      // Report_Definition must be loaded as a parent table before this relation can be added.
      DataSetTools.AddRelation(ds, "Report_Definition", "report_definition_KEY", ReportProfileReportDefinitionEntity._TableName,
                               (string)ReportProfileReportDefinitionEntity.ReportDefinitionKey);
      // Ties each list entry to its profile; ReportProfileEntity lists this table in its delete
      // checks through the same key.
      DataSetTools.AddRelation(ds, ReportProfileEntity._TableName, (string)ReportProfileEntity.ReportProfileKey, ReportProfileReportDefinitionEntity._TableName,
                               (string)ReportProfileReportDefinitionEntity.ReportProfileKey);
    }

    /// <summary>
    /// Gets a string value indicating the database table name
    /// </summary>
    public override string TableName => ReportProfileReportDefinitionEntity._TableName;

    /// <summary>
    /// Gets a string value indicating the name of the primary key column
    /// </summary>
    public override string PrimaryKeyName => (string)ReportProfileReportDefinitionEntity.ReportProfileReportDefinitionKey;

    /// <summary>
    /// Gets a string value indicating the table or view from which data is loaded
    /// </summary>
    public override string ReadSource => ReportProfileReportDefinitionEntity._TableName;

    /// <summary>
    /// Gets a <see cref="DataColumnDescriptorCollection" /> containing a list of column descriptors for consumer-level columns
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        // Built lazily once; order here sets consumer column order.
        if (ReportProfileReportDefinitionEntity._columnDescriptors == null)
        {
          // report_options is a large text column defaulting to an empty string, not null.
          ReportProfileReportDefinitionEntity._columnDescriptors = new DataColumnDescriptorCollection(new[]
                                                                                                      {
                                                                                                        ReportProfileReportDefinitionEntity.ReportProfileReportDefinitionKey,
                                                                                                        ReportProfileReportDefinitionEntity.UpdateStaffKey,
                                                                                                        ReportProfileReportDefinitionEntity.UpdateDateUtc,
                                                                                                        ReportProfileReportDefinitionEntity.ReportProfileKey,
                                                                                                        ReportProfileReportDefinitionEntity.ReportDefinitionKey,
                                                                                                        ReportProfileReportDefinitionEntity.OrdinalPosition,
                                                                                                        ReportProfileReportDefinitionEntity.ReportOptions
                                                                                                      });
        }
        return ReportProfileReportDefinitionEntity._columnDescriptors;
      }
    }

    private static DataColumnDescriptorCollection _columnDescriptors;

    /// <summary>
    /// Gets a value indicating whether changes to rows should be submitted to the database
    /// </summary>
    public override bool PersistChanges => true;
  }
}
