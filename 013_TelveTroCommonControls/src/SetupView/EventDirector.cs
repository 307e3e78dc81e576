/*
 * Keeps a setup-view tab from handling broker events until it is shown, and replays them once it
 * is. While the tab is not live, GetEventSubscriptionHandler hands back a delegate that queues
 * each event in _events instead of running it. The tab becomes live when one of its views is
 * activated in the workspace, when LoadDataAndMakeLive is called, or when record navigation
 * happens while it is active. In each case LoadTabData first merges the tab's columns and the
 * current record into the shared uber DataSet, and then the IsLiveTab setter replays the queue in
 * arrival order. ConfigureForActiveTab must register the workspace and views before IsActiveTab
 * can be true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Common.Model.SetupView;
using TelveTro.Common.Model.SetupView.ItemDetailControl;
using TelveTro.Common.Models;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.ObjectBuilder;

namespace TelveTro.Common.Controls.SetupView
{
    [UsedImplicitly]
    public class EventDirector : IEventDirector
    {
        #region Constructors

        /// <summary>
        /// ds supplies only the tab's column layout, while uberDataSet is the shared set that loads
        /// are merged into. The preserve list decides which queued events survive a new row load.
        /// </summary>
        public EventDirector(string identifier, ICommonDataService dataService, DataSet ds, DataSet uberDataSet,
            List<string> eventNamesToPreserveForEventDirectors)
        {
            _identifier = identifier;
            _uberDataSet = uberDataSet;
            _eventNamesToPreserveForEventDirectors = eventNamesToPreserveForEventDirectors;

            _tabDataSet = ds;
            _itemDetailModel = new ItemDetailModel(dataService);
            _itemDetailModel.UberDataSet = ds.Clone(); //Make sure we have the columns which may not have been loaded yet.
        }

        #endregion

        #region Implementation of IEventDirector

        /// <summary>
        /// While live, no delegate is supplied. Otherwise the returned delegate ignores the
        /// exception list and trace source, and only queues the call together with the subscriber
        /// and method handles needed to rebuild it later.
        /// </summary>
        public EventSubscriptionHandler GetEventSubscriptionHandler(WeakReference wrSubscriber, Type handlerEventArgsType,
            RuntimeMethodHandle methodHandle, RuntimeTypeHandle typeHandle, string eventName)
        {
            if (IsLiveTab)
            {
                return null;
            }
            return delegate(object sender, EventArgs e, List<Exception> exceptions, System.Diagnostics.TraceSource traceSource)
                   {
                       CacheEventForLater(sender, e, wrSubscriber, handlerEventArgsType, methodHandle,
                           typeHandle, eventName);
                       return;
                   };
        }

        #endregion

        #region Events

        [EventPublication("Watch for UberDataSet changes", PublicationScope.WorkItem)]
        public event EventHandler<DataEventNullableArgs<Tuple<bool?, DataSet>>> CabWatchForUberDataSetChanges;

        [EventPublication("Suspend dirty flag changes", PublicationScope.WorkItem)]
        public event EventHandler CabSuspendDirtyFlagChanges;

        [EventPublication("Resume dirty flag changes", PublicationScope.WorkItem)]
        public event EventHandler CabResumeDirtyFlagChanges;

        #endregion

        #region Event Sinks

        /// <summary>
        /// Only the active tab reloads, using the new key. Every other tab is set not live, so
        /// later events for it are queued until it is shown. Loading comes before IsLiveTab is set,
        /// so replayed handlers see the new data.
        /// </summary>
        [EventSubscription("Event director clear cache")]
        public void CabPrepareForRecordNavigation(object sender, PrepareForRecordNavigationEventArgs e)
        {
            if (IsActiveTab)
            {
                LoadTabData(e.CurrentSelectionKey);
            }
            IsLiveTab = IsActiveTab;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// GetPrimaryRow reads EntityInstance.TableName, so this must be set before any load or
        /// replay of row-loaded events.
        /// </summary>
        [State("topic://SetupViews/entityInstance")]
        public CommonEntityBase EntityInstance
        {
            get { return _itemDetailModel.EntityInstance; }
            set { _itemDetailModel.EntityInstance = value; }
        }

        [State("topic://SetupViews/primaryEntityInstance")]
        public CommonEntityBase PrimaryEntityInstance
        {
            get { return _itemDetailModel.PrimaryEntityInstance; }
            set { _itemDetailModel.PrimaryEntityInstance = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Only the first call subscribes to SmartPartActivated, so the handler is attached once.
        /// Later calls with the same workspace just add the view, without checking for duplicates,
        /// and a different workspace throws.
        /// </summary>
        public void ConfigureForActiveTab(IWorkspace workspace, Control view)
        {
            if (workspace == null)
                throw new ArgumentNullException("workspace", "This code expects non-null arguments");
            if (view == null)
                throw new ArgumentNullException("view", "This code expects non-null arguments");

            if (_workspace != null && _workspace != workspace)
                throw new InvalidOperationException("This code assumes that all of our tabs are on the same workspace.");

            if (_workspace == null)
            {
                workspace.SmartPartActivated += SmartPartActivated;
            }
            _workspace = workspace;
            _views.Add(view);
        }

        public bool ManagesView(Control view)
        {
            return _views.Contains(view);
        }

        internal List<Control> Views
        {
            get { return _views; }
        }

        /// <summary>
        /// Uses the primary key value of the first row in the entity's table. When that table is
        /// empty the key is null, so only the column layout is merged and no record is loaded.
        /// </summary>
        public void LoadTabData()
        {
            var row = GetPrimaryRow();
            LoadTabData(row == null ? null : row[PrimaryEntityInstance.PrimaryKeyName]);
        }

        /// <summary>
        /// Deduplicates by delegate equality. The action runs at the next replay, in queue order
        /// with the cached events, even if the tab is already live.
        /// </summary>
        public void AddNonEventActionForLater(Action action)
        {
            if (!_events.Exists(e => e.NonEventAction == action))
            {
                _events.Add(new EventData {NonEventAction = action});
            }
        }

        /// <summary>
        /// Registers the UberDataset columns needed for this setup view tab.
        /// The tab datasets have all the columns defined but not populated with data.
        /// </summary>
        public void RegisterMvpTriad<M, V, P>([NotNull] SetupViewWorkItemBase setupViewWorkItemBase, M model, V view, P presenter) 
            where M : ModelBase 
            where V : Control 
            where P : class
        {
            if(model != null)
            {
                SetupViewMethods.InvokeFillSchema<M>(_tabDataSet, setupViewWorkItemBase);
            }

            if(presenter != null)
            {
                setupViewWorkItemBase.ExtendUberDatasetForPresenter<V, P>(view, _tabDataSet);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// False until ConfigureForActiveTab has run, and true only while the workspace's active
        /// smart part is one of this director's views.
        /// </summary>
        public bool IsActiveTab
        {
            get
            {
                if (_workspace == null || _views.Count == 0)
                {
                    return false;
                }
                return _views.Contains(_workspace.ActiveSmartPart as Control);
            }
        }

        /// <summary>
        /// Setting true replays the queue every time, even if the tab was already live. Setting
        /// false makes new subscription handlers queue instead.
        /// </summary>
        public bool IsLiveTab
        {
            get { return _isLiveTab; }
            set
            {
                _isLiveTab = value;
                if (value) FireCachedEvents();
            }
        }

        /// <summary>
        /// No-op when already live. Otherwise the data is loaded before the replay, for the same
        /// reason as in record navigation.
        /// </summary>
        public void LoadDataAndMakeLive()
        {
            if (IsLiveTab) return;
            LoadTabData();
            IsLiveTab = true;
        }

        /// <summary>
        /// The queue is copied and cleared before iterating, so actions that enqueue during the
        /// replay do not change the list being enumerated and stay queued for the next replay. If a
        /// handler throws, the loop ends and the remaining copied entries are lost, because the
        /// queue was already cleared.
        /// </summary>
        private void FireCachedEvents()
        {
            var events = new List<EventData>(_events);
            _events.Clear();
            foreach (var data in events)
            {
                if (data.NonEventAction != null)
                {
                    data.NonEventAction();
                    continue;
                }

                Delegate handler = null;
                // If the subscriber has been collected, the entry is skipped. Otherwise the
                // handler is rebuilt by reflection, using the stored type as the delegate type.
                var target = data.WrSubscriber.Target;
                if (target != null)
                {
                    MethodBase methodBase = MethodBase.GetMethodFromHandle(data.MethodHandle,
                        data.TypeHandle);
                    handler = Delegate.CreateDelegate(data.HandlerEventArgsType,
                        target, (MethodInfo) methodBase);
                }

                if (handler == null) continue;

                // For both row-loaded events the cached arguments are replaced with the row
                // currently first in the table, possibly null. This way the handler sees the row
                // loaded now rather than the one present when the event was queued. Dirty-flag
                // changes are suspended around the call and resumed in finally, even if the
                // handler throws.
                if (data.EventName == @"Pre Data source row loaded" || data.EventName == @"Data source row loaded")
                {
                    CabSuspendDirtyFlagChanges?.Invoke(this, EventArgs.Empty);
                    try
                    {
                        DataEventNullableArgs<DataRow> eventData = Tools.MakeNullableEventArgs(GetPrimaryRow());
                        handler.DynamicInvoke(data.Sender, eventData);
                    }
                    finally
                    {
                        CabResumeDirtyFlagChanges?.Invoke(this, EventArgs.Empty);
                    }
                }
                else
                {
                    handler.DynamicInvoke(data.Sender, data.EventArgs);
                }
            }
        }

        /// <summary>
        /// Returns the first row of the entity's table in the uber DataSet, or null when it has no
        /// rows.
        /// </summary>
        private DataRow GetPrimaryRow()
        {
            DataRow row = null;
            if (_uberDataSet.Tables[EntityInstance.TableName].Rows.Count > 0)
            {
                row = _uberDataSet.Tables[EntityInstance.TableName].Rows[0];
            }
            return row;
        }

        /// <summary>
        /// Builds a working set from the uber DataSet's columns plus the tab's own columns. The
        /// model loads the record into it, and then the combined set is merged back so the uber
        /// DataSet gains the tab's columns and data.
        /// </summary>
        private void LoadTabData(object key)
        {
            CabSuspendDirtyFlagChanges?.Invoke(this, EventArgs.Empty);
            
            DataSet ds = _uberDataSet.Clone();
            ds.Merge(_tabDataSet.Clone(), false, MissingSchemaAction.Add);
            _itemDetailModel.UberDataSet = ds;

            //This call does the actual data load.
            //It only happens when the current selection key is not null.
            if (key != null)
            {
                _itemDetailModel.CabSelectionChanged(this,
                    new DataEventArgs<Tuple<object, object>>(new Tuple<object, object>(key, null)));
            }
            
            DalUtilityMethods.PerformDataSetAction(_itemDetailModel.DataService, _uberDataSet, DalUtilityMethods.DataSetActions.BeginEdit, false);

            // The merge runs in both directions with preserveChanges false, so incoming values
            // overwrite current ones. MissingSchemaAction.Add first adds the uber rows to the
            // working set and then adds any tab columns and loaded rows back into the uber set.
            ds.Merge(_uberDataSet, false, MissingSchemaAction.Add);
            _uberDataSet.Merge(ds, false, MissingSchemaAction.Add);

            DalUtilityMethods.PerformDataSetAction(_itemDetailModel.DataService, _uberDataSet, DalUtilityMethods.DataSetActions.EndEdit, false);
            
            //Alert upstream
            CabWatchForUberDataSetChanges?.Invoke(this, Tools.MakeNullableEventArgs(new Tuple<bool?, DataSet>(null, _uberDataSet)));
            CabResumeDirtyFlagChanges?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs for every smart part activated in the workspace and ignores those that are not
        /// ours. Data is loaded only on the first activation, but the queue is replayed on each
        /// one.
        /// </summary>
        private void SmartPartActivated(object sender, WorkspaceEventArgs e)
        {
            if (!IsActiveTab) return;
            if (!IsLiveTab)
            {
                LoadTabData();
            }
            IsLiveTab = true;
        }

        /// <summary>
        /// Entries are appended in arrival order without deduplication. For example, with the queue
        /// [A, B, RowLoaded1] and a preserve list of [B], a new row-loaded event leaves [B,
        /// RowLoaded2]. The new event is added after pruning, so it always survives.
        /// </summary>
        void CacheEventForLater(object sender, EventArgs eventArgs, WeakReference wrSubscriber, Type handlerEventArgsType,
            RuntimeMethodHandle methodHandle, RuntimeTypeHandle typeHandle, string eventName)
        {
            //when a new row is loaded, drop every cached event that is not
            //marked to be preserved, since those represent an earlier state
            //of the underlying model.
            if (eventName == @"Data source row loaded")
            {
                // The loop walks backwards so that RemoveAt does not shift entries that have not
                // been visited yet. Queued actions have a null EventName, so they are dropped here
                // unless the preserve list contains null.
                for (int i = _events.Count - 1; i >= 0; i--)
                {
                    if(!_eventNamesToPreserveForEventDirectors.Contains(_events[i].EventName))
                    {
                        _events.RemoveAt(i);
                    }
                }
            }

            _events.Add(new EventData
                        {
                            Sender = sender,
                            EventArgs = eventArgs,
                            WrSubscriber = wrSubscriber,
                            HandlerEventArgsType = handlerEventArgsType,
                            MethodHandle = methodHandle,
                            TypeHandle = typeHandle,
                            EventName = eventName,
                        });
        }
        #endregion

        #region Data

        private bool _isLiveTab;
        private readonly ItemDetailModel _itemDetailModel;
        private readonly string _identifier;
        private readonly DataSet _uberDataSet;
        private readonly DataSet _tabDataSet;
        private readonly List<Control> _views = new List<Control>();
        private IWorkspace _workspace;
        /// <summary>
        /// A queue of deferred events and actions, emptied only by FireCachedEvents or by the
        /// row-loaded pruning.
        /// </summary>
        private readonly List<EventData> _events = new List<EventData>();
        private readonly List<string> _eventNamesToPreserveForEventDirectors;

        /// <summary>
        /// Holds either a NonEventAction or the data needed to rebuild and invoke an event handler.
        /// The subscriber is held weakly so that a queued event does not keep it alive.
        /// </summary>
        private class EventData
        {
            public object Sender { get; set; }
            public EventArgs EventArgs { get; set; }
            public WeakReference WrSubscriber { get; set; }
            public Type HandlerEventArgsType { get; set; }
            public RuntimeMethodHandle MethodHandle { get; set; }
            public RuntimeTypeHandle TypeHandle { get; set; }
            public string EventName { get; set; }
            public Action NonEventAction { get; set; }
        }
        #endregion
    }
}
