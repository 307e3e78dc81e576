// Stand-in for the outside library Microsoft.Practices.CompositeUI (not served by any registry): written from this program's calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Microsoft.Practices.CompositeUI.Collections;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.UIElements;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.ObjectBuilder;

namespace Microsoft.Practices.CompositeUI
{
    /// <summary>
    /// Activating is an extra status in this stub; the CAB library's WorkItemStatus has only
    /// Active, Inactive and Terminated.
    /// </summary>
    public enum WorkItemStatus { Inactive, Active, Terminated, Activating }

    /// <summary>
    /// A unit of work: holds its objects (built up by the builder on adding), services, state, child work items,
    /// workspaces, smart parts, commands and UI extension sites. Lookups of services, commands, workspaces
    /// and sites fall back to the parent work item.
    /// </summary>
    public class WorkItem : IDisposable
    {
        internal readonly List<KeyValuePair<string, object>> Store = new List<KeyValuePair<string, object>>();
        internal readonly HashSet<object> Built = new HashSet<object>(ReferenceComparer.Instance);
        /// <summary>Objects the work item created (and so disposes when it ends); objects handed in stay their owner's.</summary>
        internal readonly HashSet<object> Created = new HashSet<object>(ReferenceComparer.Instance);
        /// <summary>Objects added through SmartParts, which count as smart parts without the attribute.</summary>
        internal readonly HashSet<object> SmartPartMarks = new HashSet<object>(ReferenceComparer.Instance);
        internal readonly List<UIExtensionSite.Entry> SiteEntries = new List<UIExtensionSite.Entry>();
        Builder _builder;
        WorkItemLocator _locator;
        bool _initialized;

        public WorkItem()
        {
            ID = Guid.NewGuid().ToString();
        }

        public string ID { get; private set; }
        public WorkItem Parent { get; private set; }
        public WorkItem RootWorkItem => Parent == null ? this : Parent.RootWorkItem;
        public WorkItemStatus Status { get; private set; }
        public Builder Builder => _builder;
        public IReadWriteLocator Locator => _locator;

        public ServiceCollection Services { get; private set; }
        public ManagedObjectCollection<object> Items { get; private set; }
        public ManagedObjectCollection<WorkItem> WorkItems { get; private set; }
        public ManagedObjectCollection<IWorkspace> Workspaces { get; private set; }
        public ManagedObjectCollection<object> SmartParts { get; private set; }
        public ManagedObjectCollection<Command> Commands { get; private set; }
        public ManagedObjectCollection<EventTopic> EventTopics { get; private set; }
        public UIExtensionSiteCollection UIExtensionSites { get; private set; }

        public State State { get; private set; }

        public event EventHandler Activated;
        public event EventHandler<CancelEventArgs> Activating;
        public event EventHandler Deactivated;
        public event EventHandler<CancelEventArgs> Deactivating;
        public event EventHandler RunStarted;
        public event EventHandler Terminated;
        public event EventHandler<CancelEventArgs> Terminating;
        public event EventHandler Disposed;

        /// <summary>Makes this the root work item, built with the given builder.</summary>
        public void InitializeRootWorkItem(Builder builder)
        {
            Initialize(null, builder);
            builder.BuildUp(_locator, GetType(), ID, this);
        }

        internal void Initialize(WorkItem parent, Builder builder)
        {
            if (_initialized) return;
            _initialized = true;
            Parent = parent;
            _builder = builder;
            _locator = new WorkItemLocator(this);
            Services = new ServiceCollection(this);
            Items = new ManagedObjectCollection<object>(this, o => true, false);
            WorkItems = new ManagedObjectCollection<WorkItem>(this, o => o is WorkItem, false);
            Workspaces = new ManagedObjectCollection<IWorkspace>(this, o => o is IWorkspace, true);
            SmartParts = new ManagedObjectCollection<object>(this, o => o != null && (SmartPartMarks.Contains(o) || o.GetType().IsDefined(typeof(SmartPartAttribute), true)), false);
            SmartParts.Added += (s, e) => SmartPartMarks.Add(e.Data);
            Commands = new ManagedObjectCollection<Command>(this, o => o is Command, true, id => new Command(id));
            EventTopics = new ManagedObjectCollection<EventTopic>(this, o => o is EventTopic, true, id => new EventTopic(id));
            UIExtensionSites = new UIExtensionSiteCollection(this);
            State = new State(ID);
            if (parent == null) AddRequiredServices();
        }

        void AddRequiredServices()
        {
            Services.Add<IWorkItemActivationService>(new SimpleWorkItemActivationService());
        }

        /// <summary>Starts the work item (once built): raises RunStarted.</summary>
        public void Run()
        {
            ThrowIfTerminated();
            OnRunStarted();
        }

