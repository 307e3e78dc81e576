/*
 * Describes the Contact_Contact_Category table, which holds two key columns: a Contact key and a
 * Contact_Category key. Both descriptors are built the first time their static properties are read
 * and are then shared by every instance, and the ColumnDescriptors override gathers them for the
 * base table module.
 */
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ContactContactCategory : TableModuleBase
    {
        public ContactContactCategory(System.Data.DataSet data, IDataService dataService)
            : base(data, "Contact_Contact_Category", dataService)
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
                    // All three flags are false for both keys in this table, while the contact
                    // keys of Contact_Address, Contact_Email and Contact_Phone pass true, false,
                    // true.
                    _ContactKeyColumnDescriptor = new KeyColumnDescriptor(ContactContactCategoryEntity.ContactKey,
                        false, false, false, "Contact");
                }
                return _ContactKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _ContactCategoryKeyColumnDescriptor;
        public static KeyColumnDescriptor ContactCategoryKeyColumnDescriptor
        {
            get
            {
                if (_ContactCategoryKeyColumnDescriptor == null)
                {
                    _ContactCategoryKeyColumnDescriptor = new KeyColumnDescriptor(ContactContactCategoryEntity.ContactCategoryKey,
                        false, false, false, "Contact_Category");
                }
                return _ContactCategoryKeyColumnDescriptor;
            }
        }

        #endregion

        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The contact key comes first, then the category key; reading this property
                    // builds either descriptor if it is still null.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
                        ContactKeyColumnDescriptor, ContactCategoryKeyColumnDescriptor
                    });
                }
                return _columnDescriptors;
            }
        }
    }
}
