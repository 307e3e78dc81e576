namespace TelveTro.Practice.Presentation.Setup
{
  #region Using
  using TelveTro.Common.Controls.IUI;
  #endregion

  /// <summary>
  /// Summary description for EngagementClientSetupScreen.
  /// </summary>
  [Screen("Engagement Client Screen", typeof(SetupLinkInfo),
    "tbd",
    false, true, true)]
  public class EngagementClientSetupScreen : PracticeSetupScreen
  {
    #region Fields
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;
    private EngagementClientSetupControl _engagementClientSetupControl;
    #endregion

    #region Lifetime management
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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
    #endregion

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      _engagementClientSetupControl = new EngagementClientSetupControl();
      this.SuspendLayout();
      // 
      // _engagementClientSetupControl
      // 
      _engagementClientSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
      _engagementClientSetupControl.Location = new System.Drawing.Point(0, 0);
      _engagementClientSetupControl.Name = "_engagementClientSetupControl";
      _engagementClientSetupControl.Size = new System.Drawing.Size(648, 398);
      _engagementClientSetupControl.TabIndex = 0;
      // 
      // EngagementClientSetupScreen
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(_engagementClientSetupControl);
      this.Name = "EngagementClientSetupScreen";
      this.Size = new System.Drawing.Size(660, 438);
      this.ResumeLayout(false);

    }
    #endregion
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the <see cref="EngagementClientSetupScreen"/> class.
    /// </summary>
    public EngagementClientSetupScreen()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();
    }
    #endregion

    #region Properties 
    /// <summary>
    /// Gets or sets the client key.
    /// </summary>
    public object ClientKey
    {
      // Passes straight through to the hosted control. Setting it re-evaluates the add, edit and
      // delete rights there.
      get { return _engagementClientSetupControl.ClientKey; }
      set { _engagementClientSetupControl.ClientKey = value; }
    }
    #endregion

    #region PracticeSetupScreen
    /// <summary>
    /// Render the root DoubleSetupControl that implements core screen functionality.
    /// </summary>
    public override DoubleSetupControl ScreensDoubleSetupControl()
    {
      // The same control is returned both here and as SetupScreenControl, so the screen's core
      // behaviour and its link handling both go through this one control.
      return _engagementClientSetupControl;
    }
    #endregion

    #region Overrides of PracticeSetupScreen
    /// <summary>
    /// Implement this property and return the root ISetupScreenControl
    /// </summary>
    protected override ISetupScreenControl SetupScreenControl
    {
      get { return _engagementClientSetupControl; }
    }
    #endregion
  }
}
