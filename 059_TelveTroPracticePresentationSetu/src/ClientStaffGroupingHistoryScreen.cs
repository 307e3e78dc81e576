/*
 * Edits one client's staff-grouping history in a grid bound to a facade built from a supplied
 * DataSet, with only the effective date and staff columns visible. SetDataBinding must run before
 * the screen loads, saves or undoes. It builds the facade, merges the data with dirty tracking
 * suspended, sets captions, binds the grid and mirrors the facade's dirty flag through SetDirty.
 * On load, focus moves to the template add row, and BeforeRowUpdate stamps each committed row with
 * the client key, grouping type and, if needed, an allocated primary key. OK and Cancel run Save
 * and Undo, which raise Saving and Undoing so a host can veto before the parent form's
 * DialogResult is set.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    public partial class ClientStaffGroupingHistoryScreen : ApplicationScreenBase
    {
        /// <summary>
        /// Written into the active row's client key cell by BeforeRowUpdate, so it must be set
        /// before the user commits rows.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ClientKey { get; set; }

        /// <summary>
        /// Written into the active row's grouping type cell by BeforeRowUpdate alongside ClientKey.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ClientStaffGroupingType ClientStaffGroupingType { get; set; }

        /// <summary>
        /// Replaced by each SetDataBinding call and null before the first, so Save, Undo and
        /// EnterEditMode need binding first.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ClientSetupFacade ClientFacade { get; private set; }

        /// <summary>
        /// The Client_Staff_Grouping table of ClientFacade that the grid shows; null until
        /// SetDataBinding runs.
        /// </summary>
        private DataTable _dataTable;
        /// <summary>
        /// Cell editor for the staff column: it holds the staff key but displays the description,
        /// and stays hidden until the grid uses it.
        /// </summary>
        private readonly StaffSearchTextBox _staffSearchTextBox = new StaffSearchTextBox();
        private bool _readOnly;

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get => _readOnly;
            set
            {
                // The field is stored before OnReadOnlyChanged so that the handler reads the new
                // value through ReadOnly.
                _readOnly = value;
                OnReadOnlyChanged();
            }
        }


        public ClientStaffGroupingHistoryScreen()
        {
            InitializeComponent();

            _staffSearchTextBox.KeyMember = ClientStaffGroupingEntity.StaffKey;
            _staffSearchTextBox.DescriptionMember = ClientStaffGroupingEntity.StaffDescription;
            _staffSearchTextBox.UseDescriptionForDisplayMember = true;
            _staffSearchTextBox.ContextMenu.Popup += ContextMenu_Popup;
            _staffSearchTextBox.Visible = false;

            // The staff editor has its own context menu, so a separator and a delete entry are
            // appended to it to allow removing a row while that cell is being edited.
            Menu.MenuItemCollection menuCollection = _staffSearchTextBox.ContextMenu.MenuItems;
            menuCollection.Add(new MenuItem("-"));
            menuCollection.Add(new MenuItem(Strings.ClientStaffGroupingHistoryScreen_DeleteEntry, deleteToolStripMenuItem_Click));
            // The grid's delete strip decides in its Opening handler whether it may show at all.
            _deleteMenuStrip.Opening += _deleteMenuStrip_Opening;

            _grid.Controls.Add(_staffSearchTextBox);
            _grid.AfterRowUpdate += _grid_AfterRowUpdate;
            _grid.BeforeRowUpdate += _grid_BeforeRowUpdate;
            _grid.BeforeRowsDeleted += _grid_BeforeRowsDeleted;
            _grid.Error += _grid_Error;
            _grid.MouseClick += _grid_MouseClick;
        }

        private void _grid_AfterRowUpdate(object sender, RowEventArgs e)
        {
            // Re-sorts band 0 after each commit so a new or edited row moves to its place in the
            // ascending effective-date order set in InitializeLayout.
            _grid.DisplayLayout.Bands[0].SortedColumns.RefreshSort(true);
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;

            // The description takes the glossary's singular staff term as its format argument.
            _screenDescriptionLabel.Text = Strings.ClientStaffGroupingHistoryScreen_ScreenDescription.Format(
                glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular);

            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
            _deleteMenuStrip.Text = Strings.ClientStaffGroupingHistoryScreen_Delete;
            deleteToolStripMenuItem.Text = Strings.ClientStaffGroupingHistoryScreen_DeleteEntry;

            _staffSearchTextBox.PerformTranslation();
            SetGridHeaderCaptions();
        }

        /// <summary>
        /// Called from both PerformTranslation and InitializeLayout; header captions are set only
        /// once a table is bound and band 0 exists.
        /// </summary>
        private void SetGridHeaderCaptions()
        {
            var culture = Formatter.CurrentUICulture;
            culture.SetCaptions(_dataTable, ClientStaffGroupingEntity.Instance);

            if (_dataTable != null && _grid.DisplayLayout.Bands != null && _grid.DisplayLayout.Bands.Count > 0)
            {
                ColumnsCollection columns = _grid.DisplayLayout.Bands[0].Columns;
                columns[ClientStaffGroupingEntity.LowerDateInclusive].Header.Caption = culture.GetCaption("Client_Staff_Grouping", ClientStaffGroupingEntity.LowerDateInclusive);
                columns[ClientStaffGroupingEntity.StaffDescription].Header.Caption = culture.GetCaption("Client_Staff_Grouping", ClientStaffGroupingEntity.StaffDescription);
            }
        }

        /// <summary>
        /// Sets column captions from the entity and, on the first call only, a display name built
        /// from the client and staff glossary terms; the Contains check stops a second binding from
        /// adding the same key again, which would throw.
        /// </summary>
        private static void TranslateDataSource(DataSet dataSource)
        {
            var culture = Formatter.CurrentUICulture;
            var dt = dataSource.Tables["Client_Staff_Grouping"];
            culture.SetCaptions(dt, ClientStaffGroupingEntity.Instance);
            if (!dt.ExtendedProperties.Contains("DisplayTableName"))
            {
	            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
				dt.ExtendedProperties.Add("DisplayTableName", Strings.ClientStaffGroupingHistoryForm_FormTitle.Format(
					glossaryTerms.GetGlossaryTerm(CustomTerm.Client).Singular,
					glossaryTerms.GetGlossaryTerm(CustomTerm.Staff).Singular));
            }
        }

        public void SetDataBinding([NotNull] DataSet dataSet)
        {
            if (dataSet == null)
            {
                throw new ArgumentNullException(nameof(dataSet));
            }

            // Each call creates a new facade, and the grid is bound to it instead of to the
            // caller's DataSet.
            ClientFacade = new ClientSetupFacade();
            ClientFacade.Initialize();
            // Suspending dirty tracking around the merge keeps the initial load from marking the
            // screen as changed.
            ClientFacade.IsDirtySuspended = true;
            ClientFacade.Merge(dataSet);
            ClientFacade.IsDirtySuspended = false;

            TranslateDataSource(ClientFacade);

            _dataTable = ClientFacade.Tables["Client_Staff_Grouping"];
            // Null dates are allowed so a new row can be committed from the grid without a date;
            // Save flags such rows with an error instead.
            _dataTable.Columns[ClientStaffGroupingEntity.LowerDateInclusive].AllowDBNull = true;

            _grid.SetDataBinding(ClientFacade, "Client_Staff_Grouping");

            // Errors on the hidden staff key column are copied to the visible staff description
            // column so the grid can show them.
            if (ClientFacade.HasErrors)
            {
                foreach (DataRow row in _dataTable.GetErrors())
                {
                    row.SetColumnError(ClientStaffGroupingEntity.StaffDescription, row.GetColumnError(ClientStaffGroupingEntity.StaffKey));
                }
            }

            // Syncs the dirty state once, then follows later changes through the handler.
            SetDirty(ClientFacade.IsDirty);
            ClientFacade.IsDirtyChanged += facade_IsDirtyChanged;
        }

        /// <summary>
        /// Ends pending edits on every row so Save checks the values the user actually typed.
        /// </summary>
        private void EndCurrentEdits()
        {
            foreach (DataRow dr in _dataTable.Rows)
            {
                dr.EndEdit();
            }
        }

        private void OnReadOnlyChanged()
        {
            ExtensionMethods.SetEditMode(this, ReadOnly);
            _grid.ReadOnlyTemplateOnBottom = ReadOnly;
        }

        /// <summary>
        /// Puts the cursor in the template add row so a new entry can be typed at once; dirty
        /// tracking is suspended so activating the row does not mark the screen changed.
        /// </summary>
        private void EnterEditMode()
        {
            if (!ReadOnly)
            {
                ClientFacade.IsDirtySuspended = true;
                ActiveControl = _grid;
                _grid.ActiveRow = _grid.Rows.TemplateAddRow;
                _grid.PerformAction(UltraGridAction.EnterEditMode);
                ClientFacade.IsDirtySuspended = false;
            }
        }

        /// <summary>
        /// Runs after the staff editor's menu pops up and hides the grid's delete strip, so only
        /// one menu is shown.
        /// </summary>
        private void DisplayContextMenu()
        {
            _deleteMenuStrip.Hide();
        }

       
        private void _grid_BeforeRowUpdate(object sender, CancelableRowEventArgs e)
        {
            var primaryColumn = ClientStaffGroupingEntity.ClientStaffGroupingKey;
            _grid.ActiveRow.Cells[ClientStaffGroupingEntity.ClientStaffGroupingTypeKey].Value = ClientStaffGroupingType;
            _grid.ActiveRow.Cells[ClientStaffGroupingEntity.ClientKey].Value = ClientKey;

            // A key is allocated only when the entity's auto-number override is off and the row
            // has no int key yet, so an existing row keeps its key and a new row gets one from the
            // data service.
            if (ClientStaffGroupingEntity.Instance.PrimaryKeyAutoNumberOverride == false
                && _grid.ActiveRow != null
                && !(_grid.ActiveRow.Cells[primaryColumn].Value is int))
            {
                _grid.ActiveRow.Cells[primaryColumn].Value = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(ClientStaffGroupingEntity.Instance);
            }
        }
        
        private void _grid_BeforeRowsDeleted(object sender, BeforeRowsDeletedEventArgs e)
        {
            // Read-only cancels every deletion; otherwise the grid's confirmation prompt is
            // suppressed so the delete menu entry removes the row immediately.
            if (ReadOnly)
            {
                e.Cancel = true;
            }
            else
            {
                e.DisplayPromptMsg = false;
            }
        }

        private void facade_IsDirtyChanged(object sender, EventArgs e)
        {
            SetDirty(ClientFacade.IsDirty);
        }

        /// <summary>
        /// The dialog closes as cancelled only if no Undoing handler vetoed.
        /// </summary>
        private void _cancelButton_Click(object sender, EventArgs e)
        {
            if (Undo())
            {
                if (ParentForm != null)
                {
                    ParentForm.DialogResult = DialogResult.Cancel;
                }
            }
        }

        private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // All columns are hidden first; only the effective date (position 0, sorted ascending)
            // and staff description (position 1, using the staff search box) are then shown.
            e.Layout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            ColumnsCollection columns = e.Layout.Bands[0].Columns;

            foreach (var column in columns)
            {
                column.Hidden = true;
            }

            SetGridHeaderCaptions();

            var effectiveDateColumn = columns[ClientStaffGroupingEntity.LowerDateInclusive.ColumnName];
            effectiveDateColumn.Hidden = false;
            effectiveDateColumn.Header.VisiblePosition = 0;
            effectiveDateColumn.Width = 30;
            effectiveDateColumn.SortIndicator = SortIndicator.Ascending;

            var staffColumn = columns[ClientStaffGroupingEntity.StaffDescription];
            staffColumn.Hidden = false;
            staffColumn.Header.VisiblePosition = 1;
            staffColumn.EditorComponent = _staffSearchTextBox;

            // Grid settings are keyed by the parent control's name, so the screen must already be
            // parented when the layout initialises.
            _grid.GridSettings = new CommonGridSettings(Parent.Name);
        }

        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            _grid.ActivateGridCellOnRightClick(!ReadOnly);
            // Deferred with BeginInvoke so the delete strip is hidden after the popup has opened.
            BeginInvoke(new MethodInvoker(DisplayContextMenu));
        }

        /// <summary>
        /// The dialog closes with OK only when Save reports no errors and no Saving handler
        /// cancelled.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            if (Save())
            {
                Form parentForm = FindForm();
                if (parentForm != null)
                {
                    parentForm.DialogResult = DialogResult.OK;
                }
            }
        }

        private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_grid.ActiveRow != null && !ReadOnly)
            {
                _grid.ActiveRow.Delete();
            }
        }

        /// <summary>
        /// Only errors tied to a cell are handled; row-level errors are left as they are.
        /// </summary>
        private void _grid_Error(object sender, ErrorEventArgs e)
        {
            UltraGridCell cell = e.DataErrorInfo.Cell;
            if (cell != null)
            {
                // reset it to the original value
                cell.Value = cell.OriginalValue;
            }
        }

        private void _grid_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                _grid.ActivateGridCellOnRightClick(!ReadOnly);
            }
        }

        /// <summary>
        /// Cancels the delete strip when there is no active row, the row is the untouched template
        /// add row, the active cell's editor has its own context menu, or the screen is read-only;
        /// the |= keeps any cancel set earlier. For example, right-clicking a staff cell resolves
        /// the staff search box, which has a menu, so only that menu opens.
        /// </summary>
        private void _deleteMenuStrip_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            _grid.ActivateGridCellOnRightClick(!ReadOnly);
            UltraGridCell cell = _grid.ActiveCell;
            bool cellHasContextMenu = false;
            if (cell != null)
            {
                Control activeCellControl = cell.EditorComponentResolved;
                cellHasContextMenu = activeCellControl != null && activeCellControl.ContextMenu != null;
            }
            e.Cancel |= (_grid.ActiveRow == null || _grid.ActiveRow.IsUnmodifiedTemplateAddRow) | cellHasContextMenu | ReadOnly;
        }

        [Category("Action")]
        public event CancelEventHandler Saving;

        [Category("Action")]
        public event CancelEventHandler Undoing;

        /// <summary>
        /// Returns true at once when nothing changed. Otherwise it clears old errors, ends edits,
        /// flags each non-deleted row without an effective date, and raises Saving only if no
        /// errors remain; the result is true only when there are no errors and no handler
        /// cancelled.
        /// </summary>
        internal bool Save()
        {
            if (ClientFacade.IsDirty)
            {
                DataSetTools.ClearErrors(ClientFacade);
                EndCurrentEdits();

                DataTable clientStaffGroupTableTemp = ClientFacade.Tables["Client_Staff_Grouping"];
                DataColumn effectiveDateColumn = clientStaffGroupTableTemp.Columns[ClientStaffGroupingEntity.LowerDateInclusive];

                foreach (DataRow row in clientStaffGroupTableTemp.Rows)
                {
                    if (row.RowState != DataRowState.Deleted && row.IsNull(effectiveDateColumn))
                    {
                        row.SetColumnError(effectiveDateColumn, SetupStrings.ClientStaffGroupingHistoryScreen_EffectiveDateRequiredError);
                    }
                }

                var e = new CancelEventArgs();
                if (!ClientFacade.HasErrors)
                {
                    Saving?.Invoke(this, e);
                }

                return !ClientFacade.HasErrors && !e.Cancel;
            }
            return true;
        }

        /// <summary>
        /// Returns true at once on a clean facade; otherwise the facade is rolled back only if no
        /// Undoing handler cancels, and the result reports whether it was.
        /// </summary>
        internal bool Undo()
        {
            if (ClientFacade.IsDirty)
            {
                var e = new CancelEventArgs();

                Undoing?.Invoke(this, e);

                if (!e.Cancel)
                {
                    ClientFacade.Undo();
                }

                return !e.Cancel;
            }
            return true;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipped in the designer; BeginInvoke defers entering edit mode until loading has
            // finished.
            if (!ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
            {
                BeginInvoke(new MethodInvoker(EnterEditMode));
            }
        }
    }
}
