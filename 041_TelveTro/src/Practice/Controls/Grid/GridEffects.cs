using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle;
using JetBrains.Annotations;

namespace TelveTro.Practice.Controls.Grid
{
    /// <summary>
    /// Contains static methods that change the appearance/functionality of a grid.
    /// </summary>
    public static class GridEffects
    {
        /// <summary>
        /// Gets all rows and their underlying list objects for the specified grid and band index.
        /// </summary>
        /// <typeparam name="TListObjectType">The type of the object contained in the list.</typeparam>
        /// <param name="grid">The underlying source of the rows and list objects.</param>
        /// <param name="bandIndex">The band index where the rows and list objects resides.</param>
        /// <returns>An <see cref="IEnumerable{T}"/> which contains a <see cref="Tuple{T1,T2}"/> for each row in the grid.
        /// The generic type of the tuple is the <see cref="UltraGridRow"/> and <see cref="TListObjectType"/>.</returns>
        [NotNull]
        public static IEnumerable<Tuple<UltraGridRow, TListObjectType>> GetRowsAndModels<TListObjectType>([NotNull] this UltraGrid grid, int bandIndex)
        {
            // Each row's ListObject is cast to the requested type, and the cast throws if a row
            // holds a different type. The sequence is lazy, so the rows are read only when it is
            // enumerated.
            return grid.DisplayLayout.Bands[bandIndex]
                       .GetRowEnumerator(GridRowType.DataRow)
                       .Cast<UltraGridRow>()
                       .Select(gridRow => new Tuple<UltraGridRow, TListObjectType>(gridRow, (TListObjectType)gridRow.ListObject));
        }
        /// <summary>
        /// Sets all the column visible order for the current field list based upon the specified column keys.
        /// </summary>
        public static void SetColumnVisibleOrder([NotNull] this ColumnsCollection columns, [NotNull] params string[] columnKeys)
        {
            SetColumnVisibleOrder(columns, columnKeys.AsEnumerable());
        }
        /// <summary>
        /// Sets all the column visible order for the current field list based upon the specified column keys.
        /// </summary>
        public static void SetColumnVisibleOrder([NotNull] this ColumnsCollection columns, [NotNull] IEnumerable<string> columnKeys)
        {
            if (columns == null)
            {
                throw new ArgumentNullException("columns");
            }
            if (columnKeys == null)
            {
                throw new ArgumentNullException("columnKeys");
            }
            int index = 0;
            // Positions are numbered only for keys that exist, so missing keys leave no gaps. For
            // example, keys ["A", "X", "B"] where X is absent give A position 0 and B position 1.
            // Columns not listed keep their current positions.
            foreach (string key in columnKeys)
            {
                if (columns.Exists(key))
                {
                    columns[key].Header.VisiblePosition = index++;
                }
            }
        }
        /// <summary>
        /// Sets all the columns not specified by column keys to be hidden.
        /// </summary>
        public static void HideAllBut([NotNull] this ColumnsCollection columns, [NotNull] IEnumerable<string> columnKeys)
        {
            if (columns == null)
            {
                throw new ArgumentNullException("columns");
            }
            if (columnKeys == null)
            {
                throw new ArgumentNullException("columnKeys");
            }
            // The set uses the default case-sensitive string comparison. A duplicate key in the
            // input has no effect.
            HashSet<string> availableColumnKeysSet = new HashSet<string>(columnKeys);
            foreach (UltraGridColumn column in columns)
            {
                column.Hidden = !availableColumnKeysSet.Contains(column.Key);
            }
        }
        /// <summary>
        /// Iterates across all bands and columns and sets excludes from column chooser for hidden columns.
        /// </summary>
        public static void ExcludeHiddenColumns([NotNull] this BandsCollection bands)
        {
            foreach (UltraGridBand band in bands)
            {
                foreach (UltraGridColumn column in band.Columns)
                {
                    // Hidden columns are removed from the chooser, and visible ones are offered in
                    // it. This reflects the Hidden state at the time of the call.
                    column.ExcludeFromColumnChooser = column.Hidden ? ExcludeFromColumnChooser.True : ExcludeFromColumnChooser.False;
                }
            }
        }
        /// <summary>
        /// Adds a column hash for a string column in a grid.
        /// </summary>
        public static SummarySettings AddColumnHashString([NotNull] UltraGridColumn column, [NotNull] SummarySettingsCollection summarySettings, string hashKey = null)
        {
            return AddColumnHash(column, summarySettings, new StringSummaryCalculator(), hashKey);
        }
        /// <summary>
        /// Adds a column hash for a string column in a grid with an empty string for the hash.
        /// </summary>
        public static SummarySettings AddColumnHashStringBlank([NotNull] this UltraGridColumn column, [NotNull] SummarySettingsCollection summarySettings, string hashKey = null)
        {
            return AddColumnHash(column, summarySettings, new BlankSummaryCalculator(), hashKey);
        }
        /// <summary>
        /// Adds a column hash for a percent column in a grid.
        /// </summary>
        public static SummarySettings AddColumnHashUnitPercent([NotNull] UltraGridColumn column, [NotNull] SummarySettingsCollection summarySettings, [NotNull] ICustomSummaryCalculator customSummaryCalculator, string hashKey = null)
        {
            return AddColumnHash(column, summarySettings, customSummaryCalculator, hashKey);
        }
        /// <summary>
        /// Adds a column hash for an hours column in a grid.
        /// </summary>
        public static SummarySettings AddColumnHashHours([NotNull] this UltraGridColumn column, [NotNull] DataColumnDescriptor databaseColumn, [NotNull] SummarySettingsCollection summarySettings, string hashKey = null)
        {
            return AddColumnHash(column, summarySettings, new NumberSummaryCalculator(TelveTro.Common.NumberStyle.Number, databaseColumn.Scale), hashKey);
        }
        /// <summary>
        /// Adds a column hash for a numeric column in a grid.
        /// </summary>
        public static SummarySettings AddColumnHashNumeric([NotNull] this UltraGridColumn column, [NotNull] DataColumnDescriptor databaseColumn, [NotNull] SummarySettingsCollection summarySettings, string hashKey = null)
        {
            return AddColumnHash(column, summarySettings, new NumberSummaryCalculator(TelveTro.Common.NumberStyle.Number, databaseColumn.Scale), hashKey);
        }
        /// <summary>
        /// Adds a column hash for a currency column in a grid.
        /// </summary>
        public static SummarySettings AddColumnHashCurrency([NotNull] UltraGridColumn column, [NotNull] SummarySettingsCollection summarySettings, string hashKey = null)
        {
            return AddColumnHash(column, summarySettings, new NumberSummaryCalculator(TelveTro.Common.NumberStyle.Currency), hashKey);
        }
        private static SummarySettings AddColumnHash([NotNull] UltraGridColumn column, [NotNull] SummarySettingsCollection summarySettings, [NotNull] ICustomSummaryCalculator customSummaryCalculator, [CanBeNull] string hashKey)
        {
            SummarySettings settings;
            // When no key is given, the summary key defaults to the column key plus " Hash". For
            // example, "Amount" becomes "Amount Hash". Calling this again for the same column
            // therefore finds and reuses the existing summary instead of adding a duplicate.
            string hashColumn = hashKey ?? (column.Key + " Hash");
            int hashIndex = summarySettings.IndexOf(hashColumn);
            if (hashIndex >= 0)
            {
                settings = summarySettings[hashIndex];
            }
            else
            {
                settings = summarySettings.Add(hashColumn,
                                               SummaryType.Custom,
                                               customSummaryCalculator,
                                               column,
                                               SummaryPosition.UseSummaryPositionColumn,
                                               column);
            }
            // These settings are reapplied even to an existing summary, so the latest calculator
            // and alignment always win.
            settings.CustomSummaryCalculator = customSummaryCalculator;
            settings.SummaryType = SummaryType.Custom;
            // The calculator's result is shown exactly as returned, with no extra format applied.
            settings.DisplayFormat = "{0}";
            // The total copies the column's cell alignment. If that alignment is changed later,
            // the summary keeps the old value until this runs again.
            settings.Appearance.TextHAlign = column.CellAppearance.TextHAlign;
            return settings;
        }
        /// <summary>
        /// Applies the standard grid configuration. Use this effect only if it is a non-interactive grid, such as printing.
        /// </summary>
        public static void ApplyStandardEffect([NotNull] this UltraGridBase grid)
        {
            if (grid == null)
            {
                throw new ArgumentNullException("grid");
            }
            grid.DisplayLayout.TabNavigation = TabNavigation.NextControl;
            grid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            grid.DisplayLayout.MaxRowScrollRegions = 1;
            grid.DisplayLayout.MaxColScrollRegions = 1;
            grid.DisplayLayout.Override.RowSizing = RowSizing.Fixed;
            // The minimum and default heights together with fixed sizing keep every row at 20
            // pixels.
            grid.DisplayLayout.Override.MinRowHeight = 20;
            grid.DisplayLayout.Override.DefaultRowHeight = 20;
            grid.DisplayLayout.Override.GroupByColumnsHidden = DefaultableBoolean.False;
        }
        /// <summary>
        /// Applies the read-only behavior of the grid.
        /// </summary>
        public static void ApplyReadOnlyEffect([NotNull] this UltraGridBase grid)
        {
            if (grid == null)
            {
                throw new ArgumentNullException("grid");
            }
            grid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            grid.DisplayLayout.MaxRowScrollRegions = 1;
            grid.DisplayLayout.MaxColScrollRegions = 1;
            grid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            grid.DisplayLayout.Override.AllowColMoving = AllowColMoving.WithinBand;
            grid.DisplayLayout.Override.AllowColSwapping = AllowColSwapping.NotAllowed;
            grid.DisplayLayout.Override.AllowDelete = DefaultableBoolean.False;
            grid.DisplayLayout.Override.AllowUpdate = DefaultableBoolean.False;
            grid.DisplayLayout.Override.AllowGroupBy = DefaultableBoolean.False;
            grid.DisplayLayout.Override.AllowGroupMoving = AllowGroupMoving.NotAllowed;
            grid.DisplayLayout.Override.AllowGroupSwapping = AllowGroupSwapping.NotAllowed;
            grid.DisplayLayout.Override.AllowRowLayoutCellSizing = RowLayoutSizing.None;
            grid.DisplayLayout.Override.AllowColSizing = AllowColSizing.Free;
            grid.DisplayLayout.Override.AllowRowFiltering = DefaultableBoolean.False;
        }
        /// <summary>
        /// Applies an effect where no selection is made of the grid elements.
        /// </summary>
        public static void ApplyNoSelectionEffect([NotNull] this UltraGridBase grid)
        {
            if (grid == null)
            {
                throw new ArgumentNullException("grid");
            }
            grid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            grid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            grid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            grid.DisplayLayout.Override.SelectTypeRow = SelectType.None;
            grid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            grid.DisplayLayout.Override.SelectTypeGroupByRow = SelectType.None;
            grid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            // The draw filter suppresses the focus rectangle, so no cell or row looks selected.
            grid.DrawFilter = new NoFocusRect();
        }
        /// <summary>
        /// Applies the effect where the standard ultra grid row selection effect is used.
        /// </summary>
        public static void ApplyMultipleRowSelectEffect([NotNull] this UltraGridBase grid)
        {
            ApplyRowSelectEffectBase(grid);
            grid.DisplayLayout.Override.SelectTypeRow = SelectType.Extended;
        }

