/*
 * Gathers the inputs for picking schedule items: three check boxes, a date range row and a
 * single-line filter. Check box values and events pass straight through to the inner check boxes.
 * Date handling, the data service, translation of the range row and settings persistence go to a
 * DateRangeSelectionControl built over the combo box and the two calendars. Restoring saved date
 * settings also registers that helper's events.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    public partial class ScheduleItemSelectionControl : UserControl, ITranslator
    {
        #region Fields

        /// <summary>
        /// Created once in the constructor and disposed with this control; all date range behaviour
        /// goes through it.
        /// </summary>
        private readonly DateRangeSelectionControl _dateRangeSelectionControl;

        #endregion // Fields

        #region Constructors

        public ScheduleItemSelectionControl()
        {
            InitializeComponent();
            // Must follow InitializeComponent, because the helper is handed the combo box and
            // calendars that the designer code creates.
            _dateRangeSelectionControl = new DateRangeSelectionControl(_timeSegmentComboBox, _startCalendarDropDown, _endCalendarDropDown);
        }

        #endregion // Constructors

        #region Events

        internal event EventHandler OpenCheckedChanged
        {
            // Handlers are attached to the check box itself, so this control keeps no list of its
            // own.
            add { _openCheckBox.CheckedChanged += value; }
            remove { _openCheckBox.CheckedChanged -= value; }
        }

        internal event EventHandler UnassignedCheckedChanged
        {
            add { _unassignedCheckBox.CheckedChanged += value; }
            remove { _unassignedCheckBox.CheckedChanged -= value; }
        }

        internal event EventHandler UnscheduledHoursCheckedChanged
        {
            add { _unscheduledHoursCheckBox.CheckedChanged += value; }
            remove { _unscheduledHoursCheckBox.CheckedChanged -= value; }
        }

        internal event EventHandler DateChanged
        {
            // Forwards to the helper's DateChanged rather than to either calendar.
            add { _dateRangeSelectionControl.DateChanged += value; }
            remove { _dateRangeSelectionControl.DateChanged -= value; }
        }

        #endregion // Events

        #region Properties
        internal bool OpenChecked
        {
            get { return _openCheckBox.Checked; }
            set
            {
                // The check box is written only when the requested value differs from its current
                // state.
                if (OpenChecked != value)
                {
                    _openCheckBox.Checked = value;
                }
            }
        }

        internal bool UnassignedChecked
        {
            get { return _unassignedCheckBox.Checked; }
            set
            {
                if (UnassignedChecked != value)
                {
                    _unassignedCheckBox.Checked = value;
                }
            }
        }

        internal bool UnscheduledHoursChecked
        {
            get { return _unscheduledHoursCheckBox.Checked; }
            set
            {
                if (UnscheduledHoursChecked != value)
                {
                    _unscheduledHoursCheckBox.Checked = value;
                }
            }
        }

        /// <summary>
        /// Hidden from the designer and property grid, so it must be set in code; it is stored on
        /// the helper, not here.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
        public PracticeSchema.IDataService DataService
        {
            get { return _dateRangeSelectionControl.DataService; }
            set { _dateRangeSelectionControl.DataService = value; }
        }

        internal DateRangeSelectionControl DateRangeSelectionControl
        {
            get { return _dateRangeSelectionControl; }
        }

        internal ApplyFilterEventArgs CurrentFilter
        {
            // Read from the filter line on each access.
            get { return _filterSingleLine.CurrentFilter; }
        }

        [DefaultValue(true)]
        internal bool UnassignedCheckVisible
        {
            get { return _unassignedCheckBox.Visible; }
            set { _unassignedCheckBox.Visible = value; }
        }

        [DefaultValue(true)]
        internal bool DateRangeSelectionControlVisible
        {
            // Hides or shows the whole row holding the time segment combo box and both calendars.
            get { return _dateControlFlowLayoutPanel.Visible; }
            set { _dateControlFlowLayoutPanel.Visible = value; }
        }

        #endregion // Properties

        #region Methods

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after base.OnLoad, so Load handlers have already run when the helper sets its
            // today date.
            _dateRangeSelectionControl.SetTodayButtonDate();
        }

        internal void LoadFilter(LoadFilterArgs loadFilterArgs)
        {
            _filterSingleLine.LoadFilter(loadFilterArgs);
        }

        internal void RestoreDateRangeSelectionControlValues(CommonStringKeyValueSettings settings)
        {
           // Saved values are applied first, and only then does the helper register its events.
           _dateRangeSelectionControl.RestoreDateRangeSelectionControlValues(settings);
           _dateRangeSelectionControl.RegisterEvents();
        }

        internal void SaveDateRangeSelectionControlValues(CommonStringKeyValueSettings settings)
        {
            _dateRangeSelectionControl.SaveDateRangeSelectionControlValues(settings);
        }

        #endregion // Methods

        #region ITranslator Members

        public void PerformTranslation()
        {
            // The check box captions come from the resource strings, so the designer code sets no
            // text on them.
            _openCheckBox.Text = Strings.ManageStaffScheduleItemHeader_OpenOnlyCheckBoxText;
            _unassignedCheckBox.Text = Strings.ManageStaffScheduleItemHeader_UnassignedCheckBoxText;
            _unscheduledHoursCheckBox.Text = Strings.ManageStaffScheduleItemHeader_UnscheduledHoursCheckBoxText;
            _dateRangeSelectionControl.PerformTranslation();
            _filterSingleLine.PerformTranslation();
        }

        #endregion

        #region IDisposable Support

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // Runs only when disposing and the designer container exists; the helper is
                // released before that container.
                _dateRangeSelectionControl.Dispose();
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
