/*
 * A date-and-time editor whose single stored value, _value, is either a DateTime or DBNull.
 * Setting Value normalises and stores it. ShowValue then pushes it into a checkable date picker
 * and an editable half-hourly time combo, with _updating raised so their change events are
 * ignored. User edits to either part go through OnPartChanged, which rebuilds a DateTime and
 * assigns Value; ValueChanged is raised only on a real change. UpdateParts reapplies visibility
 * and enabled state after each flag or value change, and Validating refuses a time that cannot be
 * read.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// A date box with a time combo beside it (times every half hour, or typed). Value is the
    /// chosen DateTime, or DBNull when no date is chosen. DateOnly drops the time part; HideTime
    /// hides the time combo.
    /// </summary>
    [DefaultProperty("Value"), DefaultBindingProperty("Value")]
    public class DateTimeComboBox : UserControl
    {
        private readonly DateTimePicker _datePicker;
        private readonly ComboBox _timeCombo;
        private readonly ErrorProvider _errorProvider;
        private bool _dateOnly;
        private bool _hideTime;
        private bool _readOnly;
        private bool _timeControlsEnabled = true;
        /// <summary>
        /// ShowValue raises this while it writes into the parts, so the events those writes raise
        /// don't feed back into Value.
        /// </summary>
        private bool _updating;
        /// <summary>
        /// A new control starts empty. The field only ever holds a DateTime or DBNull.
        /// </summary>
        private object _value = DBNull.Value;

        public DateTimeComboBox()
        {
            // The picker's check box is what separates a chosen date from DBNull; an unchecked
            // picker means no value.
            _datePicker = new DateTimePicker
            {
                Format = DateTimePickerFormat.Short,
                ShowCheckBox = true,
                Checked = false,
                Dock = DockStyle.Left,
                Width = 110
            };
            _timeCombo = new ComboBox { Dock = DockStyle.Fill, DropDownStyle = ComboBoxStyle.DropDown };
            // This adds 48 entries, from 00:00 through 23:30, each in the current culture's short
            // time pattern. The loop stops before a full day, so midnight is listed once.
            for (var time = TimeSpan.Zero; time < TimeSpan.FromDays(1); time += TimeSpan.FromMinutes(30))
                _timeCombo.Items.Add(DateTime.Today.Add(time).ToString("t", CultureInfo.CurrentCulture));
            _errorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };
            Controls.Add(_timeCombo);
            // The date picker is added last, so it docks to the left first and the time combo
            // fills the remaining width.
            Controls.Add(_datePicker);
            Height = 21;
            _datePicker.ValueChanged += (s, e) => OnPartChanged();
            _timeCombo.SelectedIndexChanged += (s, e) => OnPartChanged();
            // Typing alone does not change Value. Typed time text is picked up when the combo is
            // validated, and list picks through SelectedIndexChanged.
            _timeCombo.Validated += (s, e) => OnPartChanged();
            // This shows the initial DBNull: the box is unchecked, the time is empty, and the time
            // combo is disabled.
            ShowValue();
        }

        /// <summary>Raised when Value changes (also what data binding listens to).</summary>
        public event EventHandler ValueChanged;

        /// <summary>The date and time, or DBNull.Value when no date is chosen. Null is stored as DBNull.</summary>
        [Bindable(true), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get { return _value; }
            set
            {
                // A value that Convert.ToDateTime cannot convert throws before anything is stored.
                // With DateOnly on, a value at 14:30 is stored as midnight of its day.
                object newValue = value == null || value == DBNull.Value ? DBNull.Value : Normalize(Convert.ToDateTime(value, CultureInfo.CurrentCulture));
                // Equals compares the boxed DateTimes, so assigning the same instant again neither
                // refreshes the parts nor raises ValueChanged.
                if (Equals(newValue, _value))
                    return;
                _value = newValue;
                ShowValue();
                OnValueChanged(EventArgs.Empty);
            }
        }

        /// <summary>The value as a nullable DateTime.</summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime? DateTimeValue
        {
            get { return _value is DateTime ? (DateTime?)(DateTime)_value : null; }
            set { Value = value; }
        }

        /// <summary>Only the date is kept; the time part of Value is always midnight.</summary>
        [DefaultValue(false)]
        public bool DateOnly
        {
            get { return _dateOnly; }
            set
            {
                _dateOnly = value;
                // Setting this property replaces a stored value that has a time of day by its
                // midnight, and raises ValueChanged when that changes it.
                if (_value is DateTime)
                    Value = ((DateTime)_value).Date;
                UpdateParts();
            }
        }

        /// <summary>The time combo is not shown.</summary>
        [DefaultValue(false)]
        public bool HideTime
        {
            get { return _hideTime; }
            set { _hideTime = value; UpdateParts(); }
        }

        /// <summary>Whether the time combo can be used (off for all-day items).</summary>
        [DefaultValue(true)]
        public bool TimeControlsEnabled
        {
            get { return _timeControlsEnabled; }
            set { _timeControlsEnabled = value; UpdateParts(); }
        }

        [DefaultValue(false)]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; UpdateParts(); }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        /// <summary>A date with a time that cannot be read is refused with an error beside the combo.</summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            base.OnValidating(e);
            // A date that is checked and shows the time combo with text such as "abc" fails
            // TryParseTime. The error is set beside the combo, and Cancel keeps the focus there.
            // In every other case the error is cleared.
            TimeSpan time;
            bool bad = _datePicker.Checked && ShowsTime && !TryParseTime(_timeCombo.Text, out time);
            _errorProvider.SetError(_timeCombo, bad ? ControlStrings.DateTimeComboBox_TimeRequiredErrorPrompt : string.Empty);
            if (bad)
                e.Cancel = true;
        }

        /// <summary>
        /// The time part matters only when neither DateOnly nor HideTime is set.
        /// </summary>
        private bool ShowsTime { get { return !_dateOnly && !_hideTime; } }

        private DateTime Normalize(DateTime value)
        {
            return _dateOnly ? value.Date : value;
        }

        private static bool TryParseTime(string text, out TimeSpan time)
        {
            DateTime parsed;
            // NoCurrentDateDefault parses a bare time without attaching today's date, and only
            // TimeOfDay is kept.
            if (DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out parsed))
            {
                time = parsed.TimeOfDay;
                return true;
            }
            time = TimeSpan.Zero;
            return false;
        }

        private void UpdateParts()
        {
            _timeCombo.Visible = ShowsTime;
            _datePicker.Dock = ShowsTime ? DockStyle.Left : DockStyle.Fill;
            _datePicker.Enabled = !_readOnly;
            // The time combo is usable only when the control is editable, times are allowed and a
            // date is checked.
            _timeCombo.Enabled = !_readOnly && _timeControlsEnabled && _datePicker.Checked;
        }

        private void ShowValue()
        {
            _updating = true;
            try
            {
                if (_value is DateTime)
                {
                    var date = (DateTime)_value;
                    // The picker throws on values outside MinDate to MaxDate. Such a value leaves
                    // the picker on its previous day but still checks the box and shows the time.
                    if (date >= _datePicker.MinDate && date <= _datePicker.MaxDate)
                        _datePicker.Value = date;
                    _datePicker.Checked = true;
                    _timeCombo.Text = date.ToString("t", CultureInfo.CurrentCulture);
                }
                else
                {
                    _datePicker.Checked = false;
                    _timeCombo.Text = string.Empty;
                }
            }
            finally
            {
                _updating = false;
            }
            // This runs after _updating is cleared, because checking or unchecking the date
            // changes whether the time combo may be enabled.
            UpdateParts();
        }

        /// <summary>
        /// Unchecking the date gives DBNull. Otherwise the picked day is combined with the parsed
        /// time. For example, with "9:30 AM" in an English culture the result is that day at 09:30.
        /// If the time is hidden or unreadable, the previous time of day is kept, or midnight when
        /// there was none.
        /// </summary>
        private void OnPartChanged()
        {
            if (_updating)
                return;
            UpdateParts();
            if (!_datePicker.Checked)
            {
                Value = DBNull.Value;
                return;
            }
            TimeSpan time;
            if (!ShowsTime || !TryParseTime(_timeCombo.Text, out time))
                time = _value is DateTime ? ((DateTime)_value).TimeOfDay : TimeSpan.Zero;
            Value = _datePicker.Value.Date + time;
        }
    }
}
