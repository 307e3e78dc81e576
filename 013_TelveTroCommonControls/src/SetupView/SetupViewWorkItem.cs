/*
 * Builds a setup screen as a CAB work item out of Model/View/Presenter triads for the search
 * filter, enter/cancel buttons, search results grid, add/edit/delete buttons and item detail, plus
 * a record controller chosen by whether the grid has columns. Starting the run calls DefineView,
 * which creates the setup view control and then the triads in a fixed order; activation later adds
 * a default item detail if needed and shows the control in a workspace. Event subscriptions answer
 * item-name requests, retitle the view on dirty-flag changes and load the full data set when
 * editing, adding or deleting begins. A memento captures the grid selection key, the filter state
 * and the active item-detail smart part, and Restore applies them in that order.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView.AddEditDeleteControl;
using TelveTro.Common.Controls.SetupView.Controllers;
using TelveTro.Common.Controls.SetupView.DefaultItemDetail;
using TelveTro.Common.Controls.SetupView.EnterCancelControl;
using TelveTro.Common.Controls.SetupView.ItemDetailControl;
using TelveTro.Common.Controls.SetupView.SearchFilterControl;
using TelveTro.Common.Controls.SetupView.SearchResultsControl;
using TelveTro.Common.DataService;
using TelveTro.Common.DataService.DataPaging;
using TelveTro.Common.Model.SetupView;
using TelveTro.Common.Model.SetupView.AddEditDeleteControl;
using TelveTro.Common.Model.SetupView.Controllers;
using TelveTro.Common.Model.SetupView.EnterCancelControl;
using TelveTro.Common.Model.SetupView.ItemDetailControl;
using TelveTro.Common.Models;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Collections;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.ObjectBuilder;
using static TelveTro.Common.Model.SetupView.SetupViewMethods;

namespace TelveTro.Common.Controls.SetupView
{
    /// <summary>
    /// This workitem defines a set of triads common across most setup type views.
    /// New data sources are easily created by plugging in additional SmartParts
    /// and running the resulting workitem as a WinForm.  Additional functionality
    /// can easily be added by including extra triads to the base definition.
    /// </summary>
    public class SetupViewWorkItem<TSetupView, TDataService> : SetupViewWorkItemBase, IMementoWorkItem
        where TSetupView : class, ISetupView
        where TDataService : class, ICommonDataService
    {
        /// <summary>
        /// Passed to the search results model when AddSearchResultsTriad runs, so this and the
        /// descending flag must be set before DefineView executes.
        /// </summary>
        private string _defaultSortColumn;
        private bool _defaultSortColumnDescending;
        /// <summary>
        /// Created by AddViewControl during DefineView and null until then, which is why the
        /// dirty-flag handler and ShowSetupViewControl check it first.
        /// </summary>
        private TSetupView _setupViewControl;
        /// <summary>
        /// Stored in State in place of a null filter-settings value, so readers of that key never
        /// see null once it has been written.
        /// </summary>
        internal const int FilterSettingWasSetToNull = 0;
        private bool _wantAutoAddBehavior = true;

        #region Constructor

        public SetupViewWorkItem()
        {
            FilterTypeKey = -1;
        }

        #endregion Constructor
        #region Events

        /// <summary>
        /// Raised only from Restore, carrying the saved selection key so subscribers in this work
        /// item can reselect that row.
        /// </summary>
        [UsedImplicitly, EventPublication("Memento select item", PublicationScope.WorkItem)]
        // ReSharper disable once EventNeverSubscribedTo.Global
        public event EventHandler<DataEventArgs<object>> CabMementoSelectItem;

        /// <summary>
        /// Raised by ShowSetupViewControl after the control is shown and its splitters are
        /// restored.
        /// </summary>
        [UsedImplicitly, EventPublication("Clear list of Binding Managers", PublicationScope.WorkItem)]
        // ReSharper disable once EventNeverSubscribedTo.Global
        public event EventHandler ClearListOfBindingManagers;

        #endregion Events

        #region Implementation of events processed

        /// <summary>
        /// Fills in the singular term only when no earlier subscriber has answered, so an answer
        /// already in e.Data is kept.
        /// </summary>
        [UsedImplicitly, EventSubscription("Get item type name")]
        public void CabEnterCancelSaveRequest(object sender, DataRequestEventArgs<string> e)
        {
            if (e.Data == null)
            {
                e.Data = SingularTerm;
            }
        }

        /// <summary>
        /// Rebuilds the window title from the plural term and the new dirty state; before the view
        /// control exists the change is ignored.
        /// </summary>
        [UsedImplicitly, EventSubscription("Dirty flag changed")]
        public void CabDirtyFlagChanged(object sender, DataEventArgs<bool> e)
        {
            if (_setupViewControl != null)
            {
                _setupViewControl.Text = BuildViewTitle(PluralTerm, e.Data);
            }
        }
        #endregion

        /// <summary>
        /// 
        /// This method provides an overridable construction mechanism for derived
        /// views.  It is best to provide decorator classes to the SetupViewWorkItem 
        /// constructor parms and have the SetupViewWorkItem call the parms.DefineView()
        /// in this method.  This keeps the number of cs files created for every new detail
        /// implementation to an absolute minimum.
        /// 
        /// It may be necessary to derive from this class in some cases.  In those cases, 
        /// if your class is a SetupViewWorkItem itself, also make sure and call the
        /// base class DefineView method first, and then add to your definitions.
        /// </summary>
        public virtual void DefineView()
        {
            // FillSchema sets interrogation mode, so this definition builds no controls or triads
            // when only the schema is wanted.
            if (InterrogationMode)
            {
                return;
            }

            // A view with no search result columns registered before DefineView becomes a
            // single-record view. For example, one AddSearchResultsColumn call yields a key column
            // plus that column, count 2, so the view is multi-record.
            IsSingleRecordView = SearchResultsColumns.Count == 0;

            // The order matters: the view control must exist before AddRecordController may call
            // HideSearchPanels on it, and each triad must be added before its model is fetched
            // from Items just below.
            AddViewControl();
            AddSearchFilterTriad();
            // Search fields are the columns flagged SupportsSearch, copied to an array at this
            // moment, so columns added after DefineView are not searchable.
            Items.Get<SearchFilterControl.ISearchFilterModel>(TriadNames[SetupViewTriad.SearchFilter].ModelName).SearchFields =
                SearchResultsColumns.Where(gcd => gcd.SupportsSearch).ToArray();
            AddEnterCancelTriad();
            AddSearchResultsTriad();
            var model = GetTriadModel<SearchResultsModel>(SetupViewTriad.SearchResults);
            // Matches only when the model exists and its pager is a concrete DataPager, which then
            // asks the grid how many rows are visible when paging.
            if (model is
            {
                DataPager: DataPager dataPager,
            })
            {
                dataPager.GetNumberOfRecordsViewed = GetVisibleRows;
            }
            // AddRecordController reads IsSingleRecordView, which was set above from the column
            // count.
            AddAddEditDeleteTriad();
            AddRecordController();
            AddItemDetailTriad();
            // Runs last so detail work item schemas are filled after every triad of this view
            // exists.
            ExtendUberDataSetForWorkItem();
        }
        /// <summary>
        /// Returns the visible row count of the grid's active scroll region, or null when the view,
        /// grid, region or its row collection is missing.
        /// </summary>
        private int? GetVisibleRows()
        {
            var searchView = GetTriadView<SearchResultsView>(SetupViewTriad.SearchResults);
            if (searchView?.UltraGrid?.ActiveRowScrollRegion?.VisibleRows != null)
            {
                return searchView.UltraGrid.ActiveRowScrollRegion.VisibleRows.Count;
            }
            return null;
        }
        public override void FillSchema(SetupViewWorkItemBase parentWorkItem)
        {
            // The parent work item is not used; the flag makes this class's DefineView return at
            // once, and it is cleared again afterwards.
            InterrogationMode = true;
            DefineView();
            InterrogationMode = false;
        }

        /// <summary>
        /// Adds a column to the SearchResults grid made up of the unique identifier
        /// for that database row - this is used as an inconspicuous method to read
        /// the currently selected row in the given grid (a Guid is not passed to
        /// the SQL Server because it takes too long for large tables).  All triads
        /// that handle events from the SearchResults grid can find the currently
        /// selected row (if any) via GetDataRowForSequentialKeyValue
        /// </summary>
        public void AddSearchResultsKeyColumn(DataColumnDescriptor descriptor, bool isJoinOnValue)
        {
            // Registers a key column directly; because the column list is then no longer empty,
            // AddSearchResultsColumnBase will not insert its own primary-key column afterwards.
            SearchResultsColumns.Add(new GridColumnDescriptor(descriptor)
            {
                IsKeyValue = true,
                SortOption = GridColumnSortOption.Normal,
                IsJoinOnValue = isJoinOnValue
            });
        }

        /// <summary>
        /// Same as the overload above but leaves the sort option and join flag at the descriptor's
        /// defaults.
        /// </summary>
        public void AddSearchResultsKeyColumn(DataColumnDescriptor descriptor)
        {
            SearchResultsColumns.Add(new GridColumnDescriptor(descriptor)
            {
                IsKeyValue = true,
            });
        }

        /// <summary>
        /// Adds a display column to the SearchResults results grid.  The user can see
        /// this grid, and it supports searching, sorting, and searching by column content.  
        /// It also supports a user-provided callback that reformats a value immediately
        /// before its added to the search results grids.
        /// </summary>
        public void AddSearchResultsColumn(DataColumnDescriptor descriptor, string label, int width, GridColumnWidthOption proportional, GridColumnSortOption sortOption, GridColumnDescriptor.CustomCellDataFunc customCellDataFunction)
        {
            // Every display-column overload goes through AddSearchResultsColumnBase so a key
            // column is guaranteed to precede the first display column.
            AddSearchResultsColumnBase(() =>
            {
                SearchResultsColumns.Add(new GridColumnDescriptor(descriptor)
                {
                    Label = label,
                    Width = width,
                    Proportional = proportional,
                    SortOption = sortOption,
                    CellDataFunc = customCellDataFunction
                });
            });
        }

        public void AddSearchResultsColumn(DataColumnDescriptor descriptor, string label, int width, GridColumnWidthOption proportional, GridColumnSortOption sortOption)
        {
            AddSearchResultsColumnBase(() =>
            {
                SearchResultsColumns.Add(new GridColumnDescriptor(descriptor)
                {
                    Label = label,
                    Width = width,
                    Proportional = proportional,
                    SortOption = sortOption,
                });
            });
        }

        public void AddSearchResultsColumn(DataColumnDescriptor descriptor, string label, int width, GridColumnWidthOption proportional)
        {
            AddSearchResultsColumnBase(() =>
            {
                SearchResultsColumns.Add(new GridColumnDescriptor(descriptor)
                {
                    Label = label,
                    Width = width,
                    Proportional = proportional,
                });
            });
        }

        /// <summary>
        /// The given descriptor object itself is added after the key column is ensured.
        /// </summary>
        public void AddSearchResultsColumn(GridColumnDescriptor gridColumnDescriptor)
        {
            AddSearchResultsColumnBase(() =>
            {
                SearchResultsColumns.Add(gridColumnDescriptor);
            });
        }

        public void AddSearchResultsColumn(DataColumnDescriptor descriptor, string label, int width)
        {
            AddSearchResultsColumnBase(() =>
            {
                SearchResultsColumns.Add(new GridColumnDescriptor(descriptor)
                {
                    Label = label,
                    Width = width,
                });
            });
        }

        public void AddSearchResultsColumn(DataColumnDescriptor descriptor, string label)
        {
            AddSearchResultsColumnBase(() =>
            {
                SearchResultsColumns.Add(new GridColumnDescriptor(descriptor)
                {
                    Label = label,
                });
            });
        }

        private delegate void AddColumnTosearchResultsFunction();

        /// <summary>
        /// When the list is empty, the entity's primary-key descriptor is added first as the key
        /// column. Example: on an empty list, AddSearchResultsColumn(nameDescriptor, "Name") leaves
        /// two entries, the primary key and Name, in that order.
        /// </summary>
        private void AddSearchResultsColumnBase(AddColumnTosearchResultsFunction func)
        {
            if (SearchResultsColumns.Count == 0)
            {
                SearchResultsColumns.Add(
                    new GridColumnDescriptor(SetupEntityInstance.ColumnDescriptors[SetupEntityInstance.PrimaryKeyName])
                    {
                        IsKeyValue = true,
                    });
            }

            func();
        }

        /// <summary>
        /// Adds a view.
        /// </summary>
        /// <typeparam name="TView">The type of the view.</typeparam>
        /// <param name="parms">The parms.</param>
        /// <returns></returns>	
        public ViewPresenterPair<TView, TPresenter> AddVPToView<TView, TPresenter>(AddToViewParms parms)
            where TView : UserControl
            where TPresenter : class
        {
            // Creates the view and presenter through the screen helpers, shows the view in the
            // workspace named in parms, and registers them with the event director under
            // parms.EventDirectorKey; with no such director the registration is skipped and no
            // model is attached.
            var view = (TView)ScreenAddView(typeof(TView), parms);
            var presenter = ScreenAddPresenter<TView, TPresenter>(
                parms,
                view);

            AddViewToWorkspace(view, parms);

            var director = GetEventDirector(parms.EventDirectorKey);
            director?.RegisterMvpTriad<ModelBase, TView, TPresenter>(
                this, null, view, presenter);

            return new ViewPresenterPair<TView, TPresenter>(view, presenter);
        }

        public new TDataService DataService
        {
            // Casts the base service; a non-null service of another type makes the getter throw
            // InvalidCastException.
            get => (TDataService)base.DataService;
            set => base.DataService = value;
        }

        public string DefaultSortColumn
        {
            get => _defaultSortColumn;
            set => _defaultSortColumn = value;
        }

        public bool DefaultSortColumnDescending
        {
            get => _defaultSortColumnDescending;
            set => _defaultSortColumnDescending = value;
        }

        public TSetupView SetupViewControl => _setupViewControl;

        /// <summary>
        /// Returns the same object as SetupViewControl, typed as the interface, and is null before
        /// DefineView.
        /// </summary>
        public override ISetupView SetupView => _setupViewControl;

        protected bool WantAutoAddBehavior
        {
            get => _wantAutoAddBehavior;
            set => _wantAutoAddBehavior = value;
        }

        /// <summary>
        /// The state handler is attached only while DefineView runs; the finally block detaches it
        /// even when DefineView throws, so later State writes are not tracked.
        /// </summary>
        protected override void OnRunStarted()
        {
            base.OnRunStarted();

            try
            {
                State.StateChanged += WorkItemStateChanged;
                DefineView();
            }
            finally
            {
                State.StateChanged -= WorkItemStateChanged;
            }
        }

        /// <summary>
        /// Whenever the filter-settings key is written, records that it was set and replaces a null
        /// value with the sentinel. If that write raises StateChanged again, the second pass sees a
        /// non-null value and stops.
        /// </summary>
        private void WorkItemStateChanged(object sender, StateChangedEventArgs e)
        {
            if (e.Key == "topic://SetupViews/filterSettings")
            {
                State["topic://SetupViews/filterSettingsIsSet"] = true;
                if (e.NewValue == null)
                {
                    State["topic://SetupViews/filterSettings"] = FilterSettingWasSetToNull;
                }
            }
        }
        [UsedImplicitly, EventSubscription("Editing item")]
        public void CabNeedToMakeTabsLiveEditingItem(object sender, EventArgs e)
        {
            // The action string passed here is compared in CabNeedToMakeTabsLive, where only
            // "Adding item" is checked against the custom evaluator.
            CabNeedToMakeTabsLive("Editing item");
        }

        [UsedImplicitly, EventSubscription("Adding item")]
        public void CabNeedToMakeTabsLiveAddingItem(object sender, EventArgs e)
        {
            CabNeedToMakeTabsLive("Adding item");
        }

        [UsedImplicitly, EventSubscription("Deleting item")]
        public void CabNeedToMakeTabsLiveDeletingItem(object sender, EventArgs e)
        {
            // Any subscriber to the delete event can set Cancel to stop the full data set from
            // loading; with no subscribers the load proceeds.
            var deleteTabsLive = CabMakeTabsLiveForDelete;
            if (deleteTabsLive != null)
            {
                var cancelArgs = new CancelEventArgs();
                deleteTabsLive(this, cancelArgs);
                if (cancelArgs.Cancel)
                {
                    return;
                }
            }

            CabNeedToMakeTabsLive("Deleting item");
        }

        [UsedImplicitly, EventPublication("Make tabs live for Delete", PublicationScope.WorkItem)]
        public event EventHandler<CancelEventArgs> CabMakeTabsLiveForDelete;

        /// <summary>
        /// Does nothing without event directors or an item detail model; otherwise loads the full
        /// data set into the item detail model and marks every event director as a live tab.
        /// </summary>
        private void CabNeedToMakeTabsLive(string action)
        {
            if (!HasEventDirectors)
            {
                return;
            }

            var model = GetTriadModel<WinItemDetailModel>(SetupViewTriad.ItemDetail);
            if (model == null)
            {
                return;
            }

            // For adding only, a Func<bool> stored in State can veto the load by returning false;
            // a missing evaluator lets it proceed, and a non-Func value would fail the cast.
            if (action == "Adding item" &&
                State["topic://CustomLoadFullDataSetOnAddEvaluator"] != null &&
                !((Func<bool>)State["topic://CustomLoadFullDataSetOnAddEvaluator"])())
            {
                return;
            }

            model.LoadFullDataSet();

            foreach (var kvp in EventDirectors)
            {
                kvp.Value.IsLiveTab = true;
            }
        }

        /// <summary>
        /// Adds a default item detail when the main deck has no smart parts, so the detail area is
        /// never empty, then shows the setup view before base activation.
        /// </summary>
        protected override void OnActivated()
        {
            // add in a default item detail if no other item details exist
            if (Workspaces["_itemDetailMainDeck"].SmartParts.Count == 0)
            {
                AddToView<DefaultItemDetailModel, DefaultItemDetailControl, DefaultItemDetailPresenter>(new AddToViewParms { Key = "default_item_detail" });
            }

            ShowSetupViewControl();

            base.OnActivated();
        }

        protected virtual void AddEnterCancelTriad()
        {
            // Only an editable single-record dialog gets the OK/Cancel view; every other case uses
            // the standard enter/cancel view with the same model, presenter and triad names.
            if (IsSingleRecordView &&
                IsSetupDialog &&
                !IsReadOnly)
            {
                AddTriad<WinEnterCancelModel, OkCancelView, EnterCancelPresenter>(SetupViewTriad.EnterCancel);
            }
            else
            {
                AddTriad<WinEnterCancelModel, EnterCancelView, EnterCancelPresenter>(SetupViewTriad.EnterCancel);
            }
        }

        protected virtual void AddSearchFilterTriad()
        {
            AddTriad<SearchFilterModel, SearchFilterView, SearchFilterPresenter>(
                SetupViewTriad.SearchFilter);
        }
        protected virtual void AddAddEditDeleteTriad()
        {
            AddTriad<WinAddEditDeleteModel, AddEditDeleteView, AddEditDeletePresenter>(SetupViewTriad.AddEditDelete);
        }

        protected virtual void AddSearchResultsTriad()
        {
            // Initializes the model from the current shared data service and a snapshot of the
            // column list and default sort settings, so later changes to these fields do not reach
            // the model.
            AddTriad<SearchResultsModel, SearchResultsView, SearchResultsPresenter>(
                SetupViewTriad.SearchResults).Model.Initialize(new SearchResultsModel.InitializeParameters
                {
                    DataService = CommonServiceManager.CurrentDataService,
                    Entity = SetupEntityInstance,
                    CustomExpression = CustomMultiTableSearchResultsExpression,
                    SimplifiedExpression = SimplifiedCustomSearchResultsExpression,
                    SimplifiedJoinField = SimplifiedJoinField,
                    PermanentFilter = PermanentFilter,
                    ColumnDescriptors = SearchResultsColumns.ToArray(),
                    DefaultSortColumn = _defaultSortColumn,
                    DefaultSortColumnDescending = _defaultSortColumnDescending,
                });
        }

        protected virtual void AddItemDetailTriad()
        {
            AddTriad<WinItemDetailModel, ItemDetailView, ItemDetailPresenter>(SetupViewTriad.ItemDetail);
        }

        /// <summary>
        /// Adds a Model/View/Presenter triad to the class.
        /// </summary>
        protected MvpTriad<TModel, TView, TPresenter> AddTriad<TModel, TView, TPresenter>(SetupViewTriad setupViewTriad)
            where TModel : ModelBase
            where TView : UserControl
            where TPresenter : class
        {
            // Names come from TriadNames for the given triad; the view is shown only when a
            // workspace name is configured, otherwise it is created but not displayed. The as-cast
            // yields null if the created view is not a TView.
            var triadName = TriadNames[setupViewTriad];
            var model = CreateModel<TModel>(triadName.ModelName);
            var view = CreateView(typeof(TView), triadName.ViewName, false, null) as TView;
            var presenter = CreatePresenter<TPresenter>(triadName.PresenterName, null);

            if (!string.IsNullOrEmpty(triadName.WorkspaceName))
            {
                Workspaces[triadName.WorkspaceName].Show(view);
            }

            return new MvpTriad<TModel, TView, TPresenter>(model, view, presenter, null);
        }

        /// <summary>
        /// Gets the model from the given triad.
        /// </summary>
        /// <typeparam name="TModel">Type of the T model.</typeparam>
        /// <param name="setupViewTriad">The setupViewTriad.</param>
        /// <returns></returns>
        protected TModel GetTriadModel<TModel>(SetupViewTriad setupViewTriad) where TModel : ModelBase
        {
            // Models are looked up in Items by the triad's model name and return null when none is
            // registered.
            var triadName = TriadNames[setupViewTriad];
            return Items.Get<TModel>(triadName.ModelName);
        }

        /// <summary>
        /// Gets the view.
        /// </summary>
        /// <typeparam name="TView">Type of the T view.</typeparam>
        /// <param name="setupViewTriad">The setupViewTriad.</param>
        /// <returns></returns>
        protected TView GetTriadView<TView>(SetupViewTriad setupViewTriad) where TView : UserControl
        {
            // Views are read from State by view name rather than Items; a missing entry or one of
            // another type gives null.
            var triadName = TriadNames[setupViewTriad];
            return State[triadName.ViewName] as TView;
        }

        /// <summary>
        /// Gets the presenter from the given triad.
        /// </summary>
        /// <typeparam name="TPresenter">The type of the presenter.</typeparam>
        /// <param name="setupViewTriad">The setupViewTriad.</param>
        /// <returns></returns>
        protected TPresenter GetTriadPresenter<TPresenter>(SetupViewTriad setupViewTriad)
        {
            var triadName = TriadNames[setupViewTriad];
            return Items.Get<TPresenter>(triadName.PresenterName);
        }

        protected virtual void AddRecordController()
        {
            // Single-record views get a controller that enables or disables fields by IsReadOnly
            // and hide the search panels; multi-record views get the multiple-record controller.
            // Both share a newly created helper.
            var helper = Items.AddNew<WinRecordControllerHelper>();

            if (IsSingleRecordView)
            {
                var singleRecordController =
                    new SingleRecordController(
                        IsReadOnly ? EditStateChangeOptions.DisableFields : EditStateChangeOptions.EnableFields,
                        helper);
                Items.Add(singleRecordController, "ItemNames.SetupView.SingleRecordController");

                _setupViewControl.HideSearchPanels(IsSetupDialog);
            }
            else
            {
                var multipleRecordController = new MultipleRecordController(helper);
                Items.Add(multipleRecordController, "ItemNames.SetupView.MultipleRecordController");
            }
        }

        private void ShowSetupViewControl()
        {
            if (_setupViewControl != null)
            {
                // Detail and on-the-fly views hide the dock text label by collapsing its height
                // and show the Done button.
                if (IsDetailWorkItem || OnTheFlyContext != null)
                {
                    _setupViewControl.ViewDockTextLabel.Height = 0;
                    _setupViewControl.DoneButtonVisible = true;
                }

                // Prefers this work item's own workspace of that name and falls back to the root
                // work item's workspace.
                if (Workspaces.Contains(WorkSpaceNameForSetupView))
                {
                    Workspaces[WorkSpaceNameForSetupView].Show(_setupViewControl);
                }
                else
                {
                    RootWorkItem.Workspaces[WorkSpaceNameForSetupView].Show(_setupViewControl);
                }

                // now that the view control has been shown, restore splitter settings
                _setupViewControl.RestoreSplitterSettings(GetType().Name);
                ClearListOfBindingManagers?.Invoke(this, EventArgs.Empty);
            }
        }

        private void AddViewControl()
        {
            // Creates the control and registers it as a smart part; controls that use a single
            // filter control get the overridable callback below.
            _setupViewControl = SmartParts.AddNew<TSetupView>();

            if (_setupViewControl is ISingleFilterControlUser singleFilterViewUser)
            {
                singleFilterViewUser.SingleFilterControlAction = SingleFilterControlAction;
            }

            UpdateViewTitleAndTextLabel();
        }

        // ReSharper disable once UnusedParameter.Global
        // ReSharper disable once VirtualMemberNeverOverridden.Global
        protected virtual void SingleFilterControlAction(Control control)
        {
        }

        private void ExtendUberDataSetForWorkItem()
        {
            // Detail work item schemas are filled only when an extension is needed, with no parent
            // work item passed.
            if (!NeedToExtendUberDataSet)
            {
                return;
            }

            FillDetailWorkItemSchema(DetailWorkItemTypes, null);
        }

        /// <summary>
        /// Reverse lookup of a State key by reference equality, stopping at the first match; null
        /// when nothing matches. A null smart part matches the first key whose value is null.
        /// </summary>
        private string GetSmartPartNameFromState(object smartPart)
        {
            string smartPartName = null;
            foreach (string key in State.Keys)
            {
                if (State[key] == smartPart)
                {
                    smartPartName = key;
                    break;
                }
            }

            return smartPartName;
        }

        public string Title => PluralTerm;

        /// <summary>
        /// Returns null without State; otherwise gathers the grid's selection key, a filter memento
        /// and the name of the active item-detail smart part, any of which may be null, together
        /// with this work item's type.
        /// </summary>
        public virtual IMemento GetRestorationInformation()
        {
            if (State == null)
            {
                return null;
            }

            object iSearchResultsModelCurrentSelectionKey = null;
            if (State["topic://SearchResultsControl/searchresultsmodel"] is
                    Model.SetupView.SearchResultsControl.ISearchResultsModel iSearchResultsModel)
            {
                iSearchResultsModelCurrentSelectionKey = iSearchResultsModel.CurrentSelectionKey;
            }

            var iSearchFilterView =
                State["topic://SearchFilterControl/searchfilterview"] as ISearchFilterView;
            FilterMemento iSearchFilterViewFilterMemento = null;
            if (iSearchFilterView != null)
            {
                iSearchFilterViewFilterMemento = iSearchFilterView.GenerateFilterMemento();
            }

            var smartPartName =
                GetSmartPartNameFromState(
                    Workspaces["ItemDetailViewDetailWorkspace"].ActiveSmartPart);

            return new SetupViewMemento(GetType(), iSearchResultsModelCurrentSelectionKey, smartPartName,
                iSearchFilterViewFilterMemento);
        }

        public virtual void Restore(IMemento memento)
        {
            // Mementos of any other type are ignored. The filter is restored first, then the
            // selection is requested, then the detail view is activated.
            if (memento is not SetupViewMemento setupViewMemento)
            {
                return;
            }

            // restore the filter
            const string key = "topic://SearchFilterControl/searchfilterview";
            if (State[key] is ISearchFilterView iSearchFilterView)
            {
                iSearchFilterView.RestoreWithMemento(setupViewMemento.FilterMemento);
            }

            // restore the selection
            if (setupViewMemento.Key != null)
            {
                // A null key means no row was selected, so no selection event is raised.
                CabMementoSelectItem?.Invoke(this, new DataEventArgs<object>(setupViewMemento.Key));
            }

            // restore the active view
            const string workspaceName = "ItemDetailViewDetailWorkspace";
            // Activates the saved smart part only when the name is non-empty, State still holds an
            // object under it and that object belongs to the workspace; otherwise the current
            // active view stays.
            if (!String.IsNullOrEmpty(setupViewMemento.SmartPartName) &&
                State[setupViewMemento.SmartPartName] != null &&
                Workspaces[workspaceName].SmartParts.Contains(State[setupViewMemento.SmartPartName]))
            {
                Workspaces[workspaceName].Activate(State[setupViewMemento.SmartPartName]);
            }
        }
    }
}
