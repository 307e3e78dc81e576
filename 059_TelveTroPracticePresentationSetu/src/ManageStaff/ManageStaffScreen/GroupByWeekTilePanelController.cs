/*
 * Shows one tile per selected staff member inside a tile panel, each holding a grid whose data
 * comes from its own GroupByWeekGridController limited to that single staff key. RefreshData
 * rebuilds every tile and stores the tile's controller in its Tag. UpdateQualifiedStatus and
 * RefreshTileData later cast that Tag back to reach each controller. RefreshData must therefore
 * run before the other two methods can reach any controller.
 */
using System;
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    /// <summary>
    /// Builds and owns the per-staff tiles; the actual grid loading is delegated to the per-tile
    /// controllers it creates.
    /// </summary>
    internal class GroupByWeekTilePanelController
    {
        [NotNull] private readonly UltraTilePanel _tilePanel;
        [NotNull] private readonly IDataService _dataService;
        [NotNull] private readonly BackgroundTaskQueue _taskQueue;
        /// <summary>
        /// Called at the start of each RefreshData, so the tile set follows whatever selection is
        /// current at that moment.
        /// </summary>
        [NotNull] private readonly Func<IEnumerable<int>> _getSelectedStaffKeys;
        /// <summary>
        /// This and the next delegate are handed unchanged to every tile's controller, so all tiles
        /// share one date range and group limit.
        /// </summary>
        [NotNull] private readonly Func<DateRange?> _getScheduleItemDateRangeLocal;
        [NotNull] private readonly Func<GroupByWeekGroupKind?> _getMaxGroupToDisplay;
        [NotNull] private readonly Action<UltraGrid> _setActiveGrid;
        [NotNull] private readonly Action<GroupByWeekGridController> _setActiveController;
        [NotNull] private readonly AssignmentsViewContextMenuManager _menuManager;

        public GroupByWeekTilePanelController(
            [NotNull] IDataService dataService,
            [NotNull] UltraTilePanel tilePanel,
            [NotNull] BackgroundTaskQueue taskQueue,
            [NotNull] Func<IEnumerable<int>> getSelectedStaffKeys,
            [NotNull] Func<DateRange?> getScheduleItemDateRangeLocal,
            [NotNull] Func<GroupByWeekGroupKind?> getMaxGroupToDisplay,
            [NotNull] Action<UltraGrid> setActiveGrid,
            [NotNull] Action<GroupByWeekGridController> setActiveController,
            [NotNull] AssignmentsViewContextMenuManager menuManager)
        {
            _dataService = dataService;
            _tilePanel = tilePanel;
            _taskQueue = taskQueue;
            _getSelectedStaffKeys = getSelectedStaffKeys;
            _getScheduleItemDateRangeLocal = getScheduleItemDateRangeLocal;
            _getMaxGroupToDisplay = getMaxGroupToDisplay;
            _menuManager = menuManager;
            _setActiveGrid = setActiveGrid;
            _setActiveController = setActiveController;
        }

        internal void UpdateQualifiedStatus([NotNull] IEnumerable<int> qualifiedStaffKeys)
        {
            // Built once so every controller checks against the same lookup; duplicate keys in the
            // input collapse into one entry.
            var qualifiedSet = new HashSet<int>(qualifiedStaffKeys);

            foreach (UltraTile tile in _tilePanel.Tiles)
            {
                // Relies on RefreshData having stored a GroupByWeekGridController in every tile's
                // Tag; a tile without one would fail this cast.
                var controller = (GroupByWeekGridController)tile.Tag;
                controller.RefreshQualifiedIndicator(qualifiedSet);
            }
        }

        public void RefreshData()
        {
            // Tiles are rebuilt from scratch on each call. For example, three selected keys leave
            // exactly three tiles, and a repeated key gets its own tile.
            _tilePanel.Tiles.Clear();

            var selectedStaff = _getSelectedStaffKeys();

            foreach (var staffKey in selectedStaff)
            {
                var tile = new UltraTile
                {
                    Caption = string.Empty
                };

                var panel = new GroupByGridWithQualifiedPanel(tile);

                var grid = panel.Grid;
                grid.Dock = System.Windows.Forms.DockStyle.Fill;
                panel.Dock = System.Windows.Forms.DockStyle.Fill;

                grid.InitializeRow += grid_InitializeRow;
                grid.InitializeLayout += grid_InitializeLayout;

                tile.Control = panel;
                tile.Settings.HeaderAppearance.BackColor = TileColorManager.Instance
                                                                           .GetColor(staffKey);

                // The tile is added before its controller exists; the Tag is only filled in
                // further down.
                _tilePanel.Tiles.Add(tile);
                // ReSharper disable once StringLiteralTypo
                const string gridSettingsName = "ManageStaff.Assignments.PanelView.GroupByWeekMode.GridSettings";

                var gridController = new GroupByWeekGridController(
                    _dataService,
                    grid,
                    panel,
                    _taskQueue,
                    () => staffKey.ToEnumerable(),
                    _getScheduleItemDateRangeLocal,
                    _getMaxGroupToDisplay,
                    _setActiveGrid,
                    _setActiveController,
                    gridSettingsName,
                    _menuManager);

                // Closing the column chooser in any single tile reloads every tile, because all of
                // them use the same grid settings name.
                gridController.ColumnChooserClosed += (sender, args) =>
                {
                    RefreshTileData();
                };
                gridController.FirstStaffChanged += (sender, args) =>
                {
                    var firstStaff = gridController.FirstStaff;
                    // Falls back to an empty caption when the controller reports no first staff.
                    var newCaption = firstStaff != null ? firstStaff.StaffDescription : string.Empty;
                    AssignmentsView.SetPanelCaption(tile, newCaption);
                };

                tile.Tag = gridController;

                // Loads data only after the Tag is set, so the tile is already reachable by the
                // other methods; the panel's text is translated after that.
                gridController.RefreshData();
                panel.PerformTranslation();
            }
        }

        private static void grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Clears the top band's indentation so rows sit flush with the tile edge.
            e.Layout.Bands[0].Indentation = 0;
        }

        private static void grid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Only top-band rows are affected; child-band rows keep the grid's default expansion.
            if (e.Row.Band.Index != 0)
                return;

            e.Row.Expanded = true;
            // Rows are always expanded and the indicator is hidden, so users cannot collapse the
            // top-level groups.
            e.Row.ExpansionIndicator = ShowExpansionIndicator.Never;
        }

        public void RefreshTileData()
        {
            // Reloads each existing controller without rebuilding the tiles, so staff-selection
            // changes only take effect through RefreshData.
            foreach (UltraTile tile in _tilePanel.Tiles)
            {
                var controller = (GroupByWeekGridController)tile.Tag;
                controller.RefreshData();
            }
        }
    }
}
