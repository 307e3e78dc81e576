// Stand-in for the outside grid-toolkit library (Infragistics.Win.Layout / .Misc layout managers; not served by any registry): written from this program's calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.Layout
{
    /// <summary>
    /// Imitates the toolkit's layout managers, style manager, grid strings and tooltip window with
    /// plain Windows Forms calls. The grid-bag manager keeps a constraint per control and places
    /// the controls again whenever its container raises Layout, unless SuspendLayout or BeginInit
    /// calls are still pending. It measures column widths and row heights from the controls' stored
    /// or current sizes, and when ExpandToFit is set it shares spare client space by weight.
    /// </summary>
    public enum FillType { None, Horizontal, Vertical, Both }
    public enum AnchorType { Center, Top, TopRight, Right, BottomRight, Bottom, BottomLeft, Left, TopLeft }
    public enum DefaultableFlowLayoutAlignment { Default, Near, Center, Far, Left, Right }
    public class Insets { public int Left { get; set; } public int Top { get; set; } public int Right { get; set; } public int Bottom { get; set; } }
    /// <summary>Where a control sits in a grid-bag layout.</summary>
    public class GridBagConstraint
    {
        public int OriginX { get; set; }
        public int OriginY { get; set; }
        public int SpanX { get; set; } = 1;
        public int SpanY { get; set; } = 1;
        public float WeightX { get; set; }
        public float WeightY { get; set; }
        public FillType Fill { get; set; }
        public AnchorType Anchor { get; set; }
        public Insets Insets { get; } = new Insets();
    }
}

namespace Infragistics.Win.Misc
{
    using Infragistics.Win.Layout;

