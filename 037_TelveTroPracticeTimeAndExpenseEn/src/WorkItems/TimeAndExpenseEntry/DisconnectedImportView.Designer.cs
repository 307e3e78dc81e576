namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    partial class DisconnectedImportView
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
            if(disposing && (components != null))
            {
                components.Dispose();
            }
            TelveTro.PracticeSchema.Settings.UserPreferences.Instance.UserPreferencesChanged -= Instance_UserPreferencesChanged;
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance53 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance53c = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance47 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance33 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance34 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance36 = new Infragistics.Win.Appearance();
            this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this.acceptButton = new System.Windows.Forms.Button();
            this.rejectButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.splitContainer1 = new TimeEntrySplitContainer();
            this.disconnectedExportGrid = new DisconnectedExportGrid(this.components);
            this.contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.acceptSelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.rejectSelectedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deselectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.printGridToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._bottomInfoTabs = new TimeAndExpenseBottomInfoTabs();
            this._infoPanel = new TimeExpenseStandardInfoPanel();
            this.buttonPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.sheetEntryBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.disconnectedExportGrid)).BeginInit();
            this.contextMenu.SuspendLayout();
            this.buttonPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sheetEntryBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _filterSingleLine
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._filterSingleLine, 3);
            this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this._filterSingleLine.Location = new System.Drawing.Point(0, 2);
            this._filterSingleLine.Margin = new System.Windows.Forms.Padding(0, 2, 3, 0);
            this._filterSingleLine.MinimumSize = new System.Drawing.Size(640, 0);
            this._filterSingleLine.Name = "_filterSingleLine";
            this._filterSingleLine.ShowSearch = false;
            this._filterSingleLine.Size = new System.Drawing.Size(649, 26);
            this._filterSingleLine.TabIndex = 0;
            // 
            // acceptButton
            // 
            this.acceptButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.acceptButton.AutoSize = true;
            this.acceptButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.acceptButton.Location = new System.Drawing.Point(222, 6);
            this.acceptButton.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.acceptButton.MinimumSize = new System.Drawing.Size(96, 23);
            this.acceptButton.Name = "acceptButton";
            this.acceptButton.Size = new System.Drawing.Size(96, 23);
            this.acceptButton.TabIndex = 0;
            this.acceptButton.UseVisualStyleBackColor = true;
            this.acceptButton.Click += new System.EventHandler(this.acceptButton_Click);
            // 
            // rejectButton
            // 
            this.rejectButton.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.rejectButton.AutoSize = true;
            this.rejectButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.rejectButton.Location = new System.Drawing.Point(324, 6);
            this.rejectButton.Margin = new System.Windows.Forms.Padding(3, 6, 0, 3);
            this.rejectButton.MinimumSize = new System.Drawing.Size(96, 23);
            this.rejectButton.Name = "rejectButton";
            this.rejectButton.Size = new System.Drawing.Size(96, 23);
            this.rejectButton.TabIndex = 1;
            this.rejectButton.UseVisualStyleBackColor = true;
            this.rejectButton.Click += new System.EventHandler(this.rejectButton_Click);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 35F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 10F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 55F));
            this.tableLayoutPanel1.Controls.Add(this._filterSingleLine, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.splitContainer1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.buttonPanel, 1, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(652, 424);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.splitContainer1, 3);
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer1.Location = new System.Drawing.Point(0, 28);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.disconnectedExportGrid);
            this.splitContainer1.Panel1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._bottomInfoTabs);
            this.splitContainer1.Panel2MinSize = 135;
            this.splitContainer1.Size = new System.Drawing.Size(652, 360);
            this.splitContainer1.SplitterDistance = 221;
            this.splitContainer1.TabIndex = 1;
            this.splitContainer1.TabStop = false;
            // 
            // disconnectedExportGrid
            // 
            this.disconnectedExportGrid.ContextMenuStrip = this.contextMenu;
            appearance2.BackColor = System.Drawing.SystemColors.Control;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.disconnectedExportGrid.DisplayLayout.Appearance = appearance2;
            this.disconnectedExportGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Inset;
            this.disconnectedExportGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance1.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance1.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance1.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance1.BorderColor = System.Drawing.SystemColors.Window;
            this.disconnectedExportGrid.DisplayLayout.GroupByBox.Appearance = appearance1;
            appearance5.ForeColor = System.Drawing.SystemColors.GrayText;
            this.disconnectedExportGrid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance5;
            this.disconnectedExportGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance53.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance53.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance53.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance53.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance53.ForeColor = System.Drawing.SystemColors.Highlight;
            this.disconnectedExportGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance53;
            this.disconnectedExportGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.disconnectedExportGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance3.BackColor = System.Drawing.SystemColors.Window;
            appearance3.ForeColor = System.Drawing.SystemColors.ControlText;
            this.disconnectedExportGrid.DisplayLayout.Override.ActiveCellAppearance = appearance3;
            appearance4.BackColor = System.Drawing.SystemColors.Highlight;
            appearance4.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.disconnectedExportGrid.DisplayLayout.Override.ActiveRowAppearance = appearance4;
            this.disconnectedExportGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this.disconnectedExportGrid.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.True;
            appearance53c.BackColor = System.Drawing.SystemColors.Window;
            this.disconnectedExportGrid.DisplayLayout.Override.CardAreaAppearance = appearance53c;
            appearance47.BorderColor = System.Drawing.Color.Silver;
            appearance47.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.disconnectedExportGrid.DisplayLayout.Override.CellAppearance = appearance47;
            this.disconnectedExportGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.disconnectedExportGrid.DisplayLayout.Override.CellPadding = 0;
            appearance33.BackColor = System.Drawing.SystemColors.Control;
            appearance33.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance33.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance33.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance33.BorderColor = System.Drawing.SystemColors.Window;
            this.disconnectedExportGrid.DisplayLayout.Override.GroupByRowAppearance = appearance33;
            appearance34.TextHAlignAsString = "Left";
            this.disconnectedExportGrid.DisplayLayout.Override.HeaderAppearance = appearance34;
            this.disconnectedExportGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance36.BackColor = System.Drawing.SystemColors.Window;
            appearance36.BorderColor = System.Drawing.Color.Silver;
            this.disconnectedExportGrid.DisplayLayout.Override.RowAppearance = appearance36;
            this.disconnectedExportGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.disconnectedExportGrid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            this.disconnectedExportGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.disconnectedExportGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.disconnectedExportGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.disconnectedExportGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.disconnectedExportGrid.Location = new System.Drawing.Point(0, 0);
            this.disconnectedExportGrid.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.disconnectedExportGrid.Name = "disconnectedExportGrid";
            this.disconnectedExportGrid.Size = new System.Drawing.Size(650, 221);
            this.disconnectedExportGrid.TabIndex = 0;
            this.disconnectedExportGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.disconnectedExportGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.disconnectedExportGrid_InitializeLayout);
            this.disconnectedExportGrid.BeforeRowUpdate += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler(this.disconnectedExportGrid_BeforeRowUpdate);
            // 
            // contextMenu
            // 
            this.contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.acceptSelectedToolStripMenuItem,
            this.rejectSelectedToolStripMenuItem,
            this.toolStripSeparator1,
            this.selectAllToolStripMenuItem,
            this.deselectAllToolStripMenuItem,
            this.toolStripSeparator2,
            this.printGridToolStripMenuItem});
            this.contextMenu.Name = "contextMenu";
            this.contextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.contextMenu.ShowImageMargin = false;
            this.contextMenu.Size = new System.Drawing.Size(134, 126);
            // 
            // acceptSelectedToolStripMenuItem
            // 
            this.acceptSelectedToolStripMenuItem.Name = "acceptSelectedToolStripMenuItem";
            this.acceptSelectedToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.acceptSelectedToolStripMenuItem.Click += new System.EventHandler(this.acceptSelectedToolStripMenuItem_Click);
            // 
            // rejectSelectedToolStripMenuItem
            // 
            this.rejectSelectedToolStripMenuItem.Name = "rejectSelectedToolStripMenuItem";
            this.rejectSelectedToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.rejectSelectedToolStripMenuItem.Click += new System.EventHandler(this.rejectSelectedToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(130, 6);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.selectAllToolStripMenuItem_Click);
            // 
            // deselectAllToolStripMenuItem
            // 
            this.deselectAllToolStripMenuItem.Name = "deselectAllToolStripMenuItem";
            this.deselectAllToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.deselectAllToolStripMenuItem.Click += new System.EventHandler(this.deselectAllToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(130, 6);
            // 
            // printGridToolStripMenuItem
            // 
            this.printGridToolStripMenuItem.Name = "printGridToolStripMenuItem";
            this.printGridToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.printGridToolStripMenuItem.Click += new System.EventHandler(this.printGridToolStripMenuItem_Click);
            // 
            // _bottomInfoTabs
            // 
            this._bottomInfoTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this._bottomInfoTabs.HistoryTabCanBeVisible = false;
            this._bottomInfoTabs.InfoTab = this._infoPanel;
            this._bottomInfoTabs.LinksTabCanBeVisible = false;
            this._bottomInfoTabs.Location = new System.Drawing.Point(0, 0);
            this._bottomInfoTabs.Margin = new System.Windows.Forms.Padding(0, 2, 0, 0);
            this._bottomInfoTabs.Name = "_bottomInfoTabs";
            this._bottomInfoTabs.ParentKey = "DisconnectedImportView";
            this._bottomInfoTabs.Size = new System.Drawing.Size(652, 135);
            this._bottomInfoTabs.TabIndex = 0;
            this._bottomInfoTabs.TimeRecapTabCanBeVisible = false;
            // 
            // _infoPanel
            // 
            this._infoPanel.BackColor = System.Drawing.Color.Transparent;
            this._infoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._infoPanel.Location = new System.Drawing.Point(0, 0);
            this._infoPanel.Margin = new System.Windows.Forms.Padding(0);
            this._infoPanel.Name = "_infoPanel";
            this._infoPanel.Size = new System.Drawing.Size(648, 109);
            this._infoPanel.TabIndex = 0;
            // 
            // buttonPanel
            // 
            this.buttonPanel.AutoSize = true;
            this.buttonPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.SetColumnSpan(this.buttonPanel, 2);
            this.buttonPanel.Controls.Add(this.rejectButton);
            this.buttonPanel.Controls.Add(this.acceptButton);
            this.buttonPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.buttonPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.buttonPanel.Location = new System.Drawing.Point(231, 388);
            this.buttonPanel.Margin = new System.Windows.Forms.Padding(3, 0, 1, 1);
            this.buttonPanel.Name = "buttonPanel";
            this.buttonPanel.Size = new System.Drawing.Size(420, 35);
            this.buttonPanel.TabIndex = 3;
            // 
            // DisconnectedImportView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DisconnectedImportView";
            this.Size = new System.Drawing.Size(652, 424);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.disconnectedExportGrid)).EndInit();
            this.contextMenu.ResumeLayout(false);
            this.buttonPanel.ResumeLayout(false);
            this.buttonPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sheetEntryBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private TelveTro.Common.Controls.Filters.FilterSingleLine _filterSingleLine;
        private DisconnectedExportGrid disconnectedExportGrid;
        private System.Windows.Forms.Button acceptButton;
        private System.Windows.Forms.Button rejectButton;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem acceptSelectedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem rejectSelectedToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deselectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printGridToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private TimeEntrySplitContainer splitContainer1;
        private TimeAndExpenseBottomInfoTabs _bottomInfoTabs;
        private System.Windows.Forms.BindingSource sheetEntryBindingSource;
        private TimeExpenseStandardInfoPanel _infoPanel;
        private System.Windows.Forms.FlowLayoutPanel buttonPanel;
    }
}
