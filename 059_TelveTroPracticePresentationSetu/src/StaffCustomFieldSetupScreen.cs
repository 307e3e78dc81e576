/*
 * Shows a custom-field setup control filling the screen and hands that one instance to the
 * PracticeSetupScreen base through both ScreensDoubleSetupControl and SetupScreenControl. On every
 * show it points the control at the Staff table before the base show handling runs.
 */
using System;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// This screen contains the UI for creating and editing Staff Custom Fields.
    /// </summary>
    [Screen(typeof(SetupLinkInfo), false, true, true)]
    public class StaffCustomFieldSetupScreen : PracticeSetupScreen
    {
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Created in InitializeComponent and returned by both overrides below, so they expose the
        /// same object.
        /// </summary>
        private CustomFieldSetupControl _setupControl;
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
        /// Docks the control to fill the screen, hides its Done button, enables scrolling and adds
        /// it to Controls, with layout suspended while the properties are set.
        /// </summary>
        private void InitializeComponent()
        {
            this._setupControl = new CustomFieldSetupControl();
            this.SuspendLayout();
            // 
            // _setupControl
            // 
            this._setupControl.AutoScrollMinSize = new System.Drawing.Size(349, 288);
            this._setupControl.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(195)),((System.Byte)(218)),((System.Byte)(249)));
            this._setupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._setupControl.DoneButtonVisible = false;
            this._setupControl.Location = new System.Drawing.Point(5, 5);
            this._setupControl.Name = "_setupControl";
            this._setupControl.Size = new System.Drawing.Size(648, 371);
            this._setupControl.TabIndex = 0;
            this._setupControl.AutoScroll = true;
            // 
            // StaffCustomFieldSetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._setupControl);
            this.Name = "StaffCustomFieldSetupScreen";
            this.Size = new System.Drawing.Size(658, 376);
            this.ResumeLayout(false);
        }
        #endregion

        public StaffCustomFieldSetupScreen()
        {
            InitializeComponent();
        }

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _setupControl;
        }

        protected override ISetupScreenControl SetupScreenControl
        {
            get { return _setupControl; }
        }

        protected override void OnShowScreen()
        {
            // Reassigned on every show and set before the base call, so the control already
            // targets the Staff table when the base show handling runs.
            _setupControl.OwnerTableInfo = TableInfo.Staff;
            base.OnShowScreen();
        }
    }
}
