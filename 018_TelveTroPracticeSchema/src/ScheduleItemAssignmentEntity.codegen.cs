/*
 * Describes the Schedule_Item_Assignment table, which links a schedule item to a staff member, and
 * produces history identities for its rows. On first access, Instance checks that both
 * relation-name constants match the names DataSetTools builds, and AddRelations creates those same
 * two relations in a DataSet. Rows are read from Schedule_Item_Assignment_View, PersistChanges is
 * true, and four columns are flagged ReadOnly. GetHistory hands each history row to
 * GetHistoryIdentity, which labels the row by its key and by the assigned staff member's id and
 * description queried from Staff.
 */
using System;
using System.Data;
using System.Data.Common;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    ///     Gateway for Schedule_Item_Assignment table C#
    /// </summary>
    [CLSCompliant(false)]
    public class ScheduleItemAssignmentEntity : EntityBase
    {
        /// <summary>
        /// The minimum and maximum bound the rank range these constants describe. The unranked
        /// value is one above the maximum, and both rank columns default to that same 999999999.
        /// </summary>
        public const int ScheduleItemAssignmentRankMinimum = 1;
        public const int ScheduleItemAssignmentRankUnranked = 999999999;
        public const int ScheduleItemAssignmentRankMaximum = 999999998;
        /// <summary>
        /// Set before the first comparison, so Instance checks the relation names on its first
        /// access only.
        /// </summary>
        private static bool _performedSanityCheck;
        public const string _TableName = "Schedule_Item_Assignment";

        public const string RelationToScheduleItem = "FK_Schedule_Item_Assignment__Schedule_Item";
        /// <summary>
        /// Checked against a name built with the literal staff_KEY as Staff's key column, since no
        /// Staff descriptor is referenced.
        /// </summary>
        public const string RelationToStaff = "FK_Schedule_Item_Assignment__Staff";
        private static readonly ScheduleItemAssignmentEntity _instance = new ScheduleItemAssignmentEntity();
        public static ScheduleItemAssignmentEntity Instance
        {
            get
            {
                if (!_performedSanityCheck)
                {
                    _performedSanityCheck = true;
                    // Each constant is compared ordinally with the name DataSetTools builds. The
                    // first mismatch throws an InvalidOperationException whose message is that
                    // constant's name, so the Staff check is skipped when the Schedule_Item check
                    // fails.
                    if (String.Compare(ScheduleItemAssignmentEntity.RelationToScheduleItem, DataSetTools.BuildRelationName(ScheduleItemAssignmentEntity._TableName, 
                        ScheduleItemAssignmentEntity.ScheduleItemKey, 
                        "Schedule_Item",
                        ScheduleItemEntity.ScheduleItemKey), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToScheduleItem");
                    }
                    if (String.Compare(ScheduleItemAssignmentEntity.RelationToStaff, DataSetTools.BuildRelationName(ScheduleItemAssignmentEntity._TableName, 
                        ScheduleItemAssignmentEntity.StaffKey, 
                        "Staff",
                        "staff_KEY"), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToStaff");
                    }

                }
                return _instance;
            }
        }

        private static DataColumnDescriptorCollection _columnDescriptors;

        #region Static DataColumnDescriptors
        public static readonly DataColumnDescriptor ScheduleItemAssignmentKey = new DataColumnDescriptor( 
            "schedule_item_assignment_KEY", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.None 
        );
        /// <summary>
        /// Nullable with a default of 0, whereas StaffKey is not Nullable and defaults to
        /// DBNull.Value.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor( 
            "update__staff_KEY", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            0,
            DataColumnDescriptorOptions.Nullable 
        );
        public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor( 
            "staff_KEY", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.None 
        );
        public static readonly DataColumnDescriptor ScheduleItemKey = new DataColumnDescriptor( 
            "schedule_item_KEY", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.None 
        );
        /// <summary>
        /// Passes 9 and 2 as its numeric arguments and defaults to 0.0.
        /// ScheduleItemAssignmentAssignedHours below has the same shape but is ReadOnly.
        /// </summary>
        public static readonly DataColumnDescriptor BudgetedHours = new DataColumnDescriptor( 
            "budgeted_hours", 
            System.Data.SqlDbType.Decimal, 
            9,
            2,
            null,
            0.0,
            DataColumnDescriptorOptions.None 
        );
        public static readonly DataColumnDescriptor ScheduleItemAssignmentRank = new DataColumnDescriptor( 
            "schedule_item_assignment_rank", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            999999999,
            DataColumnDescriptorOptions.None 
        );
        /// <summary>
        /// ReadOnly counterpart of the rank column, with the same unranked default.
        /// </summary>
        public static readonly DataColumnDescriptor ScheduleItemAssignmentActiveRank = new DataColumnDescriptor( 
            "schedule_item_assignment_active_rank", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            999999999,
            DataColumnDescriptorOptions.ReadOnly 
        );
        public static readonly DataColumnDescriptor IsPrimaryAssignment = new DataColumnDescriptor( 
            "is_primary_assignment", 
            System.Data.SqlDbType.Bit, 
            1,
            0,
            null,
            false,
            DataColumnDescriptorOptions.None 
        );
        public static readonly DataColumnDescriptor BudgetedBasedOnTasks = new DataColumnDescriptor( 
            "budgeted_based_on_tasks", 
            System.Data.SqlDbType.Bit, 
            1,
            0,
            null,
            false,
            DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ReadOnly 
        );
        public static readonly DataColumnDescriptor ScheduleItemAssignmentAssignedHours = new DataColumnDescriptor( 
            "schedule_item_assignment_assigned_hours", 
            System.Data.SqlDbType.Decimal, 
            9,
            2,
            null,
            0.0,
            DataColumnDescriptorOptions.ReadOnly 
        );
        public static readonly DataColumnDescriptor TaskAssignedCount = new DataColumnDescriptor( 
            "task_assigned_count", 
            System.Data.SqlDbType.Int, 
            10,
            0,
            null,
            System.DBNull.Value,
            DataColumnDescriptorOptions.Nullable | DataColumnDescriptorOptions.ReadOnly 
        );
        #endregion

        /// <summary>
        /// Delegates to GetStandardHistory, passing a lambda that closes over context so that each
        /// history row is labelled by GetHistoryIdentity.
        /// </summary>
        public override void GetHistory( HistoryContext context, Expression restriction, History parent )
        {
            GetStandardHistory( context, restriction, r => this.GetHistoryIdentity( context, r ) );
        }

        private HistoryIdentity GetHistoryIdentity( HistoryContext context, DataRow historyRow )
        {
            // pk stays null when PrimaryKeyName is empty. Here PrimaryKeyName is
            // ScheduleItemAssignmentKey, so the key is formatted as text with the data service's
            // format provider.
            var pk = (string)null;

            if ( !string.IsNullOrEmpty( this.PrimaryKeyName ) )
            {
                pk = Convert.ToString( historyRow[ this.PrimaryKeyName ], context.DataService.GetFormatProvider() );
            }
            // Unboxes staff_KEY directly, so the row must hold an Int32 there; a DBNull value
            // would make the cast throw InvalidCastException.
            Int32 staffKey = (Int32)historyRow[ StaffKey ];
            // Queries Staff for this staff key, redefines Description as StaffId, a separator and
            // Description, keeps only that column and reads one value. For StaffId S01 and
            // Description Audit lead, the id is "S01 - Audit lead". A non-string result such as
            // null becomes the empty string.
            string id = context.DataService.QueryScalar(
                        Entities.Staff
                            .Restrict( Fields.StaffKey == staffKey )
                            .Redefine( Fields.Description, Fields.StaffId + " - " + Fields.Description )
                            .DropAllBut( Fields.Description )
                    ) as string??string.Empty;
            // The identity carries this entity, the key text, which may be null, and the staff
            // label.
            return new HistoryIdentity(this, pk, id);
        }

        #region Entity Implementation
        private ScheduleItemAssignmentEntity()
        {
        }

        /// <summary>
        /// Adds the two relations that Instance verifies by name: Schedule_Item's key to
        /// ScheduleItemKey, and Staff's staff_KEY column to StaffKey.
        /// </summary>
        public override void AddRelations( DataSet ds )
        {
            DataSetTools.AddRelation( ds, "Schedule_Item", ScheduleItemEntity.ScheduleItemKey, _TableName, ScheduleItemKey);
            DataSetTools.AddRelation( ds, "Staff", "staff_KEY", _TableName, StaffKey);
        }

        public override string TableName
        {
            get
            {
                return _TableName;
            }
        }

        public override string PrimaryKeyName
        {
            get
            {
                return ScheduleItemAssignmentKey;
            }
        }

        public override string ReadSource
        {
            get
            {
                // Reads use the view, while TableName keeps the base table name.
                return "Schedule_Item_Assignment_View";
            }
        }

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Cached after the first call. IsPrimaryAssignment is listed here before
                // ScheduleItemAssignmentActiveRank, so the collection's order differs from the
                // order in which the fields are declared.
                if( _columnDescriptors == null )
                   _columnDescriptors = new DataColumnDescriptorCollection(
                        new DataColumnDescriptor[]
                            {
                                    ScheduleItemAssignmentKey
                                    ,UpdateStaffKey
                                    ,StaffKey
                                    ,ScheduleItemKey
                                    ,BudgetedHours
                                    ,ScheduleItemAssignmentRank
                                    ,IsPrimaryAssignment
                                    ,ScheduleItemAssignmentActiveRank
                                    ,BudgetedBasedOnTasks
                                    ,ScheduleItemAssignmentAssignedHours
                                    ,TaskAssignedCount
                           });
                return _columnDescriptors;
            }
        }

        public override bool PersistChanges
        {
            get
            {
                return true;
            }
        }

        public override Boolean? PrimaryKeyAutoNumberOverride
        {
            get
            {
                return false;
            }
        }

        #endregion

    }
}
