// Stand-in for the outside library Infragistics.Practices.CompositeUI.WinForms (not served by any registry): written from this program's calls.
using System;
using System.Linq;
using System.Reflection;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Practices.CompositeUI.Commands;
using Microsoft.Practices.CompositeUI.UIElements;

namespace Infragistics.Practices.CompositeUI.WinForms.UIElements
{
    /// <summary>
    /// Adds tools to a toolbar's or menu's tools: the tool becomes (or replaces) the manager's root tool of its
    /// key and an instance of it is put in the collection; the instance is returned.
    /// </summary>
    public class ToolsCollectionUIAdapter : UIElementAdapter<ToolBase>
    {
        static readonly PropertyInfo ManagerProperty = typeof(ToolsCollection).GetProperty("Manager", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        readonly ToolsCollection _tools;

        public ToolsCollectionUIAdapter(ToolsCollection tools)
        {
            _tools = tools ?? throw new ArgumentNullException(nameof(tools));
        }

        protected ToolsCollection Items => _tools;

        UltraToolbarsManager Manager => ManagerProperty?.GetValue(_tools, null) as UltraToolbarsManager;

        protected override ToolBase Add(ToolBase uiElement)
        {
            var manager = Manager;
            if (manager != null && !ReferenceEquals(manager.Tools, _tools))
            {
                if (manager.Tools.Exists(uiElement.Key) && !ReferenceEquals(manager.Tools[uiElement.Key], uiElement))
                    manager.Tools.Remove(uiElement.Key);
                if (!manager.Tools.Contains(uiElement)) manager.Tools.Add(uiElement);
            }
            int index = Math.Max(0, Math.Min(GetNewElementIndex(uiElement), _tools.Count));
            _tools.Insert(index, uiElement);
            return _tools[index];
        }

        protected override void Remove(ToolBase uiElement)
        {
            if (_tools.Contains(uiElement)) _tools.Remove(uiElement);
        }

        /// <summary>Where a new tool goes: by default at the end.</summary>
        protected virtual int GetNewElementIndex(ToolBase tool) => _tools.Count;
    }

    /// <summary>Adds items to an explorer bar group's items.</summary>
    public class ExplorerBarItemsCollectionUIAdapter : UIElementAdapter<UltraExplorerBarItem>
    {
        readonly UltraExplorerBarItemsCollection _items;

        public ExplorerBarItemsCollectionUIAdapter(UltraExplorerBarItemsCollection items)
        {
            _items = items ?? throw new ArgumentNullException(nameof(items));
        }

        protected UltraExplorerBarItemsCollection Items => _items;

        protected override UltraExplorerBarItem Add(UltraExplorerBarItem uiElement)
        {
            int index = Math.Max(0, Math.Min(GetNewElementIndex(uiElement), _items.Count));
            _items.Insert(index, uiElement);
            return uiElement;
        }

        protected override void Remove(UltraExplorerBarItem uiElement) => _items.Remove(uiElement);

        /// <summary>Where a new item goes: by default at the end.</summary>
        protected virtual int GetNewElementIndex(UltraExplorerBarItem item) => _items.Count;
    }

    /// <summary>Adapters for toolbars, menus and their tools collections, used when such an element is registered as a site.</summary>
    public class UltraToolbarUIAdapterFactory : IUIElementAdapterFactory
    {
        public bool Supports(object uiElement) => uiElement is UltraToolbar || uiElement is PopupMenuTool || uiElement is ToolsCollection;

        public IUIElementAdapter GetAdapter(object uiElement)
        {
            switch (uiElement)
            {
                case UltraToolbar toolbar: return new ToolsCollectionUIAdapter(toolbar.Tools);
                case PopupMenuTool menu: return new ToolsCollectionUIAdapter(menu.Tools);
                case ToolsCollection tools: return new ToolsCollectionUIAdapter(tools);
                default: throw new ArgumentException("Not a toolbar element: " + uiElement);
            }
        }
    }

