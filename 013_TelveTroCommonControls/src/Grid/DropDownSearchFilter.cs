/*
 * Shows a search filter view above a search results grid as the drop-down list of a
 * SearchUltraTextEditor. The constructor builds the filter and results models from the editor's
 * initializer information, feeds filter changes into the results model, hooks view events to local
 * handlers and creates the presenters. Each time the list opens, PrepareDropDownForThisEditor
 * resets paging, applies the shortcut filter, passes the expressions to the results model and
 * stores the caller's ActionOccuredHandler; CleanUpAfterClosing clears it again. Keys, clicks and
 * selection changes from both views are funnelled through OnActionOccured into that one callback,
 * while UpdateLocationOfDropDown keeps the hosting parent large enough and on screen.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.Controls.SetupView.SearchFilterControl;
using TelveTro.Common.Controls.SetupView.SearchResultsControl;
using TelveTro.Common.DataService;
using TelveTro.Common.DataService.DataPaging;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Common.TypedDataSets;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Common.Controls.Grid
{
    public partial class DropDownSearchFilter : UserControl, ITranslator
    {
        /// <summary>
        /// Used in two ways: as the typing timer's delay in milliseconds, and in
        /// UpdateLocationOfDropDown as the minimum parent height in pixels (200).
        /// </summary>
        private const int Interval = 200;

        /// <summary>
        /// This is the auto complete delayed search timer
        /// </summary>
        private readonly Timer _positionDelayTimer = new Timer();

        /// <summary>
        /// Taken from the editor in the constructor and read for the rest of the control's life:
        /// columns, entity, minimum size, result limits and the shortcut filter factory all come
        /// from here.
        /// </summary>
        private readonly DropDownSearchFilterIntializer _info;

        /// <summary>
        /// Its Width drives the drop-down sizing, and its filter-changed event is both sent to the
        /// results model and re-raised as SearchFilterChanged.
        /// </summary>
        private readonly TelveTro.Common.Controls.SetupView.SearchFilterControl.SearchFilterModel _searchFilterModel;

        /// <summary>
        /// Not readonly because Dispose disposes it and sets it to null.
        /// </summary>
        private SearchResultsModel _searchResultsModel;
        /// <summary>
        /// Kept in a field, unlike the filter presenter, because PrepareToSelectNeighboringValues
        /// calls its ViewLoaded directly to force the grid to load.
        /// </summary>
        private readonly SearchResultsPresenter _searchResultsPresenter;

        /// <summary>
        /// Ensures Parent.LocationChanged is subscribed only once per parent; it is reset when the
        /// parent changes so that the new parent gets its own subscription.
        /// </summary>
        private bool _subscribedToParentLocationChangedEvent;

        /// <summary>
        /// BehaveMoreLikeACombo only reads true when this value is a SearchUltraTextEditor, so
        /// combo behaviour stays off until it is assigned.
        /// </summary>
        private Control _adoptiveParent;

        /// <summary>
        /// This is only available for combo display version.
        /// </summary>
        private readonly bool _forceFiltersToBeHidden;

        /// <summary>
        /// Null when the initializer has no shortcut filter factory or when the configuration
        /// branch of the constructor is skipped.
        /// </summary>
        private readonly IShortcutFilterControl _shortcutFilterControl;
        /// <summary>
        /// Set on every opening by PrepareDropDownForThisEditor and cleared by CleanUpAfterClosing;
        /// while it is null, OnActionOccured drops every action.
        /// </summary>
        private DropDownSearchFilter.ActionOccuredDelegate ActionOccuredHandler;

        /// <summary>
        /// System.Windows.Forms.Control.Parent may be invalid when this event is triggered.
        /// </summary>
        public event EventHandler<ApplyFilterEventArgs> SearchFilterChanged;

        /// <summary>
        /// An event that is raised when the underlying grid's initialize layout handler is being invoked.
        /// </summary>
        public event InitializeLayoutEventHandler InitializeLayout
        {
            // Handlers are attached straight to the results view, so that view alone decides when
            // the event is raised.
            add { _searchResultsView.InitializeLayout += value; }
            remove { _searchResultsView.InitializeLayout -= value; }
        }

        /// <summary>
        /// An event that is raised when the underlying grid's initialize row paged handler is being invoked.
        /// </summary>
        public event InitializeRowPagedEventHandler InitializeRowPaged
        {
            add { _searchResultsView.InitializeRowPaged += value; }
            remove { _searchResultsView.InitializeRowPaged -= value; }
        }

        /// <summary>
        /// An event that is raised when the users grid display settings have been changed.
        /// This event is raised any time the user completes an operation that changes the grid settings.
        /// For instance the user resizes a column or moves a column to another location.
        /// </summary>
        public event EventHandler GridSettingsChanged
        {
            // Forwarded the same way as the layout events: subscribers attach directly to the
            // results view's event.
            add
            {
                _searchResultsView.GridSettingsChanged += value;
            }
            remove
            {
                _searchResultsView.GridSettingsChanged -= value;
            }
        }

        /// <summary>
        /// Raised by ApplyShortcutFilter each time it runs with a shortcut filter configured, even
        /// when the expression has not changed.
        /// </summary>
        public event EventHandler<ExpressionEventArgs> ShortcutFilterControlChanged;

        public Control AdoptiveParent
        {
            get { return _adoptiveParent; }
            set { _adoptiveParent = value; }
        }

        public bool IsUniqueInstance { get; set; }

        /// <summary>
        /// Read by shortcutFilterControl_ControlChanged: a shortcut change repopulates immediately
        /// only while this is true.
        /// </summary>
        public bool IsCurrentlyDroppedDown { get; set; }

        public IGridSettings GridSettings
        {
            get { return _searchResultsView.GridSettings; }
        }

        /// <summary>
        /// Use only one OR none of AttachToSearchUltraTextEditor or DataSource/DataMember
        /// </summary>
        /// <param name="key"></param>
        /// <param name="searchUltraTextEditor"></param>
        public DropDownSearchFilter(string key, SearchUltraTextEditor searchUltraTextEditor)
        {
            // Must run first, because the two view fields are created inside it and used by every
            // line below.
            InitializeComponent();

            _searchResultsView.UsedInDropDown = true;
            // The editor must not be null, since its initializer information is read at once and
            // used throughout.
            _info = searchUltraTextEditor.InitializerInformation;

            // Without an entity the model gets an empty table name and a null third argument; with
            // one it gets the entity's table name and true. In both cases only columns flagged
            // SupportsSearch become search fields.
            if (_info.Entity == null)
            {
                _searchFilterModel = new SearchFilterModel(string.Empty, searchUltraTextEditor.FilterTypeId, null, string.Empty)
                {
                    // Be default only the filters are shown when you initially load the setup screen.
                    // For instance clicking Cancel fromt he filter screen to call it quits.
                    // Since this has no data pre-loaded into the grid we want to know if
                    // any of the filters actually support searching before showing the search controls.
                    SearchFields = _info.Columns.Where(c => c.SupportsSearch).ToArray()
                };
            }
            else
            {
                // Will generate the field list to those fields that can be used to search against.
                _searchFilterModel = new SearchFilterModel(_info.Entity.TableName, searchUltraTextEditor.FilterTypeId, true, string.Empty)
                {
                    // Be default only the filters are shown when you initially load the setup screen.
                    // For instance clicking Cancel fromt he filter screen to call it quits.
                    // Since this has no data pre-loaded into the grid we want to know if
                    // any of the filters actually support searching before showing the search controls.
                    SearchFields = _info.Columns.Where(c => c.SupportsSearch).ToArray()
                };
            }

            _searchFilterModel.HideFilterControls = searchUltraTextEditor.HideFilterControls;
            // Only columns with a positive width become display descriptors here, while Initialize
            // below still receives every column from the initializer.
            _searchResultsModel = new SearchResultsModel(true, searchUltraTextEditor.BehaveMoreLikeACombo)
            {
                AllowPopulateToHappen = true,
                // Window dressings are of width 0 see the InfragisticsControlInitializer class.
                ColumnDescriptors = _info.Columns.Where(c => c.Width > 0).ToArray(),
            };

            // Allow the height to grow and do not constantly monitor the parent to do it.
            _searchFilterView.MonitorParentResizes = false;

            // In combo mode the search box shows this prompt text while empty.
            if (searchUltraTextEditor.BehaveMoreLikeACombo)
            {
                _searchFilterView.FilterLineSearchNullText = "Search (F3)";
            }

            // Now if we are using the quicker filter we need to relax some things.
            if (IsPartOfDropDownSearchFilter(searchUltraTextEditor))
            {
                // When the editor itself sits somewhere inside a DropDownSearchFilter, saved
                // filter settings are dropped and defaults are used; otherwise the saved settings
                // are restored.
                _searchFilterModel.FilterSettings = null;
                _searchFilterView.RestoreFilter = FilterSingleLine.RestoreFilterSetting.UseDefaultSettings;
            }
            else
            {
                _searchFilterView.RestoreFilter = FilterSingleLine.RestoreFilterSetting.RestoreSavedSettings;
            }

            // Filter changes drive the results model directly; a second subscription further down
            // forwards the same event to SearchFilterChanged subscribers.
            _searchFilterModel.CabSearchFilterChanged += _searchResultsModel.OnSearchFilterChanged;
            _searchFilterModel.CabSearchFilterResized += _searchFilterModel_CabSearchFilterResized;
            
            _searchResultsModel.CabSelectionChanged += _searchResultsModel_CabSelectionChanged;
            _searchFilterView.FilterManagement += _searchFilterView_FilterManagement;
            _searchFilterView.ControlKeyDown += _searchFilterView_ControlKeyDown;
            _searchFilterView.OnTheFly += _searchFilterView_OnTheFly;
            _searchFilterView.SearchTextBoxMouseWheel += _searchFilterView_SearchTextBoxMouseWheel;
            // Lets the results model react before a saved filter is restored in the filter view.
            _searchFilterView.CabSearchFilterFilterRestored += _searchResultsModel.OnSearchFilterFilterWillBeRestored;

            // The key passed to the constructor names the grid settings, so layouts are kept apart
            // per key.
            _searchResultsModel.GridSettingName = key;
            _searchFilterModel.CabSearchFilterChanged += _searchFilterModel_CabSearchFilterChanged;

            _searchResultsView.ActionOccurred += _searchResultsView_ActionOccurred;
            _searchResultsView.UserTyped += _searchResultsView_UserTyped;
            _searchResultsView.GridDataLoaded += _searchResultsView_GridDataLoaded;
            _searchResultsView.GetMoreItems += _searchResultsView_GetMoreItems;
            // Shift+Tab pressed inside the grid is handled here only when the filter view is
            // hidden.
            _searchResultsView.UltraGrid.PreviewKeyDown += UltraGrid_PreviewKeyDown;

            // A new parent needs repositioning and its own LocationChanged subscription.
            ParentChanged += DropDownSearchFilter_ParentChanged;

            // Size, sorting, data source, paging and shortcut filter are configured only when
            // ZenlelixEnvironment.InVisualStudio is false; otherwise only the presenters and the
            // timer below are set up.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                if (_info.MinimumSize.HasValue)
                {
                    Size = _info.MinimumSize.Value;
                }

                // The lambda keeps a reference to the editor; when the editor supplies
                // GetCustomSortColumns, its answer for the clicked column replaces the sort
                // columns, otherwise the event arguments are left as they are.
                _searchResultsModel.CabCustomSorting += (sender, e) =>
                                                       {
                                                           if (searchUltraTextEditor.GetCustomSortColumns != null)
                                                           {
                                                               e.ColumnsToUseForNewSort = searchUltraTextEditor.GetCustomSortColumns(e.SelectedSortColumn);
                                                           }
                                                       };

                // The limit comes from the config key DropDownResultLimit (100 when absent) and is
                // replaced by the initializer's value whenever IsResultLimitSet is true; for
                // example, a config value of 100 and an initializer limit of 50 give 50.
                int? resultLimit = AppConfigFile.GetKeyData("DropDownResultLimit", 100);
                if (_info.IsResultLimitSet)
                {
                    resultLimit = _info.ResultLimit;
                }

                // When the editor has its own DataSource, results are bound through a
                // BindingSource and filters are forced hidden; that flag is later passed to the
                // filter view on every opening.
                BindingSource bindingSource = null;
                if (searchUltraTextEditor.DataSource != null)
                {
                    _forceFiltersToBeHidden = true;
                    bindingSource = new BindingSource(searchUltraTextEditor.DataSource, searchUltraTextEditor.DataMember);
                }

                // The custom expression is built once here from the editor's SearchTextParent;
                // PrepareDropDownForThisEditor passes a fresh one on each opening.
                _searchResultsModel.Initialize(new SearchResultsModel.InitializeParameters
                                               {
                                                   DataService = searchUltraTextEditor.DataService,
                                                   Entity = _info.Entity,
                                                   CustomExpression = searchUltraTextEditor.SearchTextParent.BuildDataExpression(),
                                                   ColumnDescriptors = _info.Columns.ToArray(),
                                                   DefaultCaptions = true,
                                                   LimitResultSet = resultLimit,
                                                   BindingSource = bindingSource,
                                                   DefaultSortColumn = searchUltraTextEditor.DefaultSortColumn,
                                                   DefaultSortColumnDescending = searchUltraTextEditor.DefaultSortColumnDescending
                                               });

                // The panel starts from the same limit, falling back to 100 when it is null. Only
                // the config increment is used here, whereas GetMoreItems also honours the
                // initializer's increment.
                var resultLimitIncrementSize = AppConfigFile.GetKeyData("DropDownResultLimitIncrementSize", 100);
                _searchResultsView.LimitResultPanel.Initialize(resultLimit ?? 100, resultLimitIncrementSize);

                // If there is a shortcut filter then configure it...
                if (_info.ShortcutFilterControlInitializer != null)
                {
                    // The factory is called once; the control it returns is placed in the filter
                    // view, and its changes are routed to shortcutFilterControl_ControlChanged.
                    _shortcutFilterControl = _info.ShortcutFilterControlInitializer();
                    _searchFilterView.AddShortcutFilterControl(_shortcutFilterControl, true);
                    _shortcutFilterControl.ControlChanged += shortcutFilterControl_ControlChanged;
                }
            }

            // The filter presenter is not stored in a field; only the results presenter is kept.
            new SearchFilterPresenter(_searchFilterView, _searchFilterModel);
            _searchResultsPresenter = new SearchResultsPresenter(_searchResultsView, _searchResultsModel);

            // The timer is only started by grid typing; its tick moves the collected characters
            // into the search box.
            _positionDelayTimer.Interval = Interval;
            _positionDelayTimer.Tick += _positionDelayTimer_Tick;
        }

        /// <summary>
        /// Posted with BeginInvoke so the action runs after the current key message has been
        /// processed, and the event is treated as a Shift+Tab action.
        /// </summary>
        private void UltraGrid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Tab && e.Shift && !_searchFilterView.Visible)
            {
                BeginInvoke(new MethodInvoker(() => _searchResultsView_ActionOccurred(this, new DataEventArgs<DropDownSearchFilter.Actions>(Actions.ShiftTab))));
            }
        }

        /// <summary>
        /// Reads the combo flag from AdoptiveParent, not from the editor passed to the constructor.
        /// </summary>
        private bool BehaveMoreLikeACombo
        {
            get { return AdoptiveParent is SearchUltraTextEditor && ((SearchUltraTextEditor)AdoptiveParent).BehaveMoreLikeACombo; }
        }

        /// <summary>
        /// Raises the pager limit by one increment, taken from the initializer when set and
        /// otherwise from config (default 100); for example, 100 becomes 200. It does nothing
        /// unless the pager is a LimitedDataPager.
        /// </summary>
        private void _searchResultsView_GetMoreItems(object sender, EventArgs e)
        {
            var pager = _searchResultsModel.DataPager as LimitedDataPager;
            if (pager != null)
            {
                var resultLimitIncrementSize = AppConfigFile.GetKeyData("DropDownResultLimitIncrementSize", 100);
                if (_info.ResultLimitIncrementSize.HasValue)
                {
                    resultLimitIncrementSize = _info.ResultLimitIncrementSize.Value;
                }

                pager.LimitResultSetBy += resultLimitIncrementSize;
            }
        }

        /// <summary>
        /// After each load the panel shows whether the results were cut off and at which limit. If
        /// the get-more button still has focus, focus is posted back to the search box, except in
        /// combo mode.
        /// </summary>
        private void _searchResultsView_GridDataLoaded(object sender, EventArgs e)
        {
            var pager = _searchResultsModel.DataPager as LimitedDataPager;
            if (pager != null)
            {
                _searchResultsView.SetResultsLimited(pager.AreResultsLimited, pager.LimitResultSetBy);
                if (_searchResultsView.IsGetMoreItemsButtonFocused())
                {
                    if (!BehaveMoreLikeACombo)
                    {
                        BeginInvoke(new Action<bool>(_searchFilterView.SetFocusToSearchTextBox), false);
                    }
                }
            }
        }

        /// <summary>
        /// Repopulates only when the shortcut expression really changed and the list is open;
        /// otherwise the new expression is simply stored on the model for the next population.
        /// </summary>
        private void shortcutFilterControl_ControlChanged(object sender, EventArgs e)
        {
            if (ApplyShortcutFilter() && IsCurrentlyDroppedDown)
            {
                _searchResultsModel.Populate();
            }
        }

        /// <summary>
        /// Each wheel event scrolls the grid by exactly one line, up for a positive delta and down
        /// otherwise, however large the delta is; nothing happens while the grid shows no row
        /// scrollbar.
        /// </summary>
        private void _searchFilterView_SearchTextBoxMouseWheel(object sender, MouseEventArgs e)
        {
            var scrollbar = _searchResultsView.UltraGrid.DisplayLayout.UIElement.GetDescendant(typeof(RowScrollbarUIElement));

            if (scrollbar != null)
            {
                if (e.Delta > 0)
                {
                    _searchResultsView.UltraGrid.DisplayLayout.RowScrollRegions[0].Scroll(RowScrollAction.LineUp);
                }
                else
                {
                    _searchResultsView.UltraGrid.DisplayLayout.RowScrollRegions[0].Scroll(RowScrollAction.LineDown);
                }
            }
        }

        internal void RestoreCurrentFilter()
        {
            _searchFilterView.RestoreCurrentFilter();
        }

        internal FilterConfigurationDataSet.FilterRow GetCurrentFilterRow()
        {
            return _searchFilterView.GetCurrentFilterRow();
        }

        internal void ClearGridContextMenuReference()
        {
            _searchResultsView.UltraGrid.ContextMenu = null;
        }

        internal void SetFocusToSearchTextBox()
        {
            _searchFilterView.SetFocusToSearchTextBox(true);
        }

        /// <summary>
        /// Selecting by key with CAB events fired makes the results model raise its selection
        /// change, which arrives in the handler as a SelectionChange action.
        /// </summary>
        internal void SelectKeyInList(object key)
        {
            _searchResultsView.SelectItem(key, null, SearchResultsControl.ItemSelectionOptions.SelectByKey, SearchResultsControl.ItemSelectionActivationOptions.FireCabEvents);
        }

        public void UpdateControlAfterFilterSetupShown(FilterSetupForm filterSetupForm)
        {
            _searchFilterView.UpdateControlAfterFilterSetupShown(filterSetupForm);
        }

        /// <summary>
        /// A helper whose DownList has the same name as this control's FilterByCombo gets this
        /// instance's combo swapped in before the work is finished. A null helper is ignored.
        /// </summary>
        internal void FinishOnTheFlyWork(FilterOnTheFlyHelper filterOnTheFlyHelper)
        {
            if (filterOnTheFlyHelper != null)
            {
                if (filterOnTheFlyHelper.DownList != null && filterOnTheFlyHelper.DownList.Name == _searchFilterView.FilterSingleLine.FilterByCombo.Name)
                {
                    filterOnTheFlyHelper.DownList = _searchFilterView.FilterSingleLine.FilterByCombo;
                }
                _searchFilterView.FilterSingleLine.FinishOnTheFlyWork(filterOnTheFlyHelper);
            }
        }

        public void UpdateControlAfterOnTheFly()
        {
            _searchFilterView.UpdateControlAfterOnTheFly();
        }

        public void PrepareToShowFilterSetup(FilterSetupForm filterSetupForm)
        {
            _searchFilterView.PrepareToShowFilterSetup(filterSetupForm);
        }

        /// <summary>
        /// Repopulates with the model's current expressions and limit.
        /// </summary>
        public void RefreshData()
        {
            _searchResultsModel.Populate();
        }

        /// <summary>
        /// Called each time the list is opened. The order matters: the pager is reset and the
        /// shortcut filter applied before the results model and filter view are prepared, and the
        /// callback is stored last.
        /// </summary>
        internal void PrepareDropDownForThisEditor(Expression customExpression, Expression systemFilter, object key, string defaultSearchText, ActionOccuredDelegate actionOccuredHandler, ContextMenu contextMenu)
        {
            // Since recreate from to controls is not result dependant just do it here upfront
            _searchFilterView.RecreateFromToControls();

            // Prepare the pager do that we don't get the extra get more results.
            var pager = _searchResultsModel.DataPager as LimitedDataPager;
            // Each opening starts again from the initial result limit instead of the limit reached
            // with Get More.
            if (pager != null)
            {
                pager.ResetLimitResultSet();
            }

            // You need to reset this when when a drop down is pulled down, so that we will have the maximum search filter width.
            _searchFilterView.ResetControlWidth();

            // Applys the shortcut filter without the sending a data service call.
            ApplyShortcutFilter();

            // Pass in the custom expression everytime we pull down the filter.
            _searchResultsModel.PrepareForDropDown(customExpression, systemFilter, key);

            // Population is switched off while the filter view is prepared, so filling in search
            // text does not trigger queries. The previous value is restored in finally even if
            // preparation throws, and the pager expression is updated in one step with whether
            // criteria were applied.
            var allowPopulateToHappen = _searchResultsModel.AllowPopulateToHappen;
            try
            {
                _searchResultsModel.AllowPopulateToHappen = false;
                bool searchCriteriaApplied;
                // In combo mode the default search text is ignored and an empty string is passed;
                // the returned flag then decides whether the filter view is shown.
                var show = _searchFilterView.PrepareForDropDown(BehaveMoreLikeACombo ? string.Empty : defaultSearchText, key, _forceFiltersToBeHidden, out searchCriteriaApplied);

                if (BehaveMoreLikeACombo)
                {
                    _searchFilterView.Visible = show;
                }

                _searchResultsModel.UpdateDataPagerExpression(searchCriteriaApplied);
            }
            finally
            {
                _searchResultsModel.AllowPopulateToHappen = allowPopulateToHappen;
            }

            // Runs after preparation so that captions and filter texts match the newly prepared
            // state.
            PerformTranslation();

            // Just in case grid DropDownSearchFilter is is supposed to use a different context.
            contextMenu.Tag = _searchResultsView.UltraGrid;
            // contextMenu must not be null. Its Tag points at this grid, and CleanUpAfterClosing
            // clears that Tag again.
            _searchResultsView.UltraGrid.ContextMenu = contextMenu;

            if (BehaveMoreLikeACombo)
            {
                // In combo mode the headers are hidden when no column label starts with an
                // upper-case letter; empty or null labels do not count. Labels such as name and
                // code hide them, while Name keeps them visible.
                if (!_info.Columns.Any(column => !String.IsNullOrEmpty(column.Label) && char.IsUpper(column.Label[0])))
                {
                    _searchResultsView.UltraGrid.DisplayLayout.Bands[0].ColHeadersVisible = false;
                }
            }

            ActionOccuredHandler = actionOccuredHandler;
        }

        private void Parent_LocationChanged(object sender, EventArgs e)
        {
            UpdateLocationOfDropDown();
        }

        /// <summary>
        /// Once the callback is cleared, later view events are dropped. The context menu stays
        /// assigned; only its Tag is cleared, and ClearGridContextMenuReference removes the menu
        /// itself.
        /// </summary>
        internal void CleanUpAfterClosing()
        {
            ActionOccuredHandler = null;
            if (_searchResultsView.UltraGrid.ContextMenu != null)
            {
                _searchResultsView.UltraGrid.ContextMenu.Tag = null;
            }
            _searchFilterView.RemoveControlsToForceRecreate();
        }

        #region Dispose...
        /// <summary>
        /// Set only on a disposing call, after all unsubscribing is done.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Undoes the subscriptions made in the constructor and in UpdateLocationOfDropDown,
        /// disposes the results model and calls base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // This block must run before the results model is nulled further down, because
                    // it builds a delegate from that model's OnSearchFilterChanged.
                    if (_searchFilterModel != null)
                    {
                        // Unsubscribe the model...
                        _searchFilterModel.CabSearchFilterChanged -= _searchResultsModel.OnSearchFilterChanged;
                        _searchFilterModel.CabSearchFilterResized -= _searchFilterModel_CabSearchFilterResized;
                        _searchFilterModel.CabSearchFilterChanged -= _searchFilterModel_CabSearchFilterChanged;
                    }
                    if (_searchResultsModel != null)
                    {
                        _searchResultsModel.CabSelectionChanged -= _searchResultsModel_CabSelectionChanged;
                    }

                    if (_searchFilterView != null)
                    {
                        // Unsubscribe the view...
                        _searchFilterView.FilterManagement -= _searchFilterView_FilterManagement;
                        _searchFilterView.ControlKeyDown -= _searchFilterView_ControlKeyDown;
                        _searchFilterView.OnTheFly -= _searchFilterView_OnTheFly;
                        _searchFilterView.SearchTextBoxMouseWheel -= _searchFilterView_SearchTextBoxMouseWheel;
                    }

                    if (_searchResultsView != null)
                    {
                        _searchResultsView.ActionOccurred -= _searchResultsView_ActionOccurred;
                        _searchResultsView.UserTyped -= _searchResultsView_UserTyped;
                        _searchResultsView.GridDataLoaded -= _searchResultsView_GridDataLoaded;
                        _searchResultsView.GetMoreItems -= _searchResultsView_GetMoreItems;
                        _searchResultsView.UltraGrid.PreviewKeyDown -= UltraGrid_PreviewKeyDown;
                    }

                    ParentChanged -= DropDownSearchFilter_ParentChanged;

                    if (_positionDelayTimer != null)
                    {
                        _positionDelayTimer.Tick -= _positionDelayTimer_Tick;
                    }

                    if (_searchResultsModel != null)
                    {
                        _searchResultsModel.Dispose();
                        _searchResultsModel = null;
                    }

                    // Only the current parent is unsubscribed here; removing a handler that was
                    // never added has no effect on .NET events.
                    if (Parent != null)
                    {
                        Parent.LocationChanged -= Parent_LocationChanged;
                    }

                    if (_shortcutFilterControl != null)
                    {
                        _shortcutFilterControl.ControlChanged -= shortcutFilterControl_ControlChanged;
                    }

                    if (components != null)
                    {
                        components.Dispose();
                    }

                    _disposed = true;
                }

                base.Dispose(disposing);
            }
        }
        #endregion

        /// <summary>
        /// The click is passed on as a FilterManagement action with a null key.
        /// </summary>
        private void _searchFilterView_FilterManagement(object sender, HandledEventArgs e)
        {
            //Handled = Reason Bug #2078: When the user clicks the filter management ("Add Filter") button from a
            //pulled-down dropdown filter search the filter screen is pulled up on top of the dropdown search filter
            //and the results area behind it. To prevent this we do not wish to run the default
            //filter management code of the filter view control.
            e.Handled = true;
            OnActionOccured(Actions.FilterManagement, null);
        }
        
        /// <summary>
        /// The helper is passed as the key, so the callback can act on it before the check below
        /// runs.
        /// </summary>
        private void _searchFilterView_OnTheFly(object sender, FilterOnTheFlyEventArgs e)
        {
            e.Handled = true;
            OnActionOccured(Actions.FilterManagement, e.OnTheFlyHelper);

            // Blank this because the DropDownSearchFilter does not run this.
            if (e.OnTheFlyHelper.ActionToTake == FilterOnTheFlyHelper.Action.None)
            {
                e.OnTheFlyHelper.HideNotAvailablePrompt = true;
            }
        }

        /// <summary>
        /// A resized filter can change the required width, so the parent size and position are
        /// recalculated.
        /// </summary>
        private void _searchFilterModel_CabSearchFilterResized(object sender, DataEventArgs<int> e)
        {
            UpdateLocationOfDropDown();
        }

        /// <summary>
        /// Clearing the flag makes UpdateLocationOfDropDown subscribe to the new parent's
        /// LocationChanged.
        /// </summary>
        private void DropDownSearchFilter_ParentChanged(object sender, EventArgs e)
        {
            _subscribedToParentLocationChangedEvent = false;
            UpdateLocationOfDropDown();
        }

        /// <summary>
        /// Focus is posted with BeginInvoke so it runs after loading completes; in combo mode the
        /// search box is not focused.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // this is for keeping the caret in the textbox. Likely there is a better solution for this.
            if (!BehaveMoreLikeACombo)
            {
                BeginInvoke(new MethodInvoker(() => _searchFilterView.SetFocusToSearchTextBox(false)));
            }
        }

        /// <summary>
        /// Set when F4 is pressed in the filter view, before the F4 action is raised, and cleared
        /// by every action coming from the results view.
        /// </summary>
        internal bool F4PressedFromSearchFilterView { get; set; }

        /// <summary>
        /// Returns true only when the filter view's shortcut expression differs from the model's,
        /// using object.Equals so that two nulls count as equal. It returns false when no shortcut
        /// filter is configured.
        /// </summary>
        internal bool ApplyShortcutFilter()
        {
            if (_info.ShortcutFilterControlInitializer != null)
            {
                var expression = _searchFilterView.ShortcutFilterExpression;
                if (ShortcutFilterControlChanged != null)
                {
                    ShortcutFilterControlChanged(this, new ExpressionEventArgs
                                                       {
                                                           Expression = expression
                                                       });
                }
                if (!Equals(_searchResultsModel.ShortcutFilter, expression))
                {
                    _searchResultsModel.ShortcutFilter = expression;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The timer is stopped first so that each burst of typing fires only once. In combo mode
        /// with the filter view hidden, the collected text is dropped.
        /// </summary>
        private void _positionDelayTimer_Tick(object sender, EventArgs e)
        {
            _positionDelayTimer.Stop();
            if (BehaveMoreLikeACombo && !_searchFilterView.Visible)
            {
                return;
            }
            _searchFilterView.SetSearchText(_typedIntoGrid);
            _searchFilterView.SetFocusToSearchTextBox(false);
        }

        /// <summary>
        /// Occurs when the user types into the grid.
        /// </summary>
        private void _searchResultsView_UserTyped(object sender, KeyPressEventArgs e)
        {
            // When the timer has stopped, typing starts a new buffer; each key restarts the 200 ms
            // delay. Typing a and then b 100 ms apart moves ab into the search box 200 ms after b.
            if (!_positionDelayTimer.Enabled)
            {
                _typedIntoGrid = string.Empty;
            }

            _positionDelayTimer.Stop();
            _positionDelayTimer.Start();
            _typedIntoGrid += e.KeyChar.ToString(Formatter.CurrentCulture);
        }

        /// <summary>
        /// Handles keys from the filter view: Escape, Enter and F4 become actions, while arrow and
        /// page keys move the grid selection and focus the grid.
        /// </summary>
        private void _searchFilterView_ControlKeyDown(object sender, KeyEventArgs e)
        {
            // Shift+Tab from the search box takes the results view's action path so that the
            // active row's key is included, and it stops any further key checks.
            if (e.KeyCode == Keys.Tab && e.Shift && _searchFilterView.SearchTextBoxHasFocus)
            {
                _searchResultsView_ActionOccurred(this, new DataEventArgs<DropDownSearchFilter.Actions>(Actions.ShiftTab));
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                e.Handled = true;
                OnActionOccured(Actions.Escape, Keys.Escape);
            }
            else if (e.KeyCode == Keys.Enter)
            {
                e.Handled = true;
                // Enter reports the key of the grid's active row together with the row itself.
                var keyValue = _searchResultsView.GetRowsKeyValue(_searchResultsView.UltraGrid.ActiveRow);
                OnActionOccured(Actions.Enter, keyValue, _searchResultsView.UltraGrid.ActiveRow);
            }
            else if (e.KeyCode == Keys.F4)
            {
                F4PressedFromSearchFilterView = true;
                e.Handled = true;
                OnActionOccured(Actions.F4, Keys.F4);
            }

            else if (e.KeyCode == Keys.Down)
            {
                // Up and Down are marked handled; Page Up and Page Down below run the same kind of
                // grid action without marking the key handled.
                e.Handled = true;
                _searchResultsView.UltraGrid.PerformAction(UltraGridAction.NextRow);
                _searchResultsView.UltraGrid.Focus();
            }
            else if (e.KeyCode == Keys.Up)
            {
                e.Handled = true;
                _searchResultsView.UltraGrid.PerformAction(UltraGridAction.PrevRow);
                _searchResultsView.UltraGrid.Focus();

            }
            else if (e.KeyCode == Keys.Prior)
            {
                _searchResultsView.UltraGrid.PerformAction(UltraGridAction.PageUpRow);
                _searchResultsView.UltraGrid.Focus();

            }
            else if (e.KeyCode == Keys.Next)
            {
                _searchResultsView.UltraGrid.PerformAction(UltraGridAction.PageDownRow);
                _searchResultsView.UltraGrid.Focus();
            }
        }

        /// <summary>
        /// Subscribes to the parent's moves once, then sizes the parent to at least the filter
        /// model's width plus 4 and 200 pixels high, repositions the filter controls, and shifts
        /// the parent left or up by any overflow past the screen working area.
        /// </summary>
        private void UpdateLocationOfDropDown()
        {
            if (!(Parent == null))
            {
                if (!_subscribedToParentLocationChangedEvent)
                {
                    Parent.LocationChanged += Parent_LocationChanged;
                    _subscribedToParentLocationChangedEvent = true;
                }

                var width = _searchFilterModel.Width + 4;
                if (Parent.Width < width || Parent.Height < Interval)
                {
                    // Each dimension is raised only when it is too small; the other keeps its
                    // current value.
                    Parent.Size = new Size(Parent.Width < width ? width : Parent.Width, Parent.Height < Interval ? Interval : Parent.Height);
                }

                _searchFilterView.SearchFilterRepositionControls(170, _searchFilterModel.Width);

                var parentBounds = Parent.Bounds;
                var workingArea = Screen.GetWorkingArea(parentBounds);
                // For example, a working area whose right edge is at 1920 and a parent right edge
                // at 2000 give -80, so the parent moves 80 pixels left; a positive offset is
                // ignored through Math.Min.
                var horizontalOffset = workingArea.Right - parentBounds.Right;
                var verticalOffset = workingArea.Bottom - parentBounds.Bottom;
                if (horizontalOffset >= 0 && verticalOffset >= 0)
                {
                    return;
                }
                Parent.Location = new Point(Parent.Location.X + Math.Min(horizontalOffset, 0), Parent.Location.Y + Math.Min(verticalOffset, 0));
            }
        }

        /// <summary>
        /// A key is read only for selection-type actions that have an active row; all other actions
        /// pass a null key but still pass the active row.
        /// </summary>
        private void _searchResultsView_ActionOccurred(object sender, DataEventArgs<Actions> e)
        {
            F4PressedFromSearchFilterView = false;
            object key = null;
            if (e.Data == Actions.SelectionClick ||
                e.Data == Actions.Enter ||
                e.Data == Actions.Tab ||
                e.Data == Actions.ShiftTab)
            {
                if (_searchResultsView.UltraGrid.ActiveRow != null)
                {
                    key = _searchResultsView.GetRowsKeyValue(_searchResultsView.UltraGrid.ActiveRow);
                }
            }

            OnActionOccured(e.Data, key, _searchResultsView.UltraGrid.ActiveRow);
        }

        /// <summary>
        /// The tuple holds the key in Item1 and the row in Item2; Item2 must be an UltraGridRow, or
        /// the cast throws.
        /// </summary>
        private void _searchResultsModel_CabSelectionChanged(object sender, DataEventArgs<Tuple<object, object>> e)
        {
            OnActionOccured(Actions.SelectionChange, e.Data.Item1, (UltraGridRow)e.Data.Item2);
        }

        /// <summary>
        /// Copies the callback to a local first so that a concurrent clear cannot cause a null call
        /// between the check and the invocation.
        /// </summary>
        private void OnActionOccured(Actions action, object key, UltraGridRow row = null)
        {
            var handler = ActionOccuredHandler;
            if (handler != null) handler(action, key, row);
        }

        /// <summary>
        /// Need to change this from the shared control because we want to open and close the
        /// drop down smilarly to that of DropDownDateTime (e.g. load on a worker thread).
        /// </summary>
        private void _searchFilterModel_CabSearchFilterChanged(object sender, ApplyFilterEventArgs e)
        {
            // The sender is replaced with this control, and the original event arguments are
            // passed on unchanged.
            var handler = SearchFilterChanged;
            if (handler != null) handler(this, e);
        }

        /// <summary>
        /// The walk starts with the given control itself, so a DropDownSearchFilter passed in also
        /// returns true.
        /// </summary>
        private static bool IsPartOfDropDownSearchFilter(Control c)
        {
            while (c != null)
            {
                if (c is DropDownSearchFilter)
                {
                    return true;
                }

                c = c.Parent;
            }

            return false;
        }


        #region ITranslator Members

        /// <summary>
        /// The filter view and the limit panel are always translated; column captions only when
        /// initializer information exists and the grid has a band, and a caption is written only
        /// when it differs from the descriptor's label.
        /// </summary>
        public void PerformTranslation()
        {
            _searchFilterView.PerformTranslation();
            _searchResultsView.LimitResultPanel.PerformTranslation();

            if (_info == null || _searchResultsView.UltraGrid.DisplayLayout.Bands.Count == 0)
            {
                return;
            }
            
            var columns = _searchResultsView.UltraGrid.DisplayLayout.Bands[0].Columns;
            if (columns.Count > 0)
            {
                foreach (var columnDescriptor in _info.Columns)
                {
                    var column = columns[columnDescriptor.DataColumnDescriptor.ColumnName];
                    if (!column.Header.Caption.Equals(columnDescriptor.Label))
                    {
                        column.Header.Caption = columnDescriptor.Label;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Characters typed into the grid and collected between timer ticks.
        /// </summary>
        private string _typedIntoGrid = string.Empty;


        /// <summary>
        /// Makes PrepareToSelectNeighboringValues run once per instance.
        /// </summary>
        private bool _initializedForSelectingNeighboringValues;

        /// <summary>
        /// Makes the grid run its work immediately, runs the caller's preparation and then loads
        /// the view through the presenter, so the grid rows exist on return.
        /// ForceCodeToRunImmediately stays true until TurnOffCodeToRunImmediately is called.
        /// </summary>
        private void PrepareToSelectNeighboringValues(Action prepareForDropDownUsage)
        {
            // We have already performed the initialization for selecting neighbors...
            if (_initializedForSelectingNeighboringValues)
            {
                return;
            }
            _initializedForSelectingNeighboringValues = true;

            // We need the grid to make the call immediately because we will be calling methods on the grid
            // that require it to be populated...
            _searchResultsView.ForceCodeToRunImmediately = true;

            prepareForDropDownUsage();

            _searchResultsPresenter.ViewLoaded(this, EventArgs.Empty);
        }

        /// <summary>
        /// The current row is the active row when its key cell equals key; otherwise it is looked
        /// up through the pager index for a non-null key. With no current row, moving back picks
        /// the last row and moving forward the first. A page jump uses the grid's page action.
        /// Otherwise it moves one row, for example from 4 to 5 out of 10, and returns null at
        /// either end.
        /// </summary>
        internal UltraGridRow SelectNeighboringKeyValue(bool selectPreviousKey, bool pageJump, object key, string keyMember, Action prepareForDropDownUsage)
        {
            // Don't initialize the editor if we are currently showing it, because we want to keep the it's state
            if (Visible == false)
            {
                // Perform the initialization the first time we need to select using neighboring values (Bug #2277)
                PrepareToSelectNeighboringValues(prepareForDropDownUsage);
            }

            UltraGridRow rowToActivate = null;
            var activeRow = _searchResultsView.UltraGrid.ActiveRow;
            // An active row holding a different key is not treated as the current position.
            if (activeRow != null && !Equals(activeRow.Cells[keyMember].Value, key))
            {
                activeRow = null;
            }
            if (activeRow == null && key != null && key != DBNull.Value)
            {
                var index = _searchResultsModel.DataPager.GetRowIndex(key);
                if (index >= 0 && index < _searchResultsView.UltraGrid.Rows.Count)
                {
                    activeRow = _searchResultsView.UltraGrid.Rows[index];
                }
            }

            if (activeRow == null)
            {
                if (selectPreviousKey)
                {
                    if (_searchResultsView.UltraGrid.Rows.Count > 0)
                    {
                        rowToActivate = _searchResultsView.UltraGrid.Rows[_searchResultsView.UltraGrid.Rows.Count - 1];
                    }
                }
                else
                {
                    if (_searchResultsView.UltraGrid.Rows.Count > 0)
                    {
                        rowToActivate = _searchResultsView.UltraGrid.Rows[0];
                    }
                }
            }
            else if (pageJump)
            {
                if (selectPreviousKey)
                {
                    _searchResultsView.UltraGrid.PerformAction(UltraGridAction.PageUpRow);
                }
                else
                {
                    _searchResultsView.UltraGrid.PerformAction(UltraGridAction.PageDownRow);
                }
                rowToActivate = _searchResultsView.UltraGrid.ActiveRow;
            }
            else if (selectPreviousKey)
            {
                if (activeRow.ListIndex > 0)
                {
                    rowToActivate = _searchResultsView.UltraGrid.Rows[activeRow.ListIndex - 1];
                }
            }
            else if (activeRow.ListIndex + 1 < _searchResultsView.UltraGrid.Rows.Count)
            {
                rowToActivate = _searchResultsView.UltraGrid.Rows[activeRow.ListIndex + 1];
            }

            if (rowToActivate != null)
            {
                // Rows are activated by ListIndex, which is also used above as the index into
                // Rows.
                _searchResultsView.ActivateRecord(rowToActivate.ListIndex);
            }

            return rowToActivate;
        }

        /// <summary>
        /// Uses the same one-time preparation as neighbour selection while the list is hidden, then
        /// returns the first grid row, or null when there are none.
        /// </summary>
        internal UltraGridRow GetFirstRow(Action prepareForDropDownUsage)
        {
            // Don't initialize the editor if we are currently showing it, because we want to keep the it's state
            if (Visible == false)
            {
                // Perform the initialization the first time we need to select using neighboring values (Bug #2277)
                PrepareToSelectNeighboringValues(prepareForDropDownUsage);
            }

            if (_searchResultsView.UltraGrid.Rows.Count > 0)
            {
                return _searchResultsView.UltraGrid.Rows[0];
            }
            return null;
        }

        /// <summary>
        /// Lets the editor's own mouse wheel scroll the grid in the same way as the search box
        /// does.
        /// </summary>
        internal void HandleParentMouseWheel(MouseEventArgs mouseEventArgs)
        {
            _searchFilterView_SearchTextBoxMouseWheel(this, mouseEventArgs);
        }

        /// <summary>
        /// Turns off the immediate mode switched on by PrepareToSelectNeighboringValues.
        /// </summary>
        internal void TurnOffCodeToRunImmediately()
        {
            _searchResultsView.ForceCodeToRunImmediately = false;
        }
        
        internal UltraGrid UltraGrid
        {
            get { return _searchResultsView.UltraGrid; }
        }

        public MultipleSelectionTypes.LoadData FilterMultipleSelection
        {
            set { _searchFilterView.FilterMultipleSelection = value; }
        }

        /// <summary>
        /// Signature of the callback stored by PrepareDropDownForThisEditor; key and row may be
        /// null depending on the action.
        /// </summary>
        public delegate void ActionOccuredDelegate(DropDownSearchFilter.Actions action, object key, UltraGridRow row);

        /// <summary>
        /// This class itself raises ShiftTab, Escape, Enter, F4, SelectionChange and
        /// FilterManagement; any other value reaches the callback only from the results view's
        /// ActionOccurred event.
        /// </summary>
        public enum Actions
        {
            None,
            F4,
            Tab,
            ShiftTab,
            Enter,
            Escape,
            Delete,
            SelectionChange,
            SelectionClick,
            FilterManagement
        }
    }
}
