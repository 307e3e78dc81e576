namespace TelveTro.Practice.Presentation.Setup
{
    using System.ComponentModel;
    using System.Windows.Forms;

    public partial class ContactCardView : UserControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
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
            this.components = new Container();
            SuspendLayout();
            // 
            // ContactCardView
            // 
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Margin = new Padding(0);
            this.Name = "ContactCardView";
            this.Size = new System.Drawing.Size(100, 100);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
