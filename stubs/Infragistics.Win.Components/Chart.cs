// Stand-in for the outside grid-toolkit library's chart control (not served by any registry): written from this
// program's calls. The chart keeps its data source and draws its numeric columns as plain bars, one group per row.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.UltraChart.Shared.Styles;

namespace Infragistics.UltraChart.Shared.Styles
{
    public enum ChartType { ColumnChart, BarChart, StackBarChart, StackColumnChart, LineChart, PieChart, AreaChart }
    public enum ColorModels { Default, Custom, CustomLinear, CustomRandom, CustomSkin, LinearRange, PureRandom, Grayscale }
    public enum ColorScaling { None, Increasing, Decreasing, Oscillating, Random, LogN2 }
    public enum LegendLocation { Top, Bottom, Left, Right }
    public enum LineCapStyle { NoAnchor, Flat, Round, Square, ArrowAnchor, DiamondAnchor, RoundAnchor, SquareAnchor }
    public enum LineDrawStyle { Solid, Dash, Dot, DashDot, DashDotDot }
    public enum TextOrientation { Horizontal, VerticalLeftFacing, VerticalRightFacing, Custom }
    public enum NullHandling { Zero, DontPlot, InterpolateSimple }
    public enum AxisItemLabelFormat { None, Custom, ItemLabel, DataValue }
    public enum AxisSeriesLabelFormat { None, Custom, SeriesLabel }
    public enum GradientStyle { None, Horizontal, Vertical, DiagonalRight, DiagonalLeft, Elliptical }
    public enum TooltipStyle { None, DataValue, Custom, LabelPlusDataValue }
}

namespace Infragistics.UltraChart.Shared.Events
{
    public delegate void ChartDataInvalidEventHandler(object sender, ChartDataInvalidEventArgs e);

    public class ChartDataInvalidEventArgs : EventArgs
    {
        public ChartDataInvalidEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; }
        public string Text { get; set; }
        public ChartTextAppearance LabelStyle { get; } = new ChartTextAppearance();
    }
}

namespace Infragistics.UltraChart.Core.Primitives
{
    /// <summary>The program imports this namespace but uses none of its types; this keeps the namespace in the assembly.</summary>
    internal static class NamespaceMarker { }
}
namespace Infragistics.UltraChart.Resources
{
    /// <summary>Renders a chart label from its context (the label hash entries name such renderers).</summary>
    public interface IRenderLabel { string ToString(Hashtable context); }
}

namespace Infragistics.UltraChart.Resources.Appearance
{
    internal interface IChartOwner { void DataBind(); }

    public class PaintElement
    {
        public PaintElement() { }
        public PaintElement(Color fill) { Fill = fill; }
        public Color Fill { get; set; }
    }

    public class PaintElementCollection : Collection<PaintElement> { }

    public class ChartSkin
    {
        public PaintElementCollection PEs { get; } = new PaintElementCollection();
    }

    public class ChartTextAppearance
    {
        public Font Font { get; set; }
        public Color FontColor { get; set; }
        public bool FontSizeBestFit { get; set; }
        public StringAlignment HorizontalAlign { get; set; }
        public StringAlignment VerticalAlign { get; set; }
    }

    public abstract class ChartEffect { public bool Enabled { get; set; } = true; }
    public class GradientEffect : ChartEffect { public GradientStyle Style { get; set; } }
    public class ShadowEffect : ChartEffect { public int Depth { get; set; } public Color Color { get; set; } public double Angle { get; set; } }

    public class View3DAppearance
    {
        public float XRotation { get; set; }
        public float YRotation { get; set; }
        public float Scale { get; set; }
    }

    public class GridLinesAppearance
    {
        public byte AlphaLevel { get; set; }
        public Color Color { get; set; }
        public LineDrawStyle DrawStyle { get; set; }
        public int Thickness { get; set; }
        public bool Visible { get; set; }
    }

    public class SeriesLabelsAppearance
    {
        public bool Flip { get; set; }
        public Color FontColor { get; set; }
        public AxisSeriesLabelFormat Format { get; set; }
        public string FormatString { get; set; }
        public StringAlignment HorizontalAlign { get; set; }
        public StringAlignment VerticalAlign { get; set; }
        public TextOrientation Orientation { get; set; }
        public int OrientationAngle { get; set; }
    }

    public class AxisLabelAppearance
    {
        public bool Flip { get; set; }
        public Font Font { get; set; } = Control.DefaultFont;
        public Color FontColor { get; set; }
        public StringAlignment HorizontalAlign { get; set; }
        public StringAlignment VerticalAlign { get; set; }
        public AxisItemLabelFormat ItemFormat { get; set; }
        public string ItemFormatString { get; set; }
        public TextOrientation Orientation { get; set; }
        public int OrientationAngle { get; set; }
        public SeriesLabelsAppearance SeriesLabels { get; } = new SeriesLabelsAppearance();
    }

