/*
 * Table module for the "Custom_Field" table; it declares validation for the description, type key,
 * length, scale and table information key. Each descriptor is built on first access and cached in
 * a static field, so all instances share the same objects. The collection getter gathers those
 * same cached instances, in its own order with the table information key last.
 */
using TelveTro.PracticeSchema.Enumerations;
using System.Data;

namespace TelveTro.PracticeSchema.TableModules
{
    public class CustomField : TableModuleBase
    {
        /// <summary>
        /// Static caches: each stays null until its property is first read and is then reused by
        /// every CustomField instance.
        /// </summary>
        private static StringColumnDescriptor _DescriptionColumnDescriptor;
        private static KeyColumnDescriptor _CustomFieldTypeKeyColumnDescriptor;
        private static KeyColumnDescriptor _TableInformationKeyColumnDescriptor;
        private static IntegerColumnDescriptor _LengthColumnDescriptor;
        private static IntegerColumnDescriptor _ScaleColumnDescriptor;

        
        /// <summary>
        /// Built once from the five descriptor properties, so it holds the very instances those
        /// properties return.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;

        
        public CustomField(DataSet data, IDataService dataService) :
            base(data, "Custom_Field", dataService)
        {
        }

        
        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if (_DescriptionColumnDescriptor == null)
                {
                    // Arguments follow the StringColumnDescriptor constructor: default value
                    // rejected, not unique, minimum length 0, empty text allowed, general style,
                    // no case change.
                    _DescriptionColumnDescriptor = new StringColumnDescriptor(CustomFieldEntity.Description, true, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
                }
                return _DescriptionColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor CustomFieldTypeKeyColumnDescriptor
        {
            get
            {
                if (_CustomFieldTypeKeyColumnDescriptor == null)
                {
                    // Ties the type key to the "Custom_Field_Type" table, with all three flags
                    // passed as false.
                    _CustomFieldTypeKeyColumnDescriptor = new KeyColumnDescriptor(CustomFieldEntity.CustomFieldTypeKey, false, false, false, "Custom_Field_Type");
                }
                return _CustomFieldTypeKeyColumnDescriptor;
            }
        }
        public static KeyColumnDescriptor TableInformationKeyColumnDescriptor
        {
            get
            {
                if (_TableInformationKeyColumnDescriptor == null)
                {
                    // Same pattern as the type key, but pointing at "Table_Information".
                    _TableInformationKeyColumnDescriptor = new KeyColumnDescriptor(CustomFieldEntity.TableInformationKey, false, false, false, "Table_Information");
                }
                return _TableInformationKeyColumnDescriptor;
            }
        }
        public static IntegerColumnDescriptor LengthColumnDescriptor
        {
            get
            {
                if (_LengthColumnDescriptor == null)
                {
                    // The last argument is read from the precision of the custom value column, so
                    // changing that column's definition changes the value passed here.
                    _LengthColumnDescriptor = new IntegerColumnDescriptor(CustomFieldEntity.Length, false, false, 1, CustomValueEntity.CustomValue.Precision);
                }
                return _LengthColumnDescriptor;
            }
        }

        public static IntegerColumnDescriptor ScaleColumnDescriptor
        {
            get
            {
                if (_ScaleColumnDescriptor == null)
                {
                    _ScaleColumnDescriptor = new IntegerColumnDescriptor(CustomFieldEntity.Scale, false, false, 0, 10);
                }
                return _ScaleColumnDescriptor;
            }
        }

        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                                                                                {
                                                                                    DescriptionColumnDescriptor,
                                                                                    CustomFieldTypeKeyColumnDescriptor,
                                                                                    LengthColumnDescriptor,
                                                                                    ScaleColumnDescriptor,
                                                                                    TableInformationKeyColumnDescriptor
                                                                                });
                }
                return _columnDescriptors;
            }
        }
    }
}
