namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
   partial class GridView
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
      /// Required method for Designer support - do not modify 
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         components = new System.ComponentModel.Container();
         Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("ProjectTemplateDefinition", -1);
         Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("RecurrenceDetails");
         Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Description");
         Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Id", -1, null, 0, Infragistics.Win.UltraWinGrid.SortIndicator.Ascending, false);
         Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Key");
         Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Selected");
         Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Imported", -1, 598969985);
         Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Recurs");
         Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
         Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
         Infragistics.Win.ValueList valueList1 = new Infragistics.Win.ValueList(598969985);
         Infragistics.Win.ValueListItem valueListItem1 = new Infragistics.Win.ValueListItem();
         Infragistics.Win.ValueListItem valueListItem2 = new Infragistics.Win.ValueListItem();
         _grid = new SmartGrid();
         _contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(components);
         _selectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         _deselectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
         _printGridMenuItem = new System.Windows.Forms.ToolStripMenuItem();
         _gridBindingSource = new System.Windows.Forms.BindingSource(components);
         ((System.ComponentModel.ISupportInitialize)(_grid)).BeginInit();
         _contextMenuStrip.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(_gridBindingSource)).BeginInit();
         SuspendLayout();
         // 
         // _grid
         // 
         _grid.ContextMenuStrip = _contextMenuStrip;
         _grid.DataSource = _gridBindingSource;
         ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
         ultraGridColumn1.Header.VisiblePosition = 5;
         ultraGridColumn1.Width = 305;
         ultraGridColumn2.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
         ultraGridColumn2.Header.VisiblePosition = 2;
         ultraGridColumn2.Width = 205;
         ultraGridColumn3.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
         ultraGridColumn3.Header.VisiblePosition = 1;
         ultraGridColumn3.Width = 86;
         ultraGridColumn4.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.None;
         ultraGridColumn4.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
         ultraGridColumn4.Header.VisiblePosition = 3;
         ultraGridColumn4.Hidden = true;
         ultraGridColumn5.Header.VisiblePosition = 0;
         ultraGridColumn5.Width = 19;
         ultraGridColumn6.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
         ultraGridColumn6.Header.VisiblePosition = 6;
         ultraGridColumn7.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
         ultraGridColumn7.Header.VisiblePosition = 4;
         ultraGridColumn7.Width = 99;
         ultraGridBand1.Columns.AddRange(new object[] { ultraGridColumn1, ultraGridColumn2, ultraGridColumn3, ultraGridColumn4, ultraGridColumn5, ultraGridColumn6, ultraGridColumn7 });
         ultraGridBand1.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.Edit;
         _grid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
         _grid.DisplayLayout.MaxColScrollRegions = 1;
         _grid.DisplayLayout.MaxRowScrollRegions = 1;
         _grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
         _grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
         _grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.Edit;
         _grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
         appearance1.BackColor = System.Drawing.SystemColors.Control;
         _grid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
         appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
         _grid.DisplayLayout.Override.RowAppearance = appearance2;
         _grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
         _grid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
         _grid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
         _grid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
         _grid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
         _grid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.CellsOnly;
         valueListItem1.DataValue = true;
         valueListItem2.DataValue = false;
         valueList1.ValueListItems.Add(valueListItem1);
         valueList1.ValueListItems.Add(valueListItem2);
         _grid.DisplayLayout.ValueLists.AddRange(new Infragistics.Win.ValueList[] { valueList1 });
         _grid.Dock = System.Windows.Forms.DockStyle.Fill;
         _grid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
         _grid.Location = new System.Drawing.Point(0, 0);
         _grid.Name = "_grid";
         _grid.ReadOnly = true;
         _grid.Size = new System.Drawing.Size(912, 610);
         _grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectTemplateDefinitionRecurrenceDetails"));
         _grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectTemplateDefinitionDescription"));
         _grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectTemplateDefinitionId"));
         _grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectTemplateDefinitionKey"));
         _grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectTemplateDefinitionSelected"));
         _grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectTemplateDefinitionImported"));
         _grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(DropDownListManager.DefinedLists.None, "ProjectTemplateDefinitionRecurrs"));
         _grid.TabIndex = 0;
         _grid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(Grid_CellChange);
         // 
         // _contextMenuStrip
         // 
         _contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { _selectAllMenuItem, _deselectAllMenuItem, toolStripSeparator1, _printGridMenuItem });
         _contextMenuStrip.Name = "_contextMenuStrip";
         _contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
         _contextMenuStrip.ShowImageMargin = false;
         _contextMenuStrip.Size = new System.Drawing.Size(141, 76);
         // 
         // _selectAllMenuItem
         // 
         _selectAllMenuItem.Name = "_selectAllMenuItem";
         _selectAllMenuItem.Size = new System.Drawing.Size(140, 22);
         _selectAllMenuItem.Click += new System.EventHandler(SelectAllMenuItem_Click);
         // 
         // _deselectAllMenuItem
         // 
         _deselectAllMenuItem.Name = "_deselectAllMenuItem";
         _deselectAllMenuItem.Size = new System.Drawing.Size(140, 22);
         _deselectAllMenuItem.Click += new System.EventHandler(DeselectAllMenuItem_Click);
         // 
         // toolStripSeparator1
         // 
         toolStripSeparator1.Name = "toolStripSeparator1";
         toolStripSeparator1.Size = new System.Drawing.Size(137, 6);
         // 
         // _printGridMenuItem
         // 
         _printGridMenuItem.Name = "_printGridMenuItem";
         _printGridMenuItem.Size = new System.Drawing.Size(140, 22);
         _printGridMenuItem.Click += new System.EventHandler(PrintGridMenuItem_Click);
         // 
         // _gridBindingSource
         // 
         _gridBindingSource.DataSource = typeof(ProjectTemplateDefinition);
         // 
         // GridView
         // 
         AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
         AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         Controls.Add(_grid);
         Name = "GridView";
         Size = new System.Drawing.Size(912, 610);
         ((System.ComponentModel.ISupportInitialize)(_grid)).EndInit();
         _contextMenuStrip.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(_gridBindingSource)).EndInit();
         ResumeLayout(false);
      }
      #endregion

      private SmartGrid _grid;
      private System.Windows.Forms.ContextMenuStrip _contextMenuStrip;
      private System.Windows.Forms.ToolStripMenuItem _selectAllMenuItem;
      private System.Windows.Forms.ToolStripMenuItem _deselectAllMenuItem;
      private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
      private System.Windows.Forms.ToolStripMenuItem _printGridMenuItem;
      private System.Windows.Forms.BindingSource _gridBindingSource;
   }
}
