/*
 * Table module for "Custom_Fieldview" with two validated columns: a type key pointing at
 * "Custom_Fieldview_Type" and a description. Both descriptors and their collection are created on
 * first read and cached in static fields shared by every instance.
 */
using JetBrains.Annotations;
using TelveTro.PracticeSchema.Enumerations;
using System.Data;

namespace TelveTro.PracticeSchema.TableModules
{
    public class CustomFieldview : TableModuleBase
    {
        /// <summary>
        /// Null until first read; after that every instance returns the same descriptor.
        /// </summary>
        private static KeyColumnDescriptor _CustomFieldviewTypeKeyColumnDescriptor;
        private static StringColumnDescriptor _DescriptionColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;

        
        public CustomFieldview(DataSet data, IDataService dataService) :
            base(data, "Custom_Fieldview", dataService)
        {
        }

        public static KeyColumnDescriptor CustomFieldviewTypeKeyColumnDescriptor
        {
            get
            {
                if (_CustomFieldviewTypeKeyColumnDescriptor == null)
                {
                    // All three flags are false, matching how CustomField declares its own type
                    // key.
                    _CustomFieldviewTypeKeyColumnDescriptor = new KeyColumnDescriptor(CustomFieldviewEntity.CustomFieldviewTypeKey, false, false, false, "Custom_Fieldview_Type");
                }

                return _CustomFieldviewTypeKeyColumnDescriptor;
            }
        }

        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if (_DescriptionColumnDescriptor == null)
                {
                    // Description rules: default value rejected, not unique, minimum length 0,
                    // empty allowed, general style, normal casing.
                    _DescriptionColumnDescriptor = new StringColumnDescriptor(CustomFieldviewEntity.Description, true, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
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
                    // The collection takes the type key first, then the description; the trailing
                    // comma in the array adds no element.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                                                                                {
                                                                                    CustomFieldviewTypeKeyColumnDescriptor,
                                                                                    DescriptionColumnDescriptor,
                                                                                });
                }

                return _columnDescriptors;
            }
        }
    }
}
