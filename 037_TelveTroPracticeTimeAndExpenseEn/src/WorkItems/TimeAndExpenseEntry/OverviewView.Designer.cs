namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    partial class OverviewView
    {
        private System.ComponentModel.IContainer components;
        private TimeExpenseStandardInfoPanel _infoPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                if (!overviewGrid.IsDisposed && overviewGrid.DataSource != null)
                {
                    overviewGrid.DataSource = null;
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("TimeAndExpenseEntryDataSet", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("project_link", 0);
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.panel2 = new System.Windows.Forms.TableLayoutPanel();
            this.overviewGrid = new OverviewGrid();
            this._resultLimitIndicatorPanel = new TelveTro.Practice.Controls.ResultLimitIndicatorPanel();
            this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this.panel3 = new System.Windows.Forms.Panel();
            this.tabPanel = new System.Windows.Forms.Panel();
            this._bottomInfoTabs = new TimeAndExpenseBottomInfoTabs();
            this._infoPanel = new TimeExpenseStandardInfoPanel();
            this._splitContainer = new TimeEntrySplitContainer();
            this._wipTransferButton = new Infragistics.Win.Misc.UltraButton();
            this._topButtonsFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.smartPanelControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.overviewGrid)).BeginInit();
            this.panel3.SuspendLayout();
            this.tabPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this._topButtonsFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.AutoSize = true;
            this.smartPanelControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.smartPanelControl.BackColor = System.Drawing.Color.Transparent;
            this.smartPanelControl.Controls.Add(this._splitContainer);
            this.smartPanelControl.Size = new System.Drawing.Size(728, 422);
            // 
            // panel2
            // 
            this.panel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 728F));
            this.panel2.Controls.Add(this.overviewGrid, 0, 1);
            this.panel2.Controls.Add(this._resultLimitIndicatorPanel, 0, 0);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 29);
            this.panel2.Margin = new System.Windows.Forms.Padding(0, 0, 0, 3);
            this.panel2.Name = "panel2";
            this.panel2.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.panel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.panel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.panel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.panel2.Size = new System.Drawing.Size(728, 249);
            this.panel2.TabIndex = 2;
            // 
            // overviewGrid
            // 
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            appearance1.BorderColor = System.Drawing.SystemColors.ControlDark;
            this.overviewGrid.DisplayLayout.Appearance = appearance1;
            ultraGridColumn1.AutoSizeEdit = Infragistics.Win.DefaultableBoolean.False;
            ultraGridColumn1.ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle.Always;
            ultraGridColumn1.Header.Caption = "";
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn1.MaxWidth = 20;
            ultraGridColumn1.MinWidth = 20;
            ultraGridColumn1.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            ultraGridColumn1.Width = 20;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1});
            this.overviewGrid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this.overviewGrid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Inset;
            this.overviewGrid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
            appearance2.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
            appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
            appearance2.BorderColor = System.Drawing.SystemColors.Window;
            appearance2.ForeColor = System.Drawing.Color.Blue;
            this.overviewGrid.DisplayLayout.GroupByBox.Appearance = appearance2;
            this.overviewGrid.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
            appearance3.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance3.BackColor2 = System.Drawing.SystemColors.Control;
            appearance3.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
            appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance3.ForeColor = System.Drawing.SystemColors.Highlight;
            this.overviewGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance3;
            this.overviewGrid.DisplayLayout.MaxColScrollRegions = 1;
            this.overviewGrid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance4.BackColor = System.Drawing.SystemColors.Window;
            appearance4.ForeColor = System.Drawing.SystemColors.ControlText;
            this.overviewGrid.DisplayLayout.Override.ActiveCellAppearance = appearance4;
            appearance5.BackColor = System.Drawing.SystemColors.Highlight;
            appearance5.ForeColor = System.Drawing.SystemColors.HighlightText;
            this.overviewGrid.DisplayLayout.Override.ActiveRowAppearance = appearance5;
            this.overviewGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.FixedAddRowOnTop;
            this.overviewGrid.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.True;
            appearance6.BackColor = System.Drawing.SystemColors.Window;
            this.overviewGrid.DisplayLayout.Override.CardAreaAppearance = appearance6;
            appearance7.BorderColor = System.Drawing.Color.Silver;
            appearance7.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            this.overviewGrid.DisplayLayout.Override.CellAppearance = appearance7;
            this.overviewGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
            this.overviewGrid.DisplayLayout.Override.CellPadding = 0;
            this.overviewGrid.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.Never;
            appearance8.BackColor = System.Drawing.SystemColors.ControlLightLight;
            appearance8.BackColor2 = System.Drawing.SystemColors.ControlLightLight;
            appearance8.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
            appearance8.BackGradientStyle = Infragistics.Win.GradientStyle.Horizontal;
            appearance8.BorderColor = System.Drawing.SystemColors.Window;
            this.overviewGrid.DisplayLayout.Override.GroupByRowAppearance = appearance8;
            appearance9.TextHAlignAsString = "Left";
            this.overviewGrid.DisplayLayout.Override.HeaderAppearance = appearance9;
            this.overviewGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance10.BackColor = System.Drawing.SystemColors.Control;
            this.overviewGrid.DisplayLayout.Override.RowAlternateAppearance = appearance10;
            appearance11.BackColor = System.Drawing.SystemColors.Window;
            appearance11.BorderColor = System.Drawing.Color.Silver;
            this.overviewGrid.DisplayLayout.Override.RowAppearance = appearance11;
            this.overviewGrid.DisplayLayout.Override.RowSelectorHeaderStyle = Infragistics.Win.UltraWinGrid.RowSelectorHeaderStyle.SeparateElement;
            this.overviewGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this.overviewGrid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
            appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
            this.overviewGrid.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
            this.overviewGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this.overviewGrid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this.overviewGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this.overviewGrid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
            this.overviewGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.overviewGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.overviewGrid.Location = new System.Drawing.Point(0, 30);
            this.overviewGrid.Margin = new System.Windows.Forms.Padding(0);
            this.overviewGrid.Name = "overviewGrid";
            this.overviewGrid.Presenter = null;
            this.overviewGrid.Size = new System.Drawing.Size(728, 219);
            this.overviewGrid.StaffRateDataSource = null;
            this.overviewGrid.TabIndex = 0;
            this.overviewGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this.overviewGrid.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.overviewGrid_AfterCellUpdate);
            this.overviewGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.TimeExpenseEntrySmartGridBase1_InitializeRow);
            this.overviewGrid.AfterRowActivate += new System.EventHandler(this.overviewGrid_AfterRowActivate);
            this.overviewGrid.AfterRowInsert += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.overviewGrid_AfterRowInsert);
            this.overviewGrid.BeforeSortChange += new Infragistics.Win.UltraWinGrid.BeforeSortChangeEventHandler(this.overviewGrid_BeforeSortChange);
            this.overviewGrid.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler(this.overviewGrid_AfterSortChange);
            // 
            // _resultLimitIndicatorPanel
            // 
            this._resultLimitIndicatorPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(145)))), ((int)(((byte)(0)))));
            this._resultLimitIndicatorPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._resultLimitIndicatorPanel.Location = new System.Drawing.Point(3, 0);
            this._resultLimitIndicatorPanel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this._resultLimitIndicatorPanel.MinimumSize = new System.Drawing.Size(0, 27);
            this._resultLimitIndicatorPanel.Name = "_resultLimitIndicatorPanel";
            this._resultLimitIndicatorPanel.Padding = new System.Windows.Forms.Padding(1);
            this._resultLimitIndicatorPanel.Size = new System.Drawing.Size(722, 27);
            this._resultLimitIndicatorPanel.TabIndex = 1;
            this._resultLimitIndicatorPanel.Visible = false;
            this._resultLimitIndicatorPanel.ResultLimitIncreased += new System.EventHandler(this._resultLimitIndicatorPanel_ResultLimitIncreased);
            // 
            // _filterSingleLine
            // 
            this._filterSingleLine.AutoSize = true;
            this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this._filterSingleLine.FilterDescriptionOverride = null;
            this._filterSingleLine.Location = new System.Drawing.Point(0, 3);
            this._filterSingleLine.Margin = new System.Windows.Forms.Padding(3, 0, 3, 1);
            this._filterSingleLine.MinimumSize = new System.Drawing.Size(450, 0);
            this._filterSingleLine.Name = "_filterSingleLine";
            this._filterSingleLine.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this._filterSingleLine.ShowSearch = false;
            this._filterSingleLine.Size = new System.Drawing.Size(728, 26);
            this._filterSingleLine.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.AutoSize = true;
            this.panel3.Controls.Add(this._topButtonsFlowLayoutPanel);
            this.panel3.Controls.Add(this._filterSingleLine);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Margin = new System.Windows.Forms.Padding(0, 3, 3, 2);
            this.panel3.Name = "panel3";
            this.panel3.Padding = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this.panel3.Size = new System.Drawing.Size(728, 29);
            this.panel3.TabIndex = 1;
            // 
            // tabPanel
            // 
            this.tabPanel.Controls.Add(this._bottomInfoTabs);
            this.tabPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabPanel.Location = new System.Drawing.Point(0, 0);
            this.tabPanel.Name = "tabPanel";
            this.tabPanel.Size = new System.Drawing.Size(728, 140);
            this.tabPanel.TabIndex = 0;
            // 
            // _bottomInfoTabs
            // 
            this._bottomInfoTabs.Dock = System.Windows.Forms.DockStyle.Fill;
            this._bottomInfoTabs.InfoTab = this._infoPanel;
            this._bottomInfoTabs.Location = new System.Drawing.Point(0, 0);
            this._bottomInfoTabs.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this._bottomInfoTabs.Name = "_bottomInfoTabs";
            this._bottomInfoTabs.ParentKey = "OverviewView";
            this._bottomInfoTabs.Size = new System.Drawing.Size(728, 140);
            this._bottomInfoTabs.TabIndex = 0;
            // 
            // _infoPanel
            // 
            this._infoPanel.BackColor = System.Drawing.Color.Transparent;
            this._infoPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._infoPanel.Location = new System.Drawing.Point(8, 0);
            this._infoPanel.Margin = new System.Windows.Forms.Padding(0);
            this._infoPanel.Name = "_infoPanel";
            this._infoPanel.Size = new System.Drawing.Size(716, 114);
            this._infoPanel.TabIndex = 0;
            // 
            // _splitContainer
            // 
            this._splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this._splitContainer.Location = new System.Drawing.Point(0, 0);
            this._splitContainer.Margin = new System.Windows.Forms.Padding(0);
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this.panel2);
            this._splitContainer.Panel1.Controls.Add(this.panel3);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this.tabPanel);
            this._splitContainer.Panel2MinSize = 140;
            this._splitContainer.Size = new System.Drawing.Size(728, 422);
            this._splitContainer.SplitterDistance = 278;
            this._splitContainer.TabIndex = 1;
            this._splitContainer.TabStop = false;
            // 
            // _wipTransferButton
            // 
            this._wipTransferButton.AutoSize = true;
            this._wipTransferButton.Location = new System.Drawing.Point(0, 0);
            this._wipTransferButton.Margin = new System.Windows.Forms.Padding(0);
            this._wipTransferButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._wipTransferButton.Name = "_wipTransferButton";
            this._wipTransferButton.Size = new System.Drawing.Size(75, 23);
            this._wipTransferButton.TabIndex = 1;
            this._wipTransferButton.Click += new System.EventHandler(this._wipTransferButton_Click);
            // 
            // _topButtonsFlowLayoutPanel
            // 
            this._topButtonsFlowLayoutPanel.AutoSize = true;
            this._topButtonsFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._topButtonsFlowLayoutPanel.Controls.Add(this._wipTransferButton);
            this._topButtonsFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this._topButtonsFlowLayoutPanel.Location = new System.Drawing.Point(653, 3);
            this._topButtonsFlowLayoutPanel.Name = "_topButtonsFlowLayoutPanel";
            this._topButtonsFlowLayoutPanel.Size = new System.Drawing.Size(75, 26);
            this._topButtonsFlowLayoutPanel.TabIndex = 2;
            // 
            // OverviewView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "OverviewView";
            this.Size = new System.Drawing.Size(728, 422);
            this.smartPanelControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.overviewGrid)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.tabPanel.ResumeLayout(false);
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel1.PerformLayout();
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this._topButtonsFlowLayoutPanel.ResumeLayout(false);
            this._topButtonsFlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.BindingSource bindingSource;
        private System.Windows.Forms.TableLayoutPanel panel2;
        private OverviewGrid overviewGrid;
        private TelveTro.Common.Controls.Filters.FilterSingleLine _filterSingleLine;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel tabPanel;
        private TelveTro.Practice.Controls.ResultLimitIndicatorPanel _resultLimitIndicatorPanel;
        private TimeEntrySplitContainer _splitContainer;
        private System.Windows.Forms.FlowLayoutPanel _topButtonsFlowLayoutPanel;
        private Infragistics.Win.Misc.UltraButton _wipTransferButton;
    }
}
