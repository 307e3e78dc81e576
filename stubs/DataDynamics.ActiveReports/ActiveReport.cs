// Stand-in for the outside report engine library (not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Xml;
using DataDynamics.ActiveReports.DataSources;
using Doc = DataDynamics.ActiveReports.Document;

namespace DataDynamics.ActiveReports
{
    /// <summary>
    /// A report: sections of controls, a layout that is saved and loaded as XML, and Run(), which
    /// fetches the records and prints the sections onto the pages of a Document.
    /// </summary>
    public class ActiveReport : Component
    {
        public class FetchEventArgs : EventArgs
        {
            /// <summary>Set true when no record is left.</summary>
            public bool EOF { get; set; }
        }
        public delegate void FetchEventHandler(object sender, FetchEventArgs eArgs);

        private Doc.Document _document;
        private bool _cancel;
        private ReportRun _run;

        public ActiveReport()
        {
            Sections = new SectionCollection(this);
            Fields = new FieldCollection();
            PageSettings = new PageSettings();
        }

        public SectionCollection Sections { get; }
        public FieldCollection Fields { get; }
        public PageSettings PageSettings { get; }
        /// <summary>The printable width of the sections, in inches.</summary>
        public float PrintWidth { get; set; } = 6.5f;
        public object DataSource { get; set; }
        public Doc.Document Document { get => _document ?? (_document = new Doc.Document()); set => _document = value; }
        public int PageNumber { get; private set; }
        public Doc.Page CurrentPage => _run?.Page;
        public string Name { get; set; }
        public Image Watermark { get; set; }
        public PictureAlignment WatermarkAlignment { get; set; } = PictureAlignment.Center;
        public string WatermarkPrintOnPages { get; set; } = string.Empty;
        public SizeModes WatermarkSizeMode { get; set; }
        public StyleSheet StyleSheet { get; } = new StyleSheet();

        public event EventHandler ReportStart;
        public event EventHandler DataInitialize;
        public event FetchEventHandler FetchData;
        public event EventHandler PageStart;
        public event EventHandler PageEnd;
        public event EventHandler LayoutLoaded;

        /// <summary>Stops the report being run; the pages printed so far stay in the document.</summary>
        public void Cancel() => _cancel = true;
        /// <summary>Makes the report ready to run again (a subreport printed once per parent record).</summary>
        public void Restart() { _cancel = false; _run = null; PageNumber = 0; }

        /// <summary>Runs the report: ReportStart, DataInitialize, FetchData for every record with each section's Format and BeforePrint, then ReportEnd.</summary>
        public void Run(bool syncDocument)
        {
            var doc = Document;
            doc.Pages.Clear();
            doc.Bookmarks.Clear();
            doc.InProgress = true;
            _cancel = false;
            PageNumber = 0;
            try
            {
                _run = new ReportRun(this, doc);
                _run.Execute();
            }
            finally
            {
                doc.InProgress = false;
            }
        }

        internal void AddBookmark(string label) { if (_run != null) Document.Bookmarks.Add(label, PageNumber); }

        /// <summary>Prints one run of the report; the engine's state between FetchData calls.</summary>
        private sealed class ReportRun
        {
            private readonly ActiveReport _r;
            private readonly Doc.Document _doc;
            private float _y, _bottom, _left;
            private int _recordIndex = -1;
            private IList _rows;
            private readonly Dictionary<TextBox, Summary> _summaries = new Dictionary<TextBox, Summary>();
            public Doc.Page Page;

            public ReportRun(ActiveReport r, Doc.Document doc) { _r = r; _doc = doc; }

