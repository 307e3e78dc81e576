/*
 * Presents one contact DataRow as a card. The constructor stores the row and calls
 * InitializeChildRows, which scans the Contact_Phone, Contact_Email and Contact_Address tables of
 * the same DataSet. Each live child row of this contact goes into a fixed slot chosen by its type
 * key. The numbered Name, Phone, Email and Address properties read those slots and the contact row
 * on every get, so they reflect current column values but not rows added or removed since the last
 * InitializeChildRows call. Visibility and bold flags depend on the effective card type, which
 * ForceFileAsCard can override, and on the primary type keys stored on the contact row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using System.Data;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// GetValue and OnPropertyChanged come from SimpleModelBase. The three slot arrays are the
    /// state the loaders fill and the display properties read.
    /// </summary>
    public class ContactCardViewModel : SimpleModelBase
    {
        /// <summary>
        /// Slot counts per category. Each must cover the highest index the numbered properties
        /// read: Phone7 reads _phoneRows[6], so a smaller cap would make it throw
        /// IndexOutOfRangeException.
        /// </summary>
        private const int MaxPhoneNumbers = 7;
        private const int MaxEmails = 3;
        private const int MaxAddresses = 3;
        private readonly DataRow _contactRow;
        /// <summary>
        /// Slot i holds the contact's row whose type key is the i-th type value in the loader's
        /// list. A null slot means the contact has no live row of that type, and every formatter
        /// turns that into an empty string.
        /// </summary>
        private readonly DataRow[] _phoneRows = new DataRow[MaxPhoneNumbers];
        private readonly DataRow[] _emailRows = new DataRow[MaxEmails];
        private readonly DataRow[] _addressRows = new DataRow[MaxAddresses];
        /// <summary>
        /// While true, the effective card type is FileAsCard, and _contactCardType is only kept for
        /// when the flag is cleared.
        /// </summary>
        private bool _forceFileAsCard;
        /// <summary>
        /// NameCard falls to the default branch of DetermineVisible, so a new card hides every
        /// phone, e-mail and address line until another type is set.
        /// </summary>
        private ContactCardType _contactCardType = ContactCardType.NameCard;

        public ContactCardViewModel(DataRow contactRow)
        {
            _contactRow = contactRow;
            // Slots are filled once here. Later changes to the child tables are picked up only by
            // calling InitializeChildRows again.
            InitializeChildRows();
        }

        private void SetPhoneRows(DataRow contactRow)
        {
            // If the table is missing, the slots are left untouched: all null on first
            // construction, otherwise their previous contents.
            DataTable contactPhoneTable = contactRow.Table.DataSet.Tables["Contact_Phone"];
            if (contactPhoneTable != null)
            {
                // Field<int> throws when the key column is DBNull, so the contact row must already
                // carry a key.
                int contactKey = contactRow.Field<int>(ContactEmailEntity.ContactKey);
                int[] phoneTypeKeyArray = new int[MaxPhoneNumbers];
                // Enum.GetValues returns values ordered by magnitude, so slot order follows
                // ascending type value. If phone types were valued 1 to 9, slot 0 would take type
                // 1 and types 8 and 9 would get no slot. Distinct drops aliases that share a value
                // before the first seven are taken.
                StringTools.StringToIntArray(string.Join(";", Enum.GetValues(typeof(ContactPhoneType)).Cast<int>().Distinct().Take(MaxPhoneNumbers)), ";", phoneTypeKeyArray);
                List<int> phoneTypeKeys = phoneTypeKeyArray.ToList();
                // Cleared before filling so that a repeated call drops rows that no longer belong
                // to the contact.
                Array.Clear(_phoneRows,0,MaxPhoneNumbers);
                foreach (DataRow contactPhoneRow in contactPhoneTable.Rows)
                {
                    // Row state is tested before any Field read because reading a deleted row's
                    // current values throws; the && short-circuit keeps that read from happening.
                    if ((contactPhoneRow.RowState != DataRowState.Deleted) &&
                        contactPhoneRow.Field<int>(ContactPhoneEntity.ContactKey) == contactKey)
                    {
                        int phoneType = contactPhoneRow.Field<int>(ContactPhoneEntity.ContactPhoneTypeKey);
                        // IndexOf returns the first matching position, so each type key maps to
                        // exactly one slot. If two live rows share a type, the later one in table
                        // order overwrites the earlier.
                        int index = phoneTypeKeys.IndexOf(phoneType);
                        // A type not in the list gives -1 and the row is skipped.
                        if (index >= 0 && index < MaxPhoneNumbers)
                        {
                            _phoneRows[index] = contactPhoneRow;
                        }
                    }
                }
            }
        }

        private void SetEmailRows(DataRow contactRow)
        {
            DataTable contactEmailTable = contactRow.Table.DataSet.Tables["Contact_Email"];
            if (contactEmailTable != null)
            {
                int contactKey = contactRow.Field<int>(ContactEmailEntity.ContactKey);
                int[] emailTypeKeyArray = new int[MaxEmails];
                // Same slot scheme as the phones, over the first three ContactEmailType values and
                // without Distinct. An aliased value only ever resolves to its first position
                // through IndexOf.
                StringTools.StringToIntArray(string.Join(";", Enum.GetValues(typeof(ContactEmailType)).Cast<int>().Take(MaxEmails)), ";", emailTypeKeyArray);
                List<int> emailTypeKeys = emailTypeKeyArray.ToList();
                Array.Clear(_emailRows,0,MaxEmails);
                foreach (DataRow contactEmailRow in contactEmailTable.Rows)
                {
                    if ((contactEmailRow.RowState != DataRowState.Deleted) &&
                        contactEmailRow.Field<int>(ContactEmailEntity.ContactKey) == contactKey)
                    {
                        int emailType = contactEmailRow.Field<int>(ContactEmailEntity.ContactEmailTypeKey);
                        int index = emailTypeKeys.IndexOf(emailType);
                        if (index >= 0 && index < MaxEmails)
                        {
                            _emailRows[index] = contactEmailRow;
                        }
                    }
                }
            }
        }

        private void SetAddressRows(DataRow contactRow)
        {
            DataTable contactAddressTable = contactRow.Table.DataSet.Tables["Contact_Address"];
            if (contactAddressTable != null)
            {
                int contactKey = contactRow.Field<int>(ContactEmailEntity.ContactKey);
                int[] addressTypeKeyArray = new int[MaxAddresses];
                // Address slots follow the first three ContactAddressType values in ascending
                // order, as with phones and e-mails.
                StringTools.StringToIntArray(string.Join(";", Enum.GetValues(typeof(ContactAddressType)).Cast<int>().Take(MaxAddresses)), ";", addressTypeKeyArray);
                List<int> addressTypeKeys = addressTypeKeyArray.ToList();
                Array.Clear(_addressRows,0,MaxAddresses);
                foreach (DataRow contactAddressRow in contactAddressTable.Rows)
                {
                    if ((contactAddressRow.RowState != DataRowState.Deleted) &&
                        contactAddressRow.Field<int>(ContactAddressEntity.ContactKey) == contactKey)
                    {
                        int addressType = contactAddressRow.Field<int>(ContactAddressEntity.ContactAddressTypeKey);
                        int index = addressTypeKeys.IndexOf(addressType);
                        if (index >= 0 && index < MaxAddresses)
                        {
                            _addressRows[index] = contactAddressRow;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the column text of a slot row, or an empty string for an empty slot, so an
        /// unused slot reads as blank.
        /// </summary>
        private static string FormatRow([CanBeNull] DataRow addressRow, string columnName)
        {
            if (addressRow == null)
                return string.Empty;
            return GetValue<string>(addressRow, columnName);
        }

        private static string FormatRow([CanBeNull] DataRow phoneRow, string column1Name, string column2Name)
        {
            if (phoneRow == null)
                return string.Empty;
            // Joins number and extension with a space, then trims. Phone "555-0100" with extension
            // "12" gives "555-0100 12". An empty extension gives just "555-0100", and a null part
            // concatenates as empty.
            return (GetValue<string>(phoneRow, column1Name) + " " + GetValue<string>(phoneRow, column2Name)).Trim();
        }

        [NotNull]
        private static string FormatAddressLine3([CanBeNull] DataRow phoneRow)
        {
            if (phoneRow == null)
                return string.Empty;
            
            string city = GetValue<string>(phoneRow, ContactAddressEntity.City);
            bool citySpecified = string.IsNullOrEmpty(city) == false;
            string state = GetValue<string>(phoneRow, ContactAddressEntity.StateAbbreviation);
            bool stateSpecified = string.IsNullOrEmpty(state) == false;
            string zip = GetValue<string>(phoneRow, ContactAddressEntity.PostalCode);
            bool zipSpecified = string.IsNullOrEmpty(zip) == false;
            
            // Separators are added only between parts that are present. City Springfield, state IL
            // and zip 62701 give "Springfield, IL 62701". City and zip alone give "Springfield,
            // 62701", state and zip give "IL 62701", and a lone part appears bare.
            if (citySpecified && (stateSpecified || zipSpecified))
                city += ", ";
            if ((stateSpecified && zipSpecified))
                state += " ";
            return city + state + zip;
        }

        [NotNull]
        public DataRow ContactRow => _contactRow;

        /// <summary>
        /// Read by column name straight from the contact row; throws if the key is DBNull.
        /// </summary>
        public int ContactKey => _contactRow.Field<int>(@"contact_KEY");

        /// <summary>
        /// A DBNull portal user key reads as null.
        /// </summary>
        public int? PortalUserKey => _contactRow.Field<int?>(@"portal_user_KEY");

        public bool ForceFileAsCard
        {
            get => _forceFileAsCard;
            set
            {
                // The effective type is captured before the change, so a notification is raised
                // only when the displayed type really changes. If _contactCardType is already
                // FileAsCard, toggling the flag raises nothing.
                var cardType = ContactCardType;
                _forceFileAsCard = value;
                if (ContactCardType != cardType)
                {
                    OnPropertyChanged(nameof(ContactCardType));
                }
            }
        }

        [UsedImplicitly]
        public ContactCardType ContactCardType
        {
            get => ForceFileAsCard ? ContactCardType.FileAsCard :  _contactCardType;
            set
            {
                // The stored type updates even while forced, but no notification is raised then,
                // because the effective value stays FileAsCard until ForceFileAsCard is cleared.
                if (_contactCardType != value)
                {
                    _contactCardType = value;
                    if (!ForceFileAsCard)
                    {
                        OnPropertyChanged(nameof(ContactCardType));
                    }
                }
            }
        }

        [UsedImplicitly]
        public ContactType ContactType => _contactRow.Field<ContactType>("contact_type_KEY");

        /// <summary>
        /// The label is the EnumCache description of the row's stored type key, or empty for an
        /// empty slot.
        /// </summary>
        [NotNull]
        private static string FormatContactPhoneType([CanBeNull] DataRow dataRow)
        {
            return dataRow == null ? string.Empty :
                EnumCache.GetEnumDescription(dataRow.Field<ContactPhoneType>(ContactPhoneEntity.ContactPhoneTypeKey));
        }

        [NotNull]
        private static string FormatContactEmailType([CanBeNull] DataRow dataRow)
        {
            return dataRow == null ? string.Empty :
                EnumCache.GetEnumDescription(dataRow.Field<ContactEmailType>(ContactEmailEntity.ContactEmailTypeKey));
        }

        [NotNull]
        private static string FormatContactAddressType([CanBeNull] DataRow dataRow)
        {
            return dataRow == null ? string.Empty :
                EnumCache.GetEnumDescription(dataRow.Field<ContactAddressType>(ContactAddressEntity.ContactAddressTypeKey));
        }
        /// <summary>
        /// Primary entries are bold only in BusinessCard mode. PrimaryCard shows the same entries without
        /// bold.
        /// </summary>
        private bool DetermineBold(bool isPrimary) => isPrimary && ContactCardType == ContactCardType.BusinessCard;

        /// <summary>
        /// PrimaryCard shows only primary entries that have a value, and BusinessCard shows every entry with
        /// a value. Every other mode, including FileAsCard and NameCard, hides all phone, e-mail and address
        /// lines.
        /// </summary>
        private bool DetermineVisible(bool hasValue, bool isPrimary)
        {
            switch (ContactCardType)
            {
                case ContactCardType.PrimaryCard:
                    return hasValue && isPrimary;
                case ContactCardType.BusinessCard:
                    return hasValue;
                default:
                    return false;
            }
        }

        private bool IsAddressPrimary([CanBeNull] DataRow addressRow)
        {
            // A null slot is never primary. Because IndexOf gives each type a single slot, at most
            // one address slot can match the contact's primary type. Field<int> on the contact row
            // throws if that primary column is DBNull.
            return addressRow != null &&
                addressRow.Field<int>(ContactAddressEntity.ContactAddressTypeKey) == _contactRow.Field<int>("primary__contact_address_type_KEY");
        }

        private bool IsEmailPrimary([CanBeNull] DataRow emailRow)
        {
            // Same rule as IsAddressPrimary, checked against the contact's primary e-mail type.
            return emailRow != null &&
                emailRow.Field<int>(ContactEmailEntity.ContactEmailTypeKey) == _contactRow.Field<int>("primary__contact_email_type_KEY");
        }

        private bool IsPhonePrimary([CanBeNull] DataRow phoneRow)
        {
            // Same rule as IsAddressPrimary, checked against the contact's primary phone type.
            return phoneRow != null &&
                phoneRow.Field<int>(ContactPhoneEntity.ContactPhoneTypeKey) == _contactRow.Field<int>("primary__contact_phone_type_KEY");
        }

        /// <summary>
        /// Phone1Type to Phone7Type label slots 0 to 6. Phone1Type has text only when the contact
        /// has a live row of the lowest listed phone type.
        /// </summary>
        [UsedImplicitly]
        public string Phone1Type => FormatContactPhoneType(_phoneRows[0]);

        [UsedImplicitly]
        public string Phone2Type => FormatContactPhoneType(_phoneRows[1]);

        [UsedImplicitly]
        public string Phone3Type => FormatContactPhoneType(_phoneRows[2]);

        [UsedImplicitly]
        public string Phone4Type => FormatContactPhoneType(_phoneRows[3]);

        [UsedImplicitly]
        public string Phone5Type => FormatContactPhoneType(_phoneRows[4]);

        [UsedImplicitly]
        public string Phone6Type => FormatContactPhoneType(_phoneRows[5]);

        [UsedImplicitly]
        public string Phone7Type => FormatContactPhoneType(_phoneRows[6]);

        [UsedImplicitly]
        public string Email1Type => FormatContactEmailType(_emailRows[0]);

        [UsedImplicitly]
        public string Email2Type => FormatContactEmailType(_emailRows[1]);

        [UsedImplicitly]
        public string Email3Type => FormatContactEmailType(_emailRows[2]);

        /// <summary>
        /// Only the first line of each address carries a type label.
        /// </summary>
        [UsedImplicitly]
        public string Address1Line1Type => FormatContactAddressType(_addressRows[0]);

        [UsedImplicitly]
        public string Address2Line1Type => FormatContactAddressType(_addressRows[1]);

        [UsedImplicitly]
        public string Address3Line1Type => FormatContactAddressType(_addressRows[2]);

        /// <summary>
        /// Name1 to Name4 read the file_as, name, title and company columns of the contact row on
        /// every get.
        /// </summary>
        [NotNull]
        [UsedImplicitly]
        public string Name1 => GetValue<string>(_contactRow, "file_as");

        [NotNull]
        [UsedImplicitly]
        public string Name2 => GetValue<string>(_contactRow, "name");

        [NotNull]
        [UsedImplicitly]
        public string Name3 => GetValue<string>(_contactRow, "title");

        [NotNull]
        [UsedImplicitly]
        public string Name4 => GetValue<string>(_contactRow, "company");

        /// <summary>
        /// Phone1 to Phone7 format slots 0 to 6 as number plus extension.
        /// </summary>
        [NotNull]
        [UsedImplicitly]
        public string Phone1 => FormatRow(_phoneRows[0], ContactPhoneEntity.Phone, ContactPhoneEntity.Extension);

        [NotNull]
        [UsedImplicitly]
        public string Phone2 => FormatRow(_phoneRows[1], ContactPhoneEntity.Phone, ContactPhoneEntity.Extension);

        [NotNull]
        [UsedImplicitly]
        public string Phone3 => FormatRow(_phoneRows[2], ContactPhoneEntity.Phone, ContactPhoneEntity.Extension);

        [NotNull]
        [UsedImplicitly]
        public string Phone4 => FormatRow(_phoneRows[3], ContactPhoneEntity.Phone, ContactPhoneEntity.Extension);

        [NotNull]
        [UsedImplicitly]
        public string Phone5 => FormatRow(_phoneRows[4], ContactPhoneEntity.Phone, ContactPhoneEntity.Extension);

        [NotNull]
        [UsedImplicitly]
        public string Phone6 => FormatRow(_phoneRows[5], ContactPhoneEntity.Phone, ContactPhoneEntity.Extension);

        [NotNull]
        [UsedImplicitly]
        public string Phone7 => FormatRow(_phoneRows[6], ContactPhoneEntity.Phone, ContactPhoneEntity.Extension);

        /// <summary>
        /// Evaluated lazily, so each enumeration rereads the slots. It yields e-mail text in slot
        /// order and skips empty slots and blank addresses.
        /// </summary>
        [NotNull]
        public IEnumerable<string> AllEmailAddresses =>
            _emailRows.Select(emailRow => new
            {
                emailRow, emailAddress = FormatRow(emailRow, ContactEmailEntity.Email)
            })
                .Where(a => string.IsNullOrEmpty(a.emailAddress) == false)
                .Select(a => a.emailAddress);

        /// <summary>
        /// FirstOrDefault gives null when no slot matches the primary e-mail type, and ?? turns
        /// that into an empty string.
        /// </summary>
        [NotNull]
        [UsedImplicitly]
        public string PrimaryEmailAddress =>
            _emailRows.Where(IsEmailPrimary).Select(emailRow => FormatRow(emailRow, ContactEmailEntity.Email)).FirstOrDefault() ?? string.Empty;

        [NotNull]
        [UsedImplicitly]
        public string Email1 => FormatRow(_emailRows[0], ContactEmailEntity.Email);

        [NotNull]
        [UsedImplicitly]
        public string Email2 => FormatRow(_emailRows[1], ContactEmailEntity.Email);

        [NotNull]
        [UsedImplicitly]
        public string Email3 => FormatRow(_emailRows[2], ContactEmailEntity.Email);

        /// <summary>
        /// Each address slot yields three lines: the Address1 column, the Address2 column, then the
        /// combined city, state and zip line.
        /// </summary>
        [NotNull]
        [UsedImplicitly]
        public string Address1Line1 => FormatRow(_addressRows[0], ContactAddressEntity.Address1);

        [NotNull]
        [UsedImplicitly]
        public string Address1Line2 => FormatRow(_addressRows[0], ContactAddressEntity.Address2);

        [NotNull]
        [UsedImplicitly]
        public string Address1Line3 => FormatAddressLine3(_addressRows[0]);

        [NotNull]
        [UsedImplicitly]
        public string Address2Line1 => FormatRow(_addressRows[1], ContactAddressEntity.Address1);

        [NotNull]
        [UsedImplicitly]
        public string Address2Line2 => FormatRow(_addressRows[1], ContactAddressEntity.Address2);

        [NotNull]
        [UsedImplicitly]
        public string Address2Line3 => FormatAddressLine3(_addressRows[1]);

        [NotNull]
        [UsedImplicitly]
        public string Address3Line1 => FormatRow(_addressRows[2], ContactAddressEntity.Address1);

        [NotNull]
        [UsedImplicitly]
        public string Address3Line2 => FormatRow(_addressRows[2], ContactAddressEntity.Address2);

        [NotNull]
        [UsedImplicitly]
        public string Address3Line3 => FormatAddressLine3(_addressRows[2]);

        /// <summary>
        /// Name1 shows when file_as has text, or as a fallback when no other name line would show,
        /// so at least one name line is always visible. In FileAsCard, Names 2 to 4 are hidden, so
        /// Name1 always shows there.
        /// </summary>
        [UsedImplicitly]
        public bool Name1Visible => string.IsNullOrEmpty(Name1) == false || (!Name2Visible && !Name3Visible && !Name4Visible);

        /// <summary>
        /// Names 2 to 4 are hidden in FileAsCard, including when ForceFileAsCard forces it.
        /// Otherwise they show when their column has text.
        /// </summary>
        [UsedImplicitly]
        public bool Name2Visible => ContactCardType != ContactCardType.FileAsCard && string.IsNullOrEmpty(Name2) == false;

        [UsedImplicitly]
        public bool Name4Visible => ContactCardType != ContactCardType.FileAsCard && string.IsNullOrEmpty(Name4) == false;

        [UsedImplicitly]
        public bool Name3Visible => ContactCardType != ContactCardType.FileAsCard && string.IsNullOrEmpty(Name3) == false;

        /// <summary>
        /// If slot 0's type equals the contact's primary phone type, Phone1 shows in PrimaryCard
        /// and BusinessCard as long as it has text. A non-primary slot shows only in BusinessCard.
        /// </summary>
        [UsedImplicitly]
        public bool Phone1Visible => DetermineVisible(string.IsNullOrEmpty(Phone1) == false, IsPhonePrimary(_phoneRows[0]));

        [UsedImplicitly]
        public bool Phone2Visible => DetermineVisible(string.IsNullOrEmpty(Phone2) == false, IsPhonePrimary(_phoneRows[1]));

        [UsedImplicitly]
        public bool Phone3Visible => DetermineVisible(string.IsNullOrEmpty(Phone3) == false, IsPhonePrimary(_phoneRows[2]));

        [UsedImplicitly]
        public bool Phone4Visible => DetermineVisible(string.IsNullOrEmpty(Phone4) == false, IsPhonePrimary(_phoneRows[3]));

        [UsedImplicitly]
        public bool Phone5Visible => DetermineVisible(string.IsNullOrEmpty(Phone5) == false, IsPhonePrimary(_phoneRows[4]));

        [UsedImplicitly]
        public bool Phone6Visible => DetermineVisible(string.IsNullOrEmpty(Phone6) == false, IsPhonePrimary(_phoneRows[5]));

        [UsedImplicitly]
        public bool Phone7Visible => DetermineVisible(string.IsNullOrEmpty(Phone7) == false, IsPhonePrimary(_phoneRows[6]));

        [UsedImplicitly]
        public bool Email1Visible => DetermineVisible(string.IsNullOrEmpty(Email1) == false, IsEmailPrimary(_emailRows[0]));

        [UsedImplicitly]
        public bool Email2Visible => DetermineVisible(string.IsNullOrEmpty(Email2) == false, IsEmailPrimary(_emailRows[1]));

        [UsedImplicitly]
        public bool Email3Visible => DetermineVisible(string.IsNullOrEmpty(Email3) == false, IsEmailPrimary(_emailRows[2]));

        /// <summary>
        /// Each address line is judged on its own text but shares its slot's primary flag, so a
        /// blank Address2 column hides only that middle line.
        /// </summary>
        [UsedImplicitly]
        public bool Address1Line1Visible => DetermineVisible(string.IsNullOrEmpty(Address1Line1) == false, IsAddressPrimary(_addressRows[0]));

        [UsedImplicitly]
        public bool Address1Line2Visible => DetermineVisible(string.IsNullOrEmpty(Address1Line2) == false, IsAddressPrimary(_addressRows[0]));

        [UsedImplicitly]
        public bool Address1Line3Visible => DetermineVisible(string.IsNullOrEmpty(Address1Line3) == false, IsAddressPrimary(_addressRows[0]));

        [UsedImplicitly]
        public bool Address2Line1Visible => DetermineVisible(string.IsNullOrEmpty(Address2Line1) == false, IsAddressPrimary(_addressRows[1]));

        [UsedImplicitly]
        public bool Address2Line2Visible => DetermineVisible(string.IsNullOrEmpty(Address2Line2) == false, IsAddressPrimary(_addressRows[1]));

        [UsedImplicitly]
        public bool Address2Line3Visible => DetermineVisible(string.IsNullOrEmpty(Address2Line3) == false, IsAddressPrimary(_addressRows[1]));

        [UsedImplicitly]
        public bool Address3Line1Visible => DetermineVisible(string.IsNullOrEmpty(Address3Line1) == false, IsAddressPrimary(_addressRows[2]));

        [UsedImplicitly]
        public bool Address3Line2Visible => DetermineVisible(string.IsNullOrEmpty(Address3Line2) == false, IsAddressPrimary(_addressRows[2]));

        [UsedImplicitly]
        public bool Address3Line3Visible => DetermineVisible(string.IsNullOrEmpty(Address3Line3) == false, IsAddressPrimary(_addressRows[2]));

        /// <summary>
        /// Name1 is bold whenever it shows. Name3 and Name4 are never bold.
        /// </summary>
        [UsedImplicitly]
        public bool Name1Bold => true;

        /// <summary>
        /// Name2 takes the bold when Name1 is hidden. By Name1Visible, that happens only when
        /// file_as is empty and some other name line shows.
        /// </summary>
        [UsedImplicitly]
        public bool Name2Bold => !Name1Visible;

        [UsedImplicitly]
        public bool Name3Bold => false;

        [UsedImplicitly]
        public bool Name4Bold => false;

        /// <summary>
        /// Through DetermineBold, only the primary phone slot is bold, and only in BusinessCard.
        /// </summary>
        [UsedImplicitly]
        public bool Phone1Bold => DetermineBold(IsPhonePrimary(_phoneRows[0]));

        [UsedImplicitly]
        public bool Phone2Bold => DetermineBold(IsPhonePrimary(_phoneRows[1]));

        [UsedImplicitly]
        public bool Phone3Bold => DetermineBold(IsPhonePrimary(_phoneRows[2]));

        [UsedImplicitly]
        public bool Phone4Bold => DetermineBold(IsPhonePrimary(_phoneRows[3]));

        [UsedImplicitly]
        public bool Phone5Bold => DetermineBold(IsPhonePrimary(_phoneRows[4]));

        [UsedImplicitly]
        public bool Phone6Bold => DetermineBold(IsPhonePrimary(_phoneRows[5]));

        [UsedImplicitly]
        public bool Phone7Bold => DetermineBold(IsPhonePrimary(_phoneRows[6]));

        [UsedImplicitly]
        public bool Email1Bold => DetermineBold(IsEmailPrimary(_emailRows[0]));

        [UsedImplicitly]
        public bool Email2Bold => DetermineBold(IsEmailPrimary(_emailRows[1]));

        [UsedImplicitly]
        public bool Email3Bold => DetermineBold(IsEmailPrimary(_emailRows[2]));

        /// <summary>
        /// There is one bold flag per address slot, shared by all three of its lines.
        /// </summary>
        [UsedImplicitly]
        public bool Address1Bold => DetermineBold(IsAddressPrimary(_addressRows[0]));

        [UsedImplicitly]
        public bool Address2Bold => DetermineBold(IsAddressPrimary(_addressRows[1]));

        [UsedImplicitly]
        public bool Address3Bold => DetermineBold(IsAddressPrimary(_addressRows[2]));

        /// <summary>
        /// Call this after child rows are added, removed or retyped to refill the slots. It raises
        /// no property-change notification itself, so bound views refresh only if the caller raises
        /// one.
        /// </summary>
        public void InitializeChildRows()
        {
            SetPhoneRows(_contactRow);
            SetEmailRows(_contactRow);
            SetAddressRows(_contactRow);
        }

        /// <summary>
        /// False when the contact row or any filled slot row is Deleted or Detached. For example, a
        /// phone row deleted after the last InitializeChildRows call still sits in its slot and
        /// fails the check. Empty slots are ignored, so a contact with no child rows passes if its
        /// own row is live.
        /// </summary>
        public bool ValidateRows() =>
            _contactRow.RowState != DataRowState.Deleted && _contactRow.RowState != DataRowState.Detached &&
            _addressRows.Concat(_emailRows).Concat(_phoneRows)
                .Where(row => row != null)
                .All(row => row.RowState != DataRowState.Deleted && row.RowState != DataRowState.Detached);
    }
}
