// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinEditors; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinEditors
{
    /// <summary>A button shown beside an editor's text.</summary>
    public class EditorButtonBase : KeyedSubObjectBase
    {
        private Appearance _appearance;
        public EditorButtonBase() { }
        public EditorButtonBase(string key) { Key = key; }
        public bool Visible { get; set; } = true;
        public bool Enabled { get; set; } = true;
        public string Text { get; set; }
        public int Width { get; set; }
        public UIElementButtonStyle ButtonStyle { get; set; }
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set => _appearance = value as Appearance; }
        public bool HasAppearance => _appearance != null;
        public EmbeddableEditorBase Editor { get; internal set; }
        internal Control Owner;
        public override string ToString() => Key ?? Text ?? base.ToString();
        protected virtual void InitializeFrom(EditorButtonBase button) { Key = button.Key; Text = button.Text; Visible = button.Visible; Enabled = button.Enabled; Width = button.Width; }
    }

    public class EditorButton : EditorButtonBase
    {
        public EditorButton() { }
        public EditorButton(string key) : base(key) { }
        public void PerformClick() => (Owner as IEditorButtonOwner)?.RaiseButtonClick(this);
    }

    /// <summary>A button that drops down a control under the editor.</summary>
    public class DropDownEditorButton : EditorButtonBase
    {
        private ToolStripDropDown _dropDown;
        public DropDownEditorButton() { }
        public DropDownEditorButton(string key) : base(key) { }
        public Control Control { get; set; }
        public bool IsDroppedDown => _dropDown != null && _dropDown.Visible;
        /// <summary>
        /// Only stored in this stub: the hosted control keeps its own size, or
        /// PreferredDropDownSize when that is set. The library can stretch the control to fill the
        /// drop-down.
        /// </summary>
        public bool AutoFillControl { get; set; }
        /// <summary>
        /// Only stored in this stub: the ToolStripDropDown shows no resize handle. The library uses
        /// this setting to show a handle for resizing the drop-down.
        /// </summary>
        public DropDownResizeHandleStyle DropDownResizeHandleStyle { get; set; }
        /// <summary>
        /// Ignored in this stub: DropDown always opens at the owner's bottom-left corner. The
        /// library can align the drop-down with the owner's right edge instead.
        /// </summary>
        public DefaultableBoolean RightAlignDropDown { get; set; }
        /// <summary>Size given to the dropped-down control; empty keeps its own size.</summary>
        public Size PreferredDropDownSize { get; set; }
        /// <summary>Whether the dropped-down control takes the focus.</summary>
        public bool AutoFocus { get; set; } = true;
        public event EventHandler AfterDropDownResize;
        public virtual void DropDown()
        {
            if (Control == null || Owner == null) return;
            if (!(Owner as IEditorButtonOwner)?.RaiseBeforeDropDown(this) ?? false) return;
            if (!PreferredDropDownSize.IsEmpty) Control.Size = PreferredDropDownSize;
            _dropDown = new ToolStripDropDown { AutoClose = true, Padding = Padding.Empty };
            _dropDown.SizeChanged += (s, e) => { if (_dropDown != null && _dropDown.Visible) AfterDropDownResize?.Invoke(this, EventArgs.Empty); };
            _dropDown.Items.Add(new ToolStripControlHost(Control) { AutoSize = false, Size = Control.Size, Margin = Padding.Empty, Padding = Padding.Empty });
            _dropDown.Closed += (s, e) => (Owner as IEditorButtonOwner)?.RaiseAfterCloseUp(this);
            _dropDown.Show(Owner, new Point(0, Owner.Height));
            if (AutoFocus) Control.Focus();
            (Owner as IEditorButtonOwner)?.RaiseAfterDropDown(this);
        }
        public virtual void CloseUp() => _dropDown?.Close();
        public virtual object Clone() { var b = (DropDownEditorButton)MemberwiseClone(); b._dropDown = null; b.InitializeFrom(this); return b; }
    }

    internal interface IEditorButtonOwner
    {
        void RaiseButtonClick(EditorButtonBase button);
        bool RaiseBeforeDropDown(EditorButtonBase button);
        void RaiseAfterDropDown(EditorButtonBase button);
        void RaiseAfterCloseUp(EditorButtonBase button);
    }

    public class EditorButtonsCollection : IEnumerable<EditorButtonBase>, IEnumerable
    {
        private readonly List<EditorButtonBase> _list = new List<EditorButtonBase>();
        internal Control Owner;
        internal event EventHandler Changed;
        public int Count => _list.Count;
        public EditorButtonBase this[int index] => _list[index];
        public EditorButtonBase this[string key] => _list.Find(b => b.Key == key) ?? throw new ArgumentException("No button with key " + key);
        public int Add(EditorButtonBase button) { button.Owner = Owner; _list.Add(button); Changed?.Invoke(this, EventArgs.Empty); return _list.Count - 1; }
        public EditorButton Add(string key) { var b = new EditorButton(key); Add(b); return b; }
        public EditorButton Add(string key, string text) { var b = new EditorButton(key) { Text = text }; Add(b); return b; }
        public void AddRange(EditorButtonBase[] buttons) { foreach (var b in buttons) Add(b); }
        public void Insert(int index, EditorButtonBase button) { button.Owner = Owner; _list.Insert(index, button); Changed?.Invoke(this, EventArgs.Empty); }
        public void Remove(EditorButtonBase button) { _list.Remove(button); Changed?.Invoke(this, EventArgs.Empty); }
        public void Remove(string key) { _list.RemoveAll(b => b.Key == key); Changed?.Invoke(this, EventArgs.Empty); }
        public void RemoveAt(int index) { _list.RemoveAt(index); Changed?.Invoke(this, EventArgs.Empty); }
        public void Clear() { _list.Clear(); Changed?.Invoke(this, EventArgs.Empty); }
        public bool Contains(string key) => _list.Exists(b => b.Key == key);
        public bool Contains(EditorButtonBase button) => _list.Contains(button);
        public bool Exists(string key) => Contains(key);
        public int IndexOf(EditorButtonBase button) => _list.IndexOf(button);
        internal void SetOwner(Control owner) { Owner = owner; foreach (var b in _list) b.Owner = owner; }
        public IEnumerator<EditorButtonBase> GetEnumerator() => _list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();
    }

    public delegate void EditorButtonEventHandler(object sender, EditorButtonEventArgs e);
    public class EditorButtonEventArgs : EventArgs
    {
        public EditorButtonEventArgs(EditorButtonBase button, object context) { Button = button; Context = context; }
        public EditorButtonBase Button { get; }
        public object Context { get; }
    }
    public delegate void CancelableEditorButtonEventHandler(object sender, CancelableEditorButtonEventArgs e);
    public class CancelableEditorButtonEventArgs : EditorButtonEventArgs
    {
        public CancelableEditorButtonEventArgs(EditorButtonBase button, object context) : base(button, context) { }
        public bool Cancel { get; set; }
    }
    public delegate void BeforeEditorButtonDropDownEventHandler(object sender, BeforeEditorButtonDropDownEventArgs e);
    public class BeforeEditorButtonDropDownEventArgs : CancelableEditorButtonEventArgs
    {
        public BeforeEditorButtonDropDownEventArgs(EditorButtonBase button, object context) : base(button, context) { }
    }
}
