/*
 * Model contract for add, edit and delete: it reports which actions are allowed, performs them,
 * and updates add and edit mode after a save. Its events ask the view to change mode, set its
 * default button or prompt the user, and let handlers evaluate whether each action is allowed.
 */
using System;
using TelveTro.Common.Model.Controls;
using TelveTro.Common.SetupView;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Common.Model.SetupView.AddEditDeleteControl
{
    public interface IAddEditDeleteModel
    {
        event EventHandler<DataEventArgs<bool>> SetDefaultButton;
        event EventHandler GoIntoAddMode;
        event EventHandler GoIntoEditMode;
        event EventHandler<MessageBoxEventArgs> ShowPromptToUser;
        event EventHandler<EvaluateCanAddEditDeleteEventArgs> EvaluateCanBeAdded;
        event EventHandler<EvaluateCanAddEditDeleteEventArgs> EvaluateCanBeEdited;
        event EventHandler<EvaluateCanAddEditDeleteEventArgs> EvaluateCanBeDeleted;

        bool CanBeAdded { get; }
        bool CanBeEdited { get; }
        bool CanAnythingBeDone { get; }
        bool NeedToBeAbleToEdit { get; }
        bool CanBeDeleted { get; }

        void AddItem();
        void EditItem();
        void DeleteItem();
        void UpdateAddModeAfterSave(bool perpetualAddMode);
        void UpdateEditModeAfterSave(bool enterEditMode);
    }
}
