// Stand-in for the outside report engine library (not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DataDynamics.ActiveReports.Toolbar;
using Doc = DataDynamics.ActiveReports.Document;

namespace DataDynamics.ActiveReports.Toolbar
{
    public enum ButtonStyle { Icon, Text, TextAndIcon }

    /// <summary>A tool of the viewer's toolbar; each tool is shown by one ToolStrip item.</summary>
    public class Tool
    {
        private bool _enabled = true, _visible = true;
        private string _toolTip, _caption;
        private int _imageIndex = -1;
        internal ToolStripItem Item;
        internal ToolbarObject Owner;
        public long Id { get; set; }
        internal string Caption { get => _caption; set { _caption = value; Sync(); } }
        public string ToolTip { get => _toolTip; set { _toolTip = value; Sync(); } }
        public bool Enabled { get => _enabled; set { _enabled = value; Sync(); } }
        public bool Visible { get => _visible; set { _visible = value; Sync(); } }
        public int ImageIndex { get => _imageIndex; set { _imageIndex = value; Sync(); } }
        internal virtual ToolStripItem CreateItem() => new ToolStripButton();
        internal ToolStripItem GetItem()
        {
            if (Item == null) { Item = CreateItem(); Item.Click += (s, e) => Owner?.OnClick(this); Sync(); }
            return Item;
        }
        internal virtual void Sync()
        {
            if (Item == null) return;
            Item.Enabled = _enabled;
            Item.Visible = _visible;
            Item.ToolTipText = _toolTip;
            if (Item is ToolStripButton b)
            {
                var images = Owner?.Images;
                b.Image = images != null && _imageIndex >= 0 && _imageIndex < images.Images.Count ? images.Images[_imageIndex] : null;
                b.Text = _caption;
                b.DisplayStyle = b.Image != null && (this as Button)?.ButtonStyle != ButtonStyle.Text ? ToolStripItemDisplayStyle.Image : ToolStripItemDisplayStyle.Text;
            }
        }
    }

    public class Button : Tool
    {
        private ButtonStyle _style;
        public ButtonStyle ButtonStyle { get => _style; set { _style = value; Sync(); } }
    }

    public class Separator : Tool
    {
        public Separator() { Id = -1; }
        internal override ToolStripItem CreateItem() => new ToolStripSeparator();
    }

    /// <summary>A tool that shows a control of the program's own.</summary>
    public class PlaceHolder : Tool
    {
        public Control Control { get; set; }
        internal override ToolStripItem CreateItem() => Control == null ? (ToolStripItem)new ToolStripLabel() : new ToolStripControlHost(Control);
    }

    internal sealed class ComboTool : Tool
    {
        public ToolStripComboBox Combo;
        internal override ToolStripItem CreateItem() => Combo;
    }

    internal sealed class TextTool : Tool
    {
        public ToolStripTextBox Box;
        internal override ToolStripItem CreateItem() => Box;
    }

    public class ToolsCollection : IEnumerable
    {
        private readonly List<Tool> _list = new List<Tool>();
        private readonly ToolbarObject _owner;
        internal ToolsCollection(ToolbarObject owner) { _owner = owner; }
        public int Count => _list.Count;
        public Tool this[int index] => _list[index];
        public void Add(Tool tool) => Insert(_list.Count, tool);
        public void Insert(int index, Tool tool) { tool.Owner = _owner; _list.Insert(index, tool); _owner.Rebuild(); }
        public Tool ToolById(long id) => _list.FirstOrDefault(t => t.Id == id);
        public IEnumerator GetEnumerator() => _list.ToArray().GetEnumerator();
        internal IEnumerable<Tool> All => _list;
    }

    /// <summary>The toolbar of the viewer.</summary>
    public class ToolbarObject
    {
        private readonly ToolStrip _strip;
        internal event Action<Tool> Click;
        internal ToolbarObject(ToolStrip strip) { _strip = strip; Tools = new ToolsCollection(this); }
        public ToolsCollection Tools { get; }
        public ImageList Images { get; } = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
        public bool Visible { get => _strip.Visible; set => _strip.Visible = value; }
        public Font Font { get => _strip.Font; set => _strip.Font = value; }
        public ContextMenu ContextMenu { get => _strip.ContextMenu; set => _strip.ContextMenu = value; }
        internal void OnClick(Tool tool) => Click?.Invoke(tool);
        internal void Rebuild()
        {
            _strip.SuspendLayout();
            _strip.Items.Clear();
            foreach (var t in Tools.All) { _strip.Items.Add(t.GetItem()); t.Sync(); }
            _strip.ResumeLayout();
        }
    }

