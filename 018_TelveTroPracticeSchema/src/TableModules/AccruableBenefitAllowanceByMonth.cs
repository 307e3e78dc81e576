/*
 * Describes the Accruable_Benefit_Allowance_By_Month table's four columns to the base table
 * module: its own key, a Benefit key, a ToMonth integer and an Allowance decimal. Each descriptor
 * is created on the first read of its static property and is reused by every instance afterwards.
 * ColumnDescriptors gathers all four, in that order. ToMonth is given the range 1 to int.MaxValue
 * and Allowance 0 to decimal.MaxValue, so only the lower bounds are tighter than the limits of the
 * types themselves.
 */
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
    public class AccruableBenefitAllowanceByMonth : TableModuleBase
    {
        public AccruableBenefitAllowanceByMonth(DataSet data, IDataService dataService)
            : base(data, "Accruable_Benefit_Allowance_By_Month", dataService)
        {
        }

        #region Column descriptors

        private static KeyColumnDescriptor _accruableBenefitAllowanceByMonthKeyColumnDescriptor;
        public static KeyColumnDescriptor AccruableBenefitAllowanceByMonthKeyColumnDescriptor
        {
            get
            {
                if (_accruableBenefitAllowanceByMonthKeyColumnDescriptor == null)
                {
                    _accruableBenefitAllowanceByMonthKeyColumnDescriptor =
                        new KeyColumnDescriptor(AccruableBenefitAllowanceByMonthEntity.AccruableBenefitAllowanceByMonthKey,
                        true, true, true, "Accruable_Benefit_Allowance_By_Month");
                }

                return _accruableBenefitAllowanceByMonthKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _benefitKeyColumnDescriptor;
        public static KeyColumnDescriptor BenefitKeyColumnDescriptor
        {
            get
            {
                if (_benefitKeyColumnDescriptor == null)
                {
                    _benefitKeyColumnDescriptor = new KeyColumnDescriptor(AccruableBenefitAllowanceByMonthEntity.BenefitKey,
                        true, false, false, "Benefit");
                }
                return _benefitKeyColumnDescriptor;
            }
        }

        private static IntegerColumnDescriptor _toMonthColumnDescriptor;
        public static IntegerColumnDescriptor ToMonthColumnDescriptor
        {
            get
            {
                if (_toMonthColumnDescriptor == null)
                {
                    // Only the lower bound of 1 narrows this column; int.MaxValue is the largest
                    // int, so a value such as 240 lies inside the range while 0 lies below it.
                    const int minimum = 1, largest = int.MaxValue;
                    _toMonthColumnDescriptor = new IntegerColumnDescriptor(AccruableBenefitAllowanceByMonthEntity.ToMonth,
                        false, false, minimum, largest);
                }
                return _toMonthColumnDescriptor;
            }
        }

        private static DecimalColumnDescriptor _allowanceColumnDescriptor;
        public static DecimalColumnDescriptor AllowanceColumnDescriptor
        {
            get
            {
                if(_allowanceColumnDescriptor == null)
                {
                    // Zero is the lower bound, so an allowance of 0 lies inside the range and -0.5
                    // lies below it; the upper bound is the largest decimal.
                    const decimal minimum = 0m, largest = decimal.MaxValue;
                    _allowanceColumnDescriptor = new DecimalColumnDescriptor(AccruableBenefitAllowanceByMonthEntity.Allowance,
                        false, false, minimum, largest, false);
                }

                return _allowanceColumnDescriptor;
            }
        }
        #endregion

        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if(_columnDescriptors == null)
                {
                    // Each getter named here is read, so building the collection also builds any
                    // descriptor that is still null, and the first instance to read this property
                    // fixes the collection for all others.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
                        AccruableBenefitAllowanceByMonthKeyColumnDescriptor, BenefitKeyColumnDescriptor,
                        ToMonthColumnDescriptor, AllowanceColumnDescriptor
                    });
                }

                return _columnDescriptors;
            }
        }
    }
}
