namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
	partial class InteractionView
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
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			this.recentOnlyCheckBox = new System.Windows.Forms.CheckBox();
			this.interactionFilter = new TelveTro.Common.Controls.Filters.FilterSingleLine();
			this.interactionMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.editInteractionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteInteractionMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._interactionSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.addNoteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addPhoneCallMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addPhoneMessageMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addEmailMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this._addSeparator = new System.Windows.Forms.ToolStripSeparator();
			this.printGridMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panel1 = new System.Windows.Forms.Panel();
			this.interactionGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this._resultLimitContainerPanel = new System.Windows.Forms.Panel();
			this._resultLimitPanel = new TelveTro.Practice.Controls.ResultLimitIndicatorPanel();
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.interactionMenu.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.interactionGrid)).BeginInit();
			this._resultLimitContainerPanel.SuspendLayout();
			this._tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// recentOnlyCheckBox
			// 
			this.recentOnlyCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.recentOnlyCheckBox.AutoSize = true;
			this.recentOnlyCheckBox.Checked = true;
			this.recentOnlyCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this.recentOnlyCheckBox.Location = new System.Drawing.Point(456, 11);
			this.recentOnlyCheckBox.Name = "recentOnlyCheckBox";
			this.recentOnlyCheckBox.Size = new System.Drawing.Size(15, 14);
			this.recentOnlyCheckBox.TabIndex = 2;
			this.recentOnlyCheckBox.UseVisualStyleBackColor = true;
			this.recentOnlyCheckBox.CheckedChanged += new System.EventHandler(this.recentOnlyCheckBox_CheckedChanged);
			// 
			// interactionFilter
			// 
			this.interactionFilter.Dock = System.Windows.Forms.DockStyle.Fill;
			this.interactionFilter.Location = new System.Drawing.Point(0, 3);
			this.interactionFilter.Margin = new System.Windows.Forms.Padding(0, 3, 0, 1);
			this.interactionFilter.MinimumSize = new System.Drawing.Size(640, 0);
			this.interactionFilter.Name = "interactionFilter";
			this.interactionFilter.Size = new System.Drawing.Size(640, 24);
			this.interactionFilter.TabIndex = 1;
			// 
			// interactionMenu
			// 
			this.interactionMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editInteractionMenuItem,
            this.deleteInteractionMenuItem,
            this._interactionSeparator,
            this.addNoteMenuItem,
            this.addPhoneCallMenuItem,
            this.addPhoneMessageMenuItem,
            this.addEmailMenuItem,
            this._addSeparator,
            this.printGridMenuItem});
			this.interactionMenu.Name = "interactionContextMenuStrip";
			this.interactionMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.interactionMenu.ShowImageMargin = false;
			this.interactionMenu.Size = new System.Drawing.Size(43, 170);
			this.interactionMenu.Opening += new System.ComponentModel.CancelEventHandler(this.interactionContextMenuStrip_Opening);
			// 
			// editInteractionMenuItem
			// 
			this.editInteractionMenuItem.Name = "editInteractionMenuItem";
			this.editInteractionMenuItem.Size = new System.Drawing.Size(42, 22);
			this.editInteractionMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
			// 
			// deleteInteractionMenuItem
			// 
			this.deleteInteractionMenuItem.Name = "deleteInteractionMenuItem";
			this.deleteInteractionMenuItem.Size = new System.Drawing.Size(42, 22);
			this.deleteInteractionMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			// 
			// _interactionSeparator
			// 
			this._interactionSeparator.Name = "_interactionSeparator";
			this._interactionSeparator.Size = new System.Drawing.Size(39, 6);
			// 
			// addNoteMenuItem
			// 
			this.addNoteMenuItem.Name = "addNoteMenuItem";
			this.addNoteMenuItem.Size = new System.Drawing.Size(42, 22);
			this.addNoteMenuItem.Click += new System.EventHandler(this.newNoteToolStripMenuItem_Click);
			// 
			// addPhoneCallMenuItem
			// 
			this.addPhoneCallMenuItem.Name = "addPhoneCallMenuItem";
			this.addPhoneCallMenuItem.Size = new System.Drawing.Size(42, 22);
			this.addPhoneCallMenuItem.Click += new System.EventHandler(this.newPhoneCallToolStripMenuItem_Click);
			// 
			// addPhoneMessageMenuItem
			// 
			this.addPhoneMessageMenuItem.Name = "addPhoneMessageMenuItem";
			this.addPhoneMessageMenuItem.Size = new System.Drawing.Size(42, 22);
			this.addPhoneMessageMenuItem.Click += new System.EventHandler(this.newPhoneMessageToolStripMenuItem_Click);
			// 
			// addEmailMenuItem
			// 
			this.addEmailMenuItem.Name = "addEmailMenuItem";
			this.addEmailMenuItem.Size = new System.Drawing.Size(42, 22);
			this.addEmailMenuItem.Click += new System.EventHandler(this.newEmailToolStripMenuItem_Click);
			// 
			// _addSeparator
			// 
			this._addSeparator.Name = "_addSeparator";
			this._addSeparator.Size = new System.Drawing.Size(39, 6);
			// 
			// printGridMenuItem
			// 
			this.printGridMenuItem.Name = "printGridMenuItem";
			this.printGridMenuItem.Size = new System.Drawing.Size(42, 22);
			this.printGridMenuItem.Click += new System.EventHandler(this.printGridToolStripMenuItem_Click);
			// 
			// panel1
			// 
			this._tableLayoutPanel.SetColumnSpan(this.panel1, 2);
			this.panel1.Controls.Add(this.interactionGrid);
			this.panel1.Controls.Add(this._resultLimitContainerPanel);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 28);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new System.Windows.Forms.Padding(0, 1, 0, 0);
			this.panel1.Size = new System.Drawing.Size(474, 425);
			this.panel1.TabIndex = 3;
			// 
			// interactionGrid
			// 
			appearance2.TextHAlignAsString = "Left";
			this.interactionGrid.DisplayLayout.CaptionAppearance = appearance2;
			appearance3.BackColor = System.Drawing.SystemColors.Control;
			appearance3.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance3.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			this.interactionGrid.DisplayLayout.GroupByBox.Appearance = appearance3;
			appearance4.BackColorAlpha = Infragistics.Win.Alpha.Transparent;
			this.interactionGrid.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
			this.interactionGrid.DisplayLayout.MaxBandDepth = 5;
			this.interactionGrid.DisplayLayout.MaxColScrollRegions = 1;
			this.interactionGrid.DisplayLayout.MaxRowScrollRegions = 1;
			this.interactionGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this.interactionGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.True;
			this.interactionGrid.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
			this.interactionGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			this.interactionGrid.DisplayLayout.Override.GroupByColumnsHidden = Infragistics.Win.DefaultableBoolean.False;
			appearance5.BackColor = System.Drawing.SystemColors.Control;
			this.interactionGrid.DisplayLayout.Override.RowAlternateAppearance = appearance5;
			appearance1.BorderColor = System.Drawing.SystemColors.ControlDark;
			this.interactionGrid.DisplayLayout.Override.RowAppearance = appearance1;
			this.interactionGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this.interactionGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.interactionGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this.interactionGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
			this.interactionGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.interactionGrid.Location = new System.Drawing.Point(0, 29);
			this.interactionGrid.Name = "interactionGrid";
			this.interactionGrid.ReadOnlyTemplateOnBottom = true;
			this.interactionGrid.Size = new System.Drawing.Size(474, 396);
			this.interactionGrid.TabIndex = 1;
			this.interactionGrid.AfterRowActivate += new System.EventHandler(this.interactionGrid_AfterRowActivate);
			this.interactionGrid.AfterSelectChange += new Infragistics.Win.UltraWinGrid.AfterSelectChangeEventHandler(this.interactionGrid_AfterSelectChange);
			this.interactionGrid.InitializePrintPreview += new Infragistics.Win.UltraWinGrid.InitializePrintPreviewEventHandler(this.interactionGrid_InitializePrintPreview);
			this.interactionGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.interactionGrid_KeyDown);
			this.interactionGrid.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.interactionGrid_KeyPress);
			this.interactionGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.interactionGrid_MouseDown);
			// 
			// _resultLimitContainerPanel
			// 
			this._resultLimitContainerPanel.Controls.Add(this._resultLimitPanel);
			this._resultLimitContainerPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._resultLimitContainerPanel.Location = new System.Drawing.Point(0, 1);
			this._resultLimitContainerPanel.Name = "_resultLimitContainerPanel";
			this._resultLimitContainerPanel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this._resultLimitContainerPanel.Size = new System.Drawing.Size(474, 28);
			this._resultLimitContainerPanel.TabIndex = 0;
			this._resultLimitContainerPanel.Visible = false;
			// 
			// _resultLimitPanel
			// 
			this._resultLimitPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(145)))), ((int)(((byte)(0)))));
			this._resultLimitPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._resultLimitPanel.Location = new System.Drawing.Point(0, 0);
			this._resultLimitPanel.Name = "_resultLimitPanel";
			this._resultLimitPanel.Padding = new System.Windows.Forms.Padding(1);
			this._resultLimitPanel.Size = new System.Drawing.Size(474, 24);
			this._resultLimitPanel.TabIndex = 0;
			this._resultLimitPanel.TabStop = true;
			this._resultLimitPanel.ResultLimitIncreased += new System.EventHandler(this.ResultLimitIncreased);
			// 
			// _tableLayoutPanel
			// 
			this._tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
			this._tableLayoutPanel.ColumnCount = 2;
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.Controls.Add(this.recentOnlyCheckBox, 1, 0);
			this._tableLayoutPanel.Controls.Add(this.panel1, 0, 2);
			this._tableLayoutPanel.Controls.Add(this.interactionFilter, 0, 0);
			this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tableLayoutPanel.Location = new System.Drawing.Point(3, 3);
			this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			this._tableLayoutPanel.RowCount = 3;
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel.Size = new System.Drawing.Size(474, 453);
			this._tableLayoutPanel.TabIndex = 0;
			// 
			// InteractionView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tableLayoutPanel);
			this.Name = "InteractionView";
			this.Padding = new System.Windows.Forms.Padding(3);
			this.Size = new System.Drawing.Size(480, 459);
			this.interactionMenu.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.interactionGrid)).EndInit();
			this._resultLimitContainerPanel.ResumeLayout(false);
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ContextMenuStrip interactionMenu;
		private System.Windows.Forms.ToolStripMenuItem editInteractionMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deleteInteractionMenuItem;
		private System.Windows.Forms.ToolStripSeparator _interactionSeparator;
		private System.Windows.Forms.ToolStripMenuItem addEmailMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addNoteMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addPhoneCallMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addPhoneMessageMenuItem;
		private System.Windows.Forms.ToolStripSeparator _addSeparator;
		private System.Windows.Forms.ToolStripMenuItem printGridMenuItem;
		private System.Windows.Forms.Panel panel1;
		private Common.Controls.Grid.CommonAccessGrid interactionGrid;
		internal Common.Controls.Filters.FilterSingleLine interactionFilter;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
		private System.Windows.Forms.Panel _resultLimitContainerPanel;
		private TelveTro.Practice.Controls.ResultLimitIndicatorPanel _resultLimitPanel;
	}
}