    public class ScrollScaleAppearance
    {
        public int Height { get; set; }
        public int Width { get; set; }
        public bool Visible { get; set; }
    }

    public class AxisAppearance
    {
        public int Extent { get; set; }
        public double TickmarkInterval { get; set; }
        public bool Visible { get; set; } = true;
        public AxisLabelAppearance Labels { get; } = new AxisLabelAppearance();
        public GridLinesAppearance MajorGridLines { get; } = new GridLinesAppearance();
        public GridLinesAppearance MinorGridLines { get; } = new GridLinesAppearance();
        public ScrollScaleAppearance ScrollScale { get; } = new ScrollScaleAppearance();
    }

    public class AxisCollection
    {
        public AxisAppearance X { get; } = new AxisAppearance();
        public AxisAppearance Y { get; } = new AxisAppearance();
        public AxisAppearance Z { get; } = new AxisAppearance();
        public AxisAppearance X2 { get; } = new AxisAppearance();
        public AxisAppearance Y2 { get; } = new AxisAppearance();
        public AxisAppearance Z2 { get; } = new AxisAppearance();
    }

    public class ColorAppearance
    {
        public byte AlphaLevel { get; set; } = 255;
        public Color ColorBegin { get; set; }
        public Color[] CustomPalette { get; set; }
        public ColorModels ModelStyle { get; set; }
        public ColorScaling Scaling { get; set; }
        public ChartSkin Skin { get; } = new ChartSkin();
    }

    public class LineStyle
    {
        public LineDrawStyle DrawStyle { get; set; }
        public LineCapStyle StartStyle { get; set; }
        public LineCapStyle EndStyle { get; set; }
        public bool MidPointAnchors { get; set; }
    }
    public class EmptyAppearance { public LineStyle LineStyle { get; } = new LineStyle(); }
    public class DataAppearance
    {
        public EmptyAppearance EmptyStyle { get; } = new EmptyAppearance();
        public bool ZeroAligned { get; set; }
        internal IChartOwner Owner;
        public void DataBind() => Owner?.DataBind();
    }
    public class LegendAppearance { public LegendLocation Location { get; set; } public bool Visible { get; set; } }
    public class TitleAppearance
    {
        public string Text { get; set; }
        public Font Font { get; set; }
        public StringAlignment HorizontalAlign { get; set; }
    }
    public class TooltipAppearance
    {
        public Font Font { get; set; }
        public TooltipStyle Format { get; set; }
        public string FormatString { get; set; }
        public bool UseControl { get; set; }
    }
    public class BorderAppearance { public int CornerRadius { get; set; } public Color Color { get; set; } public int Thickness { get; set; } }
    public class BarChartAppearance { public NullHandling NullHandling { get; set; } }
    public class EffectsCollection : Collection<ChartEffect> { }
    public class EffectsAppearance { public EffectsCollection Effects { get; } = new EffectsCollection(); }
}

namespace Infragistics.Win.UltraWinChart
{
    /// <summary>The chart control: keeps its data source and draws numeric columns as bars.</summary>
    public class UltraChart : Control, ISupportInitialize, IChartOwner
    {
        private readonly List<string> _labels = new List<string>();
        private readonly List<KeyValuePair<string, double[]>> _series = new List<KeyValuePair<string, double[]>>();

        public UltraChart()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
            BackColor = Color.White;
            Data.Owner = this;
        }

        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public ChartType ChartType { get; set; }
        public string EmptyChartText { get; set; }
        public bool AcceptsFocus { get => GetStyle(ControlStyles.Selectable); set => SetStyle(ControlStyles.Selectable, value); }
        public AxisCollection Axis { get; } = new AxisCollection();
        public ColorAppearance ColorModel { get; } = new ColorAppearance();
        public DataAppearance Data { get; } = new DataAppearance();
        /// <summary>
        /// The legend settings are kept but never drawn in this stub, whereas the library draws a
        /// legend at the chosen location when Visible is true.
        /// </summary>
        public LegendAppearance Legend { get; } = new LegendAppearance();
        public TitleAppearance TitleTop { get; } = new TitleAppearance();
        public TitleAppearance TitleBottom { get; } = new TitleAppearance();
        /// <summary>
        /// Tooltip settings are never read in this stub, so hovering shows nothing, unlike the
        /// library, which shows a tooltip in the chosen format.
        /// </summary>
        public TooltipAppearance Tooltips { get; } = new TooltipAppearance();
        public BorderAppearance Border { get; } = new BorderAppearance();
        /// <summary>
        /// NullHandling is never read in this stub: a DBNull cell always plots as zero, whereas the
        /// library can skip or interpolate it.
        /// </summary>
        public BarChartAppearance BarChart { get; } = new BarChartAppearance();
        public EffectsAppearance Effects { get; } = new EffectsAppearance();
        public View3DAppearance Transform3D { get; set; } = new View3DAppearance();
        public Hashtable LabelHash { get; set; } = new Hashtable();

