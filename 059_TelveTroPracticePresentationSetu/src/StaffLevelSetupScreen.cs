/*
 * Shows a grouping setup control filling the screen and hands that one instance to the
 * PracticeSetupScreen base through both overrides. The control is given the staff level entity
 * singleton in two places: OnLoad (outside design mode) and OnShowScreen. Both assign it only when
 * none is set, so whichever runs first sets it and the other leaves it alone. In each case the
 * assignment comes before the base call.
 */
using System;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// This screen contains the UI for creating and editing Staff Level Setup
    /// (codes) information.
    /// </summary>
    [Screen("Staff Level Setup Screen", typeof (SetupLinkInfo), "tbd", false, true, true)]
    public class StaffLevelSetupScreen : PracticeSetupScreen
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
            // StaffLevelSetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupingSetupControl);
            this.Name = "StaffLevelSetupScreen";
            this.Size = new System.Drawing.Size(786, 458);
            this.ResumeLayout(false);
        }
        #endregion

        public StaffLevelSetupScreen()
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
            // Covers a show that happens without the OnLoad assignment; leaves an existing entity
            // untouched.
            if (_groupingSetupControl.BusinessEntity == null)
            {
                _groupingSetupControl.BusinessEntity = StaffLevelEntity.Instance;
            }

            base.OnShowScreen();
        }

        /// <summary>
        /// Sets the same default entity as OnShowScreen, so the control has its data source by the
        /// time the base load handling runs.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            // Skipped in the designer, so a design-time instance never receives the runtime entity
            // singleton.
            if (DesignMode == false)
            {
                if (_groupingSetupControl.BusinessEntity == null)
                {
                    _groupingSetupControl.BusinessEntity = StaffLevelEntity.Instance;
                }
            }

            // Called last, so the entity is already assigned when base load handling and the Load
            // event run.
            base.OnLoad(e);
        }
    }
}
