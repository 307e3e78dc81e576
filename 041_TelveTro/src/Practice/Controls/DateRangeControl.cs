/*
 * A WinForms user control for choosing a date range: a combo of named ranges, two calendars for
 * custom begin and end dates, and a combo for the day a week ends on, shown only for week-based
 * ranges. Every change, whether from a public setter, a combo or calendar event, or EndInit, goes
 * through SetProperties, which builds a DateRangeControlData and assigns it to Value. The Value
 * setter turns the named range into concrete inclusive dates, updates the fields and the child
 * editors, and raises ValueChanged once if anything differed. PerformTranslation reloads display
 * texts for the current culture and then resizes the combos and the control.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Controls
{
    public partial class DateRangeControl : UserControl, ISupportInitialize, ITranslator
    {
        /// <summary>
        /// Key under which ValueChanged handlers are stored in the component's Events list.
        /// </summary>
        static readonly object EventValueChanged = new object();

        /// <summary>
        /// Set between BeginInit and EndInit; a second BeginInit while it is set throws.
        /// </summary>
        private bool initializing;

        public void BeginInit()
        {
            if (initializing)
                throw new InvalidOperationException();

            initializing = true;
        }

        /// <summary>
        /// Clears the flag and then runs Calculate, so dates are resolved once from whatever
        /// properties were assigned during initialization.
        /// </summary>
        public void EndInit()
        {
            initializing = false;
            Calculate();
        }

        readonly DynamicallyBindable<bool> _eventsActive = new DynamicallyBindable<bool>(true);
        /// <summary>
        /// One Item per NamedDateRange in preferred order, bound as the range combo's data source;
        /// building the list throws if any calculator yields a null display name.
        /// </summary>
        readonly BindingList<Item> _calculators = new BindingList<Item>(new System.Collections.Generic.List<Item>(NamedDateRangeExtensions.PreferredOrder().Select(x => new Item(x, x.GetCalculator()))));
        /// <summary>
        /// Both dates are inclusive bounds taken from the resolved range's LowerInclusive and
        /// InclusiveUpper.
        /// </summary>
        DateTime _beginDate;
        DateTime _endDate;
        public const NamedDateRange DefaultNamedDateRange = NamedDateRange.CurrentWeek;
        NamedDateRange _namedDateRange;
        private const DateTimeKind DefaultKind = DateTimeKind.Local;
        /// <summary>
        /// Applied with DateTime.SpecifyKind to the dates in the Value setter; changing it alone
        /// does not re-resolve anything.
        /// </summary>
        DateTimeKind _kind = DefaultKind;
        public const DayOfWeek DefaultWeekEndsOn = DayOfWeek.Saturday;
        DayOfWeek _weekEndsOn = DefaultWeekEndsOn;


        /// <summary>
        /// Inside the Visual Studio designer this stops right after InitializeComponent, so no data
        /// sources are bound and no defaults are resolved.
        /// </summary>
        public DateRangeControl()
        {
            InitializeComponent();
          
            if (ZenlelixEnvironment.InVisualStudio)
            {
                return;
            }

            this._beginDateEditor.AllowNull = false;

            this._endDateEditor.AllowNull = false;

            using (_eventsActive.BoundTo(false))
            {
                _dateRangeCombo.DataSource = _calculators;
                _dateRangeCombo.ValueMember = "Value";
                _dateRangeCombo.DisplayMember = "DisplayName";

                SetWeekEndsOnDataSource(_weekEndsOnCombo);
                _weekEndsOnCombo.Value = DefaultWeekEndsOn;

                var today = DateTime.Today;
                // Today is passed as both dates; for CurrentWeek the Value setter replaces them
                // with the week that GetDateRange computes.
                SetProperties(DefaultNamedDateRange, DefaultWeekEndsOn, today, today);
            }
        }


        /// <summary>
        /// Pairs a named range with its calculator. DisplayName is recomputed on every read from
        /// the current UI culture, so resetting the bindings shows translated text.
        /// </summary>
        private class Item
        {
            [NotNull]
            readonly DateRangeCalculatorBase Calculator;

            public Item(NamedDateRange value, [NotNull] DateRangeCalculatorBase calculator)
            {
                Value = value;
                Calculator = calculator;

                if (DisplayName == null)
                    throw new ArgumentException("A display name is needed.", "calculator");
            }

            public NamedDateRange Value { get; private set; }

            public string DisplayName
            {
                get { return Calculator.GetDisplayName(Formatter.CurrentUICulture, GlossaryTerms.Instance); }
            }
        }

        /// <summary>
        /// DateTimeFormatInfo.DayNames is Sunday-first, matching DayOfWeek's numbering, so index i
        /// maps to (DayOfWeek)i and gives seven entries.
        /// </summary>
        private static IDictionary<DayOfWeek, string> GetDaysOfWeek()
        {
            var dictionary = new System.Collections.Generic.Dictionary<DayOfWeek, string>(7);
            var i = 0;
            foreach (var element in Formatter.CurrentCulture.DateTimeFormat.DayNames)
            {
                dictionary.Add((DayOfWeek)i, element);
                i++;
            }

            return dictionary;
        }

        /// <summary>
        /// Only a Custom range's dates are worth persisting; any other range is recomputed from its
        /// name.
        /// </summary>
        bool ShouldSerializeDates()
        {
            return _namedDateRange == NamedDateRange.Custom;
        }

        public DateTime BeginDate
        {
            get
            {
                return _beginDate;
            }

            // A begin date later than the current end pulls the end up with it: with a range of 1
            // to 5, setting begin to 8 gives 8 to 8. For a non-Custom range the dates may still be
            // replaced when Value resolves the range.
            set
            {
                if (_beginDate != value)
                {
                    var endDate = _endDate;
                    if (value > endDate)
                        endDate = value;
                    SetProperties(_namedDateRange, _weekEndsOn, value, endDate);
                }
            }
        }

        public bool ShouldSerializeBeginDate()
        {
            return ShouldSerializeDates();
        }

        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }

            // An end date earlier than the current begin pulls the begin down with it, mirroring
            // BeginDate.
            set
            {
                if (_endDate != value)
                {
                    var beginDate = _beginDate;
                    if (value < beginDate)
                        beginDate = value;
                    SetProperties(_namedDateRange, _weekEndsOn, beginDate, value);
                }
            }
        }

        public bool ShouldSerializeEndDate()
        {
            return ShouldSerializeDates();
        }

        [DefaultValue(DefaultNamedDateRange)]
        public NamedDateRange NamedDateRange
        {
            get
            {
                return _namedDateRange;
            }

            // Keeps the current dates; whether they survive depends on how GetDateRange treats
            // them for the new range.
            set
            {
                if (_namedDateRange != value)
                {
                    SetProperties(value, _weekEndsOn, _beginDate, _endDate);
                }
            }
        }

        [DefaultValue(DefaultKind)]
        public DateTimeKind Kind
        {
            get { return _kind; }
            set { _kind = value; }
        }

        /// <summary>
        /// Each read builds a fresh snapshot of the four stored fields.
        /// </summary>
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateRangeControlData Value
        {
            get
            {
                return new DateRangeControlData(_beginDate, _endDate, _namedDateRange, _weekEndsOn);
            }

            set
            {
                // Null is rejected; callers must always pass a complete DateRangeControlData.
                if (value == null)
                    throw new NotSupportedException(Strings.DateRangeControl_DateRangeControlData_NotSupportedException);

                var kind = Kind;
                var weekEndsOn = value.WeekEndsOn;
                var namedDateRange = value.NamedDateRange;
                var beginDate = DateTime.SpecifyKind(value.BeginDate, kind);
                var endDate = DateTime.SpecifyKind(value.EndDate, kind);
                // Resolves the named range into concrete bounds using the week end day, the
                // supplied dates and the current data service.
                var dateRange = namedDateRange.GetDateRange(weekEndsOn, beginDate, endDate, ServiceManager.CurrentDataService);
                
                beginDate = DateTime.SpecifyKind(dateRange.LowerInclusive, kind);
                endDate = DateTime.SpecifyKind(dateRange.InclusiveUpper, kind);

                // The comparison uses the resolved dates, so assigning data that resolves to the
                // current state raises no event.
                if (_beginDate != beginDate || _endDate != endDate || _namedDateRange != namedDateRange || _weekEndsOn != weekEndsOn)
                {
                    using (_eventsActive.BoundTo(false))
                    {
                        // The calendars are editable only for Custom, and the week end controls
                        // are visible only for week-based ranges.
                        var isSpecific = namedDateRange == NamedDateRange.Custom;
                        var isWeekBased = namedDateRange.IsWeekBased();

                        _namedDateRange = namedDateRange;
                        _dateRangeCombo.Value = _namedDateRange;
                        this._beginDateEditor.Enabled = isSpecific;
                        this._endDateEditor.Enabled = isSpecific;
                        this._weekEndsOnCombo.Visible = isWeekBased;
                        this._weekEndsOnLabel.Visible = isWeekBased;

                        _weekEndsOnCombo.SendToBack();
                        // Runs after the visibility changes so that the minimum width includes or
                        // drops the week end label and combo.
                        UpdateMinSize();

                        _weekEndsOn = weekEndsOn;
                        _weekEndsOnCombo.Value = weekEndsOn;
                        // Fields are written before the editor values, so the calendars'
                        // ValueChanged handlers find the field already equal and do not call back
                        // into the setters.
                        _beginDate = beginDate;
                        _endDate = endDate;
                        this._beginDateEditor.Value = beginDate;
                        this._endDateEditor.Value = endDate;
                    }

                    // Raised outside the using block, once per effective change.
                    OnValueChanged(EventArgs.Empty);
                }
            }
        }

        [DefaultValue(DefaultWeekEndsOn)]
        public DayOfWeek WeekEndsOn
        {
            get
            {
                return _weekEndsOn;
            }

            set
            {
                if (_weekEndsOn != value)
                {
                    SetProperties(_namedDateRange, value, _beginDate, _endDate);
                }
            }
        }

        /// <summary>
        /// Wired to SelectionChangeCommitted. It ignores an empty selection or a list object that
        /// is not an Item.
        /// </summary>
        private void _dateRangeCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            if (_dateRangeCombo.SelectedItem == null)
            {
                return;
            }

            var item = _dateRangeCombo.SelectedItem.ListObject as Item;

            if (item == null)
            {
                return;
            }
            NamedDateRange = item.Value;
        }

        private void _weekEndsOnCombo_SelectedValueChanged(object sender, EventArgs e)
        {
            if (_weekEndsOnCombo.SelectedItem == null)
            {
                return;
            }
            // The list objects come from the day dictionary through a BindingSource; the nullable
            // cast yields null for anything else.
            var T = _weekEndsOnCombo.SelectedItem.ListObject as System.Collections.Generic.KeyValuePair<DayOfWeek, string>?;

            if (!T.HasValue)
            {
                return;
            }

            WeekEndsOn = T.Value.Key;
        }

        private void _beginDateEditor_ValueChanged(object sender, EventArgs e)
        {
            // A null or non-DateTime editor value is ignored. The begin handler also skips equal
            // dates, while the end handler relies on the EndDate setter's own equality check.
            var T = this._beginDateEditor.Value as DateTime?;
            if (T.HasValue && _beginDate != T.Value)
            {
                BeginDate = T.Value;
            }
        }

        private void _endDateEditor_ValueChanged(object sender, EventArgs e)
        {
            var T = this._endDateEditor.Value as DateTime?;
            if (T.HasValue)
            {
                EndDate = T.Value;
            }
        }

        /// <summary>
        /// Pushes the current state back through Value so the named range is resolved again; it
        /// does nothing in the designer.
        /// </summary>
        public void Calculate()
        {
            if (ZenlelixEnvironment.InVisualStudio)
            {
                return;
            }

            SetProperties(_namedDateRange, _weekEndsOn, _beginDate, _endDate);
        }

        /// <summary>
        /// Clamps an inverted range by moving the end up to the begin: a begin of 10 and an end of
        /// 3 become 10 to 10.
        /// </summary>
        private void SetProperties(NamedDateRange namedDateRange, DayOfWeek weekEndsOn, DateTime beginDate, DateTime endDate)
        {
            if (beginDate > endDate)
            {
                endDate = beginDate;
            }

            Value = new DateRangeControlData(beginDate, endDate, namedDateRange, weekEndsOn);
        }

        /// <summary>
        /// Handlers live in the component's Events list rather than in a delegate field.
        /// </summary>
        public event EventHandler ValueChanged
        {
            add { Events.AddHandler(EventValueChanged, value); }
            remove { Events.RemoveHandler(EventValueChanged, value); }
        }

        protected virtual void OnValueChanged(EventArgs e)
        {
            var eventHandler = Events[EventValueChanged] as EventHandler;
            if (eventHandler != null)
            {
                eventHandler(this, e);
            }
        }

        /// <summary>
        /// Rebinds only when the bound dictionary's day names differ from the current culture's.
        /// The previous selected index is restored, which points to the same day because the keys
        /// are always inserted Sunday-first.
        /// </summary>
        public static void SetWeekEndsOnDataSource([NotNull] UltraComboEditor weekEndsOnComboBox)
        {
            var newDictionary = GetDaysOfWeek();

            var bindingSource = weekEndsOnComboBox.DataSource as BindingSource;
            if (bindingSource != null)
            {
                var list = bindingSource.DataSource as IDictionary<DayOfWeek, string>;
                if (list != null && list.All(item => newDictionary[item.Key] == item.Value))
                {
                    return;
                }
            }

            var selectedIndex = weekEndsOnComboBox.SelectedIndex;
            weekEndsOnComboBox.DataSource = new BindingSource(newDictionary, null);
            weekEndsOnComboBox.ValueMember = "Key";
            weekEndsOnComboBox.DisplayMember = "Value";

            if (selectedIndex >= 0)
            {
                weekEndsOnComboBox.SelectedIndex = selectedIndex;
            }
        }

        /// <summary>
        /// Same procedure as the UltraComboEditor overload, for a standard WinForms ComboBox.
        /// </summary>
        public static void SetWeekEndsOnDataSource([NotNull] ComboBox weekEndsOnComboBox)
        {
            var newDictionary = GetDaysOfWeek();

            var bindingSource = weekEndsOnComboBox.DataSource as BindingSource;
            if (bindingSource != null)
            {
                var list = bindingSource.DataSource as IDictionary<DayOfWeek, string>;
                if (list != null && list.All(item => newDictionary[item.Key] == item.Value))
                {
                    return;
                }
            }

            var selectedIndex = weekEndsOnComboBox.SelectedIndex;
            weekEndsOnComboBox.DataSource = new BindingSource(newDictionary, null);
            weekEndsOnComboBox.ValueMember = "Key";
            weekEndsOnComboBox.DisplayMember = "Value";

            if (selectedIndex >= 0)
            {
                weekEndsOnComboBox.SelectedIndex = selectedIndex;
            }
        }

        /// <summary>
        /// ResetBindings makes the range combo reread each Item's DisplayName, picking up the new
        /// UI culture.
        /// </summary>
        public void PerformTranslation()
        {
            using (_eventsActive.BoundTo(false))
            {
                _calculators.ResetBindings();
            }
            _toLabel.Text = Strings.DateRangeControl_ToLabel;
            _weekEndsOnLabel.Text = Strings.DateRangeControl_WeekEndsOnLabel;
            SetWeekEndsOnDataSource(_weekEndsOnCombo);

            // The size of the comboboxes will not change dynamically when the language is changed. These updates
            // must be performed last so that they are the effective controls for defining the layout
            UpdateMinWidthDisplayMemberText(_dateRangeCombo);
            // Must follow the data-source refresh, since the measured widths depend on the
            // translated item texts.
            UpdateMinWidthDisplayMemberText(_weekEndsOnCombo);
            UpdateMinSize();
        }

        /// <summary>
        /// Throws unless a DisplayMember and a DataSource are set, because the items' display texts
        /// are what gets measured.
        /// </summary>
        private static void UpdateMinWidthDisplayMemberText([NotNull] UltraComboEditor comboBox)
        {
            if (String.IsNullOrEmpty(comboBox.DisplayMember) || comboBox.DataSource == null)
            {
                throw new InvalidOperationException("DataSource and DataMember are required.");
            }

            UpdateMinWidthHelper(comboBox, comboBox.Items);
        }

        /// <summary>
        /// Width is the ceiling of the widest measured display text plus the vertical scroll bar
        /// width; a widest text of 87.3 pixels and a 17-pixel scroll bar give 105. Both MinimumSize
        /// and Size get that width, and the height is kept.
        /// </summary>
        private static void UpdateMinWidthHelper(Control control, ValueListItemsCollection collection)
        {
            var longest = 0f;
            using (var graphics = control.CreateGraphics())
            {
                foreach (ValueListItem item in collection)
                {
                    var text = item.DisplayText;
                    var displayWidth = graphics.MeasureString(text, control.Font).Width;
                    if (displayWidth > longest)
                    {
                        longest = displayWidth;
                    }
                }
            }

            var newWidth = (int)Math.Ceiling(longest) + SystemInformation.VerticalScrollBarWidth;
            control.MinimumSize = new Size(newWidth, control.MinimumSize.Height);
            control.Size = new Size(newWidth, control.Size.Height);
        }

        /// <summary>
        /// The minimum width follows the flow panel's preferred width; a height of 0 leaves the
        /// height unconstrained.
        /// </summary>
        private void UpdateMinSize()
        {
            MinimumSize = new Size(_flowLayoutPanel1.PreferredSize.Width, 0);
        }
    }
}