        public event ChartDataInvalidEventHandler InvalidDataReceived;

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Reads the data source: the first text column gives the row labels, each numeric column a series.</summary>
        public void DataBind()
        {
            _labels.Clear();
            _series.Clear();
            try
            {
                var table = DataSource as DataTable ?? (DataSource as DataView)?.Table ?? (DataSource is DataSet ds ? (DataMember != null ? ds.Tables[DataMember] : ds.Tables.Count > 0 ? ds.Tables[0] : null) : null);
                if (table != null)
                {
                    var rows = (DataSource as DataView)?.Cast<DataRowView>().Select(v => v.Row).ToList() ?? table.Rows.Cast<DataRow>().ToList();
                    var labelCol = table.Columns.Cast<DataColumn>().FirstOrDefault(c => c.DataType == typeof(string));
                    var numeric = table.Columns.Cast<DataColumn>().Where(c => c != labelCol && IsNumeric(c.DataType)).ToList();
                    foreach (var r in rows) _labels.Add(labelCol == null ? string.Empty : Convert.ToString(r[labelCol]));
                    foreach (var c in numeric)
                        _series.Add(new KeyValuePair<string, double[]>(c.Caption, rows.Select(r => r[c] is DBNull ? 0d : Convert.ToDouble(r[c])).ToArray()));
                }
                else if (DataSource is IEnumerable list && !(DataSource is string))
                {
                    var values = list.Cast<object>().Select(Convert.ToDouble).ToArray();
                    _labels.AddRange(values.Select((v, i) => (i + 1).ToString()));
                    _series.Add(new KeyValuePair<string, double[]>(string.Empty, values));
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException)
            {
                var e = new ChartDataInvalidEventArgs(ex) { Text = ex.Message };
                InvalidDataReceived?.Invoke(this, e);
            }
            Invalidate();
        }
        private static bool IsNumeric(Type t) => t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(decimal) || t == typeof(double) || t == typeof(float);

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            var area = ClientRectangle;
            area.Inflate(-8, -8);
            if (!string.IsNullOrEmpty(TitleTop.Text)) { g.DrawString(TitleTop.Text, TitleTop.Font ?? Font, Brushes.Black, area.Left, area.Top); area.Y += 18; area.Height -= 18; }
            if (!string.IsNullOrEmpty(TitleBottom.Text)) { area.Height -= 18; g.DrawString(TitleBottom.Text, Font, Brushes.Black, area.Left, area.Bottom + 2); }
            var max = _series.SelectMany(s => s.Value).DefaultIfEmpty(0).Max();
            if (_labels.Count == 0 || _series.Count == 0 || max <= 0)
            {
                if (!string.IsNullOrEmpty(EmptyChartText)) g.DrawString(EmptyChartText, Font, Brushes.Gray, area);
                return;
            }
            var palette = ColorModel.Skin.PEs.Select(p => p.Fill).ToList();
            if (palette.Count == 0) palette = new List<Color> { Color.SteelBlue, Color.DarkOrange, Color.SeaGreen, Color.Firebrick, Color.SlateBlue, Color.Goldenrod };
            // Only the two stacked types change the drawing here, so a line, pie or area chart
            // type still gives side-by-side bars in this stub, unlike the library, which draws
            // lines, pie slices and areas for those types.
            var stacked = ChartType == ChartType.StackBarChart || ChartType == ChartType.StackColumnChart;
            if (stacked) max = Enumerable.Range(0, _labels.Count).Max(i => _series.Sum(s => s.Value[i]));
            var groupWidth = (float)area.Width / _labels.Count;
            var barWidth = stacked ? groupWidth * 0.7f : groupWidth * 0.8f / _series.Count;
            for (var i = 0; i < _labels.Count; i++)
            {
                var x = area.Left + i * groupWidth + groupWidth * 0.1f;
                var baseY = (float)area.Bottom - 14;
                for (var s = 0; s < _series.Count; s++)
                {
                    var h = (float)(_series[s].Value[i] / max * (area.Height - 14));
                    if (h < 0) h = 0;
                    using (var b = new SolidBrush(palette[s % palette.Count]))
                    {
                        if (stacked) { g.FillRectangle(b, x, baseY - h, barWidth, h); baseY -= h; }
                        else g.FillRectangle(b, x + s * barWidth, area.Bottom - 14 - h, barWidth, h);
                    }
                }
                g.DrawString(_labels[i], Axis.X.Labels.Font ?? Font, Brushes.Black, x, area.Bottom - 13);
            }
        }
    }
}
