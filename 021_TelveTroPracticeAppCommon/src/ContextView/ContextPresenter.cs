/*
 * Drives a record-editing screen made of a list of records beside a detail area. The view raises
 * add, edit, enter, cancel, delete, load, navigation and sort events, and the constructor wires a
 * handler to each one. Selecting a list row reads that row's key from the view and refills the
 * shared _uberDataSet with just that record through CDAForLoads. Edit and add put the view into
 * edit state through EnableContextControls, which keeps _editMode in step. Enter saves and reloads
 * the list, Cancel rolls back and reloads the selected record, and OkayToLeaveCurrentRecord lets
 * navigation go on only once a pending edit is saved, discarded or refused.
 */
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Common.Controls;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.AppCommon.ContextView
{
	[CLSCompliant(false)]
	public class ContextPresenter : PresenterViewBase
	{
		/// <summary>
		/// Holds a copy of the edited row, made only when UseDataSetRejectChangesForCancel is
		/// false; it is cleared and reused from one edit to the next.
		/// </summary>
		protected DataSet _dsSnapshot;
        protected IContextView _view;
		protected DataSet _contextListDataSet;
		/// <summary>
		/// Sort applied to the list after every list load; an empty string keeps whatever order the
		/// view already has.
		/// </summary>
		string _initialSort = "";
		ContextListPresenterBase _contextListPresenter;
		/// <summary>
		/// When true, a record that leaves edit mode without needing a save is set back to
		/// read-only during navigation.
		/// </summary>
		protected bool _disableRecordDuringNavigation = true;
        /// <summary>
        /// Raised while OkayToLeaveCurrentRecord works and lowered before it returns.
        /// </summary>
        protected bool _determiningIfOkayToLeaveRecord = false;
		private bool _editMode = false;
		private bool _addMode;
        /// <summary>
        /// When set, a successful Enter while adding starts another add at once instead of ending
        /// add mode.
        /// </summary>
        private bool _persistentAddMode;
        /// <summary>
        /// Chooses how Cancel undoes edits: true rolls back the whole _uberDataSet, false reloads
        /// the current record from the database.
        /// </summary>
        bool _useDataSetRejectChangesForCancel = true;
        /// <summary>
        /// Key of the row selected before a sort, so the same record can be selected again after
        /// the rows move; null when nothing was selected.
        /// </summary>
        object _sortChangeKey;

		/// <summary>
		/// The given name becomes both the view's Text and its ContextListName.
		/// </summary>
		public ContextPresenter(IContextView view, string name) : base(view.SmartPart)
		{
            _view = view;

            _view.Text = _view.ContextListName = name;

			_view.OnAdd += new System.EventHandler(_view_OnAdd);
			_view.OnDelete += new System.EventHandler(_view_OnDelete);
			_view.OnEdit += new System.EventHandler(_view_OnEdit);
			_view.OnEnter += new EventHandler(_view_OnEnter);
			_view.OnCancel += new EventHandler(_view_OnCancel);
            _view.OnDone += new EventHandler(_view_OnDone);
            _view.OnLoad += new EventHandler(_view_OnLoad);

            _view.OnContextListKeyUpdate += new NavigationHandler(HandleNavigationEvent);
            _view.BeforeSortChange += new BeforeSortChangeEventHandler(_view_BeforeSortChange);
            _view.AfterSortChange += new BandEventHandler(_view_AfterSortChange);
		}

        public ContextListPresenterBase ContextListPresenterBase
        {
            get { return _contextListPresenter; }
            // Links the list presenter back to this presenter before handing it to the view; a
            // null value throws here because value is dereferenced first.
            set 
            {
                value.ContextPresenter = this;
                _contextListPresenter = value;
                _view.ContextListPresenter = value;
            }
        }

        public bool EditMode
        {
            get { return _editMode; }
        }

        public bool AddMode
        {
            get { return _addMode; }
        }

        public bool PersistentAddMode
        {
            get { return _persistentAddMode; }
            set { _persistentAddMode = value; }
        }

        public string InitialSort
        {
            get { return _initialSort; }
            set { _initialSort = value; }
        }
			
		public ContextListPresenter ContextListPresenter
		{
            get
            {
                // Created lazily with a null argument on first access; the cast throws if another
                // ContextListPresenterBase subclass was assigned earlier.
                if(_contextListPresenter == null)
                    this.ContextListPresenterBase = new ContextListPresenter(null);

                return (ContextListPresenter)_contextListPresenter;
            }
		}

        public DataSet ContextListDataSet
        {
            // Write-only: the data set is kept for LoadContextListData to fill and is also bound
            // to the view's list.
            set 
            { 
                _contextListDataSet = value;
                _view.ContextListDataSet = value;
            }
        }
        public string ContextListFilter
        {
            get { return _view.ContextListFilter; }
            set { _view.ContextListFilter = value; }
        }

        public void ForceViewReload()
        {
           // Calls the load handler directly, so subclasses that override _view_OnLoad run their
           // load logic again.
           _view_OnLoad(this, EventArgs.Empty);
        }

        #region Data Col/Load-Related Methods

        protected override void InitializeCDAForLoads()
		{
            CDAForLoads = ServiceManager.CurrentDataService.CreateDataAdapter(_uberDataSet, PrimaryTableName);
		}

        /// <summary>
        /// With useCurrentlySelectedRow true, the active row's key is kept so the list can return
        /// to it after the reload; false starts at the first row.
        /// </summary>
        protected virtual void LoadContextListData(bool useCurrentlySelectedRow)
        {
            object key = null;

            if (useCurrentlySelectedRow)
            {
                key = _view.GetActiveKey(PrimaryKeyFieldName);
            }

            LoadContextListData(key);
        }

        /// <summary>
        /// Refills the whole list data set, leaves edit state, applies _initialSort and then
        /// selects the row with the given key. If the key is null or no longer in the list, as
        /// after a delete, the first row is selected instead.
        /// </summary>
        protected virtual void LoadContextListData(object key)
        {
            DalUtilityMethods.LoadDataSet(ServiceManager.CurrentDataService, _contextListDataSet);

            EnableContextControls(false);

            if (_initialSort.Length > 0)
                _view.ManualSort(_initialSort);

            if (key != null && _view.SelectListItem(PrimaryKeyFieldName, key))
                return;

            _view.SetToFirstItemInList();
        }

        protected virtual void _view_OnLoad(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Runs whenever the list's selection key changes. A null key, as with an empty list,
        /// leaves the detail data unchanged, and load errors are shown in a message box rather than
        /// thrown.
        /// </summary>
        protected virtual void HandleNavigationEvent(object sender)
        {
            object key = _view.GetActiveKey(PrimaryKeyFieldName);

            if (key == null)
                return;

            try
            {
                DoActualDBLoad(key, true);
                InitializeAfterDataLoad();
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message);
            }		
        }

        /// <summary>
        /// With clearUberDSBeforeLoad true only the record for key remains; false merges that
        /// record into whatever the data set already holds.
        /// </summary>
        protected virtual void DoActualDBLoad(object key, bool clearUberDSBeforeLoad)
        {
            if (clearUberDSBeforeLoad)
                _uberDataSet.Clear();
            
            CDAForLoads.Fill(_uberDataSet, new FieldReference(PrimaryKeyFieldName) == new Expression(key));
        }

        #endregion Data Col/Load-Related Methods

        #region Window Event Handlers

        private void _view_OnEnter(object sender, EventArgs e)
		{
			Enter();
		}
		
		protected virtual void _view_OnEdit(object sender, EventArgs e)
		{
			// Editing never counts as adding, so an Enter after an edit ends add mode.
			_addMode = false;
            EnableContextControls(true);
            if (!UseDataSetRejectChangesForCancel)
                CreateSnapshotForCurrentEditToUse();
		}

        /// <summary>
        /// Returns false when the view has no active key, which leaves an earlier snapshot cleared
        /// but still allocated.
        /// </summary>
        protected virtual bool CreateSnapshotForCurrentEditToUse()
        {
            if (_dsSnapshot != null)
                _dsSnapshot.Clear();

            object key = _view.GetActiveKey(PrimaryKeyFieldName, _addMode);

            if (key != null)
            {
                DalUtilityMethods.CreateSnapshotDSForRow(ref _dsSnapshot, _uberDataSet, PrimaryTableName, PrimaryKeyFieldName, key);
                return true;
            }
            else
                return false;
        }

		protected virtual void _view_OnDone(object sender, EventArgs e)
		{
			throw new Exception("The method or operation is not implemented.");
		}

        private void _view_BeforeSortChange(object sender, BeforeSortChangeEventArgs e)
        {
            _sortChangeKey = _view.GetActiveKey(PrimaryKeyFieldName);
        }

        private void _view_AfterSortChange(object sender, BandEventArgs e)
        {
            // Selects the row again only when a key was captured, then clears the key so a later
            // sort with no selection does not jump to an old row.
            if (_sortChangeKey != null)
            {
                _view.SelectListItem(PrimaryKeyFieldName, _sortChangeKey);
                _sortChangeKey = null;
            }
        }

        #endregion Window Event Handlers

        #region Actual DB Method Operations

        /// <summary>
        /// Applies DeleteAllRows to the loaded record's data set, then sends those changes with
        /// Update2.
        /// </summary>
        protected virtual void DoActualDBDelete()
        {
            DalUtilityMethods.PerformDataSetAction(ServiceManager.CurrentDataService, _uberDataSet, DalUtilityMethods.DataSetActions.DeleteAllRows, false);
            DataServiceForUpdates.Update2(_uberDataSet);
        }

        #endregion Actual DB Method Operations
		
		protected virtual void _view_OnDelete(object sender, EventArgs e)
		{
			try
			{
                DoActualDBDelete();
			}
			catch (Exception exception)
			{
				// On failure the list is left as it is, so the record stays selected.
				MessageBox.Show(exception.Message);
				return;
			}

            // Shared lists are rebuilt only when no row reports an error; RefreshView(true) then
            // reloads the list and falls back to the first row once the deleted key is gone.
            if (!_uberDataSet.HasErrors)
            {
                ListFacade.Instance.ReloadLists(_uberDataSet);
            }

			RefreshView(true);
		}
				
		protected virtual void _view_OnCancel(object sender, EventArgs e)
		{
			Cancel();
		}		
		
		private void _view_OnAdd(object sender, EventArgs e)
		{
            // Add mode is set only after the new record is in place; if AddData fails the view
            // stays as it was.
            if (AddData(_uberDataSet))
            {
                _view.PrepareAddListItem();
                EnableContextControls(true);
                InitializeAfterDataLoad();
                _addMode = true;
            }
		}

        /// <summary>
        /// Base client data is added first and may clear initializeData to skip the default
        /// primary-table row. A failing step makes the result false, but the steps after it still
        /// run.
        /// </summary>
        protected virtual bool AddData(DataSet ds)
        {
            bool initializeData = true;
            bool success = true;

            if (!base.AddClientData(ds, ref initializeData))
                success = false;

            if (initializeData && DalUtilityMethods.AddDefaultPrimaryTableRecord(ServiceManager.CurrentDataService, _uberDataSet) == null)
                success = false;

            return success;
        }

		protected override void ReloadData()
		{
			// The list reload starts at the first row, then the presenter collection reloads its
			// data.
			LoadContextListData(false);
			base.ReloadDataForPresenterCollection();
		}

		/// <summary>
		/// Always leaves edit state; the list is reloaded, with the current row kept selected, only
		/// when refreshData is true.
		/// </summary>
		protected override void RefreshView(bool refreshData)
		{
			EnableContextControls(false);
			if (refreshData)
				LoadContextListData(true);
		}



		protected internal override bool OkayToLeaveCurrentRecord()	
		{
            // Outside edit mode nothing can be pending, so leaving is always allowed.
            if (!_editMode)
                return true;

            bool okayToLeave = true;
            
            _determiningIfOkayToLeaveRecord = true;
            
            ValidateCurrentControl();
            PromptForSave();

            // With unsaved changes and the answer Yes, Save runs and leaving is allowed only if it
            // succeeds. Cancel keeps the user on the record. Any other answer, such as No,
            // discards the edits through Cancel and still allows leaving.
            switch (PromptForSaveReturnValue)
            {
                case PromptForSaveResult.NotNeeded:

                    if (_invokeBeginOrEndEdit)
						DalUtilityMethods.PerformDataSetAction(ServiceManager.CurrentDataService, _uberDataSet, DalUtilityMethods.DataSetActions.EndEdit, _forceUnchangedRowsToBeModified);
		
					ClearDirty();

                    if (_disableRecordDuringNavigation)
				        EnableContextControls(false);		
					
					break;

            
                case PromptForSaveResult.Cancel:

                    okayToLeave = false;
			
					break;

                case PromptForSaveResult.Yes:

					okayToLeave = Save();
				
					if (okayToLeave)
						RefreshView(false);
					break;

                default:

					Cancel();

					break;
            }

            // The stored answer is reset so the next prompt starts fresh.
            ResetPromptForSaveResult();

            _determiningIfOkayToLeaveRecord = false;

            return okayToLeave;

		}
				
        internal void EnterEditMode()
        {
            _view_OnEdit(this, new EventArgs());
        }
		
		/// <summary>
		/// A failed Save keeps the record and every mode unchanged. On success the list reloads on
		/// the saved row, and in persistent add mode a new record is started with focus on its
		/// first tab and control.
		/// </summary>
		private void Enter()
		{
			bool saveIsGood = Save();
			
            if(saveIsGood)
			{
				RefreshView(true);

                if (_addMode && _persistentAddMode)
                {
                    _view_OnAdd(this, EventArgs.Empty);
                    _view.SelectFirstTab();
                    _view.SelectFirstControl();
                }
                else
				    _addMode = false;
			}
			
		}

        protected bool UseDataSetRejectChangesForCancel
        {
            get { return _useDataSetRejectChangesForCancel; }
            set { _useDataSetRejectChangesForCancel = value; }
        }

        private void Cancel()
		{
            // The pending list item is withdrawn first; after the rollback, add mode ends, edit
            // state is left and the selected record is loaded again from the database.
            _view.CancelListItem();

            if (UseDataSetRejectChangesForCancel)
                _uberDataSet.RejectChanges();
            else
                HandleNavigationEvent(this);

            ClearDirty();
			_addMode = false;
			RefreshView(false);
            HandleNavigationEvent(this);
		}
		
        /// <summary>
        /// _editMode is assigned only here, so it changes together with the view state and the base
        /// presenter's enable state.
        /// </summary>
        protected void EnableContextControls(bool editMode)
        {
            _view.UpdateViewState(editMode);
			SetEnableMode(editMode);
            _editMode = editMode;
        }
    }
}
