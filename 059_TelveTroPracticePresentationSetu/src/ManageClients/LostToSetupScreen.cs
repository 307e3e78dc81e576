/*
 * Hosts one docked GroupingSetupControl and hands it to the base screen through
 * ScreensDoubleSetupControl and SetupScreenControl, so both overrides refer to the same instance.
 * Each time the screen is shown, the control gets LostToEntity.Instance unless an entity is
 * already set, and then base.OnShowScreen runs.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    [Screen("Lost To Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
    public class LostToSetupScreen : PracticeSetupScreen
    {
        private System.ComponentModel.IContainer components = null;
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
            this._groupingSetupControl = new GroupingSetupControl();
            this.SuspendLayout();
            // 
            // groupingSetupControl
            // 
            this._groupingSetupControl.Dock = DockStyle.Fill;
            this._groupingSetupControl.Location = new System.Drawing.Point(0, 0);
            this._groupingSetupControl.Name = "_groupingSetupControl";
            this._groupingSetupControl.Size = new System.Drawing.Size(768, 424);
            this._groupingSetupControl.TabIndex = 0;
            // 
            // LostToSetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupingSetupControl);
            this.Name = "LostToSetupScreen";
            this.Size = new System.Drawing.Size(786, 458);
            this.ResumeLayout(false);
        }
        #endregion

        public LostToSetupScreen()
        {
            // This call must stay first: until it runs, the grouping control field is null and the
            // overrides would hand null to the base class.
            InitializeComponent();
        }

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _groupingSetupControl;
        }

        protected override ISetupScreenControl SetupScreenControl
        {
            get { return _groupingSetupControl; }
        }

        protected override void OnShowScreen()
        {
            // Binding before the base call means base.OnShowScreen runs with the entity already in
            // place.
            if (_groupingSetupControl.BusinessEntity == null)
            {
                _groupingSetupControl.BusinessEntity = LostToEntity.Instance;
            }

            base.OnShowScreen();
        }
    }
}
