// Stand-in for the outside grid-toolkit library (Infragistics.Win; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public delegate void UIElementEventHandler(object sender, UIElementEventArgs e);
    public class UIElementEventArgs : EventArgs
    {
        public UIElementEventArgs(UIElement element) { Element = element; }
        public UIElement Element { get; }
    }

    /// <summary>One rectangle of a control's element tree: drawn, hit-tested, holding child elements.</summary>
    public abstract class UIElement : IDisposable
    {
        private UIElementsCollection _children;
        protected UIElement(UIElement parent) { Parent = parent; }
        public UIElement Parent { get; internal set; }
        public UIElementsCollection ChildElements => _children ?? (_children = new UIElementsCollection(this));
        public bool HasChildElements => _children != null && _children.Count > 0;
        public Rectangle Rect { get; set; }
        public virtual Rectangle RectInsideBorders { get { var r = Rect; if (BorderStyle != UIElementBorderStyle.None) r.Inflate(-1, -1); return r; } }
        public virtual Rectangle ClipRect => Rect;
        public virtual UIElementBorderStyle BorderStyle { get; set; } = UIElementBorderStyle.None;
        public virtual Border3DSide BorderSides => Border3DSide.All;
        public virtual bool Enabled { get => Parent?.Enabled ?? Control?.Enabled ?? true; set { } }
        public virtual bool IsElementDrawn => true;
        public virtual string ToolTipText { get; set; }
        /// <summary>Supplies this element's tooltip when set (asked by the control on hover).</summary>
        public IToolTipItem ToolTipItem { get; set; }
        public virtual Cursor Cursor => null;
        public virtual Control Control => ControlElement?.Control;
        public virtual ControlUIElementBase ControlElement { get { var e = this; while (e != null && !(e is ControlUIElementBase)) e = e.Parent; return (ControlUIElementBase)e; } }
        public virtual object SelectableItem => null;
        public virtual object PrimaryContext { get; set; }
        protected bool ChildElementsDirty { get; set; } = true;
        public void DirtyChildElements() { ChildElementsDirty = true; Invalidate(); }
        public void DirtyChildElements(bool invalidate) { ChildElementsDirty = true; if (invalidate) Invalidate(); }

        /// <summary>The context object (row, cell, column, pane, ...) of the given type found on this element or its ancestors.</summary>
        public object GetContext(Type type) => GetContext(type, true);
        public object GetContext(Type type, bool checkParentElementContexts)
        {
            for (var e = this; e != null; e = checkParentElementContexts ? e.Parent : null)
            {
                var c = e.PrimaryContext;
                if (c != null && (type == null || type.IsInstanceOfType(c))) return c;
                if (e.Control != null && e is ControlUIElementBase && type != null && type.IsInstanceOfType(e.Control)) return e.Control;
            }
            return null;
        }
        public object GetContext() => PrimaryContext;
        public UIElement GetAncestor(Type type) { for (var e = Parent; e != null; e = e.Parent) if (type.IsInstanceOfType(e)) return e; return null; }
        public UIElement GetDescendant(Type type) => GetDescendant(type, null);
        public UIElement GetDescendant(Type type, object context)
        {
            VerifyChildElements();
            if (_children == null) return null;
            foreach (var c in _children)
            {
                if (type.IsInstanceOfType(c) && (context == null || Equals(c.PrimaryContext, context))) return c;
                var d = c.GetDescendant(type, context);
                if (d != null) return d;
            }
            return null;
        }
        public UIElement GetDescendant(Type type, object[] contexts) => GetDescendant(type, contexts == null || contexts.Length == 0 ? null : contexts[0]);
        /// <summary>The innermost element under the point (in control coordinates).</summary>
        public virtual UIElement ElementFromPoint(Point point)
        {
            VerifyChildElements();
            if (!Rect.Contains(point)) return null;
            if (_children != null)
                for (int i = _children.Count - 1; i >= 0; i--) { var e = _children[i].ElementFromPoint(point); if (e != null) return e; }
            return this;
        }
        public UIElement ElementFromPoint(Point point, bool ignoreHitTest) => ElementFromPoint(point);
        public virtual void VerifyChildElements()
        {
            if (!ChildElementsDirty) return;
            ChildElementsDirty = false;
            var cf = ControlElement?.CreationFilter;
            if (cf == null || !cf.BeforeCreateChildElements(this)) PositionChildElements();
            cf?.AfterCreateChildElements(this);
        }
        protected virtual void PositionChildElements() { }
        public virtual void Invalidate() => Control?.Invalidate(Rect);
        public void Invalidate(bool invalidateChildren) => Invalidate();
        public void Offset(int deltaX, int deltaY) { Offset(deltaX, deltaY, true); }
        public void Offset(int deltaX, int deltaY, bool recursive)
        {
            var r = Rect; r.Offset(deltaX, deltaY); Rect = r;
            if (recursive && _children != null) foreach (var c in _children) c.Offset(deltaX, deltaY, true);
        }
        public virtual bool Contains(Point point) => Rect.Contains(point);
        public bool IsFullyVisible => Control == null || Control.ClientRectangle.Contains(Rect);
        public virtual UIElement AdjustableElementFromPoint(Point point) => null;
        public bool IsDescendantOf(UIElement ancestor) { for (var e = Parent; e != null; e = e.Parent) if (e == ancestor) return true; return false; }

        // drawing
        protected virtual void InitAppearance(ref AppearanceData appearanceData, ref AppearancePropFlags requestedProps) { }
        protected virtual bool DrawTheme(ref UIElementDrawParams drawParams) => false;
        protected virtual void DrawBackColor(ref UIElementDrawParams drawParams) => drawParams.DrawBackColor(ref drawParams.AppearanceData, Rect, Rect, true);
        protected virtual void DrawImageBackground(ref UIElementDrawParams drawParams) { }
        protected virtual void DrawImage(ref UIElementDrawParams drawParams) { if (drawParams.AppearanceData.Image is Image img) drawParams.DrawImage(img, RectInsideBorders, true, null); }
        protected virtual void DrawBorders(ref UIElementDrawParams drawParams) { if (BorderStyle != UIElementBorderStyle.None) drawParams.DrawBorders(BorderStyle, BorderSides); }
        protected virtual void DrawForeground(ref UIElementDrawParams drawParams) { }
        protected virtual void DrawFocus(ref UIElementDrawParams drawParams) { }
        protected virtual ImageAttributes GetImageAttributes(ref UIElementDrawParams drawParams) => DrawUtility.CreateColorMapAttributes(drawParams.AppearanceData.ForeColor);
        /// <summary>Draws this element and its children, giving the control's draw filter each phase it asks for.</summary>
        public virtual void DrawElement(Graphics g, Rectangle invalidRect)
        {
            VerifyChildElements();
            var p = new UIElementDrawParams { Graphics = g, Element = this, InvalidRect = invalidRect };
            var flags = AppearancePropFlags.AllRender;
            InitAppearance(ref p.AppearanceData, ref flags);
            var filter = ControlElement?.DrawFilter;
            var phases = filter?.GetPhasesToFilter(ref p) ?? DrawPhase.None;
            bool F(DrawPhase ph, ref UIElementDrawParams dp) { if ((phases & ph) == 0) return false; dp.DrawPhase = ph; return filter.DrawElement(ph, ref dp); }
            if (F(DrawPhase.BeforeDrawElement, ref p)) return;
            bool themed = DrawTheme(ref p);
            if (!themed) { if (!F(DrawPhase.BeforeDrawBackColor, ref p)) DrawBackColor(ref p); F(DrawPhase.AfterDrawBackColor, ref p); }
            // This stub never calls DrawImageBackground and never hands the
            // BeforeDrawImageBackground or AfterDrawImageBackground phases to the draw filter. The
            // library draws the image background between the back color and the image, and filters
            // those phases.
            if (!F(DrawPhase.BeforeDrawImage, ref p)) DrawImage(ref p); F(DrawPhase.AfterDrawImage, ref p);
            if (!themed) { if (!F(DrawPhase.BeforeDrawBorders, ref p)) DrawBorders(ref p); F(DrawPhase.AfterDrawBorders, ref p); }
            if (!F(DrawPhase.BeforeDrawForeground, ref p)) DrawForeground(ref p); F(DrawPhase.AfterDrawForeground, ref p);
            if (_children != null) foreach (var c in _children.ToArray()) if (c.Rect.IntersectsWith(invalidRect)) c.DrawElement(g, invalidRect);
            if (!F(DrawPhase.BeforeDrawFocus, ref p)) DrawFocus(ref p); F(DrawPhase.AfterDrawFocus, ref p);
            F(DrawPhase.AfterDrawElement, ref p);
        }

        // input
        protected virtual bool OnMouseDown(MouseEventArgs e, bool adjustableArea, ref UIElement captureMouseForElement) => false;
        protected virtual bool OnMouseUp(MouseEventArgs e) => false;
        protected virtual void OnMouseEnter() { }
        protected virtual void OnMouseLeave() { }
        protected virtual void OnMouseMove(MouseEventArgs e) { }
        protected virtual bool OnDoubleClick(bool adjustableArea) => false;
        internal bool RaiseMouseDown(MouseEventArgs e) { UIElement cap = null; return OnMouseDown(e, false, ref cap); }
        internal bool RaiseMouseUp(MouseEventArgs e) => OnMouseUp(e);
        internal void RaiseMouseEnter() => OnMouseEnter();
        internal void RaiseMouseLeave() => OnMouseLeave();
        public virtual void Dispose() { if (_children != null) foreach (var c in _children) c.Dispose(); }
    }

    /// <summary>The child elements of an element.</summary>
    public class UIElementsCollection : IEnumerable<UIElement>, IEnumerable
    {
        private readonly List<UIElement> _list = new List<UIElement>();
        private readonly UIElement _owner;
        internal UIElementsCollection(UIElement owner) { _owner = owner; }
        public UIElementsCollection() { }
        public int Count => _list.Count;
        public UIElement this[int index] { get => _list[index]; set { _list[index] = value; if (value != null) value.Parent = _owner; } }
        public void Add(UIElement element) { if (_owner != null) element.Parent = _owner; _list.Add(element); }
        public void Insert(int index, UIElement element) { if (_owner != null) element.Parent = _owner; _list.Insert(index, element); }
        public void Remove(UIElement element) => _list.Remove(element);
        public void RemoveAt(int index) => _list.RemoveAt(index);
        public void Clear() => _list.Clear();
        public bool Contains(UIElement element) => _list.Contains(element);
        public int IndexOf(UIElement element) => _list.IndexOf(element);
        public UIElement[] ToArray() => _list.ToArray();
        public void Reverse(int index, int count) => _list.Reverse(index, count);
        public IEnumerator<UIElement> GetEnumerator() => _list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();
    }

    /// <summary>The element covering a whole control; runs the control's draw and creation filters.</summary>
    public abstract class ControlUIElementBase : UIElement
    {
        private readonly Control _control;
        protected ControlUIElementBase(Control control) : base(null) { _control = control; }
        protected ControlUIElementBase(Control control, IUltraControl ultraControl) : this(control) { }
        public override Control Control => _control;
        public override ControlUIElementBase ControlElement => this;
        public virtual IUIElementDrawFilter DrawFilter => (_control as IUltraControl)?.DrawFilter;
        public virtual IUIElementCreationFilter CreationFilter => (_control as IUltraControl)?.CreationFilter;
        public override Rectangle ClipRect => _control.ClientRectangle;
        public override void Invalidate() => _control.Invalidate();
        public override void VerifyChildElements()
        {
            if (ChildElementsDirty) Rect = _control.ClientRectangle;
            base.VerifyChildElements();
        }
    }

    /// <summary>A control's main element when the control has no richer element tree.</summary>
    public class SimpleControlUIElement : ControlUIElementBase
    {
        public SimpleControlUIElement(Control control) : base(control) { }
    }

    public interface IUltraControl
    {
        IUIElementDrawFilter DrawFilter { get; set; }
        IUIElementCreationFilter CreationFilter { get; set; }
    }
    public interface IUltraControlElement { ControlUIElementBase MainUIElement { get; } }

    public interface IUIElementDrawFilter
    {
        DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams);
        bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams);
    }
    public interface IUIElementCreationFilter
    {
        void AfterCreateChildElements(UIElement parent);
        bool BeforeCreateChildElements(UIElement parent);
    }

    /// <summary>What an element is drawn with, and simple drawing helpers.</summary>
    public struct UIElementDrawParams
    {
        public AppearanceData AppearanceData;
        public Graphics Graphics { get; set; }
        public UIElement Element { get; set; }
        public Rectangle InvalidRect { get; set; }
        public DrawPhase DrawPhase { get; set; }
        public UIElementButtonState ButtonState { get; set; }
        public ControlUIElementBase ControlElement => Element?.ControlElement;
        public Color BackColor => AppearanceData.BackColor;
        public Font Font => AppearanceData.CreateFont(Element?.Control?.Font);
        /// <summary>
        /// Always false in this stub; the library sets it when the element is drawn for printing.
        /// </summary>
        public bool IsPrinting => false;
        public static readonly GlyphInfoBase Office2007RadioButtonGlyphInfo = new GlyphInfoBase("Office2007RadioButton");
        public static readonly GlyphInfoBase Office2007CheckBoxGlyphInfo = new GlyphInfoBase("Office2007CheckBox");

        public void DrawBackColor(ref AppearanceData appearance, Rectangle rect, Rectangle clip, bool enabled)
        {
            if (Graphics == null || appearance.BackColor.IsEmpty || appearance.BackColorAlpha == Alpha.Transparent) return;
            using (var b = new SolidBrush(enabled || appearance.BackColorDisabled.IsEmpty ? appearance.BackColor : appearance.BackColorDisabled)) Graphics.FillRectangle(b, Rectangle.Intersect(rect, clip));
        }
        public void DrawBackColor(Rectangle rect) => DrawBackColor(ref AppearanceData, rect, rect, true);
        public void DrawBorders(UIElementBorderStyle borderStyle, Border3DSide sides) => DrawBorders(borderStyle, sides, Element?.Rect ?? Rectangle.Empty);
        public void DrawBorders(UIElementBorderStyle borderStyle, Border3DSide sides, Rectangle rect) => DrawBorders(borderStyle, sides, AppearanceData.BorderColor.IsEmpty ? SystemColors.ControlDark : AppearanceData.BorderColor, rect, rect);
        /// <summary>
        /// Every style other than Dotted and Dashed, Inset and Raised included, is drawn here as
        /// flat one-pixel lines in a single color. The library draws its 3D styles with separate
        /// light and dark edges.
        /// </summary>
        public void DrawBorders(UIElementBorderStyle borderStyle, Border3DSide sides, Color borderColor, Rectangle rect, Rectangle clip)
        {
            if (Graphics == null || borderStyle == UIElementBorderStyle.None || rect.Width <= 0 || rect.Height <= 0) return;
            using (var p = new Pen(borderColor))
            {
                if (borderStyle == UIElementBorderStyle.Dotted) p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dot;
                if (borderStyle == UIElementBorderStyle.Dashed) p.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                if ((sides & Border3DSide.Top) != 0) Graphics.DrawLine(p, rect.Left, rect.Top, rect.Right - 1, rect.Top);
                if ((sides & Border3DSide.Bottom) != 0) Graphics.DrawLine(p, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
                if ((sides & Border3DSide.Left) != 0) Graphics.DrawLine(p, rect.Left, rect.Top, rect.Left, rect.Bottom - 1);
                if ((sides & Border3DSide.Right) != 0) Graphics.DrawLine(p, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
            }
        }
        public void DrawImage(Image image, Rectangle rect, bool preserveAspect, ImageAttributes attributes)
        {
            if (Graphics == null || image == null) return;
            var r = rect;
            if (preserveAspect)
            {
                var w = Math.Min(image.Width, rect.Width); var h = Math.Min(image.Height, rect.Height);
                r = new Rectangle(rect.X + (rect.Width - w) / 2, rect.Y + (rect.Height - h) / 2, w, h);
            }
            if (attributes == null) Graphics.DrawImage(image, r);
            else Graphics.DrawImage(image, r, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
        }
        public void DrawString(Rectangle rect, string text, bool multiLine, bool vertical)
        {
            if (Graphics == null || string.IsNullOrEmpty(text)) return;
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | (multiLine ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine);
            if (AppearanceData.TextHAlign == HAlign.Center) flags |= TextFormatFlags.HorizontalCenter;
            if (AppearanceData.TextHAlign == HAlign.Right) flags |= TextFormatFlags.Right;
            var font = Element?.Control?.Font ?? Control.DefaultFont;
            TextRenderer.DrawText(Graphics, text, font, rect, AppearanceData.ForeColor.IsEmpty ? SystemColors.ControlText : AppearanceData.ForeColor, flags);
        }
        public void DrawFocusRectangle(Rectangle rect) { if (Graphics != null) ControlPaint.DrawFocusRectangle(Graphics, rect); }
        public void DrawFocusRectangle(Rectangle rect, Color color) => DrawFocusRectangle(rect);
    }

    /// <summary>Names a check or radio glyph look.</summary>
    public class GlyphInfoBase
    {
        public GlyphInfoBase(string name) { Name = name; }
        public string Name { get; }
    }

    public static class DrawUtility
    {
        public static ImageAttributes CreateColorMapAttributes(Color foreColor)
        {
            var a = new ImageAttributes();
            if (!foreColor.IsEmpty) a.SetRemapTable(new[] { new ColorMap { OldColor = Color.White, NewColor = foreColor }, new ColorMap { OldColor = Color.Black, NewColor = foreColor } });
            return a;
        }
        public static Image CopyImage(Image image, ImageAttributes attributes)
        {
            if (image == null) return null;
            var bmp = new Bitmap(image.Width, image.Height);
            using (var g = Graphics.FromImage(bmp)) g.DrawImage(image, new Rectangle(0, 0, image.Width, image.Height), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            return bmp;
        }
    }
}
