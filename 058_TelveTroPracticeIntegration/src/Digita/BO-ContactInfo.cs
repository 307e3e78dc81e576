/*
 * Wraps rows of the Contact_Address, Contact_Email and Contact_Phone tables as typed objects whose
 * properties read and write the row's columns directly. Each constructor accepts only a row from
 * its own table. Each static Create searches that table in the contact's DataSet and returns null
 * when a live row already exists for that contact and type; otherwise it adds a new row keyed by
 * the contact's contact_KEY and wraps it. String setters go through BOBase.SetStringValue, so
 * blank input is stored as an empty string, and Delete marks the wrapped row deleted inside the
 * same DataSet.
 */
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using System;
using System.Data;

namespace TelveTro.Practice.Integration.Digita
{
    public class AddressBO : BOBase
    {
        public AddressBO(DataRow dataSource)
        {
            // The table name must match exactly, so the properties below always address columns of
            // the Contact_Address table.
            if (dataSource.Table.TableName != "Contact_Address")
            {
                throw new ArgumentException(StringFormatter.Format("Row must be from the [{0}] table", "Contact_Address"));
            }

            this.DataSource = dataSource;
        }

        private AddressBO()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Scans every row of Contact_Address in the contact's DataSet, skipping rows marked
        /// Deleted or Detached, so an address type that was deleted earlier can be created again.
        /// If a live row has the same contact key and type, null is returned instead of a second
        /// row, and callers must treat null as "already exists". Example: a contact with a live row
        /// of one address type gets null for that type but a new row for any other type.
        /// </summary>
        public static AddressBO Create(BOBase contact, ContactAddressType type)
        {
            foreach (DataRow row in contact.DataSource.Table.DataSet.Tables["Contact_Address"].Rows)
            {
                if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                {
                    if (row[ContactAddressEntity.ContactKey].Equals(contact.DataSource["contact_KEY"])
                        && row.Field<ContactAddressType>(ContactAddressEntity.ContactAddressTypeKey) == type)
                    {
                        return null;
                    }
                }
            }

            // The new row is created from and added to the same table that was searched, with only
            // the contact key and type filled in; other columns keep their schema defaults until
            // the properties are set.
            var newRow = contact.DataSource.Table.DataSet.Tables["Contact_Address"].NewRow();
            newRow[ContactAddressEntity.ContactKey] = contact.DataSource["contact_KEY"];
            newRow[ContactAddressEntity.ContactAddressTypeKey] = type;
            contact.DataSource.Table.DataSet.Tables["Contact_Address"].Rows.Add(newRow);

            return new AddressBO(newRow);
        }

        public void Delete()
        {
            // DataRow.Delete marks the row Deleted, or removes it outright if it was added and
            // never accepted; either way, Create's scan ignores it afterwards.
            this.DataSource.Delete();
        }

        public string Address1
        {
            get
            {
                // The getters cast straight to string, so they expect the column to hold a string
                // rather than DBNull.
                return (string)DataSource[ContactAddressEntity.Address1];
            }
            set
            {
                // Not truncated: a value longer than the column's MaxLength leaves the column
                // unchanged (see SetStringValue).
                SetStringValue(ContactAddressEntity.Address1, value, false);
            }
        }

        public string Address2
        {
            get
            {
                return (string)DataSource[ContactAddressEntity.Address2];
            }
            set
            {
                SetStringValue(ContactAddressEntity.Address2, value, false);
            }
        }

        public string Address3
        {
            get
            {
                return (string)DataSource[ContactAddressEntity.Address3];
            }
            set
            {
                SetStringValue(ContactAddressEntity.Address3, value, false);
            }
        }

        public string City
        {
            get
            {
                return (string)DataSource[ContactAddressEntity.City];
            }
            set
            {
                SetStringValue(ContactAddressEntity.City, value, false);
            }
        }

        public string PostalCode
        {
            get
            {
                return (string)DataSource[ContactAddressEntity.PostalCode];
            }
            set
            {
                SetStringValue(ContactAddressEntity.PostalCode, value, false);
            }
        }

        public string County
        {
            get
            {
                return (string)DataSource[ContactAddressEntity.County];
            }
            set
            {
                SetStringValue(ContactAddressEntity.County, value, false);
            }
        }

        public string Country
        {
            get
            {
                return (string)DataSource[ContactAddressEntity.Country];
            }
            set
            {
                SetStringValue(ContactAddressEntity.Country, value, false);
            }
        }

        public ContactAddressType ContactType
        {
            get
            {
                // The type column holds an int, and the setter writes it back as an int so the
                // getter's cast to the enum holds.
                return (ContactAddressType)DataSource[ContactAddressEntity.ContactAddressTypeKey];
            }
            set
            {
                DataSource[ContactAddressEntity.ContactAddressTypeKey] = (int)value;
            }
        }
    }