        /// <summary>
        /// Applies the effect where the standard ultra grid row selection effect is used.
        /// </summary>
        public static void ApplySingleRowSelectEffect([NotNull] this UltraGridBase grid)
        {
            ApplyRowSelectEffectBase(grid);
            grid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
        }

        /// <summary>
        /// Applies the effect where clicking of the right mouse button selects the row.
        /// </summary>
        /// <param name="grid">The grid for which to select rows on right mouse click.</param>
        public static void ApplySelectRowOnMouseDownEffect([NotNull] this UltraGrid grid)
        {
            grid.MouseDown += (sender, args) =>
                {
                    if (args.Button != MouseButtons.Right)
                    {
                        return;
                    }

                    // Cursor.Position is used instead of the event coordinates, which is why the
                    // point goes through the screen-to-client conversion.
                    UltraGridRow gridRow = GetGridRowFromScreenPoint(grid, Cursor.Position.X, Cursor.Position.Y);
                    if (gridRow != null)
                    {
                        if (gridRow.IsDataRow)
                        {
                            // Right-clicking a row that is already selected keeps the current
                            // multi-row selection. Right-clicking any other row replaces the
                            // selection with just that row.
                            if (!gridRow.Selected)
                            {
                                grid.Selected.Rows.Clear();
                                gridRow.Selected = true;
                            }
                            grid.ActiveRow = gridRow;
                        }
                        else
                        {
                            // Right-clicking a non-data row, such as a group-by row, or empty
                            // space clears the selection.
                            grid.Selected.Rows.Clear();
                        }
                    }
                    else
                    {
                        grid.Selected.Rows.Clear();
                    }
                };
        }

        /// <summary>
        /// Applies effect of being able to use the header block to group/ungroup columns.
        /// </summary>
        public static void ApplyGroupByEffect([NotNull] this UltraGridLayout layout)
        {
            layout.Override.AllowGroupBy = DefaultableBoolean.True;
        }

        /// <summary>
        /// Applies effect where the column chooser can be displayed by right clicking on a header.
        /// </summary>
        public static void ApplyColumnChooserEffect([NotNull] this UltraGridLayout layout)
        {
            layout.Override.RowSelectors = DefaultableBoolean.True;
            layout.Override.RowSelectorHeaderStyle = RowSelectorHeaderStyle.ColumnChooserButton;
            ApplyColumnChooserCloseOnGridDisposeEffect(layout.Grid);
        }

        private static void ApplyColumnChooserCloseOnGridDisposeEffect([NotNull] UltraGridBase grid)
        {
            // Unsubscribing first keeps exactly one subscription, however many times the chooser
            // effect is applied to the same grid. This works because the handler is a static
            // method.
            grid.BeforeColumnChooserDisplayed -= ApplyColumnChooserCloseOnGridDisposeHandler;
            grid.BeforeColumnChooserDisplayed += ApplyColumnChooserCloseOnGridDisposeHandler;
        }

        /// <summary>
        /// If the grid is disposed while its column chooser is open, the dialog is closed. The
        /// dialog is set to dispose on close, and its disposal detaches the grid handler, so a
        /// closed dialog is never kept alive by the grid.
        /// </summary>
        private static void ApplyColumnChooserCloseOnGridDisposeHandler(object chooserDisplayedSender, BeforeColumnChooserDisplayedEventArgs chooserDisplayedArgs)
        {
            UltraGridBase grid = chooserDisplayedArgs.Dialog.ColumnChooserControl.SourceGrid;
            ColumnChooserDialog columnChooserDialog = chooserDisplayedArgs.Dialog;
            columnChooserDialog.DisposeOnClose = DefaultableBoolean.True;
            EventHandler gridOnDisposed = (sender, args) =>
                {
                    // The dialog may already be closed or disposed by the time the grid goes away,
                    // so only a live, visible dialog is closed.
                    if (!columnChooserDialog.IsDisposed
                        && columnChooserDialog.Visible)
                    {
                        columnChooserDialog.Close();
                    }
                };
            grid.Disposed += gridOnDisposed;
            columnChooserDialog.Disposed += (sender, args) =>
                {
                    grid.Disposed -= gridOnDisposed;
                };
        }

