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
    /// This class models Sht Staff
    ///
    /// The DataRow may be set either by calling <c>CreateNewDataRow</c> on an existing table or by setting
    /// the <b>DataSourceRow</b> property.
    ///
    /// </summary>
    public class TimeEntry_StaffModel
        : ModelBase, IHasSubModels
    {
        #region Singleton Instance Methods, Constructors and Accessor Methods

        /// <summary>
        /// Constructor for this Data Row Wrapper to populate this class
        /// Throws an ArgumentException if the passed in parameter <c>dr</c> is null.
        /// </summary>
        /// <param name="dr">The DataRow to consume</param>
        /// <param name="dataService">The commonDataService.</param>
        public TimeEntry_StaffModel(DataRow dr, ICommonDataService dataService) : base(dataService)
        {
            if (dr == null)
            {
                throw new ArgumentException("Parameter: dr cannot be null!");
            }

            DataSourceRow = dr;
        }


        /// <summary>
        /// Constructor for this data row wrapper to populate this class.  This constructor will not initialize the DataSourceRow. 
        /// This constructor is used when needing access to the the Model Collection.
        /// </summary>
        public TimeEntry_StaffModel() { }

        /// <summary>
        /// Built lazily by EnsureStaffRateTableEntriesArePopulated and reset to null when the row
        /// or staff key changes.
        /// </summary>
        TelveTro.Common.Models.ModelCollection<TimeEntry_StaffRateTableModel> _timeEntry_StaffRateTableModels;

        /// <summary>
        /// Gets the Staff_Rate_Table model
        ///
        ///
        /// Declaring Entity  = StaffRateTableEntity
        /// Declaring Property= FK_FK__Staff_Rat__Staff_CA14C673C41B6267
        /// </summary>
        public TelveTro.Common.Models.ModelCollection<TimeEntry_StaffRateTableModel> StaffRateTableView
        {
            get
            {
                EnsureStaffRateTableEntriesArePopulated();

                return _timeEntry_StaffRateTableModels;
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
                // Drops the collection filtered on the old row's staff key so it is rebuilt for
                // the new row.
                _timeEntry_StaffRateTableModels = null;
                
                base.DataSourceRow = value;
            }
        }

        #region Getters/Setters

        /// <summary>
        /// Gets or sets the staff_KEY
        ///
        /// Declaring Entity  = StaffEntity
        ///
        /// </summary>
        public int StaffKEY
        {
            // Null-Coalesce: staff_KEY
            // Non-Null:      staff_KEY
            get { return GetValue_Int("staff_KEY"); }
            set
            {
                SetValue_Int("staff_KEY", value);
                // The rate table collection is filtered on this key, so it must be rebuilt after a
                // change.
                _timeEntry_StaffRateTableModels = null;
            } 
        }

        /// <summary>
        /// Gets or sets the staff_id
        ///
        /// Declaring Entity  = StaffEntity
        ///
        /// </summary>
        public string StaffId
        {
            // Null-Coalesce: staff_id
            // Non-Null:      staff_id
            get {return GetValue_String("staff_id");}
            set {SetValue_String("staff_id", value);}
        }

        /// <summary>
        /// Gets or sets the description
        ///
        /// Declaring Entity  = StaffEntity
        ///
        /// </summary>
        public string Description
        {
            // Null-Coalesce: ''
            // Non-Null:      description
            get {return GetValue_String("description");}
            set {SetValue_String("description", value);}
        }

        /// <summary>
        /// Gets or sets the contact_KEY
        ///
        /// Declaring Entity  = StaffEntity
        ///
        /// </summary>
        public int ContactKEY
        {
            // Null-Coalesce: contact_KEY
            // Non-Null:      contact_KEY
            get { return GetValue_Int("contact_KEY"); }
            set { SetValue_Int("contact_KEY", value); }
        }

        /// <summary>
        /// Gets or sets the staff_status_KEY
        ///
        /// Declaring Entity  = StaffEntity
        ///
        /// </summary>
        public int StaffStatusKey
        {
            // Null-Coalesce: staff_status_KEY
            // Non-Null:      staff_status_KEY
            get {return GetValue_Int("staff_status_KEY");}
            set {SetValue_Int("staff_status_KEY", value);}
        }

        /// <summary>
        /// Gets or sets the staff_status
        ///
        /// Declaring Entity  = StaffStatusEntity
        ///
        /// </summary>
        public PracticeSchema.Enumerations.StaffStatus StaffStatus
        {
            // Null-Coalesce: Null
            // Non-Null:      staff_status_KEY
            get { return (PracticeSchema.Enumerations.StaffStatus)StaffStatusKey; }
            // No setter...
        }
        #endregion
        #region EnsurePopulated methods
        /// <summary>
        /// This method will ensure that the Staff_Rate_Table objects are populated.
        ///
        /// Declaring Entity  = StaffRateTableEntity
        /// </summary>
        public void EnsureStaffRateTableEntriesArePopulated()
        {
            if (_timeEntry_StaffRateTableModels == null)
            {
                // The delegate is copied at the time the collection is built; setting
                // InitializeModelDelegate later does not reach an existing collection.
                _timeEntry_StaffRateTableModels = new ModelCollection<TimeEntry_StaffRateTableModel>(DataService);
                _timeEntry_StaffRateTableModels.CurrentEntity.InitializeModelDelegate = InitializeModelDelegate;

                // With no row the collection stays empty but is still cached, so a row set later
                // reaches it only through the DataSourceRow setter resetting it.
                if (DataSourceRow != null)
                {
                    if (DataService != null)
                    {
                        // Loads this staff member's rate tables into the row's DataSet before the
                        // filter below reads that table.
                        GetAdditionalData("Staff_Rate_Table", (string)StaffRateTableEntity.StaffKey, StaffKEY);
                    }

                    // Now set the BindingList datasource (to some filtered subset of the DataSet table)...
                    _timeEntry_StaffRateTableModels
                        .SetDataSource(DataSourceRow.Table.DataSet.Tables["Staff_Rate_Table"],
                                       string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                                     StaffRateTableEntity.StaffKey, StaffKEY));
                }
            }
        }
        #endregion
        #region Create sub-models

        //This delegate is used to initialize sub-models. There may be times when the view needs to reference other views of sub-models, allow the view model to provide
        //a mechanism to do so. 
        public Action<DataRowWrapper, string, int?> InitializeModelDelegate { get; set; } 
        #endregion
    }
}
