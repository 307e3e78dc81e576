using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Common.Settings.Client
{
    /// <summary>
    /// Common component for managing the data layout (sorting, column widths, etc) of UltraGrid components
    /// </summary>
    public class CommonGridSettings : CommonScreenSettingsBase, IGridSettings
    {
        /// <summary>
        /// Gets or sets an array mapping bands to key names
        /// </summary>
        /// <value> An element in the array is null if the band index number does not have a mapping </value>
        [CanBeNull]
        public string[] BandKeyMapping
        { get; set; }

        // ReSharper disable InconsistentNaming
        private static readonly RowSelectorHeaderStyle[] columnChooserRowStyles = new[] {RowSelectorHeaderStyle.ColumnChooserButtonFixedSize, RowSelectorHeaderStyle.ColumnChooserButton};

        // ReSharper restore InconsistentNaming
        /// <summary>
        /// Determines if the setting has its sorting explicitly set by the user so that sorting can override the default grid sorting
        /// </summary>
        /// <param name="gridSettings">The grid settings</param>
        /// <returns><c>true</c> if the grid should use its default sorting; <c>false</c> otherwise</returns>
        public static bool UseDefaultSort(GridSettings gridSettings)
        {
            // Null settings, or no saved sort order that the user never touched, leave the grid's
            // own default sort in place. An explicitly cleared sort still counts as user
            // specified.
            return gridSettings == null || ((gridSettings.ColumnSortCollection.Length == 0) && !gridSettings.UserSpecifiedSort);
        }

        /// <summary>
        /// When false, neither Save nor Restore touches the per-grid header view style.
        /// </summary>
        private readonly bool _supportGroupByHiding;

        /// <summary>
        /// Default constructor
        /// </summary>
        public CommonGridSettings()
        {
        }

        /// <summary>
        /// Constructs a new instance of <see cref="CommonGridSettings"/> class
        /// </summary>
        /// <param name="key">The screen settings key</param>
        public CommonGridSettings([NotNull] string key)
        {
            Key = key;
        }

        /// <summary>
        /// Constructs a new instance of <see cref="CommonGridSettings"/> class
        /// </summary>
        /// <param name="key">Screen Settings key</param>
        /// <param name="supportGroupByHiding"><code>true</code> if grid should remember if groupBy is visible</param>
        public CommonGridSettings([NotNull] string key, bool supportGroupByHiding)
            : this(key)
        {
            _supportGroupByHiding = supportGroupByHiding;
        }

        #region IGridSettings interface implementation

        /// <summary>
        /// Saves a grid property
        /// </summary>
        /// <param name="propertyId"> The property ID corresponding to the property being modified. Valid property IDs are - SortedColumnsSize, Width, Hidden, VisiblePosition, GroupByMode, Fixed, ViewStyleBand</param>
        /// <param name="column"> The <see cref="UltraGridColumn"/></param>
        /// <param name="layout"> The ultra grid layout</param>
        public void Save(PropertyIds propertyId, [CanBeNull] UltraGridColumn column, [CanBeNull] UltraGridLayout layout)
        {
            // A column that is no longer in its band's Columns collection is ignored, so settings
            // are never created for a detached column.
            if (column != null && column.Band.Columns.Contains(column))
            {
                switch (propertyId)
                {
                    case PropertyIds.SortedColumnsSize:
                    case PropertyIds.Width:
                    case PropertyIds.Hidden:
                    case PropertyIds.VisiblePosition:
                    case PropertyIds.GroupByMode:
                    case PropertyIds.Fixed:
                        {
                            // Screen, band and column settings are created in this order because
                            // each is looked up or added inside the one before.
                            ScreenSettings screenSettings = GetOrCreate();
                            GridSettings gridSettings = GetOrCreate(column.Band, screenSettings);
                            ColumnSettings columnSettings = GetOrCreate(gridSettings.ColumnSettingsCollection, column.Key);
                            if (_supportGroupByHiding)
                            {
                                // The view style is stored under the grid's Name, so grids on one
                                // screen need distinct names for this to be kept apart.
                                screenSettings.SetGridHeaderViewStyle(column.Layout.Grid.Name, column.Layout.ViewStyleBand);
                            }
                            Save(propertyId, column, gridSettings, columnSettings);
                            return;
                        }
                }
            }

            // ViewStyleBand changes carry no column, so this branch handles them from the layout
            // alone.
            if (layout != null && propertyId == PropertyIds.ViewStyleBand && _supportGroupByHiding)
            {
                GetOrCreate().SetGridHeaderViewStyle(layout.Grid.Name, layout.ViewStyleBand);
            }
        }

        /// <summary>
        /// Every case that breaks out of the switch also records the column's Hidden state; unknown
        /// IDs return before that line and save nothing.
        /// </summary>
        private void Save(PropertyIds propertyId, [NotNull] UltraGridColumn column, [NotNull] GridSettings gridSettings, [NotNull] ColumnSettings columnSettings)
        {
            switch (propertyId)
            {
                case PropertyIds.SortedColumnsSize:
                    // Saves the sort indicator for the column, if it's in the sorted columns collection
                    columnSettings.SortIndicator = column.SortIndicator;
                    columnSettings.IsGroupByColumn = column.IsGroupByColumn;
                    gridSettings.UserSpecifiedSort = true;
                    // The whole sort order is rebuilt from the band's SortedColumns, not only this
                    // column, so a sort change also captures every other sorted column's position.
                    gridSettings.ColumnSortCollection = gridSettings.BuildColumnSortCollection(column.Band.SortedColumns);
                    break;
                case PropertyIds.GroupByMode:
                    columnSettings.GroupByMode = column.GroupByMode;
                    break;
                case PropertyIds.Fixed:
                    columnSettings.IsPinned = column.Header.Fixed;
                    break;
                case PropertyIds.VisiblePosition:
                    columnSettings.Position = column.Header.VisiblePosition;
                    break;
                case PropertyIds.Width:
                    columnSettings.Width = column.Width;
                    // By saving one column width we save all of them
                    SaveOtherColumnWidths(column, gridSettings);
                    break;
                case PropertyIds.Hidden:
                    // No extra field; falling through to the Hidden assignment below is the whole
                    // save.
                    break;
                default:
                    return;
            }

            columnSettings.Hidden = column.Hidden;
        }

        private void SaveOtherColumnWidths([NotNull] UltraGridColumn column, [NotNull] GridSettings gridSettings)
        {
            using (ColumnEnumerator columnEnumerator = column.Band.Columns.GetEnumerator())
            {
                while (columnEnumerator.MoveNext())
                {
                    UltraGridColumn col = columnEnumerator.Current;
                    if (col.Equals(column))
                    {
                        continue;
                    }
                    // Hidden columns keep whatever width was saved earlier instead of the width
                    // they have while hidden.
                    if (col.Hidden)
                    {
                        continue;
                    }
                    ColumnSettings colSettings = GetOrCreate(gridSettings.ColumnSettingsCollection, col.Key);
                    colSettings.Width = col.Width;
                }
            }
        }

        [NotNull]
        private GridSettings GetOrCreate([NotNull] UltraGridBand band, [NotNull] ScreenSettings screenSettings)
        {
            // The mapped key lets two bands share or swap stored settings regardless of their own
            // band keys.
            string key = GetBandKey(band);
            GridSettings gridSettings = screenSettings.GridSettingsCollection[key];
            if (gridSettings == null)
            {
                gridSettings = new GridSettings
                               {
                                   Key = key
                               };
                screenSettings.GridSettingsCollection.Add(gridSettings);
            }

            return gridSettings;
        }

        /// <summary>
        /// Saves the cached sort order
        /// </summary>
        /// <param name="band">Ultra Grid Band</param>
        /// <param name="SortedColumns">Collection of SortedColumnDescription, keyed by column key</param>
        public void SaveCachedSortOrder(UltraGridBand band, Dictionary<string, SortedColumnDescription> SortedColumns)
        {
            // Marks the sort as user specified even when the dictionary is empty, which makes
            // Restore clear the band's sorting.
            ScreenSettings screenSettings = GetOrCreate();
            GridSettings gridSettings = GetOrCreate(band, screenSettings);
            List<string> columnSortOrder = new List<string>();
            // The dictionary's enumeration order becomes the saved sort order, so callers must
            // fill it in the order the columns should sort.
            foreach (KeyValuePair<string, SortedColumnDescription> pair in SortedColumns)
            {
                columnSortOrder.Add(pair.Key);
                ColumnSettings columnSettings = GetOrCreate(gridSettings.ColumnSettingsCollection, pair.Key);
                if (pair.Value.SortDirection == Client.SortDirection.Ascending)
                {
                    columnSettings.SortIndicator = SortIndicator.Ascending;
                }
                else if (pair.Value.SortDirection == Client.SortDirection.Descending)
                {
                    columnSettings.SortIndicator = SortIndicator.Descending;
                }
                else
                {
                    columnSettings.SortIndicator = SortIndicator.None;
                }

                columnSettings.IsGroupByColumn = pair.Value.Column.IsGroupByColumn;
                columnSettings.GroupByMode = pair.Value.Column.GroupByMode;
            }

            gridSettings.UserSpecifiedSort = true;
            gridSettings.ColumnSortCollection = columnSortOrder.ToArray();
        }

        /// <summary>
        /// Gets the grid settings
        /// </summary>
        /// <param name="key">The key of the grid</param>
        /// <returns>The <see cref="GridSettings"/></returns>
        public GridSettings GetGridSettings(string key)
        {
            // Returns null when this screen has never been saved; it does not create settings.
            ScreenSettings screenSettings = FindExisting();
            return screenSettings == null ? null : screenSettings.GridSettingsCollection[key];
        }

        /// <summary>
        /// Restores the bands of a grid
        /// </summary>
        /// <param name="bands">The <see cref="BandsCollection"/> of the grid</param>
        public void Restore(BandsCollection bands)
        {
            ScreenSettings screenSettings = FindExisting();
            if (screenSettings == null)
            {
                return;
            }

            // Hidden state is only restored when a column chooser is shown on the layout or any
            // band, since otherwise the user had no way to unhide a column.
            bool hideColumnChooserColumns = false;
            if (bands.Count > 0)
            {
                UltraGridLayout layout = bands[0].Layout.Grid.DisplayLayout;
                if (columnChooserRowStyles.Contains(layout.Override.RowSelectorHeaderStyle) ||
                    bands.Cast<UltraGridBand>().Any(band => columnChooserRowStyles.Contains(band.Override.RowSelectorHeaderStyle)))
                {
                    hideColumnChooserColumns = true;
                }
            }

            foreach (UltraGridBand band in bands)
            {
                //only restore viewStyleBand setting for layout
                if (_supportGroupByHiding)
                {
                    // Applied per band but stored per grid, so every band of a grid gets the same
                    // value.
                    ViewStyleBand? viewStyleBand = screenSettings.GetGridHeaderViewStyle(band.Layout.Grid.Name);
                    if (viewStyleBand.HasValue)
                    {
                        band.Layout.ViewStyleBand = viewStyleBand.Value;
                    }
                }

                /* Get the settings of the grid. GridSettings.Key = band.Key */
                GridSettings gridSettings = screenSettings.GridSettingsCollection[GetBandKey(band)];

                // Sets the sort indicators of the columns and adds the columns to the sorted column collection at run-time
                if (gridSettings != null)
                {
                    /* Restore the sorting of the columns */
                    if (gridSettings.ColumnSortCollection.Length != 0)
                    {
                        // A band left at Default inherits the layout-wide header click action.
                        HeaderClickAction headerClickAction = band.Override.HeaderClickAction;
                        if (headerClickAction == HeaderClickAction.Default)
                        {
                            headerClickAction = band.Layout.Override.HeaderClickAction;
                        }

                        bool sortAllowed = (headerClickAction == HeaderClickAction.SortMulti
                                            || headerClickAction == HeaderClickAction.SortSingle
                                            || headerClickAction == HeaderClickAction.ExternalSortMulti
                                            || headerClickAction == HeaderClickAction.ExternalSortSingle);

                        bool groupByAllowed = (band.Override.AllowGroupBy != DefaultableBoolean.False) &&
                                               (band.Layout.Override.AllowGroupBy != DefaultableBoolean.False);

                        // Sorting is restored only if the grid lets users sort or group; otherwise
                        // any code-defined sort is left untouched.
                        if (sortAllowed || groupByAllowed)
                        {
                            // Cleared first so the saved order replaces the current order instead
                            // of appending to it.
                            band.SortedColumns.Clear();
                            foreach (string columnKey in gridSettings.ColumnSortCollection)
                            {
                                // A key in the sort order with no column settings gives null here,
                                // which throws and is swallowed by the catch below.
                                ColumnSettings columnSettings = gridSettings.ColumnSettingsCollection[columnKey];

                                try
                                {
                                    bool isAscending = columnSettings.SortIndicator == SortIndicator.Ascending;
                                    bool isDescending = columnSettings.SortIndicator == SortIndicator.Descending;
                                    if (isAscending || isDescending)
                                    {
                                        // Group-by is only re-applied if the grid still allows
                                        // grouping, even if it was saved as a group-by column.
                                        band.SortedColumns.Add(columnKey, isDescending, groupByAllowed && columnSettings.IsGroupByColumn);
                                    }
                                }
                                catch (SystemException)
                                {
                                    //this is an old setting, can't simply remove the setting as this might be a column that is added
                                    //dynamically and therefore hasn't been added yet. Lets hope it will get its setting saved the next time the app closes
                                }
                            }
                        }
                    }
                    else if (gridSettings.UserSpecifiedSort)
                    {
                        // The user had removed all sorting, so the grid's default sort must not
                        // come back.
                        band.SortedColumns.Clear();
                    }

                    // Looks in the grid settings for column settings
                    int[] positions = new int[gridSettings.ColumnSettingsCollection.Count];
                    // Positions and settings are filled in parallel so Array.Sort can reorder the
                    // settings by saved position.
                    ColumnSettings[] columnSettingsArray = new ColumnSettings[gridSettings.ColumnSettingsCollection.Count];
                    int count = 0;
                    foreach (ColumnSettings col in gridSettings.ColumnSettingsCollection)
                    {
                        positions[count] = col.Position;
                        columnSettingsArray[count] = col;
                        count++;
                        if (!band.Columns.Exists(col.Key))
                        {
                            continue;
                        }

                        // Restores the "FixedHeaderIndicator" value of the column's header
                        band.Columns[col.Key].Header.Fixed = col.IsPinned;
                        // Pinning is applied in a first pass for every column before positions are
                        // set in the second pass.
                        band.Columns[col.Key].Header.FixedHeaderIndicator = band.Columns[col.Key].Header.Fixed ? FixedHeaderIndicator.Button : FixedHeaderIndicator.None;
                    }

                    // Columns are restored in ascending VisiblePosition order so each assignment
                    // lands where the earlier ones expect; -1 entries sort first and are skipped
                    // below.
                    Array.Sort(positions, columnSettingsArray);
                    // Reads the static hook once so the whole loop uses the same delegate.
                    Func<string, UltraGridBand, ColumnSettings[], UltraGridColumn> columnToRestore = GetColumnToRestore;
                    foreach (ColumnSettings col in columnSettingsArray)
                    {
                        if (!band.Columns.Exists(col.Key))
                        {
                            continue;
                        }
                        try
                        {
                            UltraGridColumn column = null;
                            if (columnToRestore != null)
                            {
                                // The hook may return a different column than the key names; a
                                // null result throws and is swallowed by the catch.
                                column = columnToRestore(col.Key, band, columnSettingsArray);
                            }
                            else
                            {
                                column = band.Columns[col.Key];
                            }
                            column.GroupByMode = col.GroupByMode;
                            if (hideColumnChooserColumns && column.ExcludeFromColumnChooser != ExcludeFromColumnChooser.True)
                            {
                                column.Hidden = col.Hidden;
                            }
                            // -1 marks a position that was never saved.
                            if (col.Position != -1)
                            {
                                column.Header.VisiblePosition = col.Position;
                            }
                            // Zero marks a width that was never saved.
                            if (col.Width != 0)
                            {
                                column.Width = col.Width;
                            }
                        }
                        catch (SystemException)
                        {
                            //this is an old setting, can't simply remove the setting as this might be a column that is added
                            //dynamically and therefore hasn't been added yet. Lets hope it will get its setting saved the next time the app closes
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets an optional external function that supports the changing of which column is restored to the <see cref="UltraGrid"/>
        /// </summary>
        /// <remarks>
        /// The first parameter is the key of the column to find, the second parameter is the <see cref="UltraGridBand"/> that possibly contains the column and the third
        /// parameter is an array <see cref="ColumnSettings"/> in the order that the columns in the grid should be restored to.
        /// </remarks>
        [CanBeNull]
        public static Func<string, UltraGridBand, ColumnSettings[], UltraGridColumn> GetColumnToRestore
        { get; set; }

        /// <summary>
        /// Falls back to the band's own Key when there is no mapping array, the index is beyond it,
        /// or the entry is null.
        /// </summary>
        private string GetBandKey([NotNull] UltraGridBand band)
        {
            if (BandKeyMapping != null && band.Index < BandKeyMapping.Length && BandKeyMapping[band.Index] != null)
            {
                return BandKeyMapping[band.Index];
            }

            return band.Key;
        }

        /// <summary>
        /// Utility method to get an existing column setting or otherwise create and add a new setting to the collection
        /// </summary>
        /// <param name="columnSettingsCollection">The column settings collection</param>
        /// <param name="key">The key of the column setting to lookup/create</param>
        /// <returns>The ColumnSetting object</returns>
        [NotNull]
        protected ColumnSettings GetOrCreate([NotNull] ColumnSettingsCollection columnSettingsCollection, string key)
        {
            // The collection indexer is relied on to return null for a missing key, which triggers
            // creation.
            ColumnSettings setting = columnSettingsCollection[key];
            if (setting == null)
            {
                setting = new ColumnSettings
                          {
                              Key = key
                          };
                columnSettingsCollection.Add(setting);
            }

            return setting;
        }

        #endregion //IGridSettings interface implementation
    }

    /// <summary>
    /// Utility class containing a reference to an
    /// <see cref="UltraGridColumn"/> instance and the corresponding
    /// sort direction.
    /// Used in the CommonGridSettings class
    /// </summary>
    public class SortedColumnDescription
    {
        private UltraGridColumn _column;
        /// <summary>
        /// Defaults to ascending although both constructors overwrite it.
        /// </summary>
        private SortDirection _sortDirection = SortDirection.Ascending;

        ///<summary>
        /// Constructs a new instance of <c>SortedColumnDescription</c> class.
        ///</summary>
        ///<param name="column">The sorted column</param>
        ///<param name="sortDirection">The sort direction</param>
        public SortedColumnDescription(UltraGridColumn column, SortDirection sortDirection)
        {
            _column = column;
            _sortDirection = sortDirection;
        }

        ///<summary>
        /// The sorted <see cref="UltraGridColumn"/> instance.
        /// </summary>
        public UltraGridColumn Column
        {
            get { return _column; }
        }

        ///<summary>
        /// Gets the name of the column
        ///</summary>
        public string ColumnName
        {
            get { return _column.Key; }
        }

        ///<summary>
        /// Gets or sets the sort direction of the column
        ///</summary>
        public SortDirection SortDirection
        {
            get { return _sortDirection; }
            set { _sortDirection = value; }
        }
    }
}
