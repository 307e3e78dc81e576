/*
 * Drives the search box's auto-complete and the delayed notice that the current row has changed.
 * Each key press in the search box records whether it was Delete or Backspace and restarts the
 * search timer. When that timer ticks, AutoComplete scans the grid and hands the best match per
 * column to SetAutoCompletedText. That method fills the box, selects the completed tail and
 * activates the matched row. Activating a row restarts the position delay timer, whose tick raises
 * CurrentChanged once the delay passes.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Formatter = TelveTro.Common.Formatter;

namespace TelveTro.Common.Controls.Setup
{
    public partial class SelectionGridControl
    {
        /// <summary>
        /// Runs once per burst of row activations, because each activation restarts this timer, so
        /// CurrentChanged reaches listeners only after the selection settles.
        /// </summary>
        private void _positionDelayTimer_Tick(object sender, EventArgs e)
        {
            _positionDelayTimer.Stop();
            OnCurrentChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Deleting text must not trigger completion, or the removed characters would be filled
        /// straight back in.
        /// </summary>
        private void CheckForRemovedText(Keys keyCode)
        {
            if (keyCode == Keys.Delete || keyCode == Keys.Back)
            {
                textRemoved = true;
            }
            else
            {
                textRemoved = false;
            }
        }

        /// <summary>
        /// Skips the scan on empty text and when the text equals the last completion, so the
        /// completion it wrote itself does not re-run the search.
        /// </summary>
        private void AutoComplete()
        {
            if (_searchUltraTextEditor.TextLength > 0 && !textRemoved)
            {
                if (_searchUltraTextEditor.Text == previousText)
                {
                    return;
                }

                string searchText = _searchUltraTextEditor.Text;

                var element = listUltraGrid.MainUIElement;

                // One slot per column index holds the best matching row for that column; rows
                // hidden by filtering go into separate arrays.
                var matches = new UltraGridRow[element.Grid.DisplayLayout.Bands[0].Columns.Count];
                var matchCount = new int[element.Grid.DisplayLayout.Bands[0].Columns.Count];
                var hiddenMatches = new UltraGridRow[element.Grid.DisplayLayout.Bands[0].Columns.Count];
                var hiddenMatchCount = new int[element.Grid.DisplayLayout.Bands[0].Columns.Count];
                int primaryColumnIndex = -1;

                foreach (UltraGridRow row in element.Grid.Rows)
                {
                    foreach (UltraGridCell cell in row.Cells)
                    {
                        // The match is a case-insensitive prefix test on the displayed cell text,
                        // and it skips hidden columns.
                        if (!cell.Column.Hidden && cell.Text.StartsWith(searchText, true, Formatter.CurrentCulture))
                        {
                            if (primaryColumnIndex == -1 && _primaryColumn == cell.Column.Key)
                            {
                                primaryColumnIndex = cell.Column.Index;
                            }
                            if (row.Hidden)
                            {
                                CompareCells(ref hiddenMatches, ref hiddenMatchCount, row, cell);
                            }
                            else
                            {
                                CompareCells(ref matches, ref matchCount, row, cell);
                            }
                        }
                    }
                }

                // Hidden rows are used only when no visible row matched in any column.
                if (!SetAutoCompletedText(matches, primaryColumnIndex, searchText))
                {
                    SetAutoCompletedText(hiddenMatches, primaryColumnIndex, searchText);
                }
            }
        }

        /// <summary>
        /// Keeps the first matching row for a column and replaces it only when the column has a
        /// SortComparer that puts the new cell before the kept one.
        /// </summary>
        private static void CompareCells(ref UltraGridRow[] matches, ref int[] matchCount, UltraGridRow row, UltraGridCell cell)
        {
            if (matches[cell.Column.Index] == null)
            {
                matches[cell.Column.Index] = row;
                matchCount[cell.Column.Index] = 1;
            }
            else if (cell.Column.SortComparer != null && cell.Column.SortComparer.Compare(cell, matches[cell.Column.Index].Cells[cell.Column.Index]) < 0)
            {
                matches[cell.Column.Index] = row;
                matchCount[cell.Column.Index] = 1;
            }
        }

        private bool SetAutoCompletedText(UltraGridRow[] matches, int primaryColumn, String text)
        {
            // Takes the primary column's match if it exists; otherwise it takes the lowest column
            // index with a match, e.g. matches at 1 and 3 with primary 2 empty picks 1.
            for (int i = 0; i < matches.Length; i++)
            {
                if (matches[i] != null && (primaryColumn == -1 || matches[primaryColumn] == null || i == primaryColumn))
                {
                    // Typing "ab" against a cell "Abbey" sets the text to "Abbey" and selects the
                    // last three characters, so further typing overwrites the guessed tail.
                    _searchUltraTextEditor.Text = matches[i].Cells[i].Text;
                    _searchUltraTextEditor.SelectionStart = text.Length;
                    _searchUltraTextEditor.SelectionLength = (_searchUltraTextEditor.TextLength - text.Length);
                    previousText = _searchUltraTextEditor.Text;
                    matches[i].Activate();
                    return true;
                }
            }
            return false;
        }

    }
}