    /// <summary>Lays the controls of a container out in rows and columns by their constraints.</summary>
    public class UltraGridBagLayoutManager : Component, ISupportInitialize
    {
        private Control _container;
        private readonly Dictionary<Control, GridBagConstraint> _constraints = new Dictionary<Control, GridBagConstraint>();
        private readonly Dictionary<Control, Size> _min = new Dictionary<Control, Size>();
        private int _suspend;
        public UltraGridBagLayoutManager() { }
        public UltraGridBagLayoutManager(IContainer container) { container?.Add(this); }
        public Control ContainerControl { get => _container; set { if (_container != null) _container.Layout -= OnLayout; _container = value; if (_container != null) _container.Layout += OnLayout; } }
        public bool ExpandToFitHeight { get; set; }
        public bool ExpandToFitWidth { get; set; }
        public void SetGridBagConstraint(Control control, GridBagConstraint constraint) { _constraints[control] = constraint; PerformLayout(); }
        public GridBagConstraint GetGridBagConstraint(Control control) => _constraints.TryGetValue(control, out var c) ? c : null;
        public void SetMinimumSize(Control control, Size size) => _min[control] = size;
        /// <summary>
        /// In this stub a preferred size overwrites the minimum-size entry, so whichever call comes
        /// last wins; the library keeps the two sizes apart.
        /// </summary>
        public void SetPreferredSize(Control control, Size size) => _min[control] = size;
        public void SuspendLayout() => _suspend++;
        public void ResumeLayout() { if (_suspend > 0) _suspend--; PerformLayout(); }
        public void ResumeLayout(bool performLayout) => ResumeLayout();
        public void BeginInit() => _suspend++;
        public void EndInit() => ResumeLayout();
        public Size PreferredSize { get { var (w, h, _, _) = Measure(); return new Size(w.Sum(), h.Sum()); } }
        private Size SizeOf(Control c) => _min.TryGetValue(c, out var s) ? s : c.Size;
        private (int[] w, int[] h, int cols, int rows) Measure()
        {
            var items = _constraints.Where(p => p.Key.Visible || !p.Key.IsHandleCreated).ToList();
            var ys = items.Select(p => p.Value.OriginY).Distinct().OrderBy(y => y).ToList();
            int cols = items.Count == 0 ? 0 : items.Max(p => p.Value.OriginX + Math.Max(1, p.Value.SpanX));
            var w = new int[cols]; var h = new int[ys.Count];
            foreach (var p in items)
            {
                var s = SizeOf(p.Key); var i = p.Value.Insets;
                if (p.Value.SpanX <= 1) w[p.Value.OriginX] = Math.Max(w[p.Value.OriginX], s.Width + i.Left + i.Right);
                // Only a control's origin row sets a height here, and a control spanning columns
                // adds no width, so SpanY is ignored; the library sizes rows and columns for
                // controls that span several of them.
                var r = ys.IndexOf(p.Value.OriginY); h[r] = Math.Max(h[r], s.Height + i.Top + i.Bottom);
            }
            return (w, h, cols, ys.Count);
        }
        private void OnLayout(object sender, LayoutEventArgs e) => PerformLayout();
        public void PerformLayout()
        {
            if (_suspend > 0 || _container == null) return;
            var (w, h, cols, rows) = Measure();
            var items = _constraints.ToList();
            var ys = items.Select(p => p.Value.OriginY).Distinct().OrderBy(y => y).ToList();
            if (ExpandToFitWidth && cols > 0) { var extra = _container.ClientSize.Width - w.Sum(); var tw = items.GroupBy(p => p.Value.OriginX).Select(g => g.Max(x => x.Value.WeightX)).Sum(); if (extra > 0) foreach (var g in items.GroupBy(p => p.Value.OriginX)) { var wx = g.Max(x => x.Value.WeightX); if (tw > 0) w[g.Key] += (int)(extra * wx / tw); } }
            if (ExpandToFitHeight && rows > 0) { var extra = _container.ClientSize.Height - h.Sum(); var tw = items.GroupBy(p => ys.IndexOf(p.Value.OriginY)).Select(g => g.Max(x => x.Value.WeightY)).Sum(); if (extra > 0) foreach (var g in items.GroupBy(p => ys.IndexOf(p.Value.OriginY))) { var wy = g.Max(x => x.Value.WeightY); if (tw > 0) h[g.Key] += (int)(extra * wy / tw); } }
            foreach (var p in items)
            {
                var c = p.Key; var k = p.Value; var ins = k.Insets; int r = ys.IndexOf(k.OriginY);
                int x = w.Take(k.OriginX).Sum() + ins.Left, y = h.Take(r).Sum() + ins.Top;
                int cw = w.Skip(k.OriginX).Take(Math.Max(1, k.SpanX)).Sum() - ins.Left - ins.Right, ch = h[r] - ins.Top - ins.Bottom;
                var s = SizeOf(c);
                int ww = k.Fill == FillType.Horizontal || k.Fill == FillType.Both ? cw : Math.Min(s.Width, cw);
                int hh = k.Fill == FillType.Vertical || k.Fill == FillType.Both ? ch : Math.Min(s.Height, ch);
                if (k.Anchor == AnchorType.Right || k.Anchor == AnchorType.TopRight || k.Anchor == AnchorType.BottomRight) x += cw - ww;
                else if (k.Anchor == AnchorType.Center || k.Anchor == AnchorType.Top || k.Anchor == AnchorType.Bottom) x += (cw - ww) / 2;
                if (k.Anchor != AnchorType.Top && k.Anchor != AnchorType.TopLeft && k.Anchor != AnchorType.TopRight) y += (ch - hh) / 2;
                c.SetBounds(x, y, Math.Max(0, ww), Math.Max(0, hh));
            }
        }
    }

