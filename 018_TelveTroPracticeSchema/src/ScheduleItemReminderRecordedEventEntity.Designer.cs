#pragma warning disable 1591  // Disable "Missing XML comment for publicly visible type or member"

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Reflection;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
    public class ScheduleItemReminderRecordedEventEntity : EntityBase
    {
        private static Boolean _performedSanityCheck = false;

        public const string _TableName = "Schedule_Item_Reminder_Recorded_Event";
        public const string RelationToRecordedEvent = "FK_Schedule_Item_Reminder_Recorded_Event__Recorded_Event";
        public const string RelationToScheduleItem = "FK_Schedule_Item_Reminder_Recorded_Event__Schedule_Item";

        static private readonly ScheduleItemReminderRecordedEventEntity _instance = new ScheduleItemReminderRecordedEventEntity();

        public static ScheduleItemReminderRecordedEventEntity Instance { [UsedImplicitly]

        get
        {
            if ( _performedSanityCheck == false )
            {
                _performedSanityCheck = true;
                if ( String.Compare( RelationToRecordedEvent, DataSetTools.BuildRelationName( _TableName, RecordedEventKey, RecordedEventEntity._TableName, RecordedEventEntity.RecordedEventKey ), StringComparison.Ordinal ) != 0 ) throw new InvalidOperationException( "RelationToRecordedEvent" );
                if ( String.Compare( RelationToScheduleItem, DataSetTools.BuildRelationName( _TableName, ScheduleItemKey, ScheduleItemEntity._TableName, ScheduleItemEntity.ScheduleItemKey ), StringComparison.Ordinal ) != 0 ) throw new InvalidOperationException( "RelationToScheduleItem" );
            }

            return _instance;
        }
        }

        private ScheduleItemReminderRecordedEventEntity() { }

        public override void AddRelations( DataSet ds ) { 
            DataSetTools.AddRelation( ds, RecordedEventEntity._TableName, RecordedEventEntity.RecordedEventKey, _TableName, RecordedEventKey ); 
            DataSetTools.AddRelation( ds, ScheduleItemEntity._TableName, ScheduleItemEntity.ScheduleItemKey, _TableName, ScheduleItemKey ); 
        }

        public override string TableName { get { return _TableName; } }
        public override IEnumerable<string> PrimaryKeyColumnNames { get { return new string[] { ScheduleItemKey, RecordedEventKey }; } }
        public override string PrimaryKeyName { get { return String.Empty; } }
        public override string ReadSource { get { return _TableName; } }

        public static readonly DataColumnDescriptor ScheduleItemKey = new DataColumnDescriptor( "schedule_item_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None );
        public static readonly DataColumnDescriptor RecordedEventKey = new DataColumnDescriptor( "recorded_event_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None );

        private static DataColumnDescriptorCollection _columnDescriptors;

        public override DataColumnDescriptorCollection ColumnDescriptors { get { return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection( new[] { ScheduleItemKey, RecordedEventKey } )); } }

        public override bool PersistChanges { get { return true; } }

        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
    }
}
#pragma warning restore 1591
