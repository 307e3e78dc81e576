// Missing class of this part, written from its callers in 044, 055 and 059.
using System;
using TelveTro.Common.Settings.Client;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// One kind of item the calendar can show (a check box in the options pane).
    /// </summary>
    public abstract class AppointmentTypeOption
    {
        public bool Selected { get; set; }

        public Func<string> GetText { get; set; }

        public int TopVerticalPosition { get; set; }

        /// <summary>False hides the option (its feature is not licensed).</summary>
        public virtual bool Visible => true;

        /// <summary>
        /// Stores the Selected flag in the matching calendar setting.
        /// </summary>
        public abstract void UpdateCalendarSettings(CalendarSettings calendarSettings);
    }
}
