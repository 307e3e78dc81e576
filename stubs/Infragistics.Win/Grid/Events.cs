// Stand-in for the outside grid-toolkit library (Infragistics.Win.UltraWinGrid; not served by any registry): written from this program's calls.
using System;
using System.ComponentModel;
using System.Data;

namespace Infragistics.Win.UltraWinGrid
{
    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);
    public class InitializeLayoutEventArgs : EventArgs
    {
        public InitializeLayoutEventArgs(UltraGridLayout layout) { Layout = layout; }
        public UltraGridLayout Layout { get; }
    }
    public delegate void InitializeRowEventHandler(object sender, InitializeRowEventArgs e);
    public class InitializeRowEventArgs : EventArgs
    {
        public InitializeRowEventArgs(UltraGridRow row, bool reInitialize) { Row = row; ReInitialize = reInitialize; }
        public UltraGridRow Row { get; }
        public bool ReInitialize { get; }
        public bool IsReInitialize(RowPropertyCategories categories) => ReInitialize;
    }
    public delegate void InitializeGroupByRowEventHandler(object sender, InitializeGroupByRowEventArgs e);
    public class InitializeGroupByRowEventArgs : EventArgs
    {
        public InitializeGroupByRowEventArgs(UltraGridGroupByRow row, bool reInitialize) { Row = row; ReInitialize = reInitialize; }
        public UltraGridGroupByRow Row { get; }
        public bool ReInitialize { get; }
    }
    public delegate void CellEventHandler(object sender, CellEventArgs e);
    public class CellEventArgs : EventArgs
    {
        public CellEventArgs(UltraGridCell cell) { Cell = cell; }
        public UltraGridCell Cell { get; }
    }
    public delegate void CancelableCellEventHandler(object sender, CancelableCellEventArgs e);
    public class CancelableCellEventArgs : CancelEventArgs
    {
        public CancelableCellEventArgs(UltraGridCell cell) { Cell = cell; }
        public UltraGridCell Cell { get; }
    }
    public delegate void ClickCellEventHandler(object sender, ClickCellEventArgs e);
    public class ClickCellEventArgs : CellEventArgs { public ClickCellEventArgs(UltraGridCell cell) : base(cell) { } }
    public delegate void DoubleClickCellEventHandler(object sender, DoubleClickCellEventArgs e);
    public class DoubleClickCellEventArgs : CellEventArgs { public DoubleClickCellEventArgs(UltraGridCell cell) : base(cell) { } }
    public delegate void BeforeCellUpdateEventHandler(object sender, BeforeCellUpdateEventArgs e);
    public class BeforeCellUpdateEventArgs : CancelableCellEventArgs
    {
        public BeforeCellUpdateEventArgs(UltraGridCell cell, object newValue) : base(cell) { NewValue = newValue; }
        public object NewValue { get; }
    }
    public delegate void CellDataErrorEventHandler(object sender, CellDataErrorEventArgs e);
    public class CellDataErrorEventArgs : EventArgs
    {
        public bool RaiseErrorEvent { get; set; } = true;
        public bool RestoreOriginalValue { get; set; } = true;
        public bool StayInEditMode { get; set; }
        /// <summary>
        /// ForceExit has no setter and no constructor sets it, so it is always false in this stub,
        /// unlike the library, where it reports whether leaving edit mode is being forced.
        /// </summary>
        public bool ForceExit { get; }
    }
    public delegate void RowEventHandler(object sender, RowEventArgs e);
    public class RowEventArgs : EventArgs
    {
        public RowEventArgs(UltraGridRow row) { Row = row; }
        public UltraGridRow Row { get; }
    }
    public delegate void CancelableRowEventHandler(object sender, CancelableRowEventArgs e);
    public class CancelableRowEventArgs : CancelEventArgs
    {
        public CancelableRowEventArgs(UltraGridRow row) { Row = row; }
        public UltraGridRow Row { get; }
    }
    public delegate void DoubleClickRowEventHandler(object sender, DoubleClickRowEventArgs e);
    public class DoubleClickRowEventArgs : EventArgs
    {
        public DoubleClickRowEventArgs(UltraGridRow row, RowArea rowArea) { Row = row; RowArea = rowArea; }
        public UltraGridRow Row { get; }
        public RowArea RowArea { get; }
    }
    public enum RowArea { Cell, RowSelectorArea, RowSelector, PreviewArea, Other }
    public delegate void BeforeRowsDeletedEventHandler(object sender, BeforeRowsDeletedEventArgs e);
    public class BeforeRowsDeletedEventArgs : CancelEventArgs
    {
        public BeforeRowsDeletedEventArgs(UltraGridRow[] rows, bool displayPromptMsg) { Rows = rows; DisplayPromptMsg = displayPromptMsg; }
        public UltraGridRow[] Rows { get; }
        public bool DisplayPromptMsg { get; set; }
    }
    public delegate void AfterSelectChangeEventHandler(object sender, AfterSelectChangeEventArgs e);
    public class AfterSelectChangeEventArgs : EventArgs
    {
        public AfterSelectChangeEventArgs(Type type) { Type = type; }
        public Type Type { get; }
    }
    public delegate void BeforeSelectChangeEventHandler(object sender, BeforeSelectChangeEventArgs e);
    public class BeforeSelectChangeEventArgs : CancelEventArgs
    {
        public BeforeSelectChangeEventArgs(Type type, Selected newSelections) { Type = type; NewSelections = newSelections; }
        public Type Type { get; }
        public Selected NewSelections { get; }
    }
    public delegate void BeforeExitEditModeEventHandler(object sender, BeforeExitEditModeEventArgs e);
    public class BeforeExitEditModeEventArgs : CancelEventArgs
    {
        public BeforeExitEditModeEventArgs(bool forceExit, bool cancellingEditOperation) { ForceExit = forceExit; CancellingEditOperation = cancellingEditOperation; }
        public bool ForceExit { get; }
        public bool CancellingEditOperation { get; }
    }
    public delegate void BandEventHandler(object sender, BandEventArgs e);
    public class BandEventArgs : EventArgs
    {
        public BandEventArgs(UltraGridBand band) { Band = band; }
        public UltraGridBand Band { get; }
    }
    public delegate void BeforeSortChangeEventHandler(object sender, BeforeSortChangeEventArgs e);
    public class BeforeSortChangeEventArgs : CancelEventArgs
    {
        public BeforeSortChangeEventArgs(UltraGridBand band, SortedColumnsCollection sortedColumns) { Band = band; SortedColumns = sortedColumns; }
        public UltraGridBand Band { get; }
        public SortedColumnsCollection SortedColumns { get; }
        public bool ProcessMode { get; set; }
    }
    public delegate void ErrorEventHandler(object sender, ErrorEventArgs e);
    public class ErrorEventArgs : CancelEventArgs
    {
        public ErrorEventArgs(string errorText, ErrorType errorType, Exception exception) { ErrorText = errorText; ErrorType = errorType; Exception = exception; DataErrorInfo = new DataErrorInfo(exception); }
        public string ErrorText { get; set; }
        public ErrorType ErrorType { get; }
        public Exception Exception { get; }
        public DataErrorInfo DataErrorInfo { get; }
        /// <summary>
        /// MaskErrorInfo is never assigned here, so it stays null even for mask errors, unlike the
        /// library, which supplies it when the error type is Mask.
        /// </summary>
        public MaskErrorInfo MaskErrorInfo { get; }
    }
    public enum ErrorType { Generic, Data, Mask, Printing, Export }
    public class DataErrorInfo
    {
        internal DataErrorInfo(Exception e) { Exception = e; }
        public Exception Exception { get; }
        public UltraGridCell Cell { get; internal set; }
        public UltraGridRow Row { get; internal set; }
        public object InvalidValue { get; internal set; }
        public DataErrorSource Source { get; internal set; }
    }
    public enum DataErrorSource { Unspecified, Cell, CellUpdate, RowUpdate, RowAdd, RowDelete, LoadingGroupByRows }
    public class MaskErrorInfo
    {
        public bool CancelBeep { get; set; }
        public string InvalidText { get; }
        public int StartPosition { get; }
    }
    public delegate void RowSelectedEventHandler(object sender, RowSelectedEventArgs e);
    public class RowSelectedEventArgs : EventArgs
    {
        public RowSelectedEventArgs(UltraGridRow row) { Row = row; }
        public UltraGridRow Row { get; }
    }
    public delegate void InitializePrintPreviewEventHandler(object sender, CancelablePrintPreviewEventArgs e);
    public class CancelablePrintPreviewEventArgs : CancelEventArgs
    {
        public CancelablePrintPreviewEventArgs(UltraGridLayout layout) { PrintLayout = layout; }
        public UltraGridLayout PrintLayout { get; }
        public System.Drawing.Printing.PrintDocument PrintDocument { get; } = new System.Drawing.Printing.PrintDocument();
        public PrintPreviewSettings PrintPreviewSettings { get; } = new PrintPreviewSettings();
        public LogicalPageLayoutInfo DefaultLogicalPageLayoutInfo { get; } = new LogicalPageLayoutInfo();
    }
    public class PrintPreviewSettings { public System.Drawing.Icon DialogIcon { get; set; } public System.Drawing.Size DialogSize { get; set; } public System.Drawing.Point DialogLocation { get; set; } public double Zoom { get; set; } public bool Maximized { get; set; } }
    public class LogicalPageLayoutInfo
    {
        public string PageHeader { get; set; }
        public string PageFooter { get; set; }
        public int PageHeaderHeight { get; set; }
        public int PageFooterHeight { get; set; }
        public int FitWidthToPages { get; set; }
        public ClippingOverride ClippingOverride { get; set; }
        public Appearance PageHeaderAppearance { get; } = new Appearance();
        public Appearance PageFooterAppearance { get; } = new Appearance();
    }
    public delegate void AfterRowFilterChangedEventHandler(object sender, AfterRowFilterChangedEventArgs e);
    public class AfterRowFilterChangedEventArgs : EventArgs
    {
        public AfterRowFilterChangedEventArgs(RowsCollection rows, ColumnFilter filter) { Rows = rows; NewColumnFilter = filter; }
        public RowsCollection Rows { get; }
        public ColumnFilter NewColumnFilter { get; }
    }
    public delegate void FilterRowEventHandler(object sender, FilterRowEventArgs e);
    public class FilterRowEventArgs : EventArgs
    {
        public FilterRowEventArgs(UltraGridRow row, bool rowFilteredOut) { Row = row; RowFilteredOut = rowFilteredOut; }
        public UltraGridRow Row { get; }
        public bool RowFilteredOut { get; set; }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    public delegate void RowScrollRegionEventHandler(object sender, RowScrollRegionEventArgs e);
    public class RowScrollRegionEventArgs : EventArgs
    {
        public RowScrollRegionEventArgs(RowScrollRegion rowScrollRegion) { RowScrollRegion = rowScrollRegion; }
        public RowScrollRegion RowScrollRegion { get; }
    }
    public class BeforeDisplayDataErrorTooltipEventArgs : CancelEventArgs
    {
        public BeforeDisplayDataErrorTooltipEventArgs(UltraGridRow row, UltraGridColumn column, string tooltipText) { Row = row; Column = column; TooltipText = tooltipText; }
        public UltraGridRow Row { get; }
        public UltraGridColumn Column { get; }
        public string TooltipText { get; set; }
    }
}

