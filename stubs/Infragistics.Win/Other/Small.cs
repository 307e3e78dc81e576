// Stand-in for the outside grid-toolkit library (tooltip, status bar, masked edit, calc manager and other small namespaces; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win
{
    /// <summary>
    /// Imitates small parts of the toolkit with plain Windows Forms: tooltips, a status bar, a
    /// masked edit box, a calc manager, a grid exporter and a serialization helper. The tooltip
    /// manager keeps an info object per control and passes only its text to a single Windows Forms
    /// tooltip. The status bar measures its visible panels on every paint and click, and spring
    /// panels share the width that fixed and automatic panels leave.
    /// </summary>
    public enum ToolTipTextStyle { Default, Raw, Formatted }
    public enum DropDownResizeHandleStyle { Default, None, DiagonalResize, VerticalResize }
}

namespace Infragistics.Win.UltraWinToolTip
{
    public enum TipStyleActivity { Default, Hide, Show }
    /// <summary>What a control's tooltip shows.</summary>
    public class UltraToolTipInfo
    {
        public UltraToolTipInfo() { }
        public UltraToolTipInfo(string toolTipText, ToolTipImage toolTipImage, string toolTipTitle, DefaultableBoolean enabled) { ToolTipText = toolTipText; ToolTipImage = toolTipImage; ToolTipTitle = toolTipTitle; Enabled = enabled; }
        public string ToolTipText { get; set; }
        public string ToolTipTextFormatted { get => ToolTipText; set => ToolTipText = value; }
        public string ToolTipTitle { get; set; }
        public ToolTipImage ToolTipImage { get; set; }
        public ToolTipTextStyle ToolTipTextStyle { get; set; }
        public DefaultableBoolean Enabled { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public Appearance ToolTipTitleAppearance { get; set; } = new Appearance();
        public Image ToolTipImageCustom { get; set; }
    }
    /// <summary>Gives controls tooltips with a title and image.</summary>
    [ProvideProperty("UltraToolTip", typeof(Control))]
    public class UltraToolTipManager : Component, IExtenderProvider
    {
        private readonly System.Windows.Forms.ToolTip _tip = new System.Windows.Forms.ToolTip();
        private readonly Dictionary<Control, UltraToolTipInfo> _infos = new Dictionary<Control, UltraToolTipInfo>();
        public UltraToolTipManager() { }
        public UltraToolTipManager(IContainer container) { container?.Add(this); }
        public Control ContainingControl { get; set; }
        public bool Enabled { get => _tip.Active; set => _tip.Active = value; }
        public int InitialDelay { get => _tip.InitialDelay; set => _tip.InitialDelay = value; }
        public int AutoPopDelay { get => _tip.AutoPopDelay; set => _tip.AutoPopDelay = value; }
        public Appearance Appearance { get; set; } = new Appearance();
        public ToolTipStyle DisplayStyle { get; set; }
        public bool IsToolTipVisible() => _shownFor != null;
        public bool IsToolTipVisible(Control c) => _shownFor == c;
        private Control _shownFor;
        public bool CanExtend(object extendee) => extendee is Control;
        /// <summary>
        /// A newly created info is not given to the hover tooltip here, so text set on it shows
        /// only through ShowToolTip until SetUltraToolTip is called; in the library, changes to the
        /// returned info take effect.
        /// </summary>
        public UltraToolTipInfo GetUltraToolTip(Control control) { if (!_infos.TryGetValue(control, out var i)) _infos[control] = i = new UltraToolTipInfo(); return i; }
        public void SetUltraToolTip(Control control, UltraToolTipInfo info)
        {
            _infos[control] = info;
            // Only the text goes to the hover tip; title, image and appearance are ignored there,
            // unlike the library, which shows them.
            _tip.SetToolTip(control, info == null || info.Enabled == DefaultableBoolean.False ? null : info.ToolTipText);
        }
        public void ShowToolTip(Control control) { var i = GetUltraToolTip(control); _tip.ToolTipTitle = i.ToolTipTitle ?? string.Empty; _tip.Show(i.ToolTipText ?? string.Empty, control, 0, control.Height, AutoPopDelay); _shownFor = control; }
        public void ShowToolTip(Control control, Point location) { var i = GetUltraToolTip(control); _tip.ToolTipTitle = i.ToolTipTitle ?? string.Empty; _tip.Show(i.ToolTipText ?? string.Empty, control, control.PointToClient(location), AutoPopDelay); _shownFor = control; }
        public void HideToolTip() { if (_shownFor != null) _tip.Hide(_shownFor); _shownFor = null; }
        protected override void Dispose(bool disposing) { if (disposing) _tip.Dispose(); base.Dispose(disposing); }
    }
    public enum ToolTipStyle { Default, Standard, BalloonTip, Office2007 }
}

namespace Infragistics.Win.UltraWinStatusBar
{
    public enum PanelSizingMode { Fixed, Automatic, Spring, Adjustable }
    public enum PanelStyle { Text, AutoStatusText, Button, StateButton, Date, Time, Progress, ControlContainer, MDIList, KeyState, Marquee, Link }
    /// <summary>One panel of a status bar.</summary>
    public class UltraStatusPanel : KeyedSubObjectBase
    {
        private string _text;
        private Appearance _appearance;
        internal UltraStatusBar Owner;
        public string Text { get => _text; set { _text = value; Owner?.Invalidate(); } }
        public PanelSizingMode SizingMode { get; set; }
        public PanelStyle Style { get; set; }
        public int Width { get; set; } = 100;
        public int MinWidth { get; set; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public string ToolTipText { get; set; }
        public Control Control { get; set; }
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set => _appearance = value as Appearance; }
    }
    public class StatusPanelsCollection : KeyedSubObjectsCollectionBase, IEnumerable<UltraStatusPanel>
    {
        private readonly UltraStatusBar _bar;
        internal StatusPanelsCollection(UltraStatusBar bar) { _bar = bar; }
        public UltraStatusPanel this[int index] => (UltraStatusPanel)GetItem(index);
        public UltraStatusPanel this[string key] => (UltraStatusPanel)GetItem(key);
        public UltraStatusPanel Add(string key) => Add(key, PanelStyle.Text);
        public UltraStatusPanel Add(string key, PanelStyle style) { var p = new UltraStatusPanel { Key = key, Style = style }; Add(p); return p; }
        public void Add(UltraStatusPanel panel) { panel.Owner = _bar; InternalAdd(panel); _bar.Invalidate(); }
        public void AddRange(UltraStatusPanel[] panels) { foreach (var p in panels) Add(p); }
        public void Remove(UltraStatusPanel panel) { InternalRemove(panel); _bar.Invalidate(); }
        public void Clear() { InternalClear(); _bar.Invalidate(); }
        IEnumerator<UltraStatusPanel> IEnumerable<UltraStatusPanel>.GetEnumerator() => GetEnumerator();
        public new IEnumerator<UltraStatusPanel> GetEnumerator() { foreach (UltraStatusPanel p in List.ToArray()) yield return p; }
    }
    public delegate void PanelEventHandler(object sender, PanelEventArgs e);
    public class PanelEventArgs : EventArgs { public PanelEventArgs(UltraStatusPanel panel) { Panel = panel; } public UltraStatusPanel Panel { get; } }
    public delegate void PanelClickEventHandler(object sender, PanelClickEventArgs e);
    public class PanelClickEventArgs : PanelEventArgs { public PanelClickEventArgs(UltraStatusPanel panel, MouseButtons button) : base(panel) { Button = button; } public MouseButtons Button { get; } }
    /// <summary>A status bar that draws its panels left to right; spring panels share the free width.</summary>
    public class UltraStatusBar : Control, ISupportInitialize
    {
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        public UltraStatusBar() { Panels = new StatusPanelsCollection(this); Dock = DockStyle.Bottom; Height = 23; SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true); }
        public StatusPanelsCollection Panels { get; }
        public Appearance Appearance { get; set; } = new Appearance();
        public Appearance PanelAppearance { get; set; } = new Appearance();
        public UIElementBorderStyle BorderStylePanel { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public bool SizeGripVisible { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public event PanelClickEventHandler PanelClick;
        public event PanelClickEventHandler PanelDoubleClick;
        private List<(UltraStatusPanel p, Rectangle r)> Layout()
        {
            var vis = Panels.Cast<UltraStatusPanel>().Where(p => p.Visible).ToList();
            int fixedW = vis.Where(p => p.SizingMode != PanelSizingMode.Spring).Sum(p => p.SizingMode == PanelSizingMode.Automatic ? TextRenderer.MeasureText(p.Text ?? "", Font).Width + 8 : p.Width);
            int springs = vis.Count(p => p.SizingMode == PanelSizingMode.Spring);
            int springW = springs == 0 ? 0 : Math.Max(20, (Width - fixedW) / springs);
            var res = new List<(UltraStatusPanel, Rectangle)>(); int x = 0;
            foreach (var p in vis)
            {
                int w = p.SizingMode == PanelSizingMode.Spring ? springW : p.SizingMode == PanelSizingMode.Automatic ? TextRenderer.MeasureText(p.Text ?? "", Font).Width + 8 : p.Width;
                res.Add((p, new Rectangle(x, 1, w, Height - 2))); x += w + 2;
            }
            return res;
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (var (p, r) in Layout())
            {
                ControlPaint.DrawBorder3D(e.Graphics, r, Border3DStyle.SunkenOuter);
                var fc = p.Appearance.ForeColor.IsEmpty ? ForeColor : p.Appearance.ForeColor;
                // Only Date and Time styles get their own text here; Progress, Button and the
                // other styles are drawn as plain text panels, unlike the library, which draws a
                // progress bar, a button and so on.
                var text = p.Style == PanelStyle.Date ? DateTime.Now.ToShortDateString() : p.Style == PanelStyle.Time ? DateTime.Now.ToShortTimeString() : p.Text;
                TextRenderer.DrawText(e.Graphics, text ?? string.Empty, Font, Rectangle.Inflate(r, -3, 0), fc, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            }
        }
        private UltraStatusPanel PanelAt(Point pt) => Layout().Where(x => x.r.Contains(pt)).Select(x => x.p).FirstOrDefault();
        protected override void OnMouseClick(MouseEventArgs e) { base.OnMouseClick(e); var p = PanelAt(e.Location); if (p != null) PanelClick?.Invoke(this, new PanelClickEventArgs(p, e.Button)); }
        protected override void OnMouseDoubleClick(MouseEventArgs e) { base.OnMouseDoubleClick(e); var p = PanelAt(e.Location); if (p != null) PanelDoubleClick?.Invoke(this, new PanelClickEventArgs(p, e.Button)); }
    }
}

namespace Infragistics.Win.UltraWinMaskedEdit
{
    public enum MaskMode { Raw, IncludeLiterals, IncludePromptChars, IncludeBoth, IncludeLiteralsWithPadding }
    /// <summary>A masked text box.</summary>
    public class UltraMaskedEdit : MaskedTextBox, ISupportInitialize
    {
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        public string InputMask { get => Mask; set => Mask = value; }
        /// <summary>
        /// DataMode, DisplayMode and ClipMode are stored but never read, and Value is always the
        /// Text string; in the library these modes decide whether literals and prompt characters
        /// are kept.
        /// </summary>
        public MaskMode DataMode { get; set; }
        public MaskMode DisplayMode { get; set; }
        public MaskMode ClipMode { get; set; }
        public object Value { get => Text; set => Text = value?.ToString(); }
        public Appearance Appearance { get; set; } = new Appearance();
    }
}

namespace Infragistics.Win.UltraWinCalcManager
{
    /// <summary>Evaluates the formulas of the grids in its containing control (formulas are kept; none are evaluated here).</summary>
    public class UltraCalcManager : Component, ISupportInitialize
    {
        public UltraCalcManager() { }
        public UltraCalcManager(IContainer container) { container?.Add(this); }
        public Control ContainingControl { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
        /// <summary>
        /// Recalculating does nothing in this stub; the library evaluates the formulas of the
        /// grids.
        /// </summary>
        public void ReCalc() { }
        public void ReCalc(int millisecondsTimeout) { }
    }
}
namespace Infragistics.Win.CalcEngine
{
    /// <summary>A value in the calc engine.</summary>
    public class UltraCalcValue
    {
        public UltraCalcValue(object value) { Value = value; }
        public object Value { get; }
        public decimal ToDecimal() => Convert.ToDecimal(Value);
        public override string ToString() => Value?.ToString();
    }
}
namespace Infragistics.Win.FormattedLinkLabel
{
    public enum TreatValueAs { Auto, FormattedText, URL, Text }
    public class LinkClickedEventArgs : EventArgs
    {
        public LinkClickedEventArgs(string linkText) { LinkText = linkText; }
        public string LinkText { get; }
        public bool OpenLink { get; set; } = true;
    }
    public delegate void LinkClickedEventHandler(object sender, LinkClickedEventArgs e);
}
namespace Infragistics.Win.UltraWinGrid.ExcelExport
{
    /// <summary>Exports a grid's rows (no spreadsheet writer exists here; export is not available).</summary>
    public class UltraGridExcelExporter : Component
    {
        public UltraGridExcelExporter() { }
        public UltraGridExcelExporter(IContainer container) { container?.Add(this); }
        /// <summary>
        /// Export always throws here; the library writes the grid's rows to a spreadsheet file.
        /// </summary>
        public object Export(UltraGrid grid, string fileName) => throw new NotSupportedException("Spreadsheet export is not available.");
    }
}
namespace Infragistics.Win.UltraWinGrid.DisplayUserSettings { internal static class Placeholder { } }
namespace Infragistics.Win.Misc.Command { internal static class Placeholder { } }
namespace Infragistics.Win.UltraWinButton { internal static class Placeholder { } }
namespace Infragistics.Shared.Serialization
{
    public static class Utils
    {
        /// <summary>The value of a serialized entry as the given type, or the fallback when it is missing or of another kind.</summary>
        public static object DeserializeProperty(System.Runtime.Serialization.SerializationEntry entry, Type type, object defaultValue)
        {
            var v = entry.Value;
            if (v == null) return defaultValue;
            if (type.IsInstanceOfType(v)) return v;
            try
            {
                if (type.IsEnum) return v is string s ? Enum.Parse(type, s) : Enum.ToObject(type, v);
                return Convert.ChangeType(v, Nullable.GetUnderlyingType(type) ?? type, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException || ex is ArgumentException) { return defaultValue; }
        }
    }
}
