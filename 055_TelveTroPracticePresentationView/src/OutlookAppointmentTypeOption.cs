// Missing class of this part, written from its callers in 044, 055 and 059.
using TelveTro.Common.Settings.Client;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// Outlook appointments (IsAppointment) or Outlook tasks.
    /// </summary>
    public class OutlookAppointmentTypeOption : AppointmentTypeOption
    {
        public OutlookAppointmentTypeOption(bool isAppointment)
        {
            IsAppointment = isAppointment;
        }

        public bool IsAppointment { get; private set; }

        public override void UpdateCalendarSettings(CalendarSettings calendarSettings)
        {
            if (IsAppointment)
                calendarSettings.OutlookAppointmentsChecked = Selected;
            else
                calendarSettings.OutlookTasksChecked = Selected;
        }
    }
}