        /// <summary>
        /// Applies effect where an action is performed when the column chooser is closed.
        /// </summary>
        /// <param name="grid">The grid for which the column chooser close effect is applied.</param>
        /// <param name="columnChooserOnCloseMethod">The action to perform when the column chooser is closed.</param>
        public static void ApplyColumnChooserOnCloseEffect([NotNull] this UltraGridBase grid, [NotNull] Action columnChooserOnCloseMethod)
        {
            // A new handler is attached each time this is called, so calling it twice runs the
            // close action twice.
            grid.BeforeColumnChooserDisplayed += (chooserDisplayedSender, chooserDisplayedArgs) =>
                {
                    ColumnChooserDialog columnChooserDialog = chooserDisplayedArgs.Dialog;
                    columnChooserDialog.DisposeOnClose = DefaultableBoolean.True;
                    EventHandler handler = null;
                    handler = (formClosingSender, formClosingArgs) =>
                        {
                            // BeginInvoke needs a live window handle. The action is posted rather
                            // than called directly so it runs after the dialog has finished
                            // disposing.
                            if (!grid.IsDisposed
                                && grid.IsHandleCreated)
                            {
                                grid.BeginInvoke(columnChooserOnCloseMethod);
                            }

                            // Detaches itself so the dialog does not hold the closure after it has
                            // run once.
                            columnChooserDialog.Disposed -= handler;
                        };

                    columnChooserDialog.Disposed += handler;
                };
        }

        /// <summary>
        /// Applies effect where the column chooser can be displayed by right clicking on a header of the band it is applied.
        /// </summary>
        public static void ApplyColumnChooserEffectToTopBandOnly([NotNull] this UltraGridBand topBand)
        {
            topBand.Layout.Override.RowSelectors = DefaultableBoolean.True;
            topBand.Override.RowSelectorHeaderStyle = RowSelectorHeaderStyle.ColumnChooserButton;
            // This subscription is added on every call and is not deduplicated, unlike the dispose
            // handler below.
            topBand.Layout.Grid.BeforeColumnChooserDisplayed += (chooserDisplayedSender, chooserDisplayedArgs) =>
                {
                    // Limits the chooser to a single band, so child band columns are not offered.
                    chooserDisplayedArgs.Dialog.ColumnChooserControl.MultipleBandSupport = MultipleBandSupport.SingleBandOnly;
                };
            ApplyColumnChooserCloseOnGridDisposeEffect(topBand.Layout.Grid);
        }

        private static void ApplyRowSelectEffectBase([NotNull] UltraGridBase grid)
        {
            if (grid == null)
            {
                throw new ArgumentNullException("grid");
            }
            grid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            grid.DisplayLayout.Override.RowSelectors = DefaultableBoolean.False;
            grid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            grid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
        }

        /// <summary>
        /// Applies a link effect so that when a user hovers over any data cell it renders the whole row as a link, and
        /// mouse clicking on the row calls the provided event handler with the cell clicked.
        /// </summary>
        public static void ApplyLinkGridEffect([NotNull] this UltraControlBase grid, [NotNull] Action<UltraGridCell> cellClickedEventHandler)
        {
            ApplyLinkGridEffect(grid, cellClickedEventHandler, null);
        }
        /// <summary>
        /// Applies whether alternating rows use a change in BackColor or not.
        /// </summary>
        /// <param name="grid">The grid alter the usage of alternate rows.</param>
        public static void ApplyNoAlternateRowColorEffect([NotNull] CommonPreferenceGrid grid)
        {
            grid.CommonGridPreference = new CommonGridPreference
                                                  {
                                                      UseAlternateRowColor = false
                                                  };
        }
        /// <summary>
        /// Applies a link effect so that when a user hovers over any data cell it renders the whole row as a link, and
        /// mouse clicking on the row calls the provided event handler with the cell clicked.
        /// </summary>
        /// <param name="grid">The grid to which to apply the link effect.</param>
        /// <param name="cellClickedEventHandler">A method to call after the user has clicked the link.</param>
        /// <param name="enableLinkDelegate">A delegate which determines whether a specified cell is clickable and
        /// should display link colors when scrolled over. Can be null in which case all data cells are considered clickable.</param>
        public static void ApplyLinkGridEffect([NotNull] this UltraControlBase grid, [NotNull] Action<UltraGridCell> cellClickedEventHandler, [CanBeNull] Func<UltraGridCell, bool> enableLinkDelegate)
        {
            if (grid == null)
            {
                throw new ArgumentNullException("grid");
            }
            if (cellClickedEventHandler == null)
            {
                throw new ArgumentNullException("cellClickedEventHandler");
            }
            grid.MouseEnterElement += MouseEnterElementEventHandler;
            grid.MouseLeaveElement += MouseLeaveElementEventHandler;
            grid.MouseDown += (sender, args) =>
                {
                    UltraGridCell cell = GetClickedCell(sender, args);
                    if (cell != null)
                    {
                        // The delegate is checked again at click time, so a cell that was not
                        // rendered as a link cannot fire the handler.
                        if (enableLinkDelegate == null || enableLinkDelegate(cell))
                        {
                            cellClickedEventHandler(cell);
                        }
                    }
                };
            if (enableLinkDelegate != null)
            {
                // The delegate is stored in Tag because the shared static hover handlers have no
                // other way to reach it. This overwrites any existing Tag. When there is no
                // delegate, Tag is left as it is.
                grid.Tag = enableLinkDelegate;
            }
        }

        /// <summary>
        /// Applies the effect where the grid is converted to a three level summary/detail view, where the summary is a
        /// group-by section of a certain ordinal value, and the detail group bands are children groups.
        /// </summary>
        /// <param name="layout">The layout to which to apply the grouping by section separators effect.</param>
        /// <param name="groupByOrderColumn">The group by order column in the original band used to create the bands.</param>
        /// <param name="groupByColumnTextEditor">The group by column text editor component used to map
        /// the numeric group id to the true label for the given section</param>
        /// <param name="groupByOrderSortDirectionDescending">If group by sections should be sorted in descending order.</param>
        public static void ApplyGroupBySectionSeparatorsEffect(UltraGridLayout layout, string groupByOrderColumn, System.ComponentModel.Component groupByColumnTextEditor, bool groupByOrderSortDirectionDescending = false)
        {
            HSLColor bandHeadingColor = Office2007ColorTable.Colors.TaskPaneNavigationArea;

            Infragistics.Win.Appearance groupByRowAppearance = new Infragistics.Win.Appearance
                                             {
                                                 ForeColor = bandHeadingColor,
                                                 BackColor = bandHeadingColor.TranslateLuminosity(0.75M),
                                                 FontData =
                                                 {
                                                     Bold = DefaultableBoolean.True
                                                 }
                                             };

            layout.Override.AllowGroupBy = DefaultableBoolean.True;
            layout.ViewStyleBand = ViewStyleBand.OutlookGroupBy;
            layout.GroupByBox.Hidden = true;
            layout.ViewStyle = ViewStyle.MultiBand;
            layout.Override.GroupByRowAppearance = groupByRowAppearance;
            // Expansion is disabled, so sections cannot be collapsed.
            layout.Override.GroupByRowExpansionStyle = GroupByRowExpansionStyle.Disabled;
            // The group-by row shows only the value, which the editor above turns into the section
            // label.
            layout.Override.GroupByRowDescriptionMask = "[value]";

            // Remove the indent normally used to show the lines
            layout.Bands[0].IndentationGroupByRow = 0;
            layout.Override.HeaderPlacement = HeaderPlacement.OncePerRowIsland;

            // The section column is added as a group-by sort, so it both orders and splits the
            // rows into sections.
            layout.Bands[0].SortedColumns.Add(groupByOrderColumn, groupByOrderSortDirectionDescending, true);
            // The editor maps the numeric section value to its display label in the group-by row
            // text.
            layout.Bands[0].Columns[groupByOrderColumn].EditorComponent = (System.Windows.Forms.Control)groupByColumnTextEditor;

            layout.Override.BorderStyleCell = UIElementBorderStyle.None;
            layout.Override.BorderStyleRow = UIElementBorderStyle.None;

            ApplyThemedAlternatingRowBackColorEffect(layout);

            CommonPreferenceGrid preferenceGrid = layout.Grid as CommonPreferenceGrid;
            if (preferenceGrid != null)
            {
                // Restored user settings may drop the section grouping. It is re-added after each
                // restore so the sections always remain.
                preferenceGrid.GridSettingsRestored += (sender, e) =>
                    {
                        // Check to see if we need to force the grid to have it's "core" group by setting

                        if (!layout.Bands[0].SortedColumns.Exists(groupByOrderColumn))
                        {
                            layout.Bands[0].SortedColumns.Add(groupByOrderColumn, groupByOrderSortDirectionDescending, true);
                        }
                    };
            }
        }

