namespace TelveTro.Practice.Infolets
{
    partial class ShowPaneOptionsControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.CheckBox _checkBox;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this._checkBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _checkBox
            // 
            this._checkBox.AutoSize = true;
            this._checkBox.Location = new System.Drawing.Point(3, 4);
            this._checkBox.Name = "_checkBox";
            this._checkBox.Size = new System.Drawing.Size(15, 14);
            this._checkBox.TabIndex = 0;
            this._checkBox.UseVisualStyleBackColor = true;
            // 
            // ShowPaneOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._checkBox);
            this.Name = "ShowPaneOptionsControl";
            this.Size = new System.Drawing.Size(109, 26);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