            public void Execute()
            {
                _r.ReportStart?.Invoke(_r, EventArgs.Empty);
                if (_r._cancel) return;
                _rows = Rows(_r.DataSource);
                if (_rows != null && _rows.Count > 0 && _rows[0] is DataRowView first)
                    foreach (DataColumn c in first.Row.Table.Columns) _r.Fields.Add(c.ColumnName);
                _r.DataInitialize?.Invoke(_r, EventArgs.Empty);
                var list = _r.Sections.List;
                Section reportHeader = list.Find(s => s.Type == SectionType.ReportHeader);
                Section reportFooter = list.Find(s => s.Type == SectionType.ReportFooter);
                Section detail = list.Find(s => s.Type == SectionType.Detail);
                var headers = list.FindAll(s => s.Type == SectionType.GroupHeader).ConvertAll(s => (GroupHeader)s);
                var footers = list.FindAll(s => s.Type == SectionType.GroupFooter);
                footers.Reverse(); // the first footer after the detail closes the innermost group
                var keys = new object[headers.Count];
                StartPage();
                Print(reportHeader);
                int count = 0;
                while (!_r._cancel)
                {
                    var e = new FetchEventArgs();
                    bool bound = _rows != null;
                    if (bound) { _recordIndex++; if (_recordIndex >= _rows.Count) break; BindRow(_rows[_recordIndex]); }
                    else e.EOF = _r.FetchData == null ? count > 0 : true;
                    if (bound && _r.DataSource is XMLDataSource xml) xml.CurrentPosition = _recordIndex;
                    _r.FetchData?.Invoke(_r, e);
                    if (e.EOF || _r._cancel) break;
                    int changed = -1;
                    for (int g = 0; g < headers.Count; g++)
                    {
                        object key = FieldValue(headers[g].DataField);
                        if (changed < 0 && (count == 0 || !Equals(key, keys[g]))) changed = g;
                        keys[g] = key;
                    }
                    if (changed >= 0)
                    {
                        if (count > 0) for (int g = headers.Count - 1; g >= changed; g--) PrintFooter(footers, g);
                        for (int g = changed; g < headers.Count; g++) { ResetSummaries(SummaryRunning.Group, headers[g].Name); Print(headers[g]); }
                    }
                    count++;
                    Accumulate();
                    Print(detail);
                    // Record reading stops after a million detail records in this stub, whereas
                    // ActiveReports has no such cap and keeps fetching until the data runs out or
                    // FetchData sets EOF.
                    if (count > 1000000) break;
                }
                for (int g = headers.Count - 1; g >= 0; g--) PrintFooter(footers, g);
                Print(reportFooter);
                EndPage();
            }

            private void PrintFooter(List<Section> footers, int group)
            {
                if (group < footers.Count) Print(footers[group]);
            }

            private static IList Rows(object source)
            {
                switch (source)
                {
                    case null: return null;
                    case XMLDataSource xml: return new List<XmlNode>(System.Linq.Enumerable.Cast<XmlNode>(xml.NodeList));
                    case DataSet ds: return ds.Tables.Count == 0 ? null : (IList)ds.Tables[0].DefaultView;
                    case DataTable dt: return dt.DefaultView;
                    case DataView dv: return dv;
                    case IList l: return l;
                    case IListSource ls: return ls.GetList();
                    default: return null;
                }
            }

            private void BindRow(object row)
            {
                foreach (Field f in _r.Fields)
                {
                    if (row is DataRowView drv) { if (drv.Row.Table.Columns.Contains(f.Name)) f.Value = drv[f.Name]; }
                    else if (row is XmlNode node) { var n = node.SelectSingleNode(f.Name); if (n != null) f.Value = n.InnerText; }
                    else if (row != null) { var p = TypeDescriptor.GetProperties(row)[f.Name]; if (p != null) f.Value = p.GetValue(row); }
                }
            }

            private object FieldValue(string dataField)
            {
                if (string.IsNullOrEmpty(dataField)) return null;
                var f = _r.Fields[dataField.TrimStart('=')];
                if (f != null) return f.Value;
                if (_rows != null && _recordIndex >= 0 && _recordIndex < _rows.Count && _rows[_recordIndex] is XmlNode node)
                    return node.SelectSingleNode(dataField)?.InnerText;
                return null;
            }

            private sealed class Summary { public double Sum, Min = double.MaxValue, Max = double.MinValue, SumSq; public int Count; public HashSet<object> Distinct = new HashSet<object>(); }

