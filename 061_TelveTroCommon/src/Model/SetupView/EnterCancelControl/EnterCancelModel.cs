/*
 * Coordinates the Enter, Cancel and Done actions of a setup view around one shared DataSet,
 * talking to the rest of the screen only through globally published and subscribed CAB events.
 * Save decides from the dirty flag, add mode and the user's answer whether to undo, do nothing or
 * call PerformSave. PerformSave lets Saving subscribers veto or restart, then OnSave either defers
 * to a subscriber, folds detail-screen changes into the main dataset, or saves a copy through
 * DatabaseSaveAction and merges it back. The dirty flag is fed by DataTable change handlers hooked
 * in WatchForUberDataSetChanges and is frozen while _suspendDirtyFlagChanges is true, which Undo
 * uses around its own rollback. CanSave and CanCancel follow the add, edit, save and undo events,
 * gated by PerpetualEditMode.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SetupView.AddEditDeleteControl;
using TelveTro.Common.Controls.SetupView.EnterCancelControl;
using TelveTro.Common.DataService;
using TelveTro.Common.Model.Controls;
using TelveTro.Common.Model.SetupView.TriadBaseClasses;
using TelveTro.Common.SetupView;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Common.Model.SetupView.EnterCancelControl
{
    public class EnterCancelModel : TriadModelBase, IEnterCancelModel, ISetupViewSavingModel
    {
        #region Member Variables

        /// <summary>
        /// Set by PageUp/PageDown so the next selection change saves without a confirmation prompt;
        /// CabSelectionChanging resets it after its Save call.
        /// </summary>
        private bool _navigatingDueToPageUpDownFeature;
        /// <summary>
        /// Dataset whose tables currently carry the change handlers, kept so they can be unhooked
        /// before another dataset is watched.
        /// </summary>
        private DataSet _lastKnownDS;
        private bool _canSave;
        private bool _canCancel;
        /// <summary>
        /// Passed to Saving subscribers as RestartSave so they can rerun the save later; only Enter
        /// sets it, and every other save entry point clears it so a stale restart action is never
        /// handed out.
        /// </summary>
        private Action _continueSaveWork;
        /// <summary>
        /// Backing field for IsDirty; Save writes it directly after a successful save so the write
        /// cannot be dropped by the suspend flag.
        /// </summary>
        private bool _isDirty;
        private readonly ICommonDataService _dataService;
        /// <summary>
        /// Main dataset that Undo rejects and OnSave saves; only ever set through the UberDataSet
        /// setter, which rejects null.
        /// </summary>
        private DataSet _uberDataSet;
        /// <summary>
        /// Re-entrancy guard: while true, Undo returns true at once and CabSelectionChanging
        /// ignores selection changes raised by the undo itself.
        /// </summary>
        private bool _inUndo;
        /// <summary>
        /// Drives the flags computed at the start of Save and the UserRequestedSave value sent
        /// after a save.
        /// </summary>
        protected enum CauseOfSave
        {
            SelectionChange,
            EnterButtonClick,
            DoneButtonClick,
            CausedByViewChanging
        }

        /// <summary>
        /// Chooses whether Save asks the user with a Yes/No/Cancel box before saving.
        /// </summary>
        protected enum SavePrompt
        {
            None,
            ShowConfirmationPrompt
        }

        /// <summary>
        /// Callers treat NoChangesToSave and SaveSucceeded as permission to continue;
        /// TreatSaveAsCancel comes only from a Saving subscriber and makes Enter run Cancel.
        /// </summary>
        protected enum SaveResults
        {
            NoChangesToSave,
            SaveSucceeded,
            SaveFailed,
            SaveCanceled,
            TreatSaveAsCancel,
        }

        /// <summary>
        /// Arguments for SetCanCancelAndCanSave, which applies the value only when
        /// PerpetualEditMode matches the WhenPerpetualEditMode argument.
        /// </summary>
        private enum SetCanValuesTo { Allowed, NotAllowed }
        private enum WhenPerpetualEditMode { IsOn, IsOff }
        public event EventHandler SetDefaultButton;
        /// <summary>
        /// While true, the IsDirty setter ignores writes (they are dropped, not queued); Undo
        /// scopes it with using blocks so the binding ends with the block.
        /// </summary>
        private readonly DynamicallyBindable<bool> _suspendDirtyFlagChanges = new DynamicallyBindable<bool>(false);
        /// <summary>
        /// Key of the row being navigated to during CabSelectionChanging; while set and not adding,
        /// Undo returns true without rolling anything back.
        /// </summary>
        private object _keyNavigatingTo;
        #endregion

        #region Constructor
        /// <summary>
        /// All arguments come from CAB state topics and services; a null uber dataset throws from
        /// the UberDataSet setter, and DatabaseSaveAction starts as SetupViewMethods.DefaultSave
        /// until a caller replaces it.
        /// </summary>
        public EnterCancelModel([State("topic://EnterCancelControl/uberdataset")] DataSet uberDataSet,
            [State("topic://SetupViews/entityInstance")] CommonEntityBase entityInstance,
            [State("topic://SetupViews/primaryEntityInstance")] CommonEntityBase primaryEntityInstance,
            [ServiceDependency] ICommonDataService dataService)
        {
            UberDataSet = uberDataSet;
            EntityInstance = entityInstance;
            PrimaryEntityInstance = primaryEntityInstance;
            _dataService = dataService;
            DatabaseSaveAction = SetupViewMethods.DefaultSave;
        }
        #endregion

        #region Events

        #region Published Events
        [EventPublication("Get save failure prompt", PublicationScope.Global)]
        public event EventHandler<GetSaveFailurePromptEventArgs> CabEnterCancelGetSaveFailurePrompt;
        [EventPublication("End current edit", PublicationScope.Global)]
        public event EventHandler CabItemDetailEndCurrentEdit;
        [EventPublication("End current edit on focused control", PublicationScope.Global)]
        public event EventHandler<CancelEventArgs> CabItemDetailEndCurrentEditOnFocusedControl;
        [EventPublication("Cancel current edit", PublicationScope.Global)]
        public event EventHandler CabItemDetailCancelCurrentEdit;
        [EventPublication("Enter clicked", PublicationScope.Global)]
        public event EventHandler CabEnterCancelEnterClicked;
        [EventPublication("Canceling", PublicationScope.Global)]
        public event EventHandler<CancelEventArgs> CabEnterCancelCanceling;
        [EventPublication("Cancel clicked", PublicationScope.Global)]
        public event EventHandler<CancelClickedEventArgs> CabEnterCancelCancelClicked;
        [EventPublication("Edit state change", PublicationScope.Global)]
        public event EventHandler<EditStateChangeEventArgs> CabEditStateChange;
        [EventPublication("Handling page up/down feature", PublicationScope.Global)]
        public event EventHandler<DataRequestEventArgs<bool>> CabHandlingPageUpDownFeature;
        [EventPublication("Saving item", PublicationScope.Global)]
        public event EventHandler<SavingEventArgs> CabEnterCancelSavingItem;
        [EventPublication("Clear save state", PublicationScope.Global)]
        public event EventHandler CabEnterCancelClearSaveState;
        [EventPublication("Save item", PublicationScope.Global)]
        public event EventHandler<SaveEventArgs> CabEnterCancelSaveItem;
        [EventPublication("Saved item", PublicationScope.Global)]
        public event EventHandler<SavedEventArgs> CabEnterCancelSaved;
        [EventPublication("All save actions complete", PublicationScope.Global)]
        public event EventHandler<SavedEventArgs> CabEnterCancelAllSaveActionsComplete;
        [EventPublication("Post save item", PublicationScope.Global)]
        public event EventHandler<PostSaveEventArgs> CabEnterCancelPostSaveItem;
        [EventPublication("Undoing item changes", PublicationScope.Global)]
        public event EventHandler<CancelEventArgs> CabEnterCancelUndoing;
        [EventPublication("Undo item changes", PublicationScope.Global)]
        public event EventHandler<HandledEventArgs> CabEnterCancelUndo;
        [EventPublication("Undone item changes", PublicationScope.Global)]
        public event EventHandler CabEnterCancelUndone;
        [EventPublication("Post undo item changes", PublicationScope.Global)]
        public event EventHandler CabEnterCancelPostUndoItem;
        [EventPublication("Done clicked", PublicationScope.Global)]
        public event EventHandler CabEnterCancelDone;
        [EventPublication("Reload item", PublicationScope.Global)]
        public event EventHandler CabItemDetailReloadItem;
        [EventPublication("Dirty flag changed", PublicationScope.Global)]
        public event EventHandler<DataEventArgs<bool>> CabDirtyFlagChanged;
        [EventPublication("Clear error providers", PublicationScope.Global)]
        public event EventHandler CabClearErrorProviders;
        [EventPublication("Clear custom errors", PublicationScope.Global)]
        public event EventHandler CabClearCustomErrors;
        [EventPublication("Process custom errors after failed save", PublicationScope.Global)]
        public event EventHandler CabProcessCustomErrorsAfterFailedSave;
        [EventPublication("Show errors", PublicationScope.Global)]
        public event EventHandler<HandledEventArgs> CabShowErrors;
        [EventPublication("Tell our Search filter to ignore the next key up event", PublicationScope.Global)]
        public event EventHandler<DataEventArgs<bool>> CabIgnoreNextKeyUpEvent;
        #endregion

        #region Subscribed Events
        /// <summary>
        /// Drops any Enter restart action and marks the coming selection change as page navigation
        /// so it saves without prompting.
        /// </summary>
        public virtual void PageUp()
        {
            _continueSaveWork = null;
            _navigatingDueToPageUpDownFeature = true;
        }
        public virtual void PageDown()
        {
            _continueSaveWork = null;
            _navigatingDueToPageUpDownFeature = true;
        }

        /// <summary>
        /// Lets another part of the view ask for a save before it changes; e.SaveSucceeded is only
        /// set to true, never cleared, so a failed or canceled save leaves it as the sender set it.
        /// </summary>
        [EventSubscription("Save request")]
        public void CabEnterCancelSaveRequest(object sender, SaveRequestEventArgs e)
        {
            _continueSaveWork = null;
            SavePrompt savePrompt = e.ShowConfirmationPrompt ? SavePrompt.ShowConfirmationPrompt : SavePrompt.None;
            SaveResults results = Save(savePrompt, CauseOfSave.CausedByViewChanging);
            if (results == SaveResults.NoChangesToSave || results == SaveResults.SaveSucceeded) //let the caller know we're cool with continuing
            {
                e.SaveSucceeded = true;
            }
        }

        /// <summary>
        /// Saves (or undoes) the current item before the search result changes and vetoes the
        /// change when the save failed or the user picked Cancel.
        /// </summary>
        [EventSubscription("Search result selection changing")]
        public void CabSelectionChanging(object sender, DataCancelEventArgs<object> e)
        {
            if (_inUndo)
            {
                return;
            }
            try
            {
                // Setting the key first makes the Undo inside Save skip rollback for an existing
                // item; the finally clears it even if Save throws.
                _keyNavigatingTo = e.Data;
                _continueSaveWork = null;
                SaveResults results = Save(_navigatingDueToPageUpDownFeature 
                    ? SavePrompt.None
                    : SavePrompt.ShowConfirmationPrompt, CauseOfSave.SelectionChange);
                // Reached only when Save returns, so a thrown exception leaves the page up/down
                // flag set for the next change.
                _navigatingDueToPageUpDownFeature = false;
                if (results == SaveResults.SaveFailed || results == SaveResults.SaveCanceled)
                {
                    e.Cancel = true;
                }
            }
            finally
            {
                _keyNavigatingTo = null;
            }
        }

        /// <summary>
        /// A newly selected row is never in add mode; buttons are disabled unless perpetual edit
        /// mode is on.
        /// </summary>
        [EventSubscription("Search result selection changed")]
        public void CabSelectionChanged(object sender, DataEventArgs<Tuple<object, object>> e)
        {
            IsAdding = false;
            SetCanCancelAndCanSave(WhenPerpetualEditMode.IsOff, SetCanValuesTo.NotAllowed);
        }

        [EventSubscription("Set dirty flag")]
        public void CabSetDirtyFlag(object sender, DataEventArgs<bool> e)
        {
            IsDirty = e.Data;
        }

        [EventSubscription("Get dirty flag")]
        public void CabGetDirtyFlag(object sender, DataRequestEventArgs<bool> e)
        {
            e.Data = IsDirty;
        }

        /// <summary>
        /// Enabling fields hooks the table handlers and disabling only unhooks them; a null dataset
        /// in the tuple makes WatchForUberDataSetChanges fall back to CurrentDataRow's dataset.
        /// </summary>
        [EventSubscription("Edit state change")]
        public void CabEditStateChanged(object sender, EditStateChangeEventArgs e)
        {
            WatchForUberDataSetChanges(this, new Tuple<bool?, DataSet>(e.Option == EditStateChangeOptions.EnableFields, null).MakeNullableEventArgs());
            // The default button is re-evaluated only for a user-driven enable, not one caused by
            // page up/down navigation.
            if (e.Option == EditStateChangeOptions.EnableFields && !e.HandlingPageUpDownFeature)
            {
                DetermineNewDefaultButton();
            }
        }

        [EventSubscription("Suspend dirty flag changes")]
        public void SuspendDirtyFlagChanges(object sender, EventArgs e)
        {
            _suspendDirtyFlagChanges.Value = true;
        }

        [EventSubscription("Resume dirty flag changes")]
        public void ResumeDirtyFlagChanges(object sender, EventArgs e)
        {
            _suspendDirtyFlagChanges.Value = false;
        }

        /// <summary>
        /// Hands callers the same scoped binding Undo uses; the returned object must be disposed to
        /// end the suspension.
        /// </summary>
        public IDisposable BindSuspendDirtyFlagChanges(bool b)
        {
            return _suspendDirtyFlagChanges.BoundTo(b);
        }

        /// <summary>
        /// Item1 true hooks the new dataset, false only unhooks, and null rehooks only if a dataset
        /// was remembered before, letting callers refresh the dataset without changing the on/off
        /// state.
        /// </summary>
        [EventSubscription("Watch for UberDataSet changes")]
        public void WatchForUberDataSetChanges(object sender, DataEventNullableArgs<Tuple<bool?, DataSet>> e)
        {
            bool oldDSwasUsed = false;
            if (_lastKnownDS != null)
            {
                foreach (DataTable table in _lastKnownDS.Tables)
                {
                    // Removing a handler that was never added is a no-op for .NET events, so this
                    // is harmless when the last call only unhooked.
                    table.ColumnChanged -= TableColumnChanged;
                    table.RowChanged -= TableRowChanged;
                    table.RowDeleted -= TableRowChanged;
                }
                oldDSwasUsed = true;
            }

            _lastKnownDS = null;
            DataSet newDS = e.Data.Item2;
            if (newDS == null)
            {
                // CurrentDataRow is null unless a subclass overrides it, in which case nothing is
                // watched and _lastKnownDS stays null.
                DataRow currentDetailRow = CurrentDataRow;
                if (currentDetailRow?.Table?.DataSet != null)
                {
                    newDS = currentDetailRow.Table.DataSet;
                }
            }
            
            if (newDS != null)
            {
                _lastKnownDS = newDS;
                // && binds tighter than ||, so this reads Item1 == true || (Item1 is null && a
                // dataset was remembered); Item1 false never hooks.
                if (e.Data.Item1 == true || !e.Data.Item1.HasValue && oldDSwasUsed)
                {
                    foreach (DataTable table in newDS.Tables)
                    {
                        table.ColumnChanged += TableColumnChanged;
                        table.RowChanged += TableRowChanged;
                        table.RowDeleted += TableRowChanged;
                    }
                }
            }
        }

        /// <summary>
        /// Focus leaving the search filter may make Enter the default button again, but only when
        /// saving is possible.
        /// </summary>
        [EventSubscription("Search filter lost focus")]
        public void CabSearchFilterLostFocus(object sender, EventArgs e)
        {
            DetermineNewDefaultButton();
        }
        [EventSubscription("Search filter, filter button disabled")]
        public void CabSearchFilterFilterButtonDisabled(object sender, EventArgs e)
        {
            DetermineNewDefaultButton();
        }

        /// <summary>
        /// Starting an edit enables Enter and Cancel when not in perpetual edit mode; there the
        /// dirty flag controls them instead.
        /// </summary>
        [EventSubscription("Edit item")]
        public void CabAddEditDeleteEdit(object sender, EventArgs e)
        {
            SetCanCancelAndCanSave(WhenPerpetualEditMode.IsOff, SetCanValuesTo.Allowed);
        }

        /// <summary>
        /// Marks add mode, which makes Save go down the save path even without changes and makes
        /// Cancel skip reloading the detail.
        /// </summary>
        [EventSubscription("Added item")]
        public void CabAddEditDeleteAdd(object sender, DataEventArgs<DataRow> e)
        {
            IsAdding = true;
            SetCanCancelAndCanSave(WhenPerpetualEditMode.IsOff, SetCanValuesTo.Allowed);
        }

        /// <summary>
        /// After a save or undo nothing is pending, so both buttons turn off in normal mode.
        /// </summary>
        [EventSubscription("Saved item")]
        public void CabEnterCancelSavedItem(object sender, SavedEventArgs e)
        {
            SetCanCancelAndCanSave(WhenPerpetualEditMode.IsOff, SetCanValuesTo.NotAllowed);
        }

        [EventSubscription("Undone item changes")]
        public void OnCabEnterCancelUndone(object sender, EventArgs e)
        {
            SetCanCancelAndCanSave(WhenPerpetualEditMode.IsOff, SetCanValuesTo.NotAllowed);
        }
        #endregion
        #endregion

        #region Properties

        #region IEnterCancelModel Members

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool CanSave
        {
            get { return _canSave; }
            set
            {
                _canSave = value;
                NotifyPropertyChanged(new PropertyChangedEventArgs("CanSave"));
            }
        }

        public bool CanCancel
        {
            get { return _canCancel; }
            set
            {
                _canCancel = value;
                NotifyPropertyChanged(new PropertyChangedEventArgs("CanCancel"));
            }
        }

        /// <summary>
        /// Derived value with no change notification of its own; bindings must refresh on CanSave
        /// or CanCancel.
        /// </summary>
        public bool CanAnythingBeDone { get { return CanSave || CanCancel; } }

        /// <summary>
        /// Clears earlier save state, then records HandleEnterButtonPress as the restart action so
        /// a Saving subscriber that needs extra input can rerun the same save.
        /// </summary>
        public void Enter()
        {
            CabEnterCancelClearSaveState?.Invoke(this, EventArgs.Empty);
            _continueSaveWork = HandleEnterButtonPress;
            HandleEnterButtonPress();
        }

        /// <summary>
        /// Saves without a prompt; on success, no changes, or TreatSaveAsCancel (which first runs
        /// Cancel), Enter clicked is raised, while a failed or canceled save raises nothing.
        /// </summary>
        private void HandleEnterButtonPress()
        {
            SaveResults results = Save(SavePrompt.None, CauseOfSave.EnterButtonClick);
            if (results == SaveResults.SaveSucceeded || results == SaveResults.NoChangesToSave || results == SaveResults.TreatSaveAsCancel)
            {
                if (results == SaveResults.TreatSaveAsCancel)
                {
                    Cancel(false, false);
                }
                CabEnterCancelEnterClicked?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Any Canceling subscriber can veto the whole cancel; otherwise Undo runs and, only if it
        /// succeeds, Cancel clicked and the key-up suppression request are raised.
        /// </summary>
        public void Cancel(bool cancelHasFocus, bool causedByFiltering)
        {
            // Captured before Canceling handlers run; it decides whether Undo reloads the item
            // detail, so only an existing item is reloaded.
            bool wasAddMode = IsAdding;
            if (CabEnterCancelCanceling != null)
            {
                CancelEventArgs nullArgs = new CancelEventArgs();
                CabEnterCancelCanceling(this, nullArgs);
                if (nullArgs.Cancel)
                {
                    return;
                }
            }

            CancelClickedEventArgs args = new CancelClickedEventArgs
            {
                WasInAddMode = IsAdding,
                CancelDueToFiltering = causedByFiltering
            };

            if (Undo(!wasAddMode, true))
            {
                if (CabEnterCancelCancelClicked != null)
                {
                    CabEnterCancelCancelClicked(this, args);
                }

                if (CabIgnoreNextKeyUpEvent != null)
                {
                    // When the Cancel button does not hold focus, the search filter is told to
                    // ignore the next key up, passed as !cancelHasFocus.
                    CabIgnoreNextKeyUpEvent(this, new DataEventArgs<bool>(!cancelHasFocus));
                }
            }
        }

        public virtual void Done()
        {
            CabEnterCancelDone?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Set by Added item and cleared by Selection changed; Save reads it once at the start so
        /// later changes during the save do not affect that save.
        /// </summary>
        public bool IsAdding { get; set; }

        public bool IsDirty
        {
            get
            {
                return _isDirty;
            }
            // Writes are dropped while suspended; otherwise only a real change raises Dirty flag
            // changed and, in perpetual edit mode, turns both buttons on when dirty and off when
            // clean.
            set
            {
                if (_suspendDirtyFlagChanges.Value)
                {
                    return;
                }
                // ReSharper disable once InvertIf
                if (_isDirty != value)
                {
                    _isDirty = value;
                    CabDirtyFlagChanged?.Invoke(this, new DataEventArgs<bool>(value));
                    SetCanCancelAndCanSave(WhenPerpetualEditMode.IsOn, value ? SetCanValuesTo.Allowed : SetCanValuesTo.NotAllowed);
                }
            }
        }

        /// <summary>
        /// Write-only so callers can replace the dataset but all reads go through the field; null
        /// throws ArgumentNullException.
        /// </summary>
        public DataSet UberDataSet
        {
            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(value), "cannot be null");
                }
                _uberDataSet = value;
            }
        }

        private CommonEntityBase EntityInstance { get; set; }
        private CommonEntityBase PrimaryEntityInstance { get; set; }
        /// <summary>
        /// Receives a copy of the main dataset; errors it leaves on the copy decide whether the
        /// main dataset is cleared before the merge in OnSave.
        /// </summary>
        public Action<ICommonDataService, DataSet, CommonEntityBase> DatabaseSaveAction { get; set; }
        #endregion

        /// <summary>
        /// Makes Enter the default button only while saving is possible.
        /// </summary>
        private void DetermineNewDefaultButton()
        {
            if (!CanSave)
            {
                return;
            }
            SetDefaultButton?.Invoke(this, EventArgs.Empty);
        }
        /// <summary>
        /// Returns true when the caller may proceed (including when nothing needed undoing) and
        /// false when a subscriber vetoed or an exception occurred.
        /// </summary>
        protected virtual bool Undo(bool reloadItemDetail, bool causedByCancel = false)
        {
            // && binds tighter than ||: skip when already undoing, or when navigating away from an
            // existing item, whose rows are left for the selection change to handle.
            if (_inUndo || _keyNavigatingTo != null && !IsAdding)
            {
                return true;
            }
            // With neither changes nor add mode, the dataset is not rejected, the flag is not
            // reset and no reload happens, though the undo events still fire.
            bool dsHadChanges = true;
            if (!IsDirty && !IsAdding)
            {
                dsHadChanges = false;
            }

            try
            {
                _inUndo = true;
                // The delegate is copied to a local before the null check and call.
                EventHandler<CancelEventArgs> cancelingHolder = CabEnterCancelUndoing;
                if (cancelingHolder != null)
                {
                    CancelEventArgs nullArgs = new CancelEventArgs();
                    cancelingHolder(this, nullArgs);
                    if (nullArgs.Cancel)
                    {
                        return false;
                    }
                }

                HandledEventArgs args = new HandledEventArgs();
                // Canceling the edit and the Undo subscribers may touch rows; the suspension keeps
                // those changes from marking the item dirty again.
                using (_suspendDirtyFlagChanges.BoundTo(true))
                {
                    // When Cancel undoes a new item, the pending edit is not canceled and the
                    // dataset is not rejected here, leaving that work to Undo subscribers.
                    if (!IsAdding || !causedByCancel)
                    {
                        CancelCurrentEdit();
                    }
                    FireEditStateChange(EditStateChangeOptions.DisableFields);
                    CabEnterCancelUndo?.Invoke(this, args);
                }
                if (!IsAdding || !causedByCancel)
                {
                    using (_suspendDirtyFlagChanges.BoundTo(true))
                    {
                        if (dsHadChanges)
                        {
                            try
                            {
                                // A subscriber that set Handled, or a detail screen, takes over
                                // the rollback; any exception from the rejection is swallowed so
                                // the undo continues.
                                if (!args.Handled && !IsDetailScreen)
                                {
                                    _uberDataSet.RejectChanges();
                                    DataSetTools.ClearErrors(_uberDataSet);
                                }
                            }
                            catch
                            {
                                // ignored
                            }
                        }
                        ClearErrorProviders();
                    }

                    // This is outside the suspension block, so the setter runs and raises Dirty
                    // flag changed.
                    if (dsHadChanges)
                    {
                        IsDirty = false;
                    }
                }

                CabEnterCancelUndone?.Invoke(this, EventArgs.Empty);
                // Only existing items that had changes are reloaded, because Cancel passes false
                // for reloadItemDetail in add mode.
                if (dsHadChanges && reloadItemDetail)
                {
                    CabItemDetailReloadItem?.Invoke(this, EventArgs.Empty);
                }
                CabEnterCancelPostUndoItem?.Invoke(this, EventArgs.Empty);
                return true;
            }
            catch
            {
                return false;
            }
            finally
            {
                _inUndo = false;
            }
        }

        /// <summary>
        /// Restored to its earlier value rather than false, so a Save nested inside a save's event
        /// handlers does not clear it early.
        /// </summary>
        public bool PerformingSave { get; private set; }

        /// <summary>
        /// Example flags: SelectionChange gives useCancelOnFail true and useMaintainPos false;
        /// EnterButtonClick gives false and true; CausedByViewChanging gives false and false. These
        /// become Undo's reload and causedByCancel arguments.
        /// </summary>
        protected virtual SaveResults Save(SavePrompt savePrompt, CauseOfSave causeOfSave)
        {
            bool preWorkValue = PerformingSave;
            try
            {
                PerformingSave = true;
                // b/c of the x2 save attempt feature, compute and cache this info b4 branching
                bool causedByTabbingOut = causeOfSave != CauseOfSave.SelectionChange && causeOfSave != CauseOfSave.CausedByViewChanging;
                bool addingItem = IsAdding;

                // A focused control refusing to commit its value aborts the save before the dirty
                // flag is even read.
                if (!EndCurrentEditOnFocusedControl())
                {
                    return SaveResults.SaveCanceled;
                }

                bool useCancelOnFail = !causedByTabbingOut && causeOfSave != CauseOfSave.CausedByViewChanging;
                bool useMaintainPos = causeOfSave == CauseOfSave.CausedByViewChanging || causeOfSave == CauseOfSave.SelectionChange ? causedByTabbingOut : true;
                // A new item saved with no prompt (Enter) is saved even when untouched; a new item
                // reached with a prompt and no edits is undone instead.
                if (IsDirty ||
                    (addingItem && savePrompt == SavePrompt.None))
                {
                    // Commits pending edits into the rows before asking, so the save sees the
                    // values the user typed.
                    EndCurrentEdit();
                    CommonDialogResult promptResult = CommonDialogResult.Yes;
                    if (savePrompt == SavePrompt.ShowConfirmationPrompt)
                    {
                        string prompt = StringFormatter.Format("This {0} has been modified.  Do you want to save the changes?", new[] { GetItemTypeName() });
                        MessageBoxEventArgs eventArgs = new MessageBoxEventArgs
                        {
                            Text = prompt,
                            Buttons = CommonMessageBoxButtons.YesNoCancel,
                            Icon = CommonMessageBoxIcon.Question
                        };
                        ShowPrompt(eventArgs);
                        promptResult = eventArgs.DialogResult;
                    }
                    if (promptResult == CommonDialogResult.Cancel)
                    {
                        return SaveResults.SaveCanceled;
                    }
                    else if (promptResult == CommonDialogResult.No)
                    {
                        // Choosing No discards the changes; a successful undo reports
                        // NoChangesToSave so navigation can continue.
                        if (Undo(useMaintainPos, useCancelOnFail))
                        {
                            return SaveResults.NoChangesToSave;
                        }
                        return SaveResults.SaveCanceled;
                    }

                    SaveResults saveResults = PerformSave(savePrompt, addingItem, causeOfSave);
                    if (saveResults == SaveResults.SaveSucceeded)
                    {
                        // PerformSave's own IsDirty = false is ignored while changes are
                        // suspended, so the field is cleared directly; no event is raised.
                        _isDirty = false; //don't use IsDirty
                    }
                    return saveResults;
                }
                else
                {
                    // Nothing to save: any leftover state is undone, and a successful undo is
                    // reported as NoChangesToSave.
                    if (Undo(useMaintainPos, useCancelOnFail))
                    {
                        return SaveResults.NoChangesToSave;
                    }
                    return SaveResults.SaveCanceled;
                }
            }
            finally
            {
                PerformingSave = preWorkValue;
            }

        }

        /// <summary>
        /// Clears old errors, lets Saving subscribers veto (TreatSaveAsCancel is checked before
        /// Cancel), then saves; a failure shows a message box only when an error text was produced.
        /// </summary>
        private SaveResults PerformSave(SavePrompt savePrompt, bool addingItem, CauseOfSave causeOfSave)
        {
            DataSetTools.ClearErrors(_uberDataSet);
            ClearErrorProviders();
            SavingEventArgs args = new SavingEventArgs { RestartSave = _continueSaveWork };
            OnSaving(args);
            if (args.TreatSaveAsCancel)
            {
                return SaveResults.TreatSaveAsCancel;
            }
            else if (args.Cancel)
            {
                ShowErrors();
                return SaveResults.SaveCanceled;
            }

            string errorMessage = "";
            // errorMessage starts empty and is filled by a subscriber or by UberDataSetHasErrors.
            if (OnSave(savePrompt, ref errorMessage))
            {
                IsDirty = false;
                FireEditStateChange(EditStateChangeOptions.DisableFields);
                OnSaved(causeOfSave, addingItem);
                return SaveResults.SaveSucceeded;
            }

            // ReSharper disable once InvertIf
            if (!string.IsNullOrEmpty(errorMessage))
            {
                MessageBoxEventArgs eventArgs = new MessageBoxEventArgs { Text = errorMessage };
                ShowPrompt(eventArgs);
            }
            return SaveResults.SaveFailed;
        }

        /// <summary>
        /// Returns true on success; a Save item subscriber that sets Handled replaces the whole
        /// built-in save, including its success flag and message.
        /// </summary>
        private bool OnSave(SavePrompt savePrompt, ref string errorMessage)
        {
            SaveEventArgs args = new SaveEventArgs();
            CabEnterCancelSaveItem?.Invoke(this, args);
            if (args.Handled)
            {
                errorMessage = args.ErrorMessage;
                return args.Succeeded;
            }

            bool fromDetailScreen = false;
            DataRow currentDetailRow = CurrentDataRow;
            // A current row from a dataset other than the main one means the item was edited on a
            // detail screen, which is only allowed when IsDetailScreen is set.
            if (currentDetailRow?.Table != null && currentDetailRow.Table.DataSet != null
                && !ReferenceEquals(currentDetailRow.Table.DataSet,_uberDataSet))
            {
                if (!IsDetailScreen)
                {
                    throw new InvalidOperationException("The data row to save is not from the main dataset, but we're not in a detail work item");
                }
                fromDetailScreen = true;
                // Detail changes are copied into the main dataset; then rows added to the main
                // dataset but missing from the detail table are deleted. Rows.Find needs a primary
                // key on these tables.
                DataSetTools.CopyDataSetChanges(_uberDataSet, currentDetailRow.Table.DataSet);
                foreach (DataTable table in currentDetailRow.Table.DataSet.Tables)
                {
                    if (_uberDataSet.Tables.Contains(table.TableName))
                    {
                        DataTable addedRows = _uberDataSet.Tables[table.TableName].GetChanges(DataRowState.Added);
                        //it's possible that a user enters a child from an existing record (e.g. a warehouse bin) but doesn't commit 
                        //the edit to the parent record (e.g. they navigate away - using the page up/down feature or what have you).  
                        //We need to delete these bogus records here
                        if (addedRows != null)
                        {
                            for (int i = addedRows.Rows.Count - 1; i >= 0; i--)
                            {
                                if (table.Rows.Find(DataSetTools.GetPrimaryKey(addedRows.Rows[i])) == null)
                                {
                                    DataRow row = _uberDataSet.Tables[table.TableName].Rows.Find(DataSetTools.GetPrimaryKey(addedRows.Rows[i]));
                                    if (row != null)
                                    {
                                        row.Delete();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            DataSetTools.ClearErrors(_uberDataSet);
            ClearErrorProviders();
            if (fromDetailScreen)
            {
                FinishedDetailRecordSave();
                // The detail path returns success without touching the database or checking the
                // main dataset for errors.
                return true; //actual save handled by datagrid on edit detail item component if this param is true
            }
            if (_uberDataSet.HasChanges())
            {
                DalUtilityMethods.PerformDataSetAction(_dataService, _uberDataSet, DalUtilityMethods.DataSetActions.EndEdit, false);
                // The database save works on a copy; without errors the main dataset is emptied
                // and refilled from the copy, otherwise the copy is merged over the existing rows,
                // bringing its errors along.
                DataSet copy = _uberDataSet.Copy();
                DatabaseSaveAction(_dataService, copy, PrimaryEntityInstance);
                if (!copy.HasErrors)
                {
                    _uberDataSet.Clear();
                }
                _uberDataSet.Merge(copy);
            }
            // Remaining errors fail the save and may set errorMessage for PerformSave to show.
            if (UberDataSetHasErrors(savePrompt == SavePrompt.ShowConfirmationPrompt, ref errorMessage))
            {
                return false;
            }
            //drop rows that are still marked as added after the save
            foreach (DataTable table in _uberDataSet.Tables)
            {
                // Select returns an array, so removing rows while looping over it does not disturb
                // the enumeration.
                foreach (DataRow added in table.Select("", "", DataViewRowState.Added))
                {
                    table.Rows.Remove(added);
                }
            }
            
            // Marks every remaining row Unchanged so the next save and the dirty tracking start
            // from the saved state.
            _uberDataSet.AcceptChanges();
            return true;
        }

        /// <summary>
        /// Hook for subclasses, called after detail changes were folded into the main dataset and
        /// before OnSave returns true.
        /// </summary>
        protected virtual void FinishedDetailRecordSave()
        {
        }

        /// <summary>
        /// Custom errors are cleared before the standard error providers.
        /// </summary>
        private void ClearErrorProviders()
        {
            CabClearCustomErrors?.Invoke(this, EventArgs.Empty);
            CabClearErrorProviders?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns true while the main dataset still has errors. A Get save failure prompt
        /// subscriber's text wins; otherwise, unless Show errors reported them all, the first row
        /// error, then the first column error, then a fixed message is used.
        /// </summary>
        private bool UberDataSetHasErrors(bool showConfirmationPrompt, ref string errorPrompt)
        {
            if (_uberDataSet.HasErrors)
            {
                CabProcessCustomErrorsAfterFailedSave?.Invoke(this, EventArgs.Empty);
            }
            // Show errors is raised whether or not there are errors, so its handlers can also
            // clear stale error displays.
            bool showedAllErrors = ShowErrors();

            if (!_uberDataSet.HasErrors)
            {
                return false;
            }
            if (CabEnterCancelGetSaveFailurePrompt != null)
            {
                GetSaveFailurePromptEventArgs args = new GetSaveFailurePromptEventArgs(showConfirmationPrompt);
                CabEnterCancelGetSaveFailurePrompt(this, args);
                if (args.FailurePrompt != null)
                {
                    errorPrompt = args.FailurePrompt;
                    return true;
                }
            }
            // When every error was shown, errorPrompt stays empty and PerformSave shows no message
            // box.
            if (string.IsNullOrEmpty(errorPrompt) && !showedAllErrors)
            {
                errorPrompt = DataSetTools.GetFirstRowError(_uberDataSet);
                if (string.IsNullOrEmpty(errorPrompt))
                {
                    errorPrompt = DataSetTools.GetFirstColumnError(_uberDataSet);
                    if (string.IsNullOrEmpty(errorPrompt))
                    {
                        errorPrompt = "Unable to save.";
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Returns whether any Show errors subscriber marked the errors as displayed; with no
        /// subscribers it returns false.
        /// </summary>
        private bool ShowErrors()
        {
            EventHandler<HandledEventArgs> holder = CabShowErrors;
            HandledEventArgs nullArgs = new HandledEventArgs();
            holder?.Invoke(this, nullArgs);
            return nullArgs.Handled;
        }

        /// <summary>
        /// Saved and All save actions complete are raised only when a primary key value was found,
        /// while Post save item is always raised; outside a detail screen the entity's table must
        /// hold at least one row.
        /// </summary>
        private void OnSaved(CauseOfSave causeOfSave, bool addingItem)
        {
            EventHandler<SavedEventArgs> savedHandler = CabEnterCancelSaved;
            DataRow savedRow = IsDetailScreen
                ? CurrentDataRow
                : _uberDataSet.Tables[EntityInstance.TableName].Rows[0];
            object primaryKey = null;
            if (savedRow != null)
            {
                // A DBNull key is not null, so the saved events still fire for it.
                primaryKey = savedRow[EntityInstance.PrimaryKeyName];
            }
            if (savedHandler != null && primaryKey != null)
            {
                savedHandler(this, new SavedEventArgs(primaryKey, savedRow));
            }

            EventHandler<PostSaveEventArgs> postSaveItemHandler = CabEnterCancelPostSaveItem;
            if (postSaveItemHandler != null)
            {
                PostSaveEventArgs args = new PostSaveEventArgs
                {
                    IsAdding = addingItem,
                    UserRequestedSave = causeOfSave == CauseOfSave.EnterButtonClick
                };
                postSaveItemHandler(this, args);
            }

            EventHandler<SavedEventArgs> allSaveActionsCompleteHandler = CabEnterCancelAllSaveActionsComplete;
            if (allSaveActionsCompleteHandler != null && primaryKey != null)
            {
                SavedEventArgs args = new SavedEventArgs(primaryKey, savedRow);
                allSaveActionsCompleteHandler(this, args);
            }
        }

        private void CancelCurrentEdit()
        {
            CabItemDetailCancelCurrentEdit?.Invoke(this, EventArgs.Empty);
        }

        private void EndCurrentEdit()
        {
            CabItemDetailEndCurrentEdit?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns false only when a subscriber cancels; with no subscribers the commit counts as
        /// successful.
        /// </summary>
        private bool EndCurrentEditOnFocusedControl()
        {
            CancelEventArgs e = new CancelEventArgs();
            CabItemDetailEndCurrentEditOnFocusedControl?.Invoke(this, e);
            return !e.Cancel;
        }

        private void OnSaving(SavingEventArgs args)
        {
            CabEnterCancelSavingItem?.Invoke(this, args);
        }

        /// <summary>
        /// Once dirty, nothing more is checked. Added or deleted rows mark dirty at once; a
        /// Modified row marks dirty only without an Original version or when
        /// DalUtilityMethods.IsRowVersionDifferent reports a difference, so editing a value back to
        /// its original keeps the item clean.
        /// </summary>
        private void TableRowChanged(object sender, DataRowChangeEventArgs e)
        {
            if (IsDirty)
            {
                return;
            }
            // Unchanged rows, such as those after AcceptChanges, never mark the item dirty.
            if (e.Row.RowState == DataRowState.Unchanged)
            {
                return;
            }
            if (e.Row.RowState != DataRowState.Modified)
            {
                IsDirty = true;
            }
            else if (!e.Row.HasVersion(DataRowVersion.Original))
            {
                IsDirty = true;
            }
            else if (DalUtilityMethods.IsRowVersionDifferent(DataRowVersion.Original, e.Row))
            {
                IsDirty = true;
            }
        }

        private void TableColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            // Detached rows, such as new rows not yet added to a table, never mark the item dirty.
            if (e == null || e.Row == null || e.Row.RowState == DataRowState.Detached)
            {
                return;
            }
            // ReSharper disable once InvertIf
            if (!e.Row.HasVersion(DataRowVersion.Current)
                || !Equals(e.ProposedValue, e.Row[e.Column, DataRowVersion.Current]))
            {
                IsDirty = true;
            }
        }

        /// <summary>
        /// Asks subscribers whether page up/down handling is under way (false when none answers)
        /// and passes that along with PerpetualEditMode in the edit state change.
        /// </summary>
        private void FireEditStateChange(EditStateChangeOptions option)
        {
            DataRequestEventArgs<bool> e = new DataRequestEventArgs<bool>();
            CabHandlingPageUpDownFeature?.Invoke(this, e);
            CabEditStateChange?.Invoke(this, new EditStateChangeEventArgs(PerpetualEditMode, option, e.Data));
        }

        /// <summary>
        /// Example: with the default PerpetualEditMode false, Edit item (IsOff, Allowed) enables
        /// both buttons, while a dirty flag change (IsOn) leaves them alone; a subclass returning
        /// true reverses which calls have effect.
        /// </summary>
        private void SetCanCancelAndCanSave(WhenPerpetualEditMode desiredModeState, SetCanValuesTo setThemValuesToThis)
        {
            bool desiredModeIsOn = desiredModeState == WhenPerpetualEditMode.IsOn ? true : false;
            if (PerpetualEditMode == desiredModeIsOn)
            {
                CanCancel = setThemValuesToThis == SetCanValuesTo.Allowed ? true : false;
                CanSave = setThemValuesToThis == SetCanValuesTo.Allowed ? true : false;
            }
        }

        /// <summary>
        /// Subclasses return true to let the dirty flag, rather than add, edit, save and undo
        /// events, drive the buttons.
        /// </summary>
        protected virtual bool PerpetualEditMode { get { return false; } }

        /// <summary>
        /// Injected from state; when true, Undo leaves the dataset to others, OnSave accepts rows
        /// from another dataset, and OnSaved reads CurrentDataRow.
        /// </summary>
        [UsedImplicitly]
        [State("topic://SetupViews/IsDetailScreen")]
        [DefaultValue(false)]
        public bool IsDetailScreen { get; set; }

        /// <summary>
        /// Null by default, so dataset watching needs an explicit dataset, OnSave always uses the
        /// main-dataset path, and a detail screen's OnSaved finds no key.
        /// </summary>
        protected virtual DataRow CurrentDataRow => null;
        #endregion
    }
}
