/*
 * Describes the Recorded_Event table as one shared EntityBase instance with four foreign-key
 * relations to Alert_Level, Client, Event_Class_Type and Event_Type. It also names two child
 * tables keyed on recorded_event_KEY. Reads go to Recorded_Event_View, while TableName stays the
 * base table. On its first read, Instance rebuilds each relation name with
 * DataSetTools.BuildRelationName and throws InvalidOperationException for the first constant that
 * differs. AddRelations adds the same four parent-child pairs to a DataSet, and ColumnDescriptors
 * is built once and cached.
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
  public class RecordedEventEntity : EntityBase
  {
    #region Constants

    public const String _TableName = "Recorded_Event";

    /// <summary>
    /// Each name is FK_, this table, two underscores, then the parent table, and it must equal what
    /// BuildRelationName returns for the matching columns, or Instance throws.
    /// </summary>
    public const String RelationToAlertLevel              = "FK_Recorded_Event__Alert_Level";
    public const String RelationToClient                  = "FK_Recorded_Event__Client";
    public const String RelationToEventClassType          = "FK_Recorded_Event__Event_Class_Type";
    public const String RelationToEventType               = "FK_Recorded_Event__Event_Type";


    #endregion

    #region Nested Types

    #region Singleton Implementation

    private static Boolean _performedSanityCheck;

    private static readonly RecordedEventEntity _instance = new RecordedEventEntity();

    public static RecordedEventEntity Instance
    {
      get
      {
        if(!_performedSanityCheck)
        {
          // Set before the checks, so a failed check throws on the first access only, and later
          // accesses return the instance unchecked.
          _performedSanityCheck = true;
          // The checks run in declaration order and stop at the first mismatch, whose constant
          // name becomes the exception message.
          if(String.CompareOrdinal(RelationToAlertLevel, DataSetTools.BuildRelationName(_TableName, AlertLevelKey, "Alert_Level", AlertLevelEntity.AlertLevelKey)) !=
             0)
          {
            throw new InvalidOperationException("RelationToAlertLevel");
          }

          // Client's key is given as the literal client_KEY instead of a constant from another
          // entity, so it has to be kept in step with that table's key name by hand.
          if(String.CompareOrdinal(RelationToClient, DataSetTools.BuildRelationName(_TableName, ClientKey, "Client", "client_KEY")) !=
             0)
          {
            throw new InvalidOperationException("RelationToClient");
          }

          if(String.CompareOrdinal(RelationToEventClassType, DataSetTools.BuildRelationName(_TableName, EventClassTypeKey, "Event_Class_Type", EventClassTypeEntity.EventClassTypeKey)) !=
             0)
          {
            throw new InvalidOperationException("RelationToEventClassType");
          }

          if(String.CompareOrdinal(RelationToEventType, DataSetTools.BuildRelationName(_TableName, EventTypeKey, "Event_Type", EventTypeEntity.EventTypeKey)) !=
             0)
          {
            throw new InvalidOperationException("RelationToEventType");
          }

        }
        return _instance;
      }
    }

    private RecordedEventEntity()
    { }

    #endregion

    #endregion

    #region IEntity Members

    public override void AddRelations(DataSet ds)
    {
      // Each call pairs a parent table and key with this table's referencing column, matching the
      // four names checked in Instance. The Client line again uses the literal client_KEY.
      DataSetTools.AddRelation(ds, "Alert_Level", AlertLevelEntity.AlertLevelKey, _TableName, AlertLevelKey);
      DataSetTools.AddRelation(ds, "Client", "client_KEY", _TableName, ClientKey);
      DataSetTools.AddRelation(ds, "Event_Class_Type", EventClassTypeEntity.EventClassTypeKey, _TableName, EventClassTypeKey);
      DataSetTools.AddRelation(ds, "Event_Type", EventTypeEntity.EventTypeKey, _TableName, EventTypeKey);

    }

    public override String TableName => _TableName;
    public override String PrimaryKeyName => RecordedEventKey;
    /// <summary>
    /// Rows are read from Recorded_Event_View, while TableName and the key still name the base
    /// table.
    /// </summary>
    public override String ReadSource => "Recorded_Event_View";
    
    /// <summary>
    /// Built anew on each access; both child tables reference this table through
    /// recorded_event_KEY.
    /// </summary>
    public override RelatedTableEntryCollection RelatedTables
    => new RelatedTableEntryCollection(new[]
      {
        new RelatedTableEntry("Recorded_Event_Notification", RecordedEventKey, _TableName, RecordedEventKey),
        new RelatedTableEntry("Schedule_Item_Reminder_Recorded_Event", RecordedEventKey, _TableName, RecordedEventKey),
      });

    private static DataColumnDescriptorCollection _columnDescriptors;
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if(_columnDescriptors is null)
        {
          _columnDescriptors = new DataColumnDescriptorCollection(new[]
            {
              RecordedEventKey,
              Computer,
              ClientKey,
              EventTypeKey,
              EventClassTypeKey,
              Text,
              Details,
              AlertLevelKey,
              IsSystemEvent,
              UpdateStaffKey,
              CreateDateUtc,
            });
        }
        return _columnDescriptors;
      }
    }

    public override Boolean PersistChanges => true;
    #endregion

    #region Columns

    public static readonly DataColumnDescriptor RecordedEventKey
      = new DataColumnDescriptor(
        "recorded_event_KEY",
        SqlDbType.Int, 10, 0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.None
      );

    /// <summary>
    /// Holds up to 15 characters, compared case-sensitively under Latin1_General_CS_AS.
    /// </summary>
    public static readonly DataColumnDescriptor Computer
      = new DataColumnDescriptor(
        "computer",
        SqlDbType.NVarChar, 15, 0,
        String.Intern("Latin1_General_CS_AS"),
        "",
        DataColumnDescriptorOptions.None
      );

    public static readonly DataColumnDescriptor ClientKey
      = new DataColumnDescriptor(
        "client_KEY",
        SqlDbType.Int, 10, 0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.AllowNull
      );

    public static readonly DataColumnDescriptor EventTypeKey
      = new DataColumnDescriptor(
        "event_type_KEY",
        SqlDbType.Int, 10, 0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.None
      );

    public static readonly DataColumnDescriptor EventClassTypeKey
      = new DataColumnDescriptor(
        "event_class_type_KEY",
        SqlDbType.Int, 10, 0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.None
      );

    /// <summary>
    /// 1073741823 is 2^30 − 1, the nvarchar(max) character limit. Text compares case-insensitively,
    /// and Details compares case-sensitively.
    /// </summary>
    public static readonly DataColumnDescriptor Text
      = new DataColumnDescriptor(
        "text",
        SqlDbType.NVarChar, 1073741823, 0,
        String.Intern("Latin1_General_CI_AS"),
        "",
        DataColumnDescriptorOptions.None
      );

    public static readonly DataColumnDescriptor Details
      = new DataColumnDescriptor(
        "details",
        SqlDbType.NVarChar, 1073741823, 0,
        String.Intern("Latin1_General_CS_AS"),
        "",
        DataColumnDescriptorOptions.None
      );

    /// <summary>
    /// Nullable, like ClientKey, whereas EventTypeKey and EventClassTypeKey use
    /// DataColumnDescriptorOptions.None.
    /// </summary>
    public static readonly DataColumnDescriptor AlertLevelKey
      = new DataColumnDescriptor(
        "alert_level_KEY",
        SqlDbType.Int, 10, 0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.AllowNull
      );

    /// <summary>
    /// New rows default to false.
    /// </summary>
    public static readonly DataColumnDescriptor IsSystemEvent
      = new DataColumnDescriptor(
        "is_system_event",
        SqlDbType.Bit, 1, 0,
        null,
        false,
        DataColumnDescriptorOptions.None
      );

    /// <summary>
    /// Defaults to 0 even though the column also allows null.
    /// </summary>
    public static readonly DataColumnDescriptor UpdateStaffKey
      = new DataColumnDescriptor(
        "update__staff_KEY",
        SqlDbType.Int, 10, 0,
        null,
        0,
        DataColumnDescriptorOptions.AllowNull
      );

    /// <summary>
    /// The only descriptor in this entity marked AllowExternalSet; it defaults to DBNull.
    /// </summary>
    public static DataColumnDescriptor CreateDateUtc
      = new DataColumnDescriptor(
        "create_date_utc",
        SqlDbType.DateTime, 23, 3,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.AllowExternalSet
      );

    #endregion
  }
}
