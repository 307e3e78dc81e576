/*
 * Describes the Contact_Phone table's four columns to the base table module and offers phone
 * number formatting. The descriptors are static, created on first read and shared by all
 * instances, and ColumnDescriptors gathers them in order. The general GetFormattedNumber trims the
 * input, formats it with a PhoneNumberFormatter, and keeps the result only if it fits the given
 * length. The one-argument overload supplies the firm's format setting as the format and the Phone
 * column's Precision as that length.
 */
using System.Data;
using EWSoftware.PDI;
using EWSoftware.PDI.Objects;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ContactPhone : TableModuleBase
    {
        public ContactPhone(DataSet data, IDataService dataService)
            : base(data, "Contact_Phone", dataService)
        {
        }

        #region Column descriptors
        private static KeyColumnDescriptor _ContactKeyColumnDescriptor;
        public static KeyColumnDescriptor ContactKeyColumnDescriptor
        {
            get
            {
                if (_ContactKeyColumnDescriptor == null)
                {
                    // The contact and phone type keys both pass true, false, true, the same flags
                    // as the two keys of Contact_Address.
                    _ContactKeyColumnDescriptor = new KeyColumnDescriptor(ContactPhoneEntity.ContactKey,
                            true, false, true, "Contact");
                }
                return _ContactKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _ContactPhoneTypeKeyColumnDescriptor;
        public static KeyColumnDescriptor ContactPhoneTypeKeyColumnDescriptor
        {
            get
            {
                if (_ContactPhoneTypeKeyColumnDescriptor == null)
                {
                    _ContactPhoneTypeKeyColumnDescriptor = new KeyColumnDescriptor(ContactPhoneEntity.ContactPhoneTypeKey,
                        true, false, true, "Contact_Phone_Type");
                }
                return _ContactPhoneTypeKeyColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _PhoneColumnDescriptor;
        public static StringColumnDescriptor PhoneColumnDescriptor
        {
            get
            {
                if (_PhoneColumnDescriptor == null)
                {
                    // Phone and Extension take identical arguments apart from the entity column.
                    _PhoneColumnDescriptor = new StringColumnDescriptor(ContactPhoneEntity.Phone, false, false, 0,
                        true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _PhoneColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _ExtensionColumnDescriptor;
        public static StringColumnDescriptor ExtensionColumnDescriptor
        {
            get
            {
                if (_ExtensionColumnDescriptor == null)
                {
                    _ExtensionColumnDescriptor = new StringColumnDescriptor(ContactPhoneEntity.Extension, false, false, 0,
                        true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _ExtensionColumnDescriptor;
            }
        }
        #endregion

        /// <summary>
        /// Static, so every instance reuses the collection built by the first read.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // Reading this property builds any of the four descriptors still null.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                        {
                            ContactKeyColumnDescriptor, ContactPhoneTypeKeyColumnDescriptor,
                            PhoneColumnDescriptor, ExtensionColumnDescriptor
                        });
                }
                return _columnDescriptors;
            }
        }

        /// <summary>
        /// Formats a phone number using the specified format.
        /// </summary>
        /// <param name="phoneNumberToBeFormatted">Phone number to format.</param>
        /// <param name="phoneNumberFormat">Phone number format.</param>
        /// <param name="maxLength">Maximum length of the phone number.</param>
        /// <param name="formatter">Phone number formatter (optional; if not supplied, one will be constructed).</param>
        /// <returns>
        /// The formatted phone number on success, or <paramref name="phoneNumberToBeFormatted"/> on failure.
        /// </returns>
        public static string GetFormattedNumber(string phoneNumberToBeFormatted,
            string phoneNumberFormat, int maxLength, PhoneNumberFormatter formatter = null)
        {
            // Translate the text in the phone number to the format specified by the user
            formatter = formatter ?? new PhoneNumberFormatter();
            // The input must not be null, because Trim is called on it; the trimmed text goes to
            // the formatter along with the caller's format string.
            string phoneNumberFormatted = formatter.FormatNumber(phoneNumberToBeFormatted.Trim(), phoneNumberFormat);
            // A result of exactly maxLength characters is still accepted. Example: with maxLength
            // 20, a formatted result of 22 characters is dropped.
            if (phoneNumberFormatted.Length <= maxLength)
            {
                return phoneNumberFormatted;
            }

            // Falls back to the caller's text as given, untrimmed, so surrounding spaces survive
            // when the formatted result is too long.
            return phoneNumberToBeFormatted;
        }

        /// <summary>
        /// Formats a phone number using the format provided in the FirmSettings.
        /// </summary>
        /// <param name="phoneNumberToBeFormatted">Phone number to format.</param>
        /// <returns>
        /// The formatted phone number.
        /// </returns>
        public static string GetFormattedNumber(string phoneNumberToBeFormatted)
        {
            // The column's Precision serves as the length limit, and a new formatter is passed
            // even though the other overload would build one itself.
            return GetFormattedNumber(phoneNumberToBeFormatted,
                FirmSettings.Instance.PhoneNumberFormat,
                ContactPhoneEntity.Phone.Precision,
                new PhoneNumberFormatter());
        }
    }
}
