// Stand-in for the outside grid-toolkit library (Infragistics.Win; not served by any registry): written from this program's calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win
{
    /// <summary>An element that shows a text.</summary>
    public class TextUIElement : UIElement
    {
        public TextUIElement(UIElement parent, string text) : base(parent) { Text = text; }
        public virtual string Text { get; set; }
        public bool MultiLine { get; set; }
        public bool WrapText { get; set; }
        protected override void DrawForeground(ref UIElementDrawParams drawParams) => drawParams.DrawString(RectInsideBorders, Text, MultiLine, false);
    }

    /// <summary>An element that shows an image.</summary>
    public class ImageUIElement : UIElement
    {
        public ImageUIElement(UIElement parent, Image image) : base(parent) { Image = image; }
        public virtual Image Image { get; set; }
        public bool Scaled { get; set; }
        protected override void DrawImage(ref UIElementDrawParams drawParams) { if (Image != null) drawParams.DrawImage(Image, RectInsideBorders, true, null); }
    }

    /// <summary>A clickable button element; OnClick runs when it is clicked.</summary>
    public abstract class ButtonUIElementBase : UIElement
    {
        protected ButtonUIElementBase(UIElement parent) : base(parent) { }
        public virtual UIElementButtonState ButtonState { get; set; }
        public virtual UIElementButtonStyle ButtonStyle { get; set; }
        public bool IsMouseOver { get; private set; }
        public bool IsMouseDown { get; private set; }
        public bool IsMouseDownAndOver => IsMouseDown && IsMouseOver;
        public virtual bool IsButtonStyleMouseActive => true;
        public Rectangle RectInsideButtonBorders { get { var r = Rect; r.Inflate(-2, -2); return r; } }
        public event UIElementEventHandler ElementClick;
        protected virtual void OnClick() => ElementClick?.Invoke(this, new UIElementEventArgs(this));
        public void PerformClick() => OnClick();
        protected override bool OnMouseDown(MouseEventArgs e, bool adjustableArea, ref UIElement captureMouseForElement) { IsMouseDown = true; captureMouseForElement = this; Invalidate(); return true; }
        protected override bool OnMouseUp(MouseEventArgs e) { bool was = IsMouseDown; IsMouseDown = false; Invalidate(); if (was && Rect.Contains(e.Location)) OnClick(); return was; }
        protected override void OnMouseEnter() { IsMouseOver = true; Invalidate(); }
        protected override void OnMouseLeave() { IsMouseOver = false; Invalidate(); }
        protected override bool DrawTheme(ref UIElementDrawParams drawParams) => false;
        protected override void DrawBorders(ref UIElementDrawParams drawParams) { drawParams.DrawBorders(IsMouseDown ? UIElementBorderStyle.Inset : UIElementBorderStyle.Raised, Border3DSide.All); }
    }

    /// <summary>A push button element with a caption.</summary>
    public class ButtonUIElement : ButtonUIElementBase
    {
        public ButtonUIElement(UIElement parent) : base(parent) { }
        public string Text { get; set; }
        protected override void DrawForeground(ref UIElementDrawParams drawParams) => drawParams.DrawString(RectInsideButtonBorders, Text, false, false);
    }

    /// <summary>A button element drawn as an arrow.</summary>
    public class ArrowButtonUIElement : ButtonUIElementBase
    {
        public ArrowButtonUIElement(UIElement parent) : base(parent) { }
    }

    /// <summary>The check box drawn in a check box cell or editor.</summary>
    public class CheckIndicatorUIElement : UIElement
    {
        public CheckIndicatorUIElement(UIElement parent) : base(parent) { }
    }

    public enum ArrowOrientation { Up, Down, Left, Right }
    public enum ArrowSize { Small, Medium, Large }
}

namespace Infragistics.Win.ImageAndTextUIElement
{
    /// <summary>The image part of an element showing an image and a text.</summary>
    public class ImageAndTextDependentImageUIElement : ImageUIElement
    {
        public ImageAndTextDependentImageUIElement(UIElement parent, Image image) : base(parent, image) { }
    }
    /// <summary>The text part of an element showing an image and a text.</summary>
    public class ImageAndTextDependentTextUIElement : TextUIElement
    {
        public ImageAndTextDependentTextUIElement(UIElement parent, string text) : base(parent, text) { }
    }
}
