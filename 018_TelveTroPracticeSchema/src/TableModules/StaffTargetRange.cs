namespace TelveTro.PracticeSchema.TableModules
{
    using System.Data;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using JetBrains.Annotations;

    /// <summary>
    /// Defines a class that represents the Staff_Target_Range table definition.
    /// </summary>
    public class StaffTargetRange : TableModuleBase
    {
        /// <summary>Initializes a new instance of the StaffTargetRange class.</summary>
        /// <param name="data">The DataSet receiver of the table.</param>
        /// <param name="dataService">The data service.</param>
        public StaffTargetRange([NotNull]DataSet data, [JetBrains.Annotations.NotNull]IDataService dataService) : base(data, "Staff_Target_Range", dataService)
        {
            
        }
        //  ---------------------------------------------------------------------
        /// <summary>
        /// Gets the descriptor of the <c>staff_target_range_KEY</c> column.
        /// </summary>
        public static KeyColumnDescriptor StaffTargetRangeKeyColumnDescriptor
        {
            // The check and the assignment are not synchronized. Two threads reading at the same
            // moment may each build a descriptor, and the last write wins.
            get
            {
                if (_staffTargetRangeKeyColumnDescriptor == null)
                {
                    // Built on first read and cached in a static field, so every StaffTargetRange
                    // instance shares one descriptor. The flags and the referenced table name are
                    // passed to KeyColumnDescriptor as they stand.
                    _staffTargetRangeKeyColumnDescriptor = new KeyColumnDescriptor(StaffTargetRangeEntity.StaffTargetRangeKey, true, true, true, "Staff_Target_Range");
                }
                return _staffTargetRangeKeyColumnDescriptor;
            }
        }
        //  ---------------------------------------------------------------------
        /// <summary>
        /// Gets the descriptor of the <c>billing_rate_type_KEY</c> column.
        /// </summary>
        public static readonly KeyColumnDescriptor BillingRateTypeKeyColumnDescriptor = new KeyColumnDescriptor(StaffTargetRangeEntity.BillingRateTypeKey, false, false, false, "Billing_Rate_Type");
        //  ---------------------------------------------------------------------
        /// <summary>
        /// Gets the descriptor of the <c>upper_date_exclusive</c> column.
        /// </summary>
        public static DateTimeColumnDescriptor UpperDateExclusiveColumnDescriptor
        {
            get
            {
                if (_upperDateExclusiveColumnDescriptor == null)
                {
                    // The column name marks this date as an exclusive upper bound. A range that
                    // ends at a date covers the days before it, but not that day itself.
                    _upperDateExclusiveColumnDescriptor = new DateTimeColumnDescriptor(StaffTargetRangeEntity.UpperDateExclusive, true, false);
                }
                return _upperDateExclusiveColumnDescriptor;
            }
        }
        //  ---------------------------------------------------------------------
        /// <summary>
        /// Gets the descriptor of the <c>target_hours_sunday</c> column.
        /// </summary>
        public static readonly DecimalColumnDescriptor TargetHoursSundayColumnDescriptor = new DecimalColumnDescriptor(StaffTargetRangeEntity.TargetHoursSunday, false, false, 0.00m, 24.00m, false);
        //  ---------------------------------------------------------------------
        /// <summary>
        /// Gets the descriptor of the <c>target_hours_monday</c> column.
        /// </summary>
        public static readonly DecimalColumnDescriptor TargetHoursMondayColumnDescriptor = new DecimalColumnDescriptor(StaffTargetRangeEntity.TargetHoursMonday, false, false, 0.00m, 24.00m, false);
        //  ---------------------------------------------------------------------
        /// <summary>
        /// Gets the descriptor of the <c>target_hours_tuesday</c> column.
        /// </summary>
        public static readonly DecimalColumnDescriptor TargetHoursTuesdayColumnDescriptor = new DecimalColumnDescriptor(StaffTargetRangeEntity.TargetHoursTuesday, false, false, 0.00m, 24.00m, false);
        //  ---------------------------------------------------------------------
        /// <summary>
        /// Gets the descriptor of the <c>target_hours_wednesday</c> column.
        /// </summary>
        public static readonly DecimalColumnDescriptor TargetHoursWednesdayColumnDescriptor = new DecimalColumnDescriptor(StaffTargetRangeEntity.TargetHoursWednesday, false, false, 0.00m, 24.00m, false);
        //  ---------------------------------------------------------------------
        /// <summary>
        /// Gets the descriptor of the <c>target_hours_thursday</c> column.
        /// </summary>
        public static readonly DecimalColumnDescriptor TargetHoursThursdayColumnDescriptor = new DecimalColumnDescriptor(StaffTargetRangeEntity.TargetHoursThursday, false, false, 0.00m, 24.00m, false);
        //  ---------------------------------------------------------------------
        /// <summary>
        /// Gets the descriptor of the <c>target_hours_friday</c> column.
        /// </summary>
        public static readonly DecimalColumnDescriptor TargetHoursFridayColumnDescriptor = new DecimalColumnDescriptor(StaffTargetRangeEntity.TargetHoursFriday, false, false, 0.00m, 24.00m, false);
        //  ---------------------------------------------------------------------
        /// <summary>
        /// Gets the descriptor of the <c>target_hours_saturday</c> column.
        /// </summary>
        public static readonly DecimalColumnDescriptor TargetHoursSaturdayColumnDescriptor = new DecimalColumnDescriptor(StaffTargetRangeEntity.TargetHoursSaturday, false, false, 0.00m, 24.00m, false);
        //  ---------------------------------------------------------------------
        /// <summary>
        /// Gets the descriptor of the <c>billable_percent</c> column.
        /// </summary>
        public static DecimalColumnDescriptor BillablePercentColumnDescriptor
        {
            // Lazy initialization here works the same way as for the key descriptor.
            get
            {
                if (_billablePercentColumnDescriptor == null)
                {
                    // Billable percent is bounded from 0 to 100. The 0m lower bound gives
                    // decimal.MaxValue-free limits, so 100.00m is the highest value the descriptor
                    // allows.
                    _billablePercentColumnDescriptor = new DecimalColumnDescriptor(StaffTargetRangeEntity.BillablePercent, false, false, 0m, 100.00m, false);
                }
                return _billablePercentColumnDescriptor;
            }
        }
        //  ---------------------------------------------------------------------
        /// <summary>
        /// Gets the descriptor of the <c>billable_amount</c> column.
        /// </summary>
        public static DecimalColumnDescriptor BillableAmountColumnDescriptor
        {
            get
            {
                if (_billableAmountColumnDescriptor == null)
                {
                    // No practical upper limit is set on the amount; decimal.MaxValue is used as
                    // the ceiling. Only negative amounts fall outside the range.
                    _billableAmountColumnDescriptor = new DecimalColumnDescriptor(StaffTargetRangeEntity.BillableAmount, false, false, 0m, decimal.MaxValue, false);
                }
                return _billableAmountColumnDescriptor;
            }
        }
        //  ---------------------------------------------------------------------
        /// <summary>
        /// Gets the descriptor of the <c>billable_amount_is_overridden</c> column.
        /// </summary>
        public static BooleanColumnDescriptor BillableAmountIsOverriddenColumnDescriptor
        {
            get
            {
                if (_billableAmountIsOverriddenColumnDescriptor == null)
                {
                    // Lazily created like the other descriptors. The cached instance is shared
                    // across all tables built from this module.
                    _billableAmountIsOverriddenColumnDescriptor = new BooleanColumnDescriptor(StaffTargetRangeEntity.BillableAmountIsOverridden, false, false);
                }
                return _billableAmountIsOverriddenColumnDescriptor;
            }
        }

        //  ---------------------------------------------------------------------
        /// <summary>Gets the column descriptors of the receiver.</summary>
        public override ColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // The static collection is built once from the static descriptors. Any
                    // descriptor added to the class must also be listed here, or the table
                    // definition will not include it.
                    _columnDescriptors = new ColumnDescriptorCollection(
                        StaffTargetRangeKeyColumnDescriptor,
                        UpperDateExclusiveColumnDescriptor,
                        BillablePercentColumnDescriptor,
                        BillableAmountColumnDescriptor,
                        BillableAmountIsOverriddenColumnDescriptor,
                        BillingRateTypeKeyColumnDescriptor,
                        TargetHoursSundayColumnDescriptor,
                        TargetHoursMondayColumnDescriptor,
                        TargetHoursTuesdayColumnDescriptor,
                        TargetHoursWednesdayColumnDescriptor,
                        TargetHoursThursdayColumnDescriptor,
                        TargetHoursFridayColumnDescriptor,
                        TargetHoursSaturdayColumnDescriptor);
                }
                // The collection is static, so every instance returns the same object even though
                // the property is an instance override.
                return _columnDescriptors;
            }
        }

        //  ---------------------------------------------------------------------
        /// <summary>The KeyColumnDescriptor of the <c>staff_target_range_KEY</c> column.</summary>
        private static KeyColumnDescriptor _staffTargetRangeKeyColumnDescriptor;
        /// <summary>The DateTimeColumnDescriptor instance of the <c>upper_date_exclusive</c> column.</summary>
        private static DateTimeColumnDescriptor _upperDateExclusiveColumnDescriptor;
        /// <summary>The DecimalColumnDescriptor instance of the <c>billable_percent</c> column.</summary>
        private static DecimalColumnDescriptor _billablePercentColumnDescriptor;
        /// <summary>The DecimalColumnDescriptor instance of the <c>billable_amount</c> column.</summary>
        private static DecimalColumnDescriptor _billableAmountColumnDescriptor;
        /// <summary>The BooleanColumnDescriptor instance of the <c>billable_amount_is_overridden</c> column.</summary>
        private static BooleanColumnDescriptor _billableAmountIsOverriddenColumnDescriptor;
        /// <summary>The column descriptor collection that describes the Staff_Target_Range table.</summary>
        private static ColumnDescriptorCollection _columnDescriptors;
    }
}
