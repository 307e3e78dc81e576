// Missing class of this part, written from its callers in 044.
using System;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// Lets a handler refuse a change (for example unselecting a calendar option while data is loading).
    /// </summary>
    public class CancelableEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }
}
