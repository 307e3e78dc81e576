// Stand-in for the outside grid-toolkit library's docking manager (not served by any registry): written from this
// program's calls. The designer code puts each pane's control in a DockableWindow inside a WindowDockingArea (both
// panels here); for a dock area added at run time the manager makes those panels itself. It keeps the panes and shows,
// hides and sizes those panels.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinDock
{
    public enum DockedLocation { Floating, DockedLeft, DockedRight, DockedTop, DockedBottom }
    public enum AnimationSpeed { StandardSpeed, StandardSpeedPlus5, FastSpeed, High }
    public enum CaptionGrabHandleStyle { Default, None, OneGrip, TwoGrip, VS2003 }
    public enum CaptionStyle { Default, Standard, OfficeXP, VisualStudio2005, Office2007 }
    public enum ChildPaneStyle { Default, HorizontalSplit, VerticalSplit, TabGroup, SlidingGroup }
    public enum DockAreaLayoutStyle { Default, FillContainer, Flow }
    public enum DragWindowStyle { Default, Simple, LayeredWindow, LayeredWindowWithIndicators, LayeredWindows7Indicators }
    public enum PaneButton { Close, Pin, Maximize, Menu }
    public enum PaneDoubleClickAction { Default, None, ToggleDockedState, MaximizeDock }
    public enum PropertyIds { Pinned, Closed, Text, Size, DockedState, FlyoutSize }
    public enum WindowStyle { Default, Standard, VisualStudio2005, VisualStudio2008, Office2007 }

    public delegate void PaneEventHandler(object sender, PaneEventArgs e);
    public delegate void PanesEventHandler(object sender, PanesEventArgs e);
    public delegate void PaneButtonEventHandler(object sender, PaneButtonEventArgs e);

    public class PaneEventArgs : EventArgs
    {
        public PaneEventArgs(DockablePaneBase pane) { Pane = pane; }
        public DockablePaneBase Pane { get; }
    }
    public class PanesEventArgs : EventArgs
    {
        public PanesEventArgs(DockablePaneBase[] panes) { Panes = panes; }
        public DockablePaneBase[] Panes { get; }
    }
    public class PaneButtonEventArgs : PaneEventArgs
    {
        public PaneButtonEventArgs(DockablePaneBase pane, PaneButton button) : base(pane) { Button = button; }
        public PaneButton Button { get; }
    }

    public class PaneSettings
    {
        private Appearance _caption, _activeCaption, _tab, _activeTab, _hotCaption;
        public Appearance HotTrackingCaptionAppearance { get => _hotCaption ??= new Appearance(); set => _hotCaption = value; }
        public DefaultableBoolean AllowClose { get; set; }
        public DefaultableBoolean AllowDockAsTab { get; set; }
        public DefaultableBoolean AllowDockBottom { get; set; }
        public DefaultableBoolean AllowDockLeft { get; set; }
        public DefaultableBoolean AllowDockRight { get; set; }
        public DefaultableBoolean AllowDockTop { get; set; }
        public DefaultableBoolean AllowFloating { get; set; }
        public DefaultableBoolean AllowMaximize { get; set; }
        public DefaultableBoolean AllowMinimize { get; set; }
        public DefaultableBoolean AllowPin { get; set; }
        public DefaultableBoolean AllowResize { get; set; }
        public DefaultableBoolean ShowCaption { get; set; }
        public DefaultableBoolean ShowCloseButton { get; set; }
        public DefaultableBoolean ShowPinButton { get; set; }
        public UIElementBorderStyle BorderStylePane { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingBottom { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public bool ForceSerialization { get; set; }
        public PaneDoubleClickAction DoubleClickAction { get; set; }
        public CaptionGrabHandleStyle GrabHandleStyle { get; set; }
        public Appearance CaptionAppearance { get => _caption ??= new Appearance(); set => _caption = value; }
        public Appearance ActiveCaptionAppearance { get => _activeCaption ??= new Appearance(); set => _activeCaption = value; }
        public Appearance TabAppearance { get => _tab ??= new Appearance(); set => _tab = value; }
        public Appearance Appearance { get; set; } = new Appearance();
        public void Reset()
        {
            var fresh = new PaneSettings();
            foreach (var p in typeof(PaneSettings).GetProperties().Where(p => p.CanWrite))
                p.SetValue(this, p.GetValue(fresh));
        }
    }

    /// <summary>A pane: a control pane, or a dock area holding other panes.</summary>
    public abstract class DockablePaneBase : Infragistics.Shared.KeyedSubObjectBase
    {
        private bool _closed, _pinned = true;
        private string _text;
        private Size _size;
        internal UltraDockManager Manager;
        protected DockablePaneBase() : this(Guid.NewGuid()) { }
        protected DockablePaneBase(Guid id) { Id = id; }
        public Guid Id { get; }
        public string TextTab { get; set; }
        public string ToolTipCaption { get; set; }
        public Size MinimumSize { get; set; }
        public int Index => ParentGroup?.Panes.IndexOf(this) ?? (this is DockAreaPane a ? DockManager?.DockAreas.IndexOf(a) ?? -1 : -1);
        /// <summary>An element for the pane's window, so callers can invalidate it.</summary>
        public UIElement Element => WindowControl == null ? null : new SimpleControlUIElement(WindowControl);
        internal virtual Control WindowControl => null;
        public PaneSettings Settings { get; } = new PaneSettings();
        public Size Size { get => _size; set { _size = value; ApplySize(); NotifyPropChange(PropertyIds.Size); } }
        internal virtual void ApplySize() { }
        internal DockableGroupPane ParentGroup;
        /// <summary>The dock area this pane is in, through any group panes.</summary>
        public DockAreaPane DockAreaPane => ParentGroup as DockAreaPane ?? ParentGroup?.DockAreaPane;
        public DockableGroupPane ParentPane => ParentGroup;
        public UltraDockManager DockManager => Manager ?? ParentGroup?.DockManager;
        public virtual string Text { get => _text; set { _text = value; TextChanged(); NotifyPropChange(PropertyIds.Text); } }
        public bool Closed { get => _closed; set { if (_closed == value) return; _closed = value; ShowState(!value); NotifyPropChange(PropertyIds.Closed); } }
        public bool Pinned { get => _pinned; set { if (_pinned == value) return; _pinned = value; NotifyPropChange(PropertyIds.Pinned); } }
        public bool IsVisible => !Closed;
        public bool IsInView => !Closed;
        public void Close() => Closed = true;
        public void Show() => Closed = false;
        public void Activate() { Closed = false; Activated(); }
        internal virtual void TextChanged() { }
        internal virtual void ShowState(bool visible) { }
        internal virtual void Activated() { }
    }

    public class DockablePanesCollection : Collection<DockablePaneBase>
    {
        private readonly DockableGroupPane _owner;
        internal DockablePanesCollection(DockableGroupPane owner) { _owner = owner; }
        public DockablePaneBase this[string key] => this.FirstOrDefault(p => p.Key == key);
        public void AddRange(DockablePaneBase[] panes) { foreach (var p in panes) Add(p); }
        public bool Exists(string key) => this.Any(p => p.Key == key);
        protected override void InsertItem(int index, DockablePaneBase item) { item.ParentGroup = _owner; base.InsertItem(index, item); }
        protected override void RemoveItem(int index) { this[index].ParentGroup = null; base.RemoveItem(index); }
    }

    /// <summary>A pane that holds one control.</summary>
    public class DockableControlPane : DockablePaneBase
    {
        public DockableControlPane() { }
        public DockableControlPane(Guid id, Guid parentId, int parentIndex, Guid floatingParentId, int floatingParentIndex) : base(id) { }
        public DockableControlPane(string key, string text, Control control) { Key = key; Text = text; Control = control; }
        public DockableControlPane(Control control) { Control = control; }
        public Control Control { get; set; }
        public Rectangle OriginalControlBounds { get; set; }
        public Size FlyoutSize { get; set; }
        internal override Control WindowControl => Window;
        public bool IsActive => Control != null && Control.ContainsFocus;

        private Control Window => Control?.Parent is DockableWindow w ? (Control)w : Control;
        internal override void TextChanged() { if (Control?.Parent is DockableWindow w) w.Text = Text; }
        internal override void ShowState(bool visible)
        {
            var area = Control?.Parent?.Parent as WindowDockingArea;
            if (Window != null) Window.Visible = visible;
            if (area != null) area.Visible = area.Controls.Cast<Control>().Any(c => c.Visible);
        }
        internal override void Activated() { Control?.Focus(); }
    }

    /// <summary>A pane holding other panes.</summary>
    public class DockableGroupPane : DockablePaneBase
    {
        public DockableGroupPane() { Panes = new DockablePanesCollection(this); }
        public DockableGroupPane(Guid id) : base(id) { Panes = new DockablePanesCollection(this); }
        public DockablePanesCollection Panes { get; }
        public ChildPaneStyle ChildPaneStyle { get; set; }
        internal IEnumerable<DockableControlPane> ControlPanes => Panes.SelectMany(p => p is DockableGroupPane g ? g.ControlPanes : new[] { p as DockableControlPane }).Where(p => p != null);
        internal override void ShowState(bool visible) { foreach (var p in Panes) p.Closed = !visible; }
    }

    /// <summary>An area of the host's edge with the panes docked in it.</summary>
    public class DockAreaPane : DockableGroupPane
    {
        public DockAreaPane(DockedLocation location) : this(location, Guid.NewGuid()) { }
        public DockAreaPane(DockedLocation location, Guid id) : base(id) { DockedLocation = location; }
        public Guid DockedBefore { get; set; }
        private Control Area => ControlPanes.Select(p => p.Control?.Parent?.Parent).OfType<WindowDockingArea>().FirstOrDefault();
        internal override Control WindowControl => Area;
        /// <summary>Sizes the docking area panel across its edge.</summary>
        internal override void ApplySize()
        {
            var a = Area;
            if (a == null) return;
            if (DockedLocation == DockedLocation.DockedLeft || DockedLocation == DockedLocation.DockedRight) a.Width = Size.Width;
            else if (DockedLocation == DockedLocation.DockedTop || DockedLocation == DockedLocation.DockedBottom) a.Height = Size.Height;
        }
        public DockedLocation DockedLocation { get; set; }
        public Point FloatingLocation { get; set; }
    }

    public class DockAreasCollection : Collection<DockAreaPane>
    {
        private readonly UltraDockManager _owner;
        internal DockAreasCollection(UltraDockManager owner) { _owner = owner; }
        public void AddRange(DockAreaPane[] panes) { foreach (var p in panes) Add(p); }
        public void Insert(DockAreaPane pane, int index) => Insert(index, pane);
        protected override void InsertItem(int index, DockAreaPane item) { item.Manager = _owner; base.InsertItem(index, item); _owner.Place(item); }
    }

    public class ControlPanesCollection : IEnumerable<DockableControlPane>
    {
        private readonly UltraDockManager _owner;
        internal ControlPanesCollection(UltraDockManager owner) { _owner = owner; }
        private IEnumerable<DockableControlPane> All => _owner.DockAreas.SelectMany(a => a.ControlPanes);
        public int Count => All.Count();
        public DockableControlPane this[int index] => All.ElementAt(index);
        public DockableControlPane this[string key] => All.FirstOrDefault(p => p.Key == key);
        public DockableControlPane this[Control control] => All.FirstOrDefault(p => p.Control == control);
        public bool Exists(string key) => All.Any(p => p.Key == key);
        public bool Contains(DockableControlPane pane) => All.Contains(pane);
        /// <summary>Takes the pane out of its dock area and its control out of its window, which goes with its docking area once empty.</summary>
        public void Remove(DockableControlPane pane)
        {
            if (pane?.ParentGroup == null) return;
            pane.Closed = true;
            if (pane.Control?.Parent is DockableWindow window)
            {
                var area = window.Parent;
                window.Controls.Remove(pane.Control);
                window.Dispose();
                if (area != null && area.Controls.Count == 0) area.Dispose();
            }
            pane.ParentGroup.Panes.Remove(pane);
            pane.Dispose();
        }
        public void Clear() { foreach (var p in All.ToList()) Remove(p); }
        public IEnumerator<DockableControlPane> GetEnumerator() => All.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class DockNavigatorSettings { public bool Enabled { get; set; } = true; }

    /// <summary>Keeps the dock areas and panes of a host control.</summary>
    public class UltraDockManager : Component, ISupportInitialize
    {
        private PaneSettings _defaultPaneSettings;
        public UltraDockManager() { DockAreas = new DockAreasCollection(this); ControlPanes = new ControlPanesCollection(this); }
        public UltraDockManager(IContainer container) : this() { container?.Add(this); }

        public DockAreasCollection DockAreas { get; }
        public ControlPanesCollection ControlPanes { get; }
        public PaneSettings DefaultPaneSettings => _defaultPaneSettings ??= new PaneSettings();
        public bool HasDefaultPaneSettings => _defaultPaneSettings != null;
        public Control HostControl { get; set; }
        public CaptionStyle CaptionStyle { get; set; }
        public DockAreaLayoutStyle LayoutStyle { get; set; }
        public SaveSettingsFormat SaveSettingsFormat { get; set; }
        public string SettingsKey { get; set; }
        public bool SaveSettings { get; set; }
        public bool ShowCloseButton { get; set; } = true;
        public bool ShowPinButton { get; set; } = true;
        public bool ShowMaximizeButton { get; set; }
        public bool ShowMinimizeButton { get; set; }
        public bool ShowDisabledButtons { get; set; }
        public bool AnimationEnabled { get; set; }
        public AnimationSpeed AnimationSpeed { get; set; }
        public DragWindowStyle DragWindowStyle { get; set; }
        public WindowStyle WindowStyle { get; set; }
        public bool UseDefaultContextMenus { get; set; } = true;
        public int SplitterBarWidth { get; set; }
        public Appearance SplitterBarAppearance { get; set; } = new Appearance();
        public Appearance UnpinnedTabAreaAppearance { get; set; } = new Appearance();
        public Appearance Appearance { get; set; } = new Appearance();
        public Size ImageSizeCaption { get; set; } = new Size(16, 16);
        public object ImageList { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public DefaultableBoolean UseFlatMode { get; set; }
        public UIElementBorderStyle BorderStyleSplitterBars { get; set; }
        public bool CompressUnpinnedTabs { get; set; }
        /// <summary>
        /// The filters are stored but never called in this stub, whereas the library passes its UI
        /// elements through them as it creates and draws them.
        /// </summary>
        public IUIElementCreationFilter CreationFilter { get; set; }
        public IUIElementDrawFilter DrawFilter { get; set; }
        public PaneSettings DefaultGroupSettings { get; } = new PaneSettings();
        public DockNavigatorSettings NavigatorSettings { get; } = new DockNavigatorSettings();
        /// <summary>The pane whose control holds the focus.</summary>
        public DockableControlPane ActivePane => ControlPanes.FirstOrDefault(p => p.Control != null && p.Control.ContainsFocus);
        private int _updating;
        public void BeginUpdate() { _updating++; HostControl?.SuspendLayout(); }
        public void EndUpdate() { if (_updating == 0) return; _updating--; HostControl?.ResumeLayout(); }
        /// <summary>
        /// The mouse events are declared but never raised in this stub, unlike the library, which
        /// raises them as the pointer enters and leaves its elements.
        /// </summary>
        public event UIElementEventHandler MouseEnterElement;
        public event UIElementEventHandler MouseLeaveElement;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// These events are never raised in this stub, since panes here cannot be dragged, toggled,
        /// split or clicked, whereas the library raises them after the user does so.
        /// </summary>
        public event PaneEventHandler AfterDockChange;
        public event PaneEventHandler AfterToggleDockState;
        public event PanesEventHandler AfterSplitterDrag;
        public event PaneButtonEventHandler AfterPaneButtonClick;

        public DockableControlPane PaneFromControl(Control control) => ControlPanes[control];
        private bool _initializing;
        public void BeginInit() { _initializing = true; }
        public void EndInit()
        {
            _initializing = false;
            foreach (var a in DockAreas) { foreach (var p in a.ControlPanes) p.Manager = this; Place(a); }
        }

        /// <summary>
        /// Gives the panes whose controls are in no dockable window (a dock area added at run time) a dockable window each,
        /// in the area's docking area at the host's edge, sized from the pane; the dock areas lie inward in their order.
        /// </summary>
        internal void Place(DockAreaPane area)
        {
            var panes = area.ControlPanes.Where(p => p.Control != null && !(p.Control.Parent is DockableWindow)).ToList();
            if (HostControl == null || _initializing || panes.Count == 0) return;
            bool across = area.DockedLocation == DockedLocation.DockedLeft || area.DockedLocation == DockedLocation.DockedRight;
            var docking = area.WindowControl ?? new WindowDockingArea { Owner = this };
            docking.Dock = area.DockedLocation switch
            {
                DockedLocation.DockedLeft => DockStyle.Left, DockedLocation.DockedRight => DockStyle.Right,
                DockedLocation.DockedTop => DockStyle.Top, DockedLocation.DockedBottom => DockStyle.Bottom, _ => DockStyle.None
            };
            var size = !area.Size.IsEmpty ? area.Size : !panes[0].Size.IsEmpty ? panes[0].Size : panes[0].Control.Size;
            if (docking.Dock == DockStyle.None) docking.Bounds = new Rectangle(area.FloatingLocation, size);
            else if (across) docking.Width = size.Width;
            else docking.Height = size.Height;
            // The last pane fills what the others, laid along the area from its start, leave.
            for (int i = panes.Count - 1; i >= 0; i--)
            {
                var window = new DockableWindow { Owner = this, Text = panes[i].Text };
                if (i < panes.Count - 1)
                {
                    window.Dock = across ? DockStyle.Top : DockStyle.Left;
                    window.Size = panes[i].Size.IsEmpty ? panes[i].Control.Size : panes[i].Size;
                }
                panes[i].Control.Dock = DockStyle.Fill;
                window.Controls.Add(panes[i].Control);
                docking.Controls.Add(window);
            }
            HostControl.Controls.Add(docking);
            foreach (var a in DockAreas.Reverse()) a.WindowControl?.SendToBack();
        }
        public void HideAll() { foreach (var p in ControlPanes) p.Closed = true; }
        public int AutoHideDelay { get; set; }
        /// <summary>Shows the first unpinned pane; panes here stay docked, so it just shows it.</summary>
        public void FlyIn() { var p = ControlPanes.FirstOrDefault(c => !c.Pinned); if (p != null) p.Closed = false; }
        /// <summary>Writes each pane's id, size and closed state.</summary>
        public void SaveAsXML(System.IO.Stream stream)
        {
            var doc = new System.Xml.Linq.XElement("DockLayout",
                DockAreas.SelectMany(a => new DockablePaneBase[] { a }.Concat(a.ControlPanes)).Select(p =>
                    new System.Xml.Linq.XElement("Pane", new System.Xml.Linq.XAttribute("Id", p.Id), new System.Xml.Linq.XAttribute("Closed", p.Closed),
                        new System.Xml.Linq.XAttribute("Width", p.Size.Width), new System.Xml.Linq.XAttribute("Height", p.Size.Height))));
            using (var w = System.Xml.XmlWriter.Create(stream, new System.Xml.XmlWriterSettings { CloseOutput = false })) doc.WriteTo(w);
        }
        /// <summary>Gives the panes of the saved ids their saved size and closed state; unreadable input is ignored.</summary>
        public void LoadFromXML(System.IO.Stream stream)
        {
            System.Xml.Linq.XElement doc;
            try { doc = System.Xml.Linq.XElement.Load(stream); }
            catch (System.Xml.XmlException) { return; }
            var panes = DockAreas.SelectMany(a => new DockablePaneBase[] { a }.Concat(a.ControlPanes)).ToDictionary(p => p.Id.ToString());
            foreach (var e in doc.Elements("Pane"))
            {
                if (!panes.TryGetValue((string)e.Attribute("Id") ?? string.Empty, out var p)) continue;
                p.Size = new Size((int?)e.Attribute("Width") ?? p.Size.Width, (int?)e.Attribute("Height") ?? p.Size.Height);
                p.Closed = (bool?)e.Attribute("Closed") ?? p.Closed;
            }
        }
        /// <summary>
        /// The binary pair only forwards to the XML pair in this stub, so the stream holds XML
        /// text, unlike the library, which writes and reads a binary layout.
        /// </summary>
        public void SaveAsBinary(System.IO.Stream stream) => SaveAsXML(stream);
        public void LoadFromBinary(System.IO.Stream stream) => LoadFromXML(stream);
    }

    /// <summary>A panel docked at the host's edge that holds dockable windows.</summary>
    [ToolboxItem(false)]
    public class WindowDockingArea : Panel
    {
        public UltraDockManager Owner { get; set; }
        public DockAreaPane Pane => Owner?.DockAreas.FirstOrDefault(a => a.ControlPanes.Any(p => p.Control?.Parent?.Parent == this));
    }

    /// <summary>A panel that fills its docking area and holds one pane's control.</summary>
    [ToolboxItem(false)]
    public class DockableWindow : Panel
    {
        public DockableWindow() { Dock = DockStyle.Fill; }
        public UltraDockManager Owner { get; set; }
        public DockableControlPane Pane => Owner?.ControlPanes.FirstOrDefault(p => p.Control?.Parent == this);
    }

    /// <summary>Edge area that would show the tabs of unpinned panes; panes here stay pinned, so it stays empty.</summary>
    [ToolboxItem(false)]
    public class UnpinnedTabArea : Control
    {
        public UltraDockManager Owner { get; set; }
    }

    /// <summary>Holds an unpinned pane while it flies out; panes here stay pinned, so it stays hidden.</summary>
    [ToolboxItem(false)]
    public class AutoHideControl : Control
    {
        public AutoHideControl() { Visible = false; }
        public UltraDockManager Owner { get; set; }
    }
}
