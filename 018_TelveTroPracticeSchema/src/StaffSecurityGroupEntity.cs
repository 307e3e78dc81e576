/*
 * Describes Staff_Security_Group, whose rows pair a Staff key with a Security_Group key. Instance
 * checks once that the two relation-name constants equal the names BuildRelationName makes for
 * those key pairs. AddRelations adds both relations to a DataSet, and ColumnDescriptors exposes
 * the five static descriptors through a collection cached on first use.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
    public class StaffSecurityGroupEntity : EntityBase
    {
        /// <summary>
        /// Read and set only inside the Instance getter. Code in this class that uses _instance
        /// directly skips the check.
        /// </summary>
        private static bool _performedSanityCheck;
        private static readonly StaffSecurityGroupEntity _instance = new StaffSecurityGroupEntity();
        public const string _TableName = "Staff_Security_Group";

        public static StaffSecurityGroupEntity Instance
        {
            get
            {
                // For example, for the security group pair the built name must be exactly
                // FK_Staff_Security_Group__Security_Group, the value of RelationToSecurityGroup.
                // Otherwise an InvalidOperationException carrying that constant's name is thrown.
                if (!_performedSanityCheck)
                {
                    _performedSanityCheck = true;
                    // ReSharper disable ConditionIsAlwaysTrueOrFalse
                    if (String.Compare(RelationToSecurityGroup, DataSetTools.BuildRelationName(_TableName, SecurityGroupKey, SecurityGroupEntity._TableName, SecurityGroupEntity.SecurityGroupKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException("RelationToSecurityGroup");
                    if (String.Compare(RelationToStaff, DataSetTools.BuildRelationName(_TableName, StaffKey, StaffEntity._TableName, StaffEntity.StaffKey), StringComparison.Ordinal) != 0)
                        throw new InvalidOperationException("RelationToStaff");
                    // ReSharper restore ConditionIsAlwaysTrueOrFalse
                }
                return _instance;
            }
        }

        public const string RelationToSecurityGroup = "FK_Staff_Security_Group__Security_Group";
        public const string RelationToStaff = "FK_Staff_Security_Group__Staff";

        public static readonly DataColumnDescriptor StaffSecurityGroupKey = new DataColumnDescriptor("staff_security_group_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.AllowDbNull);
        /// <summary>
        /// StaffKey and SecurityGroupKey both use None, so neither allows DBNull, unlike the two
        /// update columns.
        /// </summary>
        public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        public static readonly DataColumnDescriptor SecurityGroupKey = new DataColumnDescriptor("security_group_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);

        private StaffSecurityGroupEntity()
        {
        }

        /// <summary>
        /// Relations are added in the same order in which the constants are checked: security group
        /// first, then staff.
        /// </summary>
        public override void AddRelations([NotNull] System.Data.DataSet ds)
        {
            DataSetTools.AddRelation(ds, SecurityGroupEntity._TableName, SecurityGroupEntity.SecurityGroupKey, _TableName, SecurityGroupKey);
            DataSetTools.AddRelation(ds, StaffEntity._TableName, StaffEntity.StaffKey, _TableName, StaffKey);
        }

        public override string TableName => _TableName;

        /// <summary>
        /// The row's own key, not either foreign key, is the primary key. HasIdentifier and
        /// IdentifierName are not overridden here.
        /// </summary>
        public override string PrimaryKeyName => StaffSecurityGroupKey;

        public override string ReadSource => _TableName; 

        private static DataColumnDescriptorCollection _columnDescriptors;
        public override DataColumnDescriptorCollection ColumnDescriptors =>
            _columnDescriptors ?? (_columnDescriptors =
                new DataColumnDescriptorCollection(
                    new[]
                    {
                        StaffSecurityGroupKey,
                        UpdateStaffKey,
                        UpdateDateUtc,
                        StaffKey,
                        SecurityGroupKey,
                    }));

        public override bool PersistChanges => true;
    }
}
