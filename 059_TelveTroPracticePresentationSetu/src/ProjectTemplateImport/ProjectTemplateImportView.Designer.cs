using System.Windows.Forms;
using TelveTro.Common.Controls.Filters;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
	partial class ProjectTemplateImportView
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private Button _importButton;
		private Button _cancelButton;
		private FilterSingleLine _filterSingleLine;
		private GridView _gridView;
		private TableLayoutPanel _viewPanel;
		private FlowLayoutPanel _projectTemplateViewflowLayoutPanel;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._importButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._viewPanel = new System.Windows.Forms.TableLayoutPanel();
			this._projectTemplateViewflowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._gridView = new GridView();
			this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
			this._viewPanel.SuspendLayout();
			this._projectTemplateViewflowLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			//
			// _importButton
			//
			this._importButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._importButton.AutoSize = true;
			this._importButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._importButton.Enabled = false;
			this._importButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._importButton.Location = new System.Drawing.Point(582, 3);
			this._importButton.MinimumSize = new System.Drawing.Size(112, 23);
			this._importButton.Name = "_importButton";
			this._importButton.Size = new System.Drawing.Size(112, 23);
			this._importButton.TabIndex = 98;
			this._importButton.Click += new System.EventHandler(this.ImportButton_Click);
			//
			// _cancelButton
			//
			this._cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._cancelButton.AutoSize = true;
			this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancelButton.Location = new System.Drawing.Point(700, 3);
			this._cancelButton.MinimumSize = new System.Drawing.Size(112, 23);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Padding = new System.Windows.Forms.Padding(0, 0, 1, 0);
			this._cancelButton.Size = new System.Drawing.Size(112, 23);
			this._cancelButton.TabIndex = 97;
			this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			//
			// _viewPanel
			//
			this._viewPanel.ColumnCount = 3;
			this._viewPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
			this._viewPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._viewPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 4F));
			this._viewPanel.Controls.Add(this._projectTemplateViewflowLayoutPanel, 1, 5);
			this._viewPanel.Controls.Add(this._gridView, 1, 3);
			this._viewPanel.Controls.Add(this._filterSingleLine, 1, 1);
			this._viewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._viewPanel.Location = new System.Drawing.Point(0, 0);
			this._viewPanel.Margin = new System.Windows.Forms.Padding(0);
			this._viewPanel.Name = "_viewPanel";
			this._viewPanel.RowCount = 7;
			this._viewPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
			this._viewPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._viewPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
			this._viewPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._viewPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
			this._viewPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._viewPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 4F));
			this._viewPanel.Size = new System.Drawing.Size(823, 511);
			this._viewPanel.TabIndex = 99;
			//
			// _projectTemplateViewflowLayoutPanel
			//
			this._projectTemplateViewflowLayoutPanel.AutoSize = true;
			this._projectTemplateViewflowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._projectTemplateViewflowLayoutPanel.Controls.Add(this._cancelButton);
			this._projectTemplateViewflowLayoutPanel.Controls.Add(this._importButton);
			this._projectTemplateViewflowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._projectTemplateViewflowLayoutPanel.Location = new System.Drawing.Point(4, 478);
			this._projectTemplateViewflowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this._projectTemplateViewflowLayoutPanel.Name = "_projectTemplateViewflowLayoutPanel";
			this._projectTemplateViewflowLayoutPanel.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this._projectTemplateViewflowLayoutPanel.Size = new System.Drawing.Size(815, 29);
			this._projectTemplateViewflowLayoutPanel.TabIndex = 5;
			//
			// _gridView
			//
			this._gridView.Dock = System.Windows.Forms.DockStyle.Fill;
			this._gridView.Location = new System.Drawing.Point(7, 39);
			this._gridView.Name = "_gridView";
			this._gridView.Size = new System.Drawing.Size(809, 432);
			this._gridView.TabIndex = 2;
			//
			// _filterSingleLine
			//
			this._filterSingleLine.BackColor = System.Drawing.Color.Transparent;
			this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Fill;
			this._filterSingleLine.Location = new System.Drawing.Point(7, 7);
			this._filterSingleLine.MinimumSize = new System.Drawing.Size(696, 24);
			this._filterSingleLine.Name = "_filterSingleLine";
			this._filterSingleLine.ShowSearch = false;
			this._filterSingleLine.Size = new System.Drawing.Size(809, 24);
			this._filterSingleLine.TabIndex = 4;
			//
			// ProjectTemplateImportView
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._viewPanel);
			this.Name = "ProjectTemplateImportView";
			this.Size = new System.Drawing.Size(823, 511);
			this._viewPanel.ResumeLayout(false);
			this._viewPanel.PerformLayout();
			this._projectTemplateViewflowLayoutPanel.ResumeLayout(false);
			this._projectTemplateViewflowLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion
	}
}
