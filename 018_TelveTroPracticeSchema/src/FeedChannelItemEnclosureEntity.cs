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
    /// <see cref="_TableName">Feed_Channel_Item_Enclosure</see>.
    /// </summary>
    /// <remarks>
    /// This class is not intended to be instantiated directly but instead through generated code
    /// within this <see cref="ISecuredDataAccessor">SecuredDataAccessor</see>.
    /// </remarks>
    [CLSCompliant(false)]
    public class FeedChannelItemEnclosureEntity : EntityBase
    {
        /// <summary>
        /// Set on the first read of Instance so that the relation name check runs at most once per
        /// process, even if it throws.
        /// </summary>
        private static Boolean _performedSanityCheck;

        /// <summary>
        /// Name of entity.
        /// </summary>
        public const String _TableName = "Feed_Channel_Item_Enclosure";
        /// <summary>
        /// Relation to parent entity <see cref="FeedChannelItemEntity._TableName">Feed_Channel_Item</see> as LINQ foreign key.
        /// </summary>
        public const String RelationToFeedChannelItem = "FK_Feed_Channel_Item_Enclosure__Feed_Channel_Item";

        /// <summary>
        /// <para>Cached column metadata.</para>
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Provides an accessor to the one instance of <see cref="FeedChannelItemEnclosureEntity"/>.
        /// </summary>
        public static FeedChannelItemEnclosureEntity Instance
        {
            // The first access checks that the stored foreign key name still matches the name
            // built from the table and column names, and only then hands out the singleton.
            get
            {
                // The flag is set before the check runs, so after one failed check, later reads
                // return the instance with no exception; the check is not locked either.
                if (!_performedSanityCheck)
                {
                    // This sanity check verifies whether FK name has changed since code
                    // was generated. If that's true then the LINQ query could call
                    // the wrong constraint name and produce bad results.
                    _performedSanityCheck = true;
                    // The name is built from the child table, the child column, the parent table
                    // and the parent key, in that order; swapping the arguments gives a different
                    // name and makes the check fail.
                    var ck = DataSetTools.BuildRelationName(_TableName, FeedChannelItemKey, "Feed_Channel_Item", FeedChannelItemEntity.FeedChannelItemKey);
                    // An ordinal comparison is used so that a difference in case alone also counts
                    // as a mismatch.
                    if (String.Compare(RelationToFeedChannelItem, ck, StringComparison.Ordinal) != 0)
                    {
                        // The exception message is only the constant's name, which points to the
                        // relation whose stored name differs from the built one.
                        throw new InvalidOperationException(nameof(RelationToFeedChannelItem));
                    }
                }
                // This is reached without an exception on the first successful check and on every
                // read after it.
                return _instance;
            }
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        private FeedChannelItemEnclosureEntity()
        {
        }
        /// <summary>
        /// <para>Defines multiple foreign key relationships for this entity.</para>
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            // The parent table is Feed_Channel_Item, and the child column is this entity's
            // feed_channel_item_KEY; the call expects the parent table to be in the DataSet
            // already.
            DataSetTools.AddRelation(ds, "Feed_Channel_Item", FeedChannelItemEntity.FeedChannelItemKey, _TableName, FeedChannelItemKey);
        }
        
        /// <summary>
        /// <para>Gets the entity name used as a key in some collections.</para>
        /// </summary>
        public override string TableName => _TableName;

        /// <summary>
        /// <para>Gets the name of the primary key within this entity.</para>
        /// </summary>
        [NotNull]
        public override string PrimaryKeyName => FeedChannelItemEnclosureKey;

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
            // Built once and then shared by all callers through the static field.
            get
            {
                // There is no lock; a race between threads can only build the same seven
                // descriptors twice.
                if (_columnDescriptors is null)
                {
                    // Includes the foreign key to the item, so that saves keep each enclosure tied
                    // to its parent item.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        FeedChannelItemEnclosureKey,
                        UpdateStaffKey,
                        UpdateDateUtc,
                        FeedChannelItemKey,
                        Title,
                        Url,
                        Type
                    });
                }
				
                // The same cached instance is returned every time.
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
        [NotNull] private static readonly FeedChannelItemEnclosureEntity _instance = new FeedChannelItemEnclosureEntity();

        /// <summary>
        /// <para>The key field that uniquely identifies each row in the table.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor FeedChannelItemEnclosureKey = new DataColumnDescriptor("feed_channel_item_enclosure_KEY", SqlDbType.Int, /*size*/10, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.None);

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
        /// <para>Title of feed item.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor Title = new DataColumnDescriptor("title", SqlDbType.NVarChar, /*size*/500, /*decimal places, if applicable*/0, /*collation*/ String.Intern("Latin1_General_CS_AS"), /*default value*/"", /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>URL of refrenced feed item/s</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor Url = new DataColumnDescriptor("url", SqlDbType.NVarChar, /*size*/2048, /*decimal places, if applicable*/0, /*collation*/ String.Intern("Latin1_General_CS_AS"), /*default value*/"", /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>@Type is a technical mime type, For example, Text, HTML, Image/Gif, Sound/Wave or Program Application.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor Type = new DataColumnDescriptor("type", SqlDbType.NVarChar, /*size*/30, /*decimal places, if applicable*/0, /*collation*/ String.Intern("Latin1_General_CS_AS"), /*default value*/"", /*options*/ DataColumnDescriptorOptions.None);
        
        #endregion
    }
}
