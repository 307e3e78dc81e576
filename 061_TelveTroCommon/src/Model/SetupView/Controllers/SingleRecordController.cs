#region

using System;
using TelveTro.Common.Controls.SetupView.AddEditDeleteControl;
using TelveTro.Common.Controls.SetupView.EnterCancelControl;
using TelveTro.Common.Model.SetupView.SearchResultsControl;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.ObjectBuilder;

#endregion

namespace TelveTro.Common.Model.SetupView.Controllers
{
    /// <summary>
    /// Adapts the record controller to a single-record screen. It sets the enter/cancel default
    /// button after view load and enables save and cancel when the dirty flag turns on. After an
    /// undo with no selection it starts a new add, and it re-raises the edit state after undo and
    /// save. SearchResultsModel and EnterCancelView come from work item state and throw
    /// DependencyMissingException when absent.
    /// </summary>
    public class SingleRecordController : RecordController
    {
        #region Methods

        #region Constructors

        public SingleRecordController(EditStateChangeOptions editStateChangeOptions, RecordControllerHelper recordControllerHelper)
            : base(editStateChangeOptions, recordControllerHelper)
        {
        }

        #endregion

        #endregion

        #region Event Handling

        public override void OnCabMainViewLoad(object sender, EventArgs e)
        {
            // The base raises the edit-state change first; the default button is set afterwards.
            base.OnCabMainViewLoad(sender, e);

            EnterCancelView.SetDefaultButton();
        }

        [EventSubscription("Dirty flag changed")]
        public void OnCabDirtyFlagChanged(object sender, DataEventArgs<bool> e)
        {
            // Only a change to dirty enables the buttons; a change back to clean leaves them as
            // they are.
            if (e.Data == true)
            {
                EnterCancelModel.CanCancel = true;
                EnterCancelModel.CanSave = true;
            }
        }

        [EventSubscription("Post undo item changes")]
        public void OnCabEnterCancelPostUndoItem(object sender, EventArgs e)
        {
            // With nothing selected after an undo, a new item is added with save and cancel
            // disabled until the dirty flag enables them again.
            if (SearchResultsModel.CurrentSelectionKey == null)
            {
                AddEditDeleteModel.AddItem();
                EnterCancelModel.CanCancel = false;
                EnterCancelModel.CanSave = false;
            }

            ChangeEditState();
        }

        public override void CabEnterCancelPostSaveItem(object sender, PostSaveEventArgs e)
        {
            // EnterCancelPostSaveItem event has been raised

            base.CabEnterCancelPostSaveItem(sender, e);

            // Runs even when the base handler returned early because no AddEditDeleteModel was
            // present.
            ChangeEditState();
        }

        #endregion

        #region Properties

        private ISearchResultsModelBase _searchResultsModel;
        private IEnterCancelView _enterCancelView;

        [State]
        public ISearchResultsModelBase SearchResultsModel
        {
            get
            {
                // Fails loudly instead of returning null when the state entry was never injected.
                if (_searchResultsModel == null)
                {
                    throw new DependencyMissingException("ISearchResultsModel expected in state");
                }

                return _searchResultsModel;
            }
            set
            {
                _searchResultsModel = value;
            }
        }

        [State]
        public IEnterCancelView EnterCancelView
        {
            get
            {
                if (_enterCancelView == null)
                {
                    throw new DependencyMissingException("IEnterCancelView expected in state");
                }

                return _enterCancelView;
            }
            set
            {
                _enterCancelView = value;
            }
        }

        #endregion
    }
}
