using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinDataSource;
using Infragistics.Win.UltraWinSchedule;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.PrintScreen
{
    //=================================================================================
    //
    /// <summary>
    ///   Reporting Date Range Custom Option Panel.
    /// </summary>
    [SuppressMessage("ReSharper", "LocalizableElement")]
    internal partial class DateRangePanel : UserControl, ITranslator
    {
        #region Fields

        /// <summary>
        /// Treats the report date label, list and calendar in table row 0 as one unit, so
        /// LoadControlsAndOptions can enable or disable them together.
        /// </summary>
        private readonly RowManager _rowManagerReportDate;
        /// <summary>
        /// Each controller owns one detail-line row of the shared table, row 1 or row 2, as passed
        /// in the constructor.
        /// </summary>
        private readonly DetailLineController _detailLine1Controller;
        private readonly DetailLineController _detailLine2Controller;

        /// <summary>
        /// Set only by Initialize, so it stays null on the statement path. PerformTranslation uses
        /// it to choose caption texts, and DetailLine2DateRange_ValueChanged notifies it when it is
        /// not null.
        /// </summary>
        private ReportOptionsControl        _reportOptionsControl;
        private EventHandler                _detailLine1DateRangeChanged;

        #endregion


        #region Constructor

        //-----------------------------------------------------------------------------
        public DateRangePanel()
        {
            // Has to run first, because the row manager and controllers below take the table and
            // controls that it creates.
            InitializeComponent();

            _rowManagerReportDate = new RowManager(_tableLayoutPanel, 0,
                new List<Control> { _reportDateLabel, _reportDateDropDownList, _reportDateDropDownCalendar });

            // Rows 1 and 2 sit directly below the report date row 0.
            _detailLine1Controller = new DetailLineController(_tableLayoutPanel, 1);
            _detailLine2Controller = new DetailLineController(_tableLayoutPanel, 2);
        }

        #endregion


        #region ITranslator Implementation

        //-----------------------------------------------------------------------------
        public void PerformTranslation()
        {
            // A non-null control selects the Report Date and Detail Line captions; without one, as
            // after InitializeForStatements, the statement captions are used instead.
            bool statementsNotTimesheets = _reportOptionsControl != null;

            ReadOnlyCollection<string> captionLabelTexts = new List<string>
            {
                statementsNotTimesheets ? ReportStrings.ReportOption_ReportDate             : ReportStrings.ReportOption_StatementDate,
                statementsNotTimesheets ? ReportStrings.ReportOption_DetailLine              : ReportStrings.ReportOption_StatementActivityDateRange,
                ReportStrings.ReportOption_DetailLine2,
            }.AsReadOnly();


            // Assign localized control texts.
            _reportDateLabel.Text = captionLabelTexts[0];
            _detailLine1Controller.SetText(captionLabelTexts[1]);
            _detailLine2Controller.SetText(captionLabelTexts[2]);


            // Get the widest width and assign to the Date Range column.  If we don't do that the widths
            // vary little-bit-by-little-bit and that causes the entire report lay-out to do jiggy-wiggy.
            // But if we base the width on what's actually in the table, the column widths look natural.
            DetailLineController.RefreshCaptionLabelTextList();
            // Column 0 gets the widest caption width, measured over these three texts and the
            // controller's shared caption list, so the longest label still fits.
            _tableLayoutPanel.ColumnStyles[0].Width = ReportOptionsControl.GetCaptionLabelMaxWidth(captionLabelTexts, DetailLineController.CaptionLabelTextList);
        }

        #endregion


        #region Internal (Package) Methods

        //-----------------------------------------------------------------------------
        internal void InitializeForStatements(UserReportOptions options, CustomReportLayout customLayout, EventHandler dateRangeChanged)
        {
            // Called with no control, so _reportOptionsControl stays null and the statement
            // captions apply.
            Initialize();

            // The returned report-date flag is not used on this path.
            LoadControlsAndOptions(customLayout, options);

            // Subscribe to the DateRangeChanged event of the DropDownCalendar controls.
            _detailLine1Controller.SubscribeToDropDownCalendars(dateRangeChanged);
            // Stored after subscribing so that OnDetailLine1ControllerUpdateDetailLineDates can
            // detach and reattach this same delegate around its own updates.
            _detailLine1DateRangeChanged = dateRangeChanged;
        }

        //-----------------------------------------------------------------------------
        internal void BuildDateRangeOptionsForStatements(UserReportOptions options, CustomReportLayout customLayout, bool performTranslation)
        {
            // When true, the controls are reloaded from options before being read back, which
            // replaces any on-screen edits with the stored values. When false, the current control
            // values are used as they are.
            if (performTranslation)
            {
                LoadControlsAndOptions(customLayout, options);
            }
            _detailLine1Controller.ValidateDropDownCalendars();

            // Reads the date controls back into options, so it must follow the load and the
            // calendar validation above.
            BuildDateRangeOptions(options, customLayout.Options); // Build options from the controls AFTER loading them.
        }

        //-----------------------------------------------------------------------------
        internal void CancelEvents()
        {
            // Unsubscribe from the DateRangeChanged event of the DropDownCalendar controls.
            _detailLine1DateRangeChanged = null;

            // Removing a handler that was never added is a no-op for .NET events, so this is
            // harmless if Initialize never ran.
            FirmSettings.FirmSettingsChanged -= FirmSettings_FirmSettingsChanged;
        }

        //-----------------------------------------------------------------------------
        internal void Initialize(ReportOptionsControl reportOptionsControl = null)
        {
            // Add DataSource rows to support the drop-down list controls.
            _dateRangeDataSource.Rows.Add();
            // Binds the list to the ReportDate child band, shows Description and uses
            // ReportDateOption as the value. The bands stay empty until LoadDataSourceOptionRows
            // fills them.
            _reportDateDropDownList.Initialize(_dateRangeDataSource, "ReportDate", "ReportDateOption");
            // Both controllers share the one data source, but each gets its own value-changed
            // handler.
            _detailLine1Controller.Initialize(_dateRangeDataSource, DetailLine1DateRange_ValueChanged);
            _detailLine2Controller.Initialize(_dateRangeDataSource, DetailLine2DateRange_ValueChanged);


            // Use the most recent Firm Settings when building the Date Range Options by
            // "watching" Firm Settings Changed events (in case changed within the session).
            _reportOptionsControl = reportOptionsControl;

            // Every call adds one more subscription, and each CancelEvents call removes one.
            FirmSettings.FirmSettingsChanged += FirmSettings_FirmSettingsChanged;
        }

        //-----------------------------------------------------------------------------
        internal bool LoadControlsAndOptions(CustomReportLayout customLayout, UserReportOptions options)
        {
            int detailLineCount = customLayout.Options.DetailLineCount;

            bool reportDateVisible = detailLineCount != -1; // -1 means not needed
            bool detailLine1Visible = detailLineCount == 1 || detailLineCount == 2;
            bool detailLine2Visible = detailLineCount == 2;
            bool needReportingDate = reportDateVisible;


            _rowManagerReportDate.Enable(reportDateVisible);
            _detailLine1Controller.EnableAndRefresh(detailLine1Visible, customLayout);
            _detailLine2Controller.EnableAndRefresh(detailLine2Visible, customLayout);

            // The option rows are rebuilt before saved values are selected, so that ActivateRow
            // and the line loads can find matching rows.
            LoadDataSourceOptionRows(customLayout);

            _detailLine1Controller.HideDateRangeOptions();
            _detailLine2Controller.HideDateRangeOptions();

            // Selecting the option can raise ReportDate_ValueChanged, which sets the calendar for
            // any option other than Custom.
            _reportDateDropDownList.ActivateRow(options.ReportDateOption);
            // Only a Custom date is taken from the options; every other option gets its date
            // computed from today and the firm settings.
            if (options.ReportDateOption == ReportDateOption.Custom)
            {
                _reportDateDropDownCalendar.Value = options.ReportDate;
            }
            // A line loads only when GetDetailLineOption returns a stored option for it, meaning
            // it lies within DetailLineCount and has been saved.
            LoadDetailLineOption(1, options, customLayout.Options);
            LoadDetailLineOption(2, options, customLayout.Options);

            return needReportingDate;
        }

        //-----------------------------------------------------------------------------
        internal void BuildDateRangeOptions(UserReportOptions options, ReportOptions reportOptions)
        {
            // The list needs a selected value here, since a null Value cannot be cast to
            // ReportDateOption.
            options.ReportDateOption = (ReportDateOption)_reportDateDropDownList.Value;
            // The calendar date is saved for every option, so for options other than Custom it
            // holds the computed date.
            options.ReportDate       = (DateTime)_reportDateDropDownCalendar.Value;

            // Each call replaces the line's DetailLineOption with a new object filled from its
            // controller.
            BuildDetailLineOption(1, options, reportOptions);
            BuildDetailLineOption(2, options, reportOptions);
        }

        //-----------------------------------------------------------------------------
        internal void RefreshData()
        {
            // Reuses the firm-settings handler to recompute the report date and both line dates
            // from today and the current settings.
            FirmSettings_FirmSettingsChanged(this, new EventArgs());
        }

        //-----------------------------------------------------------------------------
        internal void SetFocus()
        {
            _reportDateDropDownList.Focus();
        }
        #endregion

        #region Internal (Package) Properties

        //-----------------------------------------------------------------------------
        internal bool DetailLine2NotSelected
        {
            get { return _detailLine2Controller.DateRange == DetailDateRange.None; }
        }

        #endregion


        #region Internal Static Methods

        //-----------------------------------------------------------------------------
        [CanBeNull]
        internal static DetailLineOption GetDetailLineOption(int lineNum, UserReportOptions userOptions, ReportOptions reportOptions, bool getNew)
        {
            // First check that the lineNum is valid.
            if (lineNum <= reportOptions.DetailLineCount && lineNum >= 1 && lineNum <= 2)
            {
                // A line is valid only when it is 1 or 2 and no more than DetailLineCount. For
                // example, a count of 1 with lineNum 2 returns null. When getNew is true, a fresh
                // option is stored in userOptions and returned; otherwise the stored option, which
                // may be null, is returned.
                if (lineNum != 1)
                {
                    return getNew ? userOptions.DetailLine2 = new DetailLineOption() : userOptions.DetailLine2;
                }
                return getNew ? userOptions.DetailLine1 = new DetailLineOption() : userOptions.DetailLine1;
            }
            return null;
        }

        #endregion


        #region Private Methods

        //-----------------------------------------------------------------------------
        private void LoadDataSourceOptionRows(CustomReportLayout customLayout)
        {
            // This is the root row added by Initialize, so Initialize must already have run.
            UltraDataRow rootDataRow = _dateRangeDataSource.Rows[0];

            UltraDataRowsCollection reportDateRows   = rootDataRow.GetChildRows("ReportDate");
            UltraDataRowsCollection detailLineRows   = rootDataRow.GetChildRows("DetailLine");
            UltraDataRowsCollection detailBasedOnRows = rootDataRow.GetChildRows("DetailBasedOn");

            // Decides which report-date options and detail-line ranges are offered below.
            bool garrirelVATReport = ReportOptionsControl.IsDigitaVATReport(customLayout);


            // Each band is cleared before it is refilled, so repeated loads do not duplicate rows.
            reportDateRows.Clear();

            // Both sets have four entries. The Garrirel VAT set puts prior and current VAT period
            // ends in place of LastDayOfMonth and KeyDate.
            ReportDateOption[] reportDateOptions = garrirelVATReport
                ? new[] { ReportDateOption.Today, ReportDateOption.PriorVATPeriodEnd, ReportDateOption.VATPeriodEnd, ReportDateOption.Custom }     // Garrirel VAT is special.
                : new[] { ReportDateOption.Today, ReportDateOption.LastDayOfMonth, ReportDateOption.KeyDate, ReportDateOption.Custom };

            // Add data source rows for each ReportDateOption specific to the report.
            CultureInfo uiCulture      = Formatter.CurrentUICulture;
            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
            foreach (ReportDateOption reportDateOption in reportDateOptions)
            {
                UltraDataRow row = reportDateRows.Add();
                row["Description"]    = reportDateOption.GetEnumDescription(uiCulture, glossaryTerms);
                row["ReportDateOption"] = reportDateOption;
            }


            // The based-on band is cleared even when no rows are added back, so a layout without
            // based-on leaves that list empty.
            detailLineRows.Clear();
            detailBasedOnRows.Clear();


            // Add data source rows for each DetailDateRange specific to the report.
            AddDetailDateRangeOption(detailLineRows, DetailDateRange.None);
            // Rows follow the order added: None, Custom, then each optional group that applies,
            // and DebtorPeriodList last. For example, a scheduling report that is not VAT and is
            // not one of the three excluded definitions gets None, Custom, the week-ends-on list
            // if enabled, SchedulingList, StandardList and DebtorPeriodList.
            AddDetailDateRangeOption(detailLineRows, DetailDateRange.Custom);

            if (DetailLineController.EnableWeekEndsOn(customLayout))
            {
                AddDetailDateRangeOptions(detailLineRows, DetailDateRanges.WeekEndsOnList);
            }
            if (ReportOptionsControl.IsSchedulingReport(customLayout))
            {
                AddDetailDateRangeOptions(detailLineRows, DetailDateRanges.SchedulingList);
            }
            if (garrirelVATReport)
            {
                AddDetailDateRangeOptions(detailLineRows, DetailDateRanges.VATPeriodList);
            }

            Guid reportDefinitionGuid = customLayout.LicenseReportDefinitionGuidValue;

            // The standard list is left out for the three listed report definitions and for
            // Garrirel VAT reports.
            if (reportDefinitionGuid != PracticeSchema.TableModules.ReportDefinition.CalendarListGuid &&       // Not available for 'Calendar List', 'Staff Capacity' and 'Staff Schedule Summary' reports.
                reportDefinitionGuid != PracticeSchema.TableModules.ReportDefinition.StaffCapacityAnalysisGuid &&
                reportDefinitionGuid != PracticeSchema.TableModules.ReportDefinition.StaffScheduleSummaryGuid &&
                !garrirelVATReport)                                                                   // NOT available for Garrirel VAT reports.
            {
                AddDetailDateRangeOptions(detailLineRows, DetailDateRanges.StandardList);
            }

            // Added for every report as a single entry, regardless of the checks above.
            AddDetailDateRangeOption(detailLineRows, DetailDateRange.DebtorPeriodList);


            // Add data source rows for each DateRangeBasedOn specific to the report.
            if (DetailLineController.EnableBasedOn(customLayout))
            {
                // Any DetailLineBasedOn text not listed here adds no rows. Task offers the task
                // entries followed by the project entries.
                switch (customLayout.Options.DetailLineBasedOn)
                {
                    case "Project":
                        AddDateRangeBasedOnOptions(detailBasedOnRows, DateRangeBasedOnOptions.ProjectList);
                        break;

                    case "Task":
                        AddDateRangeBasedOnOptions(detailBasedOnRows, DateRangeBasedOnOptions.TaskList);
                        AddDateRangeBasedOnOptions(detailBasedOnRows, DateRangeBasedOnOptions.ProjectList);
                        break;

                    case "Schedule_Item":
                        AddDateRangeBasedOnOptions(detailBasedOnRows, DateRangeBasedOnOptions.ScheduleItemList);
                        break;

                    case "Schedule_Item_Static":
                        AddDateRangeBasedOnOptions(detailBasedOnRows, DateRangeBasedOnOptions.ScheduleItemListNoPriorOpen);
                        break;

                    case "Report_Columns":
                        AddDateRangeBasedOnOptions(detailBasedOnRows, DateRangeBasedOnOptions.ReportColumnsList);
                        break;
                }
            }
        }

        //-----------------------------------------------------------------------------
        private void BuildDetailLineOption(int lineNum, UserReportOptions userOptions, ReportOptions reportOptions)
        {
            // Passing true means the line's stored option is always replaced before the controller
            // fills it.
            DetailLineOption option = GetDetailLineOption(lineNum, userOptions, reportOptions, true);
            if (option != null)
            {
                if (lineNum == 1)
                {
                    _detailLine1Controller.BuildDetailLineOption(option);
                }
                else
                {
                    _detailLine2Controller.BuildDetailLineOption(option);
                }
            }
        }

        //-----------------------------------------------------------------------------
        private void LoadDetailLineOption(int lineNum, UserReportOptions userOptions, ReportOptions reportOptions)
        {
            // Passing false reads the stored option. A null option leaves the controller as it is.
            DetailLineOption option = GetDetailLineOption(lineNum, userOptions, reportOptions, false);
            if (option != null)
            {
                if (lineNum == 1)
                {
                    _detailLine1Controller.LoadDetailLineOption(option);
                }
                else
                {
                    _detailLine2Controller.LoadDetailLineOption(option);
                }
            }
        }

        //-----------------------------------------------------------------------------
        private void OnDetailLine1ControllerUpdateDetailLineDates(bool skipUpdate, Object sender, EventArgs e)
        {
            // Without an outside handler, the else branch updates the dates directly with no
            // change check.
            if (_detailLine1DateRangeChanged != null)
            {
                try
                {
                    // Unsubscribe directly from StatementDate ValueChanged by referencing the associated event handler.
                    _detailLine1Controller.UnsubscribeFromDropDownCalendars(_detailLine1DateRangeChanged);


                    // The before and after snapshots let the outside handler run only on a real
                    // change, not on every programmatic update.
                    var oldValues = _detailLine1Controller.DateRangeValues;               // Get 'old' detail line date range value.
                    _detailLine1Controller.UpdateDetailLineDates(skipUpdate, _reportDateDropDownCalendar);
                    var newValues = _detailLine1Controller.DateRangeValues;               // Get 'new' detail line date range value.


                    if (!Equals(oldValues, newValues)) // Must check 'cause our ValueChanged event is called continuously as the name suggests.
                    {
                        _detailLine1DateRangeChanged(sender, e); // Invoke ValueChanged to handle Value validation.
                    }
                }
                finally
                {
                    // Placed in finally so that an exception from the update or the handler still
                    // leaves the handler attached for later user edits.
                    _detailLine1Controller.SubscribeToDropDownCalendars(_detailLine1DateRangeChanged); // Resubscribe to catch User updates.
                }
            }
            else
            {
                _detailLine1Controller.UpdateDetailLineDates(skipUpdate, _reportDateDropDownCalendar);
            }
        }

        #endregion


        #region Event Handlers

        //-----------------------------------------------------------------------------
        private void ReportDate_ValueChanged(Object sender, EventArgs e)
        {
            // With no selection, the calendar is left unchanged.
            if (_reportDateDropDownList.Value != null)
            {
                var reportDateOption = (ReportDateOption)_reportDateDropDownList.Value;

                // The calendar is editable only for Custom. Any other option overwrites it with
                // the date that GetActualReportDate computes from today and the firm settings.
                _reportDateDropDownCalendar.Enabled = reportDateOption == ReportDateOption.Custom;
                if (!_reportDateDropDownCalendar.Enabled)
                {
                    _reportDateDropDownCalendar.Value = UserReportOptions.GetActualReportDate(
                        reportDateOption, DateTime.Today, FirmSettings.Instance);
                }
            }
        }

        //-----------------------------------------------------------------------------
        private void DetailLine1DateRange_ValueChanged(Object sender, EventArgs e)
        {
            // False asks for the update to run, not to be skipped.
            OnDetailLine1ControllerUpdateDetailLineDates(false, sender, e);
        }

        //-----------------------------------------------------------------------------
        private void DetailLine2DateRange_ValueChanged(Object sender, EventArgs e)
        {
            _detailLine2Controller.UpdateDetailLineDates(false, _reportDateDropDownCalendar);

            if (_reportOptionsControl != null)
            {
                _reportOptionsControl.HandleCustomOptionControlsDisableIfSelectedDetailLine2();
            }
        }

        //-----------------------------------------------------------------------------
        private void ReportDateCalendar_ValueChanged(Object sender, EventArgs e)
        {
            // Each line's update is skipped while that line is hidden, but a visible line follows
            // the new report date.
            OnDetailLine1ControllerUpdateDetailLineDates(!_detailLine1Controller.IsVisible, sender, e);
            _detailLine2Controller.UpdateDetailLineDates(!_detailLine2Controller.IsVisible, _reportDateDropDownCalendar);
        }

        //-----------------------------------------------------------------------------
        private void FirmSettings_FirmSettingsChanged(Object sender, EventArgs e)
        {
            // Guards against the event arriving after the list has been disposed; the line updates
            // below are skipped in the same case.
            if (!_reportDateDropDownList.IsDisposed)
            {
                ReportDate_ValueChanged(sender, e);
            }

            OnDetailLine1ControllerUpdateDetailLineDates(_detailLine1Controller.IsDisposed, sender, e);
            _detailLine2Controller.UpdateDetailLineDates(_detailLine2Controller.IsDisposed, _reportDateDropDownCalendar);
        }

        #endregion


        #region Static (Private) Methods

        //-----------------------------------------------------------------------------
        private static void AddDetailDateRangeOption(UltraDataRowsCollection detailLineRows, DetailDateRange detailDateRange)
        {
            // The row is appended first and then filled; the enum goes into the int
            // DetailLineOption column.
            UltraDataRow row = detailLineRows.Add();
            row["Description"]    = detailDateRange.GetEnumDescription(Formatter.CurrentUICulture, GlossaryTerms.Instance);
            row["DetailLineOption"] = detailDateRange;
        }

        //-----------------------------------------------------------------------------
        private static void AddDetailDateRangeOptions(UltraDataRowsCollection detailLineRows, ReadOnlyCollection<DetailDateRange> list)
        {
            // Keeps the list's order, which sets the order shown in the drop-down.
            foreach (DetailDateRange detailDateRange in list)
            {
                AddDetailDateRangeOption(detailLineRows, detailDateRange);
            }
        }

        //-----------------------------------------------------------------------------
        private static void AddDateRangeBasedOnOptions(UltraDataRowsCollection detailBasedOnRows, ReadOnlyCollection<DateRangeBasedOn> list)
        {
            // The culture and glossary are read once and reused for every description in the list.
            CultureInfo uiCulture      = Formatter.CurrentUICulture;
            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;
            foreach (DateRangeBasedOn dateRangeBasedOn in list)
            {
                UltraDataRow row = detailBasedOnRows.Add();
                row["Description"] =dateRangeBasedOn.GetEnumDescription(uiCulture, glossaryTerms);
                row["DetailBasedOnOption"] = dateRangeBasedOn;
            }
        }
        #endregion
    }
}
