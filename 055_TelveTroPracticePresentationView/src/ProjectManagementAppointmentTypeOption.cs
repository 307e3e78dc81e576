/*
 * Appointment-type option that is visible only while the current data service's license enables
 * project management.
 */
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public class ProjectManagementAppointmentTypeOption : ScheduleItemAppointmentTypeOption
    {
        public override bool Visible
        {
            get { return ServiceManager.CurrentDataService.License.IsProjectManagementEnabled; }
        }
    }
}
