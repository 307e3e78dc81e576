// Stand-in for the outside library Microsoft.Practices.CompositeUI (not served by any registry): written from this program's calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Practices.CompositeUI.UIElements
{
    /// <summary>Puts UI elements into (and takes them out of) a menu, toolbar or similar container.</summary>
    public interface IUIElementAdapter
    {
        object Add(object uiElement);
        void Remove(object uiElement);
    }

    public abstract class UIElementAdapter<TUIElement> : IUIElementAdapter
    {
        public object Add(object uiElement) => Add((TUIElement)uiElement);
        public void Remove(object uiElement) => Remove((TUIElement)uiElement);
        protected abstract TUIElement Add(TUIElement uiElement);
        protected abstract void Remove(TUIElement uiElement);
    }

    /// <summary>Makes an adapter for a kind of container.</summary>
    public interface IUIElementAdapterFactory
    {
        IUIElementAdapter GetAdapter(object uiElement);
        bool Supports(object uiElement);
    }

    public interface IUIElementAdapterFactoryCatalog
    {
        IList<IUIElementAdapterFactory> Factories { get; }
        IUIElementAdapterFactory GetFactory(object element);
        void RegisterFactory(IUIElementAdapterFactory factory);
    }

    /// <summary>The registered factories; when none supports an element, factories of the loaded assemblies are tried.</summary>
    public class UIElementAdapterFactoryCatalog : IUIElementAdapterFactoryCatalog
    {
        readonly List<IUIElementAdapterFactory> _factories = new List<IUIElementAdapterFactory>();
        public IList<IUIElementAdapterFactory> Factories => _factories.AsReadOnly();
        public void RegisterFactory(IUIElementAdapterFactory factory) => _factories.Add(factory);

        public IUIElementAdapterFactory GetFactory(object element)
        {
            var found = _factories.LastOrDefault(f => f.Supports(element));
            if (found != null) return found;
            // When no registered factory supports the element, this stub goes through the loaded
            // assemblies. It creates each non-abstract factory type that has a public
            // parameterless constructor, registers it, and returns the first one that supports the
            // element. The library's catalog only searches the factories registered with it and
            // throws ArgumentException when none matches.
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException ex) { types = ex.Types.Where(t => t != null).ToArray(); }
                catch { continue; }
                foreach (var t in types)
                {
                    if (t.IsAbstract || !typeof(IUIElementAdapterFactory).IsAssignableFrom(t) || t.GetConstructor(Type.EmptyTypes) == null) continue;
                    if (_factories.Any(f => f.GetType() == t)) continue;
                    var factory = (IUIElementAdapterFactory)Activator.CreateInstance(t);
                    _factories.Add(factory);
                    if (factory.Supports(element)) return factory;
                }
            }
            throw new ArgumentException("No UI adapter factory supports " + element.GetType() + ".");
        }
    }

    /// <summary>A named place (menu, toolbar...) UI elements are added to through its adapter; elements added
    /// through a work item are removed when that work item ends.</summary>
    public class UIExtensionSite : IEnumerable<object>
    {
        internal sealed class Core { public IUIElementAdapter Adapter; public readonly List<object> Items = new List<object>(); }

        internal sealed class Entry
        {
            public Core Site; public object Item; public WorkItem Owner;
            public void Remove() => new UIExtensionSite(Site, Owner).Remove(Item);
        }

        readonly Core _core;
        readonly WorkItem _owner;

        internal UIExtensionSite(Core core, WorkItem owner) { _core = core; _owner = owner; }

        public int Count => _core.Items.Count;

        public TElement Add<TElement>(TElement uiElement)
        {
            var added = _core.Adapter.Add(uiElement);
            var result = added is TElement same ? same : default(TElement);
            _core.Items.Add(added);
            _owner?.SiteEntries.Add(new Entry { Site = _core, Item = added, Owner = _owner });
            return result;
        }

        public bool Contains(object uiElement) => _core.Items.Contains(uiElement);

        public void Remove(object uiElement)
        {
            if (!_core.Items.Remove(uiElement)) return;
            _core.Adapter.Remove(uiElement);
            void Walk(WorkItem w)
            {
                w.SiteEntries.RemoveAll(e => e.Site == _core && ReferenceEquals(e.Item, uiElement));
                foreach (var c in w.WorkItems) Walk(c.Value);
            }
            if (_owner != null) Walk(_owner.RootWorkItem);
        }

        public void Clear()
        {
            foreach (var item in _core.Items.ToList()) Remove(item);
        }

        public IEnumerator<object> GetEnumerator() => _core.Items.ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>The extension sites of a work item; names are also found in the parent work items.</summary>
    public class UIExtensionSiteCollection : IEnumerable<string>
    {
        readonly WorkItem _workItem;
        readonly Dictionary<string, UIExtensionSite.Core> _sites = new Dictionary<string, UIExtensionSite.Core>();

        internal UIExtensionSiteCollection(WorkItem workItem) { _workItem = workItem; }

        UIExtensionSiteCollection ParentSites => _workItem.Parent?.UIExtensionSites;

        public UIExtensionSite this[string siteName] =>
            new UIExtensionSite(Find(siteName) ?? throw new KeyNotFoundException("No UI extension site named '" + siteName + "'."), _workItem);

        UIExtensionSite.Core Find(string name) => _sites.TryGetValue(name, out var s) ? s : ParentSites?.Find(name);

        public bool Contains(string siteName) => Find(siteName) != null;

        public void RegisterSite(string siteName, IUIElementAdapter adapter)
        {
            if (Contains(siteName)) throw new ArgumentException("The UI extension site '" + siteName + "' is already registered.");
            _sites[siteName] = new UIExtensionSite.Core { Adapter = adapter };
        }

        public void RegisterSite(string siteName, object uiElement)
        {
            if (uiElement is IUIElementAdapter adapter) { RegisterSite(siteName, adapter); return; }
            var catalog = _workItem.Services.Get<IUIElementAdapterFactoryCatalog>(true);
            RegisterSite(siteName, catalog.GetFactory(uiElement).GetAdapter(uiElement));
        }

        public void UnregisterSite(string siteName)
        {
            if (!_sites.Remove(siteName)) ParentSites?.UnregisterSite(siteName);
        }

        public IEnumerator<string> GetEnumerator() => _sites.Keys.ToList().GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
