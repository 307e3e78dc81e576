// Stand-in for the outside grid-toolkit library's tree control (not served by any registry): written from this
// program's calls. UltraTree is a TreeView; each UltraTreeNode keeps a TreeNode that shows it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTree
{
    /// <summary>
    /// Imitates the toolkit's tree control on top of a Windows Forms TreeView. Node collections
    /// copy their visible nodes into the view's TreeNodes. Node setters raise the control's before
    /// and after events. Clicks, checks and expansion in the view are sent back through the node
    /// properties.
    /// </summary>
    public enum NodeStyle { Default, Standard, CheckBox, CheckBoxTriState, OptionButton, Synchronized }
    public enum SelectType { Default, None, Single, SingleAutoDrag, Extended, ExtendedAutoDrag }
    public enum ScrollBounds { ScrollToLastItem, ScrollToFill }
    public enum NodeDoubleClickAction { Default, None, ToggleExpansion, ToggleExpansionWhenExpansionIndicatorVisible }
    public enum ShowExpansionIndicator { Default, Always, Never, CheckOnDisplay, CheckOnExpand }
    public enum SortType { Default, None, Ascending, Descending }
    public enum NodePosition { First, Last, Previous, Next }

    public delegate void AfterNodeChangedEventHandler(object sender, NodeEventArgs e);
    public delegate void AfterNodeSelectEventHandler(object sender, SelectEventArgs e);
    public delegate void BeforeNodeSelectEventHandler(object sender, BeforeSelectEventArgs e);
    public delegate void BeforeNodeChangedEventHandler(object sender, CancelableNodeEventArgs e);
    public delegate void BeforeCheckEventHandler(object sender, BeforeCheckEventArgs e);

    public class NodeEventArgs : EventArgs
    {
        public NodeEventArgs(UltraTreeNode node) { TreeNode = node; }
        public UltraTreeNode TreeNode { get; }
    }
    public class CancelableNodeEventArgs : CancelEventArgs
    {
        public CancelableNodeEventArgs(UltraTreeNode node) { TreeNode = node; }
        public UltraTreeNode TreeNode { get; }
    }
    public class BeforeCheckEventArgs : CancelableNodeEventArgs
    {
        public BeforeCheckEventArgs(UltraTreeNode node, CheckState newValue) : base(node) { NewValue = newValue; }
        public CheckState NewValue { get; set; }
    }
    public class SelectEventArgs : EventArgs
    {
        public SelectEventArgs(SelectedNodesCollection newSelections) { NewSelections = newSelections; }
        public SelectedNodesCollection NewSelections { get; }
    }
    public class BeforeSelectEventArgs : CancelEventArgs
    {
        public BeforeSelectEventArgs(SelectedNodesCollection newSelections) { NewSelections = newSelections; }
        public SelectedNodesCollection NewSelections { get; }
    }

    public class Override
    {
        /// <summary>
        /// Of these settings, the stub acts only on the tree's NodeStyle, which turns checkboxes on
        /// at Register or EndInit, and on Sort and SortComparer of a node collection's own
        /// Override. The rest are stored without effect, whereas Infragistics applies them to how
        /// nodes look and behave.
        /// </summary>
        public NodeStyle NodeStyle { get; set; }
        public SelectType SelectionType { get; set; }
        public NodeDoubleClickAction NodeDoubleClickAction { get; set; }
        public ShowExpansionIndicator ShowExpansionIndicator { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        public DefaultableBoolean Multiline { get; set; }
        public Appearance NodeAppearance { get; set; } = new Appearance();
        public Appearance ExpandedNodeAppearance { get; set; } = new Appearance();
        public int ItemHeight { get; set; }
        private SortType _sort;
        private IComparer _comparer;
        internal Action SortChanged;
        public SortType Sort { get => _sort; set { _sort = value; SortChanged?.Invoke(); } }
        public IComparer SortComparer { get => _comparer; set { _comparer = value; SortChanged?.Invoke(); } }
    }

    /// <summary>A tree node: its own key, text, check state and children, shown by a Windows Forms TreeNode.</summary>
    public class UltraTreeNode
    {
        private string _text;
        private bool _expanded, _visible = true, _enabled = true;
        private CheckState _checkedState;
        internal readonly TreeNode View;
        internal TreeNodesCollection OwnerCollection;

        public UltraTreeNode() : this(null, null) { }
        public UltraTreeNode(string key) : this(key, null) { }
        public UltraTreeNode(string key, string text)
        {
            Key = key;
            _text = text;
            View = new TreeNode(text ?? string.Empty) { Tag = this, Name = key ?? string.Empty };
            Nodes = new TreeNodesCollection(this);
        }

        public string Key { get; set; }
        public object Tag { get; set; }
        public object DataKey { get; set; }
        /// <summary>
        /// Here ListObject returns Tag, whereas in Infragistics it is the list object that a
        /// data-bound node stands for.
        /// </summary>
        public object ListObject => Tag;
        public TreeNodesCollection Nodes { get; }
        public bool HasNodes => Nodes.Count > 0;
        public UltraTreeNode Parent => OwnerCollection?.ParentNode;
        public UltraTreeNode RootNode => Parent == null ? this : Parent.RootNode;
        public UltraTree Control => OwnerCollection?.Tree;
        /// <summary>
        /// Setting Sort on a node's Override sorts nothing in this stub, because only collection
        /// Overrides are wired to sorting; in Infragistics a node's Override.Sort orders that
        /// node's children.
        /// </summary>
        public Override Override { get; } = new Override();
        public Appearance Appearance { get; set; } = new Appearance();
        public int Index => OwnerCollection?.IndexOf(this) ?? -1;
        public int Level => Parent == null ? 0 : Parent.Level + 1;
        public string FullPath => Parent == null ? Text : Parent.FullPath + "\\" + Text;
        public Rectangle Bounds => View.Bounds;
        public bool IsInView => View.IsVisible;

        public string Text { get => _text ?? string.Empty; set { _text = value; View.Text = value ?? string.Empty; } }
        public bool Expanded
        {
            get => _expanded;
            set
            {
                if (_expanded == value) return;
                var tree = Control;
                if (tree != null && !tree.RaiseExpansion(this, value)) return;
                _expanded = value;
                if (value) View.Expand(); else View.Collapse();
            }
        }
        public bool Visible { get => _visible; set { _visible = value; OwnerCollection?.Sync(); } }
        /// <summary>
        /// Disabling a node here only greys its text, and it can still be selected, checked and
        /// expanded; in Infragistics a disabled node does not respond to the user.
        /// </summary>
        public bool Enabled { get => _enabled; set { _enabled = value; View.ForeColor = value ? Color.Empty : SystemColors.GrayText; } }
        public bool Selected
        {
            get => Control?.SelectedNodes.Contains(this) ?? false;
            set { var t = Control; if (t == null) return; if (value) t.SelectNode(this, false); else t.SelectedNodes.RemoveNode(this); }
        }

        /// <summary>Check state; setting it raises the tree's BeforeCheck/AfterCheck.</summary>
        public CheckState CheckedState
        {
            get => _checkedState;
            set
            {
                var tree = Control;
                if (tree != null)
                {
                    var e = new BeforeCheckEventArgs(this, value);
                    tree.RaiseBeforeCheck(e);
                    if (e.Cancel) { View.Checked = _checkedState == CheckState.Checked; return; }
                    value = e.NewValue;
                }
                if (_checkedState == value) return;
                _checkedState = value;
                // The view shows only two-state checkboxes, so Indeterminate appears unchecked;
                // Infragistics' CheckBoxTriState draws a third, mixed state.
                tree?.SetViewChecked(this, value == CheckState.Checked);
                tree?.RaiseAfterCheck(this);
            }
        }
        public bool Checked { get => CheckedState == CheckState.Checked; set => CheckedState = value ? CheckState.Checked : CheckState.Unchecked; }

        public UltraTreeNode GetSibling(NodePosition position)
        {
            var c = OwnerCollection;
            if (c == null) return null;
            var i = c.IndexOf(this);
            switch (position)
            {
                case NodePosition.First: return c[0];
                case NodePosition.Last: return c[c.Count - 1];
                case NodePosition.Previous: return i > 0 ? c[i - 1] : null;
                default: return i < c.Count - 1 ? c[i + 1] : null;
            }
        }
        public bool HasSibling(NodePosition position) => GetSibling(position) != null && GetSibling(position) != this;
        public void Reposition(UltraTreeNode node, NodePosition position)
        {
            OwnerCollection?.Remove(this);
            var c = node.OwnerCollection;
            var i = c.IndexOf(node);
            if (position == NodePosition.First) i = 0;
            else if (position == NodePosition.Last) i = c.Count;
            else if (position == NodePosition.Next) i++;
            c.Insert(i, this);
        }
        public void Reposition(TreeNodesCollection nodes) { OwnerCollection?.Remove(this); nodes.Add(this); }
        public void Reposition(TreeNodesCollection nodes, int index) { OwnerCollection?.Remove(this); nodes.Insert(Math.Min(index, nodes.Count), this); }
        public void ExpandAll() { Expanded = true; foreach (var n in Nodes) n.ExpandAll(); }
        public void CollapseAll() { foreach (var n in Nodes) n.CollapseAll(); Expanded = false; }
        public void Toggle() => Expanded = !Expanded;
        public void BringIntoView() => View.EnsureVisible();
        public void Remove() => OwnerCollection?.Remove(this);
        public void Select() => Selected = true;
        public UltraTreeNode NextVisibleNode => (View.NextVisibleNode?.Tag) as UltraTreeNode;
        public UltraTreeNode PrevVisibleNode => (View.PrevVisibleNode?.Tag) as UltraTreeNode;
        public override string ToString() => Text;
    }

    /// <summary>The children of a tree or node; keeps the TreeNodes of the view in step.</summary>
    public class TreeNodesCollection : IEnumerable<UltraTreeNode>, IList
    {
        private readonly List<UltraTreeNode> _list = new List<UltraTreeNode>();
        internal readonly UltraTreeNode ParentNode;
        private readonly UltraTree _tree;
        internal TreeNodesCollection(UltraTreeNode parent) { ParentNode = parent; Override.SortChanged = SortIfSorted; }
        private void SortIfSorted() { if (Override.Sort == SortType.Ascending || Override.Sort == SortType.Descending) Sort(); }
        /// <summary>Settings of the nodes of this collection: their sort order.</summary>
        public Override Override { get; } = new Override();
        internal TreeNodesCollection(UltraTree tree) { _tree = tree; Override.SortChanged = SortIfSorted; }
        internal UltraTree Tree => _tree ?? ParentNode?.Control;
        private TreeNodeCollection ViewNodes => _tree != null ? _tree.BaseNodes : ParentNode.View.Nodes;

        public int Count => _list.Count;
        public UltraTreeNode this[int index] => _list[index];
        public UltraTreeNode this[string key] => _list.FirstOrDefault(n => n.Key == key);
        public bool Exists(string key) => _list.Any(n => n.Key == key);
        public bool Contains(UltraTreeNode node) => _list.Contains(node);
        public int IndexOf(UltraTreeNode node) => _list.IndexOf(node);
        public int IndexOf(string key) => _list.FindIndex(n => n.Key == key);

        public UltraTreeNode Add() => Add(new UltraTreeNode());
        public UltraTreeNode Add(string key) => Add(new UltraTreeNode(key));
        public UltraTreeNode Add(string key, string text) => Add(new UltraTreeNode(key, text));
        public UltraTreeNode Add(UltraTreeNode node) { Insert(_list.Count, node); return node; }
        public void AddRange(UltraTreeNode[] nodes) { foreach (var n in nodes) Add(n); }
        public UltraTreeNode Insert(int index, string key, string text) { var n = new UltraTreeNode(key, text); Insert(index, n); return n; }
        public void Insert(int index, UltraTreeNode node)
        {
            node.OwnerCollection?.Remove(node);
            node.OwnerCollection = this;
            _list.Insert(index, node);
            SortIfSorted();
            Sync();
            Tree?.Register(node);
        }
        public void Remove(UltraTreeNode node)
        {
            if (!_list.Remove(node)) return;
            var tree = Tree;
            node.View.Remove();
            node.OwnerCollection = null;
            tree?.Unregister(node);
        }
        public void RemoveAt(int index) => Remove(_list[index]);
        public void Clear()
        {
            var tree = Tree;
            foreach (var n in _list.ToList()) { n.OwnerCollection = null; tree?.Unregister(n); }
            _list.Clear();
            ViewNodes.Clear();
        }
        /// <summary>Orders the nodes by the collection's comparer, or by text.</summary>
        public void Sort()
        {
            Comparison<UltraTreeNode> cmp = Override.SortComparer != null ? (a, b) => Override.SortComparer.Compare(a, b) : (Comparison<UltraTreeNode>)((a, b) => string.Compare(a.Text, b.Text, StringComparison.CurrentCulture));
            var sorted = _list.OrderBy(n => n, Comparer<UltraTreeNode>.Create(cmp)).ToList();
            if (Override.Sort == SortType.Descending) sorted.Reverse();
            _list.Clear();
            _list.AddRange(sorted);
            Sync();
        }

        /// <summary>Puts the visible nodes' TreeNodes into the view in this collection's order.</summary>
        internal void Sync()
        {
            var view = ViewNodes;
            var wanted = _list.Where(n => n.Visible).Select(n => n.View).ToList();
            if (view.Cast<TreeNode>().SequenceEqual(wanted)) return;
            foreach (var n in view.Cast<TreeNode>().Except(wanted).ToList()) n.Remove();
            for (var i = 0; i < wanted.Count; i++)
            {
                if (i < view.Count && view[i] == wanted[i]) continue;
                if (wanted[i].Parent != null || wanted[i].TreeView != null) wanted[i].Remove();
                view.Insert(i, wanted[i]);
            }
        }

        public IEnumerator<UltraTreeNode> GetEnumerator() => _list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();
        object IList.this[int index] { get => _list[index]; set => throw new NotSupportedException(); }
        bool IList.IsReadOnly => false;
        bool IList.IsFixedSize => false;
        int IList.Add(object value) { Add((UltraTreeNode)value); return _list.Count - 1; }
        bool IList.Contains(object value) => _list.Contains(value as UltraTreeNode);
        int IList.IndexOf(object value) => _list.IndexOf(value as UltraTreeNode);
        void IList.Insert(int index, object value) => Insert(index, (UltraTreeNode)value);
        void IList.Remove(object value) => Remove((UltraTreeNode)value);
        bool ICollection.IsSynchronized => false;
        object ICollection.SyncRoot => this;
        void ICollection.CopyTo(Array array, int index) => ((ICollection)_list).CopyTo(array, index);
    }

    public class SelectedNodesCollection : IEnumerable<UltraTreeNode>
    {
        private readonly List<UltraTreeNode> _list = new List<UltraTreeNode>();
        public SelectedNodesCollection() { }
        internal SelectedNodesCollection(IEnumerable<UltraTreeNode> nodes) { _list.AddRange(nodes); }
        public int Count => _list.Count;
        public UltraTreeNode this[int index] => _list[index];
        public bool Contains(UltraTreeNode node) => _list.Contains(node);
        public void Add(UltraTreeNode node) { if (!_list.Contains(node)) _list.Add(node); }
        public void AddRange(UltraTreeNode[] nodes) { foreach (var n in nodes) Add(n); }
        internal void RemoveNode(UltraTreeNode node) => _list.Remove(node);
        public void Remove(UltraTreeNode node) => _list.Remove(node);
        public void Clear() => _list.Clear();
        public UltraTreeNode[] All => _list.ToArray();
        public IEnumerator<UltraTreeNode> GetEnumerator() => _list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();
    }

    /// <summary>The tree control: a TreeView whose nodes are UltraTreeNodes, with the events the program handles.</summary>
    public class UltraTree : TreeView, ISupportInitialize
    {
        private readonly HashSet<UltraTreeNode> _all = new HashSet<UltraTreeNode>();
        private UltraTreeNode _activeNode;
        private bool _settingCheck;

        public UltraTree()
        {
            Nodes = new TreeNodesCollection(this);
            HideSelection = false;
        }

        internal TreeNodeCollection BaseNodes => base.Nodes;
        public new TreeNodesCollection Nodes { get; }
        /// <summary>
        /// Sort set on the tree's own Override has no effect in this stub; in Infragistics it
        /// orders the tree's nodes.
        /// </summary>
        public Override Override { get; set; } = new Override();
        public SelectedNodesCollection SelectedNodes { get; } = new SelectedNodesCollection();
        public ScrollBounds ScrollBounds { get; set; }
        public Appearance Appearance { get; set; } = new Appearance();
        public DefaultableBoolean UseFlatMode { get; set; }
        public new UIElementBorderStyle BorderStyle { get; set; }
        /// <summary>
        /// DrawFilter and CreationFilter are stored but never called here; Infragistics calls them
        /// while it creates and draws the control's UI elements.
        /// </summary>
        public IUIElementDrawFilter DrawFilter { get; set; }
        public IUIElementCreationFilter CreationFilter { get; set; }
        public bool Multiline { get; set; }

        public UltraTreeNode ActiveNode
        {
            get => _activeNode;
            set
            {
                if (value == _activeNode) return;
                var before = new CancelableNodeEventArgs(value);
                OnBeforeActivate(before);
                if (before.Cancel) return;
                _activeNode = value;
                if (value != null && base.SelectedNode != value.View) base.SelectedNode = value.View;
                OnAfterActivate(new NodeEventArgs(value));
            }
        }

        public new event BeforeNodeChangedEventHandler BeforeExpand;
        public new event AfterNodeChangedEventHandler AfterExpand;
        public new event BeforeNodeChangedEventHandler BeforeCollapse;
        public new event AfterNodeChangedEventHandler AfterCollapse;
        public event BeforeNodeChangedEventHandler BeforeActivate;
        public event AfterNodeChangedEventHandler AfterActivate;
        public new event BeforeCheckEventHandler BeforeCheck;
        public new event AfterNodeChangedEventHandler AfterCheck;
        public new event BeforeNodeSelectEventHandler BeforeSelect;
        public new event AfterNodeSelectEventHandler AfterSelect;
        public event EventHandler SelectionDragStart;
        /// <summary>
        /// MouseEnterElement and MouseLeaveElement are never raised by this stub, unlike
        /// Infragistics, which raises them as the pointer crosses UI elements.
        /// </summary>
        public event UIElementEventHandler MouseEnterElement;
        public event UIElementEventHandler MouseLeaveElement;

        protected virtual void OnBeforeActivate(CancelableNodeEventArgs e) => BeforeActivate?.Invoke(this, e);
        protected virtual void OnAfterActivate(NodeEventArgs e) => AfterActivate?.Invoke(this, e);
        protected virtual void OnBeforeCheck(BeforeCheckEventArgs e) => BeforeCheck?.Invoke(this, e);
        protected virtual void OnAfterCheck(NodeEventArgs e) => AfterCheck?.Invoke(this, e);
        protected virtual void OnBeforeSelect(BeforeSelectEventArgs e) => BeforeSelect?.Invoke(this, e);
        protected virtual void OnAfterSelect(SelectEventArgs e) => AfterSelect?.Invoke(this, e);

        internal void RaiseBeforeCheck(BeforeCheckEventArgs e) => OnBeforeCheck(e);
        internal void RaiseAfterCheck(UltraTreeNode node) => OnAfterCheck(new NodeEventArgs(node));
        internal void SetViewChecked(UltraTreeNode node, bool value)
        {
            _settingCheck = true;
            try { node.View.Checked = value; } finally { _settingCheck = false; }
        }
        internal bool RaiseExpansion(UltraTreeNode node, bool expand)
        {
            var e = new CancelableNodeEventArgs(node);
            (expand ? BeforeExpand : BeforeCollapse)?.Invoke(this, e);
            if (e.Cancel) return false;
            // Once the control has a handle, AfterExpand or AfterCollapse is posted with
            // BeginInvoke, so handlers run after the Expanded setter has returned. Infragistics
            // raises these events during the expansion change itself.
            BeginInvokeSafe(() => (expand ? AfterExpand : AfterCollapse)?.Invoke(this, new NodeEventArgs(node)));
            return true;
        }
        private void BeginInvokeSafe(Action a) { if (IsHandleCreated) BeginInvoke(a); else a(); }

        internal void Register(UltraTreeNode node)
        {
            _all.Add(node);
            CheckBoxes = CheckBoxes || Override.NodeStyle == NodeStyle.CheckBox || Override.NodeStyle == NodeStyle.CheckBoxTriState;
            if (node.CheckedState == CheckState.Checked) SetViewChecked(node, true);
            foreach (var n in node.Nodes) Register(n);
        }
        internal void Unregister(UltraTreeNode node)
        {
            _all.Remove(node);
            SelectedNodes.RemoveNode(node);
            if (_activeNode == node) _activeNode = null;
            foreach (var n in node.Nodes) Unregister(n);
        }

        /// <summary>Finds a node anywhere in the tree by its key.</summary>
        public UltraTreeNode GetNodeByKey(string key) => _all.FirstOrDefault(n => n.Key == key);
        public UltraTreeNode GetNodeFromPoint(Point point) => (GetNodeAt(point)?.Tag) as UltraTreeNode;
        public UltraTreeNode GetNodeFromPoint(int x, int y) => GetNodeFromPoint(new Point(x, y));
        public void ExpandAll() { foreach (var n in Nodes) n.ExpandAll(); }
        public new void CollapseAll() { foreach (var n in Nodes) n.CollapseAll(); }
        /// <summary>Writes the nodes (key, text, data key, state) so LoadFromBinary can rebuild them.</summary>
        public void SaveAsBinary(System.IO.Stream stream)
        {
            var w = new System.IO.BinaryWriter(stream);
            void Write(TreeNodesCollection nodes)
            {
                w.Write(nodes.Count);
                foreach (var n in nodes)
                {
                    w.Write(n.Key ?? string.Empty); w.Write(n.Text); w.Write(n.Expanded); w.Write((int)n.CheckedState);
                    var dk = n.DataKey;
                    w.Write(dk is int ? 1 : dk is Guid ? 2 : dk is string ? 3 : 0);
                    if (dk is int i) w.Write(i); else if (dk is Guid g) w.Write(g.ToString()); else if (dk is string s) w.Write(s);
                    Write(n.Nodes);
                }
            }
            Write(Nodes);
            w.Flush();
        }
        /// <summary>Replaces the nodes with those SaveAsBinary wrote; unreadable input leaves the tree empty.</summary>
        public void LoadFromBinary(System.IO.Stream stream)
        {
            Nodes.Clear();
            var r = new System.IO.BinaryReader(stream);
            void Read(TreeNodesCollection nodes)
            {
                var count = r.ReadInt32();
                for (var i = 0; i < count; i++)
                {
                    var key = r.ReadString();
                    var n = new UltraTreeNode(key.Length == 0 ? null : key, r.ReadString());
                    var expanded = r.ReadBoolean();
                    var check = (CheckState)r.ReadInt32();
                    switch (r.ReadInt32()) { case 1: n.DataKey = r.ReadInt32(); break; case 2: n.DataKey = new Guid(r.ReadString()); break; case 3: n.DataKey = r.ReadString(); break; }
                    nodes.Add(n);
                    n.CheckedState = check;
                    Read(n.Nodes);
                    n.Expanded = expanded;
                }
            }
            try { Read(Nodes); }
            catch (System.IO.EndOfStreamException) { }
        }
        public void BeginInit() { }
        public void EndInit() { CheckBoxes = Override.NodeStyle == NodeStyle.CheckBox || Override.NodeStyle == NodeStyle.CheckBoxTriState; }

        internal void SelectNode(UltraTreeNode node, bool add)
        {
            var next = add ? new SelectedNodesCollection(SelectedNodes.Concat(new[] { node })) : new SelectedNodesCollection(new[] { node });
            var e = new BeforeSelectEventArgs(next);
            OnBeforeSelect(e);
            if (e.Cancel) return;
            SelectedNodes.Clear();
            foreach (var n in next) SelectedNodes.Add(n);
            OnAfterSelect(new SelectEventArgs(new SelectedNodesCollection(SelectedNodes)));
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            if (!(e.Node?.Tag is UltraTreeNode node)) return;
            ActiveNode = node;
            if (!SelectedNodes.Contains(node) || SelectedNodes.Count > 1) SelectNode(node, false);
        }
        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);
            if (_settingCheck || !(e.Node?.Tag is UltraTreeNode node)) return;
            node.CheckedState = e.Node.Checked ? CheckState.Checked : CheckState.Unchecked;
        }
        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            base.OnBeforeExpand(e);
            if (e.Node?.Tag is UltraTreeNode node && !node.Expanded) { node.Expanded = true; e.Cancel = !node.Expanded; }
        }
        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            base.OnBeforeCollapse(e);
            if (e.Node?.Tag is UltraTreeNode node && node.Expanded) { node.Expanded = false; e.Cancel = node.Expanded; }
        }
        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            SelectionDragStart?.Invoke(this, EventArgs.Empty);
        }
    }


}
