/*
 * Describes the Tax_Area table to the shared table-module base. The constructor binds the data set
 * and data service to that table name. A single description column descriptor is built lazily and
 * wrapped in the descriptor collection that ColumnDescriptors returns.
 */
namespace TelveTro.PracticeSchema.TableModules
{
    using System.Data;
    using TelveTro.Common.DataService;

    public class TaxArea : TableModuleBase
    {
        /// <summary>
        /// Static, so one descriptor object is created on first read and shared by every TaxArea
        /// instance.
        /// </summary>
        private static StringColumnDescriptor _DescriptionColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;

        public TaxArea(DataSet data, IDataService dataService)
            : base(data, "Tax_Area", dataService)
        { }

        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if ((_DescriptionColumnDescriptor == null))
                {
                    _DescriptionColumnDescriptor = new StringColumnDescriptor(TaxAreaEntity.Description, true, true, 1, false);
                }
                return _DescriptionColumnDescriptor;
            }
        }

        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if ((_columnDescriptors == null))
                {
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] { DescriptionColumnDescriptor });
                }
                return _columnDescriptors;
            }
        }
    }
}
