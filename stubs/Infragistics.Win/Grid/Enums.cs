// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinGrid; not served by any registry): written from this program's calls.
using System;

namespace Infragistics.Win.UltraWinGrid
{
    public enum SelectType { Default, Extended, ExtendedAutoDrag, None, Single, SingleAutoDrag }
    public enum AllowAddNew { Default, FixedAddRowOnTop, No, TemplateOnBottom, Yes }
    public enum HeaderClickAction { Default, ExternalSortMulti, ExternalSortSingle, Select, SortMulti, SortSingle }
    public enum CellClickAction { Default, Edit, EditAndSelectText, RowSelect }
    public enum ScrollBounds { Default, ScrollToFill, ScrollToLastItem }
    public enum ScrollStyle { Default, Immediate }
    public enum ViewStyle { Default, MultiBand, Office2010, SingleBand }
    public enum Nullable { Default, Automatic, Disallow, EmptyString, Nothing, Null }
    public enum AllowColSizing { Default, Free, None, Synchronized }
    public enum TabNavigation { Default, NextCell, NextControl, NextControlOnLastCell }
    public enum RowSizing { Default, AutoFixed, AutoFree, Fixed, Free }
    public enum SupportDataErrorInfo { Default, CellsAndRows, CellsOnly, None, RowsAndCells, RowsOnly }
    public enum RowSizingArea { Default, CellsOnly, EntireRow, RowBordersOnly, RowSelectorsOnly }
    public enum ColumnStyle { Default, Button, CheckBox, DropDown, DropDownList, Edit, EditButton, Image, TriStateCheckBox, URL }
    public enum ViewStyleBand { Default, Horizontal, OutlookGroupBy, Vertical }
    public enum ShowExpansionIndicator { Default, Always, CheckOnDisplay, CheckOnExpand, Never }
    public enum AutoFitStyle { Default, ExtendLastColumn, None, ResizeAllColumns }
    public enum LabelPosition { Default, None }
    public enum UpdateMode { Default, OnCellChange, OnCellChangeOrLostFocus, OnRowChange, OnRowChangeOrLostFocus, OnUpdate }
    public enum RowLayoutSizing { Default, Horizontal, None }
    public enum RowLayoutStyle { Default, ColumnLayout, GroupLayout }
    public enum ColumnAutoSizeMode { Default, AllRowsInBand, VisibleRows }
    public enum AllowRowSummaries { Default, False, True }
    public enum AllowGroupSwapping { Default, NotAllowed }
    public enum AllowGroupMoving { Default, NotAllowed }
    public enum AllowColSwapping { Default, NotAllowed, WithinGroups }
    public enum AllowColMoving { Default, NotAllowed, WithinBand, WithinGroup }
    public enum RowSelectorHeaderStyle { Default, ColumnChooserButton, ColumnChooserButtonFixedSize, SeparateElement }
    public enum UltraGridAction { Default, UndoCell, ToggleRowExpansion, ExpandRow, CollapseRow, AboveCell, AboveRow, ActiveCellFirstQualified, AddNewRow, BelowCell, BelowRow, CancelCellEditMode, CommitRow, CommitRowFromCellUpdate, DeleteRows, DropDown, DropDownCellListSelect, EnterEditMode, ExitEditMode, FirstCellInGrid, FirstCellInRow, FirstRowInGrid, GridEscape, LastCellInGrid, LastCellInRow, LastRowInGrid, NextCell, NextCellByTab, NextCellInBand, NextColInBand, NextRow, NextRowByItem, PageDownCell, PageDownRow, PageUpCell, PageUpRow, PrevCell, PrevCellByTab, PrevCellInBand, PrevRow, PrevRowByItem, ToggleCellSel, ToggleCheckbox, UndoRow }
    public enum RowUpdateCancelAction { Default, RetainDataAndActivation }
    public enum RowFilterAction { Default, DisableFilteredOutRows }
    public enum RowConnectorStyle { Default, None }
    public enum ColumnSizingArea { Default, EntireColumn }
    public enum SummaryPosition { Default, UseSummaryPositionColumn }
    public enum GroupByMode { Default, OutlookDate, Text }
    public enum CellDisplayStyle { Default, FormattedText, PlainText }
    public enum RowFilterMode { Default, AllRowsInBand }
    public enum ClippingOverride { Default, No, Pre10_1Release, Yes }
    public enum FixedHeaderIndicator { Default, Button, InHeader, None }
    public enum HeaderPlacement { Default, FixedOnTop, OncePerRowIsland }
    public enum GroupBySummaryDisplayStyle { Default, SummaryCells }
    public enum TextAlignment { Default, Center, Left, Right }
    public enum ShowBandLabels { Default, None }
    public enum UltraComboStyle { DropDown, DropDownList }
    public enum SiblingRow { First, Last, Next, Previous }
    public enum ChildRow { First, Last }
    public enum RowScrollAction { First, LineDown, LineUp }
    public enum Scrollbars { Horizontal, Vertical }
    public enum SummaryType { Sum, Average, Minimum, Maximum, Count, Custom, Formula }
    public enum SortIndicator { None, Ascending, Descending, Disabled }
    public enum Activation { AllowEdit, ActivateOnly, NoEdit, Disabled }
    public enum PerformAutoSizeType { None, VisibleRows, AllRowsInBand }
    public enum TipStyle { Default, Show, Hide }
    [Flags] public enum RowPropertyCategories { None = 0, Appearance = 1, Actions = 2, All = 3 }
    [Flags] public enum SummaryDisplayAreas { None = 0, Default = 0x100, Top = 0x200, GroupByRowsFooter = 0x400, InGroupByRows = 0x800, RootRowsFootersOnly = 0x1000, Bottom = 1, BottomFixed = 2, HideDataRowFooters = 4, TopFixed = 8 }
    public enum GridEventIds { AfterCellActivate, AfterDataErrorChanged, AfterEnterEditMode, AfterExitEditMode, SelectChange }
    public enum PropertyIds { Fixed, GroupByMode, Header, Hidden, SortedColumnsSize, ViewStyleBand, VisiblePosition, Width }

    public enum RefreshRow { FireInitializeRow, RefireInitializeRow, RefreshDisplay, RepaintRow, ReloadData }
}
