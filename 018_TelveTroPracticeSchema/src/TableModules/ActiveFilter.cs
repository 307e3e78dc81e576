/*
 * Describes the columns of the Active_Filter table to TableModuleBase: two key columns and one
 * string column. Each descriptor is built lazily into a static field on first read and then
 * reused. ColumnDescriptors gathers the three in a fixed order (staff key, filter key,
 * description) into one collection, which is also built only once.
 */
using System.Data;

using TelveTro.Common;
using TelveTro.Common.DataService;


namespace TelveTro.PracticeSchema.TableModules
{

    public class ActiveFilter : TableModuleBase
    {

        /// <summary>
        /// These fields are static, so one descriptor of each kind serves every ActiveFilter
        /// instance. Each stays null until its property is first read.
        /// </summary>
        private static KeyColumnDescriptor _StaffKeyColumnDescriptor;
        private static KeyColumnDescriptor _FilterKeyColumnDescriptor;
        private static StringColumnDescriptor _DescriptionColumnDescriptor;

        /// <summary>
        /// The collection is built from the three public properties rather than the fields, so it
        /// holds the same descriptor objects those properties return.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;

        public ActiveFilter(DataSet data, IDataService dataService) : base(data, "Active_Filter", dataService) { }
        public static KeyColumnDescriptor StaffKeyColumnDescriptor
        {
            get
            {
                if (_StaffKeyColumnDescriptor == null)
                {
                    // Both key columns pass the same flags, true and then two falses. Only the
                    // entity column and the final name, Staff or Filter, differ.
                    _StaffKeyColumnDescriptor = new KeyColumnDescriptor(ActiveFilterEntity.StaffKey, true, false, false, "Staff");
                }
                return _StaffKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor FilterKeyColumnDescriptor
        {
            get
            {
                if (_FilterKeyColumnDescriptor == null)
                {
                    _FilterKeyColumnDescriptor = new KeyColumnDescriptor(ActiveFilterEntity.FilterKey, true, false, false, "Filter");
                }
                return _FilterKeyColumnDescriptor;
            }
        }

        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if (_DescriptionColumnDescriptor == null)
                {
                    // Unlike the key columns, the description uses general style with normal
                    // casing, and it passes 1 as its integer argument.
                    _DescriptionColumnDescriptor = new StringColumnDescriptor(ActiveFilterEntity.Description, true, false, 1, false, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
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
                    _columnDescriptors = new ColumnDescriptorCollection(StaffKeyColumnDescriptor, FilterKeyColumnDescriptor, DescriptionColumnDescriptor);
                }
                return _columnDescriptors;
            }

        }
    }
}
