/*
 * Shows financial summary history as a chart on a dashboard, fed by the shared
 * FinancialSummaryByDateFacade singleton. The constructor subscribes to the facade's Completed,
 * Cancelled and Failed events, and Dispose unsubscribes from them. RefreshData hides the chart,
 * shows the throbber and starts a facade refresh. When the facade completes, the result is copied,
 * filtered to calendar-year rows, sorted and bound to the chart. Axis labels and tooltips are
 * drawn through the IRenderLabel implementation, which OnInitialized registers under named
 * keywords.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Log;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.UltraChart.Resources;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.Win.UltraWinChart;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
  /// <summary>
  ///   FinancialSummary History chart
  /// </summary>
  [Portlet]
  public class HistoryInfolet : ClientPortletBase, IRenderLabel
  {
    private Container components = null;

    private UltraChart _chart;
    private bool _disposed;
    private DataView _facadeView;

    /// <summary>
    ///   Clean up any resources being used
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // The flag makes a second Dispose call skip the unsubscribe and component cleanup.
      if (!_disposed)
      {
        if (disposing)
        {
          // The facade is a static singleton, so its event lists would keep this control alive and
          // keep calling its handlers after disposal unless they are removed here.
          FinancialSummaryByDateFacade.Instance.Completed -= Instance_Completed;
          FinancialSummaryByDateFacade.Instance.Cancelled -= Instance_Cancelled;
          FinancialSummaryByDateFacade.Instance.Failed -= Instance_Failed;
          if (components != null)
          {
            components.Dispose();
          }
        }
        _disposed = true;
      }
      base.Dispose(disposing);
    }

    /// <summary>
    ///   Required method for Designer support
    /// </summary>
    private void InitializeComponent()
    {
      Infragistics.UltraChart.Resources.Appearance.GradientEffect gradientEffect1 =
        new Infragistics.UltraChart.Resources.Appearance.GradientEffect();
      Infragistics.UltraChart.Resources.Appearance.ShadowEffect shadowEffect1 =
        new Infragistics.UltraChart.Resources.Appearance.ShadowEffect();
      _chart = new UltraChart();
      ((ISupportInitialize) _chart).BeginInit();
      SuspendLayout();
      _chart.Axis.X.Labels.Flip = false;
      _chart.Axis.X.Labels.HorizontalAlign = StringAlignment.Near;
      _chart.Axis.X.Labels.ItemFormatString = "<ITEM_LABEL>";
      _chart.Axis.X.Labels.Orientation = TextOrientation.Horizontal;
      _chart.Axis.X.Labels.OrientationAngle = 0;
      _chart.Axis.X.Labels.SeriesLabels.Flip = false;
      _chart.Axis.X.Labels.SeriesLabels.FormatString = "<SERIES_LABEL> ";
      _chart.Axis.X.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Center;
      _chart.Axis.X.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
      _chart.Axis.X.Labels.SeriesLabels.OrientationAngle = 0;
      _chart.Axis.X.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
      _chart.Axis.X.Labels.VerticalAlign = StringAlignment.Center;
      _chart.Axis.X.MajorGridLines.AlphaLevel = (byte) 255;
      _chart.Axis.X.MajorGridLines.Color = Color.Gainsboro;
      _chart.Axis.X.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
      _chart.Axis.X.MajorGridLines.Thickness = 1;
      _chart.Axis.X.MajorGridLines.Visible = true;
      _chart.Axis.X.MinorGridLines.AlphaLevel = (byte) 255;
      _chart.Axis.X.MinorGridLines.Color = Color.LightGray;
      _chart.Axis.X.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
      _chart.Axis.X.MinorGridLines.Thickness = 1;
      _chart.Axis.X.MinorGridLines.Visible = false;
      _chart.Axis.X.ScrollScale.Height = 10;
      _chart.Axis.X.ScrollScale.Visible = false;
      _chart.Axis.X.ScrollScale.Width = 15;
      _chart.Axis.X.TickmarkInterval = 0.0;
      _chart.Axis.X.Visible = true;
      _chart.Axis.X2.Labels.Flip = false;
      _chart.Axis.X2.Labels.HorizontalAlign = StringAlignment.Far;
      _chart.Axis.X2.Labels.ItemFormat = AxisItemLabelFormat.Custom;
      _chart.Axis.X2.Labels.Orientation = TextOrientation.Horizontal;
      _chart.Axis.X2.Labels.OrientationAngle = 0;
      _chart.Axis.X2.Labels.SeriesLabels.Flip = false;
      _chart.Axis.X2.Labels.SeriesLabels.FormatString = "<SERIES_LABEL> ";
      _chart.Axis.X2.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Near;
      _chart.Axis.X2.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
      _chart.Axis.X2.Labels.SeriesLabels.OrientationAngle = 0;
      _chart.Axis.X2.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
      _chart.Axis.X2.Labels.VerticalAlign = StringAlignment.Center;
      _chart.Axis.X2.MajorGridLines.AlphaLevel = (byte) 255;
      _chart.Axis.X2.MajorGridLines.Color = Color.Gainsboro;
      _chart.Axis.X2.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
      _chart.Axis.X2.MajorGridLines.Thickness = 1;
      _chart.Axis.X2.MajorGridLines.Visible = true;
      _chart.Axis.X2.MinorGridLines.AlphaLevel = (byte) 255;
      _chart.Axis.X2.MinorGridLines.Color = Color.LightGray;
      _chart.Axis.X2.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
      _chart.Axis.X2.MinorGridLines.Thickness = 1;
      _chart.Axis.X2.MinorGridLines.Visible = false;
      _chart.Axis.X2.ScrollScale.Height = 10;
      _chart.Axis.X2.ScrollScale.Visible = false;
      _chart.Axis.X2.ScrollScale.Width = 15;
      _chart.Axis.X2.TickmarkInterval = 0.0;
      _chart.Axis.X2.Visible = false;
      _chart.Axis.Y.Labels.Flip = false;
      _chart.Axis.Y.Labels.HorizontalAlign = StringAlignment.Far;
      _chart.Axis.Y.Labels.ItemFormat = AxisItemLabelFormat.Custom;
      _chart.Axis.Y.Labels.Orientation = TextOrientation.VerticalLeftFacing;
      _chart.Axis.Y.Labels.OrientationAngle = 0;
      _chart.Axis.Y.Labels.SeriesLabels.Flip = false;
      _chart.Axis.Y.Labels.SeriesLabels.FormatString = "";
      _chart.Axis.Y.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Center;
      _chart.Axis.Y.Labels.SeriesLabels.Orientation = TextOrientation.Horizontal;
      _chart.Axis.Y.Labels.SeriesLabels.OrientationAngle = 0;
      _chart.Axis.Y.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
      _chart.Axis.Y.Labels.VerticalAlign = StringAlignment.Center;
      _chart.Axis.Y.MajorGridLines.AlphaLevel = (byte) 255;
      _chart.Axis.Y.MajorGridLines.Color = Color.DarkGray;
      _chart.Axis.Y.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
      _chart.Axis.Y.MajorGridLines.Thickness = 1;
      _chart.Axis.Y.MajorGridLines.Visible = true;
      _chart.Axis.Y.MinorGridLines.AlphaLevel = (byte) 255;
      _chart.Axis.Y.MinorGridLines.Color = Color.LightGray;
      _chart.Axis.Y.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
      _chart.Axis.Y.MinorGridLines.Thickness = 1;
      _chart.Axis.Y.MinorGridLines.Visible = false;
      _chart.Axis.Y.ScrollScale.Height = 10;
      _chart.Axis.Y.ScrollScale.Visible = false;
      _chart.Axis.Y.ScrollScale.Width = 15;
      _chart.Axis.Y.TickmarkInterval = 0.0;
      _chart.Axis.Y.Visible = true;
      _chart.Axis.Y2.Labels.Flip = false;
      _chart.Axis.Y2.Labels.HorizontalAlign = StringAlignment.Near;
      _chart.Axis.Y2.Labels.ItemFormat = AxisItemLabelFormat.Custom;
      _chart.Axis.Y2.Labels.Orientation = TextOrientation.VerticalLeftFacing;
      _chart.Axis.Y2.Labels.OrientationAngle = 0;
      _chart.Axis.Y2.Labels.SeriesLabels.Flip = false;
      _chart.Axis.Y2.Labels.SeriesLabels.FontColor = Color.BlanchedAlmond;
      _chart.Axis.Y2.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Near;
      _chart.Axis.Y2.Labels.SeriesLabels.Orientation = TextOrientation.Horizontal;
      _chart.Axis.Y2.Labels.SeriesLabels.OrientationAngle = 0;
      _chart.Axis.Y2.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
      _chart.Axis.Y2.Labels.VerticalAlign = StringAlignment.Center;
      _chart.Axis.Y2.MajorGridLines.AlphaLevel = (byte) 255;
      _chart.Axis.Y2.MajorGridLines.Color = Color.Gainsboro;
      _chart.Axis.Y2.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
      _chart.Axis.Y2.MajorGridLines.Thickness = 1;
      _chart.Axis.Y2.MajorGridLines.Visible = true;
      _chart.Axis.Y2.MinorGridLines.AlphaLevel = (byte) 255;
      _chart.Axis.Y2.MinorGridLines.Color = Color.LightGray;
      _chart.Axis.Y2.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
      _chart.Axis.Y2.MinorGridLines.Thickness = 1;
      _chart.Axis.Y2.MinorGridLines.Visible = false;
      _chart.Axis.Y2.ScrollScale.Height = 10;
      _chart.Axis.Y2.ScrollScale.Visible = false;
      _chart.Axis.Y2.ScrollScale.Width = 15;
      _chart.Axis.Y2.TickmarkInterval = 0.0;
      _chart.Axis.Y2.Visible = false;
      _chart.Axis.Z.Labels.Flip = false;
      _chart.Axis.Z.Labels.HorizontalAlign = StringAlignment.Near;
      _chart.Axis.Z.Labels.ItemFormatString = "";
      _chart.Axis.Z.Labels.Orientation = TextOrientation.VerticalLeftFacing;
      _chart.Axis.Z.Labels.OrientationAngle = 0;
      _chart.Axis.Z.Labels.SeriesLabels.Flip = false;
      _chart.Axis.Z.Labels.SeriesLabels.FormatString = "";
      _chart.Axis.Z.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Near;
      _chart.Axis.Z.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
      _chart.Axis.Z.Labels.SeriesLabels.OrientationAngle = 0;
      _chart.Axis.Z.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
      _chart.Axis.Z.Labels.VerticalAlign = StringAlignment.Center;
      _chart.Axis.Z.MajorGridLines.AlphaLevel = (byte) 255;
      _chart.Axis.Z.MajorGridLines.Color = Color.Gainsboro;
      _chart.Axis.Z.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
      _chart.Axis.Z.MajorGridLines.Thickness = 1;
      _chart.Axis.Z.MajorGridLines.Visible = true;
      _chart.Axis.Z.MinorGridLines.AlphaLevel = (byte) 255;
      _chart.Axis.Z.MinorGridLines.Color = Color.LightGray;
      _chart.Axis.Z.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
      _chart.Axis.Z.MinorGridLines.Thickness = 1;
      _chart.Axis.Z.MinorGridLines.Visible = false;
      _chart.Axis.Z.ScrollScale.Height = 10;
      _chart.Axis.Z.ScrollScale.Visible = false;
      _chart.Axis.Z.ScrollScale.Width = 15;
      _chart.Axis.Z.TickmarkInterval = 0.0;
      _chart.Axis.Z.Visible = false;
      _chart.Axis.Z2.Labels.Flip = false;
      _chart.Axis.Z2.Labels.HorizontalAlign = StringAlignment.Near;
      _chart.Axis.Z2.Labels.ItemFormatString = "";
      _chart.Axis.Z2.Labels.Orientation = TextOrientation.VerticalLeftFacing;
      _chart.Axis.Z2.Labels.OrientationAngle = 0;
      _chart.Axis.Z2.Labels.SeriesLabels.Flip = false;
      _chart.Axis.Z2.Labels.SeriesLabels.FormatString = "";
      _chart.Axis.Z2.Labels.SeriesLabels.HorizontalAlign = StringAlignment.Near;
      _chart.Axis.Z2.Labels.SeriesLabels.Orientation = TextOrientation.VerticalLeftFacing;
      _chart.Axis.Z2.Labels.SeriesLabels.OrientationAngle = 0;
      _chart.Axis.Z2.Labels.SeriesLabels.VerticalAlign = StringAlignment.Center;
      _chart.Axis.Z2.Labels.VerticalAlign = StringAlignment.Center;
      _chart.Axis.Z2.MajorGridLines.AlphaLevel = (byte) 255;
      _chart.Axis.Z2.MajorGridLines.Color = Color.Gainsboro;
      _chart.Axis.Z2.MajorGridLines.DrawStyle = LineDrawStyle.Dot;
      _chart.Axis.Z2.MajorGridLines.Thickness = 1;
      _chart.Axis.Z2.MajorGridLines.Visible = true;
      _chart.Axis.Z2.MinorGridLines.AlphaLevel = (byte) 255;
      _chart.Axis.Z2.MinorGridLines.Color = Color.LightGray;
      _chart.Axis.Z2.MinorGridLines.DrawStyle = LineDrawStyle.Dot;
      _chart.Axis.Z2.MinorGridLines.Thickness = 1;
      _chart.Axis.Z2.MinorGridLines.Visible = false;
      _chart.Axis.Z2.ScrollScale.Height = 10;
      _chart.Axis.Z2.ScrollScale.Visible = false;
      _chart.Axis.Z2.ScrollScale.Width = 15;
      _chart.Axis.Z2.TickmarkInterval = 0.0;
      _chart.Axis.Z2.Visible = false;
      _chart.ColorModel.AlphaLevel = (byte) 75;
      _chart.ColorModel.ModelStyle = ColorModels.CustomLinear;
      _chart.ColorModel.CustomPalette = new Color[]
                                          {
                                            Color.Firebrick,
                                            Color.Green,
                                            Color.Blue,
                                            Color.Yellow
                                          };
      _chart.Data.EmptyStyle.LineStyle.DrawStyle = LineDrawStyle.Dash;
      _chart.Data.EmptyStyle.LineStyle.EndStyle = LineCapStyle.NoAnchor;
      _chart.Data.EmptyStyle.LineStyle.MidPointAnchors = false;
      _chart.Data.EmptyStyle.LineStyle.StartStyle = LineCapStyle.NoAnchor;
      _chart.Data.ZeroAligned = true;
      _chart.Dock = DockStyle.Fill;
      shadowEffect1.Angle = 45.0;
      shadowEffect1.Depth = 7;
      gradientEffect1.Style = GradientStyle.DiagonalRight;
      _chart.Effects.Effects.Add(gradientEffect1);
      _chart.Effects.Effects.Add(shadowEffect1);
      _chart.EmptyChartText = "";
      _chart.ForeColor = SystemColors.ControlText;
      _chart.Location = new Point(0, 0);
      _chart.Name = "_chart";
      _chart.Size = new Size(424, 376);
      _chart.TabIndex = 18;
      _chart.Tooltips.Font = new Font("Microsoft Sans Serif", 7.8f);
      _chart.Tooltips.Format = TooltipStyle.Custom;
      _chart.Tooltips.UseControl = false;

      AutoScaleDimensions = new SizeF(6f, 13f);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(_chart);
      Name = "HistoryInfolet";
      Size = new Size(424, 376);
      Controls.SetChildIndex(_chart, 0);
      ((ISupportInitialize) _chart).EndInit();
      ResumeLayout(false);
    }

    /// <summary>
    ///   Constructor. Also wire up local event handler(s) for
    ///   data facade event(s)
    /// </summary>
    public HistoryInfolet()
    {
      InitializeComponent();
      // These handlers run on every facade completion, cancellation or failure, not only on
      // refreshes started by this instance.
      FinancialSummaryByDateFacade.Instance.Completed += Instance_Completed;
      FinancialSummaryByDateFacade.Instance.Cancelled += Instance_Cancelled;
      FinancialSummaryByDateFacade.Instance.Failed += Instance_Failed;
    }

    public static string PortletName => Strings.HistoryInfolet_PortletName;

    protected override void OnInitialized()
    {
      base.OnInitialized();
      // Each angle-bracket keyword in these format strings is looked up in LabelHash, which maps
      // every keyword to this object. The chart then asks IRenderLabel.ToString for the text. The
      // axis font is two points smaller than the control's font.
      _chart.Axis.X.Labels.SeriesLabels.Format = AxisSeriesLabelFormat.SeriesLabel;
      _chart.Axis.X.Labels.SeriesLabels.FormatString = "<X_AXIS_DATE_SERIES_LABEL>";
      _chart.Axis.X.Labels.ItemFormatString = "<X_AXIS_CHART_ITEM_LABEL>";
      _chart.Axis.X.Labels.Font = new Font(Font.Name, Font.Size - 2);
      _chart.Axis.Y.Labels.ItemFormatString = "<Y_AXIS_CHART_ITEM_LABEL>";
      _chart.Tooltips.FormatString = "<TOOLTIP>";
      Hashtable hashTable = new Hashtable();
      hashTable.Add("X_AXIS_DATE_SERIES_LABEL", this);
      hashTable.Add("X_AXIS_CHART_ITEM_LABEL", this);
      hashTable.Add("Y_AXIS_CHART_ITEM_LABEL", this);
      hashTable.Add("TOOLTIP", this);
      _chart.LabelHash = hashTable;
    }

    /// <summary>
    ///   Return true if this infolet may be loaded based on the existence
    ///   of a valid license for any required services.
    /// </summary>
    public static bool IsAvailable => true;

    /// <summary>
    ///   Return a hashtable mapping context names to initial privileges for the listed contexts.
    /// </summary>
    public static Hashtable ContextPrivileges
    {
      get
      {
        Hashtable hashTable = new Hashtable();
        // Maps each dashboard context name to the privilege that context requires.
        hashTable["Client"] = Privileges.CSP_View_ClientDash_History5;
        hashTable["Firm"] = Privileges.CSP_View_FirmDash_History5;
        return hashTable;
      }
    }

    /// <summary>
    ///   Refreshes the data
    /// </summary>
    public override void RefreshData()
    {
      // Each parameterless refresh gets a fresh request id.
      RefreshData(Guid.NewGuid());
    }


    /// <summary>
    ///   Refreshes the data
    /// </summary>
    public override void RefreshData(Guid requestId)
    {
      if (DesignMode)
      {
        return;
      }
      CheckForDisposal();
      // The chart stays hidden behind the throbber until one of the three facade handlers runs.
      _chart.Visible = false;
      ThrobberVisible = true;
      FinancialSummaryByDateFacade.RefreshData(Dashboard, ClientKey, requestId);
    }

    private void Instance_Completed(object sender, EventArgs e)
    {
      // The table is copied so that dropping columns here does not change the facade's shared
      // result set.
      var dataTable = FinancialSummaryByDateFacade.Instance.ResutSet.Tables[0].Copy();
      dataTable.Columns.Remove(FinancialSummaryEntity.AdjustedAmount);
      dataTable.Columns.Remove(FinancialSummaryEntity.RealizedAmount);

      _facadeView = new DataView(dataTable);
      // Keeps only calendar-year rows and sorts them by upper date, so the series run in ascending
      // date order.
      _facadeView.RowFilter =
        string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", FinancialSummaryEntity.RangeDescription, "calendar year");
      _facadeView.Sort = FinancialSummaryEntity.UpperDate + " ASC";

      _chart.DataSource = _facadeView;
      // The extent is recomputed whenever new data arrives.
      SetXAxisExtent();

      ThrobberVisible = false;
      _chart.Visible = true;
    }

    /// <summary>
    /// After a failure, the chart stays hidden until a later refresh completes.
    /// </summary>
    private void Instance_Failed(object sender, ThreadExceptionEventArgs e)
    {
      Logger.Error(e.Exception);
      ThrobberVisible = false;
      _chart.Visible = false;
    }

    private void Instance_Cancelled(object sender, EventArgs e)
    {
      ThrobberVisible = false;
      _chart.Visible = false;
    }


    /// <summary>
    ///   Performs the data translation
    /// </summary>
    public override void PerformTranslation()
    {
      base.PerformTranslation();
      // Translation can change the label strings, so their widths are measured again before
      // rebinding redraws the labels.
      SetXAxisExtent();
      _chart.DataBind();
    }

    private void SetXAxisExtent()
    {
      using (var g = _chart.CreateGraphics())
      {
        // The extent is the widest of the four translated labels plus three label heights. For
        // example, widths of 50, 60, 55 and 70 with a height of 13 give 70 + 39 = 109.
        var computeSize = g.MeasureString(PortletStrings.HistoryInfolet_Produced, _chart.Axis.X.Labels.Font).ToSize();
        _chart.Axis.X.Extent = new[]
                               {
                                 computeSize.Width,
                                 g.MeasureString(PortletStrings.HistoryInfolet_Invoiced, _chart.Axis.X.Labels.Font)
                                  .ToSize().Width,
                                 g.MeasureString(PortletStrings.HistoryInfolet_Adjusted, _chart.Axis.X.Labels.Font)
                                  .ToSize().Width,
                                 g.MeasureString(PortletStrings.HistoryInfolet_Collected, _chart.Axis.X.Labels.Font)
                                  .ToSize().Width
                               }.Max() + 3 * computeSize.Height;
      }
    }

    #region IRenderLabel Members
    /// <summary>
    /// Returns the text for one chart label, chosen by the RENDER_KEYWORD entry in the context. Any
    /// keyword that is missing or not handled gives an empty string.
    /// </summary>
    string IRenderLabel.ToString(Hashtable context)
    {
      string keyword = context["RENDER_KEYWORD"] as string;
      if (string.IsNullOrWhiteSpace(keyword))
      {
        return string.Empty;
      }

      var itemLabel = context["ITEM_LABEL"] as string;
      // Item labels are data column names, matched without regard to case and turned into
      // translated captions. A name that matches none of them gets no caption.
      if ((keyword == "X_AXIS_CHART_ITEM_LABEL") && !string.IsNullOrWhiteSpace(itemLabel))
      {
        if (itemLabel.Equals(FinancialSummaryEntity.ProducedAmount, StringComparison.OrdinalIgnoreCase))
        {
          return PortletStrings.HistoryInfolet_Produced;
        }
        if (itemLabel.Equals(FinancialSummaryEntity.InvoicedAmount, StringComparison.OrdinalIgnoreCase))
        {
          return PortletStrings.HistoryInfolet_Invoiced;
        }
        if (itemLabel.Equals(FinancialSummaryEntity.AdjustedAmount, StringComparison.OrdinalIgnoreCase))
        {
          return PortletStrings.HistoryInfolet_Adjusted;
        }
        if (itemLabel.Equals(FinancialSummaryEntity.CollectedAmount, StringComparison.OrdinalIgnoreCase))
        {
          return PortletStrings.HistoryInfolet_Collected;
        }
        return string.Empty;
      }
      if (keyword == "X_AXIS_DATE_SERIES_LABEL")
      {
        // The series label is the row's lower date, so the value must be a DateTime. The lookup
        // relies on Instance_Completed having already set _facadeView.
        var lowerDate = (DateTime) context["SERIES_LABEL"];
        // Table.Select searches the whole copied table and ignores the view's RowFilter, which is
        // why the calendar-year condition is repeated here.
        var rows = _facadeView.Table.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} = {3}", 
                                                          FinancialSummaryEntity.LowerDate, 
                                                          lowerDate, 
                                                          FinancialSummaryEntity.RangeDescription, 
                                                          "calendar year"));

        if (rows.Length >= 1)
        {
          var upperDate = (DateTime) rows[0][FinancialSummaryEntity.UpperDate];
          // One day is subtracted from the upper date, so a range whose upper bound is the first
          // day of a year is labelled with the last day of the year before.
          upperDate = upperDate.AddDays(-1);
          return upperDate.ToString("d", Formatter.CurrentCulture);
        }
        return string.Empty;
      }
      if ((keyword == "TOOLTIP") || (keyword == "Y_AXIS_CHART_ITEM_LABEL"))
      {
        // For tooltips and value-axis labels, a null data value falls through to an empty string.
        // Any other value is shown as currency in the current culture.
        var dataValue = (double?) context["DATA_VALUE"];
        if (dataValue != null)
        {
          return Formatter.FormatCurrency((decimal) dataValue.Value, Formatter.CurrentCulture, null);
        }
      }

      return string.Empty;
    }

    #endregion
  }
}
