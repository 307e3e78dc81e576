// Stand-in for the outside grid-toolkit library's toolbars (not served by any registry): written from this program's
// calls. Toolbars show as ToolStrips in their dock areas, popup menus as ContextMenuStrips; clicks raise ToolClick.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    /// <summary>
    /// Imitates a toolbar library on top of Windows Forms: the manager's Tools collection holds one
    /// root tool per key, and toolbars and popup menus hold instances of those keys, cloned by key
    /// when a manager tool is added to them. Instances read SharedProps and some state from the
    /// root of their key, so setting a caption, enabled flag or checked state on any instance
    /// updates them all. Once a container is set, Layout gives each toolbar a ToolStrip, or a
    /// MenuStrip for the main menu bar, and places it in the dock area for its position. FillItems
    /// builds one Windows Forms item per tool instance and records which tool each item shows, so
    /// UpdateItems can reapply a key's properties. Clicks, value changes, drop-downs and edit-mode
    /// changes go through the manager's internal On methods, which raise the event on the instance,
    /// on its root and then on the manager.
    /// </summary>
    public enum DockedPosition { Top, Bottom, Left, Right, Floating, Hidden }
    public enum ToolbarStyle { Default, Office2000, OfficeXP, Office2003, WindowsXP, Office2007, Office2010, VisualStudio2005 }
    public enum ToolDisplayStyle { Default, DefaultForToolType, ImageOnlyOnToolbars, ImageOnlyInMenus, ImageAndText, TextOnlyAlways, TextOnlyInMenus }
    public enum GrabHandleStyle { Default, None, NotPresent, Hidden, SingleSolid, DoubleSolid, Office2000, Office2003, OfficeXP, VisualStudio2005 }
    public enum ToolOrientation { Default, Horizontal, Vertical }
    public enum MenuAnimationStyle { Default, None, Random, Slide, Fade, SlideAndFadeBottomRight, Unfold }
    public enum RuntimeCustomizationOptions { All = -1, None = 0 }
    public enum DropDownArrowStyle { Default, None, Standard, Segmented }
    public enum ButtonDisplayStyle { Default, Always, OnMouseEnter, Never }
    public enum RibbonToolSize { Default, Normal, Large, ImageOnly }
    public enum PropertyIds { SelectedTool, Checked, Caption, Enabled, Visible, Value }
    public enum StateButtonMenuDisplayStyle { DisplayCheckmark, DisplayToolImage }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);
    public delegate void ToolEventHandler(object sender, ToolEventArgs e);
    public delegate void ToolDropdownEventHandler(object sender, ToolDropdownEventArgs e);
    public delegate void BeforeToolDropdownEventHandler(object sender, BeforeToolDropdownEventArgs e);
    public delegate void AfterToolExitEditModeEventHandler(object sender, AfterToolExitEditModeEventArgs e);
    public delegate void BeforeToolExitEditModeEventHandler(object sender, BeforeToolExitEditModeEventArgs e);
    public delegate void BeforeToolEnterEditModeEventHandler(object sender, BeforeToolEnterEditModeEventArgs e);
    public delegate void BeforeToolbarListDropdownEventHandler(object sender, BeforeToolbarListDropdownEventArgs e);
    public class BeforeToolbarListDropdownEventArgs : CancelEventArgs
    {
        public BeforeToolbarListDropdownEventArgs(object source, string[] toolbarKeys) { Source = source; ToolbarKeys = toolbarKeys; }
        public object Source { get; }
        public string[] ToolbarKeys { get; }
        public List<string> NewKeys { get; } = new List<string>();
    }
    public delegate void AfterToolEnterEditModeEventHandler(object sender, AfterToolEnterEditModeEventArgs e);

    public class ToolEventArgs : EventArgs
    {
        public ToolEventArgs(ToolBase tool) { Tool = tool; }
        public ToolBase Tool { get; }
    }
    public class ToolClickEventArgs : ToolEventArgs { public ToolClickEventArgs(ToolBase tool) : base(tool) { } }
    public class ToolDropdownEventArgs : ToolEventArgs { public ToolDropdownEventArgs(ToolBase tool) : base(tool) { } }
    public class BeforeToolDropdownEventArgs : ToolEventArgs
    {
        public BeforeToolDropdownEventArgs(ToolBase tool) : base(tool) { }
        public bool Cancel { get; set; }
    }
    public class AfterToolExitEditModeEventArgs : ToolEventArgs { public AfterToolExitEditModeEventArgs(ToolBase tool) : base(tool) { } }
    public class AfterToolEnterEditModeEventArgs : ToolEventArgs { public AfterToolEnterEditModeEventArgs(ToolBase tool) : base(tool) { } }
    public class BeforeToolExitEditModeEventArgs : ToolEventArgs
    {
        public BeforeToolExitEditModeEventArgs(ToolBase tool) : base(tool) { }
        public bool Cancel { get; set; }
    }
    public class BeforeToolEnterEditModeEventArgs : ToolEventArgs
    {
        public BeforeToolEnterEditModeEventArgs(ToolBase tool) : base(tool) { }
        public bool Cancel { get; set; }
    }

    public class ToolAppearances
    {
        private Appearance _appearance;
        public Appearance Appearance { get => _appearance ??= new Appearance(); set => _appearance = value; }
        public Appearance HotTrackAppearance { get; set; }
        public Appearance PressedAppearance { get; set; }
    }

    /// <summary>Properties shared by every instance of a tool key.</summary>
    public class SharedProps
    {
        private readonly ToolBase _tool;
        private string _caption;
        private bool _enabled = true, _visible = true;
        internal SharedProps(ToolBase tool) { _tool = tool; }
        private void Changed() => _tool.Manager?.UpdateItems(_tool.Key);
        public string Caption { get => _caption; set { _caption = value; Changed(); } }
        public bool Enabled { get => _enabled; set { _enabled = value; Changed(); } }
        public bool Visible { get => _visible; set { _visible = value; Changed(); } }
        public ToolAppearances AppearancesSmall { get; } = new ToolAppearances();
        public ToolAppearances AppearancesLarge { get; } = new ToolAppearances();
        public Shortcut Shortcut { get; set; }
        public string Category { get; set; }
        public object Tag { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public string ToolTipText { get; set; }
        public bool Spring { get; set; }
        public int Width { get; set; }
        public int MinWidth { get; set; }
    }

    /// <summary>Properties of one tool instance on a toolbar or menu.</summary>
    public class InstanceProps
    {
        public bool IsFirstInGroup { get; set; }
        public int Width { get; set; }
        public object Tag { get; set; }
        public string Caption { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public bool Visible { get; set; } = true;
        public DefaultableBoolean Spring { get; set; }
        public RibbonToolSize MinimumSizeOnRibbon { get; set; }
    }

    [Serializable]
    public abstract class ToolBase : Infragistics.Shared.KeyedSubObjectBase, ISerializable
    {
        private readonly SharedProps _sharedProps;
        private InstanceProps _instanceProps;
        internal UltraToolbarsManager OwnerManager;
        internal ToolsCollectionBase OwnerCollection;

        protected ToolBase(string key)
        {
            Key = key;
            _sharedProps = new SharedProps(this);
        }
        protected ToolBase(SerializationInfo info, StreamingContext context) : this(info.GetString("Key")) { }
        /// <summary>
        /// This stub writes only the key, and the matching constructor reads only the key back. A
        /// deserialized tool therefore returns with default caption, image, enabled and checked
        /// state. The library's tools also store their properties when serialized.
        /// </summary>
        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context) => info.AddValue("Key", Key);
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context) => GetObjectData(info, context);

        /// <summary>An element over the tool's item on its toolbar, or null when it is not shown.</summary>
        public UIElement UIElement
        {
            get
            {
                var item = Manager?.ItemOf(this);
                if (item?.Owner == null) return null;
                return new SimpleControlUIElement(item.Owner) { Rect = item.Bounds };
            }
        }
        /// <summary>The control a control-container tool shows.</summary>
        public virtual Control Control { get; set; }
        public int Index => OwnerCollection?.IndexOf(this) ?? -1;
        public PopupMenuTool OwningMenu => OwnerCollection?.Owner as PopupMenuTool;
        public UltraToolbar OwningToolbar => OwnerCollection?.Owner as UltraToolbar;
        public ToolBase OwnerTool => OwningMenu;
        public object OwnerPopup => (object)OwningMenu ?? OwningToolbar;
        public bool IsActiveTool => Manager?.ActiveTool == this;
        public virtual bool CanActivate => SharedProps.Enabled && VisibleResolved;

        public event ToolClickEventHandler ToolClick;
        public event BeforeToolDropdownEventHandler BeforeToolDropdown;
        public event ToolDropdownEventHandler AfterToolCloseup;
        public event ToolEventHandler ToolValueChanged;
        public event ToolEventHandler AfterToolDeactivate;
        public event BeforeToolEnterEditModeEventHandler BeforeToolEnterEditMode;
        public event BeforeToolExitEditModeEventHandler BeforeToolExitEditMode;
        public event AfterToolExitEditModeEventHandler AfterToolExitEditMode;

        /// <summary>Raises the tool events on this instance and, when it is another object, on the root tool.</summary>
        private void Raise(Action<ToolBase> raise) { raise(this); var r = Root; if (r != this) raise(r); }
        internal void RaiseToolClick(ToolClickEventArgs e) => Raise(t => t.ToolClick?.Invoke(t, e));
        internal void RaiseBeforeToolDropdown(BeforeToolDropdownEventArgs e) => Raise(t => t.BeforeToolDropdown?.Invoke(t, e));
        internal void RaiseAfterToolCloseup(ToolDropdownEventArgs e) => Raise(t => t.AfterToolCloseup?.Invoke(t, e));
        internal void RaiseToolValueChanged(ToolEventArgs e) => Raise(t => t.ToolValueChanged?.Invoke(t, e));
        internal void RaiseDeactivate() => Raise(t => t.AfterToolDeactivate?.Invoke(t, new ToolEventArgs(this)));
        internal bool RaiseBeforeEnterEditMode() { var e = new BeforeToolEnterEditModeEventArgs(this); Raise(t => t.BeforeToolEnterEditMode?.Invoke(t, e)); return !e.Cancel; }
        internal void RaiseExitEditMode()
        {
            var e = new BeforeToolExitEditModeEventArgs(this);
            Raise(t => t.BeforeToolExitEditMode?.Invoke(t, e));
            var a = new AfterToolExitEditModeEventArgs(this);
            Raise(t => t.AfterToolExitEditMode?.Invoke(t, a));
            Manager?.OnAfterToolExitEditModeInternal(a);
        }
        internal UltraToolbarsManager Manager => OwnerManager ?? OwnerCollection?.Manager;
        /// <summary>The tool of the same key in the manager's Tools, whose SharedProps every instance shares.</summary>
        internal ToolBase Root
        {
            get
            {
                var m = Manager;
                if (m == null || m.Tools == OwnerCollection || !m.Tools.Exists(Key)) return this;
                return m.Tools[Key];
            }
        }
        public SharedProps SharedProps => Root._sharedProps;
        public SharedProps SharedPropsInternal => _sharedProps;
        public InstanceProps InstanceProps => _instanceProps ??= new InstanceProps();
        public UltraToolbarsManager ToolbarsManager => Manager;
        public bool VisibleResolved => SharedProps.Visible && (_instanceProps == null || _instanceProps.Visible);
        public string CaptionResolved => _instanceProps?.Caption ?? SharedProps.Caption ?? Key;

        /// <summary>Makes the Windows Forms item that shows this tool instance.</summary>
        internal virtual ToolStripItem CreateItem(bool inMenu)
        {
            ToolStripItem item = inMenu ? new ToolStripMenuItem() : new ToolStripButton();
            item.Click += (s, e) => Manager?.OnToolClickInternal(this);
            return item;
        }
        internal virtual void ApplyTo(ToolStripItem item)
        {
            var sp = SharedProps;
            item.Text = CaptionResolved;
            item.Enabled = sp.Enabled;
            item.Visible = VisibleResolved;
            item.ToolTipText = sp.ToolTipText;
            // Only an Image or Icon object on the small appearance is shown here. An image given
            // as an index into ImageListSmall shows no image in this stub, while the library looks
            // that index up in the manager's image list.
            item.Image = sp.AppearancesSmall.Appearance.Image as Image ?? (sp.AppearancesSmall.Appearance.Image is Icon i ? i.ToBitmap() : null);
            if (item is ToolStripMenuItem mi && sp.Shortcut != Shortcut.None)
                try { mi.ShortcutKeys = (Keys)sp.Shortcut; } catch (InvalidEnumArgumentException) { }
        }
    }

    [Serializable]
    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key) { }
        protected ButtonTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class LabelTool : ToolBase
    {
        public LabelTool(string key) : base(key) { }
        protected LabelTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
        internal override ToolStripItem CreateItem(bool inMenu) => new ToolStripLabel();
    }

    public class OptionSet : Infragistics.Shared.KeyedSubObjectBase
    {
        internal UltraToolbarsManager Manager;
        public OptionSet(string key) { Key = key; }
        public bool AllowAllUp { get; set; } = true;
        public StateButtonTool SelectedTool { get; private set; }
        public OptionSetToolsCollection Tools => new OptionSetToolsCollection(Manager?.Tools.OfType<StateButtonTool>().Where(t => t.OptionSetKey == Key).ToList() ?? new List<StateButtonTool>());
        internal void SetSelected(StateButtonTool tool)
        {
            if (SelectedTool == tool) return;
            SelectedTool = tool;
            NotifyPropChange(PropertyIds.SelectedTool);
        }
    }

    /// <summary>The state buttons of an option set, found by index or key.</summary>
    public class OptionSetToolsCollection : ReadOnlyCollection<StateButtonTool>
    {
        public OptionSetToolsCollection(IList<StateButtonTool> tools) : base(tools) { }
        public StateButtonTool this[string key] => this.FirstOrDefault(t => t.Key == key) ?? throw new ArgumentException("Key not found: " + key);
    }

    public class OptionSetsCollection : Collection<OptionSet>
    {
        internal UltraToolbarsManager Manager;
        protected override void InsertItem(int index, OptionSet item) { item.Manager = Manager; base.InsertItem(index, item); }
        public OptionSet this[string key] => this.FirstOrDefault(o => o.Key == key);
        public bool Exists(string key) => this.Any(o => o.Key == key);
        public OptionSet Add(string key) { var o = new OptionSet(key); Add(o); return o; }
    }

    [Serializable]
    public class StateButtonTool : ButtonTool
    {
        private bool _checked;
        private string _optionSetKey;
        public StateButtonTool(string key) : base(key) { }
        public StateButtonTool(string key, string optionSetKey) : base(key) { _optionSetKey = optionSetKey; }
        protected StateButtonTool(SerializationInfo info, StreamingContext context) : base(info, context) { }

        public event EventHandler CheckedChanged;
        public StateButtonMenuDisplayStyle MenuDisplayStyle { get; set; }
        public OptionSet OptionSet => string.IsNullOrEmpty(OptionSetKey) ? null : Manager?.OptionSets[OptionSetKey];
        public string OptionSetKey { get => ((StateButtonTool)RootOrSelf)._optionSetKey; set => ((StateButtonTool)RootOrSelf)._optionSetKey = value; }
        private ToolBase RootOrSelf => Root is StateButtonTool ? Root : this;

        /// <summary>Checked state, kept on the root tool so all instances agree; an option set unchecks the others.</summary>
        /// <summary>Sets the checked state without raising events.</summary>
        public void InitializeChecked(bool value)
        {
            if (RootOrSelf != this) { ((StateButtonTool)RootOrSelf).InitializeChecked(value); return; }
            _checked = value;
            Manager?.UpdateItems(Key);
        }

        public bool Checked
        {
            get => RootOrSelf == this ? _checked : ((StateButtonTool)RootOrSelf).Checked;
            set
            {
                if (RootOrSelf != this) { ((StateButtonTool)RootOrSelf).Checked = value; return; }
                if (_checked == value) return;
                _checked = value;
                var m = Manager;
                if (value && m != null && !string.IsNullOrEmpty(_optionSetKey))
                {
                    foreach (var other in m.Tools.OfType<StateButtonTool>())
                        if (other != this && other._optionSetKey == _optionSetKey) other.Checked = false;
                    m.OptionSets[_optionSetKey]?.SetSelected(this);
                }
                if (!value && m != null && !string.IsNullOrEmpty(_optionSetKey) && m.OptionSets[_optionSetKey]?.SelectedTool == this)
                    m.OptionSets[_optionSetKey].SetSelected(null);
                CheckedChanged?.Invoke(this, EventArgs.Empty);
                m?.UpdateItems(Key);
                m?.OnToolValueChangedInternal(this);
            }
        }
        internal override ToolStripItem CreateItem(bool inMenu)
        {
            ToolStripItem item = inMenu ? new ToolStripMenuItem() : new ToolStripButton();
            item.Click += (s, e) =>
            {
                if (!(OptionSet != null && Checked && !OptionSet.AllowAllUp)) Checked = !Checked;
                Manager?.OnToolClickInternal(this);
            };
            return item;
        }
        internal override void ApplyTo(ToolStripItem item)
        {
            base.ApplyTo(item);
            if (item is ToolStripMenuItem mi) mi.Checked = Checked;
            else if (item is ToolStripButton b) b.Checked = Checked;
        }
    }

    [Serializable]
    public class PopupMenuTool : ToolBase, Infragistics.Win.Misc.IPopupItem
    {
        /// <summary>Opens the menu below a drop-down button.</summary>
        public void Open(Control owner) => ShowPopup(owner.PointToScreen(new Point(0, owner.Height)), owner);
        public PopupMenuTool(string key) : base(key) { Tools = new ToolsCollection(this); }
        protected PopupMenuTool(SerializationInfo info, StreamingContext context) : base(info, context) { Tools = new ToolsCollection(this); }

        /// <summary>The menu's items; instances of a key show the items of the root tool.</summary>
        public ToolsCollection Tools { get; }
        public ToolsCollection ResolvedTools => Root is PopupMenuTool p ? p.Tools : Tools;
        public PopupMenuSettings Settings { get; } = new PopupMenuSettings();
        public DropDownArrowStyle DropDownArrowStyle { get; set; }
        public bool IsOpen => _menu != null && _menu.Visible;
        private ContextMenuStrip _menu;

        /// <summary>Shows the menu at the mouse position.</summary>
        public void ShowPopup() => ShowPopup(Control.MousePosition);
        public void ShowPopup(Point screenPoint) => ShowPopup(screenPoint, null);
        public void ShowPopup(Point screenPoint, Control owner)
        {
            var m = Manager;
            if (m != null && !m.OnBeforeToolDropdownInternal(this)) return;
            _menu?.Dispose();
            _menu = new ContextMenuStrip();
            UltraToolbarsManager.FillItems(_menu.Items, ResolvedTools, true);
            _menu.Closed += (s, e) => m?.OnAfterToolCloseupInternal(this);
            _menu.Show(screenPoint);
        }

        internal override ToolStripItem CreateItem(bool inMenu)
        {
            ToolStripDropDownItem item = inMenu ? new ToolStripMenuItem() : new ToolStripDropDownButton();
            item.DropDownItems.Add(new ToolStripSeparator());
            item.DropDownOpening += (s, e) =>
            {
                Manager?.OnBeforeToolDropdownInternal(this);
                item.DropDownItems.Clear();
                UltraToolbarsManager.FillItems(item.DropDownItems, ResolvedTools, true);
            };
            item.DropDownClosed += (s, e) => Manager?.OnAfterToolCloseupInternal(this);
            return item;
        }
    }

    public class PopupMenuSettings
    {
        public Appearance Appearance { get; set; } = new Appearance();
        public bool ForceSerialization { get; set; }
    }

    [Serializable]
    public class ComboBoxTool : ToolBase
    {
        private object _value;
        public ComboBoxTool(string key) : base(key) { }
        protected ComboBoxTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public ValueList ValueList { get; set; } = new ValueList();
        public object Value { get => _value; set { if (Equals(_value, value)) return; _value = value; Manager?.UpdateItems(Key); Manager?.OnToolValueChangedInternal(this); } }
        public string Text { get => _value?.ToString() ?? string.Empty; set => Value = value; }
        public int SelectedIndex
        {
            get { var i = SelectedItem; return i == null ? -1 : ValueList.ValueListItems.IndexOf(i); }
            set => Value = value >= 0 && value < ValueList.ValueListItems.Count ? ValueList.ValueListItems[value].DataValue : null;
        }
        /// <summary>The list item whose value or text matches the tool's value, or null.</summary>
        public ValueListItem SelectedItem => ValueList.ValueListItems.Cast<ValueListItem>().FirstOrDefault(i => Equals(i.DataValue, Value) || (Value != null && i.DisplayText == Value.ToString()));
        public bool IsInEditMode { get; internal set; }
        public DropDownStyle DropDownStyle { get; set; }
        public bool AutoComplete { get; set; }
        internal override ToolStripItem CreateItem(bool inMenu)
        {
            var box = new ToolStripComboBox();
            box.DropDown += (s, e) => { box.Items.Clear(); foreach (ValueListItem i in ValueList.ValueListItems) box.Items.Add(i.DisplayText); };
            box.Enter += (s, e) => { if (RaiseBeforeEnterEditMode()) IsInEditMode = true; };
            box.Leave += (s, e) => { if (IsInEditMode) { IsInEditMode = false; RaiseExitEditMode(); } RaiseDeactivate(); };
            box.SelectedIndexChanged += (s, e) => { if (box.SelectedIndex >= 0) SelectedIndex = box.SelectedIndex; };
            box.KeyDown += (s, e) => { if (e.KeyCode == Keys.Return) Value = box.Text; };
            return box;
        }
        internal override void ApplyTo(ToolStripItem item)
        {
            item.Enabled = SharedProps.Enabled;
            item.Visible = VisibleResolved;
            if (item.Text != Text) item.Text = Text;
        }
    }

    [Serializable]
    public class FontListTool : ComboBoxTool
    {
        /// <summary>
        /// Nothing here fills the list with font names, so the drop-down shows only what ValueList
        /// holds, which is empty by default. The library's font list tool lists the installed
        /// fonts.
        /// </summary>
        public FontListTool(string key) : base(key) { }
        protected FontListTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    [Serializable]
    public class TextBoxTool : ToolBase
    {
        public TextBoxTool(string key) : base(key) { }
        protected TextBoxTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
        /// <summary>
        /// This Text is a plain stored value and is not tied to the hosted text box, so typing does
        /// not change it. In the library, the tool's Text gives the text being edited.
        /// </summary>
        public string Text { get; set; }
        public event AfterToolEnterEditModeEventHandler AfterToolEnterEditMode;
        private EditorWithText _editor;
        /// <summary>The text editor whose text box the first shown instance of the tool hosts.</summary>
        public EmbeddableEditorBase Editor { get { if (_editor == null) _editor = new EditorWithText { Control = new EmbeddableTextBox() }; return _editor; } }
        internal override ToolStripItem CreateItem(bool inMenu)
        {
            var box = ((EditorWithText)Editor).TextBox;
            if (box.Parent != null) return new ToolStripTextBox();
            box.Enter += (s, e) => { if (RaiseBeforeEnterEditMode()) AfterToolEnterEditMode?.Invoke(this, new AfterToolEnterEditModeEventArgs(this)); };
            box.Leave += (s, e) => RaiseExitEditMode();
            return new ToolStripControlHost(box);
        }
    }

    [Serializable]
    public class ControlContainerTool : ToolBase
    {
        public ControlContainerTool(string key) : base(key) { }
        protected ControlContainerTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
        private Control _control;
        public override Control Control { get => Root is ControlContainerTool c && c != this ? c.Control : _control; set => _control = value; }
        public string ControlName { get; set; }
        public bool CanSetWidth { get; set; }
        public int Height => Control?.Height ?? 0;
        internal override ToolStripItem CreateItem(bool inMenu) => Control == null ? new ToolStripLabel() : new ToolStripControlHost(Control);
        internal override void ApplyTo(ToolStripItem item) { item.Enabled = SharedProps.Enabled; item.Visible = VisibleResolved; }
    }

    [Serializable]
    public class PopupControlContainerTool : ToolBase
    {
        public PopupControlContainerTool(string key) : base(key) { }
        protected PopupControlContainerTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
        /// <summary>
        /// This tool keeps the base CreateItem, so it shows as a plain button or menu item and its
        /// Control is never dropped down. The library's popup control container tool shows its
        /// control as a drop-down popup.
        /// </summary>
        public Control Control { get; set; }
    }

    [Serializable]
    public class PopupColorPickerTool : ToolBase
    {
        public PopupColorPickerTool(string key) : base(key) { }
        protected PopupColorPickerTool(SerializationInfo info, StreamingContext context) : base(info, context) { }
        public Color SelectedColor { get; set; }
        public Color Color { get => SelectedColor; set => SelectedColor = value; }
        public bool ShowAutomaticColor { get; set; }
        /// <summary>
        /// Clicking opens the standard Windows Forms color dialog. If OK is chosen, SelectedColor
        /// is set and a value change is raised before the click. The library's color picker tool
        /// drops down its own color palette instead.
        /// </summary>
        internal override ToolStripItem CreateItem(bool inMenu)
        {
            var item = inMenu ? (ToolStripItem)new ToolStripMenuItem() : new ToolStripButton();
            item.Click += (s, e) =>
            {
                using (var dlg = new ColorDialog { Color = SelectedColor })
                    if (dlg.ShowDialog() == DialogResult.OK) { SelectedColor = dlg.Color; Manager?.OnToolValueChangedInternal(this); }
                Manager?.OnToolClickInternal(this);
            };
            return item;
        }
    }

    /// <summary>Walks a tools collection.</summary>
    public sealed class ToolEnumerator : IEnumerator<ToolBase>
    {
        private readonly IEnumerator<ToolBase> _inner;
        internal ToolEnumerator(IEnumerable<ToolBase> tools) { _inner = tools.ToList().GetEnumerator(); }
        public ToolBase Current => _inner.Current;
        object IEnumerator.Current => _inner.Current;
        public bool MoveNext() => _inner.MoveNext();
        public void Reset() => _inner.Reset();
        public void Dispose() => _inner.Dispose();
    }

    /// <summary>The tools of a toolbar or menu.</summary>
    public class ToolsCollection : ToolsCollectionBase { internal ToolsCollection(object owner) : base(owner) { } }

    /// <summary>Tools of a manager, toolbar or menu, found by key.</summary>
    public abstract class ToolsCollectionBase : IEnumerable<ToolBase>, IList
    {
        private readonly List<ToolBase> _list = new List<ToolBase>();
        internal readonly object Owner;
        internal ToolsCollectionBase(object owner) { Owner = owner; }
        internal UltraToolbarsManager Manager =>
            Owner as UltraToolbarsManager ?? (Owner as UltraToolbar)?.Manager ?? (Owner as ToolBase)?.Manager;

        public int Count => _list.Count;
        public ToolBase this[int index] => _list[index];
        public ToolBase this[string key] => _list.FirstOrDefault(t => t.Key == key) ?? throw new ArgumentException("Key not found: " + key);
        public bool Exists(string key) => _list.Any(t => t.Key == key);
        public bool Contains(ToolBase tool) => _list.Contains(tool);
        public bool Contains(string key) => Exists(key);
        public int IndexOf(ToolBase tool) => _list.IndexOf(tool);
        public int IndexOf(string key) => _list.FindIndex(t => t.Key == key);

        /// <summary>Adds a tool; on a toolbar or menu, a tool of the manager is added as a new instance of its key.</summary>
        public ToolBase Add(ToolBase tool) { Insert(_list.Count, tool); return tool; }
        public ToolBase AddTool(string key) => Add(Manager.Tools[key].CloneInstance());
        public void AddRange(ToolBase[] tools) { foreach (var t in tools) Add(t); }
        public void Insert(int index, ToolBase tool)
        {
            if (!(Owner is UltraToolbarsManager) && tool.OwnerCollection != null && tool.OwnerCollection != this)
                tool = tool.CloneInstance();
            tool.OwnerCollection = this;
            _list.Insert(index, tool);
            Changed();
        }
        public void Remove(ToolBase tool) { if (_list.Remove(tool)) Changed(); }
        public void Remove(string key) { var i = IndexOf(key); if (i >= 0) RemoveAt(i); }
        public void RemoveAt(int index) { _list.RemoveAt(index); Changed(); }
        public void Clear() { _list.Clear(); Changed(); }
        private void Changed() => (Owner as UltraToolbar)?.Rebuild();

        public ToolEnumerator GetEnumerator() => new ToolEnumerator(_list);
        IEnumerator<ToolBase> IEnumerable<ToolBase>.GetEnumerator() => _list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();
        object IList.this[int index] { get => _list[index]; set => throw new NotSupportedException(); }
        bool IList.IsReadOnly => false;
        bool IList.IsFixedSize => false;
        int IList.Add(object value) { Add((ToolBase)value); return _list.Count - 1; }
        bool IList.Contains(object value) => _list.Contains(value as ToolBase);
        int IList.IndexOf(object value) => _list.IndexOf(value as ToolBase);
        void IList.Insert(int index, object value) => Insert(index, (ToolBase)value);
        void IList.Remove(object value) => Remove((ToolBase)value);
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => this;
        void ICollection.CopyTo(Array array, int index) => ((ICollection)_list).CopyTo(array, index);
    }

    internal static class ToolExtensions
    {
        /// <summary>A new instance of the tool's key, of the same type.</summary>
        internal static ToolBase CloneInstance(this ToolBase tool)
        {
            var ctor = tool.GetType().GetConstructor(new[] { typeof(string) });
            if (ctor != null) return (ToolBase)ctor.Invoke(new object[] { tool.Key });
            return tool is StateButtonTool ? new StateButtonTool(tool.Key) : (ToolBase)new ButtonTool(tool.Key);
        }
    }

    public class ToolbarSettings
    {
        public GrabHandleStyle GrabHandleStyle { get; set; }
        public ToolOrientation ToolOrientation { get; set; }
        public DefaultableBoolean AllowFloating { get; set; }
        public DefaultableBoolean AllowDockTop { get; set; }
        public DefaultableBoolean AllowDockBottom { get; set; }
        public DefaultableBoolean AllowDockLeft { get; set; }
        public DefaultableBoolean AllowDockRight { get; set; }
        public DefaultableBoolean AllowHiding { get; set; }
        public DefaultableBoolean AllowCustomize { get; set; }
        public DefaultableBoolean FillEntireRow { get; set; }
        public ToolDisplayStyle ToolDisplayStyle { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public ToolAppearances AppearancesSmall { get; } = new ToolAppearances();
        public ToolAppearances AppearancesLarge { get; } = new ToolAppearances();
        public int PaddingTop { get; set; }
        public int PaddingBottom { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
    }

    public abstract class ToolbarBase
    {
        public string Key { get; protected set; }
        public string Text { get; set; }
        public object Tag { get; set; }
    }

    /// <summary>A toolbar: shown as a ToolStrip (a MenuStrip for the main menu bar) in its manager's dock area.</summary>
    public class UltraToolbar : ToolbarBase
    {
        private bool _visible = true;
        private DockedPosition _dockedPosition;
        internal UltraToolbarsManager Manager;
        internal ToolStrip Strip;

        public UltraToolbar(string key) { Key = key; Text = key; Tools = new ToolsCollection(this); }
        public ToolsCollection Tools { get; }
        public ToolsCollection NonInheritedTools => Tools;
        public ToolbarSettings Settings { get; } = new ToolbarSettings();
        public UltraToolbarsManager ToolbarsManager => Manager;
        public bool IsMainMenuBar { get; set; }
        public bool ShowInToolbarList { get; set; } = true;
        public int DockedColumn { get; set; }
        public int DockedRow { get; set; }
        public Point FloatingLocation { get; set; }
        public Size FloatingSize { get; set; }
        public DockedPosition DockedPosition { get => _dockedPosition; set { _dockedPosition = value; Manager?.Layout(); } }
        public bool Visible { get => _visible; set { _visible = value; if (Strip != null) Strip.Visible = value; } }
        public int Height => Strip?.Height ?? 25;

        internal void Rebuild()
        {
            if (Strip == null) return;
            Strip.SuspendLayout();
            foreach (var item in Strip.Items.Cast<ToolStripItem>().ToList()) { Strip.Items.Remove(item); if (!(item is ToolStripControlHost)) item.Dispose(); }
            UltraToolbarsManager.FillItems(Strip.Items, Tools, IsMainMenuBar);
            Strip.ResumeLayout();
        }
    }

    public class ToolbarsCollection : Collection<UltraToolbar>
    {
        private readonly UltraToolbarsManager _manager;
        internal ToolbarsCollection(UltraToolbarsManager manager) { _manager = manager; }
        public UltraToolbar this[string key] => this.FirstOrDefault(t => t.Key == key) ?? throw new ArgumentException("Key not found: " + key);
        public bool Exists(string key) => this.Any(t => t.Key == key);
        public UltraToolbar Add(string key) { var t = new UltraToolbar(key); Add(t); return t; }
        public UltraToolbar AddToolbar(string key) => Add(key);
        public void AddRange(UltraToolbar[] toolbars) { foreach (var t in toolbars) Add(t); }
        protected override void InsertItem(int index, UltraToolbar item)
        {
            item.Manager = _manager;
            base.InsertItem(index, item);
            _manager.Layout();
        }
        protected override void RemoveItem(int index)
        {
            var t = this[index];
            t.Strip?.Parent?.Controls.Remove(t.Strip);
            t.Strip?.Dispose();
            t.Strip = null;
            base.RemoveItem(index);
        }
    }

    /// <summary>The area of a form edge in which a manager docks its toolbars.</summary>
    [ToolboxItem(false)]
    public class UltraToolbarsDockArea : Panel
    {
        private DockedPosition _dockedPosition;
        private UltraToolbarsManager _manager;
        public UltraToolbarsDockArea() { AutoSize = true; AutoSizeMode = AutoSizeMode.GrowAndShrink; Dock = DockStyle.Top; }
        public DockedPosition DockedPosition
        {
            get => _dockedPosition;
            set
            {
                _dockedPosition = value;
                Dock = value == DockedPosition.Bottom ? DockStyle.Bottom : value == DockedPosition.Left ? DockStyle.Left
                    : value == DockedPosition.Right ? DockStyle.Right : DockStyle.Top;
            }
        }
        public UltraToolbarsManager ToolbarsManager { get => _manager; set { _manager = value; value?.Layout(); } }
        public DefaultableBoolean UseFlatMode { get; set; }
        public Color BackColor2 { get; set; }
    }

    /// <summary>Owns the tools and toolbars of a form; raises ToolClick when a tool instance is clicked.</summary>
    public class UltraToolbarsManager : Component, ISupportInitialize
    {
        private readonly Dictionary<ToolStripItem, ToolBase> _items = new Dictionary<ToolStripItem, ToolBase>();
        private readonly Dictionary<Control, string> _contextMenus = new Dictionary<Control, string>();
        private Control _container;
        private bool _initializing;

        public UltraToolbarsManager() { Tools = new ToolsCollection(this); Toolbars = new ToolbarsCollection(this); OptionSets.Manager = this; }
        public UltraToolbarsManager(IContainer container) : this() { container?.Add(this); }

        public ToolsCollection Tools { get; }
        public ToolbarsCollection Toolbars { get; }
        public OptionSetsCollection OptionSets { get; } = new OptionSetsCollection();
        public ToolbarSettings ToolbarSettings { get; } = new ToolbarSettings();
        /// <summary>
        /// Style, MenuAnimationStyle, ShowMenuShadows, UseFlatMode and the other look settings of
        /// the manager, its toolbar settings and the tools' SharedProps are only stored in this
        /// stub. The strips keep the default Windows Forms look and sizes, while the library draws
        /// its toolbars and menus according to these settings.
        /// </summary>
        public ToolbarStyle Style { get; set; }
        public RuntimeCustomizationOptions RuntimeCustomizationOptions { get; set; }
        public MenuAnimationStyle MenuAnimationStyle { get; set; }
        public int ShowFullMenusDelay { get; set; }
        public int DesignerFlags { get; set; }
        public bool ShowQuickCustomizeButton { get; set; }
        public bool ShowShortcutsInToolTips { get; set; }
        public DefaultableBoolean AlwaysShowMenusExpanded { get; set; }
        public bool Enabled { get; set; } = true;
        public DefaultableBoolean ShowMenuShadows { get; set; }
        public DefaultableBoolean UseFlatMode { get; set; }
        public object ImageListSmall { get; set; }
        public Type DockWithinContainerBaseType { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public AppearancesCollection Appearances { get; } = new AppearancesCollection();
        public Control DockWithinContainer { get => _container; set { _container = value; Layout(); } }
        public Color ImageTransparentColor { get; set; }
        private bool _visible = true;
        /// <summary>Shows or hides all the manager's toolbars.</summary>
        public bool Visible { get => _visible; set { _visible = value; foreach (var bar in Toolbars) if (bar.Strip != null) bar.Strip.Visible = value && bar.Visible; } }
        public bool MdiMergeable { get; set; }
        public ToolBase ActiveTool { get; internal set; }
        /// <summary>A toolbar kept by the manager but not shown.</summary>
        public UltraToolbar NavigationToolbar => _navigationToolbar ??= new UltraToolbar("NavigationToolbar") { Manager = this };
        private UltraToolbar _navigationToolbar;
        private int _updating;
        public bool IsUpdating => _updating > 0;
        public void BeginUpdate() { _updating++; foreach (var bar in Toolbars) bar.Strip?.SuspendLayout(); }
        public void EndUpdate()
        {
            if (_updating == 0) return;
            _updating--;
            foreach (var bar in Toolbars) bar.Strip?.ResumeLayout();
        }
        /// <summary>Shows the popup menu tool of the key at a point of the control.</summary>
        public void ShowPopup(string key, Control owner, Point location)
        {
            if (Tools[key] is PopupMenuTool p) p.ShowPopup(owner != null ? owner.PointToScreen(location) : location, owner);
        }
        public void ShowPopup(string key, Control owner) => ShowPopup(key, null, Control.MousePosition);
        public void ShowPopup(string key) => ShowPopup(key, null, Control.MousePosition);

        public event ToolClickEventHandler ToolClick;
        public event ToolEventHandler ToolValueChanged;
        public event BeforeToolDropdownEventHandler BeforeToolDropdown;
        public event ToolDropdownEventHandler AfterToolCloseup;
        public event AfterToolExitEditModeEventHandler AfterToolExitEditMode;

        protected virtual void OnToolClick(ToolClickEventArgs e) => ToolClick?.Invoke(this, e);
        internal void OnToolClickInternal(ToolBase tool)
        {
            if (!Enabled) return;
            var e = new ToolClickEventArgs(tool);
            tool.RaiseToolClick(e);
            OnToolClick(e);
        }
        internal void OnToolValueChangedInternal(ToolBase tool)
        {
            var e = new ToolEventArgs(tool);
            tool.RaiseToolValueChanged(e);
            ToolValueChanged?.Invoke(this, e);
        }
        internal bool OnBeforeToolDropdownInternal(ToolBase tool)
        {
            var e = new BeforeToolDropdownEventArgs(tool);
            tool.RaiseBeforeToolDropdown(e);
            BeforeToolDropdown?.Invoke(this, e);
            return !e.Cancel;
        }
        internal void OnAfterToolCloseupInternal(ToolBase tool)
        {
            var e = new ToolDropdownEventArgs(tool);
            tool.RaiseAfterToolCloseup(e);
            AfterToolCloseup?.Invoke(this, e);
        }
        internal void OnAfterToolExitEditModeInternal(AfterToolExitEditModeEventArgs e) => AfterToolExitEditMode?.Invoke(this, e);

        public void BeginInit() { _initializing = true; }
        public void EndInit() { _initializing = false; Layout(); }

        /// <summary>Shows the popup menu tool of the key as the context menu of the control.</summary>
        public void SetContextMenuUltra(Control control, string key)
        {
            if (control == null) return;
            if (string.IsNullOrEmpty(key)) { _contextMenus.Remove(control); control.ContextMenuStrip = null; return; }
            _contextMenus[control] = key;
            var strip = new ContextMenuStrip();
            strip.Items.Add(new ToolStripSeparator());
            strip.Opening += (s, e) =>
            {
                var tool = Tools.Exists(key) ? Tools[key] as PopupMenuTool : null;
                if (tool == null || !OnBeforeToolDropdownInternal(tool)) { e.Cancel = true; return; }
                strip.Items.Clear();
                FillItems(strip.Items, tool.ResolvedTools, true);
                e.Cancel = strip.Items.Count == 0;
            };
            strip.Closed += (s, e) => { if (Tools.Exists(key)) OnAfterToolCloseupInternal(Tools[key]); };
            control.ContextMenuStrip = strip;
        }

        /// <summary>Shows the popup menu tool of the key as the context menu of the tray icon.</summary>
        public void SetContextMenuUltra(NotifyIcon notifyIcon, string key)
        {
            if (notifyIcon == null) return;
            if (string.IsNullOrEmpty(key)) { notifyIcon.ContextMenuStrip = null; return; }
            var strip = new ContextMenuStrip();
            strip.Items.Add(new ToolStripSeparator());
            strip.Opening += (s, e) =>
            {
                var tool = Tools.Exists(key) ? Tools[key] as PopupMenuTool : null;
                if (tool == null || !OnBeforeToolDropdownInternal(tool)) { e.Cancel = true; return; }
                strip.Items.Clear();
                FillItems(strip.Items, tool.ResolvedTools, true);
                e.Cancel = strip.Items.Count == 0;
            };
            strip.Closed += (s, e) => { if (Tools.Exists(key)) OnAfterToolCloseupInternal(Tools[key]); };
            notifyIcon.ContextMenuStrip = strip;
        }

        /// <summary>Places each toolbar's strip in the dock area for its position, or on the container.</summary>
        internal void Layout()
        {
            if (_initializing || _container == null) return;
            foreach (var bar in Toolbars)
            {
                if (bar.Strip == null)
                {
                    bar.Strip = bar.IsMainMenuBar ? new MenuStrip() : new ToolStrip();
                    bar.Strip.Visible = bar.Visible;
                    // Grips are hidden and nothing reads the Allow settings of ToolbarSettings, so
                    // a user cannot drag a toolbar to another edge or float it. The library allows
                    // this unless those settings forbid it.
                    bar.Strip.GripStyle = ToolStripGripStyle.Hidden;
                    bar.Rebuild();
                }
                var area = _container.Controls.OfType<UltraToolbarsDockArea>()
                    .FirstOrDefault(a => a.ToolbarsManager == this && a.DockedPosition == bar.DockedPosition);
                Control host = (Control)area ?? _container;
                // Floating and Hidden positions both fall through to the top edge here, and
                // FloatingLocation and FloatingSize are never read. In the library, a floating
                // toolbar is shown in its own small window at that location.
                bar.Strip.Dock = bar.DockedPosition == DockedPosition.Bottom ? DockStyle.Bottom
                    : bar.DockedPosition == DockedPosition.Left ? DockStyle.Left
                    : bar.DockedPosition == DockedPosition.Right ? DockStyle.Right : DockStyle.Top;
                if (bar.Strip.Parent != host) host.Controls.Add(bar.Strip);
            }
        }

        internal static void FillItems(ToolStripItemCollection items, ToolsCollection tools, bool inMenu)
        {
            foreach (var tool in tools.ToList())
            {
                if (tool.InstanceProps.IsFirstInGroup && items.Count > 0)
                    items.Add(new ToolStripSeparator());
                var item = tool.CreateItem(inMenu);
                var m = tool.Manager;
                if (m != null) m._items[item] = tool;
                item.Disposed += (s, e) => m?._items.Remove(item);
                tool.ApplyTo(item);
                items.Add(item);
            }
        }

        internal ToolStripItem ItemOf(ToolBase tool) => _items.FirstOrDefault(p => p.Value == tool).Key;
        /// <summary>Lets a drop-down button take the manager as its popup provider.</summary>
        public static implicit operator Infragistics.Win.Misc.PopupItemProviderAdapter(UltraToolbarsManager manager) => manager == null ? null : new Infragistics.Win.Misc.PopupItemProviderAdapter();

        /// <summary>Shows the current shared properties of a key on every item that shows it.</summary>
        internal void UpdateItems(string key)
        {
            foreach (var pair in _items.ToList())
                if (pair.Value.Key == key) pair.Value.ApplyTo(pair.Key);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                foreach (var bar in Toolbars) { bar.Strip?.Dispose(); bar.Strip = null; }
            base.Dispose(disposing);
        }
    }
}
