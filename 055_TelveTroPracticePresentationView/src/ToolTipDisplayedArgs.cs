/*
 * Carries tooltip event data: the tooltip object, optional schedule item, entry and staff keys,
 * and a staff description.
 */
using System;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public class ToolTipDisplayedArgs : EventArgs
    {
        public object UltraToolTipInfo { get; set; }
        public int? ScheduleItemKey { get; set; }
        public int? ScheduleEntryKey { get; set; }
        public int? StaffKey { get; set; }
        public string StaffDescription { get; set; }
    }
}
