#region ReSharper Settings
// ReSharper disable InconsistentNaming
// suppress "Declare event handler parameters as 'object sender'"
#pragma warning disable 3009
#endregion

using System;
using System.Data;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Singleton description of the "Time_Zone" table, with five columns and two tables that refer
    /// to it. It is reached only through Instance because the constructor is private. It does not
    /// override HasIdentifier or IdentifierName, so EntityBase's versions apply.
    /// </summary>
    [CLSCompliant(false)]
    public class TimeZoneEntity : EntityBase
    {
        private static readonly TimeZoneEntity _instance;
        public static readonly DataColumnDescriptor CreateChangesetKey;
        public static readonly DataColumnDescriptor UpdateChangesetKey;
        public static readonly DataColumnDescriptor TimeZoneKey;
        public static readonly DataColumnDescriptor TimeZoneIdentifier;
        public static readonly DataColumnDescriptor TimeZoneBaseUtcOffset;

        public const string _TableName = "Time_Zone";
        private static DataColumnDescriptorCollection _columnDescriptors;

        [NotNull]
        public static TimeZoneEntity Instance {
            get { return _instance; }
        }

        /// <summary>
        /// The instance is made before the descriptors exist. This holds only while the private
        /// constructor reads none of them.
        /// </summary>
        static TimeZoneEntity()
        {
            _instance = new TimeZoneEntity();
            CreateChangesetKey = new DataColumnDescriptor(columnName: "create__changeset_KEY", dataType: SqlDbType.Int, precision: 10, scale: 0, collation: null, defaultValue: 0, options: DataColumnDescriptorOptions.None);
            UpdateChangesetKey = new DataColumnDescriptor(columnName: "update__changeset_KEY", dataType: SqlDbType.Int, precision: 10, scale: 0, collation: null, defaultValue: 0, options: DataColumnDescriptorOptions.None);
            // The key is SmallInt with precision 5, unlike the Int keys of the other entities, and
            // starts as DBNull. The base UTC offset is an Int that also defaults to DBNull, while
            // the identifier defaults to an empty string.
            TimeZoneKey = new DataColumnDescriptor(columnName: "time_zone_KEY", dataType: SqlDbType.SmallInt, precision: 5, scale: 0, collation: null, defaultValue: DBNull.Value, options: DataColumnDescriptorOptions.None);
            TimeZoneIdentifier = new DataColumnDescriptor(columnName: "time_zone_identifier", dataType: SqlDbType.NVarChar, precision: 200, scale: 0, collation: "Latin1_General_CI_AS", defaultValue: "", options: DataColumnDescriptorOptions.None);
            TimeZoneBaseUtcOffset = new DataColumnDescriptor(columnName: "time_zone_base_utc_offset", dataType: SqlDbType.Int, precision: 10, scale: 0, collation: null, defaultValue: DBNull.Value, options: DataColumnDescriptorOptions.None);
        }

        private TimeZoneEntity()
        {
        }

        [NotNull]
        public override string TableName {
            get { return _TableName; }
        }

        [NotNull]
        public override string PrimaryKeyName {
            // The descriptor is converted implicitly to the declared string type.
            get { return TimeZoneKey; }
        }

        [NotNull]
        public override string ReadSource {
            get { return _TableName; }
        }

        [NotNull]
        public override RelatedTableEntryCollection RelatedTables {
            // Rebuilt on each read. Schedule_Entry and Schedule_Item refer to this table through
            // differently named columns: schedule_entry_end__time_zone_KEY and
            // target_complete__time_zone_KEY.
            get {
                return new RelatedTableEntryCollection(
                    new[] {
                        new RelatedTableEntry("Schedule_Entry", "schedule_entry_end__time_zone_KEY", _TableName, TimeZoneKey),
                        new RelatedTableEntry("Schedule_Item", "target_complete__time_zone_KEY", _TableName, TimeZoneKey)
                    });
            }
        }

        [NotNull]
        public override DataColumnDescriptorCollection ColumnDescriptors {
            // Cached in a static field after the first read and shared by all callers.
            get {
                if (_columnDescriptors == null) {
                    _columnDescriptors = new DataColumnDescriptorCollection(
                        new[] {
                            CreateChangesetKey,
                            UpdateChangesetKey,
                            TimeZoneKey,
                            TimeZoneIdentifier,
                            TimeZoneBaseUtcOffset
                        });
                }
                return _columnDescriptors;
            }
        }

        public override bool PersistChanges {
            get { return true; }
        }

        public override bool? PrimaryKeyAutoNumberOverride {
            get { return false; }
        }
    }
}
