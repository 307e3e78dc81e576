using System;
using System.Data;

using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Integration;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.TimeAndExpenseEntry.Models
{
    /// <summary>
    /// This class models Sht Staff Billing Rate
    ///
    /// The DataRow may be set either by calling <c>CreateNewDataRow</c> on an existing table or by setting
    /// the <b>DataSourceRow</b> property.
    ///
    /// </summary>
    public class TimeEntry_StaffBillingRateModel
        : ModelBase, IHasSubModels
    {
        #region Singleton Instance Methods, Constructors and Accessor Methods

        /// <summary>
        /// Constructor for this Data Row Wrapper to populate this class
        /// Throws an ArgumentException if the passed in parameter <c>dr</c> is null.
        /// </summary>
        /// <param name="dr">The DataRow to consume</param>
        /// <param name="dataService">The commonDataService</param>
        public TimeEntry_StaffBillingRateModel(DataRow dr, ICommonDataService dataService) : base(dataService)
        {
            if (dr == null)
            {
                // The data row is required for this constructor; use the parameterless one for
                // rows set later.
                throw new ArgumentException("Parameter: dr cannot be null!");
            }

            DataSourceRow = dr;
        }


        /// <summary>
        /// Constructor for this data row wrapper to populate this class.  This constructor will not initialize the DataSourceRow. 
        /// This constructor is used when needing access to the the Model Collection.
        /// </summary>
        public TimeEntry_StaffBillingRateModel() { }

        /// <summary>
        /// Cached parent model, cleared whenever the row or the staff rate table key changes so it
        /// is rebuilt against the new key.
        /// </summary>
        TimeEntry_StaffRateTableModel _timeEntry_StaffRateTableModel;


        /// <summary>
        /// Gets the Staff_Rate_Table model
        ///
        ///
        /// Declaring Entity  = StaffRateTableEntity
        /// </summary>
        public TimeEntry_StaffRateTableModel StaffRateTableView
        {
            get
            {             
                //if the _timeEntry_StaffRateTableModel is null then we need to initialize it
                if (_timeEntry_StaffRateTableModel == null)
                {
                    // Passes true as the parent flag: the rate table is the parent side of this
                    // relation.
                    _timeEntry_StaffRateTableModel =
                        CreateModel<TimeEntry_StaffRateTableModel>("FK_Staff_Rate_Table__Staff_Billing_Rate",
                            StaffRateTableKEY, true);
                }

                return _timeEntry_StaffRateTableModel;
            }
        }


        TimeEntry_BillingRateTypeModel _timeEntry_BillingRateTypeModel;


        /// <summary>
        /// Gets the Billing_Rate_Type model
        ///
        ///
        /// Declaring Entity  = BillingRateTypeEntity
        /// </summary>
        public TimeEntry_BillingRateTypeModel BillingRateTypeView
        {
            get
            {             
                //if the _timeEntry_BillingRateTypeModel is null then we need to initialize it
                if (_timeEntry_BillingRateTypeModel == null)
                {
                    // Passes false here, unlike the rate table lookup above, for this relation to
                    // the billing rate type.
                    _timeEntry_BillingRateTypeModel =
                        CreateModel<TimeEntry_BillingRateTypeModel>("FK_Staff_Billing_Rate__Billing_Rate_Type",
                            BillingRateTypeKEY, false);
                }

                return _timeEntry_BillingRateTypeModel;
            }
        }

        #endregion


        /// <summary>
        /// Overridden property that serves as the foreign key for the child class in the parent-child relationship managed by the parent collection class and the BindingList and CollectionChange notification machinery.
        /// </summary>
        public override DataRow  DataSourceRow
        {
            get { return base.DataSourceRow; }
            set
            {
                // Both cached sub-models belong to the old row, so they are dropped before the new
                // row is attached.
                _timeEntry_StaffRateTableModel = null;
                _timeEntry_BillingRateTypeModel = null;
                
                base.DataSourceRow = value;
            }
        }

        #region Getters/Setters

        /// <summary>
        /// Gets or sets the staff_billing_rate_KEY
        ///
        /// Declaring Entity  = StaffBillingRateEntity
        ///
        /// </summary>
        public int StaffBillingRateKEY
        {
            // Null-Coalesce: staff_billing_rate_KEY
            // Non-Null:      staff_billing_rate_KEY
            get
            {
                return GetValue_Int("staff_billing_rate_KEY");
            }
            set
            {
                SetValue_Int("staff_billing_rate_KEY", value);
            }
        }

        /// <summary>
        /// Gets or sets the staff_rate_table_KEY
        ///
        /// Declaring Entity  = StaffBillingRateEntity
        ///
        /// </summary>
        public int StaffRateTableKEY
        {
            // Null-Coalesce: staff_rate_table_KEY
            // Non-Null:      staff_rate_table_KEY
            get { return GetValue_Int("staff_rate_table_KEY"); }
            set
            {
                SetValue_Int("staff_rate_table_KEY", value);
                // Changing the key invalidates the cached rate table so the next read loads the
                // matching record.
                _timeEntry_StaffRateTableModel = null;
            } 
        }

        /// <summary>
        /// Gets or sets the billing_rate_type_KEY
        ///
        /// Declaring Entity  = StaffBillingRateEntity
        ///
        /// </summary>
        public int BillingRateTypeKEY
        {
            // Null-Coalesce: billing_rate_type_KEY
            // Non-Null:      billing_rate_type_KEY
            get { return GetValue_Int("billing_rate_type_KEY"); }
            set
            {
                SetValue_Int("billing_rate_type_KEY", value);
                // Changing the key invalidates the cached billing rate type in the same way.
                _timeEntry_BillingRateTypeModel = null;
            } 
        }

        /// <summary>
        /// Gets or sets the billable_rate
        ///
        /// Declaring Entity  = StaffBillingRateEntity
        ///
        /// </summary>
        public decimal BillableRate
        {
            // Null-Coalesce: billable_rate
            // Non-Null:      billable_rate
            get {return GetValue_Decimal("billable_rate");}
            set {SetValue_Decimal("billable_rate", value);}
        }

        #endregion
        #region Create sub-models

        /// <summary>
        /// Method used to create a sub-model for this model.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="relation"></param>
        /// <param name="key"></param>
        /// <param name="parent"></param>
        /// <returns></returns>
        T CreateModel<T>(string relation, int? key, bool parent) where T : DataRowWrapper, new()
        {
            //First check and see if the delegate was registered during initialization of the models.
            if (InitializeModelDelegate != null)
            {
                // When a delegate is registered it alone sets up the new model; the default
                // creation is then skipped.
                T rtnModel = new T();
                InitializeModelDelegate(rtnModel, relation, key);
                return rtnModel;
            }

            //If the delegate for initializing models was not registered, create a default one.
            return CreateNewModel<T>(relation, parent, true);
        }

        //This delegate is used to initialize sub-models. There may be times when the view needs to reference other views of sub-models, allow the view model to provide
        //a mechanism to do so. 
        public Action<DataRowWrapper, string, int?> InitializeModelDelegate { get; set; } 
        #endregion
    }
}
