// Stand-in for the outside library Microsoft.Practices.CompositeUI (not served by any registry): written from this program's calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.ObjectBuilder;

namespace Microsoft.Practices.CompositeUI.WinForms
{
    /// <summary>Shows smart parts stacked like a deck of cards: the active one on top, filling the workspace.</summary>
    public class DeckWorkspace : Control, IComposableWorkspace<Control, SmartPartInfo>
    {
        readonly WorkspaceComposer<Control, SmartPartInfo> _composer;

        public DeckWorkspace() { _composer = new WorkspaceComposer<Control, SmartPartInfo>(this); }

        [Browsable(false)] public Control ActiveSmartPart => (Control)_composer.ActiveSmartPart;
        object IWorkspace.ActiveSmartPart => _composer.ActiveSmartPart;
        [Browsable(false)] public ReadOnlyCollection<Control> SmartParts => _composer.SmartParts;
        ReadOnlyCollection<object> IWorkspace.SmartParts => _composer.SmartPartObjects;

        public event EventHandler<WorkspaceEventArgs> SmartPartActivated;
        public event EventHandler<WorkspaceCancelEventArgs> SmartPartClosing;

        public void Activate(object smartPart) => _composer.Activate(smartPart);
        public void ApplySmartPartInfo(object smartPart, ISmartPartInfo smartPartInfo) => _composer.ApplySmartPartInfo(smartPart, smartPartInfo);
        public void Close(object smartPart) => _composer.Close(smartPart);
        public void Hide(object smartPart) => _composer.Hide(smartPart);
        public void Show(object smartPart) => _composer.Show(smartPart);
        public void Show(object smartPart, ISmartPartInfo smartPartInfo) => _composer.Show(smartPart, smartPartInfo);

        protected virtual void OnShow(Control smartPart, SmartPartInfo smartPartInfo)
        {
            smartPart.Dock = DockStyle.Fill;
            smartPart.Disposed += SmartPart_Disposed;
            Controls.Add(smartPart);
        }

        protected virtual void OnActivate(Control smartPart)
        {
            smartPart.Visible = true;
            smartPart.BringToFront();
            if (ContainsFocus || Focused) smartPart.Focus();
        }

        protected virtual void OnApplySmartPartInfo(Control smartPart, SmartPartInfo smartPartInfo) { }

        protected virtual void OnHide(Control smartPart)
        {
            smartPart.SendToBack();
            ActivateTopmost(smartPart);
        }

        protected virtual void OnClose(Control smartPart)
        {
            smartPart.Disposed -= SmartPart_Disposed;
            Controls.Remove(smartPart);
            ActivateTopmost(smartPart);
        }

        void ActivateTopmost(Control except)
        {
            var top = Controls.Cast<Control>().FirstOrDefault(c => c != except && SmartParts.Contains(c));
            if (top != null) Activate(top);
        }

        void SmartPart_Disposed(object sender, EventArgs e)
        {
            var part = (Control)sender;
            part.Disposed -= SmartPart_Disposed;
            _composer.Forget(part);
        }

        protected virtual void OnSmartPartActivated(WorkspaceEventArgs e) => SmartPartActivated?.Invoke(this, e);
        protected virtual void OnSmartPartClosing(WorkspaceCancelEventArgs e) => SmartPartClosing?.Invoke(this, e);

        void IComposableWorkspace<Control, SmartPartInfo>.OnActivate(Control smartPart) => OnActivate(smartPart);
        void IComposableWorkspace<Control, SmartPartInfo>.OnApplySmartPartInfo(Control smartPart, SmartPartInfo info) => OnApplySmartPartInfo(smartPart, info);
        void IComposableWorkspace<Control, SmartPartInfo>.OnShow(Control smartPart, SmartPartInfo info) => OnShow(smartPart, info);
        void IComposableWorkspace<Control, SmartPartInfo>.OnHide(Control smartPart) => OnHide(smartPart);
        void IComposableWorkspace<Control, SmartPartInfo>.OnClose(Control smartPart) => OnClose(smartPart);
        void IComposableWorkspace<Control, SmartPartInfo>.RaiseSmartPartActivated(WorkspaceEventArgs e) => OnSmartPartActivated(e);
        void IComposableWorkspace<Control, SmartPartInfo>.RaiseSmartPartClosing(WorkspaceCancelEventArgs e) => OnSmartPartClosing(e);
        SmartPartInfo IComposableWorkspace<Control, SmartPartInfo>.ConvertFrom(ISmartPartInfo source) => SmartPartInfo.ConvertTo<SmartPartInfo>(source);
    }

    public enum TabPosition { Beginning, End }

