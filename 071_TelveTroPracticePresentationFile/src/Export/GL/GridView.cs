/*
 * Shows a list of GridRow items in a read-only grid whose debit and credit columns are formatted
 * as currency and totalled in summaries. Callers fill Rows and then call UpdateGrid, because the
 * binding source reads that same list. IndicateLoading(true) builds a progress panel on demand and
 * puts it in front of the grid. IndicateLoading(false) hides and disposes that panel, so the next
 * loading call builds a new one. PerformTranslation sets the column captions and the print menu
 * text from resources.
 */
namespace TelveTro.Practice.Presentation.File.Export.GL
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    using TelveTro.Common;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.ProgressDialog;
    using TelveTro.Common.Settings;
    using TelveTro.Common.Settings.Client;

    using TelveTro.PracticeSchema;

    using TelveTro.Practice.Controls.Extensions;
    using TelveTro.Practice.Controls.Grid;
    using TelveTro.Practice.Resources;

    public partial class GridView : UserControl, IGridView<GridRow>, ITranslator
    {
        public GridView()
        {
            InitializeComponent();
            // This replaces the designer's type-only data source with the live list behind Rows,
            // so rows added there show up without rebinding.
            _gridBindingSource.DataSource = Rows;

            // Currency formatting.
            var band = _grid.DisplayLayout.Bands["GridRow"];

            var creditAmount = band.Columns["CreditAmount"];
            GridEffects.SetColumnCalculatorCurrency(creditAmount);
            // Each amount column gets a currency summary under its own key, "CreditSum" and
            // "DebitSum", which appear as column totals.
            GridEffects.AddColumnHashCurrency(creditAmount, band.Summaries, "CreditSum");

            var debitAmount = band.Columns["DebitAmount"];
            GridEffects.SetColumnCalculatorCurrency(debitAmount);
            GridEffects.AddColumnHashCurrency(debitAmount, band.Summaries, "DebitSum");

            // The saved grid layout under "File.Export.GLAccountEntry" is attached only when not
            // running inside Visual Studio.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                _grid.GridSettings = new CommonGridSettings("File.Export.GLAccountEntry");
            }
        }

        public void PerformTranslation()
        {
            var band = _grid.DisplayLayout.Bands["GridRow"];
            var debitAmount = band.Columns["DebitAmount"];
            var creditAmounts = band.Columns["CreditAmount"];
            var description = band.Columns["Description"];
            var account = band.Columns["Account"];

            debitAmount.Header.Caption = Strings.GLEntryExport_GridView_Debit;
            creditAmounts.Header.Caption = Strings.GLEntryExport_GridView_Credit;
            account.Header.Caption = Strings.GLEntryExport_GridView_Account;
            // The description header comes from the glossary caption for the export type entity
            // rather than from Strings.
            description.Header.Caption = Formatter.CurrentUICulture.GetCaption("GL_Entry_Export_Type", GLEntryExportTypeEntity.Description);

            _printGridMenuItem.Text = Strings.GLEntryExport_GridView_PrintGrid;
        }

        private readonly List<GridRow> _rows = new List<GridRow>();

        public List<GridRow> Rows
        {
            get { return _rows; }
        }

        public List<GridRow> SelectedRows
        {
            // FindAll returns a new list on every call, so editing the result does not change
            // Rows, and the result is empty when no row is selected.
            get { return Rows.FindAll(r => r.Selected); }
        }

        private ProgressIndicator _progressIndicator;
        private Panel _progressPanel;

        public event EventHandler<RowSelectedChangedEventArgs<GridRow>> RowSelectedChanged;

        private Panel ProgressPanel
        {
            get
            {
                // The panel is built on first access and then reused until IndicateLoading(false)
                // clears the field.
                if (_progressPanel == null)
                {
                    _progressPanel = new Panel
                    {
                        Visible = false,
                        Dock = DockStyle.Fill,
                    };

                    _progressIndicator = new ProgressIndicator
                    {
                        Anchor = AnchorStyles.None,
                    };

                    _progressPanel.SuspendLayout();
                    _progressPanel.Controls.Add(_progressIndicator);
                    _progressPanel.ResumeLayout(false);

                    // The panel fills this control, and IndicateLoading brings it to the front so
                    // it covers the grid while loading.
                    SuspendLayout();
                    Controls.Add(_progressPanel);
                    ResumeLayout(false);
                }

                return _progressPanel;
            }
        }

        public void UpdateGrid()
        {
            // A List<T> raises no change events, so ResetBindings makes the grid reread the items;
            // passing false keeps the existing column schema.
            _gridBindingSource.ResetBindings(false);
            _grid.Invalidate();
        }

        public void IndicateLoading(bool loading)
        {
            if (loading)
            {
                ProgressPanel.BringToFront();
                ProgressPanel.Show();
            }
            else
            {
                // These null checks let IndicateLoading(false) run safely when no panel was ever
                // shown or when it has already been torn down.
                if (_progressIndicator != null)
                {
                    _progressIndicator.Hide();
                    SuspendLayout();
                    Controls.Remove(_progressIndicator);
                    ResumeLayout(false);
                    _progressIndicator.Dispose();
                    _progressIndicator = null;
                }

                if (_progressPanel != null)
                {
                    _progressPanel.Hide();
                    Controls.Remove(_progressPanel);
                    _progressPanel.Dispose();
                    _progressPanel = null;
                }
            }
        }

        protected virtual void OnRowSelectedChanged(RowSelectedChangedEventArgs<GridRow> e)
        {
            // With no subscribers the event is null, so it is skipped; otherwise handlers run
            // synchronously on the calling thread.
            if (RowSelectedChanged != null)
            {
                RowSelectedChanged(this, e);
            }
        }

        private void PrintGridMenuItem_Click(object sender, EventArgs e)
        {
            _grid.PrintPreviewSafely();
        }
    }
}
