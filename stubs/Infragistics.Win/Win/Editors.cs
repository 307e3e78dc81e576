// Stand-in for the outside grid-toolkit library (Infragistics.Win; not served by any registry): written from this program's calls.
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win
{
    /// <summary>Converts values between owner, editor and display.</summary>
    public interface IEditorDataFilter { object Convert(EditorDataFilterConvertArgs conversionArgs); }

    public class EditorDataFilterConvertArgs
    {
        public EditorDataFilterConvertArgs(EmbeddableEditorBase editor, ConversionDirection direction, object value, Type destinationType, object context)
        { Editor = editor; Direction = direction; Value = value; DestinationType = destinationType; Context = context; }
        public EmbeddableEditorBase Editor { get; }
        public ConversionDirection Direction { get; }
        public object Value { get; set; }
        public Type DestinationType { get; }
        public object Context { get; }
        public bool Handled { get; set; }
        public bool IsValid { get; set; } = true;
    }

    /// <summary>Who an embeddable editor works for (a grid cell, or the editor control itself).</summary>
    public abstract class EmbeddableEditorOwnerBase : IValueListOwner
    {
        public virtual Control EditControl => null;
        public virtual object GetValue(object ownerContext) => null;
        public virtual void SetValue(object ownerContext, object value) { }
        public virtual Type GetDataType(object ownerContext) => typeof(object);
        public virtual bool IsEnabled(object ownerContext) => true;
        public virtual bool IsReadOnly(object ownerContext) => false;
        public virtual string GetNullText(object ownerContext) => string.Empty;
        public virtual IValueList GetValueList(object ownerContext) => null;
        public virtual Control GetControl(object ownerContext) => null;
        public virtual bool GetMaxLength(object ownerContext, out int maxLength) { maxLength = 0; return false; }
        public virtual string GetFormat(object ownerContext) => null;
        public virtual IFormatProvider GetFormatInfo(object ownerContext) => null;
    }

    public delegate void CancelableEditorEventHandler(object sender, System.ComponentModel.CancelEventArgs e);

    /// <summary>An editor usable on its own control or embedded in grid cells: holds a value, enters and leaves edit mode, filters data.</summary>
    public abstract class EmbeddableEditorBase : IDisposable
    {
        private object _value;
        protected EmbeddableEditorBase() { }
        protected EmbeddableEditorBase(EmbeddableEditorOwnerBase defaultOwner) { DefaultOwner = defaultOwner; }
        public EmbeddableEditorOwnerBase DefaultOwner { get; protected set; }
        /// <summary>
        /// Always returns DefaultOwner in this stub, even while ElementBeingEdited is set to an
        /// element with another owner; in the library it gives the owner of the element being
        /// edited.
        /// </summary>
        public EmbeddableEditorOwnerBase ElementBeingEditedOwner => DefaultOwner;
        public IEditorDataFilter DataFilter { get; set; }
        public bool IsInEditMode { get; private set; }
        public virtual bool IsDroppedDown => false;
        public virtual bool SupportsDropDown => false;
        public virtual bool SupportsValueList => false;
        public virtual bool SupportsSelectableText => false;
        public virtual bool CanFocus => true;
        public virtual bool Focused => IsInEditMode;
        public Control Control { get; set; }
        public virtual object Value { get => _value; set => _value = value; }
        public virtual string CurrentEditText => Value?.ToString() ?? string.Empty;
        public virtual bool IsValid => true;
        public EmbeddableUIElementBase ElementBeingEdited { get; protected set; }
        public event EventHandler BeforeEnterEditMode;
        public event EventHandler AfterEnterEditMode;
        public event EventHandler BeforeExitEditMode;
        public event EventHandler AfterExitEditMode;
        public event EventHandler ValueChanged;
        public event KeyEventHandler KeyDown;
        public event KeyPressEventHandler KeyPress;

        public bool EnterEditMode(EmbeddableUIElementBase element = null)
        {
            bool cancel = false;
            OnBeforeEnterEditMode(ref cancel);
            if (cancel) return false;
            ElementBeingEdited = element; IsInEditMode = true;
            OnAfterEnterEditMode();
            return true;
        }
        /// <summary>
        /// With applyChanges true, this stub only clears IsInEditMode and raises the events, and
        /// never writes the edited value back through the owner's SetValue, unlike the library,
        /// which applies the value to the owner.
        /// </summary>
        public bool ExitEditMode(bool forceExit, bool applyChanges)
        {
            if (!IsInEditMode) return true;
            bool cancel = false;
            OnBeforeExitEditMode(ref cancel, forceExit, applyChanges);
            if (cancel && !forceExit) return false;
            IsInEditMode = false;
            OnAfterExitEditMode();
            return true;
        }
        /// <summary>
        /// The cancel flag is never set here, and the Before events are plain EventHandler, so a
        /// subscriber cannot cancel entering or leaving edit mode in this stub; in the library
        /// these events carry cancel arguments that handlers can set.
        /// </summary>
        protected virtual void OnBeforeEnterEditMode(ref bool cancel) => BeforeEnterEditMode?.Invoke(this, EventArgs.Empty);
        protected virtual void OnAfterEnterEditMode() => AfterEnterEditMode?.Invoke(this, EventArgs.Empty);
        protected virtual void OnBeforeExitEditMode(ref bool cancel, bool forceExit, bool applyChanges) => BeforeExitEditMode?.Invoke(this, EventArgs.Empty);
        protected virtual void OnAfterExitEditMode() => AfterExitEditMode?.Invoke(this, EventArgs.Empty);
        protected virtual void OnValueChanged(EventArgs e) => ValueChanged?.Invoke(this, e);
        protected virtual void OnKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);
        protected virtual void OnKeyPress(KeyPressEventArgs e) => KeyPress?.Invoke(this, e);
        internal void RaiseValueChanged() => OnValueChanged(EventArgs.Empty);
        internal void RaiseKeyDown(KeyEventArgs e) => OnKeyDown(e);
        internal void RaiseKeyPress(KeyPressEventArgs e) => OnKeyPress(e);

        /// <summary>Runs the data filter for one conversion; returns the value unchanged when no filter handles it.</summary>
        public object FilterValue(ConversionDirection direction, object value, Type destinationType, object context)
        {
            if (DataFilter == null) return value;
            var a = new EditorDataFilterConvertArgs(this, direction, value, destinationType, context);
            var r = DataFilter.Convert(a);
            return a.Handled ? r : value;
        }
        /// <summary>
        /// The defaultOwner argument is ignored in this stub: the memberwise copy keeps this
        /// editor's DefaultOwner, value, edit state and event subscribers. The library's clone uses
        /// the owner it is given.
        /// </summary>
        public virtual EmbeddableEditorBase Clone(EmbeddableEditorOwnerBase defaultOwner) => (EmbeddableEditorBase)MemberwiseClone();
        public virtual void InitializeFrom(EmbeddableEditorBase source) { if (source != null) DataFilter = source.DataFilter; }
        public virtual bool CanEditType(Type type) => true;
        public virtual bool CanRenderType(Type type) => true;
        /// <summary>
        /// Always Size.Empty in this stub; the library measures the editor's preferred size for the
        /// owner and context.
        /// </summary>
        public virtual Size GetSize(EmbeddableEditorOwnerBase owner, object ownerContext) => Size.Empty;
        protected virtual void OnDispose() { }
        public void Dispose() => OnDispose();
    }

    /// <summary>The plain text editor (text box) of the library.</summary>
    public class EditorWithText : EmbeddableEditorBase
    {
        public EditorWithText() { Control = UltraWinEditors.TextEditorControlBase.Making; }
        public EditorWithText(EmbeddableEditorOwnerBase defaultOwner) : base(defaultOwner) { }
        public EmbeddableTextBox TextBox => Control as EmbeddableTextBox;
        public event KeyEventHandler KeyUp;
        public event UltraWinEditors.EditorButtonEventHandler AfterEditorButtonCloseUp;
        public event UltraWinEditors.BeforeEditorButtonDropDownEventHandler BeforeEditorButtonDropDown;
        protected void RaiseKeyDownEvent(KeyEventArgs e) => RaiseKeyDown(e);
        internal void RaiseKeyUp(KeyEventArgs e) => KeyUp?.Invoke(this, e);
        internal void RaiseAfterEditorButtonCloseUp(UltraWinEditors.EditorButtonEventArgs e) => AfterEditorButtonCloseUp?.Invoke(this, e);
        internal void RaiseBeforeEditorButtonDropDown(UltraWinEditors.BeforeEditorButtonDropDownEventArgs e) => BeforeEditorButtonDropDown?.Invoke(this, e);
        public override bool SupportsSelectableText => true;
        protected virtual int SelectionStartInternal { get => TextBox?.SelectionStart ?? 0; set { if (TextBox != null) TextBox.SelectionStart = value; } }
        protected virtual int SelectionLengthInternal { get => TextBox?.SelectionLength ?? 0; set { if (TextBox != null) TextBox.SelectionLength = value; } }
        public int SelectionStart { get => SelectionStartInternal; set => SelectionStartInternal = value; }
        public int SelectionLength { get => SelectionLengthInternal; set => SelectionLengthInternal = value; }
        public string SelectedText { get => TextBox?.SelectedText ?? string.Empty; set { if (TextBox != null) TextBox.SelectedText = value; } }
        public virtual string TextBoxText { get => TextBox?.Text ?? CurrentEditText; set { if (TextBox != null) TextBox.Text = value; } }
        public override string CurrentEditText => TextBox?.Text ?? base.CurrentEditText;
        public void SelectAll() => TextBox?.SelectAll();
        public UltraWinEditors.EditorButtonsCollection ButtonsLeft { get; } = new UltraWinEditors.EditorButtonsCollection();
        public UltraWinEditors.EditorButtonsCollection ButtonsRight { get; } = new UltraWinEditors.EditorButtonsCollection();
        public override EmbeddableEditorBase Clone(EmbeddableEditorOwnerBase defaultOwner) { var e = new EditorWithText(defaultOwner); e.InitializeFrom(this); return e; }
    }

    /// <summary>Element hosting an embeddable editor (in a cell or on the editor control).</summary>
    public class EmbeddableUIElementBase : UIElement
    {
        public EmbeddableUIElementBase(UIElement parent, EmbeddableEditorOwnerBase owner, EmbeddableEditorBase editor, object ownerContext) : base(parent)
        { Owner = owner; Editor = editor; OwnerContext = ownerContext; }
        public EmbeddableEditorOwnerBase Owner { get; }
        public EmbeddableEditorBase Editor { get; }
        public object OwnerContext { get; }
    }
    public class EditorWithTextUIElement : EmbeddableUIElementBase
    {
        public EditorWithTextUIElement(UIElement parent, EmbeddableEditorOwnerBase owner, EmbeddableEditorBase editor, object ownerContext) : base(parent, owner, editor, ownerContext) { }
    }
    /// <summary>A control whose editor supplies its editing.</summary>
    public interface IProvidesEmbeddableEditor { EmbeddableEditorBase Editor { get; } }
    /// <summary>A control that an editor places over its element while editing.</summary>
    public interface IEmbeddedControl { UIElement OwningElement { get; } }
    /// <summary>The text box a text editor edits in. The library shows it in edit mode only, so its TextChanged is raised while editing.</summary>
    public class EmbeddableTextBox : TextBox
    {
        public new event EventHandler TextChanged;
        internal virtual bool Editing => true;
        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); if (Editing) TextChanged?.Invoke(this, e); }
    }
    /// <summary>The text box an editor shows over its element while editing.</summary>
    public class EmbeddableTextBoxWithUIPermissions : EmbeddableTextBox, IEmbeddedControl
    {
        public UIElement OwningElement { get; set; }
    }
}
