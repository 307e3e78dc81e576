/*
 * Presents query results as a read-only virtual grid whose rows are never loaded in bulk. An
 * UltraDataSource holds only a row count taken from the data pager, and OnCellDataRequested
 * fetches each record from the pager by its 1-based position when the grid asks for a cell. Header
 * sorting reaches the pager through Grid_AfterSortChange and UpdateSortOrder. The pager's
 * IndexBuilt then resets the row count and raises the data-loaded events. Row activation passes
 * through the nested grid's OnActiveRowChange, where CanSelectionChange subscribers may veto, and
 * then through DealWithRowActivation, which raises SelectionChanged, deferred by a timer while
 * navigation keys repeat quickly. Most members dereference _dataPager, _ultraDataSource or
 * ColumnDescriptors, which are assigned only through Initialize.
 */
using ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle;
using System.ComponentModel;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.Controls.SmartControls.UserControl;
using TelveTro.Common.DataService;
using TelveTro.Common.DataService.DataPaging;
using TelveTro.Common.Model.SetupView.AddEditDeleteControl;
using TelveTro.Common.Model;
using TelveTro.Common.Models;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.SetupView;
using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule;
using Infragistics.Win.UltraWinSchedule.CalendarCombo;
using System.ComponentModel.Design;
using Actions = TelveTro.Common.Controls.Grid.DropDownSearchFilter.Actions;

namespace TelveTro.Common.Controls.SetupView.SearchResultsControl
{
    [SmartPart]
    public partial class SearchResultsView : SmartUserControl, ISearchResultsView
    {
        #region Private Fields

        /// <summary>
        /// Lets DataPager_PageRetrievedEvent queue PageRetrieved onto the control's thread through
        /// BeginInvoke with the page's rows as the only argument.
        /// </summary>
        private delegate void PageRetrievedDelegate(DataRow[] rows);

        /// <summary>
        /// Quiet period, in milliseconds, after the last character typed into the grid before
        /// _keyPressDelayTimer_Tick pushes the accumulated text to the search textbox.
        /// </summary>
        private const int Interval = 200;
        /// <summary>
        /// Cleared by OnSearchFilterUpDownKeyPressed before it moves the row and set by OnSavedItem
        /// if a save happens during that move, so the method can tell whether to enter edit mode at
        /// once.
        /// </summary>
        private bool _savedItem;
        /// <summary>
        /// Focused control remembered when an up/down request comes from the detail view. Non-null
        /// means HandlingPageUpDownFeature is true, and TryToSetFocus returns focus here later.
        /// </summary>
        private Control _pageUpDownControl;
        /// <summary>
        /// Active row index of the grid that owned _pageUpDownControl, used by TryToSetFocus to
        /// re-pick the same row position.
        /// </summary>
        private int _currentRowIndex;
        private UltraGridColumn _pageUpDownColumn;
        /// <summary>
        /// Characters typed into the grid since the key-press timer last stopped. The first key
        /// after a pause empties it before appending.
        /// </summary>
        private string _typedIntoGrid = string.Empty;
        /// <summary>
        /// Restarted on every key press. It ticks only after Interval ms without typing.
        /// </summary>
        private readonly Timer _keyPressDelayTimer = new Timer();
        /// <summary>
        /// Runs while navigation keys are repeating quickly. While it is enabled,
        /// DealWithRowActivation raises no SelectionChanged; its tick raises the event once for the
        /// row active at that moment.
        /// </summary>
        private readonly Timer _rowActivationDelayTimer = new Timer();
        /// <summary>
        /// Key handed to ExitAddMode. EnterAddMode falls back to it as the key to restore when no
        /// row is active.
        /// </summary>
        private object _lastSavedKeyValue;
        /// <summary>
        /// While true, the nested grid skips the view's OnActiveRowChange, so CanSelectionChange is
        /// not raised during model population.
        /// </summary>
        private bool _populatingModel;
        /// <summary>
        /// Column used for the default sort. It is the caller's default or, failing that, the
        /// descriptors' id column.
        /// </summary>
        private string _idColumnToSortOn;
        private Throbber _throbber;
        /// <summary>
        /// Set at the end of a completed Dispose so repeated calls return immediately.
        /// </summary>
        private bool _disposed;
        private string _gridSettingName;
        /// <summary>
        /// Time of the last navigation key event, compared in _grid_KeyDown against the 333 ms
        /// repeat threshold.
        /// </summary>
        private DateTime _lastKeyUpDownTime = DateTime.Now;
        /// <summary>
        /// False between a navigation KeyDown and its KeyUp. A KeyDown that arrives while this is
        /// false is treated as a held, auto-repeating key.
        /// </summary>
        private bool _haveSeenNavigationKeyUp = true;

        /// <summary>
        /// While bound to true, ForceGridToRefreshCachedData does not raise GridDataLoaded or
        /// PostGridDataLoaded.
        /// </summary>
        private readonly DynamicallyBindable<bool> _ignoreGridDataRefreshed = new DynamicallyBindable<bool>(false);

        /// <summary>
        /// Key of the row about to become active, recorded in OnActiveRowChange. It is passed to
        /// the data-loaded events and then cleared. UndoAddMode restores the prior selection only
        /// while it is null.
        /// </summary>
        private object _keyRelatedToRowClick;
        private bool _areResultsLimited;
        /// <summary>
        /// Starts as FireCabEvents. SelectItem swaps it for the duration of one selection, and
        /// DealWithRowActivation and OnActiveRowChange read it to decide whether to raise events.
        /// </summary>
        private ItemSelectionActivationOptions _itemSelectionActivationOptions = ItemSelectionActivationOptions.FireCabEvents;

        /// <summary>
        /// Reentrancy guard for PageRetrieved. A page arriving while handlers for the previous one
        /// still run is dropped.
        /// </summary>
        private readonly DynamicallyBindable<bool> _inPagedRetrievedEvent = new DynamicallyBindable<bool>(false);

        /// <summary>
        /// Key of the row that was active when EnterAddMode ran, reselected by UndoAddMode.
        /// </summary>
        private object _lastKey;
        private IDataPager _dataPager;
        private UltraDataSource _ultraDataSource;
        private string _userDefinedTopBandName = string.Empty;
        /// <summary>
        /// Custom cell value functions keyed by column, built in InitializeDataPagerStuff and
        /// consulted first in OnCellDataRequested.
        /// </summary>
        private Dictionary<string, GridColumnDescriptor.CustomCellDataFunc> _mapOfCustomCellDataFuncs;

        private string _defaultColumnToSortOn;
        private bool _defaultColumnSortDescending;

        /// <summary>
        /// Bound to true during OnIndexBuilt so the row-count reset raises no CanSelectionChange.
        /// </summary>
        private readonly DynamicallyBindable<bool> _inIndexBuilt = new DynamicallyBindable<bool>();
        private bool _includeAddRow;
        /// <summary>
        /// Row index last passed to ConfigureGridRow. It starts at -1 so the first requested row is
        /// configured, and it is reset to -1 on every IndexBuilt.
        /// </summary>
        private int _lastConfiguredRow = -1;
        /// <summary>
        /// Effective sort sent to the pager, rebuilt by UpdateSortOrder(band) and read by
        /// OrderByColumnNames.
        /// </summary>
        private readonly List<KeyValuePair<string, SortedColumnDescription>> _sortedColumns = new List<KeyValuePair<string, SortedColumnDescription>>();

        #endregion

        #region Constructor Support

        /// <summary>
        /// Wires the designer controls, the timers and the grid events. Data binding itself waits
        /// for Initialize.
        /// </summary>
        public SearchResultsView()
        {
            InitializeComponent();

            smartPanelControl.HandleGlossaryChanges = false;

            // The result-limit panel stays hidden until SetResultsLimited or a scroll to the end
            // decides to show it.
            _resultLimitPanel.Visible = false;
            _resultLimitPanel.ResultLimitIncreased += _buttonGetMoreItems_Click;

            _keyPressDelayTimer.Interval = Interval;
            _keyPressDelayTimer.Tick += _keyPressDelayTimer_Tick;

            // The 333 ms period matches the repeat threshold in _grid_KeyDown, so a pause of that
            // length ends the deferred activation.
            _rowActivationDelayTimer.Interval = 333;
            _rowActivationDelayTimer.Tick += _rowActivationDelayTimer_Tick;

            _grid.UseNaturalOrderSort = false;
            _grid.SearchResultsView = this;
            // LoadOnDemand lets the grid create row objects only as they scroll into view, so
            // cells are requested from the pager lazily.
            _grid.DisplayLayout.LoadStyle = LoadStyle.LoadOnDemand;
            // Two different scroll handlers are attached. This one keeps the limit panel in step
            // with the last row; Grid_AfterRowRegionScroll below resets edge rows' cached values.
            _grid.AfterRowRegionScroll += _grid_AfterRowRegionScroll;

            _grid.BeforeSortChange += Grid_BeforeSortChange;
            _grid.AfterSortChange += Grid_AfterSortChange;
            _grid.AfterRowRegionScroll += Grid_AfterRowRegionScroll;
            _grid.Disposed += Grid_Disposed;

            _grid.GridSettingsRestoring += CommonGrid_GridSettingsRestoring;
            _grid.GridSettingsRestored += CommonGrid_GridSettingsRestored;
        }

        /// <summary>
        /// When true, DealWithRowActivation raises SelectionChanged even while the pager is
        /// building its index.
        /// </summary>
        [DefaultValue(false)]
        public bool AlwaysFireSelectionChange { get; set; }

        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        [State("topic://SetupViews/primaryEntityInstance")]
        [DefaultValue(null)]
        [Browsable(false)]
        public CommonEntityBase PrimaryEntityInstance { get; set; }
        #endregion

        #region Event publications

        /// <summary>
        /// Raised by _keyPressDelayTimer_Tick with the text typed into the grid.
        /// </summary>
        [EventPublication("Search filter set search textbox", PublicationScope.WorkItem)]
        public event EventHandler<SetSearchTextboxEventArgs> CabSearchFilterSetSearchTextbox;

        /// <summary>
        /// Raised right after GridDataLoaded, with the same key.
        /// </summary>
        [EventPublication("Post search results data loaded", PublicationScope.WorkItem)]
        public event EventHandler<DataEventNullableArgs<object>> PostGridDataLoaded;

        /// <summary>
        /// Raised when selecting the add row is requested but IncludeAddRow is false.
        /// </summary>
        [EventPublication("Force into Add mode", PublicationScope.WorkItem)]
        public event EventHandler CabForceIntoAddMode;

        #region Subscriptions
        [EventSubscription("Search filter changed")]
        public void OnSearchFilterChanged(object sender, ApplyFilterEventArgs e)
        {
            // Drops the add row whenever the filter changes, with data-loaded events suppressed
            // for the duration of the change.
            using (_ignoreGridDataRefreshed.BoundTo(true))
                IncludeAddRow = false;
        }

        /// <summary>
        /// Method dealing with event subscription
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [EventSubscription("Search text box has been cleared")]
        public void OnSearchTextBoxCleared(object sender, EventArgs e)
        {
            _grid.Focus();
        }

        [EventSubscription("Search filter base combo has been cleared")]
        public void OnSearchFilterBaseComboCleared(object sender, EventArgs e)
        {
            _grid.Focus();
        }

        /// <summary>
        /// Method dealing with event subscription
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [EventSubscription("Undoing item changes")]
        public void OnUndoingItemChanges(object sender, CancelEventArgs e)
        {
            // Clears the remembered up/down target so HandlingPageUpDownFeature becomes false and
            // TryToSetFocus is no longer attempted.
            _pageUpDownControl = null;
            _currentRowIndex = 0;
            _pageUpDownColumn = null;
        }

