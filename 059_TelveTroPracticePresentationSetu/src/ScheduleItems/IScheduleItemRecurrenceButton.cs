/*
 * Defines a recurrence button with a click event, a recurring flag and access to its form.
 */
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public interface IScheduleItemRecurrenceButton
    {
        event EventHandler<EventArgs> OnButtonClick;
        bool Recurring { get; set; }

        Form FindForm();
    }
}
