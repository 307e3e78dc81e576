/*
 * Shows a dialog for entering progress-billing or adjustment entries on an invoice, using an
 * Infragistics grid. Each entry model is wrapped in a ProgressAdjustmentGridRow and bound to the
 * grid through a BindingList and a BindingSource. Hidden key columns sit beside visible ID
 * columns, and each ID column is edited with a search text box whose client, engagement and office
 * filters follow the active row. Grid events check each key/ID pair when a cell is left, clear
 * dependent cells when a key is cleared, mark the form dirty and store an error string on each
 * model after its row is committed. Deleted models are queued, and only OK on an editable invoice
 * writes the deletions and then every remaining row back to the invoice. The _initializingRow,
 * _afterCellUpdating and _suspendValidation flags keep the handlers from reacting to cell writes
 * and focus moves the form makes itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Billing.DetailBilling
{
    /// <summary>
    /// Edits a caller-supplied set of entries in place; the entry models are changed directly
    /// through the grid, but the invoice is only touched by Save.
    /// </summary>
    [RememberSizeAndLocation]
    public class ProgressAdjustmentEntryForm : JalsaLiaForm
    {
        /// <summary>
        /// One editor instance per lookup column, shared by every row, so its filters must be
        /// repointed whenever the active row changes.
        /// </summary>
        private readonly ClientSearchTextBox _clientSearchTextBox = new ClientSearchTextBox();
        private readonly EngagementSearchTextBox _engagementSearchTextBox = new EngagementSearchTextBox();
        private readonly ProjectBandedSearchTextBox _projectSearchTextBox = new ProjectBandedSearchTextBox();
        private readonly ActivitySearchTextBox _activitySearchTextBox = new ActivitySearchTextBox();
        private readonly StaffSearchTextBox _staffSearchTextBox = new StaffSearchTextBox();
        /// <summary>
        /// Supplies the client key, the client ID and the editable flag, and is the target of Save.
        /// </summary>
        private readonly InvoiceModel _invoice;
        /// <summary>
        /// Lets OnActivated run its focus sequence on the first activation only.
        /// </summary>
        private bool _firstTimeIn = true;
        /// <summary>
        /// Re-entry guard: Grid_AfterCellUpdate writes other cells of the same row, and each write
        /// raises AfterCellUpdate again. While this is true those nested calls return at once.
        /// </summary>
        private bool _afterCellUpdating;
        /// <summary>
        /// True while the form fills or activates rows itself, so that BeforeCellUpdate and
        /// AfterCellUpdate do not treat those writes as user edits, set IsDirty or start the
        /// cascade.
        /// </summary>
        private bool _initializingRow;
        /// <summary>
        /// When true, Grid_BeforeExitEditMode and Grid_BeforeRowDeactivate skip their checks. It is
        /// set while the template row is activated, while the context menu moves the active cell,
        /// and from OnClosed on.
        /// </summary>
        private bool _suspendValidation;
        /// <summary>
        /// The grid's data source. Save walks it in this order.
        /// </summary>
        private readonly BindingList<ProgressAdjustmentGridRow> _rows = new BindingList<ProgressAdjustmentGridRow>();
        /// <summary>
        /// Models of rows the user confirmed for deletion; Save applies them to the invoice before
        /// it saves the remaining rows.
        /// </summary>
        private readonly List<ProgressAdjustmentEntryModel> _deletions = new List<ProgressAdjustmentEntryModel>();
        /// <summary>
        /// Picks progress or adjustment prompt strings, the title and the grid settings key, and is
        /// stamped on each new row's model.
        /// </summary>
        private readonly SheetEntryType _sheetEntryType;

        /// <summary>
        /// Entries are wrapped before InitializeComponent, and the binding source is pointed at
        /// _rows only afterwards, replacing the row type the designer assigns. A null entry in the
        /// sequence makes the row constructor throw ArgumentNullException.
        /// </summary>
        public ProgressAdjustmentEntryForm(IEnumerable<ProgressAdjustmentEntryModel> entries, InvoiceModel invoice, SheetEntryType sheetEntryType)
        {
            foreach (var entry in entries) 
                _rows.Add(new ProgressAdjustmentGridRow(entry));

            this._invoice = invoice;
            this._sheetEntryType = sheetEntryType;

            InitializeComponent();

            _smartUserControl.SmartPanel.ImpliedDecimal = ImpliedDecimalType.Billing;
            _gridBindingSource.DataSource = _rows;
        }

        /// <summary>
        /// Only the out-of-range exception thrown by the Amount setter has its message shown; any
        /// other data error keeps the grid's default text.
        /// </summary>
        private void Grid_Error(object sender, ErrorEventArgs e)
        {
            if (e.DataErrorInfo.Exception is ProgressAdjustmentAmountOutOfRangeException)
                e.ErrorText = e.DataErrorInfo.Exception.Message;
        }

        /// <summary>
        /// Marking the request handled stops it from being passed on to parent controls after the
        /// help call.
        /// </summary>
        protected override void OnHelpRequested(HelpEventArgs e)
        {
            ZenlelixHelp.Default.RequestHelp();
            e.Handled = true;
        }

        /// <summary>
        /// Runs once, on the first activation: the grid gets focus and edit mode, then moves one
        /// cell forward and one cell back by tab.
        /// </summary>
        protected override void OnActivated(EventArgs e)
        {
            base.OnActivated(e);

            if (_firstTimeIn)
            {
                _firstTimeIn = false;
                _grid.Focus();
                _grid.PerformAction(UltraGridAction.EnterEditMode);
                _grid.PerformAction(UltraGridAction.NextCellByTab);
                _grid.PerformAction(UltraGridAction.PrevCellByTab);
            }
        }

        /// <summary>
        /// The order matters here. Search boxes must be attached before the template row enters
        /// edit mode, and column visibility must be set first because InitializeTemplateRow picks
        /// its start cell by whether ClientId is hidden.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            InitializeSearchTextBoxes();
            InitializeColumnsVisibility();

            if (_invoice.IsEditableInvoice)
            {
                // Activating the template row moves the active row and cell, which would otherwise
                // run the incomplete-row and key/ID checks. The finally block clears the flag even
                // if activation throws.
                _suspendValidation = true;
                try
                {
                    InitializeTemplateRow();
                }
                finally
                {
                    _suspendValidation = false;
                }
            }
            else
            {
                // A read-only invoice disables the whole grid; InitializeRow also marks each of
                // its rows NoEdit.
                _grid.Enabled = false;
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Left set for good, so edit-mode exits and row changes during teardown do not cancel
            // updates or show prompts.
            _suspendValidation = true;
            base.OnClosed(e);
        }

        /// <summary>
        /// Configures the five lookup editors and installs them as the editors of the visible ID
        /// columns. Each editor is tied by name to its hidden key column and visible ID column, is
        /// hidden, and is parented to the grid. The client editor only offers clients under the
        /// invoice's principal client key, and the engagement editor starts out filtered to the
        /// invoice client.
        /// </summary>
        private void InitializeSearchTextBoxes()
        {
            _clientSearchTextBox.FilterActiveOnly = true;
            _engagementSearchTextBox.FilterActiveOnly = true;
            _activitySearchTextBox.FilterActiveOnly = true;
            _staffSearchTextBox.FilterActiveOnly = true;
            _activitySearchTextBox.FilterBillableOnly = true;
            _clientSearchTextBox.FilterByPrincipalClientKey = _invoice.ClientKEY;

            // These member names are the CellNames constants, which match the
            // ProgressAdjustmentGridRow property names and the designer's column keys.
            _clientSearchTextBox.KeyMember = CellNames.ClientKey;
            _clientSearchTextBox.IdMember = CellNames.ClientId;
            _engagementSearchTextBox.KeyMember = CellNames.EngagementKey;
            _engagementSearchTextBox.IdMember = CellNames.EngagementId;
            _projectSearchTextBox.KeyMember = CellNames.ProjectKey;
            _projectSearchTextBox.IdMember = CellNames.ProjectId;
            _activitySearchTextBox.KeyMember = CellNames.ActivityKey;
            _activitySearchTextBox.IdMember = CellNames.ActivityId;
            _staffSearchTextBox.KeyMember = CellNames.StaffKey;
            _staffSearchTextBox.IdMember = CellNames.StaffId;

            _clientSearchTextBox.Visible = false;
            _engagementSearchTextBox.Visible = false;
            _projectSearchTextBox.Visible = false;
            _activitySearchTextBox.Visible = false;
            _staffSearchTextBox.Visible = false;

            _grid.Controls.Add(_clientSearchTextBox);
            _grid.Controls.Add(_engagementSearchTextBox);
            _grid.Controls.Add(_projectSearchTextBox);
            _grid.Controls.Add(_activitySearchTextBox);
            _grid.Controls.Add(_staffSearchTextBox);

            _grid.DisplayLayout.Bands[0].Columns[CellNames.ClientId].EditorComponent = this._clientSearchTextBox;
            _grid.DisplayLayout.Bands[0].Columns[CellNames.EngagementId].EditorComponent = this._engagementSearchTextBox;
            _grid.DisplayLayout.Bands[0].Columns[CellNames.ProjectId].EditorComponent = this._projectSearchTextBox;
            _grid.DisplayLayout.Bands[0].Columns[CellNames.ActivityId].EditorComponent = this._activitySearchTextBox;
            _grid.DisplayLayout.Bands[0].Columns[CellNames.StaffId].EditorComponent = this._staffSearchTextBox;
            
            // Starts the engagement filter on the invoice client, before any row has been
            // activated.
            UpdateEngagementSearchBox(_invoice.ClientKEY);
        }

        /// <summary>
        /// The client column is shown only when the invoice client has subsidiaries; otherwise
        /// every row uses the invoice client. The project column follows the static
        /// InvoiceModel.HideProjectColumns setting.
        /// </summary>
        private void InitializeColumnsVisibility()
        {
            bool hideClientColumn = !_invoice.Client.HasSubsidiaryClients;
            if (_grid.DisplayLayout.Bands[0].Columns[CellNames.ClientId].Hidden != hideClientColumn)
                _grid.DisplayLayout.Bands[0].Columns[CellNames.ClientId].Hidden = hideClientColumn;

            _grid.DisplayLayout.Bands[0].Columns[CellNames.ProjectId].Hidden = InvoiceModel.HideProjectColumns;
        }

        /// <summary>
        /// Activates the bottom template add-row (AllowAddNew is TemplateOnBottom in
        /// InitializeComponent) and enters edit mode on its first visible lookup column. That is
        /// ClientId when the client column is shown, and EngagementId otherwise.
        /// </summary>
        private void InitializeTemplateRow()
        {
            _initializingRow = true;

            try
            {
                UltraGridRow row = _grid.Rows.TemplateAddRow;
                row.Activate();

                string activeCellName;
                if (!row.Cells[CellNames.ClientId].Hidden) activeCellName = CellNames.ClientId;
                else activeCellName = CellNames.EngagementId;

                row.Cells[activeCellName].Activate();
                _grid.PerformAction(UltraGridAction.EnterEditMode);
            }
            finally
            {
                _initializingRow = false;
            }
        }

        /// <summary>
        /// Runs on a row's first initialization. For a read-only invoice, or a model whose
        /// adjustment cannot be changed, the row is locked and the filters are left alone.
        /// Otherwise the shared engagement and project filters are set to this row's keys, so the
        /// last row initialized sets them until Grid_AfterRowActivate sets them again.
        /// </summary>
        private void InitializeRow(UltraGridRow row)
        {
            _initializingRow = true;

            try
            {
                ProgressAdjustmentGridRow gridRow = row.ListObject as ProgressAdjustmentGridRow;
                if (gridRow == null) return;

                if (!_invoice.IsEditableInvoice || !gridRow.Model.IsAdjustmentChangeable)
                {
                    row.Activation = Activation.NoEdit;
                    return;
                }

                CellsCollection cells = row.Cells;
                object clientKey = cells[CellNames.ClientKey].Value;
                object engagementKey = cells[CellNames.EngagementKey].Value;

                UpdateEngagementSearchBox(clientKey);
                UpdateProjectSearchBox(clientKey, engagementKey);
            }
            finally
            {
                _initializingRow = false;
            }
        }

        /// <summary>
        /// Prefills a freshly inserted row from the invoice: the ClientId cell, the model's client
        /// key and the form's sheet type. It then points the filters at the invoice client with no
        /// engagement. An invoice without a client key raises ApplicationException, and the finally
        /// block still clears _initializingRow.
        /// </summary>
        private void InitializeNewRow(UltraGridRow row)
        {
            ProgressAdjustmentGridRow gridRow = row.ListObject as ProgressAdjustmentGridRow;
            if (gridRow == null) return;

            _initializingRow = true;

            try
            {
                if (!_invoice.ClientKEY.HasValue)
                    throw new ApplicationException("The invoice client key cannot be null.");

                row.Cells[CellNames.ClientId].Value = _invoice.ClientId;
                // The key is written to the model, not through the grid, so no cell update event
                // fires for it.
                gridRow.Model.ClientKEY = _invoice.ClientKEY;
                gridRow.Model.SheetEntryType = _sheetEntryType;

                UpdateEngagementSearchBox(_invoice.ClientKEY);
                UpdateProjectSearchBox(_invoice.ClientKEY, null);
            }
            finally
            {
                _initializingRow = false;
            }
        }

        /// <summary>
        /// Always sets the client filter. The office filter is set to the user's office only when
        /// an authorization token exists and lacks the CSP_Data_Billing_Bill_MOSO role; in every
        /// other case the office filter keeps whatever value it already had.
        /// </summary>
        private void UpdateEngagementSearchBox(object clientKey)
        {
            _engagementSearchTextBox.FilterByClientKey = clientKey;

            AuthorizationToken authToken = ServiceManager.TryGetCurrentAuthorization;
            if (authToken != null)
            {
                if (!authToken.Privileges.HasRole(Privileges.CSP_Data_Billing_Bill_MOSO))
                    _engagementSearchTextBox.FilterByOfficeKey = authToken.OfficeKey;
            }
        }

        /// <summary>
        /// The `as int?` casts turn anything that is not a boxed int into null. For example,
        /// DBNull.Value gives null and a boxed 42 gives 42.
        /// </summary>
        private void UpdateProjectSearchBox(object clientKey, object engagementKey)
        {
            _projectSearchTextBox.FilterByClientKey = clientKey as int?;
            _projectSearchTextBox.FilterByEngagementKey = engagementKey as int?;
        }

        /// <summary>
        /// Reports whether a row still lacks a required value; the project key is not required. A
        /// null row counts as missing. A row holding only a client key counts as blank: its
        /// ClientKey cell is cleared to DBNull as a side effect and false is returned. Otherwise
        /// any one of client, engagement, activity or staff that is not an int, or an amount that
        /// is not a decimal, makes the result true.
        /// </summary>
        private static bool IsRowMissingInformation(UltraGridRow row)
        {
            if (row == null) 
                return true;

            if (IsClientKeyOnlyCellFilled(row))
            {
                row.Cells[CellNames.ClientKey].Value = DBNull.Value;
                return false;
            }

            return !(row.Cells[CellNames.ClientKey].Value is int) ||
                   !(row.Cells[CellNames.EngagementKey].Value is int) ||
                   !(row.Cells[CellNames.ActivityKey].Value is int) ||
                   !(row.Cells[CellNames.StaffKey].Value is int) ||
                   !(row.Cells[CellNames.Amount].Value is decimal);
        }

        /// <summary>
        /// True only when the client key is an int and engagement, activity, staff and amount are
        /// all empty. This is the state InitializeNewRow leaves a new row in.
        /// </summary>
        private static bool IsClientKeyOnlyCellFilled(UltraGridRow row)
        {
            return row.Cells[CellNames.ClientKey].Value is int &&
                   !(row.Cells[CellNames.EngagementKey].Value is int) &&
                   !(row.Cells[CellNames.ActivityKey].Value is int) &&
                   !(row.Cells[CellNames.StaffKey].Value is int) &&
                   !(row.Cells[CellNames.Amount].Value is decimal);
        }

        /// <summary>
        /// Tests the grid cells and ignores the project key, so a row with only a project key still
        /// counts as empty.
        /// </summary>
        private static bool IsRowEmpty(UltraGridRow row)
        {
            if (row == null) return true;

            return !(row.Cells[CellNames.ClientKey].Value is int) &&
                   !(row.Cells[CellNames.EngagementKey].Value is int) &&
                   !(row.Cells[CellNames.ActivityKey].Value is int) &&
                   !(row.Cells[CellNames.StaffKey].Value is int) &&
                   !(row.Cells[CellNames.Amount].Value is decimal);
        }

        /// <summary>
        /// Same emptiness test as IsRowEmpty, applied to the model's nullable properties instead of
        /// the grid cells.
        /// </summary>
        private static bool IsEntryEmpty(ProgressAdjustmentEntryModel entry)
        {
            if (entry == null) return true;

            return !entry.ClientKEY.HasValue &&
                   !entry.EngagementKEY.HasValue &&
                   !entry.ActivityKEY.HasValue &&
                   !entry.StaffKEY.HasValue &&
                   !entry.Amount.HasValue;
        }

        /// <summary>
        /// Reads only the Error strings that Grid_AfterRowUpdate stores on each model; it does no
        /// validation of its own.
        /// </summary>
        private bool GridHasErrors()
        {
            foreach (var row in this._rows)
            {
                if (!string.IsNullOrEmpty(row.Model.Error))
                    return true;
            }
            return false;
        }
        
        /// <summary>
        /// Deletions are written before the saves, then every row in _rows is saved to the invoice.
        /// Clearing IsDirty afterwards stops the FormClosing handler from asking again.
        /// </summary>
        private void Save()
        {
            foreach (ProgressAdjustmentEntryModel entry in _deletions)
                entry.DeleteFromInvoice(_invoice);

            foreach (ProgressAdjustmentGridRow row in _rows)
                row.Model.SaveToInvoice(_invoice);

            IsDirty = false;
        }

        /// <summary>
        /// Accepts a pair only when both parts are set or both are empty. Key 42 with ID "C100"
        /// passes, and no key with an empty ID passes, as when a cell is cleared. Key 42 with an
        /// empty ID fails, and so does typed text with no resolved key.
        /// </summary>
        private static bool KeyAndIdAreValid(object key, string id)
        {
            var keyValid = key is int;
            var idValid = !string.IsNullOrEmpty(id);

            return keyValid == idValid;
        }

        /// <summary>
        /// With no selected rows, the active row is selected and deleted; otherwise the selected
        /// rows are deleted. Passing true asks for the prompt, which Grid_BeforeRowsDeleted
        /// replaces with its own.
        /// </summary>
        private void DeleteEntryMenuItem_Click(object sender, EventArgs e)
        {
            if (_grid.Selected.Rows.Count == 0 && _grid.ActiveRow != null)
            {
                _grid.ActiveRow.Selected = true;
                _grid.ActiveRow.Delete(true);
            }
            else
            {
                _grid.DeleteSelectedRows(true);
            }

            // Do not set this form's dirty property to true here. If the
            // user clicks Cancel then the entries remain in the database.
            // Any deleted entries (only unsaved entries will only appear
            // here) are saved as deletions until the user clicks Ok. The
            // deleted entries are maintained in a list so that the list
            // can be resubmitted to the rebill form if the user chooses to
            // discard and start over.
        }

        /// <summary>
        /// Also called from the FormClosing handler when the user answers Yes. Any row holding an
        /// error string blocks the whole close with a prompt. Otherwise the edits are saved when
        /// the invoice is editable, and setting DialogResult closes the dialog.
        /// </summary>
        private void OkButton_Click(object sender, EventArgs e)
        {
            if (GridHasErrors())
            {
                string prompt = this._sheetEntryType.Equals(SheetEntryType.ProgressBilling)
                                    ? BillingStrings.ProgressAdjustmentEntryForm_CompleteAllProgressEntriesPrompt
                                    : BillingStrings.ProgressAdjustmentEntryForm_CompleteAllAdjustmentEntriesPrompt;

                MessageBox.Show(this, prompt, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK,
                                MessageBoxIcon.None);
                return;
            }

            if (_invoice.IsEditableInvoice)
                Save();

            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Any save-changes prompt comes from the FormClosing handler.
        /// </summary>
        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// After a successful OK on an editable invoice, Save has already cleared IsDirty, so this
        /// handler returns without prompting.
        /// </summary>
        private void DialogBillingAdjustment_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.Cancel)
                return;

            // Save the form if there are changes and the cancel button was not pressed.
            if (!IsDirty || DialogResult == DialogResult.Cancel)
                return;

            DialogResult result = MessageBox.Show(this, BillingStrings.ProgressAdjustmentEntryForm_SaveChangesPrompt,
                                                  BrandManager.GetProductName(Formatter.CurrentUICulture),
                                                  MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            // Yes takes the OK button's path: rows with errors keep the form open, otherwise the
            // edits are saved and the form closes with OK. No closes without saving. Cancel, or
            // dismissing the box, keeps it open.
            if (result == DialogResult.Yes)
            {
                OkButton_Click(this, EventArgs.Empty);
                e.Cancel = DialogResult != DialogResult.OK;
            }
            else if (result != DialogResult.No)
                e.Cancel = true;
        }

        /// <summary>
        /// Rebuilds the right-click menu each time it opens. The delete item is added only when a
        /// row is selected or active. The mouse position is then hit-tested to find a grid cell,
        /// that cell is activated in edit mode, and if its editor implements IContextMenu its items
        /// are copied to the top of the menu.
        /// </summary>
        private void DialogContextMenu_Popup(object sender, EventArgs e)
        {
            try
            {
                _gridContextMenu.MenuItems.Clear();

                SelectedRowsCollection rows = _grid.Selected.Rows;

                // If no selected rows are found then the users right-clicked the cell he wants to delete
                // therefore, no rows are selected so the right-click pop-up menu has no options to show.
                if (rows.Count < 1 && _grid.ActiveRow == null)
                    _deleteEntryMenuItem.Enabled = false;
                else
                {
                    _deleteEntryMenuItem.Enabled = true;
                    _gridContextMenu.MenuItems.Add(_deleteEntryMenuItem);
                }

                // let us see if there are any context menu options for the current cell
                Point mousePoint = PointToClient(Cursor.Position); 
                // subtract 6 from the y-coordinate due to the header of the popup menu
                if (mousePoint.Y > 6) 
                    mousePoint = new Point(mousePoint.X, mousePoint.Y - 6);

                Infragistics.Win.UIElement uiElement = _grid.DisplayLayout.UIElement.ElementFromPoint(mousePoint);
                if (uiElement == null) 
                    return; // nothing found

                // if at least one row is selected currently then the point to the cell could be in 
                // empty space so check if any cell was found
                var cell = (UltraGridCell) uiElement.GetContext(typeof (UltraGridCell));
                if (cell == null) 
                    return; // nothing found

                // A cell in the row with index -1, or in the active row, is activated with
                // validation suspended. The finally block turns the suspension off again.
                if (cell.Row.Index == -1 || cell.Row == _grid.ActiveRow)
                    _suspendValidation = true;

                // Activation and edit mode are only forced when the cell under the mouse is not
                // already the active cell.
                if (cell != _grid.ActiveCell)
                {
                    cell.Activate();
                    _grid.PerformAction(UltraGridAction.EnterEditMode);
                }

                // If the editor_ has a menu, show it now. (Dependent on the type of cell.)
                var editor = cell.EditorComponentResolved as IContextMenu;
                if (editor == null)
                    return; // nothing found, maybe nothing under the mouse pointer

                // The editor fills its menu for this cell before the items are read.
                editor.PrepareContextMenu(cell);

                // if cell-specific menu items were found then add them to the grid's pop-up context menu
                Menu menu = editor.ContextMenu;
                if (menu.MenuItems.Count > 0)
                {
                    // add a cell-specific pop-up menu item that will only be visible if the users right-clicked a grid cell
                    for (int i = 0; i < menu.MenuItems.Count; i++)
                        _gridContextMenu.MenuItems.Add(i, menu.MenuItems[i].CloneMenu());
                }
            }
            finally
            {
                _suspendValidation = false;
            }
        }

        /// <summary>
        /// The lookup editors are shared, so their filters must follow the active row's client and
        /// engagement keys. On the add-row the engagement, activity, staff and project editors are
        /// cleared first, so text from the previous row does not carry over.
        /// </summary>
        private void Grid_AfterRowActivate(object sender, EventArgs e)
        {
            UltraGridRow row = _grid.ActiveRow;
            if (row == null) return;

            if (row.IsAddRow)
            {
                _engagementSearchTextBox.Clear();
                _activitySearchTextBox.Clear();
                _staffSearchTextBox.Clear();
                _projectSearchTextBox.Clear();
            }

            object clientKey = row.Cells[CellNames.ClientKey].Value;
            object engagementKey = row.Cells[CellNames.EngagementKey].Value;

            UpdateEngagementSearchBox(clientKey);
            UpdateProjectSearchBox(clientKey, engagementKey);
        }

        /// <summary>
        /// Cancels a user update whose new value prints the same as the current value in the
        /// invariant culture, so an unchanged re-commit neither sets IsDirty nor clears dependent
        /// cells. DBNull and null both print as "", and 5 against 5 prints "5" twice, so both are
        /// cancelled. Amount 1.50 against 1.5 prints differently and goes through.
        /// </summary>
        private void Grid_BeforeCellUpdate(object sender, BeforeCellUpdateEventArgs e)
        {
            if (_initializingRow) return;
            if (e.Cell == null) return;

            string currentValue = Convert.ToString(e.Cell.Value, CultureInfo.InvariantCulture);
            string newValue = Convert.ToString(e.NewValue, CultureInfo.InvariantCulture);

            if (currentValue.Equals(newValue, StringComparison.Ordinal))
                e.Cancel = true;
        }

        /// <summary>
        /// Every user update marks the form dirty. Only updates to the hidden key columns change
        /// other cells. Clearing the client clears engagement and project, clearing the engagement
        /// clears project, and choosing a project with no engagement fills in the engagement from
        /// the database. The cascade writes happen while _afterCellUpdating is set, so they do not
        /// run this handler again.
        /// </summary>
        private void Grid_AfterCellUpdate(object sender, CellEventArgs e)
        {
            if (_afterCellUpdating || _initializingRow)
                return;

            _afterCellUpdating = true;
            UltraGridCell activeCell = e.Cell;

            CellsCollection cells = e.Cell.Row.Cells;
            object clientKey = cells[CellNames.ClientKey].Value;
            object engagementKey = cells[CellNames.EngagementKey].Value;
            object projectKey = cells[CellNames.ProjectKey].Value;

            IsDirty = true;

            switch (activeCell.Column.Key)
            {
                case CellNames.ClientKey:
                    if (!(clientKey is int))
                    {
                        cells[CellNames.EngagementId].Value = DBNull.Value;
                        cells[CellNames.ProjectId].Value = DBNull.Value;
                        cells[CellNames.EngagementKey].Value = DBNull.Value;
                        cells[CellNames.ProjectKey].Value = DBNull.Value;
                        // From here on the local clientKey is 0, so both search boxes are filtered
                        // by client key 0 rather than by the cleared cell value.
                        clientKey = 0;
                        engagementKey = DBNull.Value;
                    }

                    UpdateEngagementSearchBox(clientKey);
                    UpdateProjectSearchBox(clientKey, engagementKey);
                    break;

                case CellNames.EngagementKey:
                    if (!(engagementKey is int))
                    {
                        cells[CellNames.ProjectId].Value = DBNull.Value;
                        cells[CellNames.ProjectKey].Value = DBNull.Value;
                    }

                    UpdateProjectSearchBox(clientKey, engagementKey);
                    break;
                case CellNames.ProjectKey:
                    // Runs only when a project is chosen on a row with no engagement. For example,
                    // picking project 310 whose engagement key is 12 fills EngagementKey 12 with
                    // its ID and narrows the project filter to engagement 12. If the lookup finds
                    // nothing, the row is left unchanged.
                    if (projectKey is int && !(engagementKey is int))
                    {
                        int? tmpEngagementKey;
                        string engagementId;

                        FindProjectEngagementKeyAndId(projectKey, out tmpEngagementKey, out engagementId);

                        if (tmpEngagementKey.HasValue)
                        {
                            cells[CellNames.EngagementKey].Value = tmpEngagementKey.Value;
                            cells[CellNames.EngagementId].Value = engagementId;
                            UpdateProjectSearchBox(clientKey, tmpEngagementKey.Value);
                        }
                    }
                    break;
            }

            _afterCellUpdating = false;
        }

        /// <summary>
        /// Reads only the project key, the engagement key and the engagement template ID field of
        /// the project with the given key, and uses the first row returned. A key that is not an
        /// int, a null table or no rows leave the outputs at null and an empty string.
        /// </summary>
        private static void FindProjectEngagementKeyAndId(object projectKey, out int? key, out string id)
        {
            key = null;
            id = string.Empty;

            if (!(projectKey is int))
                return;

            IDataService services = ServiceManager.CurrentDataService;
            DataTable table = services.QueryTable(
                (Entities.Project).DropAllBut(new FieldReference(ProjectEntity.ProjectKey), new FieldReference(ProjectEntity.EngagementKey),
                                              new FieldReference(ProjectEntity.EngagementTemplateEngagementTemplateId))
                .Restrict(new FieldReference(ProjectEntity.ProjectKey) == (int) projectKey));

            if (table == null)
                return;

            if (table.Rows.Count > 0)
            {
                DataRow row = table.Rows[0];

                key = row.Field<int?>(ProjectEntity.EngagementKey);
                id = row.Field<string>(ProjectEntity.EngagementTemplateEngagementTemplateId);
            }
        }

        /// <summary>
        /// Rejects a lookup cell whose resolved key, read from the editor, and typed text do not
        /// match under KeyAndIdAreValid. CancelUpdate puts the previous value back. The check is
        /// skipped while validation is suspended, when the cancel button has focus, or when the
        /// edit itself is being cancelled. Amount is not checked here; its range is enforced by the
        /// row's Amount setter.
        /// </summary>
        private void Grid_BeforeExitEditMode(object sender, BeforeExitEditModeEventArgs e)
        {
            if (_suspendValidation || _cancelButton.Focused)
                return;

            if (e.CancellingEditOperation)
                return;

            UltraGridCell cell = _grid.ActiveCell;
            switch (cell.Column.Key)
            {
                case CellNames.ClientId:
                    if (!KeyAndIdAreValid(_clientSearchTextBox.Key, cell.Text)) 
                        cell.CancelUpdate();
                    break;
                case CellNames.EngagementId:
                    if (!KeyAndIdAreValid(_engagementSearchTextBox.Key, cell.Text)) 
                        cell.CancelUpdate();
                    break;
                case CellNames.ProjectId:
                    if (!KeyAndIdAreValid(_projectSearchTextBox.Key, cell.Text)) 
                        cell.CancelUpdate();
                    break;
                case CellNames.ActivityId:
                    if (!KeyAndIdAreValid(_activitySearchTextBox.Key, cell.Text)) 
                        cell.CancelUpdate();
                    break;
                case CellNames.StaffId:
                    if (!KeyAndIdAreValid(_staffSearchTextBox.Key, cell.Text)) 
                        cell.CancelUpdate();
                    break;
                case CellNames.Amount:
                    break;
            }
        }

        /// <summary>
        /// Replaces the grid's own prompt with a localized Yes/No. On Yes, each row's model is
        /// queued in _deletions for Save. Deletions requested without a prompt return here at once
        /// and are not queued; both delete paths in this form ask for the prompt.
        /// </summary>
        private void Grid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
        {
            if (!e.DisplayPromptMsg) return;

            e.DisplayPromptMsg = false;
            DialogResult messageResult = MessageBox.Show(
                this, BillingStrings.ProgressAdjustmentEntryForm_DeletePrompt,
                BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo);

            if (messageResult == DialogResult.No)
                e.Cancel = true;
            else
            {
                foreach (UltraGridRow row in e.Rows)
                {
                    ProgressAdjustmentGridRow gridRow = row.ListObject as ProgressAdjustmentGridRow;
                    if (gridRow != null)
                        _deletions.Add(gridRow.Model);
                }
            }
        }

        /// <summary>
        /// A row holding nothing but the client key is not committed, so Grid_AfterRowUpdate never
        /// runs for it.
        /// </summary>
        private void Grid_BeforeRowUpdate(object sender, CancelableRowEventArgs e)
        {
            if (IsClientKeyOnlyCellFilled(e.Row)) 
                e.Cancel = true;
        }

        /// <summary>
        /// Rebuilds the model's Error string after each committed row, and OkButton_Click later
        /// refuses to close while any is set. An empty model gets no error. A missing amount gets
        /// the amount prompt, unless the cancel button contains focus. When later checks both
        /// apply, the incomplete-row message overwrites the amount message.
        /// </summary>
        private void Grid_AfterRowUpdate(object sender, RowEventArgs e)
        {
            UltraGridRow row = e.Row;
            if (row == null) return;

            ProgressAdjustmentGridRow gridRow = row.ListObject as ProgressAdjustmentGridRow;
            if (gridRow == null) return;

            ProgressAdjustmentEntryModel model = gridRow.Model;
            model.Error = string.Empty;

            if (IsEntryEmpty(model)) 
                return;

            if (!model.Amount.HasValue)
            {
                if (!_cancelButton.ContainsFocus)
                {
                    model.Error = this._sheetEntryType.Equals(SheetEntryType.ProgressBilling)
                                      ? BillingStrings.ProgressAdjustmentEntryForm_ProgressAmountNotSpecifiedPrompt
                                      : BillingStrings.
                                            ProgressAdjustmentEntryForm_AdjustmentAmountNotSpecifiedPrompt;
                }
                return;
            }

            var sheetModel = model.SheetEntryModel;
            // The live open amount is compared only when there is no sheet model or it is not a
            // new progress bill; otherwise it stays 0, and a positive amount can never fall below
            // 0.
            var liveOpenAmount = 0m;
            if (sheetModel == null || !sheetModel.IsNewProgressBill)
                liveOpenAmount = model.LiveOpenAmount;

            // Only progress-billing models are checked, and the comparison is strict. With a live
            // open amount of 500, an amount of 300 sets the error showing 500 as currency, while
            // 500 itself passes.
            if (liveOpenAmount > model.Amount && 
                model.Amount.HasValue && 
                model.SheetEntryType == SheetEntryType.ProgressBilling)
            {
                    model.Error = string.Format(Formatter.CurrentCulture,
                                                this._sheetEntryType.Equals(SheetEntryType.ProgressBilling)
                                                    ? BillingStrings.ProgressAdjustmentEntryForm_ProgressAmountCannotBeLessThanPrompt
                                                    : BillingStrings.ProgressAdjustmentEntryForm_AdjustmentAmountCannotBeLessThanPrompt,
                                                Formatter.FormatCurrency(liveOpenAmount));
            }

            // Runs even after an amount error and overwrites it. IsRowMissingInformation may also
            // clear a client-only row's client key.
            if (IsRowMissingInformation(row))
            {
                model.Error = this._sheetEntryType.Equals(SheetEntryType.ProgressBilling)
                                  ? BillingStrings.ProgressAdjustmentEntryForm_ProgressNotCompletePrompt
                                  : BillingStrings.ProgressAdjustmentEntryForm_AdjustmentNotCompletePrompt;
            }
        }

        /// <summary>
        /// Keeps the user on a partly filled row with an information box until it is complete or
        /// emptied. A row that is fully empty may be left freely. Validation is skipped while
        /// suspended, or when the cancel button has or contains focus.
        /// </summary>
        private void Grid_BeforeRowDeactivate(object sender, CancelEventArgs e)
        {
            if (_suspendValidation || _cancelButton.Focused)
                return;

            UltraGridRow row = _grid.ActiveRow;
            if (row == null) return;

            if (IsRowEmpty(row)) 
                return;

            if (IsRowMissingInformation(row) && !_cancelButton.ContainsFocus)
            {
                string message = _sheetEntryType.Equals(SheetEntryType.ProgressBilling)
                                     ? BillingStrings.ProgressAdjustmentEntryForm_ProgressNotCompletePrompt
                                     : BillingStrings.ProgressAdjustmentEntryForm_AdjustmentNotCompletePrompt;

                MessageBox.Show(this, message, BrandManager.GetProductName(Formatter.CurrentUICulture),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);

                e.Cancel = true;
            }
        }

        private void Grid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Only a row's first initialization locks it or sets the filters; later
            // re-initializations of the same row are ignored.
            if (e.ReInitialize) return;
            InitializeRow(e.Row);
        }

        /// <summary>
        /// Progress and adjustment dialogs use separate settings keys, so their grid layouts are
        /// stored apart. Settings are not attached when InVisualStudio is true.
        /// </summary>
        private void Grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // set the grid's user settings
            if (!ZenlelixEnvironment.InVisualStudio)
                _grid.GridSettings = new CommonGridSettings(this._sheetEntryType.Equals(SheetEntryType.ProgressBilling)
                                                                ? "DetailBilling.Progress"
                                                                : "DetailBilling.Adjustments");
        }

        /// <summary>
        /// Rows that already carry a client key are left alone; all others are prefilled from the
        /// invoice.
        /// </summary>
        private void Grid_AfterRowInsert(object sender, RowEventArgs e)
        {
            if (e.Row.Cells[CellNames.ClientKey].Value is int)
                return;

            InitializeNewRow(e.Row);
        }

        #region Nested type: ProgressAdjustmentGridRow

        /// <summary>
        /// Adapts an entry model to the grid. Nullable keys are exposed as object, with
        /// DBNull.Value for empty, because the form tests cell values with `is int` and clears
        /// cells with DBNull.Value. The parameterless constructor is what the binding source uses
        /// when the template row adds a new item (AllowNew is true).
        /// </summary>
        private class ProgressAdjustmentGridRow
        {
            private readonly ProgressAdjustmentEntryModel _model;

            public ProgressAdjustmentGridRow()
            {
                this._model = new ProgressAdjustmentEntryModel();
            }

            public ProgressAdjustmentGridRow(ProgressAdjustmentEntryModel model)
            {
                if (model == null)
                    throw new ArgumentNullException("model");

                this._model = model;
            }

            /// <summary>
            /// Hidden from binding, so the grid does not create a column for the model itself.
            /// </summary>
            [Bindable(false), Browsable(false)]
            public ProgressAdjustmentEntryModel Model
            {
                get { return _model; }
            }

            public object ClientKEY
            {
                get { return NullableIntToObject(this._model.ClientKEY); }
                set { this._model.ClientKEY = NullableIntFromObject(value); }
            }

            /// <summary>
            /// IDs are stored as given and read back as DBNull.Value when the model holds null.
            /// </summary>
            public object ClientId
            {
                get { return this._model.ClientId ?? DBNull.Value; }
                set { this._model.ClientId = value; }
            }

            public object EngagementKEY
            {
                get { return NullableIntToObject(this._model.EngagementKEY); }
                set { this._model.EngagementKEY = NullableIntFromObject(value); }
            }

            public object EngagementId
            {
                get { return this._model.EngagementId ?? DBNull.Value; }
                set { this._model.EngagementId = value; }
            }

            public object ProjectKEY
            {
                get { return NullableIntToObject(this._model.ProjectKEY); }
                set { this._model.ProjectKEY = NullableIntFromObject(value); }
            }

            public object ProjectId
            {
                get { return this._model.ProjectId ?? DBNull.Value; }
                set { this._model.ProjectId = value; }
            }

            public object ActivityKEY
            {
                get { return NullableIntToObject(this._model.ActivityKEY); }
                set { this._model.ActivityKEY = NullableIntFromObject(value); }
            }

            public object ActivityId
            {
                get { return this._model.ActivityId ?? DBNull.Value; }
                set { this._model.ActivityId = value; }
            }

            public object StaffKEY
            {
                get { return NullableIntToObject(this._model.StaffKEY); }
                set { this._model.StaffKEY = NullableIntFromObject(value); }
            }

            public object StaffId
            {
                get { return this._model.StaffId ?? DBNull.Value; }
                set { this._model.StaffId = value; }
            }

            /// <summary>
            /// For progress-billing models, zero and negative amounts are rejected with
            /// ProgressAdjustmentAmountOutOfRangeException, which Grid_Error shows in the grid. The
            /// lifted comparison is false for null, so clearing the amount is allowed. For example,
            /// 0 or -25 on a progress row throws, while -25 on an adjustment row is stored.
            /// </summary>
            public decimal? Amount
            {
                get { return this._model.Amount; }
                set
                {
                    if (this._model.SheetEntryType.Equals(SheetEntryType.ProgressBilling) &&
                        value <= decimal.Zero)
                    {
                        string message = string.Format(Formatter.CurrentCulture,
                                                       BillingStrings.
                                                           ProgressAdjustmentGridRow_ProgressAmountsMustBeGreaterThanZeroPrompt,
                                                       Formatter.FormatCurrency(decimal.Zero));
                        throw new ProgressAdjustmentAmountOutOfRangeException(message);
                    }
                    
                    // Otherwise, just bind the entered amount.
                    this._model.Amount = value;
                }
            }

            /// <summary>
            /// A value of 7 returns a boxed 7; null returns DBNull.Value.
            /// </summary>
            private static object NullableIntToObject(int? value)
            {
                if (value.HasValue)
                    return value.Value;
                return DBNull.Value;
            }

            /// <summary>
            /// Null and DBNull.Value become null. Any other value is unboxed with a direct int
            /// cast, so a boxed long or a string throws InvalidCastException.
            /// </summary>
            private static int? NullableIntFromObject(object value)
            {
                if ((value != null) && (value != DBNull.Value))
                    return (int)value;
                return null;
            }
        }

        #endregion

        #region Nested type: CellNames

        /// <summary>
        /// Column keys shared by the designer's columns, the ProgressAdjustmentGridRow properties
        /// and the search editors' member names. Because they are constants they can also serve as
        /// case labels in the handlers' switch statements.
        /// </summary>
        private static class CellNames
        {
            [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "str", Justification = "Value matches property name.")]
            public const string ClientKey = "ClientKEY";
            public const string ClientId = "ClientId";
            [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "str", Justification = "Value matches property name.")]
            public const string EngagementKey = "EngagementKEY";
            public const string EngagementId = "EngagementId";
            [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "str", Justification = "Value matches property name.")]
            public const string ProjectKey = "ProjectKEY";
            public const string ProjectId = "ProjectId";
            [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "str", Justification = "Value matches property name.")]
            public const string ActivityKey = "ActivityKEY";
            public const string ActivityId = "ActivityId";
            [SuppressMessage("Microsoft.Design", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "str", Justification = "Value matches property name.")]
            public const string StaffKey = "StaffKEY";
            public const string StaffId = "StaffId";
            public const string Amount = "Amount";
        }

        #endregion

        #region Language and translation functions

        /// <summary>
        /// Sets the title by sheet type, the button and menu texts, and column headers taken from
        /// the glossary terms for client, engagement, project, activity and employee. The base
        /// class runs its own translation last.
        /// </summary>
        public override void PerformTranslation()
        {
            Text = this._sheetEntryType == SheetEntryType.ProgressBilling
                       ? BillingStrings.ProgressAdjustmentEntryForm_ProgressBillsTitle
                       : BillingStrings.ProgressAdjustmentEntryForm_AdjustmentEntriesTitle;

            _deleteEntryMenuItem.Text = BillingStrings.ProgressAdjustmentEntryForm_DeleteEntryMenuText;
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;

            GlossaryTerms glossary = GlossaryTerms.Instance;

            ColumnsCollection columns = _grid.DisplayLayout.Bands[0].Columns;
            columns[CellNames.ClientId].Header.Caption = glossary.GetGlossaryTerm(CustomTerm.Client).Singular;
            columns[CellNames.EngagementId].Header.Caption = glossary.GetGlossaryTerm(CustomTerm.Engagement).Singular;
            columns[CellNames.ProjectId].Header.Caption = glossary.GetGlossaryTerm(CustomTerm.Project).Singular;
            columns[CellNames.ActivityId].Header.Caption = glossary.GetGlossaryTerm(CustomTerm.Activity).Singular;
            columns[CellNames.StaffId].Header.Caption = glossary.GetGlossaryTerm(CustomTerm.Employee).Singular;
            columns[CellNames.Amount].Header.Caption = BillingStrings.Billing_AmountColumnCaption;
            base.PerformTranslation();
        }

        #endregion

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private TelveTro.Common.Controls.SmartControls.UserControl.SmartUserControl _smartUserControl;
        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.MenuItem _deleteEntryMenuItem;
        private System.Windows.Forms.ContextMenu _gridContextMenu;
        private System.Windows.Forms.BindingSource _gridBindingSource;
        private TelveTro.Practice.Presentation.Setup.SmartGrid _grid;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

        /// <summary>
        /// The container holds components created with it, such as the grid binding source, and is
        /// disposed only on an explicit dispose.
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
        /// Designer layout. It creates one band with eleven columns in which the five key columns
        /// are hidden, puts the add-row at the bottom for InitializeTemplateRow, and gives the
        /// amount column a currency calculator drop-down. It sets the binding source to the row
        /// type, which the constructor then replaces with _rows, and wires every grid and form
        /// event handler used above.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("ProgressAdjustmentGridRow", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientKEY");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ClientId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn3 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EngagementKEY");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn4 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("EngagementId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn5 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectKEY");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn6 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ProjectId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn7 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityKEY");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn8 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("ActivityId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn9 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffKEY");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn10 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("StaffId");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn11 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Amount");
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProgressAdjustmentEntryForm));
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._gridContextMenu = new System.Windows.Forms.ContextMenu();
            this._deleteEntryMenuItem = new System.Windows.Forms.MenuItem();
            this._smartUserControl = new TelveTro.Common.Controls.SmartControls.UserControl.SmartUserControl();
            this._grid = new TelveTro.Practice.Presentation.Setup.SmartGrid();
            this._gridBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._smartUserControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).BeginInit();
            this.flowLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.Location = new System.Drawing.Point(457, 7);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 1;
            this._cancelButton.UseVisualStyleBackColor = true;
            this._cancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.Location = new System.Drawing.Point(376, 7);
            this._okButton.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 0;
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this.OkButton_Click);
            // 
            // _gridContextMenu
            // 
            this._gridContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this._deleteEntryMenuItem});
            this._gridContextMenu.Popup += new System.EventHandler(this.DialogContextMenu_Popup);
            // 
            // _deleteEntryMenuItem
            // 
            this._deleteEntryMenuItem.Index = 0;
            this._deleteEntryMenuItem.Click += new System.EventHandler(this.DeleteEntryMenuItem_Click);
            // 
            // _smartUserControl
            // 
            this._smartUserControl.BackColor = System.Drawing.SystemColors.Control;
            this._smartUserControl.Controls.Add(this._grid);
            this._smartUserControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._smartUserControl.Location = new System.Drawing.Point(8, 8);
            this._smartUserControl.Name = "_smartUserControl";
            this._smartUserControl.Size = new System.Drawing.Size(532, 307);
            this._smartUserControl.TabIndex = 3;
            this._smartUserControl.UserPrivileges = null;
            // 
            // _grid
            // 
            this._grid.ContextMenu = this._gridContextMenu;
            this._grid.DataSource = this._gridBindingSource;
            this._grid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
            ultraGridColumn1.Header.VisiblePosition = 10;
            ultraGridColumn1.Hidden = true;
            ultraGridColumn2.Header.VisiblePosition = 0;
            ultraGridColumn2.Width = 79;
            ultraGridColumn3.Header.VisiblePosition = 1;
            ultraGridColumn3.Hidden = true;
            ultraGridColumn4.Header.VisiblePosition = 2;
            ultraGridColumn4.Width = 115;
            ultraGridColumn5.Header.VisiblePosition = 5;
            ultraGridColumn5.Hidden = true;
            ultraGridColumn6.Header.VisiblePosition = 3;
            ultraGridColumn6.Width = 94;
            ultraGridColumn7.Header.VisiblePosition = 4;
            ultraGridColumn7.Hidden = true;
            ultraGridColumn8.Header.VisiblePosition = 7;
            ultraGridColumn8.Width = 77;
            ultraGridColumn9.Header.VisiblePosition = 6;
            ultraGridColumn9.Hidden = true;
            ultraGridColumn10.Header.VisiblePosition = 8;
            ultraGridColumn10.Width = 74;
            appearance1.TextHAlign = Infragistics.Win.HAlign.Right;
            ultraGridColumn11.CellAppearance = appearance1;
            ultraGridColumn11.Header.VisiblePosition = 9;
            ultraGridColumn11.Width = 72;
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
            ultraGridColumn10,
            ultraGridColumn11});
            this._grid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this._grid.DisplayLayout.MaxColScrollRegions = 1;
            this._grid.DisplayLayout.MaxRowScrollRegions = 1;
            this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.TemplateOnBottom;
            appearance2.BackColor = System.Drawing.SystemColors.Control;
            this._grid.DisplayLayout.Override.RowAlternateAppearance = appearance2;
            appearance3.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._grid.DisplayLayout.Override.RowAppearance = appearance3;
            this._grid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Free;
            this._grid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.Extended;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._grid.Location = new System.Drawing.Point(0, 0);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(532, 307);
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowClientKEY"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowClientId"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowEngagementKEY"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowEngagementId"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowProjectKEY"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowProjectId"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowActivityKEY"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowActivityId"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowStaffKEY"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.None, "ProgressAdjustmentGridRowStaffId"));
            this._grid.SmartColumns.Add(new TelveTro.Common.Controls.SmartControls.Grid.SmartColumnInfo(TelveTro.Practice.Presentation.Setup.DropDownListManager.DefinedLists.CALCULATORDROPDOWNDOLLAR, "ProgressAdjustmentGridRowAmount"));
            this._grid.TabIndex = 7;
            this._grid.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(this.Grid_AfterCellUpdate);
            this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this.Grid_InitializeLayout);
            this._grid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this.Grid_InitializeRow);
            this._grid.AfterRowActivate += new System.EventHandler(this.Grid_AfterRowActivate);
            this._grid.AfterRowInsert += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.Grid_AfterRowInsert);
            this._grid.AfterRowUpdate += new Infragistics.Win.UltraWinGrid.RowEventHandler(this.Grid_AfterRowUpdate);
            this._grid.BeforeRowUpdate += new Infragistics.Win.UltraWinGrid.CancelableRowEventHandler(this.Grid_BeforeRowUpdate);
            this._grid.BeforeExitEditMode += new Infragistics.Win.UltraWinGrid.BeforeExitEditModeEventHandler(this.Grid_BeforeExitEditMode);
            this._grid.BeforeRowDeactivate += new System.ComponentModel.CancelEventHandler(this.Grid_BeforeRowDeactivate);
            this._grid.BeforeCellUpdate += new Infragistics.Win.UltraWinGrid.BeforeCellUpdateEventHandler(this.Grid_BeforeCellUpdate);
            this._grid.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler(this.Grid_BeforeRowsDeleted);
            this._grid.Error += new Infragistics.Win.UltraWinGrid.ErrorEventHandler(this.Grid_Error);
            // 
            // _gridBindingSource
            // 
            this._gridBindingSource.AllowNew = true;
            this._gridBindingSource.DataSource = typeof(TelveTro.Practice.Billing.DetailBilling.ProgressAdjustmentEntryForm.ProgressAdjustmentGridRow);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Controls.Add(this._okButton);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(8, 315);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(0, 7, 0, 7);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(532, 37);
            this.flowLayoutPanel1.TabIndex = 5;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // ProgressAdjustmentEntryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(547, 352);
            this.Controls.Add(this._smartUserControl);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(563, 390);
            this.Name = "ProgressAdjustmentEntryForm";
            this.Padding = new System.Windows.Forms.Padding(8, 8, 7, 0);
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DialogBillingAdjustment_FormClosing);
            this.Controls.SetChildIndex(this.flowLayoutPanel1, 0);
            this.Controls.SetChildIndex(this._smartUserControl, 0);
            this._smartUserControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).EndInit();
            this.flowLayoutPanel1.ResumeLayout(false);
            base.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
