/*
 * Provides a reminder-offset picker that shows durations as localized unit text and reads back
 * whatever text is in the box. The designer's preset rows carry a fixed minute count, and
 * PerformTranslation rewrites their display text from it. Duration parses the current text into
 * ticks on every read. Writes go through SetText, which suppresses DurationChanged so only user
 * edits raise it, and Validated normalizes typed text by parsing it and formatting it again.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.CLDR;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model;
using Infragistics.Win.UltraWinDataSource;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public partial class ReminderControl : UserControl, ITranslator
    {
        /// <summary>
        /// Holds only the most recently added DurationChanged handler, which SetText detaches while
        /// writing text.
        /// </summary>
        private EventHandler _durationChanged;
        private readonly CLDRUnitParser _cldrUnitParser;

        public ReminderControl()
        {
            InitializeComponent();
            // Locks the preset list so users can pick or type entries but cannot change the rows.
            _reminderDropDownList.AllowAdd = false;
            _reminderDropDownList.AllowEdit = false;
            _reminderDropDownList.AllowDelete = false;

            _cldrUnitParser = new CLDRUnitParser(Formatter.CurrentUICulture);
        }

        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.Browsable(true)]
        public long Duration
        {
            // Nothing is cached, so each read reparses the displayed text.
            get { return ConvertTextToDuration(_reminderDropDownList.Text).Ticks; }
            set { SetText(ConvertDurationToText(value)); }
        }

        public bool ReadOnly
        {
            get { return _reminderDropDownList.ReadOnly; }
            set
            {
                _reminderDropDownList.ReadOnly = value;
                // Switching to read-only resets the value to zero minutes, and because it goes
                // through SetText, DurationChanged is not raised.
                if (value) Duration = 0L;
            }
        }

        public event EventHandler DurationChanged
        {
            add
            {
                // The event is forwarded straight to the dropdown's TextChanged, so subscribers
                // receive the dropdown as sender.
                _reminderDropDownList.TextChanged += value;
                _durationChanged = value;
            }
            remove
            {
                _reminderDropDownList.TextChanged -= value;
                _durationChanged = null;
            }
        }
        
        private void _reminderDropDownList_Validated(object sender, EventArgs e)
        {
            // A parse and format round trip replaces free-typed text with the same wording
            // ConvertDurationToText gives the presets.
            SetText(ConvertDurationToText(ConvertTextToDuration(_reminderDropDownList.Text).Ticks));
        }

        private TimeSpan ConvertTextToDuration(string reminderText)
        {
            return _cldrUnitParser.ConvertTextToDuration(reminderText.Trim());
        }

        private void SetText(string durationText)
        {
            // Detaching the handler around the write keeps programmatic changes from looking like
            // user edits.
            _reminderDropDownList.TextChanged -= _durationChanged;
            _reminderDropDownList.Value = durationText;
            _reminderDropDownList.TextChanged += _durationChanged;
        }

        public void PerformTranslation()
        {
            // The parser is reloaded first so both the new labels and later parsing use the new UI
            // culture.
            _cldrUnitParser.LoadData(Formatter.CurrentUICulture);
            foreach (UltraDataRow row in ultraDataSource1.Rows)
            {
                int minutes = (int)row["Minutes"];
                row["Duration"] = ConvertDurationToText(minutes * TimeSpan.TicksPerMinute);
            }
        }

        private string ConvertDurationToText(long duration)
        {
            CultureInfo culture = Formatter.CurrentCulture;
            // Converts ticks to minutes as a decimal so fractional units can be tested exactly.
            decimal total = duration / (decimal)(TimeSpan.TicksPerSecond * 60);
            if (total >= (60 * 24 * 7))
            {
                decimal weeks = total / (60 * 24 * 7);
                // Multiplying by ten and testing for a whole number allows at most one decimal
                // place, so 15000 minutes skips weeks (1.488...) and days (10.41...) and becomes
                // 250 hours.
                if (IsWholeNumber(weeks * 10))
                {
                    return StringFormatter.Format(_cldrUnitParser.GetUnitPatternFormat("week", Pluralizer.GetCategory(weeks, Formatter.CurrentUICulture)), 
                                                  Formatter.FormatNumber(weeks, culture, IsWholeNumber(weeks) ? 0 : 1));
                }
            }
            if (total >= (60 * 24))
            {
                decimal days = total / (60 * 24);
                if (IsWholeNumber(days * 10))
                {
                    return StringFormatter.Format(_cldrUnitParser.GetUnitPatternFormat("day", Pluralizer.GetCategory(days, Formatter.CurrentUICulture)), 
                                                  Formatter.FormatNumber(days, culture, IsWholeNumber(days) ? 0 : 1));
                }
            }
            if (total >= 60)
            {
                decimal hours = total / 60;
                if (IsWholeNumber(hours * 10))
                {
                    // 720 minutes is shown as half a day rather than 12 hours.
                    if (hours == 12)
                        return StringFormatter.Format(_cldrUnitParser.GetUnitPatternFormat("day", Pluralizer.GetCategory((decimal)0.5, Formatter.CurrentUICulture)),
                                                      Formatter.FormatNumber(0.5m, culture, 1));

                    return StringFormatter.Format(_cldrUnitParser.GetUnitPatternFormat("hour", Pluralizer.GetCategory(hours, Formatter.CurrentUICulture)),
                                                  Formatter.FormatNumber(hours, culture, IsWholeNumber(hours) ? 0 : 1));
                }
            }
            // The fallback truncates to whole minutes, while the plural category uses the
            // untruncated value.
            return StringFormatter.Format(_cldrUnitParser.GetUnitPatternFormat("minute", Pluralizer.GetCategory(total, Formatter.CurrentUICulture)), 
                                          Formatter.FormatInteger((int)total, culture, true));
        }

        private static bool IsWholeNumber(decimal number) { return number == Math.Truncate(number); }
    }
}
