// Missing typed DataSet, written in its plainest working form from its callers (EmailInteractionInserter,
// OutlookStore, ContactSynchronizationSetupData): the rows an indexed Outlook mail is saved as.
using System;
using System.Data;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing
{
    /// <summary>
    /// Groups five tables: interactions, email addresses, their link rows, Outlook items and
    /// Outlook stores. The constructor declares no relations between them, so rows are tied only by
    /// matching key values set by the caller.
    /// </summary>
    [Serializable]
    public class EmailIndexDataSet : DataSet
    {
        /// <summary>
        /// Each table is assigned to its get-only property inside the same expression that adds it
        /// to Tables.
        /// </summary>
        public EmailIndexDataSet()
        {
            DataSetName = "EmailIndexDataSet";
            Tables.Add(Interaction = new InteractionDataTable());
            Tables.Add(Email_Address = new Email_AddressDataTable());
            Tables.Add(Interaction_Email_Address = new Interaction_Email_AddressDataTable());
            Tables.Add(Outlook_Item = new Outlook_ItemDataTable());
            Tables.Add(Outlook_Store = new Outlook_StoreDataTable());
        }

        public InteractionDataTable Interaction { get; }
        public Email_AddressDataTable Email_Address { get; }
        public Interaction_Email_AddressDataTable Interaction_Email_Address { get; }
        public Outlook_ItemDataTable Outlook_Item { get; }
        public Outlook_StoreDataTable Outlook_Store { get; }

        public class InteractionDataTable : EntityTypedTable<InteractionRow>
        {
            public InteractionDataTable() : base("Interaction", InteractionEntity.Instance) { }
            public InteractionRow NewInteractionRow() => NewTypedRow();
        }

        public class Email_AddressDataTable : EntityTypedTable<Email_AddressRow>
        {
            public Email_AddressDataTable() : base("Email_Address", EmailAddressEntity.Instance) { }
            public Email_AddressRow NewEmail_AddressRow() => NewTypedRow();
            /// <summary>
            /// Looks the column up by name on every call; DataColumnCollection returns null when no
            /// column has that name.
            /// </summary>
            public DataColumn email_address_KEYColumn => Columns["email_address_KEY"];
        }

        public class Interaction_Email_AddressDataTable : EntityTypedTable<Interaction_Email_AddressRow>
        {
            public Interaction_Email_AddressDataTable() : base("Interaction_Email_Address", InteractionEmailAddressEntity.Instance) { }
            public Interaction_Email_AddressRow NewInteraction_Email_AddressRow() => NewTypedRow();
            /// <summary>
            /// Rows.Find matches the values against the primary key columns in order, so they must
            /// be given as interaction_KEY, email_address_KEY, email_address_field. It returns null
            /// when no row matches and throws MissingPrimaryKeyException if the table has no
            /// primary key.
            /// </summary>
            public Interaction_Email_AddressRow FindByinteraction_KEYemail_address_KEYemail_address_field(int interaction_KEY, int email_address_KEY, string email_address_field) =>
                (Interaction_Email_AddressRow)Rows.Find(new object[] { interaction_KEY, email_address_KEY, email_address_field });
        }

        public class Outlook_ItemDataTable : EntityTypedTable<Outlook_ItemRow>
        {
            public Outlook_ItemDataTable() : base("Outlook_Item", OutlookItemEntity.Instance) { }
            public Outlook_ItemRow NewOutlook_ItemRow() => NewTypedRow();
        }

        public class Outlook_StoreDataTable : EntityTypedTable<Outlook_StoreRow>
        {
            public Outlook_StoreDataTable() : base("Outlook_Store", OutlookStoreEntity.Instance) { }
            public Outlook_StoreRow NewOutlook_StoreRow() => NewTypedRow();
        }

        /// <summary>
        /// As in the other rows, each accessor casts the stored value, so reading a DBNull column
        /// throws InvalidCastException.
        /// </summary>
        public class InteractionRow : DataRow
        {
            internal InteractionRow(DataRowBuilder builder) : base(builder) { }
            public int interaction_KEY { get => (int)this["interaction_KEY"]; set => this["interaction_KEY"] = value; }
            /// <summary>
            /// Unboxing needs the exact stored type, so this byte cast throws if the column holds
            /// an int.
            /// </summary>
            public byte interaction_subtype_KEY { get => (byte)this["interaction_subtype_KEY"]; set => this["interaction_subtype_KEY"] = value; }
            public int integration_application_KEY { get => (int)this["integration_application_KEY"]; set => this["integration_application_KEY"] = value; }
            public string body { get => (string)this["body"]; set => this["body"] = value; }
            /// <summary>
            /// The value is returned as stored; this accessor does no DateTimeKind conversion.
            /// </summary>
            public DateTime entry_date_utc { get => (DateTime)this["entry_date_utc"]; set => this["entry_date_utc"] = value; }
            public string subject { get => (string)this["subject"]; set => this["subject"] = value; }
            public int priority_KEY { get => (int)this["priority_KEY"]; set => this["priority_KEY"] = value; }
        }

        public class Email_AddressRow : DataRow
        {
            internal Email_AddressRow(DataRowBuilder builder) : base(builder) { }
            public int email_address_KEY { get => (int)this["email_address_KEY"]; set => this["email_address_KEY"] = value; }
            public string email_address { get => (string)this["email_address"]; set => this["email_address"] = value; }
        }

        /// <summary>
        /// These three columns are the values
        /// FindByinteraction_KEYemail_address_KEYemail_address_field searches on.
        /// </summary>
        public class Interaction_Email_AddressRow : DataRow
        {
            internal Interaction_Email_AddressRow(DataRowBuilder builder) : base(builder) { }
            public int interaction_KEY { get => (int)this["interaction_KEY"]; set => this["interaction_KEY"] = value; }
            public int email_address_KEY { get => (int)this["email_address_KEY"]; set => this["email_address_KEY"] = value; }
            public string email_address_field { get => (string)this["email_address_field"]; set => this["email_address_field"] = value; }
        }

        public class Outlook_ItemRow : DataRow
        {
            internal Outlook_ItemRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Holds the interaction_KEY and outlook_store_KEY of the rows it belongs to; no
            /// relation in this set enforces either.
            /// </summary>
            public int interaction_KEY { get => (int)this["interaction_KEY"]; set => this["interaction_KEY"] = value; }
            public byte[] entry_id { get => (byte[])this["entry_id"]; set => this["entry_id"] = value; }
            public DateTime last_modification_time { get => (DateTime)this["last_modification_time"]; set => this["last_modification_time"] = value; }
            public int outlook_store_KEY { get => (int)this["outlook_store_KEY"]; set => this["outlook_store_KEY"] = value; }
            public Guid outlook_item_guid { get => (Guid)this["outlook_item_guid"]; set => this["outlook_item_guid"] = value; }
        }

        public class Outlook_StoreRow : DataRow
        {
            internal Outlook_StoreRow(DataRowBuilder builder) : base(builder) { }
            public int outlook_store_KEY { get => (int)this["outlook_store_KEY"]; set => this["outlook_store_KEY"] = value; }
            /// <summary>
            /// store_id is raw bytes, while outlook_store_KEY is the integer that Outlook_ItemRow
            /// refers to.
            /// </summary>
            public byte[] store_id { get => (byte[])this["store_id"]; set => this["store_id"] = value; }
        }
    }
}
