using System;
using System.Data;
using System.Xml.Serialization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Typed Entity for the Contact_Phone table.
    /// </summary>
    [CLSCompliant(false)]
    public partial class ContactPhoneEntity : EntityBase
    {
        /// <summary>
        /// Internal flag that allows us to perform a sanity check on the relations. 
        /// </summary>
        private static bool _performedSanityCheck = false;

        /// <summary>
        /// The physical name of the table.
        /// </summary>
        public const string _TableName = "Contact_Phone";

        /// <summary>
        /// Constant representing the relationship to Contact.
        /// </summary>
        public const string RelationToContact = "FK_Contact_Phone__Contact";

        /// <summary>
        /// Constant representing the relationship to ContactPhoneType.
        /// </summary>
        public const string RelationToContactPhoneType = "FK_Contact_Phone__Contact_Phone_Type";

        public override void GetHistory(HistoryContext context, Expression restriction, History parent)
        {
            // Each history row is summarized through GetHistoryIdentity as "type: phone extension"
            // instead of the fallback that shows only the history id.
            GetStandardHistory(context, restriction, historyRow => GetHistoryIdentity(historyRow, context));
        }

        /// <summary>
        /// This method overrides the default implementation, and must return a populated HistoryIdentity object (or 
        /// else a fallback will be used which just outputs the history id.
        /// </summary>
        /// <param name="historyRow">The historyRow.</param>
        /// <param name="context">The context object for this call (contains the Data Service, report definition,
        /// and cached database values).</param>
        private HistoryIdentity GetHistoryIdentity([NotNull]DataRow historyRow, [NotNull]HistoryContext context)
        {
            // Stays null when the entity has no primary key name, so the identity is then built
            // without a key.
            var primaryKey = default(string);

            // The key is formatted with the data service's format provider, so it renders the same
            // way as other values from that service.
            if (!string.IsNullOrEmpty(PrimaryKeyName))
                primaryKey = Convert.ToString(historyRow[PrimaryKeyName], context.DataService.GetFormatProvider());

            // A direct unboxing cast, so the column must hold a value that unboxes to
            // ContactPhoneType; a DBNull here throws rather than producing an empty type.
            var type = (ContactPhoneType) historyRow[ContactPhoneTypeKey];

            // A blank extension is left as it is and adds nothing to the summary, so there is no
            // trailing space.
            var extension = historyRow.Field<string>(Extension);
            // The leading space separates the extension from the number, e.g. phone "555-0100"
            // with extension "12" gives "555-0100 12".
            if(!string.IsNullOrEmpty(extension))
                extension = " " + extension;

            // Worked example: type Work, phone "555-0100", extension "12" gives "Work: 555-0100
            // 12"; with no extension it gives "Work: 555-0100".
            string summary = type.ToString() + ": " + historyRow.Field<string>(Phone) + extension;

            // The identity carries the key (possibly null) and the readable summary for this
            // history row.
            return new HistoryIdentity(this, primaryKey, summary);
        }

        /// <summary>
        /// The singleton instance of the type object.
        /// </summary>
        [NotNull]
        private static readonly ContactPhoneEntity _instance = new ContactPhoneEntity();

        /// <summary>
        /// Gets the singleton instance of this type.
        /// </summary>
        [NotNull]
        public static ContactPhoneEntity Instance
        { 
            get
            {
                // The relation checks run only on the first access to Instance; every later access
                // returns the singleton without checking again.
                if(!_performedSanityCheck)
                {
                    // The flag is set before the checks, so a mismatch throws on the first access
                    // only and later accesses still return the instance.
                    _performedSanityCheck = true;
                    // Check that the relation name constants are correct (they're the names that would be created by DataSetTools.BuildRelationName.)
                    if(String.CompareOrdinal(RelationToContact, DataSetTools.BuildRelationName(_TableName, (string)ContactKey, "Contact", "contact_KEY")) != 0)
                        throw new InvalidOperationException("RelationToContact");
                    // Each relation constant must equal the name DataSetTools.BuildRelationName
                    // produces for the same child and parent columns; renaming a key column
                    // without updating the constant makes this throw.
                    if(String.CompareOrdinal(RelationToContactPhoneType, DataSetTools.BuildRelationName(_TableName, (string)ContactPhoneTypeKey, "Contact_Phone_Type", (string)ContactPhoneTypeEntity.ContactPhoneTypeKey)) != 0)
                        throw new InvalidOperationException("RelationToContactPhoneType");
                }
 
                return _instance;
            }
        }

        /// <summary>
        /// Private constructor for ContactPhoneEntity.
        /// </summary>
        private ContactPhoneEntity()
        {
        }
 
        /// <summary>
        /// AddRelations adds all relations for the ContactPhoneEntity table.
        /// </summary>
        public override void AddRelations([NotNull]DataSet ds)
        {
            // Arguments go parent table, parent key, then child table, child key; this relation
            // name must stay in step with RelationToContact.
            DataSetTools.AddRelation(ds, "Contact", "contact_KEY", _TableName, (string)ContactKey);
            // This relation name must stay in step with RelationToContactPhoneType, which the
            // Instance check verifies.
            DataSetTools.AddRelation(ds, "Contact_Phone_Type", (string)ContactPhoneTypeEntity.ContactPhoneTypeKey, _TableName, (string)ContactPhoneTypeKey);
        }

        /// <summary>
        /// Returns the string name of this Table.
        /// </summary>
        public override string TableName
        {
            get { return _TableName; }
        }

        /// <summary>
        /// Gets the primary key name, if any. If an entity defines entity changesets, every row being manipulated must have a primary key.
        /// </summary>
        public override string PrimaryKeyName
        {
            get { return (string)ContactPhoneKey; }
        }

        /// <summary>
        /// Returns the name of the read source.
        /// </summary>
        public override string ReadSource => _TableName;

        /// <summary>
        /// Holds the collection of column descriptors for this entity.
        /// </summary>
        private static DataColumnDescriptorCollection? _columnDescriptors;

        /// <summary>
        /// Returns the collection of column descriptors for this entity.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Built once on first use and cached in a static field, so every later call
                // returns the same collection in this column order.
                return _columnDescriptors ??= new DataColumnDescriptorCollection(new[] 
                {
                    ContactPhoneKey,
                    UpdateStaffKey,
                    UpdateDateUtc,
                    ContactKey,
                    ContactPhoneTypeKey,
                    Phone,
                    Extension,
                    CreateChangesetKey,
                    UpdateChangesetKey
                });
            }
        }

        /// <summary>
        /// Returns true if this entity uses the IChangedDataService for persistance, no otherwise. If your entity needs
        /// custom behavior, you can add overridden behavior to a partial class.
        /// </summary>
        public override bool PersistChanges => true;

        #region Column Descriptors
        /// <summary>
        /// Contains the column descriptor for the Contact_Phone.contact_phone_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor ContactPhoneKey = new DataColumnDescriptor("contact_phone_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

        /// <summary>
        /// Contains the column descriptor for the Contact_Phone.update__staff_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.Nullable);

        /// <summary>
        /// Contains the column descriptor for the Contact_Phone.update_date_utc column.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, System.DBNull.Value, DataColumnDescriptorOptions.Nullable);

        /// <summary>
        /// Contains the column descriptor for the Contact_Phone.contact_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor ContactKey = new DataColumnDescriptor("contact_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

        /// <summary>
        /// Contains the column descriptor for the Contact_Phone.contact_phone_type_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor ContactPhoneTypeKey = new DataColumnDescriptor("contact_phone_type_KEY", SqlDbType.Int, 10, 0, null, System.DBNull.Value, DataColumnDescriptorOptions.None);

        /// <summary>
        /// Contains the column descriptor for the Contact_Phone.phone column.
        /// </summary>
        public static readonly DataColumnDescriptor Phone = new DataColumnDescriptor("phone", SqlDbType.NVarChar, 30, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);

        /// <summary>
        /// Contains the column descriptor for the Contact_Phone.extension column.
        /// </summary>
        public static readonly DataColumnDescriptor Extension = new DataColumnDescriptor("extension", SqlDbType.NVarChar, 5, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);

        /// <summary>
        /// Contains the column descriptor for the Contact_Phone.create__changeset_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor("create__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);

        /// <summary>
        /// Contains the column descriptor for the Contact_Phone.update__changeset_KEY column.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor("update__changeset_KEY", SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.None);
        #endregion
    }
}
