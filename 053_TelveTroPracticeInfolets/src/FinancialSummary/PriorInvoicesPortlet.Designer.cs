
namespace TelveTro.Practice.Infolets.FinancialSummary
{
    partial class PriorInvoicesPortlet
    {
        private System.ComponentModel.IContainer components;
        private TelveTro.Common.Controls.Grid.CommonAccessGrid _summaryGrid;
        private System.Windows.Forms.SplitContainer _gridContainer;
        private System.Windows.Forms.Panel _optionsPanel;
        private DetailGridOptionsControl _detailGridOptionsControl;
        private TelveTro.Common.Controls.Filters.FilterSingleLine _filterOptionsControl;
        private GridOptionsControl _summaryGridOptionsControl;
        private System.Windows.Forms.Panel _detailPanel;
        private System.Windows.Forms.Label _detailDescriptionLabel;
        private System.Windows.Forms.TabControl _detailsTabControl;
        private System.Windows.Forms.TabPage _detailsTabPage;
        private System.Windows.Forms.TabPage _composeTabPage;
        private System.Windows.Forms.Panel _composeTabPageDetailsPanel;
        private System.Windows.Forms.Label _composeDescriptionLabel;
        private System.Windows.Forms.TableLayoutPanel _detailTableLayoutPanel;
        private System.Windows.Forms.TableLayoutPanel _composeTableLayoutPanel;
        private System.Windows.Forms.Panel _composeInvoicePanel;
        private TelveTro.Common.Controls.Grid.CommonAccessGrid _detailGrid;
        private TelveTro.Practice.Billing.DetailBilling.ComposeInvoiceView _composeInvoiceView;

