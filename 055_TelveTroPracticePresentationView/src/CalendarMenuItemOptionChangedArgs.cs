// Missing class of this part, written from its callers in 044, 055 and 059.
using System;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// Both values are set once by the constructor and have private setters, so every handler reads
    /// the menu option and the day-from-timeline flag exactly as raised.
    /// </summary>
    public class CalendarMenuItemOptionChangedArgs : EventArgs
    {
        public CalendarMenuItemOptionChangedArgs(CalendarMenuItemOption calendarMenuItemOption, bool preventDayFromTimelineTransition)
        {
            CalendarMenuItemOption = calendarMenuItemOption;
            PreventDayFromTimelineTransition = preventDayFromTimelineTransition;
        }

        public CalendarMenuItemOption CalendarMenuItemOption { get; private set; }

        public bool PreventDayFromTimelineTransition { get; private set; }
    }
}
