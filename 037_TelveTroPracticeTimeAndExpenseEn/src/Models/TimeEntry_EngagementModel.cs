/*
 * Wraps one engagement DataRow as a typed model whose properties pass column names to the
 * ModelBase GetValue_ and SetValue_ helpers, so every read and write goes to the wrapped row.
 * Columns that may hold no value, such as the client, type, office, staff, billing rate type, tax
 * area and recurring bill keys, use the nullable helpers, while the status, rate type, template
 * and surcharge method keys use the plain integer ones. The template ID is the one column
 * addressed through an EngagementEntity constant instead of a literal name.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.TimeAndExpenseEntry.Models
{
    public class TimeEntry_EngagementModel : ModelBase
    {
        /// <summary>
        /// A null row is rejected with ArgumentException; the data service is handed to ModelBase
        /// before the row is stored.
        /// </summary>
        public TimeEntry_EngagementModel( DataRow dr, ICommonDataService dataService ) : base( dataService )
        {
            if( dr == null ) throw new ArgumentException( "Parameter: dr cannot be null!" );
            DataSourceRow = dr;
        }

        /// <summary>
        /// Empty instance for generic creation; TimerSheetEntryModel.InitializeModel assigns
        /// DataService and then, only for a non-null key, the row found in its cache or fetched
        /// from the server.
        /// </summary>
        public TimeEntry_EngagementModel()
        {
        }
        
        public int EngagementKEY
        {
            get { return GetValue_Int( "engagement_KEY" ); }
            set { SetValue_Int( "engagement_KEY", value ); }
        }

        /// <summary>
        /// The column name comes from EngagementEntity, so the wrapped row must carry the column
        /// named by that constant for reads and writes here to resolve.
        /// </summary>
        public string EngagementTemplateID
        {
			get { return GetValue_String( EngagementEntity.EngagementTemplateEngagementTemplateId ); }
            set { SetValue_String( EngagementEntity.EngagementTemplateEngagementTemplateId, value ); }
        }

        /// <summary>
        /// Nullable here although TimeEntry_ClientModel.ClientKEY is a plain int, so an engagement
        /// row is read as allowing no client.
        /// </summary>
        public int? ClientKEY
        {
            get { return GetValue_NullableInt( "client_KEY" ); }
            set { SetValue_NullableInt( "client_KEY", value ); }
        }

        public int EngagementTemplateKEY
        {
            get { return GetValue_Int( "engagement_template_KEY" ); }
            set { SetValue_Int( "engagement_template_KEY", value ); }
        }

        public string Description
        {
            get { return GetValue_String( "description" ); }
            set { SetValue_String( "description", value ); }
        }

        public string LongDescription
        {
            get { return GetValue_String( "long_description" ); }
            set { SetValue_String( "long_description", value ); }
        }

        public int? EngagementTypeKEY
        {
            get { return GetValue_NullableInt( "engagement_type_KEY" ); }
            set { SetValue_NullableInt( "engagement_type_KEY", value ); }
        }

        public int EngagementStatusKEY
        {
            get { return GetValue_Int( "engagement_status_KEY" ); }
            set { SetValue_Int( "engagement_status_KEY", value ); }
        }

        public int? OfficeKEY
        {
            get { return GetValue_NullableInt( "office_KEY" ); }
            set { SetValue_NullableInt( "office_KEY", value ); }
        }

        /// <summary>
        /// Biller, reviewer and manager are three separate nullable columns, each with a double
        /// underscore in its name; any of them may be empty independently of the others.
        /// </summary>
        public int? Biller_staffKEY
        {
            get { return GetValue_NullableInt( "biller__staff_KEY" ); }
            set { SetValue_NullableInt( "biller__staff_KEY", value ); }
        }

        public int? Reviewer_staffKEY
        {
            get { return GetValue_NullableInt( "reviewer__staff_KEY" ); }
            set { SetValue_NullableInt( "reviewer__staff_KEY", value ); }
        }

        public int? Manager_staffKEY
        {
            get { return GetValue_NullableInt( "manager__staff_KEY" ); }
            set { SetValue_NullableInt( "manager__staff_KEY", value ); }
        }

        public int RateTypeKEY
        {
            get { return GetValue_Int( "rate_type_KEY" ); }
            set { SetValue_Int( "rate_type_KEY", value ); }
        }

        public int? BillingRateTypeKEY
        {
            get { return GetValue_NullableInt( "billing_rate_type_KEY" ); }
            set { SetValue_NullableInt( "billing_rate_type_KEY", value ); }
        }

        /// <summary>
        /// FixedRate, MarkupFactor and SurchargeAmount use the decimal helpers, so the values stay
        /// decimal rather than floating point.
        /// </summary>
        public decimal FixedRate
        {
            get { return GetValue_Decimal( "fixed_rate" ); }
            set { SetValue_Decimal( "fixed_rate", value ); }
        }

        public decimal MarkupFactor
        {
            get { return GetValue_Decimal( "markup_factor" ); }
            set { SetValue_Decimal( "markup_factor", value ); }
        }

        public int? TaxAreaKEY
        {
            get { return GetValue_NullableInt( "tax_area_KEY" ); }
            set { SetValue_NullableInt( "tax_area_KEY", value ); }
        }

        public int? RecurringBillKEY
        {
            get { return GetValue_NullableInt( "recurring_bill_KEY" ); }
            set { SetValue_NullableInt( "recurring_bill_KEY", value ); }
        }

        public string GlAccount
        {
            get { return GetValue_String( "gl_account" ); }
            set { SetValue_String( "gl_account", value ); }
        }

        /// <summary>
        /// Plain integer key stored in a separate column from SurchargeAmount; nothing in this
        /// model ties the two together when either is set.
        /// </summary>
        public int EngagementSurchargeMethodKEY
        {
            get { return GetValue_Int( "engagement_surcharge_method_KEY" ); }
            set { SetValue_Int( "engagement_surcharge_method_KEY", value ); }
        }

        public decimal SurchargeAmount
        {
            get { return GetValue_Decimal( "surcharge_amount" ); }
            set { SetValue_Decimal( "surcharge_amount", value ); }
        }
    }
}
