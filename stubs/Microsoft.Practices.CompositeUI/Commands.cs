// Stand-in for the outside library Microsoft.Practices.CompositeUI (not served by any registry): written from this program's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Practices.ObjectBuilder;

namespace Microsoft.Practices.CompositeUI.Commands
{
    /// <summary>
    /// How a command's invokers show: Enabled (also named Available) shows them enabled, Disabled shows them
    /// greyed, Unavailable (also named Excluded) hides them.
    /// </summary>
    public enum CommandStatus
    {
        Enabled = 0,
        Disabled = 1,
        Unavailable = 2,
        Available = Enabled,
        Excluded = Unavailable,
    }

    /// <summary>
    /// A named command: handlers ([CommandHandler] methods) run on Execute; invokers (menu items, tools,
    /// buttons) execute it from the named event and show its status through their Enabled/Visible properties.
    /// </summary>
    public class Command
    {
        readonly List<Invoker> _invokers = new List<Invoker>();
        CommandStatus _status = CommandStatus.Enabled;

        public Command() { }
        public Command(string name) { Name = name; }

        public string Name { get; set; }

        public event EventHandler ExecuteAction;
        public event EventHandler Changed;

        public CommandStatus Status
        {
            get => _status;
            set
            {
                if (_status == value) return;
                _status = value;
                foreach (var i in _invokers) i.ShowStatus(value);
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Execute()
        {
            if (_status != CommandStatus.Enabled) return;
            ExecuteAction?.Invoke(this, EventArgs.Empty);
        }

        public void AddInvoker(object invoker, string eventName)
        {
            if (invoker == null) throw new ArgumentNullException(nameof(invoker));
            if (_invokers.Any(i => ReferenceEquals(i.Target, invoker) && i.EventName == eventName)) return;
            var entry = new Invoker(this, invoker, eventName);
            _invokers.Add(entry);
            entry.ShowStatus(_status);
        }

        public void RemoveInvoker(object invoker, string eventName)
        {
            foreach (var i in _invokers.Where(i => ReferenceEquals(i.Target, invoker) && i.EventName == eventName).ToList())
            {
                i.Detach();
                _invokers.Remove(i);
            }
        }

        public IList<object> GetInvokers() => _invokers.Select(i => i.Target).ToList();

        sealed class Invoker
        {
            readonly Command _command;
            readonly CommandAdapter _adapter;
            public readonly object Target;
            public readonly string EventName;

            public Invoker(Command command, object target, string eventName)
            {
                _command = command; Target = target; EventName = eventName;
                _adapter = CommandAdapter.For(target, eventName);
                _adapter.AddInvoker(target, eventName, command);
            }

            public void Detach() => _adapter.RemoveInvoker(Target, EventName, _command);
            public void ShowStatus(CommandStatus status) => _adapter.ShowStatus(Target, status);
        }
    }

    /// <summary>
    /// Connects a kind of invoker to commands: executes the command from the invoker's event and shows the
    /// command's status on it. Adapters of the loaded assemblies are found by themselves; the default one
    /// uses the named .NET event and the Enabled/Visible properties (or those of SharedProps).
    /// </summary>
    public abstract class CommandAdapter
    {
        static readonly List<CommandAdapter> Known = new List<CommandAdapter>();
        static readonly HashSet<System.Reflection.Assembly> Scanned = new HashSet<System.Reflection.Assembly>();

        public abstract bool CanHandle(object invoker, string eventName);
        public abstract void AddInvoker(object invoker, string eventName, Command command);
        public abstract void RemoveInvoker(object invoker, string eventName, Command command);
        public abstract void ShowStatus(object invoker, CommandStatus status);

        public static void Register(CommandAdapter adapter) { lock (Known) Known.Insert(0, adapter); }

        /// <summary>
        /// In this stub, the adapter is found by scanning the loaded assemblies, each only once,
        /// for concrete CommandAdapter types that have a parameterless constructor. It takes the
        /// first adapter whose CanHandle accepts the invoker, and otherwise falls back to the
        /// default EventCommandAdapter. CAB instead creates adapters from the invoker types
        /// registered with its ICommandAdapterMapService.
        /// </summary>
        internal static CommandAdapter For(object invoker, string eventName)
        {
            lock (Known)
            {
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (!Scanned.Add(asm) || asm.IsDynamic) continue;
                    // Adapters can only live in this assembly or in one that references it.
                    if (asm != typeof(CommandAdapter).Assembly && !asm.GetReferencedAssemblies().Any(r => r.Name == typeof(CommandAdapter).Assembly.GetName().Name)) continue;
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); } catch { continue; }
                    foreach (var t in types)
                        if (!t.IsAbstract && typeof(CommandAdapter).IsAssignableFrom(t) && t != typeof(EventCommandAdapter) && t.GetConstructor(Type.EmptyTypes) != null)
                            Known.Add((CommandAdapter)Activator.CreateInstance(t));
                }
                return Known.FirstOrDefault(a => a.CanHandle(invoker, eventName)) ?? EventCommandAdapter.Instance;
            }
        }
    }

    /// <summary>The default adapter: the invoker's named event executes the command.</summary>
    public class EventCommandAdapter : CommandAdapter
    {
        internal static readonly EventCommandAdapter Instance = new EventCommandAdapter();
        static readonly MethodInfo HandleMethod = typeof(Relay).GetMethod(nameof(Relay.Handle));
        readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, List<Relay>> _relays = new System.Runtime.CompilerServices.ConditionalWeakTable<object, List<Relay>>();

        sealed class Relay
        {
            public Command Command; public string EventName; public Delegate Handler;
            public void Handle(object sender, EventArgs e) => Command.Execute();
        }

        public override bool CanHandle(object invoker, string eventName) => invoker.GetType().GetEvent(eventName) != null;

        public override void AddInvoker(object invoker, string eventName, Command command)
        {
            var ev = invoker.GetType().GetEvent(eventName) ?? throw new ArgumentException("No event " + eventName + " on " + invoker.GetType());
            var relay = new Relay { Command = command, EventName = eventName };
            relay.Handler = Delegate.CreateDelegate(ev.EventHandlerType, relay, HandleMethod);
            ev.AddEventHandler(invoker, relay.Handler);
            _relays.GetOrCreateValue(invoker).Add(relay);
        }

        public override void RemoveInvoker(object invoker, string eventName, Command command)
        {
            if (!_relays.TryGetValue(invoker, out var list)) return;
            var ev = invoker.GetType().GetEvent(eventName);
            foreach (var r in list.Where(r => r.Command == command && r.EventName == eventName).ToList())
            {
                ev?.RemoveEventHandler(invoker, r.Handler);
                list.Remove(r);
            }
        }

        public override void ShowStatus(object invoker, CommandStatus status)
        {
            var props = invoker.GetType().GetProperty("SharedProps")?.GetValue(invoker, null) ?? invoker;
            Set(props, "Visible", status != CommandStatus.Unavailable);
            Set(props, "Enabled", status == CommandStatus.Enabled);
        }

        static void Set(object target, string name, bool value)
        {
            var p = target.GetType().GetProperty(name, typeof(bool));
            if (p != null && p.CanWrite) p.SetValue(target, value, null);
        }
    }

    /// <summary>Marks a method (object sender, EventArgs e) that runs when the named command executes.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class CommandHandlerAttribute : Attribute
    {
        public CommandHandlerAttribute(string commandName) { CommandName = commandName; }
        public string CommandName { get; }
    }

    /// <summary>Hooks [CommandHandler] methods to the work item's commands (found upwards, else created).</summary>
    public class CommandStrategy : BuilderStrategy
    {
        sealed class Hook { public Command Command; public EventHandler Handler; }
        readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, List<Hook>> _hooks = new System.Runtime.CompilerServices.ConditionalWeakTable<object, List<Hook>>();

        public override object BuildUp(IBuilderContext context, Type typeToBuild, object existing, string idToBuild)
        {
            if (existing != null)
            {
                var workItem = existing as WorkItem ?? WorkItem.FromLocator(context);
                if (workItem != null)
                    foreach (var m in EventBroker.EventBrokerStrategy.Methods(existing.GetType()))
                        foreach (CommandHandlerAttribute a in m.GetCustomAttributes(typeof(CommandHandlerAttribute), false))
                        {
                            var handler = (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), existing, m);
                            var command = workItem.Commands[a.CommandName];
                            command.ExecuteAction += handler;
                            _hooks.GetOrCreateValue(existing).Add(new Hook { Command = command, Handler = handler });
                        }
            }
            return base.BuildUp(context, typeToBuild, existing, idToBuild);
        }

        public override object TearDown(IBuilderContext context, object item)
        {
            if (_hooks.TryGetValue(item, out var hooks))
            {
                foreach (var h in hooks) h.Command.ExecuteAction -= h.Handler;
                _hooks.Remove(item);
            }
            return base.TearDown(context, item);
        }
    }
}
