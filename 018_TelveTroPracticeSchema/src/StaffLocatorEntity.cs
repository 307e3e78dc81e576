/*
 * Describes the Staff_Locator table, whose rows refer to a Staff row and may refer to a
 * Staff_Locator_Status row. The shared instance is reached only through Instance. On its first
 * read, Instance checks that the two relation-name constants equal what
 * DataSetTools.BuildRelationName derives from the same table and key pairs. AddRelations then adds
 * those two relations to a DataSet. Column descriptors are static and are gathered into a lazily
 * built collection for EntityBase.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
    public class StaffLocatorEntity : EntityBase
    {
        /// <summary>
        /// Shared by every read of Instance, and set to true on the first read whether or not the
        /// check passes.
        /// </summary>
        private static bool _performedSanityCheck;
        private static readonly StaffLocatorEntity _instance = new StaffLocatorEntity();
        public const string _TableName = "Staff_Locator";

        public static StaffLocatorEntity Instance
        {
            get
            {
                // By the time this getter runs, type initialization has finished. The descriptors
                // of this type and of the Staff and status entities are therefore set when they
                // are compared below.
                if (!_performedSanityCheck)
                {
                    // Set before the comparisons, so if one of them throws, later reads skip the
                    // check and return the instance.
                    _performedSanityCheck = true;
                    // ReSharper disable ConditionIsAlwaysTrueOrFalse
                    if (String.Compare(RelationToStaff, DataSetTools.BuildRelationName(_TableName, StaffKey, StaffEntity._TableName, StaffEntity.StaffKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException("RelationToStaff");
                    // Same ordinal test for the status relation. A mismatch throws with the
                    // constant's name as the message.
                    if (String.Compare(RelationToStaffLocatorStatus, DataSetTools.BuildRelationName(_TableName, StaffLocatorStatusKey, StaffLocatorStatusEntity._TableName, StaffLocatorStatusEntity.StaffLocatorStatusKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException("RelationToStaffLocatorStatus");
                    // ReSharper restore ConditionIsAlwaysTrueOrFalse
                }
                return _instance;
            }
        }

        /// <summary>
        /// Each constant must equal BuildRelationName(this table, foreign-key column, referenced
        /// table, referenced key) exactly under ordinal comparison. Otherwise the first Instance
        /// read throws.
        /// </summary>
        public const string RelationToStaff = "FK_Staff_Locator__Staff";
        public const string RelationToStaffLocatorStatus = "FK_Staff_Locator__Staff_Locator_Status";

        public static readonly DataColumnDescriptor StaffLocatorKey = new DataColumnDescriptor("staff_locator_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>
        /// Unlike StaffKey, this foreign key allows DBNull, so a row may have no status.
        /// </summary>
        public static readonly DataColumnDescriptor StaffLocatorStatusKey = new DataColumnDescriptor("staff_locator_status_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        public static readonly DataColumnDescriptor ReturningUtc = new DataColumnDescriptor("returning_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        /// <summary>
        /// 1073741823 is the length SQL Server reports for nvarchar(max). The column defaults to an
        /// empty string rather than DBNull.
        /// </summary>
        public static readonly DataColumnDescriptor Comments = new DataColumnDescriptor("comments", SqlDbType.NVarChar, 1073741823, 0, String.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);

        private StaffLocatorEntity()
        {
        }

        /// <summary>
        /// Adds one relation per foreign key. Each call passes the referenced table and key first
        /// and this table and its column last, the reverse of the argument order used in the name
        /// check.
        /// </summary>
        public override void AddRelations([NotNull] System.Data.DataSet ds)
        {
            DataSetTools.AddRelation(ds, StaffEntity._TableName, StaffEntity.StaffKey, _TableName, StaffKey);
            DataSetTools.AddRelation(ds, StaffLocatorStatusEntity._TableName, StaffLocatorStatusEntity.StaffLocatorStatusKey, _TableName, StaffLocatorStatusKey);
        }

        public override string TableName => _TableName;

        public override string PrimaryKeyName => StaffLocatorKey;

        public override string ReadSource => _TableName; 

        private static DataColumnDescriptorCollection _columnDescriptors;
        public override DataColumnDescriptorCollection ColumnDescriptors =>
            _columnDescriptors ?? (_columnDescriptors =
                new DataColumnDescriptorCollection(
                    new[]
                    {
                        StaffLocatorKey,
                        UpdateStaffKey,
                        UpdateDateUtc,
                        StaffKey,
                        StaffLocatorStatusKey,
                        ReturningUtc,
                        Comments,
                    }));

        public override bool PersistChanges => true;
    }
}
