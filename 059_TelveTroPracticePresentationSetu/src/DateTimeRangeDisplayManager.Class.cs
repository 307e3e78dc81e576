/*
 * Keeps a time range as two UTC instants, each with its own time zone, and exposes it as bindable
 * local start and end times, time-of-day text, a duration in minutes, hours or TimeSpan, budgeted
 * hours and an all-day flag. Each property setter, and ResetAllDayEvent, ends in SetValues
 * (AllDayEvent returns early when the value is unchanged). SetValues snapshots the current state
 * into a private instance, writes the new state through SetValuesCore, then compares each derived
 * property of the snapshot with the new one and raises PropertyChanged for those that differ.
 * SetValuesCore keeps the all-day flag only when the range qualifies. Static helpers convert
 * between a DateTime and short time text in Formatter.CurrentCulture.
 */
#region Using Directives

using System;
using TelveTro.Common;
using System.ComponentModel;
using System.Globalization;

#endregion

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Manages how a DateTimeRange is represented as a display field.
    /// </summary>
    public class DateTimeRangeDisplayManager
        : Component, INotifyPropertyChanged
    {
        #region Fields

        /// <summary>
        /// Start instant in UTC; the Start property shows it in _startTimeZone.
        /// </summary>
        private DateTime _startUtc;
        private TimeZoneInfo _startTimeZone;

        /// <summary>
        /// End instant in UTC. For an all-day range it is the midnight after the last day.
        /// </summary>
        private DateTime _endUtc;
        private TimeZoneInfo _endTimeZone;

        /// <summary>
        /// Stored budget. BudgetedHours returns it only when the range is at least 24 hours long.
        /// </summary>
        private decimal _budgetedHours;

        /// <summary>
        /// Only SetValuesCore and the snapshot constructor write this, and SetValuesCore clears it
        /// unless the range starts and ends on local midnight.
        /// </summary>
        private bool _allDayEvent;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the duration (in minutes).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public Int32 Duration
        {
            // Convert.ToInt32 rounds half minutes to even, so 90.5 minutes gives 90. It throws
            // OverflowException beyond the Int32 range.
            get => Convert.ToInt32((this.EndUtc - this.StartUtc).TotalMinutes);
            set
            {
                DateTime startUtc = this._startUtc;
                DateTime endUtc;

                // A negative duration is clamped to zero, so this setter never puts the end before
                // the start. For example, -15 gives end = start. The start is always kept and only
                // the end moves.
                if (value < 0)
                {
                    endUtc = startUtc;
                }
                else
                {
                    endUtc = startUtc.AddMinutes(value);
                }

                this.SetValues(startUtc, endUtc, this._startTimeZone, this._endTimeZone, this._allDayEvent, this._budgetedHours);
            }
        }

        /// <summary>
        /// Gets or sets the duration (in hours).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        public Double DurationHours
        {
            get => this.Duration / 60d;
            // Hours are turned into whole minutes, rounding halves up: 0.125 h is 7.5 minutes,
            // which becomes 8. The checked cast throws OverflowException for values beyond the
            // Int32 range.
            set => this.Duration = checked((int) Math.Round(value * 60d, 0, MidpointRounding.AwayFromZero));
        }

        /// <summary>
        /// Setting this stores the value even while the range is under 24 hours, but the getter
        /// ignores it until the range reaches 24 hours.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        public Decimal BudgetedHours
        {
            // A 2-hour range returns 2 whatever is stored. A 48-hour range returns the stored
            // budget.
            get => (this.BudgetedHoursEnabled)
                ? _budgetedHours
                : (decimal) this.DurationHours;
            set => this.SetValues(this._startUtc, this._endUtc, this._startTimeZone, this._endTimeZone, this._allDayEvent, value);
        }

        /// <summary>
        /// Gets a value indicating whether the user can set the <see cref="BudgetedHours"/> property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        public Boolean BudgetedHoursEnabled => this.DurationHours >= 24d;

        /// <summary>
        /// Gets or sets the end.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        public DateTime End
        {
            get
            {
                // Converts the stored UTC end into the end zone for display.
                DateTime endDateTime = TimeZoneInfo.ConvertTimeFromUtc(this.EndUtc, this.EndTimeZone);

                // An all-day end is stored as the exclusive midnight after the last day. The
                // displayed end is moved back one minute, so a one-day event stored as 00:00 to
                // the next 00:00 shows 23:59 on the same day.
                return (this.AllDayEvent)
                    ? endDateTime.AddMinutes(-1d)
                    : endDateTime;
            }
            set
            {
                TimeZoneInfo endTimeZone = this.EndTimeZone;

                // ConvertTimeToUtc rejects a Local-kind value whose source zone is not Local.
                // Dropping the kind makes the value read as wall-clock time in the end zone.
                if ((value.Kind == DateTimeKind.Local) && (endTimeZone != TimeZoneInfo.Local))
                {
                    value = DateTime.SpecifyKind(value, DateTimeKind.Unspecified);
                }

                DateTime endUtc = TimeZoneInfo.ConvertTimeToUtc(value, endTimeZone);

                // Adding the minute back undoes the getter's -1, so reading End and writing it
                // back leaves EndUtc unchanged.
                this.EndUtc = (this.AllDayEvent)
                    ? endUtc.AddMinutes(1d)
                    : endUtc;
            }
        }

        /// <summary>
        /// Gets or sets a string representation of the <see cref="End"/> property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        public String EndTimeText
        {
            get => DateTimeRangeDisplayManager.DateTimeToTimeText(this.End);
            // Replaces only the time of day and keeps the displayed end date. Empty text gives
            // midnight, and unparsable text throws FormatException.
            set => this.End = DateTimeRangeDisplayManager.TimeTextToDateTime(this.End, value);
        }

        /// <summary>
        /// Gets or sets the end time zone.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        public TimeZoneInfo EndTimeZone
        {
            get => this._endTimeZone;
            set => this.SetValues(this._startUtc, this._endUtc, this._startTimeZone, value, this._allDayEvent, this._budgetedHours);
        }

        /// <summary>
        /// Gets or sets the end UTC.
        /// </summary>
        /// <value>The end UTC.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        public DateTime EndUtc
        {
            get => this._endUtc;
            // Only the end moves. Unlike Duration, this setter does not clamp, so an end before
            // the start is stored as given.
            set => this.SetValues(this._startUtc, value, this._startTimeZone, this._endTimeZone, this._allDayEvent, this._budgetedHours);
        }

        /// <summary>
        /// Gets or sets the start.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        public DateTime Start
        {
            // No all-day adjustment is needed here, because an all-day start is already the
            // inclusive midnight.
            get => TimeZoneInfo.ConvertTimeFromUtc(this.StartUtc, this._startTimeZone);
            set
            {
                if ((value.Kind == DateTimeKind.Local) && (this._startTimeZone != TimeZoneInfo.Local))
                {
                    value = DateTime.SpecifyKind(value, DateTimeKind.Unspecified);
                }

                // The same Local-kind handling as End applies, using the start zone.
                DateTime startUtc = TimeZoneInfo.ConvertTimeToUtc(value, this._startTimeZone);
                // Duration is read before the write so the end moves with the start. Moving
                // 09:00–09:30 to 10:00 gives 10:00–10:30.
                Int32 duration = this.Duration;

                this.SetValues(startUtc, startUtc.AddMinutes(duration), this._startTimeZone, this._endTimeZone, this._allDayEvent, this._budgetedHours);
            }
        }

        /// <summary>
        /// Sets the values.
        /// </summary>
        private void SetValues(DateTime startUtc, DateTime endUtc, TimeZoneInfo startTimeZone, TimeZoneInfo endTimeZone, Boolean allDayEvent, decimal budgetedHours)
        {
            // The private constructor copies the fields raw, without all-day validation, so the
            // snapshot's derived getters report exactly the state before this change.
            var oldProperties = new DateTimeRangeDisplayManager(this._startUtc, this._endUtc, this._startTimeZone, this._endTimeZone, this._allDayEvent, this._budgetedHours);

            // All fields are written before any notification, so a handler that reads any property
            // sees the complete new state.
            this.SetValuesCore(startUtc, endUtc, startTimeZone, endTimeZone, allDayEvent, budgetedHours);

            // Each check compares derived getters rather than fields, so one field change can
            // raise several names. For example, moving StartUtc can change Start, StartTimeText,
            // Duration and End.
            if (oldProperties.AllDayEvent != this.AllDayEvent)
            {
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.AllDayEvent));
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.TimeControlsEnabled));
            }

            if (oldProperties.Duration != this.Duration)
            {
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.Duration));
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.DurationHours));
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.DurationTimeSpan));
            }

            if (oldProperties.BudgetedHoursEnabled != this.BudgetedHoursEnabled)
            {
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.BudgetedHoursEnabled));
            }

            if (oldProperties.BudgetedHours != this.BudgetedHours)
            {
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.BudgetedHours));
            }

            // End also depends on AllDayEvent, so toggling the flag alone shifts End by a minute
            // and raises End and EndTimeText.
            if (oldProperties.End != this.End)
            {
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.End));
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.EndTimeText));
            }

            if (oldProperties.EndTimeZone != this.EndTimeZone)
            {
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.EndTimeZone));
            }

            if (oldProperties.EndUtc != this.EndUtc)
            {
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.EndUtc));
            }

            if (oldProperties.Start != this.Start)
            {
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.Start));
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.StartTimeText));
            }

            if (oldProperties.StartTimeZone != this.StartTimeZone)
            {
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.StartTimeZone));
            }

            if (oldProperties.StartUtc != this.StartUtc)
            {
                this.OnPropertyChanged(nameof(DateTimeRangeDisplayManager.StartUtc));
            }
        }

        /// <summary>
        /// Writes the state without raising notifications. SetValues and the public constructor
        /// call it.
        /// </summary>
        private void SetValuesCore(DateTime startUtc, DateTime endUtc, TimeZoneInfo startTimeZone, TimeZoneInfo endTimeZone, Boolean allDayEvent, decimal budgetedHours)
        {
            this._startUtc = startUtc;
            this._endUtc = endUtc;

            this._startTimeZone = startTimeZone;
            this._endTimeZone = endTimeZone;

            // A requested true is kept only if both zones equal the local zone, both ends fall on
            // midnight in their zones and start precedes end. Requesting true for 09:00–17:00
            // therefore stores false.
            this._allDayEvent = (allDayEvent)
                && TimeZoneInfo.Local.Equals(startTimeZone)
                && TimeZoneInfo.Local.Equals(endTimeZone)
                && (TimeZoneInfo.ConvertTimeFromUtc(startUtc, startTimeZone).TimeOfDay == TimeSpan.Zero)
                && (startUtc < endUtc)
                && (TimeZoneInfo.ConvertTimeFromUtc(endUtc, endTimeZone).TimeOfDay == TimeSpan.Zero);

            this._budgetedHours = budgetedHours;
        }

        /// <summary>
        /// Gets or sets a string representation of the <see cref="Start"/> property.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        public String StartTimeText
        {
            get => DateTimeRangeDisplayManager.DateTimeToTimeText(this.Start);
            // Same as EndTimeText, but keeps the displayed start date and moves the end with the
            // start through the Start setter.
            set => this.Start = DateTimeRangeDisplayManager.TimeTextToDateTime(this.Start, value);
        }

        /// <summary>
        /// Gets or sets the start time zone.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        public TimeZoneInfo StartTimeZone
        {
            get => this._startTimeZone;
            set
            {
                // When both ends share a zone, changing the start zone changes the end zone too.
                // Different zones stay independent. The UTC instants are unchanged, so the
                // displayed local times shift.
                if (this._endTimeZone != this._startTimeZone)
                {
                    this.SetValues(this._startUtc, this._endUtc, value, this._endTimeZone, this._allDayEvent, this._budgetedHours);
                }
                else
                {
                    this.SetValues(this._startUtc, this._endUtc, value, value, this._allDayEvent, this._budgetedHours);
                }
            }
        }

        /// <summary>
        /// Gets or sets the start UTC.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        public DateTime StartUtc
        {
            get => this._startUtc;
            // Only the start moves, so Duration changes and the end stays where it is.
            set => this.SetValues(value, this._endUtc, this._startTimeZone, this._endTimeZone, this._allDayEvent, this._budgetedHours);
        }

        /// <summary>
        /// Gets or sets the duration.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        public TimeSpan DurationTimeSpan
        {
            get => TimeSpan.FromMinutes(this.Duration);
            // The cast truncates fractional minutes, so 90.9 minutes gives 90. It throws
            // OverflowException outside the Int32 range.
            set => this.Duration = checked((int) value.TotalMinutes);
        }

        /// <summary>
        /// Gets or sets a value indicating whether this is an all day event.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Bindable(BindableSupport.Yes, BindingDirection.TwoWay)]
        public Boolean AllDayEvent
        {
            get => this._allDayEvent;
            set
            {
                // Returning early skips rebuilding the range. Because SetValuesCore can refuse
                // true, the flag may still read false after setting true on a range that does not
                // qualify.
                if (this._allDayEvent == value)
                {
                    return;
                }

                if (value)
                {
                    var startOfDay = this.Start;
                    var currentExtent = this.Duration;

                    int dayRemainder;
                    // The remainder is the minutes past the last whole day.
                    Math.DivRem(currentExtent, 1440, out dayRemainder);

                    // The duration is rounded up to whole days: 0 becomes 1440, 90 becomes 1440,
                    // 1500 becomes 2880, and 2880 stays as it is.
                    if (currentExtent == 0)
                    {
                        currentExtent = 1440;
                    }
                    else if (dayRemainder != 0)
                    {
                        currentExtent = checked(currentExtent + (1440 - dayRemainder));
                    }

                    var budgetedHours = this._budgetedHours;

                    // This tests the current, pre-change range. A range under 24 hours gets a
                    // default of 8 budgeted hours, while a longer range keeps the stored budget.
                    if (!this.BudgetedHoursEnabled)
                    {
                        budgetedHours = 8;
                    }

                    TimeZoneInfo localTimeZoneInfo = TimeZoneInfo.Local;
                    // The start snaps to midnight of the displayed start date, read in the start
                    // zone but converted as local time. A 14:30 start becomes 00:00 that day.
                    DateTime startOfDayUtc = TimeZoneInfo.ConvertTimeToUtc(startOfDay.Date, localTimeZoneInfo);

                    // Both zones are forced to local so that SetValuesCore's validation can accept
                    // the all-day request.
                    this.SetValues(startOfDayUtc, startOfDayUtc.AddMinutes(currentExtent), localTimeZoneInfo, localTimeZoneInfo, true, budgetedHours);
                }
                else
                {
                    // Clearing keeps the instants. Only End's display loses its one-minute
                    // adjustment.
                    this.SetValues(this._startUtc, this._endUtc, this._startTimeZone, this._endTimeZone, false, this._budgetedHours);
                }
            }
        }

        /// <summary>
        /// Requests all-day on the current range without reshaping it. SetValuesCore keeps the flag
        /// only if the range already qualifies.
        /// </summary>
        public void ResetAllDayEvent()
        {
            this.SetValues(this._startUtc, this._endUtc, this._startTimeZone, this._endTimeZone, true, this._budgetedHours);
        }

        /// <summary>
        /// SetValues raises this together with AllDayEvent, because it only mirrors that flag.
        /// </summary>
        [Bindable(true)]
        public Boolean TimeControlsEnabled => !this.AllDayEvent;

        /// <summary>
        /// Converts a <see cref="DateTime"/> to a string representation.
        /// </summary>
        public static String DateTimeToTimeText(DateTime dateTime)
        {
            // "t" is the culture's short time pattern, so the date part is dropped.
            return dateTime.ToString("t", Formatter.CurrentCulture);
        }

        /// <summary>
        /// Converts a string representation to a <see cref="DateTime"/>.
        /// </summary>
        public static DateTime TimeTextToDateTime(DateTime displayedDate, String value)
        {
            TimeSpan timeOfDay;

            // Null or empty text yields a zero time of day, which places the result at midnight.
            if (!TryGetTimeOfDay(value, out timeOfDay))
            {
                throw new FormatException();
            }

            // For a displayed date and the text "14:30", 870 minutes are added to that date's
            // midnight.
            return displayedDate.Date.AddMinutes(timeOfDay.TotalMinutes);
        }

        /// <summary>
        /// Converts a string representation to a <see cref="TimeSpan"/>.
        /// </summary>
        public static bool TryGetTimeOfDay(String value, out TimeSpan timeOfDay)
        {
            timeOfDay = TimeSpan.Zero;

            // Empty input counts as success with midnight rather than as a parse failure.
            if (String.IsNullOrEmpty(value))
            {
                return true;
            }

            DateTime timestamp;

            // NoCurrentDateDefault makes time-only text parse onto 0001-01-01, which lets the
            // check below detect text that contained a date.
            if (!DateTime.TryParse(value, Formatter.CurrentCulture, DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault, out timestamp))
            {
                return false;
            }

            // Text carrying a date, such as "5/3 14:30", is rejected. "14:30" parses to 0001-01-01
            // 14:30 and passes.
            if ((timestamp.Year != 1) || (timestamp.Month != 1) || (timestamp.Day != 1))
            {
                return false;
            }

            timeOfDay = timestamp.TimeOfDay;

            return true;
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeRangeDisplayManager"/> class.
        /// </summary>
        public DateTimeRangeDisplayManager()
        {
            DateTime utcNow = DateTime.UtcNow;
            // The default start is the current UTC hour with minutes and seconds truncated, so
            // 13:47 UTC gives 13:00–13:30.
            DateTime utcDefaultTime = new DateTime(utcNow.Year, utcNow.Month, utcNow.Day, utcNow.Hour, 0, 0, DateTimeKind.Utc);

            TimeZoneInfo localTimeZoneInfo = TimeZoneInfo.Local;

            // _allDayEvent is still false here. The 0.5 budget matches the 30-minute default
            // range.
            this.SetValuesCore(utcDefaultTime, utcDefaultTime.AddMinutes(30), localTimeZoneInfo, localTimeZoneInfo, this._allDayEvent, 0.5m);
        }

        /// <summary>
        /// Copies the values without validation or notification. SetValues uses it for its
        /// snapshot.
        /// </summary>
        private DateTimeRangeDisplayManager(DateTime startUtc, DateTime endUtc, TimeZoneInfo startTimeZone, TimeZoneInfo endTimeZone, Boolean allDayEvent, decimal budgetedHours)
        {
            this._startUtc = startUtc;
            this._endUtc = endUtc;

            this._startTimeZone = startTimeZone;
            this._endTimeZone = endTimeZone;

            this._allDayEvent = allDayEvent;

            this._budgetedHours = budgetedHours;
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the <see cref="E:PropertyChanged"/> event.
        /// </summary>
        protected virtual void OnPropertyChanged(String propertyName)
        {
            // Copying the delegate first keeps the null check and the call working on the same
            // value even if a handler is removed in between.
            PropertyChangedEventHandler handler = this.PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
