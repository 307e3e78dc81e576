/*
 * Wraps one row of the Activity table as typed properties, with each getter and setter reading or
 * writing a named column of the current DataSourceRow through the ModelBase helpers. The related
 * activity-method model is reached through the Activity_Activity_Method relation. ActivityMethod
 * and ActivityMethodDescription read and write that related model's row, not this one. Setting
 * DataSourceRow or ActivityMethodKEY clears the stored related model.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Billing.Models
{
    public class ActivityModel : ModelBase
    {
        private ActivityMethodModel _activityMethodModel;
        #region Constructors

        public ActivityModel(DataRow dr, ICommonDataService dataService) : base(dataService)
        {
            // A null row is rejected with ArgumentException, so a model built this way always
            // starts with a row.
            if (dr == null)
            {
                throw new ArgumentException("Parameter: drv cannot be null!");
            }

            DataSourceRow = dr;
        }

        public ActivityModel(DataSet ds, ICommonDataService dataService)
            : base(dataService)
        {
            if (ds == null)
            {
                throw new ArgumentException("Parameter: ds cannot be null!");
            }

            // Only the first Activity row is used; if the table is absent or empty, no row is
            // assigned and DataSourceRow stays unset.
            if (ds != null && ds.Tables.Contains("Activity") && ds.Tables["Activity"].Rows.Count > 0)
            {
                DataSourceRow = ds.Tables["Activity"].Rows[0];
            }
        }

        /// <summary>
        /// Builds a model with no row; assigning DataSourceRow later also clears the stored related
        /// model.
        /// </summary>
        public ActivityModel()
        {
        }

        #endregion

        public ActivityMethodModel ActivityMethodModel
        {
			get {
				// Each read builds the model again from the relation and overwrites the field, so
				// the field holds whatever the latest read produced.
				_activityMethodModel = CreateNewModel<ActivityMethodModel>("Activity_Activity_Method", false, true);
				return _activityMethodModel;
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
                // The related model is dropped before the row changes, so none built for the
                // previous row stays in the field.
                _activityMethodModel = null;
                base.DataSourceRow = value;
            }
        }

        public int ActivityKEY
        {
            get { return GetValue_Int("activity_KEY"); }
            set { SetValue_Int("activity_KEY", value); }
        }

        public bool ChargeSalesTax
        {
            get { return GetValue_Bool("charge_sales_tax"); }
            set { SetValue_Bool("charge_sales_tax", value); }
        }

        public bool ChargeServiceTax
        {
            get { return GetValue_Bool("charge_service_tax"); }
            set { SetValue_Bool("charge_service_tax", value); }
        }

        public int ActivityMethodKEY
        {
            get { return GetValue_Int("activity_method_KEY"); }
            set
            {
                SetValue_Int("activity_method_KEY", value);
                // The method row is found through the relation, so the model stored for the old
                // key is dropped.
                _activityMethodModel = null;
            }
        }

        public ActivityClass ActivityClass
        {
            // Engagement is handed to GetValue_Enum as the fallback, just as NoSurcharge is for
            // the surcharge method below.
            get { return GetValue_Enum("activity_class_KEY", ActivityClass.Engagement); }
            set { SetValue_Enum("activity_class_KEY", value); }
        }

        public string ActivityId
        {
            get { return GetValue_String("activity_id"); }
            set { SetValue_String("activity_id", value); }
        }

        public string Description
        {
            get { return GetValue_String("description"); }
            set { SetValue_String("description", value); }
        }

        public ActivitySurchargeMethod ActivitySurchargeMethod
        {
            get { return GetValue_Enum("activity_surcharge_method_KEY", ActivitySurchargeMethod.NoSurcharge); }
            set { SetValue_Enum("activity_surcharge_method_KEY", value); }
        }

        public decimal SurchargeRate
        {
            get { return GetValue_Decimal("surcharge_rate"); }
            set { SetValue_Decimal("surcharge_rate", value); }
        }

        #region Access to related models

        public ActivityMethod ActivityMethod
        {
            // Reads and writes the key on the related activity-method row, not this row's
            // activity_method_KEY column; the two are linked only through the
            // Activity_Activity_Method relation.
            get { return ActivityMethodModel.ActivityMethodKEY; }
            set { ActivityMethodModel.ActivityMethodKEY = value; }
        }

        public string ActivityMethodDescription
        {
            get { return ActivityMethodModel.ActivityMethodDescription; }
            set { ActivityMethodModel.ActivityMethodDescription = value; }
        }

        #endregion
    }
}
