using System;
using System.Data;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using TelveTro.Practice.Integration;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.TimeAndExpenseEntry.Models
{
    /// <summary>
    /// This class models Sht Staff Rate Table
    ///
    /// The DataRow may be set either by calling <c>CreateNewDataRow</c> on an existing table or by setting
    /// the <b>DataSourceRow</b> property.
    ///
    /// </summary>
    public class TimeEntry_StaffRateTableModel
        : ModelBase, IHasSubModels
    {
        #region Singleton Instance Methods, Constructors and Accessor Methods

        /// <summary>
        /// Constructor for this Data Row Wrapper to populate this class
        /// Throws an ArgumentException if the passed in parameter <c>dr</c> is null.
        /// </summary>
        /// <param name="dr">The DataRow to consume</param>
        /// <param name="dataService">The commonDataService</param>
        public TimeEntry_StaffRateTableModel(DataRow dr, ICommonDataService dataService) : base(dataService)
        {
            if (dr == null)
            {
                // The data row is required for this constructor; use the parameterless one for
                // rows set later.
                throw new ArgumentException("Parameter: drv cannot be null!");
            }

            DataSourceRow = dr;
        }

        /// <summary>
        /// Constructor for this data row wrapper to populate this class.  This constructor will not initialize the DataSourceRow. 
        /// This constructor is used when needing access to the the Model Collection.
        /// </summary>
        public TimeEntry_StaffRateTableModel() { }

        TelveTro.Common.Models.ModelCollection<TimeEntry_StaffBillingRateModel> _timeEntry_StaffBillingRateModels;
    

        /// <summary>
        /// Gets the Staff_Billing_Rate model
        ///
        ///
        /// Declaring Entity  = StaffBillingRateEntity
        /// Declaring Property= FK_FK__Staff_Bil__Staff_CA14C673C41B6267
        /// </summary>
        public TelveTro.Common.Models.ModelCollection<TimeEntry_StaffBillingRateModel> StaffBillingRateView
        {
            get
            {
                if (_timeEntry_StaffBillingRateModels == null)
                {
                    // Built once and cached; reset by the DataSourceRow and StaffRateTableKEY
                    // setters.
                    _timeEntry_StaffBillingRateModels = new TelveTro.Common.Models.ModelCollection<TimeEntry_StaffBillingRateModel>(DataService);
                    _timeEntry_StaffBillingRateModels.CurrentEntity.InitializeModelDelegate = InitializeModelDelegate;

                    if (DataSourceRow != null)
                    {
                        if (DataService != null)
                        {
                            // Loads billing rates for this rate table into the shared DataSet so
                            // the filter below finds them.
                            GetAdditionalData("Staff_Billing_Rate", (string)StaffBillingRateEntity.StaffRateTableKey, StaffRateTableKEY);
                        }

                        // Now set the BindingList datasource (to some filtered subset of the DataSet table)...
                        _timeEntry_StaffBillingRateModels
                            .SetDataSource(DataSourceRow.Table.DataSet.Tables["Staff_Billing_Rate"],
                                           string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                                         StaffBillingRateEntity.StaffRateTableKey, StaffRateTableKEY));
                    }
                }

                return _timeEntry_StaffBillingRateModels;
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
                // Drops the billing rate collection tied to the old row's key.
                _timeEntry_StaffBillingRateModels = null;
                
                base.DataSourceRow = value;
            }
        }

        #region Getters/Setters

        /// <summary>
        /// Gets or sets the staff_rate_table_KEY
        ///
        /// Declaring Entity  = StaffRateTableEntity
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
                // The billing rate collection is filtered on this key, so it must be rebuilt after
                // a change.
                _timeEntry_StaffBillingRateModels = null;
            } 
        }

        /// <summary>
        /// Gets or sets the staff_KEY
        ///
        /// Declaring Entity  = StaffRateTableEntity
        ///
        /// </summary>
        public int StaffKEY
        {
            // Null-Coalesce: staff_KEY
            // Non-Null:      staff_KEY
            get {return GetValue_Int("staff_KEY");}
            set {SetValue_Int("staff_KEY", value);}
        }

        /// <summary>
        /// Gets or sets the prior_effective_date
        ///
        /// Declaring Entity  = StaffRateTableEntity
        ///
        /// </summary>
        public DateTime? PriorEffectiveDate
        {
            // Null-Coalesce: Null
            // Non-Null:      prior_effective_date
            get {return GetValue_NullableDateTime("prior_effective_date");}
            set {SetValue_NullableDateTime("prior_effective_date", value);}
        }

        /// <summary>
        /// Gets or sets the effective_date
        ///
        /// Declaring Entity  = StaffRateTableEntity
        ///
        /// </summary>
        public DateTime EffectiveDate
        {
            // Null-Coalesce: '2079-06-06 00:00:00'
            // Non-Null:      effective_date
            get {return GetValue_DateTime("effective_date");}
            set {SetValue_DateTime("effective_date", value);}
        }

        /// <summary>
        /// Gets or sets the next_effective_date
        ///
        /// Declaring Entity  = StaffRateTableEntity
        ///
        /// </summary>
        public DateTime? NextEffectiveDate
        {
            // Null-Coalesce: Null
            // Non-Null:      next_effective_date
            get {return GetValue_NullableDateTime("next_effective_date");}
            set {SetValue_NullableDateTime("next_effective_date", value);}
        }

        /// <summary>
        /// Gets or sets the hourly_cost
        ///
        /// Declaring Entity  = StaffRateTableEntity
        ///
        /// </summary>
        public decimal HourlyCost
        {
            // Null-Coalesce: hourly_cost
            // Non-Null:      hourly_cost
            get {return GetValue_Decimal("hourly_cost");}
            set {SetValue_Decimal("hourly_cost", value);}
        }
        #endregion
        #region Create sub-models

        //This delegate is used to initialize sub-models. There may be times when the view needs to reference other views of sub-models, allow the view model to provide
        //a mechanism to do so. 
        public Action<DataRowWrapper, string, int?> InitializeModelDelegate { get; set; }
        #endregion
    }
}