        public void Activate()
        {
            ThrowIfTerminated();
            if (Status == WorkItemStatus.Active) return;
            var args = new CancelEventArgs();
            OnActivating(args);
            if (args.Cancel) return;
            Status = WorkItemStatus.Activating;
            var service = Services.Get<IWorkItemActivationService>();
            service?.ChangeStatus(this);
            // The activation service may have refused (and deactivated) the work item meanwhile.
            if (Status != WorkItemStatus.Activating) return;
            Status = WorkItemStatus.Active;
            OnActivated();
        }

        public void Deactivate()
        {
            if (Status == WorkItemStatus.Inactive || Status == WorkItemStatus.Terminated) return;
            var args = new CancelEventArgs();
            OnDeactivating(args);
            if (args.Cancel)
            {
                // A refused deactivation leaves the work item Activating, which the activation service reads as the refusal.
                Status = WorkItemStatus.Activating;
                return;
            }
            Status = WorkItemStatus.Inactive;
            OnDeactivated();
        }

        /// <summary>Ends the work item: its children end, its objects are torn down and disposed, it leaves its parent.</summary>
        public void Terminate()
        {
            if (Status == WorkItemStatus.Terminated) return;
            var args = new CancelEventArgs();
            OnTerminating(args);
            if (args.Cancel) return;
            Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing || Status == WorkItemStatus.Terminated) return;
            Status = WorkItemStatus.Terminated;
            if (_initialized)
            {
                foreach (var child in WorkItems.Select(p => p.Value).ToList()) child.Terminate();
                foreach (var entry in SiteEntries.ToList()) entry.Remove();
                foreach (var pair in Store.ToList())
                {
                    // Workspaces stay resolvable by name while a derived work item's Dispose detaches from them.
                    if (ReferenceEquals(pair.Value, this) || pair.Value is WorkItem || pair.Value is IWorkspace) continue;
                    bool created = Created.Contains(pair.Value);
                    RemoveObject(pair.Value);
                    if (created && pair.Value is IDisposable d) { try { d.Dispose(); } catch (ObjectDisposedException) { } }
                }
                Services.DisposeAll();
                _builder.TearDown(_locator, this);
                if (Parent != null && Parent.Status != WorkItemStatus.Terminated) Parent.RemoveObject(this);
            }
            OnTerminated();
            Disposed?.Invoke(this, EventArgs.Empty);
        }

        void ThrowIfTerminated()
        {
            if (Status == WorkItemStatus.Terminated) throw new ObjectDisposedException(GetType().Name);
        }

        protected virtual void OnRunStarted() => RunStarted?.Invoke(this, EventArgs.Empty);
        protected virtual void OnActivating(CancelEventArgs args) => Activating?.Invoke(this, args);
        protected virtual void OnActivated() => Activated?.Invoke(this, EventArgs.Empty);
        protected virtual void OnDeactivating(CancelEventArgs args) => Deactivating?.Invoke(this, args);
        protected virtual void OnDeactivated() => Deactivated?.Invoke(this, EventArgs.Empty);
        protected virtual void OnTerminating(CancelEventArgs args) => Terminating?.Invoke(this, args);
        protected virtual void OnTerminated() => Terminated?.Invoke(this, EventArgs.Empty);

        // ---- object store -------------------------------------------------------------------------

        internal bool ContainsObject(object item) => Store.Any(p => ReferenceEquals(p.Value, item));

        /// <summary>The event director the objects being built get for their subscriptions.</summary>
        [ThreadStatic] internal static IEventDirector CurrentEventDirector;

        internal object AddObject(object item, string id, Type typeToBuild, IEventDirector eventDirector)
        {
            var saved = CurrentEventDirector;
            CurrentEventDirector = eventDirector ?? saved;
            try { return AddObject(item, id, typeToBuild); }
            finally { CurrentEventDirector = saved; }
        }

        /// <summary>Adds an object under an id and builds it up (injection, events, commands, child controls).</summary>
        internal object AddObject(object item, string id, Type typeToBuild)
        {
            ThrowIfTerminated();
            if (item != null && ContainsObject(item)) return item;
            id = id ?? Guid.NewGuid().ToString();
            bool created = item == null;
            if (Store.Any(p => p.Key == id))
                throw new ArgumentException("An object with the id '" + id + "' is already in the work item.");
            if (item is WorkItem child) child.Initialize(this, _builder);
            if (item != null) Store.Add(new KeyValuePair<string, object>(id, item));
            try
            {
                item = _builder.BuildUp(_locator, typeToBuild ?? item.GetType(), id, item);
            }
            catch
            {
                if (item != null) Store.RemoveAll(p => ReferenceEquals(p.Value, item));
                throw;
            }
            if (!ContainsObject(item)) Store.Add(new KeyValuePair<string, object>(id, item));
            if (created) Created.Add(item);
            if (item is WorkItem w) { if (w.ID != id) w.ID = id; w.State.ID = id; }
            Built.Add(item);
            return item;
        }

