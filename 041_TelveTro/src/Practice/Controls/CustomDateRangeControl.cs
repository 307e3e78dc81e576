using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// A date range chosen from a caller-given list of calculators (CustomComboContent), each
    /// worked out from BaseDate; the custom range (CalendarRanges.CustomDateRange) enables two
    /// date boxes instead. The choice is saved under StringSettingsKey and read back by
    /// LoadFilterSelection.
    /// </summary>
    public class CustomDateRangeControl : UserControl
    {
        private const string SelectionSettingName = "DateRange";
        private readonly ComboBox _rangeCombo;
        private readonly DateTimePicker _fromPicker;
        private readonly DateTimePicker _toPicker;
        private readonly Label _toLabel;
        private List<DateRangeCalculator> _calculators = new List<DateRangeCalculator>();
        private DateTime? _baseDate;
        private bool _loading;

        public CustomDateRangeControl()
        {
            _rangeCombo = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200, Margin = new Padding(0, 3, 3, 0) };
            _fromPicker = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 100, Enabled = false };
            _toLabel = new Label { AutoSize = true, Text = ControlStrings.CustomDateRangeControl_ToLabelBetweenDateBoxes, Margin = new Padding(3, 6, 3, 0) };
            _toPicker = new DateTimePicker { Format = DateTimePickerFormat.Short, Width = 100, Enabled = false };
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, WrapContents = false };
            panel.Controls.AddRange(new Control[] { _rangeCombo, _fromPicker, _toLabel, _toPicker });
            Controls.Add(panel);
            _rangeCombo.SelectedIndexChanged += (s, e) => OnSelectionChanged();
            _fromPicker.ValueChanged += (s, e) => OnCustomDatesChanged();
            _toPicker.ValueChanged += (s, e) => OnCustomDatesChanged();
        }

        /// <summary>Raised when the chosen range or the custom dates change.</summary>
        public event EventHandler DateRangeChanged;

        /// <summary>The day the calculators count from (e.g. the sheet date); today when null.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime? BaseDate
        {
            get { return _baseDate; }
            set
            {
                if (_baseDate == value)
                    return;
                _baseDate = value;
                ShowCalculatedDates();
                OnDateRangeChanged(EventArgs.Empty);
            }
        }

        /// <summary>The calculators offered in the combo, in order.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<DateRangeCalculator> CustomComboContent
        {
            get { return _calculators; }
            set
            {
                _calculators = value == null ? new List<DateRangeCalculator>() : value.ToList();
                _loading = true;
                try
                {
                    _rangeCombo.Items.Clear();
                    foreach (var calculator in _calculators)
                        _rangeCombo.Items.Add(calculator.DisplayName);
                    if (_rangeCombo.Items.Count > 0)
                        _rangeCombo.SelectedIndex = 0;
                }
                finally
                {
                    _loading = false;
                }
                ShowCalculatedDates();
            }
        }

        /// <summary>Key of the user setting that remembers the chosen calculator; nothing is saved when null.</summary>
        [DefaultValue(null)]
        public string StringSettingsKey { get; set; }

        /// <summary>The chosen calculator, or null when the list is empty.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateRangeCalculator SelectedCalculator
        {
            get
            {
                int index = _rangeCombo.SelectedIndex;
                return index >= 0 && index < _calculators.Count ? _calculators[index] : null;
            }
        }

        /// <summary>
        /// The range of the chosen calculator as of BaseDate; the two date boxes (both days
        /// included) when the calculator gives none or none is chosen.
        /// </summary>
        public DateRange CalculateDates()
        {
            var range = Calculate(SelectedCalculator);
            if (range != null)
                return range.Value;
            DateTime from = _fromPicker.Value.Date, to = _toPicker.Value.Date;
            if (to < from)
            {
                var swap = from;
                from = to;
                to = swap;
            }
            return new DateRange(from, to.AddDays(1));
        }

        /// <summary>Selects the calculator saved under StringSettingsKey, if any.</summary>
        public void LoadFilterSelection()
        {
            if (string.IsNullOrEmpty(StringSettingsKey))
                return;
            string name = new CommonStringKeyValueSettings(StringSettingsKey).GetString(SelectionSettingName);
            int index = _calculators.FindIndex(c => c.Name == name);
            if (index >= 0)
                _rangeCombo.SelectedIndex = index;
        }

        protected virtual void OnDateRangeChanged(EventArgs e)
        {
            DateRangeChanged?.Invoke(this, e);
        }

        private DateRange? Calculate(DateRangeCalculator calculator)
        {
            // The custom range only names itself; its days are the ones typed in the date boxes.
            if (calculator == null || ReferenceEquals(calculator, CalendarRanges.CustomDateRange))
                return null;
            try
            {
                return calculator.Calculate(_baseDate ?? DateTime.Today, DateRangeControl.DefaultWeekEndsOn, ServiceManager.CurrentDataService);
            }
            catch (InvalidOperationException)
            {
                // Firm-period calculators need the data service; without it the date boxes are used.
                return null;
            }
        }

        private void ShowCalculatedDates()
        {
            var range = Calculate(SelectedCalculator);
            bool custom = range == null;
            _fromPicker.Enabled = _toPicker.Enabled = custom;
            if (custom)
                return;
            _loading = true;
            try
            {
                _fromPicker.Value = range.Value.LowerInclusive;
                _toPicker.Value = range.Value.InclusiveUpper;
            }
            finally
            {
                _loading = false;
            }
        }

        private void OnSelectionChanged()
        {
            if (_loading)
                return;
            ShowCalculatedDates();
            var calculator = SelectedCalculator;
            if (!string.IsNullOrEmpty(StringSettingsKey) && calculator != null)
                new CommonStringKeyValueSettings(StringSettingsKey).SetString(SelectionSettingName, calculator.Name);
            OnDateRangeChanged(EventArgs.Empty);
        }

        private void OnCustomDatesChanged()
        {
            if (_loading || !_fromPicker.Enabled)
                return;
            OnDateRangeChanged(EventArgs.Empty);
        }
    }
}
