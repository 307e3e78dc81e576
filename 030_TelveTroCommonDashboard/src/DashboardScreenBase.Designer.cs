namespace TelveTro.Common.Dashboard
{
	partial class DashboardScreenBase
	{
		protected DashboardControl _dashboardControl;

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
			this._dashboardControl = new DashboardControl();
			this.SuspendLayout();
			// 
			// _dashboardControl
			// 
			this._dashboardControl.BackColor = System.Drawing.SystemColors.Control;
			this._dashboardControl.Location = new System.Drawing.Point(0, 0);
			this._dashboardControl.Name = "_dashboardControl";
			this._dashboardControl.Size = new System.Drawing.Size(448, 150);
			this._dashboardControl.TabIndex = 3;
			// 
			// DashboardScreenBase
			// 
			this.Controls.Add(this._dashboardControl);
			this.Name = "DashboardScreenBase";
			this.Size = new System.Drawing.Size(448, 150);
			this.ResumeLayout(false);
		}

		#endregion
	}
}
