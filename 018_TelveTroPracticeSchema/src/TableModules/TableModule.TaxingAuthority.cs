/*
 * Describes the Taxing_Authority table with four columns: description, rate, a key into
 * Taxing_Authority_Type, and a GL account string. Each descriptor is built lazily into a static
 * field on first read. ColumnDescriptors gathers them through their properties into one collection
 * that is itself cached, so every instance of the class shares the same descriptor objects.
 */
namespace TelveTro.PracticeSchema.TableModules
{
    using System.Data;
    using TelveTro.Common.DataService;

    public class TaxingAuthority : TableModuleBase
    {
        private static StringColumnDescriptor _DescriptionColumnDescriptor;
        private static DecimalColumnDescriptor _RateColumnDescriptor;
        private static KeyColumnDescriptor _TaxingAuthorityTypeKeyColumnDescriptor;
        private static StringColumnDescriptor _GLAccountColumnDescriptor;

        private static ColumnDescriptorCollection _columnDescriptors;

        public TaxingAuthority(DataSet data, IDataService dataService)
            : base(data, "Taxing_Authority", dataService)
        { }

        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if ((_DescriptionColumnDescriptor == null))
                {
                    _DescriptionColumnDescriptor = new StringColumnDescriptor(TaxingAuthorityEntity.Description, true, true, 1, false);
                }
                return _DescriptionColumnDescriptor;
            }
        }

        public static DecimalColumnDescriptor RateColumnDescriptor
        {
            get
            {
                if ((_RateColumnDescriptor == null))
                {
                    // Passes 0 and 1 in the positions where the Task budget descriptors pass 0 and
                    // decimal.MaxValue.
                    _RateColumnDescriptor = new DecimalColumnDescriptor(TaxingAuthorityEntity.Rate, false, false, 0, 1, true);
                }
                return _RateColumnDescriptor;
            }
        }

        /// <summary>
        /// Get the column descriptor for Taxing_Authority_Type
        /// </summary>
        public static KeyColumnDescriptor TaxingAuthorityTypeKeyColumnDescriptor
        {
            get
            {
                if ((_TaxingAuthorityTypeKeyColumnDescriptor == null))
                {
                    _TaxingAuthorityTypeKeyColumnDescriptor = new KeyColumnDescriptor(TaxingAuthorityEntity.TaxingAuthorityTypeKey, false, false, false, "Taxing_Authority_Type");
                }
                return _TaxingAuthorityTypeKeyColumnDescriptor;
            }
        }

        public static StringColumnDescriptor GLAccountColumnDescriptor
        {
            get
            {
                if ((_GLAccountColumnDescriptor == null))
                {
                    // The only descriptor in this file built with the longer overload, which also
                    // takes the AlphaNumeric style, the extra character string "./-" and
                    // CharacterCasing.Normal.
                    _GLAccountColumnDescriptor = new StringColumnDescriptor(TaxingAuthorityEntity.GLAccount, false, false, 0, true, StringColumnDescriptor.Style.AlphaNumeric, "./-", CharacterCasing.Normal);
                }
                return _GLAccountColumnDescriptor;
            }
        }


        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if ((_columnDescriptors == null))
                {
                    // The array order (description, rate, type key, GL account) sets the order of
                    // the cached collection, and building it also creates any descriptor not yet
                    // read.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] { DescriptionColumnDescriptor, RateColumnDescriptor, TaxingAuthorityTypeKeyColumnDescriptor, GLAccountColumnDescriptor });
                }
                return _columnDescriptors;
            }
        }
    }
}
