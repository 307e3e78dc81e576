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
    /// <see cref="_TableName">Event_Type</see>.
    /// </summary>
    /// <remarks>
    /// This class is not intended to be instantiated directly but instead through generated code
    /// within this <see cref="ISecuredDataAccessor">SecuredDataAccessor</see>.
    /// </remarks>
    [CLSCompliant(false)]
    public class EventTypeEntity : EntityBase
    {
        /// <summary>
        /// Name of entity.
        /// </summary>
        public const String _TableName = "Event_Type";

        /// <summary>
        /// <para>Cached column metadata.</para>
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Provides an accessor to the one instance of <see cref="EventTypeEntity"/>.
        /// </summary>
        public static EventTypeEntity Instance => _instance;

        /// <summary>
        /// Constructor.
        /// </summary>
        private EventTypeEntity()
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
        public override string PrimaryKeyName => EventTypeKey;

        /// <summary>
        /// <para>Gets the source of the records that are read for this entity. This tool does not support multiple schema owners.</para>
        /// </summary>
        [NotNull]
        public override string ReadSource => _TableName;

        /// <summary>
        /// Gets a value indicating whether the entity has a common, human identifier such as an invoice number.
        /// </summary>
        /// <value>Returns <see langword="true"/> if so, otherwise <see langword="false"/>.</value>
        public override bool HasIdentifier => true;

        /// <summary>
        /// Gets the name of a field normally used for a human identifier like an invoice number.
        /// </summary>
        /// <value>The name to use on select lists generated from this entity and for search queries.</value>
        public override string IdentifierName => Description;

        /// <summary>
        /// <para>Information about table relationships.</para>
        /// </summary>
        [NotNull]
        public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection(new[]
        {
            new RelatedTableEntry("Monitored_Event", "event_type_KEY", _TableName, EventTypeKey),
            new RelatedTableEntry("Recorded_Event", "event_type_KEY", _TableName, EventTypeKey)
        });
        

        /// <summary>
        /// <para>An inner class for holding column metadata.</para>
        /// </summary>
        [NotNull]
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            // Built on first read and then shared by every caller, because the field is static and
            // the collection is built only once per process.
            get
            {
                // The check is not locked, so two threads reading at the same moment may each
                // build a collection; both hold the same two descriptors, and the last assignment
                // wins.
                if (_columnDescriptors is null)
                {
                    // Every descriptor listed here is one the generic data services read and save,
                    // so a column left out of this array is neither selected nor written.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        EventTypeKey, Description
                    });
                }
				
                // Returns the same cached collection on every later call, so it should not be
                // changed in place by a caller.
                return _columnDescriptors;
            }
        }

        /// <summary>
        /// <para>Whether to update this entity regularly. If your tables obey conventions for fields like
        /// update_date or update_staff, then this tool can track your records through the use of a status bar.</para>
        /// </summary>
        public override Boolean PersistChanges => false;

        /// <summary>
        /// <para>Whether primary keys of this entity are auto-number set after save. Certain systems may not use auto-number for
        /// their PKs.</para>
        /// </summary>
        public override Boolean? PrimaryKeyAutoNumberOverride => false;

        #region Fields
        /// <summary>
        /// <para>Provides a handle to the entity's single instance of this class.</para>
        /// </summary>
        [NotNull] private static readonly EventTypeEntity _instance = new EventTypeEntity();

        /// <summary>
        /// <para>The key field that uniquely identifies each row in the table.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor EventTypeKey = new DataColumnDescriptor("event_type_KEY", SqlDbType.Int, /*size*/10, /*decimal places, if applicable*/0, /*collation*/ null, /*default value*/DBNull.Value, /*options*/ DataColumnDescriptorOptions.PrimaryKey);

        /// <summary>
        /// <para>Label/name for event type.</para>
        /// </summary>
        [NotNull]
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, /*size*/250, /*decimal places, if applicable*/0, /*collation*/ String.Intern("Latin1_General_CI_AS"), /*default value*/"", /*options*/ DataColumnDescriptorOptions.PrimaryKey);
        
        #endregion
    }
}
