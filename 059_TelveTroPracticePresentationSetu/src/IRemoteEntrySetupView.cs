/*
 * Defines a modal dialog for remote time entry setup. Extending IWin32Window lets it be passed as
 * the owner of child dialogs. It raises OK, cancel, filter, toggle and load events, and exposes
 * the enabled flag, an optional filter key and two label texts.
 */
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup
{
    public interface IRemoteEntrySetupView : IWin32Window
    {
        event EventHandler<EventArgs> OKButtonClicked;

        event EventHandler<EventArgs> CancelButtonClicked;

        event EventHandler<EventArgs> FilterChangeButtonClicked;

        event EventHandler<EventArgs> RemoteTimeEntryEnabledChanged;

        event EventHandler<EventArgs> LoadView;

        bool RemoteTimeEntryEnabled { get; set; }
        int? FilterKey { get; set; }
        string InstructionText { get; set; }
        string ClientFilterLabelText { get; set; }

        DialogResult ShowDialog(IWin32Window owner);
        void SetDialogResult(DialogResult result);
    }
}
