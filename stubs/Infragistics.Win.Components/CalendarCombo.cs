// Stand-in for the outside grid-toolkit library's date drop-down (not served by any registry): written from this
// program's calls. A text box with a button that drops down a month calendar; Value is a DateTime or DBNull.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Infragistics.Win.UltraWinSchedule.CalendarCombo;

namespace Infragistics.Win.UltraWinSchedule
{
    public class UltraCalendarCombo : UltraControlBase
    {
        private readonly TextBox _text = new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.None };
        private readonly Button _button = new Button { Text = "▾", Dock = DockStyle.Right, Width = 18, FlatStyle = FlatStyle.Flat, TabStop = false };
        private ToolStripDropDown _dropDown;
        private object _value = DBNull.Value;
        private string _nullDateLabel = string.Empty;
        private bool _settingText;

        public UltraCalendarCombo()
        {
            BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            _text.Dock = DockStyle.Fill;
            Controls.Add(_text);
            Controls.Add(_button);
            Height = 21;
            _button.Click += (s, e) => { if (DroppedDown) CloseUp(); else DropDown(); };
            _text.TextChanged += (s, e) => { if (!_settingText) OnTextChanged(EventArgs.Empty); };
            _text.KeyDown += (s, e) => OnKeyDown(e);
            _text.Leave += (s, e) => CommitText();
            ShowText();
        }

        public DateButtonsCollection DateButtons { get; } = new DateButtonsCollection();
        /// <summary>The keys the control handles: Enter validates, Tab and Shift+Tab move the date.</summary>
        public KeyActionMappings KeyActionMappings { get; } = new KeyActionMappings();
        public CalendarComboEventManager EventManager { get; } = new CalendarComboEventManager();
        /// <summary>
        /// CalendarInfo, CalendarLook and TipStyle are only stored in this stub and change nothing
        /// on screen, whereas the library control draws its drop-down calendar with CalendarLook
        /// and shows day tooltips as TipStyle sets.
        /// </summary>
        public UltraCalendarInfo CalendarInfo { get; set; }
        public UltraCalendarLook CalendarLook { get; set; }
        public IEditorDataFilter DataFilter { get; set; }
        public TipStyleDay TipStyle { get; set; }
        /// <summary>
        /// Appearance is only stored here and is never applied to the text box or the button,
        /// unlike the library control, whose appearance sets how it is drawn.
        /// </summary>
        public Appearance Appearance { get; set; } = new Appearance();
        public bool AllowNull { get; set; } = true;
        public bool ReadOnly { get => _text.ReadOnly; set { _text.ReadOnly = value; _button.Enabled = !value; } }
        public bool DroppedDown => _dropDown != null && _dropDown.Visible;
        /// <summary>
        /// EnterAsTab is only stored in this stub, where Enter still runs the validation mapping;
        /// in the library it makes Enter move focus on as Tab does.
        /// </summary>
        public bool EnterAsTab { get; set; }
        public bool AutoSelectionUpdate { get; set; }
        public string Format { get; set; } = "d";
        public Month FirstMonth { get; set; }
        public int NonAutoSizeHeight { get; set; }
        public DateTimeFormatInfo DateTimeFormatInfoResolved => CultureInfo.CurrentCulture.DateTimeFormat;
        public string DefaultNullDateLabel => string.Empty;
        public DateTime MinDate { get; set; } = new DateTime(1753, 1, 1);
        public DateTime MaxDate { get; set; } = new DateTime(9998, 12, 31);
        public string NullDateLabel { get => _nullDateLabel; set { _nullDateLabel = value ?? string.Empty; ShowText(); } }
        public override string Text { get => _text.Text; set => _text.Text = value; }

        /// <summary>The date: a DateTime, or DBNull when empty.</summary>
        [Bindable(true)]
        public object Value
        {
            get => _value;
            set
            {
                value = value ?? DBNull.Value;
                if (Equals(_value, value)) return;
                _value = value;
                ShowText();
                OnValueChanged(EventArgs.Empty);
            }
        }

