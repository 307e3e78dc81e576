#pragma warning disable 1591  // Disable "Missing XML comment for publicly visible type or member"

using System;
using System.Data;
using System.Linq.Expressions;
using System.Reflection;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
    public class ScheduleItemPendingReminderEntity : EntityBase
    {
        private static Boolean _performedSanityCheck = false;

        public const string _TableName = "Schedule_Item_Pending_Reminder";
        public const string RelationToScheduleItem = "FK_Schedule_Item_Pending_Reminder__Schedule_Item";

        static private readonly ScheduleItemPendingReminderEntity _instance = new ScheduleItemPendingReminderEntity();

        public static ScheduleItemPendingReminderEntity Instance { [UsedImplicitly]

        get
        {
            if ( _performedSanityCheck == false )
            {
                _performedSanityCheck = true;
                if ( String.Compare( RelationToScheduleItem, DataSetTools.BuildRelationName( _TableName, ScheduleItemKey, ScheduleItemEntity._TableName, ScheduleItemEntity.ScheduleItemKey ), StringComparison.Ordinal ) != 0 ) throw new InvalidOperationException( "RelationToScheduleItem" );
            }

            return _instance;
        }
        }

        private ScheduleItemPendingReminderEntity() { }

        public override void AddRelations( DataSet ds ) { DataSetTools.AddRelation( ds, ScheduleItemEntity._TableName, ScheduleItemEntity.ScheduleItemKey, _TableName, ScheduleItemKey ); }

        public override string TableName { get { return _TableName; } }
        public override string PrimaryKeyName { get { return ScheduleItemKey; } }
        public override string ReadSource { get { return _TableName; } }

        public static readonly DataColumnDescriptor ScheduleItemKey = new DataColumnDescriptor( "schedule_item_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None );
        public static readonly DataColumnDescriptor ReminderDateUtc = new DataColumnDescriptor( "reminder_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.None );

        private static DataColumnDescriptorCollection _columnDescriptors;

        public override DataColumnDescriptorCollection ColumnDescriptors { get { return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection( new[] { ScheduleItemKey, ReminderDateUtc } )); } }

        public override bool PersistChanges { get { return true; } }

        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
    }
}
#pragma warning restore 1591
