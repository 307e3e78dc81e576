// Missing class of this part, written from its callers in 044, 055 and 059.
using System;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public class AppointmentTypeOptionClickedEventArgs : EventArgs
    {
        public AppointmentTypeOptionClickedEventArgs(AppointmentTypeOption typeOption)
        {
            TypeOption = typeOption;
        }

        public AppointmentTypeOption TypeOption { get; private set; }
    }
}
