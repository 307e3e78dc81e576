/*
 * Drives a setup view's edit state through CAB event broker topics. It listens for main-view load,
 * post-save, load-item, cancel and default-focus events, and publishes edit-state, page up/down,
 * add-mode and selection-key requests. Perpetual edit and add settings, the current row and the
 * one-shot resume flag all live on the RecordControllerHelper. The automatic add flow has two
 * steps: EvaluateAutomaticAddMode asks the helper to prepare for loading, and the helper later
 * calls back through ActionDataHasBeenLoaded into DataHasBeenLoaded. Most handlers do nothing
 * until AddEditDeleteModel has been injected from state.
 */
#region

using System;
using System.ComponentModel;
using System.Data;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.Controls.SetupView.AddEditDeleteControl;
using TelveTro.Common.Controls.SetupView.EnterCancelControl;
using TelveTro.Common.Model.SetupView.AddEditDeleteControl;
using TelveTro.Common.Model.SetupView.EnterCancelControl;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.ObjectBuilder;

#endregion

namespace TelveTro.Common.Model.SetupView.Controllers
{
    public class RecordController : IDisposable
    {
        #region Methods

        #region Constructors

        public RecordController(EditStateChangeOptions editStateChangeOptions, RecordControllerHelper recordControllerHelper)
        {
            _editStateChangeOptions = editStateChangeOptions;
            _recordControllerHelper = recordControllerHelper;
            // Hooks the helper's load callback to this instance, so a helper that invokes
            // ActionDataHasBeenLoaded after loading starts the automatic add evaluation here.
            _recordControllerHelper.ActionDataHasBeenLoaded = DataHasBeenLoaded;
        }

        #endregion

        #endregion

        #region Events

        [EventPublication("Edit state change", PublicationScope.WorkItem)]
        public event EventHandler<EditStateChangeEventArgs> CabEditStateChange;

        [EventPublication("Handling page up/down feature", PublicationScope.WorkItem)]
        public event EventHandler<DataRequestEventArgs<bool>> CabHandlingPageUpDownFeature;

        [EventPublication("Go into Add mode", PublicationScope.WorkItem)]
        public event EventHandler CabGoIntoAddMode;

        [EventPublication("Automatic Add Request", PublicationScope.WorkItem)]
        public event EventHandler<DataRequestEventArgs<bool>> CabAutomaticAddRequest;

        [EventPublication("Search results get current selection key")]
        public event EventHandler<DataRequestEventArgs<object>> CabSearchResultsGetCurrentSelectionKey;

        #endregion

        #region Event Handling

        #region OnCabMainViewLoad

        [EventSubscription("Main view loaded")]
        public virtual void OnCabMainViewLoad(object sender, EventArgs e)
        {
            ChangeEditState();
        }

        #endregion

        #region Entity Changes (as a result of user actions)

        [EventSubscription("Post save item")]
        public virtual void CabEnterCancelPostSaveItem(object sender, PostSaveEventArgs e)
        {
            // EnterCancelPostSaveItem event has been raised

            if (AddEditDeleteModel == null)
            {
                return;
            }

            // The resume flag is one-shot: it is cleared straight after use, so only the next save
            // returns to edit mode. It also takes precedence over the add-mode update below.
            if (ResumeEditModeAfterNextSave)
            {
                AddEditDeleteModel.UpdateEditModeAfterSave(ResumeEditModeAfterNextSave);
                ResumeEditModeAfterNextSave = false;
                return;
            }

            // Add mode is only adjusted after a save the user asked for on a record that was being
            // added, and PerpetualAddMode decides whether adding continues.
            if (e.IsAdding && e.UserRequestedSave)
            {
                AddEditDeleteModel.UpdateAddModeAfterSave(PerpetualAddMode);
            }
        }

        [EventSubscription("Load item")]
        public void OnLoadItem(object sender, EventArgs e)
        {
            // LoadItem event has been raised, this is typically coming from a search form 
            // where someone has selected one from teh search results

            if (AddEditDeleteModel == null)
            {
                return;
            }

            // With no EnterCancelModel in state, the load is treated as not happening during a
            // save.
            bool performingSave = false;

            if (EnterCancelModel != null)
            {
                performingSave = EnterCancelModel.PerformingSave;
            }

            // In perpetual edit mode, and outside a save, the item goes straight into edit if
            // search results report a real key (not null or DBNull) and the current row is not a
            // newly added row. This path returns before ChangeEditState is raised.
            if (PerpetualEditMode && !performingSave)
            {
                EventHandler<DataRequestEventArgs<object>> handler = CabSearchResultsGetCurrentSelectionKey;

                if (handler != null)
                {
                    var drea = new DataRequestEventArgs<object>();
                    handler(this, drea);

                    DataRow cdr = _recordControllerHelper.CurrentDataRow;
                    if (drea.Data != null && drea.Data != DBNull.Value && (cdr == null || cdr.RowState != DataRowState.Added))
                    {
                        AddEditDeleteModel.EditItem();
                        return;
                    }
                }
            }

            ChangeEditState();
        }

        #endregion Entity Changes (as a result of user actions)

        #region INTERNALLY GENERATED EDIT STATE CHANGES

