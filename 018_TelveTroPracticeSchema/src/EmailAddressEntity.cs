namespace TelveTro.PracticeSchema {
    using System;
    using TelveTro.Common.DataService;

    /// <summary>
    ///   Represents the Email_Address table in the Practice data service.
    /// </summary>
    [CLSCompliant(false)]
    public class EmailAddressEntity : EntityBase {

        #region Constructors

        /// <summary>
        ///  Let them invoke the class statically via the Instance property.
        /// </summary>
        private EmailAddressEntity () {
        }
        #endregion

        #region Properties

        /// <summary>
        ///  Implementation of <see cref="IDataEntity.Instance">DataEntity.Instance</see>.
        /// </summary>
        public static EmailAddressEntity Instance {
            // Every caller gets this one shared object; the private constructor prevents any other
            // instance.
            get { return EmailAddressEntity._instance; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.TableName">DataEntity.TableName</see>.
        /// </summary>
        public override string TableName {
            // The same table name is used for both reading and writing, as ReadSource shows.
            get { return EmailAddressEntity._TableName; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.PrimaryKeyName">DataEntity.PrimaryKeyName</see>.
        /// </summary>
        public override string PrimaryKeyName {
            // The key descriptor is converted to its column name, email_address_KEY.
            get { return EmailAddressEntity.EmailAddressKey; }
        }

        /// <summary>
        ///  Normally, table name.  However, in some cases (e.g. User), this is a view or other construct from which the underlying data should be selected.
        /// </summary>
        public override String ReadSource {
            // Email_Address is read directly, with no view in between.
            get { return _TableName; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.RelatedTables">DataEntity.RelatedTables</see>.
        /// </summary>
        public override RelatedTableEntryCollection RelatedTables {

            // A new collection is created on each read.
            get {
                // Interaction_Email_Address links to addresses through email_address_KEY.
                return new RelatedTableEntryCollection(new RelatedTableEntry[] {
                    new RelatedTableEntry("Interaction_Email_Address", "email_address_KEY", EmailAddressEntity._TableName, EmailAddressEntity.EmailAddressKey)
                });
            }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.ColumnDescriptors">DataEntity.ColumnDescriptors</see>.
        /// </summary>
        public override DataColumnDescriptorCollection ColumnDescriptors {
            // There are only two columns: the key and an address of up to 320 characters that
            // defaults to an empty string.
            get {
                // The collection is created on the first read and reused afterwards.
                if (EmailAddressEntity._columnDescriptors == null) {
                    EmailAddressEntity._columnDescriptors = new DataColumnDescriptorCollection(
                        new DataColumnDescriptor[] {
                            EmailAddressEntity.EmailAddressKey,
                            EmailAddressEntity.EmailAddress
                        }
                    );
                }
                // All callers share this cached instance.
                return EmailAddressEntity._columnDescriptors;
            }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.PersistChanges">DataEntity.PersistChanges</see>.
        /// </summary>
        public override bool PersistChanges {
            // Changes are saved even though the key is not auto-numbered, so key values must come
            // from elsewhere.
            get { return true; }
        }

        /// <summary>
        ///  Implementation of <see cref="EntityBase.PrimaryKeyAutoNumberOverride">DataEntity.PrimaryKeyAutoNumberOverride</see>.
        /// </summary>
        public override bool? PrimaryKeyAutoNumberOverride {
            // Auto-numbering is off here even though the key descriptor uses
            // DataColumnDescriptorOptions.None, so this override decides for the primary key.
            get { return false; }
        }
        #endregion

        #region Class Variables

        /// <summary> The singleton instance of this entity.</summary>
        private static readonly EmailAddressEntity _instance = new EmailAddressEntity();

        /// <summary>Gets the DataColumnDescriptor for EmailAddressKey.</summary>
        public static readonly DataColumnDescriptor EmailAddressKey = new DataColumnDescriptor("email_address_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.None);
        /// <summary>Gets the DataColumnDescriptor for EmailAddress.</summary>
        public static readonly DataColumnDescriptor EmailAddress = new DataColumnDescriptor("email_address", System.Data.SqlDbType.NVarChar, 320, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.None);
        /// <summary> The schema name of this table.</summary>
        public const string _TableName = "Email_Address";
        /// <summary>
        ///  A singleton instance of this ColumnDescriptorCollection.
        /// </summary>
        private static DataColumnDescriptorCollection _columnDescriptors;
        #endregion
    }
}
