/*
 * Builds and carries one contact's pending synchronization between the practice and Outlook: what
 * kind of change it is, who the contact is on each side, and a per-field list of old and new
 * values. The field lists are built by reflecting over the public properties of IContact and
 * skipping LastModificationTime. Each calculator decides which side of an entry gets the contact's
 * value. The public constructor takes a ready-made list, while the two factories compute one from
 * an Outlook contact through the private constructor. Setting ChangeType also refreshes
 * DisplayName, and generated client IDs come from one shared Random guarded by a lock.
 */
namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Reflection;

    using TelveTro.Common;
    using TelveTro.Common.Glossary;
    using TelveTro.PracticeSchema.Enumerations;

    using JetBrains.Annotations;

    /// <summary>
    /// Represents a change in a single contact that needs to be synchronized.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{ChangeType}")]
    public class ContactSynchronizationChange
    {
        /// <summary>
        /// Backing store for ChangeType; it is written only in that property's setter, so
        /// DisplayName always matches the current kind.
        /// </summary>
        private ContactSynchronizationChangeType _changeType;

        private static readonly Random ClientIdRandom = new Random();

        /// <summary>
        /// System.Random is not thread-safe, so GenerateClientID holds this lock around every draw
        /// from the shared instance.
        /// </summary>
        private static readonly object ClientIdRandomLock = new object();

        /// <summary>
        /// Both constructors overwrite this default; the private one copies the Outlook contact's
        /// FileAs into it.
        /// </summary>
        private string _practiceContactFileAs = string.Empty;

        /// <summary>
        /// The private constructor never assigns this, so factory-built changes keep the empty
        /// string unless PracticeCompany is set later.
        /// </summary>
        private string _practiceCompany = string.Empty;

        /// <summary>
        /// Each constructor replaces this initial list. In every entry the second argument holds
        /// the practice-side value and the fourth holds the Outlook-side value, following the order
        /// CalculateFieldChanges uses.
        /// </summary>
        private readonly IList<ContactSynchronizationFieldChange> _fieldChanges = new List<ContactSynchronizationFieldChange>();

        public ContactSynchronizationChange(
            ContactSynchronizationChangeType type,
            OutlookContactReference outlookContact,
            int contactKey,
            DateTime practiceLastModifiedDate,
            ContactType contactType,
            string practiceContactFileAs,
            string practiceCompany,
            IList<ContactSynchronizationFieldChange> fieldChanges)
        {
            // This goes through the property rather than the field, so DisplayName is filled in as
            // well.
            this.ChangeType = type;
            this.OutlookContact = outlookContact;
            this.PracticeContactKey = contactKey;
            this.PracticeLastModifiedDate = practiceLastModifiedDate;
            this.PracticeContactType = contactType;
            this._practiceContactFileAs = practiceContactFileAs;
            this._practiceCompany = practiceCompany;
            // The caller's list is stored by reference, so later edits to it show through
            // FieldChanges.
            this._fieldChanges = fieldChanges;
        }

        public static ContactSynchronizationChange CreatePracticeAddChange([NotNull] OutlookContact outlookContact, ContactType importAsContactType)
        {
            // PracticeContactType is set in the initializer after the private constructor has run.
            // PracticeContactKey stays 0 and PracticeLastModifiedDate stays default(DateTime).
            return new ContactSynchronizationChange(ContactSynchronizationChangeType.AddToPractice, outlookContact, CalculateFieldChangesForNewPracticeContact(outlookContact, importAsContactType))
            {
                PracticeContactType = importAsContactType
            };
        }

        [NotNull]
        public static ContactSynchronizationChange CreateOutlookDeleteChange([NotNull] OutlookContact outlookContact)
        {
            // The field list records each non-empty Outlook value as being removed.
            return new ContactSynchronizationChange(ContactSynchronizationChangeType.DeleteFromOutlook, outlookContact, CalculateFieldChangesForOutlookContactDelete(outlookContact));
        }

        private ContactSynchronizationChange(
            ContactSynchronizationChangeType type,
            [NotNull] OutlookContact outlookContact,
            [NotNull] IList<ContactSynchronizationFieldChange> fieldChanges)
        {
            ChangeType = type;
            // Only the contact's Item is kept, wrapped in a new OutlookContactReference, and the
            // Outlook FileAs is used as the file-as label.
            OutlookContact = new OutlookContactReference(outlookContact.Item);
            this._practiceContactFileAs = outlookContact.FileAs;
            this._fieldChanges = fieldChanges;
        }

        [NotNull]
        public static IList<ContactSynchronizationFieldChange> CalculateFieldChangesForNewOutlookContact([NotNull] IContact practiceContact)
        {
            IList<ContactSynchronizationFieldChange> fieldChanges = new List<ContactSynchronizationFieldChange>();
            // GetProperties does not guarantee any order, so the order of entries may vary between
            // runs.
            PropertyInfo[] properties = typeof(IContact).GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (property.Name != "LastModificationTime")
                {
                    // The `as string` cast turns values of non-string properties into null, so
                    // only non-empty string properties produce entries. For example, a practice
                    // value "a@b" gives an entry with practice side "a@b" and an empty Outlook
                    // side.
                    string newValue = property.GetValue(practiceContact, null) as string;
                    if (string.IsNullOrEmpty(newValue) == false)
                    {
                        fieldChanges.Add(new ContactSynchronizationFieldChange(property.Name, newValue, property.Name, string.Empty, property.Name));
                    }
                }
            }

            return fieldChanges;
        }

        [NotNull]
        private static IList<ContactSynchronizationFieldChange> CalculateFieldChangesForOutlookContactDelete([NotNull] IContact outlookContact)
        {
            IList<ContactSynchronizationFieldChange> fieldChanges = new List<ContactSynchronizationFieldChange>();
            PropertyInfo[] properties = typeof(IContact).GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (property.Name != "LastModificationTime")
                {
                    // This mirrors the new-Outlook case: the Outlook value goes in the fourth slot
                    // and the practice side is empty.
                    string newValue = property.GetValue(outlookContact, null) as string;
                    if (string.IsNullOrEmpty(newValue) == false)
                    {
                        fieldChanges.Add(new ContactSynchronizationFieldChange(property.Name, string.Empty, property.Name, newValue, property.Name));
                    }
                }
            }

            return fieldChanges;
        }

        private static IList<ContactSynchronizationFieldChange> CalculateFieldChangesForNewPracticeContact([NotNull] IContact outlookContact, ContactType importAsContactType)
        {
            IList<ContactSynchronizationFieldChange> fieldChanges = new List<ContactSynchronizationFieldChange>();
            PropertyInfo[] properties = typeof(IContact).GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (property.Name != "LastModificationTime")
                {
                    // UniqueIdentifier is checked before the null test, so it always gets an
                    // entry, even when the Outlook contact has none.
                    if (property.Name == "UniqueIdentifier")
                    {
                        // An empty identifier is replaced by a fresh GUID in "D" format, which is
                        // 32 hex digits in hyphen-separated groups.
                        string uniqueIdentifier = string.IsNullOrEmpty(outlookContact.UniqueIdentifier)
                            ? Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture)
                            : outlookContact.UniqueIdentifier;

                        // The same identifier is placed on both sides so that both records end up
                        // holding it.
                        fieldChanges.Add(new ContactSynchronizationFieldChange(property.Name, uniqueIdentifier, property.Name, uniqueIdentifier, property.Name));
                    }
                    else
                    {
                        string newValue = property.GetValue(outlookContact, null) as string;
                        // When importing as Client, ClientID always gets an entry with the same
                        // value on both sides, either the existing one or a generated "OL…" ID.
                        // For other contact types, ClientID is handled like any other string
                        // field.
                        if (importAsContactType == ContactType.Client && property.Name == "ClientID")
                        {
                            string clientId = string.IsNullOrEmpty(outlookContact.ClientID) ? GenerateClientID() : outlookContact.ClientID;
                            fieldChanges.Add(new ContactSynchronizationFieldChange(property.Name, clientId, property.Name, clientId, property.Name));
                        }
                        else if (string.IsNullOrEmpty(newValue) == false)
                        {
                            fieldChanges.Add(new ContactSynchronizationFieldChange(property.Name, string.Empty, property.Name, newValue, property.Name));
                        }
                    }
                }
            }

            return fieldChanges;
        }

        /// <summary>
        /// Produces "OL" followed by a random number from 0 to 999,999,998, formatted with the
        /// current culture, e.g. "OL" plus 123456789 as the culture formats it. Uniqueness against
        /// existing client IDs is not checked here; a single shared Random supplies the numbers.
        /// </summary>
        public static string GenerateClientID()
        {
            int number;
            // Only the draw is locked; formatting happens outside the lock.
            lock (ClientIdRandomLock)
            {
                number = ClientIdRandom.Next(999999999);
            }

            // The number is formatted with the current culture and then prefixed with "OL".
            return StringFormatter.Format(
                "OL{0}",
                TelveTro.Common.Formatter.FormatInteger(number, TelveTro.Common.Formatter.CurrentCulture));
        }

        [NotNull]
        public static IList<ContactSynchronizationFieldChange> CalculateFieldChanges([NotNull] IContact practiceContact, [NotNull] IContact outlookContact)
        {
            IList<ContactSynchronizationFieldChange> fieldChanges = new List<ContactSynchronizationFieldChange>();
            PropertyInfo[] properties = typeof(IContact).GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (property.Name != "LastModificationTime")
                {
                    // Convert.ToString returns an empty string for null, so a null on both sides
                    // counts as equal. Non-string properties are compared through their
                    // current-culture text.
                    string oldValue = Convert.ToString(property.GetValue(practiceContact, null), TelveTro.Common.Formatter.CurrentCulture);
                    string newValue = Convert.ToString(property.GetValue(outlookContact, null), TelveTro.Common.Formatter.CurrentCulture);

                    // String.Equals compares ordinally, so a change in case alone still produces
                    // an entry.
                    if (oldValue.Equals(newValue) == false)
                    {
                        fieldChanges.Add(new ContactSynchronizationFieldChange(property.Name, oldValue, property.Name, newValue, property.Name));
                    }
                }
            }

            return fieldChanges;
        }

        public static IList<ContactSynchronizationFieldChange> CalculateFieldChangesForModifyInPractice([NotNull] IContact practiceContact, [NotNull] OutlookContact outlookContact)
        {
            IList<ContactSynchronizationFieldChange> fieldChanges = new List<ContactSynchronizationFieldChange>();
            PropertyInfo[] properties = typeof(IContact).GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (property.Name.Equals("LastModificationTime", StringComparison.Ordinal))
                {
                    continue;
                }

                // Addresses whose type is "EX" are left out of the comparison. The matching type
                // string is read only when the property being examined is that address.
                if (property.Name.Equals("EmailAddress", StringComparison.Ordinal) && outlookContact.EmailAddressType.Equals("EX", StringComparison.Ordinal))
                {
                    continue;
                }

                if (property.Name.Equals("Email2Address", StringComparison.Ordinal) && outlookContact.Email2AddressType.Equals("EX", StringComparison.Ordinal))
                {
                    continue;
                }

                if (property.Name.Equals("Email3Address", StringComparison.Ordinal) && outlookContact.Email3AddressType.Equals("EX", StringComparison.Ordinal))
                {
                    continue;
                }

                // ClientID is never compared here, so a modify-in-practice change never carries a
                // client ID entry.
                if (property.Name.Equals("ClientID", StringComparison.Ordinal))
                {
                    continue;
                }

                // Values are converted to text with the invariant culture, but the comparison
                // below uses the current culture's CompareInfo with default options. That
                // comparison is case-sensitive, yet strings the culture ranks as equal, though
                // their code points differ, produce no entry.
                string oldValue = Convert.ToString(property.GetValue(practiceContact, null), CultureInfo.InvariantCulture);
                string newValue = Convert.ToString(property.GetValue(outlookContact, null), CultureInfo.InvariantCulture);

                if (Formatter.CurrentCulture.CompareInfo.Compare(oldValue, newValue) != 0)
                {
                    fieldChanges.Add(new ContactSynchronizationFieldChange(property.Name, oldValue, property.Name, newValue, property.Name));
                }
            }

            return fieldChanges;
        }

        public ContactSynchronizationChangeType ChangeType
        {
            get
            {
                return this._changeType;
            }

            set
            {
                this._changeType = value;
                // Any other enum value leaves DisplayName as it was, which is null on a new
                // object.
                switch (this._changeType)
                {
                    case ContactSynchronizationChangeType.AddToOutlook:
                        DisplayName = SetupStrings.ContactSynchronizationChange_AddToOutlook;
                        break;
                    case ContactSynchronizationChangeType.DeleteFromOutlook:
                        DisplayName = SetupStrings.ContactSynchronizationChange_DeleteFromOutlook;
                        break;
                    case ContactSynchronizationChangeType.ModifyInOutlook:
                        DisplayName = SetupStrings.ContactSync_ContactSynchronizationChange_ChangeOutlook;
                        break;
                    case ContactSynchronizationChangeType.AddToPractice:
                        // The product name for the current UI culture is inserted into the
                        // resource template.
                        DisplayName = StringFormatter.Format(SetupStrings.ContactSync_ContactSynchronizationChange_AddToPractice, BrandManager.GetProductName(Common.Formatter.CurrentUICulture));
                        break;
                    case ContactSynchronizationChangeType.ModifyInPractice:
                        DisplayName = StringFormatter.Format(SetupStrings.ContactSync_ContactSynchronizationChange_ModifyInPractice, BrandManager.GetProductName(Common.Formatter.CurrentUICulture));
                        break;
                }
            }
        }

        /// <summary>
        /// Only the ChangeType setter assigns this.
        /// </summary>
        public string DisplayName { get; private set; }

        /// <summary>
        /// Factory-built changes leave this at 0.
        /// </summary>
        public int PracticeContactKey { get; set; }

        public OutlookContactReference OutlookContact { get; set; }

        public DateTime PracticeLastModifiedDate { get; set; }

        public ContactType PracticeContactType { get; set; }

        public string PracticeContactTypeDisplayName
        {
            get
            {
                // Client, RolodexContact and Staff use singular glossary terms, Standalone uses a
                // resource string, and any other value falls back to the enum name.
                switch (PracticeContactType)
                {
                    case ContactType.Client:
                        return GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
                    case ContactType.RolodexContact:
                        return GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular;
                    case ContactType.Staff:
                        return GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Employee).Singular;
                    case ContactType.Standalone:
                        return SetupStrings.ContactSync_ContactSynchronizationChange_Standalone;
                    default:
                        return PracticeContactType.ToString();
                }
            }
        }

        public string PracticeContactFileAs
        {
            get
            {
                return this._practiceContactFileAs;
            }

            set
            {
                this._practiceContactFileAs = value;
            }
        }

        public string PracticeCompany
        {
            get
            {
                return this._practiceCompany;
            }

            set
            {
                this._practiceCompany = value;
            }
        }

        /// <summary>
        /// There is no setter, and the getter returns the stored list itself, so callers add or
        /// remove entries in place.
        /// </summary>
        public IList<ContactSynchronizationFieldChange> FieldChanges
        {
            get
            {
                return this._fieldChanges;
            }
        }
    }
}
