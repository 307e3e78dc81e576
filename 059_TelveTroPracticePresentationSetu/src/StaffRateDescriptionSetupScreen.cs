/*
 * Shows a grouping setup control filling the screen and hands that one instance to the
 * PracticeSetupScreen base through both ScreensDoubleSetupControl and SetupScreenControl. On show,
 * the control receives the BillingRateTypeEntity singleton if it has none, before the base show
 * handling runs.
 */
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;

using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// This screen contains the UI for creating and editing Staff Rate
    /// Descriptions.
    /// </summary>
    [Screen("Staff Rate Description Setup Screen", typeof (SetupLinkInfo), "tbd", false, true, true)]
    public class StaffRateDescriptionSetupScreen : PracticeSetupScreen
    {
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Created in InitializeComponent and returned by both overrides below.
        /// </summary>
        private GroupingSetupControl _groupingSetupControl;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Docks the control to fill the screen and adds it to Controls, with layout suspended
        /// while the properties are set.
        /// </summary>
        private void InitializeComponent()
        {
            this._groupingSetupControl = new GroupingSetupControl();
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
            // StaffRateDescriptionSetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupingSetupControl);
            this.Name = "StaffRateDescriptionSetupScreen";
            this.Size = new System.Drawing.Size(786, 458);
            this.ResumeLayout(false);
        }
        #endregion

        public StaffRateDescriptionSetupScreen()
        {
            InitializeComponent();
        }

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return this._groupingSetupControl;
        }

        protected override ISetupScreenControl SetupScreenControl
        {
            get { return _groupingSetupControl; }
        }

        protected override void OnShowScreen()
        {
            // The entity used here is the billing rate type singleton, and it is set only when the
            // control has no entity, so an existing one survives repeated shows.
            if (_groupingSetupControl.BusinessEntity == null)
            {
                _groupingSetupControl.BusinessEntity = BillingRateTypeEntity.Instance;
            }

            // Called after the entity check, so the base sees a control with its entity set.
            base.OnShowScreen();
        }
    }
}
