// Stand-in for the outside library Microsoft.Practices.CompositeUI (not served by any registry): written from this program's calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Microsoft.Practices.CompositeUI.SmartParts
{
    /// <summary>Marks a class as a smart part: a view a workspace shows.</summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class SmartPartAttribute : Attribute { }

    public interface ISmartPartInfo
    {
        string Title { get; set; }
        string Description { get; set; }
    }

    /// <summary>How a smart part is shown: its title and description.</summary>
    public class SmartPartInfo : Component, ISmartPartInfo
    {
        public SmartPartInfo() { }
        public SmartPartInfo(string title, string description) { Title = title; Description = description; }
        [DefaultValue("")] public string Title { get; set; } = "";
        [DefaultValue("")] public string Description { get; set; } = "";

        /// <summary>A copy of the given info as the workspace's own kind of info (title and description carried over).</summary>
        public static TSmartPartInfo ConvertTo<TSmartPartInfo>(ISmartPartInfo source) where TSmartPartInfo : ISmartPartInfo, new()
        {
            if (source is TSmartPartInfo same) return same;
            var result = new TSmartPartInfo();
            if (source != null) { result.Title = source.Title; result.Description = source.Description; }
            return result;
        }
    }

    /// <summary>A smart part (or a component on it) that supplies its own info.</summary>
    public interface ISmartPartInfoProvider
    {
        ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType);
    }

    /// <summary>A component dropped on a smart part to give its info.</summary>
    public class SmartPartInfoProvider : Component, ISmartPartInfoProvider
    {
        public ISmartPartInfo SmartPartInfo { get; set; }
        public ISmartPartInfo GetSmartPartInfo(Type smartPartInfoType) => SmartPartInfo;
    }

    /// <summary>A place that shows smart parts.</summary>
    public interface IWorkspace
    {
        object ActiveSmartPart { get; }
        ReadOnlyCollection<object> SmartParts { get; }
        event EventHandler<WorkspaceEventArgs> SmartPartActivated;
        event EventHandler<WorkspaceCancelEventArgs> SmartPartClosing;
        void Activate(object smartPart);
        void ApplySmartPartInfo(object smartPart, ISmartPartInfo smartPartInfo);
        void Close(object smartPart);
        void Hide(object smartPart);
        void Show(object smartPart);
        void Show(object smartPart, ISmartPartInfo smartPartInfo);
    }

    public class WorkspaceEventArgs : EventArgs
    {
        public WorkspaceEventArgs(object smartPart) { SmartPart = smartPart; }
        public object SmartPart { get; }
    }

    public class WorkspaceCancelEventArgs : CancelEventArgs
    {
        public WorkspaceCancelEventArgs(object smartPart) { SmartPart = smartPart; }
        public object SmartPart { get; }
    }

    /// <summary>What a workspace control gives the composer that does the bookkeeping for it.</summary>
    public interface IComposableWorkspace<TSmartPart, TSmartPartInfo> : IWorkspace where TSmartPartInfo : ISmartPartInfo, new()
    {
        void OnActivate(TSmartPart smartPart);
        void OnApplySmartPartInfo(TSmartPart smartPart, TSmartPartInfo smartPartInfo);
        void OnShow(TSmartPart smartPart, TSmartPartInfo smartPartInfo);
        void OnHide(TSmartPart smartPart);
        void OnClose(TSmartPart smartPart);
        void RaiseSmartPartActivated(WorkspaceEventArgs e);
        void RaiseSmartPartClosing(WorkspaceCancelEventArgs e);
        TSmartPartInfo ConvertFrom(ISmartPartInfo source);
    }

    /// <summary>Keeps a workspace's smart parts and active part, and calls the workspace's On... methods.</summary>
    public class WorkspaceComposer<TSmartPart, TSmartPartInfo> where TSmartPartInfo : ISmartPartInfo, new()
    {
        readonly IComposableWorkspace<TSmartPart, TSmartPartInfo> _workspace;
        readonly List<TSmartPart> _parts = new List<TSmartPart>();
        object _active;

        public WorkspaceComposer(IComposableWorkspace<TSmartPart, TSmartPartInfo> workspace) { _workspace = workspace; }

        public object ActiveSmartPart => _active;
        public ReadOnlyCollection<TSmartPart> SmartParts => _parts.AsReadOnly();
        public ReadOnlyCollection<object> SmartPartObjects => _parts.Cast<object>().ToList().AsReadOnly();

        /// <summary>Sets the active part without calling OnActivate (for workspaces whose UI moves first).</summary>
        public void SetActiveSmartPart(object smartPart) => _active = smartPart;

        static TSmartPart Check(object smartPart)
        {
            if (smartPart == null) throw new ArgumentNullException(nameof(smartPart));
            if (!(smartPart is TSmartPart)) throw new ArgumentException("The workspace shows only " + typeof(TSmartPart).Name + " smart parts.");
            return (TSmartPart)smartPart;
        }

        void CheckContains(TSmartPart part)
        {
            if (!_parts.Contains(part)) throw new ArgumentException("The smart part is not shown in this workspace.");
        }

        public void Show(object smartPart) => Show(smartPart, null);

        public void Show(object smartPart, ISmartPartInfo smartPartInfo) => Show(smartPart, smartPartInfo, true);

        /// <summary>Shows a smart part; activate false leaves the active part as it was.</summary>
        public void Show(object smartPart, ISmartPartInfo smartPartInfo, bool activate)
        {
            var part = Check(smartPart);
            if (_parts.Contains(part))
            {
                if (smartPartInfo != null) ApplySmartPartInfo(part, smartPartInfo);
                if (activate) Activate(part);
                return;
            }
            var info = _workspace.ConvertFrom(smartPartInfo ?? FindInfo(part));
            _parts.Add(part);
            _workspace.OnShow(part, info);
            if (activate && _parts.Contains(part)) Activate(part);
        }

        static ISmartPartInfo FindInfo(TSmartPart part)
        {
            if (part is ISmartPartInfoProvider p) return p.GetSmartPartInfo(typeof(TSmartPartInfo));
            if (part is System.Windows.Forms.Control c)
            {
                foreach (var field in c.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public))
                {
                    var value = field.GetValue(c);
                    if (value is ISmartPartInfoProvider provider) return provider.GetSmartPartInfo(typeof(TSmartPartInfo));
                    if (value is ISmartPartInfo info) return info;
                }
            }
            return null;
        }

        public void Activate(object smartPart)
        {
            var part = Check(smartPart);
            CheckContains(part);
            _workspace.OnActivate(part);
            _active = part;
            _workspace.RaiseSmartPartActivated(new WorkspaceEventArgs(part));
        }

        public void ApplySmartPartInfo(object smartPart, ISmartPartInfo smartPartInfo)
        {
            var part = Check(smartPart);
            CheckContains(part);
            _workspace.OnApplySmartPartInfo(part, _workspace.ConvertFrom(smartPartInfo));
        }

        public void Hide(object smartPart)
        {
            var part = Check(smartPart);
            CheckContains(part);
            _workspace.OnHide(part);
            if (ReferenceEquals(_active, part)) _active = null;
        }

        public void Close(object smartPart)
        {
            var part = Check(smartPart);
            CheckContains(part);
            var args = new WorkspaceCancelEventArgs(part);
            _workspace.RaiseSmartPartClosing(args);
            if (args.Cancel) return;
            Forget(part);
            _workspace.OnClose(part);
        }

        /// <summary>Drops a smart part without calling OnClose (used when its window or page went away by itself).</summary>
        public void Forget(TSmartPart part)
        {
            _parts.Remove(part);
            if (ReferenceEquals(_active, part)) _active = null;
        }
    }

    /// <summary>Base of a workspace that is not itself a control.</summary>
    public abstract class Workspace<TSmartPart, TSmartPartInfo> : IComposableWorkspace<TSmartPart, TSmartPartInfo>
        where TSmartPartInfo : ISmartPartInfo, new()
    {
        readonly WorkspaceComposer<TSmartPart, TSmartPartInfo> _composer;

        protected Workspace() { _composer = new WorkspaceComposer<TSmartPart, TSmartPartInfo>(this); }

        protected WorkspaceComposer<TSmartPart, TSmartPartInfo> Composer => _composer;
        public TSmartPart ActiveSmartPart => (TSmartPart)(_composer.ActiveSmartPart ?? default(TSmartPart));
        object IWorkspace.ActiveSmartPart => _composer.ActiveSmartPart;
        public ReadOnlyCollection<TSmartPart> SmartParts => _composer.SmartParts;
        ReadOnlyCollection<object> IWorkspace.SmartParts => _composer.SmartPartObjects;

        public event EventHandler<WorkspaceEventArgs> SmartPartActivated;
        public event EventHandler<WorkspaceCancelEventArgs> SmartPartClosing;

        public void Activate(object smartPart) => _composer.Activate(smartPart);
        public void ApplySmartPartInfo(object smartPart, ISmartPartInfo smartPartInfo) => _composer.ApplySmartPartInfo(smartPart, smartPartInfo);
        public void Close(object smartPart) => _composer.Close(smartPart);
        public void Hide(object smartPart) => _composer.Hide(smartPart);
        public void Show(object smartPart) => _composer.Show(smartPart);
        public void Show(object smartPart, ISmartPartInfo smartPartInfo) => _composer.Show(smartPart, smartPartInfo);

        protected abstract void OnActivate(TSmartPart smartPart);
        protected abstract void OnApplySmartPartInfo(TSmartPart smartPart, TSmartPartInfo smartPartInfo);
        protected abstract void OnShow(TSmartPart smartPart, TSmartPartInfo smartPartInfo);
        protected abstract void OnHide(TSmartPart smartPart);
        protected abstract void OnClose(TSmartPart smartPart);
        protected virtual void OnSmartPartActivated(WorkspaceEventArgs e) => SmartPartActivated?.Invoke(this, e);
        protected virtual void OnSmartPartClosing(WorkspaceCancelEventArgs e) => SmartPartClosing?.Invoke(this, e);
        protected virtual TSmartPartInfo ConvertFrom(ISmartPartInfo source) => SmartPartInfo.ConvertTo<TSmartPartInfo>(source);

        void IComposableWorkspace<TSmartPart, TSmartPartInfo>.OnActivate(TSmartPart smartPart) => OnActivate(smartPart);
        void IComposableWorkspace<TSmartPart, TSmartPartInfo>.OnApplySmartPartInfo(TSmartPart smartPart, TSmartPartInfo info) => OnApplySmartPartInfo(smartPart, info);
        void IComposableWorkspace<TSmartPart, TSmartPartInfo>.OnShow(TSmartPart smartPart, TSmartPartInfo info) => OnShow(smartPart, info);
        void IComposableWorkspace<TSmartPart, TSmartPartInfo>.OnHide(TSmartPart smartPart) => OnHide(smartPart);
        void IComposableWorkspace<TSmartPart, TSmartPartInfo>.OnClose(TSmartPart smartPart) => OnClose(smartPart);
        void IComposableWorkspace<TSmartPart, TSmartPartInfo>.RaiseSmartPartActivated(WorkspaceEventArgs e) => OnSmartPartActivated(e);
        void IComposableWorkspace<TSmartPart, TSmartPartInfo>.RaiseSmartPartClosing(WorkspaceCancelEventArgs e) => OnSmartPartClosing(e);
        TSmartPartInfo IComposableWorkspace<TSmartPart, TSmartPartInfo>.ConvertFrom(ISmartPartInfo source) => ConvertFrom(source);
    }
}
