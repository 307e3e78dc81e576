namespace TelveTro.Practice.Presentation.File.Import.Report
{
    using System;

    partial class ImportReportView
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;


        private GridView _grid;
        private Common.Controls.CaptionLabel _instructionsLabel;
        private Common.Controls.CaptionLabel _importPathLabel;
        private Common.Controls.CaptionLabel _gridInstructionsLabel;
        private System.Windows.Forms.Button _selectImportPathButton;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _importPath;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _importButton;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private Common.Controls.CaptionUltraCheckEditor _deleteImportedFiles;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this._grid = new TelveTro.Practice.Presentation.File.Import.Report.GridView();
            this._deleteImportedFiles = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._selectImportPathButton = new System.Windows.Forms.Button();
            this._importPath = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._importPathLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._gridInstructionsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._instructionsLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._cancelButton = new System.Windows.Forms.Button();
            this._importButton = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.smartPanelControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._deleteImportedFiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.Color.Transparent;
            this.smartPanelControl.Controls.Add(this.tableLayoutPanel1);
            this.smartPanelControl.Size = new System.Drawing.Size(639, 333);
            // 
            // _grid
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._grid, 3);
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(11, 124);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(617, 168);
            this._grid.TabIndex = 6;
            // 
            // _deleteImportedFiles
            // 
            this._deleteImportedFiles.AutoSize = true;
            this.tableLayoutPanel1.SetColumnSpan(this._deleteImportedFiles, 2);
            this._deleteImportedFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this._deleteImportedFiles.Location = new System.Drawing.Point(106, 68);
            this._deleteImportedFiles.Name = "_deleteImportedFiles";
            this._deleteImportedFiles.Size = new System.Drawing.Size(522, 22);
            this._deleteImportedFiles.TabIndex = 4;
            // 
            // _selectImportPathButton
            // 
            this._selectImportPathButton.Location = new System.Drawing.Point(606, 39);
            this._selectImportPathButton.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._selectImportPathButton.Name = "_selectImportPathButton";
            this._selectImportPathButton.Size = new System.Drawing.Size(22, 22);
            this._selectImportPathButton.TabIndex = 3;
            this._selectImportPathButton.UseVisualStyleBackColor = true;
            this._selectImportPathButton.Click += new System.EventHandler(this.SelectImportPathButton_Click);
            // 
            // _importPath
            // 
            this._importPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._importPath.Location = new System.Drawing.Point(106, 39);
            this._importPath.Name = "_importPath";
            this._importPath.Size = new System.Drawing.Size(497, 20);
            this._importPath.TabIndex = 2;
            this._importPath.Validating += new System.ComponentModel.CancelEventHandler(this.ImportPath_Validating);
            this._importPath.Validated += new System.EventHandler(this.ImportPath_Validated);
            // 
            // _importPathLabel
            // 
            this._importPathLabel.AutoSize = true;
            this._importPathLabel.BackColor = System.Drawing.Color.Transparent;
            this._importPathLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._importPathLabel.Location = new System.Drawing.Point(11, 36);
            this._importPathLabel.Name = "_importPathLabel";
            this._importPathLabel.Size = new System.Drawing.Size(89, 29);
            this._importPathLabel.TabIndex = 1;
            // 
            // _gridInstructionsLabel
            // 
            this._gridInstructionsLabel.AddColon = false;
            this._gridInstructionsLabel.AutoSize = true;
            this._gridInstructionsLabel.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.SetColumnSpan(this._gridInstructionsLabel, 3);
            this._gridInstructionsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridInstructionsLabel.Location = new System.Drawing.Point(11, 93);
            this._gridInstructionsLabel.MinimumSize = new System.Drawing.Size(0, 28);
            this._gridInstructionsLabel.Name = "_gridInstructionsLabel";
            this._gridInstructionsLabel.Size = new System.Drawing.Size(617, 28);
            this._gridInstructionsLabel.TabIndex = 5;
            // 
            // _instructionsLabel
            // 
            this._instructionsLabel.AddColon = false;
            this._instructionsLabel.AutoSize = true;
            this._instructionsLabel.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.SetColumnSpan(this._instructionsLabel, 3);
            this._instructionsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._instructionsLabel.Location = new System.Drawing.Point(11, 8);
            this._instructionsLabel.Name = "_instructionsLabel";
            this._instructionsLabel.Size = new System.Drawing.Size(617, 28);
            this._instructionsLabel.TabIndex = 0;
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.AutoSize = true;
            this._cancelButton.CausesValidation = false;
            this._cancelButton.Location = new System.Drawing.Point(524, 3);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(96, 24);
            this._cancelButton.TabIndex = 1;
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // _importButton
            // 
            this._importButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._importButton.AutoSize = true;
            this._importButton.Location = new System.Drawing.Point(422, 3);
            this._importButton.Name = "_importButton";
            this._importButton.Size = new System.Drawing.Size(96, 24);
            this._importButton.TabIndex = 0;
            this._importButton.UseVisualStyleBackColor = true;
            this._importButton.Click += new System.EventHandler(this.ImportButton_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Controls.Add(this._grid, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this._gridInstructionsLabel, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this._deleteImportedFiles, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this._instructionsLabel, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._selectImportPathButton, 3, 2);
            this.tableLayoutPanel1.Controls.Add(this._importPathLabel, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._importPath, 2, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 8;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 29F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(639, 333);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.SetColumnSpan(this.flowLayoutPanel1, 3);
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._importButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(8, 295);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(623, 30);
            this.flowLayoutPanel1.TabIndex = 7;
            // 
            // ImportReportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "ImportReportView";
            this.Size = new System.Drawing.Size(639, 333);
            this.smartPanelControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._deleteImportedFiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

		}
		#endregion
    }
}
