namespace TelveTro.Common.Controls.SetupView.EnterCancelControl
{
	partial class OkCancelView
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._ok = new System.Windows.Forms.Button();
			this._cancel = new System.Windows.Forms.Button();
			this.smartPanelControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// smartPanelControl
			// 
			this.smartPanelControl.BackColor = System.Drawing.SystemColors.Control;
			this.smartPanelControl.Controls.Add(this._cancel);
			this.smartPanelControl.Controls.Add(this._ok);
			this.smartPanelControl.Size = new System.Drawing.Size(246, 33);
			// 
			// _ok
			// 
			this._ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._ok.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._ok.Location = new System.Drawing.Point(87, 6);
			this._ok.Name = "_ok";
			this._ok.Size = new System.Drawing.Size(75, 23);
			this._ok.TabIndex = 0;
			this._ok.Text = "&OK";
			this._ok.UseVisualStyleBackColor = true;
			this._ok.Click += new System.EventHandler(this._ok_Click);
			// 
			// _cancel
			// 
			this._cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._cancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancel.Location = new System.Drawing.Point(168, 6);
			this._cancel.Name = "_cancel";
			this._cancel.Size = new System.Drawing.Size(75, 23);
			this._cancel.TabIndex = 1;
			this._cancel.Text = "&Cancel";
			this._cancel.UseVisualStyleBackColor = true;
			this._cancel.Click += new System.EventHandler(this._cancel_Click);
			// 
			// OkCancelView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "OkCancelView";
			this.Size = new System.Drawing.Size(246, 33);
			this.smartPanelControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion // Component Designer generated code

		#region Private Preoperties

		#region Fields

		/// <summary>
		/// The ok button.
		/// </summary>
		private System.Windows.Forms.Button _ok;

		/// <summary>
		/// The cancel button.
		/// </summary>
		private System.Windows.Forms.Button _cancel;
		#endregion

		#endregion // Private Properties
	}
}
