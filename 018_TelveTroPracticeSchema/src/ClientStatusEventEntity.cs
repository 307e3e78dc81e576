using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema;

/// <summary>
/// <para>Holds information for a single entity.</para>
/// </summary>
[PublicAPI, CLSCompliant(false)]
public class ClientStatusEventEntity
    : EntityBase
{
    #region Checks

    /// <summary>
    /// Set once the relation-name check in Instance has run, so the check happens only on the first
    /// access. It is not reset when a check throws, so a later access returns the instance without
    /// checking again.
    /// </summary>
    private static bool _performedSanityCheck;

    #endregion

    #region Constants

    /// <summary>
    /// The table associated with this entity data.
    /// </summary>
    public const string _TableName = "Client_Status_Event";

    /// <summary>
    /// The name of the FK_Client_Status_Event__Client foreign key constraint.
    /// </summary>
    public const string RelationToClient = "FK_Client_Status_Event__Client";

    /// <summary>
    /// The name of the FK_Client_Status_Event__Status_Event foreign key constraint.
    /// </summary>
    public const string RelationToStatusEvent = "FK_Client_Status_Event__Status_Event";

    #endregion

    #region Columns

    /// <summary>
    /// A single instance of this entity class that can be used.
    /// </summary>
    private static readonly ClientStatusEventEntity _instance = new();
    
    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ClientStatusEventEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor ClientStatusEventKey = new
    (
        "client_status_event_KEY",
        SqlDbType.Int, 10,
        0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.None
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good

    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ClientStatusEventEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor RowVersion = new
    (
        "row_version",
        SqlDbType.Timestamp, 0,
        0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.NotInDatabase
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good

    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ClientStatusEventEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor UpdateStaffKey = new
    (
        "update__staff_KEY",
        SqlDbType.Int, 10,
        0,
        null,
        0,
        DataColumnDescriptorOptions.NotInDatabase
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good

    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ClientStatusEventEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor UpdateDateUtc = new
    (
        "update_date_utc",
        SqlDbType.DateTime, 23,
        3,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.NotInDatabase
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good


    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ClientStatusEventEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor ClientKey = new
    (
        "client_KEY",
        SqlDbType.Int, 10,
        0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.None
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good

    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ClientStatusEventEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor StatusEventKey = new
    (
        "status_event_KEY",
        SqlDbType.Int, 10,
        0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.None
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good
    
    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ClientStatusEventEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor EventDateUtc = new
    (
        "event_date_utc",
        SqlDbType.DateTime, 23,
        3,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.None
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good

    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ClientStatusEventEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    public static readonly DataColumnDescriptor UserName = new
    (
        "user_name",
        SqlDbType.NVarChar, 30,
        0,
        "Latin1_General_CI_AS",
        "",
        DataColumnDescriptorOptions.None
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good

    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ClientStatusEventEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    public static readonly DataColumnDescriptor Comments = new
    (
        "comments",
        SqlDbType.NVarChar, 1073741823,
        0,
        "Latin1_General_CI_AS",
        "",
        DataColumnDescriptorOptions.None
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good

    /// <summary>
    /// Use this object to make column-specific requests to the design-time API (i.e. "ClientStatusEventEntity.Instance.ColumnDescriptors.Find()").
    /// </summary>
    // ReSharper disable once UnusedMember.Global
    public static readonly DataColumnDescriptor ProcessedForProjectExtension = new
    (
        "processed_for_project_extension",
        SqlDbType.Bit, 1,
        0,
        null,
        false,
        DataColumnDescriptorOptions.None
    );
    // PERFORMANCE: Local table column: Good
    // SCALABILITY: Local table column: Good

    #endregion

    #region Constructors

    // ReSharper disable once EmptyConstructor

    /// <summary>
    /// Entity class constructor.
    /// </summary>
    private ClientStatusEventEntity()
    :   base()
    {
    }

    #endregion

    #region Instances

    /// <summary>
    /// A reusable instance this entity class.
    /// </summary>
    public static ClientStatusEventEntity Instance
    {
        get
        {
            // The constants RelationToClient and RelationToStatusEvent are hand-written names that
            // must equal what DataSetTools.BuildRelationName produces for the same tables and
            // columns. A mismatch is reported here, on first use, rather than later when a
            // relation is looked up by name and not found.
            if (_performedSanityCheck == false)
            {
                // The flag is raised before the comparisons. If either one throws, the first
                // caller sees the exception, but every later caller gets the instance unchecked.
                _performedSanityCheck = true;

                // The comparison is ordinal, so the names must match exactly, including case. The
                // Client side passes the literal "client_KEY" rather than a descriptor from the
                // Client entity.
                if (String.Compare(RelationToClient, DataSetTools.BuildRelationName(_TableName, ClientKey, "Client", "client_KEY"), StringComparison.Ordinal) != 0)
                {
                    // The message is only the constant's name. It tells which relation name
                    // disagreed but not the value that was built.
                    throw (new InvalidOperationException(nameof(RelationToClient)));
                }
                
                // ⚠️ WARNING: ♻️ If the next line fails to compile,
                // ⚠️ WARNING: ♻️ ...then you need to refresh your code using the CreateUi project.
                if (String.Compare(RelationToStatusEvent, DataSetTools.BuildRelationName(_TableName, StatusEventKey, "Status_Event", StatusEventEntity.StatusEventKey), StringComparison.Ordinal) != 0)
                {
                    // This check depends on StatusEventEntity.StatusEventKey existing. If that
                    // entity's key column is renamed, the compile error above this check shows it
                    // first.
                    throw (new InvalidOperationException(nameof(RelationToStatusEvent)));
                }
            }
            
            // The instance is returned whether or not the checks ran on this call.
            return (_instance);
        }
    }

    #endregion

    #region Overrides and Implementations

    // Automatically generated
    /// <summary>
    /// <para>Adds relations compatible with the expected schema.</para>
    /// </summary>
    /// <param name="ds">A dataset in which the table relationships are expected.</param>
    public override void AddRelations(DataSet ds)
    {
        // Both relations make Client_Status_Event the child table. The parent table must already
        // be in the dataset under the name "Client" or "Status_Event" for the relation to be
        // added.
        DataSetTools.AddRelation(ds, "Client", "client_KEY", _TableName, ClientKey);
        // The parent column comes from StatusEventEntity, so the key name stays tied to that
        // entity's descriptor.
        DataSetTools.AddRelation(ds, "Status_Event", StatusEventEntity.StatusEventKey, _TableName, StatusEventKey);
    }

    // Automatically generated
    /// <summary>
    /// Returns the name of this table.
    /// </summary>
    // ReSharper disable once RedundantOverriddenMember
    public override string TableName
    {
        get
        {
            return (_TableName);
        }
    }
    
    // Automatically generated
    /// <summary>
    /// Returns the column name of the primary key field.  This can be used when doing searches, etc.
    /// </summary>
    public override string PrimaryKeyName
    {
        get
        {
            // The primary key descriptor is declared with DataColumnDescriptorOptions.None, not
            // PrimaryKey. It is only named as the key here, through the descriptor's string
            // conversion.
            return (ClientStatusEventKey);
        }
    }

    // Automatically generated
    /// <summary>
    /// Returns a list of column names to be used a main datasource.
    /// </summary>
    public override string ReadSource
    {
        get
        {
            return (_TableName);
        }
    }

    private static DataColumnDescriptorCollection? _columnDescriptors = null;
    
    // Standard implementation 
    /// <summary>
    /// Returns information about each data column.
    /// </summary>
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
        get
        {
            // The collection is built once on first access and cached for the process. Its order
            // follows the declaration order of the descriptors. The row_version, update__staff_KEY
            // and update_date_utc descriptors are marked NotInDatabase but are still listed.
            return _columnDescriptors ??= new DataColumnDescriptorCollection
            (
                ClientStatusEventKey,
                RowVersion,
                UpdateStaffKey,
                UpdateDateUtc,
                ClientKey,
                StatusEventKey,
                EventDateUtc,
                UserName,
                Comments,
                ProcessedForProjectExtension
            );
        }
    }

    // Automatically generated
    /// <summary>
    /// Returns a flag indicating if this entity is persisted live using a separate database connection.
    /// </summary>
    public override bool PersistChanges
    {
        get
        {
            // Unlike the lookup tables, changes to this table are persisted live on a separate
            // database connection.
            return (true);
        }
    }

    #endregion
}
