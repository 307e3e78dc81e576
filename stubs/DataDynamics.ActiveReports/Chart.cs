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
    /// <summary>A chart placed on a report section; the chart itself is a ChartModel.</summary>
    public class ChartControl : ARControl
    {
        internal readonly ChartModel Model = new ChartModel();
        public ChartControl() { Width = 4f; Height = 3f; }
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

        public void WriteXml(XmlElement e)
        {
            var d = e.OwnerDocument;
            XmlElement Child(XmlElement parent, string name) => (XmlElement)parent.AppendChild(d.CreateElement(name));
            e.SetAttribute("ColorPalette", ColorPalette.ToString());
            e.SetAttribute("Backdrop", Backdrop.Style.ToString());
            foreach (ChartArea a in ChartAreas)
            {
                var ae = Child(e, "ChartArea"); ae.SetAttribute("Name", a.Name);
                foreach (AxisBase x in a.Axes)
                {
                    var xe = Child(ae, "Axis");
                    xe.SetAttribute("Name", x.Name); xe.SetAttribute("Visible", x.Visible.ToString()); xe.SetAttribute("Title", x.Title);
                    xe.SetAttribute("LabelsVisible", x.LabelsVisible.ToString()); xe.SetAttribute("LabelFormat", x.LabelFormat);
                    xe.SetAttribute("SmartLabels", x.SmartLabels.ToString());
                }
            }
            foreach (Legend l in Legends)
            {
                var le = Child(e, "Legend"); le.SetAttribute("Name", l.Name); le.SetAttribute("Header", l.Header.Text); le.SetAttribute("Footer", l.Footer.Text);
                le.SetAttribute("Visible", l.Visible.ToString()); if (l.DockArea != null) le.SetAttribute("DockArea", l.DockArea.Name);
            }
            foreach (Title t in Titles)
            {
                var te = Child(e, "Title"); te.SetAttribute("Name", t.Name); te.SetAttribute("Text", t.Text); te.SetAttribute("Visible", t.Visible.ToString());
                te.SetAttribute("DockArea", t.DockArea.ToString()); te.SetAttribute("Font", new FontConverter().ConvertToInvariantString(t.Font.Font));
            }
            foreach (Series s in Series)
            {
                var se = Child(e, "Series");
                se.SetAttribute("Name", s.Name); se.SetAttribute("Type", s.Type.ToString()); se.SetAttribute("Visible", s.Visible.ToString());
                if (s.ValueMemberX != null) se.SetAttribute("ValueMemberX", s.ValueMemberX);
                if (s.ValueMembersY != null) se.SetAttribute("ValueMembersY", s.ValueMembersY);
                se.SetAttribute("ColorPalette", s.ColorPalette.ToString());
                if (s.ChartArea != null) se.SetAttribute("ChartArea", s.ChartArea.Name);
                if (s.Legend != null) se.SetAttribute("Legend", s.Legend.Name);
                if (s.AxisX != null) se.SetAttribute("AxisX", s.AxisX.Name);
                if (s.AxisY != null) se.SetAttribute("AxisY", s.AxisY.Name);
                foreach (var kv in s.Properties.Values) { var pe = Child(se, "Property"); pe.SetAttribute("Name", kv.Key); pe.InnerText = Convert.ToString(kv.Value, CultureInfo.InvariantCulture); }
                foreach (DataPoint p in s.Points)
                {
                    var pe = Child(se, "Point"); pe.SetAttribute("X", Convert.ToString(p.XValue, CultureInfo.InvariantCulture));
                    pe.SetAttribute("Y", string.Join(";", p.YValues.Select(v => v.ToString("R", CultureInfo.InvariantCulture))));
                }
            }
        }

        public void ReadXml(XmlElement e)
        {
            Series.Clear(); Titles.Clear(); Legends.Clear(); ChartAreas.Clear();
            bool B(XmlElement x, string n, bool def) => x.HasAttribute(n) ? bool.Parse(x.GetAttribute(n)) : def;
            T En<T>(XmlElement x, string n, T def) where T : struct => x.HasAttribute(n) && Enum.TryParse(x.GetAttribute(n), out T v) ? v : def;
            ColorPalette = En(e, "ColorPalette", ColorPalette.Default);
            Backdrop.Style = En(e, "Backdrop", BackdropStyle.None);
            foreach (XmlElement ae in e.SelectNodes("ChartArea"))
            {
                var a = new ChartArea { Name = ae.GetAttribute("Name") };
                foreach (XmlElement xe in ae.SelectNodes("Axis"))
                    a.Axes.Add(new Axis { Name = xe.GetAttribute("Name"), Visible = B(xe, "Visible", true), Title = xe.GetAttribute("Title"), LabelsVisible = B(xe, "LabelsVisible", true), LabelFormat = xe.GetAttribute("LabelFormat"), SmartLabels = B(xe, "SmartLabels", true) });
                ChartAreas.Add(a);
            }
            foreach (XmlElement le in e.SelectNodes("Legend"))
            {
                var l = new Legend { Name = le.GetAttribute("Name"), Visible = B(le, "Visible", true), DockArea = ChartAreas[le.GetAttribute("DockArea")] };
                l.Header.Text = le.GetAttribute("Header"); l.Footer.Text = le.GetAttribute("Footer");
                Legends.Add(l);
            }
            foreach (XmlElement te in e.SelectNodes("Title"))
            {
                var t = new Title { Name = te.GetAttribute("Name"), Text = te.GetAttribute("Text"), Visible = B(te, "Visible", true), DockArea = En(te, "DockArea", DockArea.Top) };
                if (te.HasAttribute("Font")) t.Font.Font = (Font)new FontConverter().ConvertFromInvariantString(te.GetAttribute("Font"));
                Titles.Add(t);
            }
            foreach (XmlElement se in e.SelectNodes("Series"))
            {
                var s = new Series { Name = se.GetAttribute("Name"), Type = En(se, "Type", ChartType.Bar2D), Visible = B(se, "Visible", true), ColorPalette = En(se, "ColorPalette", ColorPalette.None) };
                s.ChartArea = ChartAreas[se.GetAttribute("ChartArea")];
                s.Legend = Legends[se.GetAttribute("Legend")];
                s.AxisX = s.ChartArea?.Axes[se.GetAttribute("AxisX")];
                s.AxisY = s.ChartArea?.Axes[se.GetAttribute("AxisY")];
                if (se.HasAttribute("ValueMemberX")) s.ValueMemberX = se.GetAttribute("ValueMemberX");
                if (se.HasAttribute("ValueMembersY")) s.ValueMembersY = se.GetAttribute("ValueMembersY");
                foreach (XmlElement pe in se.SelectNodes("Property")) s.Properties[pe.GetAttribute("Name")] = pe.InnerText;
                foreach (XmlElement pe in se.SelectNodes("Point"))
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
