/*
 * Describes the Staff_Billing_Rate table to the schema framework. Each row pairs a staff rate
 * table key and a billing rate type key with a decimal billable rate. The three column descriptors
 * are created lazily in static fields and gathered in a fixed order by ColumnDescriptors, which
 * every instance shares.
 */
namespace TelveTro.PracticeSchema.TableModules
{
    using System.Data;

    /// <summary>
    /// Table: Staff_Billing_Rate
    /// Type: General
    /// </summary>
    public class StaffBillingRate : TableModuleBase
    {
        #region Fields

        /// <summary>
        /// Each field stays null until its property is first read. From then on, the one instance
        /// is shared by all StaffBillingRate objects.
        /// </summary>
        private static KeyColumnDescriptor _staffRateTableKeyColumnDescriptor;
        private static KeyColumnDescriptor _billingRateTypeKeyColumnDescriptor;
        private static DecimalColumnDescriptor _billableRateColumnDescriptor;
        private static ColumnDescriptorCollection _columnDescriptors;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="StaffBillingRate"/> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="dataService">The data service.</param>
        public StaffBillingRate(DataSet data, IDataService dataService)
            : base(data, "Staff_Billing_Rate", dataService)
        {
        }

        #endregion Constructors

        #region Properties

        #region ColumnDescriptors

        #region StaffRateTableKeyColumnDescriptor

        public static KeyColumnDescriptor StaffRateTableKeyColumnDescriptor
        {
            get
            {
                if (_staffRateTableKeyColumnDescriptor == null)
                {
                    // Both key descriptors name their table (Staff_Rate_Table, Billing_Rate_Type)
                    // and set the first flag true. The rate column leaves that flag false.
                    _staffRateTableKeyColumnDescriptor = new KeyColumnDescriptor(StaffBillingRateEntity.StaffRateTableKey, true, false, false, "Staff_Rate_Table");
                }

                return _staffRateTableKeyColumnDescriptor;
            }
        }

        #endregion StaffRateTableKeyColumnDescriptor

        #region BillingRateTypeKeyColumnDescriptor

        public static KeyColumnDescriptor BillingRateTypeKeyColumnDescriptor
        {
            get
            {
                if (_billingRateTypeKeyColumnDescriptor == null)
                {
                    _billingRateTypeKeyColumnDescriptor = new KeyColumnDescriptor(StaffBillingRateEntity.BillingRateTypeKey, true, false, false, "Billing_Rate_Type");
                }

                return _billingRateTypeKeyColumnDescriptor;
            }
        }

        #endregion BillingRateTypeKeyColumnDescriptor

        #region BillableRateColumnDescriptor

        public static DecimalColumnDescriptor BillableRateColumnDescriptor
        {
            get
            {
                if (_billableRateColumnDescriptor == null)
                {
                    // The rate is bounded by the lower limit 0m and the upper limit given here,
                    // and both the flags before the bounds and the final flag are false.
                    _billableRateColumnDescriptor = new DecimalColumnDescriptor(StaffBillingRateEntity.BillableRate, false, false, 0m, 922337203685477.5807m, false);
                }

                return _billableRateColumnDescriptor;
            }
        }

        #endregion BillableRateColumnDescriptor

        #region ColumnDescriptors

        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // Reading each property here creates any descriptor not yet built. The array
                    // order (rate table key, rate type key, rate) becomes the collection's order.
                    _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
                    {
                        StaffRateTableKeyColumnDescriptor,
                        BillingRateTypeKeyColumnDescriptor,
                        BillableRateColumnDescriptor
                    });
                }

                return _columnDescriptors;
            }
        }

        #endregion ColumnDescriptors

        #endregion ColumnDescriptors

        #endregion Properties
    }
}
