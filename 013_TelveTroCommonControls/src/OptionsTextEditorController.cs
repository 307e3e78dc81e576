/*
 * Turns an UltraTextEditor into a search box with an options menu: a drop-down button added to the
 * editor opens a context menu with recent searches, four match modes, a checkable search-fields
 * submenu and a reset-to-defaults item. The match mode is read from and written to the shared
 * client settings, so every instance sees the same value and refreshes its check marks each time
 * the menu opens. The search-fields submenu is filled from grid column descriptors and filter-by
 * DataRows. Each item keeps its source, which the selection properties, the default selection and
 * translation all read back. Bulk check changes run while a suspend flag is bound to true, so
 * SelectedSearchFieldsChanged is raised at most once, and only when the selection really differs.
 * A close timestamp lets a second click on the button close the menu instead of opening it again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.DataSharing;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using Infragistics.Win.UltraWinEditors;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Used to make the UltraTextEditor act like a navigation textbox
    /// </summary>
    internal class OptionsTextEditorController : IDisposable
    {
        public static string SearchFieldKeyValueName = "ItemID";
        private readonly DropDownEditorButton _editorButton;
        private readonly UltraTextEditor _ultraTextEditor;
        private readonly ContextMenuStrip _contextMenuStrip;
        private readonly ToolStripMenuItem _toolStripMenuItemFieldSearch;
        private readonly ToolStripMenuItem _toolStripMenuItemRecentSearch;
        private readonly ToolStripMenuItem _toolStripMenuItemExact;
        private readonly ToolStripMenuItem _toolStripMenuItemBeginsWith;
        private readonly ToolStripMenuItem _toolStripMenuItemEndsWith;
        private readonly ToolStripSeparator _toolStripSeperator;
        private readonly ToolStripMenuItem _toolStripMenuItemContains;
        private readonly ToolStripMenuItem _toolStripMenuResetToDefault;
        private bool _disposed;
        /// <summary>
        /// These three fields stay null until their properties are set; the property getters turn
        /// null into an empty sequence.
        /// </summary>
        private IEnumerable<GridColumnDescriptor> _additionalSearchFields;
        private IEnumerable<DataRow> _filterBySearchFields;
        private IEnumerable<string> _defaultCheckedItems;

        /// <summary>
        /// This is static and backed by the client settings, so a change made through one
        /// controller is picked up by every other controller the next time its menu opens.
        /// </summary>
        public static SearchStringOptions CurrentSearchStringOptions
        {
            get
            {
                return ClientSettings.Instance.MainAppSettings.CurrentSearchStringOption;
            }
            set
            {
                ClientSettings.Instance.MainAppSettings.CurrentSearchStringOption = value;
            }
        }

        /// <summary>
        /// Used to track the last time the menu was closed so it can appear like a combo button, if 
        /// you click once the menu disappears, but if you click twice the menu disappears and then reappears
        /// </summary>
        private DateTime _timeClosed = DateTime.Now;
        /// <summary>
        /// While this is bound to true, OnSelectedSearchFieldsChanged does nothing. Bulk updates
        /// then check and uncheck many items without one event per item.
        /// </summary>
        private readonly DynamicallyBindable<bool> _suspendSelectedSearchFieldsChanged = new DynamicallyBindable<bool>(false);

        /// <summary>
        /// The menu order is recent searches, a separator, Exact, BeginsWith, Contains, EndsWith, a
        /// separator, the search-fields submenu and reset. The last separator and the two items
        /// below it are hidden whenever the submenu is empty.
        /// </summary>
        public OptionsTextEditorController(UltraTextEditor ultraTextEditor)
        {
            _contextMenuStrip = new ContextMenuStrip();
            _toolStripMenuItemFieldSearch = new ToolStripMenuItem();
            _toolStripMenuItemRecentSearch = new ToolStripMenuItem();
            _toolStripMenuItemExact = InitializeSearchOptionMenuItem(SearchStringOptions.Exact);
            _toolStripMenuItemBeginsWith = InitializeSearchOptionMenuItem(SearchStringOptions.BeginsWith);
            _toolStripMenuItemEndsWith = InitializeSearchOptionMenuItem(SearchStringOptions.EndsWith);
            _toolStripMenuItemContains = InitializeSearchOptionMenuItem(SearchStringOptions.Contains);
            _toolStripSeperator = new ToolStripSeparator();
            _toolStripMenuResetToDefault = new ToolStripMenuItem();
            _contextMenuStrip.AutoSize = true;
            _contextMenuStrip.Items.AddRange(new ToolStripItem[]
                {
                    _toolStripMenuItemRecentSearch,
                    new ToolStripSeparator(),
                    _toolStripMenuItemExact,
                    _toolStripMenuItemBeginsWith,
                    _toolStripMenuItemContains,
                    _toolStripMenuItemEndsWith,
                    _toolStripSeperator,
                    _toolStripMenuItemFieldSearch,
                    _toolStripMenuResetToDefault,
                });
            _contextMenuStrip.Name = "_contextMenuStrip";
            _contextMenuStrip.Opening += ContextMenuStripOpening;
            _contextMenuStrip.Closing += ContextMenuStripClosing;

            if (_toolStripMenuItemRecentSearch.DropDown is ToolStripDropDownMenu)
            {
                ((ToolStripDropDownMenu)_toolStripMenuItemRecentSearch.DropDown).ShowImageMargin = false;
            }

            _toolStripMenuResetToDefault.Click += ResetToDefaultClick;
            // Both margins are hidden so the recent-search list shows plain text only.
            if (_toolStripMenuItemRecentSearch.DropDown is ToolStripDropDownMenu)
            {
                ((ToolStripDropDownMenu)_toolStripMenuItemRecentSearch.DropDown).ShowCheckMargin = false;
                ((ToolStripDropDownMenu)_toolStripMenuItemRecentSearch.DropDown).ShowImageMargin = false;
            }
            _toolStripMenuItemRecentSearch.AutoSize = true;
            _toolStripMenuItemRecentSearch.Name = "toolStripMenuItem2";

            _ultraTextEditor = ultraTextEditor;
            // The key must match the string tested in UltraTextEditorBeforeEditorButtonDropDown.
            // That handler cancels the button's own drop-down and shows the context menu instead.
            _editorButton = new DropDownEditorButton { Key = "NavigateClose", Text = string.Empty, Control = new Control() };
            _ultraTextEditor.ButtonsRight.Add(_editorButton);
            // Null text is drawn in dark gray so it reads as a hint rather than entered text.
            _ultraTextEditor.NullTextAppearance = new Infragistics.Win.Appearance { ForeColor = System.Drawing.Color.DarkGray };
            _ultraTextEditor.BeforeEditorButtonDropDown += UltraTextEditorBeforeEditorButtonDropDown;
        }

        private void ContextMenuStripClosing(object sender, ToolStripDropDownClosingEventArgs e)
        {
            // The handler for the button's drop-down compares against this time to tell a click
            // that closed the menu from a click that should open it.
            _timeClosed = DateTime.Now;
        }

        private void ResetToDefaultClick(object sender, EventArgs e)
        {
            SelectDefaultMenuItems();
        }

        /// <summary>
        /// The recent searches.
        /// </summary>
        public List<string> RecentSearches
        {
            get
            {
                // New items are inserted at index 0, so this list runs newest first.
                return _toolStripMenuItemRecentSearch.DropDownItems.Cast<ToolStripItem>().Select(item => item.Text).ToList();

            }
            set
            {
                // Existing items are not cleared, and a null value leaves the menu unchanged.
                if (value != null)
                {
                    // List.Reverse works in place, so the caller's list is reordered. Because each
                    // string is then inserted at the top, the menu ends in the original order:
                    // ["a","b","c"] is reversed to ["c","b","a"], and inserting each at the top
                    // gives a, b, c.
                    value.Reverse();
                    value.ForEach(AddRecentSearchString);
                }
            }
        }

        /// <summary>
        /// Occurs when the search option is changed
        /// </summary>
        public event EventHandler SearchOptionChanged;

        public event EventHandler<DataEventArgs<string>> RecentSearchSelected;

        public event EventHandler SelectedSearchFieldsChanged;

        /// <summary>
        /// A bulk update that is suspended reports its change itself once it is done, so returning
        /// here loses nothing.
        /// </summary>
        protected virtual void OnSelectedSearchFieldsChanged(EventArgs e)
        {
            if (_suspendSelectedSearchFieldsChanged.Value)
            {
                return;
            }
            SelectedSearchFieldsChanged?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerable<DataColumnDescriptor> SelectedAdditionalSearchFields
        {
            get
            {
                // This is a lazy query over the live menu items, so each enumeration reflects the
                // check marks at that moment.
                return SearchFieldMenuItems.Where(m => m.Checked && m.GridColumnDescriptor != null).Select(m => m.GridColumnDescriptor.DataColumnDescriptor);
            }
        }

        public IEnumerable<DataRow> SelectedFilterBySearchFieldsFilterByRows
        {
            get
            {
                return SearchFieldMenuItems.Where(m => m.Checked && m.FilterByRow != null).Select(m => m.FilterByRow);
            }
        }

        /// <summary>
        /// Column fields come first, then filter rows, each group in menu order. Change detection
        /// compares two of these lists element by element.
        /// </summary>
        public IList<SelectedSearchField> SelectedSearchFields
        {
            get
            {
                // The filter rows must hold an int in FilterBaseTypeID and a string in
                // LookupDisplayMember, or these casts throw.
                return SelectedAdditionalSearchFields.Select(f => new SelectedSearchField(f.ColumnName)).Concat(
                    SelectedFilterBySearchFieldsFilterByRows.Select(row => new SelectedSearchField((int)row["FilterBaseTypeID"], (string)row["LookupDisplayMember"]))).ToList();
            }
            set
            {
                // A null value is treated as empty, which unchecks every search field.
                if (value == null) { value = new SelectedSearchField[]{}; }
                // This snapshot is compared with the result after the loop, so the event is raised
                // once and only when the selection really changed.
                var originalSearchFields = SelectedSearchFields;
                using (_suspendSelectedSearchFieldsChanged.BoundTo(true))
                {
                    foreach (var menuItem in SearchFieldMenuItems)
                    {
                        var result = false;
                        var searchDescriptor = menuItem.GridColumnDescriptor;
                        var filterByRow = menuItem.FilterByRow;
                        if (searchDescriptor != null)
                        {
                            // Column items are matched on the column name alone.
                            result = value.Any(s => s.ColumnKey == searchDescriptor.DataColumnDescriptor.ColumnName);
                        }
                        else if (filterByRow != null)
                        {
                            // Filter items must match on both values. object.Equals compares the
                            // boxed values, so the types must agree as well as the values.
                            result = value.Any(
                                s => Equals(s.FilterBaseTypeID, filterByRow["FilterBaseTypeID"]) &&
                                     Equals(s.LookupDisplayMember, filterByRow["LookupDisplayMember"]));
                        }
                        // Items that have neither a descriptor nor a row always end up unchecked.
                        menuItem.Checked = result;
                    }
                }
                var newSearchFields = SelectedSearchFields;
                if (!originalSearchFields.SequenceEqual(newSearchFields))
                {
                    OnSelectedSearchFieldsChanged(EventArgs.Empty);
                }
            }
        }
        
        /// <summary>
        /// The name is built from the text. Adding a string that is already listed removes the old
        /// item and puts it back at the top, so each text appears once, most recent first. The list
        /// has no size limit.
        /// </summary>
        public void AddRecentSearchString(string recentSearchString)
        {
            if (string.IsNullOrEmpty(recentSearchString))
            {
                return;
            }
            var key = "recentSearchMenuItem_" + recentSearchString;
            // RemoveByKey does nothing when no item has this name.
            _toolStripMenuItemRecentSearch.DropDownItems.RemoveByKey(key);
            var recentSearchItem = new ToolStripMenuItem()
            {
                Name = key,
                Size = new System.Drawing.Size(152, 22),
                Text = recentSearchString
            };
            // Each recent item raises RecentSearchSelected with its own text.
            recentSearchItem.Click += RecentSearchMenuItemClick;
            _toolStripMenuItemRecentSearch.DropDownItems.Insert(0, recentSearchItem);
        }

        private void RecentSearchMenuItemClick(object sender, EventArgs e)
        {
            var menuItem = (ToolStripMenuItem)sender;
            var evt = RecentSearchSelected;
            if (menuItem != null && evt != null)
            {
                evt(this, new DataEventArgs<string>(menuItem.Text));

            }            
        }

        /// <summary>
        /// CheckOnClick flips the check before Click is raised. SearchOptionMenuItemClick then sets
        /// every option's check from the chosen value, so a click on the checked item leaves it
        /// checked and the four items act like radio buttons.
        /// </summary>
        private ToolStripMenuItem InitializeSearchOptionMenuItem(SearchStringOptions searchStringOptions)
        {
            var menuItem = new SearchOptionToolStripMenuItem
            {
                CheckOnClick = true,
                SearchStringOptions = searchStringOptions
            };

            menuItem.Click += SearchOptionMenuItemClick;
            return menuItem;
        }

        private void SearchOptionMenuItemClick(object sender, EventArgs e)
        {
            var menuItem = (SearchOptionToolStripMenuItem)sender;
            if (menuItem != null) UpdateOptions(menuItem.SearchStringOptions);
        }

        /// <summary>
        /// The setting is stored before the check marks are redrawn and before listeners are told,
        /// so handlers of SearchOptionChanged already read the new value.
        /// </summary>
        private void UpdateOptions(SearchStringOptions searchStringOptions)
        {
            CurrentSearchStringOptions = searchStringOptions;
            UpdateMenuOptions(searchStringOptions);
            SearchOptionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateMenuOptions(SearchStringOptions searchStringOptions)
        {
            // The count includes separators, but a separator is only added after other items, so
            // an empty submenu really has no entries.
            var visible = _toolStripMenuItemFieldSearch.DropDownItems.Count > 0;
            _toolStripSeperator.Visible = visible;
            _toolStripMenuItemFieldSearch.Visible = visible;
            _toolStripMenuResetToDefault.Visible = visible;
            _toolStripMenuItemExact.Checked = searchStringOptions == SearchStringOptions.Exact;
            _toolStripMenuItemBeginsWith.Checked = searchStringOptions == SearchStringOptions.BeginsWith;
            _toolStripMenuItemContains.Checked = searchStringOptions == SearchStringOptions.Contains;
            _toolStripMenuItemEndsWith.Checked = searchStringOptions == SearchStringOptions.EndsWith;
        }

        /// <summary>
        /// The options are refreshed on every opening because another controller may have changed
        /// the shared setting since this menu was last shown.
        /// </summary>
        private void ContextMenuStripOpening(object sender, EventArgs e)
        {
            UpdateMenuOptions(CurrentSearchStringOptions);
        }

        private void UltraTextEditorBeforeEditorButtonDropDown(object sender, BeforeEditorButtonDropDownEventArgs e)
        {
            // Only this controller's button is handled; other buttons on the editor drop down as
            // usual.
            if (e.Button.Key == "NavigateClose")
            {
                // The editor's own drop-down is always cancelled; the context menu replaces it.
                e.Cancel = true;
                // A click within 250 ms of the menu closing is taken as the click that closed it,
                // so the menu stays closed and the button works as a toggle.
                if ((DateTime.Now - _timeClosed).TotalMilliseconds < 250) return;
                // BeginInvoke shows the menu after the current event finishes. The point
                // right-aligns the menu with the editor, just below it, in the parent's
                // coordinates. For example, an editor at (10,20) that is 200 wide and 24 high with
                // a 150-wide menu gives (60,44) before it is turned into screen coordinates.
                _ultraTextEditor.BeginInvoke(new MethodInvoker(() => 
                    _contextMenuStrip.Show(_ultraTextEditor.Parent.PointToScreen(
                        new System.Drawing.Point(_ultraTextEditor.Location.X + _ultraTextEditor.Width - _contextMenuStrip.Width,
                            _ultraTextEditor.Location.Y + _ultraTextEditor.Height)))));
            }
        }

        /// <summary>
        /// This item carries the match mode it stands for, so one click handler serves all four
        /// options.
        /// </summary>
        private class SearchOptionToolStripMenuItem : ToolStripMenuItem
        {
            public SearchStringOptions SearchStringOptions { get; set; }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Handlers are detached from every item the controller wired up. Disposing the context
        /// menu then disposes the items it owns.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                if (_toolStripMenuItemExact != null)
                    _toolStripMenuItemExact.Click -= SearchOptionMenuItemClick;

                if (_toolStripMenuItemBeginsWith != null)
                    _toolStripMenuItemBeginsWith.Click -= SearchOptionMenuItemClick;

                if (_toolStripMenuItemEndsWith != null)
                    _toolStripMenuItemEndsWith.Click -= SearchOptionMenuItemClick;

                if (_toolStripMenuItemContains != null)
                    _toolStripMenuItemContains.Click -= SearchOptionMenuItemClick;

                if (_toolStripMenuResetToDefault != null)
                    _toolStripMenuResetToDefault.Click -= ResetToDefaultClick;

                if (_ultraTextEditor != null)
                    _ultraTextEditor.BeforeEditorButtonDropDown -= UltraTextEditorBeforeEditorButtonDropDown;

                // Every recent-search entry is a ToolStripMenuItem, as AddRecentSearchString
                // creates them.
                foreach (ToolStripMenuItem item in _toolStripMenuItemRecentSearch.DropDownItems)
                    item.Click -= RecentSearchMenuItemClick;


                // The submenu can hold separators, so items are walked as ToolStripItem. Only
                // search-field items have the check-state handler.
                foreach (ToolStripItem item in _toolStripMenuItemFieldSearch.DropDownItems)
                {
                    item.Click -= SearchFieldToolStripMenuItemClicked;
                    if (item is SearchFieldToolStripMenuItem)
                        ((SearchFieldToolStripMenuItem)item).CheckStateChanged -= SearchFieldToolStripMenuItemCheckStateChanged;
                }

                _editorButton.Dispose();

                if (_contextMenuStrip != null)
                {
                    _contextMenuStrip.Opening -= ContextMenuStripOpening;
                    _contextMenuStrip.Closing -= ContextMenuStripClosing;
                    _contextMenuStrip.Dispose();
                }
            }
            _disposed = true;
        }

        [NotNull]
        public IEnumerable<GridColumnDescriptor> AdditionalSearchFields
        {
            // This never returns null, so callers can enumerate it directly.
            get { return _additionalSearchFields ?? Enumerable.Empty<GridColumnDescriptor>(); }
            set
            {                
                _additionalSearchFields = value;
                // Items are appended to the submenu. To replace the fields rather than add to
                // them, call ClearSearchFieldMenuItems first.
                AddAdditionalSearchFieldsToMenu(value);
            }
        }

        internal IEnumerable<SearchFieldToolStripMenuItem> SearchFieldMenuItems
        {
            get
            {
                return _toolStripMenuItemFieldSearch.DropDownItems.OfType<SearchFieldToolStripMenuItem>();
            }
        }

        private void AddAdditionalSearchFieldsToMenu(IEnumerable<GridColumnDescriptor> value)
        {
            // The check margin is shown because search fields are toggled with check marks.
            if (_toolStripMenuItemFieldSearch.DropDown is ToolStripDropDownMenu)
            {
                ((ToolStripDropDownMenu)_toolStripMenuItemFieldSearch.DropDown).ShowImageMargin = false;
                ((ToolStripDropDownMenu)_toolStripMenuItemFieldSearch.DropDown).ShowCheckMargin = true;
            }
            var checkedItems = new List<SearchFieldToolStripMenuItem>();
            var glossary = GlossaryTerms.Instance;
            // Columns that do not support search or have no label are skipped. The rest are added
            // in the given order, with translated labels.
            foreach (var gridColumnDescriptor in value)
            {
                //Don't show search fields with an empty label
                if (!gridColumnDescriptor.SupportsSearch || string.IsNullOrEmpty(gridColumnDescriptor.Label))
                {
                    continue;
                }

                var searchMenuItem = new SearchFieldToolStripMenuItem(glossary.Translate(gridColumnDescriptor.Label))
                {
                    CheckOnClick = true,
                    GridColumnDescriptor = gridColumnDescriptor
                };

                _toolStripMenuItemFieldSearch.DropDownItems.Add(searchMenuItem);
                searchMenuItem.Click += SearchFieldToolStripMenuItemClicked;
                searchMenuItem.CheckStateChanged += SearchFieldToolStripMenuItemCheckStateChanged;
                                                                
            }
            foreach (var item in checkedItems)
            {
                item.Checked = true;
            }
        }

        /// <summary>
        /// Each single toggle made by the user reports a change at once. Bulk updates suppress this
        /// through the suspend flag.
        /// </summary>
        private void SearchFieldToolStripMenuItemCheckStateChanged(object sender, EventArgs e)
        {
            OnSelectedSearchFieldsChanged(EventArgs.Empty);
        }

        /// <summary>
        /// The submenu closes on a click, so it is opened again to let the user toggle several
        /// fields in a row.
        /// </summary>
        private void SearchFieldToolStripMenuItemClicked(object sender, EventArgs e)
        {
            _toolStripMenuItemFieldSearch.ShowDropDown();
        }

        internal class SearchFieldToolStripMenuItem : ToolStripMenuItem
        {
            /// <summary>
            /// This guard makes a repeated Dispose call return before reaching the base class
            /// again.
            /// </summary>
            private bool _disposed;

            public SearchFieldToolStripMenuItem(string s) : base(s) { }

            [CanBeNull]
            public GridColumnDescriptor GridColumnDescriptor { get; set; }

            [CanBeNull]
            public DataRow FilterByRow { get; set; }

            protected override void Dispose(bool disposing)
            {
                if (_disposed) return;
                _disposed = true;
                base.Dispose(disposing);
            }
        }

        public IEnumerable<DataRow> FilterBySearchFields
        {
            get { return _filterBySearchFields ?? Enumerable.Empty<DataRow>(); }
            set
            {
                _filterBySearchFields = value;
                AddFilterByMenuItems(value);
            }
        }

        /// <summary>
        /// A separator goes in front of the first row only when the submenu already has items, so
        /// filter rows sit below the column fields. Count() enumerates the sequence once before the
        /// loop.
        /// </summary>
        private void AddFilterByMenuItems(IEnumerable<DataRow> filterBySearchFields)
        {
            var glossary = GlossaryTerms.Instance;
            var firstRowSeen = false;
            var menuItems = new List<ToolStripItem>(filterBySearchFields.Count());
            foreach (var row in filterBySearchFields)
            {
                if (!firstRowSeen)
                {
                    firstRowSeen = true;
                    if (_toolStripMenuItemFieldSearch.DropDownItems.Count > 0)
                    {
                        //add a separator
                        _toolStripMenuItemFieldSearch.DropDownItems.Add(new ToolStripSeparator());
                    }
                }
                // Rows whose description is null, not a string or empty get no menu item.
                var menuText = row["FilterLineTypeDescription"] as string;
                if (!string.IsNullOrEmpty(menuText))
                {
                    var menuItem = new SearchFieldToolStripMenuItem(glossary.Translate((string)row["FilterLineTypeDescription"]))
                    {
                        FilterByRow = row,
                        CheckOnClick = true,
                    };
                    menuItem.Click += SearchFieldToolStripMenuItemClicked;
                    menuItem.CheckStateChanged += SearchFieldToolStripMenuItemCheckStateChanged;
                    menuItems.Add(menuItem);
                }
            }
            // All filter items are added in one call, after the separator.
            _toolStripMenuItemFieldSearch.DropDownItems.AddRange(menuItems.ToArray());
        }

        /// <summary>
        /// Afterwards the submenu, its separator and reset are hidden at the next opening, because
        /// the item count is zero.
        /// </summary>
        internal void ClearSearchFieldMenuItems()
        {
            _toolStripMenuItemFieldSearch.DropDownItems.Clear();
        }

        public string SearchEntityName { get; set; }

        /// <summary>
        /// Defaults come from two sources. Filter rows whose "description" value equals a name in
        /// DefaultCheckedMenuItems are selected, and so are searchable columns marked
        /// DefaultSearchField. Every other field is unchecked.
        /// </summary>
        internal void SelectDefaultMenuItems()
        {
            var filterBySearchFields = FilterBySearchFields.Join(DefaultCheckedMenuItems, row => row["description"],
                                                               defaultCheckedMenuItem => defaultCheckedMenuItem,
                                                               (row, defaultCheckedMenuItem) => row);
            // DataRow does not override Equals, so a menu item matches only if it holds the very
            // same row instance that FilterBySearchFields returns.
            var menuItemsToSelect = SearchFieldMenuItems.Where(menuItem => menuItem.FilterByRow != null)
                .Join(filterBySearchFields, menuItem => menuItem.FilterByRow, defaultFilterByRow => defaultFilterByRow,
                      (menuItem, defaultFilterByRow) => menuItem);

            var additionalMenuItemsToSelect = AdditionalSearchFields.Where(
                searchField => searchField.SupportsSearch && searchField.DefaultSearchField)
                .Select(searchField => searchField.DataColumnDescriptor);

            // Column items are matched on their DataColumnDescriptor using that type's default
            // equality.
            var menuItemsToCheckSelected = SearchFieldMenuItems.Where(menuItem => menuItem.GridColumnDescriptor != null)
                .Join(additionalMenuItemsToSelect, menuItem => menuItem.GridColumnDescriptor.DataColumnDescriptor, defaultDescriptor => defaultDescriptor,
                      (menuItem, defaultDescriptor) => menuItem);

            // These queries are lazy and run inside the loops below. They key on rows and
            // descriptors, not on Checked, so unchecking everything first does not change what
            // they select.
            var originalSearchFields = SelectedSearchFields;
            using (_suspendSelectedSearchFieldsChanged.BoundTo(true))
            {
                foreach (var menuItem in SearchFieldMenuItems)
                {
                    menuItem.Checked = false;
                }
                foreach (var menuItem in menuItemsToCheckSelected)
                {
                    menuItem.Checked = true;
                }
                foreach (var menuItem in menuItemsToSelect)
                {
                    menuItem.Checked = true;
                }
            }
            var newlySelectedSearchFields = SelectedSearchFields;
            // One event at most is raised for the whole reset, and only if the selection differs
            // from before.
            if (!originalSearchFields.SequenceEqual(newlySelectedSearchFields))
            {
                OnSelectedSearchFieldsChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// These names are compared with each filter row's "description" value in
        /// SelectDefaultMenuItems.
        /// </summary>
        public IEnumerable<string> DefaultCheckedMenuItems
        {
            get { return _defaultCheckedItems ?? Enumerable.Empty<string>(); }
            set
            {
                _defaultCheckedItems = value;
            }
        }

        public bool ShowIdAndSort { get; set; }

        /// <summary>
        /// The fixed items take their text from the resource strings. Each search-field item is
        /// translated again from its source label or from its row's description, so a change of
        /// language also reaches items that already exist.
        /// </summary>
        internal void PerformTranslation()
        {
            _toolStripMenuItemExact.Text = ControlStrings.SearchOptions_ExactMenu;
            _toolStripMenuItemBeginsWith.Text = ControlStrings.SearchOptions_BeginsWithMenu;
            _toolStripMenuItemEndsWith.Text = ControlStrings.SearchOptions_EndsWithMenu;
            _toolStripMenuItemContains.Text = ControlStrings.SearchOptions_ContainsMenu;
            _toolStripMenuItemFieldSearch.Text = ControlStrings.SearchOptions_SearchFieldsMenu;
            _toolStripMenuResetToDefault.Text = ControlStrings.SearchOptions_RestoreDefaultsMenu;
            _toolStripMenuItemRecentSearch.Text = ControlStrings.SearchOptions_RecentSearchesMenu;

            var glossary = GlossaryTerms.Instance;
            foreach (var menuItem in SearchFieldMenuItems)
            {
                var descriptor = menuItem.GridColumnDescriptor;
                var filterByRow = menuItem.FilterByRow;
                if (descriptor != null)
                {
                    menuItem.Text = glossary.Translate(descriptor.Label);
                }
                else if (filterByRow != null)
                {
                    menuItem.Text = glossary.Translate(Convert.ToString(filterByRow["FilterLineTypeDescription"], Formatter.CurrentCulture));
                }                
            }
        }
    }
}
