// Missing class of this part, written from its callers in 044, 055 and 059.
using System;
using Infragistics.Win.UltraWinSchedule;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// An Outlook appointment shown on the calendar; it is opened in Outlook, not moved on the calendar.
    /// </summary>
    public class OutlookCalendarAppointment : Appointment, IOutlookCalendarAppointment
    {
        public OutlookCalendarAppointment(DateTime start, DateTime end, string storeId, string entryId)
            : base(start, end)
        {
            StoreId = storeId;
            EntryId = entryId;
        }

        public string StoreId { get; private set; }

        public string EntryId { get; private set; }
    }
}
