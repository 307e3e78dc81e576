namespace TelveTro.Practice.Presentation.File.Export.GL
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using TelveTro.Common.Controls;
    using TelveTro.Common.Controls.IUI;
    using TelveTro.Practice.Resources;

    [Screen("Export Journal Entries", null, "tbd", true, true, true)]
    public class ExportGLEntryScreen : ApplicationScreenBase
    {
        private IContainer components = null;
        private ExportGLEntryView _exportGLEntryView;
        private OutlookNavPaneHeaderLabel outlookNavPaneHeaderLabel1;
        private Panel panel1;

        public ExportGLEntryScreen()
        {
            InitializeComponent();
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            Text = Strings.ExportGLEntryScreen_Export_Journal_Entries;
            outlookNavPaneHeaderLabel1.Text = Strings.ExportGLEntryScreen_Export_Journal_Entries;
            AutoScrollMinSize = new System.Drawing.Size(
                _exportGLEntryView.PreferredSize.Width,
                _exportGLEntryView.PreferredSize.Height);
        }

        public override void RefreshData()
        {
            _exportGLEntryView.LoadView();

            base.RefreshData();
        }

        protected override void OnShowScreen()
        {
            _exportGLEntryView.LoadView();
            base.OnShowScreen();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region (Designer Generated Code)

        private void InitializeComponent()
        {
            var exportglentrypresenter1 = new ExportGLEntryPresenter();
            this.outlookNavPaneHeaderLabel1 = new TelveTro.Common.Controls.OutlookNavPaneHeaderLabel();
            this.panel1 = new System.Windows.Forms.Panel();
            this._exportGLEntryView = new TelveTro.Practice.Presentation.File.Export.GL.ExportGLEntryView();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            //
            // outlookNavPaneHeaderLabel1
            //
            this.outlookNavPaneHeaderLabel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.outlookNavPaneHeaderLabel1.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.outlookNavPaneHeaderLabel1.ForeColor = System.Drawing.Color.White;
            this.outlookNavPaneHeaderLabel1.Location = new System.Drawing.Point(0, 0);
            this.outlookNavPaneHeaderLabel1.Margin = new System.Windows.Forms.Padding(0);
            this.outlookNavPaneHeaderLabel1.Name = "outlookNavPaneHeaderLabel1";
            this.outlookNavPaneHeaderLabel1.Size = new System.Drawing.Size(734, 27);
            this.outlookNavPaneHeaderLabel1.TabIndex = 1;
            //
            // panel1
            //
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.outlookNavPaneHeaderLabel1);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(734, 27);
            this.panel1.TabIndex = 1;
            //
            // _exportGLEntryView
            //
            this._exportGLEntryView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._exportGLEntryView.BackColor = System.Drawing.SystemColors.Control;
            this._exportGLEntryView.Location = new System.Drawing.Point(0, 30);
            this._exportGLEntryView.Name = "_exportGLEntryView";
            exportglentrypresenter1.ParentPresenter = null;
            exportglentrypresenter1.SmartPart = null;
            exportglentrypresenter1.View = this._exportGLEntryView;
            exportglentrypresenter1.WorkItem = null;
            this._exportGLEntryView.Presenter = exportglentrypresenter1;
            this._exportGLEntryView.ShowSmartGridsDisabledNonEditMode = false;
            this._exportGLEntryView.Size = new System.Drawing.Size(734, 544);
            this._exportGLEntryView.TabIndex = 0;
            //
            // ExportGLEntryScreen
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._exportGLEntryView);
            this.Name = "ExportGLEntryScreen";
            this.Size = new System.Drawing.Size(734, 574);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion (Designer Generated Code)
    }
}
