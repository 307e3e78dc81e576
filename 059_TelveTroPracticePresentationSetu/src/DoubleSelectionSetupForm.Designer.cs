#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;

#endregion

namespace TelveTro.Practice.Presentation.Setup {
	partial class DoubleSelectionSetupForm {
		private void InitializeComponent() {
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._doubleSelection = new TelveTro.Common.Controls.Grid.DoubleSelectionPaged();
			this._tableLayoutPanelDoubleSelectionSetup = new System.Windows.Forms.TableLayoutPanel();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this._tableLayoutPanelDoubleSelectionSetup.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _okButton
			// 
			this._okButton.AutoSize = true;
			this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._okButton.Location = new System.Drawing.Point(422, 3);
			this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(75, 23);
			this._okButton.TabIndex = 1;
			this._okButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// _cancelButton
			// 
			this._cancelButton.AutoSize = true;
			this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancelButton.Location = new System.Drawing.Point(503, 3);
			this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
			this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(75, 23);
			this._cancelButton.TabIndex = 2;
			this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// _doubleSelection
			// 
			this._doubleSelection.Dock = System.Windows.Forms.DockStyle.Fill;
			this._doubleSelection.Location = new System.Drawing.Point(11, 3);
			this._doubleSelection.Name = "_doubleSelection";

			this._doubleSelection.ReadOnly = false;

			this._doubleSelection.Size = new System.Drawing.Size(572, 413);
			this._doubleSelection.TabIndex = 1;
			this._doubleSelection.SelectionChanged += new System.EventHandler(this.DoubleSelection_SelectionChanged);
			// 
			// _tableLayoutPanelDoubleSelectionSetup
			// 
			this._tableLayoutPanelDoubleSelectionSetup.ColumnCount = 3;
			this._tableLayoutPanelDoubleSelectionSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._tableLayoutPanelDoubleSelectionSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanelDoubleSelectionSetup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._tableLayoutPanelDoubleSelectionSetup.Controls.Add(this._doubleSelection, 1, 0);
			this._tableLayoutPanelDoubleSelectionSetup.Controls.Add(this.flowLayoutPanel1, 1, 2);
			this._tableLayoutPanelDoubleSelectionSetup.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tableLayoutPanelDoubleSelectionSetup.Location = new System.Drawing.Point(0, 0);
			this._tableLayoutPanelDoubleSelectionSetup.Name = "_tableLayoutPanelDoubleSelectionSetup";
			this._tableLayoutPanelDoubleSelectionSetup.RowCount = 4;
			this._tableLayoutPanelDoubleSelectionSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanelDoubleSelectionSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
			this._tableLayoutPanelDoubleSelectionSetup.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanelDoubleSelectionSetup.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
			this._tableLayoutPanelDoubleSelectionSetup.Size = new System.Drawing.Size(594, 456);
			this._tableLayoutPanelDoubleSelectionSetup.TabIndex = 1;
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel1.Controls.Add(this._cancelButton);
			this.flowLayoutPanel1.Controls.Add(this._okButton);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(8, 423);
			this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(578, 29);
			this.flowLayoutPanel1.TabIndex = 2;
			// 
			// DoubleSelectionSetupForm
			// 
			this.AcceptButton = this._okButton;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelButton;
			this.ClientSize = new System.Drawing.Size(594, 456);
			this.Controls.Add(this._tableLayoutPanelDoubleSelectionSetup);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(594, 456);
			this.Name = "DoubleSelectionSetupForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.DoubleSelectionSetupForm_Closing);
			this.Controls.SetChildIndex(this._tableLayoutPanelDoubleSelectionSetup, 0);
			this._tableLayoutPanelDoubleSelectionSetup.ResumeLayout(false);
			this._tableLayoutPanelDoubleSelectionSetup.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);

		}

		private Button _okButton;
		private Button _cancelButton;
		private TelveTro.Common.Controls.Grid.DoubleSelectionPaged _doubleSelection;
		private TableLayoutPanel _tableLayoutPanelDoubleSelectionSetup;
		private FlowLayoutPanel flowLayoutPanel1;
	}
}
