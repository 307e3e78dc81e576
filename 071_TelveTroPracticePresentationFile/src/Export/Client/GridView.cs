/*
 * A WinForms control that lists GridRow objects in an Infragistics grid with a checkbox column, so
 * the user can tick rows one at a time or use the context menu to select all, deselect all or
 * print the grid. The list behind Rows is bound through a BindingSource. Callers fill or change
 * Rows in place and then call UpdateGrid, because a plain List raises no change notifications.
 * Every change of selection raises RowSelectedChanged, and PerformTranslation depends on the band
 * and column keys built in InitializeComponent.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

using Infragistics.Win.UltraWinGrid;

using TelveTro.Common;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.File.Export.Client
{
    public class GridView : UserControl, IGridView<GridRow>, ITranslator
    {
        /// <summary>
        /// Must match the checkbox column key created in InitializeComponent; it is used both to
        /// set the header caption and to filter CellChange events.
        /// </summary>
        private const string SelectedColumnKey = "Selected";
        private IContainer components;
        private BindingSource _gridBindingSource;
        private SmartGrid _grid;
        private ContextMenuStrip _contextMenuStrip;
        private ToolStripMenuItem _selectAllMenuItem;
        private ToolStripMenuItem _deselectAllMenuItem;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem _printGridMenuItem;
        /// <summary>
        /// Rows hands out this same instance, so outside edits reach the grid only after
        /// UpdateGrid.
        /// </summary>
        private readonly List<GridRow> _rows = new List<GridRow>();
        #region Construction
        public GridView()
        {
            InitializeComponent();

            // Replaces the design-time DataSource, which is the GridRow type, with the live list.
            _gridBindingSource.DataSource = Rows;
            // Grid settings keyed "File.Export.Client" are attached only when
            // ZenlelixEnvironment.InVisualStudio is false.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                _grid.GridSettings = new CommonGridSettings("File.Export.Client");
            }
        }

        public void PerformTranslation()
        {
            _selectAllMenuItem.Text = Strings.ClientExportGridView_Select_All;
            _deselectAllMenuItem.Text = Strings.ClientExportGridView_Deselect_All;
            _printGridMenuItem.Text = Strings.ClientExportGridView_Print_Grid;

            var culture = Formatter.CurrentUICulture;
            // These band and column keys must stay in step with the GridRow property names and
            // InitializeComponent; the hidden Key column gets no caption.
            var band = _grid.DisplayLayout.Bands["GridRow"];
            var columns = band.Columns;
            columns[SelectedColumnKey].Header.Caption = SetupStrings.ContactExportScreen_Selected;
            // Captions come from entity metadata for the current UI culture, so they follow the
            // schema's labels rather than fixed strings.
            columns["Email"].Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Contact_Email", (string)ContactEmailEntity.Email);
            columns["Name"].Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Client", "name_1");
            columns["FirstName"].Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Client", "individual_first_name");
            columns["LastName"].Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Client", "individual_last_name");
            columns["Sort"].Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Client", "description");
            columns["ID"].Header.Caption = DesktopEntityExtensions.GetCaption(culture, "Client", "client_id");
        }
        #endregion

        #region IGridPresentation Implementation
        public event EventHandler<RowSelectedChangedEventArgs<GridRow>> RowSelectedChanged;

        public List<GridRow> Rows
        {
            get { return _rows; }
        }

        public List<GridRow> SelectedRows
        {
            // Builds a new list on each call; removing items from it leaves Rows unchanged, but
            // the GridRow objects are shared.
            get { return Rows.FindAll(r => r.Selected); }
        }

        public void UpdateGrid()
        {
            // Passing false tells the grid that only the values changed and the schema did not, so
            // it re-reads the rows without rebuilding its columns.
            _gridBindingSource.ResetBindings(false);
            _grid.Invalidate();
        }

        public void IndicateLoading(bool loading)
        {
        }
        #endregion

        #region Private Methods
        private void AssignSelectedForAllRows(bool selected)
        {
            // Sets every row first and then raises one event that carries all rows, rather than
            // one event per row; with an empty list the event still fires, carrying no rows.
            _rows.ForEach(r => r.Selected = selected);
            OnRowSelectedChanged(new RowSelectedChangedEventArgs<GridRow>(selected, Rows));
            // Refresh is needed because the flags were changed in code rather than through the
            // grid.
            UpdateGrid();
        }
        #endregion

        protected virtual void OnRowSelectedChanged(RowSelectedChangedEventArgs<GridRow> e)
        {
            if (RowSelectedChanged != null)
            {
                RowSelectedChanged(this, e);
            }
        }

        private void Grid_CellChange(object sender, CellEventArgs e)
        {
            // Only the checkbox column can change, since every other visible column is NoEdit.
            if (e.Cell.Column.Key == SelectedColumnKey)
            {
                // Commits the pending cell edit to the bound GridRow, so handlers reading
                // SelectedRows see the new state.
                e.Cell.Row.Update();
                var row = e.Cell.Row.ListObject as GridRow;
                if (row != null)
                {
                    // A null cell value counts as unselected.
                    OnRowSelectedChanged(new RowSelectedChangedEventArgs<GridRow>(((bool?)e.Cell.Value).GetValueOrDefault(), row));
                }
            }
        }

        private void SelectAllMenuItem_Click(object sender, EventArgs e)
        {
            AssignSelectedForAllRows(true);
        }

        private void DeselectAllMenuItem_Click(object sender, EventArgs e)
        {
            AssignSelectedForAllRows(false);
        }

        private void PrintGridMenuItem_Click(object sender, EventArgs e)
        {
            _grid.PrintPreviewSafely(RowPropertyCategories.All);
        }

        #region Infragistics Generated Code
        #region Dispose
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components owns the context menu strip and the binding source created in
            // InitializeComponent.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinGrid.UltraGridBand band0 = new Infragistics.Win.UltraWinGrid.UltraGridBand("GridRow", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("LastName");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sort");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("FirstName");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Key");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Name");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Selected");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Email");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._grid = new TelveTro.Practice.Presentation.Setup.SmartGrid();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._selectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._deselectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this._printGridMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._gridBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this._contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.ContextMenuStrip = this._contextMenuStrip;
            this._grid.DataSource = this._gridBindingSource;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn1.Header.VisiblePosition = 4;
            ultraGridColumn2.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn2.Header.VisiblePosition = 2;
            ultraGridColumn3.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn3.Header.VisiblePosition = 5;
            ultraGridColumn4.Header.VisiblePosition = 6;
            ultraGridColumn4.Hidden = true;
            ultraGridColumn5.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn5.Header.VisiblePosition = 3;
            ultraGridColumn6.Header.VisiblePosition = 0;
            ultraGridColumn6.Width = 22;
            ultraGridColumn7.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn7.Header.VisiblePosition = 7;
            ultraGridColumn8.CellActivation = Infragistics.Win.UltraWinGrid.Activation.NoEdit;
            ultraGridColumn8.Header.VisiblePosition = 1;
            band0.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn7,
            ultraGridColumn8});
            this._grid.DisplayLayout.BandsSerializer.Add(band0);
            this._grid.DisplayLayout.MaxColScrollRegions = 1;
            this._grid.DisplayLayout.MaxRowScrollRegions = 1;
            this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.Edit;
            this._grid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.None;
            this._grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._grid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            this._grid.DisplayLayout.Override.RowAppearance = appearance2;
            this._grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._grid.Location = new System.Drawing.Point(0, 0);
            this._grid.Name = "_grid";
            this._grid.ReadOnly = true;
            this._grid.Size = new System.Drawing.Size(856, 610);
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowLastName"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowSort"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowFirstName"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowKey"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowName"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowSelected"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowEmail"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowID"));
            this._grid.TabIndex = 0;
            this._grid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.Grid_CellChange);
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._selectAllMenuItem,
            this._deselectAllMenuItem,
            this.toolStripSeparator1,
            this._printGridMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._contextMenuStrip.ShowImageMargin = false;
            this._contextMenuStrip.Size = new System.Drawing.Size(141, 76);
            // 
            // _selectAllMenuItem
            // 
            this._selectAllMenuItem.Name = "_selectAllMenuItem";
            this._selectAllMenuItem.Size = new System.Drawing.Size(140, 22);
            this._selectAllMenuItem.Click += new System.EventHandler(this.SelectAllMenuItem_Click);
            // 
            // _deselectAllMenuItem
            // 
            this._deselectAllMenuItem.Name = "_deselectAllMenuItem";
            this._deselectAllMenuItem.Size = new System.Drawing.Size(140, 22);
            this._deselectAllMenuItem.Click += new System.EventHandler(this.DeselectAllMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(137, 6);
            // 
            // _printGridMenuItem
            // 
            this._printGridMenuItem.Name = "_printGridMenuItem";
            this._printGridMenuItem.Size = new System.Drawing.Size(140, 22);
            this._printGridMenuItem.Click += new System.EventHandler(this.PrintGridMenuItem_Click);
            // 
            // _gridBindingSource
            // 
            this._gridBindingSource.DataSource = typeof(TelveTro.Practice.Presentation.File.Export.Client.GridRow);
            // 
            // GridView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Name = "GridView";
            this.Size = new System.Drawing.Size(856, 610);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this._contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        #endregion
    }
}
