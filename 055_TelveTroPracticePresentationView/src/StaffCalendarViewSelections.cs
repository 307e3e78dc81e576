/*
 * Carries the staff calendar's pane selections: the base date range, item types and date type,
 * plus the staff rows chosen for display. The parameterless constructor leaves StaffModelList
 * null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public class StaffCalendarViewSelections: CalendarPaneSelections
    {
        public List<DataRow> StaffModelList { get; private set; }

        public StaffCalendarViewSelections(IDataService dataService, DateTime startDateLocalTime, DateTime endDateLocalTime,
            IEnumerable<AppointmentTypeOption> items, List<DataRow> staffModelList, ScheduleItemDateType dateType):
            base(dataService, startDateLocalTime, endDateLocalTime, items, dateType)
        {
            StaffModelList = staffModelList;
        }

        public StaffCalendarViewSelections()
        {
        }
    }
}