            private IEnumerable<TextBox> SummaryBoxes()
            {
                foreach (Section s in _r.Sections)
                    foreach (ARControl c in s.Controls)
                        if (c is TextBox t && t.SummaryType != SummaryType.None && t.SummaryType != SummaryType.PageCount) yield return t;
            }

            private void Accumulate()
            {
                foreach (var t in SummaryBoxes())
                {
                    if (!_summaries.TryGetValue(t, out var s)) _summaries[t] = s = new Summary();
                    object v = FieldValue(t.DataField);
                    if (!string.IsNullOrEmpty(t.DistinctField)) { if (!s.Distinct.Add(FieldValue(t.DistinctField))) continue; }
                    s.Count++;
                    if (v == null || v is DBNull) continue;
                    double d;
                    try { d = Convert.ToDouble(v, CultureInfo.InvariantCulture); } catch (Exception) { continue; }
                    s.Sum += d; s.SumSq += d * d; s.Min = Math.Min(s.Min, d); s.Max = Math.Max(s.Max, d);
                }
            }

            /// <summary>Page start (None) clears page totals; a new group clears the subtotals summarised over that group.</summary>
            private void ResetSummaries(SummaryRunning running, string groupName)
            {
                foreach (var t in SummaryBoxes())
                {
                    bool reset = running == SummaryRunning.None
                        ? t.SummaryType == SummaryType.PageTotal
                        : t.SummaryType == SummaryType.SubTotal && t.SummaryRunning != SummaryRunning.All && (string.IsNullOrEmpty(t.SummaryGroup) || string.Equals(t.SummaryGroup, groupName, StringComparison.OrdinalIgnoreCase));
                    if (reset) _summaries.Remove(t);
                }
            }

            private object SummaryValue(TextBox t)
            {
                // A PageCount box always shows the current page number here, whatever its
                // SummaryRunning, whereas ActiveReports can also give the total number of pages.
                if (t.SummaryType == SummaryType.PageCount) return _r.PageNumber;
                if (!_summaries.TryGetValue(t, out var s)) return null;
                int n = s.Count;
                switch (t.SummaryFunc)
                {
                    case SummaryFunc.Count: case SummaryFunc.DCount: return n;
                    case SummaryFunc.Avg: case SummaryFunc.DAvg: return n == 0 ? 0d : s.Sum / n;
                    case SummaryFunc.Min: return n == 0 ? 0d : s.Min;
                    case SummaryFunc.Max: return n == 0 ? 0d : s.Max;
                    case SummaryFunc.Var: case SummaryFunc.VarP:
                    case SummaryFunc.StdDev: case SummaryFunc.StDev: case SummaryFunc.StDevP:
                        bool p = t.SummaryFunc == SummaryFunc.VarP || t.SummaryFunc == SummaryFunc.StDevP;
                        int div = p ? n : n - 1;
                        double var = div <= 0 ? 0d : (s.SumSq - s.Sum * s.Sum / n) / div;
                        return t.SummaryFunc == SummaryFunc.Var || t.SummaryFunc == SummaryFunc.VarP ? var : Math.Sqrt(var);
                    default: return s.Sum;
                }
            }

            private void StartPage()
            {
                var ps = _r.PageSettings;
                Page = new Doc.Page(ps.PaperWidth, ps.PaperHeight);
                _doc.Pages.Add(Page);
                _r.PageNumber++;
                _left = ps.Margins.Left + ps.Gutter;
                _y = ps.Margins.Top;
                _bottom = ps.PaperHeight - ps.Margins.Bottom;
                var pf = _r.Sections.List.Find(s => s.Type == SectionType.PageFooter);
                if (pf != null && pf.Visible) _bottom -= pf.Height;
                // The watermark is stretched over the whole paper of every page here, and
                // WatermarkAlignment, WatermarkSizeMode and WatermarkPrintOnPages are never read,
                // whereas ActiveReports applies all three.
                if (_r.Watermark != null) Page.DrawImage(_r.Watermark, new RectangleF(0, 0, ps.PaperWidth, ps.PaperHeight));
                ResetSummaries(SummaryRunning.None, null);
                _r.PageStart?.Invoke(_r, EventArgs.Empty);
                var ph = _r.Sections.List.Find(s => s.Type == SectionType.PageHeader);
                Print(ph, true);
            }

