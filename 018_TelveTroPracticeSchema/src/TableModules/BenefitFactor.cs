/*
 * Describes the Benefit_Factor table to the base table module: three keys, a Factor decimal, and a
 * ToMonth and ToDay pair. Each descriptor is a static created on first read and shared by every
 * instance, and ColumnDescriptors gathers all six in declaration order. The month and day columns
 * get separate ranges of 1 to 12 and 1 to 31, and the two are not checked against each other here,
 * so month 2 with day 31 lies within both ranges.
 */
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
    public class BenefitFactor : TableModuleBase
    {
        public BenefitFactor(DataSet data, IDataService dataService)
            : base(data, "Benefit_Factor", dataService)
        {
        }

        #region Column descriptors
        private static KeyColumnDescriptor _benefitFactorKeyColumnDescriptor;
        public static KeyColumnDescriptor BenefitFactorKeyColumnDescriptor
        {
            get
            {
                if (_benefitFactorKeyColumnDescriptor == null)
                {
                    // Its flags are true, false, true, while the Benefit key descriptor below
                    // passes three trues; other modules pass three trues for their own key.
                    _benefitFactorKeyColumnDescriptor = new KeyColumnDescriptor(BenefitFactorEntity.BenefitFactorKey,
                        true, false, true, "Benefit_Factor");
                }
                return _benefitFactorKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _benefitKeyColumnDescriptor;
        public static KeyColumnDescriptor BenefitKeyColumnDescriptor
        {
            get
            {
                if (_benefitKeyColumnDescriptor == null)
                {
                    _benefitKeyColumnDescriptor = new KeyColumnDescriptor(BenefitFactorEntity.BenefitKey,
                        true, true, true, "Benefit");
                }
                return _benefitKeyColumnDescriptor;
            }
        }

        private static KeyColumnDescriptor _benefitEntryTypeKeyColumnDescriptor;
        public static KeyColumnDescriptor BenefitEntryTypeKeyColumnDescriptor
        {
            get
            {
                if (_benefitEntryTypeKeyColumnDescriptor == null)
                {
                    _benefitEntryTypeKeyColumnDescriptor = new KeyColumnDescriptor(BenefitFactorEntity.BenefitEntryTypeKey,
                        false, false, false, "Benefit_Entry_Type");
                }
                return _benefitEntryTypeKeyColumnDescriptor;
            }
        }

        private static DecimalColumnDescriptor _factorColumnDescriptor;
        public static DecimalColumnDescriptor FactorColumnDescriptor
        {
            get
            {
                if (_factorColumnDescriptor == null)
                {
                    // A factor of zero is allowed; only negative values fall below the range.
                    const decimal MINIMUM = 0.00m, LARGEST = decimal.MaxValue;
                    _factorColumnDescriptor = new DecimalColumnDescriptor(BenefitFactorEntity.Factor,
                        false, false, MINIMUM, LARGEST, false);
                }
                return _factorColumnDescriptor;
            }
        }

        private static IntegerColumnDescriptor _toMonthColumnDescriptor;
        public static IntegerColumnDescriptor ToMonthColumnDescriptor
        {
            get
            {
                if (_toMonthColumnDescriptor == null)
                {
                    // A value of 0 or 13 falls outside this range.
                    const int MINIMUM = 1, LARGEST = 12;
                    _toMonthColumnDescriptor = new IntegerColumnDescriptor(BenefitFactorEntity.ToMonth,
                        false, false, MINIMUM, LARGEST);
                }
                return _toMonthColumnDescriptor;
            }
        }

        private static IntegerColumnDescriptor _toDayColumnDescriptor;
        public static IntegerColumnDescriptor ToDayColumnDescriptor
        {
            get
            {
                if (_toDayColumnDescriptor == null)
                {
                    // The upper bound of 31 is the same whatever ToMonth holds, so a value inside
                    // the range may still not be a day of the chosen month.
                    const int MINIMUM = 1, LARGEST = 31;
                    _toDayColumnDescriptor = new IntegerColumnDescriptor(BenefitFactorEntity.ToDay,
                        false, false, MINIMUM, LARGEST);
                }
                return _toDayColumnDescriptor;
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
                    // Reading this property builds any of the six descriptors not yet built, in
                    // the order listed.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
                        BenefitFactorKeyColumnDescriptor, BenefitKeyColumnDescriptor, BenefitEntryTypeKeyColumnDescriptor,
                        FactorColumnDescriptor, ToMonthColumnDescriptor, ToDayColumnDescriptor
                    });
                }
                return _columnDescriptors;
            }
        }
    }
}
