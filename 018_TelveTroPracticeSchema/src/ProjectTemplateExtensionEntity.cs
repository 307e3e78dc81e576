/*
 * Describes the Project_Template_Extension table to the data layer as one shared EntityBase
 * instance. The instance supplies its table and read source, its primary key, its column
 * descriptors and a single foreign-key relation to Project_Template. Instance checks once that the
 * stored relation name equals the one DataSetTools.BuildRelationName derives from the tables and
 * key columns. AddRelations registers that relation in a DataSet, and ColumnDescriptors builds its
 * column list on first use and reuses it.
 */
#nullable disable
using System;
using System.Data;

using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.DataService;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
  [System.CLSCompliant(false)]
  public class ProjectTemplateExtensionEntity : EntityBase
  {
    #region Constants

    public const String _TableName = "Project_Template_Extension";

    /// <summary>
    /// Must equal the name DataSetTools.BuildRelationName builds from this table,
    /// ProjectTemplateKey, Project_Template and that table's key, or the first read of Instance
    /// throws InvalidOperationException.
    /// </summary>
    public const String RelationToProjectTemplate = "FK_Project_Template_Extension__Project_Template";


    #endregion

    #region Nested Types

    #region Singleton Implementation

    private static Boolean _performedSanityCheck;

    private static readonly ProjectTemplateExtensionEntity _instance = new ProjectTemplateExtensionEntity();

    public static ProjectTemplateExtensionEntity Instance
    {
      get
      {
        if(!_performedSanityCheck)
        {
          // The flag is set before comparing, so a mismatch throws only on the first access, and
          // every later access returns the instance without checking again.
          _performedSanityCheck = true;
          if(String.CompareOrdinal(RelationToProjectTemplate, DataSetTools.BuildRelationName(_TableName, ProjectTemplateKey, "Project_Template", ProjectTemplateEntity.ProjectTemplateKey)) !=
             0)
          {
            throw new InvalidOperationException("RelationToProjectTemplate");
          }
        }
        return _instance;
      }
    }

    /// <summary>
    /// Private, so Instance is the only way to obtain the entity.
    /// </summary>
    private ProjectTemplateExtensionEntity()
    { }

    #endregion

    #endregion

    #region IEntity Members

    /// <summary>
    /// Links Project_Template's key to this table's ProjectTemplateKey column, the same pair of
    /// columns whose derived name Instance checks.
    /// </summary>
    public override void AddRelations(DataSet ds)
    { DataSetTools.AddRelation(ds, "Project_Template", ProjectTemplateEntity.ProjectTemplateKey, _TableName, ProjectTemplateKey); }

    public override String TableName => _TableName;
    /// <summary>
    /// Returning a DataColumnDescriptor as a String relies on an implicit conversion from the
    /// descriptor to String.
    /// </summary>
    public override String PrimaryKeyName => ProjectTemplateExtensionKey;
    public override String ReadSource => _TableName;
    
    private static DataColumnDescriptorCollection _columnDescriptors;
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        // Built on first access and cached in a static field, so every caller gets the same
        // collection.
        if(_columnDescriptors is null)
        {
          _columnDescriptors = new DataColumnDescriptorCollection(new[]
            {
              ProjectTemplateExtensionKey,
              UpdateStaffKey,
              UpdateDateUtc,
              ProjectTemplateKey,
              ExtensionNumber,
              ExtensionMonth,
              ExtensionDay,
              RowVersion,
            });
        }
        return _columnDescriptors;
      }
    }

    public override Boolean PersistChanges => true;
    #endregion

    #region Columns

    public static readonly DataColumnDescriptor ProjectTemplateExtensionKey
      = new DataColumnDescriptor(
        "project_template_extension_KEY",
        SqlDbType.Int, 10, 0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.None
      );

    public static readonly DataColumnDescriptor UpdateStaffKey
      = new DataColumnDescriptor(
        "update__staff_KEY",
        SqlDbType.Int, 10, 0,
        null,
        0,
        DataColumnDescriptorOptions.AllowNull
      );

    public static readonly DataColumnDescriptor UpdateDateUtc
      = new DataColumnDescriptor(
        "update_date_utc",
        SqlDbType.DateTime, 23, 3,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.AllowNull
      );

    public static readonly DataColumnDescriptor ProjectTemplateKey
      = new DataColumnDescriptor(
        "project_template_KEY",
        SqlDbType.Int, 10, 0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.None
      );

    /// <summary>
    /// New rows default to extension number 1.
    /// </summary>
    public static readonly DataColumnDescriptor ExtensionNumber
      = new DataColumnDescriptor(
        "extension_number",
        SqlDbType.Int, 10, 0,
        null,
        1,
        DataColumnDescriptorOptions.None
      );

    /// <summary>
    /// Uses the shorter constructor without an options argument, as ExtensionDay does, and both
    /// default to 0.
    /// </summary>
    public static readonly DataColumnDescriptor ExtensionMonth
      = new DataColumnDescriptor(
        "extension_month",
        SqlDbType.Int, 10, 0,
        null,
        0
      );

    public static readonly DataColumnDescriptor ExtensionDay
      = new DataColumnDescriptor(
        "extension_day",
        SqlDbType.Int, 10, 0,
        null,
        0
      );

    /// <summary>
    /// A SQL Server timestamp value, declared with size and scale 0 and allowed to be null.
    /// </summary>
    public static readonly DataColumnDescriptor RowVersion
      = new DataColumnDescriptor(
        "row_version",
        SqlDbType.Timestamp, 0, 0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.AllowNull
      );


    #endregion
  }
}
