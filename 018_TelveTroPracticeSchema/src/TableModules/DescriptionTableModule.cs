/*
 * Base module for tables whose only validated column is a description; each subclass passes its
 * own table name.
 */
using System.Data;

namespace TelveTro.PracticeSchema.TableModules
{
    public class DescriptionTableModule : TableModuleBase
    {
        
        /// <summary>
        /// These are instance fields rather than static ones because each instance serves the table
        /// its subclass names and needs its own descriptor.
        /// </summary>
        private StringColumnDescriptor _DescriptionColumnDescriptor;
        private ColumnDescriptorCollection _columnDescriptors;

        
        public DescriptionTableModule(DataSet data, string tableName, IDataService dataService) :
            base(data, tableName, dataService)
        {
        }

        public StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if (_DescriptionColumnDescriptor == null)
                {
                    // The column is found in BaseEntity by the name held in
                    // BillingRateTypeEntity.Description, so every table using this module needs a
                    // column of that name. The default value is rejected and empty text is
                    // allowed.
                    _DescriptionColumnDescriptor = new StringColumnDescriptor(BaseEntity.ColumnDescriptors[BillingRateTypeEntity.Description], true, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _DescriptionColumnDescriptor;
            }            
        }

        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // Holds only the description descriptor, created on first read.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                                                                                {
                                                                                    DescriptionColumnDescriptor
                                                                                });
                }
                return _columnDescriptors;
            }
        }
    }
}
