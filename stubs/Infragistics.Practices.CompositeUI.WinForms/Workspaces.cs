// Stand-in for the outside library Infragistics.Practices.CompositeUI.WinForms (not served by any registry): written from this program's calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinExplorerBar;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace Infragistics.Practices.CompositeUI.WinForms
{
    /// <summary>A dock manager whose smart parts show as dockable panes (one pane per smart part).</summary>
    public class UltraDockWorkspace : UltraDockManager, IComposableWorkspace<Control, SmartPartInfo>
    {
        readonly WorkspaceComposer<Control, SmartPartInfo> _composer;
        readonly Dictionary<Control, DockableControlPane> _panes = new Dictionary<Control, DockableControlPane>();

        public UltraDockWorkspace() { _composer = new WorkspaceComposer<Control, SmartPartInfo>(this); }
        public UltraDockWorkspace(IContainer container) : base(container) { _composer = new WorkspaceComposer<Control, SmartPartInfo>(this); }

        /// <summary>The name the workspace is registered under in its work item.</summary>
        [DefaultValue(null)] public string WorkspaceName { get; set; }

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
            var pane = ControlPanes[smartPart];
            if (pane == null)
            {
                var key = string.IsNullOrEmpty(smartPart.Name) ? Guid.NewGuid().ToString() : smartPart.Name;
                pane = new DockableControlPane(key, smartPartInfo.Title, smartPart);
                var area = DockAreas.FirstOrDefault() ?? AddArea();
                area.Panes.Add(pane);
            }
            _panes[smartPart] = pane;
            if (!string.IsNullOrEmpty(smartPartInfo.Title)) pane.Text = smartPartInfo.Title;
            smartPart.Disposed += SmartPart_Disposed;
            pane.Show();
        }

        DockAreaPane AddArea()
        {
            var area = new DockAreaPane(DockedLocation.DockedLeft);
            DockAreas.Add(area);
            return area;
        }

        protected virtual void OnActivate(Control smartPart) => _panes[smartPart].Activate();

        protected virtual void OnApplySmartPartInfo(Control smartPart, SmartPartInfo smartPartInfo)
        {
            if (!string.IsNullOrEmpty(smartPartInfo.Title)) _panes[smartPart].Text = smartPartInfo.Title;
        }

        protected virtual void OnHide(Control smartPart) => _panes[smartPart].Close();

        protected virtual void OnClose(Control smartPart)
        {
            smartPart.Disposed -= SmartPart_Disposed;
            if (!_panes.TryGetValue(smartPart, out var pane)) return;
            _panes.Remove(smartPart);
            pane.Close();
            pane.DockAreaPane?.Panes.Remove(pane);
        }

        void SmartPart_Disposed(object sender, EventArgs e)
        {
            var part = (Control)sender;
            part.Disposed -= SmartPart_Disposed;
            _composer.Forget(part);
            _panes.Remove(part);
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

    /// <summary>An explorer bar whose smart parts show each in a group of its own (a control container group).</summary>
    public class UltraExplorerBarWorkspace : UltraExplorerBar, IComposableWorkspace<Control, SmartPartInfo>
    {
        readonly WorkspaceComposer<Control, SmartPartInfo> _composer;
        readonly Dictionary<Control, UltraExplorerBarGroup> _groups = new Dictionary<Control, UltraExplorerBarGroup>();

        public UltraExplorerBarWorkspace() { _composer = new WorkspaceComposer<Control, SmartPartInfo>(this); }

        [DefaultValue(null)] public string WorkspaceName { get; set; }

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
            var key = string.IsNullOrEmpty(smartPart.Name) ? Guid.NewGuid().ToString() : smartPart.Name;
            var group = Groups.Add(key, string.IsNullOrEmpty(smartPartInfo.Title) ? key : smartPartInfo.Title);
            group.Settings.Style = GroupStyle.ControlContainer;
            group.Container = group.Container ?? new UltraExplorerBarContainerControl();
            smartPart.Dock = DockStyle.Fill;
            group.Container.Controls.Add(smartPart);
            _groups[smartPart] = group;
            smartPart.Disposed += SmartPart_Disposed;
        }

        protected virtual void OnActivate(Control smartPart)
        {
            var group = _groups[smartPart];
            group.Visible = true;
            SelectedGroup = group;
        }

        protected virtual void OnApplySmartPartInfo(Control smartPart, SmartPartInfo smartPartInfo)
        {
            if (!string.IsNullOrEmpty(smartPartInfo.Title)) _groups[smartPart].Text = smartPartInfo.Title;
        }

        protected virtual void OnHide(Control smartPart) => _groups[smartPart].Visible = false;

        protected virtual void OnClose(Control smartPart)
        {
            smartPart.Disposed -= SmartPart_Disposed;
            if (!_groups.TryGetValue(smartPart, out var group)) return;
            _groups.Remove(smartPart);
            group.Container?.Controls.Remove(smartPart);
            Groups.Remove(group);
        }

        void SmartPart_Disposed(object sender, EventArgs e)
        {
            var part = (Control)sender;
            part.Disposed -= SmartPart_Disposed;
            _composer.Forget(part);
            if (_groups.TryGetValue(part, out var group)) { _groups.Remove(part); Groups.Remove(group); }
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

    /// <summary>
    /// A toolbars manager that is also a workspace: a smart part shown in it goes into the manager's container
    /// (the form it docks within), filling the space left by the toolbars.
    /// </summary>
    public class UltraToolbarsManagerWorkspace : UltraToolbarsManager, IComposableWorkspace<Control, SmartPartInfo>
    {
        readonly WorkspaceComposer<Control, SmartPartInfo> _composer;

        public UltraToolbarsManagerWorkspace() { _composer = new WorkspaceComposer<Control, SmartPartInfo>(this); }
        public UltraToolbarsManagerWorkspace(IContainer container) : base(container) { _composer = new WorkspaceComposer<Control, SmartPartInfo>(this); }

        [DefaultValue(null)] public string WorkspaceName { get; set; }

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
            if (DockWithinContainer == null) throw new InvalidOperationException("The toolbars manager has no container to show smart parts in.");
            smartPart.Dock = DockStyle.Fill;
            smartPart.Disposed += SmartPart_Disposed;
            DockWithinContainer.Controls.Add(smartPart);
            smartPart.BringToFront();
        }

        protected virtual void OnActivate(Control smartPart)
        {
            smartPart.Visible = true;
            smartPart.BringToFront();
        }

        protected virtual void OnApplySmartPartInfo(Control smartPart, SmartPartInfo smartPartInfo) { }
        protected virtual void OnHide(Control smartPart) => smartPart.Visible = false;

        protected virtual void OnClose(Control smartPart)
        {
            smartPart.Disposed -= SmartPart_Disposed;
            smartPart.Parent?.Controls.Remove(smartPart);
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
}
