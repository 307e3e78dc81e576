/*
 * Binds an Infragistics grid to an IDataPager through an UltraDataSource whose rows hold no data
 * of their own: the grid asks for each cell through CellDataRequested, and the controller fetches
 * that record from the pager by its 1-based position. The constructor hooks the grid's events,
 * then Initialize must run to attach the pager and descriptors and build the data source. Header
 * clicks become external sorts: UpdateSortOrder rebuilds the shared SortedColumns list, empties
 * the rows and hands ORDER BY names to the pager. When the pager raises IndexBuilt, the row count
 * is reset to TotalRecords and cached cells are reloaded. Disposing the grid disposes the pager.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using System.Reflection; 
using System.Data; 
using JetBrains.Annotations; 
using TelveTro.Common.Model.Controls; 
using TelveTro.Common.Models; 
using Infragistics.Shared; 
using Infragistics.Win; 
using Infragistics.Win.UltraWinGrid; 
using Infragistics.Win.UltraWinDataSource; 
using Infragistics.Win.UltraWinToolbars; 
using TelveTro.Common.Controls.Grid; 
using TelveTro.Common.DataService.DataPaging; 
using TelveTro.Common.Settings.Client; 

namespace TelveTro.Common.Controls 
{ 
    public class GridControllerCachedWithDataPager : IDisposable
    { 
        /// <summary>
        /// Called from OnCellDataRequested with the grid row and its DataRow; the DataRow is null
        /// when the pager's record is neither a DataRow nor a DataRowView.
        /// </summary>
        public delegate void ConfigureGridRowFunc(UltraGridRow gridRow, DataRow dataRow); 

        [CLSCompliant(false)] 
        protected UltraGrid _grid;

        [CLSCompliant(false)] 
        protected IDataPager _dataPager;

        [CLSCompliant(false)] 
        protected UltraDataSource _ultraDataSource;

        /// <summary>
        /// Built in Initialize and null before it, which OnCellDataRequested checks before using
        /// it.
        /// </summary>
        private Dictionary<string, GridColumnDescriptor.CustomCellDataFunc> _mapOfCustomCellDataFuncs;
        private bool _includeAddRow; 
        private string _defaultColumnToSortOn; 
        private bool _defaultColumnSortDescending; 
        [CLSCompliant(false)] 
        protected string _userDefinedTopBandName = string.Empty;
        private bool _alreadyDisposed; 
        /// <summary>
        /// Index of the last row handed to ConfigureGridRow; -1 means none, and
        /// DataPager_IndexBuilt resets it so the first row after a rebuild is configured again.
        /// </summary>
        private int _lastConfiguredRow = -1; 
        /// <summary>
        /// When true, InitializeUltraDataSource switches header clicks to ExternalSortSingle unless
        /// an external sort style is already set.
        /// </summary>
        private readonly bool _forceExternalSort;
        /// <summary>
        /// Order matters: entries are turned into ORDER BY terms in this order, so earlier columns
        /// take precedence.
        /// </summary>
        private readonly List<KeyValuePair<string, SortedColumnDescription>> _sortedColumns = new List<KeyValuePair<string, SortedColumnDescription>>();

        /// <summary>
        /// Sorting is done by the pager, so a NaturalOrderGrid's own sort is switched off and the
        /// grid loads rows on demand.
        /// </summary>
        public GridControllerCachedWithDataPager(UltraGrid grid, bool forceExternalSort = true) { 
            _forceExternalSort = forceExternalSort; 
            _grid = grid;

            NaturalOrderGrid naturalGrid = _grid as NaturalOrderGrid; 
            if (naturalGrid != null) { 
                naturalGrid.UseNaturalOrderSort = false; 
            } 

            _grid.DisplayLayout.LoadStyle = LoadStyle.LoadOnDemand; 
            _grid.BeforeSortChange += Grid_BeforeSortChange; 
            _grid.AfterSortChange += Grid_AfterSortChange; 
            _grid.AfterRowRegionScroll += Grid_AfterRowRegionScroll; 
            _grid.Disposed += Grid_Disposed; 

            CommonPreferenceGrid commonGrid = _grid as CommonPreferenceGrid; 
            if (commonGrid != null) { 
                commonGrid.GridSettingsRestoring += CommonGrid_GridSettingsRestoring; 
                commonGrid.GridSettingsRestored += CommonGrid_GridSettingsRestored; 
            } 
        } 

        /// <summary>
        /// Raised at the end of CommonVirtualGrid_InitializeLayout, after the descriptors have been
        /// applied, so handlers can override those settings; not raised when ColumnDescriptors is
        /// null.
        /// </summary>
        public event InitializeLayoutEventHandler InitializeLayout; 

        /// <summary>
        /// Handlers are attached straight to the grid, so Dispose does not detach them.
        /// </summary>
        public event InitializeRowEventHandler InitializeRow { 
            add { _grid.InitializeRow += value; } 
            remove { _grid.InitializeRow -= value; } 
        } 

        public event EventHandler GridSettingsChanged; 

        /// <summary>
        /// Chooses when sort order is applied. When true, it is applied while settings are still
        /// restoring, Initialize pushes it to the pager at once, and UpdateSortOrder(band) neither
        /// empties rows nor calls the pager. When false, it is applied after restoring.
        /// </summary>
        public bool ForceCodeToRunImmediately { get; set; } 
        public ConfigureGridRowFunc ConfigureGridRow { get; set; } 

        public IDataPager IDataPager { 
            get { return _dataPager; } 
            // Moves the IndexBuilt subscription from the old pager to the new one, so only the
            // current pager drives row-count updates.
            protected set { 
                if (_dataPager != null) { 
                    _dataPager.IndexBuilt -= DataPager_IndexBuilt; 
                } 
                _dataPager = value; 
                if (_dataPager != null) { 
                    _dataPager.IndexBuilt += DataPager_IndexBuilt; 
                } 
                OnIDataPagerChanged(); 
            } 
        } 

        [CanBeNull] 
        public GridColumnDescriptor[] ColumnDescriptors { get; private set; }

        /// <summary>
        /// Example: SortedColumns holding Name ascending and Date descending yields { "Name", "Date
        /// DESC" }.
        /// </summary>
        public virtual string[] OrderByColumnNames { 
            get { 
                var values = new List<string>(); 
                foreach (var sortedColumn in SortedColumns) { 
                    if (sortedColumn.Value.SortDirection == SortDirection.Descending) { 
                        values.Add(StringFormatter.Format("{0} DESC", sortedColumn.Value.ColumnName)); 
                    } else { 
                        values.Add(sortedColumn.Value.ColumnName); 
                    } 
                } 
                return values.ToArray(); 
            } 
        } 

        public Settings.IGridSettings GridSettings { 
            get { 
                var gridAsCommonGridPreference = _grid as CommonPreferenceGrid; 
                // Null when the grid is not a CommonPreferenceGrid.
                if (gridAsCommonGridPreference != null) return gridAsCommonGridPreference.GridSettings; 
                return null; 
            } 
        }

        /// <summary>
        /// The pager is set first so IndexBuilt is already hooked, and the descriptors are stored
        /// before InitializeUltraDataSource reads them. The descriptor array is enumerated here, so
        /// it must not be null.
        /// </summary>
        public void Initialize(IDataPager dataPager, string tableName, GridColumnDescriptor[] commonVirtualGridColumnDescriptors, string defaultColumnToSortOn, bool defaultColumnSortDescending) { 
            IDataPager = dataPager; 
            ColumnDescriptors = commonVirtualGridColumnDescriptors; 
            _defaultColumnToSortOn = defaultColumnToSortOn; 
            _defaultColumnSortDescending = defaultColumnSortDescending; 

            _mapOfCustomCellDataFuncs = new Dictionary<string, GridColumnDescriptor.CustomCellDataFunc>(); 
            // Only descriptors with a cell function are mapped; the key is the column name,
            // so two descriptors with the same one leave the later function in place.
            foreach (var commonGridDesciptor in commonVirtualGridColumnDescriptors) { 
                if (commonGridDesciptor.CellDataFunc != null) { 
                    _mapOfCustomCellDataFuncs[commonGridDesciptor.DataColumnDescriptor.ColumnName] = commonGridDesciptor.CellDataFunc; 
                } 
            } 

            InitializeUltraDataSource(tableName); 
            // Pushes whatever SortedColumns holds at this moment, since no sort change has been
            // processed yet for this data source.
            if (_dataPager != null && ForceCodeToRunImmediately) { 
                _dataPager.SetOrderByColumns(OrderByColumnNames); 
            } 
        } 

        protected virtual void OnInitializeLayout(InitializeLayoutEventArgs e) { 
            if (InitializeLayout != null) { 
                InitializeLayout(this, e); 
            } 
        } 

        protected virtual void OnGridSettingsChanged(EventArgs e) { 
            if (GridSettingsChanged != null) { 
                GridSettingsChanged(this, e); 
            } 
        } 

        /// <summary>
        /// Each call builds a new UltraDataSource. An empty tableName keeps the previous band name.
        /// </summary>
        protected virtual void InitializeUltraDataSource(string tableName) { 
            if (_forceExternalSort && _grid.DisplayLayout.Override.HeaderClickAction != HeaderClickAction.ExternalSortSingle && _grid.DisplayLayout.Override.HeaderClickAction != HeaderClickAction.ExternalSortMulti) { 
                _grid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.ExternalSortSingle; 
            } 

            _ultraDataSource = new UltraDataSource(); 

            if (!string.IsNullOrEmpty(tableName)) { 
                _userDefinedTopBandName = tableName; 
            } 

            PopulateDataSourceColumns(); 

            // With descriptors the grid starts empty and gets its count from OnIndexBuilt; without
            // them the pager's TotalRecords is used at once.
            if (ColumnDescriptors != null) { 
                _ultraDataSource.Rows.SetCount(0); 
            } else { 
                _ultraDataSource.Rows.SetCount(_dataPager.TotalRecords); 
            } 

            _ultraDataSource.CellDataRequested += OnCellDataRequested; 
            // Removing before adding keeps repeated calls from attaching the layout handler twice;
            // it must be attached before DataSource is assigned on the next line.
            _grid.InitializeLayout -= CommonVirtualGrid_InitializeLayout; 
            _grid.InitializeLayout += CommonVirtualGrid_InitializeLayout; 
            _grid.DataSource = _ultraDataSource; 

            CommonAccessGrid accessGrid = _grid as CommonAccessGrid; 
            if (accessGrid != null) 
            { 
                CommonAccessGrid accessgrid = accessGrid; 
                Settings.IGridSettings settings = accessgrid.GridSettings; 
                // Assigns null and then the same settings object again, so the GridSettings setter
                // runs again after the new data source is bound.
                if (settings != null) 
                { 
                    accessgrid.GridSettings = null; 
                    accessgrid.GridSettings = settings; 
                } 
            } 
        }

        /// <summary>
        /// Band columns follow descriptor order with the descriptor's name and type, or else the
        /// pager's Columns pairs of name and type. These names are the keys OnCellDataRequested
        /// looks up.
        /// </summary>
        protected virtual void PopulateDataSourceColumns() { 
            if (ColumnDescriptors != null) { 
                _ultraDataSource.Band.Key = _userDefinedTopBandName; 
                foreach (var col in ColumnDescriptors) { 
                    _ultraDataSource.Band.Columns.Add(col.DataColumnDescriptor.ColumnName, col.DataColumnDescriptor.Type); 
                } 
            } else { 
                _ultraDataSource.Band.Key = _userDefinedTopBandName; 
                foreach (var c in _dataPager.Columns) { 
                    _ultraDataSource.Band.Columns.Add(c.Item1, c.Item2); 
                } 
            } 
        }

        /// <summary>
        /// Only band 0 is handled, and the call is skipped while settings are restoring unless
        /// ForceCodeToRunImmediately is set. The list is built in this order: required sort columns
        /// in descriptor order, then the columns the grid shows as sorted (no duplicates and no
        /// NeverSortColumn), then the default column if nothing else was added, then key-value
        /// columns ascending as tie-breakers. Example: Id is a key value, the user sorts Name
        /// descending, and the result is "Name DESC", "Id".
        /// </summary>
        private void UpdateSortOrder(UltraGridBand band) { 
            CommonPreferenceGrid grid = _grid as CommonPreferenceGrid; 
            if (grid != null && grid.GridSettingsAreRestoring && !ForceCodeToRunImmediately) { 
                return;
            } 

            if (band.Index == 0) { 
                SortedColumns.Clear(); 

                var currentSortedColumns = new List<KeyValuePair<string, SortedColumnDescription>>(); 
                if (ColumnDescriptors != null) { 
                    foreach (var columnDescriptor in ColumnDescriptors) { 
                        string key = columnDescriptor.DataColumnDescriptor.ColumnName; 
                        if (columnDescriptor.RequiredSortColumn) { 
                            SortedColumns.Add(new KeyValuePair<string, SortedColumnDescription>(key, new SortedColumnDescription(band.Columns[key], columnDescriptor.RequiredSortColumnDirection == SortIndicator.Descending ? SortDirection.Descending : SortDirection.Ascending))); 
                        } 
                        else { 
                            // Key-value columns are held back here and appended at the end, so
                            // they break ties and never outrank user or default sorts.
                            if (columnDescriptor.IsKeyValue) { 
                                currentSortedColumns.Add(new KeyValuePair<string, SortedColumnDescription>(key, new SortedColumnDescription(band.Columns[key], SortDirection.Ascending))); 
                            } 
                        } 
                    } 
                } 

                foreach (var column in band.SortedColumns) { 
                    if (!SortedColumns.Select(kvp => kvp.Key).Contains(column.Key)) { 
                        if (ColumnDescriptors == null || !ColumnDescriptors.Any(d => d.DataColumnDescriptor.ColumnName == column.Key && d.NeverSortColumn)) { 
                            SortedColumns.Add(new KeyValuePair<string, SortedColumnDescription>(column.Key, new SortedColumnDescription(column, column.SortIndicator == SortIndicator.Ascending ? SortDirection.Ascending : SortDirection.Descending))); 
                        } 
                    } 
                } 

                // The default applies only when no required or user sort exists and the band has
                // that column; for example, with default Date descending the result is "Date DESC"
                // followed by any key columns.
                if (SortedColumns.Count == 0 && !string.IsNullOrEmpty(_defaultColumnToSortOn) && band.Columns.Exists(_defaultColumnToSortOn)) { 
                    SortedColumns.Add(new KeyValuePair<string, SortedColumnDescription>(_defaultColumnToSortOn, new SortedColumnDescription(band.Columns[_defaultColumnToSortOn], _defaultColumnSortDescending ? SortDirection.Descending : SortDirection.Ascending))); 
                } 

                SortedColumns.AddRange(currentSortedColumns.Where(key => !SortedColumns.Select(kvp => kvp.Key).Contains(key.Key))); 

                // Emptying the rows first stops the grid from asking for cells under the old
                // order. It stays empty until OnIndexBuilt sets the count again when the pager
                // raises IndexBuilt.
                if (!ForceCodeToRunImmediately && _dataPager != null && _grid.Visible) { 
                    _ultraDataSource.Rows.SetCount(0); 
                    _dataPager.SetOrderByColumns(OrderByColumnNames); 
                } 
            } 
        } 

        /// <summary>
        /// Example of the widths: a grid 1000 wide, a 20-pixel row selector and fixed columns of
        /// 100 and 80 leave 800. Proportional weights 1 and 3 then get 200 and 600.
        /// </summary>
        private void CommonVirtualGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e) { 
            if (ColumnDescriptors == null) { return; } 

            int totalAbsoluteWidth = 0; 
            int totalProportionalWidth = 0; 
            int proportionalColumns = 0; 
            foreach (var commonVirtualColumn in ColumnDescriptors) { 
                if (commonVirtualColumn.Proportional == GridColumnWidthOption.Proportional) { 
                    totalProportionalWidth += commonVirtualColumn.Width; 
                    proportionalColumns++; 
                } else { 
                    totalAbsoluteWidth += commonVirtualColumn.Width; 
                } 
            } 

            UltraGridBand band = e.Layout.Bands[0]; 
            int availableWidth = _grid.Width - totalAbsoluteWidth - band.RowSelectorWidthResolved; 
            int visiblePosition = 0; 
            foreach (var commonVirtualColumn in ColumnDescriptors) { 
                UltraGridColumn column = band.Columns[commonVirtualColumn.DataColumnDescriptor.ColumnName]; 
                column.Header.Caption = commonVirtualColumn.Label; 

                if (commonVirtualColumn.DataColumnDescriptor.IsDateDataType()) { 
                    column.NullText = " "; 
                } 

                if (commonVirtualColumn.SortOption == GridColumnSortOption.Nothing) { 
                    column.Header.Enabled = false; 
                } 
                // The zero-width check comes before the width option, so a zero-width column is
                // hidden and kept out of the column chooser whatever its option.
                if (commonVirtualColumn.Width == 0) { 
                    column.Hidden = true; 
                    column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True; 
                } else if (commonVirtualColumn.Proportional == GridColumnWidthOption.Fixed) { 
                    column.Width = commonVirtualColumn.Width; 
                } else if (totalProportionalWidth != 0) { 
                    column.Width = availableWidth * commonVirtualColumn.Width / totalProportionalWidth; 
                } else { 
                    column.Width = availableWidth / proportionalColumns; 
                } 

                // Applied after the width, so a column hidden by default still has its width when
                // the user shows it.
                if (commonVirtualColumn.HiddenByDefault) { 
                    column.Hidden = true; 
                } 
                if (!string.IsNullOrEmpty(commonVirtualColumn.ColumnChooserCaption)) { 
                    column.ColumnChooserCaption = commonVirtualColumn.ColumnChooserCaption; 
                    column.Header.ToolTipText = commonVirtualColumn.ColumnChooserCaption; 
                } 

                // Visible position follows descriptor order, not the band's column order.
                column.Header.VisiblePosition = visiblePosition; 
                if (!string.IsNullOrEmpty(commonVirtualColumn.Format)) { 
                    column.Format = commonVirtualColumn.Format; 
                } 

                if (commonVirtualColumn.GridColumnTextAlignment != null) { 
                    if (commonVirtualColumn.GridColumnTextAlignment.Value == GridColumnTextAlign.Center) { 
                        column.CellAppearance.TextHAlign = HAlign.Center; 
                    } 
                    if (commonVirtualColumn.GridColumnTextAlignment.Value == GridColumnTextAlign.Default) { 
                        column.CellAppearance.TextHAlign = HAlign.Default; 
                    } 
                    if (commonVirtualColumn.GridColumnTextAlignment.Value == GridColumnTextAlign.Left) { 
                        column.CellAppearance.TextHAlign = HAlign.Left; 
                    } 
                    if (commonVirtualColumn.GridColumnTextAlignment.Value == GridColumnTextAlign.Right) { 
                        column.CellAppearance.TextHAlign = HAlign.Right; 
                    } 
                } 

                visiblePosition++; 
            } 

            OnInitializeLayout(e); 
            // AutoFitStyle is read after the InitializeLayout subscribers have run, so a value
            // they set is honoured here.
            if (e.Layout.AutoFitStyle == AutoFitStyle.ResizeAllColumns) { 
                e.Layout.Scrollbars = Scrollbars.Horizontal; 
            } 
        }

        /// <summary>
        /// Clears the configured-row marker before the row count changes, because row indexes now
        /// point at records in the new index.
        /// </summary>
        private void DataPager_IndexBuilt(object sender, EventArgs e) { 
            _lastConfiguredRow = -1; 
            OnIndexBuilt(); 
        }

        protected virtual void OnIndexBuilt() { 
            if (_grid != null && _grid.DisplayLayout != null) { 
                // Passing true makes ForceGridToRefreshCachedData raise GridDataRefreshed.
                UpdateGridRowCount(_dataPager.TotalRecords, true); 
            } 
        }

        protected virtual void OnIDataPagerChanged() { } 

        public bool IncludeAddRow { 
            get { return _includeAddRow; } 
            // Strips the add row from the current count if one was included, then
            // UpdateGridRowCount adds it back when the new value is true. Example: 50 records with
            // the add row is 51 rows; turning it off gives 50. Before a data source exists the
            // base count is 0.
            set { 
                int rows = _ultraDataSource == null ? 0 : _ultraDataSource.Rows.Count; 
                if (_includeAddRow && rows > 0) rows--; 
                _includeAddRow = value; 
                UpdateGridRowCount(rows, false); 
            } 
        } 

        /// <summary>
        /// The add row is the extra last row, at index rows-1 after the increment.
        /// </summary>
        protected virtual void UpdateGridRowCount(int rows, bool causeDataRefreshEvent) { 
            if (IncludeAddRow) rows++; 

            if (_ultraDataSource != null) { 
                _ultraDataSource.Rows.SetCount(rows); 
            } 
            ForceGridToRefreshCachedData(causeDataRefreshEvent); 
        } 

        /// <summary>
        /// Grid rows are 0-based and the pager is 1-based, so row 0 reads GetRecord(1). A value
        /// comes from the first source that applies, in this order: a custom cell function (needs a
        /// DataRow), the DataRow column, or a ModelBase property named like the column; any other
        /// kind of record gets null.
        /// </summary>
        protected virtual void OnCellDataRequested(object sender, CellDataRequestedEventArgs e) { 
            object item = _dataPager.GetRecord(e.Row.Index + 1); 
            DataRow dataRow = item as DataRow; 
            DataRowView dataRowView = item as DataRowView; 
            if (dataRow == null && dataRowView != null) { 
                dataRow = dataRowView.Row; 
            } 

            // Cells arrive one at a time, so comparing with the last row means ConfigureGridRow
            // runs once per row, not once per column. If requests alternate between two rows, it
            // runs again on each switch.
            if (e.Row.Index != _lastConfiguredRow) { 
                _lastConfiguredRow = e.Row.Index; 
                ConfigureGridRowFunc configureGridRowFunc = ConfigureGridRow; 
                if (configureGridRowFunc != null) { 
                    configureGridRowFunc(_grid.Rows[e.Row.Index], dataRow); 
                } 
            } 

            if (dataRow != null && _mapOfCustomCellDataFuncs != null && _mapOfCustomCellDataFuncs.ContainsKey(e.Column.Key)) { 
                e.Data = _mapOfCustomCellDataFuncs[e.Column.Key](dataRow); 
                return; 
            } 

            if (dataRow != null) { 
                e.Data = dataRow[e.Column.Key]; 
                return; 
            } 

            // A ModelBase with no property matching the column key leaves e.Data unchanged.
            if (item is ModelBase) { 
                PropertyInfo pi = item.GetType().GetProperty(e.Column.Key); 
                if (pi != null) { 
                    e.Data = pi.GetValue(item, null); 
                    return; 
                } 
            } else { 
                e.Data = null; 
            } 
        } 

        /// <summary>
        /// Shared by UpdateSortOrder, which rebuilds it, and OrderByColumnNames, which reads it;
        /// subclasses reach it through this property.
        /// </summary>
        protected List<KeyValuePair<string, SortedColumnDescription>> SortedColumns { 
            get { return _sortedColumns; } 
        }

        private void Grid_AfterSortChange(object sender, BandEventArgs e) { 
            UpdateSortOrder(e.Band); 
            // The band's event args are passed through as the GridSettingsChanged arguments.
            OnGridSettingsChanged(e); 
        } 

        /// <summary>
        /// Together with the restoring handler below, exactly one of the pair applies the sort
        /// order for a restore, chosen by ForceCodeToRunImmediately.
        /// </summary>
        private void CommonGrid_GridSettingsRestored(object sender, GridSettingsRestoringEventArgs e) { 
            if (!ForceCodeToRunImmediately) {
                UpdateSortOrder(e.Bands[0]);
            }
        }

        private void CommonGrid_GridSettingsRestoring(object sender, GridSettingsRestoringEventArgs e) { 
            if (ForceCodeToRunImmediately) {
                UpdateSortOrder(e.Bands[0]);
            }
        } 

        /// <summary>
        /// Pushes the current SortedColumns without rebuilding them; uses the data source and pager
        /// without null checks, so Initialize must have run.
        /// </summary>
        internal void UpdateSortOrder() { 
            _ultraDataSource.Rows.SetCount(0); 
            _dataPager.SetOrderByColumns(OrderByColumnNames); 
        }

        private void Grid_BeforeSortChange(object sender, BeforeSortChangeEventArgs e) { 
            OnBeforeSortChange(e); 
        } 

        /// <summary>
        /// Cancels the change when a column from a child band or one with a disabled header would
        /// be the only sort column. With several sort columns, such a column is left in the list.
        /// </summary>
        protected virtual void OnBeforeSortChange(BeforeSortChangeEventArgs e) { 
            foreach (UltraGridColumn column in e.SortedColumns) { 
                if (column.Band.Index != 0 || !column.Header.Enabled) { 
                    if (e.SortedColumns.Count <= 1) { 
                        e.Cancel = true; 
                        return; 
                    } 
                } 
            } 
        }

        /// <summary>
        /// Dropping cached values makes the grid raise CellDataRequested again for every cell it
        /// reloads.
        /// </summary>
        protected void ForceGridToRefreshCachedData(bool causeDataRefreshEvent) { 
            if (_ultraDataSource != null) { 
                _ultraDataSource.ResetCachedValues(); 
            } 

            if (_grid.Rows != null) { 
                _grid.Rows.Refresh(RefreshRow.ReloadData); 
            } 

            if (causeDataRefreshEvent && GridDataRefreshed != null) { 
                GridDataRefreshed(this, EventArgs.Empty); 
            } 
        } 

        public event EventHandler GridDataRefreshed; 

        /// <summary>
        /// Holds a parent key, a child key and a row index together.
        /// </summary>
        protected class ParentChildIndex { 
            public string ParentKey; 
            public string ChildKey; 
            public int RowIndex; 

            public ParentChildIndex(string parentKey, string childKey, int rowIndex) { 
                ParentKey = parentKey; 
                ChildKey = childKey; 
                RowIndex = rowIndex; 
            } 
        } 

        /// <summary>
        /// Clears the cache of the row just above the first visible row and of the last visible
        /// row, so those rows are fetched again from the pager when shown. The last row is skipped
        /// when it is the grid's final row.
        /// </summary>
        private void Grid_AfterRowRegionScroll(object sender, RowScrollRegionEventArgs e) { 
            RowScrollRegion activeRowScrollRegion = null; 
            try { 
                activeRowScrollRegion = _grid.ActiveRowScrollRegion; 
                if (activeRowScrollRegion == null || activeRowScrollRegion.FirstRow == null) { 
                    return; 
                } 

                if (activeRowScrollRegion.FirstRow.Band.Index == 0 && activeRowScrollRegion.FirstRow.Index > 0) { 
                    _ultraDataSource.Rows[activeRowScrollRegion.FirstRow.Index - 1].ResetCachedValues(); 
                } 

                if (activeRowScrollRegion.VisibleRows.Count > 0) { 
                    var lastRow = activeRowScrollRegion.VisibleRows[activeRowScrollRegion.VisibleRows.Count - 1].Row; 
                    if (lastRow.Band.Index == 0 && lastRow.Index >= 0 && lastRow.Index + 1 < _grid.Rows.Count) { 
                        _ultraDataSource.Rows[activeRowScrollRegion.VisibleRows[activeRowScrollRegion.VisibleRows.Count - 1].Row.Index].ResetCachedValues(); 
                    } 
                }
            } catch (NullReferenceException ex) { 
                string nullItems = string.Empty; 
                if (_grid == null) { 
                    nullItems += "_grid, "; 
                } else if (_grid.Rows == null) { 
                    nullItems += "_grid.Rows, "; 
                } 
                if (activeRowScrollRegion != null) { 
                    if (activeRowScrollRegion.FirstRow == null) { 
                        nullItems += "activeRowScrollRegion.FirstRow, "; 
                    } else if (activeRowScrollRegion.FirstRow.Band == null) { 
                        nullItems += "activeRowScrollRegion.FirstRow.Band, "; 
                    } 
                    if (activeRowScrollRegion.VisibleRows == null) { 
                        nullItems += "activeRowScrollRegion.VisibleRows, "; 
                    } 
                } 
                if (_ultraDataSource == null) { 
                    nullItems += "_ultraDataSource, "; 
                } else if (_ultraDataSource.Rows == null) { 
                    nullItems += "_ultraDataSource.Rows, "; 
                } 
                ex.Data["NullItems"] = nullItems; 
                throw; 
            } 
        }

        /// <summary>
        /// The grid owns the pager's lifetime: Dispose on the controller only detaches from the
        /// pager, and the pager is disposed here.
        /// </summary>
        private void Grid_Disposed(object sender, EventArgs e) { 
            if (_dataPager != null) 
            { 
                _dataPager.Dispose(); 
            } 
        } 

        /// <summary>
        /// With false, Dispose only sets the disposed flag.
        /// </summary>
        ~GridControllerCachedWithDataPager() { 
            Dispose(false); 
        } 

        public void Dispose() { 
            Dispose(true); 
            GC.SuppressFinalize(this); 
        } 

        /// <summary>
        /// The flag makes repeated calls do nothing. Only a managed dispose detaches handlers and
        /// disposes the data source.
        /// </summary>
        protected virtual void Dispose(bool isDisposing) { 
            if (_alreadyDisposed) { 
                return; 
            } 

            if (isDisposing) { 
                if (_dataPager != null) { 
                    _dataPager.IndexBuilt -= DataPager_IndexBuilt; 
                } 

                if (_grid != null) { 
                    _grid.InitializeLayout -= CommonVirtualGrid_InitializeLayout; 
                    _grid.BeforeSortChange -= Grid_BeforeSortChange; 
                    _grid.AfterSortChange -= Grid_AfterSortChange; 
                    _grid.AfterRowRegionScroll -= Grid_AfterRowRegionScroll; 
                    _grid.Disposed -= Grid_Disposed; 

                    CommonPreferenceGrid commonGrid = _grid as CommonPreferenceGrid; 
                    if (commonGrid != null) { 
                        commonGrid.GridSettingsRestoring -= CommonGrid_GridSettingsRestoring; 
                        commonGrid.GridSettingsRestored -= CommonGrid_GridSettingsRestored; 
                    } 
                } 
                if (_ultraDataSource != null) { 
                    _ultraDataSource.CellDataRequested -= OnCellDataRequested; 
                    _ultraDataSource.Dispose(); 
                } 
            } 

            _alreadyDisposed = true; 
        } 
    } 
}
