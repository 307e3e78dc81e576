namespace TelveTro.Practice.Presentation.Setup {
	partial class EditMultipleClientsForm 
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
		private void InitializeComponent() {
			this._editMultipleClientsScreen = new EditMultipleClientsScreen();
			this.SuspendLayout();
			// 
			// editMultipleClientsScreen
			// 
			this._editMultipleClientsScreen.BackColor = System.Drawing.SystemColors.Control;
			this._editMultipleClientsScreen.Dock = System.Windows.Forms.DockStyle.Fill;
			this._editMultipleClientsScreen.Location = new System.Drawing.Point(0, 0);
			this._editMultipleClientsScreen.Name = "_editMultipleClientsScreen";
			this._editMultipleClientsScreen.Size = new System.Drawing.Size(764, 426);
			this._editMultipleClientsScreen.TabIndex = 0;
			// 
			// EditMultipleClientsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(764, 426);
			this.Controls.Add(this._editMultipleClientsScreen);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(780, 464);
			this.Name = "EditMultipleClientsForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Controls.SetChildIndex(this._editMultipleClientsScreen, 0);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