    /// <summary>Adds groups to an explorer bar.</summary>
    internal sealed class ExplorerBarGroupsUIAdapter : UIElementAdapter<UltraExplorerBarGroup>
    {
        readonly UltraExplorerBarGroupsCollection _groups;
        public ExplorerBarGroupsUIAdapter(UltraExplorerBarGroupsCollection groups) { _groups = groups; }
        protected override UltraExplorerBarGroup Add(UltraExplorerBarGroup uiElement) { _groups.Add(uiElement); return uiElement; }
        protected override void Remove(UltraExplorerBarGroup uiElement) => _groups.Remove(uiElement);
    }

    /// <summary>Adapters for explorer bars, their groups and items, used when such an element is registered as a site.</summary>
    public class UltraExplorerBarUIAdapterFactory : IUIElementAdapterFactory
    {
        public bool Supports(object uiElement) =>
            uiElement is UltraExplorerBar || uiElement is UltraExplorerBarGroupsCollection || uiElement is UltraExplorerBarGroup || uiElement is UltraExplorerBarItemsCollection;

        public IUIElementAdapter GetAdapter(object uiElement)
        {
            switch (uiElement)
            {
                case UltraExplorerBar bar: return new ExplorerBarGroupsUIAdapter(bar.Groups);
                case UltraExplorerBarGroupsCollection groups: return new ExplorerBarGroupsUIAdapter(groups);
                case UltraExplorerBarGroup group: return new ExplorerBarItemsCollectionUIAdapter(group.Items);
                case UltraExplorerBarItemsCollection items: return new ExplorerBarItemsCollectionUIAdapter(items);
                default: throw new ArgumentException("Not an explorer bar element: " + uiElement);
            }
        }
    }

    /// <summary>Commands invoked by a tool's "ToolClick": the toolbars manager's ToolClick for that tool instance.</summary>
    public class ToolClickCommandAdapter : CommandAdapter
    {
        readonly System.Collections.Generic.List<Hook> _hooks = new System.Collections.Generic.List<Hook>();

        sealed class Hook
        {
            public ToolBase Tool; public Command Command; public UltraToolbarsManager Manager;
            public void OnToolClick(object sender, ToolClickEventArgs e) { if (ReferenceEquals(e.Tool, Tool)) Command.Execute(); }
        }

        /// <summary>Tools without a ToolClick event of their own are served through their manager's ToolClick.</summary>
        public override bool CanHandle(object invoker, string eventName) =>
            invoker is ToolBase && eventName == "ToolClick" && invoker.GetType().GetEvent(eventName) == null;

        public override void AddInvoker(object invoker, string eventName, Command command)
        {
            var tool = (ToolBase)invoker;
            var hook = new Hook { Tool = tool, Command = command, Manager = tool.ToolbarsManager };
            if (hook.Manager != null) hook.Manager.ToolClick += hook.OnToolClick;
            _hooks.Add(hook);
        }

        public override void RemoveInvoker(object invoker, string eventName, Command command)
        {
            foreach (var h in _hooks.Where(h => ReferenceEquals(h.Tool, invoker) && h.Command == command).ToList())
            {
                if (h.Manager != null) h.Manager.ToolClick -= h.OnToolClick;
                _hooks.Remove(h);
            }
        }

        public override void ShowStatus(object invoker, CommandStatus status)
        {
            var tool = (ToolBase)invoker;
            var hook = _hooks.FirstOrDefault(h => ReferenceEquals(h.Tool, tool) && h.Manager == null && tool.ToolbarsManager != null);
            if (hook != null) { hook.Manager = tool.ToolbarsManager; hook.Manager.ToolClick += hook.OnToolClick; }
            tool.SharedProps.Visible = status != CommandStatus.Unavailable;
            tool.SharedProps.Enabled = status == CommandStatus.Enabled;
        }
    }
}

namespace Infragistics.Practices.CompositeUI
{
    internal static class AssemblyInfo { }
}
