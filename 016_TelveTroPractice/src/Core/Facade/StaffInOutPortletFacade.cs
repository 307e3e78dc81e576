namespace TelveTro.Practice.Core.Facade
{
    using System.Data;
    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.TableModules;
    using Fields = PracticeSchema.Fields;

    /// <summary>
    /// A facade to support the Staff In and Out Portlet.
    /// </summary>
    public class StaffInOutPortletFacade : SetupFacade
    {
        /// <summary>
        /// Staff table that the facade is exposing.
        /// </summary>
        private readonly DataTable _resultTable;

        /// <summary>
        /// Initializes a new instance of the
        /// StaffInOutPortletFacade class.
        /// </summary>
        public StaffInOutPortletFacade()
        {
            // FillSchema is called for both tables so that Staff_Locator exists in this data set
            // before it is looked up below.
            StaffLocatorStatusEntity.Instance.FillSchema(this, false);
            StaffLocatorEntity.Instance.FillSchema(this, false);

            // Add the table to the facade.
            _resultTable = Tables["Staff_Locator"];
        }

        protected override void OnInitialize()
        {
            DataService = ServiceManager.CurrentDataService;
            
            // load Staff_Locator Status - User cannot add, edit or delete locator status from Portlet interface (they can from Web).
            Merge(DataService.Get("Staff_Locator_Status"));
            
            base.OnInitialize();
        }

        /// <summary>
        /// Gets a DataTable containing the filled Staff_Locator table.
        /// </summary>
        public DataTable ResultTable
        {
            get
            {
                return _resultTable;
            }
        }

        /// <summary>
        /// Loads the current staff into the Staff_Locator table.
        /// </summary>
        /// <param name="staffKey">The primary key of the current staff member.</param>
        public void Load(int staffKey)
        {
            var restriction = PracticeSchema.TableModules.Staff.OfficeSecurityForSelfAndOthersRestriction(DataService, Privileges.CSP_Data_StaffLoc_View_ForSelf, Fields.StaffKey, Privileges.CSP_Data_StaffLoc_View_ForOthers_MOSS, Privileges.CSP_Data_StaffLoc_View_ForOthers_MOSO, Fields.OfficeKey);

            var workingSet = StaffEntity.Instance.GetEmpty();
            StaffLocatorEntity.Instance.FillSchema(workingSet, false);
            StaffLocatorEntity.Instance.AddRelations(workingSet);

            var newDataSet = workingSet.Clone();

            var da = DataService.CreateDataAdapter(workingSet, "Staff");
            Expression query = Entities.Staff;
            // The standard office restriction is combined with the single staff key, so a user not
            // allowed to view that staff member gets no rows.
            da.FillFromQuery(newDataSet, query.Restrict(restriction & Fields.StaffKey == staffKey));

            var staffLocatorTable = newDataSet.Tables["Staff_Locator"];

            // Only Staff_Locator is cleared, so the status rows merged in during Initialize are
            // kept.
            _resultTable.Clear();

            // When the member has no locator row yet, one is created and saved right away. This
            // needs Initialize to have been called first, so that DataService is set.
            if (staffLocatorTable.Rows.Count == 0)
            {
                var entityTable = new StaffLocator(this, DataService);
                entityTable.CreateStaffLocator(staffKey);
                Update();
            }

            Merge(newDataSet);
        }
    }
}
