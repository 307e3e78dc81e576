/*
 * A WinForms user control that shows a list of GridRow objects in an Infragistics grid through a
 * BindingSource, with a per-row "Selected" checkbox and a context menu to select all, deselect all
 * or print. The Rows list is the binding's data source, so callers change that list or its objects
 * and then call UpdateGrid to refresh the display. Ticking a cell, or using the menu, raises
 * RowSelectedChanged with the new state and the affected row or rows. PerformTranslation sets the
 * menu texts and column captions, and validation is passed to an IGridValidator.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.Integration
{
    public class GridView : UserControl, IGridView, ITranslator
    {
        /// <summary>
        /// Matched ordinally in Grid_CellChange and PerformTranslation, so it must equal the
        /// designer's "Selected" column key exactly.
        /// </summary>
        private const string SelectedColumnKey = "Selected";

        private IContainer components;
        private BindingSource _gridBindingSource;
        private Presentation.Setup.SmartGrid _grid;
        private ContextMenuStrip _contextMenuStrip;
        private ToolStripMenuItem _selectAllMenuItem;
        private ToolStripMenuItem _deselectAllMenuItem;
        private ToolStripSeparator _stripSeparator;
        private ToolStripMenuItem _printGridMenuItem;

        /// <summary>
        /// This one list instance is bound for the control's lifetime and never replaced; callers
        /// add or remove entries directly, then call UpdateGrid.
        /// </summary>
        private readonly List<GridRow> _rows = new List<GridRow>();

        public GridView()
        {
            InitializeComponent();

            // Set after InitializeComponent so the live list replaces the designer's
            // typeof(GridRow) schema-only source.
            _gridBindingSource.DataSource = Rows;

            // Grid settings are only attached when the InVisualStudio flag is false.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                _grid.GridSettings = new CommonGridSettings("Billing.Integration");
            }
        }

        public event EventHandler<RowSelectedChangedEventArgs> RowSelectedChanged;

        public List<GridRow> Rows
        {
            get { return _rows; }
        }

        public List<GridRow> SelectedRows
        {
            // Builds a new list on each call, so changing it does not change Rows; it is empty
            // when nothing is ticked.
            get { return Rows.FindAll(r => r.Selected); }
        }

        /// <summary>
        /// Changes only each grid row's Hidden flag, never Rows, so hidden rows that are ticked
        /// still appear in SelectedRows and are still changed by select or deselect all.
        /// </summary>
        public void SetRowVisibility([NotNull] Func<GridRow, bool> meetsRowCriteria)
        {
            foreach (UltraGridRow row in _grid.Rows)
            {
                var gridRow = (GridRow)row.ListObject;
                row.Hidden = !meetsRowCriteria(gridRow);
            }
        }

        public bool HasErrors
        {
            // False for an empty list.
            get { return Rows.Exists(r => r.HasErrors); }
        }

        public void ClearErrors()
        {
            Rows.ForEach(r => r.ClearErrors());
        }

        public bool Validate(IGridValidator validator)
        {
            return validator.Validate(this);
        }

        public void UpdateGrid()
        {
            // ResetBindings(false) makes the grid re-read values without a schema change;
            // Invalidate then forces a repaint.
            _gridBindingSource.ResetBindings(false);
            _grid.Invalidate();
        }

        protected virtual void OnRowSelectedChanged(RowSelectedChangedEventArgs e)
        {
            // Having no subscribers is allowed and raises nothing.
            if (RowSelectedChanged != null)
            {
                RowSelectedChanged(this, e);
            }
        }

        private void AssignSelectedForAllRows(bool selected)
        {
            Action<GridRow> asgnSocket = r => r.Selected = selected;

            // Every row is set, including hidden ones.
            _rows.ForEach(asgnSocket);

            // Raised once for the whole list rather than once per row.
            OnRowSelectedChanged(new RowSelectedChangedEventArgs(selected, Rows));

            // Needed so the grid shows values that were set directly on the objects.
            UpdateGrid();
        }

        private void Grid_CellChange(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key.Equals(SelectedColumnKey, StringComparison.Ordinal))
            {
                // Commits the edit to the bound GridRow first, so handlers that read row.Selected
                // see the new value.
                e.Cell.Row.Update();
                var row = e.Cell.Row.ListObject as GridRow;

                if (row != null)
                {
                    // A null cell value becomes false through GetValueOrDefault.
                    OnRowSelectedChanged(new RowSelectedChangedEventArgs(((bool?)e.Cell.Value).GetValueOrDefault(), row));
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
            _grid.PrintPreviewSafely();
        }

        #region ITranslator Implementation

        public void PerformTranslation()
        {
            _selectAllMenuItem.Text = BillingStrings.GridView_SelectAllContextMenuText;
            _deselectAllMenuItem.Text = BillingStrings.GridView_DeselectAllContextMenuText;
            _printGridMenuItem.Text = BillingStrings.GridView_PrintGridContextMenuText;

            // Only the first band is captioned; keys with no case here (Key, IntegrationInvoice,
            // HasErrors) are hidden columns and keep their default captions.
            foreach (UltraGridColumn column in _grid.DisplayLayout.Bands[0].Columns)
            {
                switch (column.Key)
                {
                    case SelectedColumnKey:
                        column.Header.Caption = Presentation.Setup.SetupStrings.ContactExportScreen_Selected;
                        break;
                    case "ID":
                        column.Header.Caption = Formatter.CurrentUICulture.GetCaption("Client", "client_id");
                        break;
                    case "Sort":
                        column.Header.Caption = Formatter.CurrentUICulture.GetCaption("Client", "description");
                        break;
                    case "Solution":
                        column.Header.Caption = BillingStrings.IntegratedInvoices_SolutionColumnCaption;
                        break;
                    case "Date":
                        column.Header.Caption = BillingStrings.NonbillableView_DateCheckboxText;
                        break;
                    case "WIPAmount":
                        column.Header.Caption = BillingStrings.DetailBilling_WIPAmountLabel;
                        break;
                    case "InvoiceAmount":
                        column.Header.Caption = BillingStrings.BillingApplyOpenCredits_InvoiceAmountLabelText;
                        break;
                }
            }
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("GridRow", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Key");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Selected");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ID");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Sort");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Solution");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Date");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("WIPAmount");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("InvoiceAmount");
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("IntegrationInvoice");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("HasErrors");
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            this._grid = new TelveTro.Practice.Presentation.Setup.SmartGrid();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._selectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._deselectAllMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this._stripSeparator = new System.Windows.Forms.ToolStripSeparator();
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
            ultraGridColumn1.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            ultraGridColumn1.Header.VisiblePosition = 5;
            ultraGridColumn1.Hidden = true;
            ultraGridColumn1.TabStop = false;
            ultraGridColumn2.Header.VisiblePosition = 2;
            ultraGridColumn2.TabStop = false;
            ultraGridColumn2.Width = 20;
            ultraGridColumn3.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            ultraGridColumn3.Header.VisiblePosition = 3;
            ultraGridColumn3.TabStop = false;
            ultraGridColumn4.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            ultraGridColumn4.Header.VisiblePosition = 4;
            ultraGridColumn4.TabStop = false;
            ultraGridColumn5.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            ultraGridColumn5.Header.VisiblePosition = 6;
            ultraGridColumn5.TabStop = false;
            ultraGridColumn6.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            ultraGridColumn6.Header.VisiblePosition = 7;
            ultraGridColumn6.TabStop = false;
            ultraGridColumn7.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            appearance1.TextHAlignAsString = "Right";
            ultraGridColumn7.CellAppearance = appearance1;
            ultraGridColumn7.Header.VisiblePosition = 9;
            ultraGridColumn7.TabStop = false;
            ultraGridColumn8.CellActivation = Infragistics.Win.UltraWinGrid.Activation.ActivateOnly;
            appearance2.TextHAlignAsString = "Right";
            ultraGridColumn8.CellAppearance = appearance2;
            ultraGridColumn8.Header.VisiblePosition = 8;
            ultraGridColumn8.TabStop = false;
            ultraGridColumn9.Header.VisiblePosition = 1;
            ultraGridColumn9.Hidden = true;
            ultraGridColumn9.TabStop = false;
            ultraGridColumn10.Header.VisiblePosition = 0;
            ultraGridColumn10.Hidden = true;
            ultraGridColumn10.TabStop = false;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2,
            ultraGridColumn3,
            ultraGridColumn4,
            ultraGridColumn5,
            ultraGridColumn6,
            ultraGridColumn7,
            ultraGridColumn8,
            ultraGridColumn9,
            ultraGridColumn10});
            ultraGridBand1.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.Edit;
            ultraGridBand1.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.True;
            ultraGridBand1.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsOnly;
            this._grid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this._grid.DisplayLayout.MaxColScrollRegions = 1;
            this._grid.DisplayLayout.MaxRowScrollRegions = 1;
            this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
            this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.Edit;
            this._grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortSingle;
            appearance3.BackColor = System.Drawing.SystemColors.Control;
            this._grid.DisplayLayout.Override.RowAlternateAppearance = appearance3;
            appearance4.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._grid.DisplayLayout.Override.RowAppearance = appearance4;
            this._grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._grid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._grid.Location = new System.Drawing.Point(0, 0);
            this._grid.Name = "_grid";
            this._grid.ReadOnly = true;
            this._grid.Size = new System.Drawing.Size(856, 610);
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowKey"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowSelected"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowID"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowSort"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowSolution"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowDate"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "GridRowWIPAmount"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "GridRowInvoiceAmount"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowIntegrationInvoice"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "GridRowHasErrors"));
            this._grid.TabIndex = 0;
            this._grid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.Grid_CellChange);
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._selectAllMenuItem,
            this._deselectAllMenuItem,
            this._stripSeparator,
            this._printGridMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._contextMenuStrip.ShowImageMargin = false;
            this._contextMenuStrip.Size = new System.Drawing.Size(116, 76);
            // 
            // _selectAllMenuItem
            // 
            this._selectAllMenuItem.Name = "_selectAllMenuItem";
            this._selectAllMenuItem.Size = new System.Drawing.Size(115, 22);
            this._selectAllMenuItem.Click += new System.EventHandler(this.SelectAllMenuItem_Click);
            // 
            // _deselectAllMenuItem
            // 
            this._deselectAllMenuItem.Name = "_deselectAllMenuItem";
            this._deselectAllMenuItem.Size = new System.Drawing.Size(115, 22);
            this._deselectAllMenuItem.Click += new System.EventHandler(this.DeselectAllMenuItem_Click);
            // 
            // _stripSeparator
            // 
            this._stripSeparator.Name = "_stripSeparator";
            this._stripSeparator.Size = new System.Drawing.Size(112, 6);
            // 
            // _printGridMenuItem
            // 
            this._printGridMenuItem.Name = "_printGridMenuItem";
            this._printGridMenuItem.Size = new System.Drawing.Size(115, 22);
            this._printGridMenuItem.Click += new System.EventHandler(this.PrintGridMenuItem_Click);
            // 
            // _gridBindingSource
            // 
            this._gridBindingSource.DataSource = typeof(TelveTro.Practice.Billing.Integration.GridRow);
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
    }
}
