/*
 * Table module for "Custom_Grouping" declaring three column rules: the owning custom field key, a
 * grouping identifier and a description. Each descriptor and the collection are created on first
 * read and cached in static fields, so all instances share them.
 */
using System.Data;

namespace TelveTro.PracticeSchema.TableModules
{
    public class CustomGrouping : TableModuleBase
    {
        private static KeyColumnDescriptor _CustomFieldKeyColumnDescriptor;
        private static StringColumnDescriptor _CustomGroupingIdColumnDescriptor;
        private static StringColumnDescriptor _DescriptionColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;

        
        public CustomGrouping(DataSet data, IDataService dataService) :
            base(data, "Custom_Grouping", dataService)
        {
        }

        
        public static KeyColumnDescriptor CustomFieldKeyColumnDescriptor
        {
            get
            {
                if (_CustomFieldKeyColumnDescriptor == null)
                {
                    // Ties each grouping row to the "Custom_Field" table, with all three flags
                    // false.
                    _CustomFieldKeyColumnDescriptor = new KeyColumnDescriptor(CustomGroupingEntity.CustomFieldKey, false, false, false, "Custom_Field");
                }
                return _CustomFieldKeyColumnDescriptor;
            }
        }

        public static StringColumnDescriptor CustomGroupingIdColumnDescriptor
        {
            get
            {
                if (_CustomGroupingIdColumnDescriptor == null)
                {
                    // The identifier has the strictest text rules here: default value rejected,
                    // unique, at least 1 character, not empty, alphanumeric style and upper
                    // casing.
                    _CustomGroupingIdColumnDescriptor = new StringColumnDescriptor(CustomGroupingEntity.CustomGroupingId, true, true, 1, false, StringColumnDescriptor.Style.AlphaNumeric, CharacterCasing.Upper);
                }
                return _CustomGroupingIdColumnDescriptor;
            }
        }

        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if (_DescriptionColumnDescriptor == null)
                {
                    // Description rules: default rejected, not unique, minimum length 0, empty
                    // allowed, general style and normal casing, as for the other description
                    // columns.
                    _DescriptionColumnDescriptor = new StringColumnDescriptor(CustomGroupingEntity.Description, true, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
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
                    // Lists the key, the identifier and the description in that order, using the
                    // cached instances the properties return.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                                                                                {
                                                                                    CustomFieldKeyColumnDescriptor,
                                                                                    CustomGroupingIdColumnDescriptor,
                                                                                    DescriptionColumnDescriptor,
                                                                                });
                }
                return _columnDescriptors;
            }
        }
    }
}
