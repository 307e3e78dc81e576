/*
 * Hosts a single StaffSetupControl that fills the screen. The setup framework receives that
 * control both as the cached-list double setup control and as the setup screen control, while the
 * plain double setup control is null. The Screen attribute registers the screen with
 * CloseOnScreenChange set.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.License;
using TelveTro.Common.Office;
using TelveTro.Common.Security;
using TelveTro.Common.Model;
using TelveTro.Practice.AppCommon;
using TelveTro.Common.Portlets;
using TelveTro.Common.ProgressDialog;
using TelveTro.Practice.Integration;
using TelveTro.Practice.Datasharing;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Presentation.Setup.DeleteDetails;
using TelveTro.Practice.Core.Facade;

namespace TelveTro.Practice.Presentation.Setup
{
  /// <summary>
  /// Summary description for StaffSetupScreen.
  /// </summary>
  [Screen("<Staffs>", typeof(SetupLinkInfo), "tbd", false, true, true, CloseOnScreenChange = true)]
  public class StaffSetupScreen : PracticeSetupScreen
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// This is the one child control: it is created in InitializeComponent, and both accessors
    /// below return this same instance.
    /// </summary>
    private StaffSetupControl _staffSetupControl;

    #region Dispose

    protected override void Dispose(bool disposing)
    {
      // InitializeComponent never assigns components, so it stays null and only the base disposal
      // runs.
      if (disposing && (components != null))
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }
    #endregion

    #region Initialization
    private void InitializeComponent()
    {
      this._staffSetupControl = new StaffSetupControl();
      this.SuspendLayout();
      // 
      // _staffSetupControl
      // 
      this._staffSetupControl.Dock = DockStyle.Fill;
      this._staffSetupControl.Location = new System.Drawing.Point(0, 0);
      this._staffSetupControl.Name = "_staffSetupControl";
      this._staffSetupControl.Size = new System.Drawing.Size(768, 424);
      this._staffSetupControl.TabIndex = 0;
      // 
      // StaffSetupScreen
      //
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._staffSetupControl);
      this.Name = "StaffSetupScreen";
      this.Size = new System.Drawing.Size(782, 634);
      this.ResumeLayout(false);
    }
    #endregion

    /// <summary>
    /// Constructor
    /// </summary>
    public StaffSetupScreen()
    {
      // This must run before either accessor is used; otherwise they return null.
      InitializeComponent();
    }

    #region implements IPracticeSetupScreen

    public override DoubleSetupControl ScreensDoubleSetupControl()
    {
      // The screen offers no plain double setup control; the staff control is reached only through
      // the cached-list accessor.
      return null;
    }

    public override DoubleSetupControlWithCachedList ScreensDoubleSetupControlWithCachedList()
    {
      return this._staffSetupControl;
    }
    #endregion

    protected override ISetupScreenControl SetupScreenControl
    {
      get
      {
        return this._staffSetupControl;
      }
    }
  }
}
