// Stand-in for the outside grid-toolkit library's schedule components (not served by any registry): written from this
// program's calls. UltraCalendarInfo holds the appointments, owners, holidays and selection; the view controls show
// the appointments of their visible dates as a plain list and raise the events the program handles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinSchedule
{
    public enum OwnerDisplayStyle { Merged, Separate }
    public enum DayViewGroupingStyle { None, OwnerWithinDate, DateWithinOwner }
    public enum TimeSlotInterval { OneMinute, TwoMinutes, FiveMinutes, SixMinutes, TenMinutes, FifteenMinutes, ThirtyMinutes, SixtyMinutes }
    public enum TimelineViewHolidayVisibility { None, ShowInTimeLineArea, ShowInHeaderArea }
    public enum TimelineViewOwnerGroupingStyle { Merged, Separate }
    [Flags] public enum TipStyleDay { None = 0, Hide = 1, Hover = 2, DayOfWeek = 4, Holidays = 8 }
    public enum CalendarInfoEventIds { TimeUnitClick, AfterSelectedDateRangeChange, AfterActiveDayChanged, BeforeAppointmentAdded, AfterAppointmentAdded }
    public enum TimeIntervalUnits { Minutes, Hours, Days, Weeks, Months, Years }
    public enum DateIntervalUnits { Days, Weeks, Months, Years }
    public enum SpinDirection { Up, Down }
    public enum TipStyleActivity { None, Hover, Always }
    public enum AppointmentResizeType { DragLowerBoundary, DragUpperBoundary }
    public enum AppointmentDragPhase { Begin, Moving, DragComplete, Cancelled }
    public enum AppointmentResizePhase { Begin, Moving, Complete }
    public enum TimelineViewPropertyIds { ColumnWidth, PrimaryInterval, AdditionalIntervals, ActiveOwner }
    public enum TimelineViewDateNavigationButtonVisibility { None, All, Previous, Next }
    public enum ScrollEventType { Day, Week, Month }

    public delegate void AfterSpinEventHandler(object sender, AfterSpinEventArgs e);
    public delegate void BeforeSpinEventHandler(object sender, BeforeSpinEventArgs e);
    public delegate void AppointmentEnteringEditModeHandler(object sender, AppointmentEnteringEditModeEventArgs e);
    public delegate void BeforeActivitiesDeletedEventHandler(object sender, BeforeActivitiesDeletedEventArgs e);
    public delegate void BeforeAppointmentEditEventHandler(object sender, BeforeAppointmentEditEventArgs e);
    public delegate void BeforeAppointmentEditedEventHandler(object sender, CancelableAppointmentEventArgs e);
    public delegate void BeforeAppointmentsDeletedEventHandler(object sender, BeforeAppointmentsDeletedEventArgs e);
    public delegate void BeforeDisplayDayToolTipEventHandler(object sender, DayToolTipEventArgs e);
    public delegate void BeforeDisplayMonthPopupEventHandler(object sender, BeforeDisplayMonthPopupEventArgs e);
    public delegate void BeforeMonthScrollEventHandler(object sender, BeforeMonthScrollEventArgs e);
    public delegate void SelectedAppointmentsDeletingHandler(object sender, SelectedAppointmentsDeletingEventArgs e);
    public delegate void ValidationErrorEventHandler(object sender, DateValidationErrorEventArgs e);

    public class AfterSpinEventArgs : EventArgs
    {
        public AfterSpinEventArgs(SpinDirection direction) { SpinDirection = direction; }
        public SpinDirection SpinDirection { get; }
    }
    public class BeforeSpinEventArgs : CancelEventArgs
    {
        public BeforeSpinEventArgs(SpinDirection direction, object currentValue) { SpinDirection = direction; CurrentValue = currentValue; }
        public SpinDirection SpinDirection { get; }
        public object CurrentValue { get; }
    }
    public class AppointmentEnteringEditModeEventArgs : CancelEventArgs
    {
        public AppointmentEnteringEditModeEventArgs(Appointment appointment) { Appointment = appointment; }
        public Appointment Appointment { get; }
    }
    public class BeforeActivitiesDeletedEventArgs : CancelEventArgs
    {
        public bool DisplayPromptMsg { get; set; } = true;
    }
    public class BeforeAppointmentEditEventArgs : CancelEventArgs
    {
        public BeforeAppointmentEditEventArgs(Appointment appointment) { Appointment = appointment; }
        public Appointment Appointment { get; }
    }
    public class BeforeAppointmentsDeletedEventArgs : CancelEventArgs
    {
        public bool DisplayPromptMsg { get; set; } = true;
    }
    public class DayToolTipEventArgs : CancelEventArgs
    {
        public DayToolTipEventArgs(Day day) { Day = day; }
        public Day Day { get; }
        public string ToolTip { get; set; }
    }
    public class BeforeDisplayMonthPopupEventArgs : CancelEventArgs
    {
        public BeforeDisplayMonthPopupEventArgs(Month month) { Month = month; }
        public Month Month { get; }
    }
    public class BeforeMonthScrollEventArgs : CancelEventArgs
    {
        public BeforeMonthScrollEventArgs(Month newFirstMonth) { NewFirstMonth = newFirstMonth; }
        public Month NewFirstMonth { get; }
    }
    public class SelectedAppointmentsDeletingEventArgs : CancelEventArgs { public bool DisplayPrompt { get; set; } = true; }
    public class DateValidationErrorEventArgs : EventArgs
    {
        public DateValidationErrorEventArgs(string text) { InvalidText = text; }
        public string InvalidText { get; }
        public object NewValue { get; set; }
        public bool DisplayPromptMsg { get; set; } = true;
    }

    /// <summary>An interval of the timeline's header.</summary>
    public abstract class TimelineViewInterval : ICloneable
    {
        public int Interval { get; set; } = 1;
        public string HeaderTextFormat { get; set; }
        public TimelineViewDateNavigationButtonVisibility DateNavigationButtonVisibility { get; set; }
        public object Tag { get; set; }
        public TimelineViewInterval Clone() => (TimelineViewInterval)MemberwiseClone();
        object ICloneable.Clone() => Clone();
    }
    public class TimeInterval : TimelineViewInterval
    {
        public TimeInterval() { }
        public TimeInterval(int interval, TimeIntervalUnits units) { Interval = interval; IntervalUnits = units; }
        public TimeIntervalUnits IntervalUnits { get; set; }
    }
    public class DateInterval : TimelineViewInterval
    {
        public DateInterval() { }
        public DateInterval(int interval, DateIntervalUnits units) { Interval = interval; IntervalUnits = units; }
        public DateIntervalUnits IntervalUnits { get; set; }
    }
    public class TimelineViewIntervalsCollection : Collection<TimelineViewInterval> { }

    /// <summary>A span of time: start inclusive, end as stored.</summary>
    public class ScheduleDateTimeRange
    {
        public ScheduleDateTimeRange(DateTime start, DateTime end) { StartDateTime = start; EndDateTime = end; }
        public DateTime StartDateTime { get; }
        public DateTime EndDateTime { get; }
        public bool IntersectsWith(ScheduleDateTimeRange other) => other != null && IntersectsWith(other.StartDateTime, other.EndDateTime);
        public bool IntersectsWith(DateTime start, DateTime end) => StartDateTime < end && start < EndDateTime;
    }
    public class TimeSlotRange : ScheduleDateTimeRange { public TimeSlotRange(DateTime start, DateTime end) : base(start, end) { } }
    public class TimeSlot
    {
        internal TimeSlot(DateTime start, DateTime end) { StartTime = start; EndTime = end; }
        public DateTime StartTime { get; }
        public DateTime EndTime { get; }
    }

    /// <summary>A day shown by a view.</summary>
    public class VisibleDay
    {
        internal VisibleDay(Day day) { Day = day; }
        public Day Day { get; }
        public DateTime Date => Day.Date;
    }
    public class VisibleDaysCollection : ReadOnlyCollection<VisibleDay> { internal VisibleDaysCollection(IList<VisibleDay> days) : base(days) { } }

    /// <summary>A note on a day.</summary>
    public class Note
    {
        public Note() { }
        public Note(DateTime date) { Date = date.Date; }
        public Note(DateTime date, string description) : this(date) { Description = description; }
        public DateTime Date { get; set; }
        public string Description { get; set; }
        public Owner Owner { get; set; }
        public object Tag { get; set; }
    }
    public class NotesCollection : Collection<Note> { }

    /// <summary>The look of one day.</summary>
    public class DayLook
    {
        private Appearance _appearance;
        internal DayLook(DateTime date) { Date = date; }
        public DateTime Date { get; }
        public Appearance Appearance { get => _appearance ??= new Appearance(); set => _appearance = value; }
        public void ResetAppearance() => _appearance = null;
    }

    public delegate void AfterActiveOwnerChangedEventHandler(object sender, AfterActiveOwnerChangedEventArgs e);
    public delegate void ActiveOwnerChangedEventHandler(object sender, ActiveOwnerChangedEventArgs e);
    public delegate void AppointmentResizingEventHandler(object sender, AppointmentResizingEventArgs e);
    public delegate void AppointmentsDraggingEventHandler(object sender, AppointmentsDraggingEventArgs e);
    public delegate void BeforeAppointmentToolTipDisplayedEventHandler(object sender, BeforeAppointmentToolTipDisplayedEventArgs e);
    public delegate void AppointmentToolTipDisplayingEventHandler(object sender, AppointmentToolTipDisplayingEventArgs e);
    public delegate void MoreActivityIndicatorClickedEventHandler(object sender, MoreActivityIndicatorClickedEventArgs e);
    public delegate void BeforeScrollEventHandler(object sender, BeforeScrollEventArgs e);
    public delegate void AfterScrollEventHandler(object sender, AfterScrollEventArgs e);
    public delegate void VisibleDateTimeRangeChangedEventHandler(object sender, VisibleDateTimeRangeChangedEventArgs e);

    public class AfterActiveOwnerChangedEventArgs : EventArgs
    {
        public AfterActiveOwnerChangedEventArgs(Owner previous, Owner owner) { PreviousActiveOwner = previous; NewActiveOwner = owner; }
        public Owner PreviousActiveOwner { get; }
        public Owner NewActiveOwner { get; }
    }
    public class ActiveOwnerChangedEventArgs : AfterActiveOwnerChangedEventArgs
    {
        public ActiveOwnerChangedEventArgs(Owner previous, Owner owner) : base(previous, owner) { }
    }
    public class CancelableAppointmentEventArgs : CancelEventArgs
    {
        public CancelableAppointmentEventArgs(Appointment appointment) { Appointment = appointment; }
        public Appointment Appointment { get; }
    }
    public class AppointmentResizingEventArgs : CancelableAppointmentEventArgs
    {
        public AppointmentResizingEventArgs(Appointment appointment, AppointmentResizeType type, DateTime newDateTime) : base(appointment) { ResizeType = type; NewDateTime = newDateTime; }
        public AppointmentResizeType ResizeType { get; }
        public DateTime NewDateTime { get; }
        public AppointmentResizePhase Phase { get; set; }
    }
    public class AppointmentsDraggingEventArgs : CancelEventArgs
    {
        public AppointmentsDraggingEventArgs(Appointment[] appointments, AppointmentDragPhase phase, Owner initialOwner, Owner newOwner, DateTime initialDateTime, DateTime newDateTime)
        {
            Appointments = new AppointmentsSubsetCollection(appointments);
            Phase = phase;
            InitialOwner = initialOwner;
            NewOwner = newOwner;
            InitialDateTime = initialDateTime;
            NewDateTime = newDateTime;
        }
        public AppointmentsSubsetCollection Appointments { get; }
        public AppointmentDragPhase Phase { get; }
        public Owner InitialOwner { get; }
        public Owner NewOwner { get; }
        public DateTime InitialDateTime { get; }
        public DateTime NewDateTime { get; }
        public bool HasCopies { get; set; }
        public Cursor MoveCursor { get; set; }
        public bool AllowOwnerChange { get; set; } = true;
    }
    public class BeforeAppointmentToolTipDisplayedEventArgs : CancelableAppointmentEventArgs
    {
        public BeforeAppointmentToolTipDisplayedEventArgs(Appointment appointment) : base(appointment) { }
        public string ToolTipText { get; set; }
    }
    public class AppointmentToolTipDisplayingEventArgs : CancelableAppointmentEventArgs
    {
        public AppointmentToolTipDisplayingEventArgs(Appointment appointment) : base(appointment) { }
        public string ToolTipText { get; set; }
    }
    public class MoreActivityIndicatorClickedEventArgs : EventArgs
    {
        public MoreActivityIndicatorClickedEventArgs(Day day, Owner owner) { Day = day; Owner = owner; }
        public Day Day { get; }
        public Owner Owner { get; }
    }
    public class BeforeScrollEventArgs : CancelEventArgs
    {
        public BeforeScrollEventArgs(int delta) { Delta = delta; }
        public int Delta { get; }
    }
    public class AfterScrollEventArgs : EventArgs
    {
        public AfterScrollEventArgs(int delta) { Delta = delta; }
        public int Delta { get; }
    }
    public class VisibleDateTimeRangeChangedEventArgs : EventArgs
    {
        public VisibleDateTimeRangeChangedEventArgs(ScheduleDateTimeRange range) { VisibleDateTimeRange = range; }
        public ScheduleDateTimeRange VisibleDateTimeRange { get; }
    }

    public class Year
    {
        internal Year(int number) { YearNumber = number; }
        public int YearNumber { get; }
    }

    public class Month
    {
        internal Month(UltraCalendarInfo info, int year, int month) { CalendarInfo = info; Year = new Year(year); MonthNumber = month; }
        public UltraCalendarInfo CalendarInfo { get; }
        public Year Year { get; }
        public int MonthNumber { get; }
        public int DaysInMonth => DateTime.DaysInMonth(Year.YearNumber, MonthNumber);
        public Day GetDay(int day) => CalendarInfo.GetDay(new DateTime(Year.YearNumber, MonthNumber, day), true);
        public Month NextMonth => CalendarInfo.GetMonth(new DateTime(Year.YearNumber, MonthNumber, 1).AddMonths(1));
        public Month PreviousMonth => CalendarInfo.GetMonth(new DateTime(Year.YearNumber, MonthNumber, 1).AddMonths(-1));
    }

    public class Week : ISelectableItem
    {
        bool ISelectableItem.IsSelectable => true;
        bool ISelectableItem.IsSelected => CalendarInfo.SelectedDateRanges.Contains(FirstDate) && CalendarInfo.SelectedDateRanges.Contains(LastDate);
        bool ISelectableItem.IsDraggable => false;
        bool ISelectableItem.IsTabStop => false;
        public override bool Equals(object obj) => obj is Week w && w.FirstDate == FirstDate;
        public override int GetHashCode() => FirstDate.GetHashCode();
        internal Week(UltraCalendarInfo info, DateTime firstDate) { CalendarInfo = info; FirstDate = firstDate.Date; }
        public UltraCalendarInfo CalendarInfo { get; }
        public DateTime FirstDate { get; }
        public DateTime LastDate => FirstDate.AddDays(6);
        public Day FirstDay => CalendarInfo.GetDay(FirstDate, true);
        public Day LastDay => CalendarInfo.GetDay(LastDate, true);
    }

    public class Day : ISelectableItem
    {
        bool ISelectableItem.IsSelectable => true;
        bool ISelectableItem.IsSelected => Selected;
        bool ISelectableItem.IsDraggable => false;
        bool ISelectableItem.IsTabStop => false;
        internal Day(UltraCalendarInfo info, DateTime date) { CalendarInfo = info; Date = date.Date; }
        public UltraCalendarInfo CalendarInfo { get; }
        public DateTime Date { get; }
        public Month Month => CalendarInfo.GetMonth(Date);
        public Week Week => CalendarInfo.GetWeek(Date);
        public DayOfWeek DayOfWeek => Date.DayOfWeek;
        public bool Selected => CalendarInfo.SelectedDateRanges.Contains(Date);
        public bool SelectedInAlternateDateRanges
        {
            get => CalendarInfo.AlternateSelectedDateRanges.Contains(Date);
            set
            {
                if (value == SelectedInAlternateDateRanges) return;
                if (value) CalendarInfo.AlternateSelectedDateRanges.Add(Date);
                else CalendarInfo.AlternateSelectedDateRanges.Remove(Date, Date);
            }
        }
        public bool Activated => CalendarInfo.ActiveDay == this;
        public AppointmentsSubsetCollection Appointments => new AppointmentsSubsetCollection(CalendarInfo.Appointments.Where(a => a.StartDateTime.Date <= Date && a.EndDateTime >= Date));
        public NotesCollection Notes => new NotesCollection2(CalendarInfo.Notes.Where(n => n.Date.Date == Date));
        private sealed class NotesCollection2 : NotesCollection { public NotesCollection2(IEnumerable<Note> notes) { foreach (var n in notes) Add(n); } }
        public Holiday[] Holidays => CalendarInfo.Holidays.Where(h => h.StartDate.Date <= Date && h.EndDate.Date >= Date).ToArray();
        public override bool Equals(object obj) => obj is Day d && d.Date == Date;
        public override int GetHashCode() => Date.GetHashCode();
        public static bool operator ==(Day a, Day b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Day a, Day b) => !(a == b);
    }

    public class DateRange
    {
        public DateRange(DateTime start, DateTime end) { StartDate = start.Date; EndDate = end.Date; }
        public DateTime StartDate { get; }
        public DateTime EndDate { get; }
        public bool Contains(DateTime date) => date.Date >= StartDate && date.Date <= EndDate;
        public IEnumerable<DateTime> Dates { get { for (var d = StartDate; d <= EndDate; d = d.AddDays(1)) yield return d; } }
        internal UltraCalendarInfo Info;
        /// <summary>The days of the range.</summary>
        public ReadOnlyCollection<Day> Days => Dates.Select(d => (Info ?? new UltraCalendarInfo()).GetDay(d, true)).ToList().AsReadOnly();
    }

    /// <summary>The selected dates, as ranges.</summary>
    public class SelectedDateRanges : IEnumerable<DateRange>
    {
        private readonly List<DateRange> _list = new List<DateRange>();
        private readonly UltraCalendarInfo _owner;
        internal SelectedDateRanges(UltraCalendarInfo owner) { _owner = owner; }
        public int Count => _list.Count;
        public DateRange this[int index] => _list[index];
        public int SelectedDaysCount => _list.Sum(r => (int)(r.EndDate - r.StartDate).TotalDays + 1);
        public bool Contains(DateTime date) => _list.Any(r => r.Contains(date));
        public DateRange Add(DateTime date) => Add(date, date);
        /// <summary>Selects a date and the given number of days after it.</summary>
        public DateRange Add(DateTime date, int extraDays) => Add(date, date.AddDays(extraDays));
        public DateRange Add(Day day) => Add(day.Date, day.Date);
        public DateRange Add(DateTime start, DateTime end) => Add(start, end, false);
        /// <summary>Takes the dates of a span out of the selection, splitting ranges that cover it.</summary>
        public void Remove(DateTime start, DateTime end)
        {
            start = start.Date; end = end.Date;
            var kept = new List<DateRange>();
            foreach (var r in _list)
            {
                if (r.EndDate < start || r.StartDate > end) { kept.Add(r); continue; }
                if (r.StartDate < start) kept.Add(new DateRange(r.StartDate, start.AddDays(-1)) { Info = _owner });
                if (r.EndDate > end) kept.Add(new DateRange(end.AddDays(1), r.EndDate) { Info = _owner });
            }
            _list.Clear();
            _list.AddRange(kept);
            Changed();
        }
        public DateRange Add(DateTime start, DateTime end, bool clearExisting)
        {
            if (clearExisting) _list.Clear();
            if (end < start) { var t = start; start = end; end = t; }
            var r = new DateRange(start, end) { Info = _owner };
            _list.Add(r);
            Changed();
            return r;
        }
        public void Remove(DateRange range) { _list.Remove(range); Changed(); }
        public void Clear() { if (_list.Count == 0) return; _list.Clear(); Changed(); }
        public DateTime[] AllDates => _list.SelectMany(r => r.Dates).Distinct().OrderBy(d => d).ToArray();
        public void CopyTo(DateRange[] array, int index) => _list.CopyTo(array, index);
        internal bool Alternate;
        private void Changed() => _owner.RaiseSelectedDateRangeChange(this);
        public IEnumerator<DateRange> GetEnumerator() => _list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();
    }

    /// <summary>An appointment of the calendar.</summary>
    [Serializable]
    public class Appointment : ISerializable
    {
        private Owner _owner;
        private string _ownerKey;
        internal UltraCalendarInfo Info;

        public Appointment() { }
        public Appointment(DateTime start, DateTime end) { StartDateTime = start; EndDateTime = end; }
        /// <summary>
        /// Only the subject, start, end and all-day flag travel through serialization here, so
        /// description, location, owner and the other properties are lost on a round trip; the
        /// library's appointment carries more of its data.
        /// </summary>
        protected Appointment(SerializationInfo info, StreamingContext context)
        {
            Subject = info.GetString("Subject");
            StartDateTime = info.GetDateTime("Start");
            EndDateTime = info.GetDateTime("End");
            AllDayEvent = info.GetBoolean("AllDay");
        }
        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Subject", Subject);
            info.AddValue("Start", StartDateTime);
            info.AddValue("End", EndDateTime);
            info.AddValue("AllDay", AllDayEvent);
        }
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) => GetObjectData(info, context);

        public string Subject { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public DateTime StartDateTime { get; set; }
        public DateTime EndDateTime { get; set; }
        public DateTime Start { get => StartDateTime; set => StartDateTime = value; }
        public TimeSpan Duration => EndDateTime - StartDateTime;
        public bool AllDayEvent { get; set; }
        public bool Locked { get; set; }
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
        public object DataKey { get; set; }
        public object BindingListObject { get; set; }
        public Color BarColor { get; set; }
        public void ResetBarColor() => BarColor = Color.Empty;
        public Appearance Appearance { get; set; } = new Appearance();
        public UltraCalendarInfo CalendarInfo => Info;
        public bool Selected
        {
            get => Info?.SelectedAppointments.Contains(this) ?? false;
            set { if (Info == null) return; if (value) Info.SelectedAppointments.Add(this); else Info.SelectedAppointments.Remove(this); }
        }
        public Owner Owner { get => _owner ?? (Info != null && _ownerKey != null && Info.Owners.Exists(_ownerKey) ? Info.Owners[_ownerKey] : Info?.Owners.UnassignedOwner); set { _owner = value; _ownerKey = value?.Key; } }
        public string OwnerKey { get => _owner?.Key ?? _ownerKey; set { _ownerKey = value; _owner = null; } }
    }

    public class AppointmentsSubsetCollection : ReadOnlyCollection<Appointment>
    {
        public AppointmentsSubsetCollection(IEnumerable<Appointment> items) : base(items.ToList()) { }
    }

    public class AppointmentsCollection : Collection<Appointment>
    {
        private readonly UltraCalendarInfo _owner;
        internal AppointmentsCollection(UltraCalendarInfo owner) { _owner = owner; }
        public Appointment Add(DateTime start, DateTime end, string subject) { var a = new Appointment(start, end) { Subject = subject }; Add(a); return a; }
        public Appointment Add(DateTime start, string subject) => Add(start, start.AddMinutes(30), subject);
        public void AddRange(Appointment[] items) { foreach (var a in items) Add(a); }
        public void RemoveAllAppointmentsForOwner(Owner owner) { foreach (var a in this.Where(a => a.Owner == owner).ToList()) Remove(a); }
        public AppointmentsSubsetCollection GetAppointmentsInRange(DateTime start, DateTime end) =>
            new AppointmentsSubsetCollection(this.Where(a => a.StartDateTime < end && a.EndDateTime >= start));
        /// <summary>
        /// Adding an appointment here raises no before-added or after-added event, unlike the
        /// library's calendar info; the stub only ties the appointment to this info and refreshes
        /// the views.
        /// </summary>
        protected override void InsertItem(int index, Appointment item) { item.Info = _owner; base.InsertItem(index, item); _owner.Changed(); }
        protected override void RemoveItem(int index) { var a = this[index]; _owner.SelectedAppointments.Remove(a); a.Info = null; base.RemoveItem(index); _owner.Changed(); }
        protected override void ClearItems() { foreach (var a in this) a.Info = null; _owner.SelectedAppointments.Clear(); base.ClearItems(); _owner.Changed(); }
    }

    public class SelectedAppointmentsCollection : Collection<Appointment>
    {
        private readonly UltraCalendarInfo _owner;
        internal SelectedAppointmentsCollection(UltraCalendarInfo owner) { _owner = owner; }
        public void AddRange(Appointment[] items) { foreach (var a in items) Add(a); }
        protected override void InsertItem(int index, Appointment item) { if (Contains(item)) return; base.InsertItem(index, item); _owner.RaiseSelectedAppointmentsChange(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); _owner.RaiseSelectedAppointmentsChange(); }
        protected override void ClearItems() { if (Count == 0) return; base.ClearItems(); _owner.RaiseSelectedAppointmentsChange(); }
    }

    /// <summary>Whose calendar an appointment is on.</summary>
    public class Owner : Infragistics.Shared.KeyedSubObjectBase
    {
        internal UltraCalendarInfo Info;
        private Appearance _header, _day, _working, _nonWorking;
        public Owner() { }
        public Owner(string key, string name) { Key = key; Name = name; }
        public string Name { get; set; }
        public string EmailAddress { get; set; }
        public object BindingListObject { get; set; }
        public Appearance HeaderAppearance { get => _header ??= new Appearance(); set => _header = value; }
        public Appearance DayAppearance { get => _day ??= new Appearance(); set => _day = value; }
        public Appearance WorkingHourTimeSlotAppearance { get => _working ??= new Appearance(); set => _working = value; }
        public Appearance NonWorkingHourTimeSlotAppearance { get => _nonWorking ??= new Appearance(); set => _nonWorking = value; }
        public object DataKey { get; set; }
        public bool Visible { get; set; } = true;
        public bool IsUnassigned { get; internal set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public UltraCalendarInfo CalendarInfo => Info;
        public AppointmentsSubsetCollection Appointments => new AppointmentsSubsetCollection(Info?.Appointments.Where(a => a.Owner == this) ?? Enumerable.Empty<Appointment>());
        public override string ToString() => Name;
    }

    public class OwnersCollection : Collection<Owner>
    {
        private readonly UltraCalendarInfo _owner;
        internal OwnersCollection(UltraCalendarInfo owner)
        {
            _owner = owner;
            UnassignedOwner = new Owner(string.Empty, string.Empty) { IsUnassigned = true, Info = owner };
        }
        public Owner UnassignedOwner { get; }
        public event Infragistics.Shared.SubObjectPropChangeEventHandler SubObjectPropChanged;
        internal void RaisePropChanged(object propId) => SubObjectPropChanged?.Invoke(new Infragistics.Shared.PropChangeInfo(this, propId, null));
        public Owner this[string key] => this.FirstOrDefault(o => o.Key == key) ?? throw new ArgumentException("Key not found: " + key);
        public bool Exists(string key) => this.Any(o => o.Key == key);
        public Owner Add(string key) => Add(key, key);
        public Owner Add(string key, string name) { var o = new Owner(key, name); Add(o); return o; }
        public void Remove(string key) { if (Exists(key)) Remove(this[key]); }
        public int IndexOf(string key) => this.ToList().FindIndex(o => o.Key == key);
        protected override void InsertItem(int index, Owner item) { item.Info = _owner; base.InsertItem(index, item); _owner.Changed(); RaisePropChanged("Add"); }
        protected override void RemoveItem(int index) { var o = this[index]; base.RemoveItem(index); o.Dispose(); _owner.Changed(); RaisePropChanged("Remove"); }
        protected override void ClearItems() { foreach (var o in this) o.Dispose(); base.ClearItems(); _owner.Changed(); RaisePropChanged("Clear"); }
    }

    public class Holiday
    {
        public Holiday() { }
        public Holiday(DateTime date, string subject) { StartDate = date; EndDate = date; Subject = subject; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Subject { get; set; }
        public object Tag { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        internal UltraCalendarInfo Info;
        public bool Selected => Info != null && Info.SelectedDateRanges.Contains(StartDate);
        public bool IsSelected => Selected;
    }

    public class HolidaysCollection : Collection<Holiday>
    {
        internal UltraCalendarInfo Owner;
        protected override void InsertItem(int index, Holiday item) { item.Info = Owner; base.InsertItem(index, item); }
        public Holiday Add(DateTime date, string subject) { var h = new Holiday(date, subject); Add(h); return h; }
        /// <summary>A holiday lasting the given number of days from its date.</summary>
        public Holiday Add(DateTime date, int numberOfDays, string subject) { var h = new Holiday(date, subject) { EndDate = date.AddDays(Math.Max(numberOfDays, 1) - 1) }; Add(h); return h; }
    }

    /// <summary>Turns events of the calendar info on and off.</summary>
    public class CalendarInfoEventManager
    {
        private readonly HashSet<CalendarInfoEventIds> _disabled = new HashSet<CalendarInfoEventIds>();
        /// <summary>
        /// Only AfterSelectedDateRangeChange is checked against this manager. The other ids name
        /// events that this stub never raises, so turning them off changes nothing.
        /// </summary>
        public void SetEnabled(CalendarInfoEventIds id, bool enabled) { if (enabled) _disabled.Remove(id); else _disabled.Add(id); }
        public bool IsEnabled(CalendarInfoEventIds id) => !_disabled.Contains(id);
    }

    public class DataBindings
    {
        public object DataSource { get; set; }
        public string DataMember { get; set; }
        public Control BindingContextControl { get; set; }
        public string EmailAddressMember { get; set; }
        public void SetDataBinding(object dataSource, string dataMember) { DataSource = dataSource; DataMember = dataMember; }
        public string KeyMember { get; set; }
        public string NameMember { get; set; }
        public string DescriptionMember { get; set; }
        public string VisibleMember { get; set; }
    }

    /// <summary>The calendar data shared by the schedule controls: appointments, owners, holidays and the selection.</summary>
    public class UltraCalendarInfo : Component, ISupportInitialize
    {
        private Day _activeDay;
        private readonly Dictionary<DateTime, Day> _days = new Dictionary<DateTime, Day>();
        internal event EventHandler DataChanged;

        public UltraCalendarInfo()
        {
            Appointments = new AppointmentsCollection(this);
            Owners = new OwnersCollection(this);
            SelectedDateRanges = new SelectedDateRanges(this);
            SelectedAppointments = new SelectedAppointmentsCollection(this);
            AlternateSelectedDateRanges = new SelectedDateRanges(this) { Alternate = true };
            Holidays.Owner = this;
        }
        /// <summary>A second date selection, kept for views that show it instead of the main one.</summary>
        public SelectedDateRanges AlternateSelectedDateRanges { get; }
        public NotesCollection Notes { get; } = new NotesCollection();
        public NotesCollection GetNotesInRange(DateTime start, DateTime end) { var c = new NotesCollection(); foreach (var n in Notes.Where(n => n.Date >= start.Date && n.Date <= end.Date)) c.Add(n); return c; }
        public DayOfWeek FirstDayOfWeekResolved => FirstDayOfWeek == FirstDayOfWeek.Default ? System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek : (DayOfWeek)(((int)FirstDayOfWeek + 1) % 7);
        public void ResetLogicalDayDuration() => LogicalDayDuration = TimeSpan.FromDays(1);
        public void ResetLogicalDayOffset() => LogicalDayOffset = TimeSpan.Zero;
        /// <summary>Makes the day of the date the active day.</summary>
        public Day ActivateDay(DateTime date) { ActiveDay = GetDay(date, true); return ActiveDay; }
        public event EventHandler AfterAlternateSelectedDateRangeChange;
        public UltraCalendarInfo(IContainer container) : this() { container?.Add(this); }

        public AppointmentsCollection Appointments { get; }
        public OwnersCollection Owners { get; }
        public HolidaysCollection Holidays { get; } = new HolidaysCollection();
        public SelectedDateRanges SelectedDateRanges { get; }
        public SelectedAppointmentsCollection SelectedAppointments { get; }
        public CalendarInfoEventManager EventManager { get; } = new CalendarInfoEventManager();
        public DataBindings DataBindingsForAppointments { get; } = new DataBindings();
        public DataBindings DataBindingsForOwners { get; } = new DataBindings();
        public DateTime MinDate { get; set; } = new DateTime(1900, 1, 1);
        public DateTime MaxDate { get; set; } = new DateTime(2100, 12, 31);
        public FirstDayOfWeek FirstDayOfWeek { get; set; } = FirstDayOfWeek.Default;
        /// <summary>
        /// No code in this stub reads the logical day settings: days, lists and printing all go by
        /// calendar dates from midnight to midnight, whereas the library shifts and sizes its days
        /// by these values.
        /// </summary>
        public TimeSpan LogicalDayOffset { get; set; }
        public TimeSpan LogicalDayDuration { get; set; } = TimeSpan.FromDays(1);

        public Day ActiveDay
        {
            get => _activeDay ??= GetDay(DateTime.Today, true);
            // Setting the active day raises no event here; the library's calendar info raises
            // AfterActiveDayChanged.
            set
            {
                if (value == _activeDay) return;
                _activeDay = value;
            }
        }
        public Day GetDay(DateTime date, bool create)
        {
            date = date.Date;
            if (!_days.TryGetValue(date, out var d) && create) _days[date] = d = new Day(this, date);
            return d;
        }
        public Month GetMonth(DateTime date) => new Month(this, date.Year, date.Month);
        public Month GetMonth(int year, int month) => new Month(this, year, month);
        public Week GetWeek(DateTime date)
        {
            var first = FirstDayOfWeekResolved;
            var diff = ((int)date.DayOfWeek - (int)first + 7) % 7;
            return new Week(this, date.Date.AddDays(-diff));
        }
        public void BeginInit() { }
        public void EndInit() { }

        public event EventHandler AfterSelectedDateRangeChange;
        public event EventHandler AfterSelectedAppointmentsChange;

        internal void RaiseSelectedDateRangeChange(SelectedDateRanges ranges)
        {
            // Changes to the alternate selection skip the event manager and always raise
            // AfterAlternateSelectedDateRangeChange.
            if (ranges.Alternate) { AfterAlternateSelectedDateRangeChange?.Invoke(this, EventArgs.Empty); Changed(); return; }
            if (EventManager.IsEnabled(CalendarInfoEventIds.AfterSelectedDateRangeChange)) AfterSelectedDateRangeChange?.Invoke(this, EventArgs.Empty);
            Changed();
        }
        internal void RaiseSelectedAppointmentsChange() { AfterSelectedAppointmentsChange?.Invoke(this, EventArgs.Empty); Changed(); }
        internal void Changed() => DataChanged?.Invoke(this, EventArgs.Empty);
    }

    public enum SchedulePrintRange { VisibleDays, SelectedDays, AllDays }
    public enum SchedulePrintStyle { Day, Week, Month, Timeline }

    /// <summary>Prints the appointments of a date range as a plain list.</summary>
    public class UltraSchedulePrintDocument : System.Drawing.Printing.PrintDocument
    {
        private int _next;
        public UltraSchedulePrintDocument() { }
        public UltraSchedulePrintDocument(IContainer container) : this() { container?.Add(this); }
        public UltraCalendarInfo CalendarInfo { get; set; }
        public UltraCalendarLook CalendarLook { get; set; }
        public SchedulePrintRange PrintRange { get; set; }
        public SchedulePrintStyle PrintStyle { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        protected override void OnBeginPrint(System.Drawing.Printing.PrintEventArgs e) { _next = 0; base.OnBeginPrint(e); }
        /// <summary>
        /// PrintStyle, PrintRange and CalendarLook are never read. Each page lists the appointments
        /// touching StartDate to EndDate, one line apiece, until the margin is full; _next carries
        /// the position over to the next page. The library prints laid-out day, week, month or
        /// timeline pages instead.
        /// </summary>
        protected override void OnPrintPage(System.Drawing.Printing.PrintPageEventArgs e)
        {
            base.OnPrintPage(e);
            var items = CalendarInfo?.Appointments.Where(a => a.StartDateTime.Date <= EndDate.Date && a.EndDateTime.Date >= StartDate.Date).OrderBy(a => a.StartDateTime).ToList() ?? new List<Appointment>();
            float y = e.MarginBounds.Top;
            using (var font = new Font(FontFamily.GenericSansSerif, 9f))
            {
                var h = font.GetHeight(e.Graphics) + 2;
                while (_next < items.Count && y + h <= e.MarginBounds.Bottom)
                {
                    var a = items[_next++];
                    e.Graphics.DrawString(a.StartDateTime.ToString("g") + "  " + a.Subject, font, Brushes.Black, e.MarginBounds.Left, y);
                    y += h;
                }
            }
            e.HasMorePages = _next < items.Count;
        }
    }

    public enum FirstDayOfWeek { Default = -1, Monday = 0, Tuesday, Wednesday, Thursday, Friday, Saturday, Sunday }

    /// <summary>The look of the schedule controls.</summary>
    public class UltraCalendarLook : Component
    {
        public UltraCalendarLook() { }
        public UltraCalendarLook(IContainer container) : this() { container?.Add(this); }
        public ViewStyle ViewStyle { get; set; }
        public Appearance AppointmentAppearance { get; set; } = new Appearance();
        public Appearance DayAppearance { get; set; } = new Appearance();
        public Appearance HeaderAppearance { get; set; } = new Appearance();
        public Appearance WorkingHourTimeSlotAppearance { get; set; } = new Appearance();
        public Appearance NonWorkingHourTimeSlotAppearance { get; set; } = new Appearance();
        public Appearance OwnerHeaderAppearance { get; set; } = new Appearance();
        private readonly Dictionary<DateTime, DayLook> _dayLooks = new Dictionary<DateTime, DayLook>();
        public DayLook GetDayLook(DateTime date, bool create)
        {
            if (!_dayLooks.TryGetValue(date.Date, out var l) && create) _dayLooks[date.Date] = l = new DayLook(date.Date);
            return l;
        }
    }

    public enum ViewStyle { Standard, Office2003, Office2007, Office2010 }

    /// <summary>Base of the schedule views: shows the appointments of its dates as a list and raises the edit events.</summary>
    [ToolboxItem(false)]
    public class ControlWithActivityBase : UltraControlBase
    {
        private UltraCalendarInfo _info;
        private Owner _activeOwner;
        protected readonly ListBox List = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false };

        public ControlWithActivityBase()
        {
            Controls.Add(List);
            List.DoubleClick += (s, e) => { if (List.SelectedItem is Item i) OpenAppointment(i.Appointment); };
            List.SelectedIndexChanged += (s, e) =>
            {
                if (_info == null || !(List.SelectedItem is Item i)) return;
                _info.SelectedAppointments.Clear();
                _info.SelectedAppointments.Add(i.Appointment);
                if (i.Appointment.Owner != null) ActiveOwner = i.Appointment.Owner;
            };
            List.KeyDown += (s, e) => { if (e.KeyCode == Keys.Delete) DeleteSelected(); };
            List.MouseDown += (s, e) => OnMouseDown(e);
            List.MouseUp += (s, e) => OnMouseUp(e);
            List.MouseMove += (s, e) => OnMouseMove(e);
            // Both events always pass one element spanning the whole control, not the appointment
            // or header under the mouse as the library's views do.
            List.MouseEnter += (s, e) => MouseEnterElement?.Invoke(this, new UIElementEventArgs(new SimpleControlUIElement(this)));
            List.MouseLeave += (s, e) => MouseLeaveElement?.Invoke(this, new UIElementEventArgs(new SimpleControlUIElement(this)));
        }

        public UltraCalendarInfo CalendarInfo
        {
            get => _info;
            set
            {
                if (_info != null) _info.DataChanged -= InfoChanged;
                _info = value;
                if (_info != null) _info.DataChanged += InfoChanged;
                RefreshList();
            }
        }
        public UltraCalendarLook CalendarLook { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        /// <summary>
        /// OwnerDisplayStyle, ShowOwnerHeader, MaximumOwnersInView and Owner.Visible do not shape
        /// the list: every visible appointment of every owner shows in one list, whereas the
        /// library can lay owners out side by side.
        /// </summary>
        public OwnerDisplayStyle OwnerDisplayStyle { get; set; }
        /// <summary>
        /// AutoAppointmentDialog is never read: a double-click only raises BeforeAppointmentEdit
        /// and no dialog opens, unlike the library, which shows its appointment dialog unless the
        /// event is cancelled.
        /// </summary>
        public bool AutoAppointmentDialog { get; set; } = true;
        public DefaultableBoolean ShowClickToAddIndicator { get; set; }
        public DefaultableBoolean ShowOwnerHeader { get; set; }
        public bool UseAlternateSelectedDateRanges { get; set; }
        public int MaximumOwnersInView { get; set; }
        public Appointment ActiveAppointment => (List.SelectedItem as Item)?.Appointment;

        /// <summary>The owner whose appointments were last worked with.</summary>
        public Owner ActiveOwner
        {
            get => _activeOwner ?? _info?.Owners.FirstOrDefault(o => o.Visible) ?? _info?.Owners.UnassignedOwner;
            set
            {
                if (_activeOwner == value) return;
                var previous = _activeOwner;
                _activeOwner = value;
                OnActiveOwnerChanged(previous, value);
            }
        }
        protected virtual void OnActiveOwnerChanged(Owner previous, Owner owner) => AfterActiveOwnerChanged?.Invoke(this, new AfterActiveOwnerChangedEventArgs(previous, owner));

        public event BeforeAppointmentEditEventHandler BeforeAppointmentEdit;
        public event BeforeActivitiesDeletedEventHandler BeforeActivitiesDeleted;
        public event AfterActiveOwnerChangedEventHandler AfterActiveOwnerChanged;
        /// <summary>
        /// Nothing in this stub moves or resizes appointments, so these events fire only when a
        /// derived view calls RaiseResizing or RaiseDragging.
        /// </summary>
        public event AppointmentResizingEventHandler AppointmentResizing;
        public event AppointmentsDraggingEventHandler AppointmentsDragging;
        public event UIElementEventHandler MouseEnterElement;
        public event UIElementEventHandler MouseLeaveElement;

        /// <summary>Called for a double-clicked appointment: raises BeforeAppointmentEdit.</summary>
        protected internal virtual void OpenAppointment(Appointment appointment) => BeforeAppointmentEdit?.Invoke(this, new BeforeAppointmentEditEventArgs(appointment));
        /// <summary>
        /// DisplayPromptMsg is never read: unless a handler cancels, the selected appointments are
        /// removed at once with no prompt, whereas the library asks the user first.
        /// </summary>
        protected virtual void DeleteSelected()
        {
            if (_info == null || _info.SelectedAppointments.Count == 0) return;
            var e = new BeforeActivitiesDeletedEventArgs();
            BeforeActivitiesDeleted?.Invoke(this, e);
            if (e.Cancel) return;
            foreach (var a in _info.SelectedAppointments.ToList()) _info.Appointments.Remove(a);
        }

        /// <summary>The appointment listed at a point of the control, or null.</summary>
        public Appointment GetAppointmentFromPoint(Point point)
        {
            var p = List.PointToClient(PointToScreen(point));
            var i = List.IndexFromPoint(p);
            return i >= 0 && i < List.Items.Count ? (List.Items[i] as Item)?.Appointment : null;
        }
        public Appointment GetAppointmentFromPoint(int x, int y) => GetAppointmentFromPoint(new Point(x, y));
        public Appointment AppointmentFromPoint(Point point) => GetAppointmentFromPoint(point);
        public Owner GetOwnerFromPoint(Point point) => GetAppointmentFromPoint(point)?.Owner ?? ActiveOwner;
        public Owner OwnerFromPoint(Point point) => GetOwnerFromPoint(point);
        /// <summary>
        /// With no appointment row under the point, this falls back to the active day's date; the
        /// owner lookup likewise falls back to ActiveOwner.
        /// </summary>
        public DateTime? DateTimeFromPoint(Point point) => GetAppointmentFromPoint(point)?.StartDateTime ?? _info?.ActiveDay.Date;
        public Day GetDayFromPoint(Point point) => _info == null ? null : _info.GetDay(DateTimeFromPoint(point) ?? _info.ActiveDay.Date, true);
        public Day GetDayFromPoint(int x, int y) => GetDayFromPoint(new Point(x, y));
        public Holiday GetHolidayFromPoint(Point point) { var d = GetDayFromPoint(point); return d?.Holidays.FirstOrDefault(); }
        public Holiday GetHolidayFromPoint(int x, int y) => GetHolidayFromPoint(new Point(x, y));

        /// <summary>Raised by a move or resize of an appointment; false if a handler cancelled it.</summary>
        protected bool RaiseResizing(AppointmentResizingEventArgs e) { AppointmentResizing?.Invoke(this, e); return !e.Cancel; }
        protected bool RaiseDragging(AppointmentsDraggingEventArgs e) { AppointmentsDragging?.Invoke(this, e); return !e.Cancel; }

        /// <summary>The dates whose appointments this view lists.</summary>
        protected virtual IEnumerable<DateTime> VisibleDates
        {
            get
            {
                if (_info == null) return Enumerable.Empty<DateTime>();
                var dates = (UseAlternateSelectedDateRanges ? _info.AlternateSelectedDateRanges : _info.SelectedDateRanges).AllDates;
                return dates.Length > 0 ? dates : new[] { _info.ActiveDay.Date };
            }
        }
        private void InfoChanged(object sender, EventArgs e) => RefreshList();
        protected void RefreshList()
        {
            List.BeginUpdate();
            List.Items.Clear();
            if (_info != null)
            {
                var dates = VisibleDates.ToList();
                if (dates.Count > 0)
                {
                    var first = dates.Min();
                    var last = dates.Max().AddDays(1);
                    foreach (var a in _info.Appointments.Where(a => a.Visible && a.StartDateTime < last && a.EndDateTime >= first).OrderBy(a => a.StartDateTime))
                        List.Items.Add(new Item(a));
                }
            }
            List.EndUpdate();
        }
        private sealed class Item
        {
            public Item(Appointment a) { Appointment = a; }
            public Appointment Appointment { get; }
            public override string ToString() =>
                (Appointment.AllDayEvent ? Appointment.StartDateTime.ToShortDateString() : Appointment.StartDateTime.ToString("g"))
                + "  " + Appointment.Subject + (Appointment.Owner != null && !Appointment.Owner.IsUnassigned ? "  (" + Appointment.Owner.Name + ")" : "");
        }
    }

    public class UltraDayView : ControlWithActivityBase
    {
        public DayViewGroupingStyle GroupingStyle { get; set; }
        /// <summary>
        /// GroupingStyle and TimeSlotInterval are stored only; the list has no time slots or
        /// groups.
        /// </summary>
        public TimeSlotInterval TimeSlotInterval { get; set; }
        /// <summary>
        /// Deleting here raises only the base BeforeActivitiesDeleted, never
        /// BeforeAppointmentsDeleted; BeforeAppointmentEdited and the tooltip event are not raised
        /// either.
        /// </summary>
        public event BeforeAppointmentsDeletedEventHandler BeforeAppointmentsDeleted;
        public event BeforeAppointmentEditedEventHandler BeforeAppointmentEdited;
        public event BeforeAppointmentToolTipDisplayedEventHandler BeforeAppointmentToolTipDisplayed;
        public VisibleDaysCollection VisibleDays => new VisibleDaysCollection(VisibleDates.Select(d => new VisibleDay(CalendarInfo.GetDay(d, true))).ToList());
        /// <summary>The selected time: the selected appointment's span, or the start of the active day.</summary>
        public TimeSlotRange SelectedTimeSlotRange
        {
            get
            {
                var a = ActiveAppointment;
                if (a != null) return new TimeSlotRange(a.StartDateTime, a.EndDateTime);
                if (CalendarInfo == null) return null;
                // With no appointment selected this is a fixed half hour from 8:00 of the active
                // day, not a slot the user picked as in the library's day view.
                var d = CalendarInfo.ActiveDay.Date.AddHours(8);
                return new TimeSlotRange(d, d.AddMinutes(30));
            }
        }
        /// <summary>
        /// An empty body in this stub; the library's day view scrolls the time slot into view.
        /// </summary>
        public void EnsureTimeSlotVisible(DateTime time, bool scrollToTop) { }
        public TimeSlot GetTimeSlotFromPoint(Point point) { var d = DateTimeFromPoint(point); return d == null ? null : new TimeSlot(d.Value, d.Value.AddMinutes(30)); }
        public VisibleDay GetVisibleDayFromPoint(Point point) { var d = GetDayFromPoint(point); return d == null ? null : new VisibleDay(d); }
    }

    public class UltraMonthViewSingleBase : ControlWithActivityBase
    {
        private int _visibleWeeks = 4;
        public TipStyleActivity TipStyleActivity { get; set; }
        /// <summary>
        /// VisibleWeeks only refills the list here; the list still follows the selected dates,
        /// whereas the library's month view shows that many week rows.
        /// </summary>
        public int VisibleWeeks { get => _visibleWeeks; set { _visibleWeeks = value; RefreshList(); } }
        public void ResetVisibleWeeks() => VisibleWeeks = 4;
        public Day FirstVisibleDay => CalendarInfo?.GetWeek(VisibleDates.DefaultIfEmpty(DateTime.Today).Min()).FirstDay;
        public void ScrollDayIntoView(DateTime date) => ScrollDayIntoView(date, false);
        public void ScrollDayIntoView(DateTime date, bool activate)
        {
            if (CalendarInfo == null) return;
            // Nothing scrolls here: once BeforeScroll allows it, the day is activated if asked,
            // the list is refilled, and both events carry a delta of 0. The library's view brings
            // the day into view.
            var e = new BeforeScrollEventArgs(0);
            BeforeScroll?.Invoke(this, e);
            if (e.Cancel) return;
            if (activate) CalendarInfo.ActivateDay(date);
            RefreshList();
            AfterScroll?.Invoke(this, new AfterScrollEventArgs(0));
        }
        public event BeforeScrollEventHandler BeforeScroll;
        public event AfterScrollEventHandler AfterScroll;
        public event MoreActivityIndicatorClickedEventHandler MoreActivityIndicatorClicked;
    }

    public class UltraMonthViewSingle : UltraMonthViewSingleBase { }

    public class UltraWeekView : UltraMonthViewSingleBase { }

    public class UltraTimelineView : ControlWithActivityBase
    {
        private int _columnWidth;
        private TimelineViewInterval _primary = new DateInterval(1, DateIntervalUnits.Days);
        public TimelineViewHolidayVisibility HolidayVisibility { get; set; }
        public TimelineViewOwnerGroupingStyle OwnerGroupingStyle { get; set; }
        public TimelineViewDateNavigationButtonVisibility DateNavigationButtonVisibility { get; set; }
        public TimelineViewIntervalsCollection AdditionalIntervals { get; } = new TimelineViewIntervalsCollection();
        /// <summary>
        /// PrimaryInterval, ColumnWidth, AdditionalIntervals, SynchronizeWithActiveDay and the
        /// holiday and owner settings do not change the list, which the library's timeline lays out
        /// by them.
        /// </summary>
        public TimelineViewInterval PrimaryInterval { get => _primary; set { _primary = value; NotifyPropChange(TimelineViewPropertyIds.PrimaryInterval); } }
        public int ColumnWidth { get => _columnWidth; set { _columnWidth = value; NotifyPropChange(TimelineViewPropertyIds.ColumnWidth); } }
        public bool AutoAppointmentCreate { get; set; } = true;
        public DefaultableBoolean SynchronizeWithActiveDay { get; set; }
        public Appearance OwnerHeaderAppearance { get; set; } = new Appearance();
        public object OwnerHeaderTextOrientation { get; set; } // takes the core TextOrientationInfo
        public ScheduleDateTimeRange SelectedDateTimeRange
        {
            get
            {
                var a = ActiveAppointment;
                if (a != null) return new ScheduleDateTimeRange(a.StartDateTime, a.EndDateTime);
                return CalendarInfo == null ? null : new ScheduleDateTimeRange(CalendarInfo.ActiveDay.Date, CalendarInfo.ActiveDay.Date.AddDays(1).AddSeconds(-1));
            }
        }
        /// <summary>
        /// An empty body in this stub; the library's timeline scrolls the appointment into view.
        /// </summary>
        public void EnsureAppointmentVisible(Appointment appointment) { }
        protected override void OnActiveOwnerChanged(Owner previous, Owner owner)
        {
            base.OnActiveOwnerChanged(previous, owner);
            ActiveOwnerChanged?.Invoke(this, new ActiveOwnerChangedEventArgs(previous, owner));
        }
        /// <summary>
        /// Deleting here raises only the base BeforeActivitiesDeleted;
        /// SelectedAppointmentsDeleting, AppointmentEnteringEditMode, AppointmentToolTipDisplaying
        /// and VisibleDateTimeRangeChanged are never raised.
        /// </summary>
        public event SelectedAppointmentsDeletingHandler SelectedAppointmentsDeleting;
        public event AppointmentEnteringEditModeHandler AppointmentEnteringEditMode;
        public event ActiveOwnerChangedEventHandler ActiveOwnerChanged;
        public event AppointmentToolTipDisplayingEventHandler AppointmentToolTipDisplaying;
        public event VisibleDateTimeRangeChangedEventHandler VisibleDateTimeRangeChanged;
    }

    /// <summary>A day as an item of a calendar's selection.</summary>
    public class DaySelectableItemProxy : ISelectableItem
    {
        public DaySelectableItemProxy(Day day) { Day = day; }
        public Day Day { get; }
        public bool IsSelectable => true;
        public bool IsSelected => Day.Selected;
        public bool IsDraggable => false;
        public bool IsTabStop => false;
    }
    /// <summary>A week as an item of a calendar's selection.</summary>
    public class WeekSelectableItemProxy : ISelectableItem
    {
        public WeekSelectableItemProxy(Week week) { Week = week; }
        public Week Week { get; }
        public bool IsSelectable => true;
        public bool IsSelected => ((ISelectableItem)Week).IsSelected;
        public bool IsDraggable => false;
        public bool IsTabStop => false;
    }
    internal sealed class CalendarSelectionStrategy : ISelectionStrategy
    {
        public bool IsMultiSelect => true;
        public bool IsSingleSelect => false;
    }

    public class VisibleMonth
    {
        internal VisibleMonth(Month month) { Month = month; }
        public Month Month { get; }
    }
    public class VisibleMonthsCollection : ReadOnlyCollection<VisibleMonth> { internal VisibleMonthsCollection(IList<VisibleMonth> months) : base(months) { } }

    /// <summary>A month calendar that selects dates of its calendar info.</summary>
    public class UltraMonthViewMulti : UltraControlBase
    {
        private UltraCalendarInfo _info;
        protected readonly MonthCalendar Calendar = new MonthCalendar { Dock = DockStyle.Fill, MaxSelectionCount = 42 };
        private bool _syncing;
        public UltraMonthViewMulti()
        {
            Controls.Add(Calendar);
            Calendar.DateSelected += (s, e) =>
            {
                if (_info == null || _syncing) return;
                _syncing = true;
                // Each pick on the MonthCalendar replaces the whole selection (clearExisting is
                // true) and makes the first picked date active; _syncing keeps
                // InfoSelectionChanged from writing the range back.
                try { SelectedDateRanges.Add(e.Start, e.End, true); _info.ActiveDay = _info.GetDay(e.Start, true); }
                finally { _syncing = false; }
            };
            Calendar.DateChanged += (s, e) => VisibleMonthsChanged?.Invoke(this, EventArgs.Empty);
            Calendar.MouseDown += (s, e) => OnMouseDown(e);
            Calendar.MouseUp += (s, e) => OnMouseUp(e);
            CalendarInfo = new UltraCalendarInfo();
        }
        public UltraCalendarInfo CalendarInfo
        {
            get => _info;
            set
            {
                if (_info != null) { _info.AfterSelectedDateRangeChange -= InfoSelectionChanged; _info.AfterAlternateSelectedDateRangeChange -= InfoSelectionChanged; }
                _info = value;
                if (_info != null) { _info.AfterSelectedDateRangeChange += InfoSelectionChanged; _info.AfterAlternateSelectedDateRangeChange += InfoSelectionChanged; }
                InfoSelectionChanged(this, EventArgs.Empty);
            }
        }
        /// <summary>Shows the first selected range of the info on the calendar.</summary>
        private void InfoSelectionChanged(object sender, EventArgs e)
        {
            if (_info == null || _syncing) return;
            var r = SelectedDateRanges;
            if (r.Count == 0) return;
            _syncing = true;
            // The MonthCalendar holds one range, so several selected ranges show as a single span
            // from the first range's start to the last range's end, covering any gap; the
            // library's calendar marks each range on its own.
            try { Calendar.SelectionRange = new SelectionRange(r[0].StartDate, r[r.Count - 1].EndDate); }
            finally { _syncing = false; }
        }
        public UltraCalendarLook CalendarLook { get; set; }
        public bool UseAlternateSelectedDateRanges { get; set; }
        public Size MonthPadding { get; set; }
        /// <summary>Moves the shown months by a number of months.</summary>
        public new void Scroll(int months)
        {
            var first = Calendar.GetDisplayRange(true).Start.AddMonths(months);
            var target = _info.GetMonth(first);
            var e = new BeforeMonthScrollEventArgs(target);
            BeforeMonthScroll?.Invoke(this, e);
            if (e.Cancel) return;
            Calendar.SetDate(new DateTime(first.Year, first.Month, 1));
            VisibleMonthsChanged?.Invoke(this, EventArgs.Empty);
        }
        public SelectedDateRanges SelectedDateRanges => UseAlternateSelectedDateRanges ? _info.AlternateSelectedDateRanges : _info.SelectedDateRanges;
        protected Control MonthCalendarControl => Calendar;
        protected ISelectionStrategy SelectionStrategy { get; } = new CalendarSelectionStrategy();
        /// <summary>An element over the month calendar.</summary>
        protected UIElement CalendarControlUIElement() => new SimpleControlUIElement(Calendar) { Rect = Calendar.ClientRectangle };
        /// <summary>The day under (or nearest to) a point of the control.</summary>
        protected ISelectableItem DayNearestPoint(Point point, UIElement element, ISelectableItem pivot)
        {
            var hit = Calendar.HitTest(Calendar.PointToClient(PointToScreen(point)));
            // No nearest day is searched for: when the hit test gives no date, the pivot comes
            // back unchanged.
            return hit.Time == DateTime.MinValue ? pivot : _info.GetDay(hit.Time, true);
        }
        /// <summary>The week under (or nearest to) a point of the control.</summary>
        protected ISelectableItem WeekNearestPoint(Point point, UIElement element)
        {
            var hit = Calendar.HitTest(Calendar.PointToClient(PointToScreen(point)));
            return hit.Time == DateTime.MinValue ? null : _info.GetWeek(hit.Time);
        }
        /// <summary>The months the calendar shows.</summary>
        public VisibleMonthsCollection VisibleMonths
        {
            get
            {
                var range = Calendar.GetDisplayRange(true);
                var list = new List<VisibleMonth>();
                for (var d = new DateTime(range.Start.Year, range.Start.Month, 1); d <= range.End; d = d.AddMonths(1)) list.Add(new VisibleMonth(_info.GetMonth(d)));
                return new VisibleMonthsCollection(list);
            }
        }
        public Month FirstMonth
        {
            get => VisibleMonths.Count > 0 ? VisibleMonths[0].Month : _info.GetMonth(DateTime.Today);
            // Setting FirstMonth only scrolls when the month is out of view, through
            // MonthCalendar.SetDate, so the month need not become the first one shown as it does
            // in the library.
            set { if (value != null) EnsureVisible(value); }
        }
        /// <summary>The month under a point of the control, or null.</summary>
        public Month GetMonthFromPoint(int x, int y)
        {
            var hit = Calendar.HitTest(Calendar.PointToClient(PointToScreen(new Point(x, y))));
            return hit.HitArea == MonthCalendar.HitArea.Nowhere ? null : _info.GetMonth(hit.Time);
        }
        public Day GetDayFromPoint(int x, int y)
        {
            var hit = Calendar.HitTest(Calendar.PointToClient(PointToScreen(new Point(x, y))));
            return hit.HitArea == MonthCalendar.HitArea.Date || hit.HitArea == MonthCalendar.HitArea.PrevMonthDate || hit.HitArea == MonthCalendar.HitArea.NextMonthDate ? _info.GetDay(hit.Time, true) : null;
        }
        public event BeforeMonthScrollEventHandler BeforeMonthScroll;
        public event EventHandler VisibleMonthsChanged;
        /// <summary>Scrolls the calendar so the month shows.</summary>
        public void EnsureVisible(Month month)
        {
            if (month == null) return;
            var first = new DateTime(month.Year.YearNumber, month.MonthNumber, 1);
            var shown = Calendar.GetDisplayRange(true);
            if (first >= shown.Start && first <= shown.End) return;
            var e = new BeforeMonthScrollEventArgs(month);
            BeforeMonthScroll?.Invoke(this, e);
            if (e.Cancel) return;
            Calendar.SetDate(first);
            VisibleMonthsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace Infragistics.Win.UltraWinSchedule.CalendarCombo
{
    public enum DateButtonType { Today, Custom, None }

    /// <summary>A button under the drop-down calendar; Today by default.</summary>
    public class DateButton
    {
        public DateButton() { }
        public string Caption { get; set; }
        public string Key { get; set; }
        public DateButtonType Type { get; set; }
        public DateTime Date { get; set; }
    }

    public class DateButtonsCollection : Collection<DateButton>
    {
        public void AddRange(DateButton[] buttons) { foreach (var b in buttons) Add(b); }
    }

    public enum CalendarComboEventIds { RequestOnValidating, ValueChanged, BeforeDropDown, AfterCloseUp }

    public class CalendarComboEventManager
    {
        private readonly HashSet<CalendarComboEventIds> _disabled = new HashSet<CalendarComboEventIds>();
        public void SetEnabled(CalendarComboEventIds id, bool enabled) { if (enabled) _disabled.Remove(id); else _disabled.Add(id); }
        public bool IsEnabled(CalendarComboEventIds id) => !_disabled.Contains(id);
    }
}




