/*
 * Table module for "Staff_Area_Rating" with rules for its own key and for keys into the skill area
 * and skill rating tables. Each descriptor and the collection are created on first read and cached
 * in static fields shared by all instances.
 */
using System.Data;

namespace TelveTro.PracticeSchema.TableModules
{
    public class StaffAreaRating : TableModuleBase
    {
        
        /// <summary>
        /// Each cache stays null until its property is first read and is then reused by every
        /// instance.
        /// </summary>
        private static KeyColumnDescriptor _staffAreaRatingKeyColumnDescriptor;
        private static KeyColumnDescriptor _staffSkillAreaKeyColumnDescriptor;
        private static KeyColumnDescriptor _staffSkillRatingKeyColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;

        
        public StaffAreaRating(DataSet data, IDataService dataService) :
            base(data, "Staff_Area_Rating", dataService)
        {
        }

        
        public static KeyColumnDescriptor StaffAreaRatingKeyColumnDescriptor
        {
            get
            {
                if (_staffAreaRatingKeyColumnDescriptor == null)
                {
                    // The row's own key points at "Staff_Area_Rating" itself and passes true for
                    // all three flags, unlike the other two keys here.
                    _staffAreaRatingKeyColumnDescriptor = new KeyColumnDescriptor(StaffAreaRatingEntity.StaffAreaRatingKey, true, true, true, "Staff_Area_Rating");
                }

                return _staffAreaRatingKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor StaffSkillAreaKeyColumnDescriptor
        {
            get
            {
                if (_staffSkillAreaKeyColumnDescriptor == null)
                {
                    // The skill area and skill rating keys pass true, false, false; only the first
                    // flag differs from the keys in the custom field modules.
                    _staffSkillAreaKeyColumnDescriptor = new KeyColumnDescriptor(StaffAreaRatingEntity.StaffSkillAreaKey, true, false, false, "Staff_Skill_Area");
                }

                return _staffSkillAreaKeyColumnDescriptor;
            }
        }

        public static KeyColumnDescriptor StaffSkillRatingKeyColumnDescriptor
        {
            get
            {
                if (_staffSkillRatingKeyColumnDescriptor == null)
                {
                    _staffSkillRatingKeyColumnDescriptor = new KeyColumnDescriptor(StaffAreaRatingEntity.StaffSkillRatingKey, true, false, false, "Staff_Skill_Rating");
                }

                return _staffSkillRatingKeyColumnDescriptor;
            }
        }
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The collection keeps this order: own key, skill area key, skill rating key;
                    // the trailing comma adds no element.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                                                                                {
                                                                                    StaffAreaRatingKeyColumnDescriptor,
                                                                                    StaffSkillAreaKeyColumnDescriptor,
                                                                                    StaffSkillRatingKeyColumnDescriptor,
                                                                                });
                }

                return _columnDescriptors;
            }
        }
    }
}
