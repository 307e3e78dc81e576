// Missing class of this part, written from its callers in 044, 055 and 059.
using System;
using System.Collections.Generic;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// What a calendar pane asks to load: the date range, the item kinds shown, the date type and
    /// (when only one item is being refreshed) its key.
    /// </summary>
    public class CalendarPaneSelections
    {
        public CalendarPaneSelections(IDataService dataService, DateTime startDateLocalTime, DateTime endDateLocalTime,
            IEnumerable<AppointmentTypeOption> items, ScheduleItemDateType dateType)
        {
            DataService = dataService;
            StartDateLocalTime = startDateLocalTime;
            EndDateLocalTime = endDateLocalTime;
            Items = items;
            DateType = dateType;
        }

        public CalendarPaneSelections()
        {
        }

        public IDataService DataService { get; private set; }

        public DateTime StartDateLocalTime { get; private set; }

        public DateTime EndDateLocalTime { get; private set; }

        public IEnumerable<AppointmentTypeOption> Items { get; set; }

        public ScheduleItemDateType DateType { get; private set; }

        /// <summary>Null to load every item; else the one schedule item being refreshed.</summary>
        public int? ScheduleItemKey { get; set; }
    }
}
