// Stand-in for the missing class EducationCourseSelectionForm: written from its callers
// (EducationCourseSelectionPresenter, TimeAndExpenseBasePresenter) and its TimeAndExpenseEntryStrings keys.
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    /// <summary>
    /// Picks an education course: a grid of courses in a date range (only those assigned to the staff
    /// unless "show all" is checked), with add, edit and delete on the context menu.
    /// </summary>
    public class EducationCourseSelectionForm : JalsaLiaForm
    {
        private readonly DateTimePicker _fromDate = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110 };
        private readonly DateTimePicker _toDate = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 110 };
        private readonly CheckBox _showAllCourses = new CheckBox { AutoSize = true };
        private readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            MultiSelect = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };
        private readonly ContextMenuStrip _menu = new ContextMenuStrip();
        private readonly ToolStripMenuItem _addMenu = new ToolStripMenuItem();
        private readonly ToolStripMenuItem _editMenu = new ToolStripMenuItem();
        private readonly ToolStripMenuItem _deleteMenu = new ToolStripMenuItem();
        private readonly Button _okButton = new Button { AutoSize = true };
        /// <summary>
        /// Cancel closes the form through its DialogResult. OK has none; its Click handler sets OK
        /// only when a course is selected.
        /// </summary>
        private readonly Button _cancelButton = new Button { AutoSize = true, DialogResult = DialogResult.Cancel };
        /// <summary>
        /// The last key passed to the SelectedScheduleItemKey setter. OnGridBound selects it again
        /// after each rebind, because a new data source replaces the grid's rows and loses the
        /// selection.
        /// </summary>
        private int? _pendingKey;

        public event EventHandler DateRangeValueChanged;
        public event EventHandler SelectedCourseChanged;
        public event EventHandler AddEducationCourseMenuClicked;
        public event EventHandler EditEducationCourseMenuClicked;
        public event EventHandler DeleteEducationCourseMenuClicked;
        public event EventHandler ShowAllCoursesChanged;

        public EducationCourseSelectionForm()
        {
            Name = "EducationCourseSelectionForm";
            Width = 720;
            Height = 460;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            // The initial window runs from three months before today to three months after. These
            // assignments raise ValueChanged before anyone can subscribe, so no
            // DateRangeValueChanged is fired here.
            _fromDate.Value = DateTime.Today.AddMonths(-3);
            _toDate.Value = DateTime.Today.AddMonths(3);

            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[] { _fromDate, _toDate, _showAllCourses });
            var bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true, FlowDirection = FlowDirection.RightToLeft };
            bottom.Controls.AddRange(new Control[] { _cancelButton, _okButton });
            _menu.Items.AddRange(new ToolStripItem[] { _addMenu, _editMenu, _deleteMenu });
            _grid.ContextMenuStrip = _menu;
            // The Fill grid is added before the top and bottom panels. WinForms docks the
            // later-added panels first, and the grid then fills the space between them.
            Controls.Add(_grid);
            Controls.Add(top);
            Controls.Add(bottom);
            AcceptButton = _okButton;
            CancelButton = _cancelButton;

            _fromDate.ValueChanged += (s, e) => DateRangeValueChanged?.Invoke(this, EventArgs.Empty);
            _toDate.ValueChanged += (s, e) => DateRangeValueChanged?.Invoke(this, EventArgs.Empty);
            _showAllCourses.CheckedChanged += (s, e) => ShowAllCoursesChanged?.Invoke(this, EventArgs.Empty);
            _grid.SelectionChanged += (s, e) => SelectedCourseChanged?.Invoke(this, EventArgs.Empty);
            _grid.DataBindingComplete += (s, e) => OnGridBound();
            // Double-clicking a data row acts like pressing OK. A RowIndex of -1, the column
            // header, is ignored.
            _grid.CellDoubleClick += (s, e) => { if (e.RowIndex >= 0) _okButton.PerformClick(); };
            _addMenu.Click += (s, e) => AddEducationCourseMenuClicked?.Invoke(this, EventArgs.Empty);
            _editMenu.Click += (s, e) => EditEducationCourseMenuClicked?.Invoke(this, EventArgs.Empty);
            _deleteMenu.Click += (s, e) => DeleteEducationCourseMenuClicked?.Invoke(this, EventArgs.Empty);
            // Edit and delete are enabled only while a course is selected, checked each time the
            // menu opens. Add stays as it is.
            _menu.Opening += (s, e) => _editMenu.Enabled = _deleteMenu.Enabled = SelectedScheduleItemKey.HasValue;
            _okButton.Click += (s, e) =>
            {
                // With no selection, OK does nothing and the form stays open.
                if (!SelectedScheduleItemKey.HasValue) return;
                DialogResult = DialogResult.OK;
                Close();
            };
            // Runs last, after every control exists, because it writes their texts.
            PerformTranslation();
        }

        /// <summary>
        /// Date drops the time part, so the range is whole days.
        /// </summary>
        public DateTime FromFilterDate => _fromDate.Value.Date;

        public DateTime ToFilterDate => _toDate.Value.Date;

        /// <summary>
        /// Inverts the check box: unchecked means only assigned courses.
        /// </summary>
        public bool ShowOnlyAssignedCourses => !_showAllCourses.Checked;

        public DataTable Datasource
        {
            get { return _grid.DataSource as DataTable; }
            // Setting this rebinds the grid. Its DataBindingComplete runs OnGridBound, which
            // relabels columns and restores the pending selection.
            set { _grid.DataSource = value; }
        }

        /// <summary>The key of the selected course; setting a key not in the grid clears the selection.</summary>
        public int? SelectedScheduleItemKey
        {
            get
            {
                DataGridViewRow row = _grid.SelectedRows.Count > 0 ? _grid.SelectedRows[0] : null;
                // Reads the key column of the DataRow behind the first selected grid row. The
                // result is null when no row is selected, the row is not bound to a DataRowView,
                // or the value is not an int.
                return (row?.DataBoundItem as DataRowView)?.Row[ScheduleItemEntity.ScheduleItemKey] as int?;
            }
            set
            {
                _pendingKey = value;
                SelectRow(value);
            }
        }

        private void SelectRow(int? key)
        {
            // Selection is cleared first, so a null key or a key missing from the grid leaves no
            // row selected.
            _grid.ClearSelection();
            foreach (DataGridViewRow row in _grid.Rows)
            {
                if (key.HasValue && (row.DataBoundItem as DataRowView)?.Row[ScheduleItemEntity.ScheduleItemKey] as int? == key)
                {
                    row.Selected = true;
                    // CurrentCell is moved to the matching row's first visible cell, so the grid's
                    // current row agrees with the selection.
                    _grid.CurrentCell = row.Cells[_grid.Columns.GetFirstColumn(DataGridViewElementStates.Visible).Index];
                    return;
                }
            }
        }

        /// <summary>
        /// Shows only the six known columns, with translated headers, and hides every other column
        /// of the table. For example, a column bound to "budgeted_hours" gets the hours header,
        /// while one bound to "ScheduleItemKey" is hidden.
        /// </summary>
        private void OnGridBound()
        {
            foreach (DataGridViewColumn column in _grid.Columns)
            {
                switch (column.DataPropertyName)
                {
                    case "description": column.HeaderText = TimeAndExpenseEntryStrings.EducationCourseSelectionForm_DescriptionColumnHeader; break;
                    case "DeliveryFormatDescription": column.HeaderText = TimeAndExpenseEntryStrings.EducationCourseSelectionForm_DeliveryFormatColumnHeader; break;
                    case "EducationSponsorDescription": column.HeaderText = TimeAndExpenseEntryStrings.EducationCourseSelectionForm_SponsorColumnHeader; break;
                    case "TargetStartDateLocal": column.HeaderText = TimeAndExpenseEntryStrings.EducationCourseSelectionForm_StartTimeColumnHeader; break;
                    case "TargetCompleteDateExclusiveLocal": column.HeaderText = TimeAndExpenseEntryStrings.EducationCourseSelectionForm_EndTimeColumnHeader; break;
                    case "budgeted_hours": column.HeaderText = TimeAndExpenseEntryStrings.EducationCourseSelectionForm_HoursColumnHeader; break;
                    default: column.Visible = false; break;
                }
            }
            SelectRow(_pendingKey);
        }

        public override void PerformTranslation()
        {
            // The base translation runs first; the form's own texts are then set on top of it.
            base.PerformTranslation();
            Text = TimeAndExpenseEntryStrings.EducationCourseSelectionForm_EducationCourseSelectionFormText;
            _showAllCourses.Text = TimeAndExpenseEntryStrings.EducationCourseSelectionForm_ShowAllCourseCheckEditorText;
            _addMenu.Text = TimeAndExpenseEntryStrings.EducationCourseSelectionForm_AddCourseMenuText;
            _editMenu.Text = TimeAndExpenseEntryStrings.EducationCourseSelectionForm_EditCourseMenuText;
            _deleteMenu.Text = TimeAndExpenseEntryStrings.EducationCourseSelectionForm_DeleteCouseMenuText;
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
        }
    }
}
