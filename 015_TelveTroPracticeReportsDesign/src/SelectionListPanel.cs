/*
 * A two-list picker in which one data source holds every option row, and each row's Selected flag
 * decides whether it appears in the available grid or the selected grid, through the two
 * InitializeRow handlers. Callers fill the source with AddDetailRow or AddFilterRow, then read
 * SelectedGridRows or UltraDataSourceRows after the user moves rows with the arrow buttons or by
 * double-clicking. Moving a row flips its flag and reloads it so both grids re-check visibility;
 * in detail mode SortOrder is also renumbered so new picks go to the end of the ascending-sorted
 * selected list.
 */
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Glossary;
using Infragistics.Win;
using System;
using System.ComponentModel;
using Infragistics.Win.UltraWinDataSource;

namespace TelveTro.Practice.Reports.Design
{
    internal partial class SelectionListPanel : UserControl, ITranslator
    {
        /// <summary>
        /// Set once any detail row is added, which makes the move buttons maintain SortOrder;
        /// filter rows keep the order values they were given.
        /// </summary>
        private bool _appendAvailableToSelected;

        public SelectionListPanel()
        {
            InitializeComponent();
        }

        public void PerformTranslation()
        {
            _availableLabel.Text = DesignStrings.SelectionList_Available;
            _selectButton.Text = "--->";
            _removeButton.Text = "<---";
            _selectedLabel.Text = DesignStrings.SelectionList_Selected;
        }

        internal RowsCollection SelectedGridRows
        {
            get { return _selectedGrid.Rows; }
        }

        internal UltraDataRowsCollection UltraDataSourceRows
        {
            get { return _ultraDataSource.Rows; }
        }

        internal void AddDetailRow(string tableName, string columnName, string field, string formula, string outputFormatType = "")
        {
            string description = TelveTro.PracticeSchema.DesktopEntityExtensions.GetCaption(TelveTro.Common.Formatter.CurrentUICulture, tableName, columnName);
            // Detail rows start unselected with SortOrder 0; a real position is assigned only when
            // the row is moved to the selected grid.
            AddRow(description, field, formula, outputFormatType, false, 0);
            _appendAvailableToSelected = true;
        }

        internal void AddFilterRow(string description, bool selected, int sortOrder)
        {
            AddRow(description, string.Empty, string.Empty, string.Empty, selected, sortOrder);
        }

        private void AddRow(string description, string field, string formula, string outputFormatType, bool selected, int sortOrder)
        {
            var ultraDataRow = _ultraDataSource.Rows.Add();
            ultraDataRow["Description"] = description;
            ultraDataRow["Field"] = field;
            ultraDataRow["Formula"] = formula;
            ultraDataRow["OutputFormatType"] = outputFormatType;
            ultraDataRow["Selected"] = selected;
            ultraDataRow["SortOrder"] = sortOrder;
        }

        private static void SelectRow(UltraGridRow row, bool selected)
        {
            row.Cells["Selected"].Value = selected;
            // Reloading the row makes the grids run InitializeRow again, so the row hides in one
            // grid and shows in the other.
            row.Refresh(RefreshRow.ReloadData);
        }

        private void SelectButton_Click(object sender, EventArgs e)
        {
            foreach (UltraGridRow row in _availableGrid.Selected.Rows)
            {
                if (_appendAvailableToSelected)
                {
                    // The next order is the last visible selected row's SortOrder plus one: with
                    // selected rows ordered 0, 1, 2 the moved row gets 3, and an empty selected
                    // list gives 0.
                    var sortOrder = 0;
                    if (_selectedGrid.Rows.VisibleRowCount > 0)
                    {
                        var rowIndex = _selectedGrid.Rows.VisibleRowCount - 1;
                        var lastRow = _selectedGrid.Rows.GetRowAtVisibleIndex(rowIndex);
                        sortOrder = (int)lastRow.Cells["SortOrder"].Value + 1;
                    }

                    row.Cells["SortOrder"].Value = sortOrder;
                }

                SelectRow(row, true);
            }

            _selectedGrid.Rows.Refresh(RefreshRow.ReloadData);
            // Re-applying the ascending sort keeps the selected grid ordered by SortOrder, which
            // the next pick relies on to find the highest value in the last visible row.
            _selectedGrid.DisplayLayout.Bands[0].Columns["SortOrder"].SortIndicator = SortIndicator.Ascending;
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            foreach (UltraGridRow row in _selectedGrid.Selected.Rows)
            {
                if (_appendAvailableToSelected)
                {
                    // Reset so that a row picked again later gets a fresh position at the end of
                    // the selected list.
                    row.Cells["SortOrder"].Value = 0;
                }

                SelectRow(row, false);
            }

            _availableGrid.Rows.Refresh(RefreshRow.ReloadData);
        }

        private void AvailableGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Selected rows are hidden here while the selected grid applies the opposite test, so
            // each row shows in exactly one grid.
            e.Row.Hidden = (bool)e.Row.Cells["Selected"].Value;
        }

        private void SelectedGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            e.Row.Hidden = !(bool)e.Row.Cells["Selected"].Value;
        }
    }
}