    public class ToolClickEventArgs : EventArgs
    {
        internal ToolClickEventArgs(Tool tool) { Tool = tool; }
        public Tool Tool { get; }
    }
    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);
}

namespace DataDynamics.ActiveReports.Viewer
{
    public enum ViewType { Normal, Multipage, ContinuousScroll }
    public enum DisplayUnits { Classic, Metric }

    /// <summary>The page area of the viewer: which page, what zoom, which way pages are laid out.</summary>
    public class ReportViewerObject
    {
        private readonly Viewer _viewer;
        private int _currentPage;
        private float _zoom = 1f;
        private ViewType _viewType;
        internal ReportViewerObject(Viewer viewer) { _viewer = viewer; }
        public int CurrentPage
        {
            get => _currentPage;
            set { int count = _viewer.PageCount; _currentPage = count == 0 ? 0 : Math.Max(1, Math.Min(count, value)); _viewer.ShowPage(); }
        }
        /// <summary>1 is 100 %; -1 fits the page width, -2 the whole page.</summary>
        public float Zoom { get => _zoom; set { _zoom = value; _viewer.ShowPage(); } }
        public ViewType ViewType { get => _viewType; set { _viewType = value; _viewer.ShowPage(); } }
        public int PageOffset { get => -_viewer.Pages.AutoScrollPosition.Y; set => _viewer.Pages.AutoScrollPosition = new Point(-_viewer.Pages.AutoScrollPosition.X, Math.Max(0, value)); }
        public int MultiplePageCols { get; set; } = 3;
        public int MultiplePageRows { get; set; } = 2;
        /// <summary>
        /// Nothing in this stub reads UseHyperLinkSettings, RulerVisible, DisplayUnits or
        /// AllowSplitter, so they change nothing on screen, whereas the library's viewer uses them
        /// for its ruler, its units and a split view.
        /// </summary>
        public bool UseHyperLinkSettings { get; set; } = true;
        public bool RulerVisible { get; set; }
        public DisplayUnits DisplayUnits { get; set; }
        public bool AllowSplitter { get; set; } = true;
        public bool MultiplePageMode { get => _viewType == ViewType.Multipage; set => ViewType = value ? ViewType.Multipage : ViewType.Normal; }
        public ContextMenu ContextMenu { get => _viewer.Pages.ContextMenu; set => _viewer.Pages.ContextMenu = value; }
    }

    /// <summary>The table of contents: one node per bookmark of the document.</summary>
    public class TableOfContents : TreeView
    {
        public void Clear() => Nodes.Clear();
    }

    /// <summary>Shows the pages of a Document, with a toolbar and a table of contents.</summary>
    public class Viewer : UserControl
    {
        private const int ZoomToolId = 13, PageToolId = 17;
        private static readonly string[] ZoomTexts = { "25 %", "50 %", "75 %", "100 %", "150 %", "200 %", "400 %", "800 %", "Page Width", "Whole Page" };
        private static readonly float[] ZoomValues = { 0.25f, 0.5f, 0.75f, 1f, 1.5f, 2f, 4f, 8f, -1f, -2f };
        private Doc.Document _document;
        private readonly ToolStripComboBox _zoom = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDown, AutoSize = false, Width = 80 };
        private readonly ToolStripTextBox _page = new ToolStripTextBox { AutoSize = false, Width = 60 };
        internal readonly PagePanel Pages;

