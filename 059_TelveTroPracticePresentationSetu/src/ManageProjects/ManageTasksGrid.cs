/*
 * A WinForms task grid built on CommonAccessGrid that shows the "Task" band of a bound DataSet. It
 * opens TaskSetupForm dialogs for adding, viewing and editing tasks, and relays their Save, Saving
 * and Undo events out through its own events. SetDataBinding moves binding onto the UI thread.
 * OnInitializeLayout adds two unbound columns, and OnInitializeRow fills them from the
 * Schedule_Item table. Multi-row edit and completion copy the selected rows into a separate
 * TaskSetupFacade, hand it to EditMultipleTaskPresenter, and merge it back. Deleting rows raises
 * Save and then either raises Undo or reselects a nearby row. The right-click menu is rebuilt on
 * every popup from the CanAdd, CanView, CanEdit and CanDelete flags.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

#endregion

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    /// <summary>
    /// The permission flags CanAdd, CanEdit, CanDelete and CanView all default to false, so no
    /// command in this grid does anything until the host sets them.
    /// </summary>
    public class ManageTasksGrid : CommonAccessGrid, ITranslator, IErrorProvider
    {
        #region Designer fields
        private System.ComponentModel.Container components;
        /// <summary>
        /// When false, tasksContextMenu_Popup clears the menu and returns, so the context menu
        /// opens with no items.
        /// </summary>
        private bool _allowPopupMenu;
        /// <summary>
        /// Decides whether a row is reactivated after a delete and after a cancelled Add dialog;
        /// when false, neither path changes the selection.
        /// </summary>
        private bool _autoSelect;
        /// <summary>
        /// Has no fixed items; tasksContextMenu_Popup clears and refills it each time it opens.
        /// </summary>
        private System.Windows.Forms.ContextMenu _tasksContextMenu;
        /// <summary>
        /// These five items are created once in InitializeContextMenu and reused; their captions
        /// are set only by PerformTranslation.
        /// </summary>
        private System.Windows.Forms.MenuItem _menuItemAddTask;
        private System.Windows.Forms.MenuItem _menuItemEditTask;
        private System.Windows.Forms.MenuItem _menuItemDeleteTask;
        private System.Windows.Forms.MenuItem _menuItemCompleteTask;
        private System.Windows.Forms.MenuItem _menuItemPrintGrid;
        #endregion

        #region Events
        /// <summary>
        /// Raised by GetTaskSetupForm only in project-management mode, after the form is bound and
        /// before its dialog is shown, so subscribers can adjust the form.
        /// </summary>
        public event EventHandler<DataEventNullableArgs<TaskSetupForm>> AddTaskRequested;

        /// <summary>
        /// Raised through OnSave when a task form saves and after rows are deleted; if a handler
        /// sets Cancel after a delete, Undo is raised next.
        /// </summary>
        public event CancelEventHandler Save;

        public event CancelEventHandler Saving;

        /// <summary>
        /// Raised when a task form raises Undo, and when a handler cancels the Save that follows a
        /// row delete.
        /// </summary>
        public event CancelEventHandler Undo;
        #endregion

        #region Error reporting
        /// <summary>
        /// A value of -1 means no reselect is pending. OnBeforeRowsDeleted sets it to the first
        /// deleted row's index, and OnAfterRowsDeleted uses it and resets it.
        /// </summary>
        private int _deletedRowIndex = -1;

        /// <summary>
        /// When true, a right-click on empty space or on a group-by row clears the selection, as in
        /// Explorer.
        /// </summary>
        private bool _emulateExplorer = true;
        /// <summary>
        /// GetLastError returns this value and resets it to empty.
        /// </summary>
        private string _lastError = string.Empty;
        #endregion

        #region Constructors
        /// <summary>
        /// InitializeComponent must run first because it creates _tasksContextMenu, which
        /// InitializeContextMenu then assigns to ContextMenu.
        /// </summary>
        public ManageTasksGrid()
        {
            InitializeComponent();
            InitializeContextMenu();
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Also disposes the empty facade that AsyncSetDataBinding creates on demand, and clears
        /// the field so a later null binding would build a new one.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (_emptyFacade != null)
                {
                    _emptyFacade.Dispose();
                    _emptyFacade = null;
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the context menu and hooks its Popup event; limiting scroll regions to one keeps
        /// the grid from being split into several scroll panes.
        /// </summary>
        private void InitializeComponent()
        {
            this._tasksContextMenu = new System.Windows.Forms.ContextMenu();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this._tasksContextMenu.Popup += new System.EventHandler(this.tasksContextMenu_Popup);
            this.DisplayLayout.MaxColScrollRegions = 1;
            this.DisplayLayout.MaxRowScrollRegions = 1;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        #endregion

        #region IMaintainProjectManagement
        /// <summary>
        /// Read by GetTaskSetupForm to choose between a fresh ProjectSetupFacade loaded from the
        /// data service and the grid's own DataSource.
        /// </summary>
        private bool _isProjectManagement = true;

        [DefaultValue(true)]
        public bool IsProjectManagement
        {
            get { return _isProjectManagement; }
            set { _isProjectManagement = value; }
        }

        /// <summary>
        /// The Print item appears in the context menu only when this is true and the grid has at
        /// least one row.
        /// </summary>
        [DefaultValue(false)]
        public bool AllowGridPrinting { get; set; }

        [Browsable(false),
            DefaultValue(true)]
        public bool EmulateExplorer
        {
            get { return _emulateExplorer; }
            set { _emulateExplorer = value; }
        }

        /// <summary>
        /// When non-null, OnInitializeLayout creates CommonGridSettings with this key after the
        /// base layout has run.
        /// </summary>
        [Browsable(false)]
        public string GridSettingsKey { get; set; }

		#region IMaintainProjectManagement Members
		
		/// <summary>
		/// Indicates if task popup menu should be active.
		/// </summary>
        [Browsable(false),
            DefaultValue(false)]
        public bool AllowPopupMenu
        {
            get { return _allowPopupMenu; }
            set { _allowPopupMenu = value; }
        }

		#endregion

		#region ITaskSetupListControl Members
		/// <summary>
		/// Indicates if the user may add a new task.
		/// </summary>
		[DefaultValue(false)]

        public bool CanAdd { get; set; }

		/// <summary>
		/// Indicates if the user may edit an existing task.
		/// </summary>
        [Browsable(false),
			DefaultValue(false)]
		public bool CanEdit { get; set; }

		/// <summary>
		/// Indicates if the user may delete an existing task.
		/// </summary>
        [Browsable(false),
			DefaultValue(false)]
		public bool CanDelete { get; set; }

		/// <summary>
		/// Indicates if the user may view an existing task.
		/// </summary>
        [Browsable(false),
			DefaultValue(false)]
		public bool CanView { get; set; }
		#endregion

		/// <summary>
		/// Turns on and off the auto select feature.
		/// </summary>
		[Browsable(true),
		DefaultValue(false)]
		public bool AutoSelect
		{
			get { return _autoSelect; }
			set { _autoSelect = value; }
		}
		#endregion

		#region ITaskSetupListControl Members

        /// <summary>
        /// Sets the the binding of the data source and member.
        /// </summary>
        /// <param name="dataSource">The object to use as the data source for the ManageProjectGrid control.</param>
        /// <param name="dataMember">The binding path for the data source.</param>
        public void SetDataBinding(DataSet dataSource, string dataMember)
        {
            // Binding touches the control, so a call from another thread is marshalled with
            // Invoke, which blocks until the UI thread has finished the binding.
            if (InvokeRequired)
            {
                Invoke(new Action<DataSet, string>(AsyncSetDataBinding), dataSource, dataMember);
                return;
            }

            AsyncSetDataBinding(dataSource, dataMember);
        }

        /// <summary>
        /// Created on the first null binding, reused by later null bindings, and disposed with the
        /// grid.
        /// </summary>
        private TaskSetupFacade _emptyFacade;

        /// <summary>
        /// Runs on the UI thread. A null dataSource is replaced by an initialized empty
        /// TaskSetupFacade, so the grid is never bound to null. Example: two calls with null reuse
        /// the same facade, and the second call skips rebinding because DataSource already equals
        /// it.
        /// </summary>
        private void AsyncSetDataBinding(DataSet dataSource, string dataMember)
        {
            if (dataSource == null)
            {
                if (_emptyFacade == null)
                {
                    _emptyFacade = new TaskSetupFacade();
                    _emptyFacade.Initialize();
                }

                dataSource = _emptyFacade;
            }

            // A disposed control is left unbound, which matters when an Invoke from another thread
            // arrives late.
            if (!IsDisposed)
            {
                // Rebinds only when the source or the member actually changes, which avoids a
                // redundant rebind and layout pass.
                if (DataSource != dataSource || DataMember != dataMember)
                {
                    base.SetDataBinding(dataSource, dataMember);
                }
            }
        }

        #endregion

        #region Grid overrides

        /// <summary>
        /// Unmodified Up, Down, PageUp and PageDown move one row or one page through PerformAction
        /// and are marked handled; any other unmodified key stays unhandled. base.OnKeyDown still
        /// runs for every key.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!e.Alt && !e.Control && !e.Shift)
            {
                e.Handled = true;

                switch (e.KeyCode)
                {
                    case Keys.Up:
                        PerformAction(UltraGridAction.AboveRow);
                        break;

                    case Keys.Down:
                        PerformAction(UltraGridAction.BelowRow);
                        break;

                    case Keys.PageUp:
                        PerformAction(UltraGridAction.PageUpRow);
                        break;

                    case Keys.PageDown:
                        PerformAction(UltraGridAction.PageDownRow);
                        break;

                    default:
                        // Other unmodified keys fall through to the base grid's handling.
                        e.Handled = false;
                        break;
                }
            }
            else if (e.Control && e.KeyCode == Keys.A)
            {
                try
                {
                    // handle exception where there is no specified reference
                    if (DisplayLayout.Bands[0].Override.SelectTypeRow != SelectType.None)
                    {
                        Selected.Rows.AddRange(Rows.All);
                    }
                }
                catch (InvalidOperationException)
                {
                    // no major concern
                }
            }

            base.OnKeyDown(e);
        }

        /// <summary>
        /// Calls the base first so that event subscribers can cancel. A grid with CanDelete false
        /// always cancels the delete. Otherwise the grid's built-in prompt is replaced by
        /// PromptForDelete, whose true result cancels the delete.
        /// </summary>
        protected override void OnBeforeRowsDeleted(BeforeRowsDeletedEventArgs e)
        {
            _deletedRowIndex = -1;

            base.OnBeforeRowsDeleted(e);

            if (!e.Cancel)
            {
                if (!CanDelete)
                {
                    e.Cancel = true;

                    return;
                }

                if (e.DisplayPromptMsg)
                {
                    // Turns off the built-in prompt so the user sees only PromptForDelete.
                    e.DisplayPromptMsg = false;

                    e.Cancel = PromptForDelete();

                    if (e.Cancel)
                    {
                        return;
                    }
                }

                // Only the first row's index is kept; OnAfterRowsDeleted uses it to pick the row
                // to select once the rows are gone.
                _deletedRowIndex = e.Rows[0].Index;
            }
        }

        /// <summary>
        /// Raises Save first. If a handler cancels it, Undo is raised. Otherwise the row now at the
        /// deleted index is activated, clamped to the last row. Example: with 5 rows, deleting
        /// index 4 leaves 4 rows and index 3 is activated; deleting index 2 activates the row that
        /// moved up into index 2.
        /// </summary>
        protected override void OnAfterRowsDeleted()
        {
            base.OnAfterRowsDeleted();

            CancelEventArgs e = new CancelEventArgs();

            OnSave(this, e);

            if (e.Cancel)
            {
                OnUndo(new CancelEventArgs());
            }
            else if ((_deletedRowIndex != -1) && !HasColumnGroups() && (Rows.Count != 0))
            {
                // Deleting the last row leaves the index one past the end, so it is pulled back to
                // the new last row.
                if (_deletedRowIndex >= Rows.Count)
                {
                    _deletedRowIndex = Rows.Count - 1;
                }

                UltraGridRow selectedRow = Rows[_deletedRowIndex];

                if (selectedRow != null && _autoSelect)
                {
                    ActivateRow(selectedRow);
                }

                // Reset only on this path; when _autoSelect is false the index is still cleared,
                // but no row is activated.
                _deletedRowIndex = -1;
            }
        }

        /// <summary>
        /// Only live data rows get their computed cells filled; group-by rows and rows no longer
        /// valid are skipped.
        /// </summary>
        protected override void OnInitializeRow(InitializeRowEventArgs e)
        {
            base.OnInitializeRow(e);

            if (!e.Row.IsGroupByRow && e.Row.IsDataRow && e.Row.IsStillValid)
            {
                RefreshAssignedColumn(e.Row);
            }
        }

        /// <summary>
        /// Looks up the Schedule_Item row with DataRowCollection.Find, so the bound DataSet must
        /// contain a Schedule_Item table with a primary key. "In work queue" is true when the staff
        /// assignment method is WorkQueue. If no schedule item matches, or the row is not a
        /// DataRowView, the cells are left as they were.
        /// </summary>
        private static void RefreshAssignedColumn(UltraGridRow row)
        {
            DataRowView dataRowView = row.ListObject as DataRowView;
            if (dataRowView != null)
            {
                DataRow scheduleItem = dataRowView.Row.Table.DataSet.Tables["Schedule_Item"].Rows.Find(dataRowView[TaskEntity.ScheduleItemKey]);
                if (scheduleItem != null)
                {
                    row.Cells[InWorkQueueColumn].Value = (scheduleItem.Field<StaffAssignmentMethod>(ScheduleItemEntity.StaffAssignmentMethodKey) == StaffAssignmentMethod.WorkQueue);
                    row.Cells[StaffQualificationColumn].Value = scheduleItem.Field<string>(ScheduleItemEntity.StaffQualificationsFilterDescription);
                }
            }
        }

        protected override void OnInitializeLayout(InitializeLayoutEventArgs e)
        {
            // this is a fix to try and force grid to be setup and fully initialized.
            // parent method was not setting up all grid column information correctly deserializing
            GridSettings = null;

            // Everything below requires a band keyed "Task" in the layout.
            UltraGridBand task = e.Layout.Bands["Task"];

            // The Exists checks stop a repeated layout pass from adding duplicate unbound columns.
            if (!task.Columns.Exists(InWorkQueueColumn))
            {
                UltraGridColumn inWorkQueueColumn = task.Columns.Add(InWorkQueueColumn, String.Empty);
                inWorkQueueColumn.DataType = typeof(bool);
            }

            // This literal matches StaffQualificationColumn, which RefreshAssignedColumn and
            // ConfigureHeaderCaptions use to reach the same column.
            if (!task.Columns.Exists("Staff_Qualification"))
            {
                UltraGridColumn staffQualificationsColumn = task.Columns.Add("Staff_Qualification", String.Empty);
            }

            // Every Task column is made read-only and hidden here; nothing in this method makes
            // any of them visible again.
            foreach (UltraGridColumn column in task.Columns)
            {
                column.CellActivation = Activation.NoEdit;

                column.Hidden = true;

                if (column.Key == TaskEntity.CompletionOrder)
                {
                    column.CellAppearance.TextHAlign = HAlign.Right;
                }
                else if (column.Key == ProjectEntity.ProjectNumber)
                {
                    column.CellAppearance.TextHAlign = HAlign.Right;
                }
                else if (column.Key == TaskEntity.BudgetedHours)
                {
                    // Budgeted hours get the hours calculator at the scale of the schedule item's
                    // BudgetedHours field and a fixed width of 50.
                    TelveTro.Practice.Controls.Grid.GridEffects.SetColumnCalculator(column,
                        ImpliedDecimalType.Hours,
                        false,
                        ScheduleItemEntity.BudgetedHours.Scale,
                        default(decimal?),
                        default(decimal?));

                    column.Width = 50;
                }
            }

            // Captions are set before the base layout runs, and they need every column key that
            // ConfigureHeaderCaptions indexes to exist, including the two unbound columns added
            // above.
            ConfigureHeaderCaptions();

            base.OnInitializeLayout(e);

            TelveTro.Practice.Controls.Grid.GridEffects.ApplyBooleanCheckImageColumnEffect(task);

            // Settings are reattached only after the base layout, because GridSettings was set to
            // null at the start of this method.
            if (GridSettingsKey != null)
            {
                GridSettings = new CommonGridSettings(GridSettingsKey);
            }
        }

        /// <summary>
        /// Printing uses landscape pages with 50-unit margins, which PageSettings measures in
        /// hundredths of an inch. AutoFitStyle.None keeps the auto-sized column widths rather than
        /// squeezing columns to fit the page.
        /// </summary>
        protected override void OnInitializePrintPreview(CancelablePrintPreviewEventArgs e)
        {
            base.OnInitializePrintPreview(e);

			e.DefaultLogicalPageLayoutInfo.ClippingOverride = ClippingOverride.Yes;
			e.PrintDocument.DefaultPageSettings.Landscape = true;
			e.PrintDocument.DefaultPageSettings.Margins.Bottom = 50;
			e.PrintDocument.DefaultPageSettings.Margins.Left = 50;
			e.PrintDocument.DefaultPageSettings.Margins.Right = 50;
			e.PrintDocument.DefaultPageSettings.Margins.Top = 50;
			e.PrintLayout.AutoFitStyle = AutoFitStyle.None;
			e.PrintLayout.Override.ColumnAutoSizeMode = ColumnAutoSizeMode.VisibleRows;
			e.PrintLayout.Override.RowSizing = RowSizing.Free;

			UltraGridBand printBand = e.PrintLayout.Bands[0];

			// Each printed column is sized to fit its widest cell across all rows of the first
			// band.
			foreach (UltraGridColumn column in printBand.Columns)
			{
				column.PerformAutoResize(PerformAutoSizeType.AllRowsInBand);
            }
        }

        /// <summary>
        /// Only right-clicks change the selection here. Right-clicking an unselected data row makes
        /// it the only selected row, while right-clicking a row already selected keeps a
        /// multi-selection for the context menu. ActiveRow becomes the clicked row, or null when no
        /// row was hit or nothing is bound. Example: with three rows selected, right-clicking one
        /// of them keeps all three selected and makes the clicked one active.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);

            if (e.Button != MouseButtons.Right)
            {
                return;
            }

            UltraGridRow row = null;

            if (DataSource != null)
            {
                UIElement uiElement = DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));

                if (uiElement != null)
                {
                    row = uiElement.GetContext(typeof(UltraGridRow)) as UltraGridRow;

                    if (row == null || row.IsGroupByRow)
                    {
                        if (_emulateExplorer)
                        {
                            Selected.Rows.Clear();
                        }
                    }
                    else if (!row.Selected)
                    {
                        Selected.Rows.Clear();
                        row.Selected = true;
                    }
                }
                else if (_emulateExplorer)
                {
                    Selected.Rows.Clear();
                }
            }

            ActiveRow = row;
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);

            // Fix CS-124500. 
            // in some case, if we double clik that not in selected cells, we
            // dont need to open another dialog for editing task.
            if (CanView)
            {
                // Double-click arguments carry no location, so the hit test uses the current
                // cursor position converted to client coordinates.
                UltraGridUIElement mainUIElement = (UltraGridUIElement)((IUltraControlElement)this).MainUIElement;
                UIElement hitUIElement = mainUIElement.ElementFromPoint(PointToClient(Cursor.Position));

                if (hitUIElement != null)
                {
                    if (hitUIElement is ExpansionIndicatorUIElement || hitUIElement is HeaderUIElement)
                    {
                        return;
                    }

                    UltraGridRow selectedRow = hitUIElement.GetContext(typeof (UltraGridRow)) as UltraGridRow;
                    // Edit opens only when the row under the cursor is already selected and is not
                    // a group-by row.
                    if (selectedRow != null && selectedRow.Selected && !selectedRow.IsGroupByRow)
                    {
                        Edit();
                    }
                }
            }
        }

        /// <summary>
        /// Raises Save first, then refreshes the computed columns of the selected rows and the
        /// active row, because a save can change the linked Schedule_Item values. Union drops
        /// duplicates, so a row that is both selected and active is refreshed once. The refresh
        /// runs even if a handler set Cancel.
        /// </summary>
        private void OnSave(Object sender, CancelEventArgs e)
        {
            if (Save != null) Save(sender, e);

            var droppedRows = Selected.Rows.Cast<UltraGridRow>();
            var targetRows = ActiveRow != null ? new[] {ActiveRow} : Enumerable.Empty<UltraGridRow>();
            foreach (var row in droppedRows.Union(targetRows))
            {
                RefreshAssignedColumn(row);
            }
        }

        private void OnSaving(Object sender, CancelEventArgs e)
        {
            if (Saving != null) Saving(sender, e);
        }

        protected virtual void OnUndo(CancelEventArgs e)
        {
            if (Undo != null) Undo(this, e);
        }
		#endregion

		#region Event handlers

        /// <summary>
        /// Performs the Add command.
        /// </summary>
        public void Add()
        {
            // Needs both the CanAdd flag and the Add privilege. The active row is captured before
            // the dialog opens so it can be reactivated if the user cancels. When AddNewTask
            // returns null, no dialog is shown.
            if (CanAdd && ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Add))
            {

                UltraGridRow owner = ActiveRow;
                TaskSetupForm taskSetupForm = GetTaskSetupForm(null);

                try
                {
                    if (taskSetupForm.AddNewTask() != null)
                    {
                        if (taskSetupForm.ShowDialog(this) == DialogResult.Cancel)
                        {
                            if (owner != null && _autoSelect)
                            {
                                ActivateRow(owner);
                            }
                        }
                        else
                        {
                            // After a save, SelectNewestRow picks the lowest negative key, which
                            // is the new task's row, and ExpandAncestors makes it visible inside
                            // any collapsed group.
                            SelectNewestRow();
                            if (Selected.Rows.Count > 0)
                            {
                                Selected.Rows[0].ExpandAncestors();
                            }
                        }
                    }
                }
                finally
                {
                    // Runs even if the dialog throws, so the form's event relays are always
                    // detached.
                    Dispose(taskSetupForm);
                }
            }
        }

        /// <summary>
        /// Performs the Edit command.
        /// </summary>
        public void Edit()
        {
            // With more than one row selected, the rows are edited together on a copy of the data
            // that is merged back afterwards; this requires CanEdit. Otherwise the active row
            // opens in a single TaskSetupForm.
            if (Selected.Rows.Count > 1)
            {
                if (CanEdit)
                {
                    var taskSetupFacade = GetTaskSetupFacade();
                    EditMultipleTaskPresenter.ShowEditMultipleForm(this, taskSetupFacade, (DataSet)DataSource);
                    MergeTaskSetupFacade(taskSetupFacade);
                }
            }
            else
            {
                if (ActiveRow != null)
                {
                    DataRowView rowView = ActiveRow.ListObject as DataRowView;

                    if (rowView != null)
                    {
                        // The single-row dialog opens only when this multi-office check passes for
                        // the row's schedule item; otherwise a warning message box is shown
                        // instead.
                        if (TableModules.Project.CheckScheduleItemHasMultipleOfficeRole(
                            ServiceManager.CurrentDataService, (int?)rowView[TaskEntity.ScheduleItemKey],
                            Privileges.CSP_Data_SchItem_Project_View_MOSS,
                            Privileges.CSP_Data_SchItem_Project_View_MOSO))
                        {
                            TaskSetupForm taskSetupForm = GetTaskSetupForm(rowView[TaskEntity.TaskKey] as int?);

                            try
                            {
                                taskSetupForm.TaskKey = rowView[TaskEntity.TaskKey];
                                // The form is read-only unless CanEdit is true and either the row
                                // was added in this session or the user holds the Edit privilege.
                                // Example: with CanEdit true, an Unchanged row and no Edit
                                // privilege, the form opens read-only; an Added row is editable
                                // regardless of the privilege.
                                taskSetupForm.ReadOnly = !CanEdit || (rowView.Row.RowState != DataRowState.Added
                                    && !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_SchItem_Project_Tasks_Edit));

                                taskSetupForm.ShowDialog(this);

                            }
                            finally
                            {
                                Dispose(taskSetupForm);
                            }
                        }
                        else
                        {
                            string message = StringFormatter.Format(
                                SetupStrings.ManageTasksGrid_InvalidMultiOfficeViewSecurity,
                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Plural,
                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Plural,
                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.InWorkQueue).Plural);
                            MessageBox.Show(FindForm(), message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies every non-Task table of the grid's SetupFacade wholesale, but only the selected
        /// rows of the Task table, using ImportRow, which keeps each row's values and row state.
        /// Constraints are off while copying so rows can arrive in any order. The finally block
        /// turns them back on before the caller receives the result. This requires DataSource to be
        /// a SetupFacade.
        /// </summary>
        private TaskSetupFacade GetTaskSetupFacade()
        {
            TaskSetupFacade result = new TaskSetupFacade();
            result.Initialize();

            result.EnforceConstraints = false;
            try
            {
                foreach (DataTable table in result.Tables)
                {
                    if (table.TableName != "Task")
                    {
                        table.Merge(((SetupFacade)DataSource).Tables[table.TableName]);
                    }
                }

                foreach (UltraGridRow gridRow in Selected.Rows)
                {
                    result.Tables["Task"].ImportRow(((DataRowView)gridRow.ListObject).Row);
                }

                return result;
            }
            finally
            {
                DataSetToolsInPractice.RunWithConstraintViolationCheck(() => result.EnforceConstraints = true, result, Formatter.CurrentUICulture);
            }
        }
        /// <summary>
        /// Each Task row in the copy goes through RemoveDeleteTaskData before the whole copy is
        /// merged into the grid's SetupFacade. DataSet.Merge matches rows by primary key, so edited
        /// tasks update their existing rows.
        /// </summary>
        private void MergeTaskSetupFacade(DataSet taskSetupFacade)
        {
            foreach (DataRow row in taskSetupFacade.Tables["Task"].Rows)
            {
                ProjectSetupScreen.RemoveDeleteTaskData(row, (DataSet)DataSource, row.Table.DataSet);
            }

            ((SetupFacade)DataSource).Merge(taskSetupFacade);
        }

        /// <summary>
        /// Performs the Delete command.
        /// </summary>
        public void Delete()
        {
            // PerformAction(DeleteRows) sends the delete through OnBeforeRowsDeleted and
            // OnAfterRowsDeleted, so the permission check, the prompt and the Save still apply.
            if (ActiveRow != null || Selected.Rows.Count > 0)
            {
                PerformAction(UltraGridAction.DeleteRows);
            }
        }

        /// <summary>
        /// Performs the Complete command.
        /// </summary>
        private void Complete()
        {
            // Uses the same copy, present and merge steps as a multi-row Edit, but through
            // CompleteTasks, and it applies even when only one row is selected.
            if (Selected.Rows.Count > 0 && CanEdit)
            {
                var taskSetupFacade = GetTaskSetupFacade();
                EditMultipleTaskPresenter.CompleteTasks(FindForm(), taskSetupFacade);
                MergeTaskSetupFacade(taskSetupFacade);
            }
        }

        /// <summary>
        /// Activates the specified <see cref="UltraGridRow"/>.
        /// </summary>
        /// <param name="row">The row to be activated.</param>
        public void ActivateRow(UltraGridRow row)
        {
            // A null row is ignored. Otherwise the selection is cleared first so the activated row
            // becomes the only selected row.
            if (row == null)
            {
                return;
            }

            Selected.Rows.Clear();
            row.Activate();

            row.Selected = true;
        }

        /// <summary>
        /// Activates the first <see cref="UltraGridRow"/>, if one exists.
        /// </summary>
        public void ActivateFirstRow()
        {
            if (Rows != null && Rows.Count > 0)
            {
                ActivateRow(this.Rows[0]);
            }
        }
        #endregion

        #region ITranslator Members

        /// <summary>
        /// Menu captions are filled with the glossary's singular or plural task term. Column
        /// captions are refreshed only when data is bound, because ConfigureHeaderCaptions needs
        /// the Task band.
        /// </summary>
        public void PerformTranslation()
        {
            string taskTermSingular = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular;
            string taskTermPlural = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Plural;

            this._menuItemAddTask.Text = string.Format(CultureInfo.InvariantCulture, SetupStrings.ManageTasksGrid_AddTaskMenuItem, taskTermSingular);
            this._menuItemEditTask.Text = string.Format(CultureInfo.InvariantCulture, SetupStrings.ManageTasksGrid_EditSelectedTasksMenuItem, taskTermPlural);
            this._menuItemDeleteTask.Text = string.Format(CultureInfo.InvariantCulture, SetupStrings.ManageTasksGrid_DeleteSelectedTasksMenuItem, taskTermPlural);
            this._menuItemCompleteTask.Text = string.Format(CultureInfo.InvariantCulture, SetupStrings.ManageTasksGrid_CompleteSelectedTasksMenuItem, taskTermPlural);
            this._menuItemPrintGrid.Text = SetupStrings.ManageTasksGrid_PrintGridMenuItem;

            if (this.DataSource != null)
            {
                ConfigureHeaderCaptions();
                CultureInfo language = Formatter.CurrentUICulture;
                language.SetCaptions(this.DataSource as DataSet, TaskEntity.Instance);
            }
        }

        /// <summary>
        /// Indexes columns by key, so every key used here must exist in the Task band or the lookup
        /// fails. Called both from OnInitializeLayout, before the base layout, and from
        /// PerformTranslation.
        /// </summary>
        private void ConfigureHeaderCaptions()
        {
            UltraGridBand task = DisplayLayout.Bands["Task"];
            string projectTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular;
            string clientTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
            string principalTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PrincipalClient).Singular;
            string activityTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular;
            CultureInfo language = Formatter.CurrentUICulture;

            task.Columns[ProjectEntity.ProjectTemplateProjectTemplateId].Header.Caption = projectTerm;
            task.Columns[TaskEntity.ClientClientId].Header.Caption = clientTerm;
            task.Columns[TaskEntity.GalsaVelscription].Header.Caption = language.GetCaption("Task", TaskEntity.GalsaVelscription);
            task.Columns[TaskEntity.ActivityActivityId].Header.Caption = activityTerm;
            task.Columns[TaskEntity.ActivityDescription].Header.Caption = language.GetCaption("Task", TaskEntity.ActivityDescription);
            task.Columns[TaskEntity.ProjectDescription].Header.Caption = language.GetCaption("Task", TaskEntity.ProjectDescription);
            task.Columns[TaskEntity.CompletionOrder].Header.Caption = language.GetCaption("Task", TaskEntity.CompletionOrder);
            task.Columns[TaskEntity.AssignedStaffList].Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.StaffMember).Singular;
            task.Columns[InWorkQueueColumn].Header.Caption = SetupStrings.ManageTasksGrid_InWorkQueueColumn;
            task.Columns[StaffQualificationColumn].Header.Caption = language.GetCaption("Schedule_Item", ScheduleItemEntity.StaffQualificationsFilterKey);
            task.Columns[TaskEntity.BudgetedHours].Header.Caption = SetupStrings.ManageTasksGrid_BudHrsColumn;
            task.Columns[TaskEntity.Comments].Header.Caption = SetupStrings.ManageTasksGrid_CommentColumn;
            // The principal-client caption combines the glossary's principal-client and client
            // terms through a format string.
            task.Columns["principal__client_id"].Header.Caption = StringFormatter.Format(Strings.ManageTasksGrid_PrincipalClient, principalTerm, clientTerm);
            task.Columns[TaskEntity.TargetStartDate].Header.Caption = language.GetCaption("Schedule_Item", ScheduleItemEntity.TargetStartDateUtc);
            task.Columns[TaskEntity.TargetCompleteDate].Header.Caption = language.GetCaption("Schedule_Item", ScheduleItemEntity.TargetCompleteDateUtc);
            task.Columns[TaskEntity.TrackingDescriptionDescription].Header.Caption = language.GetCaption("Schedule_Item", ScheduleItemEntity.TrackingDescriptionKey);
            task.Columns[TaskEntity.ActualStartDate].Header.Caption = ControlStrings.TaskSearchTextBox_StartedColumnHeader;
            task.Columns[TaskEntity.ActualCompleteDate].Header.Caption = ControlStrings.TaskSearchTextBox_CompletedColumnHeader;
        }
        #endregion

        /// <summary>
        /// Shares this grid's BindingContext, so the form and the grid use the same currency
        /// managers. In project-management mode, an existing task's project key is queried and the
        /// project and its tasks are loaded into a new facade. A new task, whose key is null, gets
        /// an empty facade. The form's three events are hooked here, so every caller must release
        /// the form with Dispose(TaskSetupForm).
        /// </summary>
        private TaskSetupForm GetTaskSetupForm(int? taskKey)
        {
            TaskSetupForm taskSetupForm = new TaskSetupForm();
            taskSetupForm.BindingContext = this.BindingContext;
            taskSetupForm.HideExtraButtons = true;
            if (this.IsProjectManagement)
            {
                int? projectKey = null;
                if (taskKey != null)
                {
                    projectKey = ServiceManager.CurrentDataService.QueryScalar(Entities.Task
                        .Restrict(Fields.TaskKey == taskKey.Value)
                        .DropAllBut(Fields.ProjectKey)) as int?;
                }

                ProjectSetupFacade projectSetupFacade = new ProjectSetupFacade();
                projectSetupFacade.Initialize();

                if (projectKey != null)
                {
                    projectSetupFacade.Load(projectKey.Value);
                    projectSetupFacade.LoadTasksForProject(projectKey.Value);
                }

                taskSetupForm.BindData(projectSetupFacade, this.DataMember);
                if (this.AddTaskRequested != null)
                {
                    this.AddTaskRequested(this, new DataEventNullableArgs<TaskSetupForm>(taskSetupForm));
                }
            }
            else
            {
                // Bind the specialized TaskSetupForm to the datasource and datamember specified by the grid.
                taskSetupForm.BindData((DataSet)this.DataSource, this.DataMember);
            }

            taskSetupForm.Save += new CancelEventHandler(this.TaskSetupFormSave);
            taskSetupForm.Saving += new CancelEventHandler(this.TaskSetupFormSaving);
            taskSetupForm.Undo += new CancelEventHandler(this.taskSetupForm_Undo);

            return taskSetupForm;
        }
        /// <summary>
        /// Detaches the three relays hooked in GetTaskSetupForm before disposing the form.
        /// </summary>
        private void Dispose(TaskSetupForm taskSetupForm)
        {
            taskSetupForm.Save -= this.TaskSetupFormSave;
            taskSetupForm.Saving -= this.TaskSetupFormSaving;
            taskSetupForm.Undo -= this.taskSetupForm_Undo;

            taskSetupForm.Dispose();
        }
        /// <summary>
        /// Only creates the items and wires their Click handlers; tasksContextMenu_Popup decides
        /// which items are added.
        /// </summary>
        private void InitializeContextMenu()
        {
            this._menuItemAddTask = new System.Windows.Forms.MenuItem();
            this._menuItemEditTask = new System.Windows.Forms.MenuItem();
            this._menuItemDeleteTask = new System.Windows.Forms.MenuItem();
            this._menuItemCompleteTask = new System.Windows.Forms.MenuItem();
            this._menuItemPrintGrid = new System.Windows.Forms.MenuItem();
            // _menuItemAddTask
            this._menuItemAddTask.Click += new System.EventHandler(this.menuItemAddTask_Click);
            // _menuItemEditTask
            this._menuItemEditTask.Click += new System.EventHandler(this.menuItemEditTask_Click);
            // _menuItemDeleteTask
            this._menuItemDeleteTask.Click += new System.EventHandler(this.menuItemDeleteTask_Click);
            // _menuItemCompleteTask
            this._menuItemCompleteTask.Click += new System.EventHandler(this.menuItemCompleteTask_Click);
            // _menuItemPrintGrid
            this._menuItemPrintGrid.Click += new System.EventHandler(this.menuItemPrintGrid_Click);
            // _tasksContextMenu
            this.ContextMenu = this._tasksContextMenu;
        }
        /// <summary>
        /// Rebuilds the menu from nothing on every popup. If the cursor is outside the control or
        /// popups are disabled, the menu stays empty. A separator is added only when an item
        /// already precedes it. Example: with CanAdd and CanEdit true and one row selected, the
        /// menu shows Add, Edit, a separator, then Complete.
        /// </summary>
        private void tasksContextMenu_Popup(object sender, EventArgs e)
        {
            Point menuPoint = Cursor.Position;

            _tasksContextMenu.MenuItems.Clear();

            if (!this.ContextMenu.SourceControl.ClientRectangle.Contains(PointToClient(menuPoint)) || !this._allowPopupMenu)
            {
                return;
            }

            if (DataSource != null)
            {
                UIElement uiElement = DisplayLayout.UIElement.ElementFromPoint(PointToClient(menuPoint));
                
                if (uiElement != null)
                {
                    if (CanAdd)
                    {
                        _tasksContextMenu.MenuItems.Add(_menuItemAddTask);
                    }

                    // An action needs an active row that is not a group-by row and at least one
                    // selected row.
                    bool isRowSelected = ActiveRow != null && !ActiveRow.IsGroupByRow && Selected.Rows.Count > 0;

                    if (this.CanView || this.CanEdit)
                    {
                        if (isRowSelected)
                        {
                            _tasksContextMenu.MenuItems.Add(_menuItemEditTask);
                        }
                    }

                    if (this.CanDelete)
                    {
                        if (isRowSelected)
                        {
                            _tasksContextMenu.MenuItems.Add(_menuItemDeleteTask);
                        }
                    }

                    if (this.CanEdit)
                    {
                        if (isRowSelected)
                        {
                            if (_tasksContextMenu.MenuItems.Count > 0)
                            {
                                _tasksContextMenu.MenuItems.Add(new MenuItem("-"));
                            }

                            _tasksContextMenu.MenuItems.Add(_menuItemCompleteTask);
                        }
                    }

                    if (this.AllowGridPrinting && this.Rows.Count > 0)
                    {
                        if (_tasksContextMenu.MenuItems.Count > 0)
                        {
                            _tasksContextMenu.MenuItems.Add(new MenuItem("-"));
                        }

                        _tasksContextMenu.MenuItems.Add(_menuItemPrintGrid);
                    }
                }
            }
        }

        private void menuItemAddTask_Click(object sender, EventArgs e)
        {
            Add();
        }
        private void menuItemEditTask_Click(object sender, EventArgs e)
        {
            Edit();
        }
        private void menuItemDeleteTask_Click(object sender, EventArgs e)
        {
            Delete();
        }
        private void menuItemCompleteTask_Click(object sender, EventArgs e)
        {
            Complete();
        }
        private void menuItemPrintGrid_Click(object sender, EventArgs e)
        {
            this.PrintPreviewSafely();
        }

        private void TaskSetupFormSave(object sender, CancelEventArgs e)
        {
            OnSave(sender, e);
        }
        private void TaskSetupFormSaving(object sender, CancelEventArgs e)
        {
            OnSaving(sender, e);
        }

        private void taskSetupForm_Undo(object sender, CancelEventArgs e)
        {
            OnUndo(e);
        }

        /// <summary>
        /// Clears the current selection and selects the specified task row.
        /// </summary>
        /// <param name="taskKey">The task key used to identify the task.</param>
        public void ClearSelectionAndSelectTaskRow(int taskKey)
        {
            ActiveRow = null;
            Selected.Rows.Clear();

            SelectTaskRow(taskKey, true);
        }

        /// <summary>
        /// Selects the specified task row. In other words, adds that row to any existing selections.
        /// </summary>
        /// <param name="taskKey">The task key used to identify the task.</param>
        /// <param name="activate">Whether to activate the task row.</param>
        public void SelectTaskRow(int taskKey, bool activate)
        {
            SelectRowByColumnValue(DisplayLayout.Bands["Task"], TaskEntity.TaskKey, taskKey, activate);
        }

        /// <summary>
        /// Activates and selects the specified task row.
        /// </summary>
        /// <param name="taskKey">The task key of the row to be activated.</param>
        /// <param name="select">Whether to select the task row.</param>
        public void ActivateTaskRow(int taskKey, bool select)
        {
            ActivateRowByColumnValue(DisplayLayout.Bands["Task"], TaskEntity.TaskKey, taskKey, select);
        }

        /// <summary>
        /// Selects the row with the highest task key, or the least if a new task was added.
        /// </summary>
        public void SelectNewestRow()
        {
            // Both trackers start at 0, so only negative keys lower the minimum and only positive
            // keys raise the maximum; cells that do not hold an int are skipped. Example: keys 12,
            // 40, -1 and -3 select -3, while keys 12 and 40 select 40. With no nonzero key,
            // nothing is selected.
            int lowestTaskKey = 0;
            int greatestTaskKey = 0;
            foreach (UltraGridRow row in this.Rows)
            {
                object taskKeyCell = row.Cells[TaskEntity.TaskKey].Value;

                if (taskKeyCell is int)
                {
                    int taskKey = (int)taskKeyCell;

                    if (taskKey < lowestTaskKey)
                    {
                        lowestTaskKey = taskKey;
                    }
                    else if (taskKey > greatestTaskKey)
                    {
                        greatestTaskKey = taskKey;
                    }
                }
            }

            if (lowestTaskKey < 0) // new tasks have task key's < 0
            {
                ClearSelectionAndSelectTaskRow(lowestTaskKey);
            }
            else if (greatestTaskKey > 0)
            {
                ClearSelectionAndSelectTaskRow(greatestTaskKey);
            }
        }

        /// <summary>
        ///     Gets the last error.
        /// </summary>
        /// <returns></returns>
        public string GetLastError()
        {
            // Returns the stored error and clears it, so each error is reported only once.
            string error = _lastError;

            _lastError = string.Empty;

            return error;
        }

        #region Setup of column names
        public const string ClientSort = "client_sort";
        /// <summary>
        /// Key of the unbound bool column that OnInitializeLayout adds and RefreshAssignedColumn
        /// fills.
        /// </summary>
        public const string InWorkQueueColumn = "Is_Work_Queue";
        public const string StaffQualificationColumn = "Staff_Qualification";
        #endregion
    }
}
