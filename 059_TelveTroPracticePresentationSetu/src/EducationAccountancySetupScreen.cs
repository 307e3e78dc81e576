/*
 * Provides the setup screen for education accountancy records, filling the screen with one setup
 * control. That control is returned both as the screen's double setup control and as its setup
 * screen control, so both base-class paths reach the same instance.
 */
using System.ComponentModel;
using TelveTro.Common.Controls.IUI;

namespace TelveTro.Practice.Presentation.Setup
{
  [Screen("Education Accountancy Setup Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
  public class EducationAccountancySetupScreen : PracticeSetupScreen
  {
    private IContainer components=null;
    private Setup.EducationAccountancySetupControl _setupControl;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components!=null)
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
      this._setupControl = new TelveTro.Practice.Presentation.Setup.EducationAccountancySetupControl();
      this.SuspendLayout();
      // 
      // _setupControl
      // 
      this._setupControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
      this._setupControl.ControlsScreenBase = null;
      this._setupControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this._setupControl.DoneButtonVisible = false;
      this._setupControl.ListDockText = "";
      this._setupControl.Location = new System.Drawing.Point(0, 0);
      this._setupControl.Name = "_setupControl";
      this._setupControl.Size = new System.Drawing.Size(786, 458);
      this._setupControl.TabIndex = 0;
      // 
      // EducationAccountancySetupScreen
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._setupControl);
      this.Name = "EducationAccountancySetupScreen";
      this.ResumeLayout(false);

    }
		#endregion

    /// <summary>
    /// The setup control must be created here, because both accessors below return the field it
    /// sets.
    /// </summary>
    public EducationAccountancySetupScreen()
    {
      // required for design support
      InitializeComponent();
    }

    public override DoubleSetupControl ScreensDoubleSetupControl() { return _setupControl; }


    protected override ISetupScreenControl SetupScreenControl
    {
      get { return _setupControl; }
    }
  }
}
