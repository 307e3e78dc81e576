using System.Data;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.AppCommon.ContextView
{
    /// <summary>
    /// Unlike EventHandler, this carries no event args, only the sender.
    /// </summary>
    public delegate void NavigationHandler(object sender);

    /// <summary>
    /// Marked not CLS compliant because it exposes grid event types that are themselves not CLS
    /// compliant.
    /// </summary>
    [System.CLSCompliant(false)]
    public interface IContextView : IBaseView
    {
        #region Events

        /// <summary>
        /// Fires when the view wants to add a record to the detail.
        /// <para>The presenter should handle this event and decide if the add is okay.</para>
        /// </summary>
        event System.EventHandler OnAdd;
        /// <summary>
        /// Fires when the view wants to edit a record on the detail.
        /// <para>The presenter should handle this event and decide if the edit is okay.</para>
        /// </summary>
        event System.EventHandler OnEdit;
        /// <summary>
        /// Fires when the view wants to delete a record on the detail.
        /// <para>The presenter should handle this event and do the delete if it's okay.</para>
        /// </summary>
        event System.EventHandler OnDelete;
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
        /// Fires after the Context List has been loaded. 
        /// </summary>
        event System.EventHandler OnLoad;
        /// <summary>
        /// Fires on the KeyUp event.  The View will fire this event when it receives a KeyUp event from the contextList.
        /// <para>The presenter should handle this event if this screen needs updating based on key navigation.</para>
        /// </summary>
        event NavigationHandler OnContextListKeyUpdate;

        /// <summary>
        /// Raised from the context list grid before its sort changes, so a handler can act before
        /// the new order is applied.
        /// </summary>
        event BeforeSortChangeEventHandler BeforeSortChange;

        /// <summary>
        /// Raised after the grid has re-sorted a band, so the active row and its key may have
        /// moved.
        /// </summary>
        event BandEventHandler AfterSortChange;
        #endregion

        #region Properties

        /// <summary>
        /// Sets the Context List Presenter for use by the view.
        /// </summary>
        ContextListPresenterBase ContextListPresenter { set; }

        /// <summary>
        /// Sets the data source for the context list.  Do this after setting the context list presenter.
        /// </summary>
        DataSet ContextListDataSet { set; }

        /// <summary>
        /// Sets the name of the context list.
        /// </summary>
        string ContextListName { set; }

        /// <summary>
        /// Sets the context list filter.
        /// </summary>
        string ContextListFilter { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Get the value of the primary key of the active record in the context list.
        /// </summary>
        /// <param name="keyColumnName">the name of the key column.</param>
        /// <returns>The value of the primary key of the active record.</returns>
        object GetActiveKey(string keyColumnName);

        /// <summary>
        /// Optionally retrieve the navigator key.
        /// </summary>
        /// <param name="keyColumnName">The name of the key column.</param>
        /// <param name="currentlyInAddMode">True if we are doing an add.</param>
        /// <returns>The value of the key.</returns>
        object GetActiveKey(string keyColumnName, bool currentlyInAddMode);

        /// <summary>
        /// Prepares the context list for adding a list item.
        /// </summary>
        void PrepareAddListItem();

        /// <summary>
        /// Cancels the context list item out of add mode.
        /// </summary>
        void CancelListItem();

        /// <summary>
        /// Selects the list item. <para>The presenter should fire a KeySelect event.</para>
        /// </summary>
        /// <param name="fieldName">The field name to search.</param>
        /// <param name="key">The key we're lookup up.  The field name and key are combined to lookup the object.</param>
        bool SelectListItem(string fieldName, object key);

        /// <summary>
        /// Updates the view state, enabled and read-only controls.
        /// </summary>
        /// <param name="bEnable">If we want it enabled.</param>
        void UpdateViewState(bool bEnable);

        /// <summary>
        /// A helper function to allow the view to see that we have unsaved data and that it's okay
        /// to finish and leave this screen.  If it's not okay to leave the record, the view will
        /// call the OnCancel event to allow the presenter to handle some state changes for right now.
        /// </summary>
        /// <returns>The answer to the question.</returns>
        bool OkayToLeaveCurrentRecord();

        /// <summary>
        /// A helper function to show or hide the done button.
        /// </summary>
        /// <param name="show">Show the done button.</param>
        /// <param name="alwaysEnabled">Set the button to always be enabled.</param>
        void ShowDoneButton(bool show, bool alwaysEnabled);

        /// <summary>
        /// A helper function to allow a user to manually sort the context list grid columns named in the invoking presenter.
        /// <para>The presenter will explicitly state which field name to sort.</para>
        /// </summary>
        /// <param name="fieldName">The name of the field to sort.</param>
        void ManualSort(string fieldName);

        /// <summary>
        /// A helper function to allow a user to manually sort the context list grid columns named in the invoking presenter.
        /// <para>The presenter will explicitly state which field name to sort.</para>
        /// </summary>
        /// <param name="fieldName">The name of the field to sort.</param>
        /// <param name="descending">Flag to indicate a descending sort.</param>
        void ManualSort(string fieldName, bool descending);

        /// <summary>
        /// Sets the Context List to the First Item
        /// <para>The View will manually set the context list to the first row</para>
        /// </summary>
        void SetToFirstItemInList();

        /// <summary>
        /// Sets the first tab to be selected when detail is loaded
        /// </summary>
        void SelectFirstTab();

        /// <summary>
        /// Sets the first control to be selected when detail is loaded
        /// </summary>
        void SelectFirstControl();
        #endregion
    }
}
