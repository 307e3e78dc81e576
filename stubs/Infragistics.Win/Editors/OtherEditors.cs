// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinEditors; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>A combo box whose items are value-list items (data value + display text), bindable to a list.</summary>
    public class UltraComboEditor : ComboBox, IUltraControl, ISupportInitialize, IValueList
    {
        private Appearance _appearance;
        private readonly ValueList _valueList = new ValueList();
        private bool _syncing;
        public UltraComboEditor()
        {
            _valueList.ValueListItems.Changed += (s, e) => SyncItems();
            base.DropDownStyle = ComboBoxStyle.DropDown;
        }
        [Browsable(false)] public IUIElementDrawFilter DrawFilter { get; set; }
        [Browsable(false)] public IUIElementCreationFilter CreationFilter { get; set; }
        public new ValueListItemsCollection Items => _valueList.ValueListItems;
        public ValueList ValueList => _valueList;
        protected EventHandlerList EventsOptimized => Events;
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set => _appearance = value as Appearance; }
        public AppearanceBase ItemAppearance { get; set; } = new Appearance();
        public new Infragistics.Win.DropDownStyle DropDownStyle
        {
            get => base.DropDownStyle == ComboBoxStyle.DropDownList ? Infragistics.Win.DropDownStyle.DropDownList : Infragistics.Win.DropDownStyle.DropDown;
            set => base.DropDownStyle = value == Infragistics.Win.DropDownStyle.DropDownList ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;
        }
        /// <summary>
        /// This hides ComboBox.AutoCompleteMode and is only stored in this stub, so the combo box
        /// gets no auto-completion. The library completes typed text from the list items.
        /// </summary>
        public new Infragistics.Win.AutoCompleteMode AutoCompleteMode { get; set; }
        public new UIElementBorderStyle BorderStyle { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public DefaultableBoolean UseOsThemes { get; set; }
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        /// <summary>
        /// Only stored in this stub: an empty value shows empty text. The library shows NullText
        /// when the value is null.
        /// </summary>
        public string NullText { get; set; }
        public bool ReadOnly { get; set; }
        public ValueListSortStyle SortStyle { get => _valueList.SortStyle; set => _valueList.SortStyle = value; }
        /// <summary>
        /// Only stored in this stub: no list of recently used items is kept. The library keeps such
        /// a list at the top of the drop-down when this is on.
        /// </summary>
        public bool HasMRUList { get; set; }
        /// <summary>
        /// Only stored in this stub: typed text not in the list is kept, and Value then returns
        /// that text. The library rejects text that matches no item when this is on.
        /// </summary>
        public bool LimitToList { get; set; }
        public bool Nullable { get; set; } = true;
        public ButtonDisplayStyle DropDownButtonDisplayStyle { get; set; }
        public EditorButtonsCollection ButtonsRight { get; } = new EditorButtonsCollection();
        public EditorButtonsCollection ButtonsLeft { get; } = new EditorButtonsCollection();
        public bool IsDroppedDown => DroppedDown;
        public event EventHandler ValueChanged;
        public event EventHandler SelectionChanged;
        public event CancelEventHandler BeforeDropDown;
        public event EventHandler AfterDropDown;
        public event EventHandler AfterCloseUp;
        public event EditorButtonEventHandler EditorButtonClick;
        public event Infragistics.Win.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnValueChanged(EventArgs e) => ValueChanged?.Invoke(this, e);
        protected virtual void OnPropertyChanged(Infragistics.Win.PropertyChangedEventArgs e) => PropertyChanged?.Invoke(this, e);

        public new ValueListItem SelectedItem { get => base.SelectedItem as ValueListItem; set => base.SelectedItem = value; }
        /// <summary>The selected item's data value; setting it selects the item with that value (or sets the text).</summary>
        public object Value
        {
            get { if (SelectedItem != null) return SelectedItem.DataValue; return string.IsNullOrEmpty(Text) ? null : Text; }
            set
            {
                var it = value == null || value == DBNull.Value ? null : _valueList.FindByDataValue(value);
                if (it != null) SelectedItem = it;
                else { SelectedIndex = -1; if (base.DropDownStyle != ComboBoxStyle.DropDownList) Text = value == null || value == DBNull.Value ? string.Empty : value.ToString(); }
            }
        }
        public new object DataSource { get => base.DataSource == null ? _dataSource : base.DataSource; set { _dataSource = value; LoadFromDataSource(); } }
        private object _dataSource;
        public new string ValueMember { get => _valueMember; set { _valueMember = value; LoadFromDataSource(); } }
        public new string DisplayMember { get => _displayMember; set { _displayMember = value; LoadFromDataSource(); } }
        private string _valueMember, _displayMember;
        /// <summary>Fills the items from the bound list, ValueMember giving data values and DisplayMember texts.</summary>
        private void LoadFromDataSource()
        {
            var list = _dataSource == null ? null : ListBindingHelper.GetList(_dataSource) as IEnumerable;
            _valueList.ValueListItems.Clear();
            if (list == null) return;
            var props = ListBindingHelper.GetListItemProperties(_dataSource);
            var vp = string.IsNullOrEmpty(_valueMember) ? null : props.Find(_valueMember, true);
            var dp = string.IsNullOrEmpty(_displayMember) ? null : props.Find(_displayMember, true);
            var items = list.Cast<object>().Select(o => new ValueListItem(vp != null ? vp.GetValue(o) : o, dp != null ? dp.GetValue(o)?.ToString() : o?.ToString())).ToArray();
            _valueList.ValueListItems.AddRange(items);
        }
        private void SyncItems()
        {
            if (_syncing) return;
            _syncing = true;
            try { var sel = SelectedItem; base.Items.Clear(); foreach (var i in _valueList.ValueListItems) if (i.Visible) base.Items.Add(i); if (sel != null && base.Items.Contains(sel)) base.SelectedItem = sel; }
            finally { _syncing = false; }
        }
        protected override void OnSelectedIndexChanged(EventArgs e) { base.OnSelectedIndexChanged(e); if (!_syncing) { SelectionChanged?.Invoke(this, e); OnValueChanged(e); } }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); if (!_syncing && SelectedIndex < 0) OnValueChanged(e); }
        /// <summary>
        /// The Cancel flag is never read in this stub, so a handler cannot stop the list from
        /// opening. In the library, setting Cancel in BeforeDropDown prevents the drop-down.
        /// </summary>
        protected override void OnDropDown(EventArgs e) { var c = new CancelEventArgs(); BeforeDropDown?.Invoke(this, c); base.OnDropDown(e); AfterDropDown?.Invoke(this, e); }
        protected override void OnDropDownClosed(EventArgs e) { base.OnDropDownClosed(e); AfterCloseUp?.Invoke(this, e); }
        protected override void OnKeyPress(KeyPressEventArgs e) { if (ReadOnly) e.Handled = true; base.OnKeyPress(e); }
        public virtual void BeginInit() { }
        public virtual void EndInit() { SyncItems(); }
        object IValueList.GetValue(string text, ref int index, int beginAtIndex, bool partial) => _valueList.GetValue(text, ref index, beginAtIndex, partial);
        object IValueList.GetValue(string text, ref int index) => _valueList.GetValue(text, ref index);
        object IValueList.GetValue(int index) => _valueList.GetValue(index);
        string IValueList.GetText(int index) => _valueList.GetText(index);
        string IValueList.GetText(object dataValue, ref int index) => _valueList.GetText(dataValue, ref index);
        void IValueList.DeActivate(IValueListOwner owner) => DroppedDown = false;
        void IValueList.CloseUp() => DroppedDown = false;
        int IValueList.SelectedItemIndex { get => SelectedIndex; set => SelectedIndex = value; }
        int IValueList.ItemCount => _valueList.ValueListItems.Count;
    }

    /// <summary>The library's check box.</summary>
    public class UltraCheckEditor : CheckBox, IUltraControl, ISupportInitialize
    {
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        private Appearance _appearance;
        [Browsable(false)] public IUIElementDrawFilter DrawFilter { get; set; }
        [Browsable(false)] public IUIElementCreationFilter CreationFilter { get; set; }
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set => _appearance = value as Appearance; }
        public bool UseAppStyling { get; set; } = true;
        public DefaultableBoolean UseOsThemes { get; set; }
        public GlyphInfoBase GlyphInfo { get; set; }
        public EmbeddableElementDisplayStyle GlyphStyle { get; set; }
        protected EventHandlerList EventsOptimized => Events;
        public new UIElementBorderStyle BorderStyle { get; set; }
        public new UIElementButtonStyle Style { get; set; }
        public bool ReadOnly { get; set; }
        public object Value { get => ThreeState && CheckState == CheckState.Indeterminate ? null : (object)Checked; set => Checked = value is bool b && b; }
        public bool CheckedValue { get => Checked; set => Checked = value; }
        public bool UseMnemonics { get => UseMnemonic; set => UseMnemonic = value; }
        public IEditorDataFilter DataFilter { get; set; }
        public event EventHandler CheckedValueChanged;
        public event CancelEventHandler BeforeCheckStateChanged;
        protected override void OnCheckedChanged(EventArgs e) { base.OnCheckedChanged(e); CheckedValueChanged?.Invoke(this, e); }
        public new object Tag { get => base.Tag; set => base.Tag = value; }
        protected override void OnClick(EventArgs e) { if (ReadOnly) return; var c = new CancelEventArgs(); BeforeCheckStateChanged?.Invoke(this, c); if (!c.Cancel) base.OnClick(e); }
    }

    /// <summary>A set of radio buttons made from value-list items.</summary>
    public class UltraOptionSet : Panel, IUltraControl, ISupportInitialize
    {
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        private readonly ValueList _list = new ValueList();
        private int _checkedIndex = -1;
        private Appearance _appearance, _itemApp;
        public UltraOptionSet() { _list.ValueListItems.Changed += (s, e) => Rebuild(); AutoSize = false; }
        [Browsable(false)] public IUIElementDrawFilter DrawFilter { get; set; }
        [Browsable(false)] public IUIElementCreationFilter CreationFilter { get; set; }
        public ValueListItemsCollection Items => _list.ValueListItems;
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set => _appearance = value as Appearance; }
        public AppearanceBase ItemAppearance { get => _itemApp ?? (_itemApp = new Appearance()); set => _itemApp = value as Appearance; }
        public new UIElementBorderStyle BorderStyle { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public DefaultableBoolean UseOsThemes { get; set; }
        /// <summary>
        /// Rebuild always stacks the items in one column and never reads ItemSpacingHorizontal in
        /// this stub. The library can also lay the items out across the panel.
        /// </summary>
        public int ItemSpacingVertical { get; set; }
        public int ItemSpacingHorizontal { get; set; }
        public Point ItemOrigin { get; set; }
        public bool ReadOnly { get; set; }
        public int TextIndentation { get; set; }
        protected EventHandlerList EventsOptimized => Events;
        public DefaultableBoolean UseFlatMode { get; set; }
        public GlyphInfoBase GlyphInfo { get; set; }
        public int CheckedIndex { get => _checkedIndex; set { if (_checkedIndex == value) return; _checkedIndex = value; SyncChecked(); ValueChanged?.Invoke(this, EventArgs.Empty); } }
        public ValueListItem CheckedItem { get => _checkedIndex >= 0 && _checkedIndex < Items.Count ? Items[_checkedIndex] : null; set => CheckedIndex = value == null ? -1 : Items.IndexOf(value); }
        public object Value { get => CheckedItem?.DataValue; set { var it = _list.FindByDataValue(value); CheckedIndex = it == null ? -1 : Items.IndexOf(it); } }
        public event EventHandler ValueChanged;
        private void Rebuild()
        {
            Controls.Clear();
            int y = ItemOrigin.Y, x = ItemOrigin.X;
            for (int i = 0; i < Items.Count; i++)
            {
                var it = Items[i]; int idx = i;
                var rb = new RadioButton { Text = it.DisplayText, AutoSize = true, Location = new Point(x, y), Checked = i == _checkedIndex, Tag = it };
                rb.CheckedChanged += (s, e) => { if (((RadioButton)s).Checked && !ReadOnly) CheckedIndex = idx; };
                Controls.Add(rb);
                y += rb.PreferredSize.Height + ItemSpacingVertical;
            }
        }
        private void SyncChecked() { for (int i = 0; i < Controls.Count; i++) if (Controls[i] is RadioButton rb) rb.Checked = i == _checkedIndex; }
    }
    public enum OptionSetLayout { Vertical, Horizontal }

    /// <summary>Shows an image.</summary>
    public class UltraPictureBox : PictureBox, IUltraControl, ISupportInitialize
    {
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        private Appearance _appearance;
        [Browsable(false)] public IUIElementDrawFilter DrawFilter { get; set; }
        [Browsable(false)] public IUIElementCreationFilter CreationFilter { get; set; }
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set => _appearance = value as Appearance; }
        public new UIElementBorderStyle BorderStyle { get; set; }
        public Color BorderShadowColor { get; set; }
        /// <summary>
        /// This stub maps OnlyWhenNeeded to Zoom, so small images are enlarged too, and the
        /// property then reads back as Always. In the library, OnlyWhenNeeded shrinks only images
        /// that are too large to fit.
        /// </summary>
        public ScaleImage ScaleImage { get => SizeMode == PictureBoxSizeMode.Zoom ? ScaleImage.Always : ScaleImage.Never; set => SizeMode = value == ScaleImage.Never ? PictureBoxSizeMode.Normal : PictureBoxSizeMode.Zoom; }
        public bool UseAppStyling { get; set; } = true;
        public new object Image { get => base.Image; set => base.Image = value as Image; }
    }
    public enum ScaleImage { Never, OnlyWhenNeeded, Always }

    /// <summary>Picks a colour.</summary>
    public class UltraColorPicker : TextEditorControlBase
    {
        private Color _color;
        public UltraColorPicker() { ReadOnly = true; ButtonsRight.Add(new EditorButton("pick") { Text = "…" }); EditorButtonClick += (s, e) => { using (var d = new ColorDialog { Color = _color }) if (d.ShowDialog(this) == DialogResult.OK) Color = d.Color; }; }
        public Color DefaultColor { get; set; }
        public Color Color { get => _color; set { _color = value; Text = value.IsEmpty ? string.Empty : value.Name; BackColor = value.IsEmpty ? SystemColors.Window : value; ColorChanged?.Invoke(this, EventArgs.Empty); } }
        public override object Value { get => _color; set => Color = value is Color c ? c : Color.Empty; }
        public event EventHandler ColorChanged;
    }

    /// <summary>Date and time entry.</summary>
    public class UltraDateTimeEditor : DateTimePicker, IUltraControl, ISupportInitialize
    {
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        private Appearance _appearance;
        [Browsable(false)] public IUIElementDrawFilter DrawFilter { get; set; }
        [Browsable(false)] public IUIElementCreationFilter CreationFilter { get; set; }
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set => _appearance = value as Appearance; }
        public string MaskInput { get => CustomFormat; set { CustomFormat = value; Format = DateTimePickerFormat.Custom; } }
        public string FormatString { get => CustomFormat; set { CustomFormat = value; Format = DateTimePickerFormat.Custom; } }
        public DateTime DateTime { get => base.Value; set => base.Value = value; }
        public new object Value { get => Checked || !ShowCheckBox ? (object)base.Value : null; set { if (value is DateTime d) { base.Value = d; Checked = true; } else if (ShowCheckBox) Checked = false; } }
        /// <summary>
        /// Only stored in this stub: the DateTimePicker stays editable. The library's ReadOnly
        /// stops the user from changing the date.
        /// </summary>
        public bool ReadOnly { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public bool Nullable { get => ShowCheckBox; set => ShowCheckBox = value; }
        /// <summary>
        /// Ignored in this stub: the text follows CustomFormat in the system culture. The library
        /// formats with this provider when it is set.
        /// </summary>
        public IFormatProvider FormatProvider { get; set; }
        public ButtonDisplayStyle DropDownButtonDisplayStyle { get; set; }
        public ButtonDisplayStyle SpinButtonDisplayStyle { get; set; }
    }

    /// <summary>Picks a font name.</summary>
    public class UltraFontNameEditor : ComboBox, ISupportInitialize
    {
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        public UltraFontNameEditor() { foreach (var f in FontFamily.Families) Items.Add(f.Name); }
        public object Value { get => Text; set => Text = value?.ToString(); }
    }
}
