// Stand-in for the outside report engine library (not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using DataDynamics.ActiveReports.Chart;

namespace DataDynamics.ActiveReports
{
    /// <summary>
    /// A chart placed on a report section; the chart itself is the ChartModel of its SharpGraph, which the program
    /// reaches by reflection as the private field "#h" (the build gives _sharpGraph that name, see the project file).
    /// </summary>
    public class ChartControl : ARControl
    {
        private readonly SharpGraph _sharpGraph = new SharpGraph();
        internal ChartModel Model => _sharpGraph.Model;
        public ChartControl() { Width = 4f; Height = 3f; }
        /// <summary>The chart's own tag, which is its SharpGraph's.</summary>
        public override object Tag { get => _sharpGraph.Tag; set => _sharpGraph.Tag = value; }
        public SeriesCollection Series => Model.Series;
        public TitlesCollection Titles => Model.Titles;
        public LegendCollection Legends => Model.Legends;
        public ChartAreaCollection ChartAreas => Model.ChartAreas;
        public BackdropItem Backdrop => Model.Backdrop;
        public ColorPalette ColorPalette { get => Model.ColorPalette; set => Model.ColorPalette = value; }
        public bool BlackAndWhiteMode { get; set; }
        public object DataSource { get; set; }
        /// <summary>Fills the chart with one area of five axes, a legend, a header and a footer title and three series.</summary>
        public void CreateDefaultChart(object template) => Model.CreateDefault();
        internal void WriteChart(XmlElement e) => Model.WriteXml(e);
        internal void ReadChart(XmlElement e) => Model.ReadXml(e);
        internal Bitmap RenderImage(int width, int height) { Model.Bind(DataSource); return Model.Render(Math.Max(1, width), Math.Max(1, height), BlackAndWhiteMode); }
    }
}

namespace DataDynamics.ActiveReports.Chart
{
    public enum ChartType { Area, Area3D, Bar2D, Bar3D, HorizontalBar, HorizontalBar3D, StackedBar, StackedBar3D, StackedArea, Line, Line3D, Spline, Point, Bubble, Pie, Pie3D, Doughnut, Doughnut3D, Funnel, Funnel3D, Pyramid, Pyramid3D, Scatter, Candle, HiLo }
    public enum ColorPalette { None, Default, Cascade, Confetti, Iceberg, Springtime, Berry, Greens, Autumn }
    public enum BackdropStyle { None, Solid, Gradient, Pattern, Picture, Transparent }
    public enum MarkerStyle { None, Circle, Square, Diamond, Triangle, InvTriangle, Cross, Plus, Star }
    internal enum DockArea { Left, Right, Top, Bottom, Inside }
    public enum Alignment { Top, Bottom, Left, Right, Center, TopLeft, TopRight, BottomLeft, BottomRight }

    public class GraphMouseEventArgs : EventArgs { }
    public delegate void GraphMouseEventHandler(object sender, GraphMouseEventArgs e);

    /// <summary>A part of a chart that can be clicked.</summary>
    public abstract class MouseEnabledItem
    {
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public override string ToString() => Name;
    }

    public abstract class MouseEnabledComponent : MouseEnabledItem { }

    public class FontInfo
    {
        public Font Font { get; set; } = new Font("Tahoma", 8f);
        internal Color Color { get; set; } = Color.Black;
        public int Angle { get; set; }
    }

    public class BackdropItem
    {
        public BackdropStyle Style { get; set; }
        internal Color Color { get; set; } = Color.White;
    }

    public class Tick
    {
        public double Step { get; set; } = 1d;
    }

    public class AxisBase : MouseEnabledComponent
    {
        public string Title { get; set; } = string.Empty;
        public FontInfo TitleFont { get; set; } = new FontInfo();
        public FontInfo LabelFont { get; set; } = new FontInfo();
        public string LabelFormat { get; set; } = string.Empty;
        public bool LabelsVisible { get; set; } = true;
        public bool SmartLabels { get; set; } = true;
        public bool StaggerLabels { get; set; }
        public double Min { get; set; } = double.NaN;
        public double Max { get; set; } = double.NaN;
        public double Scale { get; set; } = 1d;
        public Tick MajorTick { get; } = new Tick();
    }

