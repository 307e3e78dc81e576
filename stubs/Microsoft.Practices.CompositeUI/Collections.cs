// Stand-in for the outside library Microsoft.Practices.CompositeUI (not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Practices.CompositeUI.Utility;

namespace Microsoft.Practices.CompositeUI.Collections
{
    /// <summary>
    /// A view of the objects of a work item that pass a filter, by id. Adding builds the object up in the
    /// work item; some views (workspaces, commands) also find ids in the parent work items.
    /// </summary>
    public class ManagedObjectCollection<TItem> : IEnumerable<KeyValuePair<string, TItem>>
    {
        readonly WorkItem _workItem;
        readonly Func<object, bool> _filter;
        readonly bool _searchUp;
        readonly Func<string, TItem> _creator;

        internal ManagedObjectCollection(WorkItem workItem, Func<object, bool> filter, bool searchUp, Func<string, TItem> creator = null)
        {
            _workItem = workItem; _filter = filter; _searchUp = searchUp; _creator = creator;
        }

        public event EventHandler<DataEventArgs<TItem>> Added;
        public event EventHandler<DataEventArgs<TItem>> Removed;

        IEnumerable<KeyValuePair<string, TItem>> Local =>
            _workItem.Store.Where(p => p.Value is TItem && _filter(p.Value)).Select(p => new KeyValuePair<string, TItem>(p.Key, (TItem)p.Value));

        public int Count => Local.Count();

        public TItem this[string id]
        {
            get
            {
                var found = Get(id);
                if (found == null && _creator != null) found = AddNew(typeof(TItem), id) is TItem t ? t : Add(_creator(id), id);
                return found;
            }
        }

        public TItem Add(TItem item) => Add(item, null);

        public TItem Add(TItem item, string id)
        {
            if (item == null) throw new ArgumentNullException(nameof(item));
            var result = (TItem)_workItem.AddObject(item, id, null);
            Added?.Invoke(this, new DataEventArgs<TItem>(result));
            return result;
        }

        public TTypeToBuild AddNew<TTypeToBuild>() where TTypeToBuild : TItem => (TTypeToBuild)AddNew(typeof(TTypeToBuild), null);
        public TTypeToBuild AddNew<TTypeToBuild>(string id) where TTypeToBuild : TItem => (TTypeToBuild)AddNew(typeof(TTypeToBuild), id);
        public TItem AddNew(Type typeToBuild) => AddNew(typeToBuild, null);
        public TTypeToBuild AddNew<TTypeToBuild>(string id, EventBroker.IEventDirector eventDirector) where TTypeToBuild : TItem => (TTypeToBuild)AddNew(typeof(TTypeToBuild), id, eventDirector);

        /// <summary>Builds a new object whose event subscriptions go through the given event director.</summary>
        public TItem AddNew(Type typeToBuild, string id, EventBroker.IEventDirector eventDirector)
        {
            var result = (TItem)_workItem.AddObject(null, id, typeToBuild, eventDirector);
            Added?.Invoke(this, new DataEventArgs<TItem>(result));
            return result;
        }

        public TItem AddNew(Type typeToBuild, string id)
        {
            if (typeToBuild == typeof(Commands.Command) && _creator != null) return Add(_creator(id), id);
            if (typeToBuild == typeof(EventBroker.EventTopic) && _creator != null) return Add(_creator(id), id);
            var result = (TItem)_workItem.AddObject(null, id, typeToBuild);
            Added?.Invoke(this, new DataEventArgs<TItem>(result));
            return result;
        }

        public TItem Get(string id)
        {
            foreach (var p in Local) if (p.Key == id) return p.Value;
            if (_searchUp && _workItem.Parent != null)
            {
                var parent = Parent(_workItem.Parent);
                if (parent != null) { var p = parent.Get(id); if (p != null) return p; }
            }
            return default(TItem);
        }

        public TTypeToGet Get<TTypeToGet>(string id) where TTypeToGet : TItem => Get(id) is TTypeToGet found ? found : default(TTypeToGet);

        ManagedObjectCollection<TItem> Parent(WorkItem parent)
        {
            object c = null;
            if (typeof(TItem) == typeof(SmartParts.IWorkspace)) c = parent.Workspaces;
            else if (typeof(TItem) == typeof(Commands.Command)) c = parent.Commands;
            else if (typeof(TItem) == typeof(EventBroker.EventTopic)) c = parent.EventTopics;
            return c as ManagedObjectCollection<TItem>;
        }

