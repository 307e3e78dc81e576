/*
 * Adds the Outlook Item being changed to the item-change arguments. Because the class is internal,
 * only this assembly can raise or handle it with the item alongside the times and staff keys.
 */
using System;
using TelveTro.Common.Office.Outlook;

namespace TelveTro.Practice.Presentation.View.CalendarControls {
    internal class OutlookItemChangingArgs : ItemChangingArgs {
        public Item OutlookItem { get; set; }

        /// <summary>
        /// Chains to the full constructor with null initial and new staff keys.
        /// </summary>
        public OutlookItemChangingArgs(Item outlookItem, DateTime start, DateTime end, bool allDayEvent)
            : this(outlookItem, start, end, allDayEvent, null, null) {
        }

        public OutlookItemChangingArgs(Item outlookItem, DateTime start, DateTime end, bool allDayEvent,
                                       string initialStaffKey, string newStaffKey)
            : base(start, end, allDayEvent, initialStaffKey, newStaffKey) {
            OutlookItem = outlookItem;
        }
    }
}