        private void InitializeComponent()
        {
            this._summaryGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._gridContainer = new System.Windows.Forms.SplitContainer();
            this._detailsTabControl = new System.Windows.Forms.TabControl();
            this._detailsTabPage = new System.Windows.Forms.TabPage();
            this._detailTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._detailPanel = new System.Windows.Forms.Panel();
            this._detailDescriptionLabel = new System.Windows.Forms.Label();
            this._detailGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._composeTabPage = new System.Windows.Forms.TabPage();
            this._composeTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._composeTabPageDetailsPanel = new System.Windows.Forms.Panel();
            this._composeDescriptionLabel = new System.Windows.Forms.Label();
            this._composeInvoicePanel = new System.Windows.Forms.Panel();
            this._composeInvoiceView = new TelveTro.Practice.Billing.DetailBilling.ComposeInvoiceView();
            this._optionsPanel = new System.Windows.Forms.Panel();
            this._detailGridOptionsControl = new DetailGridOptionsControl();
            this._filterOptionsControl = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this._summaryGridOptionsControl = new GridOptionsControl();
            ((System.ComponentModel.ISupportInitialize)(this._summaryGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridContainer)).BeginInit();
            this._gridContainer.Panel1.SuspendLayout();
            this._gridContainer.Panel2.SuspendLayout();
            this._gridContainer.SuspendLayout();
            this._detailsTabControl.SuspendLayout();
            this._detailsTabPage.SuspendLayout();
            this._detailTableLayoutPanel.SuspendLayout();
            this._detailPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._detailGrid)).BeginInit();
            this._composeTabPage.SuspendLayout();
            this._composeTableLayoutPanel.SuspendLayout();
            this._composeTabPageDetailsPanel.SuspendLayout();
            this._composeInvoicePanel.SuspendLayout();
            this._optionsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _summaryGrid
            // 
            this._summaryGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._summaryGrid.Location = new System.Drawing.Point(0, 0);
            this._summaryGrid.Name = "_summaryGrid";
            this._summaryGrid.Size = new System.Drawing.Size(712, 393);
            this._summaryGrid.TabIndex = 1;
            this._summaryGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._summaryGrid_InitializeLayout);
            this._summaryGrid.AfterRowActivate += new System.EventHandler(this._summaryGrid_AfterRowActivate);
            this._summaryGrid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler(this._summaryGrid_DoubleClickRow);
            // 
            // _gridContainer
            // 
            this._gridContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gridContainer.Location = new System.Drawing.Point(0, 98);
            this._gridContainer.Name = "_gridContainer";
            this._gridContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this._gridContainer.Panel1.Controls.Add(this._summaryGrid);
            this._gridContainer.Panel2.Controls.Add(this._detailsTabControl);
            this._gridContainer.Size = new System.Drawing.Size(712, 796);
            this._gridContainer.SplitterDistance = 393;
            this._gridContainer.TabIndex = 2;
            // 
            // _detailsTabControl
            // 
            this._detailsTabControl.Controls.Add(this._detailsTabPage);
            this._detailsTabControl.Controls.Add(this._composeTabPage);
            this._detailsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._detailsTabControl.Location = new System.Drawing.Point(0, 0);
            this._detailsTabControl.Name = "_detailsTabControl";
            this._detailsTabControl.SelectedIndex = 0;
            this._detailsTabControl.Size = new System.Drawing.Size(712, 399);
            this._detailsTabControl.TabIndex = 2;
            this._detailsTabControl.SelectedIndexChanged += new System.EventHandler(this._detailsTabControl_SelectedIndexChanged);
            // 
            // _detailsTabPage
            // 
            this._detailsTabPage.Controls.Add(this._detailTableLayoutPanel);
            this._detailsTabPage.Location = new System.Drawing.Point(4, 22);
            this._detailsTabPage.Name = "_detailsTabPage";
            this._detailsTabPage.Padding = new System.Windows.Forms.Padding(3);
            this._detailsTabPage.Size = new System.Drawing.Size(704, 373);
            this._detailsTabPage.TabIndex = 0;
            this._detailsTabPage.Text = "Details";
            this._detailsTabPage.UseVisualStyleBackColor = true;
            // 
            // _detailTableLayoutPanel
            // 
            this._detailTableLayoutPanel.ColumnCount = 1;
            this._detailTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._detailTableLayoutPanel.Controls.Add(this._detailPanel, 0, 0);
            this._detailTableLayoutPanel.Controls.Add(this._detailGrid, 0, 1);
            this._detailTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._detailTableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this._detailTableLayoutPanel.Name = "_detailTableLayoutPanel";
            this._detailTableLayoutPanel.RowCount = 2;
            this._detailTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 33F));
            this._detailTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._detailTableLayoutPanel.Size = new System.Drawing.Size(698, 367);
            this._detailTableLayoutPanel.TabIndex = 2;
            // 
            // _detailPanel
            // 
            this._detailPanel.Controls.Add(this._detailDescriptionLabel);
            this._detailPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._detailPanel.Location = new System.Drawing.Point(3, 3);
            this._detailPanel.Name = "_detailPanel";
            this._detailPanel.Size = new System.Drawing.Size(692, 27);
            this._detailPanel.TabIndex = 1;
            // 
            // _detailDescriptionLabel
            // 
            this._detailDescriptionLabel.AutoSize = true;
            this._detailDescriptionLabel.Location = new System.Drawing.Point(3, 9);
            this._detailDescriptionLabel.Name = "_detailDescriptionLabel";
            this._detailDescriptionLabel.Size = new System.Drawing.Size(0, 13);
            this._detailDescriptionLabel.TabIndex = 0;
            // 
            // _detailGrid
            // 
            this._detailGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._detailGrid.Location = new System.Drawing.Point(3, 36);
            this._detailGrid.Name = "_detailGrid";
            this._detailGrid.Size = new System.Drawing.Size(692, 328);
            this._detailGrid.TabIndex = 0;
            this._detailGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._detailGrid_InitializeLayout);
            // 
            // _composeTabPage
            // 
            this._composeTabPage.Controls.Add(this._composeTableLayoutPanel);
            this._composeTabPage.Location = new System.Drawing.Point(4, 22);
            this._composeTabPage.Name = "_composeTabPage";
            this._composeTabPage.Padding = new System.Windows.Forms.Padding(3);
            this._composeTabPage.Size = new System.Drawing.Size(704, 373);
            this._composeTabPage.TabIndex = 1;
            this._composeTabPage.Text = "Composed Text";
            this._composeTabPage.UseVisualStyleBackColor = true;
            // 
            // _composeTableLayoutPanel
            // 
            this._composeTableLayoutPanel.ColumnCount = 1;
            this._composeTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._composeTableLayoutPanel.Controls.Add(this._composeTabPageDetailsPanel, 0, 0);
            this._composeTableLayoutPanel.Controls.Add(this._composeInvoicePanel, 0, 1);
            this._composeTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._composeTableLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this._composeTableLayoutPanel.Name = "_composeTableLayoutPanel";
            this._composeTableLayoutPanel.RowCount = 2;
            this._composeTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._composeTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._composeTableLayoutPanel.Size = new System.Drawing.Size(698, 367);
            this._composeTableLayoutPanel.TabIndex = 4;
            // 
            // _composeTabPageDetailsPanel
            // 
            this._composeTabPageDetailsPanel.Controls.Add(this._composeDescriptionLabel);
            this._composeTabPageDetailsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._composeTabPageDetailsPanel.Location = new System.Drawing.Point(3, 3);
            this._composeTabPageDetailsPanel.Name = "_composeTabPageDetailsPanel";
            this._composeTabPageDetailsPanel.Size = new System.Drawing.Size(692, 27);
            this._composeTabPageDetailsPanel.TabIndex = 2;
            // 
            // _composeDescriptionLabel
            // 
            this._composeDescriptionLabel.AutoSize = true;
            this._composeDescriptionLabel.Location = new System.Drawing.Point(3, 9);
            this._composeDescriptionLabel.Name = "_composeDescriptionLabel";
            this._composeDescriptionLabel.Size = new System.Drawing.Size(0, 13);
            this._composeDescriptionLabel.TabIndex = 0;
            // 
            // _composeInvoicePanel
            // 
            this._composeInvoicePanel.Controls.Add(this._composeInvoiceView);
            this._composeInvoicePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._composeInvoicePanel.Location = new System.Drawing.Point(3, 36);
            this._composeInvoicePanel.Name = "_composeInvoicePanel";
            this._composeInvoicePanel.Size = new System.Drawing.Size(692, 328);
            this._composeInvoicePanel.TabIndex = 3;
            // 
            // _composeInvoiceView
            // 
            this._composeInvoiceView.Dock = System.Windows.Forms.DockStyle.Fill;
            this._composeInvoiceView.Invoice = null;
            this._composeInvoiceView.Location = new System.Drawing.Point(0, 0);
            this._composeInvoiceView.Name = "_composeInvoiceView";
            this._composeInvoiceView.Size = new System.Drawing.Size(692, 328);
            this._composeInvoiceView.TabIndex = 0;
            this._composeInvoiceView.UserPrivileges = null;
            this._composeInvoiceView.WorkItem = null;
            // 
            // _optionsPanel
            // 
            this._optionsPanel.AutoSize = true;
            this._optionsPanel.Controls.Add(this._detailGridOptionsControl);
            this._optionsPanel.Controls.Add(this._filterOptionsControl);
            this._optionsPanel.Controls.Add(this._summaryGridOptionsControl);
            this._optionsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._optionsPanel.Location = new System.Drawing.Point(0, 0);
            this._optionsPanel.Name = "_optionsPanel";
            this._optionsPanel.Size = new System.Drawing.Size(712, 98);
            this._optionsPanel.TabIndex = 2;
            // 
            // _detailGridOptionsControl
            // 
            this._detailGridOptionsControl.Dock = System.Windows.Forms.DockStyle.Top;
            this._detailGridOptionsControl.Location = new System.Drawing.Point(0, 49);
            this._detailGridOptionsControl.Name = "_detailGridOptionsControl";
            this._detailGridOptionsControl.ShowDetails = false;
            this._detailGridOptionsControl.Size = new System.Drawing.Size(712, 49);
            this._detailGridOptionsControl.TabIndex = 2;
            this._detailGridOptionsControl.ShowDetailsCheckedChanged += new System.EventHandler(this._detailGridOptionsControl_ShowDetailsCheckedChanged);
            // 
            // _filterOptionsControl
            // 
            this._filterOptionsControl.Dock = System.Windows.Forms.DockStyle.Top;
            this._filterOptionsControl.ExpansionOffset = 3;
            this._filterOptionsControl.FilterLabelResizeHedge = 0;
            this._filterOptionsControl.FilterMultipleSelection = null;
            this._filterOptionsControl.Location = new System.Drawing.Point(0, 23);
            this._filterOptionsControl.Name = "_filterOptionsControl";
            this._filterOptionsControl.RestoreFilter = null;
            this._filterOptionsControl.SearchNullText = "Search";
            this._filterOptionsControl.Size = new System.Drawing.Size(712, 26);
            this._filterOptionsControl.TabIndex = 1;
            // 
            // _summaryGridOptionsControl
            // 
            this._summaryGridOptionsControl.AutoSize = true;
            this._summaryGridOptionsControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._summaryGridOptionsControl.Dock = System.Windows.Forms.DockStyle.Top;
            this._summaryGridOptionsControl.Location = new System.Drawing.Point(0, 0);
            this._summaryGridOptionsControl.Name = "_summaryGridOptionsControl";
            this._summaryGridOptionsControl.Size = new System.Drawing.Size(712, 23);
            this._summaryGridOptionsControl.TabIndex = 0;
            // 
            // PriorInvoicesPortlet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gridContainer);
            this.Controls.Add(this._optionsPanel);
            this.Name = "PriorInvoicesPortlet";
            this.Size = new System.Drawing.Size(712, 894);
            this.Controls.SetChildIndex(this._optionsPanel, 0);
            this.Controls.SetChildIndex(this._gridContainer, 0);
            ((System.ComponentModel.ISupportInitialize)(this._summaryGrid)).EndInit();
            this._gridContainer.Panel1.ResumeLayout(false);
            this._gridContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gridContainer)).EndInit();
            this._gridContainer.ResumeLayout(false);
            this._detailsTabControl.ResumeLayout(false);
            this._detailsTabPage.ResumeLayout(false);
            this._detailTableLayoutPanel.ResumeLayout(false);
            this._detailPanel.ResumeLayout(false);
            this._detailPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._detailGrid)).EndInit();
            this._composeTabPage.ResumeLayout(false);
            this._composeTableLayoutPanel.ResumeLayout(false);
            this._composeTabPageDetailsPanel.ResumeLayout(false);
            this._composeTabPageDetailsPanel.PerformLayout();
            this._composeInvoicePanel.ResumeLayout(false);
            this._optionsPanel.ResumeLayout(false);
            this._optionsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
