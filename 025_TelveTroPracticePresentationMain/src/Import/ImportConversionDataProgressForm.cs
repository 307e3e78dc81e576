using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressIndicator;
using TelveTro.Common.Security;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.Main.Import
{
    /// <summary>
    /// Runs the conversion import of the loaded conversion file and shows its progress: a status
    /// line per table, the totals and the elapsed time; then the result message and the rows in
    /// error. Closes with OK once the import has run to its end (a user cancel included, which the
    /// import reports in its result), Cancel when closed before it started, Abort when it failed.
    /// </summary>
    internal class ImportConversionDataProgressForm : JalsaLiaForm
    {
        private readonly string _path;
        private readonly IDataService _dataService;
        private readonly ISecurityService _securityService;
        private readonly Global _global;
        private readonly DateTime _startTime;
        private readonly Dictionary<string, ImportStatus> _statusByTable = new Dictionary<string, ImportStatus>();
        private ConversionDataImportFacade _facade;
        /// <summary>
        /// This is true from the start of the import until Completed or Failed. It picks the close
        /// button caption, and while it is set, closing only requests a cancel.
        /// </summary>
        private bool _running;
        /// <summary>
        /// Only the Completed and Failed handlers change this, so a close before either has run
        /// returns Cancel.
        /// </summary>
        private DialogResult _endResult = DialogResult.Cancel;

        private TabControl _tabControl;
        private TabPage _progressTabPage;
        private TabPage _resultsTabPage;
        private TabPage _errorDetailsTabPage;
        private FlowLayoutPanel _statusPanel;
        private Label _elapsedTimeLabel;
        private Label _recordsLabel;
        private Label _importedLabel;
        private Label _totalErrorsLabel;
        private Label _importRateLabel;
        private TextBox _resultsTextBox;
        private ImportErrorViewer _errorViewer;
        private Button _closeButton;
        private System.Windows.Forms.Timer _elapsedTimer;

        /// <summary>
        /// The start time comes from the caller, so the elapsed time and the rate include any time
        /// spent before the form is shown.
        /// </summary>
        public ImportConversionDataProgressForm(string path, IDataService dataService, ISecurityService securityService, Global global, DateTime startTime)
        {
            _path = path;
            _dataService = dataService;
            _securityService = securityService;
            _global = global;
            _startTime = startTime;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            _tabControl = new TabControl { Dock = DockStyle.Fill };
            _progressTabPage = new TabPage();
            _resultsTabPage = new TabPage();
            _errorDetailsTabPage = new TabPage();
            _statusPanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = false, AutoScroll = true };
            var totalsPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 48, FlowDirection = FlowDirection.LeftToRight };
            _elapsedTimeLabel = new Label { AutoSize = true };
            _recordsLabel = new Label { AutoSize = true };
            _importedLabel = new Label { AutoSize = true };
            _totalErrorsLabel = new Label { AutoSize = true };
            _importRateLabel = new Label { AutoSize = true };
            totalsPanel.Controls.AddRange(new Control[] { _elapsedTimeLabel, _recordsLabel, _importedLabel, _totalErrorsLabel, _importRateLabel });
            _progressTabPage.Controls.Add(_statusPanel);
            _progressTabPage.Controls.Add(totalsPanel);
            _resultsTextBox = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both };
            _resultsTabPage.Controls.Add(_resultsTextBox);
            _errorViewer = new ImportErrorViewer { Dock = DockStyle.Fill };
            _errorDetailsTabPage.Controls.Add(_errorViewer);
            _tabControl.TabPages.AddRange(new[] { _progressTabPage, _resultsTabPage, _errorDetailsTabPage });
            _closeButton = new Button { Dock = DockStyle.Bottom };
            _closeButton.Click += (sender, e) => Close();
            _elapsedTimer = new System.Windows.Forms.Timer { Interval = 1000 };
            _elapsedTimer.Tick += (sender, e) => ShowElapsedTime();
            Controls.Add(_tabControl);
            Controls.Add(_closeButton);
            ClientSize = new System.Drawing.Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            Text = MainStrings.ImportConversionDataProgressForm_FormTitleText;
            _progressTabPage.Text = MainStrings.ImportConversionDataProgressForm_ProgressTabText;
            _resultsTabPage.Text = MainStrings.ImportConversionDataProgressForm_ResultsTabText;
            _errorDetailsTabPage.Text = MainStrings.ImportConversionDataProgressForm_ErrorDetailsTabText;
            // Re-running translation keeps the button caption matched to whether the import is
            // still running.
            _closeButton.Text = _running ? Strings.Cancel : Strings.OK;
            ShowTotals();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            // The per-batch statistics are also posted with BeginInvoke, which queues the update
            // without blocking the caller.
            _facade = new ConversionDataImportFacade(this, _path, _dataService, _securityService, _global,
                stats => BeginInvoke(new Action<ImportStat[]>(ShowBatchProgress), new object[] { stats }));
            // ProgressChanged is raised on the import thread; the table counts are shown on this one.
            _facade.ProgressChanged += (sender, args) => BeginInvoke(new Action<ProgressIndicatorChangedEventArgs>(ShowTableCount), args);
            _facade.Completed += Facade_Completed;
            _facade.Failed += Facade_Failed;
            _running = true;
            _closeButton.Text = Strings.Cancel;
            _elapsedTimer.Start();
            _facade.Start();
        }

        private ImportStatus GetStatus(string tableName)
        {
            if (!_statusByTable.TryGetValue(tableName, out var status))
            {
                // Rows appear in the order their tables are first reported. The width is fixed
                // when the row is created, at 24 pixels under the panel's client width, for
                // example 576 for a 600-pixel panel.
                status = new ImportStatus { Caption = tableName, Width = _statusPanel.ClientSize.Width - 24 };
                _statusByTable.Add(tableName, status);
                _statusPanel.Controls.Add(status);
            }
            return status;
        }

        private void ShowTableCount(ProgressIndicatorChangedEventArgs args)
        {
            if (args is ConversionImportProgressIndicatorChangedEventArgs tableArgs && !string.IsNullOrEmpty(tableArgs.TableName))
            {
                // Counts add up, so a table reported more than once gets the sum of its counts as
                // its maximum.
                GetStatus(tableArgs.TableName).Maximum += tableArgs.RecordCount;
                ShowTotals();
            }
        }

        private void ShowBatchProgress(ImportStat[] stats)
        {
            foreach (var stat in stats)
            {
                var status = GetStatus(stat.TableName);
                // These overwrite rather than add, so each stat must hold the table's figures so
                // far and not just the latest batch.
                status.Value = stat.Imported;
                status.ErrorCount = stat.Errors;
            }
            ShowTotals();
        }

        private void ShowTotals()
        {
            int records = 0, imported = 0, errors = 0;
            foreach (var status in _statusByTable.Values)
            {
                records += status.Maximum;
                imported += status.Value;
                errors += status.ErrorCount;
            }
            // At zero seconds, int divided by double would be infinity, which the decimal
            // conversion cannot hold, so the guard shows 0 instead. For example, 1,500 rows after
            // 60 seconds shows 25.0.
            var seconds = (DateTime.Now - _startTime).TotalSeconds;
            var rate = seconds > 0 ? (decimal)(imported / seconds) : decimal.Zero;
            _recordsLabel.Text = MainStrings.ImportConversionDataProgressForm_RecordsLabelText + " " + Formatter.FormatInteger(records, Formatter.CurrentCulture, true);
            _importedLabel.Text = MainStrings.ImportConversionDataProgressForm_ImportedLabelText + " " + Formatter.FormatInteger(imported, Formatter.CurrentCulture, true);
            _totalErrorsLabel.Text = MainStrings.ImportConversionDataProgressForm_TotalErrorsLabelText + " " + Formatter.FormatInteger(errors, Formatter.CurrentCulture, true);
            _importRateLabel.Text = MainStrings.ImportConversionDataProgressForm_ImportRateLabelText + " " + Formatter.FormatNumber(rate, Formatter.CurrentCulture, 1);
            ShowElapsedTime();
        }

        private void ShowElapsedTime()
        {
            var elapsed = DateTime.Now - _startTime;
            // The hh format shows only the hours part, so after 25 hours the label reads 01:00:00.
            _elapsedTimeLabel.Text = MainStrings.ImportConversionDataProgressForm_ElapsedTimeLabelText + " " + elapsed.ToString(@"hh\:mm\:ss");
        }

        private void Facade_Completed(object sender, EventArgs e)
        {
            // Finish runs first, so the timer stops and the final totals are shown before the
            // results tab is selected.
            Finish();
            var result = _facade.GetResult();
            _resultsTextBox.Text = result.Text;
            var errors = _facade.Errors;
            _errorViewer.LoadDataSet(errors);
            _tabControl.SelectedTab = _resultsTabPage;
            _endResult = DialogResult.OK;
        }

        private void Facade_Failed(object sender, ThreadExceptionEventArgs e)
        {
            Finish();
            // The exception is logged in full, while the results tab shows only its message.
            Logger.Error(e.Exception);
            _resultsTextBox.Text = MainStrings.ImportConversionDataProgressForm_ImportFailed + Environment.NewLine + e.Exception.Message;
            _tabControl.SelectedTab = _resultsTabPage;
            _endResult = DialogResult.Abort;
        }

        private void Finish()
        {
            _running = false;
            _elapsedTimer.Stop();
            ShowTotals();
            _closeButton.Text = Strings.OK;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // While the import runs, closing asks first and then only requests the cancel; the
            // import stops at its next check and completes, reporting that it was cancelled.
            if (_running)
            {
                e.Cancel = true;
                if (MessageBox.Show(this, MainStrings.ImportConversionDataProgressForm_ConfirmCancel, BrandManager.GetProductName(Formatter.CurrentUICulture),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    _facade.Cancel();
                }
                return;
            }
            // The form stays open on the results until closed; it then returns how the import ended.
            DialogResult = _endResult;
            base.OnFormClosing(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer was not added to a components container, so it has to be disposed
                // here.
                _elapsedTimer?.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
