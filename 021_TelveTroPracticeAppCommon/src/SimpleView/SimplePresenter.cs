/*
 * Connects an ISimpleView to loading and saving of the shared _uberDataSet. The constructor
 * subscribes to the view's events. Load and cancel reload the data set through LoadEverything and
 * then reset the view state. Enter saves and reloads only if the save succeeds. Save-record asks
 * OkayToLeaveCurrentRecord whether leaving the record must be cancelled.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.DataService;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema;
using TelveTro.Common;

namespace TelveTro.Practice.AppCommon.SimpleView{
    [CLSCompliant(false)]
    public class SimplePresenter : PresenterViewBase
    {

        protected ISimpleView _view;

        /// <summary>
        /// If derived classes specify a different TableName, be sure
        /// to call InitializeAfterDataLoad() in their LoadEverything().
        /// </summary>
        /// <param name="view"></param>
        /// <param name="name"></param>
        public SimplePresenter(ISimpleView view, string name)
            : base(view.SmartPart)
        {
            _view = view;
            _view.Text = name;
            _view.OnCancel += new EventHandler(_view_OnCancel);
            _view.OnDone += new EventHandler(_view_OnDone);
            _view.OnEnter += new EventHandler(_view_OnEnter);
            _view.OnLoad += new EventHandler(_view_OnLoad);
            // Only views that also implement ISaveableView route record changes through
            // OkayToLeaveCurrentRecord; other views never get this handler.
            if (_view is ISaveableView)
            {
                _view.OnSaveRecord += new EventHandler<CancelEventArgs>(_view_OnSaveRecord);
            }
        }

        public override void OnValueChanged(object sender, EventArgs e)
        {
            // Edits report true to UpdateViewState, while loads, refreshes and cancels report
            // false.
            _view.UpdateViewState(true);
        }

        protected override void InitializeCDAForLoads()
        {
            // The adapter is created at most once, and only when a primary table name is set; a
            // null name leaves it unset.
            if (IsCDAForLoadsNull && PrimaryTableName != null)
                CDAForLoads = ServiceManager.CurrentDataService.CreateDataAdapter(_uberDataSet, PrimaryTableName, null);
        }

        protected virtual void LoadEverything()
        {
            // Clearing first means a reload replaces the rows instead of adding to them, and it
            // drops any unsaved edits. InitializeAfterDataLoad runs only after the data is
            // present.
            _uberDataSet.Clear();
            DalUtilityMethods.LoadDataSet(ServiceManager.CurrentDataService, _uberDataSet);
            InitializeAfterDataLoad();
        }

        protected virtual void _view_OnLoad(object sender, EventArgs e)
        {
            try
            {
                LoadEverything();
            }
            catch (Exception ex)
            {
                // A load failure is shown to the user instead of being thrown. The view state is
                // still reset afterwards.
                MessageBox.Show(ex.Message);
            }
            _view.UpdateViewState(false);
        }

        protected virtual void _view_OnEnter(object sender, EventArgs e)
        {
            // A failed save skips the reload, so the user's edits stay in place.
            if (Save())
            {
                RefreshView(true);
            }
        }

        protected virtual void _view_OnDone(object sender, EventArgs e)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        protected virtual void _view_OnSaveRecord(object sender, CancelEventArgs e)
        {
            // Cancel is the inverse of the answer, so leaving is blocked whenever the user cancels
            // the prompt or a requested save fails.
            e.Cancel = !OkayToLeaveCurrentRecord();
        }
        protected virtual void _view_OnCancel(object sender, EventArgs e)
        {
            // Cancel discards pending edits by clearing and reloading the whole data set.
            RefreshView(true);
        }

        protected override void RefreshView(bool refreshData)
        {
            if (refreshData)
                LoadEverything();
            _view.UpdateViewState(false);
        }

        protected internal override bool OkayToLeaveCurrentRecord()
        {
            bool retVal = true;// presume cool unless it's not
            ValidateCurrentControl();
            // Each of the four prompt results is handled below. With NotNeeded, the method returns
            // true after ending edits (if enabled) and clearing the dirty flag. With Cancel it
            // returns false. With Yes it returns the save result. Any other answer rejects
            // changes, reloads and returns true.
            PromptForSave();
            if (PromptForSaveReturnValue == PromptForSaveResult.NotNeeded)
            {
                if (_invokeBeginOrEndEdit)
                {
                    DalUtilityMethods.PerformDataSetAction(ServiceManager.CurrentDataService, _uberDataSet, DalUtilityMethods.DataSetActions.EndEdit, _forceUnchangedRowsToBeModified);
                }
                ClearDirty();
            }
            else if (PromptForSaveReturnValue == PromptForSaveResult.Cancel)
            {
                retVal = false;
            }
            else if(PromptForSaveReturnValue == PromptForSaveResult.Yes)// (0 == response) = user is saying "yes"
            {
                retVal = Save();
                if (retVal) RefreshView(true);
            }
            else //user says "no" = (1 == response)
            {
                _uberDataSet.RejectChanges();

                ClearDirty();

                RefreshView(true);
            }
            // The stored prompt result is reset so it cannot carry over into the next call.
            ResetPromptForSaveResult();

            return retVal;
        }
    }
}
