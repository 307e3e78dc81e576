// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinEditors.UltraWinCalc; not served by any registry): written from this program's calls.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinEditors.UltraWinCalc
{
    public enum CalculatorDropDownStyle { DropDown, DropDownList, AllowAll, Calculator, CalculatorAsEditorText, CalculatorCustomEditAllowTyping, ComboBox, ContextSpecificDecimal, Drop, EditableDropDownNumeric, FloatingMiddle, Full, General, NoEdit, None, Numeric, NumericEntryOnly, Standard, StateButton, TextItemsWithClearButton, TwoSeventyNineish, UseCalculator }
    public enum CaclulatorDropDownStyle { DropOnly, EditAndDrop, EditableCalculator, SimpleCalculator }

    /// <summary>A numeric text editor with a drop-down calculator; Value is a decimal.</summary>
    public class UltraCalculatorDropDown : TextEditorControlBase
    {
        public UltraCalculatorDropDown() { ButtonsRight.Add(new DropDownEditorButton("Calculator") { Control = new CalculatorPanel(this) }); }
        public CalculatorDropDownStyle DropDownStyle { get; set; }
        public CalculatorDropDownStyle CalculatorDropDownStyle { get => DropDownStyle; set => DropDownStyle = value; }
        public CaclulatorDropDownStyle CaclulatorDropDownStyle { get; set; }
        public string FormatString { get; set; }
        public IFormatProvider FormatProvider { get; set; }
        public string NumberFormatString { get; set; }
        public int NumberOfDecimalPlaces { get; set; } = -1;
        public bool IsDroppedDown { get; private set; }
        public ButtonDisplayStyle ButtonDisplayStyle { get; set; }
        public bool CalculatorShowMemoryButtons { get; set; } = true;
        public bool DigitGrouping { get; set; }
        public ButtonDisplayStyle DropDownButtonDisplayStyle { get; set; }
        /// <summary>
        /// Only stored in this stub: no entered value is checked against MinValue or MaxValue. The
        /// library's editor holds its value within these bounds.
        /// </summary>
        public object MinValue { get; set; }
        public object MaxValue { get; set; }
        /// <summary>The entered number; empty text gives null.</summary>
        public override object Value
        {
            get { var t = Text?.Trim(); if (string.IsNullOrEmpty(t)) return null; return decimal.TryParse(t, NumberStyles.Any, FormatProvider ?? CultureInfo.CurrentCulture, out var d) ? (object)d : t; }
            set { if (value == null || value == DBNull.Value) Text = string.Empty; else if (value is IFormattable f && !string.IsNullOrEmpty(FormatString)) Text = f.ToString(FormatString, FormatProvider); else base.Value = value; }
        }
        protected override EditorWithText CreateEditorWithText() => new CalculatorEditor(this);
        protected override EditorWithText CreateEditorWithText(EmbeddableEditorOwnerBase owner) => new CalculatorEditor(owner, this);
        public void DropDown() { foreach (var b in ButtonsRight) if (b is DropDownEditorButton d) { d.DropDown(); IsDroppedDown = d.IsDroppedDown; } }
        public void CloseUp() { foreach (var b in ButtonsRight) if (b is DropDownEditorButton d) d.CloseUp(); IsDroppedDown = false; }

        /// <summary>A small keypad that types into the editor.</summary>
        private class CalculatorPanel : TableLayoutPanel
        {
            public CalculatorPanel(UltraCalculatorDropDown owner)
            {
                ColumnCount = 4; Size = new System.Drawing.Size(140, 130);
                foreach (var k in new[] { "7", "8", "9", "/", "4", "5", "6", "*", "1", "2", "3", "-", "0", ".", "C", "+" })
                {
                    var b = new Button { Text = k, Width = 32, Height = 28, Margin = new Padding(1) };
                    b.Click += (s, e) => { if (k == "C") owner.Text = string.Empty; else owner.Text += k; };
                    Controls.Add(b);
                }
            }
        }
    }

    /// <summary>A calculator: keys pushed in turn build up a value.</summary>
    public class UltraCalculator : Control
    {
        private string _entry = string.Empty; private decimal _acc; private string _op;
        public decimal Value { get { decimal.TryParse(_entry.Length > 0 ? _entry : _acc.ToString(CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out var v); return v; } }
        public void Clear() { _entry = string.Empty; _acc = 0; _op = null; }
        /// <summary>Pushes one key: a digit, ".", "+/-", an operator (+ - * /) or "=".</summary>
        public void PushButton(string key)
        {
            switch (key)
            {
                case "+/-": _entry = _entry.StartsWith("-") ? _entry.Substring(1) : "-" + _entry; break;
                case "+": case "-": case "*": case "/": Apply(); _op = key; break;
                case "=": Apply(); _op = null; _entry = _acc.ToString(CultureInfo.InvariantCulture); break;
                default: _entry += key; break;
            }
        }
        private void Apply()
        {
            var v = Value;
            switch (_op) { case "+": _acc += v; break; case "-": _acc -= v; break; case "*": _acc *= v; break; case "/": _acc = v == 0 ? _acc : _acc / v; break; default: _acc = v; break; }
            _entry = string.Empty;
        }
    }

    /// <summary>The calculator editor: a text editor whose drop-down is the calculator.</summary>
    public class CalculatorEditor : EditorWithText
    {
        public CalculatorEditor(UltraCalculatorDropDown control) { Control = control; }
        public CalculatorEditor(EmbeddableEditorOwnerBase defaultOwner, UltraCalculatorDropDown control) : base(defaultOwner) { Control = control; }
        public override bool SupportsDropDown => true;
        /// <summary>The calculator shown in the drop-down.</summary>
        protected UltraCalculator Calculator { get; } = new UltraCalculator();
        /// <summary>Puts the editor's value into the calculator before it drops down.</summary>
        protected virtual void InitControlToDropValue() { }
        public override EmbeddableEditorBase Clone(EmbeddableEditorOwnerBase defaultOwner) { var e = new CalculatorEditor(defaultOwner, Control as UltraCalculatorDropDown); e.InitializeFrom(this); return e; }
    }
}
