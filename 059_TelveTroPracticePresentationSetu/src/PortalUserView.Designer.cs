namespace TelveTro.Practice.Presentation.Setup
{
	partial class PortalUserView
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._topPanel = new System.Windows.Forms.Panel();
            this._flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this._resultLimitIndicatorPanel = new TelveTro.Practice.Controls.ResultLimitIndicatorPanel();
            this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip( this.components );
            this._addPortalToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this._enablePrintingInvoicesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._promoteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._enableMobileCSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._resendRegistrationEmailToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._bindingSource = new System.Windows.Forms.BindingSource( this.components );
            this._tableLayoutPanel.SuspendLayout();
            this._topPanel.SuspendLayout();
            this._flowLayoutPanel.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this._grid ) ).BeginInit();
            this._contextMenuStrip.SuspendLayout();
            ( (System.ComponentModel.ISupportInitialize)( this._bindingSource ) ).BeginInit();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
            this._tableLayoutPanel.ColumnCount = 1;
            this._tableLayoutPanel.ColumnStyles.Add( new System.Windows.Forms.ColumnStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this._tableLayoutPanel.Controls.Add( this._topPanel, 0, 0 );
            this._tableLayoutPanel.Controls.Add( this._resultLimitIndicatorPanel, 0, 1 );
            this._tableLayoutPanel.Controls.Add( this._grid, 0, 2 );
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point( 0, 0 );
            this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding( 0 );
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 3;
            this._tableLayoutPanel.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this._tableLayoutPanel.RowStyles.Add( new System.Windows.Forms.RowStyle() );
            this._tableLayoutPanel.RowStyles.Add( new System.Windows.Forms.RowStyle( System.Windows.Forms.SizeType.Percent, 100F ) );
            this._tableLayoutPanel.Size = new System.Drawing.Size( 598, 350 );
            this._tableLayoutPanel.TabIndex = 7;
            // 
            // _topPanel
            // 
            this._topPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._topPanel.AutoSize = true;
            this._topPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._topPanel.BackColor = System.Drawing.Color.Transparent;
            this._topPanel.Controls.Add( this._flowLayoutPanel );
            this._topPanel.Location = new System.Drawing.Point( 0, 0 );
            this._topPanel.Margin = new System.Windows.Forms.Padding( 0 );
            this._topPanel.Name = "_topPanel";
            this._topPanel.Size = new System.Drawing.Size( 598, 30 );
            this._topPanel.TabIndex = 2;
            // 
            // _flowLayoutPanel
            // 
            this._flowLayoutPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this._flowLayoutPanel.AutoSize = true;
            this._flowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._flowLayoutPanel.Controls.Add( this._filterSingleLine );
            this._flowLayoutPanel.Location = new System.Drawing.Point( 3, 3 );
            this._flowLayoutPanel.Name = "_flowLayoutPanel";
            this._flowLayoutPanel.Size = new System.Drawing.Size( 897, 24 );
            this._flowLayoutPanel.TabIndex = 0;
            // 
            // _filterSingleLine
            // 
            this._filterSingleLine.BackColor = System.Drawing.Color.Transparent;
            this._filterSingleLine.Location = new System.Drawing.Point( 0, 0 );
            this._filterSingleLine.Margin = new System.Windows.Forms.Padding( 0 );
            this._filterSingleLine.MinimumSize = new System.Drawing.Size( 450, 0 );
            this._filterSingleLine.MonitorParentResizes = false;
            this._filterSingleLine.Name = "_filterSingleLine";
            this._filterSingleLine.Size = new System.Drawing.Size( 897, 24 );
            this._filterSingleLine.TabIndex = 101;
            this._filterSingleLine.Enter += new System.EventHandler( this._filterSingleLine_Enter );
            this._filterSingleLine.Leave += new System.EventHandler( this._filterSingleLine_Leave );
            // 
            // _resultLimitIndicatorPanel
            // 
            this._resultLimitIndicatorPanel.BackColor = System.Drawing.Color.FromArgb( ( (int)( ( (byte)( 255 ) ) ) ), ( (int)( ( (byte)( 145 ) ) ) ), ( (int)( ( (byte)( 0 ) ) ) ) );
            this._resultLimitIndicatorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._resultLimitIndicatorPanel.Location = new System.Drawing.Point( 0, 30 );
            this._resultLimitIndicatorPanel.Margin = new System.Windows.Forms.Padding( 0, 0, 0, 3 );
            this._resultLimitIndicatorPanel.Name = "_resultLimitIndicatorPanel";
            this._resultLimitIndicatorPanel.Padding = new System.Windows.Forms.Padding( 1 );
            this._resultLimitIndicatorPanel.Size = new System.Drawing.Size( 598, 24 );
            this._resultLimitIndicatorPanel.TabIndex = 6;
            this._resultLimitIndicatorPanel.Visible = false;
            // 
            // _grid
            // 
            this._grid.CausesValidation = false;
            this._grid.ContextMenuStrip = this._contextMenuStrip;
            this._grid.DisplayLayout.MaxBandDepth = 2;
            this._grid.DisplayLayout.MaxColScrollRegions = 1;
            this._grid.DisplayLayout.MaxRowScrollRegions = 1;
            this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._grid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.ExternalSortMulti;
            this._grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            this._grid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._grid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            this._grid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._grid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._grid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._grid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.ExtendedAutoDrag;
            this._grid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this._grid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._grid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point( 0, 57 );
            this._grid.Margin = new System.Windows.Forms.Padding( 0 );
            this._grid.Name = "_grid";
            this._grid.ReadOnlyTemplateOnBottom = true;
            this._grid.Size = new System.Drawing.Size( 598, 293 );
            this._grid.TabIndex = 5;
            this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler( this._grid_InitializeLayout );
            this._grid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler( this._grid_InitializeRow );
            this._grid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler( this._grid_AfterSelectChange );
            this._grid.DoubleClickRow += new Infragistics.Win.UltraWinGrid.DoubleClickRowEventHandler( this._grid_DoubleClickRow );
            this._grid.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler( this._grid_AfterSortChange );
            this._grid.MouseDown += new System.Windows.Forms.MouseEventHandler( this._grid_MouseDown );
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange( new System.Windows.Forms.ToolStripItem[] {
            this._addPortalToolStripMenuItem,
            this._toolStripSeparator,
            this._enablePrintingInvoicesToolStripMenuItem,
            this._promoteToolStripMenuItem,
            this._enableMobileCSToolStripMenuItem,
            this._resendRegistrationEmailToolStripMenuItem} );
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.Size = new System.Drawing.Size( 68, 120 );
            // 
            // _addPortalToolStripMenuItem
            // 
            this._addPortalToolStripMenuItem.Name = "_addPortalToolStripMenuItem";
            this._addPortalToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
            this._addPortalToolStripMenuItem.Click += new System.EventHandler( this._addPortalToolStripMenuItem_Click );
            // 
            // _toolStripSeparator
            // 
            this._toolStripSeparator.Name = "_toolStripSeparator";
            this._toolStripSeparator.Size = new System.Drawing.Size( 64, 6 );
            // 
            // _enablePrintingInvoicesToolStripMenuItem
            // 
            this._enablePrintingInvoicesToolStripMenuItem.CheckOnClick = true;
            this._enablePrintingInvoicesToolStripMenuItem.Name = "_enablePrintingInvoicesToolStripMenuItem";
            this._enablePrintingInvoicesToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
            this._enablePrintingInvoicesToolStripMenuItem.Click += new System.EventHandler( this._enablePrintingInvoicesToolStripMenuItem_Click );
            // 
            // _promoteToolStripMenuItem
            // 
            this._promoteToolStripMenuItem.Name = "_promoteToolStripMenuItem";
            this._promoteToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
            this._promoteToolStripMenuItem.Click += new System.EventHandler( this._promoteToolStripMenuItem_Click );
            // 
            // _enableMobileCSToolStripMenuItem
            // 
            this._enableMobileCSToolStripMenuItem.CheckOnClick = true;
            this._enableMobileCSToolStripMenuItem.Name = "_enableMobileCSToolStripMenuItem";
            this._enableMobileCSToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
            this._enableMobileCSToolStripMenuItem.Click += new System.EventHandler( this._enableMobileCSToolStripMenuItem_Click );
            // 
            // _resendRegistrationEmailToolStripMenuItem
            // 
            this._resendRegistrationEmailToolStripMenuItem.Name = "_resendRegistrationEmailToolStripMenuItem";
            this._resendRegistrationEmailToolStripMenuItem.Size = new System.Drawing.Size( 67, 22 );
            this._resendRegistrationEmailToolStripMenuItem.Click += new System.EventHandler( this._resendRegistrationEmailToolStripMenuItem_Click );
            // 
            // PortalUserView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this._tableLayoutPanel );
            this.Name = "PortalUserView";
            this.Size = new System.Drawing.Size( 598, 350 );
            this._tableLayoutPanel.ResumeLayout( false );
            this._tableLayoutPanel.PerformLayout();
            this._topPanel.ResumeLayout( false );
            this._topPanel.PerformLayout();
            this._flowLayoutPanel.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize)( this._grid ) ).EndInit();
            this._contextMenuStrip.ResumeLayout( false );
            ( (System.ComponentModel.ISupportInitialize)( this._bindingSource ) ).EndInit();
            this.ResumeLayout( false );

		}

		#endregion

		private TelveTro.Common.Controls.Grid.CommonAccessGrid _grid;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
		private System.Windows.Forms.Panel _topPanel;
		private System.Windows.Forms.FlowLayoutPanel _flowLayoutPanel;
		private TelveTro.Common.Controls.Filters.FilterSingleLine _filterSingleLine;
		private TelveTro.Practice.Controls.ResultLimitIndicatorPanel _resultLimitIndicatorPanel;
		private System.Windows.Forms.BindingSource _bindingSource;
		private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem _addPortalToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator _toolStripSeparator;
		private System.Windows.Forms.ToolStripMenuItem _enablePrintingInvoicesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _promoteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _enableMobileCSToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem _resendRegistrationEmailToolStripMenuItem;

	}
}
