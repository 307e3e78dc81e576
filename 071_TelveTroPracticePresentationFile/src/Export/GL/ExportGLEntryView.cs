/*
 * Lets the user choose a date range, shows the matching entries in a grid, and starts export,
 * options and journal actions. On load, the range dropdown is filled and the start and end dates
 * are computed while data loading is suspended, then one load is queued through BeginInvokeAction.
 * Afterwards, editing either date sets _reloadData. Leaving a top-row control, or changing the
 * range type, then calls OnLoadData, which clears the flag. The presenter is created lazily, and
 * the static firm-settings subscription made in the constructor is removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.Practice.Presentation.Setup;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls.CommonShell;

namespace TelveTro.Practice.Presentation.File.Export.GL
{
    public partial class ExportGLEntryView : ExportViewBase, IExportGLEntryView, IExportView, ITranslator
    {
        /// <summary>
        /// Set by either date picker's ValueChanged and cleared at the start of every OnLoadData
        /// call, suspended or not, so a batch of date edits leads to a single reload.
        /// </summary>
        private bool _reloadData;
        /// <summary>
        /// True only while OnLoad fills the dropdown and dates, so value-change handlers raised
        /// during that setup cannot load data early.
        /// </summary>
        private bool _suspendLoadData;

        public ExportGLEntryView()
        {
            InitializeComponent();

            // FirmSettings.FirmSettingsChanged is static, so the delegate would keep this view
            // reachable; Dispose unsubscribes it.
            FirmSettings.FirmSettingsChanged += FirmSettings_FirmSettingsChanged;
        }

        /// <summary>
        /// Raised only through JournalButton_Click, and the designer starts that button hidden.
        /// </summary>
        public event EventHandler OpenJournal;

        public void PerformTranslation()
        {
            _dateRangeToLabel.Text = Strings.ExportGLEntryView_To;
            _exportButton.Text = Strings.ExportGLEntryView_Export;
            _journalButton.Text = Strings.ExportGLEntryView_Journal;
            _optionsButton.Text = Strings.ExportGLEntryView_Options;
            _dateRangeLabel.Text = Strings.ExportGLEntryView_Export_entries_for_;

            _gridView.PerformTranslation();
            _startDateDropDown.PerformTranslation();
            _endDateDropDown.PerformTranslation();

            // The dropdown is rebuilt after the reload so its descriptions use the current UI
            // culture; rebuilding sets the value back to CurrentMonth, which drops any earlier
            // range choice.
            OnLoadData(EventArgs.Empty);

            InitializeDateRangeTypeDropDown();
        }

        public override Size GetPreferredSize(Size proposedSize)
        {
            // Ignores proposedSize and reports whatever size the table layout prefers.
            return new Size(_tableLayoutPanel.PreferredSize.Width, _tableLayoutPanel.PreferredSize.Height);
        }

        public override void CleanUp()
        {
            // The Presenter getter creates an ExportGLEntryPresenter when none is set, so this
            // cast is null only if a different presenter type was assigned earlier.
            var presenter = Presenter as ExportGLEntryPresenter;
            if (presenter != null)
            {
                presenter.CleanUp();
            }

            base.CleanUp();
        }

        public IGridView<GridRow> Grid
        {
            get { return _gridView; }
        }

        public DateTime? StartDate
        {
            // The value is read as an object, so the as-cast gives null whenever it is not a
            // DateTime.
            get { return _startDateDropDown.Value as DateTime?; }
        }

        public DateTime? EndDate
        {
            get { return _endDateDropDown.Value as DateTime?; }
        }

        /// <summary>
        /// Called whenever the view is visible and needs to have its view populated.  If your view
        /// has details that will take some time to load them, please override method so they can be
        /// asynchronously loaded.
        /// </summary>
        public override void LoadView()
        {
            // Hiding the grid and forcing a repaint keeps it off screen while the presenter is
            // prepared, and it is shown again afterwards.
            _gridView.Hide();
            this.Refresh();

            var presenter = Presenter as ExportGLEntryPresenter;
            if (presenter != null)
            {
                // Initialize runs once per presenter, and a service is supplied only if none
                // exists; CleanUp, however, runs on every LoadView.
                if (!presenter.IsInitialized)
                {
                    presenter.Initialize();
                }
                if (presenter.Service == null)
                {
                    presenter.Service = new ExportGLEntryService();
                }
                presenter.CleanUp();
            }

            _gridView.Show();

            base.LoadView();
        }

        public override PresenterBase Presenter
        {
            get
            {
                if (base.Presenter == null)
                {
                    // Lazy creation; the setter below accepts only the first assignment and
                    // silently ignores any later one.
                    base.Presenter = new ExportGLEntryPresenter(this, new ExportGLEntryService());
                }
                return base.Presenter;
            }
            set
            {
                if (base.Presenter == null)
                {
                    base.Presenter = value;
                }
            }
        }

        /// <summary>
        /// Overridden. Prepares the UserControl for loading.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"/> object.</param>
        protected override void OnLoad(EventArgs e)
        {
            // The finally block clears the flag even if filling the dropdown throws, otherwise
            // every later OnLoadData call would return without loading.
            _suspendLoadData = true;
            try
            {
                InitializeDateRangeTypeDropDown();
                UpdateStartEndDates();
            }
            finally
            {
                _suspendLoadData = false;
            }

            //Somehow in various tests (e.g. Client Over 120 Days) or other variances (e.g. Nunit renamed
            //  with other values) the opening date sometimes gets set to the end date which incorrectly
            //  limits the first row in the grid to a single date.  Refreshing the grid within a few
            //  seconds seems to clear this issue.
            BeginInvokeAction(() => OnLoadData(EventArgs.Empty));
            base.OnLoad(e);
        }

        protected override void OnLoadData(EventArgs e)
        {
            // Clearing before the suspend check means date edits made during OnLoad setup do not
            // trigger a later reload on Leave.
            _reloadData = false;

            if (_suspendLoadData)
            {
                return;
            }

            base.OnLoadData(e);
        }

        protected virtual void OnOpenJournal(EventArgs e)
        {
            if (OpenJournal != null)
            {
                OpenJournal(this, e);
            }
        }

        private void InitializeDateRangeTypeDropDown()
        {
            var sourceList = new List<DetailDateRange>();
            // Custom is appended after all standard ranges, so it is always the last entry.
            sourceList.AddRange(DetailDateRanges.StandardList);

            sourceList.Add(DetailDateRange.Custom);

            var list = sourceList.Select(detailDateRange =>
                                         new KeyValuePair<DetailDateRange, string>(detailDateRange,
                                                                                   detailDateRange.GetEnumDescription
                                                                                       (Formatter.CurrentUICulture))).
                ToList();

            // Key holds the DetailDateRange value and Value holds its localized text;
            // DateRangeTypeDropDown_InitializeLayout hides the Key column and the headers.
            _dateRangeTypeDropDown.ValueMember = "Key";
            _dateRangeTypeDropDown.DisplayMember = "Value";
            _dateRangeTypeDropDown.DataSource = list;
            _dateRangeTypeDropDown.Value = DetailDateRange.CurrentMonth;
        }

        private void UpdateStartEndDates()
        {
            // A null selection falls back to CurrentMonth, so the dates are always computed for
            // some range.
            var detailDateRange = (DetailDateRange?)_dateRangeTypeDropDown.Value ?? DetailDateRange.CurrentMonth;
            if (detailDateRange == DetailDateRange.Custom)
            {
                // For Custom, the pickers are enabled and keep whatever dates they already hold.
                _startDateDropDown.Enabled = true;
                _endDateDropDown.Enabled = true;
            }
            else
            {
                _startDateDropDown.Enabled = false;
                _endDateDropDown.Enabled = false;

                var firmsettings = FirmSettings.Instance;
                var startDate = firmsettings.PeriodEndDate;

                // Derives the range from the firm's PeriodEndDate on a billing-cycle basis,
                // passing Saturday as the day of week; Item1 becomes the start date and Item2 the
                // end date.
                var dateTuple = DetailLineOption.GetActualDateRange(startDate, firmsettings,
                                                                    detailDateRange, DateRangeBasedOn.BillingCycle,
                                                                    DayOfWeek.Saturday);
                _startDateDropDown.Value = dateTuple.Item1;
                _endDateDropDown.Value = dateTuple.Item2;
            }
        }

        private void OptionsButton_Click(object sender, EventArgs e)
        {
            using (var option = new ExportOptionsForm())
            {
                // The form is shown and then hidden before its OptionsModified flag is read, and
                // data reloads only when that flag is set.
                option.ShowView();
                option.HideView();

                if (option.OptionsModified)
                {
                    OnLoadData(EventArgs.Empty);
                }
            }
        }

        private void JournalButton_Click(object sender, EventArgs e)
        {
            OnOpenJournal(EventArgs.Empty);
        }

        private void ExportButton_Click(object sender, EventArgs e)
        {
            OnExport(EventArgs.Empty);
        }

        private void DateRangeTypeDropDown_ValueChanged(object sender, EventArgs e)
        {
            UpdateStartEndDates();

            // This check comes after UpdateStartEndDates, so if setting the dates raises
            // DateCombo_ValueChanged, that change is picked up here too.
            if (_reloadData)
            {
                OnLoadData(EventArgs.Empty);
            }
        }

        private void DateCombo_ValueChanged(object sender, EventArgs e)
        {
            // Only marks the data as stale; the reload waits for Leave or a range-type change, so
            // editing both dates costs one reload.
            _reloadData = true;
        }

        private void TopPanel_Leave(object sender, EventArgs e)
        {
            // Shared by the range dropdown and both date pickers, so moving focus out of any of
            // them applies pending date edits.
            if (_reloadData)
            {
                OnLoadData(EventArgs.Empty);
            }
        }

        private void DateRangeTypeDropDown_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Only the localized description stays visible in the dropdown list.
            e.Layout.Bands[0].ColHeadersVisible = false;
            var column = e.Layout.Bands[0].Columns["Key"];
            column.Hidden = true;
        }

        private void FirmSettings_FirmSettingsChanged(object sender, EventArgs e)
        {
            // Recomputes the dates because non-custom ranges depend on FirmSettings values such as
            // PeriodEndDate.
            UpdateStartEndDates();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing)
            {
                // The Presenter getter creates a presenter if none exists, so one may be created
                // here just to be disposed.
                var disposable = this.Presenter as IDisposable;
                if (disposable != null)
                    disposable.Dispose();

                FirmSettings.FirmSettingsChanged -= FirmSettings_FirmSettingsChanged;
            }

            base.Dispose(disposing);
        }
    }
}
