using System;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    /// <summary>
    /// Represents a Practice contact in Outlook.
    /// </summary>
    public sealed class OutlookContact : IContact, IDisposable
    {
        /// <summary>
        /// Recognized when checking if the Outlook contact was created by Practice, or for syncing.
        /// </summary>
        public const string PracticeCsTagName = "PracticeCsContactKey";

        public const string PracticeCsLastSyncDate = "PracticeCsLastSyncDate";

        /// <summary>
        /// Used to find the correct Outlook contact by comparing the user property.
        /// </summary>
        public const string PracticeCsTagQuery = "[PracticeCsContactKey] = '{0}'";

        /// <summary>
        /// The underlying wrapped contact item.
        /// </summary>
        private readonly ContactItem _item;

        /// <summary>
        /// The underlying safe contact item to force a refresh after changing email info and saving.
        /// </summary>
        private readonly SafeContactItem _safeItem;

        private bool _disposed;

        /// <summary>
        /// Factory method that attempts to create an instance of a <see cref="OutlookContact"/> from an existing <see cref="ContactItem"/>.
        /// </summary>
        [CanBeNull]
        internal static OutlookContact CreateFromExistingContact(
            [NotNull] OutlookFolderReference parentFolder, Guid contactGuid)
        {
            // The folder reference may give no folder. In that case, and whenever no single usable
            // match is found, the method returns null rather than throwing.
            using (MAPIFolder mapiFolder = parentFolder.MapiFolder)
                if (mapiFolder != null)
                    using (var contacts = mapiFolder.Items)
                        try
                        {
                            // This filters the folder's items on the hidden key property.
                            // Guid.ToString() gives the hyphenated form, so the filter reads
                            // [PracticeCsContactKey] = 'aaaaaaaa-bbbb-cccc-dddd-eeeeeeeeeeee'. The
                            // key must be written in that same form for a match to occur.
                            using (var matchingContacts =
                                contacts.Restrict(StringFormatter.Format(PracticeCsTagQuery, contactGuid.ToString())))
                            {
                                if (matchingContacts == null || matchingContacts.Count == 0)
                                {
                                    return null;
                                }
                                // Outlook item collections are 1-based, so index 1 is the first
                                // match. If several items carry the same key, only the first is
                                // used.
                                var item = matchingContacts[1] as ContactItem;
                                // A matching item that is not a contact, such as a distribution
                                // list, is treated as not found.
                                if (item == null)
                                {
                                    return null;
                                }
                                return new OutlookContact(item);
                            }
                        }
                        catch (OutlookComWrapperException ex)
                        {
                            // Wrapper failures during the lookup are logged and reported as "not
                            // found" rather than passed to the caller.
                            Logger.Warning(ex);
                            return null;
                        }
            return null;
        }

        internal OutlookContact([NotNull] ContactItem item)
        {
            if (item == null)
                throw new ArgumentNullException("item");
            _item = item;
            // The safe item wraps the same contact. All e-mail reads and writes go through it,
            // while every other field goes through _item.
            _safeItem = OutlookManager.Instance.CreateManagedType<SafeContactItem>();
            _safeItem.Item = Item;
        }

        /// <summary>
        /// Changes to the Outlook contact are committed to disc. Must be called after all changes are applied.
        /// </summary>
        public ContactSynchronizationApplyChangeError Commit()
        {
            try
            {
                // The three e-mail display names are read before the first save. After that save
                // they are written back and the item is saved a second time, so whatever the first
                // save did to them is overwritten. If the reads are moved after the first save, or
                // the second save is dropped, that restore is lost.
                string email1DisplayName = _item.Email1DisplayName;
                string email2DisplayName = _item.Email2DisplayName;
                string email3DisplayName = _item.Email3DisplayName;
                _item.Save();
                _item.Email1DisplayName = email1DisplayName;
                _item.Email2DisplayName = email2DisplayName;
                _item.Email3DisplayName = email3DisplayName;
                _item.Save();
            }
            catch (OutlookComWrapperException e)
            {
                Logger.Warning(e);
                // A failed save is reported as an error value instead of an exception. A null
                // return means both saves succeeded.
                return new ContactSynchronizationApplyChangeError(null, ApplyChangeErrorType.CouldNotCommitChangeToOutlookContact, e);
            }
            return null;
        }

        /// <summary>
        /// Specifies whether or not Practice created this Outlook contact or not.
        /// </summary>
        public bool CreatedByPractice
        {
            get
            {
                // This checks only that the tag property exists, not that it holds a valid GUID. A
                // contact whose key was cleared or is malformed still counts as created by
                // Practice.
                using (UserProperties properties = _item.UserProperties)
                using (UserProperty userProperty = properties.Find(PracticeCsTagName))
                    return userProperty != null;
            }
        }

        public string ClientID
        {
            // The client ID is kept in the contact's User1 field, not in a named user property.
            get { return _item.User1; }
            set { _item.User1 = value; }
        }

        /// <summary>
        /// This returns null both when the property is missing and when its value is null.
        /// </summary>
        private object GetUserProperty(string propertyName)
        {
            using (UserProperties properties = _item.UserProperties)
            using (UserProperty userProperty = properties.Find(propertyName))
                if (userProperty != null && userProperty.Value != null)
                    return userProperty.Value;
                else
                    return null;
        }

        private void SetUserProperty(string propertyName, object value, OlUserPropertyType valueType)
        {
            using (UserProperties properties = _item.UserProperties)
            using (UserProperty userProperty = properties.Find(propertyName))
                if (userProperty == null)
                {
                    // The property is created on first use with the given type. Later calls only
                    // replace its value, so the type passed on those calls has no effect.
                    using (var newUserProperty = properties.Add(propertyName, valueType, true,
                        OlFolderDisplayMode.olFolderDisplayFolderOnly))
                    {
                        newUserProperty.Value = value;
                    }
                }
                else
                    userProperty.Value = value;
        }


        public string UniqueIdentifier
        {
            get
            {
                // Anything other than a string stored under the key is treated as absent.
                var result = GetUserProperty(PracticeCsTagName) as string;
                if (result != null)
                {
                    try
                    {
                        // The parse is only a check. A value that is not a GUID is reported as an
                        // empty identifier, so the contact reads as untagged.
                        var guid = new Guid(result);
                    }
                    catch (FormatException)
                    {
                        result = string.Empty;
                    }
                    catch (OverflowException)
                    {
                        result = string.Empty;
                    }
                }
                else
                {
                    result = string.Empty;
                }
                return result;
            }
            set
            {
                // Null and empty both clear the key to an empty string. The property is still
                // written, so CreatedByPractice stays true after clearing.
                if (string.IsNullOrEmpty(value))
                {
                    value = string.Empty;
                }
                else
                {
                    // A value that is not a GUID makes the constructor throw here, before anything
                    // is written, so a bad key is never stored.
                    var guid = new Guid(value);
                }
                SetUserProperty(PracticeCsTagName, value, OlUserPropertyType.olText);
            }
        }

        public ContactItem Item
        {
            get { return _item; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.FullName"/>.
        /// </summary>
        public string Name
        {
            get { return _item.FullName; }
            set { _item.FullName = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.WebPage"/>.
        /// </summary>
        public string WebPage
        {
            get { return _item.WebPage; }
            set { _item.WebPage = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.JobTitle"/>.
        /// </summary>
        public string Title
        {
            get { return _item.JobTitle; }
            set { _item.JobTitle = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.Title"/>.
        /// </summary>
        public string Salutation
        {
            get { return _item.Title; }
            set { _item.Title = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.CompanyName"/>.
        /// </summary>
        public string Company
        {
            get { return _item.CompanyName; }
            set { _item.CompanyName = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.FileAs"/>.
        /// </summary>
        public string FileAs
        {
            get { return _item.FileAs; }
            set { _item.FileAs = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.BusinessAddressStreet"/>.
        /// </summary>
        public string BusinessAddressLine1
        {
            get { return _item.BusinessAddressStreet; }
            set { _item.BusinessAddressStreet = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.BusinessAddressCity"/>.
        /// </summary>
        public string BusinessCity
        {
            get { return _item.BusinessAddressCity; }
            set { _item.BusinessAddressCity = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.BusinessAddressState"/>.
        /// </summary>
        public string BusinessState
        {
            get { return _item.BusinessAddressState; }
            set { _item.BusinessAddressState = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.BusinessAddressPostalCode"/>.
        /// </summary>
        public string BusinessPostalCode
        {
            get { return _item.BusinessAddressPostalCode; }
            set { _item.BusinessAddressPostalCode = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.BusinessAddressCountry"/>.
        /// </summary>
        public string BusinessCountry
        {
            get { return _item.BusinessAddressCountry; }
            set { _item.BusinessAddressCountry = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.HomeAddressStreet"/>.
        /// </summary>
        public string HomeAddressLine1
        {
            get { return _item.HomeAddressStreet; }
            set { _item.HomeAddressStreet = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.HomeAddressCity"/>.
        /// </summary>
        public string HomeCity
        {
            get { return _item.HomeAddressCity; }
            set { _item.HomeAddressCity = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.HomeAddressState"/>.
        /// </summary>
        public string HomeState
        {
            get { return _item.HomeAddressState; }
            set { _item.HomeAddressState = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.HomeAddressPostalCode"/>.
        /// </summary>
        public string HomePostalCode
        {
            get { return _item.HomeAddressPostalCode; }
            set { _item.HomeAddressPostalCode = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.HomeAddressCountry"/>.
        /// </summary>
        public string HomeCountry
        {
            get { return _item.HomeAddressCountry; }
            set { _item.HomeAddressCountry = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.OtherAddressStreet"/>.
        /// </summary>
        public string OtherAddressLine1
        {
            get { return _item.OtherAddressStreet; }
            set { _item.OtherAddressStreet = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.OtherAddressCity"/>.
        /// </summary>
        public string OtherCity
        {
            get { return _item.OtherAddressCity; }
            set { _item.OtherAddressCity = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.OtherAddressState"/>.
        /// </summary>
        public string OtherState
        {
            get { return _item.OtherAddressState; }
            set { _item.OtherAddressState = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.OtherAddressPostalCode"/>.
        /// </summary>
        public string OtherPostalCode
        {
            get { return _item.OtherAddressPostalCode; }
            set { _item.OtherAddressPostalCode = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.OtherAddressCountry"/>.
        /// </summary>
        public string OtherCountry
        {
            get { return _item.OtherAddressCountry; }
            set { _item.OtherAddressCountry = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.BusinessTelephoneNumber"/>.
        /// </summary>
        public string BusinessTelephoneNumber
        {
            get { return _item.BusinessTelephoneNumber; }
            set { _item.BusinessTelephoneNumber = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.BusinessFaxNumber"/>.
        /// </summary>
        public string FaxNumber
        {
            get { return _item.BusinessFaxNumber; }
            set { _item.BusinessFaxNumber = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.CarTelephoneNumber"/>.
        /// </summary>
        public string CarTelephoneNumber
        {
            get { return _item.CarTelephoneNumber; }
            set { _item.CarTelephoneNumber = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.HomeTelephoneNumber"/>.
        /// </summary>
        public string HomeTelephoneNumber
        {
            get { return _item.HomeTelephoneNumber; }
            set { _item.HomeTelephoneNumber = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.MobileTelephoneNumber"/>.
        /// </summary>
        public string MobileTelephoneNumber
        {
            get { return _item.MobileTelephoneNumber; }
            set { _item.MobileTelephoneNumber = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.PagerNumber"/>.
        /// </summary>
        public string PagerNumber
        {
            get { return _item.PagerNumber; }
            set { _item.PagerNumber = value; }
        }

        /// <summary>
        /// Maps to <see cref="_item"/>.<seealso cref="ContactItem.OtherTelephoneNumber"/>.
        /// </summary>
        public string OtherTelephoneNumber
        {
            get { return _item.OtherTelephoneNumber; }
            set { _item.OtherTelephoneNumber = value; }
        }

        private static string GetEmailAddress(string emailAddress, string emailAddressType)
        {
           // An address is hidden when it or its type is empty, or when the type is "EX", compared
           // case-insensitively. For example, an Exchange entry with type "ex" reads as an empty
           // string.
           if (string.IsNullOrEmpty(emailAddress) ||
            string.IsNullOrEmpty(emailAddressType) ||
            emailAddressType.Equals("EX", StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }

            return emailAddress;
        }

        /// <summary>
        /// Returns the value for EmailAddress of this email after validating whether or not the
        /// contact has an email address. If EmailAddressType has a value of "EX" that means the
        /// email address is invalid. An invalid email should produce a blank email address on a form.
        /// </summary>
        public string EmailAddress
        {
            get { return GetEmailAddress(_safeItem.Email1Address, _safeItem.Email1AddressType); }
            // The setter writes the raw value. Reading it back may still give empty if the stored
            // type is empty or "EX".
            set { _safeItem.Email1Address = value; }
        }

        private static string GetEmailAddressType(string emailAddressType)
        {
            // This turns a null type into an empty string so callers never get null.
            if (string.IsNullOrEmpty(emailAddressType))
            {
                return string.Empty;
            }

            return emailAddressType;
        }

        /// <summary>
        /// Gets the Email 1 Address Type
        /// </summary>
        public string EmailAddressType
        {
            get { return GetEmailAddressType(_safeItem.Email1AddressType); }
        }

        public string Email2AddressType
        {
            get { return GetEmailAddressType(_safeItem.Email2AddressType); }
        }

        public string Email3AddressType
        {
            get { return GetEmailAddressType(_safeItem.Email3AddressType); }
        }

        public string Email2Address
        {
            get { return GetEmailAddress(_safeItem.Email2Address, _safeItem.Email2AddressType); }
            set { _safeItem.Email2Address = value; }
        }

        public string Email3Address
        {
            get { return GetEmailAddress(_safeItem.Email3Address, _safeItem.Email3AddressType); }
            set { _safeItem.Email3Address = value; }
        }

        /// <summary>
        /// Gets or sets the Email 1 Display Name. This is only used internally and not reflected on the Practice contact form.
        /// The only caveat is that a valid email address is required to call this.
        /// </summary>
        public string Email1DisplayName
        {
            get
            {
                // This uses the filtered EmailAddress, so a hidden Exchange address also hides its
                // display name.
                if (string.IsNullOrEmpty(EmailAddress))
                {
                    return string.Empty;
                }
                return (_safeItem.Email1DisplayName ?? string.Empty);
            }
            set
            { _safeItem.Email1DisplayName = value;
            }
        }

        /// <summary>
        /// Gets or sets the Email 2Display Name only if an email address exists
        /// </summary>
        public string Email2DisplayName
        {

            get
            {
                // The display name is only reported when the filtered second address is non-empty.
                if (string.IsNullOrEmpty(Email2Address))
                { 
                    return string.Empty;
                } 
                return (_safeItem.Email2DisplayName ?? string.Empty);
            }
            set
            {
                _safeItem.Email2DisplayName = value;
            }
        }

        /// <summary>
        /// Gets or sets the Email 3 Display Name only if an email address exists
        /// </summary>
        public string Email3DisplayName
        {
            get
            {
                // The display name is only reported when the filtered third address is non-empty.
                if (string.IsNullOrEmpty(Email3Address))
                {
                    return string.Empty;
                }

                return (_safeItem.Email3DisplayName ?? string.Empty);
            }
            set
            {
                _safeItem.Email3DisplayName = value;
            }
        }

        ~OutlookContact()
        {
            Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
        }
        /// <summary>
        /// The _disposed flag makes repeated Dispose calls do nothing. The COM wrappers are
        /// released only on the explicit Dispose path. A finalizer run skips them, because other
        /// managed objects may already be gone.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_item != null)
                        _item.Dispose();
                    if (_safeItem != null)
                        _safeItem.Dispose();
                }
                // This runs on both paths, so after the first Dispose the finalizer will not run
                // again.
                GC.SuppressFinalize(this);
                _disposed = true;
            }
        }

        public DateTime LastModificationTime
        {
            get { return _item.LastModificationTime; }
        }

        public string FirstName
        {
            get { return _item.FirstName; }
            set { _item.FirstName = value; }
        }

        public string MiddleName
        {
            get { return _item.MiddleName; }
            set { _item.MiddleName = value; }
        }

        public string LastName
        {
            get { return _item.LastName; }
            set { _item.LastName = value; }
        }

        public string Suffix
        {
            get { return _item.Suffix; }
            set { _item.Suffix = value; }
        }

        [NotNull]
        public static string PropertyNameToDisplayName([NotNull] string propertyName)
        {
            // Names are matched case-insensitively. Any name not listed here is returned unchanged
            // as its own display text.
            if ("Title".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
            {
                return SetupStrings.ContactSync_JobTitle;
            }

            if ("Salutation".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
            {
                return SetupStrings.ContactSync_Salutation;
            }

            if ("HomeAddressLine1".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
            {
                return SetupStrings.ContactSync_HomeAddress;
            }

            if ("HomeCity".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
            {
                return SetupStrings.ContactSync_HomeCity;
            }

            if ("HomeState".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
            {
                // The state label is filled with the branded word for "State", so the text can
                // differ between brands.
                return StringFormatter.Format(SetupStrings.ContactSync_HomeState, BrandManager.GetString("State"));
            }

            if ("HomePostalCode".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
            {
                // The postal-code label is filled with the branded word for "Zip_Code".
                return StringFormatter.Format(SetupStrings.ContactSync_HomePostalCode, BrandManager.GetString("Zip_Code"));
            }

            if ("HomeCountry".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
            {
                return SetupStrings.ContactSync_HomeCountry;
            }

            if ("OtherAddressLine1".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
            {
                return SetupStrings.ContactSync_OtherAddress;
            }

            if ("OtherCity".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
            {
                return SetupStrings.ContactSync_OtherCity;
            }

            if ("OtherState".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
            {
                return StringFormatter.Format(SetupStrings.ContactSync_OtherState, BrandManager.GetString("State"));
            }

            if ("OtherPostalCode".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
            {
                return StringFormatter.Format(SetupStrings.ContactSync_OtherPostalCode, BrandManager.GetString("Zip_Code"));
            }

            if ("OtherCountry".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
            {
                return SetupStrings.ContactSync_OtherCountry;
            }

            if ("BusinessTelephoneNumber".Equals(propertyName, StringComparison.OrdinalIgnoreCase))
            {
                return SetupStrings.ContactSync_BusinessTelephoneNumber;
            }

            return propertyName;
        }
    }
}
