namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    partial class ReviewReceiptsAdjustmentsControl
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
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
            this._unpostedOnlyUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._unapprovedOnlyUltraCheckEditor = new TelveTro.Common.Controls.CaptionUltraCheckEditor();
            this._resultLimitIndicatorPanel = new TelveTro.Practice.Controls.ResultLimitIndicatorPanel();
            this._postButton = new System.Windows.Forms.Button();
            this._approveButton = new System.Windows.Forms.Button();
            this._contextMenu = new System.Windows.Forms.ContextMenu();
            this._approveMenuItem = new System.Windows.Forms.MenuItem();
            this._postMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this._unapproveMenuItem = new System.Windows.Forms.MenuItem();
            this._unpostMenuItem = new System.Windows.Forms.MenuItem();
            this._actionSelectionSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this._selectAllMenuItem = new System.Windows.Forms.MenuItem();
            this._deselectAllMenuItem = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this._printGridMenuItem = new System.Windows.Forms.MenuItem();
            this._selectionPrintSeparatorMenuItem = new System.Windows.Forms.MenuItem();
            this._reviewPracticeAccessGrid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._entryInformationControl = new TelveTro.Practice.Presentation.ReceiptEntry.EntryInformationControl();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._unpostedOnlyUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._unapprovedOnlyUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._reviewPracticeAccessGrid)).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _filterSingleLine
            // 
            this._filterSingleLine.AutoSize = true;
            this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Fill;
            this._filterSingleLine.Location = new System.Drawing.Point(0, 3);
            this._filterSingleLine.Margin = new System.Windows.Forms.Padding(0, 3, 0, 0);
            this._filterSingleLine.MinimumSize = new System.Drawing.Size(640, 0);
            this._filterSingleLine.MonitorParentResizes = false;
            this._filterSingleLine.Name = "_filterSingleLine";
            this._filterSingleLine.ShowSearch = false;
            this._filterSingleLine.Size = new System.Drawing.Size(654, 26);
            this._filterSingleLine.TabIndex = 0;
            // 
            // _unpostedOnlyUltraCheckEditor
            // 
            this._unpostedOnlyUltraCheckEditor.AutoSize = true;
            this._unpostedOnlyUltraCheckEditor.Checked = true;
            this._unpostedOnlyUltraCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._unpostedOnlyUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._unpostedOnlyUltraCheckEditor.Location = new System.Drawing.Point(772, 0);
            this._unpostedOnlyUltraCheckEditor.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this._unpostedOnlyUltraCheckEditor.Name = "_unpostedOnlyUltraCheckEditor";
            this._unpostedOnlyUltraCheckEditor.Size = new System.Drawing.Size(96, 29);
            this._unpostedOnlyUltraCheckEditor.TabIndex = 1;
            this._unpostedOnlyUltraCheckEditor.CheckStateChanged += new System.EventHandler(this.UnpostedOnly_CheckStateChanged);
            // 
            // _unapprovedOnlyUltraCheckEditor
            // 
            this._unapprovedOnlyUltraCheckEditor.AutoSize = true;
            this._unapprovedOnlyUltraCheckEditor.Checked = true;
            this._unapprovedOnlyUltraCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
            this._unapprovedOnlyUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._unapprovedOnlyUltraCheckEditor.Location = new System.Drawing.Point(657, 0);
            this._unapprovedOnlyUltraCheckEditor.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this._unapprovedOnlyUltraCheckEditor.Name = "_unapprovedOnlyUltraCheckEditor";
            this._unapprovedOnlyUltraCheckEditor.Size = new System.Drawing.Size(109, 29);
            this._unapprovedOnlyUltraCheckEditor.TabIndex = 0;
            this._unapprovedOnlyUltraCheckEditor.CheckStateChanged += new System.EventHandler(this.UnapprovedOnly_CheckStateChanged);
            // 
            // _resultLimitIndicatorPanel
            // 
            this._resultLimitIndicatorPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(145)))), ((int)(((byte)(0)))));
            this._tableLayoutPanel.SetColumnSpan(this._resultLimitIndicatorPanel, 3);
            this._resultLimitIndicatorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._resultLimitIndicatorPanel.Location = new System.Drawing.Point(0, 32);
            this._resultLimitIndicatorPanel.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this._resultLimitIndicatorPanel.Name = "_resultLimitIndicatorPanel";
            this._resultLimitIndicatorPanel.Padding = new System.Windows.Forms.Padding(1);
            this._resultLimitIndicatorPanel.Size = new System.Drawing.Size(868, 23);
            this._resultLimitIndicatorPanel.TabIndex = 3;
            this._resultLimitIndicatorPanel.Visible = false;
            this._resultLimitIndicatorPanel.ResultLimitIncreased += new System.EventHandler(this._resultLimitIndicatorPanel_ResultLimitIncreased);
            // 
            // _postButton
            // 
            this._postButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._postButton.AutoSize = true;
            this._postButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._postButton.Enabled = false;
            this._postButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._postButton.Location = new System.Drawing.Point(764, 3);
            this._postButton.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._postButton.MinimumSize = new System.Drawing.Size(104, 23);
            this._postButton.Name = "_postButton";
            this._postButton.Size = new System.Drawing.Size(104, 23);
            this._postButton.TabIndex = 1;
            this._postButton.Click += new System.EventHandler(this.Post_Click);
            // 
            // _approveButton
            // 
            this._approveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._approveButton.AutoSize = true;
            this._approveButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._approveButton.Enabled = false;
            this._approveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._approveButton.Location = new System.Drawing.Point(652, 3);
            this._approveButton.MinimumSize = new System.Drawing.Size(104, 23);
            this._approveButton.Name = "_approveButton";
            this._approveButton.Size = new System.Drawing.Size(106, 23);
            this._approveButton.TabIndex = 0;
            this._approveButton.Click += new System.EventHandler(this.Approve_Click);
            // 
            // _contextMenu
            // 
            this._contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this._approveMenuItem,
            this._postMenuItem,
            this.menuItem1,
            this._unapproveMenuItem,
            this._unpostMenuItem,
            this._actionSelectionSeparatorMenuItem,
            this._selectAllMenuItem,
            this._deselectAllMenuItem,
            this.menuItem2,
            this._printGridMenuItem});
            // 
            // _approveMenuItem
            // 
            this._approveMenuItem.Enabled = false;
            this._approveMenuItem.Index = 0;
            this._approveMenuItem.Click += new System.EventHandler(this.Approve_Click);
            // 
            // _postMenuItem
            // 
            this._postMenuItem.Enabled = false;
            this._postMenuItem.Index = 1;
            this._postMenuItem.Click += new System.EventHandler(this.Post_Click);
            // 
            // menuItem1
            // 
            this.menuItem1.Enabled = false;
            this.menuItem1.Index = 2;
            this.menuItem1.Text = "-";
            // 
            // _unapproveMenuItem
            // 
            this._unapproveMenuItem.Enabled = false;
            this._unapproveMenuItem.Index = 3;
            this._unapproveMenuItem.Click += new System.EventHandler(this.Unapprove_Click);
            // 
            // _unpostMenuItem
            // 
            this._unpostMenuItem.Enabled = false;
            this._unpostMenuItem.Index = 4;
            this._unpostMenuItem.Click += new System.EventHandler(this.Unpost_Click);
            // 
            // _actionSelectionSeparatorMenuItem
            // 
            this._actionSelectionSeparatorMenuItem.Index = 5;
            this._actionSelectionSeparatorMenuItem.Text = "-";
            // 
            // _selectAllMenuItem
            // 
            this._selectAllMenuItem.Index = 6;
            this._selectAllMenuItem.Click += new System.EventHandler(this.SelectAll_Click);
            // 
            // _deselectAllMenuItem
            // 
            this._deselectAllMenuItem.Index = 7;
            this._deselectAllMenuItem.Click += new System.EventHandler(this.DeselectAll_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 8;
            this.menuItem2.Text = "-";
            // 
            // _printGridMenuItem
            // 
            this._printGridMenuItem.Index = 9;
            this._printGridMenuItem.Click += new System.EventHandler(this.PrintGrid_Click);
            // 
            // _selectionPrintSeparatorMenuItem
            // 
            this._selectionPrintSeparatorMenuItem.Index = -1;
            this._selectionPrintSeparatorMenuItem.Text = "-";
            // 
            // _reviewPracticeAccessGrid
            // 
            this._tableLayoutPanel.SetColumnSpan(this._reviewPracticeAccessGrid, 3);
            this._reviewPracticeAccessGrid.ContextMenu = this._contextMenu;
            this._reviewPracticeAccessGrid.Cursor = System.Windows.Forms.Cursors.Default;
            this._reviewPracticeAccessGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._reviewPracticeAccessGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._reviewPracticeAccessGrid.DisplayLayout.Override.ExpansionIndicator = Infragistics.Win.UltraWinGrid.ShowExpansionIndicator.CheckOnDisplay;
            this._reviewPracticeAccessGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._reviewPracticeAccessGrid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._reviewPracticeAccessGrid.DisplayLayout.Override.RowAppearance = appearance2;
            this._reviewPracticeAccessGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reviewPracticeAccessGrid.Location = new System.Drawing.Point(0, 59);
            this._reviewPracticeAccessGrid.Margin = new System.Windows.Forms.Padding(0, 1, 0, 3);
            this._reviewPracticeAccessGrid.Name = "_reviewPracticeAccessGrid";
            this._reviewPracticeAccessGrid.Size = new System.Drawing.Size(868, 317);
            this._reviewPracticeAccessGrid.TabIndex = 1;
            this._reviewPracticeAccessGrid.GridSettingsSaving += new TelveTro.Common.Controls.Grid.GridSettingsSavingEventHandler(this.ReviewGrid_GridSettingsSaving);
            this._reviewPracticeAccessGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.ReviewGrid_InitializeLayout);
            this._reviewPracticeAccessGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.ReviewGrid_InitializeRow);
            this._reviewPracticeAccessGrid.AfterRowActivate += new System.EventHandler(this.ReviewPracticeAccessGrid_AfterRowActivate);
            this._reviewPracticeAccessGrid.BeforeRowExpanded += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler(this.ReviewGrid_BeforeRowExpanded);
            this._reviewPracticeAccessGrid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.ReviewGrid_CellChange);
            this._reviewPracticeAccessGrid.ClickCellButton += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.ReviewGrid_ClickCellButton);
            this._reviewPracticeAccessGrid.InitializePrintPreview += new Infragistics.Win.UltraWinGrid.InitializePrintPreviewEventHandler(this.ReviewGrid_InitializePrintPreview);
            this._reviewPracticeAccessGrid.BeforeSortChange += new Infragistics.Win.UltraWinGrid.BeforeSortChangeEventHandler(this.ReviewPracticeAccessGridBeforeSortChange);
            this._reviewPracticeAccessGrid.AfterSortChange += new Infragistics.Win.UltraWinGrid.BandEventHandler(this.ReviewPracticeAccessGridAfterSortChange);
            // 
            // timer1
            // 
            this.timer1.Interval = 2000;
            this.timer1.Tick += new System.EventHandler(this.TimerTick);
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 3;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.Controls.Add(this._unpostedOnlyUltraCheckEditor, 2, 0);
            this._tableLayoutPanel.Controls.Add(this._filterSingleLine, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._unapprovedOnlyUltraCheckEditor, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._entryInformationControl, 0, 4);
            this._tableLayoutPanel.Controls.Add(this._reviewPracticeAccessGrid, 0, 3);
            this._tableLayoutPanel.Controls.Add(this._resultLimitIndicatorPanel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this.flowLayoutPanel2, 0, 5);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 6;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(868, 467);
            this._tableLayoutPanel.TabIndex = 6;
            // 
            // _entryInformationControl
            // 
            this._entryInformationControl.Client = "";
            this._tableLayoutPanel.SetColumnSpan(this._entryInformationControl, 3);
            this._entryInformationControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._entryInformationControl.Location = new System.Drawing.Point(0, 382);
            this._entryInformationControl.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this._entryInformationControl.Name = "_entryInformationControl";
            this._entryInformationControl.Size = new System.Drawing.Size(868, 48);
            this._entryInformationControl.TabIndex = 0;
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayoutPanel.SetColumnSpan(this.flowLayoutPanel2, 3);
            this.flowLayoutPanel2.Controls.Add(this._postButton);
            this.flowLayoutPanel2.Controls.Add(this._approveButton);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel2.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 436);
            this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0, 3, 0, 3);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(868, 28);
            this.flowLayoutPanel2.TabIndex = 4;
            // 
            // ReviewReceiptsAdjustmentsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "ReviewReceiptsAdjustmentsControl";
            this.Size = new System.Drawing.Size(868, 467);
            ((System.ComponentModel.ISupportInitialize)(this._unpostedOnlyUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._unapprovedOnlyUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._reviewPracticeAccessGrid)).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion
    }
}
