/*
 * Wraps a staff rate table row and exposes the billing rate rows that belong to it as a lazily
 * built, filtered model collection. When a data service is present, the billing rates for this
 * table's key are fetched into the row's DataSet. The collection is then bound to that DataSet's
 * Staff_Billing_Rate table. The cache is dropped when the row or the key changes, and
 * GetStaffBillingRate searches the collection by rate type.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.Models
{
    public class StaffRateTableModel : ModelBase
    {
        private ModelCollection<StaffBillingRateModel> _timeEntry_StaffBillingRateModels;

        public StaffRateTableModel(DataRow dr, ICommonDataService dataService)
            : base(dataService)
        {
            if (dr == null)
                throw new System.ArgumentException("Parameter: dr cannot be null!");

            this.DataSourceRow = dr;
        }

        public StaffRateTableModel()
        {
        }

        public ModelCollection<StaffBillingRateModel> StaffBillingRateView
        {
            get
            {
                // The collection is built once and then reused. With no row it stays empty and
                // cached until a new row is assigned.
                if (_timeEntry_StaffBillingRateModels == null)
                {
                    _timeEntry_StaffBillingRateModels = new ModelCollection<StaffBillingRateModel>(this.DataService);

                    if (DataSourceRow != null)
                    {
                        if (this.DataService != null)
                        {
                            base.GetAdditionalData("Staff_Billing_Rate", TelveTro.PracticeSchema.StaffBillingRateEntity.StaffRateTableKey, this.StaffRateTableKEY);
                        }
                        // Binds to the Staff_Billing_Rate table with a filter that matches its
                        // rate table key column to this table's key, so only this table's rates
                        // appear.
                        _timeEntry_StaffBillingRateModels.SetDataSource(DataSourceRow.Table.DataSet.Tables["Staff_Billing_Rate"],
                        String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TelveTro.PracticeSchema.StaffBillingRateEntity.StaffRateTableKey, StaffRateTableKEY));
                    }
                }
                return _timeEntry_StaffBillingRateModels;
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
                _timeEntry_StaffBillingRateModels = null;
                base.DataSourceRow = value;
            }
        }

        public int StaffRateTableKEY
        {
            get { return base.GetValue_Int("staff_rate_table_KEY"); }
            set { base.SetValue_Int("staff_rate_table_KEY", value); _timeEntry_StaffBillingRateModels = null; }
        }

        public int StaffKEY
        {
            get { return base.GetValue_Int("staff_KEY"); }
            set { base.SetValue_Int("staff_KEY", value); }
        }

        public DateTime EffectiveDate
        {
            get { return base.GetValue_DateTime("effective_date"); }
            set { base.SetValue_DateTime("effective_date", value); }
        }

        public decimal HourlyCost
        {
            get { return base.GetValue_Decimal("hourly_cost"); }
            set { base.SetValue_Decimal("hourly_cost", value); }
        }

        /// <summary>
        /// Scans in collection order and returns the first billing rate whose type key equals the
        /// argument. A null argument never equals an int key, so it returns null, as does a search
        /// with no match.
        /// </summary>
        public StaffBillingRateModel GetStaffBillingRate(int? billingRateTypeKey)
        {
            foreach (StaffBillingRateModel staffBillingRate in StaffBillingRateView)
            {
                if (staffBillingRate.BillingRateTypeKEY == billingRateTypeKey)
                {
                    return staffBillingRate;
                }
            }

            return null;
        }
    }
}
