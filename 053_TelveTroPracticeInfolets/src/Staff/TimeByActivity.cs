/*
 * Shows the signed-in staff member's time by activity as a stacked bar chart, and opens a matching
 * report when the header is clicked. RefreshData loads the facade for the current staff key, keeps
 * only rows with non-zero units sorted by activity description, and binds them to the chart. The
 * facade's LatestSheetDate sets the chart's bottom title and the date filter of the report, which
 * AddReportRequest builds. PerformTranslation reapplies translated texts. A static handler
 * restyles the chart's message when the bound data cannot be charted.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Collections;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Resources;
using Infragistics.UltraChart.Shared.Events;
using Infragistics.Win.UltraWinChart;
using Infragistics.Win.UltraWinGrid;
using Infragistics.UltraChart.Shared.Styles;
using Infragistics.UltraChart.Resources.Appearance;
using Infragistics.UltraChart.Core.Primitives;

namespace TelveTro.Practice.Infolets.Staff
{
    [Portlet]
    public class TimeByActivity : PortletBase
    {

        private System.ComponentModel.Container components = null;
        /// <summary>
        /// The facade is both the chart's data table and the holder of LatestSheetDate.
        /// DateTime.MinValue there means no sheet date is known, so every use of the date checks
        /// for it first.
        /// </summary>
        private readonly TimeByActivityPortletFacade _facade;
        private UltraChart _timeByActivityChart;

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
            Infragistics.UltraChart.Resources.Appearance.View3DAppearance view3DAppearance1 = new Infragistics.UltraChart.Resources.Appearance.View3DAppearance();
            this._timeByActivityChart = new Infragistics.Win.UltraWinChart.UltraChart();
            ((System.ComponentModel.ISupportInitialize)(this._timeByActivityChart)).BeginInit();
            this.SuspendLayout();
            // 
            // _timeByActivityChart
            // 
            this._timeByActivityChart.ChartType = Infragistics.UltraChart.Shared.Styles.ChartType.StackBarChart;
            this._timeByActivityChart.Axis.X.Labels.Flip = false;
            this._timeByActivityChart.Axis.X.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this._timeByActivityChart.Axis.X.Labels.ItemFormatString = "<DATA_VALUE:00.00>";
            this._timeByActivityChart.Axis.X.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this._timeByActivityChart.Axis.X.Labels.OrientationAngle = 0;
            this._timeByActivityChart.Axis.X.Labels.SeriesLabels.Flip = false;
            this._timeByActivityChart.Axis.X.Labels.SeriesLabels.FormatString = "";
            this._timeByActivityChart.Axis.X.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this._timeByActivityChart.Axis.X.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this._timeByActivityChart.Axis.X.Labels.SeriesLabels.OrientationAngle = 0;
            this._timeByActivityChart.Axis.X.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this._timeByActivityChart.Axis.X.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this._timeByActivityChart.Axis.X.MajorGridLines.AlphaLevel = ((byte)(255));
            this._timeByActivityChart.Axis.X.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this._timeByActivityChart.Axis.X.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this._timeByActivityChart.Axis.X.MajorGridLines.Thickness = 1;
            this._timeByActivityChart.Axis.X.MajorGridLines.Visible = true;
            this._timeByActivityChart.Axis.X.MinorGridLines.AlphaLevel = ((byte)(255));
            this._timeByActivityChart.Axis.X.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this._timeByActivityChart.Axis.X.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this._timeByActivityChart.Axis.X.MinorGridLines.Thickness = 1;
            this._timeByActivityChart.Axis.X.MinorGridLines.Visible = false;
            this._timeByActivityChart.Axis.X.ScrollScale.Height = 10;
            this._timeByActivityChart.Axis.X.ScrollScale.Visible = false;
            this._timeByActivityChart.Axis.X.ScrollScale.Width = 15;
            this._timeByActivityChart.Axis.X.TickmarkInterval = 0D;
            this._timeByActivityChart.Axis.X.Visible = false;
            this._timeByActivityChart.Axis.X2.Labels.Flip = false;
            this._timeByActivityChart.Axis.X2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this._timeByActivityChart.Axis.X2.Labels.ItemFormatString = "<DATA_VALUE:00.00>";
            this._timeByActivityChart.Axis.X2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this._timeByActivityChart.Axis.X2.Labels.OrientationAngle = 0;
            this._timeByActivityChart.Axis.X2.Labels.SeriesLabels.Flip = false;
            this._timeByActivityChart.Axis.X2.Labels.SeriesLabels.FormatString = "";
            this._timeByActivityChart.Axis.X2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this._timeByActivityChart.Axis.X2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this._timeByActivityChart.Axis.X2.Labels.SeriesLabels.OrientationAngle = 0;
            this._timeByActivityChart.Axis.X2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this._timeByActivityChart.Axis.X2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this._timeByActivityChart.Axis.X2.MajorGridLines.AlphaLevel = ((byte)(255));
            this._timeByActivityChart.Axis.X2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this._timeByActivityChart.Axis.X2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this._timeByActivityChart.Axis.X2.MajorGridLines.Thickness = 1;
            this._timeByActivityChart.Axis.X2.MajorGridLines.Visible = true;
            this._timeByActivityChart.Axis.X2.MinorGridLines.AlphaLevel = ((byte)(255));
            this._timeByActivityChart.Axis.X2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this._timeByActivityChart.Axis.X2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this._timeByActivityChart.Axis.X2.MinorGridLines.Thickness = 1;
            this._timeByActivityChart.Axis.X2.MinorGridLines.Visible = false;
            this._timeByActivityChart.Axis.X2.ScrollScale.Height = 10;
            this._timeByActivityChart.Axis.X2.ScrollScale.Visible = false;
            this._timeByActivityChart.Axis.X2.ScrollScale.Width = 15;
            this._timeByActivityChart.Axis.X2.TickmarkInterval = 0D;
            this._timeByActivityChart.Axis.X2.Visible = false;
            this._timeByActivityChart.Axis.Y.Labels.Flip = false;
            this._timeByActivityChart.Axis.Y.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this._timeByActivityChart.Axis.Y.Labels.ItemFormatString = "<DATA_VALUE:00.00>";
            this._timeByActivityChart.Axis.Y.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this._timeByActivityChart.Axis.Y.Labels.OrientationAngle = 0;
            this._timeByActivityChart.Axis.Y.Labels.SeriesLabels.Flip = false;
            this._timeByActivityChart.Axis.Y.Labels.SeriesLabels.FormatString = "";
            this._timeByActivityChart.Axis.Y.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this._timeByActivityChart.Axis.Y.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this._timeByActivityChart.Axis.Y.Labels.SeriesLabels.OrientationAngle = 0;
            this._timeByActivityChart.Axis.Y.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this._timeByActivityChart.Axis.Y.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this._timeByActivityChart.Axis.Y.MajorGridLines.AlphaLevel = ((byte)(255));
            this._timeByActivityChart.Axis.Y.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this._timeByActivityChart.Axis.Y.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this._timeByActivityChart.Axis.Y.MajorGridLines.Thickness = 1;
            this._timeByActivityChart.Axis.Y.MajorGridLines.Visible = true;
            this._timeByActivityChart.Axis.Y.MinorGridLines.AlphaLevel = ((byte)(255));
            this._timeByActivityChart.Axis.Y.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this._timeByActivityChart.Axis.Y.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this._timeByActivityChart.Axis.Y.MinorGridLines.Thickness = 1;
            this._timeByActivityChart.Axis.Y.MinorGridLines.Visible = false;
            this._timeByActivityChart.Axis.Y.ScrollScale.Height = 10;
            this._timeByActivityChart.Axis.Y.ScrollScale.Visible = false;
            this._timeByActivityChart.Axis.Y.ScrollScale.Width = 15;
            this._timeByActivityChart.Axis.Y.TickmarkInterval = 0D;
            this._timeByActivityChart.Axis.Y.Visible = false;
            this._timeByActivityChart.Axis.Y2.Labels.Flip = false;
            this._timeByActivityChart.Axis.Y2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this._timeByActivityChart.Axis.Y2.Labels.ItemFormatString = "<DATA_VALUE:00.00>";
            this._timeByActivityChart.Axis.Y2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this._timeByActivityChart.Axis.Y2.Labels.OrientationAngle = 0;
            this._timeByActivityChart.Axis.Y2.Labels.SeriesLabels.Flip = false;
            this._timeByActivityChart.Axis.Y2.Labels.SeriesLabels.FormatString = "";
            this._timeByActivityChart.Axis.Y2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this._timeByActivityChart.Axis.Y2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this._timeByActivityChart.Axis.Y2.Labels.SeriesLabels.OrientationAngle = 0;
            this._timeByActivityChart.Axis.Y2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this._timeByActivityChart.Axis.Y2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this._timeByActivityChart.Axis.Y2.MajorGridLines.AlphaLevel = ((byte)(255));
            this._timeByActivityChart.Axis.Y2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this._timeByActivityChart.Axis.Y2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this._timeByActivityChart.Axis.Y2.MajorGridLines.Thickness = 1;
            this._timeByActivityChart.Axis.Y2.MajorGridLines.Visible = true;
            this._timeByActivityChart.Axis.Y2.MinorGridLines.AlphaLevel = ((byte)(255));
            this._timeByActivityChart.Axis.Y2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this._timeByActivityChart.Axis.Y2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this._timeByActivityChart.Axis.Y2.MinorGridLines.Thickness = 1;
            this._timeByActivityChart.Axis.Y2.MinorGridLines.Visible = false;
            this._timeByActivityChart.Axis.Y2.ScrollScale.Height = 10;
            this._timeByActivityChart.Axis.Y2.ScrollScale.Visible = false;
            this._timeByActivityChart.Axis.Y2.ScrollScale.Width = 15;
            this._timeByActivityChart.Axis.Y2.TickmarkInterval = 0D;
            this._timeByActivityChart.Axis.Y2.Visible = false;
            this._timeByActivityChart.Axis.Z.Labels.Flip = false;
            this._timeByActivityChart.Axis.Z.Labels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this._timeByActivityChart.Axis.Z.Labels.ItemFormatString = "<DATA_VALUE:00.00>";
            this._timeByActivityChart.Axis.Z.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this._timeByActivityChart.Axis.Z.Labels.OrientationAngle = 0;
            this._timeByActivityChart.Axis.Z.Labels.SeriesLabels.Flip = false;
            this._timeByActivityChart.Axis.Z.Labels.SeriesLabels.FormatString = "";
            this._timeByActivityChart.Axis.Z.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Far;
            this._timeByActivityChart.Axis.Z.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this._timeByActivityChart.Axis.Z.Labels.SeriesLabels.OrientationAngle = 0;
            this._timeByActivityChart.Axis.Z.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this._timeByActivityChart.Axis.Z.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this._timeByActivityChart.Axis.Z.MajorGridLines.AlphaLevel = ((byte)(255));
            this._timeByActivityChart.Axis.Z.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this._timeByActivityChart.Axis.Z.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this._timeByActivityChart.Axis.Z.MajorGridLines.Thickness = 1;
            this._timeByActivityChart.Axis.Z.MajorGridLines.Visible = true;
            this._timeByActivityChart.Axis.Z.MinorGridLines.AlphaLevel = ((byte)(255));
            this._timeByActivityChart.Axis.Z.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this._timeByActivityChart.Axis.Z.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this._timeByActivityChart.Axis.Z.MinorGridLines.Thickness = 1;
            this._timeByActivityChart.Axis.Z.MinorGridLines.Visible = false;
            this._timeByActivityChart.Axis.Z.ScrollScale.Height = 10;
            this._timeByActivityChart.Axis.Z.ScrollScale.Visible = false;
            this._timeByActivityChart.Axis.Z.ScrollScale.Width = 15;
            this._timeByActivityChart.Axis.Z.TickmarkInterval = 0D;
            this._timeByActivityChart.Axis.Z.Visible = false;
            this._timeByActivityChart.Axis.Z2.Labels.Flip = false;
            this._timeByActivityChart.Axis.Z2.Labels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this._timeByActivityChart.Axis.Z2.Labels.ItemFormatString = "";
            this._timeByActivityChart.Axis.Z2.Labels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this._timeByActivityChart.Axis.Z2.Labels.OrientationAngle = 0;
            this._timeByActivityChart.Axis.Z2.Labels.SeriesLabels.Flip = false;
            this._timeByActivityChart.Axis.Z2.Labels.SeriesLabels.HorizontalAlign = System.Drawing.StringAlignment.Near;
            this._timeByActivityChart.Axis.Z2.Labels.SeriesLabels.Orientation = Infragistics.UltraChart.Shared.Styles.TextOrientation.VerticalLeftFacing;
            this._timeByActivityChart.Axis.Z2.Labels.SeriesLabels.OrientationAngle = 0;
            this._timeByActivityChart.Axis.Z2.Labels.SeriesLabels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this._timeByActivityChart.Axis.Z2.Labels.VerticalAlign = System.Drawing.StringAlignment.Center;
            this._timeByActivityChart.Axis.Z2.MajorGridLines.AlphaLevel = ((byte)(255));
            this._timeByActivityChart.Axis.Z2.MajorGridLines.Color = System.Drawing.Color.Gainsboro;
            this._timeByActivityChart.Axis.Z2.MajorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this._timeByActivityChart.Axis.Z2.MajorGridLines.Thickness = 1;
            this._timeByActivityChart.Axis.Z2.MajorGridLines.Visible = true;
            this._timeByActivityChart.Axis.Z2.MinorGridLines.AlphaLevel = ((byte)(255));
            this._timeByActivityChart.Axis.Z2.MinorGridLines.Color = System.Drawing.Color.LightGray;
            this._timeByActivityChart.Axis.Z2.MinorGridLines.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Dot;
            this._timeByActivityChart.Axis.Z2.MinorGridLines.Thickness = 1;
            this._timeByActivityChart.Axis.Z2.MinorGridLines.Visible = false;
            this._timeByActivityChart.Axis.Z2.ScrollScale.Height = 10;
            this._timeByActivityChart.Axis.Z2.ScrollScale.Visible = false;
            this._timeByActivityChart.Axis.Z2.ScrollScale.Width = 15;
            this._timeByActivityChart.Axis.Z2.TickmarkInterval = 0D;
            this._timeByActivityChart.Axis.Z2.Visible = false;
            this._timeByActivityChart.Border.CornerRadius = 5;
            this._timeByActivityChart.ColorModel.AlphaLevel = ((byte)(250));
            this._timeByActivityChart.ColorModel.ColorBegin = System.Drawing.Color.Red;
            this._timeByActivityChart.ColorModel.ModelStyle = Infragistics.UltraChart.Shared.Styles.ColorModels.Custom;
            this._timeByActivityChart.ColorModel.Scaling = Infragistics.UltraChart.Shared.Styles.ColorScaling.LogN2;
            this._timeByActivityChart.Data.EmptyStyle.LineStyle.DrawStyle = Infragistics.UltraChart.Shared.Styles.LineDrawStyle.Solid;
            this._timeByActivityChart.Data.EmptyStyle.LineStyle.EndStyle = Infragistics.UltraChart.Shared.Styles.LineCapStyle.Flat;
            this._timeByActivityChart.Data.EmptyStyle.LineStyle.MidPointAnchors = false;
            this._timeByActivityChart.Data.EmptyStyle.LineStyle.StartStyle = Infragistics.UltraChart.Shared.Styles.LineCapStyle.Flat;
            this._timeByActivityChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this._timeByActivityChart.ForeColor = System.Drawing.SystemColors.ControlText;
            this._timeByActivityChart.Legend.Location = Infragistics.UltraChart.Shared.Styles.LegendLocation.Top;
            this._timeByActivityChart.Legend.Visible = true;
            this._timeByActivityChart.Location = new System.Drawing.Point(0, 0);
            this._timeByActivityChart.Name = "_timeByActivityChart";
            this._timeByActivityChart.Size = new System.Drawing.Size(696, 328);
            this._timeByActivityChart.TabIndex = 0;
            this._timeByActivityChart.Tooltips.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.8F);
            this._timeByActivityChart.Tooltips.UseControl = false;
            this._timeByActivityChart.Tooltips.FormatString = "<ITEM_LABEL> <DATA_VALUE:0.00>";
            view3DAppearance1.XRotation = 59.40001F;
            view3DAppearance1.YRotation = -332.4003F;
            this._timeByActivityChart.Transform3D = view3DAppearance1;
            this.Controls.Add(this._timeByActivityChart);
            this.Name = "TimeByActivity";
            this.Size = new System.Drawing.Size(696, 328);
            this.Controls.SetChildIndex(this._timeByActivityChart, 0);
            ((System.ComponentModel.ISupportInitialize)(this._timeByActivityChart)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        public TimeByActivity() : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
            // Set after InitializeComponent so the chart exists. PerformTranslation sets it again
            // so the text follows a language change.
            _timeByActivityChart.EmptyChartText = PortletStrings.TimeByActivityPortlet_NoData;
            _facade = new TimeByActivityPortletFacade();
        }

        public static string PortletName
        {
            // Uses the glossary's singular term for a timesheet in the name, so a custom term
            // shows up in the portlet title.
            get { return Common.StringFormatter.Format(Strings.TimeByActivityPortlet_PortletName, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Timesheet_Single).Singular); }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // The handler is static, so subscribing does not keep a reference to this instance.
            _timeByActivityChart.InvalidDataReceived += new ChartDataInvalidEventHandler(timeByActivityChart_InvalidDataReceived);
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            // Leaves the title unchanged when no sheet date is loaded, instead of formatting
            // DateTime.MinValue.
            if (_facade.LatestSheetDate != DateTime.MinValue)
                _timeByActivityChart.TitleBottom.Text = Common.StringFormatter.Format(PortletStrings.TimeByActivityPortlet_ChartTitleBottom, _facade.LatestSheetDate.ToString("d", Common.Formatter.CurrentCulture));

            _timeByActivityChart.EmptyChartText = PortletStrings.TimeByActivityPortlet_NoData;
        }

        public static bool IsAvailable
        {
            get
            {
                return true;
            }
        }

        public static Hashtable ContextPrivileges
        {
            get
            {
                // Only the "Staff" context is listed, and viewing there needs the time-by-activity
                // staff dashboard privilege.
                var ht = new Hashtable
                {
                    ["Staff"] = Privileges.CSP_View_StaffDash_TimeByAct,
                };
                return ht;
            }
        }

        public override void HeaderClickAction()
        {
            base.HeaderClickAction();

            // The report is offered only when a sheet date exists, because AddReportRequest
            // filters on that date.
            if (_facade.LatestSheetDate != DateTime.MinValue)
            {
                // AddReportRequest is passed as a callback, which receives the report format row
                // and the request table to fill.
                ReportRequestBuilder.DisplayReportPreviewerForPortlet( this, PracticeSchema.TableModules.ReportDefinition.TimeExpenseJournalGuid, AddReportRequest);
            }
        }

        public override void RefreshData()
        {
            base.RefreshData();
            int staffKey = ServiceManager.CurrentAuthorization.StaffKey;
            _facade.Load(staffKey);

            // The filter drops rows with zero units. For example, rows with 0.00 and 3.50 units
            // leave just the 3.50 row, and the remaining rows are sorted alphabetically by
            // activity.
            DataView dv = new DataView(_facade, "TotalUnits <> 0.00", "ActivityDescription ASC", DataViewRowState.CurrentRows);

            //if there is no data for the latest day then make sure we don't show 'data unavailable' message
            if (dv.Count == 0)
            {
                // The early return also skips the title update, so the bottom title keeps whatever
                // text it had before.
                _timeByActivityChart.DataSource = null;
                return;
            }

            _timeByActivityChart.DataSource = dv;
            _timeByActivityChart.DataMember = "TimeByActivity";
            _timeByActivityChart.DataBind();

            if (_facade.LatestSheetDate != DateTime.MinValue)
                _timeByActivityChart.TitleBottom.Text = Common.StringFormatter.Format(PortletStrings.TimeByActivityPortlet_ChartTitleBottom, _facade.LatestSheetDate.ToString("d", Common.Formatter.CurrentCulture));
        }

        private void AddReportRequest(DataRow reportFormat, DataTable reportRequests)
        {
            //get the proper month range
            int staffKey = ServiceManager.CurrentAuthorization.StaffKey;
            DateTime startDate;
            DateTime endDate;
            // Both range bounds come from the latest sheet date and the staff key. They set the
            // report's period, while the source data below is narrowed to the single latest date.
            Utilities.GetMinMaxEntryDates(_facade.LatestSheetDate, staffKey, out startDate, out endDate);

            PracticeSchema.Reports.Variables.Data.UserReportOptions reportOptions = ReportRequestBuilder.CreateUserReportOptions(reportFormat, startDate, endDate);
            // Top-level groups are by activity and detail rows by sheet date, matching how the
            // chart splits its bars.
            reportOptions.ReportGroups[0].SetGroupByDescription("Sheet Entry activity(Sheet Entry)");
            reportOptions.DetailGroup.SetGroupByDate("Sheet Entry sheet date(Sheet Entry)");

            PracticeSchema.Reports.Variables.Data.ReportSourceData sourceData = new PracticeSchema.Reports.Variables.Data.ReportSourceData();
            // Both filters match the chart's data: this staff member and the latest sheet date
            // only.
            sourceData.AddFilterForKey("Key(Sheet Entry staff(Sheet Entry))", staffKey);
            sourceData.AddFilterForDate("Sheet Entry sheet date(Sheet Entry)", _facade.LatestSheetDate);

            ReportRequestBuilder.AddRequestForPortletOrScreen(reportRequests, reportFormat, sourceData, reportOptions);
        }

        private static void timeByActivityChart_InvalidDataReceived(object sender, ChartDataInvalidEventArgs e)
        {
            // Best-fit sizing is turned off so the fixed 10-point black Arial font below takes
            // effect, with the label centered both ways.
            e.LabelStyle.FontSizeBestFit = false;
            System.Drawing.Font fnt = new System.Drawing.Font("Arial", 10);
            e.LabelStyle.Font = fnt;
            e.LabelStyle.FontColor = Color.Black;
            e.LabelStyle.HorizontalAlign = StringAlignment.Center;
            e.LabelStyle.VerticalAlign = StringAlignment.Center;
        }
    }
}
