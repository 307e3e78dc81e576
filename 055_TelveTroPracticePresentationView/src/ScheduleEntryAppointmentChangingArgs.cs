// Missing class of this part, written from its callers in 044, 055 and 059.
using System.ComponentModel;
using TelveTro.Common.Dates;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// A schedule entry being moved, resized or dropped on the calendar; a handler sets Cancel to refuse it.
    /// </summary>
    public class ScheduleEntryAppointmentChangingArgs : CancelEventArgs
    {
        public int ScheduleItemKey { get; set; }
        public int? ScheduleEntryKey { get; set; }
        public int ScheduleItemTypeKey { get; set; }
        public int StaffKey { get; set; }
        public int? OrignalStaffKey { get; set; }
        public System.DateTime StartDateTimeInclusiveLocal { get; set; }
        /// <summary>Length in minutes.</summary>
        public int Duration { get; set; }
        public int? ScheduleEntryScheduled { get; set; }
        public int? OriginalScheduleEntryScheduled { get; set; }
        public DateTimeRange DateTimeRange { get; set; }
        public bool IsLooselyScheduled { get; set; }
        public decimal? BudgetedHours { get; set; }
    }
}