    public class Axis : AxisBase { }

    public class AxisCollection : NamedChartCollection<AxisBase> { }

    public class ChartArea : MouseEnabledComponent
    {
        public AxisCollection Axes { get; } = new AxisCollection();
        public BackdropItem WallXY { get; } = new BackdropItem();
        public BackdropItem WallXZ { get; } = new BackdropItem();
        public BackdropItem WallYZ { get; } = new BackdropItem();
    }

    public class Title : MouseEnabledItem
    {
        public string Text { get; set; } = string.Empty;
        public FontInfo Font { get; set; } = new FontInfo();
        public Alignment Alignment { get; set; } = Alignment.Center;
        internal DockArea DockArea { get; set; } = DockArea.Top;
        public Border Border { get; set; } = new Border();
    }

    public class Legend : MouseEnabledComponent
    {
        public Title Header { get; } = new Title { Name = "header" };
        public Title Footer { get; } = new Title { Name = "footer" };
        public FontInfo LabelsFont { get; set; } = new FontInfo();
        public BackdropItem Backdrop { get; } = new BackdropItem();
        public Border Border { get; set; } = new Border();
        /// <summary>The chart area the legend is drawn in.</summary>
        public ChartArea DockArea { get; set; }
    }

    public class Marker
    {
        public int Size { get; set; } = 5;
        public MarkerStyle Style { get; set; }
        public LabelInfo Label { get; set; } = new LabelInfo();
    }

    public class LabelInfo
    {
        public string Format { get; set; } = "{Value}";
        public FontInfo Font { get; set; } = new FontInfo();
        public Alignment Alignment { get; set; } = Alignment.Center;
        public Border Border { get; set; } = new Border();
    }

    public class DataPoint
    {
        public DataPoint() { }
        internal DataPoint(object xValue, params double[] yValues) { XValue = xValue; YValues = yValues; }
        public object XValue { get; set; }
        public double[] YValues { get; set; } = new double[1];
        public string LegendText { get; set; }
    }

    public class DataPointCollection : ChartCollection<DataPoint>
    {
        internal DataPoint AddXY(object x, params double[] y) { var p = new DataPoint(x, y); Add(p); return p; }
    }

