// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinEditors; not served by any registry): written from this program's calls.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinEditors
{
    public enum PropertyID { DataFilter, Value, Text, Appearance, ReadOnly, Nullable, ButtonsLeft, ButtonsRight }

    /// <summary>A text box with the editor buttons, appearance and value model of the library's text editors.</summary>
    [ToolboxItem(false)]
    public class TextEditorControlBase : EmbeddableTextBox, IUltraControl, IUltraControlElement, ISupportInitialize, IEditorButtonOwner
    {
        private Appearance _appearance;
        private EditorWithText _editor;
        private ControlUIElementBase _main;
        private readonly FlowLayoutPanel _rightButtons = new FlowLayoutPanel { Dock = DockStyle.Right, AutoSize = true, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty };
        private readonly FlowLayoutPanel _leftButtons = new FlowLayoutPanel { Dock = DockStyle.Left, AutoSize = true, WrapContents = false, Margin = Padding.Empty, Padding = Padding.Empty };
        public TextEditorControlBase()
        {
            ButtonsRight = new EditorButtonsCollection(); ButtonsLeft = new EditorButtonsCollection();
            ButtonsRight.SetOwner(this); ButtonsLeft.SetOwner(this);
            ButtonsRight.Changed += (s, e) => LayoutButtons(); ButtonsLeft.Changed += (s, e) => LayoutButtons();
            var was = Making; Making = this; try { _editor = CreateEditorWithText(); } finally { Making = was; } _editor.Control = this;
        }
        /// <summary>The control whose editor is being made; the editor's text box is that control from the start.</summary>
        [ThreadStatic] internal static TextEditorControlBase Making;
        [Browsable(false)] public IUIElementDrawFilter DrawFilter { get; set; }
        [Browsable(false)] public IUIElementCreationFilter CreationFilter { get; set; }
        public ControlUIElementBase MainUIElement => _main ?? (_main = new SimpleControlUIElement(this));
        public ControlUIElementBase ControlUIElement => MainUIElement;
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set { _appearance = value as Appearance; ApplyAppearance(); } }
        public EditorButtonsCollection ButtonsRight { get; }
        protected EventHandlerList EventsOptimized => Events;
        public EditorButtonsCollection ButtonsLeft { get; }
        public new UIElementBorderStyle BorderStyle { get; set; }
        public bool UseAppStyling { get; set; } = true;
        public DefaultableBoolean UseOsThemes { get; set; }
        public string StyleSetName { get; set; }
        public EmbeddableElementDisplayStyle DisplayStyle { get; set; }
        /// <summary>
        /// AlwaysInEditMode is only stored in this stub, and IsInEditMode below follows focus
        /// alone. In the library, setting it keeps the editor in edit mode even without focus.
        /// </summary>
        public bool AlwaysInEditMode { get; set; }
        public string NullText { get; set; }
        public bool Nullable { get; set; } = true;
        public AppearanceBase NullTextAppearance { get; set; } = new Appearance();
        public new Infragistics.Win.AutoCompleteMode AutoCompleteMode { get; set; }
        public ScrollBars Scrollbars { get => ScrollBars; set => ScrollBars = value; }
        public bool IsInEditMode => Focused;
        internal override bool Editing => IsInEditMode;
        /// <summary>The control's own TextChanged, raised for every change of its text (its editor's text box raises its own while editing only).</summary>
        public new event EventHandler TextChanged { add => ((Control)this).TextChanged += value; remove => ((Control)this).TextChanged -= value; }
        public virtual object Value { get => Text; set => Text = value == null || value == DBNull.Value ? string.Empty : value.ToString(); }
        public EditorWithText Editor => _editor;
        protected virtual EditorWithText CreateEditorWithText() => new EditorWithText();
        protected virtual EditorWithText CreateEditorWithText(EmbeddableEditorOwnerBase owner) => new EditorWithText(owner);
        public IEditorDataFilter DataFilter { get => Editor.DataFilter; set { Editor.DataFilter = value; OnPropertyChanged(new PropertyChangedEventArgs(new PropChangeInfo(this, PropertyID.DataFilter, null))); } }
        public event EventHandler ValueChanged;
        public event EditorButtonEventHandler EditorButtonClick;
        public event BeforeEditorButtonDropDownEventHandler BeforeEditorButtonDropDown;
        public event EditorButtonEventHandler AfterEditorButtonDropDown;
        public event EditorButtonEventHandler AfterEditorButtonCloseUp;
        public event Infragistics.Win.PropertyChangedEventHandler PropertyChanged;
        public event EventHandler AfterEnterEditMode;
        public event EventHandler AfterExitEditMode;
        public event CancelEventHandler BeforeEnterEditMode;
        public event CancelEventHandler BeforeExitEditMode;
        protected virtual void OnPropertyChanged(Infragistics.Win.PropertyChangedEventArgs e) => PropertyChanged?.Invoke(this, e);
        protected virtual void OnValueChanged(EventArgs e) => ValueChanged?.Invoke(this, e);
        protected virtual void OnEditorButtonClick(EditorButtonEventArgs e) => EditorButtonClick?.Invoke(this, e);
        protected virtual void OnBeforeEditorButtonDropDown(BeforeEditorButtonDropDownEventArgs e) { BeforeEditorButtonDropDown?.Invoke(this, e); _editor?.RaiseBeforeEditorButtonDropDown(e); }
        protected virtual void OnAfterEditorButtonCloseUp(EditorButtonEventArgs e) { AfterEditorButtonCloseUp?.Invoke(this, e); _editor?.RaiseAfterEditorButtonCloseUp(e); }
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); OnValueChanged(EventArgs.Empty); _editor?.RaiseValueChanged(); }
        /// <summary>
        /// The CancelEventArgs passed to BeforeEnterEditMode is never read in this stub, so setting
        /// Cancel changes nothing. In the library, cancelling this event keeps the control out of
        /// edit mode.
        /// </summary>
        protected override void OnEnter(EventArgs e) { var c = new CancelEventArgs(); BeforeEnterEditMode?.Invoke(this, c); base.OnEnter(e); AfterEnterEditMode?.Invoke(this, EventArgs.Empty); }
        /// <summary>
        /// Setting Cancel in BeforeExitEditMode has no effect in this stub, and AfterExitEditMode
        /// is still raised. In the library, cancelling the event keeps the control in edit mode.
        /// </summary>
        protected override void OnLeave(EventArgs e) { BeforeExitEditMode?.Invoke(this, new CancelEventArgs()); base.OnLeave(e); AfterExitEditMode?.Invoke(this, EventArgs.Empty); }
        protected override void OnKeyDown(KeyEventArgs e) { base.OnKeyDown(e); _editor?.RaiseKeyDown(e); }
        protected override void OnKeyUp(KeyEventArgs e) { base.OnKeyUp(e); _editor?.RaiseKeyUp(e); }
        protected override void OnPaint(PaintEventArgs e) { base.OnPaint(e); ControlUIElementBase m = _main; FilterPainter.Paint(this, ref m, DrawFilter, CreationFilter, e); _main = m; }
        public virtual void BeginInit() { }
        public virtual void EndInit() { ApplyAppearance(); }
        public void ResetAppearance() { _appearance = null; ApplyAppearance(); }
        /// <summary>
        /// Only the back colour, fore colour and right or centre text alignment are copied here.
        /// Changes made later to the same appearance object are not picked up until it is
        /// reassigned, reset or EndInit runs. The library applies its other appearance settings too
        /// and reacts to changes on the object.
        /// </summary>
        private void ApplyAppearance()
        {
            if (_appearance == null) return;
            if (!_appearance.BackColor.IsEmpty) BackColor = _appearance.BackColor;
            if (!_appearance.ForeColor.IsEmpty) ForeColor = _appearance.ForeColor;
            if (_appearance.TextHAlign == HAlign.Right) TextAlign = HorizontalAlignment.Right;
            else if (_appearance.TextHAlign == HAlign.Center) TextAlign = HorizontalAlignment.Center;
        }
        /// <summary>Shows the editor buttons as small buttons inside the text box.</summary>
        private void LayoutButtons()
        {
            void Fill(FlowLayoutPanel panel, EditorButtonsCollection buttons)
            {
                panel.Controls.Clear();
                foreach (var b in buttons)
                {
                    if (!b.Visible) continue;
                    var btn = new Button { Text = b is DropDownEditorButton ? "▾" : (b.Text ?? "…"), Width = b.Width > 0 ? b.Width : 20, Height = Math.Max(16, ClientSize.Height), Margin = Padding.Empty, FlatStyle = FlatStyle.Flat, Tag = b, Enabled = b.Enabled, TabStop = false };
                    if (b.HasAppearance && b.Appearance.Image is Image img) { btn.Image = img; btn.Text = string.Empty; }
                    btn.Click += (s, e) => ((IEditorButtonOwner)this).RaiseButtonClick((EditorButtonBase)((Control)s).Tag);
                    panel.Controls.Add(btn);
                }
                if (panel.Controls.Count > 0 && panel.Parent == null) Controls.Add(panel);
                if (panel.Controls.Count == 0 && panel.Parent != null) Controls.Remove(panel);
            }
            Fill(_rightButtons, ButtonsRight); Fill(_leftButtons, ButtonsLeft);
        }
        void IEditorButtonOwner.RaiseButtonClick(EditorButtonBase button)
        {
            if (button is DropDownEditorButton dd) { if (dd.IsDroppedDown) dd.CloseUp(); else dd.DropDown(); return; }
            OnEditorButtonClick(new EditorButtonEventArgs(button, this));
        }
        bool IEditorButtonOwner.RaiseBeforeDropDown(EditorButtonBase button) { var e = new BeforeEditorButtonDropDownEventArgs(button, this); OnBeforeEditorButtonDropDown(e); return !e.Cancel; }
        void IEditorButtonOwner.RaiseAfterDropDown(EditorButtonBase button) => AfterEditorButtonDropDown?.Invoke(this, new EditorButtonEventArgs(button, this));
        void IEditorButtonOwner.RaiseAfterCloseUp(EditorButtonBase button) => OnAfterEditorButtonCloseUp(new EditorButtonEventArgs(button, this));
    }

    /// <summary>The library's text editor control.</summary>
    public class UltraTextEditor : TextEditorControlBase
    {
        public override string Text { get => base.Text; set => base.Text = value; }
        public bool SpellCheck { get; set; }
    }

    /// <summary>A numeric text editor.</summary>
    public class UltraNumericEditor : TextEditorControlBase
    {
        public NumericType NumericType { get; set; }
        public string MaskInput { get; set; }
        public string FormatString { get; set; }
        /// <summary>
        /// MinValue and MaxValue (and MaskInput, FormatString and the spin settings below) are only
        /// stored in this stub. The library uses them to limit, mask and format what the user
        /// enters.
        /// </summary>
        public object MinValue { get; set; }
        public object MaxValue { get; set; }
        public bool Nullable { get; set; }
        public ButtonDisplayStyle SpinButtonDisplayStyle { get; set; }
        public int SpinIncrement { get; set; } = 1;
        public char PromptChar { get; set; } = '_';
        public bool SpinWrap { get; set; }
        public override object Value
        {
            get { if (decimal.TryParse(Text, out var d)) return NumericType == NumericType.Integer ? (object)(int)d : NumericType == NumericType.Double ? (object)(double)d : d; return Nullable ? null : (object)0; }
            set => base.Value = value;
        }
    }
    public enum NumericType { Integer, Double, Decimal }

    /// <summary>A currency text editor.</summary>
    public class UltraCurrencyEditor : UltraNumericEditor { }
}
