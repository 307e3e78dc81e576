// Stand-in for the outside library Microsoft.Practices.ObjectBuilder (not served by any registry): written from this program's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Microsoft.Practices.ObjectBuilder
{
    /// <summary>The stages a build passes through, in order.</summary>
    public enum BuilderStage { PreCreation, Creation, Initialization, PostInitialization }

    public enum SearchMode { Local, Up }

    public enum NotPresentBehavior { CreateNew, ReturnNull, Throw }

    public class DependencyMissingException : Exception
    {
        public DependencyMissingException() { }
        public DependencyMissingException(string message) : base(message) { }
        public DependencyMissingException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>Key under which a built object is found by type and id.</summary>
    public sealed class DependencyResolutionLocatorKey
    {
        public DependencyResolutionLocatorKey(Type type, string id) { Type = type; ID = id; }
        public Type Type { get; }
        public string ID { get; }
        public override bool Equals(object obj) => obj is DependencyResolutionLocatorKey k && k.Type == Type && k.ID == ID;
        public override int GetHashCode() => (Type?.GetHashCode() ?? 0) ^ (ID?.GetHashCode() ?? 0);
    }

    public interface IReadWriteLocator
    {
        IReadWriteLocator ParentLocator { get; }
        object Get(object key, SearchMode mode = SearchMode.Local);
        bool Contains(object key, SearchMode mode = SearchMode.Local);
        void Add(object key, object value);
        bool Remove(object key);
    }

    /// <summary>A dictionary of objects by key, with an optional parent searched upwards.</summary>
    public class Locator : IReadWriteLocator
    {
        /// <summary>
        /// Values are held by strong references here, so an object added to the locator stays alive
        /// as long as the locator does; the library's Locator holds its values through weak
        /// references and lets them be collected.
        /// </summary>
        readonly Dictionary<object, object> _items = new Dictionary<object, object>();
        public Locator() { }
        public Locator(IReadWriteLocator parent) { ParentLocator = parent; }
        public IReadWriteLocator ParentLocator { get; }
        public virtual object Get(object key, SearchMode mode = SearchMode.Local)
        {
            if (_items.TryGetValue(key, out var v)) return v;
            return mode == SearchMode.Up && ParentLocator != null ? ParentLocator.Get(key, mode) : null;
        }
        public virtual bool Contains(object key, SearchMode mode = SearchMode.Local) =>
            _items.ContainsKey(key) || (mode == SearchMode.Up && ParentLocator != null && ParentLocator.Contains(key, mode));
        public virtual void Add(object key, object value) { _items[key] = value; }
        public virtual bool Remove(object key) => _items.Remove(key);
    }

    public interface IBuilderContext
    {
        IReadWriteLocator Locator { get; }
        IBuilderStrategy HeadOfChain { get; }
        IBuilderStrategy GetNextInChain(IBuilderStrategy current);
    }

    public interface IBuilderStrategy
    {
        object BuildUp(IBuilderContext context, Type typeToBuild, object existing, string idToBuild);
        object TearDown(IBuilderContext context, object item);
    }

    /// <summary>Base of a strategy: by default hands the build on to the next strategy.</summary>
    public abstract class BuilderStrategy : IBuilderStrategy
    {
        public virtual object BuildUp(IBuilderContext context, Type typeToBuild, object existing, string idToBuild)
        {
            var next = context.GetNextInChain(this);
            return next != null ? next.BuildUp(context, typeToBuild, existing, idToBuild) : existing;
        }

        public virtual object TearDown(IBuilderContext context, object item)
        {
            var next = context.GetNextInChain(this);
            return next != null ? next.TearDown(context, item) : item;
        }
    }

    public class StrategyList<TStageEnum>
    {
        readonly SortedDictionary<int, List<IBuilderStrategy>> _stages = new SortedDictionary<int, List<IBuilderStrategy>>();

        public void Add(IBuilderStrategy strategy, TStageEnum stage)
        {
            int key = Convert.ToInt32(stage);
            if (!_stages.TryGetValue(key, out var list)) _stages[key] = list = new List<IBuilderStrategy>();
            list.Add(strategy);
        }

        public void AddNew<TStrategy>(TStageEnum stage) where TStrategy : IBuilderStrategy, new() => Add(new TStrategy(), stage);

        public IList<IBuilderStrategy> MakeStrategyChain() => _stages.Values.SelectMany(l => l).ToList();
    }

    public class BuilderContext : IBuilderContext
    {
        readonly IList<IBuilderStrategy> _chain;
        public BuilderContext(IList<IBuilderStrategy> chain, IReadWriteLocator locator) { _chain = chain; Locator = locator; }
        public IReadWriteLocator Locator { get; }
        public IBuilderStrategy HeadOfChain => _chain.Count > 0 ? _chain[0] : null;
        public IBuilderStrategy GetNextInChain(IBuilderStrategy current)
        {
            int i = _chain.IndexOf(current);
            return i >= 0 && i + 1 < _chain.Count ? _chain[i + 1] : null;
        }
    }

    /// <summary>Runs an object through the strategies of each stage, in stage order (tear-down in reverse).</summary>
    public class BuilderBase<TStageEnum>
    {
        public StrategyList<TStageEnum> Strategies { get; } = new StrategyList<TStageEnum>();

        /// <summary>
        /// This stub has no policy list: each strategy decides only from attributes and reflection,
        /// unlike the library's BuilderBase, which also carries policies that its strategies
        /// consult.
        /// </summary>
        public virtual object BuildUp(IReadWriteLocator locator, Type typeToBuild, string idToBuild, object existing)
        {
            var ctx = new BuilderContext(Strategies.MakeStrategyChain(), locator);
            return ctx.HeadOfChain == null ? existing : ctx.HeadOfChain.BuildUp(ctx, typeToBuild, existing, idToBuild);
        }

        public TTypeToBuild BuildUp<TTypeToBuild>(IReadWriteLocator locator, string idToBuild, object existing) =>
            (TTypeToBuild)BuildUp(locator, typeof(TTypeToBuild), idToBuild, existing);

        public virtual TItem TearDown<TItem>(IReadWriteLocator locator, TItem item)
        {
            var chain = Strategies.MakeStrategyChain().Reverse().ToList();
            var ctx = new BuilderContext(chain, locator);
            return ctx.HeadOfChain == null ? item : (TItem)ctx.HeadOfChain.TearDown(ctx, item);
        }
    }

    /// <summary>A parameter or property attribute that supplies the value to inject.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property, AllowMultiple = false)]
    public abstract class ParameterAttribute : Attribute
    {
        public abstract object GetValue(IBuilderContext context, Type memberType, string memberName);
    }

    /// <summary>Injects an object found by type and name in the locator, or creates one when absent.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class DependencyAttribute : ParameterAttribute
    {
        public string Name { get; set; }
        public Type CreateType { get; set; }
        public SearchMode SearchMode { get; set; } = SearchMode.Up;
        public NotPresentBehavior NotPresentBehavior { get; set; } = NotPresentBehavior.CreateNew;

        public override object GetValue(IBuilderContext context, Type memberType, string memberName)
        {
            var key = new DependencyResolutionLocatorKey(memberType, Name);
            if (context.Locator.Contains(key, SearchMode)) return context.Locator.Get(key, SearchMode);
            if (Name == null)
            {
                var byType = context.Locator.Get(memberType, SearchMode);
                if (byType != null) return byType;
            }
            switch (NotPresentBehavior)
            {
                case NotPresentBehavior.ReturnNull: return null;
                case NotPresentBehavior.Throw: throw new DependencyMissingException("Dependency " + memberType + " '" + Name + "' is missing.");
                default:
                    object created = context.HeadOfChain.BuildUp(context, CreateType ?? memberType, null, Name);
                    context.Locator.Add(key, created);
                    return created;
            }
        }
    }

    /// <summary>Injects a newly built object of the member's type.</summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class CreateNewAttribute : ParameterAttribute
    {
        public override object GetValue(IBuilderContext context, Type memberType, string memberName)
        {
            object created = context.HeadOfChain.BuildUp(context, memberType, null, null);
            context.Locator.Add(new DependencyResolutionLocatorKey(memberType, Guid.NewGuid().ToString()), created);
            return created;
        }
    }

    /// <summary>Marks the constructor used to build the object.</summary>
    [AttributeUsage(AttributeTargets.Constructor)]
    public sealed class InjectionConstructorAttribute : Attribute { }

    /// <summary>Creation stage: builds a new object when there is none, through its injection constructor.</summary>
    public class CreationStrategy : BuilderStrategy
    {
        public override object BuildUp(IBuilderContext context, Type typeToBuild, object existing, string idToBuild)
        {
            if (existing == null && typeToBuild != null)
            {
                if (typeToBuild.IsInterface || typeToBuild.IsAbstract)
                    throw new ArgumentException("Cannot create an instance of " + typeToBuild + ".");
                var ctors = typeToBuild.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                var ctor = ctors.FirstOrDefault(c => c.IsDefined(typeof(InjectionConstructorAttribute), true))
                           ?? ctors.Where(c => c.IsPublic).OrderBy(c => c.GetParameters().Length).FirstOrDefault(c => c.GetParameters().Length == 0)
                           ?? (ctors.Count(c => c.IsPublic) == 1 ? ctors.First(c => c.IsPublic) : null)
                           ?? ctors.FirstOrDefault(c => c.GetParameters().Length == 0);
                if (ctor == null) throw new ArgumentException("No constructor to build " + typeToBuild + ".");
                var args = ctor.GetParameters().Select(p => Injection.ResolveParameter(context, p)).ToArray();
                try { existing = ctor.Invoke(args); }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                }
            }
            return base.BuildUp(context, typeToBuild, existing, idToBuild);
        }
    }

    /// <summary>Initialization stage: sets the properties marked with a parameter attribute.</summary>
    public class PropertyInjectionStrategy : BuilderStrategy
    {
        public override object BuildUp(IBuilderContext context, Type typeToBuild, object existing, string idToBuild)
        {
            if (existing != null)
            {
                foreach (var prop in existing.GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    var attr = (ParameterAttribute)prop.GetCustomAttributes(typeof(ParameterAttribute), true).FirstOrDefault();
                    if (attr == null || !prop.CanWrite || prop.GetIndexParameters().Length > 0) continue;
                    prop.SetValue(existing, attr.GetValue(context, prop.PropertyType, prop.Name), null);
                }
            }
            return base.BuildUp(context, typeToBuild, existing, idToBuild);
        }
    }

    public static class Injection
    {
        /// <summary>Value for a constructor or method parameter: its attribute decides, else a dependency by type.</summary>
        public static object ResolveParameter(IBuilderContext context, ParameterInfo p)
        {
            var attr = (ParameterAttribute)p.GetCustomAttributes(typeof(ParameterAttribute), true).FirstOrDefault()
                       ?? new DependencyAttribute();
            return attr.GetValue(context, p.ParameterType, p.Name);
        }
    }
}