            private void EndPage()
            {
                var pf = _r.Sections.List.Find(s => s.Type == SectionType.PageFooter);
                if (pf != null)
                {
                    pf.OnFormat();
                    if (pf.Visible)
                    {
                        pf.OnBeforePrint();
                        Render(pf, _r.PageSettings.PaperHeight - _r.PageSettings.Margins.Bottom - pf.Height);
                        pf.OnAfterPrint();
                    }
                }
                _r.PageEnd?.Invoke(_r, EventArgs.Empty);
            }

            private void Print(Section s, bool pageBand = false)
            {
                if (s == null || _r._cancel) return;
                s.OnFormat();
                if (!s.Visible) return;
                if (!pageBand && s.NewPage is NewPage.Before or NewPage.BeforeAfter && _y > _r.PageSettings.Margins.Top + 0.001f) { EndPage(); StartPage(); }
                s.OnBeforePrint();
                float height = Measure(s);
                if (!pageBand && _y + height > _bottom && _y > _r.PageSettings.Margins.Top + 0.001f) { EndPage(); StartPage(); }
                if (s.BackColor.A != 0) Page.FillRectangle(s.BackColor, new RectangleF(_left, _y, _r.PrintWidth, height));
                height = Math.Max(height, Render(s, _y));
                _y += height;
                s.OnAfterPrint();
                if (!pageBand && s.NewPage is NewPage.After or NewPage.BeforeAfter) { EndPage(); StartPage(); }
            }

            private float Measure(Section s)
            {
                // A section's height here is its set Height, or zero when CanShrink is set and it
                // holds no controls, and longer text never makes it taller; ActiveReports sizes
                // CanGrow and CanShrink sections to what their controls hold.
                float h = s.Height;
                if (s.CanShrink && s.Controls.Count == 0) h = 0;
                return h;
            }

            /// <summary>Draws the section's controls at the given top; returns the height used.</summary>
            private float Render(Section s, float top)
            {
                float used = s.Height;
                foreach (ARControl c in s.Controls)
                {
                    if (!c.Visible) continue;
                    var rect = new RectangleF(_left + c.Left, top + c.Top, c.Width, c.Height);
                    switch (c)
                    {
                        case TextBox t:
                            object v = t.SummaryType != SummaryType.None ? SummaryValue(t) : string.IsNullOrEmpty(t.DataField) ? null : FieldValue(t.DataField);
                            if (v != null || !string.IsNullOrEmpty(t.DataField) || t.SummaryType != SummaryType.None) { t.Value = v; t.Text = FormatValue(v, t.OutputFormat); }
                            DrawText(t, t.Text, rect);
                            break;
                        case ARTextControl l:
                            if (!string.IsNullOrEmpty(l.DataField)) { var lv = FieldValue(l.DataField); if (lv != null) l.Text = Convert.ToString(lv, CultureInfo.CurrentCulture); }
                            DrawText(l, l.Text, rect);
                            break;
                        case Line line:
                            if (line.LineStyle != LineStyle.Transparent)
                            {
                                Page.ForeColor = line.LineColor; Page.PenStyle = line.LineStyle; Page.PenWidth = (short)Math.Max(1f, line.LineWeight);
                                Page.DrawLine(_left + line.X1, top + line.Y1, _left + line.X2, top + line.Y2);
                            }
                            break;
                        case Picture p:
                            if (p.BackColor.A != 0) Page.FillRectangle(p.BackColor, rect);
                            if (p.Image != null) Page.DrawImage(p.Image, rect);
                            break;
                        case Shape sh:
                            if (sh.BackColor.A != 0) Page.FillRectangle(sh.BackColor, rect);
                            Page.ForeColor = sh.LineColor; Page.PenStyle = sh.LineStyle; Page.PenWidth = (short)Math.Max(1f, sh.LineWeight);
                            Page.DrawRectangle(rect);
                            break;
                        case RichTextBox rt:
                            if (rt.BackColor.A != 0) Page.FillRectangle(rt.BackColor, rect);
                            // Rich text is flattened to plain text here and drawn top-left in one
                            // font and colour, whereas ActiveReports renders the RTF formatting.
                            string txt = rt.Text;
                            if (!string.IsNullOrEmpty(rt.DataField)) { var rv = FieldValue(rt.DataField); if (rv != null) txt = RtfText.ToText(Convert.ToString(rv, CultureInfo.CurrentCulture)); }
                            Page.Font = rt.Font; Page.ForeColor = rt.ForeColor; Page.TextAlignment = TextAlignment.Left; Page.VerticalTextAlignment = VerticalTextAlignment.Top;
                            Page.DrawText(txt ?? string.Empty, rect);
                            break;
                        case SubReport sub when sub.Report != null:
                            sub.Report.Run(false);
                            float subHeight = 0;
                            foreach (Doc.Page sp in sub.Report.Document.Pages)
                            {
                                float offsetY = top + c.Top + subHeight - sub.Report.PageSettings.Margins.Top;
                                foreach (Doc.CanvasItem item in sp.CanvasItems) Page.CanvasItems.Add(item.Offset(_left + c.Left - sub.Report.PageSettings.Margins.Left, offsetY));
                                subHeight += sp.ContentBottom - sub.Report.PageSettings.Margins.Top;
                            }
                            if (sub.CanGrow) used = Math.Max(used, c.Top + subHeight);
                            break;
                        case ChartControl chart:
                            Page.CanvasItems.Add(new Doc.ControlInfo(Doc.ControlType.ChartControl, rect));
                            using (var bmp = chart.RenderImage((int)(rect.Width * 96), (int)(rect.Height * 96))) Page.DrawImage(bmp, rect);
                            Page.CanvasItems.Add(new Doc.ControlInfoEnd(rect));
                            break;
                    }
                }
                return used;
            }

