// Stand-in for the outside library Microsoft.Practices.CompositeUI (not served by any registry): written from this program's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.ObjectBuilder;

namespace Microsoft.Practices.CompositeUI
{
    /// <summary>Named values kept by a work item; a missing key reads as null.</summary>
    [Serializable]
    public class State
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public State() : this(Guid.NewGuid().ToString()) { }
        public State(string id) { ID = id; }

        public string ID { get; set; }
        public int Count => _values.Count;
        public ICollection<string> Keys => _values.Keys.ToList();

        [field: NonSerialized]
        public event EventHandler<StateChangedEventArgs> StateChanged;

        public object this[string key]
        {
            get => key != null && _values.TryGetValue(key, out var v) ? v : null;
            set
            {
                if (key == null) throw new ArgumentNullException(nameof(key));
                _values.TryGetValue(key, out var old);
                _values[key] = value;
                StateChanged?.Invoke(this, new StateChangedEventArgs(key, value, old));
            }
        }

        public bool Contains(string key) => _values.ContainsKey(key);

        public void Remove(string key)
        {
            if (!_values.TryGetValue(key, out var old)) return;
            _values.Remove(key);
            StateChanged?.Invoke(this, new StateChangedEventArgs(key, null, old));
        }
    }

    public class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(string key, object newValue, object oldValue = null) { Key = key; NewValue = newValue; OldValue = oldValue; }
        public string Key { get; }
        public object NewValue { get; }
        public object OldValue { get; }
    }

    /// <summary>Injects the work item's state value under the given key (the member's name when none is given).</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public sealed class StateAttribute : ParameterAttribute
    {
        public StateAttribute() { }
        public StateAttribute(string stateKey) { StateKey = stateKey; }
        public string StateKey { get; }

        public override object GetValue(IBuilderContext context, Type memberType, string memberName)
        {
            var workItem = WorkItem.FromLocator(context);
            var value = workItem?.State[StateKey ?? memberName];
            return value == null || memberType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, memberType);
        }
    }

    /// <summary>Injects the service of the member's type (or of Type), searched from the work item upwards.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public sealed class ServiceDependencyAttribute : ParameterAttribute
    {
        public Type Type { get; set; }
        public bool Required { get; set; } = true;

        public override object GetValue(IBuilderContext context, Type memberType, string memberName)
        {
            var workItem = WorkItem.FromLocator(context);
            var type = Type ?? memberType;
            if (type == typeof(WorkItem) || (typeof(WorkItem).IsAssignableFrom(type) && type.IsInstanceOfType(workItem))) return workItem;
            return workItem.Services.Get(type, Required);
        }
    }

    /// <summary>Injects a trace source of the given name.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public sealed class TraceSourceAttribute : ParameterAttribute
    {
        static readonly Dictionary<string, System.Diagnostics.TraceSource> Sources = new Dictionary<string, System.Diagnostics.TraceSource>();
        public TraceSourceAttribute(string sourceName) { SourceName = sourceName; }
        public string SourceName { get; }

        public static System.Diagnostics.TraceSource GetSource(string name)
        {
            lock (Sources)
            {
                if (!Sources.TryGetValue(name, out var s)) Sources[name] = s = new System.Diagnostics.TraceSource(name);
                return s;
            }
        }

        /// <summary>
        /// This stub takes trace sources from one static table for the whole process, so every work
        /// item gets the same TraceSource for a given name. The library instead gets the source
        /// from the work item's ITraceSourceCatalogService.
        /// </summary>
        public override object GetValue(IBuilderContext context, Type memberType, string memberName) => GetSource(SourceName);
    }

    /// <summary>Marks a class as a service to register under the given type.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ServiceAttribute : Attribute
    {
        public ServiceAttribute() { }
        public ServiceAttribute(Type registerAs) { RegisterAs = registerAs; }
        public Type RegisterAs { get; }
        public bool AddOnDemand { get; set; }
    }

    public class ServiceMissingException : Exception
    {
        public ServiceMissingException() { }
        public ServiceMissingException(string message) : base(message) { }
        public ServiceMissingException(string message, Exception inner) : base(message, inner) { }
        public ServiceMissingException(Type serviceType) : base("The service " + serviceType + " is not available.") { }
        public ServiceMissingException(Type serviceType, object component) : base("The service " + serviceType + " needed by " + component + " is not available.") { }
    }

    /// <summary>Moves the active work item as work items are activated.</summary>
    public interface IWorkItemActivationService
    {
        void ChangeStatus(WorkItem workItem);
    }

    /// <summary>Keeps one active work item: activating another deactivates the current one.</summary>
    public class SimpleWorkItemActivationService : IWorkItemActivationService
    {
        WorkItem _active;

        public void ChangeStatus(WorkItem workItem)
        {
            if (workItem.Status != WorkItemStatus.Activating || ReferenceEquals(workItem, _active)) return;
            if (_active != null && _active.Status == WorkItemStatus.Active) _active.Deactivate();
            _active = workItem;
        }
    }
}

namespace Microsoft.Practices.CompositeUI.Utility
{
    /// <summary>Event arguments carrying one value.</summary>
    public class DataEventArgs<TData> : EventArgs
    {
        public DataEventArgs(TData data) { Data = data; }
        public TData Data { get; }
        public override string ToString() => Data?.ToString() ?? string.Empty;
    }
}
