/*
 * Builds and runs the right-click menu of the staff assignments view, for both the assignment
 * tiles or grid and the group-by-week entry grid. The constructor creates the fixed items once,
 * wires their click handlers and hooks the strip's Opening event. Each time the menu opens,
 * ContextMenuStrip_Opening reads the current selection through SelectedAssignment and
 * SelectedEntries, rebuilds the "assign to", reschedule and assignment submenus, and sets
 * visibility, text and check marks. Action handlers call ScheduleItemData, AssignmentsData or edit
 * forms, show the first error of a failed result, then refresh the affected staff through
 * Controller or View. View, TilePanel and ToolTipManager must be set before the menu first opens,
 * since Opening and the option handlers read them directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Dates;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.Common.Services;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolTip;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen
{
    /// <summary>
    /// Owns one ContextMenuStrip and every item on it. ITranslator lets PerformTranslation set the
    /// fixed texts, and IDisposable releases the items the constructor creates.
    /// </summary>
    internal class AssignmentsViewContextMenuManager: IDisposable, ITranslator
    {
        /// <summary>
        /// The host that supplies the selected grid, view mode, data service, staff models and
        /// settings. It is assigned after construction, and most handlers dereference it without a
        /// null check, so it must be set before the menu is shown.
        /// </summary>
        public AssignmentsView View { get; set; }
        /// <summary>
        /// The tile panel whose MaximumVisibleLargeTiles, MaximumRows, LargeTilePosition and
        /// AnimationsEnabled the options submenu reads on opening and writes on click.
        /// </summary>
        public Infragistics.Win.Misc.UltraTilePanel TilePanel { get; set; }
        /// <summary>
        /// Read on every opening by SetToolTipDelayMenuItemsCheckState in both view modes, so it
        /// must be set before the first right click, not only in tile mode.
        /// </summary>
        public UltraToolTipManager ToolTipManager { get; set; }
        /// <summary>
        /// Evaluated on each access from View.SelectedController, so a callback that runs later,
        /// such as the unschedule result handler, uses whichever controller is selected when it
        /// runs.
        /// </summary>
        public GroupByWeekGridController Controller => View.SelectedController;
        /// <summary>
        /// Also derived through Controller on each access, so the queue belongs to the controller
        /// selected when the unschedule item is clicked.
        /// </summary>
        public BackgroundTaskQueue TaskQueue => Controller.TaskQueue;
        /// <summary>
        /// The View's data service. Most handlers use it directly on the UI thread, while unassign
        /// and unschedule pass a Clone of it instead.
        /// </summary>
        public IDataService DataService => View.DataService;

        #region Fields

        /// <summary>
        /// The single strip exposed by ContextMenuStrip. Its root items are added once in the
        /// constructor; later code changes only their visibility, text and dropdown children.
        /// </summary>
        private readonly ContextMenuStrip _contextMenuStrip;

        #region Shared Items
        /// <summary>
        /// Parent of the display options. It stays in the menu in both view modes, while its
        /// tile-only children are hidden in grid mode by UpdateMainMenuItemCheckStateAndVisibility.
        /// </summary>
        private readonly ToolStripMenuItem _optionsMenuItem;
        /// <summary>
        /// Parent of four choices for how many large tiles the panel shows at once.
        /// </summary>
        private readonly ToolStripMenuItem _maxNumberTilesExpandedMenuItem;
        /// <summary>
        /// Each of these four items maps to a value of TilePanel.MaximumVisibleLargeTiles from 1 to
        /// 4. MaxTileMenuItem_Click tells them apart by reference, not by their text.
        /// </summary>
        private readonly ToolStripMenuItem _maxTileMenuItemValue1;
        private readonly ToolStripMenuItem _maxTileMenuItemValue2;
        private readonly ToolStripMenuItem _maxTileMenuItemValue3;
        private readonly ToolStripMenuItem _maxTileMenuItemValue4;
        /// <summary>
        /// Parent of four choices for TilePanel.MaximumRows.
        /// </summary>
        private readonly ToolStripMenuItem _maximumTileRowsToolStripMenuItem;
        /// <summary>
        /// Mapped to MaximumRows 1 to 4 by reference comparison in
        /// MaxTileRowsToolStripMenuItem_Click.
        /// </summary>
        private readonly ToolStripMenuItem _maxTileRowsToolStripMenuItem1;
        private readonly ToolStripMenuItem _maxTileRowsToolStripMenuItem2;
        private readonly ToolStripMenuItem _maxTileRowsToolStripMenuItem3;
        private readonly ToolStripMenuItem _maxTileRowsToolStripMenuItem4;
        /// <summary>
        /// Parent of the four LargeTilePosition choices Top, Bottom, Left and Right.
        /// </summary>
        private readonly ToolStripMenuItem _largeTilePositionToolStripMenuItem;
        private readonly ToolStripMenuItem _topToolStripMenuItem;
        private readonly ToolStripMenuItem _bottomToolStripMenuItem;
        private readonly ToolStripMenuItem _leftToolStripMenuItem;
        private readonly ToolStripMenuItem _rightToolStripMenuItem;
        /// <summary>
        /// Its text is replaced on every opening with the mode the user can switch to, overriding
        /// the text PerformTranslation sets.
        /// </summary>
        private readonly ToolStripMenuItem _switchTypeToolStripMenuItem;
        /// <summary>
        /// Parent of the enabled and disabled choices for TilePanel.AnimationsEnabled; hidden in
        /// grid mode and also in tile mode under the environment flag checked in
        /// UpdateMainMenuItemCheckStateAndVisibility.
        /// </summary>
        private readonly ToolStripMenuItem _tileAnimationToolStripMenuItem;
        private readonly ToolStripMenuItem _tileAnimationEnabledToolStripMenuItem;
        private readonly ToolStripMenuItem _tileAnimationDisabledToolStripMenuItem;
        private readonly ToolStripSeparator _toolStripSeparator1;
        /// <summary>
        /// Parent of four tooltip choices: instant is delay 0, short is 750, long is 2500, and none
        /// turns the tooltip manager off.
        /// </summary>
        private readonly ToolStripMenuItem _infotipToolStripMenuItem;
        private readonly ToolStripMenuItem _instantToolStripMenuItem;
        private readonly ToolStripMenuItem _shortDelayToolStripMenuItem;
        private readonly ToolStripMenuItem _longDelayToolStripMenuItem;
        private readonly ToolStripMenuItem _noneToolStripMenuItem;
        /// <summary>
        /// The five rank items act only on SelectedAssignment through AdjustRank and are shown only
        /// while an assignment is selected.
        /// </summary>
        private readonly ToolStripMenuItem _rankHighestMenuItem;
        private readonly ToolStripMenuItem _rankHigherToolStripMenuItem;
        private readonly ToolStripMenuItem _rankLowerToolStripMenuItem;
        private readonly ToolStripMenuItem _rankLowestMenuItem;
        private readonly ToolStripMenuItem _clearRankToolStripMenuItem;
        /// <summary>
        /// Separators around "assign to": the upper one shows only when the submenu has children,
        /// the lower one whenever an assignment is selected.
        /// </summary>
        private readonly ToolStripSeparator _assignToToolStripSeparator;
        /// <summary>
        /// Has no click handler of its own; its children are cleared and rebuilt on each opening
        /// while an assignment is selected.
        /// </summary>
        private readonly ToolStripMenuItem _assignToToolStripMenuItem;
        private readonly ToolStripSeparator _assignBottomToolStripSeparator;
        /// <summary>
        /// The group-by-week items below are hidden and emptied at the start of every
        /// ManageGroupByWeekDynamicItems call, then shown and filled again from the current entry
        /// selection.
        /// </summary>
        private readonly ToolStripMenuItem _groupByWeekRescheduleForMenuItem;
        private readonly ToolStripMenuItem _groupByWeekAddScheduleEntryForMenuItem;
        private readonly ToolStripMenuItem _groupByWeekReassignToMenuItem;
        private readonly ToolStripMenuItem _groupByWeekAddAssignmentMenuItem;
        private readonly ToolStripMenuItem _groupByWeekUnscheduleMenuItem;
        /// <summary>
        /// Shown when either an assignment or at least one entry is selected; its click prefers
        /// entries over an assignment.
        /// </summary>
        private readonly ToolStripMenuItem _unassignMenuItem;
        private readonly ToolStripMenuItem _groupByWeekEditScheduleItemMenuItem;
        /// <summary>
        /// Its text is set per opening from the selected item's translated type, either for an
        /// assignment in Opening or for a single entry in ManageGroupByWeekDynamicItems.
        /// </summary>
        private readonly ToolStripMenuItem _deleteScheduleItemMenuItem;
        private readonly ToolStripSeparator _deleteScheduleItemSeparator;
        private readonly ToolStripMenuItem _groupByWeekPrintGridMenuItem;
        private readonly ToolStripSeparator _groupByWeekCanEditSingleEntrySeparator;
        private readonly ToolStripSeparator _groupByWeekCanEditEntrySeparator;
        private readonly ToolStripMenuItem _groupByWeekEditScheduleEntryMenuItem;
        private readonly ToolStripMenuItem _increasePanelWidthMenuItem;
        private readonly ToolStripMenuItem _decreasePanelWidthMenuItem;

        #endregion

        #region group by staff view items
        // Schedule Item stuff
        private readonly ToolStripMenuItem _scheduleMenuItem;
        /// <summary>
        /// Shown and hidden together with _scheduleMenuItem whenever an assignment is or isn't
        /// selected.
        /// </summary>
        private readonly ToolStripSeparator _scheduleSeparator;
        /// <summary>
        /// Shown for a selected Task assignment, or for exactly one selected entry of type Task.
        /// </summary>
        private readonly ToolStripMenuItem _editTasksProjectMenuItem;
        /// <summary>
        /// Guards Dispose(bool) so a second Dispose, or the finalizer after Dispose, does nothing.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Selected group-by-week grid rows whose bound object is a GroupByWeekEntryModel; rows
        /// bound to anything else are skipped. Returns an empty sequence, not null, when View, the
        /// grid or its selection is missing. The LINQ chain is lazy, so each enumeration re-reads
        /// the selected rows collection; this getter is read several times per opening, and callers
        /// needing a fixed list, like the unschedule item, call ToList.
        /// </summary>
        [NotNull]
        private IEnumerable<GroupByWeekEntryModel> SelectedEntries
        {
            get
            {
                if (View == null
                    || View.SelectedGrid == null
                    || View.SelectedGrid.Selected == null)
                {
                    return Enumerable.Empty<GroupByWeekEntryModel>();
                }

                // The anonymous pair only carries the row through the null filter; the final
                // Select keeps just the entry, so an empty selection yields an empty sequence.
                return View.SelectedGrid.Selected.Rows
                    .Cast<UltraGridRow>()
                    .Select(gridRow => new { gridRow, entry = gridRow.ListObject as GroupByWeekEntryModel })
                    .Where(a => a.entry != null)
                    .Select(a => a.entry);
            }
        }

        /// <summary>
        /// Looks only at the first selected row. Returns null when nothing is selected or when that
        /// row is not an AssignmentModel, so a selection whose first row is an entry yields null
        /// even if later rows are assignments.
        /// </summary>
        [CanBeNull]
        public AssignmentModel SelectedAssignment
        {
            get
            {
                if (View == null
                    || View.SelectedGrid == null
                    || View.SelectedGrid.Selected == null
                    || View.SelectedGrid.Selected.Rows.Count == 0)
                {
                    return null;
                }

                // The "as" cast gives null for any other bound type instead of throwing.
                return View.SelectedGrid.Selected.Rows[0].ListObject as AssignmentModel;
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignmentsViewContextMenuManager"/> class.
        /// </summary>
        public AssignmentsViewContextMenuManager()
        {
            // Every item is created here before any text is set; PerformTranslation supplies most
            // texts. Items built by the Create methods already carry a click lambda that reads the
            // selection at click time, so building them before View is assigned is fine.
            _contextMenuStrip = new ContextMenuStrip();
            _optionsMenuItem = new ToolStripMenuItem();
            _maxNumberTilesExpandedMenuItem = new ToolStripMenuItem();
            _maxTileMenuItemValue1 = new ToolStripMenuItem();
            _maxTileMenuItemValue2 = new ToolStripMenuItem();
            _maxTileMenuItemValue3 = new ToolStripMenuItem();
            _maxTileMenuItemValue4 = new ToolStripMenuItem();
            _maximumTileRowsToolStripMenuItem = new ToolStripMenuItem();
            _maxTileRowsToolStripMenuItem1 = new ToolStripMenuItem();
            _maxTileRowsToolStripMenuItem2 = new ToolStripMenuItem();
            _maxTileRowsToolStripMenuItem3 = new ToolStripMenuItem();
            _maxTileRowsToolStripMenuItem4 = new ToolStripMenuItem();
            _largeTilePositionToolStripMenuItem = new ToolStripMenuItem();
            _topToolStripMenuItem = new ToolStripMenuItem();
            _bottomToolStripMenuItem = new ToolStripMenuItem();
            _leftToolStripMenuItem = new ToolStripMenuItem();
            _rightToolStripMenuItem = new ToolStripMenuItem();
            _tileAnimationToolStripMenuItem = new ToolStripMenuItem();
            _tileAnimationEnabledToolStripMenuItem = new ToolStripMenuItem();
            _tileAnimationDisabledToolStripMenuItem = new ToolStripMenuItem();
            _toolStripSeparator1 = new ToolStripSeparator();
            _infotipToolStripMenuItem = new ToolStripMenuItem();
            _instantToolStripMenuItem = new ToolStripMenuItem();
            _shortDelayToolStripMenuItem = new ToolStripMenuItem();
            _longDelayToolStripMenuItem = new ToolStripMenuItem();
            _noneToolStripMenuItem = new ToolStripMenuItem();
            _switchTypeToolStripMenuItem = new ToolStripMenuItem();

            // The rank, assignment and group-by-week items follow; the group-by-week ones get
            // their texts from PerformTranslation and their visibility per opening.
            _rankHighestMenuItem = new ToolStripMenuItem();
            _rankHigherToolStripMenuItem = new ToolStripMenuItem();
            _rankLowerToolStripMenuItem = new ToolStripMenuItem();
            _clearRankToolStripMenuItem = new ToolStripMenuItem();
            _rankLowestMenuItem = new ToolStripMenuItem();
            _assignToToolStripSeparator = new ToolStripSeparator();
            _assignToToolStripMenuItem = new ToolStripMenuItem();
            _assignBottomToolStripSeparator = new ToolStripSeparator();
            _groupByWeekCanEditSingleEntrySeparator = new ToolStripSeparator();
            _groupByWeekCanEditEntrySeparator = new ToolStripSeparator();
            _groupByWeekAddScheduleEntryForMenuItem = new ToolStripMenuItem();
            _groupByWeekRescheduleForMenuItem = new ToolStripMenuItem();
            _groupByWeekReassignToMenuItem = new ToolStripMenuItem();
            _groupByWeekAddAssignmentMenuItem = new ToolStripMenuItem();
            // These factory methods return items with their text and click lambda already bound.
            _groupByWeekUnscheduleMenuItem = CreateGroupByWeekUnscheduleMenuItem();
            _unassignMenuItem = CreateDeleteAssignmentMenuItem();
            _groupByWeekEditScheduleItemMenuItem = CreateEditScheduleItemMenuItem();
            _deleteScheduleItemMenuItem = CreateDeleteScheduleItemMenuItem();
            _groupByWeekEditScheduleEntryMenuItem = CreateEditScheduleEntryMenuItem();
            _groupByWeekPrintGridMenuItem = CreatePrintGridMenuItem();
            _groupByWeekCanEditEntrySeparator = new ToolStripSeparator();
            _increasePanelWidthMenuItem = new ToolStripMenuItem();
            _decreasePanelWidthMenuItem = new ToolStripMenuItem();

            // Group by staff menu items
            _scheduleMenuItem = new ToolStripMenuItem();
            _scheduleSeparator = new ToolStripSeparator();
            _editTasksProjectMenuItem = CreateEditTasksProjectMenuItem();
            _deleteScheduleItemSeparator = new ToolStripSeparator();

            // The order of this array is the top-to-bottom order of the root menu: rank items,
            // assign-to block, schedule block, group-by-week actions, print, view switch, then
            // options.
            _contextMenuStrip.Items.AddRange(new ToolStripItem[]
                {
                    _rankHighestMenuItem,
                    _rankHigherToolStripMenuItem,
                    _rankLowerToolStripMenuItem,
                    _clearRankToolStripMenuItem,
                    _rankLowestMenuItem,
                    _assignToToolStripSeparator,
                    _assignToToolStripMenuItem,
                    _assignBottomToolStripSeparator,
                    _scheduleMenuItem,
                    _scheduleSeparator,
                    _groupByWeekAddScheduleEntryForMenuItem,
                    _groupByWeekRescheduleForMenuItem,
                    _groupByWeekReassignToMenuItem,
                    _groupByWeekAddAssignmentMenuItem,
                    _groupByWeekUnscheduleMenuItem,
                    _unassignMenuItem,
                    _groupByWeekEditScheduleItemMenuItem,
                    _deleteScheduleItemMenuItem,
                    _editTasksProjectMenuItem,
                    _deleteScheduleItemSeparator,
                    _groupByWeekPrintGridMenuItem,
                    _switchTypeToolStripMenuItem,
                    _optionsMenuItem
                });

            _contextMenuStrip.Name = "_mainContextMenuStrip";
            _contextMenuStrip.Size = new Size(188, 142);
            // Opening does all per-selection work before the menu is drawn: it rebuilds dynamic
            // submenus and sets visibility, text and check marks.
            _contextMenuStrip.Opening += ContextMenuStrip_Opening;

            // Panel width items come first in options and are shown only in tile mode; the
            // separator divides the tile settings from the tooltip choice.
            _optionsMenuItem.DropDownItems.AddRange(
                new ToolStripItem[]
                {
                    _increasePanelWidthMenuItem,
                    _decreasePanelWidthMenuItem,
                    _maxNumberTilesExpandedMenuItem,
                    _maximumTileRowsToolStripMenuItem,
                    _largeTilePositionToolStripMenuItem,
                    _tileAnimationToolStripMenuItem,
                    _toolStripSeparator1,
                    _infotipToolStripMenuItem
                });
            _optionsMenuItem.Name = "_optionsMenuItem";
            _optionsMenuItem.Size = new Size(188, 142);


            _maxNumberTilesExpandedMenuItem.DropDownItems.AddRange(
                new ToolStripItem[]
                {
                    _maxTileMenuItemValue1,
                    _maxTileMenuItemValue2,
                    _maxTileMenuItemValue3,
                    _maxTileMenuItemValue4
                });
            _maxNumberTilesExpandedMenuItem.Name = "_maxNumberTilesExpandedMenuItem";
            _maxNumberTilesExpandedMenuItem.Size = new Size(187, 22);
            // MergeIndex and MergeAction only take effect if this strip is merged into another
            // ToolStrip through ToolStripManager; they do not change the order within this menu.
            _maxNumberTilesExpandedMenuItem.MergeIndex = 100;
            _maxNumberTilesExpandedMenuItem.MergeAction = MergeAction.Insert;

            _maxTileMenuItemValue1.Name = "maxTileMenuItemValue1";
            _maxTileMenuItemValue1.Size = new Size(80, 22);
            // All four share one handler, which picks the value from which item raised the click.
            _maxTileMenuItemValue1.Click += MaxTileMenuItem_Click;

            _maxTileMenuItemValue2.Name = "maxTileMenuItemValue2";
            _maxTileMenuItemValue2.Size = new Size(80, 22);
            _maxTileMenuItemValue2.Click += MaxTileMenuItem_Click;

            _maxTileMenuItemValue3.Name = "maxTileMenuItemValue3";
            _maxTileMenuItemValue3.Size = new Size(80, 22);
            _maxTileMenuItemValue3.Click += MaxTileMenuItem_Click;

            _maxTileMenuItemValue4.Name = "maxTileMenuItemValue4";
            _maxTileMenuItemValue4.Size = new Size(80, 22);
            _maxTileMenuItemValue4.Click += MaxTileMenuItem_Click;


            _maximumTileRowsToolStripMenuItem.DropDownItems.AddRange(
                new ToolStripItem[]
                {
                    _maxTileRowsToolStripMenuItem1,
                    _maxTileRowsToolStripMenuItem2,
                    _maxTileRowsToolStripMenuItem3,
                    _maxTileRowsToolStripMenuItem4
                });
            _maximumTileRowsToolStripMenuItem.Name = "maximumTileRowsToolStripMenuItem";
            _maximumTileRowsToolStripMenuItem.Size = new Size(187, 22);
            _maximumTileRowsToolStripMenuItem.MergeIndex = 100;
            _maximumTileRowsToolStripMenuItem.MergeAction = MergeAction.Insert;

            _maxTileRowsToolStripMenuItem1.Name = "maxTileRowsToolStripMenuItem1";
            _maxTileRowsToolStripMenuItem1.Size = new Size(80, 22);
            // Same shared-handler scheme as the large tile count, writing MaximumRows instead.
            _maxTileRowsToolStripMenuItem1.Click += MaxTileRowsToolStripMenuItem_Click;

            _maxTileRowsToolStripMenuItem2.Name = "maxTileRowsToolStripMenuItem2";
            _maxTileRowsToolStripMenuItem2.Size = new Size(80, 22);
            _maxTileRowsToolStripMenuItem2.Click += MaxTileRowsToolStripMenuItem_Click;

            _maxTileRowsToolStripMenuItem3.Name = "maxTileRowsToolStripMenuItem3";
            _maxTileRowsToolStripMenuItem3.Size = new Size(80, 22);
            _maxTileRowsToolStripMenuItem3.Click += MaxTileRowsToolStripMenuItem_Click;

            _maxTileRowsToolStripMenuItem4.Name = "maxTileRowsToolStripMenuItem4";
            _maxTileRowsToolStripMenuItem4.Size = new Size(80, 22);
            _maxTileRowsToolStripMenuItem4.Click += MaxTileRowsToolStripMenuItem_Click;


            _largeTilePositionToolStripMenuItem.DropDownItems.AddRange(
                new ToolStripItem[]
                {
                    _topToolStripMenuItem,
                    _bottomToolStripMenuItem,
                    _leftToolStripMenuItem,
                    _rightToolStripMenuItem
                });
            _largeTilePositionToolStripMenuItem.Name = "largeTilePositionToolStripMenuItem";
            _largeTilePositionToolStripMenuItem.Size = new Size(187, 22);

            _topToolStripMenuItem.Name = "topToolStripMenuItem";
            _topToolStripMenuItem.Size = new Size(114, 22);
            // The four position items share LargeTilePositionToolStripMenuItem_Click, which maps
            // each to a LargeTilePosition value.
            _topToolStripMenuItem.Click += LargeTilePositionToolStripMenuItem_Click;

            _bottomToolStripMenuItem.Name = "bottomToolStripMenuItem";
            _bottomToolStripMenuItem.Size = new Size(114, 22);
            _bottomToolStripMenuItem.Click += LargeTilePositionToolStripMenuItem_Click;

            _leftToolStripMenuItem.Name = "leftToolStripMenuItem";
            _leftToolStripMenuItem.Size = new Size(114, 22);
            _leftToolStripMenuItem.Click += LargeTilePositionToolStripMenuItem_Click;

            _rightToolStripMenuItem.Name = "rightToolStripMenuItem";
            _rightToolStripMenuItem.Size = new Size(114, 22);
            _rightToolStripMenuItem.Click += LargeTilePositionToolStripMenuItem_Click;

            _tileAnimationToolStripMenuItem.DropDownItems.AddRange(
                new ToolStripItem[]
                {
                    _tileAnimationEnabledToolStripMenuItem,
                    _tileAnimationDisabledToolStripMenuItem
                });
            _tileAnimationToolStripMenuItem.Name = "tileAnimationToolStripMenuItem";
            _tileAnimationToolStripMenuItem.Size = new Size(187, 22);

            _tileAnimationEnabledToolStripMenuItem.Name = "_tileAnimationEnabledToolStripMenuItem";
            _tileAnimationEnabledToolStripMenuItem.Size = new Size(119, 22);
            // Both items share TileAnimationMenuItem_Click, which enables animation only when the
            // sender is the enabled item.
            _tileAnimationEnabledToolStripMenuItem.Click += TileAnimationMenuItem_Click;

            _tileAnimationDisabledToolStripMenuItem.Name = "_tileAnimationDisabledToolStripMenuItem";
            _tileAnimationDisabledToolStripMenuItem.Size = new Size(119, 22);
            _tileAnimationDisabledToolStripMenuItem.Click += TileAnimationMenuItem_Click;

            _toolStripSeparator1.Name = "toolStripSeparator1";
            _toolStripSeparator1.Size = new Size(184, 6);

            _infotipToolStripMenuItem.DropDownItems.AddRange(
                new ToolStripItem[]
                {
                    _instantToolStripMenuItem,
                    _shortDelayToolStripMenuItem,
                    _longDelayToolStripMenuItem,
                    _noneToolStripMenuItem
                });
            _infotipToolStripMenuItem.Name = "infotipToolStripMenuItem";
            _infotipToolStripMenuItem.Size = new Size(187, 22);

            _instantToolStripMenuItem.Name = "instantToolStripMenuItem";
            _instantToolStripMenuItem.Size = new Size(134, 22);
            // The four delay items share ToolTipDelay_Click, which defaults to the short 750 delay
            // for any sender it does not single out.
            _instantToolStripMenuItem.Click += ToolTipDelay_Click;

            _shortDelayToolStripMenuItem.Name = "shortDelayToolStripMenuItem";
            _shortDelayToolStripMenuItem.Size = new Size(134, 22);
            _shortDelayToolStripMenuItem.Click += ToolTipDelay_Click;

            _longDelayToolStripMenuItem.Name = "longDelayToolStripMenuItem";
            _longDelayToolStripMenuItem.Size = new Size(134, 22);
            _longDelayToolStripMenuItem.Click += ToolTipDelay_Click;

            _noneToolStripMenuItem.Name = "noneToolStripMenuItem";
            _noneToolStripMenuItem.Size = new Size(134, 22);
            _noneToolStripMenuItem.Click += ToolTipDelay_Click;

            _increasePanelWidthMenuItem.Name = "_increasePanelWidthMenuItem";
            _increasePanelWidthMenuItem.Size = new Size(188, 22);
            // Both panel width items just forward to View and are visible only in tile mode.
            _increasePanelWidthMenuItem.Click += _increasePanelWidthMenuItem_Click;

            _decreasePanelWidthMenuItem.Name = "_decreasePanelWidthMenuItem";
            _decreasePanelWidthMenuItem.Size = new Size(188, 22);
            _decreasePanelWidthMenuItem.Click += _decreasePanelWidthMenuItem_Click;

            _switchTypeToolStripMenuItem.Name = "switchTypeToolStripMenuItem";
            _switchTypeToolStripMenuItem.Size = new Size(187, 22);
            // Toggles View between tiles and grid; its text is set on each opening.
            _switchTypeToolStripMenuItem.Click += switchToModeToolStripMenuItem_Click;

            _rankHighestMenuItem.Name = "_rankHighestMenuItem";
            _rankHighestMenuItem.Size = new Size(144, 22);
            _rankHighestMenuItem.Click += _rankHighestMenuItem_Click;
            // The rank items get merge positions 0 to 4 to keep their relative order if this strip
            // is merged with another.
            _rankHighestMenuItem.MergeAction = MergeAction.Insert;
            _rankHighestMenuItem.MergeIndex = 0;

            _rankHigherToolStripMenuItem.Name = "_rankHigherToolStripMenuItem";
            _rankHigherToolStripMenuItem.Size = new Size(144, 22);
            _rankHigherToolStripMenuItem.Click += _rankHigherToolStripMenuItem_Click;
            _rankHigherToolStripMenuItem.MergeAction = MergeAction.Insert;
            _rankHigherToolStripMenuItem.MergeIndex = 1;

            _rankLowerToolStripMenuItem.Name = "_rankLowerToolStripMenuItem";
            _rankLowerToolStripMenuItem.Size = new Size(144, 22);
            _rankLowerToolStripMenuItem.Click += _rankLowerToolStripMenuItem_Click;
            _rankLowerToolStripMenuItem.MergeAction = MergeAction.Insert;
            _rankLowerToolStripMenuItem.MergeIndex = 2;

            _clearRankToolStripMenuItem.Name = "_clearRankToolStripMenuItem";
            _clearRankToolStripMenuItem.Size = new Size(144, 22);
            _clearRankToolStripMenuItem.Click += _clearRankToolStripMenuItem_Click;
            _clearRankToolStripMenuItem.MergeAction = MergeAction.Insert;
            _clearRankToolStripMenuItem.MergeIndex = 3;

            _rankLowestMenuItem.Name = "_rankLowestMenuItem";
            _rankLowestMenuItem.Size = new Size(144, 22);
            _rankLowestMenuItem.Click += _rankLowestMenuItem_Click;
            _rankLowestMenuItem.MergeAction = MergeAction.Insert;
            _rankLowestMenuItem.MergeIndex = 4;

            _assignToToolStripSeparator.Name = "_assignToToolStripSeparator";
            _assignToToolStripSeparator.Size = new Size(141, 6);

            // No click handler: only the children built in Opening act.
            _assignToToolStripMenuItem.Name = "assignToToolStripMenuItem";
            _assignToToolStripMenuItem.Size = new Size(144, 22);

            _assignBottomToolStripSeparator.Name = "_assignBottomToolStripSeparator";
            _assignBottomToolStripSeparator.Size = new Size(141, 6);

            // Group by staff menu item options
            _scheduleMenuItem.Name = "_scheduleMenuItem";
            _scheduleMenuItem.Size = new Size(144, 22);
            // Opens the on-the-fly schedule form for the selected assignment, then reloads that
            // assignment's staff.
            _scheduleMenuItem.Click += _scheduleMenuItem_Click;

            _scheduleSeparator.Name = "_scheduleSeparator";
            _scheduleSeparator.Size = new Size(141, 6);

            _deleteScheduleItemSeparator.Name = "_deleteScheduleItemSeparator";
            _deleteScheduleItemSeparator.Size = new Size(141, 6);

            ContextMenuStrip.Opening += ContextMenuStrip_Opening;
        }

        /// <summary>
        /// Builds the Unschedule item, which deletes the schedule entries of all selected entries
        /// on the controller's background queue rather than on the UI thread.
        /// </summary>
        private ToolStripMenuItem CreateGroupByWeekUnscheduleMenuItem()
        {
            return new ToolStripMenuItem(SetupStrings.AssignmentsViewContextMenuManager_Unschedule, null, (s, args) =>
            {
                // The queued function gets its own cloned data service instead of sharing
                // View.DataService with the UI thread. The selection is captured when the item is
                // clicked, not when the queued function runs.
                var selectedEntries = this.SelectedEntries.ToList();
                // The first lambda performs the delete and returns the result set that the second
                // lambda receives. The Select over the captured list runs when the delete
                // enumerates it, so every captured entry must have a ScheduleEntryKey value;
                // ManageGroupByWeekDynamicItems shows this item only when all selected entries
                // report IsScheduled.
                TaskQueue.EnqueueSkippableFunction(() => ScheduleItemData.DeleteScheduleEntries(
                        this.DataService.Clone(),
                        selectedEntries.Select(entry => entry.ScheduleEntryKey.Value)),
                    resultSet =>
                {
                    // Only the first error of the result set is shown, translated through the
                    // glossary and formatted with a line break into the unschedule error text.
                    if (resultSet.HasErrors)
                    {
                        AssignmentsView.ShowError(View.SelectedGrid, StringFormatter.Format(
                            Practice.Resources.Strings.ManageStaff_AssignmentsView_AssignmentUnscheduleError,
                            Environment.NewLine,
                            GlossaryTerms.Instance.Translate(resultSet.GetFirstError())));
                    }
                    
                    // This runs after the delete and refreshes the staff of the entries captured
                    // on the click, even when errors were reported.
                    Controller.RefreshStaff(selectedEntries.Select(entry => entry.WeekModel.StaffModel));
                });
            });
        }

        /// <summary>
        /// Activated whenever we right click to open the context menu, we want to translate values and set visibility settings
        /// </summary>
        private void ContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            // The text names the other mode: in grid mode it offers tiles, in any other mode it
            // offers the grid.
            _switchTypeToolStripMenuItem.Text = View.ViewMode == AssignmentsViewViewMode.Grid
                ? Practice.Resources.Strings.ManageStaff_AssignmentsContextMenu_ViewTiles
                : Practice.Resources.Strings.ManageStaff_AssignmentsContextMenu_ViewGrid;
            
            // Becomes true only when the selected assignment's item type is Task, and then decides
            // whether the edit-project item shows.
            var editingScheduleItem = false;

            var assignment = SelectedAssignment;
            var assignmentSelected = assignment != null;
            if(assignment != null)
            {
                // Emptied before repopulating so children from the previous opening do not pile
                // up.
                _assignToToolStripMenuItem.DropDownItems.Clear();

                // Add work queue option
                if(assignment.AllowedInWorkQueue)
                {
                    // Created per opening; its click lambda captures this assignment, so it acts
                    // on the assignment selected when the menu opened, not when clicked.
                    var workQueueAssignmentMenuItem = new ToolStripMenuItem
                                                          {
                                                              Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_AssignToWorkQueue
                                                          };
                    workQueueAssignmentMenuItem.Click += (a, args) =>
                                                             {
                                                                 // AssignToWorkQueue reports failure as a non-empty
                                                                 // string; null or empty means success. The staff
                                                                 // view is refreshed in both cases.
                                                                 var result =
                                                                     new AssignmentsData(this.DataService).AssignToWorkQueue(
                                                                         new[] { assignment.ScheduleItemKey });
                                                                 if (!String.IsNullOrEmpty(result))
                                                                 {
                                                                     MessageBox.Show(
                                                                         this.View,
                                                                         StringFormatter.Format(
                                                                             Practice.Resources.Strings.
                                                                                 ManageStaff_ContextMenu_AssignToWorkQueueError,
                                                                             Environment.NewLine, result),
                                                                         BrandManager.GetProductName(Formatter.CurrentUICulture),
                                                                         MessageBoxButtons.OK, MessageBoxIcon.Error,
                                                                         MessageBoxDefaultButton.Button1);
                                                                 }
                                                                 this.View.RefreshData(assignment.Staff.StaffKey);
                                                             };
                    _assignToToolStripMenuItem.DropDownItems.Add(workQueueAssignmentMenuItem);
                    _assignToToolStripMenuItem.DropDownItems.Add(new ToolStripSeparator());
                }

                // One child per staff model returned for the assignment's staff key. Tag carries
                // the StaffTileModel that HandleAssignToClick casts back to find the target staff.
                var staffTiles = View.GetStaffModels(assignment.Staff.StaffKey);
                foreach(var staffModel in staffTiles)
                {
                    var assignToMenuItem = new ToolStripMenuItem
                                               {
                                                   Text = staffModel.Description,
                                                   Tag = staffModel
                                               };
                    // Unlike the work queue item, this handler re-reads SelectedAssignment at
                    // click time instead of capturing the assignment.
                    assignToMenuItem.Click += OnAssignToMenuItemClick;
                    _assignToToolStripMenuItem.DropDownItems.Add(assignToMenuItem);
                }

                // Clearing a rank is offered only when the assignment has a user rank; the other
                // rank items stay enabled.
                _clearRankToolStripMenuItem.Enabled = assignment.UserRank.HasValue;
            
                // Names the assignment's schedule item type in the delete item text, e.g. the
                // translated description for a Task or an Appointment.
                _deleteScheduleItemMenuItem.Text = StringFormatter.Format(Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekDeleteScheduleItem,
                    EnumCache.GetTranslatedEnumDescription((ScheduleItemType)assignment.ScheduleItemTypeKey));
                // ScheduleItemTypeKey is an int, so it is compared with the Task enum value cast
                // to int.
                if (assignment.ScheduleItemTypeKey == (int)ScheduleItemType.Task)
                {
                    editingScheduleItem = true;
                }
            }

            // Assign-to and its upper separator need at least one child. For example, an
            // assignment not allowed in the work queue with no staff models returned hides both,
            // while the lower separator still shows.
            _assignToToolStripMenuItem.Visible = assignmentSelected && _assignToToolStripMenuItem.DropDownItems.Count > 0;
            _assignToToolStripSeparator.Visible = assignmentSelected && _assignToToolStripMenuItem.DropDownItems.Count > 0;
            _assignBottomToolStripSeparator.Visible = assignmentSelected;

            _rankHighestMenuItem.Visible = assignmentSelected;
            _rankHigherToolStripMenuItem.Visible = assignmentSelected;
            _rankLowerToolStripMenuItem.Visible = assignmentSelected;
            _rankLowestMenuItem.Visible = assignmentSelected;
            _clearRankToolStripMenuItem.Visible = assignmentSelected;
            
            // Panel width changes apply only to the tile layout, so both items are hidden in grid
            // mode.
            _decreasePanelWidthMenuItem.Visible = View.ViewMode == AssignmentsViewViewMode.Tiles;
            _increasePanelWidthMenuItem.Visible = View.ViewMode == AssignmentsViewViewMode.Tiles;

            // Group by staff items
            _scheduleMenuItem.Visible = assignmentSelected;
            _scheduleSeparator.Visible = assignmentSelected;
            // These set assignment-based visibility first; ManageGroupByWeekDynamicItems may later
            // turn delete and edit-project back on for a single selected entry.
            _deleteScheduleItemMenuItem.Visible = assignmentSelected;
            _deleteScheduleItemSeparator.Visible = assignmentSelected;
            _editTasksProjectMenuItem.Visible = editingScheduleItem;
            // Rebuilt on every opening so the current glossary term for a project appears in the
            // text.
            _editTasksProjectMenuItem.Text = StringFormatter.Format(Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekEditTasksProject,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular);

            // Visible for either kind of selection; the click decides between entries and an
            // assignment.
            _unassignMenuItem.Visible = SelectedAssignment != null || this.SelectedEntries.Any();

            // Must run after the assignment-based settings above, since it can override the
            // visibility and text of the delete and edit-project items.
            ManageGroupByWeekDynamicItems();

            // Check marks are recomputed from the live TilePanel and ToolTipManager each time
            // rather than kept in sync by the click handlers.
            UpdateMainMenuItemCheckStateAndVisibility();
        }

        /// <summary>
        /// Fills parentMenuItem with one submenu per dated week of the first selected entry's
        /// staff, each holding an entire-week item and seven day items. A click either moves the
        /// selected entries to targetStaffModel in that range (reassign true,
        /// UpdateScheduleEntries) or adds new entries there (AddScheduleEntries), reports the first
        /// error, and refreshes the source staff plus the target. The weeks come from the first
        /// entry's staff even when the target is another staff member.
        /// </summary>
        private void BuildScheduleForMenuTree(
            [NotNull] ToolStripMenuItem parentMenuItem,
            [NotNull] IEnumerable<GroupByWeekEntryModel> selectedEntries,
            [NotNull] GroupByWeekStaffModel targetStaffModel,
            bool reassign)
        {
            var firstSelectedEntry = selectedEntries.FirstOrDefault();
            // Without a first entry or its WeekModel there is no staff to read weeks from, so the
            // parent is left without children.
            if (firstSelectedEntry == null || firstSelectedEntry.WeekModel == null)
            {
                return;
            }

            // The unscheduled group is skipped because it has no date range to offer.
            foreach (var groupByWeekModel in firstSelectedEntry.WeekModel.StaffModel.Groups
                .Where(week => !week.IsUnscheduledGroup))
            {
                var groupByWeekModelLocal = groupByWeekModel;
                // A group without a date range ends the whole loop: weeks added before it remain
                // and later ones are not added.
                if (!groupByWeekModelLocal.DateRangeLocal.HasValue)
                {
                    return;
                }
                var item = new ToolStripMenuItem(groupByWeekModelLocal.GroupDescription)
                {
                    Tag = groupByWeekModelLocal
                };
                parentMenuItem.DropDownItems.Add(item);
            }

            // This second pass casts every child of parentMenuItem to ToolStripMenuItem and its
            // Tag to GroupByWeekGroupModel, so the parent must hold only the week items just
            // added; both callers pass a freshly cleared or newly created item.
            foreach (ToolStripMenuItem groupByWeekSubMenuItem in parentMenuItem.DropDownItems)
            {
                var group = (GroupByWeekGroupModel)groupByWeekSubMenuItem.Tag;

                groupByWeekSubMenuItem.DropDownItems.Add(new ToolStripMenuItem(
                                                             Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekReschedule_EntireWeek, null,
                                                             (sender, args) =>
                                                             {
                                                                 // The entire-week range starts one day after the
                                                                 // group's lower bound and lasts five days. If the
                                                                 // lower bound is Sunday 00:00, as the day offsets
                                                                 // below take it, this gives Monday 00:00 to Saturday
                                                                 // 00:00 local time.
                                                                 var scheduleResultSet = default(DataSet);
                                                                 var selectedDateTimeRange = group.DateRangeLocal.Value;
                                                                 var startTimeLocal =
                                                                     selectedDateTimeRange.LowerInclusive.AddDays(1).ToLocalTime();
                                                                 var endTimeLocal = startTimeLocal.AddDays(5);

                                                                 // Both branches call the data layer synchronously on
                                                                 // the UI thread with the shared DataService, unlike
                                                                 // unschedule and unassign.
                                                                 if (reassign)
                                                                 {
                                                                     scheduleResultSet =
                                                                         ScheduleItemData.UpdateScheduleEntries(
                                                                             DataService, selectedEntries.Cast<IScheduleItemKeyModel>(),
                                                                             targetStaffModel.StaffKey, startTimeLocal, endTimeLocal);
                                                                 }
                                                                 else
                                                                 {
                                                                     scheduleResultSet =
                                                                         ScheduleItemData.AddScheduleEntries(
                                                                             DataService,
                                                                             selectedEntries.Select(entry => entry.ScheduleItemKey),
                                                                             targetStaffModel.StaffKey, startTimeLocal, endTimeLocal);
                                                                 }

                                                                 if (scheduleResultSet.HasErrors)
                                                                 {
                                                                     AssignmentsView.ShowError(View.SelectedGrid,
                                                                         StringFormatter.Format(
                                                                             Practice.Resources.Strings.
                                                                                 ManageStaff_AssignmentsView_ScheduleEntryRescheduleError,
                                                                             Environment.NewLine,
                                                                             GlossaryTerms.Instance.Translate(
                                                                                 scheduleResultSet.GetFirstError())));
                                                                 }

                                                                 // Refreshes the staff of every selected entry and
                                                                 // the target. selectedEntries is read again here, so
                                                                 // a lazy sequence reflects the selection at the time
                                                                 // of the click.
                                                                 Controller.RefreshStaff(
                                                                     selectedEntries.Select(
                                                                         entry => entry.WeekModel.StaffModel).Concat(
                                                                         new[] { targetStaffModel }));
                                                             }));

                // Offsets count days from the group's lower bound, so the item labelled Sunday
                // starts at the bound itself and Saturday six days later.
                var dayOffsetTuples = new (DayOfWeek DayOfWeek, int DayOffset)[]
                {
                    (DayOfWeek.Sunday, 0),
                    (DayOfWeek.Monday, 1),
                    (DayOfWeek.Tuesday, 2),
                    (DayOfWeek.Wednesday, 3),
                    (DayOfWeek.Thursday, 4),
                    (DayOfWeek.Friday, 5),
                    (DayOfWeek.Saturday, 6)
                };
                foreach (var t in dayOffsetTuples)
                {
                    var dayItem = t;

                    // Each day item covers 24 hours from bound plus offset to bound plus offset
                    // plus one. For a bound of Sunday 00:00 and Wednesday's offset 3, the range is
                    // Wednesday 00:00 to Thursday 00:00.
                    var updatedStartTimeLocal =
                        group.DateRangeLocal.Value.LowerInclusive.ToLocalTime().AddDays(dayItem.DayOffset);
                    var updatedEndTimeLocal =
                        group.DateRangeLocal.Value.LowerInclusive.ToLocalTime().AddDays(dayItem.DayOffset + 1);

                    // The label is the current culture's name for that day of the week, so it
                    // follows the user's language.
                    var menuitems = new[]
                    {
                        new ToolStripMenuItem(
                            Formatter.CurrentCulture.DateTimeFormat.GetDayName(dayItem.DayOfWeek),
                            null,
                            (sender, args) =>
                            {
                                var scheduleResultSet = default(DataSet);
                                if (reassign)
                                {
                                    scheduleResultSet =
                                        ScheduleItemData.UpdateScheduleEntries(
                                            this.DataService, selectedEntries.Cast<IScheduleItemKeyModel>(),
                                            targetStaffModel.StaffKey, updatedStartTimeLocal, updatedEndTimeLocal);
                                }
                                else
                                {
                                    scheduleResultSet =
                                        ScheduleItemData.AddScheduleEntries(
                                            this.DataService,
                                            selectedEntries.Select(entry => entry.ScheduleItemKey),
                                            targetStaffModel.StaffKey, updatedStartTimeLocal, updatedEndTimeLocal);
                                }

                                if (scheduleResultSet.HasErrors)
                                {
                                    AssignmentsView.ShowError(View.SelectedGrid,
                                        StringFormatter.Format(
                                            Practice.Resources.Strings.ManageStaff_AssignmentsView_ScheduleEntryUpdateError,
                                            Environment.NewLine,
                                            GlossaryTerms.Instance.Translate(scheduleResultSet.GetFirstError())));
                                }

                                Controller.RefreshStaff(
                                    selectedEntries.Select(entry => entry.WeekModel.StaffModel).Concat(new[] { targetStaffModel }));
                            })
                        {
                            // Days that have ended by TrainingDateOverride.Instance.Today are
                            // disabled; today stays enabled because its end lies after today's
                            // date. The entire-week item has no such check.
                            Enabled = updatedEndTimeLocal > TrainingDateOverride.Instance.Today
                        }
                    };

                    groupByWeekSubMenuItem.DropDownItems.AddRange(menuitems);
                }
            }
        }

        /// <summary>
        ///     Builds a nested set of submenus for the "Reassign" and "Add Calendar Item" operations.
        ///     The root is the list of staff members. Hovering over a staff member brings up the
        ///     list of available weeks. Hovering over a week brings up a submenu to choose the entire
        ///     week or a day inside it. Clicking a staff member reassigns or adds the items without a date.
        /// </summary>
        private void BuildAssignmentMenuTree(
            [NotNull] ToolStripMenuItem parentMenuItem,
            [NotNull] IEnumerable<GroupByWeekEntryModel> selectedEntries,
            bool reassign)
        {
            // Nothing is built without at least one selected entry, since every click acts on the
            // selection.
            var firstSelectedEntry = selectedEntries.FirstOrDefault();
            if (firstSelectedEntry == null)
            {
                return;
            }

            // The staff list comes from the grid's data source, which must be a BindingList of
            // GroupByWeekStaffModel; with any other source, or an empty list, the parent stays
            // empty.
            var groupedDataSource = this.View.SelectedGrid.DataSource as BindingList<GroupByWeekStaffModel>;
            if (groupedDataSource == null || groupedDataSource.FirstOrDefault() == null)
            {
                return;
            }
            var staffDropDowns = groupedDataSource.ToList();
            // Sorts a copy by staff description, culture-aware and ignoring case, so the grid's
            // own list keeps its order. The list includes the staff the entries already belong to.
            staffDropDowns.Sort(
                (first, second)
                    => Formatter.CurrentCulture.CompareInfo.Compare(first.StaffDescription, second.StaffDescription, CompareOptions.IgnoreCase));

            foreach (var staffModel in staffDropDowns)
            {
                var targetStaffModel = staffModel;

                // Add the "Reassign to" option for this group
                var menuItem = new ToolStripMenuItem(
                    StringFormatter.Format(
                        Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekStaffName,
                        targetStaffModel.StaffDescription, targetStaffModel.StaffId), null

                    // Re-Assign the Client Staff Assignment to the selected Staff Member
                    , (a, b) =>
                    {
                        // Clicking the staff item itself changes assignments without dates:
                        // reassign moves the selected items to this staff, otherwise new
                        // assignments are created for them.
                        if (reassign)
                        {
                            var reassignResults =
                                ScheduleItemData.ReassignAssignments(
                                    this.DataService, selectedEntries.Cast<IScheduleItemKeyModel>(),
                                    targetStaffModel.StaffKey);
                            if (reassignResults.HasErrors)
                            {
                                AssignmentsView.ShowError(View.SelectedGrid,
                                    StringFormatter.Format(
                                        Practice.Resources.Strings.ManageStaff_AssignmentsView_ScheduleEntryUpdateError,
                                        Environment.NewLine,
                                        GlossaryTerms.Instance.Translate(reassignResults.GetFirstError())));
                            }

                            Controller.RefreshStaff(
                                selectedEntries.Select(entry => entry.WeekModel.StaffModel)
                                    .Concat(new[] { targetStaffModel }));
                        }
                        else
                        {
                            var newAssignmentResults = ScheduleItemData.CreateAssignments(
                                this.DataService, selectedEntries.Select(entry => entry.ScheduleItemKey),
                                targetStaffModel.StaffKey);

                            if (newAssignmentResults.HasErrors)
                            {
                                AssignmentsView.ShowError(View.SelectedGrid,
                                    StringFormatter.Format(
                                        Practice.Resources.Strings.ManageStaff_AssignmentsView_ScheduleEntryUpdateError,
                                        Environment.NewLine,
                                        GlossaryTerms.Instance.Translate(
                                            newAssignmentResults.GetFirstError())));
                            }

                            Controller.RefreshStaff(
                                selectedEntries.Select(entry => entry.WeekModel.StaffModel)
                                    .Concat(new[] { targetStaffModel }));
                        }
                    });

                // Each staff item also gets the week and day tree with itself as target, so the
                // user can either click the staff or pick a week or day beneath it.
                BuildScheduleForMenuTree(menuItem, selectedEntries, targetStaffModel, reassign);
                parentMenuItem.DropDownItems.Add(menuItem);
            }
        }

        /// <summary>
        /// Gets the menu item for editing a schedule entry
        /// </summary>
        [NotNull]
        private ToolStripMenuItem CreateEditScheduleEntryMenuItem()
        {
            // Acts on the first selected entry only; with no entry selected the click does
            // nothing.
            return new ToolStripMenuItem(Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekEditCalendarEntry, null, (s, args) =>
            {
                var firstSelectedEntry = this.SelectedEntries.FirstOrDefault();
                if(firstSelectedEntry != null)
                {
                    EditScheduleEntry(firstSelectedEntry);
                }
            });
        }

        [NotNull]
        private ToolStripMenuItem CreateDeleteAssignmentMenuItem()
        {
            // SelectedAssignment is read first, but selected entries take precedence; the error is
            // shown only when neither kind is selected.
            return new ToolStripMenuItem(Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekUnassign, null, (s, args) =>
                {
                    var assignment = this.SelectedAssignment;
                    if(SelectedEntries.Any())
                    {
                        UnassignScheduleEntries();
                    }
                    else if(assignment != null)
                    {
                        UnassignAssignments(assignment);
                    }
                    else
                    {
                        AssignmentsView.ShowError(View.SelectedGrid,
                            StringFormatter.Format(Practice.Resources.Strings.ManageStaff_AssignmentsView_AssignmentUnassignNoItemSelectedError));
                    }
                    
                });
        }

        /// <summary>
        /// Unassigns selected entries
        /// </summary>
        private void UnassignScheduleEntries()
        {
            // Deletes the assignments of the selected entries synchronously with a cloned data
            // service. SelectedEntries is read twice, once for the delete and once for the
            // refresh, each time from the current grid selection.
            var scheduleResultSet = ScheduleItemData.DeleteAssignments(this.DataService.Clone(), this.SelectedEntries);
            if(scheduleResultSet.HasErrors)
            {
                AssignmentsView.ShowError(View.SelectedGrid,
                StringFormatter.Format(
                    Practice.Resources.Strings.ManageStaff_AssignmentsView_AssignmentUnassignError,
                    Environment.NewLine,
                    GlossaryTerms.Instance.Translate(scheduleResultSet.GetFirstError())));
            }
            Controller.RefreshStaff(this.SelectedEntries.Select(entry => entry.WeekModel.StaffModel));
        }

        /// <summary>
        /// Unassigns one assignment
        /// </summary>
        /// <param name="assignment">The assignment to unassign</param>
        private void UnassignAssignments(AssignmentModel assignment)
        {
            // Wraps the single assignment in a ScheduleItemKeyModel holding its item and staff key
            // so the same DeleteAssignments call used for entries can serve it.
            var scheduleResultSet = ScheduleItemData.DeleteAssignments(this.DataService.Clone(), new IScheduleItemKeyModel[] { new ScheduleItemKeyModel
                { 
                    ScheduleItemKey = assignment.ScheduleItemKey,
                    StaffKey = assignment.Staff.StaffKey
                }});

            if(scheduleResultSet.HasErrors)
            {
            AssignmentsView.ShowError(View.SelectedGrid,
                StringFormatter.Format(
                    Practice.Resources.Strings.ManageStaff_AssignmentsView_AssignmentUnassignError,
                    Environment.NewLine,
                    GlossaryTerms.Instance.Translate(scheduleResultSet.GetFirstError())));
            }
            // Assignments are refreshed through View by staff key, not through Controller as
            // entries are.
            this.View.RefreshData(assignment.Staff.StaffKey);
        }

        private ToolStripMenuItem CreatePrintGridMenuItem()
        {
            return new ToolStripMenuItem(Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekPrintGrid, null, (s, args) =>
            {
                // Works on the currently selected grid, whichever mode it is in.
                this.View.SelectedGrid.PrintPreviewSafely();
            });
        }

        [NotNull]
        private ToolStripMenuItem CreateEditScheduleItemMenuItem()
        {
            // The Task glossary term is only the initial text; ManageGroupByWeekDynamicItems
            // replaces it with the selected entry's own type name when one entry is selected.
            return new ToolStripMenuItem(StringFormatter.Format(Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekEditScheduleItem,
                                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular)
           , null, (s, args) =>
            {
                // The WeekModel check is needed because the refresh below reads its StaffModel.
                var firstSelectedEntry = this.SelectedEntries.FirstOrDefault();
                if(firstSelectedEntry == null || firstSelectedEntry.WeekModel == null)
                {
                    return;
                }

                EditScheduleItem(firstSelectedEntry);
                // Refreshes the entry's staff whether or not the edit form reported a change.
                Controller.RefreshStaff(firstSelectedEntry.WeekModel.StaffModel);
            });
        }

        [NotNull]
        private ToolStripMenuItem CreateDeleteScheduleItemMenuItem()
        {
            // Initial text uses the Task glossary term; Opening and ManageGroupByWeekDynamicItems
            // replace it with the selected item's type name.
            return new ToolStripMenuItem(StringFormatter.Format(Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekDeleteScheduleItem,
               GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular)
                , null, (s, args) =>
            {
                if(this.View != null
                && this.View.SelectedGrid != null
                && this.View.SelectedGrid.Selected != null)
                {
                    // Leaves the deletion to the grid's own DeleteSelectedRows, so it applies to
                    // every selected row, not just the first.
                    this.View.SelectedGrid.DeleteSelectedRows();
                }
            });
        }

        [NotNull]
        private ToolStripMenuItem CreateEditTasksProjectMenuItem()
        {
            return new ToolStripMenuItem(StringFormatter.Format(Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekEditTasksProject,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular)
                , null, (s, args) =>
                    {
                        // The selected assignment takes precedence over entries; an entry must
                        // have a WeekModel because the refresh afterwards needs its staff model.
                        int scheduleItemKey;
                        var selectedAssignment = SelectedAssignment;
                        var firstSelectedEntry = this.SelectedEntries.FirstOrDefault();
                        if(selectedAssignment != null)
                        {
                            scheduleItemKey = selectedAssignment.ScheduleItemKey;
                        }
                        else if(firstSelectedEntry != null && firstSelectedEntry.WeekModel != null)
                        {
                            scheduleItemKey = firstSelectedEntry.ScheduleItemKey;
                        }
                        else
                        {
                            return;
                        }

                        // The wait cursor is restored in the finally block even if opening the
                        // project form throws.
                        this.View.SelectedGrid.Cursor = Cursors.WaitCursor;
                        try
                        {
                            var didOpen = ProjectSetupForm.OpenTasksProject(this.View.SelectedGrid.FindForm(),
                                scheduleItemKey);
                            // Refreshes only when OpenTasksProject returns a value; a null result
                            // leaves the view unchanged.
                            if(didOpen.HasValue)
                            {
                                if(selectedAssignment != null)
                                {
                                    this.View.RefreshData(selectedAssignment.Staff.StaffKey);
                                }
                                else
                                {
                                    Controller.RefreshStaff(firstSelectedEntry.WeekModel.StaffModel);
                                    
                                }
                            }
                        }
                        finally
                        {
                            this.View.SelectedGrid.Cursor = Cursors.Default;
                        }
                    });
        }

        /// <summary>
        /// Opens the edit form for the specified schedule item
        /// </summary>
        /// <param name="entryModel">Schedule item to edit</param>
        public void EditScheduleItem([NotNull] GroupByWeekEntryModel entryModel)
        {
            // The grid shows a wait cursor while the modal edit form is open and is set back to
            // default after it returns.
            this.View.SelectedGrid.Cursor = Cursors.WaitCursor;

            // Opens the item in edit mode using the entry's own item type and key, so the matching
            // form is chosen from ScheduleItemType.
            var openArgs = new OpenScheduleItemArgs
                              {
                                  ScheduleItemType = entryModel.ScheduleItemType,
                                  ScheduleItemKey = entryModel.ScheduleItemKey,
                                  OpenMode = SchedulingItemForm.OpenMode.Edit
                              };

            var addResult = SchedulingItemForm.OpenScheduleItem(this.View.SelectedGrid.FindForm(),
                openArgs);
            // A null result leaves the view as it is; any value refreshes the entry's staff.
            if(addResult.HasValue)
            {
                Controller.RefreshStaff(entryModel.WeekModel.StaffModel);
            }

            this.View.SelectedGrid.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Opens the edit form for the specified schedule entry
        /// </summary>
        /// <param name="entry">Schedule entry to edit</param>
        public void EditScheduleEntry([NotNull] GroupByWeekEntryModel entry)
        {
            this.View.SelectedGrid.Cursor = Cursors.WaitCursor;

            // An entry without a ScheduleEntryKey opens no form; only the cursor changes and is
            // restored.
            if(entry.ScheduleEntryKey != null)
            {
                // Show returning true triggers a refresh of the entry's staff; false leaves the
                // grid untouched.
                if(ScheduleEntryForm.Show(View.SelectedGrid.FindForm(), DataService, entry.ScheduleEntryKey.Value, entry.ScheduleItemKey))
                {
                    Controller.RefreshStaff(entry.WeekModel.StaffModel);
                }
            }


            this.View.SelectedGrid.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Removes any dynamically added menu items and adds in the most appropriate ones
        /// </summary>
        private void ManageGroupByWeekDynamicItems()
        {
            // Starts from a clean state: all eight group-by-week items are hidden and their
            // submenus emptied so items built for an earlier selection do not survive into this
            // opening.
            foreach(var item in new[]
            {
                _groupByWeekAddScheduleEntryForMenuItem,
                _groupByWeekRescheduleForMenuItem,
                _groupByWeekReassignToMenuItem,
                _groupByWeekAddAssignmentMenuItem,
                _groupByWeekUnscheduleMenuItem,
                _groupByWeekEditScheduleItemMenuItem,
                _groupByWeekEditScheduleEntryMenuItem,
                _groupByWeekPrintGridMenuItem
            })
            {
                item.Visible = false;
                
                item.DropDownItems.Clear();
            }

            // With no entries selected, only the assignment-based items set in Opening remain;
            // print is hidden too.
            if(!SelectedEntries.Any())
            {
                return;
            }

            // Only enable if ALL selected records can be editted
            var canEditSelectedItem = !SelectedEntries.Any(x => !CalendarSecurityHelper.CanEdit(x.StaffKey));
            var selectedItem = SelectedEntries.First();
            // Also requires the first entry to be an Appointment, Task or Conference; the types of
            // the other selected entries are not checked.
            var bScheduleItemAccess = canEditSelectedItem && 
                (selectedItem.ScheduleItemType == ScheduleItemType.Appointment || selectedItem.ScheduleItemType == ScheduleItemType.Task || selectedItem.ScheduleItemType == ScheduleItemType.Conference);

            if(bScheduleItemAccess)
            {
                // Counts distinct StaffKey values. Reschedule is offered only for one staff, e.g.
                // two entries of staff A give one group and show it, while entries of A and B give
                // two and hide it.
                if (this.SelectedEntries.GroupBy(entry => entry.StaffKey).Select(uniqueKey => new { }).Count() == 1)
                {
                    var firstSelectedEntry = this.SelectedEntries.First();
                    
                    // The first entry's staff becomes the target, so reschedule keeps the staff
                    // and only moves dates through UpdateScheduleEntries.
                    GroupByWeekStaffModel staffModel = firstSelectedEntry.WeekModel.StaffModel;
                    
                    this._groupByWeekRescheduleForMenuItem.Visible = true;
                    BuildScheduleForMenuTree(this._groupByWeekRescheduleForMenuItem, SelectedEntries, staffModel, reassign:true);
                    this._groupByWeekCanEditSingleEntrySeparator.Visible = true;
                }

                // Builds the reassign tree with the lazy SelectedEntries, so its clicks read the
                // selection again when they run.
                BuildAssignmentMenuTree(this._groupByWeekReassignToMenuItem, SelectedEntries, true);

                // Adding assignments offers the same staff, week and day tree as reassign, but
                // creates new assignments or entries instead of moving them.
                this._groupByWeekAddAssignmentMenuItem.Visible = true;
                BuildAssignmentMenuTree(this._groupByWeekAddAssignmentMenuItem, SelectedEntries, false);

                this._groupByWeekCanEditEntrySeparator.Visible = true;

                // Add unscheduled option if all items are scheduled
                if(SelectedEntries.All(entry => entry.IsScheduled))
                {
                    this._groupByWeekUnscheduleMenuItem.Visible = true;
                }
            }


            // The edit and delete items need exactly one entry; selectedItem is that entry here.
            var selectedCount = this.SelectedEntries.Count();
            if(selectedCount == 1)
            {
                this._groupByWeekEditScheduleItemMenuItem.Visible = true;
                this._deleteScheduleItemMenuItem.Visible = true;

                // Both texts name the entry's translated type, replacing the Task or
                // assignment-based text set earlier.
                var scheduleItemType = EnumCache.GetTranslatedEnumDescription(selectedItem.ScheduleItemType);
                this._groupByWeekEditScheduleItemMenuItem.Text = StringFormatter.Format(Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekEditScheduleItem, scheduleItemType);
                this._deleteScheduleItemMenuItem.Text = StringFormatter.Format(Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekDeleteScheduleItem, scheduleItemType);
                if(selectedItem.ScheduleItemType == ScheduleItemType.Task)
                {
                    this._editTasksProjectMenuItem.Visible = true;
                }
            }
            // Printing is offered whenever at least one entry is selected, whatever the edit
            // rights.
            _groupByWeekPrintGridMenuItem.Visible = true;
        }

        private void OnAssignToMenuItemClick(
            object clickSender,
            EventArgs clickArgs)
        {

            // Reads SelectedAssignment at click time and passes it on with the clicked item, whose
            // Tag holds the target staff.
            HandleAssignToClick(clickSender, this.SelectedAssignment);
        }

        /// <summary>
        /// Moves an assignment to the staff in the clicked item's Tag. clickSender must be a
        /// ToolStripMenuItem tagged with a StaffTileModel, or the casts throw. Uses
        /// ServiceManager.CurrentDataService rather than View.DataService; a non-empty result
        /// string is shown as a save error, and both staff tiles are reloaded either way.
        /// </summary>
        internal void HandleAssignToClick(
            object clickSender,
            AssignmentModel assignment)
        {
            if(assignment == null)
            {
                return;
            }

            // The source staff is kept before the reassign so both the old and the new staff can
            // be reloaded afterwards.
            var assignFromStaffModel = assignment.Staff;
            var assignToStaffModel = (StaffTileModel)((ToolStripMenuItem)clickSender).Tag;

            var result = new AssignmentsData(ServiceManager.CurrentDataService).Reassign(assignment, assignToStaffModel);
            if(!string.IsNullOrEmpty(result))
            {
                ShowSaveError(result);
            }

            // We cannot reload in place because this code is potentially running inside the
            // SelectedItemsRemoved event of the TilePanel. 
            // We also might not be on the UI thread.
            View.BeginInvoke((Action)(() =>
                {
                    View.LoadAssignments(assignFromStaffModel);
                    View.LoadAssignments(assignToStaffModel);
                }));
        }

        /// <summary>
        /// Shows the error text carried by the staff tile itself, used when a rank save fails.
        /// </summary>
        private void ShowSaveError([NotNull] StaffTileModel staffTile)
        {
            this.ShowSaveError(staffTile.Error);
        }

        private void ShowSaveError([NotNull] string errorMessage)
        {
            // Owned by the View's form; a null message becomes an empty string inside the
            // formatted error text.
            MessageBox.Show(
                this.View.FindForm(),
                StringFormatter.Format(
                    Practice.Resources.Strings.ManageStaff_ContextMenu_UpdateError,
                    Environment.NewLine, errorMessage ?? string.Empty),
                BrandManager.GetProductName(Formatter.CurrentUICulture),
                MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void _rankHighestMenuItem_Click(object sender, EventArgs e)
        {
            // Each rank handler passes one AssignmentModel rank method to AdjustRank, which
            // applies it, saves and reloads.
            this.AdjustRank(assignment => assignment.RankHighest());
        }

        private void _rankHigherToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.AdjustRank(assignment => assignment.RankHigher());
        }

        private void _rankLowerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.AdjustRank(assignment => assignment.RankLower());
        }

        private void _rankLowestMenuItem_Click(object sender, EventArgs e)
        {
            this.AdjustRank(assignment => assignment.RankLowest());
        }

        private void _clearRankToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.AdjustRank(assignment => assignment.ClearRank());
        }

        /// <summary>
        /// Applies the rank change to the selected assignment in memory, then saves the whole staff
        /// model. A failed Save shows the staff tile's error, and the reload is posted whether or
        /// not the save succeeded. Nothing happens without a selected assignment.
        /// </summary>
        internal void AdjustRank(
            [NotNull] Action<AssignmentModel> rankAdjustmentMethod)
        {
            var assignment = SelectedAssignment;
            if(assignment == null)
            {
                return;
            }

            // The change is made before Save, so the save writes the new rank together with any
            // other unsaved staff changes.
            rankAdjustmentMethod(assignment);

            if(!assignment.Staff.Save())
            {
                this.ShowSaveError(assignment.Staff);
            }

            // We cannot reload in place because this code is potentially running inside the
            // SelectedItemsRemoved event of the TilePanel. 
            // We also might not be on the UI thread.
            this.View.BeginInvoke(
                (Action)(() =>
                    {
                        this.View.LoadAssignments(assignment.Staff);
                    }));
        }

        private void _scheduleMenuItem_Click(object sender, EventArgs e)
        {
            // Needs a selected assignment; with none the click does nothing.
            var assignment = this.SelectedAssignment;
            if (assignment == null)
            {
                return;
            }

            // The form receives only this assignment's schedule item key and uses the current
            // service from ServiceManager rather than View.DataService.
            ScheduleItemsManageStaffOnTheFlyForm.ShowForm(this.View.FindForm(), ServiceManager.CurrentDataService, new[]
            {
                assignment.ScheduleItemKey
            }, true);

            // The cast selects the two-argument LoadAssignments overload, passing the staff and
            // null for its Action argument, and posts the call through BeginInvoke.
            this.View.BeginInvoke((Action<StaffTileModel, Action>)this.View.LoadAssignments, assignment.Staff, null);
        }

        private void MaxTileMenuItem_Click(
            object sender,
            EventArgs e)
        {
            // Clicking the already checked value does nothing, so the panel is not reset to the
            // same number.
            var tileItem = (ToolStripMenuItem)sender;
            if(tileItem.Checked)
            {
                return;
            }

            // The sender is matched by reference, and only one comparison can succeed; check marks
            // are updated on the next opening, not here.
            if(tileItem == _maxTileMenuItemValue1)
            {
                TilePanel.MaximumVisibleLargeTiles = 1;
            }

            if(tileItem == _maxTileMenuItemValue2)
            {
                TilePanel.MaximumVisibleLargeTiles = 2;
            }

            if(tileItem == _maxTileMenuItemValue3)
            {
                TilePanel.MaximumVisibleLargeTiles = 3;
            }

            if(tileItem == _maxTileMenuItemValue4)
            {
                TilePanel.MaximumVisibleLargeTiles = 4;
            }
        }

        private void MaxTileRowsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Same pattern as the large tile count: a checked item is ignored, otherwise the
            // matching item sets MaximumRows to 1 through 4.
            var tileItem = (ToolStripMenuItem)sender;
            if(tileItem.Checked)
            {
                return;
            }

            if(tileItem == _maxTileRowsToolStripMenuItem1)
            {
                TilePanel.MaximumRows = 1;
            }

            if(tileItem == _maxTileRowsToolStripMenuItem2)
            {
                TilePanel.MaximumRows = 2;
            }

            if(tileItem == _maxTileRowsToolStripMenuItem3)
            {
                TilePanel.MaximumRows = 3;
            }

            if(tileItem == _maxTileRowsToolStripMenuItem4)
            {
                TilePanel.MaximumRows = 4;
            }
        }

        private void LargeTilePositionToolStripMenuItem_Click(
            object sender,
            EventArgs e)
        {
            // A checked item is ignored; otherwise the matching item sets the large tile position
            // on the panel.
            var tileItem = (ToolStripMenuItem)sender;
            if(tileItem.Checked)
            {
                return;
            }

            if(tileItem == _bottomToolStripMenuItem)
            {
                TilePanel.LargeTilePosition = LargeTilePosition.Bottom;
            }

            if(tileItem == _topToolStripMenuItem)
            {
                TilePanel.LargeTilePosition = LargeTilePosition.Top;
            }

            if(tileItem == _leftToolStripMenuItem)
            {
                TilePanel.LargeTilePosition = LargeTilePosition.Left;
            }

            if(tileItem == _rightToolStripMenuItem)
            {
                TilePanel.LargeTilePosition = LargeTilePosition.Right;
            }
        }

        /// <summary>
        /// Clears all four marks, then checks the one matching the panel's value. A value outside 1
        /// to 4, such as 6, leaves none checked.
        /// </summary>
        private void SetMaxLargeTilesMenuItemsCheckState()
        {
            int count = TilePanel.MaximumVisibleLargeTiles;

            _maxTileMenuItemValue1.Checked = false;
            _maxTileMenuItemValue2.Checked = false;
            _maxTileMenuItemValue3.Checked = false;
            _maxTileMenuItemValue4.Checked = false;

            if(count == 1)
            {
                _maxTileMenuItemValue1.Checked = true;
            }

            if(count == 2)
            {
                _maxTileMenuItemValue2.Checked = true;
            }

            if(count == 3)
            {
                _maxTileMenuItemValue3.Checked = true;
            }

            if(count == 4)
            {
                _maxTileMenuItemValue4.Checked = true;
            }
        }

        /// <summary>
        /// Same clear-then-check pattern for MaximumRows; a row count above 4 leaves no item
        /// checked.
        /// </summary>
        private void SetMaxTileRowMenuItemsCheckState()
        {
            int numRows = TilePanel.MaximumRows;

            _maxTileRowsToolStripMenuItem1.Checked = false;
            _maxTileRowsToolStripMenuItem2.Checked = false;
            _maxTileRowsToolStripMenuItem3.Checked = false;
            _maxTileRowsToolStripMenuItem4.Checked = false;

            if(numRows == 1)
            {
                _maxTileRowsToolStripMenuItem1.Checked = true;
            }

            if(numRows == 2)
            {
                _maxTileRowsToolStripMenuItem2.Checked = true;
            }

            if(numRows == 3)
            {
                _maxTileRowsToolStripMenuItem3.Checked = true;
            }

            if(numRows == 4)
            {
                _maxTileRowsToolStripMenuItem4.Checked = true;
            }
        }

        /// <summary>
        /// Clears all four marks, then checks the one matching the panel's current
        /// LargeTilePosition.
        /// </summary>
        private void SetLargePositionMenuItemsCheckState()
        {
            var tilePosition = TilePanel.LargeTilePosition;

            _bottomToolStripMenuItem.Checked = false;
            _topToolStripMenuItem.Checked = false;
            _leftToolStripMenuItem.Checked = false;
            _rightToolStripMenuItem.Checked = false;

            if(tilePosition == LargeTilePosition.Bottom)
            {
                _bottomToolStripMenuItem.Checked = true;
            }

            if(tilePosition == LargeTilePosition.Top)
            {
                _topToolStripMenuItem.Checked = true;
            }

            if(tilePosition == LargeTilePosition.Left)
            {
                _leftToolStripMenuItem.Checked = true;
            }

            if(tilePosition == LargeTilePosition.Right)
            {
                _rightToolStripMenuItem.Checked = true;
            }
        }

        /// <summary>
        /// Exactly one of the two items is checked, following the panel's AnimationsEnabled flag.
        /// </summary>
        private void SetTileAnimationMenuItemsCheckState()
        {
            _tileAnimationEnabledToolStripMenuItem.Checked = TilePanel.AnimationsEnabled;
            _tileAnimationDisabledToolStripMenuItem.Checked = !TilePanel.AnimationsEnabled;
        }

        private void SetToolTipDelayMenuItemsCheckState()
        {
            // delayOff actually holds ToolTipManager.Enabled, so false there means tooltips are
            // off.
            int delayValue = ToolTipManager.InitialDelay;
            bool delayOff = ToolTipManager.Enabled;

            _instantToolStripMenuItem.Checked = false;
            _shortDelayToolStripMenuItem.Checked = false;
            _longDelayToolStripMenuItem.Checked = false;
            _noneToolStripMenuItem.Checked = false;

            // A disabled manager checks None whatever the delay. Otherwise 0 checks instant, 750
            // short and 2500 long; any other delay, such as 500, leaves nothing checked.
            if(!delayOff)
            {
                _noneToolStripMenuItem.Checked = true;
            }
            else if(delayValue == 0)
            {
                _instantToolStripMenuItem.Checked = true;
            }
            else if(delayValue == 750)
            {
                _shortDelayToolStripMenuItem.Checked = true;
            }
            else if(delayValue == 2500)
            {
                _longDelayToolStripMenuItem.Checked = true;
            }
        }

        /// <summary>
        /// Activated when the switch type menu item is clicked, toggles the view between tiles and grid
        /// </summary>
        private void switchToModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The new mode takes effect in the menu at the next opening, when texts and visibility
            // are recomputed.
            this.View.ToggleAssignmentsStaffViewType();
        }

        /// <summary>
        /// Activated when a tile animation menu item is clicked, enables or disables the tile animations
        /// </summary>
        private void TileAnimationMenuItem_Click(object sender, EventArgs e)
        {
            // Any sender other than the enabled item turns animation off. The choice is applied to
            // the panel and also stored under "TileAnimation" in the view's settings.
            var tileAnimationSetting = (sender == this._tileAnimationEnabledToolStripMenuItem);
            this.TilePanel.AnimationsEnabled = tileAnimationSetting;
            this.View._settings.SetBoolean("TileAnimation", tileAnimationSetting);
        }

        /// <summary>
        /// Exposes the strip so the host can attach it to its controls.
        /// </summary>
        internal ContextMenuStrip ContextMenuStrip
        {
            get { return this._contextMenuStrip; }
        }

        /// <summary>
        /// Sets the check state and visibility of the options menu items for the current view mode
        /// </summary>
        internal void UpdateMainMenuItemCheckStateAndVisibility()
        {
            // Tooltip marks are refreshed in both modes, while the tile settings are only
            // refreshed and shown in tile mode.
            SetToolTipDelayMenuItemsCheckState();

            if(this.View.ViewMode == AssignmentsViewViewMode.Tiles)
            {
                // In tile mode the tile count, position and row submenus and the separator are
                // shown and their marks recomputed.
                this._maxNumberTilesExpandedMenuItem.Visible = true;
                this._largeTilePositionToolStripMenuItem.Visible = true;
                this._maximumTileRowsToolStripMenuItem.Visible = true;

                // The animation option is hidden whenever ZenlelixEnvironment.ZenlelixVirtualOffice
                // is true, even in tile mode.
                this._tileAnimationToolStripMenuItem.Visible = !ZenlelixEnvironment.ZenlelixVirtualOffice;
                
                this._toolStripSeparator1.Visible = true;
                
                SetLargePositionMenuItemsCheckState();
                SetMaxLargeTilesMenuItemsCheckState();
                SetMaxTileRowMenuItemsCheckState();
                SetTileAnimationMenuItemsCheckState();
            }
            else
            {
                // In grid mode all tile-only options and their separator are hidden; only the
                // tooltip choice and the panel width items' own rules remain.
                this._maxNumberTilesExpandedMenuItem.Visible = false;
                this._largeTilePositionToolStripMenuItem.Visible = false;
                this._maximumTileRowsToolStripMenuItem.Visible = false;
                this._tileAnimationToolStripMenuItem.Visible = false;
                this._toolStripSeparator1.Visible = false;
            }
        }

        private void ToolTipDelay_Click(object sender, EventArgs e)
        {
            // Defaults to the short 750 delay, so the short item needs no branch. None keeps the
            // 750 delay and only turns tooltips off.
            var delayValue = 750;
            var delayOn = true;
            if(sender == this._instantToolStripMenuItem)
            {
                delayValue = 0;
            }
            else if(sender == this._longDelayToolStripMenuItem)
            {
                delayValue = 2500;
            }
            else if(sender == _noneToolStripMenuItem)
            {
                delayOn = false;
            }

            // Applies the choice to the manager, then stores both values under "ToolTipEnabled"
            // and "ToolTipDelay"; clicking None stores false and 750.
            ToolTipManager.Enabled = delayOn;
            ToolTipManager.InitialDelay = delayValue;

            this.View._settings.SetBoolean("ToolTipEnabled", delayOn);
            this.View._settings.SetInt32("ToolTipDelay", delayValue);
        }

        private void _increasePanelWidthMenuItem_Click(object sender, EventArgs e)
        {
            // Each width handler only forwards to View; the items are visible only in tile mode.
            this.View.IncreasePanelWidth();
        }

        private void _decreasePanelWidthMenuItem_Click(object sender, EventArgs e)
        {
            this.View.DecreasePanelWidth();
        }

        #region IDisposable Members/Methods

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the <see cref="AssignmentsViewContextMenuManager"/> is reclaimed by garbage collection.
        /// </summary>
        [ExcludeFromCodeCoverage]
        ~AssignmentsViewContextMenuManager()
        {
            // Called by the garbage collector: passing false skips disposing the menu items and
            // only sets the disposed flag.
            Dispose(false);
        }

        /// <summary>
        /// Helper method for performing localization of all visible was on this form
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void PerformTranslation()
        {
            // Sets the fixed texts. Several are replaced again on each opening: the view switch
            // text, the delete and edit-item texts, and the edit-project text.
            this._groupByWeekAddScheduleEntryForMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekAddCalendarEntry;
            this._groupByWeekRescheduleForMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekReschedule;
            this._groupByWeekReassignToMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeek_ReassignTo;
            this._groupByWeekAddAssignmentMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeek_AddAssignmentTo;
            this._optionsMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_OptionsMenuItem;
            this._maxNumberTilesExpandedMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesMaxNumber;
            this._maxTileMenuItemValue1.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesShowOne;
            this._maxTileMenuItemValue2.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesShowTwo;
            this._maxTileMenuItemValue3.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesShowThree;
            this._maxTileMenuItemValue4.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesShowFour;
            this._maximumTileRowsToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesShowMaxTiles;
            this._maxTileRowsToolStripMenuItem1.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesShowOne;
            this._maxTileRowsToolStripMenuItem2.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesShowTwo;
            this._maxTileRowsToolStripMenuItem3.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesShowThree;
            this._maxTileRowsToolStripMenuItem4.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesShowFour;
            this._largeTilePositionToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesShowLarge;
            this._topToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesOrientationTop;
            this._bottomToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesOrientationBottom;
            this._leftToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesOrientationLeft;
            this._rightToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesOrientationRight;
            this._tileAnimationToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TileAnimation;
            this._tileAnimationEnabledToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TileAnimationEnabled;
            this._tileAnimationDisabledToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TileAnimationDisabled;
            this._infotipToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_InfoTip;
            this._instantToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_InfoTipInstant;
            this._shortDelayToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_InfoTipShortDelay;
            this._longDelayToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_InfoTipLongDelay;
            this._noneToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_InfoTipNone;
            this._increasePanelWidthMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesIncreasePanelWidth;
            this._decreasePanelWidthMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesDecreasePanelWidth;
            // A combined label for the view switch; Opening replaces it with the tiles or grid
            // text for the current mode.
            this._switchTypeToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_TilesViewTilesORGrid;
            this._rankHighestMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_RankHighest;
            this._rankHigherToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_RankHigher;
            this._rankLowerToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_RankLower;
            this._clearRankToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_RankClear;
            this._rankLowestMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_RankLowest;
            this._assignToToolStripMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekAssignTo;
            this._scheduleMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekSchedule;
            this._groupByWeekUnscheduleMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekUnschedule;
            this._unassignMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekUnassign;
            // Uses the Task glossary term until a selection supplies the actual type name.
            this._groupByWeekEditScheduleItemMenuItem.Text = StringFormatter.Format(Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekEditScheduleItem,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular);
            this._deleteScheduleItemMenuItem.Text = StringFormatter.Format(Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekDeleteScheduleItem,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Task).Singular);
            this._groupByWeekEditScheduleEntryMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekEditCalendarEntry;
            this._groupByWeekPrintGridMenuItem.Text = Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekPrintGrid;
            this._editTasksProjectMenuItem.Text = StringFormatter.Format(Practice.Resources.Strings.ManageStaff_ContextMenuItem_GroupByWeekEditTasksProject,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular);
        }

        /// <summary>
        /// Call to cleanup resources
        /// </summary>
        [ExcludeFromCodeCoverage]
        public void Dispose()
        {
            // Disposes the items, then stops the finalizer from running since nothing is left for
            // it to do.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, releases the fixed items created in the constructor and finally the
        /// strip itself; the disposed flag makes later calls return at once.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private void Dispose(bool disposing)
        {
            if(_disposed)
            {
                return;
            }

            if(disposing)
            {
                // We created them, so we are responsible for their deletion.
                _maximumTileRowsToolStripMenuItem.Dispose();
                _maxTileRowsToolStripMenuItem1.Dispose();
                _maxTileRowsToolStripMenuItem2.Dispose();
                _maxTileRowsToolStripMenuItem3.Dispose();
                _maxTileRowsToolStripMenuItem4.Dispose();
                _largeTilePositionToolStripMenuItem.Dispose();
                _topToolStripMenuItem.Dispose();
                _bottomToolStripMenuItem.Dispose();
                _leftToolStripMenuItem.Dispose();
                _rightToolStripMenuItem.Dispose();

                _switchTypeToolStripMenuItem.Dispose();

                _tileAnimationToolStripMenuItem.Dispose();
                _tileAnimationEnabledToolStripMenuItem.Dispose();
                _tileAnimationDisabledToolStripMenuItem.Dispose();

                _toolStripSeparator1.Dispose();

                _infotipToolStripMenuItem.Dispose();
                _instantToolStripMenuItem.Dispose();
                _shortDelayToolStripMenuItem.Dispose();
                _longDelayToolStripMenuItem.Dispose();
                _noneToolStripMenuItem.Dispose();

                _rankHighestMenuItem.Dispose();
                _rankHigherToolStripMenuItem.Dispose();
                _rankLowerToolStripMenuItem.Dispose();
                _rankLowestMenuItem.Dispose();
                _clearRankToolStripMenuItem.Dispose();
                _assignToToolStripSeparator.Dispose();
                _assignToToolStripMenuItem.Dispose();
                _assignBottomToolStripSeparator.Dispose();
                _scheduleMenuItem.Dispose();
                _scheduleSeparator.Dispose();

                _groupByWeekRescheduleForMenuItem.Dispose();
                _groupByWeekAddScheduleEntryForMenuItem.Dispose();
                _groupByWeekReassignToMenuItem.Dispose();
                _groupByWeekAddAssignmentMenuItem.Dispose();
                _groupByWeekUnscheduleMenuItem.Dispose();
                _unassignMenuItem.Dispose();
                _groupByWeekEditScheduleItemMenuItem.Dispose();
                _deleteScheduleItemMenuItem.Dispose();
                _deleteScheduleItemSeparator.Dispose();
                _editTasksProjectMenuItem.Dispose();
                _groupByWeekPrintGridMenuItem.Dispose();
                _groupByWeekCanEditSingleEntrySeparator.Dispose();
                _groupByWeekCanEditEntrySeparator.Dispose();
                _groupByWeekEditScheduleEntryMenuItem.Dispose();

                _increasePanelWidthMenuItem.Dispose();
                _decreasePanelWidthMenuItem.Dispose();

                // The options parent and its large tile count submenu are released near the end,
                // before the strip that holds them.
                this._optionsMenuItem.Dispose();
                this._maxNumberTilesExpandedMenuItem.Dispose();
                _maxTileRowsToolStripMenuItem4.Dispose();

                _maxTileMenuItemValue4.Dispose();
                _maxTileMenuItemValue3.Dispose();
                _maxTileMenuItemValue2.Dispose();
                _maxTileMenuItemValue1.Dispose();

                // The strip is released last, after the items it holds.
                this._contextMenuStrip.Dispose();
            }
            // Set in both paths, so the finalizer after an explicit Dispose and repeat calls
            // return at once.
            _disposed = true;
        }

        #endregion IDisposable Members/Methods
    }
}
