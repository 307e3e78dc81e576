using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataSharing;

namespace TelveTro.Common.Controls.Setup {
    /// <summary>
    /// The actions that can be see by the EditSequencer
    /// </summary>
    public enum EditSequencerAction {
        /// <summary>
        /// Control is creating a new record
        /// </summary>
        Adding,
        /// <summary>
        /// Control wants to create a new record
        /// </summary>
        Add,
        /// <summary>
        /// Control has created a record
        /// </summary>
        Added,
        /// <summary>
        /// Control is making edits on an existing record
        /// </summary>
        Editing,
        /// <summary>
        /// Control want to edit on an existing record
        /// </summary>
        Edit,
        /// <summary>
        /// Control has edited a record
        /// </summary>
        Edited,
        /// <summary>
        /// Control is performing a delete
        /// </summary>
        Deleting,
        /// <summary>
        /// Control wants to delete a record
        /// </summary>
        Delete,
        /// <summary>
        /// Control has deleted a record
        /// </summary>
        Deleted,
        /// <summary>
        /// Control is performing a save operation
        /// </summary>
        Saving,
        /// <summary>
        /// Control wants to save a record
        /// </summary>
        Save,
        /// <summary>
        /// Control has performed a save operation
        /// </summary>
        Saved,
        /// <summary>
        /// Control is reverting back to the original state that they record was in before any edits
        /// </summary>
        Undoing,
        /// <summary>
        /// Control wants to revert edits
        /// </summary>
        Undo,
        /// <summary>
        /// Control has successfully revert edits
        /// </summary>
        Undone,
        /// <summary>
        /// Cancel any pending edits
        /// </summary>
        CancelPendingEdits,
        /// <summary>
        /// Control is done making edits so end the edits
        /// </summary>
        EndPendingEdits,
        /// <summary>
        /// Control is loading a record
        /// </summary>
        Loading,
        /// <summary>
        /// Control wants to load a record
        /// </summary>
        Load,
        /// <summary>
        /// Control has loaded a record
        /// </summary>
        Loaded,
        /// <summary>
        /// No action
        /// </summary>
        None = -1,
    };

    /// <summary>
    /// Confirmation values ask before an operation, while Canceled and Failed report its outcome.
    /// Save and delete each have all three.
    /// </summary>
    public enum EditSequencerPromptReason {
        /// <summary>
        /// The user should be prompted in the save operation.
        /// </summary>
        SaveConfirmation,
        /// <summary>
        /// Indicates that the save operation was canceled.
        /// </summary>
        SaveCanceled,
        /// <summary>
        /// Indicates that the save operation failed.
        /// </summary>
        SaveFailed,
        /// <summary>
        /// The user should be prompted in the delete operation.
        /// </summary>
        DeleteConfirmation,
        /// <summary>
        /// Indicates that the delete operation was canceled.
        /// </summary>
        DeleteCanceled,
        /// <summary>
        /// Indicates that the delete operation failed.
        /// </summary>
        DeleteFailed,
    }

    public delegate void IdentifyEventHandler(object sender, IdentifyEventArgs e);

    /// <summary>
    /// EditSequencerAction gives each operation three forms: Saving (in progress), Save (requested)
    /// and Saved (done). Add, Edit, Delete, Undo and Load follow the same pattern, and
    /// CancelPendingEdits and EndPendingEdits stand alone. Its values are implicit, 0 to 20 in
    /// order.
    /// </summary>
    public delegate void EditSequencerEventHandler(object sender, EditSequencerEventArgs e);

    public delegate void EditSequencerPromptEventHandler(object sender, EditSequencerPromptEventArgs e);

    /// <summary>
    /// Load and cancel notifications use their own argument types, separate from
    /// EditSequencerEventArgs.
    /// </summary>
    public delegate void EditSequencerLoadEventHandler(object sender, EditSequencerLoadEventArgs e);

    public delegate void EditSequencerCancelEventHandler(object sender, EditSequencerCancelEventArgs e);
}
