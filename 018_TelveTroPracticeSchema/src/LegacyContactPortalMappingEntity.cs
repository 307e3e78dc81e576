using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    /// <summary>
    /// Maps to Schema table LegacyContactPortalMapping
    /// </summary>
    [CLSCompliant(false)]
    public class LegacyContactPortalMappingEntity : EntityBase
    {
        #region Predefined code

        /// <summary>
        /// The single instance is built once when the class is first used and is shared by all
        /// callers.
        /// </summary>
        private static readonly LegacyContactPortalMappingEntity _instance = new LegacyContactPortalMappingEntity();
        /// <summary>
        /// Set before the relation names are compared, so a mismatch throws only on the first
        /// access.
        /// </summary>
        private static bool _performedSanityCheck;

        /// <summary>
        /// Prevents external instantiation.
        /// </summary>
        private LegacyContactPortalMappingEntity() { }
        #endregion Predefined code

        #region Class Constants
        /// <summary>
        /// Keeps track of the real database table name that this class maps to.
        /// </summary>
        public const string _TableName = "Legacy_Contact_Portal_Mapping";

        /// <summary>
        /// Legacy_Contact_Portal_Mapping.contact_KEY -> Contact.contact_KEY
        /// </summary>
        public const string RelationToContact = "FK_Legacy_Contact_Portal_Mapping__Contact";

        /// <summary>
        /// Legacy_Contact_Portal_Mapping.primary__contact_KEY -> Contact.contact_KEY
        /// </summary>
        public const string RelationToContactByPrimaryContactKey = "FK_Legacy_Contact_Portal_Mapping__Contact__primary__contact_KEY";

        #endregion Class Constants

        /// <summary>
        /// Maintains a static store of the class instance, regardless of class type (so can be used polymorphically).
        /// On first access, checks that the relation names match the names built from the related columns and
        /// throws an invalid operation exception if there is a mismatch.
        /// </summary>
        public static LegacyContactPortalMappingEntity Instance
        {
            get
            {
                // This flag is read and set without a lock, so two threads may run the comparison
                // at the same time, which only repeats the same work.
                if (!_performedSanityCheck)
                {
                    // Set before the checks, so after one thrown exception later calls return the
                    // instance without checking.
                    _performedSanityCheck = true;
                    // Both relations of this table point at Contact.contact_KEY; they are told
                    // apart only by the child column in the built name.
                    if (string.Compare(RelationToContact, DataSetTools.BuildRelationName(_TableName, LegacyContactPortalMappingEntity.ContactKey, "Contact", "contact_KEY"), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToContact");
                    }
                    // The second relation name ends in the child column name, so changing
                    // PrimaryContactKey's column also changes this constant.
                    if (string.Compare(RelationToContactByPrimaryContactKey, DataSetTools.BuildRelationName(_TableName, LegacyContactPortalMappingEntity.PrimaryContactKey, "Contact", "contact_KEY"), StringComparison.Ordinal) != 0)
                    {
                        throw new InvalidOperationException("RelationToContactByPrimaryContactKey");
                    }
                }
                // Reached only once both relation names match the names built from their key
                // columns.
                return _instance;
            }
        }

        #region Class Property Declarations
        /// <summary>
        /// Maps to physical column: 'primary__contact_KEY'
        /// </summary>
        public static readonly DataColumnDescriptor PrimaryContactKey = new DataColumnDescriptor("primary__contact_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>
        /// Maps to physical column: 'contact_KEY'
        /// </summary>
        public static readonly DataColumnDescriptor ContactKey = new DataColumnDescriptor("contact_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        
        /// <summary>
        /// Maps to physical column: 'login'
        /// </summary>
        public static readonly DataColumnDescriptor Login = new DataColumnDescriptor("login", SqlDbType.NVarChar, 50, 0, /*Locale:*/ string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        
        /// <summary>
        /// Maps to physical column: 'netstaff_id'
        /// </summary>
        public static readonly DataColumnDescriptor NetstaffId = new DataColumnDescriptor("netstaff_id", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.Nullable);
        
        /// <summary>
        /// Maps to physical column: 'mobilecs_enabled'
        /// </summary>
        public static readonly DataColumnDescriptor MobilecsEnabled = new DataColumnDescriptor("mobilecs_enabled", SqlDbType.Bit, 1, 0, null, false, DataColumnDescriptorOptions.None);
        
        #endregion Class Property Declarations

        #region Inherited Abstract Methods

        /// <summary>
        /// Adds the relations.
        /// </summary>
        /// <param name="ds">The data set.</param>
        public override void AddRelations(DataSet ds)
        {
            // Both calls pass the same parent table and column, so the two relations differ only
            // by the child column.
            DataSetTools.AddRelation(ds, "Contact", "contact_KEY", _TableName, ContactKey);
            // PrimaryContactKey is both the primary key of this table and a foreign key to
            // Contact.
            DataSetTools.AddRelation(ds, "Contact", "contact_KEY", _TableName, PrimaryContactKey);
            return;
        }

        /// <summary>
        /// Gets the name of the database table that the concrete class maps to.
        /// </summary>
        /// <value></value>
        public override string TableName => _TableName;

        /// <summary>
        /// Gets the name of the primary key column in the table that the concrete class maps to.
        /// </summary>
        /// <value></value>
        public override string PrimaryKeyName => PrimaryContactKey;

        /// <summary>
        /// Gets the table name / view name used when reading data from the database. Normally this will be the same as the TableName except when a view is used.
        /// </summary>
        /// <value></value>
        public override string ReadSource => _TableName;

        /// <summary>
        /// Built on first read and kept for every later read; a race without a lock only builds the
        /// same collection twice.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;

        /// <summary>
        /// Gets the column descriptors for this entity type.
        /// </summary>
        /// <value>
        /// The column descriptors.
        /// </value>
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // If two threads both find it null, each builds a collection with the same five
                // descriptors.
                if (_columnDescriptors == null)
                {
                    // The primary key column comes first, followed by the Contact link and the
                    // login fields.
                    _columnDescriptors = new DataColumnDescriptorCollection(new[]
                    {
                        PrimaryContactKey, ContactKey, Login, NetstaffId, MobilecsEnabled
                    });
                }
                return _columnDescriptors;
            }
        }

        #region core property access

        /// <summary>
        /// Will be true if the class can persist updates back into the database. A read only class should return false.
        /// </summary>
        /// <value></value>
        public override bool PersistChanges => true;

        /// <summary>
        /// Will be true if the identity value is database generated.
        /// </summary>
        /// <value></value>
        public override bool? PrimaryKeyAutoNumberOverride => false;

        #endregion core property access

        #endregion Inherited Abstract Methods
    }
}
