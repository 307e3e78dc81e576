/*
 * Builds and runs the tabbed time-and-expense screen as a CAB work item. On run it registers
 * presenters and views in Items under fixed string keys and shows the views as tabs in the
 * "_detailWorkspace" tab control, with each tab gated by a role on the current authorization
 * token, by firm settings or by whether the database is disconnected. The entry tab hosts its own
 * inner tab control holding the time and expense views. A tab switch first passes through
 * Selecting, which cancels it when the current record cannot be saved, then through Selected,
 * which refreshes and shows the newly active view. Every later lookup goes back to Items by key,
 * so the keys must match the ones used when the views were created.
 */
using System;
using System.Collections.Generic;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Microsoft.Practices.ObjectBuilder;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.WinForms;
using TelveTro.Practice.AppCommon.WorkItems;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    /// <summary>
    /// Work item for Time and Expense entry.
    /// </summary>
    public class TimeAndExpenseWorkItem : SimpleViewWorkItem, IMementoWorkItem
    {
        /// <summary>
        /// Link information. THIS IS NOT SERIALIZABLE.
        /// </summary>
        private TimeExpenseEntryLinkInfo _linkInfo;

        /// <summary>
        /// Cached entry tab view, set the first time OnScreenVisible finds it; once it is non-null,
        /// Workspace_Selected is attached to its inner workspace, and Dispose relies on that to
        /// know whether to detach it.
        /// </summary>
        private TimeEntryEntryTabView _timeEntryEntryTabView;

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:Microsoft.Practices.CompositeUI.WorkItem"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing) {
            // The handlers are detached before the base work item is disposed, while the detail
            // workspace still resolves by name.

            FirmSettings.FirmSettingsChanged -= FirmSettings_FirmSettingsChanged;
            // The detail workspace is cast to a WinForms TabControl here, as it was in
            // OnRunStarted when these two handlers were attached.
            var detailTabControl = (TabControl)Workspaces["_detailWorkspace"];
            detailTabControl.Selected -= TimeAndExpenseWorkItem_Selected;
            detailTabControl.Selecting -= TimeAndExpenseWorkItem_Selecting;
            // Stays null when OnScreenVisible never ran or the entry tab was never created, and in
            // either case no inner handler was attached.
            if (_timeEntryEntryTabView != null) {
                _timeEntryEntryTabView.Workspace.Selected -= Workspace_Selected;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Name of the workspace for the detail work area of this form. This detail workspace
        /// is populated with the views created from Time and Expense.
        /// </summary>
        public override string WorkSpaceName {
            // Returns whatever a caller assigned to ViewsWorkSpaceName, which is null until it is
            // set.
            get {
                return ViewsWorkSpaceName;
            }
        }

        /// <summary>
        /// the user has requested to run this work item.
        /// </summary>
        protected override void OnRunStarted() {
            base.OnRunStarted();

            // Lets a change in firm settings add or remove the review tab while the screen is
            // open; Dispose removes this subscription again.
            FirmSettings.FirmSettingsChanged += FirmSettings_FirmSettingsChanged;

            AuthorizationToken authorizationToken = ServiceManager.CurrentAuthorization;
            // Each Display call shows its tabs only when its own conditions hold, so any subset of
            // tabs can appear, and the tabs are shown in the order of these calls.
            DisplayEntryOverviewTabs(authorizationToken);
            DisplayIntegratedTab(authorizationToken);
            DisplayReviewTab(authorizationToken);
            DisplayExportTab(authorizationToken);

            // Selecting can veto a tab switch, and Selected refreshes the view that has just
            // become active; both handlers are removed in Dispose.
            TabControl detailTabControl = (TabControl)Workspaces["_detailWorkspace"];
            detailTabControl.Selected += TimeAndExpenseWorkItem_Selected;
            detailTabControl.Selecting += TimeAndExpenseWorkItem_Selecting;
        }

        /// <summary>
        /// Falls back to the first smart part of the detail workspace, and does nothing when the
        /// workspace holds none, as when the user passes none of the tab checks.
        /// </summary>
        private void ActivateFirstTab() {
            var workspace = Workspaces["_detailWorkspace"];

            if (workspace.SmartParts.Count > 0) {
                var smartPart = workspace.SmartParts[0];
                workspace.Activate(smartPart);
            }
        }

        private void DisplayEntryOverviewTabs(AuthorizationToken authorizationToken) {
            #region TimeAndExpenseEntry

            // Entry and overview tabs need only the EnterTE role; without it none of the
            // presenters or views below are registered, so later Items.Get calls for their keys
            // return null.
            if (authorizationToken.Privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Actions_TEEntry_EnterTE))
            {
                //Time and Expense Presenters
                var timeEntryPresenter = new TimeEntryPresenter();
                // Presenters are stored under these exact keys, which SaveCurrentRecord,
                // RefreshDefaults and GetLinkInfo use to find them again.
                Items.Add(timeEntryPresenter, "timeEntryPresenter");

                var expenseEntryPresenter = new ExpenseEntryPresenter();
                Items.Add(expenseEntryPresenter, "expenseEntryPresenter");

                var timeEntryEntryTabPresenter = new TimeEntryEntryTabPresenter();
                Items.Add(timeEntryEntryTabPresenter, "timeEntryEntryTabPresenter");
                // Wires the presenters both ways: the tab presenter holds both child presenters,
                // and each child points back to it as ParentPresenter.
                timeEntryEntryTabPresenter.TimeEntryPresenter = timeEntryPresenter;
                timeEntryEntryTabPresenter.ExpenseEntryPresenter = expenseEntryPresenter;

                timeEntryPresenter.ParentPresenter = timeEntryEntryTabPresenter;
                expenseEntryPresenter.ParentPresenter = timeEntryEntryTabPresenter;

                //Now the Views
                var timeEntryEntryTabView = Items.AddNew<TimeEntryEntryTabView>("TimeEntryEntryTabView");
                // AddNew builds the view inside the work item, but its presenter is assigned by
                // hand here and the presenter is then given the view in return.
                timeEntryEntryTabView.Presenter = timeEntryEntryTabPresenter;

                timeEntryEntryTabPresenter.TimeEntryEntryTabView = timeEntryEntryTabView;


                // ActivateTab false adds the tab without switching to it, so creating tabs does
                // not change which one is selected.
                Workspaces["_detailWorkspace"].Show(timeEntryEntryTabView, new TabSmartPartInfo { Title = TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_EntryTab, ActivateTab = false });

                // The time and expense views go into the entry view's inner Workspace, not the
                // detail workspace; Selected and RefreshData treat inner index 0 as time and any
                // other index as expense, which matches this Show order.
                var timeTabView = Items.AddNew<TimeEntryView>("TimeEntryTab");
                timeTabView.Presenter = timeEntryPresenter;
                timeEntryPresenter.TimeAndExpenseEntryView = timeTabView;

                var expenseTabView = Items.AddNew<ExpenseEntryView>("ExpenseEntryTab");
                expenseTabView.Presenter = expenseEntryPresenter;
                expenseEntryPresenter.TimeAndExpenseEntryView = expenseTabView;

                timeEntryEntryTabView.Workspace.Show(timeTabView, new TabSmartPartInfo { Title = TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_TimeTab, ActivateTab = false });
                timeEntryEntryTabView.Workspace.Show(expenseTabView, new TabSmartPartInfo { Title = TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_ExpenseTab, ActivateTab = false });

                // Unlike the time and expense presenters, the overview presenter gets no parent
                // link; it is registered under its own key and shown as a separate top-level tab.
                var overviewTabPresenter = new OverviewPresenter();
                Items.Add(overviewTabPresenter, "overviewTabPresenter");
                var overviewTabView = Items.AddNew<OverviewView>("OverviewTab");
                overviewTabView.Presenter = overviewTabPresenter;
                overviewTabPresenter.TimeAndExpenseEntryView = overviewTabView;

                Workspaces["_detailWorkspace"].Show(overviewTabView, new TabSmartPartInfo { ActivateTab = false, Title = TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_OverviewTab});
            }
            #endregion
        }

        /// <summary>
        /// Reruns the review-tab decision with the current authorization, so switching
        /// RequireSheetApproval on or off adds or removes the tab without reopening the screen.
        /// </summary>
        private void FirmSettings_FirmSettingsChanged(object sender, EventArgs e) {
            DisplayReviewTab(ServiceManager.CurrentAuthorization);

            // if we don't have an active smart part, then show the first one (this is so the review tab will show even though it has
            // inherited the focus
            if (Workspaces["_detailWorkspace"].ActiveSmartPart == null) ActivateFirstTab();
        }
        
        private void DisplayReviewTab(AuthorizationToken authorizationToken ) {
            // Whether a view already exists under "ReviewTab" picks the branch. Approval required
            // plus the review role plus no view creates the tab. Approval off with an existing
            // view removes it. Anything else changes nothing: approval on without the role, or a
            // view already present, so repeated calls never add a second tab.
            ReviewView reviewView = Items.Get<ReviewView>("ReviewTab");

            #region Review
            if (FirmSettings.Instance.RequireSheetApproval && authorizationToken.Privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Actions_TEEntry_Review) && reviewView == null) {
                var reviewPresenter = new ReviewPresenter();
                Items.Add(reviewPresenter, "reviewPresenter");

                reviewView = Items.AddNew<ReviewView>("ReviewTab");
                reviewView.Presenter = reviewPresenter;
                reviewPresenter.ReviewView = reviewView;
                Workspaces["_detailWorkspace"].Show(reviewView, new TabSmartPartInfo { ActivateTab = false, Title = TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_ReviewTab });
            }
            else if (!FirmSettings.Instance.RequireSheetApproval && reviewView != null)
            {
                // Both the presenter and the view are fetched before the tab is closed, so both
                // can be removed from Items afterwards.
                ReviewPresenter reviewPresenter = Items.Get<ReviewPresenter>("reviewPresenter");

                // remove the smartpart from the workspace
                if (Workspaces["_detailWorkspace"].SmartParts.Contains(reviewView)) Workspaces["_detailWorkspace"].Close(reviewView);

                // and remove the smartpart from the items collection in the workitem.
                Items.Remove(reviewPresenter);
                // Removing the view and presenter from Items makes later lookups of "ReviewTab"
                // return null, so a later settings change can create the tab again.
                Items.Remove(reviewView);
                // The view is disposed only after it has left both the workspace and the Items
                // collection.
                reviewView.Dispose();

			}
            #endregion

        }

        private void DisplayExportTab(AuthorizationToken authorizationToken) {
            // Looking up "ExportTab" first means repeated calls add the export tab at most once;
            // it is shown only for a disconnected database and needs no role.
            DisconnectedExportView disconnectedExportView = Items.Get<DisconnectedExportView>("ExportTab");
            #region Export
            // The export view is shown with no Presenter assigned on it; only the presenter is
            // given a reference to the view.
            if (disconnectedExportView == null && authorizationToken.IsDisconnectedDatabase()) {
                var exportPresenter = new DisconnectedExportPresenter();
                Items.Add(exportPresenter, "exportPresenter");
                disconnectedExportView = Items.AddNew<DisconnectedExportView>("ExportTab");
                exportPresenter.DisconnectedExportView = disconnectedExportView;
                Workspaces["_detailWorkspace"].Show(disconnectedExportView, new TabSmartPartInfo { ActivateTab = false, Title = TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_TransmitEntriesTab });
            }
            #endregion
        }

        private void DisplayIntegratedTab(AuthorizationToken authorizationToken) {
            // Shown only for a connected database and the Integrated role, so for one
            // authorization the export and integrated tabs never appear together.
            DisconnectedImportView disconnectedImportView = Items.Get<DisconnectedImportView>("IntegratedTab");
            #region Integrated
            if (disconnectedImportView == null && authorizationToken.Privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Actions_TEEntry_Integrated) && !ServiceManager.CurrentAuthorization.IsDisconnectedDatabase())
            {
                var importPresenter = new DisconnectedImportPresenter();
                Items.Add(importPresenter, "importPresenter");
                disconnectedImportView = Items.AddNew<DisconnectedImportView>("IntegratedTab");
                importPresenter.DisconnectedExportView = disconnectedImportView;
                Workspaces["_detailWorkspace"].Show(disconnectedImportView, new TabSmartPartInfo { ActivateTab = false, Title = TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_IntegratedEntriesTab });
            }
            #endregion
        }

        /// <summary>
        /// Maps an index to a tab name: 0 and 1 both go to the entry tab, because it holds both
        /// time and expense, 2 goes to overview and 3 to review. For example, 1 becomes "Entry" and
        /// falls to the default branch of the string overload. Any other index does nothing, not
        /// even the first-tab fallback.
        /// </summary>
        public void ActivateEntryTab(int entryTabIndex) {
            switch (entryTabIndex) {
                case 0:
                case 1:
                    ActivateEntryTab("Entry");
                    break;
                case 2:
                    ActivateEntryTab("Overview");
                    break;
                case 3:
                    ActivateEntryTab("Review");
                    break;
            }
        }

        /// <summary>
        /// "Overview" and "Review" are matched exactly; any other string, including "Entry", takes
        /// the default branch and activates the entry tab. A tab whose view is missing is skipped,
        /// and the fallback below then picks the first tab if nothing is active.
        /// </summary>
        public void ActivateEntryTab(string entryTabName) {
            var workspace = Workspaces["_detailWorkspace"];

            switch (entryTabName) {
                case "Overview":
                    var overviewView = Items.Get<OverviewView>("OverviewTab");
                    if (overviewView == null) break;
                    workspace.Activate(overviewView);
                    // Overview data is loaded only after the tab has been activated, and only when
                    // the overview view exists.
                    InitializeOverviewData();
                    break;
                case "Review":
                    var reviewView = Items.Get<ReviewView>("ReviewTab");
                    if (reviewView == null) break;
                    workspace.Activate(reviewView);
                    break;
                default:
                    var timeEntryEntryTabView = Items.Get<TimeEntryEntryTabView>("TimeEntryEntryTabView");
                    if (timeEntryEntryTabView != null) {
                        workspace.Activate(timeEntryEntryTabView);
                    }
                    break;
            }

            // if we don't have an active smart part, then show the first one (this is so the review tab will show even though it has
            // inherited the focus
            if (Workspaces["_detailWorkspace"].ActiveSmartPart == null) ActivateFirstTab();
        }

        /// <summary>
        /// Runs before every tab switch, whichever tab is the target.
        /// </summary>
        private void TimeAndExpenseWorkItem_Selecting(object sender, TabControlCancelEventArgs e) {
            // always attempt to save the record regardless of the tab that is being selected.
            if (!SaveCurrentRecord()) {
                // Cancelling keeps the current tab selected, so the user cannot leave a record
                // that fails to save.
                e.Cancel = true;
            }

        }

        private void TimeAndExpenseWorkItem_Selected(object sender, TabControlEventArgs e) {
            // With no tab page there is no view to refresh.
            if (e.TabPage == null) return;
            // Each tab page is expected to hold its view as its first control, and the view's type
            // picks the branch below.
            var activeTab = e.TabPage.Controls[0];
            if (activeTab is TimeEntryEntryTabView) {
                var timeEntryTabView = Items.Get<TimeEntryEntryTabView>("TimeEntryEntryTabView");
                var timeEntryView = Items.Get<TimeEntryView>("TimeEntryTab");
                var expenseEntryView = Items.Get<ExpenseEntryView>("ExpenseEntryTab");

                var innerTabControl = Items.Get<TimeEntryEntryTabView>("TimeEntryEntryTabView").Workspace;

                // Inner index 0 is the time view and any other index is the expense view,
                // following the Show order in DisplayEntryOverviewTabs.
                if (innerTabControl.SelectedIndex == 0) {
                    timeEntryView.UnsafeRefreshData();
                    timeEntryView.ShowingView();
                }
                else {
                    expenseEntryView.UnsafeRefreshData();
                    expenseEntryView.ShowingView();
                }
                
                // BeginInvoke queues LoadSplitterSize on the view's UI thread, so it runs after
                // the current Selected handling has returned.
                timeEntryTabView.BeginInvoke((MethodInvoker)timeEntryTabView.LoadSplitterSize);
            }
            else if(activeTab is OverviewView) {
                // Overview and review load their data, then ShowingView, then a deferred splitter
                // load.
                var overviewView = InitializeOverviewData();
                overviewView.ShowingView();
                overviewView.BeginInvoke((MethodInvoker)overviewView.LoadSplitterSize);
            }
            else if (activeTab is ReviewView) {
                var reviewView = InitializeReviewData();
                reviewView.ShowingView();
                reviewView.BeginInvoke((MethodInvoker)reviewView.LoadSplitterSize);
            }
            else if(activeTab is DisconnectedImportView) {
                var importView = Items.Get<DisconnectedImportView>("IntegratedTab");
                // Both calls are queued on the UI thread and run in this order, refresh first and
                // splitter size second.
                importView.BeginInvoke((MethodInvoker)RefreshIntegratedTab);
                importView.BeginInvoke((MethodInvoker)importView.LoadSplitterSize);
            }
            else if (activeTab is DisconnectedExportView) {
                var exportView = Items.Get<DisconnectedExportView>("ExportTab");
                // The export view is refreshed at once, and its splitter size is not reloaded.
                exportView.Refresh(true);
            }
        }

        /// <summary>
        /// Handles the entry tab's inner tab control, which is attached once in OnScreenVisible.
        /// </summary>
        private void Workspace_Selected(object sender, TabControlEventArgs e)
        {
            // The switch reads the page's TabIndex: 0 shows the time view and 1 the expense view,
            // and any other value throws InvalidOperationException naming the tab's text.
            switch (e.TabPage.TabIndex)
            {
                case 0:
                    var timeEntryView = Items.Get<TimeEntryView>("TimeEntryTab");
                    timeEntryView.ShowingView();
                    // Queued through the cached entry tab view, which is always non-null while
                    // this handler is attached.
                    _timeEntryEntryTabView.BeginInvoke((MethodInvoker)timeEntryView.LoadSplitterSize);
                    break;
                case 1:
                    var expenseEntryView = Items.Get<ExpenseEntryView>("ExpenseEntryTab");
                    expenseEntryView.ShowingView();
                    _timeEntryEntryTabView.BeginInvoke((MethodInvoker)expenseEntryView.LoadSplitterSize);
                    break;
                default:
                    throw new InvalidOperationException("Unknown tab selected: '" + e.TabPage.Text + "'");
            }
        }

        /// <summary>
        /// Wraps the integrated refresh in a parameterless method so Selected can queue it as a
        /// MethodInvoker.
        /// </summary>
        private void RefreshIntegratedTab() {
            var importView = Items.Get<DisconnectedImportView>("IntegratedTab");
            importView.Refresh(true);
        }

        public string ViewsWorkSpaceName { get; set; }

        /// <summary>
        /// RefreshDefaults reads this value and applies defaults only when it has been set.
        /// </summary>
        public TimeExpenseEntryLinkInfo LinkInfo {
            get { return _linkInfo; }
            set { _linkInfo = value; }
        }

        public void RefreshData(int? targetRecord) {
            // Finds the active tab, then compares it by reference with each keyed view and
            // refreshes only the one that matches.
            var activeTab = Workspaces["_detailWorkspace"].ActiveSmartPart;
            // With no active tab there is nothing to refresh.
            if (activeTab == null) return;
            if (activeTab == Items.Get<TimeEntryEntryTabView>("TimeEntryEntryTabView")) {
                // On the entry tab, only the inner view currently selected is refreshed: time at
                // index 0, expense at any other index.
                if (Items.Get<TimeEntryEntryTabView>("TimeEntryEntryTabView").Workspace.SelectedIndex == 0) Items.Get<TimeEntryView>("TimeEntryTab").UnsafeRefreshData();
                else Items.Get<ExpenseEntryView>("ExpenseEntryTab").UnsafeRefreshData();
            }
            // Overview reloads through UnsafeRefreshData, while review and integrated reload
            // through Refresh(true).
            if (activeTab == Items.Get<OverviewView>("OverviewTab")) Items.Get<OverviewView>("OverviewTab").UnsafeRefreshData();
            if (activeTab == Items.Get<ReviewView>("ReviewTab")) Items.Get<ReviewView>("ReviewTab").Refresh(true);
            if (activeTab == Items.Get<DisconnectedImportView>("IntegratedTab")) Items.Get<DisconnectedImportView>("IntegratedTab").Refresh(true);
        }

        /// <summary>
        /// Expects the overview view to exist; it is called only after that view has been found or
        /// selected.
        /// </summary>
        private OverviewView InitializeOverviewData() {
            var overviewView = Items.Get<OverviewView>("OverviewTab");
            overviewView.InitializeData();
            return overviewView;
        }

        /// <summary>
        /// Loads the review data, moves focus to the view, then selects its first record, so
        /// selection follows focus.
        /// </summary>
        private ReviewView InitializeReviewData() {
            var reviewView = Items.Get<ReviewView>("ReviewTab");
            reviewView.InitializeData();
            reviewView.Focus();
            reviewView.SetFocusToFirstRecord();
            return reviewView;
        }

        /// <summary>
        /// Invoked when a TimeAndExpenseEntryAndOverview item is created from this work item. We'll take the opportunity to setup the default
        /// values on each presenter. Time and expense doesn't work around the MVP pattern all that well, since it has the left and right side issue.
        /// </summary>
        public void RefreshDefaults() {
            // Applies defaults only when link info has been set and the entry presenter exists,
            // which needs the EnterTE role.
            if (_linkInfo != null) {
                var timeEntryEntryTabPresenter = Items.Get<TimeEntryEntryTabPresenter>("timeEntryEntryTabPresenter");
                if (timeEntryEntryTabPresenter != null)
                    timeEntryEntryTabPresenter.SetupDefaults(_linkInfo);
            }
        }

        /// <summary>
        /// returns the link information that this work item was launched with.
        /// </summary>
        /// <param name="linkInfo"></param>
        public void GetLinkInfo(TimeExpenseEntryLinkInfo linkInfo) {
            // Fills the caller's linkInfo object through the entry presenter, and does nothing
            // when that presenter was never created.
            var timeEntryEntryTabPresenter = Items.Get<TimeEntryEntryTabPresenter>("timeEntryEntryTabPresenter");
            if (timeEntryEntryTabPresenter != null)
                timeEntryEntryTabPresenter.GetLinkInfo(linkInfo);
        }

        /// <summary>
        /// Saves the current record
        /// </summary>
        public bool SaveCurrentRecord() {
            // Only the time, expense and overview presenters are consulted; review, export and
            // integrated presenters are not.
            var presenters = new TimeAndExpenseBasePresenter[] {
				Items.Get<TimeEntryPresenter>("timeEntryPresenter"),
                Items.Get<ExpenseEntryPresenter>("expenseEntryPresenter"),
                Items.Get<OverviewPresenter>("overviewTabPresenter")
            };
            // AllowRefresh decides whether leaving is allowed, giving UserIsLeavingScreen as the
            // reason; false makes Selecting cancel the tab switch.
            return TimeAndExpenseBasePresenter.AllowRefresh(presenters, RefreshReason.UserIsLeavingScreen);
        }

        #region IMementoWorkItem members
        /// <summary>
        /// The memento title comes from the localized resource strings.
        /// </summary>
        string IMementoWorkItem.Title {
            get {
                return TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_TimeandExpenseEntryTitle;
            }
        }

        /// <summary>
        /// Both memento members pass straight through to the work item's
        /// OnGetRestorationInformation and OnRestore.
        /// </summary>
        IMemento IMementoWorkItem.GetRestorationInformation() {
            return OnGetRestorationInformation();
        }

        void IMementoWorkItem.Restore(IMemento memento) {
            OnRestore(memento);
        }
        #endregion

        #region IScreen Members

        public void OnScreenVisible()
        {
            // The entry view is looked up only while the cached field is null, so
            // Workspace_Selected is attached to the inner tab control at most once; without the
            // entry tab the lookup repeats on every call.
            if (_timeEntryEntryTabView == null)
            {
                _timeEntryEntryTabView = Items.Get<TimeEntryEntryTabView>("TimeEntryEntryTabView");
                if (_timeEntryEntryTabView != null)
                {
                    _timeEntryEntryTabView.Workspace.Selected += Workspace_Selected;                    
                }
            }
            // Only an active view that implements ITimeAndExpenseView is updated. Its splitter
            // size is loaded right away, before ShowingView, rather than queued.
            var view = Workspaces["_detailWorkspace"].ActiveSmartPart as ITimeAndExpenseView;
            if (view != null)
            {
                view.LoadSplitterSize();
                view.ShowingView();
            }
        }

        /// <summary>
        /// Reapplies the localized titles to every tab that exists, so captions follow a language
        /// change. ApplySmartPartInfo updates an existing tab without adding one, and ActivateTab
        /// false keeps the current selection.
        /// </summary>
        public void PerformTranslation()
        {

            //Time and Expense 
            TimeEntryEntryTabView timeEntryEntryTabView = Items.Get<TimeEntryEntryTabView>("TimeEntryEntryTabView");

            if (timeEntryEntryTabView != null)
            {
                // The inner time and expense titles are updated only inside this block, because
                // those views live in the entry view's workspace.
                Workspaces["_detailWorkspace"].ApplySmartPartInfo(timeEntryEntryTabView, new TabSmartPartInfo { Title = TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_EntryTab, ActivateTab = false });

                TimeEntryView timeTabView = Items.Get<TimeEntryView>("TimeEntryTab");
                if (timeTabView != null) 
                    timeEntryEntryTabView.Workspace.ApplySmartPartInfo(timeTabView, new TabSmartPartInfo { Title = TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_TimeTab, ActivateTab = false });

                ExpenseEntryView expenseTabView = Items.Get<ExpenseEntryView>("ExpenseEntryTab");

                if (expenseTabView != null)
                    timeEntryEntryTabView.Workspace.ApplySmartPartInfo(expenseTabView, new TabSmartPartInfo { Title = TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_ExpenseTab, ActivateTab = false });
            }

            //Overview
            OverviewView overviewTabView = Items.Get<OverviewView>("OverviewTab");
            // Each later tab is checked for null on its own, since roles, settings and connection
            // mode decide which tabs were created.
            if (overviewTabView != null)
                Workspaces["_detailWorkspace"].ApplySmartPartInfo(overviewTabView, new TabSmartPartInfo { Title = TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_OverviewTab, ActivateTab = false });


            //Review
            ReviewView reviewView = Items.Get<ReviewView>("ReviewTab");
            if (reviewView != null)
                Workspaces["_detailWorkspace"].ApplySmartPartInfo(reviewView, new TabSmartPartInfo { Title = TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_ReviewTab, ActivateTab = false });

            //Export
            DisconnectedExportView exportView = Items.Get<DisconnectedExportView>("ExportTab");
            if (exportView != null)
                Workspaces["_detailWorkspace"].ApplySmartPartInfo(exportView, new TabSmartPartInfo { Title = TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_TransmitEntriesTab, ActivateTab = false });

            //Import(Integrated)
            DisconnectedImportView integratedView = Items.Get<DisconnectedImportView>("IntegratedTab");
            if (integratedView != null)
                Workspaces["_detailWorkspace"].ApplySmartPartInfo(integratedView, new TabSmartPartInfo { Title = TimeAndExpenseEntryStrings.TimeAndExpenseWorkItem_IntegratedEntriesTab, ActivateTab = false });
        }

        #endregion
    }
}
