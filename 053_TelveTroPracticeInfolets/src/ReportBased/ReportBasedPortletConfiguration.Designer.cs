namespace TelveTro.Practice.Infolets.ReportBased
{
    partial class ReportBasedPortletConfiguration
    {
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
            this._tree = new Infragistics.Win.UltraWinTree.UltraTree();
            this._reportNameLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._selectedReportPanel = new System.Windows.Forms.TableLayoutPanel();
            this._filterByDashboardContextCheckbox = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._selectedReportUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            this._treePanel = new System.Windows.Forms.Panel();
            this._informationPanel = new System.Windows.Forms.TableLayoutPanel();
            this._informationUltraLabel = new Infragistics.Win.Misc.UltraLabel();
            ((System.ComponentModel.ISupportInitialize)(this._tree)).BeginInit();
            this._selectedReportPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._filterByDashboardContextCheckbox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._selectedReportUltraTextEditor)).BeginInit();
            this._treePanel.SuspendLayout();
            this._informationPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tree
            // 
            this._tree.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tree.HideSelection = false;
            this._tree.Location = new System.Drawing.Point(0, 0);
            this._tree.Name = "_tree";
            this._tree.Size = new System.Drawing.Size(650, 293);
            this._tree.TabIndex = 2;
            this._tree.AfterSelect += new Infragistics.Win.UltraWinTree.AfterNodeSelectEventHandler(this._tree_AfterSelect);
            this._tree.BeforeSelect += new Infragistics.Win.UltraWinTree.BeforeNodeSelectEventHandler(this._tree_BeforeSelect);
            this._tree.Validating += new System.ComponentModel.CancelEventHandler(this._tree_Validating);
            // 
            // _reportNameLabel
            // 
            this._reportNameLabel.AutoSize = true;
            this._reportNameLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reportNameLabel.Location = new System.Drawing.Point(3, 23);
            this._reportNameLabel.Name = "_reportNameLabel";
            this._reportNameLabel.Size = new System.Drawing.Size(94, 27);
            this._reportNameLabel.TabIndex = 2;
            // 
            // _selectedReportPanel
            // 
            this._selectedReportPanel.ColumnCount = 3;
            this._selectedReportPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._selectedReportPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._selectedReportPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this._selectedReportPanel.Controls.Add(this._filterByDashboardContextCheckbox, 0, 0);
            this._selectedReportPanel.Controls.Add(this._reportNameLabel, 0, 1);
            this._selectedReportPanel.Controls.Add(this._selectedReportUltraTextEditor, 1, 1);
            this._selectedReportPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._selectedReportPanel.Location = new System.Drawing.Point(0, 0);
            this._selectedReportPanel.MinimumSize = new System.Drawing.Size(325, 54);
            this._selectedReportPanel.Name = "_selectedReportPanel";
            this._selectedReportPanel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
            this._selectedReportPanel.RowCount = 2;
            this._selectedReportPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._selectedReportPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._selectedReportPanel.Size = new System.Drawing.Size(650, 54);
            this._selectedReportPanel.TabIndex = 0;
            // 
            // _filterByDashboardContextCheckbox
            // 
            this._filterByDashboardContextCheckbox.AutoSize = true;
            this._selectedReportPanel.SetColumnSpan(this._filterByDashboardContextCheckbox, 3);
            this._filterByDashboardContextCheckbox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._filterByDashboardContextCheckbox.Location = new System.Drawing.Point(6, 3);
            this._filterByDashboardContextCheckbox.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this._filterByDashboardContextCheckbox.Name = "_filterByDashboardContextCheckbox";
            this._filterByDashboardContextCheckbox.Size = new System.Drawing.Size(641, 17);
            this._filterByDashboardContextCheckbox.TabIndex = 1;
            this._filterByDashboardContextCheckbox.Validating += new System.ComponentModel.CancelEventHandler(this._filterByDashboarContextCheckbox_Validating);
            // 
            // _selectedReportUltraTextEditor
            // 
            this._selectedReportPanel.SetColumnSpan(this._selectedReportUltraTextEditor, 2);
            this._selectedReportUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._selectedReportUltraTextEditor.Location = new System.Drawing.Point(103, 26);
            this._selectedReportUltraTextEditor.Margin = new System.Windows.Forms.Padding(3, 3, 1, 3);
            this._selectedReportUltraTextEditor.Name = "_selectedReportUltraTextEditor";
            this._selectedReportUltraTextEditor.ReadOnly = true;
            this._selectedReportUltraTextEditor.Size = new System.Drawing.Size(546, 21);
            this._selectedReportUltraTextEditor.TabIndex = 3;
            this._selectedReportUltraTextEditor.TabStop = false;
            // 
            // _treePanel
            // 
            this._treePanel.Controls.Add(this._informationPanel);
            this._treePanel.Controls.Add(this._tree);
            this._treePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._treePanel.Location = new System.Drawing.Point(0, 54);
            this._treePanel.Name = "_treePanel";
            this._treePanel.Size = new System.Drawing.Size(650, 293);
            this._treePanel.TabIndex = 3;
            // 
            // _informationPanel
            // 
            this._informationPanel.BackColor = System.Drawing.Color.DimGray;
            this._informationPanel.ColumnCount = 3;
            this._informationPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._informationPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._informationPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._informationPanel.Controls.Add(this._informationUltraLabel, 1, 0);
            this._informationPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._informationPanel.Location = new System.Drawing.Point(0, 0);
            this._informationPanel.Name = "_informationPanel";
            this._informationPanel.Padding = new System.Windows.Forms.Padding(0, 0, 1, 0);
            this._informationPanel.RowCount = 1;
            this._informationPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._informationPanel.Size = new System.Drawing.Size(650, 293);
            this._informationPanel.TabIndex = 0;
            // 
            // _informationUltraLabel
            // 
            this._informationUltraLabel.AutoSize = true;
            this._informationUltraLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._informationUltraLabel.Location = new System.Drawing.Point(324, 3);
            this._informationUltraLabel.Name = "_informationUltraLabel";
            this._informationUltraLabel.Size = new System.Drawing.Size(1, 287);
            this._informationUltraLabel.TabIndex = 0;
            // 
            // ReportBasedPortletConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._treePanel);
            this.Controls.Add(this._selectedReportPanel);
            this.Name = "ReportBasedPortletConfiguration";
            this.Size = new System.Drawing.Size(650, 347);
            ((System.ComponentModel.ISupportInitialize)(this._tree)).EndInit();
            this._selectedReportPanel.ResumeLayout(false);
            this._selectedReportPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._filterByDashboardContextCheckbox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._selectedReportUltraTextEditor)).EndInit();
            this._treePanel.ResumeLayout(false);
            this._informationPanel.ResumeLayout(false);
            this._informationPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private Infragistics.Win.UltraWinTree.UltraTree _tree;
        private TelveTro.Common.Controls.CaptionLabel _reportNameLabel;
        private System.Windows.Forms.TableLayoutPanel _selectedReportPanel;
        private System.Windows.Forms.Panel _treePanel;
        private System.Windows.Forms.TableLayoutPanel _informationPanel;
        private Infragistics.Win.Misc.UltraLabel _informationUltraLabel;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _selectedReportUltraTextEditor;
        private TelveTro.Common.Controls.CaptionUltraCheckEditor _filterByDashboardContextCheckbox;
    }
}
