namespace TelveTro.Practice.Reports.Design
{
    partial class SelectionListPanel
    {
        /// <summary>
        ///   Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///   Clean up any resources being used.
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
        ///   Required method for Designer support - do not modify
        ///   the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinGrid.UltraGridBand _availableGrid_DisplayLayout_Band0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("SelectionOption", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn12 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Field");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn13 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Formula");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn14 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OutputFormatType");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn15 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Selected");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn16 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SortOrder");
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn dataColumn17 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Description");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn dataColumn18 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Field");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn dataColumn19 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Formula");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn dataColumn20 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("OutputFormatType");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn dataColumn21 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Selected");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn dataColumn22 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("SortOrder");
            Infragistics.Win.UltraWinGrid.UltraGridBand _selectedGrid_DisplayLayout_Band0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("SelectionOption", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn17 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn18 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Field");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn19 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Formula");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn20 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("OutputFormatType");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn21 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Selected");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn22 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("SortOrder", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._availableLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._availableGrid = new TelveTro.Common.Controls.Grid.ListingGrid(this.components);
            this._ultraDataSource = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this._selectButton = new System.Windows.Forms.Button();
            this._removeButton = new System.Windows.Forms.Button();
            this._selectedLabel = new TelveTro.Common.Controls.CaptionLabel();
            this._selectedGrid = new TelveTro.Common.Controls.Grid.ListingGrid(this.components);
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._availableGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ultraDataSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._selectedGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.AutoSize = true;
            this._tableLayoutPanel.ColumnCount = 3;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 72F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.Controls.Add(this._availableLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._availableGrid, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._selectButton, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._removeButton, 1, 3);
            this._tableLayoutPanel.Controls.Add(this._selectedLabel, 2, 0);
            this._tableLayoutPanel.Controls.Add(this._selectedGrid, 2, 1);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 5;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 16F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(360, 216);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // _availableLabel
            // 
            this._availableLabel.AddColon = false;
            this._availableLabel.AutoSize = true;
            this._availableLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._availableLabel.Location = new System.Drawing.Point(0, 0);
            this._availableLabel.Margin = new System.Windows.Forms.Padding(0);
            this._availableLabel.Name = "_availableLabel";
            this._availableLabel.Size = new System.Drawing.Size(144, 16);
            this._availableLabel.TabIndex = 0;
            // 
            // _availableGrid
            // 
            this._availableGrid.Cursor = System.Windows.Forms.Cursors.Default;
            this._availableGrid.DataMember = "SelectionOption";
            this._availableGrid.DataSource = this._ultraDataSource;
            this._availableGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            _availableGrid_DisplayLayout_Band0.ColHeadersVisible = false;
            ultraGridColumn11.Header.VisiblePosition = 0;
            ultraGridColumn11.Width = 142;
            ultraGridColumn12.Header.VisiblePosition = 1;
            ultraGridColumn12.Hidden = true;
            ultraGridColumn13.Header.VisiblePosition = 2;
            ultraGridColumn13.Hidden = true;
            ultraGridColumn14.Header.VisiblePosition = 3;
            ultraGridColumn14.Hidden = true;
            ultraGridColumn15.Header.VisiblePosition = 4;
            ultraGridColumn15.Hidden = true;
            ultraGridColumn16.Header.VisiblePosition = 5;
            ultraGridColumn16.Hidden = true;
            _availableGrid_DisplayLayout_Band0.Columns.AddRange(new object[] {
            ultraGridColumn11,
            ultraGridColumn12,
            ultraGridColumn13,
            ultraGridColumn14,
            ultraGridColumn15,
            ultraGridColumn16});
            this._availableGrid.DisplayLayout.BandsSerializer.Add(_availableGrid_DisplayLayout_Band0);
            this._availableGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._availableGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._availableGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._availableGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            this._availableGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._availableGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            this._availableGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._availableGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            appearance5.BackColor = System.Drawing.SystemColors.Control;
            this._availableGrid.DisplayLayout.Override.RowAlternateAppearance = appearance5;
            this._availableGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._availableGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            this._availableGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._availableGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._availableGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._availableGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._availableGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this._availableGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._availableGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._availableGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._availableGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._availableGrid.Location = new System.Drawing.Point(0, 16);
            this._availableGrid.Margin = new System.Windows.Forms.Padding(0);
            this._availableGrid.Name = "_availableGrid";
            this._availableGrid.ReadOnlyTemplateOnBottom = true;
            this._tableLayoutPanel.SetRowSpan(this._availableGrid, 4);
            this._availableGrid.Size = new System.Drawing.Size(144, 200);
            this._availableGrid.TabIndex = 1;
            this._availableGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this._availableGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.AvailableGrid_InitializeRow);
            this._availableGrid.DoubleClick += new System.EventHandler(this.SelectButton_Click);
            // 
            // _ultraDataSource
            // 
            dataColumn20.DefaultValue = "";
            dataColumn21.DataType = typeof(bool);
            dataColumn22.DataType = typeof(int);
            this._ultraDataSource.Band.Columns.AddRange(new object[] {
            dataColumn17,
            dataColumn18,
            dataColumn19,
            dataColumn20,
            dataColumn21,
            dataColumn22});
            this._ultraDataSource.Band.Key = "SelectionOption";
            // 
            // _selectButton
            // 
            this._selectButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._selectButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._selectButton.Location = new System.Drawing.Point(160, 88);
            this._selectButton.Margin = new System.Windows.Forms.Padding(16, 4, 16, 5);
            this._selectButton.Name = "_selectButton";
            this._selectButton.Size = new System.Drawing.Size(40, 23);
            this._selectButton.TabIndex = 2;
            this._selectButton.Click += new System.EventHandler(this.SelectButton_Click);
            // 
            // _removeButton
            // 
            this._removeButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this._removeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._removeButton.Location = new System.Drawing.Point(160, 120);
            this._removeButton.Margin = new System.Windows.Forms.Padding(16, 4, 16, 5);
            this._removeButton.Name = "_removeButton";
            this._removeButton.Size = new System.Drawing.Size(40, 23);
            this._removeButton.TabIndex = 3;
            this._removeButton.Click += new System.EventHandler(this.RemoveButton_Click);
            // 
            // _selectedLabel
            // 
            this._selectedLabel.AddColon = false;
            this._selectedLabel.AutoSize = true;
            this._selectedLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._selectedLabel.Location = new System.Drawing.Point(216, 0);
            this._selectedLabel.Margin = new System.Windows.Forms.Padding(0);
            this._selectedLabel.Name = "_selectedLabel";
            this._selectedLabel.Size = new System.Drawing.Size(144, 16);
            this._selectedLabel.TabIndex = 4;
            // 
            // _selectedGrid
            // 
            this._selectedGrid.Cursor = System.Windows.Forms.Cursors.Default;
            this._selectedGrid.DataMember = "SelectionOption";
            this._selectedGrid.DataSource = this._ultraDataSource;
            this._selectedGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            _selectedGrid_DisplayLayout_Band0.ColHeadersVisible = false;
            ultraGridColumn17.Header.VisiblePosition = 0;
            ultraGridColumn17.Width = 142;
            ultraGridColumn18.Header.VisiblePosition = 1;
            ultraGridColumn18.Hidden = true;
            ultraGridColumn19.Header.VisiblePosition = 2;
            ultraGridColumn19.Hidden = true;
            ultraGridColumn20.Header.VisiblePosition = 3;
            ultraGridColumn20.Hidden = true;
            ultraGridColumn21.Header.VisiblePosition = 4;
            ultraGridColumn21.Hidden = true;
            ultraGridColumn22.Header.VisiblePosition = 5;
            ultraGridColumn22.Hidden = true;
            _selectedGrid_DisplayLayout_Band0.Columns.AddRange(new object[] {
            ultraGridColumn17,
            ultraGridColumn18,
            ultraGridColumn19,
            ultraGridColumn20,
            ultraGridColumn21,
            ultraGridColumn22});
            this._selectedGrid.DisplayLayout.BandsSerializer.Add(_selectedGrid_DisplayLayout_Band0);
            this._selectedGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._selectedGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._selectedGrid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._selectedGrid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
            this._selectedGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._selectedGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
            this._selectedGrid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
            this._selectedGrid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            appearance6.BackColor = System.Drawing.SystemColors.Control;
            this._selectedGrid.DisplayLayout.Override.RowAlternateAppearance = appearance6;
            this._selectedGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._selectedGrid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
            this._selectedGrid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._selectedGrid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._selectedGrid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._selectedGrid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._selectedGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this._selectedGrid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
            this._selectedGrid.DisplayLayout.ViewStyle = Infragistics.Win.UltraWinGrid.ViewStyle.SingleBand;
            this._selectedGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._selectedGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._selectedGrid.Location = new System.Drawing.Point(216, 16);
            this._selectedGrid.Margin = new System.Windows.Forms.Padding(0);
            this._selectedGrid.Name = "_selectedGrid";
            this._selectedGrid.ReadOnlyTemplateOnBottom = true;
            this._tableLayoutPanel.SetRowSpan(this._selectedGrid, 4);
            this._selectedGrid.Size = new System.Drawing.Size(144, 200);
            this._selectedGrid.TabIndex = 5;
            this._selectedGrid.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
            this._selectedGrid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.SelectedGrid_InitializeRow);
            this._selectedGrid.DoubleClick += new System.EventHandler(this.RemoveButton_Click);
            // 
            // SelectionListPanel
            // 
            this.AutoSize = true;
            this.Controls.Add(this._tableLayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "SelectionListPanel";
            this.Size = new System.Drawing.Size(360, 216);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._availableGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ultraDataSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._selectedGrid)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private TelveTro.Common.Controls.CaptionLabel _availableLabel;
        private TelveTro.Common.Controls.Grid.ListingGrid _availableGrid;
        private System.Windows.Forms.Button _selectButton;
        private System.Windows.Forms.Button _removeButton;
        private TelveTro.Common.Controls.CaptionLabel _selectedLabel;
        private TelveTro.Common.Controls.Grid.ListingGrid _selectedGrid;
        private Infragistics.Win.UltraWinDataSource.UltraDataSource _ultraDataSource;
    }
}
