namespace TelveTro.Practice.Presentation.Setup
{
    public partial class PracticeSetupScreen
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                SetupScreenControl.TextChanged -= new System.EventHandler(SetupScreenControl_TextChanged);
                SetupScreenControl.IsDirtyChanged -= new System.EventHandler(SetupScreenControl_IsDirtyChanged);
                if (ScreensDoubleSetupControl() != null)
                    ScreensDoubleSetupControl().ControlsScreenBase = null;
                else if (ScreensDoubleSetupControlWithCachedList() != null)
                    ScreensDoubleSetupControlWithCachedList().ControlsScreenBase = null;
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
            this.SuspendLayout();
            //
            // PracticeSetupScreen
            //
            this.AutoScroll = true;
            this.Name = "PracticeSetupScreen";
            this.Size = new System.Drawing.Size(786, 458);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
