/*
 * Builds a setup screen around one GroupingSetupControl that fills the whole screen, then exposes
 * that same control to the base class as both its DoubleSetupControl and its ISetupScreenControl.
 * On show, the control is bound to the shared LostReasonEntity.Instance if it has no entity yet,
 * and then the base show logic runs.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    [Screen("Lost Reason Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
    public class LostReasonSetupScreen : PracticeSetupScreen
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
            // LostReasonSetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupingSetupControl);
            this.Name = "LostReasonSetupScreen";
            this.Size = new System.Drawing.Size(786, 458);
            this.ResumeLayout(false);
        }
        #endregion

        public LostReasonSetupScreen()
        {
            // This call creates _groupingSetupControl; if it is skipped, both overrides return
            // null.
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
            // The null check binds the entity only once, so repeated shows keep whatever entity is
            // already set.
            if (_groupingSetupControl.BusinessEntity == null)
            {
                _groupingSetupControl.BusinessEntity = LostReasonEntity.Instance;
            }

            base.OnShowScreen();
        }
    }
}