        internal void AddBuiltObject(object item, string id, bool created = false)
        {
            if (item == null || ContainsObject(item)) return;
            if (created) Created.Add(item);
            Store.Add(new KeyValuePair<string, object>(id ?? Guid.NewGuid().ToString(), item));
            Built.Add(item);
        }

        internal void RemoveObject(object item)
        {
            if (!ContainsObject(item)) return;
            Store.RemoveAll(p => ReferenceEquals(p.Value, item));
            SmartPartMarks.Remove(item);
            Created.Remove(item);
            if (Built.Remove(item) && !(item is WorkItem)) _builder.TearDown(_locator, item);
        }

        /// <summary>The work item whose objects include the given object, looking from here upwards.</summary>
        internal static WorkItem FromLocator(IBuilderContext context) =>
            (WorkItem)context.Locator.Get(new DependencyResolutionLocatorKey(typeof(WorkItem), null));

        sealed class ReferenceComparer : IEqualityComparer<object>
        {
            public static readonly ReferenceComparer Instance = new ReferenceComparer();
            public new bool Equals(object x, object y) => ReferenceEquals(x, y);
            public int GetHashCode(object obj) => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }
    }

    /// <summary>The locator a work item builds its objects with: finds the work item, its services and its objects by id.</summary>
    internal sealed class WorkItemLocator : Locator
    {
        readonly WorkItem _workItem;
        public WorkItemLocator(WorkItem workItem) : base(workItem.Parent?.Locator) { _workItem = workItem; }

        public override object Get(object key, SearchMode mode = SearchMode.Local)
        {
            if (key is DependencyResolutionLocatorKey k)
            {
                if (k.ID == null)
                {
                    if (k.Type.IsInstanceOfType(_workItem)) return _workItem;
                    var service = _workItem.Services.Get(k.Type);
                    if (service != null) return service;
                }
                else
                {
                    foreach (var p in _workItem.Store)
                        if (p.Key == k.ID && (k.Type == null || k.Type.IsInstanceOfType(p.Value))) return p.Value;
                }
            }
            else if (key is Type t && t.IsInstanceOfType(_workItem)) return _workItem;
            return base.Get(key, mode);
        }

        public override bool Contains(object key, SearchMode mode = SearchMode.Local) => Get(key, mode) != null;

        public override void Add(object key, object value)
        {
            if (key is DependencyResolutionLocatorKey k && value != null) _workItem.AddBuiltObject(value, k.ID, true);
            else base.Add(key, value);
        }
    }

    /// <summary>The builder a CAB application uses: object creation, injection, event broker and commands.</summary>
    public class Builder : BuilderBase<BuilderStage>
    {
        public Builder()
        {
            Strategies.AddNew<CreationStrategy>(BuilderStage.Creation);
            Strategies.AddNew<WorkItemStrategy>(BuilderStage.Creation);
            Strategies.AddNew<PropertyInjectionStrategy>(BuilderStage.Initialization);
            Strategies.AddNew<EventBrokerStrategy>(BuilderStage.Initialization);
            Strategies.AddNew<CommandStrategy>(BuilderStage.Initialization);
            Strategies.AddNew<BuilderAwareStrategy>(BuilderStage.PostInitialization);
        }
    }

    /// <summary>Gives a freshly created child work item its parent before anything is injected into it.</summary>
    public class WorkItemStrategy : BuilderStrategy
    {
        public override object BuildUp(IBuilderContext context, Type typeToBuild, object existing, string idToBuild)
        {
            if (existing is WorkItem child)
            {
                var parent = WorkItem.FromLocator(context);
                if (parent != null && !ReferenceEquals(parent, child))
                {
                    child.Initialize(parent, parent.Builder);
                    parent.AddBuiltObject(child, idToBuild);
                }
            }
            return base.BuildUp(context, typeToBuild, existing, idToBuild);
        }
    }

    /// <summary>An object that wants to hear when it has been built up or torn down.</summary>
    public interface IBuilderAware
    {
        void OnBuiltUp(string id);
        void OnTearingDown();
    }

    /// <summary>
    /// This stub declares BuilderAwareStrategy and IBuilderAware in the CompositeUI namespace,
    /// whereas ObjectBuilder declares both in Microsoft.Practices.ObjectBuilder.
    /// </summary>
    public class BuilderAwareStrategy : BuilderStrategy
    {
        public override object BuildUp(IBuilderContext context, Type typeToBuild, object existing, string idToBuild)
        {
            var result = base.BuildUp(context, typeToBuild, existing, idToBuild);
            (result as IBuilderAware)?.OnBuiltUp(idToBuild);
            return result;
        }

        public override object TearDown(IBuilderContext context, object item)
        {
            (item as IBuilderAware)?.OnTearingDown();
            return base.TearDown(context, item);
        }
    }
}
