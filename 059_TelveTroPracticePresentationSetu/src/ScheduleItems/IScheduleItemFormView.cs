/*
 * Defines the modal form that hosts a schedule item editor. It raises OK, cancel, load and
 * call-now events, and holds the main tab control and the save presenter of the current editor. It
 * can also be set read-only or marked as opened for deletion.
 */
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public interface IScheduleItemFormView : IWin32Window
    {
        event EventHandler<EventArgs> OkButtonClicked;
        event EventHandler<EventArgs> CancelButtonClicked;
        event EventHandler<EventArgs> LoadView;
        DialogResult ShowDialog(IWin32Window owner);

        void SetDialogResult(DialogResult result);
        Control MainTabControl { get; set; }
        /// <summary>
        /// Any IScheduleItemSave implementation fits here, so the form can save or delete whichever
        /// item type it hosts.
        /// </summary>
        IScheduleItemSave ScheduleItemSavePresenter { get; set; }
        bool CallNowButtonVisible { get; set; }
        bool CallNowButtonEnabled { get; set; }
        event EventHandler<EventArgs> OnCallNowButtonClicked;

        void ReadOnly(bool canEdit);
        bool OpenedForDeletion{ get; set; }
    }
}
