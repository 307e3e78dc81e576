using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace TelveTro.Practice.Integration.Digita
{
    /// <summary>
    /// A business class that can read and write to the database for the Contact table.
    /// </summary>
    public class ContactBO : BOBase
    {
        private Collection<ContactBO> _RelatedContacts;
        private bool isDisposed;

        private ContactBO()
        {
        }
        /// <summary>
        /// Creates a new instance of the business object for the specified underlying DataSource.
        /// </summary>
        /// <param name="dataSource">The local DataSource row from the Contact table.</param>
        public ContactBO(DataRow dataSource)
        {
            // Only rows from the Contact table are accepted, because every column name read below
            // belongs to that table.
            if (dataSource.Table.TableName != "Contact")
                throw new ArgumentException(
                    StringFormatter.Format(@"Row must be from the [{0}] table", "Contact"));

            // DataSource must be set before the collections load, since LoadCollection filters on
            // this row's contact_KEY.
            this.DataSource = dataSource;
            this.EmailAddresses = new Collection<EmailBO>();
            // Child rows are read once here, so rows added to the DataSet later are not seen until
            // a new ContactBO is built.
            this.LoadCollection(this.EmailAddresses, r => new EmailBO(r), "Contact_Email", ContactEmailEntity.ContactKey);
            this.Addresses = new Collection<AddressBO>();
            this.LoadCollection(this.Addresses, r => new AddressBO(r), "Contact_Address", ContactAddressEntity.ContactKey);
            this.Phones = new Collection<PhoneBO>();
            this.LoadCollection(this.Phones, r => new PhoneBO(r), "Contact_Phone", ContactPhoneEntity.ContactKey);
            //Clear any related contacts stored in memory
            //If someone tries to access, they may need to be loaded from the database.
            this.RelatedContacts = null;
        }

        /// <summary>
        /// Loads the collection of specified business objects from the given local DataSource table.
        /// </summary>
        /// <typeparam name="TBusinessObject">The business object type that will be created.</typeparam>
        /// <param name="collection">The collection to load.</param>
        /// <param name="creator">The delegate responsible for creating new object instances for the specified rows.</param>
        /// <param name="tableName">The local DataSource table to load from.</param>
        /// <param name="key">The column name of the row key.</param>
        private void LoadCollection<TBusinessObject>(
            Collection<TBusinessObject> collection,
            Func<DataRow, TBusinessObject> creator,
            string tableName,
            string key
            )
        {
            // When the DataSet has no table with this name the collection stays empty and no error
            // is raised.
            var entities = this.DataSource.Table.DataSet.Tables[tableName];
            if (entities != null)
            {
                // This builds a DataTable.Select filter that compares the child key column with
                // this contact's contact_KEY.
                var expression = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", key, this.DataSource["contact_KEY"]);
                foreach (var row in entities.Select(expression))
                    collection.Add(creator(row));
            }
        }

        private void LoadRelatedContacts()
        {
            // The collection is assigned before any row is read, so a contact with no
            // Additional_Contact table gets an empty list and is not loaded again.
            this.RelatedContacts = new Collection<ContactBO>();
            var relationTable = this.DataSource.Table.DataSet.Tables["Additional_Contact"];
            var contactTable = this.DataSource.Table.DataSet.Tables["Contact"];
            if (relationTable != null)
            {
                var relationExpression = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", AdditionalContactEntity.ParentContactKey, this.DataSource["contact_KEY"]);
                foreach (var relationRow in relationTable.Select(relationExpression))
                {
                    var contactExpression = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "contact_KEY", relationRow[AdditionalContactEntity.ChildContactKey]);
                    // First() throws when a relation row points to a contact_KEY that has no row
                    // in the Contact table.
                    var row = contactTable.Select(contactExpression).First();
                    // Each related contact is a new ContactBO, which loads its own child
                    // collections as soon as it is built.
                    this.RelatedContacts.Add(new ContactBO(row));
                }
            }
        }

        /// <summary>
        /// Gets the local ID for this local business entity.
        /// </summary>
        public Int32 LocalId
        {
            get { return (Int32)DataSource["contact_KEY"]; }
        }

        /// <summary>
        /// Gets or sets the name for the contact.
        /// </summary>
        [NotNull]
        [CanBeNull]
        public String Name
        {
            get { return (String)DataSource["name"]; }
            set { SetStringValue("name", value, true); }
        }

        /// <summary>
        /// Gets or sets the title for the contact.
        /// </summary>
        [NotNull]
        [CanBeNull]
        public String Title
        {
            get { return (String)DataSource["title"]; }
            set { SetStringValue("title", value, true); }
        }

        /// <summary>
        /// Gets or sets a way to file by this contact.
        /// </summary>
        [NotNull]
        [CanBeNull]
        public String FileAs
        {
            get { return (String)DataSource["file_as"]; }
            set { SetStringValue("file_as", value, true); }
        }

        /// <summary>
        /// Gets or sets the company associated with the contact.
        /// </summary>
        [NotNull]
        [CanBeNull]
        public String Company
        {
            get { return (String)DataSource["company"]; }
            set { SetStringValue("company", value, true); }
        }

        /// <summary>
        /// Gets or sets the website for the contact.
        /// </summary>
        [NotNull]
        [CanBeNull]
        public String Website
        {
            get { return (String)DataSource["url"]; }
            set
            {
	            // A null or blank website is stored as an empty string rather than DBNull.
	            if (value == null || string.IsNullOrWhiteSpace(value.ToString()))
	            {
		            this.DataSource["url"] = String.Empty;
	            }
	            else
	            {
		            this.DataSource["url"] =
			            value.ToString();
	            }
			}
        }

        /// <summary>
        /// Gets or sets the unique ID that allows tracking of this contact in the Digita Infinity Contacts system.
        /// </summary>
        public Guid DigitaEntityId
        {
            get
            {
                // A DBNull column reads as Guid.Empty, and writing Guid.Empty stores DBNull, so
                // Empty always means the contact is not linked.
                if (DataSource.IsNull(ContactEntity.DigitaEntityId))
                    return Guid.Empty;

                return (Guid)DataSource[ContactEntity.DigitaEntityId];
            }
            set
            {
                if (value == Guid.Empty)
                    DataSource[ContactEntity.DigitaEntityId] = DBNull.Value;
                else
                    DataSource[ContactEntity.DigitaEntityId] = value;
            }
        }

        /// <summary>
        /// Gets or sets the metadata associated with this contact.
        /// </summary>
        [CanBeNull]
        public String DigitaMetadata
        {
            get
            {
                // A blank string is stored as DBNull, so on reading it comes back as null.
                if (DataSource.IsNull(ContactEntity.DigitaMetadata))
                    return null;

                return (String)DataSource[ContactEntity.DigitaMetadata];
            }
            set
            {
                if (String.IsNullOrWhiteSpace(value))
                    DataSource[ContactEntity.DigitaMetadata] = DBNull.Value;
                else
                    DataSource[ContactEntity.DigitaMetadata] = value;
            }
        }

        /// <summary>
        /// Gets or sets the primary email address.
        /// </summary>
        public ContactEmailType PrimaryEmailAddress
        {
            // The stored Int32 is cast to the enum without a range check, so an unknown value
            // passes through as an undefined enum value.
            get { return (ContactEmailType)DataSource["primary__contact_email_type_KEY"]; }
            set { DataSource["primary__contact_email_type_KEY"] = (Int32)value; }
        }

        private Collection<EmailBO> EmailAddresses { get; set; }

        /// <summary>
        /// Adds a new email address to the collection.
        /// </summary>
        /// <param name="type">The adress type indicating the type of address.</param>
        /// <returns></returns>
        public EmailBO AddEmailAddress(ContactEmailType type)
        {
            var address = EmailBO.Create(this, type);
            // Create may return null, and that null is returned to the caller without being added
            // to the collection.
            if (address != null)
            {
                this.EmailAddresses.Add(address);
            }

            return address;
        }

        /// <summary>
        /// Removes and email address from the collection.
        /// </summary>
        /// <param name="email">The email address to remove.</param>
        public void RemoveEmailAddress(EmailBO email)
        {
            // An email that this contact does not hold is ignored, so its row is not deleted.
            if (this.EmailAddresses.Contains(email))
            {
                this.EmailAddresses.Remove(email);
                email.Delete();
            }
        }

        /// <summary>
        /// Gets all email addresses currently stored.
        /// </summary>
        /// <returns></returns>
        public EmailBO[] GetEmailAddresses()
        {
            // This returns a snapshot array, so changing it does not change the contact's
            // collection.
            return this.EmailAddresses.ToArray();
        }

        /// <summary>
        /// Gets or sets the primary address.
        /// </summary>
        public ContactAddressType PrimaryAddress
        {
            get { return (ContactAddressType)DataSource["primary__contact_address_type_KEY"]; }
            set { DataSource["primary__contact_address_type_KEY"] = (Int32)value; }
        }

        private Collection<AddressBO> Addresses { get; set; }

        /// <summary>
        /// Gets or sets the mailing address.
        /// </summary>
        public ContactAddressType MailingAddress
        {
            get { return (ContactAddressType)DataSource["mailing__contact_address_type_KEY"]; }
            set { DataSource["mailing__contact_address_type_KEY"] = (Int32)value; }
        }

        /// <summary>
        /// Gets or sets the salutation to use when addressing this contact.
        /// </summary>
        [NotNull]
        [CanBeNull]
        public String Salutation
        {
            get { return (String)DataSource["salutation"]; }
            // Unlike the other string setters, this writes the value directly, so null and
            // whitespace are stored as they are.
            set { DataSource["salutation"] = value; }
        }

        /// <summary>
        /// Adds a new address to the collection.
        /// </summary>
        /// <param name="type">The adress type indicating the type of address.</param>
        /// <returns></returns>
        public AddressBO AddAddress(ContactAddressType type)
        {
            var address = AddressBO.Create(this, type);
            if (address != null)
            {
                this.Addresses.Add(address);
            }

            return address;
        }

        /// <summary>
        /// Removes and address from the collection.
        /// </summary>
        /// <param name="address">The address to remove.</param>
        public void RemoveAddress(AddressBO address)
        {
            if (this.Addresses.Contains(address))
            {
                this.Addresses.Remove(address);
                address.Delete();
            }
        }

        /// <summary>
        /// Gets all addresses currently stored.
        /// </summary>
        /// <returns></returns>
        public AddressBO[] GetAddresses()
        {
            return this.Addresses.ToArray();
        }

        /// <summary>
        /// Gets or sets the primary phone.
        /// </summary>
        public ContactPhoneType PrimaryPhone
        {
            get { return (ContactPhoneType)DataSource["primary__contact_phone_type_KEY"]; }
            set { DataSource["primary__contact_phone_type_KEY"] = (Int32)value; }
        }

        private Collection<PhoneBO> Phones { get; set; }

        /// <summary>
        /// Adds a new phone to the collection.
        /// </summary>
        /// <param name="type">The phone type indicating the type of phone.</param>
        /// <returns></returns>
        public PhoneBO AddPhone(ContactPhoneType type)
        {
            var phone = PhoneBO.Create(this, type);
            if (phone != null)
            {
                this.Phones.Add(phone);
            }

            return phone;
        }

        /// <summary>
        /// Removes and phone from the collection.
        /// </summary>
        /// <param name="phone">The phone to remove.</param>
        public void RemovePhone(PhoneBO phone)
        {
            if (this.Phones.Contains(phone))
            {
                this.Phones.Remove(phone);
                phone.Delete();
            }
        }

        /// <summary>
        /// Gets all phones currently stored.
        /// </summary>
        /// <returns></returns>
        public PhoneBO[] GetPhones()
        {
            return this.Phones.ToArray();
        }

        private Collection<ContactBO> RelatedContacts
        {
            get
            {
                // Related contacts load lazily on first access, because the constructor sets the
                // field to null.
                if(_RelatedContacts == null)
                {
                    LoadRelatedContacts();
                }
                return _RelatedContacts;
            }

            set { _RelatedContacts = value; }
        }

        /// <summary>
        /// Gets all related contacts for this contact.
        /// </summary>
        /// <returns></returns>
        public ContactBO[] GetRelatedContacts()
        {
            return RelatedContacts.ToArray();
        }

        #region IDisposable Support
        protected override void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    foreach (var child in EmailAddresses)
                        child.Dispose();
                    foreach (var child in Addresses)
                        child.Dispose();
                    foreach (var child in Phones)
                        child.Dispose();
                    // The field is checked instead of the property, so that disposing does not
                    // start a load of related contacts.
                    if (_RelatedContacts != null)
                    {
                        foreach (var child in RelatedContacts)
                            child.Dispose();
                    }
                }

                // The flag stops the children from being disposed twice when Dispose is called
                // again, while the base Dispose call still runs each time.
                isDisposed = true;
            }
            base.Dispose(disposing);
        }
        #endregion
    }

}
