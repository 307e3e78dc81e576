/*
 * A text box that autocompletes from an UltraGrid once typing pauses. Each key press records
 * whether it was Backspace or Delete and restarts a timer. When the timer ticks it fires once and
 * searches every visible-column cell for a case-insensitive prefix match, keeping the best row per
 * column, visible rows before hidden ones. The chosen cell's text fills the box with the untyped
 * remainder selected, and its row is activated and selected. previousText and textRemoved carry
 * state between ticks so a completion is not repeated and deleted suggestions do not come back.
 */
using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using System.ComponentModel;
using TelveTro.Common;

namespace TelveTro.Common.Controls.Grid
{
    public class SearchTextBox : TextBox
    {
        /// <summary>
        /// Debounce timer; no Interval is set, so it uses the WinForms default.
        /// </summary>
        private System.Windows.Forms.Timer searchTimer;
        private System.ComponentModel.IContainer components;
        private UltraGrid grid;
        private string primaryColumn;
        private bool selectMultiple;
        /// <summary>
        /// True when the last key was Backspace or Delete, which suppresses completion so a
        /// highlighted suggestion can be erased without reappearing.
        /// </summary>
        private bool textRemoved;

        [Category("Autocomplete")]
        [Description("The grid that will be searched for matches.")]
        public UltraGrid Grid
        {
            get { return grid; }
            set { grid = value; }
        }

        [Category("Autocomplete")]
        [Description("The name of the grid column to search for string matches.")]
        public string PrimaryColumn
        {
            get { return primaryColumn; }
            set { primaryColumn = value; }
        }

        [Category("Behavior")]
        [Description("Indicates whether the search text box will clear the selection before selecting a new item.  This only applies to grids will you can have more than one item selected.")]
        [DefaultValue(false)]
        public bool SelectMultiple
        {
            get { return selectMultiple; }
            set { selectMultiple = value; }
        }

        /// <summary>
        /// Text last written by a completion; a tick that finds the same text, for example after an
        /// arrow key, skips the rescan.
        /// </summary>
        private string previousText = "";

        public SearchTextBox(System.ComponentModel.IContainer container)
        {
            // Adding to the container lets a designer-owned container dispose this control.
            container.Add(this);
            InitializeComponent();
        }

        public SearchTextBox() 
        {
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    // Disposing components also disposes the timer created in InitializeComponent.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.searchTimer = new System.Windows.Forms.Timer(components);
            this.searchTimer.Tick += new System.EventHandler(this.searchTimer_Tick);
        }

        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            CheckForRemovedText(e.KeyCode);

            // Stop then Start restarts the countdown, so completion runs only after keys stop
            // arriving for one interval.
            searchTimer.Enabled = true;
            searchTimer.Stop();
            searchTimer.Start();

            base.OnKeyDown(e);
        }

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

        private void AutoComplete()
        {
            if (this.TextLength > 0 && !textRemoved)
            {
                if (this.Text == previousText)
                    return;

                string searchText = this.Text;
                // Grid must be assigned and have band 0; arrays below are indexed by band 0 column
                // index.
                UltraGridUIElement mainElement = (UltraGridUIElement)((Infragistics.Win.IUltraControlElement)Grid).MainUIElement;
                UltraGridRow[] matches = new UltraGridRow[mainElement.Grid.DisplayLayout.Bands[0].Columns.Count];
                int[] matchCount = new int[mainElement.Grid.DisplayLayout.Bands[0].Columns.Count];
                UltraGridRow[] hiddenMatches = new UltraGridRow[mainElement.Grid.DisplayLayout.Bands[0].Columns.Count];
                int[] hiddenMatchCount = new int[mainElement.Grid.DisplayLayout.Bands[0].Columns.Count];
                // Index of PrimaryColumn, set only when one of its cells matches in a visible or
                // hidden row; this local shadows the field.
                int primaryColumn = -1;

                //Look for a match in every element in the grid
                foreach (UltraGridRow row in mainElement.Grid.Rows)
                {
                    foreach (UltraGridCell cell in row.Cells)
                    {
                        if (cell.Column.Hidden)
                            continue;

                        // Example: searchText "ab" matches "Abbot" and "ABC" but not "cab".
                        if (Formatter.CurrentCulture.CompareInfo.IsPrefix(cell.Text, searchText, System.Globalization.CompareOptions.IgnoreCase))
                        {
                            if (primaryColumn == -1 && PrimaryColumn == cell.Column.Key)
                                primaryColumn = cell.Column.Index;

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

                //if no visible match is found, use the matches in hidden rows
                if (!SetAutoCompletedText(matches, matchCount, primaryColumn, searchText))
                {
                    // Hidden rows are used only when no visible row matched in any column.
                    SetAutoCompletedText(hiddenMatches, hiddenMatchCount, primaryColumn, searchText);
                }
            }
        }

        /// <summary>
        /// Keeps, per column, the row whose cell sorts first under that column's SortComparer; a
        /// cell that compares equal does not replace the row already stored. Without a
        /// SortComparer the first matching row is kept.
        /// </summary>
        private void CompareCells(ref UltraGridRow[] matches, ref int[] matchCount, UltraGridRow row, UltraGridCell cell)
        {
            //Get best match for selected column
            if (matches[cell.Column.Index] == null)
            {
                matches[cell.Column.Index] = row;
                matchCount[cell.Column.Index] = 1;
            }
            else
            {
                // A negative result means the new cell sorts before the stored one, so its row
                // replaces it.
                if (cell.Column.SortComparer != null && cell.Column.SortComparer.Compare(cell, matches[cell.Column.Index].Cells[cell.Column.Index]) < 0)
                {
                    matches[cell.Column.Index] = row;
                    matchCount[cell.Column.Index] = 1;
                }
            }
        }

        private bool SetAutoCompletedText(UltraGridRow[] matches, int[] matchCount, int primaryColumn, string text)
        {
            for (int i = 0; i <  matches.Length; i++)
            {
                if (matches[i] == null)
                    continue;

                // When the primary column has a match, every other column is skipped. For example,
                // if PrimaryColumn is at index 2 and columns 0 and 2 match, column 2 is used. If
                // only column 0 matched, column 0 is used.
                if (primaryColumn > -1 && matches[primaryColumn] != null && i != primaryColumn)
                    continue;

                // The cell's own casing replaces what was typed.
                this.Text = matches[i].Cells[i].Text;
                // Example: typed "ab", completion "Abbot": the selection starts at 2 with length
                // 3, so "bot" is highlighted and the next keystroke overwrites it.
                this.SelectionStart = text.Length;
                this.SelectionLength = this.TextLength - text.Length;
                previousText = this.Text;

                matches[i].Activate();
                // Without SelectMultiple, earlier selections are cleared so only the matched row
                // stays selected.
                if (!SelectMultiple)
                    this.Grid.Selected.Rows.Clear();
                
                matches[i].Selected = true;
                return true;
            }

            return false;
        }

        private void searchTimer_Tick(object sender, EventArgs e)
        {
            // Disabling makes each pause trigger a single search until the next key press restarts
            // the timer.
            searchTimer.Enabled = false;
            this.AutoComplete();
        }
    }
}
