// Stand-in for the outside grid-toolkit library (Infragistics.Win.Misc; not served by any registry): written from this program's calls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>
    /// Imitates the library's buttons, label, panel, group box and popup container on top of the
    /// standard Windows Forms controls. An appearance is copied onto the plain control's back
    /// colour, fore colour, font, image and text alignment when it is assigned, and again when the
    /// control is created. A drop-down button shows either its popup control in a ToolStripDropDown
    /// or its context menu, just below itself, and tracks IsDroppedDown until it closes. A button
    /// paints through its element tree only while a draw or creation filter is set.
    /// </summary>
    public enum SplitButtonDisplayStyle { Standard, Normal = Standard, Split, Both = Split, DropDownButtonOnly }

    /// <summary>Applies a library appearance to a plain control.</summary>
    internal static class AppearanceApplier
    {
        public static void Apply(Control c, AppearanceBase a)
        {
            if (a == null) return;
            if (!a.BackColor.IsEmpty && a.BackColorAlpha != Alpha.Transparent) c.BackColor = a.BackColor;
            if (!a.ForeColor.IsEmpty) c.ForeColor = a.ForeColor;
            if (a.HasFontData) c.Font = a.FontData.CreateFont(c.Font);
        }
        public static ContentAlignment Align(AppearanceBase a, ContentAlignment dflt)
        {
            if (a == null || (a.TextHAlign == HAlign.Default && a.TextVAlign == VAlign.Default)) return dflt;
            int h = a.TextHAlign == HAlign.Center ? 1 : a.TextHAlign == HAlign.Right ? 2 : a.TextHAlign == HAlign.Left ? 0 : ((int)Math.Log((int)dflt, 2) % 4);
            int v = a.TextVAlign == VAlign.Middle ? 1 : a.TextVAlign == VAlign.Bottom ? 2 : a.TextVAlign == VAlign.Top ? 0 : ((int)Math.Log((int)dflt, 2) / 4);
            return (ContentAlignment)(1 << (v * 4 + h));
        }
    }

    /// <summary>The library's push button.</summary>
    public class UltraButton : Button, IUltraControl, IUltraControlElement, ISupportInitialize
    {
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        private Appearance _appearance, _hot, _pressed;
        private ControlUIElementBase _main;
        [Browsable(false)] public IUIElementDrawFilter DrawFilter { get; set; }
        [Browsable(false)] public IUIElementCreationFilter CreationFilter { get; set; }
        public ControlUIElementBase MainUIElement => _main ?? (_main = CreateMainElement());
        internal virtual ControlUIElementBase CreateMainElement() => new SimpleControlUIElement(this);
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set { _appearance = value as Appearance; ApplyAppearance(); } }
        /// <summary>
        /// The hot-track and pressed appearances are only stored in this stub and never reach the
        /// button, unlike the library, which shows them while the mouse is over the button or
        /// presses it.
        /// </summary>
        public AppearanceBase HotTrackAppearance { get => _hot ?? (_hot = new Appearance()); set => _hot = value as Appearance; }
        public AppearanceBase PressedAppearance { get => _pressed ?? (_pressed = new Appearance()); set => _pressed = value as Appearance; }
        public UIElementButtonStyle ButtonStyle { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public DefaultableBoolean UseOsThemes { get; set; }
        public bool ShowFocusRect { get; set; } = true;
        protected EventHandlerList EventsOptimized => Events;
        public bool AcceptsFocus { get => GetStyle(ControlStyles.Selectable); set => SetStyle(ControlStyles.Selectable, value); }
        public bool ShowOutline { get; set; } = true;
        public bool WrapText { get; set; }
        public new UIElementBorderStyle BorderStyle { get; set; }
        public Size ImageSize { get; set; }
        private void ApplyAppearance()
        {
            if (_appearance == null) return;
            AppearanceApplier.Apply(this, _appearance);
            if (_appearance.Image is Image img) Image = img;
            TextAlign = AppearanceApplier.Align(_appearance, TextAlign);
        }
        protected override void OnCreateControl() { base.OnCreateControl(); ApplyAppearance(); }
        protected override void OnPaint(PaintEventArgs e) { base.OnPaint(e); if (DrawFilter != null || CreationFilter != null) { var m = MainUIElement; m.DirtyChildElements(false); m.VerifyChildElements(); m.DrawElement(e.Graphics, e.ClipRectangle); } }
    }

    /// <summary>A button that drops down a popup (menu, control container) or a menu.</summary>
    public class UltraDropDownButton : UltraButton
    {
        private ToolStripDropDown _host;
        public SplitButtonDisplayStyle Style { get; set; }
        internal override ControlUIElementBase CreateMainElement() => new DropDownButtonElement(this);
        /// <summary>The button's elements: the main part and the arrow part (which, in split style, alone drops the popup down).</summary>
        private class DropDownButtonElement : ControlUIElementBase
        {
            private readonly UltraDropDownButton _b;
            public DropDownButtonElement(UltraDropDownButton b) : base(b) { _b = b; }
            protected override void PositionChildElements()
            {
                ChildElements.Clear();
                var r = _b.ClientRectangle;
                int w = _b.DropDownArrowWidth > 0 ? _b.DropDownArrowWidth : 16;
                ChildElements.Add(new SplitButtonUIElement(this) { Rect = new Rectangle(r.X, r.Y, r.Width - w, r.Height) });
                ChildElements.Add(new SplitButtonDropDownUIElement(this) { Rect = new Rectangle(r.Right - w, r.Y, w, r.Height) });
            }
        }
        public object PopupItem { get; set; }
        public string PopupItemKey { get; set; }
        public Color BackColorInternal { get => BackColor; set => BackColor = value; }
        public ContextMenuStrip PopupMenu { get; set; }
        public PopupItemProviderAdapter PopupItemProvider { get; set; }
        public bool IsDroppedDown { get; private set; }
        public int DropDownArrowWidth { get; set; }
        public event CancelEventHandler DroppingDown;
        public event EventHandler ClosedUp;
        public new event EventHandler Click { add => base.Click += value; remove => base.Click -= value; }
        protected virtual void OnDroppingDown(CancelEventArgs e) => DroppingDown?.Invoke(this, e);
        protected virtual void OnClosedUp(EventArgs e) => ClosedUp?.Invoke(this, e);
        /// <summary>Shows the popup below the button (after DroppingDown allows it).</summary>
        public void DropDown()
        {
            var e = new CancelEventArgs(); OnDroppingDown(e); if (e.Cancel) return;
            if (PopupItem is UltraPopupControlContainer pc && pc.PopupControl != null)
            {
                _host = new ToolStripDropDown { AutoClose = true, Padding = Padding.Empty };
                _host.Items.Add(new ToolStripControlHost(pc.PopupControl) { AutoSize = false, Size = pc.PopupControl.Size, Margin = Padding.Empty, Padding = Padding.Empty });
                _host.Closed += (s, a) => { IsDroppedDown = false; OnClosedUp(EventArgs.Empty); pc.RaiseClosed(); };
                IsDroppedDown = true; pc.RaiseOpening(); _host.Show(this, new Point(0, Height));
            }
            else if (PopupItem is ContextMenuStrip cms || (cms = PopupMenu) != null)
            {
                cms.Closed += Closed; IsDroppedDown = true; cms.Show(this, new Point(0, Height));
                void Closed(object s, ToolStripDropDownClosedEventArgs a) { cms.Closed -= Closed; IsDroppedDown = false; OnClosedUp(EventArgs.Empty); }
            }
            else (PopupItem as IPopupItem)?.Open(this);
        }
        public void CloseUp() { _host?.Close(); PopupMenu?.Close(); (PopupItem as ContextMenuStrip)?.Close(); }
        protected override void OnClick(EventArgs e)
        {
            if (Style == SplitButtonDisplayStyle.Split && PointToClient(Cursor.Position).X < Width - 16) { base.OnClick(e); return; }
            DropDown();
        }
    }
    public class PopupItemProviderAdapter { }
    /// <summary>The main (left) part of a split drop-down button.</summary>
    public class SplitButtonUIElement : ButtonUIElementBase { public SplitButtonUIElement(UIElement parent) : base(parent) { } }
    /// <summary>The arrow part of a split drop-down button.</summary>
    public class SplitButtonDropDownUIElement : ButtonUIElementBase { public SplitButtonDropDownUIElement(UIElement parent) : base(parent) { } }
    /// <summary>Something a drop-down button can open (toolbar popup menus implement it).</summary>
    public interface IPopupItem { void Open(Control owner); }

    /// <summary>Holds a control shown as a popup by drop-down buttons.</summary>
    public class UltraPopupControlContainer : Component
    {
        public UltraPopupControlContainer() { }
        public UltraPopupControlContainer(IContainer container) { container?.Add(this); }
        public Control PopupControl { get; set; }
        public Size PreferredDropDownSize { get; set; }
        public Infragistics.Win.DropDownResizeHandleStyle DropDownResizeHandleStyle { get; set; }
        public event EventHandler AfterDropDownResize;
        public event EventHandler Opening;
        public event EventHandler Opened;
        public event EventHandler Closed;
        internal void RaiseOpening() { Opening?.Invoke(this, EventArgs.Empty); Opened?.Invoke(this, EventArgs.Empty); }
        internal void RaiseClosed() => Closed?.Invoke(this, EventArgs.Empty);
        public void Show(Control owner) { var h = new ToolStripDropDown(); h.Items.Add(new ToolStripControlHost(PopupControl) { AutoSize = false, Size = PopupControl.Size }); h.Closed += (s, e) => RaiseClosed(); RaiseOpening(); h.Show(owner, new Point(0, owner.Height)); }
        /// <summary>
        /// Does nothing in this stub, unlike the library, where it closes the shown popup.
        /// </summary>
        public void Close() { }
    }

    /// <summary>The library's label.</summary>
    public class UltraLabel : Label, IUltraControl, ISupportInitialize
    {
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        private Appearance _appearance, _hot;
        [Browsable(false)] public IUIElementDrawFilter DrawFilter { get; set; }
        [Browsable(false)] public IUIElementCreationFilter CreationFilter { get; set; }
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set { _appearance = value as Appearance; Apply(); } }
        public AppearanceBase HotTrackAppearance { get => _hot ?? (_hot = new Appearance()); set => _hot = value as Appearance; }
        public new UIElementBorderStyle BorderStyle { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public DefaultableBoolean UseOsThemes { get; set; }
        public bool WrapText { get; set; } = true;
        public DefaultableBoolean UseHotTracking { get; set; }
        protected EventHandlerList EventsOptimized => Events;
        public Size ImageSize { get; set; }
        public new bool AutoSize { get => base.AutoSize; set => base.AutoSize = value; }
        private void Apply()
        {
            if (_appearance == null) return;
            AppearanceApplier.Apply(this, _appearance);
            if (_appearance.BackColorAlpha == Alpha.Transparent) BackColor = Color.Transparent;
            if (_appearance.Image is Image img) Image = img;
            TextAlign = AppearanceApplier.Align(_appearance, TextAlign);
        }
        protected override void OnCreateControl() { base.OnCreateControl(); Apply(); }
    }

    /// <summary>A panel with a client area that holds the child controls.</summary>
    public class UltraPanel : Panel, ISupportInitialize
    {
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        private Appearance _appearance;
        public UltraPanel() { ClientArea = this; }
        public Control ClientArea { get; }
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set { _appearance = value as Appearance; AppearanceApplier.Apply(this, _appearance); } }
        public new UIElementBorderStyle BorderStyle { get; set; }
        public bool UseAppStyling { get; set; } = true;
    }
    public class UltraGroupBox : GroupBox, ISupportInitialize
    {
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        private Appearance _appearance;
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set { _appearance = value as Appearance; AppearanceApplier.Apply(this, _appearance); } }
        public GroupBoxViewStyle ViewStyle { get; set; }
        public GroupBoxBorderStyle BorderStyle { get; set; }
        public AppearanceBase HeaderAppearance { get; set; } = new Appearance();
        public bool UseAppStyling { get; set; } = true;
    }
    public enum GroupBoxViewStyle { Default, Office2003, Office2007, XP, VisualStudio2005 }
    public enum GroupBoxBorderStyle { Default, None, Rectangular3D, RectangularInset, RectangularSolid, RectangularDouble, HeaderSolid, HeaderDouble }
}
