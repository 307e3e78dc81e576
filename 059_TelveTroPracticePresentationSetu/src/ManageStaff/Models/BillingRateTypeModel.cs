/*
 * Wraps one billing rate type row, exposing its key and description as typed properties that are
 * read and written through the ModelBase column accessors.
 */
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.Models
{
    public class BillingRateTypeModel : ModelBase
    {
        public BillingRateTypeModel(DataRow dr, ICommonDataService dataService)
            : base(dataService)
        {
            // This constructor requires a row; the parameterless constructor leaves the row to be
            // assigned later.
            if (dr == null)
                throw new System.ArgumentException("Parameter: drv cannot be null!");

            this.DataSourceRow = dr;
        }

        public BillingRateTypeModel()
        {
        }

        public int BillingRateTypeKEY
        {
            get { return base.GetValue_Int("billing_rate_type_KEY"); }
            set { base.SetValue_Int("billing_rate_type_KEY", value); }
        }

        public string Description
        {
            get { return base.GetValue_String("description"); }
            set { base.SetValue_String("description", value); }
        }

    }
}
