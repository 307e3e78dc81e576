// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinGrid; not served by any registry): written from this program's calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Infragistics.Shared;

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>Look and behaviour settings shared by a layout or a band; a band's unset values fall back to the layout's.</summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class UltraGridOverride : SubObjectBase
    {
        private readonly Dictionary<string, Appearance> _apps = new Dictionary<string, Appearance>();
        private AppearanceBase App(string n) { if (!_apps.TryGetValue(n, out var a)) _apps[n] = a = new Appearance(); return a; }
        private void SetApp(string n, AppearanceBase v) { if (v is Appearance a) _apps[n] = a; else _apps.Remove(n); }
        internal AppearanceBase GetAppIfSet(string n) => _apps.TryGetValue(n, out var a) ? a : null;
        public AppearanceBase ActiveCellAppearance { get => App(nameof(ActiveCellAppearance)); set => SetApp(nameof(ActiveCellAppearance), value); }
        public AppearanceBase ActiveRowAppearance { get => App(nameof(ActiveRowAppearance)); set => SetApp(nameof(ActiveRowAppearance), value); }
        public AppearanceBase CardAreaAppearance { get => App(nameof(CardAreaAppearance)); set => SetApp(nameof(CardAreaAppearance), value); }
        public AppearanceBase CardCaptionAppearance { get => App(nameof(CardCaptionAppearance)); set => SetApp(nameof(CardCaptionAppearance), value); }
        public AppearanceBase CellAppearance { get => App(nameof(CellAppearance)); set => SetApp(nameof(CellAppearance), value); }
        public AppearanceBase CellButtonAppearance { get => App(nameof(CellButtonAppearance)); set => SetApp(nameof(CellButtonAppearance), value); }
        public AppearanceBase ExpandedNodeAppearance { get => App(nameof(ExpandedNodeAppearance)); set => SetApp(nameof(ExpandedNodeAppearance), value); }
        public AppearanceBase GroupByRowAppearance { get => App(nameof(GroupByRowAppearance)); set => SetApp(nameof(GroupByRowAppearance), value); }
        public AppearanceBase HeaderAppearance { get => App(nameof(HeaderAppearance)); set => SetApp(nameof(HeaderAppearance), value); }
        public AppearanceBase NodeAppearance { get => App(nameof(NodeAppearance)); set => SetApp(nameof(NodeAppearance), value); }
        public AppearanceBase RowAlternateAppearance { get => App(nameof(RowAlternateAppearance)); set => SetApp(nameof(RowAlternateAppearance), value); }
        public AppearanceBase RowAppearance { get => App(nameof(RowAppearance)); set => SetApp(nameof(RowAppearance), value); }
        public AppearanceBase RowSelectorAppearance { get => App(nameof(RowSelectorAppearance)); set => SetApp(nameof(RowSelectorAppearance), value); }
        public AppearanceBase SelectedRowAppearance { get => App(nameof(SelectedRowAppearance)); set => SetApp(nameof(SelectedRowAppearance), value); }
        public AppearanceBase SelectedCellAppearance { get => App(nameof(SelectedCellAppearance)); set => SetApp(nameof(SelectedCellAppearance), value); }
        public AppearanceBase SummaryFooterAppearance { get => App(nameof(SummaryFooterAppearance)); set => SetApp(nameof(SummaryFooterAppearance), value); }
        public AppearanceBase SummaryValueAppearance { get => App(nameof(SummaryValueAppearance)); set => SetApp(nameof(SummaryValueAppearance), value); }
        public AppearanceBase TemplateAddRowAppearance { get => App(nameof(TemplateAddRowAppearance)); set => SetApp(nameof(TemplateAddRowAppearance), value); }
        public AppearanceBase FilterRowAppearance { get => App(nameof(FilterRowAppearance)); set => SetApp(nameof(FilterRowAppearance), value); }
        public AllowAddNew AllowAddNew { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        public DefaultableBoolean AllowUpdate { get; set; }
        public DefaultableBoolean AllowGroupBy { get; set; }
        public DefaultableBoolean AllowRowFiltering { get; set; }
        public DefaultableBoolean AllowMultiCellOperations { get; set; }
        public AllowColSizing AllowColSizing { get; set; }
        public AllowColMoving AllowColMoving { get; set; }
        public AllowColSwapping AllowColSwapping { get; set; }
        public AllowGroupMoving AllowGroupMoving { get; set; }
        public AllowGroupSwapping AllowGroupSwapping { get; set; }
        public AllowRowSummaries AllowRowSummaries { get; set; }
        public RowLayoutSizing AllowRowLayoutCellSizing { get; set; }
        public UIElementBorderStyle BorderStyleCardArea { get; set; }
        public UIElementBorderStyle BorderStyleCell { get; set; }
        public UIElementBorderStyle BorderStyleHeader { get; set; }
        public UIElementBorderStyle BorderStyleRow { get; set; }
        public UIElementBorderStyle BorderStyleRowSelector { get; set; }
        public UIElementBorderStyle BorderStyleSpecialRowSeparator { get; set; }
        public UIElementBorderStyle BorderStyleSummaryFooter { get; set; }
        public UIElementBorderStyle BorderStyleSummaryFooterCaption { get; set; }
        public UIElementBorderStyle BorderStyleSummaryValue { get; set; }
        public UIElementBorderStyle BorderStyleTemplateAddRow { get; set; }
        public CellClickAction CellClickAction { get; set; }
        public DefaultableBoolean CellMultiLine { get; set; }
        public int CellPadding { get; set; } = -1;
        public ColumnAutoSizeMode ColumnAutoSizeMode { get; set; }
        public ColumnSizingArea ColumnSizingArea { get; set; }
        public int DefaultColWidth { get; set; }
        public int DefaultRowHeight { get; set; }
        public ShowExpansionIndicator ExpansionIndicator { get; set; }
        public ShowExpansionIndicator ShowExpansionIndicator { get => ExpansionIndicator; set => ExpansionIndicator = value; }
        public FixedHeaderIndicator FixedHeaderIndicator { get; set; }
        public DefaultableBoolean GroupByColumnsHidden { get; set; }
        public string GroupByRowDescriptionMask { get; set; }
        public GroupByRowExpansionStyle GroupByRowExpansionStyle { get; set; }
        public int GroupByRowPadding { get; set; }
        public int GroupByRowSpacingAfter { get; set; }
        public int GroupByRowSpacingBefore { get; set; }
        public GroupBySummaryDisplayStyle GroupBySummaryDisplayStyle { get; set; }
        public HeaderClickAction HeaderClickAction { get; set; }
        public HeaderPlacement HeaderPlacement { get; set; }
        public HeaderStyle HeaderStyle { get; set; }
        public int MaxSelectedCells { get; set; }
        public int MaxSelectedRows { get; set; }
        public int MinRowHeight { get; set; }
        public string NullText { get; set; }
        public RowFilterAction RowFilterAction { get; set; }
        public RowFilterMode RowFilterMode { get; set; }
        public DefaultableBoolean RowSelectors { get; set; }
        public RowSelectorHeaderStyle RowSelectorHeaderStyle { get; set; }
        public RowSizing RowSizing { get; set; }
        public RowSizingArea RowSizingArea { get; set; }
        public int RowSizingAutoMaxLines { get; set; }
        public SelectType SelectTypeCell { get; set; }
        public SelectType SelectTypeCol { get; set; }
        public SelectType SelectTypeGroupByRow { get; set; }
        public SelectType SelectTypeRow { get; set; }
        public IComparer SortComparer { get; set; }
        public int SpecialRowSeparatorHeight { get; set; }
        public SpecialRowSeparator SpecialRowSeparator { get; set; }
        public SummaryDisplayAreas SummaryDisplayArea { get; set; } = SummaryDisplayAreas.Default;
        public DefaultableBoolean SummaryFooterCaptionVisible { get; set; }
        public TipStyle TipStyleCell { get; set; }
        public DefaultableBoolean WrapHeaderText { get; set; }
        public ButtonDisplayStyle ButtonStyle { get; set; }
        public SupportDataErrorInfo SupportDataErrorInfo { get; set; }
        public object Sort { get; set; }
    }

    public enum GroupByRowExpansionStyle { Default, ExpansionIndicator, DoubleClick, ExpansionIndicatorAndDoubleClick, Disabled }
    [Flags] public enum SpecialRowSeparator { Default = 0, None = 1, FilterRow = 2, TemplateAddRow = 4, FixedRows = 8, SummaryRow = 16, HeadersFixedRows = 32, BottomSummaryFooter = 64, All = 126 }

    /// <summary>The group-by box above the grid.</summary>
    public class GroupByBox : SubObjectBase
    {
        private Appearance _appearance, _bandLabel, _prompt;
        public bool Hidden { get; set; } = true;
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set => _appearance = value as Appearance; }
        public AppearanceBase BandLabelAppearance { get => _bandLabel ?? (_bandLabel = new Appearance()); set => _bandLabel = value as Appearance; }
        public AppearanceBase PromptAppearance { get => _prompt ?? (_prompt = new Appearance()); set => _prompt = value as Appearance; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public UIElementBorderStyle BandLabelBorderStyle { get; set; }
        public UIElementBorderStyle ButtonBorderStyle { get; set; }
        public string Prompt { get; set; }
        public ShowBandLabels ShowBandLabels { get; set; }
        public ButtonConnectorStyle ButtonConnectorStyle { get; set; }
        public DefaultableBoolean Style { get; set; }
    }
    public enum ButtonConnectorStyle { Default, None, Solid, Dotted }

    public class AddNewBox : SubObjectBase
    {
        public DefaultableBoolean Hidden { get; set; } = DefaultableBoolean.True;
        public string Prompt { get; set; }
    }

    public class RowScrollRegion : SubObjectBase
    {
        internal UltraGridLayout Layout;
        public void ScrollRowIntoView(UltraGridRow row) => Layout?.Grid?.View?.ShowRow(row);
        public void Scroll(RowScrollAction action) => Layout?.Grid?.View?.ScrollBy(action);
        public UltraGridRow FirstRow { get => Layout?.Grid?.View?.FirstDisplayedRow; set { if (value != null) ScrollRowIntoView(value); } }
        public int ScrollPosition { get => Layout?.Grid?.View?.FirstDisplayedScrollingRowIndex ?? 0; set { var v = Layout?.Grid?.View; if (v != null && value >= 0 && value < v.RowCount) v.FirstDisplayedScrollingRowIndex = value; } }
        public VisibleRowsCollection VisibleRows => new VisibleRowsCollection((Layout?.Grid?.View?.DisplayedRows() ?? new UltraGridRow[0]).Select(r => new VisibleRow(r)));
    }
    public class ColScrollRegion : SubObjectBase
    {
        public int Position { get; set; }
        public int Width { get; set; }
        /// <summary>
        /// Both do nothing in this stub, while the library scrolls the column or cell into view.
        /// </summary>
        public void ScrollColIntoView(UltraGridColumn column) { }
        public void ScrollCellIntoView(UltraGridCell cell, RowScrollRegion rsr) { }
    }
    public class RowScrollRegionsCollection : List<RowScrollRegion> { }
    public class ColScrollRegionsCollection : List<ColScrollRegion> { }

    /// <summary>The whole layout of a grid: bands, shared overrides, appearances and the root rows.</summary>
    public class UltraGridLayout : KeyedSubObjectBase
    {
        private Appearance _appearance, _caption;
        public UltraGridBase Grid { get; internal set; }
        public UltraGridLayout() { Bands = new BandsCollection(this); RowScrollRegions.Add(new RowScrollRegion { Layout = this }); ColScrollRegions.Add(new ColScrollRegion()); }
        public BandsCollection Bands { get; }
        public BandsCollection SortedBands => Bands;
        public UltraGridOverride Override { get; } = new UltraGridOverride();
        public AppearancesCollection Appearances { get; } = new AppearancesCollection();
        public ValueListsCollection ValueLists { get; } = new ValueListsCollection();
        public GroupByBox GroupByBox { get; } = new GroupByBox();
        public AddNewBox AddNewBox { get; } = new AddNewBox();
        public AppearanceBase Appearance { get => _appearance ?? (_appearance = new Appearance()); set => _appearance = value as Appearance; }
        public AppearanceBase CaptionAppearance { get => _caption ?? (_caption = new Appearance()); set => _caption = value as Appearance; }
        public DefaultableBoolean CaptionVisible { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public int MaxColScrollRegions { get; set; } = 10;
        public int MaxRowScrollRegions { get; set; } = 10;
        public int MaxBandDepth { get; set; } = 100;
        public ScrollStyle ScrollStyle { get; set; }
        public ScrollBounds ScrollBounds { get; set; }
        public Scrollbars Scrollbars { get; set; }
        public TabNavigation TabNavigation { get; set; }
        public ViewStyle ViewStyle { get; set; }
        public ViewStyleBand ViewStyleBand { get; set; }
        public AutoFitStyle AutoFitStyle { get; set; }
        public RowConnectorStyle RowConnectorStyle { get; set; }
        public LoadStyle LoadStyle { get; set; }
        public bool UseFixedHeaders { get; set; }
        public object EmptyRowSettings { get; set; }
        public RowScrollRegionsCollection RowScrollRegions { get; } = new RowScrollRegionsCollection();
        public ColScrollRegionsCollection ColScrollRegions { get; } = new ColScrollRegionsCollection();
        public RowScrollRegion ActiveRowScrollRegion => RowScrollRegions[0];
        public ColScrollRegion ActiveColScrollRegion => ColScrollRegions[0];
        public RowsCollection Rows => Grid?.Rows;
        public UltraGridUIElement UIElement => Grid?.GridElement;
        public BandsSerializer BandsSerializer => new BandsSerializer(this);
        public void RefreshFilters() => Grid?.RefreshRows(true);
        public void PerformAutoResizeColumns(bool sizeHiddenColumns, PerformAutoSizeType autoSizeType) { foreach (UltraGridBand b in Bands) foreach (UltraGridColumn c in b.Columns) c.PerformAutoResize(autoSizeType); }
        /// <summary>
        /// Reset does nothing in this stub, while the library's Reset returns the layout's
        /// properties to their defaults.
        /// </summary>
        public void Reset() { }
        public void ResetOverride() { }
        public void CopyFrom(UltraGridLayout source) => CopyFrom(source, PropertyCategories.All);
        /// <summary>
        /// This stub's CopyFrom ignores the categories and copies only column layout, for bands and
        /// columns whose keys exist in both layouts. The library copies the chosen categories of
        /// settings.
        /// </summary>
        public void CopyFrom(UltraGridLayout source, PropertyCategories categories)
        {
            if (source == null) return;
            foreach (UltraGridBand sb in source.Bands)
            {
                var b = Bands.Exists(sb.Key) ? Bands[sb.Key] : null;
                if (b == null) continue;
                foreach (UltraGridColumn sc in sb.Columns) if (b.Columns.Exists(sc.Key)) sc.CopyLayoutTo(b.Columns[sc.Key]);
            }
        }
        public void Save(System.IO.Stream stream) => Save(stream, PropertyCategories.All);
        /// <summary>
        /// This stub's Save writes the same XML as SaveAsXml and ignores the categories. Only band
        /// and column keys, hidden, width, visible position and sort indicator are kept. In the
        /// library, Save writes a binary format and the categories limit what is saved.
        /// </summary>
        public void Save(System.IO.Stream stream, PropertyCategories categories) => LayoutSerializer.Save(this, stream);
        public void SaveAsXml(System.IO.Stream stream) => LayoutSerializer.Save(this, stream);
        public void SaveAsXml(System.IO.Stream stream, PropertyCategories categories) => LayoutSerializer.Save(this, stream);
        public void SaveAsXml(string fileName) { using (var f = System.IO.File.Create(fileName)) SaveAsXml(f); }
        public void Load(System.IO.Stream stream) => LayoutSerializer.Load(this, stream);
        public void Load(System.IO.Stream stream, PropertyCategories categories) => LayoutSerializer.Load(this, stream);
        public void LoadFromXml(System.IO.Stream stream) => LayoutSerializer.Load(this, stream);
        public void LoadFromXml(System.IO.Stream stream, PropertyCategories categories) => LayoutSerializer.Load(this, stream);
        public void LoadFromXml(string fileName) { using (var f = System.IO.File.OpenRead(fileName)) LoadFromXml(f); }
        /// <summary>
        /// This stub's Clone returns a new default layout and copies nothing, unlike the library,
        /// whose Clone copies this layout's settings.
        /// </summary>
        public UltraGridLayout Clone() { var l = new UltraGridLayout(); return l; }
        public UltraGridLayout Clone(PropertyCategories categories) => Clone();
    }

    public enum LoadStyle { PreloadRows, LoadOnDemand }
    [Flags] public enum PropertyCategories { None = 0, AppearanceCollection = 1, Bands = 2, ColScrollRegions = 4, General = 8, Groups = 16, RowScrollRegions = 32, SortedColumns = 64, Summaries = 128, ColumnFilters = 256, ValueLists = 512, UnboundColumns = 1024, All = 2047 }

    /// <summary>Saves and loads column layout (order, width, hidden, sort) as XML.</summary>
    internal static class LayoutSerializer
    {
        public static void Save(UltraGridLayout layout, System.IO.Stream stream)
        {
            var root = new System.Xml.Linq.XElement("Layout");
            foreach (UltraGridBand b in layout.Bands)
            {
                var be = new System.Xml.Linq.XElement("Band", new System.Xml.Linq.XAttribute("Key", b.Key ?? ""));
                foreach (UltraGridColumn c in b.Columns)
                    be.Add(new System.Xml.Linq.XElement("Column", new System.Xml.Linq.XAttribute("Key", c.Key), new System.Xml.Linq.XAttribute("Hidden", c.Hidden),
                        new System.Xml.Linq.XAttribute("Width", c.Width), new System.Xml.Linq.XAttribute("Pos", c.Header.VisiblePosition), new System.Xml.Linq.XAttribute("Sort", c.SortIndicator)));
                root.Add(be);
            }
            root.Save(stream);
        }
        public static void Load(UltraGridLayout layout, System.IO.Stream stream)
        {
            var root = System.Xml.Linq.XElement.Load(stream);
            foreach (var be in root.Elements("Band"))
            {
                var key = (string)be.Attribute("Key");
                if (!layout.Bands.Exists(key)) continue;
                var b = layout.Bands[key];
                foreach (var ce in be.Elements("Column"))
                {
                    var ck = (string)ce.Attribute("Key");
                    if (!b.Columns.Exists(ck)) continue;
                    var c = b.Columns[ck];
                    c.Hidden = (bool)ce.Attribute("Hidden"); c.Width = (int)ce.Attribute("Width"); c.Header.VisiblePosition = (int)ce.Attribute("Pos");
                    c.SortIndicator = (SortIndicator)Enum.Parse(typeof(SortIndicator), (string)ce.Attribute("Sort"));
                }
            }
            layout.Grid?.RefreshView();
        }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>Takes the bands a designer declares (with their columns) into the layout; binding keeps them.</summary>
    public class BandsSerializer
    {
        private readonly UltraGridLayout _layout;
        internal BandsSerializer(UltraGridLayout layout) { _layout = layout; }
        public void Add(UltraGridBand band)
        {
            var i = _layout.Bands.IndexOf(band.Key ?? string.Empty);
            if (!string.IsNullOrEmpty(band.Key) && i >= 0) return;
            _layout.Bands.Add(band);
        }
        public void Clear() => _layout.Bands.Clear();
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    /// <summary>A row as shown in a scroll region.</summary>
    public class VisibleRow
    {
        internal VisibleRow(UltraGridRow row) { Row = row; }
        public UltraGridRow Row { get; }
    }
    public class VisibleRowsCollection : System.Collections.ObjectModel.ReadOnlyCollection<VisibleRow>
    {
        internal VisibleRowsCollection(System.Collections.Generic.IEnumerable<VisibleRow> rows) : base(System.Linq.Enumerable.ToList(rows)) { }
    }
}
