/*
 * Plain data holder for one calendar entry, with its kind, start and end, subject and all-day
 * flag. StoreId, EntryId and OwnerKey are kept as opaque strings; it has no behaviour.
 */
using System;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public class OutlookData
    {
        public OutlookDataType OutlookDataType { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Subject { get; set; }
        public bool AllDayEvent { get; set; }
        
        public string StoreId { get; set; }
        public string EntryId { get; set; }
        public string OwnerKey { get; set; }
    }
}