        /// <summary>
        /// Returns true when the control is a dropped-down search editor or calendar combo, either
        /// directly or as the editor embedded in a grid cell. In those cases the page keys belong
        /// to the open dropdown rather than to row navigation.
        /// </summary>
        public static bool ControlHandlesPageUpDown(Control control)
        {
            if (control is SearchUltraTextEditor && ((SearchUltraTextEditor)control).IsDropped)
            {
                return true;
            }

            if (control is UltraCalendarCombo && ((UltraCalendarCombo)control).DroppedDown)
            {
                return true;
            }

            // Controls embedded in a grid cell are reached through their owning UI element's
            // editor rather than by their own type.
            var embeddedControl = control as IEmbeddedControl;
            if (embeddedControl != null)
            {
                var editorWithUIElement = embeddedControl.OwningElement as EditorWithTextUIElement;
                if (editorWithUIElement != null)
                {
                    var editorWithText = editorWithUIElement.Editor as SearchEditorWithText;
                    if (editorWithText != null &&
                        editorWithText.SearchTextParent.SearchUltraTextEditor.IsDropped)
                    {
                        return true;
                    }

                    var calendarEditor = editorWithUIElement.Editor as CalendarComboEditor;
                    if (calendarEditor != null &&
                        calendarEditor.IsDroppedDown)
                    {
                        return true;
                    }
                }

                var calendarComboEditor = embeddedControl.OwningElement as CalendarComboEditorUIElement;
                if (calendarComboEditor != null)
                {
                    var calendarEditor = calendarComboEditor.Editor as CalendarComboEditor;
                    if (calendarEditor != null &&
                        calendarEditor.IsDroppedDown)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Method dealing with event subscription
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [EventSubscription("Should we handle this page up/down request")]
        public void OnShouldHandlePageUpDown(object sender, DataRequestEventArgs<bool> e)
        {
            // When a dropdown owns the keys, e.Data is left as the requester set it. Otherwise the
            // answer is whether focus lies inside the registered item-detail smart part or, when
            // none is registered, whether focus is anywhere but the grid.
            var control = Tools.FindFocus();
            if (ControlHandlesPageUpDown(control))
            {
                return;
            }

            var viewDetailsControl = WorkItem.SmartParts["topic://SearchResultsControl/itemdetailview"] as ContainerControl;
            e.Data = viewDetailsControl != null ? viewDetailsControl.Contains(control) : control != _grid;
        }

        /// <summary>
        /// Method dealing with event subscription
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [EventSubscription("Search results up or down key pressed")]
        public void OnSearchFilterUpDownKeyPressed(object sender, DataEventArgs<bool> e)
        {
            // e.Data true means Up and false means Down. When the focused control sits inside an
            // UltraGrid, its active row index and column are kept so TryToSetFocus can put the
            // caret back in the same cell after the row moves.
            _pageUpDownControl = Tools.FindFocus();
            _pageUpDownColumn = null;
            if (_pageUpDownControl != null)
            {
                var grid = _pageUpDownControl.Parent as UltraGrid;
                if (grid != null)
                {
                    _currentRowIndex = grid.ActiveRow.Index;
                    var cell = grid.ActiveCell;
                    if (cell != null)
                    {
                        _pageUpDownColumn = cell.Column;
                    }
                }
            }

            // OnSavedItem can run during the row move. If no save happened, edit mode is entered
            // immediately. If a save happened, the remembered target stays set and
            // FireGridDataLoadedEvent finishes the step after the reload.
            _savedItem = false;
            var args = new KeyEventArgs(e.Data ? Keys.Up : Keys.Down);
            OnCabSearchFilterKeyDown(sender, args);
            if (!_savedItem)
            {
                FinishPageUpDownByGoingIntoEditMode();
            }
        }

        /// <summary>
        /// Puts the add/edit/delete model in the work item state into edit mode. The remembered
        /// up/down target is cleared only when that model exists.
        /// </summary>
        private void FinishPageUpDownByGoingIntoEditMode()
        {
            var model = WorkItem.State["topic://SearchResultsControl/AddEditDeletemodel"] as IAddEditDeleteModel;
            if (model != null)
            {
                model.EditItem();
                _pageUpDownControl = null;
                _currentRowIndex = 0;
                _pageUpDownColumn = null;
            }
        }

        /// <summary>
        /// Method dealing with event subscription
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [EventSubscription("Saved item")]
        public void OnSavedItem(object sender, SavedEventArgs e)
        {
            _savedItem = true;
        }

        /// <summary>
        /// Method dealing with event subscription
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        [EventSubscription("Handling page up/down feature")]
        public void OnHandlingPageUpDownFeature(object sender, DataRequestEventArgs<bool> args)
        {
            args.Data = HandlingPageUpDownFeature;
        }

        /// <summary>
        /// True from an up/down request until the target is consumed by entering edit mode, undone,
        /// or cleared by a vetoed row change.
        /// </summary>
        public bool HandlingPageUpDownFeature
        {
            get
            {
                return _pageUpDownControl != null;
            }
        }

        /// <summary>
        /// Returns focus to a remembered control and returns false only when the control, its
        /// parent, or the parent's visibility is missing. For a grid editor it leaves edit mode,
        /// picks a row, activates the remembered column's cell or else the first visible one, and
        /// re-enters edit mode with the text selected. For a plain text editor or TextBox it
        /// focuses the control and selects all text.
        /// </summary>
        public static bool TryToSetFocus(Control pageUpDownControl, UltraGridColumn pageUpDownColumn, int currentRowIndex = 0)
        {
            if (pageUpDownControl != null && pageUpDownControl.Parent != null && pageUpDownControl.Parent.Visible)
            {
                var grid = pageUpDownControl.Parent as UltraGrid;
                if (grid != null)
                {
                    grid.Focus();
                    grid.PerformAction(UltraGridAction.ExitEditMode);
                    UltraGridRow ultraGridRow = grid.ActiveRow;
                    UltraGridCell ultraGridCell = null;

                    if (pageUpDownColumn != null && grid.DisplayLayout.Bands.Exists(pageUpDownColumn.Band.Key))
                    {
                        UltraGridBand ultraGridBand = grid.DisplayLayout.Bands[pageUpDownColumn.Band.Key];
                        if (ultraGridBand != null)
                        {
                            // The row is re-picked by position among the band's data rows. For
                            // example, index 3 with only 2 data rows leaves the current active row
                            // in place.
                            UltraGridRow[] rows = ultraGridBand.GetRowEnumerator(GridRowType.DataRow).Cast<UltraGridRow>().ToArray();
                            if (currentRowIndex < rows.Length)
                            {
                                ultraGridRow = rows[currentRowIndex];
                            }
                        }
                    }

                    // With no active row and no positional match, the first row is used, or the
                    // template add row when the grid is empty but allows adding.
                    if (ultraGridRow == null)
                    {
                        if (grid.Rows.Count > 0)
                        {
                            ultraGridRow = grid.Rows[0];
                        }
                        else if (grid.DisplayLayout.Bands[0].Override.AllowAddNew != AllowAddNew.No)
                        {
                            ultraGridRow = grid.Rows.TemplateAddRow;
                        }
                    }

                    if (ultraGridRow != null)
                    {
                        ActivateRow(ultraGridRow);
                        // When no row could be chosen, ultraGridCell stays null, so edit mode is
                        // still attempted but no text is selected.
                        ultraGridCell = ultraGridRow.Cells[pageUpDownColumn ?? ultraGridRow.Band.GetFirstVisibleCol(grid.ActiveColScrollRegion, false)];
                        ultraGridCell.Activate();
                    }

                    if (grid.PerformAction(UltraGridAction.EnterEditMode) && ultraGridCell != null)
                    {
                        ultraGridCell.SelectAll();
                    }
                }
                else
                {
                    pageUpDownControl.Focus();
                    var textBox = pageUpDownControl as UltraTextEditor;
                    if (textBox != null)
                    {
                        textBox.SelectAll();
                    }

                    var textBox2 = pageUpDownControl as TextBox;
                    if (textBox2 != null)
                    {
                        textBox2.SelectAll();
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Method dealing with event subscription
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        [EventSubscription("Item detail set default focus")]
        public void OnItemDetailSetDefaultFocus(object sender, HandledEventArgs args)
        {
            if (_pageUpDownControl != null)
            {
                // Marks the default-focus request handled only when focus really went back to the
                // remembered control.
                args.Handled = TryToSetFocus(_pageUpDownControl, _pageUpDownColumn, _currentRowIndex);
            }
        }

        /// <summary>
        /// Method dealing with event subscription
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [EventSubscription("Search filter keydown")]
        public void OnCabSearchFilterKeyDown(object sender, KeyEventArgs e)
        {
            // Translates search-filter keys into grid navigation. Only Up and Down are marked
            // handled; PageUp and PageDown move the grid but leave e.Handled unchanged for the
            // sender.
            UltraGridAction? action = null;
            if (e.KeyCode == Keys.Down)
            {
                e.Handled = true;
                action = UltraGridAction.NextRowByItem;
            }
            else if (e.KeyCode == Keys.Up)
            {
                e.Handled = true;
                action = UltraGridAction.PrevRowByItem;
            }
            else if (e.KeyCode == Keys.PageUp)
            {
                action = UltraGridAction.PageUpCell;
            }
            else if (e.KeyCode == Keys.PageDown)
            {
                action = UltraGridAction.PageDownCell;
            }

            if (action.HasValue)
            {
                var currentActiveRow = _grid.ActiveRow;
                // When the action fails and leaves no active row, for example Down past the last
                // row, the previous row is reactivated with row-change events suppressed, so no
                // selection change is announced for returning to it.
                if (!_grid.PerformAction(action.Value) && _grid.ActiveRow == null && currentActiveRow != null)
                {
                    using (_grid.BindSittingOutActiveRowChange(true))
                        ActivateRow(currentActiveRow);
                }
            }
        }

        /// <summary>
        /// Method dealing with event subscription
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        [EventSubscription("Get Item Identifier")]
        public void CabAddEditDeleteGetItemIdentifier(object sender, DataRequestEventArgs<string> e)
        {
            // Answers with the string value of the first column whose name ends in "_id", ignoring
            // case. Until such a column is met, each visible column (Width > 0) is tried while the
            // answer is still empty. For example, with Name (width 100) then Code_Id, Name's text
            // is set first and then replaced by Code_Id's. Values that are not strings give null
            // and let a later column be tried.
            if (_grid == null || _grid.ActiveRow == null)
            {
                return;
            }

            // This is a best guess at what kind of table this is based on the description <column[.]name>_Id.
            foreach (var columnDescriptor in ColumnDescriptors)
            {
                if (columnDescriptor.DataColumnDescriptor.ColumnName.EndsWith("_id", StringComparison.OrdinalIgnoreCase))
                {
                    e.Data = _grid.ActiveRow.Cells[columnDescriptor.DataColumnDescriptor.ColumnName].Value as string;
                    return;
                }

                if (String.IsNullOrEmpty(e.Data) && columnDescriptor.Width > 0)
                {
                    e.Data = _grid.ActiveRow.Cells[columnDescriptor.DataColumnDescriptor.ColumnName].Value as string;
                }
            }
        }

        #endregion       
        #endregion

        #region Event declarations

        /// <summary>
        /// Raised from the control's Load event.
        /// </summary>
        public event EventHandler ViewLoad;

        /// <summary>
        /// Subscribers can set Cancel to keep the current row. OnActiveRowChange then rejects the
        /// change.
        /// </summary>
        public event EventHandler<DataCancelEventArgs<object>> CanSelectionChange;

        // event to be raised to let view know active row has changed
        public event EventHandler<DataEventArgs<Tuple<object, UltraGridRow>>> SelectionChanged;

        /// <summary>
        /// Raised when a row is double-clicked.
        /// </summary>
        public event EventHandler DoubleClicked;

        /// <summary>
        /// Raised after a row-count reset from IndexBuilt, with the key of any row being activated
        /// at the time.
        /// </summary>
        public event EventHandler<DataEventNullableArgs<object>> GridDataLoaded;

        /// <summary>
        /// Forwards InitializeLayout call to the grid's InitializeLayout
        /// </summary>
        public event InitializeLayoutEventHandler InitializeLayout
        {
            // Subscriptions go straight to the inner grid, so handlers run during the grid's own
            // layout initialization.
            add
            {
                _grid.InitializeLayout += value;
            }
            remove
            {
                _grid.InitializeLayout -= value;
            }
        }

        /// <summary>
        /// Event that is fired after InitializeLayout has executed.
        /// </summary>
        public event InitializeLayoutEventHandler InitializeLayoutFinished;

        /// <summary>
        /// Raised for every character typed into the grid, after it is added to the typed text.
        /// </summary>
        public event EventHandler<KeyPressEventArgs> UserTyped;

        /// <summary>
        /// The pager's PageRetrievedEvent is subscribed only while this backing event has handlers,
        /// and adding or removing a handler resynchronises that subscription.
        /// </summary>
        private event InitializeRowPagedEventHandler _internalInitializeRowPaged;
        public event InitializeRowPagedEventHandler InitializeRowPaged
        {
            add
            {
                _internalInitializeRowPaged += value;
                UpdatePageRetrievedEvent();
            }
            remove
            {
                _internalInitializeRowPaged -= value;
                UpdatePageRetrievedEvent();
            }
        }

        /// <summary>
        /// Whether the item was selected using the API or not
        /// </summary>
        [DefaultValue(false)]
        public bool HaveSelectedItem { get; set; }

        /// <summary>
        /// Selects item
        /// </summary>
        /// <param name="key"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool SelectItem(object key, int? index, ItemSelectionOptions itemSelectionOptions, ItemSelectionActivationOptions itemSelectionActivationOptions)
        {
            // Raises no CAB events when called with DoNotFireCabEvents. Afterwards the option is
            // set back to FireCabEvents rather than to whatever value it had before the call.
            HaveSelectedItem = true;
            ItemSelectionActivationOptions = itemSelectionActivationOptions;
            var result = DoWorkOfSelectingItem(key, index, itemSelectionOptions);
            ItemSelectionActivationOptions = ItemSelectionActivationOptions.FireCabEvents;
            return result;
        }

        /// <summary>
        /// Gets next item info
        /// </summary>
        /// <param name="key"></param>
        /// <param name="index"></param>
        public void GetNextItemInfo(out object key, out int index)
        {
            // Both outputs default to null and 0 when no row is active. Otherwise index is the
            // active row's list index and key is the key of the row after it, which is null past
            // the last row. In a detail work item key stays null.
            key = null;
            index = 0;
            if (_grid.ActiveRow == null)
            {
                return;
            }

            index = _grid.ActiveRow.ListIndex;
            // ReSharper disable once PossibleNullReferenceException
            var setupViewWorkItemBase = WorkItem as SetupViewWorkItemBase;
            if (setupViewWorkItemBase == null || !setupViewWorkItemBase.IsDetailWorkItem)
            {
                key = GetRowsKeyValue(_grid.Rows.GetRowWithListIndex(index + 1));
            }
        }
        #endregion

        #region API

       /// <summary>
        /// Initializes the view when going into LOV mode
        /// </summary>
        /// <param name="dataPager"> Data pager we should use to pull information from the database </param>
        /// <param name="tableName">name of the top band</param>
        /// <param name="gridSettingName">grid setting name</param>
        /// <param name="commonVirtualGridColumnDescriptors">common columns descriptors</param>
        /// <param name="descriptionColumnCaption">description column caption</param>
        public void Initialize(IDataPager dataPager, string tableName, string gridSettingName, GridColumnDescriptor[] commonVirtualGridColumnDescriptors, string descriptionColumnCaption, string defaultColumnToSortOn, bool defaultColumnSortDescending)
        {
            // The steps run in a fixed order. PrimaryKeyName depends on the descriptors. The
            // FinishedInitializeLayout hook goes in before the data source is bound. The default
            // sort fields are assigned before InitializeDataPagerStuff, because binding can run
            // the layout and sort handlers that read them.
            ColumnDescriptors = commonVirtualGridColumnDescriptors;
            PrimaryKeyName = DropDownSearchFilterIntializer.GetPrimaryKeyColumnName(ColumnDescriptors);
            _idColumnToSortOn = defaultColumnToSortOn ?? DropDownSearchFilterIntializer.GetIdColumnName(ColumnDescriptors);
            _gridSettingName = gridSettingName;

            ConfigureGridAsSelectionList();

            // The pager is passed explicitly because _dataPager is not assigned until
            // InitializeDataPagerStuff.
            UpdatePageRetrievedEvent(dataPager);

            var dataPagerToHook = dataPager as DataPager;
            // Only the concrete DataPager exposes refresh start and finish. Other pagers run
            // without the throbber.
            if (dataPagerToHook != null)
            {
                dataPagerToHook.RefreshRequested += DataPagerRefreshRequested;
                dataPagerToHook.RefreshFinished += DataPagerRefreshFinished;
            }

            _defaultColumnToSortOn = defaultColumnToSortOn;
            _defaultColumnSortDescending = defaultColumnSortDescending;

            InitializeDataPagerStuff(dataPager, tableName);
        }

        public bool IsGetMoreItemsButtonFocused()
        {
            return  _resultLimitPanel.IsGetMoreItemsButtonFocused();
        }

        public void RefreshGroupBySort()
        {
            // Re-sorts in place only when the primary sort column is a group-by column, so the
            // group rows are rebuilt.
            if (_grid.DisplayLayout.Bands[0].SortedColumns.Count > 0 && _grid.DisplayLayout.Bands[0].SortedColumns[0].IsGroupByColumn)
                _grid.DisplayLayout.Bands[0].SortedColumns.RefreshSort(true);
        }

        public virtual void ExitAddMode(ExitAddModeOptions priorSelectionAction, object savedKeyValue)
        {
            // The key is stored even when add mode is not active, so a later EnterAddMode with no
            // active row can return to it.
            _lastSavedKeyValue = savedKeyValue;
            if (IncludeAddRow)
            {
                UndoAddMode(priorSelectionAction == ExitAddModeOptions.RestorePreviousSelectionOnUndo);
            }
        }


        public void FinishedPopulatingModel()
        {
            _populatingModel = false;
        }

        public void PopulatingModelNow()
        {
            _populatingModel = true;
        }

        /// <summary>
        /// Hides a row in a grid and unhides the last row that was hidden
        /// </summary>
        /// <param name="columnValue">value of the column corresponding to the row that we want to hide</param>
        public void HideRow(object columnValue)
        {
            UndoLastHideRow();
            int index = GetRowIndex(columnValue);
            if (index >= 0)
            {
                _grid.Rows.GetRowWithListIndex(index).Hidden = true;
            }
        }

        /// <summary>
        /// Unhides the last row hidden.
        /// </summary>
        public void UndoLastHideRow()
        {
            // Unhides every hidden non-group-by row, not just the one HideRow hid.
            foreach (UltraGridRow row in _grid.Rows.GetAllNonGroupByRows())
            {
                if (row.Hidden)
                {
                    row.Hidden = false;
                }
            }
        }

        /// <summary>
        /// Pushes the current sort to the pager and then turns the flag off, so later sort changes
        /// take the normal path through UpdateSortOrder(band).
        /// </summary>
        internal void DisableForceCodeToRunAndUpdateSortOrder()
        {
            UpdateSortOrder();
            ForceCodeToRunImmediately = false;
        }

        /// <summary>
        /// Returns null for a null or group-by row. Otherwise it returns the primary-key cell's
        /// value, which may be DBNull.
        /// </summary>
        internal object GetRowsKeyValue(UltraGridRow row)
        {
            if (row == null || row.IsGroupByRow)
            {
                return null;
            }

            return row.Cells[PrimaryKeyName].Value;
        }

        /// <summary>
        /// Returns true only if the row at the given list index ends up active, since
        /// CanSelectionChange can veto. The active row is cleared first unless the target is the
        /// add row, meaning the last row while IncludeAddRow is true. On failure the previously
        /// active row is reactivated and selected.
        /// </summary>
        internal bool ActivateRecord(int index)
        {
            UltraGridRow currentRow = _grid.ActiveRow;
            if (!IncludeAddRow || _grid.Rows.Count <= 0 || GetLastRow(_grid.Rows).ListIndex != index)
            {
                _grid.ActiveRow = null;
            }

            var rowToActivate = _grid.Rows.GetRowWithListIndex(index);
            if (rowToActivate != null)
            {
                ActivateRow(rowToActivate);
                if (rowToActivate.IsActiveRow)
                {
                    SelectRow(rowToActivate);
                    return true;
                }
            }

            if (currentRow != null)
            {
                ActivateRow(currentRow);
                SelectRow(currentRow);
            }

            return false;
        }
        #endregion

        #region Business

        /// <summary>
        /// Zeroing the row count drops every cached row before the pager reorders. The count is set
        /// again from TotalRecords when the pager raises IndexBuilt.
        /// </summary>
        private void UpdateSortOrder()
        {
            _ultraDataSource.Rows.SetCount(0);
            _dataPager.SetOrderByColumns(OrderByColumnNames);
        }

        /// <summary>
        /// Overrides the designer's AllowAddNew.No with Yes. ExternalSortSingle makes header clicks
        /// change only the sort indicators, so the rows themselves are reordered by the pager
        /// through the sort events.
        /// </summary>
        private void ConfigureGridAsSelectionList()
        {
            _grid.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            _grid.DisplayLayout.CaptionVisible = DefaultableBoolean.False;
            _grid.DisplayLayout.MaxColScrollRegions = 1;
            _grid.DisplayLayout.MaxRowScrollRegions = 1;
            _grid.DisplayLayout.Override.AllowAddNew = AllowAddNew.Yes;
            _grid.DisplayLayout.Override.AllowColSizing = AllowColSizing.Synchronized;
            _grid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            _grid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            _grid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            _grid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.ExternalSortSingle;
            _grid.DisplayLayout.Override.NullText = "";
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            appearance1.BackColor = SystemColors.Control;
            _grid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            appearance2.BackColor = SystemColors.Window;
            appearance2.BorderColor = SystemColors.ControlDark;
            _grid.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            _grid.DisplayLayout.Override.RowAppearance = appearance2;
            _grid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            _grid.DisplayLayout.Override.RowSizing = RowSizing.Fixed;
            _grid.DisplayLayout.Override.RowSizingArea = RowSizingArea.RowSelectorsOnly;
            _grid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            _grid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            _grid.DisplayLayout.Override.SelectTypeGroupByRow = SelectType.None;
            _grid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
            _grid.DisplayLayout.TabNavigation = TabNavigation.NextControl;
            _grid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
            _grid.FinishedInitializeLayout += FinishedInitializeLayout;
        }

        /// <summary>
        /// Grid used by the view. It routes active-row changes to the view for veto and offers a
        /// scoped flag that suppresses those calls.
        /// </summary>
        private class SearchResultsGrid : NaturalOrderGrid
        {
            private readonly DynamicallyBindable<bool> _inActiveRowChanging = new DynamicallyBindable<bool>();
            private readonly DynamicallyBindable<bool> _sittingOutActiveRowChange = new DynamicallyBindable<bool>();

            public event EventHandler FinishedInitializeLayout;

            /// <summary>
            /// Raises FinishedInitializeLayout only after every InitializeLayout handler has run,
            /// so the view applies saved sorts to a fully built layout.
            /// </summary>
            protected override void FireInitializeLayout(InitializeLayoutEventArgs e)
            {
                base.FireInitializeLayout(e);
                var changeEvent = FinishedInitializeLayout;
                if (changeEvent != null)
                {
                    changeEvent(this, EventArgs.Empty);
                }
            }

            public SearchResultsView SearchResultsView { private get; set; }

            /// <summary>
            /// A nested change requested while one is already in progress is rejected. AutoFitStyle
            /// is turned off for the duration so activation does not resize columns, and it is
            /// restored even on exceptions. A non-null answer from the view, which can only be
            /// false from a veto, overrides the base behaviour.
            /// </summary>
            protected override bool OnActiveRowChange(UltraGridRow newActiveRow, bool scrollIntoView)
            {
                if (ActiveRowChanging)
                {
                    return false;
                }

                using (_inActiveRowChanging.BoundTo(true))
                {
                    var originalAutoFitStyle = DisplayLayout.AutoFitStyle;
                    try
                    {
                        DisplayLayout.AutoFitStyle = AutoFitStyle.None;
                        if (!SittingOutActiveRowChanged && !SearchResultsView._populatingModel)
                        {
                            bool? result = SearchResultsView.OnActiveRowChange(newActiveRow);
                            if (result != null)
                            {
                                return result.Value;
                            }
                        }

                        return base.OnActiveRowChange(newActiveRow, scrollIntoView);
                    }
                    finally
                    {
                        DisplayLayout.AutoFitStyle = originalAutoFitStyle;
                    }
                }
            }

            public bool ActiveRowChanging
            {
                get
                {
                    return _inActiveRowChanging.Value;
                }
            }

            /// <summary>
            /// Any activation triggered while painting is treated as sitting out, so it neither
            /// asks the view nor raises SelectionChanged.
            /// </summary>
            protected override void OnPaint(PaintEventArgs pe)
            {
                using (_sittingOutActiveRowChange.BoundTo(true))
                    base.OnPaint(pe);
            }

            public bool SittingOutActiveRowChanged
            {
                get
                {
                    return _sittingOutActiveRowChange.Value;
                }
            }

            /// <summary>
            /// Returns a scope that restores the previous value on dispose. Callers wrap it in
            /// using.
            /// </summary>
            public IDisposable BindSittingOutActiveRowChange(bool b)
            {
                return _sittingOutActiveRowChange.BoundTo(b);
            }
        }

        /// <summary>
        /// Selecting a row with AutoFitStyle active could resize columns, so it is switched off and
        /// restored in finally. ActivateRow below does the same for activation.
        /// </summary>
        private static void SelectRow(UltraGridRow row)
        {
            var grid = row.Band.Layout.Grid;
            var originalAutoFitStyle = grid.DisplayLayout.AutoFitStyle;
            try
            {
                grid.DisplayLayout.AutoFitStyle = AutoFitStyle.None;
                row.Selected = true;
            }
            finally
            {
                grid.DisplayLayout.AutoFitStyle = originalAutoFitStyle;
            }
        }

        private static void ActivateRow(UltraGridRow row)
        {
            var grid = row.Band.Layout.Grid;
            var originalAutoFitStyle = grid.DisplayLayout.AutoFitStyle;
            try
            {
                grid.DisplayLayout.AutoFitStyle = AutoFitStyle.None;
                row.Activate();
            }
            finally
            {
                grid.DisplayLayout.AutoFitStyle = originalAutoFitStyle;
            }
        }

        /// <summary>
        /// Runs its body only while the grid has no settings, which in practice means the first
        /// layout. Sort handlers are detached while sorts are added, so building the initial sort
        /// does not reach UpdateSortOrder or query the pager. Priority runs from the default sort,
        /// if the settings ask for it, to saved sorts, applied only if nothing is sorted yet, to
        /// default plus key-value columns.
        /// </summary>
        private void FinishedInitializeLayout(object sender, EventArgs e)
        {
            if (_grid.GridSettings != null)
            {
                return;
            }

            _grid.AfterSortChange -= Grid_AfterSortChange;
            _grid.GridSettingsRestored -= CommonGrid_GridSettingsRestored;
            _grid.GridSettings = null;

            var rootBand = _grid.DisplayLayout.Bands[0];
            var r = new CommonGridSettings(_gridSettingName);
            var checkSettings = r.GetGridSettings(rootBand.Key);

            try
            {
                if (CommonGridSettings.UseDefaultSort(checkSettings))
                {
                    AddDefaultColumnSort(rootBand);
                }

                // Only set the sort order from the settings if nothing has been set programmatically.
                if (rootBand.SortedColumns.Count == 0 && checkSettings != null && checkSettings.ColumnSortCollection.Length > 0)
                {
                    foreach (var key in checkSettings.ColumnSortCollection)
                    {
                        var columnSetting = checkSettings.ColumnSettingsCollection[key];
                        // Columns flagged NeverSortColumn are skipped even when the saved settings
                        // record a sort on them.
                        if (ColumnDescriptors != null && ColumnDescriptors.Any(c => c.DataColumnDescriptor.ColumnName == columnSetting.Key && c.NeverSortColumn))
                        {
                            // Force to not sort column.
                            continue;
                        }

                        var protectedColumnName = columnSetting.Key;
                        if (rootBand.Columns.Exists(protectedColumnName))
                        {
                            // A saved direction is honoured. A saved "none" on the default sort
                            // column still sorts it in the default direction.
                            if (columnSetting.SortIndicator != SortIndicator.None)
                            {
                                rootBand.SortedColumns.Add(rootBand.Columns[protectedColumnName], columnSetting.SortIndicator == SortIndicator.Descending);
                            }
                            else if (protectedColumnName == GetDefaultSortColumnName())
                            {
                                rootBand.SortedColumns.Add(rootBand.Columns[protectedColumnName], GetDefaultSortOrder(protectedColumnName));
                            }
                        }
                    }
                }

                // Still unsorted with settings present, so the default column is added and every
                // key-value column is sorted ascending after it.
                if (rootBand.SortedColumns.Count == 0 && checkSettings != null && ColumnDescriptors != null)
                {
                    AddDefaultColumnSort(rootBand);
                    foreach (var columnSetting in ColumnDescriptors)
                    {
                        if (columnSetting.IsKeyValue && rootBand.Columns.Exists(columnSetting.DataColumnDescriptor))
                        {
                            rootBand.SortedColumns.Add(rootBand.Columns[columnSetting.DataColumnDescriptor], false);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Errors while applying saved sorts are shown to the user, and the settings are
                // still attached below.
                MessageBox.Show(exception.Message);
            }

            // Settings are attached before the handlers are reattached, so anything raised by the
            // assignment does not reach CommonGrid_GridSettingsRestored.
            _grid.GridSettings = r;
            _grid.AfterSortChange += Grid_AfterSortChange;
            _grid.GridSettingsRestored += CommonGrid_GridSettingsRestored;
        }

        private void AddDefaultColumnSort(UltraGridBand band)
        {
            var defaultSortColumnName = GetDefaultSortColumnName();
            // Does nothing when no default column can be found or the band lacks it.
            if (!String.IsNullOrEmpty(defaultSortColumnName) && band.Columns.Exists(defaultSortColumnName))
            {
                band.SortedColumns.Add(band.Columns[defaultSortColumnName], GetDefaultSortOrder(defaultSortColumnName));
            }
        }

        /// <summary>
        /// Falls back from the configured id column to the descriptors' id column and then to their
        /// description column. The result may still be empty.
        /// </summary>
        private string GetDefaultSortColumnName()
        {
            var defaultSortColumnName = _idColumnToSortOn;
            if (String.IsNullOrEmpty(defaultSortColumnName))
            {
                defaultSortColumnName = DropDownSearchFilterIntializer.GetIdColumnName(ColumnDescriptors);
            }

            if (String.IsNullOrEmpty(defaultSortColumnName))
            {
                defaultSortColumnName = DropDownSearchFilterIntializer.GetDescriptionColumnName(ColumnDescriptors);
            }

            return defaultSortColumnName;
        }

        private bool GetDefaultSortOrder(string defaultSortColumnName)
        {
            // Descending only for the configured id column with the descending flag set. Any other
            // default column, such as the description fallback, sorts ascending.
            return defaultSortColumnName == _idColumnToSortOn && _defaultColumnSortDescending;
        }
        #endregion
        #region Event Handlers

        /// <summary>
        /// Called when the data pager starts a refresh.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataPagerRefreshRequested(object sender, EventArgs e)
        {
            // if we're already showing the throbber (which means this is a recursive Refresh call) we don't do anything.
            if (_throbber != null)
            {
                return;
            }

            // The grid is hidden while the pager refreshes so stale rows are not shown under the
            // throbber.
            ShowTheThrobber();
            _grid.Visible = false;
        }

        /// <summary>
        /// Creates at most one throbber, 30 by 30, centred in the view. For a 286 by 427 view it
        /// sits at (128, 198).
        /// </summary>
        private void ShowTheThrobber()
        {
            if (_throbber == null)
            {
                _throbber = new Throbber();

                _throbber.Size = new Size(30, 30);
                _throbber.Location = new Point((Width - _throbber.Width) / 2, (Height - _throbber.Height) / 2);
                _throbber.Name = "_throbber";
                _throbber.TabIndex = 0;
                _throbber.Visible = true;
                Controls.Add(_throbber);
                _throbber.BringToFront();
            }
        }

        /// <summary>
        /// Called when the paging has finished what has been asked of it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataPagerRefreshFinished(object sender, EventArgs e)
        {
            // Ends a refresh. A nested refresh returned early in DataPagerRefreshRequested, so
            // this single removal clears the throbber.
            GetRidOfThrobber();
            _grid.Visible = true;
        }

        private void GetRidOfThrobber()
        {
            if (_throbber != null)
            {
                Controls.Remove(_throbber);
                _throbber.Dispose();
                _throbber = null;
            }
        }

        /// <summary>
        /// Always unsubscribes first, so repeated calls never double-subscribe. It resubscribes
        /// only while InitializeRowPaged has handlers.
        /// </summary>
        private void UpdatePageRetrievedEvent(IDataPager dataPager = null)
        {
            dataPager = dataPager ?? _dataPager;
            if (dataPager != null)
            {
                dataPager.PageRetrievedEvent -= DataPager_PageRetrievedEvent;
                if (_internalInitializeRowPaged != null)
                {
                    dataPager.PageRetrievedEvent += DataPager_PageRetrievedEvent;
                }
            }
        }

        // ReSharper disable once SuggestBaseTypeForParameter
        /// <summary>
        /// Handles the page retrieved event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="PagedRetrievedEventArgs"/> instance containing the event data.</param>
        private void DataPager_PageRetrievedEvent(object sender, PagedRetrievedEventArgs e)
        {
            // Once the handle exists the work is queued onto the control's thread. Before that it
            // runs inline on the caller's thread.
            if (IsHandleCreated)
            {
                BeginInvoke(new PageRetrievedDelegate(PageRetrieved), new object[] { e.Results });
            }
            else
            {
                PageRetrieved(e.Results);
            }
        }

        /// <summary>
        /// Matches each page row to its grid row and raises InitializeRowPaged for each pair. A
        /// row-number column maps directly, since its 1-based value minus one is the list index, so
        /// row number 5 is list index 4. Group-by layouts compare values. Otherwise rows are
        /// matched by key, falling back to value comparison when keys repeat.
        /// </summary>
        private void PageRetrieved(DataRow[] rows)
        {
            if (_inPagedRetrievedEvent.Value)
            {
                return;
            }

            using (_inPagedRetrievedEvent.BoundTo(true))
            {
                var handler = _internalInitializeRowPaged;
                // No handlers, or an empty grid, means there is nothing to notify.
                if (handler != null && UltraGrid.Rows.Count > 0)
                {
                    if (rows.Length > 0 && rows[0].Table.Columns.Contains(DataPager.RowNumberFieldName))
                    {
                        foreach (var row in rows)
                        {
                            var index = (int)row[DataPager.RowNumberFieldName] - 1;
                            var gridRow = UltraGrid.Rows.GetRowWithListIndex(index);
                            if (gridRow != null)
                            {
                                handler(this, new InitializeRowPagedEventArgs(gridRow, row, true));
                            }
                        }
                    }
                    else if (UltraGrid.Rows[0] is UltraGridGroupByRow)
                    {
                        TreatRowsAsNotUnique(handler, rows);
                    }
                    else
                    {
                        if (!TreatRowsAsUnique(handler, rows))
                        {
                            TreatRowsAsNotUnique(handler, rows);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns false on the first duplicate key before raising anything, so the caller's
        /// fallback never follows a partial pass. Only top-level grid rows are looked up in the key
        /// map.
        /// </summary>
        private bool TreatRowsAsUnique(InitializeRowPagedEventHandler handler, IEnumerable<DataRow> rows)
        {
            var rowMap = new Dictionary<object, DataRow>();
            foreach (var row in rows)
            {
                object key = row[PrimaryKeyName];
                if (rowMap.ContainsKey(key))
                {
                    return false;
                }

                rowMap.Add(key, row);
            }

            foreach (UltraGridRow gridRow in UltraGrid.Rows)
            {
                object key = gridRow.Cells[PrimaryKeyName].Value;
                DataRow row;
                if (rowMap.TryGetValue(key, out row) && row != null)
                {
                    handler(this, new InitializeRowPagedEventArgs(gridRow, row, true));
                }
            }

            return true;
        }

        /// <summary>
        /// For every non-group-by grid row, raises the handler for the first page row whose value
        /// in every descriptor column equals the grid cell's value. The cost grows with grid rows
        /// times page rows times columns.
        /// </summary>
        private void TreatRowsAsNotUnique(InitializeRowPagedEventHandler handler, DataRow[] rows)
        {
            var gridRows = UltraGrid.Rows.GetAllNonGroupByRows();
            for (var rowIndex = 0; rowIndex < gridRows.Length; rowIndex++)
            {
                var gridRow = gridRows[rowIndex];
                foreach (var row in rows)
                {
                    if (ColumnDescriptors.All(des => Equals(row[des.DataColumnDescriptor.ColumnName], gridRow.Cells[des.DataColumnDescriptor.ColumnName].Value)))
                    {
                        handler(this, new InitializeRowPagedEventArgs(gridRow, row, true));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Dispose of our subcomponents.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Repeat calls return at once.
            if (_disposed)
            {
                return;
            }

            // Disposal requested during an active-row change is skipped and _disposed stays false,
            // so a later call can still complete it.
            if (_grid.ActiveRowChanging)
            {
                return;
            }

            if (disposing)
            {
                // Every event this view attached to the pager, grid and data source is detached
                // before those objects are disposed, so none of them calls back into a disposed
                // view.
                _resultLimitPanel.Dispose();

                _grid.BeforeRowActivate -= _grid_BeforeRowActivate;
                GetRidOfThrobber();

                var dataPagerToHook = _dataPager as DataPager;
                if (dataPagerToHook != null)
                {
                    dataPagerToHook.RefreshRequested -= DataPagerRefreshRequested;
                    dataPagerToHook.RefreshFinished -= DataPagerRefreshFinished;
                }

                if (_dataPager != null)
                {
                    _dataPager.IndexBuilt -= DataPager_IndexBuilt;
                }

                if (_grid != null)
                {
                    _grid.InitializeLayout -= CommonVirtualGrid_InitializeLayout;
                    _grid.BeforeSortChange -= Grid_BeforeSortChange;
                    _grid.AfterSortChange -= Grid_AfterSortChange;
                    _grid.AfterRowRegionScroll -= Grid_AfterRowRegionScroll;
                    _grid.Disposed -= Grid_Disposed;
                    _grid.GridSettingsRestoring -= CommonGrid_GridSettingsRestoring;
                    _grid.GridSettingsRestored -= CommonGrid_GridSettingsRestored;
                }

                if (_ultraDataSource != null)
                {
                    _ultraDataSource.CellDataRequested -= OnCellDataRequested;
                    _ultraDataSource.Dispose();
                }

                _keyPressDelayTimer.Dispose();
                _rowActivationDelayTimer.Dispose();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            _disposed = true;

            base.Dispose(disposing);
        }

        private int GetRowIndex(object key)
        {
            return _dataPager.GetRowIndex(key);
        }

        /// <summary>
        /// Selects the row identified by the key or selects all rows.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="index"></param>
        private bool DoWorkOfSelectingItem(object key, int? index, ItemSelectionOptions itemSelectionOptions)
        {
            // Both null and DBNull count as no key.
            var keyIsEmpty = key == null || key == DBNull.Value;

            // have configured grid and database to match; check to be sure things are copacetic before proceeding
            if (_grid.Rows.Count == 0 && itemSelectionOptions != ItemSelectionOptions.SelectAddRow && itemSelectionOptions != ItemSelectionOptions.SelectNothing)
            {
                if (ItemSelectionActivationOptions == ItemSelectionActivationOptions.FireCabEvents)
                {
                    var eventHandler = SelectionChanged;
                    if (eventHandler != null)
                    {
                        eventHandler(this, new DataEventArgs<Tuple<object, UltraGridRow>>(new Tuple<object, UltraGridRow>(DBNull.Value, null)));
                    }
                }

                return true;
            }

            if (!keyIsEmpty && _grid.Rows.Count > 0)
            {
                var indexToSelect = GetRowIndex(key);
                if (indexToSelect >= 0)
                {
                    if (ActivateRecord(indexToSelect))
                    {
                        return true;
                    }
                }
            }

            if (index.HasValue && index >= 0 && _grid.Rows.Count > 0)
            {
                if (ActivateRecord(index.Value))
                {
                    return true;
                }
            }

            if (itemSelectionOptions == ItemSelectionOptions.SelectFirstItem)
            {
                return _grid.Rows.Count > 0 && ActivateRecord(0);
            }

            if (itemSelectionOptions == ItemSelectionOptions.SelectLastItem)
            {
                return _grid.Rows.Count > 0 && ActivateRecord(GetLastRow(_grid.Rows).ListIndex);
            }

            if (itemSelectionOptions == ItemSelectionOptions.SelectAddRow)
            {
                if (IncludeAddRow)
                {
                    // The add row is the last row, so selecting the last item selects it, without
                    // raising CAB events.
                    SelectItem(null, null, ItemSelectionOptions.SelectLastItem, ItemSelectionActivationOptions.DoNotFireCabEvents);
                }
                else
                {
                    // Without an add row the request is passed on to subscribers, which are
                    // expected to enter add mode themselves.
                    var enterAddModeEventHandler = CabForceIntoAddMode;
                    if (enterAddModeEventHandler != null)
                    {
                        enterAddModeEventHandler(this, EventArgs.Empty);
                    }
                }

                return true;
            }

            if (itemSelectionOptions == ItemSelectionOptions.SelectNothing)
            {

                _grid.ActiveRow = null;
                _grid.Selected.Rows.Clear();
                // Clearing the selection counts as success only when no key or index was
                // requested. When one was given but could not be activated, the method returns
                // false.
                if (keyIsEmpty && !index.HasValue)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Occurs when the timer has expired as a result of the user stopping typing
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _keyPressDelayTimer_Tick(object sender, EventArgs e)
        {
            // Runs once typing pauses. It ends any deferred row activation and sends the whole
            // typed string, unselected, to the search textbox.
            _keyPressDelayTimer.Stop();
            ResetRowActivationDelayFields();

            var eventHandler = CabSearchFilterSetSearchTextbox;
            if (eventHandler != null)
            {
                var setSearchTextboxArgs = new SetSearchTextboxEventArgs { Text = _typedIntoGrid, SelectAllText = false };
                eventHandler(this, setSearchTextboxArgs);
            }
        }

        private void ResetRowActivationDelayFields()
        {
            _rowActivationDelayTimer.Stop();
            _haveSeenNavigationKeyUp = true;
        }

        /// <summary>
        /// Navigation has paused for 333 ms, so the selection change is raised once for whichever
        /// row is active now.
        /// </summary>
        private void _rowActivationDelayTimer_Tick(object sender, EventArgs e)
        {
            ResetRowActivationDelayFields();
            DealWithRowActivation(_grid.ActiveRow);
        }

        private void _grid_KeyPress(object sender, KeyPressEventArgs e)
        {
            // A disabled timer means the previous burst of typing already ended, so a new string
            // starts. For example, "a" then "b" within 200 ms produce "ab".
            if (_keyPressDelayTimer.Enabled == false)
            {
                _typedIntoGrid = string.Empty;
            }

            _keyPressDelayTimer.Stop();
            _keyPressDelayTimer.Start();

            _typedIntoGrid += e.KeyChar.ToString(Formatter.CurrentCulture);

            var userTyped = UserTyped;
            if (userTyped != null)
            {
                userTyped(this, e);
            }
        }

        /// <summary>
        /// Set from the descriptors in Initialize. Row keys are read from this column in
        /// GetRowsKeyValue and TreatRowsAsUnique.
        /// </summary>
        private string PrimaryKeyName { get; set; }

        [Browsable(false)]
        [DefaultValue(false)]
        internal bool UsedInDropDown { get; set; }
        private void _grid_BeforeRowActivate(object sender, RowEventArgs e)
        {
            // In dropdown use, activation during a mouse-down raises no SelectionChanged.
            // _grid_MouseUp reports left clicks on rows as SelectionClick.
            if (UsedInDropDown && _grid.InOnMouseDown)
            {
                return;
            }
           DealWithRowActivation(e.Row);
        }

        /// <summary>
        /// Raises SelectionChanged with the row and its key, or DBNull when it has none. It returns
        /// early when changes are being sat out, navigation is still repeating, CAB events are off,
        /// or the pager is building its index without AlwaysFireSelectionChange.
        /// </summary>
        private void DealWithRowActivation(UltraGridRow ultraGridRow)
        {
            if (_grid.SittingOutActiveRowChanged)
            {
                return;
            }

            if (_rowActivationDelayTimer.Enabled)
            {
                return;
            }

            if (ItemSelectionActivationOptions == ItemSelectionActivationOptions.DoNotFireCabEvents)
            {
                return;
            }

            if (!AlwaysFireSelectionChange && _dataPager != null && _dataPager.BuildingIndex)
            {
                return;
            }

            var keyValue = GetRowsKeyValue(ultraGridRow);

            var eventHandler = SelectionChanged;
            if (eventHandler != null)
            {
#pragma warning disable CC0022 // Should dispose object
                eventHandler(this, new DataEventArgs<Tuple<object, UltraGridRow>>(new Tuple<object, UltraGridRow>(keyValue ?? DBNull.Value, ultraGridRow)));
#pragma warning restore CC0022 // Should dispose object
            }
        }

        /// <summary>
        /// Returns false to reject the change when a CanSelectionChange subscriber cancels, and
        /// null to leave the decision to the grid. With no WorkItem, the key from the previous
        /// change is kept.
        /// </summary>
        private bool? OnActiveRowChange(UltraGridRow newActiveRow)
        {
            if (WorkItem != null)
            {
                _keyRelatedToRowClick = GetRowsKeyValue(newActiveRow);
            }

            if (_keyRelatedToRowClick == DBNull.Value)
            {
                _keyRelatedToRowClick = null;
            }

            if (ItemSelectionActivationOptions != ItemSelectionActivationOptions.DoNotFireCabEvents)
            {
                var canEventArgs = new DataCancelEventArgs<object>(_keyRelatedToRowClick);
                // During an index rebuild subscribers are not asked, and the unset Cancel lets the
                // change proceed.
                if (!_inIndexBuilt.Value)
                {
                    var canChangeEvent = CanSelectionChange;
                    if (canChangeEvent != null)
                    {
                        canChangeEvent(this, canEventArgs);
                    }
                }
                if (canEventArgs.Cancel)
                {
                    // A vetoed change also abandons any pending page up/down step and the recorded
                    // key.
                    _pageUpDownControl = null;
                    _currentRowIndex = 0;
                    _pageUpDownColumn = null;
                    _keyRelatedToRowClick = null;
                    return false;
                }
            }

            return null;
        }

        private void SearchResultsView_Load(object sender, EventArgs e)
        {
            if (ViewLoad != null)
                ViewLoad(this, EventArgs.Empty);
        }

        private void _grid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            if (DoubleClicked != null)
                DoubleClicked(this, EventArgs.Empty);
        }

        /// <summary>
        /// Whether an up/down step is pending is captured before the handlers run, and the
        /// edit-mode step follows afterwards. The recorded key is cleared in finally even if a
        /// handler throws.
        /// </summary>
        private void FireGridDataLoadedEvent()
        {
            var pageUpPageDown = _pageUpDownControl != null;
            try
            {
                var gridEventArgs = GridDataLoaded;
                if (gridEventArgs != null)
                {
                    gridEventArgs(this, _keyRelatedToRowClick.MakeNullableEventArgs());
                }

                var postGridEventArgs = PostGridDataLoaded;
                if (postGridEventArgs != null)
                {
                    postGridEventArgs(this, _keyRelatedToRowClick.MakeNullableEventArgs());
                }
            }
            finally
            {
                _keyRelatedToRowClick = null;    // This is a pointer change.  It would have been GC'd even if we didn't execute this statement so there is no memory leak.
            }

            if (pageUpPageDown)
            {
                FinishPageUpDownByGoingIntoEditMode();
            }
        }

        private void _buttonGetMoreItems_Click(object sender, EventArgs e)
        {
            // Raised when the limit panel's button asks for a higher result limit.
            var handler = GetMoreItems;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        #endregion

        #region Result Limit Panel

        public event EventHandler GetMoreItems;

        public CommonResultLimitIndicatorPanel LimitResultPanel
        {
            get
            {
                return _resultLimitPanel;
            }
        }

        /// <summary>
        /// Shows the panel only when results are limited and the last row is on screen. When the
        /// handle exists, the check is queued to run later on the UI thread rather than
        /// immediately.
        /// </summary>
        public void SetResultsLimited(bool areResultsLimited, int limitSize)
        {
            _areResultsLimited = areResultsLimited;
            if (IsHandleCreated)
            {
                BeginInvoke(new MethodInvoker(() =>
                {
                    LimitResultPanel.Visible = (_areResultsLimited == true && ShowingLastRow(limitSize));
                }));
            }
            else
            {
                LimitResultPanel.Visible = (_areResultsLimited == true && ShowingLastRow(limitSize));
            }
        }
        #endregion

        public event EventHandler<DataEventArgs<Actions>> ActionOccurred;

        /// <summary>
        /// Maps key releases to ActionOccurred. Back (8) OR LButton (1) is Tab (9), so the first
        /// test matches Shift+Tab with a row active.
        /// </summary>
        private void _grid_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyData == (Keys.Back | Keys.Shift | Keys.LButton) && _grid.ActiveRow != null)
            {
                OnActionOccurred(Actions.ShiftTab);
                return;
            }

            if (e.KeyData == Keys.Escape)
            {
                OnActionOccurred(Actions.Escape);
                return;
            }

            if (e.KeyData == Keys.Enter)
            {
                OnActionOccurred(Actions.Enter);
                return;
            }

            if (e.KeyData == Keys.Delete)
            {
                OnActionOccurred(Actions.Delete);
                return;
            }

            if (e.KeyData == Keys.F4)
            {
                OnActionOccurred(Actions.F4);
                return;
            }

            // Tab is reported here only with a row active and outside a DropDownSearchFilter.
            // _grid_PreviewKeyDown also queues a Tab action on every Tab press.
            if (e.KeyData == Keys.Tab && _grid.ActiveRow != null && !(Parent is DropDownSearchFilter))
            {
                OnActionOccurred(Actions.Tab);
                return;
            }

            if (e.KeyData == Keys.Down || e.KeyData == Keys.Up || e.KeyData == Keys.Next || e.KeyData == Keys.Prior)
            {
                // A navigation key release records the time and marks the key as released for the
                // repeat test in _grid_KeyDown.
                _lastKeyUpDownTime = DateTime.Now;
                _haveSeenNavigationKeyUp = true;
            }
        }

        private void _grid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyData == Keys.Tab)
            {
                // Tab is swallowed here so the grid does not move between cells. The action is
                // reported from PreviewKeyDown and KeyUp.
                e.Handled = true;
                return;
            }

            if (e.KeyData == Keys.Down || e.KeyData == Keys.Up || e.KeyData == Keys.Next || e.KeyData == Keys.Prior)
            {
                TimeSpan ts = DateTime.Now - _lastKeyUpDownTime;
                _lastKeyUpDownTime = DateTime.Now;
                // A second navigation key within 333 ms of the last, or a repeat with no key-up in
                // between, restarts the activation delay. For example, presses 100 ms apart keep
                // deferring SelectionChanged until 333 ms after the last one.
                if (ts.TotalMilliseconds < 333 || !_haveSeenNavigationKeyUp)
                {
                    _rowActivationDelayTimer.Stop();
                    _rowActivationDelayTimer.Start();
                }

                // Leaving the flag false means a held key, which repeats KeyDown without KeyUp,
                // keeps restarting the timer.
                _haveSeenNavigationKeyUp = false;  // Intentionally false even if the above evaluated to true.
            }
        }

        private void _grid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyData == Keys.Tab)
            {
                // call back into the windows msg loop to do this.  
                BeginInvoke((MethodInvoker)(() => OnActionOccurred(Actions.Tab)));
            }
        }

        private void OnActionOccurred(Actions action)
        {
            var actionOccurred = ActionOccurred;
            if (actionOccurred != null)
            {
                actionOccurred(this, new DataEventArgs<Actions>(action));
            }
        }

        /// <summary>
        /// A left-button release reports SelectionClick only when the pointer is over a row.
        /// </summary>
        private void _grid_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                var element = _grid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
                if (element == null)
                {
                    return;
                }

                if (element.GetContext(typeof(UltraGridRow)) as UltraGridRow == null)
                {
                    return;
                }

                OnActionOccurred(Actions.SelectionClick);
            }
        }

        /// <summary>
        /// A right click activates and selects the row under the pointer, so a context action
        /// applies to it. Empty space or a group-by row clears the selection and the active row
        /// instead.
        /// </summary>
        private void _grid_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                var element = _grid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
                if (element == null)
                {
                    return;
                }

                var row = element.GetContext(typeof(UltraGridRow)) as UltraGridRow;
                if (row == null || row.IsGroupByRow)
                {
                    _grid.Selected.Rows.Clear();
                    _grid.ActiveRow = null;
                    return;
                }

                ActivateRow(row);
                if (row.IsActiveRow)
                {
                    SelectRow(row);
                }
            }
        }

        public UltraGrid UltraGrid
        {
            get { return _grid; }
        }

        public virtual void RefreshList()
        {
            // Throws if Initialize has not supplied a pager.
            _dataPager.Refresh();
        }

        /// <summary>
        /// Columns holding byte arrays get a picture editor before subscribers to
        /// InitializeLayoutFinished get their chance to replace it.
        /// </summary>
        private void _gridControllerCachedWithDataPager_InitializeLayout(InitializeLayoutEventArgs e)
        {
            // Allow subscribers to override the ValueList to deal with images, and other binary types we don't know of at compile time.
            foreach (var band in e.Layout.Bands)
            {
                foreach (var column in band.Columns)
                {
                    if (column.DataType == typeof(byte[]))
                    {
                        column.EditorComponent = new UltraPictureBox();
                    }
                }
            }

            var handler = InitializeLayoutFinished;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #region grid management
        /// <summary>
        /// Does nothing when already in add mode. Otherwise it remembers the active row's real key,
        /// or the last saved key when no row is active, then appends the add row and selects it
        /// silently.
        /// </summary>
        public void EnterAddMode()
        {
            if (IncludeAddRow)
            {
                return;
            }

            _lastKey = null;
            if (_grid.ActiveRow != null)
            {
                var key = GetRowsKeyValue(_grid.ActiveRow);
                if (key != null && key != DBNull.Value)
                {
                    _lastKey = key;
                }
            }
            else if (_lastSavedKeyValue != null)
            {
                _lastKey = _lastSavedKeyValue;
            }

            IncludeAddRow = true;
            SelectItem(null, null, ItemSelectionOptions.SelectLastItem, ItemSelectionActivationOptions.DoNotFireCabEvents);
        }

        /// <summary>
        /// Prior selection is restored only on request, when there is a key to return to or add
        /// mode was on, and no row click is pending. A key that cannot be found falls back to the
        /// first item.
        /// </summary>
        public void UndoAddMode(bool restorePriorSelection)
        {
            var wasIncludeAddRow = IncludeAddRow;
            IncludeAddRow = false;
            if (restorePriorSelection && (_lastKey != null || wasIncludeAddRow) && _keyRelatedToRowClick == null)
            {
                SelectItem(_lastKey, null, ItemSelectionOptions.SelectFirstItem, ItemSelectionActivationOptions.FireCabEvents);
            }
        }

        private ItemSelectionActivationOptions ItemSelectionActivationOptions
        {
            get
            {
                return _itemSelectionActivationOptions;
            }
            set
            {
                _itemSelectionActivationOptions = value;
            }
        }

        /// <summary>
        /// Decides whether the last data row is on screen. When a limit is given and the panel
        /// shows, rows hidden by the panel are counted by rounding up. For example, a 23 px panel
        /// over 20 px rows gives (23 + 19) / 20 = 2. The method returns false if fewer than
        /// limitSize rows fit in the region plus panel height.
        /// </summary>
        private bool ShowingLastRow(int? limitSize)
        {
            var rowsCoveredByPanel = 0;
            if (limitSize.HasValue && _resultLimitPanel.Visible && _grid.DisplayLayout.RowScrollRegions[0].VisibleRows.Count > 0)
            {
                var visibleRows = _grid.DisplayLayout.RowScrollRegions[0].VisibleRows;
                var rowElement = visibleRows[0].Row.GetUIElement();
                // A partly scrolled first row may be clipped, so the second visible row's height
                // is measured instead.
                if (rowElement != null && !rowElement.IsFullyVisible && visibleRows.Count > 1)
                {
                    rowElement = visibleRows[1].Row.GetUIElement();
                }

                if (rowElement != null)
                {
                    rowsCoveredByPanel += (_resultLimitPanel.Height + rowElement.Rect.Height - 1) / rowElement.Rect.Height;
                    var availableHeight = rowElement.Parent.Rect.Height;
                    if (_resultLimitPanel.Visible)
                    {
                        availableHeight += _resultLimitPanel.Height;
                    }

                    if (availableHeight / rowElement.Rect.Height < limitSize.Value)
                    {
                        return false;
                    }
                }
            }

            if (_grid.DisplayLayout.Rows.Count == 0)
            {
                return false;
            }

            // Steps back by the rows the panel covers, never below index 0.
            var lastVisibleIndex = GetLastRow(_grid.DisplayLayout.Rows).ListIndex - rowsCoveredByPanel;
            if (lastVisibleIndex < 0)
            {
                lastVisibleIndex = 0;
            }

            var row = _grid.DisplayLayout.Rows.GetRowWithListIndex(lastVisibleIndex);
            if (row == null)
            {
                return false;
            }

            var element = row.GetUIElement();
            // The row has no element while it is off screen. The method reports false when other
            // rows are drawn or the limit exceeds 15, and otherwise falls back to whether results
            // are limited.
            if (element == null)
            {
                if (_grid.DisplayLayout.RowScrollRegions[0].VisibleRows.Count > 0 && _grid.DisplayLayout.RowScrollRegions[0].VisibleRows[0].Row.GetUIElement() != null)
                {
                    return false;
                }

                if (limitSize.HasValue && limitSize.Value > 15)
                {
                    return false;
                }

                return _areResultsLimited;
            }

            return element.Rect.IntersectsWith(element.Parent.Rect);
        }

        /// <summary>
        /// Once the end of the list is in view, the panel's visibility is brought in line with the
        /// limited flag. When it appears, the last row is scrolled into view again so the panel
        /// does not cover it.
        /// </summary>
        private void _grid_AfterRowRegionScroll(object sender, RowScrollRegionEventArgs e)
        {
            if (ShowingLastRow(null) && _resultLimitPanel.Visible != _areResultsLimited)
            {
                _resultLimitPanel.Visible = _areResultsLimited;
                if (_areResultsLimited && _grid.DisplayLayout.Rows.Count > 0)
                {
                    e.RowScrollRegion.ScrollRowIntoView(GetLastRow(_grid.DisplayLayout.Rows));
                }
            }
        }

        /// <summary>
        /// Descends through the last row's first child band to the deepest last row, and stays at
        /// the parent when that band is empty. It returns null for an empty collection.
        /// </summary>
        private static UltraGridRow GetLastRow(RowsCollection rows)
        {
            if (rows.Count == 0)
            {
                return null;
            }

            var lastRow = rows[rows.Count - 1];
            if (lastRow.HasChild())
            {
                return GetLastRow(lastRow.ChildBands[0].Rows) ?? lastRow;
            }

            return lastRow;
        }

        #endregion

        /// <summary>
        /// Subscriptions go straight to the inner grid's InitializeRow.
        /// </summary>
        public event InitializeRowEventHandler InitializeRow
        {
            add
            {
                _grid.InitializeRow += value;
            }

            remove
            {
                _grid.InitializeRow -= value;
            }
        }

        /// <summary>
        /// Occurs after grid settings are changed.
        /// </summary>
        public event EventHandler GridSettingsChanged;

        #region Public properties
        /// <summary>
        /// Causes the CBAB code to run before the cached grid code.
        /// </summary>
        public bool ForceCodeToRunImmediately { get; set; }

        /// <summary>
        /// Called from OnCellDataRequested the first time a row index is requested after a change
        /// of row, with the grid row and its DataRow, which may be null.
        /// </summary>
        public GridControllerCachedWithDataPager.ConfigureGridRowFunc ConfigureGridRow { get; set; }

        /// <summary>
        /// Assigned only by Initialize. Before that it is null, and several layout and sort paths
        /// check for that.
        /// </summary>
        public GridColumnDescriptor[] ColumnDescriptors { get; private set; }

        /// <summary>
        /// Builds one clause per effective sort column, adding " DESC" for descending columns, in
        /// the order UpdateSortOrder produced.
        /// </summary>
        public virtual string[] OrderByColumnNames
        {
            get
            {
                var sortClauses = new List<string>();

                foreach (var sortedColumn in SortedColumns)
                {
                    if (sortedColumn.Value.SortDirection == SortDirection.Descending)
                    {
                        sortClauses.Add(StringFormatter.Format("{0} DESC", sortedColumn.Value.ColumnName));
                    }
                    else
                    {
                        sortClauses.Add(sortedColumn.Value.ColumnName);
                    }
                }

                return sortClauses.ToArray();
            }
        }

        public IGridSettings GridSettings
        {
            get
            {
                return _grid.GridSettings;
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// Moves the IndexBuilt subscription from any previous pager to the new one. It then maps
        /// custom cell functions and creates the data source. With ForceCodeToRunImmediately the
        /// sort is pushed to the pager straight away.
        /// </summary>
        private void InitializeDataPagerStuff(IDataPager dataPager, string tableName)
        {
            if (_dataPager != null)
            {
                _dataPager.IndexBuilt -= DataPager_IndexBuilt;
            }

            _dataPager = dataPager;
            if (_dataPager != null)
            {
                _dataPager.IndexBuilt += DataPager_IndexBuilt;
            }

            _mapOfCustomCellDataFuncs = new Dictionary<string, GridColumnDescriptor.CustomCellDataFunc>();
            foreach (var columnDescriptor in ColumnDescriptors)
            {
                if (columnDescriptor.CellDataFunc != null)
                {
                    _mapOfCustomCellDataFuncs[columnDescriptor.DataColumnDescriptor] = columnDescriptor.CellDataFunc;
                }
            }

            InitializeUltraDataSource(tableName);
            if (_dataPager != null && ForceCodeToRunImmediately)
            {
                _dataPager.SetOrderByColumns(OrderByColumnNames);
            }
        }

        protected virtual void OnGridSettingsChanged(EventArgs e)
        {
            var handler = GridSettingsChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void InitializeUltraDataSource(string tableName)
        {
            // Only external sorting works here, because the data source holds no rows to sort
            // locally, so any other header click action is replaced.
            if (_grid.DisplayLayout.Override.HeaderClickAction != HeaderClickAction.ExternalSortSingle &&
                _grid.DisplayLayout.Override.HeaderClickAction != HeaderClickAction.ExternalSortMulti)
            {
                _grid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.ExternalSortSingle;
            }

            _ultraDataSource = new UltraDataSource();

            if (!String.IsNullOrEmpty(tableName))
            {
                _userDefinedTopBandName = tableName; // band.Key must be set before the 'ColumnHeaderInitialize' event is called because the correct VirtualCBAB object could not be returned. 
            }

            PopulateDataSourceColumns();

            _ultraDataSource.CellDataRequested += OnCellDataRequested;
            // Removing before adding keeps repeated initialization from attaching the handler
            // twice.
            _grid.InitializeLayout -= CommonVirtualGrid_InitializeLayout;
            _grid.InitializeLayout += CommonVirtualGrid_InitializeLayout;

            // Columns are not auto-fitted while the data source is bound, and the original style
            // is restored afterwards.
            var originalAutoFitStyle = _grid.DisplayLayout.AutoFitStyle;
            _grid.DisplayLayout.AutoFitStyle = AutoFitStyle.None;
            _grid.DataSource = _ultraDataSource;
            if (_grid != null && _grid.GridSettings != null)
            {
                // Settings are reassigned through null so the grid's setter runs again against the
                // newly bound layout.
                var checkGrid = _grid;
                var gridSettings = checkGrid.GridSettings;
                checkGrid.GridSettings = null;
                checkGrid.GridSettings = gridSettings;
            }
            _grid.DisplayLayout.AutoFitStyle = originalAutoFitStyle;
        }

        /// <summary>
        /// Columns come from the descriptors when present, otherwise from the pager's name and type
        /// pairs. Either way the band key is set first.
        /// </summary>
        private void PopulateDataSourceColumns()
        {
            if (ColumnDescriptors != null)
            {
                _ultraDataSource.Band.Key = _userDefinedTopBandName;
                foreach (var columnDescriptor in ColumnDescriptors)
                {
                    _ultraDataSource.Band.Columns.Add(columnDescriptor.DataColumnDescriptor.ColumnName, columnDescriptor.DataColumnDescriptor.Type);
                }
            }
            else
            {
                _ultraDataSource.Band.Key = _userDefinedTopBandName;
                foreach (var columnDescriptor in _dataPager.Columns)
                {
                    _ultraDataSource.Band.Columns.Add(columnDescriptor.Item1, columnDescriptor.Item2);
                }
            }
        }

        /// <summary>
        /// Rebuilds the pager's sort for the root band only, and not while settings restore unless
        /// forced. Required columns come first in descriptor order, then the grid's sorted columns,
        /// then the default column if nothing else is sorted, then key-value columns ascending. For
        /// example, Code required descending, a user sort on Name and key Id give Code descending,
        /// Name, Id.
        /// </summary>
        private void UpdateSortOrder(UltraGridBand band)
        {
            var gridSettingsAreRestoring = _grid.GridSettingsAreRestoring;
            if (band.Index == 0 && (!gridSettingsAreRestoring || ForceCodeToRunImmediately))
            {
                SortedColumns.Clear();

                var bottomLineSortedKeys = new List<KeyValuePair<string, SortedColumnDescription>>();
                if (ColumnDescriptors != null)
                {
                    foreach (var columnDescriptor in ColumnDescriptors)
                    {
                        var columnName = columnDescriptor.DataColumnDescriptor.ColumnName;
                        if (columnDescriptor.RequiredSortColumn)
                        {
                            SortedColumns.Add(new KeyValuePair<string, SortedColumnDescription>(columnName, new SortedColumnDescription(band.Columns[columnName], columnDescriptor.RequiredSortColumnDirection == SortIndicator.Descending ? SortDirection.Descending : SortDirection.Ascending)));
                        }
                        else if (columnDescriptor.IsKeyValue)
                        {
                            bottomLineSortedKeys.Add(new KeyValuePair<string, SortedColumnDescription>(columnName, new SortedColumnDescription(band.Columns[columnName], SortDirection.Ascending)));
                        }
                    }
                }

                foreach (UltraGridColumn column in band.SortedColumns)
                {
                    // A column already placed as a required sort keeps its required direction.
                    if (SortedColumns.Select(kvp => kvp.Key).Contains(column.Key))
                    {
                        continue;
                    }

                    if (ColumnDescriptors != null && ColumnDescriptors.Any(d => d.DataColumnDescriptor.ColumnName == column.Key && d.NeverSortColumn))
                    {
                        // Force to not sort column.
                        continue;
                    }

                    SortedColumns.Add(new KeyValuePair<string, SortedColumnDescription>(column.Key, new SortedColumnDescription(column, column.SortIndicator == SortIndicator.Ascending ? SortDirection.Ascending : SortDirection.Descending)));
                }

                if (SortedColumns.Count == 0 && !String.IsNullOrEmpty(_defaultColumnToSortOn) && band.Columns.Exists(_defaultColumnToSortOn))
                {
                    SortedColumns.Add(new KeyValuePair<string, SortedColumnDescription>(_defaultColumnToSortOn, new SortedColumnDescription(band.Columns[_defaultColumnToSortOn], _defaultColumnSortDescending ? SortDirection.Descending : SortDirection.Ascending)));
                }

                // Key-value columns are appended last, as tie-breakers, unless already present.
                SortedColumns.AddRange(bottomLineSortedKeys.Where(key => !SortedColumns.Select(kvp => kvp.Key).Contains(key.Key)));

                // The pager is re-queried only when the sort is not deferred and the grid is
                // visible.
                if (!ForceCodeToRunImmediately && _dataPager != null && _grid.Visible)
                {
                    _ultraDataSource.Rows.SetCount(0);
                    _dataPager.SetOrderByColumns(OrderByColumnNames);
                }
            }
        }

        /// <summary>
        /// Sets captions, visibility, formats and widths from the descriptors, in descriptor order.
        /// Fixed widths are subtracted from the grid width, and proportional columns share the rest
        /// by weight with integer division. For example, width 286 with 100 fixed, no row
        /// selectors, and weights 1 and 3 gives 46 and 139.
        /// </summary>
        private void CommonVirtualGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            if (ColumnDescriptors == null)
            {
                return;
            }

            var totalWidth = 0;
            var totalProportionalWidth = 0;
            var numberProportionalColumns = 0;
            foreach (var columnDescriptor in ColumnDescriptors)
            {
                if (columnDescriptor.Proportional == GridColumnWidthOption.Proportional)
                {
                    totalProportionalWidth += columnDescriptor.Width;
                    ++numberProportionalColumns;
                    continue;
                }

                totalWidth += columnDescriptor.Width;
            }

            var band = e.Layout.Bands[0];

            var ourWidth = _grid.Width - totalWidth - band.RowSelectorWidthResolved;
            var currentIndex = 0;
            foreach (var columnDescriptor in ColumnDescriptors)
            // ReSharper disable LocalizableElement
            {
                var column = band.Columns[columnDescriptor.DataColumnDescriptor.ColumnName];
                column.Header.Caption = columnDescriptor.Label;
                if (columnDescriptor.DataColumnDescriptor.IsDateDataType())
                {
                    // Null dates show a single space rather than the grid's null text.
                    column.NullText = new string(' ', 1);
                }

                if (columnDescriptor.SortOption == GridColumnSortOption.Nothing)
                {
                    // A disabled header makes OnBeforeSortChange cancel sorting on that column.
                    column.Header.Enabled = false;
                }

                if (columnDescriptor.Width == 0)
                {
                    // A zero width hides the column and keeps it out of the column chooser.
                    column.Hidden = true;
                    column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                }
                else if (columnDescriptor.Proportional == GridColumnWidthOption.Fixed)
                {
                    column.Width = columnDescriptor.Width;
                }
                else if (totalProportionalWidth != 0)
                {
                    column.Width = ourWidth * columnDescriptor.Width / totalProportionalWidth;
                }
                else
                {
                    column.Width = ourWidth / numberProportionalColumns;
                }

                if (columnDescriptor.HiddenByDefault)
                {
                    column.Hidden = true;
                }

                if (!String.IsNullOrEmpty(columnDescriptor.ColumnChooserCaption))
                {
                    column.ColumnChooserCaption = columnDescriptor.ColumnChooserCaption;
                    column.Header.ToolTipText = columnDescriptor.ColumnChooserCaption;
                }

                column.Header.VisiblePosition = currentIndex;

                if (!String.IsNullOrEmpty(columnDescriptor.Format))
                {
                    column.Format = columnDescriptor.Format;
                }

                if (columnDescriptor.GridColumnTextAlignment != null)
                {
                    // ReSharper disable PossibleInvalidOperationException
                    if (columnDescriptor.GridColumnTextAlignment.Value == Model.Controls.GridColumnTextAlign.Left)
                    {
                        column.CellAppearance.TextHAlign = HAlign.Left;
                    }

                    if (columnDescriptor.GridColumnTextAlignment.Value == Model.Controls.GridColumnTextAlign.Right)
                    {
                        column.CellAppearance.TextHAlign = HAlign.Right;
                    }

                    if (columnDescriptor.GridColumnTextAlignment.Value == Model.Controls.GridColumnTextAlign.Center)
                    {
                        column.CellAppearance.TextHAlign = HAlign.Center;
                    }

                    if (columnDescriptor.GridColumnTextAlignment.Value == Model.Controls.GridColumnTextAlign.Default)
                    {
                        column.CellAppearance.TextHAlign = HAlign.Default;
                    }
                }

                currentIndex++;
            }

            _gridControllerCachedWithDataPager_InitializeLayout(e);

            if (e.Layout.AutoFitStyle == AutoFitStyle.ResizeAllColumns)
            {
                // Column widths are fitted to the grid, so only a vertical scrollbar is needed.
                e.Layout.Scrollbars = Scrollbars.Vertical;
            }
        }

        private void DataPager_IndexBuilt(object sender, EventArgs e)
        {
            // After a rebuild every row index may hold a different record, so every row is
            // configured again.
            _lastConfiguredRow = -1;
            OnIndexBuilt();
        }

        private void OnIndexBuilt()
        {
            // The count comes from the pager's total and the data-loaded events are raised, with
            // CanSelectionChange suppressed while the rows reset.
            using (_inIndexBuilt.BoundTo(true))
            {
                if (_grid != null && _grid.DisplayLayout != null)
                {
                    UpdateGridRowCount(_dataPager.TotalRecords, true);
                }
            }
        }

        public bool IncludeAddRow
        {
            get
            {
                return _includeAddRow;
            }
            // Computes the data-row count without any existing add row, and UpdateGridRowCount
            // adds one back if the new value is true. For example, 10 data rows plus the add row
            // is 11, and setting false leaves 10.
            set
            {
                var rows = _ultraDataSource == null ? 0 : _ultraDataSource.Rows.Count;
                if (_includeAddRow && rows > 0)
                {
                    rows--;
                }

                _includeAddRow = value;
                UpdateGridRowCount(rows, false);
            }
        }

        /// <summary>
        /// The add row is one extra row in the data source, always the last.
        /// </summary>
        private void UpdateGridRowCount(int rows, bool causeDataRefreshEvent)
        {
            if (IncludeAddRow)
            {
                rows++;
            }

            if (_ultraDataSource != null)
            {
                _ultraDataSource.Rows.SetCount(rows);
            }

            ForceGridToRefreshCachedData(causeDataRefreshEvent);
        }

        /// <summary>
        /// The pager's records are 1-based, so grid row 0 is record 1. A record may be a DataRow, a
        /// DataRowView or a ModelBase, the last read by reflection on a property named like the
        /// column. Calls for several cells of the same row in a row configure it only once.
        /// </summary>
        private void OnCellDataRequested(object sender, CellDataRequestedEventArgs e)
        {
            var entity = _dataPager.GetRecord(e.Row.Index + 1);
            var row = entity as DataRow;
            var rowView = entity as DataRowView;
            if (row == null && rowView != null)
            {
                row = rowView.Row;
            }

            if (e.Row.Index != _lastConfiguredRow)
            {
                _lastConfiguredRow = e.Row.Index;
                var configureGridRow = ConfigureGridRow;
                if (configureGridRow != null)
                {
                    configureGridRow(_grid.Rows[e.Row.Index], row);
                }
            }

            if (row != null && _mapOfCustomCellDataFuncs != null && _mapOfCustomCellDataFuncs.ContainsKey(e.Column.Key))
            {
                e.Data = _mapOfCustomCellDataFuncs[e.Column.Key](row);
            }
            else if (row != null)
            {
                e.Data = row[e.Column.Key];
            }
            else if (entity is ModelBase)
            {
                var propertyInfo = entity.GetType().GetProperty(e.Column.Key);
                if (propertyInfo != null)
                {
                    e.Data = propertyInfo.GetValue(entity, null);
                }
            }
            else
            {
                e.Data = null;
            }
        }

        private List<KeyValuePair<string, SortedColumnDescription>> SortedColumns
        {
            get
            {
                return _sortedColumns;
            }
        }

        /// <summary>
        /// Recomputes the pager sort and then tells subscribers that the settings changed.
        /// </summary>
        private void Grid_AfterSortChange(object sender, BandEventArgs e)
        {
            UpdateSortOrder(e.Band);
            OnGridSettingsChanged(e);
        }

        /// <summary>
        /// This handler and the next split the sort rebuild by ForceCodeToRunImmediately. Without
        /// it the sort is rebuilt after settings are restored; with it, at the start of the
        /// restore.
        /// </summary>
        private void CommonGrid_GridSettingsRestored(object sender, GridSettingsRestoringEventArgs e)
        {
            if (!ForceCodeToRunImmediately)
            {
                UpdateSortOrder(e.Bands[0]);
            }
        }

        private void CommonGrid_GridSettingsRestoring(object sender, GridSettingsRestoringEventArgs e)
        {
            if (ForceCodeToRunImmediately)
            {
                UpdateSortOrder(e.Bands[0]);
            }
        }

        private void Grid_BeforeSortChange(object sender, BeforeSortChangeEventArgs e)
        {
            OnBeforeSortChange(e);
        }

        /// <summary>
        /// Cancels the change when its only sorted column is in a child band or has a disabled
        /// header. With several sorted columns such columns are left in place and not sent to the
        /// pager specially.
        /// </summary>
        private void OnBeforeSortChange(BeforeSortChangeEventArgs e)
        {
            foreach (UltraGridColumn column in e.SortedColumns)
            {
                if (column.Band.Index != 0 || column.Header.Enabled == false)
                {
                    if (e.SortedColumns.Count > 1)
                    {
                        continue;
                    }
                    else
                    {
                        e.Cancel = true;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Drops every cached cell value and reloads visible rows from the pager. Data-loaded
        /// events are raised only when requested and not suppressed.
        /// </summary>
        private void ForceGridToRefreshCachedData(bool causeDataRefreshEvent)
        {
            if (_ultraDataSource != null)
            {
                _ultraDataSource.ResetCachedValues();
            }

            if (_grid.Rows != null)
            {
                _grid.Rows.Refresh(RefreshRow.ReloadData);
            }

            if (causeDataRefreshEvent && _ignoreGridDataRefreshed.Value == false)
            {
                FireGridDataLoadedEvent();
            }
        }

        /// <summary>
        /// Resets the cached values of the row just above the first visible row and of the last
        /// visible row, so the pager is asked for them again. For example, a first visible row at
        /// index 10 resets data-source row 9.
        /// </summary>
        private void Grid_AfterRowRegionScroll(object sender, RowScrollRegionEventArgs e)
        {
            RowScrollRegion activeRowScrollRegion = null;
            try
            {
                activeRowScrollRegion = _grid.ActiveRowScrollRegion;
                if (activeRowScrollRegion == null || activeRowScrollRegion.FirstRow == null)
                {
                    return;
                }

                if (activeRowScrollRegion.FirstRow.Band.Index == 0 && activeRowScrollRegion.FirstRow.Index > 0)
                {
                    _ultraDataSource.Rows[activeRowScrollRegion.FirstRow.Index - 1].ResetCachedValues();
                }

                if (activeRowScrollRegion.VisibleRows.Count > 0)
                {
                    var lastRow = activeRowScrollRegion.VisibleRows[activeRowScrollRegion.VisibleRows.Count - 1].Row;
                    if (lastRow.Band.Index == 0 && lastRow.Index >= 0 && lastRow.Index + 1 < _grid.Rows.Count)
                    {
                        _ultraDataSource.Rows[activeRowScrollRegion.VisibleRows[activeRowScrollRegion.VisibleRows.Count - 1].Row.Index].ResetCachedValues();
                    }
                }
            }
            catch (NullReferenceException ex)
            {
                // Records which objects were null in the exception's Data under "NullItems", then
                // rethrows with the original stack.
                var nullReferenceMessage = String.Empty;
                if (_grid == null)
                {
                    nullReferenceMessage += "_grid, ";
                }
                else if (_grid.Rows == null)
                {
                    nullReferenceMessage += "_grid.Rows, ";
                }

                if (activeRowScrollRegion != null)
                {
                    if (activeRowScrollRegion.FirstRow == null)
                    {
                        nullReferenceMessage += "activeRowScrollRegion.FirstRow, ";
                    }
                    else if (activeRowScrollRegion.FirstRow.Band == null)
                    {
                        nullReferenceMessage += "activeRowScrollRegion.FirstRow.Band, ";
                    }

                    if (activeRowScrollRegion.VisibleRows == null)
                    {
                        nullReferenceMessage += "activeRowScrollRegion.VisibleRows, ";
                    }
                }

                if (_ultraDataSource == null)
                {
                    nullReferenceMessage += "_ultraDataSource, ";
                }
                else if (_ultraDataSource.Rows == null)
                {
                    nullReferenceMessage += "_ultraDataSource.Rows, ";
                }

                ex.Data["NullItems"] = nullReferenceMessage;
                throw;
            }
        }

        /// <summary>
        /// Called when the grid is disposed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Grid_Disposed(object sender, EventArgs e)
        {
            // The view's pager is disposed together with the grid.
            if (_dataPager != null)
            {
                _dataPager.Dispose();
            }
        }
        #endregion
    }
}
