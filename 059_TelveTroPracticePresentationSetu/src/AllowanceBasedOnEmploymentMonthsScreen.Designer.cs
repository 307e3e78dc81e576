namespace TelveTro.Practice.Presentation.Setup
{
    partial class AllowanceBasedOnEmploymentMonthsScreen
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._allowanceLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._allowanceUltraGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._deleteMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._allowanceDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._errorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._allowanceUltraGrid)).BeginInit();
            this._deleteMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._allowanceDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _allowanceLabel
            // 
            this._allowanceLabel.AutoSize = true;
            this._allowanceLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._allowanceLabel.Location = new System.Drawing.Point(3, 0);
            this._allowanceLabel.Name = "_allowanceLabel";
            this._allowanceLabel.Size = new System.Drawing.Size(460, 26);
            this._allowanceLabel.TabIndex = 0;
            this._allowanceLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._allowanceLabel.AddColon = false;
            // 
            // _allowanceUltraGrid
            // 
            this._allowanceUltraGrid.ContextMenuStrip = this._deleteMenuStrip;
            this._allowanceUltraGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.Yes;
            this._allowanceUltraGrid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            this._allowanceUltraGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._allowanceUltraGrid.Location = new System.Drawing.Point(3, 29);
            this._allowanceUltraGrid.Name = "_allowanceUltraGrid";
            this._allowanceUltraGrid.ReadOnlyTemplateOnBottom = true;
            this._allowanceUltraGrid.Size = new System.Drawing.Size(460, 200);
            this._allowanceUltraGrid.TabIndex = 1;
            this._allowanceUltraGrid.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this._allowanceUltraGrid_AfterCellUpdate);
            this._allowanceUltraGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._allowanceUltraGrid_InitializeLayout);
            this._allowanceUltraGrid.Error += new Infragistics.Win.UltraWinGrid.ErrorEventHandler(this._allowanceUltraGrid_Error);
            this._allowanceUltraGrid.MouseClick += new System.Windows.Forms.MouseEventHandler(this._allowanceUltraGrid_MouseClick);
            // 
            // _deleteMenuStrip
            // 
            this._deleteMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteToolStripMenuItem});
            this._deleteMenuStrip.Name = "_deleteMenuStrip";
            this._deleteMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._deleteMenuStrip.ShowImageMargin = false;
            this._deleteMenuStrip.Size = new System.Drawing.Size(113, 26);
            // 
            // deleteToolStripMenuItem
            // 
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Size = new System.Drawing.Size(112, 22);
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.Location = new System.Drawing.Point(307, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 2;
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.Location = new System.Drawing.Point(388, 3);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 3;
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this._cancelButton_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._okButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 235);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(466, 29);
            this.flowLayoutPanel1.TabIndex = 4;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._allowanceLabel, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._allowanceUltraGrid, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(466, 264);
            this.tableLayoutPanel1.TabIndex = 5;
            // 
            // AllowanceBasedOnEmploymentMonthsScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "AllowanceBasedOnEmploymentMonthsScreen";
            this.Size = new System.Drawing.Size(466, 264);
            ((System.ComponentModel.ISupportInitialize)(this._allowanceUltraGrid)).EndInit();
            this._deleteMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._allowanceDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private TelveTro.Common.Controls.CaptionLabel _allowanceLabel;
        private TelveTro.Common.Controls.Grid.CommonAccessGrid _allowanceUltraGrid;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource _allowanceDataSource;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.ContextMenuStrip _deleteMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private TelveTro.Practice.Controls.PracticeErrorProvider _errorProvider;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
