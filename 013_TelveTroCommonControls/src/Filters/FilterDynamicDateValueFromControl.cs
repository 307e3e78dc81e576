/*
 * Pairs a drop-down of dynamic date options with a calendar so a filter's start date is either a
 * named relative option or a fixed date. The combo is bound to a copy of the shared range or
 * single-date option list. Picking a non-custom option computes a range from today, writes its
 * lower bound into the calendar and its upper bound into a linked "to" control. Editing the
 * calendar switches the combo back to the custom entry. Value returns the calendar date for the
 * custom entry and a prefixed dynamic string otherwise, and SetValue parses either form back.
 * Event handlers are detached around programmatic changes so the two inputs don't re-trigger each
 * other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls.Filters {
    public class FilterDynamicDateValueFromControl : UserControl, IValueControl, IFormattedTextControl {
        private readonly bool _showRangeOptions;
        /// <summary>
        /// Bound to the combo; built with new List from the shared defaults, so adding or removing
        /// entries here leaves the shared list's membership unchanged.
        /// </summary>
        private List<DateRangeCalculator> _dynamicDateOptions;
        /// <summary>
        /// Optional linked end-date control; when null, UpdateDateValues uses the default week end
        /// day and pushes no upper bound.
        /// </summary>
        private FilterDynamicDateValueToControl _toControl;
        private IContainer components;
        private FlowLayoutPanel flowLayoutPanel;
        private CommonDropDownList _dynamicCombo;
        private DropDownCalendar _calendar;

        public FilterDynamicDateValueFromControl(bool showRangeOptions) {
            _showRangeOptions = showRangeOptions;

            InitializeComponent();

            // Subscribed before DataSource is assigned so the column hiding and caption in
            // DynamicComboInitializeLayout apply when the bound list's columns are built.
            _dynamicCombo.InitializeLayout += DynamicComboInitializeLayout;

            _dynamicDateOptions =
                new List<DateRangeCalculator>(showRangeOptions
                                                  ? DynamicValues.Instance.DefaultRangeDates
                                                  : DynamicValues.Instance.DefaultSingleDates);

            _dynamicCombo.DataSource = _dynamicDateOptions;
            // Value becomes the option's Name, which the Value getter wraps into a dynamic string;
            // DisplayName is what IsCustomSelection compares against the combo's Text.
            _dynamicCombo.ValueMember = "Name";
            _dynamicCombo.DisplayMember = "DisplayName";
            // Starts on the custom entry so the calendar supplies the value until the user picks a
            // dynamic option.
            DefaultDynamicComboToCustomSelection();
            _dynamicCombo.UserChangedValue += DynamicComboUserChangedValue;
            _dynamicCombo.ValueChanged += DynamicComboValueChanged;

            // Set before CalendarValueChanged is attached, so the initial empty date neither
            // resets the combo nor raises ValueChanged.
            _calendar.Value = DBNull.Value;
            _calendar.ValueChanged += CalendarValueChanged;

            if (!ControlsZenlelixEnvironment.IsParentInDesignMode(this)) {
                PerformTranslation();
            }
        }

        /// <summary>
        /// Reapplies translated text: the "from" null-date label (range mode only), the calendar's
        /// strings and the description column caption. It reloads the rows so DisplayName values
        /// are read again, then copies the selected row's display cell into the combo Text so the
        /// edit portion shows the new wording.
        /// </summary>
        public void PerformTranslation() {
            if (_showRangeOptions) {
                _calendar.NullDateLabel = ControlStrings.SingleFilterControl_FromNullText;
            }

            _calendar.PerformTranslation();

            Infragistics.Win.UltraWinGrid.UltraGridBand band =
                _dynamicCombo.DisplayLayout.Bands[0];
            band.Columns["DisplayName"].Header.Caption =
                ControlStrings.SingleFilterControl_DescriptionColumnName;

            band.Layout.Rows.Refresh(RefreshRow.ReloadData);

            _dynamicCombo.Invalidate();

            UltraGridRow selectedRow = _dynamicCombo.SelectedRow;
            if (selectedRow != null) {
                string text = selectedRow.Cells[_dynamicCombo.DisplayMember].Value as string;
                _dynamicCombo.Text = text;
            }
        }


        /// <summary>
        /// Linear scan that selects the first row whose option Name equals value; with no match the
        /// selection stays as it was.
        /// </summary>
        private void SetDynamicComboValue(string value) {
            foreach (UltraGridRow row in _dynamicCombo.Rows) {
                if (((DateRangeCalculator)row.ListObject).Name == value) {
                    _dynamicCombo.SelectedRow = row;
                    break;
                }
            }
        }

        /// <summary>
        /// Selects the custom range or custom single entry for the current mode while ValueChanged
        /// is detached, so the switch neither recalculates dates nor updates the to-control.
        /// </summary>
        internal void DefaultDynamicComboToCustomSelection() {
            _dynamicCombo.ValueChanged -= DynamicComboValueChanged;
            SetDynamicComboValue((_showRangeOptions
                                      ? DynamicValues.Instance.CustomRangeDate
                                      : DynamicValues.Instance.CustomSingleDate).Name);
            _dynamicCombo.ValueChanged += DynamicComboValueChanged;
        }

        /// <summary>
        /// A calendar edit means a fixed date, so the combo returns to custom before listeners are
        /// told.
        /// </summary>
        private void CalendarValueChanged(object sender, EventArgs e) {
            DefaultDynamicComboToCustomSelection();
            FireValueChanged();
        }

        private void DynamicComboUserChangedValue(object sender, EventArgs e) {
            // A cleared combo, or typed text that matches no row, falls back to custom so Value
            // reads the calendar.
            if (_dynamicCombo.Value == null || _dynamicCombo.SelectedRow == null) {
                DefaultDynamicComboToCustomSelection();
            }

            FireValueChanged();
        }

        /// <summary>
        /// With a to-control linked, tells it whether the selected option is a calendar range of
        /// kind BehindRangeThroughCurrent; no row or any other option passes false. Dates are then
        /// recalculated.
        /// </summary>
        private void DynamicComboValueChanged(object sender, EventArgs e) {
            if (_toControl != null) {
                bool dynamicSpecifiesToDate = false;
                UltraGridRow row = _dynamicCombo.SelectedRow;
                if (row != null) {
                    CalendarRangeCalculator calendarRange = row.ListObject as CalendarRangeCalculator;
                    if (calendarRange != null) {
                        dynamicSpecifiesToDate = calendarRange.Kind == CalendarRangeKind.BehindRangeThroughCurrent;
                    }
                }

                _toControl.UpdateForNewDateSelection(dynamicSpecifiesToDate);
            }

            UpdateDateValues();
        }

        /// <summary>
        /// Hides every column except DisplayName, which gets the translated caption; the enumerator
        /// is disposed in finally if it implements IDisposable.
        /// </summary>
        private static void DynamicComboInitializeLayout(object sender, InitializeLayoutEventArgs e) {
            ColumnEnumerator ce = e.Layout.Bands[0].Columns.GetEnumerator();
            try {
                while (ce.MoveNext()) {
                    UltraGridColumn col = ce.Current;
                    if (col.Key == "DisplayName") {
                        col.Header.Caption = ControlStrings.SingleFilterControl_DescriptionColumnName;
                    }
                    else {
                        col.Hidden = true;
                    }
                }
            }
            finally {
                var ced = ce as IDisposable;
                if (ced != null) {
                    ced.Dispose();
                }
            }
        }

        #region Properties

        /// <summary>
        /// True when the combo is disposed or has no value; otherwise true only when the shown text
        /// equals the custom entry's DisplayName for the current mode. For example, in range mode
        /// with Text equal to CustomRangeDate.DisplayName, Value returns the calendar date.
        /// </summary>
        internal bool IsCustomSelection {
            get {
                if (_dynamicCombo.IsDisposed || _dynamicCombo.Value == null) {
                    return true;
                }
                if (_showRangeOptions) {
                    return _dynamicCombo.Text == DynamicValues.Instance.CustomRangeDate.DisplayName;
                }
                return _dynamicCombo.Text == DynamicValues.Instance.CustomSingleDate.DisplayName;
            }
        }

        #endregion Properties

        #region IValueControl Members

        public event EventHandler ValueChanged;

        /// <summary>
        /// Disposed gives DBNull; custom gives the calendar's value; any other option gives its
        /// Name built into a dynamic string with ValuePrefix.
        /// </summary>
        public object Value {
            get {
                if (IsDisposed) {
                    return DBNull.Value;
                }
                if (IsCustomSelection) {
                    return _calendar.Value;
                }
                return DynamicValues.BuildDynamicString(Convert.ToString(_dynamicCombo.Value, Formatter.CurrentCulture), DynamicValues.ValuePrefix);
            }
            set { SetValue(value, Formatter.CurrentCulture); }
        }

        /// <summary>
        /// A string recognised as dynamic selects the option by its parsed name and leaves the
        /// calendar to the combo's ValueChanged handler. Null or a DateTime goes straight to the
        /// calendar, and anything else is converted to text and parsed as a date in the given
        /// culture before the combo is reset to custom. ValueChanged is raised at the end either
        /// way.
        /// </summary>
        private void SetValue([CanBeNull] object value, [CanBeNull] System.Globalization.CultureInfo currentCulture) {
            string text = value as String;

            if (text != null && DynamicValues.LooksLikeDynamicString(text, DynamicValues.ValuePrefix)) {
                SetDynamicComboValue(DynamicValues.ParseDynamicString(text, DynamicValues.ValuePrefix));
            }
            else {
                if (value == null || value is DateTime) {
                    _calendar.Value = value;
                }
                else {
                    _calendar.Value = Formatter.ParseDate(Convert.ToString(value, currentCulture), currentCulture);
                }

                DefaultDynamicComboToCustomSelection();
            }

            FireValueChanged();
        }

        /// <summary>
        /// Custom selections give a DateTime as a short date ("d") in the given culture, or the
        /// calendar's own text when there is no date; dynamic selections give the dynamic string
        /// from Value.
        /// </summary>
        public string GetText([CanBeNull] System.Globalization.CultureInfo currentCulture) {
            if (IsDisposed) {
                return String.Empty;
            }

            if (IsCustomSelection) {
                DateTime? date = Value as DateTime?;
                if (date != null) {
                    return date.Value.ToString("d", currentCulture);
                }
                return _calendar.Text;
            }
            return Convert.ToString(Value, currentCulture);
        }

        public void SetText([CanBeNull] string value, [CanBeNull] System.Globalization.CultureInfo currentCulture) {
            // An empty string is ignored and leaves the value as it is, while null still reaches
            // SetValue and clears the calendar.
            if (value != String.Empty) {
                SetValue(value, currentCulture);
            }
        }

        public override string Text {
            get { return GetText(Formatter.CurrentCulture); }
            set { SetText(value, Formatter.CurrentCulture); }
        }

        public string TextForLabel {
            get {
                if (IsDisposed) {
                    return String.Empty;
                }

                // A dynamic selection shows the option's display name instead of the prefixed
                // dynamic string that Text returns.
                return (IsCustomSelection) ? Text : _dynamicCombo.Text;
            }
        }

        /// <summary>
        /// Forwards the interface events to the control's own Leave and KeyUp events.
        /// </summary>
        event EventHandler IValueControl.Leave {
            add { Leave += value; }
            remove { Leave -= value; }
        }

        event KeyEventHandler IValueControl.KeyUp {
            add { KeyUp += value; }
            remove { KeyUp -= value; }
        }

        #endregion IValueControl Members

        private void FireValueChanged() {
            // Copied to a local before the null check so an unsubscribe between the check and the
            // call can't leave a null delegate.
            var changeHandler = ValueChanged;
            if (changeHandler != null)
                changeHandler(this, EventArgs.Empty);
        }

        #region Properties

        public List<DateRangeCalculator> DynamicDateOptions {
            get { return _dynamicDateOptions; }
            // Rebinds the combo to the new list without reselecting the custom entry.
            set {
                _dynamicDateOptions = value;
                _dynamicCombo.DataSource = _dynamicDateOptions;
            }
        }

        /// <summary>
        /// Setting a control also points its FromControl back here; setting null leaves the old
        /// to-control's back reference in place.
        /// </summary>
        internal FilterDynamicDateValueToControl ToControl {
            get { return _toControl; }
            set {
                _toControl = value;
                if (_toControl != null) {
                    _toControl.FromControl = this;
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Does nothing when disposed, with no selected row, or on the custom entry. Otherwise it
        /// calculates the option's range from today, using the to-control's week end day or the
        /// default, and writes LowerInclusive to the calendar and InclusiveUpper to the to-control.
        /// </summary>
        public void UpdateDateValues() {
            if (IsDisposed) {
                return;
            }
            UltraGridRow row = _dynamicCombo.SelectedRow;
            if (row == null) {
                return;
            }
            if (IsCustomSelection) {
                return;
            }

            DayOfWeek whichEndDay = (_toControl == null) ? FilterDynamicDateValueToControl.DefaultEndOfWeek : _toControl.DayOfWeek;

            try {
                // Detached so writing the calendar doesn't flip the combo back to custom; finally
                // reattaches it even when Calculate returns null and the method returns early.
                _calendar.ValueChanged -= CalendarValueChanged;
                DateRange? forComparisonToNow = ((DateRangeCalculator)row.ListObject).Calculate(
                    DateTime.Today, whichEndDay, CommonServiceManager.CurrentDataService);
                if (forComparisonToNow == null) {
                    return;
                }

                _calendar.Value = forComparisonToNow.Value.LowerInclusive;

                if (_toControl != null) {
                    _toControl.UpdateDateValue(forComparisonToNow.Value.InclusiveUpper);
                }
            }
            finally {
                _calendar.ValueChanged += CalendarValueChanged;
            }
        }

        #endregion Methods

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            this.flowLayoutPanel = new FlowLayoutPanel();
            this._dynamicCombo = new CommonDropDownList();
            this._calendar = new DropDownCalendar();
            this.flowLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(this._dynamicCombo)).BeginInit();
            ((ISupportInitialize)(this._calendar)).BeginInit();
            this.SuspendLayout();
            // 
            // flowLayoutPanel
            // 
            this.flowLayoutPanel.AutoSize = true;
            this.flowLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel.Controls.Add(this._dynamicCombo);
            this.flowLayoutPanel.Controls.Add(this._calendar);
            this.flowLayoutPanel.Location = new System.Drawing.Point(-3, -3);
            this.flowLayoutPanel.Margin = new Padding(0);
            this.flowLayoutPanel.Name = "flowLayoutPanel";
            this.flowLayoutPanel.Size = new System.Drawing.Size(233, 28);
            this.flowLayoutPanel.TabIndex = 0;
            // 
            // _dynamicCombo
            // 
            this._dynamicCombo.AllowPopupMenu = false;
            this._dynamicCombo.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._dynamicCombo.CheckedListSettings.CheckStateMember = "";
            this._dynamicCombo.Cursor = Cursors.Default;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._dynamicCombo.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            this._dynamicCombo.Location = new System.Drawing.Point(0, 3);
            this._dynamicCombo.Name = "_dynamicCombo";
            this._dynamicCombo.Size = new System.Drawing.Size(150, 22);
            this._dynamicCombo.TabIndex = 0;
            // 
            // _calendar
            // 
            this._calendar.Location = new System.Drawing.Point(109, 3);
            this._calendar.Name = "_calendar";
            this._calendar.NonAutoSizeHeight = 21;
            this._calendar.Size = new System.Drawing.Size(88, 21);
            this._calendar.TabIndex = 1;
            // 
            // FilterDynamicDateValueFromControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.flowLayoutPanel);
            this.Margin = new Padding(0);
            this.Name = "FilterDynamicDateValueFromControl";
            this.Size = new System.Drawing.Size(233, 28);
            this.flowLayoutPanel.ResumeLayout(false);
            this.flowLayoutPanel.PerformLayout();
            ((ISupportInitialize)(this._dynamicCombo)).EndInit();
            ((ISupportInitialize)(this._calendar)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
