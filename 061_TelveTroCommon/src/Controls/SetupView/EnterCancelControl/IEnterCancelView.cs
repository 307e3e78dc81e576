/*
 * View contract for enter, cancel and done: it raises their click events, sets its default button,
 * triggers cancel itself and shows prompts that return a dialog result.
 */
using System;
using TelveTro.Common.Model.Controls;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Common.Controls.SetupView.EnterCancelControl
{
    public interface IEnterCancelView
    {
        event EventHandler EnterClick;
        event EventHandler<DataEventArgs<bool>> CancelClick;
        event EventHandler DoneClick;
        void SetDefaultButton();
        void ClickCancelButton();
        CommonDialogResult ShowPrompt(MessageBoxEventArgs args);
    }
}
