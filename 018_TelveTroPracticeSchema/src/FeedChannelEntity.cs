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
    /// <see cref="_TableName">Feed_Channel</see>.
    /// </summary>
    /// <remarks>
    /// This class is not intended to be instantiated directly but instead through generated code
    /// within this <see cref="ISecuredDataAccessor">SecuredDataAccessor</see>.
    /// </remarks>
    [CLSCompliant(false)]
    public class FeedChannelEntity : EntityBase
    {
        /// <summary>
        /// Name of entity.
        /// </summary>
        public const String _TableName = "Feed_Channel";

        /// <summary>
        /// <para>Cached column metadata.</para>
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Provides an accessor to the one instance of <see cref="FeedChannelEntity"/>.
        /// </summary>
        public static FeedChannelEntity Instance => _instance;

        /// <summary>
        /// Constructor.
        /// </summary>
        private FeedChannelEntity()
        {
        }

        /// <summary>
        /// <para>Gets the entity name used as a key in some collections.</para>
        /// </summary>
        public override string TableName => _TableName;

        /// <summary>
        /// <para>Gets the name of the primary key within this entity.</para>
        /// </summary>
        [NotNull]
        public override string PrimaryKeyName => FeedChannelKey;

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
            new RelatedTableEntry("Feed_Channel_Item", "feed_channel_KEY", _TableName, FeedChannelKey),
            new RelatedTableEntry("Feed_Portlet", "feed_channel_KEY", _TableName, FeedChannelKey)
        });
        

        /// <summary>
        /// <para>An inner class for holding column metadata.</para>
        /// </summary>
        [NotNull]
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            // Built once and then shared across all callers through the static field.
            get
            {
                // No lock is taken, so concurrent first reads may build the collection twice; each
                // copy has the same nine descriptors, so the result does not depend on which
                // assignment wins.
                if (_columnDescriptors is null)
                {
                    // The order follows the convention of key first, then the audit columns, then
                    // the data columns; a column that is not listed here is left out of reads and
                    // saves.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        FeedChannelKey,
                        UpdateStaffKey,
                        UpdateDateUtc,
                        Url,
                        Link,
                        Title,
                        PublicationDate,
                        MinutesToLive,
                        ItemsToKeep
                    });
                }
				
                // Callers share this one instance, so changing it changes the column metadata for
                // every user of the entity.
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
        [NotNull] private static readonly FeedChannelEntity _instance = new FeedChannelEntity();

        /// <summary>
        /// <para>The key field that uniquely identifies each row in the table.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor FeedChannelKey = new DataColumnDescriptor("feed_channel_KEY", SqlDbType.Int, /*size*/10, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.None);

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
        /// <para>URL of RSS feed.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor Url = new DataColumnDescriptor("url", SqlDbType.NVarChar, /*size*/2048, /*decimal places, if applicable*/0, /*collation*/ String.Intern("Latin1_General_CS_AS"), /*default value*/"", /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>Provides a reference URL to the RSS feed.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor Link = new DataColumnDescriptor("link", SqlDbType.NVarChar, /*size*/1073741823, /*decimal places, if applicable*/0, /*collation*/ String.Intern("Latin1_General_CI_AS"), /*default value*/"", /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>Channel title as returned by rss feed.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor Title = new DataColumnDescriptor("title", SqlDbType.NVarChar, /*size*/500, /*decimal places, if applicable*/0, /*collation*/ String.Intern("Latin1_General_CS_AS"), /*default value*/"", /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>Gets datetime of when this channel was last updated.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor PublicationDate = new DataColumnDescriptor("publication_date", SqlDbType.DateTime, /*size*/23, /*decimal places, if applicable*/3, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>Time that each item in this channel is valid.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor MinutesToLive = new DataColumnDescriptor("minutes_to_live", SqlDbType.Int, /*size*/10, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>Number of items to keep for this feed</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor ItemsToKeep = new DataColumnDescriptor("items_to_keep", SqlDbType.Int, /*size*/10, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.None);
        
        #endregion
    }
}
