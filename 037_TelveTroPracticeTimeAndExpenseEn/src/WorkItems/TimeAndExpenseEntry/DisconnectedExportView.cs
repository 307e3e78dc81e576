#region Imports

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.TimeAndExpenseEntry.Models;
using TelveTro.PracticeSchema;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;

#endregion Imports

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry {
    /// <summary>
    /// Manages the interface for the disconnected export grid.  
    /// </summary>
    public partial class DisconnectedExportView : UserControl, IDisconnectedExportView, ITranslator {
        /// <summary>
        /// Occurs when the user toggles in and out of the ShowExportRows mode
        /// </summary> 
        public event EventHandler<EventArgs> ShowExportedRowsChanged;

        /// <summary>
        /// Occurs when the user clicks the Export button.
        /// </summary>
        /// <remarks>
        /// This event was duplicated from the button click because we needed a way for the CommonToolStrip to report events as if they were initiated from this view.
        /// Otherwise, the ToolStripButtonClick would not arrive to this view.
        /// </remarks>
        public event EventHandler<EventArgs> ExportButtonClicked;

        /// <summary>
        /// Occurs when the user requests to select all rows for export
        /// </summary>
        public event EventHandler<EventArgs> SelectAllButtonClicked;

        /// <summary>
        /// Occurs when the user requests to deselect all rows for export
        /// </summary>
        public event EventHandler<EventArgs> DeselectAllButtonClicked;

        /// <summary>
        /// Occurs when the user loads the view.
        /// </summary>
        public event EventHandler<EventArgs> LoadView;

        /// <summary>
        /// Occurs when a grid row is initialized
        /// </summary>
        public event EventHandler<InitializeRowEventArgs> InitializeRow;

        /// <summary>
        /// Occurs when a cell is updated
        /// </summary>
        public event EventHandler<CellEventArgs> AfterCellUpdate;

        /// <summary>
        /// Occurs when the view requests that its data be refreshed
        /// </summary>
        public event EventHandler<EventArgs> DataRefreshRequested;

        #region Fields

        /// <summary>
        /// The editor used for the amount column.
        /// </summary>
        private UltraTextEditor _amountEditor;

        /// <summary>
        /// The editor used for the unit price column.
        /// </summary>
        private UltraTextEditor _unitPriceEditor;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DisconnectedExportView"/> class.
        /// </summary>
        public DisconnectedExportView() {
            // InitializeComponent must run first, because the handlers below attach to controls it
            // creates.
            this.InitializeComponent();

            // The grid events are wired in code rather than in the designer. They are only
            // forwarded to the presenter through this view's events, and the mouse handler changes
            // how the checkbox is clicked.
            this.disconnectedExportGrid.AfterCellUpdate += this.disconnectedExportGrid_AfterCellUpdate;
            this.disconnectedExportGrid.MouseDown += this.disconnectedExportGrid_MouseDown;
            this.disconnectedExportGrid.InitializeRow += this.disconnectedExportGrid_InitializeRow;

            // The table's resize decides whether the filter line and the checkbox share one row.
            // See the resize handler for the width rule.
            this._tableLayoutPanel.Resize += this._tableLayoutPanel_Resize;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the column configurations.
        /// </summary>
        private IEnumerable<ColumnConfiguration> ColumnConfigurations => new List<ColumnConfiguration> {
        new ColumnConfiguration(
            "Selected",
            col => {
                col.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_CheckboxColumnHeader;
            },
            col => {
                // This is the only column users may edit. Every other column is ActivateOnly, so
                // the row can be focused but its values cannot be changed.
                col.CellActivation = Activation.AllowEdit;
            }),
        new ColumnConfiguration(
            "SheetDate",
            col => {
                col.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_SheetDateColumnHeader;
            },
            col => {
                col.CellActivation = Activation.ActivateOnly;
            }),
        new ColumnConfiguration(
            "StaffID",
            col => {
                col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffMember).Singular;
            },
            col => {
                col.CellActivation = Activation.ActivateOnly;
            }),
        new ColumnConfiguration(
            "ClientID",
            col => {
                col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
            },
            col => {
                col.CellActivation = Activation.ActivateOnly;
            }),
        new ColumnConfiguration(
            "EngagementID",
            col => {
                col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular;
            },
            col => {
                col.CellActivation = Activation.ActivateOnly;
            }),
            new ColumnConfiguration(
            "ProjectID",
            col => {
                col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular;
            },
            col => {
                col.CellActivation = Activation.ActivateOnly;
            }),
        new ColumnConfiguration(
            "ActivityID",
            col => {
                col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular;
            },
            col => {
                col.CellActivation = Activation.ActivateOnly;
            }),
        new ColumnConfiguration(
            "EntryDate",
            col => {
                col.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_DateColumnHeader;
            },
            col => {
                col.CellActivation = Activation.ActivateOnly;
            }),
        new ColumnConfiguration(
            "Units",
            col => {
                col.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_HoursUnitsColumnHeader;
            },
            col => {
                col.CellActivation = Activation.ActivateOnly;

                // The units column displays hours with an implied decimal, using the same scale as
                // the units field on the sheet entry entity, so the grid and the stored value
                // agree on decimal places.
                GridEffects.SetColumnCalculator(col, ImpliedDecimalType.Hours, false, SheetEntryEntity.UnitsColumnDescriptor.Scale);
            }),
        new ColumnConfiguration(
            "UnitPrice",
            col => {
                col.Header.Caption = TimeAndExpenseEntryStrings.ExpenseEntryGrid_UnitPriceColumnHeader;
            },
            col => {
                col.CellActivation = Activation.ActivateOnly;
                // The editor field is read when the delegate runs, not when the list is built. The
                // list is built fresh on each access, and InitializeLayout creates the editors
                // before it applies the configuration, so the column gets a non-null editor.
                col.EditorComponent = this._unitPriceEditor;
            }),
        new ColumnConfiguration(
            "Amount",
            col => {
                col.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_AmountColumnHeader;
            },
            col => {
                col.CellActivation = Activation.ActivateOnly;
                col.EditorComponent = this._amountEditor;
            }),
        new ColumnConfiguration(
            "Comment",
            col => {
                col.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_CommentColumnHeader;
            },
            col => {
                col.CellActivation = Activation.ActivateOnly;
            }),
        new ColumnConfiguration(
            "BillerNote",
            col => {
                col.Header.Caption = TimeAndExpenseEntryStrings.DisconnectedExportView_BillerNoteColumnHeader;
            },
            col => {
                col.CellActivation = Activation.ActivateOnly;
            })
                  };

        /// <summary>
        /// Gets the single line filter control for the export grid tab.
        /// </summary>
        public TelveTro.Common.Controls.Filters.FilterSingleLine FilterSingleLine => this._filterSingleLine;

        /// <summary>
        /// Gets the serialized properties for the export grid
        /// </summary>
        public IGridSettings GridSettings => this.disconnectedExportGrid.GridSettings;

        /// <summary>
        /// Gets or sets the data source for the grid.
        /// </summary>
        /// <value>
        /// The data source for the grid.
        /// </value>
        public TelveTro.Common.Models.ModelList<DisconnectedExportSheetEntry> DataSource {
            // The getter returns null when the binding source still holds the designer's type
            // placeholder or any other list type.
            get { return this.sheetEntryBindingSource.DataSource as TelveTro.Common.Models.ModelList<DisconnectedExportSheetEntry>; }
            set { this.sheetEntryBindingSource.DataSource = value; }
        }

        /// <summary>
        /// Gets or sets the value of the 'Show Exported' Rows checkbox.
        /// </summary>
        public bool ShowExportedRows {
            get { return this.exportedRowsCheckBox.Checked; }
            set { this.exportedRowsCheckBox.Checked = value; }
        }

        /// <summary>
        /// Gets or sets the value of the Export button.
        /// </summary>
        public bool ExportButtonEnabled {
            get { return this.exportButton.Enabled; }
            set {
                // The menu item follows the button so the export command cannot be reached from
                // the context menu while the button is disabled.
                this.exportButton.Enabled = value;
                this.exportSelectedToolStripMenuItem.Enabled = value;
            }
        }

        #endregion Properties

        #region Event Handlers
        /// <summary>
        /// Handles the Resize event of the _tableLayoutPanel control.
        /// </summary>
        /// <remarks>In cases where the width of the FilterSingleLine is getting too small because we won't be able to access the buttons,
        /// this method pushes the Show exported rows checkbox down to the next line.</remarks>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        void _tableLayoutPanel_Resize(object sender, EventArgs e) {
            // This is skipped in the designer so that moving cells at design time is not written
            // into the generated layout code.
            if (!this.DesignMode) {
                // The grid and button panel always span both columns, so only the filter line and
                // checkbox move. Their row is taken from where the filter line sits now, so the
                // checkbox follows it.
                TableLayoutPanelCellPosition p = this._tableLayoutPanel.GetCellPosition(this._filterSingleLine);

                // The width test is the filter line's minimum width plus the checkbox width. The
                // designer values are 640 and 141, so below 781 pixels the checkbox moves down one
                // row and both controls span every column. At 781 or more they share one row
                // again.
                if (this._tableLayoutPanel.Width < (this._filterSingleLine.MinimumSize.Width + this.exportedRowsCheckBox.Width)) {
                    // The row below the filter line is the second, auto-sized row, which is empty
                    // in the designer layout. The checkbox can move there without covering the
                    // grid.
                    this._tableLayoutPanel.SetCellPosition(this.exportedRowsCheckBox, new TableLayoutPanelCellPosition(p.Column, p.Row + 1));
                    this._tableLayoutPanel.SetColumnSpan(this._filterSingleLine, this._tableLayoutPanel.ColumnCount);
                    this._tableLayoutPanel.SetColumnSpan(this.exportedRowsCheckBox, this._tableLayoutPanel.ColumnCount);
                }
                else {
                    this._tableLayoutPanel.SetCellPosition(this.exportedRowsCheckBox, new TableLayoutPanelCellPosition(p.Column + 1, p.Row));
                    this._tableLayoutPanel.SetColumnSpan(this._filterSingleLine, 1);
                    this._tableLayoutPanel.SetColumnSpan(this.exportedRowsCheckBox, 1);
                }
            }
        }

        /// <summary>
        /// Handles the InitializeRow event of the disconnectedExportGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="InitializeRowEventArgs"/> instance containing the event data.</param>
        void disconnectedExportGrid_InitializeRow(object sender, InitializeRowEventArgs e) {
            // Rows are initialized again after translation, so the presenter's handler has to give
            // the same result when it runs more than once for a row.
            this.OnInitializeRow(e);
        }

        /// <summary>
        /// Fires when a grid row is initialized, providing an opportunity for the presenter to set initialization values.
        /// </summary>
        /// <param name="e">The <see cref="InitializeRowEventArgs"/> instance containing the event data.</param>
        protected virtual void OnInitializeRow(InitializeRowEventArgs e) {
            // The handler is copied to a local before the null test, so a handler removed on
            // another thread cannot cause a null call between the test and the call.
            EventHandler<InitializeRowEventArgs> handler = this.InitializeRow;
            if (handler != null) {
                handler(this, e);
            }
        }

        /// <summary>
        /// Handles the 'AfterCellUpdate' event of the disconnectedExportGrid control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="Infragistics.Win.UltraWinGrid.CellEventArgs" /> instance containing the event data. </param>
        void disconnectedExportGrid_AfterCellUpdate(object sender, CellEventArgs e) {
            this.OnAfterCellUpdate(e);
        }

        /// <summary>
        /// Fires when a grid cell is updated, providing an opportunity for the
        /// presenter to respond to user edits
        /// </summary>
        /// <param name="e">The <see cref="CellEventArgs"/> instance containing the event data.</param>
        protected virtual void OnAfterCellUpdate(CellEventArgs e) {
            EventHandler<CellEventArgs> handler = this.AfterCellUpdate;
            if (handler != null) {
                handler(this, e);
            }
        }

        /// <summary>
        /// Handles the MouseDown event of the disconnectedExportGrid control.
        /// Controls the activation of the Selected column cell
        /// </summary>
        /// <remarks>
        /// This method allows you to select the checkbox in the selected column by a single click.
        /// Without this method, the first click in the cell would only make the cell the selected cell for the row.
        /// The second click of the cell would toggle the value.
        /// The standard processing for this process does not work with single click in this grid, because we want the currently clicked on row to the be the active row.
        /// </remarks>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="System.Windows.Forms.MouseEventArgs" /> instance containing the event data. </param>
        void disconnectedExportGrid_MouseDown(object sender, MouseEventArgs e) {
            CommonAccessGrid gridSender = sender as CommonAccessGrid;
            System.Drawing.Point clickPoint = new Point(e.X, e.Y);

            if (gridSender != null) {
                UIElement element = gridSender.DisplayLayout.UIElement.ElementFromPoint(clickPoint);

                if (element != null) {
                    UltraGridCell cell = element.GetContext(typeof(UltraGridCell)) as UltraGridCell;

                    // The toggle is limited to left clicks on the "Selected" column of rows whose
                    // activation is AllowEdit, so rows the presenter locks in InitializeRow cannot
                    // be ticked by a click. Other columns keep the grid's normal click handling.
                    if (e.Button == MouseButtons.Left && cell != null && cell.Row.Activation == Activation.AllowEdit && cell.Column.Key.Equals("Selected")) {
                        // Any edit the grid started for this click is cancelled first, so the
                        // value written below is not overwritten when that edit mode ends.
                        cell.CancelUpdate();

                        // The cell is flipped by hand in one click. The second argument asks
                        // SetValue to keep the change in the undo history, and the write goes
                        // through the grid, so AfterCellUpdate still reaches the presenter.
                        if ((bool)cell.Value) {
                            cell.SetValue(false, true);
                        }
                        else {
                            cell.SetValue(true, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the 'CheckedChanged' event of the exportedRowsCheckBox control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data. </param>
        private void exportedRowsCheckBox_CheckedChanged(object sender, EventArgs e) {
            this.OnShowExportedRowsChanged();
        }

        /// <summary>
        /// Fires the 'ShowExportedRowsChanged' event
        /// </summary>
        protected virtual void OnShowExportedRowsChanged() {
            EventHandler<EventArgs> handler = this.ShowExportedRowsChanged;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles the 'Click' event of the exportButton control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data. </param>
        private void exportButton_Click(object sender, EventArgs e) {
            this.OnExportButtonClicked();
        }

        /// <summary>
        /// Fires the 'ExportButtonClicked' event.
        /// This event was duplicated from the button click because we needed a way for the CommonToolStrip to report events as if they were initiated from this view.
        /// Otherwise, the ToolStripButtonClick would not arrive to this view.
        /// </summary>
        protected virtual void OnExportButtonClicked() {
            EventHandler<EventArgs> handler = this.ExportButtonClicked;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles the 'Load' event of the control.
        /// </summary>
        /// <remarks>Fires the LoadView event.</remarks>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // LoadView is raised after the base load has finished, so the controls and the grid
            // layout exist when the presenter first fills the view.
            this.OnLoadView();
        }

        /// <summary>
        /// Fires the 'LoadView' event.
        /// </summary>
        protected virtual void OnLoadView() {
            EventHandler<EventArgs> handler = this.LoadView;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Fires the DataRefreshRequested event
        /// </summary>
        protected virtual void OnDataRefreshRequested() {
            EventHandler<EventArgs> handler = this.DataRefreshRequested;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles the InitializeLayout event of the disconnectedExportGrid control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs" /> instance containing the event data. </param>
        private void disconnectedExportGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e) {
            // Settings are cleared while the band is rebuilt, so column changes made here are not
            // taken as user layout and saved. They are attached again as the last step, which lets
            // saved user layout apply on top of the column configuration.
            this.disconnectedExportGrid.GridSettings = null;
            this.disconnectedExportGrid.DrawFilter = new RemoveActiveRowIndicator();

            // InitializeLayout can run more than once, for example after the data source changes.
            // The null checks create each hidden editor only once, so no duplicate controls are
            // added to this view.
            if (this._amountEditor == null) {
                this._amountEditor = new UltraTextEditor {
                    DataFilter = new TimeImpliedDecimalDataFilter(TelveTro.Common.Formatter.CurrentCulture.NumberFormat.CurrencyDecimalDigits, NumberStyle.Currency, false, null),
                    Visible = false
                };

                // The editor is added to Controls, though hidden, so it is disposed with this view
                // and has a parent while the grid uses it for the Amount column.
                this.Controls.Add(this._amountEditor);
            }

            if (this._unitPriceEditor == null) {
                this._unitPriceEditor = new UltraTextEditor {
                    DataFilter = new TimeEntryUnitPriceDataFilter(SheetEntryEntity.UnitPriceColumnDescriptor.Scale),
                    Visible = false
                };

                this.Controls.Add(this._unitPriceEditor);
            }

            // Band 0 is the only band the designer defines. GetBandOrNull lets the step pass
            // through when the layout has no bands yet.
            GridEffects.InitializeLayout(GridEffects.GetBandOrNull(e.Layout.Bands, 0), this.ColumnConfigurations);

            // The key names the stored layout for this grid. Changing it orphans layouts that
            // users have already saved.
            this.disconnectedExportGrid.GridSettings = new CommonGridSettings("TimeEntry.DisconnectedExportGrid");
        }

        /// <summary>
        /// Handles the 'Click' event of the selectAllToolstripMenuItem control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data. </param>
        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e) {
            this.OnSelectAllClicked();
        }

        /// <summary>
        /// Fires the 'SelectAllButtonClicked' event
        /// </summary>
        protected virtual void OnSelectAllClicked() {
            // The active row is cleared before the presenter changes every row. Otherwise an open
            // edit on that row could commit after the bulk change and undo it for that row.
            this.disconnectedExportGrid.ActiveRow = null;

            EventHandler<EventArgs> handler = this.SelectAllButtonClicked;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }

            // The grid is redrawn after the handlers run, so ticks set on the model objects show
            // without a new data load.
            this.disconnectedExportGrid.Refresh();
        }

        /// <summary>
        /// Handles the 'Click' event of the deselectAllToolstripMenuItem control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data. </param>
        private void deselectAllToolStripMenuItem_Click(object sender, EventArgs e) {
            this.OnDeselectAllClicked();
        }

        /// <summary>
        /// Fires the 'DeselectAllButtonClicked' event
        /// </summary>
        protected virtual void OnDeselectAllClicked() {
            // Same ordering as select all: the active row is cleared before the bulk change, and
            // the grid is redrawn after it.
            this.disconnectedExportGrid.ActiveRow = null;

            EventHandler<EventArgs> handler = this.DeselectAllButtonClicked;
            if (handler != null) {
                handler(this, EventArgs.Empty);
            }

            this.disconnectedExportGrid.Refresh();
        }

        /// <summary>
        /// Handles the 'Click' event of the printGridToolStripMenuItem control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data. </param>
        private void printGridToolStripMenuItem_Click(object sender, EventArgs e) {
            // Printing covers every row property category, so the printout uses the grid's current
            // layout and appearance.
            this.disconnectedExportGrid.PrintPreviewSafely(RowPropertyCategories.All);
        }

        /// <summary>
        /// Handles the 'Click' event of the exportSelectedToolstripMenuItem control.
        /// </summary>
        /// <param name="sender"> The source of the event. </param>
        /// <param name="e"> The <see cref="System.EventArgs" /> instance containing the event data. </param>
        private void exportSelectedToolStripMenuItem_Click(object sender, EventArgs e) {
            // The context menu item raises the same event as the Export button. The presenter
            // handles both in one place, and ExportButtonEnabled enables or disables both
            // together.
            this.OnExportButtonClicked();
        }

        #endregion Event Handlers

        #region Methods

        /// <summary>
        /// Forces the view to refresh
        /// </summary>
        /// <param name="refreshData">true to force the view to call the presenter and refresh the data itself</param>
        public void Refresh(bool refreshData) {
            // Passing false does nothing here, because this overload only asks the presenter for
            // new data.
            if (refreshData) {
                this.OnDataRefreshRequested();
            }
        }

        /// <summary>
        /// Sets the active row dirty.
        /// </summary>
        public virtual void SetActiveRowDirty() {
            // An active row is needed to mark anything as changed. With no active row the call
            // does nothing.
            UltraGridRow row = this.disconnectedExportGrid.ActiveRow;

            if (row != null) {
                // The template add-row has no bound record, so the grid's add-row flag is set
                // instead of a cell value.
                if (row.IsAddRow) {
                    this.disconnectedExportGrid.Rows.AddRowModifiedByUser = true;
                }
                else {
                    // Writing zero through SetValue makes the grid count the row as edited, which
                    // is the signal this method exists to raise.
                    this.disconnectedExportGrid.ActiveRow.Cells["update__staff_KEY"].SetValue(0, true);
                }
            }
        }

        /// <summary>
        /// Finds the form that contains this view.
        /// </summary>
        /// <returns>The form that contains this view.</returns>
        Form IDisconnectedExportView.FindForm() {
            // The interface member lets the presenter reach the owning form without depending on
            // the Control type.
            return this.FindForm();
        }

        #region ITranslator Members

        /// <summary>
        /// Performs text assignments for all UI elements that display text.
        /// </summary>
        public void PerformTranslation() {
            this.exportedRowsCheckBox.Text = TimeAndExpenseEntryStrings.DisconnectedExportView_ExportedRowsCheckBoxText;
            this.exportButton.Text = TimeAndExpenseEntryStrings.DisconnectedExportView_ExportButtonText;
            this.exportSelectedToolStripMenuItem.Text = TimeAndExpenseEntryStrings.DisconnectedExportView_TransmitSelectedContextMenuText;
            this.printGridToolStripMenuItem.Text = TimeAndExpenseEntryStrings.DisconnectedExportView_PrintGridContextMenuText;
            this.selectAllToolStripMenuItem.Text = TimeAndExpenseEntryStrings.DisconnectedExportView_SelectAllContextMenuText;
            this.deselectAllToolStripMenuItem.Text = TimeAndExpenseEntryStrings.DisconnectedExportView_DeselectAllContextMenuText;

            // Column captions come from glossary terms and resource strings, so they are set again
            // on translation. The rows are then re-initialized so the presenter can re-apply text
            // and activation for each row.
            GridEffects.PerformTranslation(GridEffects.GetBandOrNull(this.disconnectedExportGrid.DisplayLayout.Bands, 0), this.ColumnConfigurations);

            this.disconnectedExportGrid.Rows.Refresh(RefreshRow.FireInitializeRow);
        }

        #endregion ITranslator Members

        #endregion Methods

        #region Nested Classes

        /// <summary>
        /// This class is used to remove the'active-row indicator' from the disconnectedExportGrid.
        /// </summary>
        private class RemoveActiveRowIndicator : IUIElementDrawFilter {

            #region IUIElementDrawFilter Members

            /// <summary>
            /// Gets the phases to filter.
            /// </summary>
            /// <param name="drawParams"> The draw params. </param>
            /// <returns> Returns a Infragistics.Win.DrawPhase enumeration. </returns>
            Infragistics.Win.DrawPhase IUIElementDrawFilter.GetPhasesToFilter(ref UIElementDrawParams drawParams) {
                // Only row selectors are filtered, and only before their image is drawn. All other
                // elements draw as usual.
                if (drawParams.Element is RowSelectorUIElement) {
                    return DrawPhase.BeforeDrawImage;
                }

                return DrawPhase.None;
            }

            /// <summary>
            /// Draws the element.
            /// </summary>
            /// <param name="drawPhase"> The draw phase. </param>
            /// <param name="drawParams"> The draw params. </param>
            /// <returns> Returns true to skip drawing the 'active-row' indicator. </returns>
            bool IUIElementDrawFilter.DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams) {
                // Returning true in this phase skips drawing the image only. The selector's
                // background and border are still drawn.
                if (drawPhase == DrawPhase.BeforeDrawImage) {
                    if (drawParams.Element is RowSelectorUIElement) {
                        // The row selector always belongs to a row, so the context lookup is not
                        // checked for null.
                        UltraGridRow row = (UltraGridRow)drawParams.Element.GetContext(typeof(UltraGridRow));

                        // The default active-row arrow is suppressed only when the row has no
                        // selector image of its own. A row with its own image still draws it.
                        if (row.IsActiveRow) {
                            if (row.RowSelectorAppearance.Image == null) {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }

            #endregion IUIElementDrawFilter Members

        }
        #endregion Nested Classes

    }
}
