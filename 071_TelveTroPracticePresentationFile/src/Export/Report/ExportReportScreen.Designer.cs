namespace TelveTro.Practice.Presentation.File.Export.Report
{
    using System.Windows.Forms;
    using TelveTro.Common.Controls;
    using TelveTro.Common.Controls.IUI;
    using TelveTro.Practice.Resources;

    [Screen("Export Custom Formats", null, "tbd", true, true, true)]
    public class ExportReportScreen : ApplicationScreenBase
    {
        private ExportReportView _exportView;
        private OutlookNavPaneHeaderLabel _headerLabel;
        private Panel panel1;

        public ExportReportScreen()
        {
            InitializeComponent();
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            _headerLabel.Text = Strings.ExportReportScreen_ExportCustomFormats;
            _exportView.PerformTranslation();
        }

        public override void RefreshData()
        {
            _exportView.LoadView();
            _exportView.TranslateTreeView();

            base.RefreshData();
        }

        protected override void OnShowScreen()
        {
            _exportView.LoadView();
            base.OnShowScreen();
        }

        protected override void OnScreenChange(ScreenChangeEventArgs e)
        {
            _exportView.ClearTreeView();
            base.OnScreenChange(e);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #region (Designer Generated Code)

        private void InitializeComponent()
        {
            var exportreportpresenter1 = new ExportReportPresenter();
            _exportView = new ExportReportView();
            _headerLabel = new OutlookNavPaneHeaderLabel();
            panel1 = new Panel();
            panel1.SuspendLayout();
            SuspendLayout();
            //
            // _exportView
            //
            _exportView.AllowExport = false;
            _exportView.Anchor = (((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            _exportView.BackColor = System.Drawing.SystemColors.Control;
            _exportView.Location = new System.Drawing.Point(0, 30);
            _exportView.Name = "_exportView";
            exportreportpresenter1.DataService = null;
            exportreportpresenter1.ParentPresenter = null;
            exportreportpresenter1.SmartPart = null;
            exportreportpresenter1.View = _exportView;
            exportreportpresenter1.WorkItem = null;
            _exportView.Presenter = exportreportpresenter1;
            _exportView.Size = new System.Drawing.Size(734, 544);
            _exportView.TabIndex = 0;
            _exportView.UserPrivileges = null;
            //
            // _headerLabel
            //
            _headerLabel.Dock = DockStyle.Top;
            _headerLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _headerLabel.ForeColor = System.Drawing.Color.White;
            _headerLabel.Location = new System.Drawing.Point(0, 0);
            _headerLabel.Margin = new Padding(0);
            _headerLabel.Name = "_headerLabel";
            _headerLabel.Size = new System.Drawing.Size(734, 27);
            _headerLabel.TabIndex = 1;
            //
            // panel1
            //
            panel1.Anchor = (((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            panel1.Controls.Add(_headerLabel);
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Margin = new Padding(0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(734, 27);
            panel1.TabIndex = 1;
            //
            // ExportReportScreen
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panel1);
            Controls.Add(_exportView);
            Name = "ExportReportScreen";
            Size = new System.Drawing.Size(734, 574);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion (Designer Generated Code)
    }
}
