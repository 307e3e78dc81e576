/*
 * A setup screen for engagement categories, built on a grouping setup control docked to fill the
 * screen. The constructor turns on the control's invoice description display. The business entity
 * is bound lazily on show to the shared EngagementTypeEntity instance. Both the base setup screen
 * hooks return the same control.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls.IUI;
using TelveTro.Practice.Presentation;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// <para>Title: Easy Street Practice™ Engagement Category Screen</para> 
    /// <para>Description: Setup screen for unique Engagement Categories</para> 
    /// <para>Created: May 13, 2024</para>
    /// </summary>
    [Screen("Engagement Category Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
    public class EngagementCategorySetupScreen : PracticeSetupScreen
    {
        private System.ComponentModel.IContainer components;
        private GroupingSetupControl _groupingSetupControl;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._groupingSetupControl = new TelveTro.Practice.Presentation.Setup.GroupingSetupControl();
            this.SuspendLayout();
            // 
            // _groupingSetupControl
            // 
            this._groupingSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._groupingSetupControl.Location = new System.Drawing.Point(0, 0);
            this._groupingSetupControl.Name = "_groupingSetupControl";
            this._groupingSetupControl.Size = new System.Drawing.Size(768, 424);
            this._groupingSetupControl.TabIndex = 0;
            // 
            // EngagementCategorySetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupingSetupControl);
            this.Name = "EngagementCategorySetupScreen";
            this.Size = new System.Drawing.Size(786, 458);
            this.ResumeLayout(false);

        }
        #endregion

        public EngagementCategorySetupScreen()
        {
			InitializeComponent();

            // Set after InitializeComponent so it applies to the control the designer code just
            // created; the designer code itself does not set this flag.
            _groupingSetupControl.DisplayInvoiceDescription = true;
        }

        /// <summary>
        /// Returns the same control as SetupScreenControl.
        /// </summary>
        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _groupingSetupControl;
        }

        #region Overrides
        protected override ISetupScreenControl SetupScreenControl
        {
            get { return _groupingSetupControl; }
        }

        protected override void OnShowScreen()
        {
            // Neither the constructor nor the designer code assigns BusinessEntity, so the first
            // show binds EngagementTypeEntity.Instance; on later shows an entity that is already
            // set is kept.
            if (_groupingSetupControl.BusinessEntity == null)
            {
                _groupingSetupControl.BusinessEntity = EngagementTypeEntity.Instance;
            }

            base.OnShowScreen();
        }
        #endregion
    }
}
