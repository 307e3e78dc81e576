/*
 * Lets the user pick the unit and count of an Infragistics timeline's primary interval, and
 * applies that choice to the timeline. The unit can be minutes, hours, days or weeks. A combo
 * bound to a four-row table selects the unit. Each unit has an IntervalData record that keeps its
 * own interval and column width and writes every change to a shared settings store. At run time
 * OnLoad restores those records and the last chosen unit, then hooks the combo and text box
 * events; after that, a unit change, a validated count or a timeline column width change updates
 * the record and rebuilds the timeline's intervals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Resources;
using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public partial class TimelineIntervalControl : UserControl, ITranslator
    {
        /// <summary>
        /// Created lazily by the Settings property; every IntervalData record is handed this one
        /// store.
        /// </summary>
        private CommonStringKeyValueSettings _settings;
        /// <summary>
        /// Maps each boxed unit enum from the combo's Value column to its record. Keys match by
        /// type and value, so an hours key never equals a days key even if their numbers agree.
        /// Filled only by InitializeIntervalOptions.
        /// </summary>
        private readonly Dictionary<object, IntervalData> _intervalMap;
        /// <summary>
        /// Set once run-time initialization has run, so a second OnLoad returns early instead of
        /// adding the map entries again, which would throw on duplicate keys.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Data source of the unit combo: a Value column holding the enum and a Description column
        /// holding the translated name.
        /// </summary>
        private readonly DataTable _dataTable;
        /// <summary>
        /// Kept so TranslateEnum can rewrite each row's description in place.
        /// </summary>
        private readonly DataRow _minutesRow;
        private readonly DataRow _hoursRow;
        private readonly DataRow _daysRow;
        private readonly DataRow _weeksRow;

        private const string ValueMember = "Value";
        private const string DisplayMember = "Description";

        public TimelineIntervalControl()
        {
            InitializeComponent();

            _dataTable = InvariantCulture.NewDataTable(null);
            // The column is typed Enum so TimeIntervalUnits and DateIntervalUnits values share one
            // column.
            _dataTable.Columns.Add(ValueMember, typeof(Enum));
            _dataTable.Columns.Add(DisplayMember, typeof(string));

            var rowCollection = _dataTable.Rows;
            // Each Add fills only the Value column; Description stays empty until TranslateEnum
            // runs below.
            _minutesRow = rowCollection.Add(TimeIntervalUnits.Minutes);
            _hoursRow = rowCollection.Add(TimeIntervalUnits.Hours);
            _daysRow = rowCollection.Add(DateIntervalUnits.Days);
            _weeksRow = rowCollection.Add(DateIntervalUnits.Weeks);

            _dataTable.AcceptChanges();

            // The members are set before DataSource so the combo binds with the right columns from
            // the start.
            _cmbViewStyle.ValueMember = ValueMember;
            _cmbViewStyle.DisplayMember = DisplayMember;
            _cmbViewStyle.DataSource = _dataTable;

            TranslateEnum();

            _intervalMap = new Dictionary<object, IntervalData>();
        }

        /// <summary>
        /// Writes current-language names into the bound rows; it is called from the constructor and
        /// again from PerformTranslation.
        /// </summary>
        private void TranslateEnum()
        {
            _minutesRow[DisplayMember] = Strings.CalenderTimelineDropDown_Minutes;
            _hoursRow[DisplayMember] = Strings.CalenderTimelineDropDown_Hours;
            _daysRow[DisplayMember] = Strings.CalenderTimelineDropDown_Days;
            _weeksRow[DisplayMember] = Strings.CalenderTimelineDropDown_Weeks;
        }

        public TimeIntervalUnits DefaultUnit { get { return TimeIntervalUnits.Hours; } }
        public int DefaultInterval { get { return 1; } }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UltraTimelineView UltraTimeLine
        {
            get { return _ultraTimeLine; }
            set
            {
                _ultraTimeLine = value;
                // Each assignment adds this control's handler to the assigned view, which is how
                // timeline column width changes reach the selected unit's record.
                _ultraTimeLine.PropertyChanged += _ultraTimeLine_PropertyChanged;
            }
        }

        private CommonStringKeyValueSettings Settings
        {
            get
            {
                if (_settings == null)
                {
                    // The store name is fixed, so every instance reads and writes the same saved
                    // widths, intervals and last unit.
                    _settings = new CommonStringKeyValueSettings("GlobalTimelineInterval");
                }
                return _settings;
            }
        }

        /// <summary>
        /// Saves the timeline's new column width into the selected unit's record, which persists
        /// it. This needs the map filled, so it needs OnLoad to have run.
        /// </summary>
        private void _ultraTimeLine_PropertyChanged(object sender, Infragistics.Win.PropertyChangedEventArgs e)
        {
            // The property id is compared by enum name, and only after checking that it is a
            // TimelineViewPropertyIds, so ids from other property enums are ignored.
            if (e.ChangeInfo.PropId is TimelineViewPropertyIds &&
                Enum.GetName(typeof(TimelineViewPropertyIds), e.ChangeInfo.PropId) == Enum.GetName(typeof(TimelineViewPropertyIds), TimelineViewPropertyIds.ColumnWidth))
            {
                SelectedIntervalData.ColumnWidth = UltraTimeLine.ColumnWidth;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (_initialized)
            {
                return;
            }

            // In the designer this is skipped, leaving the map empty and the timeline untouched.
            if (!DesignMode && !ZenlelixEnvironment.InVisualStudio)
            {
                _initialized = true;
                InitializeIntervalOptions();
                UpdateTimelinePrimaryInterval();
            }

            // Events are hooked after initialization so the selection and text set there don't
            // fire the change handlers, which would save settings and rebuild the timeline early.
            RegisterControlEvents();
        }

        private void InitializeIntervalOptions()
        {
            // Keys 1 to 4 name each unit's settings entries and are what the combo handler saves
            // as the last unit. Every unit defaults to width 50; minutes default to an interval of
            // 15 and the others to 1.
            IntervalData minutesData = IntervalData.MakeNewWithDefaultsOrRestoreFromSettings(1, Settings, 50, 15);
            IntervalData hoursData = IntervalData.MakeNewWithDefaultsOrRestoreFromSettings(2, Settings, 50, 1);
            IntervalData daysData = IntervalData.MakeNewWithDefaultsOrRestoreFromSettings(3, Settings, 50, 1);
            IntervalData weeksData = IntervalData.MakeNewWithDefaultsOrRestoreFromSettings(4, Settings, 50, 1);

            _intervalMap.Add(TimeIntervalUnits.Minutes, minutesData);
            _intervalMap.Add(TimeIntervalUnits.Hours, hoursData);
            _intervalMap.Add(DateIntervalUnits.Days, daysData);
            _intervalMap.Add(DateIntervalUnits.Weeks, weeksData);

            object initialValue = TimeIntervalUnits.Hours;

            // The saved key picks the starting unit. No saved value means 2 (hours), and any
            // number outside 1 to 4 also leaves hours. For example, a saved 3 selects days and
            // shows the days record's interval.
            int timeLineIndex = Settings.GetInt32("ManageStaff.TimeLineInterval") ?? 2;
            if (timeLineIndex == 1) { initialValue = TimeIntervalUnits.Minutes; }
            else if (timeLineIndex == 2) { initialValue = TimeIntervalUnits.Hours; }
            else if (timeLineIndex == 3) { initialValue = DateIntervalUnits.Days; }
            else if (timeLineIndex == 4) { initialValue = DateIntervalUnits.Weeks; }

            _cmbViewStyle.SelectedValue = initialValue;
            _intervalTextBox.Text = Formatter.FormatInteger(_intervalMap[initialValue].Interval, Formatter.CurrentCulture, false);
            // Setting the width may raise the timeline's PropertyChanged, whose handler writes the
            // same width back through the selected record.
            UltraTimeLine.ColumnWidth = _intervalMap[initialValue].ColumnWidth;
        }

        /// <summary>
        /// Empty, non-numeric or out-of-range text, such as "0" or "100", is replaced by the
        /// selected unit's stored interval. e.Cancel is not set, so focus still leaves and
        /// Validated then stores whatever text remains.
        /// </summary>
        private void _intervalTextBox_Validating(object sender, CancelEventArgs e)
        {
            int? intervalValue = 0;
            bool valid = !string.IsNullOrEmpty(_intervalTextBox.Text) && 
                Formatter.TryParseInteger(_intervalTextBox.Text, Formatter.CurrentCulture, out intervalValue);
            
            // The accepted range is 1 to 99 inclusive.
            if (valid && (intervalValue < 1 || intervalValue > 99)) { valid = false; }

            if (!valid)
            {
                IntervalData intervalData = _intervalMap[_cmbViewStyle.SelectedValue];
                _intervalTextBox.Text = Formatter.FormatInteger(intervalData.Interval, Formatter.CurrentCulture, false);
            }
        }

        private void RegisterControlEvents()
        {
            _cmbViewStyle.SelectedIndexChanged += _cmbViewStyle_SelectedIndexChanged;
            _intervalTextBox.Validated += _intervalTextBox_Validated;
            _intervalTextBox.Validating += _intervalTextBox_Validating;
        }

        /// <summary>
        /// Rebuilds the timeline from the selected unit. It clears the extra intervals, applies the
        /// unit's column width and resets the text to the stored interval. It then sets a primary
        /// interval and adds the unit's companion header rows.
        /// </summary>
        private void UpdateTimelinePrimaryInterval()
        {
            UltraTimeLine.AdditionalIntervals.Clear();

            object primaryInterval = _cmbViewStyle.SelectedValue;
            var data = SelectedIntervalData;

            UltraTimeLine.ColumnWidth = data.ColumnWidth;
            // Because the text is rewritten from the record here, the Interval property read below
            // returns the record's value.
            _intervalTextBox.Text = Formatter.FormatInteger(data.Interval, Formatter.CurrentCulture, false);

            if (primaryInterval is DateIntervalUnits)
            {
                var dateInterval = (DateIntervalUnits)primaryInterval;
                UltraTimeLine.PrimaryInterval = new DateInterval { Interval = Interval, IntervalUnits = dateInterval };

                // Days pair with weeks and weeks with days as the extra header row, and it uses
                // the same count as the primary.
                DateIntervalUnits secondaryInterval = dateInterval == DateIntervalUnits.Days ? DateIntervalUnits.Weeks : DateIntervalUnits.Days;

                var secondaryTimeInterval = new DateInterval
                {
                    DateNavigationButtonVisibility = TimelineViewDateNavigationButtonVisibility.All,
                    IntervalUnits = secondaryInterval,
                    Interval = data.Interval,
                };

                if (dateInterval == DateIntervalUnits.Days)
                {
                    //
                    // If the primary interval has day intervals
                    // Update header format, only show digits in the primary interval
                    //
                    string dateFormat = Formatter.CurrentCulture.DateTimeFormat.ShortDatePattern.Replace("yyyy", string.Empty);
                    // For a short date pattern of "M/d/yyyy", the removal above leaves "M/d/",
                    // which this call adjusts by reference before it becomes the header format.
                    CalendarUtils.StripLiteralsOffEndsOfDateFormatString(ref dateFormat);
                    UltraTimeLine.PrimaryInterval.HeaderTextFormat = dateFormat;

                    //
                    // Copy the primary interval, change the HeaderTextFormat and add it as
                    // an additional interval
                    //
                    var dayIntervalClone = UltraTimeLine.PrimaryInterval.Clone();
                    dayIntervalClone.HeaderTextFormat = "ddd";
                    // This is added before the secondary interval, so the day-name row comes ahead
                    // of the week row.
                    UltraTimeLine.AdditionalIntervals.Add(dayIntervalClone);
                }

                UltraTimeLine.AdditionalIntervals.Add(secondaryTimeInterval);
            }
            else if (primaryInterval is TimeIntervalUnits)
            {
                var timeInterval = (TimeIntervalUnits)primaryInterval;
                // The count is parsed from the text box, which was just set from the record.
                UltraTimeLine.PrimaryInterval = new TimeInterval(Formatter.ParseInteger(_intervalTextBox.Text, Formatter.CurrentCulture).Value, timeInterval);

                if (timeInterval == TimeIntervalUnits.Minutes)
                {
                    //
                    // If hours are being displayed in minutes, then
                    // show an hour interval that scrolls with the minutes.
                    //
                    var hourInterval = new TimeInterval(1, TimeIntervalUnits.Hours);
                    hourInterval.HeaderTextFormat = "d";
                    UltraTimeLine.AdditionalIntervals.Add(hourInterval);
                }
                else
                {
                    //
                    // Show another interval scrolling with the hours
                    //
                    UltraTimeLine.AdditionalIntervals.Add(new DateInterval(data.Interval, DateIntervalUnits.Days));
                }
            }
        }

        private void _intervalTextBox_Validated(object sender, EventArgs e)
        {
            // Validating leaves either an accepted number or the stored interval in the text, so
            // the parse yields a value. The setter also persists it under "Interval" plus the unit
            // key.
            _intervalMap[_cmbViewStyle.SelectedValue].Interval = Formatter.ParseInteger(_intervalTextBox.Text, Formatter.CurrentCulture).Value;
            UpdateTimelinePrimaryInterval();
        }

        private void _cmbViewStyle_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the newly selected unit's key (1 to 4) so the next load starts on it.
            Settings.SetInt32("ManageStaff.TimeLineInterval", SelectedIntervalData.Key);
            UpdateTimelinePrimaryInterval();
        }

        /// <summary>
        /// Fails when nothing is selected or before InitializeIntervalOptions has filled the map.
        /// </summary>
        private IntervalData SelectedIntervalData
        {
            get
            {
                object selectedValue = _cmbViewStyle.SelectedValue;
                return _intervalMap[selectedValue];
            }
        }

        /// <summary>
        /// Returns either a TimeIntervalUnits or a DateIntervalUnits member, whichever row is
        /// selected.
        /// </summary>
        public Enum DateIntervalUnitsValue
        {
            // SelectedValue follows the combo's ValueMember, so it is the enum value of the row.
            get { return (Enum)_cmbViewStyle.SelectedValue; }
        }

        /// <summary>
        /// Reads the count straight from the text box. .Value throws if the text doesn't parse, so
        /// callers rely on validation having kept it numeric.
        /// </summary>
        public int Interval
        {
            get
            {
                int? interval = Formatter.ParseInteger(_intervalTextBox.Text, Formatter.CurrentCulture);
                return interval.Value;
            }
        }

        [DefaultValue(true)]
        public override bool AutoSize { get { return base.AutoSize; } set { base.AutoSize = value; } }

        /// <summary>
        /// Either enum type selects its row, and any other value leaves the selection as is. Once
        /// events are hooked, a selection change fires the combo handler, which saves the key and
        /// rewrites the text from the record. The last line then overwrites that text without
        /// storing it or updating the timeline; that happens on the next Validated.
        /// </summary>
        public void RestoreValues(int interval, Enum intervalValue)
        {
            if (intervalValue is DateIntervalUnits)
            {
                _cmbViewStyle.SelectedValue = intervalValue;
            }
            else if (intervalValue is TimeIntervalUnits)
            {
                _cmbViewStyle.SelectedValue = intervalValue;
            }

            _intervalTextBox.Text = Formatter.FormatInteger(interval, Formatter.CurrentCulture, false);
        }

        public void PerformTranslation()
        {
            _intervalLabel.Text = Strings.CalendarScreenTimelineHeader_IntervalLabel;

            TranslateEnum();
            // Widens the combo's minimum width to fit the longest translated description.
            DropDownListManagerBase.UpdateMinWidthFromListText(_cmbViewStyle, _dataTable.Columns[DisplayMember]);
        }

        /// <summary>
        /// Per-unit state: the interval count and column width, each written to the shared settings
        /// under its own key as soon as it changes.
        /// </summary>
        private class IntervalData
        {
            private int _columnWidth;
            private int _interval;

            /// <summary>
            /// Defaults go straight into the fields, so they are not written to settings.
            /// </summary>
            private IntervalData(int colWidthDefault, int intervalDefault)
            {
                _columnWidth = colWidthDefault;
                _interval = intervalDefault;
            }

            /// <summary>
            /// The unit number, 1 to 4, forms the settings keys; for example, key 1 gives
            /// "ColumnWidth1" and "Interval1".
            /// </summary>
            public int Key { get; private set; }

            public int ColumnWidth
            {
                get { return _columnWidth; }
                set
                {
                    _columnWidth = value;
                    // The key is formatted with the invariant culture so its text does not vary
                    // with the user's culture.
                    Settings.SetInt32("ColumnWidth" + Formatter.FormatInteger(Key, CultureInfo.InvariantCulture, false), value);
                }
            }

            public int Interval
            {
                get { return _interval; }
                set
                {
                    _interval = value;
                    Settings.SetInt32("Interval" + Formatter.FormatInteger(Key, CultureInfo.InvariantCulture, false), value);
                }
            }

            private CommonStringKeyValueSettings Settings { get; set; }

            public static IntervalData MakeNewWithDefaultsOrRestoreFromSettings(int key, CommonStringKeyValueSettings settings, int colWidthDefault, int intervalDefault)
            {
                // Key and Settings are set by the initializer right after the constructor, before
                // the setters below use them.
                var result = new IntervalData(colWidthDefault, intervalDefault) { Key = key, Settings = settings };

                var colWidthFromSettings = settings.GetInt32("ColumnWidth" + Formatter.FormatInteger(key, CultureInfo.InvariantCulture, false));
                // Restoring through the setter writes the same value back to settings.
                if (colWidthFromSettings.HasValue) { result.ColumnWidth = colWidthFromSettings.Value; }

                var intervalFromSettings = settings.GetInt32("Interval" + Formatter.FormatInteger(key, CultureInfo.InvariantCulture, false));
                if (intervalFromSettings.HasValue) { result.Interval = intervalFromSettings.Value; }

                return result;
            }
        }
    }
}
