/*
 * Wraps a staff billing rate row and exposes its parent rate table and its billing rate type as
 * related models, reached through named data relations. Each related model is built on first
 * access and then cached. Setting the row, or either foreign key, discards the matching cache so
 * that the next access rebuilds it from current data.
 */
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.Models
{
    public class StaffBillingRateModel : ModelBase
    {
        /// <summary>
        /// Caches for the related models; null means the model has not been built yet or has been
        /// invalidated.
        /// </summary>
        private StaffRateTableModel _StaffRateTableModel;
        private BillingRateTypeModel _BillingRateTypeModel;

        public StaffBillingRateModel(DataRow dr, ICommonDataService dataService)
            : base(dataService)
        {
            if (dr == null)
                throw new System.ArgumentException("Parameter: drv cannot be null!");

            this.DataSourceRow = dr;
        }

        public StaffBillingRateModel()
        {
        }

        public StaffRateTableModel StaffRateTableView
        {
            get
            {
                if (this._StaffRateTableModel == null)
                {
                    // Built from the named relation between the rate table and billing rate
                    // tables; it is rebuilt only after the cache is cleared.
                    this._StaffRateTableModel = base.CreateNewModel<StaffRateTableModel>(
                        "FK_Staff_Rate_Table__Staff_Billing_Rate", true, true);
                }

                return this._StaffRateTableModel;
            }
        }
        public BillingRateTypeModel BillingRateTypeView
        {
            get
            {
                if (this._BillingRateTypeModel == null)
                {
                    this._BillingRateTypeModel = base.CreateNewModel<BillingRateTypeModel>(
                        "FK_Staff_Billing_Rate__Billing_Rate_Type", false, true);
                }

                return this._BillingRateTypeModel;
            }
        }

        public override DataRow DataSourceRow
        {
            get
            {
                return base.DataSourceRow;
            }
            set
            {
                // Clearing both caches first stops a new row from being paired with related models
                // from the old row.
                this._StaffRateTableModel = null;
                this._BillingRateTypeModel = null;

                base.DataSourceRow = value;
            }
        }

        public int StaffBillingRateKEY
        {
            get { return base.GetValue_Int("staff_billing_rate_KEY"); }
            set { base.SetValue_Int("staff_billing_rate_KEY", value); }
        }

        public int StaffRateTableKEY
        {
            get { return base.GetValue_Int("staff_rate_table_KEY"); }
            // A changed key points at a different rate table, so the cached one is dropped.
            set { base.SetValue_Int("staff_rate_table_KEY", value); this._StaffRateTableModel = null; }
        }

        public int BillingRateTypeKEY
        {
            get { return base.GetValue_Int("billing_rate_type_KEY"); }
            set { base.SetValue_Int("billing_rate_type_KEY", value); this._BillingRateTypeModel = null; }
        }

        public decimal BillableRate
        {
            get { return base.GetValue_Decimal("billable_rate"); }
            set { base.SetValue_Decimal("billable_rate", value); }
        }
    }
}
