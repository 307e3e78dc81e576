/*
 * Event data carrying, as a string, the key of the calendar owner that was deleted.
 */
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public class CalendarOwnerDeletedArgs : EventArgs
    {
        public CalendarOwnerDeletedArgs(string ownerKey)
        {
            OwnerKey = ownerKey;
        }

        public string OwnerKey { get; private set; }
    }
}
