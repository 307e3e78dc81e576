namespace TelveTro.Practice.Presentation.Setup
{
    partial class ContactCustomFieldSetupScreen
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
            if (disposing && (components != null))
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
            //  _setupControl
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
            // ContactCustomFieldSetupScreen
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._setupControl);
            this.Name = "ContactCustomFieldSetupScreen";
            this.Size = new System.Drawing.Size(658, 376);
            this.ResumeLayout(false);
        }

        #endregion

        private CustomFieldSetupControl _setupControl;
    }
}
