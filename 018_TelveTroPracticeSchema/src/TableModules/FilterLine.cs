/*
 * Describes the columns of the Filter_Line table for the table-module layer. Each column
 * descriptor wraps the matching FilterLineEntity descriptor and is created lazily in a static
 * field, so every FilterLine instance shares one copy. The ColumnDescriptors override collects the
 * six descriptors through their public getters, which creates any of them not yet built. The
 * constructor passes the DataSet, the table name and the data service straight to TableModuleBase.
 */
using System.Data;
using TelveTro.Common.Schema;
using TelveTro.Common.DataService;


namespace TelveTro.PracticeSchema.TableModules
{
    public class FilterLine : TableModuleBase
    {
        /// <summary>
        /// These fields are static and stay null until their getter first runs, so other code
        /// should read the getters rather than the fields.
        /// </summary>
        static KeyColumnDescriptor _FilterKeyColumnDescriptor;
        static KeyColumnDescriptor _FilterBaseTypeKeyColumnDescriptor;
        static KeyColumnDescriptor _SubfilterFilterKeyColumnDescriptor;
        static KeyColumnDescriptor _FilterRangeTypeKeyColumnDescriptor;
        static StringColumnDescriptor _FromValueColumnDescriptor;
        static StringColumnDescriptor _ToValueColumnDescriptor;

        static ColumnDescriptorCollection _columnDescriptors;


        /// <summary>
        /// Other modules refer to this table by the same name; FilterSelect's key descriptor passes
        /// "Filter_Line".
        /// </summary>
        public FilterLine(DataSet data, IDataService dataService) : base(data, "Filter_Line", dataService) { }

        public static KeyColumnDescriptor FilterKeyColumnDescriptor
        {
            get
            {
                if (_FilterKeyColumnDescriptor == null)
                {
                    // The string argument follows the table names given to TableModuleBase
                    // constructors. The Filter and Filter_Base_Type keys pass true as the first
                    // flag, while the subfilter and range-type keys pass false.
                    _FilterKeyColumnDescriptor = new KeyColumnDescriptor(FilterLineEntity.FilterKeyColumnDescriptor, true, false, false, "Filter");
                }
                return _FilterKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor FilterBaseTypeKeyColumnDescriptor
        {
            get
            {
                if (_FilterBaseTypeKeyColumnDescriptor == null)
                {
                    _FilterBaseTypeKeyColumnDescriptor = new KeyColumnDescriptor(FilterLineEntity.FilterBaseTypeKeyColumnDescriptor, true, false, false, "Filter_Base_Type");
                }
                return _FilterBaseTypeKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor SubfilterFilterKeyColumnDescriptor
        {
            get
            {
                if (_SubfilterFilterKeyColumnDescriptor == null)
                {
                    // This key names the same Filter table as FilterKeyColumnDescriptor but passes
                    // false as the first flag. A line therefore carries two Filter keys built with
                    // different settings.
                    _SubfilterFilterKeyColumnDescriptor = new KeyColumnDescriptor(FilterLineEntity.SubfilterFilterKeyColumnDescriptor, false, false, false, "Filter");
                }
                return _SubfilterFilterKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor FilterRangeTypeKeyColumnDescriptor
        {
            get
            {
                if (_FilterRangeTypeKeyColumnDescriptor == null)
                {
                    _FilterRangeTypeKeyColumnDescriptor = new KeyColumnDescriptor(FilterLineEntity.FilterRangeTypeKeyColumnDescriptor, false, false, false, "Filter_Range_Type");
                }
                return _FilterRangeTypeKeyColumnDescriptor;
            }
        }

        public static StringColumnDescriptor FromValueColumnDescriptor
        {
            get
            {
                if (_FromValueColumnDescriptor == null)
                {
                    // The From and To value columns are built with identical arguments. Changing
                    // one without the other makes the two ends of a line's values behave
                    // differently.
                    _FromValueColumnDescriptor = new StringColumnDescriptor(FilterLineEntity.FromValueColumnDescriptor, false, false,0,true);
                }
                return _FromValueColumnDescriptor;
            }
        }

        public static StringColumnDescriptor ToValueColumnDescriptor
        {
            get
            {
                if (_ToValueColumnDescriptor == null)
                {
                    _ToValueColumnDescriptor = new StringColumnDescriptor(FilterLineEntity.ToValueColumnDescriptor, false, false,0,true);
                }
                return _ToValueColumnDescriptor;
            }
        }

        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The order of the array sets the order of the collection. Going through the
                    // getters instead of the fields means a descriptor not yet created is built
                    // here rather than stored as null.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] { FilterKeyColumnDescriptor, FilterBaseTypeKeyColumnDescriptor, SubfilterFilterKeyColumnDescriptor, FilterRangeTypeKeyColumnDescriptor, FromValueColumnDescriptor, ToValueColumnDescriptor });
                }

                return _columnDescriptors;
            }
        }


    }

}