        /// <summary>
        /// Applies a background to every "even" row based upon the theme.
        /// </summary>
        /// <param name="layout">The layout to which to apply the themed alternating row background color.</param>
        public static void ApplyThemedAlternatingRowBackColorEffect(this UltraGridLayout layout)
        {
            HSLColor bandHeadingColor = Office2007ColorTable.Colors.TaskPaneNavigationArea;
            Infragistics.Win.Appearance groupByRowAppearance = new Infragistics.Win.Appearance
                                            {
                                                BackColor = bandHeadingColor.TranslateLuminosity(0.90M)
                                            };

            layout.Override.RowAlternateAppearance = groupByRowAppearance;
        }

        /// <summary>
        /// Applies an effect where two or more columns are linked such that if one is moved the other will be moved along as well, maintaining order.
        /// </summary>
        public static void ApplyLinkToMoveColumnsTogether(this UltraGrid grid, params UltraGridColumn[] columns)
        {
            // At least two columns are required, since a single column has nothing to stay linked
            // to.
            if (columns == null || columns.Length <= 1)
            {
                throw new ArgumentException("Must pass in at least 2 columns to link together");
            }
            AfterColPosChangedEventHandler action = (sender, e) =>
                {
                    if (e.PosChanged != PosChanged.Moved && e.PosChanged != PosChanged.Swapped)
                    {
                        return;
                    }
                    CommonPreferenceGrid cGrid = grid as CommonPreferenceGrid;
                    // Position changes replayed while saved settings are being restored are
                    // ignored, so the restore is not undone or saved again midway.
                    if (cGrid != null && cGrid.GridSettingsAreRestoring)
                    {
                        return;
                    }
                    UltraGridColumn movedColumn = columns[0];
                    // A negative index is treated as the column no longer being part of a band, so
                    // there is nothing to reposition.
                    if (movedColumn.Index < 0)
                    {
                        return;
                    }

                    // special case - If the linked columns have lost their order, we need to set them correctly.
                    bool reposition = false;
                    // The linked columns count as in order only when each one sits exactly one
                    // visible position after the previous one. Any gap or reversal, such as
                    // another column dropped between them, triggers a full repositioning.
                    for (int i = 0; i < columns.Length - 1; i++)
                    {
                        if ((columns[i].Header.VisiblePosition + 1) != columns[i + 1].Header.VisiblePosition)
                        {
                            reposition = true;
                            break;
                        }
                    }
                    if (reposition)
                    {
                        // in this case, we want to start the position at the left most column
                        int lowestIndex = movedColumn.Header.VisiblePosition;
                        // Finds the first moved header that is one of the linked columns. Its new
                        // position anchors the block, and the block's start is pulled left by the
                        // linked columns that should precede it.
                        foreach (Infragistics.Win.UltraWinGrid.ColumnHeader header in e.ColumnHeaders)
                        {
                            int headerIdx = Array.IndexOf(columns, header.Column);
                            if (headerIdx >= 0)
                            {
                                // Starts by assuming every linked column before this one in the
                                // array lies to its left. Each predecessor found to its right is
                                // then added back, and each successor found to its left is taken
                                // off. For example, with links [A, B], B dropped at position 5 and
                                // A at 2, headerIdx is 1 and the offset stays -1, so the block
                                // starts at 4.
                                int newPositionToPreLoadZeroWith = 0 - headerIdx;
                                for (int previousIdx = 0; previousIdx < headerIdx; previousIdx++)
                                {
                                    if (columns[previousIdx].Header.VisiblePosition > header.Column.Header.VisiblePosition)
                                    {
                                        newPositionToPreLoadZeroWith++;
                                    }
                                }
                                for (int subsequentIdx = headerIdx + 1; subsequentIdx < columns.Length; subsequentIdx++)
                                {
                                    if (columns[subsequentIdx].Header.VisiblePosition < header.Column.Header.VisiblePosition)
                                    {
                                        newPositionToPreLoadZeroWith--;
                                    }
                                }
                                // Clamped at zero so a block anchored near the left edge never
                                // gets a negative visible position.
                                lowestIndex = Math.Max(header.Column.Header.VisiblePosition + newPositionToPreLoadZeroWith, 0);
                                break;
                            }
                        }
                        int position = 0;
                        // Non-linked columns keep their relative order and are renumbered from
                        // zero until the block start is reached. The ToArray snapshot is taken
                        // because visible positions change while the loop runs. In the example
                        // above, four other columns take 0 to 3, then A gets 4 and B gets 5.
                        foreach (UltraGridColumn column in movedColumn.Band.Columns.Cast<UltraGridColumn>().Where(column => !columns.Contains(column)).OrderBy(column => column.Header.VisiblePosition).ToArray())
                        {
                            if (position == lowestIndex)
                            {
                                break;
                            }
                            column.Header.VisiblePosition = position++;
                        }
                        // The linked columns follow contiguously in array order, which restores
                        // the order the caller passed in.
                        foreach (UltraGridColumn linkColumn in columns)
                        {
                            linkColumn.Header.VisiblePosition = position++;
                        }
                        // Every header in the band is saved, not only the linked ones, because the
                        // renumbering can shift any column's position.
                        if (cGrid != null && cGrid.GridSettings != null)
                        {
                            foreach (UltraGridColumn column in movedColumn.Band.Columns)
                            {
                                cGrid.GridSettings.Save(PropertyIds.Header, column, column.Band.Layout);
                            }
                        }
                    }
                };
            grid.AfterColPosChanged += action;
            // The handler stays attached only until the next InitializeLayout, which typically
            // runs after a rebind. The cleanup removes both itself and the move handler, so a new
            // layout needs this effect applied again.
            InitializeLayoutEventHandler cleanupAction = null;
            cleanupAction = (sender, args) =>
                {
                    grid.AfterColPosChanged -= action;
                    grid.InitializeLayout -= cleanupAction;
                };
            grid.InitializeLayout += cleanupAction;
        }


