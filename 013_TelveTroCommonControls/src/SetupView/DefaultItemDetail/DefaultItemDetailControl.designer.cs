using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Common.Controls.SetupView.DefaultItemDetail
{
	partial class DefaultItemDetailControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		#region Private Fields

		/// <summary>
		/// References to the uber dataset that is bound to the grid
		/// </summary>
		private System.Data.DataSet _uber;

		#endregion // Private Fields

		#region Private Controls
        /// <summary>
        /// Flow layout for labels
        /// </summary>
        private FlowLayoutPanel _labelFlowLayout;

	    /// <summary>
		/// Flow layout for controls
		/// </summary>
		private FlowLayoutPanel _controlFlowLayout;

        #endregion // Private Controls

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this._labelFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
			this._controlFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
			this.smartPanelControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// smartPanelControl
			// 
			this.smartPanelControl.BackColor = System.Drawing.SystemColors.Control;
			this.smartPanelControl.Controls.Add(this._controlFlowLayout);
			this.smartPanelControl.Controls.Add(this._labelFlowLayout);
			this.smartPanelControl.Size = new System.Drawing.Size(487, 423);
			// 
			// _labelFlowLayout
			// 
			this._labelFlowLayout.Dock = System.Windows.Forms.DockStyle.Left;
		    this._labelFlowLayout.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
		    this._labelFlowLayout.Location = new System.Drawing.Point(0, 0);
			this._labelFlowLayout.Name = "_labelFlowLayout";
			this._labelFlowLayout.Size = new System.Drawing.Size(149, 423);
			this._labelFlowLayout.TabIndex = 0;
			// 
			// _controlFlowLayout
			// 
			this._controlFlowLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this._controlFlowLayout.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
			this._controlFlowLayout.Location = new System.Drawing.Point(149, 0);
			this._controlFlowLayout.Name = "_controlFlowLayout";
			this._controlFlowLayout.Size = new System.Drawing.Size(338, 423);
			this._controlFlowLayout.TabIndex = 1;
			// 
			// DefaultItemDetailControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Name = "DefaultItemDetailControl";
			this.Size = new System.Drawing.Size(487, 423);
			this.Load += new System.EventHandler(this.DefaultItemDetailControl_Load);
			this.smartPanelControl.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion // Component Designer generated code
	}
}
