/*
 * Hosts the client export view below a header panel and passes screen-level events on to it.
 * InitializeComponent creates a presenter, assigns this view to it, which initializes the
 * presenter and hooks its events, and sets it as the view's presenter. Showing or refreshing the
 * screen asks the view to load its data. Translation sets the screen title and header from the
 * plural client glossary term, then translates the view.
 */
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Common.Controls.SmartControls.Panel;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.File.Export.Client
{
    using File = TelveTro.Common.Glossary.CustomTerm;

    [Screen("Export <Clients>", null, "tbd", true, true, true)]
    public class ExportClientScreen : ApplicationScreenBase
    {
        #region Data Member Declarations

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The presenter created in InitializeComponent is reachable only through this view's
        /// Presenter property.
        /// </summary>
        private ExportClientView _exportClientView;
        private OutlookNavPaneHeaderLabel _headerLabel;
        private System.Windows.Forms.Panel panel1;
        #endregion

        #region Constructors/Finalizers

        public ExportClientScreen()
        {
            InitializeComponent();
        }

        #endregion

        #region Overrides

        public override void RefreshData()
        {
            // The view reloads before the base refresh runs.
            _exportClientView.LoadView();
            base.RefreshData();
        }

        protected override void OnShowScreen()
        {
            _exportClientView.LoadView();
            base.OnShowScreen();
        }

        public override void PerformTranslation()
        {
            // The window text and the header label get the same string: the header format filled
            // with the plural client term.
            Text = _headerLabel.Text =
                   StringFormatter.Format(Strings.ExportClientScreen_HeaderLabelText,
                                          GlossaryTerms.Instance.GetGlossaryTerm(File.Client).Plural);

            _exportClientView.PerformTranslation();

            base.PerformTranslation();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var exportClientPresenter = new ExportClientPresenter();
            _exportClientView = new ExportClientView();
            _headerLabel = new OutlookNavPaneHeaderLabel();
            panel1 = new System.Windows.Forms.Panel();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // exportClientView
            // 
            _exportClientView.AllowExport = true;
            _exportClientView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                                                         | AnchorStyles.Left)
                                                        | AnchorStyles.Right)));
            _exportClientView.BackColor = System.Drawing.SystemColors.Control;
            _exportClientView.Location = new System.Drawing.Point(0, 30);
            _exportClientView.Name = "_exportClientView";
            exportClientPresenter.ParentPresenter = null;
            exportClientPresenter.SmartPart = null;
            exportClientPresenter.View = _exportClientView;
            exportClientPresenter.WorkItem = null;
            _exportClientView.Presenter = exportClientPresenter;
            _exportClientView.ShowSmartGridsDisabledNonEditMode = false;
            _exportClientView.Size = new System.Drawing.Size(734, 544);
            _exportClientView.TabIndex = 0;
            // 
            // _headerLabel
            // 
            _headerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            _headerLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            _headerLabel.ForeColor = System.Drawing.Color.White;
            _headerLabel.Location = new System.Drawing.Point(0, 0);
            _headerLabel.Margin = new System.Windows.Forms.Padding(0);
            _headerLabel.Name = "_headerLabel";
            _headerLabel.Size = new System.Drawing.Size(734, 27);
            _headerLabel.TabIndex = 1;
            // 
            // panel1
            // 
            panel1.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Left)
                                               | AnchorStyles.Right))));
            panel1.Controls.Add(_headerLabel);
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Margin = new System.Windows.Forms.Padding(0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(734, 27);
            panel1.TabIndex = 1;
            // 
            // ExportClientScreen
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(panel1);
            Controls.Add(_exportClientView);
            Name = "ExportClientScreen";
            Size = new System.Drawing.Size(734, 574);
            panel1.ResumeLayout(false);
            ResumeLayout(false);
        }
        #endregion
    }
}
