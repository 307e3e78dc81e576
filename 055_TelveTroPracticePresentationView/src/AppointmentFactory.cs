// Missing class of this part, written from its callers in 044, 055 and 059.
using System;
using System.Drawing;
using Infragistics.Win.UltraWinSchedule;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// Makes the calendar appointments for schedule items and entries and for Outlook items.
    /// </summary>
    public static class AppointmentFactory
    {
        /// <summary>
        /// A schedule item (or one of its entries) on the calendar. The end is inclusive; the
        /// colour is the Win32 colour of the entry's calendar category, if any.
        /// </summary>
        public static Appointment Create(DateTime startLocal, DateTime endInclusiveLocal, ScheduleItemType type, int scheduleItemKey,
            int? scheduleEntryKey, string description, string ownerKey, ScheduleItemDateType dateType, bool allDayEvent,
            int? scheduledMinutes, int? calendarCategoryKey, int? color)
        {
            var appointment = new ScheduleItemAppointment(startLocal, endInclusiveLocal, endInclusiveLocal.AddMinutes(1), allDayEvent, type,
                description, scheduleItemKey, dateType, scheduleEntryKey, scheduledMinutes, calendarCategoryKey);
            appointment.OwnerKey = string.IsNullOrEmpty(ownerKey) ? null : ownerKey;
            if (color.HasValue)
                appointment.BarColor = ColorTranslator.FromWin32(color.Value);
            return appointment;
        }

        /// <summary>An Outlook appointment or task, read-only on the calendar.</summary>
        public static Appointment CreateOutlookAppointment(OutlookData data)
        {
            Appointment appointment = data.OutlookDataType == OutlookDataType.Task
                ? new OutlookCalendarTask(data.Start, data.End, data.StoreId, data.EntryId)
                : new OutlookCalendarAppointment(data.Start, data.End, data.StoreId, data.EntryId);
            appointment.Subject = data.Subject;
            appointment.AllDayEvent = data.AllDayEvent;
            appointment.OwnerKey = string.IsNullOrEmpty(data.OwnerKey) ? null : data.OwnerKey;
            return appointment;
        }
    }
}
