/*
 * View contract with add, edit and delete events, plus methods to set edit availability, the
 * default button and the mode, and to prompt the user.
 */
using System;
using TelveTro.Common.Model.Controls;

namespace TelveTro.Common.Model.SetupView.AddEditDeleteControl
{
    public interface IAddEditDeleteView
    {
        event EventHandler Add;
        event EventHandler Edit;
        event EventHandler Delete;
        void SetEditModeAvailability(bool editable);
        void SetDefaultButton(bool useAddButton);
        void GoIntoAddMode();
        void GoIntoEditMode();
        CommonDialogResult ShowPrompt(MessageBoxEventArgs args);
    }
}