            private void DrawText(ARTextControl t, string text, RectangleF rect)
            {
                if (t.BackColor.A != 0) Page.FillRectangle(t.BackColor, rect);
                Page.Font = t.Font; Page.ForeColor = t.ForeColor; Page.TextAlignment = t.Alignment; Page.VerticalTextAlignment = t.VerticalAlignment;
                Page.RightToLeft = t.RightToLeft;
                Page.DrawText(text ?? string.Empty, rect, t.HyperLink);
            }

            private static string FormatValue(object v, string format)
            {
                if (v == null || v is DBNull) return string.Empty;
                if (!string.IsNullOrEmpty(format) && v is IFormattable f)
                {
                    try { return f.ToString(format, CultureInfo.CurrentCulture); } catch (FormatException) { }
                }
                return Convert.ToString(v, CultureInfo.CurrentCulture);
            }
        }

        #region Layout

        internal void LoadLayout(Stream stream) { using (var r = XmlReader.Create(stream)) LoadLayout(r); }
        /// <summary>Loads the layout from a resource of the type's assembly.</summary>
        public void LoadLayout(Type type, string resourceName)
        {
            var stream = type.Assembly.GetManifestResourceStream(resourceName)
                ?? throw new ReportException("The layout resource '" + resourceName + "' was not found.");
            using (stream) LoadLayout(stream);
        }

