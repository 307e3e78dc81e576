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
    /// <see cref="_TableName">Feed_Channel_Item</see>.
    /// </summary>
    /// <remarks>
    /// This class is not intended to be instantiated directly but instead through generated code
    /// within this <see cref="ISecuredDataAccessor">SecuredDataAccessor</see>.
    /// </remarks>
    [CLSCompliant(false)]
    public class FeedChannelItemEntity : EntityBase
    {
        /// <summary>
        /// Ensures the relation name check below runs only on the first read of Instance.
        /// </summary>
        private static Boolean _performedSanityCheck;

        /// <summary>
        /// Name of entity.
        /// </summary>
        public const String _TableName = "Feed_Channel_Item";
        /// <summary>
        /// Relation to parent entity <see cref="FeedChannelEntity._TableName">Feed_Channel</see> as LINQ foreign key.
        /// </summary>
        public const String RelationToFeedChannel = "FK_Feed_Channel_Item__Feed_Channel";

        /// <summary>
        /// <para>Cached column metadata.</para>
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Provides an accessor to the one instance of <see cref="FeedChannelItemEntity"/>.
        /// </summary>
        public static FeedChannelItemEntity Instance
        {
            // Before the singleton is handed out, this checks that the stored name for the
            // relation to Feed_Channel matches the name built from the schema metadata.
            get
            {
                // The flag is set before the check, so a failed check throws only once; later
                // reads return the instance without checking again.
                if (!_performedSanityCheck)
                {
                    // This sanity check verifies whether FK name has changed since code
                    // was generated. If that's true then the LINQ query could call
                    // the wrong constraint name and produce bad results.
                    _performedSanityCheck = true;
                    // Arguments go child table, child column, parent table, parent key; this is
                    // the same order used by the other entities' checks.
                    var ck = DataSetTools.BuildRelationName(_TableName, FeedChannelKey, "Feed_Channel", FeedChannelEntity.FeedChannelKey);
                    // An ordinal comparison is used, so even a difference in case counts as a
                    // mismatch.
                    if (String.Compare(RelationToFeedChannel, ck, StringComparison.Ordinal) != 0)
                    {
                        // Only the constant's name goes into the message, which identifies the
                        // relation that failed.
                        throw new InvalidOperationException(nameof(RelationToFeedChannel));
                    }
                }
                // Reached once the check has passed, or on any read after the first.
                return _instance;
            }
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        private FeedChannelItemEntity()
        {
        }
        /// <summary>
        /// <para>Defines multiple foreign key relationships for this entity.</para>
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            // Feed_Channel is the parent table in this relation and feed_channel_KEY is the child
            // column; the parent table has to be present in the DataSet.
            DataSetTools.AddRelation(ds, "Feed_Channel", FeedChannelEntity.FeedChannelKey, _TableName, FeedChannelKey);
        }
        
        /// <summary>
        /// <para>Gets the entity name used as a key in some collections.</para>
        /// </summary>
        public override string TableName => _TableName;

        /// <summary>
        /// <para>Gets the name of the primary key within this entity.</para>
        /// </summary>
        [NotNull]
        public override string PrimaryKeyName => FeedChannelItemKey;

        /// <summary>
        /// <para>Gets the source of the records that are read for this entity. This tool does not support multiple schema owners.</para>
        /// </summary>
        [NotNull]
        public override string ReadSource => _TableName;

        /// <summary>
        /// <para>Information about table relationships.</para>
        /// </summary>
        [NotNull]
        public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
        {
            new RelatedTableEntry("Feed_Channel_Item_Enclosure", "feed_channel_item_KEY", _TableName, FeedChannelItemKey),
            new RelatedTableEntry("Feed_Channel_Item_Staff_Read", "feed_channel_item_KEY", _TableName, FeedChannelItemKey)
        });
        

        /// <summary>
        /// <para>An inner class for holding column metadata.</para>
        /// </summary>
        [NotNull]
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            // Built once and then shared through the static field.
            get
            {
                // There is no locking; a race can only rebuild the same nine descriptors.
                if (_columnDescriptors is null)
                {
                    // The GUID, content and original publication date columns are listed here so
                    // that they take part in reads.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        FeedChannelItemKey,
                        UpdateStaffKey,
                        UpdateDateUtc,
                        FeedChannelKey,
                        FeedChannelItemGuid,
                        Title,
                        Url,
                        Content,
                        OriginalPublicationDate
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
        [NotNull] private static readonly FeedChannelItemEntity _instance = new FeedChannelItemEntity();

        /// <summary>
        /// <para>The key field that uniquely identifies each row in the table.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor FeedChannelItemKey = new DataColumnDescriptor("feed_channel_item_KEY", SqlDbType.Int, /*size*/10, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.None);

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
        /// <para>FK refrencing feed_channel.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor FeedChannelKey = new DataColumnDescriptor("feed_channel_KEY", SqlDbType.Int, /*size*/10, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>GUID for a feed entry.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor FeedChannelItemGuid = new DataColumnDescriptor("feed_channel_item_guid", SqlDbType.UniqueIdentifier, /*size*/0, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>@Title    Title to use for the feed item/article.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor Title = new DataColumnDescriptor("title", SqlDbType.NVarChar, /*size*/500, /*decimal places, if applicable*/0, /*collation*/ String.Intern("Latin1_General_CS_AS"), /*default value*/"", /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>@Url url of the feed item/article.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor Url = new DataColumnDescriptor("url", SqlDbType.NVarChar, /*size*/2048, /*decimal places, if applicable*/0, /*collation*/ String.Intern("Latin1_General_CS_AS"), /*default value*/"", /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>@Content  Text/HTML to use for the content of the feed item/article.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor Content = new DataColumnDescriptor("content", SqlDbType.NVarChar, /*size*/1073741823, /*decimal places, if applicable*/0, /*collation*/ String.Intern("Latin1_General_CS_AS"), /*default value*/"", /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>@Original Publication Date    Date of publication for the item/article.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor OriginalPublicationDate = new DataColumnDescriptor("original_publication_date", SqlDbType.DateTime, /*size*/23, /*decimal places, if applicable*/3, /*collation*/ null, /*default value*/DBNull.Value, DataColumnDescriptorOptions.AllowDBNull);
        
        #endregion
    }
}
