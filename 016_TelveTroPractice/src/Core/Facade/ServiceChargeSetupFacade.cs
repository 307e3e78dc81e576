namespace TelveTro.Practice.Core.Facade
{
    using System.Data;
    using TelveTro.Common.DataService;
    using PracticeSchema;
    using PracticeSchema.TableModules;

    /// <summary>
    /// The ServiceChargeSetupFacade allows consumers to work with a Service_Charge table.
    /// </summary>
    public class ServiceChargeSetupFacade : SetupFacade
    {
        /// <summary>
        /// Variable to hold a copy of the filled Service_Charge table.
        /// </summary>
        private readonly DataTable _serviceChargeTable;

        /// <summary>
        /// The Service_Charge entity.
        /// </summary>
        private readonly ServiceChargeEntity _serviceChargeEntity = ServiceChargeEntity.Instance;

        /// <summary>
        /// Initializes a new instance of the ServiceChargeSetupFacade class.
        /// </summary>
        public ServiceChargeSetupFacade()
        {
            // FillSchema must run before the table lookup below, because the Service_Charge table
            // only exists in this data set once its schema has been filled.
            _serviceChargeEntity.FillSchema(this, false);

            _serviceChargeTable = Tables["Service_Charge"];

            // Any column edit marks the facade dirty and clears that row's errors. Row adds and
            // deletes are not hooked here, so they do not set IsDirty by themselves.
            _serviceChargeTable.ColumnChanged += ColumnChangedDirty;
        }
        #region Properties

        /// <summary>
        /// Gets a 'Service_Charge' DataTable.
        /// </summary>
        public DataTable ServiceChargeTable
        {
            get
            {
                return _serviceChargeTable;
            }
        }
        #endregion

        /// <summary>
        /// Called when the facade should initialize.
        /// </summary>
        protected override void OnInitialize()
        {
            // DataService is only assigned here, so Load, Delete, Update and Validate all need
            // Initialize to have been called first.
            DataService = ServiceManager.CurrentDataService;

            EntityTools.AddRelations(DataService, this);

            base.OnInitialize();
        }

        /// <summary>
        /// Deletes the data relating to the primary key supplied and calls update. Sets IsDirty to false if applicable
        /// and returns true. If the primary key is not supplied then no data will be deleted, IsDirty is not set to
        /// true and so will return false.
        /// </summary>
        /// <param name="primaryKey">The primary key of the service charge.</param>
        /// <returns>True if successfully deleted, otherwise false.</returns>
        public bool Delete(int primaryKey)
        {
            // If no loaded row matches the key, nothing is deleted and the result is false. The
            // key is matched only against rows already in this data set.
            return Delete(_serviceChargeEntity, primaryKey);
        }

        /// <summary>
        /// Loads the Service_Charge table with current data base on a passed in Primary key.
        /// </summary>
        /// <param name="primaryKey">The primary key for this entity.</param>
        public void Load(int primaryKey)
        {
            // GetByKey returns a separate data set, and Merge folds its rows into this one. Rows
            // with the same primary key are overwritten rather than duplicated.
            DataSet tempData =
                DataService.GetByKey(_serviceChargeEntity.TableName, _serviceChargeEntity.PrimaryKeyName, primaryKey);
            Merge(tempData);
        }

        /// <summary>
        /// Validates all of the data in all of the tables of the data set.
        /// </summary>
        /// <param name="dataSet">The current data set.</param>
        /// <returns>True if no validation fails, false if there are errors.</returns>
        public override bool Validate(DataSet dataSet)
        {
            // Validation runs on the data set passed in, which from Update is only the changes
            // copy, not the full facade.
            var tableModule = new ServiceCharge(dataSet, DataService);
            return tableModule.DataValidation();
        }
    }
}
