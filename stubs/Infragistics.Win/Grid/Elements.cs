// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinGrid; not served by any registry): written from this program's calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>The grid's main element; hit-testing asks the grid view which part lies under a point.</summary>
    public class UltraGridUIElement : ControlUIElementBase
    {
        private readonly UltraGridBase _grid;
        public UltraGridUIElement(UltraGridBase grid) : base(grid) { _grid = grid; }
        public UltraGridBase Grid => _grid;
        public UIElement LastElementEntered { get; internal set; }
        /// <summary>
        /// With no View, any point inside the client area gives this element itself; the library
        /// instead searches down through its child elements for the one under the point.
        /// </summary>
        public override UIElement ElementFromPoint(Point point)
        {
            Rect = _grid.ClientRectangle;
            if (!Rect.Contains(point)) return null;
            return _grid.View != null ? _grid.View.HitElement(point, this) : this;
        }
    }
    public class DataAreaUIElement : UIElement { public DataAreaUIElement(UIElement parent) : base(parent) { } }
    public class RowScrollbarUIElement : UIElement { public RowScrollbarUIElement(UIElement parent) : base(parent) { } }
    public class RowUIElementBase : UIElement
    {
        public RowUIElementBase(UIElement parent, UltraGridRow row) : base(parent) { Row = row; PrimaryContext = row; }
        public UltraGridRow Row { get; }
    }
    public class RowUIElement : RowUIElementBase { public RowUIElement(UIElement parent, UltraGridRow row) : base(parent, row) { } }
    public class RowCellAreaUIElement : UIElement { public RowCellAreaUIElement(UIElement parent) : base(parent) { } }
    public class RowSelectorUIElement : UIElement
    {
        public RowSelectorUIElement(UIElement parent) : base(parent) { }
        public UltraGridRow Row => GetContext(typeof(UltraGridRow)) as UltraGridRow;
    }
    public class CellUIElementBase : UIElement
    {
        public CellUIElementBase(UIElement parent, UltraGridCell cell) : base(parent) { Cell = cell; PrimaryContext = cell; }
        public UltraGridCell Cell { get; }
        public UltraGridColumn Column => Cell?.Column;
        public UltraGridRow Row => Cell?.Row;
    }
    public class CellUIElement : CellUIElementBase { public CellUIElement(UIElement parent, UltraGridCell cell) : base(parent, cell) { } }
    public class HeaderUIElement : UIElement
    {
        public HeaderUIElement(UIElement parent, HeaderBase header) : base(parent) { Header = header; PrimaryContext = header; }
        public HeaderBase Header { get; }
        public UltraGridColumn Column => Header?.Column;
    }
    public class ExpansionIndicatorUIElement : UIElement { public ExpansionIndicatorUIElement(UIElement parent) : base(parent) { } }
    public class FixedHeaderIndicatorUIElement : UIElement { public FixedHeaderIndicatorUIElement(UIElement parent) : base(parent) { } }
    public class SortIndicatorUIElement : UIElement { public SortIndicatorUIElement(UIElement parent) : base(parent) { } }
    public class GroupByBoxUIElement : UIElement { public GroupByBoxUIElement(UIElement parent) : base(parent) { } }
    public class GroupByRowUIElement : RowUIElementBase { public GroupByRowUIElement(UIElement parent, UltraGridRow row) : base(parent, row) { } }
    public class SummaryFooterUIElement : UIElement { public SummaryFooterUIElement(UIElement parent) : base(parent) { } }
}
