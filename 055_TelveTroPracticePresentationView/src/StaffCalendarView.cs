/*
 * Shows a staff calendar on top of the base calendar view. Staff rows are bound as calendar owners
 * for the day, week, month and timeline views, and clicks on the calendar lead to creating or
 * opening Outlook items. The constructor maps the owner bindings to the column names from
 * StaffDataLoader, so StaffDataSource must hold a table with that schema. Several user actions
 * leave the control as events rather than being handled here: the Outlook context-menu entries,
 * the select-staff button, and removing an owner, which arrives as StaffRemoved with an integer
 * staff key. The Outlook folder listener lives as long as the control, and Dispose unregisters its
 * folder events before releasing it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Office.Outlook;
using TelveTro.Common.Security;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
    public class StaffCalendarView : CalendarBaseView
    {
        /// <summary>
        /// Created in the constructor with this control and the calendar info, and never reassigned
        /// afterwards.
        /// </summary>
        private readonly OutlookFolderListener _outlookFolderListener;
        /// <summary>
        /// Holds whatever value was last assigned through CalendarOwnerStyle, including a value
        /// that matches neither branch of the setter.
        /// </summary>
        private CalendarOwnerStyle _calendarOwnerStyle;
        /// <summary>
        /// Raised when the new outlook appointment button is clicked.
        /// </summary>
        public event EventHandler NewOutlookAppointmentClick;
        
        /// <summary>
        /// Raised when the new outlook task button is clicked.
        /// </summary>
        public event EventHandler NewOutlookTaskClick;
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        public StaffCalendarView()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // Setup control data
            calendarUltraCalendarInfo.DataBindingsForOwners.BindingContextControl = this;
            // These member names must stay in step with the columns created by
            // StaffDataLoader.StaffDataTableWithSchema. The visible member is the Selected column,
            // which defaults to true, so every merged staff row shows as an owner until that
            // column is cleared.
            calendarUltraCalendarInfo.DataBindingsForOwners.EmailAddressMember = (string)ContactEmailEntity.Email;
            calendarUltraCalendarInfo.DataBindingsForOwners.KeyMember = "staff_KEY";
            calendarUltraCalendarInfo.DataBindingsForOwners.NameMember = "description";
            calendarUltraCalendarInfo.DataBindingsForOwners.VisibleMember = StaffDataLoader.SelectedColumnName;
            // Connects the interval control to the timeline that sits inside the multi-view
            // control.
            timelineIntervalControl.UltraTimeLine = multipleViewsControl.UltraTimelineView;
            _outlookFolderListener = new OutlookFolderListener(this, calendarUltraCalendarInfo);
            // Owner deletions from the views are turned into StaffRemoved by the handler below.
            multipleViewsControl.CalendarOwnerDeleted += multipleViewsControl_CalendarOwnerDeleted;
        }

        [CanBeNull]
        public DataTable StaffDataSource
        {
            // Gives null whenever the bound source is not a DataTable, because the as-cast yields
            // null for any other type.
            get => calendarUltraCalendarInfo.DataBindingsForOwners.DataSource as DataTable;
            set => calendarUltraCalendarInfo.DataBindingsForOwners.DataSource = value;
        }

        protected internal override IEnumerable<AppointmentTypeOption> Items
        {
            get
            {
                // The categories are built from CalendarSettings on first access and then cached
                // in the base field. Later changes to the settings are not seen until that field
                // is cleared.
                if (calendarItemCategories == null)
                    calendarItemCategories = CalendarUtils.CalenderAppointmentTypes(CalendarSettings, true);

                return calendarItemCategories;
            }
        }

        /// <summary>
        /// Raises the event with empty arguments and does nothing when no handler is attached.
        /// OnNewOutlookTaskClick below works the same way.
        /// </summary>
        private void OnNewOutlookAppointmentClick()
        {
            if (NewOutlookAppointmentClick != null)
                NewOutlookAppointmentClick.Invoke(this, EventArgs.Empty);
        }

        private void OnNewOutlookTaskClick()
        {
            if (NewOutlookTaskClick != null)
                NewOutlookTaskClick.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// When Outlook is installed, inserts the first three items returned by
        /// CalendarUtils.GetOutlookMenuItems at positions 0 to 2, ahead of the existing entries,
        /// and then passes the menu to the base class. The helper must return at least three items.
        /// </summary>
        protected override void ContextMenuOpened(ContextMenuStrip contextMenuStrip)
        {
            //Find out if we are connected to Outlook
            if (OutlookManager.IsOutlookInstalled)
            {
                //Inline-Method for NewOutlookTaskClick
                EventHandler newOutlookTaskClick = delegate { OnNewOutlookTaskClick(); };

                // assign event handler for new appointment menu item
                EventHandler newOutlookAppointmentClick = delegate { OnNewOutlookAppointmentClick(); };

                //Add AppointmentType (OutlookAppointment, OutlookTask) in ContextMenu
                var menuItem = CalendarUtils.GetOutlookMenuItems(newOutlookAppointmentClick, newOutlookTaskClick);

                //Add new ContextMenu to ContextMenuStrip
                contextMenuStrip.Items.Insert(0, menuItem[0]);
                contextMenuStrip.Items.Insert(1, menuItem[1]);
                contextMenuStrip.Items.Insert(2, menuItem[2]);

            }
            base.ContextMenuOpened(contextMenuStrip);
        }

        /// <summary>
        /// Event handler when an item is removed from the calendar.
        /// </summary>
        /// <param name="sender">Sender of the event.</param>
        /// <param name="e">Event Arguments.</param>
        private void multipleViewsControl_CalendarOwnerDeleted(object sender, CalendarOwnerDeletedArgs e)
        {
            //  We only care about staff.
            string ownerKey = e.OwnerKey;
            // Keys that are empty or that do not parse as invariant-culture integers are ignored.
            // For example, an owner key of "42" becomes staff key 42, while a non-numeric key
            // raises nothing.
            if( string.IsNullOrEmpty(ownerKey) )
                return;

            int? staffKey = Formatter.ParseInteger(ownerKey, CultureInfo.InvariantCulture);
            if (!staffKey.HasValue)
                return;

            // BeginInvoke queues StaffRemoved on the UI thread, so subscribers run after this
            // deletion callback has returned rather than inside it.
            BeginInvoke( (MethodInvoker)delegate { OnStaffRemoved( staffKey.Value ); } );
        }

        /// <summary>
        /// Occurs when the user clicks the "x" on an item in the calendar.
        /// </summary>
        public event EventHandler<StaffRemovedEventArgs> StaffRemoved;

        private void OnStaffRemoved( int staffKey )
        {
            StaffRemoved?.Invoke( this, new StaffRemovedEventArgs( staffKey ) );
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // Runs after the base translation and fills the localized template with the plural
            // glossary term for staff, so the button text follows a renamed staff term.
            _staffSelectButton.Text = StringFormatter.Format(TelveTro.Practice.Resources.Strings.CalendarScreens_SelectStaffButtonText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff, null, null).Plural);
        }

        private Button _staffSelectButton;

        public ScheduleItemDateType DateType
        {
            get => OutlookCalendarPane.DateType;
            set => OutlookCalendarPane.DateType = value;
        }

        protected override void OutlookCalendarPaneScheduleItemDateTypeChanged(object sender, EventArgs e)
        {
            // Hides the description-format menu item while target dates are shown. OnLoad applies
            // the same rule, so the two places must change together.
            multipleViewsControl.IsScheduleItemDescriptionFormatTypeContextMenuItemHidden = OutlookCalendarPane.DateType == ScheduleItemDateType.Target;

            base.OutlookCalendarPaneScheduleItemDateTypeChanged(sender, e);
        }

        /// <summary>
        /// Opens an Outlook item form for the clicked date and does not call the base
        /// implementation.
        /// </summary>
        protected internal override void CalendarControlClicked(DateTime? date)
        {
            CalendarUtils.CreateOutlookItemInOutlookForm(date);
        }

        protected internal override void OpenAppointment(Infragistics.Win.UltraWinSchedule.Appointment appointment)
        {
            // The base handling runs first, and then the appointment is opened through Outlook
            // with this control passed in.
            base.OpenAppointment(appointment);
            CalendarUtils.OpenOutlookAppointment(this, appointment);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipped in the designer so that license and settings lookups do not run there.
            if (!DesignMode && !ZenlelixEnvironment.InVisualStudio)
            {
                multipleViewsControl.IsScheduleItemDescriptionFormatTypeContextMenuItemHidden = OutlookCalendarPane.DateType == ScheduleItemDateType.Target;

                calendarUltraCalendarInfo.EventManager.SetEnabled(Infragistics.Win.UltraWinSchedule.CalendarInfoEventIds.TimeUnitClick, true);

                bool isStaffMgtEnabled = ServiceManager.CurrentDataService.License.IsStaffManagementEnabled;
                // The date radio buttons and the saved date type only apply under the staff
                // management license. Without it, the pane keeps its default date type.
                OutlookCalendarPane.ShowDatesRadioButtons = isStaffMgtEnabled;

                if (isStaffMgtEnabled)
                {
                    // The stored date type is restored only when the setting exists; a missing
                    // setting leaves the pane as it is.
                    ScheduleItemDateType? scheduleItemDateType = Settings.GetEnumeration<ScheduleItemDateType>("ScheduleItemDateType");
                    if (scheduleItemDateType != null)
                    {
                        OutlookCalendarPane.RestoreDateType(scheduleItemDateType.Value);
                    }
                }
            }
        }

        protected override void ScheduleControlAreaClicked( DateTime? date )
        {
            base.ScheduleControlAreaClicked( date );

            // Without Outlook, only the base handling runs. With Outlook, a new item is created at
            // the clicked date, or without a date when none was given.
            if ( !OutlookManager.IsOutlookInstalled )
                return;

            if ( date != null )
                Appointments.CreateNewItem( date.Value );
            else
                Appointments.CreateNewItem();
        }

        /// <summary>
        /// How the owners of the appointments should be displayed.
        /// </summary>
        public CalendarOwnerStyle CalendarOwnerStyle
        {
            get
            {
                return _calendarOwnerStyle;
            }
            set
            {
                // Merged puts all owners into one shared area in every view. Seperate groups by
                // owner, within each date in the day view. Any other value changes no view but is
                // still stored.
                if (value == CalendarOwnerStyle.Merged)
                {
                    CalendarUltraDayView.GroupingStyle = Infragistics.Win.UltraWinSchedule.DayViewGroupingStyle.None;
                    CalendarUltraWeekView.OwnerDisplayStyle = Infragistics.Win.UltraWinSchedule.OwnerDisplayStyle.Merged;
                    CalendarUltraMonthViewSingle.OwnerDisplayStyle = Infragistics.Win.UltraWinSchedule.OwnerDisplayStyle.Merged;
                    CalendarUltraTimelineView.OwnerGroupingStyle = Infragistics.Win.UltraWinSchedule.TimelineViewOwnerGroupingStyle.Merged;
                }
                else if (value == CalendarOwnerStyle.Seperate)
                {
                    CalendarUltraDayView.GroupingStyle = Infragistics.Win.UltraWinSchedule.DayViewGroupingStyle.OwnerWithinDate;
                    CalendarUltraWeekView.OwnerDisplayStyle = Infragistics.Win.UltraWinSchedule.OwnerDisplayStyle.Separate;
                    CalendarUltraMonthViewSingle.OwnerDisplayStyle = Infragistics.Win.UltraWinSchedule.OwnerDisplayStyle.Separate;
                    CalendarUltraTimelineView.OwnerGroupingStyle = Infragistics.Win.UltraWinSchedule.TimelineViewOwnerGroupingStyle.Separate;
                }

                _calendarOwnerStyle = value;
            }
        }

        /// <summary>
        /// Returns the currently selected date.
        /// </summary>
        public DateTime? GetSelectedDate()
        {
            return multipleViewsControl.GetSelectedDate();
        }

        /// <summary>
        /// Registers for MAPI folder change events.
        /// </summary>
        public void RegisterMapiFolderChangeEvents()
        {
            if (_outlookFolderListener != null)
                _outlookFolderListener.RegisterMapiFolderChangeEvents();
        }

        /// <summary>
        /// Unregisters for MAPI folder change events.
        /// </summary>
        public void UnRegisterMapiFolderChangeEvents()
        {
            if (_outlookFolderListener != null)
                _outlookFolderListener.UnRegisterMapiFolderChangeEvents();            
        }

        /// <summary>
        /// Occurs when the user clicks the Select Staff button on the calendar.
        /// </summary>
        public event EventHandler SelectStaffClick
        {
            // Handlers attach directly to the button's Click, so their sender is the button and
            // not this view.
            add { _staffSelectButton.Click += value; }
            remove { _staffSelectButton.Click -= value; }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Folder events are unregistered before the listener itself is disposed.
                UnRegisterMapiFolderChangeEvents();
                if (_outlookFolderListener != null)
                    _outlookFolderListener.Dispose();

                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _staffSelectButton = new System.Windows.Forms.Button();
            this.headerPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // multipleViewsControl
            // 
            this.multipleViewsControl.Location = new System.Drawing.Point(0, 32);
            this.multipleViewsControl.Size = new System.Drawing.Size(441, 479);
            this.calendarUltraCalendarInfo.DataBindingsForAppointments.BindingContextControl = this;
            this.calendarUltraCalendarInfo.DataBindingsForOwners.BindingContextControl = this;
            // 
            // OutlookCalendarPane
            // 
            this.OutlookCalendarPane.Size = new System.Drawing.Size(179, 488);
            // 
            // headerPanel
            // 
            this.headerPanel.Size = new System.Drawing.Size(441, 32);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._staffSelectButton);
            this.panel1.Size = new System.Drawing.Size(213, 32);
            // 
            // timelineIntervalControl
            // 
            this.timelineIntervalControl.Location = new System.Drawing.Point(197, 0);
            this.timelineIntervalControl.Size = new System.Drawing.Size(244, 32);
            // 
            // _staffSelectButton
            // 
            this._staffSelectButton.AutoSize = true;
            this._staffSelectButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._staffSelectButton.Location = new System.Drawing.Point(2, 3);
            this._staffSelectButton.MinimumSize = new System.Drawing.Size(100, 23);
            this._staffSelectButton.Name = "_staffSelectButton";
            this._staffSelectButton.Size = new System.Drawing.Size(100, 23);
            this._staffSelectButton.TabIndex = 0;
            this._staffSelectButton.UseVisualStyleBackColor = true;
            // 
            // StaffCalendarView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "StaffCalendarView";
            this.Size = new System.Drawing.Size(625, 511);
            this.headerPanel.ResumeLayout(false);
            this.headerPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
