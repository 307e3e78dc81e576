/*
 * Hosts a TrackingDescriptionSetupControl that fills the screen, and exposes it to the setup
 * framework through both ScreensDoubleSetupControl and SetupScreenControl. The control's
 * BusinessEntity is set to TrackingDescriptionEntity.Instance on the first load or the first show,
 * whichever comes first. The assignment happens before the base handler runs, so the base code
 * finds the entity already in place.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    [Screen("Tracking Description Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
    public class TrackingDescriptionSetupScreen : PracticeSetupScreen
    {
        private readonly TrackingDescriptionSetupControl _groupingSetupControl;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();

            // 
            // _groupingSetupControl
            // 
            _groupingSetupControl.Dock = DockStyle.Fill;
            _groupingSetupControl.Location = new System.Drawing.Point(0, 0);
            _groupingSetupControl.Name = "_groupingSetupControl";
            _groupingSetupControl.Size = new System.Drawing.Size(768, 424);
            _groupingSetupControl.TabIndex = 0;

            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(_groupingSetupControl);
            Name = "TrackingDescriptionSetupScreen";
            Size = new System.Drawing.Size(786, 458);
            ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// The control must exist before InitializeComponent, which sets its layout and adds it to
        /// Controls; the field is readonly, so it can only be assigned here.
        /// </summary>
        public TrackingDescriptionSetupScreen()
        {
            //
            // Required for Windows Form Designer support
            //
            _groupingSetupControl = new TrackingDescriptionSetupControl();
            InitializeComponent();
        }

        /// <summary>
        /// Returns the same instance as SetupScreenControl, so both framework views act on one
        /// control.
        /// </summary>
        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _groupingSetupControl;
        }

        protected override ISetupScreenControl SetupScreenControl
        {
            get 
            {
                return _groupingSetupControl;
            }
        }
        
        #region UI Events

        /// <summary>
        /// The null check keeps an entity already assigned by OnLoad or by an earlier show.
        /// </summary>
        protected override void OnShowScreen()
        {
            if (_groupingSetupControl.BusinessEntity == null)
            {
                _groupingSetupControl.BusinessEntity = TrackingDescriptionEntity.Instance;
            }
            base.OnShowScreen();
        }

        protected override void OnLoad(EventArgs e)
        {
            // Skipped in design mode so the designer never assigns the entity; at run time
            // OnShowScreen assigns it if load did not happen first.
            if (!DesignMode && (_groupingSetupControl.BusinessEntity == null))
            {
                _groupingSetupControl.BusinessEntity = TrackingDescriptionEntity.Instance;
            }
            base.OnLoad(e);
        }

        #endregion UI Events
    }
}
