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
  /// Provides an entity-level consumer-oriented wrapper for table <see cref="ReportProfileEntity._TableName" />
  /// </summary>
  [CLSCompliant(false)]
  [PublicAPI]
  public class ReportProfileEntity : EntityBase
  {
    #region Constants

    /// <summary>
    /// Profiles belong to a report type and may belong to a staff member, since staff_KEY may be
    /// null.
    /// </summary>
    public const string _TableName = "Report_Profile";

    /// <summary>
    /// Parent relation name for relationship to ReportTypeEntity
    /// </summary>
    public const string RelationToReportType = "FK_Report_Profile__Report_Type";

    /// <summary>
    /// Parent relation name for relationship to StaffEntity
    /// </summary>
    public const string RelationToStaff = "FK_Report_Profile__Staff";

    #endregion

    /// <summary>
    /// Gets the singleton instance of the <see cref="ReportProfileEntity" />.
    /// </summary>
    /// <value>The instance.</value>
    /// <exception cref="InvalidOperationException">
    /// RelationToReportType
    /// or
    /// RelationToStaff
    /// </exception>
    public static ReportProfileEntity Instance
    {
      get
      {
        // Checked once on first read; the flag is set first, so an exception is raised only on
        // that first read.
        if (!_performedSanityCheck)
        {
          _performedSanityCheck = true;
          // Both the constant and the derived name rely on Report_Type's key column name; renaming
          // it in ReportTypeEntity must go with renaming this constant.
          if (string.Compare(ReportProfileEntity.RelationToReportType,
                             DataSetTools.BuildRelationName(_TableName, (string)ReportProfileEntity.ReportTypeKey, ReportTypeEntity._TableName,
                                                            (string)ReportTypeEntity.ReportTypeKey), StringComparison.Ordinal) != 0)
            throw new InvalidOperationException("RelationToReportType");
          // Staff parent table and key column are given as literals here and in AddRelations, so
          // both places must change together.
          if (string.Compare(ReportProfileEntity.RelationToStaff, DataSetTools.BuildRelationName(_TableName, (string)ReportProfileEntity.StaffKey, "Staff", "staff_KEY"),
                             StringComparison.Ordinal) != 0)
            throw new InvalidOperationException("RelationToStaff");
        }
        // Returned even after a failed check on an earlier read.
        return _instance;
      }
    }

    private static readonly ReportProfileEntity _instance = new ReportProfileEntity();

    private static bool _performedSanityCheck;

    #region Column Descriptors

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column report_profile_KEY
    /// </summary>
    public static readonly DataColumnDescriptor ReportProfileKey = new DataColumnDescriptor("report_profile_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Default);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column update__staff_KEY
    /// </summary>
    public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.MayBeNull);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column update_date_utc
    /// </summary>
    public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.MayBeNull);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column description
    /// </summary>
    public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.Default);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column staff_KEY
    /// </summary>
    public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.MayBeNull);

    /// <summary>
    /// <see cref="DataColumnDescriptor" /> for column report_type_KEY
    /// </summary>
    public static readonly DataColumnDescriptor ReportTypeKey = new DataColumnDescriptor("report_type_KEY", SqlDbType.Int, 10, 0, null, 1, DataColumnDescriptorOptions.Default);

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportProfileEntity" /> class.
    /// </summary>
    ReportProfileEntity()
    {
    }

    #endregion

    /// <summary>
    /// Adds data relations between all previously loaded tables
    /// </summary>
    public override void AddRelations(DataSet ds)
    {
      // Report type is the first parent; Report_Type and Report_Profile must both already be in
      // the data set.
      DataSetTools.AddRelation(ds, ReportTypeEntity._TableName, (string)ReportTypeEntity.ReportTypeKey, ReportProfileEntity._TableName, (string)ReportProfileEntity.ReportTypeKey);
      // staff_KEY may be null, so profiles without a staff member have no parent row in this
      // relation.
      DataSetTools.AddRelation(ds, "Staff", "staff_KEY", ReportProfileEntity._TableName, (string)ReportProfileEntity.StaffKey);
    }

    /// <summary>
    /// Gets a string value indicating the database table name
    /// </summary>
    public override string TableName => ReportProfileEntity._TableName;

    /// <summary>
    /// Gets a string value indicating the name of the primary key column
    /// </summary>
    public override string PrimaryKeyName => (string)ReportProfileEntity.ReportProfileKey;

    /// <summary>
    /// Gets a string value indicating the table or view from which data is loaded
    /// </summary>
    public override string ReadSource => ReportProfileEntity._TableName;

    /// <summary>
    /// Gets a value indicating whether the entity provides a human-friendly entity identifier
    /// </summary>
    public override bool HasIdentifier => true;

    /// <summary>
    /// Gets the name of the human-friendly entity-identifying column
    /// </summary>
    public override string IdentifierName => (string)ReportProfileEntity.Description;

    /// <summary>
    /// Gets a <see cref="RelatedTableEntryCollection" /> containing information about related tables for use in running delete checks
    /// </summary>
    public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
                                                                                                 {
                                                                                                   new RelatedTableEntry("Report_Profile_Report_Definition", "report_profile_KEY",
                                                                                                                         ReportProfileEntity._TableName, (string)ReportProfileEntity.ReportProfileKey)
                                                                                                 });

    /// <summary>
    /// Gets a <see cref="DataColumnDescriptorCollection" /> containing a list of column descriptors for consumer-level columns
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        // Filled on first use and then shared by all callers.
        if (ReportProfileEntity._columnDescriptors == null)
        {
          // report_type_KEY defaults to 1 for new rows, so a profile created without a type gets
          // that key.
          ReportProfileEntity._columnDescriptors = new DataColumnDescriptorCollection(new[]
                                                                                      {
                                                                                        ReportProfileEntity.ReportProfileKey,
                                                                                        ReportProfileEntity.UpdateStaffKey,
                                                                                        ReportProfileEntity.UpdateDateUtc,
                                                                                        ReportProfileEntity.Description,
                                                                                        ReportProfileEntity.StaffKey,
                                                                                        ReportProfileEntity.ReportTypeKey
                                                                                      });
        }
        return ReportProfileEntity._columnDescriptors;
      }
    }

    private static DataColumnDescriptorCollection _columnDescriptors;

    /// <summary>
    /// Gets a value indicating whether changes to rows should be submitted to the database
    /// </summary>
    public override bool PersistChanges => true;
  }
}