    public class EmailBO : BOBase
    {
        public EmailBO(DataRow dataSource)
        {
            if (dataSource.Table.TableName != "Contact_Email")
            {
                throw new ArgumentException(StringFormatter.Format("Row must be from the [{0}] table", "Contact_Email"));
            }

            this.DataSource = dataSource;
        }

        private EmailBO()
        {
        }

        public string Address
        {
            get
            {
                return (string)DataSource[ContactEmailEntity.Email];
            }
            set
            {
                // The email is stored first so that the display-name fill below works on a row
                // that already holds the new address.
                SetStringValue(ContactEmailEntity.Email, value, false);

                // A display name is filled in only when none is set, so a DisplayAs value chosen
                // earlier is kept when the address changes.
                if (string.IsNullOrWhiteSpace(DisplayAs))
                {
                    TelveTro.PracticeSchema.TableModules.ContactEmail.AutoFillDisplayName(DataSource, Formatter.CurrentUICulture, Formatter.CurrentCulture);
                }
            }
        }

        public string DisplayAs
        {
            get
            {
                return (string)DataSource[ContactEmailEntity.DisplayAs];
            }
            set
            {
                // Unlike the other string setters here, this passes truncate as true, so an
                // over-long display name is cut to the column's MaxLength instead of being
                // dropped.
                SetStringValue(ContactEmailEntity.DisplayAs, value, true);
            }
        }

        public ContactEmailType ContactType
        {
            get
            {
                return (ContactEmailType)DataSource[ContactEmailEntity.ContactEmailTypeKey];
            }
            set
            {
                DataSource[ContactEmailEntity.ContactEmailTypeKey] = (int)value;
            }
        }

        public void Delete()
        {
            this.DataSource.Delete();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Same duplicate rule as AddressBO.Create, applied to Contact_Email: null when the contact
        /// already has a live email row of this type.
        /// </summary>
        public static EmailBO Create(BOBase contact, ContactEmailType type)
        {
            foreach (DataRow row in contact.DataSource.Table.DataSet.Tables["Contact_Email"].Rows)
            {
                if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                {
                    if (row[ContactEmailEntity.ContactKey].Equals(contact.DataSource["contact_KEY"])
                        && row.Field<ContactEmailType>(ContactEmailEntity.ContactEmailTypeKey) == type)
                    {
                        return null;
                    }
                }
            }

            var newRow = contact.DataSource.Table.DataSet.Tables["Contact_Email"].NewRow();
            newRow[ContactEmailEntity.ContactKey] = contact.DataSource["contact_KEY"];
            newRow[ContactEmailEntity.ContactEmailTypeKey] = type;
            contact.DataSource.Table.DataSet.Tables["Contact_Email"].Rows.Add(newRow);

            return new EmailBO(newRow);
        }
    }

    public class PhoneBO : BOBase
    {
        public PhoneBO(DataRow dataSource)
        {
            if (dataSource.Table.TableName != "Contact_Phone")
            {
                throw new ArgumentException(StringFormatter.Format("Row must be from the [{0}] table", "Contact_Phone"));
            }

            this.DataSource = dataSource;
        }

        private PhoneBO()
        {
        }

        /// <summary>
        /// Same duplicate rule applied to Contact_Phone: null for an existing live row of this
        /// contact and type, otherwise a new wrapped row.
        /// </summary>
        public static PhoneBO Create(BOBase contact, ContactPhoneType type)
        {
            foreach (DataRow row in contact.DataSource.Table.DataSet.Tables["Contact_Phone"].Rows)
            {
                if (row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached)
                {
                    if (row[ContactPhoneEntity.ContactKey].Equals(contact.DataSource["contact_KEY"])
                        && row.Field<ContactPhoneType>(ContactPhoneEntity.ContactPhoneTypeKey) == type)
                    {
                        return null;
                    }
                }
            }

            var newRow = contact.DataSource.Table.DataSet.Tables["Contact_Phone"].NewRow();
            newRow[ContactPhoneEntity.ContactKey] = contact.DataSource["contact_KEY"];
            newRow[ContactPhoneEntity.ContactPhoneTypeKey] = type;
            contact.DataSource.Table.DataSet.Tables["Contact_Phone"].Rows.Add(newRow);

            return new PhoneBO(newRow);
        }

        public void Delete()
        {
            this.DataSource.Delete();
        }

        public string Phone
        {
            get
            {
                return (string)DataSource[ContactPhoneEntity.Phone];
            }
            set
            {
                SetStringValue(ContactPhoneEntity.Phone, value, false);
            }
        }

        public string Extension
        {
            get
            {
                return (string)DataSource[ContactPhoneEntity.Extension];
            }
            set
            {
                SetStringValue(ContactPhoneEntity.Extension, value, false);
            }
        }

        public ContactPhoneType ContactType
        {
            get
            {
                return (ContactPhoneType)DataSource[ContactPhoneEntity.ContactPhoneTypeKey];
            }
            set
            {
                DataSource[ContactPhoneEntity.ContactPhoneTypeKey] = (int)value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }
}
