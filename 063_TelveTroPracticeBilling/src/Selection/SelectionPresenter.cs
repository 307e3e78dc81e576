/*
 * Drives a two-grid billing selection screen. The left grid holds billable rows for the chosen
 * billing method, loaded by a background query. Checking rows copies them into a right-hand data
 * set of principal-client parent rows with child rows, and the presenter keeps left check boxes
 * and right rows in step in both directions, optionally cascading to child clients. Billing
 * actions turn the right-hand child rows into invoice infos. These are either published to the
 * detail or quick billing editors, or saved directly as standard or zero-billed invoices, after
 * which the selection is cleared and reloaded. Selections, scroll positions, the result limit and
 * the right data set live in a SelectionViewState that can be saved, restored and is disposed with
 * the presenter.
 */
namespace TelveTro.Practice.Billing.Selection
{
    #region Using Directives

    using TelveTro.Common;
    using TelveTro.Common.Controls.CommonShell;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Glossary;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;
    using TelveTro.PracticeSchema.Settings;
    using Microsoft.Practices.CompositeUI.EventBroker;
    using TelveTro.Practice.Billing.DetailBilling.Payment;
    using TelveTro.Practice.Billing.Grid;
    using TelveTro.Practice.Billing.Models;
    using TelveTro.Practice.Billing.Properties;
    using TelveTro.Practice.Billing.TypedDataSets;
    using JetBrains.Annotations;
    using Microsoft.Practices.CompositeUI.Utility;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using System.Windows.Forms;

    using TelveTro.Practice.Controls.Extensions;
    using Infragistics.Win.UltraWinGrid;
    using Expression = TelveTro.Common.DataService.Expression;

    #endregion

    /// <summary>
    /// Presenter for the selection view. It owns the left-grid table, the right-grid data set and
    /// the current state object, and attaches to the view's events only while a view is set.
    /// </summary>
    public class SelectionPresenter : PresenterBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// Name of the DataRelation from PrincipalClient to Selected rows. CreateRightDataSource,
        /// SaveState and RemoveRightChild all use this one name, so it must stay the same across
        /// them.
        /// </summary>
        public const string ParentRelation = "ParentRelation";
        /// <summary>
        /// Suffix for the companion string columns that CreateEmptyLeftDataSource adds beside id
        /// columns; it is internal so other code in the assembly can build the same column names.
        /// </summary>
        internal const string SortableTag = "_sortable";
        private ISelectionView _view;
        private IDataService _dataService;
        /// <summary>
        /// Left grid's bound table, replaced by each completed background load. Its primary key on
        /// secondary_KEY is what lets Rows.Find locate left rows when syncing with the right grid.
        /// </summary>
        private DataTable _leftGridTable;
        /// <summary>
        /// Right grid's data set with a PrincipalClient parent table and a Selected child table.
        /// After RestoreSelectionState it is the same instance as the state's RightGridDataSet, and
        /// its child rows are what the billing actions bill.
        /// </summary>
        private DataSet _rightGridDataSet;
        /// <summary>
        /// Holds billing method, result limit, right data set and saved scroll keys between loads
        /// and between views; created lazily by InitializeSelectionViewState.
        /// </summary>
        private SelectionViewState _selectionViewState;
        private bool _isInitialized;
        /// <summary>
        /// Runs left-grid queries off the calling thread; Load, SaveState and Dispose cancel queued
        /// work first so an older query is abandoned before a new one starts.
        /// </summary>
        private readonly BackgroundTaskQueue _taskQueue = new BackgroundTaskQueue();
        private bool _disposed;
        /// <summary>
        /// Base selection query of the last completed load, without the filter restriction or the
        /// result limit. SelectChildClients narrows it, so child clients are found even if the
        /// filter or the limit kept them out of the left grid.
        /// </summary>
        private Expression _dataExpression;
        /// <summary>
        /// Upper bound on error lines listed in one message; see GetErrorStringBuilder.
        /// </summary>
        private const int MaxDisplayedErrors = 30;
        private const string LeftTableName = "Billing";
        private const string RightParentTableName = "PrincipalClient";
        private const string RightChildTableName = "Selected";
        #endregion

        #region Constructors

        /// <summary>
        /// The finalizer path passes false, so it only sets the disposed flag and leaves the task
        /// queue and state object alone.
        /// </summary>
        ~SelectionPresenter()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose pattern implementation
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Only an explicit Dispose cancels queued loads and disposes the state. A state
                // returned by SaveState is this same object, so it is disposed here too unless
                // RestoreState has since replaced it.
                if (disposing)
                {
                    // dispose the managed resources
                    _taskQueue.CancelAllTasksAsync();
                    if (_selectionViewState != null)
                    {
                        _selectionViewState.Dispose();
                        _selectionViewState = null;
                    }
                }

