/*
 * Sets the base contract for schedule item views: a load event, error display, committing pending
 * edits and an error check. It also has a read-only switch, a data-changed notification, and a
 * warning prompt that returns the user's choice.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public interface IScheduleItemBaseView
    {
        event EventHandler<EventArgs> OnLoadView;
        void DisplayError(string errorInformation);
        void EndCurrentEdit();
        bool HasErrors();

        bool ReadOnly { get; set; }
        
        event PropertyChangedEventHandler DataChanged;
        DialogResult ShowWarningMessage(string message, MessageBoxButtons buttons, MessageBoxIcon icon);
    }
}
