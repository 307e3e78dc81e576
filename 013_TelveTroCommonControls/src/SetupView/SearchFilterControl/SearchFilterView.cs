/*
 * Wraps one filter line control inside the smart panel, hands most calls and properties straight
 * to it, and re-raises its events in two ways: as ordinary .NET events and as CAB event-broker
 * publications scoped to the work item. Incoming broker subscriptions (dirty flag, enter, cancel,
 * delete, reposition, on-the-fly) switch the view's enabled state or move focus back to the search
 * text box. The constructor hooks the child's events. The Load handler runs only once, guarded by
 * a flag, and PrepareForDropDown and RestoreCurrentFilter call it directly so its setup happens
 * even without a real Load. While MonitorParentResizes is on, the view follows its current
 * parent's Resize and lays the filter line out to the parent's width.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView.EnterCancelControl;
using TelveTro.Common.Controls.SetupView.SearchResultsControl;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.ObjectBuilder;

namespace TelveTro.Common.Controls.SetupView.SearchFilterControl
{
    [SmartPart]
    public partial class SearchFilterView : SmartUserControl, ISearchFilterView
    {
        /// <summary>
        /// Set by PrepareForDropDown and read by Setup, where it can only force filters to be
        /// hidden and never un-hide them.
        /// </summary>
        private bool _forceFiltersToBeHidden;
        /// <summary>
        /// Defaults to true, so the first parent assigned is tracked by TrackParentChanges without
        /// any extra call.
        /// </summary>
        private bool _monitorParentResizes = true;
        /// <summary>
        /// Null when the injected work item is not a SetupViewWorkItemBase or the parameterless
        /// constructor was used; Setup checks for null before reading IsDetailWorkItem.
        /// </summary>
        private readonly SetupViewWorkItemBase _setupViewWorkItemBase;
        /// <summary>
        /// -1 means no width recorded yet; otherwise it holds the widest filter line width reported
        /// through Resized since the last reset.
        /// </summary>
        private int _currentFilterSingleLineWidth = -1;
        /// <summary>
        /// While true, the next size change reports the width even if it is narrower;
        /// ResetControlWidth sets it back to true.
        /// </summary>
        private bool _okToRestoreFilterSingleLineWidth = true;
        /// <summary>
        /// Makes SearchFilterView_Load idempotent, since it runs from the Load event and also from
        /// direct calls.
        /// </summary>
        private bool _firedLoadEventAlready;
        /// <summary>
        /// Last state reported by the child's apply-filter button, kept so that entering the view
        /// can make that button the form's default button.
        /// </summary>
        private bool _filterButtonEnabled;
        /// <summary>
        /// The parent whose Resize event is currently subscribed, kept so the handler can be
        /// detached from that same control after the parent changes.
        /// </summary>
        private Control _existingParent;

        /// <summary>
        /// Passes a null work item, so _setupViewWorkItemBase stays null and Setup never hides
        /// filters because of a detail work item.
        /// </summary>
        public SearchFilterView()
            : this(null)
        {
            //Empty block
        }

        [InjectionConstructor]
        public SearchFilterView([ServiceDependency] WorkItem workItem)
        {
            // 'as' yields null for any other work item type instead of throwing.
            _setupViewWorkItemBase = workItem as SetupViewWorkItemBase;
            // Must run before the subscriptions below, because it creates _filterSingleLine.
            InitializeComponent();
            TakeFocusOnEnter = true;
            _filterSingleLine.DisableBackColorChangingForButtons();
            // The child does not follow parent resizes itself; this view does it in
            // ExistingParentResize when MonitorParentResizes is on.
            _filterSingleLine.MonitorParentResizes = false;
            _filterSingleLine.FilterManagement += OnFilterManagement;
            _filterSingleLine.OnTheFly += OnOnTheFly;
            _filterSingleLine.ApplyFilterButtonEnabledChanged += FilterSingleLineApplyFilterButtonEnabledChanged;
            _filterSingleLine.SizeChanged += FilterSingleLineSizeChanged;
            _filterSingleLine.SearchTextBoxMouseWheel += FilterSingleLineSearchTextBoxMouseWheel;
            _filterSingleLine.SearchTextBoxCleared += FilterSingleLineSearchTextBoxCleared;
            _filterSingleLine.SearchFilterFilterByComboCleared += FilterSingleLineSearchFilterBaseComboCleared;
            // Each parent change moves the Resize subscription from the old parent to the new one.
            ParentChanged += OurParentChanged;
            SmartPanel.AutoScroll = false;
            SmartPanel.HandleGlossaryChanges = false;
        }

        /// <summary>
        /// The broker publications below go to subscribers within this work item and are raised
        /// from the private handlers further down.
        /// </summary>
        [EventPublication("Search filter filter will be restored", PublicationScope.WorkItem)]
        public event EventHandler CabSearchFilterFilterRestored;

        [EventPublication("Search filter keydown", PublicationScope.WorkItem)]
        public event EventHandler<KeyEventArgs> CabSearchFilterKeyDown;

        [EventPublication("Search filter lost focus", PublicationScope.WorkItem)]
        public event EventHandler CabSearchFilterLostFocus;

        [EventPublication("Search filter, filter button disabled", PublicationScope.WorkItem)]
        public event EventHandler CabSearchFilterFilterButtonDisabled;

        [EventPublication("Search filter, height changed", PublicationScope.WorkItem)]
        public event EventHandler<DataEventArgs<int>> CabSearchFilterHeightChanged;

        [EventPublication("Search text box has been cleared", PublicationScope.WorkItem)]
        public event EventHandler CabSearchTextBoxCleared;

        [EventPublication("Search filter base combo has been cleared", PublicationScope.WorkItem)]
        public event EventHandler CabSearchFilterBaseComboCleared;

        [EventSubscription("Dirty flag changed")]
        public void CabDirtyFlagChanged(object sender, DataEventArgs<bool> e)
        {
            // The view is disabled while the dirty flag is true and enabled again when it becomes
            // false.
            Enabled = !e.Data;
        }

        [EventSubscription("Search filter set search textbox")]
        public void OnCabSearchFilterSetSearchTextBox(object sender, SetSearchTextboxEventArgs e)
        {
            // Focus is set both before and after the text is replaced, so the requested selection
            // is applied again to the new text.
            SetFocusToSearchTextBox(e.SelectAllText);
            SetSearchText(e.Text);
            SetFocusToSearchTextBox(e.SelectAllText);
        }

        [EventSubscription("Enter clicked")]
        public void CabEnterCancelEnterClicked(object sender, EventArgs e)
        {
            // TakeFocusOnEnter is true unless a caller has turned it off, since the constructor
            // sets it.
            if (TakeFocusOnEnter)
            {
                SetFocusToSearchTextBox(true);
            }
        }

        [EventSubscription("Cancel clicked")]
        public void CabEnterCancelCancelClicked(object sender, CancelClickedEventArgs e)
        {
            // Focus returns to the search box only when the cancel was not caused by filtering.
            if (!e.CancelDueToFiltering)
            {
                SetFocusToSearchTextBox(true);
            }
        }

        [EventSubscription("Deleted item")]
        public void CabAddEditDeleteDeleted(object sender, EventArgs e)
        {
            SetFocusToSearchTextBox(true);
        }

        [EventSubscription("Search filter reposition controls")]
        public void OnSearchFilterRepositionControls(object sender, DataEventArgs<KeyValuePair<int, int>> e)
        {
            SearchFilterRepositionControls(e.Data.Key, e.Data.Value);
        }

        [EventSubscription("Prepare for on the fly operation")]
        public void OnCabPrepareForOnTheFlyOperation(object sender, DataEventArgs<object> e)
        {
            // Only CabDirtyFlagChanged sets Enabled again, and only when it receives false.
            Enabled = false;
        }

        public event EventHandler<EventArgs> Initialized;
        public event EventHandler<DataEventArgs<int>> Resized;
        public event HandledEventHandler FilterManagement;

        public event EventHandler<FilterOnTheFlyEventArgs> OnTheFly;
        public event MouseEventHandler SearchTextBoxMouseWheel;
        public event EventHandler<DataEventArgs<bool>> ApplyFilterButtonEnabledChanged;
        public event KeyEventHandler ControlKeyDown;

        public void Setup(LoadFilterArgs loadFilterArgs)
        {
            // Example: in a detail work item this is true; when it is not a detail work item but
            // PrepareForDropDown passed true, the next check still forces it to true.
            loadFilterArgs.ForceFilterToBeHidden = (_setupViewWorkItemBase != null) && _setupViewWorkItemBase.IsDetailWorkItem;
            if (_forceFiltersToBeHidden)
            {
                loadFilterArgs.ForceFilterToBeHidden = true;
            }
            // When LoadFilter returns true, subscribers are told that a filter is about to be
            // restored.
            if (_filterSingleLine.LoadFilter(loadFilterArgs))
            {
                EventHandler h = CabSearchFilterFilterRestored;
                if (h != null)
                {
                    h(this, EventArgs.Empty);
                }
            }
        }
        public void ApplyCurrentFilter()
        {
            CancelEventArgs cancelEventArgs = new CancelEventArgs();
            // Runs the FilterApplying handlers. Any one of them can set Cancel, and the filter is
            // then not applied.
            _filterSingleLine.OnFilterApplying(cancelEventArgs);
            if (cancelEventArgs.Cancel)
            {
                return;
            }

            // The filter is applied only when no FilterApplying handler cancelled it.
            _filterSingleLine.FireRaiseApplyFilterEvent(true);
        }

        public FilterMemento GenerateFilterMemento()
        {
            return _filterSingleLine.GenerateFilterMemento();
        }

        public void RestoreWithMemento(FilterMemento filterMemento)
        {
            _filterSingleLine.RestoreWithMemento(filterMemento);
        }

        public FilterSingleLine.RestoreFilterSetting? RestoreFilter
        {
            get { return _filterSingleLine.RestoreFilter; }
            set { _filterSingleLine.RestoreFilter = value; }
        }
        public bool FilterChangeIsComing
        {
            get
            {
                return _filterSingleLine.FilterChangeIsComing;
            }
        }

        [DefaultValue("")]
        public string FilterLineSearchNullText
        {
            get { return _filterSingleLine.SearchNullText; }
            set { _filterSingleLine.SearchNullText = value; }
        }

        [Browsable(false)]
        public List<string> RecentSearches { get { return _filterSingleLine.RecentSearches; } set { _filterSingleLine.RecentSearches = value; } }

        /// <summary>
        /// Designer serialization convention: the list is written out only when it is non-null and
        /// non-empty, and ResetRecentSearches restores an empty list.
        /// </summary>
        public bool ShouldSerializeRecentSearches()
        {
            if (RecentSearches != null && RecentSearches.Count > 0)
            {
                return true;
            }
            return false;
        }

        public void ResetRecentSearches()
        {
            RecentSearches = new List<string>();
        }

        [Browsable(false)]
        public int ExpansionOffset { get { return _filterSingleLine.ExpansionOffset; } set { _filterSingleLine.ExpansionOffset = value; } }

        [DefaultValue(true)]
        [Browsable(false)]
        public bool ShowSearch { get { return _filterSingleLine.ShowSearch; } set { _filterSingleLine.ShowSearch = value; } }

        /// <summary>
        /// Handlers are attached straight to the child, so ApplyCurrentFilter's OnFilterApplying
        /// call reaches them.
        /// </summary>
        public event CancelEventHandler FilterApplying { add { _filterSingleLine.FilterApplying += value; } remove { _filterSingleLine.FilterApplying -= value; } }

        public bool TakeFocusOnEnter { get; set; }
        public void SetNullTextForFilterCombo(String text)
        {
            _filterSingleLine.SetNullTextForFilterCombo(text);
        }
        public void IgnoreNextKeyUp(bool ignoreNextKeyUp)
        {
            _filterSingleLine.IgnoreNextKeyUp(ignoreNextKeyUp);
        }
        public void SearchFilterRepositionControls(int yPositionOfRightSideOfSplitter, int widthForEntireControl)
        {
            _filterSingleLine.RepositionControls(yPositionOfRightSideOfSplitter, widthForEntireControl);
        }
        public void SetFilterButtonAsFormDefaultButton(Form form)
        {
            _filterSingleLine.SetFilterButtonAsFormDefaultButton(form);
        }
        public bool IsSearchTextBox(Control c)
        {
            return _filterSingleLine.IsSearchTextBox(c);
        }
        public void UpdateControlAfterFilterSetupShown(FilterSetupForm filterSetupForm)
        {
            _filterSingleLine.UpdateControlAfterFilterSetupShown(filterSetupForm);
        }
        public void UpdateControlAfterOnTheFly()
        {
            _filterSingleLine.UpdateControlAfterOnTheFly();
        }
        public void ClearSearchTextBox()
        {
            _filterSingleLine.ClearSearchTextBox(false);
        }
        public void SetSearchText(String text)
        {
            _filterSingleLine.DefaultSearchText(text);
        }
        public bool SearchTextBoxHasFocus
        {
            get { return _filterSingleLine.SearchTextBoxHasFocus; }
        }
        public void SetFocusToSearchTextBox(bool selectAll)
        {
            _filterSingleLine.SetFocusToSearchTextBox(selectAll);
        }
        public void PrepareToShowFilterSetup(FilterSetupForm filterSetupForm)
        {
            _filterSingleLine.PrepareToShowFilterSetup(filterSetupForm);
        }
        public void PerformTranslation()
        {
            _filterSingleLine.PerformTranslation();
        }
        public bool IsFilterEmpty()
        {
            return _filterSingleLine.IsFilterEmpty();
        }

        internal bool MonitorParentResizes
        {
            get { return _monitorParentResizes; }
            // The setter always detaches from the current parent first and reattaches only when
            // the value is true, so setting true twice does not subscribe twice.
            set
            {
                _monitorParentResizes = value;
                IgnoreParentChanges();
                if (_monitorParentResizes)
                {
                    TrackParentChanges();
                }
            }
        }

        public Expression ShortcutFilterExpression
        {
            get { return _filterSingleLine.ShortcutFilterExpression; }
        }

        public event EventHandler ShortcutFilterChanged
        {
            add { _filterSingleLine.ShortcutFilterChanged += value; }
            remove { _filterSingleLine.ShortcutFilterChanged -= value; }
        }

        public Filters.MultipleSelectionTypes.LoadData FilterMultipleSelection
        {
            set { _filterSingleLine.FilterMultipleSelection = value; }
        }

        internal void RemoveControlsToForceRecreate()
        {
            _filterSingleLine.RemoveControlsToForceRecreate();
        }


        /// <summary>
        /// Records whether filters must be hidden for later Setup calls. It runs the one-time load
        /// logic, puts in the default search text, and applies the filter when none is current yet
        /// or the text changed. It returns whether the filter line supports filters.
        /// </summary>
        internal bool PrepareForDropDown(string defaultSearchText, object defaultKeyValue, bool forceFiltersToBeHidden, out bool searchTextChanged)
        {
            _forceFiltersToBeHidden = forceFiltersToBeHidden;
            SearchFilterView_Load(this, EventArgs.Empty);
            // searchTextChanged comes from DefaultSearchText; the out parameter gives the same
            // value to the caller.
            searchTextChanged = _filterSingleLine.DefaultSearchText(defaultSearchText);
            if ((_filterSingleLine.CurrentFilter == null) || searchTextChanged)
            {
                // defaultKeyValue is passed along only on this path; with a current filter and
                // unchanged text, nothing is re-applied.
                _filterSingleLine.FireRaiseApplyFilterEvent(true, defaultKeyValue);
            }
            return _filterSingleLine.FiltersSupported;
        }

        internal void RestoreCurrentFilter()
        {
            // Makes sure Initialized has been raised and key-down is hooked before the filter is
            // applied again.
            SearchFilterView_Load(this, EventArgs.Empty);
            _filterSingleLine.FireRaiseApplyFilterEvent(true);
        }

        [CanBeNull]
        internal FilterConfigurationDataSet.FilterRow GetCurrentFilterRow()
        {
            // Null when no filter has been applied yet, so the method returns null in that case,
            // as CanBeNull marks.
            ApplyFilterEventArgs applyFilterEventArgs = _filterSingleLine.CurrentFilter;
            if (applyFilterEventArgs != null)
                return applyFilterEventArgs.FilterFilterRow;
            return null;
        }

        /// <summary>
        /// Clears the recorded width and runs the size handler again, which then reports the
        /// current width to Resized whether or not it is smaller.
        /// </summary>
        internal void ResetControlWidth()
        {
            _currentFilterSingleLineWidth = -1;
            _okToRestoreFilterSingleLineWidth = true;
            FilterSingleLineSizeChanged(this, EventArgs.Empty);
        }

        private void SearchFilterView_Enter(object sender, EventArgs e)
        {
            // The filter button becomes the form's default only while it is enabled.
            if (_filterButtonEnabled)
            {
                TryToSetFilterButtonAsFormDefaultButton();
            }
        }
        private void SearchFilterView_Leave(object sender, EventArgs e)
        {
            // Published whenever focus leaves the view, including moves to another control inside
            // the same form.
            EventHandler handler = CabSearchFilterLostFocus;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        private void SearchFilterView_Load(object sender, EventArgs e)
        {
            // Later calls return at once, so Initialized is raised and ControlKeyDown is
            // subscribed just once.
            if (_firedLoadEventAlready)
            {
                return;
            }
            _firedLoadEventAlready = true;
            EventHandler<EventArgs> h = Initialized;
            if (h != null)
            {
                h(this, EventArgs.Empty);
            }
            // Hooked here rather than in the constructor; before the first load, key-downs from
            // the child are not forwarded.
            _filterSingleLine.ControlKeyDown += FilterSingleLineControlKeyDown;
        }
        /// <summary>
        /// Walks the whole control tree recursively and repaints only Label controls; a null
        /// control ends that branch.
        /// </summary>
        private static void RefreshOurLabels(Control c)
        {
            if (c == null)
            {
                return;
            }
            if (c is Label)
            {
                c.Refresh();
            }

            foreach (Control innerControl in c.Controls)
            {
                RefreshOurLabels(innerControl);
            }
        }
        private void FilterSingleLineControlKeyDown(object sender, KeyEventArgs e)
        {
            // When Alt is held, labels are repainted before the key is handled.
            if (e.Alt)
            {
                RefreshOurLabels(this);
            }

            // Decides whether to forward the key. Example: F4 in a plain control is forwarded, but
            // F4 in an UltraCombo is not. Escape is held back only while a combo is dropped down.
            // Return is always forwarded, and so is any key from the search text box.
            var ultraCombo = sender as Infragistics.Win.UltraWinGrid.UltraCombo;
            var isSearchTextbox = _filterSingleLine.IsSearchTextBox(sender as Control);
            var raiseEvent = false;
            if ((e.KeyCode == Keys.F4) && (ultraCombo == null))
            {
                raiseEvent = true;
            }
            if (e.KeyCode == Keys.Escape)
            {

                if ((ultraCombo == null) || !ultraCombo.IsDroppedDown)
                {
                    raiseEvent = true;
                }
            }
            if ((e.KeyCode == Keys.Return) || isSearchTextbox)
            {
                raiseEvent = true;
            }
            // The broker event is raised first and the plain ControlKeyDown event second, both
            // with the same KeyEventArgs, so a Handled flag set by the first can be seen by the
            // second.
            if (raiseEvent)
            {
                EventHandler<KeyEventArgs> h = CabSearchFilterKeyDown;
                if (h != null)
                {
                    h(this, e);
                }
                KeyEventHandler h2 = ControlKeyDown;
                if (h2 != null)
                {
                    h2(this, e);
                }
            }
        }
        private void FilterSingleLineSizeChanged(object sender, EventArgs e)
        {
            var heightChanged = CabSearchFilterHeightChanged;
            if (heightChanged != null)
            {
                // The height is published on every size change, even when the width logic below
                // reports nothing.
                heightChanged(this, new DataEventArgs<int>(_filterSingleLine.Height));
            }

            EventHandler<DataEventArgs<int>> h = Resized;
            if (h != null)
            {
                // Example: the first report after a reset sends 595 at X=0 and records 595. A
                // later shrink to 500 is not reported, and growth to 620 reports 620 and records
                // it. So between resets the reported width only grows.
                if (_okToRestoreFilterSingleLineWidth)
                {
                    // The reported value is the right edge of the filter line, its width plus its
                    // X offset, not just the width.
                    h(this, new DataEventArgs<int>(_filterSingleLine.Width + _filterSingleLine.Location.X));
                    _okToRestoreFilterSingleLineWidth = false;
                    _currentFilterSingleLineWidth = _filterSingleLine.Width;
                }
                else
                {
                    // This branch and the one above run only when Resized has a subscriber;
                    // otherwise neither flag nor recorded width changes.
                    if ((_currentFilterSingleLineWidth == -1) || (_filterSingleLine.Width > _currentFilterSingleLineWidth))
                    {
                        _currentFilterSingleLineWidth = _filterSingleLine.Width;
                        h(this, new DataEventArgs<int>(_filterSingleLine.Width + _filterSingleLine.Location.X));
                    }
                }
            }
        }
        private void FilterSingleLineSearchFilterBaseComboCleared(object sender, EventArgs e)
        {
            var handler = CabSearchFilterBaseComboCleared;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        private void FilterSingleLineSearchTextBoxCleared(object sender, EventArgs e)
        {
            var cleared = CabSearchTextBoxCleared;
            if (cleared != null)
            {
                cleared(this, EventArgs.Empty);
            }
        }
        private void FilterSingleLineSearchTextBoxMouseWheel(object sender, MouseEventArgs e)
        {
            MouseEventHandler h = SearchTextBoxMouseWheel;
            if (h != null)
            {
                // The original sender is passed on, unlike the other forwarders, which pass this
                // view.
                h(sender, e);
            }
        }
        private void FilterSingleLineApplyFilterButtonEnabledChanged(object sender, DataEventArgs<bool> e)
        {
            // The state is stored before the broker handling, because
            // HandleFilterButtonEnabledChangeUsingCab reads the field.
            _filterButtonEnabled = e.Data;
            HandleFilterButtonEnabledChangeUsingCab();
            var handler = ApplyFilterButtonEnabledChanged;
            if (handler != null)
            {
                handler(this, new DataEventArgs<bool>(e.Data));
            }
        }
        private void HandleFilterButtonEnabledChangeUsingCab()
        {
            // A disabled button is published through the broker. An enabled one is made the form
            // default only if focus is already inside the view; otherwise SearchFilterView_Enter
            // does it later.
            if (!_filterButtonEnabled)
            {
                EventHandler handler = CabSearchFilterFilterButtonDisabled;
                if (handler != null)
                {
                    handler(this, EventArgs.Empty);
                }
                return;
            }
            if (ContainsFocus)
            {
                TryToSetFilterButtonAsFormDefaultButton();
            }
        }
        private void TryToSetFilterButtonAsFormDefaultButton()
        {
            // FindForm returns null while the view is not on a form, and nothing is set then.
            Form frm = FindForm();
            if (frm != null)
            {
                SetFilterButtonAsFormDefaultButton(frm);
            }
        }
        private void OnFilterManagement(object sender, HandledEventArgs e)
        {
            var h = FilterManagement;
            if (h != null)
            {
                // The same HandledEventArgs is passed on, so a subscriber that sets Handled
                // changes what the child sees afterwards.
                h(this, e);
            }
        }
        private void OnOnTheFly(object sender, FilterOnTheFlyEventArgs e)
        {
            var h = OnTheFly;
            if (h != null)
            {
                h(this, e);
            }
        }

        private void OurParentChanged(object sender, EventArgs e)
        {
            // Detaches from the old parent before reading the new Parent, so the old parent's
            // resizes stop reaching this view.
            IgnoreParentChanges();
            TrackParentChanges();
        }
        private void TrackParentChanges()
        {
            // When monitoring is off, _existingParent stays null after IgnoreParentChanges, and
            // ExistingParentResize does nothing.
            if (!MonitorParentResizes)
            {
                return;
            }
            _existingParent = Parent;
            if (_existingParent != null)
            {
                _existingParent.Resize += ExistingParentResize;
            }
        }
        private void IgnoreParentChanges()
        {
            if (_existingParent != null)
            {
                _existingParent.Resize -= ExistingParentResize;
            }
            _existingParent = null;
        }
        private void ExistingParentResize(object sender, EventArgs e)
        {
            if (_existingParent != null)
            {
                // Lays the filter line out with 0 as the splitter position and the parent's full
                // width.
                _filterSingleLine.RepositionControls(0, _existingParent.Width);
            }
        }

        public void AddShortcutFilterControl(IShortcutFilterControl control, bool needToScale = true)
        {
            _filterSingleLine.AddShortcutFilterControl(control, needToScale);
        }
        public void RecreateFromToControls()
        {
            _filterSingleLine.RecreateFromToControls();
        }
        public override Size MinimumSize
        {
            get
            {
                return base.MinimumSize;
            }
            set
            {
                base.MinimumSize = value;
                // Guards against the setter running before InitializeComponent has created the
                // child; the child then receives the same minimum size as the view.
                if (_filterSingleLine != null)
                {
                    _filterSingleLine.MinimumSize = value;
                }
            }
        }

        /// <summary>
        /// Gives code in the same assembly direct access to the wrapped filter line, beyond the
        /// forwarding members above.
        /// </summary>
        internal FilterSingleLine FilterSingleLine
        {
            get { return _filterSingleLine; }
        }
    }
}
