/*
 * Runs a setup screen's work item: it creates model, view and presenter triads, hosts each view in
 * a workspace and ties them to per-key event directors. Most settings are mirrored into the work
 * item's State under topic keys. The shared DataSet kept under the uberdataset key is created, or
 * taken from the parent, when SetupEntityInstance is assigned. Before a model or presenter is
 * created, its schema and that of any detail work items the presenter lists are filled in. Each
 * detail work item is created, asked to fill its schema, then terminated. SetupEntityInstance must
 * be set before event directors or new datasets are generated, since both read its schema.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model.SetupView;
using TelveTro.Common.Model.SetupView.AddEditDeleteControl;
using TelveTro.Common.Model.SetupView.EnterCancelControl;
using TelveTro.Common.Model.SetupView.SearchResultsControl;
using TelveTro.Common.Models;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using Infragistics.Win.UltraWinGrid;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.UIElements;
using Microsoft.Practices.CompositeUI.WinForms;

namespace TelveTro.Common.Controls.SetupView
{
    /// <summary>
    /// Base Setup View Work Items.
    /// </summary>
    public abstract class SetupViewWorkItemBase :
        CommonWorkItemBase
    {
        /// <summary>
        /// Passed to every EventDirector that GetEventDirector creates; derived classes fill it
        /// through EventNamesToPreserveForEventDirectors before the first director is requested.
        /// </summary>
        private readonly List<string> _eventNamesToPreserveForEventDirectors = new List<string>();
        /// <summary>
        /// One EventDirector per key, created on first request and then reused; the same instance
        /// is also stored in Items and State under that key.
        /// </summary>
        private readonly Dictionary<string, EventDirector> _eventDirectors = new Dictionary<string, EventDirector>();
        private IEnumerable<Privilege> _privilegesForAdd;
        private bool _isDetailWorkItem;
        private string _workSpaceNameForSetupView = "_shellDeckWorkspace";
        private OnTheFlyContext _onTheFlyContext;
        private CommonEntityBase _setupEntityInstance;
        /// <summary>
        /// Kept in a field because State may be null when the setter runs; OnRunStarted copies it
        /// into State again.
        /// </summary>
        private Int32 _filterTypeKey;
        private readonly List<GridColumnDescriptor> _columns = new List<GridColumnDescriptor>();
        private CommonEntityBase _primaryEntityInstance;
        private string _pluralTerm;
        /// <summary>
        /// Grows to the widest width and the tallest height of any view that AddViewToWorkspace
        /// shows, so the two dimensions can come from different views.
        /// </summary>
        private Size _largestDetailItemSize = new Size(0, 0);
        /// <summary>
        /// Distinct table names in the order they were first reported by created models; shared
        /// through State.
        /// </summary>
        private readonly List<string> _tablesToUseInAddOperation = new List<string>();

        public abstract ISetupView SetupView { get; }

        /// <summary>
        /// Uses the parent when it is a setup work item, otherwise this instance, so a top-level
        /// work item fills its schema against itself.
        /// </summary>
        public void FillSchema()
        {
            SetupViewWorkItemBase parentWorkItem = this.Parent as SetupViewWorkItemBase ?? this;
            this.FillSchema(parentWorkItem);
        }

        /// <summary>
        /// Fill the schema for this Detail Work Item based on the Parent Work Item (is null if this is the main work item).
        /// </summary>
        /// <param name="parentWorkItem">The Parent Work Item of this one</param>
        /// <remarks>The default version of this method does nothing.  This method is virtual so that derived classes can do their own work</remarks>
        public virtual void FillSchema(SetupViewWorkItemBase parentWorkItem)
        {
            // Default behavior is to do nothing
        }

        /// <summary>
        /// Creates a temporary child work item of the given type, lets it fill its schema against
        /// this work item, then terminates it. Types not derived from SetupViewWorkItemBase are
        /// ignored. A given dataSet is swapped into the child's uberdataset slot only for the
        /// duration of the fill.
        /// </summary>
        public void ExtendDataSetForWorkItem(Type detailWorkItemType, DataSet dataSet = null)
        {
            if (detailWorkItemType.IsSubclassOf(typeof(SetupViewWorkItemBase)))
            {
                SetupViewWorkItemBase detailWorkItem = WorkItems.AddNew(detailWorkItemType) as SetupViewWorkItemBase;
                if (detailWorkItem != null)
                {
                    DataSet savedUberDataSet = detailWorkItem.UberDataset;
                    if (dataSet != null)
                    {
                        // To avoid a multi-step effort when extending the UberDataest we can pass in the DataSet to use when populating
                        detailWorkItem.State["topic://EnterCancelControl/uberdataset"] = dataSet;
                    }
                    // This work item is passed explicitly as the parent, instead of relying on the
                    // Parent lookup of the parameterless overload.
                    detailWorkItem.FillSchema(this);
                    // Restored even when the saved value is null, so the passed-in DataSet does
                    // not remain in the child's State.
                    detailWorkItem.State["topic://EnterCancelControl/uberdataset"] = savedUberDataSet;
                    detailWorkItem.Terminate();
                }
            }
        }

        /// <summary>
        /// Appends the dirty indicator only when changed is true; for example, a plural term
        /// "Customers" with changed false returns "Customers" unchanged.
        /// </summary>
        public virtual string BuildViewTitle(string pluralTerm, bool changed)
        {
            return StringFormatter.Format("{0}{1}", new[] { pluralTerm, changed ? ControlStrings.SetupView_DirtyIndicator : string.Empty});
        }

        /// <summary>
        /// Queries the setup entity's table, reduced to its primary key column, for one row and
        /// returns that key value, or null when no row comes back. Requires SetupEntityInstance to
        /// be set.
        /// </summary>
        public virtual object SingleRecordKey()
        {
            /*
             *  Since the model will contain values from an union joined query we must select only the fields
             *  that we want in our expression.  Therefore we need to drop all extra columns.
             */
            Expression searchResultsExpression =
                new TableReference(_setupEntityInstance.TableName).DropAllBut(
                    new FieldReference(_setupEntityInstance.PrimaryKeyName));

            object key = null;
            DataRow row = CommonServiceManager.CurrentDataService.QueryRow(searchResultsExpression);
            if (row != null)
            {
                key = row[_setupEntityInstance.PrimaryKeyName];
            }
            return key;
        }

        /// <summary>
        /// Repopulates the search results model only if one is present in State; otherwise the call
        /// does nothing.
        /// </summary>
        public virtual void Refresh()
        {
            ISearchResultsModel model = State["topic://SearchResultsControl/searchresultsmodel"] as ISearchResultsModel;
            if (model != null)
            {
                model.Populate();
            }
        }

        /// <summary>
        /// Manually set the ADD mode, ser this before logging in (for example in DataServiceStarted)
        /// </summary>
        /// <param name="automaticAddMode"></param>
        public void SetAutomaticAddMode(AutomaticAddMode automaticAddMode)
        {
            // If it exists we'll remove it before adding it
            if (Items.Contains("ItemNames.SetupView.AutmaticAddModeItem"))
            {
                // Removing first means repeated calls replace the mode instead of adding a second
                // item under the same name.
                Items.Remove(Items["ItemNames.SetupView.AutmaticAddModeItem"]);
            }

            Items.Add(automaticAddMode, "ItemNames.SetupView.AutmaticAddModeItem");
        }

        public virtual void RemoveFromView(string key)
        {
            RemoveMvp(key);
        }

        /// <summary>
        /// Creates the model, then the view, then the presenter, shows the view, and registers all
        /// three with the event director for parms.EventDirectorKey when one applies. In
        /// InterrogationMode all three come back null, but the schema extension steps still run,
        /// and AddViewToWorkspace returns early on the null view.
        /// </summary>
        public MvpTriad<TModel, TView, TPresenter> AddToView<TModel, TView, TPresenter>(AddToViewParms parms)
            where TModel : ModelBase
            where TView : UserControl
            where TPresenter : class
        {
            TModel model = this.ScreenAddModel<TModel>(parms);
            TView view = (TView) this.ScreenAddView(typeof (TView), parms);
            TPresenter presenter = this.ScreenAddPresenter<TView, TPresenter>(parms, view);
            // Showing happens after the presenter exists, and it may also create the event
            // director through its own GetEventDirector call.
            this.AddViewToWorkspace(view, parms);

            EventDirector eventDirector = this.GetEventDirector(parms.EventDirectorKey);
            if (eventDirector != null)
            {
                eventDirector.RegisterMvpTriad<TModel, TView, TPresenter>(this, model, view, presenter);
            }

            return new MvpTriad<TModel, TView, TPresenter>(model, view, presenter, eventDirector);
        }

        protected UserControl ScreenAddView(Type viewType, AddToViewParms parms)
        {
            if (this.InterrogationMode)
            {
                return null;
            }
            else
            {
                return CreateView(viewType, ViewMethods.GetViewKey(parms.Key), true, GetEventDirector(parms.EventDirectorKey));
            }
        }

        protected TPresenter ScreenAddPresenter<TView, TPresenter>(AddToViewParms parms, TView view)
            where TPresenter : class
        {
            // Runs before the InterrogationMode check, so detail work item schemas are filled even
            // when no presenter is created.
            this.ExtendUberDatasetForPresenter<TView, TPresenter>(view);

            if (this.InterrogationMode)
            {
                return default(TPresenter);
            }
            else
            {
                return CreatePresenter<TPresenter>(ViewMethods.GetPresenterKey(parms.Key), GetEventDirector(parms.EventDirectorKey));
            }
        }

        protected TModel ScreenAddModel<TModel>(AddToViewParms parms)
            where TModel : ModelBase
        {
            // Runs before the InterrogationMode check; ExtendUberDatasetForModel itself skips the
            // fill for a detail work item that is not interrogating.
            this.ExtendUberDatasetForModel<TModel>();

            if (this.InterrogationMode)
            {
                return default(TModel);
            }
            else
            {
                return CreateModel<TModel>(ViewMethods.GetModelKey(parms.Key), GetEventDirector(parms.EventDirectorKey));
            }
        }

        /// <summary>
        /// Linear search over the directors; it returns the first one that reports managing the
        /// control, or null when none does.
        /// </summary>
        protected internal EventDirector GetEventDirector(Control c)
        {
            foreach (KeyValuePair<string, EventDirector> pair in _eventDirectors)
            {
                if (pair.Value.ManagesView(c))
                {
                    return pair.Value;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null for an empty key or in a detail work item, so detail dialogs never get
        /// event directors. Otherwise the director for the key is created once, with its own
        /// DataSet holding the setup entity's schema, and then cached.
        /// </summary>
        public EventDirector GetEventDirector(string eventDirectorKey)
        {
            if (string.IsNullOrEmpty(eventDirectorKey) || IsDetailWorkItem)
            {
                // A work item doesn't get its own event director OR we're in a detail dialog
                return null;
            }
            else
            {
                if (!_eventDirectors.ContainsKey(eventDirectorKey))
                {
                    // The DataSet name is derived from the key; for example, key "Main" gives
                    // "MainDataSet".
                    DataSet dataSet = GenerateSimpleDataSet(eventDirectorKey + "DataSet");
                    EventDirector newEventDirector = new EventDirector(eventDirectorKey, this.DataService, dataSet, this.UberDataset, EventNamesToPreserveForEventDirectors);
                    // Registered in Items, State and the local dictionary under the same key;
                    // later lookups read only the dictionary.
                    Items.Add(newEventDirector, eventDirectorKey);
                    State[eventDirectorKey] = newEventDirector;
                    _eventDirectors.Add(eventDirectorKey, newEventDirector);
                }
                return _eventDirectors[eventDirectorKey];
            }
        }

        protected List<string> EventNamesToPreserveForEventDirectors
        {
            get { return _eventNamesToPreserveForEventDirectors; }
        }

        public bool HasEventDirectors
        {
            get { return _eventDirectors.Count > 0; }
        }

        protected internal Dictionary<string, EventDirector> EventDirectors
        {
            get { return _eventDirectors; }
        }

        /// <summary>
        /// After the base creates the model, its add-operation tables are merged into the list
        /// shared through State. The model is cast through object to DataRowWrapper, so each model
        /// type created here must derive from it.
        /// </summary>
        protected override TModel CreateModel<TModel>(string modelStateName, IEventDirector eventDirector = null)
        {
            TModel model = base.CreateModel<TModel>(modelStateName, eventDirector);
            // Save any additional table names for use in the AddNew method (keep them in dependency order)

            this.ExtendTablesToUseInAddOperation(((DataRowWrapper) (object) model).GetTablesToUseInAddOperation());

            return model;
        }

        #region Helper Methods

        /// <summary>
        /// Shows the view in the workspace chosen by parms after updating LargestDetailItemSize. A
        /// view implementing IControlWithPrivileges takes CanBeShown from parms when that value is
        /// set, and is skipped entirely when it cannot be shown, so it neither grows the size nor
        /// reaches a workspace.
        /// </summary>
        protected void AddViewToWorkspace(Control view, AddToViewParms parms)
        {
            if (view == null)
            {
                return;
            }

            IControlWithPrivileges viewWithPrivileges = view as IControlWithPrivileges;
            if (viewWithPrivileges != null)
            {
                if (parms.CanBeShown.HasValue)
                {
                    viewWithPrivileges.CanBeShown = parms.CanBeShown.Value;
                }

                if (!viewWithPrivileges.CanBeShown)
                {
                    return;
                }

                viewWithPrivileges.CanBeEdited = parms.CanBeEdited;
            }

            // Each dimension grows on its own; for example, a current size of 400x300 and a
            // 350x500 view give 400x500.
            if (LargestDetailItemSize.Height < view.Size.Height)
            {
                LargestDetailItemSize = new Size(LargestDetailItemSize.Width, view.Size.Height);
            }

            if (LargestDetailItemSize.Width < view.Size.Width)
            {
                LargestDetailItemSize = new Size(view.Size.Width, LargestDetailItemSize.Height);
            }

            bool activateTab = false;
            IWorkspace workspace;
            if (string.IsNullOrEmpty(parms.HostingWorkspace))
            {
                // We always (trying to) put the workspace in the shell deck.  If we need tabs then we need a new main deck and potentially 2 child decks, 1 for Tabs and 1 for 1 view
                if (string.IsNullOrEmpty(parms.TabTitle))
                {
                    // Only the first view activates its tab, because it creates the detail
                    // workspace inside the empty main deck. Whichever view comes first fixes
                    // whether that workspace is a deck or a tab workspace for all later views.
                    if (EnsureItemDetailWorkspaceExists<CommonDeckWorkspace>())
                    {
                        activateTab = true;
                    }
                }
                else // Use Tabs
                {
                    if (EnsureItemDetailWorkspaceExists<CommonTabWorkspace>())
                    {
                        activateTab = true;
                    }
                }

                // Same name that EnsureItemDetailWorkspaceExists registers the new workspace
                // under.
                workspace = Workspaces["ItemDetailViewDetailWorkspace"];
            }
            else
            {
                // The caller specified a hosting workspace -- we need to get that
                workspace = Workspaces[parms.HostingWorkspace];
                if (workspace == null)
                {
                    throw new InvalidOperationException("Workspace " + parms.HostingWorkspace + " does not exist");
                }

                // In a caller-named workspace, the tab is activated only for the first smart part
                // shown there.
                activateTab = workspace.SmartParts.Count == 0;
            }

            // ActiveTab set to true forces activation; set to false it never suppresses activation
            // chosen above.
            if (parms.ActiveTab != null)
            {
                if (parms.ActiveTab.Value)
                {
                    activateTab = true;
                }
            }

            TabSmartPartInfo info = new TabSmartPartInfo {Title = parms.TabTitle, ActivateTab = activateTab};

            workspace.Show(view, info);

            // Tell the EventDirector to add an item for workspace for the active tab if there is one
            EventDirector eventDirector = GetEventDirector(parms.EventDirectorKey);
            if (eventDirector != null)
            {
                // Called after Show so the director sees the view already placed in the workspace.
                eventDirector.ConfigureForActiveTab(workspace, view);
            }
        }

        /// <summary>
        /// Uses reflection to read a public static DetailWorkItemTypes property of type
        /// List&lt;Type&gt; from the presenter type, then fills the schema of each listed detail
        /// work item. It returns silently when the property is missing, unreadable, non-static, of
        /// another type or null. The view argument is not read here.
        /// </summary>
        protected internal virtual void ExtendUberDatasetForPresenter<TView, TPresenter>(TView view, DataSet dataSet = null)
        {
            Type presenterType = typeof (TPresenter);
            PropertyInfo propertyInfo = presenterType.GetProperty("DetailWorkItemTypes");
            if ((propertyInfo == null) || !propertyInfo.CanRead)
            {
                // With FlattenHierarchy this also finds a public static property declared on a
                // base presenter class, which the first lookup does not return.
                propertyInfo = presenterType.GetProperty("DetailWorkItemTypes", BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy);
                if ((propertyInfo == null) || !propertyInfo.CanRead)
                {
                    // Cannot get the DetailWorkItemTypes property
                    return;
                }
            }

            // Does not support returning the List<Type> from a non-static DetailWorkItemTypes -- Breaking change added 
            // to support pulling from .Tag when multiple are present - TW-662-00
            MethodInfo methodInfo = propertyInfo.GetGetMethod();
            if ((methodInfo == null) || !methodInfo.IsStatic)
            {
                // Tell the programmer to make the ’getter’ for the DetailWorkItemTypes property static
                return;
            }

            if (propertyInfo.PropertyType != typeof(List<Type>))
            {
                // Tell the programmer to make the ’getter’ property return a List<Type>
                return;
            }

            // Null target works because the getter was checked to be static above.
            List<Type> detailWorkItemTypes = propertyInfo.GetValue(null, null) as List<Type>;
            if (detailWorkItemTypes == null)
            {
                return;
            }

            FillDetailWorkItemSchema(detailWorkItemTypes, dataSet);
        }

        /// <summary>
        /// Each type gets its own short-lived child work item through ExtendDataSetForWorkItem; an
        /// empty sequence does nothing.
        /// </summary>
        internal void FillDetailWorkItemSchema(IEnumerable<Type> detailWorkItemTypes, DataSet dataSet = null)
        {
            foreach (Type detailWorkItemType in detailWorkItemTypes)
            {
                // We need WorkItems.AddNew to manage the event director hook ups for the created Work Item
                this.ExtendDataSetForWorkItem(detailWorkItemType, dataSet);
            }
        }

        protected internal void InvokeFillSchema<TModel>() where TModel : ModelBase
        {
            SetupViewMethods.InvokeFillSchema<TModel>(this.UberDataset, this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter also forwards the value to an add/edit/delete model already in State. A model
        /// stored later does not receive it from here.
        /// </summary>
        public IEnumerable<Privilege> PrivilegesForAdd
        {
            get { return _privilegesForAdd; }
            set
            {
                _privilegesForAdd = value;
                WinAddEditDeleteModel addEditDeleteModel = State["topic://SearchResultsControl/AddEditDeletemodel"] as WinAddEditDeleteModel;
                if (addEditDeleteModel != null)
                {
                    addEditDeleteModel.PrivilegesForAdd = value;
                }
            }
        }

        public string WorkSpaceNameForSetupView
        {
            get { return _workSpaceNameForSetupView; }
            set { _workSpaceNameForSetupView = value; }
        }

        public void SetIsDetailWorkItem(bool isDetailWorkItem)
        {
            IsDetailWorkItem = isDetailWorkItem;
        }

        /// <summary>
        /// Setting this mirrors the flag into State and into the enter/cancel and add/edit/delete
        /// models if they are already in State. It also makes GetEventDirector return null, and
        /// NeedToExtendUberDataSet false unless InterrogationMode is on.
        /// </summary>
        public bool IsDetailWorkItem
        {
            get { return _isDetailWorkItem; }
            internal set
            {
                _isDetailWorkItem = value;
                State["topic://SetupViews/IsDetailScreen"] = value;

                EnterCancelModel enterCancelModel = State["topic://SearchResultsControl/entercancelmodel"] as EnterCancelModel;
                if (enterCancelModel != null)
                {
                    enterCancelModel.IsDetailScreen = value;
                }
                AddEditDeleteModel addEditDeleteModel = State["topic://SearchResultsControl/AddEditDeletemodel"] as AddEditDeleteModel;
                if (addEditDeleteModel != null)
                {
                    addEditDeleteModel.IsDetailScreen = value;
                }
            }
        }

        public bool IsSingleRecordView { get; internal set; }

        public bool IsSetupDialog
        {
            // Comparing with a boxed true makes a missing or non-bool entry read as false.
            get { return Equals(State["topic://SetupViews/issetupdialog"], true); }
            internal set { State["topic://SetupViews/issetupdialog"] = value; }
        }

        public bool IsReadOnly { get; set; }

        public OnTheFlyContext OnTheFlyContext
        {
            get { return _onTheFlyContext; }
            // Each assignment with a non-null key value adds that value to SavedKeyValues again.
            // Nothing is removed when the context changes or becomes null.
            set
            {
                _onTheFlyContext = value;
                State["topic://SetupViews/ontheflycontext"] = value;
                // We only need to add the key value if this is an on-the-fly work item and the key value isn't null
                if (value != null && value.KeyValue != null)
                {
                    SearchResultsControl.SearchResultsModel searchResultsModel = State["topic://SearchResultsControl/searchresultsmodel"] as SearchResultsControl.SearchResultsModel;
                    if (searchResultsModel != null)
                    {
                        searchResultsModel.SavedKeyValues.Add(value.KeyValue);
                    }
                }
            }
        }

        public string DetailDialogTitle { get; set; }

        /// <summary>
        /// Returns the internal list itself, so callers add columns to it directly.
        /// </summary>
        public ICollection<GridColumnDescriptor> SearchResultsColumns
        {
            get { return _columns; }
        }

        [Browsable(false)]
        public string PermanentFilter { get; set; }

        public Expression CustomMultiTableSearchResultsExpression { get; set; }
        public Expression SimplifiedCustomSearchResultsExpression { get; set; }
        public FieldReference SimplifiedJoinField { get; set; }

        /// <summary>
        /// Null until SetupEntityInstance is set or the State entry is written by other code, such
        /// as ExtendDataSetForWorkItem.
        /// </summary>
        public DataSet UberDataset
        {
            get { return State["topic://EnterCancelControl/uberdataset"] as DataSet; }
        }

        public CommonEntityBase SetupEntityInstance
        {
            get { return _setupEntityInstance; }
            // Also becomes the primary entity when none is set yet. If no uberdataset exists, the
            // parent's is reused so parent and child share one DataSet; a new one named
            // UberDataSet is generated from this entity's schema only when neither exists.
            set
            {
                _setupEntityInstance = value;
                State["topic://SetupViews/entityInstance"] = _setupEntityInstance;

                if (PrimaryEntityInstance == null)
                {
                    PrimaryEntityInstance = value;
                }

                DataSet uberDataset = UberDataset;
                if (uberDataset == null)
                {
                    if (Parent != null)
                        uberDataset = Parent.State["topic://EnterCancelControl/uberdataset"] as DataSet;
                    if (uberDataset == null)
                    {
                        uberDataset = GenerateSimpleDataSet("UberDataSet");
                    }
                    State["topic://EnterCancelControl/uberdataset"] = uberDataset;
                }
            }
        }

        public Int32 FilterTypeKey
        {
            get { return _filterTypeKey; }
            // The value stays in the field when State is null, and OnRunStarted writes it to State
            // again.
            set
            {
                _filterTypeKey = value;
                if (State != null)
                {
                    State["topic://SetupViews/filterTypeID"] = _filterTypeKey;
                }
            }
        }

        protected override void OnRunStarted()
        {
            // Written before the base run logic, so the value is in State even if the setter ran
            // while State was null.
            State["topic://SetupViews/filterTypeID"] = _filterTypeKey;
            base.OnRunStarted();
        }

        public CommonEntityBase PrimaryEntityInstance
        {
            get { return _primaryEntityInstance; }
            set
            {
                _primaryEntityInstance = value;
                State["topic://SetupViews/primaryEntityInstance"] = _primaryEntityInstance;
            }
        }

        public GlossaryTerm ItemTerm
        {
            // Write-only, and a null term throws; assigning PluralTerm also refreshes the view
            // title.
            set
            {
                SingularTerm = value.Singular;
                PluralTerm = value.Plural;
            }
        }

        public string SingularTerm { get; set; }

        public string PluralTerm
        {
            get { return _pluralTerm; }
            set
            {
                _pluralTerm = value;
                // Does nothing visible until SetupView is available; see
                // UpdateViewTitleAndTextLabel.
                UpdateViewTitleAndTextLabel();
            }
        }

        public Size LargestDetailItemSize
        {
            get { return _largestDetailItemSize; }
            protected set { _largestDetailItemSize = value; }
        }

        /// <summary>
        /// When true, AddToView only extends schemas and creates no model, view or presenter.
        /// </summary>
        public bool InterrogationMode { get; protected set; }

        /// <summary>
        /// We never extend the uberdataset into the child grids its a waste of memory and its actually 
        /// desired behavior to keep child grids from showing up and getting populated when you show a SingleRecordDeckView
        /// THIS MUST BE NEW.  It can NEVER be overridden (by design)
        /// </summary>
        protected bool NeedToExtendUberDataSet
        {
            // For example, a main work item gives true, a detail item that is not interrogating
            // gives false, and a detail item in InterrogationMode gives true.
            get { return !IsDetailWorkItem || InterrogationMode; }
        }

        /// <summary>
        /// | virtual.  Required when using the 
        /// | ExtendUberDatasetsForAllPresenters
        /// |
        /// | Return the DetailWorkItem Types (you can just NEW a list and 
        /// | Populate it if they are static, but if 
        /// | they're instance creatable dynamically then this needs to be 
        /// | overridden.
        /// </summary>
        protected virtual List<Type> DetailWorkItemTypes
        {
            // Returns a new empty list. This instance property is separate from the static
            // presenter property that ExtendUberDatasetForPresenter reads.
            get { return new List<Type>(); }
        }

        /// <summary>
        /// Does nothing unless the work item is a setup work item with a search results model in
        /// State and the flag actually changes. Switching it on populates immediately; switching it
        /// off does not clear anything.
        /// </summary>
        public static void AllowPopulateToHappen(WorkItem workItem, bool allowPopulateToHappen)
        {
            if (workItem is SetupViewWorkItemBase)
            {
                ISearchResultsModel searchResultsModel = workItem.State["topic://SearchResultsControl/searchresultsmodel"] as ISearchResultsModel;
                if (searchResultsModel == null)
                {
                    return;
                }
                if (searchResultsModel.AllowPopulateToHappen == allowPopulateToHappen)
                {
                    return;
                }
                searchResultsModel.AllowPopulateToHappen = allowPopulateToHappen;
                if (allowPopulateToHappen)
                {
                    searchResultsModel.Populate();
                }
            }
        }

        #endregion

        /// <summary>
        /// Update the various parts of the UI that have the title in them
        /// </summary>
        protected void UpdateViewTitleAndTextLabel()
        {
            if (SetupView == null)
            {
                return;
            }
            // The title is always built as unchanged, so this method never shows the dirty
            // indicator.
            string title = BuildViewTitle(PluralTerm, false);
            SetupView.Text = title;
            SetupView.SetTextLabel(title);
        }

        protected SetupViewWorkItemBase()
        {
        }

        #region DataSet Extension -- This used to happen in the Main Helper Process.

        /// <summary>
        /// Skips names already present, so each table keeps the position of its first report; for
        /// example, [A, B] merged with [B, C] gives [A, B, C]. A null list leaves both the list and
        /// State untouched.
        /// </summary>
        private void ExtendTablesToUseInAddOperation(IEnumerable<string> list)
        {
            if (list == null)
            {
                return;
            }

            foreach (string tableName in list)
            {
                if (!_tablesToUseInAddOperation.Contains(tableName))
                {
                    _tablesToUseInAddOperation.Add(tableName);
                }
            }

            State["topic://SetupViews/tablesToUseInAddOperation"] = _tablesToUseInAddOperation;
        }

        /// <summary>
        /// Returns true only when it created the detail workspace, which happens only if the main
        /// deck has no smart parts. Otherwise the existing workspace is reused, whatever its type.
        /// </summary>
        private bool EnsureItemDetailWorkspaceExists<TWorkspace>()
            where TWorkspace : Control, IWorkspace
        {
            if (Workspaces["_itemDetailMainDeck"].SmartParts.Count == 0)
            {
                TWorkspace tabWorkspace = Workspaces.AddNew<TWorkspace>("ItemDetailViewDetailWorkspace");
                tabWorkspace.TabStop = false;
                Workspaces["_itemDetailMainDeck"].Show(tabWorkspace);
                return true;
            }
            return false;
        }

        private void ExtendUberDatasetForModel<TModel>() where TModel : ModelBase
        {
            if (!this.NeedToExtendUberDataSet)
            {
                return;
            }

            this.InvokeFillSchema<TModel>();
        }

        private DataSet GenerateSimpleDataSet(string dataSetName)
        {
            // Invariant culture keeps the DataSet's formatting independent of the user's locale.
            // _setupEntityInstance must already be set, since its schema and primary key
            // descriptor are read here.
            DataSet dataSet = new DataSet(dataSetName) { Locale = CultureInfo.InvariantCulture };
            _setupEntityInstance.FillSchema(dataSet, _setupEntityInstance.ColumnDescriptors[_setupEntityInstance.PrimaryKeyName]);
            return dataSet;
        }

        #endregion
    }
}
