/*
 * Wraps one billing rate type row, exposing its key and description through the ModelBase column
 * helpers; it follows the same two construction paths as the other TimeEntry_ models, a required
 * non-null row with a data service or an empty instance whose row is assigned later.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;

namespace TelveTro.Practice.TimeAndExpenseEntry.Models
{
    public class TimeEntry_BillingRateTypeModel : ModelBase
    {
        public TimeEntry_BillingRateTypeModel( DataRow dr, ICommonDataService dataService ) : base( dataService )
        {
            if( dr == null ) throw new ArgumentException( "Parameter: drv cannot be null!" );
            DataSourceRow = dr;
        }
        public TimeEntry_BillingRateTypeModel()
        {
        }

	    public int BillingRateTypeKEY
		{
			get { return GetValue_Int( "billing_rate_type_KEY" ); }
			set { SetValue_Int( "billing_rate_type_KEY", value ); }
		}

		public string Description
		{
			get { return GetValue_String( "description" ); }
			set { SetValue_String( "description", value ); }
		}
    }
}