    /// <summary>How a smart part shows in a tab workspace: the tab's title and place, and whether it is selected at once.</summary>
    public class TabSmartPartInfo : SmartPartInfo
    {
        [DefaultValue(true)] public bool ActivateTab { get; set; } = true;
        [DefaultValue(TabPosition.End)] public TabPosition Position { get; set; } = TabPosition.End;
    }

    /// <summary>Shows each smart part on its own tab page.</summary>
    public class TabWorkspace : TabControl, IComposableWorkspace<Control, TabSmartPartInfo>
    {
        readonly WorkspaceComposer<Control, TabSmartPartInfo> _composer;
        readonly Dictionary<Control, TabPage> _pages = new Dictionary<Control, TabPage>();
        bool _populating;

        public TabWorkspace() { _composer = new WorkspaceComposer<Control, TabSmartPartInfo>(this); }

        [Browsable(false)] public Control ActiveSmartPart => (Control)_composer.ActiveSmartPart;
        object IWorkspace.ActiveSmartPart => _composer.ActiveSmartPart;
        [Browsable(false)] public ReadOnlyCollection<Control> SmartParts => _composer.SmartParts;
        ReadOnlyCollection<object> IWorkspace.SmartParts => _composer.SmartPartObjects;

        /// <summary>The tab page of each smart part shown.</summary>
        [Browsable(false)] public Dictionary<Control, TabPage> Pages => _pages;

        public event EventHandler<WorkspaceEventArgs> SmartPartActivated;
        public event EventHandler<WorkspaceCancelEventArgs> SmartPartClosing;

        public void Activate(object smartPart) => _composer.Activate(smartPart);
        public void ApplySmartPartInfo(object smartPart, ISmartPartInfo smartPartInfo) => _composer.ApplySmartPartInfo(smartPart, smartPartInfo);
        public void Close(object smartPart) => _composer.Close(smartPart);
        public void Hide(object smartPart) => _composer.Hide(smartPart);
        public void Show(object smartPart) => _composer.Show(smartPart);

        /// <summary>Shows a smart part on a tab; with ActivateTab false the tab is added without being selected.</summary>
        public void Show(object smartPart, ISmartPartInfo smartPartInfo) =>
            _composer.Show(smartPart, smartPartInfo, !(smartPartInfo is TabSmartPartInfo t && !t.ActivateTab));

        protected virtual void OnShow(Control smartPart, TabSmartPartInfo smartPartInfo)
        {
            var page = new TabPage { Name = string.IsNullOrEmpty(smartPart.Name) ? Guid.NewGuid().ToString() : smartPart.Name };
            _pages[smartPart] = page;
            smartPart.Dock = DockStyle.Fill;
            smartPart.Disposed += SmartPart_Disposed;
            page.Controls.Add(smartPart);
            ApplyInfo(page, smartPartInfo);
            bool wasPopulating = _populating;
            _populating = true;
            try
            {
                if (smartPartInfo.Position == TabPosition.Beginning) TabPages.Insert(0, page);
                else TabPages.Add(page);
                // Windows Forms creates a page added to a created tab control (so its smart part
                // loads) before hiding it; Mono leaves a page that is not selected uncreated.
                if (IsHandleCreated && SelectedTab != page) { Control shown = page; shown.Visible = true; shown.Visible = false; }
            }
            finally { _populating = wasPopulating; }
        }

        static void ApplyInfo(TabPage page, TabSmartPartInfo info)
        {
            if (!string.IsNullOrEmpty(info.Title)) page.Text = info.Title;
            page.ToolTipText = info.Description;
        }

        protected virtual void OnActivate(Control smartPart)
        {
            var page = _pages[smartPart];
            if (SelectedTab != page)
            {
                _populating = true;
                try { SelectedTab = page; }
                finally { _populating = false; }
            }
            smartPart.Focus();
        }

        protected virtual void OnApplySmartPartInfo(Control smartPart, TabSmartPartInfo smartPartInfo)
        {
            var page = _pages[smartPart];
            ApplyInfo(page, smartPartInfo);
            if (smartPartInfo.Position == TabPosition.Beginning && TabPages.IndexOf(page) != 0)
            {
                _populating = true;
                try { TabPages.Remove(page); TabPages.Insert(0, page); }
                finally { _populating = false; }
            }
            if (smartPartInfo.ActivateTab) Activate(smartPart);
        }

        protected virtual void OnHide(Control smartPart)
        {
            if (_pages.TryGetValue(smartPart, out var page) && SelectedTab == page && TabPages.Count > 1)
                SelectedIndex = TabPages.IndexOf(page) == 0 ? 1 : 0;
        }

