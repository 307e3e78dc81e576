/*
 * Exposes one contact record and its phone, email and address child rows as flat string and enum
 * properties for binding. When a contact row is assigned, the three child tables in the same
 * DataSet are scanned, and each matching row is cached in a fixed slot by its type key, so Phone3
 * reads the phone row with type key 3. Getters read from those cached rows and return an empty
 * string for an empty slot. Setters create, attach and cache a child row on first write. Error
 * reports the first row or column error found across the contact row and all cached child rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Child rows are found only after the DataSourceRow setter runs or InitializeChildRows is
    /// called. Before that every slot is null, so getters return empty strings and setters create
    /// new child rows.
    /// </summary>
    public class ContactModel : ModelBaseWithCustomFields
    {
        /// <summary>
        /// Read from the contact row on each access. It is the foreign key written into new child
        /// rows and the key returned for custom field values.
        /// </summary>
        public int ContactKey => DataSourceRow.Field<int>("contact_KEY");

        /// <summary>
        /// Slot i holds the row whose type key is i + 1; the arrays are sized by the Max
        /// constants below, which the Array.Clear calls also use.
        /// </summary>
        private readonly DataRow[] _phoneRows = new DataRow[MaxPhoneNumbers];
        private readonly DataRow[] _emailRows = new DataRow[MaxEmails];
        private readonly DataRow[] _addressRows = new DataRow[MaxAddresses];

        /// <summary>
        /// The Max constants size both the slot arrays and the clear ranges. The numbered
        /// properties below address fixed slot indexes, so a new slot is only reachable through a
        /// new property.
        /// </summary>
        private const int MaxPhoneNumbers = 7;
        private const int MaxEmails = 3;
        private const int MaxAddresses = 3;

        /// <summary>
        /// Rebuilds the phone slots from Contact_Phone. It clears all seven slots, then puts each
        /// non-deleted row for this contact at index type key minus one. Example: a row with
        /// contact key 42 and type key 3 lands in _phoneRows[2] and is read by Phone3. If two rows
        /// share a type key, the one later in table order wins.
        /// </summary>
        private void SetPhoneRows(DataRow contactRow)
        {
            var dt = contactRow.Table.DataSet.Tables["Contact_Phone"];

            // When the DataSet has no Contact_Phone table, the method returns without clearing, so
            // the slots keep whatever they held.
            if (dt != null)
            {
                // The contact key is read once from the contact row and compared against each
                // child row's contact key column.
                var contactKey = contactRow.Field<Int32>(ContactEmailEntity.ContactKey);

                // Clearing first drops rows cached for a previously assigned contact, so a slot
                // with no match reads as empty.
                Array.Clear(_phoneRows, 0, MaxPhoneNumbers);

                foreach (DataRow row in dt.Rows)
                {
                    // Deleted rows are skipped. Reading a field of a deleted row through Field
                    // would throw, and skipping them keeps a removed phone out of its slot.
                    if (row.RowState != DataRowState.Deleted && row.Field<Int32>(ContactPhoneEntity.ContactKey) == contactKey)
                    {
                        // No bounds check is made before indexing: a type key of 0 or above 7
                        // throws IndexOutOfRangeException.
                        _phoneRows[row.Field<Int32>(ContactPhoneEntity.ContactPhoneTypeKey) - 1] = row;
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as SetPhoneRows, over Contact_Email with three slots. A type key outside 1 to
        /// 3 throws IndexOutOfRangeException, and a missing table leaves the slots as they were.
        /// </summary>
        private void SetEmailRows(DataRow contactRow)
        {
            var dt = contactRow.Table.DataSet.Tables["Contact_Email"];

            if (dt != null)
            {
                var contactKey = contactRow.Field<Int32>(ContactEmailEntity.ContactKey);

                Array.Clear(_emailRows, 0, MaxEmails);

                foreach (DataRow row in dt.Rows)
                {
                    if (row.RowState != DataRowState.Deleted && row.Field<Int32>(ContactEmailEntity.ContactKey) == contactKey)
                    {
                        _emailRows[row.Field<Int32>(ContactEmailEntity.ContactEmailTypeKey) - 1] = row;
                    }
                }
            }
        }

        /// <summary>
        /// Same scan as SetPhoneRows, over Contact_Address with three slots. Type keys 1 to 3 map
        /// to indexes 0 to 2.
        /// </summary>
        private void SetAddressRows(DataRow contactRow)
        {
            var dt = contactRow.Table.DataSet.Tables["Contact_Address"];

            if (dt != null)
            {
                var contactKey = contactRow.Field<Int32>(ContactEmailEntity.ContactKey);

                Array.Clear(_addressRows, 0, MaxAddresses);

                foreach (DataRow row in dt.Rows)
                {
                    if (row.RowState != DataRowState.Deleted && row.Field<Int32>(ContactAddressEntity.ContactKey) == contactKey)
                    {
                        _addressRows[row.Field<Int32>(ContactAddressEntity.ContactAddressTypeKey) - 1] = row;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one column of an optional child row. A null row (no child of that type) gives an
        /// empty string. An existing row whose column is DBNull gives null, since
        /// Field&lt;string&gt; maps DBNull to null. So Phone2 is "" before any type 2 phone exists,
        /// and null if the row exists with no number.
        /// </summary>
        private static string FormatRow(DataRow addressRow, string columnName)
        {
            if (addressRow == null)
            {
                return string.Empty;
            }

            return GetValue<string>(addressRow, columnName);
        }

        
        /// <summary>
        /// Writes one column of the phone slot at index, creating the row on first write. The new
        /// Contact_Phone row gets this contact's key and type key index + 1, is added to the table
        /// and is cached, so later getters and Error see it without a rescan. Example: setting
        /// Phone4Extension on a contact with no type 4 phone creates a row with type key 4 in slot
        /// 3 and sets only its extension. A row is created even when the value written is empty.
        /// </summary>
        private void SetPhoneRowValue(int index, string columnName, string value)
        {
            var dataRow = _phoneRows[index];

            if (dataRow == null)
            {
                var dataTable = DataSourceRow.Table.DataSet.Tables["Contact_Phone"];
                dataRow = dataTable.NewRow();

                // The foreign key comes from ContactKey, so the contact row's contact_KEY must
                // hold a value before the first child write.
                dataRow[ContactPhoneEntity.ContactKey] = ContactKey;
                dataRow[ContactPhoneEntity.ContactPhoneTypeKey] = index + 1;

                dataTable.Rows.Add(dataRow);

                _phoneRows[index] = dataRow;
            }

            // Unlike SetValue, the value is written without comparing it to the current one.
            dataRow[columnName] = value;
        }

        /// <summary>
        /// Address version of SetPhoneRowValue. Index 0 to 2 gives type key 1 to 3, and the first
        /// write to any address column creates that type's row.
        /// </summary>
        private void SetAddressRowValue(int index, string columnName, string value)
        {
            var dataRow = _addressRows[index];

            if (dataRow == null)
            {
                var dataTable = DataSourceRow.Table.DataSet.Tables["Contact_Address"];
                dataRow = dataTable.NewRow();

                dataRow[ContactAddressEntity.ContactKey] = ContactKey;
                dataRow[ContactAddressEntity.ContactAddressTypeKey] = index + 1;

                dataTable.Rows.Add(dataRow);

                _addressRows[index] = dataRow;
            }

            dataRow[columnName] = value;
        }

        /// <summary>
        /// Email version of SetPhoneRowValue. Index 0 to 2 gives type key 1 to 3, and the new row
        /// is added to Contact_Email before the column is set.
        /// </summary>
        private void SetEmailRowValue(int index, string columnName, string value)
        {
            var dataRow = _emailRows[index];

            if (dataRow == null)
            {
                var dataTable = DataSourceRow.Table.DataSet.Tables["Contact_Email"];
                dataRow = dataTable.NewRow();

                dataRow[ContactEmailEntity.ContactKey] = ContactKey;
                dataRow[ContactEmailEntity.ContactEmailTypeKey] = index + 1;

                dataTable.Rows.Add(dataRow);

                _emailRows[index] = dataRow;
            }

            dataRow[columnName] = value;
        }

        /// <summary>
        /// Contact-row properties go through GetValue and SetValue, so assigning the current value
        /// leaves the row untouched.
        /// </summary>
        [UsedImplicitly]
        public string FileAs
        {
            get { return GetValue<string>(DataSourceRow, "file_as"); }
            set { SetValue(DataSourceRow, "file_as", value); }
        }

        [UsedImplicitly]
        public string Name
        {
            get { return GetValue<string>(DataSourceRow, "name"); }
            set { SetValue(DataSourceRow, "name", value); }
        }

        [UsedImplicitly]
        public string Title
        {
            get { return GetValue<string>(DataSourceRow, "title"); }
            set { SetValue(DataSourceRow, "title", value); }
        }

        [UsedImplicitly]
        public string Company
        {
            get { return GetValue<string>(DataSourceRow, "company"); }
            set { SetValue(DataSourceRow, "company", value); }
        }

        [UsedImplicitly]
        public string Salutation
        {
            get { return GetValue<string>(DataSourceRow, "salutation"); }
            set { SetValue(DataSourceRow, "salutation", value); }
        }

        /// <summary>
        /// Phone1 to Phone7 read the Phone column of slots 0 to 6, which hold type keys 1 to 7. The
        /// matching PhoneNExtension properties share the same row, so setting either one creates
        /// it.
        /// </summary>
        [UsedImplicitly]
        public string Phone1
        {
            get
            {
                return FormatRow(_phoneRows[0], ContactPhoneEntity.Phone);
            }
            set { SetPhoneRowValue(0, ContactPhoneEntity.Phone, value); }
        }

        [UsedImplicitly]
        public string Phone2
        {
            get
            {
                return FormatRow(_phoneRows[1], ContactPhoneEntity.Phone);
            }
            set { SetPhoneRowValue(1, ContactPhoneEntity.Phone, value); }
        }

        [UsedImplicitly]
        public string Phone3
        {
            get
            {
                return FormatRow(_phoneRows[2], ContactPhoneEntity.Phone);
            }
            set { SetPhoneRowValue(2, ContactPhoneEntity.Phone, value); }
        }

        [UsedImplicitly]
        public string Phone4
        {
            get
            {
                return FormatRow(_phoneRows[3], ContactPhoneEntity.Phone);
            }
            set { SetPhoneRowValue(3, ContactPhoneEntity.Phone, value); }
        }

        [UsedImplicitly]
        public string Phone5
        {
            get
            {
                return FormatRow(_phoneRows[4], ContactPhoneEntity.Phone);
            }
            set { SetPhoneRowValue(4, ContactPhoneEntity.Phone, value); }
        }

        [UsedImplicitly]
        public string Phone6
        {
            get
            {
                return FormatRow(_phoneRows[5], ContactPhoneEntity.Phone);
            }
            set { SetPhoneRowValue(5, ContactPhoneEntity.Phone, value); }
        }

        [UsedImplicitly]
        public string Phone7
        {
            get
            {
                return FormatRow(_phoneRows[6], ContactPhoneEntity.Phone);
            }
            set { SetPhoneRowValue(6, ContactPhoneEntity.Phone, value); }
        }

        /// <summary>
        /// An extension lives in the same child row as its number. Setting an extension alone
        /// creates a phone row whose Phone column is left unset.
        /// </summary>
        [UsedImplicitly]
        public string Phone1Extension
        {
            get
            {
                return FormatRow(_phoneRows[0], ContactPhoneEntity.Extension);
            }
            set { SetPhoneRowValue(0, ContactPhoneEntity.Extension, value); }
        }

        [UsedImplicitly]
        public string Phone2Extension
        {
            get
            {
                return FormatRow(_phoneRows[1], ContactPhoneEntity.Extension);
            }
            set { SetPhoneRowValue(1, ContactPhoneEntity.Extension, value); }
        }

        [UsedImplicitly]
        public string Phone3Extension
        {
            get
            {
                return FormatRow(_phoneRows[2], ContactPhoneEntity.Extension);
            }
            set { SetPhoneRowValue(2, ContactPhoneEntity.Extension, value); }
        }

        [UsedImplicitly]
        public string Phone4Extension
        {
            get
            {
                return FormatRow(_phoneRows[3], ContactPhoneEntity.Extension);
            }
            set { SetPhoneRowValue(3, ContactPhoneEntity.Extension, value); }
        }

        [UsedImplicitly]
        public string Phone5Extension
        {
            get
            {
                return FormatRow(_phoneRows[4], ContactPhoneEntity.Extension);
            }
            set { SetPhoneRowValue(4, ContactPhoneEntity.Extension, value); }
        }

        [UsedImplicitly]
        public string Phone6Extension
        {
            get
            {
                return FormatRow(_phoneRows[5], ContactPhoneEntity.Extension);
            }
            set { SetPhoneRowValue(5, ContactPhoneEntity.Extension, value); }
        }

        [UsedImplicitly]
        public string Phone7Extension
        {
            get
            {
                return FormatRow(_phoneRows[6], ContactPhoneEntity.Extension);
            }
            set { SetPhoneRowValue(6, ContactPhoneEntity.Extension, value); }
        }


        /// <summary>
        /// Email1 to Email3 and their DisplayAs partners share slots 0 to 2, which hold type keys 1
        /// to 3.
        /// </summary>
        [UsedImplicitly]
        public string Email1
        {
            get
            {
                return FormatRow(_emailRows[0], ContactEmailEntity.Email);
            }
            set { SetEmailRowValue(0, ContactEmailEntity.Email, value); }
        }

        [UsedImplicitly]
        public string Email2
        {
            get
            {
                return FormatRow(_emailRows[1], ContactEmailEntity.Email);
            }
            set { SetEmailRowValue(1, ContactEmailEntity.Email, value); }
        }

        [UsedImplicitly]
        public string Email3
        {
            get
            {
                return FormatRow(_emailRows[2], ContactEmailEntity.Email);
            }
            set { SetEmailRowValue(2, ContactEmailEntity.Email, value); }
        }

        [UsedImplicitly]
        public string Email1DisplayAs
        {
            get
            {
                return FormatRow(_emailRows[0], ContactEmailEntity.DisplayAs);
            }
            set { SetEmailRowValue(0, ContactEmailEntity.DisplayAs, value); }
        }

        [UsedImplicitly]
        public string Email2DisplayAs
        {
            get
            {
                return FormatRow(_emailRows[1], ContactEmailEntity.DisplayAs);
            }
            set { SetEmailRowValue(1, ContactEmailEntity.DisplayAs, value); }
        }

        [UsedImplicitly]
        public string Email3DisplayAs
        {
            get
            {
                return FormatRow(_emailRows[2], ContactEmailEntity.DisplayAs);
            }
            set { SetEmailRowValue(2, ContactEmailEntity.DisplayAs, value); }
        }

        /// <summary>
        /// Each AddressN group reads and writes slot N - 1. All seven columns of one address live
        /// in the same child row.
        /// </summary>
        [UsedImplicitly]
        public string Address1Line1
        {
            get
            {
                return FormatRow(_addressRows[0], ContactAddressEntity.Address1);
            }
            set { SetAddressRowValue(0, ContactAddressEntity.Address1, value); }
        }

        [UsedImplicitly]
        public string Address1Line2
        {
            get 
            { 
                return FormatRow(_addressRows[0], ContactAddressEntity.Address2);
            }
            set { SetAddressRowValue(0, ContactAddressEntity.Address2, value); }
        }

        [UsedImplicitly]
        public string Address1City
        {
            get 
            { 
                return FormatRow(_addressRows[0], ContactAddressEntity.City); 
            }
            set { SetAddressRowValue(0, ContactAddressEntity.City, value); }
        }

        [UsedImplicitly]
        public string Address1State
        {
            get
            {
                return FormatRow(_addressRows[0], ContactAddressEntity.StateAbbreviation);
            }
            set { SetAddressRowValue(0, ContactAddressEntity.StateAbbreviation, value); }
        }

        [UsedImplicitly]
        public string Address1Zip
        {
            get
            {
                return FormatRow(_addressRows[0], ContactAddressEntity.PostalCode);
            }
            set { SetAddressRowValue(0, ContactAddressEntity.PostalCode, value); }
        }

        [UsedImplicitly]
        public string Address1County
        {
            get
            {
                return FormatRow(_addressRows[0], ContactAddressEntity.County);
            }
            set { SetAddressRowValue(0, ContactAddressEntity.County, value); }
        }

        [UsedImplicitly]
        public string Address1Country
        {
            get
            {
                return FormatRow(_addressRows[0], ContactAddressEntity.Country);
            }
            set { SetAddressRowValue(0, ContactAddressEntity.Country, value); }
        }

        /// <summary>
        /// Second address group, slot 1, type key 2.
        /// </summary>
        [UsedImplicitly]
        public string Address2Line1
        {
            get
            {
                return FormatRow(_addressRows[1], ContactAddressEntity.Address1);
            }
            set { SetAddressRowValue(1, ContactAddressEntity.Address1, value); }
        }

        [UsedImplicitly]
        public string Address2Line2
        {
            get
            {
                return FormatRow(_addressRows[1], ContactAddressEntity.Address2);
            }
            set { SetAddressRowValue(1, ContactAddressEntity.Address2, value); }
        }

        [UsedImplicitly]
        public string Address2City
        {
            get
            {
                return FormatRow(_addressRows[1], ContactAddressEntity.City);
            }
            set { SetAddressRowValue(1, ContactAddressEntity.City, value); }
        }

        [UsedImplicitly]
        public string Address2State
        {
            get
            {
                return FormatRow(_addressRows[1], ContactAddressEntity.StateAbbreviation);
            }
            set { SetAddressRowValue(1, ContactAddressEntity.StateAbbreviation, value); }
        }

        [UsedImplicitly]
        public string Address2Zip
        {
            get
            {
                return FormatRow(_addressRows[1], ContactAddressEntity.PostalCode);
            }
            set { SetAddressRowValue(1, ContactAddressEntity.PostalCode, value); }
        }

        [UsedImplicitly]
        public string Address2County
        {
            get
            {
                return FormatRow(_addressRows[1], ContactAddressEntity.County);
            }
            set { SetAddressRowValue(1, ContactAddressEntity.County, value); }
        }

        [UsedImplicitly]
        public string Address2Country
        {
            get
            {
                return FormatRow(_addressRows[1], ContactAddressEntity.Country);
            }
            set { SetAddressRowValue(1, ContactAddressEntity.Country, value); }
        }

        /// <summary>
        /// Third address group, slot 2, type key 3.
        /// </summary>
        [UsedImplicitly]
        public string Address3Line1
        {
            get
            {
                return FormatRow(_addressRows[2], ContactAddressEntity.Address1);
            }
            set { SetAddressRowValue(2, ContactAddressEntity.Address1, value); }
        }

        [UsedImplicitly]
        public string Address3Line2
        {
            get
            {
                return FormatRow(_addressRows[2], ContactAddressEntity.Address2);
            }
            set { SetAddressRowValue(2, ContactAddressEntity.Address2, value); }
        }

        [UsedImplicitly]
        public string Address3City
        {
            get
            {
                return FormatRow(_addressRows[2], ContactAddressEntity.City);
            }
            set { SetAddressRowValue(2, ContactAddressEntity.City, value); }
        }

        [UsedImplicitly]
        public string Address3State
        {
            get
            {
                return FormatRow(_addressRows[2], ContactAddressEntity.StateAbbreviation);
            }
            set { SetAddressRowValue(2, ContactAddressEntity.StateAbbreviation, value); }
        }

        [UsedImplicitly]
        public string Address3Zip
        {
            get
            {
                return FormatRow(_addressRows[2], ContactAddressEntity.PostalCode);
            }
            set { SetAddressRowValue(2, ContactAddressEntity.PostalCode, value); }
        }

        [UsedImplicitly]
        public string Address3County
        {
            get
            {
                return FormatRow(_addressRows[2], ContactAddressEntity.County);
            }
            set { SetAddressRowValue(2, ContactAddressEntity.County, value); }
        }

        [UsedImplicitly]
        public string Address3Country
        {
            get
            {
                return FormatRow(_addressRows[2], ContactAddressEntity.Country);
            }
            set { SetAddressRowValue(2, ContactAddressEntity.Country, value); }
        }

        /// <summary>
        /// Stored as a key column on the contact row itself rather than in a child table, and read
        /// through GetValue as the enum type.
        /// </summary>
        [UsedImplicitly]
        public ContactPhoneType PrimaryPhoneType
        {
            get { return GetValue<ContactPhoneType>(DataSourceRow, "primary__contact_phone_type_KEY"); }
            set { SetValue(DataSourceRow, "primary__contact_phone_type_KEY", value); }
        }

        [UsedImplicitly]
        public ContactAddressType PrimaryAddressType
        {
            get { return GetValue<ContactAddressType>(DataSourceRow, "primary__contact_address_type_KEY"); }
            set { SetValue(DataSourceRow, "primary__contact_address_type_KEY", value); }
        }

        [UsedImplicitly]
        public ContactAddressType MailingAddressType
        {
            get { return GetValue<ContactAddressType>(DataSourceRow, "mailing__contact_address_type_KEY"); }
            set { SetValue(DataSourceRow, "mailing__contact_address_type_KEY", value); }
        }

        [UsedImplicitly]
        public ContactEmailType PrimaryEmailType
        {
            get { return GetValue<ContactEmailType>(DataSourceRow, "primary__contact_email_type_KEY"); }
            set { SetValue(DataSourceRow, "primary__contact_email_type_KEY", value); }
        }

        public string Website
        {
            get { return GetValue<string>(DataSourceRow, "url"); }
            set { SetValue(DataSourceRow, "url", value); }
        }

        /// <summary>
        /// Refreshes all three slot arrays from the current DataSourceRow. Outside this method, the
        /// arrays change only when the DataSourceRow setter runs or when this model's own setters
        /// create a row. Child rows added or deleted elsewhere are not reflected until it runs
        /// again.
        /// </summary>
        public void InitializeChildRows()
        {
            SetPhoneRows(DataSourceRow);
            SetEmailRows(DataSourceRow);
            SetAddressRows(DataSourceRow);
        }

        /// <summary>
        /// Scans the contact row, then seven phone slots, three email slots and three address slots
        /// (14 entries, with empty slots skipped), and returns the first problem found. An error on
        /// the contact row therefore hides any child error. An empty string means no cached row has
        /// errors.
        /// </summary>
        public override string Error
        {
            get
            {
                var rows = new[] { DataSourceRow }.Concat(_phoneRows).Concat(_emailRows).Concat(_addressRows).ToArray();

                foreach (var row in rows)
                {
                    if (row != null && row.HasErrors)
                    {
                        // A row-level RowError is returned in preference to any column error on
                        // the same row.
                        if (!string.IsNullOrEmpty(row.RowError))
                        {
                            return row.RowError;
                        }

                        // HasErrors with an empty RowError means at least one column error exists,
                        // so index 0 is present. The text of the first column in error is
                        // returned.
                        return row.GetColumnError(row.GetColumnsInError()[0]);
                    }
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Throws for a null row before calling Field. A DBNull in a reference-type column comes
        /// back as null.
        /// </summary>
        private static T GetValue<T>([NotNull] DataRow dataRow, [NotNull] string columnName)
        {
            if (dataRow == null) { throw new ArgumentNullException("dataRow"); }

            return dataRow.Field<T>(columnName);
        }

        /// <summary>
        /// Writes only when the new value differs by the default equality comparer. Reassigning the
        /// current value therefore neither modifies the row nor raises its column change events.
        /// </summary>
        private static void SetValue<T>([NotNull] DataRow dataRow, [NotNull] string columnName, T value)
        {
            if (dataRow == null) { throw new ArgumentNullException("dataRow"); }

            var currentValue = dataRow.Field<T>(columnName);
            if (!EqualityComparer<T>.Default.Equals(currentValue, value))
            {
                dataRow.SetField(columnName, value);
            }
        }

        /// <summary>
        /// Custom field values for this contact are keyed by its contact_KEY.
        /// </summary>
        public override int? CustomValueRowKey => ContactKey;

        /// <summary>
        /// Only the setter is overridden. The base stores the row first because InitializeChildRows
        /// reads DataSourceRow; reversing the two calls would scan for the previously assigned
        /// contact's children.
        /// </summary>
        public override DataRow DataSourceRow
        {
            set
            {
                base.DataSourceRow = value;
                InitializeChildRows();
            }
        }
    }
}