        public bool Contains(string id) => Get(id) != null;
        public bool ContainsObject(TItem item) => Local.Any(p => ReferenceEquals(p.Value, item));
        public bool Contains(TItem item) => ContainsObject(item);

        public ICollection<TSearchType> FindByType<TSearchType>() => Local.Select(p => p.Value).OfType<TSearchType>().ToList();
        public ICollection<TItem> FindByType(Type searchType) => Local.Select(p => p.Value).Where(v => searchType.IsInstanceOfType(v)).ToList();

        public void Remove(TItem item)
        {
            if (!ContainsObject(item)) return;
            _workItem.RemoveObject(item);
            Removed?.Invoke(this, new DataEventArgs<TItem>(item));
        }

        public IEnumerator<KeyValuePair<string, TItem>> GetEnumerator() => Local.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The services of a work item by the type they are registered as; lookups go on to the parent's services.</summary>
    public class ServiceCollection : IEnumerable<KeyValuePair<Type, object>>
    {
        readonly WorkItem _workItem;
        readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        internal ServiceCollection(WorkItem workItem) { _workItem = workItem; }

        public event EventHandler<DataEventArgs<object>> Added;
        public event EventHandler<DataEventArgs<object>> Removed;

        ServiceCollection ParentServices => _workItem.Parent?.Services;

        public void Add<TService>(TService serviceInstance) => Add(typeof(TService), serviceInstance);

        public void Add(Type serviceType, object serviceInstance) => Add(serviceType, serviceInstance, null);

        /// <summary>Registers a service; the instance joins the work item's objects under the given id (a new one when null).</summary>
        public void Add(Type serviceType, object serviceInstance, string id)
        {
            if (serviceType == null) throw new ArgumentNullException(nameof(serviceType));
            if (serviceInstance == null) throw new ArgumentNullException(nameof(serviceInstance));
            if (_services.ContainsKey(serviceType))
                throw new ArgumentException("A service of type " + serviceType + " is already registered.");
            _services[serviceType] = serviceInstance;
            if (!_workItem.ContainsObject(serviceInstance) && !ReferenceEquals(serviceInstance, _workItem))
                _workItem.AddObject(serviceInstance, id, null);
            Added?.Invoke(this, new DataEventArgs<object>(serviceInstance));
        }

        public TService AddNew<TService>() => (TService)AddNew(typeof(TService), typeof(TService));
        public TRegisterAs AddNew<TService, TRegisterAs>() where TService : TRegisterAs => (TRegisterAs)AddNew(typeof(TService), typeof(TRegisterAs));
        public object AddNew(Type serviceType) => AddNew(serviceType, serviceType);

        public object AddNew(Type serviceType, Type registerAs)
        {
            if (_services.ContainsKey(registerAs))
                throw new ArgumentException("A service of type " + registerAs + " is already registered.");
            var instance = _workItem.AddObject(null, null, serviceType);
            _services[registerAs] = instance;
            Added?.Invoke(this, new DataEventArgs<object>(instance));
            return instance;
        }

        public TService Get<TService>() => (TService)Get(typeof(TService), false);
        public TService Get<TService>(bool ensureExists) => (TService)Get(typeof(TService), ensureExists);
        public object Get(Type serviceType) => Get(serviceType, false);

        public object Get(Type serviceType, bool ensureExists)
        {
            if (_services.TryGetValue(serviceType, out var s)) return s;
            var fromParent = ParentServices?.Get(serviceType, false);
            if (fromParent == null && ensureExists) throw new ServiceMissingException(serviceType);
            return fromParent;
        }

        public bool Contains<TService>() => Contains(typeof(TService));
        public bool Contains(Type serviceType) => ContainsLocal(serviceType) || (ParentServices?.Contains(serviceType) ?? false);
        public bool ContainsLocal(Type serviceType) => _services.ContainsKey(serviceType);

        public void Remove<TService>() => Remove(typeof(TService));

        public void Remove(Type serviceType)
        {
            if (!_services.TryGetValue(serviceType, out var instance)) return;
            _services.Remove(serviceType);
            if (!_services.Values.Any(v => ReferenceEquals(v, instance))) _workItem.RemoveObject(instance);
            Removed?.Invoke(this, new DataEventArgs<object>(instance));
        }

        internal void DisposeAll()
        {
            foreach (var s in _services.Values.Distinct().ToList())
                if (!ReferenceEquals(s, _workItem) && _workItem.Created.Contains(s) && s is IDisposable d) { try { d.Dispose(); } catch (ObjectDisposedException) { } }
            _services.Clear();
        }

        public IEnumerator<KeyValuePair<Type, object>> GetEnumerator() => _services.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