    /// <summary>The named extra values of a series.</summary>
    public class CustomProperties
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        public object this[string name] { get => Values.TryGetValue(name, out var v) ? v : null; set => Values[name] = value; }
    }

    public class Series : MouseEnabledItem, ICloneable
    {
        public ChartType Type { get; set; } = ChartType.Bar2D;
        public DataPointCollection Points { get; private set; } = new DataPointCollection();
        public CustomProperties Properties { get; private set; } = new CustomProperties();
        public Marker Marker { get; set; }
        public Graphics.Backdrop Backdrop { get; set; }
        public ColorPalette ColorPalette { get; set; }
        public string ValueMemberX { get; set; }
        public string ValueMembersY { get; set; }
        public Graphics.Line BorderLine { get; set; }
        public Legend Legend { get; set; }
        public ChartArea ChartArea { get; set; }
        public AxisBase AxisX { get; set; }
        public AxisBase AxisY { get; set; }
        public object Clone()
        {
            var s = (Series)MemberwiseClone();
            s.Points = new DataPointCollection();
            foreach (DataPoint p in Points) s.Points.Add(new DataPoint(p.XValue, (double[])p.YValues.Clone()));
            s.Properties = new CustomProperties();
            foreach (var kv in Properties.Values) s.Properties.Values[kv.Key] = kv.Value;
            return s;
        }
    }

    /// <summary>A list of chart items found by index or by name.</summary>
    public class ChartCollection<T> : CollectionBase
    {
        public T this[int index] { get => (T)List[index]; set => List[index] = value; }
        public int Add(T item) => List.Add(item);
        public void Remove(T item) => List.Remove(item);
    }

    public class NamedChartCollection<T> : ChartCollection<T> where T : MouseEnabledItem
    {
        public T this[string name] => InnerList.Cast<T>().FirstOrDefault(i => string.Equals(i.Name, name, StringComparison.Ordinal));
    }

    public class SeriesCollection : NamedChartCollection<Series>, ICloneable
    {
        internal ChartModel Owner;
        public object Clone() { var c = new SeriesCollection(); foreach (Series s in this) c.Add((Series)s.Clone()); return c; }
        /// <summary>A series added without an area, legend or axes is tied to the chart's first area (axes X and Y) and legend.</summary>
        protected override void OnInsertComplete(int index, object value)
        {
            base.OnInsertComplete(index, value);
            if (Owner == null || !(value is Series s) || Owner.ChartAreas.Count == 0) return;
            var area = Owner.ChartAreas[0];
            if (s.ChartArea == null) s.ChartArea = area;
            if (s.Legend == null && Owner.Legends.Count > 0) s.Legend = Owner.Legends[0];
            if (s.AxisX == null) s.AxisX = area.Axes["AxisX"];
            if (s.AxisY == null) s.AxisY = area.Axes["AxisY"];
        }
    }
    public class TitlesCollection : NamedChartCollection<Title> { }
    public class LegendCollection : NamedChartCollection<Legend> { }
    public class ChartAreaCollection : NamedChartCollection<ChartArea> { }

    /// <summary>The chart design surface control: shows the chart and holds its series, titles, legends and areas.</summary>
    public class SharpGraph : System.Windows.Forms.Control
    {
        internal readonly ChartModel Model = new ChartModel();
        public SharpGraph() { SetStyle(System.Windows.Forms.ControlStyles.ResizeRedraw | System.Windows.Forms.ControlStyles.OptimizedDoubleBuffer, true); }
        public SeriesCollection Series => Model.Series;
        public TitlesCollection Titles => Model.Titles;
        public LegendCollection Legends => Model.Legends;
        public ChartAreaCollection ChartAreas => Model.ChartAreas;
        public Border Border { get; } = new Border();
        public object ParentHost { get; set; }
        public event EventHandler SetDirtyFired;
        /// <summary>Marks the chart changed and tells the host.</summary>
        internal void SetDirty() { Invalidate(); SetDirtyFired?.Invoke(this, EventArgs.Empty); }
        public void WriteXml(XmlElement element) => Model.WriteXml(element);
        public void ReadXml(XmlElement element) { Model.ReadXml(element); SetDirty(); }
        public string Serialize() { var d = new XmlDocument(); var e = d.CreateElement("chart"); WriteXml(e); return e.OuterXml; }
        public void QuickSave(BinaryWriter writer) { writer.Write(Serialize()); writer.Flush(); }
        public void QuickLoad(BinaryReader reader) { var d = new XmlDocument(); d.LoadXml(reader.ReadString()); ReadXml(d.DocumentElement); }
        protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var bmp = Model.Render(Math.Max(1, Width), Math.Max(1, Height), false)) e.Graphics.DrawImage(bmp, 0, 0);
        }
    }

    /// <summary>The content of a chart, its XML form and a plain drawing of it.</summary>
    internal sealed class ChartModel
    {
        public readonly SeriesCollection Series = new SeriesCollection();
        public readonly TitlesCollection Titles = new TitlesCollection();
        public readonly LegendCollection Legends = new LegendCollection();
        public readonly ChartAreaCollection ChartAreas = new ChartAreaCollection();
        public readonly BackdropItem Backdrop = new BackdropItem();
        public ColorPalette ColorPalette = ColorPalette.Default;
        public ChartModel() { Series.Owner = this; }

        public void CreateDefault()
        {
            Series.Clear(); Titles.Clear(); Legends.Clear(); ChartAreas.Clear();
            var area = new ChartArea { Name = "defaultArea" };
            foreach (var n in new[] { "AxisX", "AxisX2", "AxisY", "AxisY2", "AxisZ" }) area.Axes.Add(new Axis { Name = n, Visible = n == "AxisX" || n == "AxisY" });
            ChartAreas.Add(area);
            Legends.Add(new Legend { Name = "defaultLegend", DockArea = area });
            Titles.Add(new Title { Name = "header", Text = "Chart Title" });
            Titles.Add(new Title { Name = "footer", Text = "", DockArea = DockArea.Bottom });
            for (int i = 1; i <= 3; i++)
            {
                var s = new Series { Name = "Series" + i };
                for (int x = 1; x <= 4; x++) s.Points.AddXY(x, x * i);
                Series.Add(s);
            }
        }

        /// <summary>Fills the points of each series from the bound table's ValueMemberX and ValueMembersY columns.</summary>
        public void Bind(object dataSource)
        {
            var view = dataSource is DataTable t ? t.DefaultView : dataSource as DataView;
            if (view == null) return;
            foreach (Series s in Series)
            {
                if (string.IsNullOrEmpty(s.ValueMembersY) || !view.Table.Columns.Contains(s.ValueMembersY)) continue;
                s.Points.Clear();
                foreach (DataRowView r in view)
                {
                    object y = r[s.ValueMembersY];
                    double d = y == null || y is DBNull ? 0d : Convert.ToDouble(y, CultureInfo.InvariantCulture);
                    s.Points.AddXY(!string.IsNullOrEmpty(s.ValueMemberX) && view.Table.Columns.Contains(s.ValueMemberX) ? r[s.ValueMemberX] : s.Points.Count + 1, d);
                }
            }
        }

        private static readonly Color[] Palette = { Color.SteelBlue, Color.IndianRed, Color.OliveDrab, Color.Goldenrod, Color.MediumPurple, Color.Teal, Color.Chocolate, Color.SlateGray };

        /// <summary>
        /// This stub draws only the titles and the plain shapes of the series. It draws no legend,
        /// axes, labels, markers, gridlines or walls. Every type other than the line kinds, point
        /// and the pie kinds comes out as flat side-by-side bars, so stacked, area, 3D, bubble,
        /// candle and similar charts look unlike the library's own output, which draws those parts
        /// and types.
        /// </summary>
        public Bitmap Render(int width, int height, bool blackAndWhite)
        {
            var bmp = new Bitmap(width, height);
            using (var g = System.Drawing.Graphics.FromImage(bmp))
            {
                g.Clear(Backdrop.Style == BackdropStyle.None ? Color.White : Backdrop.Color);
                float top = 4, bottom = height - 4;
                foreach (Title t in Titles)
                {
                    if (!t.Visible || string.IsNullOrEmpty(t.Text)) continue;
                    var size = g.MeasureString(t.Text, t.Font.Font);
                    float y = t.DockArea == DockArea.Bottom ? bottom - size.Height : top;
                    using (var b = new SolidBrush(t.Font.Color)) g.DrawString(t.Text, t.Font.Font, b, (width - size.Width) / 2, y);
                    if (t.DockArea == DockArea.Bottom) bottom -= size.Height; else top += size.Height;
                }
                var visible = Series.Cast<Series>().Where(s => s.Visible && s.Points.Count > 0).ToList();
                if (visible.Count == 0) return bmp;
                var plot = new RectangleF(8, top + 4, width - 16, Math.Max(1, bottom - top - 8));
                // Series colours come from this fixed list in order, or from stepped grays in
                // black-and-white mode. The chart's ColorPalette and each series' ColorPalette and
                // Backdrop are ignored here, whereas the library uses them to colour the series.
                Color ColorOf(int i) => blackAndWhite ? Color.FromArgb(255, 40 + i * 40 % 200, 40 + i * 40 % 200, 40 + i * 40 % 200) : Palette[i % Palette.Length];
                var first = visible[0];
                if (first.Type == ChartType.Pie || first.Type == ChartType.Pie3D || first.Type == ChartType.Doughnut || first.Type == ChartType.Doughnut3D)
                {
                    double total = first.Points.Cast<DataPoint>().Sum(p => Math.Abs(p.YValues[0]));
                    float side = Math.Min(plot.Width, plot.Height), angle = 0;
                    var r = new RectangleF(plot.X + (plot.Width - side) / 2, plot.Y + (plot.Height - side) / 2, side, side);
                    int i = 0;
                    foreach (DataPoint p in first.Points)
                    {
                        float sweep = total == 0 ? 0 : (float)(Math.Abs(p.YValues[0]) / total * 360);
                        using (var b = new SolidBrush(ColorOf(i++))) g.FillPie(b, r.X, r.Y, r.Width, r.Height, angle, sweep);
                        angle += sweep;
                    }
                    return bmp;
                }
                double max = visible.SelectMany(s => s.Points.Cast<DataPoint>()).Max(p => p.YValues.Length == 0 ? 0 : p.YValues[0]);
                double min = Math.Min(0, visible.SelectMany(s => s.Points.Cast<DataPoint>()).Min(p => p.YValues.Length == 0 ? 0 : p.YValues[0]));
                double range = max - min == 0 ? 1 : max - min;
                int count = visible.Max(s => s.Points.Count);
                float slot = plot.Width / count, barW = slot * 0.8f / visible.Count;
                float Y(double v) => plot.Bottom - (float)((v - min) / range * plot.Height);
                g.DrawLine(Pens.Gray, plot.Left, Y(0), plot.Right, Y(0));
                for (int si = 0; si < visible.Count; si++)
                {
                    var s = visible[si];
                    using (var b = new SolidBrush(ColorOf(si)))
                    using (var pen = new Pen(ColorOf(si), 2))
                    {
                        PointF? prev = null;
                        for (int pi = 0; pi < s.Points.Count; pi++)
                        {
                            double v = s.Points[pi].YValues.Length == 0 ? 0 : s.Points[pi].YValues[0];
                            if (s.Type == ChartType.Line || s.Type == ChartType.Line3D || s.Type == ChartType.Spline || s.Type == ChartType.Point)
                            {
                                var pt = new PointF(plot.Left + slot * (pi + 0.5f), Y(v));
                                if (prev.HasValue && s.Type != ChartType.Point) g.DrawLine(pen, prev.Value, pt);
                                g.FillEllipse(b, pt.X - 2, pt.Y - 2, 4, 4);
                                prev = pt;
                            }
                            else
                            {
                                float x = plot.Left + slot * pi + slot * 0.1f + barW * si, y0 = Y(0), y1 = Y(v);
                                g.FillRectangle(b, x, Math.Min(y0, y1), Math.Max(1, barW), Math.Abs(y1 - y0));
                            }
                        }
                    }
                }
            }
            return bmp;
        }

        /// <summary>
        /// Writes the chart as elements: each area, axis, legend, legend header and footer, series and title carries an
        /// id (its only attribute, first child right after it), and the legend's dock area and each series' area, axes
        /// and legend refer to those ids by an empty element with a reference-id.
        /// </summary>
        public void WriteXml(XmlElement e)
        {
            var d = e.OwnerDocument;
            var ids = new Dictionary<object, string>();
            XmlElement Child(XmlElement parent, string name) => (XmlElement)parent.AppendChild(d.CreateElement(name));
            XmlElement Item(XmlElement parent, string name, object item)
            {
                var x = Child(parent, name);
                x.SetAttribute("id", ids[item] = Guid.NewGuid().ToString());
                return x;
            }
            void Value(XmlElement parent, string name, object value) => Child(parent, name).InnerText = Convert.ToString(value, CultureInfo.InvariantCulture);
            void Reference(XmlElement parent, string name, object item)
            {
                var x = Child(parent, name);
                if (item != null && ids.TryGetValue(item, out var id)) x.SetAttribute("reference-id", id);
            }
            e.SetAttribute("ColorPalette", ColorPalette.ToString());
            e.SetAttribute("Backdrop", Backdrop.Style.ToString());
            var areas = Child(e, "ChartAreas");
            foreach (ChartArea a in ChartAreas)
            {
                var ae = Item(areas, "ChartArea", a);
                var axes = Child(ae, "Axes");
                foreach (AxisBase x in a.Axes)
                {
                    var xe = Item(axes, "Axis", x);
                    Value(xe, "Name", x.Name); Value(xe, "Visible", x.Visible); Value(xe, "Title", x.Title);
                    Value(xe, "LabelsVisible", x.LabelsVisible); Value(xe, "LabelFormat", x.LabelFormat); Value(xe, "SmartLabels", x.SmartLabels);
                }
                Value(ae, "Name", a.Name);
            }
            var legends = Child(e, "Legends");
            foreach (Legend l in Legends)
            {
                var le = Item(legends, "Legend", l);
                Value(Item(le, "Header", l.Header), "Text", l.Header.Text);
                Value(Item(le, "Footer", l.Footer), "Text", l.Footer.Text);
                Value(le, "Name", l.Name); Value(le, "Visible", l.Visible);
                Reference(le, "DockArea", l.DockArea);
            }
            var series = Child(e, "Series");
            foreach (Series s in Series)
            {
                var se = Item(series, "Series", s);
                Value(se, "Name", s.Name); Value(se, "Type", s.Type); Value(se, "Visible", s.Visible); Value(se, "ColorPalette", s.ColorPalette);
                if (s.ValueMemberX != null) Value(se, "ValueMemberX", s.ValueMemberX);
                if (s.ValueMembersY != null) Value(se, "ValueMembersY", s.ValueMembersY);
                Reference(se, "ChartArea", s.ChartArea); Reference(se, "AxisX", s.AxisX); Reference(se, "AxisY", s.AxisY); Reference(se, "Legend", s.Legend);
                var props = Child(se, "Properties");
                foreach (var kv in s.Properties.Values) { var pe = Child(props, "Property"); pe.SetAttribute("Name", kv.Key); pe.InnerText = Convert.ToString(kv.Value, CultureInfo.InvariantCulture); }
                var points = Child(se, "Points");
                foreach (DataPoint p in s.Points)
                {
                    var pe = Child(points, "Point"); pe.SetAttribute("X", Convert.ToString(p.XValue, CultureInfo.InvariantCulture));
                    pe.SetAttribute("Y", string.Join(";", p.YValues.Select(v => v.ToString("R", CultureInfo.InvariantCulture))));
                }
            }
            var titles = Child(e, "Titles");
            foreach (Title t in Titles)
            {
                var te = Item(titles, "Title", t);
                Value(te, "Name", t.Name); Value(te, "Text", t.Text); Value(te, "Visible", t.Visible); Value(te, "Dock", t.DockArea);
                Value(te, "Font", new FontConverter().ConvertToInvariantString(t.Font.Font));
            }
        }

        /// <summary>Reads what WriteXml wrote; a reference that names no id leaves the default (the first area, its axes X and Y, the first legend).</summary>
        public void ReadXml(XmlElement e)
        {
            Series.Clear(); Titles.Clear(); Legends.Clear(); ChartAreas.Clear();
            var ids = new Dictionary<string, object>();
            string V(XmlElement x, string n) => x[n]?.InnerText ?? string.Empty;
            bool B(XmlElement x, string n, bool def) => x[n] != null ? bool.Parse(x[n].InnerText) : def;
            T En<T>(XmlElement x, string n, T def) where T : struct => x[n] != null && Enum.TryParse(x[n].InnerText, out T v) ? v : def;
            T Item<T>(XmlElement x, T item) { if (x.HasAttribute("id")) ids[x.GetAttribute("id")] = item; return item; }
            T Ref<T>(XmlElement x, string n) where T : class => x[n] != null && ids.TryGetValue(x[n].GetAttribute("reference-id"), out var o) ? o as T : null;
            ColorPalette = e.HasAttribute("ColorPalette") && Enum.TryParse(e.GetAttribute("ColorPalette"), out ColorPalette cp) ? cp : ColorPalette.Default;
            Backdrop.Style = e.HasAttribute("Backdrop") && Enum.TryParse(e.GetAttribute("Backdrop"), out BackdropStyle bs) ? bs : BackdropStyle.None;
            foreach (XmlElement ae in e.SelectNodes("ChartAreas/ChartArea"))
            {
                var a = Item(ae, new ChartArea { Name = V(ae, "Name") });
                foreach (XmlElement xe in ae.SelectNodes("Axes/Axis"))
                    a.Axes.Add(Item(xe, new Axis { Name = V(xe, "Name"), Visible = B(xe, "Visible", true), Title = V(xe, "Title"), LabelsVisible = B(xe, "LabelsVisible", true), LabelFormat = V(xe, "LabelFormat"), SmartLabels = B(xe, "SmartLabels", true) }));
                ChartAreas.Add(a);
            }
            foreach (XmlElement le in e.SelectNodes("Legends/Legend"))
            {
                var l = Item(le, new Legend { Name = V(le, "Name"), Visible = B(le, "Visible", true) });
                l.DockArea = Ref<ChartArea>(le, "DockArea") ?? (ChartAreas.Count > 0 ? ChartAreas[0] : null);
                if (le["Header"] != null) l.Header.Text = V(le["Header"], "Text");
                if (le["Footer"] != null) l.Footer.Text = V(le["Footer"], "Text");
                Legends.Add(l);
            }
            foreach (XmlElement te in e.SelectNodes("Titles/Title"))
            {
                var t = new Title { Name = V(te, "Name"), Text = V(te, "Text"), Visible = B(te, "Visible", true), DockArea = En(te, "Dock", DockArea.Top) };
                if (te["Font"] != null) t.Font.Font = (Font)new FontConverter().ConvertFromInvariantString(te["Font"].InnerText);
                Titles.Add(t);
            }
            foreach (XmlElement se in e.SelectNodes("Series/Series"))
            {
                var s = new Series { Name = V(se, "Name"), Type = En(se, "Type", ChartType.Bar2D), Visible = B(se, "Visible", true), ColorPalette = En(se, "ColorPalette", ColorPalette.None) };
                s.ChartArea = Ref<ChartArea>(se, "ChartArea");
                s.Legend = Ref<Legend>(se, "Legend");
                s.AxisX = Ref<AxisBase>(se, "AxisX");
                s.AxisY = Ref<AxisBase>(se, "AxisY");
                if (se["ValueMemberX"] != null) s.ValueMemberX = se["ValueMemberX"].InnerText;
                if (se["ValueMembersY"] != null) s.ValueMembersY = se["ValueMembersY"].InnerText;
                foreach (XmlElement pe in se.SelectNodes("Properties/Property")) s.Properties[pe.GetAttribute("Name")] = pe.InnerText;
                foreach (XmlElement pe in se.SelectNodes("Points/Point"))
                    s.Points.Add(new DataPoint(pe.GetAttribute("X"), pe.GetAttribute("Y").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()));
                Series.Add(s);
            }
        }
    }
}

