/*
 * Hosts an ExportStaffView under a header label. InitializeComponent builds the view and a
 * presenter; assigning the view to the presenter initializes it there. Showing or refreshing the
 * screen asks the view to load, and translation fills the header and window title using the
 * glossary's plural staff term.
 */
using System.ComponentModel;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Presentation.File.Export.Staff
{
	[Screen("Export <Staff>", null, "tbd", true, true, true)]	 
	public class ExportStaffScreen : ApplicationScreenBase
	{
		public ExportStaffScreen()
		{
			InitializeComponent();
		}

		#region ScreenBase Members

		public override void RefreshData()
		{
			// Loads the view before the base refresh runs.
			_ExportStaffView.LoadView();
			base.RefreshData();
		}

		protected override void OnShowScreen()
		{
			_ExportStaffView.LoadView();
			base.OnShowScreen();
		}

		#endregion

        #region Translate

        public override void PerformTranslation()
        {
            // The header text uses the glossary's plural term, so a custom name for staff appears
            // in the title.
            _headerLabel.Text = StringFormatter.Format(Practice.Resources.Strings.ExportStaffScreen_ExportTo,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Plural);
		    // The window title mirrors the header text.
		    this.Text = _headerLabel.Text;

			_ExportStaffView.PerformTranslation();
            base.PerformTranslation();
        }

        #endregion

        #region Members
		
        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// The presenter is built without a Service here; setting View inside the initializer runs
        /// the presenter's Initialize before the view is sized.
        /// </summary>
        private void InitializeComponent()
        {
            this._headerLabel = new TelveTro.Common.Controls.OutlookNavPaneHeaderLabel();
            this._ExportStaffView = new ExportStaffView();
            this.panel1 = new System.Windows.Forms.Panel();

            this.panel1.SuspendLayout();
            this.SuspendLayout();

            // 
            // _ExportStaffView
            // 
            this._ExportStaffView.AllowExport = true;
            this._ExportStaffView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._ExportStaffView.BackColor = System.Drawing.SystemColors.Control;
            this._ExportStaffView.Location = new System.Drawing.Point(0, 30);
            this._ExportStaffView.Name = "_ExportStaffView";

            var presenter = new ExportStaffPresenter
            {
                ParentPresenter = null,
                SmartPart = null,
                View = this._ExportStaffView,
                WorkItem = null
            };
            this._ExportStaffView.Presenter = presenter;
            this._ExportStaffView.ShowSmartGridsDisabledNonEditMode = false;

            this._ExportStaffView.Size = new System.Drawing.Size(734, 544);
            this._ExportStaffView.TabIndex = 0;
            // 
            // _headerLabel
            // 
            this._headerLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._headerLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point,
                ((byte) (0)));
            this._headerLabel.ForeColor = System.Drawing.Color.White;
            this._headerLabel.Location = new System.Drawing.Point(0, 0);
            this._headerLabel.Margin = new System.Windows.Forms.Padding(0);
            this._headerLabel.Name = "_headerLabel";
            this._headerLabel.Size = new System.Drawing.Size(734, 27);
            this._headerLabel.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left
                                | System.Windows.Forms.AnchorStyles.Right;
            this.panel1.Controls.Add(this._headerLabel);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(734, 27);
            this.panel1.TabIndex = 1;
            // 
            // ExportStaffScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this._ExportStaffView);
            this.Name = "ExportStaffScreen";
            this.Size = new System.Drawing.Size(734, 574);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
		private OutlookNavPaneHeaderLabel _headerLabel;
		private System.Windows.Forms.Panel panel1;
		#endregion

		#region Data
        private ExportStaffView _ExportStaffView;
		private IContainer components;

		#endregion
	}
}