        protected virtual void OnClose(Control smartPart)
        {
            smartPart.Disposed -= SmartPart_Disposed;
            if (!_pages.TryGetValue(smartPart, out var page)) return;
            _pages.Remove(smartPart);
            page.Controls.Remove(smartPart);
            TabPages.Remove(page);
            page.Dispose();
        }

        void SmartPart_Disposed(object sender, EventArgs e)
        {
            var part = (Control)sender;
            part.Disposed -= SmartPart_Disposed;
            _composer.Forget(part);
            if (_pages.TryGetValue(part, out var page) && !IsDisposed)
            {
                _pages.Remove(part);
                TabPages.Remove(page);
            }
        }

        /// <summary>A tab chosen by the user makes its smart part the active one.</summary>
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (_populating) return;
            var part = _pages.FirstOrDefault(p => p.Value == SelectedTab).Key;
            if (part != null && !ReferenceEquals(part, _composer.ActiveSmartPart)) _composer.Activate(part);
        }

        protected virtual void OnSmartPartActivated(WorkspaceEventArgs e) => SmartPartActivated?.Invoke(this, e);
        protected virtual void OnSmartPartClosing(WorkspaceCancelEventArgs e) => SmartPartClosing?.Invoke(this, e);

        void IComposableWorkspace<Control, TabSmartPartInfo>.OnActivate(Control smartPart) => OnActivate(smartPart);
        void IComposableWorkspace<Control, TabSmartPartInfo>.OnApplySmartPartInfo(Control smartPart, TabSmartPartInfo info) => OnApplySmartPartInfo(smartPart, info);
        void IComposableWorkspace<Control, TabSmartPartInfo>.OnShow(Control smartPart, TabSmartPartInfo info) => OnShow(smartPart, info);
        void IComposableWorkspace<Control, TabSmartPartInfo>.OnHide(Control smartPart) => OnHide(smartPart);
        void IComposableWorkspace<Control, TabSmartPartInfo>.OnClose(Control smartPart) => OnClose(smartPart);
        void IComposableWorkspace<Control, TabSmartPartInfo>.RaiseSmartPartActivated(WorkspaceEventArgs e) => OnSmartPartActivated(e);
        void IComposableWorkspace<Control, TabSmartPartInfo>.RaiseSmartPartClosing(WorkspaceCancelEventArgs e) => OnSmartPartClosing(e);

