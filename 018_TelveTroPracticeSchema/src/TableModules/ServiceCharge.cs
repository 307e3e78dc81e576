/*
 * Table module for service charges that only declares the ten column descriptors of the
 * ServiceCharge table and binds itself to that table. It has no validation override, so checking
 * is left to TableModuleBase and these descriptors. Each descriptor is created on first access and
 * cached in a static field shared by all instances, and ColumnDescriptors lists them in a fixed
 * order.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules
{
    public class ServiceCharge :
        TableModuleBase
    {
        #region Column Descriptors

        /// <summary>
        /// Description is the one general string column here; the other columns are numbers, a key
        /// and flags.
        /// </summary>
        private static StringColumnDescriptor _DescriptionColumnDescriptor;
        public static StringColumnDescriptor DescriptionColumnDescriptor
        {
            get
            {
                if (_DescriptionColumnDescriptor == null)
                {
                    _DescriptionColumnDescriptor = new StringColumnDescriptor(
                        ServiceChargeEntity.Description,
                        true,
                        true,
                        0,
                        true,
                        StringColumnDescriptor.Style.General,
                        CharacterCasing.Normal);
                }
                return _DescriptionColumnDescriptor;
            }
        }

        /// <summary>
        /// Annual rate bounds run from 0.000001 to 1, so zero and any value above 1 fall outside
        /// the range. It is the only decimal here whose final flag is true.
        /// </summary>
        private static DecimalColumnDescriptor _AnnualRateColumnDescriptor;
        public static DecimalColumnDescriptor AnnualRateColumnDescriptor
        {
            get
            {
                if (_AnnualRateColumnDescriptor == null)
                {
                    _AnnualRateColumnDescriptor = new DecimalColumnDescriptor(
                        ServiceChargeEntity.AnnualRate,
                        false,
                        false,
                        0.000001m,
                        1m,
                        true);
                }
                return _AnnualRateColumnDescriptor;
            }
        }

        /// <summary>
        /// Pairs the type key column with the ServiceChargeType entity name.
        /// </summary>
        private static KeyColumnDescriptor _ServiceChargeTypeKeyColumnDescriptor;
        public static KeyColumnDescriptor ServiceChargeTypeKeyColumnDescriptor
        {
            get
            {
                if (_ServiceChargeTypeKeyColumnDescriptor == null)
                {
                    _ServiceChargeTypeKeyColumnDescriptor = new KeyColumnDescriptor(
                        ServiceChargeEntity.ServiceChargeTypeKey,
                        false,
                        false,
                        false,
                        Entities.ServiceChargeType.Name);
                }
                return _ServiceChargeTypeKeyColumnDescriptor;
            }
        }

        /// <summary>
        /// Grace days run from 0 to Int32.MaxValue, so negative values fall outside the range.
        /// </summary>
        private static IntegerColumnDescriptor _GraceDaysColumnDescriptor;
        public static IntegerColumnDescriptor GraceDaysColumnDescriptor
        {
            get
            {
                if (_GraceDaysColumnDescriptor == null)
                {
                    _GraceDaysColumnDescriptor = new IntegerColumnDescriptor(
                        ServiceChargeEntity.GraceDays,
                        false,
                        false,
                        0,
                        Int32.MaxValue);
                }
                return _GraceDaysColumnDescriptor;
            }
        }

        /// <summary>
        /// Minimum balance, minimum charge and maximum charge share the same bounds, from 0 up to
        /// 922337203685477.5807, so a negative amount falls outside the range for any of them.
        /// </summary>
        private static DecimalColumnDescriptor _MinimumBalanceColumnDescriptor;
        public static DecimalColumnDescriptor MinimumBalanceColumnDescriptor
        {
            get
            {
                if (_MinimumBalanceColumnDescriptor == null)
                {
                    _MinimumBalanceColumnDescriptor = new DecimalColumnDescriptor(
                        ServiceChargeEntity.MinimumBalance,
                        false,
                        false,
                        0m,
                        922337203685477.5807m,
                        false);
                }
                return _MinimumBalanceColumnDescriptor;
            }
        }

        private static DecimalColumnDescriptor _MinimumChargeColumnDescriptor;
        public static DecimalColumnDescriptor MinimumChargeColumnDescriptor
        {
            get
            {
                if (_MinimumChargeColumnDescriptor == null)
                {
                    _MinimumChargeColumnDescriptor = new DecimalColumnDescriptor(
                        ServiceChargeEntity.MinimumCharge,
                        false,
                        false,
                        0m,
                        922337203685477.5807m,
                        false);
                }
                return _MinimumChargeColumnDescriptor;
            }
        }

        /// <summary>
        /// Flag column built with both flags false, like the Compound and Round flags below;
        /// nothing in this module reads their values.
        /// </summary>
        private static BooleanColumnDescriptor _UseMaximumChargeColumnDescriptor;
        public static BooleanColumnDescriptor UseMaximumChargeColumnDescriptor
        {
            get
            {
                if (_UseMaximumChargeColumnDescriptor == null)
                {
                    _UseMaximumChargeColumnDescriptor = new BooleanColumnDescriptor(
                        ServiceChargeEntity.UseMaximumCharge, false, false);
                }
                return _UseMaximumChargeColumnDescriptor;
            }
        }

        /// <summary>
        /// Maximum charge is a column of its own; nothing in this module ties it to
        /// UseMaximumCharge.
        /// </summary>
        private static DecimalColumnDescriptor _MaximumChargeColumnDescriptor;
        public static DecimalColumnDescriptor MaximumChargeColumnDescriptor
        {
            get
            {
                if (_MaximumChargeColumnDescriptor == null)
                {
                    _MaximumChargeColumnDescriptor = new DecimalColumnDescriptor(
                        ServiceChargeEntity.MaximumCharge,
                        false,
                        false,
                        0m,
                        922337203685477.5807m,
                        false);
                }
                return _MaximumChargeColumnDescriptor;
            }
        }

        private static BooleanColumnDescriptor _CompoundColumnDescriptor;
        public static BooleanColumnDescriptor CompoundColumnDescriptor
        {
            get
            {
                if (_CompoundColumnDescriptor == null)
                {
                    _CompoundColumnDescriptor = new BooleanColumnDescriptor(
                        ServiceChargeEntity.Compound, false, false);
                }
                return _CompoundColumnDescriptor;
            }
        }

        private static BooleanColumnDescriptor _RoundColumnDescriptor;
        public static BooleanColumnDescriptor RoundColumnDescriptor
        {
            get
            {
                if (_RoundColumnDescriptor == null)
                {
                    _RoundColumnDescriptor = new BooleanColumnDescriptor(
                        ServiceChargeEntity.Round, false, false);
                }
                return _RoundColumnDescriptor;
            }
        }

        /// <summary>
        /// The collection holds all ten descriptors in declaration order and is built once for
        /// every instance.
        /// </summary>
        private static ColumnDescriptorCollection _columnDescriptors;
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    _columnDescriptors = new ColumnDescriptorCollection(
                        new IColumnDescriptor[]
                        {
                            DescriptionColumnDescriptor,
                            AnnualRateColumnDescriptor,
                            ServiceChargeTypeKeyColumnDescriptor,
                            GraceDaysColumnDescriptor,
                            MinimumBalanceColumnDescriptor,
                            MinimumChargeColumnDescriptor,
                            UseMaximumChargeColumnDescriptor,
                            MaximumChargeColumnDescriptor,
                            CompoundColumnDescriptor,
                            RoundColumnDescriptor
                        });
                }
                return _columnDescriptors;
            }
        }

        #endregion

        #region Construction & Destruction

        /// <summary>
        /// Binds the module to the ServiceCharge table inside the given DataSet, using the supplied
        /// data service.
        /// </summary>
        public ServiceCharge(DataSet data, IDataService dataService) :
            base(data, Entities.ServiceCharge.Name, dataService)
        {
        }

        #endregion
    }
}
