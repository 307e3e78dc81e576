/*
 * Describes the Filter_Select table: a key that refers to Filter_Line and an integer Selected
 * column, each wrapping a FilterSelectEntity descriptor. Both descriptors and the column
 * collection are created on first access in static fields and shared by every instance.
 */
using System.Data;
using TelveTro.Common.Schema;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
    public class FilterSelect : TableModuleBase
    {

        static KeyColumnDescriptor _FilterLineKeyColumnDescriptor;
        static IntegerColumnDescriptor _SelectedColumnDescriptor;
        static ColumnDescriptorCollection _columnDescriptors;


        public FilterSelect(DataSet data, IDataService dataService) : base(data, "Filter_Select", dataService) { }

        public static KeyColumnDescriptor FilterLineKeyColumnDescriptor
        {
            get
            {
                if (_FilterLineKeyColumnDescriptor == null)
                {
                    // "Filter_Line" matches the table name that the FilterLine module passes to
                    // its base constructor. This ties each selection row to a filter line.
                    _FilterLineKeyColumnDescriptor = new KeyColumnDescriptor(FilterSelectEntity.FilterLineKeyColumnDescriptor, true, false, false, "Filter_Line");
                }
                return _FilterLineKeyColumnDescriptor;
            }
        }

        public static IntegerColumnDescriptor SelectedColumnDescriptor
        {
            get
            {
                if (_SelectedColumnDescriptor == null)
                {
                    // The Selected column passes 0 and int.MaxValue after the two flags.
                    _SelectedColumnDescriptor = new IntegerColumnDescriptor(FilterSelectEntity.SelectedColumnDescriptor, true, false, 0, int.MaxValue);
                }
                return _SelectedColumnDescriptor;
            }
        }

        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The collection is built through the getters, so both descriptors exist
                    // before it is cached.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] { FilterLineKeyColumnDescriptor, SelectedColumnDescriptor });
                }
                return _columnDescriptors;
            }
        }

    }

}
