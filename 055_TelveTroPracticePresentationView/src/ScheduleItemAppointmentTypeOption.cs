/*
 * Appointment-type option bound to one ScheduleItemType. UpdateCalendarSettings copies the
 * option's Selected state into the checked flag for that type in the given calendar settings.
 */
using System;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public class ScheduleItemAppointmentTypeOption : AppointmentTypeOption
    {
        /// <summary>
        /// Until it is set, Type holds the enum's zero value.
        /// </summary>
        public ScheduleItemType Type { get; set; }

        /// <summary>
        /// Each handled type writes exactly one flag, and a Type with no case leaves the settings
        /// unchanged. For example, Type PracticeTask with Selected false sets PracticeTasksChecked
        /// to false.
        /// </summary>
        public override void UpdateCalendarSettings(CalendarSettings calendarSettings)
        {
            switch (Type)
            {
                case ScheduleItemType.PracticeAppointment:
                    calendarSettings.PracticeAppointmentsChecked = Selected;
                    break;
                case ScheduleItemType.PracticeTask:
                    calendarSettings.PracticeTasksChecked = Selected;
                    break;
                case ScheduleItemType.ToDo:
                    calendarSettings.ToDoChecked = Selected;
                    break;
                case ScheduleItemType.Meeting:
                    calendarSettings.MeetingsChecked = Selected;
                    break;
                case ScheduleItemType.ScheduledBenefit:
                    calendarSettings.ScheduledBenefitChecked = Selected;
                    break;
                // Scheduled calls map to the phone-call flag.
                case ScheduleItemType.ScheduledCall:
                    calendarSettings.ScheduledPhoneCallChecked = Selected;
                    break;
                case ScheduleItemType.CPECourse:
                    calendarSettings.CPECourseChecked = Selected;
                    break;
            }
        }
    }
}
