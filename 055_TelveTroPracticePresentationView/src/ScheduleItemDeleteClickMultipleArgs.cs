/*
 * Event data for deleting several schedule items at once: the affected containers and a Cancel
 * flag, both freely assignable.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public class ScheduleItemDeleteClickMultipleArgs : EventArgs
    {
        public bool Cancel { get; set; }
        public IEnumerable<ScheduleItemAppointmentContainer> Containers { get; set; }
    }
}