        /// <summary>
        /// Applies the hash total effect where column hash calculations are allowed.
        /// </summary>
        public static void ApplyHashTotalEffect([NotNull] this UltraGridBase grid)
        {
            // The footer caption is turned off so only the summary values appear.
            grid.DisplayLayout.Override.SummaryFooterCaptionVisible = DefaultableBoolean.False;
        }

        /// <summary>
        /// Applies the transparent text effect to a specified column so that the value shows with a different font color instead of the background.
        /// </summary>
        public static void ApplyTransparentTextEffect([NotNull] this UltraGridBand band, [NotNull] string columnName)
        {
            UltraGridColumn column = band.Columns[columnName];
            if (column == null)
            {
                return;
            }
            column.CellActivation = Activation.Disabled;
            column.CellAppearance.ImageHAlign = HAlign.Center;
            column.CellAppearance.ImageVAlign = VAlign.Top;
            column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
            column.CellAppearance.ForegroundAlpha = Alpha.UseAlphaLevel;
        }

        private static void MouseEnterElementEventHandler([CanBeNull] object sender, [NotNull] UIElementEventArgs e)
        {
            UltraGridCell gridCell = e.Element.GetContext(typeof(UltraGridCell)) as UltraGridCell;
            if (gridCell == null)
            {
                return;
            }
            UltraGrid grid = sender as UltraGrid;
            if (grid == null)
            {
                return;
            }
            // If Tag holds anything other than this delegate type, every data cell is treated as a
            // link.
            Func<UltraGridCell, bool> enableLinkDelegate = grid.Tag as Func<UltraGridCell, bool>;
            if (enableLinkDelegate == null || enableLinkDelegate(gridCell))
            {
                // The whole row is styled, not only the hovered cell, so the row reads as a single
                // link.
                foreach (UltraGridCell cell in gridCell.Row.Cells)
                {
                    cell.Appearance.FontData.Underline = DefaultableBoolean.True;
                    cell.Appearance.ForeColor = Color.Blue;
                    cell.Appearance.Cursor = Cursors.Hand;
                }
            }
        }

