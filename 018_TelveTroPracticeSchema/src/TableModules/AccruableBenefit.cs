/*
 * Describes the three key columns of the Accruable_Benefit table to the base table module. Each
 * descriptor is built the first time its static property is read and is then shared by every
 * instance. The ColumnDescriptors override gathers all three into one collection, and the
 * constructor only hands the DataSet, the table name and the data service to the base class.
 */
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
    public class AccruableBenefit : TableModuleBase
    {
        public AccruableBenefit(DataSet data, IDataService dataService)
            : base(data, "Accruable_Benefit", dataService)
        {
        }

        #region Column descriptors
        /// <summary>
        /// Static backing field, so one descriptor serves every instance; it stays null until the
        /// property below is first read.
        /// </summary>
        private static KeyColumnDescriptor _accruableBenefitKeyColumnDescriptor;
        public static KeyColumnDescriptor AccruableBenefitKeyColumnDescriptor
        {
            get
            {
                if (_accruableBenefitKeyColumnDescriptor == null)
                {
                    // The string argument is this module's own table name. The Activity and
                    // Benefit descriptors pass the names of other tables, and they pass true,
                    // false, false where this one passes three trues.
                    _accruableBenefitKeyColumnDescriptor = new KeyColumnDescriptor(AccruableBenefitEntity.AccruableBenefitKey,
                        true, true, true, "Accruable_Benefit");
                }
                return _accruableBenefitKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _activityKeyColumnDescriptor;
        public static KeyColumnDescriptor ActivityKeyColumnDescriptor
        {
            get
            {
                if (_activityKeyColumnDescriptor == null)
                {
                    // Activity key. Like the Benefit key, its second and third flags are false.
                    _activityKeyColumnDescriptor = new KeyColumnDescriptor(AccruableBenefitEntity.ActivityKey,
                        true, false, false, "Activity");
                }
                return _activityKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _benefitKeyColumnDescriptor;
        public static KeyColumnDescriptor BenefitKeyColumnDescriptor
        {
            get
            {
                if (_benefitKeyColumnDescriptor == null)
                {
                    // Benefit key, with the same flags as the Activity key descriptor.
                    _benefitKeyColumnDescriptor = new KeyColumnDescriptor(AccruableBenefitEntity.BenefitKey,
                        true, false, false, "Benefit");
                }
                return _benefitKeyColumnDescriptor;
            }
        }
        #endregion

        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // Building the array calls each getter, so any key descriptor still null is
                    // created here; the array order is the order the collection receives them.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                            {
                                AccruableBenefitKeyColumnDescriptor,
                                BenefitKeyColumnDescriptor,
                                ActivityKeyColumnDescriptor
                            });
                }
                return _columnDescriptors;
            }
        }
    }
}
