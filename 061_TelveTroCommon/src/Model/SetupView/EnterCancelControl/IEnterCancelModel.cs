/*
 * Model contract behind an enter/cancel control: flags for adding, saving and which actions are
 * allowed, page navigation, and the enter, cancel and done operations, plus events for the default
 * button and prompts.
 */
using System;
using TelveTro.Common.Model.Controls;

namespace TelveTro.Common.Model.SetupView.EnterCancelControl
{
    public interface IEnterCancelModel
    {
        event EventHandler SetDefaultButton;
        event EventHandler<MessageBoxEventArgs> ShowPromptToUser;

        bool IsAdding { get; }
        bool PerformingSave { get; }
        bool CanSave { get; set; }
        bool CanCancel { get; set; }
        bool CanAnythingBeDone { get; }

        void PageUp();
        void PageDown();
        void Enter();
        void Cancel(bool cancelHasFocus, bool causedByFiltering);
        void Done();
    }
}
