/*
 * Keeps a time-segment combo box and two drop-down calendars in step so they describe one date
 * range. The range is held as three fields: a picked date (_startDateLocalCore), a range start
 * snapped to the segment (_startDateLocal), and an inclusive end (_endDateLocal). The constructor
 * fills the combo, and RegisterEvents must be called before user edits take effect. The three
 * change handlers then recompute the fields: Custom takes both ends from the calendars, while
 * every other segment derives them from the picked date. Restore and Save round-trip the state
 * through a key-value settings store, and each change raises DateChanged and refreshes one shared
 * tooltip.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolTip;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    internal class DateRangeSelectionControl : IDisposable
    {
        private bool _disposed;
        /// <summary>
        /// Settings keys used by Restore and Save; the value stored under the EndDate key is
        /// exclusive, one day past the inclusive end.
        /// </summary>
        private const string DateRangeSelectionControlStartDateKey = "DateRangeSelectionControl.StartDate";
        private const string DateRangeSelectionControlEndDateKey = "DateRangeSelectionControl.EndDate";
        private const string DateRangeSelectionControlTimesegmentKey = "DateRangeSelectionControl.Timesegment";

        private readonly UltraToolTipManager _ultraToolTipManager;

        #region Private Fields

        /// <summary>
        /// Range start after snapping to the segment, e.g. the Sunday of the week for WeekOf; it
        /// equals the picked date for DayOf and Custom.
        /// </summary>
        private DateTime _startDateLocal;
        /// <summary>
        /// Inclusive last day of the range; EndDateLocal adds one day to expose an exclusive end.
        /// </summary>
        private DateTime _endDateLocal;
        /// <summary>
        /// Date the user picked in the start calendar for non-Custom segments, kept so that
        /// switching segments recalculates from it rather than from the already snapped start.
        /// </summary>
        private DateTime _startDateLocalCore;
        /// <summary>
        /// Backs the combo: Value holds the TimeSegment and Description holds the text, which stays
        /// empty until PerformTranslation fills it. The row fields let that method address each
        /// row.
        /// </summary>
        private readonly DataTable _dataTable;
        private readonly DataRow _dayof;
        private readonly DataRow _weekof;
        private readonly DataRow _twoweeksof;
        private readonly DataRow _monthof;
        private readonly DataRow _quarterof;
        private readonly DataRow _periodof;
        private readonly DataRow _custom;
        private const string ValueMember = "Value";
        private const string DisplayMember = "Description";
        private readonly ComboBox _timeSegmentComboBox;
        private readonly DropDownCalendar _startCalendarDropDown;
        private readonly DropDownCalendar _endCalendarDropDown;

        #endregion

        #region Constructors

        /// <summary>
        /// Binds the combo to the segment table and preselects WeekOf; no handlers are attached
        /// yet, so this selection does not run OnTimeSegmentChanged.
        /// </summary>
        public DateRangeSelectionControl(ComboBox timeSegment, DropDownCalendar start, DropDownCalendar end)
        {
            _ultraToolTipManager = new UltraToolTipManager();
            _timeSegmentComboBox = timeSegment;
            _startCalendarDropDown = start;
            _endCalendarDropDown = end;
            _dataTable = new DataTable { Locale = CultureInfo.InvariantCulture };
            _dataTable.Columns.Add(ValueMember, typeof(Enum));
            _dataTable.Columns.Add(DisplayMember, typeof(string));
            var rows = _dataTable.Rows;
            // Each Add with one value fills only the Value column.
            _dayof = rows.Add(TimeSegment.DayOf);
            _weekof = rows.Add(TimeSegment.WeekOf);
            _twoweeksof = rows.Add(TimeSegment.TwoWeeksOf);
            _monthof = rows.Add(TimeSegment.MonthOf);
            _quarterof = rows.Add(TimeSegment.QuarterOf);
            _periodof = rows.Add(TimeSegment.PeriodOf);
            _custom = rows.Add(TimeSegment.Custom);
            _dataTable.AcceptChanges();
            // Display and value members are set before DataSource so the binding uses the right
            // columns.
            _timeSegmentComboBox.DisplayMember = DisplayMember;
            _timeSegmentComboBox.ValueMember = ValueMember;
            _timeSegmentComboBox.DataSource = _dataTable;
            _timeSegmentComboBox.SelectedValue = TimeSegment.WeekOf;
        }

        /// <summary>
        /// The finalizer path passes false, so it only marks the instance disposed and leaves the
        /// tooltip manager alone.
        /// </summary>
        ~DateRangeSelectionControl()
        {
            Dispose(false);
        }
        #endregion

        #region Public Events

        public event EventHandler DateChanged;
        public event EventHandler StartDateChanged;

        #endregion

        #region Methods Public

        /// <summary>
        /// Must be called once after construction; calling it again would attach each handler
        /// twice.
        /// </summary>
        public void RegisterEvents()
        {
            _timeSegmentComboBox.SelectedValueChanged += _timeSegmentComboBox_SelectedValueChanged;
            _startCalendarDropDown.ValueChanged += _startCalendarDropDown_ValueChanged;
            _endCalendarDropDown.ValueChanged += _endCalendarDropDown_ValueChanged;
        }

        /// <summary>
        /// Loads saved values with fallbacks: a missing start becomes the override's today, a
        /// missing end becomes the start, and a missing segment becomes WeekOf.
        /// </summary>
        public void RestoreDateRangeSelectionControlValues(CommonStringKeyValueSettings settings)
        {
            DateTime? startDpr = settings.GetDateTime(DateRangeSelectionControlStartDateKey).ChangeKind(DateTimeKind.Local);
            DateTime? endDpr = settings.GetDateTime(DateRangeSelectionControlEndDateKey).ChangeKind(DateTimeKind.Local);
            TimeSegment? timesegmentDpr = settings.GetEnumeration<TimeSegment>(DateRangeSelectionControlTimesegmentKey);
            if (startDpr == null)
                startDpr = TrainingDateOverride.Instance.Today;
            // The saved end is exclusive (see Save), so one day is taken off to get the inclusive
            // end; e.g. a stored day 10 restores as day 9.
            if (endDpr != null)
                endDpr = endDpr.Value.AddDays(-1);
            else
                endDpr = startDpr;
            if (timesegmentDpr == null)
                timesegmentDpr = TimeSegment.WeekOf;
            // Fields are set before the combo value so that, if the selection change fires the
            // handler, it works on the restored dates.
            _startDateLocalCore = startDpr.Value;
            _startDateLocal = startDpr.Value;
            _endDateLocal = endDpr.Value;
            _timeSegmentComboBox.SelectedValue = timesegmentDpr.Value;
            // Called directly so the range is recalculated and DateChanged raised even when the
            // combo selection does not change or the handlers are not yet registered.
            OnTimeSegmentChanged();
            OnDateChanged();
        }

        /// <summary>
        /// Stores the start calendar's date, the exclusive end and the segment. The start is
        /// skipped when the calendar is empty, which leaves any earlier stored start in place.
        /// </summary>
        public void SaveDateRangeSelectionControlValues(CommonStringKeyValueSettings settings)
        {
            if (StartDateLocalCore.HasValue)
            {
                settings.SetDateTime(DateRangeSelectionControlStartDateKey, StartDateLocalCore.Value);
            }
            settings.SetDateTime(DateRangeSelectionControlEndDateKey, EndDateLocal);
            settings.SetEnumeration(DateRangeSelectionControlTimesegmentKey, SelectedTimeSegment);
        }
        #endregion

        #region Properties Public

        /// <summary>
        /// Casts the combo's selected value back to TimeSegment, relying on the Value column
        /// holding TimeSegment values.
        /// </summary>
        private TimeSegment SelectedTimeSegment
        {
            get { return (TimeSegment)_timeSegmentComboBox.SelectedValue; }
        }

        /// <summary>
        /// Current start calendar value as local time, or null when the calendar is empty. In
        /// non-Custom segments this is the picked date; in Custom it is the range start.
        /// </summary>
        internal DateTime? StartDateLocalCore
        {
            get
            {
                DateTime? value = _startCalendarDropDown.Value as DateTime?;
                if (value == null)
                    return null;
                return DateTimeTools.ChangeKind(value, DateTimeKind.Local);
            }
        }

        internal DateTime StartDateLocal
        {
            get { return _startDateLocal; }
        }

        /// <summary>
        /// Exclusive end: one day after the inclusive _endDateLocal.
        /// </summary>
        internal DateTime EndDateLocal
        {
            get { return _endDateLocal.AddDays(1); }
        }

        /// <summary>
        /// Used only by PeriodOf, whose start and end come from FirmDate queries.
        /// </summary>
        internal IDataService DataService
        {
            get;
            set;
        }

        #endregion

        #region Methods Private

        /// <summary>
        /// Days back to the preceding Sunday, so weeks begin on Sunday here: Sunday gives 0, Monday
        /// -1, and so on through Saturday at -6, the fall-through case.
        /// </summary>
        private static int DaysOfWeekToWeekBeginOffset(DayOfWeek dayOfWeek)
        {
            if (dayOfWeek == DayOfWeek.Sunday)
                return 0;
            if (dayOfWeek == DayOfWeek.Monday)
                return -1;
            if (dayOfWeek == DayOfWeek.Tuesday)
                return -2;
            if (dayOfWeek == DayOfWeek.Wednesday)
                return -3;
            if (dayOfWeek == DayOfWeek.Thursday)
                return -4;
            if (dayOfWeek == DayOfWeek.Friday)
                return -5;
            return -6;
        }

        /// <summary>
        /// Snaps a picked date to the start of the selected segment.
        /// </summary>
        private DateTime CalculateStartDateLocal(DateTime startDateLocal)
        {
            switch (SelectedTimeSegment)
            {
                case TimeSegment.WeekOf:
                case TimeSegment.TwoWeeksOf:
                    // E.g. a Wednesday moves back 3 days to its Sunday; TwoWeeksOf starts on the
                    // same Sunday.
                    return startDateLocal.AddDays(DaysOfWeekToWeekBeginOffset(startDateLocal.DayOfWeek));
                case TimeSegment.MonthOf:
                    return new DateTime(startDateLocal.Year, startDateLocal.Month, 1, 0, 0, 0, DateTimeKind.Local);
                case TimeSegment.QuarterOf:
                    // Integer division maps months 1-3 to 1, 4-6 to 4 and so on; e.g. month 8
                    // gives (7 / 3) * 3 + 1 = 7.
                    int firstMonthInQuarter = checked(((startDateLocal.Month - 1) / 3) * 3 + 1);
                    return new DateTime(startDateLocal.Year, firstMonthInQuarter, 1, 0, 0, 0, DateTimeKind.Local);
                case TimeSegment.PeriodOf:
                    // Works over Period rows, with PeriodBeginDate and PeriodEndDate as the
                    // earliest and latest EndingDate of all periods. It takes the largest
                    // EndingDate that is before the date (or before the last period end once the
                    // date is past it); the earliest EndingDate is always a candidate. The period
                    // then starts the day after that ending date.
                    DateTime? startOfPeriodDpr = DataService.QueryScalar(Entities.FirmDate.Join(Entities.FirmDate.Restrict(Fields.FirmDateTypeKey == FirmDateType.Period).SummarizeBy(Fields.PeriodBeginDate.DefinedAs(Expression.Min(Fields.EndingDate)))).Join(Entities.FirmDate.Restrict(Fields.FirmDateTypeKey == FirmDateType.Period).SummarizeBy(Fields.PeriodEndDate.DefinedAs(Expression.Max(Fields.EndingDate)))).Restrict(Fields.FirmDateTypeKey == FirmDateType.Period & ((startDateLocal <= Fields.PeriodEndDate & Fields.EndingDate < startDateLocal) | Fields.EndingDate == Fields.PeriodBeginDate | (startDateLocal > Fields.PeriodEndDate & Fields.EndingDate < Fields.PeriodEndDate))).DropAllBut(Fields.EndingDate).SummarizeBy(Fields.PeriodBeginDate.DefinedAs(Expression.Max(Fields.EndingDate)))) as DateTime?;
                    // With no period rows, the picked date is kept as the start.
                    if (startOfPeriodDpr == null)
                        return startDateLocal;
                    return startOfPeriodDpr.Value.AddDays(1).ChangeKind(DateTimeKind.Local);
                // DayOf and Custom keep the picked date unchanged.
                default:
                    return startDateLocal;
            }
        }

        /// <summary>
        /// Returns the inclusive end for a snapped start: fixed-length segments count days from the
        /// start, while QuarterOf and PeriodOf return directly.
        /// </summary>
        private DateTime CalculateEndDateLocal(DateTime startDateLocal)
        {
            int days = 0;
            switch (SelectedTimeSegment)
            {
                case TimeSegment.DayOf:
                    days = 1;
                    break;
                case TimeSegment.WeekOf:
                    days = 7;
                    break;
                case TimeSegment.TwoWeeksOf:
                    days = 14;
                    break;
                case TimeSegment.MonthOf:
                    // Uses the length of the start's month; e.g. a 30-day month starting on day 1
                    // ends on day 30.
                    days = DateTime.DaysInMonth(startDateLocal.Year, startDateLocal.Month);
                    break;
                case TimeSegment.QuarterOf:
                    // E.g. a quarter starting on day 1 of month 7 ends on the day before day 1 of
                    // month 10.
                    return startDateLocal.AddMonths(3).AddDays(-1);
                case TimeSegment.PeriodOf:
                    // The end is the first period EndingDate on or after the start, taken as
                    // inclusive.
                    DateTime? endOfPeriodDpr = DataService.QueryScalar(Entities.FirmDate.Restrict(Fields.FirmDateTypeKey == FirmDateType.Period & Fields.EndingDate >= startDateLocal).SummarizeBy(Fields.PeriodBeginDate.DefinedAs(Expression.Min(Fields.EndingDate)))) as DateTime?;
                    if (endOfPeriodDpr == null)
                        return startDateLocal;
                    return endOfPeriodDpr.Value.ChangeKind(DateTimeKind.Local);
            }
            // Minus one because the end is inclusive: DayOf gives the start itself, and WeekOf
            // gives the start plus 6.
            return startDateLocal.AddDays(checked(days - 1));
        }

        private void OnStartDateChanged()
        {
            if (StartDateChanged != null)
                StartDateChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Refreshes the tooltip after notifying, since its text comes from ToString and the
        /// current range.
        /// </summary>
        private void OnDateChanged()
        {
            if (DateChanged != null)
                DateChanged(this, EventArgs.Empty);
            SetToolTip();
        }

        /// <summary>
        /// One tooltip, carrying the long range text, is set on the container and on all three
        /// controls.
        /// </summary>
        private void SetToolTip()
        {
            var toolTipInfo = new UltraToolTipInfo(ToString(), ToolTipImage.Default, string.Empty, DefaultableBoolean.True);
            _ultraToolTipManager.SetUltraToolTip(_timeSegmentComboBox.Parent, toolTipInfo);
            _ultraToolTipManager.SetUltraToolTip(_timeSegmentComboBox, toolTipInfo);
            _ultraToolTipManager.SetUltraToolTip(_startCalendarDropDown, toolTipInfo);
            _ultraToolTipManager.SetUltraToolTip(_endCalendarDropDown, toolTipInfo);
        }

        /// <summary>
        /// Set while PerformTranslation edits rows and calendars so the three handlers return early
        /// and do not recompute the range.
        /// </summary>
        private readonly DynamicallyBindable<bool> _ignoreValueChanged = new DynamicallyBindable<bool>();

        /// <summary>
        /// Handles start edits. In Custom, the picked day becomes the range start; otherwise it is
        /// stored as the picked date and both ends are recomputed from the segment. An emptied
        /// calendar is put back to the last value; that assignment re-enters here with an unchanged
        /// date, so nothing else happens.
        /// </summary>
        private void _startCalendarDropDown_ValueChanged(object sender, EventArgs e)
        {
            if (_ignoreValueChanged.Value)
                return;
            DateTime? dpr = DateTimeTools.TruncateToDate(_startCalendarDropDown.Value as DateTime?, DateTimeKind.Local);
            if (SelectedTimeSegment == TimeSegment.Custom)
            {
                if (dpr == null)
                {
                    _startCalendarDropDown.Value = _startDateLocal;
                    return;
                }
                if (_startDateLocal != dpr.Value)
                {
                    _startDateLocal = dpr.Value;
                    // When the start moves past the end, setting the end calendar fires its
                    // handler, which stores the new end and raises DateChanged, so it is not
                    // raised here as well.
                    if (_endDateLocal < _startDateLocal)
                    {
                        _endCalendarDropDown.Value = _startDateLocal;
                    }
                    else
                    {
                        OnDateChanged();
                    }
                    OnStartDateChanged();
                }
            }
            else
            {
                if (dpr == null)
                {
                    _startCalendarDropDown.Value = _startDateLocalCore;
                    return;
                }
                if (_startDateLocalCore != dpr.Value)
                {
                    _startDateLocalCore = dpr.Value;
                    _startDateLocal = CalculateStartDateLocal(dpr.Value);
                    _endDateLocal = CalculateEndDateLocal(_startDateLocal);
                    OnDateChanged();
                    OnStartDateChanged();
                }
            }
        }

        /// <summary>
        /// Handles end edits; only Custom takes the end from the calendar, which is hidden in the
        /// other segments.
        /// </summary>
        private void _endCalendarDropDown_ValueChanged(object sender, EventArgs e)
        {
            if (_ignoreValueChanged.Value)
                return;
            if (SelectedTimeSegment == TimeSegment.Custom)
            {
                DateTime? dpr = DateTimeTools.TruncateToDate(_endCalendarDropDown.Value as DateTime?, DateTimeKind.Local);
                if (dpr != null)
                {
                    if (_endDateLocal != dpr.Value)
                    {
                        _endDateLocal = dpr.Value;
                        // When the end falls before the start, setting the start calendar fires
                        // its handler, which sets the start to this end and raises DateChanged, so
                        // this returns to avoid raising it twice.
                        if (_endDateLocal < _startDateLocal)
                        {
                            _startCalendarDropDown.Value = _endDateLocal;
                            return;
                        }
                        OnDateChanged();
                    }
                }
                else
                {
                    _endCalendarDropDown.Value = _endDateLocal;
                    return;
                }
            }
            else
            {
                // Other segments ignore the entered end and recompute it from the snapped start.
                DateTime newEndDateLocal = CalculateEndDateLocal(_startDateLocal);
                if (_endDateLocal != newEndDateLocal)
                {
                    _endDateLocal = newEndDateLocal;
                    OnDateChanged();
                }
            }
        }

        private void _timeSegmentComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            if (_ignoreValueChanged.Value)
                return;
            OnTimeSegmentChanged();
            OnDateChanged();
        }

        /// <summary>
        /// Applies a segment change. It shows the end calendar only for Custom or when
        /// ZenlelixEnvironment.InVisualStudio is true. It then either freezes the current range
        /// into the calendars for Custom or recomputes the range from the picked date.
        /// </summary>
        private void OnTimeSegmentChanged()
        {
            bool custom = SelectedTimeSegment == TimeSegment.Custom;
            _endCalendarDropDown.TabStop = custom || ZenlelixEnvironment.InVisualStudio;
            _endCalendarDropDown.Visible = _endCalendarDropDown.TabStop;
            bool startDateChanged;
            if (custom)
            {
                // Compared before the assignment below, so StartDateChanged is raised only when
                // the start calendar actually moves, e.g. from a picked Wednesday to its snapped
                // Sunday.
                startDateChanged = !(_startCalendarDropDown.Value as DateTime?).Equals(_startDateLocal);
                _startCalendarDropDown.Value = _startDateLocal;
                _endCalendarDropDown.Value = _endDateLocal;
            }
            else
            {
                // Fields are updated before the calendar is set, so the start handler, if it
                // fires, sees the picked date unchanged and does nothing.
                _startDateLocal = CalculateStartDateLocal(_startDateLocalCore);
                _endDateLocal = CalculateEndDateLocal(_startDateLocal);
                _startCalendarDropDown.Value = _startDateLocalCore;
                // Always raised here because the snapped start may differ even when the picked
                // date does not.
                startDateChanged = true;
            }
            if (startDateChanged)
                OnStartDateChanged();
            // Widens the combo to fit its longest description.
            DropDownListManagerBase.UpdateMinWidthFromListText(_timeSegmentComboBox, _dataTable.Columns[DisplayMember]);
        }

        #endregion

        #region Methods Internal

        /// <summary>
        /// Summary text giving the segment, picked date, range start and inclusive last day; empty
        /// when the start calendar is empty.
        /// </summary>
        internal string AvailableHoursString
        {
            get
            {
                if (StartDateLocalCore == null)
                    return string.Empty;
                return StringFormatter.Format(Strings.ManageStaffDateRange_SummaryLabelText, EnumCache.GetEnumDescription(SelectedTimeSegment), StartDateLocalCore.Value.ToString("d", Formatter.CurrentCulture), StartDateLocal.ToString("d", Formatter.CurrentCulture), EndDateLocal.AddDays(-1).ToString("d", Formatter.CurrentCulture));
            }
        }

        /// <summary>
        /// Points both calendars' today buttons at TrainingDateOverride's current time, the same
        /// source Restore uses when no start is saved.
        /// </summary>
        internal void SetTodayButtonDate()
        {
            var button = _startCalendarDropDown.GetTodayButton();
            if (button != null)
                button.Date = TrainingDateOverride.Instance.Now;
            button = _endCalendarDropDown.GetTodayButton();
            if (button != null)
                button.Date = TrainingDateOverride.Instance.Now;
        }

        /// <summary>
        /// Fills the row descriptions and translates the calendars with the handlers muted, then
        /// resizes the combo and rebuilds the tooltip text.
        /// </summary>
        public void PerformTranslation()
        {
            using (_ignoreValueChanged.BoundTo(true))
            {
                _dayof[DisplayMember] = EnumCache.GetTranslatedEnumDescription(TimeSegment.DayOf);
                _weekof[DisplayMember] = EnumCache.GetTranslatedEnumDescription(TimeSegment.WeekOf);
                _monthof[DisplayMember] = EnumCache.GetTranslatedEnumDescription(TimeSegment.MonthOf);
                _twoweeksof[DisplayMember] = EnumCache.GetTranslatedEnumDescription(TimeSegment.TwoWeeksOf);
                _quarterof[DisplayMember] = EnumCache.GetTranslatedEnumDescription(TimeSegment.QuarterOf);
                _periodof[DisplayMember] = EnumCache.GetTranslatedEnumDescription(TimeSegment.PeriodOf);
                _custom[DisplayMember] = EnumCache.GetTranslatedEnumDescription(TimeSegment.Custom);
                _startCalendarDropDown.PerformTranslation();
                _endCalendarDropDown.PerformTranslation();
            }
            DropDownListManagerBase.UpdateMinWidthFromListText(_timeSegmentComboBox, _dataTable.Columns[DisplayMember]);
            SetToolTip();
        }

        /// <summary>
        /// Long form of the range, also used as the tooltip text; EndDateLocal minus one day shows
        /// the inclusive last day.
        /// </summary>
        public override string ToString()
        {
            if (StartDateLocalCore == null)
                return string.Empty;
            return StringFormatter.Format(Strings.ManageStaffDateRange_LongRangeLabelText, EnumCache.GetEnumDescription(SelectedTimeSegment), StartDateLocalCore.Value.ToString("d", Formatter.CurrentCulture), StartDateLocal.ToString("d", Formatter.CurrentCulture), EndDateLocal.AddDays(-1).ToString("d", Formatter.CurrentCulture));
        }

        /// <summary>
        /// Only the explicit Dispose path releases the tooltip manager; the flag is set either way.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed & disposing)
            {
                _ultraToolTipManager.Dispose();
            }
            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Short form showing only the range start and inclusive last day.
        /// </summary>
        internal string ToRangeString()
        {
            if (StartDateLocalCore == null)
                return string.Empty;
            return StringFormatter.Format(Strings.ManageStaffDateRange_ShortRangeLabelText, StartDateLocal.ToString("d", Formatter.CurrentCulture), EndDateLocal.AddDays(-1).ToString("d", Formatter.CurrentCulture));
        }

        #endregion
    }
}
