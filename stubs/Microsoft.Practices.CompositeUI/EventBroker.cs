// Stand-in for the outside library Microsoft.Practices.CompositeUI (not served by any registry): written from this program's calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Practices.ObjectBuilder;

namespace Microsoft.Practices.CompositeUI.EventBroker
{
    /// <summary>Which subscribers a publication reaches.</summary>
    public enum PublicationScope { Global, WorkItem, Descendants }

    /// <summary>On which thread a subscriber is called.</summary>
    public enum ThreadOption { Publisher, UserInterface, UserInterfaceAsync, Background }

    [AttributeUsage(AttributeTargets.Event, AllowMultiple = true)]
    public sealed class EventPublicationAttribute : Attribute
    {
        public EventPublicationAttribute(string topic) : this(topic, PublicationScope.Global) { }
        public EventPublicationAttribute(string topic, PublicationScope scope) { Topic = topic; Scope = scope; }
        public string Topic { get; }
        public PublicationScope Scope { get; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class EventSubscriptionAttribute : Attribute
    {
        public EventSubscriptionAttribute(string topic) { Topic = topic; }
        public EventSubscriptionAttribute(string topic, ThreadOption threadOption) { Topic = topic; Thread = threadOption; }
        public string Topic { get; }
        public ThreadOption Thread { get; set; }
    }

    /// <summary>Delivers (or holds back) one event to one subscriber in place of the normal call.</summary>
    public delegate void EventSubscriptionHandler(object sender, EventArgs e, List<Exception> exceptions, TraceSource traceSource);

    /// <summary>
    /// Given to objects built with it: for each event one of their subscriptions receives, it may return a
    /// handler that replaces the normal delivery (null lets the subscriber be called as usual).
    /// </summary>
    public interface IEventDirector
    {
        EventSubscriptionHandler GetEventSubscriptionHandler(WeakReference wrSubscriber, Type handlerEventArgsType,
            RuntimeMethodHandle methodHandle, RuntimeTypeHandle typeHandle, string eventName);
    }

    /// <summary>Thrown after a topic was fired when one or more subscribers threw.</summary>
    public class EventTopicException : Exception
    {
        public EventTopicException(EventTopic topic, ReadOnlyCollection<Exception> exceptions)
            : base("One or more exceptions were thrown by subscribers of the topic '" + topic.Name + "'.", exceptions.FirstOrDefault())
        {
            Topic = topic;
            Exceptions = exceptions;
        }

        public EventTopic Topic { get; }
        public ReadOnlyCollection<Exception> Exceptions { get; }
    }

    /// <summary>
    /// A named topic: publications are events of objects in work items, subscriptions are handler methods.
    /// Topics live in the root work item, so every work item shares them.
    /// </summary>
    public class EventTopic
    {
        static readonly TraceSource Trace = TraceSourceAttribute.GetSource("Microsoft.Practices.CompositeUI.EventBroker.EventTopic");
        readonly List<Publication> _publications = new List<Publication>();
        readonly List<Subscription> _subscriptions = new List<Subscription>();

        public EventTopic() { }
        public EventTopic(string name) { Name = name; }

        public string Name { get; private set; }
        public bool Enabled { get; set; } = true;
        public int PublicationCount => _publications.Count;
        public int SubscriptionCount { get { Clean(); return _subscriptions.Count; } }

        sealed class Publication
        {
            public WeakReference Publisher; public EventInfo Event; public Delegate Handler; public WorkItem WorkItem; public PublicationScope Scope;
        }

        sealed class Subscription
        {
            public WeakReference Subscriber; public MethodInfo Method; public WorkItem WorkItem; public ThreadOption Thread; public SynchronizationContext Context;
            public IEventDirector Director;

            /// <summary>The delegate type a handler of this method's signature has.</summary>
            public Type HandlerType
            {
                get
                {
                    var argsType = Method.GetParameters()[1].ParameterType;
                    return argsType == typeof(EventArgs) ? typeof(EventHandler) : typeof(EventHandler<>).MakeGenericType(argsType);
                }
            }
        }

        void Clean() => _subscriptions.RemoveAll(s => !s.Subscriber.IsAlive);

        public void AddPublication(object publisher, string eventName, WorkItem workItem, PublicationScope scope)
        {
            var ev = publisher.GetType().GetEvent(eventName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                     ?? throw new ArgumentException("No event " + eventName + " on " + publisher.GetType());
            var relay = new Relay(this, workItem, scope);
            var handler = Delegate.CreateDelegate(ev.EventHandlerType, relay, Relay.Method);
            ev.GetAddMethod(true).Invoke(publisher, new object[] { handler });
            _publications.Add(new Publication { Publisher = new WeakReference(publisher), Event = ev, Handler = handler, WorkItem = workItem, Scope = scope });
        }

        public void RemovePublication(object publisher, string eventName)
        {
            foreach (var p in _publications.Where(p => ReferenceEquals(p.Publisher.Target, publisher) && p.Event.Name == eventName).ToList())
            {
                p.Event.GetRemoveMethod(true).Invoke(publisher, new object[] { p.Handler });
                _publications.Remove(p);
            }
        }

        public bool ContainsPublication(object publisher, string eventName) =>
            _publications.Any(p => ReferenceEquals(p.Publisher.Target, publisher) && p.Event.Name == eventName);

        public void AddSubscription(object subscriber, string handlerMethodName, WorkItem workItem, ThreadOption threadOption)
        {
            var method = subscriber.GetType().GetMethod(handlerMethodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                         ?? throw new ArgumentException("No method " + handlerMethodName + " on " + subscriber.GetType());
            AddSubscription(subscriber, method, workItem, threadOption);
        }

        internal void AddSubscription(object subscriber, MethodInfo method, WorkItem workItem, ThreadOption threadOption, IEventDirector director = null)
        {
            if (method.GetParameters().Length != 2)
                throw new ArgumentException("The handler " + method.Name + " of topic " + Name + " must take (object sender, EventArgs e).");
            Clean();
            if (_subscriptions.Any(s => ReferenceEquals(s.Subscriber.Target, subscriber) && s.Method.GetBaseDefinition() == method.GetBaseDefinition())) return;
            _subscriptions.Add(new Subscription
            {
                Subscriber = new WeakReference(subscriber), Method = method, WorkItem = workItem, Thread = threadOption, Director = director,
                Context = threadOption == ThreadOption.UserInterface || threadOption == ThreadOption.UserInterfaceAsync ? UIContext.Current : null
            });
        }

        public void RemoveSubscription(object subscriber, string handlerMethodName) =>
            _subscriptions.RemoveAll(s => ReferenceEquals(s.Subscriber.Target, subscriber) && s.Method.Name == handlerMethodName);

        public bool ContainsSubscription(object subscriber, string handlerMethodName) =>
            _subscriptions.Any(s => ReferenceEquals(s.Subscriber.Target, subscriber) && s.Method.Name == handlerMethodName);

        internal void RemoveAll(object item)
        {
            foreach (var p in _publications.Where(p => ReferenceEquals(p.Publisher.Target, item)).ToList()) RemovePublication(item, p.Event.Name);
            _subscriptions.RemoveAll(s => ReferenceEquals(s.Subscriber.Target, item) || !s.Subscriber.IsAlive);
        }

        /// <summary>Calls the subscribers the scope reaches; collected handler exceptions are thrown together afterwards.</summary>
        public virtual void Fire(object sender, EventArgs e, WorkItem workItem, PublicationScope scope)
        {
            if (!Enabled) return;
            Clean();
            Trace.TraceEvent(TraceEventType.Verbose, 0, "Firing topic " + Name);
            var errors = new List<Exception>();
            foreach (var s in _subscriptions.ToList())
            {
                var target = s.Subscriber.Target;
                if (target == null || !InScope(s.WorkItem, workItem, scope)) continue;
                if (s.WorkItem != null && s.WorkItem.Status == WorkItemStatus.Terminated) continue;
                if (s.Director != null)
                {
                    var handler = s.Director.GetEventSubscriptionHandler(s.Subscriber, s.HandlerType, s.Method.MethodHandle, s.Method.DeclaringType.TypeHandle, Name);
                    if (handler != null)
                    {
                        try { handler(sender, e, errors, Trace); }
                        catch (Exception ex) { errors.Add(ex); }
                        continue;
                    }
                }
                try { Call(s, target, sender, e, errors); }
                catch (Exception ex) { errors.Add(ex); }
            }
            if (errors.Count > 0)
            {
                Trace.TraceEvent(TraceEventType.Error, 0, "Subscribers of topic " + Name + " threw " + errors.Count + " exception(s).");
                throw new EventTopicException(this, errors.AsReadOnly());
            }
        }

        static bool InScope(WorkItem subscriberItem, WorkItem publisherItem, PublicationScope scope)
        {
            if (scope == PublicationScope.Global || publisherItem == null) return true;
            if (scope == PublicationScope.WorkItem) return ReferenceEquals(subscriberItem, publisherItem);
            for (var w = subscriberItem; w != null; w = w.Parent) if (ReferenceEquals(w, publisherItem)) return true;
            return false;
        }

        static void Call(Subscription s, object target, object sender, EventArgs e, List<Exception> errors)
        {
            var args = new[] { sender, e };
            void Invoke()
            {
                try { s.Method.Invoke(target, args); }
                catch (TargetInvocationException ex) { throw ex.InnerException ?? ex; }
            }
            switch (s.Thread)
            {
                case ThreadOption.Background:
                    ThreadPool.QueueUserWorkItem(_ => { try { Invoke(); } catch (Exception ex) { Trace.TraceEvent(TraceEventType.Error, 0, ex.ToString()); } });
                    break;
                case ThreadOption.UserInterfaceAsync when s.Context != null:
                    s.Context.Post(_ => Invoke(), null);
                    break;
                case ThreadOption.UserInterface when s.Context != null && SynchronizationContext.Current != s.Context:
                    Exception error = null;
                    s.Context.Send(_ => { try { Invoke(); } catch (Exception ex) { error = ex; } }, null);
                    if (error != null) errors.Add(error);
                    break;
                default:
                    Invoke();
                    break;
            }
        }

        sealed class Relay
        {
            public static readonly MethodInfo Method = typeof(Relay).GetMethod(nameof(Handle));
            readonly EventTopic _topic; readonly WorkItem _workItem; readonly PublicationScope _scope;
            public Relay(EventTopic topic, WorkItem workItem, PublicationScope scope) { _topic = topic; _workItem = workItem; _scope = scope; }
            public void Handle(object sender, EventArgs e) => _topic.Fire(sender, e, _workItem, _scope);
        }
    }

    /// <summary>The user interface thread's synchronization context, noted when controls are built.</summary>
    public static class UIContext
    {
        static SynchronizationContext _context;
        public static SynchronizationContext Current
        {
            get => _context ?? (SynchronizationContext.Current is System.Windows.Forms.WindowsFormsSynchronizationContext c ? _context = c : null);
            set => _context = value;
        }
    }

    /// <summary>Registers an object's [EventPublication] events and [EventSubscription] methods with the topics of the root work item.</summary>
    public class EventBrokerStrategy : BuilderStrategy
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public override object BuildUp(IBuilderContext context, Type typeToBuild, object existing, string idToBuild)
        {
            if (existing != null)
            {
                var workItem = existing as WorkItem ?? WorkItem.FromLocator(context);
                if (workItem != null)
                {
                    var topics = workItem.RootWorkItem.EventTopics;
                    foreach (var ev in Events(existing.GetType()))
                        foreach (EventPublicationAttribute a in ev.GetCustomAttributes(typeof(EventPublicationAttribute), true))
                            if (!topics[a.Topic].ContainsPublication(existing, ev.Name))
                                topics[a.Topic].AddPublication(existing, ev.Name, workItem, a.Scope);
                    foreach (var m in Methods(existing.GetType()))
                        foreach (EventSubscriptionAttribute a in m.GetCustomAttributes(typeof(EventSubscriptionAttribute), true))
                            topics[a.Topic].AddSubscription(existing, m, workItem, a.Thread, WorkItem.CurrentEventDirector);
                }
            }
            return base.BuildUp(context, typeToBuild, existing, idToBuild);
        }

        public override object TearDown(IBuilderContext context, object item)
        {
            var workItem = item as WorkItem ?? WorkItem.FromLocator(context);
            if (workItem != null)
                foreach (var t in workItem.RootWorkItem.EventTopics) t.Value.RemoveAll(item);
            return base.TearDown(context, item);
        }

        internal static IEnumerable<EventInfo> Events(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var e in t.GetEvents(All | BindingFlags.DeclaredOnly)) yield return e;
        }

        internal static IEnumerable<MethodInfo> Methods(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var m in t.GetMethods(All | BindingFlags.DeclaredOnly)) yield return m;
        }
    }
}