    /// <summary>Lays the controls of a container out in a row, aligned as set.</summary>
    public class UltraFlowLayoutManager : Component, ISupportInitialize
    {
        private Control _container;
        public UltraFlowLayoutManager() { }
        public UltraFlowLayoutManager(IContainer container) { container?.Add(this); }
        public Control ContainerControl { get => _container; set { if (_container != null) _container.Layout -= OnLayout; _container = value; if (_container != null) _container.Layout += OnLayout; } }
        public DefaultableFlowLayoutAlignment HorizontalAlignment { get; set; }
        public DefaultableFlowLayoutAlignment VerticalAlignment { get; set; }
        public Insets Margins { get; } = new Insets();
        public int HorizontalGap { get; set; } = 4;
        public int VerticalGap { get; set; } = 4;
        public bool WrapItems { get; set; }
        public void BeginInit() { }
        public void EndInit() => PerformLayout();
        private void OnLayout(object sender, LayoutEventArgs e) => PerformLayout();
        public void PerformLayout()
        {
            if (_container == null) return;
            var cs = _container.Controls.Cast<Control>().Where(c => c.Visible).ToList();
            int total = cs.Sum(c => c.Width) + Math.Max(0, cs.Count - 1) * HorizontalGap;
            int x = HorizontalAlignment == DefaultableFlowLayoutAlignment.Right || HorizontalAlignment == DefaultableFlowLayoutAlignment.Far ? _container.ClientSize.Width - Margins.Right - total
                  : HorizontalAlignment == DefaultableFlowLayoutAlignment.Center ? (_container.ClientSize.Width - total) / 2 : Margins.Left;
            // WrapItems, VerticalAlignment and VerticalGap are never read here, so every visible
            // control goes on one row at the top margin; the library wraps items and aligns them
            // vertically as set.
            foreach (var c in cs) { c.Location = new Point(x, Margins.Top); x += c.Width + HorizontalGap; }
        }
    }
}

namespace Infragistics.Win.AppStyling
{
    public enum UIElementBorderStyle { Default, None, Solid, Dashed, Dotted, Inset, InsetSoft, Raised, RaisedSoft, Rounded, TwoColor, Etched, WindowsVista }
    /// <summary>Application style library loading (no style libraries exist here; the default look stays).</summary>
    public static class StyleManager
    {
        /// <summary>
        /// In this stub loading applies nothing and gives false; the library loads the named style
        /// library and applies it to its controls.
        /// </summary>
        public static bool Load(string fileName) => false;
        public static bool Load(System.IO.Stream stream) => false;
        public static void Reset() { }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>The grid's own user-visible strings, changeable by the program.</summary>
    public static class Resources
    {
        public static Infragistics.Shared.ResourceCustomizer Customizer { get; } = new Infragistics.Shared.ResourceCustomizer();
    }
    public enum ButtonDisplayStyle { Default, Always, OnMouseEnter, OnCellActivate, OnRowActivate, Never }
    public enum SortOrder { None, Ascending, Descending }
}

namespace Infragistics.Win
{
    public enum ToolTipDisplayStyle { Default, Standard, BalloonTip, Office2007, WindowsVista }
    public class TextOrientationInfo
    {
        public TextOrientationInfo(int degrees, TextFlowDirection flowDirection) { Degrees = degrees; FlowDirection = flowDirection; }
        public int Degrees { get; }
        public TextFlowDirection FlowDirection { get; }
    }
    /// <summary>A tooltip window shown next to a control.</summary>
    public class ToolTip : IDisposable
    {
        private readonly System.Windows.Forms.ToolTip _tip = new System.Windows.Forms.ToolTip();
        private readonly Control _owner;
        public ToolTip(Control owner) { _owner = owner; }
        public string ToolTipText { get; set; }
        public string ToolTipTitle { get => _tip.ToolTipTitle; set => _tip.ToolTipTitle = value; }
        public ToolTipImage ToolTipImage { get; set; }
        public ToolTipDisplayStyle DisplayStyle { get; set; }
        public Infragistics.Win.ToolTipTextStyle ToolTipTextStyle { get; set; }
        public Appearance Appearance { get; } = new Appearance();
        public int AutoPopDelay { get; set; } = 5000;
        public int InitialDelay { get; set; }
        public bool IsVisible { get; private set; }
        public void Show() => Show(_owner.PointToClient(Cursor.Position));
        public void Show(Point location) { IsVisible = true; _tip.Show(ToolTipText ?? string.Empty, _owner, location, AutoPopDelay); }
        public void Show(Point location, bool dummy) => Show(location);
        public void Hide() { IsVisible = false; _tip.Hide(_owner); }
        public void Dispose() => _tip.Dispose();
    }
}