        [EventSubscription("Evaluate automatic Add mode")]
        public void CabEvaluateAutomaticAddMode(object sender, EventArgs e)
        {
            EvaluateAutomaticAddMode();
        }

        [EventSubscription("Cancel clicked")]
        public void CabEnterCancelCancelClicked(object sender, CancelClickedEventArgs e)
        {
            //CancelClicked event has been raised

            if (AddEditDeleteModel == null)
            {
                return;
            }

            // Cancelling out of an edit in perpetual edit mode puts the item straight back into
            // edit mode.
            if (PerpetualEditMode && !e.WasInAddMode)
            {
                AddEditDeleteModel.EditItem();
                return;
            }

            // Only the Always setting restarts adding after an add is cancelled;
            // WhenThereAreNoRecords does not.
            if (AutomaticAddMode == AutomaticAddMode.Always && e.WasInAddMode)
            {
                InitiateAutomaticAddMode();
            }
        }

        #endregion INTERNALLY GENERATED EDIT STATE CHANGES

        [EventSubscription("Item detail set default focus")]
        public void CabItemDetailSetDefaultFocus(object sender, HandledEventArgs e)
        {
            // In perpetual edit mode this marks the focus request handled if no earlier subscriber
            // already did.
            if ((PerpetualEditMode && !e.Handled))
            {
                e.Handled = true;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Injected by name from this or an ancestor work item.
        /// </summary>
        [Dependency(Name = "ItemNames.SetupView.AutmaticAddModeItem", SearchMode = SearchMode.Up)]
        public AutomaticAddMode AutomaticAddMode { get; set; }

        [State]
        public IEnterCancelModel EnterCancelModel { get; set; }

        [State]
        public IAddEditDeleteModel AddEditDeleteModel { get; set; }

        private bool PerpetualEditMode
        {
            get
            {
                return _recordControllerHelper.PerpetualEditMode;
            }
        }

        private bool PerpetualAddMode
        {
            get
            {
                return _recordControllerHelper.PerpetualAddMode;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Page up/down subscribers are asked first so that their answer can travel inside the
        /// edit-state change event, together with perpetual edit mode and this controller's
        /// options.
        /// </summary>
        protected void ChangeEditState()
        {
            var hpug = new DataRequestEventArgs<bool>();

            EventHandler<DataRequestEventArgs<bool>> eventHandler = CabHandlingPageUpDownFeature;
            if (eventHandler != null)
            {
                eventHandler(this, hpug);
            }

            EventHandler<EditStateChangeEventArgs> handler = CabEditStateChange;

            if (handler != null)
            {
                handler(this, new EditStateChangeEventArgs(_recordControllerHelper.PerpetualEditMode, _editStateChangeOptions, hpug.Data));
            }
        }

        protected void EvaluateAutomaticAddMode()
        {
            _recordControllerHelper.PrepareForDataBeingLoaded();
        }

        /// <summary>
        /// Called by the helper through ActionDataHasBeenLoaded once data is loaded; the Off
        /// setting suppresses automatic adding entirely.
        /// </summary>
        public void DataHasBeenLoaded(object e)
        {
            if (AutomaticAddMode != AutomaticAddMode.Off)
            {
                InitiateAutomaticAddMode();
            }
        }

        private void InitiateAutomaticAddMode()
        {
            bool recordsExist = RecordsExist();

            // Always gives true; WhenThereAreNoRecords gives true only with no non-filtered
            // records. For example, with that setting and three records the answer is false.
            bool autoAddAnswer = AutomaticAddMode == AutomaticAddMode.Always ||
                                  ((recordsExist == false) && AutomaticAddMode == AutomaticAddMode.WhenThereAreNoRecords);

            EventHandler<DataRequestEventArgs<bool>> handler = CabAutomaticAddRequest;

            // Subscribers receive the computed answer and may set Data to true, but cannot
            // override a true answer, because the check below ORs both values.
            var inventedArgs = new DataRequestEventArgs<bool>(autoAddAnswer);

            if (handler != null)
            {
                handler(this, inventedArgs);
            }

            if (autoAddAnswer || inventedArgs.Data)
            {
                EventHandler handlerTwo = CabGoIntoAddMode;
                if (handlerTwo != null)
                {
                    handlerTwo(this, EventArgs.Empty);
                }
            }
        }

        private bool RecordsExist()
        {
            // Requires the helper to supply a SearchResultsModel, since the base helper returns
            // none.
            return _recordControllerHelper.SearchResultsModel.HasNonFilteredRecords;
        }

        #endregion

        #region IDisposable Members

        ~RecordController()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposal only records that it happened; later calls return early and nothing is
        /// released.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
            if (_alreadyDisposed)
            {
                return;
            }

            _alreadyDisposed = true;
        }

        #endregion

        #region Fields

        private readonly EditStateChangeOptions _editStateChangeOptions;
        private readonly RecordControllerHelper _recordControllerHelper;
        private bool _alreadyDisposed;

        /// <summary>
        /// Kept on the helper, so the flag's value belongs to the helper rather than to this
        /// controller.
        /// </summary>
        private bool ResumeEditModeAfterNextSave
        {
            get
            {
                return _recordControllerHelper.ResumeEditModeAfterNextSave;
            }
            set
            {
                _recordControllerHelper.ResumeEditModeAfterNextSave = value;
            }
        }

        #endregion
    }
}
