// Missing class of this part (the base of StaffCalendarView and ClientCalendarView), written from the
// overrides in this part and from its callers in 044 (CalendarBaseScreen and the staff/client screens).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    /// <summary>
    /// A calendar with its option pane on the left (month navigator and item kinds) and the day, week,
    /// month and timeline views on the right. Derived views add owners and their own menu entries.
    /// </summary>
    public class CalendarBaseView : UserControl, ITranslator
    {
        /// <summary>
        /// Hosts the day, week, month and timeline views. The four forwarding events below hand
        /// their handlers straight to it, so it must exist before anyone subscribes; it is created
        /// in the constructor for that reason.
        /// </summary>
        protected CalendarWithMultipleViewsControl multipleViewsControl;
        /// <summary>
        /// The single data store shared by all views and the option pane; appointments, holidays
        /// and owners added here appear in every view at once.
        /// </summary>
        protected UltraCalendarInfo calendarUltraCalendarInfo;
        protected UltraCalendarLook calendarUltraCalendarLook;
        protected Panel headerPanel;
        protected Panel panel1;
        protected TimelineIntervalControl timelineIntervalControl;
        /// <summary>
        /// Filled on first read of Items and not rebuilt afterwards, so changes to CalendarSettings
        /// made later do not change the list.
        /// </summary>
        protected AppointmentTypeOption[] calendarItemCategories;
        private OutlookCalendarPane _outlookCalendarPane;
        private Splitter _splitter;
        /// <summary>
        /// Null until the first read of CalendarSettings or until the hosting screen assigns it.
        /// </summary>
        private CalendarSettings _calendarSettings;

        /// <summary>
        /// Handlers are expected to call GetCalendarPaneSelections and reload; raised for month
        /// navigation, date type changes, option clicks and, while subscribed, date range header
        /// changes.
        /// </summary>
        public event EventHandler CalendarPaneSelectionsChanged;
        public event EventHandler HolidayClicked;
        public event EventHandler<ScheduleItemClickArgs> ScheduleItemClicked;
        /// <summary>
        /// Raised only when the user clears an option and at least one handler is attached; setting
        /// Cancel puts the option back.
        /// </summary>
        public event EventHandler<CancelableEventArgs> CalendarOptionUnselected;
        public event EventHandler<ScheduleEntryAppointmentChangingArgs> ItemChanging;
        public event EventHandler<ScheduleItemType> ScheduleItemAddClick;
        /// <summary>
        /// These events keep no delegate of their own: add and remove go straight to the inner
        /// control's event, so that control does the raising.
        /// </summary>
        public event EventHandler<CalendarMenuItemOptionChangedArgs> CalendarMenuItemOptionChanged
        {
            add { multipleViewsControl.CalendarMenuItemOptionChanged += value; }
            remove { multipleViewsControl.CalendarMenuItemOptionChanged -= value; }
        }
        public event EventHandler<ScheduleItemDeleteClickMultipleArgs> ScheduleItemDeleteMultipleClick
        {
            add { multipleViewsControl.ScheduleItemDeleteMultipleClick += value; }
            remove { multipleViewsControl.ScheduleItemDeleteMultipleClick -= value; }
        }
        public event EventHandler<ScheduleItemClickArgs> EditTasksProjectClick
        {
            add { multipleViewsControl.EditTasksProjectClick += value; }
            remove { multipleViewsControl.EditTasksProjectClick -= value; }
        }
        public event EventHandler DateRangeHeaderTextChanged
        {
            add { multipleViewsControl.DateRangeHeaderTextChanged += value; }
            remove { multipleViewsControl.DateRangeHeaderTextChanged -= value; }
        }

        public CalendarBaseView()
        {
            calendarUltraCalendarInfo = new UltraCalendarInfo();
            calendarUltraCalendarLook = new UltraCalendarLook();
            _outlookCalendarPane = new OutlookCalendarPane { Dock = DockStyle.Left, Width = 180 };
            _splitter = new Splitter { Dock = DockStyle.Left };
            multipleViewsControl = new CalendarWithMultipleViewsControl { Dock = DockStyle.Fill };
            headerPanel = new Panel { Dock = DockStyle.Top, Height = 32 };
            panel1 = new Panel { Dock = DockStyle.Left, Width = 213 };
            timelineIntervalControl = new TimelineIntervalControl { Dock = DockStyle.Right, UltraTimeLine = multipleViewsControl.UltraTimelineView };
            // Docking follows reverse order of addition, so the pane added last takes the left
            // edge, the splitter sits right of it and the right panel fills the rest; inside it
            // the header docks to the top before the views fill below.
            SuspendLayout();
            headerPanel.Controls.Add(timelineIntervalControl);
            headerPanel.Controls.Add(panel1);
            var right = new Panel { Dock = DockStyle.Fill };
            right.Controls.Add(multipleViewsControl);
            right.Controls.Add(headerPanel);
            Controls.Add(right);
            Controls.Add(_splitter);
            Controls.Add(_outlookCalendarPane);
            // The option pane and the views get the same info and look objects, so the month
            // navigator and the views show one shared set of data.
            multipleViewsControl.SetInfoAndLook(calendarUltraCalendarInfo, calendarUltraCalendarLook);
            _outlookCalendarPane.CalendarInfo = calendarUltraCalendarInfo;
            _outlookCalendarPane.CalendarLook = calendarUltraCalendarLook;
            ResumeLayout(false);

            _outlookCalendarPane.AppointmentTypeOptionClicked += OutlookCalendarPaneAppointmentTypeOptionClicked;
            _outlookCalendarPane.VisibleMonthsChanged += (s, e) => OnCalendarPaneSelectionsChanged();
            // Picking a day or a week in the navigator switches the right side to that view.
            _outlookCalendarPane.DaySelected += (s, e) => multipleViewsControl.ShowDayView();
            _outlookCalendarPane.WeekSelected += (s, e) => multipleViewsControl.ShowWeekView();
            _outlookCalendarPane.ScheduleItemDateTypeChanged += OutlookCalendarPaneScheduleItemDateTypeChanged;
            // Lets a derived view add its own entries to the context menu.
            multipleViewsControl.ContextMenuOpened += (s, menu) => ContextMenuOpened(menu);
        }

        /// <summary>The item kinds this calendar can show; derived views build them from the settings.</summary>
        protected internal virtual IEnumerable<AppointmentTypeOption> Items
        {
            get
            {
                // Built from the settings on first read, which is also the first point where
                // CalendarSettings is created from the client settings.
                if (calendarItemCategories == null)
                    calendarItemCategories = CalendarUtils.CalenderAppointmentTypes(CalendarSettings, false);
                return calendarItemCategories;
            }
        }

        public CalendarWithMultipleViewsControl CalendarWithMultipleViewsControl => multipleViewsControl;

        protected OutlookCalendarPane OutlookCalendarPane => _outlookCalendarPane;

        protected UltraDayView CalendarUltraDayView => multipleViewsControl.UltraDayView;
        protected UltraWeekView CalendarUltraWeekView => multipleViewsControl.UltraWeekView;
        protected UltraMonthViewSingle CalendarUltraMonthViewSingle => multipleViewsControl.UltraMonthViewSingle;
        protected UltraTimelineView CalendarUltraTimelineView => multipleViewsControl.UltraTimelineView;

        public ScreenSettings ScreenSettings { get; set; }

        public CommonStringKeyValueSettings Settings { get; set; }

        /// <summary>The calendar settings of the current user for this view, created on first use unless the hosting screen sets them.</summary>
        public CalendarSettings CalendarSettings
        {
            get
            {
                if (_calendarSettings == null)
                {
                    // Key example: a ClientCalendarView with no ScreenSettings uses
                    // "ClientCalendarView". Because the result is cached, setting ScreenSettings
                    // after the first read does not change which settings are used.
                    var key = ScreenSettings?.Key ?? GetType().Name;
                    var staffSettings = ClientSettings.Instance.CurrentStaffSettings;
                    _calendarSettings = staffSettings.CalendarSettingsCollection[key];
                    // A new entry is added to the staff collection, so the next view opened with
                    // the same key finds and shares this object.
                    if (_calendarSettings == null)
                    {
                        _calendarSettings = new CalendarSettings { Key = key };
                        staffSettings.CalendarSettingsCollection.Add(_calendarSettings);
                    }
                }
                return _calendarSettings;
            }
            // The screen that hosts the view hands it the settings it keeps for itself.
            set { _calendarSettings = value; }
        }

        public ScheduleItemDescriptionFormatType ScheduleItemDescriptionFormatType => multipleViewsControl.ScheduleItemDescriptionFormatType;

        public bool StatusIndicatorVisible
        {
            get => multipleViewsControl.StatusIndicatorVisible;
            set => multipleViewsControl.StatusIndicatorVisible = value;
        }

        /// <summary>The current date range (the visible months with two weeks either side), the
        /// selected item kinds and the date type.</summary>
        public CalendarPaneSelections GetCalendarPaneSelections()
        {
            // The selected options are copied into a list at call time, so later clicks do not
            // change a selection already handed out; no data service is attached here.
            return new CalendarPaneSelections(null, _outlookCalendarPane.VisibleStartMinusTwoWeeksLocalTime,
                _outlookCalendarPane.VisibleEndDatePlusTwoWeeksLocalTime, Items.Where(x => x.Selected).ToList(), _outlookCalendarPane.DateType);
        }

        public string GetDateRangeHeaderText() => multipleViewsControl.GetDateRangeHeaderText(calendarUltraCalendarInfo);

        public void AddAppointment(object appointment)
        {
            // Objects that are not appointments are ignored without error.
            if (appointment is Appointment a)
                calendarUltraCalendarInfo.Appointments.Add(a);
        }

        public void RemoveAllAppointments() => calendarUltraCalendarInfo.Appointments.Clear();

        public void RemoveAllAppointments(int scheduleItemKey) => CalendarUtils.RemoveScheduleItemAppointments(calendarUltraCalendarInfo, scheduleItemKey);

        public void RemoveScheduleItemTargetAppointment(int scheduleItemKey) => CalendarUtils.RemoveScheduleItemAppointments(calendarUltraCalendarInfo, scheduleItemKey);

        public void RemoveScheduleItemScheduledAppointment(int scheduleEntryKey, string ownerKey) =>
            CalendarUtils.RemoveScheduleItemScheduledAppointment(calendarUltraCalendarInfo, scheduleEntryKey, ownerKey);

        public void ClearAndAddHolidays(DataTable holidaysTable) => CalendarUtils.ClearAndAddHolidays(calendarUltraCalendarInfo, holidaysTable);

        public void SetUnassignedOwnerName(string name) => calendarUltraCalendarInfo.Owners.UnassignedOwner.Name = name;

        /// <summary>
        /// Returns null when no option has that type.
        /// </summary>
        public ScheduleItemAppointmentTypeOption ScheduleItemTypeToScheduleItemAppointmentTypeOption(ScheduleItemType scheduleItemType) =>
            Items.OfType<ScheduleItemAppointmentTypeOption>().FirstOrDefault(x => x.Type == scheduleItemType);

        public void ShowDayView() => multipleViewsControl.ShowDayView();
        public void ShowWeekView() => multipleViewsControl.ShowWeekView();
        public void ShowMonthView() => multipleViewsControl.ShowMonthView();
        public void ShowTimelineView() => multipleViewsControl.ShowTimelineView();

        public void ChangeCalendarViewControl(CalendarMenuItemOption calendarMenuItemOption) =>
            multipleViewsControl.ChangeCalendarViewControl(calendarMenuItemOption);

        /// <summary>Shows the view saved in the settings and the option pane as last left.</summary>
        public void RestoreClientSettings(CalendarMenuItemOption calendarMenuItemOption)
        {
            // The pane is restored from the settings first, then the saved view is shown.
            _outlookCalendarPane.SetAndRestoreClientSettings(CalendarSettings);
            multipleViewsControl.ChangeCalendarViewControl(calendarMenuItemOption);
        }

        /// <summary>
        /// Stops date range changes from triggering reloads while the screen is not shown.
        /// </summary>
        public void OnScreenChangeEventSubscription() => multipleViewsControl.DateRangeHeaderTextChanged -= MultipleViewsControlDateRangeChanged;

        public void OnShowScreenEventSubscription()
        {
            // Removing before adding keeps exactly one subscription; without it every show would
            // add another handler and each date change would reload several times.
            multipleViewsControl.DateRangeHeaderTextChanged -= MultipleViewsControlDateRangeChanged;
            multipleViewsControl.DateRangeHeaderTextChanged += MultipleViewsControlDateRangeChanged;
        }

        private void MultipleViewsControlDateRangeChanged(object sender, EventArgs e) => OnCalendarPaneSelectionsChanged();

        public virtual void PerformTranslation()
        {
            _outlookCalendarPane.PerformTranslation();
            multipleViewsControl.PerformTranslation();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Skipped in the designer, where reading Items would reach the current user's client
            // settings.
            if (!DesignMode && !ZenlelixEnvironment.InVisualStudio)
                _outlookCalendarPane.DrawItems(Items);
        }

        /// <summary>
        /// Empty hook; derived views override it to change the menu before it appears.
        /// </summary>
        protected virtual void ContextMenuOpened(ContextMenuStrip contextMenuStrip)
        {
        }

        protected virtual void OutlookCalendarPaneScheduleItemDateTypeChanged(object sender, EventArgs e) => OnCalendarPaneSelectionsChanged();

        /// <summary>A click on an empty place of a calendar control.</summary>
        protected internal virtual void CalendarControlClicked(DateTime? date)
        {
        }

        protected virtual void ScheduleControlAreaClicked(DateTime? date)
        {
        }

        /// <summary>Opens a schedule item appointment: tells the screen, which opens its form.</summary>
        protected internal virtual void OpenAppointment(Appointment appointment)
        {
            // Only schedule item appointments raise ScheduleItemClicked; Outlook items and any
            // other appointments do nothing here.
            if (appointment is ScheduleItemAppointment item)
                ScheduleItemClicked?.Invoke(this, new ScheduleItemClickArgs(item.ScheduleItemKey, item.ScheduleEntryKey, item.ScheduleItemType, item.ScheduleItemDateType, item.OwnerKey));
        }

        protected void OnHolidayClicked() => HolidayClicked?.Invoke(this, EventArgs.Empty);

        protected void OnItemChanging(ScheduleEntryAppointmentChangingArgs e) => ItemChanging?.Invoke(this, e);

        protected void OnScheduleItemAddClick(ScheduleItemType type) => ScheduleItemAddClick?.Invoke(this, type);

        private void OnCalendarPaneSelectionsChanged() => CalendarPaneSelectionsChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Ticking an option skips the question; clearing one asks the handlers first and, if
        /// refused, keeps the settings unchanged and raises no reload.
        /// </summary>
        private void OutlookCalendarPaneAppointmentTypeOptionClicked(object sender, AppointmentTypeOptionClickedEventArgs e)
        {
            // An option may not be unselected while the screen is loading; the screen cancels it.
            if (!e.TypeOption.Selected && CalendarOptionUnselected != null)
            {
                var args = new CancelableEventArgs();
                CalendarOptionUnselected(this, args);
                if (args.Cancel)
                {
                    // The pane already shows the box cleared, so it is redrawn after the option is
                    // selected again.
                    e.TypeOption.Selected = true;
                    _outlookCalendarPane.DrawItems(Items);
                    return;
                }
            }
            // The choice is stored before the reload is requested, so the saved settings agree
            // with what is loaded.
            e.TypeOption.UpdateCalendarSettings(CalendarSettings);
            OnCalendarPaneSelectionsChanged();
        }
    }
}
