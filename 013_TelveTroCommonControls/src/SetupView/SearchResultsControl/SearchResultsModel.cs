/*
 * Holds the state behind a search results grid and drives its data pager. Initialize reads the
 * column descriptors, picks the key and join columns, and builds one of several pager kinds
 * depending on the work item's parent, a supplied binding source and a row limit. Event-broker
 * handlers for filter changes, saves, deletes and undo update the current selection key and the
 * saved-key list, then call Populate. Unless it is blocked, Populate raises Populated and pushes a
 * rebuilt expression or search terms into the pager before refreshing it. Selection and
 * double-click calls from the view are republished as work-item events, and sorting can be
 * redirected through a custom-sorting event.
 */
namespace TelveTro.Common.Controls.SetupView.SearchResultsControl
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Windows.Forms;
    using Controls;
    using Filters;
    using DataService.DataPaging;
    using TypedDataSets;
    using TelveTro.Common.Model.SetupView.SearchResultsControl;
    using DataService;
    using Grid;
    using JetBrains.Annotations;
    using Microsoft.Practices.CompositeUI;
    using Microsoft.Practices.CompositeUI.EventBroker;
    using Microsoft.Practices.CompositeUI.Utility;
    using Models;
    using TelveTro.Common.SetupView;

    /// <summary>
    /// The constructor sets the starting selection mode. Initialize must run before Populate does
    /// anything, because until then no pager exists and Populate returns early.
    /// </summary>
    public class SearchResultsModel : ModelBase, ISearchResultsModel
    {
        /// <summary>
        /// Bundles everything Initialize consumes. ColumnDescriptors must be non-null because
        /// Initialize reads its length; an empty array is replaced by a single key column built
        /// from the entity's primary key.
        /// </summary>
        public class InitializeParameters
        {
            public ICommonDataService DataService { get; set; }
            public CommonEntityBase Entity { get; set; }
            public BindingSource BindingSource { get; set; }
            public Expression CustomExpression { get; set; }
            public Expression SimplifiedExpression { get; set; }
            public FieldReference SimplifiedJoinField { get; set; }
            /// <summary>
            /// Passed only to the NonCachedDataPager constructions.
            /// </summary>
            public string PermanentFilter { get; set; }
            public GridColumnDescriptor[] ColumnDescriptors { get; set; }
            public bool DefaultCaptions { get; set; }
            public string DefaultSortColumn { get; set; }
            public bool DefaultSortColumnDescending { get; set; }
            /// <summary>
            /// When set, and no binding source is given at top level, Initialize picks
            /// LimitedDataPager with this row cap.
            /// </summary>
            public int? LimitResultSet { get; set; }
        }
        /// <summary>
        /// True only while OnDeleted raises Deleted; CanSelectionChange then returns true without
        /// publishing CabSelectionChanging.
        /// </summary>
        private bool _inOnDeleted;
        /// <summary>
        /// Set through the UberDataSet state property and read only when Initialize builds a child
        /// pager over the entity's table.
        /// </summary>
        private DataSet _uberDataSet;
        private ItemSelectionActivationOptions _itemSelectionActivationOptions;
        private ItemSelectionOptions _itemSelectionOptions;
        /// <summary>
        /// Selection options reapplied on every filter change; the constructor switches it to
        /// AlwaysReselectLast for combo-list behaviour.
        /// </summary>
        private ItemSelectionOptions _filterChangedItemSelectionOptions = ItemSelectionOptions.PersistRowSelection;
        private int? _itemSelectionIndex;
        /// <summary>
        /// Keys of records saved while FilterRecordAfterSave is false. They are handed to the pager
        /// and the expression builder, and cleared on each filter change.
        /// </summary>
        private readonly List<object> _savedKeyValues;
        private IDataPager _dataPager;
        private object _currentSelectionKey;
        private string _gridSettingName;
        /// <summary>
        /// Populate does nothing while this is false; it starts false and changes only through
        /// AllowPopulateToHappen.
        /// </summary>
        private bool _allowPopulateToHappen;
        private bool _disposed;
        /// <summary>
        /// Set by the restore notification, then consumed and reset by the next filter change.
        /// </summary>
        private bool _searchFilterRestored;
        /// <summary>
        /// Key remembered from a memento selection. It becomes the selection key on the next filter
        /// change if a restore was announced and the filter brings no default key; it is then
        /// cleared.
        /// </summary>
        private Object _mementoSelectedItem;
        private readonly bool _usedByDropDown;
        private readonly bool _behaveLikeComboList;
        /// <summary>
        /// Join column for filter results. Initialize sets it from an IsJoinOnValue column,
        /// otherwise from the first key column. IsItemInCurrentFilter and BuildDataExpression both
        /// dereference it.
        /// </summary>
        private DataColumnDescriptor _tableKeyToJoinOnColumnDescriptor;
        private Expression _customExpression;

        /// <summary>
        /// Published by CanSelectionChange; a subscriber can set Cancel to veto moving to the new
        /// key.
        /// </summary>
        [EventPublication("Search result selection changing", PublicationScope.WorkItem)]
        public event EventHandler<DataCancelEventArgs<object>> CabSelectionChanging;
        /// <summary>
        /// Carries the new key and, when given, the row; it is not raised while the pager is
        /// building its index.
        /// </summary>
        [EventPublication("Search result selection changed", PublicationScope.WorkItem)]
        public event EventHandler<DataEventArgs<Tuple<object, object>>> CabSelectionChanged;
        [EventPublication("Search result double clicked", PublicationScope.WorkItem)]
        public event EventHandler CabDoubleClicked;
        /// <summary>
        /// Raised when a pager asks how to sort by a column; a handler may supply replacement sort
        /// columns.
        /// </summary>
        [EventPublication("Search results custom sorting", PublicationScope.WorkItem)]
        public event EventHandler<CustomSortingEventArgs>  CabCustomSorting;
        /// <summary>
        /// Any context in which deletion of a row in a table will cause this table to change. 
        /// We must cancel any edits to this table because they will violate integrity after 
        /// a deletion of this table's record.
        /// </summary>
        public event EventHandler Deleted;

        /// <summary>
        /// Any context in which addition of a row in a table will cause this table to change. 
        /// We must cancel any edits to this table because they will violate integrity after 
        /// a deletion of this table's record.
        /// </summary>
        public event EventHandler Added;

        /// <summary>
        /// Raised when the current changes of this table are to be cancelled.
        /// </summary>
        public event EventHandler Undo;

        /// <summary>
        /// Raised when the current table is Saved.
        /// </summary>
        public event EventHandler<DataEventArgs<Object>> Saved;

        /// <summary>
        /// Raised when ALL save actions are complete.
        /// </summary>
        public event EventHandler<DataEventArgs<Object>> AllSaveActionsComplete;

        /// <summary>
        /// Marks the coming filter change as a restore, so OnSearchFilterChanged may reuse the
        /// memento key instead of the filter's default.
        /// </summary>
        [EventSubscription("Search filter filter will be restored")]
        public void OnSearchFilterFilterWillBeRestored(object sender, EventArgs e)
        {
            _searchFilterRestored = true;
        }

        /// <summary>
        /// Resets per-filter state and repopulates. Example: with combo-list behaviour, a null
        /// DefaultKeyValue and no pending restore, the selection key is left unchanged; a plain
        /// grid would instead set it to null.
        /// </summary>
        [EventSubscription("Search filter changed")]
        public void OnSearchFilterChanged(object sender, ApplyFilterEventArgs e)
        {
            // Saved keys belong to the previous filter, so they are dropped before the new filter
            // is stored.
            SavedKeyValues.Clear();
            CurrentFilter = e;

            if (e.DefaultKeyValue == null && _searchFilterRestored && _mementoSelectedItem != null)
            {
                CurrentSelectionKey = _mementoSelectedItem;
            }
            else if (!_behaveLikeComboList || e.DefaultKeyValue != null)
            {
                // No reason to set the current selection key if there is no
                // default key value on a combo list.
                CurrentSelectionKey = e.DefaultKeyValue;
            }

            // Index and options return to the filter-change defaults. Drop-down use sets
            // activation to UseDefault, other use to KeepSelected.
            ItemSelectionIndex = null;
            ItemSelectionOptions = _filterChangedItemSelectionOptions;
            ItemSelectionActivationOptions = _usedByDropDown ? ItemSelectionActivationOptions.UseDefault : ItemSelectionActivationOptions.KeepSelected;
            // Both restore markers are one-shot and are cleared before Populate runs.
            _mementoSelectedItem = null;
            _searchFilterRestored = false;
            Populate();
        }

        [EventSubscription("Deleted item")]
        public void OnDeleted(object sender, EventArgs e)
        {
            // The flag is reset in finally, so an exception from a Deleted handler cannot leave
            // CanSelectionChange bypassing the veto event.
            try
            {
                _inOnDeleted = true;
                if (Deleted != null)
                {
                    Deleted(this, EventArgs.Empty);
                }
            }
            finally
            {
                _inOnDeleted = false;
            }
        }

        [EventSubscription("Added item")]
        public void OnAdded(object sender, DataEventArgs<DataRow> e)
        {
            if (Added != null)
            {
                Added(this, EventArgs.Empty);
            }
        }

        [EventSubscription("Undo item changes")]
        public void OnUndo(object sender, EventArgs e)
        {
            if (Undo != null)
            {
                Undo(this, EventArgs.Empty);
            }
        }

        [EventSubscription("Saved item")]
        public void OnSaved(object sender, SavedEventArgs e)
        {
            // Acts only when reloading is not deferred. With ReloadAfterAllSaveActionsComplete
            // true, the key adjustment and event happen in OnAllSavedActionsComplete instead, so
            // exactly one of the two handlers acts in each mode.
            if (ReloadAfterAllSaveActionsComplete) return;
            AdjustCurrentSelectionKeyAfterSave(e.KeyValue);

            if (Saved != null)
            {
                Saved(this, new DataEventArgs<object>(e.KeyValue));
            }
        }

        [EventSubscription("All save actions complete")]
        public void OnAllSavedActionsComplete(object sender, SavedEventArgs e)
        {
            // Mirror of OnSaved's guard: this handler acts only in deferred-reload mode.
            if (!ReloadAfterAllSaveActionsComplete) return;
            AdjustCurrentSelectionKeyAfterSave(e.KeyValue);

            if (AllSaveActionsComplete != null)
            {
                AllSaveActionsComplete(this, new DataEventArgs<object>(e.KeyValue));
            }
        }

        /// <summary>
        /// Makes the saved record the current selection. When FilterRecordAfterSave is false, the
        /// key is also appended to SavedKeyValues unless an equal key is already there; for
        /// example, saving key 7 twice leaves one entry.
        /// </summary>
        private void AdjustCurrentSelectionKeyAfterSave(object recordKey)
        {
            if (!FilterRecordAfterSave && SavedKeyValues.FindIndex(item => item.Equals(recordKey)) == -1)
            {
                SavedKeyValues.Add(recordKey);
            }
            CurrentSelectionKey = recordKey;
        }

        /// <summary>
        /// When true, saved keys are not collected into SavedKeyValues; only the selection key
        /// follows the save.
        /// </summary>
        public bool FilterRecordAfterSave { get; set; }

        [EventSubscription("Search results get current selection key")]
        public void OnSearchResultsGetCurrentSelectionKey(object sender, DataRequestEventArgs<object> e)
        {
            e.Data = CurrentSelectionKey;
        }
 
        /// <summary>
        /// Stores the item and repopulates; BuildDataExpression passes it to the expression builder
        /// as OnTheFlyKeyValue.
        /// </summary>
        [EventSubscription("Prepare for on the fly operation")]
        public void OnCabPrepareForOnTheFlyOperation(object sender, DataEventArgs<object> e)
        {
            OnTheFlyItem = e.Data;
            Populate();
        }

        /// <summary>
        /// Selects the key now and also remembers it for a following restored filter change.
        /// </summary>
        [EventSubscription("Memento select item")]
        public void OnCabMementoSelectItem(object sender, DataEventArgs<object> e)
        {
            CurrentSelectionKey = e.Data;
            _mementoSelectedItem = e.Data;
        }

        /// <summary>
        /// After an undo, UpdateOnSave selection is downgraded to PersistRowSelection; other
        /// options are left as they are.
        /// </summary>
        [EventSubscription("Undone item changes")]
        public void OnEnterCancelUndone(object sender, EventArgs e)
        {
            if (ItemSelectionOptions == ItemSelectionOptions.UpdateOnSave)
            {
                ItemSelectionOptions = ItemSelectionOptions.PersistRowSelection;
            }
        }

        /// <summary>
        /// Combo-list mode uses AlwaysReselectLast both now and after every filter change.
        /// Otherwise rows persist their selection, and filter changes keep the field's
        /// PersistRowSelection default.
        /// </summary>
        public SearchResultsModel(bool usedByDropDown, bool behaveLikeComboList = false)
        {
            _usedByDropDown = usedByDropDown;
            _behaveLikeComboList = behaveLikeComboList;
            _savedKeyValues = new List<object>();

            if(_behaveLikeComboList)
            {
                ItemSelectionOptions = ItemSelectionOptions.AlwaysReselectLast;
                FilterChangedItemSelectionOptions = ItemSelectionOptions.AlwaysReselectLast;
            }
            else
            {
                ItemSelectionOptions = ItemSelectionOptions.PersistRowSelection;
            }
            ItemSelectionActivationOptions = ItemSelectionActivationOptions.KeepSelected;
        }

        /// <summary>
        /// Write-only and filled from work-item state. Null is rejected, so a child Initialize has
        /// a data set to take its table from.
        /// </summary>
        [State("topic://EnterCancelControl/uberdataset")]
        public DataSet UberDataSet
        {
            set
            {
                if(value == null)
                {
                    throw new ArgumentNullException("value","cannot be null");
                }
                _uberDataSet = value;
            }
        }

        /// <summary>
        /// Initialize and Populate test whether this is a SetupViewWorkItemBase, to choose a pager
        /// and to find the filter view.
        /// </summary>
        [ServiceDependency]
        public WorkItem WorkItem { get; set; }

        public ItemSelectionActivationOptions ItemSelectionActivationOptions
        {
            get { return _itemSelectionActivationOptions; }
            set { _itemSelectionActivationOptions = value; }
        }
        public ItemSelectionOptions ItemSelectionOptions
        {
            get { return _itemSelectionOptions; }
            set { _itemSelectionOptions = value; }
        }

        [DefaultValue(ItemSelectionOptions.PersistRowSelection)]
        public ItemSelectionOptions FilterChangedItemSelectionOptions
        {
            get { return _filterChangedItemSelectionOptions; }
            set { _filterChangedItemSelectionOptions = value; }
        }
        public int? ItemSelectionIndex
        {
            get { return _itemSelectionIndex; }
            set { _itemSelectionIndex = value; }
        }
        public Expression SystemFilter { get; set; }
        public Expression ShortcutFilter { get; set; }
        public CommonEntityBase Entity { get; private set; }
        /// <summary>
        /// Exposes the list instance itself, so callers share the same collection the model clears
        /// and appends to.
        /// </summary>
        public List<object> SavedKeyValues { get { return _savedKeyValues;} }
        public object OnTheFlyItem { get; set; }
        public string DefaultSortColumn { get; set; }
        public bool DefaultSortColumnDescending { get; set; }
        /// <summary>
        /// When true, BuildDataExpression restricts results to primary key 0 while no filter row
        /// has content.
        /// </summary>
        public bool ForceEmptyListWithNoActiveFilter { get; set; }

        /// <summary>
        /// Must run after WorkItem and, for child views, UberDataSet are set. Records settings,
        /// derives key and join columns, checks the simplified-expression pairing, then builds the
        /// pager.
        /// </summary>
        public void Initialize(InitializeParameters initializeParameters)
        {
            Entity = initializeParameters.Entity;

            // With no columns configured but a known primary key, a single proportional key column
            // labelled with the key name is made, so the grid and pager still have a key.
            if (initializeParameters.ColumnDescriptors.Length == 0 && !string.IsNullOrEmpty(Entity.PrimaryKeyName))
            {
                var primaryKeyDataColumnDescriptor = Entity.ColumnDescriptors[Entity.PrimaryKeyName];
                initializeParameters.ColumnDescriptors = new[]
                    {
                        new GridColumnDescriptor(primaryKeyDataColumnDescriptor)
                            {
                                IsKeyValue = true,
                                Label = Entity.PrimaryKeyName,
                                Width = 1,
                                Proportional = GridColumnWidthOption.Proportional,
                                SortOption = GridColumnSortOption.Normal
                            }
                    };
            }

            // Entity is assigned above first, because the CustomExpression setter falls back to a
            // table reference built from Entity.TableName.
            CustomExpression = initializeParameters.CustomExpression;
            ColumnDescriptors = initializeParameters.ColumnDescriptors;
            DefaultCaptions = initializeParameters.DefaultCaptions;
            DefaultSortColumn = initializeParameters.DefaultSortColumn;
            DefaultSortColumnDescending = initializeParameters.DefaultSortColumnDescending;
            DataService = initializeParameters.DataService;

            // One-element array. The last IsKeyValue column wins the slot, while the join column
            // keeps the first key column unless an IsJoinOnValue column overrides it. Example:
            // columns A key, B key, C join give slot B and join C.
            var tableKeyToJoinOnColumnDescriptors = new DataColumnDescriptor[1];
            var columnsToCacheInTempTable = new List<FieldReference>();
            foreach(var columnDescriptor in initializeParameters.ColumnDescriptors)
            {
                if (columnDescriptor.CacheValueInTempTable)
                {
                    columnsToCacheInTempTable.Add(new FieldReference(columnDescriptor.DataColumnDescriptor.ColumnName));
                }

                if (columnDescriptor.IsKeyValue)
                {
                    tableKeyToJoinOnColumnDescriptors[0] = columnDescriptor.DataColumnDescriptor;
                    if (_tableKeyToJoinOnColumnDescriptor == null) _tableKeyToJoinOnColumnDescriptor = columnDescriptor.DataColumnDescriptor;
                }
                if (columnDescriptor.IsJoinOnValue)
                {
                    _tableKeyToJoinOnColumnDescriptor = columnDescriptor.DataColumnDescriptor;
                }
            }
            // A single column serves as both key and join column whatever its flags say.
            if(initializeParameters.ColumnDescriptors.Length == 1)
            {
                tableKeyToJoinOnColumnDescriptors[0] = initializeParameters.ColumnDescriptors[0].DataColumnDescriptor;
                _tableKeyToJoinOnColumnDescriptor = initializeParameters.ColumnDescriptors[0].DataColumnDescriptor;
            }

            // A simplified expression and temp-table columns must come together. The check throws
            // when either is present without the other, for example two cached columns and no
            // simplified expression. The cast to object makes this a reference null test, because
            // Expression's == builds expressions, as the restriction code below shows.
            if (((object)initializeParameters.SimplifiedExpression == null) == (columnsToCacheInTempTable.Count > 0))
            {
                throw new InvalidOperationException("Must have a simplified expression if there are temp table columns being cached.");
            }
            // Set again here because the CustomExpression setter returns early when the value is
            // unchanged, which would otherwise leave DataExpression unset.
            DataExpression = CustomExpression ?? new TableReference(Entity.TableName);

            var swwb = WorkItem as SetupViewWorkItemBase;
            var columnsToRetrieve = new List<FieldReference>();
            var dataColumnDescriptors = new List<DataColumnDescriptor>();
            foreach (var gridColumnDescriptor in initializeParameters.ColumnDescriptors)
            {
                columnsToRetrieve.Add(new FieldReference(gridColumnDescriptor.DataColumnDescriptor.ColumnName));

                // Columns sorted with duplicates also fetch a companion column with a _sortable
                // suffix; Name adds Name_sortable.
                if(gridColumnDescriptor.SortOption == GridColumnSortOption.SortWithDuplicated)
                {
                    columnsToRetrieve.Add(new FieldReference(gridColumnDescriptor.DataColumnDescriptor.ColumnName + "_sortable"));                                       
                }

                dataColumnDescriptors.Add(gridColumnDescriptor.DataColumnDescriptor);
            }

            // Top-level use means no setup work item, or one whose parent is the root. A supplied
            // binding source gives a NonCachedDataPager over it; otherwise DataPager queries the
            // data service, or LimitedDataPager when a row limit is set.
            if (swwb == null || swwb.Parent == swwb.RootWorkItem)
            {
                if (initializeParameters.BindingSource != null)
                {
                    _dataPager = new NonCachedDataPager(initializeParameters.BindingSource,
                                                    initializeParameters.Entity.PrimaryKeyName, tableKeyToJoinOnColumnDescriptors,
                                                    dataColumnDescriptors.ToArray(),
                                                    initializeParameters.PermanentFilter,
                                                    ConvertColumnNameToColumnNamesDelegate);
                }
                else if (!initializeParameters.LimitResultSet.HasValue)
                {
                    _dataPager = new DataPager(new DataPager.ConstructorParameters
                        {
                        DataService = initializeParameters.DataService,
                        DataExpression = BuildDataExpression(),
                        TableKeyColumnDescriptors = tableKeyToJoinOnColumnDescriptors,
                        ColumnsToRetrieve = columnsToRetrieve.ToArray(),
                        ColumnsToCacheInTempTable = columnsToCacheInTempTable.ToArray(),
                        SimplifiedDataExpression = initializeParameters.SimplifiedExpression,
                        SimplifiedJoinField = initializeParameters.SimplifiedJoinField,
                        Converter = ConvertColumnNameToColumnNamesDelegate
                        });
                }
                else
                {
                    // Create a DataPager subclass to allow us to limit the number of rows in the result set.
                    _dataPager = new LimitedDataPager(initializeParameters.DataService, BuildDataExpression(),
                                                      tableKeyToJoinOnColumnDescriptors,
                                                      columnsToRetrieve.ToArray(), null,
                                                      ConvertColumnNameToColumnNamesDelegate,
                                                      initializeParameters.LimitResultSet.Value);
                }
            }
            else
            {
                // Single-record child views get no pager, so Populate returns immediately for
                // them.
                if (!swwb.IsSingleRecordView)
                {
                    // If there is a parent workitem then this is a child search results control,
                    // By default, search results will be populated from the uberdataset.
                    _dataPager = new NonCachedDataPager(
                        new BindingSource(_uberDataSet.Tables[initializeParameters.Entity.TableName], string.Empty),
                        initializeParameters.Entity.PrimaryKeyName, tableKeyToJoinOnColumnDescriptors,
                        dataColumnDescriptors.ToArray(), initializeParameters.PermanentFilter,
                        ConvertColumnNameToColumnNamesDelegate);
                }
            }
        }

        /// <summary>
        /// Configures a drop-down before showing it. The expression goes straight into the field,
        /// bypassing the CustomExpression setter, so no pager check or Populate happens here.
        /// </summary>
        internal void PrepareForDropDown(Expression customExpression, Expression systemFilter, object currentSelectionKey)
        {
            SystemFilter = systemFilter;
            _customExpression = customExpression;
            DataExpression = _customExpression ?? new TableReference(Entity.TableName);

            CurrentSelectionKey = currentSelectionKey;

            ItemSelectionActivationOptions = ItemSelectionActivationOptions.UseDefault;
        }

        public bool ReloadAfterAllSaveActionsComplete { get; set; }

        /// <summary>
        /// Null before Initialize, for single-record child views, and after disposal.
        /// </summary>
        public IDataPager DataPager { get { return _dataPager; } }

        public object CurrentSelectionKey
        {
            get { return _currentSelectionKey; }
            set { _currentSelectionKey = value; }
        }

        public GridColumnDescriptor[] ColumnDescriptors { get; set; }

        /// <summary>
        /// Defaults to the table name without underscores plus a suffix. Example: ORDER_LINE gives
        /// ORDERLINESearchResults, or ORDERLINESearchTextBox in a drop-down.
        /// </summary>
        public string GridSettingName
        {
            get
            {
                if (string.IsNullOrEmpty(_gridSettingName))
                {
                    return Entity.TableName.Replace("_", "") + (_usedByDropDown ? "SearchTextBox" : "SearchResults");
                }
                return _gridSettingName;
            }
            set { _gridSettingName = value; }
        }

        public string DescriptionColumnCaption
        {
            // Null unless DefaultCaptions is set; then Description in a drop-down and Sort
            // elsewhere.
            get { return DefaultCaptions ? (_usedByDropDown ? "Description" : "Sort") : null; }
        }

        /// <summary>
        /// False without a pager. With zero records it is also false when there is no filter, or
        /// when the filter has neither search text nor a filter row. So an empty result caused by
        /// an active filter still reports true.
        /// </summary>
        public bool HasNonFilteredRecords
        {
            get
            {
                if (DataPager == null) return false;
                if(DataPager.TotalRecords == 0)
                {
                    if (CurrentFilter == null) return false;

                    if (string.IsNullOrEmpty(CurrentFilter.Search) &&
                        CurrentFilter.FilterFilterRow == null)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Publishes CabSelectionChanging with the target key; any subscriber that sets Cancel
        /// blocks the move.
        /// </summary>
        public bool CanSelectionChange(object keyNavigatingTo)
        {
            // If we are in OnDeleted then an OnSelectionChanged will occur. But since
            // we are in the middle of the delete cascade there is nothing to which
            // we can navigate. Therefore, we press on forward... knowing that the delete
            // procedure will in fact navigate to the new current context.
            if (_inOnDeleted)
            {
                return true;
            }

            var dataCanceledEventArgs = new DataCancelEventArgs<object>(keyNavigatingTo);
            if (CabSelectionChanging != null)
            {
                CabSelectionChanging(this, dataCanceledEventArgs);
            }

            return !dataCanceledEventArgs.Cancel;
        }

        [UsedImplicitly]
        public void SelectionChanged(object key, object row = null)
        {
            CurrentSelectionKey = key;
            // If we are building the index we are really not selecting
            // an item. So we should NOT raise the CabSelectionChanged event.
            if (DataPager == null || !DataPager.BuildingIndex)
            {
                var newItem = new DataEventArgs<Tuple<object, object>>(new Tuple<object, object>(key, row));
                if (CabSelectionChanged != null)
                {
                    CabSelectionChanged(this, newItem);
                }
            }
        }

        public void DoubleClicked()
        {
            if (CabDoubleClicked != null)
            {
                CabDoubleClicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// True when there is no filter, no item or no filter row. Otherwise it queries the data
        /// expression for rows whose join column is in the filter's result and whose primary key
        /// equals the item, keeping only the key column. Any returned row means the item passes.
        /// Search text plays no part in this check.
        /// </summary>
        public bool IsItemInCurrentFilter(object onTheFlyItem)
        {
            if (CurrentFilter != null && onTheFlyItem != null)
            {
                // Always pass if there is no filter window active
                var filterRow = CurrentFilter.FilterFilterRow;
                if (filterRow != null)
                {
                    var filterFilterQuery = this.DataService.FilterToExpression(filterRow);
                    // Relies on Initialize having set the join column.
                    var filterFilterExpression = new FieldReference(_tableKeyToJoinOnColumnDescriptor.ColumnName).In(filterFilterQuery);

                    var searchFilterKeyField = new FieldReference(Entity.PrimaryKeyName);
                    filterFilterExpression &= (searchFilterKeyField == new Expression(onTheFlyItem));

                    // Build an expression which searches for an item in the current filter result set.
                    var expression = DataExpression.Restrict(filterFilterExpression).DropAllBut(searchFilterKeyField);
                    return (DataService.QueryRow(expression) != null);
                }
            }
            return true;
        }

        public bool AllowPopulateToHappen
        {
            get { return _allowPopulateToHappen; }
            set { _allowPopulateToHappen = value; }
        }

        /// <summary>
        /// Invoked by Populate just before the pager is updated, and only when population is not
        /// blocked.
        /// </summary>
        public Action Populated { get; set; }

        /// <summary>
        /// Returns without work when there is no pager, population is disallowed, or the search
        /// filter view reports that a filter change is coming.
        /// </summary>
        public void Populate()
        {
            if(_dataPager == null) return;

            if (!_allowPopulateToHappen)
            {
                return;
            }

            var swwb = WorkItem as SetupViewWorkItemBase;
            if(swwb != null)
            {
                var searchFilterControl = swwb.State["topic://SearchFilterControl/searchfilterview"] as TelveTro.Common.Controls.SetupView.SearchFilterControl.ISearchFilterView;
                if(searchFilterControl != null && searchFilterControl.FilterChangeIsComing)
                {
                    return;
                }
            }

            // Raise "Populated" event
            var eventHandler = Populated;
            if (eventHandler != null) eventHandler();

            UpdateDataPagerExpression(true);
        }

        /// <summary>
        /// Expression-capable pagers receive a fully rebuilt expression, so removed filters drop
        /// out. Other pagers receive search terms; with no filter these are an empty string,
        /// Contains, no extra fields, plus the saved keys. The second branch refreshes regardless
        /// of refreshDataAsWell.
        /// </summary>
        internal void UpdateDataPagerExpression(bool refreshDataAsWell)
        {
            // NOTE: Since the filter may have been removed we must
            //  conditionally add expressions and remove current expressions.
            if (_dataPager.SupportExpressionsForRefresh)
            {
                var newQueryForUpdatingPager = BuildDataExpression();
                _dataPager.UpdateDataExpression(newQueryForUpdatingPager);
                if (refreshDataAsWell)
                {
                    _dataPager.Refresh();
                }
            }
            else
            {
                var searchString = CurrentFilter == null ? string.Empty : CurrentFilter.Search;
                var searchStringOption = CurrentFilter == null ? SearchStringOptions.Contains : CurrentFilter.SearchOption;
                var additionalSearchFields = CurrentFilter == null ? new DataColumnDescriptor[0] : CurrentFilter.SelectedAdditionalSearchFields;
                _dataPager.UpdateDataTerms(searchString, searchStringOption, additionalSearchFields, SavedKeyValues);
                _dataPager.Refresh();
            }
        }

        /// <summary>
        /// Guarded by _disposed so repeated calls do nothing. The pager is disposed and dropped
        /// only on explicit disposal, and base cleanup runs once.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;

            if (disposing)
            {
                if (_dataPager != null)
                {
                    _dataPager.Dispose();
                }
                _dataPager = null;
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Passed to every pager as its sort-column converter. A CabCustomSorting handler may
        /// supply the column list; otherwise the name is mapped through the column descriptors and
        /// returned as a one-item list.
        /// </summary>
        private List<string> ConvertColumnNameToColumnNamesDelegate(string columnName)
        {
            var customSortingEventArgs = new CustomSortingEventArgs {SelectedSortColumn = columnName};
            var customSortingHandler = CabCustomSorting;
            if(customSortingHandler != null)
            {
                customSortingHandler(this, customSortingEventArgs);
            }
            if(customSortingEventArgs.ColumnsToUseForNewSort != null)
            {
                return customSortingEventArgs.ColumnsToUseForNewSort;
            }

            columnName = DropDownSearchFilterIntializer.GetSortColumnName(ColumnDescriptors, columnName);
            return new List<string> {columnName};
        }

        private bool DefaultCaptions { get; set; }

        [UsedImplicitly]
        public Expression CustomExpression
        {
            get { return _customExpression; }
            set
            {
                Expression currentCustomExpression = _customExpression;
                _customExpression = value;
                if (Equals(currentCustomExpression, value))
                {
                    return;
                }

                DataExpression = _customExpression ?? new TableReference(Entity.TableName);
                // The cast forces a reference null test, since Expression's == operator builds an
                // expression.
                if ((object)currentCustomExpression != null)
                {
                    if (_dataPager != null && !_dataPager.SupportExpressionsForRefresh)
                    {
                        throw new ArgumentException("The current search results data pager does not support expressions for refresh.", "value");
                    }
                    Populate();
                }
            }
        }

        /// <summary>
        /// Last filter received by OnSearchFilterChanged. It stays null until the first filter
        /// change, and every reader here checks for that.
        /// </summary>
        private ApplyFilterEventArgs CurrentFilter { get; set; }

        private Expression DataExpression { get; set; }

        /// <summary>
        /// Starts from DataExpression, optionally forces it empty, and hands the filters, saved
        /// keys and on-the-fly key to FilterTools.BuildExpression. It needs DataService and the
        /// join column, so it only works after Initialize.
        /// </summary>
        private Expression BuildDataExpression()
        {
            var dataExpression = DataExpression;
            if (ForceEmptyListWithNoActiveFilter)
            {
                // Example: a filter whose filter row and search row are both empty counts as no
                // active filter, just like a null filter.
                if (CurrentFilter == null || (FilterTools.IsFilterEmpty(CurrentFilter.FilterFilterRow) && FilterTools.IsFilterEmpty(CurrentFilter.SearchFilterRow)))
                {
                    dataExpression = dataExpression.Restrict(new FieldReference(Entity.PrimaryKeyName) == 0);
                }
            }
            return
                FilterTools.BuildExpression(DataService,
                                            new FilterTools.BuildExpressionArgs
                                                {
                                                    CurrentFilter = CurrentFilter,
                                                    Expression = dataExpression,
                                                    SystemFilter = SystemFilter,
                                                    ShortcutFilter = ShortcutFilter,
                                                    TableKeyReference =
                                                        new FieldReference(_tableKeyToJoinOnColumnDescriptor.ColumnName),
                                                    PrimaryKeyField = new FieldReference(Entity.PrimaryKeyName),
                                                    SavedKeyValues = SavedKeyValues,
                                                    OnTheFlyKeyValue = OnTheFlyItem
                                                });
        }
    }
}
