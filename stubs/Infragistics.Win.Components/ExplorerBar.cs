// Stand-in for the outside grid-toolkit library's explorer bar (not served by any registry): written from this
// program's calls. The bar is a scrolling panel: a header button per visible group, a link per visible item;
// clicking an item raises ItemClick, clicking a header makes the group active.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinExplorerBar
{
    public enum AnimationSpeed { Default, Slow, Medium, Fast, UltraFast }
    public enum GroupStyle { Default, LargeImagesWithText, SmallImagesWithText, LargeImages, SmallImages, LargeImagesWithTextBelow, ControlContainer }
    public enum ItemStyle { Default, Button, Label, StateButton, OptionButton, CheckBox, Separator }
    public enum NavigationPaneExpansionMode { Default, OnButtonClick, ToSize, OnSizeOrButtonClick }
    public enum NavigationPaneExpandedState { Default, Expanded, Collapsed }
    public enum UltraExplorerBarStyle { Default, ExplorerBar, Listbar, OutlookNavigationPane, Toolbox, VisualStudio2005Toolbox }
    public enum ItemSortType { Default, None, Ascending, Descending }
    public enum UltraExplorerBarViewStyle { Default, Standard, XP, ExplorerBar, OfficeXP, Outlook, Office2003, Office2007, VisualStudio2005, WindowsVista }

    public delegate void ItemClickEventHandler(object sender, ItemEventArgs e);
    public delegate void ItemEventHandler(object sender, ItemEventArgs e);
    public delegate void GroupEventHandler(object sender, GroupEventArgs e);
    public delegate void ActiveGroupChangedEventHandler(object sender, GroupEventArgs e);

    public class ItemEventArgs : EventArgs
    {
        public ItemEventArgs(UltraExplorerBarItem item) { Item = item; }
        public UltraExplorerBarItem Item { get; }
    }
    public class GroupEventArgs : EventArgs
    {
        public GroupEventArgs(UltraExplorerBarGroup group) { Group = group; }
        public UltraExplorerBarGroup Group { get; }
    }

    public class ItemAppearances
    {
        private Appearance _appearance, _header, _overflow, _collapsed;
        public Appearance Appearance { get => _appearance ??= new Appearance(); set => _appearance = value; }
        public Appearance HeaderAppearance { get => _header ??= new Appearance(); set => _header = value; }
        public Appearance NavigationOverflowButtonAppearance { get => _overflow ??= new Appearance(); set => _overflow = value; }
        public Appearance NavigationPaneCollapsedGroupAreaAppearance { get => _collapsed ??= new Appearance(); set => _collapsed = value; }
    }

    public class ItemSettings
    {
        public ItemStyle Style { get; set; }
        public ItemAppearances AppearancesSmall { get; } = new ItemAppearances();
        public ItemAppearances AppearancesLarge { get; } = new ItemAppearances();
        public DefaultableBoolean Enabled { get; set; }
        public DefaultableBoolean UseMnemonics { get; set; }
        public int Height { get; set; }
        public int Indent { get; set; }
        public DefaultableBoolean UseDefaultImage { get; set; }
        public Appearance HotTrackAppearance { get; set; } = new Appearance();
    }

    public class GroupSettings
    {
        public GroupStyle Style { get; set; }
        /// <summary>Order of the items shown in a group; Default on a group uses the bar's setting.</summary>
        public ItemSortType ItemSort { get; set; }
        public ItemAppearances AppearancesSmall { get; } = new ItemAppearances();
        public ItemAppearances AppearancesLarge { get; } = new ItemAppearances();
        /// <summary>
        /// AllowEdit, AllowDrag and AllowItemDrop are stored only: this stub has no in-place
        /// editing and no dragging of groups or items, which the library's bar supports.
        /// </summary>
        public DefaultableBoolean AllowEdit { get; set; }
        public DefaultableBoolean AllowDrag { get; set; }
        public DefaultableBoolean AllowItemDrop { get; set; }
        public DefaultableBoolean ShowExpansionIndicator { get; set; }
        public int ContainerHeight { get; set; }
        public Appearance HeaderAppearance { get; set; } = new Appearance();
    }

    public class UltraExplorerBarItem
    {
        private string _text;
        private bool _visible = true;
        internal UltraExplorerBarGroup Owner;
        public UltraExplorerBarItem() { }
        public UltraExplorerBarItem(string key) { Key = key; }
        public string Key { get; set; }
        public object Tag { get; set; }
        public string Text { get => _text; set { _text = value; Owner?.Changed(); } }
        public string ToolTipText { get; set; }
        public bool Visible { get => _visible; set { _visible = value; Owner?.Changed(); } }
        public bool Checked { get; set; }
        public ItemSettings Settings { get; } = new ItemSettings();
        public UltraExplorerBarGroup Group => Owner;
        public int Index => Owner?.Items.IndexOf(this) ?? -1;
        public bool Active { get; set; }
        public override string ToString() => Text;
    }

    public class UltraExplorerBarItemsCollection : Collection<UltraExplorerBarItem>
    {
        private readonly UltraExplorerBarGroup _owner;
        internal UltraExplorerBarItemsCollection(UltraExplorerBarGroup owner) { _owner = owner; }
        public UltraExplorerBarItem this[string key] => this.FirstOrDefault(i => i.Key == key) ?? throw new ArgumentException("Key not found: " + key);
        public bool Exists(string key) => this.Any(i => i.Key == key);
        public UltraExplorerBarItem Add(string key) => Add(key, key);
        public UltraExplorerBarItem Add(string key, string text) { var i = new UltraExplorerBarItem(key) { Text = text }; Add(i); return i; }
        public void AddRange(UltraExplorerBarItem[] items) { foreach (var i in items) Add(i); }
        public void Remove(string key) { if (Exists(key)) Remove(this[key]); }
        public new UltraExplorerBarItemEnumerator GetEnumerator() => new UltraExplorerBarItemEnumerator(this);
        /// <summary>Walks the items.</summary>
        public sealed class UltraExplorerBarItemEnumerator : IEnumerator<UltraExplorerBarItem>
        {
            private readonly IEnumerator<UltraExplorerBarItem> _inner;
            internal UltraExplorerBarItemEnumerator(IEnumerable<UltraExplorerBarItem> items) { _inner = items.ToList().GetEnumerator(); }
            public UltraExplorerBarItem Current => _inner.Current;
            object System.Collections.IEnumerator.Current => _inner.Current;
            public bool MoveNext() => _inner.MoveNext();
            public void Reset() => _inner.Reset();
            public void Dispose() => _inner.Dispose();
        }
        protected override void InsertItem(int index, UltraExplorerBarItem item) { item.Owner = _owner; base.InsertItem(index, item); _owner.Changed(); }
        protected override void RemoveItem(int index) { this[index].Owner = null; base.RemoveItem(index); _owner.Changed(); }
        protected override void ClearItems() { base.ClearItems(); _owner.Changed(); }
    }

    /// <summary>Holds a group's controls when its style is ControlContainer.</summary>
    [ToolboxItem(false)]
    public class UltraExplorerBarContainerControl : Panel { }

    public class UltraExplorerBarGroup
    {
        private string _text;
        private bool _visible = true, _expanded = true;
        internal UltraExplorerBar Owner;
        public UltraExplorerBarGroup() { Items = new UltraExplorerBarItemsCollection(this); }
        public UltraExplorerBarGroup(string key) : this() { Key = key; }
        public string Key { get; set; }
        public object Tag { get; set; }
        public string Text { get => _text; set { _text = value; Changed(); } }
        public string ToolTipText { get; set; }
        public bool Visible { get => _visible; set { _visible = value; Changed(); } }
        public bool Expanded { get => _expanded; set { _expanded = value; Changed(); } }
        public bool Selected { get => Owner?.SelectedGroup == this; set { if (value && Owner != null) Owner.SelectedGroup = this; } }
        public bool Active => Owner?.ActiveGroup == this;
        public UltraExplorerBarItemsCollection Items { get; }
        public GroupSettings Settings { get; } = new GroupSettings();
        public UltraExplorerBarContainerControl Container { get; set; }
        public UltraExplorerBar ExplorerBar => Owner;
        public int Index => Owner?.Groups.IndexOf(this) ?? -1;
        internal void Changed() => Owner?.Rebuild();
        public override string ToString() => Text;
    }

    public class UltraExplorerBarGroupsCollection : Collection<UltraExplorerBarGroup>
    {
        private readonly UltraExplorerBar _owner;
        internal UltraExplorerBarGroupsCollection(UltraExplorerBar owner) { _owner = owner; }
        public UltraExplorerBarGroup this[string key] => this.FirstOrDefault(g => g.Key == key) ?? throw new ArgumentException("Key not found: " + key);
        public bool Exists(string key) => this.Any(g => g.Key == key);
        public UltraExplorerBarGroup Add(string key) => Add(key, key);
        public UltraExplorerBarGroup Add(string key, string text) { var g = new UltraExplorerBarGroup(key) { Text = text }; Add(g); return g; }
        public void AddRange(UltraExplorerBarGroup[] groups) { foreach (var g in groups) Add(g); }
        public void Remove(string key) { if (Exists(key)) Remove(this[key]); }
        public new UltraExplorerBarGroupEnumerator GetEnumerator() => new UltraExplorerBarGroupEnumerator(this);
        /// <summary>Walks the groups.</summary>
        public sealed class UltraExplorerBarGroupEnumerator : IEnumerator<UltraExplorerBarGroup>
        {
            private readonly IEnumerator<UltraExplorerBarGroup> _inner;
            internal UltraExplorerBarGroupEnumerator(IEnumerable<UltraExplorerBarGroup> items) { _inner = items.ToList().GetEnumerator(); }
            public UltraExplorerBarGroup Current => _inner.Current;
            object System.Collections.IEnumerator.Current => _inner.Current;
            public bool MoveNext() => _inner.MoveNext();
            public void Reset() => _inner.Reset();
            public void Dispose() => _inner.Dispose();
        }
        protected override void InsertItem(int index, UltraExplorerBarGroup item) { item.Owner = _owner; base.InsertItem(index, item); _owner.Rebuild(); }
        protected override void RemoveItem(int index) { this[index].Owner = null; base.RemoveItem(index); _owner.Rebuild(); }
        protected override void ClearItems() { base.ClearItems(); _owner.Rebuild(); }
    }

    /// <summary>The explorer bar: a panel of group headers and item links.</summary>
    public class UltraExplorerBar : Panel, ISupportInitialize
    {
        private bool _initializing;
        private UltraExplorerBarGroup _selected;
        private NavigationPaneExpandedState _paneState;

        public UltraExplorerBar()
        {
            Groups = new UltraExplorerBarGroupsCollection(this);
            AutoScroll = true;
        }

        public UltraExplorerBarGroupsCollection Groups { get; }
        public GroupSettings GroupSettings { get; } = new GroupSettings();
        public ItemSettings ItemSettings { get; } = new ItemSettings();
        /// <summary>
        /// Of the look settings only Style is read, to pick header behaviour; ViewStyle, the
        /// animation, flat-mode, theme and context-menu settings, appearances and images are stored
        /// and otherwise ignored, whereas the library's bar draws and behaves by them.
        /// </summary>
        public UltraExplorerBarStyle Style { get; set; }
        public UltraExplorerBarViewStyle ViewStyle { get; set; }
        public NavigationPaneExpansionMode NavigationPaneExpansionMode { get; set; }
        /// <summary>
        /// Group reordering is not offered in this stub, so this value has no effect; the library's
        /// navigation pane lets the user drag group buttons when it is on.
        /// </summary>
        public bool NavigationAllowGroupReorder { get; set; }
        public AnimationSpeed AnimationSpeed { get; set; }
        public bool AnimationEnabled { get; set; }
        public bool ShowDefaultContextMenu { get; set; }
        public DefaultableBoolean UseFlatMode { get; set; }
        public bool UseOsThemes { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public object ImageListSmall { get; set; }
        public Size ImageSizeSmall { get; set; } = new Size(16, 16);

        /// <summary>
        /// ActiveGroup is the same value as SelectedGroup in this stub, so setting either raises
        /// ActiveGroupChanged and, in navigation-pane or listbar style, opens that group; in the
        /// library the active group and the selected group are kept apart.
        /// </summary>
        public UltraExplorerBarGroup ActiveGroup { get => SelectedGroup; set => SelectedGroup = value; }
        public UltraExplorerBarGroup SelectedGroup
        {
            get => _selected ?? Groups.FirstOrDefault(g => g.Visible);
            set
            {
                if (_selected == value) return;
                _selected = value;
                Rebuild();
                ActiveGroupChanged?.Invoke(this, new GroupEventArgs(value));
            }
        }
        public NavigationPaneExpandedState NavigationPaneExpandedState
        {
            get => _paneState;
            // Setting the state only raises NavigationPaneExpanded or NavigationPaneCollapsed; the
            // bar's layout stays as it is, while the library's navigation pane actually shrinks or
            // grows.
            set
            {
                if (_paneState == value) return;
                _paneState = value;
                (value == NavigationPaneExpandedState.Expanded ? NavigationPaneExpanded : NavigationPaneCollapsed)?.Invoke(this, EventArgs.Empty);
            }
        }

        public event ItemClickEventHandler ItemClick;
        public event ActiveGroupChangedEventHandler ActiveGroupChanged;
        public event EventHandler NavigationPaneExpanded;
        public event EventHandler NavigationPaneCollapsed;

        protected virtual void OnItemClick(ItemEventArgs e) => ItemClick?.Invoke(this, e);
        /// <summary>Raises ItemClick for the item as a user click would.</summary>

        public void BeginInit() { _initializing = true; }
        public void EndInit() { _initializing = false; Rebuild(); }

        /// <summary>Lays out a header per visible group; the items (or container) of the groups shown below it.</summary>
        internal void Rebuild()
        {
            if (_initializing) return;
            SuspendLayout();
            foreach (var c in Controls.Cast<Control>().Where(c => !(c is UltraExplorerBarContainerControl)).ToList()) { Controls.Remove(c); c.Dispose(); }
            var outlook = Style == UltraExplorerBarStyle.OutlookNavigationPane || Style == UltraExplorerBarStyle.Listbar;
            var y = 0;
            foreach (var g in Groups.Where(g => g.Visible))
            {
                var header = new Button { Text = g.Text ?? g.Key, Left = 0, Top = y, Width = ClientSize.Width, Height = 24, FlatStyle = FlatStyle.Flat, TextAlign = ContentAlignment.MiddleLeft, Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top };
                var group = g;
                header.Click += (s, e) => { if (outlook) SelectedGroup = group; else group.Expanded = !group.Expanded; };
                Controls.Add(header);
                y += header.Height;
                var open = outlook ? g == SelectedGroup : g.Expanded;
                if (g.Container != null)
                {
                    g.Container.Visible = open;
                    if (g.Container.Parent != this) Controls.Add(g.Container);
                    if (open) { g.Container.SetBounds(0, y, ClientSize.Width, Math.Max(g.Settings.ContainerHeight, g.Container.Height)); y += g.Container.Height; }
                    continue;
                }
                if (!open) continue;
                var sort = g.Settings.ItemSort != ItemSortType.Default ? g.Settings.ItemSort : GroupSettings.ItemSort;
                var shown = g.Items.Where(i => i.Visible);
                if (sort == ItemSortType.Ascending) shown = shown.OrderBy(i => i.Text, StringComparer.CurrentCultureIgnoreCase);
                else if (sort == ItemSortType.Descending) shown = shown.OrderByDescending(i => i.Text, StringComparer.CurrentCultureIgnoreCase);
                foreach (var item in shown)
                {
                    Control link;
                    // Only the Label style gets its own control; Button, StateButton,
                    // OptionButton, CheckBox and Separator items all show as links, and Checked is
                    // never drawn, unlike the library, which draws each style.
                    if (item.Settings.Style == ItemStyle.Label) link = new Label { Text = item.Text };
                    else
                    {
                        var l = new LinkLabel { Text = item.Text };
                        var it = item;
                        l.LinkClicked += (s, e) => OnItemClick(new ItemEventArgs(it));
                        link = l;
                    }
                    // Rows here are a fixed 20 pixels high and indented 12 pixels;
                    // ItemSettings.Height and Indent are never read, whereas the library sizes
                    // items by them.
                    link.SetBounds(12, y + 2, ClientSize.Width - 14, 18);
                    link.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
                    Controls.Add(link);
                    y += 20;
                }
            }
            ResumeLayout();
        }
        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); Rebuild(); }
    }
}
