/*
 * Wraps one activity DataRow as a typed model: each property hands a fixed column name to the
 * GetValue_ and SetValue_ helpers inherited from ModelBase, so reads and writes go straight to the
 * wrapped row and nothing is cached here. A model is either built around a given row with a data
 * service, or created empty and given its row later, as TimerSheetEntryModel.InitializeModel does
 * after new T(). ActivityMethod and AdministrativeActivityType are enum views recomputed from
 * integer key columns on every read.
 */
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using System;

namespace TelveTro.Practice.TimeAndExpenseEntry.Models
{
    public class TimeEntry_ActivityModel : ModelBase
    {
        /// <summary>
        /// A null row is rejected with ArgumentException before anything is stored, so this
        /// constructor never leaves the model without a row; the data service goes to the ModelBase
        /// constructor first.
        /// </summary>
        public TimeEntry_ActivityModel( DataRow dr, ICommonDataService dataService ) : base( dataService )
        {
            if( dr == null ) throw new ArgumentException( "Parameter: dr cannot be null!" );
            DataSourceRow = dr;
        }

        /// <summary>
        /// Leaves DataSourceRow and the data service unset, so both must be assigned before any
        /// property is read; TimerSheetEntryModel.InitializeModel sets DataService first and
        /// returns before setting the row when its key is null.
        /// </summary>
        public TimeEntry_ActivityModel()
        {
        }

        public int ActivityKEY
        {
            get { return GetValue_Int( "activity_KEY" ); }
            set { SetValue_Int( "activity_KEY", value ); }
        }

        public string ActivityId
        {
            get { return GetValue_String( "activity_id" ); }
            set { SetValue_String( "activity_id", value ); }
        }

		public int ActivityClassKEY
        {
            get { return GetValue_Int( "activity_class_KEY" ); }
            set { SetValue_Int( "activity_class_KEY", value ); }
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

		/// <summary>
		/// Uses the nullable helpers, so a row with no category can be read and written, unlike
		/// ActivityClassKEY, which goes through the plain integer helpers.
		/// </summary>
		public int? ActivityCategoryKEY
        {
            get { return GetValue_NullableInt( "activity_category_KEY" ); }
            set { SetValue_NullableInt( "activity_category_KEY", value ); }
        }

		public int? BillingRateTypeKEY
        {
            get { return GetValue_NullableInt( "billing_rate_type_KEY" ); }
            set { SetValue_NullableInt( "billing_rate_type_KEY", value ); }
        }

        public decimal UnitPrice
        {
            get { return GetValue_Decimal( "unit_price" ); }
            set { SetValue_Decimal( "unit_price", value ); }
        }

        public decimal UnitCost
        {
            get { return GetValue_Decimal( "unit_cost" ); }
            set { SetValue_Decimal( "unit_cost", value ); }
        }

        public bool RoundExtension
        {
            get { return GetValue_Bool( "round_extension" ); }
            set { SetValue_Bool( "round_extension", value ); }
        }

		public bool ChargeSalesTax
		{
			get { return GetValue_Bool( "charge_sales_tax" ); }
			set { SetValue_Bool( "charge_sales_tax", value ); }
		}

		public bool ChargeServiceTax
		{
			get { return GetValue_Bool( "charge_service_tax" ); }
			set { SetValue_Bool( "charge_service_tax", value ); }
		}

        public string GlAccount
        {
            get { return GetValue_String( "gl_account" ); }
            set { SetValue_String( "gl_account", value ); }
        }

		public int RateTypeKEY
        {
            get { return GetValue_Int( "rate_type_KEY" ); }
            set { SetValue_Int( "rate_type_KEY", value ); }
        }

		/// <summary>
		/// Raw integer behind ActivityMethod; writing here changes what ActivityMethod returns on
		/// its next read.
		/// </summary>
		public int ActivityMethodKEY
		{
			get { return GetValue_Int( "activity_method_KEY" ); }
			set { SetValue_Int( "activity_method_KEY", value ); }
		}

		public decimal SurchargeRate
		{
			get { return GetValue_Decimal( "surcharge_rate" ); }
			set { SetValue_Decimal( "surcharge_rate", value ); }
		}

		/// <summary>
		/// Plain cast with no range check, so any stored integer becomes an ActivityMethod value,
		/// including one that matches no named member; comparisons against a named member simply
		/// come out false for those.
		/// </summary>
		public ActivityMethod ActivityMethod
		{
			get { return (ActivityMethod)ActivityMethodKEY; }
		}

		/// <summary>
		/// Shares its column with AdministrativeActivityType through the ActivityEntity constant
		/// rather than a literal, so the two properties are two views of one value.
		/// </summary>
		public int? AdministrativeActivityTypeKey
		{
			get { return GetValue_NullableInt( ActivityEntity.AdministrativeActivityTypeKey ); }
			set { SetValue_NullableInt( ActivityEntity.AdministrativeActivityTypeKey, value ); }
		}

		public AdministrativeActivityType? AdministrativeActivityType
		{
			get
			{
				// A null column yields null; otherwise the integer is cast without a range check,
				// e.g. a stored 3 reads back as (AdministrativeActivityType)3.
				var administrativeActivityTypeKey = GetValue_NullableInt( ActivityEntity.AdministrativeActivityTypeKey );
				if( administrativeActivityTypeKey.HasValue )
					return (AdministrativeActivityType)administrativeActivityTypeKey.Value;
				return null;
			}
			set
			{
				// A null enum is written as a null column rather than as 0, so the column is
				// cleared and AdministrativeActivityTypeKey sees the same cleared value.
				if( value.HasValue )
					SetValue_NullableInt( ActivityEntity.AdministrativeActivityTypeKey, (int)value.Value );
				else
					SetValue_NullableInt( ActivityEntity.AdministrativeActivityTypeKey, null );
			}
		}
	}
}
