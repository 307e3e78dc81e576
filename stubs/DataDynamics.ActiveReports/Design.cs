// Stand-in for the outside report engine library (not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace DataDynamics.ActiveReports.Design
{
    public enum DesignerAction
    {
        EditCut, EditCopy, EditPaste, EditDelete, EditUndo, EditRedo, EditSelectAll, BringToFront, SendToBack,
        BoldFont, ItalicFont, UnderlineFont, LeftJustify, CenterJustify, RightJustify, FullJustify,
        InsertReportHF, InsertPageHF, InsertGroupHF, ReorderGroups, ReportSettings, FormatBorder, ShowFormatWizard, SnapLines, SnapToGrid, ShowGrid
    }

    public enum MeasurementUnits { Inches, Cm, Metric = Cm }

    public class ContextMenuOpenArgs : EventArgs
    {
        internal ContextMenuOpenArgs() { }
        public bool Cancel { get; set; }
    }
    public delegate void SelectionChangedEventHandler();
    public delegate void ContextMenuOpenEventHandler(object sender, ContextMenuOpenArgs eArgs);

    public class EditModeEnteringEventArgs : EventArgs
    {
        internal EditModeEnteringEventArgs(object control) { Control = control; }
        public object Control { get; }
        public bool Cancel { get; set; }
    }
    public delegate void EditModeEnteringEventHandler(object sender, EditModeEnteringEventArgs e);

    /// <summary>The objects selected in the designer: the report, sections or controls.</summary>
    public class SelectionCollection : IEnumerable
    {
        private readonly List<object> _list = new List<object>();
        internal event EventHandler Changed;
        public int Count => _list.Count;
        public object this[int index] => _list[index];
        public void Select(object item) => Select(item, false);
        public void Select(object item, bool add)
        {
            if (!add) _list.Clear();
            if (item != null && !_list.Contains(item)) _list.Add(item);
            Changed?.Invoke(this, EventArgs.Empty);
        }
        public void Clear() { _list.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
        internal bool Contains(object item) => _list.Contains(item);
        public IEnumerator GetEnumerator() => _list.ToArray().GetEnumerator();
        internal void Remove(object item) => _list.Remove(item);
    }

    /// <summary>Undo and redo of layout changes, kept as saved layouts.</summary>
    public class UndoManager
    {
        private readonly List<KeyValuePair<string, string>> _undo = new List<KeyValuePair<string, string>>();
        private readonly List<KeyValuePair<string, string>> _redo = new List<KeyValuePair<string, string>>();
        public event EventHandler Changed;
        public int UndoCount => _undo.Count;
        public int RedoCount => _redo.Count;
        public string UndoDescription(int index) => _undo[index].Key;
        public void Clear() { _undo.Clear(); _redo.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
        internal void Push(string description, string layout) { _undo.Add(new KeyValuePair<string, string>(description, layout)); _redo.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
        internal string Undo(string current) => Move(_undo, _redo, current);
        internal string Redo(string current) => Move(_redo, _undo, current);
        private string Move(List<KeyValuePair<string, string>> from, List<KeyValuePair<string, string>> to, string current)
        {
            if (from.Count == 0) return null;
            var last = from[from.Count - 1];
            from.RemoveAt(from.Count - 1);
            to.Add(new KeyValuePair<string, string>(last.Key, current));
            Changed?.Invoke(this, EventArgs.Empty);
            return last.Value;
        }
    }

    /// <summary>
    /// The report designer: shows the sections of its report with their controls, selects them
    /// with the mouse, and carries out the editing actions (clipboard, undo, order, alignment, fonts, sections).
    /// </summary>
    public class Designer : UserControl
    {
        private const float Dpi = 96f;
        private const int BandTitle = 18;
        private ActiveReport _report;
        private List<string> _clipboard = new List<string>();
        private bool _lockControls;
        private readonly VScrollBar _scroll = new VScrollBar { Dock = DockStyle.Right };

        public Designer()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
            BackColor = SystemColors.AppWorkspace;
            Controls.Add(_scroll);
            _scroll.ValueChanged += (s, e) => Invalidate();
            Selection = new SelectionCollection();
            Selection.Changed += (s, e) => { Invalidate(); SelectionChanged?.Invoke(); };
            UndoManager = new UndoManager();
            Report = new ActiveReport();
        }

        public ActiveReport Report
        {
            get => _report;
            set
            {
                _report = value ?? new ActiveReport();
                if (_report.Sections.Count == 0)
                {
                    _report.Sections.Add(SectionType.PageHeader, "PageHeader");
                    _report.Sections.Add(SectionType.Detail, "Detail");
                    _report.Sections.Add(SectionType.PageFooter, "PageFooter");
                }
                Selection?.Clear();
                Invalidate();
            }
        }

        public SelectionCollection Selection { get; }
        public UndoManager UndoManager { get; }
        /// <summary>
        /// Always null in this stub, while the real designer hands out the host of its design
        /// surface, so anything that looks up services through it gets nothing here.
        /// </summary>
        public IDesignerHost DesignerHost => null;
        public object ToolBoxItem { get; set; }
        public bool IsDirty { get; set; }
        public bool LockControls { get => _lockControls; set { _lockControls = value; Invalidate(); } }
        public bool ReportTabsVisible { get; set; } = true;
        public bool EnablePreview { get; set; } = true;
        public bool EnableScripting { get; set; } = true;
        public bool ShowDataSourceIcon { get; set; } = true;
        public int GridX { get; set; } = 16;
        public int GridY { get; set; } = 16;
        public MeasurementUnits DesignUnits { get; set; }
        internal bool SnapLines { get; private set; }

        public event SelectionChangedEventHandler SelectionChanged;
        public event EventHandler StatusChanged;
        public event LayoutChangedEventHandler LayoutChanged;
        public event LayoutChangingEventHandler LayoutChanging;
        public event ContextMenuOpenEventHandler ContextMenuOpen;
        public event EditModeEnteringEventHandler EditModeEntering;

        public void NewReport() { Report = new ActiveReport(); UndoManager.Clear(); IsDirty = false; OnLayoutChanged(LayoutChangeType.Create); }

        public void LoadReport(Stream stream)
        {
            var report = new ActiveReport();
            using (var reader = XmlReader.Create(stream, new XmlReaderSettings { CloseInput = false })) report.LoadLayout(reader);
            Report = report;
            UndoManager.Clear();
            IsDirty = false;
            OnLayoutChanged(LayoutChangeType.Create);
        }

        public void SaveReport(string fileName) { Report.SaveLayout(fileName); IsDirty = false; StatusChanged?.Invoke(this, EventArgs.Empty); }

        private string Snapshot()
        {
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb)) Report.SaveLayout(w);
            return sb.ToString();
        }

        private void Restore(string layout)
        {
            var report = new ActiveReport();
            using (var r = XmlReader.Create(new StringReader(layout))) report.LoadLayout(r);
            _report = report;
            Selection.Clear();
        }

        protected void OnLayoutChanged(LayoutChangeType type)
        {
            if (type != LayoutChangeType.Create && type != LayoutChangeType.SelectionChanged) IsDirty = true;
            Invalidate();
            LayoutChanged?.Invoke(this, new LayoutChangedArgs(type));
            StatusChanged?.Invoke(this, EventArgs.Empty);
        }

        private ARControl[] SelectedControls => Selection.OfType<ARControl>().ToArray();

        public bool QueryActionEnabled(DesignerAction action)
        {
            switch (action)
            {
                case DesignerAction.EditCut: case DesignerAction.EditCopy: case DesignerAction.EditDelete:
                case DesignerAction.BringToFront: case DesignerAction.SendToBack: case DesignerAction.FormatBorder:
                    return SelectedControls.Length > 0 || (action == DesignerAction.EditDelete && Selection.OfType<Section>().Any(s => s.Type != SectionType.Detail));
                case DesignerAction.EditPaste: return _clipboard.Count > 0 && TargetSection() != null;
                case DesignerAction.EditUndo: return UndoManager.UndoCount > 0;
                case DesignerAction.EditRedo: return UndoManager.RedoCount > 0;
                case DesignerAction.BoldFont: case DesignerAction.ItalicFont: case DesignerAction.UnderlineFont:
                case DesignerAction.LeftJustify: case DesignerAction.CenterJustify: case DesignerAction.RightJustify: case DesignerAction.FullJustify:
                    return Selection.OfType<ARTextControl>().Any();
                case DesignerAction.InsertReportHF: return !Report.Sections.List.Any(s => s.Type == SectionType.ReportHeader);
                case DesignerAction.InsertPageHF: return !Report.Sections.List.Any(s => s.Type == SectionType.PageHeader);
                case DesignerAction.ReorderGroups: return Report.Sections.List.Count(s => s.Type == SectionType.GroupHeader) > 1;
                // The dialog actions (report settings, border, format wizard, reorder groups) are
                // reported as enabled here, yet ExecuteAction returns without doing anything for
                // them.
                default: return true;
            }
        }

        public bool QueryActionChecked(DesignerAction action)
        {
            var t = Selection.OfType<ARTextControl>().FirstOrDefault();
            switch (action)
            {
                case DesignerAction.BoldFont: return t != null && t.Font.Bold;
                case DesignerAction.ItalicFont: return t != null && t.Font.Italic;
                case DesignerAction.UnderlineFont: return t != null && t.Font.Underline;
                case DesignerAction.LeftJustify: return t != null && t.Alignment == TextAlignment.Left;
                case DesignerAction.CenterJustify: return t != null && t.Alignment == TextAlignment.Center;
                case DesignerAction.RightJustify: return t != null && t.Alignment == TextAlignment.Right;
                case DesignerAction.FullJustify: return t != null && t.Alignment == TextAlignment.Justify;
                case DesignerAction.SnapLines: return SnapLines;
                default: return false;
            }
        }

        private Section TargetSection() => Selection.OfType<Section>().FirstOrDefault() ?? SelectedControls.Select(c => c.Parent as Section).FirstOrDefault(s => s != null) ?? Report.Sections[nameof(SectionType.Detail)];

        public void ExecuteAction(DesignerAction action)
        {
            if (action == DesignerAction.SnapLines) { SnapLines = !SnapLines; return; }
            if (action == DesignerAction.EditUndo || action == DesignerAction.EditRedo)
            {
                string layout = action == DesignerAction.EditUndo ? UndoManager.Undo(Snapshot()) : UndoManager.Redo(Snapshot());
                if (layout != null) { Restore(layout); OnLayoutChanged(action == DesignerAction.EditUndo ? LayoutChangeType.Undo : LayoutChangeType.Redo); }
                return;
            }
            if (!QueryActionEnabled(action)) return;
            string before = Snapshot();
            LayoutChangeType change = LayoutChangeType.PropertyChange;
            switch (action)
            {
                case DesignerAction.EditCopy:
                case DesignerAction.EditCut:
                    _clipboard = SelectedControls.Select(ControlXml).ToList();
                    if (action == DesignerAction.EditCopy) return;
                    goto case DesignerAction.EditDelete;
                case DesignerAction.EditDelete:
                    foreach (var c in SelectedControls) (c.Parent as Section)?.Controls.Remove(c);
                    foreach (var s in Selection.OfType<Section>().Where(s => s.Type != SectionType.Detail).ToArray()) RemoveSectionPair(s);
                    Selection.Clear();
                    change = LayoutChangeType.Delete;
                    break;
                case DesignerAction.EditPaste:
                    var target = TargetSection();
                    Selection.Clear();
                    foreach (var xml in _clipboard) { var c = ControlFromXml(xml); c.Left += 0.1f; c.Top += 0.1f; target.Controls.Add(c); Selection.Select(c, true); }
                    change = LayoutChangeType.Create;
                    break;
                case DesignerAction.BringToFront: foreach (var c in SelectedControls) c.BringToFront(); break;
                case DesignerAction.SendToBack: foreach (var c in Enumerable.Reverse(SelectedControls)) c.SendToBack(); break;
                case DesignerAction.BoldFont: ToggleFont(FontStyle.Bold); break;
                case DesignerAction.ItalicFont: ToggleFont(FontStyle.Italic); break;
                case DesignerAction.UnderlineFont: ToggleFont(FontStyle.Underline); break;
                case DesignerAction.LeftJustify: Align(TextAlignment.Left); break;
                case DesignerAction.CenterJustify: Align(TextAlignment.Center); break;
                case DesignerAction.RightJustify: Align(TextAlignment.Right); break;
                case DesignerAction.FullJustify: Align(TextAlignment.Justify); break;
                case DesignerAction.InsertReportHF: InsertPair(SectionType.ReportHeader, SectionType.ReportFooter); change = LayoutChangeType.SectionAdd; break;
                case DesignerAction.InsertPageHF: InsertPair(SectionType.PageHeader, SectionType.PageFooter); change = LayoutChangeType.SectionAdd; break;
                case DesignerAction.InsertGroupHF: InsertPair(SectionType.GroupHeader, SectionType.GroupFooter); change = LayoutChangeType.SectionAdd; break;
                default: return; // dialogs of the real designer (settings, border, wizard, reorder) are not part of this stand-in
            }
            UndoManager.Push(action.ToString(), before);
            OnLayoutChanged(change);
        }

        private void ToggleFont(FontStyle style) { foreach (var t in Selection.OfType<ARTextControl>()) t.Font = new Font(t.Font, t.Font.Style ^ style); }
        private void Align(TextAlignment a) { foreach (var t in Selection.OfType<ARTextControl>()) t.Alignment = a; }

        private void InsertPair(SectionType header, SectionType footer)
        {
            int n = Report.Sections.List.Count(s => s.Type == header) + 1;
            string suffix = header == SectionType.GroupHeader ? n.ToString() : string.Empty;
            Report.Sections.Add(header, header + suffix);
            Report.Sections.Add(footer, footer + suffix);
        }

        private void RemoveSectionPair(Section s)
        {
            var list = Report.Sections.List;
            int i = list.IndexOf(s);
            Section partner = null;
            if (s.Type == SectionType.ReportHeader || s.Type == SectionType.ReportFooter) partner = list.Find(x => x != s && (x.Type == SectionType.ReportHeader || x.Type == SectionType.ReportFooter));
            else if (s.Type == SectionType.PageHeader || s.Type == SectionType.PageFooter) partner = list.Find(x => x != s && (x.Type == SectionType.PageHeader || x.Type == SectionType.PageFooter));
            else if (s.Type == SectionType.GroupHeader || s.Type == SectionType.GroupFooter)
            {
                int detail = list.FindIndex(x => x.Type == SectionType.Detail);
                int mirror = 2 * detail - i;
                if (mirror >= 0 && mirror < list.Count) partner = list[mirror];
            }
            Report.Sections.Remove(s);
            if (partner != null) Report.Sections.Remove(partner);
        }

        private static string ControlXml(ARControl c)
        {
            var d = new XmlDocument();
            var e = d.CreateElement("Control");
            e.SetAttribute("Type", c.GetType().Name);
            LayoutXml.WriteProperties(e, c);
            return e.OuterXml;
        }

        private static ARControl ControlFromXml(string xml)
        {
            var d = new XmlDocument(); d.LoadXml(xml);
            var c = (ARControl)Activator.CreateInstance(typeof(ARControl).Assembly.GetType("DataDynamics.ActiveReports." + d.DocumentElement.GetAttribute("Type")));
            LayoutXml.ReadProperties(d.DocumentElement, c);
            return c;
        }

        #region Drawing and mouse

        private IEnumerable<(Section Section, Rectangle Band)> Bands()
        {
            int y = 4 - _scroll.Value, width = (int)(Report.PrintWidth * Dpi);
            foreach (Section s in Report.Sections)
            {
                int h = (int)(s.Height * Dpi);
                yield return (s, new Rectangle(4, y + BandTitle, width, h));
                y += BandTitle + h + 2;
            }
        }

        /// <summary>The section under a point of this control, or null.</summary>
        public Section SectionAt(Point point) => Bands().Where(b => point.Y >= b.Band.Top - BandTitle && point.Y < b.Band.Bottom).Select(b => b.Section).FirstOrDefault();

        /// <summary>A point of this control relative to the top left of the section's band.</summary>
        public Point PointToSection(Section section, Point point)
        {
            var band = Bands().FirstOrDefault(b => b.Section == section).Band;
            return new Point(point.X - band.Left, point.Y - band.Top);
        }

        private Rectangle ControlRect(ARControl c, Rectangle band) => new Rectangle(band.Left + (int)(c.Left * Dpi), band.Top + (int)(c.Top * Dpi), Math.Max(2, (int)(c.Width * Dpi)), Math.Max(2, (int)(c.Height * Dpi)));

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            int total = 0;
            foreach (var (s, band) in Bands())
            {
                total = band.Bottom + _scroll.Value;
                var title = new Rectangle(band.Left, band.Top - BandTitle, band.Width, BandTitle);
                g.FillRectangle(Selection.Contains(s) ? SystemBrushes.Highlight : SystemBrushes.Control, title);
                g.DrawString(s.Name, Font, Selection.Contains(s) ? SystemBrushes.HighlightText : SystemBrushes.ControlText, title.Left + 2, title.Top + 2);
                g.FillRectangle(Brushes.White, band);
                foreach (ARControl c in s.Controls)
                {
                    var r = ControlRect(c, band);
                    if (c is Line line) g.DrawLine(Pens.Black, band.Left + line.X1 * Dpi, band.Top + line.Y1 * Dpi, band.Left + line.X2 * Dpi, band.Top + line.Y2 * Dpi);
                    else
                    {
                        g.DrawRectangle(Pens.LightGray, r);
                        string text = c is ARTextControl t ? t.Text ?? t.DataField : c is RichTextBox rt ? rt.Text : c.Name;
                        if (c is Picture p && p.Image != null) g.DrawImage(p.Image, r);
                        else if (!string.IsNullOrEmpty(text)) g.DrawString(text, (c as ARTextControl)?.Font ?? Font, Brushes.Black, r);
                    }
                    if (Selection.Contains(c)) using (var pen = new Pen(SystemColors.Highlight, 2)) g.DrawRectangle(pen, r);
                }
            }
            _scroll.Maximum = Math.Max(0, total + 20 - ClientSize.Height + _scroll.LargeChange);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            object hit = Report;
            foreach (var (s, band) in Bands())
            {
                if (e.Y >= band.Top - BandTitle && e.Y < band.Bottom) hit = s;
                foreach (ARControl c in s.Controls) if (ControlRect(c, band).Contains(e.Location)) hit = c;
            }
            Selection.Select(hit, (ModifierKeys & Keys.Control) != 0);
            if (e.Button == MouseButtons.Right)
            {
                var args = new ContextMenuOpenArgs();
                ContextMenuOpen?.Invoke(this, args);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var c = SelectedControls.FirstOrDefault();
            if (c != null) EditModeEntering?.Invoke(this, new EditModeEnteringEventArgs(c));
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            _scroll.Value = Math.Max(_scroll.Minimum, Math.Min(_scroll.Maximum, _scroll.Value - e.Delta / 4));
        }

        /// <summary>Asks the handlers whether a control may be moved into another section.</summary>
        protected bool OnLayoutChanging(LayoutChangeType type, object newValue, string oldSection, string newSection)
        {
            var args = new LayoutChangingArgs(type, newValue, oldSection, newSection);
            LayoutChanging?.Invoke(this, args);
            return args.AllowChange;
        }

        #endregion
    }

    /// <summary>Converts sizes in inches for property grids.</summary>
    public class FloatTypeConverter : SingleConverter { }

    /// <summary>Lists the group headers of the text box's report as the choices of SummaryGroup.</summary>
    public class SummaryGroupConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            var report = ((context?.Instance as ARControl)?.Parent as Section)?.Report;
            var names = report == null ? new string[0] : report.Sections.List.Where(s => s.Type == SectionType.GroupHeader).Select(s => s.Name).ToArray();
            return new StandardValuesCollection(names);
        }
    }
}

namespace DataDynamics.ActiveReports.Chart.Wizard
{
    /// <summary>The chart wizard window: shows the chart it is given.</summary>
    public class WizardForm : Form
    {
        private readonly SharpGraph _graph = new SharpGraph { Dock = DockStyle.Fill };
        public WizardForm()
        {
            Text = "Chart Wizard";
            ClientSize = new Size(640, 480);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(_graph);
            Controls.Add(ok);
            AcceptButton = ok;
        }

        public void Init(SharpGraph graph, IDesignerHost host, object options)
        {
            if (graph == null) return;
            var d = new XmlDocument(); var e = d.CreateElement("chart");
            graph.WriteXml(e);
            _graph.ReadXml(e);
        }
    }
}
