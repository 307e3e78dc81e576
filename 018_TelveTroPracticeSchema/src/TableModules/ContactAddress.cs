/*
 * Describes the ten columns of the Contact_Address table to the base table module: a Contact key,
 * an address type key and eight text columns. Each descriptor lives in a static field created the
 * first time its property is read, so all instances share one object per column. Most text columns
 * use the General style, Normal casing and the same flags. The state abbreviation and postal code
 * columns differ in style and casing, and the postal code also passes an extra string of
 * characters. ColumnDescriptors gathers all ten in the listed order.
 */
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ContactAddress : TableModuleBase
    {
        public ContactAddress(System.Data.DataSet data, IDataService dataService)
            : base(data, "Contact_Address", dataService)
        {
        }

        #region Column descriptors
        /// <summary>
        /// Static backing field, null until ContactKeyColumnDescriptor is first read; the same
        /// pattern repeats for every descriptor in this class.
        /// </summary>
        private static KeyColumnDescriptor _ContactKeyColumnDescriptor;
        public static KeyColumnDescriptor ContactKeyColumnDescriptor
        {
            get
            {
                if (_ContactKeyColumnDescriptor == null)
                {
                    // Both keys of this table pass true, false, true, the same flags the contact
                    // keys in ContactEmail and ContactPhone use.
                    _ContactKeyColumnDescriptor = new KeyColumnDescriptor(ContactAddressEntity.ContactKey,
                            true, false, true, "Contact");
                }
                return _ContactKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _ContactAddressTypeKeyColumnDescriptor;
        public static KeyColumnDescriptor ContactAddressTypeKeyColumnDescriptor
        {
            get
            {
                if (_ContactAddressTypeKeyColumnDescriptor == null)
                {
                    // Same flags as the Contact key; the string names the Contact_Address_Type
                    // table.
                    _ContactAddressTypeKeyColumnDescriptor = new KeyColumnDescriptor(ContactAddressEntity.ContactAddressTypeKey,
                        true, false, true, "Contact_Address_Type");
                }
                return _ContactAddressTypeKeyColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _Address1ColumnDescriptor;
        public static StringColumnDescriptor Address1ColumnDescriptor
        {
            get
            {
                if (_Address1ColumnDescriptor == null)
                {
                    // The three address lines share one set of arguments; only the entity column
                    // differs.
                    _Address1ColumnDescriptor = new StringColumnDescriptor(ContactAddressEntity.Address1,
                        false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _Address1ColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _Address2ColumnDescriptor;
        public static StringColumnDescriptor Address2ColumnDescriptor
        {
            get
            {
                if (_Address2ColumnDescriptor == null)
                {
                    _Address2ColumnDescriptor = new StringColumnDescriptor(ContactAddressEntity.Address2,
                        false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _Address2ColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _Address3ColumnDescriptor;
        public static StringColumnDescriptor Address3ColumnDescriptor
        {
            get
            {
                if (_Address3ColumnDescriptor == null)
                {
                    _Address3ColumnDescriptor = new StringColumnDescriptor(ContactAddressEntity.Address3,
                        false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _Address3ColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _CityColumnDescriptor;
        public static StringColumnDescriptor CityColumnDescriptor
        {
            get
            {
                if (_CityColumnDescriptor == null)
                {
                    // City, County and Country take the same arguments as the address lines, so a
                    // change to text handling for one of them has to be repeated in each.
                    _CityColumnDescriptor = new StringColumnDescriptor(ContactAddressEntity.City,
                        false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _CityColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _StateAbbreviationColumnDescriptor;
        public static StringColumnDescriptor StateAbbreviationColumnDescriptor
        {
            get
            {
                if (_StateAbbreviationColumnDescriptor == null)
                {
                    // This is the only column here that passes 2 instead of 0 as the fourth
                    // argument and the only one given the Alpha style; the postal code also uses
                    // Upper casing.
                    _StateAbbreviationColumnDescriptor = new StringColumnDescriptor(ContactAddressEntity.StateAbbreviation,
                        false, false, 2, true, StringColumnDescriptor.Style.Alpha, CharacterCasing.Upper);
                }
                return _StateAbbreviationColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _PostalCodeColumnDescriptor;
        public static StringColumnDescriptor PostalCodeColumnDescriptor
        {
            get
            {
                if (_PostalCodeColumnDescriptor == null)
                {
                    // Uses the overload that takes an extra string after the style; here that
                    // string holds a hyphen and a space, alongside the AlphaNumeric style and
                    // Upper casing.
                    _PostalCodeColumnDescriptor = new StringColumnDescriptor(ContactAddressEntity.PostalCode,
                        false, false, 0, true, StringColumnDescriptor.Style.AlphaNumeric, "- ", CharacterCasing.Upper);
                }
                return _PostalCodeColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _CountyColumnDescriptor;
        public static StringColumnDescriptor CountyColumnDescriptor
        {
            get
            {
                if (_CountyColumnDescriptor == null)
                {
                    _CountyColumnDescriptor = new StringColumnDescriptor(ContactAddressEntity.County,
                        false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _CountyColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _CountryColumnDescriptor;
        public static StringColumnDescriptor CountryColumnDescriptor
        {
            get
            {
                if (_CountryColumnDescriptor == null)
                {
                    _CountryColumnDescriptor = new StringColumnDescriptor(ContactAddressEntity.Country,
                        false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _CountryColumnDescriptor;
            }
        }
        #endregion

        /// <summary>
        /// Shared by all instances, so the first instance to read ColumnDescriptors builds the
        /// collection that later instances reuse.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The order here is the order the collection receives the ten descriptors;
                    // reading this property builds any descriptor still null.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
                        ContactKeyColumnDescriptor, ContactAddressTypeKeyColumnDescriptor, Address1ColumnDescriptor, 
                        Address2ColumnDescriptor, Address3ColumnDescriptor, CityColumnDescriptor, 
                        StateAbbreviationColumnDescriptor, PostalCodeColumnDescriptor, CountyColumnDescriptor, 
                        CountryColumnDescriptor
                    });
                }
                return _columnDescriptors;
            }
        }
    }
}
