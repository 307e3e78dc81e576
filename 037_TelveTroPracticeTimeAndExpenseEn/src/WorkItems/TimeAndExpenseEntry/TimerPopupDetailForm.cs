// Stand-in for the missing class TimerPopupDetailForm: written from its caller TimerPopupForm and its
// TimeAndExpenseEntryStrings key.
using System;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    /// <summary>
    /// The expanded view of the timer popup: lists the staff's timed sheet entries from the popup's
    /// facade; picking one makes it the popup's current entry, and the header button returns to the
    /// mini view.
    /// </summary>
    public class TimerPopupDetailForm : JalsaLiaForm
    {
        /// <summary>
        /// Its text comes from PerformTranslation, which the constructor calls.
        /// </summary>
        private readonly Label _headerLabel = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleLeft };
        private readonly Button _miniViewButton = new Button { Dock = DockStyle.Right, Width = 30, Text = "\u25B2" };
        /// <summary>
        /// The grid is read-only and allows a single full-row selection, so SelectionChanged sees
        /// at most one row.
        /// </summary>
        private readonly DataGridView _grid = new DataGridView
        {
            Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, AllowUserToDeleteRows = false,
            MultiSelect = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
        };

        /// <summary>
        /// The grid is added before the header because WinForms docks the last-added control first.
        /// The header then takes the top strip and the grid fills what is left. The same rule
        /// inside the header lets the right-docked button claim its width before the label fills
        /// the rest.
        /// </summary>
        public TimerPopupDetailForm()
        {
            Name = "TimerPopupDetailForm";
            Width = 520;
            Height = 320;
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            // Manual placement lets OnShown put this window where the popup is.
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            var header = new Panel { Dock = DockStyle.Top, Height = 28 };
            header.Controls.Add(_headerLabel);
            header.Controls.Add(_miniViewButton);
            Controls.Add(_grid);
            Controls.Add(header);
            // If no popup is attached, the click does nothing.
            _miniViewButton.Click += (s, e) => TimerPopup?.ToggleDetailView();
            _grid.SelectionChanged += Grid_SelectionChanged;
            PerformTranslation();
        }

        /// <summary>
        /// The caller sets this and TimerPopup before the form is shown; the rest of the form
        /// tolerates either being null.
        /// </summary>
        public TimerPopupFacade DataFacade { get; set; }

        public TimerPopupForm TimerPopup { get; set; }

        /// <summary>
        /// The grid is bound to the sheet-entry table of the facade's data set. If the facade or
        /// its data set is null, or the table is missing, the grid gets a null source and shows no
        /// rows.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (TimerPopup != null)
                Location = TimerPopup.Location;
            _grid.DataSource = DataFacade?.DataSource?.Tables[SheetEntryEntity._TableName];
        }

        private void Grid_SelectionChanged(object sender, EventArgs e)
        {
            // The key is passed on only when the selected row's key column holds a boxed int and a
            // popup is attached. DBNull, other types, an empty selection or a missing popup leave
            // the popup's current entry as it was.
            DataGridViewRow row = _grid.SelectedRows.Count > 0 ? _grid.SelectedRows[0] : null;
            if ((row?.DataBoundItem as DataRowView)?.Row[SheetEntryEntity.SheetEntryKey] is int key && TimerPopup != null)
                TimerPopup.CurrentSheetEntryKey = key;
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            _headerLabel.Text = TimeAndExpenseEntryStrings.TimerPopupDetailForm_UpperCaseTimerHeader;
        }
    }
}