        /// <summary>Reads the sections and controls written by SaveLayout.</summary>
        public void LoadLayout(XmlReader reader)
        {
            var xml = new XmlDocument();
            try { xml.Load(reader); }
            catch (XmlException ex) { throw new ReportException("The report layout is not valid XML: " + ex.Message, ex); }
            var root = xml.DocumentElement ?? throw new ReportException("The report layout is empty.");
            Sections.Clear();
            LayoutXml.ReadProperties(root, this);
            if (root["PageSettings"] is XmlElement pse) LayoutXml.ReadProperties(pse, PageSettings);
            if (root["Margins"] is XmlElement me) LayoutXml.ReadProperties(me, PageSettings.Margins);
            foreach (XmlElement se in root.SelectNodes("Sections/Section"))
            {
                var type = (SectionType)Enum.Parse(typeof(SectionType), se.GetAttribute("Type"));
                var section = Section.Create(type);
                Sections.Insert(Sections.Count, section);
                LayoutXml.ReadProperties(se, section);
                foreach (XmlElement ce in se.SelectNodes("Control"))
                {
                    string typeName = ce.GetAttribute("Type");
                    var ct = typeof(ARControl).Assembly.GetType("DataDynamics.ActiveReports." + (typeName.StartsWith("AR.", StringComparison.Ordinal) ? typeName.Substring(3) : typeName));
                    if (ct == null || !typeof(ARControl).IsAssignableFrom(ct) || ct.IsAbstract) continue;
                    var control = (ARControl)Activator.CreateInstance(ct);
                    LayoutXml.ReadProperties(ce, control);
                    if (ce["Border"] is XmlElement be) LayoutXml.ReadProperties(be, control.Border);
                    if (control is ChartControl chart && ce["Chart"] is XmlElement chartXml) chart.ReadChart(chartXml);
                    section.Controls.Add(control);
                }
            }
            LayoutLoaded?.Invoke(this, EventArgs.Empty);
        }

        internal void SaveLayout(string fileName) { using (var w = XmlWriter.Create(fileName, new XmlWriterSettings { Indent = true })) SaveLayout(w); }
        internal void SaveLayout(Stream stream) { using (var w = XmlWriter.Create(stream, new XmlWriterSettings { Indent = true, CloseOutput = false })) SaveLayout(w); }

        /// <summary>Writes the page settings, sections and controls as XML.</summary>
        public void SaveLayout(XmlWriter writer)
        {
            var xml = new XmlDocument();
            var root = xml.AppendChild(xml.CreateElement("ActiveReportsLayout")) as XmlElement;
            LayoutXml.WriteProperties(root, this);
            LayoutXml.WriteProperties((XmlElement)root.AppendChild(xml.CreateElement("PageSettings")), PageSettings);
            LayoutXml.WriteProperties((XmlElement)root.AppendChild(xml.CreateElement("Margins")), PageSettings.Margins);
            var sections = root.AppendChild(xml.CreateElement("Sections"));
            foreach (Section s in Sections)
            {
                var se = (XmlElement)sections.AppendChild(xml.CreateElement("Section"));
                se.SetAttribute("Type", s.Type.ToString());
                LayoutXml.WriteProperties(se, s);
                foreach (ARControl c in s.Controls)
                {
                    var ce = (XmlElement)se.AppendChild(xml.CreateElement("Control"));
                    ce.SetAttribute("Type", "AR." + c.GetType().Name);   // charts are found in the layout text as AR.ChartControl
                    LayoutXml.WriteProperties(ce, c);
                    LayoutXml.WriteProperties((XmlElement)ce.AppendChild(xml.CreateElement("Border")), c.Border);
                    if (c is ChartControl chart) chart.WriteChart((XmlElement)ce.AppendChild(xml.CreateElement("Chart")));
                }
            }
            xml.Save(writer);
            writer.Flush();
        }

        #endregion
    }

    /// <summary>Writes and reads the simple public properties of layout objects as XML attributes.</summary>
    internal static class LayoutXml
    {
        private static readonly HashSet<string> Skipped = new HashSet<string> { "Location", "Size", "X1", "X2", "Y1", "Y2", "Parent", "Report", "DataSource", "Document", "Value", "Site", "Container", "SelectionFont", "SelectionStart", "SelectionLength", "Watermark", "UserData" };

        private static bool Writable(System.Reflection.PropertyInfo p) => p.CanRead && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0 && !Skipped.Contains(p.Name);

        public static void WriteProperties(XmlElement e, object o)
        {
            foreach (var p in o.GetType().GetProperties())
            {
                if (!Writable(p) || (o is RichTextBox && p.Name == "Text")) continue;
                object v = p.GetValue(o, null);
                if (v == null) continue;
                string s;
                if (v is Image img) { using (var ms = new MemoryStream()) { img.Save(ms, System.Drawing.Imaging.ImageFormat.Png); s = Convert.ToBase64String(ms.ToArray()); } }
                else if (p.PropertyType == typeof(object)) { if (!(v is string)) continue; s = (string)v; }
                else
                {
                    var conv = TypeDescriptor.GetConverter(p.PropertyType);
                    if (!conv.CanConvertTo(typeof(string)) || !conv.CanConvertFrom(typeof(string))) continue;
                    s = conv.ConvertToInvariantString(v);
                }
                e.SetAttribute(p.Name, s);
            }
        }

