/*
 * Builds a side pane that pairs a multi-month date navigator with a list of appointment-type
 * checkboxes and an optional pair of radio buttons choosing target or scheduled dates. The host
 * supplies calendar info, look and the category list; DrawItems rebuilds one checkbox per visible
 * category, bound to its Selected flag, and each toggle raises AppointmentTypeOptionClicked.
 * SetAndRestoreClientSettings restores the splitter position and saved date ranges from a settings
 * object and writes later splitter moves back into it. The visible-range properties widen the
 * shown months by two weeks on each side. The date-type section shows only while
 * ScheduleItemDateTypeChanged has a subscriber, and RestoreDateType sets a button without raising
 * that event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.PracticeSchema;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Resources;
using Infragistics.Win;
using Infragistics.Win.UltraWinSchedule;
using Day = Infragistics.Win.UltraWinSchedule.Day;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.View.CalendarControls
{
	public class OutlookCalendarPane : UserControl , ITranslator
    {
		internal delegate void ScheduleItemCheckedEventHandler(object sender, bool isChecked, ScheduleItemType type);
        
        private Panel           _panel1;
        private OutlookDateNavigator _ultraMonthViewMulti1;
        private CaptionLabel    _displayedItemsLabel;
        private Splitter        _navSplitter;
        private Panel           _panel4;
        private Panel           _itemPanel;
        private Panel           _dateOuterPanel;
        private Panel           _datesPanel;
        private FlowLayoutPanel _flowLayoutPanel;
        private CaptionRadioButton _scheduledRdoBtn;
        private CaptionRadioButton _targetDatesRdoBtn;
        private CaptionLabel _datesLabel;

        #region Constructor, Dispose, and InitializeComponent
        /// <summary>
        /// The date label and panel start hidden; they appear only when a
        /// ScheduleItemDateTypeChanged handler is added. DefaultDateType decides which radio button
        /// ShowDatesRadioButtons checks.
        /// </summary>
        public OutlookCalendarPane()
        {
            InitializeComponent();

			DefaultDateType = ScheduleItemDateType.Target;
			_datesLabel.Visible  = false;
			_datesPanel.Visible = false;

            _ultraMonthViewMulti1.UseAlternateSelectedDateRanges = true;

            _displayedItemsLabel.BackColor = Office2003Colors.OutlookNavPaneLabelItemGradientLight;
            _datesLabel         .BackColor = Office2003Colors.OutlookNavPaneLabelItemGradientLight;
            _navSplitter        .BackColor = Office2003Colors.MainMenuBarGradientLight;
        }

		/// <summary>
		/// Docked children are laid out from the last added to the first. So _panel1, added last,
		/// docks at the top, then the splitter, then the date section, and _panel4 fills the rest.
		/// That matches the designer locations 0, 185, 188 and 241.
		/// </summary>
		private void InitializeComponent()
		{
			this._panel1 = new System.Windows.Forms.Panel();
			this._ultraMonthViewMulti1 = new TelveTro.Practice.Presentation.View.CalendarControls.OutlookDateNavigator();
			this._displayedItemsLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._navSplitter = new System.Windows.Forms.Splitter();
			this._panel4 = new System.Windows.Forms.Panel();
			this._itemPanel = new System.Windows.Forms.Panel();
			this._dateOuterPanel = new System.Windows.Forms.Panel();
			this._datesPanel = new System.Windows.Forms.Panel();
			this._flowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._targetDatesRdoBtn = new TelveTro.Common.Controls.CaptionRadioButton();
			this._scheduledRdoBtn = new TelveTro.Common.Controls.CaptionRadioButton();
			this._datesLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._ultraMonthViewMulti1)).BeginInit();
			this._panel4.SuspendLayout();
			this._dateOuterPanel.SuspendLayout();
			this._datesPanel.SuspendLayout();
			this._flowLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// _panel1
			// 
			this._panel1.Controls.Add(this._ultraMonthViewMulti1);
			this._panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this._panel1.Location = new System.Drawing.Point(0, 0);
			this._panel1.Name = "_panel1";
			this._panel1.Padding = new System.Windows.Forms.Padding(10, 10, 0, 0);
			this._panel1.Size = new System.Drawing.Size(171, 185);
			this._panel1.TabIndex = 0;
			// 
			// _ultraMonthViewMulti1
			// 
			this._ultraMonthViewMulti1.BackColor = System.Drawing.SystemColors.Window;
			this._ultraMonthViewMulti1.Dock = System.Windows.Forms.DockStyle.Fill;
			this._ultraMonthViewMulti1.Location = new System.Drawing.Point(10, 10);
			this._ultraMonthViewMulti1.MonthPadding = new System.Drawing.Size(5, 3);
			this._ultraMonthViewMulti1.Name = "_ultraMonthViewMulti1";
			this._ultraMonthViewMulti1.Size = new System.Drawing.Size(156, 130);
			this._ultraMonthViewMulti1.TabIndex = 0;
			this._ultraMonthViewMulti1.UseAlternateSelectedDateRanges = true;
			this._ultraMonthViewMulti1.VisibleMonthsChanged += new System.EventHandler(this.UltraMonthViewMultiVisibleMonthsChanged);
			// 
			// _displayedItemsLabel
			// 
			this._displayedItemsLabel.AddColon = false;
			this._displayedItemsLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this._displayedItemsLabel.Location = new System.Drawing.Point(0, 0);
			this._displayedItemsLabel.Name = "_displayedItemsLabel";
			this._displayedItemsLabel.Padding = new System.Windows.Forms.Padding(3);
			this._displayedItemsLabel.Size = new System.Drawing.Size(171, 18);
			this._displayedItemsLabel.TabIndex = 0;
			// 
			// _navSplitter
			// 
			this._navSplitter.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this._navSplitter.Dock = System.Windows.Forms.DockStyle.Top;
			this._navSplitter.Location = new System.Drawing.Point(0, 185);
			this._navSplitter.Name = "_navSplitter";
			this._navSplitter.Size = new System.Drawing.Size(171, 3);
			this._navSplitter.TabIndex = 1;
			this._navSplitter.TabStop = false;
			// 
			// _panel4
			// 
			this._panel4.Controls.Add(this._itemPanel);
			this._panel4.Controls.Add(this._displayedItemsLabel);
			this._panel4.Dock = System.Windows.Forms.DockStyle.Fill;
			this._panel4.Location = new System.Drawing.Point(0, 241);
			this._panel4.Name = "_panel4";
			this._panel4.Size = new System.Drawing.Size(171, 303);
			this._panel4.TabIndex = 2;
			// 
			// _itemPanel
			// 
			this._itemPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._itemPanel.Location = new System.Drawing.Point(0, 18);
			this._itemPanel.Name = "_itemPanel";
			this._itemPanel.Padding = new System.Windows.Forms.Padding(0, 5, 0, 0);
			this._itemPanel.Size = new System.Drawing.Size(171, 285);
			this._itemPanel.TabIndex = 1;
			// 
			// _dateOuterPanel
			// 
			this._dateOuterPanel.AutoSize = true;
			this._dateOuterPanel.Controls.Add(this._datesPanel);
			this._dateOuterPanel.Controls.Add(this._datesLabel);
			this._dateOuterPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._dateOuterPanel.Location = new System.Drawing.Point(0, 188);
			this._dateOuterPanel.Name = "_dateOuterPanel";
			this._dateOuterPanel.Size = new System.Drawing.Size(171, 53);
			this._dateOuterPanel.TabIndex = 1;
			// 
			// _datesPanel
			// 
			this._datesPanel.AutoSize = true;
			this._datesPanel.Controls.Add(this._flowLayoutPanel);
			this._datesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._datesPanel.Location = new System.Drawing.Point(0, 18);
			this._datesPanel.Name = "_datesPanel";
			this._datesPanel.Size = new System.Drawing.Size(171, 35);
			this._datesPanel.TabIndex = 0;
			// 
			// _flowLayoutPanel
			// 
			this._flowLayoutPanel.AutoSize = true;
			this._flowLayoutPanel.Controls.Add(this._targetDatesRdoBtn);
			this._flowLayoutPanel.Controls.Add(this._scheduledRdoBtn);
			this._flowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._flowLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this._flowLayoutPanel.Name = "_flowLayoutPanel";
			this._flowLayoutPanel.Padding = new System.Windows.Forms.Padding(6);
			this._flowLayoutPanel.Size = new System.Drawing.Size(171, 35);
			this._flowLayoutPanel.TabIndex = 0;
			this._flowLayoutPanel.WrapContents = false;
			// 
			// _targetDatesRdoBtn
			// 
			this._targetDatesRdoBtn.AutoSize = true;
			this._targetDatesRdoBtn.Location = new System.Drawing.Point(9, 9);
			this._targetDatesRdoBtn.Name = "_targetDatesRdoBtn";
			this._targetDatesRdoBtn.Size = new System.Drawing.Size(122, 17);
			this._targetDatesRdoBtn.TabIndex = 1;
			this._targetDatesRdoBtn.TabStop = true;
			this._targetDatesRdoBtn.UseVisualStyleBackColor = true;
			// 
			// _scheduledRdoBtn
			// 
			this._scheduledRdoBtn.AutoSize = true;
			this._scheduledRdoBtn.Location = new System.Drawing.Point(137, 9);
			this._scheduledRdoBtn.Name = "_scheduledRdoBtn";
			this._scheduledRdoBtn.Size = new System.Drawing.Size(116, 17);
			this._scheduledRdoBtn.TabIndex = 2;
			this._scheduledRdoBtn.TabStop = true;
			this._scheduledRdoBtn.UseVisualStyleBackColor = true;
			// 
			// _datesLabel
			// 
			this._datesLabel.AddColon = false;
			this._datesLabel.Dock = System.Windows.Forms.DockStyle.Top;
			this._datesLabel.Location = new System.Drawing.Point(0, 0);
			this._datesLabel.Name = "_datesLabel";
			this._datesLabel.Padding = new System.Windows.Forms.Padding(3);
			this._datesLabel.Size = new System.Drawing.Size(171, 18);
			this._datesLabel.TabIndex = 0;
			// 
			// OutlookCalendarPane
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this._panel4);
			this.Controls.Add(this._dateOuterPanel);
			this.Controls.Add(this._navSplitter);
			this.Controls.Add(this._panel1);
			this.Name = "OutlookCalendarPane";
			this.Size = new System.Drawing.Size(171, 544);
			this._panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._ultraMonthViewMulti1)).EndInit();
			this._panel4.ResumeLayout(false);
			this._dateOuterPanel.ResumeLayout(false);
			this._dateOuterPanel.PerformLayout();
			this._datesPanel.ResumeLayout(false);
			this._datesPanel.PerformLayout();
			this._flowLayoutPanel.ResumeLayout(false);
			this._flowLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
        #endregion

        #region Properties

        public int FirstVisibleMonthNumber
        {
            get { return _ultraMonthViewMulti1.FirstMonth.MonthNumber; } 
        }

        /// <summary>
        /// Takes the last entry of VisibleMonths, so at least one month must be visible.
        /// </summary>
        public int LastVisibleMonthNumber
        {
            get 
            { 
                return _ultraMonthViewMulti1.VisibleMonths[_ultraMonthViewMulti1.VisibleMonths.Count - 1].Month.MonthNumber;
            } 
        }

        /// <summary>
        /// Midnight local time on the 1st of the first visible month.
        /// </summary>
        private DateTime DateOfFirstVisibleDayLocalTime
        {
            get
            {
                return new DateTime(_ultraMonthViewMulti1.FirstMonth.Year.YearNumber, _ultraMonthViewMulti1.FirstMonth.MonthNumber, 1, 0, 0, 0, DateTimeKind.Local);
            }
        }

        /// <summary>
        /// If the first visible month is March, this yields 14 days before March 1, which is
        /// February 15 or 16.
        /// </summary>
        public DateTime VisibleStartMinusTwoWeeksLocalTime
        {
            get { return DateOfFirstVisibleDayLocalTime.AddDays(-14); }
        }

        /// <summary>
        /// Adds the count of visible months to get the 1st of the month after the last one shown,
        /// then adds 14 days. With three months from March, that is June 1 and then June 15.
        /// </summary>
        public DateTime VisibleEndDatePlusTwoWeeksLocalTime
        {
            get
            {
                var date = DateOfFirstVisibleDayLocalTime;
                date = date.AddMonths( _ultraMonthViewMulti1.VisibleMonths.Count );
                return date.AddDays( 14 );
            }
        }

        public UltraCalendarInfo CalendarInfo
        {
            get { return _ultraMonthViewMulti1.CalendarInfo; }
            set
            {
                // Reassigns only when a different instance is passed, so setting the same info
                // again leaves the navigator untouched.
                if (_ultraMonthViewMulti1.CalendarInfo != value)
                    _ultraMonthViewMulti1.CalendarInfo = value;
            }
        }

        public UltraCalendarLook CalendarLook
        {
            get { return _ultraMonthViewMulti1.CalendarLook; }
            set { _ultraMonthViewMulti1.CalendarLook = value; }
        }

        public event EventHandler<AppointmentTypeOptionClickedEventArgs> AppointmentTypeOptionClicked;

        public event EventHandler VisibleMonthsChanged;

        public event EventHandler BeginDateSelection;
        public event EventHandler EndDateSelection;
        public event EventHandler DaySelected;
        public event EventHandler WeekSelected;

        /// <summary>
        /// Each raiser copies the event to a local before the null check, so a handler removed
        /// between the check and the call cannot cause a null invocation.
        /// </summary>
        internal void FireBeginDateSelection()
        {
            var whichDayDialog = BeginDateSelection;

            if (whichDayDialog != null)
                whichDayDialog(this, new EventArgs());
        }

        internal void FireEndDateSelection()
        {
            var whichDayDialog = EndDateSelection;

            if (whichDayDialog != null)
                whichDayDialog(this, new EventArgs());
        }

        internal void FireDaySelectedEvent()
        {
            var daySelected = DaySelected;

            if (daySelected != null)
                daySelected(this, new EventArgs());
        }

        internal void FireWeekSelectedEvent()
        {
            var weekSelected = WeekSelected;

            if (weekSelected != null)
                weekSelected(this, new EventArgs());
        }

        /// <summary>
        /// Re-raises the navigator's event with this pane as sender and passes the original
        /// arguments through.
        /// </summary>
        private void UltraMonthViewMultiVisibleMonthsChanged(object sender, EventArgs e)
        {
            var visibleMonthsChanged = VisibleMonthsChanged;

            if (visibleMonthsChanged != null)
                visibleMonthsChanged(this, e);
        }
        #endregion

        #region SetAndRestoreClientSettings
        public void SetAndRestoreClientSettings(CalendarSettings calendarSettings)
        {
            // A value of -1 means no position was saved, so the designer split position stays.
            if (calendarSettings.NavigationSplitPosition != -1)
                _navSplitter.SplitPosition = calendarSettings.NavigationSplitPosition;
            
            // The lambda captures this settings instance, so later splitter drags update the same
            // object for saving. Each call adds another such handler.
            _navSplitter.SplitterMoved += (s,e) =>
                                          calendarSettings.NavigationSplitPosition = _navSplitter.SplitPosition;

            // Remove any previous date ranges (which we plan to overwrite).
            CalendarInfo.AlternateSelectedDateRanges.Clear();

            DateTime? dt = null;
            // Ranges whose start or end does not parse in invariant culture are skipped. dt keeps
            // the earliest valid start; for ranges starting on the 10th and the 3rd, dt ends as
            // the 3rd.
            if (calendarSettings.DateRangeSettingsCollection != null && calendarSettings.DateRangeSettingsCollection.Count > 0)
            {
                // Loading saved visible month(s) from DateRangeSettings.
                foreach (DateRangeSettings aDateRangeSettings in calendarSettings.DateRangeSettingsCollection)
                {
                    DateTime? start = Formatter.ParseDate(aDateRangeSettings.StartDate, CultureInfo.InvariantCulture);
                    DateTime? end   = Formatter.ParseDate(aDateRangeSettings.EndDate,   CultureInfo.InvariantCulture);
                    if (start.HasValue && end.HasValue)
                    {
                        dt = (dt == null || start.Value.Ticks < dt.Value.Ticks) ? start : dt;
                        _ultraMonthViewMulti1.CalendarInfo.AlternateSelectedDateRanges.Add(start.Value, end.Value);
                    }
                }
            }

            if (dt.HasValue)
            {
                // Scrolls so the month holding the earliest saved start is the first one shown,
                // then makes that day active.
                Day newActiveDay = CalendarInfo.GetDay(dt.Value, true);

                _ultraMonthViewMulti1.FirstMonth = newActiveDay.Month;

                CalendarInfo.ActivateDay(newActiveDay.Date);
            }
            else
            {
                // Add this date, and make it the active day.
                _ultraMonthViewMulti1.CalendarInfo.AlternateSelectedDateRanges.Add(TrainingDateOverride.Instance.Today);
                // Falls back to today, as given by TrainingDateOverride, when no saved range was
                // usable.
                CalendarInfo.ActivateDay(TrainingDateOverride.Instance.Today);
            }
        }

        public void EnsureMonthVisible( Month month )
        {
            _ultraMonthViewMulti1.EnsureVisible(month);
        }

        #endregion

        #region ITranslator Members
        public void PerformTranslation()
        {
            _datesLabel.Text = Strings.CalendarOptionsNavigationPane_SectionHeader1;
            _targetDatesRdoBtn.Text = Strings.CalendarOptionsNavigationPane_StaffCalendar_LeftOption;
            _scheduledRdoBtn.Text = Strings.CalendarOptionsNavigationPane_StaffCalendar_RightOption;
            _displayedItemsLabel.Text = Strings.CalendarOptionsNavigationPane_SectionHeader2;

            // Checkbox captions come from each option's own text rather than from Strings, so they
            // are refreshed separately.
            TranslateItemCheckBoxes();
        }

        private void TranslateItemCheckBoxes()
        {
            foreach (var control in _itemPanel.Controls)
            {
                // Only checkboxes tagged with an AppointmentTypeOption are relabelled; any other
                // control in the panel is left alone.
                var checkBox = control as CheckBox;
                if (checkBox == null)
                    continue;

                var appointmentTypeOption = checkBox.Tag as AppointmentTypeOption;
                if (appointmentTypeOption == null)
                    continue;

                checkBox.Text = appointmentTypeOption.GetText();
            }
        }

        #endregion

        /// <summary>
        /// Holds the last list passed to DrawItems, including the hidden categories.
        /// </summary>
        [UsedImplicitly]
        public IEnumerable<AppointmentTypeOption> CalenderItemCategories { get; private set; }

        public void DrawItems(IEnumerable<AppointmentTypeOption> calenderItemCategories)
        {
            if (IsDisposed)
                return;

            CalenderItemCategories = calenderItemCategories;

            // Sorted by descending TopVerticalPosition because top-docked controls stack with the
            // last one added on top. The smallest position is added last and therefore appears
            // first.
            var visibleCategories = from x in calenderItemCategories
                                    orderby x.TopVerticalPosition descending
                                    where x.Visible
                                    select x;

            // The checkboxes are not built in the designer.
            if ( !DesignMode && !ZenlelixEnvironment.InVisualStudio )
            {
                // ToList snapshots the old checkboxes so they can be removed while looping. Each
                // one is unhooked and unbound before disposal, so it no longer writes to its
                // option.
                foreach (var oldCheckBox in _itemPanel.Controls.OfType<CheckBox>().Where(c => c.Tag is AppointmentTypeOption).ToList())
                {
                    oldCheckBox.CheckedChanged -= checkBox_CheckedChanged;
                    oldCheckBox.DataBindings.Clear();
                    _itemPanel.Controls.Remove(oldCheckBox);
                    oldCheckBox.Dispose();
                }

                // h sums the checkbox heights plus 10 and never goes below 75. Three 17-pixel
                // boxes give 61, so the height is 75; five give 95.
                int h = 0;
                const int minHeight = 75;
                var padding = new Padding(7, 1, 0, 0);

                foreach ( var category in visibleCategories)
                {
                    var checkBox = new CheckBox
                    {
                        Checked = category.Selected,
                        Text = category.GetText(),
                        TabIndex = category.TopVerticalPosition,
                        Visible = true,
                        Tag = category,
                        Dock = DockStyle.Top,
                        AutoSize = true,
                        Padding = padding
                    };

                    // The binding writes Selected as soon as Checked changes.
                    // checkBox_CheckedChanged sets Selected too, then raises the pane event.
                    checkBox.DataBindings.Add( "Checked", category, "Selected", false,
                                               DataSourceUpdateMode.OnPropertyChanged );
                    h += checkBox.Height;
                    
                    checkBox.CheckedChanged += checkBox_CheckedChanged;

                    _itemPanel.Controls.Add(checkBox);
                }

                // Add a little extra space to the height.
                h += 10;

                _itemPanel.Parent.Height = (h > minHeight) ? h : minHeight;
                _itemPanel.Height = _itemPanel.Parent.Height;
            }
        }

        /// <summary>
        /// The casts assume the sender is a checkbox that DrawItems tagged with an
        /// AppointmentTypeOption.
        /// </summary>
        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            var checkBox = (CheckBox)sender;

            var appointmentTypeOption = (AppointmentTypeOption)checkBox.Tag;

            appointmentTypeOption.Selected = checkBox.Checked;

            if (AppointmentTypeOptionClicked != null)
                AppointmentTypeOptionClicked
                    .Invoke(this, new AppointmentTypeOptionClickedEventArgs(appointmentTypeOption));
        }

        /// <summary>
        /// Hooked to CheckedChanged on both buttons, so a switch runs this once for the button
        /// losing its check and once for the one gaining it. It stays silent while RestoreDateType
        /// holds _restoringDatType true.
        /// </summary>
        private void _datesRadioButton_Click(object sender, EventArgs e)
        {
            if (_restoringDatType.Value == false
                &&
                _scheduleItemDateTypeChanged != null)
                _scheduleItemDateTypeChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Kept out of designer serialization.
        /// </summary>
        [DesignerSerializationVisibility( DesignerSerializationVisibility.Hidden )]
        public ScheduleItemDateType DefaultDateType { get; set; }

        /// <summary>
        /// RestoreDateType binds this to true for the duration of its using block, so the click
        /// handler skips raising the event.
        /// </summary>
        readonly DynamicallyBindable<bool> _restoringDatType = new DynamicallyBindable<bool>();

        public bool ShowDatesRadioButtons
        {
            get
            {
                return _dateOuterPanel.Visible;
            }

            set
            {
                _dateOuterPanel.Visible = value;
                
                // Handlers are removed first so that repeated sets never double-subscribe. The
                // default check is then applied before re-adding them, so it does not raise the
                // event.
                _scheduledRdoBtn     .CheckedChanged -= _datesRadioButton_Click;
                _targetDatesRdoBtn.CheckedChanged    -= _datesRadioButton_Click;

                if (value)
                {
                    (DefaultDateType == ScheduleItemDateType.Target ? _targetDatesRdoBtn : _scheduledRdoBtn).Checked = true;

                    _scheduledRdoBtn     .CheckedChanged += _datesRadioButton_Click;
                    _targetDatesRdoBtn.CheckedChanged    += _datesRadioButton_Click;
                }
                else
                {
                    // When hidden, the auto-sized panel is also shrunk to zero.
                    _dateOuterPanel.Size = new Size(0, 0);
                }
            }
        }

        /// <summary>
        /// Sets the matching button the same way as the DateType setter, but without notifying
        /// subscribers.
        /// </summary>
        public void RestoreDateType(ScheduleItemDateType scheduleItemDateType)
        {
            using (_restoringDatType.BoundTo(true))
            {
                if (scheduleItemDateType == ScheduleItemDateType.Schedule)
                    _scheduledRdoBtn.Checked = true;
                else
                    _targetDatesRdoBtn.Checked = true;
            }
        }

        public ScheduleItemDateType DateType
        {
            get
            {
                // Reports Target whenever the scheduled button is unchecked, including when
                // neither button is checked.
                return _scheduledRdoBtn.Checked
                           ?
                       ScheduleItemDateType.Schedule : ScheduleItemDateType.Target;
            }

            // Unlike RestoreDateType, this raises ScheduleItemDateTypeChanged while the buttons
            // are hooked up.
            set
            {
                if (value == ScheduleItemDateType.Schedule)
                    _scheduledRdoBtn.Checked = true;
                else
                    _targetDatesRdoBtn.Checked = true;
            }
        }

        /// <summary>
        /// Adding a handler shows the date section. Removing any handler hides it, even if other
        /// subscribers remain.
        /// </summary>
        public event EventHandler ScheduleItemDateTypeChanged
        {
            add
            {
                _scheduleItemDateTypeChanged += value;
                _datesPanel.Visible = true;
                _datesLabel.Visible = true;
            }

            remove
            {
                _scheduleItemDateTypeChanged -= value;
                _datesPanel.Visible = false;
                _datesLabel.Visible = false;
            }
        }

        event EventHandler _scheduleItemDateTypeChanged;

        public OutlookDateNavigator OutlookDateNavigator
        {
            get { return _ultraMonthViewMulti1; }
        }
    }
}