                // no native resources to release
            }

            _disposed = true;
        }

        #endregion

        #region Events & Delegates

        /// <summary>
        /// This event is fired when the user wishes to
        /// edit the batch in the Detail Billing form.
        /// </summary>
        [EventPublication("ShowDetailBill")]
        public event EventHandler<DataEventArgs<BillingLinkInfo>> ShowDetailBill;

        /// <summary>
        /// This event is fired when the user wishes to
        /// edit the batch in the Integrated Invoices form.
        /// </summary>
        [EventPublication("ShowQuickBill")]
        public event EventHandler<DataEventArgs<BillingLinkInfo>> ShowQuickBill;

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the view being presented
        /// </summary>
        public ISelectionView View
        {
            get { return _view; }
            set
            {
                // Assigning the same view again is ignored, so its events are not attached twice;
                // any other value goes through SetView.
                if (!ReferenceEquals(_view, value))
                {
                    SetView(value);
                }
            }
        }

        /// <summary>
        /// True once Initialize has completed, and reset when the view is set to null.
        /// </summary>
        public bool IsInitialized
        {
            get
            {
                return _isInitialized;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Initializes the presenter and it's view.
        /// </summary>
        public void Initialize()
        {
            // Read from the service manager on every Initialize, so re-initialising picks up the
            // current data service; background loads query a clone of it.
            _dataService = ServiceManager.CurrentDataService;
            // Throws before any event is attached when no view is set.
            InitializeView();
            AttachEvents(true);
            _isInitialized = true;
        }

        /// <summary>
        /// Saves the presenter's state
        /// </summary>
        /// <returns>The state of the presenter</returns>
        [NotNull]
        internal SelectionViewState SaveState()
        {
            // Stop the last refresh
            _taskQueue.CancelAllTasksAsync();

            // The live state object is returned, not a copy, after the view's current values and
            // both grids' first visible rows are written into it.
            SelectionViewState result = _selectionViewState;

            result.BillingMethod = _view.BillingMethod;
            result.RightGridDataSet = _rightGridDataSet;
            result.ResultLimit = _view.ResultLimit;

            // The first visible left row is remembered by secondary_KEY, so RestoreSelectionState
            // can scroll back to it after the next load.
            DataRow firstRow = View.LeftGrid.FirstVisibleRow;
            if (firstRow != null)
            {
                result.LeftFirstKey = firstRow["secondary_KEY"];
            }

            firstRow = View.RightGrid.FirstVisibleRow;
            if (firstRow != null)
            {
                // The first visible right row may be a child in the Selected table. Only that
                // table has a parent relation, so it is mapped to its PrincipalClient row, whose
                // key RestoreSelectionState later looks up in the parent table.
                if(firstRow.Table.ParentRelations.Count > 0)
                    firstRow = firstRow.GetParentRow(ParentRelation);
                if(firstRow != null)
                    result.RightFirstKey = firstRow["principal__client_KEY"];
            }

            return result;
        }

        /// <summary>
        /// Restores the presenter's state
        /// </summary>
        /// <param name="state">The state of the presenter</param>
        internal void RestoreState(SelectionViewState state)
        {
            // If the state is invalid or empty, regenerate a new one using the current values in the view
            if (state == null && _view != null)
            {
                // Clearing the field first makes InitializeSelectionViewState build a fresh state
                // with the view's billing method and the firm's result limit.
                _selectionViewState = null;
                InitializeSelectionViewState(_view.BillingMethod);
            }
            else
            {
                // Otherwise the given state is kept as-is, including null when there is no view.
                // The next Load builds a state if it is null, and RestoreSelectionState rebinds
                // the right grid to the state's data set.
                _selectionViewState = state;
            }
        }

        /// <summary>
        /// Right-hand child rows that become invoice sources. Rows are yielded lazily, so the grid
        /// and data set are read when the caller enumerates, not when the property is read.
        /// </summary>
        internal IEnumerable<DataRow> SelectedRows
        {
            get
            {
                // Return the right grid's child rows in their displayed order when the grid is sorted
                if (_view.RightGrid.SortedColumns.Count > 0)
                {
                    // Because the MultiBand Grid's SortedColumns collection is only applied to the 
                    // visible rows, we must traverse the children to apply the sort to all child rows
                    foreach (var topLevelRow in _view.RightGrid.Rows)
                    {
                        foreach (UltraGridChildBand childBand in topLevelRow.ChildBands)
                        {
                            foreach (var childRow in childBand.Rows)
                            {
                                // Each bound grid row's ListObject is a DataRowView, whose Row is
                                // the underlying row in the Selected table.
                                yield return ((DataRowView) childRow.ListObject).Row;
                            }
                        }
                    }
                }
                else
                {
                    // Without a sort, rows come in Selected-table order, which is the order
                    // SelectRightRow and AddRightChildFromParent added them.
                    foreach (DataRow row in _rightGridDataSet.Tables[RightChildTableName].Rows)
                    {
                        yield return row;
                    }
                }
            }
        }

        #endregion

        #region View Methods

        /// <summary>
        /// Sets the active view and subscribes to the View's events.
        /// If null, it unsubscribes.
        /// </summary>
        /// <param name="view"></param>
        private void SetView(ISelectionView view)
        {
            // A null view is detached before _view is cleared, because AttachEvents does nothing
            // once there is no view.
            if (view == null)
            {
                AttachEvents(false);
                _isInitialized = false;
                _view = null;
            }
            else if (!ReferenceEquals(_view, view))
            {
                _view = view;
                // Initialize attaches this presenter's handlers to the new view and its grids and
                // marks the presenter initialized.
                Initialize();
            }
        }

        private void InitializeView()
        {
            // The only check made before events are attached; Initialize relies on it to stop
            // early.
            if (View == null) throw new ApplicationException("A null view cannot be initialized.");
        }

        /// <summary>
        /// Attaches/detaches event handlers
        /// </summary>
        /// <param name="attach"></param>
        private void AttachEvents(bool attach)
        {
            // Without a view there is nothing to attach to or detach from, so the call is a no-op.
            if (_view == null) return;
            if (attach)
            {
                // Every subscription added in this branch has a matching removal below. A handler
                // added to one branch needs the other too, or a view set to null keeps calling
                // this presenter.
                _view.LoadData += View_LoadData;
                _view.SelectAll += View_SelectAll;
                _view.DeselectAll += View_DeselectAll;
                _view.DetailBill += View_DetailBill;
                _view.QuickBill += View_QuickBill;
                _view.StandardBill += View_StandardBill;
                _view.ZeroBill += View_ZeroBill;
                _view.ResultLimitIncreased += View_ResultLimitIncreased;
                _view.LeftGrid.SelectionChanged += LeftGrid_SelectionChanged;
                _view.LeftGrid.SelectAll += LeftGrid_SelectAll;
                _view.LeftGrid.DeselectAll += LeftGrid_DeselectAll;
                _view.LeftGrid.PrintGrid += LeftGrid_PrintGrid;
                _view.LeftGrid.SortChanged += LeftGrid_SortChanged;
                _view.RightGrid.SelectionChanged += RightGrid_SelectionChanged;
                _view.RightGrid.DeselectAll += RightGrid_DeselectAll;
                _view.RightGrid.PrintGrid += RightGrid_PrintGrid;
            }
            else
            {
                _view.LoadData -= View_LoadData;
                _view.SelectAll -= View_SelectAll;
                _view.DeselectAll -= View_DeselectAll;
                _view.DetailBill -= View_DetailBill;
                _view.QuickBill -= View_QuickBill;
                _view.StandardBill -= View_StandardBill;
                _view.ZeroBill -= View_ZeroBill;
                _view.ResultLimitIncreased -= View_ResultLimitIncreased;
                _view.LeftGrid.SelectionChanged -= LeftGrid_SelectionChanged;
                _view.LeftGrid.SelectAll -= LeftGrid_SelectAll;
                _view.LeftGrid.DeselectAll -= LeftGrid_DeselectAll;
                _view.LeftGrid.PrintGrid -= LeftGrid_PrintGrid;
                _view.LeftGrid.SortChanged -= LeftGrid_SortChanged;
                _view.RightGrid.SelectionChanged -= RightGrid_SelectionChanged;
                _view.RightGrid.DeselectAll -= RightGrid_DeselectAll;
                _view.RightGrid.PrintGrid -= RightGrid_PrintGrid;
            }
        }

        /// <summary>
        /// Loads the view
        /// </summary>
        private void Load()
        {
            // cancel the last refresh
            _taskQueue.CancelAllTasksAsync();

            // Read once for the state and the base query; the restriction and the sort keys read
            // the view's billing method again.
            BillingMethod billingMethod = _view.BillingMethod;

            // Sets up the state and, on a first load or after the method changes, binds fresh
            // empty grids before the query starts.
            InitializeSelectionViewState(billingMethod);

            // WIP cut-off date from user preferences, with the invoice model's default date passed
            // as the fallback.
            DateTime wipDate = UserPreferences.Instance.GetBillingWipDate(Models.InvoiceModel.InvoiceDateDefault);

            Expression dataExpression;

            // Base query for the billing method and the WIP sign options. It is kept apart from
            // the restriction so the callback can store it for SelectChildClients.
            dataExpression = SelectionService.CreateSelectionQuery(
                _dataService,
                billingMethod,
                wipDate,
                _view.PositiveWip,
                _view.NegativeWip
                );

            // The user's filter restriction, applied only to the left-grid query inside the
            // background task.
            Expression restrictionExpression = SelectionService.CreateSelectionRestriction(
                _dataService,
                _view.BillingMethod,
                _view.PositiveWip,
                _view.NegativeWip,
                _view.ApplyFilterEventArgs
                );

            // The left grid's sort columns, with the method's selection keys, become the server
            // ordering passed to Limit, so the rows kept by the cap follow the user's sort.
            IEnumerable<SortElement> sortList = _view.LeftGrid.SortedColumns.GetSortElements(null, null, SelectionService.GetSelectionKeys(_view.BillingMethod));
            ICollection<OrderingListElement> listSortList = sortList.ToOrderingListElements();


            // Captured before queueing, so the background query and the callback both use the
            // limit that was current when this load began.
            int resultLimit = _selectionViewState.ResultLimit;

            _view.Loading = true;
            // The first delegate runs the query on a cloned data service and uses only locals
            // captured above; the second applies the resulting table to the grids and the view.
            _taskQueue.EnqueueSkippableFunction(
                () =>
                {
                    Expression queryExpression = dataExpression.Restrict(restrictionExpression).Limit(resultLimit, listSortList);
                    return _dataService.Clone().QueryTable(LeftTableName, queryExpression, null);
                },
                resultDataTable =>
                {
                    // _dataExpression is replaced only here, so it matches the query of the rows
                    // now shown rather than a load still pending.
                    _leftGridTable = resultDataTable;
                    _dataExpression = dataExpression;
                    _view.Loading = false;

                    // Made writable so the left check boxes and SelectLeftRow can set it.
                    _leftGridTable.Columns["selected"].ReadOnly = false;

                    _view.LeftGrid.SetDataBinding(_leftGridTable, string.Empty);
                    // The key is set after binding but before RestoreSelectionState, which finds
                    // left rows by secondary_KEY.
                    _leftGridTable.PrimaryKey = new[]
                                                    {
                                                        _leftGridTable.Columns["secondary_KEY"]
                                                    };
                    // Re-checks left rows already present in the right-hand selection and applies
                    // any saved scroll positions.
                    RestoreSelectionState();
                    _view.HandleSelectionChanged(HasSelections);

                    _view.HideThrobberPanel();
                    _view.ResultLimit = resultLimit;
                    // Shows the result-limit control when the cap was reached. With a limit of
                    // 500, exactly 500 returned rows means more may exist and the control shows;
                    // 499 rows hides it.
                    _view.SetResultLimitVisible(_leftGridTable.Rows.Count >= resultLimit);

                    
                }
                );
        }

        /// <summary>
        /// Initializes the selection view state if this is the first time we've loaded
        /// </summary>
        /// <param name="billingMethod">Latest billing method to initialize with</param>
        private void InitializeSelectionViewState(BillingMethod billingMethod)
        {
            // If there's no previous _selectionViewState, create a new instance
            if (_selectionViewState == null)
                _selectionViewState = new SelectionViewState
                {
                    BillingMethod = billingMethod,
                    ResultLimit = FirmSettings.Instance.ResultLimit
                };
            else
            {
                // If there is a _selectionViewState, test the billing method
                // to determine whether or not to dump the data to start over
                if (_selectionViewState.BillingMethod != billingMethod)
                {
                    // A different billing method gives the right grid different columns, so
                    // earlier selections are discarded; the check below then rebuilds the grids if
                    // the state is left without a data set.
                    SelectionViewState.ClearRightGridDataSet(_selectionViewState);
                    _selectionViewState.BillingMethod = billingMethod;
                }
            }

            // Only when the state has no right data set are both grids rebound to new structures.
            // The right data set's columns follow the view's current billing method, and the empty
            // left table shows that method's columns until the query returns.
            if (_selectionViewState.RightGridDataSet == null)
            {
                _rightGridDataSet = CreateRightDataSource();
                _selectionViewState.RightGridDataSet = _rightGridDataSet;
                _view.RightGrid.SetDataBinding(_rightGridDataSet, RightParentTableName);
                _leftGridTable = CreateEmptyLeftDataSource(billingMethod);
                _view.LeftGrid.SetDataBinding(_leftGridTable, string.Empty);
            }
        }

        /// <summary>
        /// Rehydrates the current data sets in the right-hand grid using 
        /// the (possibly new) ADO.NET data set.
        /// </summary>
        private void RestoreSelectionState()
        {
            // Covers a state whose data set was cleared: a new empty one is created from the
            // view's billing method.
            if (_selectionViewState.RightGridDataSet == null)
            {
                _selectionViewState.RightGridDataSet = CreateRightDataSource();
            }

            DataTable parentTable = _selectionViewState.RightGridDataSet.Tables[RightParentTableName];
            // Rebinds only when the state carries a different data set, such as one restored from
            // another view; an unchanged data set keeps its existing binding.
            if (!ReferenceEquals(_rightGridDataSet, _selectionViewState.RightGridDataSet))
            {

                _rightGridDataSet = _selectionViewState.RightGridDataSet;
                _view.RightGrid.SetDataBinding(_rightGridDataSet, parentTable.TableName);
            }

            // Scroll keys saved by SaveState are applied once and then cleared, so later reloads
            // leave the grids where they are.
            _view.LeftGrid.FirstVisibleRow = _leftGridTable.Rows.Find(_selectionViewState.LeftFirstKey);
            _view.RightGrid.FirstVisibleRow = parentTable.Rows.Find(_selectionViewState.RightFirstKey);

            _selectionViewState.LeftFirstKey = null;
            _selectionViewState.RightFirstKey = null;


            // Every right-hand child re-checks its left row by secondary_KEY. Children that are
            // not among the loaded rows, for example beyond the result limit, are skipped by
            // SelectLeftRow.
            DataTable rightGridChildTable = _rightGridDataSet.Tables[RightChildTableName];
            foreach (DataRow row in rightGridChildTable.Rows)
            {
                SelectLeftRow(row["secondary_KEY"], true);
            }
        }

        /// <summary>
        /// Rounds a WIP amount using the user's rounding preferences. Null stays null, and any
        /// rounding method other than the two below returns the amount unchanged.
        /// </summary>
        private static decimal? Round(decimal? unrounded)
        {
            if (!unrounded.HasValue) return null;

            decimal result = unrounded.Value;
            switch (UserPreferences.Instance.BillingStandardRoundingMethod)
            {
                case RoundingMethod.StandardRounding:
                    result = TelveTro.Common.MathTools.RoundToInterval(result, UserPreferences.Instance.BillingRoundingIncrement);
                    break;
                // Rounds up to the next increment. With an increment of 10 and an amount of 123:
                // if RoundToInterval gives 120, which is below 123, 10 is added to make 133, which
                // rounds to 130. If it already gives 130, the amount is left at 123 and then
                // rounds to 130.
                case RoundingMethod.UpIfExceeds:
                    decimal rounded = TelveTro.Common.MathTools.RoundToInterval(result, UserPreferences.Instance.BillingRoundingIncrement);
                    if (rounded < result)
                        result += UserPreferences.Instance.BillingRoundingIncrement;
                    result = TelveTro.Common.MathTools.RoundToInterval(result, UserPreferences.Instance.BillingRoundingIncrement);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Indicates whether or not any any selections have been made in the grid
        /// </summary>
        private bool HasSelections
        {
            // Counts child rows only, so a parent row on its own does not count as a selection.
            get { return _rightGridDataSet.Tables[RightChildTableName].Rows.Count > 0; }
        }
        /// <summary>
        /// Creates invoices from the selection and passes them to the given action
        /// </summary>
        /// <param name="action"></param>
        /// <param name="quickBillValidation"></param>
        private void ManualBill(EventHandler<DataEventArgs<BillingLinkInfo>> action, bool quickBillValidation)
        {
            // Quick bill and detail bill validate the selected rows differently. The errors
            // dictionary serves as a set of message texts, and only its keys are ever read.
            RowValidationMethod validationMethod = quickBillValidation ? RowValidationMethod.QuickBill : RowValidationMethod.DetailBill;
            Dictionary<string, bool> errors = new Dictionary<string, bool>();

            // Get the selected rows and extract the invoice info; check for duplicate invoice issues
            IEnumerable<InvoiceInfo> invoiceInfos = SelectionService.CreateInvoiceInfos(_dataService, SelectedRows, _view.BillingMethod, validationMethod, errors);

            // Errors are shown only for quick billing or, for detail billing, under the Time
            // method. In other cases they are not displayed, and billing continues with the
            // invoice infos that were built.
            if (errors.Count > 0)
            {
                // Identifies a quick-bill call by comparing the passed delegate with the
                // ShowQuickBill event's current delegate.
                if (action == ShowQuickBill)
                {
                    ShowManualBillErrors(
                        StringFormatter.Format(
                            BillingStrings.BillingSelection_WipNeededForQuickBillPrompt,
                            GlossaryTerms.Instance.Client.Plural),
                        errors);
                }
                else if (_view.BillingMethod == BillingMethod.Time)
                {
                    ShowManualBillErrors(
                        StringFormatter.Format(
                            BillingStrings.BillingSelection_EngagementDataNeededForBillingPrompt,
                            GlossaryTerms.Instance.Client.Plural,
                            GlossaryTerms.Instance.Engagement.Singular),
                        errors);
                }
            }

            // Nothing is published when no invoice info was built, even if an error message was
            // just shown.
            if (!invoiceInfos.Any()) return;

            if (action != null)
            {
                // Subscribers receive this presenter's WorkItem together with every invoice info
                // built from the selection.
                var info = new BillingLinkInfo { WorkItem = WorkItem };
                info.InvoiceInfos.AddRange(invoiceInfos);
                action(this, new DataEventArgs<BillingLinkInfo>(info));
            }
        }

        /// <summary>
        /// Creates invoices from the select selection and batch saves them.
        /// </summary>
        private bool AutomaticBill(bool zeroBill)
        {
            // Create invoices and check for duplicate invoice issues
            var errors = new Dictionary<string, bool>();
            // Uses automatic-bill validation. When no invoice can be built, the errors are shown
            // and false tells the caller not to clear the selection or reload.
            IEnumerable<InvoiceInfo> invoiceInfos = SelectionService.CreateInvoiceInfos(_dataService, SelectedRows, _view.BillingMethod, RowValidationMethod.AutomaticBill, errors);

            if (!invoiceInfos.Any())
            {
                if (errors.Count > 0) ShowAutomaticBillErrors(errors);
                return false;
            }

            // One data set is reused for every invoice. It is cleared and reconfigured on each
            // pass, so each save contains only that invoice's rows.
            var ds = new DetailBillingDataSet();
            var applier = new PaymentApplier();
            // Becomes true once any invoice saves without row errors; a single success makes the
            // caller clear the selection and reload.
            bool success = false;
            var dataSetErrors = new Dictionary<string, bool>();
            foreach (InvoiceInfo invoiceInfo in invoiceInfos)
            {
                ds.Clear();
                var model = new InvoiceModel(ds);
                Models.InvoiceModel.ConfigureDataSet(ds);
                // Validation results are collected instead of being shown in dialogs, so the whole
                // batch runs without prompts.
                model.UseMessageBoxesForValidationMethods = false;
                model.LoadNew(invoiceInfo);

                // Set the total billed
                try
                {
                    if(zeroBill)
                    {
                        model.TotalBilled = 0;
                    }
                    else
                    {
                        // Bills the rounded WIP, floored at zero. A positive WIP bills its rounded
                        // amount, a negative WIP bills 0, and a null WIP rounds to null and bills
                        // 0.
                        model.TotalBilled = System.Math.Max(0, Round(model.TotalWipAmt) ?? 0);
                    }
                }
                catch
                {
                    // Ignore errors, e.g. trying to set a negative TotalBilled on paid-in-full invoice.
                }

                // Prepare for update
                model.PrepareForSave();

                // Load validation errors if the presently selected total billed is invalid
                if (model.IsTotalBilledInvalid)
                {
                    // An invalid total skips saving this invoice and lists the affected items by
                    // billing method: engagements for Time, projects including the no-project case
                    // for Project, and the bare client id for Client.
                    BillingMethod billingMethod = _view.BillingMethod;
                    foreach (ClientBillingInfo clientBillingInfo in invoiceInfo.ClientBillingInfos)
                    {
                        switch (billingMethod)
                        {
                            case BillingMethod.Time:
                                if (clientBillingInfo.EngagementKeys.Count > 0)
                                {
                                    LoadClientErrors(
                                        errors,
                                        clientBillingInfo.ClientId,
                                        clientBillingInfo.EngagementKeys,
                                        "Engagement",
                                        EngagementEntity.EngagementKey,
                                        EngagementEntity.EngagementTemplateEngagementTemplateId);
                                }
                                break;

                            case BillingMethod.Project:
                                if (clientBillingInfo.ProjectKeys.Count > 0)
                                {
                                    LoadClientErrors(
                                        errors,
                                        clientBillingInfo.ClientId,
                                        clientBillingInfo.ProjectKeys,
                                        "Project",
                                        ProjectEntity.ProjectKey,
                                        ProjectEntity.ProjectNumber);
                                }
                                // Covers WIP without a project: the message pairs the client id
                                // with an empty project id.
                                if (clientBillingInfo.NullProjectKeyExists)
                                {
                                    LoadClientErrors(
                                        errors,
                                        clientBillingInfo.ClientId,
                                        "Project",
                                        ProjectEntity.ProjectKey,
                                        ProjectEntity.ProjectNumber);
                                }
                                break;

                            case BillingMethod.Client:
                                errors[clientBillingInfo.ClientId] = false;
                                break;
                        }
                    }
                    // Moves on to the next invoice without loading payments or saving this one.
                    continue;
                }

                // Load payments
                applier.LoadPayments(model);

                // Save all the updated items as a batch
                try
                {
                    // A save that throws shows its message right away and does not count as a
                    // success; the remaining invoices are still attempted.
                    _dataService.Update2(ds);
                }
                catch (Exception exception)
                {
                    _view.ShowError(exception.Message);
                    continue;
                }

                // Handle errors while invoces are being automatically saved
                if (ds.HasErrors)
                {
                    // Add data error text
                    dataSetErrors[ds.GetFirstError()] = false;
                }
                else
                {
                    // Reached only when the save left no row errors. A data set with errors
                    // instead records its first error text, once per distinct text.
                    success = true;
                    // Points the model at the saved invoice row before payments are applied to it.
                    model.UseFirstInvoiceRow(ds);

                    if (applier.CanApplyPayments)
                    {
                        // Apply payments
                        try
                        {
                            // A payment failure is reported for this invoice, but the invoice
                            // stays saved and still counts as a success.
                            applier.ApplyPayments(model, _view as IWin32Window);
                        }
                        catch (PaymentApplicationException exception)
                        {
                            _view.ShowError(
                                StringFormatter.Format(
                                    BillingStrings.IntegratedInvoices_PaymentAmountsCouldNotBeAppliedPrompt,
                                    model.InvoiceNumberAsString) +
                                Environment.NewLine + exception.Message);
                        }
                    }
                }
            }

            // Show validation errors from invoice saves
            ShowAutomaticBillErrors(errors);
            // Shown after the loop: validation errors first, then save errors as a separate
            // message.
            ShowDataSetErrors(dataSetErrors);
            return success;
        }

        /// <summary>
        /// Joins error texts one per line in the dictionary's enumeration order. The thirty-first
        /// text adds the "more not shown" notice and stops, so 45 errors give 30 lines plus that
        /// notice. An empty dictionary gives an empty builder.
        /// </summary>
        private static StringBuilder GetErrorStringBuilder(Dictionary<string, bool> errors)
        {
            var builder = new StringBuilder();

            // Build a string with invoices that caused the silent error.
            if (errors.Count == 0) return builder;

            int index = 1;
            foreach (string error in errors.Keys)
            {
                if (index > MaxDisplayedErrors)
                {
                    builder.Append(BillingStrings.DetailBillingPresenter_FailedSaveMoreIssueNotShownPrompt);
                    break;
                }
                builder.AppendLine(error);
                index++;
            }

            return builder;
        }

        /// <summary>
        /// Shows DataSet-based errors
        /// </summary>
        /// <param name="errors"></param>
        private void ShowDataSetErrors(Dictionary<string, bool> errors)
        {
            if (errors.Count == 0) return;

            StringBuilder builder = GetErrorStringBuilder(errors);
            _view.ShowError(builder.ToString());
        }

        /// <summary>
        /// Shows the caller's prompt, a blank line, then the listed error texts; an empty
        /// dictionary shows nothing.
        /// </summary>
        private void ShowManualBillErrors(string errorMessage, Dictionary<string, bool> errors)
        {
            if (errors.Count == 0) return;

            StringBuilder builder = GetErrorStringBuilder(errors);

            _view.ShowInformation(
                errorMessage +
                Environment.NewLine + Environment.NewLine +
                builder);
        }

        /// <summary>
        /// Same layout as manual errors, with the standard-bill prompt built from the plural client
        /// term.
        /// </summary>
        private void ShowAutomaticBillErrors(Dictionary<string, bool> errors)
        {
            if (errors.Count == 0) return;
            StringBuilder builder = GetErrorStringBuilder(errors);
            _view.ShowInformation(
                StringFormatter.Format(
                    BillingStrings.BillingSelection_StandardBillErrorPrompt,
                    GlossaryTerms.Instance.Client.Plural) +
                Environment.NewLine + Environment.NewLine +
                builder);
        }

        /// <summary>
        /// Adds one message per secondary key, each pairing the client id with the id looked up for
        /// that key. Identical messages collapse, because the message text is the dictionary key.
        /// </summary>
        private void LoadClientErrors(
            IDictionary<string, bool> clientErrors,
            string clientId,
            IEnumerable<int> secondaryKeys,
            string secondaryKeyTable,
            string keyName,
            string idName)
        {
            foreach (int secondaryKey in secondaryKeys)
            {
                clientErrors[CreateClientErrorText(clientId, GetSecondaryId(secondaryKey, secondaryKeyTable, keyName, idName))] = false;
            }
        }

        /// <summary>
        /// Overload for a missing secondary key. GetSecondaryId returns an empty id for a null key,
        /// so a single message carrying only the client id is added.
        /// </summary>
        private void LoadClientErrors(
            IDictionary<string, bool> clientErrors,
            string clientId,
            string secondaryKeyTable,
            string keyName,
            string idName)
        {
            clientErrors[CreateClientErrorText(clientId, GetSecondaryId(null, secondaryKeyTable, keyName, idName))] = false;
        }

        /// <summary>
        /// Message text for one client and item pair; it is also the dictionary key, so it decides
        /// what counts as a duplicate.
        /// </summary>
        private static string CreateClientErrorText(string clientId, string secondaryId)
        {
            return StringFormatter.Format(
                BillingStrings.IntegratedInvoices_DuplicateIDSortPair,
                clientId,
                secondaryId);
        }

        /// <summary>
        /// Fetches the row for the key from the named table and returns its id field. A null key, a
        /// missing table, zero or several rows, or a null id all yield an empty string.
        /// </summary>
        private string GetSecondaryId(int? key, string table, string keyField, string idField)
        {
            var result = string.Empty;
            if (!key.HasValue) return result;

            var data = _dataService.GetByKey(table, keyField, key);
            if (data == null || data.Tables == null ||
                !data.Tables.Contains(table)) return result;

            DataRow[] rows = data.Tables[table].Select();
            if (rows != null && rows.Length == 1)
            {
                if (rows[0][idField] == DBNull.Value) return result;
                return rows[0].Field<string>(idField);
            }

            return result;
        }


        
        // Deselect the row in the right grid that represents this left row
        private void DeselectRightRow(DataRow leftRow)
        {
            // A null or non-int key yields null here, and nothing is removed.
            Int32? leftKey = leftRow["secondary_KEY"] as Int32?;

            if (leftKey.HasValue) RemoveRightChild(leftKey.Value);
        }

        /// <summary>
        /// Adds a left row to the right grid as a child of its principal client, creating that
        /// parent if needed. A row is top level when its client is its own principal. For example,
        /// client 12 with principal 7 creates an unchecked parent 7 with child 12. Later selecting
        /// client 7 itself checks parent 7 and adds child 7.
        /// </summary>
        private void SelectRightRow(DataRow leftRow)
        {
            object clientKey = leftRow["client_KEY"];
            object principalClientKey = leftRow["principal__client_KEY"];
            Int32? secondaryKey = leftRow["secondary_KEY"] as Int32?;

            bool topLevel = clientKey.Equals(principalClientKey);

            var rows = _rightGridDataSet.Tables[RightParentTableName];
            DataRow parentRow = rows.Rows.Find(principalClientKey);
            if (parentRow != null)
            {
                if (topLevel)
                {
                    // If the top level already exists, only change the top level row; 
                    // leave the children alone.
                    parentRow["selected"] = true;
                }
            }
            else
            {
                // Create new top level in right-hand grid
                {
                    parentRow = rows.NewRow();
                    parentRow["selected"] = topLevel;
                    parentRow["principal__client_KEY"] = principalClientKey;
                    parentRow["principal__client_id"] = leftRow["principal__client_id"];
                    parentRow["principal__galsavelscription"] = leftRow["principal__galsavelscription"];
                    rows.Rows.Add(parentRow);
                }


                // Re-applies the parent band's sort so the new parent row is placed by it.
                if (_view.RightGrid.SortedColumns.Count > 0)
                {
                    // Refresh the from the sorted columns
                    _view.RightGrid.SortedColumns.RefreshSort(false);
                }

            }

            // Add the second level (indented)
            DataTable childrenData = _rightGridDataSet.Tables[RightChildTableName];
            // Child rows are keyed by secondary_KEY, so selecting the same left row again does not
            // add a second child.
            if (childrenData.Rows.Find(secondaryKey) == null)
            {
                DataRow row = childrenData.NewRow();
                row["selected"] = true;
                row["secondary_KEY"] = secondaryKey;
                row["secondary_description"] = leftRow["secondary_description"];
                row["client_KEY"] = clientKey;
                row["client__client_id"] = leftRow["client__client_id"];
                row["client__description"] = leftRow["client__description"];
                row["principal__client_KEY"] = principalClientKey;

                row["wip_amount"] = leftRow["wip_amount"];


                // Copies the method-specific columns that CreateRightDataSource added for Time or
                // Project; Client billing has none.
                switch (View.BillingMethod)
                {
                    case BillingMethod.Time:
                        row["engagement__engagement_template__engagement_template_id"] = leftRow["engagement__engagement_template__engagement_template_id"];
                        row["engagement__description"] = leftRow["engagement__description"];

                        break;

                    case BillingMethod.Project:
                        row["project__project_number"] = leftRow["project__project_number"];
                        row["project_id"] = leftRow["project_id"];
                        row["project__description"] = leftRow["project__description"];

                        break;
                }

                
                childrenData.Rows.Add(row);
               
                // Band 1 is the child band under the ParentRelation binding. Its own sort is
                // re-applied so the new child row is placed by it.
                if (_view.RightGrid.SortedColumns.Band.Layout.Bands[1].SortedColumns.Count > 0)
                {
                    _view.RightGrid.SortedColumns.Band.Layout.Bands[1].SortedColumns.RefreshSort(false);
                }
            }
        }

        /// <summary>
        /// Selects the new parent row, does not select the child rows
        /// </summary>
        /// <param name="rightParentRow"></param>
        private void AddRightChildFromParent(DataRow rightParentRow)
        {
            // In Client billing a parent check creates a child keyed by the principal client key.
            // That is the key RightGrid_SelectionChanged also uses for the left row. Nothing is
            // added if a child with that key already exists.
            DataTable childrenData = _rightGridDataSet.Tables[RightChildTableName];
            object secondaryKey = rightParentRow["principal__client_KEY"];
            if (childrenData.Rows.Find(secondaryKey) == null)
            {
                DataRow row = childrenData.NewRow();

                var secondaryKeyField = rightParentRow["principal__client_id"];
                row["selected"] = true;
                row["secondary_KEY"] = secondaryKey;
                row["secondary_description"] = secondaryKeyField;
                row["client_KEY"] = secondaryKey;
                row["client__client_id"] = secondaryKeyField;
                row["principal__client_KEY"] = secondaryKey;
                row["principal__client_id"] = secondaryKeyField;
                
                childrenData.Rows.Add(row);
            }
        }

        /// <summary>
        /// Removes deselected top level rows and de-selects secondary rows
        /// </summary>
        /// <param name="childKey">Child key to remove</param>
        private void RemoveRightChild(object childKey)
        {
            // Removes a child by secondary_KEY and tidies its parent. For example, removing client
            // 12 under principal 7 leaves parent 7 while it has other children and removes it when
            // 12 was the last one. Removing client 7 itself also unchecks parent 7. An unknown key
            // does nothing.
            DataTable childrenData = _rightGridDataSet.Tables[RightChildTableName];

            DataRow childRow = childrenData.Rows.Find(childKey);
            if (childRow != null)
            {
                // Both keys are read before removal, because a row removed from its table no
                // longer holds data; both must be non-null ints for these casts.
                int principalClientKey = (int)childRow["principal__client_KEY"];
                int clientKey = (int)childRow["client_KEY"];
                childrenData.Rows.Remove(childRow);

                DataTable parentData = _rightGridDataSet.Tables[RightParentTableName];
                DataRow parentRow = parentData.Rows.Find(principalClientKey);
                if (parentRow != null)
                {
                    bool topLevel = clientKey == principalClientKey;
                    if (topLevel)
                    {
                        // The removed row was the principal client's own row, so deselect the parent row.
                        parentRow["selected"] = false;
                    }

                    // Uses the relation built in CreateRightDataSource; a parent left with no
                    // children is dropped from the grid.
                    if (parentRow.GetChildRows(ParentRelation).Length == 0)
                    {
                        parentData.Rows.Remove(parentRow);

                    }
                }
            }
        }

        private void DeselectAllFromRight()
        {
            // Unchecks every checked left row, then empties the right grid one child at a time.
            foreach (var leftRow in _leftGridTable.AsEnumerable().Where(leftRow => leftRow["selected"].Equals(true)))
            {
                leftRow["selected"] = false;
            }

            // Select() returns an array snapshot, so removing rows inside the loop does not
            // disturb the enumeration.
            foreach (
                DataRow childRow in _rightGridDataSet.Tables[RightChildTableName].Select()
                )
            {
                RemoveRightChild(childRow["secondary_KEY"]);
            }
            // Allow the user to handle what to do next.
            View.HandleSelectionChanged(false);
        }

        /// <summary>
        /// Cascades a left selection to the clients whose principal is this row's client, but only
        /// when the user preference is on. A null row throws before the preference is checked.
        /// </summary>
        private void SelectChildClients(DataRow leftRow)
        {
            if (null == leftRow) throw new ArgumentNullException("leftRow");
            if (!UserPreferences.Instance.BillingAutoSelectChildClients) return;

            int clientKey = (int)leftRow["client_KEY"];
            // Children are rows whose principal client is this client and whose own client is not,
            // so the parent's own row is excluded.
            Expression dataExpression = _dataExpression.Restrict(Fields.PrincipalClientKey == clientKey & Fields.ClientKey != clientKey);

            if (View.BillingMethod == BillingMethod.Time)
            {
                // Under Time billing, children are limited to the parent's engagement template. An
                // empty template id throws, since the restriction needs one.
                string engagementTemplateId = leftRow.Field<string>("engagement__engagement_template__engagement_template_id");
                if (string.IsNullOrEmpty(engagementTemplateId)) throw new ArgumentException("The parent row's engagement template id cannot be empty or null", "leftRow");
                dataExpression = dataExpression.Restrict(Fields.EngagementEngagementTemplateEngagementTemplateId == engagementTemplateId);
            }

            // Runs synchronously on the shared data service rather than the background queue, so
            // the calling event handler waits for it.
            var childClients = _dataService.QueryTable(dataExpression);

            // Children outside the loaded left rows still join the right grid; SelectLeftRow
            // checks only the ones that are loaded.
            foreach (DataRow childRow in childClients.Rows)
            {
                SelectRightRow(childRow);
                SelectLeftRow(childRow["secondary_KEY"], true);
            }
        }

        /// <summary>
        /// Sets a left check box by key; a key that is not among the loaded rows is ignored.
        /// </summary>
        private void SelectLeftRow(object key, bool selected)
        {
            DataRow leftRow = _leftGridTable.Rows.Find(key);
            if (leftRow != null)
            {
                leftRow["selected"] = selected;
            }
        }

        /// <summary>
        /// Acts only on rows whose check state differs, so existing selections are not processed
        /// again. Newly checked rows also pull in child clients when has_children is true. The view
        /// is told about the selection once, after all rows.
        /// </summary>
        private void SelectAllFromLeft(bool selected)
        {
            foreach (DataRow leftRow in _leftGridTable.Rows)
            {
                bool isSelected = leftRow["selected"].Equals(true);
                if (isSelected != selected)
                {
                    leftRow["selected"] = selected;

                    if (selected)
                    {
                        SelectRightRow(leftRow);
                        if (leftRow["has_children"].Equals(true)) SelectChildClients(leftRow);

                    }
                    else
                    {
                        RemoveRightChild(leftRow["secondary_KEY"]);
                    }
                }
            }
            View.HandleSelectionChanged(HasSelections);
        }

        /// <summary>
        /// Builds the empty left table bound before the first query returns: common columns first,
        /// then the billing method's columns, then wip_amount, with a non-null secondary_KEY as
        /// primary key.
        /// </summary>
        [NotNull]
        private static DataTable CreateEmptyLeftDataSource(BillingMethod billingMethod)
        {
            // An invariant locale keeps the data set's string comparisons and formatting
            // independent of the user's culture.
            var sourceData = new DataSet { Locale = CultureInfo.InvariantCulture };
            DataTable table = sourceData.Tables.Add(LeftTableName);

            DataColumn column = table.Columns.Add("selected", typeof(bool));
            column.DefaultValue = true;

            DataColumn key = table.Columns.Add("secondary_KEY", typeof(int));
            key.DefaultValue = DBNull.Value;
            key.AllowDBNull = false;
            table.Columns.Add("secondary_description", typeof(string));

            table.Columns.Add("client_KEY", typeof(int));
            table.Columns.Add("client__client_id", typeof(string)).DefaultValue = string.Empty;
            // Each string id column has a companion with the SortableTag suffix that also defaults
            // to empty.
            table.Columns.Add("client__client_id" + SortableTag, typeof(string)).DefaultValue = string.Empty;
            table.Columns.Add("client__description", typeof(string)).DefaultValue = string.Empty;
            table.Columns.Add("principal__client_KEY", typeof(int)).DefaultValue = 0;
            table.Columns.Add("principal__client_id", typeof(string)).DefaultValue = string.Empty;
            table.Columns.Add("principal__client_id" + SortableTag, typeof(string)).DefaultValue = string.Empty;
            switch (billingMethod)
            {
                case BillingMethod.Client:
                    // Add additional fields for staff members and the client's office
                    table.Columns.Add("client__office__office_id", typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("client__office__office_id" + SortableTag, typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("client__associate__staff__staff_id", typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("client__associate__staff__staff_id" + SortableTag, typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("client__manager__staff__staff_id", typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("client__manager__staff__staff_id" + SortableTag, typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("client__partner__staff__staff_id", typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("client__partner__staff__staff_id" + SortableTag, typeof(string)).DefaultValue = string.Empty;
                    break;

                case BillingMethod.Time:
                    // Add additional fields for time-based billing settings
                    table.Columns.Add("engagement_KEY", typeof(int));
                    table.Columns.Add("engagement__engagement_template__engagement_template_id", typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("engagement__engagement_template__engagement_template_id" + SortableTag, typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("engagement__description", typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("engagement__office__office_id", typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("engagement__office__office_id" + SortableTag, typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("engagement__manager__staff__staff_id", typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("engagement__manager__staff__staff_id" + SortableTag, typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("engagement__biller__staff__staff_id", typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("engagement__biller__staff__staff_id" + SortableTag, typeof(string)).DefaultValue = string.Empty;
                    break;

                case BillingMethod.Project:
                    // Add additional fields for project-specific billing settings
                    table.Columns.Add("project__project_KEY", typeof(int));
                    table.Columns.Add("project__project_number", typeof(int)).DefaultValue = 0;
                    table.Columns.Add("project_id", typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("project_id" + SortableTag, typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("project__description", typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("project__responsible__staff_id", typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("project__responsible__staff_id" + SortableTag, typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("project__current_due_date", typeof(DateTime));
                    table.Columns.Add("project__actual_complete_date", typeof(DateTime));
                    table.Columns.Add("project__tracking_description__description", typeof(string)).DefaultValue = string.Empty;
                    break;
            }

            table.Columns.Add("wip_amount", typeof(decimal)).DefaultValue = 0m;

            table.PrimaryKey = new[] { key };

            return table;
        }

        /// <summary>
        /// Builds the right-hand structure: a PrincipalClient parent keyed by principal__client_KEY
        /// and a Selected child keyed by secondary_KEY, joined by ParentRelation. The child's
        /// method-specific columns follow View.BillingMethod at creation time, which is why a
        /// change of method discards this set.
        /// </summary>
        private DataSet CreateRightDataSource()
        {
            var ds = new DataSet { Locale = CultureInfo.InvariantCulture };

            DataTable parentTable = ds.Tables.Add(RightParentTableName);
            DataColumn column;
            column = parentTable.Columns.Add("selected", typeof(bool));
            column.DefaultValue = true;

            DataColumn key = parentTable.Columns.Add("principal__client_KEY", typeof(int));
            key.DefaultValue = DBNull.Value;
            key.AllowDBNull = false;

            parentTable.Columns.Add("principal__client_id", typeof(string)).DefaultValue = string.Empty;
            parentTable.Columns.Add("principal__galsavelscription", typeof(string)).DefaultValue = string.Empty;

            parentTable.PrimaryKey = new[] { key };

            DataTable table = ds.Tables.Add(RightChildTableName);

            column = table.Columns.Add("selected", typeof(bool));
            column.DefaultValue = true;

            key = table.Columns.Add("secondary_KEY", typeof(int));
            key.DefaultValue = DBNull.Value;
            key.AllowDBNull = false;
            table.Columns.Add("secondary_description", typeof(string));

            table.Columns.Add("client_KEY", typeof(int));
            table.Columns.Add("client__client_id", typeof(string)).DefaultValue = string.Empty;
            table.Columns.Add("client__description", typeof(string)).DefaultValue = string.Empty;
            table.Columns.Add("principal__client_KEY", typeof(int)).DefaultValue = 0;
            table.Columns.Add("principal__client_id", typeof(string)).DefaultValue = string.Empty;

            switch (View.BillingMethod)
            {
                case BillingMethod.Time:
                    // Add additional fields for time-based billing settings
                    table.Columns.Add("engagement_KEY", typeof(int));
                    table.Columns.Add("engagement__engagement_template__engagement_template_id", typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("engagement__description", typeof(string)).DefaultValue = string.Empty;
                    break;

                case BillingMethod.Project:
                    // Add additional fields for project-specific billing settings
                    table.Columns.Add("project__project_KEY", typeof(int));
                    table.Columns.Add("project__project_number", typeof(int)).DefaultValue = 0;
                    table.Columns.Add("project_id", typeof(string)).DefaultValue = string.Empty;
                    table.Columns.Add("project__description", typeof(string)).DefaultValue = string.Empty;
                    break;
            }
                        
            table.Columns.Add("wip_amount", typeof(decimal)).DefaultValue = 0m;

            table.PrimaryKey = new[] { key };

            // The relation drives the grid's two bands, GetChildRows in RemoveRightChild and
            // GetParentRow in SaveState. Fields.PrincipalClientKey.Name must name the
            // principal__client_KEY columns for these lookups to find them.
            ds.Relations.Add(
                ParentRelation,
                parentTable.Columns[Fields.PrincipalClientKey.Name],
                table.Columns[Fields.PrincipalClientKey.Name]);
            return ds;
        }

        #endregion

        #region View events

        private void View_LoadData(object sender, EventArgs e)
        {
            Load();
        }

        /// <summary>
        /// The wait indicator is cleared in finally, so an exception does not leave the view
        /// waiting.
        /// </summary>
        private void View_DetailBill(object sender, EventArgs e)
        {
            _view.IndicateWait(true);
            try
            {
                ManualBill(ShowDetailBill, false);
            }
            finally
            {
                _view.IndicateWait(false);
            }
        }

        private void View_StandardBill(object sender, EventArgs e)
        {
            _view.IndicateWait(true);
            try
            {
                // Only when at least one invoice saved are the selections discarded and the left
                // list reloaded; otherwise the selection stays for another attempt.
                if (AutomaticBill(false))
                {
                    SelectionViewState.ClearRightGridDataSet(_selectionViewState);
                    Load();
                }
            }
            finally
            {
                _view.IndicateWait(false);
            }
        }

        private void View_ZeroBill(object sender, EventArgs e)
        {
            _view.IndicateWait(true);
            try
            {
                // Zero billing takes the same path, with each invoice's total billed set to 0.
                if (AutomaticBill(true))
                {
                    SelectionViewState.ClearRightGridDataSet(_selectionViewState);
                    Load();
                }
            }
            finally
            {
                _view.IndicateWait(false);
            }
        }

        private void View_QuickBill(object sender, EventArgs e)
        {
            _view.IndicateWait(true);
            try
            {
                ManualBill(ShowQuickBill, true);
            }
            finally
            {
                _view.IndicateWait(false);
            }
        }

        private void View_ResultLimitIncreased(object sender, EventArgs e)
        {
            // Load reads the limit from the state, so it is stored there before reloading.
            _selectionViewState.ResultLimit = _view.ResultLimit;
            Load();
        }

        private void LeftGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only react to changes of the selection check box column.
            if (e.Key.Equals("selected", StringComparison.Ordinal))
            {
                DataRow leftRow = e.DataRow;
                if (e.Selected)
                {
                    SelectRightRow(leftRow);
                    
                    // Checking a row also cascades to its child clients when the row reports that
                    // it has children.
                    if (leftRow["has_children"].Equals(true)) SelectChildClients(leftRow);
                }
                else
                {
                    DeselectRightRow(leftRow);
                }
                // Allow the user to handle what to do next.
                View.HandleSelectionChanged(HasSelections);
            }
        }

        private void LeftGrid_SelectAll(object sender, EventArgs e)
        {
            SelectAllFromLeft(true);
        }

        private void LeftGrid_DeselectAll(object sender, EventArgs e)
        {
            SelectAllFromLeft(false);
        }

        private static void LeftGrid_PrintGrid(object sender, EventArgs e)
        {
            (sender as UltraGrid).PrintPreviewSafely(RowPropertyCategories.All);
        }

        private void LeftGrid_SortChanged(object sender, Infragistics.Win.UltraWinGrid.BandEventArgs e)
        {
            // BeginInvoke posts Load to the grid's message queue, so it runs after the sort event
            // returns and sees the new sort columns, which Load sends as the server ordering.
            e.Band.Layout.Grid.BeginInvoke(new MethodInvoker(Load));
        }

        private void RightGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only react to changes of the selection check box column.
            if (e.Key.Equals("selected", StringComparison.Ordinal))
            {
                DataRow row = e.DataRow;
                // Band 0 is a parent row: its check state goes to the left row keyed by the
                // principal client key, and in Client billing a matching child is added or
                // removed.
                if (e.BandIndex == 0)
                {
                    // Selected a top level row in the right grid, so select the corresponding row in the left grid
                    // and create an child row showing the selection in the right grid.
                    object principalClientKey = row["principal__client_KEY"];

                    // Reselect the left grid's form's _view so that arrow keys will work
                    _view.LeftGrid.ResetFocus();
                    SelectLeftRow(principalClientKey, e.Selected);

                    if (View.BillingMethod == BillingMethod.Client)
                    {
                        if (e.Selected)
                        {
                            AddRightChildFromParent(row);
                        }
                        else
                        {
                            RemoveRightChild(principalClientKey);
                        }
                    }
                }
                else if (!e.Selected)
                {
                    // Deselected a child row in the right grid, so deselect the corresponding row in the left grid
                    // and remove the relevant child row in the right grid.
                    object secondaryKey = row["secondary_KEY"];

                    // Reselect the left grid's form's _view so that arrow keys will work
                    _view.LeftGrid.ResetFocus();
                    // Checking a child row in band 1 changes nothing; only an uncheck reaches
                    // here, which clears the left row and removes the child.
                    SelectLeftRow(secondaryKey, false);
                    RemoveRightChild(secondaryKey);
                }

                // Allow the user to handle what to do next.
                View.HandleSelectionChanged(HasSelections);
            }
        }

        private void RightGrid_DeselectAll(object sender, EventArgs e)
        {
            // Reselect the left grid's form's _view so that arrow keys will work
            _view.LeftGrid.ResetFocus();
            DeselectAllFromRight();
        }

        private static void RightGrid_PrintGrid(object sender, EventArgs e)
        {
            (sender as UltraGrid).PrintPreviewSafely(RowPropertyCategories.All);
        }

        /// <summary>
        /// The view-level select all behaves the same as the left grid's own select all.
        /// </summary>
        private void View_SelectAll(object sender, EventArgs e)
        {
            SelectAllFromLeft(true);
        }

        private void View_DeselectAll(object sender, EventArgs e)
        {
            // Reselect the left grid's form's _view so that arrow keys will work
            _view.LeftGrid.ResetFocus();
            DeselectAllFromRight();
        }

        #endregion
    }
}