        TabSmartPartInfo IComposableWorkspace<Control, TabSmartPartInfo>.ConvertFrom(ISmartPartInfo source)
        {
            if (source is TabSmartPartInfo t) return t;
            return SmartPartInfo.ConvertTo<TabSmartPartInfo>(source);
        }
    }

    /// <summary>How a smart part shows in its own window.</summary>
    public class WindowSmartPartInfo : SmartPartInfo
    {
        public bool Modal { get; set; }
        public Point Location { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public Icon Icon { get; set; }
        [DefaultValue(true)] public bool ControlBox { get; set; } = true;
        [DefaultValue(true)] public bool MaximizeBox { get; set; } = true;
        [DefaultValue(true)] public bool MinimizeBox { get; set; } = true;
    }

    /// <summary>Shows each smart part in a window of its own (modal when the info says so).</summary>
    public class WindowWorkspace : Workspace<Control, WindowSmartPartInfo>
    {
        readonly Dictionary<Control, Form> _windows = new Dictionary<Control, Form>();
        readonly IWin32Window _owner;

        public WindowWorkspace() { }
        public WindowWorkspace(IWin32Window owner) { _owner = owner; }

        /// <summary>The window of each smart part shown.</summary>
        public Dictionary<Control, Form> Windows => _windows;

        protected Form GetOrCreateForm(Control control)
        {
            if (_windows.TryGetValue(control, out var form)) return form;
            form = new Form { Text = control.Text, StartPosition = FormStartPosition.CenterParent };
            form.Controls.Add(control);
            form.FormClosing += (s, e) => Form_Closing(control, e);
            form.FormClosed += (s, e) => Form_Closed(control);
            _windows[control] = form;
            control.Disposed += SmartPart_Disposed;
            return form;
        }

        void Form_Closing(Control control, FormClosingEventArgs e)
        {
            if (!_windows.ContainsKey(control) || !SmartParts.Contains(control)) return;
            var args = new WorkspaceCancelEventArgs(control);
            OnSmartPartClosing(args);
            e.Cancel = args.Cancel;
        }

        void Form_Closed(Control control)
        {
            if (!_windows.TryGetValue(control, out var form)) return;
            Composer.Forget(control);
            _windows.Remove(control);
            control.Disposed -= SmartPart_Disposed;
            form.Controls.Remove(control);
            if (!form.Modal) form.BeginInvokeDispose();
        }

        void SmartPart_Disposed(object sender, EventArgs e)
        {
            var control = (Control)sender;
            if (_windows.TryGetValue(control, out var form))
            {
                _windows.Remove(control);
                Composer.Forget(control);
                if (!form.IsDisposed) form.Close();
            }
        }

        protected override void OnShow(Control smartPart, WindowSmartPartInfo smartPartInfo)
        {
            var form = GetOrCreateForm(smartPart);
            OnApplySmartPartInfo(smartPart, smartPartInfo);
            if (smartPartInfo.Modal)
            {
                form.ShowDialog(_owner);
                if (_windows.ContainsKey(smartPart)) { Composer.Forget(smartPart); Form_Closed(smartPart); }
                form.Dispose();
            }
            else form.Show(_owner);
        }

        protected override void OnActivate(Control smartPart)
        {
            if (!_windows.TryGetValue(smartPart, out var form)) return;
            if (!form.Visible && !form.Modal) form.Show(_owner);
            form.BringToFront();
            form.Activate();
        }

        protected override void OnApplySmartPartInfo(Control smartPart, WindowSmartPartInfo smartPartInfo)
        {
            var form = GetOrCreateForm(smartPart);
            if (!string.IsNullOrEmpty(smartPartInfo.Title)) form.Text = smartPartInfo.Title;
            form.ControlBox = smartPartInfo.ControlBox;
            form.MaximizeBox = smartPartInfo.MaximizeBox;
            form.MinimizeBox = smartPartInfo.MinimizeBox;
            if (smartPartInfo.Icon != null) form.Icon = smartPartInfo.Icon;
            else form.ShowIcon = false;
            if (smartPartInfo.Width > 0) form.Width = smartPartInfo.Width;
            if (smartPartInfo.Height > 0) form.Height = smartPartInfo.Height;
            if (smartPartInfo.Location != Point.Empty) { form.StartPosition = FormStartPosition.Manual; form.Location = smartPartInfo.Location; }
        }

        protected override void OnHide(Control smartPart)
        {
            if (_windows.TryGetValue(smartPart, out var form)) form.Hide();
        }

        protected override void OnClose(Control smartPart)
        {
            if (!_windows.TryGetValue(smartPart, out var form)) return;
            _windows.Remove(smartPart);
            smartPart.Disposed -= SmartPart_Disposed;
            form.Controls.Remove(smartPart);
            if (!form.Modal) { form.Close(); form.Dispose(); }
            else form.Close();
        }
    }

    internal static class FormExtensions
    {
        /// <summary>Disposes a closed window once its close message has been handled.</summary>
        public static void BeginInvokeDispose(this Form form)
        {
            if (form.IsHandleCreated && !form.IsDisposed) form.BeginInvoke(new MethodInvoker(form.Dispose));
            else form.Dispose();
        }
    }

    /// <summary>Activates a work item when the focus enters one of its controls.</summary>
    public interface IControlActivationService
    {
        void ControlAdded(Control control);
        void ControlRemoved(Control control);
    }

    /// <summary>
    /// The control activation of one work item. Setting WorkItem to null pauses it until that work item is
    /// activated again.
    /// </summary>
    public class ControlActivationService : IControlActivationService
    {
        WorkItem _owner;
        bool _paused;

        public WorkItem WorkItem
        {
            get => _paused ? null : _owner;
            set
            {
                if (value == null) { _paused = true; return; }
                if (!ReferenceEquals(value, _owner))
                {
                    if (_owner != null) _owner.Activated -= Owner_Activated;
                    _owner = value;
                    _owner.Activated += Owner_Activated;
                }
                _paused = false;
            }
        }

        void Owner_Activated(object sender, EventArgs e) => _paused = false;

        public void ControlAdded(Control control)
        {
            control.Enter -= Control_Enter;
            control.Enter += Control_Enter;
        }

        public void ControlRemoved(Control control) => control.Enter -= Control_Enter;

        void Control_Enter(object sender, EventArgs e)
        {
            var workItem = WorkItem;
            if (workItem != null && workItem.Status != WorkItemStatus.Terminated && workItem.Status != WorkItemStatus.Active)
                workItem.Activate();
        }
    }

    /// <summary>Notes the user interface thread (for event subscriptions on it) when controls are built.</summary>
    public class WinFormServiceStrategy : BuilderStrategy
    {
        public override object BuildUp(IBuilderContext context, Type typeToBuild, object existing, string idToBuild)
        {
            if (existing is Control && System.Threading.SynchronizationContext.Current is WindowsFormsSynchronizationContext ui && UIContext.Current == null)
                UIContext.Current = ui;
            return base.BuildUp(context, typeToBuild, existing, idToBuild);
        }
    }

    /// <summary>Gives each work item its own control activation service and hands it the controls built in that work item.</summary>
    public class ControlActivationStrategy : BuilderStrategy
    {
        public override object BuildUp(IBuilderContext context, Type typeToBuild, object existing, string idToBuild)
        {
            if (existing is WorkItem built) Service(built);
            else if (existing is Control control)
            {
                var workItem = WorkItem.FromLocator(context);
                if (workItem != null && workItem.Status != WorkItemStatus.Terminated) Service(workItem).ControlAdded(control);
            }
            return base.BuildUp(context, typeToBuild, existing, idToBuild);
        }

        public override object TearDown(IBuilderContext context, object item)
        {
            if (item is Control control)
            {
                var workItem = WorkItem.FromLocator(context);
                if (workItem != null && workItem.Services.ContainsLocal(typeof(IControlActivationService)))
                    workItem.Services.Get<IControlActivationService>().ControlRemoved(control);
            }
            return base.TearDown(context, item);
        }

        static IControlActivationService Service(WorkItem workItem)
        {
            if (workItem.Services.ContainsLocal(typeof(IControlActivationService)))
                return workItem.Services.Get<IControlActivationService>();
            var service = new ControlActivationService { WorkItem = workItem };
            workItem.Services.Add<IControlActivationService>(service);
            return service;
        }
    }

    /// <summary>
    /// Adds the workspaces and smart parts found among a built control's child controls to the work item
    /// (under their control names), so they are built up too; they leave the work item with the control.
    /// </summary>
    public class ControlSmartPartStrategy : BuilderStrategy
    {
        readonly ConditionalWeakTable<Control, List<object>> _added = new ConditionalWeakTable<Control, List<object>>();

        public override object BuildUp(IBuilderContext context, Type typeToBuild, object existing, string idToBuild)
        {
            if (existing is Control control)
            {
                var workItem = WorkItem.FromLocator(context);
                if (workItem != null && workItem.Status != WorkItemStatus.Terminated)
                {
                    var added = _added.GetOrCreateValue(control);
                    foreach (Control child in control.Controls) AddChildren(workItem, child, added);
                    AddComponentWorkspaces(workItem, control, added);
                }
            }
            return base.BuildUp(context, typeToBuild, existing, idToBuild);
        }

        static void AddChildren(WorkItem workItem, Control control, List<object> added)
        {
            bool isWorkspace = control is IWorkspace;
            bool isSmartPart = control.GetType().IsDefined(typeof(SmartPartAttribute), true);
            bool isCabControl = control.GetType().IsDefined(typeof(CabControlAttribute), true);
            if ((isWorkspace || isSmartPart || isCabControl) && !workItem.ContainsObject(control))
            {
                string id = string.IsNullOrEmpty(control.Name) || workItem.Store.Any(p => p.Key == control.Name) ? null : control.Name;
                workItem.AddObject(control, id, null);
                added.Add(control);
                return;
            }
            if (isSmartPart) return;
            foreach (Control child in control.Controls) AddChildren(workItem, child, added);
        }

        /// <summary>Workspaces that are components (not controls) held in the control's fields, under their WorkspaceName.</summary>
        static void AddComponentWorkspaces(WorkItem workItem, Control control, List<object> added)
        {
            for (var t = control.GetType(); t != null && t != typeof(Control); t = t.BaseType)
                foreach (var field in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
                {
                    if (!typeof(IWorkspace).IsAssignableFrom(field.FieldType) && !typeof(IComponent).IsAssignableFrom(field.FieldType)) continue;
                    if (!(field.GetValue(control) is IWorkspace ws) || ws is Control || workItem.ContainsObject(ws)) continue;
                    var name = ws.GetType().GetProperty("WorkspaceName")?.GetValue(ws, null) as string;
                    if (string.IsNullOrEmpty(name)) name = field.Name;
                    workItem.AddObject(ws, workItem.Store.Any(p => p.Key == name) ? null : name, null);
                    added.Add(ws);
                }
        }

        public override object TearDown(IBuilderContext context, object item)
        {
            if (item is Control control && _added.TryGetValue(control, out var added))
            {
                var workItem = WorkItem.FromLocator(context);
                _added.Remove(control);
                if (workItem != null) foreach (var child in added) workItem.RemoveObject(child);
            }
            return base.TearDown(context, item);
        }
    }
}
