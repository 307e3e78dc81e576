// Missing typed DataSet, written in its plainest working form from its callers (PracticeContact,
// ContactExportPresenter[Data]): contacts with their addresses, phones and e-mails, plus the Client
// and Engagement tables that a new client contact is saved with.
using System;
using System.Data;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    /// <summary>
    /// Marked serializable like the DataSet base; the typed tables below travel with it.
    /// </summary>
    [Serializable]
    public class ContactExportDataSet : DataSet
    {
        /// <summary>
        /// Order matters here. The four contact tables are added first, then the Client and
        /// Engagement entities add their schemas to this same DataSet, and only then are the
        /// relations built, because relating needs both tables in place.
        /// </summary>
        public ContactExportDataSet()
        {
            DataSetName = "ContactExportDataSet";
            Tables.Add(Contact = new ContactDataTable());
            Tables.Add(Contact_Address = new Contact_AddressDataTable());
            Tables.Add(Contact_Phone = new Contact_PhoneDataTable());
            Tables.Add(Contact_Email = new Contact_EmailDataTable());
            ClientEntity.Instance.FillSchema(this);
            EngagementEntity.Instance.FillSchema(this);
            // Each child table is tied to Contact on contact_KEY. This is what the
            // GetContact_*Rows methods on ContactRow read back.
            foreach (DataTable child in new DataTable[] { Contact_Address, Contact_Phone, Contact_Email })
                EntityTypedTable<DataRow>.Relate(this, Contact, child, "contact_KEY");
        }

        /// <summary>
        /// Get-only properties, assigned inside the Tables.Add calls in the constructor, so each
        /// one is the same instance held in Tables.
        /// </summary>
        public ContactDataTable Contact { get; }
        public Contact_AddressDataTable Contact_Address { get; }
        public Contact_PhoneDataTable Contact_Phone { get; }
        public Contact_EmailDataTable Contact_Email { get; }

        public class ContactDataTable : EntityTypedTable<ContactRow>
        {
            public ContactDataTable() : base("Contact", ContactEntity.Instance) { }
            /// <summary>
            /// Looked up by name in Columns; the string indexer returns null, not an exception, if
            /// the entity's schema has no such column.
            /// </summary>
            public DataColumn contact_status_KEYColumn => Columns["contact_status_KEY"];
            public DataColumn contact_idColumn => Columns["contact_id"];
            /// <summary>
            /// The new row is detached, so it is not in Rows until passed to AddContactRow.
            /// </summary>
            public ContactRow NewContactRow() => NewTypedRow();
            /// <summary>
            /// Rows.Add rejects a row that already belongs to a table, and one that breaks the
            /// table's constraints.
            /// </summary>
            public void AddContactRow(ContactRow row) => Rows.Add(row);
        }

        public class Contact_AddressDataTable : EntityTypedTable<Contact_AddressRow>
        {
            public Contact_AddressDataTable() : base("Contact_Address", ContactAddressEntity.Instance) { }
            public Contact_AddressRow NewContact_AddressRow() => NewTypedRow();
            public void AddContact_AddressRow(Contact_AddressRow row) => Rows.Add(row);
        }

        public class Contact_PhoneDataTable : EntityTypedTable<Contact_PhoneRow>
        {
            public Contact_PhoneDataTable() : base("Contact_Phone", ContactPhoneEntity.Instance) { }
            public Contact_PhoneRow NewContact_PhoneRow() => NewTypedRow();
            public void AddContact_PhoneRow(Contact_PhoneRow row) => Rows.Add(row);
        }

        public class Contact_EmailDataTable : EntityTypedTable<Contact_EmailRow>
        {
            public Contact_EmailDataTable() : base("Contact_Email", ContactEmailEntity.Instance) { }
            public Contact_EmailRow NewContact_EmailRow() => NewTypedRow();
            public void AddContact_EmailRow(Contact_EmailRow row) => Rows.Add(row);
        }

        /// <summary>
        /// Every property casts the stored value directly. Reading a column that holds DBNull
        /// throws InvalidCastException, so callers must set or test the value before reading it.
        /// </summary>
        public class ContactRow : DataRow
        {
            /// <summary>
            /// Internal: rows are made by the table (NewTypedRow), which supplies the
            /// DataRowBuilder.
            /// </summary>
            internal ContactRow(DataRowBuilder builder) : base(builder) { }
            public int contact_KEY { get => (int)this["contact_KEY"]; set => this["contact_KEY"] = value; }
            public string name { get => (string)this["name"]; set => this["name"] = value; }
            public string contact_id { get => (string)this["contact_id"]; set => this["contact_id"] = value; }
            public int contact_type_KEY { get => (int)this["contact_type_KEY"]; set => this["contact_type_KEY"] = value; }
            public int primary__contact_address_type_KEY { get => (int)this["primary__contact_address_type_KEY"]; set => this["primary__contact_address_type_KEY"] = value; }
            public int primary__contact_phone_type_KEY { get => (int)this["primary__contact_phone_type_KEY"]; set => this["primary__contact_phone_type_KEY"] = value; }
            public int primary__contact_email_type_KEY { get => (int)this["primary__contact_email_type_KEY"]; set => this["primary__contact_email_type_KEY"] = value; }
            /// <summary>
            /// The string passed to Children matches the child table's name, as given to its
            /// constructor.
            /// </summary>
            public Contact_AddressRow[] GetContact_AddressRows() => EntityTypedTable<DataRow>.Children<Contact_AddressRow>(this, "Contact_Address");
            public Contact_PhoneRow[] GetContact_PhoneRows() => EntityTypedTable<DataRow>.Children<Contact_PhoneRow>(this, "Contact_Phone");
            public Contact_EmailRow[] GetContact_EmailRows() => EntityTypedTable<DataRow>.Children<Contact_EmailRow>(this, "Contact_Email");
        }

        public class Contact_AddressRow : DataRow
        {
            internal Contact_AddressRow(DataRowBuilder builder) : base(builder) { }
            public int contact_address_KEY { get => (int)this["contact_address_KEY"]; set => this["contact_address_KEY"] = value; }
            /// <summary>
            /// Foreign key to Contact; it must match an existing contact_KEY for the relation to
            /// find this row.
            /// </summary>
            public int contact_KEY { get => (int)this["contact_KEY"]; set => this["contact_KEY"] = value; }
            public int contact_address_type_KEY { get => (int)this["contact_address_type_KEY"]; set => this["contact_address_type_KEY"] = value; }
            public string address_1 { get => (string)this["address_1"]; set => this["address_1"] = value; }
            public string address_2 { get => (string)this["address_2"]; set => this["address_2"] = value; }
            public string address_3 { get => (string)this["address_3"]; set => this["address_3"] = value; }
            public string city { get => (string)this["city"]; set => this["city"] = value; }
            public string country { get => (string)this["country"]; set => this["country"] = value; }
            public string postal_code { get => (string)this["postal_code"]; set => this["postal_code"] = value; }
            public string state_abbreviation { get => (string)this["state_abbreviation"]; set => this["state_abbreviation"] = value; }
        }

        public class Contact_PhoneRow : DataRow
        {
            internal Contact_PhoneRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Unlike the address and e-mail rows, the phone row exposes no key of its own; it is
            /// reached only through contact_KEY.
            /// </summary>
            public int contact_KEY { get => (int)this["contact_KEY"]; set => this["contact_KEY"] = value; }
            public int contact_phone_type_KEY { get => (int)this["contact_phone_type_KEY"]; set => this["contact_phone_type_KEY"] = value; }
            public string phone { get => (string)this["phone"]; set => this["phone"] = value; }
            public string extension { get => (string)this["extension"]; set => this["extension"] = value; }
        }

        public class Contact_EmailRow : DataRow
        {
            internal Contact_EmailRow(DataRowBuilder builder) : base(builder) { }
            public int contact_email_KEY { get => (int)this["contact_email_KEY"]; set => this["contact_email_KEY"] = value; }
            public int contact_KEY { get => (int)this["contact_KEY"]; set => this["contact_KEY"] = value; }
            public int contact_email_type_KEY { get => (int)this["contact_email_type_KEY"]; set => this["contact_email_type_KEY"] = value; }
            /// <summary>
            /// Stored as text; no format check happens in this row class.
            /// </summary>
            public string email { get => (string)this["email"]; set => this["email"] = value; }
            public string display_as { get => (string)this["display_as"]; set => this["display_as"] = value; }
        }
    }
}