        public static void ReadProperties(XmlElement e, object o)
        {
            foreach (var p in o.GetType().GetProperties())
            {
                if (!Writable(p) || !e.HasAttribute(p.Name)) continue;
                string s = e.GetAttribute(p.Name);
                try
                {
                    if (typeof(Image).IsAssignableFrom(p.PropertyType)) p.SetValue(o, Image.FromStream(new MemoryStream(Convert.FromBase64String(s))), null);
                    else if (p.PropertyType == typeof(object)) p.SetValue(o, s, null);
                    else p.SetValue(o, TypeDescriptor.GetConverter(p.PropertyType).ConvertFromInvariantString(s), null);
                }
                catch (Exception ex) when (ex is FormatException || ex is NotSupportedException || ex is ArgumentException)
                {
                    // A value this version cannot read keeps the control's default.
                }
            }
        }
    }

    /// <summary>Paper, margins and orientation of a report, in inches.</summary>
    public class PageSettings
    {
        public Doc.Margins Margins { get; set; } = new Doc.Margins(1f, 1f, 1f, 1f);
        public float Gutter { get; set; }
        public float PaperWidth { get; set; } = 8.5f;
        public float PaperHeight { get; set; } = 11f;
        public Doc.PageOrientation Orientation { get; set; }
        public System.Drawing.Printing.PaperKind PaperKind { get; set; } = System.Drawing.Printing.PaperKind.Letter;
        /// <summary>True while the report uses the printer's default paper rather than PaperKind/PaperWidth/PaperHeight.</summary>
        public bool DefaultPaperSize { get; set; } = true;
    }

    /// <summary>A named text style of a report.</summary>
    public class StyleSheetItem
    {
        internal StyleSheetItem(string name) { Name = name; }
        public string Name { get; }
    }

    public class StyleSheet : IEnumerable
    {
        private readonly List<StyleSheetItem> _list = new List<StyleSheetItem> { new StyleSheetItem("Normal"), new StyleSheetItem("Heading1"), new StyleSheetItem("Heading2"), new StyleSheetItem("Heading3") };
        public int Count => _list.Count;
        public StyleSheetItem this[int index] => _list[index];
        public IEnumerator GetEnumerator() => _list.GetEnumerator();
    }

    public class LayoutChangedArgs : EventArgs
    {
        public LayoutChangedArgs(LayoutChangeType type) { Type = type; }
        public LayoutChangeType Type { get; }
    }

    public class LayoutChangingArgs : EventArgs
    {
        internal LayoutChangingArgs(LayoutChangeType type, object newValue, string oldSectionName, string newSectionName)
        { Type = type; NewValue = newValue; OldSectionName = oldSectionName; NewSectionName = newSectionName; }
        public LayoutChangeType Type { get; }
        public object NewValue { get; set; }
        public string OldSectionName { get; }
        public string NewSectionName { get; }
        public bool AllowChange { get; set; } = true;
    }

    public delegate void LayoutChangedEventHandler(object sender, LayoutChangedArgs e);
    public delegate void LayoutChangingEventHandler(object sender, LayoutChangingArgs e);

    public class HyperLinkEventArgs : EventArgs
    {
        internal HyperLinkEventArgs(string hyperLink, System.Windows.Forms.MouseButtons button) { HyperLink = hyperLink; Button = button; }
        public string HyperLink { get; }
        public System.Windows.Forms.MouseButtons Button { get; }
    }
    public delegate void HyperLinkEventHandler(object sender, HyperLinkEventArgs e);

    /// <summary>Raised when a layout cannot be read.</summary>
    public class ReportException : Exception
    {
        internal ReportException(string message) : base(message) { }
        public ReportException(string message, Exception innerException) : base(message, innerException) { }
    }
}
