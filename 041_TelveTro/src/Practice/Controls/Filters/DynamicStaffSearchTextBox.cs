using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Controls.Filters
{
    /// <summary>
    /// Advanced-filter staff picker: a staff search box plus the choice "Logged In Staff", which
    /// fills in the signed-in user's staff id.
    /// </summary>
    public class DynamicStaffSearchTextBox : FilterDynamicStaffSearchTextBox<Grid.StaffSearchTextBox>
    {
        protected override string CurrentStaffId
        {
            get
            {
                var dataService = ServiceManager.CurrentDataService as ICommonDataService;
                return dataService?.Authorization?.StaffId;
            }
        }
    }
}
