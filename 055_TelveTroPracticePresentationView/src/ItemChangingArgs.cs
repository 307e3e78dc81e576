/*
 * Event arguments that describe a proposed change to a calendar item: its local start and end, its
 * all-day flag and optional initial and new staff keys. Every property is settable, so a handler
 * can change the values or set Cancel before the sender reads them back.
 */
using System;

namespace TelveTro.Practice.Presentation.View.CalendarControls {
    public class ItemChangingArgs : EventArgs {
        /// <summary>
        /// Chains to the full constructor and leaves both staff keys null.
        /// </summary>
        public ItemChangingArgs(DateTime startDateLocalTime, DateTime endDateLocalTime, bool allDayEvent)
            : this(startDateLocalTime, endDateLocalTime, allDayEvent, null, null) {
        }

        public ItemChangingArgs(DateTime startDateLocalTime, DateTime endDateLocalTime, bool allDayEvent,
                                       string initialStaffKey, string newStaffKey) {
            Start = startDateLocalTime;
            End = endDateLocalTime;
            AllDayEvent = allDayEvent;
            InitialStaffKey = initialStaffKey;
            NewStaffKey = newStaffKey;
        }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public bool AllDayEvent { get; set; }

        public string InitialStaffKey { get; set; }
        public string NewStaffKey { get; set; }

        /// <summary>
        /// Not set by either constructor, so it starts as false.
        /// </summary>
        public bool Cancel { get; set; }
    }
}
