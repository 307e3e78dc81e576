using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls.IUI;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
  /// <summary>
  ///   The ProjectOnTheFlyScreen is a One That allows a user to quickly edit a Project.
  /// </summary>
  [Screen(@"Project On The Fly Screen", typeof(SetupLinkInfo), "tbd", false, true, true)]
  public class ProjectOnTheFlyScreen : PracticeSetupScreen
  {
    #region Fields (2) 

    private IContainer components = null;
    private ProjectOnTheFlyControl _projectOnTheFlyControl;

    #endregion Fields 

    #region Constructors (2) 

    // Constructor for designer
    public ProjectOnTheFlyScreen():this(null, null)
    {
    }

    /// <summary>
    /// The keys are set after InitializeComponent because the control they are passed to is created
    /// there.
    /// </summary>
    public ProjectOnTheFlyScreen(object clientKey, object engagementKey)
    {
      InitializeComponent();
      // Copying the control's text keeps the screen's caption in step with the project being
      // edited.
      _projectOnTheFlyControl.TextChanged += new EventHandler(ProjectOnTheFlyControl_TextChanged);
      _projectOnTheFlyControl.ClientKey = clientKey;
      _projectOnTheFlyControl.EngagementKey = engagementKey;
    }

    #endregion Constructors 

    #region Methods (5) 

    /// <summary>
    ///   Returns a DoubleOnTheFlyControl, if appropriate, for the screen.
    /// </summary>
    /// <returns>a DoubleOnTheFlyControl, if appropriate, for the screen</returns>
    public override DoubleSetupControl ScreensDoubleSetupControl()
    {
      // A single project editor has no double setup control.
      return null;
    }

    /// <summary>
    /// The base screen reaches the embedded control through this property, for example to size it.
    /// </summary>
    protected override ISetupScreenControl SetupScreenControl
    {
      get { return _projectOnTheFlyControl; }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      _projectOnTheFlyControl = new ProjectOnTheFlyControl();
      SuspendLayout();
      // _projectOnTheFlyControl
      _projectOnTheFlyControl.Dock = DockStyle.Fill;
      _projectOnTheFlyControl.Location = new System.Drawing.Point(0, 0);
      _projectOnTheFlyControl.Name = "_projectOnTheFlyControl";
      _projectOnTheFlyControl.Size = new System.Drawing.Size(768, 525);
      _projectOnTheFlyControl.TabIndex = 0;
      // ProjectOnTheFlyScreen
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(_projectOnTheFlyControl);
      Name = "ProjectOnTheFlyScreen";
      Size = new System.Drawing.Size(768, 551);
      ResumeLayout(false);
    }

    /// <summary>
    /// Handles the OnTheFlyControl's TextChanged event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void ProjectOnTheFlyControl_TextChanged(object sender, EventArgs e)
    {
      this.Text = _projectOnTheFlyControl.Text;
    }

    #endregion Methods 
  }
}
