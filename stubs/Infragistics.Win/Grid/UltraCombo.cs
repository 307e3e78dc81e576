// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinGrid; not served by any registry): written from this program's calls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>A grid used as a value list: maps ValueMember values to DisplayMember texts over its rows.</summary>
    public abstract class UltraDropDownBase : UltraGridBase, IValueList
    {
        private string _valueMember, _displayMember;
        private UltraGridRow _selectedRow;
        public string ValueMember { get => _valueMember; set { _valueMember = value; } }
        public string DisplayMember { get => _displayMember; set { _displayMember = value; } }
        public int DropDownWidth { get; set; }
        public int MaxDropDownItems { get; set; } = 8;
        public int MinDropDownItems { get; set; } = 1;
        /// <summary>
        /// Only stored in this stub: nothing checks typed text against the list, whereas the
        /// library checks on leaving the control that the text matches a list item.
        /// </summary>
        public bool LimitToList { get; set; }
        public DefaultableBoolean AllowNull { get; set; }
        /// <summary>
        /// Never consulted in this stub, so values and texts pass unchanged; in the library the
        /// editor routes its conversions through the data filter.
        /// </summary>
        public IEditorDataFilter DataFilter { get; set; }
        public CheckedListSettings CheckedListSettings { get; } = new CheckedListSettings();
        public bool IsItemInList() => IsItemInList(Text);
        public bool IsItemInList(string text) => FindRowByText(text, false) != null;
        public bool IsDroppedDown { get; protected set; }
        public event RowSelectedEventHandler RowSelected;
        public event CancelEventHandler BeforeDropDown;
        public event EventHandler AfterDropDown;
        public event EventHandler AfterCloseUp;
        protected virtual void OnBeforeDropDown(CancelEventArgs e) => BeforeDropDown?.Invoke(this, e);
        protected virtual void OnAfterDropDown(EventArgs e) => AfterDropDown?.Invoke(this, e);
        protected virtual void OnAfterCloseUp(EventArgs e) => AfterCloseUp?.Invoke(this, e);
        protected virtual void OnRowSelected(RowSelectedEventArgs e) => RowSelected?.Invoke(this, e);
        private UltraGridColumn Col(string key) => key != null && DisplayLayout.Bands.Count > 0 && DisplayLayout.Bands[0].Columns.Exists(key) ? DisplayLayout.Bands[0].Columns[key] : (DisplayLayout.Bands.Count > 0 && DisplayLayout.Bands[0].Columns.Count > 0 ? DisplayLayout.Bands[0].Columns[0] : null);
        internal UltraGridColumn ValueColumn => Col(_valueMember);
        internal UltraGridColumn DisplayColumn => Col(_displayMember ?? _valueMember);
        internal UltraGridRow FindRowByValue(object v) { var c = ValueColumn; return c == null ? null : Rows.FirstOrDefault(r => ValueEquals(r.Cells[c].Value, v)); }
        internal UltraGridRow FindRowByText(string t, bool partial) { var c = DisplayColumn; return c == null || t == null ? null : Rows.FirstOrDefault(r => partial ? (r.Cells[c].Text ?? "").StartsWith(t, StringComparison.CurrentCultureIgnoreCase) : string.Equals(r.Cells[c].Text, t, StringComparison.CurrentCultureIgnoreCase)); }
        private static bool ValueEquals(object a, object b) => Equals(a, b) || (a != null && b != null && a != DBNull.Value && b != DBNull.Value && a.ToString() == b.ToString());
        public UltraGridRow SelectedRow
        {
            get => _selectedRow;
            set { if (_selectedRow == value) return; _selectedRow = value; OnSelectedRowChanged(); OnRowSelected(new RowSelectedEventArgs(value)); }
        }
        protected virtual void OnSelectedRowChanged() { }
        /// <summary>
        /// beginAtIndex is ignored in this stub and the search always starts at the first row,
        /// whereas the library begins the search at that index.
        /// </summary>
        public object GetValue(string text, ref int index, int beginAtIndex, bool partial) { var r = FindRowByText(text, partial); index = r == null ? -1 : Rows.IndexOf(r); return r == null ? null : r.Cells[ValueColumn].Value; }
        public object GetValue(string text, ref int index) => GetValue(text, ref index, 0, false);
        public object GetValue(int index) => index >= 0 && index < Rows.Count && ValueColumn != null ? Rows[index].Cells[ValueColumn].Value : null;
        public string GetText(int index) => index >= 0 && index < Rows.Count && DisplayColumn != null ? Rows[index].Cells[DisplayColumn].Text : null;
        public string GetText(object dataValue, ref int index) { var r = FindRowByValue(dataValue); index = r == null ? -1 : Rows.IndexOf(r); return r == null ? null : r.Cells[DisplayColumn].Text; }
        public void DeActivate(IValueListOwner owner) => CloseUp();
        public virtual void CloseUp() { }
        public int SelectedItemIndex { get => _selectedRow == null ? -1 : Rows.IndexOf(_selectedRow); set => SelectedRow = value >= 0 && value < Rows.Count ? Rows[value] : null; }
        public int ItemCount => Rows.Count;
    }

    /// <summary>A grid that drops down from grid cells whose column uses it as value list.</summary>
    [ToolboxItem(true)]
    public class UltraDropDown : UltraDropDownBase
    {
        public UltraDropDown() { Visible = false; }
    }

    /// <summary>A combo box whose list is a grid of the bound rows.</summary>
    [ToolboxItem(true)]
    public class UltraCombo : UltraDropDownBase, IProvidesEmbeddableEditor
    {
        private EditorWithText _editor;
        EmbeddableEditorBase IProvidesEmbeddableEditor.Editor => _editor ?? (_editor = new EditorWithText { Control = _text });
        private readonly TextBox _text = new TextBox { BorderStyle = System.Windows.Forms.BorderStyle.None };
        private readonly Button _button = new Button { Text = "▾", Dock = DockStyle.Right, Width = 18, FlatStyle = FlatStyle.Flat, TabStop = false };
        private ToolStripDropDown _popup;
        private object _value;
        private bool _settingText;
        public UltraCombo()
        {
            Height = 21; BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _text.Dock = DockStyle.Fill;
            Controls.Add(_text); Controls.Add(_button);
            _button.Click += (s, e) => ToggleDropdown();
            _text.TextChanged += (s, e) => { if (!_settingText) OnTextChangedByUser(); };
            _text.KeyDown += (s, e) => { if (e.KeyCode == Keys.F4 || (e.Alt && e.KeyCode == Keys.Down)) { ToggleDropdown(); e.Handled = true; } OnKeyDown(e); };
            _text.KeyPress += (s, e) => { if (DropDownStyle == UltraComboStyle.DropDownList || ReadOnly) { e.Handled = true; if (!char.IsControl(e.KeyChar)) SelectByPrefix(e.KeyChar.ToString()); } else OnKeyPress(e); };
            _text.KeyUp += (s, e) => OnKeyUp(e);
            _text.Enter += (s, e) => OnEnter(e);
            _text.Leave += (s, e) => OnLeave(e);
        }
        public UltraComboStyle DropDownStyle { get; set; }
        /// <summary>
        /// Only stored here: typing never completes against the rows, unlike the library, which
        /// auto-completes according to this mode.
        /// </summary>
        public new Infragistics.Win.AutoCompleteMode AutoCompleteMode { get; set; }
        public CharacterCasing CharacterCasing { get => _text.CharacterCasing; set => _text.CharacterCasing = value; }
        public bool ReadOnly { get => _text.ReadOnly; set => _text.ReadOnly = value; }
        /// <summary>
        /// Only stored in this stub: an empty value shows an empty text box, whereas the library
        /// displays NullText when the value is null.
        /// </summary>
        public string NullText { get; set; }
        public int MaxLength { get => _text.MaxLength; set => _text.MaxLength = value; }
        public int SelectionStart { get => _text.SelectionStart; set => _text.SelectionStart = value; }
        public int SelectionLength { get => _text.SelectionLength; set => _text.SelectionLength = value; }
        public string SelectedText { get => _text.SelectedText; set => _text.SelectedText = value; }
        public int SelStart { get => SelectionStart; set => SelectionStart = value; }
        public int SelLength { get => SelectionLength; set => SelectionLength = value; }
        public string SelText { get => SelectedText; set => SelectedText = value; }
        public TextBox Textbox => _text;
        public void SelectAll() => _text.SelectAll();
        public override string Text { get => _text.Text; set { _settingText = true; _text.Text = value ?? string.Empty; _settingText = false; var r = FindRowByText(value, false); if (r != null) { _value = r.Cells[ValueColumn].Value; base.SelectedRow = r; } else _value = value; OnValueChanged(EventArgs.Empty); } }
        /// <summary>The ValueMember value of the selected row (or the typed text when no row matches).</summary>
        public object Value
        {
            get => _value;
            set
            {
                var r = value == null || value == DBNull.Value ? null : FindRowByValue(value);
                _value = r != null ? r.Cells[ValueColumn].Value : value;
                _settingText = true; _text.Text = r != null ? r.Cells[DisplayColumn].Text : (value == null || value == DBNull.Value ? string.Empty : value.ToString()); _settingText = false;
                if (base.SelectedRow != r) base.SelectedRow = r;
                OnValueChanged(EventArgs.Empty);
            }
        }
        public event EventHandler ValueChanged;
        protected virtual void OnValueChanged(EventArgs e) => ValueChanged?.Invoke(this, e);
        protected override void OnSelectedRowChanged()
        {
            var r = SelectedRow;
            if (r == null || ValueColumn == null) return;
            _value = r.Cells[ValueColumn].Value;
            _settingText = true; _text.Text = r.Cells[DisplayColumn].Text; _settingText = false;
            OnValueChanged(EventArgs.Empty);
        }
        private void OnTextChangedByUser()
        {
            var r = FindRowByText(_text.Text, false);
            if (r != null) { if (base.SelectedRow != r) base.SelectedRow = r; }
            else { _value = _text.Text; OnValueChanged(EventArgs.Empty); }
            OnTextChanged(EventArgs.Empty);
        }
        private void SelectByPrefix(string prefix) { var r = FindRowByText(prefix, true); if (r != null) SelectedRow = r; }
        protected override void OnDataBound() { if (_value != null) { var v = _value; Value = v; } }
        public bool DroppedDown { get => IsDroppedDown; set { if (value != IsDroppedDown) ToggleDropdown(); } }
        public void ToggleDropdown() { if (IsDroppedDown) CloseUp(); else DropDown(); }
        /// <summary>Shows the rows in a grid popup under the combo; a click picks the row.</summary>
        public void DropDown()
        {
            var e = new CancelEventArgs(); OnBeforeDropDown(e); if (e.Cancel) return;
            if (View == null)
            {
                View = new GridView(this) { Size = new Size(Math.Max(Width, DropDownWidth > 0 ? DropDownWidth : Width), 22 * (Math.Min(MaxDropDownItems, Math.Max(1, Rows.Count)) + 1)), ReadOnly = true, MultiSelect = false };
                View.CellClick += (s, a) => { if (a.RowIndex >= 0) { SelectedRow = View.RowAt(a.RowIndex); CloseUp(); } };
                View.KeyDown += (s, a) => { if (a.KeyCode == Keys.Enter) { if (View.CurrentCell != null) SelectedRow = View.RowAt(View.CurrentCell.RowIndex); CloseUp(); } else if (a.KeyCode == Keys.Escape) CloseUp(); };
            }
            View.Rebuild();
            _popup = new ToolStripDropDown { AutoClose = true, Padding = Padding.Empty };
            _popup.Items.Add(new ToolStripControlHost(View) { AutoSize = false, Size = View.Size, Margin = Padding.Empty, Padding = Padding.Empty });
            _popup.Closed += (s, a) => { IsDroppedDown = false; OnAfterCloseUp(EventArgs.Empty); };
            IsDroppedDown = true;
            _popup.Show(this, new Point(0, Height));
            OnAfterDropDown(EventArgs.Empty);
        }
        public override void CloseUp() { _popup?.Close(); }
        public new bool Focus() => _text.Focus();
        public override bool Focused => _text.Focused || base.Focused;
    }
}
