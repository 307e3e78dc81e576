using TelveTro.Common.Controls.IUI;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Setup screen wrapper class for the Service Charges v2 screen.
    /// </summary>
    [Screen(typeof(SetupLinkInfo), false, true, true)] // sets the object for the type parameter of ISetupLinkUser (View=TRUE,Print=TRUE)
    public class ServiceChargesSetupScreen : PracticeSetupScreen
    {
        #region Winform Designer-Generated Fields

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private ServiceChargesSetupControl _serviceChargesSetupControl;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The base class is always disposed, even when components is null.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Winform Designer-Generated Fields

        #region Winform Designer-Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._serviceChargesSetupControl = new ServiceChargesSetupControl();
            this.SuspendLayout();
            // 
            // _serviceChargesSetupControl
            // 

            this._serviceChargesSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._serviceChargesSetupControl.Location = new System.Drawing.Point(0, 0);
            this._serviceChargesSetupControl.Name = "_serviceChargesSetupControl";
            this._serviceChargesSetupControl.Size = new System.Drawing.Size(768, 424);
            this._serviceChargesSetupControl.TabIndex = 0;
            // 
            // SetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._serviceChargesSetupControl);
            this.Name = "ServiceChargesSetupScreen";
            this.Size = new System.Drawing.Size(786, 458);
            this.ResumeLayout(false);

        }

        #endregion Winform Designer-Generated Code

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public ServiceChargesSetupScreen()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// This method allows us to get a double-typed setup control to allow
        /// us more access to the underlying control
        /// </summary>
        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            // Returns the same pane instance as SetupScreenControl below, so both accessors always
            // refer to one control.
            return this._serviceChargesSetupControl;
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Accessor for this screen's setup control.
        /// </summary>
        protected override ISetupScreenControl SetupScreenControl
        {
            // This pane fills the whole screen. The screen's setup behaviour is delegated to it.
            get { return _serviceChargesSetupControl; }
        }

        #endregion Properties
    }
}
