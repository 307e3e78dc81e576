// Missing project class, written from its callers (HistoricalRelatedDataPresenter, HistoricalDataExtension,
// ErrorMessagePresenter, IHistoricalRelatedDataView): the dialog that lists the historical or inactive
// records that keep an item from being deleted, grouped in a grid, with expand, copy and print commands.
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup.DeleteDetails
{
    /// <summary>
    /// The form only displays. Grid layout, group-by row setup and printing are left to whoever
    /// handles the three events it relays, so a caller subscribes to them before setting
    /// ErrorDataSource.
    /// </summary>
    public class HistoricalDataForm : JalsaLiaForm, IHistoricalRelatedDataView
    {
        /// <summary>Whether the listed records are history (deleting is refused) or inactive records.</summary>
        public enum Mode { Historical, Inactive }

        /// <summary>
        /// The read-only message box sits above the grid and is skipped by Tab, so keyboard focus
        /// goes to the grid and the buttons.
        /// </summary>
        private readonly TextBox _messageTextBox = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Top, Height = 60, TabStop = false, ScrollBars = ScrollBars.Vertical };
        private readonly UltraGrid _grid = new UltraGrid { Dock = DockStyle.Fill };
        private readonly FlowLayoutPanel _buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
        /// <summary>
        /// This button is both AcceptButton and CancelButton, and its DialogResult is OK, so Enter
        /// and Escape both close the dialog with OK.
        /// </summary>
        private readonly Button _okButton = new Button { DialogResult = DialogResult.OK, AutoSize = true };
        private readonly Button _printButton = new Button { AutoSize = true };
        private readonly Button _copyButton = new Button { AutoSize = true };
        private readonly Button _collapseButton = new Button { AutoSize = true };
        private readonly Button _expandButton = new Button { AutoSize = true };
        private DataSet _errorDataSource;

        public HistoricalDataForm()
        {
            Name = "HistoricalDataForm";
            Width = 640;
            Height = 480;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            // The panel flows right to left, so the first button added (OK) sits rightmost and
            // Expand sits leftmost.
            _buttonPanel.Controls.AddRange(new Control[] { _okButton, _printButton, _copyButton, _collapseButton, _expandButton });
            // WinForms docks controls from the last added to the first. The bottom panel and the
            // top message box therefore claim their edges first, and the grid, added first, fills
            // what is left.
            Controls.Add(_grid);
            Controls.Add(_messageTextBox);
            Controls.Add(_buttonPanel);
            AcceptButton = _okButton;
            CancelButton = _okButton;
            // The grid's own events are passed on unchanged, with the grid as sender. With no
            // subscriber the null-conditional call does nothing.
            _grid.InitializeLayout += (s, e) => GridInitializeLayout?.Invoke(s, e);
            _grid.InitializeGroupByRow += (s, e) => GridInitializeGroupByRow?.Invoke(s, e);
            _printButton.Click += (s, e) => PrintGrid?.Invoke(this, EventArgs.Empty);
            // The true argument makes expanding and collapsing recursive, so nested group-by rows
            // are opened or closed as well.
            _expandButton.Click += (s, e) => _grid.Rows.ExpandAll(true);
            _collapseButton.Click += (s, e) => _grid.Rows.CollapseAll(true);
            _copyButton.Click += (s, e) => CopyToClipboard();
            // Button texts are set here once; PerformTranslation can be called again to reapply
            // the resource strings.
            PerformTranslation();
        }

        public event InitializeLayoutEventHandler GridInitializeLayout;

        public event InitializeGroupByRowEventHandler GridInitializeGroupByRow;

        public event EventHandler PrintGrid;

        /// <summary>
        /// Nothing in this class reads FormMode; it is kept for the code that shows the form.
        /// </summary>
        public Mode FormMode { get; set; }

        public string ErrorMessage
        {
            get => _messageTextBox.Text;
            set => _messageTextBox.Text = value;
        }

        /// <summary>Setting it binds the grid, which raises the layout events.</summary>
        public DataSet ErrorDataSource
        {
            get => _errorDataSource;
            set
            {
                // The field is stored before binding, so handlers of the layout events that
                // binding raises already see the new DataSet through ErrorDataSource.
                _errorDataSource = value;
                _grid.DataSource = value;
            }
        }

        public override void PerformTranslation()
        {
            _okButton.Text = Strings.HistoricalErrorMessageForm_OK;
            _printButton.Text = Strings.HistoricalDataForm_PrintGrid;
            _copyButton.Text = Strings.HistoricalDataForm_CopyToClipboard;
            _collapseButton.Text = Strings.HistoricalDataForm_CollapseAll;
            _expandButton.Text = Strings.HistoricalDataForm_ExpandAll;
        }

        /// <summary>Copies the message and every table of the listed data as tab-separated text.</summary>
        private void CopyToClipboard()
        {
            // The message comes first, then each table as a blank line, its name, and one
            // tab-joined line per row. For example, a table "Invoice" with row (12, "North") adds
            // "Invoice" and "12\tNorth"; null cells (DBNull) print as empty text.
            var text = new StringBuilder(ErrorMessage).AppendLine();
            if (_errorDataSource != null)
            {
                foreach (DataTable table in _errorDataSource.Tables)
                {
                    text.AppendLine().AppendLine(table.TableName);
                    foreach (DataRow row in table.Rows)
                        text.AppendLine(string.Join("\t", row.ItemArray));
                }
            }
            // The text always ends with at least one line break, so it is never empty, which
            // Clipboard.SetText would reject.
            Clipboard.SetText(text.ToString());
        }
    }
}
