using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Timer = System.Windows.Forms.Timer;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.KernelStackSpaceProtection;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using JetBrains.Annotations;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Office.Outlook;
using static TelveTro.Common.ResourceLoader;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule;
using Day = Infragistics.Win.UltraWinSchedule.Day;
using VistaStyleTaskDialog = TelveTro.Common.Controls.VistaStyleTaskDialog;
using Infragistics.Win.UltraWinToolTip;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    /// <summary>
    /// Base control for the staff scheduling screens. A derived class must override
    /// ClientSettingsKey, and should override GetStaffData and ScheduleItemDescriptionFormatType,
    /// or the calendar never shows staff or appointments.
    /// </summary>
    public class ScheduleBaseView : UserControl, ITranslator, IAddOnTheFlyData
    {
        /// <summary>
        /// Watches Outlook folders for the calendar. It is created only by the data-service
        /// constructor and is registered and unregistered through the public methods below. Dispose
        /// disposes it.
        /// </summary>
        private readonly OutlookFolderListener _outlookFolderListener;
        private readonly IDataService _dataService;
        /// <summary>
        /// Created on first access of the Settings property and keyed by ClientSettingsKey.
        /// Creating it also builds _dockSettings and restores the dock layout.
        /// </summary>
        private CommonStringKeyValueSettings _settings;
        /// <summary>
        /// Stays null until Settings is first read. The dock-change handlers that save through it
        /// are attached only at that point.
        /// </summary>
        private DockSettings _dockSettings;

        private readonly StaffSelectionModel _staffSelectionModel;
        /// <summary>
        /// Data source for the calendar owners; each row becomes one owner whose key is staff_KEY.
        /// Rows.Find is called on it with staff keys, and DataTable.Rows.Find throws if the table
        /// has no primary key, so its schema must key on staff_KEY.
        /// </summary>
        private readonly DataTable _staffDataTable;
        private readonly StaffDataLoader _staffDataLoader;
        /// <summary>
        /// Held only so that it can be exposed through ReadQueue. Nothing in this class queues work
        /// on it.
        /// </summary>
        private readonly BackgroundTaskQueue _readQueue;

        /// <summary>
        /// The only appointment loader. StartBackgroundWorker never runs it twice at once: a
        /// request made while it is busy cancels the current run and sets _refreshAgain.
        /// </summary>
        private readonly BackgroundWorker _operation = new BackgroundWorker();
        /// <summary>
        /// Cache, by staff key, of whether that staff member's email belongs to an Exchange user.
        /// Entries are only ever added, and the worker reads this map while loading.
        /// </summary>
        private readonly Dictionary<int, bool> _mapOfStaffAndIsExchangeUser = new Dictionary<int, bool>();
        /// <summary>
        /// Debounce timer for reloading. ResetTimer restarts it, and TimerTick stops it before
        /// loading, so it fires at most once per quiet period.
        /// </summary>
        private readonly Timer _timer = new Timer();

        /// <summary>
        /// Set when a load is requested while the worker is busy. The completion handler reads it
        /// after a cancelled run and starts a fresh load.
        /// </summary>
        private bool _refreshAgain;
        /// <summary>
        /// One-shot flag that both StaffKeysFromClientSettings and RestoreOwnerAfterAction test and
        /// clear. Whichever of them runs first uses the first-time branch, and the other sees
        /// false.
        /// </summary>
        private bool _firstTimeIn = true;
        private CalendarSettings _calendarSettings;
        private ScreenSettings _screenSettings;
        private readonly UltraToolTipManager _toolTipManager;
        /// <summary>
        /// Captured in OnLoad. When Shift was held, the first access of Settings skips restoring
        /// the saved dock layout.
        /// </summary>
        private bool _shiftKeyDown;

        /// <summary>
        /// While its Value is true, UpdateSelectedAppointmentAppearances only recolours
        /// appointments and does not scroll the calendar.
        /// </summary>
        private DynamicallyBindable<bool> _changingActiveRowInGrid = new DynamicallyBindable<bool>(false);

        /// <summary>
        /// Lazy cache behind Items. It is built once from _calendarSettings and never rebuilt, so
        /// each option object keeps its own Selected state afterwards.
        /// </summary>
        private AppointmentTypeOption[] calendarItemCategories;

        private System.ComponentModel.IContainer components;
        protected KernelStackSpaceProtectionPanel panel1;
        protected System.Windows.Forms.Panel panel2;
        protected KernelStackSpaceProtectionPanel panel3;
        protected Infragistics.Win.UltraWinDock.UltraDockManager ultraDockManager1;
        protected Infragistics.Win.UltraWinDock.AutoHideControl _scheduleBaseViewAutoHideControl;
        protected Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea2;
        protected Infragistics.Win.UltraWinDock.DockableWindow dockableWindow2;
        protected Infragistics.Win.UltraWinDock.WindowDockingArea windowDockingArea1;
        protected Infragistics.Win.UltraWinDock.DockableWindow dockableWindow1;
        protected Infragistics.Win.UltraWinDock.UnpinnedTabArea _scheduleBaseViewUnpinnedTabAreaBottom;
        protected Infragistics.Win.UltraWinDock.UnpinnedTabArea _scheduleBaseViewUnpinnedTabAreaTop;
        protected Infragistics.Win.UltraWinDock.UnpinnedTabArea _scheduleBaseViewUnpinnedTabAreaRight;
        protected Infragistics.Win.UltraWinDock.UnpinnedTabArea _scheduleBaseViewUnpinnedTabAreaLeft;
        private OutlookCalendarPane _outlookCalendarPane;
        private UltraCalendarInfo ultraCalendarInfo1;
        private UltraCalendarLook ultraCalendarLook1;

        /// <summary>
        /// Raised by OnHolidayClicked, which is passed as the holiday callback to the double-click
        /// handler in CalendarViewDoubleClick.
        /// </summary>
        [NotNull]
        internal event EventHandler HolidayClicked;
        /// <summary>
        /// Raised when the view changes through the date pane or through the multi-view control.
        /// SaveToolBarKey has already stored the new view by the time it fires.
        /// </summary>
        public event EventHandler<CalendarMenuItemOptionChangedArgs> CalendarMenuItemOptionChanged;

        /// <summary>
        /// Runtime constructor. It chains to the parameterless constructor first, so the controls
        /// and the owner bindings already exist before services and settings are attached here.
        /// </summary>
        public ScheduleBaseView(IDataService dataService, BackgroundTaskQueue readQueue)
            : this()
        {
            // Tooltips are not shown on hover. ShowAppointmentToolTip attaches tooltip info to a
            // control and shows it explicitly, and these zero delay values apply to that explicit
            // display.
            _toolTipManager = new UltraToolTipManager
                                  {
                                      ContainingControl = this,
                                      InitialDelay = 0,
                                      AutoPopDelay = 0,
                                      Enabled = true
                                  };
            _readQueue = readQueue;
            _staffDataLoader = new StaffDataLoader(dataService);

            _staffSelectionModel = new StaffSelectionModel(dataService);

            _dataService = dataService;

            // InitializeClientSettings reads the virtual ClientSettingsKey. Because that call
            // happens during base construction, a derived override runs before the derived
            // constructor body, so it must not depend on fields that constructor sets.
            if (!DesignMode && !ZenlelixEnvironment.InVisualStudio)
            {
                InitializeClientSettings();

                // This to is work around for a bug where the dock manager's captions change on other screens.
                var a = new Infragistics.Win.Appearance { FontData = { SizeInPoints = 10f } };
                ultraDockManager1.DefaultPaneSettings.CaptionAppearance = a;
            }

            // Hides the unassigned owner so that only bound staff rows appear as columns.
            // DefaultActiveOwner also skips unassigned owners.
            CalendarInfo.Owners.UnassignedOwner.Visible = false;

            // Needs CalendarInfo, which exists only after InitializeComponent has run in the
            // chained constructor.
            _outlookFolderListener = new OutlookFolderListener(this, CalendarInfo);

            // The progress, completion and DoWork handlers are attached to this instance, and
            // StartBackgroundWorker runs this instance.
            _operation = new BackgroundWorker();
            _operation.WorkerReportsProgress = true;
            _operation.WorkerSupportsCancellation = true;
            _operation.ProgressChanged += OperationProgressChanged;
            _operation.RunWorkerCompleted += OperationRunWorkerCompleted;
            _operation.DoWork += OperationDoWork;
            _timer.Tick += TimerTick;

            // Debounce delay in milliseconds, read from the config key and defaulting to 500. For
            // example, three category clicks 200 ms apart cause a single load 500 ms after the
            // last click.
            _timer.Interval = AppConfigFile.GetKeyData("StaffCalendarDelayMilliSeconds", 500);

            CalendarLook.AppointmentAppearance.FontData.Bold = DefaultableBoolean.False;
        }

        /// <summary>
        /// Finds or creates this screen's calendar and screen settings in the current staff
        /// member's client settings, keyed by ClientSettingsKey. New entries are added to their
        /// collections so that later changes are kept with the staff settings. It must run before
        /// anything reads _calendarSettings, which StaffKeysFromClientSettings, Items and OnLoad
        /// all do.
        /// </summary>
        protected void InitializeClientSettings()
        {
            if (!DesignMode && !ZenlelixEnvironment.InVisualStudio)
            {
                var keyCalendar = ClientSettingsKey;
                var staffSettings = ClientSettings.Instance.CurrentStaffSettings;
                _calendarSettings = staffSettings.CalendarSettingsCollection[keyCalendar];
                _screenSettings = staffSettings.ScreenSettingsCollection[keyCalendar];
                if (_screenSettings == null)
                {
                    _screenSettings = new ScreenSettings {Key = keyCalendar};
                    // Guards the new object in case the ScreenSettings constructor leaves Strings
                    // null.
                    if (_screenSettings.Strings == null)
                    {
                        _screenSettings.Strings = new StringKeyValueSettingsCollection();
                    }
                    staffSettings.ScreenSettingsCollection.Add(_screenSettings);
                }
                if (_calendarSettings == null)
                {
                    _calendarSettings = new CalendarSettings {Key = keyCalendar};
                     // The default checkbox state of new calendar settings depends on whether the
                     // license enables project management and staff management.
                     CalendarUtils.SetCalendarSettingsCheckBoxDefaults(_calendarSettings, _dataService.License.IsProjectManagementEnabled, _dataService.License.IsStaffManagementEnabled);
                    staffSettings.CalendarSettingsCollection.Add(_calendarSettings);
                }
                // StaffKeysFromClientSettings and the owner-deleted handler read this collection
                // without a null check, so an empty one is created here.
                if (_calendarSettings.SharedCalendarStaffKeySelectedCollection == null)
                {
                    _calendarSettings.SharedCalendarStaffKeySelectedCollection = new SharedCalendarStaffKeyCollection();
                }
            }
        }

        /// <summary>
        /// Returns the first owner, in collection order, that is not the unassigned owner, or null
        /// when there are none. RestoreOwnerAfterAction falls back to it when no remembered owner
        /// key still exists.
        /// </summary>
        [CanBeNull]
        internal Owner DefaultActiveOwner
        {
            get
            {
                if (CalendarInfo.Owners.Count > 0)
                {
                    var cnt = CalendarInfo.Owners.Count;
                    for (var i = 0; i < cnt; i++)
                    {
                        var owner = CalendarInfo.Owners[i];
                        if (!owner.IsUnassigned)
                        {
                            return owner;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Also used by the designer. Inside Visual Studio it returns before any data binding, so
        /// _staffDataTable stays null there.
        /// </summary>
        public ScheduleBaseView()
        {
            InitializeComponent();

            if (ZenlelixEnvironment.InVisualStudio) // Needed to prevent setting the data sources.
            {
                return;
            }

            // A selection change is reported to AppointmentSelected through this handler.
            CalendarInfo.AfterSelectedAppointmentsChange += CalendarInfo_AfterSelectedAppointmentsChange;

            // The owner collection is bound to this table below, so later merges and deletions in
            // _staffDataTable add and remove calendar columns.
            _staffDataTable = StaffDataLoader.StaffDataTableWithSchema;

            OutlookCalendarPane.DefaultDateType = ScheduleItemDateType.Target;

            OutlookCalendarPane.AppointmentTypeOptionClicked += OutlookCalendarPane_AppointmentTypeOptionClicked;

            // Owner keys come from staff_KEY, so an owner's Key is the staff key as a string.
            // Other methods look owners up with the invariant-culture string of the key. Headers
            // show descriptionWithHours, which RefreshStaffAvailableHours keeps current, and the
            // Selected column controls whether an owner is visible.
            CalendarInfo.DataBindingsForOwners.BindingContextControl = this;
            CalendarInfo.DataBindingsForOwners.EmailAddressMember = ContactEmailEntity.Email;
            CalendarInfo.DataBindingsForOwners.KeyMember = "staff_KEY";
            CalendarInfo.DataBindingsForOwners.NameMember = "descriptionWithHours";
            CalendarInfo.DataBindingsForOwners.VisibleMember = "Selected";
            CalendarInfo.DataBindingsForOwners.DataSource = _staffDataTable;
            OutlookCalendarPane.ShowDatesRadioButtons = false;
        }

        #region Public Functions & Properties

        /// <summary>
        /// Create new Outlook appointment, used by ribbon bar or context menu.
        /// </summary>
        public void CreateNewOutlookAppointmentDialog()
        {
            try
            {
                var dt = SelectedDate();
                if (dt.HasValue)
                {
                    Appointments.CreateNewItem(dt.Value);
                }
                else
                {
                    Appointments.CreateNewItem();
                }
            }
            catch (OutlookComWrapperException oc)
            {
                OutlookErrorForm.Show(this, oc);
            }
        }

        /// <summary>
        /// Create new Outlook task, used by ribbon bar or context menu.
        /// </summary>
        public void CreateNewOutlookTasksDialog()
        {
            // Outlook wrapper failures are shown in the Outlook error dialog with this control as
            // owner.
            try
            {
                Tasks.CreateNewItem();
            }
            catch (OutlookComWrapperException oc)
            {
                OutlookErrorForm.Show(this, oc);
            }
        }

        /// <summary>
        /// Looks only for the first selected schedule-item appointment, so plain Outlook
        /// appointments in the selection are ignored. AppointmentSelected is posted with
        /// BeginInvoke so that it runs after the calendar finishes its selection-change processing,
        /// not inside it.
        /// </summary>
        private void CalendarInfo_AfterSelectedAppointmentsChange(object sender, EventArgs e)
        {
            foreach (var selectedAppointment in CalendarInfo.SelectedAppointments)
            {
                var sia = selectedAppointment as ScheduleItemAppointment;
                if (sia != null)
                {
                    BeginInvoke(new MethodInvoker(() => AppointmentSelected(sia.ScheduleItemKey)));
                    return;
                }
            }
        }

        private void OutlookCalendarPane_AppointmentTypeOptionClicked(object sender, AppointmentTypeOptionClickedEventArgs e)
        {
            CalendarItemCategoryTypeClicked(e.TypeOption);
        }

        /// <summary>
        /// Writes the option's state into the calendar settings so that it persists, then debounces
        /// the reload. The worker later reads the selected options through SelectedItems.
        /// </summary>
        private void CalendarItemCategoryTypeClicked(AppointmentTypeOption item)
        {
            item.UpdateCalendarSettings(_calendarSettings);
            ResetTimer();
        }
        
        /// <summary>
        /// Staff keys used in place of the client settings the first time the staff selection is built.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IEnumerable<int> DefaultStaffKeys {get; set;}

        /// <summary>
        /// Hook that runs after a schedule-item appointment is selected in the calendar. It does
        /// nothing here.
        /// </summary>
        protected virtual void AppointmentSelected(int scheduleItemKey)
        {
        }

        /// <summary>
        /// Stop followed by Start restarts the full interval, so every call pushes the next load
        /// back. The load only starts after Interval milliseconds pass with no further call.
        /// </summary>
        protected void ResetTimer()
        {
            _timer.Stop();
            _timer.Start();
        }

        /// <summary>
        /// Derived screens override this and StatusIndicatorVisible to show loading progress. The
        /// base only stores the values.
        /// </summary>
        protected virtual string StatusText { get; set; }

        protected virtual bool StatusIndicatorVisible { get; set; }

        /// <summary>
        /// Used when a load fails. It clears the loading indicator first, so the screen does not
        /// look busy behind the dialog. It then logs the exception and shows its message under the
        /// product name.
        /// </summary>
        private void HandleException(Exception ex)
        {
            StatusIndicatorVisible = false;
            StatusText = string.Empty;
            Logger.Error(ex);
            MessageBox.Show(this,
                            StringFormatter.Format(Resources.Strings.CalendarScreens_FailedToLoadDataMessage,
                                               Environment.NewLine, ex.Message),
                            BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
        }

        protected StaffSelectionModel StaffSelectionModel
        {
            get { return _staffSelectionModel; }
        }

        protected StaffDataLoader StaffDataLoader
        {
            get { return _staffDataLoader; }
        }

        #endregion

        /// <summary>
        /// Runs on the worker thread. The result object is created before loading starts, so
        /// exceptions that the loader collects into its list still reach
        /// OperationRunWorkerCompleted. When ScheduleItemDescriptionFormatType is null, as in the
        /// base, nothing is loaded and the run completes with an empty calendar.
        /// </summary>
        private void OperationDoWork(object sender, DoWorkEventArgs e)
        {

            var args = e.Argument as StaffCalendarViewSelections;
            if (args == null)
            {
                // An exception thrown here is reported to the completion handler as e.Error and
                // shown through HandleException.
                throw new ArgumentNullException("e");
            }
            var exceptions = new Collection<Exception>();
            e.Result = new OperationCompletedArgs(exceptions);
            if (ScheduleItemDescriptionFormatType.HasValue)
            {
                CalendarUtils.LoadStaffCalendarData(args, e, _operation, exceptions, _mapOfStaffAndIsExchangeUser, ScheduleItemDescriptionFormatType.Value);
            }
        }

        /// <summary>
        /// Format used for appointment descriptions. Null turns off both background loading and
        /// RefreshAppointments.
        /// </summary>
        protected virtual ScheduleItemDescriptionFormatType? ScheduleItemDescriptionFormatType
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Runs on the UI thread after each run. An error is reported. A cancelled run drops its
        /// partial appointments and starts again if another load was requested meanwhile. A
        /// completed run shows any collected Outlook failures, hides the indicator and reapplies
        /// the grid-selection highlight without scrolling.
        /// </summary>
        private void OperationRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {

            if (e.Error != null)
            {
                HandleException(e.Error);
                return;
            }
            if (e.Cancelled)
            {
                // Appointments already added by progress reports of the cancelled run are removed,
                // so a restarted load never shows a mix of two ranges.
                CalendarUtils.RemoveAllAppointments(CalendarInfo);
                if (_refreshAgain)
                {
                    // The worker has finished by the time this handler runs, so this call starts a
                    // new load instead of cancelling again.
                    StartBackgroundWorker();
                }
                return;
            }
            var args = e.Result as OperationCompletedArgs;
            if (args == null)
            {
                throw new ArgumentException("e.Result expected to be instance of OperationCompletedArgs");
            }
            // Only Outlook wrapper exceptions in the collection are shown to the user. Other
            // collected exceptions are not shown here.
            foreach (var ex in args.Exceptions)
            {
                var exception = ex as OutlookComWrapperException;
                if (exception != null)
                {
                    OutlookErrorForm.Show(this, exception);
                }
            }
            StatusIndicatorVisible = false;
            UpdateSelectedAppointmentAppearances(null, true);
        }

        /// <summary>
        /// Grid of schedule items whose selected rows drive highlighting. Null in the base, which
        /// turns off UpdateSelectedAppointmentAppearances.
        /// </summary>
        [CanBeNull]
        protected virtual ScheduleItemUrgentTabControl ScheduleItemUrgentTabControl
        {
            get { return null; }
        }

        /// <summary>
        /// Highlights the calendar appointments that belong to the schedule items selected in the
        /// visible grid. It can then bring the earliest open entry into view. It stops after
        /// highlighting when appearancesOnly is true, when the grid is changing its active row, or
        /// when the optional check returns false.
        /// </summary>
        protected void UpdateSelectedAppointmentAppearances([CanBeNull] Func<bool> preAppointmentScrollCheck, bool appearancesOnly)
        {
            if (CalendarWithMultipleViewsControl == null || ScheduleItemUrgentTabControl == null)
            {
                return;
            }

            var gridWithSelectedRows = ScheduleItemUrgentTabControl.DetermineVisibleGrid();

            if (gridWithSelectedRows == null)
            {
                return;
            }

            var selectedScheduleItemKeys = ScheduleItemUrgentTabControl.GetSelectedScheduleItemKeys(gridWithSelectedRows);

            // The list of matching appointments is kept, so the scroll step below can pick from
            // appointments that are already highlighted.
            var appointmentsForSelectedScheduleItems = CalendarUtils.UpdateMatchingAppointmentAppearances(selectedScheduleItemKeys.ToList(), CalendarInfo.Appointments);

            if (ChangingActiveRowInGrid.Value || appearancesOnly || (preAppointmentScrollCheck != null && !preAppointmentScrollCheck.Invoke()))
            {
                return;
            }

            // Only entries for staff currently shown as owners are considered. This call may also
            // change the calendar's selected dates and active day.
            var scheduleEntryKey = GetEarliestScheduleEntryKeyForSelectedRowAndEnsureApppointmentVisible(gridWithSelectedRows, ScheduleItemUrgentTabControl, StaffDataTableRows.Select(skey => (int)skey["staff_KEY"]));

            if (!scheduleEntryKey.HasValue)
            {
                return;
            }

            // Among the highlighted appointments, only the first one for the earliest entry is
            // used. The timeline view scrolls to that appointment, the day view scrolls to its
            // start time slot, and other views are not scrolled.
            var scheduleItemAppointments =
                appointmentsForSelectedScheduleItems.Where(x => x.ScheduleEntryKey == scheduleEntryKey.Value);

            if (scheduleItemAppointments.Any())
            {
                var firstScheduleItemAppointment = scheduleItemAppointments.First();
                if (CalendarWithMultipleViewsControl.UltraTimelineView.Visible)
                {
                    CalendarWithMultipleViewsControl.UltraTimelineView.EnsureAppointmentVisible(firstScheduleItemAppointment);
                }
                else if (CalendarWithMultipleViewsControl.UltraDayView.Visible)
                {
                    CalendarWithMultipleViewsControl.UltraDayView.EnsureTimeSlotVisible(firstScheduleItemAppointment.StartDateTime, true);
                }
            }
        }

        /// <summary>
        /// Each progress report carries a batch of fetch results. Any other UserState is treated as
        /// an error.
        /// </summary>
        private void OperationProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            var results = e.UserState as IEnumerable<FetchOperationResult>;
            if (results == null)
            {
                throw new ArgumentException("e.UserState expected to be instance of IEnumerable<FetchOperationResult>");
            }
            foreach (var result in results)
            {
                ProgressChanged(result);
            }
        }

        /// <summary>
        /// Turns one fetch result into a calendar appointment. A DataRow becomes a schedule-item
        /// appointment for the result's date type and owner, and Outlook data becomes an Outlook
        /// appointment. Data of any other type is dropped.
        /// </summary>
        private void ProgressChanged(FetchOperationResult result)
        {
            object newAppointment = null;
            var scheduleItemAssignmentForOneStaffRow = result.Data as DataRow;
            if (scheduleItemAssignmentForOneStaffRow != null)
            {
                newAppointment = CalendarUtils.MakeScheduleItemAppointment(
                    scheduleItemAssignmentForOneStaffRow, result.DateType, result.OwnerKey, result.Description);
            }
            var outlookData = result.Data as OutlookData;
            if (outlookData != null)
            {
                newAppointment = AppointmentFactory.CreateOutlookAppointment(outlookData);
            }
            var baseApp = newAppointment as Appointment;
            if (baseApp != null)
            {
                CalendarInfo.Appointments.Add(baseApp);
            }
            
        }

        /// <summary>
        /// Starts a fresh load or queues one. If a run is active, it only sets _refreshAgain and
        /// requests cancellation, and the completion handler starts the next load. Otherwise it
        /// clears the calendar, builds the selections snapshot and starts the worker with the
        /// loading status shown.
        /// </summary>
        protected void StartBackgroundWorker()
        {
            if (_operation.IsBusy)
            {
                _refreshAgain = true;
                _operation.CancelAsync();
                return;
            }
            _refreshAgain = false;
            CalendarUtils.RemoveAllAppointments(CalendarInfo);
            var args = StaffCalendarViewSelections;
            if (args == null)
            {
                // When no selections can be built, the calendar is left empty and no loading
                // indicator is shown.
                return;
            }
            StatusIndicatorVisible = true;
            StatusText = Resources.Strings.CalendarScreens_LoadingStatusText;
            _operation.RunWorkerAsync(args);
        }

        /// <summary>
        /// Snapshot handed to the worker thread: a clone of the data service, the pane's widened
        /// visible range, the currently selected category options, a list of the staff rows and the
        /// pane's date type.
        /// </summary>
        private StaffCalendarViewSelections StaffCalendarViewSelections
        {
            get
            {
                 return CalendarUtils.GetStaffCalendarViewSelections(DataService.Clone(), OutlookCalendarPane.VisibleStartMinusTwoWeeksLocalTime,
                                                     OutlookCalendarPane.VisibleEndDatePlusTwoWeeksLocalTime, SelectedItems,
                                                     StaffModels, OutlookCalendarPane.DateType);
            }
        }

        /// <summary>
        /// Copies the staff rows into a list, so the worker receives a fixed list and does not
        /// enumerate the live table.
        /// </summary>
        private List<DataRow> StaffModels
        {
            get
            {
                return StaffDataTableRows.AsEnumerable().Select(x => x).ToList();
            }
        }

        #region Properties

        protected CalendarSettings CalendarSettings
        {
            get { return _calendarSettings; }
        }

        public BackgroundTaskQueue ReadQueue
        {
            get { return _readQueue; }
        }

        protected OutlookCalendarPane OutlookCalendarPane
        {
            get { return _outlookCalendarPane; }
        }

        #endregion

        #region Define Calendar Categories

        /// <summary>
        /// Gets the provider's calendar category type options.
        /// </summary>
        public IEnumerable<AppointmentTypeOption> Items
        {           
            get
            {
                if (calendarItemCategories == null)
                {
                    calendarItemCategories = CalendarUtils.CalenderAppointmentTypes(_calendarSettings, true);
                }
                return calendarItemCategories;
            }
        }

        /// <summary>
        /// Gets the database source.
        /// </summary>
        public IDataService DataService
        {
            get { return _dataService; }
        }

        protected UltraCalendarInfo CalendarInfo
        {
            get { return ultraCalendarInfo1; }
        }

        protected UltraCalendarLook CalendarLook
        {
            get { return ultraCalendarLook1; }
        }

        #endregion

        /// <summary>
        /// Reloads holidays, merges staff rows for the saved keys and fills the Exchange map for
        /// new staff. It does not reload appointments. Derived screens can override it to do more.
        /// </summary>
        internal virtual void RefreshData(bool fullRefreshGrids)
        {
            var holidaysTable = SchedulesViewData.GetHolidaysTable(DataService);
            CalendarUtils.ClearAndAddHolidays(CalendarInfo, holidaysTable);
            RefreshStaff();
            UpdateMapOfStaffAndIsExchangeUser();
        }

        /// <summary>
        /// If the requested type's category option is not selected, this only selects it and
        /// returns without refreshing data. Otherwise it performs a normal refresh. A type with no
        /// category option makes the lookup throw.
        /// </summary>
        internal void RefreshData(ScheduleItemType? scheduleItemToBeVisible)
        {
            if (scheduleItemToBeVisible.HasValue)
            {
                var sia = ScheduleItemTypeToScheduleItemAppointmentTypeOption(scheduleItemToBeVisible.Value);
                if (!sia.Selected)
                {
                    sia.Selected = true;
                    return;
                }
            }

            RefreshData(false);
        }

        /// <summary>
        /// Merges rows for the saved staff keys into the owner table while keeping the active
        /// owner. DataTable.Merge updates matching rows and adds new ones, so this never removes
        /// staff. Nothing happens while GetStaffData returns null, as in the base.
        /// </summary>
        protected void RefreshStaff()
        {

            // The key list is built before RestoreOwnerAfterAction runs, and building it clears
            // _firstTimeIn. RestoreOwnerAfterAction therefore sees false when called from here.
            var staffTable = GetStaffData(Fields.StaffKey.In(ToExpression(StaffKeysFromClientSettings())));
            if (staffTable != null)
            {
                RestoreOwnerAfterAction(() => MergeAndAcceptStaffDataTableChanges(staffTable));
            }
        }

        /// <summary>
        /// This gives the effect of highlighting the staff qualified for the selected schedule item in a green.
        /// </summary>
        /// <param name="scheduleItemKey">Selected schedule item key.</param>
        protected void RefreshQualifiedStaff(int scheduleItemKey)
        {
            var qualifiedStaffForSelectedItem = ScheduleItem.GetQualifiedStaffRestrictionForScheduleItem(DataService,
                                                                                                         scheduleItemKey);
            var restr = Entities.Staff.Restrict(qualifiedStaffForSelectedItem);
            var qualifiedStaffTable = DataService.QueryTable("Staff", restr.DropAllBut(Fields.StaffKey));
            if (qualifiedStaffTable != null)
            {
                // Setting the primary key lets Rows.Find below look up a staff key directly. If
                // the query returns null, every owner is marked unqualified.
                qualifiedStaffTable.PrimaryKey = new[] { qualifiedStaffTable.Columns["staff_KEY"] };
            }
            foreach (var staff in StaffDataTableRows)
            {
                var owner = CalendarInfo.Owners;
                var key = staff.Field<int>("staff_KEY").ToString(CultureInfo.InvariantCulture);
                // Owners are looked up by the invariant-culture string of staff_KEY, which matches
                // the KeyMember binding. Qualified staff get a bold header with no image and
                // default colours. Others get an information icon and a control-coloured
                // background.
                owner[key].HeaderAppearance.ImageHAlign = HAlign.Left;
                if (qualifiedStaffTable != null && qualifiedStaffTable.Rows.Find((int)staff["staff_KEY"]) != null)
                {
                    owner[key].HeaderAppearance.Image = null;
                    owner[key].HeaderAppearance.FontData.Bold = DefaultableBoolean.True;
                    owner[key].WorkingHourTimeSlotAppearance.ResetBackColor();
                    owner[key].NonWorkingHourTimeSlotAppearance.ResetBackColor();
                    owner[key].DayAppearance.ResetBackColor();
                    staff["IsQualfiedForSelectedItem"] = true;
                }
                else
                {
                    owner[key].HeaderAppearance.Image = Loader.LoadImage("Information", ImageTypes.Icon16);
                    owner[key].HeaderAppearance.FontData.Bold = DefaultableBoolean.False;
                    owner[key].WorkingHourTimeSlotAppearance.BackColor = SystemColors.Control;
                    owner[key].NonWorkingHourTimeSlotAppearance.BackColor = SystemColors.Control;
                    owner[key].DayAppearance.BackColor = SystemColors.Control;
                    staff["IsQualfiedForSelectedItem"] = false;
                }
            }
        }

        /// <summary>
        /// Updates the owner (staff) header and the staff data table with available hours.
        /// </summary>
        /// <param name="staffKeys">If null then do all staff, otherwise use the keys provided.</param>
        protected void RefreshStaffAvailableHours(IEnumerable<int> staffKeys = null)
        {
            var staffRestrict = staffKeys == null ? null : Fields.StaffKey.In(ToExpression(staffKeys));
            var staffTable = GetStaffData(staffRestrict);
            if (staffTable != null)
            {
                foreach (var row in staffTable.Rows.Cast<DataRow>())
                {
                    // Staff that are not already owners are skipped, so this refresh never adds
                    // columns. It only updates existing rows and names.
                    if (CalendarInfo.Owners.Exists(row.Field<int>("staff_KEY").ToString(CultureInfo.InvariantCulture)))
                    {
                        var dtRow = _staffDataTable.Rows.Find(row["staff_KEY"]);
                        if (dtRow != null)
                        {
                            // These four columns are copied into the bound row.
                            // descriptionWithHours is also the NameMember, but the owner name is
                            // set explicitly below as well.
                            dtRow["TargetHours"] = row["TargetHours"];
                            dtRow["ScheduledHours"] = row["ScheduledHours"];
                            dtRow["AvailableHours"] = row["AvailableHours"];
                            dtRow["descriptionWithHours"] = row["descriptionWithHours"];
                        }

                        var owner = CalendarInfo.Owners[row.Field<int>("staff_KEY").ToString(CultureInfo.InvariantCulture)];
                        owner.Name = row["descriptionWithHours"].ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Load-time setup that the designer skips. It sets the logical day, connects the date pane
        /// to the calendar, restores the pane's saved settings, draws the category options and
        /// records whether Shift was held.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (!DesignMode && !ZenlelixEnvironment.InVisualStudio)
            {
                // Hour values from the config file, defaulting to 7 and 13. For example, offset 7
                // and duration 13 make a logical day that runs from 07:00 to 20:00.
                var ds = AppConfigFile.GetKeyData("CalendarDayStartHour", 7);
                CalendarInfo.LogicalDayOffset = new TimeSpan(0, ds, 0, 0);
                var duration = AppConfigFile.GetKeyData("CalendarDayDuration", 13);
                CalendarInfo.LogicalDayDuration = new TimeSpan(0, duration, 0, 0);
                InitializeCalendarLookAndInfoComponents();

                // Pane settings are restored from the calendar settings that
                // InitializeClientSettings prepared in the constructor. Drawing the items builds
                // the Items cache if it does not exist yet.
                OutlookCalendarPane.SetAndRestoreClientSettings(_calendarSettings);
                _outlookCalendarPane.DrawItems(Items);

                // Settings is built lazily, so this flag must be recorded before Settings is first
                // used. Settings then reads it to skip restoring the saved dock layout.
                _shiftKeyDown = (ModifierKeys & Keys.Shift) != 0;

            }
        }

        /// <summary>
        /// When overridding this should return a table query with the desired restrictioin.
        /// </summary>
        [CanBeNull]
        protected virtual DataTable GetStaffData([CanBeNull] Expression restriction)
        {
            return null;
        }

        private void InitializeCalendarLookAndInfoComponents()
        {
            OutlookCalendarPane.CalendarInfo = CalendarInfo;
            OutlookCalendarPane.CalendarLook = CalendarLook;
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string ClientSettingsKey
        {
            get { throw new NotSupportedException(Resources.Strings.CalendarScreens_NotSupportedExceptionMessage); }
            set { throw new NotSupportedException(Resources.Strings.CalendarScreens_NotSupportedExceptionMessage); }
        }

        /// <summary>
        /// Glossary term shown as the bottom pane caption. It is empty here.
        /// </summary>
        protected virtual string BottomPanelTextForTranslation
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Multi-view calendar hosted by the derived screen. It is null here. Several methods
        /// return early when it is null, but RestoreOwnerAfterAction, ChangeCalendarViewControl,
        /// SetVisibleDays and OutlookCalendarPaneDaySelected dereference it directly.
        /// </summary>
        protected virtual CalendarWithMultipleViewsControl CalendarWithMultipleViewsControl
        {
            get { return null; }
        }

        [CanBeNull, Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        internal string CalendarToolBarKey
        {
            get { return Settings.GetString("CalendarToolBarKey"); }
            set { Settings.SetString("CalendarToolBarKey", value); }
        }

        /// <summary>
        /// Displays the calendar control.
        /// </summary>
        /// <param name="key">The key.</param>
        public void ShowCalendarControl(string key)
        {
            var calendarWithMultipleViewsControl = CalendarWithMultipleViewsControl;
            if (calendarWithMultipleViewsControl == null) 
                return;
            // Set today's date to be the active day if the activeDay is null.
            var activeDay = CalendarInfo.ActiveDay;
            var today = TrainingDateOverride.Instance.Today;
            var activeDate = activeDay != null ? activeDay.Date : today;

            switch (key)
            {
                case "CalendarViewDay":
                    calendarWithMultipleViewsControl.ShowDayView();
                    // The day view always selects today, not the previously active date.
                    CalendarUtils.SelectActiveDay(CalendarInfo, today, false);
                    break;
                case "CalendarViewWorkWeek":
                    calendarWithMultipleViewsControl.ShowDayView();
                    // The work week is chosen around the active date, or around today when no day
                    // was active.
                    CalendarUtils.SelectWorkWeek(CalendarInfo, activeDate, false);
                    break;
                case "CalendarViewWeek":
                    CalendarUtils.SelectActiveDay(CalendarInfo, today, false);
                    CalendarUtils.SelectFullWeek(CalendarInfo, activeDate, false);
                    calendarWithMultipleViewsControl.ShowWeekView();
                    break;
                case "CalendarViewMonth":
                    CalendarUtils.SelectActiveDay(CalendarInfo, today, false);
                    if (CalendarLook.ViewStyle == ViewStyle.Office2010)
                    {
                        // In the Office2010 style, the month view shows exactly as many weeks as
                        // the selected month spans, as returned by SelectFullMonth. Other styles
                        // reset the view to its default week count.
                        calendarWithMultipleViewsControl.UltraMonthViewSingle.VisibleWeeks = CalendarUtils.SelectFullMonth(
                            CalendarInfo, activeDate, false);
                    }
                    else
                    {
                        calendarWithMultipleViewsControl.UltraMonthViewSingle.ResetVisibleWeeks();
                    }
                    calendarWithMultipleViewsControl.UltraMonthViewSingle.Dock = DockStyle.Fill;
                    calendarWithMultipleViewsControl.ShowMonthView();
                    break;
                case "CalendarViewTimeline":
                    calendarWithMultipleViewsControl.ShowTimelineView();
                    break;
            }
        }

        #region ITranslator Members

        /// <summary>
        /// Sets the bottom pane caption and the options pane title in the current language. The
        /// loop stops at the pane that hosts panel2, the date pane.
        /// </summary>
        public virtual void PerformTranslation()
        {
            RefreshBottomPanelText();
            foreach (var control in ultraDockManager1.ControlPanes)
            {
                if (control.Control == panel2)
                {
                    control.Text = Resources.Strings.CalendarScreens_OptionsPaneTitle;
                    return;
                }
            }
        }

        /// <summary>
        /// Finds the dock pane that hosts panel3 and sets its caption from the glossary translation
        /// of BottomPanelTextForTranslation. Other panes are left alone.
        /// </summary>
        protected void RefreshBottomPanelText()
        {
            foreach (var dockablePane in ultraDockManager1.ControlPanes)
            {
                if (dockablePane.Control == panel3)
                {
                    dockablePane.Text = GlossaryTerms.Instance.Translate(BottomPanelTextForTranslation);
                    return;
                }
            }
        }

        #endregion

        /// <summary>
        /// First access creates the settings store and the dock settings, sets the caption
        /// appearance and, unless Shift was held at load, restores the saved dock layout. The save
        /// handlers are attached only after the restore, so applying the saved layout does not
        /// immediately write it back.
        /// </summary>
        protected CommonStringKeyValueSettings Settings
        {
            get
            {
                if (_settings == null)
                {
                    _settings = new CommonStringKeyValueSettings(ClientSettingsKey);
                    _dockSettings = new DockSettings(_settings, ClientSettingsKey + "DockManager");
                    // This to is work around for a bug where an old set of dock manager setting could
                    //  be briefly loaded before the new ones are restored.
                    var a = new Infragistics.Win.Appearance
                                {
                                    BackColor = SystemColors.ControlDark,
                                    FontData = {BoldAsString = "True", SizeInPoints = 12},
                                    ForeColor = SystemColors.ActiveCaptionText
                                };
                    ultraDockManager1.DefaultPaneSettings.CaptionAppearance = a;

                    if (!_shiftKeyDown)
                    {
                        _dockSettings.Restore(ultraDockManager1);
                    }

                    ultraDockManager1.AfterDockChange += ultraDockManager1_AfterDockChange;
                    ultraDockManager1.AfterSplitterDrag += ultraDockManager1_AfterSplitterDrag;
                    ultraDockManager1.PropertyChanged += ultraDockManager1_PropertyChanged;
                }
                return _settings;
            }
        }

        /// <summary>
        /// Opens the staff double-selection dialog seeded with the saved staff keys. Pressing OK
        /// applies the selection to the owners and reloads the appointments. Cancelling leaves the
        /// calendar as it was.
        /// </summary>
        protected void SelectStaffFromDoubleSelection()
        {
            _staffSelectionModel.StaffDataSet.Clear();

            _staffSelectionModel.AddStaff(StaffKeysFromClientSettings());

            // The dialog offers only active staff that the office security privileges allow this
            // user to view, either for self or for others.
            var activeRecordClause = (Fields.StaffStatusKey == (Expression) (StaffStatus.Active))
                                     & TableModules.Staff.OfficeSecurityForSelfAndOthersRestriction(DataService,
                                                                                                    Privileges.
                                                                                                        CSP_Data_StaffCal_View_ForSelf,
                                                                                                    Fields.StaffKey,
                                                                                                    Privileges.
                                                                                                        CSP_Data_StaffCal_View_ForOthers_MOSS,
                                                                                                    Privileges.
                                                                                                        CSP_Data_StaffCal_View_ForOthers_MOSO,
                                                                                                    Fields.OfficeKey);
            // The table name Selected__Staff and the flag column selected__staff_KEY match what
            // RefreshStaffFromSelectionModel filters on later, where a flag value of 1 marks a
            // selected row.
            var form = new DoubleSelectionSetupForm(_staffSelectionModel.StaffDataSet,
                                                    "Selected__Staff",
                                                    1, StaffEntity.Instance,
                                                    activeRecordClause, StaffEntity.StaffKeyColumnDescriptor,
                                                    StaffEntity.StaffIdColumnDescriptor,
                                                    StaffEntity.DescriptionColumnDescriptor,
                                                    "selected__staff_KEY", "staff_KEY", GetContextMenuStrip(), 
                                                    false)
            {
                Size = new Size(800,600),
                Text = 
                StringFormatter.Format(Resources.Strings.CalendarScreens_SelectStaffButtonText,
                                                   GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular)
            };

            var result = form.ShowDialog(this);

            if (result == DialogResult.OK)
            {
                RefreshStaffFromSelectionModel();
                StartBackgroundWorker();
            }
        }

        /// <summary>
        /// Returns the staff keys to show and may rewrite the saved list. The first call applies
        /// DefaultStaffKeys, or the user's own key, or filters the saved keys through office
        /// security. Later calls return the saved list unchanged. For example, with saved keys 5
        /// and 9 when only 5 is permitted, the first call returns {5} and the saved list becomes
        /// [5]. The HashSet removes duplicates.
        /// </summary>
        protected IEnumerable<int> StaffKeysFromClientSettings()
        {
            var returnValue = new HashSet<int>();

            // Privileges are not chained every time a do selected list is built,
            // instead it is built once and updated until changesets modify the list
            // and then rebuilt.
            var privileges = _dataService.Authorization.Privileges;

            var staffSettings = _calendarSettings.SharedCalendarStaffKeySelectedCollection;

            // If first time in then just use the defaults.
            if (_firstTimeIn && DefaultStaffKeys != null)
            {
                staffSettings.Clear();
                foreach (var s in DefaultStaffKeys)
                {
                    returnValue.Add(s);
                    staffSettings.Add(s);
                }
            }

            if (_firstTimeIn && staffSettings.Count <= 0)
            {
                if (DefaultStaffKeys != null)
                {
                    staffSettings.Clear();
                    foreach (var s in DefaultStaffKeys)
                    {
                        returnValue.Add(s);
                        staffSettings.Add(s);
                    }
                }
                else
                {
                    // With no defaults and nothing saved, the user sees only their own calendar,
                    // and only if they hold the view-for-self privilege. Otherwise the result is
                    // empty.
                    if (privileges.HasRole(Privileges.CSP_Data_StaffCal_View_ForSelf))
                    {
                        returnValue.Add(ServiceManager.CurrentAuthorization.StaffKey);
                        staffSettings.Add(ServiceManager.CurrentAuthorization.StaffKey);
                    }
                }
            }
            else if (_firstTimeIn)
            {
                // The saved keys are queried together with the security restriction, so staff the
                // user may no longer view are dropped, both from the result and from the saved
                // list.
                var officeSecurityRestriction =
                    TableModules.Staff.OfficeSecurityForSelfAndOthersRestriction(_dataService,
                                                                                 Privileges.
                                                                                     CSP_Data_StaffCal_View_ForSelf,
                                                                                 Fields.StaffKey,
                                                                                 Privileges.
                                                                                     CSP_Data_StaffCal_View_ForOthers_MOSS,
                                                                                 Privileges.
                                                                                     CSP_Data_StaffCal_View_ForOthers_MOSO,
                                                                                 Fields.OfficeKey);

                var exprList = new List<Expression>();
                foreach (int skey in staffSettings)
                {
                    exprList.Add(skey);
                }
                var t = _dataService
                               .QueryTable(Entities.Staff.Restrict(
                                   Fields.StaffKey.In(exprList)
                                   & officeSecurityRestriction).DropAllBut(Fields.StaffKey));

                staffSettings.Clear();

                foreach (DataRow dr in t.AsEnumerable())
                {
                    var sKey = dr.Field<int>("staff_KEY");
                    returnValue.Add(sKey);
                    staffSettings.Add(sKey);
                }
            }
            else
            {
                foreach (int i in staffSettings)
                {
                    returnValue.Add(i);
                }
            }
            // Cleared on every path. This is why RestoreOwnerAfterAction, if it runs afterwards,
            // no longer takes its first-time branch.
            _firstTimeIn = false;

            return returnValue;
        }

        /// <summary>
        /// Executes the given action and then restores the previously active owner, falling back to
        /// the first assigned owner, and refreshes the bottom panel text.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        protected void RestoreOwnerAfterAction(Action action)
        {
            // The active owner is read before the action, because the action can add or remove
            // owners. GetActiveOwner needs CalendarWithMultipleViewsControl to be non-null.
            var activeOwner = CalendarWithMultipleViewsControl.GetActiveOwner();
            string restoreOwnerKey = null;

            if (_firstTimeIn)
            {
                // On the first run, the owner to restore comes from a key saved in this screen's
                // settings, and the one-shot flag is cleared.
                restoreOwnerKey = Settings.GetString("ManageStaff.SchedulesView.ActiveOwnerKey");
                _firstTimeIn = false;
            }
            else if (activeOwner != null && !activeOwner.IsUnassigned)
            {
                restoreOwnerKey = activeOwner.Key;
            }

            action.Invoke();


            Owner selectedOwner = null;
            // A remembered key is used only if that owner still exists after the action. Otherwise
            // the first assigned owner is used. When there are no owners at all, nothing is
            // restored.
            if (!string.IsNullOrEmpty(restoreOwnerKey) && CalendarInfo.Owners.Exists(restoreOwnerKey))
            {
                {
                    selectedOwner = CalendarInfo.Owners[restoreOwnerKey];
                }
            }
            else
            {
                selectedOwner = DefaultActiveOwner;
            }

            if (selectedOwner != null)
            {
                CalendarWithMultipleViewsControl.RestoreActiveOwner(selectedOwner);
                RefreshBottomPanelText();
            }
        }

        /// <summary>
        /// Merging adds or updates rows by key. AcceptChanges then marks them unchanged, so the
        /// later HasChanges check in RefreshStaffFromSelectionModel reflects only the rows it
        /// deletes.
        /// </summary>
        protected void MergeAndAcceptStaffDataTableChanges([NotNull] DataTable table)
        {
            _staffDataTable.Merge(table);
            _staffDataTable.AcceptChanges();
        }

        /// <summary>
        /// Applies the dialog's selection to the owner table. It fetches full data only for newly
        /// selected staff, merges them in, deletes the staff that are no longer selected, and then
        /// updates the Exchange map and the saved key list. For example, owners {1,2} and a
        /// selection {2,3} fetch staff 3, delete 1 and save [2,3].
        /// </summary>
        protected virtual void RefreshStaffFromSelectionModel()
        {
            // Only rows whose selection flag equals 1 count as selected. The view is limited to
            // current rows, so rows deleted in the dialog are left out.
            var table = new DataView(_staffSelectionModel.StaffDataSet.Tables["Selected__Staff"],
                                     string.Format(new DataSetExpressionFormatter(),
                                                   "{0:@} = {1}",
                                                   "selected__staff_KEY",
                                                   1),
                                     string.Empty,
                                     DataViewRowState.CurrentRows);

            var keys = new List<int>();
            foreach (DataRowView row in table)
            {
                keys.Add((int) row["staff_KEY"]);
            }

            var restr = Entities.Staff.Restrict(Fields.StaffKey.In(
                Expression.ToArray(keys))).DropAllBut(Fields.StaffKey, Fields.StaffId, Fields.Description);

            // Only the key, id and description columns are queried. Constraints are turned off so
            // those partial rows can be merged into the full staff schema.
            var ds = StaffEntity.Instance.GetEmpty();
            ds.EnforceConstraints = false;
            var staffTable = ds.Tables["Staff"];
            staffTable.Merge(ServiceManager.CurrentDataService.QueryTable("Staff", restr));
            
            // Keys of selected staff that are not yet owners. GetStaffData is asked only for
            // these, so existing rows keep their loaded hour values.
            var addedRowKeys = from a in staffTable.AsEnumerable()
                        let inCurrentTable = _staffDataTable.Rows.Find((int)a["staff_KEY"]) != null
                        where inCurrentTable == false
                        select (Expression)(int)a["staff_KEY"];

            var addedStaff = GetStaffData(Fields.StaffKey.In(addedRowKeys.ToList()));

            Action action = () =>
                                {
                                    if (addedStaff != null)
                                    {
                                        MergeAndAcceptStaffDataTableChanges(addedStaff);
                                    }
                                    // Marks for deletion every owner row whose key is missing from
                                    // the selected staff table. AcceptChanges then removes those
                                    // rows for good, which removes their calendar columns.
                                    foreach (var sr in this._staffDataTable.Rows.Cast<DataRow>().Where(
                                        sr => staffTable.Rows.Find(sr["staff_KEY"]) == null))
                                    {
                                        sr.Delete();
                                    }  
                                    if (_staffDataTable.HasChanges())
                                    {
                                        _staffDataTable.AcceptChanges();
                                    }
                                };

            RestoreOwnerAfterAction(action);

            // Accepting the dialog's data set makes the next dialog start from its current state.
            _staffSelectionModel.StaffDataSet.AcceptChanges();

            // Update map after apply merge changes.
            UpdateMapOfStaffAndIsExchangeUser();

            UpdateStaffKeyClientSettingsCache();
        }

        /// <summary>
        /// Rewrites the saved staff key list to match the owner table, in row order.
        /// StaffKeysFromClientSettings returns this list on later calls.
        /// </summary>
        private void UpdateStaffKeyClientSettingsCache()
        {
            var settingsStaffKeys = _calendarSettings.SharedCalendarStaffKeySelectedCollection;
            settingsStaffKeys.Clear();
            foreach (var key in from DataRow dr in _staffDataTable.Rows select (int)dr["staff_KEY"])
            {
                settingsStaffKeys.Add(key);
            }
        }

        /// <summary>
        /// Adds a map entry for each staff row not seen before. Existing entries are never
        /// rechecked.
        /// </summary>
        protected void UpdateMapOfStaffAndIsExchangeUser()
        {
            foreach (DataRow dsr in _staffDataTable.Rows)
            {
                var key = (int)dsr["staff_KEY"];
                if (!_mapOfStaffAndIsExchangeUser.ContainsKey(key))
                {
                    try
                    {
                        var email = dsr[ContactEmailEntity.Email].ToString();
                        // An empty email, or no Outlook installed, gives false without asking
                        // Outlook. An Outlook wrapper failure is shown and the key is left out of
                        // the map, so the next call tries that staff member again.
                        var isExchangeUser = !String.IsNullOrEmpty(email) &&
                                             OutlookManager.IsOutlookInstalled && OutlookManager.Instance.IsExchangeUser(email);
                        _mapOfStaffAndIsExchangeUser.Add(key, isExchangeUser);
                    }
                    catch (OutlookComWrapperException e)
                    {
                        OutlookErrorForm.Show(this, e);
                    }
                }
            }
        }

        public void RemoveAllAppointments()
        {
            CalendarUtils.RemoveAllAppointments(CalendarInfo);
        }
        
        /// <summary>
        /// Gets the provider's calendar category selected items.
        /// </summary>
        internal IEnumerable<AppointmentTypeOption> SelectedItems
        {
            get { return Items.Where(x => x.Selected); }
        }

        #region DockManager Events

        /// <summary>
        /// The dock layout is saved after every property change, splitter drag and dock change, so
        /// the last arrangement is always stored.
        /// </summary>
        private void ultraDockManager1_PropertyChanged(object sender, Infragistics.Win.PropertyChangedEventArgs e)
        {
            _dockSettings.Save(ultraDockManager1);
        }

        private void ultraDockManager1_AfterSplitterDrag(object sender, Infragistics.Win.UltraWinDock.PanesEventArgs e)
        {
            _dockSettings.Save(ultraDockManager1);
        }

        private void ultraDockManager1_AfterDockChange(object sender, Infragistics.Win.UltraWinDock.PaneEventArgs e)
        {
            _dockSettings.Save(ultraDockManager1);
        }

        #endregion

        #region Timer Events

        /// <summary>
        /// Stops the timer so each quiet period triggers a single load.
        /// </summary>
        private void TimerTick(object sender, EventArgs e)
        {
            _timer.Stop();
            StartBackgroundWorker();
        }

        #endregion

        /// <summary>
        /// Depends on the listener that the data-service constructor creates.
        /// </summary>
        public void RegisterMapiFolderChangeEvents()
        {
            _outlookFolderListener.RegisterMapiFolderChangeEvents();
        }

        /// <summary>
        /// The null check covers instances built only by the parameterless constructor, which never
        /// create the listener. Dispose calls this method too.
        /// </summary>
        public void UnregisterMapiFolderChangeEvents()
        {
            if (_outlookFolderListener != null)
            {
                _outlookFolderListener.UnRegisterMapiFolderChangeEvents();
            }
        }

        protected void OnHolidayClicked()
        {
            if (HolidayClicked != null)
            {
                HolidayClicked(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Live sequence over the owner table. Each enumeration reads the current rows.
        /// </summary>
        protected IEnumerable<DataRow> StaffDataTableRows
        {
            get
            {
                return _staffDataTable.AsEnumerable();
            }
        }

        /// <summary>
        /// Deletes the chosen appointments through CalendarUtils. On an error it shows the message
        /// and sets Cancel. On success, for each container whose owner key parses as an integer, it
        /// refreshes the grid row and removes the scheduled appointment. It then refreshes the
        /// hours of all affected owners in one call.
        /// </summary>
        internal void ScheduleItemDeleteMultipleClickHandler(ScheduleItemDeleteClickMultipleArgs e)
        {
            var error = CalendarUtils.ScheduleAppointmentDeleteMultipleClickHandler(DataService, e.Containers);
            if (!string.IsNullOrEmpty(error))
            {
                MessageBox.Show(this, Resources.Strings.ManageStaffCalendars_DeleteAppointmentFailureMessage + error, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
            else
            {
                var changedOwnerKeys = new List<int>();
                foreach (var selectedAppointment in e.Containers)
                {
                    // This parse uses the current culture, while other owner-key lookups here use
                    // the invariant culture. Containers whose key does not parse are skipped
                    // completely.
                    var ownerKey = Formatter.ParseInteger(selectedAppointment.OwnerKey, Formatter.CurrentCulture);
                    if (ownerKey.HasValue)
                    {
                        changedOwnerKeys.Add(ownerKey.Value);
                        RefreshSingleScheduleItemGridRow(selectedAppointment.ScheduleItemKey);
                        if (selectedAppointment.ScheduleEntryKey != null)
                        {
                            CalendarUtils.RemoveScheduleItemScheduledAppointment(CalendarInfo,
                                                                                 selectedAppointment.
                                                                                     ScheduleEntryKey.Value,
                                                                                 selectedAppointment.OwnerKey);
                        }
                    }
                }
                RefreshStaffAvailableHours(changedOwnerKeys);
            }
        }

        /// <summary>
        /// Changes the view through the hosted control, which must be non-null, and stores the
        /// choice so that ShowCalendarControl can reapply it later.
        /// </summary>
        internal void ChangeCalendarViewControl(CalendarMenuItemOption calendarMenuItemOption)
        {
            CalendarWithMultipleViewsControl.ChangeCalendarViewControl(calendarMenuItemOption);
            SaveToolBarKey(calendarMenuItemOption);
        }

        /// <summary>
        /// Maps a view option to the toolbar key string that ShowCalendarControl understands. Any
        /// other option leaves the stored key unchanged.
        /// </summary>
        protected void SaveToolBarKey(CalendarMenuItemOption calendarMenuItemOption)
        {
            if (calendarMenuItemOption == CalendarMenuItemOption.Day)
            {
                CalendarToolBarKey = "CalendarViewDay";
            }
            if (calendarMenuItemOption == CalendarMenuItemOption.WorkWeek)
            {
                CalendarToolBarKey = "CalendarViewWorkWeek";
            }
            if (calendarMenuItemOption == CalendarMenuItemOption.Week)
            {
                CalendarToolBarKey = "CalendarViewWeek";
            }
            if (calendarMenuItemOption == CalendarMenuItemOption.Month)
            {
                CalendarToolBarKey = "CalendarViewMonth";
            }
            if (calendarMenuItemOption == CalendarMenuItemOption.Timeline)
            {
                CalendarToolBarKey = "CalendarViewTimeline";
            }
        }

        /// <summary>
        /// True only when a schedule-item category option of this type exists and is selected. A
        /// type with no option returns false.
        /// </summary>
        protected bool ScheduleItemTypeIsChecked(ScheduleItemType scheduleItemType)
        {
            var scheduleItemAppointmentTypeOptions = from x in Items
                                                     let y = x as ScheduleItemAppointmentTypeOption
                                                     where y != null && y.Type == scheduleItemType
                                                     select y;

            var firstScheduleItemAppointmentTypeOption =
                scheduleItemAppointmentTypeOptions.FirstOrDefault();

            return firstScheduleItemAppointmentTypeOption != null && firstScheduleItemAppointmentTypeOption.Selected;
        }

        /// <summary>
        /// Deferred conversion of staff keys to expressions, for use in key-list In restrictions.
        /// </summary>
        private static IEnumerable<Expression> ToExpression(IEnumerable<int> integerSequence)
        {
            return from x in integerSequence select (Expression) x;
        }

        /// <summary>
        /// Handles a schedule item dropped onto a staff column. Types that cannot be all-day events
        /// have their target dates and assignments edited after an optional confirmation. Other
        /// types get a new schedule entry for the dropped staff member. It returns true after a
        /// successful save and refreshing all staff hours. It returns false on refusal, on
        /// cancellation or on a save error.
        /// </summary>
        protected bool HandleItemDrop(ScheduleEntryAppointmentChangingArgs e)
        {
            var sType = (ScheduleItemType)e.ScheduleItemTypeKey;

            if (!ScheduleItemTypes.SupportsIsAllDayEvent(sType))
            {
                var scheduleItem = GetNonAllDayEventScheduleItemGroupModel(DataService, e.ScheduleItemKey, sType);
                var sbModel = scheduleItem as ScheduledBenefitModel;
                // A denied scheduled benefit cannot be dropped. The user is told why, and the drop
                // is cancelled.
                if (sbModel != null && sbModel.ScheduledBenefitStatusKey == (int)ScheduledBenefitStatus.Denied)
                {
                    var term = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduledBenefit);
                    MessageBox.Show(
                        this,
                        StringFormatter.Format(
                            SetupStrings.CalendarDropAppointment_CannotScheduledDeniedBenefitMessage, term.Singular,
                            term.Plural), Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                    return false;
                }

                // The model's data set holds both the schedule item and its assignment table, so
                // the single Update below saves date changes and any new assignment together.
                var scheduleItemDataSet = scheduleItem.DataSourceRow.Table.DataSet;
                var assignmentTable = scheduleItemDataSet.Tables[ScheduleItemAssignmentEntity._TableName];

                var needsQuestion = false;
                var originalStart = scheduleItem.TargetStartDateLocal;
                var originalEnd = scheduleItem.TargetCompleteDateExclusiveLocal;
                // A loosely scheduled drop becomes a one-day target starting at the drop time with
                // 8 budgeted hours. A drop at the current target start changes nothing and asks
                // nothing. Any other drop moves the start and recomputes the end from the budgeted
                // hours.
                if (e.IsLooselyScheduled)
                {
                    needsQuestion = true;
                    scheduleItem.TargetStartDateLocal = e.StartDateTimeInclusiveLocal;
                    scheduleItem.TargetCompleteDateExclusiveLocal = e.StartDateTimeInclusiveLocal.AddDays(1);
                    scheduleItem.BudgetedHours = new decimal(8);
                }
                else if (scheduleItem.TargetStartDateLocal.HasValue &&
                    e.StartDateTimeInclusiveLocal == scheduleItem.TargetStartDateLocal.Value)
                {

                }
                else
                {
                    needsQuestion = true;
                    scheduleItem.TargetStartDateLocal = e.StartDateTimeInclusiveLocal;
                    // Uses the event's budgeted hours, or 30 when it has none. The end is the
                    // start plus the hours converted to whole minutes. For example, 7.5 hours
                    // gives 450 minutes, so a 09:00 drop ends at 16:30. The default 30 hours gives
                    // 1800 minutes and ends at 15:00 the next day.
                    var hours = (e.BudgetedHours.HasValue ? e.BudgetedHours.Value : new decimal(30));
                    scheduleItem.TargetCompleteDateExclusiveLocal
                        = e.StartDateTimeInclusiveLocal.AddMinutes((int)Math.Round(hours * 60, 0, MidpointRounding.AwayFromZero));
                    scheduleItem.BudgetedHours = hours;
                }
                var saFormOriginalCount = assignmentTable.Rows.Count;
                var selectedStaffCount = assignmentTable.Select(string.Format(
                    new DataSetExpressionFormatter(),
                    "{0:@} = {1}",
                    ScheduleItemAssignmentEntity.StaffKey,
                    e.StaffKey)).Length;
                if (needsQuestion)
                {
                    // The count of assignments belonging to other staff chooses the wording and is
                    // shown in the message. For example, 3 assignments with 1 for the dropped
                    // staff member gives 2. Answering anything but Yes cancels the drop.
                    var numberOfIgnoredOtherStaffAssignments = saFormOriginalCount - selectedStaffCount;

                    var glossaryStaff = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff);
                    var message = numberOfIgnoredOtherStaffAssignments > 0 ?
                        Resources.Strings.
                            CalendarScreens_ReschedulingScheduleItemWithOtherStaffAssigned :
                        Resources.Strings.
                            CalendarScreens_ReschedulingScheduleItemWithNoStaffAssigned;

                    var formattedMessage = StringFormatter.Format(message, 
                        EnumCache.GetTranslatedEnumDescription(sType),
                        !originalStart.HasValue ? "" : originalStart.Value.ToString("G", Formatter.CurrentCulture), 
                        !originalEnd.HasValue ? "" : originalEnd.Value.ToString("G", Formatter.CurrentCulture), 
                        !scheduleItem.TargetStartDateLocal.HasValue ? "" : scheduleItem.TargetStartDateLocal.Value.ToString("G", Formatter.CurrentCulture), 
                        !scheduleItem.TargetCompleteDateExclusiveLocal.HasValue ? "" : scheduleItem.TargetCompleteDateExclusiveLocal.Value.ToString("G", Formatter.CurrentCulture), 
                        Formatter.FormatInteger(numberOfIgnoredOtherStaffAssignments, Formatter.CurrentCulture, true), 
                        glossaryStaff.Plural);

                    if (
                        MessageBox.Show(this,
                                        formattedMessage,
                                        BrandManager.GetProductName(Formatter.CurrentUICulture),
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        e.Cancel = true;
                        return false;
                    }
                }
                // The dropped staff member is assigned only if they have no assignment yet, so a
                // repeated drop does not add duplicate assignment rows.
                if (selectedStaffCount <= 0)
                {
                    var newRow = assignmentTable.NewRow();
                    newRow[ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] = DataService.AllocateUniqueIdentifier(ScheduleItemAssignmentEntity.Instance);
                    newRow[ScheduleItemAssignmentEntity.StaffKey] = e.StaffKey;
                    newRow[ScheduleItemAssignmentEntity.ScheduleItemKey] = e.ScheduleItemKey;
                    assignmentTable.Rows.Add(newRow);
                }
                var resultDS = DataService.Update(scheduleItemDataSet);
                if (resultDS.HasErrors)
                {
                    MessageBox.Show(this, GlossaryTerms.Instance.Translate(resultDS.GetFirstError()),
                                    BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return false;
                }


            }
            else
            {
                // All-day types: an entry is created for the dropped staff member over the drop's
                // date range, and any missing assignments are added before saving.
                var scheduleItemDataSet = ScheduleItemData.ScheduleItemDataSet;
                ScheduleItemData.CreateScheduleEntryRows(
                    DataService,
                    scheduleItemDataSet.Tables[ScheduleEntryEntity._TableName],
                    new[] { e.ScheduleItemKey },
                    e.StaffKey,
                    e.StartDateTimeInclusiveLocal,
                    e.DateTimeRange.LowerInclusive,
                    e.DateTimeRange.UpperExclusive,
                    isLooselyScheduled: e.IsLooselyScheduled);
                ScheduleItemData.MergeInAssignments(DataService, e.StaffKey, scheduleItemDataSet, e.ScheduleItemKey);
                ScheduleItemData.CreateMissingAssignmentRows(DataService, scheduleItemDataSet, e.StaffKey);
                ScheduleItemEntity.Instance.FillSchema(scheduleItemDataSet, false);
                // The query returns the schedule item only when its assignment method is loose.
                // When a row is found, it is switched to strict before saving.
                scheduleItemDataSet.Merge(DataService.QueryTable(ScheduleItemEntity._TableName, Entities.ScheduleItem.Restrict(Fields.ScheduleItemKey == e.ScheduleItemKey &
                                                                                                Fields.StaffAssignmentMethodKey ==
                                                                                                StaffAssignmentMethod.Loose)));

                var scheduleItemRow =
                    scheduleItemDataSet.Tables[ScheduleItemEntity._TableName].Rows.Find(e.ScheduleItemKey);
                
                // Needed for when scheduling in more than one day.
                if (scheduleItemRow != null)
                {
                    scheduleItemRow[ScheduleItemEntity.StaffAssignmentMethodKey] = StaffAssignmentMethod.Strict;
                }

                var result = DataService.Update(scheduleItemDataSet);
                if (result.HasErrors)
                {
                    MessageBox.Show(this, GlossaryTerms.Instance.Translate(result.GetFirstError()),
                                    BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return false;
                }
            }
            RefreshStaffAvailableHours();
            return true;
        }

        /// <summary>
        /// Loads the editable model for one of the four types that cannot be all-day events. Any
        /// other type throws with a message that lists the supported types, so callers must pass a
        /// type already checked with SupportsIsAllDayEvent.
        /// </summary>
        [NotNull]
        private static ScheduleItemGroupModel GetNonAllDayEventScheduleItemGroupModel(IDataService dataService,
                                                                                      int scheduleItemKey,
                                                                                      ScheduleItemType sType)
        {
            if (sType == ScheduleItemType.EducationCourse)
            {
                return
                    EducationCoursePresenter.LoadEducationCourse(dataService, ScheduleItemType.EducationCourse,
                                                                 scheduleItemKey);
            }
            if (sType == ScheduleItemType.ToDo)
            {
                return ToDoPresenter.LoadScheduleItem(dataService, sType, scheduleItemKey);
            }
            if (sType == ScheduleItemType.ScheduledBenefit)
            {
                return
                    ScheduledBenefitPresenter.LoadExistingScheduledBenefit(dataService,
                                                                           (Fields.ScheduleItemKey ==
                                                                            scheduleItemKey));
            }
            if (sType == ScheduleItemType.ScheduledPhoneCall)
            {
                return
                    ScheduledPhoneCallPresenter.LoadExistingScheduledPhoneCall(dataService,
                                                                               (Fields.ScheduleItemKey ==
                                                                                scheduleItemKey));
            }

            var message = StringFormatter.Format(Resources.Strings.CalendarScreen_GetNonAllDayEventScheduleItemGroupModel_ExceptionMessage,
                EnumCache.GetTranslatedEnumDescription(sType), Environment.NewLine,
                EnumCache.GetTranslatedEnumDescription(ScheduleItemType.EducationCourse),
                EnumCache.GetTranslatedEnumDescription(ScheduleItemType.ScheduledBenefit),
                EnumCache.GetTranslatedEnumDescription(ScheduleItemType.ScheduledPhoneCall),
                EnumCache.GetTranslatedEnumDescription(ScheduleItemType.ToDo));

            throw new InvalidOperationException(message);
        }

        /// <summary>
        /// Handles moving or resizing an appointment. It returns null on success, or an error or
        /// cancellation message with e.Cancel set. cancelledByUser is true only when the user
        /// declined the confirmation. Types that cannot be all-day events update the schedule
        /// item's target and assignments. Other types update or split the schedule entry.
        /// </summary>
        internal string ScheduleEntryAppointmentMovingOrResizingHandler(Control parent, IDataService dataService, ScheduleEntryAppointmentChangingArgs e, out bool cancelledByUser)
        {
            cancelledByUser = false;
            var sType = (ScheduleItemType)e.ScheduleItemTypeKey;
            if (!ScheduleItemTypes.SupportsIsAllDayEvent(sType))
            {
                var term = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
                var scheduleItem = GetNonAllDayEventScheduleItemGroupModel(dataService, e.ScheduleItemKey, sType);

                var scheduleItemDataSet = scheduleItem.DataSourceRow.Table.DataSet;
                var assignmentTable = scheduleItemDataSet.Tables[ScheduleItemAssignmentEntity._TableName];
                var saFormOriginalCount = assignmentTable.Rows.Count;
                var selectedStaffCount = assignmentTable.Select(string.Format(
                    new DataSetExpressionFormatter(),
                    "{0:@} = {1}",
                    ScheduleItemAssignmentEntity.StaffKey,
                    e.StaffKey)).Length;

                // Moving to a different staff column deletes the original staff member's
                // assignment rows, so the item moves to the new staff member instead of gaining
                // them as an extra assignee.
                if (e.OrignalStaffKey.HasValue)
                {
                    if (e.OrignalStaffKey.Value != e.StaffKey)
                    {
                        var rows = assignmentTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                            ScheduleItemAssignmentEntity.StaffKey, e.OrignalStaffKey.Value));
                        foreach (var row in rows)
                        {
                            row.Delete();
                        }
                    }
                }

                if (selectedStaffCount <= 0)
                {
                    var newRow = assignmentTable.NewRow();
                    newRow[ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] = dataService.AllocateUniqueIdentifier(ScheduleItemAssignmentEntity.Instance);
                    newRow[ScheduleItemAssignmentEntity.StaffKey] = e.StaffKey;
                    newRow[ScheduleItemAssignmentEntity.ScheduleItemKey] = e.ScheduleItemKey;
                    assignmentTable.Rows.Add(newRow);
                }
                // The count is taken before any rows are deleted or added. If more than one staff
                // member was assigned, the user must confirm. Declining returns before Update, so
                // the edits stay in the local data set and are never saved.
                if (saFormOriginalCount > 1)
                {
                    if (
                        MessageBox.Show(parent,
                                        StringFormatter.Format(
                                            Resources.Strings.CalendarScreens_OtherStaffAssignedErrorMessage,
                                            EnumCache.GetTranslatedEnumDescription(scheduleItem.ScheduleItemType), term,
                                            Environment.NewLine),
                                        BrandManager.GetProductName(Formatter.CurrentUICulture),
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                    {
                        e.Cancel = true;
                        cancelledByUser = true;
                        return Resources.Strings.CalendarScreens_CancelledByUserErrorMessage;
                    }
                }
                scheduleItem.TargetStartDateLocal = e.StartDateTimeInclusiveLocal;
                if (!e.IsLooselyScheduled)
                {
                    // The end is the start plus the entry's scheduled minutes, or 480 minutes when
                    // none are set. For example, an 08:00 start with no scheduled value ends at
                    // 16:00. A loosely scheduled move uses the event's Duration instead. Budgeted
                    // hours are then recalculated from the new range.
                    scheduleItem.TargetCompleteDateExclusiveLocal
                        = e.StartDateTimeInclusiveLocal.AddMinutes((e.ScheduleEntryScheduled == null
                                                                        ? 480
                                                                        : e.ScheduleEntryScheduled.Value));
                    scheduleItem.ScheduleItemModel.CalculateBudgetedHours();
                }
                else
                {
                    scheduleItem.TargetCompleteDateExclusiveLocal = e.StartDateTimeInclusiveLocal.AddMinutes(e.Duration);
                    scheduleItem.ScheduleItemModel.CalculateBudgetedHours();
                }

                var result = dataService.Update(scheduleItemDataSet);

                if (result.HasErrors)
                {
                    e.Cancel = true;
                    return GlossaryTerms.Instance.Translate(result.GetFirstError());
                }
                RefreshStaffAvailableHours();
                return null;
            }


            // With no original scheduled amount, the existing entry is updated in place with the
            // new staff member, duration and start.
            if (e.OriginalScheduleEntryScheduled == null)
            {
                var result =
                    ScheduleItemData.UpdateScheduleEntry(dataService,
                                                                    new ScheduleItemKeyModel()
                                                                        {ScheduleItemKey = e.ScheduleItemKey, ScheduleEntryKey = e.ScheduleEntryKey },
                                                                    e.StaffKey, e.Duration, e.ScheduleEntryScheduled,
                                                                    e.StartDateTimeInclusiveLocal);

                if (result.HasErrors)
                {
                    e.Cancel = true;
                    return GlossaryTerms.Instance.Translate(result.GetFirstError());
                }
            }
            else
            {
                // Otherwise a new entry is created for the moved part, and the original entry is
                // reduced or removed.
                var ds = ScheduleItemData.ScheduleItemDataSet;

                ScheduleItemData.CreateScheduleEntryRows(
                    dataService,
                    ds.Tables[ScheduleEntryEntity._TableName],
                    new[] { e.ScheduleItemKey },
                    e.StaffKey,
                    e.StartDateTimeInclusiveLocal,
                    e.DateTimeRange.LowerInclusive,
                    e.DateTimeRange.UpperExclusive,
                    false,
                    e.OriginalScheduleEntryScheduled,
                    e.ScheduleEntryKey
                    );

                ScheduleItemData.MergeInAssignments(dataService, e.StaffKey, ds, e.ScheduleItemKey);
                ScheduleItemData.CreateMissingAssignmentRows(dataService, ds, e.StaffKey);
                var scheduleEntry =
                    dataService.QueryRow(Entities.ScheduleEntry.Restrict(Fields.ScheduleEntryKey ==
                                                                         e.ScheduleEntryKey));
                if (scheduleEntry != null)
                {
                    ds.Tables[ScheduleEntryEntity._TableName].ImportRow(scheduleEntry);

                    var se = ds.Tables[ScheduleEntryEntity._TableName].Rows.Find(e.ScheduleEntryKey);
                    // Reads the scheduled minutes from the first row of the entry table. For
                    // example, an original 480 minus 120 leaves 360 on the original entry. A
                    // result of zero or less deletes the original entry.
                    var scheduled = (int)ds.Tables[ScheduleEntryEntity._TableName].Rows[0][ScheduleEntryEntity.ScheduleEntryScheduled];

                    int? newScheduled = (e.OriginalScheduleEntryScheduled  - scheduled);
                    if ((newScheduled ?? 0) > 0)
                    {
                        se[ScheduleEntryEntity.ScheduleEntryScheduled] = newScheduled;
                    }
                    else
                    {
                        se.Delete();
                    }
                }
                var result = dataService.Update(ds);
                if (result.HasErrors)
                {
                    e.Cancel = true;
                    return GlossaryTerms.Instance.Translate(result.GetFirstError());
                }
            }
            RefreshStaffAvailableHours();
            return null;
        }

        /// <summary>
        /// Enables the info, attaches it to the control and shows it at once, because tooltips here
        /// are only shown explicitly.
        /// </summary>
        private void ShowAppointmentToolTip(Control control, UltraToolTipInfo ultraToolTip)
        {
            ultraToolTip.Enabled = DefaultableBoolean.True;
            _toolTipManager.SetUltraToolTip(control, ultraToolTip);
            _toolTipManager.ShowToolTip(control);
        }

        [CanBeNull]
        protected UltraToolTipInfo GetAppointmentToolTip(ToolTipDisplayedArgs e)
        {
            if (e.ScheduleItemKey == null)
            {
                _toolTipManager.HideToolTip();
                return null;
            }
            if (e.ScheduleEntryKey == null)
            {
                return null;
            }

            var ultraToolTipInfo = e.UltraToolTipInfo as UltraToolTipInfo;

            if (ultraToolTipInfo == null)
            {
                var expr = CalendarScheduleItem.StaffExpressionByScheduleEntryForStaffForToolTip(
                    Entities.ScheduleEntry,
                    (Fields.ScheduleEntryKey == e.ScheduleEntryKey.Value));
                var table = DataService.QueryTable(expr);
                if (table == null || table.Rows.Count <= 0)
                {
                    return null;
                }

                var appointmentData = table.Rows[0];
                // The type image is set on the tooltip manager's shared appearance before the
                // tooltip is built.
                _toolTipManager.Appearance.Image = ScheduleItemIcons.GetScheduleItemTypeImage((ScheduleItemType) appointmentData[Fields.ScheduleItemTypeKey.Name]);

                var assignmentActiveRank = appointmentData.Field<int?>(Fields.ScheduleItemAssignmentActiveRank.Name);
                // An assignment rank below 999999999 marks an active assignment and is passed on
                // as its rank. A null rank, or a value of 999999999 or more, passes no rank. For
                // example, 3 gives an active assignment with rank 3.
                var isActiveAssignment = assignmentActiveRank.HasValue && assignmentActiveRank.Value < 999999999;

                var activeRank = (assignmentActiveRank.HasValue && assignmentActiveRank.Value < 999999999) ? (int?) assignmentActiveRank.Value : null;

                ultraToolTipInfo = ToolTipFactory.CreateScheduleEntryToolTip(
                    appointmentData[Fields.GalsaVelscription.Name].ToString(),
                    appointmentData[Fields.ClientId.Name].ToString(),
                    appointmentData[Fields.EngagementDescription.Name].ToString(),
                    appointmentData[Fields.EngagementTemplateEngagementTemplateId.Name].ToString(),
                    appointmentData[Fields.ActivityDescription.Name].ToString(),
                    appointmentData[Fields.ActivityId.Name].ToString(),
                    EnumCache.GetTranslatedEnumDescription((ScheduleItemType) appointmentData[Fields.ScheduleItemTypeKey.Name]),
                    appointmentData[Fields.Description.Name].ToString(),
                    appointmentData.Field<DateTime?>(Fields.TargetStartDateUtc.Name),
                    appointmentData.Field<DateTime?>(Fields.TargetCompleteDateUtc.Name),
                    appointmentData[Fields.TrackingDescriptionDescription.Name].ToString(),
                    appointmentData[Fields.PriorityDescription.Name].ToString(),
                    appointmentData[Fields.ScheduleItemNote.Name].ToString(),
                    isActiveAssignment,
                    activeRank,
                    (int) appointmentData[Fields.ScheduleEntryScheduled.Name],
                    new DateTimeRange(((DateTime) appointmentData[Fields.ScheduleEntryStartUtc.Name]).ToLocalTime(),
                                      ((DateTime) appointmentData[Fields.ScheduleEntryEndUtc.Name]).ToLocalTime()),
                    appointmentData.Field<string>("calendar_category__description"),
                    appointmentData.Field<int?>(Fields.Color.Name)
                    );
            }
            return ultraToolTipInfo;
        }

        [CanBeNull]
        internal UltraToolTipInfo GetOwnerToolTip(ToolTipDisplayedArgs e, string availableHoursRangeText)
        {
            if (!e.StaffKey.HasValue)
            {
                return null;
            }

            var dr = _staffDataTable.Rows.Find(e.StaffKey);
            if (dr == null)
            {
                return null;
            }

            _toolTipManager.Appearance.Image = Loader.LoadImage("SetupStaff", ImageTypes.Icon16);
            return ToolTipFactory.CreateStaffHoursToolTip(e.StaffDescription, (decimal) dr["TargetHours"], (decimal) dr["ScheduledHours"],
                                                       (decimal) dr["AvailableHours"],
                                                       dr.Field<bool?>("IsQualfiedForSelectedItem"), availableHoursRangeText);
        }
        
        protected void HideToolTip()
        {
            _toolTipManager.HideToolTip();
        }

        #region OutlookCalendarPane Events

        /// <summary>
        /// When Outlook is installed, puts the three Outlook menu items at the top of the control's
        /// context menu, ahead of its existing items. Their click handlers create a new Outlook
        /// appointment or task.
        /// </summary>
        protected void ContextMenuStripOpeningHandler(Control control)
        {
            var cms = control.ContextMenuStrip;

            if (OutlookManager.IsOutlookInstalled)
            {
                EventHandler createOutlookAppointmentClickHandler = (s, args) => CreateNewOutlookAppointmentDialog();
                EventHandler createOutlookTaskClickHandler = (s, args) => CreateNewOutlookTasksDialog();
                var outlookMenuItems = CalendarUtils.GetOutlookMenuItems(createOutlookAppointmentClickHandler, createOutlookTaskClickHandler);
                cms.Items.Insert(0, outlookMenuItems[0]);
                cms.Items.Insert(1, outlookMenuItems[1]);
                cms.Items.Insert(2, outlookMenuItems[2]);
            }
        }

        /// <summary>
        /// When a staff column is closed, the staff member is removed from the saved list, the
        /// selection model is rebuilt from the saved keys and applied, and appointments reload.
        /// Keys that do not parse, or that are not in the saved list, are ignored.
        /// </summary>
        internal void CalendarWithMultipleViewsControlCalendarOwnerDeleted(object sender, CalendarOwnerDeletedArgs e)
        {
            int ownerKey;
            if (!Int32.TryParse(e.OwnerKey, NumberStyles.Integer, CultureInfo.InvariantCulture, out ownerKey))
                return;

            if (!_calendarSettings.SharedCalendarStaffKeySelectedCollection.Contains(ownerKey))
                return;

            _calendarSettings.SharedCalendarStaffKeySelectedCollection.Remove(ownerKey);
            
            _staffSelectionModel.StaffDataSet.Clear();
            // By this point the first-time flag is already cleared, so this returns the saved list
            // without re-filtering it.
            _staffSelectionModel.AddStaff(StaffKeysFromClientSettings());

            RefreshStaffFromSelectionModel();
            StartBackgroundWorker();
        }

        /// <summary>
        /// A change of description format needs a full reload, because descriptions are built while
        /// loading.
        /// </summary>
        internal void CalendarWithMultipleViewsControlAppointmentDescriptionFormatTypeChanged(object sender, EventArgs e)
        {
            StartBackgroundWorker();
        }

        /// <summary>
        /// Date used to preset a new Outlook appointment. Null here, which means no date is preset.
        /// </summary>
        protected virtual DateTime? SelectedDate()
        {
            return null;
        }

        /// <summary>
        /// Reports a switch to the day view, passing whether the timeline view is visible. If the
        /// day view shows one day that falls on a leading or trailing day of the pane's months, the
        /// pane scrolls to that day's month. Otherwise the general ensure-visible logic is used.
        /// </summary>
        protected internal void OutlookCalendarPaneDaySelected(CalendarWithMultipleViewsControl calendarWithMultipleViewsControl)
        {
            if (CalendarMenuItemOptionChanged != null)
            {
                CalendarMenuItemOptionChanged(this, new CalendarMenuItemOptionChangedArgs(CalendarMenuItemOption.Day, CalendarWithMultipleViewsControl.UltraTimelineView.Visible));
            }

            // Date was selected and the ultra day view is visible.
            if (calendarWithMultipleViewsControl.UltraDayView.VisibleDays.Count == 1 && CalendarUtils.IsTrailingOrLeadingDay(calendarWithMultipleViewsControl.UltraDayView.VisibleDays[0].Day, OutlookCalendarPane.FirstVisibleMonthNumber, OutlookCalendarPane.LastVisibleMonthNumber))
            {
                OutlookCalendarPane.EnsureMonthVisible(calendarWithMultipleViewsControl.UltraDayView.VisibleDays[0].Day.Month);
            }
            else
            {
                CalendarUtils.EnsureMonthIsVisible(OutlookCalendarPane, CalendarInfo);
            }
        }

        /// <summary>
        /// A pane selection of exactly 7 days opens the week view, and any other count opens the
        /// month view. The choice is saved and reported. The view then scrolls to the day after the
        /// first selected range's start, so a range that starts on a Sunday scrolls to the Monday.
        /// </summary>
        protected void OutlookCalendarPaneWeekSelected(CalendarWithMultipleViewsControl calendarWithMultipleViewsControl)
        {
            var activeDateRanges = CalendarInfo.AlternateSelectedDateRanges;
            var daysCount = activeDateRanges.SelectedDaysCount;
            var selectedDays = activeDateRanges[0].StartDate;
            var selectedDayPlusOne = selectedDays.AddDays(1);           
                
            if (daysCount == 7)
            {
                calendarWithMultipleViewsControl.ShowWeekView();
                SaveToolBarKey(CalendarMenuItemOption.Week);
                
                if (CalendarMenuItemOptionChanged != null)
                {
                    CalendarMenuItemOptionChanged(this, new CalendarMenuItemOptionChangedArgs(CalendarMenuItemOption.Week, false));
                }
                
                calendarWithMultipleViewsControl.UltraWeekView.ScrollDayIntoView(selectedDayPlusOne);
            }
            else
            {
                calendarWithMultipleViewsControl.ShowMonthView();
                SaveToolBarKey(CalendarMenuItemOption.Month);

                if (CalendarMenuItemOptionChanged != null)
                {
                    CalendarMenuItemOptionChanged(this, new CalendarMenuItemOptionChangedArgs(CalendarMenuItemOption.Month, false));
                }
                calendarWithMultipleViewsControl.UltraMonthViewSingle.ScrollDayIntoView(selectedDayPlusOne, true);
            }

            CalendarUtils.EnsureMonthIsVisible(OutlookCalendarPane, CalendarInfo);
        }

        /// <summary>
        /// Saves the view chosen in the hosted control before passing the event on to this
        /// control's subscribers.
        /// </summary>
        internal void CalendarWithMultipleViewsControlCalendarMenuItemOptionChanged(object sender, CalendarMenuItemOptionChangedArgs e)
        {
            SaveToolBarKey(e.CalendarMenuItemOption);
            if (CalendarMenuItemOptionChanged != null)
            {
                CalendarMenuItemOptionChanged(this, e);
            }            
        }
        #endregion

        #region Appointment Selected

        /// <summary>
        /// Hook for refreshing one grid row after its schedule item changes. It does nothing here.
        /// </summary>
        protected virtual void RefreshSingleScheduleItemGridRow(int scheduleItemKey)
        {
        }

        /// <summary>
        /// Delegates double-click handling, passing the user's staff key, the active owner, the
        /// open-appointment and Outlook-create helpers and the holiday callback. Outlook wrapper
        /// failures are shown with no owner window.
        /// </summary>
        internal void CalendarViewDoubleClick(object sender, EventArgs e)
        {
            try
            {
                CalendarUtils.CalendarViewDoubleClickHandler(sender, _dataService.Authorization.StaffKey, ActiveOwner, CalendarInfo, OpenAppointmentItemHelper, CalendarUtils.CreateOutlookItemInOutlookForm, OnHolidayClicked);
            }
            catch (OutlookComWrapperException ex)
            {
                OutlookErrorForm.Show(null, ex);
            }
        }

        [CanBeNull]
        protected virtual Owner ActiveOwner
        {
            get { return null; }
        }

        /// <summary>
        /// Rebuilds a single schedule item's appointments. The old ones are copied to a list first,
        /// so removing them does not change the collection being enumerated. New ones are added
        /// only when the item's category is selected and a description format exists, and only for
        /// staff currently shown as owners.
        /// </summary>
        protected void RefreshAppointments(int scheduleItemKey, ScheduleItemType scheduleItemType)
        {
            var scheduleOldItemAppointments =
                CalendarUtils.GetScheduleItemAppointments(CalendarInfo, scheduleItemKey).ToList();

            foreach (var appointment in scheduleOldItemAppointments)
            {
                CalendarInfo.Appointments.Remove(appointment);
            }
            if (ScheduleItemTypeIsChecked(scheduleItemType))
            {
                if (!ScheduleItemDescriptionFormatType.HasValue)
                {
                    return;
                }

                CalendarUtils.AddScheduleEntryAppointments(DataService, CalendarInfo, scheduleItemKey, StaffDataTableRows.AsEnumerable().Select(x => (int)x["staff_KEY"]), ScheduleItemDescriptionFormatType.Value);
            }
        }

        /// <summary>
        /// When several appointments are selected, each selected appointment is opened. Otherwise
        /// only the one that was double-clicked is opened.
        /// </summary>
        private void OpenAppointmentItemHelper(Appointment dayAppt)
        {
            if (CalendarInfo.SelectedAppointments.Count > 1)
            {
                foreach (var appt in CalendarInfo.SelectedAppointments)
                {
                    OpenAppointment(appt);
                }
            }
            else
            {
                OpenAppointment(dayAppt);
            }
        }

        /// <summary>
        /// Opens an appointment. Outlook appointments open in Outlook. A schedule-item appointment
        /// with an entry key opens its form and then refreshes its grid row, its appointments and
        /// its owner's hours, whatever the form returned. Appointments whose owner key is not an
        /// integer are ignored.
        /// </summary>
        private void OpenAppointment(Appointment appt)
        {
            var ownerKey = Formatter.ParseInteger(appt.OwnerKey, CultureInfo.InvariantCulture);
            if (!ownerKey.HasValue)
            {
                return;
            }
            if (!CalendarUtils.OpenOutlookAppointment(this, appt))
            {
                var scheduleItemAppointment = appt as ScheduleItemAppointment;
                if (scheduleItemAppointment != null)
                {
                    if (scheduleItemAppointment.ScheduleEntryKey != null)
                    {
                        OpenScheduleItemOrEntryForm(scheduleItemAppointment.ScheduleItemKey, scheduleItemAppointment.ScheduleEntryKey.Value, scheduleItemAppointment.ScheduleItemType, FindForm(), DataService);
                        RefreshSingleScheduleItemGridRow(scheduleItemAppointment.ScheduleItemKey);
                        RefreshAppointments(scheduleItemAppointment.ScheduleItemKey, scheduleItemAppointment.ScheduleItemType);
                        RefreshStaffAvailableHours(new[] { ownerKey.Value });
                    }
                }
            }
        }


        /// <summary>
        /// Types that can be all-day events open the schedule entry form. Other types open the
        /// schedule item form in edit mode. The result is true when the form reports a result.
        /// </summary>
        internal static bool OpenScheduleItemOrEntryForm(int scheduleItemKey, int scheduleEntryKey, ScheduleItemType sType, Form parentForm, IDataService dataService)
        {
            if (ScheduleItemTypes.SupportsIsAllDayEvent(sType))
            {
                return ScheduleEntryForm.Show(parentForm, dataService, scheduleEntryKey, scheduleItemKey);
            }
            var a = new OpenScheduleItemArgs()
                        {
                            ScheduleItemType = sType,
                            ScheduleItemKey = scheduleItemKey,
                            OpenMode = SchedulingItemForm.OpenMode.Edit
                        };
            return SchedulingItemForm.OpenScheduleItem(parentForm, a).HasValue;
        }
        #endregion

        /// <summary>
        /// Shows the staff hours tooltip only when one could be built for the hovered owner.
        /// </summary>
        internal void HandleOwnerToolTipDisplaying(ToolTipDisplayedArgs e, Control control, string availableHoursRangeText)
        {
            var toolTipInfo = GetOwnerToolTip(e, availableHoursRangeText);
            if (toolTipInfo != null)
            {
                ShowAppointmentToolTip(control, toolTipInfo);
            }
        }
        /// <summary>
        /// Shows the entry tooltip only when one was built. GetAppointmentToolTip already hides the
        /// tooltip when no schedule item is under the pointer.
        /// </summary>
        internal void HandleAppointmentToolTipDisplaying(ToolTipDisplayedArgs e, Control control)
        {
            var toolTipInfo = GetAppointmentToolTip(e);
            if (toolTipInfo != null)
            {
                ShowAppointmentToolTip(control, toolTipInfo);
            }
        }

        /// <summary>
        /// Bound to the Schedule Base View for the click and doubleclick grid events for each tab (Urgent, Scheduling and Pending) to 
        /// notify of changed active rows.
        /// </summary>
        /// <param name="grid">The grid.</param>
        /// <param name="scheduleItemUrgentTab">The schedule item urgent tab.</param>
        /// <param name="selectedStaffKeys">The selected staff keys.</param>
        /// <returns>Nullable Int - Returns the earliest schedule entry key in a selected schedule item row.</returns>
        [CanBeNull]
        internal int? GetEarliestScheduleEntryKeyForSelectedRowAndEnsureApppointmentVisible(Infragistics.Win.UltraWinGrid.UltraGrid grid, ScheduleItemUrgentTabControl scheduleItemUrgentTab, IEnumerable<int> selectedStaffKeys)
        {
            // The result stays null when the grid has no active row or no open entry is found. The
            // calendar dates are only changed when both a key and a start date were found.
            int? scheduleEntryKey = null;
            DateTime? startDate = null;

            if (grid.ActiveRow != null)
            {
                var activeRow = grid.ActiveRow;
                if (activeRow.Band.Index == 0)
                {
                    var sModel = activeRow.ListObject as ScheduleItemModelWithHours;
                    if (sModel != null)
                    {
                        // A collapsed item row whose assignments have not been loaded yet loads
                        // them first, so sModel.Staff holds the assigned staff before it is
                        // searched.
                        if (activeRow.HasExpansionIndicator && !activeRow.Expanded && !activeRow.HasChild())
                        {
                            scheduleItemUrgentTab.LoadAssignments(sModel, true);
                        }

                        var filteredStaff = from x in sModel.Staff where selectedStaffKeys.Contains(x.StaffKey) select x;
                        scheduleEntryKey = FindEarliestScheduleEntry(filteredStaff, out startDate);
                    }
                }
                else if (activeRow.Band.Index == 1)
                {
                    // A staff row counts only if that staff member is shown as an owner. Its
                    // earliest open entry is then used.
                    var staffWithHours = activeRow.ListObject as StaffWithHours;
                    if (staffWithHours != null && selectedStaffKeys.Where(x => x == staffWithHours.StaffKey).Any())
                    {
                        scheduleEntryKey = FindEarliestScheduleEntry(new[] { staffWithHours }, out startDate);
                    }
                }
                else if (activeRow.Band.Index == 2)
                {
                    // An entry row uses its own start and key, provided its parent staff member is
                    // shown as an owner.
                    var sea = activeRow.ListObject as ScheduleEntryAssignmentModel;
                    if (sea != null)
                    {
                        var oldSkey = sea.Parent.StaffKey;
                        if (selectedStaffKeys.Where(x => x == oldSkey).Any())
                        {
                            startDate = sea.Start;
                            scheduleEntryKey = sea.ScheduleEntryKey;    
                        }
                    }
                }
                if (scheduleEntryKey.HasValue && startDate.HasValue)
                {
                    SetVisibleDays(startDate);
                }
                else
                {
                    return null;
                }
                
            }
            return scheduleEntryKey;
        }

        /// <summary>
        /// Selects the dates around startDate that match the current view, then makes that day
        /// active and shows its month in the navigator. startDate must have a value, which the
        /// caller checks.
        /// </summary>
        private void SetVisibleDays(DateTime? startDate)
        {
            // The day view changes to a work week only when it already shows more than one day. A
            // view that matches none of the checks selects just the single day.
            if (CalendarWithMultipleViewsControl.UltraDayView.Visible &&
                CalendarInfo.AlternateSelectedDateRanges.SelectedDaysCount > 1)
            {
                CalendarUtils.SelectWorkWeek(CalendarInfo, startDate.Value, false);
            }
            else if (CalendarWithMultipleViewsControl.UltraWeekView.Visible)
            {
                CalendarUtils.SelectFullWeek(CalendarInfo, startDate.Value, false);
            }
            else if (CalendarWithMultipleViewsControl.UltraMonthViewSingle.Visible)
            {
                CalendarUtils.SelectFullMonth(CalendarInfo, startDate.Value, false);
            }
            else
            {
                CalendarInfo.AlternateSelectedDateRanges.Clear();
                CalendarInfo.AlternateSelectedDateRanges.Add(startDate.Value);
            }
            var dateRange = CalendarInfo.AlternateSelectedDateRanges[0];
            Day day = null;
            foreach (var d in dateRange.Days)
            {
                if (d.Date.Date == startDate.Value.Date)
                {
                    day = d;
                    break;
                }
            }
            if (day != null)
            {
                CalendarInfo.ActiveDay = day;
                OutlookCalendarPane.OutlookDateNavigator.EnsureVisible(day.Month);
            }
        }

        /// <summary>
        /// Finds the entry with the earliest Start among the given staff's entries that are open at
        /// the training-adjusted current time. Entries with equal starts keep their source order,
        /// because OrderBy is stable. When there are none, it returns null and startDate stays
        /// null.
        /// </summary>
        private static int? FindEarliestScheduleEntry(IEnumerable<StaffWithHours> staff, out DateTime? startDate)
        {
            var now = TrainingDateOverride.Instance.Now;
            var scheduleEntries = (from staffWithHours in staff
                                   from scheduleEntry in staffWithHours.ScheduleEntries
                                   where scheduleEntry.IsOpen(now)
                                   orderby scheduleEntry.Start
                                   select new { scheduleEntry.ScheduleEntryKey, scheduleEntry.Start }).ToList();

            startDate = null;
            if (scheduleEntries.Any())
            {
                var first = scheduleEntries.First();
                startDate = first.Start;
                return first.ScheduleEntryKey;
            }
            return null;
        }

        /// <summary>
        /// Throws InvalidOperationException when Items has no schedule-item option for the type.
        /// </summary>
        private ScheduleItemAppointmentTypeOption ScheduleItemTypeToScheduleItemAppointmentTypeOption(ScheduleItemType scheduleItemType)
        {
            return (from x in Items
                    let y = x as ScheduleItemAppointmentTypeOption
                    where y != null && y.Type == scheduleItemType
                    select y).First();
        }

        /// <summary>
        /// Returns true at once if the type's category is already shown. Otherwise it asks whether
        /// to show this type, show all schedule item types, or cancel. It returns false only for
        /// cancel, so closing the dialog any other way returns true without changing any selection.
        /// </summary>
        internal bool PromptIfTypeNotSelected(ScheduleItemType type)
        {
            var sia = ScheduleItemTypeToScheduleItemAppointmentTypeOption(type);
            var pluralGlossaryForScheduleItem = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduleItem).Plural;
            var pluralDescriptionForScheduleItem = GlossaryTerms.Instance.Translate(ScheduleItemTypes.GetPluralDescription(type));
            if (!sia.Selected)
            {
                using (var vistaDialog = new VistaStyleTaskDialog.VistaStyleTaskDialog())
                {
                    vistaDialog.Text = Resources.Strings.CalendarScreensManageStaff_PromptIfTypeNotSelectedDialogTitle;
                    vistaDialog.BoxIcon = Loader.LoadImage("information", ImageTypes.Icon32x32Win32);

                    vistaDialog.InstructionText = StringFormatter.Format(Resources.Strings.CalendarScreensManageStaff_PromptIfTypeNotSelectedDialogInstructionText, pluralDescriptionForScheduleItem);
                    vistaDialog.DetailText = StringFormatter.Format(Resources.Strings.CalendarScreensManageStaff_PromptIfTypeNotSelectedDialogDetailText, pluralDescriptionForScheduleItem);

                    vistaDialog.TaskButtons = new[]
                        {
                            new VistaStyleTaskDialog.VistaStyleTaskDialog.TaskButton("yes")
                                {Text = StringFormatter.Format(Resources.Strings.CalendarScreensManageStaff_PromptIfTypeNotSelectedDialogYesButtonText, pluralDescriptionForScheduleItem)},
                            new VistaStyleTaskDialog.VistaStyleTaskDialog.TaskButton("yes2")
                                {Text = StringFormatter.Format(Resources.Strings.CalendarScreensManageStaff_PromptIfTypeNotSelectedDialogYes2ButtonText, pluralGlossaryForScheduleItem)},
                            new VistaStyleTaskDialog.VistaStyleTaskDialog.TaskButton("cancel")
                                {Text = Resources.Strings.CalendarScreensManageStaff_PromptIfTypeNotSelectedDialogCancelButtonText, InitialFocus = true}
                        };

                    vistaDialog.ShowDialog(this);
                    var result = vistaDialog.DialogResult;

                    if (result.TaskButtonResultKey == "yes")
                    {
                        sia.Selected = true;
                    }
                    if (result.TaskButtonResultKey == "yes2")
                    {
                        foreach (var item in Items)
                        {
                            var sid = item as ScheduleItemAppointmentTypeOption;
                            if (sid != null)
                            {
                                sid.Selected = true;
                            }
                        }
                    }
                    if (result.TaskButtonResultKey == "cancel")
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Keeps the date pane in step with the timeline. When the timeline's visible range leaves
        /// the pane's widened range, the pane scrolls one month forward or back if the range
        /// overlaps that shifted range. Larger jumps do not scroll the pane.
        /// </summary>
        internal void UltraTimelineView_VisibleDateTimeRangeChanged(object sender, VisibleDateTimeRangeChangedEventArgs e)
        {
            if (!e.VisibleDateTimeRange.IntersectsWith(OutlookCalendarPane.VisibleStartMinusTwoWeeksLocalTime, OutlookCalendarPane.VisibleEndDatePlusTwoWeeksLocalTime))
            {
                if (e.VisibleDateTimeRange.IntersectsWith(OutlookCalendarPane.VisibleStartMinusTwoWeeksLocalTime.AddMonths(1), OutlookCalendarPane.VisibleEndDatePlusTwoWeeksLocalTime.AddMonths(1)))
                {
                    OutlookCalendarPane.OutlookDateNavigator.Scroll(1);
                }
                else if (e.VisibleDateTimeRange.IntersectsWith(OutlookCalendarPane.VisibleStartMinusTwoWeeksLocalTime.AddMonths(-1), OutlookCalendarPane.VisibleEndDatePlusTwoWeeksLocalTime.AddMonths(-1)))
                {
                    OutlookCalendarPane.OutlookDateNavigator.Scroll(-1);
                }
            }
        }

        /// <summary>
        /// Replaces the selection with the single given date, shows its month in the navigator and
        /// makes it the active day.
        /// </summary>
        protected void SetCalendarActiveDay(DateTime date)
        {
            CalendarInfo.AlternateSelectedDateRanges.Clear();
            var dr = CalendarInfo.AlternateSelectedDateRanges.Add(date);
            OutlookCalendarPane.OutlookDateNavigator.EnsureVisible(dr.Days[0].Month);
            CalendarInfo.ActiveDay = dr.Days[0];
        }

        /// <summary>
        /// Range selected in the derived screen. Null here.
        /// </summary>
        protected virtual DateTimeRange? SelectedDateTimeRange
        {
            get { return null; }
        }

        /// <summary>
        /// IAddOnTheFlyData entry point. It passes the data and the hosted calendar control to
        /// CalendarUtils and returns its result.
        /// </summary>
        public bool GetData(object data)
        {
            return CalendarUtils.SetScheduleItemGroupModelData(data, CalendarWithMultipleViewsControl, null, null, false);
        }

        /// <summary>
        /// Read by UpdateSelectedAppointmentAppearances to suppress scrolling while the grid
        /// changes its active row.
        /// </summary>
        protected DynamicallyBindable<bool> ChangingActiveRowInGrid
        {
            get
            {
                return _changingActiveRowInGrid;
            }
            set
            {
                _changingActiveRowInGrid = value;
            }
        }

        /// <summary>
        /// Context menu for the staff selection dialog. Its add and edit entries open the staff
        /// setup screen, and rows are identified by staff_KEY.
        /// </summary>
        private static OnTheFlyContextMenuStrip GetContextMenuStrip()
        {
            var cm = new OnTheFlyContextMenuStrip
            {
                CreateEntryScreenDelegate = delegate
                    {
                        return new StaffSetupScreen();
                    }
            };
            cm.KeyMember = "staff_KEY";
            cm.OnTheFlyStrings = new StaffOnTheFlyStrings();
            // Adding, editing and deleting staff from the dialog's menu each require the matching
            // staff privilege.
            cm.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Add);
            cm.AllowEdit = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Edit);
            cm.AllowDelete = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Delete);

            return cm;
        }

        /// <summary>
        /// Hook used to show or hide the urgent tab and refresh it. It does nothing here.
        /// </summary>
        internal virtual void SetUrgentTabVisibilityAndRefresh(bool forceRefresh)
        {
            
        }

        /// <summary>
        /// Unregisters the MAPI folder events before disposing the listener. The designer container
        /// owns the calendar info, the calendar look and the dock manager, so disposing it releases
        /// them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnregisterMapiFolderChangeEvents();
                if (_outlookFolderListener != null)
                {
                    _outlookFolderListener.Dispose();
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. panel2, which holds the date pane, is docked left, and panel3 is docked
        /// at the bottom, both through the dock manager; panel1 fills the rest. The calendar info
        /// and look are created here in the Office2010 style, which ShowCalendarControl checks for
        /// the month view.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane1 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedLeft, new System.Guid("4bb567df-9a80-4096-9747-783219afc7f0"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane1 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("988931fa-babd-4b43-afc8-e4f6cf15dba4"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("4bb567df-9a80-4096-9747-783219afc7f0"), -1);
            Infragistics.Win.UltraWinDock.DockAreaPane dockAreaPane2 = new Infragistics.Win.UltraWinDock.DockAreaPane(Infragistics.Win.UltraWinDock.DockedLocation.DockedBottom, new System.Guid("3a56d863-b2e0-4e4f-83e8-22e56895f020"));
            Infragistics.Win.UltraWinDock.DockableControlPane dockableControlPane2 = new Infragistics.Win.UltraWinDock.DockableControlPane(new System.Guid("b44a6dda-be4b-4c53-9a37-275bce384886"), new System.Guid("00000000-0000-0000-0000-000000000000"), -1, new System.Guid("3a56d863-b2e0-4e4f-83e8-22e56895f020"), -1);
            this.panel2 = new System.Windows.Forms.Panel();
            this._outlookCalendarPane = new OutlookCalendarPane();
            this.panel3 = new KernelStackSpaceProtectionPanel();
            this.ultraCalendarInfo1 = new UltraCalendarInfo(this.components);
            this.ultraCalendarLook1 = new UltraCalendarLook(this.components);
            this.panel1 = new KernelStackSpaceProtectionPanel();
            this.ultraDockManager1 = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
            this._scheduleBaseViewUnpinnedTabAreaLeft = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._scheduleBaseViewUnpinnedTabAreaRight = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._scheduleBaseViewUnpinnedTabAreaTop = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._scheduleBaseViewUnpinnedTabAreaBottom = new Infragistics.Win.UltraWinDock.UnpinnedTabArea();
            this._scheduleBaseViewAutoHideControl = new Infragistics.Win.UltraWinDock.AutoHideControl();
            this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.windowDockingArea2 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
            this.dockableWindow2 = new Infragistics.Win.UltraWinDock.DockableWindow();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).BeginInit();
            this.windowDockingArea1.SuspendLayout();
            this.dockableWindow1.SuspendLayout();
            this.windowDockingArea2.SuspendLayout();
            this.dockableWindow2.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this._outlookCalendarPane);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel2.Location = new System.Drawing.Point(2, 22);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(221, 522);
            this.panel2.TabIndex = 0;
            // 
            // _outlookCalendarPane
            // 
            this._outlookCalendarPane.BackColor = System.Drawing.Color.White;
            this._outlookCalendarPane.DateType = ScheduleItemDateType.Target;
            this._outlookCalendarPane.Dock = System.Windows.Forms.DockStyle.Fill;
            this._outlookCalendarPane.Location = new System.Drawing.Point(0, 0);
            this._outlookCalendarPane.Name = "_outlookCalendarPane";
            this._outlookCalendarPane.ShowDatesRadioButtons = false;
            this._outlookCalendarPane.Size = new System.Drawing.Size(221, 522);
            this._outlookCalendarPane.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.Location = new System.Drawing.Point(2, 22);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(597, 195);
            this.panel3.TabIndex = 2;
            // 
            // ultraCalendarInfo1
            // 
            this.ultraCalendarInfo1.DataBindingsForAppointments.BindingContextControl = this;
            this.ultraCalendarInfo1.DataBindingsForOwners.BindingContextControl = this;
            // 
            // ultraCalendarLook1
            // 
            this.ultraCalendarLook1.ViewStyle = ViewStyle.Office2010;
            // 
            // panel1
            // 
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(234, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(605, 322);
            this.panel1.TabIndex = 1;
            // 
            // ultraDockManager1
            // 
            this.ultraDockManager1.CompressUnpinnedTabs = false;
            this.ultraDockManager1.DefaultPaneSettings.AllowClose = DefaultableBoolean.False;
            this.ultraDockManager1.DefaultPaneSettings.BorderStylePane = UIElementBorderStyle.WindowsVista;
            dockAreaPane1.DockedBefore = new System.Guid("3a56d863-b2e0-4e4f-83e8-22e56895f020");
            dockableControlPane1.Control = this.panel2;
            dockableControlPane1.OriginalControlBounds = new System.Drawing.Rectangle(234, 0, 200, 322);
            dockableControlPane1.Size = new System.Drawing.Size(100, 100);
            dockAreaPane1.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane1});
            dockAreaPane1.Size = new System.Drawing.Size(229, 526);
            dockAreaPane2.ChildPaneStyle = Infragistics.Win.UltraWinDock.ChildPaneStyle.HorizontalSplit;
            dockableControlPane2.Control = this.panel3;
            dockableControlPane2.OriginalControlBounds = new System.Drawing.Rectangle(0, 310, 638, 139);
            dockableControlPane2.Size = new System.Drawing.Size(100, 100);
            dockAreaPane2.Panes.AddRange(new Infragistics.Win.UltraWinDock.DockablePaneBase[] {
            dockableControlPane2});
            dockAreaPane2.Size = new System.Drawing.Size(605, 223);
            this.ultraDockManager1.DockAreas.AddRange(new Infragistics.Win.UltraWinDock.DockAreaPane[] {
            dockAreaPane1,
            dockAreaPane2});
            this.ultraDockManager1.DragWindowStyle = Infragistics.Win.UltraWinDock.DragWindowStyle.LayeredWindows7Indicators;
            this.ultraDockManager1.HostControl = this;
            this.ultraDockManager1.ShowCloseButton = false;
            this.ultraDockManager1.WindowStyle = Infragistics.Win.UltraWinDock.WindowStyle.VisualStudio2008;
            // 
            // _scheduleBaseViewUnpinnedTabAreaLeft
            // 
            this._scheduleBaseViewUnpinnedTabAreaLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this._scheduleBaseViewUnpinnedTabAreaLeft.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._scheduleBaseViewUnpinnedTabAreaLeft.Location = new System.Drawing.Point(0, 0);
            this._scheduleBaseViewUnpinnedTabAreaLeft.Name = "_scheduleBaseViewUnpinnedTabAreaLeft";
            this._scheduleBaseViewUnpinnedTabAreaLeft.Owner = this.ultraDockManager1;
            this._scheduleBaseViewUnpinnedTabAreaLeft.Size = new System.Drawing.Size(0, 550);
            this._scheduleBaseViewUnpinnedTabAreaLeft.TabIndex = 6;
            // 
            // _scheduleBaseViewUnpinnedTabAreaRight
            // 
            this._scheduleBaseViewUnpinnedTabAreaRight.Dock = System.Windows.Forms.DockStyle.Right;
            this._scheduleBaseViewUnpinnedTabAreaRight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._scheduleBaseViewUnpinnedTabAreaRight.Location = new System.Drawing.Point(839, 0);
            this._scheduleBaseViewUnpinnedTabAreaRight.Name = "_scheduleBaseViewUnpinnedTabAreaRight";
            this._scheduleBaseViewUnpinnedTabAreaRight.Owner = this.ultraDockManager1;
            this._scheduleBaseViewUnpinnedTabAreaRight.Size = new System.Drawing.Size(0, 550);
            this._scheduleBaseViewUnpinnedTabAreaRight.TabIndex = 7;
            // 
            // _scheduleBaseViewUnpinnedTabAreaTop
            // 
            this._scheduleBaseViewUnpinnedTabAreaTop.Dock = System.Windows.Forms.DockStyle.Top;
            this._scheduleBaseViewUnpinnedTabAreaTop.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._scheduleBaseViewUnpinnedTabAreaTop.Location = new System.Drawing.Point(0, 0);
            this._scheduleBaseViewUnpinnedTabAreaTop.Name = "_scheduleBaseViewUnpinnedTabAreaTop";
            this._scheduleBaseViewUnpinnedTabAreaTop.Owner = this.ultraDockManager1;
            this._scheduleBaseViewUnpinnedTabAreaTop.Size = new System.Drawing.Size(839, 0);
            this._scheduleBaseViewUnpinnedTabAreaTop.TabIndex = 8;
            // 
            // _scheduleBaseViewUnpinnedTabAreaBottom
            // 
            this._scheduleBaseViewUnpinnedTabAreaBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._scheduleBaseViewUnpinnedTabAreaBottom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._scheduleBaseViewUnpinnedTabAreaBottom.Location = new System.Drawing.Point(0, 550);
            this._scheduleBaseViewUnpinnedTabAreaBottom.Name = "_scheduleBaseViewUnpinnedTabAreaBottom";
            this._scheduleBaseViewUnpinnedTabAreaBottom.Owner = this.ultraDockManager1;
            this._scheduleBaseViewUnpinnedTabAreaBottom.Size = new System.Drawing.Size(839, 0);
            this._scheduleBaseViewUnpinnedTabAreaBottom.TabIndex = 9;
            // 
            // _scheduleBaseViewAutoHideControl
            // 
            this._scheduleBaseViewAutoHideControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._scheduleBaseViewAutoHideControl.Location = new System.Drawing.Point(0, 0);
            this._scheduleBaseViewAutoHideControl.Name = "_scheduleBaseViewAutoHideControl";
            this._scheduleBaseViewAutoHideControl.Owner = this.ultraDockManager1;
            this._scheduleBaseViewAutoHideControl.Size = new System.Drawing.Size(0, 0);
            this._scheduleBaseViewAutoHideControl.TabIndex = 10;
            // 
            // windowDockingArea1
            // 
            this.windowDockingArea1.Controls.Add(this.dockableWindow1);
            this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Left;
            this.windowDockingArea1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea1.Location = new System.Drawing.Point(0, 0);
            this.windowDockingArea1.Name = "windowDockingArea1";
            this.windowDockingArea1.Owner = this.ultraDockManager1;
            this.windowDockingArea1.Size = new System.Drawing.Size(234, 550);
            this.windowDockingArea1.TabIndex = 11;
            // 
            // dockableWindow1
            // 
            this.dockableWindow1.Controls.Add(this.panel2);
            this.dockableWindow1.Location = new System.Drawing.Point(2, 2);
            this.dockableWindow1.Name = "dockableWindow1";
            this.dockableWindow1.Owner = this.ultraDockManager1;
            this.dockableWindow1.Size = new System.Drawing.Size(225, 546);
            this.dockableWindow1.TabIndex = 13;
            // 
            // windowDockingArea2
            // 
            this.windowDockingArea2.Controls.Add(this.dockableWindow2);
            this.windowDockingArea2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.windowDockingArea2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.windowDockingArea2.Location = new System.Drawing.Point(234, 322);
            this.windowDockingArea2.Name = "windowDockingArea2";
            this.windowDockingArea2.Owner = this.ultraDockManager1;
            this.windowDockingArea2.Size = new System.Drawing.Size(605, 228);
            this.windowDockingArea2.TabIndex = 12;
            // 
            // dockableWindow2
            // 
            this.dockableWindow2.Controls.Add(this.panel3);
            this.dockableWindow2.Location = new System.Drawing.Point(2, 7);
            this.dockableWindow2.Name = "dockableWindow2";
            this.dockableWindow2.Owner = this.ultraDockManager1;
            this.dockableWindow2.Size = new System.Drawing.Size(601, 219);
            this.dockableWindow2.TabIndex = 14;
            // 
            // ScheduleBaseView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._scheduleBaseViewAutoHideControl);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.windowDockingArea2);
            this.Controls.Add(this.windowDockingArea1);
            this.Controls.Add(this._scheduleBaseViewUnpinnedTabAreaTop);
            this.Controls.Add(this._scheduleBaseViewUnpinnedTabAreaBottom);
            this.Controls.Add(this._scheduleBaseViewUnpinnedTabAreaLeft);
            this.Controls.Add(this._scheduleBaseViewUnpinnedTabAreaRight);
            this.Name = "ScheduleBaseView";
            this.Size = new System.Drawing.Size(839, 550);
            this.panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDockManager1)).EndInit();
            this.windowDockingArea1.ResumeLayout(false);
            this.dockableWindow1.ResumeLayout(false);
            this.windowDockingArea2.ResumeLayout(false);
            this.dockableWindow2.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }
}
