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
  /// Provides an entity-level consumer-oriented wrapper for table <see cref="ReportDefinitionSecurityGroupEntity._TableName" />
  /// </summary>
  [CLSCompliant(false)]
  [PublicAPI]
  public class ReportDefinitionSecurityGroupEntity : EntityBase
  {
    #region Constants

    /// <summary>
    /// Table name used as the data table name and read source, and as the child table in both
    /// relations below; the relation-name constants must stay consistent with it.
    /// </summary>
    public const string _TableName = "Report_Definition_Security_Group";

    /// <summary>
    /// Parent relation name for relationship to ReportDefinitionEntity
    /// </summary>
    public const string RelationToReportDefinition = "FK_Report_Definition_Security_Group__Report_Definition";

    /// <summary>
    /// Parent relation name for relationship to SecurityGroupEntity
    /// </summary>
    public const string RelationToSecurityGroup = "FK_Report_Definition_Security_Group__Security_Group";

    #endregion

    /// <summary>
    /// Gets the singleton instance of the <see cref="ReportDefinitionSecurityGroupEntity" />.
    /// </summary>
    /// <value>The instance.</value>
    /// <exception cref="InvalidOperationException">
    /// RelationToReportDefinition
    /// or
    /// RelationToSecurityGroup
    /// </exception>
    public static ReportDefinitionSecurityGroupEntity Instance
    {
      get
      {
        // The check runs once per process, on the first read of Instance, not in the static
        // constructor, so a mismatch surfaces where the entity is first used.
        if (!_performedSanityCheck)
        {
          // The flag is set before the comparisons, so if one throws, later reads return the
          // instance without checking again.
          _performedSanityCheck = true;
          // The constant must equal the name BuildRelationName derives from child table, child
          // column, parent table and parent column; renaming either side without the other throws
          // here.
          if (string.Compare(ReportDefinitionSecurityGroupEntity.RelationToReportDefinition,
                             DataSetTools.BuildRelationName(_TableName, (string)ReportDefinitionSecurityGroupEntity.ReportDefinitionGuid,
                                                            "Report_Definition", "report_definition_guid"), StringComparison.Ordinal) != 0)
            throw new InvalidOperationException("RelationToReportDefinition");
          // The parent column comes from SecurityGroupEntity, so renaming that key column also
          // breaks this comparison.
          if (string.Compare(ReportDefinitionSecurityGroupEntity.RelationToSecurityGroup,
                             DataSetTools.BuildRelationName(_TableName, (string)ReportDefinitionSecurityGroupEntity.SecurityGroupKey,
                                                            "Security_Group", (string)SecurityGroupEntity.SecurityGroupKey), StringComparison.Ordinal) != 0)
            throw new InvalidOperationException("RelationToSecurityGroup");
        }
        // The instance itself is built by the static initializer; only the relation check is
        // deferred to this getter.
        return _instance;
      }
    }

    private static readonly ReportDefinitionSecurityGroupEntity _instance = new ReportDefinitionSecurityGroupEntity();

    private static bool _performedSanityCheck;

    #region Column Descriptors

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column report_definition_security_group_KEY
    /// </summary>
    public static readonly DataColumnDescriptor ReportDefinitionSecurityGroupKey = new DataColumnDescriptor("report_definition_security_group_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Default);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column update__staff_KEY
    /// </summary>
    public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.MayBeNull);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column update_date_utc
    /// </summary>
    public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.MayBeNull);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column report_definition_guid
    /// </summary>
    public static readonly DataColumnDescriptor ReportDefinitionGuid = new DataColumnDescriptor("report_definition_guid", SqlDbType.UniqueIdentifier, 0, 0, null, DBNull.Value, DataColumnDescriptorOptions.Default);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column security_group_KEY
    /// </summary>
    public static readonly DataColumnDescriptor SecurityGroupKey = new DataColumnDescriptor("security_group_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Default);

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportDefinitionSecurityGroupEntity" /> class.
    /// </summary>
    ReportDefinitionSecurityGroupEntity()
    {
    }

    #endregion

    /// <summary>
    /// Adds data relations between all previously loaded tables
    /// </summary>
    public override void AddRelations(DataSet ds)
    {
      // Links on report_definition_guid rather than an integer key, so the parent
      // Report_Definition table must be loaded with that guid column for the relation to be added.
      DataSetTools.AddRelation(ds, "Report_Definition", "report_definition_guid", ReportDefinitionSecurityGroupEntity._TableName,
                               (string)ReportDefinitionSecurityGroupEntity.ReportDefinitionGuid);
      // Both parent tables are expected to be loaded in the data set already, as the summary above
      // notes.
      DataSetTools.AddRelation(ds, "Security_Group", (string)SecurityGroupEntity.SecurityGroupKey, ReportDefinitionSecurityGroupEntity._TableName,
                               (string)ReportDefinitionSecurityGroupEntity.SecurityGroupKey);
    }

    /// <summary>
    /// Gets a string value indicating the database table name
    /// </summary>
    public override string TableName => ReportDefinitionSecurityGroupEntity._TableName;

    /// <summary>
    /// Gets a string value indicating the name of the primary key column
    /// </summary>
    public override string PrimaryKeyName => (string)ReportDefinitionSecurityGroupEntity.ReportDefinitionSecurityGroupKey;

    /// <summary>
    /// Gets a string value indicating the table or view from which data is loaded
    /// </summary>
    public override string ReadSource => ReportDefinitionSecurityGroupEntity._TableName;

    /// <summary>
    /// Gets a <see cref="DataColumnDescriptorCollection" /> containing a list of column descriptors for consumer-level columns
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        // Built lazily and cached for the process; the array order is the column order consumers
        // see.
        if (ReportDefinitionSecurityGroupEntity._columnDescriptors == null)
        {
          ReportDefinitionSecurityGroupEntity._columnDescriptors = new DataColumnDescriptorCollection(new[]
                                                                                                      {
                                                                                                        ReportDefinitionSecurityGroupEntity.ReportDefinitionSecurityGroupKey,
                                                                                                        ReportDefinitionSecurityGroupEntity.UpdateStaffKey,
                                                                                                        ReportDefinitionSecurityGroupEntity.UpdateDateUtc,
                                                                                                        ReportDefinitionSecurityGroupEntity.ReportDefinitionGuid,
                                                                                                        ReportDefinitionSecurityGroupEntity.SecurityGroupKey
                                                                                                      });
        }
        return ReportDefinitionSecurityGroupEntity._columnDescriptors;
      }
    }

    private static DataColumnDescriptorCollection _columnDescriptors;

    /// <summary>
    /// Gets a value indicating whether changes to rows should be submitted to the database
    /// </summary>
    public override bool PersistChanges => true;
  }
}
