/*
 * Describes the Additional_Contact table as a pair of key columns, a parent contact key and a
 * child contact key. Both pass the Contact table name. The two descriptors and their collection
 * are created lazily in static fields on first read and shared by every instance.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;


namespace TelveTro.PracticeSchema.TableModules
{


    /// <summary>
    /// Provides access to the Additional_Contact table.
    /// </summary>
    public class AdditionalContact : TableModuleBase
    {

        /// <summary>
        /// Both key fields get identical flag arguments, and only the entity column differs.
        /// </summary>
        private static KeyColumnDescriptor _ParentContactKeyColumnDescriptor;
        private static KeyColumnDescriptor _ChildContactKeyColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;

        public AdditionalContact(DataSet data, IDataService dataService) : base(data, "Additional_Contact", dataService)
        {

        }
        #region Column Descriptors

        public static KeyColumnDescriptor ParentContactKeyColumnDescriptor
        {
            get
            {
                 // The field stays null until this getter first runs, and afterwards the same
                 // object is returned on every call.
                 if (_ParentContactKeyColumnDescriptor == null)
                {
                    _ParentContactKeyColumnDescriptor = new KeyColumnDescriptor(AdditionalContactEntity.ParentContactKey, false, false, false, "Contact");
                }
                return _ParentContactKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor ChildContactKeyColumnDescriptor
        {
            get
            {
                if (_ChildContactKeyColumnDescriptor == null)
                {
                    _ChildContactKeyColumnDescriptor = new KeyColumnDescriptor(AdditionalContactEntity.ChildContactKey, false, false, false, "Contact");
                }
                return _ChildContactKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// The order is parent key then child key. The collection is built once from the two
        /// properties and reused by all instances.
        /// </summary>
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                 if (_columnDescriptors == null)
                {
                    _columnDescriptors = new ColumnDescriptorCollection(ParentContactKeyColumnDescriptor, ChildContactKeyColumnDescriptor);
                }
                return _columnDescriptors;
            }
        }
        #endregion
    }
}
