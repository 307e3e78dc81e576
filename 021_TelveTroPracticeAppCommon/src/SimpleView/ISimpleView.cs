using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Practice.AppCommon.SimpleView
{
    /// <summary>
    /// Contract for a single-record edit screen with no context list, so there is no add, edit,
    /// delete, navigation or sort, only enter, cancel, done and save.
    /// </summary>
    public interface ISimpleView : IBaseView
    {
        /// <summary>
        /// Fires when the view wants to save the record before leaving this view.
        /// </summary>
        event System.EventHandler<CancelEventArgs> OnSaveRecord;

        /// <summary>
        /// Fires when the view enters the detail edit mode.
        /// <para>The presenter should handle this event if it needs to apply formatting, etc.</para>
        /// </summary>
        event System.EventHandler OnEnter;

        /// <summary>
        /// Fires when the view wants to cancel the detail edit mode.
        /// <para>The presenter should handle this event if it needs to do something for its state or certain workspaces.</para>
        /// </summary>
        event System.EventHandler OnCancel;

        /// <summary>
        /// Fires when the view wants to finish the edit mode with a save.
        /// <para>The presenter should handle this event if it's okay with the current data, save if so.</para>
        /// </summary>
        event System.EventHandler OnDone;

        /// <summary>
        /// Fires after the View has been loaded. 
        /// </summary>
        event System.EventHandler OnLoad;

        #region Properties

        /// <summary>
        /// Controls whether the pane holding the Enter and Cancel buttons is shown, and can also be
        /// read back.
        /// </summary>
        bool ShowEnterCancelPane { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Updates the view state, enabled and read-only controls.
        /// </summary>
        /// <param name="bEnable">If we want it enabled.</param>
        void UpdateViewState(bool bEnable);

        #endregion
    }
}
