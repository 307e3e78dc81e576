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
    /// <see cref="_TableName">Feed_Portlet</see>.
    /// </summary>
    /// <remarks>
    /// This class is not intended to be instantiated directly but instead through generated code
    /// within this <see cref="ISecuredDataAccessor">SecuredDataAccessor</see>.
    /// </remarks>
    [CLSCompliant(false)]
    public class FeedPortletEntity : EntityBase
    {
        /// <summary>
        /// Limits the two relation name checks to the first read of Instance.
        /// </summary>
        private static Boolean _performedSanityCheck;

        /// <summary>
        /// Name of entity.
        /// </summary>
        public const String _TableName = "Feed_Portlet";
        /// <summary>
        /// Relation to parent entity <see cref="CustomPortletEntity._TableName">Custom_Portlet</see> as LINQ foreign key.
        /// </summary>
        public const String RelationToCustomPortlet = "FK_Feed_Portlet__Custom_Portlet";
        /// <summary>
        /// Relation to parent entity <see cref="FeedChannelEntity._TableName">Feed_Channel</see> as LINQ foreign key.
        /// </summary>
        public const String RelationToFeedChannel = "FK_Feed_Portlet__Feed_Channel";

        /// <summary>
        /// <para>Cached column metadata.</para>
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Provides an accessor to the one instance of <see cref="FeedPortletEntity"/>.
        /// </summary>
        public static FeedPortletEntity Instance
        {
            // Checks the foreign key names to Custom_Portlet and to Feed_Channel before handing
            // out the singleton.
            get
            {
                // The flag is set before the checks run, so a failure throws only once; there is
                // no lock.
                if (!_performedSanityCheck)
                {
                    // This sanity check verifies whether FK name has changed since code
                    // was generated. If that's true then the LINQ query could call
                    // the wrong constraint name and produce bad results.
                    _performedSanityCheck = true;
                    // Arguments are child table, child column, parent table, parent key.
                    var ck = DataSetTools.BuildRelationName(_TableName, CustomPortletKey, "Custom_Portlet", CustomPortletEntity.CustomPortletKey);
                    // An ordinal, case-sensitive comparison.
                    if (String.Compare(RelationToCustomPortlet, ck, StringComparison.Ordinal) != 0)
                    {
                        // If this check fails, the Feed_Channel check below is skipped for good,
                        // because the flag is already set.
                        throw new InvalidOperationException(nameof(RelationToCustomPortlet));
                    }
                    // Builds the expected name for the relation to Feed_Channel in the same
                    // argument order.
                    ck = DataSetTools.BuildRelationName(_TableName, FeedChannelKey, "Feed_Channel", FeedChannelEntity.FeedChannelKey);
                    // An ordinal comparison against the stored Feed_Channel relation name.
                    if (String.Compare(RelationToFeedChannel, ck, StringComparison.Ordinal) != 0)
                    {
                        // The message names only the Feed_Channel relation constant.
                        throw new InvalidOperationException(nameof(RelationToFeedChannel));
                    }
                }
                // Reached once both checks have passed, or on any read after the first.
                return _instance;
            }
        }
        
        /// <summary>
        /// Constructor.
        /// </summary>
        private FeedPortletEntity()
        {
        }
        /// <summary>
        /// <para>Defines multiple foreign key relationships for this entity.</para>
        /// </summary>
        public override void AddRelations(DataSet ds)
        {
            // This relation needs Custom_Portlet to be in the DataSet.
            DataSetTools.AddRelation(ds, "Custom_Portlet", CustomPortletEntity.CustomPortletKey, _TableName, CustomPortletKey);
            // This relation needs Feed_Channel to be in the DataSet.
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
        public override string PrimaryKeyName => FeedPortletKey;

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
                    // Holds both foreign keys, so that each row links one portlet to one channel.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        FeedPortletKey,
                        UpdateStaffKey,
                        UpdateDateUtc,
                        CustomPortletKey,
                        FeedChannelKey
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
        [NotNull] private static readonly FeedPortletEntity _instance = new FeedPortletEntity();

        /// <summary>
        /// <para>The key field that uniquely identifies each row in the table.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor FeedPortletKey = new DataColumnDescriptor("feed_portlet_KEY", SqlDbType.Int, /*size*/10, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.None);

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
        /// <para>FK referring to custom_portlet.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor CustomPortletKey = new DataColumnDescriptor("custom_portlet_KEY", SqlDbType.Int, /*size*/10, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.None);

        /// <summary>
        /// <para>FK referring to feed_channel.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor FeedChannelKey = new DataColumnDescriptor("feed_channel_KEY", SqlDbType.Int, /*size*/10, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.None);
        
        #endregion
    }
}