        public Viewer()
        {
            var strip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
            Pages = new PagePanel(this) { Dock = DockStyle.Fill };
            TableOfContents = new TableOfContents { Dock = DockStyle.Left, Width = 200, Visible = false, HideSelection = false };
            var splitter = new Splitter { Dock = DockStyle.Left };
            Controls.Add(Pages);
            Controls.Add(splitter);
            Controls.Add(TableOfContents);
            Controls.Add(strip);
            _zoom.Items.AddRange(ZoomTexts);
            _zoom.SelectedIndexChanged += (s, e) => { if (_zoom.SelectedIndex >= 0) ReportViewer.Zoom = ZoomValues[_zoom.SelectedIndex]; };
            _zoom.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter && float.TryParse(_zoom.Text.Replace("%", "").Trim(), NumberStyles.Float, CultureInfo.CurrentCulture, out float z) && z > 0) ReportViewer.Zoom = z / 100f; };
            _page.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter && int.TryParse(_page.Text.Split('/')[0].Trim(), out int p)) ReportViewer.CurrentPage = p; };
            ReportViewer = new ReportViewerObject(this);
            Toolbar = new ToolbarObject(strip);
            Toolbar.Click += OnToolClick;
            TableOfContents.AfterSelect += (s, e) =>
            {
                if (e.Node?.Tag is int page) ReportViewer.CurrentPage = page;
                TableOfContentsAfterSelect?.Invoke(this, e);
            };
            // The standard tools, by id: contents, print, copy, find, single/multiple page, continuous
            // scroll, zoom out/in/value, previous/next page, page number, back, forward, annotations.
            var layout = new long[] { 0, -1, 2, -1, 4, -1, 6, -1, 8, 9, 21, -1, 11, 12, ZoomToolId, -1, 15, 16, PageToolId, -1, 19, 20, -1, 22 };
            var captions = new Dictionary<long, string> { { 0, "Table Of Contents" }, { 2, "Print..." }, { 4, "Copy" }, { 6, "Find" }, { 8, "Single Page" }, { 9, "Multiple Pages" }, { 21, "Continuous Scroll" },
                { 11, "Zoom Out" }, { 12, "Zoom In" }, { 15, "Previous Page" }, { 16, "Next Page" }, { 19, "Backward" }, { 20, "Forward" }, { 22, "Annotations" } };
            foreach (long id in layout)
            {
                Tool tool = id == -1 ? new Separator() : id == ZoomToolId ? new ComboTool { Combo = _zoom, Id = id } : id == PageToolId ? new TextTool { Box = _page, Id = id } : (Tool)new Toolbar.Button { Id = id, Caption = captions[id], ButtonStyle = ButtonStyle.Text };
                Toolbar.Tools.Add(tool);
            }
            _zoom.Text = ZoomTexts[3];
        }

        public ReportViewerObject ReportViewer { get; }
        public ToolbarObject Toolbar { get; }
        public TableOfContents TableOfContents { get; }
        public int TabTitleLength { get; set; } = 30;
        public event ToolClickEventHandler ToolClick;
        public event HyperLinkEventHandler HyperLink;
        public event TreeViewEventHandler TableOfContentsAfterSelect;

        public Doc.Document Document
        {
            get => _document ?? (_document = new Doc.Document());
            set
            {
                _document = value;
                TableOfContents.Nodes.Clear();
                if (value != null) foreach (Doc.Bookmark b in value.Bookmarks) TableOfContents.Nodes.Add(new TreeNode(b.Label) { Tag = b.PageNumber });
                ReportViewer.CurrentPage = 1;
            }
        }

        internal int PageCount => _document?.Pages.Count ?? 0;

        internal void ShowPage()
        {
            _page.Text = PageCount == 0 ? string.Empty : ReportViewer.CurrentPage + "/" + PageCount;
            Pages.UpdateLayout();
        }

        private void OnToolClick(Tool tool)
        {
            var rv = ReportViewer;
            switch (tool.Id)
            {
                case 0: TableOfContents.Visible = !TableOfContents.Visible; break;
                case 2: if (PageCount > 0) Document.Print(true, true, false); break;
                case 4: if (PageCount > 0) Clipboard.SetText(string.Join(Environment.NewLine, Document.Pages[Math.Max(0, rv.CurrentPage - 1)].Texts().Select(t => t.Text))); break;
                case 6: Find(); break;
                case 8: rv.ViewType = ViewType.Normal; break;
                case 9: rv.ViewType = ViewType.Multipage; break;
                case 21: rv.ViewType = ViewType.ContinuousScroll; break;
                case 11: rv.Zoom = Math.Max(0.1f, Pages.EffectiveZoom / 1.25f); break;
                case 12: rv.Zoom = Math.Min(8f, Pages.EffectiveZoom * 1.25f); break;
                case 15: rv.CurrentPage--; break;
                case 16: rv.CurrentPage++; break;
            }
            // Backward, Forward and Annotations (ids 19, 20 and 22) have no case above and only
            // raise ToolClick here, while the library's viewer moves through its navigation
            // history and offers annotation tools for them.
            ToolClick?.Invoke(this, new ToolClickEventArgs(tool));
        }

        /// <summary>
        /// This stub asks once for the text and jumps to the first page that holds it. It searches
        /// from the page after the current one and wraps round, so the current page is checked
        /// last. It does not mark where the text is, whereas the library's find highlights each
        /// match.
        /// </summary>
        private void Find()
        {
            string text;
            using (var form = new Form { Text = "Find", FormBorderStyle = FormBorderStyle.FixedDialog, ClientSize = new Size(300, 60), StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false })
            {
                var box = new System.Windows.Forms.TextBox { Left = 8, Top = 8, Width = 284 };
                var ok = new System.Windows.Forms.Button { Text = "Find Next", DialogResult = DialogResult.OK, Left = 212, Top = 32 };
                form.Controls.Add(box); form.Controls.Add(ok); form.AcceptButton = ok;
                if (form.ShowDialog(this) != DialogResult.OK) return;
                text = box.Text;
            }
            if (string.IsNullOrEmpty(text)) return;
            for (int i = 0; i < PageCount; i++)
            {
                int p = (ReportViewer.CurrentPage + i) % PageCount;
                if (Document.Pages[p].Texts().Any(t => t.Text.IndexOf(text, StringComparison.CurrentCultureIgnoreCase) >= 0)) { ReportViewer.CurrentPage = p + 1; return; }
            }
        }

        internal void OnHyperLink(string link, MouseButtons button) => HyperLink?.Invoke(this, new HyperLinkEventArgs(link, button));

        /// <summary>Draws the pages of the document at the viewer's zoom.</summary>
        internal sealed class PagePanel : Panel
        {
            private const float Dpi = 96f, Gap = 10f;
            private readonly Viewer _v;
            public PagePanel(Viewer v) { _v = v; AutoScroll = true; BackColor = SystemColors.AppWorkspace; DoubleBuffered = true; ResizeRedraw = true; }

            public float EffectiveZoom
            {
                get
                {
                    float z = _v.ReportViewer.Zoom;
                    if (z > 0 || _v.PageCount == 0) return z > 0 ? z : 1f;
                    var p = _v.Document.Pages[0];
                    float fitW = (ClientSize.Width - 2 * Gap) / (p.Width * Dpi), fitH = (ClientSize.Height - 2 * Gap) / (p.Height * Dpi);
                    return Math.Max(0.05f, z == -1f ? fitW : Math.Min(fitW, fitH));
                }
            }

            private IEnumerable<(int Index, RectangleF Rect)> Layout()
            {
                if (_v.PageCount == 0) yield break;
                float z = EffectiveZoom;
                var rv = _v.ReportViewer;
                int first = rv.ViewType == ViewType.ContinuousScroll ? 0 : Math.Max(0, rv.CurrentPage - 1);
                int count = rv.ViewType == ViewType.ContinuousScroll ? _v.PageCount : rv.ViewType == ViewType.Multipage ? rv.MultiplePageCols * rv.MultiplePageRows : 1;
                int cols = rv.ViewType == ViewType.Multipage ? rv.MultiplePageCols : 1;
                float x = Gap, y = Gap, rowH = 0;
                for (int i = first, n = 0; i < _v.PageCount && n < count; i++, n++)
                {
                    var p = _v.Document.Pages[i];
                    var r = new RectangleF(x, y, p.Width * Dpi * z, p.Height * Dpi * z);
                    yield return (i, r);
                    rowH = Math.Max(rowH, r.Height);
                    if ((n + 1) % cols == 0) { x = Gap; y += rowH + Gap; rowH = 0; } else x += r.Width + Gap;
                }
            }

            public void UpdateLayout()
            {
                var all = Layout().ToList();
                AutoScrollMinSize = all.Count == 0 ? Size.Empty : new Size((int)(all.Max(a => a.Rect.Right) + Gap), (int)(all.Max(a => a.Rect.Bottom) + Gap));
                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                var off = AutoScrollPosition;
                foreach (var (index, rect) in Layout())
                {
                    var r = new RectangleF(rect.X + off.X, rect.Y + off.Y, rect.Width, rect.Height);
                    if (!r.IntersectsWith(e.ClipRectangle)) continue;
                    e.Graphics.FillRectangle(Brushes.Gray, r.X + 3, r.Y + 3, r.Width, r.Height);
                    _v.Document.Pages[index].Draw(e.Graphics, r);
                    e.Graphics.DrawRectangle(Pens.Black, r.X, r.Y, r.Width, r.Height);
                }
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                var off = AutoScrollPosition;
                foreach (var (index, rect) in Layout())
                {
                    var r = new RectangleF(rect.X + off.X, rect.Y + off.Y, rect.Width, rect.Height);
                    if (!r.Contains(e.Location)) continue;
                    var page = _v.Document.Pages[index];
                    string link = page.HyperLinkAt(new PointF((e.X - r.X) / r.Width * page.Width, (e.Y - r.Y) / r.Height * page.Height));
                    if (link != null) _v.OnHyperLink(link, e.Button);
                }
            }
        }
    }
}
