/*
 * Shows a grouping setup control filling the screen and hands that one instance to the
 * PracticeSetupScreen base through both ScreensDoubleSetupControl and SetupScreenControl. When the
 * screen is shown and the control has no business entity yet, it is given the department entity
 * singleton before the base show handling runs.
 */
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// This screen contains the UI for creating and editing Staff Department
    /// Information.
    /// </summary>
    [Screen("Staff Department Setup Screen", typeof (SetupLinkInfo), "tbd", false, true, true)]
    public class StaffDepartmentSetupScreen : PracticeSetupScreen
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
            // StaffDepartmentSetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupingSetupControl);
            this.Name = "StaffDepartmentSetupScreen";
            this.Size = new System.Drawing.Size(786, 458);
            this.ResumeLayout(false);
        }
        #endregion

        public StaffDepartmentSetupScreen()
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
            // Only fills an empty slot, so an entity assigned elsewhere is kept, and showing the
            // screen again does not replace it.
            if (_groupingSetupControl.BusinessEntity == null)
            {
                _groupingSetupControl.BusinessEntity = DepartmentEntity.Instance;
            }

            // Runs after the entity is in place, so the base show handling sees a populated
            // control.
            base.OnShowScreen();
        }
    }
}
