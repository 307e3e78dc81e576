using System;
using System.Data;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

using JetBrains.Annotations;




namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Provides metadata and data access to entity
    /// <see cref="_TableName">Feed_Channel_Item_Staff_Read</see>.
    /// </summary>
    /// <remarks>
    /// This class is not intended to be instantiated directly but instead through generated code
    /// within this <see cref="ISecuredDataAccessor">SecuredDataAccessor</see>.
    /// </remarks>
    [CLSCompliant(false)]
    public class FeedChannelItemStaffReadEntity : EntityBase
    {
        /// <summary>
        /// Limits the two relation name checks to the first read of Instance.
        /// </summary>
        private static Boolean _performedSanityCheck;

        /// <summary>
        /// Name of entity.
        /// </summary>
        public const String _TableName = "Feed_Channel_Item_Staff_Read";
        /// <summary>
        /// Relation to parent entity <see cref="FeedChannelItemEntity._TableName">Feed_Channel_Item</see> as LINQ foreign key.
        /// </summary>
        public const String RelationToFeedChannelItem = "FK_Feed_Channel_Item_Staff_Read__Feed_Channel_Item";
        /// <summary>
        /// Relation to parent entity Staff as LINQ foreign key.
        /// </summary>
        public const String RelationToStaff = "FK_Feed_Channel_Item_Staff_Read__Staff";

        /// <summary>
        /// <para>Cached column metadata.</para>
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Provides an accessor to the one instance of <see cref="FeedChannelItemStaffReadEntity"/>.
        /// </summary>
        public static FeedChannelItemStaffReadEntity Instance
        {
            // Checks both foreign key names, the one to the item and the one to Staff, before
            // handing out the singleton.
            get
            {
                // The flag is set before either check, so an exception is thrown only on the first
                // read; there is no lock.
                if (!_performedSanityCheck)
                {
                    // This sanity check verifies whether FK name has changed since code
                    // was generated. If that's true then the LINQ query could call
                    // the wrong constraint name and produce bad results.
                    _performedSanityCheck = true;
                    // Arguments are child table, child column, parent table, parent key.
                    var ck = DataSetTools.BuildRelationName(_TableName, FeedChannelItemKey, "Feed_Channel_Item", FeedChannelItemEntity.FeedChannelItemKey);
                    // An ordinal comparison is used, so a name that differs only in case still
                    // fails.
                    if (String.Compare(RelationToFeedChannelItem, ck, StringComparison.Ordinal) != 0)
                    {
                        // If this check fails, the check against Staff below never runs, and
                        // because the flag is already set it is never run later either.
                        throw new InvalidOperationException(nameof(RelationToFeedChannelItem));
                    }
                    // The Staff parent key is passed as the literal "staff_KEY", so the check
                    // depends on the Staff table keeping that column name.
                    ck = DataSetTools.BuildRelationName(_TableName, StaffKey, "Staff", "staff_KEY");
                    // An ordinal, case-sensitive comparison against the stored Staff relation
                    // name.
                    if (String.Compare(RelationToStaff, ck, StringComparison.Ordinal) != 0)
                    {
                        // The message names only the Staff relation constant.
                        throw new InvalidOperationException(nameof(RelationToStaff));
                    }
                }
                // Reached once both checks have passed, or on any read after the first.
                return _instance;
            }
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        private FeedChannelItemStaffReadEntity()
        {
        }
        /// <summary>
        /// <para>Defines multiple foreign key relationships for this entity.</para>
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            // This relation needs Feed_Channel_Item to be in the DataSet.
            DataSetTools.AddRelation(ds, "Feed_Channel_Item", FeedChannelItemEntity.FeedChannelItemKey, _TableName, FeedChannelItemKey);
            // This relation needs a Staff table with a staff_KEY column in the DataSet; the Staff
            // parent key here is the same literal used in the check above.
            DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, StaffKey);
        }
        
        /// <summary>
        /// <para>Gets the entity name used as a key in some collections.</para>
        /// </summary>
        public override string TableName => _TableName;

        /// <summary>
        /// <para>Gets the name of the primary key within this entity.</para>
        /// </summary>
        [NotNull]
        public override string PrimaryKeyName => FeedChannelItemStaffReadKey;

        /// <summary>
        /// <para>Gets the source of the records that are read for this entity. This tool does not support multiple schema owners.</para>
        /// </summary>
        [NotNull]
        public override string ReadSource => _TableName;

        /// <summary>
        /// <para>An inner class for holding column metadata.</para>
        /// </summary>
        [NotNull]
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            // Built once and then shared through the static field.
            get
            {
                // There is no lock; a race only rebuilds the same five descriptors.
                if (_columnDescriptors is null)
                {
                    // Holds both foreign keys, item and staff, so that each read mark records
                    // which staff member read which item.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        FeedChannelItemStaffReadKey,
                        UpdateStaffKey,
                        UpdateDateUtc,
                        FeedChannelItemKey,
                        StaffKey
                    });
                }
				
                // Every caller gets the same cached collection.
                return _columnDescriptors;
            }
        }

        /// <summary>
        /// <para>Whether to update this entity regularly. If your tables obey conventions for fields like
        /// update_date or update_staff, then this tool can track your records through the use of a status bar.</para>
        /// </summary>
        public override Boolean PersistChanges => true;

        /// <summary>
        /// <para>Whether primary keys of this entity are auto-number set after save. Certain systems may not use auto-number for
        /// their PKs.</para>
        /// </summary>
        public override Boolean? PrimaryKeyAutoNumberOverride => false;

        #region Fields
        /// <summary>
        /// <para>Provides a handle to the entity's single instance of this class.</para>
        /// </summary>
        [NotNull] private static readonly FeedChannelItemStaffReadEntity _instance = new FeedChannelItemStaffReadEntity();

        /// <summary>
        /// <para>The key field that uniquely identifies each row in the table.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor FeedChannelItemStaffReadKey = new DataColumnDescriptor("feed_channel_item_staff_read_KEY", SqlDbType.Int, /*size*/10, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>Reference to staff who updated this record.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, /*size*/10, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

        /// <summary>
        /// <para>Date and time that this record was last updated in UTC.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, /*size*/23, /*decimal places, if applicable*/3, /*collation*/ null, /*default value*/DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);

        /// <summary>
        /// <para>FK to feed_channel_item.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor FeedChannelItemKey = new DataColumnDescriptor("feed_channel_item_KEY", SqlDbType.Int, /*size*/10, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>FK to staff.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor StaffKey = new DataColumnDescriptor("staff_KEY", SqlDbType.Int, /*size*/10, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.None);
        
        #endregion
    }
}
