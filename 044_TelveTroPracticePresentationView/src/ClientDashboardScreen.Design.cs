/*
 * Designer half of the client dashboard screen. It docks a dashboard panel above the tab control
 * and wires the panel's four events to the screen. On disposal it detaches the link-info handler
 * and marks the screen disposed.
 */
namespace TelveTro.Practice.Presentation.View {
	partial class ClientDashboardScreen {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private ClientDashboardPanel _clientDashboardPanel;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (_disposed) {
				return;
			}
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
				// Unhooking stops a link info object that outlives the screen from calling back
				// into it.
				if (_linkInfo != null) {
					_linkInfo.ClientKeyChanged -= new System.EventHandler(this._linkInfo_ClientKeyChanged);
				}
				_disposed = true;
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
			this._clientDashboardPanel = new ClientDashboardPanel();
			((System.ComponentModel.ISupportInitialize)(this._tabControl)).BeginInit();
			this._firmNamePanel.SuspendLayout();
			this._topStuffPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _selectLayoutLayout
			// 
			this._selectLayoutLayout.Location = new System.Drawing.Point(954, 0);
			// 
			// _tabControl
			// 
			this._tabControl.Location = new System.Drawing.Point(0, 134);
			this._tabControl.Size = new System.Drawing.Size(1031, 354);
			this._tabControl.TabPageMargins.ForceSerialization = true;
			// 
			// _dashboardHeaderControl
			// 
			this._dashboardHeaderControl.Size = new System.Drawing.Size(1031, 24);
			this._dashboardHeaderControl.Visible = false;
			// 
			// _nameLabel
			// 
			this._nameLabel.Size = new System.Drawing.Size(954, 26);
			this._nameLabel.Visible = false;
			// 
			// _firmNamePanel
			// 
			this._firmNamePanel.Size = new System.Drawing.Size(1031, 26);
			// 
			// _addTabUltraLabel
			// 
			this._addTabUltraLabel.Location = new System.Drawing.Point(820, 0);
			this._addTabUltraLabel.Visible = false;
			// 
			// _addPortletUltraLabel
			// 
			this._addPortletUltraLabel.Location = new System.Drawing.Point(877, 0);
			this._addPortletUltraLabel.Visible = false;
			// 
			// _topStuffPanel
			// 
			this._topStuffPanel.Size = new System.Drawing.Size(1031, 53);
			// 
			// _clientDashboardPanel
			// 
			this._clientDashboardPanel.ClientKey = null;
			this._clientDashboardPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._clientDashboardPanel.IncludeClientFamilyData = false;
			this._clientDashboardPanel.IncludeClientFamilyDataCheckboxVisible = true;
			this._clientDashboardPanel.Location = new System.Drawing.Point(0, 53);
			this._clientDashboardPanel.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this._clientDashboardPanel.Name = "_clientDashboardPanel";
			this._clientDashboardPanel.Size = new System.Drawing.Size(1031, 81);
			this._clientDashboardPanel.TabIndex = 1;
			this._clientDashboardPanel.IncludeClientFamilyDataChanged += new System.EventHandler(this._clientDashboardPanel_IncludeClientFamilyDataChanged);
			this._clientDashboardPanel.AddViewClick += new System.EventHandler(this._clientDashboardPanel_AddViewClick);
			this._clientDashboardPanel.SelectPortletsClick += new System.EventHandler(this._clientDashboardPanel_SelectPortletsClick);
			this._clientDashboardPanel.ApplyFilterClick += new System.EventHandler(this._clientDashboardPanel_ApplyFilterClick);
			// 
			// ClientDashboardScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.Controls.Add(this._clientDashboardPanel);
			this.Name = "ClientDashboardScreen";
			this.Size = new System.Drawing.Size(1031, 488);
			this.Controls.SetChildIndex(this._topStuffPanel, 0);
			this.Controls.SetChildIndex(this._clientDashboardPanel, 0);
			this.Controls.SetChildIndex(this._tabControl, 0);
			((System.ComponentModel.ISupportInitialize)(this._tabControl)).EndInit();
			this._firmNamePanel.ResumeLayout(false);
			this._firmNamePanel.PerformLayout();
			this._topStuffPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion
	}
}