        public event EventHandler ValueChanged;
        public event CancelEventHandler BeforeDropDown;
        public event EventHandler AfterCloseUp;
        public event EventHandler AfterDropDown;
        public event BeforeSpinEventHandler BeforeSpin;
        public event AfterSpinEventHandler AfterSpin;
        /// <summary>
        /// This stub never raises BeforeMonthScroll, BeforeDisplayMonthPopup or
        /// BeforeDisplayDayToolTip, while the library control raises them as its drop-down scrolls
        /// months, opens its month popup and shows a day tooltip.
        /// </summary>
        public event BeforeMonthScrollEventHandler BeforeMonthScroll;
        public event BeforeDisplayMonthPopupEventHandler BeforeDisplayMonthPopup;
        public event BeforeDisplayDayToolTipEventHandler BeforeDisplayDayToolTip;
        public event ValidationErrorEventHandler ValidationError;

        protected virtual void OnValueChanged(EventArgs e) => ValueChanged?.Invoke(this, e);
        protected virtual void OnBeforeDropDown(CancelEventArgs e) => BeforeDropDown?.Invoke(this, e);
        protected virtual void OnAfterCloseUp(EventArgs e) => AfterCloseUp?.Invoke(this, e);
        protected virtual void OnAfterDropDown(EventArgs e) => AfterDropDown?.Invoke(this, e);
        protected virtual void OnBeforeSpin(BeforeSpinEventArgs e) => BeforeSpin?.Invoke(this, e);
        protected virtual void OnAfterSpin(AfterSpinEventArgs e) => AfterSpin?.Invoke(this, e);

        private void ShowText()
        {
            _settingText = true;
            try { _text.Text = _value is DateTime d ? d.ToString(Format, DateTimeFormatInfoResolved) : _nullDateLabel; }
            finally { _settingText = false; }
        }

        /// <summary>Parses the typed text into Value; bad text raises ValidationError.</summary>
        private void CommitText()
        {
            var t = _text.Text.Trim();
            if (t.Length == 0 || t == _nullDateLabel) { if (AllowNull) Value = DBNull.Value; else ShowText(); return; }
            object parsed = null;
            if (DataFilter != null)
                parsed = DataFilter.Convert(new EditorDataFilterConvertArgs(null, ConversionDirection.DisplayToEditor, t, typeof(DateTime), null));
            if (!(parsed is DateTime) && DateTime.TryParse(t, DateTimeFormatInfoResolved, DateTimeStyles.None, out var d)) parsed = d;
            if (parsed is DateTime dt) Value = dt;
            else
            {
                var e = new DateValidationErrorEventArgs(t);
                ValidationError?.Invoke(this, e);
                ShowText();
            }
        }

        public void DropDown()
        {
            var e = new CancelEventArgs();
            OnBeforeDropDown(e);
            if (e.Cancel || ReadOnly) return;
            var cal = new MonthCalendar { MaxSelectionCount = 1 };
            if (_value is DateTime v) cal.SetDate(v);
            cal.DateSelected += (s, a) => { Value = a.Start; CloseUp(); };
            _dropDown = new ToolStripDropDown { Padding = Padding.Empty };
            _dropDown.Items.Add(new ToolStripControlHost(cal) { Padding = Padding.Empty });
            foreach (var b in DateButtons)
            {
                var item = new ToolStripButton(string.IsNullOrEmpty(b.Caption) ? "Today" : b.Caption);
                var button = b;
                item.Click += (s, a) => { Value = button.Type == DateButtonType.Custom ? button.Date : DateTime.Today; CloseUp(); };
                _dropDown.Items.Add(item);
            }
            _dropDown.Closed += (s, a) => OnAfterCloseUp(EventArgs.Empty);
            _dropDown.Show(this, new Point(0, Height));
            OnAfterDropDown(EventArgs.Empty);
        }
        public void CloseUp() => _dropDown?.Close();
        /// <summary>Does what a key mapped to the action would do.</summary>
        public bool PerformAction(CalendarComboAction action)
        {
            switch (action)
            {
                case CalendarComboAction.ShowDropDownCalendar: DropDown(); return true;
                case CalendarComboAction.CloseDropDownCalendar: CloseUp(); return true;
                case CalendarComboAction.PerformValidation: CommitText(); return true;
                case CalendarComboAction.PerformNextDate: Spin(SpinDirection.Up); return true;
                case CalendarComboAction.PerformPreviousDate: Spin(SpinDirection.Down); return true;
                case CalendarComboAction.MoveToNextDay: Spin(SpinDirection.Up); return true;
                case CalendarComboAction.MoveToPreviousDay: Spin(SpinDirection.Down); return true;
            }
            return false;
        }

