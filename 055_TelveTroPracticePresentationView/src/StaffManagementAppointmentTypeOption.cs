/*
 * An appointment type for schedule items that is visible only when the current data service's
 * license enables staff management.
 */
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public class StaffManagementAppointmentTypeOption: ScheduleItemAppointmentTypeOption
    {  
        public override bool Visible 
        {
            get
            {
                return ServiceManager.CurrentDataService.License.IsStaffManagementEnabled;
            }
        }
    }
}
