/*
 * Describes the Recorded_Event_Notification table as one shared EntityBase instance linked to
 * three parent tables, Contact_Email, Recorded_Event and Staff. It is read through
 * Recorded_Event_Notification_View. The first read of Instance checks each relation-name constant
 * against DataSetTools.BuildRelationName and throws InvalidOperationException on the first
 * mismatch. AddRelations registers the same three links in a DataSet. The parent key for
 * Recorded_Event is RecordedEventEntity.RecordedEventKey, and that entity in turn lists this table
 * among its related tables.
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
  public class RecordedEventNotificationEntity : EntityBase
  {
    #region Constants

    public const String _TableName = "Recorded_Event_Notification";

    /// <summary>
    /// Each name must equal what BuildRelationName derives from this table, the child column, the
    /// parent table and its key.
    /// </summary>
    public const String RelationToContactEmail = "FK_Recorded_Event_Notification__Contact_Email";
    public const String RelationToRecordedEvent = "FK_Recorded_Event_Notification__Recorded_Event";
    public const String RelationToStaff = "FK_Recorded_Event_Notification__Staff";


    #endregion

    #region Nested Types

    #region Singleton Implementation

    private static Boolean _performedSanityCheck;

    private static readonly RecordedEventNotificationEntity _instance = new RecordedEventNotificationEntity();

    public static RecordedEventNotificationEntity Instance
    {
      get
      {
        if(!_performedSanityCheck)
        {
          // Set before checking, so only the first access can throw, and later ones return the
          // instance.
          _performedSanityCheck = true;
          if(String.CompareOrdinal(RelationToContactEmail, DataSetTools.BuildRelationName(_TableName, ContactEmailKey, "Contact_Email", ContactEmailEntity.ContactEmailKey)) !=
             0)
          {
            throw new InvalidOperationException("RelationToContactEmail");
          }

          if(String.CompareOrdinal(RelationToRecordedEvent, DataSetTools.BuildRelationName(_TableName, RecordedEventKey, "Recorded_Event", RecordedEventEntity.RecordedEventKey)) !=
             0)
          {
            throw new InvalidOperationException("RelationToRecordedEvent");
          }

          // Staff's key is passed as the literal staff_KEY, the same name as this table's StaffKey
          // column.
          if(String.CompareOrdinal(RelationToStaff, DataSetTools.BuildRelationName(_TableName, StaffKey, "Staff", "staff_KEY")) !=
             0)
          {
            throw new InvalidOperationException("RelationToStaff");
          }
        }
        return _instance;
      }
    }

    private RecordedEventNotificationEntity()
    { }

    #endregion

    #endregion

    #region IEntity Members

    /// <summary>
    /// Parent table and key come first, then this table and its referencing column; the three calls
    /// mirror the three checks in Instance.
    /// </summary>
    public override void AddRelations(DataSet ds)
    {
      DataSetTools.AddRelation(ds, "Contact_Email", ContactEmailEntity.ContactEmailKey, _TableName, ContactEmailKey);
      DataSetTools.AddRelation(ds, "Recorded_Event", RecordedEventEntity.RecordedEventKey, _TableName, RecordedEventKey);
      DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, StaffKey);
    }

    public override String TableName => _TableName;
    public override String PrimaryKeyName => RecordedEventNotificationKey;
    /// <summary>
    /// Reads go through the view, while TableName still names the base table.
    /// </summary>
    public override String ReadSource => "Recorded_Event_Notification_View";
    
    private static DataColumnDescriptorCollection _columnDescriptors;
    public override DataColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if(_columnDescriptors is null)
        {
          // Built on first access and cached in a static field shared by all callers.
          _columnDescriptors = new DataColumnDescriptorCollection(new[]
            {
              ContactEmailKey,
              DismissedDateUtc,
              ReadDateUtc,
              RecordedEventKey,
              RecordedEventNotificationKey,
              StaffKey,
              UpdateDateUtc,
            });
        }
        return _columnDescriptors;
      }
    }

    public override Boolean PersistChanges => true;
    #endregion

    #region Columns

    /// <summary>
    /// The contact email and staff keys may both be null, while RecordedEventKey uses
    /// DataColumnDescriptorOptions.None.
    /// </summary>
    public static readonly DataColumnDescriptor ContactEmailKey
      = new DataColumnDescriptor(
        "contact_email_KEY",
        SqlDbType.Int, 10, 0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.AllowNull
      );

    /// <summary>
    /// Both dates default to DBNull and allow null, so a new row starts with neither one set.
    /// </summary>
    public static readonly DataColumnDescriptor DismissedDateUtc
      = new DataColumnDescriptor(
        "dismissed_date_utc",
        SqlDbType.DateTime, 23, 3,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.AllowNull
      );

    public static readonly DataColumnDescriptor ReadDateUtc
      = new DataColumnDescriptor(
        "read_date_utc",
        SqlDbType.DateTime, 23, 3,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.AllowNull
      );

    public static readonly DataColumnDescriptor RecordedEventKey
      = new DataColumnDescriptor(
        "recorded_event_KEY",
        SqlDbType.Int, 10, 0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.None
      );

    /// <summary>
    /// The primary key named by PrimaryKeyName, defaulting to DBNull with no options.
    /// </summary>
    public static readonly DataColumnDescriptor RecordedEventNotificationKey
      = new DataColumnDescriptor(
        "recorded_event_notification_KEY",
        SqlDbType.Int, 10, 0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.None
      );

    public static readonly DataColumnDescriptor StaffKey
      = new DataColumnDescriptor(
        "staff_KEY",
        SqlDbType.Int, 10, 0,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.AllowNull
      );

    /// <summary>
    /// DateTime with precision 23 and scale 3, the same shape as the other date columns.
    /// </summary>
    public static readonly DataColumnDescriptor UpdateDateUtc
      = new DataColumnDescriptor(
        "update_date_utc",
        SqlDbType.DateTime, 23, 3,
        null,
        DBNull.Value,
        DataColumnDescriptorOptions.AllowNull
      );


    #endregion
  }
}
