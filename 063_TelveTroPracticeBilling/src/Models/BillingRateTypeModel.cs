/*
 * Wraps one Billing_Rate_Type row and exposes its key and description columns as typed properties
 * through the ModelBase helpers.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;

namespace TelveTro.Practice.Billing.Models
{
    public class BillingRateTypeModel : ModelBase
    {
        #region Contructors

        public BillingRateTypeModel(DataRow dr, ICommonDataService dataService) : base(dataService)
        {
            // A null row is rejected with ArgumentException.
            if (dr == null)
            {
                throw new ArgumentException("Parameter: drv cannot be null!");
            }

            DataSourceRow = dr;
        }

        public BillingRateTypeModel(DataSet ds, ICommonDataService dataService)
            : base(dataService)
        {
            if (ds == null)
            {
                throw new ArgumentException("Parameter: ds cannot be null!");
            }

            // Uses the first Billing_Rate_Type row when the table exists and has rows; otherwise
            // no row is assigned.
            if (ds != null && ds.Tables.Contains("Billing_Rate_Type") && ds.Tables["Billing_Rate_Type"].Rows.Count > 0)
            {
                DataSourceRow = ds.Tables["Billing_Rate_Type"].Rows[0];
            }
        }

        public BillingRateTypeModel()
        {
        }
        #endregion

        /// <summary>
        /// Gets or sets the billing rate type key.
        /// </summary>
        /// <value>The billing rate type key.</value>
        public int BillingRateTypeKEY
        {
            get { return GetValue_Int("billing_rate_type_KEY"); }
            set { SetValue_Int("billing_rate_type_KEY", value); }
        }

        /// <summary>
        /// Gets or sets the billing rate description.
        /// </summary>
        /// <value>The billing rate description.</value>
        public string BillingRateDescription
        {
            // Maps to the plain description column, not to a column named after the property.
            get { return GetValue_String("description"); }
            set { SetValue_String("description", value); }
        }
    }
}