        private static void MouseLeaveElementEventHandler([CanBeNull] object sender, [NotNull] UIElementEventArgs e)
        {
            UltraGridCell gridCell = e.Element.GetContext(typeof(UltraGridCell)) as UltraGridCell;
            if (gridCell == null)
            {
                return;
            }
            // The row is reset unconditionally on leave, to fixed black text with no underline,
            // whether or not it was styled on enter.
            foreach (UltraGridCell cell in gridCell.Row.Cells)
            {
                cell.Appearance.FontData.Underline = DefaultableBoolean.False;
                cell.Appearance.ForeColor = Color.Black;
                cell.Appearance.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Gets the grid row from the specified screen point coordinates. You can use the Cursor.Position.X and Cursor.Position.Y
        /// fields to supply the current location of the users cursor.
        /// </summary>
        /// <param name="grid">The grid to retrieve the row from.</param>
        /// <param name="screenPositionX">The x value of the screen point.</param>
        /// <param name="screenPositionY">The y value of the screen point.</param>
        /// <returns>The row at the specified screen point coordinates, or null if the row doesn't exist at this coordinate.</returns>
        [CanBeNull]
        public static UltraGridRow GetGridRowFromScreenPoint([NotNull] this UltraGridBase grid, int screenPositionX, int screenPositionY)
        {
            UIElement element = grid.DisplayLayout.UIElement.ElementFromPoint(grid.PointToClient(new Point(screenPositionX, screenPositionY)));
            if (element == null)
            {
                return null;
            }
            // The lookup searches ancestor elements, so a point on any part of a row, such as a
            // cell or the row selector, resolves to that row.
            return element.GetContext(typeof(UltraGridRow), true) as UltraGridRow;
        }

        /// <summary>
        /// Gets the clicked cell by left mouse button. Returns null if no cell is encountered. Otherwise it returns the cell clicked.
        /// </summary>
        /// <param name="sender">The sender of the MouseEvent</param>
        /// <param name="e">The MouseEventArgs</param>
        /// <returns>The clicked cell by left mouse button. Returns null if no cell is encountered. Otherwise it returns the cell clicked.</returns>
        public static UltraGridCell GetClickedCell([CanBeNull] object sender, [NotNull] MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return null;
            }
            UltraGrid grid = sender as UltraGrid;
            if (grid == null)
            {
                return null;
            }
            UIElement element = grid.DisplayLayout.UIElement.ElementFromPoint(new Point(e.X, e.Y));
            // Clicks that land on a header element are ignored, so header clicks never count as
            // link clicks.
            if (element == null || element is HeaderUIElement)
            {
                return null;
            }
            UltraGridCell cell = element.GetContext(typeof(UltraGridCell)) as UltraGridCell;
            if (cell == null)
            {
                return null;
            }
            while (element.Parent != null)
            {
                element = element.Parent;
                if (element is HeaderUIElement)
                {
                    return cell;
                }
            }
            return cell;
        }

        /// <summary>
        /// Configures a button cell by displaying an image of the specified button image in the center and
        /// displaying the specified tooltip text for that cell.
        /// </summary>
        public static void ConfigureButtonCell([NotNull] UltraGridCell cell, [CanBeNull] Image buttonImage, [CanBeNull] string toolTipText)
        {
            cell.ButtonAppearance.ImageHAlign = HAlign.Center;
            cell.ToolTipText = toolTipText;
            // true.Equals matches only a boxed true. Null, DBNull and false all show no image and
            // make the cell non-editable.
            if (true.Equals(cell.Value))
            {
                cell.ButtonAppearance.Image = buttonImage;
                cell.Activation = Activation.ActivateOnly;
            }
            else
            {
                cell.ButtonAppearance.Image = null;
                cell.Activation = Activation.NoEdit;
            }
        }

        /// <summary>
        /// Configures the specified grid column to display an image in both the column header and the cell. The width
        /// of the column is automatically set to 23.
        /// </summary>
        /// <param name="column">The column to alter.</param>
        /// <param name="buttonImage">The image to display centered in both the header and all cells.</param>
        public static void ConfigureButtonColumn([NotNull] UltraGridColumn column, [CanBeNull] Image buttonImage)
        {
            column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
            column.CellActivation = Activation.ActivateOnly;
            column.CellClickAction = CellClickAction.Edit;
            // The caption is a single space, so the header shows only the centered image.
            column.Header.Caption = " ";
            column.Header.Appearance.Image = buttonImage;
            column.Header.Appearance.ImageHAlign = HAlign.Center;
            column.CellAppearance.ForegroundAlpha = Alpha.UseAlphaLevel;
            column.MinWidth = 20;
            column.MaxWidth = 36;
            column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Button;
            column.TabStop = false;
            // The width of 23 lies within the 20 to 36 limits set above.
            column.Width = 23;
        }

        /// <summary>
        /// Makes the activation on the first cell of the active row, if there isn't an active cell already.
        /// Also performs an action on the first cell if tab stops are allowed on that cell.
        /// </summary>
        public static void ActivateFirstCell([NotNull] UltraGrid grid)
        {
            UltraGridCell activeCell = grid.ActiveCell;

            // A cell is activated only when none is active yet. It is the first tab-stop cell in
            // cell order, which can differ from the visible order.
            if (grid.ActiveRow != null && activeCell == null)
            {
                foreach (UltraGridCell cell in grid.ActiveRow.Cells)
                {
                    if (cell.Column.TabStop)
                    {
                        cell.Activate();
                        activeCell = cell;
                        break;
                    }
                }
            }

            // Edit mode is entered only when the active cell is a tab stop, so button and other
            // non-tab-stop columns are never put into editing.
            if (activeCell != null)
            {
                if (activeCell.Column.TabStop)
                {
                    // PerformAction works on the active cell, which may have been activated just
                    // above.
                    grid.PerformAction(UltraGridAction.EnterEditMode);
                }
            }
        }

        /// <summary>
        /// Gets the visible column names for a specified ultra grid band.
        /// <remarks>
        /// Include columns are includes if they are visible
        /// Or if they are grouped by
        /// </remarks>
        /// </summary>
        /// <param name="band">The UltraGridBand to analyze</param>
        /// <returns>All of the visible column names within the specified ultra grid band.</returns>
        public static IEnumerable<string> GetVisibleColumnNames(this UltraGridBand band)
        {
            return band.Columns.Cast<UltraGridColumn>()
                       .Where(column => !column.Hidden || column.IsGroupByColumn)
                       .Select(column => column.Key);
        }

        /// <summary>
        /// Sets the column presentation of the grid column to use the currency calculator drop down.
        /// </summary>
        [NotNull]
        public static SmartCalculatorDropDown SetColumnCalculatorCurrency([NotNull] this UltraGridColumn gridColumn)
        {
            return SetColumnCalculator(gridColumn, TelveTro.Common.ImpliedDecimalType.Billing);
        }

        /// <summary>
        /// Sets the column presentation of the grid column to use the hours calculator drop down.
        /// </summary>
        [NotNull]
        public static SmartCalculatorDropDown SetColumnCalculatorHours([NotNull] this UltraGridColumn gridColumn, [NotNull] DataColumnDescriptor databaseColumn, decimal? minValue = null, decimal? maxValue = null)
        {
            return SetColumnCalculator(gridColumn, TelveTro.Common.ImpliedDecimalType.None, decimalDigits: databaseColumn.Scale, minValue: minValue, maxValue: maxValue);
        }

        /// <summary>
        /// Sets the column presentation of the grid column to use the integer calculator drop down.
        /// </summary>
        [NotNull]
        public static SmartCalculatorDropDown SetColumnCalculatorInteger([NotNull] UltraGridColumn gridColumn)
        {
            return SetColumnCalculator(gridColumn, TelveTro.Common.ImpliedDecimalType.None, decimalDigits: 0);
        }

        /// <summary>
        /// Configures a column for the specified implied decimal type. The necessary editor component is added to the underlying grid's parent.
        /// </summary>
        /// <param name="column">The <see cref="UltraGridColumn"/> for which to configure.</param>
        /// <param name="impliedDecimal">The implied decimal type (determines how many decimal places the form and data representation are shifted).</param> 
        /// <param name="useSymbols">Whether symbols should be used or not. Symbols currently include $ for currency and . (period) for styles that use decimal digits.</param>
        /// <param name="decimalDigits">The amount of decimal digits to use. When specifying a custom number of user decimal digits, we recommend using <see cref="TelveTro.Common.ImpliedDecimalType.None"/> so that no additional adjustments are made.</param>
        /// <param name="minValue">The minimum value that will be allowed to be entered, or null (default) for no minimum value.</param>
        /// <param name="maxValue">The maximum value that will be allowed to be entered, or null (default) for no maximum value.</param>
        /// <returns>The configured <see cref="SmartCalculatorDropDown"/> control.</returns>
        [NotNull]
        public static SmartCalculatorDropDown SetColumnCalculator([NotNull] this UltraGridColumn column, TelveTro.Common.ImpliedDecimalType impliedDecimal, bool useSymbols = false, int? decimalDigits = null, decimal? minValue = null, decimal? maxValue = null)
        {
            // An existing calculator on the column is reused, and all its settings are overwritten
            // on each call. Only a new calculator is created and added to the grid's parent
            // controls, and it stays hidden as an editor host.
            SmartCalculatorDropDown calculator = column.EditorComponent as SmartCalculatorDropDown;
            if (calculator == null)
            {
                calculator = new SmartCalculatorDropDown
                {
                    CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.Calculator,
                    Visible = false,
                    TabStop = false
                };
                column.EditorComponent = calculator;
                // The grid must already have a parent control when this runs.
                column.Band.Layout.Grid.Parent.Controls.Add(calculator);
            }
            column.CellAppearance.TextHAlign = HAlign.Right;
            calculator.ImpliedDecimal = impliedDecimal;
            calculator.UseSymbols = useSymbols;
            // Passing null here clears any previous digit count rather than keeping it.
            calculator.DecimalDigits = decimalDigits;
            calculator.MinValue = minValue;
            calculator.MaxValue = maxValue;
            return calculator;
        }

        /// <summary>
        /// Sets a column text editor that has a data filter applied to it, if the editor doesn't currently exist, it will be added to the
        /// parent container.
        /// </summary>
        [NotNull]
        public static UltraTextEditor SetColumnTextEditor([NotNull] UltraGridColumn column, IEditorDataFilter dataFilter = null)
        {
            // As with the calculator, an existing text editor is reused. Passing no filter clears
            // the current DataFilter.
            UltraTextEditor textEditor = column.EditorComponent as UltraTextEditor;
            if (textEditor == null)
            {
                UltraTextEditor textEditor2 = new UltraTextEditor
                {
                    Visible = false,
                    TabStop = false
                };
                textEditor = textEditor2;
                column.EditorComponent = textEditor;
                column.Band.Layout.Grid.Parent.Controls.Add(textEditor);
            }
            textEditor.DataFilter = dataFilter;
            return textEditor;
        }

        /// <summary>
        /// A work around to an issue with setting the DataSource of an Ultra Grid.
        /// Changes to the underlying DataSet are not reflected via the DataSource of the grid
        /// (even after you call Refresh() on the grid), unless the binding Data member (set in
        /// SetDataBinding(DataSet, string) method) is empty or null. Unfortunately we can't
        /// do that, since the binding is is used for other purposes.
        /// </summary>
        /// <param name="grid">Ultra Grid receiving data source</param>
        /// <param name="dataSource">Data source (may be null)</param>
        /// <param name="dataMember">Name of the table that contains data</param>
        public static void SetDataSource([NotNull] this UltraGridBase grid, [CanBeNull] DataSet dataSource, [NotNull] string dataMember)
        {
            if (dataSource == null)
            {
                // A null data source unbinds the grid entirely.
                grid.SetDataBinding(null, null);
            }
            else if (grid.DataSource == null)
            {
                // The first binding is done normally with SetDataBinding. Only later calls go down
                // the merge path below.
                grid.SetDataBinding(dataSource, dataMember, false, false);
            }
            else
            {
                // When the grid is already bound, the bound DataSet is cleared and refilled in
                // place instead of being rebound, so the existing data member binding is kept.
                // This assumes the current DataSource is a DataSet holding a table named
                // dataMember.
                DataSet gridDataSet = (DataSet)grid.DataSource;
                gridDataSet.Clear();

                // Column names are captured before Merge because MissingSchemaAction.Add only adds
                // columns and never removes them. Columns that exist only in the old schema are
                // dropped afterwards, so the table's schema ends up matching the incoming data.
                var columnsNotInCurrentData = gridDataSet.Tables[dataMember].Columns.Cast<DataColumn>().Select(x => x.ColumnName).Except(
                        dataSource.Tables[dataMember].Columns.Cast<DataColumn>().Select(y => y.ColumnName)).ToList();

                // preserveChanges is false, so incoming rows replace local row values when they
                // match.
                gridDataSet.Merge(dataSource, false, MissingSchemaAction.Add);

                foreach (string columnName in columnsNotInCurrentData)
                {
                    gridDataSet.Tables[dataMember].Columns.Remove(columnName);
                }
            }
        }
        
        /// <summary>
        /// Initializes the column layout based upon the needs of each company and their custom fields. Available
        /// columns will be made visible.
        /// </summary>
        public static void InitializeCustomFieldColumns([NotNull] this UltraGridBand band, [NotNull] CustomFieldValueQueryReference customFieldInfo)
        {
            foreach (var availableCustomFieldColumn in customFieldInfo.Columns.VisibleColumns)
            {
                // The indexer is used directly, so every visible custom field column is expected
                // to already exist in the band.
                var gridColumn = band.Columns[availableCustomFieldColumn.ColumnName];
                // Columns start hidden. Only the chooser exclusion depends on the field's
                // Invisible flag, so a user can still show the column through the chooser.
                gridColumn.Hidden = true;
                gridColumn.ExcludeFromColumnChooser = availableCustomFieldColumn.Invisible ? ExcludeFromColumnChooser.True : ExcludeFromColumnChooser.False;
                gridColumn.Header.Caption = availableCustomFieldColumn.DisplayName;
            }
        }

        /// <summary>
        /// Updates the column layout based upon the needs of each bucket and companies and their custom fields. Available columns
        /// will be made visible, un-available columns will be removed from the visible field list.
        /// </summary>
        public static void UpdateCustomFieldColumns([NotNull] UltraGridBand band, [NotNull] CustomFieldValueQueryReference currentCustomFieldInfo, [CanBeNull] CustomFieldValueQueryReference previousCustomFieldInfo)
        {
            // The name says "previous", but this holds the columns present now that were absent
            // before, meaning the newly added custom fields. It is empty when there is no previous
            // info.
            IEnumerable<string> previousCustomFieldColumns = previousCustomFieldInfo != null
                                                           ? currentCustomFieldInfo.Columns.Select(x => x.ColumnName).Except(previousCustomFieldInfo.Columns.Select(y => y.ColumnName)).ToList()
                                                           : Enumerable.Empty<string>();

            foreach (UltraGridColumn column in band.Columns)
            {
                // Matching is case-insensitive because grid column keys and custom field names may
                // differ in case.
                var currentCustomFieldColumn = currentCustomFieldInfo.Columns.FirstOrDefault(x => x.ColumnName.Equals(column.Key, StringComparison.OrdinalIgnoreCase));
                if (currentCustomFieldColumn != null)
                {
                    if (!currentCustomFieldColumn.Invisible)
                    {
                        // Captions are updated only for columns that are not invisible, so
                        // invisible fields keep whatever caption they already had.
                        column.Header.Caption = TelveTro.Common.Glossary.GlossaryTerms.Instance.Translate(currentCustomFieldColumn.DisplayName);
                    }
                    // Only newly added fields are reset to hidden. Columns that existed before
                    // keep the visibility the user chose.
                    if (previousCustomFieldInfo != null && previousCustomFieldColumns.Contains(column.Key))
                    {
                        column.ExcludeFromColumnChooser = currentCustomFieldColumn.Invisible ? ExcludeFromColumnChooser.True : ExcludeFromColumnChooser.False;
                        column.Hidden = true;
                    }
                }
            }
        }

        /// <summary>
        /// Make sure all 'CoreColumn' behaviors are followed when rendering a column with a true/false value.
        /// </summary>
        /// <param name="band">The band to render.</param>
        public static void ApplyBooleanCheckImageColumnEffect(this UltraGridBand band)
        {
            // When the row selector header shows the column chooser button, a hidden column can
            // still be shown by the user. Such boolean columns are styled unless excluded from the
            // chooser. Without the button, only visible boolean columns are styled.
            bool canSelectRow = band.Override.RowSelectorHeaderStyle == RowSelectorHeaderStyle.ColumnChooserButton
                             || band.Override.RowSelectorHeaderStyle == RowSelectorHeaderStyle.ColumnChooserButtonFixedSize
                             || band.Layout.Override.RowSelectorHeaderStyle == RowSelectorHeaderStyle.ColumnChooserButton
                             || band.Layout.Override.RowSelectorHeaderStyle == RowSelectorHeaderStyle.ColumnChooserButtonFixedSize;

            foreach (UltraGridColumn column in band.Columns)
            {
                if (column.DataType == typeof(bool)
                    || column.DataType == typeof(bool?))
                {
                    if (canSelectRow
                        ? column.ExcludeFromColumnChooser != ExcludeFromColumnChooser.True
                        : !column.Hidden)
                    {
                        column.CellAppearance.ImageHAlign = HAlign.Center;
                        column.Style = Infragistics.Win.UltraWinGrid.ColumnStyle.Image;

                        // A new renderer is assigned to each matching column, and it replaces any
                        // editor already set.
                        column.Editor = new EmbeddableImageRenderer
                            {
                                ScaleImage = ScaleImage.Never,
                                DataFilter = new BooleanToCheckImageDataFilter(),
                                DrawBorderShadow = false
                            };
                    }
                }
            }
        }

        /// <summary>
        /// Make sure the grid's band always has the same attributes every time no matter what the user has previously done before.
        /// </summary>
        /// <param name="band">The band.</param>
        /// <param name="customFieldValueQueryReference">The custom field value query reference.</param>
        public static void AddMissingCustomFieldColumns(this UltraGridBand band, CustomFieldValueQueryReference customFieldValueQueryReference)
        {
            foreach (var customFieldValueColumn in customFieldValueQueryReference.Columns)
            {
                if (!customFieldValueColumn.Invisible
                    && !band.Columns.Exists(customFieldValueColumn.ColumnName))
                {
                    // Adds an unbound placeholder column, so saved layouts and the chooser can
                    // refer to custom fields even when the data source does not contain them.
                    var column = band.Columns.Add(customFieldValueColumn.ColumnName, TelveTro.Common.Glossary.GlossaryTerms.Instance.Translate(customFieldValueColumn.DisplayName));
                    column.Hidden = true;
                    column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.False;
                }
            }
        }

        /// <summary>
        /// Handles the setup of the layout for a given UltraGridBand.
        /// The caller supplies column configuration objects, in the order of the columns in the grid, that define what (if any)
        /// layout changes should be applied, and a handler for columns not explicitly defined by the caller (because they are
        /// user-defined columns that are added/removed at runtime).
        /// Columns not defined in the column configurations are passed to the initializeLayoutUnknownColumnHandler, which by default
        /// hides the column and excludes it from the column chooser.
        /// </summary>
        /// <remarks>
        /// After the columns are configured, the column visible positions are set in the order of the column configurations and
        /// any translations defined by the column configurations are performed.
        /// </remarks>
        public static void InitializeLayout([CanBeNull] this UltraGridBand band,
                                            [NotNull] IEnumerable<ColumnConfiguration> columnConfigurations,
                                            [CanBeNull] Action<UltraGridColumn> initializeLayoutUnknownColumnHandler = null)
        {
            if (band == null)
            {
                return;
            }
            // ToDictionary throws if two configurations share a column key, so keys must be
            // unique.
            Dictionary<string, Action<UltraGridColumn>> configurations = columnConfigurations
                .ToDictionary(configuration => configuration.ColumnKey, configuration => configuration.InitializeLayout);
            if (initializeLayoutUnknownColumnHandler == null)
            {
                initializeLayoutUnknownColumnHandler = column =>
                    {
                        column.ExcludeFromColumnChooser = ExcludeFromColumnChooser.True;
                        // Unknown columns are hidden and excluded from the chooser, so
                        // runtime-added fields stay out of view unless a handler is supplied.
                        column.Hidden = true;
                    };
            }
            foreach (UltraGridColumn column in band.Columns)
            {
                Action<UltraGridColumn> configuration;
                if (configurations.TryGetValue(column.Key, out configuration))
                {
                    // A configuration with a null action leaves the column untouched, but it still
                    // counts as known and still takes part in ordering.
                    if (configuration != null)
                    {
                        configuration(column);
                    }
                }
                else
                {
                    initializeLayoutUnknownColumnHandler(column);
                }
            }
            // Visible positions follow the configuration order. Keys with no matching column are
            // skipped without using up a position.
            SetColumnVisibleOrder(band.Columns, configurations.Select(x => x.Key).ToList());
            // Translation runs last, after visibility and order are set. This method enumerates
            // columnConfigurations again, so the sequence must give the same items on a second
            // pass.
            PerformTranslation(band, columnConfigurations);
        }
        /// <summary>
        /// Performs a translation on any column configuration deemed necessary.
        /// This is useful when translated columns are allowed to change at run-time.
        /// </summary>
        public static void PerformTranslation([CanBeNull] this UltraGridBand band,
                                              [NotNull] IEnumerable<ColumnConfiguration> columnConfigurations)
        {
            if (band == null)
            {
                return;
            }
            foreach (ColumnConfiguration config in columnConfigurations)
            {
                if ((config.PerformTranslation != null)
                    && (band.Columns.Exists(config.ColumnKey)))
                {
                    config.PerformTranslation(band.Columns[config.ColumnKey]);
                }
            }
        }
        
        /// <summary>
        /// Converts the bands collection into its strongly typed counterpart.
        /// </summary>
        [NotNull]
        public static IEnumerable<UltraGridBand> AsEnumerable([NotNull] this BandsCollection bands)
        {
            return bands.Cast<UltraGridBand>();
        }

        /// <summary>
        /// Gets the first band of the band collection, or null if the collection doesn't exist.
        /// </summary>
        [CanBeNull]
        public static UltraGridBand FirstOrDefault([NotNull] this BandsCollection bands)
        {
            return bands.Cast<UltraGridBand>().FirstOrDefault();
        }

        /// <summary>
        /// Gets the band from the specified index, or null if the index doesn't exist within the collection.
        /// </summary>
        public static UltraGridBand GetBandOrNull([NotNull] this BandsCollection bands, int bandIndex)
        {
            // Returns null for an index at or beyond Count.
            if (bands.Count <= bandIndex)
            {
                return null;
            }
            return bands[bandIndex];
        }

        /// <summary>
        /// Used to override the default grid editor to perform a conversion from UTC to local time of a DateTime value.
        /// </summary>
        public static void SetDateTimeUtcToLocalTimeDataFilter([NotNull] this UltraGridColumn col, string dateFormat)
        {
            SetTranslationDataFilter<DateTime>(col, utcDateTime =>
                {
                    // The stored value is treated as UTC whatever its Kind is, then converted to
                    // the local time zone before formatting.
                    utcDateTime = DateTime.SpecifyKind(utcDateTime, DateTimeKind.Utc);
                    utcDateTime = utcDateTime.ToLocalTime();
                    return utcDateTime.ToString(dateFormat, TelveTro.Common.Formatter.CurrentCulture);
                });
        }

        /// <summary>
        /// Used to override the default grid editor to perform a translation based on a translation method.
        /// </summary>
        public static void SetTranslationDataFilter<TTypeToTranslate>([NotNull] this UltraGridColumn column, [NotNull] Func<TTypeToTranslate, string> translationMethod)
        {
            // A new editor is created on every call, replacing any editor component the column
            // already had.
            column.EditorComponent = new UltraTextEditor { DataFilter = new TranslationViaDelegateDataFilter<TTypeToTranslate>((cell, typeToTranslate) => translationMethod(typeToTranslate)) };
        }

        /// <summary>
        /// Goes through the column settings and translates column keys to new column keys.
        /// </summary>
        /// <param name="commonGridSettings">The Common Grid Settings.</param>
        /// <param name="bandKey">The band key to which it belongs.</param>
        /// <param name="keyTranslationFunc">The key translation function to be used.</param>
        public static void ReplaceGridSettingsColumns(this CommonGridSettings commonGridSettings, string bandKey, Func<string, string> keyTranslationFunc)
        {
            GridSettings gridSettings = commonGridSettings.GetGridSettings(bandKey);
            if (gridSettings != null)
            {
                foreach (ColumnSettings column in gridSettings.ColumnSettingsCollection)
                {
                    string newKey = keyTranslationFunc(column.Key);
                    // A key is renamed only when its new key is not already in use, which keeps
                    // column keys unique. Keys that would collide keep their old name.
                    if (newKey != column.Key
                        && gridSettings.ColumnSettingsCollection.Cast<ColumnSettings>().All(c => c.Key != newKey))
                    {
                        column.Key = newKey;
                    }
                }
                // Mapping sort keys can merge two into one. Distinct removes the duplicate, while
                // the first occurrence keeps its order.
                string[] newColumnSorts = gridSettings.ColumnSortCollection.Select(keyTranslationFunc).Distinct().ToArray();
                // The sort list is compared ignoring order and is replaced only when its key set
                // changes.
                if (!newColumnSorts.OrderBy(i => i).SequenceEqual(gridSettings.ColumnSortCollection.OrderBy(i => i)))
                {
                    gridSettings.ColumnSortCollection = newColumnSorts;
                }
            }
        }

        /// <summary>
        /// Renders a true value as the "Checked" image and anything else (false, null, non-boolean)
        /// as no image. The image is loaded lazily once and shared by every instance of this
        /// filter.
        /// </summary>
        private class BooleanToCheckImageDataFilter : ImageDataFilter
        {
            private static readonly Lazy<Image> _checkImage = new Lazy<Image>(() => TelveTro.Practice.Images.Loader.LoadImage("Checked", TelveTro.Common.ResourceLoader.ImageTypes.Default));

            public BooleanToCheckImageDataFilter()
                : base(ResolveImage)
            {

            }

            private static Image ResolveImage(object value)
            {
                // The "as bool?" cast turns null or a non-boolean value into null, so only a boxed
                // true shows the image.
                return (value as bool?) == true ? _checkImage.Value : null;
            }
        }

        /// <summary>
        /// Used to override the default grid editor to perform a translation based on a translation method that also receives the cell.
        /// </summary>
        /// <param name="column">The column.</param>
        /// <param name="translationMethod">The translation method to be used.</param>
        public static void SetTranslationDataFilter<TTypeToTranslate>([NotNull] this UltraGridColumn column, [NotNull] Func<UltraGridCell, TTypeToTranslate, string> translationMethod)
        {
            column.EditorComponent = new UltraTextEditor { DataFilter = new TranslationViaDelegateDataFilter<TTypeToTranslate>(translationMethod) };
        }

        /// <summary>
        /// Gets the grid at mouse position.
        /// </summary>
        [CanBeNull]
        public static UltraGrid GetGridAtCursor([NotNull] this Control portlet, [NotNull] SplitContainer splitContainer, [NotNull] UltraGrid summaryGrid, [NotNull] UltraGrid detailGrid)
        {
            Control child = portlet.GetChildAtPoint(portlet.PointToClient(Cursor.Position));
            // A grid is returned only when the cursor is directly over the split container and one
            // of its two panels. Any other location gives null.
            if (child == splitContainer)
            {
                Control grandChild = splitContainer.GetChildAtPoint(splitContainer.PointToClient(Cursor.Position));
                if (splitContainer.Panel1 == grandChild)
                {
                    return summaryGrid;
                }
                if (splitContainer.Panel2 == grandChild)
                {
                    return detailGrid;
                }
            }
            return null;
        }

    }
}