namespace Infragistics.Win.UltraWinGrid
{
    public enum PosChanged { Moved, Swapped, Sized, HiddenStateChanged }
    public delegate void AfterColPosChangedEventHandler(object sender, AfterColPosChangedEventArgs e);
    public class AfterColPosChangedEventArgs : EventArgs
    {
        public AfterColPosChangedEventArgs(PosChanged posChanged, ColumnHeader[] columnHeaders) { PosChanged = posChanged; ColumnHeaders = columnHeaders; }
        public PosChanged PosChanged { get; }
        public ColumnHeader[] ColumnHeaders { get; }
    }
    /// <summary>
    /// This stub carries no data of its own, unlike the library's version, which exposes the kind
    /// of position change and the affected column headers as AfterColPosChangedEventArgs does.
    /// </summary>
    public class BeforeColPosChangedEventArgs : System.ComponentModel.CancelEventArgs { }
    /// <summary>Turns grid events on and off by id.</summary>
    public class GridEventManager
    {
        private readonly System.Collections.Generic.HashSet<GridEventIds> _off = new System.Collections.Generic.HashSet<GridEventIds>();
        public void SetEnabled(GridEventIds id, bool enabled) { if (enabled) _off.Remove(id); else _off.Add(id); }
        public bool IsEnabled(GridEventIds id) => !_off.Contains(id);
        /// <summary>
        /// Passing false does nothing in this stub, unlike the library, where turning
        /// AllEventsEnabled off suppresses every grid event.
        /// </summary>
        public void AllEventsEnabled(bool enabled) { if (enabled) _off.Clear(); }
        /// <summary>
        /// Always false in this stub, unlike the library, which reports whether the given event is
        /// firing at that moment.
        /// </summary>
        public bool InProgress(GridEventIds id) => false;
    }
    public class UltraGridLayoutsCollection : System.Collections.Generic.List<UltraGridLayout> { }
    public class CheckedListSettings
    {
        public string CheckStateMember { get; set; }
        public EditorWithTextDisplayTextSetting EditorValueSource { get; set; }
        public string ListSeparator { get; set; } = ", ";
    }
    public enum EditorWithTextDisplayTextSetting { Default, CheckedItems }
}
