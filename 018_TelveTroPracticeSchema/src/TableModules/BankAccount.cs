/*
 * Describes the Bank_Account table to TableModuleBase as two string columns, an ID and a
 * description. Both descriptors and the collection holding them are created lazily on first read
 * and kept in static fields shared by all instances. As a result, the collection holds the same
 * objects that the two properties return.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;


namespace TelveTro.PracticeSchema.TableModules
{


    /// <summary>
    /// Provides access to the Bank_Account table.
    /// </summary>
    public class BankAccount : TableModuleBase
    {

        /// <summary>
        /// Each field is null until the matching property is first read.
        /// </summary>
        private static StringColumnDescriptor _IdColumnDescriptor;
        private static StringColumnDescriptor _DescriptionColumnDescriptor;

        private static ColumnDescriptorCollection _columnDescriptors;

        public BankAccount(DataSet data, IDataService dataService):base(data, "Bank_Account", dataService)
        {

        }

        public static StringColumnDescriptor IdColumnDescriptor
        {
            get
            {
                if (_IdColumnDescriptor == null)
                {
                    // The ID is alphanumeric and upper-cased, with 1 as its integer argument
                    // followed by false.
                    _IdColumnDescriptor = new StringColumnDescriptor(BankAccountEntity.BankAccountId, true, true, 1, false, StringColumnDescriptor.Style.AlphaNumeric, CharacterCasing.Upper);
                }
                return _IdColumnDescriptor;
            }
        }

        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if (_DescriptionColumnDescriptor == null)
                {
                    // Like the ID, the description passes true for both leading flags. It differs
                    // in its later arguments: 0 and true, general style, and normal casing.
                    _DescriptionColumnDescriptor = new StringColumnDescriptor(BankAccountEntity.Description, true, true, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _DescriptionColumnDescriptor;
            }
        }
        /// <summary>
        /// The ID comes first and the description second, and the collection is built only on the
        /// first read.
        /// </summary>
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new ColumnDescriptorCollection(IdColumnDescriptor, DescriptionColumnDescriptor);
                }
                return _columnDescriptors;
            }
        }
    }
}
