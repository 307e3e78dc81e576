/*
 * Table module for the Office table that describes its two columns, office ID and description,
 * through lazily created static column descriptors shared by every Office instance.
 */
using System.Data;
using TelveTro.Common.DataService;

// ReSharper disable once CheckNamespace
namespace TelveTro.PracticeSchema.TableModules
{
    public class Office : TableModuleBase
    {
        public Office(DataSet data, IDataService dataService)
            : base(data, "Office", dataService)
        {
        }

        #region ColumnDescriptor STUFF

        /// <summary>
        /// Created on first read and cached; the ID uses the alphanumeric style with upper casing,
        /// while the description below uses the general style with normal casing and different
        /// numeric and flag arguments.
        /// </summary>
        private static StringColumnDescriptor _OfficeIdColumnDescriptor;
        public static StringColumnDescriptor OfficeIdColumnDescriptor
        {
            get
            {
                if (_OfficeIdColumnDescriptor == null)
                    _OfficeIdColumnDescriptor = new StringColumnDescriptor(OfficeEntity.OfficeId, true, true, 1, false, StringColumnDescriptor.Style.AlphaNumeric, CharacterCasing.Upper);
                return _OfficeIdColumnDescriptor;
            }
        }

        private static StringColumnDescriptor _DescriptionColumnDescriptor;
        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if (_DescriptionColumnDescriptor == null)
                    _DescriptionColumnDescriptor = new StringColumnDescriptor(OfficeEntity.Description, true, true, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                return _DescriptionColumnDescriptor;
            }
        }

        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Reading the two properties here also creates their descriptors if needed, so the
                // collection holds the same instances the properties return.
                if (_columnDescriptors == null)
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] 
                    { 
                        OfficeIdColumnDescriptor, 
                        DescriptionColumnDescriptor
                    });
                return _columnDescriptors;
            }
        }

        #endregion

    }
}