        /// <summary>Moves the date by a day, as the spin buttons and arrow keys do.</summary>
        protected void Spin(SpinDirection direction)
        {
            var e = new BeforeSpinEventArgs(direction, _value);
            OnBeforeSpin(e);
            if (e.Cancel) return;
            if (_value is DateTime d) Value = d.AddDays(direction == SpinDirection.Up ? 1 : -1);
            OnAfterSpin(new AfterSpinEventArgs(direction));
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            if (e.KeyCode == Keys.Up) { Spin(SpinDirection.Up); e.Handled = true; }
            else if (e.KeyCode == Keys.Down && !e.Alt) { Spin(SpinDirection.Down); e.Handled = true; }
            else if (e.KeyCode == Keys.F4 || (e.KeyCode == Keys.Down && e.Alt)) { DropDown(); e.Handled = true; }
            else
            {
                var special = (e.Alt ? SpecialKeys.Alt : 0) | (e.Control ? SpecialKeys.Ctrl : 0) | (e.Shift ? SpecialKeys.Shift : 0);
                var state = (long)((ReadOnly ? CalendarComboState.ReadOnly : 0) | (DroppedDown ? CalendarComboState.DroppedDown : 0));
                foreach (KeyActionMapping m in KeyActionMappings)
                    if (m.Matches(e.KeyCode, special, state)) { e.Handled = PerformAction(m.ActionCode); break; }
            }
        }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); _text.Focus(); }
    }
}

namespace Infragistics.Win.UltraWinSchedule.CalendarCombo
{
    public enum CalendarComboAction { PerformValidation, PerformNextDate, PerformPreviousDate, ShowDropDownCalendar, CloseDropDownCalendar, MoveToNextDay, MoveToPreviousDay }
    [Flags] public enum CalendarComboState : long { None = 0, ReadOnly = 1, DroppedDown = 2, AllowNull = 4 }

    /// <summary>A key and the action the date drop-down takes for it.</summary>
    public class KeyActionMapping : KeyActionMappingBase
    {
        public KeyActionMapping(Keys keyCode, CalendarComboAction actionCode, CalendarComboState stateDisallowed, CalendarComboState stateRequired, SpecialKeys specialKeysDisallowed, SpecialKeys specialKeysRequired)
            : base(keyCode, actionCode, (long)stateDisallowed, (long)stateRequired, specialKeysDisallowed, specialKeysRequired) { }
        public CalendarComboAction ActionCode { get => (CalendarComboAction)ActionCodeValue; set => ActionCodeValue = value; }
    }

    public class KeyActionMappings : KeyActionMappingsBase
    {
        public KeyActionMappings()
        {
            Add(new KeyActionMapping(Keys.Return, CalendarComboAction.PerformValidation, CalendarComboState.None, CalendarComboState.None, SpecialKeys.None, SpecialKeys.None));
            Add(new KeyActionMapping(Keys.Tab, CalendarComboAction.PerformNextDate, CalendarComboState.None, CalendarComboState.None, SpecialKeys.Shift, SpecialKeys.None));
            Add(new KeyActionMapping(Keys.Tab, CalendarComboAction.PerformPreviousDate, CalendarComboState.None, CalendarComboState.None, SpecialKeys.None, SpecialKeys.Shift));
        }
        public KeyActionMapping this[int index] => (KeyActionMapping)GetItem(index);
    }

    /// <summary>The date drop-down as an editor of grid cells.</summary>
    public class CalendarComboEditor : EditorWithText
    {
        public CalendarComboEditor() { }
        public CalendarComboEditor(EmbeddableEditorOwnerBase defaultOwner) : base(defaultOwner) { }
        public override bool SupportsDropDown => true;
        public override bool IsValid => Value == null || Value is DBNull || Value is DateTime || DateTime.TryParse(CurrentEditText, out _);
    }
}