namespace DataDynamics.ActiveReports.Chart.Graphics
{
    public enum LineStyle { None, Solid, Dash, Dot, DashDot, DashDotDot }

    public class Line
    {
        public Line(System.Drawing.Color color, int weight, LineStyle style) { Color = color; Weight = weight; Style = style; }
        public System.Drawing.Color Color { get; set; } = System.Drawing.Color.Black;
        public int Weight { get; set; } = 1;
        public LineStyle Style { get; set; } = LineStyle.Solid;
    }

    public class Backdrop
    {
        public Backdrop(System.Drawing.Color color) { Color = color; Style = BackdropStyle.Solid; }
        internal BackdropStyle Style { get; set; }
        internal System.Drawing.Color Color { get; set; } = System.Drawing.Color.White;
    }
}

namespace DataDynamics.ActiveReports.Chart
{
    public class Border
    {
        internal Border() { }
        public Border(Graphics.Line line, int shadow, Color shadowColor) { Line = line; Shadow = shadow; ShadowColor = shadowColor; }
        public Graphics.Line Line { get; set; } = new Graphics.Line(Color.Transparent, 0, Graphics.LineStyle.None);
        internal int Shadow { get; set; }
        internal Color ShadowColor { get; set; } = Color.Black;
        public Graphics.LineStyle Style { get => Line.Style; set => Line.Style = value; }
    }
}
