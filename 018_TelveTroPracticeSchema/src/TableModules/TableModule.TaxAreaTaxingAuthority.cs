/*
 * Describes the Tax_Area_Taxing_Authority join table, whose only two columns are keys naming the
 * Tax_Area and Taxing_Authority tables. Each key descriptor is created on first access and kept in
 * a static field. ColumnDescriptors reads both properties to build one cached collection, so the
 * descriptors in the collection are the same objects the public properties return.
 */
namespace TelveTro.PracticeSchema.TableModules
{
    using System.Data;
    using TelveTro.Common.DataService;

    public class TaxAreaTaxingAuthority : TableModuleBase
    {
        /// <summary>
        /// Static fields: once set, these descriptors are shared by every instance of the class and
        /// are not rebuilt.
        /// </summary>
        private static KeyColumnDescriptor _taxAreaKeyColumnDescriptor;
        private static KeyColumnDescriptor _taxingAuthorityKeyColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;

        public TaxAreaTaxingAuthority(DataSet data, IDataService dataService)
            : base(data, "Tax_Area_Taxing_Authority", dataService)
        { }

        /// <summary>
        /// Get the column descriptor for the TaxArea portion of the join
        /// </summary>
        public static KeyColumnDescriptor TaxAreaKeyColumnDescriptor
        {
            get
            {
                if ((_taxAreaKeyColumnDescriptor == null))
                {
                    _taxAreaKeyColumnDescriptor = new KeyColumnDescriptor(TaxAreaTaxingAuthorityEntity.TaxAreaKey, false, false, false, "Tax_Area");
                }
                return _taxAreaKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Get the column descriptor for the TaxingAuthority portion of the join
        /// </summary>
        public static KeyColumnDescriptor TaxingAuthorityKeyColumnDescriptor
        {
            get
            {
                if ((_taxingAuthorityKeyColumnDescriptor == null))
                {
                    _taxingAuthorityKeyColumnDescriptor = new KeyColumnDescriptor(TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey, false, false, false, "Taxing_Authority");
                }
                return _taxingAuthorityKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Get the collection of columns.
        /// </summary>
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if ((_columnDescriptors == null))
                {
                    // Reading the two properties here forces their creation, and the array order
                    // puts the TaxArea key first and the TaxingAuthority key second.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] { TaxAreaKeyColumnDescriptor, TaxingAuthorityKeyColumnDescriptor });
                }
                return _columnDescriptors;
            }
        }
    }
}
