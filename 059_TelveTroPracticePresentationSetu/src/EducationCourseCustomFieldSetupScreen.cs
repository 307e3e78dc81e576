/*
 * A setup screen that hosts one custom-field setup control, docked to fill the screen. It hands
 * that same control to the base setup screen through both the SetupScreenControl property and
 * ScreensDoubleSetupControl. Each time the screen is shown, it scopes the control to the
 * "<CPECourse>" category and the ScheduleItem owner table before the base show logic runs.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// <para>Title: Easy Street Practice™ Education Course CustomField Class</para>
    /// <para>Description: Setup screen for Education Courses CustomFields</para>
    /// <para>Created: March 11, 2020</para>
    /// </summary>
    [Screen(typeof(SetupLinkInfo), false, true, true)]
    public class EducationCourseCustomFieldSetupScreen : PracticeSetupScreen
    {
        private System.ComponentModel.IContainer components;
        private CustomFieldSetupControl _setupControl;

        /// <summary>
        /// Disposes the designer component container only on an explicit dispose; the hosted
        /// control sits in Controls and is released through base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if(disposing && (components != null))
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
            this._setupControl = new TelveTro.Practice.Presentation.Setup.CustomFieldSetupControl();
            this.SuspendLayout();
            // 
            // _setupControl
            // 
            this._setupControl.AutoScroll = true;
            this._setupControl.AutoScrollMinSize = new System.Drawing.Size(349, 288);
            this._setupControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._setupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._setupControl.DoneButtonVisible = false;
            this._setupControl.Location = new System.Drawing.Point(5, 5);
            this._setupControl.Name = "_setupControl";
            this._setupControl.Size = new System.Drawing.Size(648, 371);
            this._setupControl.TabIndex = 0;
            // 
            // OfficeCustomFieldSetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._setupControl);
            this.Name = "OfficeCustomFieldSetupScreen";
            this.Size = new System.Drawing.Size(658, 376);
            this.ResumeLayout(false);

        }
        #endregion

        public EducationCourseCustomFieldSetupScreen()
        {
           InitializeComponent();
        }

        /// <summary>
        /// Returns the same instance as SetupScreenControl, so both base-class entry points work
        /// against one control.
        /// </summary>
        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _setupControl;
        }

        #region Overides
        protected override ISetupScreenControl SetupScreenControl
        {
            get { return _setupControl; }
        }

        protected override void OnShowScreen()
        {
            // Category and owner table are set on every show and before base.OnShowScreen, so the
            // control already carries this scope when the base show logic executes.
            _setupControl.Category = "<CPECourse>";
            _setupControl.OwnerTableInfo = TableInfo.ScheduleItem;
            base.OnShowScreen();
        }
        #endregion
    }
}
