// Stand-in for the outside grid-toolkit library (Infragistics.Win.Misc tile panel; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>
    /// Imitates the library's tile panel with ordinary panels. Each tile is a bordered panel with a
    /// caption label, a close button and one docked control. The tiles collection keeps its list
    /// and the panel's child controls in step, and re-runs the panel's layout on each change. That
    /// layout gives large tiles two thirds of the area, or all of it when no other tiles are
    /// visible, and lays the rest out in a grid of about the square root of their count in columns.
    /// </summary>
    public enum TileState { Normal, Large, Minimized }
    public enum TileHeaderButtonType { Close, StateChange, Maximize, Minimize }
    /// <summary>A button in a tile's header (close, state change).</summary>
    public class TileHeaderButtonUIElement : ButtonUIElementBase
    {
        public TileHeaderButtonUIElement(UIElement parent, TileHeaderButtonType type) : base(parent) { HeaderButtonType = type; }
        public TileHeaderButtonType HeaderButtonType { get; }
        public bool IsPressed { get; internal set; }
    }
    public enum LargeTilePosition { Default, Top, Bottom, Left, Right, Middle }
    public enum TileOrientation { Default, Horizontal, Vertical }
    public enum TilePanelView { Default, Tiles, Large }
    public class TileSettings
    {
        public Appearance HeaderAppearance { get; set; } = new Appearance();
        public DefaultableBoolean ShowCloseButton { get; set; }
        public DefaultableBoolean ShowStateChangeButton { get; set; }
        public DefaultableBoolean AllowDrag { get; set; }
    }
    public class TileStateChangedEventArgs : EventArgs
    {
        public TileStateChangedEventArgs(UltraTile tile, TileState oldState) { Tile = tile; OldState = oldState; }
        public UltraTile Tile { get; }
        public TileState OldState { get; }
    }
    public delegate void TileStateChangedEventHandler(object sender, TileStateChangedEventArgs e);

    /// <summary>One tile: a captioned frame around a control.</summary>
    public class UltraTile : Panel
    {
        private readonly Label _header = new Label { Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleLeft, BackColor = SystemColors.GradientInactiveCaption };
        private Control _control;
        private TileState _state;
        private readonly Button _close = new Button { Text = "×", Dock = DockStyle.Right, Width = 20, FlatStyle = FlatStyle.Flat, Visible = false, TabStop = false };
        public UltraTile()
        {
            Controls.Add(_header); _header.Controls.Add(_close); BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _close.Click += (s, e) => CloseClicked();
        }
        protected override void OnLayout(LayoutEventArgs levent) { _close.Visible = Settings.ShowCloseButton == DefaultableBoolean.True || (Owner?.TileSettings.ShowCloseButton == DefaultableBoolean.True); base.OnLayout(levent); }
        /// <summary>A pressed close button goes through the panel's creation filter as a pressed header-button element.</summary>
        private void CloseClicked()
        {
            var main = new SimpleControlUIElement(this) { Rect = ClientRectangle };
            var el = new TileHeaderButtonUIElement(main, TileHeaderButtonType.Close) { IsPressed = true, Rect = _close.Bounds };
            main.ChildElements.Add(el);
            var cf = Owner?.CreationFilter;
            if (cf != null) { cf.BeforeCreateChildElements(el); cf.AfterCreateChildElements(el); }
            else Owner?.Tiles.Remove(this);
        }
        public string Caption { get => _header.Text; set => _header.Text = value; }
        public Control Control { get => _control; set { if (_control != null) Controls.Remove(_control); _control = value; if (value != null) { value.Dock = DockStyle.Fill; Controls.Add(value); value.BringToFront(); } } }
        public UltraTilePanel Owner { get; internal set; }
        public TileSettings Settings { get; } = new TileSettings();
        public TileState State => _state;
        public event TileStateChangedEventHandler StateChanged;
        public void SetState(TileState state, bool animate) => SetState(state);
        /// <summary>
        /// Only the tile's own StateChanged is raised here, unlike the library, which also raises
        /// the panel's TileStateChanged for the change.
        /// </summary>
        public void SetState(TileState state) { if (_state == state) return; var old = _state; _state = state; StateChanged?.Invoke(this, new TileStateChangedEventArgs(this, old)); Owner?.PerformLayout(); }
    }

    public class TilesCollection : IEnumerable<UltraTile>, IEnumerable
    {
        private readonly List<UltraTile> _list = new List<UltraTile>();
        private readonly UltraTilePanel _panel;
        internal TilesCollection(UltraTilePanel panel) { _panel = panel; }
        public int Count => _list.Count;
        public UltraTile this[int index] => _list[index];
        public UltraTile Add(UltraTile tile) { tile.Owner = _panel; _list.Add(tile); _panel.Controls.Add(tile); _panel.PerformLayout(); return tile; }
        public void AddRange(UltraTile[] tiles) { foreach (var t in tiles) Add(t); }
        public void Remove(UltraTile tile) { _list.Remove(tile); _panel.Controls.Remove(tile); _panel.PerformLayout(); }
        public void Clear() { foreach (var t in _list) _panel.Controls.Remove(t); _list.Clear(); _panel.PerformLayout(); }
        public bool Contains(UltraTile tile) => _list.Contains(tile);
        public IEnumerator<UltraTile> GetEnumerator() => _list.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Arranges tiles in a grid; large tiles take the position set by LargeTilePosition.</summary>
    public class UltraTilePanel : Panel, IUltraControl, ISupportInitialize
    {
        public virtual void BeginInit() { }
        public virtual void EndInit() { }
        public UltraTilePanel() { Tiles = new TilesCollection(this); }
        [Browsable(false)] public IUIElementDrawFilter DrawFilter { get; set; }
        [Browsable(false)] public IUIElementCreationFilter CreationFilter { get; set; }
        public TilesCollection Tiles { get; }
        public TileSettings TileSettings { get; } = new TileSettings();
        public Size MinimumTileSize { get; set; } = new Size(100, 80);
        public int MaximumRows { get; set; }
        public int MaximumColumns { get; set; }
        public int MaximumVisibleLargeTiles { get; set; } = 1;
        public LargeTilePosition LargeTilePosition { get; set; }
        public TileOrientation LargeTileOrientation { get; set; }
        public Size NormalModeDimensions { get; set; }
        public TilePanelView View { get; set; }
        public bool AnimationsEnabled { get; set; }
        public object DataSource { get; set; }
        public event Infragistics.Win.PropertyChangedEventHandler PropertyChanged;
        public event TileStateChangedEventHandler TileStateChanged;
        protected virtual void OnPropertyChanged(Infragistics.Win.PropertyChangedEventArgs e) => PropertyChanged?.Invoke(this, e);
        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            var tiles = Tiles.Where(t => t.Visible).ToList();
            if (tiles.Count == 0) return;
            var large = tiles.Where(t => t.State == TileState.Large).Take(Math.Max(1, MaximumVisibleLargeTiles)).ToList();
            var normal = tiles.Except(large).ToList();
            var area = ClientRectangle;
            if (large.Count > 0)
            {
                var lr = area;
                if (normal.Count > 0)
                    switch (LargeTilePosition)
                    {
                        case LargeTilePosition.Top: lr.Height = area.Height * 2 / 3; area = new Rectangle(area.X, lr.Bottom, area.Width, area.Height - lr.Height); break;
                        case LargeTilePosition.Bottom: lr = new Rectangle(area.X, area.Bottom - area.Height * 2 / 3, area.Width, area.Height * 2 / 3); area.Height -= lr.Height; break;
                        case LargeTilePosition.Right: lr = new Rectangle(area.Right - area.Width * 2 / 3, area.Y, area.Width * 2 / 3, area.Height); area.Width -= lr.Width; break;
                        default: lr.Width = area.Width * 2 / 3; area = new Rectangle(lr.Right, area.Y, area.Width - lr.Width, area.Height); break;
                    }
                for (int i = 0; i < large.Count; i++) large[i].Bounds = new Rectangle(lr.X, lr.Y + i * lr.Height / large.Count, lr.Width, lr.Height / large.Count);
                if (normal.Count == 0) return;
            }
            int cols = MaximumColumns > 0 ? MaximumColumns : Math.Max(1, (int)Math.Ceiling(Math.Sqrt(normal.Count)));
            int rows = (int)Math.Ceiling(normal.Count / (double)cols);
            if (MaximumRows > 0 && rows > MaximumRows) { rows = MaximumRows; cols = (int)Math.Ceiling(normal.Count / (double)rows); }
            int w = Math.Max(MinimumTileSize.Width, area.Width / cols), h = Math.Max(MinimumTileSize.Height, area.Height / Math.Max(1, rows));
            for (int i = 0; i < normal.Count; i++) normal[i].Bounds = new Rectangle(area.X + (i % cols) * w, area.Y + (i / cols) * h, w, h);
        }
        internal void RaiseTileStateChanged(TileStateChangedEventArgs e) => TileStateChanged?.Invoke(this, e);
    }
}
